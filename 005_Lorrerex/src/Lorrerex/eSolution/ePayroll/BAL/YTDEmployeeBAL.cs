/*
 * Computes year-to-date payroll figures for one employee from rows loaded through YTDEmployeeDAL,
 * and supplies the period-keyed limits used to cap them. Each data method reuses the connection in
 * baseDbconnect if one is set and leaves it open. Otherwise it opens its own connection and closes
 * and clears it in finally. GetValue, GetValue2 and the DataRow overload of GetOWLIMIT read EMP_NO
 * (and PERIOD where needed) from the passed row, walk the loaded rows with Rewind and MoveNext,
 * and turn each row into a number through a field-name switch. GetCPFParameter and GetOWWAGELIMIT
 * hold the yyyymm thresholds that GetOW and both GetOWLIMIT overloads use as caps. Periods are
 * six-digit yyyymm strings compared as integers, so a non-numeric period throws FormatException.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Every data method below opens a connection only while baseDbconnect is null and otherwise
    /// uses it as it is, without closing it, so an open connection can be shared across several
    /// calls.
    /// </summary>
    public class YTDEmployeeBAL : BaseBAL, IYTDEmployeeBAL
    {
        #region Constructor
        public YTDEmployeeBAL() : base()
        { }
        public YTDEmployeeBAL(DbConnect dbconnect)
            : base(dbconnect)
        {}
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Wraps the single table returned by the DAL's LoadCPFMaxExcessReport in a new DataSet.
        /// Unlike the other methods, it opens any local connection with a token built from the
        /// access object.
        /// </summary>
        public DataSet LoadCPFMaxExcessReport(Period PeriodObj, AccessToken AccessObj)
        {
            DataSet dsRow = new DataSet();
            YTDEmployeeDAL obj = new YTDEmployeeDAL();
            bool isLocallyOpen = false;
            try
            {
                // The token is built on every call but is used only when this call has to open its
                // own connection.
                DbToken token = MiscBAL.initsqlserverDbToken(AccessObj);

                if (baseDbconnect == null)
                {
                    isLocallyOpen = true;
                    baseDbconnect = new DbConnect();
                    // The encryption flag is copied onto the new connection before OpenConnection,
                    // so the connection is opened with that setting.
                    baseDbconnect.IsEncrypt = AccessObj.IsEncrypt;
                    baseDbconnect.OpenConnection(token);
                }
                // The returned DataSet always holds exactly one table, the one produced for this
                // period.
                dsRow.Tables.Add(obj.LoadCPFMaxExcessReport(PeriodObj,baseDbconnect));
             
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Only a connection this call opened is closed. Setting the field back to null
                // makes the next call open a fresh one instead of using a closed connection.
                if (isLocallyOpen)
                {
                    baseDbconnect.CloseConnection();
                    baseDbconnect = null; ;
                }
            }
            return dsRow;
        } 
        /// <summary>
        /// Sums one named field over the employee's rows from January of CYEAR through the PERIOD
        /// in dr, inclusive. Example: CYEAR "2024" and dr PERIOD "202403" over rows 202312, 202401,
        /// 202402, 202403 and 202404 skips 202312, adds the three 2024 rows up to March, and stops
        /// at 202404.
        /// </summary>
        public double GetValue(string CFIELD, string CYEAR, DataRow dr)
        {
            DataSet dsRow = new DataSet();
            double dblTotal = 0;
            YTDEmployeeDAL obj = new YTDEmployeeDAL();
            bool isLocallyOpen = false;
            try
            {
                if (baseDbconnect == null)
                {
                    isLocallyOpen = true;
                    baseDbconnect = new DbConnect();
                    baseDbconnect.OpenConnection();
                }
                // The start period is the year followed by "01", so "2024" becomes 202401. Rows
                // before it may still be loaded and are skipped below.
                obj.LoadNearest(dr["EMP_NO"].ToString(), CYEAR + "01", baseDbconnect);
                // Rewind puts the cursor on the first loaded row before the walk. With no rows the
                // loop body never runs and 0 is returned.
                if (obj != null && obj.RowCount > 0) obj.Rewind();
                for (int i = 0; i < obj.RowCount; i++)
                {
                    // With an empty or null CFIELD the loop still runs RowCount times but never
                    // moves or adds anything, so the result is 0.
                    if (string.IsNullOrEmpty(CFIELD)) continue; //no need to go further if CFIELD is empty
                    //Check if period < YEAR01
                    if (Convert.ToInt32(obj.PERIOD) < Convert.ToInt32(CYEAR + "01"))
                    {
                        // An early row must still advance the cursor before continue, or every
                        // later pass would test the same row.
                        obj.MoveNext();
                        continue;
                    }
                    //Check if Emp No is the same
                    if (obj.EMP_CODE != dr["EMP_NO"].ToString())
                    {
                        // The walk stops at the first row for another employee, so only the run of
                        // rows for this employee that starts at the load position is counted.
                        break;
                    }
                    //Check if period > period of Dr
                    if (Convert.ToInt32(obj.PERIOD) > Convert.ToInt32(dr["PERIOD"].ToString()))
                    {
                        // The upper bound is inclusive: a row whose period equals dr's PERIOD is
                        // still added.
                        break;
                    }

                    // Matches the same field names as GetYTDValue, case-insensitively and trimmed.
                    // An unknown name adds nothing, so a misspelt field quietly gives 0.
                    switch (CFIELD.ToUpper().Trim())
                    {
                        case "CPFOWWAGE":
                            dblTotal = dblTotal + obj.CPFOWWAGE;
                            break;
                        case "CPFAWWAGE":
                            dblTotal = dblTotal + obj.CPFAWWAGE;
                            break;
                        case "EMPLOYEECPF":
                            dblTotal = dblTotal + obj.EMPLOYEECPF;
                            break;
                        case "EMPLOYERCPF":
                            dblTotal = dblTotal + obj.EMPLOYERCPF;
                            break;
                        case "OTWAGE":
                            dblTotal = dblTotal + obj.OTWAGE;
                            break;
                        case "NPLWAGE":
                            dblTotal = dblTotal + obj.NPLWAGE;
                            break;
                        case "NPLDAY":
                            dblTotal = dblTotal + obj.NPLDAY;
                            break;
                        case "ABSENTDAY":
                            dblTotal = dblTotal + obj.ABSENTDAY;
                            break;
                        case "GROSSWAGE":
                            dblTotal = dblTotal + obj.GROSSWAGE;
                            break;
                        case "GRP_BASIC":
                            dblTotal = dblTotal + obj.GRP_BASIC;
                            break;
                        case "GRP_ALLOWANCE":
                            dblTotal = dblTotal + obj.GRP_ALLOWANCE;
                            break;
                        case "WORKDAY":
                            dblTotal = dblTotal + obj.WORKDAY;
                            break;
                        case "GRP_TOTAL":
                            dblTotal = dblTotal + obj.GRP_TOTAL;
                            break;
                        case "GRP_C_SHIFT":
                            dblTotal = dblTotal + obj.GRP_C_SHIFT;
                            break;
                        case "GRP_1_SHIFT":
                            dblTotal = dblTotal + obj.GRP_1_SHIFT;
                            break;
                        case "GRP_2_SHIFT":
                            dblTotal = dblTotal + obj.GRP_2_SHIFT;
                            break;
                        case "GRP_3_SHIFT":
                            dblTotal = dblTotal + obj.GRP_3_SHIFT;
                            break;
                        case "GRP_4_SHIFT":
                            dblTotal = dblTotal + obj.GRP_4_SHIFT;
                            break;
                        case "GRP_5_SHIFT":
                            dblTotal = dblTotal + obj.GRP_5_SHIFT;
                            break;
                        case "GRP_6_SHIFT":
                            dblTotal = dblTotal + obj.GRP_6_SHIFT;
                            break;
                        case "GRP_AVG_SHIFT":
                            dblTotal = dblTotal + obj.GRP_AVG_SHIFT;
                            break;
                        case "GRP_D_RATE":
                            dblTotal = dblTotal + obj.GRP_D_RATE;
                            break;
                        case "GRP_H_RATE":
                            dblTotal = dblTotal + obj.GRP_H_RATE;
                            break;
                        case "ACTUAL_AW_PAID":
                            dblTotal = dblTotal + obj.ACTUAL_AW_PAID;
                            break;
                        case "OWCPFEMPEE":
                            dblTotal = dblTotal + obj.OWCPFEMPEE;
                            break;
                        case "OWCPFEMPER":
                            dblTotal = dblTotal + obj.OWCPFEMPER;
                            break;
                        case "AWCPFEMPEE":
                            dblTotal = dblTotal + obj.AWCPFEMPEE;
                            break;
                        case "AWCPFEMPER":
                            dblTotal = dblTotal + obj.AWCPFEMPER;
                            break;
                        case "NSPOT":
                            dblTotal = dblTotal + obj.NSPOT;
                            break;
                        case "NSPSHIFT":
                            dblTotal = dblTotal + obj.NSPSHIFT;
                            break;
                        case "NSPALLW":
                            dblTotal = dblTotal + obj.NSPALLW;
                            break;
                        case "NSPDAILY":
                            dblTotal = dblTotal + obj.NSPDAILY;
                            break;
                        case "MSOWAGE":
                            dblTotal = dblTotal + obj.MSOWAGE;
                            break;
                        case "MSO":
                            dblTotal = dblTotal + obj.MSO;
                            break;
                        case "BONUSP":
                            dblTotal = dblTotal + obj.BONUSP;
                            break;
                        case "BONUSPEE":
                            dblTotal = dblTotal + obj.BONUSPEE;
                            break;
                        case "BONUSPER":
                            dblTotal = dblTotal + obj.BONUSPER;
                            break;
                        case "ADJCPFWAGE":
                            dblTotal = dblTotal + obj.ADJCPFWAGE;
                            break;
                        case "CPFMAXBAL":
                            dblTotal = dblTotal + obj.CPFMAXBAL;
                            break;
                        case "MSOADDWAGE":
                            dblTotal = dblTotal + obj.MSOADDWAGE;
                            break;
                        case "MSOADD":
                            dblTotal = dblTotal + obj.MSOADD;
                            break;
                        case "UNIONWAGE":
                            dblTotal = dblTotal + obj.UNIONWAGE;
                            break;
                        case "ORI_OWWAGE":
                            dblTotal = dblTotal + obj.ORI_OWWAGE;
                            break;
                        case "ORI_AWWAGE":
                            dblTotal = dblTotal + obj.ORI_AWWAGE;
                            break;
                    }
                    // The cursor advances only after a row in range has been handled. The break
                    // paths above leave it where it stopped.
                    obj.MoveNext();
                }
                return dblTotal;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isLocallyOpen)
                {
                    baseDbconnect.CloseConnection();
                    baseDbconnect = null; ;
                }
            }
        }
        /// <summary>
        /// Returns the CFIELD value from the single row keyed by employee and dr's PERIOD. It tries
        /// the type codes "E", "B", "S" and "M" in that order, and the first LoadByKey that
        /// succeeds decides the result.
        /// </summary>
        public double GetValue2(string CFIELD, DataRow dr)
        {
            double dblVal = 0;
            YTDEmployeeDAL obj = new YTDEmployeeDAL();
            bool isLocallyOpen = false;
            try
            {
                if (baseDbconnect == null)
                {
                    isLocallyOpen = true;
                    baseDbconnect = new DbConnect();
                    baseDbconnect.OpenConnection();
                }
                // The chain stops at the first successful load, so if rows exist for both "E" and
                // "B" only the "E" row is read.
                if (obj.LoadByKey(dr["EMP_NO"].ToString(), dr["PERIOD"].ToString(), "E", baseDbconnect)) dblVal = GetYTDValue(CFIELD, obj);
                else if (obj.LoadByKey(dr["EMP_NO"].ToString(), dr["PERIOD"].ToString(), "B", baseDbconnect)) dblVal = GetYTDValue(CFIELD, obj);
                else if (obj.LoadByKey(dr["EMP_NO"].ToString(), dr["PERIOD"].ToString(), "S", baseDbconnect)) dblVal = GetYTDValue(CFIELD, obj);
                else if (obj.LoadByKey(dr["EMP_NO"].ToString(), dr["PERIOD"].ToString(), "M", baseDbconnect)) dblVal = GetYTDValue(CFIELD, obj);
                // This is 0 when none of the four codes loads a row, or when CFIELD names no known
                // field.
                return dblVal;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isLocallyOpen)
                {
                    baseDbconnect.CloseConnection();
                    baseDbconnect = null;
                }
            }
        }
        /// <summary>
        /// Caps NEW_SALARY at the OWLIMIT parameter for the given period. Example: period 202401
        /// gives a limit of 6800, so a salary of 7000 returns 6800 and a salary of 5000 returns
        /// 5000.
        /// </summary>
        public double GetOW(double NEW_SALARY, Period PERIOD, Cycle CYCLE, DateTime TERMINATION_DATE, DateTime LAST_PAYMENT_DATE)
        {
            double dblVal = 0;
            // The limit is looked up once for the comparison and again for the returned value.
            // Both calls pass the same arguments and get the same figure.
            if (NEW_SALARY > GetCPFParameter(PERIOD.Value, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE.Code))
                dblVal = GetCPFParameter(PERIOD.Value, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE.Code);
            else dblVal = NEW_SALARY;
            return dblVal;
        }
        /// <summary>
        /// Sums CFIELD over the employee's rows loaded from PRD1 through PRD2. When APPLYOWLIMIT is
        /// set, consecutive rows with the same period are first totalled, and each period's total
        /// is capped at that period's OWLIMIT. Example: rows 202401 at 4000, 202401 at 3500 and
        /// 202402 at 5000, with a 2024 limit of 6800, give min(7500, 6800) + 5000 = 11800. Without
        /// the flag the same rows give 12500.
        /// </summary>
        public double GetOWLIMIT(bool APPLYOWLIMIT, string CFIELD, string PRD1, string PRD2, Cycle cycle, DateTime TERMINATION_DATE, DateTime LAST_PAYMENT_DATE, DataRow dr)
        {
            string strPeriod = string.Empty;
            double OWTotal = 0;
            double Total = 0;
            YTDEmployeeDAL obj = new YTDEmployeeDAL();
            bool isLocallyOpen = false;
            
            try
            {
                if (baseDbconnect == null)
                {
                    isLocallyOpen = true;
                    baseDbconnect = new DbConnect();
                    baseDbconnect.OpenConnection();
                }
                obj.LoadByKeyOverPeriod(dr["EMP_NO"].ToString(), PRD1, baseDbconnect);
                // strPeriod is read from the row current right after loading, before Rewind, and
                // it becomes the period of the first group.
                strPeriod = obj.PERIOD;
                if (obj.RowCount > 0) obj.Rewind();
                for (int i = 0; i < obj.RowCount; i++)
                {
                    //Check if Emp No is the same
                    if (obj.EMP_CODE != dr["EMP_NO"].ToString())
                    {
                        break;
                    }
                    //Check if period > PRD2
                    if (Convert.ToInt32(obj.PERIOD) > Convert.ToInt32(PRD2))
                    {
                        break;
                    }
                    if (APPLYOWLIMIT)
                    {
                        // A row in the same period as the open group only adds to that group's
                        // running total.
                        if (obj.PERIOD.Trim() == strPeriod.Trim())
                            OWTotal = OWTotal + obj.GetYTDValue(CFIELD,obj);
                        else
                        {
                            // On a period change, the finished group is added to Total capped at
                            // its own period's limit. A new period can therefore have a different
                            // cap, such as 6300 for 202312 and 6800 for 202401.
                            if (OWTotal > GetCPFParameter(strPeriod, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, cycle.Code))
                                Total = Total + GetCPFParameter(strPeriod, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, cycle.Code);
                            else Total = Total + OWTotal;
                            // The new group starts with this row's value, not zero, so the row
                            // that triggered the change is not lost.
                            OWTotal = GetYTDValue(CFIELD, obj);
                            strPeriod = obj.PERIOD;

                        }
                    }
                    else
                    {
                        // Without the limit flag, every row in range adds its full value.
                        Total = Total + GetYTDValue(CFIELD, obj);
                    }
                    obj.MoveNext();
                }
                // The last group is never closed inside the loop, so it is capped and added here,
                // after the rows run out.
                if (APPLYOWLIMIT)
                {
                    if (OWTotal > GetCPFParameter(strPeriod, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, cycle.Code))
                        Total = Total + GetCPFParameter(strPeriod, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, cycle.Code);
                    else Total = Total + OWTotal;
                }
                return Total;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isLocallyOpen)
                {
                    baseDbconnect.CloseConnection();
                    baseDbconnect = null; ;
                }
            }
        }
        #region GetYTDValue
        /// <summary>
        /// Maps a field name, case-insensitively and trimmed, to the matching property of the
        /// current DAL row. An unknown name returns 0, and a null CFIELD throws at ToUpper.
        /// </summary>
        public double GetYTDValue(string CFIELD, YTDEmployeeDAL YTD_Obj)
        {
            double dblVal = 0;
            switch (CFIELD.ToUpper().Trim())
            {
                case "CPFOWWAGE":
                    dblVal = YTD_Obj.CPFOWWAGE;
                    break;
                case "CPFAWWAGE":
                    dblVal = YTD_Obj.CPFAWWAGE;
                    break;
                case "EMPLOYEECPF":
                    dblVal = YTD_Obj.EMPLOYEECPF;
                    break;
                case "EMPLOYERCPF":
                    dblVal = YTD_Obj.EMPLOYERCPF;
                    break;
                case "OTWAGE":
                    dblVal = YTD_Obj.OTWAGE;
                    break;
                case "NPLWAGE":
                    dblVal = YTD_Obj.NPLWAGE;
                    break;
                case "NPLDAY":
                    dblVal = YTD_Obj.NPLDAY;
                    break;
                case "ABSENTDAY":
                    dblVal = YTD_Obj.ABSENTDAY;
                    break;
                case "GROSSWAGE":
                    dblVal = YTD_Obj.GROSSWAGE;
                    break;
                case "GRP_BASIC":
                    dblVal = YTD_Obj.GRP_BASIC;
                    break;
                case "GRP_ALLOWANCE":
                    dblVal = YTD_Obj.GRP_ALLOWANCE;
                    break;
                case "WORKDAY":
                    dblVal = YTD_Obj.WORKDAY;
                    break;
                case "GRP_TOTAL":
                    dblVal = YTD_Obj.GRP_TOTAL;
                    break;
                case "GRP_C_SHIFT":
                    dblVal = YTD_Obj.GRP_C_SHIFT;
                    break;
                case "GRP_1_SHIFT":
                    dblVal = YTD_Obj.GRP_1_SHIFT;
                    break;
                case "GRP_2_SHIFT":
                    dblVal = YTD_Obj.GRP_2_SHIFT;
                    break;
                case "GRP_3_SHIFT":
                    dblVal = YTD_Obj.GRP_3_SHIFT;
                    break;
                case "GRP_4_SHIFT":
                    dblVal = YTD_Obj.GRP_4_SHIFT;
                    break;
                case "GRP_5_SHIFT":
                    dblVal = YTD_Obj.GRP_5_SHIFT;
                    break;
                case "GRP_6_SHIFT":
                    dblVal = YTD_Obj.GRP_6_SHIFT;
                    break;
                case "GRP_AVG_SHIFT":
                    dblVal = YTD_Obj.GRP_AVG_SHIFT;
                    break;
                case "GRP_D_RATE":
                    dblVal = YTD_Obj.GRP_D_RATE;
                    break;
                case "GRP_H_RATE":
                    dblVal = YTD_Obj.GRP_H_RATE;
                    break;
                case "ACTUAL_AW_PAID":
                    dblVal = YTD_Obj.ACTUAL_AW_PAID;
                    break;
                case "OWCPFEMPEE":
                    dblVal = YTD_Obj.OWCPFEMPEE;
                    break;
                case "OWCPFEMPER":
                    dblVal = YTD_Obj.OWCPFEMPER;
                    break;
                case "AWCPFEMPEE":
                    dblVal = YTD_Obj.AWCPFEMPEE;
                    break;
                case "AWCPFEMPER":
                    dblVal = YTD_Obj.AWCPFEMPER;
                    break;
                case "NSPOT":
                    dblVal = YTD_Obj.NSPOT;
                    break;
                case "NSPSHIFT":
                    dblVal = YTD_Obj.NSPSHIFT;
                    break;
                case "NSPALLW":
                    dblVal = YTD_Obj.NSPALLW;
                    break;
                case "NSPDAILY":
                    dblVal = YTD_Obj.NSPDAILY;
                    break;
                case "MSOWAGE":
                    dblVal = YTD_Obj.MSOWAGE;
                    break;
                case "MSO":
                    dblVal = YTD_Obj.MSO;
                    break;
                case "BONUSP":
                    dblVal = YTD_Obj.BONUSP;
                    break;
                case "BONUSPEE":
                    dblVal = YTD_Obj.BONUSPEE;
                    break;
                case "BONUSPER":
                    dblVal = YTD_Obj.BONUSPER;
                    break;
                case "ADJCPFWAGE":
                    dblVal = YTD_Obj.ADJCPFWAGE;
                    break;
                case "CPFMAXBAL":
                    dblVal = YTD_Obj.CPFMAXBAL;
                    break;
                case "MSOADDWAGE":
                    dblVal = YTD_Obj.MSOADDWAGE;
                    break;
                case "MSOADD":
                    dblVal = YTD_Obj.MSOADD;
                    break;
                case "UNIONWAGE":
                    dblVal = YTD_Obj.UNIONWAGE;
                    break;
                case "ORI_OWWAGE":
                    dblVal = YTD_Obj.ORI_OWWAGE;
                    break;
                case "ORI_AWWAGE":
                    dblVal = YTD_Obj.ORI_AWWAGE;
                    break;

            }
            return dblVal;
        }     
        #endregion
        #region GetCPFParameter
        /// <summary>
        /// Returns a numeric parameter chosen by name (OWLIMITGOV, OWLIMIT, OWAW, OW or PERCENT)
        /// and by yyyymm period. An unknown name returns 0. The termination and last-payment dates
        /// are read only by OWAW for periods 201109 to 201112.
        /// </summary>
        public double GetCPFParameter(string CPFPERIOD, string CPARAM, DateTime TERMINATION_DATE, DateTime LAST_PAYMENT_DATE, string CYCLE)
        {
            double PARAM_AMOUNT = 0;

            // The tests run in order, and the first match wins. Periods 201101 to 201108 pass none
            // of the earlier tests and fall to the 2006-onward value of 5000. From 201601 on, this
            // returns the same figure as OWLIMIT.
            if (CPARAM == "OWLIMITGOV")
            {
                if (int.Parse(CPFPERIOD) >= int.Parse("201601")) PARAM_AMOUNT = GetOWWAGELIMIT(CPFPERIOD);
                else if (int.Parse(CPFPERIOD) >= int.Parse("201109")) PARAM_AMOUNT = 5500;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312")) PARAM_AMOUNT = 7000;
                else if (CPFPERIOD.Substring(0, 4) == "2004") PARAM_AMOUNT = 6000;
                else if (CPFPERIOD.Substring(0, 4) == "2005") PARAM_AMOUNT = 5500;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006")) PARAM_AMOUNT = 5000;
            }
            else if (CPARAM == "OWLIMIT")
            {
                // Uses the same order as OWLIMITGOV with lower amounts. Example: "201105" is below
                // 201601 and 201109, above 200312, and not in 2004 or 2005, so its year, 2010,
                // matches the last test and gives 4500. "202401" goes to GetOWWAGELIMIT and gives
                // 6800.
                if (int.Parse(CPFPERIOD) >= int.Parse("201601")) PARAM_AMOUNT = GetOWWAGELIMIT(CPFPERIOD);
                else if (int.Parse(CPFPERIOD) >= int.Parse("201109")) PARAM_AMOUNT = 5000;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312")) PARAM_AMOUNT = 6000;
                else if (CPFPERIOD.Substring(0, 4) == "2004") PARAM_AMOUNT = 5500;
                else if (CPFPERIOD.Substring(0, 4) == "2005") PARAM_AMOUNT = 5000;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006")) PARAM_AMOUNT = 4500;
            }
            else if (CPARAM == "OWAW")
            {
                // The Sep–Dec 2011 range is tested before every other OWAW case, so those four
                // periods never reach the year-based amounts below.
                if (int.Parse(CPFPERIOD) >= int.Parse("201109") && int.Parse(CPFPERIOD) <= int.Parse("201112")) //Change OWAW from 10 months to 13 months for terminated employees
                {
                    string strTermination = TERMINATION_DATE.Year.ToString() + TERMINATION_DATE.Month.ToString().PadLeft(2, '0');
                    string strLastPaid = LAST_PAYMENT_DATE.Year.ToString() + LAST_PAYMENT_DATE.Month.ToString().PadLeft(2, '0');
                    // 01/01/1900 is treated as "no date". A non-empty last-payment date in a month
                    // before 201109 gives the lower amount. Example: a last payment on 15 Aug 2011
                    // gives "201108", which is below 201109, so the result is 76500.
                    if (TERMINATION_DATE == DateTime.Parse("01/01/1900")) PARAM_AMOUNT = 79333; //Active employees (Sep Nov)
                    else if (LAST_PAYMENT_DATE != DateTime.Parse("01/01/1900") && Convert.ToInt32(strLastPaid) < Convert.ToInt32("201109")) PARAM_AMOUNT = 76500;// Last paid before Sep
                    else PARAM_AMOUNT = 79333; //Last paid in Sep or after Or Terminated 
                }
                else if (int.Parse(CPFPERIOD) >= int.Parse("201601")) PARAM_AMOUNT = 102000; //96000 + 6000
                else if (int.Parse(CPFPERIOD) >= int.Parse("201201")) PARAM_AMOUNT = 85000; //80000 + 5000
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312")) PARAM_AMOUNT = 100000;
                else if (CPFPERIOD.Substring(0, 4) == "2004") PARAM_AMOUNT = 93500;
                else if (CPFPERIOD.Substring(0, 4) == "2005") PARAM_AMOUNT = 85000;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006")) PARAM_AMOUNT = 76500;
            }
            else if (CPARAM == "OW") {
                // The 2023, 2024 and 2025 year bands and the 202601-onward case are tested before
                // the older rules. As a result, periods 201201 to 202212 reach the 201201-onward
                // case and get 60000, and 201506, for example, returns 60000.
                if (int.Parse(CPFPERIOD) >= int.Parse("202301") && int.Parse(CPFPERIOD) <= int.Parse("202312"))
                    PARAM_AMOUNT = 73200; //89200 - 16000
                else if (int.Parse(CPFPERIOD) >= int.Parse("202401") && int.Parse(CPFPERIOD) <= int.Parse("202412"))
                    PARAM_AMOUNT = 81600; //97600 - 16000
                else if (int.Parse(CPFPERIOD) >= int.Parse("202501") && int.Parse(CPFPERIOD) <= int.Parse("202512"))
                    PARAM_AMOUNT = 88800; //104800 - 16000
                else if (int.Parse(CPFPERIOD) >= int.Parse("202601"))
                    PARAM_AMOUNT = 96000; //102000 - 6000
                else if (int.Parse(CPFPERIOD) >= int.Parse("201109") && int.Parse(CPFPERIOD) <= int.Parse("201112")) PARAM_AMOUNT = 23333;
                else if (int.Parse(CPFPERIOD) >= int.Parse("201201")) PARAM_AMOUNT = 60000;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312")) PARAM_AMOUNT = 72000;
                else if (CPFPERIOD.Substring(0, 4) == "2004") PARAM_AMOUNT = 66000;
                else if (CPFPERIOD.Substring(0, 4) == "2005") PARAM_AMOUNT = 60000;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006")) PARAM_AMOUNT = 54000;

            }
            else if (CPARAM == "PERCENT")
            {
                // PERCENT has three tiers: 40 up to 200312, 33 for 2004, and 30 from 2005 on. A
                // period with fewer than four characters that is above 200312 throws at Substring.
                if (int.Parse(CPFPERIOD) <= int.Parse("200312")) PARAM_AMOUNT = 40;
                else if (CPFPERIOD.Substring(0, 4) == "2004") PARAM_AMOUNT = 33;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2005")) PARAM_AMOUNT = 30;
            }
            // This is 0 for an unrecognised CPARAM, and also for a recognised one whose period
            // matches no branch.
            return PARAM_AMOUNT;
        } 
        #endregion
        #region GetOWLIMIT
        /// <summary>
        /// Does the same capping as GetOW, but takes the period and cycle as plain strings.
        /// Example: NVALUE 5200 in "201006" is capped at that period's limit of 4500.
        /// </summary>
        public double GetOWLIMIT(string PPERIOD, string CYCLE, double NVALUE, DateTime TERMINATION_DATE, DateTime LAST_PAYMENT_DATE)
        {
            double dblVal = 0;
            if (NVALUE > GetCPFParameter(PPERIOD, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE)) dblVal = GetCPFParameter(PPERIOD, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE);
            else dblVal = NVALUE;
            return dblVal;
        } 
        #endregion

        #region GetOWWAGELIMIT
        /// <summary>
        /// Returns the tiered limit for periods that GetCPFParameter sends here, which are those
        /// from 201601 on. Periods 201601 to 202308 fall to the final else and get 6000. Example:
        /// "202310" is inside 202309 to 202312 and gets 6300.
        /// </summary>
        private int GetOWWAGELIMIT(string Period)
        {
            int INT_AMT = 0;
            if (Convert.ToInt32(Period) >= Convert.ToInt32("202309") && Convert.ToInt32(Period) <= Convert.ToInt32("202312")) INT_AMT = 6300;
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202401") && Convert.ToInt32(Period) <= Convert.ToInt32("202412")) INT_AMT = 6800;
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202501") && Convert.ToInt32(Period) <= Convert.ToInt32("202512")) INT_AMT = 7400;
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202601")) INT_AMT = 8000;
            else INT_AMT = 6000;
            return INT_AMT;
        }
        #endregion
        #endregion Methods
    }
}
