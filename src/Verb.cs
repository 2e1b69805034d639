// Verb: the conjugated forms of a verb
// pictogram, by "conjugation_index" of the AppStruct list Conjugations.
using System;

[Serializable]
public class Verb
{
    public string[] Conjugations = new string[64];
}
