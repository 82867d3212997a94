/*
 * Runs the REST client calls against a local FinanceService listening on a free loopback port. The
 * constructor points the static quotation and contract URLs at that service, and each call is
 * awaited through .Result. The tests check quote issue, quote acceptance, loan application
 * creation, and null results on service errors, unknown routes and closed ports.
 */
using System;
using StandIns;
using Xunit;

namespace DordeVo.Tests
{
    public class RestServiceTests : IDisposable
    {
        private readonly int port = Support.FreePort();
        private readonly FinanceService service;

        public RestServiceTests()
        {
            // xUnit makes a new instance per test, so each test gets its own service and port, and
            // the static URLs are reset even after the last test changes them.
            service = new FinanceService(port);
            Constants.QuotationsURL = "http://localhost:" + port + "/FinWebservice/api/quotations/";
            Constants.ContractsURL = "http://localhost:" + port + "/FinWebservice/api/contracts/";
        }

        /// <summary>
        /// Stops the service so its port is released after each test.
        /// </summary>
        public void Dispose()
        {
            service.Dispose();
        }

        private static RestClasses.CalucateLoanRepaymentResponse Quote(double loanAmount, int terms)
        {
            return RestService.RequestQuote(Support.Request(loanAmount, terms)).Result;
        }

        [Fact]
        public void RequestQuote_returns_the_services_quote_for_each_request()
        {
            RestClasses.CalucateLoanRepaymentResponse first = Quote(5000, 6);
            RestClasses.CalucateLoanRepaymentResponse second = Quote(8000, 12);

            Assert.Equal((RestClasses.CallStatusFlag.Success, 5000.0, 6, 35.0), (first.CallStatusFlag, first.LoanAmount, first.Terms, first.Insurance));
            Assert.Equal((8000.0, 12), (second.LoanAmount, second.Terms));
            Assert.True(first.AmountRepayable > 5000 && first.MonthlyDeduction > first.AmountRepayable / 6);
            // Each quote carries a fresh GUID, and only a GUID the service issued can be accepted
            // later.
            Assert.NotEqual(new Guid(first.QuoteGuid), new Guid(second.QuoteGuid));
        }

        [Fact]
        public void RequestAcceptQuote_approves_an_issued_quote_and_refuses_an_unknown_one()
        {
            string issued = Quote(5000, 6).QuoteGuid;

            RestClasses.QuoteApprovalResponse approval = RestService.RequestAcceptQuote(new RestClasses.RequestQuoteApprovalRequest { QuoteGuid = issued }).Result;
            RestClasses.QuoteApprovalResponse refusal = RestService.RequestAcceptQuote(new RestClasses.RequestQuoteApprovalRequest { QuoteGuid = Guid.NewGuid().ToString() }).Result;

            Assert.Equal((true, issued), (approval.QuoteApproved, approval.QuoteGuid));
            Assert.False(refusal.QuoteApproved);
            // A refusal must explain itself through RejectReason.
            Assert.NotEmpty(refusal.RejectReason);
        }

        [Fact]
        public void CreateLoanApplication_returns_a_new_application_id()
        {
            RestClasses.CreateLoanApplicationRequest request = new RestClasses.CreateLoanApplicationRequest { QuoteGuid = Quote(5000, 6).QuoteGuid };

            int first = RestService.CreateLoanApplication(request).Result.LoanApplicationId;
            int second = RestService.CreateLoanApplication(request).Result.LoanApplicationId;

            Assert.True(first > 0);
            // Repeating the request for the same quote still creates a separate application.
            Assert.NotEqual(first, second);
        }

        [Fact]
        public void Calls_give_null_when_the_service_fails_or_is_not_there()
        {
            // Zero terms makes the service fail, which the client turns into null.
            Assert.Null(Quote(5000, 0));
            // A route the service does not serve also gives null instead of an exception.
            Constants.QuotationsURL = "http://localhost:" + port + "/FinWebservice/api/unknown/";
            Assert.Null(RestService.RequestAcceptQuote(new RestClasses.RequestQuoteApprovalRequest { QuoteGuid = Guid.NewGuid().ToString() }).Result);
            // A freshly freed port has no listener, so the connection itself fails.
            Constants.ContractsURL = "http://localhost:" + Support.FreePort() + "/FinWebservice/api/contracts/";
            Assert.Null(RestService.CreateLoanApplication(new RestClasses.CreateLoanApplicationRequest()).Result);
        }
    }
}
