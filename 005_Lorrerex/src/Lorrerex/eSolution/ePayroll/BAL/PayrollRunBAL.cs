using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// The payroll run as the process page drives it: the run settings from the session values (PayrollRunUtility),
    /// and the engine (PAYROLL_MAIN) on one employee's row (PayrollRunner.Detail).
    /// </summary>
    public class PayrollRunBAL : BaseBAL, IPayrollRunBAL
    {
        public PayrollRunBAL() { }

        public PayrollRunBAL(DbConnect dbconnect)
            : base(dbconnect) { }

        /// <summary>
        /// Period: the login token's, else the session's, else this month (yyyyMM). Cycle: the session's, when set.
        /// XQuery: the session's, with the company's filter for a company other than ALL; UQuery only when the token's
        /// IsQuery is "Y", else a space.
        /// </summary>
        public void GetQueryDetails(PayrollRunUtility PayrollUtilObj, AccessToken AccessToken)
        {
            if (PayrollUtilObj.LoginTokenPeriod != null && PayrollUtilObj.LoginTokenPeriod.Trim() != "") PayrollUtilObj.Period = PayrollUtilObj.LoginTokenPeriod.Trim();
            else if (PayrollUtilObj.SessionPeriod != null) PayrollUtilObj.Period = PayrollUtilObj.SessionPeriod.Trim();
            else PayrollUtilObj.Period = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');

            if (PayrollUtilObj.SessionCycle != null) PayrollUtilObj.Cycle = PayrollUtilObj.SessionCycle.ToUpper().Trim();

            PayrollUtilObj.XQuery = PayrollUtilObj.SessionXQuery != null ? PayrollUtilObj.SessionXQuery : " ";
            if (PayrollUtilObj.EPayrollTokenCompanyCode != null && PayrollUtilObj.EPayrollTokenCompanyCode.Trim() != "" && PayrollUtilObj.EPayrollTokenCompanyCode.Trim().ToUpper() != "ALL")
                PayrollUtilObj.XQuery = PayrollUtilObj.XQuery + " AND EMPLOYEE.COMPANYCODE='" + PayrollUtilObj.EPayrollTokenCompanyCode.Replace("'", "''") + "' ";

            if (PayrollUtilObj.EPayrollTokenIsQuery != "Y") PayrollUtilObj.UQuery = " ";
        }

        /// <summary>
        /// GetQueryDetails, then the cycle (the login token's unless the default cycle is S or B, else the session's,
        /// else the default), the country (SINGAPORE when none), the company and its name, and the batch group's
        /// query of the period and cycle (BQuery, a space when there is none). False when the database fails.
        /// </summary>
        public bool InitializeData(PayrollRunUtility PayrollUtilObj, AccessToken AccessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessToken);
            bool blnResult = false;
            try
            {
                OpenDB(dbtoken);
                GetQueryDetails(PayrollUtilObj, AccessToken);

                if (PayrollUtilObj.LoginTokenCycle != null && PayrollUtilObj.DefCycle != "S" && PayrollUtilObj.DefCycle != "B")
                    PayrollUtilObj.Cycle = PayrollUtilObj.LoginTokenCycle.Trim().ToUpper();
                else if (PayrollUtilObj.SessionCycle != null) PayrollUtilObj.Cycle = PayrollUtilObj.SessionCycle.ToUpper().Trim();
                else PayrollUtilObj.Cycle = PayrollUtilObj.DefCycle;

                if (PayrollUtilObj.EPayrollTokenCountry != null && PayrollUtilObj.EPayrollTokenCountry.Trim() != "") PayrollUtilObj.Country = PayrollUtilObj.EPayrollTokenCountry.Trim();
                else PayrollUtilObj.Country = "SINGAPORE";

                PayrollUtilObj.CompanyCode = "";
                PayrollUtilObj.CompanyName = "";
                if (PayrollUtilObj.EPayrollTokenCompanyCode != null && PayrollUtilObj.EPayrollTokenCompanyCode.Trim() != "")
                {
                    PayrollUtilObj.CompanyCode = PayrollUtilObj.EPayrollTokenCompanyCode.Trim();
                    _COMPANIES oCompany = new _COMPANIES(zo.dbConn, zo.dbTrans);
                    if (oCompany.LoadByKey(PayrollUtilObj.EPayrollTokenCompanyCode)) PayrollUtilObj.CompanyName = oCompany.CompanyName.Trim();
                }

                PayrollUtilObj.BQuery = " ";
                _BATCH oBatch = new _BATCH(zo.dbConn, zo.dbTrans);
                if (oBatch.LoadByKey(PayrollUtilObj.BatchGroup, PayrollUtilObj.Period, PayrollUtilObj.Cycle)) PayrollUtilObj.BQuery = oBatch.QUERY_DATA;
                blnResult = true;
            }
            catch (Exception err)
            {
                Log("PayrollRunBAL.InitializeData", err);
            }
            finally
            {
                CloseDB();
                zo = null;
            }
            return blnResult;
        }

        /// <summary>
        /// Runs the engine on the employee's row (Detail: EMP_NO, GENERATEDB4, ...) with the runner's settings, on the
        /// engine's own connection to the token's database, and puts the engine's results back on the runner: the
        /// processed count (one less on a failure), the status, the results, the messages and the timings. False, with
        /// ErrorCount raised, when the employee could not be processed.
        /// </summary>
        public bool Process(PayrollRunner PayrollRunObj, AccessToken AccessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessToken);
            if (PayrollRunObj.ErrMsg == null) PayrollRunObj.ErrMsg = new List<string>();
            if (PayrollRunObj.Detail == null)
            {
                PayrollRunObj.ErrMsg.Add("No employee to process.");
                PayrollRunObj.ErrorCount++;
                return false;
            }

            PAYROLL_MAIN pMain = new PAYROLL_MAIN(PayrollRunObj.Period, PayrollRunObj.Cycle, dbtoken.Database, dbtoken.User, dbtoken.Id, dbtoken.Server);
            bool blnResult = false;
            try
            {
                pMain.ISENCRYPT = AccessToken.IsEncrypt;
                pMain.COUNTRY = PayrollRunObj.Country;
                pMain.CTYPE = PayrollRunObj.CType == null ? "" : PayrollRunObj.CType;
                pMain.RECALC = PayrollRunObj.Recalc;
                pMain.TRIAL_RUN = PayrollRunObj.Trial_Run;
                pMain.BATCH_GROUP = PayrollRunObj.Batch_Group == null ? "" : PayrollRunObj.Batch_Group;
                pMain.PROCESSTYPE = PayrollRunObj.Processtype;
                pMain.RELOADBASIC = PayrollRunObj.Reloadbasic;
                pMain.SCRIPT_RUN = PayrollRunObj.Script_Run;
                pMain.PAYTRXGENERATEDB4 = PayrollRunObj.Paytrxgeneratedb4;
                pMain.ProcessedEmployees = PayrollRunObj.ProcessedEmployees;

                blnResult = pMain.Process(PayrollRunObj.Detail);
                if (!blnResult)
                {
                    if (pMain.ProcessedEmployees > 0)
                        pMain.ProcessedEmployees = pMain.ProcessedEmployees - 1;
                    PayrollRunObj.ErrorCount++;
                }

                PayrollRunObj.ProcessedEmployees = pMain.ProcessedEmployees;
                PayrollRunObj.EmpStatus = pMain.sEmpStatus;
                PayrollRunObj.Employeeresults = pMain.EMPLOYEERESULTS;
                if (pMain.ErrMsg != null) PayrollRunObj.ErrMsg.AddRange(pMain.ErrMsg);
                PayrollRunObj.TotalExecutionTime = pMain.TOTALEXECUTIONTIME;
                PayrollRunObj.TotalInitialization = pMain.TOTALINITIALIZATION;
                PayrollRunObj.Totalbasic = pMain.TOTALBASIC;
                PayrollRunObj.Totalcpf = pMain.TOTALCPF;
                PayrollRunObj.Totalgrp = pMain.TOTALGRP;
                PayrollRunObj.Totalallow = pMain.TOTALALLOW;
                PayrollRunObj.Totalleave = pMain.TOTALLEAVE;
                PayrollRunObj.Totalshift = pMain.TOTALSHIFT;
                PayrollRunObj.Totalrestday = pMain.TOTALRESTDAY;
                PayrollRunObj.Totalpro_ot = pMain.TOTALPRO_OT;
                PayrollRunObj.Totalcal_ot = pMain.TOTALCAL_OT;
                PayrollRunObj.B4Paytrx = pMain.B4PAYTRX;
                PayrollRunObj.Calcnplotgrp = pMain.CALCNPLOTGRP;
                PayrollRunObj.Test = pMain.TEST;
                PayrollRunObj.CleanUp = pMain.CLEANUP;
            }
            finally
            {
                if (pMain.CONNECTIONS != null) pMain.CONNECTIONS.Close();
            }
            return blnResult;
        }
    }
}
