/*
 * The words of one pictogram language by pictogram id, filled from the AppStruct lists Names,
 * Synonyms, Conjugations, Adjectives and Nouns.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PicLanguage
{
    public Dictionary<int, string> Names = new Dictionary<int, string>();
    public Dictionary<int, List<string>> Synonyms = new Dictionary<int, List<string>>();
    public Dictionary<int, Verb> Verbs = new Dictionary<int, Verb>();
    public Dictionary<int, Adjective> Adjectives = new Dictionary<int, Adjective>();
    public Dictionary<int, Noun> Nouns = new Dictionary<int, Noun>();
}
