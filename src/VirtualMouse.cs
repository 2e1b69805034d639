/*
 * Switch access mode, on while the "switch_mode" setting is "yes", and its virtual pointer: resting
 * on a screen edge, the pointer makes GCScrollHelper scroll the nearest list it registers. Its
 * Update has to run before GCScrollHelper's, so the scene places it first.
 */
using System.Collections.Generic;
using PELVIREX;
using UnityEngine;
using UnityEngine.UI;

public class VirtualMouse : MonoBehaviour
{
    /// <summary>Seconds a pointer must dwell to select (the "switch_time" setting); also the scanning step.</summary>
    public static float SelectTime
    {
        get
        {
            FloatObj time = Settings.GetSettingObj("switch_time") as FloatObj;
            return time != null ? time.value : 2f;
        }
    }
    public static Vector3 VirtualPosition;

    public float edge = 10f;

    Vector3 lastMouse;

    public static bool IfSwitch()
    {
        VariantsObj v = Settings.GetVariantsObj("switch_mode");
        return v != null && v.GetCurrentVariant() == "yes";
    }

    void Start()
    {
        VirtualPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        lastMouse = Input.mousePosition;
    }

    void Update()
    {
        if (Input.mousePosition != lastMouse)
            VirtualPosition = lastMouse = Input.mousePosition;
        GCScrollHelper helper = GCScrollHelper.self;
        if (helper == null || !IfSwitch())
            return;
        int bound = VirtualPosition.y >= Screen.height - edge ? 1 : VirtualPosition.x >= Screen.width - edge ? 2
            : VirtualPosition.y <= edge ? 3 : VirtualPosition.x <= edge ? 4 : 0;
        if (bound == 0)
            return;
        Register(helper);
        if (bound == 1) helper.OnBoundUp();
        else if (bound == 2) helper.OnBoundRight();
        else if (bound == 3) helper.OnBoundDown();
        else helper.OnBoundLeft();
    }

    static void Register(GCScrollHelper helper)
    {
        foreach (Dictionary<string, GCScrollHelper.Level> scrolls in new[] { helper.verticalsScrolls, helper.horizontalScrolls })
            foreach (string key in new List<string>(scrolls.Keys))
                if (scrolls[key].scroll == null)
                    scrolls.Remove(key);
        foreach (ScrollRect s in Resources.FindObjectsOfTypeAll(typeof(ScrollRect)))
        {
            if (!s.isActiveAndEnabled)
                continue;
            if (s.vertical)
                helper.verticalsScrolls["vm" + s.GetInstanceID()] = new GCScrollHelper.Level(s, 0);
            if (s.horizontal)
                helper.horizontalScrolls["vm" + s.GetInstanceID()] = new GCScrollHelper.Level(s, 0);
        }
    }
}
