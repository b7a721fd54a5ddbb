using System.Collections;
using Xunit;

namespace Lorrerex.Tests
{
    // The report writer evaluates its formulas through TS.AScriptRunner (PayrollRunAdapter.GetScriptResult).
    public class FormulaTests
    {
        [Fact]
        public void CheckExp_replaces_the_pay_codes_and_evaluates_the_formula()
        {
            var ht = new Hashtable { { "BASIC", "3000.0" }, { "DAYS", "20" } };
            Assert.Equal(1650.0, new TS.AScriptRunner().CheckExp(ht, "BASIC / DAYS * 11"), 6);
        }

        [Fact]
        public void CheckExp_divides_a_whole_amount_without_dropping_the_fraction()
        {
            var ht = new Hashtable { { "CNS", 2000m } };
            Assert.Equal(2000.0 / 12, new TS.AScriptRunner().CheckExp(ht, "CNS / 12"), 6);
        }

        [Fact]
        public void CheckExp_gives_zero_for_a_formula_that_does_not_compile()
        {
            Assert.Equal(0.0, new TS.AScriptRunner().CheckExp(new Hashtable(), "3000 *"));
        }
    }

    public class PeriodTests
    {
        [Theory]
        [InlineData("202401", "202312", "202402")]
        [InlineData("202412", "202411", "202501")]
        [InlineData("202409", "202408", "202410")]
        public void Periods_roll_over_the_year(string period, string last, string next)
        {
            Assert.Equal(last, MethodsUtil.GlobalMethods.getLastPeriod(period));
            Assert.Equal(next, MethodsUtil.GlobalMethods.getNextPeriod(period));
        }
    }
}
