/*
 * Drives the all-terms finance dialog, frmAllTerms, and the mail form it opens, and checks what
 * they show, preview, export and send. Each test does its UI work inside Support.OnUiThread. It
 * opens the dialog with Support.Request(5000, 6), clicks buttons by name and pumps messages with
 * Application.DoEvents before reading controls. Expected figures are computed with
 * RestClasses.CalculateLoanFinancials for 3, 6 and 12 months rather than written out. Mail tests
 * start an SmtpSink on port 2526 in a fresh temp folder, read the .eml it keeps and open the
 * attached PDF with PdfPig. Boxes that come up during a click are caught by handlers given to
 * Support.WhenShown before that click.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MelvinixCore;
using MelvinixDataLib;
using StandIns;
using UglyToad.PdfPig;
using Xunit;

namespace DordeVo.Tests
{
    public class FinanceOptionsTests
    {
        /// <summary>
        /// Names of the five figure boxes for each term. Rows follow Terms (3, 6, 12 months), and
        /// columns follow ExpectedFigures: interest, total fees, total cost, amount repayable and
        /// instalment.
        /// </summary>
        private static readonly string[][] TermEdits =
        {
            new[] { "textEdit10", "textEdit7", "txtTotalFinanceCost", "textEdit11", "textEdit12" },
            new[] { "textEdit4", "textEdit6", "textEdit1", "textEdit3", "textEdit2" },
            new[] { "textEdit16", "textEdit17", "textEdit9", "textEdit14", "textEdit13" },
        };

        private static readonly int[] Terms = { 3, 6, 12 };

        /// <summary>
        /// Shows the dialog without blocking and pumps pending messages once, so anything posted
        /// while it loads is handled before a test reads its controls.
        /// </summary>
        private static frmAllTerms Open(string custNumber)
        {
            frmAllTerms form = new frmAllTerms { request = Support.Request(5000, 6), CustNumber = custNumber };
            form.Show();
            Application.DoEvents();
            return form;
        }

        private static string Shown(Form form, string name)
        {
            return Support.Find<TextEdit>(form, name).Text;
        }

        /// <summary>
        /// PerformClick does nothing on a button that is hidden or disabled, so clicking btnMail or
        /// btnPrint before a calculation passes silently. The DoEvents afterwards lets messages
        /// posted by the click handler run.
        /// </summary>
        private static void Click(Form form, string name)
        {
            Support.Find<Button>(form, name).PerformClick();
            Application.DoEvents();
        }

        /// <summary>Interest, total fees, total cost, amount repayable and instalment for each term, as the dialog should show them.</summary>
        private static double[][] ExpectedFigures()
        {
            return Terms.Select(term => RestClasses.CalculateLoanFinancials(5000, term, 35)).Select(quote => new[]
            {
                quote.TotalInterest, quote.ServiceFee + quote.Fees, quote.TotalInterest + quote.ServiceFee + quote.Fees, quote.AmountRepayable, quote.MonthlyDeduction,
            }).ToArray();
        }

        /// <summary>The figures as the report prints them.</summary>
        private static HashSet<string> PrintedFigures()
        {
            // Uses two decimals, so 150 becomes "150.00" and 97.5 becomes "97.50". The set drops
            // duplicates, and the Superset checks require every remaining figure to be among the
            // printed texts.
            return new HashSet<string>(ExpectedFigures().SelectMany(figures => figures).Select(v => v.ToString("0.00")));
        }

        /// <summary>Calculates, presses e-Mail and gives the mail form with its To, Subject and attachment as shown.</summary>
        private static (frmSendMailC, (string, string, string)) EMailQuote(string custNumber)
        {
            frmAllTerms form = Open(custNumber);
            Click(form, "btnCalcAllTerms");
            Click(form, "btnMail");
            // Single throws unless exactly one mail form is open.
            frmSendMailC mail = Application.OpenForms.OfType<frmSendMailC>().Single();
            return (mail, (Support.Find<TextEdit>(mail, "txtTo").Text, Support.Find<TextEdit>(mail, "txtSubject").Text, Support.Find<Label>(mail, "lblAttachment").Text));
        }

        /// <summary>Clicks the button and tells whether a "Mail not sent" message came up, closing it.</summary>
        private static bool ClickTellsMailNotSent(Form form, string button)
        {
            // The handler is registered before the click because the box comes up while the click
            // is being handled.
            bool told = false;
            Support.WhenShown(f => f.Text == "Mail not sent", box =>
            {
                told = true;
                box.Close();
            });
            Click(form, button);
            return told;
        }

        [Fact]
        public void Opening_shows_the_request_with_zero_figures_and_hides_mail_and_print()
        {
            Support.OnUiThread(() =>
            {
                frmAllTerms form = Open("NA");

                Assert.Equal(new[] { "Anna", "Botha", "9002020123081", "0831112222", "anna.botha@example.com" }, new[] { "txtName", "textEdit27", "txtIDNUmber", "txtCellNumber", "txtEMailAddress" }.Select(n => Shown(form, n)));
                Assert.Equal(new[] { "6000", "1000", "5000", "35", "150", "1.95" }, new[] { "textEdit18", "textEdit19", "textEdit5", "textEdit15", "textEdit20", "textEdit8" }.Select(n => Shown(form, n)));
                Assert.All(TermEdits.SelectMany(names => names), n => Assert.Equal("0", Shown(form, n)));
                Assert.False(Support.Find<Button>(form, "btnMail").Visible);
                Assert.False(Support.Find<Button>(form, "btnPrint").Visible);
            });
        }

        [Fact]
        public void Calculate_all_terms_shows_each_terms_figures_and_offers_mail_and_print()
        {
            Support.OnUiThread(() =>
            {
                frmAllTerms form = Open("NA");
                Click(form, "btnCalcAllTerms");

                double[][] expected = ExpectedFigures();
                for (int term = 0; term < Terms.Length; term++)
                    Assert.Equal(expected[term].Select(v => v.ToString()), TermEdits[term].Select(n => Shown(form, n)));
                Assert.True(Support.Find<Button>(form, "btnMail").Visible);
                Assert.True(Support.Find<Button>(form, "btnPrint").Visible);
            });
        }

        [Fact]
        public void Choosing_a_term_on_the_radio_group_sets_the_selected_term()
        {
            Support.OnUiThread(() =>
            {
                frmAllTerms form = Open("NA");
                RadioButton[] options = Support.Find<RadioGroup>(form, "rgOptions").Controls.OfType<RadioButton>().ToArray();

                Assert.Equal(new[] { "3 Months", "6 Months", "12 Months" }, options.Select(o => o.Text));
                List<int> chosen = new List<int>();
                // Going from the last option to the first moves the check on every click, so each
                // SelectedTerm read follows a change of option.
                foreach (int option in new[] { 2, 1, 0 })
                {
                    options[option].PerformClick();
                    chosen.Add(form.SelectedTerm);
                }
                Assert.Equal(new[] { 12, 6, 3 }, chosen);
            });
        }

        [Fact]
        public void Print_previews_the_quote_with_its_figures()
        {
            List<string> previewed = new List<string>();
            Support.OnUiThread(() =>
            {
                frmAllTerms form = Open("NA");
                Click(form, "btnCalcAllTerms");
                // ShowPreviewDialog in this document puts one Label per report label on a form
                // titled "Print Preview". The texts are copied before Close ends the dialog and
                // are checked after OnUiThread returns.
                Support.WhenShown(f => f.Text == "Print Preview", preview =>
                {
                    previewed.AddRange(preview.Controls.OfType<Label>().Select(l => l.Text));
                    preview.Close();
                });
                Click(form, "btnPrint");
            });

            Assert.Contains("Anna", previewed);
            Assert.Contains("anna.botha@example.com", previewed);
            Assert.Contains("12 Months", previewed);
            Assert.Superset(PrintedFigures(), new HashSet<string>(previewed));
        }

        private static string Temp(string file)
        {
            // Application.ExecutablePath names the running process's executable, so under a test
            // runner this Temp folder sits beside the runner.
            return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Temp", file);
        }

        [Fact]
        public void EMail_without_a_customer_sends_the_quote_pdf_to_the_address_on_the_screen()
        {
            // A folder named from a new GUID keeps messages from other runs out of the search.
            string folder = Path.Combine(Path.GetTempPath(), "dordevo-mail-" + Guid.NewGuid().ToString("N"));
            using (new SmtpSink(2526, folder))
            {
                Support.OnUiThread(() =>
                {
                    (frmSendMailC mail, (string, string, string) shown) = EMailQuote("NA");

                    Assert.Equal(("anna.botha@example.com", "QuaraRio Quotation", "QuaraRio Quotation Quote.pdf"), shown);
                    Click(mail, "btnSend");
                    Assert.True(mail.IsDisposed);
                });

                string message = null;
                // The sink writes the message on a thread-pool thread, so the folder is polled up
                // to 50 times, 100 ms apart, about five seconds in all. If nothing arrives,
                // message stays null and the Contains checks fail.
                for (int wait = 0; wait < 50 && message == null; wait++, Thread.Sleep(100))
                    message = Directory.GetFiles(folder).Select(File.ReadAllText).FirstOrDefault();
                Assert.Contains("To: anna.botha@example.com", message);
                Assert.Contains("Subject: QuaraRio Quotation", message);
                // The base64 body follows the attachment's filename header and a blank line. The
                // capture stops at the first character outside base64 and CR LF, such as the "-"
                // of the next MIME boundary, and FromBase64String skips the line breaks.
                Match pdf = Regex.Match(message, "filename=\"QuaraRio Quotation Quote.pdf\"\r\n\r\n([A-Za-z0-9+/=\r\n]+)");
                Assert.True(pdf.Success, "The message carries no PDF attachment.");
                using (PdfDocument document = PdfDocument.Open(Convert.FromBase64String(pdf.Groups[1].Value)))
                {
                    string[] words = document.GetPage(1).GetWords().Select(w => w.Text).ToArray();
                    Assert.Contains("Anna", words);
                    Assert.Superset(PrintedFigures(), new HashSet<string>(words));
                }
            }
        }

        [Fact]
        public void A_mail_that_cannot_be_sent_stays_open_until_to_is_corrected()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dordevo-mail-" + Guid.NewGuid().ToString("N"));
            using (new SmtpSink(2526, folder))
            {
                Support.OnUiThread(() =>
                {
                    frmSendMailC mail = EMailQuote("NA").Item1;
                    TextEdit to = Support.Find<TextEdit>(mail, "txtTo");
                    to.Text = "";
                    // An empty To must leave the form open with no file written. After To is
                    // corrected, Single also requires that exactly one message was kept.
                    Assert.True(ClickTellsMailNotSent(mail, "btnSend"));
                    Assert.False(mail.IsDisposed);
                    Assert.Empty(Directory.GetFiles(folder));
                    to.Text = "anna@example.com";
                    Click(mail, "btnSend");
                    Assert.True(mail.IsDisposed);
                    Assert.Contains("To: anna@example.com", File.ReadAllText(Directory.GetFiles(folder).Single()));
                });
            }
        }

        [Fact]
        public void EMail_for_a_customer_goes_to_the_customers_address_with_the_customer_subject_or_says_why_not()
        {
            Support.NewDatabase();
            Support.Insert(new Customer { CustomerNumber = "1042", CustomerName = "Botha", EmailAddress = "accounts@botha.example.com" });
            Support.OnUiThread(() =>
            {
                // The padded " 1042 " still finds customer 1042: its address, a subject built from
                // its number, and a PDF named after it.
                Assert.Equal(("accounts@botha.example.com", "C1042/PFQUOTE/", "QuaraRio Quotation1042.pdf"), EMailQuote(" 1042 ").Item2);
            });
            Assert.True(File.Exists(Temp("QuaraRio Quotation1042.pdf")));

            // A folder in the PDF's place stops the export.
            File.Delete(Temp("QuaraRio Quotation1042.pdf"));
            // The file is deleted first because CreateDirectory throws when a file already has
            // that path.
            Directory.CreateDirectory(Temp("QuaraRio Quotation1042.pdf"));
            try
            {
                Support.OnUiThread(() =>
                {
                    frmAllTerms form = Open("1042");
                    Click(form, "btnCalcAllTerms");
                    // With the export blocked, Mail must report the failure and open no mail form.
                    Assert.True(ClickTellsMailNotSent(form, "btnMail"));
                    Assert.Empty(Application.OpenForms.OfType<frmSendMailC>());
                });
            }
            finally
            {
                // Removed so that later runs can write the PDF again. Directory.Delete succeeds
                // here only because the folder is still empty.
                Directory.Delete(Temp("QuaraRio Quotation1042.pdf"));
            }
        }

        [Fact]
        public void Close_closes_the_dialog()
        {
            Support.OnUiThread(() =>
            {
                frmAllTerms form = Open("NA");
                Click(form, "btnCloseInvForm");
                Assert.True(form.IsDisposed);
            });
        }
    }
}
