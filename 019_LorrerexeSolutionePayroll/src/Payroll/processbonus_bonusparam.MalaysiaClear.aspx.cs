using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class processbonus_bonusparam : EPayrollBasePage
    {
        protected void MalaysiaClearFunction()
        {
            Boolean CPF20Exempt = chkBonusCPFMax.Checked;

            // Reads the textbox value straight from the posted form. The posted field name is the
            // ClientID with '_' swapped for '$'.
            txtBonusCode.Text = Request.Form[txtBonusCode.ClientID.Replace('_', '$')];

            // An empty bonus code skips all clearing and only shows the abort message in red.
            if (!(string.IsNullOrEmpty(txtBonusCode.Text)))
            {
                DbConnect myConn = new DbConnect();
                DataTable tblMain = new DataTable();
                DataTable tblTrx = new DataTable();

                Dictionary<string, object> Parameters12Dict = new Dictionary<string, object>();
                Dictionary<string, object> ParametersDict = new Dictionary<string, object>();

                // Parameters12Dict gets its CYCLE entry later, from whichever cycle branch runs
                // below.
                Parameters12Dict.Add(("PERIOD"), PERIOD);
                Parameters12Dict.Add(("BATCH_GROUP"), BATCH_GROUP);

                ParametersDict.Add(("CYCLE"), CYCLE);
                ParametersDict.Add(("PERIOD"), PERIOD);
                ParametersDict.Add(("BATCH_GROUP"), BATCH_GROUP);

                Run_Obj = new PayrollRunAdapter();
                Run_Obj.OpenDB();

                dtEmpStatus = new DataTable();
                dtEmpStatus.Columns.Add("STATUS", Type.GetType("System.String"));

                // A failed employee lookup only shows a prompt. Clearing still goes on after it.
                if (!Run_Obj.GetEmployeeTable(XQUERY, UQUERY, sSQLFilterPastYear, ref tblMain, ParametersDict))
                {
                    MsgBox.ErrPrompt(Page, "EMPLOYEE TABLE EMPTY!");
                }

                // This is set early as the default. It is replaced when locked employees are
                // found, and set again near the end after the popup has used it.
                lblProcessStatus.Text = "Cleared successfully!";

                string strQuery = string.Empty;
                DataTable dtCompanyCodeLock = new DataTable();
                // Single quotes are doubled because these values are put inside quoted SQL
                // literals below.
                string sPeriodSql = (PERIOD ?? string.Empty).Replace("'", "''");
                string sCycleSql = (CYCLE ?? string.Empty).Replace("'", "''");

                // Company lock rows are read only when all companies are selected. A single
                // company goes to the else branch and is checked only for locked employees.
                if (EPayrollSession.sCompanyCode == "ALL")
                {
                    // ORDER BY LOCK DESC puts locked companies first. The "@n" numbering in the
                    // loop therefore runs 1, 2, 3 without gaps across the locked ones.
                    strQuery = "SELECT COMPANY_CODE,LOCK FROM COMPANIES_COUNTRIES_LOCK \r\n" +
                                " WHERE COMPANY_CODE IN (SELECT DISTINCT (COMPANY_CODE) COMPANY_CODE FROM EMPLOYEE \r\n" +
                                " WHERE EMP_NO IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + ")) \r\n" +
                                " AND LOCKPERIOD = '" + sPeriodSql + "' \r\n" +
                                " AND COUNTRY = '" + (EPayrollSession.Country ?? string.Empty).Replace("'", "''") + "' ORDER BY LOCK DESC,COMPANY_CODE";
                    // The lock list must load before anything is cleared. On failure the run stops
                    // here with the adapter's error message.
                    if (!Run_Obj.DB.FillTable(strQuery, true, ref dtCompanyCodeLock))
                    {
                        Run_Obj.Rollback();
                        throw new Exception(Run_Obj.ErrMsg);
                    }
                }

                string companycode = string.Empty; string sEmpCode = string.Empty; DataTable dtADDtlLockEmpG = new DataTable(); DataTable dt = new DataTable();
                string sLockedComp = string.Empty, sSQLFilterEmpCode = string.Empty;

                if (dtCompanyCodeLock != null && dtCompanyCodeLock.Rows.Count > 0)
                {
                    // This header row is removed again further down if no company turns out to be
                    // locked.
                    dr = dtEmpStatus.NewRow();
                    dr["STATUS"] = "Clear successful.But some of Company(s) is locked.";
                    dtEmpStatus.Rows.Add(dr);

                    for (int cnt = 0; cnt < dtCompanyCodeLock.Rows.Count; cnt++)
                    {
                        companycode = dtCompanyCodeLock.Rows[cnt]["COMPANY_CODE"].ToString().Trim();
                        // LOCK must convert to a boolean. A DBNull value here would make
                        // Convert.ToBoolean throw.
                        if (Convert.ToBoolean(dtCompanyCodeLock.Rows[cnt]["LOCK"]))
                        {
                            dr = dtEmpStatus.NewRow();
                            dr["STATUS"] = "@" + (cnt + 1).ToString() + " : Company Code [" + companycode + "] : Skipped (LOCKED)\r\n";
                            dtEmpStatus.Rows.Add(dr);

                            // Builds a quote-separated list with a trailing "','", for example
                            // A','B','. The trailing three characters are trimmed off before use.
                            sLockedComp = sLockedComp + companycode.Replace("'", "''") + "','";
                        }
                        else
                        {
                            //new changes to skip payments that have been run
                            strQuery = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + sPeriodSql + "' AND CYCLE ='" + sCycleSql + "' and IS_LOCK = 1 \r\n" +
                                " AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + "\r\n" +
                                " AND COMPANY_CODE = '" + (companycode ?? string.Empty).Replace("'", "''") + "')";
                            if (!Run_Obj.GetLockedEmployee(ref dt, strQuery, true))
                            {
                                Run_Obj.Rollback();
                                throw new Exception(Run_Obj.ErrMsg);
                            }

                            // Gives the accumulator an EMP_CODE column before the first Merge, so
                            // the rows merged from each company keep a known schema.
                            if (dtADDtlLockEmpG == null || dtADDtlLockEmpG.Columns.Count == 0)
                            {
                                dtADDtlLockEmpG.Columns.Add(new DataColumn("EMP_CODE", typeof(string)));
                            }

                            // Adds this company's locked employees to the running list. The list
                            // starts empty, so duplicates across companies are not expected.
                            dtADDtlLockEmpG.Merge(dt);
                        }
                    }
                }
                else
                {
                    // Single company, or all companies with no lock rows returned. In the second
                    // case sCompanyCode is "ALL" and no company filter is applied.
                    companycode = EPayrollSession.sCompanyCode;

                    //new changes to skip payments that have been run
                    strQuery = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + sPeriodSql + "' AND CYCLE ='" + sCycleSql + "' and IS_LOCK = 1 \r\n" +
                                " AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + "\r\n" +
                                (companycode == "ALL" ? ")" : " AND COMPANY_CODE = '" + (companycode ?? string.Empty).Replace("'", "''") + "')");
                    if (!Run_Obj.GetLockedEmployee(ref dtADDtlLockEmpG, strQuery, true))
                    {
                        Run_Obj.Rollback();
                        throw new Exception(Run_Obj.ErrMsg);
                    }
                }

                // A separator row appears only when at least one company was locked.
                if (sLockedComp != string.Empty)
                {
                    dr = dtEmpStatus.NewRow();
                    dr["STATUS"] = "---------------------------------------------";
                    dtEmpStatus.Rows.Add(dr);
                }
                else
                {
                    // With no locked company, the company header row is dropped. The status popup
                    // then appears only if locked employees are added below.
                    dtEmpStatus.Rows.Clear();
                }
                
                if (dtADDtlLockEmpG != null && dtADDtlLockEmpG.Rows.Count > 0)
                {
                    bool blnHeaderExist = false;

                    // Joins the locked employee codes with "','" for a NOT IN list. For example,
                    // E1 and E2 give E1','E2, which becomes ('E1','E2').
                    string sLockEmp = string.Join("','", dtADDtlLockEmpG.AsEnumerable().Select(x => x.Field<string>("EMP_CODE").ToString().Trim().Replace("'", "''")).ToArray());

                    dr = dtEmpStatus.NewRow();
                    dr["STATUS"] = "Clear successful.But some of Employee(s) is locked.";
                    dtEmpStatus.Rows.Add(dr);

                    // sEmpCode is the employee exclusion filter. It is appended to every later
                    // employee selection, so locked employees are never cleared.
                    sEmpCode = " AND EMPLOYEE.EMP_NO NOT IN ('" + sLockEmp + "')";

                    for (Int32 cnt = 0; cnt < dtADDtlLockEmpG.Rows.Count; cnt++)
                    {
                        dr = dtEmpStatus.NewRow();
                        dr["STATUS"] = "@" + (cnt + 1).ToString() + " : Employee [" + dtADDtlLockEmpG.Rows[cnt]["EMP_CODE"].ToString().Trim() + "] : Skipped (LOCKED)\r\n";
                        dtEmpStatus.Rows.Add(dr);

                        blnHeaderExist = true;
                    }

                    if (blnHeaderExist)
                    {
                        // The label only mentions employees when at least one locked employee row
                        // exists.
                        lblProcessStatus.Text = "Clear successful.But some of Company(s)/Employee(s) is locked.";
                    }
                }

                if (sLockedComp != string.Empty)
                {
                    // Removes the trailing "','" (3 characters): A','B',' becomes A','B.
                    sLockedComp = sLockedComp.Substring(0, sLockedComp.Length - 3);
                    sEmpCode = sEmpCode + " AND EMPLOYEE.COMPANY_CODE NOT IN('" + sLockedComp + "')";
                }

                if (sEmpCode != string.Empty || XQUERY + UQUERY + BQUERY + sSQLFilterPastYear != string.Empty)
                {
                    // This wraps the selection and exclusions as an EMP_CODE subquery for the YTDEMPL
                    // delete, which filters on EMP_CODE instead of EMPLOYEE columns. It stays empty
                    // when nothing is locked and no selection applies, so the delete covers every employee.
                    sSQLFilterEmpCode = "AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <> '' " + XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + sEmpCode + ")";
                }

                // The lock-check connection is closed here. Each cycle branch opens its own
                // connection.
                Run_Obj.CloseDB();

                // The bonus settings come from session when present. Otherwise they are freshly
                // initialized, and row 0 is assumed to exist below.
                if (Session["tblBonus"] != null) BonusTable = (DataTable)Session["tblBonus"]; else { InitializeBonusTable(); }
                if (Session["tblBonusTRX"] != null) BonusTRX = (DataTable)Session["tblBonusTRX"]; else BonusTRX = null;

                // 01/01/1900 stands for "no hire-date limit" when the option is unchecked.
                if (chkExcludeHiredAfter.Checked == false) BonusTable.Rows[0]["HIRED_BEFORE"] = "01/01/1900";
                // Likewise, 01/01/1900 disables the termination-date filter.
                if (chkExcludeResigned.Checked == false) BonusTable.Rows[0]["TERMINATE_AFTER"] = "01/01/1900";


                MAL_MAIN ML = new MAL_MAIN(PERIOD, "B", _sDBName, _sUser, _sUserId, _sServer);
                bool blnClearOk = true;

                try
                {
                    ML.CPF_20_PERCENT = CPF20Exempt;

                    ML.sCode = txtBonusCode.Text;
                    ML.sCldr_Prd_Method = ddlBonusMethod.SelectedItem.Text;
                    ML.sValue = ddlBonusPaymentBy.SelectedValue.ToString();
                    ML.BonusCalc = ddlBonusCalculation.SelectedItem.Text;

                    ML.SCheckBox1 = chkExcludeNPL.Checked;
                    ML.ScheckBox2 = chkExcludeSick.Checked;
                    ML.SCheckBox3 = chkExcludeAnnual.Checked;
                    ML.SCheckBox4 = chkExcludeAbsent.Checked;

                    ML.SCheckBoxHOSP = chkExcludeHospital.Checked;

                    ML.CheckBoxConfirm = chkBonusCondition.Checked;

                    ML.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";

                    // Method "1" builds the pay period as start year followed by start month. Any
                    // other method uses the dropdown text, or the current PERIOD when nothing is
                    // selected.
                    if (ddlBonusMethod.SelectedValue != null && ddlBonusMethod.SelectedValue.ToString().Trim() == "1")
                        ML.sPayPeriod = txtStartYear.Text.Trim() + txtStartMonth.Text.Trim();
                    else
                    {
                        if (ddlByPayPeriod.SelectedItem != null)
                            ML.sPayPeriod = ddlByPayPeriod.SelectedItem.Text.Trim();
                        else
                            ML.sPayPeriod = PERIOD;
                    }

                    ML.sNPVP = ddlIncludeNPVP.SelectedItem.Text;
                    // CPFYear is the first four characters of PERIOD, so PERIOD must start with a
                    // 4-digit year. For "202403", index 0 gives 2024 and any other index gives
                    // 2023.
                    if (ddlCPFRate.SelectedIndex == 0) ML.CPFYear = Convert.ToInt32(PERIOD.Substring(0, 4));
                    else ML.CPFYear = Convert.ToInt32(PERIOD.Substring(0, 4)) - 1;

                    ML.BATCH_GROUP = BATCH_GROUP;
                    ML.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

                    // An empty or null session country falls back to SINGAPORE.
                    if (((EPayrollToken)Context.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)Context.Session["EPayrollToken"]).Country != null)
                        ML.Country = ((EPayrollToken)Context.Session["EPayrollToken"]).Country;
                    else
                        ML.Country = "SINGAPORE";

                    _AUDIT Audit;
                    // The selected period text picks the cycle code: B, M, E, S or 1 to 5. If no
                    // text matches, only the audit entry is written.
                    if (ddlPeriodBonusPay.SelectedItem != null && ddlPeriodBonusPay.SelectedItem.Text.ToUpper().Trim() == "BONUS PERIOD")
                    {
                        CYCLE = "B"; Parameters12Dict.Add(("CYCLE"), CYCLE);

                        try
                        {
                            Run_Obj.OpenDB();
                            // The clear and the PCB reprocessing share one transaction, so either
                            // both commit or both roll back in the catch.
                            Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();

                            //new changes to skip payments that have been run
                            strQuery = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + sPeriodSql + "' AND CYCLE ='" + CYCLE + "' and ISNULL(IS_LOCK,0) != 1 \r\n" +
                                " AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + sEmpCode + ")";
                            if (!Run_Obj.GetLockedEmployee(ref dtADDtlLockEmpG, strQuery, true))
                            {
                                Run_Obj.Rollback();
                                throw new Exception(Run_Obj.ErrMsg);
                            }

                            // Clears the period and cycle data for the same employee filter inside
                            // the open transaction.
                            Run_Obj.ExecuteClearPeriodCyle(PERIOD, ML.CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + sEmpCode, Run_Obj.DB.dbTrans);

                            for (int iRow = 0; iRow < dtADDtlLockEmpG.Rows.Count; iRow++)
                            {
                                // Each employee's current-month PCB is recomputed after the clear,
                                // so tax history matches the removed bonus.
                                MAL_EMP_PCB_HISTORY M = new MAL_EMP_PCB_HISTORY(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[iRow]["EMP_CODE"].ToString().Trim(), Run_Obj.DB.dbConn, Run_Obj.DB.dbTrans);
                                M.F_Modified_By = EPayrollSession.sUserId;
                                M.Reprocess_CurrMth_PCB_By_Formula(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[iRow]["EMP_CODE"].ToString().Trim(), false);
                            }

                            Run_Obj.DB.dbTrans.Commit();
                            Run_Obj.CloseDB();
                        }
                        catch
                        {
                            Run_Obj.DB.dbTrans.Rollback();
                            throw;
                        }
                    }
                    else if (ddlPeriodBonusPay.SelectedItem != null && ddlPeriodBonusPay.SelectedItem.Text.ToUpper().Trim() == "MID-MONTH PERIOD")
                    {
                        CYCLE = "M"; ML.CYCLE = CYCLE; Parameters12Dict.Add(("CYCLE"), CYCLE);

                        // Mid-month runs without an explicit transaction. A failed YTDEMPL delete
                        // only prompts, and the transaction rows are still read and cleared.
                        Run_Obj.OpenDB();
                        if (!Run_Obj.DeleteYTDEMPLData(CYCLE, PERIOD, sSQLFilterEmpCode))
                            MsgBox.ErrPrompt(Page, "YTDLEMP TABLE CLEAR WAS ABORTED!");

                        // sEmpCode keeps locked companies and employees out of the transaction
                        // rows that get cleared.
                        if (!Run_Obj.GetEmployee_TrxTable((XQUERY + " " + UQUERY + sSQLFilterPastYear + sEmpCode), PERIOD, CYCLE, BATCH_GROUP, ref tblTrx))
                            MsgBox.ErrPrompt(Page, Run_Obj.ErrMsg);
                        Run_Obj.CloseDB();

                        // Clears the bonus allowance on each transaction row, then reprocesses
                        // PCB. The PCB call needs at least one row in dtADDtlLockEmpG, because it
                        // reads row 0.
                        for (int ix = 0; ix < tblTrx.Rows.Count; ix++)
                        {
                            ML.Clear_Allw_Rec(txtBonusCode.Text, tblTrx.Rows[ix]);

                            MAL_EMP_PCB_HISTORY M = new MAL_EMP_PCB_HISTORY(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[0]["EMP_CODE"].ToString().Trim(), Run_Obj.DB.dbConn, Run_Obj.DB.dbTrans);
                            M.F_Modified_By = EPayrollSession.sUserId;
                            M.Reprocess_CurrMth_PCB_By_Formula(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[0]["EMP_CODE"].ToString().Trim(), false);
                        }
                    }

                    else if (ddlPeriodBonusPay.SelectedItem != null && ddlPeriodBonusPay.SelectedItem.Text.ToUpper().Trim() == "END-MONTH PERIOD")
                    {
                        CYCLE = "E"; ML.CYCLE = CYCLE; Parameters12Dict.Add(("CYCLE"), CYCLE);

                        // Same flow as mid-month, for the end-month cycle.
                        Run_Obj.OpenDB();
                        if (!Run_Obj.DeleteYTDEMPLData(CYCLE, PERIOD, sSQLFilterEmpCode))
                            MsgBox.ErrPrompt(Page, "YTDLEMP TABLE CLEAR WAS ABORTED!");

                        if (!Run_Obj.GetEmployee_TrxTable((XQUERY + " " + UQUERY + sSQLFilterPastYear + sEmpCode), PERIOD, CYCLE, BATCH_GROUP, ref tblTrx))
                            MsgBox.ErrPrompt(Page, Run_Obj.ErrMsg);
                        Run_Obj.CloseDB();

                        for (int ix = 0; ix < tblTrx.Rows.Count; ix++)
                        {
                            ML.Clear_Allw_Rec(txtBonusCode.Text, tblTrx.Rows[ix]);

                            MAL_EMP_PCB_HISTORY M = new MAL_EMP_PCB_HISTORY(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[0]["EMP_CODE"].ToString().Trim(), Run_Obj.DB.dbConn, Run_Obj.DB.dbTrans);
                            M.F_Modified_By = EPayrollSession.sUserId;
                            M.Reprocess_CurrMth_PCB_By_Formula(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[0]["EMP_CODE"].ToString().Trim(), false);
                        }
                    }
                    else if (ddlPeriodBonusPay.SelectedItem != null && ddlPeriodBonusPay.SelectedItem.Text.ToUpper().Trim() == "SPECIAL CYCLE")
                    {
                        CYCLE = "S"; ML.CYCLE = CYCLE; Parameters12Dict.Add(("CYCLE"), CYCLE);

                        try
                        {
                            Run_Obj.OpenDB();
                            Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();

                            //new changes to skip payments that have been run
                            strQuery = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + sPeriodSql + "' AND CYCLE ='" + CYCLE + "' and ISNULL(IS_LOCK,0) != 1 \r\n" +
                                " AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + sEmpCode + ")";
                            if (!Run_Obj.GetLockedEmployee(ref dtADDtlLockEmpG, strQuery, true))
                            {
                                Run_Obj.Rollback();
                                throw new Exception(Run_Obj.ErrMsg);
                            }

                            Run_Obj.ExecuteClearPeriodCyle(PERIOD, ML.CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + sEmpCode, Run_Obj.DB.dbTrans);

                            for (int iRow = 0; iRow < dtADDtlLockEmpG.Rows.Count; iRow++)
                            {
                                MAL_EMP_PCB_HISTORY M = new MAL_EMP_PCB_HISTORY(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[iRow]["EMP_CODE"].ToString().Trim(), Run_Obj.DB.dbConn, Run_Obj.DB.dbTrans);
                                M.F_Modified_By = EPayrollSession.sUserId;
                                M.Reprocess_CurrMth_PCB_By_Formula(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[iRow]["EMP_CODE"].ToString().Trim(), false);
                            }

                            Run_Obj.DB.dbTrans.Commit();
                            Run_Obj.CloseDB();
                        }
                        catch
                        {
                            Run_Obj.DB.dbTrans.Rollback();
                            throw;
                        }
                    }
                    else if (ddlPeriodBonusPay.SelectedItem != null && ddlPeriodBonusPay.SelectedItem.Text.ToUpper().Trim() == "WEEK 1")
                    {
                        CYCLE = "1"; ML.CYCLE = CYCLE; Parameters12Dict.Add(("CYCLE"), CYCLE);

                        try
                        {
                            Run_Obj.OpenDB();
                            Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();

                            //new changes to skip payments that have been run
                            strQuery = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + sPeriodSql + "' AND CYCLE ='" + CYCLE + "' and ISNULL(IS_LOCK,0) != 1 \r\n" +
                                " AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + sEmpCode + ")";
                            if (!Run_Obj.GetLockedEmployee(ref dtADDtlLockEmpG, strQuery, true))
                            {
                                Run_Obj.Rollback();
                                throw new Exception(Run_Obj.ErrMsg);
                            }

                            Run_Obj.ExecuteClearPeriodCyle(PERIOD, ML.CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + sEmpCode, Run_Obj.DB.dbTrans);

                            for (int iRow = 0; iRow < dtADDtlLockEmpG.Rows.Count; iRow++)
                            {
                                MAL_EMP_PCB_HISTORY M = new MAL_EMP_PCB_HISTORY(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[iRow]["EMP_CODE"].ToString().Trim(), Run_Obj.DB.dbConn, Run_Obj.DB.dbTrans);
                                M.F_Modified_By = EPayrollSession.sUserId;
                                M.Reprocess_CurrMth_PCB_By_Formula(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[iRow]["EMP_CODE"].ToString().Trim(), false);
                            }

                            Run_Obj.DB.dbTrans.Commit();
                            Run_Obj.CloseDB();
                        }
                        catch
                        {
                            Run_Obj.DB.dbTrans.Rollback();
                            throw;
                        }
                    }
                    else if (ddlPeriodBonusPay.SelectedItem != null && ddlPeriodBonusPay.SelectedItem.Text.ToUpper().Trim() == "WEEK 2")
                    {
                        CYCLE = "2"; ML.CYCLE = CYCLE; Parameters12Dict.Add(("CYCLE"), CYCLE);

                        try
                        {
                            Run_Obj.OpenDB();
                            Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();

                            //new changes to skip payments that have been run
                            strQuery = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + sPeriodSql + "' AND CYCLE ='" + CYCLE + "' and ISNULL(IS_LOCK,0) != 1 \r\n" +
                                " AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + sEmpCode + ")";
                            if (!Run_Obj.GetLockedEmployee(ref dtADDtlLockEmpG, strQuery, true))
                            {
                                Run_Obj.Rollback();
                                throw new Exception(Run_Obj.ErrMsg);
                            }

                            Run_Obj.ExecuteClearPeriodCyle(PERIOD, ML.CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + sEmpCode, Run_Obj.DB.dbTrans);

                            for (int iRow = 0; iRow < dtADDtlLockEmpG.Rows.Count; iRow++)
                            {
                                MAL_EMP_PCB_HISTORY M = new MAL_EMP_PCB_HISTORY(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[iRow]["EMP_CODE"].ToString().Trim(), Run_Obj.DB.dbConn, Run_Obj.DB.dbTrans);
                                M.F_Modified_By = EPayrollSession.sUserId;
                                M.Reprocess_CurrMth_PCB_By_Formula(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[iRow]["EMP_CODE"].ToString().Trim(), false);
                            }

                            Run_Obj.DB.dbTrans.Commit();
                            Run_Obj.CloseDB();
                        }
                        catch
                        {
                            Run_Obj.DB.dbTrans.Rollback();
                            throw;
                        }
                    }
                    else if (ddlPeriodBonusPay.SelectedItem != null && ddlPeriodBonusPay.SelectedItem.Text.ToUpper().Trim() == "WEEK 3")
                    {
                        CYCLE = "3"; ML.CYCLE = CYCLE; Parameters12Dict.Add(("CYCLE"), CYCLE);

                        try
                        {
                            Run_Obj.OpenDB();
                            Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();

                            //new changes to skip payments that have been run
                            strQuery = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + sPeriodSql + "' AND CYCLE ='" + CYCLE + "' and ISNULL(IS_LOCK,0) != 1 \r\n" +
                                " AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + sEmpCode + ")";
                            if (!Run_Obj.GetLockedEmployee(ref dtADDtlLockEmpG, strQuery, true))
                            {
                                Run_Obj.Rollback();
                                throw new Exception(Run_Obj.ErrMsg);
                            }

                            Run_Obj.ExecuteClearPeriodCyle(PERIOD, ML.CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + sEmpCode, Run_Obj.DB.dbTrans);

                            for (int iRow = 0; iRow < dtADDtlLockEmpG.Rows.Count; iRow++)
                            {
                                MAL_EMP_PCB_HISTORY M = new MAL_EMP_PCB_HISTORY(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[iRow]["EMP_CODE"].ToString().Trim(), Run_Obj.DB.dbConn, Run_Obj.DB.dbTrans);
                                M.F_Modified_By = EPayrollSession.sUserId;
                                M.Reprocess_CurrMth_PCB_By_Formula(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[iRow]["EMP_CODE"].ToString().Trim(), false);
                            }

                            Run_Obj.DB.dbTrans.Commit();
                            Run_Obj.CloseDB();
                        }
                        catch
                        {
                            Run_Obj.DB.dbTrans.Rollback();
                            throw;
                        }
                    }
                    else if (ddlPeriodBonusPay.SelectedItem != null && ddlPeriodBonusPay.SelectedItem.Text.ToUpper().Trim() == "WEEK 4")
                    {
                        CYCLE = "4"; ML.CYCLE = CYCLE; Parameters12Dict.Add(("CYCLE"), CYCLE);

                        try
                        {
                            Run_Obj.OpenDB();
                            Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();

                            //new changes to skip payments that have been run
                            strQuery = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + sPeriodSql + "' AND CYCLE ='" + CYCLE + "' and ISNULL(IS_LOCK,0) != 1 \r\n" +
                                " AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + sEmpCode + ")";
                            if (!Run_Obj.GetLockedEmployee(ref dtADDtlLockEmpG, strQuery, true))
                            {
                                Run_Obj.Rollback();
                                throw new Exception(Run_Obj.ErrMsg);
                            }

                            Run_Obj.ExecuteClearPeriodCyle(PERIOD, ML.CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + sEmpCode, Run_Obj.DB.dbTrans);

                            for (int iRow = 0; iRow < dtADDtlLockEmpG.Rows.Count; iRow++)
                            {
                                MAL_EMP_PCB_HISTORY M = new MAL_EMP_PCB_HISTORY(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[iRow]["EMP_CODE"].ToString().Trim(), Run_Obj.DB.dbConn, Run_Obj.DB.dbTrans);
                                M.F_Modified_By = EPayrollSession.sUserId;
                                M.Reprocess_CurrMth_PCB_By_Formula(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[iRow]["EMP_CODE"].ToString().Trim(), false);
                            }

                            Run_Obj.DB.dbTrans.Commit();
                            Run_Obj.CloseDB();
                        }
                        catch
                        {
                            Run_Obj.DB.dbTrans.Rollback();
                            throw;
                        }
                    }
                    else if (ddlPeriodBonusPay.SelectedItem != null && ddlPeriodBonusPay.SelectedItem.Text.ToUpper().Trim() == "WEEK 5")
                    {
                        CYCLE = "5"; ML.CYCLE = CYCLE; Parameters12Dict.Add(("CYCLE"), CYCLE);

                        try
                        {
                            Run_Obj.OpenDB();
                            Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();

                            //new changes to skip payments that have been run
                            strQuery = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + sPeriodSql + "' AND CYCLE ='" + CYCLE + "' and ISNULL(IS_LOCK,0) != 1 \r\n" +
                                " AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + sEmpCode + ")";
                            if (!Run_Obj.GetLockedEmployee(ref dtADDtlLockEmpG, strQuery, true))
                            {
                                Run_Obj.Rollback();
                                throw new Exception(Run_Obj.ErrMsg);
                            }

                            Run_Obj.ExecuteClearPeriodCyle(PERIOD, ML.CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY + sSQLFilterPastYear + sEmpCode, Run_Obj.DB.dbTrans);

                            for (int iRow = 0; iRow < dtADDtlLockEmpG.Rows.Count; iRow++)
                            {
                                MAL_EMP_PCB_HISTORY M = new MAL_EMP_PCB_HISTORY(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[iRow]["EMP_CODE"].ToString().Trim(), Run_Obj.DB.dbConn, Run_Obj.DB.dbTrans);
                                M.F_Modified_By = EPayrollSession.sUserId;
                                M.Reprocess_CurrMth_PCB_By_Formula(PERIOD, CYCLE, dtADDtlLockEmpG.Rows[iRow]["EMP_CODE"].ToString().Trim(), false);
                            }

                            Run_Obj.DB.dbTrans.Commit();
                            Run_Obj.CloseDB();
                        }
                        catch
                        {
                            Run_Obj.DB.dbTrans.Rollback();
                            throw;
                        }
                    }

                    // The audit entry uses the calculator's connection and transaction, and it is
                    // written whichever branch ran.
                    Audit = new _AUDIT(ML.CONNECTIONS, ML.TRANSACTIONS);
                    Audit.AddNew();
                    Audit.TABLENAME = "P_HTRX";
                    Audit.FIELDNAME = "CLEAR BONUS RUN";
                    Audit.OLD_VALUE = Audit.OLD_VALUE;
                    Audit.NEW_VALUE = Audit.NEW_VALUE;
                    Audit.USERID = _USERID;
                    Audit.TRANSTAMP = DateTime.Now;
                    Audit.EMP_NO = ((EPayrollToken)Context.Session["EPayrollToken"]).Empno;
                    Audit.OP = "PROCESS";
                    // Mid-month and end-month clears get their own operation text. Every other
                    // cycle is logged as a bonus run clear.
                    if (CYCLE.Trim() == "M") Audit.OP_DESC = "CLEAR MID MONTH"; 
                    else if (CYCLE.Trim() == "E") Audit.OP_DESC = "CLEAR END MONTH"; 
                    else Audit.OP_DESC = "CLEAR BONUS RUN";
                    Audit.OTHER_DESC = "CLEAR BONUS RUN";
                    Audit.PERIOD = PERIOD;
                    Audit.CYCLE = CYCLE;
                    Audit.Save();
                    Audit = null;

                    /*****CHANGES DONE TO LOG ACTIVITIES*********/
                }
                catch (System.Exception xc)
                {
                    MsgBox.ErrPrompt(Page, xc.Message.ToString());
                    blnClearOk = false;
                }

                //======== get TRX table count ================
                double dTRXCnt = 0;
                // This runs after the clear. If bonus transaction rows remain for the period, the
                // fund contribution choice is locked to its first item.
                Run_Obj.OpenDB();
                Run_Obj.GetTRXTableDataCountForBonus(PERIOD, ref dTRXCnt);
                Run_Obj.CloseDB();
                if (dTRXCnt > 0)
                {
                    ddlContributeFunds.Enabled = false;
                    if (ddlContributeFunds.Items.Count > 0) ddlContributeFunds.SelectedIndex = 0;
                }
                else ddlContributeFunds.Enabled = true;

                // Hides the progress indicator now that the run is finished.
                pbProcessStatus.Attributes.Add("visibility", "hidden");

                lblProcessStatus.Font.Bold = true;
                lblProcessStatus.ForeColor = blnClearOk ? System.Drawing.Color.Green : System.Drawing.Color.Red;

                // The status popup appears only when locked companies or employees were recorded.
                // Its rows are handed to the popup page through session.
                if (blnClearOk && dtEmpStatus != null && dtEmpStatus.Rows.Count > 0)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, lblProcessStatus.Text, false, null);

                    Context.Session["EMPSTATS"] = dtEmpStatus;
                    Context.Session["EMPSTATSCOUNT"] = ML.ProcessedEmployees;
                    ShowDialogPopup(Page, "processtats.aspx", true, false, true, true, false, 500, 420);
                }

                // Reset after the popup has taken the warning text, so the page itself shows the
                // plain result message.
                lblProcessStatus.Text = blnClearOk ? "Cleared successfully!" : "Clear aborted.";

                // Closes the calculator's connection, which the audit entry also used.
                ML.CONNECTIONS.Close();
                ML = null;
                Run_Obj = null;
            }
            else
            {
                pbProcessStatus.Attributes.Add("visibility", "hidden");

                lblProcessStatus.Font.Bold = true;
                lblProcessStatus.ForeColor = System.Drawing.Color.Red;
                lblProcessStatus.Text = "Invalid Code! Clear aborted.";
            }

            // Page presets are saved on both the cleared and the aborted path.
            StorePagePresets();
        }
    }
}
