/*
 * The conjugated forms of a verb pictogram, found by its "conjugation_index" in the AppStruct list
 * Conjugations.
 */
using System;

[Serializable]
public class Verb
{
    public string[] Conjugations = new string[64];
}
