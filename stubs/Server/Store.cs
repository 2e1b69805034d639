// Stands in for the app's backend: its state. The data folder holds catalogue.json (the pictogram catalogue sent by
// the data sync), state.json (users, friends, cloud resources, shares, grades, library categories, messages, version),
// statistics.json and the served files (images/<size>/<name>.png, files/contacts/<avatar>, files/resources/...,
// files/messages/...). An empty folder is seeded from data/ next to the binary; blank PNGs are made for the images.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Backend
{
    public class Store
    {
        /// <summary>Path end of the data sync (Data.serverURL + Data.apiPath).</summary>
        public const string SyncPath = "api/sync";
        /// <summary>Image size folders (ImageUtility.ImageSizesPaths).</summary>
        public static readonly string[] Sizes = { "50", "150", "400", "700", "1000" };
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public string Dir;
        public JsonObject State;

        public Store(string dir)
        {
            Dir = Path.GetFullPath(dir);
            if (!File.Exists(Path.Combine(Dir, "state.json")))
                Copy(Path.Combine(AppContext.BaseDirectory, "data"), Dir);
            State = JsonNode.Parse(File.ReadAllText(Path.Combine(Dir, "state.json"))).AsObject();
            Seed();
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, Path.GetRelativePath(from, f));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                if (!File.Exists(target)) File.Copy(f, target);
            }
        }

        /// <summary>Blank images for the catalogue, the avatars and the resources' image files; hashes of the resources.</summary>
        void Seed()
        {
            foreach (JsonNode p in Catalogue()["Pictograms"].AsArray())
                foreach (string size in Sizes)
                    BlankPng(Path.Combine("images", size, (string)p["image"]));
            foreach (JsonNode u in Arr("users"))
                BlankPng(Path.Combine("files", "contacts", (string)u["avatar"]));
            foreach (JsonNode r in Arr("resources"))
            {
                foreach (JsonNode f in r["files"].AsArray())
                    if (((string)f["url"]).EndsWith(".png")) BlankPng((string)f["url"]);
                if ((string)r["hash"] == "") r["hash"] = FilesHash(r);
            }
            Save();
        }

        void BlankPng(string rel)
        {
            string path = Path.Combine(Dir, rel);
            if (File.Exists(path)) return;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Png(2, 2));
        }

        /// <summary>A white RGB PNG of the given size.</summary>
        public static byte[] Png(int w, int h)
        {
            var raw = new byte[(w * 3 + 1) * h];
            for (int i = 0; i < raw.Length; i++) raw[i] = (byte)(i % (w * 3 + 1) == 0 ? 0 : 255);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            Be(ihdr, 0, w); Be(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Be(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[data.Length + 12];
            Be(b, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
            Array.Copy(data, 0, b, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            Be(b, data.Length + 8, (int)~crc);
            s.Write(b, 0, b.Length);
        }

        public void Save()
        {
            File.WriteAllText(Path.Combine(Dir, "state.json"), State.ToJsonString(new JsonSerializerOptions(Json) { WriteIndented = true }));
        }

        /// <summary>The catalogue as stored now (read on every call, so an edited file is served at once).</summary>
        public JsonNode Catalogue()
        {
            return JsonNode.Parse(File.ReadAllBytes(Path.Combine(Dir, "catalogue.json")));
        }

        /// <summary>The catalogue's hash: MD5 (hex) of catalogue.json's bytes.</summary>
        public string CatalogueHash()
        {
            return Convert.ToHexString(MD5.HashData(File.ReadAllBytes(Path.Combine(Dir, "catalogue.json")))).ToLowerInvariant();
        }

        public JsonArray Arr(string name)
        {
            return State[name].AsArray();
        }

        public int NextId(string kind)
        {
            int id = (int)State["next"][kind];
            State["next"][kind] = id + 1;
            return id;
        }

        public JsonObject Find(string list, string id)
        {
            return Arr(list).FirstOrDefault(o => (string)o["id"] == id) as JsonObject;
        }

        public JsonObject User(string id)
        {
            JsonObject u = Find("users", id);
            if (u == null) throw new NotFound("Brak użytkownika " + id);
            return u;
        }

        public JsonObject Resource(string id)
        {
            JsonObject r = Find("resources", id);
            if (r == null) throw new NotFound("Brak zasobu " + id);
            return r;
        }

        public static List<string> Strings(JsonNode array)
        {
            return array.AsArray().Select(n => (string)n).ToList();
        }

        public static long Num(JsonNode n)
        {
            return long.Parse((string)n);
        }

        /// <summary>Bytes of the files of the messages the user sent, and their texts.</summary>
        public long MessagesSpace(string uid)
        {
            return Arr("messages").Where(m => (string)m["from"] == uid).Sum(m => Num(m["size"]));
        }

        /// <summary>The resources in the user's cloud: own uploads, library resources taken as own, accepted shares.</summary>
        public List<JsonObject> CloudOf(string uid, bool withShares)
        {
            List<string> mine = Strings(User(uid)["mine"]);
            var list = Arr("resources").Where(r => (string)r["owner"] == uid || mine.Contains((string)r["id"])).Cast<JsonObject>().ToList();
            if (withShares) list.AddRange(Shared(uid, true));
            return list;
        }

        public List<JsonObject> Shared(string uid, bool accepted)
        {
            return Arr("shares").Where(s => (string)s["user"] == uid && (bool)s["accepted"] == accepted)
                .Select(s => Find("resources", (string)s["resource"])).Where(r => r != null).ToList();
        }

        public long UsedSpace(string uid)
        {
            return CloudOf(uid, true).Sum(r => Num(r["size"])) + MessagesSpace(uid);
        }

        /// <summary>True when size more bytes still fit into the user's cloud.</summary>
        public bool Fits(string uid, long size)
        {
            return UsedSpace(uid) + size <= Num(User(uid)["maxSpace"]);
        }

        /// <summary>A resource as the app reads it (ServerResource): the stored entry without its owner, with its grade.</summary>
        public JsonObject R(JsonObject rec)
        {
            var r = rec.DeepClone().AsObject();
            r.Remove("owner");
            var grades = Arr("grades").Where(g => (string)g["resource"] == (string)rec["id"]).ToList();
            r["grade"] = new JsonObject { ["count"] = grades.Count.ToString(), ["sum"] = grades.Sum(g => Num(g["grade"])).ToString() };
            return r;
        }

        public JsonArray Rs(IEnumerable<JsonObject> recs)
        {
            return new JsonArray(recs.Select(r => (JsonNode)R(r)).ToArray());
        }

        public string FilesHash(JsonNode r)
        {
            var all = new MemoryStream();
            foreach (JsonNode f in r["files"].AsArray())
            {
                string path = Path.Combine(Dir, (string)f["url"]);
                if (File.Exists(path)) all.Write(File.ReadAllBytes(path));
            }
            return Convert.ToHexString(MD5.HashData(all.ToArray())).ToLowerInvariant();
        }

        public void WriteFile(string rel, byte[] bytes)
        {
            string path = Path.Combine(Dir, rel);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }

        public void DeleteFile(string rel)
        {
            string path = Path.Combine(Dir, rel);
            if (rel != "" && File.Exists(path)) File.Delete(path);
        }

        /// <summary>The stored file that a GET path names: its tail from "images/" or "files/" on, under the data folder.</summary>
        public string FindFile(string urlPath)
        {
            string[] parts = Uri.UnescapeDataString(urlPath).Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Contains("..")) return null;
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] != "images" && parts[i] != "files") continue;
                string path = Path.Combine(Dir, string.Join("/", parts, i, parts.Length - i));
                if (File.Exists(path)) return path;
            }
            return null;
        }
    }
}
