/*
 * Computes an employee's annual salary increment, and any bonus for pay that overshoots the grade
 * maximum, from wage-scale rows and payroll history, and also loads, updates, deletes and
 * processes stored annual-increment records through AnnualIncrementDAL. Each public method checks
 * the shared db field. If it is null, the method opens a connection itself, sets flag, and closes
 * that connection before it returns. If it is not null, the method uses the caller's connection
 * and leaves it open. ComputeSalaryByAppraisalGrade works in stages: it finds the grade's salary
 * range, then the rating's increment, then prorates and clamps the new salary, and only when the
 * clamp cuts the salary does it read twelve months of payroll to price P_BONUS.
 * DeleteAnnualIncrement and ProcessAnnualIncrement commit or roll back only on a connection they
 * opened themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using DbUtil = Lorrerex.DbUtil;
using System.Data.Common;
using System.Globalization;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Returns a new AnnualIncrement. Its fields are filled only when wage data exists and a
        /// row matches the rating key; otherwise the object comes back with its default values. The
        /// method changes whObj's JOB_GRADE or EDUCATION_CODE, so the caller sees that change.
        /// </summary>
        public AnnualIncrement ComputeSalaryByAppraisalGrade(WageHeader whObj,AccessTokenDB accesstoken)
        {
            // The token is only used if this call has to open the connection itself.
            DbUtil.DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            WageHeaderDAL whDao = new WageHeaderDAL();
            AnnualIncrementDAL aiDao = new AnnualIncrementDAL();
            PHtrxDAL phtrxDao = new PHtrxDAL();
            string WAGE_TYPE = string.Empty;
            string FromPeriodLastSixMonth = string.Empty;
            string ToPeriodLastSixMonth = string.Empty;
            AnnualIncrement aiObj = new AnnualIncrement();
            // flag records that this call opened the connection, so the finally block closes only
            // a connection this method owns.
            bool flag = false;
             try
            {
                 if (db == null)
                {
                    flag = true;
                    OpenDB(token);
                }

                if (db != null) db.IsEncrypt = accesstoken.IsEncrypt;
                // All wage-scale rows come back in one table. Later lookups find rows in it by key
                // instead of querying again.
                DataTable dt = whDao.GetWageDataForIncrement(whObj, db);

                string WAGE_TYPE2 = string.Empty;
                string PERF_RATING = string.Empty;
                string AppraisalRating = string.Empty;
                string AppraisalCode = string.Empty;
                Decimal ori_salary = 0, NewSalary = 0, IncrementSalary = 0, NewSalaryCompute = 0;
                Decimal SALARY_WAGE_MIN = 0, SALARY_WAGE_MAX = 0;


                Decimal Salary = 0, Allow = 0, Bonus = 0, SalaryComp = 0, Festival = 0, IsBonus = 0;
                Decimal pBonus = 0;

                WAGE_TYPE = whObj.WAGE_TYPE.ToString();
                DataTable dtSalaryForSixMonth = new DataTable();
                // PERIOD's Value with "01" appended must parse as yyyyMMdd, so Value has to be a
                // yyyyMM string; any other format throws FormatException. For example, "202406"
                // gives 1 June 2024, and ToPeriodLastSixMonth is "202406".
                DateTime dtPeriod = DateTime.ParseExact(whObj.PERIOD.Value + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                ToPeriodLastSixMonth = dtPeriod.Year.ToString() + dtPeriod.Month.ToString().PadLeft(2, '0');
                // Going back twelve months from the To period, "202406" gives
                // FromPeriodLastSixMonth "202306". Both ends are included when the history tables
                // are loaded below.
                dtPeriod = DateTime.ParseExact(ToPeriodLastSixMonth + "01", "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(-12);
                FromPeriodLastSixMonth = dtPeriod.Year.ToString() + dtPeriod.Month.ToString().PadLeft(2, '0');


                if (dt != null && dt.Rows.Count > 0)
                {
                    // This seven-column key lets Rows.Find work. Every key array below must give
                    // its values in this same column order. If the table holds duplicate key
                    // values, setting PrimaryKey throws.
                    dt.PrimaryKey = new DataColumn[] {
                            dt.Columns["EMPLOYMENT_TYPE"],
                            dt.Columns["SCHEME"],
                            dt.Columns["OCCUPATION_CODE"],
                            dt.Columns["EDUCATION_CODE"],
                            dt.Columns["JOB_GRADE"],
                            dt.Columns["TIER"],
                            dt.Columns["WAGE_TYPE"]
                         };

                    // One column is blanked depending on the type: JOB_GRADE for SATM and SAEE,
                    // EDUCATION_CODE for all other types. Lookups then match only rows whose value
                    // in that column is an empty string.
                    if (whObj.EMPLOYMENT_TYPE == "SATM" || whObj.EMPLOYMENT_TYPE == "SAEE")
                        whObj.JOB_GRADE = string.Empty;
                    else
                        whObj.EDUCATION_CODE = string.Empty;

                    Decimal MinimumSalary = 0;

                    // A rating of "none" (in any case) gives PERF_RATING "0" and no appraisal
                    // rating. Otherwise the first two characters are the rating and a
                    // three-character level follows. For example, "EP-MAX" gives "EP" and "MAX".
                    // "SI" is renamed "SR", and its level is read one position later. A string
                    // shorter than these offsets throws ArgumentOutOfRangeException.
                    WAGE_TYPE2 = whObj.PERFORMANCE_RATING;
                    if (WAGE_TYPE2 != string.Empty)
                    {
                        if (WAGE_TYPE2.ToLower() == "none") { PERF_RATING = "0"; AppraisalRating = ""; }
                        else
                        {
                            AppraisalRating = WAGE_TYPE2.Substring(0, 2);
                            if (AppraisalRating == "SI")
                            {
                                AppraisalRating = "SR";
                                PERF_RATING = WAGE_TYPE2.Substring(4, 3);
                            }
                            else PERF_RATING = WAGE_TYPE2.Substring(3, 3);
                        }

                    }


                    //for increment
                    SALARY_WAGE_MIN = 0;
                    SALARY_WAGE_MAX = 0;
                    // The key uses the TIER value and wage type "1" to find the grade's salary
                    // range. If no row matches, both bounds stay 0.
                    object[] key1 = { whObj.EMPLOYMENT_TYPE, whObj.SCHEME, whObj.OCCUPATION_CODE, whObj.EDUCATION_CODE, whObj.JOB_GRADE, whObj.TIER, "1" };
                    DataRow foundRow1 = dt.Rows.Find(key1);
                    if (foundRow1 != null)
                    {
                        SALARY_WAGE_MIN = Convert.ToDecimal(foundRow1["MIN_AMT"]);
                        SALARY_WAGE_MAX = Convert.ToDecimal(foundRow1["MAX_AMT"]);
                    }

                    {

                        // Ratings UA, SR, SP and EP map to codes 1 to 4. Any other rating leaves
                        // AppraisalCode empty.
                        if (AppraisalRating == "UA") AppraisalCode = "1";
                        if (AppraisalRating == "SR") AppraisalCode = "2";
                        if (AppraisalRating == "SP") AppraisalCode = "3";
                        if (AppraisalRating == "EP") AppraisalCode = "4";

                        // The appraisal code sits in the TIER slot of the key, and the caller's
                        // wage type fills the last slot. So this finds the increment row for this
                        // rating, not the range row.
                        object[] key = { whObj.EMPLOYMENT_TYPE, whObj.SCHEME, whObj.OCCUPATION_CODE, whObj.EDUCATION_CODE, whObj.JOB_GRADE, AppraisalCode, WAGE_TYPE };
                        DataRow foundRow = dt.Rows.Find(key);

                        // Without a matching increment row, nothing below runs and the result
                        // keeps its defaults.
                        if (foundRow != null)
                        {
                            // The level picks the MIN_AMT, MID_AMT or MAX_AMT column. A level of
                            // "0", or any unrecognised level, leaves MinimumSalary at 0, so the
                            // increment is 0.
                            if (PERF_RATING == "MIN") { MinimumSalary = TruncateDecimal(Convert.ToDouble(foundRow["MIN_AMT"]), 2); }
                            if (PERF_RATING == "MID") { MinimumSalary = TruncateDecimal(Convert.ToDouble(foundRow["MID_AMT"]), 2); }
                            if (PERF_RATING == "MAX") { MinimumSalary = TruncateDecimal(Convert.ToDouble(foundRow["MAX_AMT"]), 2); }


                            ori_salary = whObj.ORI_SALARY;
                            // For SAEE, SATM and SAGA the looked-up value is a percentage of the
                            // original salary: 2000 at 5 gives an increment of 100. For other
                            // types the value is a flat amount.
                            if (whObj.EMPLOYMENT_TYPE == "SAEE" || whObj.EMPLOYMENT_TYPE == "SATM" || whObj.EMPLOYMENT_TYPE == "SAGA")
                            {
                                IncrementSalary = ori_salary * (MinimumSalary / 100);
                            }
                            else
                            {
                                IncrementSalary = MinimumSalary;
                            }
                            /**********************************
                            Prorated
                            ***********************************/
                            if (whObj.EMPLOYMENT_TYPE == "SAEE" || whObj.EMPLOYMENT_TYPE == "MRRT" || whObj.EMPLOYMENT_TYPE == "MRPO" || whObj.EMPLOYMENT_TYPE == "MRPE" ||
                                whObj.EMPLOYMENT_TYPE == "MRGE" || whObj.EMPLOYMENT_TYPE == "SAGA")
                            {
                                // The increment is prorated by the months between the review date
                                // and the effective date, rounded to one decimal and capped at 12.
                                // For example, 120 over 6.5 months gives 65. Math.Ceiling then
                                // lifts any fraction left after FltRound to the next whole unit.
                                decimal WorkMonth = Math.Round(MonthAndDayDifference(whObj.INCRE_REVIEW_DATE, whObj.EFFECTIVE_DATE), 1);
                                if (WorkMonth > 12) WorkMonth = 12;
                                IncrementSalary = FltRound(IncrementSalary * (WorkMonth / 12), 2);
                                IncrementSalary = Math.Ceiling(IncrementSalary);
                            }

                            // NewSalaryCompute keeps the unclamped figure, and NewSalary is
                            // clamped into the min/max range. Their difference, the overflow above
                            // the maximum, drives the bonus below.
                            NewSalaryCompute = IncrementSalary + ori_salary;
                            if (NewSalaryCompute < SALARY_WAGE_MIN)
                                NewSalary = SALARY_WAGE_MIN;
                            else if (NewSalaryCompute > SALARY_WAGE_MAX)
                                NewSalary = SALARY_WAGE_MAX;
                            else
                                NewSalary = NewSalaryCompute;


                            // enq marks an employee already at or above the maximum, who gets an
                            // increment of 0. Otherwise, if the computed salary overshoots, the
                            // increment is cut to the headroom. For example, with a maximum of
                            // 3000, 2900 + 150 gives NewSalary 3000, an increment of 100 and an
                            // overflow of 50.
                            bool enq = false;
                            if (ori_salary >= SALARY_WAGE_MAX)
                            {
                                enq = true;
                                IncrementSalary = 0;
                            }
                            if (NewSalaryCompute > SALARY_WAGE_MAX && !enq)
                            {
                                IncrementSalary = NewSalary - ori_salary;

                            }

                            // A bonus is computed only when the unclamped salary exceeds the
                            // maximum; otherwise P_BONUS stays 0.
                            if (NewSalaryCompute > SALARY_WAGE_MAX)
                            {
                                string bonusallow = string.Empty;
                                if (whObj.EMPLOYMENT_TYPE == "HRRT" || whObj.EMPLOYMENT_TYPE == "HRCO" || whObj.EMPLOYMENT_TYPE == "HRNC" || whObj.EMPLOYMENT_TYPE == "HRFM" || whObj.EMPLOYMENT_TYPE == "HRGE")
                                {
                                    AllowanceDAL allowancedao = new AllowanceDAL();

                                    // The allowance codes are joined with "','" and the last three
                                    // characters are dropped. Codes A1 and B2 become A1','B2. If
                                    // no codes are found, bonusallow stays empty.
                                    DataTable dtisbonusallowance = allowancedao.GetIsBonusAllowance(whObj.PERIOD.Year, db);
                                    if (dtisbonusallowance != null && dtisbonusallowance.Rows.Count > 0)
                                    {
                                        for (int i = 0; i < dtisbonusallowance.Rows.Count; i++)
                                        {
                                            bonusallow = bonusallow + dtisbonusallowance.Rows[i]["ALLOW_CODE"].ToString().Trim() + "','";
                                        }
                                        if (bonusallow.Length > 0)
                                            bonusallow = bonusallow.Substring(0, bonusallow.Length - 3);
                                    }

                                    // Loads the employee's payroll rows for every period from
                                    // FromPeriodLastSixMonth through ToPeriodLastSixMonth.
                                    dtSalaryForSixMonth = phtrxDao.LoadBasicSalaryForSixMonth(whObj.EmpNo, FromPeriodLastSixMonth, ToPeriodLastSixMonth, db);

                                    if (dtSalaryForSixMonth != null && dtSalaryForSixMonth.Rows.Count > 0)
                                    {


                                        // The day of the wage header's effective date decides
                                        // which end of the window is trimmed.
                                        if (whObj.EFFECTIVE_DATE.Day < 16)
                                        {
                                            // When the effective day is before the 16th, the To
                                            // period's "E" cycle rows are dropped. If more than 24
                                            // rows remain, the From period's "M" rows are dropped
                                            // too. If each period had one M row and one E row, the
                                            // 13 periods would give 26 rows, and these two trims
                                            // would leave 24.
                                            var t1 = dtSalaryForSixMonth.AsEnumerable().Where(r => r.Field<string>("PERIOD") == ToPeriodLastSixMonth && r.Field<string>("CYCLE") == "E");
                                            foreach (DataRow r in t1.ToList())
                                                r.Delete();
                                            // AcceptChanges removes the deleted rows from the
                                            // table. Without it, Rows.Count would still count them
                                            // and the 24-row test would be wrong.
                                            dtSalaryForSixMonth.AcceptChanges();
                                            if (dtSalaryForSixMonth.Rows.Count > 24)
                                            {
                                                var t2 = dtSalaryForSixMonth.AsEnumerable().Where(r => r.Field<string>("PERIOD") == FromPeriodLastSixMonth && r.Field<string>("CYCLE") == "M");
                                                foreach (DataRow r in t2.ToList())
                                                    r.Delete();
                                                dtSalaryForSixMonth.AcceptChanges();

                                            }


                                        }
                                        else
                                        {
                                            // From the 16th onward, both trims act on the From
                                            // period: its "E" rows go first, then its "M" rows if
                                            // more than 24 rows remain.
                                            var t1 = dtSalaryForSixMonth.AsEnumerable().Where(r => r.Field<string>("PERIOD") == FromPeriodLastSixMonth && r.Field<string>("CYCLE") == "E");
                                            foreach (DataRow r in t1.ToList())
                                                r.Delete();
                                            dtSalaryForSixMonth.AcceptChanges();
                                            if (dtSalaryForSixMonth.Rows.Count > 24)
                                            {
                                                var t2 = dtSalaryForSixMonth.AsEnumerable().Where(r => r.Field<string>("PERIOD") == FromPeriodLastSixMonth && r.Field<string>("CYCLE") == "M");
                                                foreach (DataRow r in t2.ToList())
                                                    r.Delete();
                                                dtSalaryForSixMonth.AcceptChanges();
                                            }

                                        }



                                        if (dtSalaryForSixMonth.Rows.Count > 0)
                                        {
                                            // The column named 20 is put in brackets because
                                            // Compute needs a numeric column name escaped. If a
                                            // column holds only DBNull, Sum returns DBNull and
                                            // Convert.ToDecimal throws.
                                            Salary = Convert.ToDecimal(dtSalaryForSixMonth.Compute("Sum(BASIC)", ""));
                                            Allow = Convert.ToDecimal(dtSalaryForSixMonth.Compute("Sum(LEAVEAMT)", ""));
                                            Bonus = Convert.ToDecimal(dtSalaryForSixMonth.Compute("Sum([20])", ""));
                                        }
                                    }

                                    // A second load, restricted to the bonus-allowance codes, goes
                                    // through the same trimming rules. Its AMT_EE total becomes
                                    // IsBonus.
                                    dtSalaryForSixMonth = phtrxDao.LoadBasicSalaryForSixMonthIsBonusOnly(whObj.EmpNo, FromPeriodLastSixMonth, ToPeriodLastSixMonth, bonusallow, db);

                                    if (dtSalaryForSixMonth != null && dtSalaryForSixMonth.Rows.Count > 0)
                                    {
                                        if (whObj.EFFECTIVE_DATE.Day < 16)
                                        {
                                            var t1 = dtSalaryForSixMonth.AsEnumerable().Where(r => r.Field<string>("PERIOD") == ToPeriodLastSixMonth && r.Field<string>("CYCLE") == "E");
                                            foreach (DataRow r in t1.ToList())
                                                r.Delete();
                                            dtSalaryForSixMonth.AcceptChanges();
                                            if (dtSalaryForSixMonth.Rows.Count > 24)
                                            {
                                                var t2 = dtSalaryForSixMonth.AsEnumerable().Where(r => r.Field<string>("PERIOD") == FromPeriodLastSixMonth && r.Field<string>("CYCLE") == "M");
                                                foreach (DataRow r in t2.ToList())
                                                    r.Delete();
                                                dtSalaryForSixMonth.AcceptChanges();
                                            }

                                        }
                                        else
                                        {
                                            var t1 = dtSalaryForSixMonth.AsEnumerable().Where(r => r.Field<string>("PERIOD") == FromPeriodLastSixMonth && r.Field<string>("CYCLE") == "E");
                                            foreach (DataRow r in t1.ToList())
                                                r.Delete();
                                            dtSalaryForSixMonth.AcceptChanges();
                                            if (dtSalaryForSixMonth.Rows.Count > 24)
                                            {
                                                var t2 = dtSalaryForSixMonth.AsEnumerable().Where(r => r.Field<string>("PERIOD") == FromPeriodLastSixMonth && r.Field<string>("CYCLE") == "M");
                                                foreach (DataRow r in t2.ToList())
                                                    r.Delete();
                                                dtSalaryForSixMonth.AcceptChanges();
                                            }

                                        }
                                        if (dtSalaryForSixMonth.Rows.Count > 0)
                                            IsBonus = Convert.ToDecimal(dtSalaryForSixMonth.Compute("Sum(AMT_EE)", ""));
                                    }
                                }


                                // Wage type "4" in the rating key finds the row whose MAX_AMT is
                                // used below as a percentage. With no row, Festival is 0, and so
                                // is every percentage-based bonus.
                                object[] key2 = { whObj.EMPLOYMENT_TYPE, whObj.SCHEME, whObj.OCCUPATION_CODE, whObj.EDUCATION_CODE, whObj.JOB_GRADE, AppraisalCode, "4" };
                                DataRow foundRow2 = dt.Rows.Find(key2);
                                if (foundRow2 != null)
                                {
                                    Festival = TruncateDecimal(Convert.ToDouble(foundRow2["MAX_AMT"]), 2);
                                }

                                // The four twelve-month totals are summed. Dividing by 12 gives
                                // the monthly basic used in the HR bonus.
                                SalaryComp = Salary + Bonus + Allow + IsBonus;
                                decimal wkMonth = 0;
                                decimal bonusAmt = 0;
                                if (whObj.EMPLOYMENT_TYPE == "HRRT" || whObj.EMPLOYMENT_TYPE == "HRCO" || whObj.EMPLOYMENT_TYPE == "HRNC" || whObj.EMPLOYMENT_TYPE == "HRFM" || whObj.EMPLOYMENT_TYPE == "HRGE")
                                {
                                    // For the HR types, an employee already at the cap is paid one
                                    // month's share. Otherwise the overflow amount itself is the
                                    // multiplier. For example, an overflow of 50, a monthly figure
                                    // of 3000 and Festival 10 give 50 × 3000 × 0.1 = 15000.
                                    if (enq)
                                    {
                                        bonusAmt = SalaryComp / 12;
                                        wkMonth = 1;
                                    }
                                    else
                                    {
                                        wkMonth = NewSalaryCompute - NewSalary;
                                        bonusAmt = SalaryComp / 12;//monthly basic salary
                                    }
                                    pBonus = wkMonth * bonusAmt * (Festival / 100);
                                }
                                else
                                {
                                    // For other types, an employee already at the cap gets
                                    // Festival percent of NewSalary, which is then the maximum.
                                    // Otherwise they get six times the overflow: an overflow of 50
                                    // gives 300.
                                    if (enq)
                                    {
                                        pBonus = (NewSalary * Festival / 100);
                                    }
                                    else
                                    {
                                        pBonus = (NewSalaryCompute - NewSalary) * 6;
                                    }
                                }

                                // The bonus is truncated to two decimals through a conversion to
                                // double.
                                pBonus = TruncateDecimal(Convert.ToDouble(pBonus), 2);

                            }
                            // For SAEE, SATM and SAGA only the reported computed salary is rounded
                            // to zero places. The clamp and bonus above have already used the
                            // unrounded value.
                            if (whObj.EMPLOYMENT_TYPE == "SAEE" || whObj.EMPLOYMENT_TYPE == "SATM" || whObj.EMPLOYMENT_TYPE == "SAGA")
                            { NewSalaryCompute = FltRound(NewSalaryCompute, 0); }

                            aiObj.COMPUTED_SALARY = NewSalaryCompute;
                            aiObj.NEW_SALARY = NewSalary;
                            aiObj.WAGE_INC_AMT = Convert.ToDecimal(IncrementSalary);
                            aiObj.SALARY_WAGE_MAX = SALARY_WAGE_MAX;
                            aiObj.SALARY_WAGE_MIN = SALARY_WAGE_MIN;
                            aiObj.P_BONUS = pBonus;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The connection is closed only when this call opened it. A caller's connection
                // stays open for its further work.
                whDao = null;
                if (flag)
                {
                    CloseDB();
                }
            }
            return aiObj;
        }



        /// <summary>
        /// Returns a DataSet with one table of increment salaries. The table comes from a query for
        /// all departments or one department, depending on filter.Department.
        /// </summary>
        public DataSet GetSalaryAmount(string Period, FilterBy filter, AccessToken accesstoken)
        {
            DbUtil.DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            AnnualIncrementDAL aiDao = new AnnualIncrementDAL();
            DataSet ds = new DataSet();
            bool flag = false;
            try
            {
                if (db == null)
                {
                    flag = true;
                    OpenDB(token);
                    db.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (db != null) db.IsEncrypt = accesstoken.IsEncrypt;
                //annual incre salary
                DataTable dt = new DataTable();
                string FromPeriod = string.Empty;
                // FromPeriod is rebuilt from Period itself, so "202406" yields "202406" and both
                // filter bounds name the same month. A Period that does not parse as yyyyMM throws
                // FormatException.
                DateTime dtPeriod = DateTime.ParseExact(Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                FromPeriod = dtPeriod.Year.ToString() + dtPeriod.Month.ToString().PadLeft(2, '0');
                // The filter object passed in is changed, so the caller sees the new FromPeriod
                // and ToPeriod values.
                filter.FromPeriod = FromPeriod;
                filter.ToPeriod = Period;
                // Only the exact string "ALL" selects the query without a department. Any other
                // value, including null, filters by department.
                if (filter.Department == "ALL")
                {
                    dt = aiDao.LoadByAllByEmploymentType(filter, db);
                }
                else
                {
                    dt = aiDao.LoadAllbyEmploymentTypeAndDepartment(filter, db);
                }

                ds.Tables.Add(dt);
            }
             catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                aiDao = null;
                if (flag)
                {
                    CloseDB();
                }
            }
            return ds;
        }



        /// <summary>
        /// Returns a DataSet holding the single table that LoadbyID returns for the given ID.
        /// </summary>
        public DataSet GetSalaryIncrementDetails(int ID, AccessToken accesstoken)
        {
            DbUtil.DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            AnnualIncrementDAL aiDao = new AnnualIncrementDAL();
            DataSet ds = new DataSet();
            bool flag = false;
            try
            {
                if (db == null)
                {
                    flag = true;
                    OpenDB(token);
                    db.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (db != null) db.IsEncrypt = accesstoken.IsEncrypt;
                //annual incre salary
                DataTable dt = new DataTable();


                dt = aiDao.LoadbyID(ID, db);
               

                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                aiDao = null;
                if (flag)
                {
                    CloseDB();
                }
            }
            return ds;
        }



        /// <summary>
        /// Saves the new salary held in obj through UpdateNewSalary, on the caller's connection or
        /// on one opened here.
        /// </summary>
        public bool UpdateSalaryIncrement(AnnualIncrement obj, AccessToken accesstoken)
        {
            DbUtil.DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            // A failed update does not return false; the exception reaches the caller, so in
            // practice the method either returns true or throws.
            bool status = false;

            bool flag = false;
            try
            {
                if (db == null)
                {
                    flag = true;
                    OpenDB(token);
                    db.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (db != null) db.IsEncrypt = accesstoken.IsEncrypt;

                AnnualIncrementDAL aiDao = new AnnualIncrementDAL();

                aiDao.UpdateNewSalary(obj, db);
                status = true;

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    CloseDB();
                }   
            }

            // status is true once the update has completed without an exception.
            return status;
        }




        /// <summary>
        /// Works on a copy of the given table, so the caller's table keeps all its columns.
        /// Eighteen display and lookup columns are removed, and whatever remains is returned for a
        /// bulk copy. Columns.Remove throws ArgumentException if any of those eighteen names is
        /// missing from the input.
        /// </summary>
        protected DataTable BulkCopyToSalaryIncTable(DataTable dt)
        {
            DataTable dtnew = new DataTable();
            dtnew = dt.Copy();

            dtnew.Columns.Remove("IDX");
            dtnew.Columns.Remove("EMP_NO");
            dtnew.Columns.Remove("EMP_NAME");
            dtnew.Columns.Remove("PAY_EFFECTIVE_DATE");
            dtnew.Columns.Remove("LAST_INC_DATE");
            dtnew.Columns.Remove("ANNU_INC_DATE");
            dtnew.Columns.Remove("OLD_SALARY");
            dtnew.Columns.Remove("INCREMENT_AMT");
            dtnew.Columns.Remove("EMPLOYMENT_TYPE");
            dtnew.Columns.Remove("OCCUPATION");
            dtnew.Columns.Remove("SCHEME");
            dtnew.Columns.Remove("GRADE");
            dtnew.Columns.Remove("DEPARTMENT_CODE");
            dtnew.Columns.Remove("JOBGRADE");
            dtnew.Columns.Remove("EDUCATION_CODE");
            dtnew.Columns.Remove("INC_PERIOD");
            dtnew.Columns.Remove("TIER");
            dtnew.Columns.Remove("SUNSET_TIER");
            // AcceptChanges sets every copied row to Unchanged, so none of them carries a pending
            // state.
            dtnew.AcceptChanges();

            return dtnew;
        }

        /// <summary>
        /// Deletes the stored increments the filter selects and then records an audit entry for the
        /// clear.
        /// </summary>
        public void DeleteAnnualIncrement(FilterBy filter, AccessToken accesstoken)
        {
            DbUtil.DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            AnnualIncrementDAL aiDao = new AnnualIncrementDAL();
            bool flag = false;
            try
            {
                if (db == null)
                {
                    flag = true;
                    OpenDB(token);
                }
                //delete 
                aiDao.DeleteIDAndPeriod(filter, db);
                // The audit runs after the delete and inside the same try block. An audit failure
                // therefore takes the same rollback path as a failed delete.
                AuditAnnualIncrementGenerateClear(filter,false, accesstoken, token);
                if (flag)
                {
                    db.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (flag)
                {
                    db.TransRollback();
                }
                throw ex;
            }
            finally
            {
                aiDao = null;
                if (flag)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Runs SelectAndInsertEmpPros in mode "I" for the filtered employees, on the caller's
        /// connection or on one opened here.
        /// </summary>
        public void ProcessAnnualIncrement(FilterBy filter, AccessToken accesstoken)
        {
            DbUtil.DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            // A transaction is begun only when this method opens the connection, and only then
            // are the rollback, commit and close below done here.
            bool flag = false;
            if (db == null)
            {
                flag = true;
                OpenDB(token);
                db.IsEncrypt = accesstoken.IsEncrypt;
                db.TransBegin();
            }
            if (db != null) db.IsEncrypt = accesstoken.IsEncrypt;
            try
            {
                // The open connection and token are passed on, so the inserts share this method's
                // transaction when this method began one.
                SelectAndInsertEmpPros(filter, accesstoken, "I", db, token);
            }
            catch (Exception ex)
            {
                if (flag) db.TransRollback();
                // throw keeps the original stack trace. Commit and close are skipped on this path.
                throw;
            }

            if (flag)
            {
                db.TransCommit();
                CloseDB();
            }
        }
    }
}
