// Stands in for sharpPDF (the Unity port with newAddImage): pdfDocument, pdfPage, pdfColor and the
// predefinedFont/predefinedColor enums. createPDF hands the work on to PDFsharp 6: a real PDF with the pages,
// the JPEG images and the texts. sharpPDF places things in points from the bottom-left corner; PDFsharp
// from the top-left. Text needs a font file: the first DejaVuSans.ttf (else any .ttf) under /usr/share/fonts
// serves every font; with none on the machine texts are left out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using sharpPDF.Enumerators;

namespace sharpPDF.Enumerators
{
    public enum predefinedFont { csTimes }
    public enum predefinedColor { csBlack }
}

namespace sharpPDF
{
    public class pdfColor
    {
        public predefinedColor color;

        public pdfColor(predefinedColor color) { this.color = color; }

        internal XBrush Brush { get { return XBrushes.Black; } }
    }

    public class pdfDocument
    {
        string title, author;
        List<pdfPage> pages = new List<pdfPage>();

        public pdfDocument(string title, string author, bool createOutlines)
        {
            this.title = title;
            this.author = author;
        }

        /// <summary>An A4 page.</summary>
        public pdfPage addPage() { return addPage(842, 595); }

        public pdfPage addPage(int height, int width)
        {
            pdfPage page = new pdfPage(height, width);
            pages.Add(page);
            return page;
        }

        public void createPDF(string outputFile)
        {
            bool fonts = FileFontResolver.Install();
            List<IDisposable> open = new List<IDisposable>();
            using (PdfDocument doc = new PdfDocument())
            {
                doc.Info.Title = title;
                doc.Info.Author = author;
                foreach (pdfPage page in pages)
                {
                    PdfPage p = doc.AddPage();
                    p.Width = XUnit.FromPoint(page.width);
                    p.Height = XUnit.FromPoint(page.height);
                    using (XGraphics g = XGraphics.FromPdfPage(p))
                    {
                        foreach (pdfPage.Element e in page.elements)
                        {
                            if (e.image != null)
                            {
                                XImage img = XImage.FromStream(new MemoryStream(e.image));
                                open.Add(img);
                                g.DrawImage(img, e.x, page.height - e.y - e.height, e.width, e.height);
                            }
                            else if (fonts)
                            {
                                XFont font = new XFont(e.font.ToString(), e.fontSize);
                                g.DrawString(e.text, font, e.color.Brush, e.x, page.height - e.y, XStringFormats.BaseLineLeft);
                            }
                        }
                    }
                }
                doc.Save(outputFile);
            }
            foreach (IDisposable d in open) d.Dispose();
        }
    }

    public class pdfPage
    {
        internal class Element
        {
            public string text;
            public predefinedFont font;
            public int fontSize;
            public pdfColor color;
            public byte[] image;
            public int x, y, width, height;
        }

        internal int height, width;
        internal List<Element> elements = new List<Element>();

        internal pdfPage(int height, int width)
        {
            this.height = height;
            this.width = width;
        }

        /// <summary>Text with its baseline starting at (x, y).</summary>
        public void addText(string text, int x, int y, predefinedFont fontType, int fontSize, pdfColor fontColor)
        {
            elements.Add(new Element { text = text, x = x, y = y, font = fontType, fontSize = fontSize, color = fontColor });
        }

        /// <summary>A JPEG image whose bottom-left corner is at (x, y).</summary>
        public void newAddImage(byte[] image, int width, int height, int x, int y)
        {
            elements.Add(new Element { image = image, width = width, height = height, x = x, y = y });
        }
    }

    /// <summary>Serves one font file of this machine for every typeface PDFsharp asks for.</summary>
    class FileFontResolver : IFontResolver
    {
        static bool tried;
        static bool installed;
        byte[] data;

        internal static bool Install()
        {
            if (tried) return installed;
            tried = true;
            if (GlobalFontSettings.FontResolver != null) return installed = true;
            string[] files = Directory.Exists("/usr/share/fonts") ? Directory.GetFiles("/usr/share/fonts", "*.ttf", SearchOption.AllDirectories) : new string[0];
            string file = files.FirstOrDefault(f => Path.GetFileName(f) == "DejaVuSans.ttf") ?? files.OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            if (file == null) return false;
            FileFontResolver r = new FileFontResolver();
            r.data = File.ReadAllBytes(file);
            GlobalFontSettings.FontResolver = r;
            return installed = true;
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo("served");
        }

        public byte[] GetFont(string faceName)
        {
            return data;
        }
    }
}
