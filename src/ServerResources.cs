/*
 * Turns one resource entry from the server JSON into a ServerResource with parsed grade data and a
 * list of downloadable files.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

[System.Serializable]
public class ServerResource {
    public string id;
    public string name;
    public string description;
    public string icon;
    public string splash;
    public string type;
    public string price;
    public string hash;
    public string size;
    public float gradeCount;
    public float gradeSum;
    public float gradeAvg;

    public bool overSpace;

    public List<ResourceFile> files = new List<ResourceFile>();

    public ServerResource(JSONObject j) {
        id = j["id"].str;
        name = j["name"].str;
        description = j["description"].str;
        icon = j["icon"].str;
        splash = j["splash"].str;
        type = j["type"].str;
        price = j["price"].str;
        hash = j["hash"].str;

        // A missing size defaults to "0", so the callers' float.Parse still works.
        if (j.HasField("size")) {
            size = j["size"].str;
        } else {
            size = "0";
        }
        gradeCount = 0f;
        gradeSum = 0f;
        gradeAvg = 0f;

        if(j.HasField("grade")) {
            if (!j["grade"]["count"].IsNull) gradeCount = float.Parse(j["grade"]["count"].str, CultureInfo.InvariantCulture);
            if (!j["grade"]["sum"].IsNull)  gradeSum = float.Parse(j["grade"]["sum"].str, CultureInfo.InvariantCulture);

            // The average is computed only when both count and sum are positive, so a resource
            // with no grades keeps 0 and never divides by zero.
            if (gradeCount > 0 && gradeSum > 0) { 
                gradeAvg = gradeSum / gradeCount;
            }
        }

        if (j.HasField("files") && j["files"].IsArray) {

            foreach (var item in j["files"].list) {

                ResourceFile file = JsonUtility.FromJson<ResourceFile>(item.ToString());

                // Without an icon, the first file of type 3 supplies the icon URL.
                if (string.IsNullOrEmpty(icon)) {
                    if (file.type == 3) {
                        icon = file.url;
                    }
                }
                // Files with an empty URL are dropped; an extensionless URL gets ".dat" appended.
                if (!string.IsNullOrEmpty(file.url)) {
                    if (string.IsNullOrEmpty(new FileInfo(file.url).Extension)) {
                        file.url += ".dat";
                    }
                    files.Add(file);
                }
            }
        }
    }
}

/// <summary>
/// Filled by JsonUtility.FromJson, which matches these public fields to JSON keys by name.
/// </summary>
public class ResourceFile {
    public int id;
    public int type;
    public string name;
    public string url;
}
