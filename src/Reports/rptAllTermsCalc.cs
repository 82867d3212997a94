/*
 * The layout is built in code. AddLabel puts either a fixed caption or, given a data member, a
 * label bound to that property of the AllTermsQuote in bsAllTerms onto the single detail band,
 * formatted when a format is passed. The term rows bind to names made by appending 3, 6 or 12 to a
 * base name, so Interest becomes Interest3, Interest6 and Interest12, one row 20 units lower per
 * term, starting at 200.
 */
using DevExpress.Utils;
using DevExpress.XtraReports.UI;
using System.ComponentModel;
using System.Windows.Forms;

namespace DordeVo.Reports
{
    /// <summary>
    /// Printable Finance Options quote: the client, the loan and the 3, 6 and 12 month figures of
    /// one AllTermsQuote set on bsAllTerms.
    /// </summary>
    public class rptAllTermsCalc : XtraReport
    {
        public BindingSource bsAllTerms;

        private DetailBand Detail;

        private IContainer components = null;

        public rptAllTermsCalc()
        {
            this.InitializeComponent();
        }

        private void AddLabel(float x, float y, string text, string dataMember, string format)
        {
            XRLabel label = new XRLabel();
            label.LocationFloat = new PointFloat(x, y);
            label.Text = text;
            if (dataMember != null)
            {
                label.DataBindings.Add("Text", this.bsAllTerms, dataMember, format);
            }
            this.Detail.Controls.Add(label);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.bsAllTerms = new BindingSource(this.components);
            this.Detail = new DetailBand();
            this.bsAllTerms.DataSource = typeof(RestClasses.AllTermsQuote);
            this.AddLabel(0, 0, "Finance Options", null, null);
            this.AddLabel(0, 40, "Client", null, null);
            this.AddLabel(130, 40, null, "FirstName", null);
            this.AddLabel(380, 40, null, "LastName", null);
            this.AddLabel(0, 60, "ID Number", null, null);
            this.AddLabel(130, 60, null, "IdNumber", null);
            this.AddLabel(380, 60, "Cell", null, null);
            this.AddLabel(460, 60, null, "Cellphone", null);
            this.AddLabel(0, 80, "EMail", null, null);
            this.AddLabel(130, 80, null, "Email", null);
            this.AddLabel(0, 120, "Invoice Amount", null, null);
            this.AddLabel(130, 120, null, "InvoiceAmount", "{0:0.00}");
            this.AddLabel(250, 120, "Deposit", null, null);
            this.AddLabel(380, 120, null, "Deposit", "{0:0.00}");
            this.AddLabel(500, 120, "Loan Amount", null, null);
            this.AddLabel(630, 120, null, "LoanAmount", "{0:0.00}");
            this.AddLabel(0, 140, "Insurance", null, null);
            this.AddLabel(130, 140, null, "Insurance", "{0:0.00}");
            this.AddLabel(250, 140, "Processing Fee", null, null);
            this.AddLabel(380, 140, null, "ProcessingFee", "{0:0.00}");
            this.AddLabel(500, 140, "Interest Rate", null, null);
            this.AddLabel(630, 140, null, "InterestRate", "{0:0.00}");
            string[] captions = { "Interest", "Total Fees", "Total Cost", "Repayable", "Monthly" };
            string[] members = { "Interest", "TotalFees", "TotalCost", "AmountRepayable", "MonthlyInstalment" };
            for (int i = 0; i < members.Length; i++)
            {
                this.AddLabel(130 + i * 120, 180, captions[i], null, null);
            }
            float y = 200;
            foreach (int term in new[] { 3, 6, 12 })
            {
                this.AddLabel(0, y, null, "Terms" + term, "{0} Months");
                for (int i = 0; i < members.Length; i++)
                {
                    this.AddLabel(130 + i * 120, y, null, members[i] + term, "{0:0.00}");
                }
                y += 20;
            }
            this.Bands.Add(this.Detail);
            this.DataSource = this.bsAllTerms;
        }
    }
}
