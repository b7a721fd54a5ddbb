using System.ComponentModel.DataAnnotations;
using Enterprise.Payroll.Common.SG;
using Enterprise.PayrollApp.Common.Helpers;
using Enterprise.PayrollApp.Common.Value_Objects;
using Enterprise.PayrollApp.Models.Entity;
using Enterprise.PayrollApp.Models.Enum;
using Lorrerex.Enterprise.HRMS.Reports.Dtos;
using Xunit;

namespace Lorrerex.Enterprise.Tests;

/// <summary>
/// Proration of a monthly wage and the part of a pay period an employee is paid for.
/// </summary>
public class ProrationTests
{
    private static readonly VaPay_Group June2024 = VaPay_Group.Set(7, "202406", new List<VIEW_PAY_GROUP>
    {
        new() { PAY_CONFIG_ID = 7, PERIOD = "202405", NAME = "Monthly", START_DATE = new DateTime(2024, 5, 1), END_DATE = new DateTime(2024, 5, 31) },
        new() { PAY_CONFIG_ID = 7, PERIOD = "202406", NAME = "Monthly", START_DATE = new DateTime(2024, 6, 1), END_DATE = new DateTime(2024, 6, 30) },
    });

    [Fact]
    public void WorkingDayProration_RoundsHalfAwayFromZero()
    {
        // 15 of 22 working days on 3,000 = 2045.4545...
        Assert.Equal(2045.45m, FormulaHelper.GetAmount(3000m, 15m, 22m, DecimalPlaces.Two));
        // Daily rate 3,100 / 31 days, then 11.5 days worked.
        var dailyRate = FormulaHelper.DailyRate(3100m, 31m, DecimalPlaces.Two);
        Assert.Equal(1150.00m, FormulaHelper.GetAmount(dailyRate, 11.5m, DecimalPlaces.Two));
    }

    [Fact]
    public void EffectiveRange_IsNarrowedByHireAndResignationInsideThePeriod()
    {
        var none = VaDateTime.Set(null);
        var range = Datehelpers.GetEffectiveDateRanges(June2024,
            VaDateTime.Set(new DateTime(2024, 6, 10)), VaDateTime.Set(new DateTime(2024, 6, 20)), none, none);

        Assert.Equal(new DateTime(2024, 6, 10), range.StartDate);
        Assert.Equal(new DateTime(2024, 6, 20), range.EndDate);
        Assert.Equal("EMPLOYEE.HIRED_DATE", range.StartDate_Property);
        Assert.Equal("EMPLOYEE.RESIGNATION_DATE", range.EndDate_Property);
    }

    [Fact]
    public void CommunityFundBand_RaisedWithItsLowerBoundFirst_IsStillCheckedAsABand()
    {
        var band = new COMMUNITY_FUND_DETAIL { FROM_SALARY = 1000m, TO_SALARY = 1500m };
        band.FROM_SALARY = 2000m;
        band.TO_SALARY = 3000m;

        Assert.True(Validator.TryValidateObject(band, new ValidationContext(band), null, true));
        band.TO_SALARY = 2000m;
        Assert.False(Validator.TryValidateObject(band, new ValidationContext(band), null, true));
    }

    [Fact]
    public void DailyRatedPayType_IsKnownByItsId()
    {
        Assert.True(VaPaytype.Set(PayType.DailyRate4.Id).DailyRated);
        Assert.True(VaPaytype.Set(1).MonthlyRatedNoOT);
    }

    [Fact]
    public void HeadCount_HiredResignedAndActiveInAMonth()
    {
        DateTime start = new(2024, 6, 1), end = new(2024, 6, 30);
        var joiner = new EmploymentStatus(new EmploymentDto { dHiredDt = new DateTime(2024, 6, 3) }, start, end);
        var leaver = new EmploymentStatus(new EmploymentDto { dHiredDt = new DateTime(2020, 1, 2), dResignationDt = new DateTime(2024, 6, 14) }, start, end);
        var gone = new EmploymentStatus(new EmploymentDto { dHiredDt = new DateTime(2020, 1, 2), dResignationDt = new DateTime(2024, 5, 31) }, start, end);

        Assert.True(joiner.IsCurrentMonthHiredEmployee);
        Assert.False(joiner.IsActiveEmployee);
        Assert.True(leaver.IsActiveEmployee);
        Assert.True(leaver.IsCurrentMonthResignedEmployee);
        Assert.True(gone.isResignedEmployee);
        Assert.False(gone.IsActiveEmployee);
    }
}
