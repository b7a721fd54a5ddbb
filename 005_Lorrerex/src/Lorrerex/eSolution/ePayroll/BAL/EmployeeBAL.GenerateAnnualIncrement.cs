/*
 * Computes and stores annual salary increments for one pay period and cycle.
 * GenerateAnnualIncrement loads the employees whose increment falls in the period. It drops those
 * that the cycle excludes or that already have an increment record for the period. For each
 * remaining employee it looks up a wage band and an increment rate in a keyed wage table, then
 * prorates and clamps the raise. When the raise goes past the band maximum, it also derives a
 * P_BONUS amount from the previous year's payroll history, and it inserts one AnnualIncrement row
 * per employee. All database work goes through the shared tsDb connection, which the method opens
 * and closes only when none is already open. LogErrMsg appends exception details to a configured
 * file and, for three listed error texts, creates a marker file next to it.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using System.IO;
using System.Linq;
using System.Globalization;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        #region Annual Increment
        /// <summary>
        /// Period must be six digits in yyyyMM form, or ParseExact throws a FormatException.
        /// filter.Period.sCycle selects the half-month cycle: "M" covers days 1 to 15, and any
        /// other value is treated as the month end. WageType "1" skips the rating-based lookup, so
        /// category and rating code stay empty. Results are written through
        /// annualIncrementDAL.Insert, one row per employee that survives the filters.
        /// </summary>
        public void GenerateAnnualIncrement(string Period, string WageType, FilterBy filter, AccessToken accesstoken)
        {
            // The token is built here even when a connection is already open, because the audit
            // call at the end also takes it.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            WageHeaderDAL wageHeaderDAL = new WageHeaderDAL();
            EmployeeProgressionDAL employeeProgressionDAL = new EmployeeProgressionDAL();
            AnnualIncrementDAL annualIncrementDAL = new AnnualIncrementDAL();
            PHtrxDAL pHtrxDAL = new PHtrxDAL();

            string thisPeriod = string.Empty;
            string FromLastYear = string.Empty;
            string ToLastYear = string.Empty;

            // Records whether this call opened tsDb, so that the finally block closes only a
            // connection it owns and leaves a caller's connection open.
            bool IsConnected = false;
            DateTime dtPeriodDateTo;

            try
            {
                // When a caller has already opened tsDb, it is reused as is and stays open after
                // the method returns.
                if (tsDb == null)
                {
                    IsConnected = true;
                    this.OpenDB(dbToken);
                    tsDb.IsEncrypt = accesstoken.IsEncrypt;
                }
                // IsEncrypt is copied from the token in both cases, so a connection the caller
                // opened still follows this token's setting.
                if (tsDb != null)
                    tsDb.IsEncrypt = accesstoken.IsEncrypt;

                // Rebuilds the period from the parsed date, so FromPeriod is always zero-padded
                // yyyyMM. For example, "202403" parses to 1 March 2024 and is rebuilt as "202403".
                DateTime thiscurDate = DateTime.ParseExact(Period + "01" , "yyyyMMdd", CultureInfo.InvariantCulture);
                thisPeriod = thiscurDate.Year.ToString() + thiscurDate.Month.ToString().PadLeft(2, '0');

                DataTable dt = new DataTable();
                filter.FromPeriod = thisPeriod;
                filter.ToPeriod = Period;
                // The first four characters of Period become the year on the filter.
                filter.Period.Year = Period.Substring(0, 4);

                // The cutoff is the 15th for the "M" cycle and the last day of the month
                // otherwise. It is used only to spot increment dates later than the period being
                // generated.
                if (filter.Period.sCycle == "M")
                    dtPeriodDateTo = DateTime.ParseExact(Period + "15", "yyyyMMdd", CultureInfo.InvariantCulture);
                else
                {
                    // Adding one month to the 1st and subtracting one day gives the month end. For
                    // example, 202402 gives 29 February 2024.
                    dtPeriodDateTo = DateTime.ParseExact(Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                    dtPeriodDateTo = dtPeriodDateTo.AddMonths(1);
                    dtPeriodDateTo = dtPeriodDateTo.AddDays(-1);
                }

                // The literal "ALL" switches to the loader that ignores the department on the
                // filter.
                if (filter.Department == "ALL")
                {
                    //50542 2015-06-08
                    dt = employeeProgressionDAL.LoadEmployeeByIncrementDatePeriodAllDepartment(filter, tsDb);
                }
                else
                {
                    dt = employeeProgressionDAL.LoadEmployeeByIncrementDatePeriod(filter, tsDb);
                }

                // These three decimal columns are added to the loaded table so that each row can
                // carry its results. WAGE_INC_AMT holds the looked-up rate, not the final raise.
                DataColumn dcAvgAmt = new DataColumn("WAGE_INC_AMT", typeof(decimal));
                DataColumn dcNewAmt = new DataColumn("COMPUTED_SALARY", typeof(decimal));
                DataColumn dcPBAmt = new DataColumn("P_BONUS", typeof(decimal));
                dt.Columns.Add(dcAvgAmt);
                dt.Columns.Add(dcNewAmt);
                dt.Columns.Add(dcPBAmt);

                // Existing increment records for the period, keyed by CAREERID. They are used both
                // to skip employees and, below, to remove anyone already generated.
                DataTable dt_cp = annualIncrementDAL.LoadSalaryIncByPeriod(filter.Period.Value, tsDb);
                // Rows are collected here and removed after the loop, because removing them inside
                // the index loop would shift the indices and skip rows.
                List<DataRow> removeRows = new List<DataRow>();

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];

                        if (dr != null)
                        {
                            // dtCP stays empty, with no rows, when dt_cp has nothing for this
                            // CAREERID, so the "already has a record" checks below read as false.
                            DataTable dtCP = new DataTable();
                            DateTime incDate = Convert.ToDateTime(dr["INC_DATE"]);

                            if (dt_cp != null && dt_cp.Rows.Count > 0)
                            {
                                string strCareerid = dr["CAREERID"].ToString();
                                // CAREERID values are compared as strings, so the types of the two
                                // columns do not need to match.
                                var rows = dt_cp.AsEnumerable().Where(x => x["CAREERID"].ToString() == strCareerid);
                                if(rows != null && rows.Count() > 0)
                                {
                                    dtCP = rows.CopyToDataTable();
                                }
                            }

                            // This branch applies when the increment month equals the requested
                            // period. For example, INC_DATE 2024-03-20 with Period "202403"
                            // matches.
                            if (Period == incDate.Year.ToString() + incDate.Month.ToString().PadLeft(2, '0'))
                            {
                                // An increment after the 15th belongs to the end-of-month cycle,
                                // so the "M" run skips it whether or not a record exists.
                                if (incDate.Day > 15 && filter.Period.sCycle == "M")
                                {
                                    removeRows.Add(dr);
                                }

                                // In an "E" run, an early-month increment is dropped only when
                                // this period already has a record for the employee.
                                if (incDate.Day < 16 && filter.Period.sCycle == "E")
                                {
                                    if (dtCP.Rows.Count > 0)
                                    {
                                        removeRows.Add(dr);
                                    }
                                }
                            }
                            else if (dtPeriodDateTo < incDate)
                            {
                                // An increment date past the cycle cutoff is dropped only when a
                                // record already exists.
                                if (dtCP.Rows.Count > 0)
                                {                            
                                    removeRows.Add(dr);
                                }
                            }
                        }
                    }
                }

                if (removeRows.Count > 0)
                {
                    foreach (var r in removeRows)
                    {
                        dt.Rows.Remove(r);
                    }
                }


                // A second pass that removes every employee whose CAREERID already appears in
                // dt_cp, whatever their increment date.
                if (dt_cp != null && dt_cp.Rows.Count > 0)
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Setting CAREERID as the primary key requires it to be unique in dt, or
                        // an exception is thrown. Rows.Find below depends on this key.
                        dt.PrimaryKey = new DataColumn[] { dt.Columns["CAREERID"] };

                        for (int i = 0; i < dt_cp.Rows.Count; i++)
                        {
                            // The key value is built as an Int32, so Find matches only if dt's
                            // CAREERID column holds values comparable to an int.
                            int cp_careerid = Convert.ToInt32(dt_cp.Rows[i]["CAREERID"]);
                            object[] PK = new object[] { cp_careerid };
                            DataRow drmt = dt.Rows.Find(PK);

                            if (drmt != null)
                            {
                                dt.Rows.Remove(drmt);
                            }
                            else
                            {
                                Int16 pcMonth = Convert.ToInt16(dt_cp.Rows[i]["NOWPR"]);

                                if (pcMonth >= 3)
                                {
                                    drmt = dt.Rows.Find(PK);
                                    if (drmt != null)
                                    {
                                        dt.Rows.Remove(drmt);
                                    }
                                }
                            }
                        }
                    }
                }

                // dt_cp is not used after this point.
                dt_cp.Dispose();

                // The method returns early when no employee remains. The finally block still runs,
                // but no audit call is made.
                if (dt != null && dt.Rows.Count == 0)
                    return;

                DataTable dtWageData = wageHeaderDAL.GetWageDataForIncrement(tsDb);
                // The seven-column key must be unique across the wage data, or setting PrimaryKey
                // throws. The TIER key part is matched against a tier description in one lookup
                // and against a rating code in another.
                dtWageData.PrimaryKey = new DataColumn[] { dtWageData.Columns["EMPLOYMENT_TYPE"], dtWageData.Columns["SCHEME"], dtWageData.Columns["OCCUPATION_CODE"], dtWageData.Columns["EDUCATION_CODE"], dtWageData.Columns["JOB_GRADE"], dtWageData.Columns["TIER"], dtWageData.Columns["WAGE_TYPE"] };

                // This instance is replaced inside the loop for every employee, so no values carry
                // over from one insert to the next.
                AnnualIncrement ANIObj = new AnnualIncrement();

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string empType = string.Empty;
                        string schemeCode = string.Empty;
                        string jobGrade = string.Empty;
                        string strPBBRating = string.Empty;
                        string EducationLevel = string.Empty;
                        string strPBBCode = string.Empty;
                        string category = string.Empty;
                        string strPBDesc = string.Empty;
                        string EmpNo = string.Empty;
                        string strTier = string.Empty;
                        string strPayGrade = string.Empty;
                        decimal dNewAmt = 0;
                        decimal oldAmt = 0;

                        decimal cbn34Avg = 0;
                        decimal cbn34_CEPF = 0;
                        decimal cbn34 = 0;

                        decimal wagA = 0;
                        decimal wagB = 0;
                        decimal wageC = 0;

                        DataTable dtBasicForLastYear = new DataTable();
                        decimal CEPF_BASIC = 0.00M;
                        decimal CEPF_LAW_ALLOW = 0.00M;
                        decimal CEPF_P_BAT_ALLOW = 0.00M;
                        decimal totalPHT = 0.00M;
                        int workperweek = 0;

                        EmpNo = dt.Rows[i]["EMP_NO"].ToString().Trim();
                        empType = dt.Rows[i]["EMPLOYMENT_TYPE"].ToString().Trim();
                        schemeCode = dt.Rows[i]["SCHEME"].ToString().Trim();
                        strTier = dt.Rows[i]["GRADE"].ToString().Trim();
                        strPayGrade = dt.Rows[i]["JOBGRADE"].ToString().Trim();
                        EducationLevel = dt.Rows[i]["EDUCATION_CODE"].ToString().Trim();
                        jobGrade = dt.Rows[i]["OCCUPATION"].ToString().Trim();
                        // dNewAmt is the current salary before the increment. It is passed through
                        // TruncateDecimal with two places, and it also becomes OLD_SALARY.
                        dNewAmt = TruncateDecimal(Convert.ToDouble(dt.Rows[i]["NEW_SALARY"]), 2);
                        workperweek = Convert.ToInt16(dt.Rows[i]["WORK_PER_WEEK"]);

                        // An empty value or the text "01/01/1900" yields default(DateTime), whose
                        // year is 1. That year is what the checks later in the loop use to detect
                        // a missing date.
                        DateTime tPromotionDate = !string.IsNullOrEmpty(dt.Rows[i]["INCRE_REVIEW_DATE"].ToString().Trim()) ? (dt.Rows[i]["INCRE_REVIEW_DATE"].ToString().Trim() != "01/01/1900" ? Convert.ToDateTime(dt.Rows[i]["INCRE_REVIEW_DATE"]) : new DateTime()) : new DateTime();
                        DateTime tIncDate = !string.IsNullOrEmpty(dt.Rows[i]["INC_DATE"].ToString().Trim()) ? (dt.Rows[i]["INC_DATE"].ToString().Trim() != "01/01/1900" ? Convert.ToDateTime(dt.Rows[i]["INC_DATE"]) : new DateTime()) : new DateTime();

                        // When there is no usable review date, the hire date becomes the start of
                        // the proration span.
                        if (tPromotionDate.Year < 1900)
                        {
                            tPromotionDate = Convert.ToDateTime(dt.Rows[i]["HIRED_DATE"]);    
                        }

                        // The result columns are reset so that a row without a matching rate
                        // record still stores zero rather than DBNull.
                        dt.Rows[i]["WAGE_INC_AMT"] = 0;
                        dt.Rows[i]["COMPUTED_SALARY"] = 0;
                        dt.Rows[i]["P_BONUS"] = 0;

                        DateTime incDate = Convert.ToDateTime(dt.Rows[i]["INC_DATE"]);
                        // The history window is built from the increment month. For example,
                        // INC_DATE 2024-03-20 gives ToLastYear "202403" and FromLastYear "202303".
                        // The window spans thirteen months inclusive, which is why one half-cycle
                        // is trimmed later.
                        string payPeriod = incDate.Year.ToString() + incDate.Month.ToString().PadLeft(2, '0');

                        DateTime dtPeriodDate = DateTime.ParseExact(payPeriod + "01", "yyyyMMdd", CultureInfo.InvariantCulture);

                        ToLastYear = dtPeriodDate.Year.ToString() + dtPeriodDate.Month.ToString().PadLeft(2, '0');

                        dtPeriodDate = DateTime.ParseExact(ToLastYear + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                        dtPeriodDate = dtPeriodDate.AddMonths(-12);

                        FromLastYear = dtPeriodDate.Year.ToString() + dtPeriodDate.Month.ToString().PadLeft(2, '0');


                        // For MRPE and MRPO the band lookup uses SUNSET_TIER, and every other type
                        // uses TIER.
                        if (empType == "MRPE" || empType == "MRPO")
                        {
                            strPBDesc = dt.Rows[i]["SUNSET_TIER"].ToString().Trim();
                        }
                        else
                        {
                            strPBDesc = dt.Rows[i]["TIER"].ToString().Trim();
                        }

                        // The GRADE value is parsed into a rating and a category only when
                        // WageType is not "1".
                        if (WageType != "1")
                        {
                            if (strTier != string.Empty)
                            {
                                // "none", in any letter case, sets category "0". That matches none
                                // of MIN, MID or MAX, so the increment rate stays zero.
                                if (strTier.ToLower() == "none")
                                {
                                    category = "0";
                                    strPBBRating = "";
                                }
                                else
                                {
                                    // A grade shorter than six characters skips the employee
                                    // entirely, so no AnnualIncrement row is inserted for them.
                                    if (strTier.Length < 6)
                                        continue;

                                    // The first two characters are the rating, and the three
                                    // characters after a separator are the category. For example,
                                    // "SP-MID" gives rating "SP" and category "MID". Values
                                    // starting with "SI" are read from index 4, so they need at
                                    // least seven characters or Substring throws.
                                    strPBBRating = strTier.Substring(0, 2);
                                    if (strPBBRating == "SI")
                                    {
                                        strPBBRating = "SR";
                                        category = strTier.Substring(4, 3);
                                    }
                                    else
                                        category = strTier.Substring(3, 3);
                                }
                            }

                            // Only these four ratings produce a code. Any other rating leaves
                            // strPBBCode empty, which then has to match an empty TIER in the wage
                            // table.
                            if (strPBBRating == "UA") strPBBCode = "1";
                            if (strPBBRating == "SR") strPBBCode = "2";
                            if (strPBBRating == "SP") strPBBCode = "3";
                            if (strPBBRating == "EP") strPBBCode = "4";
                        }

                        // SAEE and SATM are looked up by education code without a pay grade, and
                        // every other type by pay grade without an education code.
                        if (empType == "SAEE" || empType == "SATM")
                        {
                            strPayGrade = string.Empty;
                        }
                        else
                        {
                            EducationLevel = string.Empty;
                        }

                        decimal maxAmt = 0;
                        decimal minAmt = 0;

                        // This first lookup always uses wage type "1" and the tier description,
                        // and it supplies only the band limits. When no row matches, both limits
                        // stay 0.
                        object[] PK = new object[] { empType, schemeCode, jobGrade, EducationLevel, strPayGrade, strPBDesc, "1" };
                        DataRow dr = dtWageData.Rows.Find(PK);

                        if (dr != null)
                        {
                            minAmt = Convert.ToDecimal(dr["MIN_AMT"]);
                            maxAmt = Convert.ToDecimal(dr["MAX_AMT"]);
                        }

                        // The second lookup uses the rating code and the requested WageType to
                        // find the increment rate. When it finds no row, the employee takes the
                        // clamp-only branch further down.
                        PK = new object[] { empType, schemeCode, jobGrade, EducationLevel, strPayGrade, strPBBCode, WageType };
                        dr = dtWageData.Rows.Find(PK);

                        decimal avgAmt = 0;
                        if (dr != null)
                        {
                            // The category selects MIN_AMT, MID_AMT or MAX_AMT as the rate. Any
                            // other category leaves WAGE_INC_AMT at 0.
                            if (category == "MIN")
                            {
                                dt.Rows[i]["WAGE_INC_AMT"] = dr["MIN_AMT"];
                            }
                            if (category == "MID")
                            {
                                dt.Rows[i]["WAGE_INC_AMT"] = dr["MID_AMT"];
                            }

                            if (category == "MAX")
                            {
                                dt.Rows[i]["WAGE_INC_AMT"] = dr["MAX_AMT"];
                            }

                            avgAmt = TruncateDecimal(Convert.ToDouble(dt.Rows[i]["WAGE_INC_AMT"]), 2);
                            // For SAEE and SAGA the rate is a percentage of the current salary.
                            // For example, a salary of 3000 at a rate of 4 gives 120. For other
                            // types the rate is a flat amount.
                            if (empType == "SAEE" || empType == "SAGA")
                            {
                                wagA = dNewAmt * (avgAmt / 100);
                            }
                            else
                            {
                                wagA = avgAmt;
                            }

                            if (empType == "SAEE" || empType == "SAGA" || empType == "MRRT" || empType == "MRPO" || empType == "MRPE" || empType == "MRGE")
                            {
                                // Proration defaults to a full year. It is shortened to the months
                                // between the promotion or hire date and the increment date,
                                // rounded to one decimal and capped at 12.
                                decimal opcMonth = 12;
                                if (tPromotionDate.Year > 1900 && tIncDate.Year > 1900)
                                {
                                    opcMonth = decimal.Round(this.MonthAndDayDifference(tPromotionDate, tIncDate), 1);
                                    if (opcMonth > 12)
                                        opcMonth = 12;
                                }

                                // For these types, the prorated raise is also rounded up to a
                                // whole amount. For example, 100 over 7 months is about 58.33,
                                // which Math.Ceiling lifts to 59.
                                wagA = FltRound(wagA * (opcMonth / 12), 2);
                                wagA = Math.Ceiling(wagA);
                            }
                            else if (empType == "HRRT" || empType == "HRNC" || empType == "HRFM" || empType == "HRGE")
                            {
                                // The HR types listed here are prorated the same way but are not
                                // rounded up. Any type not in either list gets the unprorated
                                // rate.
                                decimal opcMonth = 12;
                                if (tPromotionDate.Year > 1900 && tIncDate.Year > 1900)
                                {
                                    opcMonth = decimal.Round(this.MonthAndDayDifference(tPromotionDate, tIncDate), 1);
                                    if (opcMonth > 12)
                                        opcMonth = 12;
                                }

                                wagA = FltRound(wagA * (opcMonth / 12), 2);
                            }

                            //new computed salary
                            wagB = wagA + dNewAmt;

                            // wageC is wagB clamped to the band. When the first lookup found no
                            // row, both limits are 0, so any positive wagB clamps to 0 and is
                            // treated as over the maximum.
                            if (wagB < minAmt) 
                                wageC = minAmt;
                            else if (wagB > maxAmt) 
                               wageC = maxAmt;
                            else wageC = wagB;

                            // haveIncrement is set when the current salary is already at or above
                            // the band maximum, and in that case the raise is zeroed.
                            bool haveIncrement = false;
                            if (dNewAmt >= maxAmt)
                            {
                                haveIncrement = true;
                                wagA = 0;
                            }
                            // An overshooting raise is cut back to the room left under the
                            // maximum. For example, salary 2950, maximum 3000 and raise 120 give
                            // wagB 3070, wageC 3000 and wagA 50.
                            if (wagB > maxAmt)
                            {
                                wagA = wageC - dNewAmt;
                            }

                            // The SA types are passed to FltRound with zero places, and every
                            // other type to TruncateDecimal with two places.
                            if (empType == "SAEE" || empType == "SATM" || empType == "SAGA")
                            {
                                wageC = this.FltRound(wageC, 0);
                                wagB = this.FltRound(wagB, 0);
                            }
                            else
                            {
                                wageC = TruncateDecimal(Convert.ToDouble(wageC), 2);
                                wagB = TruncateDecimal(Convert.ToDouble(wagB), 2);
                            }

                            // COMPUTED_SALARY keeps the unclamped sum. NEW_SALARY, set just below,
                            // receives the clamped value.
                            dt.Rows[i]["COMPUTED_SALARY"] = wagB;
                            dt.Rows[i]["INCREMENT_AMT"] = wagA;
                            oldAmt = dNewAmt;
                            // The part of the salary that would exceed the maximum feeds the
                            // P_BONUS calculation below. Below the maximum, only NEW_SALARY is
                            // updated.
                            if (wagB > maxAmt)
                            {
                                dt.Rows[i]["NEW_SALARY"] = wageC;

                                {
                                    string strAllowCode = string.Empty;
                                    decimal CEPF_MAX = 0;
                                    // Only these HR types load payroll history. For all other
                                    // types the four history sums stay 0.
                                    if (empType == "HRRT" || empType == "HRCO" || empType == "HRNC" || empType == "HRFM" || empType == "HRGE")
                                    {
                                        AllowanceDAL allowanceDAL = new AllowanceDAL();
                                        DataTable dt_aa = allowanceDAL.GetIsBonusAllowance(Period.Substring(0, 4), tsDb);

                                        if (dt_aa != null && dt_aa.Rows.Count > 0)
                                        {
                                            // Allowance codes are joined with a quote-comma-quote
                                            // separator, and the final three characters are then
                                            // removed. For example, codes A and B become A','B.
                                            // With no codes, the string stays empty.
                                            for (int k = 0; k < dt_aa.Rows.Count; k++)
                                            {
                                                strAllowCode = strAllowCode + dt_aa.Rows[k]["ALLOW_CODE"].ToString().Trim() + "','";
                                            }
                                            if (strAllowCode.Length > 0)
                                                strAllowCode = strAllowCode.Substring(0, strAllowCode.Length - 3);
                                        }

                                        // Loads the thirteen-month history window for this
                                        // employee, using the FromLastYear and ToLastYear values
                                        // built above.
                                        dtBasicForLastYear = pHtrxDAL.LoadBasicSalaryForSixMonth(EmpNo, FromLastYear, ToLastYear, tsDb);

                                        // get last year

                                        if (dtBasicForLastYear != null && dtBasicForLastYear.Rows.Count > 0)
                                        {
                                            // For an increment in days 1 to 15, the end-of-month
                                            // half of the increment month is removed. Otherwise
                                            // the mid-month half of the month one year earlier is
                                            // removed. If more than 24 rows remain, the other half
                                            // of that earlier month is removed too. With one row
                                            // per period and cycle, that takes 26 rows down to 24.
                                            if (incDate.Day < 16)
                                            {
                                                var sRemoveRows = dtBasicForLastYear.AsEnumerable().Where(r => r.Field<string>("PERIOD") == ToLastYear && r.Field<string>("CYCLE") == "E");

                                                // ToList takes a copy first, because deleting rows
                                                // while the query is still reading them would change
                                                // the collection during enumeration.
                                                foreach (DataRow row in sRemoveRows.ToList())
                                                    row.Delete();

                                                // AcceptChanges removes the rows that Delete marked,
                                                // so that Rows.Count in the 24-row check counts only
                                                // the rows that remain.
                                                dtBasicForLastYear.AcceptChanges();

                                                //1/2/2018 remove M period cycle
                                                if (dtBasicForLastYear.Rows.Count > 24)
                                                {
                                                    sRemoveRows = dtBasicForLastYear.AsEnumerable().Where(r => r.Field<string>("PERIOD") == FromLastYear && r.Field<string>("CYCLE") == "M");
                                                    foreach (DataRow row in sRemoveRows.ToList())
                                                        row.Delete();
                                                    dtBasicForLastYear.AcceptChanges();
                                                }
                                            }
                                            else
                                            {
                                                //remove first month PHTRX rows
                                                var sRemoveRows = dtBasicForLastYear.AsEnumerable().Where(r => r.Field<string>("PERIOD") == FromLastYear && r.Field<string>("CYCLE") == "M");

                                                foreach (DataRow row in sRemoveRows.ToList())
                                                    row.Delete();

                                                dtBasicForLastYear.AcceptChanges();
                                                if (dtBasicForLastYear.Rows.Count > 24)
                                                {
                                                    sRemoveRows = dtBasicForLastYear.AsEnumerable().Where(r => r.Field<string>("PERIOD") == FromLastYear && r.Field<string>("CYCLE") == "E");
                                                    foreach (DataRow row in sRemoveRows.ToList())
                                                        row.Delete();
                                                    dtBasicForLastYear.AcceptChanges();
                                                }

                                            }
                                            if (dtBasicForLastYear.Rows.Count > 0)
                                            {
                                                // The sums are taken over the trimmed window. The
                                                // column named 20 must be written in brackets
                                                // because its name is numeric.
                                                CEPF_BASIC = Convert.ToDecimal(dtBasicForLastYear.Compute("Sum(BASIC)", ""));
                                                CEPF_LAW_ALLOW = Convert.ToDecimal(dtBasicForLastYear.Compute("Sum(LEAVEAMT)", ""));
                                                CEPF_P_BAT_ALLOW = Convert.ToDecimal(dtBasicForLastYear.Compute("Sum([20])", ""));
                                            }
                                        }


                                        // The allowance-only history is trimmed by the same rules,
                                        // and its AMT_EE total is added to the sum.
                                        dtBasicForLastYear = pHtrxDAL.LoadBasicSalaryForSixMonthIsBonusOnly(EmpNo, FromLastYear, ToLastYear, strAllowCode, tsDb);

                                        if (dtBasicForLastYear != null && dtBasicForLastYear.Rows.Count > 0)
                                        {
                                            if (incDate.Day < 16)
                                            {
                                                var sRemoveRows = dtBasicForLastYear.AsEnumerable().Where(r => r.Field<string>("PERIOD") == ToLastYear && r.Field<string>("CYCLE") == "E");

                                                foreach (DataRow row in sRemoveRows.ToList())
                                                    row.Delete();

                                                dtBasicForLastYear.AcceptChanges();

                                                //1/2/2018 remove M period cycle
                                                if (dtBasicForLastYear.Rows.Count > 24)
                                                {
                                                    sRemoveRows = dtBasicForLastYear.AsEnumerable().Where(r => r.Field<string>("PERIOD") == FromLastYear && r.Field<string>("CYCLE") == "M");
                                                    foreach (DataRow row in sRemoveRows.ToList())
                                                        row.Delete();
                                                    dtBasicForLastYear.AcceptChanges();
                                                }
                                            }
                                            else
                                            {
                                                //remove first month PHTRX rows
                                                var sRemoveRows = dtBasicForLastYear.AsEnumerable().Where(r => r.Field<string>("PERIOD") == FromLastYear && r.Field<string>("CYCLE") == "M");
                                                foreach (DataRow row in sRemoveRows.ToList())
                                                    row.Delete();
                                                dtBasicForLastYear.AcceptChanges();

                                                if (dtBasicForLastYear.Rows.Count > 24)
                                                {
                                                    sRemoveRows = dtBasicForLastYear.AsEnumerable().Where(r => r.Field<string>("PERIOD") == FromLastYear && r.Field<string>("CYCLE") == "E");

                                                    foreach (DataRow row in sRemoveRows.ToList())
                                                        row.Delete();
                                                    dtBasicForLastYear.AcceptChanges();
                                                }
                                            }

                                            if (dtBasicForLastYear.Rows.Count > 0)
                                                totalPHT = Convert.ToDecimal(dtBasicForLastYear.Compute("Sum(AMT_EE)", ""));
                                        }
                                    }

                                    // Wage type "4" supplies the percentage used for P_BONUS. When
                                    // no row matches, the percentage is 0 and so is the bonus.
                                    PK = new object[] { empType, schemeCode, jobGrade, EducationLevel, strPayGrade, strPBBCode, "4" };

                                    dr = dtWageData.Rows.Find(PK);

                                    if (dr != null)
                                    {
                                        CEPF_MAX = TruncateDecimal(Convert.ToDouble(dr["MAX_AMT"]), 2);
                                    }

                                    // cbn34_CEPF is the total of the trimmed year's basic, leave,
                                    // allowance and bonus-allowance amounts.
                                    cbn34_CEPF = CEPF_BASIC + CEPF_P_BAT_ALLOW + CEPF_LAW_ALLOW + totalPHT;

                                    decimal cbn34MthCount = 0.00M;
                                    decimal cbn34TotalSalary = 0.00M;
                                    if (empType == "HRRT" || empType == "HRCO" || empType == "HRNC" || empType == "HRFM" || empType == "HRGE")
                                    {
                                        // For HR types the yearly total is averaged per month. For
                                        // example, 36000 with a percentage of 10 and haveIncrement
                                        // set gives 1 × 3000 × 10/100 = 300. Without
                                        // haveIncrement, the amount over the maximum replaces the
                                        // multiplier of 1.
                                        if (haveIncrement)
                                        {
                                            cbn34TotalSalary = cbn34_CEPF / 12;
                                            cbn34MthCount = (decimal)1.00;
                                        }
                                        else
                                        {
                                            cbn34MthCount = wagB - wageC;
                                            cbn34TotalSalary = cbn34_CEPF / 12;
                                        }
                                        cbn34Avg = cbn34MthCount * cbn34TotalSalary * (CEPF_MAX / 100);
                                    }
                                    else
                                    {
                                        // For other types, an employee already at the maximum gets
                                        // the percentage of the clamped salary. For example, 3000
                                        // at 5 gives 150. Otherwise the result is six times the
                                        // amount over the maximum, so an overshoot of 70 gives
                                        // 420.
                                        if (haveIncrement)
                                        {
                                            cbn34Avg = wageC * CEPF_MAX / 100;
                                        }
                                        else
                                        {
                                            cbn34Avg = 6 * (wagB - wageC);
                                        }
                                    }

                                    // The amount is truncated to two places and stored as P_BONUS.
                                    cbn34 = TruncateDecimal(Convert.ToDouble(cbn34Avg), 2);
                                }
                            }
                            else
                            {
                                dt.Rows[i]["NEW_SALARY"] = wageC;
                            }
                        }
                        else
                        {
                            // With no matching rate record, the raise stays 0 and the current
                            // salary is only clamped into the band. NEW_SALARY keeps its loaded
                            // value.
                            wagB = dNewAmt;
                           
                            if (wagB >= minAmt && wagB <= maxAmt) 
                                wageC = wagB;
                            else if (wagB <= minAmt) wageC = minAmt;
                            else if (wagB > maxAmt) wageC = maxAmt;

                            dt.Rows[i]["COMPUTED_SALARY"] =  wageC;
                            oldAmt = dNewAmt;
                        }

                        // A fresh object is built for each employee, so that values from the
                        // previous insert are never reused.
                        ANIObj = new AnnualIncrement();
                        ANIObj.CAREERID = Convert.ToInt32(dt.Rows[i]["CAREERID"]);
                        // The rounding mirrors the per-type rule above: zero places for the SA
                        // types and two places for the others.
                        if (empType == "SAEE" || empType == "SATM" || empType == "SAGA")
                            ANIObj.COMPUTED_SALARY = FltRound(Convert.ToDecimal(dt.Rows[i]["COMPUTED_SALARY"]), 0);
                        else
                            ANIObj.COMPUTED_SALARY = TruncateDecimal(Convert.ToDouble(dt.Rows[i]["COMPUTED_SALARY"]), 2);

                        ANIObj.NEW_SALARY = TruncateDecimal(Convert.ToDouble(dt.Rows[i]["NEW_SALARY"]), 2);
                        ANIObj.OLD_SALARY = oldAmt;
                        ANIObj.P_BONUS = cbn34;
                        // The inserted raise is wagA, meaning the prorated and capped amount, not
                        // the rate held in the WAGE_INC_AMT column.
                        ANIObj.WAGE_INC_AMT = wagA;
                        // Blank dates or "01/01/1900" become default(DateTime) through the same
                        // sentinel test used for the review date.
                        ANIObj.ANNU_INC_DATE = !string.IsNullOrEmpty(dt.Rows[i]["NEXT_INC_DATE"].ToString().Trim()) ? (dt.Rows[i]["NEXT_INC_DATE"].ToString().Trim() != "01/01/1900" ? Convert.ToDateTime(dt.Rows[i]["NEXT_INC_DATE"]) : new DateTime()) : new DateTime();
                        ANIObj.EFFECTIVE_DATE = !string.IsNullOrEmpty(dt.Rows[i]["INC_DATE"].ToString().Trim()) ? (dt.Rows[i]["INC_DATE"].ToString().Trim() != "01/01/1900" ? Convert.ToDateTime(dt.Rows[i]["INC_DATE"]) : new DateTime()) : new DateTime();
                        ANIObj.PROGRESSION_DATE= ANIObj.EFFECTIVE_DATE;

                        //12/6/2022 switch back to 6 month
                        if (empType == "HRIC" && Convert.ToDateTime(ANIObj.ANNU_INC_DATE).Year > 1900)
                        {
                            // For HRIC, the next increment date is moved six months earlier, but
                            // only when it holds a real date.
                            ANIObj.ANNU_INC_DATE = Convert.ToDateTime(ANIObj.ANNU_INC_DATE).AddMonths(-6);
                        }

                        ANIObj.PERIOD = Period;
                        ANIObj.Period.sCycle = filter.Period.sCycle;
                        ANIObj.SALARY_WAGE_MAX = maxAmt;
                        ANIObj.SALARY_WAGE_MIN = minAmt;
                        // PB_RATING stores the raw GRADE text, not the parsed rating.
                        ANIObj.PB_RATING = strTier;
                        // Each employee is inserted as soon as it has been computed, through the
                        // shared tsDb.
                        annualIncrementDAL.Insert(ANIObj, tsDb);
                    }
                }

                // This call runs once, after every row has been inserted. It is skipped on the
                // early return and when an exception propagates.
                AuditAnnualIncrementGenerateClear(filter, true, accesstoken, dbToken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                wageHeaderDAL = null;

                // The connection is closed only if this call opened it, so a connection the caller
                // owns stays open.
                if (IsConnected)
                {
                    this.CloseDB();
                }
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Writes nothing unless the DebugFilePath app setting is present and non-empty. Every
        /// exception inside is caught, so logging never throws back to the caller.
        /// </summary>
        public void LogErrMsg(Exception Err)
        {
            try
            {

                string sFile = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"] != null ? System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString().Trim() : "";

                if (!string.IsNullOrEmpty(sFile))
                {
                    // Each entry starts with a compact yyyyMMddHHmmss stamp, followed by the short
                    // date, the long time, the message and the stack trace. A blank line then
                    // separates it from the next entry.
                    string sCurrentDTTM = DateTime.Now.ToString("yyyyMMddHHmmss");

                    // The true flag opens the file in append mode, so earlier entries are kept.
                    StreamWriter nFile = new StreamWriter(sFile, true);
                    nFile.WriteLine(sCurrentDTTM + " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "  >> " + Err.Message + "\n >> " + Err.StackTrace);
                    nFile.WriteLine("");
                    nFile.Close();

                    // Only messages containing one of these three error texts trigger the marker
                    // file.
                    if (Err.Message.Contains("Error 6303") || Err.Message.Contains("Error 6097") || Err.Message.Contains("Error 6610"))
                    {
                        // The marker path is the lowercased log path with "debuglog.txt" replaced
                        // by "reset.000". If the log name differs, the result is the log file
                        // itself, which already exists, so no marker is created.
                        string sResetFile = sFile.ToLower().Replace("debuglog.txt", "reset.000");
                        if (System.IO.File.Exists(sResetFile) == false)
                        {
                            // An empty marker file is created only when none exists yet, and an
                            // existing marker is left as it is.
                            nFile = new StreamWriter(sResetFile, true);
                            nFile.Close();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
