// Stand-in for the lender's finance web service: an HTTP listener on a loopback port answering
// GET quotations/RequestQuote, quotations/AcceptQuote and contracts/CreateLoanApplication with JSON
// computed from the request; a request it cannot read gets 400, an unknown path 404.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public class FinanceService : IDisposable
    {
        private const double MonthlyRate = 0.0195;
        private readonly HttpListener listener = new HttpListener();
        private readonly HashSet<string> issuedQuotes = new HashSet<string>();
        private int lastLoanApplicationId;

        public FinanceService(int port)
        {
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException)
            {
                return;
            }
            string body = "";
            try
            {
                object answer = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString);
                context.Response.StatusCode = answer == null ? 404 : 200;
                body = JsonConvert.SerializeObject(answer);
            }
            catch (Exception e) when (e is JsonException || e is ArgumentException || e is FormatException || e is InvalidCastException)
            {
                context.Response.StatusCode = 400;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private object Answer(string path, NameValueCollection query)
        {
            if (path.EndsWith("/quotations/RequestQuote"))
                return Quote(JObject.Parse(query["loanRepaymentRequest"]));
            if (path.EndsWith("/quotations/AcceptQuote"))
                return Accept((string)JObject.Parse(query["quoteApprovalRequest"])["QuoteGuid"]);
            if (path.EndsWith("/contracts/CreateLoanApplication"))
                return CreateLoanApplication((string)JObject.Parse(query["createLoanApplication"])["QuoteGuid"]);
            return null;
        }

        /// <summary>Level monthly instalments at 1.95% a month, plus the monthly insurance.</summary>
        private object Quote(JObject request)
        {
            double loanAmount = (double)request["LoanAmount"];
            int terms = (int)request["Terms"];
            double insurance = (double)request["Insurance"];
            if (loanAmount <= 0 || terms < 1)
                throw new FormatException("A quote needs a loan amount and at least one term.");
            double instalment = Math.Round(loanAmount * MonthlyRate / (1 - Math.Pow(1 + MonthlyRate, -terms)), 2);
            double interest = Math.Round(instalment * terms - loanAmount, 2);
            string quoteGuid = Guid.NewGuid().ToString();
            lock (issuedQuotes)
                issuedQuotes.Add(quoteGuid);
            return new
            {
                CallStatusFlag = 0,
                QuoteGuid = quoteGuid,
                LoanAmount = loanAmount,
                Terms = terms,
                Insurance = insurance,
                InterestRate = MonthlyRate * 1200,
                TotalInterest = interest,
                MonthlyInterest = Math.Round(interest / terms, 2),
                AmountRepayable = Math.Round(instalment * terms, 2),
                MonthlyDeduction = instalment + insurance,
            };
        }

        private bool Issued(string quoteGuid)
        {
            lock (issuedQuotes)
                return quoteGuid != null && issuedQuotes.Contains(quoteGuid);
        }

        private object Accept(string quoteGuid)
        {
            bool approved = Issued(quoteGuid);
            return new
            {
                CallStatusFlag = approved ? 0 : 1,
                QuoteGuid = quoteGuid,
                QuoteApproved = approved,
                Status = approved ? "Approved" : "Rejected",
                RejectReason = approved ? null : "No such quote was issued.",
            };
        }

        private object CreateLoanApplication(string quoteGuid)
        {
            if (!Issued(quoteGuid))
                return new { CallStatusFlag = 1, Message = "No such quote was issued." };
            return new { CallStatusFlag = 0, LoanApplicationId = Interlocked.Increment(ref lastLoanApplicationId) };
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
