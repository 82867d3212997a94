/*
 * Finance-record queries and updates over PFFinance, plus the invoice and ledger side of
 * cancellation and processing fees. Listing and lookup methods switch on TransactionClientFilter
 * to choose the matched and sorted column. ReleaseAsset and CancelFinance save their change to the
 * finance row, then write an audit entry through the shared static logger; CancelFinance then
 * posts reversing journals using settings read through clsPFGeneral.
 * InsertPFProcessingFeeInInvoice ensures a processing-fee stock item exists, then adds a fee line
 * and rewrites the invoice totals, journal amount and payment due inside one database transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Linq;
using MelvinixDataLib;
using DordeVo;
using MelvinixCore.Utilities;

namespace DordeVo
{
    public static class clsTransactions
    {
        /// <summary>
        /// Chooses which PFFinance column GetCustList sorts by and GetFinanceRecords matches on.
        /// </summary>
        public enum TransactionClientFilter
        {
            CustomerName,
            CustomerNumber,
            InvoiceNumber,
            LoanApplicationID,
        }

        public enum TransactionListFilter
        {
            All,
            Cancelled,
            ItemsReleased,
        }

        /// <summary>
        /// Lightweight row for pick lists; fields the chosen filter does not need are set to an
        /// empty string or zero.
        /// </summary>
        public class TransactionShortList
        {
            public string CustomerName { get; set; }
            public string CustomerNumber { get; set; }
            public string InvoiceNumber { get; set; }
            public int LoanApplicationID { get; set; }
        }

        /// <summary>
        /// Shared by every call; entries are written only after SubmitChanges succeeds, so a failed
        /// save is never audited.
        /// </summary>
        private static readonly AuditTrail _loging = new AuditTrail();

        public static List<TransactionShortList> GetCustList(TransactionClientFilter TCF)
        {
            List<TransactionShortList> Result = new List<TransactionShortList>();
            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                // A filter value outside the four cases leaves Result as the empty list.
                switch (TCF)
                {
                    case TransactionClientFilter.CustomerName:
                        // With invoice and loan fields held constant, Distinct collapses the rows
                        // to one per customer name and number pair.
                        Result = dc.PFFinances.Select(PF => new TransactionShortList
                        {
                            CustomerName = PF.CustomerName,
                            CustomerNumber = PF.CustomerNumber,
                            InvoiceNumber = "",
                            LoanApplicationID = 0
                        }).Distinct().OrderBy(x => x.CustomerName).ToList();
                        break;
                    case TransactionClientFilter.CustomerNumber:
                        Result = dc.PFFinances.Select(PF => new TransactionShortList
                        {
                            CustomerName = PF.CustomerName,
                            CustomerNumber = PF.CustomerNumber,
                            InvoiceNumber = "",
                            LoanApplicationID = 0
                        }).Distinct().OrderBy(x => x.CustomerNumber).ToList();
                        break;
                    case TransactionClientFilter.InvoiceNumber:
                        // No Distinct here: each finance record yields its own row, so a customer
                        // appears once per record.
                        Result = dc.PFFinances.Select(PF => new TransactionShortList
                        {
                            CustomerName = PF.CustomerName,
                            CustomerNumber = PF.CustomerNumber,
                            InvoiceNumber = PF.InvoiceNumber,
                            LoanApplicationID = 0
                        }).OrderBy(x => x.InvoiceNumber).ToList();
                        break;
                    case TransactionClientFilter.LoanApplicationID:
                        // Also one row per finance record, carrying every field, sorted
                        // numerically by application ID.
                        Result = dc.PFFinances.Select(PF => new TransactionShortList
                        {
                            CustomerName = PF.CustomerName,
                            CustomerNumber = PF.CustomerNumber,
                            InvoiceNumber = PF.InvoiceNumber,
                            LoanApplicationID = PF.LoanApplicationID,
                        }).OrderBy(x => x.LoanApplicationID).ToList();
                        break;
                }
            }
            return Result;
        }

        public static List<PFFinance> GetFinanceRecords(TransactionClientFilter TCF, string Value)
        {

            List<PFFinance> Result = new List<PFFinance>();
            MelvinixDataContext dc = new MelvinixDataContext();

            // Equality is exact in the query; an unmatched Value gives an empty list.
            switch (TCF)
            {
                case TransactionClientFilter.CustomerName:
                    Result = dc.PFFinances.Where(x => x.CustomerName == Value).Select(PF => PF).OrderBy(x => x.CustomerName).ToList();
                    break;
                case TransactionClientFilter.CustomerNumber:
                    Result = dc.PFFinances.Where(x => x.CustomerNumber == Value).Select(PF => PF).OrderBy(x => x.InvoiceNumber).ToList();
                    break;
                case TransactionClientFilter.InvoiceNumber:
                    Result = dc.PFFinances.Where(x => x.InvoiceNumber == Value).Select(PF => PF).OrderBy(x => x.InvoiceNumber).ToList();
                    break;
                case TransactionClientFilter.LoanApplicationID:
                    // Value must hold an integer here; text such as "ABC" fails Convert.ToInt32
                    // and the exception is not caught.
                    Result = dc.PFFinances.Where(x => x.LoanApplicationID == Convert.ToInt32(Value)).Select(PF => PF).OrderBy(x => x.LoanApplicationID).ToList();
                    break;
            }

            return Result;
        }

        public static bool ReleaseAsset(string CustNumber, int LoanAppID)
        {
            bool Result = false;
            PFFinance entity;
            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                try
                {
                    // Both loan ID and customer number must match; with no match entity is null,
                    // the next line throws, and the catch returns false.
                    entity = dc.PFFinances.Where(x => x.LoanApplicationID == LoanAppID && x.CustomerNumber == CustNumber).FirstOrDefault();
                    entity.AllowItemRelease = true;
                    // The flag is saved before the audit entry, so if logging throws the release
                    // is kept but the method still returns false.
                    dc.SubmitChanges();
                    // Post transaction
                    _loging.Log(DateTime.Now, melvinix.PubClass.PUserName, AuditTrail.FunctionType.Modify, AuditTrail.ActionType.FinanceReleaseAsset, LoanAppID.ToString(), AuditTrail.ObjectType.PFFinance, CustNumber, "", "", "Finance");
                    Result = true;
                }
                catch (Exception ex)
                {
                    Result = false;
                }
            }

            return Result;
        }

        public static bool CancelFinance(string CustNumber, int LoanAppID, string InvoiceNumber, string CancelReason)
        {
            bool Result = false;
            PFFinance entity;
            InvoiceHeader IVH;
            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                try
                {
                    // Both sides are trimmed, so padding around the invoice number in the table or
                    // argument does not block the match; a missing invoice throws on the next
                    // line.
                    IVH = dc.InvoiceHeaders.Where(x => x.InvoiceNumber.Trim() == InvoiceNumber.Trim()).FirstOrDefault();
                    // Amount owed net of deposit: an inclusive total of 1150 with a deposit of 150
                    // gives 1000, the figure reversed on both ledgers below.
                    double InvTotal = (double)IVH.Inclusive.Value - IVH.Deposit;
                    // Unlike the invoice lookup, this match uses the untrimmed invoice number
                    // alongside loan ID and customer number.
                    entity = dc.PFFinances.Where(x => x.LoanApplicationID == LoanAppID && x.CustomerNumber == CustNumber && x.InvoiceNumber == InvoiceNumber).FirstOrDefault();
                    entity.ContractCancelled = true;
                    entity.ContractCancelDate = System.DateTime.Now;
                    entity.ContractCancelReason = CancelReason;
                    // The cancellation is saved before any reversing journal is posted; a later
                    // failure leaves the contract cancelled while the catch returns false.
                    dc.SubmitChanges();
                    // Post transaction
                    _loging.Log(DateTime.Now, melvinix.PubClass.PUserName, AuditTrail.FunctionType.Modify, AuditTrail.ActionType.FinanceCancelContract, LoanAppID.ToString(), AuditTrail.ObjectType.PFFinance, CustNumber, "", "", "Finance");
                    // Result is set true before the reversals, and the catch sets it back to false
                    // if any posting throws.
                    Result = true;

                    // Reverse posting
                    PFConfig HbData = dc.PFConfigs.FirstOrDefault();
                    // Index 0 of each array drives the fee reversal: the fee percentage and the
                    // journal option.
                    double[] ProcPercentages = clsPFGeneral.GetProcessingPercentages();
                    bool[] ProcOptions = clsPFGeneral.GetProcessingFeeOptions();
                    // Reversals go out in a fixed order: the invoice, as minus the rounded net
                    // total on this PF customer account, then the processing fee if it applies,
                    // then the payment, as plus the net total on the customer's own account with
                    // the loan ID as reference. For a net of 1000 that is -1000 and +1000.
                    string PFAccount = HbData.PFCustomerAccount;

                    // Invoice
                    FinancialDLLinq.InsertCustJournalPosted(
                        PFAccount,
                        System.DateTime.Now,
                        "PFInvoice Cancelled",
                        InvoiceNumber,
                        Math.Round(InvTotal, 2) * -1,
                        InvoiceNumber + "/" + LoanAppID.ToString(),
                        "PFFinance",
                        0,
                        melvinix.PubClass.PUserName,
                        false);

                    // Proc fee journal
                    if (ProcOptions[0] && ProcPercentages[0] > 0)
                    {
                        // The fee is only reversed when the journal option is on, the percentage
                        // is above zero and the span's Days value from the application date to now
                        // is at most 10; a null ApplicationDate throws.
                        var date = General.DateTimeSpan.CompareDates(DateTime.Now, entity.ApplicationDate.Value);
                        if (date.Days <= 10)
                        {
                            // The reversal amount is the fee percentage of the full inclusive
                            // total, rounded to cents: 2% of 1150 gives 23, posted as a positive
                            // amount.
                            FinancialDLLinq.InsertCustJournalPosted(
                    PFAccount,
                    System.DateTime.Now,
                    ProcPercentages[0].ToString() + "% Processing Fee Cancelled",
                    InvoiceNumber,
                    Math.Round((double)IVH.Inclusive.Value * (ProcPercentages[0] / 100), 2),
                    InvoiceNumber + "/" + LoanAppID.ToString(),
                    "PFFinance",
                    0,
                    melvinix.PubClass.PUserName,
                    false);
                        }
                    }

                    // Payment
                    FinancialDLLinq.InsertCustJournalPosted(
                        CustNumber,
                        System.DateTime.Now,
                        "PFPayment Cancelled",
                        LoanAppID.ToString(),
                        Math.Round(InvTotal, 2),
                        InvoiceNumber,
                        "PFFinance",
                        0,
                        melvinix.PubClass.PUserName,
                        false);

                }
                catch (Exception ex)
                {
                    Result = false;
                }
            }

            return Result;
        }

        /// <summary>
        /// Adds a processing-fee line priced at the configured percentage of the current inclusive
        /// total, then recalculates the totals, the invoice journal and the payment due, in one
        /// transaction. False when any of it fails.
        /// </summary>
        public static bool InsertPFProcessingFeeInInvoice(string InvoiceNumber)
        {
            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                try
                {
                    double[] ProcPercentages = clsPFGeneral.GetProcessingPercentages();

                    // The fee stock item is created once, the first time any invoice gets a fee;
                    // later calls skip this block.
                    if (!dc.Inventories.Any(x => x.PartNumber == "PFProcFee"))
                    {
                        var inv = new InventoryDLLINQ.InventoryData();
                        inv.Active = true;
                        inv.Barcode = "PFProcFee";
                        inv.Description = "Processing Fee";
                        inv.InventoryCategory = "*";
                        inv.InventoryGroup = "*";
                        inv.InventoryType = "*";
                        inv.IsWholesale = false;
                        inv.ItemCode = "PFProcFee";
                        inv.LastReceivedCost = 1;
                        inv.Location = "";
                        inv.NotTally = false;
                        inv.OnHandQty = 0;
                        inv.Size = "";
                        inv.StandardCost = 1;
                        inv.UnitCost = 1;
                        inv.UnitPrice = 1;
                        inv.Units = 1;

                        InventoryDLLINQ.InsertInventoryLineCustom(inv);

                        // This update runs on dc before the transaction below begins, so a later
                        // failure does not undo it.
                        dc.ExecuteCommand("UPDATE Inventory set NonStockItem = 1 WHERE PartNumber = 'PFProcFee' ");

                        // The GENERAL warehouse row is matched trimmed and upper-cased, and added
                        // only when absent.
                        if (!dc.InventoryWarehouses.Any(x => x.PartNumber.Trim() == "PFProcFee" && x.WareHouse.ToUpper().Trim() == "GENERAL"))
                            InventoryDLLINQ.InsertInventoryWarehouseLineCustom(inv, "GENERAL");
                    }

                    // Add processing fee to invoice
                    dc.Connection.Open();
                    // The connection is opened explicitly so that every SubmitChanges below runs
                    // inside this one transaction, committed only at the end.
                    dc.Transaction = dc.Connection.BeginTransaction();
                    // IVH.Inclusive still holds the total before the fee line; a missing invoice
                    // gives null and the first property access on it throws.
                    InvoiceHeader IVH = dc.InvoiceHeaders.Where(x => x.InvoiceNumber == InvoiceNumber).FirstOrDefault();
                    var InvoiceLine = new InvoiceLine();
                    InvoiceLine.InvoiceNumber = InvoiceNumber;
                    InvoiceLine.PartNumber = "PFProcFee";
                    InvoiceLine.Description = "Processing Fee";
                    InvoiceLine.Quantity = 1;
                    // Tax rate is fixed at 15, not taken from the invoice or the config.
                    InvoiceLine.TAX = 15;
                    // Fee price is the configured percentage of the current inclusive total,
                    // rounded to cents: 2.5% of 1000 gives 25; the same value fills Total and
                    // PriceByUnit.
                    InvoiceLine.UnitPrice = Math.Round((double)IVH.Inclusive.Value * (ProcPercentages[0] / 100), 2);
                    InvoiceLine.Total = Math.Round((double)IVH.Inclusive.Value * (ProcPercentages[0] / 100), 2);
                    InvoiceLine.Discount = 0;
                    InvoiceLine.Discounted_Total = InvoiceLine.Total;
                    InvoiceLine.CostPrice = 1;
                    InvoiceLine.LastReceivedCost = 1;
                    InvoiceLine.Warehouse = IVH.Warehouse;

                    InvoiceLine.CreditQty = new decimal();
                    InvoiceLine.Serialnumber = "";
                    InvoiceLine.IntUnitPrice = 0;
                    InvoiceLine.IntTotal = 0;
                    InvoiceLine.IntDiscountedTotal = 0;
                    InvoiceLine.IsConsignment = false;
                    InvoiceLine.InvQty = 1;
                    InvoiceLine.ConsQty = 0;
                    InvoiceLine.Units = 1;
                    InvoiceLine.PriceByUnit = Math.Round((double)IVH.Inclusive.Value * (ProcPercentages[0] / 100), 2);
                    InvoiceLine.UnitQty = 1;
                    InvoiceLine.IsAlias = false;
                    InvoiceLine.Colour = "NA";
                    InvoiceLine.Size = "NA";
                    InvoiceLine.AliasItemcode = "NA";

                    dc.InvoiceLines.InsertOnSubmit(InvoiceLine);
                    dc.SubmitChanges();

                    // Update Invoice
                    List<InvoiceLine> ListInv = dc.InvoiceLines.Where(x => x.InvoiceNumber == InvoiceNumber).ToList();
                    // Totals are rebuilt from every line on the invoice, the new fee line
                    // included, since it was submitted above within the transaction.
                    double IncTotal = Math.Round(ListInv.Sum(x => x.Discounted_Total).Value, 2);
                    double Exc = 0;
                    foreach (var item in ListInv)
                    {
                        // Each taxed line is reduced to its exclusive amount by dividing by 1 plus
                        // TAX over 100; untaxed lines count in full.
                        Exc += item.TAX > 0 ? item.Discounted_Total.Value / ((item.TAX / 100) + 1) : item.Discounted_Total.Value;
                    }
                    // VAT is the inclusive total minus the rounded exclusive sum, while Exclusive
                    // itself is stored unrounded.
                    double VAT = IncTotal - Math.Round(Exc, 2);
                    IVH.Inclusive = (decimal)IncTotal;
                    IVH.Exclusive = (decimal)Exc;
                    IVH.VAT = (decimal)VAT;
                    dc.SubmitChanges();

                    //Update Journal
                    // Both the journal and payment lookups must find a row; otherwise the null
                    // throws and the transaction, fee line and totals included, is not committed.
                    MelvinixDataLib.Journal entityDC = dc.Journals.Where(x => x.Client == IVH.CustomerNumber && x.Reference == InvoiceNumber && x.JournalDesc == "Invoice" && x.RefInv == InvoiceNumber).FirstOrDefault();
                    // The invoice journal amount becomes the new inclusive total, cast from
                    // decimal to double.
                    entityDC.Amount = (double)IVH.Inclusive.Value;

                    //Update Payment
                    MelvinixDataLib.Payment entityPaym = dc.Payments.Where(x => x.InvoiceNumber == InvoiceNumber && x.CustomerNumber == IVH.CustomerNumber).FirstOrDefault();
                    // The payment due follows the same new total; both edits go out in one
                    // SubmitChanges before the commit.
                    entityPaym.AmountDue = (double)IVH.Inclusive.Value;
                    dc.SubmitChanges();
                    dc.Transaction.Commit();
                    return true;
                }
                catch (Exception je)
                {
                    return false;
                }
                finally
                {
                    // Runs on every path, including after return true, so the connection opened
                    // for the transaction is always closed.
                    dc.Connection.Close();
                }
            }
        }
    }
}
