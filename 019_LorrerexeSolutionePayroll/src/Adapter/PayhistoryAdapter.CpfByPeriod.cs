/*
 * Builds one SQL batch that totals the YTDEMPL CPF columns OWCPFEMPEE, OWCPFEMPER, AWCPFEMPEE,
 * AWCPFEMPER and OTWAGE for each period in a range, and loads the result into dtOWAWCPFEMPEEER.
 * The Printby code in the PayhisProfileItem picks the grouping column (company, employee,
 * department or cost centre) and the filter that goes with it. Filter values come from the item
 * itself, from the ReportEngine employee-list helper, or from session entries. The finished text
 * goes to MultiCurrencyHelper.OpenTable, and a failure is reported through ErrMsg, not by
 * throwing.
 */
#region Using Directives

using CONSTANTS = Lorrerex.eSolution.ePayroll.Constants.ConstantValue;
using CONSTANTSEMPCOMP = Lorrerex.eSolution.ePayroll.BO.Constant.ConstantValue;
using Crypt = Lorrerex.eSolution.ePayroll.BO.Query;
using System;
using System.Collections.Generic;
using System.Web;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Class;

using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore;
using System.Data.SqlTypes;

using EPayrollDBDateType = Lorrerex.eSolution.Adapter.EPayrollDBDateType;
using EPayrollDBDataType = Lorrerex.eSolution.Adapter.EPayrollDBDataType;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Data.SqlClient;
using ePayrollTypes = Lorrerex.eSolution.ePayroll.Constants.ConstantValue.ePayrollTypes;


#endregion //Using Directives

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayhistoryAdapter
    {
        #region OWAWCPFEMPEEER BY DEPARTMENT n GLCODES USING BUILD PARAMETERS
        /// <summary>
        /// Method to Retrieve the report information Based on the Report Build Parameters.using Period & sum OWAWCCPF.
        /// </summary>     
        private void OWAWCPFEMPEEERByPeriod(Lorrerex.DbUtil.DbConnect DbConn, PayhisProfileItem itmPayhis, string sqlTempEmp = null)
        {
            // sqlFilter holds the whole batch. It starts empty, may get the caller's prefix, and
            // then gets exactly one SELECT from the switch.
            string sqlFilter = string.Empty;
            // The caller's text goes in front of the SELECT, followed by a line break, so it runs
            // earlier in the same batch as the report query.
            if (!String.IsNullOrEmpty(sqlTempEmp))
                sqlFilter = sqlFilter + sqlTempEmp + "\r\n ";

            // A null period becomes an empty string, and each single quote is doubled so the value
            // stays inside its SQL literal in the BETWEEN clause. For example, a null PeriodFrom
            // and PeriodTo give between '' and ''.
            string periodFrom = (itmPayhis.PeriodFrom ?? string.Empty).Replace("'", "''");
            string periodTo = (itmPayhis.PeriodTo ?? string.Empty).Replace("'", "''");

            // If Printby matches none of the cases, no SELECT is added. OpenTable then runs with
            // only the prefix, or with an empty string when there is no prefix.
            switch (itmPayhis.Printby)
            {
                #region Printby is Year
                // Totals by company: GB and GB2 are both P_HTRX.COMPANY, so there is one row for
                // each company and period.
                case "Y":
                    // Every case shares this SELECT shape. AMOUNT is built from characters 5 and 6
                    // of the trimmed PERIOD, so a period such as 202403 gives 03, then the number
                    // 3, then AMOUNT3. The PAYCODE = 'BASIC' condition limits which P_HTRX rows
                    // join to YTDEMPL, because each extra matching row would repeat the YTDEMPL
                    // amounts in the SUMs. TRIAL_RUN IS NULL is tested separately because NULL <>
                    // 'T' is not true in SQL, so those rows would be dropped without it.
                    sqlFilter = sqlFilter + "Select SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OWCPFEMPEE", EPayrollSession.IsEncrypt) + ",0)) as OWCPFEMPEE,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OWCPFEMPER", EPayrollSession.IsEncrypt) + ",0)) as OWCPFEMPER,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.AWCPFEMPEE", EPayrollSession.IsEncrypt) + ",0)) as AWCPFEMPEE,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.AWCPFEMPER", EPayrollSession.IsEncrypt) + ",0)) as AWCPFEMPER, SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OTWAGE", EPayrollSession.IsEncrypt) + ",0)) AS OTWAGE, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.COMPANY GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' " + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + periodFrom + "' and '" + periodTo + "' and P_HTRX.CYCLE in('" + itmPayhis.Cycle + "') \r\nand(OWCPFEMPEE <> 0 or AWCPFEMPEE <> 0 or OWCPFEMPER <> 0 or AWCPFEMPER <> 0)\r\n" +
                              "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                         "Group by  P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                         "ORDER BY GB,GB2, AMOUNT";

                    // Whatever XQuery and UQuery add must be empty or end in whitespace, because
                    // the next clause starts with "and" with no space before it. ORDER BY AMOUNT
                    // compares text, so AMOUNT10 sorts before AMOUNT2.
                    break;
                #endregion

                #region Printby is Individual Department
                // Totals by employee, limited to the employee list taken from the profile item.
                case "DD":
                    // EmpNoFrom and EmpNoTo are trimmed before use, so both must be non-null or
                    // Trim throws. The returned string is placed inside YTDEMPL.EMP_CODE IN (...),
                    // so it must be valid SQL list or subquery text.
                    string sqlCount = ReportEngine.GetEmployeeListQueryString(itmPayhis.EmployeeList, itmPayhis.EmpNoFrom.Trim(), itmPayhis.EmpNoTo.Trim());

                    // Differs from the year case only in three places: GB is P_HTRX.EMPCODE, there
                    // is an extra EMP_CODE IN filter, and the GROUP BY includes EMPCODE, which
                    // gives one row for each employee, company and period. The Cycle value goes
                    // inside a single quoted literal of the IN list.
                    sqlFilter = sqlFilter + "Select SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OWCPFEMPEE", EPayrollSession.IsEncrypt) + ",0)) as OWCPFEMPEE,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OWCPFEMPER", EPayrollSession.IsEncrypt) + ",0)) as OWCPFEMPER,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.AWCPFEMPEE", EPayrollSession.IsEncrypt) + ",0)) as AWCPFEMPEE,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.AWCPFEMPER", EPayrollSession.IsEncrypt) + ",0)) as AWCPFEMPER, SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OTWAGE", EPayrollSession.IsEncrypt) + ",0)) AS OTWAGE, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND YTDEMPL.EMP_CODE IN (" + sqlCount + ") " + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + periodFrom + "' and '" + periodTo + "' and P_HTRX.CYCLE in('" + itmPayhis.Cycle + "') \r\nand(OWCPFEMPEE <> 0 or AWCPFEMPEE <> 0 or OWCPFEMPER <> 0 or AWCPFEMPER <> 0)\r\n" +
                             "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                            "Group by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                            "ORDER BY GB,GB2, AMOUNT";

                    break;
                #endregion

                #region Printby is Individual Cost Centre
                // Produces the same SQL text as the DD case: it groups by employee code, not by
                // cost centre, and filters on the same employee list.
                case "CD":
                    // Has the same preconditions as the DD case: EmpNoFrom and EmpNoTo must be
                    // non-null before Trim is called.
                    string sqlCount1 = ReportEngine.GetEmployeeListQueryString(itmPayhis.EmployeeList, itmPayhis.EmpNoFrom.Trim(), itmPayhis.EmpNoTo.Trim());

                    sqlFilter = sqlFilter + "Select SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OWCPFEMPEE", EPayrollSession.IsEncrypt) + ",0)) as OWCPFEMPEE,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OWCPFEMPER", EPayrollSession.IsEncrypt) + ",0)) as OWCPFEMPER,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.AWCPFEMPEE", EPayrollSession.IsEncrypt) + ",0)) as AWCPFEMPEE,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.AWCPFEMPER", EPayrollSession.IsEncrypt) + ",0)) as AWCPFEMPER, SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OTWAGE", EPayrollSession.IsEncrypt) + ",0)) AS OTWAGE, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND YTDEMPL.EMP_CODE IN (" + sqlCount1 + ") " + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + periodFrom + "' and '" + periodTo + "' and P_HTRX.CYCLE in('" + itmPayhis.Cycle + "') \r\nand(OWCPFEMPEE <> 0 or AWCPFEMPEE <> 0 or OWCPFEMPER <> 0 or AWCPFEMPER <> 0)\r\n" +
                            "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                             "Group by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                             "ORDER BY GB,GB2, AMOUNT";

                    break;
                #endregion

                #region Printby is Department
                // Totals by department for the departments held in the session, giving one row for
                // each department, company and period.
                case "D":
                    // The session entry must exist before this call, or ToString on null throws.
                    // Its text goes straight into P_HTRX.DEPARTMENT IN (...), so it must already
                    // be a valid SQL list.
                    string strDepartment = System.Web.HttpContext.Current.Session["PayHistory_Department"].ToString();
                    // GB is P_HTRX.DEPARTMENT here. The department filter sits after the BASIC
                    // paycode condition and before the token and UQuery text.
                    sqlFilter = sqlFilter + "Select SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OWCPFEMPEE", EPayrollSession.IsEncrypt) + ",0)) as OWCPFEMPEE,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OWCPFEMPER", EPayrollSession.IsEncrypt) + ",0)) as OWCPFEMPER,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.AWCPFEMPEE", EPayrollSession.IsEncrypt) + ",0)) as AWCPFEMPEE,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.AWCPFEMPER", EPayrollSession.IsEncrypt) + ",0)) as AWCPFEMPER, SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OTWAGE", EPayrollSession.IsEncrypt) + ",0)) AS OTWAGE, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.DEPARTMENT GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND P_HTRX.DEPARTMENT IN (" + strDepartment + ") " + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + periodFrom + "' and '" + periodTo + "' and P_HTRX.CYCLE in('" + itmPayhis.Cycle + "') \r\nand(OWCPFEMPEE <> 0 or AWCPFEMPEE <> 0 or OWCPFEMPER <> 0 or AWCPFEMPER <> 0)\r\n" +
                            "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                            "Group by P_HTRX.DEPARTMENT, P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                            "ORDER BY GB,GB2, AMOUNT";

                    break;
                #endregion

                #region Printby is Cost Centre
                // Totals by cost centre for the cost centres held in the session, giving one row
                // for each cost centre, company and period.
                case "C":
                    // Like the department entry, this session value must be present and already in
                    // SQL list form, because it is placed inside P_HTRX.COSTCENTER IN (...)
                    // unchanged.
                    string strCoscentre = System.Web.HttpContext.Current.Session["PayHistory_CostCentre"].ToString();

                    // GB is P_HTRX.COSTCENTER here, and the GROUP BY matches it so that every
                    // non-aggregated SELECT column is grouped.
                    sqlFilter = sqlFilter + "Select SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OWCPFEMPEE", EPayrollSession.IsEncrypt) + ",0)) as OWCPFEMPEE,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OWCPFEMPER", EPayrollSession.IsEncrypt) + ",0)) as OWCPFEMPER,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.AWCPFEMPEE", EPayrollSession.IsEncrypt) + ",0)) as AWCPFEMPEE,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.AWCPFEMPER", EPayrollSession.IsEncrypt) + ",0)) as AWCPFEMPER, SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OTWAGE", EPayrollSession.IsEncrypt) + ",0)) AS OTWAGE, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.COSTCENTER GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND P_HTRX.COSTCENTER IN (" + strCoscentre + ") " + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + periodFrom + "' and '" + periodTo + "' and P_HTRX.CYCLE in('" + itmPayhis.Cycle + "') \r\nand(OWCPFEMPEE <> 0 or AWCPFEMPEE <> 0 or OWCPFEMPER <> 0 or AWCPFEMPER <> 0)\r\n" +
                           "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                           "Group by P_HTRX.COSTCENTER, P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                           "ORDER BY GB,GB2, AMOUNT";


                    break;
                #endregion

                #region Printby is Employee
                // Totals by employee. It produces the same query as the DD and CD cases, with its
                // own copy of the employee-list string.
                case "E":


                    // Built the same way as in the DD case. EmpNoFrom and EmpNoTo must not be
                    // null.
                    string sqlCount2 = ReportEngine.GetEmployeeListQueryString(itmPayhis.EmployeeList, itmPayhis.EmpNoFrom.Trim(), itmPayhis.EmpNoTo.Trim());

                    sqlFilter = sqlFilter + "Select SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OWCPFEMPEE", EPayrollSession.IsEncrypt) + ",0)) as OWCPFEMPEE,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OWCPFEMPER", EPayrollSession.IsEncrypt) + ",0)) as OWCPFEMPER,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.AWCPFEMPEE", EPayrollSession.IsEncrypt) + ",0)) as AWCPFEMPEE,SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.AWCPFEMPER", EPayrollSession.IsEncrypt) + ",0)) as AWCPFEMPER, SUM(ISNULL(" + Crypt.Decrypt("YTDEMPL.OTWAGE", EPayrollSession.IsEncrypt) + ",0)) AS OTWAGE, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND YTDEMPL.EMP_CODE IN (" + sqlCount2 + ") " + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + periodFrom + "' and '" + periodTo + "' and P_HTRX.CYCLE in('" + itmPayhis.Cycle + "') \r\nand(OWCPFEMPEE <> 0 or AWCPFEMPEE <> 0 or OWCPFEMPER <> 0 or AWCPFEMPER <> 0)\r\n" +
                             "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                           "Group by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                           "ORDER BY GB,GB2, AMOUNT";


                    break;
                    #endregion
            }

            // OpenTable runs the whole batch, prefix included, and fills dtOWAWCPFEMPEEER by
            // reference. A false return means the query did not load.
            if (!this.MultiCurrencyHelper.OpenTable(DbConn, sqlFilter, ref dtOWAWCPFEMPEEER))
            {
                // The connection's error text is copied to ErrMsg, and the method returns without
                // throwing, so callers must check ErrMsg to notice a failure.
                this.ErrMsg = DbConn.ErrMsg;
            }
        }
        #endregion
    }
}
