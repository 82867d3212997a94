/*
 * Exercises the finance-record and quote-report storage against a fresh database for each test. A
 * record is inserted from a quote request, its calculated quote and an invoice, then linked to a
 * loan application and accepted. Quote reports are saved either from a request and quote or from a
 * stored contract plus its customer, then completed with bank details or signatures and read back
 * by loan id. The signature test drives the capture forms on a separate UI thread and stores the
 * result in a report row.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MelvinixCore.GeneralUI;
using MelvinixDataLib;
using Xunit;

namespace DordeVo.Tests
{
    public class FinanceRecordTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from an empty database.
        /// </summary>
        public FinanceRecordTests()
        {
            Support.NewDatabase();
        }

        /// <summary>
        /// The 6000 inclusive total equals the 5000 loan plus the 1000 deposit that Support.Request
        /// uses.
        /// </summary>
        private static InvoiceHeader Invoice(double deposit)
        {
            return new InvoiceHeader { InvoiceNumber = "INV100", CustomerNumber = "C001", CustomerName = "Botha", Deposit = deposit, Inclusive = 6000m };
        }

        [Fact]
        public void A_finance_record_is_saved_linked_to_its_loan_application_and_accepted()
        {
            RestClasses.CalucateLoanRepaymentRequest request = Support.Request(5000, 6);
            RestClasses.CalucateLoanRepaymentResponse quote = RestClasses.CalculateLoanFinancials(5000, 6, 35);
            // Another request's record, inserted while this one is.
            using (MelvinixDataContext dc = new MelvinixDataContext())
                dc.ExecuteCommand("CREATE TRIGGER Concurrent AFTER INSERT ON PFFinance WHEN NEW.CustomerNumber = 'C001' BEGIN INSERT INTO PFFinance (CustomerNumber) VALUES ('C002'); END");

            // The trigger adds a second row straight after this insert, so the returned id must be
            // the C001 row's own ID and not simply the last row inserted; the check on the next
            // lines fails otherwise.
            int id = RestClasses.InsertPFFinanceRecord(request, quote, Invoice(1000));
            // Looks the record up by the quote's GUID and sets its LoanApplicationID, which is
            // checked as 4711 below.
            RestClasses.UpdatePFFinanceRecord(new Guid(quote.QuoteGuid), 4711);
            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                PFFinance saved = dc.PFFinances.Single(f => f.CustomerNumber == "C001");
                Assert.Equal(saved.ID, id);
                Assert.Equal(("C001", "Botha", "INV100"), (saved.CustomerNumber, saved.CustomerName, saved.InvoiceNumber));
                Assert.Equal(new Guid(quote.QuoteGuid), saved.QuoteGUID);
                // A freshly inserted record waits for acceptance at pre-approval, with both flags
                // off.
                Assert.Equal(("WaitingAcceptance", "PreApproval", false, false), (saved.QuoteStatus, saved.LoanAppStatus, saved.QuoteAccepted, saved.QuoteApproved));
                // A non-zero invoice deposit marks the deposit as paid and copies its amount.
                Assert.Equal((true, 1000.0), (saved.DepositoPaid, saved.DepositoAmount));
                // Both the financed and settlement amounts take the quote's AmountRepayable, which
                // is 6310.92 for 5000 over 6 terms.
                Assert.Equal((6, quote.MonthlyDeduction, quote.AmountRepayable, quote.AmountRepayable), (saved.LoanTerms, saved.Installment, saved.PFAmount, saved.SettlementAmount));
                Assert.Equal(request.DateOfFirstDeduction, saved.LoanFirstDate);
                Assert.Equal((30000.0, 14000.0), (saved.MonthlyGrossIncome, saved.DiscretionaryIncome));
                Assert.Equal(4711, saved.LoanApplicationID);
            }

            // Acceptance sets the status text and both the accepted and approved flags in one
            // step.
            Assert.True(clsDataMethods.UpdateQuoteAccepted(id));
            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                PFFinance accepted = dc.PFFinances.Single(f => f.ID == id);
                Assert.Equal(("ACCEPTED", true, true), (accepted.QuoteStatus, accepted.QuoteAccepted, accepted.QuoteApproved));
                // Dropping the table makes the next update fail, which must be reported as false
                // rather than thrown.
                dc.ExecuteCommand("DROP TABLE PFFinance");
            }
            Assert.False(clsDataMethods.UpdateQuoteAccepted(id));
        }

        [Fact]
        public void A_finance_record_that_cannot_be_built_returns_0_and_saves_nothing()
        {
            // Covers two build failures: a quote GUID that cannot be parsed and a request with no
            // financial details.
            RestClasses.CalucateLoanRepaymentRequest request = Support.Request(5000, 6);
            RestClasses.CalucateLoanRepaymentResponse quote = RestClasses.CalculateLoanFinancials(5000, 6, 35);
            quote.QuoteGuid = "not a guid";
            request.PersonFinancials = null;

            Assert.Equal(0, RestClasses.InsertPFFinanceRecord(request, quote, Invoice(0)));
            // A valid quote still gives 0 here because PersonFinancials stays null from the step
            // above.
            Assert.Equal(0, RestClasses.InsertPFFinanceRecord(request, RestClasses.CalculateLoanFinancials(5000, 6, 35), Invoice(0)));
            using (MelvinixDataContext dc = new MelvinixDataContext())
                Assert.False(dc.PFFinances.Any());
        }

        [Fact]
        public void A_quote_report_row_is_saved_completed_with_bank_details_and_read_back()
        {
            RestClasses.CalucateLoanRepaymentRequest request = Support.Request(5000, 6);
            // Builds the report from the request and quote; the row is then keyed by loan id 7
            // with its loan number.
            RestClasses.QuoteReport report = RestClasses.GetQuoteReportData(request, RestClasses.CalculateLoanFinancials(5000, 6, 35));

            RestClasses.InsertQuoteReportInfo(report, 7, "PFN-7");
            RestClasses.UpdateQuoteReportInfoBankInfo(7, "Nedbank", "A Botha", "123456789", "Cape Town");
            RestClasses.QuoteReport read = RestClasses.GetQuoteReportData(7);

            Assert.Equal((report.FullName, report.Address, report.Email, report.IdNumber), (read.FullName, read.Address, read.Email, read.IdNumber));
            Assert.Equal((report.LoanAmount, report.MonthlyInstalment, report.InitiationFee, report.ServiceFee, report.AmountRepayable, report.Terms), (read.LoanAmount, read.MonthlyInstalment, read.InitiationFee, read.ServiceFee, read.AmountRepayable, read.Terms));
            Assert.Equal((report.DateOfFirstDeduction, report.DateOfFinalDeduction), (read.DateOfFirstDeduction, read.DateOfFinalDeduction));
            Assert.Equal(("Nedbank", "A Botha", "123456789", "Cape Town"), (read.Bank, read.AccountHolderName, read.AccountNumber, read.Town));
            // With no signature stored, the row reads back a 16 by 16 placeholder image.
            Assert.Equal(new Size(16, 16), read.ClientSignature.Size);
            // An unknown loan id still returns a report object, only with its fields left empty.
            Assert.Null(RestClasses.GetQuoteReportData(8).FullName);
        }

        [Fact]
        public void A_quote_report_row_is_made_from_a_contract_and_its_customer_only_when_the_customer_exists()
        {
            Support.Insert(new Customer { CustomerNumber = "C001", CustomerName = "Botha", CustomertFirstName = "Anna", Address1 = "12 Long Street", Address2 = "Gardens", Address3 = "Cape Town", AddressCode = "8001", IdCoNo = "9002020123081", TelCellNumber = "0831112222", EmailAddress = "anna.botha@example.com", AccountHolder = "A Botha", BankAccountNumber = "123456789", Bank = "Nedbank" });
            PFFinance contract = new PFFinance { LoanAmount = 5000, Installment = 1086.82, PFAmount = 6310.92, LoanTerms = 6, ApplicationDate = new DateTime(2026, 12, 1), LoanFirstDate = new DateTime(2027, 1, 15) };

            // The second insert names a customer that does not exist, so no row is written for
            // loan id 10.
            RestClasses.InsertQuoteReportInfo(contract, 9, "PFN-9", "C001");
            RestClasses.InsertQuoteReportInfo(contract, 10, "PFN-10", "C404");
            RestClasses.QuoteReport read = RestClasses.GetQuoteReportData(9);

            // The full name is the customer name then the first name, joined by one space, and the
            // address joins the three lines and the code with CRLF.
            Assert.Equal(("Botha Anna", "12 Long Street\r\nGardens\r\nCape Town\r\n8001", "Nedbank", "123456789"), (read.FullName, read.Address, read.Bank, read.AccountNumber));
            Assert.Equal((5000.0, 1086.82, 6310.92, 6), (read.LoanAmount, read.MonthlyInstalment, read.AmountRepayable, read.Terms));
            // The final deduction falls LoanTerms minus one months after LoanFirstDate: 6 terms
            // put it 5 months on, on the same day of the month.
            Assert.Equal(new DateTime(2027, 6, 15), read.DateOfFinalDeduction);
            Assert.Null(RestClasses.GetQuoteReportData(10).FullName);
        }

        [Fact]
        public void Finance_settings_come_from_the_config_row()
        {
            Support.Insert(new PFConfig { RequiredDep = 20, MinDep = 10, PFStorage = 2.5, MelvinixFee = 1.5, PFProcFeeJournal = true, PFProcFeeInvoice = false, PFCustomerAccount = "PF001" });

            // Each getter returns its two config values as an array, in this order.
            Assert.Equal(new[] { 20.0, 10.0 }, clsPFGeneral.GetDepositPercentages());
            Assert.Equal(new[] { 2.5, 1.5 }, clsPFGeneral.GetProcessingPercentages());
            Assert.Equal(new[] { true, false }, clsPFGeneral.GetProcessingFeeOptions());
        }

        [Fact]
        public void Signatures_drawn_by_the_customer_and_skipped_by_the_representative_are_stored_as_images()
        {
            clsPFGeneral.Signatures signatures = null;
            // The forms run on their own STA thread, which the helper waits for and then disposes
            // every open form on.
            Support.OnUiThread(() =>
            {
                Support.WhenShown(f => f is frmSignatureCapture, customer =>
                {
                    Control surface = Support.Find<PictureBox>(customer, "picSignature");
                    // OnMouseDown and OnMouseMove are protected, so they are invoked through
                    // reflection to draw a stroke at height 20 from x 10 to x 110.
                    void Mouse(string handler, int clicks, int x) => typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(surface, new object[] { new MouseEventArgs(MouseButtons.Left, clicks, x, 20, 0) });
                    Mouse("OnMouseDown", 1, 10);
                    Mouse("OnMouseMove", 0, 110);
                    // Registered before OK is clicked, because the representative form opens as
                    // soon as the customer form closes and its modal loop must already have the
                    // timer running.
                    Support.WhenShown(f => f is frmSignatureCapture capture && capture.grpSignature.Text == "Capture Representative Signature", rep => Support.Find<Button>(rep, "btnCancel").PerformClick());
                    Support.Find<Button>(customer, "btnOK").PerformClick();
                });
                signatures = clsPFGeneral.GetSignatures();
            });

            Assert.True(signatures.CustCaptured);
            Bitmap drawn = (Bitmap)signatures.CustomerSignature;
            // The pixel at (60, 20) lies on the drawn stroke and the one at (60, 60) lies off it.
            Assert.Equal(Color.Black.ToArgb(), drawn.GetPixel(60, 20).ToArgb());
            Assert.Equal(Color.White.ToArgb(), drawn.GetPixel(60, 60).ToArgb());
            Assert.False(signatures.RepCaptured);
            // Cancelling leaves the representative's signature as the 16 by 16 placeholder.
            Assert.Equal(new Size(16, 16), signatures.RepSignature.Size);

            RestClasses.InsertQuoteReportInfo(RestClasses.GetQuoteReportData(Support.Request(5000, 6), RestClasses.CalculateLoanFinancials(5000, 6, 35)), 7, "PFN-7");
            RestClasses.UpdateQuoteReportInfoSignatures(7, signatures.CustomerSignature, signatures.RepSignature);
            RestClasses.QuoteReport read = RestClasses.GetQuoteReportData(7);
            Assert.Equal(drawn.Size, read.ClientSignature.Size);
            // After the round trip through storage, the check accepts any dark pixel instead of
            // exact black.
            Assert.True(((Bitmap)read.ClientSignature).GetPixel(60, 20).GetBrightness() < 0.5);
            Assert.Equal(new Size(16, 16), read.RepSignature.Size);
        }
    }
}
