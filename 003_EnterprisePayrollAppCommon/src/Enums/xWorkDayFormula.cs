/*
 * Day-count members carry their count as value (Days22 = 22); named bases use 1 to 3, and None is
 * 0.
 */
namespace Enterprise.PayrollApp.Common.Enums;

public enum xWorkDayFormula
{
    None = 0,
    Days20 = 20,
    Days21 = 21,
    Days22 = 22,
    Days23 = 23,
    Days24 = 24,
    Days25 = 25,
    Days26 = 26,
    Days27 = 27,
    Days28 = 28,
    Days29 = 29,
    Days30 = 30,
    CalendarDays = 1,
    WorkingDays = 2,
    UDFDays = 3,
}
