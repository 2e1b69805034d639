/*
 * Starts OneSignal once the app has started, using demoAppID when CyrorixDemo.IsDemo() is true and
 * appID otherwise, then sends device tags and records a user id. Received and opened notifications
 * are routed to every OSNType in receivers whose type equals the payload's "type" value. The
 * static callbacks reach that list through the self field, which is assigned after initialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace PELVIREX{
	public class OneSignalManager : MonoBehaviourPELVIREX {
	    public string appID = "YOUR_ONESIGNAL_APP_ID";
        public string demoAppID = "YOUR_ONESIGNAL_DEMO_APP_ID";
        /// <summary>
        /// Each entry pairs a type string with two events. Several entries may share a type, and
        /// all of them fire.
        /// </summary>
        public List<OSNType> receivers = new List<OSNType>();
        [Serializable]
        public class OSNType{
            public string type;
            public OSNUnityEvent OnReceived;
            public OSNUnityEvent OnOpened;
        }
        [Serializable] public class OSNUnityEvent : UnityEvent<OSNotification> {}
        public enum Sound {
            NotSet,
            Alarm
        }
        public enum Picture {
            NotSet,
            Logo
        }
        public Sound defaultSound;
        public Picture defaultPicture;
        private static OneSignalManager self;
        public static OneSignalManager Self {
            get {
                if (self == null) {
                    // Searches all loaded objects, including inactive ones, and caches the first
                    // one found. If none exist, indexing [0] throws.
                    self = Resources.FindObjectsOfTypeAll (typeof(OneSignalManager)) [0] as OneSignalManager;
                }
                return self;
            }
        }
        /// <summary>
        /// Holds "1" until CatchUserID runs; GetUserID then sets it to "NOT_ANDROID".
        /// </summary>
        private static string userID = "1";
        public static string UserID{
            get {
                return userID;
            }
        }

        public override void OnLateAppStart (){
            string appid;
            if (CyrorixDemo.IsDemo()) appid = demoAppID;
            else appid = appID;
            Debug.Log ("Initializing Onesignal with appid: "+appid);
            // InFocusDisplaying(Notification) makes notifications that arrive while the app is in
            // the foreground still show as system notifications.
            OneSignal.StartInit (appid, null)
                .HandleNotificationReceived (HandleNotificationReceived)
                .HandleNotificationOpened (HandleNotificationOpened)
                .InFocusDisplaying (OneSignal.OSInFocusDisplayOption.Notification)
                .EndInit ();
            
            Dictionary<string,string> tags = new Dictionary<string, string> ();
            tags.Add ("android_version", AndroidJavaUti.GetSDKInt().ToString());
            // Falls back to "none" when no "hash" has been stored in PlayerPrefs.
            tags.Add ("structure_version", PlayerPrefs.GetString ("hash", "none"));
            tags.Add ("app_version", Application.version);
            OneSignal.SendTags (tags);

            // The static handlers read this field directly rather than through Self, so they
            // depend on this assignment.
            self = this;
            GetUserID (CatchUserID);
        }
        private void CatchUserID(string uid){
            userID = uid;
        }
        public static bool active = true;
		private static void HandleNotificationReceived(OSNotification notification){
			// Notifications with no additionalData or no "type" key are ignored. For example,
			// additionalData {"type":"chat"} invokes OnReceived on every receiver whose type is
			// "chat", in list order.
			if(notification.payload.additionalData != null && notification.payload.additionalData.ContainsKey("type")){
                foreach (OSNType r in self.receivers.FindAll(x => x.type == notification.payload.additionalData["type"].ToString())){
                    r.OnReceived.Invoke (notification);
                }
            }
        }
		public static void HandleNotificationOpened(OSNotificationOpenedResult result){
			if(result.notification.payload.additionalData != null && result.notification.payload.additionalData.ContainsKey("type")){
                // Matches receivers the same way as for received notifications, but fires OnOpened
                // with the notification taken from the result.
                foreach (OSNType r in self.receivers.FindAll(x => x.type == result.notification.payload.additionalData["type"].ToString())){
                    r.OnOpened.Invoke (result.notification);
                }
            }
		}
		private static void GetUserID(StringMethod Callback){
            // Calls back synchronously with a fixed value, so UserID is already set when
            // OnLateAppStart returns.
            Callback ("NOT_ANDROID");
		}
		public static void SendNotification(
                Dictionary<string,string> content,
                object type,
                List<string> toUsers,
                Dictionary<string,object> parameters,
                ResponseMethod Log = null,
                Picture smallIcon = Picture.NotSet,
                Picture largeIcon = Picture.NotSet,
                Picture bigPicture = Picture.NotSet,
                Sound sound = Sound.NotSet,
                string ledColor = "00FF00FF"){
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("type", type.ToString());
            foreach (KeyValuePair<string, object> p in parameters) data.Add(p.Key, p.Value.ToString());
            Dictionary<string, object> notification = new Dictionary<string, object>();
            notification.Add("include_player_ids", toUsers);
            notification.Add("contents", content);
            notification.Add("data", data);
            OneSignal.PostNotification(notification,
                response => { if (Log != null) Log(OneSignalPush.MiniJSON.Json.Serialize(response)); },
                response => { if (Log != null) Log(OneSignalPush.MiniJSON.Json.Serialize(response)); });
		}
	}
}
