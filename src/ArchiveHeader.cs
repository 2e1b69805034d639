/*
 * The header of an unpacked archive, which Archivizer.UnpackArchive hands to its callback; its
 * values are strings.
 */
using System.Collections.Generic;

public class ArchiveHeader
{
    public Dictionary<string, object> parameters = new Dictionary<string, object>();
}
