// The Main scene's device part: the Android accessibility settings prompt. (Push notifications: Scenes.Cloud.cs.)
using PELVIREX;

public static partial class Scenes
{
    static partial void BuildDevice()
    {
        Add<AndroidSettings>("AndroidSettings");
    }
}
