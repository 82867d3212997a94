// The caller's part: opens Finance Options for one loan request and prints the term chosen on it.
// Usage: Example.exe [customer number]
using System;
using System.Windows.Forms;
using DordeVo;

namespace Example
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // PUserName is set before the form is created and run, so any code of the form that
            // reads it sees this name.
            melvinix.PubClass.PUserName = "example";
            frmAllTerms form = new frmAllTerms();
            // The figures agree with each other: an invoice of 6000 less a deposit of 1000 leaves
            // the loan of 5000.
            form.request = new RestClasses.CalucateLoanRepaymentRequest
            {
                Person = new RestClasses.Person
                {
                    Title = "Mr",
                    FullName = "Johan",
                    LastName = "Smit",
                    IdNumber = "8001015009087",
                    Cellphone = "0821234567",
                    Email = "johan.smit@example.com",
                },
                InvoiceAmount = 6000,
                Deposit = 1000,
                LoanAmount = 5000,
                Insurance = 35,
            };
            if (args.Length > 0)
            {
                // Only the first argument is used, as the customer number; without one, CustNumber
                // is left as the form has it.
                form.CustNumber = args[0];
            }
            // Run blocks until the form is closed, so SelectedTerm below is read after the user
            // has finished with it.
            Application.Run(form);
            Console.WriteLine("Selected term: " + form.SelectedTerm + " months");
        }
    }
}
