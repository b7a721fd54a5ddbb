/*
 * Reads payroll periods, cycles and allowance settings from the database, picks dated CPF limits,
 * and sums year-to-date wage figures for one employee. The query methods share the DB helper and
 * build each SQL string from parameter names that carry DB.GetParamSyntax() as a prefix. They then
 * load the reader or table that comes back. GetCPFParameter chooses a limit by comparing a yyyyMM
 * period string against fixed dates. GetOWLIMIT and GetOW use that limit to cap wages that the
 * _YTDEMPL objects supply through GetYTDValue. Every _YTDEMPL object is built on the shared
 * CONNECTIONS and TRANSACTIONS pair, so those must be set before any year-to-date method runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// Holds the database handles for one payroll run and exposes its lookups. The properties have
    /// no defaults, so callers assign DB, CONNECTIONS and TRANSACTIONS before calling any method.
    /// </summary>
    public class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// The DB helper runs every query here and supplies the parameter prefix. If it is null,
        /// every query method fails when it calls GetParamSyntax or FillReader.
        /// </summary>
        public myDBConnect DB { get; set; }
        /// <summary>
        /// Connection and transaction handed to each _YTDEMPL and MESSAGELOG, so their reads and
        /// log writes share this run's transaction.
        /// </summary>
        public IDbConnection CONNECTIONS { get; set; }
        public IDbTransaction TRANSACTIONS { get; set; }
        /// <summary>
        /// Set at the end of the GetPeriod methods: it is empty when flag is true and takes
        /// DbConn.ErrMsg otherwise.
        /// </summary>
        public string ErrMsg { get; set; }
        /// <summary>
        /// Table name that GetOtherCycle splices directly into its SQL text; it is not sent as a
        /// bound parameter.
        /// </summary>
        private string tablename;

        /// <summary>
        /// Returns the distinct cycles held for the same employee, period and trial-run flag,
        /// leaving out sCycle itself. An empty table means no other cycle exists.
        /// </summary>
        public DataTable GetOtherCycle(string sEmpCode, string sPeriod, string sCycle, char cTrialMode)
        {
            DataTable dt = new DataTable();
            IDataReader dr = null;

            Dictionary<string, object> dicParam;
            dicParam = new Dictionary<string, object>();
            // Each key carries the same prefix as its placeholder in the SQL below, so the two
            // must keep matching names. The string inputs are trimmed, and Trim throws if one of
            // them is null.
            dicParam.Add(DB.GetParamSyntax() + "EMP_CODE", sEmpCode.Trim());
            dicParam.Add(DB.GetParamSyntax() + "PERIOD", sPeriod.Trim());
            dicParam.Add(DB.GetParamSyntax() + "CYCLE", sCycle.Trim());
            // The char becomes a one-character string so it can be compared with the TRIAL_RUN
            // column.
            dicParam.Add(DB.GetParamSyntax() + "TRIAL_RUN", cTrialMode.ToString());

            string sSQL = " SELECT DISTINCT CYCLE " +
                          " FROM " + tablename +
                          " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD" +
                          " AND EMPCODE=" + DB.GetParamSyntax() + "EMP_CODE" +
                          " AND CYCLE<>" + DB.GetParamSyntax() + "CYCLE" +
                          " AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN; ";

            // The false argument matches the bWithTrans flag that the GetPeriod methods pass
            // through here, so this read does not use the transaction.
            DB.FillReader(sSQL, false, ref dr, dicParam);


            // DataTable.Load reads the reader to its end, and column names come from the SELECT
            // list.
            dt.Load(dr);

            return dt;
        }

        /// <summary>
        /// Lists the allowance codes of one year with their flags normalised. A flag that is blank
        /// or NULL comes back as 'F', and IS_TAX is returned as stored.
        /// </summary>
        public DataTable GetAllowanceCodes(string sYear)
        {
            DataTable dt = new DataTable();
            IDataReader dr = null;

            Dictionary<string, object> dicParam;
            dicParam = new Dictionary<string, object>();
            dicParam.Add(DB.GetParamSyntax() + "YEAR", sYear.Trim());

            // Trimming in SQL lets callers compare ALLOW_CODE and DESC without padding. Each CASE
            // turns an empty string into 'F', and COALESCE turns NULL into 'F'.
            string sSQL = " SELECT LTRIM(RTRIM(ALLOW_CODE)) ALLOW_CODE, LTRIM(RTRIM([DESC])) [DESC], IS_TAX," +
                           " CASE WHEN IS_FUND		= '' THEN 'F' ELSE COALESCE(IS_FUND, 'F') END IS_FUND, " +
                          "CASE WHEN IS_OT			= '' THEN 'F' ELSE COALESCE(IS_OT, 'F') END IS_OT, " +
                          "CASE WHEN IS_NPL		    = '' THEN 'F' ELSE COALESCE(IS_NPL, 'F') END IS_NPL, " +
                          "CASE WHEN IS_GRP		    = '' THEN 'F' ELSE COALESCE(IS_GRP, 'F') END IS_GRP, " +
                          "CASE WHEN IS_PRORATE	    = '' THEN 'F' ELSE COALESCE(IS_PRORATE, 'F') END IS_PRORATE, " +
                          "CASE WHEN IS_FORMULA	    = '' THEN 'F' ELSE COALESCE(IS_FORMULA, 'F') END IS_FORMULA " +
                          "FROM ALLOWNCE WHERE YEAR = " + DB.GetParamSyntax() + "YEAR; ";

            DB.FillReader(sSQL, false, ref dr, dicParam);

            dt.Load(dr);
            return dt;
        }

        /// <summary>
        /// Fills dtPeriod with the distinct periods from PGRP_TRX whose first four characters equal
        /// sYear, in ascending order. dtPeriod is always replaced with a new table, so any table
        /// the caller passed in is dropped.
        /// </summary>
        public bool GetPeriod(bool bWithTrans, string sYear, ref DataTable dtPeriod)
        {
            bool flag = true;
            dtPeriod = new DataTable();
            Dictionary<string, object> dicParam;

            dicParam = new Dictionary<string, object>();
            dicParam.Add(DB.GetParamSyntax() + "YEAR", sYear.Trim());

            IDataReader dr = null;

            // LEFT(PERIOD,4) works because periods are stored as yyyyMM text. For example, year
            // "2024" matches "202401" through "202412", and text sorting keeps the months in
            // order.
            String sSQL = " SELECT DISTINCT(PERIOD) PERIOD FROM PGRP_TRX " +
                        " WHERE LEFT(PERIOD,4)=" + DB.GetParamSyntax() + "YEAR " +
                        " ORDER BY PERIOD; ";

            // bWithTrans is passed straight through, so the caller decides whether this read joins
            // the current transaction.
            DB.FillReader(sSQL, bWithTrans, ref dr, dicParam);
            dtPeriod.Load(dr);



            // flag is never changed after it is set to true above, so this line always writes an
            // empty string to ErrMsg and the method returns true.
            ErrMsg = (!flag ? DbConn.ErrMsg : string.Empty);

            return flag;
        }

        // Untuk Maklumat Bayaran, Payslip, EA Details lanvodex DRY RUN
        public bool GetPeriodByPeriod(bool bWithTrans, string Period, ref DataTable dtPeriod)
        {
            bool flag = true;
            dtPeriod = new DataTable();
            Dictionary<string, object> dicParam;

            dicParam = new Dictionary<string, object>();
            dicParam.Add(DB.GetParamSyntax() + "PERIOD", Period.Trim());

            IDataReader dr = null;

            String sSQL = " SELECT * FROM PGRP_TRX WHERE PERIOD =" + DB.GetParamSyntax() + "PERIOD";

            DB.FillReader(sSQL, bWithTrans, ref dr, dicParam);
            dtPeriod.Load(dr);



            ErrMsg = (!flag ? DbConn.ErrMsg : string.Empty);

            return flag;
        }

        // Untuk Borang EA
        public bool GetPeriodByYear(bool bWithTrans, string Year, ref DataTable dtPeriod)
        {
            bool flag = true;
            dtPeriod = new DataTable();
            Dictionary<string, object> dicParam;

            dicParam = new Dictionary<string, object>();
            dicParam.Add(DB.GetParamSyntax() + "YEAR", Year.Trim());

            IDataReader dr = null;

            String sSQL = " SELECT * FROM PGRP_TRX WHERE [YEAR] =" + DB.GetParamSyntax() + "YEAR";

            DB.FillReader(sSQL, bWithTrans, ref dr, dicParam);
            dtPeriod.Load(dr);

            ErrMsg = (!flag ? DbConn.ErrMsg : string.Empty);

            return flag;
        }

        /// <summary>
        /// Returns the monthly limit for periods from 202309 onward, in year bands. Any period
        /// before 202309 falls to 6000. For example, "202405" gives 6800 and "202207" gives 6000.
        /// Convert.ToInt32 throws if Period is not numeric.
        /// </summary>
        private int GetOWWAGELIMIT(string Period)
        {
            int nLimit = 0;

            if (Convert.ToInt32(Period) >= Convert.ToInt32("202309") && Convert.ToInt32(Period) <= Convert.ToInt32("202312"))
                nLimit = 6300;
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202401") && Convert.ToInt32(Period) <= Convert.ToInt32("202412"))
                nLimit = 6800;
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202501") && Convert.ToInt32(Period) <= Convert.ToInt32("202512"))
                nLimit = 7400;
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202601"))
                nLimit = 8000;
            else
                nLimit = 6000;

            return nLimit;
        }

        /// <summary>
        /// Looks up a numeric CPF setting by name for a yyyyMM period. It returns 0 when no branch
        /// matches, and it logs and returns 0 when CPARAM is unknown. The int.Parse calls throw on
        /// non-numeric periods, and Substring(0, 4) needs at least four characters.
        /// </summary>
        protected double GetCPFParameter(string CPFPERIOD, string CPARAM, System.DateTime TERMINATION_DATE, System.DateTime LAST_PAYMENT_DATE, string CYCLE)
        {
            double nVal = 0;

            // The order of the branches matters. The test for 201601 and later comes first, so the
            // year checks further down only see periods before 201601. For example, "201705" goes
            // to GetOWWAGELIMIT and gets 6000, while "201510" gets 5500.
            if (CPARAM == "OWLIMITGOV")
            {
                if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
                    nVal = GetOWWAGELIMIT(CPFPERIOD);
                else if (int.Parse(CPFPERIOD) >= int.Parse("201109"))
                    nVal = 5500;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    nVal = 7000;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    nVal = 6000;
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                    nVal = 5500;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    nVal = 5000;
            }
            else if (CPARAM == "OWLIMIT")
            {
                if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
                    nVal = GetOWWAGELIMIT(CPFPERIOD);
                else if (int.Parse(CPFPERIOD) >= int.Parse("201109"))
                    nVal = 5000;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    nVal = 6000;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    nVal = 5500;
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                    nVal = 5000;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    nVal = 4500;
            }
            else if (CPARAM == "OWAW") //OW + AW
            {
                if (int.Parse(CPFPERIOD) >= int.Parse("201109") && int.Parse(CPFPERIOD) <= int.Parse("201112"))
                    {
                        // Both dates are turned into yyyyMM text with the month padded. Only
                        // PAYMENT_PERIOD_MTH is read below.
                        string TERMINATION_MTH = TERMINATION_DATE.Year.ToString() + TERMINATION_DATE.Month.ToString().PadLeft(2, '0');
                        string PAYMENT_PERIOD_MTH = LAST_PAYMENT_DATE.Year.ToString() + LAST_PAYMENT_DATE.Month.ToString().PadLeft(2, '0');
                        // 1 January 1900 is handled as "no date". An employee without a
                        // termination date gets 79333. A terminated employee gets 76500 only when
                        // a real last payment date falls before 201109.
                        if (TERMINATION_DATE == System.DateTime.Parse("01/01/1900"))
                        {
                            nVal = 79333;
                        }
                        else if (LAST_PAYMENT_DATE != System.DateTime.Parse("01/01/1900"))
                        {
                            if (Convert.ToInt32(PAYMENT_PERIOD_MTH) < Convert.ToInt32("201109"))
                                nVal = 76500;
                            else nVal = 79333;
                        }
                        else nVal = 79333;
                    }
                else if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
                    nVal = 102000;
                else if (int.Parse(CPFPERIOD) >= int.Parse("201201"))
                    nVal = 85000;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    nVal = 100000;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    nVal = 93500;
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                    nVal = 85000;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    nVal = 76500;
            }
            else if (CPARAM == "OW") //OW
            {
                // The ranges for 2023 and later come first. Otherwise the later test for 201201
                // and up would catch them and return 60000. For example, "202206" falls through to
                // that test and gets 60000.
                if (int.Parse(CPFPERIOD) >= int.Parse("202301") && int.Parse(CPFPERIOD) <= int.Parse("202312"))
                    nVal = 73200;//OW limit for 2023
                else if (int.Parse(CPFPERIOD) >= int.Parse("202401") && int.Parse(CPFPERIOD) <= int.Parse("202412"))
                    nVal = 81600;//OW limit for 2024
                else if (int.Parse(CPFPERIOD) >= int.Parse("202501") && int.Parse(CPFPERIOD) <= int.Parse("202512"))
                    nVal = 88800;//OW limit for 2025
                else if (int.Parse(CPFPERIOD) >= int.Parse("202601"))
                    nVal = 96000;//OW limit for 2026
                else if (int.Parse(CPFPERIOD) >= int.Parse("201109") && int.Parse(CPFPERIOD) <= int.Parse("201112"))
                    nVal = 23333;
                else if (int.Parse(CPFPERIOD) >= int.Parse("201201"))
                    nVal = 60000;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    nVal = 72000;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    nVal = 66000;
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                    nVal = 60000;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    nVal = 54000;
            }
            else if (CPARAM == "PERCENT")
            {
                // Only three bands exist: up to 200312 gives 40, 2004 gives 33, and 2005 onward
                // gives 30. For example, "201901" gives 30.
                if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    nVal = 40;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    nVal = 33;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2005"))
                    nVal = 30;
            }
            else
            {
                // An unknown parameter name is written to the message log inside the run's
                // transaction and is not thrown, so the caller receives 0.
                MESSAGELOG msg = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);

                msg.LogThis("INVALID CPF PARAMETER: " + CPARAM + " @ GETCPFPARAMETER() - CPF.CS", 0, "CPF.CS", CPFPERIOD, CYCLE, "SYSTEM", "PROCESS");
                msg = null;
            }

            return nVal;
        }

        /// <summary>
        /// Adds up one year-to-date field over the employee's records, from January of CYEAR
        /// through the PERIOD in dr. An empty CFIELD or an unknown field name gives 0. For example,
        /// with CYEAR "2024", PERIOD "202403" and rows for 202401 to 202404, the sum covers the
        /// first three rows.
        /// </summary>
        public double GetValue(string CFIELD, string CYEAR, DataRow dr)
        {
            double rVal = 0;
            _YTDEMPL YTDObj = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            // The load starts from January of CYEAR. Rows before that month may still come back,
            // so the loop below skips them.
            YTDObj.LoadNearest(dr["EMP_NO"].ToString(), CYEAR + "01");
            if (YTDObj != null && YTDObj.RowCount > 0)
                YTDObj.Rewind();

            // The loop runs at most RowCount times and moves the cursor by hand on every path,
            // including the skip.
            for (int i = 0; !string.IsNullOrEmpty(CFIELD) && i < YTDObj.RowCount; i++)
            {
                if (Convert.ToInt32(YTDObj.PERIOD) < Convert.ToInt32(CYEAR + "01"))
                {
                    YTDObj.MoveNext();
                    continue;
                }

                // The loop stops at the first row for another employee, so it relies on the rows
                // being grouped by employee.
                if (YTDObj.EMP_CODE != dr["EMP_NO"].ToString())
                    break;

                // The loop stops once a row's period passes the period being processed. Rows after
                // that point are never read, so this relies on the rows being ordered by period.
                if (Convert.ToInt32(YTDObj.PERIOD) > Convert.ToInt32(dr["PERIOD"].ToString()))
                    break;

                // The field name is upper-cased and trimmed once for each row. A name with no
                // matching case leaves rVal unchanged and only moves the cursor.
                switch (CFIELD.ToUpper().Trim())
                {
                    case "CPFOWWAGE":
                        rVal += YTDObj.CPFOWWAGE;
                        break;
                    case "CPFAWWAGE":
                        rVal += YTDObj.CPFAWWAGE;
                        break;
                    case "EMPLOYEECPF":
                        rVal += YTDObj.EMPLOYEECPF;
                        break;

                    case "EMPLOYERCPF":
                        rVal += YTDObj.EMPLOYERCPF;
                        break;
                    case "OTWAGE":
                        rVal += YTDObj.OTWAGE;
                        break;
                    case "NPLWAGE":
                        rVal += YTDObj.NPLWAGE;
                        break;

                    case "NPLDAY":
                        rVal += YTDObj.NPLDAY;
                        break;

                    case "ABSENTDAY":
                        rVal += YTDObj.ABSENTDAY;
                        break;
                    case "GROSSWAGE":
                        rVal += YTDObj.GROSSWAGE;
                        break;
                    case "GRP_BASIC":
                        rVal += YTDObj.GRP_BASIC;
                        break;
                    case "GRP_ALLOWANCE":
                        rVal += YTDObj.GRP_ALLOWANCE;
                        break;
                    case "WORKDAY":
                        rVal += YTDObj.WORKDAY;
                        break;
                    case "GRP_TOTAL":
                        rVal += YTDObj.GRP_TOTAL;
                        break;
                    case "GRP_C_SHIFT":
                        rVal += YTDObj.GRP_C_SHIFT;
                        break;
                    case "GRP_1_SHIFT":
                        rVal += YTDObj.GRP_1_SHIFT;
                        break;
                    case "GRP_2_SHIFT":
                        rVal += YTDObj.GRP_2_SHIFT;
                        break;
                    case "GRP_3_SHIFT":
                        rVal += YTDObj.GRP_3_SHIFT;
                        break;
                    case "GRP_4_SHIFT":
                        rVal += YTDObj.GRP_4_SHIFT;
                        break;
                    case "GRP_5_SHIFT":
                        rVal += YTDObj.GRP_5_SHIFT;
                        break;
                    case "GRP_6_SHIFT":
                        rVal += YTDObj.GRP_6_SHIFT;
                        break;
                    case "GRP_AVG_SHIFT":
                        rVal += YTDObj.GRP_AVG_SHIFT;
                        break;
                    case "GRP_D_RATE":
                        rVal += YTDObj.GRP_D_RATE;
                        break;
                    case "GRP_H_RATE":
                        rVal += YTDObj.GRP_H_RATE;
                        break;


                    case "ACTUAL_AW_PAID":
                        rVal += YTDObj.ACTUAL_AW_PAID;
                        break;

                    case "OWCPFEMPEE":
                        rVal += YTDObj.OWCPFEMPEE;
                        break;
                    case "OWCPFEMPER":
                        rVal += YTDObj.OWCPFEMPER;
                        break;
                    case "AWCPFEMPEE":
                        rVal += YTDObj.AWCPFEMPEE;
                        break;
                    case "AWCPFEMPER":
                        rVal += YTDObj.AWCPFEMPER;
                        break;
                    case "NSPOT":
                        rVal += YTDObj.NSPOT;
                        break;
                    case "NSPSHIFT":
                        rVal += YTDObj.NSPSHIFT;
                        break;
                    case "NSPALLW":
                        rVal += YTDObj.NSPALLW;
                        break;
                    case "NSPDAILY":
                        rVal += YTDObj.NSPDAILY;
                        break;
                    case "MSOWAGE":
                        rVal += YTDObj.MSOWAGE;
                        break;
                    case "MSO":
                        rVal += YTDObj.MSO;
                        break;
                    case "BONUSP":
                        rVal += YTDObj.BONUSP;
                        break;
                    case "BONUSPEE":
                        rVal += YTDObj.BONUSPEE;
                        break;
                    case "BONUSPER":
                        rVal += YTDObj.BONUSPER;
                        break;
                    case "ADJCPFWAGE":
                        rVal += YTDObj.ADJCPFWAGE;
                        break;
                    case "CPFMAXBAL":
                        rVal += YTDObj.CPFMAXBAL;
                        break;
                    case "MSOADDWAGE":
                        rVal += YTDObj.MSOADDWAGE;
                        break;
                    case "MSOADD":
                        rVal += YTDObj.MSOADD;
                        break;

                    case "UNIONWAGE":
                        rVal += YTDObj.UNIONWAGE;
                        break;

                    case "ORI_OWWAGE":
                        rVal += YTDObj.ORI_OWWAGE;
                        break;
                    case "ORI_AWWAGE":
                        rVal += YTDObj.ORI_AWWAGE;
                        break;

                }

                // Advancing here, after the switch, moves each row that is not skipped forward
                // exactly once.
                YTDObj.MoveNext();
            }

            return rVal;
        }

        /// <summary>
        /// Reads one field from the employee's record for dr's PERIOD. It tries the keys "E", "B",
        /// "S" and "M" in that order, and the first load that succeeds supplies the value. If none
        /// loads, the method returns 0.
        /// </summary>
        public double GetValue2(string CFIELD, DataRow dr)
        {
            double rVal = 0;
            _YTDEMPL YTDObj = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            if (YTDObj.LoadByKey(dr["EMP_NO"].ToString(), dr["PERIOD"].ToString(), "E"))
                rVal = GetYTDValue(CFIELD, YTDObj);
            else if (YTDObj.LoadByKey(dr["EMP_NO"].ToString(), dr["PERIOD"].ToString(), "B"))
                rVal = GetYTDValue(CFIELD, YTDObj);
            else if (YTDObj.LoadByKey(dr["EMP_NO"].ToString(), dr["PERIOD"].ToString(), "S"))
                rVal = GetYTDValue(CFIELD, YTDObj);
            else if (YTDObj.LoadByKey(dr["EMP_NO"].ToString(), dr["PERIOD"].ToString(), "M"))
                rVal = GetYTDValue(CFIELD, YTDObj);

            return rVal;
        }

        /// <summary>
        /// Returns the value of the named field on the current row of YTD_Obj, without summing. The
        /// match ignores case and surrounding spaces, and an unknown name gives 0. A null CFIELD
        /// throws at ToUpper.
        /// </summary>
        public double GetYTDValue(string CFIELD, _YTDEMPL YTD_Obj)
        {
            double rVal = 0;
            switch (CFIELD.ToUpper().Trim())
            {
                case "CPFOWWAGE":
                    rVal = YTD_Obj.CPFOWWAGE;
                    break;
                case "CPFAWWAGE":
                    rVal = YTD_Obj.CPFAWWAGE;
                    break;
                case "EMPLOYEECPF":
                    rVal = YTD_Obj.EMPLOYEECPF;
                    break;
                case "EMPLOYERCPF":
                    rVal = YTD_Obj.EMPLOYERCPF;
                    break;
                case "OTWAGE":
                    rVal = YTD_Obj.OTWAGE;
                    break;
                case "NPLWAGE":
                    rVal = YTD_Obj.NPLWAGE;
                    break;

                case "NPLDAY":
                    rVal = YTD_Obj.NPLDAY;
                    break;

                case "ABSENTDAY":
                    rVal = YTD_Obj.ABSENTDAY;
                    break;
                case "GROSSWAGE":
                    rVal = YTD_Obj.GROSSWAGE;
                    break;
                case "GRP_BASIC":
                    rVal = YTD_Obj.GRP_BASIC;
                    break;
                case "GRP_ALLOWANCE":
                    rVal = YTD_Obj.GRP_ALLOWANCE;
                    break;
                case "WORKDAY":
                    rVal = YTD_Obj.WORKDAY;
                    break;
                case "GRP_TOTAL":
                    rVal = YTD_Obj.GRP_TOTAL;
                    break;
                case "GRP_C_SHIFT":
                    rVal = YTD_Obj.GRP_C_SHIFT;
                    break;
                case "GRP_1_SHIFT":
                    rVal = YTD_Obj.GRP_1_SHIFT;
                    break;
                case "GRP_2_SHIFT":
                    rVal = YTD_Obj.GRP_2_SHIFT;
                    break;
                case "GRP_3_SHIFT":
                    rVal = YTD_Obj.GRP_3_SHIFT;
                    break;
                case "GRP_4_SHIFT":
                    rVal = YTD_Obj.GRP_4_SHIFT;
                    break;
                case "GRP_5_SHIFT":
                    rVal = YTD_Obj.GRP_5_SHIFT;
                    break;
                case "GRP_6_SHIFT":
                    rVal = YTD_Obj.GRP_6_SHIFT;
                    break;
                case "GRP_AVG_SHIFT":
                    rVal = YTD_Obj.GRP_AVG_SHIFT;
                    break;
                case "GRP_D_RATE":
                    rVal = YTD_Obj.GRP_D_RATE;
                    break;
                case "GRP_H_RATE":
                    rVal = YTD_Obj.GRP_H_RATE;
                    break;


                case "ACTUAL_AW_PAID":
                    rVal = YTD_Obj.ACTUAL_AW_PAID;
                    break;

                case "OWCPFEMPEE":
                    rVal = YTD_Obj.OWCPFEMPEE;
                    break;
                case "OWCPFEMPER":
                    rVal = YTD_Obj.OWCPFEMPER;
                    break;
                case "AWCPFEMPEE":
                    rVal = YTD_Obj.AWCPFEMPEE;
                    break;
                case "AWCPFEMPER":
                    rVal = YTD_Obj.AWCPFEMPER;
                    break;
                case "NSPOT":
                    rVal = YTD_Obj.NSPOT;
                    break;
                case "NSPSHIFT":
                    rVal = YTD_Obj.NSPSHIFT;
                    break;
                case "NSPALLW":
                    rVal = YTD_Obj.NSPALLW;
                    break;
                case "NSPDAILY":
                    rVal = YTD_Obj.NSPDAILY;
                    break;
                case "MSOWAGE":
                    rVal = YTD_Obj.MSOWAGE;
                    break;
                case "MSO":
                    rVal = YTD_Obj.MSO;
                    break;
                case "BONUSP":
                    rVal = YTD_Obj.BONUSP;
                    break;
                case "BONUSPEE":
                    rVal = YTD_Obj.BONUSPEE;
                    break;
                case "BONUSPER":
                    rVal = YTD_Obj.BONUSPER;
                    break;
                case "ADJCPFWAGE":
                    rVal = YTD_Obj.ADJCPFWAGE;
                    break;
                case "CPFMAXBAL":
                    rVal = YTD_Obj.CPFMAXBAL;
                    break;
                case "MSOADDWAGE":
                    rVal = YTD_Obj.MSOADDWAGE;
                    break;
                case "MSOADD":
                    rVal = YTD_Obj.MSOADD;
                    break;
                case "UNIONWAGE":
                    rVal = YTD_Obj.UNIONWAGE;
                    break;

                case "ORI_OWWAGE":
                    rVal = YTD_Obj.ORI_OWWAGE;
                    break;
                case "ORI_AWWAGE":
                    rVal = YTD_Obj.ORI_AWWAGE;
                    break;

            }

            return rVal;
        }

        /// <summary>
        /// Adds up one field over the employee's rows until their period passes PRD2. With
        /// APPLYOWLIMIT set, the rows that share a period are first added together and capped at
        /// that period's OWLIMIT. For example, in 2024 the limit is 6800, so rows of 5000 and 3000
        /// for 202401 and 4000 for 202402 give 6800 + 4000 = 10800.
        /// </summary>
        public double GetOWLIMIT(bool APPLYOWLIMIT, string CFIELD, string PRD1, string PRD2, string PERIOD, string CYCLE, DateTime TERMINATION_DATE, DateTime LAST_PAYMENT_DATE, DataRow dr)
        {
            string OLD_PERIOD;
            double TBALANCE = 0;
            double YTD = 0;

            _YTDEMPL YTDObj = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            YTDObj.LoadByKeyOverPeriod(dr["EMP_NO"].ToString(), PRD1);
            // OLD_PERIOD is taken from the row the load left current, so the first group starts
            // with that period.
            OLD_PERIOD = YTDObj.PERIOD;

            if (YTDObj.RowCount > 0)
                YTDObj.Rewind();

            for (int i = 0; i < YTDObj.RowCount; i++)
            {
                if (YTDObj.EMP_CODE != dr["EMP_NO"].ToString())
                    break;

                if (Convert.ToInt32(YTDObj.PERIOD) > Convert.ToInt32(PRD2))
                    break;

                //Don't think about APPLY OWLIMIT
                if (APPLYOWLIMIT == false)
                {
                    YTD = YTD + GetYTDValue(CFIELD, YTDObj);
                }
                else
                {
                    // Rows with the same period as the one before go into the running group total,
                    // TBALANCE.
                    if (YTDObj.PERIOD.Trim() == OLD_PERIOD.Trim())
                    {
                        TBALANCE = TBALANCE + GetYTDValue(CFIELD, YTDObj);
                    }
                    else
                    {
                        // When the period changes, the finished group is added to YTD, capped at
                        // the limit for its own period (OLD_PERIOD). A new group then starts from
                        // the current row.
                        if (TBALANCE > GetCPFParameter(OLD_PERIOD, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE))
                            YTD = YTD + GetCPFParameter(OLD_PERIOD, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE);
                        else
                            YTD = YTD + TBALANCE;
                        TBALANCE = GetYTDValue(CFIELD, YTDObj);
                        OLD_PERIOD = YTDObj.PERIOD;
                    }
                }
                YTDObj.MoveNext();
            }
            // The last group never meets a change of period inside the loop, so it is capped and
            // added here. Without this step, the final period would be lost.
            if (APPLYOWLIMIT == true)
            {
                if (TBALANCE > GetCPFParameter(OLD_PERIOD, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE))
                    YTD = YTD + GetCPFParameter(OLD_PERIOD, "OWLIMIT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE);
                else
                    YTD = YTD + TBALANCE;
            }
            return YTD;
        }

        /// <summary>
        /// Caps a salary at the OWLIMIT for PERIOD. For example, 7500 in "202501" gives 7400 and
        /// 5000 gives 5000. A salary equal to the limit is returned unchanged.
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
        /// Adds up the remaining monthly amounts of an employee's recurring allowances flagged
        /// IS_FUND 'O'. The count runs from the month after currentPeriod to December. It stops at
        /// the allowance's end date, or at lastPaymentDate when that is a real date.
        /// </summary>
        public double GetOWRecurAlw(string empNo, string currentPeriod, DateTime lastPaymentDate)
        {
            double recurrAllw = 0;
            DataTable dtOWRecurrAlw = new DataTable();
            // AMT and TAMT go through Query.Decrypt under the session's encryption flag, so the
            // SQL stays the same whether amounts are stored plain or encrypted. An allowance is
            // taken if its STARTDATE is NULL or lies within the year of currentPeriod.
            string SQL = " SELECT EMP_ALW.EMP_NO, EMP_ALW.ALLOWANCEID, EMP_ALW.ALLOW_CODE," +
                       Query.Decrypt("EMP_ALW.AMT", EPayrollSession.IsEncrypt) + " AMT," +
                        Query.Decrypt("EMP_ALW.TAMT", EPayrollSession.IsEncrypt) + " TAMT," +
                       @"EMP_ALW.STARTDATE, EMP_ALW.ENDDATE, EMP_ALW.EFFDATE,
                         EMP_ALW.CURR_CODE, EMP_ALW.[DESCRIPTION], ALLOWNCE.IS_FUND " +
                        @"FROM EMP_ALW INNER JOIN ALLOWNCE 
                         ON EMP_ALW.ALLOW_CODE = ALLOWNCE.ALLOW_CODE 
                         AND [YEAR] = @YEAR WHERE EMP_NO = @EMP_NO AND 
                         (STARTDATE IS NULL OR (STARTDATE >= @BEGINDATE AND STARTDATE <= @ENDDATE)) AND ALLOWNCE.IS_FUND = 'O' ";
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            // currentPeriod must be in yyyyMM form: its first four characters give the year, the
            // year bounds and the allowance-table year.
            dicParam.Add(DB.ParamSyntax + "YEAR", currentPeriod.Substring(0, 4));
            dicParam.Add(DB.ParamSyntax + "EMP_NO", empNo);
            dicParam.Add(DB.ParamSyntax + "BEGINDATE", currentPeriod.Substring(0, 4) + "-01-01");
            dicParam.Add(DB.ParamSyntax + "ENDDATE", currentPeriod.Substring(0, 4) + "-12-31");

            try
            {
                DB.FillTable(SQL, false, ref dtOWRecurrAlw, dicParam);
                dtOWRecurrAlw.TableName = "OWRecurrAlw";

                // A non-empty DB.ErrMsg becomes an exception, so a failed query is not read as "no
                // allowances".
                if (!string.IsNullOrEmpty(DB.ErrMsg.Trim()))
                {
                    throw new Exception(DB.ErrMsg.Trim());
                }

                if (dtOWRecurrAlw != null && dtOWRecurrAlw.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtOWRecurrAlw.Rows)
                    {
                        double otherOWFund = Convert.ToDouble(dr["AMT"].ToString());

                        // Negative amounts are skipped completely and add nothing to the total.
                        if (otherOWFund < 0)
                        {
                            continue;
                        }

                        // A NULL start or end date is filled in with 1 January or 31 December of
                        // the processing year, so that row covers the whole year.
                        DateTime startDate = dr["STARTDATE"] == DBNull.Value
                            ? Convert.ToDateTime(currentPeriod.Substring(0, 4) + "-01-01")
                            : Convert.ToDateTime(dr["STARTDATE"].ToString());

                        DateTime endDate = dr["ENDDATE"] == DBNull.Value
                            ? Convert.ToDateTime(currentPeriod.Substring(0, 4) + "-12-31")
                            : Convert.ToDateTime(dr["ENDDATE"].ToString());

                        DateTime dtProcessing = Convert.ToDateTime(currentPeriod.Substring(0, 4) + "-"
                            + currentPeriod.Substring(4, 2) + "-01");

                        // The count starts in the month after currentPeriod, because the current
                        // month is not part of the remaining amount.
                        dtProcessing = dtProcessing.AddMonths(1);

                        DateTime maxDate = Convert.ToDateTime(currentPeriod.Substring(0, 4) + "-12-31");
                        bool processDone = false;

                        while (dtProcessing <= maxDate && !processDone)
                        {
                            // Only month numbers are compared, not years. For example, with
                            // currentPeriod "202403", AMT 100, no dates set and no last payment,
                            // April to December add up to 900.
                            if (dtProcessing.Month >= startDate.Month && dtProcessing.Month <= endDate.Month)
                            {
                                // When lastPaymentDate is a real date, months after its month are
                                // not added. With lastPaymentDate 15 June 2024 in the example
                                // above, April, May and June are added, giving 300.
                                if (lastPaymentDate == Convert.ToDateTime("1900-01-01")
                                    || dtProcessing.Month <= lastPaymentDate.Month)
                                {
                                    recurrAllw += otherOWFund;
                                }
                            }

                            dtProcessing = dtProcessing.AddMonths(1);
                            // The loop stops once the next month passes the end date or a real
                            // last payment date. For example, 1 July is after 15 June, so July is
                            // never counted.
                            if (dtProcessing > endDate || (lastPaymentDate != Convert.ToDateTime("1900-01-01")
                                && dtProcessing > lastPaymentDate))
                                processDone = true;
                        }
                    }
                }

                return recurrAllw;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                dicParam = null;
            }

        }
    }
}
