// Stands in for the OneSignal Unity SDK 2.x (StartInit builder API) and its bundled MiniJSON, as a device
// stand-in: it prints what it does, keeps the handlers the app registers, and hands a notification to them
// when one is addressed to this device's player id (DeviceId). PostNotification(data, ..) takes the fields of
// the REST call that creates a notification ({"include_player_ids":[..],"headings":{..},"contents":{..},"data":{..}})
// and answers {"recipients": n}, or {"errors": [..]} without player ids;
// Deliver(additionalData, opened) hands one to the handlers directly.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using OneSignalPush.MiniJSON;
using UnityEngine;

public class OneSignal
{
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public delegate void NotificationReceived(OSNotification notification);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
    public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

    public class UnityBuilder
    {
        public string appID;
        public string googleProjectNumber;
        public NotificationReceived notificationReceivedDelegate;
        public NotificationOpened notificationOpenedDelegate;
        public OSInFocusDisplayOption inFocusDisplay = OSInFocusDisplayOption.InAppAlert;

        public UnityBuilder HandleNotificationReceived(NotificationReceived inNotificationReceivedDelegate)
        {
            notificationReceivedDelegate = inNotificationReceivedDelegate;
            return this;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            notificationOpenedDelegate = inNotificationOpenedDelegate;
            return this;
        }

        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display)
        {
            inFocusDisplay = display;
            return this;
        }

        public void EndInit()
        {
            builder = this;
            Debug.Log("OneSignal: init app " + appID + ", player id " + DeviceId);
        }
    }

    static UnityBuilder builder;

    /// <summary>Tags sent from this device so far.</summary>
    public static Dictionary<string, string> Tags = new Dictionary<string, string>();

    /// <summary>This device's player id (stable for one APP_DATA).</summary>
    public static string DeviceId
    {
        get { return "player-" + SystemInfo.deviceUniqueIdentifier; }
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        UnityBuilder b = new UnityBuilder();
        b.appID = appID;
        b.googleProjectNumber = googleProjectNumber;
        return b;
    }

    /// <summary>
    /// Only records the tags in Tags and logs them, and nothing reaches the OneSignal service,
    /// unlike the SDK, which sends them to the player's record.
    /// </summary>
    public static void SendTags(Dictionary<string, string> tags)
    {
        foreach (KeyValuePair<string, string> t in tags) Tags[t.Key] = t.Value;
        Debug.Log("OneSignal: SendTags " + string.Join(", ", tags.Select(t => t.Key + "=" + t.Value)));
    }

    /// <summary>Hands on a notification (REST fields, sent as JSON); it is delivered here when include_player_ids
    /// names DeviceId.</summary>
    public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess onSuccess, OnPostNotificationFailure onFailure)
    {
        // onSuccess runs synchronously, before local delivery, and no request leaves the machine.
        // recipients is just the number of listed ids, duplicates and unknown ids included, not a
        // count returned by the service.
        string json = Json.Serialize(data);
        Debug.Log("OneSignal: notification " + json);
        Dictionary<string, object> msg = Json.Deserialize(json) as Dictionary<string, object>;
        List<object> ids = msg.ContainsKey("include_player_ids") ? msg["include_player_ids"] as List<object> : null;
        if (ids == null || ids.Count == 0)
        {
            if (onFailure != null) onFailure(new Dictionary<string, object> { { "errors", new List<object> { "No player ids" } } });
            return;
        }
        if (onSuccess != null) onSuccess(new Dictionary<string, object> { { "recipients", (long)ids.Count } });
        // Only a list naming DeviceId reaches this device's handlers, and it arrives as received,
        // never as opened.
        if (!ids.Contains(DeviceId)) return;
        Deliver(msg.ContainsKey("data") ? msg["data"] as Dictionary<string, object> : null, false, Text(msg, "headings"), Text(msg, "contents"));
    }

    /// <summary>
    /// Takes the first language entry of headings or contents, whatever its language, where the
    /// service would choose the entry by the device's language.
    /// </summary>
    static string Text(Dictionary<string, object> msg, string key)
    {
        Dictionary<string, object> texts = msg.ContainsKey(key) ? msg[key] as Dictionary<string, object> : null;
        return texts != null && texts.Count > 0 ? texts.Values.First() as string : null;
    }

    /// <summary>The device shows a notification (opened false: it arrives; true: the user taps it).</summary>
    public static void Deliver(Dictionary<string, object> additionalData, bool opened, string title = null, string body = null)
    {
        OSNotification notification = new OSNotification();
        notification.payload = new OSNotificationPayload();
        notification.payload.additionalData = additionalData;
        notification.payload.title = title;
        notification.payload.body = body;
        Debug.Log("OneSignal: " + (opened ? "opened " : "received ") + title + ": " + body);
        if (builder == null) return;
        if (opened)
        {
            OSNotificationOpenedResult result = new OSNotificationOpenedResult();
            result.notification = notification;
            if (builder.notificationOpenedDelegate != null) builder.notificationOpenedDelegate(result);
        }
        else if (builder.notificationReceivedDelegate != null) builder.notificationReceivedDelegate(notification);
    }
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public string title;
    public string body;
    public Dictionary<string, object> additionalData;
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

namespace OneSignalPush.MiniJSON
{
    /// <summary>MiniJSON's shape: objects are Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, numbers long or double.</summary>
    public static class Json
    {
        public static string Serialize(object obj) { return JsonSerializer.Serialize(obj); }

        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json)) return ToObject(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = ToObject(p.Value);
                    return d;
                case JsonValueKind.Array:
                    return e.EnumerateArray().Select(ToObject).ToList();
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
