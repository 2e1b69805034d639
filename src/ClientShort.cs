/*
 * Stand-in for the app's ClientShort (missing from src): a contact picked as a receiver. A struct,
 * so List.Contains/Remove compare by value.
 */
public struct ClientShort
{
    public int id;
    public string onesignal;
}
