/*
 * Builds the leave costing report data for one company and period. A stored procedure first
 * returns one row per employee into the EmpDetails table. Then, for each row, a second procedure
 * supplies that employee's EMPLOYER_MAX, which for report format "1" turns the leave balance
 * amount into an Employer_CPF figure. The report options, the caller's query fragments and an
 * optional resigned-staff filter reach the first procedure as parameters. The returned DataSet
 * holds EmpDetails as its only table.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class LeaveCostLandscapeDAL
    {
        private Dictionary<string, object> param = null;

        public const string tablename = "LeaveCostingReport";
        public LeaveCostLandscapeDAL()
        {

        }
        public DataSet LeaveCostingReport1(Company company,LeaveCostLandscape leaveCostLandscape,DbConnect dbconn, Period period,Query query)
        {
            // First day of the period's month, used only to get the abbreviated month name for the
            // Desc parameter; that name follows the current culture.
            DateTime dt = new DateTime(Convert.ToInt32(period.Year), Convert.ToInt32(period.Month), 1);

            DataSet obj = new DataSet();

            DataTable dtEmp = new DataTable("LeaveCosting");
            DataTable dtSub = new DataTable("SubTotal");
            DataTable dtGrand = new DataTable("GrandTotal");

            // Splits period.Value into year and month; for a six-character value these are the
            // first four characters and the last two.
            string iYear = period.Value.Substring(0, 4);
            string iMonth = period.Value.Substring(4);

            string queryStr = string.Empty;

            // The flag is compared with the exact string "True", so any other text, including
            // "true", leaves the filter empty. The fragment keeps employees whose termination date
            // is null, or is non-blank and on or after the first day of the period's month. It is
            // sent to the procedure as the ExcludeResignedStaff parameter.
            if (leaveCostLandscape.IsExcludeResignedStaff == "True")
                queryStr = "AND (EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE <> '' AND EMPLOYEE.TERMINATION_DATE >= '" + iYear + "-" + iMonth + "-01')";
            else
                queryStr = string.Empty;
            try
            {

                bool Result = true;

                DataTable dt1 = new DataTable("EmpDetails");
                // Pre-created as a Double column defaulting to 0, so it exists before the
                // procedure's rows are loaded and rows not costed below keep 0.
                dt1.Columns.Add("Employer_CPF", typeof(Double));
                dt1.Columns["Employer_CPF"].DefaultValue = 0;

                param = new Dictionary<string, object>{
                { dbconn.ParamSyntax +"Period", period.Value }, 
                { dbconn.ParamSyntax +"CompanyCode", company.Code}, 
                { dbconn.ParamSyntax +"LeaveCode", "ANNU" }, 
                { dbconn.ParamSyntax +"GroupBy1", leaveCostLandscape.GroupBy1 }, 
                { dbconn.ParamSyntax +"GroupBy2", leaveCostLandscape.GroupBy2 }, 
                { dbconn.ParamSyntax +"OrderBy", leaveCostLandscape.OrderBy }, 
                { dbconn.ParamSyntax +"iSServicePoint", leaveCostLandscape.IsServicePoint }, 
                { dbconn.ParamSyntax +"isOffInLieu", leaveCostLandscape.IsOffInLieu }, 
                { dbconn.ParamSyntax +"isBroughtForward", leaveCostLandscape.IsBroughtForward }, 
                { dbconn.ParamSyntax +"IYear", iYear }, 
                { dbconn.ParamSyntax +"IMonth", iMonth }, 
                { dbconn.ParamSyntax +"Desc", dt.ToString("MMM") + "/" + period.Year }, 
                { dbconn.ParamSyntax +"ReportFormat", leaveCostLandscape.ReportFormat },
                { dbconn.ParamSyntax +"XQUERY", query.XQuery}, 
                { dbconn.ParamSyntax +"UQUERY", query.UQuery}, 
                { dbconn.ParamSyntax +"WQUERY", query.WQuery},
                { dbconn.ParamSyntax +"IsEncrypt", dbconn.IsEncrypt}, 
                { dbconn.ParamSyntax + "ExcludeResignedStaff", queryStr}
                };

                Result = dbconn.ExecuteStoredProcedure("SP_GET_LEAVECOSTING_FORMAT1", dt1, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());


                DataTable dtSubTable = new DataTable();
                for (int row = 0; row < dt1.Rows.Count; row++)
                {
                    dtSubTable = new DataTable();

                    param = new Dictionary<string, object>{
                    { dbconn.ParamSyntax +"EMP_NO", dt1.Rows[row]["EMP_NO"].ToString().Trim() }, 
                    { dbconn.ParamSyntax +"Period", period.Value}
                    };
                    dbconn.ExecuteStoredProcedure("SP_RETRIEVE_EMPLOYER_MAX", dtSubTable, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                        throw new Exception(dbconn.ErrMsg.Trim());

                    // When the procedure returns no row, a blank row with EMPLOYER_MAX 0 is added,
                    // so Rows[0] below can be read and the cost comes out as 0.
                    if (dtSubTable.Rows.Count == 0)
                    {
                        dtSubTable.Rows.Add();
                        dtSubTable.Rows[0]["EMPLOYER_MAX"] = 0;
                    }

                    // Employer_CPF = LEAV_BAL_AMT × EMPLOYER_MAX / 100, rounded to a whole number
                    // by Math.Round's default to-even rounding. For example, 1234.56 × 17 / 100 =
                    // 209.8752 → 210 → "210.00" → 210. Other report formats keep the column
                    // default.
                    if (leaveCostLandscape.ReportFormat == "1")
                        dt1.Rows[row]["Employer_CPF"] = Convert.ToDecimal(string.Format("{0:0.00}", Math.Round((Convert.ToDecimal(dt1.Rows[row]["LEAV_BAL_AMT"]) * Convert.ToDecimal(dtSubTable.Rows[0]["EMPLOYER_MAX"])) / 100)));
                }


                obj.Tables.Add(dt1);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return obj;
        }
    }
}
