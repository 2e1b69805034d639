/*
 * LangGet translates a text key through Lang, as "key".LangGet().
 */
namespace PELVIREX
{
    public static class MyExtensions
    {
        public static string LangGet(this string key, Lang.CaseType caseType = Lang.CaseType.original)
        {
            return Lang.Get(key, caseType);
        }
    }
}
