// ArchiveHeader: the header of an unpacked archive (Archivizer.UnpackArchive hands it to its callback); the values
// are strings. Callers: Data.cs, View_Backups.cs.
using System.Collections.Generic;

public class ArchiveHeader
{
    public Dictionary<string, object> parameters = new Dictionary<string, object>();
}
