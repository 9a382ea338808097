// Plain stand-in for the DevExpress reporting library, which is not served here;
// it holds only the members this project calls. A report is a list of text lines
// (supplied by a derived class through GetLines) written one per line, to a PDF
// through PdfPig and to a PNG through SkiaSharp.
using DevExpress.XtraReports.Parameters;
using SkiaSharp;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace DevExpress.XtraReports.UI
{
    public class XtraReport
    {
        // A4 height in PDF points, and the layout of the text on it.
        const double PageHeight = 842, Margin = 50, FontSize = 11, LineHeight = 14;

        // The PNG: one A4 page wide at 96 dpi, as tall as the lines need (at least one page).
        const int ImageWidth = 794, ImagePageHeight = 1123, ImageMargin = 48;
        const float ImageFontSize = 14, ImageLineHeight = 20;

        // Tried in order for the PNG's text; the first is Debian's fonts-dejavu-core.
        static readonly string[] FontFiles =
        {
            "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf",
            "/usr/share/fonts/truetype/liberation/LiberationSans-Regular.ttf",
            "/usr/share/fonts/truetype/freefont/FreeSans.ttf",
        };

        // Loaded once and kept for the life of the process.
        static readonly Lazy<SKTypeface> Typeface = new Lazy<SKTypeface>(LoadTypeface);

        public ParameterCollection Parameters { get; } = new ParameterCollection();

        // The lines the report prints; a derived report overrides this (it may read Parameters).
        protected virtual IEnumerable<string> GetLines()
        {
            return Enumerable.Empty<string>();
        }

        public void ExportToPdf(Stream stream)
        {
            List<string> lines = ReadLines();
            int perPage = (int)((PageHeight - 2 * Margin) / LineHeight);

            using (var builder = new PdfDocumentBuilder())
            {
                PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
                PdfPageBuilder page = null;
                for (int i = 0; i < lines.Count || page == null; i++)
                {
                    if (i % perPage == 0)
                    {
                        page = builder.AddPage(PageSize.A4);
                    }
                    if (i < lines.Count && lines[i].Length > 0)
                    {
                        double y = PageHeight - Margin - FontSize - (i % perPage) * LineHeight;
                        AddPdfText(page, lines[i], y, font);
                    }
                }
                byte[] bytes = builder.Build();
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        public void ExportToImage(Stream stream)
        {
            List<string> lines = ReadLines();
            int height = Math.Max(ImagePageHeight, (int)Math.Ceiling(2 * ImageMargin + lines.Count * ImageLineHeight));

            using (var surface = SKSurface.Create(new SKImageInfo(ImageWidth, height)))
            using (var font = new SKFont(Typeface.Value, ImageFontSize))
            using (var paint = new SKPaint { Color = SKColors.Black, IsAntialias = true })
            {
                SKCanvas canvas = surface.Canvas;
                canvas.Clear(SKColors.White);
                for (int i = 0; i < lines.Count; i++)
                {
                    canvas.DrawText(lines[i], ImageMargin, ImageMargin + ImageFontSize + i * ImageLineHeight, SKTextAlign.Left, font, paint);
                }
                using (SKImage image = surface.Snapshot())
                using (SKData png = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    png.SaveTo(stream);
                }
            }
        }

        List<string> ReadLines()
        {
            var lines = new List<string>();
            foreach (string line in GetLines() ?? Enumerable.Empty<string>())
            {
                // Tabs and other control characters print as spaces; an embedded line break starts a new line.
                string text = (line ?? "").Replace("\r\n", "\n").Replace('\r', '\n');
                foreach (string part in text.Split('\n'))
                {
                    lines.Add(new string(part.Select(c => char.IsControl(c) ? ' ' : c).ToArray()));
                }
            }
            return lines;
        }

        static void AddPdfText(PdfPageBuilder page, string text, double y, PdfDocumentBuilder.AddedFont font)
        {
            // PdfPig writes Helvetica with the PDF standard encoding, which reads back reliably
            // only for plain ASCII: any other character prints as '?'.
            string printable = new string(text.Select(c => c >= 32 && c <= 126 ? c : '?').ToArray());
            page.AddText(printable, FontSize, new PdfPoint(Margin, y), font);
        }

        static SKTypeface LoadTypeface()
        {
            foreach (string file in FontFiles)
            {
                if (File.Exists(file))
                {
                    SKTypeface typeface = SKTypeface.FromFile(file);
                    if (typeface != null)
                    {
                        return typeface;
                    }
                }
            }
            return SKTypeface.FromFamilyName("DejaVu Sans") ?? SKTypeface.Default;
        }
    }
}
