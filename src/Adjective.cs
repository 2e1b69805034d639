// Adjective: the forms of an adjective
// pictogram, by "adjective_index" of the AppStruct list Adjectives.
using System;

[Serializable]
public class Adjective
{
    public string[] Values = new string[64];
}
