/*
 * Shows one library resource's details and lets the user rate it or add it to their cloud
 * collection. Enable fills the texts, loads the icon and calls GetMyRate, which reads the user's
 * own grade from the server and colours the stars. Rate stores a new grade and then calls
 * GetMyRate again. GetResource asks for confirmation, checks free cloud space and only then
 * accepts the resource. Every method after Enable reads currentResource, and the grade requests share
 * the "myGrade" tag, which Disable uses to dispose of pending calls.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;

public class ResourceDetail : SubView {

    public Text title;
    public Text description;
    public Text globalRate;
    public List<Image> stars = new List<Image>();
    public Image icon;

    /// <summary>
    /// Set by Enable; GetMyRate, GetResource and Rate all read it, so Enable must run before them.
    /// </summary>
    private ServerResource currentResource;

    private static ResourceDetail instance;
    public static ResourceDetail Instance {
        get {
            if (instance == null) {
                // FindObjectsOfTypeAll also finds inactive objects, so the view can be found while
                // hidden; the first match is cached.
                instance = Resources.FindObjectsOfTypeAll(typeof(ResourceDetail))[0] as ResourceDetail;
            }
            return instance;
        }
    }

    public void Enable(ServerResource resource) {
        icon.ClearSelf();
        currentResource = resource;
        title.text = resource.name;
        // The server text carries a literal backslash followed by n, which is turned into a real
        // line break here.
        description.text = resource.description.Replace("\\n", "\n");

        if (resource.gradeCount > 0) {
            // For example, gradeAvg 4.5 with gradeCount 2 shows the average as 4.50 and the count
            // in brackets.
            globalRate.text = string.Format("★ {0} \n [{1} osób]", resource.gradeAvg.ToString("F2"), resource.gradeCount);
        } else {
            globalRate.text = "Brak ocen - oceń jako pierwszy!";
        }
        
        // The icon stays hidden unless the download succeeds and returns a texture, so a failed
        // load never shows an empty image.
        icon.enabled = false;
        if (!string.IsNullOrEmpty(resource.icon)) {
            ServerManager.GetTextureFromServer(UserConfig.serverURL + resource.icon, (bool success, Texture2D texture) => {
                if (success && texture != null) {
                    icon.enabled = true;
                    icon.CreateSprite(texture);
                }
            });
        }

        GetMyRate();

        this.Enable();
    }

    /// <summary>
    /// All stars are reset to white first, so a missing or zero grade leaves none of them lit.
    /// </summary>
    private void GetMyRate() {
        stars.ForEach((Image star) => {
            star.color = Color.white;
        });
        WWWForm form = new WWWForm();
        form.AddField("user", UserConfig.USER_ID);
        form.AddField("resource", currentResource.id);
        ServerManager.SendForm(form, "http://server.example/app/api/get?method=GetMyGrade", false, (bool success, object data) => {

            if (success) {
                ServerAnswer answer = new ServerAnswer(data.ToString());
                int grade = int.Parse(answer.data.str);
                if (grade > 0) {
                    // Grade 3 lights stars[0] to stars[2]; the Count bound stops a grade larger
                    // than the star list from going out of range.
                    for (int i = 1; i <= grade && i <= stars.Count; i++) {
                        stars[i - 1].color = Color.yellow;
                    }
                }
            }
        }, "myGrade");
    }
    
    public override void Disable() {
        base.Disable();
        // Disposes pending calls tagged "myGrade", both from GetMyRate and from Rate.
        ServerManager.DisposeCollection("myGrade");
        icon.ClearSelf();
    }

    public void GetResource() {
        PELVIREX.UI.Dialogs.PopUpYesNo.Create("Dodać zasób własnej kolekcji?", null, () => {
            ServerManager.SendField("id", UserConfig.USER_ID.ToString(), "http://server.example/app/api/get?method=GetCloudStatus", false, (bool success, object data) => {
                if (success) {
                    ServerAnswer answer = new ServerAnswer(data.ToString());
                    if (answer.code == 100) {
                        float maxSpace = float.Parse(answer.data["maxSpace"].str, CultureInfo.InvariantCulture);
                        float occupancy = float.Parse(answer.data["space"].str, CultureInfo.InvariantCulture);
                        // With maxSpace 100, space 90 and size 15, the total is 105 > 100, so the
                        // user sees the warning and nothing is sent.
                        if (occupancy + float.Parse(currentResource.size, CultureInfo.InvariantCulture) > maxSpace) {
                            PELVIREX.UI.Dialogs.Information.Create("Uwaga!", "Brak wolnego miejsca w chmurze.", null, PELVIREX.UI.Dialogs.Information.InfoType.Info);
                        } else {
                            WWWForm form = new WWWForm();
                            form.AddField("resourceID", currentResource.id);
                            form.AddField("userID", UserConfig.USER_ID);
                            ServerManager.SendForm(form, "http://server.example/app/api/get?method=AcceptAsMine", false, (bool success1, object data1) => {
                                if (success1) {
                                    PELVIREX.UI.Dialogs.Information.Create("Sukces", "Dodano nowy element.", null, PELVIREX.UI.Dialogs.Information.InfoType.Info);
                                    // The detail view closes only after the server confirms the
                                    // resource was added.
                                    this.Disable();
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
        }, 0);
    }

    /// <summary>
    /// Sends grade for the current resource; on success it reloads the stars through GetMyRate
    /// instead of colouring them locally.
    /// </summary>
    public void Rate(int grade) {
        WWWForm form = new WWWForm();
        form.AddField("user", UserConfig.USER_ID);
        form.AddField("resource", int.Parse(currentResource.id));
        form.AddField("grade", grade);

        ServerManager.SendForm(form, "http://server.example/app/api/get?method=SetMyGrade", false, (bool success, object data) => {
            
            if(success) {
                PELVIREX.UI.Dialogs.Information.Create("Sukces", "Dodano Twoją ocenę.", null, PELVIREX.UI.Dialogs.Information.InfoType.Info);
                GetMyRate();
            }
        }, "myGrade");
    }
}
