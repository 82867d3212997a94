/*
 * Log opens a data context of its own and runs a single INSERT through ExecuteCommand, whose {0}
 * to {9} placeholders become command parameters, so the row is written at once without
 * SubmitChanges.
 */
using System;

namespace MelvinixDataLib
{
    /// <summary>
    /// Writes who did what to which object into the AuditTrail table.
    /// </summary>
    public class AuditTrail
    {
        public enum FunctionType
        {
            Modify,
        }

        public enum ActionType
        {
            FinanceReleaseAsset,
            FinanceCancelContract,
        }

        public enum ObjectType
        {
            PFFinance,
        }

        public void Log(DateTime ActionDate, string UserName, FunctionType Function, ActionType Action, string ObjectID, ObjectType Object, string Reference, string OldValue, string NewValue, string Module)
        {
            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                // Enum arguments are stored by name through ToString, so renaming a member changes
                // what later rows contain.
                dc.ExecuteCommand("INSERT INTO AuditTrail (ActionDate, UserName, FunctionType, ActionType, ObjectID, ObjectType, Reference, OldValue, NewValue, Module) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9})",
                    ActionDate, UserName, Function.ToString(), Action.ToString(), ObjectID, Object.ToString(), Reference, OldValue, NewValue, Module);
            }
        }
    }
}
