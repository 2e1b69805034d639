/*
 * LanguageTextUnit: sets the Text on its object to the
 * Lang texts of its parameters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageTextUnit : MonoBehaviour
{
    public bool debugMode;
    public List<LanguageTextUnitParam> parameters = new List<LanguageTextUnitParam>();

    void Start()
    {
        string s = "";
        foreach (LanguageTextUnitParam p in parameters)
        {
            s += Lang.Get(p.key, p.caseType);
        }
        GetComponent<Text>().text = s;
    }
}
