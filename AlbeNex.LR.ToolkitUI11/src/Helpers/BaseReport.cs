/*
 * Builds a Letter-size PDF report with MigraDoc and renders it with PdfSharpCore. The constructor
 * creates the one section, the named styles, a page header that carries the title, a dated and
 * numbered footer, and a heading that holds the logo and title. Derived reports then call SetTitle
 * and the Add* helpers, which append to the document's last section in call order. Last, they call
 * WriteToFile to render and save. GenerateReport is the abstract entry point that each report
 * implements.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Fields;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using PdfSharpCore.Fonts;
using PdfSharpCore.Utils;
using SixLabors.ImageSharp.PixelFormats;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using PdfSharpCore.Pdf;
using AlbeNex.LR.ToolkitUI11.Properties;
using AlbeNex.LR.Geom11;
using Color = MigraDocCore.DocumentObjectModel.Color;
using Image = MigraDocCore.DocumentObjectModel.Shapes.Image;
using Row = MigraDocCore.DocumentObjectModel.Tables.Row;
using Style = MigraDocCore.DocumentObjectModel.Style;
using Table = MigraDocCore.DocumentObjectModel.Tables.Table;

namespace AlbeNex.LR.ToolkitUI11.Helpers;

internal abstract class BaseReport
{
    /// <summary>
    /// This is the single MigraDoc document that every helper appends to. It is turned into a PDF
    /// only inside WriteToFile.
    /// </summary>
    private readonly Document _doc = new();

    /// <summary>
    /// These hold the placeholder text runs in the page header and in the title paragraph, so
    /// SetTitle can replace "Untitled" after construction.
    /// </summary>
    private readonly Text _headerTitleText;
    private readonly Text _titleText;
    private const string TableHeaderStyle = "TableHeader";
    private const string TableEntryStyle = "TableEntry";
    private const string PageHeaderStyle = "PageHeader";
    private const string LogTextStyle = "LogText";
    private const string DisclaimerTextStyle = "DisclaimerText";
    private const string MessageTextStyle = "MessageText";

    /// <summary>
    /// Shading colours for derived reports, usable as values in AddTable's cellColors map.
    /// </summary>
    protected readonly Color CellColorNone = Colors.Transparent;
    protected readonly Color CellColorBad = Colors.LightCoral;
    protected readonly Color CellColorWarn = Colors.Yellow;
    protected readonly Color CellColorGood = Colors.LimeGreen;

    /// <summary>
    /// ImageSource.ImageSourceImpl is static, so ??= installs the ImageSharp implementation only
    /// for the first report built in the process, and later reports reuse it. Styles must be
    /// registered before the header, footer and title paragraphs below refer to them.
    /// </summary>
    protected BaseReport()
    {
        // Images are decoded through ImageSharp (PdfSharpCore's image source).
        ImageSource.ImageSourceImpl ??= new ImageSharpImageSource<Rgba32>();

        // Begin
        var section = _doc.AddSection();
        // The default page setup is cloned before switching to Letter, so the document's
        // DefaultPageSetup is left unchanged.
        section.PageSetup = _doc.DefaultPageSetup.Clone();
        section.PageSetup.PageFormat = PageFormat.Letter;

        // Add Styles
        _doc.Styles.AddStyle(TableHeaderStyle, StyleNames.Normal).Font.Bold = true;
        _doc.Styles.AddStyle(TableEntryStyle, StyleNames.Normal);

        // Page header/footer
        var pageStyle = _doc.Styles.AddStyle(PageHeaderStyle, StyleNames.Normal);
        pageStyle.Font.Size = Unit.FromPoint(8);

        // Log text
        var logTextStyle = _doc.Styles.AddStyle(LogTextStyle, StyleNames.Normal);
        // Courier New is monospaced, so the characters in log lines line up in columns.
        logTextStyle.Font = new Font("Courier New", 8);

        // Disclaimer text
        var disclaimerTextStyle = _doc.Styles.AddStyle(
            DisclaimerTextStyle,
            StyleNames.Normal);
        disclaimerTextStyle.ParagraphFormat.Alignment = ParagraphAlignment.Center;
        disclaimerTextStyle.ParagraphFormat.SpaceBefore = Unit.FromInch(0.25); // 6mm
        disclaimerTextStyle.Font = new Font("Times New Roman", 8) { Italic = true };

        // Update Heading1 Style
        var heading1Style = _doc.Styles[StyleNames.Heading1] ?? throw new Exception("PDF library failure");
        // The built-in heading styles are looked up rather than added. If one is missing, the
        // constructor throws before any header or body content is built.
        heading1Style.Font.Bold = true;
        heading1Style.Font.Size = Unit.FromPoint(18);
        heading1Style.ParagraphFormat.SpaceAfter = Unit.FromPoint(24);

        // Update Heading2 Style
        var heading2Style = _doc.Styles[StyleNames.Heading2] ?? throw new Exception("PDF library failure");
        heading2Style.Font.Bold = true;
        heading2Style.Font.Size = Unit.FromPoint(14);
        heading2Style.ParagraphFormat.SpaceAfter = Unit.FromPoint(12);

        // Update Heading3 Style
        var heading3Style = _doc.Styles[StyleNames.Heading3] ?? throw new Exception("PDF library failure");
        heading3Style.Font.Bold = true;
        heading3Style.Font.Size = Unit.FromPoint(12);
        heading3Style.ParagraphFormat.SpaceAfter = Unit.FromPoint(10);

        // Message text
        var messageTextStyle = _doc.Styles.AddStyle(MessageTextStyle, StyleNames.Normal);
        messageTextStyle.Font.Size = Unit.FromPoint(12);
        messageTextStyle.ParagraphFormat.LeftIndent = Unit.FromPoint(10);
        messageTextStyle.ParagraphFormat.SpaceBefore = Unit.FromPoint(5);
        messageTextStyle.ParagraphFormat.SpaceAfter = Unit.FromPoint(5);

        // Add header/footer of today's date, company name and page number
        section.PageSetup.DifferentFirstPageHeaderFooter = true;

        // "Untitled" is a placeholder, and SetTitle later overwrites this run's content.
        var pHeader = section.Headers.Primary.AddParagraph("Untitled");
        pHeader.Format.Alignment = ParagraphAlignment.Center;
        pHeader.Style = PageHeaderStyle;

        // Right after AddParagraph(text), the header paragraph holds one element, the Text run for
        // that text. The cast guard throws if it is anything else.
        _headerTitleText = pHeader.Elements[0] as Text ?? throw new Exception("Unexpected PDF exception");

        // An empty first-page header, together with DifferentFirstPageHeaderFooter, means the
        // running title header appears from page two onward and not above the large title on page
        // one.
        section.Headers.FirstPage = new HeaderFooter();

        var pFooter = section.Footers.Primary.AddParagraph();
        // Inherited tab stops are cleared so only the two below remain. The date sits at the left
        // margin, the company name at the centred stop at 8cm, and the page count at the right
        // stop at 16cm.
        pFooter.Format.TabStops.ClearAll();
        pFooter.Style = PageHeaderStyle;
        pFooter.Format.AddTabStop("8cm", TabAlignment.Center);
        pFooter.Format.AddTabStop("16cm", TabAlignment.Right);
        pFooter.Format.Alignment = ParagraphAlignment.Left;

        // The date field is filled in when the document is rendered, so it shows the time
        // WriteToFile runs.
        pFooter.Add(new DateField { Format = "yyyy/MM/dd HH:mm:ss" });
        pFooter.AddTab();
        pFooter.AddText("AlbeNex, Inc.");
        pFooter.AddTab();
        pFooter.AddText("Page ");
        // The page field and the total-pages field resolve at render time, giving, for example,
        // "Page 2 of 5".
        pFooter.AddPageField();
        pFooter.AddText(" of ");
        pFooter.AddNumPagesField();

        // The first page gets a copy of the primary footer, so it shows the same footer as the
        // other pages despite DifferentFirstPageHeaderFooter.
        section.Footers.FirstPage = section.Footers.Primary.Clone();

        // Add title text
        var title = section.AddParagraph();
        // The logo from the embedded Bellerio resource sits before the title text in the same
        // Heading1 paragraph.
        title.AddImage(ImageSource.FromBinary("Bellerio", () => new MemoryStream(Resources.Bellerio).ToArray()));
        title.AddSpace(5);
        _titleText = title.AddText("Untitled");

        title.Style = StyleNames.Heading1;
    }

    /// <summary>
    /// This is the entry point each concrete report implements. Its result pairs a success flag
    /// with an error message.
    /// </summary>
    public abstract (bool Success, string ErrorMessage) GenerateReport(string pdfFilename);

    /// <summary>
    /// Sets the same title in three places: the PDF metadata, the running page header and the large
    /// heading on page one.
    /// </summary>
    protected void SetTitle(string title)
    {
        _doc.Info.Title = title;
        _headerTitleText.Content = title;
        _titleText.Content = title;
    }

    protected void SetInfo(string subject, string author, string[] keywords)
    {
        _doc.Info.Subject = subject;
        _doc.Info.Author = author;
        // Keywords are joined with commas, so ["scan", "test"] becomes "scan,test". A null array
        // gives an empty string.
        _doc.Info.Keywords = string.Join(",", keywords ?? []);
    }

    /// <summary>
    /// Appends a table to the last section with one column per width in inches, an optional header
    /// row, and then one row per data row. If columnWidths is empty, nothing is added and null is
    /// returned, so a caller that chains .Format on the result must pass at least one width.
    /// </summary>
    protected Table AddTable(
        double[] columnWidths,
        string[] headers = null,
        string[,] data = null,
        bool bordersVisible = true,
        Dictionary<Tuple<int, int>, Color> cellColors = null)
    {
        if (columnWidths.Length == 0)
            return null;

        var table = _doc.LastSection.AddTable();
        table.Borders.Visible = bordersVisible;
        if (table.Borders.Visible)
            table.Rows.VerticalAlignment = VerticalAlignment.Center;
        // Every table is indented a quarter inch from the left margin.
        table.Rows.LeftIndent = Unit.FromInch(0.25);

        foreach (var width in columnWidths)
            table.AddColumn(Unit.FromInch(width));

        if (headers != null)
        {
            var row = table.AddRow();
            // HeadingFormat marks this as a heading row, which MigraDoc repeats at the top of each
            // page the table continues onto.
            row.HeadingFormat = true;
            row.Style = TableHeaderStyle;

            for (var i = 0; i < headers.Length; i++)
                row.Cells[i].AddParagraph(headers[i]);
        }

        // Without data, the table has only its columns and the optional header row.
        if (data == null) return table;

        for (var i = 0; i < data.NumRows(); i++)
        {
            var rowData = data.GetRow(i);
            var row = table.AddRow();
            row.Style = TableEntryStyle;

            for (var j = 0; j < rowData.Length; j++)
            {
                row.Cells[j].AddParagraph(rowData[j]);
                // cellColors keys are (data row, column), with data rows counted from zero and the
                // header row not counted. For example, key (0, 1) shades the second cell of the
                // first data row. Cells without a key keep the default shading.
                if (cellColors != null && cellColors.TryGetValue(new Tuple<int, int>(i, j), out var color))
                    row.Cells[j].Shading.Color = color;
            }
        }

        return table;
    }

    /// <summary>
    /// AddHeading2, AddHeading3, AddLogText, AddMessageText and AddDisclaimerText share one
    /// pattern. Each appends a paragraph to the last section, adds the text as formatted text,
    /// applies a style and returns the paragraph so callers can adjust its format, as BaseLrReport
    /// does with KeepWithNext.
    /// </summary>
    protected Paragraph AddHeading2(string text)
    {
        var p = _doc.LastSection.AddParagraph();
        p.AddFormattedText(text);
        p.Style = StyleNames.Heading2;

        return p;
    }

    protected Paragraph AddHeading3(string text)
    {
        var p = _doc.LastSection.AddParagraph();
        p.AddFormattedText(text);
        p.Style = StyleNames.Heading3;

        return p;
    }

    protected Paragraph AddLogText(string msg)
    {
        var p = _doc.LastSection.AddParagraph();
        p.AddFormattedText(msg);
        p.Style = LogTextStyle;

        return p;
    }

    protected void AddSpace(Unit height)
    {
        var par = _doc.LastSection.AddParagraph();
        // make this a tiny paragraph, so that consecutive lines can be compressed
        par.Format.LineSpacingRule = LineSpacingRule.Exactly;
        // With exact line spacing of zero, the paragraph takes up no height of its own, so the gap
        // comes only from SpaceBefore. For example, AddSpace(Unit.FromPoint(6)) adds about 6pt.
        par.Format.LineSpacing = "0mm";
        par.Format.SpaceBefore = height;
    }

    protected Paragraph AddDisclaimerText(string disclaimerText = null)
    {
        var p = _doc.LastSection.AddParagraph();
        // A null argument selects the built-in confidentiality notice, and any non-null argument
        // replaces it.
        p.AddFormattedText(disclaimerText ?? "Disclaimer: " +
            "This document contains trade secrets, proprietary data, and confidential commercial financial or patent " +
            "information. The disclosure provided herein is restricted to authorized parties only. Any other use of the data, " +
            "in whole or in part, without expressed written consent of AlbeNex USA, Inc. is strictly prohibited.");
        p.Style = DisclaimerTextStyle;

        return p;
    }

    // the report page width less margins
    private Unit UsablePageWidth
    {
        get
        {
            // The width is read from the last section, the one the helpers append to, so it
            // reflects Letter paper minus that section's margins.
            var pageSetup = _doc.LastSection.PageSetup;
            return pageSetup.PageWidth - pageSetup.LeftMargin - pageSetup.RightMargin;
        }
    }

    // Image used when the dimensions are important. Adds the image to the MigraDoc object resized for a pdf
    protected Image AddImage(int width, int height, byte[] bytes)
    {
        // Each image source is named with a new GUID, so no two AddImage calls share a name.
        var image = _doc.LastSection.AddImage(ImageSource.FromBinary(Guid.NewGuid().ToString("N"), () => bytes));

        // The pdf is rendered at 300 dpi so this must remain the default
        // This way height and width is still defined in terms of 300 dpi pixels
        image.Resolution = 300.0; // points per inch (dpi)

        // resize back to a scale that fits on the PDF page
        var scale = UsablePageWidth.Inch / (width / 300.0);

        // The scale is the usable width in inches divided by the image's width in inches at 300
        // dpi, so the image spans the full usable width. For example, 3000 px is 10 in, and with
        // 6.5 in usable the scale is 0.65.
        image.ScaleWidth = scale;
        return image;
    }

    /// <summary>
    /// Converts a length in page points to pixels for an image that AddImage has scaled to the full
    /// usable width, using points divided by usable width in points, times image width. For
    /// example, with 468 pt usable and a 3000 px image, 46.8 pt becomes 300 px.
    /// </summary>
    protected double PagePointsToImagePixels(int imageWidthPx, double desiredPagePoints)
    {
        return (desiredPagePoints / UsablePageWidth.Point) * imageWidthPx;
    }

    protected Paragraph AddText(string text, bool indent = false, int font = 8)
    {
        // The text gets a trailing newline and is added as a paragraph in the default style.
        return _doc.LastSection.AddParagraph(text + Environment.NewLine);
    }

    protected Paragraph AddMessageText(string text)
    {
        var p = _doc.LastSection.AddParagraph();
        p.AddFormattedText(text);
        p.Style = MessageTextStyle;

        return p;
    }

    protected void PageBreak()
    {
        // The break stays within the same section, so headers, footers and page numbering carry
        // on.
        _doc.LastSection.AddPageBreak();
    }

    protected void WriteToFile(string filename)
    {
        // Renders the whole document and saves it to filename, so it should be called after all
        // content is added. Rendering and save errors propagate to the caller. The PDF opens
        // showing one page at a time, fitted to the viewer window.
        var renderer = new PdfDocumentRenderer
        {
            Document = _doc,
            PdfDocument = new PdfDocument { PageLayout = PdfPageLayout.SinglePage, ViewerPreferences = { FitWindow = true } },
        };
        renderer.RenderDocument();
        renderer.PdfDocument.Save(filename);
    }
}
