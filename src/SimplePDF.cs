/*
 * Builds a one-page PDF file under the persistent data folder from a title and an image loaded
 * through PELVIREX.IO, then shows a button that opens it. Awake sets the full path, Start requests
 * the image, and the request's callback decodes the image and calls CreatePDF. Exceptions from
 * building or opening the file are written to the text field.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SimplePDF : MonoBehaviour
{
    string pdfPath = "SimplePDF.pdf";
    string pdfFolder = "PDF";

    public Button button;
    public Text t;

    byte[] imageBytes;
    Texture2D imageTex;

    void Awake()
    {
        pdfFolder = Path.Combine(Application.persistentDataPath, pdfFolder);
        if (!Directory.Exists(pdfFolder))
        {
            Directory.CreateDirectory(pdfFolder);
        }
        pdfPath = Path.Combine(pdfFolder, pdfPath);
    }

    void Start()
    {


        PELVIREX.IO.AddRequest("PIMG_2.png", (bytes, o) =>
        {
            PrepareImage(bytes,o);
        });

    }

    void PrepareImage(byte[] bytes, object o)
    {


        // LoadImage resizes the 1x1 texture to the decoded image's size, and CreatePDF later uses
        // that size for the image.
        imageTex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
        imageTex.LoadImage(bytes);
        imageTex.Apply();

        imageBytes = imageTex.EncodeToJPG(100);


        CreatePDF();
    }

    public void CreatePDF()
    {
        // Needs PrepareImage to have set imageBytes and imageTex first; if it runs earlier,
        // imageTex is null and the resulting exception is shown in t.
        try
        {
            sharpPDF.pdfDocument pdfDoc = new sharpPDF.pdfDocument("Sample Application", "Me", false);
            sharpPDF.pdfPage page = pdfDoc.addPage();

            page.addText("Test Driving", 10, 730, sharpPDF.Enumerators.predefinedFont.csTimes, 30, new sharpPDF.pdfColor(sharpPDF.Enumerators.predefinedColor.csBlack));

            page.newAddImage(imageBytes, imageTex.width, imageTex.height, 2, 100);


            pdfDoc.createPDF(pdfPath);


            button.gameObject.SetActive(true);
        }
        catch (System.Exception ex)
        {
            t.text = ex.ToString();
        }
    }

    public void OpenPDF()
    {
        t.text = "open: " + pdfPath;
        try
        {
            Application.OpenURL(pdfPath);
        }
        catch (System.Exception ex)
        {
            t.text = ex.ToString();
        }
    }
}
