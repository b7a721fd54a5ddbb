/*
 * Produces leave-costing report tables, and runs a few leave queries and updates, against a
 * payroll database through a DbConnect object. The costing methods send one large, mostly
 * identical parameter set to stored procedures several times, changing chiefly the leave code, the
 * ReportFormat value and a zero-balance SQL fragment, and each result fills its own DataTable.
 * Where both annual and lieu results are fetched they are merged, and some methods then derive
 * employer-cost and average columns row by row from a per-employee EMPLOYER_MAX lookup. Every
 * database call reuses the instance field param and is followed by a check of dbconn.ErrMsg that
 * throws when it is not blank.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Holds the leave costing reports, the resignation leave query and two EMPLIEU updates.
    /// DefaultDate is fixed per instance, and param is overwritten before each database call, so
    /// concurrent calls on one instance would write the same field.
    /// </summary>
    public class EmpLvtxDAL
    {
        /// <summary>
        /// Parameter set for the next database call, keyed by dbconn.ParamSyntax plus a name. Each
        /// method assigns a fresh dictionary right before each call rather than editing the
        /// previous one. The resignation query and the two update methods set it back to null in
        /// their finally blocks.
        /// </summary>
        private Dictionary<string, object> param;

        public EmpLvtxDAL()
        {
        }

        public const string tablename = "Emp_LVTX";
        /// <summary>
        /// Fixed date of 1 January 1900, parsed once per instance. The costing procedures receive
        /// it under the DefaultDate key, formatted as MM-dd-yyyy, which gives "01-01-1900". Day and
        /// month are both 01, so the parse yields the same date whether the culture reads the day
        /// or the month first.
        /// </summary>
        private DateTime DefaultDate = Convert.ToDateTime("01/01/1900");

        /// <summary>
        /// Builds the brought-forward accrual costing report from SP_GET_LEAVE_BF_ACCRUAL alone.
        /// The procedure is called with ReportFormat D for per-employee detail rows and O for the
        /// SubCount table, and with S for a summary table only when ReportType is S. Each detail
        /// row then gets Employer_CPF and Total_AMT from the employee's EMPLOYER_MAX rate, and one
        /// GTotal row sums four columns. Summary rows take their two cost columns from detail rows
        /// of the same group. The DataSet holds the detail or summary table, then SubCount, then
        /// GTotal.
        /// </summary>
        public DataSet LoadCostingReport_BFACCRUAL(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Cycle cycle,
            Lorrerex.eSolution.ePayroll.BO.LeaveCost leavecost, Lorrerex.eSolution.ePayroll.BO.Department Department, Lorrerex.eSolution.ePayroll.BO.Code Code,
            Lorrerex.eSolution.ePayroll.BO.ReportUtility ReportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period,
            DbConnect dbconn)
        {
            DataSet ds = new DataSet();
            // The detail and summary tables share the name LeaveCosting. Only one of them is added
            // to the DataSet at the end, because a DataSet cannot hold two tables with the same
            // name.
            DataTable dtDetailes = new DataTable("LeaveCosting");
            DataTable dtInterim = new DataTable("LeaveCosting");
            DataTable dtEmpCountCODE = new DataTable("SubCount");
            // First day of the report month. Convert.ToInt32 throws on a non-numeric Year or
            // Month, and the DateTime constructor throws for a month outside 1 to 12, so bad
            // period input fails here before any database call. Its abbreviated month name builds
            // the Desc value, for example Mar/2024.
            DateTime currdesc = new DateTime(Convert.ToInt32(period.Year), Convert.ToInt32(period.Month), 1);
            string colname1 = String.Empty;
            string colname2 = String.Empty;

            try
            {

                int totalGB = 0;
                totalGB = (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && ReportUtil.GroupBy1 != "") ? totalGB + 1 : totalGB;
                totalGB = (!String.IsNullOrEmpty(ReportUtil.GroupBy2) && ReportUtil.GroupBy2.Trim() != "") ? totalGB + 1 : totalGB;
                // Rewrites the grouping code COMPANY to COM on the caller's ReportUtil object, so
                // the caller sees the changed value afterwards. Running it again on COM leaves the
                // value unchanged. The rewritten code is what reaches both the field lookup and
                // the GB1/GB2 parameters.
                ReportUtil.GroupBy1 = (ReportUtil.GroupBy1 == "COMPANY") ? "COM" : ReportUtil.GroupBy1;
                ReportUtil.GroupBy2 = (ReportUtil.GroupBy2 == "COMPANY") ? "COM" : ReportUtil.GroupBy2;

                // Each grouping code passes through MiscDAL.RemoveAllKeyValue and then
                // EmpServDAL.GetFieldNamebyCode. The results go to the procedures as COLUMNNAME1
                // and COLUMNNAME2, next to the raw codes in GB1 and GB2.
                string gb1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(ReportUtil.GroupBy1));
                string gb2 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(ReportUtil.GroupBy2));
                // When IncludeFlag reads TRUE, builds an SQL fragment that keeps employees with no
                // termination date or one on or after the first of the period month. Period value
                // 202403 gives year 2024 and month 03, so the fragment ends with >= '2024-03-01'.
                // A period value shorter than six characters, or with non-digits in those places,
                // makes Substring or int.Parse throw. When the flag is not TRUE the fragment is
                // empty.
                string includeFilter = (ReportUtil.IncludeFlag.ToString().ToUpper() == "TRUE") ? "AND (EMPLOYEE.TERMINATION_DATE = '' OR EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE >= '" + new DateTime(int.Parse(period.Value.ToString().Trim().Substring(0, 4)), int.Parse(period.Value.ToString().Trim().Substring(4, 2)), 1).ToString("yyyy-MM-dd") + "')" : String.Empty;

                // Parameter set for the detail call. ZeroPay is always empty in this method, and
                // ReportFormat D selects the detail result. The later calls repeat every key and
                // change only ReportFormat.
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                    { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                    { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                    { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                    { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                    { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                    { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                    { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                    { dbconn.ParamSyntax + "ZeroPay", "" },
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                    { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                    { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                    { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                    { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                    { dbconn.ParamSyntax + "Year", period.Year },
                    { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT1 },
                    { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                    { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                    { dbconn.ParamSyntax + "ReportFormat", "D" },
                    { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy },
                };

                // Fills dtDetailes with one row per employee. Failure is detected through
                // dbconn.ErrMsg, whose trimmed text becomes the exception message, and a throw
                // here skips every later step.
                var resultDtl = dbconn.ExecuteStoredProcedure("SP_GET_LEAVE_BF_ACCRUAL", dtDetailes, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
                dtDetailes.TableName = "LeaveCosting";

                // Same parameters as the detail call except ReportFormat O. The dictionary is
                // rebuilt whole rather than changing one entry.
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                    { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                    { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                    { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                    { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                    { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                    { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                    { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                    { dbconn.ParamSyntax + "ZeroPay", "" },
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                    { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                    { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                    { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                    { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                    { dbconn.ParamSyntax + "Year", period.Year },
                    { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT1 },
                    { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                    { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                    { dbconn.ParamSyntax + "ReportFormat", "O" },
                    { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy },
                };

                // The O-format result fills dtEmpCountCODE, which is renamed SubCount and returned
                // whatever the ReportType is.
                var resultEmpCountCODE = dbconn.ExecuteStoredProcedure("SP_GET_LEAVE_BF_ACCRUAL", dtEmpCountCODE, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
                dtEmpCountCODE.TableName = "SubCount";

                // The S-format call runs only for summary reports. In detail mode dtInterim stays
                // empty and is never added to the DataSet.
                if (ReportUtil.ReportType == "S")
                {
                    param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                        { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                        { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                        { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                        { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                        { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                        { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                        { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                        { dbconn.ParamSyntax + "ZeroPay", "" },
                        { dbconn.ParamSyntax + "PERIOD", period.Value },
                        { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                        { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                        { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                        { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                        { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                        { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                        { dbconn.ParamSyntax + "HideWage", query.WQuery },
                        { dbconn.ParamSyntax + "Year", period.Year },
                        { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT1 },
                        { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                        { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                        { dbconn.ParamSyntax + "ReportFormat", "S" },
                        { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy },
                    };

                    // Summary rows land in dtInterim. Their Employer_CPF and Total_AMT cells are
                    // overwritten later from the detail rows, so the procedure's own values for
                    // those two columns do not reach the output.
                    var resultInterim = dbconn.ExecuteStoredProcedure("SP_GET_LEAVE_BF_ACCRUAL", dtInterim, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
                    dtInterim.TableName = "LeaveCosting";
                }

                // dtEmployerMax is replaced with a new table for each employee inside the loop, so
                // a rate from one employee never carries into the next.
                DataTable dtEmployerMax = new DataTable();
                DataTable dtGTotal = new DataTable("GTotal");
                // The GTotal columns are double with DefaultValue 0. The single row from NewRow
                // therefore starts at zero in every column, and the first Convert.ToDecimal in the
                // loop reads 0 rather than DBNull.
                dtGTotal.Columns.Add("LEV_BAL", typeof(double));
                dtGTotal.Columns["LEV_BAL"].DefaultValue = 0;
                dtGTotal.Columns.Add("LEV_BAL_AMT", typeof(double));
                dtGTotal.Columns["LEV_BAL_AMT"].DefaultValue = 0;
                dtGTotal.Columns.Add("Employer_CPF", typeof(double));
                dtGTotal.Columns["Employer_CPF"].DefaultValue = 0;
                dtGTotal.Columns.Add("Total_AMT", typeof(double));
                dtGTotal.Columns["Total_AMT"].DefaultValue = 0;
                dtGTotal.Rows.Clear();
                // The total row is created detached and filled in place while iterating. It is
                // added to dtGTotal only after the loop.
                DataRow rowGTotal = dtGTotal.NewRow();

                // Makes one SP_RETRIEVE_EMPLOYER_MAX call per detail row, so round trips grow with
                // the row count. The loop reads EMP_NO, LEV_BAL and BF_LEV_BAL_AMT and writes
                // Employer_CPF and Total_AMT, so all of those columns must exist in the detail
                // result.
                for (int i = 0; i < dtDetailes.Rows.Count; i++)
                {
                    dtEmployerMax = new DataTable();
                    param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "EMP_NO", dtDetailes.Rows[i]["EMP_NO"].ToString().Trim() },
                        { dbconn.ParamSyntax + "Period", period.Value }
                    };
                    // Looks up the employer rate for this employee and period. Only the first
                    // returned row is ever read.
                    dbconn.ExecuteStoredProcedure("SP_RETRIEVE_EMPLOYER_MAX", dtEmployerMax, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                    // When the lookup returns no row, a row with EMPLOYER_MAX 0 is added, so the
                    // calculation still runs and gives an employer amount of 0. Setting that cell
                    // requires the EMPLOYER_MAX column to exist in the empty result's schema.
                    if (dtEmployerMax.Rows.Count == 0)
                    {
                        //add a row of 00.00 => Max.
                        dtEmployerMax.Rows.Add();
                        dtEmployerMax.Rows[0]["EMPLOYER_MAX"] = 0;
                    }

                    //Employer cpf
                    dtDetailes.Rows[i]["Employer_CPF"] = Convert.ToDecimal(string.Format("{0:0.00}", Math.Round(Convert.ToDecimal(dtDetailes.Rows[i]["BF_LEV_BAL_AMT"]) * Convert.ToDecimal(dtEmployerMax.Rows[0]["EMPLOYER_MAX"]) / Convert.ToDecimal(100))));

                    // Employer_CPF, set just before, is BF_LEV_BAL_AMT times EMPLOYER_MAX divided
                    // by 100, rounded by Math.Round to a whole number and then written with two
                    // decimals. For example, 1234.50 × 17 / 100 = 209.865, which becomes 210.00.
                    // Total_AMT adds that to the balance amount: 1234.50 + 210.00 = 1444.50. A
                    // DBNull in either source cell makes Convert.ToDecimal throw.
                    dtDetailes.Rows[i]["Total_AMT"] = Convert.ToDecimal(string.Format("{0:0.00}", (Convert.ToDecimal(dtDetailes.Rows[i]["BF_LEV_BAL_AMT"]) + Convert.ToDecimal(dtDetailes.Rows[i]["Employer_CPF"]))));

                    rowGTotal["LEV_BAL"] = Convert.ToDecimal(rowGTotal["LEV_BAL"]) + Convert.ToDecimal(dtDetailes.Rows[i]["LEV_BAL"]);
                    // The grand total's LEV_BAL_AMT is summed from the detail rows' BF_LEV_BAL_AMT
                    // column. Each decimal sum is written back into a double column.
                    rowGTotal["LEV_BAL_AMT"] = Convert.ToDecimal(rowGTotal["LEV_BAL_AMT"]) + Convert.ToDecimal(dtDetailes.Rows[i]["BF_LEV_BAL_AMT"]);
                    rowGTotal["Employer_CPF"] = Convert.ToDecimal(rowGTotal["Employer_CPF"]) + Convert.ToDecimal(dtDetailes.Rows[i]["Employer_CPF"]);
                    rowGTotal["Total_AMT"] = Convert.ToDecimal(rowGTotal["Total_AMT"]) + Convert.ToDecimal(dtDetailes.Rows[i]["Total_AMT"]);
                }

                if (ReportUtil.ReportType == "S")
                {
                    //Summary
                    foreach (DataRow dr in dtInterim.Rows)
                    {
                        // In summary mode, each summary row's Employer_CPF becomes the sum over
                        // detail rows with the same GB1 and GB2. Single quotes are doubled to fit
                        // DataTable expression syntax, so a group value O'Neil appears as
                        // 'O''Neil' in the filter instead of ending the string.
                        dr["Employer_CPF"] = dtDetailes.Compute("SUM(Employer_CPF)", "GB1='" + dr["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dr["GB2"].ToString().Replace("'", "''") + "' ");
                        // Total_AMT of the summary row gets the same per-group sum. When no detail
                        // row matches, Compute returns DBNull and that is what gets stored.
                        dr["Total_AMT"] = dtDetailes.Compute("SUM(Total_AMT)", "GB1='" + dr["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dr["GB2"].ToString().Replace("'", "''") + "' ");
                    }
                }

                // The total row is added even when there are no detail rows, which leaves a single
                // row of zeros.
                dtGTotal.Rows.Add(rowGTotal);

                // Exactly one LeaveCosting table is added. The order is always cost table, then
                // SubCount, then GTotal.
                if (ReportUtil.ReportType == "S")
                    ds.Tables.Add(dtInterim);
                else
                    ds.Tables.Add(dtDetailes);
                ds.Tables.Add(dtEmpCountCODE);
                ds.Tables.Add(dtGTotal);

            }

            catch (Exception ex)
            {
                // Every failure, including a non-blank ErrMsg, leaves the method here, so the
                // caller never receives a partly built DataSet.
                throw ex;
            }

            return ds;
        }

        /// <summary>
        /// Builds the FORMAT1 costing report by running each query twice: once against
        /// SP_GET_GENERAL_LEAVE_FORMAT1 with leave code CAT1, and once against
        /// SP_GET_LIEU_LEAVE_FORMAT1 with CAT2. Each pair is merged: D rows form the detail table,
        /// O rows LeaveSubCount, Sub rows the SubCount headcounts, and S rows the summary when
        /// ReportType is S. Employer cost, total and monthly average are then computed per detail
        /// row. When custzComp equals the one customisation code tested below, five extra _C
        /// columns are also computed and totalled.
        /// </summary>
        public DataSet LoadCostingReport1(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Cycle cycle,
            Lorrerex.eSolution.ePayroll.BO.LeaveCost leavecost, Lorrerex.eSolution.ePayroll.BO.Department Department, Lorrerex.eSolution.ePayroll.BO.Code Code,
            Lorrerex.eSolution.ePayroll.BO.ReportUtility ReportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period,
            DbConnect dbconn, string custzComp)
        {
            DataSet ds = new DataSet();
            DataTable dtDetailes = new DataTable("LeaveCosting");
            DataTable dtInterim = new DataTable("LeaveCosting");
            DataTable dtEmpCountCODE = new DataTable("SubCount");
            // Holds the merged O-format rows and is returned as LeaveSubCount in every report
            // type.
            DataTable dtLvlEmpCountCODE = new DataTable("LeaveSubCount");
            DateTime currdesc = new DateTime(Convert.ToInt32(period.Year), Convert.ToInt32(period.Month), 1);
            string colname1 = String.Empty;
            string colname2 = String.Empty;

            try
            {
                int totalGB = 0;
                totalGB = (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && ReportUtil.GroupBy1 != "") ? totalGB + 1 : totalGB;
                totalGB = (!String.IsNullOrEmpty(ReportUtil.GroupBy2) && ReportUtil.GroupBy2.Trim() != "") ? totalGB + 1 : totalGB;

                ReportUtil.GroupBy1 = (ReportUtil.GroupBy1 == "COMPANY") ? "COM" : ReportUtil.GroupBy1;
                ReportUtil.GroupBy2 = (ReportUtil.GroupBy2 == "COMPANY") ? "COM" : ReportUtil.GroupBy2;

                string gb1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(ReportUtil.GroupBy1));
                string gb2 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(ReportUtil.GroupBy2));
                // When PrintZeroPayEmployee reads TRUE, this line break plus AND (A.LEV_BAL) > 0
                // is sent as ZeroPay, but only to the lieu calls. Every annual call in this method
                // passes an empty ZeroPay.
                string printZeroPayAnnu = (ReportUtil.PrintZeroPayEmployee.ToString().ToUpper() == "TRUE") ? "\r\n AND (A.LEV_BAL) > 0" : String.Empty;
                string includeFilter = (ReportUtil.IncludeFlag.ToString().ToUpper() == "TRUE") ? "AND (EMPLOYEE.TERMINATION_DATE = '' OR EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE >= '" + new DateTime(int.Parse(period.Value.ToString().Trim().Substring(0, 4)), int.Parse(period.Value.ToString().Trim().Substring(4, 2)), 1).ToString("yyyy-MM-dd") + "')" : String.Empty;

                DataTable dtAnnu = new DataTable();

                // Annual detail parameters: LeaveCode is CAT1, ZeroPay is empty and ReportFormat
                // is D. EncashmentCap carries ReportUtil.nDay, a key the accrual report does not
                // send.
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                    { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                    { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                    { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                    { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                    { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                    { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                    { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                    { dbconn.ParamSyntax + "ZeroPay", "" },
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                    { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                    { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                    { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                    { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                    { dbconn.ParamSyntax + "Year", period.Year },
                    { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT1 },
                    { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                    { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                    { dbconn.ParamSyntax + "ReportFormat", "D" },
                    { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy },
                    { dbconn.ParamSyntax + "EncashmentCap", ReportUtil.nDay },
                };

                // The general-leave procedure fills dtAnnu with the annual detail rows.
                var resultAnnu = dbconn.ExecuteStoredProcedure("SP_GET_GENERAL_LEAVE_FORMAT1", dtAnnu, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                DataTable dsLieu = new DataTable();

                // Lieu detail parameters. They differ from the annual set only in LeaveCode CAT2
                // and the ZeroPay fragment.
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                    { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                    { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                    { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                    { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                    { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                    { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                    { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                    { dbconn.ParamSyntax + "ZeroPay", printZeroPayAnnu },
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                    { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                    { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                    { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                    { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                    { dbconn.ParamSyntax + "Year", period.Year },
                    { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT2 },
                    { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                    { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                    { dbconn.ParamSyntax + "ReportFormat", "D" },
                    { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy },
                    { dbconn.ParamSyntax + "EncashmentCap", ReportUtil.nDay },
                };

                // Lieu detail rows go into dsLieu. Merging waits until both results are in.
                var resultLieu = dbconn.ExecuteStoredProcedure("SP_GET_LIEU_LEAVE_FORMAT1", dsLieu, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                //combine the detail table
                {
                    // The merged table takes the annual result's schema. Annual rows come first,
                    // then lieu rows. Rows whose LEAVE_CODE_D is blank after trimming, including
                    // DBNull, are left out from both sources.
                    dtDetailes = dtAnnu.Clone();
                    foreach (DataRow dr in dtAnnu.Rows)
                        if (dr["LEAVE_CODE_D"].ToString().Trim() != "") dtDetailes.ImportRow(dr);
                    foreach (DataRow dr in dsLieu.Rows)
                        if (dr["LEAVE_CODE_D"].ToString().Trim() != "") dtDetailes.ImportRow(dr);
                    DataView dv = dtDetailes.DefaultView;
                    // The sort string puts GB1 and GB2 before the caller's OrderBy, so OrderBy
                    // EMP_NO gives GB1,GB2,EMP_NO and rows from both sources interleave within
                    // each group. An OrderBy naming a column the table lacks makes the sort throw.
                    dv.Sort = "GB1,GB2," + ReportUtil.OrderBy; //alphabet sorting ASC is default
                    // ToTable copies the rows in view order into a new table, which replaces the
                    // unsorted merge. The name is set again right after.
                    dtDetailes = dv.ToTable();

                    dtDetailes.TableName = "LeaveCosting";
                }

                // O-format pair, annual first. Their filtered rows become LeaveSubCount.
                DataTable dtAnnuLvlCount = new DataTable();

                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                    { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                    { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                    { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                    { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                    { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                    { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                    { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                    { dbconn.ParamSyntax + "ZeroPay", "" },
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                    { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                    { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                    { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                    { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                    { dbconn.ParamSyntax + "Year", period.Year },
                    { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT1 },
                    { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                    { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                    { dbconn.ParamSyntax + "ReportFormat", "O" },
                    { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy },
                    { dbconn.ParamSyntax + "EncashmentCap", ReportUtil.nDay },
                };

                var resultAnnuLvlCount = dbconn.ExecuteStoredProcedure("SP_GET_GENERAL_LEAVE_FORMAT1", dtAnnuLvlCount, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                DataTable dsLieuLvlCount = new DataTable();

                // Lieu O-format parameters use CAT2 and the ZeroPay fragment, as in the lieu
                // detail call.
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                    { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                    { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                    { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                    { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                    { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                    { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                    { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                    { dbconn.ParamSyntax + "ZeroPay", printZeroPayAnnu },
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                    { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                    { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                    { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                    { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                    { dbconn.ParamSyntax + "Year", period.Year },
                    { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT2 },
                    { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                    { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                    { dbconn.ParamSyntax + "ReportFormat", "O" },
                    { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy },
                    { dbconn.ParamSyntax + "EncashmentCap", ReportUtil.nDay },
                };

                var resultLieuLvlCount = dbconn.ExecuteStoredProcedure("SP_GET_LIEU_LEAVE_FORMAT1", dsLieuLvlCount, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                //combine the leave headcount
                dtLvlEmpCountCODE = dtAnnuLvlCount.Clone();
                // Uses the same blank LEAVE_CODE_D filter as the detail merge but no sorting, so
                // annual count rows precede lieu count rows.
                foreach (DataRow dr in dtAnnuLvlCount.Rows)
                    if (dr["LEAVE_CODE_D"].ToString().Trim() != "") dtLvlEmpCountCODE.ImportRow(dr);
                foreach (DataRow dr in dsLieuLvlCount.Rows)
                    if (dr["LEAVE_CODE_D"].ToString().Trim() != "") dtLvlEmpCountCODE.ImportRow(dr);
                dtLvlEmpCountCODE.TableName = "LeaveSubCount";

                // Sub-format pair. Their per-group EMPCOUNT values are added together below to
                // form SubCount.
                DataTable dtAnnuCount = new DataTable();

                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                    { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                    { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                    { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                    { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                    { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                    { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                    { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                    { dbconn.ParamSyntax + "ZeroPay", "" },
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                    { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                    { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                    { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                    { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                    { dbconn.ParamSyntax + "Year", period.Year },
                    { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT1 },
                    { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                    { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                    { dbconn.ParamSyntax + "ReportFormat", "Sub" },
                    { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy },
                    { dbconn.ParamSyntax + "EncashmentCap", ReportUtil.nDay },
                };

                var resultAnnuCount = dbconn.ExecuteStoredProcedure("SP_GET_GENERAL_LEAVE_FORMAT1", dtAnnuCount, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                DataTable dsLieuCount = new DataTable();

                // Lieu Sub-format parameters, again carrying CAT2 and the ZeroPay fragment.
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                    { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                    { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                    { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                    { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                    { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                    { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                    { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                    { dbconn.ParamSyntax + "ZeroPay", printZeroPayAnnu },
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                    { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                    { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                    { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                    { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                    { dbconn.ParamSyntax + "Year", period.Year },
                    { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT2 },
                    { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                    { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                    { dbconn.ParamSyntax + "ReportFormat", "Sub" },
                    { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy },
                    { dbconn.ParamSyntax + "EncashmentCap", ReportUtil.nDay },
                };

                var resultLieuCount = dbconn.ExecuteStoredProcedure("SP_GET_LIEU_LEAVE_FORMAT1", dsLieuCount, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                //combine the headcount
                dtEmpCountCODE = dtAnnuCount.Clone();

                // Headcount merge. When both results have rows, each annual group's EMPCOUNT grows
                // by the EMPCOUNT of every lieu row with the same GB1 and GB2. When only one side
                // has rows, its rows are copied unchanged. When neither has rows, SubCount stays
                // an empty copy of the annual schema.
                int iCountH = 0;
                DataRow[] foundRows = null;
                if (dtAnnuCount.Rows.Count > 0 && dsLieuCount.Rows.Count > 0)
                {
                    // GB1 and GB2 are trimmed, and their single quotes doubled, in place on the
                    // annual rows. The values later copied into SubCount keep that doubled form.
                    foreach (DataRow dtRow in dtAnnuCount.Rows)
                    {
                        // Same trimming and quote doubling as on the annual side, applied so the
                        // Select filter below parses.
                        dtRow["GB1"] = dtRow["GB1"].ToString().Trim().Replace("'", "''");
                        dtRow["GB2"] = dtRow["GB2"].ToString().Trim().Replace("'", "''");
                    }

                    foreach (DataRow newRow in dsLieuCount.Rows)
                    {
                        newRow["GB1"] = newRow["GB1"].ToString().Trim().Replace("'", "''");
                        newRow["GB2"] = newRow["GB2"].ToString().Trim().Replace("'", "''");
                    }

                    // In this branch only annual rows are imported, so a lieu group with no annual
                    // row of the same GB1 and GB2 does not appear in SubCount.
                    foreach (DataRow dtRow in dtAnnuCount.Rows)
                    {
                        // Selects lieu rows whose stored GB1 and GB2 equal the text produced from
                        // the escaped annual values. The values are concatenated without further
                        // quoting because they were already escaped above.
                        foundRows = dsLieuCount.Select("GB1='" + dtRow["GB1"] + "' AND GB2='" + dtRow["GB2"] + "'");
                        iCountH = 0;
                        foreach (DataRow dr in foundRows)
                            iCountH += Convert.ToInt32(dr["EMPCOUNT"].ToString().Trim());

                        // The annual EMPCOUNT is added last. An annual count of 5 for a group with
                        // one lieu row of 2 gives 7. EMPCOUNT must parse as an integer after
                        // trimming, or Convert.ToInt32 throws.
                        iCountH += Convert.ToInt32(dtRow["EMPCOUNT"].ToString().Trim());
                        dtRow["EMPCOUNT"] = iCountH;
                        dtEmpCountCODE.ImportRow(dtRow);
                    }
                }
                else if (dtAnnuCount.Rows.Count > 0 && dsLieuCount.Rows.Count == 0)
                {
                    // Only annual counts exist, so rows are copied exactly as they came, with no
                    // trimming or quote doubling.
                    foreach (DataRow dtRow in dtAnnuCount.Rows)
                    {
                        dtEmpCountCODE.ImportRow(dtRow);
                    }
                }
                else if (dtAnnuCount.Rows.Count == 0 && dsLieuCount.Rows.Count > 0)
                {
                    // Only lieu counts exist, so they are imported into the clone of the
                    // annual-count schema.
                    foreach (DataRow dtRow in dsLieuCount.Rows)
                    {
                        dtEmpCountCODE.ImportRow(dtRow);
                    }
                }
                dtEmpCountCODE.TableName = "SubCount";

                // The summary pair runs only when ReportType is S. In detail mode dtInterim stays
                // empty and is not returned.
                if (ReportUtil.ReportType == "S")
                {
                    DataTable dtAnnuSum = new DataTable();

                    // Annual summary parameters: CAT1 and ReportFormat S, with an empty ZeroPay.
                    param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                        { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                        { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                        { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                        { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                        { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                        { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                        { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                        { dbconn.ParamSyntax + "ZeroPay", "" },
                        { dbconn.ParamSyntax + "PERIOD", period.Value },
                        { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                        { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                        { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                        { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                        { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                        { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                        { dbconn.ParamSyntax + "HideWage", query.WQuery },
                        { dbconn.ParamSyntax + "Year", period.Year },
                        { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT1 },
                        { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                        { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                        { dbconn.ParamSyntax + "ReportFormat", "S" },
                        { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy },
                        { dbconn.ParamSyntax + "EncashmentCap", ReportUtil.nDay },
                    };

                    var resultAnnuSum = dbconn.ExecuteStoredProcedure("SP_GET_GENERAL_LEAVE_FORMAT1", dtAnnuSum, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                    DataTable dsLieuSum = new DataTable();

                    // Lieu summary parameters: CAT2 and ReportFormat S, with the ZeroPay fragment.
                    param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                        { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                        { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                        { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                        { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                        { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                        { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                        { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                        { dbconn.ParamSyntax + "ZeroPay", printZeroPayAnnu },
                        { dbconn.ParamSyntax + "PERIOD", period.Value },
                        { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                        { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                        { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                        { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                        { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                        { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                        { dbconn.ParamSyntax + "HideWage", query.WQuery },
                        { dbconn.ParamSyntax + "Year", period.Year },
                        { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT2 },
                        { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                        { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                        { dbconn.ParamSyntax + "ReportFormat", "S" },
                        { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy },
                        { dbconn.ParamSyntax + "EncashmentCap", ReportUtil.nDay },
                    };

                    var resultLieuSum = dbconn.ExecuteStoredProcedure("SP_GET_LIEU_LEAVE_FORMAT1", dsLieuSum, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                    //combine the interim table
                    {
                        // Summary rows merge like the detail rows, with the blank LEAVE_CODE_D
                        // filter, but are sorted on GB1 and GB2 only, ignoring OrderBy.
                        dtInterim = dtAnnuSum.Clone();
                        foreach (DataRow dr in dtAnnuSum.Rows)
                            if (dr["LEAVE_CODE_D"].ToString().Trim() != "") dtInterim.ImportRow(dr);
                        foreach (DataRow dr in dsLieuSum.Rows)
                            if (dr["LEAVE_CODE_D"].ToString().Trim() != "") dtInterim.ImportRow(dr);
                        DataView dv = dtInterim.DefaultView;
                        dv.Sort = "GB1,GB2"; //alphabet sorting ASC is default
                        dtInterim = dv.ToTable();

                        dtInterim.TableName = "LeaveCosting";
                    }

                }

                // The GTotal schema has thirteen double columns defaulting to 0, so the new total
                // row starts at zero everywhere.
                DataTable dtEmployerMax = new DataTable();
                DataTable dtGTotal = new DataTable("GTotal");
                dtGTotal.Columns.Add("CurM_ENT_Day", typeof(double));
                dtGTotal.Columns["CurM_ENT_Day"].DefaultValue = 0;
                dtGTotal.Columns.Add("CurM_ENT_AMT", typeof(double));
                dtGTotal.Columns["CurM_ENT_AMT"].DefaultValue = 0;
                dtGTotal.Columns.Add("CurY_ENT_Day", typeof(double));
                dtGTotal.Columns["CurY_ENT_Day"].DefaultValue = 0;
                dtGTotal.Columns.Add("CurY_ENT_AMT", typeof(double));
                dtGTotal.Columns["CurY_ENT_AMT"].DefaultValue = 0;
                dtGTotal.Columns.Add("CurM_LEV_Day", typeof(double));
                dtGTotal.Columns["CurM_LEV_Day"].DefaultValue = 0;
                dtGTotal.Columns.Add("CurM_LEV_AMT", typeof(double));
                dtGTotal.Columns["CurM_LEV_AMT"].DefaultValue = 0;
                dtGTotal.Columns.Add("CurY_LEV_Day", typeof(double));
                dtGTotal.Columns["CurY_LEV_Day"].DefaultValue = 0;
                dtGTotal.Columns.Add("CurY_LEV_AMT", typeof(double));
                dtGTotal.Columns["CurY_LEV_AMT"].DefaultValue = 0;
                dtGTotal.Columns.Add("LEV_BAL", typeof(double));
                dtGTotal.Columns["LEV_BAL"].DefaultValue = 0;
                dtGTotal.Columns.Add("LEV_BAL_AMT", typeof(double));
                dtGTotal.Columns["LEV_BAL_AMT"].DefaultValue = 0;
                dtGTotal.Columns.Add("Employer_CPF", typeof(double));
                dtGTotal.Columns["Employer_CPF"].DefaultValue = 0;
                dtGTotal.Columns.Add("Total_AMT", typeof(double));
                dtGTotal.Columns["Total_AMT"].DefaultValue = 0;
                dtGTotal.Columns.Add("AVG_AMT", typeof(double));
                dtGTotal.Columns["AVG_AMT"].DefaultValue = 0;

                // custzComp is matched exactly and case-sensitively. The per-row and summary
                // blocks below test the same string, so for that value the detail and summary
                // results must also carry the _C columns they read and write.
                if (custzComp == "DRABENO")
                {
                    dtGTotal.Columns.Add("LEV_BAL_C", typeof(double));
                    dtGTotal.Columns["LEV_BAL_C"].DefaultValue = 0;
                    dtGTotal.Columns.Add("LEV_BAL_AMT_C", typeof(double));
                    dtGTotal.Columns["LEV_BAL_AMT_C"].DefaultValue = 0;
                    dtGTotal.Columns.Add("Employer_CPF_C", typeof(double));
                    dtGTotal.Columns["Employer_CPF_C"].DefaultValue = 0;
                    dtGTotal.Columns.Add("Total_AMT_C", typeof(double));
                    dtGTotal.Columns["Total_AMT_C"].DefaultValue = 0;
                    dtGTotal.Columns.Add("AVG_AMT_C", typeof(double));
                    dtGTotal.Columns["AVG_AMT_C"].DefaultValue = 0;
                }

                dtGTotal.Rows.Clear();
                DataRow rowGTotal = dtGTotal.NewRow();

                // Same per-employee rate loop as the accrual report, but the base amount here is
                // LEV_BAL_AMT rather than BF_LEV_BAL_AMT.
                for (int i = 0; i < dtDetailes.Rows.Count; i++)
                {
                    dtEmployerMax = new DataTable();
                    // The employee number is trimmed before being sent. The period value is the
                    // same on every iteration.
                    param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "EMP_NO", dtDetailes.Rows[i]["EMP_NO"].ToString().Trim() },
                        { dbconn.ParamSyntax + "Period", period.Value }
                    };
                    dbconn.ExecuteStoredProcedure("SP_RETRIEVE_EMPLOYER_MAX", dtEmployerMax, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                    // The same zero-rate fallback applies: a missing EMPLOYER_MAX row makes every
                    // employer amount for this employee 0.
                    if (dtEmployerMax.Rows.Count == 0)
                    {
                        //add a row of 00.00 => Max.
                        dtEmployerMax.Rows.Add();
                        dtEmployerMax.Rows[0]["EMPLOYER_MAX"] = 0;
                    }

                    //Employer cpf
                    dtDetailes.Rows[i]["Employer_CPF"] = Convert.ToDecimal(string.Format("{0:0.00}", Math.Round(Convert.ToDecimal(dtDetailes.Rows[i]["LEV_BAL_AMT"]) * Convert.ToDecimal(dtEmployerMax.Rows[0]["EMPLOYER_MAX"]) / Convert.ToDecimal(100))));
                    // Employer_CPF, set just before, is LEV_BAL_AMT × EMPLOYER_MAX / 100 rounded
                    // to a whole number. For example, 2000.00 at rate 17 gives 340.00, so
                    // Total_AMT is 2340.00.
                    dtDetailes.Rows[i]["Total_AMT"] = Convert.ToDecimal(string.Format("{0:0.00}", (Convert.ToDecimal(dtDetailes.Rows[i]["LEV_BAL_AMT"]) + Convert.ToDecimal(dtDetailes.Rows[i]["Employer_CPF"]))));
                    // AVG_AMT divides Total_AMT by the period month number, so 2340.00 in month 6
                    // is 390.00. A month of 0 cannot reach here, because building currdesc at the
                    // top would already have thrown.
                    dtDetailes.Rows[i]["AVG_AMT"] = Convert.ToDecimal(string.Format("{0:0.00}", (Convert.ToDecimal(dtDetailes.Rows[i]["Total_AMT"]) / Convert.ToDecimal(period.Month))));

                    if (custzComp == "DRABENO")
                    {
                        // Runs the same three calculations on the _C columns with the same
                        // employer rate, starting from LEV_BAL_AMT_C.
                        dtDetailes.Rows[i]["Employer_CPF_C"] = Convert.ToDecimal(string.Format("{0:0.00}", Math.Round(Convert.ToDecimal(dtDetailes.Rows[i]["LEV_BAL_AMT_C"]) * Convert.ToDecimal(dtEmployerMax.Rows[0]["EMPLOYER_MAX"]) / Convert.ToDecimal(100))));
                        dtDetailes.Rows[i]["Total_AMT_C"] = Convert.ToDecimal(string.Format("{0:0.00}", (Convert.ToDecimal(dtDetailes.Rows[i]["LEV_BAL_AMT_C"]) + Convert.ToDecimal(dtDetailes.Rows[i]["Employer_CPF_C"]))));
                        dtDetailes.Rows[i]["AVG_AMT_C"] = Convert.ToDecimal(string.Format("{0:0.00}", (Convert.ToDecimal(dtDetailes.Rows[i]["Total_AMT_C"]) / Convert.ToDecimal(period.Month))));
                    }

                    // Sums thirteen columns per row. Every source cell must be non-null, since
                    // Convert.ToDecimal throws on DBNull.
                    rowGTotal["CurM_ENT_Day"] = Convert.ToDecimal(rowGTotal["CurM_ENT_Day"]) + Convert.ToDecimal(dtDetailes.Rows[i]["CurM_ENT_Day"]);
                    rowGTotal["CurM_ENT_AMT"] = Convert.ToDecimal(rowGTotal["CurM_ENT_AMT"]) + Convert.ToDecimal(dtDetailes.Rows[i]["CurM_ENT_AMT"]);
                    rowGTotal["CurY_ENT_Day"] = Convert.ToDecimal(rowGTotal["CurY_ENT_Day"]) + Convert.ToDecimal(dtDetailes.Rows[i]["CurY_ENT_Day"]);
                    rowGTotal["CurY_ENT_AMT"] = Convert.ToDecimal(rowGTotal["CurY_ENT_AMT"]) + Convert.ToDecimal(dtDetailes.Rows[i]["CurY_ENT_AMT"]);
                    rowGTotal["CurM_LEV_Day"] = Convert.ToDecimal(rowGTotal["CurM_LEV_Day"]) + Convert.ToDecimal(dtDetailes.Rows[i]["CurM_LEV_Day"]);
                    rowGTotal["CurM_LEV_AMT"] = Convert.ToDecimal(rowGTotal["CurM_LEV_AMT"]) + Convert.ToDecimal(dtDetailes.Rows[i]["CurM_LEV_AMT"]);
                    rowGTotal["CurY_LEV_Day"] = Convert.ToDecimal(rowGTotal["CurY_LEV_Day"]) + Convert.ToDecimal(dtDetailes.Rows[i]["CurY_LEV_Day"]);
                    rowGTotal["CurY_LEV_AMT"] = Convert.ToDecimal(rowGTotal["CurY_LEV_AMT"]) + Convert.ToDecimal(dtDetailes.Rows[i]["CurY_LEV_AMT"]);
                    rowGTotal["LEV_BAL"] = Convert.ToDecimal(rowGTotal["LEV_BAL"]) + Convert.ToDecimal(dtDetailes.Rows[i]["LEV_BAL"]);
                    rowGTotal["LEV_BAL_AMT"] = Convert.ToDecimal(rowGTotal["LEV_BAL_AMT"]) + Convert.ToDecimal(dtDetailes.Rows[i]["LEV_BAL_AMT"]);
                    rowGTotal["Employer_CPF"] = Convert.ToDecimal(rowGTotal["Employer_CPF"]) + Convert.ToDecimal(dtDetailes.Rows[i]["Employer_CPF"]);
                    rowGTotal["Total_AMT"] = Convert.ToDecimal(rowGTotal["Total_AMT"]) + Convert.ToDecimal(dtDetailes.Rows[i]["Total_AMT"]);
                    // The grand total's AVG_AMT is the sum of the per-row averages, not the total
                    // amount divided by the month.
                    rowGTotal["AVG_AMT"] = Convert.ToDecimal(rowGTotal["AVG_AMT"]) + Convert.ToDecimal(dtDetailes.Rows[i]["AVG_AMT"]);

                    if (custzComp == "DRABENO")
                    {
                        // The _C totals run only when the customisation code matched, which
                        // mirrors the extra columns added to GTotal.
                        rowGTotal["LEV_BAL_C"] = Convert.ToDecimal(rowGTotal["LEV_BAL_C"]) + Convert.ToDecimal(dtDetailes.Rows[i]["LEV_BAL_C"]);
                        rowGTotal["LEV_BAL_AMT_C"] = Convert.ToDecimal(rowGTotal["LEV_BAL_AMT_C"]) + Convert.ToDecimal(dtDetailes.Rows[i]["LEV_BAL_AMT_C"]);
                        rowGTotal["Employer_CPF_C"] = Convert.ToDecimal(rowGTotal["Employer_CPF_C"]) + Convert.ToDecimal(dtDetailes.Rows[i]["Employer_CPF_C"]);
                        rowGTotal["Total_AMT_C"] = Convert.ToDecimal(rowGTotal["Total_AMT_C"]) + Convert.ToDecimal(dtDetailes.Rows[i]["Total_AMT_C"]);
                        rowGTotal["AVG_AMT_C"] = Convert.ToDecimal(rowGTotal["AVG_AMT_C"]) + Convert.ToDecimal(dtDetailes.Rows[i]["AVG_AMT_C"]);
                    }
                }

                if (ReportUtil.ReportType == "S")
                {
                    //Summary
                    foreach (DataRow dr in dtInterim.Rows)
                    {
                        // Summary cells are recomputed per group and per leave code. The filter
                        // adds LEAVE_CODE_D, so a group with both annual and lieu summary rows
                        // gets a separate sum for each leave code.
                        dr["Employer_CPF"] = dtDetailes.Compute("SUM(Employer_CPF)", "GB1='" + dr["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dr["GB2"].ToString().Replace("'", "''") + "'and LEAVE_CODE_D='" + dr["LEAVE_CODE_D"].ToString().Replace("'", "''") + "'");
                        dr["Total_AMT"] = dtDetailes.Compute("SUM(Total_AMT)", "GB1='" + dr["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dr["GB2"].ToString().Replace("'", "''") + "'and LEAVE_CODE_D='" + dr["LEAVE_CODE_D"].ToString().Replace("'", "''") + "'");
                        dr["AVG_AMT"] = dtDetailes.Compute("SUM(AVG_AMT)", "GB1='" + dr["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dr["GB2"].ToString().Replace("'", "''") + "'and LEAVE_CODE_D='" + dr["LEAVE_CODE_D"].ToString().Replace("'", "''") + "'");

                        if (custzComp == "DRABENO")
                        {
                            dr["Employer_CPF_C"] = dtDetailes.Compute("SUM(Employer_CPF_C)", "GB1='" + dr["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dr["GB2"].ToString().Replace("'", "''") + "'and LEAVE_CODE_D='" + dr["LEAVE_CODE_D"].ToString().Replace("'", "''") + "'");
                            dr["Total_AMT_C"] = dtDetailes.Compute("SUM(Total_AMT_C)", "GB1='" + dr["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dr["GB2"].ToString().Replace("'", "''") + "'and LEAVE_CODE_D='" + dr["LEAVE_CODE_D"].ToString().Replace("'", "''") + "'");
                            dr["AVG_AMT_C"] = dtDetailes.Compute("SUM(AVG_AMT_C)", "GB1='" + dr["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dr["GB2"].ToString().Replace("'", "''") + "'and LEAVE_CODE_D='" + dr["LEAVE_CODE_D"].ToString().Replace("'", "''") + "'");
                        }
                    }
                }

                // As in the accrual report, the total row is added once, after all detail rows are
                // summed.
                dtGTotal.Rows.Add(rowGTotal);

                if (ReportUtil.ReportType == "S")
                    ds.Tables.Add(dtInterim);
                else
                    ds.Tables.Add(dtDetailes);
                ds.Tables.Add(dtEmpCountCODE);
                // The DataSet gets four tables: the cost table, SubCount, LeaveSubCount and
                // GTotal.
                ds.Tables.Add(dtLvlEmpCountCODE);
                ds.Tables.Add(dtGTotal);

            }

            catch (Exception ex)
            {
                // Any error from a call, a conversion or a Compute filter ends the method here
                // without returning the DataSet.
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Builds the FORMAT2 costing report from SP_GET_GENERAL_LEAVE_FORMAT2 (CAT1) and
        /// SP_GET_LIEU_LEAVE_FORMAT2 (CAT2), merging the D, Sub, O and summary S results much as
        /// the FORMAT1 report does. It has no LEAVE_CODE_D filter, no EncashmentCap key and no
        /// employer-rate lookup. Its GTotal row sums eleven columns straight from the merged detail
        /// rows, treating empty cells as zero. It returns the cost table, SubCount, LeaveSubCount
        /// and GTotal.
        /// </summary>
        public DataSet LoadCostingReport2(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Cycle cycle,
            Lorrerex.eSolution.ePayroll.BO.LeaveCost leavecost, Lorrerex.eSolution.ePayroll.BO.Department Department, Lorrerex.eSolution.ePayroll.BO.Code Code,
            Lorrerex.eSolution.ePayroll.BO.ReportUtility ReportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period,
            DbConnect dbconn)
        {
            DataSet ds = new DataSet();
            DataTable dtDetailes = new DataTable("LeaveCosting");
            DataTable dtInterim = new DataTable("LeaveCosting");
            DataTable dtEmpCountCODE = new DataTable("SubCount");
            DataTable dtLvlEmpCountCODE = new DataTable("LeaveSubCount");
            DateTime currdesc = new DateTime(Convert.ToInt32(period.Year), Convert.ToInt32(period.Month), 1);
            string colname1 = String.Empty;
            string colname2 = String.Empty;
            int totalGB = 0;

            try
            {
                totalGB = (!String.IsNullOrEmpty(ReportUtil.GroupBy1) && ReportUtil.GroupBy1 != "") ? totalGB + 1 : totalGB;
                totalGB = (!String.IsNullOrEmpty(ReportUtil.GroupBy2) && ReportUtil.GroupBy2.Trim() != "") ? totalGB + 1 : totalGB;

                ReportUtil.GroupBy1 = (ReportUtil.GroupBy1 == "COMPANY") ? "COM" : ReportUtil.GroupBy1;
                ReportUtil.GroupBy2 = (ReportUtil.GroupBy2 == "COMPANY") ? "COM" : ReportUtil.GroupBy2;

                string gb1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(ReportUtil.GroupBy1));
                string gb2 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(ReportUtil.GroupBy2));
                // The TRUE tests compare case-insensitively, so any casing of the flag text
                // enables the fragment. The ToUpper before Equals does not change the outcome.
                string printZeroPayAnnu = (ReportUtil.PrintZeroPayEmployee.ToString().ToUpper().Equals("TRUE", StringComparison.OrdinalIgnoreCase)) ? "\r\n AND (A.LEV_BAL) > 0" : String.Empty;
                string includeFilter = (ReportUtil.IncludeFlag.ToString().ToUpper().Equals("TRUE", StringComparison.OrdinalIgnoreCase)) ? "AND (EMPLOYEE.TERMINATION_DATE = '' OR EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE >= '" + new DateTime(int.Parse(period.Value.ToString().Trim().Substring(0, 4)), int.Parse(period.Value.ToString().Trim().Substring(4, 2)), 1).ToString("yyyy-MM-dd") + "')" : String.Empty;

                DataTable dtAnnu = new DataTable();

                // Annual detail parameters: CAT1, ReportFormat D and an empty ZeroPay. The
                // dictionary has no EncashmentCap entry.
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                    { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                    { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                    { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                    { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                    { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                    { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                    { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                    { dbconn.ParamSyntax + "ZeroPay", "" },
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                    { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                    { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                    { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                    { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                    { dbconn.ParamSyntax + "Year", period.Year },
                    { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT1 },
                    { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                    { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                    { dbconn.ParamSyntax + "ReportFormat", "D" },
                    { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy }
                };

                // XPeriod is added only to the general-leave calls, under the bare key XPeriod
                // without the ParamSyntax prefix that every other key carries.
                param.Add("XPeriod", period.XPeriod);
                var resultAnnu = dbconn.ExecuteStoredProcedure("SP_GET_GENERAL_LEAVE_FORMAT2", dtAnnu, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                DataTable dsLieu = new DataTable();

                // Lieu detail parameters: CAT2 and the zero-balance fragment. No XPeriod is added
                // for the lieu procedure.
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                    { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                    { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                    { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                    { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                    { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                    { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                    { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                    { dbconn.ParamSyntax + "ZeroPay", printZeroPayAnnu },
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                    { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                    { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                    { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                    { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                    { dbconn.ParamSyntax + "Year", period.Year },
                    { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT2 },
                    { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                    { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                    { dbconn.ParamSyntax + "ReportFormat", "D" },
                    { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy }
                };

                var resultLieu = dbconn.ExecuteStoredProcedure("SP_GET_LIEU_LEAVE_FORMAT2", dsLieu, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                //combine the detail table
                {
                    // Unlike the FORMAT1 merge, every row from both results is copied, including
                    // rows with a blank LEAVE_CODE_D.
                    dtDetailes = dtAnnu.Clone();
                    foreach (DataRow dr in dtAnnu.Rows)
                        dtDetailes.ImportRow(dr);
                    foreach (DataRow dr in dsLieu.Rows)
                        dtDetailes.ImportRow(dr);
                    DataView dv = dtDetailes.DefaultView;
                    // The rows are sorted by GB1, GB2 and then the caller's OrderBy columns, so
                    // that list must name columns present in the annual schema.
                    dv.Sort = "GB1,GB2," + ReportUtil.OrderBy; //alphabet sorting ASC is default
                    dtDetailes = dv.ToTable();

                    dtDetailes.TableName = "LeaveCosting";
                }

                DataTable dtAnnuCount = new DataTable();

                // Sub-format annual parameters. The headcounts are fetched before the leave-level
                // counts in this method.
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                    { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                    { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                    { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                    { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                    { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                    { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                    { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                    { dbconn.ParamSyntax + "ZeroPay", "" },
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                    { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                    { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                    { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                    { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                    { dbconn.ParamSyntax + "Year", period.Year },
                    { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT1 },
                    { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                    { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                    { dbconn.ParamSyntax + "ReportFormat", "Sub" },
                    { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy }
                };

                // XPeriod is again added only for the general-leave procedure.
                param.Add("XPeriod", period.XPeriod);
                var resultAnnuCount = dbconn.ExecuteStoredProcedure("SP_GET_GENERAL_LEAVE_FORMAT2", dtAnnuCount, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                DataTable dsLieuCount = new DataTable();

                // Sub-format lieu parameters with CAT2 and the ZeroPay fragment.
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                    { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                    { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                    { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                    { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                    { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                    { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                    { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                    { dbconn.ParamSyntax + "ZeroPay", printZeroPayAnnu },
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                    { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                    { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                    { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                    { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                    { dbconn.ParamSyntax + "Year", period.Year },
                    { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT2 },
                    { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                    { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                    { dbconn.ParamSyntax + "ReportFormat", "Sub" },
                    { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy }
                };

                var resultLieuCount = dbconn.ExecuteStoredProcedure("SP_GET_LIEU_LEAVE_FORMAT2", dsLieuCount, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                //combine the headcount
                dtEmpCountCODE = dtAnnuCount.Clone();
                // Uses the same three-way headcount merge as the FORMAT1 report. An annual count
                // of 3 with two matching lieu rows of 1 and 2 becomes 6.
                int iCountH = 0;
                DataRow[] foundRows = null;
                if (dtAnnuCount.Rows.Count > 0 && dsLieuCount.Rows.Count > 0)
                {
                    // Trims and doubles quotes in place on the annual rows before the Select
                    // below.
                    foreach (DataRow dtRow in dtAnnuCount.Rows)
                    {
                        dtRow["GB1"] = dtRow["GB1"].ToString().Trim().Replace("'", "''");
                        dtRow["GB2"] = dtRow["GB2"].ToString().Trim().Replace("'", "''");
                    }

                    foreach (DataRow newRow in dsLieuCount.Rows)
                    {
                        newRow["GB1"] = newRow["GB1"].ToString().Trim().Replace("'", "''");
                        newRow["GB2"] = newRow["GB2"].ToString().Trim().Replace("'", "''");
                    }

                    foreach (DataRow dtRow in dtAnnuCount.Rows)
                    {
                        // Builds the Select filter from the escaped values, without adding further
                        // quoting.
                        foundRows = dsLieuCount.Select("GB1='" + dtRow["GB1"] + "' AND GB2='" + dtRow["GB2"] + "'");
                        iCountH = 0;
                        foreach (DataRow dr in foundRows)
                            iCountH += Convert.ToInt32(dr["EMPCOUNT"].ToString().Trim());

                        // EMPCOUNT text must convert to an integer, or the merge throws.
                        iCountH += Convert.ToInt32(dtRow["EMPCOUNT"].ToString().Trim());
                        dtRow["EMPCOUNT"] = iCountH;
                        dtEmpCountCODE.ImportRow(dtRow);
                    }
                }
                else if (dtAnnuCount.Rows.Count > 0 && dsLieuCount.Rows.Count == 0)
                {
                    // Lieu counts are empty here, so the annual rows are copied as they are.
                    foreach (DataRow dtRow in dtAnnuCount.Rows)
                    {
                        dtEmpCountCODE.ImportRow(dtRow);
                    }
                }
                else if (dtAnnuCount.Rows.Count == 0 && dsLieuCount.Rows.Count > 0)
                {
                    // Annual counts are empty here, so the lieu rows go into the annual-schema
                    // clone.
                    foreach (DataRow dtRow in dsLieuCount.Rows)
                    {
                        dtEmpCountCODE.ImportRow(dtRow);
                    }
                }
                dtEmpCountCODE.TableName = "SubCount";

                // O-format pair, whose merged rows become LeaveSubCount.
                DataTable dtAnnuLvlCount = new DataTable();

                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                    { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                    { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                    { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                    { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                    { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                    { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                    { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                    { dbconn.ParamSyntax + "ZeroPay", "" },
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                    { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                    { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                    { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                    { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                    { dbconn.ParamSyntax + "Year", period.Year },
                    { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT1 },
                    { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                    { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                    { dbconn.ParamSyntax + "ReportFormat", "O" },
                    { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy }
                };

                // XPeriod is added after the dictionary is built, only for the general-leave
                // procedure.
                param.Add("XPeriod", period.XPeriod);
                var resultAnnuLvlCount = dbconn.ExecuteStoredProcedure("SP_GET_GENERAL_LEAVE_FORMAT2", dtAnnuLvlCount, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                DataTable dsLieuLvlCount = new DataTable();

                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                    { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                    { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                    { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                    { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                    { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                    { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                    { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                    { dbconn.ParamSyntax + "ZeroPay", printZeroPayAnnu },
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                    { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                    { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                    { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                    { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                    { dbconn.ParamSyntax + "Year", period.Year },
                    { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT2 },
                    { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                    { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                    { dbconn.ParamSyntax + "ReportFormat", "O" },
                    { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy }
                };

                var resultLieuLvlCount = dbconn.ExecuteStoredProcedure("SP_GET_LIEU_LEAVE_FORMAT2", dsLieuLvlCount, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                //combine the leave headcount
                dtLvlEmpCountCODE = dtAnnuLvlCount.Clone();
                // Leave-level rows from both calls are combined without filtering or sorting,
                // annual rows first.
                foreach (DataRow dr in dtAnnuLvlCount.Rows)
                    dtLvlEmpCountCODE.ImportRow(dr);
                foreach (DataRow dr in dsLieuLvlCount.Rows)
                    dtLvlEmpCountCODE.ImportRow(dr);
                dtLvlEmpCountCODE.TableName = "LeaveSubCount";

                // For summary reports, S-format rows from both procedures form the returned cost
                // table.
                if (ReportUtil.ReportType == "S")
                {
                    DataTable dtAnnuSum = new DataTable();

                    param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                        { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                        { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                        { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                        { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                        { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                        { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                        { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                        { dbconn.ParamSyntax + "ZeroPay", "" },
                        { dbconn.ParamSyntax + "PERIOD", period.Value },
                        { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                        { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                        { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                        { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                        { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                        { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                        { dbconn.ParamSyntax + "HideWage", query.WQuery },
                        { dbconn.ParamSyntax + "Year", period.Year },
                        { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT1 },
                        { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                        { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                        { dbconn.ParamSyntax + "ReportFormat", "S" },
                        { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy }
                    };

                    // The summary call to the general-leave procedure also receives XPeriod.
                    param.Add("XPeriod", period.XPeriod);
                    var resultAnnuSum = dbconn.ExecuteStoredProcedure("SP_GET_GENERAL_LEAVE_FORMAT2", dtAnnuSum, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                    DataTable dsLieuSum = new DataTable();

                    param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                        { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                        { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                        { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                        { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                        { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                        { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                        { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                        { dbconn.ParamSyntax + "ZeroPay", printZeroPayAnnu },
                        { dbconn.ParamSyntax + "PERIOD", period.Value },
                        { dbconn.ParamSyntax + "ServicePoint", leavecost.IsServicePoint },
                        { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                        { dbconn.ParamSyntax + "CYCLE", cycle.Code },
                        { dbconn.ParamSyntax + "Desc", currdesc.ToString("MMM") + "/" + period.Year },
                        { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                        { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                        { dbconn.ParamSyntax + "HideWage", query.WQuery },
                        { dbconn.ParamSyntax + "Year", period.Year },
                        { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT2 },
                        { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                        { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                        { dbconn.ParamSyntax + "ReportFormat", "S" },
                        { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy }
                    };

                    var resultLieuSum = dbconn.ExecuteStoredProcedure("SP_GET_LIEU_LEAVE_FORMAT2", dsLieuSum, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                    //combine the interim table
                    {
                        // Summary rows from both sources are merged without filtering and sorted
                        // on GB1 and GB2.
                        dtInterim = dtAnnuSum.Clone();
                        foreach (DataRow dr in dtAnnuSum.Rows)
                            dtInterim.ImportRow(dr);
                        foreach (DataRow dr in dsLieuSum.Rows)
                            dtInterim.ImportRow(dr);
                        DataView dv = dtInterim.DefaultView;
                        dv.Sort = "GB1,GB2"; //alphabet sorting ASC is default
                        dtInterim = dv.ToTable();

                        dtInterim.TableName = "LeaveCosting";
                    }
                }

                // GTotal has eleven double columns defaulting to 0. It has no employer or average
                // columns, since this method computes neither.
                DataTable dtGTotal = new DataTable("GTotal");
                dtGTotal.Columns.Add("Basic_Salary", typeof(double));
                dtGTotal.Columns["Basic_Salary"].DefaultValue = 0;
                dtGTotal.Columns.Add("LEV_ENT_DAY", typeof(double));
                dtGTotal.Columns["LEV_ENT_DAY"].DefaultValue = 0;
                dtGTotal.Columns.Add("LEV_ENT_AMT", typeof(double));
                dtGTotal.Columns["LEV_ENT_AMT"].DefaultValue = 0;
                dtGTotal.Columns.Add("LEV_BAL", typeof(double));
                dtGTotal.Columns["LEV_BAL"].DefaultValue = 0;
                dtGTotal.Columns.Add("LEV_BAL_AMT", typeof(double));
                dtGTotal.Columns["LEV_BAL_AMT"].DefaultValue = 0;
                dtGTotal.Columns.Add("LEV_ERN_DAY", typeof(double));
                dtGTotal.Columns["LEV_ERN_DAY"].DefaultValue = 0;
                dtGTotal.Columns.Add("LEV_ERN_AMT", typeof(double));
                dtGTotal.Columns["LEV_ERN_AMT"].DefaultValue = 0;
                dtGTotal.Columns.Add("CurM_LEV_Day", typeof(double));
                dtGTotal.Columns["CurM_LEV_Day"].DefaultValue = 0;
                dtGTotal.Columns.Add("CurM_LEV_AMT", typeof(double));
                dtGTotal.Columns["CurM_LEV_AMT"].DefaultValue = 0;
                dtGTotal.Columns.Add("LEV_BAL_CF_D", typeof(double));
                dtGTotal.Columns["LEV_BAL_CF_D"].DefaultValue = 0;
                dtGTotal.Columns.Add("LEV_BAL_CF_D_AMT", typeof(double));
                dtGTotal.Columns["LEV_BAL_CF_D_AMT"].DefaultValue = 0;

                dtGTotal.Rows.Clear();
                // The detached total row starts at zero in every column and is added only after
                // the loop.
                DataRow rowGTotal = dtGTotal.NewRow();

                // Sums over the detail rows even in summary mode, so the grand total never depends
                // on the summary rows.
                for (int i = 0; i < dtDetailes.Rows.Count; i++)
                {
                    // A cell whose text is empty counts as 0; that covers DBNull, whose ToString
                    // is empty. Otherwise the value is converted directly. A row with Basic_Salary
                    // 3500 and a DBNull LEV_ENT_DAY adds 3500 and 0. Non-numeric text still makes
                    // Convert.ToDecimal throw.
                    rowGTotal["Basic_Salary"] = Convert.ToDecimal(rowGTotal["Basic_Salary"]) + Convert.ToDecimal(string.IsNullOrEmpty(dtDetailes.Rows[i]["Basic_Salary"].ToString()) ? 0 : dtDetailes.Rows[i]["Basic_Salary"]);
                    rowGTotal["LEV_ENT_DAY"] = Convert.ToDecimal(rowGTotal["LEV_ENT_DAY"]) + Convert.ToDecimal(string.IsNullOrEmpty(dtDetailes.Rows[i]["LEV_ENT_DAY"].ToString()) ? 0 : dtDetailes.Rows[i]["LEV_ENT_DAY"]);
                    rowGTotal["LEV_ENT_AMT"] = Convert.ToDecimal(rowGTotal["LEV_ENT_AMT"]) + Convert.ToDecimal(string.IsNullOrEmpty(dtDetailes.Rows[i]["LEV_ENT_AMT"].ToString()) ? 0 : dtDetailes.Rows[i]["LEV_ENT_AMT"]);
                    rowGTotal["LEV_BAL"] = Convert.ToDecimal(rowGTotal["LEV_BAL"]) + Convert.ToDecimal(string.IsNullOrEmpty(dtDetailes.Rows[i]["LEV_BAL"].ToString()) ? 0 : dtDetailes.Rows[i]["LEV_BAL"]);
                    rowGTotal["LEV_BAL_AMT"] = Convert.ToDecimal(rowGTotal["LEV_BAL_AMT"]) + Convert.ToDecimal(string.IsNullOrEmpty(dtDetailes.Rows[i]["LEV_BAL_AMT"].ToString()) ? 0 : dtDetailes.Rows[i]["LEV_BAL_AMT"]);
                    rowGTotal["LEV_ERN_DAY"] = Convert.ToDecimal(rowGTotal["LEV_ERN_DAY"]) + Convert.ToDecimal(string.IsNullOrEmpty(dtDetailes.Rows[i]["LEV_ERN_DAY"].ToString()) ? 0 : dtDetailes.Rows[i]["LEV_ERN_DAY"]);
                    rowGTotal["LEV_ERN_AMT"] = Convert.ToDecimal(rowGTotal["LEV_ERN_AMT"]) + Convert.ToDecimal(string.IsNullOrEmpty(dtDetailes.Rows[i]["LEV_ERN_AMT"].ToString()) ? 0 : dtDetailes.Rows[i]["LEV_ERN_AMT"]);
                    rowGTotal["CurM_LEV_Day"] = Convert.ToDecimal(rowGTotal["CurM_LEV_Day"]) + Convert.ToDecimal(string.IsNullOrEmpty(dtDetailes.Rows[i]["CurM_LEV_Day"].ToString()) ? 0 : dtDetailes.Rows[i]["CurM_LEV_Day"]);
                    rowGTotal["CurM_LEV_AMT"] = Convert.ToDecimal(rowGTotal["CurM_LEV_AMT"]) + Convert.ToDecimal(string.IsNullOrEmpty(dtDetailes.Rows[i]["CurM_LEV_AMT"].ToString()) ? 0 : dtDetailes.Rows[i]["CurM_LEV_AMT"]);
                    rowGTotal["LEV_BAL_CF_D"] = Convert.ToDecimal(rowGTotal["LEV_BAL_CF_D"]) + Convert.ToDecimal(string.IsNullOrEmpty(dtDetailes.Rows[i]["LEV_BAL_CF_D"].ToString()) ? 0 : dtDetailes.Rows[i]["LEV_BAL_CF_D"]);
                    // The carried-forward day and amount totals follow the same empty-as-zero
                    // rule.
                    rowGTotal["LEV_BAL_CF_D_AMT"] = Convert.ToDecimal(rowGTotal["LEV_BAL_CF_D_AMT"]) + Convert.ToDecimal(string.IsNullOrEmpty(dtDetailes.Rows[i]["LEV_BAL_CF_D_AMT"].ToString()) ? 0 : dtDetailes.Rows[i]["LEV_BAL_CF_D_AMT"]);
                }

                dtGTotal.Rows.Add(rowGTotal);
                // Chooses the summary or detail cost table, then appends the three count and total
                // tables.
                if (ReportUtil.ReportType == "S")
                    ds.Tables.Add(dtInterim);
                else
                    ds.Tables.Add(dtDetailes);
                ds.Tables.Add(dtEmpCountCODE);
                ds.Tables.Add(dtLvlEmpCountCODE);
                ds.Tables.Add(dtGTotal);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }
        /// <summary>
        /// Returns one row per ANNU leave transaction of the period's year and month for the listed
        /// employees. Each row holds yearly entitlement, brought-forward, adjustment, taken and
        /// balance days, plus LEAVE_COST as text, either the balance value or eight asterisks. Only
        /// the first element of emplst is read: its Value goes through BenefitDAL.QuoteEmpList into
        /// an IN list. An empty list makes emplst[0] throw before any query runs.
        /// </summary>
        public DataTable LoadData_EmployeeLeaveResignation(Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, List<Lorrerex.eSolution.ePayroll.BO.Employee> emplst, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, DbConnect dbconn)
        {
            // The salary and rate columns are inserted as the SQL text that Query.Decrypt returns
            // for the column name and dbconn.IsEncrypt, so the expression read from the database
            // depends on that setting.
            DataTable dt = new DataTable();
            // The batch first copies the period's ANNU rows of Emp_LVTX into temp table #EMP_LVTX.
            // The year comes from LEFT(@period,4) and the month from RIGHT(@period,2), so 202403
            // selects 2024 and 03. It then computes a daily LEAVE_COST by @Formula: GRPR reads
            // GRP_D_RATE from YTDEMPL, F1 takes NEW_SALARY × 12 / (DAY_WORK_PERWEEK × 52), and F2
            // divides NEW_SALARY by the pay group's PGRP_TRX TOTAL. Any other formula gives 0.
            // @WageQuery Y masks every cost, and Q masks only employees matched by query.WQuery.
            string sqlstr = "SELECT * INTO #EMP_LVTX FROM Emp_LVTX WHERE LEAVE_CODE='ANNU' AND [YEAR]=LEFT(@period,4) AND [MONTH]=RIGHT(@period,2) " +
                            "SELECT A.EMP_NO,A.YTDEntl_LEAVE,BF_LEAVE,ADJ_LEAVE,TAKEN_LEAVE,BAL_LEAVE, " +
                            "CASE @WageQuery WHEN 'Y' THEN  '********' " +
                            "WHEN 'Q' THEN (SELECT CASE WHEN A.EMP_NO IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <> '' " + query.WQuery + ") THEN '********' " +
                            "                      ELSE CAST( convert (decimal(18,2),BAL_LEAVE * A.LEAVE_COST) as VARCHAR) END) " +
                            "ELSE CAST( convert (decimal(18,2),BAL_LEAVE * A.LEAVE_COST) as VARCHAR) END LEAVE_COST " +
                            "FROM (Select EMPLOYEE.EMP_NO,ISNULL(TXTOTAL ,0)YTDEntl_LEAVE," +
                            "ISNULL(TXBF2,0)BF_LEAVE," +
                            "ISNULL(TXADJU+TXFORFEIT,0)ADJ_LEAVE," +
                            "ISNULL(TXTAKE ,0)TAKEN_LEAVE," +
                            "ISNULL(TXBALANCE,0) BAL_LEAVE," +
                            "ISNULL(" +
                            "(CASE @Formula  " +
                            "WHEN 'GRPR' " +
                            "THEN (SELECT ISNULL(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("GRP_D_RATE", dbconn.IsEncrypt) + " ,0) FROM YTDEMPL WHERE YTDEMPL.EMP_CODE=EMPLOYEE.EMP_NO AND Cycle=@Cycle AND PERIOD=@period) " +
                            "WHEN 'F1' " +
                            "Then Convert(decimal(18,2), ISNULL(((SELECT " + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY FROM EMPSERV WHERE PERIOD=@period AND EMPSERV.EMP_NO=EMPLOYEE.EMP_NO)*12)/(DAY_WORK_PERWEEK*52),0)) " +
                            "WHEN 'F2' " +
                            "Then Convert(decimal(18,2), (SELECT ISNULL(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " , 0) FROM EMPSERV WHERE PERIOD=@period AND EMPSERV.EMP_NO=EMPLOYEE.EMP_NO)/(select TOTAL from PGRP_TRX where PGRP_TRX.PAY_GROUP=EMPLOYEE.PAY_GROUP and PERIOD=@period)) END  ),0)LEAVE_COST " +
                            "FROM EMPLOYEE,#EMP_LVTX " +
                            "WHERE EMPLOYEE.EMP_NO=#EMP_LVTX.EMPCODE " +
                            "AND LEAVE_CODE='ANNU' and [YEAR]=LEFT(@period,4) and [MONTH]=RIGHT(@period,2) " +
                            "AND EMPLOYEE.EMP_NO in (" + BenefitDAL.QuoteEmpList(emplst[0].Value) + "))A";
            // Every @ in the text is replaced with the connection's parameter prefix, so the
            // statement matches the dictionary keys below. When the prefix is @, the text is
            // unchanged.
            sqlstr = sqlstr.Replace("@", dbconn.ParamSyntax);
            // Formula comes from reportUtil here, not from a LeaveCost object as in the costing
            // reports. A worked F1 case: NEW_SALARY 5200 with 5 working days per week gives 5200 ×
            // 12 / 260 = 240.00 a day, so a balance of 3 days shows LEAVE_COST 720.00.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "period", period.Value },
                { dbconn.ParamSyntax + "Cycle", cycle.Code },
                { dbconn.ParamSyntax + "WageQuery", query.WageQuery },
                { dbconn.ParamSyntax + "Formula", reportUtil.Formula },
            };
            try
            {
                // Runs the batch on dbconn's current transaction object and fills dt by reference.
                // A non-blank ErrMsg is raised as an exception.
                dbconn.FillTable(sqlstr, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clearing param in finally happens on success and on failure alike.
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Updates EMPLIEU rows for one employee. The single LEAVE_DATE parameter supplies both the
        /// SET value and the WHERE match, so only rows whose LEAVE_DATE already equals LeaveDate
        /// are touched.
        /// </summary>
        public void UpdateEmpLieu(string EmpNo, DateTime LeaveDate, DbConnect dbconn)
        {
            // Both occurrences of @LEAVE_DATE bind to the same dictionary entry after the prefix
            // swap.
            string sqlstr = " UPDATE EMPLIEU " +
                            " SET LEAVE_DATE = @LEAVE_DATE " +
                            " WHERE EMP_NO = @EMP_NO " +
                            " AND LEAVE_DATE = @LEAVE_DATE";
            sqlstr = sqlstr.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "LEAVE_DATE", LeaveDate },
                { dbconn.ParamSyntax + "EMP_NO", EmpNo },
            };
            try
            {
                // Runs inside dbconn.dbTrans, so commit or rollback is left to whoever owns that
                // transaction.
                dbconn.ExecuteNonQuery(sqlstr, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Moves the expiry date of one employee's EMPLIEU rows that carry the remark LEAVE
        /// ENCASHMENT ADJUSTMENT: rows whose EXPIRED_DATE equals TerminationDate get ExpiredDate
        /// instead. Rows with any other remark or expiry date are untouched.
        /// </summary>
        public void UpdateEmpLieuByRemards(string EmpNo, DateTime ExpiredDate, DateTime TerminationDate, DbConnect dbconn)
        {
            // Two parameter names keep the new value and the matched value apart: EXPIRED_DATE is
            // written and EXPIRED_DATE2 is compared.
            string sqlstr = " UPDATE EMPLIEU " +
                            " SET EXPIRED_DATE = @EXPIRED_DATE " +
                            " WHERE EMP_NO = @EMP_NO " +
                            " AND EXPIRED_DATE = @EXPIRED_DATE2" +
                            " AND REMARKS = 'LEAVE ENCASHMENT ADJUSTMENT'";
            sqlstr = sqlstr.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EXPIRED_DATE", ExpiredDate },
                { dbconn.ParamSyntax + "EXPIRED_DATE2", TerminationDate },
                { dbconn.ParamSyntax + "EMP_NO", EmpNo },
            };
            try
            {
                // Executes on the connection's current transaction. A non-blank ErrMsg after the
                // call becomes an exception.
                dbconn.ExecuteNonQuery(sqlstr, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Builds the FORMAT3 costing report by joining, in memory, employee rows from
        /// SP_GET_GENERAL_LEAVE_EMP_FORMAT3 with leave rows from SP_GET_GENERAL_LEAVE_LEV_FORMAT3.
        /// It then computes four amount columns from DAILYRATE and, for ReportType S, folds the
        /// rows into sums per group, leave code and department. The DataSet holds EmployeeData,
        /// LeaveData, LeaveCosting, SubCount and LSubCount in that order. Only leave code CAT1 is
        /// queried; there is no lieu call.
        /// </summary>
        public DataSet LoadCostingReport3(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Cycle cycle,
            Lorrerex.eSolution.ePayroll.BO.LeaveCost leavecost, Lorrerex.eSolution.ePayroll.BO.Department Department, Lorrerex.eSolution.ePayroll.BO.Code Code,
            Lorrerex.eSolution.ePayroll.BO.ReportUtility ReportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period,
            DbConnect dbconn)
        {
            bool blnResult = false;
            DataSet ds = new DataSet();
            DataTable dtDetailes = new DataTable("LeaveCosting");
            DataTable dtEmpData = new DataTable("EmployeeData");
            DataTable dtLeaveData = new DataTable("LeaveData");
            // The include filter is built outside any try block, so a malformed period value
            // throws here, before the grouping codes are rewritten.
            string includeFilter = (ReportUtil.IncludeFlag.ToString().ToUpper() == "TRUE") ? "AND (EMPLOYEE.TERMINATION_DATE = '' OR EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE >= '" + new DateTime(int.Parse(period.Value.ToString().Trim().Substring(0, 4)), int.Parse(period.Value.ToString().Trim().Substring(4, 2)), 1).ToString("yyyy-MM-dd") + "')" : String.Empty;

            string colname1 = String.Empty;
            string colname2 = String.Empty;
            // Applies the same COMPANY to COM rewrite on the caller's object as the other reports.
            ReportUtil.GroupBy1 = (ReportUtil.GroupBy1 == "COMPANY") ? "COM" : ReportUtil.GroupBy1;
            ReportUtil.GroupBy2 = (ReportUtil.GroupBy2 == "COMPANY") ? "COM" : ReportUtil.GroupBy2;
            // These lookups feed COLUMNNAME1 and COLUMNNAME2 for the employee procedure.
            string gb1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(ReportUtil.GroupBy1));
            string gb2 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(ReportUtil.GroupBy2));
            switch (ReportUtil.GroupBy1)
            {
                case "DEP":
                    colname1 = "DEPARTMENT";
                    break;
                case "CST":
                    colname1 = "COST_CENTRE";
                    break;
                case "SEC":
                    colname1 = "SECTION";
                    break;
                case "COM":
                    colname1 = "COMPANY";
                    break;
                case "CAT":
                    colname1 = "CATEGORY";
                    break;
                default:
                    colname1 = "";
                    break;
            }

            switch (ReportUtil.GroupBy2)
            {
                case "DEP":
                    colname2 = "DEPARTMENT";
                    break;
                case "CST":
                    colname2 = "COST_CENTRE";
                    break;
                case "SEC":
                    colname2 = "SECTION";
                    break;
                case "COM":
                    colname2 = "COMPANY";
                    break;
                case "CAT":
                    colname2 = "CATEGORY";
                    break;
                default:
                    colname2 = "";
                    break;
            }

            string gb1_Text = !string.IsNullOrEmpty(ReportUtil.GroupBy1) ? "(TRIM(EMPSERV." + colname1 + ") + ((SELECT [DESC] FROM CODE WHERE CATEGORY = ''" + ReportUtil.GroupBy1 + "'' AND CODE = EMPSERV." + colname1 + "))) AS [GB1]," : String.Empty;
            string gb2_Text = !string.IsNullOrEmpty(ReportUtil.GroupBy2) ? "(TRIM(EMPSERV." + colname2 + ") + ((SELECT [DESC] FROM CODE WHERE CATEGORY = ''" + ReportUtil.GroupBy2 + "'' AND CODE = EMPSERV." + colname2 + "))) AS [GB2]" : String.Empty;

            try
            {
                // Employee parameters. This set has no ServicePoint, CYCLE, Desc, ZeroPay or
                // ReportFormat keys, and HideWage and WQUERY both come from the query object.
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "GB1", ReportUtil.GroupBy1 },
                    { dbconn.ParamSyntax + "GB2", ReportUtil.GroupBy2 },
                    { dbconn.ParamSyntax + "COLUMNNAME1", gb1 },
                    { dbconn.ParamSyntax + "COLUMNNAME2", gb2 },
                    { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                    { dbconn.ParamSyntax + "XQUERY", query.XQuery },
                    { dbconn.ParamSyntax + "UQUERY", query.UQuery },
                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                    { dbconn.ParamSyntax + "WQUERY", query.WageQuery },
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "Formula", leavecost.Formula },
                    { dbconn.ParamSyntax + "DefaultDate", DefaultDate.ToString("MM-dd-yyyy") },
                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                    { dbconn.ParamSyntax + "Year", period.Year },
                    { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT1 },
                    { dbconn.ParamSyntax + "STRDEPLIST", Department.Code },
                    { dbconn.ParamSyntax + "IncludeFlag", includeFilter },
                    { dbconn.ParamSyntax + "OrderBy", ReportUtil.OrderBy }
                };

                // Fills dtEmpData with one row per employee. Its EMP_NO column drives the join
                // below.
                blnResult = dbconn.ExecuteStoredProcedure("SP_GET_GENERAL_LEAVE_EMP_FORMAT3", dtEmpData, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // EmployeeData is returned as fetched. The join below copies its values into new rows.
            ds.Tables.Add(dtEmpData);

            DateTime currdesc = new DateTime(Convert.ToInt32(period.Year), Convert.ToInt32(period.Month), 1);
            // The employee filter fragment is rewritten so EMPLOYEE.EMP_NO becomes EL1.EMPCODE
            // before the leave procedure receives it. ToString is called on query.XQuery, so it
            // must not be null.
            string xquery = query.XQuery.ToString().Replace("EMPLOYEE.EMP_NO", "EL1.EMPCODE");
            try
            {
                // Leave parameters: period, year, CurrDesc such as Mar/2024, the rewritten filter
                // and CAT1.
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                    { dbconn.ParamSyntax + "Year", period.Year },
                    { dbconn.ParamSyntax + "CurrDesc", currdesc.ToString("MMM") + "/" + period.Year },
                    { dbconn.ParamSyntax + "XQUERY", xquery },
                    { dbconn.ParamSyntax + "LeaveCode", ReportUtil.CAT1 },
                };

                // Fills dtLeaveData, keyed by EMPCODE, with one or more leave rows per employee.
                blnResult = dbconn.ExecuteStoredProcedure("SP_GET_GENERAL_LEAVE_LEV_FORMAT3", dtLeaveData, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            ds.Tables.Add(dtLeaveData);

            // The detail schema is every employee column followed by every leave column except
            // EMPCODE. A leave column sharing a name with an employee column would make
            // Columns.Add throw a DuplicateNameException.
            foreach (DataColumn dtColl in dtEmpData.Columns)
                dtDetailes.Columns.Add(dtColl.ColumnName, dtColl.DataType);
            foreach (DataColumn dtColl in dtLeaveData.Columns)
                if (dtColl.ColumnName != "EMPCODE") dtDetailes.Columns.Add(dtColl.ColumnName, dtColl.DataType);

            // Performs an in-memory inner join: each employee row yields one detail row per leave
            // row whose EMPCODE equals its trimmed EMP_NO. An employee with three leave rows gives
            // three detail rows; one with none gives none.
            foreach (DataRow dtEMP in dtEmpData.Rows)
            {
                DataRow[] foundRows = dtLeaveData.Select("EMPCODE = '" + dtEMP["EMP_NO"].ToString().Trim() + "'");
                foreach (DataRow dtLEV in foundRows)
                {
                    // Values are copied by column name, so each new row holds the employee values
                    // plus that one leave row's values.
                    DataRow newrow = dtDetailes.NewRow();
                    foreach (DataColumn dtCol in dtEmpData.Columns)
                        newrow[dtCol.ColumnName] = dtEMP[dtCol.ColumnName];
                    foreach (DataColumn dtCol in dtLeaveData.Columns)
                        if (dtCol.ColumnName != "EMPCODE") newrow[dtCol.ColumnName] = dtLEV[dtCol.ColumnName];
                    dtDetailes.Rows.Add(newrow);
                }
            }

            // Four amount columns are added after the join. They stay empty until the loop below
            // fills them.
            dtDetailes.Columns.Add(new DataColumn("LEAVE_BALANCE_BF_AMT", typeof(double)));
            dtDetailes.Columns.Add(new DataColumn("LEAVE_EARNED_CURR_AMT", typeof(double)));
            dtDetailes.Columns.Add(new DataColumn("LEAVE_TAKEN_CURR_D_AMT", typeof(double)));
            dtDetailes.Columns.Add(new DataColumn("LEAVE_BALANCE_CF_AMT", typeof(double)));

            foreach (DataRow dtDtl in dtDetailes.Rows)
            {
                // With WORKINGHOURS 8, DAILYRATE 150 and 2 days taken this month, hours taken
                // become 16 and the taken amount 300. Earned, brought-forward and carried-forward
                // amounts are likewise days times DAILYRATE; for example, 12.5 days brought
                // forward give 1875.
                dtDtl["LEAVE_TAKEN_CURR_H"] = Convert.ToDouble(dtDtl["WORKINGHOURS"]) * Convert.ToDouble(dtDtl["LEAVE_TAKEN_CURR_D"]);
                dtDtl["LEAVE_TAKEN_CURR_D_AMT"] = Convert.ToDouble(dtDtl["DAILYRATE"]) * Convert.ToDouble(dtDtl["LEAVE_TAKEN_CURR_D"]);
                dtDtl["LEAVE_EARNED_CURR_AMT"] = Convert.ToDouble(dtDtl["DAILYRATE"]) * Convert.ToDouble(dtDtl["LEAVE_EARNED_CURR"]);
                dtDtl["LEAVE_BALANCE_BF_AMT"] = Convert.ToDouble(dtDtl["DAILYRATE"]) * Convert.ToDouble(dtDtl["LEAVE_BALANCE_BF"]);
                dtDtl["LEAVE_BALANCE_CF_AMT"] = Convert.ToDouble(dtDtl["DAILYRATE"]) * Convert.ToDouble(dtDtl["LEAVE_BALANCE_CF"]);
            }

            // Summary mode replaces the joined rows with one row per grouping key, summing twelve
            // numeric columns.
            if (ReportUtil.ReportType == "S")
            {
                // dtSummary fixes the summary layout: DEPARTMENT, the twelve summed numbers, then
                // GB1, GB2 and LEAVE_CODE.
                DataTable dtSummary = new DataTable("dtSummary");
                dtSummary.Columns.Add("DEPARTMENT", typeof(string));
                dtSummary.Columns.Add("BASIC_SALARY", typeof(double));
                dtSummary.Columns.Add("LEAVE_BALANCE_BF", typeof(double));
                dtSummary.Columns.Add("LEAVE_BALANCE_BF_AMT", typeof(double));
                dtSummary.Columns.Add("LEAVE_EARNED_YTD", typeof(double));
                dtSummary.Columns.Add("LEAVE_EARNED_CURR", typeof(double));
                dtSummary.Columns.Add("LEAVE_EARNED_CURR_AMT", typeof(double));
                dtSummary.Columns.Add("LEAVE_TAKEN_YTD", typeof(double));
                dtSummary.Columns.Add("LEAVE_TAKEN_CURR_D", typeof(double));
                dtSummary.Columns.Add("LEAVE_TAKEN_CURR_H", typeof(double));
                dtSummary.Columns.Add("LEAVE_TAKEN_CURR_D_AMT", typeof(double));
                dtSummary.Columns.Add("LEAVE_BALANCE_CF", typeof(double));
                dtSummary.Columns.Add("LEAVE_BALANCE_CF_AMT", typeof(double));
                dtSummary.Columns.Add("GB1", typeof(string));
                dtSummary.Columns.Add("GB2", typeof(string));
                dtSummary.Columns.Add("LEAVE_CODE", typeof(string));

                // The key is GB1, GB2, leave code and department as text. Tuples compare by value,
                // so rows with equal texts share one AggregateResult.
                Dictionary<(string, string, string, string), AggregateResult> aggregates = new Dictionary<(string, string, string, string), AggregateResult>();
                foreach (DataRow dtDtl in dtDetailes.Rows)
                {
                    string department = dtDtl["DEPARTMENT"].ToString();
                    string rowGb1 = dtDtl["GB1"].ToString();
                    string rowGb2 = dtDtl["GB2"].ToString();
                    string leaveCode = dtDtl["LEAVE_CODE"].ToString();

                    (string, string, string, string) groupKey;
                    // With both grouping codes set, the key uses the row's GB2. With only GroupBy1
                    // set, GB2 is replaced by an empty string, which folds all GB2 values
                    // together. Two rows keyed HQ, FIN, ANNU, SALES with BASIC_SALARY 3000 and
                    // 4000 become one summary row of 7000.
                    if (!string.IsNullOrEmpty(ReportUtil.GroupBy1) && !string.IsNullOrEmpty(ReportUtil.GroupBy2))
                        groupKey = (rowGb1, rowGb2, leaveCode, department);
                    else if (!string.IsNullOrEmpty(ReportUtil.GroupBy1))
                        groupKey = (rowGb1, "", leaveCode, department);
                    else
                    {
                        // When GroupBy1 is empty no key is built, even if GroupBy2 is set, so
                        // every row is skipped and the summary comes out empty.
                        continue; // Skip if no grouping criteria is provided
                    }

                    // AggregateResult is a class, so the indexer returns the stored object and
                    // each += below changes the sums kept in the dictionary.
                    if (!aggregates.ContainsKey(groupKey))
                        aggregates[groupKey] = new AggregateResult();
                    aggregates[groupKey].BasicSalary += Convert.ToDouble(dtDtl["BASIC_SALARY"]);
                    aggregates[groupKey].LeaveBalanceBF += Convert.ToDouble(dtDtl["LEAVE_BALANCE_BF"]);
                    aggregates[groupKey].LeaveBalanceBFAmt += Convert.ToDouble(dtDtl["LEAVE_BALANCE_BF_AMT"]);
                    aggregates[groupKey].LeaveEarnedYTD += Convert.ToDouble(dtDtl["LEAVE_EARNED_YTD"]);
                    aggregates[groupKey].LeaveEarnedCurr += Convert.ToDouble(dtDtl["LEAVE_EARNED_CURR"]);
                    aggregates[groupKey].LeaveEarnedCurrAmt += Convert.ToDouble(dtDtl["LEAVE_EARNED_CURR_AMT"]);
                    aggregates[groupKey].LeaveTakenYTD += Convert.ToDouble(dtDtl["LEAVE_TAKEN_YTD"]);
                    aggregates[groupKey].LeaveTakenCurrD += Convert.ToDouble(dtDtl["LEAVE_TAKEN_CURR_D"]);
                    aggregates[groupKey].LeaveTakenCurrH += Convert.ToDouble(dtDtl["LEAVE_TAKEN_CURR_H"]);
                    aggregates[groupKey].LeaveTakenCurrDAmt += Convert.ToDouble(dtDtl["LEAVE_TAKEN_CURR_D_AMT"]);
                    aggregates[groupKey].LeaveBalanceCF += Convert.ToDouble(dtDtl["LEAVE_BALANCE_CF"]);
                    aggregates[groupKey].LeaveBalanceCFAmt += Convert.ToDouble(dtDtl["LEAVE_BALANCE_CF_AMT"]);
                }

                // Each dictionary entry becomes one dtSummary row, with the key parts going back
                // into GB1, GB2, LEAVE_CODE and DEPARTMENT.
                foreach (KeyValuePair<(string, string, string, string), AggregateResult> group in aggregates)
                {
                    DataRow newRow = dtSummary.NewRow();

                    newRow["GB1"] = group.Key.Item1;
                    newRow["GB2"] = group.Key.Item2;
                    newRow["LEAVE_CODE"] = group.Key.Item3;
                    newRow["DEPARTMENT"] = group.Key.Item4;
                    newRow["BASIC_SALARY"] = group.Value.BasicSalary;
                    newRow["LEAVE_BALANCE_BF"] = group.Value.LeaveBalanceBF;
                    newRow["LEAVE_BALANCE_BF_AMT"] = group.Value.LeaveBalanceBFAmt;
                    newRow["LEAVE_EARNED_YTD"] = group.Value.LeaveEarnedYTD;
                    newRow["LEAVE_EARNED_CURR"] = group.Value.LeaveEarnedCurr;
                    newRow["LEAVE_EARNED_CURR_AMT"] = group.Value.LeaveEarnedCurrAmt;
                    newRow["LEAVE_TAKEN_YTD"] = group.Value.LeaveTakenYTD;
                    newRow["LEAVE_TAKEN_CURR_D"] = group.Value.LeaveTakenCurrD;
                    newRow["LEAVE_TAKEN_CURR_H"] = group.Value.LeaveTakenCurrH;
                    newRow["LEAVE_TAKEN_CURR_D_AMT"] = group.Value.LeaveTakenCurrDAmt;
                    newRow["LEAVE_BALANCE_CF"] = group.Value.LeaveBalanceCF;
                    newRow["LEAVE_BALANCE_CF_AMT"] = group.Value.LeaveBalanceCFAmt;

                    dtSummary.Rows.Add(newRow);
                }

                // The joined table is emptied and replaced by a copy of the summary schema. It has
                // not been added to the DataSet yet, so only the summary rows reach the output.
                dtDetailes.Clear();
                dtDetailes.Columns.Clear();
                dtDetailes = dtSummary.Clone();
                // Renamed so the returned cost table is called LeaveCosting in both modes, as in
                // the other reports.
                dtDetailes.TableName = "LeaveCosting";


                foreach (DataRow dtDtl in dtSummary.Rows)
                    dtDetailes.ImportRow(dtDtl);
            }

            // The cost table is added after EmployeeData and LeaveData, whichever mode produced
            // it.
            ds.Tables.Add(dtDetailes);

            #region Summary
            DataTable dtEmpCountCODE = new DataTable("SubCount");
            dtEmpCountCODE.Columns.Add("EMPCOUNT", typeof(int));
            dtEmpCountCODE.Columns.Add("GB1", typeof(string));
            dtEmpCountCODE.Columns.Add("GB2", typeof(string));
            ds.Tables.Add(dtEmpCountCODE);

            // This method names its leave-level counts LSubCount, while the other costing reports
            // name theirs LeaveSubCount.
            DataTable dtLvlEmpCountCODE = new DataTable("LSubCount");
            dtLvlEmpCountCODE.Columns.Add("EMPCOUNT", typeof(int));
            dtLvlEmpCountCODE.Columns.Add("GB1", typeof(string));
            dtLvlEmpCountCODE.Columns.Add("GB2", typeof(string));
            dtLvlEmpCountCODE.Columns.Add("LEAVE_CODE", typeof(string));

            // Create a dictionary to store the count for each GB1 and GB2 pair
            Dictionary<string, (string gb1, string gb2, string lev_code, int count)> groupByCounts = new Dictionary<string, (string, string, string, int)>();
            // Loop through each row in the summarised table
            foreach (DataRow rowsodc in dtDetailes.Rows)
            {
                // Counts rows of the returned cost table per group and leave code. In detail mode
                // each row is one employee-leave pair. In summary mode each row is already one
                // department total, so the count is of departments within the group.
                string rowGb1 = rowsodc["GB1"].ToString();
                string rowGb2 = rowsodc["GB2"].ToString();
                string lev = rowsodc["LEAVE_CODE"].ToString();

                // Construct a unique key for the GB1 and GB2 pair
                string key;
                // The key text joins its parts with |, for example HQ|FIN|ANNU, or HQ|ANNU when
                // only GroupBy1 is set. Each new key starts at 1 and each repeat adds 1. The
                // stored GB2 comes from the latest row with that key, even when GB2 is not part of
                // the key.
                if (!string.IsNullOrEmpty(ReportUtil.GroupBy1) && !string.IsNullOrEmpty(ReportUtil.GroupBy2))
                    key = rowGb1 + "|" + rowGb2 + "|" + lev;
                else if (!string.IsNullOrEmpty(ReportUtil.GroupBy1))
                    key = rowGb1 + "|" + lev;
                else
                {
                    continue;
                }

                // Check if the GB1 and GB2 pair already exists in the dictionary
                if (groupByCounts.ContainsKey(key))
                    // If the GB1 and GB2 pair already exists, increment the count for that pair
                    groupByCounts[key] = (rowGb1, rowGb2, lev, groupByCounts[key].count + 1);
                else
                    // If the GB1 and GB2 pair doesn't exist, add it to the dictionary with a count of 1
                    groupByCounts[key] = (rowGb1, rowGb2, lev, 1);
            }

            // Loop through the dictionary and add rows to the dtLvlEmpCountCODE table for each unique GB1 and GB2 pair
            foreach (var pair in groupByCounts.Values)
                dtLvlEmpCountCODE.Rows.Add(pair.count, pair.gb1, pair.gb2, pair.lev_code);

            // Added after its rows are filled, as the last table in the DataSet.
            ds.Tables.Add(dtLvlEmpCountCODE);


            #endregion Summary
            // Returns five tables. The join and the calculations sit outside any try block, so a
            // conversion error there reaches the caller directly.
            return ds;
        }

        /// <summary>
        /// Mutable per-key accumulator for the FORMAT3 summary. Each property starts at 0, is
        /// changed only by +=, and feeds one dtSummary column.
        /// </summary>
        private class AggregateResult
        {
            public double BasicSalary { get; set; }
            public double LeaveBalanceBF { get; set; }
            public double LeaveBalanceBFAmt { get; set; }
            public double LeaveEarnedYTD { get; set; }
            public double LeaveEarnedCurr { get; set; }
            public double LeaveEarnedCurrAmt { get; set; }
            public double LeaveTakenYTD { get; set; }
            public double LeaveTakenCurrD { get; set; }
            public double LeaveTakenCurrH { get; set; }
            public double LeaveTakenCurrDAmt { get; set; }
            public double LeaveBalanceCF { get; set; }
            public double LeaveBalanceCFAmt { get; set; }
        }
    }
}
