/*
 * One file of a resource sent to the cloud (View_Resources.SendResourceToServer): its bytes, name
 * and type code (1 full image, 2 pictogram JSON, 3 thumbnail, 4 package).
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
