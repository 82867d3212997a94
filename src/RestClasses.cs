/*
 * Defines the request and response messages exchanged with the lender, computes a loan quote
 * locally from amount, term and insurance, and stores finance applications and printable quote
 * data through a LINQ to SQL data context. A finance row is created by InsertPFFinanceRecord from
 * a request and response pair, and is later linked to a loan application ID by
 * UpdatePFFinanceRecord, which matches on the quote GUID stored at insert. Quote report rows keyed
 * by QuoteID are created by either InsertQuoteReportInfo overload, then completed by
 * UpdateQuoteReportInfoSignatures and UpdateQuoteReportInfoBankInfo, and read back into a
 * QuoteReport by GetQuoteReportData(int). The updates and the reader act on the first row with
 * that QuoteID, so the insert must run first. Every database method opens its own data context and
 * catches every exception, so a failure shows up only as a zero or false return.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace DordeVo
{
    /// <summary>
    /// Holds no state of its own: every type is nested and every method is static, so calls share
    /// nothing except the database.
    /// </summary>
    public class RestClasses
    {
        #region Rest Calls Abstract Classes
        /// <summary>
        /// Success is the first member and so has the value 0, which means a response created with
        /// new and never assigned reports Success.
        /// </summary>
        public enum CallStatusFlag
        {
            Success,
            Failure,
            Accepted
        }

        /// <summary>
        /// Every request type derives from this, so each message carries ApiKey alongside its own
        /// fields.
        /// </summary>
        public abstract class BaseRequest
        {
            public string ApiKey { get; set; }

        }

        /// <summary>
        /// Every response type derives from this; until assigned, ErrorId is 0, Message is null and
        /// CallStatusFlag is Success.
        /// </summary>
        public abstract class BaseResponse
        {
            public CallStatusFlag CallStatusFlag { get; set; }
            public string Message { get; set; }
            public int ErrorId { get; set; }
        }
        #endregion

        #region RestCall Request/Response Definitions
        //Quarario------------------------------------------------------------
        public class CalucateLoanRepaymentRequest : BaseRequest
        {
            public double InvoiceAmount { get; set; }
            public double Deposit { get; set; }
            public double LoanAmount { get; set; }
            /// <summary>
            /// GetQuoteReportData copies this value unchanged into the report, while
            /// InsertQuoteReportInfo(QuoteReport, ...) ignores the report's ContractDate.
            /// </summary>
            public DateTime ContractDate { get; set; }
            /// <summary>
            /// The report keeps only the date part of this value for the first deduction, but the
            /// final deduction date is computed from the full value, time included.
            /// </summary>
            public DateTime DateOfFirstDeduction { get; set; }
            public bool IsPersonSequestrated { get; set; }
            public bool IsPersonUnderAdministration { get; set; }
            public bool IsPersonUnderDebtReview { get; set; }
            /// <summary>
            /// InsertPFFinanceRecord reads all five amounts from this object, so it must be
            /// non-null there; a null makes that method return 0 with nothing saved.
            /// </summary>
            public PersonFinancials PersonFinancials { get; set; }
            /// <summary>
            /// GetQuoteReportData(request, response) dereferences Person and PhysicalAddress
            /// without checks, so both must be set before that call.
            /// </summary>
            public Person Person { get; set; }
            public Address PhysicalAddress { get; set; }
            /// <summary>
            /// Stays an int number of months; the report derives the final deduction date as Terms
            /// minus one months after the first deduction.
            /// </summary>
            public int Terms { get; set; }
            public double Insurance { get; set; }
            public bool QuoteOnly { get; set; }
        }

        /// <summary>
        /// CalculateLoanFinancials fills every field of this response except InvoiceLevyPerc, which
        /// stays 0.
        /// </summary>
        public class CalucateLoanRepaymentResponse : BaseResponse
        {
            public double AmountRepayable { get; set; }
            public double Fees { get; set; }
            public double InitiationFee { get; set; }
            public double Insurance { get; set; }
            public double InterestRate { get; set; }
            public double LoanAmount { get; set; }
            public double MonthlyDeduction { get; set; }
            /// <summary>
            /// InsertPFFinanceRecord parses this with new Guid, so it must be a valid GUID string;
            /// anything else makes the insert return 0.
            /// </summary>
            public string QuoteGuid { get; set; }
            public double ServiceFee { get; set; }
            public int Terms { get; set; }
            public double TotalInterest { get; set; }
            public double MonthlyInterest { get; set; }
            public double InvoiceLevyPerc { get; set; }
        }

        public class RequestQuoteApprovalRequest : BaseRequest
        {
            public string QuoteGuid { get; set; }
        }

        public class QuoteApprovalResponse : BaseResponse
        {
            /// <summary>
            /// Nullable, so a response can report approved, rejected, or neither when the value is
            /// absent.
            /// </summary>
            public bool? QuoteApproved { get; set; }
            public string QuoteGuid { get; set; }
            public string RejectReason { get; set; }
            public string Status { get; set; }
        }


        public class CreateLoanApplicationRequest : BaseRequest
        {
            public Person Person { get; set; }
            public Address PhysicalAddress { get; set; }
            /// <summary>
            /// A list, so one application can cover several items, each with its own type, serial
            /// details and price.
            /// </summary>
            public List<AssetDetail> AssetDetail { get; set; }
            public BankAccount BankAccount { get; set; }
            public string QuoteGuid { get; set; }
        }

        public class CreateLoanApplicationResponse : BaseResponse
        {
            /// <summary>
            /// UpdatePFFinanceRecord writes an ID of this kind onto the PFFinance row whose
            /// QuoteGUID matches, replacing the 0 written at insert.
            /// </summary>
            public int LoanApplicationId { get; set; }
        }

        public class ApproveLoanApplicationRequest : BaseRequest
        {
            public int LoanApplicationId { get; set; }
        }


        public class ApproveLoanApplicationResponse : BaseResponse
        {
            /// <summary>
            /// Typed as the LoanStatus enum, so the received value must map onto one of its
            /// numbered members.
            /// </summary>
            public LoanStatus LoanStatus { get; set; }

            public string PrommisoryID { get; set; }
        }

        //DebiCheck
        public class ApproveDebiCheckLoanApplicationRequest : BaseRequest
        {
            public int LoanApplicationId { get; set; }
            public string allow_any_cell_no { get; set; }
            public string mode { get; set; }
            public string status { get; set; }
        }


        public class ApproveDebiCheckLoanApplicationResponse : BaseResponse
        {
            public LoanStatus LoanStatus { get; set; }
            /// <summary>
            /// An array, so several messages can come back with one response; it may be null when
            /// none are sent.
            /// </summary>
            public string[] InteconMessage { get; set; }

            public string PrommisoryID { get; set; }
        }




        public class RequestLoanStatus : BaseRequest
        {
            public int LoanApplicationId { get; set; }
        }

        public class RequestLoanStatusResponse : BaseResponse
        {
            public LoanStatus CurrentLoanStatus { get; set; }
        }

        public class RequestLoanDetails : BaseRequest
        {
            public int LoanApplicationId { get; set; }
        }

        public class RequestLoanDetailsResponse : BaseResponse
        {
            public string AccountNumber { get; set; }
            public string AccountType { get; set; }
            /// <summary>
            /// These amounts are decimal, whereas the quote messages carry amounts as double.
            /// </summary>
            public decimal Amount { get; set; }
            public decimal AmountRepayable { get; set; }
            public int AmountTerms { get; set; }
            public string Bank { get; set; }
            public string BranchCode { get; set; }
            public string CellPhone { get; set; }
            public DateTime FirstInstallmentDate { get; set; }
            public string FirstName { get; set; }
            public string IdNumber { get; set; }
            public string LastName { get; set; }
            public int LoanApplicationId { get; set; }
            public string LoanNumber { get; set; }
            public string LoanStatus { get; set; }
        }


        #endregion

        #region Helper/Misc classes
        public class Address
        {
            public string Addressline1 { get; set; }
            public string Addressline2 { get; set; }
            public string PostalCode { get; set; }
            public string Suburb { get; set; }
            public string Town { get; set; }
        }

        public class Person
        {
            public string Cellphone { get; set; }
            public string Email { get; set; }
            public string FullName { get; set; }
            public string IdNumber { get; set; }
            public string LastName { get; set; }
            public string Title { get; set; }
            public string Gender { get; set; }
        }

        public class PersonFinancials
        {
            /// <summary>
            /// Stored as decimal here but cast to double by InsertPFFinanceRecord, so values beyond
            /// double precision lose their low digits in the database.
            /// </summary>
            public decimal MonthlyGrossIncome { get; set; }
            public decimal Expenses { get; set; }
            public decimal CreditRepayments { get; set; }
            public decimal MaintenanceDependents { get; set; }
            public decimal DiscretionaryIncome { get; set; }
        }

        public class BankAccount
        {
            public string AccountHolderName { get; set; }
            public string AccountNumber { get; set; }
            public string BranchCode { get; set; }
            public AccountType AccountType { get; set; }
            public Bank Bank { get; set; }
        }

        public class AssetDetail
        {
            public AssetType AssetType { get; set; }
            public string AssetDescription { get; set; }
            public string AssetSerialNumber { get; set; }
            public bool IsSerialItem { get; set; }
            /// <summary>
            /// A float, so prices carry about seven significant digits; amounts in the millions
            /// lose cents.
            /// </summary>
            public float SellingPrice { get; set; }
        }

        /// <summary>
        /// The explicit numbers fix each member's value; default(AccountType) is 0, which matches
        /// no member.
        /// </summary>
        public enum AccountType
        {
            Savings = 1,
            Current = 2,
        }

        /// <summary>
        /// Numbering starts at 2, so default(Bank) is 0 and names no member; reordering the lines
        /// does not change any value.
        /// </summary>
        public enum Bank
        {
            BankOfAthens = 2,
            BidvestBank = 3,
            InvestecBank = 4,
            PostBank = 5,
            StandardBank = 6,
            Nedbank = 7,
            FirstNationalBank = 8,
            CapitecBank = 9,
            AbsaBank = 10
        }

        /// <summary>
        /// Numbered from 1, so an unassigned AssetType holds 0, which matches no member.
        /// </summary>
        public enum AssetType
        {
            Firearm = 1,
            Optics = 2,
            Other = 3
        }

        /// <summary>
        /// No explicit numbers, so the members take 0 to 4 in declaration order and inserting a
        /// member shifts every later value.
        /// </summary>
        public enum DocumentType
        {
            IdDocument,
            ProofOfAddress,
            SignedContract,
            SignedQuote,
            Invoice
        }

        /// <summary>
        /// Only the first member is numbered; the rest follow in order, so Approved is 2, Released
        /// is 12, and reordering or inserting members changes their numbers.
        /// </summary>
        public enum LoanStatus
        {
            PreApproval = 1,
            Approved,
            AssetEvaluation,
            Completed,
            WaitingFunds,
            Active,
            Declined,
            WaitingFeedback,
            RequestedCancellation,
            Canceled,
            RequestedRelease,
            Released,
            /// <summary>
            /// Pending is 13 and Suspended is 14 by position after Released.
            /// </summary>
            Pending, //Debicheck
            Suspended //Debicheck
        }



        #endregion


        /// <summary>
        /// Both GetQuoteReportData overloads produce this; only the database overload sets the
        /// signature images and the bank and town fields.
        /// </summary>
        public class QuoteReport
        {
            public string Title { get; set; }
            public string FullName { get; set; }
            public string Address { get; set; }
            public string IdNumber { get; set; }
            public string Cellphone { get; set; }
            public string Email { get; set; }
            public double LoanAmount { get; set; }
            public double MonthlyInterestRate { get; set; }
            public double MonthlyInstalment { get; set; }
            public double LifeInsurance { get; set; }
            public decimal InitiationFee { get; set; }
            public double ServiceFee { get; set; }
            public double AmountRepayable { get; set; }
            public int Terms { get; set; }
            public DateTime ContractDate { get; set; }
            public DateTime DateOfFirstDeduction { get; set; }
            public DateTime DateOfFinalDeduction { get; set; }
            /// <summary>
            /// Image objects rather than bytes; UpdateQuoteReportInfoSignatures turns them into
            /// JPEG bytes for storage and GetQuoteReportData(int) decodes them back.
            /// </summary>
            public Image RepSignature { get; set; }
            public Image ClientSignature { get; set; }
            public string Gender { get; set; }
            public string Bank { get; set; }
            public string AccountHolderName { get; set; }
            public string AccountNumber { get; set; }
            public string Town { get; set; }

        }

        /// <summary>
        /// Plain data holder combining client contact details, branch, instalment, term and both
        /// signature images.
        /// </summary>
        public class QuaraRioInfoLetter
        {
            public string ClientName { get; set; }
            public string ClientID { get; set; }
            public string WMBranch { get; set; }
            public double Instalment { get; set; }
            public int Term { get; set; }
            public string ContactNumber { get; set; }
            public string Email { get; set; }
            public Image CustomerSignature { get; set; }
            public Image RepSignature { get; set; }
        }

        public static QuoteReport GetQuoteReportData(CalucateLoanRepaymentRequest CLRR, CalucateLoanRepaymentResponse Resp)
        {
            // Builds the report straight from the request and response without touching the
            // database; bank, town and signature fields stay null.
            QuoteReport QR = new QuoteReport();
            QR.Title = CLRR.Person.Title;
            QR.Gender = CLRR.Person.Gender;
            QR.FullName = CLRR.Person.FullName;
            // Joins Addressline1, Suburb, Town and PostalCode with CRLF, one per line; a null part
            // becomes an empty line because string concatenation treats null as empty.
            QR.Address = CLRR.PhysicalAddress.Addressline1 + "\r\n" + CLRR.PhysicalAddress.Suburb + "\r\n" + CLRR.PhysicalAddress.Town + "\r\n" + CLRR.PhysicalAddress.PostalCode;
            QR.IdNumber = CLRR.Person.IdNumber;
            QR.Cellphone = CLRR.Person.Cellphone;
            QR.Email = CLRR.Person.Email;
            // Math.Round on a double defaults to rounding halves to even, so 0.125 becomes 0.12,
            // not 0.13.
            QR.LoanAmount = Math.Round(Resp.LoanAmount, 2);
            // InterestRate is the yearly percentage, so 23.4 gives a monthly rate of 1.95.
            QR.MonthlyInterestRate = Math.Round(Resp.InterestRate / 12, 2);
            QR.MonthlyInstalment = Math.Round(Resp.MonthlyDeduction, 2);
            QR.LifeInsurance = Math.Round(Resp.Insurance, 2);
            // The fee is converted to decimal before rounding because the report's InitiationFee
            // is decimal.
            QR.InitiationFee = Math.Round(Convert.ToDecimal(Resp.Fees), 2);
            // Turns the response's total service fee into a per-term amount, for example 360 over
            // 6 terms gives 60; Terms must be non-zero for a finite result.
            QR.ServiceFee = Math.Round((Resp.ServiceFee / Resp.Terms), 2);
            QR.AmountRepayable = Math.Round(Resp.AmountRepayable, 2);
            QR.Terms = Resp.Terms;
            QR.ContractDate = CLRR.ContractDate;
            QR.DateOfFirstDeduction = CLRR.DateOfFirstDeduction.Date;
            // The final deduction falls Terms minus one months after the first, so 6 terms
            // starting on the 15th end on the 15th five months later.
            QR.DateOfFinalDeduction = CLRR.DateOfFirstDeduction.AddMonths(Resp.Terms - 1);
            return QR;
        }

        public static QuoteReport GetQuoteReportData(int QuoteID)
        {
            // If no row matches, this empty report is returned with null strings, zero amounts and
            // DateTime.MinValue dates.
            QuoteReport QR = new QuoteReport();
            using (var MelvinixData = new MelvinixDataLib.MelvinixDataContext())
            {
                // Takes the first row with this QuoteID; if several exist, which one comes first
                // is not fixed by any ordering here.
                var PFQuoteReportInfo = MelvinixData.PFQuoteReportInfos.Where(x => x.QuoteID == QuoteID).FirstOrDefault();
                if (PFQuoteReportInfo != null)
                {
                    // Blank 16 by 16 bitmaps stand in the report when a signature column is null,
                    // so the report never receives a null image.
                    Image sig = new Bitmap(16, 16, PixelFormat.Format32bppArgb);
                    Image rep = new Bitmap(16, 16, PixelFormat.Format32bppArgb);

                    if (PFQuoteReportInfo.ClientSignature != null)
                    {
                        // Decodes the stored bytes, which UpdateQuoteReportInfoSignatures wrote as
                        // JPEG; corrupt bytes make Image.FromStream throw, and nothing here
                        // catches it.
                        sig = Image.FromStream(new System.IO.MemoryStream(PFQuoteReportInfo.ClientSignature.ToArray()));
                    }

                    if (PFQuoteReportInfo.RepSignature != null)
                    {
                        rep = Image.FromStream(new System.IO.MemoryStream(PFQuoteReportInfo.RepSignature.ToArray()));
                    }

                    QR.Title = PFQuoteReportInfo.Title;
                    QR.Gender = PFQuoteReportInfo.Gender;
                    QR.FullName = PFQuoteReportInfo.FullName;
                    QR.Address = PFQuoteReportInfo.Address;
                    QR.IdNumber = PFQuoteReportInfo.IdNumber;
                    QR.Cellphone = PFQuoteReportInfo.Cellphone;
                    QR.Email = PFQuoteReportInfo.Email;
                    QR.LoanAmount = PFQuoteReportInfo.LoanAmount;
                    QR.MonthlyInterestRate = PFQuoteReportInfo.MonthlyInterestRate;
                    QR.MonthlyInstalment = PFQuoteReportInfo.MonthlyInstalment;
                    QR.LifeInsurance = PFQuoteReportInfo.LifeInsurance;
                    // The column is a double while the report field is decimal, hence the
                    // conversion.
                    QR.InitiationFee = Convert.ToDecimal(PFQuoteReportInfo.InitiationFee);
                    QR.ServiceFee = PFQuoteReportInfo.ServiceFee;
                    QR.AmountRepayable = PFQuoteReportInfo.AmountRepayable;
                    QR.Terms = PFQuoteReportInfo.Terms;
                    QR.ContractDate = PFQuoteReportInfo.ContractDate;
                    QR.DateOfFirstDeduction = PFQuoteReportInfo.DateOfFirstDeduction;
                    QR.DateOfFinalDeduction = PFQuoteReportInfo.DateOfFinalDeduction;
                    QR.ClientSignature = sig;
                    QR.RepSignature = rep;
                    QR.AccountHolderName = PFQuoteReportInfo.AccountHolderName;
                    QR.AccountNumber = PFQuoteReportInfo.AccountNumber;
                    QR.Bank = PFQuoteReportInfo.Bank;
                    QR.Town = PFQuoteReportInfo.Town;

                }
                // Returned inside the using block, so the context is disposed only after the
                // report has been filled.
                return QR;
            }
        }

        public static int InsertPFFinanceRecord(CalucateLoanRepaymentRequest CLRR, CalucateLoanRepaymentResponse Resp, MelvinixDataLib.InvoiceHeader IVH)
        {
            // Stays 0 unless the insert succeeds and hands back the row's ID, so 0 means nothing
            // was saved.
            int rValue = 0;
            try
            {
                using (var MelvinixData = new MelvinixDataLib.MelvinixDataContext())
                {
                    MelvinixDataLib.PFFinance PFF = new MelvinixDataLib.PFFinance();

                    PFF.CustomerNumber = IVH.CustomerNumber;
                    PFF.CustomerName = IVH.CustomerName;
                    PFF.InvoiceNumber = IVH.InvoiceNumber;
                    PFF.ApplicationDate = DateTime.Now;
                    // Parsing the quote GUID happens before any insert, so a bad GUID throws here, is
                    // caught, and leaves the table unchanged.
                    PFF.QuoteGUID = new Guid(Resp.QuoteGuid);
                    // Every new record starts unaccepted, unapproved, with no loan application, no
                    // uploads and no settlement or cancellation, and the later update methods change
                    // these columns.
                    PFF.QuoteAccepted = false;
                    PFF.QuoteApproved = false;
                    PFF.QuoteRejectReason = "NA";
                    PFF.QuoteStatus = "WaitingAcceptance";
                    PFF.LoanApplicationID = 0;
                    PFF.LoanAmount = Math.Round(Resp.LoanAmount, 2);
                    // The paid flag is derived from the invoice deposit, so a zero deposit records
                    // false with an amount of 0.
                    PFF.DepositoPaid = IVH.Deposit > 0;
                    PFF.DepositoAmount = IVH.Deposit;
                    PFF.DepositoReceiptNumber = IVH.CustomerNumber;
                    PFF.LoanTerms = Resp.Terms;
                    PFF.LoanFirstDate = CLRR.DateOfFirstDeduction;
                    PFF.Installment = Resp.MonthlyDeduction;
                    // Both the finance amount and the initial settlement amount are the rounded total
                    // repayable from the response.
                    PFF.PFAmount = Math.Round(Resp.AmountRepayable, 2);
                    PFF.PFAmountPaid = false;
                    PFF.PFDatePaid = DateTime.Now;
                    PFF.IDDocUploaded = false;
                    PFF.IDDocFileGUID = Guid.Empty;
                    PFF.ProofOfAddressUploaded = false;
                    PFF.ProofOfAddressFileGUID = Guid.Empty;
                    PFF.SignedQuoteUploaded = false;
                    PFF.QuoteFileGUID = Guid.Empty;
                    PFF.SignedContractUploaded = false;
                    PFF.ContractFileGUID = Guid.Empty;
                    PFF.SettlementRequested = false;
                    PFF.SettlementAmount = Math.Round(Resp.AmountRepayable, 2);
                    PFF.SettlementDate = DateTime.Now;
                    PFF.SettlementPaidByCust = false;
                    PFF.SettlementPaidToFin = false;
                    PFF.LoanPaidInFullConfirmed = false;
                    PFF.AllowItemRelease = false;
                    PFF.ItemsReleased = false;
                    PFF.ReleasedDate = DateTime.Now;
                    PFF.ContractCancelled = false;
                    PFF.ContractCancelDate = DateTime.Now;
                    PFF.ContractCancelReason = "";
                    PFF.ContractCancelPenalty = false;
                    PFF.ContractCancelPenaltyAmount = 0;
                    PFF.InvoiceUploaded = false;
                    PFF.LoanAppStatus = "PreApproval";
                    // The five income and expense figures are cast from decimal to double for storage.
                    PFF.MonthlyGrossIncome = (double)CLRR.PersonFinancials.MonthlyGrossIncome;
                    PFF.Expenses = (double)CLRR.PersonFinancials.Expenses;
                    PFF.CreditRepayments = (double)CLRR.PersonFinancials.CreditRepayments;
                    PFF.MaintenanceDependents = (double)CLRR.PersonFinancials.MaintenanceDependents;
                    PFF.DiscretionaryIncome = (double)CLRR.PersonFinancials.DiscretionaryIncome;
                    PFF.PayslipReceived = false;
                    PFF.BankStatementReceived = false;

                    MelvinixData.PFFinances.InsertOnSubmit(PFF);
                    // SubmitChanges sends the insert; until it runs, nothing reaches the database.
                    MelvinixData.SubmitChanges();

                    // SubmitChanges has read this row's own identity back into PFF.ID.
                    rValue = PFF.ID;
                }
            }
            catch (Exception ex)
            {

            }
            return rValue;
        }

        public static bool UpdatePFFinanceRecord(Guid QuoteGuid, int LoanApplicationID)
        {
            try
            {
                using (var MelvinixData = new MelvinixDataLib.MelvinixDataContext())
                {
                    // ExecuteCommand turns {0} and {1} into SQL parameters; if no row has this
                    // QuoteGUID the command changes nothing and raises no error.
                    MelvinixData.ExecuteCommand("UPDATE PFFinance set LoanApplicationID = {0} WHERE QuoteGUID = {1}", LoanApplicationID, QuoteGuid);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static bool InsertQuoteReportInfo(QuoteReport QR, int QuoteID, string LoanNumber)
        {
            try
            {
                // The using block disposes the context even when an exception is caught below.
                using (MelvinixDataLib.MelvinixDataContext MelvinixData = new MelvinixDataLib.MelvinixDataContext())
                {
                    MelvinixDataLib.PFQuoteReportInfo _PFQuoteReportInfo = new MelvinixDataLib.PFQuoteReportInfo();
                    // This QuoteID is the key the reader and both update methods search by, so it
                    // must match what they are later given.
                    _PFQuoteReportInfo.QuoteID = QuoteID;
                    _PFQuoteReportInfo.LoanAmount = QR.LoanAmount;
                    _PFQuoteReportInfo.MonthlyInterestRate = QR.MonthlyInterestRate;
                    _PFQuoteReportInfo.MonthlyInstalment = QR.MonthlyInstalment;
                    _PFQuoteReportInfo.LifeInsurance = QR.LifeInsurance;
                    _PFQuoteReportInfo.InitiationFee = (double)QR.InitiationFee;
                    _PFQuoteReportInfo.ServiceFee = QR.ServiceFee;
                    _PFQuoteReportInfo.AmountRepayable = QR.AmountRepayable;
                    _PFQuoteReportInfo.Terms = QR.Terms;
                    _PFQuoteReportInfo.ContractDate = DateTime.Now;
                    _PFQuoteReportInfo.DateOfFirstDeduction = QR.DateOfFirstDeduction;
                    _PFQuoteReportInfo.DateOfFinalDeduction = QR.DateOfFinalDeduction;
                    _PFQuoteReportInfo.Title = QR.Title;
                    _PFQuoteReportInfo.Gender = QR.Gender;
                    _PFQuoteReportInfo.FullName = QR.FullName;
                    _PFQuoteReportInfo.Address = QR.Address;
                    _PFQuoteReportInfo.IdNumber = QR.IdNumber;
                    _PFQuoteReportInfo.Cellphone = QR.Cellphone;
                    _PFQuoteReportInfo.Email = QR.Email;
                    _PFQuoteReportInfo.LoanNumber = LoanNumber;
                    // Bank, account and town start as "NA" and are replaced by
                    // UpdateQuoteReportInfoBankInfo.
                    _PFQuoteReportInfo.AccountHolderName = "NA";
                    _PFQuoteReportInfo.AccountNumber = "NA";
                    _PFQuoteReportInfo.Bank = "NA";
                    _PFQuoteReportInfo.Town = "NA";

                    // Signature columns are not set here, so until UpdateQuoteReportInfoSignatures
                    // runs the reader returns blank bitmaps.
                    MelvinixData.PFQuoteReportInfos.InsertOnSubmit(_PFQuoteReportInfo);
                    MelvinixData.SubmitChanges();
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static bool InsertQuoteReportInfo(MelvinixDataLib.PFFinance PF, int QuoteID, string LoanNumber, string CustomerNumber)
        {
            try
            {
                using (MelvinixDataLib.MelvinixDataContext MelvinixData = new MelvinixDataLib.MelvinixDataContext())
                {
                    // The customer is looked up by number; if none is found Cust is null, reading
                    // its fields throws, no row is inserted and false is returned.
                    var Cust = MelvinixData.Customers.Where(x => x.CustomerNumber == CustomerNumber).FirstOrDefault();

                    MelvinixDataLib.PFQuoteReportInfo _PFQuoteReportInfo = new MelvinixDataLib.PFQuoteReportInfo();
                    _PFQuoteReportInfo.QuoteID = QuoteID;
                    _PFQuoteReportInfo.LoanAmount = PF.LoanAmount;
                    // Rate, insurance and fee columns receive fixed constants here rather than
                    // values taken from PF.
                    _PFQuoteReportInfo.MonthlyInterestRate = 1.95;
                    _PFQuoteReportInfo.MonthlyInstalment = PF.Installment;
                    _PFQuoteReportInfo.LifeInsurance = 0;
                    _PFQuoteReportInfo.InitiationFee = 0;
                    _PFQuoteReportInfo.ServiceFee = 69;
                    _PFQuoteReportInfo.AmountRepayable = PF.PFAmount;
                    _PFQuoteReportInfo.Terms = PF.LoanTerms;
                    // Casting these nullable dates throws when PF has no value, which also ends
                    // the method without inserting.
                    _PFQuoteReportInfo.ContractDate = (DateTime)PF.ApplicationDate;
                    _PFQuoteReportInfo.DateOfFirstDeduction = (DateTime)PF.LoanFirstDate;
                    // As in the request overload, 6 terms from the 15th give a final deduction on
                    // the 15th five months later.
                    _PFQuoteReportInfo.DateOfFinalDeduction = _PFQuoteReportInfo.DateOfFirstDeduction.AddMonths(_PFQuoteReportInfo.Terms - 1);
                    _PFQuoteReportInfo.Title = "Mr";
                    _PFQuoteReportInfo.Gender = "M";
                    // Joins CustomerName then CustomertFirstName with a single space, and the
                    // address lines with CRLF as in the request overload.
                    _PFQuoteReportInfo.FullName = Cust.CustomerName + " " + Cust.CustomertFirstName;
                    _PFQuoteReportInfo.Address = Cust.Address1 + "\r\n" + Cust.Address2 + "\r\n" + Cust.Address3 + "\r\n" + Cust.AddressCode;
                    _PFQuoteReportInfo.IdNumber = Cust.IdCoNo;
                    _PFQuoteReportInfo.Cellphone = Cust.TelCellNumber;
                    _PFQuoteReportInfo.Email = Cust.EmailAddress;
                    _PFQuoteReportInfo.LoanNumber = LoanNumber;
                    _PFQuoteReportInfo.AccountHolderName = Cust.AccountHolder;
                    _PFQuoteReportInfo.AccountNumber = Cust.BankAccountNumber;
                    _PFQuoteReportInfo.Bank = Cust.Bank;
                    _PFQuoteReportInfo.Town = "NA";

                    MelvinixData.PFQuoteReportInfos.InsertOnSubmit(_PFQuoteReportInfo);
                    MelvinixData.SubmitChanges();
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static bool UpdateQuoteReportInfoSignatures(int QuoteID, Image CustSignature, Image RepSignature)
        {
            try
            {
                using (MelvinixDataLib.MelvinixDataContext MelvinixData = new MelvinixDataLib.MelvinixDataContext())
                {
                    byte[] Customer, Rep;
                    using (MemoryStream stream1 = new MemoryStream())
                    {
                        // Both images are encoded as JPEG before the row is looked up; a null
                        // image throws here and nothing is stored.
                        CustSignature.Save(stream1, ImageFormat.Jpeg);
                        Customer = stream1.ToArray();
                    }
                    using (MemoryStream stream = new MemoryStream())
                    {
                        RepSignature.Save(stream, ImageFormat.Jpeg);
                        Rep = stream.ToArray();
                    }

                    // If no row has this QuoteID the result is null, the next line throws, and the
                    // exception is caught with nothing changed.
                    MelvinixDataLib.PFQuoteReportInfo PFQuoteReportInfo = MelvinixData.PFQuoteReportInfos.Where(x => x.QuoteID == QuoteID).FirstOrDefault();
                    PFQuoteReportInfo.ClientSignature = Customer;
                    PFQuoteReportInfo.RepSignature = Rep;

                    // The context tracks the fetched row, so assigning its columns and calling
                    // SubmitChanges is enough to update it.
                    MelvinixData.SubmitChanges();
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static bool UpdateQuoteReportInfoBankInfo(int QuoteID, string Bank, string AccountHolderName, string AccountNumber, string Town)
        {
            try
            {
                using (MelvinixDataLib.MelvinixDataContext MelvinixData = new MelvinixDataLib.MelvinixDataContext())
                {
                    // Only the first row with this QuoteID is updated; a missing row ends in a
                    // caught exception and no change.
                    MelvinixDataLib.PFQuoteReportInfo PFQuoteReportInfo = MelvinixData.PFQuoteReportInfos.Where(x => x.QuoteID == QuoteID).FirstOrDefault();
                    PFQuoteReportInfo.AccountHolderName = AccountHolderName;
                    PFQuoteReportInfo.AccountNumber = AccountNumber;
                    PFQuoteReportInfo.Bank = Bank;
                    PFQuoteReportInfo.Town = Town;
                    MelvinixData.SubmitChanges();
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }


        /// <summary>
        /// Returns the smaller of InitiationFee times Capital and MaxFee.
        /// </summary>
        public static double CalculateFees(double Capital, double InitiationFee, double MaxFee)
        {
            double Fee = 0;
            // For Capital 5000, InitiationFee 0.12 and MaxFee 500 the product is 600, which
            // exceeds 500, so 500 is returned; a product equal to MaxFee takes the else branch
            // with the same value.
            if (InitiationFee * Capital > MaxFee)
            {
                Fee = MaxFee;
            }
            else
            {
                Fee = InitiationFee * Capital;
            }
            return Fee;
        }

        /// <summary>
        /// Holds one customer's figures side by side for 3, 6 and 12 month terms, each term having
        /// its own interest, fees, cost, repayable and instalment fields.
        /// </summary>
        public class AllTermsQuote
        {
            public string Title { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string IdNumber { get; set; }
            public string Cellphone { get; set; }
            public string Email { get; set; }

            public double InvoiceAmount { get; set; }
            public double Deposit { get; set; }
            public double ProcessingFee { get; set; }
            public double LoanAmount { get; set; }
            public double Insurance { get; set; }
            public double InterestRate { get; set; }
            //3 months
            public int Terms3 { get; set; }
            public double Interest3 { get; set; }
            public double TotalFees3 { get; set; }
            public double TotalCost3 { get; set; }
            public double AmountRepayable3 { get; set; }
            public double MonthlyInstalment3 { get; set; }
            //6 months
            public int Terms6 { get; set; }
            public double Interest6 { get; set; }
            public double TotalFees6 { get; set; }
            public double TotalCost6 { get; set; }
            public double AmountRepayable6 { get; set; }
            public double MonthlyInstalment6 { get; set; }
            //12 months
            public int Terms12 { get; set; }
            public double Interest12 { get; set; }
            public double TotalFees12 { get; set; }
            public double TotalCost12 { get; set; }
            public double AmountRepayable12 { get; set; }
            public double MonthlyInstalment12 { get; set; }




        }

        /// <summary>
        /// Calculates the Interest paid during the period [startPeriod..endPeriod] of a loan
        /// of 'numberOfPayments' equal payments of 'payment' each and with a present value of 
        /// 'presentValue'. A payment occurs at the end/beginning of each period depending if type
        /// equals 0/1.
        /// See help on function PMT for more details about 'payment' and 'type'.
        /// </summary>
        /// <param name="rate"></param>
        /// <param name="numberOfPayments"></param>
        /// <param name="presentValue"></param>
        /// <param name="startPeriod"></param>
        /// <param name="endPeriod"></param>
        /// <param name="type">0=end of period, 1=beginning of period</param>
        /// <returns></returns>
        public static double? CalculateInterestPaid(double rate, int numberOfPayments, double presentValue, int startPeriod, int endPeriod, int type)
        {
            // Test for impossible input
            if (startPeriod < 1 || endPeriod < startPeriod || rate <= 0 || endPeriod > numberOfPayments ||
                numberOfPayments <= 0 || presentValue <= 0 || (type != 0 && type != 1))
                return null;

            // Determine payment
            double payment = GetRmz(rate, numberOfPayments, presentValue, 0, type);

            // Initialize Interest
            double interest = 0;

            // It is easier to compute the negative of the sum.  At the end, we will take
            // 0 - interest to get it right
            int start = startPeriod, end = endPeriod;
            // Period 1 is handled outside the loop: for end-of-period payments the opening balance
            // is the first term's contribution, and for start-of-period payments period 1 accrues
            // nothing because the first payment is made at once.
            if (start == 1)
            {
                // Seeds the running sum with the negative of the opening balance, since the loop
                // adds negated balances.
                if (type <= 0)
                    interest = -presentValue;
                start++;
            }

            // For end-of-period payments each step adds the negated balance left after per minus
            // one payments, so the sum is the negative of all balances on which interest accrues.
            for (int per = start; per <= end; per++)
                if (type > 0) // when payments are due at the start of the period, the interest due is decreased by the payment
                    interest += GetZw(rate, per - 2, payment, presentValue, 1) - payment;
                else // when payments are due at the end of the period
                    interest += GetZw(rate, per - 1, payment, presentValue, 0);
            // Multiplying the summed balances by the rate gives the interest; for rate 0.1, 2
            // payments and 100 the payment is about 57.619, balances are 100 and 52.381, and the
            // result is about -15.238.
            interest *= rate;

            // The result is negative for a positive loan, which is why CalculateLoanFinancials
            // multiplies it by -1.
            return interest;
        }

        /// <summary>
        /// Returns the future value after fZzr periods, negated, which CalculateInterestPaid uses
        /// as the negated remaining balance after that many payments.
        /// </summary>
        private static double GetZw(double fZins, double fZzr, double fRmz, double fBw, int nF)
        {
            /**********************************************************************
            **      Present value   is Bw = Barwert
            **      Period number   is Zzr = Zahlungszeitraum
            **      Payment         is Rmz = regelmäßige Zahlung
            **      Interest rate   is Zins
            **      nF is 0 or 1 (Due)
            **********************************************************************/

            double fZw;

            // A zero rate skips the power formula, whose division by fZins would otherwise fail,
            // and just adds fZzr payments to the present value.
            if (fZins == 0.0)
                fZw = fBw + (fRmz * fZzr);
            else
            {
                // When nF is positive each payment earns one extra period of interest, so the
                // payment term is scaled by one plus the rate.
                double fRmzhf = 1.0 + (nF > 0 ? fZins : 0);
                double fHoch = Math.Pow(1.0 + fZins, fZzr); // Exponent operator ^ taken from Microsoft Excel Formel (http://office.microsoft.com/de-de/excel-help/HA001129102.aspx#BMzukunftsbarwert): =Zw(Zins;ZZR;RMZ;[BW];[F])
                // Compounds the present value over fZzr periods and adds the compounded payment
                // stream; with a negative payment this is the balance still owed.
                fZw = (fBw * fHoch) + (fRmz * fRmzhf * (fHoch - 1.0) / fZins);
            }

            // Negated so that a positive amount owed comes back negative, matching the sign used
            // for the payment.
            return (-fZw);
        }

        /// <summary>
        /// Returns the level payment per period, negated, that repays present value fBw while
        /// leaving fZw at the end.
        /// </summary>
        private static double GetRmz(double fZins, double fZzr, double fBw, double fZw, int nF)
        {
            /**********************************************************************
            **      Present value   is Bw = Barwert
            **      Period number   is Zzr = Zahlungszeitraum
            **      Payment         is Rmz = regelmäßige Zahlung
            **      Interest rate   is Zins
            **      nF is 0 or 1 (Due)
            **********************************************************************/

            double fRmz;

            // A zero rate splits the total evenly over the periods, avoiding division by zero in
            // the general formula.
            if (fZins == 0.0)
                fRmz = (fBw + fZw) / fZzr;
            else
            {
                double fRmzhf = 1.0 + (nF > 0 ? fZins : 0);
                double fHoch = Math.Pow(1.0 + fZins, fZzr);
                // With fZw 0 this is fBw times rate divided by one minus the discount factor,
                // reduced by one plus the rate for payments at the period start.
                fRmz = ((fZw * fZins / (fHoch - 1.0)) + (fBw * fZins / (1.0 - 1.0 / fHoch))) / fRmzhf;
            }

            // Negated, so a positive loan yields a negative payment, which GetZw then uses to
            // reduce the balance.
            return (-fRmz);
        }


        public static CalucateLoanRepaymentResponse CalculateLoanFinancials(double LoanAmount, int Terms, double Insurance)
        {
            // Computes the whole quote locally without calling the lender; each call yields a new
            // QuoteGuid.
            var rValue = new CalucateLoanRepaymentResponse();

            // Service fee is 165 plus 10 percent of the amount above 1000, capped at 1050: a loan
            // of 5000 gives 565, and the cap is reached at 9850.
            var ServiceFee = (165.00 + ((LoanAmount - 1000.00) * 0.10) > 1050.00 ? 1050.00 : Math.Round(165.00 + ((LoanAmount - 1000.00) * 0.10), 2));
            // Interest is charged on the loan plus service fee at the per-period rate 0.0195; the
            // cast to double throws when CalculateInterestPaid returns null, such as for Terms
            // below 1.
            var TotalIntPaid = Math.Round((double)CalculateInterestPaid(0.0195, Terms, (LoanAmount + ServiceFee), 1, Terms, 0), 2) * -1;
            // A flat amount per term, so 6 terms give 360.
            double IniFee = Terms * 60;
            var TotIntRepayable = Math.Round(TotalIntPaid + IniFee, 2);

            // Total debt is service fee plus loan plus interest plus the per-term amount; for 5000
            // over 6 terms that is 565, 5000, the interest and 360.
            var DebtRepayable = Math.Round(ServiceFee + LoanAmount + TotIntRepayable, 2);
            // Insurance is added after dividing the debt by Terms, so it is a per-month amount
            // that is not part of AmountRepayable.
            var MonthlyRepayment = Math.Round(((DebtRepayable) / Terms), 2) + Insurance;

            rValue.AmountRepayable = Math.Round(DebtRepayable, 2);
            // The capped service fee from above is returned in Fees, which GetQuoteReportData
            // later shows as the initiation fee.
            rValue.Fees = Math.Round(ServiceFee, 2);
            rValue.InitiationFee = Math.Round(IniFee, 2);
            rValue.Insurance = Math.Round(Insurance, 2);
            rValue.InterestRate = 23.4;
            rValue.LoanAmount = Math.Round(LoanAmount, 2);
            rValue.MonthlyDeduction = Math.Round(MonthlyRepayment, 2);
            // Average interest per term, for example total interest of 300 over 6 terms gives 50.
            rValue.MonthlyInterest = Math.Round(TotalIntPaid / Terms, 2);
            // A fresh GUID string, which InsertPFFinanceRecord parses and stores as the quote key.
            rValue.QuoteGuid = Guid.NewGuid().ToString();
            rValue.ServiceFee = Math.Round(IniFee, 2);
            rValue.Terms = Terms;
            rValue.TotalInterest = Math.Round(TotalIntPaid, 2);

            return rValue;
        }


    }



}
