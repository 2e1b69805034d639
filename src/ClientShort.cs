/*
 * A contact picked as a receiver of a share. A struct, so List.Contains/Remove compare by value.
 */
public struct ClientShort
{
    public int id;
    public string onesignal;
}
