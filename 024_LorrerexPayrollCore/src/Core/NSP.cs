using System;
using System.Data;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.eSolution.ePayroll.Reports;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// National Service (NS) leave of one employee in one pay run. The run hands it the
    /// employee's pay settings; ProcessNSP_2022Sep books the approved NS leave days (leave code
    /// PAYPARA1.CP38_CODE of the pay profile, or "NSP" when that is blank) that fall in the month
    /// of the pay period into that period, which is how the NS make-up pay claim (the NSP report)
    /// finds them. Written from its callers (PAYROLL_MAIN, MAL_MAIN, INDO_MAIN) and the leave
    /// tagging of PAYROLL_MAIN.ProcessLeaveByPayPeriod.
    /// </summary>
    public class NSP
    {
        private DataRow _EMPLOYEEROW;
        private int _NO;
        private string _CTYPE;

        public IDbConnection CONNECTIONS { get; set; }
        public IDbTransaction TRANSACTIONS { get; set; }
        public GlobalParam gParam { get; set; }

        public string COUNTRY { get; set; }
        public string EMP_NO { get; set; }
        public string PROFIELCODE { get; set; }
        public string PAYTYPE { get; set; }
        public string PAY_GROUP { get; set; }
        public double NEWSALARY { get; set; }
        public string LOGIN_PERIOD { get; set; }
        public string PERIOD { get; set; }
        public string DAYWORKPERWEEK { get; set; }
        public double DAILY_RATE { get; set; }
        public double HOULY_RATE { get; set; }
        public DateTime HIRED_DATE { get; set; }
        public bool TRIAL_RUN { get; set; }
        public string DEPARTMENT { get; set; }
        public string COSTCENTER { get; set; }
        public string CATEGORY { get; set; }
        public string COMPANY { get; set; }
        public string FCURR_CODE { get; set; }
        public string F_CURR_CODE { get; set; }
        public string TRANS_CURR_CODE { get; set; }
        public string LOCAL_CURR_CODE { get; set; }
        public string CPFREFERENCE { get; set; }
        public string _EMPLOYER_CPF_REF { get; set; }
        public string BATCH_GROUP { get; set; }
        public double LASTMTHSALARY { get; set; }
        public double NEXRATE { get; set; }
        public double NEXRATE_LOCAL { get; set; }
        public string IS_MULTI_CURRENCY { get; set; }
        public string IsCurrencyPO { get; set; }
        public bool RELOADBASIC { get; set; }

        /// <summary>
        /// NS days booked into the period by the last ProcessNSP_2022Sep.
        /// </summary>
        public double NSPDAYS { get; private set; }

        public NSP(DataRow dr, int NO, string CTYPE, IDbConnection connection, IDbTransaction transaction)
        {
            _EMPLOYEEROW = dr;
            _NO = NO;
            _CTYPE = CTYPE;
            CONNECTIONS = connection;
            TRANSACTIONS = transaction;
            if (dr != null && dr.Table.Columns.Contains("EMP_NO"))
                EMP_NO = dr["EMP_NO"].ToString().Trim();
        }

        /// <summary>
        /// The NS leave code of the pay profile: PAYPARA1.CP38_CODE, or "NSP" when it is blank.
        /// </summary>
        public string NSPLeaveCode()
        {
            string code = "";
            _PAYPARA1 payPara = new _PAYPARA1(CONNECTIONS, TRANSACTIONS);
            string profile = (PROFIELCODE == null || PROFIELCODE.Trim() == "") ? "DEFAULT" : PROFIELCODE.Trim();
            if (payPara.LoadByKey(profile))
                code = payPara.CP38_CODE == null ? "" : payPara.CP38_CODE.Trim();
            payPara = null;
            return code == "" ? "NSP" : code;
        }

        /// <summary>
        /// Books the approved NS leave days of the pay period's month (PERIOD as yyyyMM) into the
        /// period: each such LEAV_TRX row gets PERIOD and C_L_TYPE "C" (paid in the current pay).
        /// </summary>
        public void ProcessNSP_2022Sep()
        {
            NSPDAYS = 0;
            string period = (PERIOD == null || PERIOD.Trim() == "") ? LOGIN_PERIOD : PERIOD;
            if (EMP_NO == null || EMP_NO.Trim() == "" || period == null || period.Trim().Length < 6)
                return;
            DateTime startDate = new DateTime(Convert.ToInt32(period.Substring(0, 4)), Convert.ToInt32(period.Substring(4, 2)), 1);
            DateTime endDate = startDate.AddMonths(1).AddDays(-1);
            string nspCode = NSPLeaveCode();

            _LEAV_TRX leave = new _LEAV_TRX(CONNECTIONS, TRANSACTIONS);
            if (leave.LoadByKeyLessEqualForOtherLeaveCode(EMP_NO.Trim(), nspCode, endDate, startDate))
            {
                leave.Rewind();
                int rows = leave.RowCount;
                for (int i = 0; i < rows; i++)
                {
                    if (leave.APPROVED.Trim().ToUpper() == "Y")
                    {
                        NSPDAYS += leave.DAY + leave.HOUR;
                        leave.AUTOID = leave.AUTOID;
                        leave.C_L_TYPE = "C";
                        leave.PERIOD = period;
                        leave.Save(4);
                    }
                    leave.MoveNext();
                }
            }
            leave = null;
        }
    }
}
