/*
 * Filters, counts and relabels the in-memory tables a report writer run keeps in DbConn.dbDataSet,
 * and fills SQL Server temp tables of employee numbers for report queries. The private helpers
 * work on named tables in that dataset ("ColumnTable", "EMPTRAX", "dtSubCount"). IncludeZero drops
 * EMPTRAX rows whose checked columns are all zero, GetExcludeZeroPayStaffQuery returns an OR
 * filter for nonzero pay, and SubCount stores grouped row counts back in the dataset. The two
 * resign methods run a batch that fills a session temp table and return a SELECT over it, so that
 * SELECT must run on the same connection afterwards. ChangeDescription and ChangeDescription2
 * rewrite code cells of EMPTRAX and EMPTABLE with looked-up descriptions, and ResetTrxTableColumn
 * resets ColumnMFlag values in ReportDetail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// Data Component for ReportWriterAdapter
    /// </summary>
    public partial class ReportWriterAdapter
    {
        #region Constructor
        #endregion Constructor

        #region Private
        /// <summary>
        /// Loads the active REPORTCODE_M rows of code type TRX or EMSV that have both a pay code
        /// and a field type into the dataset table "Temp" and returns that table. On a failed query
        /// it copies DbConn.ErrMsg to this.ErrMsg and returns null, so callers must check for null.
        /// </summary>
        private DataTable GetReportCode_M_By_CodeType_PayCode_FieldType(DbConnect DbConn)
        {
              
            String SqlComm;         


            SqlComm = "SELECT * FROM REPORTCODE_M WHERE CodeType IN ('TRX','EMSV') AND PAYCODE<>'' AND FIELDTYPE<>'' AND [IsUsing]='1'";


            if (!DbConn.OpenTable(SqlComm, "Temp"))
            {
                this.ErrMsg = DbConn.ErrMsg;
                return null;
            }


            return DbConn.dbDataSet.Tables["Temp"];
        }

        /// <summary>
        /// Drops table TEMP and ignores whether the drop worked, so it can be called when the table
        /// may not exist.
        /// </summary>
        private void DeleteTEMP(DbConnect DbConn)
        {
            String SqlComm;

            SqlComm = "DROP TABLE TEMP";
            if (!DbConn.ExecuteNonQuery(SqlComm, false))
            {
                //No actrion        
            }

            // A failed drop leaves error text on the connection. Clearing it stops later ErrMsg
            // checks on the same DbConnect from reporting that failure.
            DbConn.ErrMsg = String.Empty;


        }

        /// <summary>
        /// Removes from EMPTRAX every row in which each checked column equals 0. ALLOW, DEDUCT,
        /// NETT_WAGE and GROSS_WAGE are checked whenever ColumnTable lists them. For report type
        /// "F", every column whose FIELDTYPE names a float, double, decimal or single type is
        /// checked too. If no column qualifies, EMPTRAX is left untouched.
        /// </summary>
        private void IncludeZero(ref DbConnect DbConn, string ReportType)
        {

            string StrOperation = string.Empty;
            DataRow[] DrResult = null;

                DataTable dtColumn = DbConn.dbDataSet.Tables["EMPTRAX"];
                DataTable ColumnTable = DbConn.dbDataSet.Tables["ColumnTable"];
                for (int ColTableRow = 0; ColTableRow < ColumnTable.Rows.Count; ColTableRow++)
                {
                    DataRow drColTableRow = ColumnTable.Rows[ColTableRow];

                    // Column names are trimmed and upper-cased before comparing, so " allow "
                    // still matches ALLOW.
                    if (drColTableRow["ColumnName"].ToString().Trim().ToUpper() == "ALLOW") StrOperation = StrOperation + "ALLOW=0 AND ";
                    else if (drColTableRow["ColumnName"].ToString().Trim().ToUpper() == "DEDUCT") StrOperation = StrOperation + "DEDUCT=0 AND ";
                    else if (drColTableRow["ColumnName"].ToString().Trim().ToUpper() == "NETT_WAGE") StrOperation = StrOperation + "NETT_WAGE=0 AND ";
                    else if (drColTableRow["ColumnName"].ToString().Trim().ToUpper() == "GROSS_WAGE") StrOperation = StrOperation + "GROSS_WAGE=0 AND ";

                    // Under "F", a summary column that is also a numeric type gets its "=0" test
                    // twice. Because the tests are joined with AND, the duplicate does not change
                    // which rows match.
                    if (ReportType == "F" &&
                        (drColTableRow["FIELDTYPE"].ToString().ToUpper().Contains("FLOAT") ||
                        drColTableRow["FIELDTYPE"].ToString().ToUpper().Contains("DOUBLE") ||
                        drColTableRow["FIELDTYPE"].ToString().ToUpper().Contains("DECIMAL") ||
                        drColTableRow["FIELDTYPE"].ToString().ToUpper().Contains("SINGLE")))
                    {
                        //remove zero data formulate report writer 
                        StrOperation = StrOperation + drColTableRow["ColumnName"].ToString().Trim().ToUpper() + "=0 AND ";
                    }
                }

                if (StrOperation.Length != 0)
                {
                    // Each term ends with " AND ", which is five characters. Cutting five turns
                    // "ALLOW=0 AND NETT_WAGE=0 AND " into "ALLOW=0 AND NETT_WAGE=0" before it goes
                    // to DataTable.Select.
                    StrOperation = StrOperation.Substring(0, StrOperation.Length - 5);//espace free space
                }

                if (string.IsNullOrEmpty(StrOperation) == false)
                {
                    // Select returns an array of matching rows. Removing them from dtColumn.Rows
                    // while walking that array leaves the loop's own collection unchanged.
                    DrResult = dtColumn.Select(StrOperation);
                    for (int i = 0; i < DrResult.Length; i++)
                    {
                        DataRow dr = DrResult[i];
                        dtColumn.Rows.Remove(dr);
                    }
                    // The same DataTable object is taken out of the dataset and added back, so it
                    // stays registered under the name "EMPTRAX" with the zero rows gone.
                    DbConn.dbDataSet.Tables.Remove("EMPTRAX");
                    DbConn.dbDataSet.Tables.Add(dtColumn);
                }
            
        }




        /// <summary>
        /// Builds a DataTable filter that keeps a row when any of ALLOW, DEDUCT, NETT_WAGE or
        /// GROSS_WAGE listed in ColumnTable is nonzero. It returns an empty string when none of
        /// them is listed, so the caller must handle an empty filter.
        /// </summary>
        private string GetExcludeZeroPayStaffQuery(ref DbConnect DbConn, string ReportType)
        {
            string StrOperation = string.Empty;
            
             DataTable ColumnTable = DbConn.dbDataSet.Tables["ColumnTable"];
            for (int ColTableRow = 0; ColTableRow < ColumnTable.Rows.Count; ColTableRow++)
            {
                DataRow drColTableRow = ColumnTable.Rows[ColTableRow];

                if (drColTableRow["ColumnName"].ToString().Trim().ToUpper() == "ALLOW") StrOperation = StrOperation + "ALLOW <> 0 OR ";
                else if (drColTableRow["ColumnName"].ToString().Trim().ToUpper() == "DEDUCT") StrOperation = StrOperation + "DEDUCT <> 0 OR ";
                else if (drColTableRow["ColumnName"].ToString().Trim().ToUpper() == "NETT_WAGE") StrOperation = StrOperation + "NETT_WAGE <> 0 OR ";
                else if (drColTableRow["ColumnName"].ToString().Trim().ToUpper() == "GROSS_WAGE") StrOperation = StrOperation + "GROSS_WAGE <> 0 OR ";
            }

            if (StrOperation.Length != 0)
            {
                // Only three characters are cut from the trailing " OR ". "ALLOW <> 0 OR DEDUCT <>
                // 0 OR " becomes "ALLOW <> 0 OR DEDUCT <> 0 " with a harmless trailing space.
                StrOperation = StrOperation.Substring(0, StrOperation.Length - 3);
            }

            return StrOperation;
        }



        /// <summary>
        /// Counts the rows of dt per grouping key built from GB1 to GB4 and stores the result as
        /// "dtSubCount" in DbConn's dataset. Each row is keyed down to its last nonblank level,
        /// counting from GB1 onward. On each GB1 group's last row, SubTotal_by_GB1 holds the total
        /// count for that GB1. dt needs columns GB1 to GB4.
        /// </summary>
        private void SubCount(ref DbConnect DbConn, DataTable dt)
        {
            DataTable dtSubCount = new DataTable("dtSubCount");
            dtSubCount.Columns.Add("GB1", typeof(string));
            dtSubCount.Columns.Add("GB2", typeof(string));
            dtSubCount.Columns.Add("GB3", typeof(string));
            dtSubCount.Columns.Add("GB4", typeof(string));
            dtSubCount.Columns.Add("Count", typeof(int));

                for (int iR = 0; iR < dt.Rows.Count; iR++)
                {
                    try
                    {
                        DataRow dr = dt.Rows[iR];
                        DataRow[] DRResult = null;
                        // The key depth follows the leading nonblank GB values. With GB1 "A", GB2
                        // "B" and GB3 blank, the lookup matches GB1='A', GB2='B' and GB3=''.
                        // Single quotes are doubled so values containing them stay valid filter
                        // literals.
                        if (dr["GB1"].ToString().Trim() != "" && dr["GB2"].ToString().Trim() != "" && dr["GB3"].ToString().Trim() != "" && dr["GB4"].ToString().Trim() != "") DRResult = dtSubCount.Select("GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "' and GB2='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "' and GB3='" + dr["GB3"].ToString().Trim().Replace("'", "''") + "' and GB4='" + dr["GB4"].ToString().Trim().Replace("'", "''") + "'");
                        else if (dr["GB1"].ToString().Trim() != "" && dr["GB2"].ToString().Trim() != "" && dr["GB3"].ToString().Trim() != "") DRResult = dtSubCount.Select("GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "' and GB2='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "' and GB3='" + dr["GB3"].ToString().Trim().Replace("'", "''") + "' and GB4=''");
                        else if (dr["GB1"].ToString().Trim() != "" && dr["GB2"].ToString().Trim() != "") DRResult = dtSubCount.Select("GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "' and GB2='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "' and GB3=''");
                        else if (dr["GB1"].ToString().Trim() != "") DRResult = dtSubCount.Select("GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "' and GB2=''");
                        else DRResult = dtSubCount.Select("GB1=''");


                        // If GB1 is blank the row is counted under a blank GB1 key.
                        if (DRResult.Length == 0)
                        {
                            DataRow NewRow = dtSubCount.NewRow();
                            NewRow["GB1"] = dr["GB1"].ToString().Trim();
                            NewRow["GB2"] = dr["GB2"].ToString().Trim();
                            NewRow["GB3"] = dr["GB3"].ToString().Trim();
                            NewRow["GB4"] = dr["GB4"].ToString().Trim();
                            NewRow["Count"] = 1;

                            dtSubCount.Rows.Add(NewRow);
                        }
                        else
                        {
                            // An existing key only has its Count raised by one. Any row that
                            // throws, for example because a GB column is missing, is caught by the
                            // empty catch and left out of the counts.
                            DRResult[0]["Count"] = int.Parse(DRResult[0]["Count"].ToString()) + 1;
                        }
                    }
                    catch { }
                }

                // The subtotal column is added only after counting, so the new rows above never
                // set it.
                dtSubCount.Columns.Add("SubTotal_by_GB1", typeof(string));

                //Sort subCount table to get accumulation SubTotal_by_GB1
                DataView dView;
                dView = dtSubCount.DefaultView;
                dView.Sort = "GB1 ASC";
                // ToTable copies the rows into a new table ordered by GB1, so rows with the same
                // GB1 sit next to each other for the run check below.
                dtSubCount = dView.ToTable();

                for (int iR = 0; iR < dtSubCount.Rows.Count; iR++)
                {

                    string vGB1 = dtSubCount.Rows[iR]["GB1"].ToString();
                    int TotalCount = 0;
                    int SubTotalIndex = -1;
                    foreach (DataRow DR in dtSubCount.Rows)
                    {
                        if (DR["GB1"].ToString() == vGB1)
                        {
                            TotalCount += int.Parse(DR["Count"].ToString());
                        }
                    }
                    // Only the last row of each GB1 run gets the group total. Rows "A"/2 and "A"/3
                    // give "" on the first and "5" on the second.
                    if (iR + 1 == dtSubCount.Rows.Count || dtSubCount.Rows[iR + 1]["GB1"].ToString() != vGB1)
                    {
                        dtSubCount.Rows[iR]["SubTotal_by_GB1"] = TotalCount.ToString();
                    }
                    else
                    {
                        dtSubCount.Rows[iR]["SubTotal_by_GB1"] = "";
                    }
                };

                // Any earlier dtSubCount is replaced, so calling this again leaves one current
                // result in the dataset.
                if (DbConn.dbDataSet.Tables.Contains("dtSubCount"))
                {
                    DbConn.dbDataSet.Tables.Remove("dtSubCount");
                }

                DbConn.dbDataSet.Tables.Add(dtSubCount);



        }
        #endregion Private


        #region Public

        //E-KPI
        public string GetEmployeeInQueryWithPreviousMonthResign(ref DbConnect DbConn)
        {
            // The user filter is rebuilt with EMPLOYEE company columns mapped to EMPSERV.COMPANY.
            // The extra filter and the period come from the EPayrollToken and LoginToken session
            // objects, so this needs a live HttpContext with both set.
            Query Query = new Query();
            Query.UQuery = ReportEngine.UQuery(new Dictionary<string, string>{{"EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY"}, {"EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY"} });
            Query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            Query.Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;

            // Period must be in yyyyMM format, or ParseExact throws. AddMonths handles the year
            // change, so a January period gives December of the year before.
            DateTime CurrentDate = DateTime.ParseExact(Query.Period, "yyyyMM", null);
            DateTime PreviousMonth = CurrentDate.AddMonths(-1);
            string PreviousMonthString = PreviousMonth.ToString("yyyyMM");

            // The temp table is dropped if it already exists in this session, then created again.
            // Repeated calls on one connection therefore start with an empty table.
            string Comm = @"if exists (
select* from tempdb.dbo.sysobjects o
where o.xtype in ('U')
and o.id = object_id(N'tempdb..#RESIGNPREVIOUSMONTHEMPLOYEE')
)
DROP TABLE #RESIGNPREVIOUSMONTHEMPLOYEE;
CREATE TABLE #RESIGNPREVIOUSMONTHEMPLOYEE
(EMPCODE NVARCHAR(200))
INSERT INTO #RESIGNPREVIOUSMONTHEMPLOYEE
";

            // The inner query collects the distinct trimmed employee numbers with their pay group
            // and last payment date that match the filters added below.
            Comm += @"SELECT A.EMP_NO FROM (SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO, PAY_GROUP, LAST_PAYMENT_DATE,HIRED_DATE FROM EMPSERV
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";

            // UQuery and XQuery are added to the SQL text as given, so each must start with its
            // own AND.
            if (string.IsNullOrEmpty(Query.UQuery.Trim()) == false)
                Comm += Query.UQuery.Trim();
            
            // A nonempty PeriodIn is used as a ready-made IN list. Otherwise only EMPSERV rows of
            // the login period are taken.
            if (!string.IsNullOrEmpty(Query.PeriodIn.Trim()))
                Comm += " AND EMPSERV.PERIOD IN (" + Query.PeriodIn.Trim() + ")";
            else
                Comm += @"
 AND EMPSERV.PERIOD = '" + Query.Period.Trim() + "'";

            Comm += Query.XQuery;

            var LastMonth = PreviousMonthString;
            // Each pay group gets its earliest start and latest end date from the previous month's
            // week-1 PGRP_TRX rows. An employee is kept when LAST_PAYMENT_DATE is null, equals
            // 1900-01-01, or falls inside that window. With no matching PGRP_TRX row, START_DATE
            // and END_DATE are null, so only the first two tests can pass.
            Comm += @") A
 LEFT JOIN (SELECT PAY_GROUP,MIN(START_DATE) START_DATE, MAX(END_DATE) END_DATE FROM PGRP_TRX WHERE PERIOD IN ('" + LastMonth + @"') AND WEEKNUMBER = 1 GROUP BY PAY_GROUP) PGRP_TRX 
 ON A.PAY_GROUP = PGRP_TRX.PAY_GROUP
 WHERE (LAST_PAYMENT_DATE IS NULL 
 OR LAST_PAYMENT_DATE = '1900-01-01' 
  OR LAST_PAYMENT_DATE BETWEEN START_DATE AND END_DATE)";
            bool bResult;
            // A failed batch raises an exception carrying DbConn.ErrMsg, not a false return, so
            // the caller never gets a query for a table that was not filled.
            bResult = DbConn.ExecuteNonQuery(Comm, false);
            if (!bResult) throw new Exception(DbConn.ErrMsg);
            // The SELECT is returned as text, not run. A # table belongs to the session that
            // created it, so the caller must run this on the same DbConn. The COLLATE clause lets
            // EMPCODE be compared with columns of the current database's collation.
            return "SELECT EMPCODE COLLATE DATABASE_DEFAULT EMPCODE FROM #RESIGNPREVIOUSMONTHEMPLOYEE";
        }


        /// <summary>
        /// Works like the previous-month method but looks back over all earlier periods. It fills
        /// #RESIGNPERVIOUSYEAREMPLOYEE and returns a SELECT over it that must run on the same
        /// connection.
        /// </summary>
        public string GetEmployeeInQueryWithPevoiusYearResign(ref DbConnect DbConn)
        {
            Query Query = new Query();
            Query.UQuery = ReportEngine.UQuery(new Dictionary<string, string>{{"EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY"}, {"EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY"} });
            Query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            Query.Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;

            string Comm = @"if exists (
select* from tempdb.dbo.sysobjects o
where o.xtype in ('U')
and o.id = object_id(N'tempdb..#RESIGNPERVIOUSYEAREMPLOYEE')
)
DROP TABLE #RESIGNPERVIOUSYEAREMPLOYEE;
CREATE TABLE #RESIGNPERVIOUSYEAREMPLOYEE
(EMPCODE NVARCHAR(200))
INSERT INTO #RESIGNPERVIOUSYEAREMPLOYEE
";

            Comm += @"SELECT A.EMP_NO FROM (SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO, PAY_GROUP, LAST_PAYMENT_DATE,HIRED_DATE FROM EMPSERV
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";

            if (string.IsNullOrEmpty(Query.UQuery.Trim()) == false)
                Comm += Query.UQuery.Trim();
            // Without PeriodIn, every EMPSERV period before the login period is taken. The period
            // is quote-escaped because it is placed inside a literal.
            if (!string.IsNullOrEmpty(Query.PeriodIn.Trim()))
                Comm += " AND EMPSERV.PERIOD IN (" + Query.PeriodIn.Trim() + ")";
            else
                Comm += @"
 AND EMPSERV.PERIOD < '" + Query.Period.Trim().Replace("'", "''")  + "'";

            Comm += Query.XQuery;
           
            var LastMonth = !string.IsNullOrEmpty(Query.PeriodIn.Trim()) ?
                Query.PeriodIn.Trim().Split(new[] { ',' }).FirstOrDefault() : Query.Period.Trim();
            // Pay group windows come from all earlier periods' week-1 rows. Here an employee is
            // kept when LAST_PAYMENT_DATE is null, equals 1900-01-01, or is before today's date on
            // the application server's clock, formatted yyyy-MM-dd.
            Comm += @") A
 LEFT JOIN (SELECT PAY_GROUP,MIN(START_DATE) START_DATE, MAX(END_DATE) END_DATE FROM PGRP_TRX WHERE PERIOD < '" + Query.Period.Trim().Replace("'", "''") + @"' AND WEEKNUMBER = 1 GROUP BY PAY_GROUP) PGRP_TRX 
 ON A.PAY_GROUP = PGRP_TRX.PAY_GROUP
 WHERE (LAST_PAYMENT_DATE IS NULL 
 OR LAST_PAYMENT_DATE = '1900-01-01' 
  OR  LAST_PAYMENT_DATE<'"+DateTime.Now.ToString("yyyy-MM-dd") + "')";
            bool bResult;
            bResult = DbConn.ExecuteNonQuery(Comm, false);
            if (!bResult) throw new Exception(DbConn.ErrMsg);
            return "SELECT EMPCODE COLLATE DATABASE_DEFAULT EMPCODE FROM #RESIGNPERVIOUSYEAREMPLOYEE";
        }
        
        /// <summary>
        /// Rewrites cells of EMPTRAX using ColumnTable. Row n of ColumnTable is taken to describe
        /// EMPTRAX column n, because results with CodeFlag 1 and most others are written through
        /// E[ColTableRow]. CodeFlag "1" replaces the code with its description. Other flags add "
        /// (description)" after the code when a description is found. A single
        /// ReportWriterProfileItem is reused for every lookup.
        /// </summary>
        public void ChangeDescription(ref DbConnect DbConn)
        {
            // Change Description
            ReportWriterProfileItem vItem = new ReportWriterProfileItem();

            if (DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count > 0)
            {
                for (int ColTableRow = 0; ColTableRow < DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count; ColTableRow++)
                {
                    DataRow drColTable = DbConn.dbDataSet.Tables["ColumnTable"].Rows[ColTableRow];
                    // Only these ColumnTable rows are processed: CodeFlag 1 or 2, FUND_LEVY, or a
                    // sub programme or sub termination code column. Other columns keep their raw
                    // values.
                    if (drColTable["CodeFlag"].ToString() == "1" || drColTable["CodeFlag"].ToString() == "2" || drColTable["ColumnName"].ToString().Trim() == "FUND_LEVY" || drColTable["ColumnName"].ToString().Trim().Contains("SUB_PRO_CODE") || drColTable["ColumnName"].ToString().Trim().Contains("SUB_REASON_TERMINATE_CODE"))
                    {
                        string ColName = string.Empty;
                        string ColName2 = string.Empty;

                        try
                        {
                            ColName = drColTable["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                            bool coladd = drColTable["ColumnName"].ToString().Trim().Contains("[");
                            // For a column marked as repeated (ColumnMFlag not "0"), the lookup
                            // name drops as many trailing characters as IDX has digits. "CODE3"
                            // with IDX 3 becomes "CODE", and "CODE12" with IDX 12 also becomes
                            // "CODE". Brackets are put back if the stored name had them.
                            if (drColTable["ColumnMFlag"].ToString().Trim() != "0")
                            {
                                int i = Convert.ToInt32(drColTable["IDX"].ToString().Trim());
                                if (i > 9) ColName = coladd ? "[" + ColName.Substring(0, ColName.Length - 2) + "]" : ColName.Substring(0, ColName.Length - 2);
                                else ColName = coladd ? "[" + ColName.Substring(0, ColName.Length - 1) + "]" : ColName.Substring(0, ColName.Length - 1);
                            }
                            else ColName = coladd ? "[" + ColName + "]" : ColName;
                            ColName2 = ColName;
                            // ColName2 holds the base name for the lookup, while ColName goes back
                            // to the full stored name because that is the EMPTRAX column to read.
                            ColName = drColTable["ColumnName"].ToString().Trim();
                        }
                        catch
                        {
                            // If IDX is not an integer or the name is too short to cut, both names
                            // fall back to the stored name unchanged.
                            ColName2 = drColTable["ColumnName"].ToString().Trim();
                            ColName = drColTable["ColumnName"].ToString().Trim();
                        }

                        DataTable dt = DbConn.dbDataSet.Tables["EMPTRAX"];

                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            DataRow E = dt.Rows[j];
                            // For rows with other flags, such as FUND_LEVY with CodeFlag 0, a row
                            // is processed only when its cell holds "PR". All other rows are
                            // skipped.
                            if (!(drColTable["CodeFlag"].ToString() == "1" || drColTable["CodeFlag"].ToString() == "2" || E[ColName].ToString().Trim() == "PR" || ColName.Contains("SUB_PRO_CODE") || ColName.Contains("SUB_REASON_TERMINATE_CODE")))
                            {
                                continue;
                            }
                            // A CODE column of EMP_PROS is looked up under the name
                            // PROGRESSION_CODE.
                            vItem.ColumnName = drColTable["TableName"].ToString() == "EMP_PROS" && ColName2 == "CODE" ? "PROGRESSION_CODE" : ColName2;
                            vItem.FieldValue = E[ColName].ToString().Trim();
                            vItem.TableName = drColTable["TableName"].ToString().Trim();

                            if (E.Table.Columns.Contains("EMP_NO"))
                                vItem.EmpNo = E["EMP_NO"].ToString().Trim(); //for E-Leave

                            string vSubCode = string.Empty;
                            string vResult = string.Empty;

                            // Columns of CFG_APPROVAL_VIEW use their own lookup method. Sub-code
                            // columns fetch the sub code (flags 0 and 2) and its description
                            // (flags 1 and 2). Other columns are looked up when their flag is 1 or
                            // 2, or when their name is in the fixed company, STIN, supervisor,
                            // FUND_LEVY and IS_CP22A_OLD list.
                            if (drColTable["TableName"].ToString() == "CFG_APPROVAL_VIEW")
                            {
                                vResult = GetEmpDescriptionByCodeFORCFG(ref DbConn, false, vItem);
                            }
							//E-CL
                            else if (ColName.Contains("SUB_PRO_CODE") || ColName.Contains("SUB_REASON_TERMINATE_CODE"))
                            {
                                // The sub-code type is "PRO" for a sub programme code column and
                                // "TER" otherwise.
                                string vType = vItem.ColumnName.Trim().ToUpper().Contains("SUB_PRO_CODE") ?
                                    "PRO" : "TER";
                                if (drColTable["CodeFlag"].ToString().Trim() == "0" || drColTable["CodeFlag"].ToString().Trim() == "2")
                                    vSubCode = GetColumnValueForSubCode(ref DbConn, false, vItem, "S_CODE", vType);
                                if (drColTable["CodeFlag"].ToString().Trim() == "1" || drColTable["CodeFlag"].ToString().Trim() == "2")
                                    vResult = GetColumnValueForSubCode(ref DbConn, false, vItem, "S_DESC", vType);
                            }
                            else
                            {
                                if (drColTable["CodeFlag"].ToString().Trim() == "1" || drColTable["CodeFlag"].ToString().Trim() == "2")
                                    vResult = GetEmpDescriptionByCode(ref DbConn, false, vItem);
                                else if (vItem.ColumnName.Trim().ToUpper() == "COMPANY" || vItem.ColumnName.Trim().ToUpper() == "COMPANYCODE" || vItem.ColumnName.Trim().ToUpper() == "COMPANY_CODE" || vItem.ColumnName.Trim().ToUpper() == "OLD_COMPANY" || vItem.ColumnName.Trim().ToUpper() == "STIN" || vItem.ColumnName.Trim().ToUpper() == "STIN2" || vItem.ColumnName.Trim().ToUpper() == "STIN3" || vItem.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE" || vItem.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE2" || vItem.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE3" || vItem.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE4" || vItem.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE5" || vItem.ColumnName.Trim().ToUpper() == "FUND_LEVY" || vItem.ColumnName.Trim().ToUpper() == "IS_CP22A_OLD")
                                    vResult = GetEmpDescriptionByCode(ref DbConn, false, vItem);

                            }
                            // With CodeFlag "1", the cell becomes the description even when the
                            // lookup returned nothing. In that case the cell ends up empty.
                            if (drColTable["CodeFlag"].ToString().Trim() == "1")
                            {
                                E[ColTableRow] = vResult;
                            }
                            else
                            {
                                // When a description is found, a "PR" cell is replaced by it. A
                                // sub-code cell becomes "subcode (description)". Any other cell
                                // becomes "value (description)".
                                if (vResult != "")
                                {
                                    if (E[ColName].ToString().Trim() == "PR")
                                        E[ColTableRow] = vResult; //E-KPI
                                    else if (ColName.Contains("SUB_PRO_CODE") || ColName.Contains("SUB_REASON_TERMINATE_CODE")) //E-CL
                                        E[ColName] = vSubCode + " (" + vResult + ")"; //E-CL
                                    else
                                        E[ColTableRow] = E[ColTableRow].ToString().Trim() + " (" + vResult + ")";
                                }
                                else
                                {
                                    // With no description, a sub-code cell gets only the fetched
                                    // sub code, and other cells are just trimmed.
                                    if (ColName.Contains("SUB_PRO_CODE") || ColName.Contains("SUB_REASON_TERMINATE_CODE"))  //E-CL
                                        E[ColName] = vSubCode; //E-CL
                                    else
                                        E[ColTableRow] = E[ColTableRow].ToString().Trim();
                                }
                            }
                        }
                    }
                }
            }



        }

        /// <summary>
        /// Applies the same code-to-description rules as ChangeDescription to EMPTABLE using
        /// EmpColumnTable, but writes every result by column name instead of by position. It has no
        /// separate CFG_APPROVAL_VIEW branch, so those columns go through the general lookup.
        /// </summary>
        public void ChangeDescription2(ref DbConnect DbConn)
        {
            // Change Description
            ReportWriterProfileItem vItem = new ReportWriterProfileItem();

            //Get order group
            int gb = 2;
            if (DbConn.dbDataSet.Tables["EMPTABLE"].Columns.Contains("GB4")) gb = gb + 6;
            else if (DbConn.dbDataSet.Tables["EMPTABLE"].Columns.Contains("GB3")) gb = gb + 4;
            else if (DbConn.dbDataSet.Tables["EMPTABLE"].Columns.Contains("GB2")) gb = gb + 2;

            if (DbConn.dbDataSet.Tables["EmpColumnTable"].Rows.Count > 0)
            {

                for (int ColTableRow = 0; ColTableRow < DbConn.dbDataSet.Tables["EmpColumnTable"].Rows.Count; ColTableRow++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["EmpColumnTable"].Rows[ColTableRow];
                    if (dr["CodeFlag"].ToString() == "1" || dr["CodeFlag"].ToString() == "2" || dr["ColumnName"].ToString().Trim() == "FUND_LEVY" || dr["ColumnName"].ToString().Trim().Contains("SUB_PRO_CODE") || dr["ColumnName"].ToString().Trim().Contains("SUB_REASON_TERMINATE_CODE"))
                    {
                        string ColName = string.Empty;
                        string ColName2 = string.Empty;

                        try
                        {
                            // Same base-name cut as in ChangeDescription: one trailing character
                            // for IDX up to 9 and two for larger IDX when ColumnMFlag is set, with
                            // a fallback to the stored name if that fails.
                            ColName = dr["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                            bool coladd = dr["ColumnName"].ToString().Trim().Contains("[");
                            if (dr["ColumnMFlag"].ToString().Trim() != "0")
                            {
                                int i = Convert.ToInt32(dr["IDX"].ToString().Trim());
                                if (i > 9) ColName = coladd ? "[" + ColName.Substring(0, ColName.Length - 2) + "]" : ColName.Substring(0, ColName.Length - 2);
                                else ColName = coladd ? "[" + ColName.Substring(0, ColName.Length - 1) + "]" : ColName.Substring(0, ColName.Length - 1);
                            }
                            else ColName = coladd ? "[" + ColName + "]" : ColName;
                            ColName2 = ColName;
                            ColName = dr["ColumnName"].ToString().Trim();
                        }
                        catch
                        {
                            ColName2 = dr["ColumnName"].ToString().Trim();
                            ColName = dr["ColumnName"].ToString().Trim();
                        }

                        DataTable dt = DbConn.dbDataSet.Tables["EMPTABLE"];

                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            DataRow E = dt.Rows[j];
                            // The skip rule matches ChangeDescription. Only flags 1 and 2, "PR"
                            // cells and sub-code columns reach the lookup.
                            if (!(dr["CodeFlag"].ToString() == "1" || dr["CodeFlag"].ToString() == "2" || E[ColName].ToString().Trim() == "PR"
                                || ColName.Contains("SUB_PRO_CODE") || ColName.Contains("SUB_REASON_TERMINATE_CODE")))
                            {
                                continue;
                            }
                            vItem.ColumnName = dr["TableName"].ToString() == "EMP_PROS" && ColName2 == "CODE" ? "PROGRESSION_CODE" : ColName2;
                            vItem.FieldValue = E[ColName].ToString().Trim();
                            vItem.TableName = dr["TableName"].ToString().Trim();

                            if (E.Table.Columns.Contains("EMP_NO"))
                                vItem.EmpNo = E["EMP_NO"].ToString().Trim(); //for E-Leave
                            
                            string vSubCode = string.Empty;
                            string vResult = string.Empty;

							//E-CL
                            if (ColName.Contains("SUB_PRO_CODE") || ColName.Contains("SUB_REASON_TERMINATE_CODE"))
                            {
                                string vType = vItem.ColumnName.Trim().ToUpper().Contains("SUB_PRO_CODE") ?
                                    "PRO" : "TER";
                                if (dr["CodeFlag"].ToString().Trim() == "0" || dr["CodeFlag"].ToString().Trim() == "2")
                                    vSubCode = GetColumnValueForSubCode(ref DbConn, false, vItem, "S_CODE", vType);
                                if (dr["CodeFlag"].ToString().Trim() == "1" || dr["CodeFlag"].ToString().Trim() == "2")
                                    vResult = GetColumnValueForSubCode(ref DbConn, false, vItem, "S_DESC", vType);
                            }
                            else
                            {
                                if (dr["CodeFlag"].ToString().Trim() == "1" || dr["CodeFlag"].ToString().Trim() == "2")
                                    vResult = GetEmpDescriptionByCode(ref DbConn, false, vItem);
                                else if (vItem.ColumnName.Trim().ToUpper() == "COMPANY" || vItem.ColumnName.Trim().ToUpper() == "COMPANYCODE" || vItem.ColumnName.Trim().ToUpper() == "COMPANY_CODE" || vItem.ColumnName.Trim().ToUpper() == "OLD_COMPANY" || vItem.ColumnName.Trim().ToUpper() == "STIN" || vItem.ColumnName.Trim().ToUpper() == "STIN2" || vItem.ColumnName.Trim().ToUpper() == "STIN3" || vItem.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE" || vItem.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE2" || vItem.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE3" || vItem.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE4" || vItem.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE5" || vItem.ColumnName.Trim().ToUpper() == "FUND_LEVY" || vItem.ColumnName.Trim().ToUpper() == "IS_CP22A_OLD")
                                    vResult = GetEmpDescriptionByCode(ref DbConn, false, vItem);
                            }
                            // Writing by ColName means the EmpColumnTable rows do not need to
                            // match EMPTABLE's column order.
                            if (dr["CodeFlag"].ToString().Trim() == "1")
                            {
                                E[ColName] = vResult;
                            }
                            else
                            {
                                if (vResult != "")
                                {
                                    if (E[ColName].ToString().Trim() == "PR")
                                        E[ColName] = vResult; //E-KPI
                                    else if (ColName.Contains("SUB_PRO_CODE") || ColName.Contains("SUB_REASON_TERMINATE_CODE")) //E-CL
                                        E[ColName] = vSubCode + " (" + vResult + ")"; //E-CL
                                    else
                                        E[ColName] = E[ColName].ToString().Trim() + " (" + vResult + ")";
                                }
                                else
                                {
                                    if (ColName.Contains("SUB_PRO_CODE") || ColName.Contains("SUB_REASON_TERMINATE_CODE")) //E-CL
                                        E[ColName] = vSubCode; //E-CL
                                    else
                                        E[ColName] = E[ColName].ToString().Trim();
                                }
                            }
                        }
                    }
                }
            }
        }

        //E-KPI
        public void ResetTrxTableColumn(ref DbConnect DbConn)
        {
            string query = string.Empty;

            // Uses only the first row of dtResetTable and does nothing when the table is empty.
            // Column, report and table values are quote-doubled before they go into SQL literals,
            // and the results of ExecuteNonQuery are not checked.
            if (DbConn.dbDataSet.Tables["dtResetTable"].Rows.Count > 0)
            {
                DataRow drReset = DbConn.dbDataSet.Tables["dtResetTable"].Rows[0];
                string ColName = drReset["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                string SafeColName = ColName.Replace("'", "''");
                string ReportId = drReset["ReportId"].ToString().Trim().Replace("'", "''");
                string TableName = drReset["TableName"].ToString().Trim().Replace("'", "''");

                // For a P_HTRX column outside the fixed organisation list (category, department,
                // company and so on), the two updates below must run in this order.
                if (TableName == "P_HTRX" && ColName.ToUpper() != "CATEGORY" && ColName.ToUpper() != "DEPARTMENT" && ColName.ToUpper() != "COMPANY" && ColName.ToUpper() != "COSTCENTER" && ColName.ToUpper() != "DIVISION" && ColName.ToUpper() != "SECTION" && ColName.ToUpper() != "CLASSIFICATION_CODE")
                {
                    // First every undeleted ReportDetail row of this report, table and column,
                    // with or without brackets, is set to ColumnMFlag 1.
                    string SqlComm = "update ReportDetail set ColumnMFlag=1 where ReportId='" + ReportId + "'  AND TableName='" + TableName + "' AND (columnname='" + SafeColName + "' or columnname='[" + SafeColName + "]') and ReportDetail.DelFlag='0'";
                    DbConn.ExecuteNonQuery(SqlComm, false);

                    // Then the row with the lowest FieldId in its group is set back to 0. The
                    // group is matched on identical columnname text, so "X" and "[X]" each keep
                    // their own lowest row at 0 while all later rows stay at 1.
                    SqlComm = "update ReportDetail set ColumnMFlag=0 where FieldId = (select MIN(R1.FieldID) from ReportDetail R1 where R1.ReportId =ReportDetail.ReportId AND R1.TableName=ReportDetail.TableName AND (R1.columnname=ReportDetail.columnname or R1.columnname=ReportDetail.columnname) and R1.DelFlag=ReportDetail.DelFlag) AND ReportId='" + ReportId + "'  AND TableName='" + TableName + "' AND (columnname='" + SafeColName + "' or columnname='[" + SafeColName + "]') and ReportDetail.DelFlag='0'";
                    DbConn.ExecuteNonQuery(SqlComm, false);
                }
                else
                {
                    // For other tables and columns, only the first row by ID for this exact column
                    // name in the report is set to 0. Other rows keep their flags, and TableName
                    // is not part of the match.
                    query = @"UPDATE T SET T.COLUMNMFLAG = '0' 
 FROM ( 
     SELECT ID,COLUMNMFLAG, ROW_NUMBER() OVER(PARTITION BY COLUMNNAME ORDER BY (ID)) ROW_NUM   
     FROM REPORTDETAIL WHERE REPORTID='" + ReportId + @"' 
     AND COLUMNNAME='" + drReset["ColumnName"].ToString().Trim().Replace("'", "''") + @"' AND DelFlag = 0 
 ) T  
 WHERE ROW_NUM = 1 ";

                    DbConn.ExecuteNonQuery(query, false);
                }
            }
        }

        #endregion Method



    }
}
