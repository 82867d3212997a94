/*
 * Static helpers with no shared state: a quote-acceptance update on PFFinance, integer or string
 * to enum conversions, reading an enum member's Description attribute, and building loan numbers
 * from application IDs.
 */
using System;
using System.Data.Linq;
using System.ComponentModel;
using System.Reflection;
using MelvinixDataLib;

namespace DordeVo
{
    public static class clsDataMethods
    {
        /// <summary>
        /// False when the update fails, such as on a lost connection; a missing row changes
        /// nothing and is not reported.
        /// </summary>
        public static bool UpdateQuoteAccepted(int QuoteID)
        {
            try
            {
                using (MelvinixDataContext dc = new MelvinixDataContext())
                {
                    // ExecuteCommand turns the {0} placeholder into a query parameter, so QuoteID
                    // is passed as a value rather than spliced into the SQL text.
                    dc.ExecuteCommand("UPDATE PFFinance Set QuoteAccepted = 1, QuoteStatus = 'ACCEPTED', QuoteApproved = 1 Where ID = {0}", QuoteID);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Enum.ToObject does not check that the integer names a member, so an undefined value such
        /// as 99 comes back as a T holding 99 instead of throwing.
        /// </summary>
        public static T GetEnumValue<T>(int intValue) where T : struct, IConvertible
        {
            Type enumType = typeof(T);

            if (!enumType.IsEnum)
                throw new Exception("T must be an Enumeration type.");

            return (T)System.Enum.ToObject(enumType, intValue);
        }

        public static T GetEnumValue<T>(string str) where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum)
                throw new Exception("T must be an Enumeration type.");

            // Falls back to the first member in Enum.GetValues order, which is sorted by
            // underlying value; a null, empty or unmatched str returns this member.
            T val = ((T[])Enum.GetValues(typeof(T)))[0];

            if (!string.IsNullOrEmpty(str))
            {
                foreach (var enumValue in (T[])Enum.GetValues(typeof(T)))
                {
                    // Upper-casing both sides makes the match case-insensitive.
                    if (enumValue.ToString().ToUpper().Equals(str.ToUpper()))
                    {
                        val = enumValue;
                        break;
                    }
                }
            }

            return val;
        }

        /// <summary>
        /// Unlike GetEnumValue, Enum.Parse here is case-sensitive and throws on an unknown name
        /// instead of falling back to a default.
        /// </summary>
        public static T ToEnum<T>(this string enumValue) where T : struct, IConvertible
        {
            return (T)Enum.Parse(typeof(T), enumValue);
        }

        public static string GetDescription(this Enum value)
        {
            Type type = value.GetType();
            // GetName is null for a value matching no single member, such as combined flags, so
            // such values yield null, as do members without a Description attribute.
            string name = Enum.GetName(type, value);
            if (name != null)
            {
                FieldInfo field = type.GetField(name);
                if (field != null)
                {
                    DescriptionAttribute attr = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
                    if (attr != null)
                    {
                        return attr.Description;
                    }
                }
            }

            return null;
        }

        public static string CreateLoanNumber(int LoanApplicationID)
        {
            // For application ID 42 this gives "PFN-42".
            string Prefix = "PFN-";
            string LoanNumber = Prefix + LoanApplicationID.ToString();

            return LoanNumber;
        }
    }
}
