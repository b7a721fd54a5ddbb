/*
 * Reclassifies an employee's pending leave transactions for the current pay period, runs the
 * overtime-ceiling computation, and renames placeholder allowance lines in payroll history.
 * ProcessLeaveByPayPeriod first derives a progression date from the employee's pay-effective
 * records and the period bounds. It can then release leave already tied to the period and delete
 * its history lines, and finally tags each pending leave row with a C, N, L or X type. All
 * database work uses the instance's CONNECTIONS and TRANSACTIONS, so it runs inside the caller's
 * connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Web;
using System.Security.Cryptography;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_MAIN
    {
        /// <summary>
        /// Process leave transactions by pay period
        /// </summary> 
        public void ProcessLeaveByPayPeriod()
        {
            DateTime PERIODSTART = DEFAULT_DATE;
            DateTime PERIODEND = DEFAULT_DATE;
            DateTime progressionDate = PAYMENTDATE;

            _EMP_PROS EMP_PRO = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);            

            // With records, the progression date starts as the current row's value and is replaced
            // by that of the first row with a positive increment. Without records it stays
            // PAYMENTDATE, raised to DEFAULT_DATE if earlier.
            if (EMP_PRO.LoadNearestFilterPayEffectiveWithNoResignedCode(EMPCODE, Com.PERIODENDDATE))
            {
                progressionDate = EMP_PRO.PROGRESSION_DATE;
                EMP_PRO.Rewind();

                for (int i = 0; i < EMP_PRO.RowCount; i++)
                {

                    if (EMP_PRO.INCREMENT_AMT > 0.00)
                    {
                        progressionDate = EMP_PRO.PROGRESSION_DATE;
                        break;
                    }

                    EMP_PRO.MoveNext();
                }
            }
            else
            {
                if (progressionDate < DEFAULT_DATE)
                    progressionDate = DEFAULT_DATE;
            }

            EMP_PRO = null;

            _PGRP_TRX PGRP_TRX = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);
            // A LEAVE-specific period row overrides the company period bounds. These bounds only
            // govern the release step and the load cutoff below, because the classification loop
            // resets them to the company dates.
            if (PGRP_TRX.LoadByKey("LEAVE", PERIOD))
            {
                PERIODSTART = PGRP_TRX.START_DATE;
                PERIODEND = PGRP_TRX.END_DATE;
            }
            else
            {
                PERIODSTART = Com.PERIODSTARTDATE;
                PERIODEND = Com.PERIODENDDATE;
            }
            PGRP_TRX = null;


            Lorrerex.PayrollCore.DataAccess._LEAV_TRX LEAV_TRX = new Lorrerex.PayrollCore.DataAccess._LEAV_TRX(CONNECTIONS, TRANSACTIONS);

            // The load runs only when reloading basic data without recalculation, because &&
            // short-circuits. Rows dated on or before PERIODEND lose their pay period and cycle,
            // and the period's leave lines in P_HTRX are deleted, so the released rows come back
            // in the pending load that follows.
            if (_RELOADBASIC && !_RECALC && LEAV_TRX.LoadByKeyNPLProcessed(this.EMPCODE, PERIOD))
            {
                LEAV_TRX.Rewind();
                for (int i = 0; i < LEAV_TRX.RowCount; i++)
                {
                    if (LEAV_TRX.DATE <= PERIODEND)
                    {
                        LEAV_TRX.AUTOID = LEAV_TRX.AUTOID;
                        LEAV_TRX.PAY_PERIOD = "";
                        LEAV_TRX.PAY_CYCLE = "";
                        LEAV_TRX.Save(1);
                    }
                    LEAV_TRX.MoveNext();
                }

                DataAccess._P_HTRX P_HTRXobj = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                P_HTRXobj.DeleteLeavesDirect1(EMPCODE, CYCLE, PERIOD, BATCH_GROUP);
            }

            // Empties the dataset so the next load does not mix with the released rows.
            if (LEAV_TRX.RowCount > 0)
                LEAV_TRX.ClearDataSet();

            if (LEAV_TRX.LoadByKeyNPLNotProcessWithWithoutType(EMPCODE, "", PERIODEND))
            {
                PERIODSTART = Com.PERIODSTARTDATE;
                PERIODEND = Com.PERIODENDDATE;
                for (int i = 0; i < LEAV_TRX.RowCount; i++)
                {
                    // Rows on or after the period start get C if on or after progressionDate, else
                    // N. Earlier rows get L if within the last period, else X. For example, with
                    // start 1 Mar, progression 15 Mar and last period from 1 Feb: 20 Mar gives C,
                    // 10 Mar N, 20 Feb L and 20 Jan X.
                    if (LEAV_TRX.DATE >= PERIODSTART)
                    {
                        if (LEAV_TRX.DATE >= progressionDate)
                            LEAV_TRX.C_L_TYPE = "C";
                        else
                            LEAV_TRX.C_L_TYPE = "N";
                    }
                    else
                    {
                        Dictionary<string,DateTime> dates = new Dictionary<string,DateTime>();
                        // LASTPERIOD's bounds are fetched for each earlier-dated row. A missing
                        // PERIODSTART key or an unparsable value is rethrown with the original
                        // message appended.
                        dates = Com.GetDatePeriods(EMPCODE, LASTPERIOD);

                        DateTime PP_START;
                        try
                        {
                            PP_START = Convert.ToDateTime(dates["PERIODSTART"].ToString());
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Com.PERIODSTART variable data error. Payrollmain.cs(ln:13689). " + ex.Message);
                        }
                        
                        if (LEAV_TRX.DATE < PP_START)
                            LEAV_TRX.C_L_TYPE = "X";
                        else
                            LEAV_TRX.C_L_TYPE = "L";
                    }
                    

                    LEAV_TRX.AUTOID = LEAV_TRX.AUTOID;
                    // Persists the new type on the current row before advancing.
                    LEAV_TRX.Save(3);
                    LEAV_TRX.MoveNext();
                }
            }
        }

        protected void ComputeOTMaxEmployee()
        {

            // Execute all OT special 
            _P_DTRXOT P_DTRXOTobj = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);

            // The OT hours ceiling is converted to decimal and passed with the employee's
            // organisational fields. A return code of -1 or -2 aborts with an exception, and any
            // other value is accepted.
            string rv = P_DTRXOTobj.ExecuteOTMax(_EMPCODE, _PERIOD,
                _CYCLE, Convert.ToDecimal(_OT_HRS_CEILING),
                _DEPARTMENT, _COSTCENTER, _CATEGORY, _COMPANY,
                _EMPLOYER_CPF_REF, _BATCH_GROUP);

            if (rv == "-1")
                throw new Exception("Invalid other ot frequency in another cycle! Reprocess other cycle first");
            else if (rv == "-2")
                throw new Exception("Undefined error.");
        }

        private void IsProcessCheckForIrasAndAllowanceAdded()
        {
            DbConnect dbcon = new DbConnect();
            dbcon.dbConn = CONNECTIONS;
            dbcon.dbTrans = TRANSACTIONS;
            dbcon.DbSource = 1;
                        
            string strSQL=string.Empty;

            /************* set allw_arrears payables and deductables ********/
            
            Dictionary<string, object> myparam = new Dictionary<string, object>();
            myparam.Add("EMPCODE", EMPCODE);
            // YEAR is the first four characters of PERIOD, so a PERIOD shorter than four
            // characters makes Substring throw.
            myparam.Add("YEAR", PERIOD.Substring(0, 4));
            myparam.Add("PERIOD", PERIOD);
            myparam.Add("CYCLE", CYCLE);

            // Replaces the 'insert-allow-temp' placeholder description on this employee's history
            // lines for the period and cycle with the trimmed allowance description for the same
            // year. Paycodes are matched to allowance codes after trimming trailing spaces.
            strSQL = "UPDATE P SET P.DESCR = RTRIM(A.[DESC]) \r\n" +
                    " FROM P_HTRX P \r\n" +
                    " INNER JOIN ALLOWNCE A \r\n" +
                    " ON RTRIM(P.PAYCODE) = RTRIM(A.ALLOW_CODE) \r\n" +
                    " AND A.[YEAR] = @YEAR \r\n" +
                    " AND P.DESCR = 'insert-allow-temp' \r\n" +
                    " AND P.PERIOD = @PERIOD AND P.CYCLE=@CYCLE AND P.EMPCODE=@EMPCODE";

            dbcon.ExecuteNonQuery(strSQL,TRANSACTIONS,myparam);
        }        

    }
}
