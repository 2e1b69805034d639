// Stands in for the app's backend: one handler for each `?method=` the app calls (the Methods table), and the data
// sync. Every answer is {"Code", "Message", "Data"} built from the stored state; ids, sizes, counts and grades are
// JSON strings, as the app reads them with .str.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace Backend
{
    public static class Handlers
    {
        public static string Reply(int code, string message, JsonNode data)
        {
            var o = new JsonObject { ["Code"] = code, ["Message"] = message, ["Data"] = data };
            return o.ToJsonString(Store.Json);
        }

        static string Ok(JsonNode data = null) { return Reply(100, "OK", data); }
        static string Done(JsonNode data = null) { return Reply(200, "OK", data); }

        public static readonly Dictionary<string, Func<Store, Form, string>> Methods = new Dictionary<string, Func<Store, Form, string>>
        {
            // start, licence, modules, statistics
            { "CheckVersion", (s, f) => Ok(new JsonArray(s.State["version"].DeepClone())) },
            { "CheckKeyWithUniqueCode", (s, f) => Reply(400, "Nieprawidłowy klucz", null) },
            { "GetMyInfo", GetMyInfo },
            { "GetMyModules", (s, f) => Ok(s.Find("users", f["user"]) == null ? new JsonArray() : s.User(f["user"])["modules"].DeepClone()) },
            { "AddModule", (s, f) => Reply(400, "Nieprawidłowy klucz modułu", null) },
            { "AddStatistic", AddStatistic },
            // cloud and library
            { "GetCloudStatus", GetCloudStatus },
            { "GetMyResources", (s, f) => Ok(s.Rs(s.CloudOf(f["id"], false))) },
            { "GetSharedWithMeNoAccepted", (s, f) => Ok(s.Rs(s.Shared(f["id"], false))) },
            { "GetSharedWithMe", (s, f) => Ok(s.Rs(s.Shared(f["id"], true))) },
            { "AcceptShared", AcceptShared },
            { "DeclineShared", DeclineShared },
            { "DeleteResource", DeleteResource },
            { "ShareResource", ShareResource },
            { "UploadResource", UploadResource },
            { "GetResources", GetResources },
            { "AcceptAsMine", AcceptAsMine },
            { "GetMyGrade", GetMyGrade },
            { "SetMyGrade", SetMyGrade },
            // friends
            { "AddFriend", AddFriend },
            { "GetMyFriends", GetMyFriends },
            { "DeleteFriend", DeleteFriend },
            // messages
            { "AddMessage", AddMessage },
            { "GetMessagesFromConversation", GetMessagesFromConversation },
            { "ForceDeleteMessage", ForceDeleteMessage },
            { "CheckForNewMessage", CheckForNewMessage },
            { "GetReceivedMessages", GetReceivedMessages },
        };

        /// <summary>Data sync: 100 when the client's hash is the catalogue's, else 200 with the hash and the catalogue.</summary>
        public static string Sync(Store s, Form f)
        {
            string hash = s.CatalogueHash();
            if (f["hash"] == hash) return Reply(100, "Dane aktualne", null);
            return Reply(200, "Nowe dane", new JsonObject { ["Hash"] = hash, ["Data"] = s.Catalogue() });
        }

        static string GetMyInfo(Store s, Form f)
        {
            JsonNode u = s.Arr("users").FirstOrDefault(o => (string)o["login"] == f["login"]);
            if (u == null) return Reply(400, "Nie znaleziono użytkownika o podanym loginie.", null);
            return Done(new JsonObject { ["id"] = (string)u["id"], ["name"] = (string)u["name"], ["friend_key"] = (string)u["friend_key"] });
        }

        static string AddStatistic(Store s, Form f)
        {
            string path = Path.Combine(s.Dir, "statistics.json");
            JsonArray all = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsArray() : new JsonArray();
            all.Add(new JsonObject { ["user"] = f["user"], ["name"] = f["name"], ["data"] = f["data"], ["date"] = Now() });
            File.WriteAllText(path, all.ToJsonString(Store.Json));
            return Done();
        }

        static string GetCloudStatus(Store s, Form f)
        {
            string id = f["id"];
            return Ok(new JsonObject
            {
                ["maxSpace"] = (string)s.User(id)["maxSpace"],
                ["space"] = s.UsedSpace(id).ToString(),
                ["messages_space"] = s.MessagesSpace(id).ToString()
            });
        }

        static JsonObject ShareOf(Store s, Form f)
        {
            return s.Arr("shares").FirstOrDefault(o => (string)o["resource"] == f["resourceID"] && (string)o["user"] == f["userID"]) as JsonObject;
        }

        static string AcceptShared(Store s, Form f)
        {
            JsonObject share = ShareOf(s, f);
            if (share == null) throw new NotFound("Brak udostępnienia " + f["resourceID"]);
            if (!s.Fits(f["userID"], Store.Num(s.Resource(f["resourceID"])["size"])))
                return Reply(400, "Brak wolnego miejsca w chmurze.", null);
            share["accepted"] = true;
            return Done();
        }

        static string DeclineShared(Store s, Form f)
        {
            JsonObject share = ShareOf(s, f);
            if (share == null) throw new NotFound("Brak udostępnienia " + f["resourceID"]);
            s.Arr("shares").Remove(share);
            return Done();
        }

        static string DeleteResource(Store s, Form f)
        {
            JsonObject r = s.Resource(f["resourceID"]);
            JsonObject u = s.User(f["userID"]);
            if ((string)r["owner"] != f["userID"])
            {
                JsonArray mine = u["mine"].AsArray();
                mine.Remove(mine.FirstOrDefault(n => (string)n == f["resourceID"]));
                return Done();
            }
            string folder = Path.Combine(s.Dir, "files", "resources", f["resourceID"]);
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            s.Arr("resources").Remove(r);
            RemoveAll(s.Arr("shares"), o => (string)o["resource"] == f["resourceID"]);
            RemoveAll(s.Arr("grades"), o => (string)o["resource"] == f["resourceID"]);
            foreach (JsonNode other in s.Arr("users"))
            {
                JsonArray mine = other["mine"].AsArray();
                mine.Remove(mine.FirstOrDefault(n => (string)n == f["resourceID"]));
            }
            return Done();
        }

        static void RemoveAll(JsonArray a, Func<JsonNode, bool> which)
        {
            foreach (JsonNode n in a.Where(which).ToList()) a.Remove(n);
        }

        static string ShareResource(Store s, Form f)
        {
            s.Resource(f["rID"]);
            foreach (string user in f.All("users[]"))
            {
                s.User(user);
                if (s.Arr("shares").Any(o => (string)o["resource"] == f["rID"] && (string)o["user"] == user)) continue;
                s.Arr("shares").Add(new JsonObject { ["resource"] = f["rID"], ["user"] = user, ["accepted"] = false });
            }
            return Done();
        }

        /// <summary>Upload: userID, name, description, type, size, files[] (binary, file name = the file's name) and types[]
        /// (the file type codes, in the same order).</summary>
        static string UploadResource(Store s, Form f)
        {
            string uid = (string)s.User(f["userID"])["id"];
            List<FormFile> files = f.FilesOf("files[]");
            List<string> types = f.All("types[]");
            long size = f["size"] == "" || f["size"] == "0" ? files.Sum(x => (long)x.Data.Length) : long.Parse(f["size"]);
            if (!s.Fits(uid, size)) return Reply(400, "Brak wolnego miejsca w chmurze.", null);
            string id = s.NextId("resource").ToString();
            var list = new JsonArray();
            for (int i = 0; i < files.Count; i++)
            {
                int fid = s.NextId("file");
                string url = "files/resources/" + id + "/" + fid + ".dat";
                s.WriteFile(url, files[i].Data);
                list.Add(new JsonObject { ["id"] = fid, ["type"] = int.Parse(types[i]), ["name"] = files[i].FileName, ["url"] = url });
            }
            var r = new JsonObject
            {
                ["id"] = id, ["owner"] = uid, ["name"] = f["name"], ["description"] = f["description"], ["icon"] = "", ["splash"] = "",
                ["type"] = f["type"], ["price"] = "0", ["hash"] = "", ["size"] = size.ToString(), ["files"] = list
            };
            r["hash"] = s.FilesHash(r);
            s.Arr("resources").Add(r);
            return Done(new JsonObject { ["id"] = id });
        }

        static string GetResources(Store s, Form f)
        {
            var data = new JsonArray();
            foreach (JsonNode c in s.Arr("categories"))
            {
                if (!Store.Strings(c["languages"]).Contains(f["language"])) continue;
                var cat = c.DeepClone().AsObject();
                cat.Remove("languages");
                cat["resources"] = s.Rs(Store.Strings(c["resources"]).Select(id => s.Find("resources", id)).Where(r => r != null));
                data.Add(cat);
            }
            return Ok(data);
        }

        static string AcceptAsMine(Store s, Form f)
        {
            JsonObject r = s.Resource(f["resourceID"]);
            string uid = f["userID"];
            if (s.CloudOf(uid, false).Contains(r)) return Done();
            if (!s.Fits(uid, Store.Num(r["size"]))) return Reply(400, "Brak wolnego miejsca w chmurze.", null);
            s.User(uid)["mine"].AsArray().Add((string)r["id"]);
            return Done();
        }

        static JsonObject GradeOf(Store s, Form f)
        {
            return s.Arr("grades").FirstOrDefault(g => (string)g["user"] == f["user"] && (string)g["resource"] == f["resource"]) as JsonObject;
        }

        static string GetMyGrade(Store s, Form f)
        {
            JsonObject g = GradeOf(s, f);
            return Ok(g == null ? "0" : (string)g["grade"]);
        }

        static string SetMyGrade(Store s, Form f)
        {
            s.User(f["user"]);
            s.Resource(f["resource"]);
            JsonObject g = GradeOf(s, f);
            if (g == null) s.Arr("grades").Add(new JsonObject { ["user"] = f["user"], ["resource"] = f["resource"], ["grade"] = f["grade"] });
            else g["grade"] = f["grade"];
            return Done();
        }

        static string AddFriend(Store s, Form f)
        {
            JsonObject me = s.User(f["cid"]);
            JsonObject other = s.Arr("users").FirstOrDefault(u => (string)u["friend_key"] == f["client_key"]) as JsonObject;
            if (other == null) return Reply(400, "ERR_NO_CLIENTS_WITH_KEY", null);
            if (!Store.Strings(me["friends"]).Contains((string)other["id"])) me["friends"].AsArray().Add((string)other["id"]);
            if (!Store.Strings(other["friends"]).Contains((string)me["id"])) other["friends"].AsArray().Add((string)me["id"]);
            return Done(new JsonObject { ["name"] = (string)other["name"], ["onesignal"] = (string)other["onesignal"] });
        }

        static string GetMyFriends(Store s, Form f)
        {
            string me = f["cid"];
            var data = new JsonArray();
            foreach (string id in Store.Strings(s.User(me)["friends"]))
            {
                JsonObject u = s.User(id);
                data.Add(new JsonObject
                {
                    ["id"] = id, ["name"] = (string)u["name"], ["onesignal"] = (string)u["onesignal"], ["avatar"] = (string)u["avatar"],
                    ["counter"] = Conversation(s, me, id).Count().ToString()
                });
            }
            return Ok(data);
        }

        static string DeleteFriend(Store s, Form f)
        {
            JsonObject friend = s.User(f["cid1"]), me = s.User(f["cid2"]);
            RemoveAll(me["friends"].AsArray(), n => (string)n == f["cid1"]);
            RemoveAll(friend["friends"].AsArray(), n => (string)n == f["cid2"]);
            return Done();
        }

        static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>AddMessage: one message to each to_user[]; the optional JPEG is kept once; -1 when the sender's cloud is full.</summary>
        static string AddMessage(Store s, Form f)
        {
            string from = (string)s.User(f["from_user"])["id"];
            List<string> to = f.All("to_user[]");
            to.ForEach(u => s.User(u));
            FormFile file = f.FilesOf("file").FirstOrDefault();
            long size = Encoding.UTF8.GetByteCount(f["title"] + f["content"]) + (file == null ? 0 : file.Data.Length);
            if (!s.Fits(from, size * to.Count)) return Reply(-1, "Brak wolnego miejsca w chmurze.", null);
            string url = "";
            foreach (string user in to)
            {
                string id = s.NextId("message").ToString();
                if (file != null && url == "")
                {
                    url = "files/messages/" + id + ".jpg";
                    s.WriteFile(url, file.Data);
                }
                s.Arr("messages").Add(new JsonObject
                {
                    ["id"] = id, ["title"] = f["title"], ["content"] = f["content"], ["from"] = from, ["to"] = user,
                    ["date"] = Now(), ["file"] = url, ["size"] = size.ToString()
                });
            }
            return Done();
        }

        static IEnumerable<JsonNode> Conversation(Store s, string a, string b)
        {
            return s.Arr("messages").Where(m => ((string)m["from"] == a && (string)m["to"] == b) || ((string)m["from"] == b && (string)m["to"] == a));
        }

        /// <summary>Messages as the app reads them (MessageServer), newest first.</summary>
        static JsonArray Messages(Store s, IEnumerable<JsonNode> list)
        {
            var data = new JsonArray();
            foreach (JsonNode m in list.OrderByDescending(m => Store.Num(m["id"])))
            {
                JsonObject sender = s.Find("users", (string)m["from"]);
                data.Add(new JsonObject
                {
                    ["id"] = (string)m["id"], ["title"] = (string)m["title"], ["content"] = (string)m["content"],
                    ["from_user"] = sender == null ? (string)m["from"] : (string)sender["name"], ["from_user_id"] = (string)m["from"],
                    ["date"] = (string)m["date"], ["sentenceFile"] = (string)m["file"], ["resources"] = new JsonArray()
                });
            }
            return data;
        }

        static string GetMessagesFromConversation(Store s, Form f)
        {
            JsonArray all = Messages(s, Conversation(s, f["from"], f["to"]));
            int skip = int.Parse(f["counter"]), take = int.Parse(f["range"]);
            return Ok(new JsonArray(all.Skip(skip).Take(take).Select(m => m.DeepClone()).ToArray()));
        }

        static string ForceDeleteMessage(Store s, Form f)
        {
            JsonObject m = s.Find("messages", f["id"]);
            if (m == null) throw new NotFound("Brak wiadomości " + f["id"]);
            s.Arr("messages").Remove(m);
            if (!s.Arr("messages").Any(o => (string)o["file"] == (string)m["file"])) s.DeleteFile((string)m["file"]);
            return Done();
        }

        static string GetReceivedMessages(Store s, Form f)
        {
            string user = (string)s.User(f["user"])["id"];
            return Ok(Messages(s, s.Arr("messages").Where(m => (string)m["to"] == user)));
        }

        static string CheckForNewMessage(Store s, Form f)
        {
            string user = (string)s.User(f["user"])["id"];
            long last = f["last_message"] == "" ? 0 : long.Parse(f["last_message"]);
            var data = new JsonArray();
            foreach (JsonNode m in s.Arr("messages").Where(m => (string)m["to"] == user && Store.Num(m["id"]) > last))
                data.Add(new JsonObject { ["from_user"] = (string)m["from"], ["id"] = (string)m["id"] });
            return Ok(data);
        }
    }
}
