/*
 * Replaces escape codes (the letter u and four hex digits) in text with Polish letters, using a
 * table filled once in Awake. ConvertToUTF8 is static but reads the table through the static self,
 * so it can only run after this component's Awake has set self.
 */
using System.Collections.Generic;
using UnityEngine;
namespace PELVIREX
{
    public class UTF8 : MonoBehaviour
    {
        public static UTF8 self;
        public List<CodeMeaning> codes;

        private void Awake()
        {
            self = this;
            // Entries are appended after any already in the serialized list, so entries set in the
            // inspector come first and are applied first.
            CodeMeaning.AddUTF8Codes(codes);
        }

        public static string ConvertToUTF8(string text)
        {
            foreach (CodeMeaning entry in self.codes)
                text = text.Replace(entry.code, entry.meaning);
            return text;
        }
    }
    [System.Serializable]
    public class CodeMeaning
    {
        public string code;
        public string meaning;
        public CodeMeaning(string code, string meaning)
        {
            this.code = code;
            this.meaning = meaning;
        }
        public static void AddUTF8Codes(List<CodeMeaning> codes)
        {
            codes.Add(new CodeMeaning("u0104", "Ą"));
            codes.Add(new CodeMeaning("u0106", "Ć"));
            codes.Add(new CodeMeaning("u0118", "Ę"));
            codes.Add(new CodeMeaning("u0141", "Ł"));
            codes.Add(new CodeMeaning("u0143", "Ń"));
            codes.Add(new CodeMeaning("u00d3", "Ó"));
            codes.Add(new CodeMeaning("u015a", "Ś"));
            codes.Add(new CodeMeaning("u0179", "Ź"));
            codes.Add(new CodeMeaning("u017b", "Ż"));
            codes.Add(new CodeMeaning("u0105", "ą"));
            codes.Add(new CodeMeaning("u0107", "ć"));
            codes.Add(new CodeMeaning("u0119", "ę"));
            codes.Add(new CodeMeaning("u0142", "ł"));
            codes.Add(new CodeMeaning("u0144", "ń"));
            codes.Add(new CodeMeaning("u00f3", "ó"));
            codes.Add(new CodeMeaning("u015b", "ś"));
            codes.Add(new CodeMeaning("u017a", "ź"));
            codes.Add(new CodeMeaning("u017c", "ż"));
        }
    }
}
