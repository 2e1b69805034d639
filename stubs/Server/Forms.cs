// Stands in for the app's backend: reads the POSTed forms (application/x-www-form-urlencoded or multipart/form-data
// with binary file fields), as the app's WWWForm sends them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Backend
{
    public class FormFile
    {
        public string Field;
        public string FileName;
        public byte[] Data;
    }

    public class Form
    {
        public Dictionary<string, List<string>> Fields = new Dictionary<string, List<string>>();
        public List<FormFile> Files = new List<FormFile>();

        /// <summary>The first value of a field, "" when it is missing.</summary>
        public string this[string name]
        {
            get
            {
                List<string> l;
                return Fields.TryGetValue(name, out l) ? l[0] : "";
            }
        }

        public List<string> All(string name)
        {
            List<string> l;
            return Fields.TryGetValue(name, out l) ? l : new List<string>();
        }

        public List<FormFile> FilesOf(string field)
        {
            return Files.FindAll(f => f.Field == field);
        }

        void Add(string name, string value)
        {
            if (!Fields.ContainsKey(name)) Fields[name] = new List<string>();
            Fields[name].Add(value);
        }

        public static Form Read(HttpListenerRequest req)
        {
            var form = new Form();
            byte[] body;
            using (var ms = new MemoryStream())
            {
                req.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            string type = req.ContentType ?? "";
            if (type.StartsWith("multipart/form-data"))
            {
                string boundary = Regex.Match(type, "boundary=\"?([^\";]+)\"?").Groups[1].Value;
                form.ReadMultipart(body, boundary);
            }
            else
            {
                foreach (string pair in Encoding.UTF8.GetString(body).Split('&'))
                {
                    if (pair.Length == 0) continue;
                    int eq = pair.IndexOf('=');
                    string k = eq < 0 ? pair : pair.Substring(0, eq);
                    string v = eq < 0 ? "" : pair.Substring(eq + 1);
                    form.Add(WebUtility.UrlDecode(k), WebUtility.UrlDecode(v));
                }
            }
            return form;
        }

        void ReadMultipart(byte[] body, string boundary)
        {
            byte[] delim = Encoding.ASCII.GetBytes("--" + boundary);
            byte[] headEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int pos = IndexOf(body, delim, 0);
            while (pos >= 0)
            {
                int start = pos + delim.Length;
                if (start + 1 >= body.Length || (body[start] == '-' && body[start + 1] == '-')) break;
                start += 2;
                int head = IndexOf(body, headEnd, start);
                if (head < 0) break;
                int next = IndexOf(body, delim, head + 4);
                if (next < 0) break;
                string headers = Encoding.UTF8.GetString(body, start, head - start);
                byte[] data = new byte[next - 2 - (head + 4)];
                Array.Copy(body, head + 4, data, 0, data.Length);
                string name = Regex.Match(headers, "[; ]name=\"?([^\";\r\n]*)\"?").Groups[1].Value;
                Match star = Regex.Match(headers, "filename\\*=[Uu][Tt][Ff]-8''([^;\r\n]*)");
                Match plain = Regex.Match(headers, "filename=\"?([^\";\r\n]*)\"?");
                if (star.Success || plain.Success)
                    Files.Add(new FormFile { Field = name, FileName = star.Success ? Uri.UnescapeDataString(star.Groups[1].Value) : plain.Groups[1].Value, Data = data });
                else
                    Add(name, Encoding.UTF8.GetString(data));
                pos = next;
            }
        }

        static int IndexOf(byte[] hay, byte[] needle, int from)
        {
            int i = hay.AsSpan(from).IndexOf(needle);
            return i < 0 ? -1 : i + from;
        }
    }
}
