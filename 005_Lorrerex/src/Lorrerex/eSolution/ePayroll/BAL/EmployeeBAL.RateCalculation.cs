/*
 * Writes audit rows when stop-payment fields change, derives daily and hourly pay rates from a
 * Computation record, and fetches report data through EmployeeDAL and other DAL classes. The
 * audit, load and hourly-rate methods share the zo connection field. When zo is null, the audit
 * and load methods open it from a DbToken with OpenDB and close it with CloseDB in finally;
 * otherwise they run on the caller's open connection and leave it open. GetEmployeeDailyRate picks
 * a formula by pay type and formula code, first copying BASESALARY into EFFECTIVEBASESALARY, which
 * every formula method reads. GetEmployeeDailyRate and GetEmployeeHourlyRate end by rounding to a
 * place count taken from setup or from iCODE6.
 */
using EpayrollServiceLibrary;
using System.Collections.Generic;
using System.Data;
using System;
using System.Reflection;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.Misc2;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BAL;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL
    {
        
        #region AuditUpdateStopPayment

        /// <summary>
        ///  To insert audit log in Audit table according the value is different in fieldnameList passed in.
        /// </summary> 
        /// <param name="obj">Employee Class</param>
        /// <param name="oldobj">Employee Class</param>
        /// <param name="accesstoken">AccessToken Class</param>
        /// <param name="dbToken">DbToken Class</param>       
        public void AuditUpdateStopPayment(Employee obj, Employee oldobj, AccessToken accesstoken, DbToken dbToken)
        {
            // The audited fields are matched against property names after Trim and ToUpper, so
            // their case here does not matter, and each changed field becomes its own audit row.
            List<string> fieldnameList = new List<string>();
            fieldnameList.Add("Stop_indicator");
            fieldnameList.Add("StartDate");
            fieldnameList.Add("EndDate");

            // begintrans is set only when this call opens zo, and it then decides whether begin,
            // commit, rollback and close run; with a caller's open zo none of them run, so the
            // caller owns the transaction.
            bool begintrans = false;
            try
            {

                // A null zo means no caller has a connection open, so this call opens its own from
                // dbToken.
                if (zo == null)
                {
                    begintrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    // The transaction begins straight after opening, so every header and detail
                    // insert below runs inside it.
                    zo.TransBegin();

                }

                // Applied again so that a connection supplied by the caller also takes the token's
                // IsEncrypt setting before the DAL writes run.
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                //Audit DAL
                AuditDAL auditdao = new AuditDAL();
                //Audit Model class
                Audit auditobj = new Audit();
                //to store transaction no
                int transid = 0;

                // A null obj writes nothing, and with begintrans the empty transaction is still
                // committed. oldobj is not checked; it is read only when a name matches, so a null
                // oldobj throws there and the transaction is rolled back.
                if (obj != null)
                {
                    Type objtype = obj.GetType();
                    // Properties of obj are fetched once, and the old value is read from oldobj's
                    // property list at the same index l, which lines up only when both objects
                    // share one runtime type.
                    PropertyInfo[] rec = objtype.GetProperties();
                    object newValue = null;
                    object oldValue = null;
                    // For each listed field every property is scanned; only a matching name sets
                    // newValue and oldValue, and all other properties leave both as empty strings, so they
                    // compare equal and write nothing.
                    for (int i = 0; i < fieldnameList.Count; i++)
                    {
                        for (int l = 0; l < rec.Length; l++)
                        {
                            // Both are reset for every property so that a value found for an
                            // earlier property cannot leak into this property's comparison.
                            newValue = null;
                            oldValue = null;

                            // A dotted name such as Parent.Child is split on the dot: the first
                            // part picks a property of obj and the second a property of that
                            // property's type, and the old value is read at the same pair of
                            // indices on oldobj.
                            if (fieldnameList[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (fieldnameList[i].ToString().Trim().ToUpper().Split('.')[0] == rec[l].Name.Trim().ToUpper())
                                {
                                    if (rec[l].GetType().IsClass)
                                    {
                                        Type propType = rec[l].PropertyType;
                                        PropertyInfo[] propInfos = propType.GetProperties();

                                        for (int j = 0; j < propInfos.Length; j++)
                                        {
                                            if (fieldnameList[i].ToString().Trim().ToUpper().Split('.')[1] == propInfos[j].Name.Trim().ToUpper())
                                            {
                                                // The inner object is read from obj before its child
                                                // property; if that inner object is null, GetValue
                                                // throws because the child property has no instance
                                                // to read from.
                                                newValue = propInfos[j].GetValue(rec[l].GetValue(obj, null), null);
                                                Type oldobjtype = oldobj.GetType();
                                                PropertyInfo[] offoldprop = oldobjtype.GetProperties();
                                                Type oldpropType = offoldprop[l].PropertyType;
                                                PropertyInfo[] oldpropInfos = oldpropType.GetProperties();
                                                oldValue = oldpropInfos[j].GetValue(offoldprop[l].GetValue(oldobj, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        newValue = rec[l].GetValue(obj, null);
                                        Type oldobjtype = oldobj.GetType();
                                        PropertyInfo[] offoldprop = oldobjtype.GetProperties();
                                        oldValue = offoldprop[l].GetValue(oldobj, null);
                                    }
                                }
                            }
                            else
                            {
                                // Plain names compare the whole upper-cased name, so StartDate
                                // matches a property named STARTDATE or startdate.
                                if (fieldnameList[i].ToString().Trim().ToUpper() == rec[l].Name.Trim().ToUpper())
                                {
                                    newValue = rec[l].GetValue(obj, null);
                                    oldValue = oldobj.GetType().GetProperties()[l].GetValue(oldobj, null);
                                }
                            }

                            // Nulls become empty strings, so a property that moves between null
                            // and empty text counts as unchanged and writes no row.
                            if (newValue == null) newValue = "";
                            if (oldValue == null) oldValue = "";
                            // The change is decided on the raw ToString forms, before any date
                            // formatting, so two DateTime values that differ only in time of day
                            // still produce a row even though both show the same date.
                            if (newValue.ToString().CompareTo(oldValue.ToString()) != 0)
                            {
                                // Only for the LORREVEX customisation, a single header row is
                                // created on the first change and its returned transid is shared
                                // by every detail row in this call; for all others TransID stays
                                // 0.
                                if (accesstoken.Customize_Company == "LORREVEX" && transid == 0) // create the audit header once to get the transid
                                {
                                    AuditMainHeader auditMainHeader = new AuditMainHeader();
                                    auditMainHeader.EMP_NO = obj.No;
                                    auditMainHeader.STATUS = 'P';
                                    auditdao.UpdateAndReturnID(auditMainHeader, ref transid, zo);
                                }


                                // A fresh Audit is built for each changed field so that no values
                                // carry over from the previous row.
                                auditobj = new Audit();

                                // Only properties whose type name is exactly DateTime are
                                // formatted, and a default DateTime is shown as an empty string.
                                // Setting StartDate from the default to a real date therefore logs
                                // an empty old value and a new value in dd/MM/yyyy form.
                                if (rec[l].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (newValue != null)
                                    {
                                        if (Convert.ToDateTime(newValue) != new DateTime())
                                        {
                                            newValue = Convert.ToDateTime(newValue).ToString("dd/MM/yyyy"); //date cannot auto convert, just manual convert date format so that can be display at frmauditview
                                        }
                                        else
                                        {
                                            newValue = "";
                                        }
                                    }
                                    if (oldValue != null)
                                    {
                                        if (Convert.ToDateTime(oldValue) != new DateTime())
                                        {
                                            oldValue = Convert.ToDateTime(oldValue).ToString("dd/MM/yyyy"); //date cannot auto convert, just manual convert date format so that can be display at frmauditview
                                        }
                                        else
                                        {
                                            oldValue = "";
                                        }
                                    }
                                }


                                // obj.Period and obj.Cycle must be non-null here, and
                                // auditobj.User, Period and Cycle must already exist after
                                // construction, since their members are assigned directly.
                                auditobj.Empno = obj.No;
                                auditobj.NewValue = newValue.ToString().Trim();
                                auditobj.OldValue = oldValue.ToString().Trim();
                                auditobj.Operation = "UPDATE";
                                auditobj.Description = "StopPayment";
                                // Each row takes its own DateTime.Now, so rows written in one call
                                // can carry slightly different stamps; only the TransID, when set,
                                // groups them.
                                auditobj.TranStamp = DateTime.Now;
                                auditobj.User.UserID = accesstoken.User.UserID;
                                auditobj.Period.Value = obj.Period.Value;
                                auditobj.Cycle.Code = obj.Cycle.Code;
                                auditobj.TransID = transid;
                                auditobj.TableName = "EMPLOYEE";
                                // For a dotted name only the part before the dot is stored,
                                // upper-cased; a plain name is stored whole and upper-cased, such
                                // as STOP_INDICATOR.
                                if (fieldnameList[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    auditobj.FieldName = fieldnameList[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    auditobj.FieldName = fieldnameList[i].ToString().Trim().ToUpper();
                                }
                                // Each insert runs on zo, and so inside the transaction whenever
                                // this call began one.
                                auditdao.InsertWithEmpNo(auditobj, zo);
                            }
                        }
                    }
                }

                // Commit happens only after every changed field is inserted, so a failure on any
                // field rolls back all rows from this call, the LORREVEX header included.
                if (begintrans)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Rollback runs only for a transaction begun here; with a caller's connection the
                // exception is passed up and the caller decides.
                if (begintrans)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                // CloseDB runs after the commit or rollback, and only for a connection this call
                // opened.
                if (begintrans)
                {
                    CloseDB();
                }
            }
        }
        #endregion

        #region Employee Daily Rate Calculation
        /// <summary>
        /// To calculate the employee Daily Rate
        /// </summary> 
        /// <param name="obj">Computation Class</param>
        /// <param name="dbconn">DbConnect</param>   
        /// <returns>double</returns>
        public double GetEmployeeDailyRate(Computation obj, DbConnect dbconn)
        {
            // The rate stays 0 for an empty PAY_TYPE, for a first letter other than D, S or H, or
            // for an unmatched formula code, and that 0 still goes through the rounding step; a
            // null PAY_TYPE throws on Length. For H the rate is HRSWORKPERDAY times BASESALARY, so
            // 8 × 12.5 gives 100.
            double empdailyrate = 0;
            string ifun = "";
            #region DAILY PERIOD
            // Only the first character of PAY_TYPE selects the branch, so any code starting with D
            // is daily and returns BASESALARY unchanged apart from rounding.
            if (obj.PAY_TYPE.Length > 0 && obj.PAY_TYPE.Substring(0, 1) == "D")
            {
                empdailyrate = obj.BASESALARY;
            } //if (obj.PAY_TYPE.Length > 0 && obj.PAY_TYPE.Substring(0, 1) =="D")
            #endregion DAILY PERIOD

            #region  SALARY PERIOD
            else if (obj.PAY_TYPE.Length > 0 && obj.PAY_TYPE.Substring(0, 1) == "S")
            {
                // Every formula method divides EFFECTIVEBASESALARY, not BASESALARY, so this copy
                // must come before the dispatch below; it also stays set on obj after return.
                obj.EFFECTIVEBASESALARY = obj.BASESALARY;
                // IFORMULA becomes a two-digit text code, so 3 turns into "03" while 12 stays
                // "12", and this is compared with the FORMULATYPE codes; a code that matches none
                // leaves the rate at 0.
                ifun = obj.IFORMULA.ToString().PadLeft(2, '0');

                if (ifun == obj.FORMULATYPE.WORKING_YEAR)
                {
                    empdailyrate = CalWorkDayMonthFormulaYear(obj);
                }
                else if (ifun == obj.FORMULATYPE.WORKINGDAY_PER_MTH)
                {
                    // CMTH is set true so that CalWorkDayMonthFormula divides by WORKDAYFHALF plus
                    // WORKDAYSHALF instead of LASTMTHNDAYS; the flag stays set on obj afterwards.
                    obj.CMTH = true;
                    empdailyrate = CalWorkDayMonthFormula(obj);
                }
                else if (ifun == obj.FORMULATYPE.WORKINGDAY_PER_WEEK)
                {
                    // With EFFECTIVEBASESALARY 2600 and DAYWORKPERWEEK 5 this gives 2600 × 12 /
                    // (52 × 5) = 31200 / 260 = 120.
                    empdailyrate = CalWorkDayWeekFormula(obj);
                }
                else if (ifun == obj.FORMULATYPE.DAY14_PER_MTH)
                {
                    empdailyrate = CalDay14MonthFormula(obj);
                }
                else if (ifun == obj.FORMULATYPE.DAY24_PER_MTH)
                {
                    empdailyrate = CalDay24MonthFormula(obj);
                }
                else if (ifun == obj.FORMULATYPE.DAY16_PER_MTH)
                {
                    empdailyrate = CalDay16MonthFormula(obj);
                }
                else if (ifun == obj.FORMULATYPE.DAY30_PER_MTH)
                {
                    empdailyrate = CalDay30MonthFormula(obj);
                }
                else if (ifun == obj.FORMULATYPE.DAY26_PER_MTH) //IFORMULA
                {
                    // Fixed-day formulas divide by a constant, so 2600 / 26 = 100.
                    empdailyrate = CalDay26MonthFormula(obj);
                }
                else if (ifun == obj.FORMULATYPE.DAY22_PER_MTH) //IFORMULA
                {
                    empdailyrate = CalDay22MonthFormula(obj);
                }
                else if (ifun == obj.FORMULATYPE.CALENDAR_DAY)
                {
                    // Divides by the number of days in the month that obj.PERIOD names.
                    empdailyrate = CalendarDayFormula(obj);
                }
                else if (ifun == obj.FORMULATYPE.WORKING_HRS)
                {
                    // Only this branch needs dbconn, to look up the daily hours that the formula
                    // multiplies in.
                    empdailyrate = WorkingHrsYearFormula(obj, dbconn);
                }
                else if (ifun == obj.FORMULATYPE.USER_DEFINED_DAYS)
                {
                    // A zero user-defined day count yields 0 here instead of being divided by,
                    // since UserDefinedDaysFormula has no guard of its own.
                    if (obj.DAYS_PER_USER == 0)
                    {
                        empdailyrate = 0;
                    }
                    else
                    {
                        empdailyrate = UserDefinedDaysFormula(obj);
                    }
                }

            }//else if (obj.PAY_TYPE.Length > 0 && obj.PAY_TYPE.Substring(0, 1) =="S")
            #endregion SALARY PERIOD

            #region HOURLY PERIOD
            else if (obj.PAY_TYPE.Length > 0 && obj.PAY_TYPE.Substring(0, 1) == "H")
                empdailyrate = obj.HRSWORKPERDAY * obj.BASESALARY;
            #endregion HOURLY PERIOD

            ESETUP0DAL eSetup0dao = new ESETUP0DAL();
            // The setup switch is compared with "1" exactly; any other value, an empty result
            // included, uses obj.iCODE6 as the number of places.
            string follow_wd_rounding = eSetup0dao.LoadSetupParam(new ESetup0 { Category = "ePayroll", Param = "basicrate_follow_wd_rounding" }, dbconn);
            if (follow_wd_rounding == "1")
            {
                // Two places is the fallback when the DEFAULT rounding profile has no row or its
                // CODE6 is DBNull.
                int iround = 2;
                PayPara1DAL payParadao = new PayPara1DAL();
                DataTable tblround = new DataTable();
                tblround = payParadao.GetRoundingByProfileCode("DEFAULT", dbconn);
                if (tblround.Rows.Count > 0)
                    iround = tblround.Rows[0]["CODE6"] == DBNull.Value ? 2 : Convert.ToInt32(tblround.Rows[0]["CODE6"]);
                // The rate goes to decimal for FltRound and back to double; Convert.ToDecimal
                // throws OverflowException for a value outside the decimal range.
                empdailyrate = Convert.ToDouble(FltRound(Convert.ToDecimal(empdailyrate), iround));
            }
            else
                empdailyrate = Convert.ToDouble(FltRound(Convert.ToDecimal(empdailyrate), obj.iCODE6));

            return empdailyrate;
        }
        #endregion

        #region Employee Hourly Rate Calculation
        /// <summary>
        /// To calculate the employee Hourly Rate
        /// </summary> 
        /// <param name="obj">Computation Class</param>
        /// <returns>double</returns> 
        public double GetEmployeeHourlyRate(Computation obj, string PayGroup)
        {
            // A PAY_TYPE not starting with D, S or H leaves the rate at 0, but the HRSWORKPERDAY
            // check further down can still throw.
            double EmpHourlyRate = 0;

            #region DAILY PERIOD
            if (obj.PAY_TYPE.Length > 0 && obj.PAY_TYPE.Substring(0, 1) == "D")  //BASESALARY like mthly rates
            {
                try
                {
                    // Daily pay adds the allowance, spread over a year's hours, to BASESALARY per
                    // hour: 80 / 8 + 200 × 12 / 2400 = 10 + 1 = 11. A BASIC CTYPE, or either hour
                    // count being 0, drops the allowance part.
                    if (obj.CTYPE != "BASIC" && obj.HRSWORKPERDAY != 0 && obj.HRSWORKPERYEAR != 0)
                        EmpHourlyRate = obj.BASESALARY / obj.HRSWORKPERDAY + ((obj.ALLOWANCESUBNPL * obj.MONTHPERYEAR) / obj.HRSWORKPERYEAR);
                    else
                    {
                        // With HRSWORKPERDAY at 0 the rate stays 0 here, and the check after the
                        // branches then throws.
                        if (obj.HRSWORKPERDAY != 0)
                            EmpHourlyRate = obj.BASESALARY / obj.HRSWORKPERDAY;
                    }
                }
                catch
                {
                    EmpHourlyRate = 0;
                }
            }
            #endregion DAILY PERIOD

            #region SALARY PERIOD
            else if (obj.PAY_TYPE.Length > 0 && obj.PAY_TYPE.Substring(0, 1) == "S")   //BASESALARY like mthly rates
            {
                try
                {
                    if (obj.CTYPE != "BASIC")
                    {
                        // For a CTYPE other than BASIC, (2000 + 400) × 12 / 2880 = 10; BASIC
                        // leaves out ALLOWANCESUBNPL, giving 2000 × 12 / 2880 ≈ 8.33.
                        EmpHourlyRate = ((obj.BASESALARY + obj.ALLOWANCESUBNPL) * obj.MONTHPERYEAR) / obj.HRSWORKPERYEAR;
                    }
                    else
                    {
                        EmpHourlyRate = obj.BASESALARY * obj.MONTHPERYEAR / obj.HRSWORKPERYEAR;
                    }
                }
                catch
                {
                    EmpHourlyRate = 0;
                }
            }
            #endregion SALARY PERIOD

            #region HOURLY PERIOD
            else if (obj.PAY_TYPE.Length > 0 && obj.PAY_TYPE.Substring(0, 1) == "H")
            {
                // Hourly pay uses BASESALARY directly as the hourly rate.
                EmpHourlyRate = obj.BASESALARY;
            }
            #endregion HOURLY PERIOD

            // An infinite rate is reported as zero yearly hours, naming the pay group; this test
            // comes first, so a daily case with zero daily hours, whose rate stayed 0, reaches the
            // second message instead.
            if (double.IsInfinity(EmpHourlyRate))
                throw new Exception("Invalid Hour Worked Per Year: 0. Please check at pay group setup [ " + PayGroup + " ].");

            // This applies to every pay type, so an hourly employee with HRSWORKPERDAY 0 also
            // fails here even though the rate did not use that value.
            if (obj.HRSWORKPERDAY == 0)
                throw new Exception("Invalid Working Hour: 0. Please check at pay group setup [ " + PayGroup + " ].");

            ESETUP0DAL eSetup0dao = new ESETUP0DAL();
            // Unlike GetEmployeeDailyRate, the setup and rounding lookups read through the shared
            // zo field, so zo must already be open when this method is called.
            string follow_wd_rounding = eSetup0dao.LoadSetupParam(new ESetup0 { Category = "ePayroll", Param = "basicrate_follow_wd_rounding" }, zo);
            if (follow_wd_rounding == "1")
            {
                int iround = 2;
                PayPara1DAL payParadao = new PayPara1DAL();
                DataTable tblround = new DataTable();
                tblround = payParadao.GetRoundingByProfileCode("DEFAULT", zo);
                if (tblround.Rows.Count > 0)
                    iround = tblround.Rows[0]["CODE6"] == DBNull.Value ? 2 : Convert.ToInt32(tblround.Rows[0]["CODE6"]);
                EmpHourlyRate = Convert.ToDouble(FltRound(Convert.ToDecimal(EmpHourlyRate), iround));
            }
            else
                EmpHourlyRate = Convert.ToDouble(FltRound(Convert.ToDecimal(EmpHourlyRate), obj.iCODE6));
            return EmpHourlyRate;
        }

        /// <summary>
        /// Variant that branches on ETYPE instead of PAY_TYPE: an ETYPE starting with H returns
        /// BASESALARY, and any other value uses the yearly salary formula. It makes no database
        /// lookups and has no zero-hour checks, so the caller must supply usable HRSWORKPERYEAR.
        /// </summary>
        public double GetEmployeeHourlyRate_LORREVEX(Computation obj)
        {
            double EmpHourlyRate = 0;

            // A null ETYPE throws on Length, and an empty one takes the salary formula.
            if (obj.ETYPE.Length > 0 && obj.ETYPE.Substring(0, 1) == "H")
            {
                EmpHourlyRate = obj.BASESALARY;
            }
            else
            {
                try
                {
                    if (obj.CTYPE != "BASIC")
                    {
                        EmpHourlyRate = ((obj.BASESALARY + obj.ALLOWANCESUBNPL) * obj.MONTHPERYEAR) / obj.HRSWORKPERYEAR;
                    }
                    else
                    {
                        EmpHourlyRate = obj.BASESALARY * obj.MONTHPERYEAR / obj.HRSWORKPERYEAR;
                    }
                }
                catch
                {
                    EmpHourlyRate = 0;
                }
            }

            // Rounding to even breaks ties toward the even digit, so 2.125 rounded to two places
            // gives 2.12.
            EmpHourlyRate = System.Math.Round(EmpHourlyRate, obj.iCODE6, MidpointRounding.ToEven);
            return EmpHourlyRate;
        }
        #endregion
        #region Calculate dwklyhr
        ///<summary>
        /// To calculate dwklyhr
        ///</summary>
        /// <param name="obj">Computation Class</param>
        /// <param name="dbconn">DbConnect</param> 
        /// <returns>double</returns>
        public double GetHoursWorkPerDay(Computation obj, DbConnect dbconn)
        {
            DataTable tbldwklyhr = new DataTable();
            PayparaDayRateDAL PayparaDayRatedao = new PayparaDayRateDAL();
            double hrsperday = 0;
            try
            {
                tbldwklyhr = PayparaDayRatedao.LoadDataByProfileCodeAndDayDesc(obj, dbconn);
                if (tbldwklyhr != null && tbldwklyhr.Rows.Count > 0)
                {
                    hrsperday = Convert.ToDouble(tbldwklyhr.Rows[0]["DAILY_HOUR"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                PayparaDayRatedao = null;
            }
            return hrsperday;
        }

        public double GetUserDefinedDays(Employee obj, DbConnect dbconn)
        {
            PayPara1DAL paypara1dao = new PayPara1DAL();
            double isValue = 0;
            try
            {
                // The DAL's value is returned unchanged, and any exception from the lookup is
                // rethrown to the caller.
                isValue = paypara1dao.GetUserDefinedDays(obj, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paypara1dao = null;
            }
            return isValue;
        }
        #endregion

        #region calculateWorkingHrsYearFormula
        /// <summary>
        /// Calculation of OT Formula @L(Monthly Rated 2)= X (if 'Salary' paygroup),(Working Hours per Year Formula)
        /// </summary>
        /// <param name="obj">Computation Class</param>
        /// <param name="dbconn">DbConnect</param> 
        /// <returns>double</returns>
        public double WorkingHrsYearFormula(Computation obj, DbConnect dbconn)
        {
            double formula = 0;
            // GetHoursWorkPerDay is queried only when this guard passes. For example, 3000 × 8 ×
            // 12 / 2080 ≈ 138.46, while a non-positive salary or a zero HRSWORKPERYEAR gives 0.
            if (obj.EFFECTIVEBASESALARY > 0 && obj.HRSWORKPERYEAR != 0)
                formula = (obj.EFFECTIVEBASESALARY * GetHoursWorkPerDay(obj, dbconn) * 12) / obj.HRSWORKPERYEAR;
            else
                formula = 0;
            return formula;
        }

        /// <summary>
        /// Calculation of OT Formula @N(Timerate f)=(if 'Monthly' paygroup) M (Monthly Rated 2) x Y(Monthly days worked #) / Z(Days worked for the month) + Z(If NS)
        /// </summary>
        /// <param name="obj">Computation Class</param>
        /// <returns>double</returns>
        public double CalWorkDayMonthFormulaYear(Computation obj)
        {
            double formula = 0;
            // EFFECTIVEBASESALARY 3000 with NWKMONTH 12 and WKDAYVALUE 260 gives 36000 / 260 ≈
            // 138.46; a WKDAYVALUE of 0 returns 0 instead of dividing.
            if (obj.WKDAYVALUE != 0 && obj.EFFECTIVEBASESALARY > 0)
                formula = (obj.EFFECTIVEBASESALARY * obj.NWKMONTH) / obj.WKDAYVALUE;
            return formula;
        }

        /// <summary>
        /// Calculation of OT Formula @L(Monthly Rated 2)= X (if 'Salary' paygroup),(52 weeks per year x Day(day_per_week))
        /// </summary>
        /// <param name="obj">Computation Class</param>
        /// <returns>double</returns>
        public double CalWorkDayWeekFormula(Computation obj)
        {
            double formula = 0;
            // Both guards must hold, so a DAYWORKPERWEEK of 0 or less returns 0 rather than
            // dividing.
            if (obj.EFFECTIVEBASESALARY > 0 && obj.DAYWORKPERWEEK > 0)
                formula = (obj.EFFECTIVEBASESALARY * 12) / (52 * obj.DAYWORKPERWEEK);
            else
                formula = 0;
            return formula;
        }

        /// <summary>
        /// Calculation of OT Formula @L(Monthly Rated 2)= X (if 'Salary' paygroup),(14 days per Monthly)
        /// </summary>
        /// <param name="obj">Computation Class</param>
        /// <returns>double</returns>
        public double CalDay14MonthFormula(Computation obj)
        {
            double formula = 0;
            // A non-positive salary gives 0; otherwise, for example, 2800 / 14 = 200.
            if (obj.EFFECTIVEBASESALARY > 0)
                formula = obj.EFFECTIVEBASESALARY / 14;
            else
                formula = 0;
            return formula;
        }

        /// <summary>
        /// Calculation of OT Formula @L(Monthly Rated 2)= X (if 'Salary' paygroup),(24 days per Monthly)
        /// </summary>
        /// <param name="obj">Computation Class</param>
        /// <returns>double</returns>
        public double CalDay24MonthFormula(Computation obj)
        {
            double formula = 0;
            // For example, 2400 / 24 = 100.
            if (obj.EFFECTIVEBASESALARY > 0)
                formula = obj.EFFECTIVEBASESALARY / 24;
            else
                formula = 0;
            return formula;
        }

        /// <summary>
        /// Calculation of OT Formula @L(Monthly Rated 2)= X (if 'Salary' paygroup),(16 days per Monthly)
        /// </summary>
        /// <param name="obj">Computation Class</param>
        /// <returns>double</returns>
        public double CalDay16MonthFormula(Computation obj)
        {
            double formula = 0;
            // For example, 3200 / 16 = 200.
            if (obj.EFFECTIVEBASESALARY > 0)
                formula = obj.EFFECTIVEBASESALARY / 16;
            else
                formula = 0;
            return formula;
        }

        /// <summary>
        /// Calculation of OT Formula @L(Monthly Rated 2)= X (if 'Salary' paygroup),(30 days per Monthly)
        /// </summary>
        /// <param name="obj">Computation Class</param>
        /// <returns>double</returns>
        public double CalDay30MonthFormula(Computation obj)
        {
            double formula = 0;
            // For example, 3000 / 30 = 100.
            if (obj.EFFECTIVEBASESALARY > 0)
                formula = obj.EFFECTIVEBASESALARY / 30;
            else
                formula = 0;
            return formula;
        }

        /// <summary>
        /// Calculation of OT Formula @L(Monthly Rated 2)= X (if 'Salary' paygroup),(26 days per Monthly)
        /// </summary>
        /// <param name="obj">Computation Class</param>
        /// <returns>double</returns>
        public double CalDay26MonthFormula(Computation obj)
        {
            double formula = 0;
            if (obj.EFFECTIVEBASESALARY > 0)
                formula = obj.EFFECTIVEBASESALARY / 26;
            else
                formula = 0;
            return formula;
        }

        /// <summary>
        /// Calculation of OT Formula @L(Monthly Rated 2)= X (if 'Salary' paygroup),(22 days per Monthly)
        /// </summary>
        /// <param name="obj">Computation Class</param> 
        /// <returns>double</returns>
        public double CalDay22MonthFormula(Computation obj)
        {
            double formula = 0;
            // For example, 2200 / 22 = 100.
            if (obj.EFFECTIVEBASESALARY > 0)
                formula = obj.EFFECTIVEBASESALARY / 22;
            else
                formula = 0;
            return formula;
        }


        /// <summary>
        /// Calculation of OT Formula @L(Monthly Rated 2)= X (if 'Salary' paygroup),(Total Working day in company for month)
        /// </summary>
        /// <param name="obj">Computation Class</param>
        /// <returns>double</returns>
        public double CalWorkDayMonthFormula(Computation obj)
        {
            double formula = 0;
            if (obj.EFFECTIVEBASESALARY > 0)
            {
                // With CMTH true the divisor is the two half-month working-day counts added
                // together, so 2200 / (11 + 11) = 100, and a zero sum leaves 0. LASTMTHNDAYS is
                // used only when CMTH is false, which GetEmployeeDailyRate never passes.
                if (obj.CMTH)
                {
                    if (obj.WORKDAYFHALF + obj.WORKDAYSHALF != 0)
                        formula = obj.EFFECTIVEBASESALARY / (obj.WORKDAYFHALF + obj.WORKDAYSHALF);
                }
                else if (obj.LASTMTHNDAYS > 0)
                    formula = obj.EFFECTIVEBASESALARY / obj.LASTMTHNDAYS;
            }
            else
                formula = 0;
            return formula;
        }

        /// <summary>
        /// Calculation of OT Formula @L(Monthly Rated 2)= X (if 'Salary' paygroup),(Calendar Day Formula)
        /// </summary>
        /// <param name="obj">Computation Class</param>
        /// <returns>double</returns>
        public double CalendarDayFormula(Computation obj)
        {
            int days = 0;
            double formula = 0;
            try
            {
                // PERIOD.Value is read as four digits of year followed by two of month; a 30-day
                // month with a salary of 3000 gives 100.
                days = DateTime.DaysInMonth(int.Parse(obj.PERIOD.Value.Substring(0, 4)), int.Parse(obj.PERIOD.Value.Substring(4, 2)));
            }
            catch (Exception ex)
            {
                // A short or non-numeric PERIOD.Value, or a month outside 1 to 12, is rethrown as
                // a plain Exception that carries the original message.
                throw new Exception("PERIOD variable data error. Computations.cs(ln:9887). " + ex.Message);
            }
            if (obj.EFFECTIVEBASESALARY > 0 && days > 0)
                formula = obj.EFFECTIVEBASESALARY / days;
            else
                formula = 0;
            return formula;
        }

        /// <summary>
        /// Calculation of OT Formula @L(Monthly Rated 2)= X (if 'Salary' paygroup),(User defined days per Monthly)
        /// </summary>
        /// <param name="obj">Computation Class</param>
        /// <returns>double</returns>
        public double UserDefinedDaysFormula(Computation obj)
        {
            double formula = 0;
            // The zero check on DAYS_PER_USER lives in GetEmployeeDailyRate; this method divides
            // without one.
            if (obj.EFFECTIVEBASESALARY > 0)
                formula = obj.EFFECTIVEBASESALARY / obj.DAYS_PER_USER;
            else
                formula = 0;
            return formula;
        }
        #endregion

        /// <summary>
        /// Get year between the date and logonPeriod
        /// </summary>
        /// <param name="dDate">DateTime</param>
        /// <param name="LogOnPeriod">String</param>
        /// <returns>Double</returns>
        public double CalYear(DateTime dDate, string LogOnPeriod)
        {
            int iYear, iMonth, iDay;
            double value = 0;
            iYear = dDate.Year;
            iMonth = dDate.Month;
            iDay = dDate.Day;

            // Both sides become month counts, year × 12 + month, and only the year and month of
            // dDate are used. A 30-month gap gives 30 / 12 = 2.5, and 29 gives 2.4166…, rounded
            // away from zero to 2.42. LogOnPeriod needs at least six digits, year first, and a
            // later dDate gives a negative result.
            value = int.Parse(LogOnPeriod.Substring(4, 2)) + int.Parse(LogOnPeriod.Substring(0, 4)) * 12 - (iYear * 12 + iMonth);
            return System.Math.Round(value / 12, 2, MidpointRounding.AwayFromZero);
        }


        /// <summary>
        /// To Query Man Power By Query And Period
        /// </summary>
        /// <param name="query">Query class</param>
        /// <param name="period">Period class</param>
        /// <param name="accesstoken">AccessToken class</param>
        /// <returns>DataSet</returns>
        public DataSet LoadManPowerbyQueryandPeriod(Query query, Period period, AccessToken accesstoken)
        {
            // A DbToken is built from the access token on every call but is used only when zo is
            // null.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeedao = new EmployeeDAL();
            DataSet retval = new DataSet();


            // Here begintrans only records that this call opened zo; no transaction is begun, so
            // the flag decides only whether CloseDB runs.
            bool begintrans = false;

            try
            {
                if (zo == null)
                {
                    begintrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                // The DAL's table becomes Tables[0] of a new DataSet.
                retval.Tables.Add(employeedao.LoadManPowerbyQueryandPeriod(query, period, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (begintrans)
                {
                    CloseDB();
                }
            }
            return retval;
        }
        #region LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriod
        /// <summary>
        /// To Load EmployeeInfo with family
        /// </summary>
        /// <param name="employee">Employee class</param>
        /// <param name="query">Query class</param>
        /// <param name="period">Period class</param>
        /// <param name="accesstoken">AccessToken class</param>
        /// <returns>DataSet</returns>
        public DataSet LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriod(Employee employee, Query query, Period period, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeedao = new EmployeeDAL();
            DataSet retval = new DataSet();

            // Same pattern as LoadManPowerbyQueryandPeriod: zo is opened only if null and closed
            // only if opened here, and the single result is Tables[0].
            bool begintrans = false;

            try
            {
                if (zo == null)
                {
                    begintrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                retval.Tables.Add(employeedao.LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriod(employee, query, period, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (begintrans)
                {
                    CloseDB();
                }
            }
            return retval;
        }
        #endregion

        #region LoadManPowerExitbyDepartmentandQueryandPeriod
        /// <summary>
        ///  To Load ManPower Exit by Department andQuery and Period 
        /// </summary>
        /// <param name="department">Department class</param>
        /// <param name="query">Query class</param>
        /// <param name="period">Period class</param>
        /// <param name="accesstoken">AccessToken class</param>
        /// <returns>DataSet</returns>
        public DataSet LoadManPowerExitbyDepartmentandQueryandPeriod(Department department, Query query, Period period, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeedao = new EmployeeDAL();
            DataSet retval = new DataSet();

            // Same open-if-null and close-if-opened handling as the other load methods; the DAL
            // result is the DataSet's only table.
            bool begintrans = false;

            try
            {
                if (zo == null)
                {
                    begintrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                retval.Tables.Add(employeedao.LoadManPowerExitbyDepartmentandQueryandPeriod(department, query, period, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (begintrans)
                {
                    CloseDB();
                }
            }
            return retval;
        }
        #endregion

        #region LoadPermanentEmployeeChangesbyQueryandPeriod
        /// <summary>
        /// Load Permanent Employee Changes by Query And Period 
        /// </summary>
        /// <param name="query">Query class</param>
        /// <param name="period">Period class</param>
        /// <param name="accesstoken">AccessToken class</param>
        /// <returns>DataSet</returns>
        public DataSet LoadPermanentEmployeeChangesbyQueryandPeriod(Query query, Period period, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeedao = new EmployeeDAL();
            DataSet retval = new DataSet();


            bool begintrans = false;

            try
            {
                if (zo == null)
                {
                    begintrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                // Timeout is set on the shared zo and is not restored, so a caller-supplied
                // connection keeps the 0 after this method returns.
                zo.Timeout = 0;
                // The table order is fixed and callers read by index: terminated employees at 0,
                // new employees at 1, and new tax-account employees at 2.
                retval.Tables.Add(employeedao.LoadTerminatedEmployeebyQueryandPeriod(query, period, zo));
                retval.Tables.Add(employeedao.LoadNewEmployeebyQueryandPeriod(query, period, zo));
                retval.Tables.Add(employeedao.LoadNewTaxAccountEmployeebyQueryandPeriod(query, period, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (begintrans)
                {
                    CloseDB();
                }
            }
            return retval;
        }
        #endregion

        #region LoadCutEvidencebyEmployeeandQueryandPeriod
        /// <summary>
        /// Load Cut Evidence by Employee and Query And Period 
        /// </summary>
        /// <param name="employee">Employee class</param>
        /// <param name="query">Query class</param>
        /// <param name="period">Period class</param>
        /// <param name="accesstoken">AccessToken class</param>
        /// <returns>DataSet</returns>
        public DataSet LoadCutEvidencebyEmployeeandQueryandPeriod(Employee employee, Query query, Period period, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeedao = new EmployeeDAL();
            DataSet retval = new DataSet();


            bool begintrans = false;

            try
            {
                if (zo == null)
                {
                    begintrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }

                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                retval.Tables.Add(employeedao.LoadCutEvidencebyEmployeeandQueryandPeriod(employee, query, period, zo));

                #region Convert amount TypeName Bahasa Malaysi

                // Only the first row is converted, and an empty result is returned untouched.
                if (retval.Tables[0].Rows.Count > 0)
                {
                    long lTemp;

                    // inco is parsed as a whole number, so text such as "12.50" fails TryParse and
                    // leaves amounttext as loaded. A negative value is passed as 0, and the result
                    // table must already have an amounttext column for the assignment.
                    if (long.TryParse(retval.Tables[0].Rows[0]["inco"].ToString(), out lTemp))
                    {
                        if (lTemp < 0) lTemp = 0;
                        retval.Tables[0].Rows[0]["amounttext"] = MiscBAL.GetName(lTemp, 1);
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (begintrans)
                {
                    CloseDB();
                }
            }
            return retval;
        }
        #endregion

        #region LoadCutEvidencebyQueryandPeriod
        /// <summary>
        /// Load Cut Evidence by Query And Period 
        /// </summary>
        /// <param name="query">Query class</param>
        /// <param name="period">Period class</param>
        /// <param name="accesstoken">AccessToken class</param>
        /// <returns>DataSet</returns>
        public DataSet LoadCutEvidencebyQueryandPeriod(Query query, Period period, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeedao = new EmployeeDAL();
            DataSet retval = new DataSet();

            bool begintrans = false;

            try
            {
                if (zo == null)
                {
                    begintrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                // The DAL's table is returned as Tables[0]; no row is changed here, unlike the
                // per-employee variant above.
                retval.Tables.Add(employeedao.LoadCutEvidencebyQueryandPeriod(query, period, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (begintrans)
                {
                    CloseDB();
                }
            }
            return retval;
        }
        #endregion

        #region LoadTaxAmountbyQueryandPeriod
        /// <summary>
        /// Load Tax Amount by Query And Period
        /// </summary>
        /// <param name="query">Query class</param>
        /// <param name="period">Period class</param>
        /// <param name="accesstoken">AccessToken class</param>
        /// <returns>DataSet</returns>
        public DataSet LoadTaxAmountbyQueryandPeriod(Query query, Period period, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeedao = new EmployeeDAL();
            DataSet retval = new DataSet();

            bool begintrans = false;

            try
            {
                if (zo == null)
                {
                    begintrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                // As in LoadPermanentEmployeeChangesbyQueryandPeriod, the 0 timeout stays on a
                // caller's zo after return.
                zo.Timeout = 0;
                retval.Tables.Add(employeedao.LoadTaxAmountbyQueryandPeriod(query, period, zo, "A2"));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (begintrans)
                {
                    CloseDB();
                }
            }
            return retval;
        }
        #endregion
        #region LoadHeadCountbyQueryandPeriod
        /// <summary>
        /// Load Head Count by Query And Period
        /// </summary>
        /// <param name="query">Query class</param>
        /// <param name="period">Period class</param>
        /// <param name="company">Company class</param>
        /// <param name="accesstoken">AccessToken class</param>
        /// <returns>HeadCount</returns>
        public HeadCount LoadHeadCountbyQueryandPeriod(Query query, Period period, Company company, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeedao = new EmployeeDAL();
            HeadCount retval = new HeadCount();
            bool begintrans = false;
            try
            {
                if (zo == null)
                {
                    begintrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                // All twenty counts and wage totals are read one after another on the same zo, and
                // an exception from any of them discards the partly filled HeadCount.
                retval.Worker = employeedao.LoadHeadCountbyQueryandPeriod(query, period, zo);
                retval.WorkerwithFamily = employeedao.LoadHeadCountWithFamilybyQueryandPeriod(query, period, zo);
                retval.Family = employeedao.LoadFamilyCountbyQueryandPeriod(query, period, zo);
                retval.WageswithFamily = employeedao.LoadWagesWithFamilybyQueryandPeriod(query, period, zo);
                retval.WageswithoutFamily = employeedao.LoadWagesWithoutFamilybyQueryandPeriod(query, period, zo);
                retval.NewWorker = employeedao.LoadNewHeadCountbyQueryandPeriod(query, period, zo);
                retval.NewWorkerwithFamily = employeedao.LoadNewHeadCountWithFamilybyQueryandPeriod(query, period, zo);
                retval.NewFamily = employeedao.LoadNewFamilyCountbyQueryandPeriod(query, period, zo);
                retval.NewWageswithFamily = employeedao.LoadNewWagesWithFamilybyQueryandPeriod(query, period, zo);
                retval.NewWageswithoutFamily = employeedao.LoadNewWagesWithoutFamilybyQueryandPeriod(query, period, zo);
                retval.ResignWorker = employeedao.LoadExitHeadCountbyQueryandPeriod(query, period, zo);
                retval.ResignWorkerwithFamily = employeedao.LoadExitHeadCountWithFamilybyQueryandPeriod(query, period, zo);
                retval.ResignFamily = employeedao.LoadExitFamilyCountbyQueryandPeriod(query, period, zo);
                retval.ResignWageswithFamily = employeedao.LoadExitWagesWithFamilybyQueryandPeriod(query, period, zo);
                retval.ResignWageswithoutFamily = employeedao.LoadExitWagesWithoutFamilybyQueryandPeriod(query, period, zo);
                retval.NewIncrementWorker = employeedao.LoadNewIncrementHeadCountbyQueryandPeriod(query, period, zo);
                retval.NewIncrementWorkerwithFamily = employeedao.LoadNewIncrementHeadCountWithFamilybyQueryandPeriod(query, period, zo);
                retval.NewIncrementFamily = employeedao.LoadNewIncrementFamilyCountbyQueryandPeriod(query, period, zo);
                retval.NewIncrementWageswithFamily = employeedao.LoadNewIncrementWagesWithFamilybyQueryandPeriod(query, period, zo);
                retval.NewIncrementWageswithoutFamily = employeedao.LoadNewIncrementWagesWithoutFamilybyQueryandPeriod(query, period, zo);
                IncomeTaxDAL dao = new IncomeTaxDAL();
                Cfund cfund = new Cfund();
                // The JKK lookup is keyed by the period's year, the category and the company code,
                // not by month.
                cfund.Period.Year = period.Year;
                cfund.CAT = "JKK";
                cfund.Companycode = company.Code;
                // Throws when no JKK rate exists for the year and company, since Rows[0] is read
                // without a check; a NULL FM_AMOUNT also throws. The rate stands in FM_AMOUNT, as the
                // tax setup page writes it and the run reads it.
                retval.JKK = Convert.ToDouble(dao.LoadAllByYearCatCom(cfund, zo).Rows[0]["FM_AMOUNT"]);
                // The return inside try still runs the finally block, so a connection opened here
                // is closed after the result is built.
                return retval;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (begintrans)
                {
                    CloseDB();
                }
            }
        }
        #endregion

    }
}
