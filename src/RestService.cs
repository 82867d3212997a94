/*
 * Sends loan quote requests, quote acceptances and new loan applications as JSON to the quotation
 * and contract services. Each public request method serializes its request object, URL-escapes it
 * into a single query parameter and passes the URL to GetResponse. GetResponse performs an HTTP
 * GET and parses a 200 OK body into the reply type. Every failure along the way comes back as
 * null, so callers must check for it.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

using Newtonsoft.Json;

using static DordeVo.RestClasses;

namespace DordeVo
{
	public static class RestService
	{
		public static async Task<CalucateLoanRepaymentResponse> RequestQuote(CalucateLoanRepaymentRequest request)
		{
			try
			{
				string request_json = BuildQuoteRequest(request);

				// Uri.EscapeDataString lets the JSON's braces, quotes and colons travel as one
				// query value.
				return await GetResponse<CalucateLoanRepaymentResponse>(Constants.QuotationsURL + "RequestQuote?loanRepaymentRequest=" + Uri.EscapeDataString(request_json));
			}
			catch (Exception)
			{
				// Serialization errors also land here, so a null result does not tell a bad
				// request from a failed call.
				return null;
			}
		}

		public static string BuildQuoteRequest(CalucateLoanRepaymentRequest request)
		{
			return JsonConvert.SerializeObject(request);
		}

		public static async Task<QuoteApprovalResponse> RequestAcceptQuote(RequestQuoteApprovalRequest request)
		{
			try
			{
				string request_json = BuildAcceptQuoteRequest(request);

				return await GetResponse<QuoteApprovalResponse>(Constants.QuotationsURL + "AcceptQuote?quoteApprovalRequest=" + Uri.EscapeDataString(request_json));
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static string BuildAcceptQuoteRequest(RequestQuoteApprovalRequest request)
		{
			return JsonConvert.SerializeObject(request);
		}

		public static async Task<T> GetResponse<T>(string weburl) where T : class
		{
			try
			{
				// Caps the buffered reply at 256000 bytes; a larger body makes GetAsync throw, and
				// the outer catch returns null.
				using (var _client = new HttpClient()
				{
					MaxResponseContentBufferSize = 256000,
				})
				{
					_client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
					_client.DefaultRequestHeaders.Connection.Add("keep-alive");


					using (HttpResponseMessage response = await _client.GetAsync(weburl))
					{
						// Any other status, including other 2xx codes, falls through to the final return
						// null.
						if (response.StatusCode == HttpStatusCode.OK)
						{
							string responseString = response.Content.ReadAsStringAsync().Result;

							try
							{
								return JsonConvert.DeserializeObject<T>(responseString);
							}
							catch
							{
								// Malformed JSON gives null here, the same result as a failed request.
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

		public static async Task<CreateLoanApplicationResponse> CreateLoanApplication(CreateLoanApplicationRequest request)
		{
			try
			{
				string request_json = BuildLoanApplicationRequest(request);

				return await GetResponse<CreateLoanApplicationResponse>(Constants.ContractsURL + "CreateLoanApplication?createLoanApplication=" + Uri.EscapeDataString(request_json));
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static string BuildLoanApplicationRequest(CreateLoanApplicationRequest request)
		{
			return JsonConvert.SerializeObject(request);
		}
	}
}
