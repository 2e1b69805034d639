/*
 * The base class of components that take part in the app's start: when the Main scene starts,
 * OnAppStart runs on every instance in the scene, inactive ones too, and then OnLateAppStart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PELVIREX
{
    public class MonoBehaviourPELVIREX : MonoBehaviour
    {
        public virtual void OnAppStart()
        {
        }

        public virtual void OnLateAppStart()
        {
        }

        public static void AppStart()
        {
            List<MonoBehaviourPELVIREX> all = new List<MonoBehaviourPELVIREX>();
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
                all.AddRange(root.GetComponentsInChildren<MonoBehaviourPELVIREX>(true));
            foreach (MonoBehaviourPELVIREX m in all)
                m.OnAppStart();
            foreach (MonoBehaviourPELVIREX m in all)
                m.OnLateAppStart();
        }
    }
}
