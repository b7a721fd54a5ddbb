using System;

using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using System.Globalization;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.Misc;
using Newtonsoft.Json;
using Lorrerex.PayrollScript;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;

using Renci.SshNet;
using Renci.SshNet.Sftp;
using Renci.SshNet.Common;

using System.Web;



namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : BasePage
    {
        #region Validation
        /// <summary>
        /// Checks the selected employees for the given period (YYYYMM) and fills ds with one table
        /// of problems per check, for the caller to review. Returns false when a query fails or an
        /// employee has no pay group row; other problems only add rows to ds. ErrMsg holds the last
        /// failure, so an earlier message is overwritten by a later one.
        /// </summary>
        public bool ValidateEmployeeBeforeProcess(DataTable dtEmpNo, ref DataSet ds
                                                , string Period, string Country, string sMulti, bool bTrans, string Cycle)
        {
            bool bValid = true;
            string selectCommand = string.Empty;
            string Query = string.Empty;
            // ds is always replaced, so whatever the caller passed in is discarded. When dtEmpNo
            // is null or empty, no check runs and ds comes back with no tables.
            ds = new DataSet();
            DataTable dtMissCtry = new DataTable();
            DataColumn colEmpNo = new DataColumn("EMP_NO", typeof(string));
            DataTable dtMissCal = new DataTable();
            dtMissCal.Columns.Add(colEmpNo);
            // The problem tables are clones of dtMissCal, so each one gets its own EMP_NO column
            // with no rows. The caller identifies each table by the name set below.
            DataTable dtAmbigCal = dtMissCal.Clone();
            DataTable dtMissFnd = dtMissCal.Clone();
            DataTable dtMissBank = dtMissCal.Clone();
            DataTable dtMissCurr = dtMissCal.Clone();
            DataTable dtMissDept = dtMissCal.Clone();
            DataTable dtEmpWithMoreThanThreeChild = dtMissCal.Clone();
            DataTable dtExRate = new DataTable("dt_ExRate");
            DataTable dtValidatePayroll = new DataTable("dt_Allownce");

            dtAmbigCal.TableName = "dt_calendar";
            dtMissFnd.TableName = "dt_fund";
            dtMissBank.TableName = "dt_bank";
            dtMissCurr.TableName = "dt_Currency";
            dtMissDept.TableName = "dt_EmpServ";

            DataColumn EmpAlwCol01 = new DataColumn("EMP_NO", typeof(string));
            DataColumn EmpAlwCol02 = new DataColumn("MESSAGE", typeof(string));
            DataTable dtValidPeriodEmpAllowance = new DataTable();
            dtValidPeriodEmpAllowance.Columns.Add(EmpAlwCol01);
            dtValidPeriodEmpAllowance.Columns.Add(EmpAlwCol02);
            dtValidPeriodEmpAllowance.TableName = "EmpAlw";

            dtEmpWithMoreThanThreeChild.TableName = "dtIndoTaxStatus";

            // The per-period allowance list is loaded first, and a failure here throws instead of
            // returning false. The allowance check further down skips any code listed in it.
            if (!GetIsValidatePayroll(Period, ref dtValidatePayroll)) { throw new Exception(DB.ErrMsg); }
            Dictionary<string, object> objCol = new Dictionary<string, object>();

            // ensure employee belongs to a pay group
            DataTable dtPayGroup = new DataTable();

            if (dtEmpNo != null && dtEmpNo.Rows.Count > 0)
            {
                // Employee numbers are trimmed and have single quotes doubled, because they are
                // pasted into IN ('a','b') lists. Example: A1 and B'2 become A1','B''2.
                // Field<string> throws if EMP_NO is not a string column.
                string empNos = string.Join("','", dtEmpNo.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
                objCol = new Dictionary<string, object>();
                objCol.Add(DB.GetParamSyntax() + "PERIOD", Period);
                objCol.Add(DB.GetParamSyntax() + "YEAR", Period.Substring(0, 4));
                // Every pay group period row for this year and period is loaded once and reused by
                // the allowance check. A WEEKLY group can give several rows per employee, one for
                // each WEEKNUMBER.
                selectCommand = "SELECT DISTINCT START_DATE,MID_DATE, END_DATE,EMPLOYEE.EMP_NO,EMPLOYEE.PAY_GROUP,EMPLOYEE.STOP_IND,EMPLOYEE.STOP_STDATE,EMPLOYEE.STOP_ENDDATE,EMPLOYEE.IS_SEMI_MTH, WEEKNUMBER FROM PGRP_TRX,EMPLOYEE WHERE[YEAR] = @YEAR AND[PERIOD] = @PERIOD \r\n AND PGRP_TRX.PAY_GROUP = EMPLOYEE.PAY_GROUP \r\n AND EMPLOYEE.EMP_NO IN('" + empNos + @"')";
                if (!DB.FillTable(selectCommand, bTrans, ref dtPayGroup, objCol))
                {
                    this.ErrMsg = DB.ErrMsg;
                    bValid = false;
                }

                #region Department
                objCol = new Dictionary<string, object>();
                objCol.Add(DB.GetParamSyntax() + "PERIOD", Period);
                Query = "SELECT EMP_NO,DEPARTMENT FROM EMPSERV WHERE EMP_NO IN ('" + empNos + "') AND PERIOD=@PERIOD";
                if (!DB.FillTable(Query, bTrans, ref dtMissCtry, objCol))
                {
                    this.ErrMsg = DB.ErrMsg;
                    bValid = false;
                }

                // Only employees that have an EMPSERV row with a blank DEPARTMENT are reported.
                // Employees with no EMPSERV row for the period are not reported.
                for (Int32 i = 0; i < dtEmpNo.Rows.Count; i++)
                {
                    DataRow dr1 = dtMissCtry.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper()));
                    if (dr1 != null)
                    {
                        if (dr1["DEPARTMENT"].ToString().Trim() == string.Empty)
                        {
                            DataRow drC = dtMissDept.NewRow();
                            drC["EMP_NO"] = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                            dtMissDept.Rows.Add(drC);
                        }
                    }
                }
                ds.Tables.Add(dtMissDept);
                #endregion

                #region Indonesian Tax Status Validation
                // Period must start with a four-digit year, or Convert.ToInt32 throws. This table
                // is only added for Indonesia from 2024 on, so the caller has to cope when it is
                // absent.
                if (Country.ToUpper() == "INDONESIA" && Convert.ToInt32(Period.Substring(0, 4)) >= 2024)
                {
                    Query = @"SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO IN('" + empNos + "') AND DEPENDENT_CHILD > 3";
                    if (!DB.FillTable(Query, bTrans, ref dtEmpWithMoreThanThreeChild))
                    {
                        this.ErrMsg = DB.ErrMsg;
                        bValid = false;
                    }

                    ds.Tables.Add(dtEmpWithMoreThanThreeChild);
                }
                #endregion

                objCol = new Dictionary<string, object>();
                // The calendar row is matched on the first day of the period. Example: Period
                // 202403 becomes 2024-03-01. A Period that is not in yyyyMM form throws here.
                objCol.Add(DB.GetParamSyntax() + "DATE", DateTime.ParseExact(Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture));
                Query = "SELECT EMP_NO FROM EMP_CLD WHERE EMP_NO IN ('" + empNos + "') AND [DATE] = " + DB.GetParamSyntax() + @"DATE ";
                // dtMissCtry still has the department rows in it. Whether FillTable adds to the
                // table or replaces its contents decides whether an EMPSERV row hides a missing
                // calendar.
                if (!DB.FillTable(Query, bTrans, ref dtMissCtry, objCol))
                {
                    this.ErrMsg = DB.ErrMsg;
                    bValid = false;
                }

                for (Int32 i = 0; i < dtEmpNo.Rows.Count; i++)
                {
                    DataRow dr0 = dtMissCtry.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper()));
                    // Here the logic is reversed: employees with no calendar row are reported, in
                    // the table named dt_calendar.
                    if (dr0 == null)
                    {
                        DataRow drC = dtAmbigCal.NewRow();
                        drC["EMP_NO"] = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                        dtAmbigCal.Rows.Add(drC);
                    }
                }
                ds.Tables.Add(dtAmbigCal);

                // Indonesia skips the fund levy check, but dt_fund is still added empty so that
                // the set of tables stays the same.
                if (Country.ToUpper() != "INDONESIA")
                {
                    dtMissCtry = new DataTable();
                    Query = "SELECT EMP_NO FROM EMPLOYEE WHERE ISNULL(RTRIM(FUND_LEVY),'') ='' AND EMP_NO IN ('" + empNos + "') ";
                    if (!DB.FillTable(Query, bTrans, ref dtMissCtry, objCol))
                    {
                        this.ErrMsg = DB.ErrMsg;
                        bValid = false;
                    }

                    for (Int32 i = 0; i < dtEmpNo.Rows.Count; i++)
                    {
                        DataRow dr2 = dtMissCtry.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper()));
                        if (dr2 != null)
                        {
                            DataRow dr = dtMissFnd.NewRow();
                            dr["EMP_NO"] = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                            dtMissFnd.Rows.Add(dr);
                        }
                    }
                }
                ds.Tables.Add(dtMissFnd);

                dtMissCtry = new DataTable();
                // Only bank splits with a total that is positive but not 100 are reported.
                // Example: 60 + 30 = 90 is reported, and no bank rows (total 0) is not reported.
                Query = "SELECT RTRIM(EMP_NO)EMP_NO FROM EMP_BNK WHERE EMP_NO IN ('" + empNos + "')  GROUP BY EMP_NO HAVING SUM(PERCENT_) <> 100 AND SUM(PERCENT_) >0 ";
                if (!DB.FillTable(Query, bTrans, ref dtMissCtry, objCol))
                {
                    this.ErrMsg = DB.ErrMsg;
                    bValid = false;
                }

                for (Int32 i = 0; i < dtEmpNo.Rows.Count; i++)
                {
                    DataRow dr3 = dtMissCtry.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper()));
                    if (dr3 != null)
                    {
                        DataRow dr = dtMissBank.NewRow();
                        dr["EMP_NO"] = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                        dtMissBank.Rows.Add(dr);
                    }
                }
                ds.Tables.Add(dtMissBank);

                // Currency and exchange rate tables are only added when sMulti is exactly MULTI,
                // which is case sensitive. An employee is flagged when FCURR_CODE is blank.
                if (sMulti == "MULTI")
                {
                    Query = "SELECT EMP_NO FROM EMPLOYEE WHERE ISNULL(FCURR_CODE,'') <> '' AND EMP_NO IN ('" + empNos + "') ";
                    // This refills dtMissCtry without clearing it first, so rows left over from
                    // the bank query could count as matches, depending on how FillTable treats
                    // existing rows.
                    if (!DB.FillTable(Query, bTrans, ref dtMissCtry))
                    {
                        this.ErrMsg = DB.ErrMsg;
                        bValid = false;
                    }

                    for (Int32 i = 0; i < dtEmpNo.Rows.Count; i++)
                    {
                        DataRow dr4 = dtMissCtry.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper()));
                        if (dr4 == null)
                        {
                            DataRow dr5 = dtMissCurr.NewRow();
                            dr5["EMP_NO"] = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                            dtMissCurr.Rows.Add(dr5);
                        }
                    }
                    ds.Tables.Add(dtMissCurr);

                    objCol = new Dictionary<string, object>();
                    objCol.Add(DB.GetParamSyntax() + "PERIOD", Period);
                    // All exchange rates for the period are returned as they are, without checking
                    // any rate.
                    Query = "SELECT * FROM EXRATE WHERE PERIOD = @PERIOD";
                    if (!DB.FillTable(Query, bTrans, ref dtExRate, objCol))
                    {
                        this.ErrMsg = DB.ErrMsg;
                        bValid = false;
                    }
                    ds.Tables.Add(dtExRate);
                }

                DataColumn col01 = new DataColumn("EMP_NO", typeof(string));
                DataColumn col02 = new DataColumn("MESSAGE", typeof(string));
                DataTable tmpTermination = new DataTable();
                tmpTermination.Columns.Add(col01);
                tmpTermination.Columns.Add(col02);
                tmpTermination.TableName = "Termination";

                DataTable dtTmpEmpTermination = new DataTable();

                Query = @"SELECT RTRIM(EMP_NO)EMP_NO, LAST_PAYMENT_DATE  FROM EMPLOYEE 
 WHERE EMP_NO IN ('" + empNos + "')";

                // Unlike the other queries, this one uses DB.dbTrans instead of bTrans, and it
                // throws on error instead of setting bValid.
                DB.FillTable(Query, DB.dbTrans, dtTmpEmpTermination);
                if (DB.ErrMsg.Trim() != String.Empty) { throw new Exception(DB.ErrMsg.Trim()); }

                //  Check for terminated employees with payment date before run date period

                DateTime currPrd = new DateTime(int.Parse(Period.Substring(0, 4)), int.Parse(Period.Substring(4, 2)), 1);
                // currPrdEndDate is the last day of the month before the period. Example: Period
                // 202403 gives 2024-02-29.
                DateTime currPrdEndDate = currPrd.AddDays(-1);
                // The employee list is reduced to distinct numbers so that each termination
                // message appears only once.
                DataTable finalheckTerminatedEmployee = new DataView(dtEmpNo).ToTable(true, new string[] { "EMP_NO" });
                if (finalheckTerminatedEmployee != null && finalheckTerminatedEmployee.Rows.Count > 0)
                {
                    foreach (DataRow row in finalheckTerminatedEmployee.Rows)
                    {
                        DataRow termEmp = dtTmpEmpTermination.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == row["EMP_NO"].ToString().Trim().ToUpper()));
                        if (termEmp != null)
                        {
                            if (termEmp["LAST_PAYMENT_DATE"] != null && termEmp["LAST_PAYMENT_DATE"].ToString().Trim() != string.Empty)
                            {
                                // A date of 1900-01-01 or earlier is treated as no termination
                                // date.
                                if (Convert.ToDateTime(termEmp["LAST_PAYMENT_DATE"]) > Convert.ToDateTime("01/01/1900"))
                                {
                                    // if previous months pay date is found we still need to add to termination list preventing capture for the run for another month 
                                    if (Convert.ToDateTime(termEmp["LAST_PAYMENT_DATE"]) <= currPrdEndDate)
                                    {
                                        DataRow drow = tmpTermination.NewRow();
                                        drow["EMP_NO"] = termEmp["EMP_NO"];
                                        drow["MESSAGE"] = "\r\nEmployee No: " + termEmp["EMP_NO"].ToString().Trim() + "  Already Terminated! " + Convert.ToDateTime(termEmp["LAST_PAYMENT_DATE"]).ToShortDateString();
                                        tmpTermination.Rows.Add(drow);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An employee number that has no EMPLOYEE row is reported as invalid
                            // in the same Termination table.
                            DataRow dr = tmpTermination.NewRow();
                            dr["EMP_NO"] = row["EMP_NO"];
                            dr["MESSAGE"] = "\r\nEmployee No: " + row["EMP_NO"].ToString().Trim().ToString().Trim() + "  is Invalid! ";
                            tmpTermination.Rows.Add(dr);
                        }
                    }

                }
                // Termination is only added when it has rows. The caller must not expect it to be
                // present.
                if (tmpTermination != null && tmpTermination.Rows.Count > 0)
                {
                    ds.Tables.Add(tmpTermination);
                }

                // Validate that staff has overdrawn - check negative allowances not yet ended

                dtMissCtry = new DataTable();
                DateTime dt = DateTime.ParseExact(Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                dt = dt.AddMonths(1);
                // The default period end is the last day of the period month. Example: 202403
                // gives 2024-03-31. It is replaced by pay group dates below, but it is never reset
                // between employees, so a WEEKLY employee keeps the previous employee's end date.
                DateTime currPrdEnd = dt.AddDays(-1);
                for (Int32 i = 0; i < dtEmpNo.Rows.Count; i++)
                {
                    DataRow drowPayGrp = dtPayGroup.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper()));
                    // A missing pay group makes the whole run invalid. Only the last such
                    // employee's message stays in ErrMsg.
                    if (drowPayGrp == null)
                    {
                        String s2 = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                        DataTable dtTmpPayGroup = new DataTable();
                        Query = @"SELECT PAY_GROUP  FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = @tempEmpNo";
                        objCol = new Dictionary<string, object>();
                        objCol.Add(DB.GetParamSyntax() + "tempEmpNo", s2);
                        if (!DB.FillTable(Query, bTrans, ref dtTmpPayGroup, objCol))
                        {
                            this.ErrMsg = DB.ErrMsg;
                            bValid = false;
                        }
                        else
                        {
                            if (dtTmpPayGroup != null && dtTmpPayGroup.Rows.Count > 0)
                                ErrMsg = s2 + ": Pay Group [" + dtTmpPayGroup.Rows[0]["PAY_GROUP"].ToString().Trim() + "] not found";
                            else
                                ErrMsg = s2 + ": Pay Group not found";
                            bValid = false;
                        }
                    }
                    else               // Pay Group EXIST
                    {
                        if (drowPayGrp["PAY_GROUP"].ToString().Trim() == "WEEKLY")
                        {
                            // WEEKLY groups use the row for the requested Cycle. They fall back to
                            // week 1 when that row is missing or has no start or end date.
                            drowPayGrp = dtPayGroup.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper() && x["WEEKNUMBER"].ToString() == Cycle));
                            if (drowPayGrp != null)
                            {
                                if (drowPayGrp["START_DATE"] == DBNull.Value || drowPayGrp["END_DATE"] == DBNull.Value)
                                {
                                    drowPayGrp = dtPayGroup.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper() && x["WEEKNUMBER"].ToString() == "1"));
                                }
                            }
                            else
                            {
                                drowPayGrp = dtPayGroup.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper() && x["WEEKNUMBER"].ToString() == "1"));
                            }
                        }

                        if (drowPayGrp != null)
                        {
                            // If the week-1 fallback also fails, drowPayGrp stays null, and the
                            // reads just below throw NullReferenceException.
                            currPrd = Convert.ToDateTime(drowPayGrp["START_DATE"]);
                            if (drowPayGrp["PAY_GROUP"].ToString().Trim() != "WEEKLY")
                            {
                                // For groups other than WEEKLY, Cycle M ends at MID_DATE and any
                                // other value ends at END_DATE.
                                if (Cycle == "M")
                                    currPrdEnd = Convert.ToDateTime(drowPayGrp["MID_DATE"]);
                                else
                                    currPrdEnd = Convert.ToDateTime(drowPayGrp["END_DATE"]);
                            }
                        }
                        string sIsSemiMth = drowPayGrp["IS_SEMI_MTH"].ToString().Trim();
                        string sStopInd = drowPayGrp["STOP_IND"].ToString().Trim();
                        string sPayGrp = drowPayGrp["PAY_GROUP"].ToString().Trim();
                        // A blank or 1900-01-01 stop date becomes DateTime.MinValue. An empty
                        // STOP_STDATE then always counts as starting before the period.
                        DateTime sStartDate = string.IsNullOrEmpty(drowPayGrp["STOP_STDATE"].ToString().Trim()) ? default(DateTime) :
                            drowPayGrp["STOP_STDATE"].ToString() == "01/01/1900" ? default(DateTime) : Convert.ToDateTime(drowPayGrp["STOP_STDATE"]);
                        DateTime sEndDate = string.IsNullOrEmpty(drowPayGrp["STOP_ENDDATE"].ToString().Trim()) ? default(DateTime) :
                            drowPayGrp["STOP_ENDDATE"].ToString() == "01/01/1900" ? default(DateTime) : Convert.ToDateTime(drowPayGrp["STOP_ENDDATE"]);

                        // skip the allowance check for employees stopped for the whole period or not paid in the mid cycle
                        if ((sStopInd == "E" && (sStartDate <= currPrd && sEndDate >= currPrdEnd)) || (Cycle == "M" && sIsSemiMth != "T"))
                            ;
                        else
                        {
                            objCol = new Dictionary<string, object>();
                            objCol.Add(DB.GetParamSyntax() + "LastDateOfPeriod", currPrdEnd);
                            // This runs once per employee. It finds negative allowance amounts
                            // that have an end date after the period end, or no end date, for
                            // employees whose last payment date is on or before the period end.
                            Query = @"  SELECT DISTINCT EMPLOYEE.EMP_NO, RTRIM(ALLOW_CODE)ALLOW_CODE, ENDDATE,EMPLOYEE.LAST_PAYMENT_DATE FROM EMP_ALW,EMPLOYEE WHERE EMPLOYEE.EMP_NO IN ('" + dtEmpNo.Rows[i]["EMP_NO"].ToString().Replace("'", "''") + @"')
 AND(ENDDATE > @LastDateOfPeriod OR ISNULL(ENDDATE, '') = '') 
 AND EMPLOYEE.LAST_PAYMENT_DATE <= @LastDateOfPeriod
 AND EMPLOYEE.EMP_NO = EMP_ALW.EMP_NO AND ISNULL(AMT,0) < 0 
 GROUP BY EMPLOYEE.EMP_NO,RTRIM(ALLOW_CODE), ENDDATE,EMPLOYEE.LAST_PAYMENT_DATE";

                            if (!DB.FillTable(Query, bTrans, ref dtMissCtry, objCol))
                            {
                                this.ErrMsg = DB.ErrMsg;
                                bValid = false;
                            }

                            foreach (DataRow dr in dtMissCtry.Rows)
                            {
                                DataRow dr2 = dtValidPeriodEmpAllowance.NewRow();
                                dr2["EMP_NO"] = dr["EMP_NO"];
                                String AlwCode = dr["ALLOW_CODE"].ToString().Trim();
                                if (dtValidatePayroll != null && dtValidatePayroll.Rows.Count > 0)
                                {
                                    // AlwCode is placed inside a quoted Select filter, so a code
                                    // containing a quote would break the expression.
                                    DataRow[] rows = dtValidatePayroll.Select("ALLOW_CODE='" + AlwCode + "'");
                                    if (rows != null && rows.Length > 0)
                                    {
                                        continue;
                                    }
                                }
                                DateTime lastDate = string.IsNullOrEmpty(dr["LAST_PAYMENT_DATE"].ToString().Trim()) ? default(DateTime) :
                                          dr["LAST_PAYMENT_DATE"].ToString() == "01/01/1900" ? default(DateTime) : Convert.ToDateTime(dr["LAST_PAYMENT_DATE"]);
                                // Rows whose last payment date falls before the login month of the
                                // login year are not reported. The test compares year and month
                                // separately, so a date in December of an earlier year is still
                                // reported when the login month is December or earlier.
                                if (lastDate.Year > 1900 && lastDate.Year <= Convert.ToInt32(LoginSession.Year) && lastDate.Month < Convert.ToInt32(LoginSession.Month))
                                {

                                }
                                else
                                {
                                    // An empty ENDDATE, or one in 1900 or earlier, gives the
                                    // message without an end date part.
                                    if (dr["ENDDATE"].ToString() == "" || Convert.ToDateTime(dr["ENDDATE"]).Year <= 1900)
                                        dr2["MESSAGE"] = "\r\nEmployee No: " + dr["EMP_NO"].ToString().Trim() + ". Allowance Code [" + AlwCode + "].";
                                    else
                                        dr2["MESSAGE"] = "\r\nEmployee No: " + dr["EMP_NO"].ToString().Trim() + ". Allowance Code [" + AlwCode + "] End Date! " + Convert.ToDateTime(dr["ENDDATE"]).ToShortDateString();
                                    dtValidPeriodEmpAllowance.Rows.Add(dr2);
                                }
                            }
                        }
                    }
                }

                ds.Tables.Add(dtValidPeriodEmpAllowance);

                // ----------------------------------------------------------
                // get employees with invalid hours work, dayrate formula code or nplrate formula code in employee table
                dtMissCtry = new DataTable();

                // setup structure to store invalid employee
                DataTable dtValidateEmpSettings = colEmpNo.Table.Clone();
                dtValidateEmpSettings.TableName = "dtEmpSetting";
                dtValidateEmpSettings.Columns.Add(new DataColumn("IS_HRS_WORK_PERYEAR_VALID", typeof(bool)));
                dtValidateEmpSettings.Columns.Add(new DataColumn("IS_DAYRATE_FMLR_CODE_VALID", typeof(bool)));
                dtValidateEmpSettings.Columns.Add(new DataColumn("IS_NPLRATE_FMLR_CODE_VALID", typeof(bool)));

                // get required records
                Query = @"SELECT EMP_NO,HRS_WORK_PERYEAR,DAYRATE_FMLR_CODE,NPLRATE_FMLR_CODE FROM EMPLOYEE WHERE EMP_NO IN ('" + empNos + "') ";

                // objCol at this point holds whatever was last set, possibly a LastDateOfPeriod or
                // tempEmpNo parameter. This query does not use it.
                if (!DB.FillTable(Query, bTrans, ref dtMissCtry, objCol))
                {
                    this.ErrMsg = DB.ErrMsg;
                    bValid = false;
                }

                foreach (DataRow dr in dtMissCtry.Rows)
                {
                    bool bHrsWorkPerYear = true;
                    bool bDayRateFmlaCode = true;
                    bool bNplRateFmlaCode = true;

                    // Hours per year must parse as a decimal and be above zero. Blank, text and 0
                    // all fail.
                    if (!decimal.TryParse(dr["HRS_WORK_PERYEAR"].ToString().Trim(), out decimal fHrsWorkPerYear) || fHrsWorkPerYear <= 0)
                    {
                        bHrsWorkPerYear = false;
                    }

                    if (string.IsNullOrEmpty(dr["DAYRATE_FMLR_CODE"].ToString().Trim()) || dr["DAYRATE_FMLR_CODE"].ToString().Trim() == "")
                    {
                        bDayRateFmlaCode = false;
                    }

                    if (string.IsNullOrEmpty(dr["NPLRATE_FMLR_CODE"].ToString().Trim()) || dr["NPLRATE_FMLR_CODE"].ToString().Trim() == "")
                    {
                        bNplRateFmlaCode = false;
                    }

                    // employee is not valid if any one of the above settings fails
                    if (!bHrsWorkPerYear || !bDayRateFmlaCode || !bNplRateFmlaCode)
                    {
                        DataRow drEmpSetting = dtValidateEmpSettings.NewRow();
                        drEmpSetting["EMP_NO"] = dr["EMP_NO"].ToString().Trim();
                        drEmpSetting["IS_HRS_WORK_PERYEAR_VALID"] = bHrsWorkPerYear;
                        drEmpSetting["IS_DAYRATE_FMLR_CODE_VALID"] = bDayRateFmlaCode;
                        drEmpSetting["IS_NPLRATE_FMLR_CODE_VALID"] = bNplRateFmlaCode;

                        dtValidateEmpSettings.Rows.Add(drEmpSetting);
                    }
                }

                ds.Tables.Add(dtValidateEmpSettings);
                // ----------------------------------------------------------
            }
            // Disposing dtEmpNo also affects the caller's table, so the caller must not use it
            // after this call.
            dtMissCtry.Dispose();
            if (dtEmpNo != null) dtEmpNo.Dispose();
            dtMissCal.Dispose();

            return bValid;
        }
        #endregion

    }
}
