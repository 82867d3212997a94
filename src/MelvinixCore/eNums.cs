/*
 * Mail kinds; frmSendMailC looks up a customer address only for Customers.
 */
namespace MelvinixCore.Classes
{
    public static class eNums
    {
        public enum MailType
        {
            Quote,
            Customers,
        }
    }
}
