// Stands in for the app's own ArchiveHeader (missing from the first commit): the header an unpacked archive hands
// to its callback; the values are strings. Callers: Data.cs, View_Backups.cs.
using System.Collections.Generic;

public class ArchiveHeader
{
    public Dictionary<string, object> parameters = new Dictionary<string, object>();
}
