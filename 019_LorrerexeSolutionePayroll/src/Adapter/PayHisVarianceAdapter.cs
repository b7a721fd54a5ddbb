/*
 * Builds the data behind the pay history variance report: an employee list with department and
 * occupation labels, a per-user copy of pay history rows in P_HTRX_TEMP, and the variance rows
 * from the SP_Get_PayVariance_NEW stored procedure. Queries are narrowed by filters read from the
 * EPayrollToken in the HTTP session, so a web request with that token must be active. Query text
 * is assembled by string concatenation, and SqlText and SqlTextList double single quotes in caller
 * values. Results go into tables of the shared DbConnect data set. Failures are reported through a
 * false or null return, with the connection's message copied to ErrMsg.
 */
#region using directives
using System;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Misc.Api;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;
#endregion

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// Adapter for the pay history variance.
    /// </summary>
    public partial class PayHisVarianceAdapter : Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter
    {
        #region class variables
        /// <summary>
        /// Last database error message, copied from DbConn.ErrMsg when a call fails. Read through
        /// ErrMsg.
        /// </summary>
        protected string sErrMsg;
        protected bool isMultiCurrency = false;
        #endregion
        /// <summary>
        /// Runs the SELECT statements for OpenEmployeeTable, GetEmpList and the Singapore rest-day
        /// lookup.
        /// </summary>
        public MultiCurrencyFAMOUNTHelper MultiCurrencyHelper { get; set; }
        #region adapter
        private CompanynameAdapter adpCompany = new CompanynameAdapter();
        private DataTable dtEmployeeCount = new DataTable();
        #endregion
        public PayHisVarianceAdapter()
        {
            // Field initializers run before the constructor body, so the helper is always built
            // with isMultiCurrency set to false.
            MultiCurrencyHelper = new MultiCurrencyFAMOUNTHelper(isMultiCurrency);
        }

        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, for
            // example O'Neil becomes O''Neil. Null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string SqlTextList(string value)
        {
            // Splits on the ',' separator used inside IN lists, quotes each piece with SqlText and
            // joins them again. For example A','B'C becomes A','B''C, so only the quotes inside
            // items are doubled.
            return value == null ? null : string.Join("','", Array.ConvertAll(value.Split(new[] { "','" }, StringSplitOptions.None), SqlText));
        }

        #region Methods
        /// <summary>
        /// Error message display property.
        /// </summary>
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        #region new version : 02 Aug 12
        /// <summary>
        /// To maintain employee monthly.
        /// </summary>
        /// <param name="DbConn">Database Connection Class</param>
        /// <returns>TRUE or FALSE</returns>
        public bool OpenEmployeeTable(ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhis, PayhisProfileItem itemPayhis2, string sTableName)
        {
            // Quotes are doubled before commas become ',' separators, so the separators themselves
            // stay unescaped. For example E1,E2 becomes E1','E2 inside IN ('...').
            itemPayhis.EmpNoFrom = SqlText(itemPayhis.EmpNoFrom).Replace(",", "','");
            itemPayhis2.EmpNoFrom = itemPayhis2.EmpNoFrom.Replace(",", "','");

            // Department and occupation are shown as code(description). The subquery keeps only
            // the employee's non-deleted EMP_PROS row with the highest CAREERID.
            string s = "select EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DEPARTMENT_CODE + '(' + RTRIM(C.[DESC]) + ')' as DEPARTMENT,B.OCCUPATION " +
                       "FROM CODE C,EMPLOYEE left outer join EMP_PROS B on EMPLOYEE.EMP_NO=B.EMP_NO " +
                       "where C.CODE=EMPLOYEE.DEPARTMENT_CODE AND C.CATEGORY='DEP' and " +
                       "B.CAREERID=(select top 1 CAREERID from EMP_PROS where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and IS_DELETE=0 order by CAREERID desc) ";

            if (itemPayhis.EmpNoFrom != "") s += " and EMPLOYEE.EMP_NO  in ('" + itemPayhis.EmpNoFrom + "') ";
            string iswagehide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            var wquery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // With wage hiding set to Y, the filter allows only an empty employee number. With Q,
            // employees matching the session's WQUERY condition are excluded.
            if (iswagehide == "Y")
            {
                s += " and EMPLOYEE.EMP_NO='' ";
            }
            if (iswagehide == "Q")
            {
                s += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ") ";
            }
            s += ReportEngine.UQuery();
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "") s += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "") s += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;

            // Keeps only employees who have, between the two PeriodFrom values and in the selected
            // cycles, a non-zero employee or employer amount on a wage, SDF or BASIC pay code
            // outside trial runs. The amounts are read through the column expressions returned by
            // Query.Decrypt.
            s += "\r\n" + "AND EMPLOYEE.EMP_NO IN (SELECT EMPCODE FROM P_HTRX WHERE (" + Query.Decrypt("AMT_EE",EPayrollSession.IsEncrypt) + "<>0 OR " + Query.Decrypt("AMT_ER",EPayrollSession.IsEncrypt) + "<>0) " +
                                        " AND PERIOD BETWEEN '" + SqlText(itemPayhis.PeriodFrom) + "' AND '" + SqlText(itemPayhis2.PeriodFrom) + "' AND PAYCODE IN ('NETT_WAGE','GROSS_WAGE','SDF','BASIC') " +
                                        " AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) AND CYCLE IN('" + SqlTextList(itemPayhis.Cycle) + "'))" + "\r\n";
            s += " order by";
            // A Sort of 0 orders by employee number. Any other value orders by name.
            s += itemPayhis2.Sort == 0 ? " EMPLOYEE.EMP_NO" : " EMPLOYEE.EMP_NAME";

            DataRow drNew;

            // The rows land in DbConn.dbDataSet under sTableName, and the loop below reads them
            // from there.
            bool bResult = MultiCurrencyHelper.OpenTable(DbConn, s, bWithTrans, sTableName);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            if (bResult == true && DbConn.dbDataSet.Tables[sTableName].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables[sTableName].Rows.Count; i++)
                {
                    drNew = DbConn.dbDataSet.Tables[sTableName].Rows[i];
                    // Rewrites each occupation code as code(description), looking up the
                    // description under category OCU, in the same style as DEPARTMENT.
                    drNew["OCCUPATION"] = drNew["OCCUPATION"].ToString().Trim()+ "(" + adpCompany.GetDescription(ref DbConn, bWithTrans, drNew["OCCUPATION"].ToString().Trim(), "OCU") + ")";
                }
            }
            return bResult;
        }
        #endregion

        /// <summary>
        /// Refills P_HTRX_TEMP with this user's copy of P_HTRX rows for the period range and
        /// cycles. The flag picks the bulk-copy path; otherwise a single server-side batch deletes
        /// the old rows and then runs INSERT ... SELECT.
        /// </summary>
        public bool PreparePayrollData(ref DbConnect DbConn, string periodF, string periodT, string cycle, string userId, bool IsNewMethodeTempTable)
        {
            bool bResult = true;
            if (IsNewMethodeTempTable)
                bResult = PreparePayrollDataNew(ref DbConn, periodF, periodT, cycle, userId);
            else
            {
                string sSQLQuery = "DELETE FROM P_HTRX_TEMP WHERE USERID = @USERID ";

                // The user id and periods are bound as parameters, but cycle is embedded as an
                // escaped IN list.
                sSQLQuery += " \r\n INSERT INTO P_HTRX_TEMP SELECT *, @USERID AS USERID FROM P_HTRX WHERE PERIOD BETWEEN @PERIODF AND @PERIODT AND CYCLE IN ('" + SqlTextList(cycle) + "') ";


                Dictionary<string, object> sqlParams = new Dictionary<string, object>();
                sqlParams.Add("USERID", userId);
                sqlParams.Add("PERIODF", periodF);
                sqlParams.Add("PERIODT", periodT);
                bResult = DbConn.ExecuteNonQuery(sSQLQuery, true, sqlParams);

                if (!bResult) ErrMsg = DbConn.ErrMsg;
            }
            return bResult;
        }

        /// <summary>
        /// Clears the user's rows and reads the matching P_HTRX rows, adding USERID, into memory.
        /// It then copies them into P_HTRX_TEMP with SqlBulkCopy in chunks of up to 10000 rows on
        /// DbConn's connection and transaction. Returns early with ErrMsg set if the delete fails.
        /// </summary>
        public bool PreparePayrollDataNew(ref DbConnect DbConn, string periodF, string periodT, string cycle, string userId)
        {
            bool bResult = true;

            string sSQLQuery = "DELETE FROM P_HTRX_TEMP WHERE USERID = @USERID ";
            Dictionary<string, object> sqlParams = new Dictionary<string, object>();
            sqlParams.Add("USERID", userId);
            sqlParams.Add("PERIODF", periodF);
            sqlParams.Add("PERIODT", periodT);
            bResult = DbConn.ExecuteNonQuery(sSQLQuery, true, sqlParams);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            sSQLQuery = " \r\nSELECT *, @USERID AS USERID FROM P_HTRX WHERE PERIOD BETWEEN @PERIODF AND @PERIODT AND CYCLE IN ('" + SqlTextList(cycle) + "') ";
            DataTable dDT = new DataTable();
            bResult = DbConn.FillTable(sSQLQuery, true, ref dDT, sqlParams);

            DataTable tableToInsert = new DataTable();
            // WHERE 1=0 returns no rows, only the P_HTRX_TEMP column schema, which is used as the
            // buffer for each chunk.
            sSQLQuery = "SELECT * FROM P_HTRX_TEMP WHERE 1=0";
            bResult = DbConn.FillTable(sSQLQuery, true, ref tableToInsert);

            if (dDT != null && dDT.Rows.Count > 0)
            {
                int index = 0;
                int maxRow = 10000;
                // Chunk sizes are planned from the row count. For 25000 rows the plan is divide 2,
                // remainder 5000, so countArray is [10000, 10000, 5000].
                int divideRow = dDT.Rows.Count / maxRow;
                int modRow = (dDT.Rows.Count % maxRow);
                int arrayListNoRow = divideRow;
                int arrayListNoRow2 = modRow == 0 ? 0 : 1;
                int[] countArray = new int[arrayListNoRow + arrayListNoRow2];

               
                for (int i = 0; i < countArray.Length; i++)
                {
                    if (countArray.Length - 1 == i)
                        countArray[i] = modRow;
                    else
                        countArray[i] = maxRow;
                }

                int k = 0;
                foreach (DataRow row in dDT.Rows)
                {
                    index++;

                    DataRow rowInsert = tableToInsert.NewRow();
                    foreach (DataColumn col in tableToInsert.Columns)
                    {
                        // AUTOID is not copied from the source row, so it stays unset in the
                        // buffer.
                        if (col.ColumnName == "AUTOID")
                        {
                            continue;
                        }
                        // Every other destination column must exist under the same name in the
                        // source row, or the indexer throws.
                        rowInsert[col.ColumnName] = row[col.ColumnName];
                    }

                    tableToInsert.Rows.Add(rowInsert);

                    // When the buffer reaches the planned size for chunk k, it is written out and
                    // emptied.
                    if (index == countArray[k])
                    {
                        // CheckConstraints and FireTriggers make the server apply table
                        // constraints and triggers during the copy. Passing DbConn.dbTrans enlists
                        // the copy in the connection's current transaction.
                        SqlBulkCopy sqlcopy = new SqlBulkCopy((SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)DbConn.dbTrans);
                        sqlcopy.DestinationTableName = "P_HTRX_TEMP";

                        // Columns are mapped by name, so column order in the buffer does not have
                        // to match the table.
                        foreach (var s in tableToInsert.Columns)
                            sqlcopy.ColumnMappings.Add(s.ToString(), s.ToString());

                        sqlcopy.WriteToServer(tableToInsert);
                        sqlcopy.Close();

                        // Emptying the buffer and resetting index starts the next chunk. k moves
                        // on to that chunk's planned size.
                        tableToInsert.Rows.Clear();
                        index = 0;
                        k++;
                    }
                }

                //insert remaining row
                if (index > 0 && tableToInsert != null && tableToInsert.Rows.Count > 0)
                {
                    // Writes whatever is still buffered after the loop, in the same way as a full
                    // chunk.
                    SqlBulkCopy sqlcopy = new SqlBulkCopy((SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)DbConn.dbTrans);
                    sqlcopy.DestinationTableName = "P_HTRX_TEMP";

                    foreach (var s in tableToInsert.Columns)
                        sqlcopy.ColumnMappings.Add(s.ToString(), s.ToString());

                    sqlcopy.WriteToServer(tableToInsert);
                    sqlcopy.Close();

                    tableToInsert.Rows.Clear();
                    index = 0;
                    k++;
                }
            }

            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;

        }


        /// <summary>
        /// Returns the distinct employee codes with non-trial P_HTRX rows in the period range and
        /// the given departments, further filtered by the query's XQuery, WQuery and UQuery text.
        /// Returns null when the query fails.
        /// </summary>
        public DataTable GetEmpList(ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhis, Query query, string sTableName)
        {
            DataTable tableEmp = new DataTable();
            bool bResult = false;

            string sSelectQuery = string.Empty;

            // The statement is built only when no employee list is given.
            if (string.IsNullOrEmpty(itemPayhis.EmpNoFrom))
                sSelectQuery = "SELECT DISTINCT EMPCODE FROM P_HTRX P INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=P.EMPCODE \r\n" +
                    " WHERE P.PERIOD BETWEEN '" + SqlText(itemPayhis.PeriodFrom) + "' AND '" + SqlText(itemPayhis.PeriodTo) + "' AND P.TRIAL_RUN<>'T' \r\n " +
                    " AND DEPARTMENT IN ('" + SqlTextList(itemPayhis.Department) + "')" + query.XQuery + query.WQuery + query.UQuery;

            bResult = MultiCurrencyHelper.OpenTable(DbConn, sSelectQuery, ref tableEmp);
            if (!bResult)
                return null;

            return tableEmp;
        }


        /// <summary>
        /// using store procedure to total amount instead of using loop.
        /// Service file/ report : payslip, listing_contribution
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="itemPayhis"></param>
        /// <param name="itemPayhis2"></param>
        /// <param name="sTableName"></param>
        /// <returns></returns>
        public DataSet OpenTrxTableByEmpNO_Chris(ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhis, PayhisProfileItem itemPayhis2, string sTableName, bool IsNewMethodeTempTable)
        {
            // Sets the connection timeout to 0 before the stored procedure runs. An error already
            // recorded on the connection raises an exception instead of running.
            DbConn.Timeout = 0;
            if (!string.IsNullOrEmpty(DbConn.ErrMsg)) throw new Exception(DbConn.ErrMsg);
            bool bResult = false;
            var iswagehide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            var wquery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            var emplist = !string.IsNullOrEmpty(itemPayhis.EmpNoFrom) ? itemPayhis.EmpNoFrom : "";
            var hidenwageQuery = string.Empty;
            var country = EPayrollSession.Country;
            var companyCode = string.Empty;

            BaseAdapter adpBase = new BaseAdapter();
            // When setup parameter IS_FILTER_COMPANY is 1, the company chosen on the report is
            // used. Otherwise the company code comes from the session token.
            companyCode = adpBase.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1" ? itemPayhis.Company : ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;

            // The stored procedure receives the session filters as SQL text in @STRHIDEWAGE. It is
            // always XQuery plus UQuery, with Y adding an empty-employee condition and Q excluding
            // employees matching WQUERY.
            if (iswagehide == "Y")
            {
                hidenwageQuery = ReportEngine.XQuery() + " " + ReportEngine.UQuery() +
                    " AND EMPLOYEE.EMP_NO=''\r\n";
            }
            else if (iswagehide == "Q")
            {
                hidenwageQuery = ReportEngine.XQuery() + " " + ReportEngine.UQuery() +
                    " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + wquery + ")\r\n";
            }
            else
            {
                hidenwageQuery = ReportEngine.XQuery() +  " " + ReportEngine.UQuery();
            }

            // Flags are passed as the strings 1 and 0. @MultiCurrency is TRUE only when the
            // multi-currency setting is multi and amounts do not follow the local amount;
            // otherwise it is FALSE.
            var dicQuery = new Dictionary<string, object>
            {
                { "@STREMPLIST", emplist},
                { "@STRCOMPANY", companyCode},
                { "@LPERIOD", itemPayhis.PeriodFrom},
                { "@CPERIOD", itemPayhis.PeriodTo},
                { "@CYCLE", itemPayhis.Cycle},
                { "@STRHIDEWAGE", hidenwageQuery},
                { "@IsEncrypt", EPayrollSession.IsEncrypt},
                { "@ExcLeave", itemPayhis.ExcludeLeave ? "1" : "0"},
                { "@ExcZero", itemPayhis.ExcludeZero ? "1" : "0" },
                { "@PrintBy", itemPayhis.Printby},
                { "@DEPT", itemPayhis.Department},
                { "@COUNTRY", country},
                { "@MultiCurrency", (EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi" && EPayrollSession.sMultiCurrencyFollowLocalAmt!="1").ToString().ToUpper()},
                { "@CUSTOMIZE_COMPANY",EPayrollSession.Customize_Company },
            };

            var spName = "SP_Get_PayVariance_NEW";

            dicQuery.Add("@USERID", EPayrollSession.sUserId);

            // The procedure's results are stored in DbConn.dbDataSet. A false result or any
            // non-empty error message ends the call with null.
            bResult = DbConn.ExecuteStoredProcedure(spName, sTableName, dicQuery);
            if (bResult == false || DbConn.ErrMsg != "")
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }

            // For Singapore, rest-day pay codes in TRXTABLE are renamed and re-sorted from the
            // company's PPARA_RD profile settings.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                //These codes for sorting the codedescr based on restday
                string restday_query = "SELECT RD_STATUS,RESTDAY_TYPE,RD_DESC FROM PPARA_RD, Companies_Countries where CompanyCode = '" + SqlText(companyCode) + "' and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE ";
                bool rdbResult = MultiCurrencyHelper.OpenTable(DbConn, restday_query, bWithTrans, "RESTDAY_Table");
                if (rdbResult == false)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return null;
                }

                foreach (DataRow r in DbConn.dbDataSet.Tables["RESTDAY_Table"].Rows)
                {
                    // Finds TRXTABLE rows whose PAYCODE equals the rest-day type. Each match takes
                    // the rest-day description, and RD_STATUS is added to its INTSORT, for example
                    // status 2 and INTSORT 10 give 12.
                    DataRow[] rows = DbConn.dbDataSet.Tables["TRXTABLE"].Select("PAYCODE='" + r["RESTDAY_TYPE"].ToString().Trim() + "'");
                    foreach (DataRow d in rows)
                    {
                        d["CODEDESCR"] = r["RD_DESC"].ToString().Trim();
                        d["INTSORT"] = (Convert.ToInt32(r["RD_STATUS"].ToString().Trim()) + Convert.ToInt32(d["INTSORT"].ToString().Trim())).ToString().Trim(); ;
                    }
                }

                DataView DV = DbConn.dbDataSet.Tables["TRXTABLE"].DefaultView;

                // Printby E sorts by employee, D by department and Y by INTSORT alone. Any other
                // value sorts by company, each followed by INTSORT.
                if (itemPayhis.Printby == "E")
                    DV.Sort = "EMPNO,DEPARTMENT,INTSORT";
                else if (itemPayhis.Printby == "D")
                    DV.Sort = "DEPARTMENT,INTSORT";
                else if (itemPayhis.Printby == "Y")
                    DV.Sort = "INTSORT";
                else
                    DV.Sort = "COMPANY,INTSORT";

                // ToTable copies the rows in view order. The old table is removed before the copy
                // is added under the same name, because a DataSet cannot hold two tables named
                // TRXTABLE.
                DataTable dataTableSorted = DV.ToTable();
                DbConn.dbDataSet.Tables.Remove("TRXTABLE");
                dataTableSorted.TableName = "TRXTABLE";
                DbConn.dbDataSet.Tables.Add(dataTableSorted);
            }

            // Returns the whole shared data set, including every other table already loaded on
            // this connection.
            return DbConn.dbDataSet;
        }
        #endregion
    }
}
