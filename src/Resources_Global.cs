/*
 * Builds the resource library screen for the user's language and handles its highlighted resource.
 * Enable requests the categories, creates one category prefab for each entry that has a resources
 * array, and registers each one with the garbage store under "resourcesView". InitializeActual
 * fills the highlighted panel, and ActualDownload runs the same cloud space check as
 * ResourceDetail before it accepts that resource. Disable undoes all of this: it closes the detail
 * view, cancels the pending request, clears the created categories and empties the list.
 * ForceLayoutsUpdate rebuilds the layout groups after each change to the content.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;

public class Resources_Global : SubView {
    
    public LayoutGroup[] layoutElements;

    public List<ServerResource> resources = new List<ServerResource>();
    public GameObject categoryPrefab;
    public GameObject elementPrefab;
    public Transform categoryContainer;
    /// <summary>
    /// Holds the pending category request so that a second Enable or Disable can dispose of it.
    /// </summary>
    private WWW wwwCall;

    public ScrollRect scrollrect;

    public Image actualsImage;
    public Text actualDescription;
    public Text actualTitle;

    private ServerResource actualResource;
    private bool imageLoaded;

    private static Resources_Global instance;
    public static Resources_Global Instance {
        get {
            if (instance == null) {
                instance = Resources.FindObjectsOfTypeAll(typeof(Resources_Global))[0] as Resources_Global;
            }
            return instance;
        }
    }
    
    private void DisposeWWW() {
        if (wwwCall != null) {
            wwwCall.Dispose();
        }
    }
    
    /// <summary>
    /// Any earlier request is disposed of before a new one is sent, so the callbacks of two
    /// requests cannot both add categories.
    /// </summary>
    public override void Enable() {
        base.Enable();
        StaticElements.Instance.cornerLoader.SetActive(true);
        DisposeWWW();
        // The stored full language name, with "english" as the default, is turned into the short
        // code the server expects.
        string lang = SpeakerController.GetShortLanguageNameFromFull(PlayerPrefs.GetString("Lang", "english"));

        wwwCall = ServerManager.SendField("language", lang, "http://server.example/app/api/get?method=GetResources", false, (bool success, object data) => {
            if (success) {
                ServerAnswer answer = new ServerAnswer(data.ToString());
                if (answer.IsCode100()) {
                    if (answer.data.IsArray) {
                        for(int i=0;i<answer.data.list.Count;i++) {
                            JSONObject item = answer.data.list[i];
                            if (item.HasField("resources") && item["resources"].IsArray) {
                                GameObject category = GameObject.Instantiate(categoryPrefab, categoryContainer);
                                category.SetActive(true);
                                category.GetComponent<ResourcesCategory>().Initialize(item);
                                // Links the category's inner scroll view to the outer one so that
                                // scrolling can pass from one to the other.
                                category.GetComponent<ResourcesCategory>().container.parent.GetComponent<ScrollRectNested>().parentScrollRect = scrollrect;
                                // Registration under "resourcesView" is what lets Disable remove
                                // these objects through ClearCategory.
                                Garbage.Instance.AddTrash("resourcesView", category.GetComponent<IClear>());
                            }
                        }
                    }
                } else {
                    Extensions.Log("error", "");
                }
            } else {
                // On a failed connection the whole resources view closes and the menu opens.
                PELVIREX.UI.Dialogs.Information.Create("Uwaga", "Brak połączenia z internetem.", null, PELVIREX.UI.Dialogs.Information.InfoType.Error);
                View_Resources.Instance.Disable();
                View_Menu.Instance.Enable();
            }
            // Runs on every outcome, so the loader is always hidden and the layout is rebuilt.
            ForceLayoutsUpdate();
            StaticElements.Instance.cornerLoader.SetActive(false);
        }, "cloud");
    }

    /// <summary>
    /// Forces an immediate rebuild so that the sizes are correct in this frame and not a later one.
    /// </summary>
    private void ForceLayoutsUpdate() {
        foreach (LayoutGroup layoutGroup in layoutElements) {
            LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGroup.GetComponent<RectTransform>());
        }
    }

    public void InitializeActual(ServerResource resource) {
        actualResource = resource;
        // The size string is parsed as a float and formatted by GetMemoryFormat, so size must be
        // numeric.
        actualTitle.text = string.Format("{0} [{1}]",resource.name, Extensions.GetMemoryFormat(float.Parse(resource.size, CultureInfo.InvariantCulture)));
        actualDescription.text = resource.description.Replace("\\n", "\n");
        actualsImage.enabled = false;

        ForceLayoutsUpdate();

        // A value of 1 scrolls the view back to the top.
        scrollrect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Does nothing without a highlighted resource; unlike GetResource, it asks for no confirmation
    /// and leaves the view open.
    /// </summary>
    public void ActualDownload() {
        if(actualResource != null) {
            ServerManager.SendField("id", UserConfig.USER_ID.ToString(), "http://server.example/app/api/get?method=GetCloudStatus", false, (bool success, object data) => {
                if (success) {
                    ServerAnswer answer = new ServerAnswer(data.ToString());
                    if (answer.code == 100) {
                        float maxSpace = float.Parse(answer.data["maxSpace"].str, CultureInfo.InvariantCulture);
                        float occupancy = float.Parse(answer.data["space"].str, CultureInfo.InvariantCulture);
                        if (occupancy + float.Parse(actualResource.size, CultureInfo.InvariantCulture) > maxSpace) {
                            PELVIREX.UI.Dialogs.Information.Create("Uwaga!", "Brak wolnego miejsca w chmurze.", null, PELVIREX.UI.Dialogs.Information.InfoType.Info);
                        } else {
                            WWWForm form = new WWWForm();
                            form.AddField("resourceID", actualResource.id);
                            form.AddField("userID", UserConfig.USER_ID);
                            ServerManager.SendForm(form, "http://server.example/app/api/get?method=AcceptAsMine", false, (bool success1, object data1) => {
                                if (success1) {
                                    PELVIREX.UI.Dialogs.Information.Create("Sukces", "Dodano nowy element.", null, PELVIREX.UI.Dialogs.Information.InfoType.Info);
                                }
                            }, "cloud");
                        }
                    } else {
                        PELVIREX.UI.Dialogs.Information.Create("Uwaga", "Nie udało się pobrać statusu chmury.", null, PELVIREX.UI.Dialogs.Information.InfoType.Info);
                    }
                } else {
                    PELVIREX.UI.Dialogs.Information.Create("Uwaga", "Nie udało się pobrać statusu chmury.", null, PELVIREX.UI.Dialogs.Information.InfoType.Info);
                }
            }, "cloud");
        }
    }

    public override void Disable() {
        base.Disable();
        // The detail view is closed as well, so it cannot stay open over a library that has been
        // torn down.
        ResourceDetail.Instance.Disable();
        StaticElements.Instance.cornerLoader.SetActive(false);
        DisposeWWW();
        PELVIREX.Garbage.Instance.ClearCategory("resourcesView");
        if (imageLoaded) {
            actualsImage.ClearSelf();
            imageLoaded = false;
        }
        resources.Clear();
    }
}
