/*
 * Loads the report layout rows for a report writer report into named tables of the DbConnect's
 * DataSet, and maps main and detail rows onto ReportWriterProfileItem objects.
 * OpenReportDetailTable reads REPORTDTL first and falls back to REPORTDETAIL. When the report
 * prints remarks, it rebuilds the table so that each qualifying payroll amount column is followed
 * by an extra text column for its remarks. The other open methods each run one query, and the two
 * Get methods copy columns of rows already in the DataSet. The private helpers scan a detail table
 * to find the earliest period, the latest period and the list of cycles across its rows. All of
 * these methods share data through table names in DbConn.dbDataSet and report failure through
 * this.ErrMsg.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.DbUtil;
using System.Web;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// Fills the DataSet table named sDataTable with the live detail rows of the report,
        /// ordered by FieldId, and returns the result of the last OpenTable call.
        /// </summary>
        public bool OpenReportDetailTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable)
        {
            string sSQLReport =
@"select * from REPORTDTL where REPORTID=" + itemReportWriter.ReportId.ToString() + " and DELFLAG='0' order by FIELDID";
            string sSQLReportLegacy =
@"select * from REPORTDETAIL where REPORTID=" + itemReportWriter.ReportId.ToString() + " and DELFLAG='0' order by FIELDID";

            // ErrMsg is taken only from this first read; the fallback read below does not update
            // it.
            bool Result = DbConn.OpenTable(sSQLReport, bWithTrans, sDataTable);
            if (!Result) this.ErrMsg = DbConn.ErrMsg;
            // The REPORTDETAIL table is read only when REPORTDTL returns no rows for this report.
            // Both reads use the same table name, so the fallback result is what later steps and
            // callers see.
            if (DbConn.dbDataSet.Tables[sDataTable].Rows.Count == 0)
            {
                Result = DbConn.OpenTable(sSQLReportLegacy, bWithTrans, sDataTable);
            }
            // Remark expansion runs only when PrintRemark is exactly the string "1".
            if (itemReportWriter.PrintRemark == "1")
            {
                //LOAD PAYCODE FROM REPORT_CODE_M AND ADD TO REPORT DETAIL TABLE FOR DISPLAY REMARKS
                DataTable dtPaycode = GetReportCode_M_By_CodeType_PayCode_FieldType(DbConn);
                DataTable dtAllow = AllowCodeTable(DbConn);
                DataTable dt = new DataTable();
                // Clone copies the columns but no rows, so the new table starts empty and rows are
                // added back in source order.
                dt = DbConn.dbDataSet.Tables[sDataTable].Clone(); //COPY SCHEMA
                foreach (DataRow KFrom in DbConn.dbDataSet.Tables[sDataTable].Rows)
                {
                    //ORIGINAL FIELD
                    DataRow dtrORI = dt.NewRow();
                    // Each named column must exist in the source schema, or the indexer throws.
                    // The copy keeps every original row, and any remark row is placed directly
                    // after its source row.
                    dtrORI["ReportId"] = KFrom["ReportId"];
                    dtrORI["FieldId"] = KFrom["FieldId"];
                    dtrORI["UserId"] = KFrom["UserId"];
                    dtrORI["TableName"] = KFrom["TableName"];
                    dtrORI["LeftFlag"] = KFrom["LeftFlag"];
                    dtrORI["ColumnName"] = KFrom["ColumnName"];
                    dtrORI["ColumnDescr"] = KFrom["ColumnDescr"];
                    dtrORI["Header"] = KFrom["Header"];
                    dtrORI["OperateFlag"] = KFrom["OperateFlag"];
                    dtrORI["FieldType"] = KFrom["FieldType"];
                    dtrORI["FieldValue"] = KFrom["FieldValue"];
                    dtrORI["RightFlag"] = KFrom["RightFlag"];
                    dtrORI["CodeFlag"] = KFrom["CodeFlag"];
                    dtrORI["RelType"] = KFrom["RelType"];
                    dtrORI["Width"] = KFrom["Width"];
                    dtrORI["Cycle"] = KFrom["Cycle"];
                    dtrORI["PeriodFrom"] = KFrom["PeriodFrom"];
                    dtrORI["PeriodTo"] = KFrom["PeriodTo"];
                    dtrORI["ColumnMFlag"] = KFrom["ColumnMFlag"];
                    dtrORI["DelFlag"] = KFrom["DelFlag"];
                    dtrORI["ID"] = KFrom["ID"];
                    dtrORI["USERSQL"] = KFrom["USERSQL"];
                    dtrORI["CodeType"] = KFrom["CodeType"];
                    dtrORI["ALLOWAMT_TYPE"] = KFrom["ALLOWAMT_TYPE"];
                    dtrORI["DateFrom"] = KFrom["DateFrom"];
                    dtrORI["DateTo"] = KFrom["DateTo"];

                    dt.Rows.Add(dtrORI);

                    //SET ADDITION FIELD FOR REMARKS
                    if (KFrom["TABLENAME"].ToString().Trim() == "P_HTRX" && KFrom["FIELDTYPE"].ToString().Trim() == "FLOAT" && KFrom["ALLOWAMT_TYPE"].ToString().Trim() == "PAYROLL")
                    {
                        // Decodes the HTML apostrophe, removes non-breaking space and "amp;" text,
                        // doubles single quotes, and strips brackets. For example, "[BASIC]"
                        // becomes "BASIC".
                        string sCheckColumnName = KFrom["ColumnName"].ToString().Trim().Replace("&#39;", "'").Replace("&nbsp;", "").Replace("'", "''").Replace("amp;", "").Replace("[", "").Replace("]", "");
                        bool isPeriod = KFrom["ColumnName"].ToString().Trim().Contains("[") ? true : false;
                        // Both branches of the ColumnMFlag test give the same result. Brackets are
                        // put back only when the stored name contained "[", so "[BASIC]" is
                        // checked as "[BASIC]" and "OT" stays "OT".
                        sCheckColumnName = (KFrom["ColumnMFlag"].ToString().Trim() != "0") ? ((isPeriod) ? "[" + sCheckColumnName + "]" : sCheckColumnName) : ((isPeriod) ? "[" + sCheckColumnName + "]" : sCheckColumnName);

                        // The column name is mapped to a pay code through the REPORT_CODE_M rows,
                        // and a remark row is added only if that code appears as an ALLOW_CODE in
                        // the allowance table.
                        if (dtAllow.Select("ALLOW_CODE='" + RetrieveReportCodePaycode(dtPaycode, sCheckColumnName) + "'").Count() > 0)
                        {
                            DataRow dtr = dt.NewRow();
                            dtr["ReportId"] = KFrom["ReportId"];
                            // The remark row gets FieldId 0 because it is built here and is not a
                            // stored detail row.
                            dtr["FieldId"] = 0;
                            dtr["UserId"] = KFrom["UserId"];
                            dtr["TableName"] = KFrom["TableName"];
                            // Brackets are removed and then added again around the new name. For
                            // example, "[BASIC]" gives "[BASIC_REMARKS]" as both ColumnName and
                            // Header.
                            dtr["ColumnName"] = "[" + KFrom["ColumnName"].ToString().Replace("[", "").Replace("]", "").Trim() + "_REMARKS]";
                            dtr["ColumnDescr"] = KFrom["ColumnDescr"].ToString().Trim() + "_REMARKS";
                            dtr["Header"] = "[" + KFrom["ColumnName"].ToString().Replace("[", "").Replace("]", "").Trim() + "_REMARKS]";
                            dtr["FieldType"] = "NVARCHAR";
                            dtr["CodeFlag"] = "0";

                            dtr["Width"] = "50";
                            dtr["Cycle"] = KFrom["Cycle"];
                            dtr["PeriodFrom"] = KFrom["PeriodFrom"];
                            dtr["PeriodTo"] = KFrom["PeriodTo"];
                            dtr["ColumnMFlag"] = "0";
                            dtr["DelFlag"] = "0";
                            dtr["USERSQL"] = "";
                            dtr["ALLOWAMT_TYPE"] = "";

                            dt.Rows.Add(dtr);
                        }
                    }
                }

                // A DataSet cannot hold two tables with the same name, so the original table is
                // renamed to sDataTable + "Ori" before the expanded table takes the original name.
                DbConn.dbDataSet.Tables[sDataTable].TableName = sDataTable + "Ori";
                dt.TableName = sDataTable; //SET THE NEW TABLE BACK TO ORIGINAL
                DbConn.dbDataSet.Tables.Add(dt);
            }

            return Result;
        }
        /// <summary>
        /// Reads only from REPORTDETAIL, with the same DELFLAG='0' filter and FieldId order as the
        /// fallback query above, and has no REPORTDTL attempt and no remark expansion.
        /// </summary>
        public bool OpenReportDtlTempTableByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable)
        {
            string sSQLReport = "SELECT * FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " and DELFLAG='0' order by FIELDID";

            bool Result = DbConn.OpenTable(sSQLReport, bWithTrans, sDataTable);
            if (!Result) this.ErrMsg = DbConn.ErrMsg;

            return Result;
        }

        /// <summary>
        /// Unlike OpenReportDetailTable, this query has no DELFLAG filter and no ordering, so rows
        /// marked deleted are included and the row order depends on the database.
        /// </summary>
        public bool OpenReportDetailTableByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable)
        {
            string sSQLReport =
               "SELECT * FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + "";
            bool Result = DbConn.OpenTable(sSQLReport, bWithTrans, sDataTable);
            if (!Result) this.ErrMsg = DbConn.ErrMsg;

            return Result;
        }

        /// <summary>
        /// Returns null when GetReportMainProfileByFilter returns null. Otherwise it fills the
        /// returned item from the first row of the "ReportMainDesc" table.
        /// </summary>
        public ReportWriterProfileItem GetReportMainInfo(int reportId, ref DbConnect dbConn)
        {
            ReportWriterProfileItem reportMain = new ReportWriterProfileItem();
            reportMain.ReportId = reportId;
            reportMain = GetReportMainProfileByFilter(ref dbConn, false, reportMain);
            if (reportMain == null) return null;

            // The table is looked up by the fixed name "ReportMainDesc" and must already be in
            // dbConn's DataSet with at least one row. Otherwise Rows[0] throws.
            DataTable dtReportMain = dbConn.dbDataSet.Tables["ReportMainDesc"];
            DataRow drReportMain = dtReportMain.Rows[0];
            reportMain.UserId = drReportMain["UserId"].ToString().Trim();
            reportMain.ReportName = drReportMain["ReportName"].ToString().Trim();
            reportMain.ReportDescr = drReportMain["ReportDescr"].ToString().Trim();
            reportMain.ReportType = drReportMain["ReportType"].ToString().Trim();
            // This is a direct cast, so a DBNull or any non-int value in IsShared throws. The
            // F-period and cycle fields below are instead set to null when the column is DBNull.
            reportMain.IsShared = (int)drReportMain["IsShared"];
            reportMain.Selection = drReportMain["Selection"].ToString().Trim();
            reportMain.FPeriodFrom = (drReportMain["FPERIODFROM"] is System.DBNull) ? null : drReportMain["FPERIODFROM"].ToString().Trim();
            reportMain.FPeriodTo = (drReportMain["FPERIODTO"] is System.DBNull) ? null : drReportMain["FPERIODTO"].ToString().Trim();
            reportMain.FCycle = (drReportMain["FCYCLE"] is System.DBNull) ? null : drReportMain["FCYCLE"].ToString().Trim();

            return reportMain;
        }

        /// <summary>
        /// Copies one detail row into the caller's item. CodeFlag, Cycle and the period fields
        /// become null when DBNull, and the other text fields are trimmed strings.
        /// </summary>
        public void GetReportDetailInfo(int reportId, DataRow drReportDetail, ref ReportWriterProfileItem itemReportWriter)
        {
            itemReportWriter.ReportId = reportId;
            itemReportWriter.FieldId = (int)drReportDetail["FieldId"];
            itemReportWriter.UserId = drReportDetail["UserId"].ToString().Trim();
            itemReportWriter.TableName = drReportDetail["TableName"].ToString().Trim();
            itemReportWriter.ColumnName = drReportDetail["ColumnName"].ToString().Trim();
            itemReportWriter.ColumnMFlag = drReportDetail["ColumnMFlag"].ToString().Trim();
            itemReportWriter.ColumnDescr = drReportDetail["ColumnDescr"].ToString().Trim();
            itemReportWriter.Header = drReportDetail["Header"].ToString().Trim();
            itemReportWriter.OperateFlag = drReportDetail["OperateFlag"].ToString().Trim();
            itemReportWriter.FieldType = drReportDetail["FieldType"].ToString().Trim();
            itemReportWriter.FieldValue = drReportDetail["FieldValue"].ToString().Trim();
            itemReportWriter.CodeFlag = (drReportDetail["CodeFlag"] is System.DBNull) ? null : drReportDetail["CodeFlag"].ToString().Trim();
            itemReportWriter.Cycle = (drReportDetail["Cycle"] is System.DBNull) ? null : drReportDetail["Cycle"].ToString().Trim();
            itemReportWriter.PeriodFrom = (drReportDetail["PeriodFrom"] is System.DBNull) ? null : drReportDetail["PeriodFrom"].ToString().Trim();
            itemReportWriter.PeriodTo = (drReportDetail["PeriodTo"] is System.DBNull) ? null : drReportDetail["PeriodTo"].ToString().Trim();
            // A missing width defaults to 10. Otherwise the value is converted to float, so
            // non-numeric text throws.
            itemReportWriter.Width = (drReportDetail["Width"] is System.DBNull) ? 10 : System.Convert.ToSingle(drReportDetail["Width"]);
            itemReportWriter.DelFlag = drReportDetail["DelFlag"].ToString().Trim();
        }

        /// Checks whether the columns contain the given column name
        private bool PaycodeCheck(DataTable dt, string sColumnName)
        {
            // The test is case-insensitive and ignores surrounding spaces, so "basic " matches a
            // column named "BASIC". A null table gives false, because the loop condition checks dt
            // before reading Columns.
            bool blnCheck = false;
            for (int i=0; dt != null && i < dt.Columns.Count; i++)
            {
                if ( !string.IsNullOrEmpty(dt.Columns[i].ToString()) && dt.Columns[i].ToString().Trim().ToUpper() == sColumnName.Trim().ToUpper())
                {
                    blnCheck = true;
                    break;
                }
            }

            return blnCheck;
        }

        private string PeriodStart(DataTable dt, string sDefaultPeriod)
        {
            string sPeriod = string.Empty;
            string sPeriodFrom = "999999";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["PeriodFrom"] != null && !string.IsNullOrEmpty(dt.Rows[i]["PeriodFrom"].ToString()) && dt.Rows[i]["PeriodFrom"].ToString().Length == 6 && Convert.ToDouble(dt.Rows[i]["PeriodFrom"].ToString())<= Convert.ToDouble(sPeriodFrom))
                    sPeriodFrom = dt.Rows[i]["PeriodFrom"].ToString();
            }
            if (string.IsNullOrEmpty(sPeriodFrom))
                sPeriod = sDefaultPeriod;
            else if (Convert.ToDouble(sPeriodFrom) > Convert.ToDouble(sDefaultPeriod))
                sPeriod = sDefaultPeriod;
            else
                sPeriod = sPeriodFrom;

            return sPeriod;
        }

        private string PeriodEnd(DataTable dt, string sDefaultPeriod)
        {
            string sPeriod = string.Empty;
            // This mirrors PeriodStart. The search starts at "100000", keeps the largest valid
            // six-character PeriodTo, and returns the later of that value and the default. For
            // example, rows "202401" and "202405" with default "202403" give "202405".
            string sPeriodTo = "100000";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["PeriodTo"] != null && !string.IsNullOrEmpty(dt.Rows[i]["PeriodTo"].ToString()) && dt.Rows[i]["PeriodTo"].ToString().Length == 6 && Convert.ToDouble(dt.Rows[i]["PeriodTo"].ToString()) >= Convert.ToDouble(sPeriodTo))
                    sPeriodTo = dt.Rows[i]["PeriodTo"].ToString();
            }
            if (string.IsNullOrEmpty(sPeriodTo))
                sPeriod = sDefaultPeriod;
            else if (Convert.ToDouble(sPeriodTo) < Convert.ToDouble(sDefaultPeriod))
                sPeriod = sDefaultPeriod;
            else
                sPeriod = sPeriodTo;

            return sPeriod;
        }

        private string GetCycleIn(DataTable dt, string sDefaultCycleIn)
        {
            // The result starts as the default and grows with entries joined by the separator
            // "','".
            string sCycle = sDefaultCycleIn;
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["Cycle"] != null && !string.IsNullOrEmpty(dr["Cycle"].ToString()))
                {
                    // Cycle is a comma-separated list. The whole string is trimmed, but each entry
                    // is not, so " B" and "B" count as different entries.
                    string[] split = dr["Cycle"].ToString().Trim().Split(new char[] { ',' });
                    if (split != null && split.Length > 0)
                    {
                        foreach (string sED in split)
                        {
                            // A cycle is skipped when it is empty or already appears as an entry
                            // in the accumulated list.
                            if (sED != "" && !sCycle.Split(new string[] { "','" }, StringSplitOptions.None).Contains(sED))
                                sCycle += "','" + sED;
                        }
                    }
                }
            }

            // For example, default "A" and rows "A,B" and "B,C" give "A','B','C". With an empty
            // default the first added entry is preceded by the separator, as in "','A".
            return sCycle;
        }
    }
}
