// Stands in for the app's own class Verb (missing from the first commit): the conjugated forms of a verb
// pictogram, by "conjugation_index" of the AppStruct list Conjugations.
using System;

[Serializable]
public class Verb
{
    public string[] Conjugations = new string[64];
}
