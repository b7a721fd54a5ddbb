using System;
using System.Runtime.Serialization;
using Lorrerex.eSolution.ePayroll.ReportFlex;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The web application's (019) FlexCel report pages, run in-process.
    /// </summary>
    public class ReportFlexPageTests
    {
        [Theory]
        [InlineData(60 * 12 + 5, 60.5)]  // 725 months apart: 60 years and the running (6th) month
        [InlineData(61 * 12 - 1, 61.0)]  // 731 months apart: the 11th month counts as the next full year
        public void ReEmploymentDueListAgeCountsTheRunningMonthAndRoundsTheEleventhUpToAYear(int monthsOld, double age)
        {
            // The page's WCF clients need the service configuration: the age rule uses none of them.
            var page = (ReEmploymentDueList)FormatterServices.GetUninitializedObject(typeof(ReEmploymentDueList));

            Assert.Equal(age, page.GetAgeLORREVEX(DateTime.Today.AddMonths(-monthsOld)));
        }
    }
}
