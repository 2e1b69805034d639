/*
 * Loads the scene with build index sceneID on click, unless that scene is already active.
 */
using PELVIREX;
using UnityEngine;
using UnityEngine.SceneManagement;


public class ModuleSwitch : MonoBehaviour {


    public string sceneName = "";
    public int sceneID;

    public void OnClick()
    {
        if(SceneManager.GetActiveScene().buildIndex != sceneID)
            SceneManager.LoadScene(sceneID);
    }


}
