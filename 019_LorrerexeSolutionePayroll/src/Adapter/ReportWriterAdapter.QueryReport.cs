/*
 * Builds and runs SQL text for a report writer. It looks up report and field ids, finds
 * neighbouring field ids and swaps two field positions, and turns stored ReportDtl filter rows
 * either into a WHERE clause run against EMPLOYEE or into an AND condition returned to the caller.
 * It also picks the value list for a column's picker. Each query goes through DbConn, and results
 * are read back from DbConn.dbDataSet under the table name passed to OpenTable. Failures are
 * copied into the shared ErrMsg field, and text values placed inside quotes are first escaped by
 * SqlQuote, which doubles single quotes.
 */
using System;
using System.Data;

using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.DbUtil;
using System.Web;
using Lorrerex.WebUtil;
using System.Data.SqlClient;
using Lorrerex.eSolution.Class;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class ReportWriterAdapter
    {
        #region Public Methods
        /// <summary>
        /// Looks up a report's REPORTID by name. It returns 99999 when ReportName is null or no row
        /// matches, and throws with DbConn.ErrMsg when the query fails. When several rows match,
        /// the descending sort makes the highest REPORTID win.
        /// </summary>
        public int GetReportMainIdByName(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            if (itemReportWriter.ReportName == null)
                return 99999;

            string sSelCmd=""; 
            // XQUERY reports are matched on Selection plus name, all others on name plus
            // ReportType. ReportType goes inside IN ('...'), so a value such as A','B gives IN
            // ('A','B') after SqlQuoteList escapes each item.
            if (itemReportWriter.Selection == "XQUERY")
                sSelCmd = "select * from REPORTMAIN where SELECTION='" + SqlQuote(itemReportWriter.Selection) + "' and ReportName = '" + SqlQuote(itemReportWriter.ReportName) + "' order by REPORTID desc";
            else
                sSelCmd = "select * from REPORTMAIN where ReportName = '" + SqlQuote(itemReportWriter.ReportName) + "' AND ReportType IN ('" + SqlQuoteList(Convert.ToString(itemReportWriter.ReportType)) + "') order by REPORTID desc";


            bool bRet = DbConn.OpenTable(sSelCmd, bWithTrans, "ReportMain");
            if (bRet == false)
            {
                ErrMsg = DbConn.ErrMsg;
                throw new Exception(ErrMsg);
            }
           
            // Only the first row, which has the largest id, is read; int.Parse throws if REPORTID
            // is not numeric text.
            if (DbConn.dbDataSet.Tables["ReportMain"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["ReportMain"].Rows[0];
                string sReportId = dr["REPORTID"].ToString();
                return int.Parse(sReportId);
            }
            else
                return 99999;
        }

        /// <summary>
        /// Counts how many distinct tables from the fixed list, other than SelectedTableName, are
        /// already used by non-deleted ReportDetail rows of the report. For SelectedTableName
        /// FAMILY the IN list starts at 'TRAINING', and a result of 0 means no other listed table
        /// is in use.
        /// </summary>
        public int CheckDuplicate_EHR_Table(ref DbConnect DbConn, string ReportId, string SelectedTableName)
        {
            string sTableList = "'FAMILY','TRAINING','EDUCATE','DISC','JOB_HIS','ACHIEVE','ASSETS','ACCIDENT','BENEFIT','INSURAN','LOANS','MEDICAL','MEDINFO','MEMBER','SKILLS','APPR','NSMAN','ACTIVITY','JOB_EVAL','PROJECT','SHARE','VACCINATION','HR_ATTACHMENT'";
            // Two Replace calls cover both positions: "'X'," removes an entry followed by a comma,
            // and ",'X'" removes the last entry, 'HR_ATTACHMENT'. A name not in the list leaves
            // the list unchanged.
            sTableList = sTableList.Replace("'"+SelectedTableName+"',", "");
            sTableList = sTableList.Replace(",'" + SelectedTableName + "'", "");

            string sCmd = "SELECT Count(distinct TableName) FROM ReportDetail where ReportID='"+SqlQuote(ReportId)+"' and TableName In("+sTableList+") and DelFlag =0 ";
            DbConn.OpenTable(sCmd, false, "dtCountHR_Table");


            // COUNT returns a single row, so cell [0][0] holds the count.
            return Convert.ToInt32(DbConn.dbDataSet.Tables["dtCountHR_Table"].Rows[0][0]);

        }
        

        /// <summary>
        /// Returns the next free FIELDID for a report: the highest existing FIELDID plus 1, or 1
        /// when the report has no detail rows. With FIELDIDs 1, 2 and 5 it returns 6. Rows are not
        /// filtered on DelFlag, so deleted rows still count toward the maximum.
        /// </summary>
        public int GetReportDetailIdByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sSelCmd = "SELECT * FROM REPORTDETAIL where REPORTID='" + itemReportWriter.ReportId.ToString() + "' order by FIELDID desc";
            bool bRet = DbConn.OpenTable(sSelCmd, bWithTrans, "ReportDetail");
            if (bRet == false)
                ErrMsg = DbConn.ErrMsg;

            if (DbConn.dbDataSet.Tables["ReportDetail"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["ReportDetail"].Rows[0];
                string strFieldId = dr["FIELDID"].ToString();
                return int.Parse(strFieldId) + 1;
            }
            else
                return 1;
        }

        /// <summary>
        /// Returns MAX(FIELDID) for the report itself, not plus one. MAX over no rows yields one
        /// row holding DBNull; its ToString is empty, and the check maps that to 0.
        /// </summary>
        public int GetMaxColumnID(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sSelCmd = "select max(FIELDID) FIELDID from REPORTDETAIL where REPORTID=" + itemReportWriter.ReportId.ToString();
            bool bRet = DbConn.OpenTable(sSelCmd, bWithTrans, "MaxID");
            if (bRet == false)
                ErrMsg = DbConn.ErrMsg;

            if (DbConn.dbDataSet.Tables["MaxID"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["MaxID"].Rows[0];
                if (dr[0].ToString() == "")
                {
                    return 0;
                }
                else
                {
                    return int.Parse(dr[0].ToString());
                }
            }
            else
                return 0;
        }

        /// <summary>
        /// Finds the neighbour of iFieldId among non-deleted detail rows. With sType "TOP" it
        /// returns the nearest smaller FIELDID, since rows are sorted descending and the first is
        /// taken; any other sType returns the nearest larger one. With ids 2, 4 and 7 and iFieldId
        /// 4, TOP gives 2 and any other value gives 7. It returns 0 when no neighbour exists, as at
        /// either end.
        /// </summary>
        public int GetNearID(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, int iFieldId, string sType)
        {
            string sSelCmd = "";
            if (sType == "TOP")
            {
                sSelCmd = "SELECT FIELDID FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() +
                          " AND DELFLAG=0 AND FIELDID<" + iFieldId.ToString() + " ORDER BY FIELDID DESC";
            }
            else
            {
                sSelCmd = "SELECT FIELDID FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + 
                          " AND DELFLAG=0 AND FIELDID>" + iFieldId.ToString() + " ORDER BY FIELDID";
            }
            bool bRet = DbConn.OpenTable(sSelCmd, bWithTrans, "NEARID");
            if (bRet == false)
                ErrMsg = DbConn.ErrMsg;

            if (DbConn.dbDataSet.Tables["NEARID"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["NEARID"].Rows[0];
                return (int.Parse(dr["FIELDID"].ToString()));
            }
            else
                return 0;
        }

        /// <summary>
        /// Swaps the FIELDIDs iTop and iBottom within one report in three updates. The iTop row is
        /// parked at 100000, the iBottom row takes iTop's id, and the parked row then takes
        /// iBottom's id. For ids 3 and 5: 3→100000, 5→3, 100000→5. Parking keeps two rows from
        /// sharing an id mid-swap, so no row may already hold FIELDID 100000.
        /// </summary>
        public bool AdjustColumnID(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, int iTop, int iBottom)
        {
            string sUpCmd = "update REPORTDETAIL set FIELDID=100000 where FIELDID=" + iTop.ToString() + " and REPORTID=" + itemReportWriter.ReportId.ToString() ;
            bool bRet1 = DbConn.ExecuteNonQuery(sUpCmd, bWithTrans);
            string sDownCmd = "update REPORTDETAIL set FIELDID=" + iTop.ToString() + " where FIELDID=" + iBottom.ToString() + " and REPORTID=" + itemReportWriter.ReportId.ToString();
            bool bRet2 = DbConn.ExecuteNonQuery(sDownCmd, bWithTrans);
            string sChangeCmd = "update REPORTDETAIL set FIELDID=" + iBottom.ToString() + " where FIELDID=100000 and REPORTID=" + itemReportWriter.ReportId.ToString();
            bool bRet3 = DbConn.ExecuteNonQuery(sChangeCmd, bWithTrans);
            if (bRet1 == false || bRet2 == false)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Deletes all rows and then drops the table named by sTempTable, which is inserted into
        /// both statements as given. The drop is attempted even when the delete reports failure,
        /// and the method returns false with ErrMsg set if either step fails.
        /// </summary>
        public bool DeleteAndDropTable(ref DbConnect DbConn, bool bWithTrans, string sTempTable)
        {
            string sTableName = "delete from " + sTempTable;
            bool bRet1 = DbConn.ExecuteNonQuery(sTableName, bWithTrans);
            string sTableName2 = "drop table " + sTempTable;
            bool bRet2 = DbConn.ExecuteNonQuery(sTableName2, bWithTrans);

            if (bRet1 == false || bRet2 == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Takes the year from the first four characters and the month from the last two. A period
        /// "YYYY03" gives "MARCH YYYY", whether or not a separator sits between year and month. A
        /// month outside 1–12 leaves an empty name, so the result starts with a space. Month text
        /// that is not numeric makes Int32.Parse throw.
        /// </summary>
        public string GetMonthAndYear(string strPeriod)
        {
            string sYear = strPeriod.Substring(0, 4);
            string sMonth = strPeriod.Substring(strPeriod.Length - 2);
            int iMonth = Int32.Parse(sMonth);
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
        /// Parses the period in the same way but uses three-letter mixed-case names and a slash:
        /// "YYYY11" gives "Nov/YYYY".
        /// </summary>
        public string GetMonthAndYearForDESC(string strPeriod)
        {
            string sYear = strPeriod.Substring(0, 4);
            string sMonth = strPeriod.Substring(strPeriod.Length - 2);
            int iMonth = Int32.Parse(sMonth);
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
        /// Turns a cycle value or list into upper-case text to sit inside IN ('...'). A
        /// one-character input is simply upper-cased, while longer input is split on commas and
        /// joined with "','". "a,b" builds "A','B','", and dropping the last three characters
        /// leaves "A','B". An empty input builds "','" and so returns "".
        /// </summary>
        public string GetCycleString(string sCycle)
        {
            if (sCycle.Length == 1)
                return sCycle.ToUpper();
            else
            {
                // This character sequence is changed to a comma before splitting, so it separates
                // items just as a comma does.
                sCycle = sCycle.Replace("£¬", ",");
                string[] sSplitArray = sCycle.Split(',');
                string sCycleList = "";
                foreach (string sItem in sSplitArray)
                    sCycleList = sCycleList + sItem.ToString().ToUpper() + "','";
                return sCycleList.Substring(0, sCycleList.Length - 3);
            }
        }


        /// <summary>
        /// Builds a SELECT over EMPLOYEE from the report's ReportDtl filter rows, runs it into
        /// sDataTable, and then swaps each DEPARTMENT_CODE for its description. It returns false
        /// when the filter rows can't be read, when there are none, or when running the query
        /// throws.
        /// </summary>
        public bool OpenQueryReport(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable)
        {
            string sRptDtlCmd = "select * from ReportDtl where ReportId=" + itemReportWriter.ReportId.ToString();
            bool bRet = DbConn.OpenTable(sRptDtlCmd, bWithTrans, "ReportDtlTemp");
            if (bRet == false)
                return false;
            if (DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count == 0)
                return false;

            // Dates are formatted with SQL Server style 103. SEX shows Male only for 'M'; any
            // other value, including NULL, shows Female.
            string sSelCmd = "select DISTINCT EMP_NO,EMP_NAME,convert(varchar(12),DOB,103)DOB,DEPARTMENT_CODE,case when SEX='M' then 'Male' else 'Female' end SEX,convert(varchar(12),HIRED_DATE,103)HIRED_DATE,convert(varchar(12),TERMINATION_DATE,103)TERMINATION_DATE from EMPLOYEE ";
            int iRowCount = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; 

            for (int i = 0; i < DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; i++)
            {
                DataRow dr = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows[i];
                string sLeftFlag = dr["LeftFlag"].ToString().Trim();
                string sColumnName = dr["ColumnName"].ToString().Trim();
                string sOperateFlag = dr["OperateFlag"].ToString().Trim();
                string sFieldType = dr["FieldType"].ToString().Trim().ToUpper();
                // The value is escaped for quoting. For DATETIME it is re-parsed from the raw text
                // and formatted MM-dd-yyyy instead, and Convert.ToDateTime throws on text it can't
                // parse.
                string sFieldValue = SqlQuote(dr["FieldValue"].ToString().Trim());
                string sRightFlag = dr["RightFlag"].ToString().Trim();
                string sRelType = dr["RelType"].ToString().Trim();
                // "---" marks a row with no connector and becomes a blank.
                if (sRelType == "---")
                    sRelType = " ";
                if (sFieldType == "DATETIME")
                    sFieldValue = Convert.ToDateTime(dr["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy");

                // Each row falls into one of four cases by position. The only row opens the WHERE
                // with no connector; the first of several opens the WHERE and appends RelType; a
                // middle row appends RelType; the last of several appends none. LeftFlag and
                // RightFlag are inserted verbatim, for example as brackets. Rows (A = 1, AND) and
                // (B Like x) give, spacing aside, "where A = 1 AND B Like '%x%'".
                if (i == 0 && iRowCount == 1)
                {
                    // Text and date types get the value in single quotes. For Like, the value is
                    // wrapped in '%...%' for every type, numeric ones included.
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "CHAR" || sFieldType == "NCHAR" || sFieldType == "DATETIME")
                    {
                        if (sOperateFlag == "Like")
                        {
                            sSelCmd = sSelCmd + " where " + sLeftFlag +" "+ sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            sSelCmd = sSelCmd + " where " + sLeftFlag +" "+ sColumnName + " " + sOperateFlag + " '" + sFieldValue + "' " + sRightFlag + " ";
                        }
                    }
                    else  
                    {
                        if (sOperateFlag == "Like")
                        {
                            sSelCmd = sSelCmd + " where " + sLeftFlag +" "+ sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            sSelCmd = sSelCmd + " where " + sLeftFlag +" "+ sColumnName + " " + sOperateFlag + " " + sFieldValue + " " + sRightFlag + " ";
                        }
                    }
                    
                }

                // With more than one row, the first row always meets this condition, so it opens
                // the WHERE clause and carries its RelType to join the next row.
                if (i == 0 && iRowCount > 1 && i != iRowCount - 1)
                {
                   if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR"  || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOperateFlag == "Like")
                        {
                            sSelCmd = sSelCmd + " where " + sLeftFlag +" "+ sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " " + sRelType + " ";
                        }
                        else
                        {
                            sSelCmd = sSelCmd + " where " + sLeftFlag +" "+ sColumnName + " " + sOperateFlag + " '" + sFieldValue + "' " + sRightFlag + " " + sRelType + " ";
                        }
                    }
                    else
                    {
                        if (sOperateFlag == "Like")
                        {
                            sSelCmd = sSelCmd + " where " + sLeftFlag +" "+ sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " " + sRelType + " ";
                        }
                        else
                        {
                            sSelCmd = sSelCmd + " where " + sLeftFlag +" "+ sColumnName + " " + sOperateFlag + " " + sFieldValue + " " + sRightFlag + " " + sRelType + " ";
                        }
                    }
                    
                }
                if (i != 0 && i != iRowCount - 1)
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR" )
                    {
                        if (sOperateFlag == "Like")
                        {
                            sSelCmd = sSelCmd + " " + sLeftFlag +" "+ sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " " + sRelType + " ";
                        }
                        else
                        {
                            sSelCmd = sSelCmd + " " + sLeftFlag +" "+ sColumnName + " " + sOperateFlag + " '" + sFieldValue + "' " + sRightFlag + " " + sRelType + " ";
                        }
                    }
                    else 
                    {
                        if (sOperateFlag == "Like")
                        {
                            sSelCmd = sSelCmd + " " + sLeftFlag +" "+ sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " " + sRelType + " ";
                        }
                        else
                        {
                            sSelCmd = sSelCmd + " " + sLeftFlag +" "+ sColumnName + " " + sOperateFlag + " " + sFieldValue + " " + sRightFlag + " " + sRelType + " ";
                        }
                    }
                    
                }
                // The last of several rows adds no RelType, so the clause ends after its
                // RightFlag.
                if (i != 0 && i == iRowCount - 1)
                {
                   if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR" )
                    {
                        if (sOperateFlag == "Like")
                        {
                            sSelCmd = sSelCmd + " " + sLeftFlag +" "+ sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            sSelCmd = sSelCmd + " " + sLeftFlag +" "+ sColumnName + " " + sOperateFlag + " '" + sFieldValue + "' " + sRightFlag + " ";
                        }
                    }
                    else 
                    {
                        if (sOperateFlag == "Like")
                        {
                            sSelCmd = sSelCmd + " " + sLeftFlag +" "+ sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            sSelCmd = sSelCmd + " " + sLeftFlag +" "+ sColumnName + " " + sOperateFlag + " " + sFieldValue + " " + sRightFlag + " ";
                        }
                    }
                  
                }
            }
            // Only an exception from OpenTable turns into false; otherwise OpenTable's own return
            // value is passed back.
            try
            {
                bRet = DbConn.OpenTable(sSelCmd, bWithTrans, sDataTable);
            }
            catch (Exception)
            {
                return false;
            }

            // Each DEPARTMENT_CODE cell is overwritten in place by one GetEmpDescriptionByCode
            // lookup per row, with false passed for the transaction flag. The itemReportWriter
            // parameter is reassigned to a new item for each row, so the caller's object is left
            // untouched.
            if (DbConn.dbDataSet.Tables[sDataTable] != null && DbConn.dbDataSet.Tables[sDataTable].Rows.Count > 0)
            {
                DataTable dtEmpInfo = DbConn.dbDataSet.Tables[sDataTable];
                for (int i = 0; i < dtEmpInfo.Rows.Count; i++)
                {
                    DataRow drEmpInfo = dtEmpInfo.Rows[i];
                    itemReportWriter = new ReportWriterProfileItem();
                    itemReportWriter.ColumnName = "DEPARTMENT_CODE";
                    itemReportWriter.FieldValue = drEmpInfo["DEPARTMENT_CODE"].ToString().Trim();
                    drEmpInfo["DEPARTMENT_CODE"] = GetEmpDescriptionByCode(ref DbConn, false, itemReportWriter);
                }

            }
           

            return bRet;
        }

        /// <summary>
        /// Returns a SQL fragment that starts with AND, to be appended to an employee query. It
        /// needs an HttpContext session holding a LoginToken whose Period has the year in
        /// characters 1–4 and the month in characters 5–6. From these it builds the first and last
        /// day of that month. A ReportId below -1 picks a built-in filter by ReportName; any other
        /// id turns its ReportDtl rows into a condition on EMPLOYEE columns.
        /// </summary>
        public string GetQueryCondition(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            Library oLibrary = new Library();
            string period = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;
            string sPeriodMonth = period.Substring(4, 2);
            string sPeriodYear = period.Substring(0, 4);
            DateTime oStartDate = oLibrary.ResetDateTime(sPeriodMonth, "01", sPeriodYear);
            // The last day of the month comes from oLibrary.DaysInMonth for the session month and
            // year.
            DateTime oEndDate = oLibrary.ResetDateTime(sPeriodMonth, oLibrary.DaysInMonth(Convert.ToInt32(sPeriodMonth), Convert.ToInt32(sPeriodYear)).ToString(), sPeriodYear);

            // ACTIVE keeps employees hired by month end who were not terminated before month start
            // or have no termination date. ALL adds nothing, and CONF, HIRE and TERM bound their
            // date column to the month. Any other ReportName falls through to the ReportDtl lookup
            // using the negative id.
            if (itemReportWriter.ReportId < -1)
            {
                if (itemReportWriter.ReportName == "ACTIVE")
                    return " AND ((HIRED_DATE <= '" + oEndDate.ToString("MM-dd-yyyy") + "' AND TERMINATION_DATE >= '" + oStartDate.ToString("MM-dd-yyyy") + "') OR (HIRED_DATE <= '" + oEndDate.ToString("MM-dd-yyyy") + "' AND TERMINATION_DATE IS NULL ))";
                if (itemReportWriter.ReportName == "ALL")
                    return "";
                if (itemReportWriter.ReportName == "CONF")
                    return " AND ((CONFIRM_DUE_DATE >= '" + oStartDate.ToString("MM-dd-yyyy") + "') and (CONFIRM_DUE_DATE <= '" + oEndDate.ToString("MM-dd-yyyy") + "'))";
                if (itemReportWriter.ReportName == "HIRE")
                    return " AND ((HIRED_DATE >= '" + oStartDate.ToString("MM-dd-yyyy") + "') and (HIRED_DATE <= '" + oEndDate.ToString("MM-dd-yyyy") + "' ))";
                if (itemReportWriter.ReportName == "TERM")
                    return " AND ((TERMINATION_DATE >= '" + oStartDate.ToString("MM-dd-yyyy") + "') AND (TERMINATION_DATE <= '" + oEndDate.ToString("MM-dd-yyyy") + "' ))";

            }

            string sRptDtlCmd = "select * from ReportDtl where ReportId=" + itemReportWriter.ReportId.ToString();

            bool bRet = DbConn.OpenTable(sRptDtlCmd, bWithTrans, "ReportDtlTemp");

            // An empty string tells the caller there is no extra condition, both when the rows
            // can't be read and when none exist.
            if (bRet == false)
                return "";
            if (DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count == 0)
                return "";

            string sSelCmd=string.Empty;
            string sCondition = string.Empty;
            int iRowCount = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;

            for (int i = 0; i < DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; i++)
            {
                DataRow dr = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows[i];
                // Each column falls back to "" when it is null or empty. For DATETIME an empty
                // value becomes "01/01/1900"; otherwise the value is re-parsed and formatted
                // MM-dd-yyyy.
                string sLeftFlag = !(dr["LeftFlag"] == null || string.IsNullOrEmpty(dr["LeftFlag"].ToString())) ? dr["LeftFlag"].ToString().Trim() : "";
                string sColumnName = !(dr["ColumnName"] == null || string.IsNullOrEmpty(dr["ColumnName"].ToString())) ? dr["ColumnName"].ToString().Trim() : "";
                string sOperateFlag = !(dr["OperateFlag"] == null || string.IsNullOrEmpty(dr["OperateFlag"].ToString())) ? dr["OperateFlag"].ToString().Trim() : "";
                string sFieldType = !(dr["FieldType"] == null || string.IsNullOrEmpty(dr["FieldType"].ToString())) ? dr["FieldType"].ToString().Trim().ToUpper() : "";
                string sFieldValue = !(dr["FieldValue"] == null || string.IsNullOrEmpty(dr["FieldValue"].ToString())) ? SqlQuote(dr["FieldValue"].ToString().Trim()) : "";
                
                if (sFieldType == "DATETIME")
                    sFieldValue = !(dr["FieldValue"] == null || string.IsNullOrEmpty(dr["FieldValue"].ToString())) ? Convert.ToDateTime(dr["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy") : "01/01/1900";
                string sRightFlag = !(dr["RightFlag"] == null || string.IsNullOrEmpty(dr["RightFlag"].ToString())) ? dr["RightFlag"].ToString().Trim() : "";
                string sRelType = !(dr["RelType"] == null || string.IsNullOrEmpty(dr["RelType"].ToString())) ? dr["RelType"].ToString().Trim() : "";
                if (sRelType == "---")
                    sRelType = " ";

                // The four position cases match OpenQueryReport, but every column is prefixed with
                // "EMPLOYEE." and the first row starts with " and " instead of " where ". A single
                // DATETIME row always quotes its value and never takes the Like form.
                if (i == 0 && iRowCount == 1)
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOperateFlag == "Like")
                        {
                            sCondition = sCondition + " and " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            sCondition = sCondition + " and " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " '" + sFieldValue + "' " + sRightFlag + " ";
                        }
                    }
                    else if (sFieldType == "DATETIME")
                    {
                        sCondition = sCondition + " and " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " '" + sFieldValue + "' " + sRightFlag + " ";
                    }
                    else
                    {
                        if (sOperateFlag == "Like")
                        {
                            sCondition = sCondition + " and " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            sCondition = sCondition + " and " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " " + sFieldValue + " " + sRightFlag + " ";
                        }
                    }

                }

                if (i == 0 && iRowCount > 1 && i != iRowCount - 1)
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOperateFlag == "Like")
                        {
                            sCondition = sCondition + " and " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " " + sRelType + " ";
                        }
                        else
                        {
                            sCondition = sCondition + " and " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " '" + sFieldValue + "' " + sRightFlag + " " + sRelType + " ";
                        }
                    }
                    else
                    {
                        if (sOperateFlag == "Like")
                        {
                            sCondition = sCondition + " and " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " " + sRelType + " ";
                        }
                        else
                        {
                            sCondition = sCondition + " and " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " " + sFieldValue + " " + sRightFlag + " " + sRelType + " ";
                        }
                    }

                }

                if (i != 0 && i != iRowCount - 1)
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOperateFlag == "Like")
                        {
                            sCondition = sCondition + " " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " " + sRelType + " ";
                        }
                        else
                        {
                            sCondition = sCondition + " " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " '" + sFieldValue + "' " + sRightFlag + " " + sRelType + " ";
                        }
                    }
                    else
                    {
                        if (sOperateFlag == "Like")
                        {
                            sCondition = sCondition + " " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " " + sRelType + " ";
                        }
                        else
                        {
                            sCondition = sCondition + " " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " " + sFieldValue + " " + sRightFlag + " " + sRelType + " ";
                        }
                    }

                }

                if (i != 0 && i == iRowCount - 1)
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOperateFlag == "Like")
                        {
                            sCondition = sCondition + " " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            sCondition = sCondition + " " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " '" + sFieldValue + "' " + sRightFlag + " ";
                        }
                    }
                    else
                    {
                        if (sOperateFlag == "Like")
                        {
                            sCondition = sCondition + " " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            sCondition = sCondition + " " + sLeftFlag + " EMPLOYEE." + sColumnName + " " + sOperateFlag + " " + sFieldValue + " " + sRightFlag + " ";
                        }
                    }

                }
            }
            // The text after the leading " and " is wrapped in parentheses, so OR connectors
            // inside the stored filter stay grouped under one outer AND. " and  EMPLOYEE.A = 1 "
            // becomes " and( EMPLOYEE.A = 1 )". The first row always begins with " and ", so the
            // string is long enough for both Substring calls.
            return sCondition.Substring(0,4) + "(" + sCondition.Substring(5, sCondition.Length - 5) + ")";
        }

        /// <summary>
        /// Chooses the value list for a column's picker, loads it into sTableName, and returns its
        /// kind: "CALENDAR" with no query run, "EMPLOYEE", "CODE", or "" when no list applies.
        /// ColumnName is trimmed and upper-cased on the passed item itself, so the caller sees the
        /// change.
        /// </summary>
        public string OpenFieldValueTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sTableName)
        {

            string sSelCmd = "";
            string sFieldType = "";
            Boolean bRet=false;
            itemReportWriter.ColumnName = itemReportWriter.ColumnName.Trim().ToUpper();


            // Known column names are matched first, and any item whose FieldType is "DATETIME"
            // also counts as a calendar. For other columns, the CATEGORY from CODE whose
            // CODE_COMPLETE1 or CODE_COMPLETE2 equals the column name becomes the type.
            if (itemReportWriter.ColumnName == "EMP_NO" || itemReportWriter.ColumnName == "SUPERVISORCODE" || itemReportWriter.ColumnName == "SUPERVISORCODE2" || itemReportWriter.ColumnName == "SUPERVISORCODE3")
                sFieldType = "EMP_NO";
            else if (itemReportWriter .ColumnName == "EMP_NAME" )
                sFieldType = "EMP_NAME";
            else if (itemReportWriter.ColumnName == "DOB" || itemReportWriter.ColumnName == "HIRED_DATE" || itemReportWriter.ColumnName == "PASSPORT_ISSUE_DATE" || itemReportWriter.ColumnName == "PASSPORT_VALIDITY_DATE" || itemReportWriter.ColumnName == "PASSPORT_EXPIRE_DATE" || itemReportWriter.ColumnName == "PASSPORT_VALIDITY" || itemReportWriter.ColumnName == "PR_APPROVE_DATE" || itemReportWriter.ColumnName == "EMP_PASS_EFFECTIVE" || itemReportWriter.ColumnName == "EMP_PASS_ISSUE_DATE" || itemReportWriter.ColumnName == "EMP_PASS_EXPIRY" || itemReportWriter.ColumnName == "EMP_PASS_CANCEL" || itemReportWriter.ColumnName == "FWL_TO_EP_DATE" || itemReportWriter.FieldType == "DATETIME")
                sFieldType = "CALENDAR";
            else if (itemReportWriter.ColumnName == "PAY_GROUP" )
                sFieldType = "PAYGROUP";
            else if (itemReportWriter.ColumnName == "COMPANYCODE")
                sFieldType = "COMPANYCODE";
            else
            {
                var sCmd = "SELECT CATEGORY FROM CODE WHERE [CODE_COMPLETE1]='" + SqlQuote(itemReportWriter.ColumnName) + "' OR [CODE_COMPLETE2]='" + SqlQuote(itemReportWriter.ColumnName) + "' ";
                DbConn.ExecuteScalar(sCmd, false, ref sFieldType);
            }

            if (sFieldType == "CALENDAR")
            {
                return "CALENDAR";
            }
            else if (sFieldType == "EMP_NO" || sFieldType == "EMP_NAME")
            {
                // Lists employees with no termination date, one on or after today, or the
                // 01/01/1900 value. The same list serves EMP_NO, EMP_NAME and the supervisor
                // columns.
                sSelCmd = "select distinct(EMP_NO)EMP_NO, EMP_NAME, case when SEX='M' then 'Male' else 'Female' end SEX,Convert(varchar(12),HIRED_DATE,103)HIRED_DATE,TERMINATION_DATE from EMPLOYEE WHERE (TERMINATION_DATE IS NULL OR TERMINATION_DATE >= '" + System.DateTime .Now .ToString ("yyyy-MM-dd") +"' OR TERMINATION_DATE = '01/01/1900')order by EMP_NO";
                bRet = DbConn.OpenTable(sSelCmd, false, sTableName);
                if (bRet == false)
                    ErrMsg = DbConn.ErrMsg;
                return "EMPLOYEE";
            }
            else if (sFieldType != "" && sFieldType == "COMPANYCODE")
            {
                sSelCmd = "SELECT COMPANYCODE AS CODE, COMPANYNAME AS CODEDESC FROM COMPANIES ";
                bRet = DbConn.OpenTable(sSelCmd, false, sTableName);
                if (bRet == false)
                    ErrMsg = DbConn.ErrMsg;
                return "CODE";
            }
            else if (sFieldType != "" && sFieldType == "PAYGROUP")
            {
                string sYear = System.DateTime.Now.Year.ToString();
                // Uses pay groups of the current calendar year, with the group name serving as
                // both code and description.
                sSelCmd = "select  PayGroup as Code, PayGroup as CodeDesc from PAYGROUPMASTER where Year='" + sYear + "'";
                bRet = DbConn.OpenTable(sSelCmd, false, sTableName);
                if (bRet == false)
                    ErrMsg = DbConn.ErrMsg;
                return "CODE";
            }
            else if (sFieldType != "" && sFieldType != "CALENDAR" && sFieldType != "PAYGROUP" && sFieldType != "EMPLOYEE")
            {
                sSelCmd="select Code, [DESC], CATEGORY from CODE where CATEGORY='"+SqlQuote(sFieldType)+"'";
                bRet = DbConn.OpenTable(sSelCmd, false, sTableName);
                if (bRet == false)
                    ErrMsg = DbConn.ErrMsg;
                return "CODE";
            }
            else
                return "";

          
        }




        #endregion
        #region Private Methods
        /// <summary>
        /// Doubles each single quote so the value can sit inside '...' in SQL text; null is
        /// returned as null.
        /// </summary>
        private static string SqlQuote(string sValue)
        {
            if (sValue == null)
                return null;
            return sValue.Replace("'", "''");
        }

        /// <summary>
        /// Splits on the "','" separator, escapes each item and rejoins, so the separators stay
        /// unescaped while quotes inside items are doubled. For example, a'b','c becomes a''b','c.
        /// </summary>
        private static string SqlQuoteList(string sValue)
        {
            if (sValue == null)
                return null;
            string[] sItems = sValue.Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < sItems.Length; i++)
                sItems[i] = SqlQuote(sItems[i]);
            return string.Join("','", sItems);
        }
        #endregion
    }
}
