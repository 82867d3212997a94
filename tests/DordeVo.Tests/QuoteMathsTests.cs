/*
 * Checks the quote arithmetic, the cumulative interest function, fee capping, report building from
 * a request and quote, and small enum and string helpers. Expected values are worked out in the
 * test with an independent amortisation formula, so any change to the rate, the fee base or the
 * rounding shows up here. For a 5000 loan over 6 terms with 35 insurance, interest on 5565 at
 * 1.95% a month is 385.92, the amount repayable is 6310.92, and the monthly deduction is 1051.82
 * plus 35, giving 1086.82.
 */
using System;
using System.ComponentModel;
using Xunit;

namespace DordeVo.Tests
{
    public class QuoteMathsTests
    {
        /// <summary>Total interest of a loan repaid in level instalments at the end of each month.</summary>
        private static double AmortisedInterest(double rate, int terms, double capital)
        {
            double instalment = capital * rate / (1 - Math.Pow(1 + rate, -terms));
            return instalment * terms - capital;
        }

        [Fact]
        public void A_local_quote_charges_interest_on_loan_and_service_fee_plus_a_fee_per_term()
        {
            RestClasses.CalucateLoanRepaymentResponse quote = RestClasses.CalculateLoanFinancials(5000, 6, 35);

            // The capital carrying interest is the 5000 loan plus the 565 fee.
            double interest = Math.Round(AmortisedInterest(0.0195, 6, 5565), 2);
            Assert.Equal((565.0, 360.0, 360.0), (quote.Fees, quote.InitiationFee, quote.ServiceFee));
            Assert.Equal(interest, quote.TotalInterest);
            Assert.Equal(Math.Round(565 + 5000 + interest + 360, 2), quote.AmountRepayable);
            // Insurance is added after rounding the share of the repayable amount, so the monthly
            // deduction is 1051.82 + 35.
            Assert.Equal(Math.Round(quote.AmountRepayable / 6, 2) + 35, quote.MonthlyDeduction, 2);
            Assert.Equal(Math.Round(interest / 6, 2), quote.MonthlyInterest);
            // The annual rate is twelve times the 1.95% monthly rate.
            Assert.Equal((5000.0, 35.0, 6, 23.4), (quote.LoanAmount, quote.Insurance, quote.Terms, quote.InterestRate));
            Assert.NotEqual(quote.QuoteGuid, RestClasses.CalculateLoanFinancials(5000, 6, 35).QuoteGuid);
            // A larger loan hits the 1050 fee ceiling.
            Assert.Equal(1050.0, RestClasses.CalculateLoanFinancials(20000, 6, 35).Fees);
        }

        [Fact]
        public void Interest_paid_follows_the_balance_for_payments_in_arrears_and_in_advance()
        {
            // Arrears over both periods of 100 at 10% gives the whole interest of about 15.24,
            // returned as a negative value.
            Assert.Equal(-AmortisedInterest(0.1, 2, 100), RestClasses.CalculateInterestPaid(0.1, 2, 100, 1, 2, 0).Value, 9);
            // Paid in advance, the instalment of about 57.62 is divided by 1.1 to about 52.38; the
            // first payment carries no interest, so only the remaining balance of about 47.62
            // earns 10% in period 2.
            double advance = 100 * 0.1 / (1 - Math.Pow(1.1, -2)) / 1.1;
            Assert.Equal(-(100 - advance) * 0.1, RestClasses.CalculateInterestPaid(0.1, 2, 100, 1, 2, 1).Value, 9);
            Assert.Equal(-100 * 0.1, RestClasses.CalculateInterestPaid(0.1, 2, 100, 1, 1, 0).Value, 9);
        }

        [Fact]
        public void Impossible_interest_input_gives_null()
        {
            // An end period beyond the 2 terms yields null instead of a number.
            Assert.Null(RestClasses.CalculateInterestPaid(0.1, 2, 100, 1, 3, 0));
            // Zero terms throws instead of returning a quote.
            Assert.Throws<InvalidOperationException>(() => RestClasses.CalculateLoanFinancials(5000, 0, 35));
        }

        [Fact]
        public void Fees_are_capped()
        {
            // Both results match the smaller of amount times rate and the third argument: 2000 x
            // 0.15 = 300 stays under 1150, while 5000 x 0.12 = 600 is cut to 500.
            Assert.Equal(300.0, RestClasses.CalculateFees(2000, 0.15, 1150), 9);
            Assert.Equal(500.0, RestClasses.CalculateFees(5000, 0.12, 500));
        }

        [Fact]
        public void A_quote_report_is_built_from_the_request_and_response()
        {
            RestClasses.CalucateLoanRepaymentRequest request = Support.Request(5000, 6);
            RestClasses.CalucateLoanRepaymentResponse quote = RestClasses.CalculateLoanFinancials(5000, 6, 35);

            RestClasses.QuoteReport report = RestClasses.GetQuoteReportData(request, quote);

            // The report's full name is the person's FullName as given, without LastName.
            Assert.Equal(("Ms", "F", "Anna", "9002020123081", "0831112222", "anna.botha@example.com"), (report.Title, report.Gender, report.FullName, report.IdNumber, report.Cellphone, report.Email));
            Assert.Equal("12 Long Street\r\nGardens\r\nCape Town\r\n8001", report.Address);
            // The report shows the 565 fee as its initiation fee and the 60 per-term fee as its
            // service fee.
            Assert.Equal((5000.0, 1.95, quote.MonthlyDeduction, 35.0, 565m, 60.0, quote.AmountRepayable, 6), (report.LoanAmount, report.MonthlyInterestRate, report.MonthlyInstalment, report.LifeInsurance, report.InitiationFee, report.ServiceFee, report.AmountRepayable, report.Terms));
            // The first deduction loses its time of day, while the final deduction, five months
            // later, keeps the request's time.
            Assert.Equal((new DateTime(2026, 12, 1), new DateTime(2027, 1, 15), new DateTime(2027, 6, 15, 9, 30, 0)), (report.ContractDate, report.DateOfFirstDeduction, report.DateOfFinalDeduction));
        }

        private enum Colour
        {
            [Description("Bright red")]
            Red,
            Green,
        }

        [Fact]
        public void Enum_and_loan_number_helpers()
        {
            // Integers map by position, names match case-insensitively, and unknown or empty names
            // fall back to the first member.
            Assert.Equal(Colour.Green, clsDataMethods.GetEnumValue<Colour>(1));
            Assert.Equal(Colour.Green, clsDataMethods.GetEnumValue<Colour>("gREEN"));
            Assert.Equal(Colour.Red, clsDataMethods.GetEnumValue<Colour>("Blue"));
            Assert.Equal(Colour.Red, clsDataMethods.GetEnumValue<Colour>(""));
            // A type argument that is not an enum throws a plain Exception.
            Assert.Throws<Exception>(() => clsDataMethods.GetEnumValue<int>("1"));
            Assert.Equal(Colour.Green, "Green".ToEnum<Colour>());
            // Unlike GetEnumValue, ToEnum is case-sensitive and throws on a mismatch.
            Assert.Throws<ArgumentException>(() => "green".ToEnum<Colour>());
            Assert.Equal("Bright red", Colour.Red.GetDescription());
            // A member with no Description attribute gives null rather than its name.
            Assert.Null(Colour.Green.GetDescription());
            Assert.Equal("PFN-42", clsDataMethods.CreateLoanNumber(42));
            Assert.Equal("Items Released", "ItemsReleased".SplitOnCapitalLetters3());
            // A space goes before every capital after the first, so a run of capitals is split
            // letter by letter.
            Assert.Equal("P F Finance", "PFFinance".SplitOnCapitalLetters3());
        }
    }
}
