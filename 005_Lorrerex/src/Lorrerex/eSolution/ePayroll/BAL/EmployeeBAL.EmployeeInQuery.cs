/*
 * Builds the text of a SQL query that selects distinct trimmed employee numbers with service rows
 * for a payroll period, adding filter fragments from the Query object and an optional employee
 * number range; the string is returned, not run.
 */
using EpayrollServiceLibrary;
using ObjectLayer;
using System;
using System.ServiceModel;
using System.Web;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        public string GetEmployeeInQuery(string period, string empFrom, string empTo, Query query)
        {
            // Trimming also changes query.Period itself, and the year check below reads its first
            // four characters.
            query.Period = period.Trim();
            string s_query = "SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV \r\n INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO\r\n WHERE EMPLOYEE.EMP_NO<>'' ";

            if (!string.IsNullOrEmpty(query.UQuery.Trim()))
                s_query += query.UQuery.Trim();


            // A non-empty PeriodIn list replaces the single-period match.
            if (!string.IsNullOrEmpty(query.PeriodIn.Trim()))
                s_query += " AND EMPSERV.PERIOD IN (" + query.PeriodIn.Trim() + ")";
            else
                s_query += "\r\n AND EMPSERV.PERIOD = '" + query.Period.Trim().Replace("'", "''") + "'";

            // Keeps employees with no last payment date, one equal to 1900-01-01, or one whose
            // year is not before the period's first four characters; for example, period 2023xx
            // passes a 2023 or later payment.
            s_query += query.XQuery + "\r\n AND (\r\n LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR LEFT('" + query.Period.ToString().Trim().Replace("'", "''") + "',4) <=YEAR(LAST_PAYMENT_DATE)) ";
            s_query += query.WQuery;
            // With both bounds the range uses BETWEEN, with one bound an open-ended comparison,
            // and with neither bound no range filter is added.
            s_query += !(string.IsNullOrEmpty(empFrom) || string.IsNullOrEmpty(empTo)) ? " AND EMPLOYEE.EMP_NO BETWEEN '" + empFrom.Replace("'", "''") + "' AND '" + empTo.Replace("'", "''") + "' " :
                !string.IsNullOrEmpty(empFrom) ? "AND EMPLOYEE.EMP_NO >= '" + empFrom.Replace("'", "''") + "' " :
                !string.IsNullOrEmpty(empTo) ? "AND EMPLOYEE.EMP_NO <= '" + empTo.Replace("'", "''") + "' " : "";


            return s_query;
        }
    }
}
