/*
 * A backend reply, {"Code", "Message", "Data"}, read into fields.
 */

public class ServerAnswer
{
    public int code;
    public string message;
    public JSONObject data;

    public ServerAnswer(string json)
    {
        JSONObject j = new JSONObject(json);
        // A missing "Code" leaves code at 0, and a missing "Message" leaves message null.
        if (j["Code"] != null)
            code = (int)j["Code"].n;
        if (j["Message"] != null)
            message = j["Message"].str;
        // This is null when the reply has no "Data".
        data = j["Data"];
    }

    public bool IsCode100()
    {
        return code == 100;
    }
}
