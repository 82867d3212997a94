/*
 * Shared helpers for the tests: a database rebuilt from schema.sql, bulk row inserts, a free
 * loopback port, a fixed quote request, and a way to drive WinForms dialogs. OnUiThread runs code
 * on an STA thread and rethrows its failure on the test thread. WhenShown polls with a WinForms
 * timer on that same thread, so it can reach forms opened inside modal loops. Find fetches a named
 * control from a form.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using DordeVo;
using MelvinixDataLib;
using Xunit;

// The tests share one database file, the SMTP port and WinForms state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DordeVo.Tests
{
    internal static class Support
    {
        /// <summary>Makes a new database from schema.sql for the connection string in App.config.</summary>
        public static void NewDatabase()
        {
            string directory = AppDomain.CurrentDomain.BaseDirectory;
            // File.Delete does nothing when the file is absent; the name must match the connection
            // string so that the schema runs on an empty file.
            File.Delete(Path.Combine(directory, "finance-tests.db"));
            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                dc.ExecuteCommand(File.ReadAllText(Path.Combine(directory, "MelvinixDataLib", "schema.sql")));
            }
        }

        /// <summary>
        /// All rows go in through one context and one SubmitChanges call.
        /// </summary>
        public static void Insert<T>(params T[] rows) where T : class
        {
            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                dc.GetTable<T>().InsertAllOnSubmit(rows);
                dc.SubmitChanges();
            }
        }

        public static int FreePort()
        {
            // Port 0 lets the operating system choose a free port; stopping the listener hands it
            // back for the service to bind.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// InvoiceAmount is always the loan plus the 1000 deposit, and the first deduction carries
        /// a 09:30 time so tests can see which dates keep the time of day.
        /// </summary>
        public static RestClasses.CalucateLoanRepaymentRequest Request(double loanAmount, int terms)
        {
            return new RestClasses.CalucateLoanRepaymentRequest
            {
                Person = new RestClasses.Person { Title = "Ms", FullName = "Anna", LastName = "Botha", IdNumber = "9002020123081", Cellphone = "0831112222", Email = "anna.botha@example.com", Gender = "F" },
                PhysicalAddress = new RestClasses.Address { Addressline1 = "12 Long Street", Suburb = "Gardens", Town = "Cape Town", PostalCode = "8001" },
                PersonFinancials = new RestClasses.PersonFinancials { MonthlyGrossIncome = 30000, Expenses = 12000, CreditRepayments = 3000, MaintenanceDependents = 1000, DiscretionaryIncome = 14000 },
                InvoiceAmount = loanAmount + 1000,
                Deposit = 1000,
                LoanAmount = loanAmount,
                Insurance = 35,
                Terms = terms,
                ContractDate = new DateTime(2026, 12, 1),
                DateOfFirstDeduction = new DateTime(2027, 1, 15, 9, 30, 0),
            };
        }

        /// <summary>Runs the action on its own STA thread, as a WinForms program runs, and rethrows its failure.</summary>
        public static void OnUiThread(Action action)
        {
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // The exception is kept to rethrow on the calling thread, since an uncaught
                    // one here would not fail the test.
                    failure = e;
                }
                // Copying to a list first is needed because disposing a form removes it from
                // Application.OpenForms; disposing keeps forms from reaching the next test.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    form.Dispose();
            });
            // A background thread cannot keep the test process alive if a dialog never closes.
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "The UI thread did not finish.");
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>Once a form that matches is shown, hands it to the user's part, even inside a modal loop.</summary>
        public static void WhenShown(Func<Form, bool> matches, Action<Form> user)
        {
            // A WinForms timer ticks through whatever message loop runs on this thread, including
            // a ShowDialog loop.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && matches(f));
                if (form != null)
                {
                    // The timer is disposed before the handler runs, so a handler that opens its
                    // own modal loop is not called again for the same form.
                    timer.Dispose();
                    user(form);
                }
            };
            timer.Start();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches nested controls too, and Single throws unless exactly one control has that
            // name.
            return (T)parent.Controls.Find(name, true).Single();
        }
    }
}
