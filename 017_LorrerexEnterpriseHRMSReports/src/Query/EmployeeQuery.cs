/*
 * Loads employee rows for a request payload. It turns the payload into prepared filters, builds a
 * period view query from those filters, runs the query as SQL through the shared database context
 * and collects the rows into a list.
 */
using Enterprise.PayrollApp.Common.Dto;
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Helpers;
using Lorrerex.Enterprise.Epayroll.IRAS.Services;

namespace Lorrerex.Enterprise.HRMS.Reports.Query
{
	public class EmployeeQuery
    {
        private readonly IRASDbcontext _IRASDbcontext;
        public EmployeeQuery(IRASDbcontext IRASDbcontext)
        {
            _IRASDbcontext = IRASDbcontext;
        }
        public async Task<IEnumerable<EmployeeDto>> GetEmployees(ApiPayload ApiPayload)
        {
            var UserQueryService = new UserQueryService(_IRASDbcontext);
            var preparedFilters = await UserQueryService.PrepareFilters(ApiPayload, true);

            // The filters must be prepared first, because the query text is built from them.
            FormattableString strGetEmployees = QueryStringFormatter.fnGetEmployeeViewByPeriod(preparedFilters);
            var sqlQuery = QueryHelper.SqlQuery<EmployeeDto>(_IRASDbcontext, strGetEmployees);
            // ToListAsync runs the query once and buffers every row, so enumerating the result
            // later does not touch the database again.
            return await sqlQuery.ToListAsync();
        }
    }
}
