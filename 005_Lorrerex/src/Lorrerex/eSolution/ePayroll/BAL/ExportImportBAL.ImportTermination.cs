/*
 * Imports one employee termination. It reads the employee's stored record and company defaults,
 * then inserts a termination row or updates the one already held for the same employee and
 * termination date. When the termination takes effect on or before today, or the Oracle flag is
 * set, it also marks the employee terminated. It then closes the latest progression record as
 * resigned or adds a resigned one, and updates the service record for the termination month. When
 * the termination date is not today, it deletes the following service periods, and when the last
 * payment falls in a later year it rebuilds that year's periods from the latest service row.
 */
namespace Lorrerex.eSolution.ePayroll.BAL
{
    using BO;
    using DAL;
    using System;
    using System.Data;
    using EpayrollServiceLibrary;

    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Fills TerObj from the stored employee row, so several incoming values are replaced
        /// before saving. TerID is passed back to the caller: it comes from the insert, or, on the
        /// Oracle path, from the existing row's ID. All exceptions are rethrown to the caller.
        /// </summary>
        public bool ImportTerminationRecord(TERMINATION_OBJ TerObj, AccessTokenDB accessTokenDB, ref int TerID, bool IsOracle, bool bUpdateSubCode = false)
        {
            bool flag = false;
            ImportModuleDAL idal = new ImportModuleDAL();
            DataTable table = new DataTable();
            bool isStatusTemi = false;
            AccessToken accessToken = new AccessToken();
            accessToken = AccessTokenConvert(accessTokenDB);
            try
            {
                EMPLOYEE_OBJ emp = new EMPLOYEE_OBJ();
                emp.EMP_NO = TerObj.EMP_NO;
                // The employee lookup uses only EMP_NO. Every later date and code decision depends
                // on the first row returned here.
                table = idal.LOAD_EMPLOYEE_ALL_BY_EMPNO(emp, dbconn);
                // TerID is reset only after the employee lookup returns. A failure before this
                // point leaves the caller's value unchanged.
                TerID = 0;
                string payGroup = "";
                string subReasonTermiantionCode = string.Empty;
                // If no employee row is found, emp keeps default dates. The service-year step
                // below is then skipped.
                if (table.Rows.Count > 0)
                {
                    DataRow row = table.Rows[0];
                    emp.HIRED_DATE = Convert.ToDateTime(table.Rows[0]["HIRED_DATE"]);
                    // Throughout this file, a blank value or the text "01/01/1900" is stored as
                    // default(DateTime). default(DateTime) is the "no date" value, and later
                    // checks compare against new DateTime().
                    if (!string.IsNullOrEmpty(table.Rows[0]["LAST_PAYMENT_DATE"].ToString().Trim())) { if (!(table.Rows[0]["LAST_PAYMENT_DATE"].ToString() == "01/01/1900")) { emp.LAST_PAYMENT_DATE = Convert.ToDateTime(table.Rows[0]["LAST_PAYMENT_DATE"]); } else emp.LAST_PAYMENT_DATE = new DateTime(); } else emp.LAST_PAYMENT_DATE = new DateTime();
                    if (!string.IsNullOrEmpty(table.Rows[0]["TERMINATION_DATE"].ToString().Trim())) { if (!(table.Rows[0]["TERMINATION_DATE"].ToString() == "01/01/1900")) { emp.TERMINATION_DATE = Convert.ToDateTime(table.Rows[0]["TERMINATION_DATE"]); } else emp.TERMINATION_DATE = new DateTime(); } else emp.TERMINATION_DATE = new DateTime();

                    // Catches parsed dates at or before year 1900 that did not match the exact
                    // text test above. Each one is folded into the same "no date" value.
                    if (emp.LAST_PAYMENT_DATE.Year <= 1900) emp.LAST_PAYMENT_DATE = new DateTime();
                    if (emp.TERMINATION_DATE.Year <= 1900) emp.TERMINATION_DATE = new DateTime();

                    if (!string.IsNullOrEmpty(table.Rows[0]["DOB"].ToString().Trim())) { if (!(table.Rows[0]["DOB"].ToString() == "01/01/1900")) { emp.DOB = Convert.ToDateTime(table.Rows[0]["DOB"]); } else emp.DOB = new DateTime(); } else emp.DOB = new DateTime();

                    emp.TERMINATION_STATUS = table.Rows[0]["TERMINATION_STATUS"].ToString().Trim();

                    // The stored reason code replaces the incoming one. It is also the code
                    // embedded in the sub-reason string built below.
                    TerObj.REASON_TERMINATE_CODE = table.Rows[0]["REASON_TERMINATE_CODE"].ToString();

                    // The incoming notice period survives only when the stored one is blank after
                    // trimming.
                    TerObj.NOTICE_PRD = (table.Rows[0]["NOTICE_PRD"].ToString().Trim() == string.Empty) ? TerObj.NOTICE_PRD : table.Rows[0]["NOTICE_PRD"].ToString().Trim();
                    // The stored termination date overwrites the imported one, so all later date
                    // logic uses the database value.
                    TerObj.TERMINATION_DATE = emp.TERMINATION_DATE;
                    // With no last payment date, the termination date is used instead.
                    TerObj.LAST_PAYMENT_DATE = (emp.LAST_PAYMENT_DATE == new DateTime()) ? emp.TERMINATION_DATE : emp.LAST_PAYMENT_DATE;

                    payGroup = table.Rows[0]["PAY_GROUP"].ToString().Trim();

                    if (bUpdateSubCode)
                    {
                        subReasonTermiantionCode = table.Rows[0]["SUB_REASON_TERMINATE_CODE"].ToString().Trim();
                        // Example: reason "R1" and sub-reason "S2" produce "TER_R1_S2". A blank
                        // sub-reason still leaves the trailing underscore, giving "TER_R1_".
                        TerObj.SubReasonTerminationCode1 = "TER_" + TerObj.REASON_TERMINATE_CODE + "_" + subReasonTermiantionCode;
                    }

                    emp.COMPANY_CODE = table.Rows[0]["COMPANY_CODE"].ToString().Trim();
                }

                // Service length is computed only when both hire and termination dates are real.
                // Otherwise SERVICE_YEAR keeps whatever TerObj already held.
                if ((emp.HIRED_DATE != new DateTime()) && (emp.TERMINATION_DATE != new DateTime()))
                {
                    TerObj.SERVICE_YEAR = idal.CAL_SERVICE_YEAR_AND_MONTH(emp.HIRED_DATE, emp.TERMINATION_DATE);
                }

                ImportModule EpsObj = new ImportModule();
                ImportModuleDAL Epsdal = new ImportModuleDAL();
                EpsObj.EP_OBJ.COMPANYCODE = emp.COMPANY_CODE;
                // Company defaults are looked up by the company code read from the employee row.
                DataTable CompDefaultTable = Epsdal.LOAD_COMPANY_DEFAULT(EpsObj.EP_OBJ, dbconn);
                if (CompDefaultTable != null && CompDefaultTable.Rows.Count > 0)
                {
                    // A blank retirement age becomes 0. If no default row exists, RETIRE_AGE is
                    // left as set on the new ImportModule object.
                    EpsObj.EE_OBJ.RETIRE_AGE = (CompDefaultTable.Rows[0]["RETIRE_AGE"].ToString().Trim() == "") ? 0 : Convert.ToDecimal(CompDefaultTable.Rows[0]["RETIRE_AGE"]);

                }

                // The round trip through ToShortDateString drops the time of day, leaving today at
                // midnight. The same step is used in the comparisons below, so they are by
                // calendar day.
                emp.RESIGN_CREATION_DATE = Convert.ToDateTime(DateTime.Now.ToShortDateString());

                // A termination dated today or earlier is effective now, and the employee status
                // becomes "TD". A default (blank) termination date also passes this test, because
                // it is earlier than any real day.
                if (TerObj.TERMINATION_DATE <= Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                {
                    isStatusTemi = true;
                    emp.TERMINATION_STATUS = "TD";
                }


                emp.PERIOD = TerObj.PERIOD;
                // Age is worked out from date of birth for the period supplied on the import
                // record.
                TerObj.AGE = idal.GET_AGE_DOB(emp.DOB, emp.PERIOD);

                emp.RETIRE_AGE = EpsObj.EE_OBJ.RETIRE_AGE;
                // The retirement date is derived from date of birth and the company's retirement
                // age. With no company default the age is 0.
                emp.RETIRE_AGE_DATE = GetRetirementDate(emp.DOB, emp.RETIRE_AGE);

                // A termination already stored for this employee and date is updated rather than
                // duplicated. Updating clears isStatusTemi, so on a re-import the employee and
                // service records are touched only on the Oracle path.
                DataTable TerminatedDT = idal.LOAD_BY_EMP_NO_AND_TERMINATION_DATE(emp, dbconn);
                if (TerminatedDT != null && TerminatedDT.Rows.Count > 0)
                {
                    idal.UPDATE_TERMINATION(TerObj, dbconn);
                    isStatusTemi = false;

                    if (IsOracle)
                    {
                        // On Oracle, TerID comes from the existing row's ID column rather than
                        // from an insert.
                        TerID = Convert.ToInt32(TerminatedDT.Rows[0]["ID"]);
                    }
                }
                else
                    idal.INSERT_TERMINATION(TerObj, ref TerID, dbconn, bUpdateSubCode);

                // Follow-up updates run for a newly effective termination, or always when IsOracle
                // is true, including after an update of an existing row.
                if (isStatusTemi || IsOracle)
                {
                    idal.UPDATE_EMPLOYEE_BY_TERMINATION(emp, dbconn);

                    EMPPROS_OBJ obj = new EMPPROS_OBJ();
                    obj.EMP_NO = TerObj.EMP_NO;
                    table = new DataTable();
                    // Only the top progression row for the employee is read. `table` now holds
                    // this row, not the employee row, and `table.Rows[0]` below refers to the same
                    // row as `dr`.
                    table = idal.LOAD_TOP_EMP_PROS_BY_EMP_NO(obj, dbconn);
                    if (table != null && table.Rows.Count > 0)
                    {
                        DataRow dr = table.Rows[0];
                        obj = new EMPPROS_OBJ();
                        obj.EMP_NO = TerObj.EMP_NO;
                        // Progression date, pay effective date and creation date are all pinned to
                        // the termination date.
                        obj.PROGRESSION_DATE = TerObj.TERMINATION_DATE;
                        obj.PAY_EFFECTIVE_DATE = TerObj.TERMINATION_DATE;
                        obj.CREATION_DATE =  TerObj.TERMINATION_DATE;
                        obj.LASTUPDATEDATE = DateTime.Now;
                        obj.CODE = dr["CODE"].ToString().Trim();
                        obj.TER_ID = TerID;

                        // Comparison is case-insensitive through ToUpper. If the latest
                        // progression is already resigned, purged or terminated, only that row is
                        // updated and linked to TerID.
                        if (obj.CODE.ToUpper() == "RESIGNED" || obj.CODE.ToUpper() == "PURGE" || obj.CODE.ToUpper() == "TERM")
                        {
                            idal.UPDATE_TERMINATE_EMP_PROS(obj, dbconn);
                        }
                        else
                        {
                            // Otherwise a new "RESIGNED" progression is built as a copy of the
                            // latest row's organisational fields.
                            obj.CODE = "RESIGNED";
                            obj.DEPARTMENT = dr["DEPARTMENT"].ToString();
                            obj.SALARY_SCALE = dr["SALARY_SCALE"].ToString();
                            obj.SECTION = dr["SECTION"].ToString();
                            obj.JOBGRADE = dr["JOBGRADE"].ToString();
                            obj.CATEGORY = dr["CATEGORY"].ToString();
                            obj.OCCUPATION = dr["OCCUPATION"].ToString();
                            obj.GRADE = dr["GRADE"].ToString();
                            obj.JOBLEVEL = dr["JOBLEVEL"].ToString();
                            obj.COSTCENTRE = dr["COST_CENTRE"].ToString();
                            obj.DIVISION = dr["DIVISION"].ToString();
                            obj.CLASSIFICATION_CODE = dr["CLASSIFICATION_CODE"].ToString();
                            obj.COMPANYCODE = dr["COMPANYCODE"].ToString().Trim();
                            if (dr["INCRE_REVIEW_DATE"] != DBNull.Value)
                            {
                                obj.INCRE_REVIEW_DATE = (!string.IsNullOrEmpty(dr["INCRE_REVIEW_DATE"].ToString().Trim())) ? ((dr["INCRE_REVIEW_DATE"].ToString() == "01/01/1900") ? new DateTime() : Convert.ToDateTime(dr["INCRE_REVIEW_DATE"])) : new DateTime();
                            }
                            if (dr["NEXT_INCR_DATE"] != DBNull.Value)
                            {
                                obj.NEXT_INCR_DATE = (!string.IsNullOrEmpty(dr["NEXT_INCR_DATE"].ToString().Trim())) ? ((dr["NEXT_INCR_DATE"].ToString() == "01/01/1900") ? new DateTime() : Convert.ToDateTime(dr["NEXT_INCR_DATE"])) : new DateTime();
                            }
                            obj.CODE = (obj.CODE == string.Empty) ? "RESIGNED" : obj.CODE;
                            // The salary carries over unchanged: old and new salary both take the
                            // row's NEW_SALARY. The increment is 0 and the percentage is 100.
                            // Blank numeric columns become 0.
                            obj.NEW_SALARY = string.IsNullOrEmpty(dr["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(dr["NEW_SALARY"]);
                            obj.INCREMENT_AMT = 0;
                            obj.OLD_SALARY = string.IsNullOrEmpty(dr["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(dr["NEW_SALARY"]);
                            obj.SALTYPE = dr["SALTYPE"].ToString();
                            obj.PERCENTAMT = 100;
                            obj.IS_DELETE = "0";
                            obj.PAY_GROUP = dr["PAY_GROUP"].ToString();
                            // The pay components are copied from the same top progression row,
                            // with blanks read as 0.
                            obj.NVC = string.IsNullOrEmpty(table.Rows[0]["NVC"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["NVC"]);
                            obj.NVCACCUM = string.IsNullOrEmpty(table.Rows[0]["NVCACCUM"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["NVCACCUM"]);
                            obj.NVCPERCENT = string.IsNullOrEmpty(table.Rows[0]["NVCPERCENT"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["NVCPERCENT"]);
                            obj.AIPERCENT = string.IsNullOrEmpty(table.Rows[0]["AIPERCENT"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["AIPERCENT"]);
                            obj.ANNUALINC = string.IsNullOrEmpty(table.Rows[0]["ANNUALINC"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["ANNUALINC"]);
                            obj.NVCMAX = string.IsNullOrEmpty(table.Rows[0]["NVCMAX"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["NVCMAX"]);
                            obj.EXTRA_SALARY1 = string.IsNullOrEmpty(table.Rows[0]["EXTRA_SALARY1"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["EXTRA_SALARY1"]);
                            obj.EXTRA_SALARY2 = string.IsNullOrEmpty(table.Rows[0]["EXTRA_SALARY2"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["EXTRA_SALARY2"]);
                            obj.EXTRA_SALARY3 = string.IsNullOrEmpty(table.Rows[0]["EXTRA_SALARY3"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["EXTRA_SALARY3"]);
                            obj.EXTRA_SALARY4 = string.IsNullOrEmpty(table.Rows[0]["EXTRA_SALARY4"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["EXTRA_SALARY4"]);
                            obj.EXTRA_SALARY5 = string.IsNullOrEmpty(table.Rows[0]["EXTRA_SALARY5"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["EXTRA_SALARY5"]);
                            obj.EXTRA_SALARY6 = string.IsNullOrEmpty(table.Rows[0]["EXTRA_SALARY6"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["EXTRA_SALARY6"]);
                            obj.EXTRA_SALARY7 = string.IsNullOrEmpty(table.Rows[0]["EXTRA_SALARY7"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["EXTRA_SALARY7"]);
                            obj.EXTRA_SALARY8 = string.IsNullOrEmpty(table.Rows[0]["EXTRA_SALARY8"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["EXTRA_SALARY8"]);
                            obj.EXTRA_SALARY9 = string.IsNullOrEmpty(table.Rows[0]["EXTRA_SALARY9"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["EXTRA_SALARY9"]);
                            obj.EXTRA_SALARY10 = string.IsNullOrEmpty(table.Rows[0]["EXTRA_SALARY10"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["EXTRA_SALARY10"]);
                            obj.EXTRA_SALARY11 = string.IsNullOrEmpty(table.Rows[0]["EXTRA_SALARY11"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["EXTRA_SALARY11"]);
                            obj.EXTRA_SALARY12 = string.IsNullOrEmpty(table.Rows[0]["EXTRA_SALARY12"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["EXTRA_SALARY12"]);
                            obj.GROSSWAGE = string.IsNullOrEmpty(table.Rows[0]["GROSS_PAY"].ToString()) ? 0 : Convert.ToDouble(table.Rows[0]["GROSS_PAY"]);
                            obj.IS_TORMENEX_APPLICATION = TerObj.IS_TORMENEX_APPLICATION;
                            // The new progression row is linked to the termination row saved
                            // above.
                            obj.TER_ID = TerID;

                            idal.INSERT_EMPPROS_COMPLETE(obj, dbconn);
                        }
                    }

                    // `obj` here is either the first or the rebuilt progression object. Both carry
                    // EMP_NO, and that field is what keys the service update.
                    obj.EMPSTATUS = "TD";
                    // The period is year followed by a two-digit month. For example, month 3 is
                    // padded to "03", giving the year followed by "03".
                    obj.PERIOD = emp.TERMINATION_DATE.Year.ToString() + emp.TERMINATION_DATE.Month.ToString().PadLeft(2, '0');
                    obj.RESIGN_CREATION_DATE = emp.TERMINATION_DATE;
                    // Marks the service record for the termination month as resigned, dated at the
                    // termination date.
                    idal.UPDATE_RESIGN_CREATE_EMPSERV(obj, dbconn);

                    // If the termination date is today, the cleanup of later periods is skipped
                    // entirely.
                    if (emp.TERMINATION_DATE != Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                    {
                        // The period is set to December of the termination year. Service rows
                        // after that point are deleted for this employee.
                        emp.PERIOD = emp.TERMINATION_DATE.Year.ToString() + "12";
                        idal.DELETE_EMPSERV_NEXT_BY_EMP_NO_AND_PERIOD(emp, dbconn);

                        // Runs only when the last payment falls in a later calendar year than the
                        // termination. That year's service periods are rebuilt.
                        if (emp.LAST_PAYMENT_DATE.Year > emp.TERMINATION_DATE.Year)
                        {
                            Period PeriodObj_st = new Period();
                            Period PeriodObj_ed = new Period();

                            PeriodObj_st.Year = emp.LAST_PAYMENT_DATE.Year.ToString();
                            PeriodObj_st.Month = "01";

                            PeriodObj_ed.Year = emp.LAST_PAYMENT_DATE.Year.ToString();
                            PeriodObj_ed.Month = "12";

                            System.Collections.Generic.List<Period> PeriodObj = new System.Collections.Generic.List<Period>();
                            // Both ends of the range are the last payment year, so the list holds
                            // that year's periods in the order PERIOD_IN_YEAR_RANGE returns them.
                            PeriodObj = idal.PERIOD_IN_YEAR_RANGE(emp.LAST_PAYMENT_DATE.Year, emp.LAST_PAYMENT_DATE.Year);
                            // The latest service row for the employee becomes the template for
                            // every rebuilt period.
                            table = idal.LOAD_TOP_EMPSERV_BY_EMPNO(obj, dbconn);
                            if (table != null && table.Rows.Count > 0)
                            {
                                // Without a template row or any periods, nothing is deleted or
                                // inserted.
                                if (PeriodObj.Count > 0)
                                {
                                    // The first and last list entries bound the deletion. Existing
                                    // rows for those periods are removed before the inserts, so no
                                    // period is stored twice.
                                    obj.PERIOD = PeriodObj[0].Value;
                                    obj.PERIOD2 = PeriodObj[PeriodObj.Count - 1].Value;
                                    idal.DELETE_EMPSERV_PERIOD_FROM_TO_EMP_NO(obj, dbconn);

                                    for (int i = 0; i < PeriodObj.Count; i++)
                                    {
                                        // Every period copies the same template row, so the
                                        // periods differ only in PERIOD, AGE and creation time.
                                        DataRow dr = table.Rows[0];
                                        obj = new EMPPROS_OBJ();
                                        obj.EMP_NO = emp.EMP_NO;
                                        obj.PERIOD = PeriodObj[i].Value;
                                        obj.CODE = dr["CODE"].ToString();
                                        obj.NEW_SALARY = string.IsNullOrEmpty(dr["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(dr["NEW_SALARY"]);
                                        obj.OLD_SALARY = string.IsNullOrEmpty(dr["OLD_SALARY"].ToString()) ? 0 : Convert.ToDouble(dr["OLD_SALARY"]);
                                        obj.COSTCENTRE = dr["COST_CENTRE"].ToString();
                                        obj.CATEGORY = dr["CATEGORY"].ToString();
                                        obj.DEPARTMENT = dr["DEPARTMENT"].ToString();
                                        obj.OCCUPATION = dr["OCCUPATION"].ToString();
                                        obj.SECTION = dr["SECTION"].ToString();
                                        obj.DIVISION = dr["DIVISION"].ToString();
                                        obj.GRADE = dr["GRADE"].ToString();
                                        obj.JOBLEVEL = dr["JOBLEVEL"].ToString();
                                        obj.GROSSWAGE = string.IsNullOrEmpty(dr["GROSS_WAGE"].ToString()) ? 0 : Convert.ToDouble(dr["GROSS_WAGE"]);
                                        obj.CREATION_DATE = DateTime.Now;
                                        obj.EMPSTATUS = dr["EMP_STATUS"].ToString();
                                        // Service length is always measured from hire to
                                        // termination, not to each period. Every rebuilt row
                                        // therefore shows the same years and months.
                                        obj.LEN_OF_SVS_YRS = idal.CAL_SERVICE_YEAR(emp.HIRED_DATE, TerObj.TERMINATION_DATE);
                                        obj.LEN_OF_SVS_MTH = idal.CAL_SERVICE_MONTH(emp.HIRED_DATE, TerObj.TERMINATION_DATE);
                                        // A blank INCREMENT_SALARY becomes 0, like the other
                                        // numeric columns here.
                                        obj.INCREMENT_AMT = string.IsNullOrEmpty(dr["INCREMENT_SALARY"].ToString()) ? 0 : Convert.ToDouble(dr["INCREMENT_SALARY"]);
                                        // Blank effective, payment, rejoin and new-hire dates
                                        // become default(DateTime).
                                        obj.EFFECTIVE_DATE = string.IsNullOrEmpty(dr["EFFECTIVE_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(dr["EFFECTIVE_DATE"]);
                                        obj.PAYMENT_DATE = string.IsNullOrEmpty(dr["PAYMENT_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(dr["PAYMENT_DATE"]);
                                        obj.COMPANY = dr["COMPANY"].ToString();
                                        obj.JOBGRADE = dr["JOB_GRADE"].ToString();
                                        obj.OLD_CATEGORY = dr["OLD_CATEGORY"].ToString();
                                        obj.OLD_DEPARTMENT = dr["OLD_DEPARTMENT"].ToString();
                                        obj.OLD_COMPANY = dr["OLD_COMPANY"].ToString();
                                        obj.OLD_SECTION = dr["OLD_SECTION"].ToString();
                                        obj.OLD_COST_CENTRE = dr["OLD_COST_CENTRE"].ToString();
                                        obj.OLD_PROGRESSION = dr["OLD_PROGRESSION"].ToString();
                                        obj.OLD_SCALE = dr["OLD_SCALE"].ToString();
                                        obj.OLD_OCCUPATION = dr["OLD_OCCUPATION"].ToString();
                                        obj.OLD_JOBGRADE = dr["OLD_JOBGRADE"].ToString();
                                        obj.OLD_GRADE = dr["OLD_GRADE"].ToString();
                                        obj.REJOIN_CREATION_DATE = string.IsNullOrEmpty(dr["REJOIN_CREATION_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(dr["REJOIN_CREATION_DATE"]);
                                        obj.NEWHIRE_CREATION_DATE = string.IsNullOrEmpty(dr["NEWHIRE_CREATION_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(dr["NEWHIRE_CREATION_DATE"]);
                                        // Each rebuilt period is stamped with the termination date
                                        // as its resignation date.
                                        obj.RESIGN_CREATION_DATE = emp.TERMINATION_DATE;
                                        // Age is recalculated for each period, so it can step up
                                        // across the year.
                                        obj.AGE = idal.GET_AGE_DOB(emp.DOB, PeriodObj[i].Value);
                                        idal.INSERT_EMPSERV_COMPLTE(obj, dbconn);
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;

            }
            return flag;
        }
    }
}
