/*
 * Builds SQL text for a report writer and runs it through a shared DbConnect, reading each result
 * back from DbConn.dbDataSet under the table name given to OpenTable. Lookup methods query
 * REPORTMAIN or REPORTDETAIL and read the first row of their result to get a report id, a next,
 * maximum or neighbouring field id, or a count. AdjustColumnID swaps two field ids so that columns
 * can be reordered. Two condition builders turn a report's ReportDtl rows, in row order, into a
 * filter on EMPLOYEE: OpenQueryReport runs it and replaces department codes with descriptions, and
 * GetQueryCondition returns it as an " and (...)" fragment. The remaining helpers format a period
 * or a cycle list as text, and choose the source of a column's pick list.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Text;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// Returns the REPORTID of the newest matching REPORTMAIN row, or 99999 when the name is
        /// null or nothing matches. A failed query copies DbConn.ErrMsg into ErrMsg and throws it
        /// as an Exception.
        /// </summary>
        public int GetReportMainIdByName(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            if (itemReportWriter.ReportName == null) return 99999;
            string strSQL;
            // Doubling each apostrophe keeps the name inside its quoted literal, so a name like
            // O'Neil is sent as O''Neil.
            string sReportName = itemReportWriter.ReportName.Replace("'", "''");

            // An XQUERY item is matched on selection and name only. Any other selection is matched
            // on name and report type instead.
            if (itemReportWriter.Selection == "XQUERY")
                strSQL = "select * from REPORTMAIN where SELECTION='" + itemReportWriter.Selection + "' and ReportName = '" + sReportName + "' order by REPORTID desc";
            else
                strSQL = "select * from REPORTMAIN where ReportName = '" + sReportName + "' AND ReportType IN ('" + itemReportWriter.ReportType + "') order by REPORTID desc";

            bool bOk;
            bOk = DbConn.OpenTable(strSQL, bWithTrans, "ReportMain");
            if (bOk == false)
            {
                ErrMsg = DbConn.ErrMsg;
                throw new Exception(ErrMsg);
            }
            if (DbConn.dbDataSet.Tables["ReportMain"].Rows.Count > 0)
            {
                // Rows are ordered by REPORTID descending, so row 0 holds the highest id among
                // reports with this name.
                DataRow row = DbConn.dbDataSet.Tables["ReportMain"].Rows[0];
                string sTemp;
                sTemp = row["REPORTID"].ToString();
                return int.Parse(sTemp);
            }
            else
                return 99999;
        }

        /// <summary>
        /// Counts how many different tables from the fixed list, other than SelectedTableName,
        /// already appear in non-deleted ReportDetail rows of the report. The OpenTable result is
        /// not checked before row 0 is read.
        /// </summary>
        public int CheckDuplicate_EHR_Table(ref Lorrerex.DbUtil.DbConnect DbConn, string ReportId, string SelectedTableName)
        {
            string sTableNames = "'FAMILY','TRAINING','EDUCATE','DISC','JOB_HIS','ACHIEVE','ASSETS','ACCIDENT','BENEFIT','INSURAN','LOANS','MEDICAL','MEDINFO','MEMBER','SKILLS','APPR','NSMAN','ACTIVITY','JOB_EVAL','PROJECT','SHARE','VACCINATION','HR_ATTACHMENT'";

            // Two replacements remove the selected name wherever it sits in the list. The first
            // handles an entry followed by a comma. The second handles the last entry, where the
            // comma comes before it. For example, selecting 'HR_ATTACHMENT' finds no
            // "'HR_ATTACHMENT'," and is removed by the second call. A name not in the list leaves
            // the list unchanged.
            sTableNames = sTableNames.Replace("'" + SelectedTableName + "',", "");
            sTableNames = sTableNames.Replace(",'" + SelectedTableName + "'", "");

            // A null ReportId stays null, and string concatenation turns it into an empty string
            // in the SQL.
            string sReportId = ReportId == null ? ReportId : ReportId.Replace("'", "''");
            string strSQL = "SELECT Count(distinct TableName) FROM ReportDetail where ReportID='" + sReportId + "' and TableName In(" + sTableNames + ") and DelFlag =0 ";
            DbConn.OpenTable(strSQL, false, "dtCountHR_Table");
            // A COUNT query returns exactly one row, so cell [0][0] is the number of distinct
            // tables.
            return Convert.ToInt32(DbConn.dbDataSet.Tables["dtCountHR_Table"].Rows[0][0]);

        }

        /// <summary>
        /// Gives the next FIELDID for a report: the highest existing FIELDID plus one, or 1 when
        /// the report has no detail rows. Rows with any DelFlag count, because the query does not
        /// filter on it. A failed query only sets ErrMsg before the result table is read.
        /// </summary>
        public int GetReportDetailIdByFilter(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string strSQL = "SELECT * FROM REPORTDETAIL where REPORTID='" + itemReportWriter.ReportId.ToString() + "' order by FIELDID desc";
            bool bOk;
            bOk = DbConn.OpenTable(strSQL, bWithTrans, "ReportDetail");
            if (bOk == false)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            if (DbConn.dbDataSet.Tables["ReportDetail"].Rows.Count > 0)
            {
                DataRow row = DbConn.dbDataSet.Tables["ReportDetail"].Rows[0];
                string sTemp;
                sTemp = row["FIELDID"].ToString();
                // Rows are sorted by FIELDID descending, so if the highest FIELDID is 7, the
                // method returns 8.
                return int.Parse(sTemp) + 1;
            }
            else
                return 1;

        }
        /// <summary>
        /// Returns the largest FIELDID of the report, or 0 when there is none.
        /// </summary>
        public int GetMaxColumnID(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string strSQL = "select max(FIELDID) FIELDID from REPORTDETAIL where REPORTID=" + itemReportWriter.ReportId.ToString();
            bool bOk;
            bOk = DbConn.OpenTable(strSQL, bWithTrans, "MaxID");
            if (bOk == false)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            if (DbConn.dbDataSet.Tables["MaxID"].Rows.Count > 0)
            {
                DataRow row = DbConn.dbDataSet.Tables["MaxID"].Rows[0];
                // MAX over no rows still returns one row, holding NULL, which ToString turns into
                // "". That case maps to 0.
                if (row[0].ToString() == "")
                {
                    return 0;
                }
                else
                {
                    return int.Parse(row[0].ToString());
                }
            }
            else
                return 0;

        }
        /// <summary>
        /// Finds the non-deleted FIELDID next to iFieldId in the report. With sType "TOP" it
        /// returns the closest lower id; with any other value, the closest higher id. It returns 0
        /// when no such row exists. With ids 2, 5 and 9 and iFieldId 5, TOP gives 2 and anything
        /// else gives 9.
        /// </summary>
        public int GetNearID(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, int iFieldId, string sType)
        {
            string strSQL = "";
            if (sType == "TOP")
            {
                strSQL = "SELECT FIELDID FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " AND DELFLAG=0 AND FIELDID<" + iFieldId.ToString() + " ORDER BY FIELDID DESC";
            }
            else
            {
                strSQL = "SELECT FIELDID FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " AND DELFLAG=0 AND FIELDID>" + iFieldId.ToString() + " ORDER BY FIELDID";
            }
            bool bOk;
            bOk = DbConn.OpenTable(strSQL, bWithTrans, "NEARID");
            if (bOk == false)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            if (DbConn.dbDataSet.Tables["NEARID"].Rows.Count > 0)
            {
                DataRow row = DbConn.dbDataSet.Tables["NEARID"].Rows[0];
                return int.Parse(row["FIELDID"].ToString());
            }
            else
                return 0;
        }
        /// <summary>
        /// Swaps the FIELDIDs iTop and iBottom within one report in three updates, using 100000 as
        /// a parking value so the two rows never share an id partway through. For iTop 3 and
        /// iBottom 4, row 3 becomes 100000, row 4 becomes 3, and then row 100000 becomes 4. This
        /// relies on no row of the report already holding FIELDID 100000.
        /// </summary>
        public bool AdjustColumnID(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, int iTop, int iBottom)
        {
            string strSQL;
            strSQL = "update REPORTDETAIL set FIELDID=100000 where FIELDID=" + iTop.ToString() + " and REPORTID=" + itemReportWriter.ReportId.ToString();
            bool bOk1;
            bOk1 = DbConn.ExecuteNonQuery(strSQL, bWithTrans);
            strSQL = "update REPORTDETAIL set FIELDID=" + iTop.ToString() + " where FIELDID=" + iBottom.ToString() + " and REPORTID=" + itemReportWriter.ReportId.ToString();

            bool bOk2;
            bOk2 = DbConn.ExecuteNonQuery(strSQL, bWithTrans);
            strSQL = "update REPORTDETAIL set FIELDID=" + iBottom.ToString() + " where FIELDID=100000 and REPORTID=" + itemReportWriter.ReportId.ToString();
            bool bOk3;
            bOk3 = DbConn.ExecuteNonQuery(strSQL, bWithTrans);
            if (bOk1 == false || bOk2 == false) return false;
            return true;
        }
        /// <summary>
        /// Empties sTempTable and then drops it. Both statements run even if the first fails, and
        /// any failure copies DbConn.ErrMsg into ErrMsg and returns false.
        /// </summary>
        public bool DeleteAndDropTable(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, string sTempTable)
        {
            string strSQL;
            strSQL = "delete from " + sTempTable;
            bool bOk1;
            bOk1 = DbConn.ExecuteNonQuery(strSQL, bWithTrans);
            strSQL = "drop table " + sTempTable;
            bool bOk2 = DbConn.ExecuteNonQuery(strSQL, bWithTrans);
            if (bOk1 == false || bOk2 == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }


        /// <summary>
        /// Reads the year from the first four characters and the month from the last two. A period
        /// ending in "03" gives "MARCH", a space and the year. A month number outside 1 to 12 gives
        /// an empty month name, so the result starts with a space. A period shorter than four
        /// characters makes Substring throw, and non-digit month characters make int.Parse throw.
        /// </summary>
        public string GetMonthAndYear(string strPeriod)
        {

            string sYear = strPeriod.Substring(0, 4);
            string sMonth = strPeriod.Substring(strPeriod.Length - 2);
            int iMonth = int.Parse(sMonth);

            switch (iMonth)
            {
                case 1:
                    sMonth = "JANUARY";
                    break;
                case 2:
                    sMonth = "FEBRUARY";
                    break;
                case 3:
                    sMonth = "MARCH";
                    break;
                case 4:
                    sMonth = "APRIL";
                    break;
                case 5:
                    sMonth = "MAY";
                    break;
                case 6:
                    sMonth = "JUNE";
                    break;
                case 7:
                    sMonth = "JULY";
                    break;
                case 8:
                    sMonth = "AUGUST";
                    break;
                case 9:
                    sMonth = "SEPTEMBER";
                    break;
                case 10:
                    sMonth = "OCTOBER";
                    break;
                case 11:
                    sMonth = "NOVEMBER";
                    break;
                case 12:
                    sMonth = "DECEMBER";
                    break;

                default:
                    sMonth = "";
                    break;
            }
            return sMonth + " " + sYear;


        }

        /// <summary>
        /// Works like GetMonthAndYear but uses three-letter month names joined to the year with a
        /// slash, so a period ending in "11" gives "Nov/" followed by the year. An unknown month
        /// gives "/" plus the year.
        /// </summary>
        public string GetMonthAndYearForDESC(string strPeriod)
        {

            string sYear = strPeriod.Substring(0, 4);
            string sMonth = strPeriod.Substring(strPeriod.Length - 2);
            int iMonth = int.Parse(sMonth);

            switch (iMonth)
            {
                case 1:
                    sMonth = "Jan";
                    break;
                case 2:
                    sMonth = "Feb";
                    break;
                case 3:
                    sMonth = "Mar";
                    break;
                case 4:
                    sMonth = "Apr";
                    break;
                case 5:
                    sMonth = "May";
                    break;
                case 6:
                    sMonth = "Jun";
                    break;
                case 7:
                    sMonth = "Jul";
                    break;
                case 8:
                    sMonth = "Aug";
                    break;
                case 9:
                    sMonth = "Sep";
                    break;
                case 10:
                    sMonth = "Oct";
                    break;
                case 11:
                    sMonth = "Nov";
                    break;
                case 12:
                    sMonth = "Dec";
                    break;

                default:
                    sMonth = "";
                    break;
            }
            return sMonth + "/" + sYear;


        }



        /// <summary>
        /// Formats a cycle list as the inside of a quoted IN list; the caller must add the outer
        /// quotes. A single character is just upper-cased.
        /// </summary>
        public string GetCycleString(string sCycle)
        {
            if (sCycle.Length == 1)
                return sCycle.ToUpper();

            // Each occurrence of this two-character sequence becomes a comma, so text using it
            // splits the same way as text using commas.
            sCycle = sCycle.Replace("£¬", ",");

            string[] arr;
            arr = sCycle.Split(',');
            string sTemp = "";
            // Each part is upper-cased and followed by "','", and the last three characters are
            // then cut off. For "a,b", sTemp becomes "A','B','" and the result is "A','B". An
            // empty input gives "','" cut to "".
            foreach (string str in arr)
                sTemp = sTemp + str.ToString().ToUpper() + "','";
            return sTemp.Substring(0, sTemp.Length - 3);

        }

        /// <summary>
        /// Loads the report's ReportDtl rows, appends them as a WHERE clause to a fixed EMPLOYEE
        /// select, and runs the query into sDataTable. It returns false when the ReportDtl query
        /// fails, returns no rows, or the final query throws. Otherwise it returns the final
        /// OpenTable result.
        /// </summary>
        public bool OpenQueryReport(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable)
        {
            string strSQL;
            strSQL = "select * from ReportDtl where ReportId=" + itemReportWriter.ReportId.ToString();
            bool bOk;
            bOk = DbConn.OpenTable(strSQL, bWithTrans, "ReportDtlTemp");
            if (bOk == false)
            {
                return false;
            }
            if (DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count == 0)
            {
                return false;
            }

            // SQL Server style 103 formats the dates as dd/mm/yyyy. Any SEX value other than 'M'
            // is shown as Female.
            strSQL = @"select DISTINCT EMP_NO,EMP_NAME,convert(varchar(12),DOB,103)DOB,DEPARTMENT_CODE,case when SEX='M' then 'Male' else 'Female' end SEX,convert(varchar(12),HIRED_DATE,103)HIRED_DATE,convert(varchar(12),TERMINATION_DATE,103)TERMINATION_DATE from EMPLOYEE ";
            int iRows;
            iRows = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;
            // Where a row sits in the list decides how it is joined. The first row adds " where ".
            // Every row except the last adds its RelType after its right flag, and the last row
            // adds none. For example, rows A (LeftFlag "(", RelType AND) and B (RightFlag ")")
            // give " where ( A = 'x' AND B = 'y' )".
            for (int ncnt = 0; ncnt < DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; ncnt++)
            {

                DataRow row = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows[ncnt];
                string sLeftKK = row["LeftFlag"].ToString().Trim();
                string sColumnName = row["ColumnName"].ToString().Trim();
                string sOperator = row["OperateFlag"].ToString().Trim();
                string sFieldType = row["FieldType"].ToString().Trim().ToUpper();
                string sFieldValue = row["FieldValue"].ToString().Trim().Replace("'", "''");
                string sRightKK = row["RightFlag"].ToString().Trim();
                string sRelationType = row["RelType"].ToString().Trim();
                // A RelType of "---" becomes a space, so no connective is written between that row
                // and the next.
                if (sRelationType == "---") sRelationType = " ";
                // A DATETIME value is rewritten as MM-dd-yyyy and then quoted like text in the
                // branches below. A value that cannot be parsed makes Convert.ToDateTime throw out
                // of this method.
                if (sFieldType == "DATETIME") sFieldValue = Convert.ToDateTime(row["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy");

                // A lone condition is written with " where " and no relation after it.
                if (ncnt == 0 && iRows == 1)
                {
                    // Text and date types put the value in quotes. The Like operator also wraps
                    // the value in % on both sides, so it matches anywhere in the column.
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "CHAR" || sFieldType == "NCHAR" || sFieldType == "DATETIME")
                    {
                        if (sOperator == "Like")
                        {
                            strSQL = strSQL + " where " + sLeftKK + " " + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightKK + " ";
                        }
                        else
                        {
                            strSQL = strSQL + " where " + sLeftKK + " " + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightKK + " ";
                        }

                    }
                    else
                    {
                        // Other types insert the value without quotes, for example "SALARY > 5".
                        // Like still quotes it with % wildcards.
                        if (sOperator == "Like")
                        {
                            strSQL = strSQL + " where " + sLeftKK + " " + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightKK + " ";
                        }
                        else
                        {
                            strSQL = strSQL + " where " + sLeftKK + " " + sColumnName + " " + sOperator + " " + sFieldValue + " " + sRightKK + " ";
                        }
                    }
                }
                // The first of several rows opens the WHERE clause and ends with its relation. The
                // ncnt != iRows - 1 test always holds here, because iRows is greater than 1.
                if (ncnt == 0 && iRows > 1 && ncnt != iRows - 1)
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOperator == "Like")
                        {
                            strSQL = strSQL + " where " + sLeftKK + " " + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightKK + " " + sRelationType + " ";
                        }
                        else
                        {
                            strSQL = strSQL + " where " + sLeftKK + " " + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightKK + " " + sRelationType + " ";
                        }

                    }
                    else
                    {
                        if (sOperator == "Like")
                        {
                            strSQL = strSQL + " where " + sLeftKK + " " + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightKK + " " + sRelationType + " ";
                        }
                        else
                        {
                            strSQL = strSQL + " where " + sLeftKK + " " + sColumnName + " " + sOperator + " " + sFieldValue + " " + sRightKK + " " + sRelationType + " ";

                        }
                    }
                }

                // Middle rows add their condition followed by their relation, with no " where ".
                if (ncnt != 0 && ncnt != iRows - 1)
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOperator == "Like")
                        {
                            strSQL = strSQL + " " + sLeftKK + " " + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightKK + " " + sRelationType + " ";
                        }
                        else
                        {
                            strSQL = strSQL + " " + sLeftKK + " " + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightKK + " " + sRelationType + " ";
                        }
                    }
                    else
                    {
                        if (sOperator == "Like")
                        {
                            strSQL = strSQL + " " + sLeftKK + " " + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightKK + " " + sRelationType + " ";
                        }
                        else
                        {
                            strSQL = strSQL + " " + sLeftKK + " " + sColumnName + " " + sOperator + " " + sFieldValue + " " + sRightKK + " " + sRelationType + " ";
                        }
                    }
                }

                // The last of several rows adds its condition without a relation, which closes the
                // clause.
                if (ncnt != 0 && ncnt == iRows - 1)
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOperator == "Like")
                        {
                            strSQL = strSQL + " " + sLeftKK + " " + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightKK + " ";
                        }
                        else
                        {
                            strSQL = strSQL + " " + sLeftKK + " " + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightKK + " ";
                        }
                    }
                    else
                    {
                        if (sOperator == "Like")
                        {
                            strSQL = strSQL + " " + sLeftKK + " " + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightKK + " ";
                        }
                        else
                        {
                            strSQL = strSQL + " " + sLeftKK + " " + sColumnName + " " + sOperator + " " + sFieldValue + " " + sRightKK + " ";
                        }
                    }
                }

            }

            try
            {
                // An exception here makes the method return false. A plain false result from
                // OpenTable is passed back as the return value.
                bOk = DbConn.OpenTable(strSQL, bWithTrans, sDataTable);
            }
            catch (Exception)
            {
                return false;
            }
            // Replaces each row's DEPARTMENT_CODE in place in sDataTable with the text returned by
            // GetEmpDescriptionByCode.
            if (DbConn.dbDataSet.Tables[sDataTable] != null && DbConn.dbDataSet.Tables[sDataTable].Rows.Count > 0)
            {
                DataTable dtDepartment = DbConn.dbDataSet.Tables[sDataTable];
                for (int m = 0; m < dtDepartment.Rows.Count; m++)
                {
                    DataRow row = dtDepartment.Rows[m];
                    // Each row gets a fresh item, so the caller's itemReportWriter is not changed;
                    // only the local parameter is reassigned.
                    itemReportWriter = new ReportWriterProfileItem();
                    itemReportWriter.ColumnName = "DEPARTMENT_CODE";
                    itemReportWriter.FieldValue = row["DEPARTMENT_CODE"].ToString().Trim();
                    row["DEPARTMENT_CODE"] = GetEmpDescriptionByCode(ref DbConn, false, itemReportWriter);
                }
            }
            return bOk;
        }

        /// <summary>
        /// Returns a filter fragment starting with " and " for EMPLOYEE queries, based on the
        /// session's LoginToken period. The period holds the year in characters 1 to 4 and the
        /// month in characters 5 and 6. Returns "" when the ReportDtl query fails or returns no
        /// rows.
        /// </summary>
        public string GetQueryCondition(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {

            Library LibPath = new Library();

            string strPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;

            String strMonth = strPeriod.Substring(4, 2);
            String strYear = strPeriod.Substring(0, 4);

            // dtBegin is day 1 of the period month. dtEnd is the last day, taken from
            // LibPath.DaysInMonth for that month and year.
            DateTime dtBegin = LibPath.ResetDateTime(strMonth, "01", strYear);
            DateTime dtEnd = LibPath.ResetDateTime(strMonth, LibPath.DaysInMonth(Convert.ToInt32(strMonth), Convert.ToInt32(strYear)).ToString(), strYear);

            // An id below -1 with one of five names selects a fixed filter. Any other name falls
            // through and looks up ReportDtl with that negative id.
            if (itemReportWriter.ReportId < -1)
            {
                // ACTIVE keeps people hired by the month's end who were either terminated on or
                // after its first day or not terminated at all. ALL adds no filter. CONF, HIRE and
                // TERM keep rows whose confirm due, hire or termination date falls within the
                // month.
                if (itemReportWriter.ReportName == "ACTIVE")
                    return " AND ((HIRED_DATE <= '" + dtEnd.ToString("MM-dd-yyyy") + "' AND TERMINATION_DATE >= '" + dtBegin.ToString("MM-dd-yyyy") + "') OR (HIRED_DATE <= '" + dtEnd.ToString("MM-dd-yyyy") + "' AND TERMINATION_DATE IS NULL ))";
                else if (itemReportWriter.ReportName == "ALL")
                    return "";
                else if (itemReportWriter.ReportName == "CONF")
                    return " AND ((CONFIRM_DUE_DATE >= '" + dtBegin.ToString("MM-dd-yyyy") + "') and (CONFIRM_DUE_DATE <= '" + dtEnd.ToString("MM-dd-yyyy") + "'))";
                else if (itemReportWriter.ReportName == "HIRE")
                    return " AND ((HIRED_DATE >= '" + dtBegin.ToString("MM-dd-yyyy") + "') and (HIRED_DATE <= '" + dtEnd.ToString("MM-dd-yyyy") + "' ))";
                else if (itemReportWriter.ReportName == "TERM")
                    return " AND ((TERMINATION_DATE >= '" + dtBegin.ToString("MM-dd-yyyy") + "') AND (TERMINATION_DATE <= '" + dtEnd.ToString("MM-dd-yyyy") + "' ))";
            }

            string strSQL;
            strSQL = "select * from ReportDtl where ReportId=" + itemReportWriter.ReportId.ToString();

            bool bOk;
            bOk = DbConn.OpenTable(strSQL, bWithTrans, "ReportDtlTemp");
            if (bOk == false)
            {
                return "";
            }
            if (DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count == 0)
            {
                return "";
            }

            StringBuilder strbSQL = new StringBuilder(string.Empty);
            int iRows;
            iRows = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;
            for (int ncnt = 0; ncnt < DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; ncnt++)
            {

                DataRow row = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows[ncnt];

                // Each column that is null or whose text is empty becomes "", so a missing flag or
                // relation adds nothing to the text.
                string sLeftKK = !(row["LeftFlag"] == null || string.IsNullOrEmpty(row["LeftFlag"].ToString())) ? row["LeftFlag"].ToString().Trim() : "";
                string sColumnName = !(row["ColumnName"] == null || string.IsNullOrEmpty(row["ColumnName"].ToString())) ? row["ColumnName"].ToString().Trim() : "";
                string sOperator = !(row["OperateFlag"] == null || string.IsNullOrEmpty(row["OperateFlag"].ToString())) ? row["OperateFlag"].ToString().Trim() : "";
                string sFieldType = !(row["FieldType"] == null || string.IsNullOrEmpty(row["FieldType"].ToString())) ? row["FieldType"].ToString().Trim().ToUpper() : "";
                string sFieldValue = !(row["FieldValue"] == null || string.IsNullOrEmpty(row["FieldValue"].ToString())) ? row["FieldValue"].ToString().Trim().Replace("'", "''") : "";
                // An empty DATETIME value is replaced by the literal 01/01/1900 instead of being
                // parsed.
                if (sFieldType == "DATETIME") sFieldValue = !(row["FieldValue"] == null || string.IsNullOrEmpty(row["FieldValue"].ToString())) ? Convert.ToDateTime(row["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy") : "01/01/1900";
                string sRightKK = !(row["RightFlag"] == null || string.IsNullOrEmpty(row["RightFlag"].ToString())) ? row["RightFlag"].ToString().Trim() : "";
                string sRelationType = !(row["RelType"] == null || string.IsNullOrEmpty(row["RelType"].ToString())) ? row["RelType"].ToString().Trim() : "";
                if (sRelationType == "---") sRelationType = " ";

                // Unlike OpenQueryReport, every condition here starts with " and " instead of "
                // where " and names its column as EMPLOYEE.column.
                if (ncnt == 0 && iRows == 1)
                {

                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOperator == "Like")
                        {
                            strbSQL.AppendFormat(" and {0} EMPLOYEE.{1} {2} '%{3}%' {4} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK);
                        }
                        else
                        {
                            strbSQL.AppendFormat(" and {0} EMPLOYEE.{1} {2} '{3}' {4} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK);
                        }
                    }
                    else
                        if (sFieldType == "DATETIME")
                    {
                        strbSQL.AppendFormat(" and {0} EMPLOYEE.{1} {2} '{3}' {4} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK);
                    }
                    else
                    {
                        if (sOperator == "Like")
                        {
                            strbSQL.AppendFormat(" and {0} EMPLOYEE.{1} {2} '%{3}%' {4} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK);
                        }
                        else
                        {
                            strbSQL.AppendFormat(" and {0} EMPLOYEE.{1} {2} {3} {4} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK);
                        }
                    }
                }
                // The first of several rows opens with " and " and ends with its relation. Later
                // rows, which follow, add no leading " and ".
                if (ncnt == 0 && iRows > 1 && ncnt != iRows - 1)
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOperator == "Like")
                        {
                            strbSQL.AppendFormat(" and {0} EMPLOYEE.{1} {2} '%{3}%' {4} {5} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK, sRelationType);
                        }
                        else
                        {
                            strbSQL.AppendFormat(" and {0} EMPLOYEE.{1} {2} '{3}' {4} {5} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK, sRelationType);
                        }

                    }
                    else
                    {
                        if (sOperator == "Like")
                        {
                            strbSQL.AppendFormat(" and {0} EMPLOYEE.{1} {2} '%{3}%' {4} {5} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK, sRelationType);
                        }
                        else
                        {
                            strbSQL.AppendFormat(" and {0} EMPLOYEE.{1} {2} {3} {4} {5} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK, sRelationType);
                        }
                    }
                }

                // Middle rows add their condition and relation with no leading keyword.
                if (ncnt != 0 && ncnt != iRows - 1)
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOperator == "Like")
                        {
                            strbSQL.AppendFormat(" {0} EMPLOYEE.{1} {2} '%{3}%' {4} {5} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK, sRelationType);
                        }
                        else
                        {
                            strbSQL.AppendFormat(" {0} EMPLOYEE.{1} {2} '{3}' {4} {5} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK, sRelationType);
                        }
                    }
                    else
                    {
                        if (sOperator == "Like")
                        {
                            strbSQL.AppendFormat(" {0} EMPLOYEE.{1} {2} '%{3}%' {4} {5} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK, sRelationType);
                        }
                        else
                        {
                            strbSQL.AppendFormat(" {0} EMPLOYEE.{1} {2} {3} {4} {5} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK, sRelationType);
                        }
                    }
                }

                // The last of several rows adds no relation.
                if (ncnt != 0 && ncnt == iRows - 1)
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOperator == "Like")
                        {
                            strbSQL.AppendFormat(" {0} EMPLOYEE.{1} {2} '%{3}%' {4} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK);
                        }
                        else
                        {
                            strbSQL.AppendFormat(" {0} EMPLOYEE.{1} {2} '{3}' {4} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK);
                        }
                    }
                    else
                    {
                        if (sOperator == "Like")
                        {
                            strbSQL.AppendFormat(" {0} EMPLOYEE.{1} {2} '%{3}%' {4} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK);
                        }
                        else
                        {
                            strbSQL.AppendFormat(" {0} EMPLOYEE.{1} {2} {3} {4} ", sLeftKK, sColumnName, sOperator, sFieldValue, sRightKK);
                        }
                    }
                }
            }
            // Keeps the first four characters, " and", skips the space at index 4, and puts the
            // rest in brackets. For one row with empty flags, " and  EMPLOYEE.X = '1'  " becomes "
            // and( EMPLOYEE.X = '1'  )".
            return strbSQL.ToString().Substring(0, 4) + "(" + strbSQL.ToString().Substring(5, strbSQL.Length - 5) + ")";
        }

        /// <summary>
        /// Decides where the pick list for a column comes from, and returns a tag for it:
        /// "CALENDAR" with no query run, "EMPLOYEE" for an employee list, "CODE" for code lists
        /// loaded into sTableName, or "" when no source is found.
        /// </summary>
        public string OpenFieldValueTable(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sTableName)
        {
            // Trims and upper-cases ColumnName on the caller's item, so the caller also sees the
            // normalised name.
            itemReportWriter.ColumnName = itemReportWriter.ColumnName.Trim().ToUpper();
            string sTitle = "";
            string strSQL = "";
            string sSQL = "";
            bool bOk;
            // Supervisor code columns use the employee list, just like EMP_NO.
            if (itemReportWriter.ColumnName == "EMP_NO" || itemReportWriter.ColumnName == "SUPERVISORCODE" || itemReportWriter.ColumnName == "SUPERVISORCODE2" || itemReportWriter.ColumnName == "SUPERVISORCODE3") sTitle = "EMP_NO";
            else if (itemReportWriter.ColumnName == "EMP_NAME") sTitle = "EMP_NAME";
            else if (itemReportWriter.ColumnName == "DOB" || itemReportWriter.ColumnName == "HIRED_DATE" || itemReportWriter.ColumnName == "PASSPORT_ISSUE_DATE" || itemReportWriter.ColumnName == "PASSPORT_VALIDITY_DATE" ||
                itemReportWriter.ColumnName == "PASSPORT_EXPIRE_DATE" || itemReportWriter.ColumnName == "PASSPORT_VALIDITY" || itemReportWriter.ColumnName == "PR_APPROVE_DATE" || itemReportWriter.ColumnName == "EMP_PASS_EFFECTIVE" ||
                itemReportWriter.ColumnName == "EMP_PASS_ISSUE_DATE" || itemReportWriter.ColumnName == "EMP_PASS_EXPIRY" || itemReportWriter.ColumnName == "EMP_PASS_CANCEL" || itemReportWriter.ColumnName == "FWL_TO_EP_DATE"
                || itemReportWriter.FieldType == "DATETIME")
                sTitle = "CALENDAR";
            else if (itemReportWriter.ColumnName == "PAY_GROUP") sTitle = "PAYGROUP";
            else if (itemReportWriter.ColumnName == "COMPANYCODE") sTitle = "COMPANYCODE";
            else
            {
                string sColumnName = itemReportWriter.ColumnName.Replace("'", "''");
                sSQL = "SELECT CATEGORY FROM CODE WHERE [CODE_COMPLETE1]='" + sColumnName + "' OR [CODE_COMPLETE2]='" + sColumnName + "' ";
                // Any other column looks up a CODE category whose CODE_COMPLETE1 or CODE_COMPLETE2
                // equals the column name. The category found is written into sTitle by reference.
                DbConn.ExecuteScalar(sSQL, false, ref sTitle);
            }

            if (sTitle == "CALENDAR")
            {
                return "CALENDAR";
            }
            else if (sTitle == "EMP_NO" || sTitle == "EMP_NAME")
            {
                // Lists employees with no termination date, a termination date today or later, or
                // the literal termination date 01/01/1900.
                strSQL = "select distinct(EMP_NO)EMP_NO, EMP_NAME, case when SEX='M' then 'Male' else 'Female' end SEX,Convert(varchar(12),HIRED_DATE,103)HIRED_DATE,TERMINATION_DATE from EMPLOYEE WHERE (TERMINATION_DATE IS NULL OR TERMINATION_DATE >= '" + DateTime.Now.ToString("yyyy-MM-dd") + "' OR TERMINATION_DATE = '01/01/1900')order by EMP_NO";
                bOk = DbConn.OpenTable(strSQL, false, sTableName);
                if (bOk == false) ErrMsg = DbConn.ErrMsg;
                return "EMPLOYEE";
            }
            else if (sTitle != "" && sTitle == "COMPANYCODE")
            {
                strSQL = "SELECT COMPANYCODE AS CODE, COMPANYNAME AS CODEDESC FROM COMPANIES ";
                bOk = DbConn.OpenTable(strSQL, false, sTableName);
                if (bOk == false) ErrMsg = DbConn.ErrMsg;
                return "CODE";
            }
            else if (sTitle != "" && sTitle == "PAYGROUP")
            {
                // Only pay groups for the current calendar year are listed, with PayGroup used as
                // both code and description.
                string _strYear = System.DateTime.Now.Year.ToString();
                strSQL = "select  PayGroup as Code, PayGroup as CodeDesc from PAYGROUPMASTER where Year='" + _strYear + "'";
                bOk = DbConn.OpenTable(strSQL, false, sTableName);
                if (bOk == false) ErrMsg = DbConn.ErrMsg;
                return "CODE";
            }
            else if (sTitle != "" && sTitle != "CALENDAR" && sTitle != "PAYGROUP" && sTitle != "EMPLOYEE")
            {
                // Any other non-empty category lists its CODE rows. Categories equal to
                // COMPANYCODE or PAYGROUP never reach here, because the earlier branches take
                // them.
                strSQL = "select Code, [DESC], CATEGORY from CODE where CATEGORY='" + (sTitle == null ? sTitle : sTitle.Replace("'", "''")) + "'";
                bOk = DbConn.OpenTable(strSQL, false, sTableName);
                if (bOk == false) ErrMsg = DbConn.ErrMsg;
                return "CODE";
            }
            else
                return "";
        }
    }
}
