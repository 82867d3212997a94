-- Tables of the finance module, as MelvinixDataContext and AuditTrail use them.
CREATE TABLE PFFinance (
    ID integer PRIMARY KEY,
    CustomerNumber nvarchar(20), CustomerName nvarchar(100), InvoiceNumber nvarchar(20),
    ApplicationDate datetime, QuoteGUID uniqueidentifier, QuoteAccepted bit, QuoteApproved bit,
    QuoteRejectReason nvarchar(200), QuoteStatus nvarchar(50), LoanApplicationID int,
    LoanAmount float, DepositoPaid bit, DepositoAmount float, DepositoReceiptNumber nvarchar(50),
    LoanTerms int, LoanFirstDate datetime, Installment float, PFAmount float, PFAmountPaid bit,
    PFDatePaid datetime, IDDocUploaded bit, IDDocFileGUID uniqueidentifier,
    ProofOfAddressUploaded bit, ProofOfAddressFileGUID uniqueidentifier, SignedQuoteUploaded bit,
    QuoteFileGUID uniqueidentifier, SignedContractUploaded bit, ContractFileGUID uniqueidentifier,
    SettlementRequested bit, SettlementAmount float, SettlementDate datetime,
    SettlementPaidByCust bit, SettlementPaidToFin bit, LoanPaidInFullConfirmed bit,
    AllowItemRelease bit, ItemsReleased bit, ReleasedDate datetime, ContractCancelled bit,
    ContractCancelDate datetime, ContractCancelReason nvarchar(200), ContractCancelPenalty bit,
    ContractCancelPenaltyAmount float, InvoiceUploaded bit, LoanAppStatus nvarchar(50),
    MonthlyGrossIncome float, Expenses float, CreditRepayments float, MaintenanceDependents float,
    DiscretionaryIncome float, PayslipReceived bit, BankStatementReceived bit
);

CREATE TABLE PFConfig (
    ID integer PRIMARY KEY,
    RequiredDep float, MinDep float, PFStorage float, MelvinixFee float,
    PFProcFeeJournal bit, PFProcFeeInvoice bit, PFCustomerAccount nvarchar(20)
);

CREATE TABLE PFQuoteReportInfo (
    ID integer PRIMARY KEY,
    QuoteID int, LoanNumber nvarchar(20), Title nvarchar(10), Gender nvarchar(10),
    FullName nvarchar(100), Address nvarchar(400), IdNumber nvarchar(20), Cellphone nvarchar(20),
    Email nvarchar(100), LoanAmount float, MonthlyInterestRate float, MonthlyInstalment float,
    LifeInsurance float, InitiationFee float, ServiceFee float, AmountRepayable float, Terms int,
    ContractDate datetime, DateOfFirstDeduction datetime, DateOfFinalDeduction datetime,
    ClientSignature image, RepSignature image, AccountHolderName nvarchar(100),
    AccountNumber nvarchar(30), Bank nvarchar(50), Town nvarchar(50)
);

CREATE TABLE Customer (
    CustomerNumber nvarchar(20) PRIMARY KEY,
    CustomerName nvarchar(100), CustomertFirstName nvarchar(100), Address1 nvarchar(100),
    Address2 nvarchar(100), Address3 nvarchar(100), AddressCode nvarchar(10), IdCoNo nvarchar(20),
    TelCellNumber nvarchar(20), EmailAddress nvarchar(100), AccountHolder nvarchar(100),
    BankAccountNumber nvarchar(30), Bank nvarchar(50)
);

CREATE TABLE InvoiceHeader (
    InvoiceNumber nvarchar(20) PRIMARY KEY,
    CustomerNumber nvarchar(20), CustomerName nvarchar(100), Warehouse nvarchar(20),
    Deposit float, Exclusive decimal(18, 2), VAT decimal(18, 2), Inclusive decimal(18, 2)
);

CREATE TABLE InvoiceLine (
    ID integer PRIMARY KEY,
    InvoiceNumber nvarchar(20), PartNumber nvarchar(30), Description nvarchar(100),
    Warehouse nvarchar(20), Quantity float, TAX float, UnitPrice float, Total float, Discount float,
    Discounted_Total float, CostPrice float, LastReceivedCost float, CreditQty decimal(18, 2),
    Serialnumber nvarchar(50), IntUnitPrice float, IntTotal float, IntDiscountedTotal float,
    IsConsignment bit, InvQty float, ConsQty float, Units float, PriceByUnit float, UnitQty float,
    IsAlias bit, Colour nvarchar(20), Size nvarchar(20), AliasItemcode nvarchar(30)
);

CREATE TABLE Inventory (
    PartNumber nvarchar(30) PRIMARY KEY,
    Barcode nvarchar(30), Description nvarchar(100), InventoryCategory nvarchar(30),
    InventoryGroup nvarchar(30), InventoryType nvarchar(30), Active bit, IsWholesale bit,
    NotTally bit, NonStockItem bit DEFAULT 0, OnHandQty float, Units float, UnitCost float,
    UnitPrice float, StandardCost float, LastReceivedCost float, Location nvarchar(30),
    Size nvarchar(20)
);

CREATE TABLE InventoryWarehouse (
    ID integer PRIMARY KEY,
    PartNumber nvarchar(30), WareHouse nvarchar(20), OnHandQty float
);

CREATE TABLE Journal (
    ID integer PRIMARY KEY,
    Client nvarchar(20), JournalDate datetime, JournalDesc nvarchar(100), Reference nvarchar(50),
    Amount float, RefInv nvarchar(50), Module nvarchar(30), Period int, UserName nvarchar(50),
    Reconciled bit
);

CREATE TABLE Payment (
    ID integer PRIMARY KEY,
    InvoiceNumber nvarchar(20), CustomerNumber nvarchar(20), AmountDue float
);

CREATE TABLE AuditTrail (
    ID integer PRIMARY KEY,
    ActionDate datetime, UserName nvarchar(50), FunctionType nvarchar(30), ActionType nvarchar(50),
    ObjectID nvarchar(50), ObjectType nvarchar(30), Reference nvarchar(50), OldValue nvarchar(200),
    NewValue nvarchar(200), Module nvarchar(30)
);
