/*
 * Works out an employee's daily and hourly pay rates from payroll setup tables, and returns two
 * lists of hired employees as DataTables. Each rate method wraps the caller's connection and
 * transaction in a DbConnect. It reads hours and days from the pay group master, takes the salary
 * in force for the period from the salary progression rows, then branches on the first letter of
 * the pay type. For salaried staff, GetDailyRate fills a Computation object step by step and
 * passes it to one of the private formula helpers, so each helper relies on fields set earlier in
 * that method. The two query methods build SQL text and fill a table through DbConnect.FillTable,
 * using parameters from the caller's dictionary.
 */
#region System

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

#endregion

#region eSolution.DbUtil
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
#endregion


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {

        #region Salary
        /// <summary>
        /// Returns the daily rate for the employee's pay period, rounded to iCODE6 decimals. Pay
        /// types starting with D use the salary as the daily rate. Types starting with S use the
        /// pay group's formula. Types starting with H give hours per day times salary. An empty or
        /// other pay type returns 0.
        /// </summary>
        public double GetDailyRate(Employee empobj, string COUNTRY, string PROFILECODE,IDbConnection CONN,IDbTransaction TRAN)
        {
            WorkCode objWrkCode = new WorkCode();
            WorkCodeDAL objWrkCodeDAL = new WorkCodeDAL();
            PayGroupMasterDAL objPayGrpMstrDAL = new PayGroupMasterDAL();
            EmployeeProgressionDAL objEmpProg = new EmployeeProgressionDAL();
            PayGroupTrxDAL objPayGrpTrxDAL = new PayGroupTrxDAL();
            EmployeeDAL objEmpDAL = new EmployeeDAL();
           
            DataTable dtSource = new DataTable();
            Computation objNP = new Computation();
            double dblRet = 0;
            DbConnect dbconn = new DbConnect();
            dbconn.dbConn = CONN;

            // A transaction with a null Connection is not used, so the queries run on the bare
            // connection. In SqlClient this is the state after a commit or rollback.
            if (TRAN == null || TRAN.Connection == null)
            {
                dbconn.dbTrans = null;
            }
            else
            {
                dbconn.dbTrans = TRAN;
            }
            PayGroup obj = new PayGroup();
            obj.Period.Year = empobj.Period.Year;

            objWrkCode.CODE = empobj.IsCP22A_old;
            objWrkCode.YRCODE = obj.Period.Year;
            dtSource = objWrkCodeDAL.LoadValueByCode(objWrkCode, dbconn);
            if (dtSource != null && dtSource.Rows.Count > 0)
            {
                dblRet = (dtSource.Rows[0]["VALUE"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtSource.Rows[0]["VALUE"]));
            }
            obj.Code = empobj.PayGroup.Code;
            obj.Period.Year = obj.Period.Year;
            obj.Period.Value = empobj.Period.Value;

            {
                // An empty WORKINGHOURS, DAYWORKPERWEEK or HOURWORKPERYEAR becomes 0. If no pay
                // group master row is found, the three fields keep the Computation defaults.
                dtSource = objPayGrpMstrDAL.LoadPayGroupMasterByPayGroupAndYear(obj, dbconn);
                if (dtSource != null && dtSource.Rows.Count > 0)
                {
                    objNP.HRSWORKPERDAY = (dtSource.Rows[0]["WORKINGHOURS"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtSource.Rows[0]["WORKINGHOURS"].ToString()));
                    objNP.DAYWORKPERWEEK = (dtSource.Rows[0]["DAYWORKPERWEEK"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtSource.Rows[0]["DAYWORKPERWEEK"].ToString()));
                    objNP.HRSWORKPERYEAR = (dtSource.Rows[0]["HOURWORKPERYEAR"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtSource.Rows[0]["HOURWORKPERYEAR"].ToString()));

                }
            }

            EmployeeProgression objEprog = new EmployeeProgression();

            objEprog.Employee.No = empobj.No;
            // Unlike the other loads, this result is used without a null check. The salary comes
            // from the first row, in the order the query returns, whose effective month is not
            // later than the pay period.
            dtSource = objEmpProg.LoadSalaryByEmpNoOrderByPayEffDateAndID(objEprog, dbconn);
            if (dtSource.Rows.Count > 0)
            {
                for (int i = 0; i < dtSource.Rows.Count; i++)
                {
                    int iMonth = Convert.ToDateTime(dtSource.Rows[i]["PAY_EFFECTIVE_DATE"]).Month;
                    int iYear = Convert.ToDateTime(dtSource.Rows[i]["PAY_EFFECTIVE_DATE"]).Year;
                    // Turns the effective date into a yyyyMM integer so it can be compared with
                    // the period value. For example, 2024-02-15 becomes 202402, which is at or
                    // before a period of 202403, so that row is taken and the loop stops.
                    int iPayEffDate = Convert.ToInt32(iYear.ToString() + iMonth.ToString().PadLeft(2, '0'));
                    if (Convert.ToInt32(obj.Period.Value) >= iPayEffDate)
                    {
                        // Empty salary columns read as 0, and other values are trimmed before
                        // conversion.
                        objEprog.Oldsalary = (dtSource.Rows[i]["OLD_SALARY"].ToString() == "" ? 0 : Convert.ToDouble(dtSource.Rows[i]["OLD_SALARY"].ToString().Trim()));
                        objEprog.Newslary = (dtSource.Rows[i]["NEW_SALARY"].ToString() == "" ? 0 : Convert.ToDouble(dtSource.Rows[i]["NEW_SALARY"].ToString().Trim()));
                        objEprog.Incrementsalary = (dtSource.Rows[i]["INCREMENT_AMT"].ToString() == "" ? 0 : Convert.ToDouble(dtSource.Rows[i]["INCREMENT_AMT"].ToString().Trim()));
                        break;
                    }
                }
            }


            objNP.BASESALARY = objEprog.Newslary;
            // FundInitial, when set, is parsed as the number of working months. Otherwise 12 is
            // used.
            if (empobj.FundInitial != string.Empty)
            {
                objNP.NWKMONTH = Convert.ToDouble(empobj.FundInitial);
            }
            else
            {
                objNP.NWKMONTH = 12;
            }
            // Loads the first and second half working days for the current period.
            dtSource = objPayGrpTrxDAL.LoadWorkDayByPayGroupAndPeriod(obj, dbconn);
            if (dtSource != null && dtSource.Rows.Count > 0)
            {
                objNP.WORKDAYFHALF = (dtSource.Rows[0]["WORK_DAY1"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtSource.Rows[0]["WORK_DAY1"]));
                objNP.WORKDAYSHALF = (dtSource.Rows[0]["WORK_DAY2"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtSource.Rows[0]["WORK_DAY2"]));
            }

            DateTime processlMonth;
            processlMonth = Convert.ToDateTime(obj.Period.Year + "/" + obj.Period.Month + "/01");
            // Moves the pay group's period back one month as yyyyMM. For example, year 2024 and
            // month 1 give 2024/01/01, and one month earlier is "202312". Everything after this
            // point, including objNP.PERIOD, uses the previous month.
            obj.Period.Value = processlMonth.AddMonths(-1).Year.ToString() + processlMonth.AddMonths(-1).Month.ToString("00");
  
            // If the previous month has a row, its half-month working days replace the current
            // month's, and NLMTHDAY becomes their sum. If it has no row, the current month's
            // values stay and NLMTHDAY is not set.
            dtSource = objPayGrpTrxDAL.LoadWorkDayByPayGroupAndPeriod(obj, dbconn);
            if (dtSource != null && dtSource.Rows.Count > 0)
            {
                objNP.WORKDAYFHALF = (dtSource.Rows[0]["WORK_DAY1"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtSource.Rows[0]["WORK_DAY1"])); 
                objNP.WORKDAYSHALF = (dtSource.Rows[0]["WORK_DAY2"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtSource.Rows[0]["WORK_DAY2"]));

                objNP.NLMTHDAY = objNP.WORKDAYFHALF + objNP.WORKDAYSHALF;
            }


            // The formula code is read from this PayGroup instance, and an empty value falls back
            // to formula 2.
            objNP.IFORMULA = (obj.DailyRateFormula == string.Empty ? 2 : Convert.ToInt16(obj.DailyRateFormula));

            objNP.PERIOD.Value = obj.Period.Value;
            objNP.PAY_TYPE = empobj.PayType.Code;
            objNP.PROFILECODE = PROFILECODE;


            PayPara1DAL rvPay1DAL = new PayPara1DAL();
            // When either the daily rate or the NPL formula of the employee's pay group is "12",
            // the user-defined day count is loaded. The country is first stored on the employee
            // object that GetUserDefinedDays receives.
            if ((empobj.PayGroup.DailyRateFormula ==  "12")||(empobj.PayGroup.NplFormula == "12"))
            {
                empobj.No = empobj.No ;
                empobj.COUNTRY_NAME = COUNTRY;

                objNP.DAYS_PER_USER = rvPay1DAL.GetUserDefinedDays(empobj, dbconn);

            }
            double dRet = 0;
            if ((objNP.PAY_TYPE.Length > 0) && (objNP.PAY_TYPE.Substring(0, 1) == "D"))
            {
                dRet = objNP.BASESALARY;
            }
            else if ((objNP.PAY_TYPE.Length > 0) && (objNP.PAY_TYPE.Substring(0, 1) == "S"))
            {
                objNP.EFFECTIVEBASESALARY = objNP.BASESALARY;

                // The formula number is zero-padded to two characters, so 2 becomes "02", to match
                // the FORMULATYPE codes. A code that matches no branch leaves the rate at 0.
                string formula = objNP.IFORMULA.ToString().PadLeft(2, '0');
                
                if (formula == objNP.FORMULATYPE.WORKING_YEAR)
                    dRet=CalWorkDayMonthFormulaYear(objNP);
                else if (formula == objNP.FORMULATYPE.WORKINGDAY_PER_MTH)
                {
                    // CMTH makes CalWorkDayMonthFormula divide by the sum of the two half-month
                    // working days loaded above, not by LASTMTHNDAYS.
                    objNP.CMTH = true;
                    dRet=CalWorkDayMonthFormula(objNP);
                }
                else if (formula == objNP.FORMULATYPE.WORKINGDAY_PER_WEEK) dRet=CalWorkDayWeekFormula(objNP);
                else if (formula == objNP.FORMULATYPE.DAY14_PER_MTH) dRet = CalDay14MonthFormula(objNP);
                else if (formula == objNP.FORMULATYPE.DAY24_PER_MTH) dRet = CalDay24MonthFormula(objNP);
                else if (formula == objNP.FORMULATYPE.DAY16_PER_MTH) dRet = CalDay16MonthFormula(objNP);
                else if (formula == objNP.FORMULATYPE.DAY30_PER_MTH) dRet = CalDay30MonthFormula(objNP);
                else if (formula == objNP.FORMULATYPE.DAY26_PER_MTH) dRet = CalDay26MonthFormula(objNP);
                else if (formula == objNP.FORMULATYPE.DAY22_PER_MTH) dRet = CalDay22MonthFormula(objNP);
                else if (formula == objNP.FORMULATYPE.CALENDAR_DAY) dRet=CalendarDayFormula(objNP);
                else if (formula == objNP.FORMULATYPE.WORKING_HRS)
                    dRet=WorkingHrsYearFormula(objNP, dbconn);
                else if (formula == objNP.FORMULATYPE.USER_DEFINED_DAYS)
                {
                    // DAYS_PER_USER is only loaded when the "12" condition above held. Otherwise
                    // it is 0 here and this exception is thrown.
                    if (objNP.DAYS_PER_USER == 0)
                    {
                        throw new Exception("Month/Days User Defined Days is required. Please set in Global Setup Page.");
                    }
                    // For this formula, the value from GetUserDefinedDays itself becomes the rate.
                    dRet = rvPay1DAL.GetUserDefinedDays(empobj, dbconn);
                }
                    
              
            }
            else if ((objNP.PAY_TYPE.Length > 0) && (objNP.PAY_TYPE.Substring(0, 1) == "H")) dRet = objNP.HRSWORKPERDAY*objNP.BASESALARY;
            // Rounds to iCODE6 decimals with banker's rounding. For example, 2.125 at two decimals
            // gives 2.12, because ties go to the even digit.
            dRet = Math.Round(dRet, objNP.iCODE6, MidpointRounding.ToEven);
            return dRet;

        }

        /// <summary>
        /// Returns the hourly rate for the employee's pay period, using the same connection
        /// handling, pay group master load and salary selection as GetDailyRate. A pay type
        /// starting with D divides the salary by hours per day. S turns the monthly salary into a
        /// yearly amount and divides by yearly hours. H, or any other pay type, returns the salary
        /// unchanged.
        /// </summary>
        public double GetHoulyRate(Employee empobj, string COUNTRY, string PROFILECODE,IDbConnection CONN,IDbTransaction TRAN)
        {
            PayGroupMasterDAL objPayGrpMstrDAL = new PayGroupMasterDAL();
            EmployeeProgressionDAL objEmpProg = new EmployeeProgressionDAL();
            Computation objNP = new Computation();
            DataTable dtSource = new DataTable();
            DbConnect dbconn = new DbConnect();

            dbconn.dbConn = CONN;

            // A transaction that no longer has a connection is replaced by null, so the loads run
            // without a transaction.
            if (TRAN == null || TRAN.Connection == null)
            {
                dbconn.dbTrans = null;
            }
            else
            {
                dbconn.dbTrans = TRAN;
            }
            PayGroup obj = new PayGroup();
            obj.Period.Year = empobj.Period.Year;
            obj.Code = empobj.PayGroup.Code;
            obj.Period.Year = obj.Period.Year;
            obj.Period.Value = empobj.Period.Value;
                {
                    dtSource = objPayGrpMstrDAL.LoadPayGroupMasterByPayGroupAndYear(obj, dbconn);
                    if (dtSource != null && dtSource.Rows.Count > 0)
                    {
                        objNP.HRSWORKPERDAY = (dtSource.Rows[0]["WORKINGHOURS"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtSource.Rows[0]["WORKINGHOURS"].ToString()));
                        objNP.DAYWORKPERWEEK = (dtSource.Rows[0]["DAYWORKPERWEEK"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtSource.Rows[0]["DAYWORKPERWEEK"].ToString()));
                        objNP.HRSWORKPERYEAR = (dtSource.Rows[0]["HOURWORKPERYEAR"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtSource.Rows[0]["HOURWORKPERYEAR"].ToString()));

                    }
                }

                EmployeeProgression objEprog = new EmployeeProgression();

                objEprog.Employee.No = empobj.No;
                dtSource = objEmpProg.LoadSalaryByEmpNoOrderByPayEffDateAndID(objEprog, dbconn);
                // Takes the first progression row, in query order, whose yyyyMM effective month is
                // at or before the period. Its NEW_SALARY becomes the base salary.
                if (dtSource.Rows.Count > 0)
                {
                    for (int i = 0; i < dtSource.Rows.Count; i++)
                    {
                        int iMonth = Convert.ToDateTime(dtSource.Rows[i]["PAY_EFFECTIVE_DATE"]).Month;
                        int iYear = Convert.ToDateTime(dtSource.Rows[i]["PAY_EFFECTIVE_DATE"]).Year;
                        int iPayEffDate = Convert.ToInt32(iYear.ToString() + iMonth.ToString().PadLeft(2, '0'));
                        if (Convert.ToInt32(obj.Period.Value) >= iPayEffDate)
                        {
                            objEprog.Oldsalary = (dtSource.Rows[i]["OLD_SALARY"].ToString() == "" ? 0 : Convert.ToDouble(dtSource.Rows[i]["OLD_SALARY"].ToString().Trim()));
                            objEprog.Newslary = (dtSource.Rows[i]["NEW_SALARY"].ToString() == "" ? 0 : Convert.ToDouble(dtSource.Rows[i]["NEW_SALARY"].ToString().Trim()));
                            objEprog.Incrementsalary = (dtSource.Rows[i]["INCREMENT_AMT"].ToString() == "" ? 0 : Convert.ToDouble(dtSource.Rows[i]["INCREMENT_AMT"].ToString().Trim()));
                            break;
                        }
                    }
                }


                objNP.BASESALARY = objEprog.Newslary;
                objNP.MONTHPERYEAR = 12;




                // The result starts at the base salary. So a pay type that matches no branch, or a
                // zero divisor, returns the salary as it is.
                double dRet = objNP.BASESALARY;
                if ((empobj.PayType.Code.Length > 0) && (empobj.PayType.Code.Substring(0, 1) == "D"))
                {
                    if (objNP.HRSWORKPERDAY != 0)
                        dRet = objNP.BASESALARY / objNP.HRSWORKPERDAY;
                }
                else if ((empobj.PayType.Code.Length > 0) && (empobj.PayType.Code.Substring(0, 1) == "S"))
                {
                    // For example, a monthly salary of 3000 with 2080 hours a year gives 3000 × 12
                    // / 2080 = 17.3077, which rounds to 17.31 at two decimals.
                    if (objNP.HRSWORKPERYEAR != 0)
                        dRet = objNP.BASESALARY * objNP.MONTHPERYEAR / objNP.HRSWORKPERYEAR;
                }
                else if ((empobj.PayType.Code.Length > 0) && (empobj.PayType.Code.Substring(0, 1) == "H")) dRet = objNP.BASESALARY;
                dRet = Math.Round(dRet, objNP.iCODE6, MidpointRounding.ToEven);
                return dRet;
            
        }



         #region WorkingHrsYearFormula
        /// <summary>
        /// Looks up the daily hours from the day-rate setup, matched by the profile code and day
        /// description held in the Computation object. Returns the first row's DAILY_HOUR, or 0
        /// when no row is found.
        /// </summary>
        private double GetHoursWorkPerDay(Computation obj,DbConnect dbconn)
        {
           
            DataTable dtSource = new DataTable();
            double dRet = 0;

            PayparaDayRateDAL objPayparaDayRateDAL = new PayparaDayRateDAL();

            try
            {
                dtSource = objPayparaDayRateDAL.LoadDataByProfileCodeAndDayDesc(obj,dbconn);

                if (dtSource != null && dtSource.Rows.Count > 0)
                {
                    dRet = Convert.ToDouble(dtSource.Rows[0]["DAILY_HOUR"]);
                }

            }
            catch (Exception es)
            {
                throw es;
            }

            finally
            {
                objPayparaDayRateDAL = null;
            }

            return dRet;

        }

        /// <summary>
        /// Finds a daily rate by turning the monthly salary into a yearly amount and scaling by
        /// daily hours over yearly hours. For example, 3000 × 8 × 12 / 2080 = 138.46. The result is
        /// 0 when the salary is not positive or HRSWORKPERYEAR is 0.
        /// </summary>
        private double WorkingHrsYearFormula(Computation obj, DbConnect dbconn)
        {
            double dRet = 0;
            if (obj.EFFECTIVEBASESALARY > 0 && obj.HRSWORKPERYEAR != 0)
                dRet = obj.EFFECTIVEBASESALARY * GetHoursWorkPerDay(obj,dbconn) * 12 / obj.HRSWORKPERYEAR;
            else dRet = 0;
            return dRet;
        }
        #endregion

        #region CalWorkDayMonthFormulaYear
        /// <summary>
        /// Multiplies the salary by the number of working months (NWKMONTH, 12 by default) and
        /// divides by WKDAYVALUE. The result is 0 when WKDAYVALUE is 0 or the salary is not
        /// positive.
        /// </summary>
        private double CalWorkDayMonthFormulaYear(Computation obj)
        {
            double dRet = 0;
            if (obj.WKDAYVALUE != 0 && obj.EFFECTIVEBASESALARY > 0)
                dRet = obj.EFFECTIVEBASESALARY * obj.NWKMONTH / obj.WKDAYVALUE;
            else dRet = 0;
            return dRet;
        }
        #endregion

        #region CalWorkDayWeekFormula
        /// <summary>
        /// Spreads a year of salary over 52 weeks of DAYWORKPERWEEK days. For example, 2600 × 12 /
        /// (52 × 5) = 120. A non-positive salary or day count gives 0.
        /// </summary>
        private double CalWorkDayWeekFormula(Computation obj)
        {
            double dRet = 0;
            if (obj.EFFECTIVEBASESALARY > 0 && obj.DAYWORKPERWEEK > 0)
                dRet = obj.EFFECTIVEBASESALARY * 12 / (52 * obj.DAYWORKPERWEEK);
            else dRet = 0;
            return dRet;
        }
        #endregion

        #region CalDay14MonthFormula
        /// <summary>
        /// The fixed-divisor formulas divide the monthly salary by a set number of days: 14, 24,
        /// 16, 30, 26 or 22. For example, 2600 / 26 = 100. A non-positive salary gives 0.
        /// </summary>
        private double CalDay14MonthFormula(Computation obj)
        {
            double dRet = 0;
            if (obj.EFFECTIVEBASESALARY > 0)
                dRet = obj.EFFECTIVEBASESALARY / 14;
            else dRet = 0;
            return dRet;
        }
        #endregion

        #region CalDay24MonthFormula
        private double CalDay24MonthFormula(Computation obj)
        {
            double dRet = 0;
            if (obj.EFFECTIVEBASESALARY > 0)
                dRet = obj.EFFECTIVEBASESALARY / 24;
            else dRet = 0;
            return dRet;
        }
        #endregion

        #region CalDay16MonthFormula
        private double CalDay16MonthFormula(Computation obj)
        {
            double dRet = 0;
            if (obj.EFFECTIVEBASESALARY > 0)
                dRet = obj.EFFECTIVEBASESALARY / 16;
            else dRet = 0;
            return dRet;
        }
        #endregion

        #region CalDay30MonthFormula
        private double CalDay30MonthFormula(Computation obj)
        {
            double dRet = 0;
            if (obj.EFFECTIVEBASESALARY > 0)
                dRet = obj.EFFECTIVEBASESALARY / 30;
            else dRet = 0;
            return dRet;
        }
        #endregion

        #region CalDay26MonthFormula
        private double CalDay26MonthFormula(Computation obj)
        {
            double dRet = 0;
            if (obj.EFFECTIVEBASESALARY > 0)
                dRet = obj.EFFECTIVEBASESALARY / 26;
            else dRet = 0;
            return dRet;
        }
        #endregion

        #region CalDay22MonthFormula
        private double CalDay22MonthFormula(Computation obj)
        {
            double dRet = 0;
            if (obj.EFFECTIVEBASESALARY > 0)
                dRet = obj.EFFECTIVEBASESALARY / 22;
            else dRet = 0;
            return dRet;
        }
        #endregion

        #region CalWorkDayMonthFormula
        /// <summary>
        /// With CMTH set, divides by the total of the two half-month working days. GetDailyRate
        /// loads these for the previous month when a row exists. Without CMTH, it divides by
        /// LASTMTHNDAYS when that is positive. A zero divisor or a non-positive salary leaves 0.
        /// </summary>
        private double CalWorkDayMonthFormula(Computation obj)
        {
            double dRet = 0;
            if (obj.EFFECTIVEBASESALARY > 0)
            {
                if (obj.CMTH)
                {
                    if ((obj.WORKDAYFHALF + obj.WORKDAYSHALF) != 0)
                        dRet = obj.EFFECTIVEBASESALARY / (obj.WORKDAYFHALF + obj.WORKDAYSHALF);
                }
                else
                    if (obj.LASTMTHNDAYS > 0) dRet = obj.EFFECTIVEBASESALARY / obj.LASTMTHNDAYS;

            }
            else dRet = 0;
            return dRet;
        }
        #endregion 

        #region CalendarDayFormula

        /// <summary>
        /// Divides the salary by the number of calendar days in the yyyyMM month held in PERIOD. In
        /// GetDailyRate this is the month before the pay period. For example, "202402" has 29 days,
        /// and 2900 / 29 = 100.
        /// </summary>
        private double CalendarDayFormula(Computation obj)
        {
            int iDayOfMonth = 0;
            double dRet = 0;
            try
            {
                // A PERIOD shorter than six characters or with non-numeric parts fails here. The
                // error is rethrown with the original message added.
                iDayOfMonth = DateTime.DaysInMonth(int.Parse(obj.PERIOD.Value.Substring(0, 4)), int.Parse(obj.PERIOD.Value.Substring(4, 2)));
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD variable data error. Computations.cs(ln:9887). " + ex.Message);
            }


            if (obj.EFFECTIVEBASESALARY > 0 && iDayOfMonth > 0)
                dRet = obj.EFFECTIVEBASESALARY / iDayOfMonth;
            else
                dRet = 0;
            return dRet;
        }
        #endregion

        /// <summary>
        /// Divides the salary by the user-defined day count in DAYS_PER_USER, and returns 0 when
        /// the salary is not positive.
        /// </summary>
        private double UserDefinedDaysFormula(Computation obj)
        {
            double dRet = 0;

            if (obj.EFFECTIVEBASESALARY > 0)
                dRet = obj.EFFECTIVEBASESALARY / obj.DAYS_PER_USER;
            else
                dRet = 0;
            return dRet;
        }

        #endregion


        public DataTable GetHiredEmp(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            // IC takes NEW_IC when it is not blank, falls back to OLD_IC, and otherwise is empty.
            // ICStatus records which one was used as B or L. Style 103 formats dates as
            // dd/mm/yyyy, so DOB7 to DOB0 and HIRED_DATE7 to HIRED_DATE0 are the eight digits from
            // left to right, with the slashes skipped. Race codes MALA, CHIN and INDI map to 01,
            // 02 and 03. Five other listed codes map to themselves, and unlisted codes give NULL.
            // CompanyIn is placed inside single quotes as text, so several companies must be
            // joined as A','B. The Query text is appended after the WHERE clause.
            string sqlselect = @"SELECT '' AS Id, ROW_NUMBER() OVER (ORDER BY E.EMP_NAME) AS [RowNo], E.EMP_NAME, E.OLD_IC,
CASE
    WHEN ((E.NEW_IC IS NOT NULL AND E.NEW_IC <> '')) THEN RTRIM(E.NEW_IC)
    WHEN ((E.OLD_IC IS NOT NULL AND E.OLD_IC <> '') AND (E.NEW_IC IS NULL OR E.NEW_IC = '')) THEN RTRIM(E.OLD_IC)
    ELSE ''
END AS IC,

CASE
    WHEN ((E.NEW_IC IS NOT NULL AND E.NEW_IC <> '')) THEN 'B'
    WHEN ((E.OLD_IC IS NOT NULL AND E.OLD_IC <> '') AND (E.NEW_IC IS NULL OR E.NEW_IC = '')) THEN 'L'
    ELSE ''
END AS ICStatus,

E.DOB,

SUBSTRING(CONVERT(VARCHAR(10), E.DOB, 103), 1, 1) AS DOB7,
SUBSTRING(CONVERT(VARCHAR(10), E.DOB, 103), 2, 1) AS DOB6,
SUBSTRING(CONVERT(VARCHAR(10), E.DOB, 103), 4, 1) AS DOB5,
SUBSTRING(CONVERT(VARCHAR(10), E.DOB, 103), 5, 1) AS DOB4,
SUBSTRING(CONVERT(VARCHAR(10), E.DOB, 103), 7, 1) AS DOB3,
SUBSTRING(CONVERT(VARCHAR(10), E.DOB, 103), 8, 1) AS DOB2,
SUBSTRING(CONVERT(VARCHAR(10), E.DOB, 103), 9, 1) AS DOB1,
SUBSTRING(CONVERT(VARCHAR(10), E.DOB, 103), 10, 1) AS DOB0,
@sqlParaCSOCSO_NO AS SOCSO_AC_NO,
CASE WHEN E.SEX = 'M' THEN 'L' ELSE 'P' END AS 'SEX',
E.RACE_CODE,
CASE
WHEN RACE_CODE = 'MALA' THEN '01'
WHEN RACE_CODE = 'CHIN' THEN '02'
WHEN RACE_CODE = 'INDI' THEN '03'
WHEN RACE_CODE = 'NEP' THEN 'NEP'
WHEN RACE_CODE = 'BANG' THEN 'BANG'
WHEN RACE_CODE = 'IBAN' THEN 'IBAN'
WHEN RACE_CODE = 'INDA' THEN 'INDA'
WHEN RACE_CODE = 'NONE' THEN 'NONE'
WHEN RACE_CODE = 'NPL' THEN 'NPL'
END AS RACE_CODE_DESC,
E.HIRED_DATE,
SUBSTRING(CONVERT(VARCHAR(10), E.HIRED_DATE, 103), 1, 1) AS HIRED_DATE7,
SUBSTRING(CONVERT(VARCHAR(10), E.HIRED_DATE, 103), 2, 1) AS HIRED_DATE6,
SUBSTRING(CONVERT(VARCHAR(10), E.HIRED_DATE, 103), 4, 1) AS HIRED_DATE5,
SUBSTRING(CONVERT(VARCHAR(10), E.HIRED_DATE, 103), 5, 1) AS HIRED_DATE4,
SUBSTRING(CONVERT(VARCHAR(10), E.HIRED_DATE, 103), 7, 1) AS HIRED_DATE3,
SUBSTRING(CONVERT(VARCHAR(10), E.HIRED_DATE, 103), 8, 1) AS HIRED_DATE2,
SUBSTRING(CONVERT(VARCHAR(10), E.HIRED_DATE, 103), 9, 1) AS HIRED_DATE1,
SUBSTRING(CONVERT(VARCHAR(10), E.HIRED_DATE, 103), 10, 1) AS HIRED_DATE0,
E.TERMINATION_DATE, EMPSERV.OCCUPATION AS OCCUPATION_CODE,
(Select [DESC] from CODE Where CODE=EMPSERV.OCCUPATION and CATEGORY='OCU') as OCCUPATION_DESC FROM dbo.EMPLOYEE AS E 
INNER JOIN EMPSERV ON E.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period 
WHERE E.HIRED_DATE BETWEEN @Start AND @End 
AND EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    " + param["Query"].ToString();

            // The same CSOCSO_NO value is returned as SOCSO_AC_NO on every row. Dictionary.Add
            // throws if this key is already present. It is removed after the fill so that the same
            // dictionary can be passed again.
            param.Add(dbconn.ParamSyntax + "sqlParaCSOCSO_NO", param["CSOCSO_NO"].ToString());

            DataTable dtRet = new DataTable(tableName);
            dbconn.FillTable(sqlselect, false, ref dtRet, param);

            param.Remove(dbconn.ParamSyntax + "sqlParaCSOCSO_NO");


            return dtRet;
        }

        public DataTable GetAllHiredEmp(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            // An employee is kept when they have no termination date, or when the termination year
            // is at least @Year and the termination month is at least @Month. The year and month
            // are compared separately. For example, with @Year 2024 and @Month 6, a termination in
            // January 2025 passes the year test but fails the month test, so that employee is left
            // out.
            string sqlselect = @"SELECT '' AS Id, ROW_NUMBER() OVER (ORDER BY E.EMP_NAME) AS [RowNo], E.EMP_NAME, E.OLD_IC,
CASE
    WHEN ((E.NEW_IC IS NOT NULL AND E.NEW_IC <> '')) THEN RTRIM(E.NEW_IC)
    WHEN ((E.OLD_IC IS NOT NULL AND E.OLD_IC <> '') AND (E.NEW_IC IS NULL OR E.NEW_IC = '')) THEN RTRIM(E.OLD_IC)
    ELSE ''
END AS IC,

CASE
    WHEN ((E.NEW_IC IS NOT NULL AND E.NEW_IC <> '')) THEN 'B'
    WHEN ((E.OLD_IC IS NOT NULL AND E.OLD_IC <> '') AND (E.NEW_IC IS NULL OR E.NEW_IC = '')) THEN 'L'
    ELSE ''
END AS ICStatus,

E.DOB,

SUBSTRING(CONVERT(VARCHAR(10), E.DOB, 103), 1, 1) AS DOB7,
SUBSTRING(CONVERT(VARCHAR(10), E.DOB, 103), 2, 1) AS DOB6,
SUBSTRING(CONVERT(VARCHAR(10), E.DOB, 103), 4, 1) AS DOB5,
SUBSTRING(CONVERT(VARCHAR(10), E.DOB, 103), 5, 1) AS DOB4,
SUBSTRING(CONVERT(VARCHAR(10), E.DOB, 103), 7, 1) AS DOB3,
SUBSTRING(CONVERT(VARCHAR(10), E.DOB, 103), 8, 1) AS DOB2,
SUBSTRING(CONVERT(VARCHAR(10), E.DOB, 103), 9, 1) AS DOB1,
SUBSTRING(CONVERT(VARCHAR(10), E.DOB, 103), 10, 1) AS DOB0,
E.SOCSO_AC_NO,
CASE WHEN E.SEX = 'M' THEN 'L' ELSE 'P' END AS 'SEX',
E.RACE_CODE,
CASE
WHEN RACE_CODE = 'MALA' THEN '01'
WHEN RACE_CODE = 'CHIN' THEN '02'
WHEN RACE_CODE = 'INDI' THEN '03'
WHEN RACE_CODE = 'NEP' THEN 'NEP'
WHEN RACE_CODE = 'BANG' THEN 'BANG'
WHEN RACE_CODE = 'IBAN' THEN 'IBAN'
WHEN RACE_CODE = 'INDA' THEN 'INDA'
WHEN RACE_CODE = 'NONE' THEN 'NONE'
WHEN RACE_CODE = 'NPL' THEN 'NPL'
END AS RACE_CODE_DESC,
E.HIRED_DATE,
SUBSTRING(CONVERT(VARCHAR(10), E.HIRED_DATE, 103), 1, 1) AS HIRED_DATE7,
SUBSTRING(CONVERT(VARCHAR(10), E.HIRED_DATE, 103), 2, 1) AS HIRED_DATE6,
SUBSTRING(CONVERT(VARCHAR(10), E.HIRED_DATE, 103), 4, 1) AS HIRED_DATE5,
SUBSTRING(CONVERT(VARCHAR(10), E.HIRED_DATE, 103), 5, 1) AS HIRED_DATE4,
SUBSTRING(CONVERT(VARCHAR(10), E.HIRED_DATE, 103), 7, 1) AS HIRED_DATE3,
SUBSTRING(CONVERT(VARCHAR(10), E.HIRED_DATE, 103), 8, 1) AS HIRED_DATE2,
SUBSTRING(CONVERT(VARCHAR(10), E.HIRED_DATE, 103), 9, 1) AS HIRED_DATE1,
SUBSTRING(CONVERT(VARCHAR(10), E.HIRED_DATE, 103), 10, 1) AS HIRED_DATE0,
E.TERMINATION_DATE, EMPSERV.OCCUPATION AS OCCUPATION_CODE,(Select [DESC] from CODE Where CODE=EMPSERV.OCCUPATION and CATEGORY='OCU') as OCCUPATION_DESC  FROM dbo.EMPLOYEE AS E 
INNER JOIN EMPSERV ON E.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period 
WHERE EMPSERV.COMPANY = @COMPANYCODE 
    " + param["Query"].ToString() + @"
AND (E.TERMINATION_DATE IS NULL OR(YEAR(E.TERMINATION_DATE) >= @Year AND MONTH(E.TERMINATION_DATE) >= @Month ))";

            DataTable dtRet = new DataTable(tableName);
            dbconn.FillTable(sqlselect, false, ref dtRet, param);


            return dtRet;
        }
    }
}
