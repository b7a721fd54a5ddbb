/*
 * Runs checks before a payroll run and prepares data for it, using the shared DB helper for every
 * query. Most methods return a bool, and on a failed query they store DB.ErrMsg in ErrMsg or
 * sErrMsg. ValidateEmployeeBeforeProcess and GetValidForProcessEmployeeFromAuditMain build tables
 * of employees with leave or audit records that need attention. VaildateOTDate and
 * IsValidAllowanceCodeByBatch report missing overtime dates and unknown allowance codes.
 * ReComputeVolAfterClear, IsFormulaRunEmployee, ClearBonusDue and LoadAllByEmployeesNotInTableRef
 * select or update rows for the run itself. Some paths call Dispose on tables the caller passed
 * in.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.Class;
using Lorrerex.Misc;
using System.Text.RegularExpressions;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;
using static System.Collections.Specialized.BitVector32;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : BasePage
    {
        //Check Invalid employyee before OT Process - SOW1  Check profile "Link with leave" = True
        public bool ValidateEmployeeBeforeProcess(DataTable dtEmpNo, ref DataTable dtInvalid, string Period, string Cycle, bool bTrans)
        {
            // RETURN is set to false on a failed query, but the method keeps going, so the leave
            // checks below still run on whatever data was loaded.
            bool RETURN = true;
            string strQuery = string.Empty;
            string strPeriodCOND = string.Empty;
            DataTable dtLeavePara = new DataTable();
            // dtInvalid is always replaced with a new two-column table, so any table the caller
            // passed in is discarded.
            DataColumn dc = new DataColumn("EMP_NO", typeof(string));
            DataColumn dc2 = new DataColumn("LEAVESTATUS", typeof(string));
            dtInvalid = new DataTable();
            dtInvalid.Columns.Add(dc);
            dtInvalid.Columns.Add(dc2);
            strQuery = "SELECT CODE10,LINK_LEAVE FROM PAYPARA1 WHERE PROFILECODE = 'DEFAULT'";
            if (!DB.FillTable(strQuery, bTrans, ref dtLeavePara))
            {
                ErrMsg = DB.ErrMsg;
                RETURN = false;
            }
            // The leave check runs when there is no DEFAULT profile row, or when CODE10 is not "F"
            // and LINK_LEAVE is "T". Any other setting returns true at the end with an empty
            // dtInvalid.
            if (!(dtLeavePara != null && dtLeavePara.Rows.Count > 0) || (dtLeavePara.Rows[0]["CODE10"].ToString().Trim() != "F" &&
                dtLeavePara.Rows[0]["LINK_LEAVE"].ToString().Trim() == "T"))
            {
                Dictionary<string, object> dicParam = new Dictionary<string, object>();
                // @DATE is the first day of the month before Period, which must be "yyyyMM". For
                // example, "202403" becomes 2024-03-01 and then 2024-02-01. Any other format makes
                // ParseExact throw.
                dicParam.Add(DB.GetParamSyntax() + "DATE", (DateTime.ParseExact(Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture)).AddMonths(-1));
                //Extract employee from infront
                if (dtEmpNo != null && dtEmpNo.Rows.Count > 0)
                {
                    var EmployeeNoToProcess = String.Join("','", dtEmpNo.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
                    //get custom code from config
                    string strCode34 = "SELECT CP38_CODE FROM PAYPARA1 WHERE [PROFILECODE]='DEFAULT'";
                    string sCode = string.Empty;
                    // CP38_CODE is an extra leave code, used both as @CODE in the query and in the
                    // code comparisons below. If this read fails, sCode stays empty and the method
                    // still continues.
                    bool bRes = DB.ExecuteScalar(strCode34, bTrans, ref sCode);

                    if (!bRes)
                    {
                        ErrMsg = DB.ErrMsg;
                        RETURN = false;
                    }
                    dicParam.Add(DB.GetParamSyntax() + "CODE", sCode);
                    dtLeavePara = new DataTable();
                    // Selects pending ('c') or approved ('Y') leave of the listed codes dated on
                    // or after @DATE. Each leave row is joined to the employee's stop,
                    // semi-monthly and pay group columns.
                    strQuery = "SELECT DISTINCT LEAV_TRX.EMPCODE,LEAV_TRX.APPROVED,LEAV_TRX.[STATUS],[DATE],LEAVE_CODE, EMPLOYEE.STOP_IND,EMPLOYEE.STOP_STDATE,EMPLOYEE.STOP_ENDDATE,EMPLOYEE.IS_SEMI_MTH,EMPLOYEE.PAY_GROUP " +
                        " FROM LEAV_TRX, EMPLOYEE " +
                        " WHERE APPROVED IN ('c','Y') AND EMPCODE IN(" + String.Concat("'", EmployeeNoToProcess, "'") + ") " +
                        " AND LEAVE_CODE IN ('NPL', 'NPLHOUR', 'ABSENT', 'ANNU', @CODE)" +
                        " AND [DATE] >=@DATE " +
                        " AND LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO";
                    if (!DB.FillTable(strQuery, bTrans, ref dtLeavePara, dicParam))
                    {
                        ErrMsg = DB.ErrMsg;
                        RETURN = false;
                    }
                    // When no leave rows are found, the method returns at once with dtInvalid
                    // still empty.
                    if (dtLeavePara != null && dtLeavePara.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtEmpNo.Rows.Count; i++)
                        {
                            // A blank TERMINATION_DATE, or the literal text "01/01/1900", counts
                            // as no termination date. dtEmpNo must therefore have a
                            // TERMINATION_DATE column.
                            DateTime dTermDate = !string.IsNullOrEmpty(dtEmpNo.Rows[i]["TERMINATION_DATE"].ToString().Trim()) ? (dtEmpNo.Rows[i]["TERMINATION_DATE"].ToString() == "01/01/1900" ? default(DateTime) : Convert.ToDateTime(dtEmpNo.Rows[i]["TERMINATION_DATE"])) : default(DateTime);
                            DateTime dTerm = dTermDate;
                            // Employees without a termination date are skipped entirely, so only
                            // terminated employees can be added to dtInvalid.
                            if (dTerm == default(DateTime))
                                continue;
                            string sEmpNo = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                            var queryEmpleav = dtLeavePara.AsEnumerable().Where(p => p.Field<string>("EMPCODE").Trim() == sEmpNo);
                            if (queryEmpleav == null || queryEmpleav.Count() == 0)
                                continue;

                            // Copies this employee's leave rows so the inner loop works only on
                            // them.
                            DataTable dtEmpLeav = queryEmpleav.CopyToDataTable();
                            foreach (DataRow dr in dtEmpLeav.Rows)
                            {
                                string sLeavType = dr["LEAVE_CODE"].ToString().Trim();
                                string IS_SEMI_MTH = dr["IS_SEMI_MTH"].ToString().Trim();
                                string sStopDInd = dr["STOP_IND"].ToString().Trim();
                                string sPayGroup = dr["PAY_GROUP"].ToString().Trim();
                                // Stop dates use the same blank and "01/01/1900" rule as the
                                // termination date and become default(DateTime).
                                DateTime dStopDateFrom = !string.IsNullOrEmpty(dr["STOP_STDATE"].ToString().Trim()) ? (dr["STOP_STDATE"].ToString() == "01/01/1900" ? default(DateTime) : Convert.ToDateTime(dr["STOP_STDATE"])) : default(DateTime);
                                DateTime dStopDateTo = !string.IsNullOrEmpty(dr["STOP_ENDDATE"].ToString().Trim()) ? (dr["STOP_ENDDATE"].ToString() == "01/01/1900" ? default(DateTime) : Convert.ToDateTime(dr["STOP_ENDDATE"])) : default(DateTime);
                                //Check if cycles is in (M) then check whether Employee Semi Monthly is (T) or not
                                if (Cycle == "M" && IS_SEMI_MTH != "T")
                                    continue;

                                // bPending chooses between the "Pending" and "Approved:" labels
                                // when the row is reported.
                                bool bPending = false;

                                // Leave rows that pass these filters, or that never enter this
                                // block, fall through and are reported below.
                                if (sStopDInd == "E" || dTerm.Year > 1900)
                                {
                                    // If LoadByKey finds no pay group period, the start, mid and
                                    // end dates stay at DateTime.MinValue, and the comparisons
                                    // below use those values.
                                    _PGRP_TRX tPGRPTRX = new _PGRP_TRX(DB.CONNECTIONS, DB.TRANSACTIONS);
                                    DateTime dStartDate = new DateTime();
                                    DateTime dMidDate = new DateTime();
                                    DateTime dEndDate = new System.DateTime();
                                    if (tPGRPTRX.LoadByKey(sPayGroup, Period))
                                    {
                                        dStartDate = tPGRPTRX.START_DATE;
                                        dEndDate = tPGRPTRX.END_DATE;
                                        dMidDate = tPGRPTRX.MID_DATE;
                                    }

                                    if (sStopDInd == "E")
                                    {
                                        //check if the term date or stop date in between
                                        if (dStopDateFrom <= dStartDate && dStopDateTo >= dEndDate)
                                        {
                                            // A stop (indicator "E") that starts on or before the
                                            // period start and ends on or after the period end
                                            // covers the whole period, so this leave row is
                                            // ignored.
                                            continue;
                                        }
                                    }

                                    //Check if the term date or stop date in between;
                                    if (dTerm.Year > 1900)
                                    {
                                        //Check if Pending Approval
                                        if (dr["APPROVED"].ToString().ToLower() == "c")
                                        {
                                            //Check valid leave type
                                            if (sLeavType == "NPL" || sLeavType == "NPLHOUR" ||
                                                sLeavType == "ABSENT" || sLeavType == "ANNU" || sLeavType == sCode)
                                            {
                                                //if Term Date > Pay Group end date continue to get Pending Leave
                                                if (dTerm > dEndDate)
                                                {
                                                    // Pending leave is ignored when the employee leaves
                                                    // after the period ends. For example, with an end
                                                    // date of 2024-03-31, a termination on 2024-04-15 is
                                                    // skipped, while a termination on 2024-03-20 is
                                                    // marked pending.
                                                    continue;
                                                }
                                                bPending = true;
                                            }
                                        }

                                        //Check Approve Leave
                                        if (dr["APPROVED"].ToString().ToUpper() == "Y")
                                        {
                                            //Approve Leave must be valid leave type
                                            if (sLeavType != "NPL" && sLeavType != "NPLHOUR" && sLeavType != "ABSENT" &&
                                                sLeavType != "ANNU" && sLeavType != sCode)
                                            {
                                                // Approved leave with any other code is not
                                                // reported.
                                                continue;
                                            }
                                            //Sick Leave in End Date, Allow continue run
                                            if (dTerm >= Convert.ToDateTime(dr["DATE"]))
                                                continue;
                                        }
                                    }
                                }
                                // One row is added per offending leave record, so the same
                                // employee can appear several times in dtInvalid.
                                DataRow dr1 = dtInvalid.NewRow();
                                dr1["EMP_NO"] = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                                string LeaveDate = "";
                                // A leave row without a date still gets a status, with empty
                                // brackets "()".
                                if (dr["DATE"] != DBNull.Value && dr["DATE"] != "")
                                {
                                    DateTime dLeave = Convert.ToDateTime(dr["DATE"]);
                                    LeaveDate = dLeave.ToString("dd/MM/yyyy");
                                }
                                // The text reads, for example, "Pending No-Pay Leave(05/03/2024)"
                                // or "Approved: Annual Leave(25/03/2024)". Only the approved form
                                // has a colon.
                                dr1["LEAVESTATUS"] = bPending ? "Pending " + LeaveDescription(sLeavType)
                                    + "(" + LeaveDate + ")" : "Approved: " + LeaveDescription(sLeavType) + "(" + LeaveDate + ")";
                                dtInvalid.Rows.Add(dr1);
                            }


                        }
                        // AcceptChanges marks the added rows as Unchanged before the table goes
                        // back to the caller.
                        dtInvalid.AcceptChanges();
                    }
                    else
                        return RETURN;
                }
                // Disposes both the leave table and the caller's employee table before returning.
                dtLeavePara.Dispose();
                dtEmpNo?.Dispose();
                return RETURN;
            }
            return true;
        }


        /// <summary>
        /// Maps the known leave codes to display names. Any other code, including the CP38_CODE
        /// value, is returned unchanged.
        /// </summary>
        string LeaveDescription(string LeaveCode)
        {
            if (LeaveCode == "NPL")
                return "No-Pay Leave";
            else if (LeaveCode == "NPLHOUR")
                return "Npl Hour";
            else if (LeaveCode == "ABSENT")
                return "Absent";
            else if (LeaveCode == "ANNU")
                return "Annual Leave";
            else if (LeaveCode == "SICK")
                return "Sick Leave";
            else
                return LeaveCode;
        }

        /// <summary>
        /// Adds a PAY_GROUP column to the caller's dtInvalid, so that table must already exist and
        /// must not have that column yet. A "STD" row is added when the STD pay group has a bad
        /// overtime date for Period.
        /// </summary>
        public bool VaildateOTDate(ref DataTable dtInvalid, string Period, bool bTrans)
        {
            bool RETURN = true; string strQuery = string.Empty;
            DataTable dtOT, dtStd;

            dtOT = new DataTable();
            dtStd = new DataTable();
            DataColumn dc = new DataColumn("PAY_GROUP", typeof(string));
            dtInvalid.Columns.Add(dc);
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            // The parameter name here has no DB.GetParamSyntax() prefix, unlike the keys in
            // ValidateEmployeeBeforeProcess.
            dicParam.Add("PERIOD", Period);
            strQuery = "SELECT OT_START_DATE,OT_MID_DATE,OT_END_DATE FROM PGRP_TRX WHERE PAY_GROUP = 'STD' AND PERIOD = @PERIOD";
            if (!DB.FillTable(strQuery, bTrans, ref dtStd, dicParam))
            {
                ErrMsg = DB.ErrMsg;
                RETURN = false;
            }
            // When no STD row exists for the period, nothing is added and the method returns
            // RETURN.
            if (dtStd != null && dtStd.Rows.Count > 0)
            {
                // Each blank test comes before its Convert call, so short-circuiting keeps Convert
                // away from empty values. A NULL column gives an empty string and so counts as
                // blank.
                if (dtStd.Rows[0]["OT_START_DATE"].ToString() == string.Empty ||
                    Convert.ToDateTime(dtStd.Rows[0]["OT_START_DATE"]).Year < 1900 ||
                    dtStd.Rows[0]["OT_MID_DATE"].ToString() == string.Empty ||
                    Convert.ToDateTime(dtStd.Rows[0]["OT_MID_DATE"]).Year < 1900 ||
                    dtStd.Rows[0]["OT_END_DATE"].ToString() == string.Empty ||
                    Convert.ToDateTime(dtStd.Rows[0]["OT_END_DATE"]).Year < 1900)

                {
                    DataRow dr = dtInvalid.NewRow();
                    dr["PAY_GROUP"] = "STD";
                    dtInvalid.Rows.Add(dr);
                }
            }
            return RETURN;
        }

        /// <summary>
        /// Builds CRLF-separated messages for allowance codes that IsAllowance rejects, and in
        /// bonus cycles a list of codes it reports as bonus-related. The return value is always
        /// true, so callers learn of problems only through InvalidCode and InvalidCodeForBonus.
        /// </summary>
        public bool IsValidAllowanceCodeByBatch(DataTable dtAllow, ref string InvalidCode, ref string InvalidCodeForBonus, ref string SystemCode,
                                                string Period, string Cycle, string ProfileCode, bool bTrans)
        {
            bool RETURN = true; bool incBonus = false; string allowDesp = string.Empty;
            InvalidCode = string.Empty;
            InvalidCodeForBonus = string.Empty;
            string sCode = string.Empty;

            if (dtAllow != null && dtAllow.Rows.Count > 0)
            {
                for (int i = 0; i < dtAllow.Rows.Count; i++)
                {
                    // In cycle "B" every row is checked. In other cycles only rows whose TEMPTYPE
                    // is "ALLOWANCE" are checked, and rows with a blank FIELD are always skipped.
                    if (Cycle != "B" && (dtAllow.Rows[i]["TEMPTYPE"].ToString().Trim().ToUpper() != "ALLOWANCE"))
                        continue;
                    else if (dtAllow.Rows[i]["FIELD"].ToString().Trim() == "")
                        continue;

                    sCode = dtAllow.Rows[i]["FIELD"].ToString().Trim();
                    // IsAllowance fills incBonus, allowDesp and SystemCode through ref parameters,
                    // and the block below reads incBonus and allowDesp.
                    if (!IsAllowance(sCode, ProfileCode, Period, ref incBonus, ref allowDesp, ref SystemCode))
                    {
                        if (InvalidCode != string.Empty)
                            InvalidCode = InvalidCode + "\r\n";
                        InvalidCode = InvalidCode + "Allowance code [" + dtAllow.Rows[i]["FIELD"].ToString().Trim() + "] not found.";

                    }

                    //Create validation for allowance should be in AWS or not
                    if (incBonus == true)
                    {
                        // Each entry has the form "Code [X] - description", and entries are
                        // separated by CRLF.
                        if (InvalidCodeForBonus != string.Empty)
                            InvalidCodeForBonus = InvalidCodeForBonus + "\r\n";
                        InvalidCodeForBonus = InvalidCodeForBonus + "Code [" + dtAllow.Rows[i]["FIELD"].ToString().Trim() +
                                                 "] - " + allowDesp;
                    }
                }
                //Empty for others cycle
                if (Cycle != "B")
                    InvalidCodeForBonus = string.Empty;
            }
            // Disposes the caller's allowance table.
            dtAllow?.Dispose();
            return RETURN;

        }
        /// <summary>
        /// Reads every CYCLE row that YTDEMPL holds for one employee in a period, outside any
        /// transaction. An employee may have several cycles in the same period.
        /// </summary>
        protected bool GetCycle(string EmpCode, string Period, ref DataTable dtCycle)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add("PERIOD", Period);
            dicParam.Add("EMPCODE", EmpCode);
            string strCycle = "SELECT CYCLE FROM YTDEMPL WHERE EMP_CODE = @EMPCODE AND PERIOD=@PERIOD";
            return DB.FillTable(strCycle, false, ref dtCycle, dicParam);
        }
        /// <summary>
        /// Loads YTDEMPL joined with EMPLOYEE for the period and batch group, with ALLQUERY
        /// appended as raw SQL, so ALLQUERY must start with a connector such as " AND". The result,
        /// VOL_TBL, has the same columns and receives at most one row from another cycle for each
        /// qualifying employee in tblEmployee.
        /// </summary>
        public DataTable ReComputeVolAfterClear(string ALLQUERY, string PERIOD, string CYCLE, string BATCH_GROUP, DataTable tblEmployee)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            DataTable dtemp = new DataTable();
            dicParam.Add("PERIOD", PERIOD);
            dicParam.Add("CYCLE", CYCLE);
            dicParam.Add("BATCH_GROUP", BATCH_GROUP);
            dicParam.Add("YEAR", PERIOD.Substring(0, 4));
            DB.FillTable("SELECT YTDEMPL.CYCLE,EMPLOYEE.* FROM YTDEMPL,EMPLOYEE WHERE PERIOD = @PERIOD" +
       " AND YTDEMPL.EMP_CODE = EMPLOYEE.EMP_NO AND EMPLOYEE.BATCH_GROUP =" +
       DB.GetParamSyntax() + "BATCH_GROUP" + ALLQUERY + ""
       , false, ref dtemp, dicParam);
            // Clone copies only the columns, so VOL_TBL starts empty.
            DataTable dtVOL = dtemp.Clone();
            dtVOL.TableName = "VOL_TBL";
            if (tblEmployee != null && tblEmployee.Rows.Count > 0)
            {
                for (int i = 0; i < tblEmployee.Rows.Count; i++)
                {
                    if (tblEmployee.Rows[i]["EE_VOLNTRY_FUND"] == null ||
                        tblEmployee.Rows[i]["EE_VOLNTRY_FUND"].ToString().Trim() == string.Empty)
                        tblEmployee.Rows[i]["EE_VOLNTRY_FUND"] = "0";
                    if (tblEmployee.Rows[i]["ER_VOLNTRY_FUND"] == null ||
                        tblEmployee.Rows[i]["ER_VOLNTRY_FUND"].ToString().Trim() == string.Empty)
                        tblEmployee.Rows[i]["ER_VOLNTRY_FUND"] = "0";

                    double dEEVol = Convert.ToDouble(tblEmployee.Rows[i]["EE_VOLNTRY_FUND"]);
                    double dERVol = Convert.ToDouble(tblEmployee.Rows[i]["ER_VOLNTRY_FUND"]);
                    string scateogory = tblEmployee.Rows[i]["CATEGORY"].ToString();

                    // An employee qualifies if either voluntary fund is above zero or a category
                    // is set. For example, 0, 0 and "" skips the employee.
                    if (dEEVol > 0 || dERVol > 0 || scateogory != string.Empty)
                    {
                        DataTable dtCycle = new DataTable();
                        //SL,FL, NO Cycle
                        if (GetCycle(tblEmployee.Rows[i]["EMP_NO"].ToString().Trim(), PERIOD, ref dtCycle))
                        {
                            if (dtCycle.Rows.Count > 0)
                            {
                                bool bInsert = false;
                                for (int y = 0; y < dtCycle.Rows.Count; y++)
                                {
                                    if (dtCycle.Rows[y]["CYCLE"].ToString() == CYCLE)
                                    {
                                        bInsert = true;
                                        break;
                                    }
                                }

                                // Employees with no YTDEMPL row in the current CYCLE are skipped.
                                if (!bInsert)
                                    continue;

                                bInsert = false;
                                // The other cycles are tried in the order E, B, M, S, skipping
                                // CYCLE itself. For example, cycles {M, E} with CYCLE "M" pick E,
                                // and cycles {E, S} with CYCLE "E" pick S.
                                for (int y = 0; y < dtCycle.Rows.Count; y++)
                                {
                                    if ((dtCycle.Rows[y]["CYCLE"].ToString() == "E") &&
                                       (dtCycle.Rows[y]["CYCLE"].ToString() != CYCLE)
                                        )
                                    {
                                        var querey = dtemp.AsEnumerable().Where(x => x["EMP_NO"].ToString().Trim() == tblEmployee.Rows[i]["EMP_NO"].ToString().Trim()
                                         && x["CYCLE"].ToString().Trim() == "E");
                                        // If the cycle exists in YTDEMPL but dtemp has no matching
                                        // row (for example, ALLQUERY filtered it out), nothing is
                                        // imported. bInsert is still set, so lower-priority cycles
                                        // are not tried.
                                        if (querey.Count() != 0)
                                        {
                                            dtVOL.ImportRow(querey.CopyToDataTable().Rows[0]);
                                        }
                                        bInsert = true;
                                        break;
                                    }
                                }

                                if (!bInsert)
                                {
                                    for (int y = 0; y < dtCycle.Rows.Count; y++)
                                    {
                                        if ((dtCycle.Rows[y]["CYCLE"].ToString() == "B") &&
                                            (dtCycle.Rows[y]["CYCLE"].ToString() != CYCLE)
                                            )
                                        {
                                            var querey = dtemp.AsEnumerable().Where(x => x["EMP_NO"].ToString().Trim() == tblEmployee.Rows[i]["EMP_NO"].ToString().Trim()
                                            && x["CYCLE"].ToString().Trim() == "B");
                                            if (querey.Count() != 0)
                                            {
                                                dtVOL.ImportRow(querey.CopyToDataTable().Rows[0]);
                                            }
                                            bInsert = true;
                                            break;
                                        }
                                    }
                                }

                                if (!bInsert)
                                {
                                    for (int y = 0; y < dtCycle.Rows.Count; y++)
                                    {
                                        if ((dtCycle.Rows[y]["CYCLE"].ToString() == "M") &&
                                              (dtCycle.Rows[y]["CYCLE"].ToString() != CYCLE)
                                            )
                                        {
                                            var querey = dtemp.AsEnumerable().Where(x => x["EMP_NO"].ToString().Trim() == tblEmployee.Rows[i]["EMP_NO"].ToString().Trim()
                                            && x["CYCLE"].ToString().Trim() == "M");
                                            if (querey.Count() != 0)
                                            {
                                                dtVOL.ImportRow(querey.CopyToDataTable().Rows[0]);
                                            }
                                            bInsert = true;
                                            break;
                                        }
                                    }
                                }

                                if (!bInsert)
                                {
                                    for (int y = 0; y < dtCycle.Rows.Count; y++)
                                    {
                                        if ((dtCycle.Rows[y]["CYCLE"].ToString() == "S") &&
                                              (dtCycle.Rows[y]["CYCLE"].ToString() != CYCLE)
                                            )
                                        {
                                            var querey = dtemp.AsEnumerable().Where(x => x["EMP_NO"].ToString().Trim() == tblEmployee.Rows[i]["EMP_NO"].ToString().Trim()
                                            && x["CYCLE"].ToString().Trim() == "S");
                                            if (querey.Count() != 0)
                                            {
                                                dtVOL.ImportRow(querey.CopyToDataTable().Rows[0]);
                                            }
                                            bInsert = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // An empty tblEmployee gives an empty VOL_TBL.
            return dtVOL;
        }

        /// <summary>
        /// Returns true when at least one allowance of the period's year has a non-empty
        /// FORMULA_CODE and appears as an ALLOW paycode in P_HTRX for this employee, period, cycle
        /// and batch group.
        /// </summary>
        public bool IsFormulaRunEmployee(string PROCESS_NO, string PERIOD, string CYCLE, string BATCH_GROUP, bool IsTransaction, bool IsTrial)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add("PERIOD", PERIOD);
            dicParam.Add("EMPCODE", PROCESS_NO);
            dicParam.Add("CYCLE", CYCLE);
            dicParam.Add("BATCH_GROUP", BATCH_GROUP);
            // The flag is inverted. When IsTrial is true, @TRIAL_RUN is "F", and the query keeps
            // P_HTRX rows whose TRIAL_RUN is not "F". When IsTrial is false, it keeps rows whose
            // TRIAL_RUN is not "T".
            dicParam.Add("TRIAL_RUN", IsTrial ? "F" : "T");
            dicParam.Add("YEAR", PERIOD.Substring(0, 4));

            string strSql = " SELECT COUNT(ID)ID FROM ALLOWNCE WHERE [YEAR]=@YEAR \r\n" +
                        " AND ALLOW_CODE IN ( \r\n" +
                        " SELECT PAYCODE FROM P_HTRX \r\n" +
                        " WHERE EMPCODE =  @EMPCODE AND PERIOD = @PERIOD AND CYCLE =@CYCLE AND BATCH_GROUP = @BATCH_GROUP AND TRIAL_RUN <> @TRIAL_RUN \r\n" +
                        " AND TRANSTYPE ='ALLOW' \r\n" +
                        " ) \r\n" +
                        " AND FORMULA_CODE <> ''";
            DB.FillTable(strSql, IsTransaction, ref dt, dicParam);
            // A failed query or an empty result returns false, the same as a count of zero.
            if (dt != null && dt.Rows.Count > 0)
            {
                if (Convert.ToInt16(dt.Rows[0]["ID"]) > 0)
                {
                    return true;
                }
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// Changes BONUS_DUE rows of the period and cycle from IS_PAYMENT 'T' to 'P' for employees
        /// that match AllQuery. The OUTPUT clause returns the changed rows to FillTable, so one
        /// statement both updates and reads them.
        /// </summary>
        public bool ClearBonusDue(string AllQuery, string PERIOD, string CYCLE, bool bWithTrans)
        {
            DataTable dtBC = new DataTable();
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add("PERIOD", PERIOD);
            dicParam.Add("CYCLE", CYCLE);
            //update Bonus_Due for certain employees
            string strQueryUpdateBonus = "UPDATE BONUS_DUE SET IS_PAYMENT = 'P' OUTPUT INSERTED.CAREERID,INSERTED.AWS_DATE,INSERTED.NEXT_AWS_DATE " +
                " WHERE PERIOD=@PERIOD AND CYCLE=@CYCLE AND IS_PAYMENT='T' AND EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO IS NOT NULL " +
                AllQuery + ")";
            if (!DB.FillTable(strQueryUpdateBonus, bWithTrans, ref dtBC, dicParam))
            {
                // This method reports errors through sErrMsg, not ErrMsg.
                sErrMsg = DB.ErrMsg;
                return false;
            }
            else
            {
                if (dtBC != null && dtBC.Rows.Count > 0)
                {
                    for (int i = 0; i < dtBC.Rows.Count; i++)
                    {
                        dicParam = new Dictionary<string, object>();
                        dicParam.Add("CAREERID", dtBC.Rows[i]["CAREERID"]);
                        dicParam.Add("AWS_DATE", dtBC.Rows[i]["AWS_DATE"]);
                        dicParam.Add("NEXT_AWS_DATE", dtBC.Rows[i]["NEXT_AWS_DATE"]);
                        //update EMP_PROS for the records above
                        strQueryUpdateBonus = "UPDATE EMP_PROS SET LAST_AWS_DATE=NULL, AWS_DATE=LAST_AWS_DATE,NEXT_AWS_DATE=@AWS_DATE WHERE CAREERID=@CAREERID";
                        // Stops at the first failed EMP_PROS update and returns false. Updates
                        // already made in this call are not undone here.
                        if (!DB.ExecuteNonQuery(strQueryUpdateBonus, bWithTrans, dicParam))
                        {
                            sErrMsg = DB.ErrMsg;
                            return false;
                        }
                    }
                }
                dtBC.Dispose();
                return true;
            }
        }

        /// <summary>
        /// Fills dtInvalid with audit rows that are not finished, for the employees in dtEmpNo, and
        /// adds each employee's EMP_NAME. dtInvalid must be non-null. When dtEmpNo is empty, the
        /// caller's table is kept under the new name.
        /// </summary>
        public bool GetValidForProcessEmployeeFromAuditMain(DataTable dtEmpNo, ref DataTable dtInvalid, bool bTrans, bool IsEmsApproval = false)
        {
            DataTable dtTemp = new DataTable();
            bool RETURN = true;

            dtInvalid.TableName = "dt_audit_pending";

            if (dtEmpNo != null && dtEmpNo.Rows.Count > 0)
            {
                var EmployeeNoToProcess = String.Join("','", dtEmpNo.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
                // Default mode reads AUDITDTL_LORREVEX rows for the listed employees whose STATUS
                // is not 'A' or 'E'.
                string strQuery = "SELECT EMP_NO,[STATUS],[REMARKS],[DATECREATED] FROM AUDITDTL_LORREVEX WHERE EMP_NO IN ('" + EmployeeNoToProcess + "') " +
                                  " AND [STATUS] NOT IN ('A','E')";

                // In EMS approval mode the query reads every AUDITHEADER row not approved ('A'),
                // without an employee filter. 'R' stays 'R', any other value becomes 'P', and
                // DATECREATED is blank. The loop below limits the rows to employees in dtEmpNo.
                if (IsEmsApproval)
                    strQuery = "SELECT EMP_NO, CASE WHEN IS_APPROVED = 'R'  THEN 'R'\r\n" +
                                "WHEN IS_APPROVED != 'A' THEN 'P' \r\n" +
                                "END[STATUS], REMARKS, ''DATECREATED FROM AUDITHEADER WHERE IS_APPROVED <> 'A'";

                if (!DB.FillTable(strQuery, bTrans, ref dtTemp))
                {
                    ErrMsg = DB.ErrMsg;
                    RETURN = false;
                }


                // Clone gives dtInvalid the query's columns, and EMP_NAME is added to them. This
                // replaces the caller's table.
                dtInvalid = dtTemp.Clone();
                DataColumn dc = new DataColumn("EMP_NAME", typeof(string));
                dtInvalid.Columns.Add(dc);
                {
                    for (int i = 0; i < dtTemp.Rows.Count; i++)
                    {
                        var query = dtEmpNo.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() ==
                                    dtTemp.Rows[i]["EMP_NO"].ToString().Trim());

                        if (query != null)
                        {
                            DataRow dr = dtInvalid.NewRow();

                            //skip duplicate if ems approval
                            if (IsEmsApproval)
                            {
                                // In EMS mode only the first row per employee is kept. Single
                                // quotes are doubled so that the Select filter stays valid.
                                DataRow[] cekdrDup = dtInvalid.Select("EMP_NO='" + dtTemp.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");

                                if (cekdrDup != null && cekdrDup.Length > 0)
                                    continue;
                            }


                            dr["EMP_NO"] = dtTemp.Rows[i]["EMP_NO"];
                            dr["STATUS"] = dtTemp.Rows[i]["STATUS"];
                            dr["REMARKS"] = dtTemp.Rows[i]["REMARKS"];
                            dr["EMP_NAME"] = query["EMP_NAME"];
                            dr["DATECREATED"] = dtTemp.Rows[i]["DATECREATED"];
                            dtInvalid.Rows.Add(dr);
                        }
                    }
                }
            }
            return RETURN;
        }
        /// <summary>
        /// Loads employees with a non-blank EMP_NO and no TABLE_REF row for the period and cycle.
        /// XQUERY is appended as raw SQL, so it must start with a connector such as " AND".
        /// </summary>
        public bool LoadAllByEmployeesNotInTableRef(string XQUERY, string PERIOD, string CYCLE, bool bWithTrans, ref DataTable dtResult)
        {
            bool bSuccess = false;
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add(DB.GetParamSyntax() + "PERIOD", PERIOD);
            dicParam.Add(DB.GetParamSyntax() + "CYCLE", CYCLE);
            String StrSql = "SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.EMP_TYPE,EMPLOYEE.OCCUPATION_CODE FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO NOT IN (SELECT DISTINCT EMP_NO FROM TABLE_REF WHERE Period=" + DB.GetParamSyntax() + "Period AND CYCLE=" + DB.GetParamSyntax() + "CYCLE) \r\n"
                + " AND EMPLOYEE.EMP_NO <> '' " + XQUERY;
            // Any exception is caught and not rethrown, so the caller sees only a false result.
            try
            {
                bSuccess = DB.FillTable(StrSql, bWithTrans, ref dtResult, dicParam);
            }
            catch (Exception ex)
            {
                string strException = ex.Message.ToString();
            }
            return bSuccess;
        }
    }
}
