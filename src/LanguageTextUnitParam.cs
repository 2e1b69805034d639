/*
 * Pairs a text key with a Lang.CaseType, defaulting to original, in an Inspector-serializable
 * holder.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;
using UnityEngine.Events;
using PELVIREX;

[Serializable]
public class LanguageTextUnitParam
{
    public string key;
    public Lang.CaseType caseType;
    public LanguageTextUnitParam(string key, Lang.CaseType caseType = Lang.CaseType.original)
    {
        this.key = key;
        this.caseType = caseType;
    }
}
