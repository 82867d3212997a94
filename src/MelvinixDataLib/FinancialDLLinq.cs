/*
 * Each call writes one Journal row through a data context of its own and commits it before
 * returning, so nothing is left pending for the caller.
 */
using System;

namespace MelvinixDataLib
{
    public static class FinancialDLLinq
    {
        /// <summary>
        /// Posts one customer journal line of Amount on account Client.
        /// </summary>
        public static void InsertCustJournalPosted(string Client, DateTime JournalDate, string JournalDesc, string Reference, double Amount, string RefInv, string Module, int Period, string UserName, bool Reconciled)
        {
            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                dc.Journals.InsertOnSubmit(new Journal
                {
                    Client = Client,
                    JournalDate = JournalDate,
                    JournalDesc = JournalDesc,
                    Reference = Reference,
                    Amount = Amount,
                    RefInv = RefInv,
                    Module = Module,
                    Period = Period,
                    UserName = UserName,
                    Reconciled = Reconciled,
                });
                // If SubmitChanges throws, the exception reaches the caller and no row is written.
                dc.SubmitChanges();
            }
        }
    }
}
