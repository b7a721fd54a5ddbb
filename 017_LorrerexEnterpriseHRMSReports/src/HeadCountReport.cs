/*
 * Builds head-count rows that give each employee hired, resigned and active flags for every
 * monthly, quarterly or yearly window from a start date to an end date. PrepareData checks the
 * payload and runs GetStatusAsync for each employee. GetStatusAsync steps a cursor through the
 * windows from ComputeWindow and skips windows where the employee is resigned or neither active
 * nor newly hired. For each kept window it looks up the employee's career record, reads the
 * requested field's code and turns that code into a description through a cache shared by the
 * whole call.
 */
using Enterprise.PayrollApp.Common;
using Enterprise.PayrollApp.Common.Dto;
using Enterprise.PayrollApp.Common.Extensions;
using Enterprise.PayrollApp.Common.Helpers;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Lorrerex.Enterprise.Epayroll.IRAS;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Repository;
using Lorrerex.Enterprise.Epayroll.IRAS.Services;
using Lorrerex.Enterprise.HRMS.Reports.Dtos;

namespace Lorrerex.Enterprise.HRMS.Reports
{
    public class HeadCountReport
    {
        /// <summary>
        /// One context backs both repositories created in the constructor, so the code lookups and
        /// the career lookups share it.
        /// </summary>
        private readonly IRASDbcontext _db;
        private readonly RepositoryUtil<CODETABLE> _codeRepo;
        private readonly CareerProgressionService _careerService;


        /// <summary>
        /// The label comes from the cursor's own month, not from the window's end. For "Q", month 5
        /// gives (5-1)/3+1 = 2, so the label ends in "Q2". Any unrecognised method gets the monthly
        /// format.
        /// </summary>
        private static string GetPeriodLabel(DateTime windowStart, string processMethod) => processMethod switch
        {
            "M" => windowStart.ToString("yyyy-MM"),
            "Q" => $"{windowStart.Year}Q{((windowStart.Month - 1) / 3) + 1}",
            "Y" => $"{windowStart:yyyy}",
            _ => windowStart.ToString("yyyy-MM")
        };

        public HeadCountReport(IRASDbcontext dbContext)
        {
            _db = dbContext;
            _codeRepo = new RepositoryUtil<CODETABLE>(_db);
            _careerService = new CareerProgressionService(new RepositoryUtil<EMP_PROS>(_db));
        }


        /// <summary>
        /// Prepares the head count rows for the given employees.
        /// Each employee is evaluated per period (monthly, quarterly or yearly) within the requested date range.
        /// </summary>
        /// <param name="payload">An instance containing the field name, process method, startDate, and endDate </param>
        ///<param name="employees"> List of employees </param>
        /// <returns>A list of EmployeeHeadCount with hired, resigned and active flags per period.</returns>
        public async Task<List<EmployeeHeadCount>> PrepareData(ApiPayload payload, List<EmployeeDto> employees, CancellationToken ct = default)
        {
            if (payload is null) throw new ArgumentNullException(nameof(payload));
            if (employees == null) throw new ArgumentNullException(nameof(employees));

            // A null method defaults to monthly, and trimming and upper-casing let inputs such as
            // " q" match the switch cases.
            var processMethod = (payload.StringParam2 ?? "M").Trim().ToUpperInvariant();
            var fieldName = (payload.StringParam1 ?? string.Empty).Trim();

            if (string.IsNullOrWhiteSpace(fieldName))
                throw new ArgumentException("Field name must be provided in payload.StringParam1.", nameof(payload));

            // Room for twelve rows per employee is reserved up front, and the list still grows
            // past that if there are more windows.
            var results = new List<EmployeeHeadCount>(employees.Count * 12);

            // This cache lives for one PrepareData call and is shared by all employees, so each
            // (category, code) pair is looked up in the code table at most once per call.
            var descCache = new Dictionary<(string Category, string Code), string>();

            foreach (var x in employees)
            {
                var statusRows = await GetStatusAsync(x, payload.DtParam1, payload.DtParam2, processMethod, fieldName, descCache, ct);

                results.AddRange(statusRows);
            }

            return results;
        }

        /// <summary>
        /// The name is matched without regard to case, and any other field maps to "UNKNOWN", which
        /// is not blank and so still gets looked up.
        /// </summary>
        private static string GetCategory(string fieldName) => fieldName?.ToUpperInvariant() switch
        {
            "DEPARTMENT" => "DEP",
            "COST_CENTRE" => "CST",
            _ => "UNKNOWN"
        };

        private async Task<string> GetDescriptionAsync(string category, string code, Dictionary<(string, string), string> cache, CancellationToken ct)
        {
            // A blank category or code skips the lookup, and a null code comes back as an empty
            // string.
            if (string.IsNullOrWhiteSpace(category) || string.IsNullOrWhiteSpace(code))
                return code ?? string.Empty;

            if (cache.TryGetValue((category, code), out var cached))
                return cached;

            var row = await _codeRepo.FirstOrDefaultAsync<string>(
            q => q.CODE == code && q.CATEGORY == category,
            o => o.CODE, true);

            // If no row is found or its description is blank, the raw code is used instead. That
            // fallback is cached too, so repeated misses do not query again.
            var desc = string.IsNullOrWhiteSpace(row?.DESC) ? code : row.DESC;

            cache[(category, code)] = desc;
            return desc;
        }

        private static (DateTime windowStart, DateTime windowEnd) ComputeWindow(DateTime anchor, string processMethod)
        {
            var windowStart = anchor.FirstDayofMonth();
            // The window starts at the anchor's month start and covers one, three or twelve
            // months. For "Q" with an anchor in month 5, it spans months 5 to 7. It follows the
            // anchor, not calendar quarter boundaries.
            return processMethod switch
            {
                "M" => (windowStart, windowStart.LastDayofMonth()),
                "Q" => (windowStart, windowStart.AddMonths(2).LastDayofMonth()),
                "Y" => (windowStart, windowStart.AddMonths(11).LastDayofMonth()),
                _ => (windowStart, windowStart.LastDayofMonth())
            };
        }
        private async Task<List<EmployeeHeadCount>> GetStatusAsync(
            EmployeeDto employee,
            DateTime startDate,
            DateTime endDate,
            string processMethod,
            string fieldName,
            Dictionary<(string Category, string Desc), string> descCache,
            CancellationToken ct)
        {
            var rows = new List<EmployeeHeadCount>();

            var cursor = startDate.Date;
            // Only each window's start is compared with endDate, so the last window can run past
            // endDate.
            while (cursor <= endDate.Date)
            {
                var (windowStart, winEnd) = ComputeWindow(cursor, processMethod);

                var employeeDepartments = new EmploymentDto
                {
                    dResignationDt = employee.TERMINATION_DATE,
                    dLastPaymentDt = employee.LAST_PAYMENT_DATE,
                    dHiredDt = employee.HIRED_DATE
                };

                var employmentService = new EmploymentStatus(employeeDepartments, windowStart, winEnd);

                // Skip resigned employees entirely
                if (employmentService.isResignedEmployee)
                {
                    // The cursor moves to the day after the window on every path, which keeps the
                    // loop moving forward and stops it from repeating a window.
                    cursor = winEnd.AddDays(1);
                    continue;
                }

                // Skip employees not working in the window; those hired in it stay to count as hired
                if (!employmentService.IsActiveEmployee && !employmentService.IsCurrentMonthHiredEmployee)
                {
                    cursor = winEnd.AddDays(1);
                    continue;
                }

                // The career record is looked up as of the window start, so a change later in the
                // window does not affect that period's value.
                var dp = await _careerService.FirstOrDefaultAsync(employee.EMP_NO.Alltrim(), windowStart);

                // With no career record, the code is empty and the description becomes an empty
                // string.
                var code = dp?.GetString(fieldName) ?? string.Empty;

                var category = GetCategory(fieldName);

                var desc = await GetDescriptionAsync(category, code, descCache, ct);

                var hired = employmentService.IsCurrentMonthHiredEmployee != false ? 1 : 0;
                var resigned = employmentService.IsCurrentMonthResignedEmployee != false ? 1 : 0;
                // Active is set only when the employee was neither hired nor resigned in the
                // window. An employee hired and resigned in the same window gets both flags and is
                // not active.
                var active = hired == 0 && resigned == 0 ? 1 : 0;

                rows.Add(new EmployeeHeadCount
                {
                    EmpNo = employee.EMP_NO.Alltrim(),
                    Value = desc,          // e.g., 'Sales Dept.'
                    Period = GetPeriodLabel(cursor, processMethod),
                    Active = active,
                    Hired = hired,
                    Resigned = resigned,
                });

                cursor = winEnd.AddDays(1);
            }

            return rows;
        }


    }
}
