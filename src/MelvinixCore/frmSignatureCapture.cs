using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace MelvinixCore.GeneralUI
{
    /// <summary>
    /// Dialog on which a signature is drawn with the mouse. OK closes it with DialogResult.OK and
    /// Signature holds the drawing; Cancel closes it with DialogResult.Cancel.
    /// </summary>
    public class frmSignatureCapture : XtraForm
    {
        public GroupControl grpSignature;

        private PictureBox picSignature;

        private SimpleButton btnOK;

        private SimpleButton btnCancel;

        private Point lastPoint;

        public Image Signature { get; private set; }

        public frmSignatureCapture()
        {
            this.InitializeComponent();
            this.Signature = new Bitmap(this.picSignature.Width, this.picSignature.Height);
            using (Graphics graphics = Graphics.FromImage(this.Signature))
            {
                graphics.Clear(Color.White);
            }
            this.picSignature.Image = this.Signature;
        }

        private void picSignature_MouseDown(object sender, MouseEventArgs e)
        {
            this.lastPoint = e.Location;
        }

        private void picSignature_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                using (Graphics graphics = Graphics.FromImage(this.Signature))
                using (Pen pen = new Pen(Color.Black, 2))
                {
                    graphics.DrawLine(pen, this.lastPoint, e.Location);
                }
                // Moving the anchor to each new point joins the segments into one unbroken stroke.
                this.lastPoint = e.Location;
                this.picSignature.Invalidate();
            }
        }

        private void InitializeComponent()
        {
            this.grpSignature = new GroupControl();
            this.picSignature = new PictureBox();
            this.btnOK = new SimpleButton();
            this.btnCancel = new SimpleButton();
            this.grpSignature.Controls.Add(this.picSignature);
            this.grpSignature.Location = new Point(12, 12);
            this.grpSignature.Size = new Size(460, 190);
            this.grpSignature.Text = "Signature";
            this.picSignature.Name = "picSignature";
            this.picSignature.Location = new Point(10, 22);
            this.picSignature.Size = new Size(440, 158);
            this.picSignature.MouseDown += new MouseEventHandler(this.picSignature_MouseDown);
            this.picSignature.MouseMove += new MouseEventHandler(this.picSignature_MouseMove);
            this.btnOK.Name = "btnOK";
            this.btnOK.Location = new Point(316, 212);
            this.btnOK.Size = new Size(75, 28);
            this.btnOK.Text = "OK";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Location = new Point(397, 212);
            this.btnCancel.Size = new Size(75, 28);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            base.AcceptButton = this.btnOK;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(484, 252);
            base.Controls.Add(this.grpSignature);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.btnCancel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Signature Capture";
        }
    }
}
