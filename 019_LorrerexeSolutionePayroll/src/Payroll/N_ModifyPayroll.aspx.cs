/*
 * Loads one employee's pay record for the current period and cycle from the Singapore pay engine
 * service and fills the modify-payroll page's summary text boxes and hidden ID fields from it.
 * GetTransactionDataExcludeGridEntryData builds a query from page properties, the session and
 * country-specific dropdowns, then calls the service once. It then picks rows out of the returned
 * list by TRANSTYPE and PAYCODE, one pay code group at a time. The session's Country decides which
 * pay codes and controls apply, and sMultiCurrency decides which amount fields are shown.
 * IS_HIDE_WAGE suppresses the amount text and some of the hidden IDs.
 */
#region Â·NameSpaceÂ·
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using CustomDropDown;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.SingaporePayEngineService;
#endregion

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ModifyPayrecord : EPayrollBasePage
    {
        #region Â· Fill Transaction Control with data from webmethod Â·

        /// <summary>
        /// Fills the rate, statutory contribution, wage and recalculation controls from one service
        /// result; the grid entries are not touched here. Each group starts from a fresh
        /// ModifyRecord and takes the first matching row, so a pay code with no row shows the
        /// defaults of a new ModifyRecord.
        /// </summary>
        protected void GetTransactionDataExcludeGridEntryData()
        {
            // The query model sent to the service; later groups also reuse modelModifyRecord as
            // scratch space for the row they picked.
            EmployeeQueryItem model = new EmployeeQueryItem();
            ModifyRecord modelModifyRecord = new ModifyRecord();

            // Service client used for the single load call; it is closed at the end of the method.
            SingaporePayEngineBALClient eng = new SingaporePayEngineBALClient();

            DataTable dtResults = new DataTable();

            model.Period = this.PERIOD;
            model.Cycle = this.CYCLE;
            // Malaysia uses its own set of controls (the "My" dropdowns), so the employee number
            // and trial mode are read from whichever set the country shows.
            model.EmpNo = (EPayrollSession.Country == "MALAYSIA") ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
            model.TrialRun = (EPayrollSession.Country == "MALAYSIA") ? ddlTrialModeMy.SelectedValue : ddlTrialMode.SelectedValue;
            model.Country = EPayrollSession.Country;
            // Together with the country, the profile code scopes the lookup so the service returns
            // rows for this session's payroll profile.
            model.ProfileCode = EPayrollSession.sProfileID;

            List<ModifyRecord> listModifyRecord = new List<ModifyRecord>();
            List<ModifyRecord> results = new List<ModifyRecord>();

            // Every later section filters this one list; the service is not called again during
            // the method.
            results = eng.LoadModifyPayRecordDataByEmpNoAndPeriodAndCycle(model, accesstoken);

            #region Â· Get Rate Data Â·
            // BASIC is matched on PAYCODE alone, without the TRANSTYPE == "WAGES" filter that the
            // other groups apply.
            listModifyRecord = results.FindAll(x => x.PAYCODE == "BASIC");
            if (listModifyRecord.Count > 0)
            {
                modelModifyRecord = listModifyRecord[0];
            }

            // {0:n2} gives two decimals with group separators from the current culture; for
            // example, a daily rate of 1234.5 shows as 1,234.50 under an en-US style culture.
            if (IS_HIDE_WAGE == false)
            {
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    txtDailyRateMy.Text = string.Format("{0:n2}", modelModifyRecord.DAILYRATE);
                    txtHourlyRateMy.Text = string.Format("{0:n2}", modelModifyRecord.HOURLYRATE);
                }
                else
                {
                    txtDailyRate.Text = string.Format("{0:n2}", modelModifyRecord.DAILYRATE);
                    txtHourlyRate.Text = string.Format("{0:n2}", modelModifyRecord.HOURLYRATE);
                }
            }

            // Only the exact value "T" ticks the adjust-basic box; any other value, including
            // null, clears it. This runs even when wages are hidden.
            if (EPayrollSession.Country == "MALAYSIA")
                chkIsAdjustBasicMy.Checked = (modelModifyRecord.ADJ_BASIC == "T") ? true : false;
            else
                chkIsAdjustBasic.Checked = (modelModifyRecord.ADJ_BASIC == "T") ? true : false;
            #endregion

            #region Â· Get CPF Employee Â·
            // Reset before each group so that, if this pay code has no row, values from the BASIC
            // row do not carry over into the CPF or EPF controls.
            modelModifyRecord = new ModifyRecord();
            listModifyRecord = new List<ModifyRecord>();

            if (EPayrollSession.Country == "MALAYSIA")
            {
                // The chained FindAll calls give the same rows as one predicate that tests both
                // TRANSTYPE and PAYCODE.
                listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "EPF_EMP");
            }
            else
            {
                listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "CPFEMP");
            }

            if (listModifyRecord.Count > 0)
            {
                modelModifyRecord = listModifyRecord[0];
            }

            if (IS_HIDE_WAGE == false)
            {
                // In multi-currency mode the CV_AMT values go to the "1" and recalculation boxes
                // and the FAMOUNT values go to the "2" boxes. This branch fills the CPF controls
                // for every country, so the Malaysian EPF boxes stay empty when MULTI is set.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    txtCPFEmployee1.Text = string.Format("{0:n2}", modelModifyRecord.CV_AMT_EE); ;
                    txtCPFEmployer1.Text = string.Format("{0:n2}", modelModifyRecord.CV_AMT_ER);
                    txtCPFEmployee2.Text = string.Format("{0:n2}", modelModifyRecord.FAMOUNT_EE);
                    txtCPFEmployer2.Text = string.Format("{0:n2}", modelModifyRecord.FAMOUNT_ER);
                    txtRecalCPFEE.Text = string.Format("{0:n2}", modelModifyRecord.CV_AMT_EE);
                    txtRecalCPFER.Text = string.Format("{0:n2}", modelModifyRecord.CV_AMT_ER);
                }
                else
                {
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        txtEPfEe.Text = string.Format("{0:n2}", modelModifyRecord.AMT_EE);
                        txtEpfEr.Text = string.Format("{0:n2}", modelModifyRecord.AMT_ER);
                        txtChangeEpfEE.Text = string.Format("{0:n2}", modelModifyRecord.AMT_EE);
                        txtChangeEpfEr.Text = string.Format("{0:n2}", modelModifyRecord.AMT_ER);
                    }
                    else
                    {
                        // Single-currency Singapore fills only the "2" and recalculation boxes
                        // from AMT_EE/AMT_ER; the "1" summary boxes are not set in this path.
                        txtCPFEmployee2.Text = string.Format("{0:n2}", modelModifyRecord.AMT_EE);
                        txtCPFEmployer2.Text = string.Format("{0:n2}", modelModifyRecord.AMT_ER);
                        txtRecalCPFEE.Text = string.Format("{0:n2}", modelModifyRecord.AMT_EE);
                        txtRecalCPFER.Text = string.Format("{0:n2}", modelModifyRecord.AMT_ER);
                    }
                }

                // The same row ID goes into both the CPF and EPF hidden fields, so whichever field
                // the country's controls read holds the selected row.
                hfCpfID.Value = modelModifyRecord.ID.ToString();
                hfEpfID.Value = modelModifyRecord.ID.ToString();

                // The count check keeps results[0] from throwing when the service returns no rows.
                if (EPayrollSession.Country == "SINGAPORE" && results.Count > 0)
                {
                    // Indexes results[0] directly when the result list has rows, and it reads the
                    // OW and AW wages from whichever row comes first.
                    txtRecalCpfOW.Text = string.Format("{0:n2}", results[0].CpfOwWage);
                    txtRecalCpfAW.Text = string.Format("{0:n2}", results[0].CpfAwWage);
                }
            }
            #endregion

            #region Â· Get Total CPF or Total EPF Â·
            // Total CPF/EPF only records the row ID; no amount is displayed for it.
            modelModifyRecord = new ModifyRecord();
            listModifyRecord = new List<ModifyRecord>();
            if (EPayrollSession.Country == "MALAYSIA")
            {
                // Malaysia looks for the pay code TOTAL_EFT here, and Singapore looks for
                // TOTAL_CPF.
                listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "TOTAL_EFT");
            }
            else
            {
                listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "TOTAL_CPF");
            }
            if (listModifyRecord.Count > 0)
            {
                modelModifyRecord = listModifyRecord[0];
            }
            // Unlike the CPF IDs above, this hidden field is set even when wages are hidden.
            hfTotalCPF.Value = modelModifyRecord.ID.ToString();
            #endregion

            #region Â· Get HRD or SDF Â·
            // HRD (Malaysia) or SDF (other countries) is an employer-only charge, so only the ER
            // amounts are read.
            modelModifyRecord = new ModifyRecord();
            listModifyRecord = new List<ModifyRecord>();
            if (EPayrollSession.Country == "MALAYSIA")
            {
                listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "HRD");
            }
            else
            {
                listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "SDF");
            }
            if (listModifyRecord.Count > 0)
            {
                modelModifyRecord = listModifyRecord[0];
            }
            if (IS_HIDE_WAGE == false)
            {
                // As with CPF, the multi-currency branch fills only the SDF controls, so txtHRD
                // and txtChangeHrd stay empty in MULTI mode.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    txtSDFSummary1.Text = string.Format("{0:n2}", modelModifyRecord.CV_AMT_ER);
                    txtSDF2.Text = string.Format("{0:n2}", modelModifyRecord.FAMOUNT_ER);
                    txtRecalSDF.Text = string.Format("{0:n2}", modelModifyRecord.CV_AMT_ER);
                }
                else
                {
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        txtHRD.Text = string.Format("{0:n2}", modelModifyRecord.AMT_ER);
                        txtChangeHrd.Text = string.Format("{0:n2}", modelModifyRecord.AMT_ER);
                    }
                    else
                    {
                        txtSDF2.Text = string.Format("{0:n2}", modelModifyRecord.AMT_ER);
                        txtRecalSDF.Text = string.Format("{0:n2}", modelModifyRecord.AMT_ER);
                    }
                }
                // Both hidden fields get the same ID, in the same way as hfCpfID/hfEpfID, but only
                // when wages are not hidden.
                hfHrdID.Value = modelModifyRecord.ID.ToString();
                hfSdfId.Value = modelModifyRecord.ID.ToString();
            }
            #endregion

            #region Â· Get FWL Â·
            modelModifyRecord = new ModifyRecord();
            listModifyRecord = new List<ModifyRecord>();
            // FWL does not depend on the country; the same pay code and controls are used for
            // every country.
            listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FWL");
            if (listModifyRecord.Count > 0)
            {
                modelModifyRecord = listModifyRecord[0];
            }

            if (IS_HIDE_WAGE == false)
            {
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    txtFWLSummary1.Text = string.Format("{0:n2}", modelModifyRecord.CV_AMT_EE);
                    txtFWL2.Text = string.Format("{0:n2}", modelModifyRecord.FAMOUNT_EE);
                    txtRecalFWL.Text = string.Format("{0:n2}", modelModifyRecord.CV_AMT_EE);
                }
                else
                {
                    txtFWL2.Text = string.Format("{0:n2}", modelModifyRecord.AMT_EE);
                    txtRecalFWL.Text = string.Format("{0:n2}", modelModifyRecord.AMT_EE);
                }
                hfFwlId.Value = modelModifyRecord.ID.ToString();
            }
            #endregion

            #region Â· Get MSO Â·
            // Only for Singapore, the ANLV_BAL row feeds the MSO controls; for other countries the
            // MSO controls and hfMsoID are not touched.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                modelModifyRecord = new ModifyRecord();
                listModifyRecord = new List<ModifyRecord>();
                listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "ANLV_BAL");
                if (listModifyRecord.Count > 0)
                {
                    modelModifyRecord = listModifyRecord[0];
                }

                if (IS_HIDE_WAGE == false)
                {
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        txtMSOSummary1.Text = string.Format("{0:n2}", modelModifyRecord.CV_AMT_EE);
                        txtMSO2.Text = string.Format("{0:n2}", modelModifyRecord.FAMOUNT_EE);
                        txtRecalMSO.Text = string.Format("{0:n2}", modelModifyRecord.CV_AMT_EE);
                    }
                    else
                    {
                        txtMSO2.Text = string.Format("{0:n2}", modelModifyRecord.AMT_EE);
                        txtRecalMSO.Text = string.Format("{0:n2}", modelModifyRecord.AMT_EE);
                    }
                }
                // Unlike the amounts, hfMsoID is set even when wages are hidden.
                hfMsoID.Value = modelModifyRecord.ID.ToString();
            }
            #endregion

            #region Â· Get CPF Wages Â·
            // CPF wages for Singapore and EPF wages for Malaysia follow the same EE-amount pattern
            // as the contributions above.
            modelModifyRecord = new ModifyRecord();
            listModifyRecord = new List<ModifyRecord>();
            if (EPayrollSession.Country == "MALAYSIA")
            {
                listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "EPF_WAGE");
            }
            else
            {
                listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "CPF_WAGE");
            }

            if (listModifyRecord.Count > 0)
            {
                modelModifyRecord = listModifyRecord[0];
            }

            if (IS_HIDE_WAGE == false)
            {
                // The multi-currency branch also fills txtIndoRecalCpfWage with the same converted
                // amount as txtRecalCpfWage.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    txtCPFWage1.Text = string.Format("{0:n2}", modelModifyRecord.CV_AMT_EE);
                    txtCPFWage.Text = string.Format("{0:n2}", modelModifyRecord.FAMOUNT_EE);
                    txtRecalCpfWage.Text = string.Format("{0:n2}", modelModifyRecord.CV_AMT_EE);
                    txtIndoRecalCpfWage.Text = string.Format("{0:n2}", modelModifyRecord.CV_AMT_EE);
                }
                else
                {
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        txtEPFWages.Text = string.Format("{0:n2}", modelModifyRecord.AMT_EE);
                        txtChangeEpfWage.Text = string.Format("{0:n2}", modelModifyRecord.AMT_EE);
                    }
                    else
                    {
                        txtCPFWage.Text = string.Format("{0:n2}", modelModifyRecord.AMT_EE);
                        txtRecalCpfWage.Text = string.Format("{0:n2}", modelModifyRecord.AMT_EE);
                        txtIndoRecalCpfWage.Text = string.Format("{0:n2}", modelModifyRecord.AMT_EE);
                    }
                }
            }
            #endregion

            #region Â· Get Gross Wage Â·
            modelModifyRecord = new ModifyRecord();
            listModifyRecord = new List<ModifyRecord>();
            // From here on, each group uses one combined predicate instead of two chained FindAll
            // calls.
            listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "GROSS_WAGE");
            if (listModifyRecord.Count > 0)
            {
                modelModifyRecord = listModifyRecord[0];
            }
            if (IS_HIDE_WAGE == false)
            {
                // Gross wage shows AMT_EE in every country and currency mode; the CV_AMT and
                // FAMOUNT fields are not used.
                txtGrossWage.Text = string.Format("{0:n2}", modelModifyRecord.AMT_EE);
            }
            #endregion

            #region Â· Get Nett Wage Â·
            modelModifyRecord = new ModifyRecord();
            listModifyRecord = new List<ModifyRecord>();
            listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "NETT_WAGE");
            if (listModifyRecord.Count > 0)
            {
                modelModifyRecord = listModifyRecord[0];
            }
            if (IS_HIDE_WAGE == false)
            {
                txtNettWage.Text = string.Format("{0:n2}", modelModifyRecord.AMT_EE);
                // The raw AMT_EE value, not the formatted string, is kept in session so later
                // requests can read the net wage. When wages are hidden this key is not written,
                // so any earlier value stays.
                Session["NETT_WAGE"] = modelModifyRecord.AMT_EE;
            }
            // The net-wage row ID is recorded whether or not wages are hidden.
            hfNetWage.Value = modelModifyRecord.ID.ToString();
            #endregion

            #region Â· Get Recal Cpf Â·
            // The FIXED_ recalculation codes only supply row IDs for the hidden fields. Their
            // amounts are not displayed, and the recalculation text boxes above were filled from
            // the base pay codes.
            modelModifyRecord = new ModifyRecord();
            listModifyRecord = new List<ModifyRecord>();
            listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_CPF_EE");
            if (listModifyRecord.Count > 0)
            {
                modelModifyRecord = listModifyRecord[0];
            }
            hfRecalCpfEEId.Value = modelModifyRecord.ID.ToString();

            modelModifyRecord = new ModifyRecord();
            listModifyRecord = new List<ModifyRecord>();
            // The employer-side fixed CPF row is looked up separately from the employee-side row,
            // because each has its own row and ID.
            listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_CPF_ER");
            if (listModifyRecord.Count > 0)
            {
                modelModifyRecord = listModifyRecord[0];
            }
            hfRecalCpfErId.Value = modelModifyRecord.ID.ToString();
            #endregion

            #region Â· Get Recal Fwl Â·
            modelModifyRecord = new ModifyRecord();
            listModifyRecord = new List<ModifyRecord>();
            // If no FIXED_FWL row exists, the hidden field gets the ID of a new ModifyRecord.
            listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_FWL");
            if (listModifyRecord.Count > 0)
            {
                modelModifyRecord = listModifyRecord[0];
            }
            hfRecalFwlId.Value = modelModifyRecord.ID.ToString();
            #endregion

            #region Â· Get Recal SDF Â·
            modelModifyRecord = new ModifyRecord();
            listModifyRecord = new List<ModifyRecord>();
            // The fixed SDF ID is stored the same way for every country, including Malaysia.
            listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_SDF");
            if (listModifyRecord.Count > 0)
            {
                modelModifyRecord = listModifyRecord[0];
            }
            hfRecalSdfId.Value = modelModifyRecord.ID.ToString();
            #endregion

            #region Â· Get Recal MSO Â·
            modelModifyRecord = new ModifyRecord();
            listModifyRecord = new List<ModifyRecord>();
            // FIXED_ANLV_BAL pairs with the ANLV_BAL row that feeds the MSO controls. Unlike that
            // block, this lookup runs for every country.
            listModifyRecord = results.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_ANLV_BAL");
            if (listModifyRecord.Count > 0)
            {
                modelModifyRecord = listModifyRecord[0];
            }
            hfRecalMsoID.Value = modelModifyRecord.ID.ToString();
            #endregion

            // The locals are cleared and the service client is closed only after every control has
            // been filled, because all of them are read from the one results list.
            modelModifyRecord = null;
            listModifyRecord = null;
            results = null;
            model = null;
            eng.Close();
        }
        #endregion
    }
}
