using IEpayroll.Builders;
using IEpayroll.Interface;
using IEpayroll.Interfaces;

namespace IEpayroll.Factories
{
    /// <summary>
    /// Picks the report builders for a country. Each kind has one builder so far, which every
    /// country uses.
    /// </summary>
    public static class BuilderFactory
    {
        /// <summary>
        /// Bonus payout report.
        /// </summary>
        public static IBuilder GetBuilder(string country)
        {
            return new BonusReportBuilder();
        }

        /// <summary>
        /// Annual data (ADT) and OED reports.
        /// </summary>
        public static IReportsBuilder GetBuilderADT(string country)
        {
            return new ReportsBuilder();
        }

        /// <summary>
        /// Access control reports.
        /// </summary>
        public static IReportsBuilder GetBuilderACR()
        {
            return new ReportsBuilder();
        }
    }
}
