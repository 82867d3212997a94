/*
 * Every MelvinixDataContext builds its own unopened connection from configuration and exposes one
 * Table property per mapped class below. The classes map a row each through [Table] and [Column]
 * without names, so each table is named after its class and each column after its property, and a
 * renamed property no longer matches its column. Links between tables, such as InvoiceNumber or
 * CustomerNumber, are plain string columns. No associations are mapped, so joins are written in
 * the queries.
 */
using System;
using System.Configuration;
using System.Data.Common;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace MelvinixDataLib
{
    /// <summary>
    /// The program's LINQ to SQL context on the connection string named Melvinix, opened through
    /// the DbProviderFactories provider that its providerName names. Tables are in schema.sql.
    /// </summary>
    public class MelvinixDataContext : DataContext
    {
        /// <summary>
        /// The base constructor takes the connection made by OpenConnection; LINQ to SQL opens it
        /// when a query or SubmitChanges needs it and closes it again afterwards.
        /// </summary>
        public MelvinixDataContext()
            : base(OpenConnection())
        {
        }

        private static DbConnection OpenConnection()
        {
            // A missing Melvinix entry gives null here, and the next line then throws a
            // NullReferenceException while the context is being constructed.
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["Melvinix"];
            // ProviderName must be an invariant name registered with DbProviderFactories, such as
            // System.Data.SqlClient; GetFactory throws for any other.
            DbConnection connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection();
            connection.ConnectionString = settings.ConnectionString;
            return connection;
        }

        /// <summary>
        /// GetTable caches one Table per context, so reading a property again gives the same table
        /// and the same pending inserts.
        /// </summary>
        public Table<PFFinance> PFFinances => GetTable<PFFinance>();
        public Table<PFConfig> PFConfigs => GetTable<PFConfig>();
        public Table<PFQuoteReportInfo> PFQuoteReportInfos => GetTable<PFQuoteReportInfo>();
        public Table<Customer> Customers => GetTable<Customer>();
        public Table<InvoiceHeader> InvoiceHeaders => GetTable<InvoiceHeader>();
        public Table<InvoiceLine> InvoiceLines => GetTable<InvoiceLine>();
        public Table<Inventory> Inventories => GetTable<Inventory>();
        public Table<InventoryWarehouse> InventoryWarehouses => GetTable<InventoryWarehouse>();
        public Table<Journal> Journals => GetTable<Journal>();
        public Table<Payment> Payments => GetTable<Payment>();
    }

    /// <summary>
    /// Keyed by a database-generated ID: it is left out of the INSERT, and after SubmitChanges LINQ
    /// to SQL writes the new value back into the object.
    /// </summary>
    [Table]
    public class PFFinance
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int ID { get; set; }
        [Column] public string CustomerNumber { get; set; }
        [Column] public string CustomerName { get; set; }
        [Column] public string InvoiceNumber { get; set; }
        /// <summary>
        /// The DateTime? columns accept NULL, but the Guid, bool, int and double columns are not
        /// nullable, so a NULL in any of them makes reading the row throw.
        /// </summary>
        [Column] public DateTime? ApplicationDate { get; set; }
        [Column] public Guid QuoteGUID { get; set; }
        [Column] public bool QuoteAccepted { get; set; }
        [Column] public bool QuoteApproved { get; set; }
        [Column] public string QuoteRejectReason { get; set; }
        [Column] public string QuoteStatus { get; set; }
        [Column] public int LoanApplicationID { get; set; }
        /// <summary>
        /// Amounts here are double, while InvoiceHeader's totals are decimal?, so copying between
        /// them needs an explicit conversion.
        /// </summary>
        [Column] public double LoanAmount { get; set; }
        [Column] public bool DepositoPaid { get; set; }
        [Column] public double DepositoAmount { get; set; }
        [Column] public string DepositoReceiptNumber { get; set; }
        [Column] public int LoanTerms { get; set; }
        [Column] public DateTime? LoanFirstDate { get; set; }
        [Column] public double Installment { get; set; }
        [Column] public double PFAmount { get; set; }
        [Column] public bool PFAmountPaid { get; set; }
        [Column] public DateTime? PFDatePaid { get; set; }
        [Column] public bool IDDocUploaded { get; set; }
        [Column] public Guid IDDocFileGUID { get; set; }
        [Column] public bool ProofOfAddressUploaded { get; set; }
        [Column] public Guid ProofOfAddressFileGUID { get; set; }
        [Column] public bool SignedQuoteUploaded { get; set; }
        [Column] public Guid QuoteFileGUID { get; set; }
        [Column] public bool SignedContractUploaded { get; set; }
        [Column] public Guid ContractFileGUID { get; set; }
        [Column] public bool SettlementRequested { get; set; }
        [Column] public double SettlementAmount { get; set; }
        [Column] public DateTime? SettlementDate { get; set; }
        [Column] public bool SettlementPaidByCust { get; set; }
        [Column] public bool SettlementPaidToFin { get; set; }
        [Column] public bool LoanPaidInFullConfirmed { get; set; }
        [Column] public bool AllowItemRelease { get; set; }
        [Column] public bool ItemsReleased { get; set; }
        [Column] public DateTime? ReleasedDate { get; set; }
        [Column] public bool ContractCancelled { get; set; }
        [Column] public DateTime? ContractCancelDate { get; set; }
        [Column] public string ContractCancelReason { get; set; }
        [Column] public bool ContractCancelPenalty { get; set; }
        [Column] public double ContractCancelPenaltyAmount { get; set; }
        [Column] public bool InvoiceUploaded { get; set; }
        [Column] public string LoanAppStatus { get; set; }
        [Column] public double MonthlyGrossIncome { get; set; }
        [Column] public double Expenses { get; set; }
        [Column] public double CreditRepayments { get; set; }
        [Column] public double MaintenanceDependents { get; set; }
        [Column] public double DiscretionaryIncome { get; set; }
        [Column] public bool PayslipReceived { get; set; }
        [Column] public bool BankStatementReceived { get; set; }
    }

    /// <summary>
    /// Keyed by a generated ID like PFFinance. Every column here except the string is non-nullable,
    /// so a NULL in a number or flag makes reading the row throw.
    /// </summary>
    [Table]
    public class PFConfig
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int ID { get; set; }
        [Column] public double RequiredDep { get; set; }
        [Column] public double MinDep { get; set; }
        [Column] public double PFStorage { get; set; }
        [Column] public double MelvinixFee { get; set; }
        [Column] public bool PFProcFeeJournal { get; set; }
        [Column] public bool PFProcFeeInvoice { get; set; }
        [Column] public string PFCustomerAccount { get; set; }
    }

    [Table]
    public class PFQuoteReportInfo
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int ID { get; set; }
        /// <summary>
        /// QuoteID is a plain int column. No association ties it to another table, so queries must
        /// join on it themselves.
        /// </summary>
        [Column] public int QuoteID { get; set; }
        [Column] public string LoanNumber { get; set; }
        [Column] public string Title { get; set; }
        [Column] public string Gender { get; set; }
        [Column] public string FullName { get; set; }
        [Column] public string Address { get; set; }
        [Column] public string IdNumber { get; set; }
        [Column] public string Cellphone { get; set; }
        [Column] public string Email { get; set; }
        [Column] public double LoanAmount { get; set; }
        [Column] public double MonthlyInterestRate { get; set; }
        [Column] public double MonthlyInstalment { get; set; }
        [Column] public double LifeInsurance { get; set; }
        [Column] public double InitiationFee { get; set; }
        [Column] public double ServiceFee { get; set; }
        [Column] public double AmountRepayable { get; set; }
        [Column] public int Terms { get; set; }
        /// <summary>
        /// Unlike PFFinance's dates, the three DateTime columns here are not nullable, so a NULL in
        /// one of them makes reading the row throw.
        /// </summary>
        [Column] public DateTime ContractDate { get; set; }
        [Column] public DateTime DateOfFirstDeduction { get; set; }
        [Column] public DateTime DateOfFinalDeduction { get; set; }
        /// <summary>
        /// Binary wraps a byte array. UpdateCheck.Never leaves both signature columns out of the
        /// WHERE clause that LINQ to SQL builds for optimistic concurrency on update, so a change
        /// to them made elsewhere cannot cause a ChangeConflictException.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public Binary ClientSignature { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Binary RepSignature { get; set; }
        [Column] public string AccountHolderName { get; set; }
        [Column] public string AccountNumber { get; set; }
        [Column] public string Bank { get; set; }
        [Column] public string Town { get; set; }
    }

    [Table]
    public class Customer
    {
        /// <summary>
        /// The key is not generated, so an insert must supply a CustomerNumber not yet in the
        /// table; frmSendMailC finds EmailAddress by it.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string CustomerNumber { get; set; }
        [Column] public string CustomerName { get; set; }
        /// <summary>
        /// The property name is the column name, so CustomertFirstName must be spelled the same way
        /// in the table.
        /// </summary>
        [Column] public string CustomertFirstName { get; set; }
        [Column] public string Address1 { get; set; }
        [Column] public string Address2 { get; set; }
        [Column] public string Address3 { get; set; }
        [Column] public string AddressCode { get; set; }
        [Column] public string IdCoNo { get; set; }
        [Column] public string TelCellNumber { get; set; }
        [Column] public string EmailAddress { get; set; }
        [Column] public string AccountHolder { get; set; }
        [Column] public string BankAccountNumber { get; set; }
        [Column] public string Bank { get; set; }
    }

    [Table]
    public class InvoiceHeader
    {
        /// <summary>
        /// InvoiceNumber is a supplied key. InvoiceLine and Payment carry an InvoiceNumber column
        /// of the same type, with no mapped association.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string InvoiceNumber { get; set; }
        [Column] public string CustomerNumber { get; set; }
        [Column] public string CustomerName { get; set; }
        [Column] public string Warehouse { get; set; }
        /// <summary>
        /// Deposit is double, but the three totals are decimal?, which read NULL as null; sums
        /// mixing the two need a cast.
        /// </summary>
        [Column] public double Deposit { get; set; }
        [Column] public decimal? Exclusive { get; set; }
        [Column] public decimal? VAT { get; set; }
        [Column] public decimal? Inclusive { get; set; }
    }

    [Table]
    public class InvoiceLine
    {
        /// <summary>
        /// Many rows per invoice are possible: the key is a generated ID, and InvoiceNumber is an
        /// ordinary column.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int ID { get; set; }
        [Column] public string InvoiceNumber { get; set; }
        [Column] public string PartNumber { get; set; }
        [Column] public string Description { get; set; }
        [Column] public string Warehouse { get; set; }
        [Column] public double Quantity { get; set; }
        [Column] public double TAX { get; set; }
        [Column] public double UnitPrice { get; set; }
        /// <summary>
        /// Total and Discounted_Total are double? and may be NULL; the Int columns below them are
        /// plain double and may not.
        /// </summary>
        [Column] public double? Total { get; set; }
        [Column] public double Discount { get; set; }
        [Column] public double? Discounted_Total { get; set; }
        [Column] public double CostPrice { get; set; }
        [Column] public double LastReceivedCost { get; set; }
        /// <summary>
        /// CreditQty is decimal, while Quantity, InvQty, ConsQty and UnitQty are double.
        /// </summary>
        [Column] public decimal CreditQty { get; set; }
        [Column] public string Serialnumber { get; set; }
        [Column] public double IntUnitPrice { get; set; }
        [Column] public double IntTotal { get; set; }
        [Column] public double IntDiscountedTotal { get; set; }
        [Column] public bool IsConsignment { get; set; }
        [Column] public double InvQty { get; set; }
        [Column] public double ConsQty { get; set; }
        [Column] public double Units { get; set; }
        [Column] public double PriceByUnit { get; set; }
        [Column] public double UnitQty { get; set; }
        [Column] public bool IsAlias { get; set; }
        [Column] public string Colour { get; set; }
        [Column] public string Size { get; set; }
        [Column] public string AliasItemcode { get; set; }
    }

    [Table]
    public class Inventory
    {
        /// <summary>
        /// PartNumber is the supplied key; InventoryDLLINQ fills it from InventoryData.ItemCode.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string PartNumber { get; set; }
        [Column] public string Barcode { get; set; }
        [Column] public string Description { get; set; }
        [Column] public string InventoryCategory { get; set; }
        [Column] public string InventoryGroup { get; set; }
        [Column] public string InventoryType { get; set; }
        [Column] public bool Active { get; set; }
        [Column] public bool IsWholesale { get; set; }
        [Column] public bool NotTally { get; set; }
        [Column] public double OnHandQty { get; set; }
        [Column] public double Units { get; set; }
        [Column] public double UnitCost { get; set; }
        [Column] public double UnitPrice { get; set; }
        [Column] public double StandardCost { get; set; }
        [Column] public double LastReceivedCost { get; set; }
        [Column] public string Location { get; set; }
        [Column] public string Size { get; set; }
    }

    [Table]
    public class InventoryWarehouse
    {
        /// <summary>
        /// The key is a generated ID, not PartNumber with WareHouse, so the mapping alone does not
        /// stop two rows for one part in one warehouse.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int ID { get; set; }
        [Column] public string PartNumber { get; set; }
        [Column] public string WareHouse { get; set; }
        [Column] public double OnHandQty { get; set; }
    }

    [Table]
    public class Journal
    {
        /// <summary>
        /// Keyed by a generated ID, so posting the same line twice adds two rows.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int ID { get; set; }
        [Column] public string Client { get; set; }
        [Column] public DateTime JournalDate { get; set; }
        [Column] public string JournalDesc { get; set; }
        [Column] public string Reference { get; set; }
        [Column] public double Amount { get; set; }
        [Column] public string RefInv { get; set; }
        [Column] public string Module { get; set; }
        [Column] public int Period { get; set; }
        [Column] public string UserName { get; set; }
        [Column] public bool Reconciled { get; set; }
    }

    [Table]
    public class Payment
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int ID { get; set; }
        [Column] public string InvoiceNumber { get; set; }
        [Column] public string CustomerNumber { get; set; }
        [Column] public double AmountDue { get; set; }
    }
}
