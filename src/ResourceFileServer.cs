/*
 * Stand-in for the app's ResourceFileServer (missing from src): one file of a resource sent to the
 * cloud (View_Resources.SendResourceToServer): its bytes, name and type code.
 */
public class ResourceFileServer
{
    public byte[] bytes;
    public string name;
    public string type;

    public ResourceFileServer(byte[] bytes, string name, string type)
    {
        this.bytes = bytes;
        this.name = name;
        this.type = type;
    }
}
