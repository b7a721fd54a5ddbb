/*
 * Builds the data for a report of NPL, shift, absent, overtime and rest-day transactions on a
 * DbConnect. OpenTransTable sums P_HTRX rows grouped by employee, transaction type, pay code and
 * related columns. It filters them by the NplShiftAbsOtProfileItem and by SQL fragments from the
 * session, then swaps codes for display text. OpenTransTable_Header builds a grid of column
 * captions per transaction group. OpenTransTable_Detail passes the same filters to the
 * NPLShiftOTAbsentDetailReport stored procedure. Each method leaves its result in DbConn.dbDataSet
 * under sTableName. OpenTransTable and OpenTransTable_Detail read the EPayrollToken from
 * HttpContext.Current.Session, so they need a live web request with that token stored.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Web;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.BO;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    public class NplShiftAbsOtAdapter
    {
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal;
        /// Convert.ToString turns a null value into an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            string text = Convert.ToString(value);
            return text.Replace("'", "''");
        }

        /// <summary>
        /// Treats the value as items already separated by quote-comma-quote, escapes each item with
        /// SqlText and rejoins them so the caller can wrap the result in ('...'): A','B stays
        /// A','B, while O'X','B becomes O''X','B.
        /// </summary>
        private static string SqlTextList(object value)
        {
            string[] items = Convert.ToString(value).Split(new[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < items.Length; i++)
                items[i] = SqlText(items[i]);
            return string.Join("','", items);
        }

        /// <summary>
        /// Expects a period in yyyyMM form: it takes the first day of that month, adds one month
        /// and steps back a day, so a February period in a leap year yields the 29th. Shorter or
        /// non-numeric text makes Substring or Convert.ToInt32 throw.
        /// </summary>
        public static DateTime LastDateByPeriod(string period)
        {
            DateTime lastDate;
            DateTime firstDate = new DateTime(Convert.ToInt32(period.Substring(0, 4)), Convert.ToInt32(period.Substring(4, 2)), 1);
            firstDate = firstDate.AddMonths(1);
            lastDate = firstDate.AddDays(-1);
            return lastDate;
        }

        /// <summary>
        /// Returns OpenTable's result. The table left in dbDataSet has TRANSTYPE rewritten to
        /// labels, and its DEPARTMENT, CATEGORY, COSTCENTER and COMPANY codes are replaced by their
        /// descriptions.
        /// </summary>
        public bool OpenTransTable(ref DbConnect DbConn, bool bWithTrans, NplShiftAbsOtProfileItem itemNplShiftAbs, string sTableName)
        {
            string strSql = string.Empty;
            // The Singapore query adds a SORT column and joins PPARA_RD for the session profile so
            // rest days show RD_DESC as PAYCODE; rest days rank by RD_STATUS, other types by fixed
            // values from 100 (absent) to 300 (overtime).
            if (EPayrollSession.Country == "SINGAPORE")
            {
                // OUTER APPLY takes the latest EMPLOYMT row effective on or before the period's
                // last day, with ID DESC breaking ties, and TENURE_SERV becomes that code's
                // description from CODE category 'TEN'. Rows are kept only when amount, rate or
                // frequency is non-zero, and the EMPCODE range is an inclusive string comparison.
                strSql = @"select EMPLOYEE.EMP_NO,EMP_NAME,
 CASE WHEN TRANSTYPE = 'RESTDAY' THEN RD_STATUS
 WHEN TRANSTYPE = 'ABSENT' THEN 100
 WHEN TRANSTYPE = 'SHIFT' THEN 150
 WHEN TRANSTYPE = 'NPL_DAY' THEN 200
 WHEN TRANSTYPE = 'NPL_HOUR' THEN 250
 WHEN TRANSTYPE = 'OVERTIME' THEN 300 END AS SORT,
 CASE WHEN TRANSTYPE = 'RESTDAY' THEN RD_DESC ELSE PAYCODE END AS PAYCODE,
 TRANSTYPE,SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ") AMT_EE, " + Query.Decrypt("RATE", EPayrollSession.IsEncrypt) + @" RATE,SUM(FREQUENCY) FREQUENCY,P_HTRX.DEPARTMENT,P_HTRX.CATEGORY,P_HTRX.COSTCENTER,P_HTRX.COMPANY,(Select TOP 1 [DESC] FROM CODE WHERE CATEGORY='TEN' and CODE=MIN(EMPLOYMT.TENURE_SERV)) TENURE_SERV 
 from EMPLOYEE,P_HTRX LEFT JOIN PPARA_RD ON PPARA_RD.RESTDAY_TYPE=P_HTRX.PAYCODE AND PROFILECODE='" + SqlText(EPayrollSession.sProfileID) + @"' 
 LEFT JOIN EMPSERV ON EMPSERV.EMP_NO = P_HTRX.EMPCODE AND EMPSERV.PERIOD = P_HTRX.PERIOD 
 OUTER APPLY( 
 Select TOP 1 TENURE_SERV 
 From EMPLOYMT 
 WHERE EMPLOYMT.EMP_NO = P_HTRX.EMPCODE  and EMPLOYMT.EFFECTIVE_DATE <= '" + LastDateByPeriod(itemNplShiftAbs.Period).ToString("yyyy/MM/dd") + @"'
 order by EFFECTIVE_DATE DESC, ID DESC) EMPLOYMT 
 where EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
 and P_HTRX.PERIOD='" + SqlText(itemNplShiftAbs.Period) + "' and CYCLE in ('" + SqlTextList(itemNplShiftAbs.Cycle) + @"') 
 and (" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + "<>0 OR " + Query.Decrypt("RATE", EPayrollSession.IsEncrypt) + "<>0 OR FREQUENCY<>0) and EMPCODE between '" + SqlText(itemNplShiftAbs.EmpNoFrom) + "' and '" + SqlText(itemNplShiftAbs.EmpNoTo) + "' ";
            }
            else
            {
                // Other countries run the same filters without SORT or the PPARA_RD join, so rest
                // days keep their raw PAYCODE.
                strSql = @"select EMPLOYEE.EMP_NO,EMP_NAME,PAYCODE,
 TRANSTYPE,SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ") AMT_EE, " + Query.Decrypt("RATE", EPayrollSession.IsEncrypt) + @" RATE,SUM(FREQUENCY) FREQUENCY,P_HTRX.DEPARTMENT,P_HTRX.CATEGORY,P_HTRX.COSTCENTER,P_HTRX.COMPANY,(Select TOP 1 [DESC] FROM CODE WHERE CATEGORY='TEN' and CODE=MIN(EMPLOYMT.TENURE_SERV)) TENURE_SERV 
 from EMPLOYEE,P_HTRX 
 LEFT JOIN EMPSERV ON EMPSERV.EMP_NO = P_HTRX.EMPCODE AND EMPSERV.PERIOD = P_HTRX.PERIOD 
 OUTER APPLY( 
 Select TOP 1 TENURE_SERV 
 From EMPLOYMT 
 WHERE EMPLOYMT.EMP_NO = P_HTRX.EMPCODE  and EMPLOYMT.EFFECTIVE_DATE <= '" + LastDateByPeriod(itemNplShiftAbs.Period).ToString("yyyy/MM/dd") + @"'
 order by EFFECTIVE_DATE DESC, ID DESC) EMPLOYMT 
 where EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
 and P_HTRX.PERIOD='" + SqlText(itemNplShiftAbs.Period) + "' and CYCLE in ('" + SqlTextList(itemNplShiftAbs.Cycle) + @"') 
 and (" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + "<>0 OR " + Query.Decrypt("RATE", EPayrollSession.IsEncrypt) + "<>0 OR FREQUENCY<>0) and EMPCODE between '" + SqlText(itemNplShiftAbs.EmpNoFrom) + "' and '" + SqlText(itemNplShiftAbs.EmpNoTo) + "' ";
            }

            // Leaves out rows whose TRIAL_RUN is 'T' and keeps rows where it is null.
            strSql = strSql + " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";

            // ReportEngine.UQuery is given a mapping from EMPLOYEE column names to EMPSERV
            // columns, and its returned text is appended as-is to the WHERE clause.
            strSql = strSql + ReportEngine.UQuery(new Dictionary<string, string>()
            {
                { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" },
                { "EMPLOYEE.DEPARTMENT_CODE", "EMPSERV.DEPARTMENT" },
                { "EMPLOYEE.CATEGORY_CODE", "EMPSERV.CATEGORY" },
                { "EMPLOYEE.COST_CENTRE_CODE", "EMPSERV.COST_CENTRE" }
            });
            // XQuery and QueryParamTRX from the session token are appended verbatim, so each must
            // be empty or a fragment that continues the WHERE clause; a missing token makes the
            // cast and member access throw.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "") strSql = strSql + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") strSql = strSql + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;
            string SIsWageHide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string WQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            // Wage hiding: Y adds EMP_NO='', which matches only employees with an empty number,
            // and Q excludes every employee matched by the WQUERY fragment.
            if (SIsWageHide == "Y")
            {
                strSql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (SIsWageHide == "Q")
            {
                strSql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            // Each flag set to "1" adds its TRANSTYPE codes; with NPL and OT set the list is
            // 'NPL_DAY','NPL_HOUR','ABSENT','OVERTIME'. When no flag is set the TRANSTYPE filter
            // is left out and every type is returned.
            string strTransType = "";
            if (itemNplShiftAbs.CheckNPL == "1") strTransType += "'NPL_DAY','NPL_HOUR','ABSENT',";
            if (itemNplShiftAbs.CheckOT == "1") strTransType += "'OVERTIME',";
            if (itemNplShiftAbs.CheckRestDay == "1") strTransType += "'RESTDAY',";
            if (itemNplShiftAbs.CheckSHIFT == "1") strTransType += "'SHIFT',";
            strTransType = strTransType.TrimEnd(',');
            // RATE and FREQUENCY are grouping columns, so the sums only merge rows sharing both.
            // Singapore orders by employee, then SORT, then PAYCODE, while other countries order
            // by PAYCODE alone.
            strSql = strSql + (strTransType != "" ? "and TRANSTYPE in (" + strTransType + ") " : "") +
                                                      (EPayrollSession.Country == "SINGAPORE" ? " GROUP BY EMPLOYEE.EMP_NO, EMP_NAME, TRANSTYPE, RD_STATUS, PAYCODE, RATE, FREQUENCY, P_HTRX.DEPARTMENT, P_HTRX.CATEGORY,P_HTRX.COSTCENTER,P_HTRX.COMPANY,RD_DESC,TENURE_SERV ORDER BY EMP_NO, SORT, PAYCODE" : " GROUP BY EMPLOYEE.EMP_NO, EMP_NAME, TRANSTYPE, PAYCODE, RATE, FREQUENCY, P_HTRX.DEPARTMENT, P_HTRX.CATEGORY,P_HTRX.COSTCENTER,P_HTRX.COMPANY ORDER BY PAYCODE");

            // A failure is recorded in ErrMsg and returned as false.
            bool blnOpen = DbConn.OpenTable(strSql, bWithTrans, sTableName);
            if (!blnOpen)
                ErrMsg = DbConn.ErrMsg;

            DataTable tableEmployeeList = DbConn.dbDataSet.Tables[sTableName];
            if (tableEmployeeList.Rows.Count > 0)
            {
                // Rewrites TRANSTYPE codes to report labels in place; each comparison trims and
                // upper-cases first, so the stored case and padding do not matter.
                for (int i = 0; i < tableEmployeeList.Rows.Count; i++)
                {
                    DataRow drEmployee = tableEmployeeList.Rows[i];
                    if (drEmployee["TRANSTYPE"].ToString().Trim().ToUpper() == "OVERTIME") drEmployee["TRANSTYPE"] = "Overtime";
                    if (drEmployee["TRANSTYPE"].ToString().Trim().ToUpper() == "ABSENT") drEmployee["TRANSTYPE"] = "Absent";
                    if (drEmployee["TRANSTYPE"].ToString().Trim().ToUpper() == "RESTDAY") drEmployee["TRANSTYPE"] = "Restday";
                    if (drEmployee["TRANSTYPE"].ToString().Trim().ToUpper() == "NPL_DAY") drEmployee["TRANSTYPE"] = "No Pay Day";
                    if (drEmployee["TRANSTYPE"].ToString().Trim().ToUpper() == "NPL_HOUR") drEmployee["TRANSTYPE"] = "No Pay Hour";
                    if (drEmployee["PAYCODE"].ToString().Trim().ToUpper() == "SHIFT") drEmployee["TRANSTYPE"] = "Shift";
                }
            }

            if (DbConn.dbDataSet.Tables[sTableName].Rows.Count > 0)
            {
                // Each row costs four lookups through CompanynameAdapter on the same connection:
                // the DEP, CAT and CST code descriptions plus the company name, each trimmed
                // before being written back.
                CompanynameAdapter cnAdapter = new CompanynameAdapter();
                for (int i = 0; i < tableEmployeeList.Rows.Count; i++)
                {
                    DataRow drEmployee = tableEmployeeList.Rows[i];
                    drEmployee["DEPARTMENT"] = cnAdapter.GetDescription(ref DbConn, bWithTrans, drEmployee["DEPARTMENT"].ToString().Trim(), "DEP").Trim();
                    drEmployee["CATEGORY"] = cnAdapter.GetDescription(ref DbConn, bWithTrans, drEmployee["CATEGORY"].ToString().Trim(), "CAT").Trim();
                    drEmployee["COSTCENTER"] = cnAdapter.GetDescription(ref DbConn, bWithTrans, drEmployee["COSTCENTER"].ToString().Trim(), "CST").Trim();
                    drEmployee["COMPANY"] = cnAdapter.GetCompanyName(ref DbConn, bWithTrans, drEmployee["COMPANY"].ToString().Trim()).Trim();
                }
            }

            // Drops every other table from dbDataSet and re-adds only this one, so tables opened
            // earlier on this connection, including the one from OpenTransTable_Header, are lost
            // unless this method runs first.
            DbConn.dbDataSet.Tables.Clear();
            DbConn.dbDataSet.Tables.Add(tableEmployeeList);
            return blnOpen;
        }

        /// <summary>
        /// Returns true unless one of its queries fails; it then sets ErrMsg and returns false at
        /// once, without adding any table.
        /// </summary>
        public bool OpenTransTable_Header(ref DbConnect DbConn, bool bWithTrans, NplShiftAbsOtProfileItem itemNplShiftAbs, string sTableName)
        {
            #region OTHeader
            string strSql = string.Empty;
            bool blnOpen = true;
            DataTable newTable1 = new DataTable();
            // OT captions are split by OTTYPE into two header rows, values below 9 here and above
            // 8 in the next query, both for the session profile.
            if (itemNplShiftAbs.CheckOT == "1")
            {
                strSql = @"SELECT RTRIM(OT_DESC)PAYCODE FROM PPARA_OT WHERE OTTYPE<9 AND PROFILECODE='" + SqlText(EPayrollSession.sProfileID) + "'";
                blnOpen = DbConn.FillTable(strSql, false, ref newTable1);
                if (!blnOpen)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }

            }
            DataTable newTable2 = new DataTable();
            if (itemNplShiftAbs.CheckOT == "1")
            {
                strSql = @"SELECT RTRIM(OT_DESC)PAYCODE FROM PPARA_OT WHERE OTTYPE>8 AND PROFILECODE='" + SqlText(EPayrollSession.sProfileID) + "'";
                blnOpen = DbConn.FillTable(strSql, false, ref newTable2);
                if (!blnOpen)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }

            }
            #endregion

            #region ShiftHeader
            DataTable newTable3 = new DataTable();
            if (itemNplShiftAbs.CheckSHIFT == "1")
            {
                strSql = @"SELECT RTRIM(SHIFT_DESC)PAYCODE FROM PPARA_SF WHERE PROFILECODE='" + SqlText(EPayrollSession.sProfileID) + "'";
                blnOpen = DbConn.FillTable(strSql, false, ref newTable3);
                if (!blnOpen)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }
            }
            #endregion

            #region NPLHeader
            // NPL captions are a fixed list rather than read from the database, and only the
            // PAYCODE column is used when the header row is built.
            DataTable newTable4 = new DataTable();
            if (itemNplShiftAbs.CheckNPL == "1")
            {
                newTable4.Columns.Add("PAYCODE", typeof(string));
                newTable4.Columns.Add("TRANSTYPE", typeof(string));
                newTable4.Rows.Add("NPL Day-C", "NPL_DAY");
                newTable4.Rows.Add("NPL Day-L", "NPL_DAY");
                newTable4.Rows.Add("NPL Day-N", "NPL_DAY");
                newTable4.Rows.Add("NPL Day-O", "NPL_DAY");
                newTable4.Rows.Add("NPL Hr-C", "NPL_HOUR");
                newTable4.Rows.Add("NPL Hr-L", "NPL_HOUR");
                newTable4.Rows.Add("Absent-C", "ABSENT");
                newTable4.Rows.Add("Absent-L", "ABSENT");
                newTable4.Rows.Add("Absent-N", "ABSENT");
                newTable4.Rows.Add("Absent-O", "ABSENT");
            }
            #endregion

            #region RDHeader
            DataTable newTable5 = new DataTable();
            if (itemNplShiftAbs.CheckRestDay == "1")
            {
                // Rest-day captions: Indonesia uses a fixed list of eight, Malaysia filters
                // PPARA_RD by RD_TYPE below 9, and other countries filter it by RD_STATUS below 9.
                if (EPayrollSession.Country == "INDONESIA")
                {
                    newTable5.Columns.Add("PAYCODE", typeof(string));
                    newTable5.Rows.Add("RD 0.5D-C");
                    newTable5.Rows.Add("RD 0.5D-L");
                    newTable5.Rows.Add("RD 1.0D-C");
                    newTable5.Rows.Add("RD 1.0D-L");
                    newTable5.Rows.Add("RD 1.5D-C");
                    newTable5.Rows.Add("RD 1.5D-L");
                    newTable5.Rows.Add("RD 2.0D-C");
                    newTable5.Rows.Add("RD 2.0D-L");
                }
                else if (EPayrollSession.Country == "MALAYSIA")
                {
                    strSql = @"select RTRIM(RD_DESC)PAYCODE from PPARA_RD WHERE PROFILECODE='" + SqlText(EPayrollSession.sProfileID) + @"' AND RD_TYPE<9";
                    blnOpen = DbConn.FillTable(strSql, false, ref newTable5);
                    if (!blnOpen)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                }
                else
                {
                    strSql = @"select RTRIM(RD_DESC)PAYCODE from PPARA_RD WHERE PROFILECODE='" + SqlText(EPayrollSession.sProfileID) + @"' AND RD_STATUS<9";
                    blnOpen = DbConn.FillTable(strSql, false, ref newTable5);
                    if (!blnOpen)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                }
            }
            #endregion

            #region PHHeader
            DataTable newTable6 = new DataTable();
            // PH captions are loaded only for Singapore, as PPARA_RD rows with RD_STATUS above 8;
            // elsewhere this table stays empty and no PH row is built.
            if (itemNplShiftAbs.CheckRestDay == "1")
            {
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    strSql = @"select RTRIM(RD_DESC)PAYCODE from PPARA_RD WHERE PROFILECODE='" + SqlText(EPayrollSession.sProfileID) + @"' AND RD_STATUS>8";
                    blnOpen = DbConn.FillTable(strSql, false, ref newTable6);
                    if (!blnOpen)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                }
            }
            #endregion

            #region Combine

            // The grid has 13 string columns. Each non-empty caption list becomes one row, with
            // its captions from Column1 onward and a group label in Column13.
            DataTable sourceTable = new DataTable();
            sourceTable.Columns.Add("Column1", typeof(string));
            sourceTable.Columns.Add("Column2", typeof(string));
            sourceTable.Columns.Add("Column3", typeof(string));
            sourceTable.Columns.Add("Column4", typeof(string));
            sourceTable.Columns.Add("Column5", typeof(string));
            sourceTable.Columns.Add("Column6", typeof(string));
            sourceTable.Columns.Add("Column7", typeof(string));
            sourceTable.Columns.Add("Column8", typeof(string));
            sourceTable.Columns.Add("Column9", typeof(string));
            sourceTable.Columns.Add("Column10", typeof(string));
            sourceTable.Columns.Add("Column11", typeof(string));
            sourceTable.Columns.Add("Column12", typeof(string));
            sourceTable.Columns.Add("Column13", typeof(string));

            // iCount is the index of the row being filled and advances after each row is added.
            int iCount = 0;

            #region OThearderConsolidate
            if (newTable1.Rows.Count > 0)
            {
                int iTotalRowCount = newTable1.Rows.Count;
                sourceTable.Rows.Add();

                int iLoopCountSource1 = 0;
                int iLoopCountSource2 = 0;

                // iLoopCountSource2 always equals iLoopCountSource1 inside the inner loop, so on
                // the first column pass every caption is written to columns 0 to N-1 and the index
                // ends at N. Later passes only add one per column and write the label when the
                // index reaches 12. With 3 captions the index runs 3 to 15 and the label lands on
                // the tenth pass. Up to 12 captions leave room for the label; a 13th fills
                // Column13 and suppresses the label, and a 14th indexes past the last column and
                // throws.
                foreach (DataColumn dc in sourceTable.Columns)
                {
                    if (iLoopCountSource1 == iLoopCountSource2)
                    {
                        foreach (DataRow dr in newTable1.Rows)
                        {
                            iLoopCountSource2 = iTotalRowCount - (iTotalRowCount - iLoopCountSource1);
                            if (iLoopCountSource1 == iLoopCountSource2)
                                sourceTable.Rows[iCount][iLoopCountSource1] = dr[0].ToString().Trim();
                            iLoopCountSource1++;
                        }
                    }
                    if (iLoopCountSource1 == sourceTable.Columns.Count - 1)//TOTAL
                        sourceTable.Rows[iCount][sourceTable.Columns.Count - 1] = "OT Total";
                    iLoopCountSource1++;
                }
                iCount++;
            }
            // The second OT row, for OTTYPE above 8, is built the same way and is also labelled OT
            // Total.
            if (newTable2.Rows.Count > 0)
            {
                int iTotalRowCount = newTable2.Rows.Count;
                sourceTable.Rows.Add();

                int iLoopCountSource1 = 0;
                int iLoopCountSource2 = 0;

                foreach (DataColumn dc in sourceTable.Columns)
                {
                    if (iLoopCountSource1 == iLoopCountSource2)
                    {
                        foreach (DataRow dr in newTable2.Rows)
                        {
                            iLoopCountSource2 = iTotalRowCount - (iTotalRowCount - iLoopCountSource1);
                            if (iLoopCountSource1 == iLoopCountSource2)
                                sourceTable.Rows[iCount][iLoopCountSource1] = dr[0].ToString().Trim();
                            iLoopCountSource1++;
                        }
                    }
                    if (iLoopCountSource1 == sourceTable.Columns.Count - 1)//TOTAL
                        sourceTable.Rows[iCount][sourceTable.Columns.Count - 1] = "OT Total";
                    iLoopCountSource1++;
                }
                iCount++;
            }
            #endregion

            #region ShiftHeaderConsolidate
            // Same layout as the OT rows, labelled SHIFT Total.
            if (newTable3.Rows.Count > 0)
            {
                int iTotalRowCount = newTable3.Rows.Count;
                sourceTable.Rows.Add();

                int iLoopCountSource1 = 0;
                int iLoopCountSource2 = 0;

                foreach (DataColumn dc in sourceTable.Columns)
                {
                    if (iLoopCountSource1 == iLoopCountSource2)
                    {
                        foreach (DataRow dr in newTable3.Rows)
                        {
                            iLoopCountSource2 = iTotalRowCount - (iTotalRowCount - iLoopCountSource1);
                            if (iLoopCountSource1 == iLoopCountSource2)
                                sourceTable.Rows[iCount][iLoopCountSource1] = dr[0].ToString().Trim();
                            iLoopCountSource1++;
                        }
                    }
                    if (iLoopCountSource1 == sourceTable.Columns.Count - 1)//TOTAL
                        sourceTable.Rows[iCount][sourceTable.Columns.Count - 1] = "SHIFT Total";
                    iLoopCountSource1++;
                }
                iCount++;
            }
            #endregion

            #region NPLHeaderConsolidate
            // The ten fixed NPL captions stay within 12 slots, so NPL Total always lands in
            // Column13.
            if (newTable4.Rows.Count > 0)
            {
                int iTotalRowCount = newTable4.Rows.Count;
                sourceTable.Rows.Add();

                int iLoopCountSource1 = 0;
                int iLoopCountSource2 = 0;

                foreach (DataColumn dc in sourceTable.Columns)
                {
                    if (iLoopCountSource1 == iLoopCountSource2)
                    {
                        foreach (DataRow dr in newTable4.Rows)
                        {
                            iLoopCountSource2 = iTotalRowCount - (iTotalRowCount - iLoopCountSource1);
                            if (iLoopCountSource1 == iLoopCountSource2)
                                sourceTable.Rows[iCount][iLoopCountSource1] = dr[0].ToString().Trim();
                            iLoopCountSource1++;
                        }
                    }
                    if (iLoopCountSource1 == sourceTable.Columns.Count - 1)//TOTAL
                        sourceTable.Rows[iCount][sourceTable.Columns.Count - 1] = "NPL Total";
                    iLoopCountSource1++;
                }
                iCount++;
            }
            #endregion

            #region RDHeaderConsolidate
            // Indonesia's eight fixed captions always leave room for RD Total; lists read from
            // PPARA_RD follow the 12-caption limit traced above.
            if (newTable5.Rows.Count > 0)
            {
                int iTotalRowCount = newTable5.Rows.Count;
                sourceTable.Rows.Add();

                int iLoopCountSource1 = 0;
                int iLoopCountSource2 = 0;

                foreach (DataColumn dc in sourceTable.Columns)
                {
                    if (iLoopCountSource1 == iLoopCountSource2)
                    {
                        foreach (DataRow dr in newTable5.Rows)
                        {
                            iLoopCountSource2 = iTotalRowCount - (iTotalRowCount - iLoopCountSource1);
                            if (iLoopCountSource1 == iLoopCountSource2)
                                sourceTable.Rows[iCount][iLoopCountSource1] = dr[0].ToString().Trim();
                            iLoopCountSource1++;
                        }
                    }
                    if (iLoopCountSource1 == sourceTable.Columns.Count - 1)//TOTAL
                        sourceTable.Rows[iCount][sourceTable.Columns.Count - 1] = "RD Total";
                    iLoopCountSource1++;
                }
                iCount++;
            }
            #endregion

            #region PHHeaderConsolidate
            // Skipped for Indonesia; since newTable6 is filled only for Singapore, this row
            // appears only there.
            if (EPayrollSession.Country != "INDONESIA")
            {
                if (newTable6.Rows.Count > 0)
                {
                    int iTotalRowCount = newTable6.Rows.Count;
                    sourceTable.Rows.Add();

                    int iLoopCountSource1 = 0;
                    int iLoopCountSource2 = 0;

                    foreach (DataColumn dc in sourceTable.Columns)
                    {
                        if (iLoopCountSource1 == iLoopCountSource2)
                        {
                            foreach (DataRow dr in newTable6.Rows)
                            {
                                iLoopCountSource2 = iTotalRowCount - (iTotalRowCount - iLoopCountSource1);
                                if (iLoopCountSource1 == iLoopCountSource2)
                                    sourceTable.Rows[iCount][iLoopCountSource1] = dr[0].ToString().Trim();
                                iLoopCountSource1++;
                            }
                        }
                        if (iLoopCountSource1 == sourceTable.Columns.Count - 1)//TOTAL
                            sourceTable.Rows[iCount][sourceTable.Columns.Count - 1] = "PH Total";
                        iLoopCountSource1++;
                    }
                }
            }
            #endregion

            // Adding throws if dbDataSet already holds a table named sTableName. The table is
            // added even when no group was selected, and it then has columns but no rows.
            sourceTable.TableName = sTableName;
            DbConn.dbDataSet.Tables.Add(sourceTable);
            #endregion
            return blnOpen;
        }

        /// <summary>
        /// Hands the filtering to NPLShiftOTAbsentDetailReport, passing values and prebuilt SQL
        /// fragments as parameters. Unlike the other methods it throws on failure instead of
        /// returning false, so any value it returns is true.
        /// </summary>
        public bool OpenTransTable_Detail(ref DbConnect DbConn, bool bWithTrans, NplShiftAbsOtProfileItem itemNplShiftAbs, string sTableName)
        {
            string strSql = "";

            string strTransType = "";
            if (itemNplShiftAbs.CheckNPL == "1") strTransType += "'NPL_DAY','NPL_HOUR','ABSENT',";
            if (itemNplShiftAbs.CheckOT == "1") strTransType += "'OVERTIME',";
            if (itemNplShiftAbs.CheckRestDay == "1") strTransType += "'RESTDAY',";
            if (itemNplShiftAbs.CheckSHIFT == "1") strTransType += "'SHIFT',";
            strTransType = strTransType.TrimEnd(',');

            string SIsWageHide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string WQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            // Y and Q become the same wage-hiding conditions used by OpenTransTable, and N becomes
            // empty; the procedure receives the text through @HideWage.
            if (SIsWageHide == "Y")
                SIsWageHide = " and EMPLOYEE.EMP_NO='' ";
            else if (SIsWageHide == "Q")
                SIsWageHide = " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            else if (SIsWageHide == "N")
                SIsWageHide = "";

            Dictionary<string, object> parSql = new Dictionary<string, object>();
            parSql.Add("@EMPFrom", (object)itemNplShiftAbs.EmpNoFrom);
            parSql.Add("@EMPTo", (object)itemNplShiftAbs.EmpNoTo);
            parSql.Add("@Period", (object)itemNplShiftAbs.Period);
            // @TransType is the quoted list built above, or empty when no flag is set; @Cycle
            // wraps the cycle text in quotes, so A','B is sent as 'A','B'.
            parSql.Add("@TransType", (object)strTransType);
            parSql.Add("@Cycle", (object)("'" + itemNplShiftAbs.Cycle + "'"));
            parSql.Add("@Encrypt", (object)EPayrollSession.IsEncrypt);
            parSql.Add("@XQuery", (object)((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery);
            // @UQuery, @XQuery and @QueryParamTRX carry the same fragments that OpenTransTable
            // appends to its WHERE clause.
            parSql.Add("@UQuery", (object)ReportEngine.UQuery(new Dictionary<string, string>()
            {
                { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" },
                { "EMPLOYEE.DEPARTMENT_CODE", "EMPSERV.DEPARTMENT" },
                { "EMPLOYEE.CATEGORY_CODE", "EMPSERV.CATEGORY" },
                { "EMPLOYEE.COST_CENTRE_CODE", "EMPSERV.COST_CENTRE" }
            }));
            parSql.Add("@HideWage", (object)SIsWageHide);
            parSql.Add("@QueryParamTRX", (object)((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX);
            parSql.Add("@Country", (object)EPayrollSession.Country);
            parSql.Add("@GB1", (object)itemNplShiftAbs.Groupby1);
            parSql.Add("@GB2", (object)itemNplShiftAbs.Groupby2);
            parSql.Add("@Type", (object)itemNplShiftAbs.Type);
            parSql.Add("@profileID", (object)EPayrollSession.sProfileID);
            parSql.Add("@orderby", (object)"");
            bool result = DbConn.ExecuteStoredProcedure("NPLShiftOTAbsentDetailReport", sTableName, parSql);
            // The connection's error text is passed through ReportEngine.TrackErrMsg with the
            // procedure name before it is thrown.
            if (!result)
                throw new Exception(ReportEngine.TrackErrMsg(DbConn.ErrMsg, "NPLShiftOTAbsentDetailReport"));

            DataTable dtResult = DbConn.dbDataSet.Tables[sTableName];
            // An empty or missing result skips this step, so GB1Final and GB2Final exist only when
            // rows came back.
            if (dtResult != null && dtResult.Rows.Count > 0)
            {
                // GB1Final joins the procedure's GB1 and GB1DESC as code(description), so D01 and
                // Sales give D01(Sales). GB2Final is built the same way only when both group-by
                // fields are set, and the result must contain those source columns or the lookup
                // throws.
                if (!string.IsNullOrEmpty(itemNplShiftAbs.Groupby1))
                {
                    dtResult.Columns.Add("GB1Final");
                    if (!string.IsNullOrEmpty(itemNplShiftAbs.Groupby2))
                        dtResult.Columns.Add("GB2Final");
                    foreach (DataRow dr in dtResult.Rows)
                    {
                        dr["GB1Final"] = dr["GB1"]?.ToString() + "(" + dr["GB1DESC"]?.ToString() + ")";
                        if (!string.IsNullOrEmpty(itemNplShiftAbs.Groupby2))
                            dr["GB2Final"] = dr["GB2"]?.ToString() + "(" + dr["GB2DESC"]?.ToString() + ")";
                    }
                }
                // Removing and re-adding the same table object keeps its rows and moves it to the
                // end of the collection.
                dtResult.TableName = sTableName;
                DbConn.dbDataSet.Tables.Remove(sTableName);
                DbConn.dbDataSet.Tables.Add(dtResult);
            }
            return result;
        }
    }
}
