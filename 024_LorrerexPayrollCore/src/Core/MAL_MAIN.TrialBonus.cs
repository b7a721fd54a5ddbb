/*
 * Turns an employee's trial-run bonus transactions into live ones for the current PERIOD and
 * CYCLE, and also offers an allowance proration lookup and a bank transaction delete.
 * ConvertTrialBonus first deletes the employee's year-to-date rows for that period and cycle. It
 * then walks the transaction rows loaded with flag 'T', and for each one whose pay code starts
 * with "BONU" it updates the matching 'F' row or adds a new one. Every data object here is built
 * from the class's shared CONNECTIONS and TRANSACTIONS.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.DbUtil;

namespace Lorrerex.PayrollCore.Core
{
    public partial class MAL_MAIN
    {
        public int RowCount;
        /// <summary>
        /// Returns true only when every step finishes without throwing; any exception is caught and
        /// gives false, and this method does not undo deletes or saves that ran before the
        /// exception.
        /// </summary>
        public bool ConvertTrialBonus(string aEmpCode)
        {
            bool result = false;
            try
            {
                var YTDObject = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
                if(YTDObject.LoadByKey(aEmpCode,PERIOD,CYCLE))
                {
                    YTDObject.Rewind();
                    var ii = 0;
                    // Each pass deletes and saves the current row, and the loop keeps going while
                    // the loaded set still reports rows.
                    while(YTDObject.RowCount>0)
                    {
                        YTDObject.ID = YTDObject.ID;
                        YTDObject.DeleteCurrentRow();
                        YTDObject.Save();
                        YTDObject.MoveNext();
                        ii++;
                    }
                }
                YTDObject = null;

                var TrialDTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                var LiveDTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                if (TrialDTRXAW.LoadByKey(PERIOD,CYCLE,aEmpCode,'T'))
                {
                    TrialDTRXAW.Rewind();
                    for (var ii = 0; ii < TrialDTRXAW.RowCount; ii++)
                    {
                        // The length check keeps Substring(0, 4) from throwing on short codes:
                        // "BON" is skipped and "BONUS1" matches. The comparison is case-sensitive,
                        // so "bonus1" is skipped.
                        if (TrialDTRXAW.PAYCODE.Length >= 4 && TrialDTRXAW.PAYCODE.Substring(0, 4) == "BONU")
                        {
                            // LiveDTRXAW is reused for every bonus row, so rows loaded for an
                            // earlier pay code are cleared before this pay code is looked up.
                            if (LiveDTRXAW != null && LiveDTRXAW.RowCount > 0)
                                LiveDTRXAW.ClearDataSet();

                            // If a live ('F') row already exists for the same period, cycle,
                            // employee and pay code, it is overwritten with the trial row's
                            // values. Otherwise a new row is added and marked "F".
                            if (LiveDTRXAW.LoadByKey(PERIOD,CYCLE,aEmpCode,TrialDTRXAW.PAYCODE,'F'))
                            {
                                LiveDTRXAW.ID = LiveDTRXAW.ID;
                                LiveDTRXAW.PERIOD = TrialDTRXAW.PERIOD;
                                LiveDTRXAW.CYCLE = TrialDTRXAW.CYCLE;
                                LiveDTRXAW.EMPCODE = TrialDTRXAW.EMPCODE;
                                LiveDTRXAW.PAYCODE = TrialDTRXAW.PAYCODE;
                                LiveDTRXAW.AMT_EE = TrialDTRXAW.AMT_EE;
                                LiveDTRXAW.RATE = TrialDTRXAW.RATE;
                                LiveDTRXAW.DESCR = TrialDTRXAW.DESCR;
                                LiveDTRXAW.NO = TrialDTRXAW.NO;
                                LiveDTRXAW.FREQUENCY = TrialDTRXAW.FREQUENCY;
                                LiveDTRXAW.BATCH_GROUP = TrialDTRXAW.BATCH_GROUP;
                                LiveDTRXAW.TRIAL_RUN = LiveDTRXAW.TRIAL_RUN;
                                LiveDTRXAW.Save(1);
                            }
                            else
                            {
                                LiveDTRXAW.AddNew();
                                LiveDTRXAW.PERIOD = TrialDTRXAW.PERIOD;
                                LiveDTRXAW.CYCLE = TrialDTRXAW.CYCLE;
                                LiveDTRXAW.EMPCODE = TrialDTRXAW.EMPCODE;
                                LiveDTRXAW.PAYCODE = TrialDTRXAW.PAYCODE;
                                LiveDTRXAW.AMT_EE = TrialDTRXAW.AMT_EE;
                                LiveDTRXAW.RATE = TrialDTRXAW.RATE;
                                LiveDTRXAW.DESCR = TrialDTRXAW.DESCR;
                                LiveDTRXAW.NO = TrialDTRXAW.NO;
                                LiveDTRXAW.FREQUENCY = TrialDTRXAW.FREQUENCY;
                                LiveDTRXAW.BATCH_GROUP = TrialDTRXAW.BATCH_GROUP;
                                LiveDTRXAW.TRIAL_RUN = "F";
                                LiveDTRXAW.Save(1);
                            }
                        }
                        // This advance runs for every row, bonus or not, so the cursor stays in
                        // step with the loop's count of RowCount rows.
                        TrialDTRXAW.MoveNext();
                    }
                }

                TrialDTRXAW = null;
                LiveDTRXAW = null;
                
                result = true;
            }
            catch (Exception ex)
            {
                var error = ex.Message.ToString();
            }
            return result;
        }

        /// <summary>
        /// Gives true only when an allowance is found for this code and year and IS_PRORATE, once
        /// trimmed and upper-cased, equals "T", so " t " also counts. A missing record gives false.
        /// </summary>
        public bool IsProrated(string aAllow_Code, string aYear)
        {
            bool function_return_value = false;
            var AllowanceObj = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);

            if (AllowanceObj.LoadByKey(aAllow_Code, aYear))
            {
                if (AllowanceObj.IS_PRORATE.Trim().ToUpper() == "T")
                    function_return_value = true;
                else
                    function_return_value = false;
            }

            AllowanceObj = null;

            return function_return_value;
        }
        /// <summary>
        /// Deletes every BANKTRX row that matches the period, cycle and employee. The three values
        /// go in as named parameters, using the prefix that GetParamSyntax supplies, so none of
        /// them is pasted into the SQL text. The result is whatever ExecuteNonQuery reports.
        /// </summary>
        public bool ClearAllBankTrx(string aEmpCode, string aPeriod, string aCycle)
        {
            bool functionReturnValue = false;
            DbConnect oDbConnect = new DbConnect();
            oDbConnect.dbConn = this.CONNECTIONS;
            oDbConnect.dbTrans = this.TRANSACTIONS;
            Dictionary<string, object> oParam = new Dictionary<string, object>();
            oParam.Add("EMPCODE", aEmpCode);
            oParam.Add("PERIOD", aPeriod);
            oParam.Add("CYCLE", aCycle);
            functionReturnValue = oDbConnect.ExecuteNonQuery("DELETE FROM BANKTRX WHERE PERIOD = " + oDbConnect.GetParamSyntax() + "PERIOD " +
                                                             "  AND CYCLE = " + oDbConnect.GetParamSyntax() + "CYCLE " +
                                                             "  AND EMPCODE = " + oDbConnect.GetParamSyntax() + "EMPCODE", true, oParam);
            oDbConnect = null;
            return functionReturnValue;
        }

        public DataSet GetPaySummary(string aEmpCode, string aPeriod, string aCycle)
        { 
            return new DataSet();
        }
    }
}
