/*
 * Applies one global-change request, which sets a new value for one column of one employee's
 * record, and then makes the follow-on writes that the changed column needs.
 * UpdateGlobalWithTableAndColumn routes on TABLE_NAME and COLUMN_NAME. Employee master columns,
 * progression codes, allowance codes in payroll transactions and employment shift flags each have
 * their own block, and several columns also trigger recalculated dates, calendar rebuilding or
 * scheme history rows. Every data access call runs on zo; when zo is null on entry, the method
 * opens its own connection and transaction and commits, rolls back and closes them itself.
 * GetRetirementDate supplies the retirement date used when the company changes.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.Class;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class SQLBAL : BaseBAL, ISQLBAL
    {
       #region Methods

        /// <summary>
        /// Returns the message from the termination save when COLUMN_NAME is TERMINATION_DATE,
        /// "skip" when an ALLOWNCE change finds no matching transaction, and an empty string
        /// otherwise. The TABLE_NAME checks are separate ifs, not else-ifs. The EMPLOYEE block can
        /// only rename TABLE_NAME to EMPMISC or EMP_PAYITEM_MY, so at most one table block runs per
        /// call.
        /// </summary>
        public string UpdateGlobalWithTableAndColumn(GlobalChangeSchema obj, AccessTokenDB accesstoken)
            {
            // The converted token is only used when this call opens its own connection below.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            SQLDAL sqldal = new SQLDAL();
            // Holds the value read back before an update; it becomes the audit's OldValue in the
            // EMPLOYEE and EMP_PROS blocks.
            string result = string.Empty;
            AuditItem objAudit = new AuditItem();
            GlobalTableDAL objGlobalTableDAL = new GlobalTableDAL();
            EmployeeBAL ebal = new EmployeeBAL();

            string message = string.Empty;
            // These dates start as DateTime's default value, which the code below treats as "no
            // date" by comparing against new DateTime().
            DateTime confirmondate = new DateTime();
            DateTime confirmduedate = new DateTime();
            DateTime baseDate = new DateTime();
            DateTime addedDate = new DateTime();
            DateTime expiryDate = new DateTime();
            // True only when this call created the connection; it decides whether commit, rollback
            // and close happen here or are left to whoever set zo.
            bool isUseTransaction = false;
            try
            {
                // A non-null zo means a caller already opened the connection and transaction, so
                // every write below joins that transaction instead of committing on its own.
                if (zo == null)
                {
                    isUseTransaction = true;

                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();


                }

                // The audit item is filled before any branch, so each block only has to add
                // OldValue and a description; NewValue starts as the requested value.
                objAudit.NewValue = obj.COLUMN_VALUE;
                objAudit.TableName = obj.TABLE_NAME;
                objAudit.FieldName = obj.COLUMN_NAME;
                objAudit.Period = obj.Period;
                objAudit.Cycle = obj.Cycle;
                objAudit.UserID = accesstoken.User;
                objAudit.Empno = obj.EMP_NO_VALUE;
                // Every audit row written by this method carries this operation label, whichever
                // table block writes it.
                objAudit.Operation = "Global Change";
                // Before the update, some columns are redirected. IR21 is written to EMPMISC while
                // its audit keeps the EMPLOYEE table name. The two EIS columns and EPF_CLASS go to
                // EMP_PAYITEM_MY, and their audit follows them to that table.
                if (obj.TABLE_NAME == "EMPLOYEE")
                {
                    if (obj.COLUMN_NAME == "IR21") { obj.TABLE_NAME = "EMPMISC"; }
                    if (obj.COLUMN_NAME == "EIS_CLASS" || obj.COLUMN_NAME == "IS_EIS_OLD" || obj.COLUMN_NAME == "EPF_CLASS")
                    { obj.TABLE_NAME = "EMP_PAYITEM_MY"; objAudit.TableName = obj.TABLE_NAME; }

                    EmployeeDAL empdal = new EmployeeDAL();
                    // Reads the current value first, from the possibly redirected table, so the
                    // audit can record it; with no row, result stays empty.
                    DataTable dt =  empdal.GetOldvalueFromGlobalChange(obj, zo);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Only the first column of the first row is taken as the old value.
                        result = dt.Rows[0][0].ToString();
                    }
                    objAudit.OldValue = result;
                    objAudit.Otherdesciption = "Update " + obj.TABLE_NAME;
                    // Termination dates are not audited here. For other columns, an audit row is
                    // written only when old and new differ after trimming and ignoring case, so
                    // "abc " against "ABC" writes nothing and the item is reset. COLUMN_VALUE must
                    // not be null, since ToUpper is called on it.
                    if (obj.COLUMN_NAME != "TERMINATION_DATE")
                    {
                        if (objAudit.NewValue.ToUpper().Trim() != objAudit.OldValue.ToUpper().Trim())
                            objGlobalTableDAL.Audit(objAudit, zo);
                        else
                            objAudit = new AuditItem();
                    }

                    // Changing the pay group rebuilds the employee's working pattern. It copies
                    // the group's weekly detail, takes the group's dates and rates, updates the
                    // employee and progression records, and then regenerates the employee calendar
                    // for the group's date range.
                    if (obj.COLUMN_NAME == "PAY_GROUP")
                    {
                        ImportModuleDAL imddal = new ImportModuleDAL();
                        EmployeeCalendarDAL daocld = new EmployeeCalendarDAL();
                        PAYGROUP_OBJ pg = new PAYGROUP_OBJ();
                        dt = new DataTable();
                        pg.PAY_GROUP = obj.COLUMN_VALUE;
                        pg.EMP_NO = obj.EMP_NO_VALUE;
                        // The year is the first four characters of Period, so "202403" gives 2024.
                        // A shorter or non-numeric Period throws, which rolls everything back if
                        // this call owns the transaction.
                        pg.YEAR = Convert.ToInt32(obj.Period.Substring(0, 4));
                        // The employee's existing pay group detail for the year is deleted first
                        // and then replaced by a copy of the group's rows.
                        imddal.DELETE_EMP_PG_DETAIL(pg, zo);


                        // dt keeps these detail rows after the loop; the calendar fallback further
                        // down walks them as the repeating week pattern.
                        dt = imddal.LOAD_PG_DETAIL(pg, zo);
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DataRow dr1 = dt.Rows[i];
                            pg = new PAYGROUP_OBJ();

                            pg.PAY_GROUP = obj.COLUMN_VALUE;
                            pg.EMP_NO = obj.EMP_NO_VALUE;
                            pg.YEAR = Convert.ToInt32(obj.Period.Substring(0, 4));
                            // Each row is one week of the pattern with up to ten day columns,
                            // which is what lets TOTALDAY describe cycles other than seven days.
                            pg.WEEKNUMBER = (int)Convert.ToInt16(dr1["WEEKNUMBER"]);
                            pg.DAY1 = dr1["DAY1"].ToString();
                            pg.DAY2 = dr1["DAY2"].ToString();
                            pg.DAY3 = dr1["DAY3"].ToString();
                            pg.DAY4 = dr1["DAY4"].ToString();
                            pg.DAY5 = dr1["DAY5"].ToString();
                            pg.DAY6 = dr1["DAY6"].ToString();
                            pg.DAY7 = dr1["DAY7"].ToString();
                            pg.DAY8 = dr1["DAY8"].ToString();
                            pg.DAY9 = dr1["DAY9"].ToString();
                            pg.DAY10 = dr1["DAY10"].ToString();
                            imddal.INSERT_EMP_PG_DETIAL(pg, zo);
                        }

                        pg = new PAYGROUP_OBJ();
                        pg.PAY_GROUP = obj.COLUMN_VALUE;
                        pg.YEAR = Convert.ToInt32(obj.Period.Substring(0, 4));
                        pg.EMP_NO = obj.EMP_NO_VALUE;
                        // Set when the min/max query yields a real start or end date. Once set,
                        // the master table's STARTDATE and ENDDATE are not used, even if only one
                        // of the two was found.
                        bool _ispgstartenddatenotnull = false;
                        DataTable dt1 = new DataTable();
                        dt1 = imddal.LOAD_MIN_MAX_DATE_PG_MASTER(pg, zo);
                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            // A DBNull or default DateTime counts as missing, so only a date later
                            // than 0001-01-01 is taken.
                            if (dt1.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dt1.Rows[0]["START_DATE"]) > new DateTime())
                            {
                                pg.STARTDATE = Convert.ToDateTime(dt1.Rows[0]["START_DATE"]);
                                _ispgstartenddatenotnull = true;
                            }
                            if (dt1.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dt1.Rows[0]["END_DATE"]) > new DateTime())
                            {
                                pg.ENDDATE = Convert.ToDateTime(dt1.Rows[0]["END_DATE"]);
                                _ispgstartenddatenotnull = true;
                            }
                        }

                        dt1 = new DataTable();
                        dt1 = imddal.LOAD_PG_MASTER(pg, zo);
                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            DataRow dr = dt1.Rows[0];
                            pg.DAILYRATEFORMULA = dr["DAILYRATEFORMULA"].ToString();
                            pg.NPLFORMULA = dr["NPLFORMULA"].ToString();
                            pg.HOURWORKPERYEAR = dr["HOURWORKPERYEAR"].ToString() != string.Empty ? Convert.ToDouble(dr["HOURWORKPERYEAR"]) : 0;
                            pg.DAYWORKPERWEEK = dr["DAYWORKPERWEEK"].ToString() != string.Empty ? Convert.ToDouble(dr["DAYWORKPERWEEK"]) : 0;
                            pg.TOTALDAY = (int)Convert.ToInt16(dr["TOTALDAY"]);
                            if (!_ispgstartenddatenotnull)
                            {

                                pg.STARTDATE = Convert.ToDateTime(dr["STARTDATE"]);
                                pg.ENDDATE = Convert.ToDateTime(dr["ENDDATE"]);
                            }
                        }


                        // Both updates receive the resolved dates and formulas, so they have to
                        // run after the two lookups above.
                        imddal.UPDATE_EMPLOYEE_PAYGROUP(pg, zo);
                        imddal.UPDATE_PAYGROUP_FROM_EMPLOYEE_EMP_PROS(pg, zo);

                        CALENDAR_OBJ calobj = new CALENDAR_OBJ();
                        EmployeeCalendarDAL empcaldal = new EmployeeCalendarDAL();
                        // The generated calendar starts at the resolved start date, so the date
                        // lookups above decide its range.
                        calobj.DATE = pg.STARTDATE;
                        pg.EMP_NO = obj.EMP_NO_VALUE;
                        // If the pay group already has calendar rows for the range, those are
                        // copied to the employee. The pattern walk in the else branch runs only
                        // when the group has none.
                        DataTable docal = empcaldal.LoadEmpCldByFromToTemp(pg.PAY_GROUP, pg.STARTDATE, pg.ENDDATE, zo);
                        if (docal != null && docal.Rows.Count > 0)
                        {
                            Employee emp = new Employee();
                            emp.No = pg.EMP_NO;
                            emp.PayGroup.StartDate = pg.STARTDATE;
                            emp.PayGroup.EndDate = pg.ENDDATE;
                            // Deletes the employee's calendar over the group's start-to-end range
                            // first, then inserts each group row's work code and date, so the
                            // employee's calendar matches the group's day for day.
                            empcaldal.DeleteEmployeeCalendar(emp, zo);
                            for (int c = 0; c < docal.Rows.Count; c++)
                            {
                                emp.Calendar.WorkCode = docal.Rows[c]["WORKCODE"].ToString();
                                emp.Calendar.Date = Convert.ToDateTime(docal.Rows[c]["DATE"]);
                                empcaldal.InsertEmployeeCalendar(emp.Calendar, zo);

                            }
                        }
                        else
                        {
                            // Loads the employee's existing calendar rows in the range once, so
                            // each generated day can update its row by ID instead of inserting a
                            // second row for that date.
                            DataTable dtcal = daocld.LoadIDByFromTo(pg.EMP_NO, pg.STARTDATE, pg.ENDDATE, zo);
                            // Walks the pattern from the start date, one day per column, week row
                            // after week row, repeating from the first row until the end date is
                            // passed. With TOTALDAY 5, two rows and 1 to 12 January: row one gives
                            // 1 to 5, row two gives 6 to 10, and row one again gives 11 and 12.
                            // The rest of that pass is skipped before the loop ends.
                            while (calobj.DATE <= pg.ENDDATE && dt.Rows.Count > 0 && pg.TOTALDAY > 0)
                            {
                                for (int i = 0; i < dt.Rows.Count; i++)
                                {
                                    for (int d = 0; d < pg.TOTALDAY; d++)
                                    {
                                        // For a cycle other than seven days, the work code is
                                        // taken by column position d; for a seven-day cycle, the
                                        // column comes from the calendar object's
                                        // DAY_OF_WEEK_START.
                                        if (pg.TOTALDAY != 7)
                                        {
                                            calobj.WORKCODE = dt.Rows[i][d].ToString();
                                        }
                                        else
                                        {
                                            calobj.WORKCODE = dt.Rows[i][calobj.DAY_OF_WEEK_START].ToString();
                                        }

                                        calobj.EMP_NO = obj.EMP_NO_VALUE;
                                        // The date only advances while still within range, so
                                        // columns past ENDDATE in the last pass write nothing.
                                        if (calobj.DATE <= pg.ENDDATE)
                                        {
                                            if (dtcal != null && dtcal.Rows.Count > 0)
                                            {
                                                // Takes the first existing row with the same date.
                                                // If one is found, its work code is overwritten by
                                                // ID; otherwise a new row is inserted.
                                                var searchResult =
                                                    (from s in dtcal.AsEnumerable()
                                                     where Convert.ToDateTime(s["DATE"]) == calobj.DATE
                                                     select s).FirstOrDefault();

                                                if (searchResult != null)
                                                {
                                                    imddal.UPDATE_EMP_CLD_BYID(Convert.ToInt32(searchResult["ID"]), calobj.WORKCODE, zo);
                                                }
                                                else
                                                {
                                                    imddal.INSERT_EMP_CLD(calobj, zo);
                                                }
                                            }
                                            else
                                            {
                                                imddal.INSERT_EMP_CLD(calobj, zo);
                                            }
                                            calobj.DATE = calobj.DATE.AddDays(1);
                                        }
                                    }
                                }
                            }
                        }
                        dt1?.Dispose();
                        pg = null;
                        calobj = null;
                        imddal = null;

                    }
                    else if (obj.COLUMN_NAME == "LEAVE_SCHEME")
                    {
                        // Reads the employee's stored leave scheme, hire date, pay group and
                        // company. An empty stored scheme is treated as a first assignment, and a
                        // different one as a change.
                        dt = empdal.GetEmployeeDataForGlobalChangeLs(obj.EMP_NO_VALUE, zo);
                        LeaveBenefitSchemeDAL lebsdal = new LeaveBenefitSchemeDAL();
                        LeavePromoteDAL lpromDal = new LeavePromoteDAL();
                        GlobalChangeSchema leaveObj = new GlobalChangeSchema();
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            string newschemecode = dt.Rows[0]["LEAVE_SCHEME"].ToString().Trim();
                            string oldschemecode = dt.Rows[0]["OLD_LV_SCHEME"].ToString().Trim();
                            DateTime hiredatew = Convert.ToDateTime(dt.Rows[0]["HIRED_DATE"]);
                            string paygroupcode = dt.Rows[0]["PAY_GROUP"].ToString();
                            string company = dt.Rows[0]["COMPANY_CODE"].ToString();
                            // On a first assignment, the employee row is set (one customised
                            // company's path also passes the hire date). A history row of type "L"
                            // with action "N", effective from the hire date, is then inserted, and
                            // its returned key links the promote record inserted next.
                            if (newschemecode == string.Empty)
                            {
                                if (accesstoken.Customize_Company == "LORREVEX")

                                    empdal.UpdateLeaveSchemeChangeDate(obj.EMP_NO_VALUE, obj.COLUMN_VALUE, newschemecode, hiredatew, zo);
                                else
                                    empdal.UpdateLeaveScheme(obj.EMP_NO_VALUE, obj.COLUMN_VALUE, newschemecode, zo);

                                LeaveBenefitScheme lb = new LeaveBenefitScheme();
                                lb.Employee.No = obj.EMP_NO_VALUE;
                                lb.LEAVE_SCHEME = obj.COLUMN_VALUE;
                                lb.ActionCode = "N"; lb.OLD_LV_SCHEME = "";
                                lb.TYPE = "L";
                                lb.LV_EFF_DATE = hiredatew;
                                int fk = lebsdal.InsertLeaveScheme(lb, zo);
                                lb.FK_LV = fk;
                                lpromDal.Insert(lb, zo);
                                // Writes a further audit row that describes the insert, with an
                                // empty old value.
                                objAudit.OldValue = "";
                                objAudit.NewValue = obj.COLUMN_VALUE;
                                objAudit.Otherdesciption = "INSERT";
                                objGlobalTableDAL.Audit(objAudit, zo);
                                //for anni year calendar problem
                                LeaveSetDAL lsdal = new LeaveSetDAL();
                                int period = 0;
                                DataTable dtperiod;
                                // Looks up the PERIOD of the scheme's "ANNU" leave set for the
                                // hire date and company; with no row, period stays 0.
                                dtperiod = lsdal.LoadPeriodByLeaveSet(obj.COLUMN_VALUE, "ANNU", hiredatew, company, zo);
                                if (dtperiod != null && dtperiod.Rows.Count > 0)
                                {
                                    period = Convert.ToInt32(dtperiod.Rows[0]["PERIOD"]);
                                }
                                // The calendar is generated only when the hire year is exactly one
                                // after that period, as with period 2023 and a 2024 hire. With
                                // period 0, this holds only for year 1.
                                if (hiredatew.Year - period == 1)
                                {
                                    // This EmployeeBAL is constructed with zo, unlike the one
                                    // created at the top, and gets a new AccessToken copied field
                                    // by field from the incoming one.
                                    ebal = new EmployeeBAL(zo);
                                    AccessToken token = new AccessToken();
                                    token.SqlServer = accesstoken.SqlServer;
                                    token.CompanyKey = accesstoken.CompanyKey;
                                    token.User.UserID = accesstoken.User;
                                    token.IsEncrypt = accesstoken.IsEncrypt;
                                    token.Customize_Company = accesstoken.Customize_Company;
                                    token.Country = accesstoken.Country;
                                    token.IsLargeEmpCount = accesstoken.IsLargeEmpCount;
                                    token.IsTimesSolution = accesstoken.IsTimesSolution;


                                    Employee e = new Employee();
                                    e.Message1 = "FromLeaveBenefit";
                                    e.No = obj.EMP_NO_VALUE;
                                    e.PayGroup.Period.Year = period.ToString();
                                    e.PayGroup.Employee.No = obj.EMP_NO_VALUE;
                                    e.PayGroup.Code = paygroupcode;
                                    string generatemessage = ebal.GenerateEmployeeCalendar(e, token).ToString();
                                    objAudit.OldValue = obj.OLD_VALUE;
                                    objAudit.NewValue = obj.COLUMN_VALUE;
                                    objAudit.Otherdesciption = "Generate Employee Calendar for Anniversary year.";
                                    objGlobalTableDAL.Audit(objAudit, zo);
                                }
                            }
                            else
                            {
                                // A change is applied only when the stored scheme differs from the
                                // trimmed new value, ignoring case. The latest history row is then
                                // updated, and the key it returns is used to update the linked
                                // promote record. An identical scheme writes nothing.
                                if (newschemecode.ToUpper() != obj.COLUMN_VALUE.Trim().ToUpper())
                                {
                                    empdal.UpdateLeaveScheme(obj.EMP_NO_VALUE, obj.COLUMN_VALUE, newschemecode, zo);
                                    int fkp = lebsdal.UpdateLeaveSchemeLs(newschemecode, obj.COLUMN_VALUE, obj.EMP_NO_VALUE, zo);
                                    lpromDal.UpdateLsByFK_LV(obj.COLUMN_VALUE, fkp, zo);

                                }
                            }
                        }

                    }
                    else if (obj.COLUMN_NAME == "BENEFIT_SCHEME")
                    {
                        // Mirrors the leave scheme handling for the benefit scheme with type "B".
                        // A first assignment inserts a history row effective from the hire date, a
                        // change updates the latest one, and no promote record is involved.
                        dt = empdal.GetEmployeeDataForGlobalChangeBenefitScheme(obj.EMP_NO_VALUE, zo);
                        LeaveBenefitSchemeDAL lebsdal = new LeaveBenefitSchemeDAL();
                        LeavePromoteDAL lpromDal = new LeavePromoteDAL();
                        GlobalChangeSchema leaveObj = new GlobalChangeSchema();
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            string newschemecode = dt.Rows[0]["BENEFIT_SCHEME"].ToString().Trim();
                            string oldschemecode = dt.Rows[0]["OLD_BF_SCHEME"].ToString().Trim();
                            DateTime hiredatew = Convert.ToDateTime(dt.Rows[0]["HIRED_DATE"]);
                            LeaveBenefitScheme lb = new LeaveBenefitScheme();
                            lb.Employee.No = obj.EMP_NO_VALUE;
                            lb.BENEFIT_SCHEME = obj.COLUMN_VALUE;
                            lb.TYPE = "B";
                            if (newschemecode == string.Empty)
                            {
                                lb.OLD_BF_SCHEME = "";
                                lb.BF_EFF_DATE = hiredatew;
                                empdal.UpdateBenefitScheme(lb, zo);
                                int fk = lebsdal.InsertBenefitScheme(lb, zo);
                                objAudit.OldValue = "";
                                objAudit.NewValue = obj.COLUMN_VALUE;
                                objAudit.Otherdesciption = "INSERT";
                                objGlobalTableDAL.Audit(objAudit, zo);
                            }
                            else
                            {
                                if (newschemecode.ToUpper() != obj.COLUMN_VALUE.Trim().ToUpper())
                                {
                                    empdal.UpdateBenefitScheme(lb, zo);
                                    lebsdal.UpdateLatestBenefitScheme(newschemecode, lb.BENEFIT_SCHEME, lb.Employee.No, zo);
                                }
                            }
                        }
                    }
                    else if (obj.COLUMN_NAME == "TERMINATION_DATE")
                    {
                        // Termination is delegated to EmployeeBAL with a fresh token copied from
                        // the incoming one; the string it returns becomes this method's result.
                        EmployeeBAL bal = new EmployeeBAL();
                        AccessToken token = new AccessToken();
                        token.SqlServer = accesstoken.SqlServer;
                        token.CompanyKey = accesstoken.CompanyKey;
                        token.User.UserID = accesstoken.User;
                        token.IsEncrypt = accesstoken.IsEncrypt;
                        token.Customize_Company = accesstoken.Customize_Company;
                        token.Country = accesstoken.Country;
                        token.IsLargeEmpCount = accesstoken.IsLargeEmpCount;
                        token.IsTimesSolution = accesstoken.IsTimesSolution;
                        message = bal.SaveEmployeeTermination(obj, token);
                    }
                    else if (obj.COLUMN_NAME == "EDUCATION_C0DE" || obj.COLUMN_NAME == "EDUCATION_CODE")
                    {
                        // Both spellings of the education column, one written with a zero, reach
                        // this same dedicated update.
                        sqldal.UpdateGlobalEducationCode(obj, zo);
                    }
                    else if ((obj.COLUMN_NAME == "EE_VOLNTRY_FUND" || obj.COLUMN_NAME == "ER_VOLNTRY_FUND") && accesstoken.Country == "MALAYSIA")
                    {
                        // The voluntary fund columns use their own update only when the token's
                        // Country is MALAYSIA; in any other country they fall through to the
                        // generic update below.
                        sqldal.UpdateGlobalEEERVoluntary(obj, zo);
                    }
                    else
                    {
                        // Every other EMPLOYEE column is first written through the generic update,
                        // including the pass, passport, probation, retire age and mid-month
                        // columns handled next.
                        sqldal.UpdateGlobalChange(obj, zo);
                    }

                    // The new value is a whole number of years. The pass expiry is the issue date
                    // plus those years minus one day, so an issue date of 2024-03-15 with 2 gives
                    // 2026-03-14, written as yyyy-MM-dd. An empty issue date skips this derived
                    // update, and a non-integer value throws.
                    if (obj.COLUMN_NAME == "WORKPERMIT_DURATION")
                    {
                        dt = empdal.GetEmployeeDataForGlobalChange(obj.EMP_NO_VALUE, zo);
                        GlobalChangeSchema gobj = new GlobalChangeSchema();

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            baseDate = (dt.Rows[0]["EMP_PASS_ISSUE_DATE"].ToString() == string.Empty) ? new DateTime() : Convert.ToDateTime(dt.Rows[0]["EMP_PASS_ISSUE_DATE"]);
                            if (baseDate != new DateTime())
                            {
                                addedDate = baseDate.AddYears(Convert.ToInt32(obj.COLUMN_VALUE));
                                expiryDate = addedDate.AddDays(-1);
                                gobj.COLUMN_NAME = "EMP_PASS_EXPIRY";
                                gobj.COLUMN_VALUE = expiryDate.ToString("yyyy-MM-dd");
                                gobj.TABLE_NAME = obj.TABLE_NAME;
                                gobj.EMP_NO_COLUMN = obj.EMP_NO_COLUMN;
                                gobj.EMP_NO_VALUE = obj.EMP_NO_VALUE;
                                sqldal.UpdateGlobalChange(gobj, zo);
                                gobj = null;
                            }
                        }
                    }

                    // Applies the same rule to the passport: the issue date plus the given years,
                    // less one day, stored in PASSPORT_EXPIRE_DATE.
                    if (obj.COLUMN_NAME == "PASSPORT_DURATION")
                    {
                        dt = empdal.GetEmployeeDataForGlobalChange(obj.EMP_NO_VALUE, zo);
                        GlobalChangeSchema gobj = new GlobalChangeSchema();

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            baseDate = (dt.Rows[0]["PASSPORT_ISSUE_DATE"].ToString() == string.Empty) ? new DateTime() : Convert.ToDateTime(dt.Rows[0]["PASSPORT_ISSUE_DATE"]);
                            if (baseDate != new DateTime())
                            {
                                addedDate = baseDate.AddYears(Convert.ToInt32(obj.COLUMN_VALUE));
                                expiryDate = addedDate.AddDays(-1);
                                gobj.COLUMN_NAME = "PASSPORT_EXPIRE_DATE";
                                gobj.COLUMN_VALUE = expiryDate.ToString("yyyy-MM-dd");
                                gobj.TABLE_NAME = obj.TABLE_NAME;
                                gobj.EMP_NO_COLUMN = obj.EMP_NO_COLUMN;
                                gobj.EMP_NO_VALUE = obj.EMP_NO_VALUE;
                                sqldal.UpdateGlobalChange(gobj, zo);
                                gobj = null;
                            }
                        }
                    }
                    //Change Probation period Update
                    if (obj.COLUMN_NAME == "PROBATION_PRD")
                    {
                        confirmondate = new DateTime();
                        confirmduedate = new DateTime();

                        EmploymentDAL empdao = new EmploymentDAL();
                        Employment emp = new Employment();
                        string prd_category = "";
                        emp.Employee.No = obj.EMP_NO_VALUE;
                        DataTable dtpg = empdal.GetEmployeeDataForGlobalChange(obj.EMP_NO_VALUE, zo);
                        if (dtpg != null && dtpg.Rows.Count > 0) prd_category = dtpg.Rows[0]["IC_CHECK_NO"].ToString().Trim();

                        dt = empdao.LoadLatestRecordByEmpNoOrderByEffDateAndID(emp, zo);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            baseDate = (dt.Rows[0]["EFFECTIVE_DATE"].ToString() == string.Empty) ? new DateTime() : Convert.ToDateTime(dt.Rows[0]["EFFECTIVE_DATE"]);
                            if (baseDate != new DateTime())
                            {
                                if (prd_category == "M")
                                {
                                    confirmondate = baseDate.AddMonths(Convert.ToInt32(obj.COLUMN_VALUE));
                                    confirmduedate = confirmondate.AddDays(-1);
                                }
                                else if (prd_category == "W")
                                {
                                    confirmondate = baseDate.AddDays(Convert.ToInt32(obj.COLUMN_VALUE) * 7);
                                    confirmduedate = confirmondate.AddDays(-1);
                                }
                                else
                                {
                                    confirmondate = baseDate.AddDays(Convert.ToInt32(obj.COLUMN_VALUE));
                                    confirmduedate = confirmondate.AddDays(-1);
                                }
                                // update global chege 
                                Employee e = new Employee();
                                e.No = obj.EMP_NO_VALUE;
                                e.Probation_period = Convert.ToInt32(obj.COLUMN_VALUE);
                                e.Confirm_due_date = confirmduedate;
                                e.Confirm_on_date = confirmondate;
                                // The new period and dates are written to both the employee row
                                // and the latest employment record.
                                empdal.UpdateConfirmOnDue(e, zo);

                                emp.Probation_prd = Convert.ToInt32(obj.COLUMN_VALUE);
                                emp.Confirm_due_date = confirmduedate;
                                emp.Confirm_on_date = confirmondate;
                                emp.LastUpdateDate = System.DateTime.Now;
                                empdao.UpdateConfirmationOnDueProbation(emp, zo);
                            }
                        }
                    }

                    //Change retiredate Update
                    if (obj.COLUMN_NAME == "RETIRE_AGE")
                    {
                        dt = empdal.GetEmployeeDataForGlobalChange(obj.EMP_NO_VALUE, zo);
                        GlobalChangeSchema gobj = new GlobalChangeSchema();

                        if (dt != null && dt.Rows.Count > 0)
                        {

                            // The retirement date is the date of birth plus the age in years, with
                            // no day subtracted, so 1970-05-20 and 60 give 2030-05-20; an empty
                            // DOB skips it.
                            baseDate = (dt.Rows[0]["DOB"].ToString() == string.Empty) ? new DateTime() : Convert.ToDateTime(dt.Rows[0]["DOB"]);
                            if (baseDate != new DateTime())
                            {
                                addedDate = baseDate.AddYears(Convert.ToInt32(obj.COLUMN_VALUE));
                                gobj.COLUMN_NAME = "RETIRE_AGE_DATE";
                                gobj.COLUMN_VALUE = addedDate.ToString("yyyy-MM-dd");
                                gobj.TABLE_NAME = obj.TABLE_NAME;
                                gobj.EMP_NO_COLUMN = obj.EMP_NO_COLUMN;
                                gobj.EMP_NO_VALUE = obj.EMP_NO_VALUE;
                                sqldal.UpdateGlobalChange(gobj, zo);
                                gobj = null;
                            }
                        }
                    }
                    // After the generic write, the mid-month percentage gets a further
                    // semi-monthly update; no column name is set on the schema passed to it.
                    if (obj.COLUMN_NAME == "MID_MTH_PERCENT")
                    {
                        GlobalChangeSchema gobj = new GlobalChangeSchema();
                        gobj.COLUMN_VALUE = obj.COLUMN_VALUE;
                        gobj.TABLE_NAME = obj.TABLE_NAME;
                        gobj.EMP_NO_COLUMN = obj.EMP_NO_COLUMN;
                        gobj.EMP_NO_VALUE = obj.EMP_NO_VALUE;
                        sqldal.UpdateGlobalChangeSemimonth(gobj, zo);
                        gobj = null;

                    }
                    // TABLE_NAME is now EMPLOYEE, EMPMISC or EMP_PAYITEM_MY, so none of the later
                    // table blocks run and these cleared references are not read again.
                    sqldal = null;
                    objGlobalTableDAL = null;
                    dt?.Dispose();
                    objAudit = null;
                    dt?.Dispose();
                }
                // For progression changes, COMPANY is stored as COMPANYCODE. The progression
                // update fills result, which becomes the audit's old value, and returns the
                // classification code used by the later EMPSERV and COSTCTR updates.
                if (obj.TABLE_NAME == "EMP_PROS")
                {
                    string classificationcode = string.Empty;
                    EmployeeProgressionDAL daoEP = new EmployeeProgressionDAL();
                    EmpServDAL daoEMPSV = new EmpServDAL();
                    EmployeeCostCentreDAL daoECC = new EmployeeCostCentreDAL();

                    if (obj.COLUMN_NAME == "COMPANY") obj.COLUMN_NAME = "COMPANYCODE";

                    classificationcode = daoEP.UpdateEmpProsFromGlobalChange(ref result, obj, zo);
                    // The employee, service and cost centre tables are updated only when
                    // IS_CODE_UPDATE is set; otherwise only the progression row changes and no
                    // audit is written.
                    if (obj.IS_CODE_UPDATE)
                    {
                        GlobalChangeSchema gobj = new GlobalChangeSchema();

                        gobj.TABLE_NAME = "EMPLOYEE";
                        gobj.COLUMN_NAME = obj.COLUMN_NAME;
                        gobj.COLUMN_VALUE = obj.COLUMN_VALUE;
                        gobj.EMP_NO_COLUMN = "EMP_NO";
                        gobj.EMP_NO_VALUE = obj.EMP_NO_VALUE;
                        objAudit.OldValue = result;
                        objAudit.Otherdesciption = "Update " + obj.TABLE_NAME;
                        if (objAudit.NewValue.ToUpper().Trim() != objAudit.OldValue.ToUpper().Trim())
                            objGlobalTableDAL.Audit(objAudit, zo);
                        else
                            objAudit = new AuditItem();

                        // Maps the progression column to its EMPLOYEE column, for example JOBGRADE
                        // to JOB_GRADE_CODE. An unmapped column, including COMPANYCODE, skips the
                        // employee update.
                        string colemployee = string.Empty;
                        if (obj.COLUMN_NAME == "DIVISION")
                            colemployee = "DIVISION_CODE";
                        if (obj.COLUMN_NAME == "JOBGRADE")
                            colemployee = "JOB_GRADE_CODE";
                        if (obj.COLUMN_NAME == "DEPARTMENT")
                            colemployee = "DEPARTMENT_CODE";
                        if (obj.COLUMN_NAME == "COST_CENTRE")
                            colemployee = "COST_CENTRE_CODE";
                        if (obj.COLUMN_NAME == "SECTION")
                            colemployee = "SECTION_CODE";
                        if (obj.COLUMN_NAME == "CATEGORY")
                            colemployee = "CATEGORY_CODE";
                        if (obj.COLUMN_NAME == "OCCUPATION")
                            colemployee = "OCCUPATION_CODE";
                        if (obj.COLUMN_NAME == "CLASSIFICATION_CODE")
                            colemployee = "CLASSIFICATION_CODE";
                        if (colemployee != string.Empty)
                        {
                            sqldal.UpdateGlobalChange(gobj, colemployee, zo);
                        }

                        if (obj.COLUMN_NAME == "DIVISION" || obj.COLUMN_NAME == "JOBGRADE" || obj.COLUMN_NAME == "DEPARTMENT" || obj.COLUMN_NAME == "COST_CENTRE" || obj.COLUMN_NAME == "SECTION" || obj.COLUMN_NAME == "CATEGORY" || obj.COLUMN_NAME == "OCCUPATION" || obj.COLUMN_NAME == "COMPANY")
                        {
                            // The service table uses JOB_GRADE, so the name is changed before the
                            // schema is built; obj keeps the new name for every check after this
                            // point.
                            if (obj.COLUMN_NAME == "JOBGRADE") obj.COLUMN_NAME = "JOB_GRADE";

                            gobj = new GlobalChangeSchema();

                            gobj.TABLE_NAME = "EMPSERV";
                            gobj.COLUMN_NAME = obj.COLUMN_NAME;
                            gobj.COLUMN_VALUE = obj.COLUMN_VALUE;
                            gobj.EMP_NO_COLUMN = "EMP_NO";
                            gobj.EMP_NO_VALUE = obj.EMP_NO_VALUE;
                            daoEMPSV.UpdateEmpServFromGlobalChange(gobj, classificationcode, zo);
                        }

                        // Only cost centre and department changes reach the cost centre table,
                        // which keys employees by EMPCODE.
                        if (obj.COLUMN_NAME == "COST_CENTRE" || obj.COLUMN_NAME == "DEPARTMENT")
                        {
                            gobj = new GlobalChangeSchema();

                            gobj.TABLE_NAME = "COSTCTR";
                            gobj.COLUMN_NAME = obj.COLUMN_NAME;
                            gobj.COLUMN_VALUE = obj.COLUMN_VALUE;
                            gobj.EMP_NO_COLUMN = "EMPCODE";
                            gobj.EMP_NO_VALUE = obj.EMP_NO_VALUE;
                            daoECC.UpdateCostCenterFromGlobalChange(gobj, classificationcode, zo);
                        }



                        //for update statutory company
                        if (obj.COLUMN_NAME == "COMPANY" || obj.COLUMN_NAME == "COMPANYCODE" || obj.COLUMN_NAME == "COMPANY_CODE")
                        {
                            ImportModuleDAL imd = new ImportModuleDAL();
                            ImportModule imdbo = new ImportModule();

                            imdbo.EE_OBJ.COMPANY_CODE = obj.COLUMN_VALUE;
                            imdbo.EP_OBJ.COMPANYCODE = obj.COLUMN_VALUE;
                            imdbo.EP_OBJ.COUNTRY = accesstoken.LoginCountry;
                            imdbo.EE_OBJ.EMP_NO = obj.EMP_NO_VALUE;
                            imdbo.ET_OBJ.EMP_NO = obj.EMP_NO_VALUE;

                            DataTable data = new DataTable();
                            data = imd.LOAD_STATUTORY_COMPANY_COUNTRY(imdbo.EP_OBJ, zo);
                            if (data != null && data.Rows.Count > 0)
                            {
                                // The statutory reference is set only when a row exists for the
                                // company and login country; otherwise it keeps its default.
                                imdbo.EE_OBJ.EMPLOYER_CPF_REF = data.Rows[0]["TRANSVALUE"].ToString();
                            }

                            DataTable companycountry = new DataTable();
                            companycountry = imd.LOAD_COMPANY_DEFAULT(imdbo.EP_OBJ, zo);
                            if (companycountry != null && companycountry.Rows.Count > 0)
                            {
                                // Blank defaults become 0 or "0"; a "0" probation leaves both
                                // confirmation dates at the default DateTime.
                                imdbo.EE_OBJ.RETIRE_AGE = companycountry.Rows[0]["RETIRE_AGE"].ToString().Trim() == "" ? 0 : Convert.ToDecimal(companycountry.Rows[0]["RETIRE_AGE"]);
                                imdbo.EE_OBJ.HIRED_AGE = companycountry.Rows[0]["HIRED_AGE"].ToString().Trim() == "" ? 0 : Convert.ToDecimal(companycountry.Rows[0]["HIRED_AGE"]);
                                imdbo.EE_OBJ.PROBATION_PRD = companycountry.Rows[0]["PROBATION_PRD"].ToString().Trim() == "" ? "0" : companycountry.Rows[0]["PROBATION_PRD"].ToString();
                            }

                            // Expects a row with DOB and HIRED_DATE for the employee; the
                            // retirement date is then built from DOB and the company's retire age.
                            DataTable dtdob = imd.GET_DOB_HIRED_DATE(obj.EMP_NO_VALUE,zo);
                            imdbo.EE_OBJ.DOB = Convert.ToDateTime(dtdob.Rows[0]["DOB"]);
                            imdbo.EE_OBJ.HIRED_DATE = Convert.ToDateTime(dtdob.Rows[0]["HIRED_DATE"]); 
                            imdbo.EE_OBJ.RETIRE_AGE_DATE = GetRetirementDate(imdbo.EE_OBJ.DOB, imdbo.EE_OBJ.RETIRE_AGE);

                            if (imdbo.EE_OBJ.PROBATION_PRD.Trim() == string.Empty)
                            {
                                imdbo.EE_OBJ.PROBATION_PRD = "0";
                            }

                            imdbo.ET_OBJ.PROBATION_PRD = imdbo.EE_OBJ.PROBATION_PRD == string.Empty ? 0 : Convert.ToDouble(imdbo.EE_OBJ.PROBATION_PRD);
                            imdbo.ET_OBJ.EFFECTIVE_DATE = imdbo.EE_OBJ.HIRED_DATE;
                            imdbo.ET_OBJ.RETIRE_AGE_DATE = imdbo.EE_OBJ.RETIRE_AGE_DATE;
                            // Probation here is counted in months from the hire date, so a hire on
                            // 2024-02-01 with 3 gives a confirm-on date of 2024-05-01 and a due
                            // date of 2024-04-30.
                            imdbo.ET_OBJ.CONFIRM_ON_DATE = imdbo.EE_OBJ.PROBATION_PRD == "0" ? new DateTime() : imdbo.EE_OBJ.HIRED_DATE.AddMonths(Convert.ToInt16(imdbo.EE_OBJ.PROBATION_PRD));
                            imdbo.ET_OBJ.CONFIRM_DUE_DATE = imdbo.EE_OBJ.PROBATION_PRD == "0" ? new DateTime() : imdbo.ET_OBJ.CONFIRM_ON_DATE.AddDays(-1);
                           
                            imd.UPDATE_EMPLOYEE_DEFAULT_BY_COMAPNY(imdbo, zo);
                            imd.UPDATE_EMPLOYMENT_DEFAULT_BY_COMPANY(imdbo, zo);

                            // Reuses the schema built for the EMPLOYEE mirror, renamed to COMPANY,
                            // so the service table also gets the new company code under the EMP_NO
                            // key.
                            gobj.COLUMN_NAME = "COMPANY";
                            daoEMPSV.UpdateEmpServFromGlobalChange(gobj, classificationcode, zo);
                            imd = null;
                            imdbo = null;
                            dtdob.Dispose();
                            companycountry.Dispose();
                        }

                    }
                    daoEP = null;
                    objGlobalTableDAL = null;
                    daoEMPSV = null;
                    daoECC = null;
                }
                // Allowance changes replace the allowance code OLD_VALUE with COLUMN_VALUE in the
                // employee's payroll transactions between FromPeriod and ToPeriod.
                if (obj.TABLE_NAME == "ALLOWNCE")
                {
                    PHtrxDAL PHDal = new PHtrxDAL();
                    DataTable daopat = PHDal.GetTop1ByAllownaceCode(zo, obj.EMP_NO_VALUE, obj.FromPeriod, obj.ToPeriod, obj.OLD_VALUE);

                    // When no transaction carries the old code in that range, nothing is written:
                    // an owned transaction is committed and "skip" returned, and the finally block
                    // still closes the connection.
                    if (daopat == null || daopat.Rows.Count == 0)
                    {
                        if (isUseTransaction)
                        {
                            zo.TransCommit();
                        }
                        return "skip";
                    }

                    PHDal.UpdatePhtrxByGlobalChange(obj.EMP_NO_VALUE, obj.OLD_VALUE, obj.COLUMN_VALUE, obj.FromPeriod, obj.ToPeriod, zo);
                    objAudit.OldValue = obj.OLD_VALUE;
                    objAudit.NewValue = obj.COLUMN_VALUE;
                    // The description records the period range, as in "From:202401,To:202406".
                    objAudit.Otherdesciption = "From:" + obj.FromPeriod + ",To:" + obj.ToPeriod;
                    objGlobalTableDAL.Audit(objAudit, zo);

                }
                if (obj.TABLE_NAME == "EMPLOYMT")
                {
                    // Only SHIFT_WORKER is written here, with its old value taken from the latest
                    // employment record; other EMPLOYMT columns only reach the audit step.
                    if (obj.COLUMN_NAME == "SHIFT_WORKER")
                    {
                        EmploymentDAL empdao = new EmploymentDAL();
                        Employment emp = new Employment();
                        emp.Employee.No = obj.EMP_NO_VALUE;
                        DataTable dtemployment = empdao.LoadLatestRecordByEmpNoOrderByEffDateAndID(emp, zo);
                        if (dtemployment != null && dtemployment.Rows.Count > 0)
                        {
                            objAudit.OldValue = dtemployment.Rows[0]["SHIFT_WORKER"].ToString().Trim();
                        }
                        GlobalChangeSchema gobj = new GlobalChangeSchema();
                        gobj.COLUMN_VALUE = obj.COLUMN_VALUE;
                        gobj.COLUMN_NAME = obj.COLUMN_NAME;
                        gobj.TABLE_NAME = obj.TABLE_NAME;
                        gobj.EMP_NO_COLUMN = obj.EMP_NO_COLUMN;
                        gobj.EMP_NO_VALUE = obj.EMP_NO_VALUE;
                        sqldal.UpdateGlobalChange(gobj, zo);
                        gobj = null;
                    }
                    // This comparison is exact and case-sensitive, unlike the trimmed,
                    // case-insensitive checks in the other blocks.
                    if (objAudit.OldValue != objAudit.NewValue)
                    {
                        objAudit.NewValue = obj.COLUMN_VALUE;
                        objAudit.FieldName = obj.COLUMN_NAME;
                        objGlobalTableDAL.Audit(objAudit, zo);
                    }
                }
                if (isUseTransaction)
                {
                    zo.TransCommit();

                }
                

            }
            catch (Exception exp)
            {
                // When this call owns the transaction, every write it made is undone before the
                // exception is rethrown; with a caller-owned transaction, the rollback is left to
                // the caller.
                if (isUseTransaction)
                {
                    zo.TransRollback();
                }
                throw exp;
            }
            finally
            {
                sqldal = null;
                if (isUseTransaction)
                {
                    // Resetting zo to null lets the next call on this instance open a fresh
                    // connection; a caller-supplied zo is left open and in place.
                    zo.CloseConnection();
                    zo = null;
                }

            }
            return message;
        }
        #endregion

        /// <summary>
        /// Retirement date of an imported employee: the date of birth plus the retirement age in whole years.
        /// </summary>
        private DateTime GetRetirementDate(DateTime dob, decimal retireAge)
        {
            // Convert.ToInt32 rounds a fractional age to the nearest whole number, with halves
            // going to even, so 60.5 gives 60 and 61.5 gives 62.
            return dob.AddYears(Convert.ToInt32(retireAge));
        }
    }
}
