/*
 * Defines the request and response shapes for loan pricing and application calls, the enums and
 * shared objects they carry, and static helpers that price a loan, store the quote and read it
 * back for a report. CalculateLoanFinancials turns a loan amount, a term count and insurance into
 * a CalucateLoanRepaymentResponse. It uses CalculateInterestPaid, which relies on GetRmz and
 * GetZw, to total the interest of a level-payment loan at 0.0195 per month. GetQuoteReportData
 * pairs that response with its request to fill a QuoteReport, InsertPFFinanceRecord stores a
 * PFFinance row and returns its ID, and InsertQuoteReportInfo saves report fields under a QuoteID.
 * The update helpers change rows already written, so their inserts must run first, and the int
 * overload of GetQuoteReportData reads a report row back. Each insert and update helper opens its
 * own MelvinixDataContext and reports exceptions only as a 0 ID or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using MelvinixDataLib;
using System.Drawing;


namespace DordeVo
{
    /// <summary>
    /// Every wire type and enum is nested here, so outside code names them as RestClasses.Person
    /// and so on; the static helpers below need no instance.
    /// </summary>
    public class RestClasses
    {

        /// <summary>
        /// Each request class below derives from this, so each one carries ApiKey alongside its own
        /// fields.
        /// </summary>
        abstract public class BaseRequest
        {
            public string ApiKey { get; set; }
        }

        /// <summary>
        /// Each response class below derives from this, so each reports CallStatusFlag, Message and
        /// ErrorId next to its own data. The first property shares its name with the nested enum
        /// type, which C# allows.
        /// </summary>
        abstract public class BaseResponse
        {
            public CallStatusFlag CallStatusFlag { get; set; }
            public string Message { get; set; }
            public int ErrorId { get; set; }
        }

        #region Calculate Loan Repayments
        /// <summary>
        /// Of these fields, the helpers here read only Person, PhysicalAddress, PersonFinancials,
        /// ContractDate and DateOfFirstDeduction. GetQuoteReportData dereferences Person and
        /// PhysicalAddress, and InsertPFFinanceRecord dereferences PersonFinancials, so a null
        /// there throws inside those methods.
        /// </summary>
        public class CalucateLoanRepaymentRequest:BaseRequest
        {
            public double InvoiceAmount { get; set; }
            public double Deposit { get; set; }
            public double LoanAmount { get; set; }
            public DateTime ContractDate { get; set; }
            public DateTime DateOfFirstDeduction { get; set; }
            public bool IsPersonSequestrated { get; set; }
            public bool IsPersonUnderAdministration { get; set; }
            public bool IsPersonUnderDebtReview { get; set; }
            public PersonFinancials PersonFinancials { get; set; }
            public Person Person { get; set; }
            public Address PhysicalAddress { get; set; }
            public int Terms { get; set; }
            public double Insurance { get; set; }
            public bool QuoteOnly { get; set; }
        }

        /// <summary>
        /// CalculateLoanFinancials fills this. Fees holds the invoice levy, both InitiationFee and
        /// ServiceFee hold the service fee for the whole term, InterestRate is a yearly percentage
        /// and MonthlyInterest is TotalInterest shared evenly over Terms.
        /// </summary>
        public class CalucateLoanRepaymentResponse:BaseResponse
        {
            public double AmountRepayable { get; set; }
            public double Fees { get; set; }
            public double InitiationFee { get; set; }
            public double Insurance { get; set; }
            public double InterestRate { get; set; }
            public double LoanAmount { get; set; }
            public double MonthlyDeduction { get; set; }
            /// <summary>
            /// Kept as a string; InsertPFFinanceRecord parses it with new Guid, so text that does
            /// not parse makes that insert return 0.
            /// </summary>
            public string QuoteGuid { get; set; }
            public double ServiceFee { get; set; }
            public int Terms { get; set; }
            public double TotalInterest { get; set; }
            public double MonthlyInterest { get; set; }
            public double InvoiceLevyPerc { get; set; }
        }

        #endregion

        #region Request Quote Approval
        public class RequestQuoteApprovalRequest:BaseRequest
        {
            public string QuoteGuid { get; set; }
        }

        public class QuoteApprovalResponse : BaseResponse
        {
            /// <summary>
            /// Nullable, so a response can leave the value out as well as send true or false.
            /// </summary>
            public bool? QuoteApproved { get; set; }
            public string QuoteGuid { get; set; }
            public string RejectReason { get; set; }
            public string Status { get; set; }
        }
        #endregion

        #region Create Loan Application
        public class CreateLoanApplicationRequest:BaseRequest
        {
            public Person Person { get; set; }
            public Address PhysicalAddress { get; set; }
            public List<AssetDetail> AssetDetail { get; set; }
            public BankAccount BankAccount { get; set; }
            public string QuoteGuid { get; set; }
        }

        public class CreateLoanApplicationResponse:BaseResponse
        {
            public int LoanApplicationId { get; set; }
        }
        #endregion

        #region Approve Loan Application
        public class ApproveLoanApplicationRequest:BaseRequest
        {
            public int LoanApplicationId { get; set; }
        }

        public class ApproveLoanApplicationResponse:BaseResponse
        {
            public LoanStatus LoanStatus { get; set; }
            public string PrommisoryID { get; set; }
        }
        #endregion

        #region Approve DebiCheck loan application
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
            public string[] InteconMessage { get; set; } 
            public string PrommisoryID { get; set; }
        }

        #endregion

        #region Request Loan Application Status
        public class RequestLoanStatus:BaseRequest
        {
            public int LoanApplicationId { get; set; }
        }

        public class RequestLoanStatusResponse:BaseResponse
        {
            public LoanStatus CurrentLoanStatus { get; set; }
        }
        #endregion

        #region Request Loan Details
        public class RequestLoanDetails : BaseRequest
        {
            public int LoanApplicationId { get; set; }
        }

        /// <summary>
        /// Money here is decimal and LoanStatus is a string, unlike the double amounts and the
        /// LoanStatus enum used by the other responses.
        /// </summary>
        public class RequestLoanDetailsResponse:BaseResponse
        {
            public string AccountNumber { get; set; }
            public string AccountType { get; set; }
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

        #region From States

        /// <summary>
        /// The members carry no explicit numbers, so Success is 0, Failure 1 and Accepted 2. A
        /// response whose flag is never set therefore reads as Success.
        /// </summary>
        public enum CallStatusFlag
        {
            Success,
            Failure,
            Accepted
        }

        /// <summary>
        /// Numbering starts at 1 and runs to Suspended at 14, so the default value 0 names no
        /// member. Inserting or moving a member shifts every value after it.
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
            Pending,
            Suspended
        }

        /// <summary>
        /// Unnumbered, so IdDocument is 0 and Invoice is 4.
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
        /// Savings is 1 and Current is 2; 0 is not a member.
        /// </summary>
        public enum AccountType
        {
            Savings = 1,
            Current
        }

        /// <summary>
        /// Numbering starts at 2, so BankOfAthens is 2 and AbsaBank is 10; 0 and 1 name no member.
        /// </summary>
        public enum Bank
        {
            BankOfAthens = 2,
            BidvestBank,
            InvestecBank,
            PostBank,
            StandardBank,
            Nedbank,
            FirstNationalBank,
            CapitecBank,
            AbsaBank
        }

        /// <summary>
        /// Firearm is 1, Optics 2 and Other 3, so the default 0 names no member.
        /// </summary>
        public enum AssetType
        {
            Firearm = 1,
            Optics,
            Other
        }

        #endregion

        #region Communication Objects
        /// <summary>
        /// GetQuoteReportData joins Addressline1, Suburb, Town and PostalCode into one multi-line
        /// string; Addressline2 is not used there.
        /// </summary>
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

        /// <summary>
        /// Kept as decimal here; InsertPFFinanceRecord casts each of the five amounts to double
        /// when it stores them.
        /// </summary>
        public class PersonFinancials
        {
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

        /// <summary>
        /// SellingPrice is a float, unlike the double and decimal amounts used elsewhere in these
        /// types.
        /// </summary>
        public class AssetDetail
        {
            public AssetType AssetType { get; set; }
            public string AssetDescription { get; set; }
            public string AssetSerialNumber { get; set; }
            public bool IsSerialItem { get; set; }
            public float SellingPrice { get; set; }
        }

        #endregion

        #region Below Odds and Ends

        /// <summary>
        /// Flat data for a printed quote, filled either from a fresh pricing call or from a stored
        /// PFQuoteReportInfo row. InitiationFee is decimal while the other amounts are double, and
        /// Address is one string with CRLF breaks.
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
            /// Only the int overload of GetQuoteReportData sets the two signature images; the
            /// overload that takes a request and a response leaves them null.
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
        /// Builds report fields from a request and the response that CalculateLoanFinancials
        /// produced for it, rounding amounts to two places. Nothing here catches exceptions, so a
        /// null Person or PhysicalAddress escapes to the caller as a NullReferenceException.
        /// </summary>
        static public RestClasses.QuoteReport GetQuoteReportData(RestClasses.CalucateLoanRepaymentRequest CLRR,RestClasses.CalucateLoanRepaymentResponse Resp)
        {
            //Loan Application data


            QuoteReport QR = new QuoteReport();

            QR.Title = CLRR.Person.Title;
            QR.Gender = CLRR.Person.Gender;
            QR.FullName = CLRR.Person.FullName;
            // The four parts are joined with CRLF, and a null part becomes an empty line, because
            // string concatenation treats null as empty.
            QR.Address = CLRR.PhysicalAddress.Addressline1 + "\r\n"
            + CLRR.PhysicalAddress.Suburb
            + "\r\n" + CLRR.PhysicalAddress.Town
            + "\r\n" + CLRR.PhysicalAddress.PostalCode;
            QR.IdNumber = CLRR.Person.IdNumber;
            QR.Cellphone = CLRR.Person.Cellphone;
            QR.Email = CLRR.Person.Email;

            //Loan Amounts
            QR.LoanAmount = Math.Round(Resp.LoanAmount, 2);
            // InterestRate is the yearly percentage, so 23.4 gives a monthly rate of 1.95.
            QR.MonthlyInterestRate = Math.Round(Resp.InterestRate / 12, 2);
            QR.MonthlyInstalment = Math.Round(Resp.MonthlyDeduction, 2);
            QR.LifeInsurance = Math.Round(Resp.Insurance, 2);
            // Resp.Fees holds the invoice levy from CalculateLoanFinancials, so for a 5000 loan
            // this is 565.00.
            QR.InitiationFee = Math.Round(Convert.ToDecimal(Resp.Fees), 2);
            // Resp.ServiceFee is the total for the whole term, so dividing gives the monthly fee:
            // 180 over 3 terms is 60. With Terms of 0 this is a floating-point division and yields
            // infinity or NaN, not an exception.
            QR.ServiceFee = Math.Round(Resp.ServiceFee / Resp.Terms, 2);
            QR.AmountRepayable = Math.Round(Resp.AmountRepayable, 2);
            QR.Terms = Resp.Terms;
            QR.ContractDate = CLRR.ContractDate;
            // Only the date part is kept for the first deduction, while the final date below keeps
            // the time of day of the request value.
            QR.DateOfFirstDeduction = CLRR.DateOfFirstDeduction.Date;
            // Terms - 1 because the first deduction is already month one, so three terms end two
            // months after the first deduction.
            QR.DateOfFinalDeduction = CLRR.DateOfFirstDeduction.AddMonths(Resp.Terms-1);

            return QR;

        }

        /// <summary>
        /// Reads a stored report row back by QuoteID, using only the first row the query returns.
        /// With no match it returns a QuoteReport holding default values rather than null. Database
        /// and image-decoding errors are not caught here.
        /// </summary>
        static public RestClasses.QuoteReport GetQuoteReportData(int QuoteID)
        {
            RestClasses.QuoteReport QR = new RestClasses.QuoteReport();

            using (var DX = new MelvinixDataContext())
            {
                MelvinixDataLib.PFQuoteReportInfo Xinfo = new PFQuoteReportInfo();
                Xinfo = DX.PFQuoteReportInfos.Where(x => x.QuoteID == QuoteID).FirstOrDefault();
                if(Xinfo!=null)
                {
                    // Each signature starts as a blank 16x16 bitmap, so a found row gives the
                    // report an Image even when no signature bytes were stored.
                    Image CSig = new Bitmap(16, 16, System.Drawing.Imaging.PixelFormat.Format16bppArgb1555);
                    Image RSig = new Bitmap(16, 16, System.Drawing.Imaging.PixelFormat.Format16bppArgb1555);
                    if (Xinfo.ClientSignature != null)
                    {
                        byte[] ImgBytes = Xinfo.ClientSignature.ToArray();

                        // The stream is left open because an Image built by Image.FromStream keeps
                        // reading its source stream and needs it for the image's lifetime. Bytes
                        // that are not a valid image make FromStream throw ArgumentException.
                        MemoryStream MStream = new MemoryStream(ImgBytes);

                        CSig = Image.FromStream(MStream);
                    }
                    if(Xinfo.RepSignature!=null)
                    {
                        byte[] ImgBytes = Xinfo.RepSignature.ToArray();

                        MemoryStream MStream = new MemoryStream(ImgBytes);

                        RSig = Image.FromStream(MStream);
                    }

                    QR.Title = Xinfo.Title;
                    QR.Gender = Xinfo.Gender;
                    QR.FullName = Xinfo.FullName;
                    QR.Address = Xinfo.Address;
                    QR.IdNumber = Xinfo.IdNumber;
                    QR.Cellphone = Xinfo.Cellphone;
                    QR.Email = Xinfo.Email;
                    QR.LoanAmount = Xinfo.LoanAmount;
                    QR.MonthlyInterestRate = Xinfo.MonthlyInterestRate;
                    QR.MonthlyInstalment = Xinfo.MonthlyInstalment;
                    QR.LifeInsurance = Xinfo.LifeInsurance;
                    // The row stores InitiationFee as a double, so it is converted back to the
                    // decimal that QuoteReport uses.
                    QR.InitiationFee = Convert.ToDecimal(Xinfo.InitiationFee);
                    QR.ServiceFee = Xinfo.ServiceFee;
                    QR.AmountRepayable = Xinfo.AmountRepayable;
                    QR.Terms = Xinfo.Terms;
                    QR.ContractDate = Xinfo.ContractDate;
                    QR.DateOfFirstDeduction = Xinfo.DateOfFirstDeduction;
                    QR.DateOfFinalDeduction = Xinfo.DateOfFinalDeduction;
                    QR.ClientSignature = CSig;
                    QR.RepSignature = RSig;
                    QR.AccountHolderName = Xinfo.AccountHolderName;
                    QR.AccountNumber = Xinfo.AccountNumber;
                    QR.Bank = Xinfo.Bank;
                    QR.Town = Xinfo.Town;
                }

                
                return QR;

            }

        }

        #endregion

        /// <summary>
        /// Writes the first PFFinance row for a priced quote and returns the identity it receives.
        /// If anything before that point throws, the catch returns the initial 0. Workflow flags
        /// start false, file GUIDs start as Guid.Empty, and LoanApplicationID starts as 0 until
        /// UpdatePFFinanceRecord sets it through the quote GUID.
        /// </summary>
        static public int InsertPFFinanceRecord(CalucateLoanRepaymentRequest CLRR
            , CalucateLoanRepaymentResponse Resp, InvoiceHeader IVH)
        {
            int QuoteID = 0;
            //insert into PFFinance

            try
            {
                using (var DXPF = new MelvinixDataContext())
                {
                    var PFF = new PFFinance();

                    PFF.CustomerNumber = IVH.CustomerNumber;
                    PFF.CustomerName = IVH.CustomerName;
                    PFF.InvoiceNumber = IVH.InvoiceNumber;
                    PFF.ApplicationDate = DateTime.Now;
                    // new Guid throws FormatException on malformed text and ArgumentNullException
                    // on null; either one ends in the catch and a 0 result.
                    PFF.QuoteGUID = new Guid(Resp.QuoteGuid);
                    PFF.QuoteAccepted = false;
                    PFF.QuoteApproved = false;
                    PFF.QuoteRejectReason = "NA";
                    PFF.QuoteStatus = "WaitingAcceptance";
                    PFF.LoanApplicationID = 0;
                    PFF.LoanAmount = Math.Round(Resp.LoanAmount, 2);
                    // Any positive deposit marks the deposit as paid, and zero or a negative
                    // amount leaves it false. The receipt number two lines below reuses the
                    // customer number.
                    PFF.DepositoPaid = (double)IVH.Deposit > 0 ? true : false;
                    PFF.DepositoAmount = (double)IVH.Deposit;
                    PFF.DepositoReceiptNumber = IVH.CustomerNumber;
                    PFF.LoanTerms = Resp.Terms;
                    PFF.LoanFirstDate = CLRR.DateOfFirstDeduction;
                    PFF.Installment = Resp.MonthlyDeduction;
                    PFF.PFAmount = Math.Round(Resp.AmountRepayable, 2);
                    PFF.PFAmountPaid = false;
                    // PFDatePaid, SettlementDate, ReleasedDate and ContractCancelDate all start as
                    // the insert time, and each is paired with a flag that starts false.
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
                    // The settlement amount starts as the full repayable amount, the same rounded
                    // value as PFAmount.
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
                    PFF.ContractCancelPenaltyAmount = 0.0;
                    PFF.InvoiceUploaded = false;
                    // The text matches the name of LoanStatus.PreApproval, the first member of
                    // that enum.
                    PFF.LoanAppStatus = "PreApproval";
                    // PersonFinancials must not be null: a null here throws before anything is
                    // inserted, and the method returns 0.
                    PFF.MonthlyGrossIncome = (double)CLRR.PersonFinancials.MonthlyGrossIncome;
                    PFF.Expenses = (double)CLRR.PersonFinancials.Expenses;
                    PFF.CreditRepayments = (double)CLRR.PersonFinancials.CreditRepayments;
                    PFF.MaintenanceDependents = (double)CLRR.PersonFinancials.MaintenanceDependents;
                    PFF.DiscretionaryIncome = (double)CLRR.PersonFinancials.DiscretionaryIncome;
                    PFF.PayslipReceived = false;
                    PFF.BankStatementReceived = false;

                    DXPF.PFFinances.InsertOnSubmit(PFF);
                    DXPF.SubmitChanges();

                    // SubmitChanges has read this row's own identity back into PFF.ID.
                    QuoteID = PFF.ID;

                    return QuoteID;
                }

            }
            catch (Exception FE) {return QuoteID; };


        }

        /// <summary>
        /// Links a lender loan application to the finance row with the matching quote GUID; false
        /// when the update fails.
        /// </summary>
        static public bool UpdatePFFinanceRecord(Guid QuoteGuid,int LoanApplicationID)
        {
            try
            {
                using (var DXPF = new MelvinixDataContext())
                {

                    // The {0} and {1} markers are not string formatting; ExecuteCommand sends
                    // LoanApplicationID and QuoteGuid as command parameters.
                    var query = @"UPDATE PFFinance set LoanApplicationID = {0} WHERE QuoteGUID = {1} ";

                    // The affected-row count is ignored, so a GUID that matches no row still gives
                    // true, and a GUID shared by several rows updates all of them.
                    DXPF.ExecuteCommand(query, new object[] { LoanApplicationID, QuoteGuid });
                }
                return true;
            }
            catch (Exception FE) { return false; };


        }

        /// <summary>
        /// Stores the fields of a QuoteReport under QuoteID, with ContractDate set to the insert
        /// time instead of QR.ContractDate. The bank fields and Town start as "NA" and the
        /// signatures start unset. UpdateQuoteReportInfoBankInfo and
        /// UpdateQuoteReportInfoSignatures find this row by QuoteID, so this insert has to come
        /// first. Any exception gives false.
        /// </summary>
        static public bool InsertQuoteReportInfo(RestClasses.QuoteReport QR,int QuoteID,string LoanNumber)
        {
            //insert
            try
            {
                using (var DXPF = new MelvinixDataContext())
                {
                    MelvinixDataLib.PFQuoteReportInfo pfqr = new PFQuoteReportInfo();
                    pfqr.QuoteID = QuoteID;
                    pfqr.LoanAmount = QR.LoanAmount;
                    pfqr.MonthlyInterestRate = QR.MonthlyInterestRate;
                    pfqr.MonthlyInstalment = QR.MonthlyInstalment;
                    pfqr.LifeInsurance = QR.LifeInsurance;
                    // QuoteReport keeps InitiationFee as decimal and the row keeps it as double,
                    // so it is cast here.
                    pfqr.InitiationFee = (double)QR.InitiationFee;
                    pfqr.ServiceFee = QR.ServiceFee;
                    pfqr.AmountRepayable = QR.AmountRepayable;
                    pfqr.Terms = QR.Terms;
                    pfqr.ContractDate = DateTime.Now;
                    pfqr.DateOfFirstDeduction = QR.DateOfFirstDeduction;
                    pfqr.DateOfFinalDeduction = QR.DateOfFinalDeduction;
                    pfqr.Title = QR.Title;
                    pfqr.Gender = QR.Gender;
                    pfqr.FullName = QR.FullName;
                    pfqr.Address = QR.Address;
                    pfqr.IdNumber = QR.IdNumber;
                    pfqr.Cellphone = QR.Cellphone;
                    pfqr.Email = QR.Email;
                    pfqr.LoanNumber = LoanNumber;
                    pfqr.AccountHolderName = "NA";
                    pfqr.AccountNumber = "NA";
                    pfqr.Bank = "NA";
                    pfqr.Town = "NA";

                    DXPF.PFQuoteReportInfos.InsertOnSubmit(pfqr);
                    DXPF.SubmitChanges();
                }
                return true;
            }
            catch (Exception FE) { return false; };


        }

        /// <summary>
        /// Builds a report row from a stored PFFinance row and the Customer found by the
        /// CustomerNumber argument, not by any field of PF. Several fields are fixed values:
        /// monthly rate 1.95, life insurance and initiation fee 0, service fee 69, title "Mr",
        /// gender "M" and town "NA".
        /// </summary>
        static public bool InsertQuoteReportInfo(PFFinance PF,int QuoteID,string LoanNumber,string CustomerNumber)
        {
            //insert
            try
            {
                using (var DX = new MelvinixDataContext())
                {
                    MelvinixDataLib.Customer  Cust = new Customer();
                    // If no customer matches, Cust is null. The property reads below then throw,
                    // the throw is caught, nothing is saved and false is returned.
                    Cust = DX.Customers.Where(x => x.CustomerNumber==CustomerNumber).FirstOrDefault();
                    

                    MelvinixDataLib.PFQuoteReportInfo pfqr = new PFQuoteReportInfo();
                    pfqr.QuoteID = QuoteID;
                    pfqr.LoanAmount = PF.LoanAmount;
                    pfqr.MonthlyInterestRate = 1.95;
                    pfqr.MonthlyInstalment = PF.Installment;
                    pfqr.LifeInsurance = 0;
                    pfqr.InitiationFee = 0;
                    pfqr.ServiceFee = 69;
                    pfqr.AmountRepayable = PF.PFAmount;
                    pfqr.Terms = PF.LoanTerms;
                    pfqr.ContractDate = (DateTime)PF.ApplicationDate;
                    pfqr.DateOfFirstDeduction = (DateTime)PF.LoanFirstDate;
                    // Terms - 1, as in GetQuoteReportData: the first deduction counts as month one.
                    pfqr.DateOfFinalDeduction = pfqr.DateOfFirstDeduction.AddMonths(pfqr.Terms - 1);
                    pfqr.Title = "Mr";
                    pfqr.Gender = "M";
                    // CustomerName comes first and CustomertFirstName second, with one space
                    // between them.
                    pfqr.FullName = Cust.CustomerName + " " +Cust.CustomertFirstName;
                    // Four customer address lines are joined with CRLF, the same layout that
                    // GetQuoteReportData builds from a request.
                    pfqr.Address = Cust.Address1 + "\r\n"
                                    + Cust.Address2
                                    + "\r\n" + Cust.Address3
                                    + "\r\n" + Cust.AddressCode;
                    pfqr.IdNumber = Cust.IdCoNo;
                    pfqr.Cellphone = Cust.TelCellNumber;
                    pfqr.Email = Cust.EmailAddress;
                    pfqr.LoanNumber = LoanNumber;
                    pfqr.AccountHolderName = Cust.AccountHolder;
                    pfqr.AccountNumber = Cust.BankAccountNumber;
                    pfqr.Bank = Cust.Bank;
                    pfqr.Town = "NA";

                    DX.PFQuoteReportInfos.InsertOnSubmit(pfqr);
                    DX.SubmitChanges();
                }
                return true;
            }
            catch (Exception FE) { return false; };


        }



        /// <summary>
        /// Encodes both images as JPEG and stores the bytes on the existing report row for QuoteID,
        /// where the int overload of GetQuoteReportData decodes them again. A null image throws
        /// before any row is read, and the result is false.
        /// </summary>
        static public bool UpdateQuoteReportInfoSignatures(int QuoteID, Image CustSignature, Image RepSignature)
        {
            try
            {

                using (var DXPF = new MelvinixDataContext())
                {
                    //Get Signatures
                    byte[] CustArray;
                    byte[] RepArray;
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // JPEG is lossy, so the stored signature is not a bit-for-bit copy of the
                        // image passed in.
                        CustSignature.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                        CustArray = stream.ToArray();
                    }
                    using (MemoryStream stream = new MemoryStream())
                    {
                        RepSignature.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                        RepArray = stream.ToArray();
                    }

                    PFQuoteReportInfo pfqr = new PFQuoteReportInfo();

                    // A missing row gives null, the assignment throws, and the catch returns false,
                    // so nothing is saved.
                    pfqr = DXPF.PFQuoteReportInfos.Where(x => x.QuoteID == QuoteID).FirstOrDefault();
                    pfqr.ClientSignature = CustArray;
                    pfqr.RepSignature = RepArray;
                    DXPF.SubmitChanges();
                }
                return true;
            }
            catch (Exception FE) { return false; };


        }

        /// <summary>
        /// Fills in the bank and town fields left as "NA" when the report row was inserted. A
        /// missing QuoteID gives false.
        /// </summary>
        static public bool UpdateQuoteReportInfoBankInfo(int QuoteID,string Bank,string AccountHolderName,
       string AccountNumber,string Town)
        {
            try
            {

                using (var DXPF = new MelvinixDataContext())
                {
                   


                    PFQuoteReportInfo pfqr = new PFQuoteReportInfo();

                    pfqr = DXPF.PFQuoteReportInfos.Where(x => x.QuoteID == QuoteID).FirstOrDefault();
                    pfqr.AccountHolderName = AccountHolderName;
                    pfqr.AccountNumber = AccountNumber;
                    pfqr.Bank = Bank;
                    pfqr.Town = Town;
                    // If several rows share the QuoteID, only the first one the query returns is
                    // changed.
                    DXPF.SubmitChanges();
                }
                return true;
            }
            catch (Exception FE) { return false; };


        }





        /// <summary>
        /// Returns InitiationFee times Capital, capped at MaxFee, so InitiationFee acts as a
        /// fraction. For example, 0.15 on 5000 gives 750, while on 10000 the 1500 is cut to a
        /// MaxFee of 1000.
        /// </summary>
        static public double CalculateFees(double Capital,double InitiationFee,double MaxFee)
        {

            return InitiationFee * Capital > MaxFee ? MaxFee : InitiationFee * Capital;
        }

        /// <summary>
        /// Sums the interest part of payments startPeriod to endPeriod of a level-payment loan, and
        /// returns it as a negative number for a positive presentValue. type 0 puts each payment at
        /// the end of its period and type 1 at the start. Bad arguments give null instead of an
        /// exception: a rate of 0 or less, periods outside 1 to numberOfPayments, a non-positive
        /// presentValue, or a type other than 0 or 1.
        /// </summary>
        static public double? CalculateInterestPaid(double rate, int numberOfPayments, double presentValue, int startPeriod, int endPeriod, int type)
        {
            if (startPeriod < 1 || endPeriod < startPeriod || rate <= 0 || endPeriod > numberOfPayments || numberOfPayments <= 0 || presentValue <= 0 || (type != 0 && type != 1))
                return null;

            // ir is the level payment, negative for a positive loan; for rate 0.0195, 3 payments
            // and 1000 it is about -346.42.
            double ir = GetRmz(rate, numberOfPayments, presentValue, 0, type);
            double interest = 0.0;

            int start = startPeriod;
            int end = endPeriod;

            // Period 1 is handled outside the loop. With end-of-period payments the whole
            // presentValue earns one period of interest, so the sum starts at -presentValue. With
            // start-of-period payments the first payment comes before any interest, so period 1
            // adds nothing.
            if (start == 1)
            {
                if (type <= 0)
                    interest = -presentValue;
                start++;
            }
            // Each later period adds a negated balance from GetZw, and the sum is multiplied by
            // rate once at the end. With the numbers above, the balances are 1000, 673.08 and
            // 339.79, giving about -2012.87 × 0.0195 = -39.25. For type 1, i - 2 periods are used
            // and ir is subtracted, because each payment falls one period earlier.
            for (int i = start; i <= end; i++)
            {
                if (type > 0)
                    interest += GetZw(rate, i - 2, ir, presentValue, 1) - ir;
                else
                    interest += GetZw(rate, i - 1, ir, presentValue, 0);
            }
            interest *= rate;

            return interest;
        }

        /// <summary>
        /// Returns the negated balance after fZzr periods for a starting amount fBw and a payment
        /// fRmz per period at rate fZins. When nF &gt; 0, each payment grows for one extra period.
        /// With fZins of 0 the balance is simply fBw + fRmz × fZzr. For example, 1000 after one
        /// period of 0.0195 with a payment of -346.42 gives 673.08, returned as -673.08.
        /// </summary>
        static private double GetZw(double fZins, double fZzr, double fRmz, double fBw, int nF)
        {
            double ccomp;

            if (fZins == 0)
                ccomp = fBw + fRmz * fZzr;
            else
            {
                double xtmp = Math.Pow(1 + fZins, fZzr);
                if (nF > 0)
                    ccomp = fBw * xtmp + fRmz * (1 + fZins) * (xtmp - 1) / fZins;
                else
                    ccomp = fBw * xtmp + fRmz * (xtmp - 1) / fZins;
            }

            return -ccomp;
        }

        /// <summary>
        /// Returns the negated level payment over fZzr periods at rate fZins for a starting amount
        /// fBw and an end value fZw. For 1000, an end value of 0 and 3 periods at 0.0195, this is
        /// 1000 × 0.0195 / (1 − 1/1.0195³) ≈ 346.42, returned as -346.42. When nF &gt; 0 the
        /// payment is divided by 1 + fZins, because each payment is made a period earlier. With
        /// fZins of 0 it is an even split.
        /// </summary>
        static private double GetRmz(double fZins, double fZzr, double fBw, double fZw, int nF)
        {
            double rate;

            if (fZins == 0)
                rate = (fBw + fZw) / fZzr;
            else
            {
                double pow = Math.Pow(1 + fZins, fZzr);
                if (nF > 0)
                    rate = (fZw * fZins / (pow - 1) + fBw * fZins / (1 - 1 / pow)) / (1 + fZins);
                else
                    rate = fZw * fZins / (pow - 1) + fBw * fZins / (1 - 1 / pow);
            }
            return -rate;
        }


        /// <summary>
        /// Prices a loan in these steps: add an invoice levy to LoanAmount, charge 0.0195 per month
        /// on that total as a level-payment loan over Terms, add 60 per term as a service fee, and
        /// spread the total evenly with Insurance added to each month. Each call creates a new
        /// QuoteGuid. Example: 5000 over 3 terms with no insurance gives a levy of 565, interest on
        /// 5565 of about 218.43, a service fee of 180, 5963.43 repayable and a monthly deduction of
        /// 1987.81.
        /// </summary>
        static public RestClasses.CalucateLoanRepaymentResponse CalculateLoanFinancials(double LoanAmount
            , int Terms, double Insurance)
        {
            RestClasses.CalucateLoanRepaymentResponse Resp = new RestClasses.CalucateLoanRepaymentResponse();

            //Invoice level fee
            double InvoiceLevy = 165 + (LoanAmount - 1000) * 0.1 > 1050 ? 1050 : Math.Round(165 + (LoanAmount - 1000) * 0.1, 2);
            // The levy above is 165 plus a tenth of the amount over 1000, capped at 1050. So 5000
            // gives 565, while 10000 would give 1065 and is cut to 1050. Below 1000 the levy falls
            // under 165; for example, 600 gives 125.
            double InvoiceLewyAmount = InvoiceLevy;
            // The interest sum comes back negative, hence the × -1. Terms of 0 or less, or a
            // non-positive loan-plus-levy total, make CalculateInterestPaid return null, and the
            // cast to double then throws InvalidOperationException.
            double TotalInterest = Math.Round((double)CalculateInterestPaid(0.0195, Terms,
                   LoanAmount + InvoiceLewyAmount, 1, Terms, 0),2) * -1;
            //Service Fee

            double ServiceFee = Terms * 60;

            // The service fee above is 60 per term, so 3 terms give 180; TotalFees is interest
            // plus that fee, for example 218.43 + 180 = 398.43.
            double TotalFees = Math.Round(TotalInterest + ServiceFee,2);

           
            double TotalAmountRepayable = Math.Round(InvoiceLewyAmount + LoanAmount + TotalFees,2);

            // The whole Insurance amount is added to every month after the rounded share is taken.
            // As a result, the monthly figure × Terms differs from AmountRepayable by Insurance ×
            // Terms plus any rounding.
            double MonthlyDeduction = Math.Round(TotalAmountRepayable / Terms, 2) + Insurance;


            Resp.AmountRepayable = Math.Round(TotalAmountRepayable, 2);
            // Fees carries the invoice levy, and the next line puts the service-fee total into
            // InitiationFee; ServiceFee below holds the same total.
            Resp.Fees = Math.Round(InvoiceLewyAmount,2);
            Resp.InitiationFee = Math.Round(ServiceFee, 2);
            Resp.Insurance = Math.Round(Insurance, 2);
            // Fixed at 23.4, which is 12 × the 1.95% monthly rate used above; it is not worked out
            // from the interest sum.
            Resp.InterestRate = 23.4;
            Resp.LoanAmount = Math.Round(LoanAmount, 2);
            Resp.MonthlyDeduction = Math.Round(MonthlyDeduction, 2);
            // This is the average interest per term: 218.43 over 3 gives 72.81.
            Resp.MonthlyInterest = Math.Round(TotalInterest / Terms, 2);
            Resp.QuoteGuid = System.Guid.NewGuid().ToString();
            Resp.ServiceFee = Math.Round(ServiceFee, 2);
            Resp.Terms = Terms;
            Resp.TotalInterest = Math.Round(TotalInterest, 2);

            return Resp;
             


        }


        #region Report Stuffs




        /// <summary>
        /// Carries client contact details, one instalment and term, and two signature images for a
        /// report.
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

        /// <summary>
        /// Holds the amounts shared by one quote, plus six figures for each of three terms, kept
        /// side by side as the fields whose names end in 3, 6 and 12.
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

            public int Terms3 { get; set; }
            public double Interest3 { get; set; }
            public double TotalFees3 { get; set; }
            public double TotalCost3 { get; set; }
            public double AmountRepayable3 { get; set; }
            public double MonthlyInstalment3 { get; set; }

            public int Terms6 { get; set; }
            public double Interest6 { get; set; }
            public double TotalFees6 { get; set; }
            public double TotalCost6 { get; set; }
            public double AmountRepayable6 { get; set; }
            public double MonthlyInstalment6 { get; set; }

            public int Terms12 { get; set; }
            public double Interest12 { get; set; }
            public double TotalFees12 { get; set; }
            public double TotalCost12 { get; set; }
            public double AmountRepayable12 { get; set; }
            public double MonthlyInstalment12 { get; set; }

            
           
        }




        #endregion


    }

}
