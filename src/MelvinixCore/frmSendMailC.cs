/*
 * The caller sets the public fields, then shows the form. Load copies SendTo or the looked-up
 * customer address, iSubject and the attachment's file name into the controls. Send reads the To,
 * Subject and body boxes as they stand, so whatever the user edits there is what goes out. The
 * configuration values are read on each Send, not when the form opens.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MelvinixCore.Classes;
using MelvinixDataLib;

namespace MelvinixCore
{
    /// <summary>
    /// Mail form with To, Subject, a body and one attachment. For MType Customers with no SendTo the
    /// message goes to customer MTypeNumber's e-mail address. Send delivers it through the SMTP server
    /// named by the appSettings SmtpHost, SmtpPort and MailFrom, then closes the form; when it cannot
    /// be sent, the reason is shown and the form stays open for another try.
    /// </summary>
    public class frmSendMailC : XtraForm
    {
        public string MTypeNumber = "";

        public bool IsNew;

        public string SendTo = "";

        public string MailAttachment = "";

        public eNums.MailType MType;

        public string iSubject = "";

        public string PDFFile = "";

        private LabelControl lblTo;

        private LabelControl lblSubject;

        private TextEdit txtTo;

        private TextEdit txtSubject;

        private TextBox txtBody;

        private LabelControl lblAttachment;

        private SimpleButton btnSend;

        public frmSendMailC()
        {
            this.InitializeComponent();
        }

        private void frmSendMailC_Load(object sender, EventArgs e)
        {
            string sendTo = this.SendTo;
            // The database is asked only when no SendTo was given; a SendTo passed in wins even
            // for Customers mail.
            if (this.MType == eNums.MailType.Customers && string.IsNullOrEmpty(sendTo))
            {
                using (MelvinixDataContext dc = new MelvinixDataContext())
                {
                    // FirstOrDefault gives null when no customer has that number, and To then
                    // starts blank for the user to fill.
                    sendTo = dc.Customers.Where(x => x.CustomerNumber == this.MTypeNumber).Select(x => x.EmailAddress).FirstOrDefault();
                }
            }
            this.txtTo.EditValue = sendTo;
            this.txtSubject.EditValue = this.iSubject;
            // Only the file name is shown; the full path in MailAttachment is what Send attaches.
            this.lblAttachment.Text = Path.GetFileName(this.MailAttachment);
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            try
            {
                using (MailMessage message = new MailMessage(ConfigurationManager.AppSettings["MailFrom"], this.txtTo.Text, this.txtSubject.Text, this.txtBody.Text))
                {
                    // An attachment path that cannot be opened throws here, and the catch below
                    // reports it like any send failure.
                    message.Attachments.Add(new Attachment(this.MailAttachment));
                    SmtpClient client = new SmtpClient(ConfigurationManager.AppSettings["SmtpHost"], Convert.ToInt32(ConfigurationManager.AppSettings["SmtpPort"]));
                    client.Send(message);
                }
            }
            catch (Exception ex)
            {
                // GetBaseException gives the innermost cause, such as a socket error wrapped by an
                // SmtpException.
                MessageBox.Show(ex.GetBaseException().Message, "Mail not sent", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            base.Close();
        }

        private void InitializeComponent()
        {
            this.lblTo = new LabelControl();
            this.lblSubject = new LabelControl();
            this.txtTo = new TextEdit();
            this.txtSubject = new TextEdit();
            this.txtBody = new TextBox();
            this.lblAttachment = new LabelControl();
            this.btnSend = new SimpleButton();
            this.lblTo.Location = new Point(12, 15);
            this.lblTo.Size = new Size(60, 16);
            this.lblTo.Text = "To";
            this.lblSubject.Location = new Point(12, 45);
            this.lblSubject.Size = new Size(60, 16);
            this.lblSubject.Text = "Subject";
            this.txtTo.Name = "txtTo";
            this.txtTo.Location = new Point(72, 12);
            this.txtTo.Size = new Size(400, 22);
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Location = new Point(72, 42);
            this.txtSubject.Size = new Size(400, 22);
            this.txtBody.Multiline = true;
            this.txtBody.Name = "txtBody";
            this.txtBody.Location = new Point(12, 72);
            this.txtBody.Size = new Size(460, 200);
            this.lblAttachment.Name = "lblAttachment";
            this.lblAttachment.Location = new Point(12, 284);
            this.lblAttachment.Size = new Size(360, 20);
            this.btnSend.Name = "btnSend";
            this.btnSend.Location = new Point(397, 280);
            this.btnSend.Size = new Size(75, 28);
            this.btnSend.Text = "Send";
            this.btnSend.Click += new EventHandler(this.btnSend_Click);
            base.ClientSize = new Size(484, 320);
            base.Controls.Add(this.lblTo);
            base.Controls.Add(this.lblSubject);
            base.Controls.Add(this.txtTo);
            base.Controls.Add(this.txtSubject);
            base.Controls.Add(this.txtBody);
            base.Controls.Add(this.lblAttachment);
            base.Controls.Add(this.btnSend);
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Send Mail";
            this.Load += new EventHandler(this.frmSendMailC_Load);
        }
    }
}
