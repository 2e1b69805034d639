/*
 * The forms of an adjective pictogram, found by its "adjective_index" in the AppStruct list
 * Adjectives.
 */
using System;

[Serializable]
public class Adjective
{
    public string[] Values = new string[64];
}
