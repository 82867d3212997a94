/*
 * Checks the transaction functions on finance contracts: lookups by filter, asset release,
 * cancellation with reversing journals, and adding a processing fee to an invoice. Each test seeds
 * a fresh database, and the constructor sets the current user, which appears on audit and journal
 * rows. Audit and Journals read the stored rows back in a form that is easy to compare.
 */
using System;
using System.Linq;
using MelvinixDataLib;
using Xunit;
using static DordeVo.clsTransactions;

namespace DordeVo.Tests
{
    public class TransactionTests
    {
        /// <summary>
        /// Filled by ExecuteQuery, which maps the selected columns onto these properties by name.
        /// </summary>
        private class AuditRow
        {
            public string UserName { get; set; }
            public string ActionType { get; set; }
            public string ObjectID { get; set; }
            public string Reference { get; set; }
        }

        public TransactionTests()
        {
            Support.NewDatabase();
            melvinix.PubClass.PUserName = "tester";
        }

        private static AuditRow[] Audit()
        {
            using (MelvinixDataContext dc = new MelvinixDataContext())
                return dc.ExecuteQuery<AuditRow>("SELECT UserName, ActionType, ObjectID, Reference FROM AuditTrail").ToArray();
        }

        private static PFFinance Contract(string customerName, string customerNumber, string invoiceNumber, int loanApplicationID)
        {
            // An application date 3 days back keeps these contracts inside the 10-day cancellation
            // window.
            return new PFFinance { CustomerName = customerName, CustomerNumber = customerNumber, InvoiceNumber = invoiceNumber, LoanApplicationID = loanApplicationID, ApplicationDate = DateTime.Now.AddDays(-3) };
        }

        [Fact]
        public void Contract_lookups_list_and_find_contracts_by_each_filter()
        {
            Support.Insert(Contract("Botha", "C001", "INV200", 30), Contract("Botha", "C001", "INV100", 20), Contract("Abrahams", "C002", "INV300", 10));

            // The name list holds one entry per distinct customer, sorted by name, with the
            // invoice number blank and the application id 0.
            Assert.Equal(new[] { ("Abrahams", "C002", "", 0), ("Botha", "C001", "", 0) }, GetCustList(TransactionClientFilter.CustomerName).Select(c => (c.CustomerName, c.CustomerNumber, c.InvoiceNumber, c.LoanApplicationID)));
            Assert.Equal(new[] { "C001", "C002" }, GetCustList(TransactionClientFilter.CustomerNumber).Select(c => c.CustomerNumber));
            Assert.Equal(new[] { "INV100", "INV200", "INV300" }, GetCustList(TransactionClientFilter.InvoiceNumber).Select(c => c.InvoiceNumber));
            Assert.Equal(new[] { 10, 20, 30 }, GetCustList(TransactionClientFilter.LoanApplicationID).Select(c => c.LoanApplicationID));

            // The test sorts these itself, because the order for this filter is not part of the
            // expectation.
            Assert.Equal(new[] { "INV200", "INV100" }, GetFinanceRecords(TransactionClientFilter.CustomerName, "Botha").Select(f => f.InvoiceNumber).OrderByDescending(i => i));
            Assert.Equal(new[] { "INV100", "INV200" }, GetFinanceRecords(TransactionClientFilter.CustomerNumber, "C001").Select(f => f.InvoiceNumber));
            Assert.Equal(new[] { 10 }, GetFinanceRecords(TransactionClientFilter.InvoiceNumber, "INV300").Select(f => f.LoanApplicationID));
            // The loan application filter takes its id as text.
            Assert.Equal(new[] { "INV100" }, GetFinanceRecords(TransactionClientFilter.LoanApplicationID, "20").Select(f => f.InvoiceNumber));
        }

        [Fact]
        public void Releasing_an_asset_allows_its_release_and_is_audited_but_only_for_an_existing_contract()
        {
            Support.Insert(Contract("Botha", "C001", "INV100", 20), Contract("Botha", "C001", "INV200", 30));

            Assert.True(ReleaseAsset("C001", 20));
            // An unknown application id returns false and writes no audit row, so exactly one row
            // remains.
            Assert.False(ReleaseAsset("C001", 99));

            using (MelvinixDataContext dc = new MelvinixDataContext())
                Assert.Equal(new[] { 20 }, dc.PFFinances.Where(f => f.AllowItemRelease).Select(f => f.LoanApplicationID));
            AuditRow audit = Audit().Single();
            Assert.Equal(("tester", "FinanceReleaseAsset", "20", "C001"), (audit.UserName, audit.ActionType, audit.ObjectID, audit.Reference));
        }

        private static void SeedCancellation(DateTime applicationDate)
        {
            // A 2% rate and the journal option make the fee reversal appear as its own journal
            // line.
            Support.Insert(new PFConfig { PFStorage = 2, PFProcFeeJournal = true, PFCustomerAccount = "PF001" });
            // Inclusive 1150 less the 150 deposit leaves 1000 financed, the amount reversed below.
            Support.Insert(new InvoiceHeader { InvoiceNumber = "INV100", CustomerNumber = "C001", Inclusive = 1150m, Deposit = 150 });
            PFFinance contract = Contract("Botha", "C001", "INV100", 20);
            contract.ApplicationDate = applicationDate;
            Support.Insert(contract);
        }

        private static string[] Journals()
        {
            using (MelvinixDataContext dc = new MelvinixDataContext())
                return dc.Journals.OrderBy(j => j.ID).ToArray().Select(j => string.Join("|", j.Client, j.JournalDesc, j.Reference, j.Amount, j.RefInv, j.UserName)).ToArray();
        }

        [Fact]
        public void Cancelling_a_contract_flags_it_audits_it_and_reverses_invoice_fee_and_payment()
        {
            // Ten days minus one hour keeps the contract just inside the window where the
            // processing fee is reversed.
            SeedCancellation(DateTime.Now.AddDays(-10).AddHours(1));

            Assert.True(CancelFinance("C001", 20, "INV100", "Changed mind"));

            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                PFFinance cancelled = dc.PFFinances.Single();
                Assert.Equal((true, "Changed mind"), (cancelled.ContractCancelled, cancelled.ContractCancelReason));
                Assert.Equal(DateTime.Today, cancelled.ContractCancelDate.Value.Date);
            }
            Assert.Equal("FinanceCancelContract", Audit().Single().ActionType);
            // The invoice reversal is posted negative to the finance account, the fee is 2% of
            // 1150, which is 23, and the payment reversal is posted to the customer's account.
            Assert.Equal(new[]
            {
                "PF001|PFInvoice Cancelled|INV100|-1000|INV100/20|tester",
                "PF001|2% Processing Fee Cancelled|INV100|23|INV100/20|tester",
                "C001|PFPayment Cancelled|20|1000|INV100|tester",
            }, Journals());
        }

        [Fact]
        public void Cancelling_keeps_the_processing_fee_after_10_days_and_fails_without_the_invoice()
        {
            // Eleven days is past the window, so the fee journal is left out.
            SeedCancellation(DateTime.Now.AddDays(-11));

            // An invoice that is not found makes the call fail before any journal is written.
            Assert.False(CancelFinance("C001", 20, "INV404", "Changed mind"));
            Assert.Empty(Journals());
            Assert.True(CancelFinance("C001", 20, "INV100", "Changed mind"));
            Assert.Equal(new[] { "PFInvoice Cancelled", "PFPayment Cancelled" }, Journals().Select(j => j.Split('|')[1]));
        }

        [Fact]
        public void A_processing_fee_is_added_to_the_invoice_with_its_totals_journal_and_payment_due_or_not_at_all()
        {
            // Fee is 2% of the invoice's inclusive total: 2% of 1000 is 20.
            Support.Insert(new PFConfig { PFStorage = 2 });
            Support.Insert(new InvoiceHeader { InvoiceNumber = "INV100", CustomerNumber = "C001", Warehouse = "GENERAL", Inclusive = 1000m });
            Support.Insert(new InvoiceLine { InvoiceNumber = "INV100", PartNumber = "CHAIR", Total = 1050, Discounted_Total = 1000, TAX = 15 });
            Support.Insert(new Journal { Client = "C001", Reference = "INV100", JournalDesc = "Invoice", RefInv = "INV100", Amount = 1000 });
            Support.Insert(new Payment { InvoiceNumber = "INV100", CustomerNumber = "C001", AmountDue = 1000 });

            Assert.True(InsertPFProcessingFeeInInvoice("INV100"));

            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                Assert.Equal("Processing Fee", dc.Inventories.Single(i => i.PartNumber == "PFProcFee").Description);
                // Raw SQL is used to read NonStockItem as an integer, which shows the fee item is
                // stored as non-stock.
                Assert.Equal(1, dc.ExecuteQuery<int>("SELECT NonStockItem FROM Inventory").Single());
                Assert.Equal("GENERAL", dc.InventoryWarehouses.Single(w => w.PartNumber == "PFProcFee").WareHouse);
                InvoiceLine fee = dc.InvoiceLines.Single(l => l.PartNumber == "PFProcFee");
                Assert.Equal((20.0, 20.0, 20.0, "GENERAL"), (fee.UnitPrice, fee.Total.Value, fee.Discounted_Total.Value, fee.Warehouse));
                InvoiceHeader invoice = dc.InvoiceHeaders.Single();
                // The exclusive amount is 1020 divided by 1.15, which is 886.96, consistent with
                // the line's 15 TAX, and the VAT is the remaining 133.04.
                Assert.Equal((1020m, 886.96m, 133.04m), (invoice.Inclusive, Math.Round(invoice.Exclusive.Value, 2), Math.Round(invoice.VAT.Value, 2)));
                Assert.Equal(1020.0, dc.Journals.Single().Amount);
                Assert.Equal(1020.0, dc.Payments.Single().AmountDue);
            }

            // A second call reuses the fee item and warehouse rows but adds a new line at 2% of
            // the new 1020 total, which is 20.4.
            Assert.True(InsertPFProcessingFeeInInvoice("INV100"));

            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                Assert.Equal((1, 1), (dc.Inventories.Count(), dc.InventoryWarehouses.Count()));
                Assert.Equal(new[] { 20.0, 20.4 }, dc.InvoiceLines.Where(l => l.PartNumber == "PFProcFee").Select(l => l.UnitPrice));
                Assert.Equal(1040.4, dc.Payments.Single().AmountDue);
                // With no payment row, the next call has nothing to update.
                dc.ExecuteCommand("DELETE FROM Payment");
            }

            // The call fails and leaves the lines, the header total and the journal as they were.
            Assert.False(InsertPFProcessingFeeInInvoice("INV100"));

            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                Assert.Equal(2, dc.InvoiceLines.Count(l => l.PartNumber == "PFProcFee"));
                Assert.Equal((1040.4m, 1040.4), (dc.InvoiceHeaders.Single().Inclusive.Value, dc.Journals.Single().Amount));
            }
        }
    }
}
