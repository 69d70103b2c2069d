// Stand-in for the NuGet package PdfSharp.Xps, written from this project's one call: it renders
// each fixed page of an XPS document to an image with WPF and writes one PDF page per image with
// the PDFsharp package.
using System;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace PdfSharp.Xps
{
    public static class XpsConverter
    {
        public static void Convert(Stream xpsStream, Stream pdfStream, bool closePdfStream)
        {
            Uri uri = new Uri("memorystream://xpsconverter-" + Guid.NewGuid().ToString("N") + ".xps");
            xpsStream.Position = 0;
            using (Package package = Package.Open(xpsStream, FileMode.Open, FileAccess.Read))
            {
                PackageStore.AddPackage(uri, package);
                try
                {
                    using (XpsDocument xps = new XpsDocument(package, CompressionOption.Maximum, uri.AbsoluteUri))
                    using (PdfDocument pdf = new PdfDocument())
                    {
                        DocumentPaginator paginator = xps.GetFixedDocumentSequence().DocumentPaginator;
                        for (int i = 0; i < paginator.PageCount; i++)
                        {
                            AddPage(pdf, paginator.GetPage(i));
                        }
                        pdf.Save(pdfStream, closePdfStream);
                    }
                }
                finally
                {
                    PackageStore.RemovePackage(uri);
                }
            }
        }

        private static void AddPage(PdfDocument pdf, DocumentPage page)
        {
            Size size = page.Size;
            if (page.Visual is UIElement element)
            {
                element.Measure(size);
                element.Arrange(new Rect(size));
                element.UpdateLayout();
            }

            // Each page becomes a 96 dpi bitmap, so the PDF holds only pictures, with no text that
            // can be selected or searched, unlike the real package, which writes the XPS glyphs
            // and paths as PDF vector content.
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height), 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(page.Visual);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));

            using (MemoryStream png = new MemoryStream())
            {
                encoder.Save(png);
                png.Position = 0;

                // WPF measures in 1/96 inch, PDF in points of 1/72 inch.
                PdfPage pdfPage = pdf.AddPage();
                pdfPage.Width = XUnit.FromPoint(size.Width * 72 / 96);
                pdfPage.Height = XUnit.FromPoint(size.Height * 72 / 96);
                using (XGraphics graphics = XGraphics.FromPdfPage(pdfPage))
                using (XImage image = XImage.FromStream(png))
                {
                    graphics.DrawImage(image, 0, 0, pdfPage.Width.Point, pdfPage.Height.Point);
                }
            }
        }
    }
}
