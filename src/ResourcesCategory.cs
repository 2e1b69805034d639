/*
 * One category of the cloud library (Resources_Global): its name and a row per resource in
 * container; a click on a row opens the resource's detail view. Registered in Garbage
 * ("resourcesView") as its IClear.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;

public class ResourcesCategory : MonoBehaviour, IClear
{
    public Text title;
    public GameObject resourcePrefab;
    public Transform container;

    List<UniversalResource> rows = new List<UniversalResource>();

    public void Initialize(JSONObject json)
    {
        title.text = json["name"].str;
        foreach (JSONObject j in json["resources"].list)
        {
            ServerResource r = new ServerResource(j);
            GameObject g = Instantiate(resourcePrefab, container);
            g.SetActive(true);
            UniversalResource ur = g.GetComponent<UniversalResource>();
            ur.Init(r.name, r.size, () => ResourceDetail.Instance.Enable(r));
            Resources_Mine.GetSpriteFromResource(r, ur);
            rows.Add(ur);
        }
    }

    public void Clear()
    {
        foreach (UniversalResource ur in rows)
        {
            if (ur != null) ur.Clear();
        }
        rows.Clear();
        Destroy(gameObject);
    }
}
