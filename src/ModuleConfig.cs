/*
 * Keeps the ids of the modules the user owns, filling the list first from a comma-separated
 * PlayerPrefs cache and then from a server reply that replaces both the list and the cache.
 * InitilizeModules registers the refresh with Data.AddSynchAction and runs it immediately unless
 * the list is already initialized. HasModule and IsInitialized read the shared state that the
 * asynchronous reply updates.
 */
using PELVIREX;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;





public class ModuleConfig : MonoBehaviour
{

    private List<int> myModules = new List<int>();

    private static ModuleConfig instance;
    public static ModuleConfig Instance
    {
        get
        {
            if (instance == null)
                instance = Resources.FindObjectsOfTypeAll(typeof(ModuleConfig))[0] as ModuleConfig;
            return instance;
        }
    }

    /// <summary>
    /// Becomes true when there is no USER_ID to query or when the server returns a code-100 array;
    /// a failed request leaves it unchanged.
    /// </summary>
    private bool isInitialized = false;

    public void InitilizeModules()
    {
        Data.AddSynchAction(AskForMyModules);

        if (!isInitialized)
            AskForMyModules();
    }

    public bool HasModule(int id)
    {
        return myModules.Contains(id);
    }

    void AskForMyModules()
    {
        if (PlayerPrefs.HasKey("myModules"))
        {
            List<string> nums = PlayerPrefs.GetString("myModules").Split(',').ToList();
            myModules.Clear();
            foreach (string item in nums)
            {
                // Skips blanks, such as the single empty entry an empty cached string splits into.
                if (string.IsNullOrEmpty(item))
                    continue;
                myModules.Add(int.Parse(item));
            }
        }

        // Without a user id the cached list is final, so initialization ends here.
        if (!PlayerPrefs.HasKey("USER_ID"))
        {

            isInitialized = true;
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("user", PlayerPrefs.GetString("USER_ID"));

        ServerManager.SendForm(form, "http://www.modules-server.example/api/get?method=GetMyModules", false, (success, data) =>
        {
            if (success)
            {
                ServerAnswer answer = new ServerAnswer(data.ToString());
                if (answer.code == 100)
                {
                    if (answer.data.IsArray)
                    {
                        // The reply replaces the list outright; data ["3","7"] gives ids 3 and 7
                        // and caches "3,7".
                        myModules.Clear();
                        List<string> ids = new List<string>();
                        foreach (JSONObject item in answer.data.list)
                        {
                            myModules.Add(int.Parse(item.str));
                            ids.Add(item.str);
                        }
                        PlayerPrefs.SetString("myModules", string.Join(",", ids.ToArray()));

                        isInitialized = true;
                    }
                }
            }
        },null,0,false,null,null);
    }

    public bool IsInitialized()
    {
        return isInitialized;
    }
}
