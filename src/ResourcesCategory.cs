/*
 * Stand-in for the app's ResourcesCategory (missing from src): one category row of the cloud
 * library (Resources_Global), its resources laid out in container. Registered in Garbage
 * ("resourcesView") as its IClear.
 */
using UnityEngine;
using PELVIREX;

public class ResourcesCategory : MonoBehaviour, IClear
{
    public Transform container;

    public void Initialize(JSONObject json)
    {
        throw new System.NotImplementedException();
    }

    public void Clear()
    {
        Destroy(gameObject);
    }
}
