/*
 * Builds a finance quote for three loan terms (3, 6 and 12 months) from a loan request and shows
 * it in bound editors, with print and e-mail options. The caller fills the public request, and
 * optionally CustNumber, before the form loads. Load copies the request into a new AllTermsQuote
 * (ATQ) and binds it. Calculate asks RestClasses.CalculateLoanFinancials for each term, writes the
 * results into ATQ, refreshes the bindings and then shows the Mail and Print buttons. Mail and
 * Print both build an rptAllTermsCalc report over the same ATQ instance.
 */
using DevExpress.XtraEditors;
using MelvinixCore;
using DordeVo.Reports;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DordeVo
{
    public class frmAllTerms : XtraForm
    {
        private PanelControl panelControl1;

        public SimpleButton btnCloseInvForm;

        private SimpleButton btnMail;

        private SimpleButton btnPrint;

        private GroupControl groupControl1;

        private GroupControl groupControl2;

        private GroupControl groupControl3;

        private GroupControl groupControl4;

        private LabelControl labelControl10;

        private TextEdit textEdit5;

        private TextEdit textEdit15;

        private LabelControl labelControl31;

        private TextEdit txtTotalFinanceCost;

        private LabelControl labelControl11;

        private TextEdit textEdit12;

        private LabelControl labelControl19;

        private TextEdit textEdit11;

        private LabelControl labelControl17;

        private TextEdit textEdit10;

        private LabelControl labelControl14;

        private TextEdit textEdit8;

        private LabelControl labelControl29;

        private TextEdit textEdit7;

        private LabelControl labelControl30;

        private TextEdit textEdit1;

        private LabelControl labelControl1;

        private TextEdit textEdit2;

        private LabelControl labelControl2;

        private TextEdit textEdit3;

        private LabelControl labelControl3;

        private TextEdit textEdit4;

        private LabelControl labelControl4;

        private LabelControl labelControl5;

        private TextEdit textEdit6;

        private TextEdit textEdit9;

        private LabelControl labelControl6;

        private TextEdit textEdit13;

        private LabelControl labelControl7;

        private TextEdit textEdit14;

        private LabelControl labelControl8;

        private TextEdit textEdit16;

        private LabelControl labelControl9;

        private LabelControl labelControl12;

        private TextEdit textEdit17;

        private RadioGroup rgOptions;

        private TextEdit textEdit20;

        private TextEdit textEdit19;

        private TextEdit textEdit18;

        private LabelControl labelControl34;

        private LabelControl labelControl22;

        private LabelControl labelControl21;

        private LabelControl labelControl16;

        private TextEdit txtName;

        private LabelControl labelControl26;

        private TextEdit textEdit27;

        private LabelControl labelControl15;

        private TextEdit txtCellNumber;

        private LabelControl labelControl13;

        private TextEdit txtIDNUmber;

        private LabelControl labelControl18;

        private TextEdit txtEMailAddress;

        private SimpleButton btnCalcAllTerms;

        /// <summary>
        /// Every amount and client editor binds to this source. InitializeComponent gives it only
        /// the AllTermsQuote type, and Load swaps in the real ATQ instance.
        /// </summary>
        private BindingSource bsAllTermsQuote;

        /// <summary>
        /// Load reads request.Person and the loan figures, so the caller must fill this, including
        /// Person, before the form is shown.
        /// </summary>
        public RestClasses.CalucateLoanRepaymentRequest request = new RestClasses.CalucateLoanRepaymentRequest();

        /// <summary>
        /// The one quote object shared by the bindings, the calculation and both reports. Load
        /// replaces it, so any values set on it before Load are lost.
        /// </summary>
        private RestClasses.AllTermsQuote ATQ = new RestClasses.AllTermsQuote();

        /// <summary>
        /// The value "NA" means no customer. btnMail_Click then sends a generic quote; any other
        /// value is trimmed and used in the file name and mail subject.
        /// </summary>
        public string CustNumber = "NA";

        /// <summary>
        /// Set by rgOptions to 3, 6 or 12; nothing in this form changes it otherwise.
        /// </summary>
        public int SelectedTerm = 3;

        private IContainer components = null;

        public frmAllTerms()
        {
            this.InitializeComponent();
        }

        private void btnCloseInvForm_Click(object sender, EventArgs e)
        {
            base.Dispose();
            base.Close();
        }

        /// <summary>
        /// Each term makes one service call with the same loan amount and insurance. Fees are
        /// ServiceFee + Fees, and cost is interest plus those fees. For example, interest 300,
        /// service fee 150 and fees 50 give TotalFees 200 and TotalCost 500.
        /// </summary>
        private void btnCalcAllTerms_Click(object sender, EventArgs e)
        {
            RestClasses.CalucateLoanRepaymentResponse response = RestClasses.CalculateLoanFinancials(this.ATQ.LoanAmount, 3, this.ATQ.Insurance);
            this.ATQ.Interest3 = response.TotalInterest;
            this.ATQ.TotalFees3 = response.ServiceFee + response.Fees;
            this.ATQ.TotalCost3 = this.ATQ.Interest3 + this.ATQ.TotalFees3;
            this.ATQ.AmountRepayable3 = response.AmountRepayable;
            this.ATQ.MonthlyInstalment3 = response.MonthlyDeduction;
            response = RestClasses.CalculateLoanFinancials(this.ATQ.LoanAmount, 6, this.ATQ.Insurance);
            this.ATQ.Interest6 = response.TotalInterest;
            this.ATQ.TotalFees6 = response.ServiceFee + response.Fees;
            this.ATQ.TotalCost6 = this.ATQ.Interest6 + this.ATQ.TotalFees6;
            this.ATQ.AmountRepayable6 = response.AmountRepayable;
            this.ATQ.MonthlyInstalment6 = response.MonthlyDeduction;
            response = RestClasses.CalculateLoanFinancials(this.ATQ.LoanAmount, 12, this.ATQ.Insurance);
            this.ATQ.Interest12 = response.TotalInterest;
            this.ATQ.TotalFees12 = response.ServiceFee + response.Fees;
            this.ATQ.TotalCost12 = this.ATQ.Interest12 + this.ATQ.TotalFees12;
            this.ATQ.AmountRepayable12 = response.AmountRepayable;
            this.ATQ.MonthlyInstalment12 = response.MonthlyDeduction;
            // ATQ fields were assigned directly, so the bound editors still show Load's zeros
            // until the bindings are reset.
            this.bsAllTermsQuote.ResetBindings(true);
            // Mail and Print start hidden in InitializeComponent and only this handler shows them,
            // so a report is built only after a calculation.
            this.btnMail.Visible = true;
            this.btnPrint.Visible = true;
        }

        private void btnMail_Click(object sender, EventArgs e)
        {
            // The PDF goes to a Temp folder beside the executable. An exception from the export or
            // the mail form is caught below and shown as a message.
            string directoryName = Path.GetDirectoryName(Application.ExecutablePath);
            directoryName += "\\Temp\\";
            rptAllTermsCalc report = new rptAllTermsCalc();
            try
            {
                report.bsAllTerms.DataSource = ATQ;
                // Without a customer, the file name is fixed, so each export overwrites the last
                // quote PDF. The mail goes to ATQ.Email as a Quote type with number "0".
                if (CustNumber == "NA")
                {
                    report.ExportToPdf(directoryName + "QuaraRio Quotation Quote.pdf");
                    // The report is disposed once exported; the mail form gets only the PDF path.
                    report.Dispose();
                    frmSendMailC mailForm = new frmSendMailC();
                    mailForm.MTypeNumber = "0";
                    mailForm.IsNew = true;
                    mailForm.SendTo = ATQ.Email;
                    mailForm.MailAttachment = directoryName + "QuaraRio Quotation Quote.pdf";
                    mailForm.MType = MelvinixCore.Classes.eNums.MailType.Quote;
                    mailForm.iSubject = "QuaraRio Quotation";
                    mailForm.PDFFile = directoryName + "QuaraRio Quotation Quote.pdf";
                    mailForm.Show();
                }
                else
                {
                    // The trimmed number is appended with no space. For example, " 1042 " gives
                    // "QuaraRio Quotation1042.pdf" and the subject "C1042/PFQUOTE/".
                    report.ExportToPdf(directoryName + "QuaraRio Quotation" + CustNumber.Trim() + ".pdf");
                    // The customer branch sets no SendTo and uses the Customers mail type keyed by
                    // the trimmed number.
                    report.Dispose();
                    frmSendMailC mailForm = new frmSendMailC();
                    mailForm.MTypeNumber = CustNumber.Trim();
                    mailForm.IsNew = true;
                    mailForm.MailAttachment = directoryName + "QuaraRio Quotation" + CustNumber.Trim() + ".pdf";
                    mailForm.MType = MelvinixCore.Classes.eNums.MailType.Customers;
                    mailForm.iSubject = "C" + CustNumber.Trim() + "/PFQUOTE/";
                    mailForm.PDFFile = directoryName + "QuaraRio Quotation" + CustNumber.Trim() + ".pdf";
                    mailForm.Show();
                }
            }
            catch (Exception ex)
            {
                report.Dispose();
                // GetBaseException shows the innermost cause, not a wrapping exception.
                MessageBox.Show(ex.GetBaseException().Message, "Mail not sent", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Indexes 0, 1 and 2 map to 3, 6 and 12 months, in the order of the radio items. Any other
        /// index, such as -1 with nothing selected, leaves SelectedTerm unchanged.
        /// </summary>
        private void rgOptions_SelectedIndexChanged(object sender, EventArgs e)
        {
            RadioGroup radioGroup = sender as RadioGroup;
            if (radioGroup != null)
            {
                switch (radioGroup.SelectedIndex)
                {
                    case 0:
                        this.SelectedTerm = 3;
                        break;
                    case 1:
                        this.SelectedTerm = 6;
                        break;
                    case 2:
                        this.SelectedTerm = 12;
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds ATQ from request on every load. The processing fee (150.0) and interest rate
        /// (1.95) are fixed here and are only shown and reported. The calculation sends just
        /// LoanAmount, term and Insurance. Per-term results start at zero, and the Terms fields
        /// hold 3, 6 and 12 for the report.
        /// </summary>
        private void frmAllTerms_Load(object sender, EventArgs e)
        {
            this.ATQ = new RestClasses.AllTermsQuote();
            this.ATQ.Title = this.request.Person.Title;
            this.ATQ.FirstName = this.request.Person.FullName;
            this.ATQ.LastName = this.request.Person.LastName;
            this.ATQ.IdNumber = this.request.Person.IdNumber;
            this.ATQ.Cellphone = this.request.Person.Cellphone;
            this.ATQ.Email = this.request.Person.Email;
            this.ATQ.InvoiceAmount = this.request.InvoiceAmount;
            this.ATQ.Deposit = this.request.Deposit;
            this.ATQ.ProcessingFee = 150.0;
            this.ATQ.LoanAmount = this.request.LoanAmount;
            this.ATQ.Insurance = this.request.Insurance;
            this.ATQ.InterestRate = 1.95;
            this.ATQ.Terms3 = 3;
            this.ATQ.Interest3 = 0.0;
            this.ATQ.TotalFees3 = 0.0;
            this.ATQ.TotalCost3 = 0.0;
            this.ATQ.AmountRepayable3 = 0.0;
            this.ATQ.MonthlyInstalment3 = 0.0;
            this.ATQ.Terms6 = 6;
            this.ATQ.Interest6 = 0.0;
            this.ATQ.TotalFees6 = 0.0;
            this.ATQ.TotalCost6 = 0.0;
            this.ATQ.AmountRepayable6 = 0.0;
            this.ATQ.MonthlyInstalment6 = 0.0;
            this.ATQ.Terms12 = 12;
            this.ATQ.Interest12 = 0.0;
            this.ATQ.TotalFees12 = 0.0;
            this.ATQ.TotalCost12 = 0.0;
            this.ATQ.AmountRepayable12 = 0.0;
            this.ATQ.MonthlyInstalment12 = 0.0;
            // The data source is assigned last, after every field is set, replacing the type
            // placeholder so the editors show these values.
            this.bsAllTermsQuote.DataSource = this.ATQ;
        }

        protected override void Dispose(bool disposing)
        {
            // bsAllTermsQuote was created with this container, so disposing components also
            // disposes the binding source.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Opens a modal preview over ATQ. The print tool and report are disposed once the dialog
        /// closes, and there is no catch here.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            rptAllTermsCalc report = new rptAllTermsCalc();
            report.bsAllTerms.DataSource = ATQ;
            DevExpress.XtraReports.UI.ReportPrintTool reportPrintTool = new DevExpress.XtraReports.UI.ReportPrintTool(report);
            reportPrintTool.ShowPreviewDialog();
            reportPrintTool.Dispose();
            report.Dispose();
        }

        /// <summary>
        /// Binds EditValue to the named ATQ member with formatting on and makes the editor
        /// read-only and right-aligned with a white read-only background. Callers pass bold only
        /// for the monthly instalment editors.
        /// </summary>
        private void SetupAmountEdit(TextEdit edit, string name, string dataMember, Point location, Size size, int tabIndex, bool bold)
        {
            edit.DataBindings.Add(new Binding("EditValue", this.bsAllTermsQuote, dataMember, true));
            edit.EditValue = "0.00";
            edit.Location = location;
            edit.Margin = new Padding(3, 4, 3, 4);
            edit.Name = name;
            edit.Properties.Appearance.Options.UseTextOptions = true;
            edit.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            edit.Properties.AppearanceReadOnly.BackColor = Color.White;
            edit.Properties.AppearanceReadOnly.Font = bold ? new Font("Tahoma", 8f, FontStyle.Bold) : new Font("Tahoma", 8f);
            edit.Properties.AppearanceReadOnly.Options.UseBackColor = true;
            edit.Properties.AppearanceReadOnly.Options.UseFont = true;
            edit.Properties.ReadOnly = true;
            edit.Size = size;
            edit.TabIndex = tabIndex;
        }

        /// <summary>
        /// Applies the shared label layout: position, margin, name, size, tab index and caption.
        /// </summary>
        private void SetupLabel(LabelControl label, string name, string text, Point location, Size size, int tabIndex)
        {
            label.Location = location;
            label.Margin = new Padding(3, 4, 3, 4);
            label.Name = name;
            label.Size = size;
            label.TabIndex = tabIndex;
            label.Text = text;
        }

        /// <summary>
        /// Builds the three term groups stacked with DockStyle.Top under the client group, with
        /// buttons docked at the bottom. The name, ID, cell and e-mail editors are editable, with
        /// regex masks of 10 and 13 digits for cell and ID, and write back into ATQ, so edits reach
        /// the reports. Every amount editor is read-only.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmAllTerms));
            this.panelControl1 = new PanelControl();
            this.btnMail = new SimpleButton();
            this.btnCloseInvForm = new SimpleButton();
            this.btnPrint = new SimpleButton();
            this.groupControl1 = new GroupControl();
            this.btnCalcAllTerms = new SimpleButton();
            this.labelControl15 = new LabelControl();
            this.txtCellNumber = new TextEdit();
            this.bsAllTermsQuote = new BindingSource(this.components);
            this.labelControl13 = new LabelControl();
            this.txtIDNUmber = new TextEdit();
            this.labelControl18 = new LabelControl();
            this.txtEMailAddress = new TextEdit();
            this.labelControl16 = new LabelControl();
            this.txtName = new TextEdit();
            this.labelControl26 = new LabelControl();
            this.textEdit27 = new TextEdit();
            this.textEdit20 = new TextEdit();
            this.textEdit19 = new TextEdit();
            this.textEdit18 = new TextEdit();
            this.labelControl34 = new LabelControl();
            this.labelControl22 = new LabelControl();
            this.labelControl21 = new LabelControl();
            this.labelControl10 = new LabelControl();
            this.textEdit5 = new TextEdit();
            this.textEdit15 = new TextEdit();
            this.labelControl31 = new LabelControl();
            this.textEdit8 = new TextEdit();
            this.labelControl30 = new LabelControl();
            this.groupControl2 = new GroupControl();
            this.txtTotalFinanceCost = new TextEdit();
            this.labelControl11 = new LabelControl();
            this.textEdit12 = new TextEdit();
            this.labelControl19 = new LabelControl();
            this.textEdit11 = new TextEdit();
            this.labelControl17 = new LabelControl();
            this.textEdit10 = new TextEdit();
            this.labelControl14 = new LabelControl();
            this.labelControl29 = new LabelControl();
            this.textEdit7 = new TextEdit();
            this.groupControl3 = new GroupControl();
            this.textEdit1 = new TextEdit();
            this.labelControl1 = new LabelControl();
            this.textEdit2 = new TextEdit();
            this.labelControl2 = new LabelControl();
            this.textEdit3 = new TextEdit();
            this.labelControl3 = new LabelControl();
            this.textEdit4 = new TextEdit();
            this.labelControl4 = new LabelControl();
            this.labelControl5 = new LabelControl();
            this.textEdit6 = new TextEdit();
            this.groupControl4 = new GroupControl();
            this.textEdit9 = new TextEdit();
            this.labelControl6 = new LabelControl();
            this.textEdit13 = new TextEdit();
            this.labelControl7 = new LabelControl();
            this.textEdit14 = new TextEdit();
            this.labelControl8 = new LabelControl();
            this.textEdit16 = new TextEdit();
            this.labelControl9 = new LabelControl();
            this.labelControl12 = new LabelControl();
            this.textEdit17 = new TextEdit();
            this.rgOptions = new RadioGroup();
            ((ISupportInitialize)this.panelControl1).BeginInit();
            this.panelControl1.SuspendLayout();
            ((ISupportInitialize)this.groupControl1).BeginInit();
            this.groupControl1.SuspendLayout();
            ((ISupportInitialize)this.txtCellNumber.Properties).BeginInit();
            ((ISupportInitialize)this.bsAllTermsQuote).BeginInit();
            ((ISupportInitialize)this.txtIDNUmber.Properties).BeginInit();
            ((ISupportInitialize)this.txtEMailAddress.Properties).BeginInit();
            ((ISupportInitialize)this.txtName.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit27.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit20.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit19.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit18.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit5.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit15.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit8.Properties).BeginInit();
            ((ISupportInitialize)this.groupControl2).BeginInit();
            this.groupControl2.SuspendLayout();
            ((ISupportInitialize)this.txtTotalFinanceCost.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit12.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit11.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit10.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit7.Properties).BeginInit();
            ((ISupportInitialize)this.groupControl3).BeginInit();
            this.groupControl3.SuspendLayout();
            ((ISupportInitialize)this.textEdit1.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit2.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit3.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit4.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit6.Properties).BeginInit();
            ((ISupportInitialize)this.groupControl4).BeginInit();
            this.groupControl4.SuspendLayout();
            ((ISupportInitialize)this.textEdit9.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit13.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit14.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit16.Properties).BeginInit();
            ((ISupportInitialize)this.textEdit17.Properties).BeginInit();
            ((ISupportInitialize)this.rgOptions.Properties).BeginInit();
            base.SuspendLayout();

            this.panelControl1.Controls.Add(this.btnMail);
            this.panelControl1.Controls.Add(this.btnCloseInvForm);
            this.panelControl1.Controls.Add(this.btnPrint);
            this.panelControl1.Dock = DockStyle.Bottom;
            this.panelControl1.Location = new Point(0, 527);
            this.panelControl1.Margin = new Padding(3, 4, 3, 4);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(616, 36);
            this.panelControl1.TabIndex = 5;

            this.btnMail.Dock = DockStyle.Right;
            this.btnMail.Image = (Image)resources.GetObject("btnMail.Image");
            this.btnMail.Location = new Point(463, 2);
            this.btnMail.Margin = new Padding(3, 4, 3, 4);
            this.btnMail.Name = "btnMail";
            this.btnMail.Size = new Size(76, 32);
            this.btnMail.TabIndex = 60;
            this.btnMail.Text = "e-Mail";
            this.btnMail.Visible = false;
            this.btnMail.Click += new EventHandler(this.btnMail_Click);

            this.btnCloseInvForm.Dock = DockStyle.Left;
            this.btnCloseInvForm.Image = (Image)resources.GetObject("btnCloseInvForm.Image");
            this.btnCloseInvForm.Location = new Point(2, 2);
            this.btnCloseInvForm.Margin = new Padding(3, 4, 3, 4);
            this.btnCloseInvForm.Name = "btnCloseInvForm";
            this.btnCloseInvForm.Size = new Size(105, 32);
            this.btnCloseInvForm.TabIndex = 8;
            this.btnCloseInvForm.Text = "Close";
            this.btnCloseInvForm.Click += new EventHandler(this.btnCloseInvForm_Click);

            this.btnPrint.Dock = DockStyle.Right;
            this.btnPrint.Image = (Image)resources.GetObject("btnPrint.Image");
            this.btnPrint.Location = new Point(539, 2);
            this.btnPrint.Margin = new Padding(3, 4, 3, 4);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new Size(75, 32);
            this.btnPrint.TabIndex = 61;
            this.btnPrint.Text = "Print";
            this.btnPrint.Visible = false;
            this.btnPrint.Click += new EventHandler(this.btnPrint_Click);

            this.groupControl1.Controls.Add(this.btnCalcAllTerms);
            this.groupControl1.Controls.Add(this.labelControl15);
            this.groupControl1.Controls.Add(this.txtCellNumber);
            this.groupControl1.Controls.Add(this.labelControl13);
            this.groupControl1.Controls.Add(this.txtIDNUmber);
            this.groupControl1.Controls.Add(this.labelControl18);
            this.groupControl1.Controls.Add(this.txtEMailAddress);
            this.groupControl1.Controls.Add(this.labelControl16);
            this.groupControl1.Controls.Add(this.txtName);
            this.groupControl1.Controls.Add(this.labelControl26);
            this.groupControl1.Controls.Add(this.textEdit27);
            this.groupControl1.Controls.Add(this.textEdit20);
            this.groupControl1.Controls.Add(this.textEdit19);
            this.groupControl1.Controls.Add(this.textEdit18);
            this.groupControl1.Controls.Add(this.labelControl34);
            this.groupControl1.Controls.Add(this.labelControl22);
            this.groupControl1.Controls.Add(this.labelControl21);
            this.groupControl1.Controls.Add(this.labelControl10);
            this.groupControl1.Controls.Add(this.textEdit5);
            this.groupControl1.Controls.Add(this.textEdit15);
            this.groupControl1.Controls.Add(this.labelControl31);
            this.groupControl1.Controls.Add(this.textEdit8);
            this.groupControl1.Controls.Add(this.labelControl30);
            this.groupControl1.Dock = DockStyle.Top;
            this.groupControl1.Location = new Point(0, 0);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new Size(616, 180);
            this.groupControl1.TabIndex = 6;
            this.groupControl1.Text = "Client & Loan Detail";

            this.btnCalcAllTerms.Image = (Image)resources.GetObject("btnCalcAllTerms.Image");
            this.btnCalcAllTerms.Location = new Point(380, 148);
            this.btnCalcAllTerms.Name = "btnCalcAllTerms";
            this.btnCalcAllTerms.Size = new Size(213, 26);
            this.btnCalcAllTerms.TabIndex = 140;
            this.btnCalcAllTerms.Text = "Calculate All Terms";
            this.btnCalcAllTerms.Click += new EventHandler(this.btnCalcAllTerms_Click);

            this.SetupLabel(this.labelControl15, "labelControl15", "Cell", new Point(219, 122), new Size(21, 16), 139);

            this.txtCellNumber.DataBindings.Add(new Binding("EditValue", this.bsAllTermsQuote, "Cellphone", true));
            this.txtCellNumber.EditValue = "0123456789";
            this.txtCellNumber.Location = new Point(246, 119);
            this.txtCellNumber.Margin = new Padding(3, 4, 3, 4);
            this.txtCellNumber.Name = "txtCellNumber";
            this.txtCellNumber.Properties.Appearance.BackColor = Color.White;
            this.txtCellNumber.Properties.Appearance.Options.UseBackColor = true;
            this.txtCellNumber.Properties.Mask.EditMask = "\\d{10}";
            this.txtCellNumber.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtCellNumber.Properties.MaxLength = 10;
            this.txtCellNumber.Properties.ValidateOnEnterKey = true;
            this.txtCellNumber.Size = new Size(82, 22);
            this.txtCellNumber.TabIndex = 138;

            this.bsAllTermsQuote.DataSource = typeof(RestClasses.AllTermsQuote);

            this.SetupLabel(this.labelControl13, "labelControl13", "EMail", new Point(344, 122), new Size(30, 16), 136);

            this.txtIDNUmber.DataBindings.Add(new Binding("EditValue", this.bsAllTermsQuote, "IdNumber", true));
            this.txtIDNUmber.EditValue = "0000000000000";
            this.txtIDNUmber.Location = new Point(110, 119);
            this.txtIDNUmber.Margin = new Padding(3, 4, 3, 4);
            this.txtIDNUmber.Name = "txtIDNUmber";
            this.txtIDNUmber.Properties.Appearance.BackColor = Color.White;
            this.txtIDNUmber.Properties.Appearance.Options.UseBackColor = true;
            this.txtIDNUmber.Properties.Mask.EditMask = "\\d{13}";
            this.txtIDNUmber.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtIDNUmber.Properties.MaxLength = 13;
            this.txtIDNUmber.Properties.NullText = "Required";
            this.txtIDNUmber.Properties.ValidateOnEnterKey = true;
            this.txtIDNUmber.Size = new Size(103, 22);
            this.txtIDNUmber.TabIndex = 134;

            this.SetupLabel(this.labelControl18, "labelControl18", "ID Number", new Point(43, 122), new Size(61, 16), 137);

            this.txtEMailAddress.DataBindings.Add(new Binding("EditValue", this.bsAllTermsQuote, "Email", true));
            this.txtEMailAddress.EditValue = "Name";
            this.txtEMailAddress.Location = new Point(380, 119);
            this.txtEMailAddress.Margin = new Padding(3, 4, 3, 4);
            this.txtEMailAddress.Name = "txtEMailAddress";
            this.txtEMailAddress.Properties.Appearance.BackColor = Color.White;
            this.txtEMailAddress.Properties.Appearance.Options.UseBackColor = true;
            this.txtEMailAddress.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.txtEMailAddress.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.txtEMailAddress.Properties.Mask.BeepOnError = true;
            this.txtEMailAddress.Properties.Mask.EditMask = "([0-9a-zA-Z]([\\+\\-_\\.][0-9a-zA-Z]+)*)++@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*";
            this.txtEMailAddress.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtEMailAddress.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.txtEMailAddress.Properties.MaxLength = 100;
            this.txtEMailAddress.Properties.NullText = "Required";
            this.txtEMailAddress.Properties.ValidateOnEnterKey = true;
            this.txtEMailAddress.Size = new Size(214, 22);
            this.txtEMailAddress.TabIndex = 135;

            this.SetupLabel(this.labelControl16, "labelControl16", "FullName", new Point(51, 92), new Size(53, 16), 132);

            this.txtName.DataBindings.Add(new Binding("EditValue", this.bsAllTermsQuote, "FirstName", true));
            this.txtName.Location = new Point(110, 89);
            this.txtName.Margin = new Padding(3, 4, 3, 4);
            this.txtName.Name = "txtName";
            this.txtName.Properties.NullText = "Required";
            this.txtName.Size = new Size(197, 22);
            this.txtName.TabIndex = 130;

            this.SetupLabel(this.labelControl26, "labelControl26", "LastName", new Point(318, 92), new Size(56, 16), 133);

            this.textEdit27.DataBindings.Add(new Binding("EditValue", this.bsAllTermsQuote, "LastName", true));
            this.textEdit27.Location = new Point(380, 89);
            this.textEdit27.Margin = new Padding(3, 4, 3, 4);
            this.textEdit27.Name = "textEdit27";
            this.textEdit27.Properties.NullText = "Required";
            this.textEdit27.Size = new Size(214, 22);
            this.textEdit27.TabIndex = 131;

            this.SetupAmountEdit(this.textEdit20, "textEdit20", "ProcessingFee", new Point(524, 28), new Size(70, 22), 129, false);
            this.SetupAmountEdit(this.textEdit19, "textEdit19", "Deposit", new Point(304, 29), new Size(97, 22), 128, false);
            this.SetupAmountEdit(this.textEdit18, "textEdit18", "InvoiceAmount", new Point(110, 29), new Size(103, 22), 127, false);

            this.SetupLabel(this.labelControl34, "labelControl34", "Processing Fee", new Point(432, 31), new Size(86, 16), 126);
            this.SetupLabel(this.labelControl22, "labelControl22", "Deposit", new Point(256, 32), new Size(42, 16), 123);
            this.SetupLabel(this.labelControl21, "labelControl21", "Invoice Amount", new Point(16, 32), new Size(88, 16), 122);
            this.SetupLabel(this.labelControl10, "labelControl10", "Insurance", new Point(242, 63), new Size(56, 16), 118);

            this.SetupAmountEdit(this.textEdit5, "textEdit5", "LoanAmount", new Point(110, 59), new Size(103, 22), 100, false);
            this.SetupAmountEdit(this.textEdit15, "textEdit15", "Insurance", new Point(304, 60), new Size(97, 22), 117, false);

            this.SetupLabel(this.labelControl31, "labelControl31", "Loan Amount", new Point(29, 62), new Size(75, 16), 99);

            this.SetupAmountEdit(this.textEdit8, "textEdit8", "InterestRate", new Point(524, 59), new Size(69, 22), 104, false);

            this.SetupLabel(this.labelControl30, "labelControl30", "Interest Rate", new Point(445, 62), new Size(74, 16), 101);

            this.groupControl2.Controls.Add(this.txtTotalFinanceCost);
            this.groupControl2.Controls.Add(this.labelControl11);
            this.groupControl2.Controls.Add(this.textEdit12);
            this.groupControl2.Controls.Add(this.labelControl19);
            this.groupControl2.Controls.Add(this.textEdit11);
            this.groupControl2.Controls.Add(this.labelControl17);
            this.groupControl2.Controls.Add(this.textEdit10);
            this.groupControl2.Controls.Add(this.labelControl14);
            this.groupControl2.Controls.Add(this.labelControl29);
            this.groupControl2.Controls.Add(this.textEdit7);
            this.groupControl2.Dock = DockStyle.Top;
            this.groupControl2.Location = new Point(0, 180);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new Size(616, 105);
            this.groupControl2.TabIndex = 7;
            this.groupControl2.Text = "Option 1 - 3 Months";

            this.SetupAmountEdit(this.txtTotalFinanceCost, "txtTotalFinanceCost", "TotalCost3", new Point(380, 37), new Size(70, 22), 116, false);
            this.SetupLabel(this.labelControl11, "labelControl11", "Total Cost", new Point(316, 40), new Size(58, 16), 115);
            this.SetupAmountEdit(this.textEdit12, "textEdit12", "MonthlyInstalment3", new Point(529, 67), new Size(70, 22), 112, true);
            this.SetupLabel(this.labelControl19, "labelControl19", "Monthly", new Point(479, 70), new Size(44, 16), 111);
            this.SetupAmountEdit(this.textEdit11, "textEdit11", "AmountRepayable3", new Point(529, 37), new Size(70, 22), 110, false);
            this.SetupLabel(this.labelControl17, "labelControl17", "Interest", new Point(18, 40), new Size(44, 16), 109);
            this.SetupAmountEdit(this.textEdit10, "textEdit10", "Interest3", new Point(69, 37), new Size(70, 22), 108, false);
            this.SetupLabel(this.labelControl14, "labelControl14", "Repayable", new Point(465, 40), new Size(59, 16), 107);
            this.SetupLabel(this.labelControl29, "labelControl29", "Total Fees", new Point(160, 40), new Size(60, 16), 103);
            this.SetupAmountEdit(this.textEdit7, "textEdit7", "TotalFees3", new Point(226, 37), new Size(70, 22), 102, false);

            this.groupControl3.Controls.Add(this.textEdit1);
            this.groupControl3.Controls.Add(this.labelControl1);
            this.groupControl3.Controls.Add(this.textEdit2);
            this.groupControl3.Controls.Add(this.labelControl2);
            this.groupControl3.Controls.Add(this.textEdit3);
            this.groupControl3.Controls.Add(this.labelControl3);
            this.groupControl3.Controls.Add(this.textEdit4);
            this.groupControl3.Controls.Add(this.labelControl4);
            this.groupControl3.Controls.Add(this.labelControl5);
            this.groupControl3.Controls.Add(this.textEdit6);
            this.groupControl3.Dock = DockStyle.Top;
            this.groupControl3.Location = new Point(0, 285);
            this.groupControl3.Name = "groupControl3";
            this.groupControl3.Size = new Size(616, 108);
            this.groupControl3.TabIndex = 8;
            this.groupControl3.Text = "Option 2 - 6 Months";

            this.SetupAmountEdit(this.textEdit1, "textEdit1", "TotalCost6", new Point(380, 37), new Size(70, 22), 126, false);
            this.SetupLabel(this.labelControl1, "labelControl1", "Total Cost", new Point(316, 40), new Size(58, 16), 125);
            this.SetupAmountEdit(this.textEdit2, "textEdit2", "MonthlyInstalment6", new Point(529, 67), new Size(70, 22), 124, true);
            this.SetupLabel(this.labelControl2, "labelControl2", "Monthly", new Point(479, 70), new Size(44, 16), 123);
            this.SetupAmountEdit(this.textEdit3, "textEdit3", "AmountRepayable6", new Point(529, 37), new Size(70, 22), 122, false);
            this.SetupLabel(this.labelControl3, "labelControl3", "Interest", new Point(18, 40), new Size(44, 16), 121);
            this.SetupAmountEdit(this.textEdit4, "textEdit4", "Interest6", new Point(69, 37), new Size(70, 22), 120, false);
            this.SetupLabel(this.labelControl4, "labelControl4", "Repayable", new Point(465, 40), new Size(59, 16), 119);
            this.SetupLabel(this.labelControl5, "labelControl5", "Total Fees", new Point(160, 40), new Size(60, 16), 118);
            this.SetupAmountEdit(this.textEdit6, "textEdit6", "TotalFees6", new Point(226, 37), new Size(70, 22), 117, false);

            this.groupControl4.Controls.Add(this.textEdit9);
            this.groupControl4.Controls.Add(this.labelControl6);
            this.groupControl4.Controls.Add(this.textEdit13);
            this.groupControl4.Controls.Add(this.labelControl7);
            this.groupControl4.Controls.Add(this.textEdit14);
            this.groupControl4.Controls.Add(this.labelControl8);
            this.groupControl4.Controls.Add(this.textEdit16);
            this.groupControl4.Controls.Add(this.labelControl9);
            this.groupControl4.Controls.Add(this.labelControl12);
            this.groupControl4.Controls.Add(this.textEdit17);
            this.groupControl4.Dock = DockStyle.Top;
            this.groupControl4.Location = new Point(0, 393);
            this.groupControl4.Name = "groupControl4";
            this.groupControl4.Size = new Size(616, 108);
            this.groupControl4.TabIndex = 9;
            this.groupControl4.Text = "Option 3 - 12 Months";

            this.SetupAmountEdit(this.textEdit9, "textEdit9", "TotalCost12", new Point(380, 37), new Size(70, 22), 126, false);
            this.SetupLabel(this.labelControl6, "labelControl6", "Total Cost", new Point(316, 40), new Size(58, 16), 125);
            this.SetupAmountEdit(this.textEdit13, "textEdit13", "MonthlyInstalment12", new Point(529, 67), new Size(70, 22), 124, true);
            this.SetupLabel(this.labelControl7, "labelControl7", "Monthly", new Point(479, 70), new Size(44, 16), 123);
            this.SetupAmountEdit(this.textEdit14, "textEdit14", "AmountRepayable12", new Point(529, 37), new Size(70, 22), 122, false);
            this.SetupLabel(this.labelControl8, "labelControl8", "Interest", new Point(18, 40), new Size(44, 16), 121);
            this.SetupAmountEdit(this.textEdit16, "textEdit16", "Interest12", new Point(69, 37), new Size(70, 22), 120, false);
            this.SetupLabel(this.labelControl9, "labelControl9", "Repayable", new Point(465, 40), new Size(59, 16), 119);
            this.SetupLabel(this.labelControl12, "labelControl12", "Total Fees", new Point(160, 40), new Size(60, 16), 118);
            this.SetupAmountEdit(this.textEdit17, "textEdit17", "TotalFees12", new Point(226, 37), new Size(70, 22), 117, false);

            this.rgOptions.Dock = DockStyle.Right;
            this.rgOptions.Location = new Point(313, 501);
            this.rgOptions.Name = "rgOptions";
            this.rgOptions.Properties.Appearance.BackColor = Color.Transparent;
            this.rgOptions.Properties.Appearance.Options.UseBackColor = true;
            this.rgOptions.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.rgOptions.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[]
            {
                new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "3 Months"),
                new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "6 Months"),
                new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "12 Months")
            });
            this.rgOptions.Size = new Size(303, 26);
            this.rgOptions.TabIndex = 10;
            this.rgOptions.SelectedIndexChanged += new EventHandler(this.rgOptions_SelectedIndexChanged);

            base.AutoScaleDimensions = new SizeF(7f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(616, 563);
            base.ControlBox = false;
            base.Controls.Add(this.rgOptions);
            base.Controls.Add(this.groupControl4);
            base.Controls.Add(this.groupControl3);
            base.Controls.Add(this.groupControl2);
            base.Controls.Add(this.groupControl1);
            base.Controls.Add(this.panelControl1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Name = "frmAllTerms";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Finance Options";
            this.Load += new EventHandler(this.frmAllTerms_Load);

            ((ISupportInitialize)this.panelControl1).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((ISupportInitialize)this.groupControl1).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((ISupportInitialize)this.txtCellNumber.Properties).EndInit();
            ((ISupportInitialize)this.bsAllTermsQuote).EndInit();
            ((ISupportInitialize)this.txtIDNUmber.Properties).EndInit();
            ((ISupportInitialize)this.txtEMailAddress.Properties).EndInit();
            ((ISupportInitialize)this.txtName.Properties).EndInit();
            ((ISupportInitialize)this.textEdit27.Properties).EndInit();
            ((ISupportInitialize)this.textEdit20.Properties).EndInit();
            ((ISupportInitialize)this.textEdit19.Properties).EndInit();
            ((ISupportInitialize)this.textEdit18.Properties).EndInit();
            ((ISupportInitialize)this.textEdit5.Properties).EndInit();
            ((ISupportInitialize)this.textEdit15.Properties).EndInit();
            ((ISupportInitialize)this.textEdit8.Properties).EndInit();
            ((ISupportInitialize)this.groupControl2).EndInit();
            this.groupControl2.ResumeLayout(false);
            this.groupControl2.PerformLayout();
            ((ISupportInitialize)this.txtTotalFinanceCost.Properties).EndInit();
            ((ISupportInitialize)this.textEdit12.Properties).EndInit();
            ((ISupportInitialize)this.textEdit11.Properties).EndInit();
            ((ISupportInitialize)this.textEdit10.Properties).EndInit();
            ((ISupportInitialize)this.textEdit7.Properties).EndInit();
            ((ISupportInitialize)this.groupControl3).EndInit();
            this.groupControl3.ResumeLayout(false);
            this.groupControl3.PerformLayout();
            ((ISupportInitialize)this.textEdit1.Properties).EndInit();
            ((ISupportInitialize)this.textEdit2.Properties).EndInit();
            ((ISupportInitialize)this.textEdit3.Properties).EndInit();
            ((ISupportInitialize)this.textEdit4.Properties).EndInit();
            ((ISupportInitialize)this.textEdit6.Properties).EndInit();
            ((ISupportInitialize)this.groupControl4).EndInit();
            this.groupControl4.ResumeLayout(false);
            this.groupControl4.PerformLayout();
            ((ISupportInitialize)this.textEdit9.Properties).EndInit();
            ((ISupportInitialize)this.textEdit13.Properties).EndInit();
            ((ISupportInitialize)this.textEdit14.Properties).EndInit();
            ((ISupportInitialize)this.textEdit16.Properties).EndInit();
            ((ISupportInitialize)this.textEdit17.Properties).EndInit();
            ((ISupportInitialize)this.rgOptions.Properties).EndInit();
            base.ResumeLayout(false);
        }
    }
}
