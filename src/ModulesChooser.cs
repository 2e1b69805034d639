using PELVIREX;
using PELVIREX.UI.Dialogs;
using UnityEngine;
using UnityEngine.UI;

public class ModulesChooser : MonoBehaviour
{

    public void Open()
    {
        if (!CyrorixDemo.IsDemo())
        {
            gameObject.SetActive(true);
        }
    }

    public void AddModule()
    {
        PopUpText.Create("Podaj klucz:", "", null, (s) =>
        {

        });
    }

}
