// The Main scene's device part: the Android accessibility settings prompt (its button in the settings view). (Push notifications: Scenes.Cloud.cs.)
using PELVIREX;

public static partial class Scenes
{
    static partial void BuildDevice()
    {
        var a = Add<AndroidSettings>("AndroidSettings");
        CoreButton(PFind<View_Settings>("View_Settings", false).transform, "accessibilityBtn", a.OpenAccessibilitySettings);
    }
}
