/*
 * Builds the payroll data that pivot reports read: it copies payroll history rows for a period
 * range and set of cycles into a per-user temp table, runs a pivot stored procedure into a named
 * table of the connection's DataSet, and can split amount rows across cost centres by percentage.
 * Results pass to callers through DbConn.dbDataSet, and the methods that publish a table first
 * remove any table of the same name so it can be found by name afterwards. PreparePayrollData
 * chooses between one INSERT...SELECT batch and a read-then-bulk-copy path, and both first clear
 * the user's earlier temp rows. Paycode returns a SQL column expression that renames pay codes
 * depending on EPayrollSession.Country. Failures come back as false, with ErrMsg set from the
 * connection in some paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Class;
using System.Data.SqlClient;
using System.Data.Common;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    public partial class PivotTablesAdapter
    {
        /// <summary>
        /// Returns SQL text to use in place of the PAYCODE column, not a code value. Under
        /// INDONESIA the listed codes become a REPLACE over PAYCODE, and any other input is
        /// returned unchanged because that switch has no default. Under any other country only
        /// "Employee CPF" and "Employer CPF" give a REPLACE, and everything else gives plain
        /// "PAYCODE". Example: "FWL" gives "REPLACE(PAYCODE,'FWL','Function')" under INDONESIA and
        /// "PAYCODE" elsewhere.
        /// </summary>
        public string Paycode(string PayCode)
        {
           if (EPayrollSession.Country == "INDONESIA")
            {
                switch (PayCode)
                {
                    case "CPF_WAGE":
                        PayCode = "REPLACE(PAYCODE,'CPF_WAGE','Taxable Income')";
                        break;
                    case "SDF":
                        PayCode = "REPLACE(PAYCODE,'SDF','Jaminan Kesihatan JST')";
                        break;
                    case "FWL":
                        PayCode = "REPLACE(PAYCODE,'FWL','Function')";
                        break;
                    case "CPFEMP":
                        PayCode = "REPLACE(PAYCODE,'CPFEMP','JSTEE')";
                        break;
                    case "Employee CPF":
                        PayCode = "REPLACE(PAYCODE,'CPFEMP','Employee JHT')";
                        break;
                    case "CPFEMPER":
                        PayCode = "REPLACE(PAYCODE,'CPFEMPER','JSTER')";
                        break;
                    case "Employer CPF":
                        PayCode = "REPLACE(PAYCODE,'CPFEMP','Employer JHT')";
                        break;
                }
            }
            else
            {
                switch (PayCode)
                {
                    case "Employee CPF":
                        PayCode = "REPLACE(PAYCODE,'CPFEMP','Employee CPF')";
                        break;
                    case "Employer CPF":
                        PayCode = "REPLACE(PAYCODE,'CPFEMP','Employer CPF')";
                        break;
                    default:
                        PayCode = "PAYCODE";
                        break;
                }
            }
            return PayCode;
        }
        /// <summary>
        /// Writes each row of dt once for every nonzero cost-centre share that matches the row's
        /// employee and period, into a table with dt's columns published as sTableName. Rows with
        /// no cost centre are left out and logged to GLErrorLog. EPayrollSession.XQuery is appended
        /// as raw SQL inside the WHERE clause, so it must be valid text at that point.
        /// </summary>
        public bool splitCostCenter(ref DbConnect DbConn, bool p1, PayhisProfileItem itemPayhistory, string sTableName, DataTable dt)
        {
            bool boolRet;
            DataTable dtCostCenter = new DataTable();
            // Clone copies only the schema, so output rows carry the same columns as dt.
            dtCostCenter = dt.Clone();
            string sqlStr = "SELECT \r\n" +
                        " EMPCODE,D_PERCENT,D_PERCENT/100 AS RATIO,PERIOD,RTRIM(COST_CENTRE) AS COST_CENTRE,(SELECT TOP 1 RTRIM([DESC]) FROM CODE WHERE CATEGORY='CST' AND CODE=COSTCTR.COST_CENTRE) COST_CENTRE_DESC, DEPARTMENT FROM COSTCTR,EMPLOYEE WHERE \r\n" +
                        " D_PERCENT <> 0  AND\r\n" +
                        " COSTCTR.EMPCODE=EMPLOYEE.EMP_NO AND\r\n" +
                        " PERIOD BETWEEN @PERIODFROM AND @PERIODTO\r\n " +
                        EPayrollSession.XQuery + "\r\n " +
                        "ORDER BY COSTCTR.EMPCODE,PERIOD,COSTCTR.COST_CENTRE,D_PERCENT DESC";

            Dictionary<string, Object> paramRatio = new Dictionary<string, Object>();
            paramRatio.Add("PERIODFROM", itemPayhistory.PeriodFrom);
            paramRatio.Add("PERIODTO", itemPayhistory.PeriodTo);
            DataTable dtRatio = new DataTable();
            boolRet = DbConn.FillTable(sqlStr, true, ref dtRatio, paramRatio);
            if (!boolRet) return (false);
            // Replaces any TableRatio left by an earlier call.
            if (DbConn.dbDataSet.Tables.Contains("TableRatio")) DbConn.dbDataSet.Tables.Remove("TableRatio");
            dtRatio.TableName = "TableRatio";
            DbConn.dbDataSet.Tables.Add(dtRatio);
            DataTable dtErrorLog = new DataTable();

            // The batch empties GLErrorLog and reads it back, so errors from earlier runs are
            // cleared and dtErrorLog starts empty with the table's schema.
            sqlStr = @"DELETE FROM GLErrorLog
                                   SELECT * FROM GLErrorLog";
            boolRet = DbConn.FillTable(sqlStr, true, ref dtErrorLog);
            if (!boolRet) return (false);

            foreach (DataRow dr in dt.Rows)
            {
                // The original amount is kept because AMOUNT is overwritten with each share and
                // reset before each cost centre.
                object dPercent = dr["AMOUNT"];
                int j = 1;
                decimal sum;
                sum = 0;
                // Takes the employee code from dt's first column, so that column must hold the
                // employee number.
                DataRow[] dr2 = dtRatio.Select("EMPCODE ='" + dr[0].ToString().Trim() + "'").Where(r => r["PERIOD"].ToString().Trim() == dr["PERIOD"].ToString().Trim()).ToArray();

                if (dr2.Length == 0)
                {
                    // Skips logging when a logged message already contains this employee code,
                    // giving one message per employee even across several periods.
                    DataRow[] dr3 = dtErrorLog.Select("ErrorDescription LIKE'%" + dr[0].ToString().Trim() + "%'");
                    if (dr3.Length == 0)
                    {
                            Dictionary<string, Object> paramLog = new Dictionary<string, Object>();
                            paramLog.Add("EMPCODE", dr[0].ToString());
                            // Takes the period from dt's fifth column for the message text.
                            paramLog.Add("PERIOD", dr[4].ToString());
                            sqlStr = @"INSERT INTO GLErrorLog (ErrorDescription)
                                    SELECT 'Cost Centre is not assigned for Employee: '+RTRIM(@EMPCODE)+' And Period:'+@PERIOD
                                    SELECT * FROM GLErrorLog order by ErrorDescription";
                            // The batch reads the whole log back after inserting, which refreshes
                            // dtErrorLog so the duplicate check sees the new message.
                            boolRet = DbConn.FillTable(sqlStr, true, ref dtErrorLog, paramLog);
                            if (!boolRet) return (false);
                    } 
                }
                else
                {

                    foreach (DataRow dr1 in dr2)
                    {
                        // Zero shares produce no row and do not advance the share counter j.
                        if (Convert.ToDecimal(dr1["RATIO"]) == 0)
                        {
                            continue;
                        }
                        dr["AMOUNT"] = dPercent;
                        // Repeats the selection filter using the EMP_NO column.
                        if (dr["EMP_NO"].ToString().Trim() == dr1["EMPCODE"].ToString().Trim() && (dr["PERIOD"].ToString().Trim() == dr1["PERIOD"].ToString().Trim()))
                        {
                            decimal dRatio;

                            decimal.TryParse(dr1["D_PERCENT"].ToString().Trim(), out dRatio);


                            // A 100% share copies the row once with the full amount and stops.
                            if (Convert.ToDecimal(dr1["RATIO"]) == 1)
                            {
                                dr["COST_CENTRE"] = dr1["COST_CENTRE"];
                                dr["COST_CENTRE_DESC"] = dr1["COST_CENTRE_DESC"];
                                // D_PERCENT and AMOUNT receive formatted text such as "50.00%" and
                                // "3.33", so dt's columns must accept strings.
                                dr["D_PERCENT"] = dRatio.ToString("n2") + "%";
                                dtCostCenter.Rows.Add(dr.ItemArray);
                                break;
                            }
                            else if (dr2.Length != j)
                            {
                                dtCostCenter.NewRow();
                                // Every share except the last gets AMOUNT times RATIO, rounded to
                                // two places, and the rounded value is added to sum.
                                decimal temp = Convert.ToDecimal(dr["AMOUNT"]) * (Convert.ToDecimal(dr1["RATIO"]));
                                dr["AMOUNT"] = temp.ToString("n2");
                                dr["COST_CENTRE"] = dr1["COST_CENTRE"];
                                dr["COST_CENTRE_DESC"] = dr1["COST_CENTRE_DESC"];
                                dr["D_PERCENT"] = dRatio.ToString("n2") + "%";
                                sum = sum + Convert.ToDecimal(temp.ToString("n2"));
                            }
                            else if (dr2.Length == j)
                            {
                                dtCostCenter.NewRow();

                                // The last share takes the remainder, so the shares add up exactly
                                // to the original amount. Example: 10.00 split 33.33/33.33/33.34
                                // gives 3.33 and 3.33 (sum 6.66), then 10.00 - 6.66 = 3.34.
                                decimal temp = Convert.ToDecimal(dPercent) - sum;
                                dr["AMOUNT"] = temp.ToString("n2");
                                dr["COST_CENTRE"] = dr1["COST_CENTRE"];
                                dr["COST_CENTRE_DESC"] = dr1["COST_CENTRE_DESC"];
                                dr["D_PERCENT"] = dRatio.ToString("n2") + "%";
                            }
                            // ItemArray copies the current values, so later writes to dr for the
                            // next share do not change rows already added.
                            dtCostCenter.Rows.Add(dr.ItemArray);
                            j = j + 1;
                        }

                    }
                }
            }
            
            // Publishes the error log under GLERRORLOG, replacing any earlier copy.
            if (DbConn.dbDataSet.Tables.Contains("GLERRORLOG")) DbConn.dbDataSet.Tables.Remove("GLERRORLOG");
            DbConn.dbDataSet.Tables.Add(dtErrorLog);
            dtErrorLog.TableName = "GLERRORLOG";
            dtCostCenter.TableName = sTableName;

            if (DbConn.dbDataSet.Tables.Contains(sTableName)) DbConn.dbDataSet.Tables.Remove(sTableName);
            DbConn.dbDataSet.Tables.Add(dtCostCenter);

            // Still true here, since every failure returned earlier.
            return (boolRet);

        }

        /// <summary>
        /// Both paths delete this user's rows from P_HTRX_TEMP and then copy the P_HTRX rows in the
        /// period range and cycles, tagged with userId.
        /// </summary>
        public bool PreparePayrollData(ref DbConnect DbConn, string periodF, string periodT, string cycle, string userId, bool IsNewMethodeTempTable)
        {
            bool boolRet = true;
            if(IsNewMethodeTempTable) boolRet = PreparePayrollDataNew(ref DbConn,  periodF, periodT, cycle, userId);
            else
            {
                string sqlStr = "DELETE FROM P_HTRX_TEMP WHERE USERID = @USERID ";
                Dictionary<string, Object> param = new Dictionary<string, Object>();
                param.Add("USERID", userId);
                param.Add("PERIODF", periodF);
                param.Add("PERIODT", periodT);
                // SELECT * plus USERID needs P_HTRX_TEMP to have P_HTRX's columns in the same
                // order, followed by USERID.
                sqlStr += " \r\n INSERT INTO P_HTRX_TEMP SELECT *, @USERID AS USERID FROM P_HTRX WHERE PERIOD BETWEEN @PERIODF AND @PERIODT AND CYCLE IN (" + CycleInClause(cycle, param) + ") ";
                DbConn.Timeout = 0;
                boolRet = DbConn.ExecuteNonQuery(sqlStr, false, param);
            }
            if (!boolRet) ErrMsg = DbConn.ErrMsg;
            return (boolRet);
        }

        /// <summary>
        /// Reads the matching P_HTRX rows into memory and reshapes them to P_HTRX_TEMP's schema. It
        /// then bulk-inserts them in batches of 10,000 on DbConn's connection and transaction,
        /// which must be SqlClient objects for the casts to succeed.
        /// </summary>
        public bool PreparePayrollDataNew(ref DbConnect DbConn, string periodF, string periodT, string cycle, string userId)
        {
            bool boolRet = true;
            string sqlStr = "DELETE FROM P_HTRX_TEMP WHERE USERID = @USERID ";
            Dictionary<string, Object> param = new Dictionary<string, Object>();
            param.Add("USERID", userId);
            param.Add("PERIODF", periodF);
            param.Add("PERIODT", periodT);
            boolRet = DbConn.ExecuteNonQuery(sqlStr, true, param);
            if (!boolRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return boolRet;
            }

            sqlStr = " \r\n"+
                     "SELECT *, @USERID AS USERID FROM P_HTRX WHERE PERIOD BETWEEN @PERIODF AND @PERIODT AND CYCLE IN (" + CycleInClause(cycle, param) + ") ";
            DataTable newDt = new DataTable();
            boolRet = DbConn.FillTable(sqlStr, true, ref newDt,param);

            DataTable dtPtrx = new DataTable();
            // WHERE 1=0 returns no rows, only the target table's column layout.
            sqlStr = "SELECT * FROM P_HTRX_TEMP WHERE 1=0";
            boolRet = DbConn.FillTable(sqlStr, true, ref dtPtrx);

            if (newDt != null && newDt.Rows.Count > 0)
            {
                int i = 0;
                // loopCtr holds each batch size. Example: 25,000 rows gives remainder 2 and
                // reminder 5,000, so loopCtr is [10000, 10000, 5000], while 20,000 rows gives
                // [10000, 10000].
                int remain = 10000;
                int remainder = newDt.Rows.Count / remain;
                int reminder = newDt.Rows.Count % remain;
                int length = remainder;
                int equal = reminder == 0 ? 0 : 1;
                int[] loopCtr = new int[length + equal];
                for (int j = 0; j < loopCtr.Length; j++)
                {
                    if (loopCtr.Length - 1 == j) loopCtr[j] = reminder;
                    else loopCtr[j] = remain;
                }

                int ctrLoop = 0;
                foreach (DataRow dr in newDt.Rows)
                {
                    i++;
                    DataRow newRow = dtPtrx.NewRow();
                    // Columns are copied by name, so every P_HTRX_TEMP column except AUTOID must
                    // exist in the query result or the indexer throws.
                    foreach (DataColumn dc in dtPtrx.Columns)
                    {
                        if (dc.ColumnName == "AUTOID") continue;
                        newRow[dc.ColumnName] = dr[dc.ColumnName];
                    }
                    dtPtrx.Rows.Add(newRow);
                    // Writes the buffer once it reaches the current batch size. Mappings are by
                    // column name, constraints are checked, and triggers fire.
                    if (i == loopCtr[ctrLoop])
                    {
                        SqlBulkCopy SQLBC = new SqlBulkCopy((System.Data.SqlClient.SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (System.Data.SqlClient.SqlTransaction)DbConn.dbTrans);
                        SQLBC.DestinationTableName = "P_HTRX_TEMP";
                        foreach (var item in dtPtrx.Columns)
                            SQLBC.ColumnMappings.Add(item.ToString(), item.ToString());

                        SQLBC.WriteToServer(dtPtrx);
                        SQLBC.Close();
                        // Emptying the buffer and resetting i starts counting the next batch from
                        // zero.
                        dtPtrx.Rows.Clear();
                        i = 0;
                        ctrLoop++;
                    }
                }

                // Writes any rows still buffered after the loop.
                if (i > 0 && (dtPtrx.Rows != null && dtPtrx.Rows.Count > 0))
                {
                    SqlBulkCopy SQLBC = new SqlBulkCopy((System.Data.SqlClient.SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (System.Data.SqlClient.SqlTransaction)DbConn.dbTrans);
                    SQLBC.DestinationTableName = "P_HTRX_TEMP";
                    foreach (var item in dtPtrx.Columns)
                        SQLBC.ColumnMappings.Add(item.ToString(), item.ToString());

                    SQLBC.WriteToServer(dtPtrx);
                    SQLBC.Close();
                    dtPtrx.Rows.Clear();
                    i = 0;
                    ctrLoop++;
                }

            }

            if (!boolRet) ErrMsg = DbConn.ErrMsg;
            return (boolRet);
        }

        /// <summary>
        /// Runs SP_PIVOT_REPORT_NEW into sTableName with period, cycle, currency and session
        /// settings as parameters. For SINGAPORE it renames rest-day pay codes, then drops subtotal
        /// rows and re-adds the table under the same name. Keys carry DbConn.ParamSyntax except
        /// USERID, and XQuery and UQuery are passed as values rather than spliced into SQL.
        /// </summary>
        public bool OpenTemplateTable_New(ref DbConnect DbConn, bool p1, PayhisProfileItem itemPayhistory, string sTableName, string PrefitDecimal)
        {
            bool Gok = true;

            Dictionary<string, Object> param = new Dictionary<string, Object>();

            param = new Dictionary<string, Object> {
                {DbConn.ParamSyntax + "PeriodFrom",       itemPayhistory.PeriodFrom},
                {DbConn.ParamSyntax + "PeriodTo",         itemPayhistory.PeriodTo},
                {DbConn.ParamSyntax + "CYCLE",            itemPayhistory.Cycle},
                {DbConn.ParamSyntax + "XQuery",           EPayrollSession.XQuery},
                {DbConn.ParamSyntax + "UQuery",           EMSGlobal.UserQuery()},
                {DbConn.ParamSyntax + "IsEncrypt",        EPayrollSession.IsEncrypt},
                {DbConn.ParamSyntax + "HideWage",         ReportEngine.HideWage()},
                {DbConn.ParamSyntax + "Country",          EPayrollSession.Country},
                {DbConn.ParamSyntax + "PrefitDecimal",    PrefitDecimal},
                {DbConn.ParamSyntax + "MultiCurrency",    itemPayhistory.MultiCurrency},
                {DbConn.ParamSyntax + "CustomizeCompany", EPayrollSession.Customize_Company},
                {DbConn.ParamSyntax + "isMultiCurrencyParamOn", itemPayhistory.isMultiCurrencyParamOn}
            };
            DbConn.Timeout = 0;

            string sqlStr = "SP_PIVOT_REPORT_NEW";
            param.Add("USERID", EPayrollSession.sUserId);
            Gok = DbConn.ExecuteStoredProcedure(sqlStr, sTableName, param);
            if (!Gok) return (false);
            DataTable dtPivotTarget = DbConn.dbDataSet.Tables[sTableName];
            DataRow[] drowsPivotTarget;

            // Pay codes starting "4-" are matched against "4-"+RESTDAY_TYPE for the profile, and a
            // match replaces the code with "4-" plus RD_DESC. Unmatched codes are kept.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                DataTable dtRestDayCase = GetRestDayDescription(DbConn, param);
                string restCode = string.Empty;
                DataRow[] dr = null;
                DataRow[] rrow = dtPivotTarget.Select("PAYCODE LIKE '4-%'");
                if (rrow.Length != 0)
                {
                    foreach (DataRow drow in rrow)
                    {
                        if (!string.IsNullOrEmpty(drow["PAYCODE"].ToString().Trim()))
                        {
                            // Single quotes are doubled because the code is placed inside a
                            // DataTable.Select filter literal.
                            restCode = drow["PAYCODE"].ToString().Trim().Replace("'", "''");
                            dr = dtRestDayCase.Select("CODE='" + restCode + "'");
                            if (dr.Length != 0) drow["PAYCODE"] = "4-" + dr[0]["RD_DESC"].ToString().Trim();
                        }
                    }
                    dtPivotTarget.AcceptChanges();
                }
            }

            DbConn.dbDataSet.Tables.Remove(sTableName);
            // Removes rows whose ALLOW_CODE starts with TOTAL_, keeping TOTAL_ALLOWANCE,
            // TOTAL_DEDUCTION and TOTAL_CPF. Select collects the rows first, so removing them does
            // not disturb the enumeration.
            drowsPivotTarget = dtPivotTarget.Select("ALLOW_CODE like 'TOTAL_%' and ALLOW_CODE<>'TOTAL_ALLOWANCE' and ALLOW_CODE <> 'TOTAL_DEDUCTION' AND ALLOW_CODE <> 'TOTAL_CPF'");
            foreach (DataRow drow in drowsPivotTarget) dtPivotTarget.Rows.Remove(drow);

            dtPivotTarget.AcceptChanges();
            dtPivotTarget.TableName = sTableName;
            DbConn.dbDataSet.Tables.Add(dtPivotTarget);
            return Gok;
        }

        private static string CycleInClause(string cycle, Dictionary<string, Object> param)
        {
            string[] cycles = (cycle ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None);
            List<string> names = new List<string>();
            for (int k = 0; k < cycles.Length; k++)
            {
                param.Add("CYCLE" + k, cycles[k]);
                names.Add("@CYCLE" + k);
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Builds codes as '4-'+RESTDAY_TYPE to match the pivot's PAYCODE values, for the session
        /// profile. On failure it sets ErrMsg and returns null.
        /// </summary>
        private DataTable GetRestDayDescription(DbConnect dbconn, Dictionary<string, Object> param)
        {
            DataTable dtReport = new DataTable();
            string sqlStr = " SELECT '4-'+RESTDAY_TYPE AS CODE,RD_DESC FROM PPARA_RD WHERE PROFILECODE=@PROFILECODE ORDER BY RD_STATUS";
            Dictionary<string, Object> paramProfile = new Dictionary<string, Object>();
            paramProfile.Add("PROFILECODE", EPayrollSession.sProfileID);

            bool boolRet = true;
            boolRet = dbconn.FillTable(sqlStr, false, ref dtReport, paramProfile);
            if (!boolRet)
            {
                ErrMsg = dbconn.ErrMsg;
                return null;
            }
            return dtReport;
        }

    }
}
