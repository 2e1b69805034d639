/*
 * Checks the app's device-facing behaviour: which permissions it asks for, how images go to and
 * come from the device, the shortcut to accessibility settings and the version tag on push
 * messages. Each test starts the app through App.Start, seeding the data folder in a callback
 * where needed. It then drives the app with App.Do commands or Native calls and asserts on files
 * under persistentDataPath, on scene state and on console text, which Printed captures so outgoing
 * platform calls can be matched as strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELVIREX;
using UnityEngine;
using Xunit;

public class DeviceTests
{
    /// <summary>
    /// Swaps Console.Out for a StringWriter while the action runs and returns what it wrote; the
    /// finally restores the old writer even when the action throws, so later output does not land
    /// in this buffer.
    /// </summary>
    static string Printed(Action a)
    {
        var old = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        try { a(); } finally { Console.SetOut(old); }
        return sw.ToString();
    }

    static void Picture(string path, int w, int h)
    {
        // The folder is created first because WriteAllBytes fails when the parent directory is
        // missing.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, new Texture2D(w, h).EncodeToPNG());
    }

    [Fact]
    public void PermissionsAreAskedAndSettingsReloadPreload() // J10
    {
        // CAMERA is written as the one denied permission before the app starts.
        App.Start(true, d => { Directory.CreateDirectory(Path.Combine(d, "device")); File.WriteAllText(Path.Combine(d, "device", "denied_permissions.txt"), "CAMERA\n"); });
        List<AN_Permission> asked = null;
        Native.Permissions.Grant(l => asked = l);
        Assert.Equal(12, asked.Count);
        // The check fails with CAMERA in the list and passes once it is removed, so CAMERA is the
        // only denied entry.
        Assert.False(Native.Permissions.CheckPermissions(asked));
        asked.Remove(AN_Permission.CAMERA);
        Assert.True(Native.Permissions.CheckPermissions(asked));
        UnityEngine.SceneManagement.SceneManager.LoadNow("Preload");
        // The popup is switched on by hand before its settings button is clicked, and the
        // details-settings intent must then appear in the captured text.
        var printed = Printed(() => { Host.Find("PermissionsAN/popup").SetActive(true); App.Do("click popup/settingsBtn"); });
        Assert.Contains("APPLICATION_DETAILS_SETTINGS", printed);
        Assert.Contains("startActivity", printed);
        Assert.Equal("Main", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ImagesGoToAndComeFromTheDevice() // J11
    {
        // The gallery image is 3 wide and the camera image 5 wide, so a taken width of 5 shows the
        // camera file was used.
        App.Start(true, d => { Picture(Path.Combine(d, "device", "gallery", "a.png"), 3, 3); Picture(Path.Combine(d, "device", "camera.png"), 5, 2); });
        var d0 = Application.persistentDataPath;
        // Starts as null, so Assert.True fails if the callback has not run within the frames
        // given.
        bool? saved = null;
        Native.SaveImage.Texture(new Texture2D(4, 4), "saved", ok => saved = ok);
        App.Do("frames 5");
        Assert.True(saved);
        Assert.True(File.Exists(Path.Combine(d0, "gallery", "saved.png")));
        string[] many = null;
        Native.LoadImage.MultiFromGallery((ok, paths) => many = paths);
        App.Do("frames 5");
        Assert.Single(many);
        Texture2D taken = null;
        new Native.LoadImage().GetImageFromCamera(t => taken = t);
        App.Do("frames 5");
        Assert.Equal(5, taken.width);
        // Sharing writes screenshot.png into the data folder and prints the chooser call.
        var printed = Printed(() => Native.Share.Image(new Texture2D(4, 4), "msg", "caption"));
        Assert.True(File.Exists(Path.Combine(d0, "screenshot.png")));
        Assert.Contains("createChooser", printed);
    }

    [Fact]
    public void AccessibilitySettingsOpenAfterTheQuestion() // J12
    {
        App.Start(true);
        App.Do("key RightArrow", "click secondPanel/settings", "click accessibilityBtn");
        Assert.Contains("lektorów", App.Do("show"));
        var printed = Printed(() => App.Do("click PopUpYesNo/yes"));
        Assert.Contains("android.settings.ACCESSIBILITY_SETTINGS", printed);
    }

    [Fact]
    public void PushNotificationsTagTheAppVersion() // J13
    {
        App.Start(true);
        Assert.Equal(Application.version, OneSignal.Tags["app_version"]);
    }
}
