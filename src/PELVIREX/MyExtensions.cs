// PELVIREX.MyExtensions: // LangGet translates a text key through Lang, called as "key".LangGet() and as MyExtensions.LangGet("key").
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
