using Enterprise.PayrollApp.Common.Helpers;
using Enterprise.PayrollApp.Common.Models;
using Enterprise.PayrollApp.Common.Value_Objects;
using Enterprise.PayrollApp.Models.Entity;
using Xunit;

namespace Lorrerex.Enterprise.Tests;

/// <summary>
/// Working days of a pay period, by the pay configuration's work-day formula.
/// </summary>
public class WorkingDaysTests
{
    // June 2024: Monday to Friday full days, Saturday a half day, Sunday off.
    private static List<EMPS_CLD> June2024Calendar() =>
        Enumerable.Range(1, 30).Select(d => new DateTime(2024, 6, d)).Select(d => new EMPS_CLD
        {
            DATE = d,
            Value = d.DayOfWeek == DayOfWeek.Sunday ? 0m : d.DayOfWeek == DayOfWeek.Saturday ? 0.5m : 1m
        }).ToList();

    private static WorkingDayDataModel June(int formula, DateTime start, DateTime end) => new()
    {
        WorkDayFormula = VaWorkFormula.Set(formula),
        Year = 2024,
        Month = 6,
        StartDate = start,
        EndDate = end,
        EMPS_CLDs = June2024Calendar()
    };

    [Fact]
    public void WorkingDayFormula_SumsTheCalendar_CalendarDayFormula_TakesTheDaysOfTheMonth()
    {
        var fullMonth = June(1, new DateTime(2024, 6, 1), new DateTime(2024, 6, 30));
        // 20 weekdays + 5 Saturdays at half a day.
        Assert.Equal(22.5m, FormulaHelper.GetWorkingInDays(fullMonth));

        Assert.Equal(30m, FormulaHelper.GetWorkingInDays(June(2, new DateTime(2024, 6, 1), new DateTime(2024, 6, 30))));
    }

    [Fact]
    public void WorkedDays_OfAMidMonthJoiner()
    {
        // Joined Monday 17 June: 10 weekdays + 2 Saturdays.
        Assert.Equal(11m, FormulaHelper.GetWorkedDays(June(1, new DateTime(2024, 6, 17), new DateTime(2024, 6, 30))));
        // Calendar formula: whole days between the dates, both ends counted.
        Assert.Equal(14m, FormulaHelper.GetWorkedDays(June(2, new DateTime(2024, 6, 17), new DateTime(2024, 6, 30))));
    }
}
