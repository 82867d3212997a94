/*
 * Sends loan quote, quote acceptance and loan application requests to remote services as HTTP GET
 * calls, and turns the JSON replies into typed response objects. Each request method serializes
 * its request to JSON, URL-escapes it and appends it as a query parameter to a base URL from
 * Constants. It then hands that URL to GetResponse, which fetches and deserializes the reply. No
 * state is shared between calls, and failures reach the caller as null rather than as exceptions.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace DordeVo
{
  public  static class RestService
    {

      /// <summary>
      /// Quote requests go to the RequestQuote path on the quotations base URL; the caller gets
      /// null for a transport error, a non-200 reply or an unparsable body.
      /// </summary>
      public static async Task<RestClasses.CalucateLoanRepaymentResponse> RequestQuote(RestClasses.CalucateLoanRepaymentRequest request)
        {
            try
            {


                String JSon = BuildQuoteRequest(request);
                // Escaping keeps JSON characters such as braces, quotes and ampersands from
                // breaking the query string; a null JSON string becomes an empty parameter.
                string webUrl = Constants.QuotationsURL + "RequestQuote?loanRepaymentRequest=" + Uri.EscapeDataString(JSon ?? string.Empty);

                RestClasses.CalucateLoanRepaymentResponse responseMessage = await GetResponse<RestClasses.CalucateLoanRepaymentResponse>(webUrl);

                return responseMessage;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string BuildQuoteRequest(RestClasses.CalucateLoanRepaymentRequest request)
        {
            string QuoteRequest = string.Empty;
            QuoteRequest = JsonConvert.SerializeObject(request);

            return QuoteRequest;
        }


        /// <summary>
        /// Follows the same flow as RequestQuote, but against the AcceptQuote path.
        /// </summary>
        public static async Task<RestClasses.QuoteApprovalResponse> RequestAcceptQuote(RestClasses.RequestQuoteApprovalRequest request)
        {
            try
            {


                String JSon = BuildAcceptQuoteRequest(request);
                string webUrl = Constants.QuotationsURL + "AcceptQuote?quoteApprovalRequest=" + Uri.EscapeDataString(JSon ?? string.Empty);

                RestClasses.QuoteApprovalResponse responseMessage = await GetResponse<RestClasses.QuoteApprovalResponse>(webUrl);

                return responseMessage;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string BuildAcceptQuoteRequest(RestClasses.RequestQuoteApprovalRequest request)
        {
            string LoanRequest = string.Empty;
            LoanRequest = JsonConvert.SerializeObject(request);

            return LoanRequest;
        }

       /// <summary>
       /// T must be a class so that null can stand for every failure; the URL is used exactly as
       /// given, so callers must escape query data first.
       /// </summary>
       public static async Task<T> GetResponse<T>(string weburl) where T : class
        {
            try
            {

                using (HttpClient client = new HttpClient())
                {
                    // A reply over 256000 bytes makes the read fail, and the outer catch turns
                    // that into null.
                    client.MaxResponseContentBufferSize = 256000;
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
                    client.DefaultRequestHeaders.Connection.Add("keep-alive");
                    // A new HttpClient is created on every call and disposed with its reply, so each
                    // request opens its own connection; keep-alive only helps within this one client.
                    using (HttpResponseMessage response = await client.GetAsync(weburl))
                    {
                        // Only status 200 counts as success; any other code, including other 2xx
                        // codes, falls through to the final null.
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {


                            var jsonResult = response.Content.ReadAsStringAsync().Result;
                            try
                            {
                                // Parse errors are caught here, so a malformed body yields null
                                // instead of reaching the caller.
                                T contentResp = JsonConvert.DeserializeObject<T>(jsonResult);
                                return contentResp;
                            }
                            catch
                            {

                                return null;
                            }

                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;


        }


        /// <summary>
        /// Loan applications use the contracts base URL rather than the quotations one.
        /// </summary>
        public static async Task<RestClasses.CreateLoanApplicationResponse> CreateLoanApplication(RestClasses.CreateLoanApplicationRequest request)
        {
            try
            {


                String JSon = BuildLoanApplicationRequest(request);
                string webUrl = Constants.ContractsURL + "CreateLoanApplication?createLoanApplication=" + Uri.EscapeDataString(JSon ?? string.Empty);

                RestClasses.CreateLoanApplicationResponse responseMessage = await GetResponse<RestClasses.CreateLoanApplicationResponse>(webUrl);

                return responseMessage;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string BuildLoanApplicationRequest(RestClasses.CreateLoanApplicationRequest request)
        {
            string LoanRequest = string.Empty;
            LoanRequest = JsonConvert.SerializeObject(request);

            return LoanRequest;
        }


    }
}
