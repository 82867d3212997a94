/*
 * Three static base addresses for the quotation, contract and settlement web-service endpoints,
 * each a plain static string field.
 */
namespace DordeVo
{
    public class Constants
    {
        public static string QuotationsURL = "http://finance-service.example/FinWebservice/api/quotations/";
        public static string ContractsURL = "http://finance-service.example/FinWebservice/api/contracts/";
        public static string SettlementsURL = "http://finance-service.example/FinWebservice/api/settlements/";
    }
}
