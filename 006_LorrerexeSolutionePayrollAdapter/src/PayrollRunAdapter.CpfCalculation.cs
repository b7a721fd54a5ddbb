/*
 * Works out a per-row ceiling (CPFMAX) and a VARIANCE for the CPF maximum report, from
 * year-to-date payroll rows and a table of period-dependent limits. GetCPFMaxReport runs one SQL
 * query that groups YTDEMPL amounts per employee and period. For each row it then calls
 * GetCPFMaxNewSalary and CalculateOtherCPFMAXFields, which fill the zero placeholder columns of
 * that same DataRow. CalculateOtherCPFMAXFields draws its sums from GetValue, GetValue2 and
 * GetOWLIMIT, which read YTDEMPL through _YTDEMPL and map field names with GetYTDValue.
 * GetCPFParameter and GetOW supply the limits for a "YYYYMM" period, and the data reads share the
 * page's CONNECTIONS and TRANSACTIONS.
 */
namespace Lorrerex.eSolution.ePayroll.Adapters
{
    using System;
    using System.Data;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.Class;
    using Lorrerex.PayrollCore.Lib;
    using Lorrerex.PayrollCore.Connection;
    using Lorrerex.PayrollCore.BusinessLogic;
    using Lorrerex.PayrollCore.DataAccess;
    using System.Collections.Generic;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.DataUtil;

    public partial class PayrollRunAdapter : BasePage
    {
        #region Properties

        #endregion

        #region Protected Methods

        /// <summary>
        /// Returns a limit for a "YYYYMM" period, and CPARAM picks the table. Within each table the
        /// branches are tested in order, so a later, broader test only sees periods the earlier
        /// ones rejected. For OWLIMIT, 201601 gives 6000, 201512 gives 5000 (caught by the 201109
        /// test), 200806 falls through to the year-2006 test and gives 4500, and 200312 gives 6000.
        /// CPFPERIOD must be numeric and at least four characters long, or int.Parse or Substring
        /// throws. The two dates only matter for OWAW, and CYCLE only goes into the log entry.
        /// </summary>
        protected double GetCPFParameter(string CPFPERIOD, string CPARAM, DateTime TERMINATION_DATE, DateTime LAST_PAYMENT_DATE, string CYCLE)
        {
            // Stays 0 when CPARAM is unknown or when no branch matches the period.
            double myVal = 0;
            if (CPARAM == "OWLIMITGOV")
            {
                if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
                    myVal = 6000;
                else if (int.Parse(CPFPERIOD) >= int.Parse("201109"))
                    myVal = 5500;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    myVal = 7000;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    myVal = 6000;
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                    myVal = 5500;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    myVal = 5000;
            }
            else if (CPARAM == "OWLIMIT")
            {
                if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
                    myVal = 6000;
                else if (int.Parse(CPFPERIOD) >= int.Parse("201109"))
                    myVal = 5000;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    myVal = 6000;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    myVal = 5500;
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                    myVal = 5000;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    myVal = 4500;
            }
            else if (CPARAM == "OWAW")
            {
                // Periods 201109 to 201112 get their own branch ahead of the later tests; without
                // it they would fall to the year-2006 test and get 76500. A termination date of
                // 1900-01-01, the "no date" value CalculateOtherCPFMAXFields substitutes for a
                // blank, gives 79333. A terminated row gets 76500 only when its last payment date
                // is set and its month is earlier than 201109.
                if (int.Parse(CPFPERIOD) >= int.Parse("201109") && int.Parse(CPFPERIOD) <= int.Parse("201112"))
                {
                    string dt = TERMINATION_DATE.Year.ToString() + TERMINATION_DATE.Month.ToString().PadLeft(2, '0');
                    // Formats the last payment date as "YYYYMM" with a zero-padded month, e.g.
                    // 2011-08-15 gives "201108", so it can be compared as an integer with 201109.
                    string dtc = LAST_PAYMENT_DATE.Year.ToString() + LAST_PAYMENT_DATE.Month.ToString().PadLeft(2, '0');
                    if (TERMINATION_DATE == DateTime.Parse("01/01/1900"))
                        myVal = 79333;
                    else if (LAST_PAYMENT_DATE != DateTime.Parse("01/01/1900") && Convert.ToInt32(dtc) < Convert.ToInt32("201109"))
                        myVal = 76500;
                    else
                        myVal = 79333;
                }
                else if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
                    myVal = 102000;
                else if (int.Parse(CPFPERIOD) >= int.Parse("201201"))
                    myVal = 85000;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    myVal = 100000;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    myVal = 93500;
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                    myVal = 85000;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    myVal = 76500;
            }
            else if (CPARAM == "OW")
            {
                // Same ordering as above: 201109 to 201112 gives 23333 before the 201201 test is
                // reached, and periods from 2006 up to 201108 reach the last test and give 54000.
                if (int.Parse(CPFPERIOD) >= int.Parse("201109") && int.Parse(CPFPERIOD) <= int.Parse("201112"))
                    myVal = 23333;
                else if (int.Parse(CPFPERIOD) >= int.Parse("201201"))
                    myVal = 60000;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    myVal = 72000;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    myVal = 66000;
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                    myVal = 60000;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    myVal = 54000;
            }
            else if (CPARAM == "PERCENT")
            {
                // A percentage that the caller divides by 100: 40 up to 200312, 33 during 2004,
                // and 30 from 2005 on.
                if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    myVal = 40;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    myVal = 33;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2005"))
                    myVal = 30;
            }
            else
            {
                // An unknown CPARAM is written to the message log, together with the period and
                // cycle, using the page's connection and transaction; the method then returns 0.
                MESSAGELOG CPFLOG = new MESSAGELOG(this.CONNECTIONS, this.TRANSACTIONS);
                CPFLOG.LogThis("INVALID CPF PARAMETER: " + CPARAM + " @ GETCPFPARAMETER() - CPF.CS", 0, "CPF.CS", CPFPERIOD, CYCLE, "SYSTEM", "PROCESS");
                CPFLOG = null;
            }
            return myVal;
        }

        /// <summary>
        /// Sums one YTDEMPL column for the employee in dr, from January of CYEAR up to and
        /// including dr["PERIOD"]. For example, CYEAR "2016" and PERIOD "201604" add the rows for
        /// 201601 to 201604. An earlier row is skipped, and the first row of another employee or of
        /// a later period ends the loop. Those breaks only give a full sum when the loaded rows
        /// come grouped by employee in ascending period. An empty CFIELD returns 0 without looping,
        /// and an unrecognised name adds nothing.
        /// </summary>
        public double GetValue(string CFIELD, string CYEAR, DataRow dr)
        {
            double outVal = 0;
            _YTDEMPL YTD_Obj = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
            // The load starts from CYEAR + "01", and any row before that period is still skipped
            // inside the loop.
            YTD_Obj.LoadNearest(dr["EMP_NO"].ToString(), CYEAR + "01", null);
            // Rewind puts the cursor on the first loaded row before the loop reads PERIOD and
            // EMP_CODE.
            if (YTD_Obj != null && YTD_Obj.RowCount > 0) YTD_Obj.Rewind();
            for (int i = 0; (!string.IsNullOrEmpty(CFIELD)) && i < YTD_Obj.RowCount; i++)
            {
                if (Convert.ToInt32(YTD_Obj.PERIOD) < Convert.ToInt32(CYEAR + "01"))
                    YTD_Obj.MoveNext();
                else if (YTD_Obj.EMP_CODE != dr["EMP_NO"].ToString())
                    break;
                else if (Convert.ToInt32(YTD_Obj.PERIOD) > Convert.ToInt32(dr["PERIOD"].ToString()))
                    break;
                else
                {
                    // Field names match case-insensitively after trimming, using the same set of
                    // names as GetYTDValue.
                    switch (CFIELD.ToUpper().Trim())
                    {
                        case "CPFOWWAGE":
                            outVal += YTD_Obj.CPFOWWAGE;
                            break;
                        case "CPFAWWAGE":
                            outVal += YTD_Obj.CPFAWWAGE;
                            break;
                        case "EMPLOYEECPF":
                            outVal += YTD_Obj.EMPLOYEECPF;
                            break;
                        case "EMPLOYERCPF":
                            outVal += YTD_Obj.EMPLOYERCPF;
                            break;
                        case "OTWAGE":
                            outVal += YTD_Obj.OTWAGE;
                            break;
                        case "NPLWAGE":
                            outVal += YTD_Obj.NPLWAGE;
                            break;
                        case "NPLDAY":
                            outVal += YTD_Obj.NPLDAY;
                            break;
                        case "ABSENTDAY":
                            outVal += YTD_Obj.ABSENTDAY;
                            break;
                        case "GROSSWAGE":
                            outVal += YTD_Obj.GROSSWAGE;
                            break;
                        case "GRP_BASIC":
                            outVal += YTD_Obj.GRP_BASIC;
                            break;
                        case "GRP_ALLOWANCE":
                            outVal += YTD_Obj.GRP_ALLOWANCE;
                            break;
                        case "WORKDAY":
                            outVal += YTD_Obj.WORKDAY;
                            break;
                        case "GRP_TOTAL":
                            outVal += YTD_Obj.GRP_TOTAL;
                            break;
                        case "GRP_C_SHIFT":
                            outVal += YTD_Obj.GRP_C_SHIFT;
                            break;
                        case "GRP_1_SHIFT":
                            outVal += YTD_Obj.GRP_1_SHIFT;
                            break;
                        case "GRP_2_SHIFT":
                            outVal += YTD_Obj.GRP_2_SHIFT;
                            break;
                        case "GRP_3_SHIFT":
                            outVal += YTD_Obj.GRP_3_SHIFT;
                            break;
                        case "GRP_4_SHIFT":
                            outVal += YTD_Obj.GRP_4_SHIFT;
                            break;
                        case "GRP_5_SHIFT":
                            outVal += YTD_Obj.GRP_5_SHIFT;
                            break;
                        case "GRP_6_SHIFT":
                            outVal += YTD_Obj.GRP_6_SHIFT;
                            break;
                        case "GRP_AVG_SHIFT":
                            outVal += YTD_Obj.GRP_AVG_SHIFT;
                            break;
                        case "GRP_D_RATE":
                            outVal += YTD_Obj.GRP_D_RATE;
                            break;
                        case "GRP_H_RATE":
                            outVal += YTD_Obj.GRP_H_RATE;
                            break;
                        case "ACTUAL_AW_PAID":
                            outVal += YTD_Obj.ACTUAL_AW_PAID;
                            break;
                        case "OWCPFEMPEE":
                            outVal += YTD_Obj.OWCPFEMPEE;
                            break;
                        case "OWCPFEMPER":
                            outVal += YTD_Obj.OWCPFEMPER;
                            break;
                        case "AWCPFEMPEE":
                            outVal += YTD_Obj.AWCPFEMPEE;
                            break;
                        case "AWCPFEMPER":
                            outVal += YTD_Obj.AWCPFEMPER;
                            break;
                        case "NSPOT":
                            outVal += YTD_Obj.NSPOT;
                            break;
                        case "NSPSHIFT":
                            outVal += YTD_Obj.NSPSHIFT;
                            break;
                        case "NSPALLW":
                            outVal += YTD_Obj.NSPALLW;
                            break;
                        case "NSPDAILY":
                            outVal += YTD_Obj.NSPDAILY;
                            break;
                        case "MSOWAGE":
                            outVal += YTD_Obj.MSOWAGE;
                            break;
                        case "MSO":
                            outVal += YTD_Obj.MSO;
                            break;
                        case "BONUSP":
                            outVal += YTD_Obj.BONUSP;
                            break;
                        case "BONUSPEE":
                            outVal += YTD_Obj.BONUSPEE;
                            break;
                        case "BONUSPER":
                            outVal += YTD_Obj.BONUSPER;
                            break;
                        case "ADJCPFWAGE":
                            outVal += YTD_Obj.ADJCPFWAGE;
                            break;
                        case "CPFMAXBAL":
                            outVal += YTD_Obj.CPFMAXBAL;
                            break;
                        case "MSOADDWAGE":
                            outVal += YTD_Obj.MSOADDWAGE;
                            break;
                        case "MSOADD":
                            outVal += YTD_Obj.MSOADD;
                            break;
                        case "UNIONWAGE":
                            outVal += YTD_Obj.UNIONWAGE;
                            break;
                        case "ORI_OWWAGE":
                            outVal += YTD_Obj.ORI_OWWAGE;
                            break;
                        case "ORI_AWWAGE":
                            outVal += YTD_Obj.ORI_AWWAGE;
                            break;
                    }
                    // MoveNext here runs only for rows that were added; the skip branch advances
                    // on its own, and the break branches leave the loop.
                    YTD_Obj.MoveNext();
                }
            }
            return outVal;
        }

        /// <summary>
        /// Reads one column from the employee's YTDEMPL row for the period in dr. It tries the keys
        /// "E", "B", "S" and "M" in that order and uses the first one that loads. If both an "E"
        /// row and an "S" row exist, only the "E" value is returned. If none loads, the result is
        /// 0. CalculateOtherCPFMAXFields uses this method for ADJCPFWAGE.
        /// </summary>
        public double GetValue2(string CFIELD, DataRow dr)
        {
            double outVal = 0;
            _YTDEMPL YTD_Obj = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
            if (YTD_Obj.LoadByKey(dr["EMP_NO"].ToString(), dr["PERIOD"].ToString(), "E", null))
                outVal = GetYTDValue(CFIELD, YTD_Obj);
            else if (YTD_Obj.LoadByKey(dr["EMP_NO"].ToString(), dr["PERIOD"].ToString(), "B", null))
                outVal = GetYTDValue(CFIELD, YTD_Obj);
            else if (YTD_Obj.LoadByKey(dr["EMP_NO"].ToString(), dr["PERIOD"].ToString(), "S", null))
                outVal = GetYTDValue(CFIELD, YTD_Obj);
            else if (YTD_Obj.LoadByKey(dr["EMP_NO"].ToString(), dr["PERIOD"].ToString(), "M", null))
                outVal = GetYTDValue(CFIELD, YTD_Obj);
            return outVal;
        }

        /// <summary>
        /// Maps a field name, matched case-insensitively after trimming, to the matching column of
        /// the current _YTDEMPL row; an unknown name returns 0. CFIELD must not be null, because
        /// ToUpper is called on it. GetValue2 and GetOWLIMIT depend on this mapping.
        /// </summary>
        public double GetYTDValue(string CFIELD, _YTDEMPL YTD_Obj)
        {
            double outVal = 0;
            switch (CFIELD.ToUpper().Trim())
            {
                case "CPFOWWAGE":
                    outVal = YTD_Obj.CPFOWWAGE;
                    break;
                case "CPFAWWAGE":
                    outVal = YTD_Obj.CPFAWWAGE;
                    break;
                case "EMPLOYEECPF":
                    outVal = YTD_Obj.EMPLOYEECPF;
                    break;
                case "EMPLOYERCPF":
                    outVal = YTD_Obj.EMPLOYERCPF;
                    break;
                case "OTWAGE":
                    outVal = YTD_Obj.OTWAGE;
                    break;
                case "NPLWAGE":
                    outVal = YTD_Obj.NPLWAGE;
                    break;
                case "NPLDAY":
                    outVal = YTD_Obj.NPLDAY;
                    break;
                case "ABSENTDAY":
                    outVal = YTD_Obj.ABSENTDAY;
                    break;
                case "GROSSWAGE":
                    outVal = YTD_Obj.GROSSWAGE;
                    break;
                case "GRP_BASIC":
                    outVal = YTD_Obj.GRP_BASIC;
                    break;
                case "GRP_ALLOWANCE":
                    outVal = YTD_Obj.GRP_ALLOWANCE;
                    break;
                case "WORKDAY":
                    outVal = YTD_Obj.WORKDAY;
                    break;
                case "GRP_TOTAL":
                    outVal = YTD_Obj.GRP_TOTAL;
                    break;
                case "GRP_C_SHIFT":
                    outVal = YTD_Obj.GRP_C_SHIFT;
                    break;
                case "GRP_1_SHIFT":
                    outVal = YTD_Obj.GRP_1_SHIFT;
                    break;
                case "GRP_2_SHIFT":
                    outVal = YTD_Obj.GRP_2_SHIFT;
                    break;
                case "GRP_3_SHIFT":
                    outVal = YTD_Obj.GRP_3_SHIFT;
                    break;
                case "GRP_4_SHIFT":
                    outVal = YTD_Obj.GRP_4_SHIFT;
                    break;
                case "GRP_5_SHIFT":
                    outVal = YTD_Obj.GRP_5_SHIFT;
                    break;
                case "GRP_6_SHIFT":
                    outVal = YTD_Obj.GRP_6_SHIFT;
                    break;
                case "GRP_AVG_SHIFT":
                    outVal = YTD_Obj.GRP_AVG_SHIFT;
                    break;
                case "GRP_D_RATE":
                    outVal = YTD_Obj.GRP_D_RATE;
                    break;
                case "GRP_H_RATE":
                    outVal = YTD_Obj.GRP_H_RATE;
                    break;
                case "ACTUAL_AW_PAID":
                    outVal = YTD_Obj.ACTUAL_AW_PAID;
                    break;
                case "OWCPFEMPEE":
                    outVal = YTD_Obj.OWCPFEMPEE;
                    break;
                case "OWCPFEMPER":
                    outVal = YTD_Obj.OWCPFEMPER;
                    break;
                case "AWCPFEMPEE":
                    outVal = YTD_Obj.AWCPFEMPEE;
                    break;
                case "AWCPFEMPER":
                    outVal = YTD_Obj.AWCPFEMPER;
                    break;
                case "NSPOT":
                    outVal = YTD_Obj.NSPOT;
                    break;
                case "NSPSHIFT":
                    outVal = YTD_Obj.NSPSHIFT;
                    break;
                case "NSPALLW":
                    outVal = YTD_Obj.NSPALLW;
                    break;
                case "NSPDAILY":
                    outVal = YTD_Obj.NSPDAILY;
                    break;
                case "MSOWAGE":
                    outVal = YTD_Obj.MSOWAGE;
                    break;
                case "MSO":
                    outVal = YTD_Obj.MSO;
                    break;
                case "BONUSP":
                    outVal = YTD_Obj.BONUSP;
                    break;
                case "BONUSPEE":
                    outVal = YTD_Obj.BONUSPEE;
                    break;
                case "BONUSPER":
                    outVal = YTD_Obj.BONUSPER;
                    break;
                case "ADJCPFWAGE":
                    outVal = YTD_Obj.ADJCPFWAGE;
                    break;
                case "CPFMAXBAL":
                    outVal = YTD_Obj.CPFMAXBAL;
                    break;
                case "MSOADDWAGE":
                    outVal = YTD_Obj.MSOADDWAGE;
                    break;
                case "MSOADD":
                    outVal = YTD_Obj.MSOADD;
                    break;
                case "UNIONWAGE":
                    outVal = YTD_Obj.UNIONWAGE;
                    break;
                case "ORI_OWWAGE":
                    outVal = YTD_Obj.ORI_OWWAGE;
                    break;
                case "ORI_AWWAGE":
                    outVal = YTD_Obj.ORI_AWWAGE;
                    break;
            }
            return outVal;
        }

        /// <summary>
        /// Sums CFIELD over the employee's YTDEMPL rows from PRD1 to PRD2. With APPLYOWLIMIT,
        /// consecutive rows that share a PERIOD are added into one group, and each group is capped
        /// at the OWLIMIT of its own period before it joins the total. For example, 201601 rows of
        /// 4000 and 3000 make 7000, which is capped at 6000; a 201602 row of 5000 then adds 5000,
        /// for 11000. Without APPLYOWLIMIT the result is a plain uncapped sum.
        /// </summary>
        public double GetOWLIMIT(bool APPLYOWLIMIT, string CFIELD, string PRD1, string PRD2, string PERIOD, string CYCLE, DateTime TERMINATION_DATE, DateTime LAST_PAYMENT_DATE, DataRow dr)
        {
            string TMP_PERIOD;
            double OWLIMIT_CNT = 0;
            double TOTAL_OWLIMIT = 0;
            _YTDEMPL YTD_Obj = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
            YTD_Obj.LoadByKeyOverPeriod(dr["EMP_NO"].ToString(), PRD1, null);
            // TMP_PERIOD starts as the period of the row that is current right after loading, so
            // the first group is keyed to that period.
            TMP_PERIOD = YTD_Obj.PERIOD;
            if (YTD_Obj.RowCount > 0) YTD_Obj.Rewind();
            for (int i = 0; i < YTD_Obj.RowCount; i++)
            {
                // Stops at the first row for another employee or past PRD2, so no later row is
                // counted.
                if (YTD_Obj.EMP_CODE != dr["EMP_NO"].ToString())
                    break;
                if (Convert.ToInt32(YTD_Obj.PERIOD) > Convert.ToInt32(PRD2))
                    break;
                if (APPLYOWLIMIT)
                {
                    // A row with the same period as the open group keeps accumulating. A new
                    // period closes the group: it adds the smaller of the group sum and the
                    // OWLIMIT of that group's period, then opens a new group.
                    if (YTD_Obj.PERIOD.Trim() == TMP_PERIOD.Trim())
                        OWLIMIT_CNT += GetYTDValue(CFIELD, YTD_Obj);
                    else
                    {
                        if (OWLIMIT_CNT > GetCPFParameter(TMP_PERIOD, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE))
                            TOTAL_OWLIMIT += GetCPFParameter(TMP_PERIOD, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE);
                        else
                            TOTAL_OWLIMIT += OWLIMIT_CNT;
                        // The new group starts with this row's value rather than 0, so the row
                        // that closed the previous group is not lost.
                        OWLIMIT_CNT = GetYTDValue(CFIELD, YTD_Obj);
                        TMP_PERIOD = YTD_Obj.PERIOD;
                    }
                }
                else
                    TOTAL_OWLIMIT += GetYTDValue(CFIELD, YTD_Obj);
                YTD_Obj.MoveNext();
            }
            // The group still open after the loop has not been added yet; this adds it under the
            // same cap.
            if (APPLYOWLIMIT)
            {
                if (OWLIMIT_CNT > GetCPFParameter(TMP_PERIOD, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE))
                    TOTAL_OWLIMIT += GetCPFParameter(TMP_PERIOD, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE);
                else
                    TOTAL_OWLIMIT += OWLIMIT_CNT;
            }
            return TOTAL_OWLIMIT;
        }

        /// <summary>
        /// Caps NEW_SALARY at the OWLIMIT of PERIOD; for 201604, a salary of 7000 gives 6000 and a
        /// salary of 4000 stays 4000.
        /// </summary>
        public double GetOW(double NEW_SALARY, string PERIOD, string CYCLE, DateTime TERMINATION_DATE, DateTime LAST_PAYMENT_DATE)
        {
            double OW = 0;
            if (NEW_SALARY > GetCPFParameter(PERIOD, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE))
                OW = GetCPFParameter(PERIOD, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE);
            else
                OW = NEW_SALARY;
            return OW;
        }
        /// <summary>
        /// Fills CPFMAX, VARIANCE and the year-to-date columns of the row passed in. dr is the same
        /// object as dr1, so the caller's row is changed in place and also returned. PERIOD sets
        /// the year and the limit table, while dr["PERIOD"] sets the month and the end of each
        /// year-to-date range. When dr["PERIOD"] is blank the method returns null and writes
        /// nothing.
        /// </summary>
        public DataRow CalculateOtherCPFMAXFields(DataRow dr1, string PERIOD, string CYCLE)
        {
            DataRow dr = dr1;
            Library Lib = new Library();
            // A blank or non-numeric NEW_SALARY becomes 0.
            double NEW_SALARY = dr["NEW_SALARY"] != null && !string.IsNullOrEmpty(dr["NEW_SALARY"].ToString()) && Lib.isNumeric(dr["NEW_SALARY"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(dr["NEW_SALARY"].ToString()) : 0;
            string IS_MALAYSIA_PAYROLL = dr["IS_MALAYSIA_PAYROLL"] != null && !string.IsNullOrEmpty(dr["IS_MALAYSIA_PAYROLL"].ToString()) ? dr["IS_MALAYSIA_PAYROLL"].ToString() : "";
            if (dr["PERIOD"] == null || string.IsNullOrEmpty(dr["PERIOD"].ToString()))
            {
                return null;
            }

            // A blank date becomes 1900-01-01, the "no date" value that GetCPFParameter and the
            // tests below compare against.
            DateTime TERMINATION_DATE = dr["TERMINATION_DATE"] != null && !string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString()) ? Convert.ToDateTime(dr["TERMINATION_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
            DateTime LAST_PAYMENT_DATE = dr["LAST_PAYMENT_DATE"] != null && !string.IsNullOrEmpty(dr["LAST_PAYMENT_DATE"].ToString()) ? Convert.ToDateTime(dr["LAST_PAYMENT_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");

            // Mth is the month taken from dr["PERIOD"], e.g. 4 for "201604"; a value shorter than
            // six characters gives 0.
            int Mth = dr["PERIOD"] != null && !string.IsNullOrEmpty(dr["PERIOD"].ToString()) && dr["PERIOD"].ToString().Length >= 6 ? Convert.ToInt32(dr["PERIOD"].ToString().Substring(4, 2)) : 0;
            string CYEAR = PERIOD.Substring(0, 4);
            // CYEAR_B is the previous year, e.g. "2015" for "201604", and is used for a full
            // prior-year range.
            string CYEAR_B = (Convert.ToInt32(PERIOD.Substring(0, 4)) - 1).ToString();
            dr["CPFMAX"] = 0;
            // All three are sums from January of CYEAR up to dr["PERIOD"], computed by GetValue.
            dr["YTDOW"] = GetValue("CPFOWWAGE", CYEAR, dr);
            dr["YTDAW"] = GetValue("CPFAWWAGE", CYEAR, dr);
            dr["ACCUMAW"] = GetValue("ACTUAL_AW_PAID", CYEAR, dr);

            // From 2004 the OW sum is capped per period; earlier years use an uncapped sum, in the
            // final else.
            if (Convert.ToInt32(CYEAR) >= Convert.ToInt32("2004"))
            {
                // The range depends on the case. December takes January to the row's period.
                // IS_MALAYSIA_PAYROLL "T" takes the same range, and adds a projection for the
                // remaining months unless the row's period is the last payment month. "F" with no
                // termination date takes the whole previous year. Anything else, such as a
                // terminated "F" row or a blank flag, takes January to the row's period.
                if (PERIOD.Substring(4, 2) == "12")
                    dr["YTDOWLIMIT"] = GetOWLIMIT(true, "CPFOWWAGE", CYEAR + "01", dr["PERIOD"].ToString(), PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);
                else if (IS_MALAYSIA_PAYROLL == "T")
                    if (dr["PERIOD"].ToString() == LAST_PAYMENT_DATE.Year.ToString() + LAST_PAYMENT_DATE.Month.ToString().PadLeft(2, '0'))
                    {
                        dr["YTDOWLIMIT"] = GetOWLIMIT(true, "CPFOWWAGE", CYEAR + "01", dr["PERIOD"].ToString(), PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);
                    }
                    else
                    {
                        // Projection example: period 201604 has Mth 4, so with NEW_SALARY 7000 and
                        // capped months so far of 20000 the result is 20000 + 8 × 6000 = 68000.
                        dr["YTDOWLIMIT"] = (GetOWLIMIT(true, "CPFOWWAGE", CYEAR + "01", dr["PERIOD"].ToString(), PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr)
                                        + ((12 - Mth) * GetOW(NEW_SALARY, PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE)));
                    }
                else if (IS_MALAYSIA_PAYROLL == "F" && TERMINATION_DATE == Convert.ToDateTime("01/01/1900"))
                    dr["YTDOWLIMIT"] = GetOWLIMIT(true, "CPFOWWAGE", CYEAR_B + "01", CYEAR_B + "12", PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);
                else
                    dr["YTDOWLIMIT"] = GetOWLIMIT(true, "CPFOWWAGE", CYEAR + "01", dr["PERIOD"].ToString(), PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);
            }
            else
                dr["YTDOWLIMIT"] = GetOWLIMIT(false, "CPFOWWAGE", CYEAR + "01", dr["PERIOD"].ToString(), PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);

            // ADVCPFWAGE is the ADJCPFWAGE of the row's own period only, not a yearly sum.
            dr["ADVCPFWAGE"] = GetValue2("ADJCPFWAGE", dr);

            // For example, ADVCPFWAGE 0, YTDAW 5000 and YTDOW 24000 give CPFWAGE 29000; this value
            // is compared only in the pre-2004 branch.
            dr["CPFWAGE"] = (Convert.ToDouble(dr["ADVCPFWAGE"].ToString()) + Convert.ToDouble(dr["YTDAW"].ToString()) + Convert.ToDouble(dr["YTDOW"].ToString()));

            // From 200401, CPFMAX is the OWAW limit less the capped OW sum, e.g. 102000 − 68000 =
            // 34000 for a 2016 period.
            if (Convert.ToDouble(PERIOD) >= Convert.ToDouble("200401"))
            {
                if (IS_MALAYSIA_PAYROLL == "T")
                    dr["CPFMAX"] = GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) - Convert.ToDouble(dr["YTDOWLIMIT"].ToString());
                else
                {
                    if (PERIOD.Substring(4, 2) == "12" || TERMINATION_DATE != Convert.ToDateTime("01/01/1900"))
                        dr["CPFMAX"] = GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) - Convert.ToDouble(dr["YTDOWLIMIT"].ToString());
                    else
                        dr["CPFMAX"] = GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) - Convert.ToDouble(dr["YTDOWLIMIT"].ToString());
                }
                // VARIANCE is set only for December or for a terminated employee; every other
                // month keeps 0.
                dr["VARIANCE"] = 0;
                if (PERIOD.Substring(4, 2) == "12" || TERMINATION_DATE != Convert.ToDateTime("01/01/1900"))
                {
                    // When ACCUMAW and YTDAW differ, the variance is ACCUMAW − CPFMAX, which can
                    // be negative. When they match, only a positive excess is recorded, e.g.
                    // ACCUMAW 40000 and CPFMAX 34000 give 6000.
                    if (Convert.ToDouble(dr["ACCUMAW"].ToString()) != Convert.ToDouble(dr["YTDAW"].ToString()))
                        dr["VARIANCE"] = Convert.ToDouble(dr["ACCUMAW"].ToString()) - Convert.ToDouble(dr["CPFMAX"].ToString());
                    else
                    {
                        if (Convert.ToDouble(dr["ACCUMAW"]) > Convert.ToDouble(dr["CPFMAX"]))
                        {
                            dr["VARIANCE"] = Convert.ToDouble(dr["ACCUMAW"]) - Convert.ToDouble(dr["CPFMAX"]);
                        }
                    }
                }
            }
            else
            {
                // Before 2004 a ceiling is set only when CPFWAGE exceeds the OWAW limit; otherwise
                // CPFMAX stays at the 0 set above.
                if (Convert.ToDouble(dr["CPFWAGE"].ToString()) > GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE))
                {
                    // If YTDOW plus ADVCPFWAGE exceeds the OW limit, CPFMAX is that sum times
                    // PERCENT/100, rounded to 2 places; for a 2003 period, 80000 × 40 / 100 =
                    // 32000. Otherwise CPFMAX is OWAW − YTDOW + ADVCPFWAGE as written.
                    if (Convert.ToDouble(dr["YTDOW"].ToString()) + Convert.ToDouble(dr["ADVCPFWAGE"].ToString()) > GetCPFParameter(PERIOD, "OW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE))
                        dr["CPFMAX"] = Lib.FltRound((Convert.ToDouble(dr["YTDOW"].ToString()) + Convert.ToDouble(dr["ADVCPFWAGE"].ToString())) * GetCPFParameter(PERIOD, "PERCENT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) / 100, 2);
                    else
                        dr["CPFMAX"] = GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) - Convert.ToDouble(dr["YTDOW"].ToString()) + Convert.ToDouble(dr["ADVCPFWAGE"].ToString());
                    dr["VARIANCE"] = Convert.ToDouble(dr["ACCUMAW"].ToString()) - Convert.ToDouble(dr["CPFMAX"].ToString());
                    // A variance is kept only when ACCUMAW and YTDAW differ; equal values reset it
                    // to 0.
                    if (Convert.ToDouble(dr["ACCUMAW"].ToString()) == Convert.ToDouble(dr["YTDAW"].ToString()))
                        dr["VARIANCE"] = 0;
                }
                else
                {
                    // Uses the row's own ACTUAL_AW_PAID and CPFAWWAGE columns, which
                    // GetCPFMaxReport fills with the sums for that one period rather than
                    // year-to-date values.
                    dr["VARIANCE"] = Convert.ToDouble(dr["ACTUAL_AW_PAID"].ToString()) - Convert.ToDouble(dr["CPFAWWAGE"].ToString());
                }
            }



            return dr;
        }

        /// <summary>
        /// Returns the employee's NEW_SALARY from the latest PAY_EFFECTIVE_DATE on or before the
        /// last day of the row's period month; among equal dates, the highest CAREERID wins. A
        /// blank PERIOD falls back to the current year and month.
        /// </summary>
        public double GetCPFMaxNewSalary(DataRow dr)
        {
            Library Lib = new Library();
            System.Collections.Generic.Dictionary<string, object> sqlParams = new System.Collections.Generic.Dictionary<string, object>();
            double NEW_SALARY = 0;
            string EMP_CODE = dr["EMP_NO"] != null && !string.IsNullOrEmpty(dr["EMP_NO"].ToString())?dr["EMP_NO"].ToString().Trim():"";
            string PAY_PERIOD = dr["PERIOD"] != null && !string.IsNullOrEmpty(dr["PERIOD"].ToString())?dr["PERIOD"].ToString().Trim():DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2,'0');
            // PAY_PERIOD must be "YYYYMM": "201602" gives MONTH 2 and YEAR 2016.
            int MONTH = Convert.ToInt32(PAY_PERIOD.Substring(4, 2));
            int YEAR = Convert.ToInt32(PAY_PERIOD.Substring(0, 4));
            // ENDING_DATE is built from the month, its day count from Lib.DaysInMonth, and the
            // year, so the comparison covers the whole month.
            DateTime ENDING_DATE = Lib.ResetDateTime(MONTH.ToString(), Lib.DaysInMonth(MONTH, YEAR).ToString(), YEAR.ToString());
            sqlParams.Add("EMP_NO", EMP_CODE);
            sqlParams.Add("ENDING_DATE", ENDING_DATE);

            // Employee and date go in as named parameters, and the NEW_SALARY column expression
            // comes from Query.Decrypt according to PayrollSession.IsEncrypt.
            string strOTHERINCOME = "SELECT TOP 1 " + Query.Decrypt("NEW_SALARY", PayrollSession.IsEncrypt) + " NEW_SALARY FROM EMP_PROS WHERE PAY_EFFECTIVE_DATE <= " + DB.GetParamSyntax() + "ENDING_DATE AND EMP_NO=" + DB.GetParamSyntax() + "EMP_NO ORDER BY EMP_NO, PAY_EFFECTIVE_DATE DESC, CAREERID DESC; ";
            // NEW_SALARY is passed by ref and stays 0 unless ExecuteScalar writes a value into it.
            bool results = DB.ExecuteScalar(strOTHERINCOME, false, ref NEW_SALARY,sqlParams);
            return NEW_SALARY;
        }

        /// <summary>
        /// Doubles each single quote for use inside a quoted SQL literal, e.g. a'b becomes a''b;
        /// null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Builds the report for employees FromEmployee to ToEmployee and periods STARTPERIOD to
        /// ENDPERIOD, one row per employee and period. Each row goes through GetCPFMaxNewSalary and
        /// CalculateOtherCPFMAXFields. With sIsVariance "T", rows whose variance converts to 0 are
        /// dropped. LOGIN_CYCLE is passed on to the calculation, and COUNTRY selects the
        /// IS_MALAYSIA_PAYROLL flag.
        /// </summary>
        public DataTable GetCPFMaxReport(string FromEmployee, string ToEmployee, string STARTPERIOD, string ENDPERIOD, string YEAR, string LOGIN_CYCLE,string COUNTRY, string sIsVariance)
        {
            DataTable dt = new DataTable();
            DataTable dt1 = new DataTable();

            // Amounts are summed per employee and period, and the join with CPFMAX keeps only
            // employees that have a CPFMAX row for YEAR. IS_MALAYSIA_PAYROLL comes from the
            // PAYPARA1 profile linked to the employee's company for COUNTRY, and defaults to 'F'.
            // Dates use style 103 (dd/mm/yyyy). A null date becomes '', which SQL Server turns
            // into 1900-01-01, the same "no date" value the calculation tests. The trailing zero
            // columns are placeholders that are filled per row.
            string Strdata = @"
 SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD, CONVERT(VARCHAR(20),ISNULL(EMPLOYEE.HIRED_DATE,''),103) HIRED_DATE, 
 SUM(" + Query.Decrypt("YTDEMPL.CPFAWWAGE", PayrollSession.IsEncrypt) + ") AS CPFAWWAGE, SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", PayrollSession.IsEncrypt) + ") AS CPFOWWAGE, " +
                              @"
 SUM(" + Query.Decrypt("YTDEMPL.EMPLOYEECPF", PayrollSession.IsEncrypt) + ") AS EMPLOYEECPF, SUM(" + Query.Decrypt("EMPLOYERCPF", PayrollSession.IsEncrypt) + ") AS EMPLOYERCPF, " +
                              @"
 SUM(" + Query.Decrypt("YTDEMPL.ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + ") AS ACTUAL_AW_PAID, CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.TERMINATION_DATE,''),103) TERMINATION_DATE, " + @"
 CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.LAST_PAYMENT_DATE,''),103) LAST_PAYMENT_DATE, " + @"
 COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE " + @"
 WHERE C.COUNTRY='" + SqlText(COUNTRY) + "' AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') IS_MALAYSIA_PAYROLL, 0.00 NEW_SALARY, 0.00 YTDOW, " + @"
 0.00 YTDAW, 0.00 ACCUMAW, 0.00 YTDOWLIMIT, 0.00 ADVCPFWAGE, 0.00 CPFWAGE, 0.00 CPFMAX, 0.00 VARIANCE " + @"
 FROM EMPLOYEE, YTDEMPL, CPFMAX " + @"
 WHERE EMPLOYEE.EMP_NO BETWEEN '" + SqlText(FromEmployee) + "' AND '" + SqlText(ToEmployee) + @"' " + @"
 AND EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE " + @"
 AND YTDEMPL.PERIOD >= '" + SqlText(STARTPERIOD) + "' AND YTDEMPL.PERIOD  <= '" + SqlText(ENDPERIOD) + @"' " + @"
 AND CPFMAX.EMPCODE = EMPLOYEE.EMP_NO " + @"
 AND CPFMAX.[YEAR] = '" + SqlText(YEAR) + @"' " + @"
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD,EMPLOYEE.TERMINATION_DATE,EMPLOYEE.HIRED_DATE, EMPLOYEE.COMPANYCODE, EMPLOYEE.LAST_PAYMENT_DATE " + @"
 ORDER BY EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD; ";

            DB.FillTable(Strdata, false, ref dt1);
            DataRow dr1 = dt1.NewRow();
            List<DataRow> dtToRemove = new List<DataRow>();
            for (int i = 0; dt1 != null && i < dt1.Rows.Count; i++)
            {
                if (dt1.Rows[i] != null)
                {
                    // NEW_SALARY must be set before the calculation, which reads it for the
                    // projection in the "T" case.
                    dt1.Rows[i]["NEW_SALARY"] = GetCPFMaxNewSalary(dt1.Rows[i]);
                    // The row is changed in place, and dr1 refers to that same row.
                    dr1 = CalculateOtherCPFMAXFields(dt1.Rows[i], dt1.Rows[i]["PERIOD"].ToString(), LOGIN_CYCLE);

                    // Convert.ToInt32 rounds, so a variance of 0.4 also counts as 0 and queues the
                    // row for removal.
                    if (sIsVariance == "T" && Convert.ToInt32(dr1["VARIANCE"]) == 0)
                    {
                        // Rows are removed after the loop, because removing them inside it would
                        // shift the indexes that i walks over.
                        dtToRemove.Add(dt1.Rows[i]);
                        continue;
                    }

                    dt1.Rows[i]["CPFMAX"] = dr1["CPFMAX"];
                    dt1.Rows[i]["VARIANCE"] = dr1["VARIANCE"];
                    dt1.Rows[i]["CPFWAGE"] = dr1["CPFWAGE"];
                    dt1.Rows[i]["ADVCPFWAGE"] = dr1["ADVCPFWAGE"];
                    dt1.Rows[i]["YTDOWLIMIT"] = dr1["YTDOWLIMIT"];
                    dt1.Rows[i]["ACCUMAW"] = dr1["ACCUMAW"];
                    dt1.Rows[i]["YTDAW"] = dr1["YTDAW"];
                    dt1.Rows[i]["YTDOW"] = dr1["YTDOW"];
                    // AcceptChanges marks the edited rows Unchanged, so the returned table carries
                    // no pending edits for them.
                    dt1.AcceptChanges();
                }
            }

            foreach (DataRow drr in dtToRemove)
                dt1.Rows.Remove(drr);

            return dt1;
        }

        #endregion
    }
}
