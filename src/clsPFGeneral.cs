/*
 * Reads percentage and option settings from the first PFConfig row and collects customer and
 * representative signatures through two modal capture dialogs. Each config getter opens its own
 * data context and returns a two-element array whose index meaning is fixed per method, so callers
 * such as the cancellation and fee code index by position. A string extension splits camel-case
 * text into words.
 */
using System.Data.Linq;
using System.Linq;
using MelvinixCore.GeneralUI;
using MelvinixCore.Utilities;
using MelvinixDataLib;
using System.Drawing;

namespace DordeVo
{
    public static class clsPFGeneral
    {
        /// <summary>
        /// Index 0 is RequiredDep and index 1 is MinDep. With no PFConfig row, FirstOrDefault gives
        /// null and the next line throws.
        /// </summary>
        public static double[] GetDepositPercentages()
        {
            double[] Result = new double[2];
            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                PFConfig defaultData = dc.PFConfigs.FirstOrDefault();
                Result[0] = defaultData.RequiredDep;
                Result[1] = defaultData.MinDep;
            }

            return Result;
        }

        /// <summary>
        /// Index 0 is PFStorage, used elsewhere as the processing-fee percentage, and index 1 is
        /// MelvinixFee.
        /// </summary>
        public static double[] GetProcessingPercentages()
        {
            double[] Result = new double[2];
            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                PFConfig defaultData = dc.PFConfigs.FirstOrDefault();
                Result[0] = defaultData.PFStorage;
                Result[1] = defaultData.MelvinixFee;
            }

            return Result;
        }

        /// <summary>
        /// Index 0 is PFProcFeeJournal, which gates the processing-fee reversal on cancellation,
        /// and index 1 is PFProcFeeInvoice.
        /// </summary>
        public static bool[] GetProcessingFeeOptions()
        {
            bool[] Result = new bool[2];
            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                PFConfig defaultData = dc.PFConfigs.FirstOrDefault();
                Result[0] = defaultData.PFProcFeeJournal;
                Result[1] = defaultData.PFProcFeeInvoice;
            }

            return Result;
        }

        /// <summary>
        /// A space goes before every upper-case letter except at the start, where result is still
        /// empty: "CustomerName" becomes "Customer Name" and "ABC" becomes "A B C".
        /// </summary>
        public static string SplitOnCapitalLetters3(this string inputString)
        {
            return inputString.Aggregate(string.Empty, (result, next) => char.IsUpper(next) && result.Length > 0
               ? result + " " + next.ToString()
               : result + next.ToString());
        }

        /// <summary>
        /// Result of GetSignatures; each flag tells whether its image came from the dialog or is
        /// the blank bitmap.
        /// </summary>
        public class Signatures
        {
            public bool CustCaptured { get; set; }
            public bool RepCaptured { get; set; }
            public Image CustomerSignature { get; set; }
            public Image RepSignature { get; set; }
        }

        public static Signatures GetSignatures()
        {
            Signatures Res = new clsPFGeneral.Signatures();
            // Blank 16x16 32-bit ARGB bitmaps are returned in place of a signature when a dialog
            // is not confirmed, so a cancelled dialog still leaves an image set.
            Image CusSig = new Bitmap(16, 16, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Image RepSig = new Bitmap(16, 16, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            // Capture Customer Signature
            frmSignatureCapture frmSign = new frmSignatureCapture();
            // Customer capture runs first and must close before the representative dialog opens,
            // since ShowDialog blocks.
            frmSign.grpSignature.Text = "Capture Customer Signature";
            frmSign.ShowDialog();
            // Any result other than OK, including closing the window, counts as not captured.
            if (frmSign.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                Res.CustomerSignature = frmSign.Signature;
                Res.CustCaptured = true;
            }
            else
            {
                Res.CustomerSignature = CusSig;
                Res.CustCaptured = false;
            }
            frmSign.Dispose();

            // Capture Rep Signature
            frmSignatureCapture frmSign2 = new frmSignatureCapture();
            frmSign2.grpSignature.Text = "Capture Representative Signature";
            frmSign2.ShowDialog();
            if (frmSign2.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                Res.RepSignature = frmSign2.Signature;
                Res.RepCaptured = true;
            }
            else
            {
                Res.RepSignature = RepSig;
                Res.RepCaptured = false;
            }
            frmSign2.Dispose();

            return Res;
        }
    }
}
