// Stands in for the app's own ImageEditor (missing from the first commit): makes a pictogram's own image in every
// size under ImageUtility.CustomImagesPath, from a texture, the gallery or the camera.
// Callers: Data.cs (package import), View_NewPictogramType.cs.
using UnityEngine;
using PELVIREX;

public static class ImageEditor
{
    public static void SetImage(Pictogram pictogram, Texture2D texture, VoidMethod done, string path)
    {
        throw new System.NotImplementedException();
    }

    public static void SetImageFromGallery(Pictogram pictogram, BoolMethod done)
    {
        throw new System.NotImplementedException();
    }

    public static void SetImageFromCamera(Pictogram pictogram, BoolMethod done)
    {
        throw new System.NotImplementedException();
    }
}
