// Stand-in for DevExpress XtraReports (not served by any registry here): a report is a set of labels
// whose text is fixed or read from the report's data source; it exports that text as a PDF (through
// PdfPig) and previews it in a modal window.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace DevExpress.Utils
{
    public struct PointFloat
    {
        public PointFloat(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; }
        public float Y { get; }
    }
}

namespace DevExpress.XtraReports.UI
{
    public class XRBinding
    {
        public string PropertyName { get; set; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public string FormatString { get; set; }
    }

    public class XRBindingCollection : List<XRBinding>
    {
        public void Add(string propertyName, object dataSource, string dataMember, string formatString)
        {
            Add(new XRBinding { PropertyName = propertyName, DataSource = dataSource, DataMember = dataMember, FormatString = formatString });
        }
    }

    public class XRLabel : Component
    {
        public string Text { get; set; }
        public PointFloat LocationFloat { get; set; }
        public XRBindingCollection DataBindings { get; } = new XRBindingCollection();

        internal string PrintedText(object reportSource)
        {
            XRBinding binding = DataBindings.FirstOrDefault(b => b.PropertyName == "Text");
            if (binding == null)
                return Text;
            object source = binding.DataSource ?? reportSource;
            object row = source is BindingSource bindingSource ? bindingSource.Current : source;
            if (row == null)
                return "";
            object value = TypeDescriptor.GetProperties(row)[binding.DataMember].GetValue(row);
            return string.Format(binding.FormatString ?? "{0}", value);
        }
    }

    public class Band : Component
    {
        public List<XRLabel> Controls { get; } = new List<XRLabel>();
    }

    public class DetailBand : Band
    {
    }

    public class XtraReport : Component
    {
        public List<Band> Bands { get; } = new List<Band>();
        public object DataSource { get; set; }

        /// <summary>
        /// Each label is printed once, taking a bound value from the current row only; the real
        /// XtraReports prints a DetailBand once for every record in the data source.
        /// </summary>
        internal IEnumerable<KeyValuePair<XRLabel, string>> Render()
        {
            return Bands.SelectMany(band => band.Controls).Select(label => new KeyValuePair<XRLabel, string>(label, label.PrintedText(DataSource)));
        }

        /// <summary>Writes the printed labels to an A4 page; positions are in hundredths of an inch.</summary>
        public void ExportToPdf(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            PdfDocumentBuilder builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
            PdfPageBuilder page = builder.AddPage(PageSize.A4);
            // Only label text is drawn, in 9-point Helvetica on one A4 page; the real export lays
            // out the whole report with its own fonts, sizes and pages.
            foreach (KeyValuePair<XRLabel, string> printed in Render())
                page.AddText(printed.Value ?? "", 9, new PdfPoint(36 + printed.Key.LocationFloat.X * 0.72, 800 - printed.Key.LocationFloat.Y * 0.72), font);
            File.WriteAllBytes(path, builder.Build());
        }
    }

    public class ReportPrintTool : IDisposable
    {
        private readonly XtraReport report;

        public ReportPrintTool(XtraReport report)
        {
            this.report = report;
        }

        /// <summary>Shows the printed labels at their places in a modal window.</summary>
        public void ShowPreviewDialog()
        {
            using (Form preview = new Form { Text = "Print Preview", Size = new Size(800, 600), AutoScroll = true, BackColor = Color.White, StartPosition = FormStartPosition.CenterScreen })
            {
                foreach (KeyValuePair<XRLabel, string> printed in report.Render())
                    preview.Controls.Add(new Label { AutoSize = true, Text = printed.Value, Location = new Point((int)printed.Key.LocationFloat.X, (int)printed.Key.LocationFloat.Y) });
                preview.ShowDialog();
            }
        }

        public void Dispose()
        {
        }
    }
}
