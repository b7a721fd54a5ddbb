/*
 * Loads one employee's pay record for the chosen period and cycle from the pay engine service and
 * spreads it across the modify-pay-record screen. GetTransactionData fetches a flat list of
 * ModifyRecord rows once, keeps it in Session, and then filters that list again and again by
 * TRANSTYPE and PAYCODE. Each filter fills rate, contribution, wage and tax text boxes, hidden ID
 * fields, and the allowance, no-pay/absent, overtime, rest-day and shift grids. The country
 * (MALAYSIA, SINGAPORE, INDONESIA or any other), the multi-currency flag and IS_HIDE_WAGE decide
 * which controls get values and whether amounts are shown at all. When the service returns a
 * single row and nothing qualifies for the allowance grid, the period is treated as not yet
 * processed and the editing buttons are disabled.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using System.ServiceModel;
using Lorrerex.eSolution.Controls;
// additional 2013-08-21 STARTS HERE
using System.Security.Principal;

// additional 2013-08-21 ENDS HERE

using EO.Web;
using Lorrerex.eSolution.ePayroll.SingaporePayEngineService;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ModifyPayrecord : Core.EPayrollBasePage
    {
        /// <summary>
        /// Must run after the period, cycle, employee and trial-mode selectors hold values, because
        /// the service query is built from them. It reads page members such as PERIOD, CYCLE,
        /// IS_HIDE_WAGE, IsComputeBasic, adjust_basic, isFullCasualPayroll and accesstoken. It
        /// writes text boxes, hidden fields, grids, isSaveDirty and two Session keys. Most blocks
        /// below follow one pattern: reset objModRecord to a new ModifyRecord, filter listData, and
        /// take element 0 if anything matched. A missing paycode therefore shows the fallback
        /// object's defaults rather than the previous block's figures.
        /// </summary>
        protected void GetTransactionData()
        {
            // The query object carries period, cycle, employee number, trial flag, country and
            // profile code to the service in a single call.
            EmployeeQueryItem obj = new EmployeeQueryItem();
            ModifyRecord objModRecord = new ModifyRecord();
            // The service client created here is closed only by the Close call at the very end of
            // the method. An exception thrown anywhere in between means that call is not reached.
            SingaporePayEngineBALClient proData = new SingaporePayEngineBALClient();
            DataTable paysum = new DataTable();
            obj.Period = PERIOD;
            obj.Cycle = CYCLE;
            // Malaysia has its own selectors (ddlEmpNoMy, ddlTrialModeMy), and every other country
            // reads the shared ones. The same Malaysia/other split recurs below for the
            // adjust-basic checkbox and the period dropdown.
            obj.EmpNo = (EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue);
            obj.TrialRun = (EPayrollSession.Country == "MALAYSIA" ? ddlTrialModeMy.SelectedValue : ddlTrialMode.SelectedValue);
            obj.Country = EPayrollSession.Country;
            obj.ProfileCode = EPayrollSession.sProfileID;
            List<ModifyRecord> objListModifyRecord = new List<ModifyRecord>();
            List<ModifyRecord> listData = new List<ModifyRecord>();

            // One service call returns every row for the employee, period and cycle. All later
            // sections only filter this in-memory list, so loading the screen makes no further
            // round trips.
            listData = proData.LoadModifyPayRecordDataByEmpNoAndPeriodAndCycle(obj, accesstoken);
           
            // The whole list is stored under listobj_session. Later changes made to its row
            // objects in this method, such as relabelling BASIC, act on the same objects that list
            // refers to.
            Session["listobj_session"] = listData;
            // The BASIC row is found here without a TRANSTYPE filter, and its daily and hourly
            // rates feed the rate boxes. If several rows match, only the first is used.
            objListModifyRecord = listData.FindAll(x => x.PAYCODE == "BASIC");//152 details
            if (objListModifyRecord.Count > 0)
            {
                // With no BASIC row, objModRecord stays the new ModifyRecord created at the top,
                // so the rate boxes and the adjust-basic logic below work from its default values.
                objModRecord = objListModifyRecord[0];
            }
            // IS_HIDE_WAGE suppresses every displayed amount in this method. Where a hidden ID
            // field is written inside such a guard, that field is also left untouched when wages
            // are hidden.
            if (!IS_HIDE_WAGE)
            {
                // Malaysia rates always use two decimals and ignore the rounding setup parameter
                // read in the other branch.
                if (EPayrollSession.Country == "MALAYSIA")
                {//save malaysia re7 rate as string format              
                    // The n2 format gives two decimals with group separators; under an English
                    // culture a DAILYRATE of 1234.5 shows as 1,234.50.
                    txtDailyRateMy.Text = string.Format("{0:n2}", objModRecord.DAILYRATE, 2);
                    txtHourlyRateMy.Text = string.Format("{0:n2}", objModRecord.HOURLYRATE, 2);
                }
                else
                {//save singapore re7 as string format

                    Core.BaseAdapter lclAdp = new Core.BaseAdapter();
                    // The setup parameter basicrate_follow_wd_rounding decides whether rates
                    // follow the working-day rounding precision instead of a fixed two decimals.
                    // Any value other than "1", including empty, keeps two decimals.
                    string num = lclAdp.LoadSetupParam("basicrate_follow_wd_rounding", "ePayroll");

                    //if need follow working day basic rounding
                    if (num == "1")
                    {
                        // Only 2, 4 or 6 decimal places are accepted from hfRateRound. Anything
                        // else, including an empty value, falls back to 2.
                        int intDecpl = (hfRateRound.Value == "2" || hfRateRound.Value == "4" || hfRateRound.Value == "6") ? Convert.ToInt32(hfRateRound.Value) : 2;
                        // The doubled braces escape to literal braces, so with intDecpl 4 this
                        // builds the format string {0:n4}. A DAILYRATE of 123.456789 then displays
                        // as 123.4568.
                        string nFormat = String.Format("{{0:n{0}}}", intDecpl);

                        txtDailyRate.Text = string.Format(nFormat, objModRecord.DAILYRATE);
                        txtHourlyRate.Text = string.Format(nFormat, objModRecord.HOURLYRATE);
                    }
                    else
                    {
                        // Without the rounding rule, rates get two decimals, so an hourly rate of
                        // 85.333 displays as 85.33.
                        txtDailyRate.Text = string.Format("{0:n2}", objModRecord.DAILYRATE, 2);
                        txtHourlyRate.Text = string.Format("{0:n2}", objModRecord.HOURLYRATE, 2);

                        //If is full casual payroll, default the rate to the hourly or daily rate
                        if (isFullCasualPayroll)
                        {
                            // objModRecord is the same object held in listData. A RATE defaulted
                            // here later appears on the BASIC row of the allowance grid, whenever
                            // the cycle rules below add that row.
                            if (objModRecord.ADJ_BASIC == "T")
                            {
                                if (objModRecord.RATE == 0)
                                {
                                    // txtType containing an H selects the hourly rate. Any other
                                    // text, including empty, selects the daily rate.
                                    if (txtType.Text.Contains("H"))
                                    {
                                        objModRecord.RATE = objModRecord.HOURLYRATE;
                                    }
                                    else
                                    {
                                        objModRecord.RATE = objModRecord.DAILYRATE;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // hfCpfReference is set from the BASIC row for every country and whether or not wages
            // are hidden.
            hfCpfReference.Value = objModRecord.CPFREFERENCE;//change allowance is need user to retype -START-
            // ADJ_BASIC "T" both ticks and enables the adjust-basic box, so a record that is
            // already adjusted stays editable.
            if (objModRecord.ADJ_BASIC == "T")
            {
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    chkIsAdjustBasicMy.Checked = true;
                    chkIsAdjustBasicMy.Enabled = true;
                }
                else
                {
                    chkIsAdjustBasic.Checked = true;
                    chkIsAdjustBasic.Enabled = true;
                }
            }
            else
            {
                // Without ADJ_BASIC "T" the box is unticked first. Whether it may be ticked is
                // then decided by the cycle rules that follow.
                if (EPayrollSession.Country == "MALAYSIA")
                    chkIsAdjustBasicMy.Checked = false;
                else
                    chkIsAdjustBasic.Checked = false;

                // For cycles other than E and M the box starts disabled, and any of the three
                // rules below can enable it again. For E and M its Enabled state is left as it
                // was. The re-enable lines set only chkIsAdjustBasic, not the Malaysia box.
                if (!(CYCLE == "E" || CYCLE == "M")) //Daily and monthly cannot adjust basic
                {
                    if (EPayrollSession.Country == "MALAYSIA")
                        chkIsAdjustBasicMy.Enabled = false;
                    else
                        chkIsAdjustBasic.Enabled = false;


                    // The box is enabled again when IsComputeBasic equals the current cycle, or
                    // when adjust_basic is "1" in any letter case.
                    if (IsComputeBasic == CYCLE)
                    {
                        chkIsAdjustBasic.Enabled = true;
                    }
                    else if (adjust_basic.ToLower() == "1")
                    {
                        chkIsAdjustBasic.Enabled = true;
                    }
                    // Cycles 1 to 5 are also enabled again when Customize_Company holds one
                    // particular code.
                    if ((CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5") && EPayrollSession.Customize_Company == "RES")
                    {
                        chkIsAdjustBasic.Enabled = true;
                    }
                }
            }//change allowance is need user to retype -END-



            // Statutory fund contribution: Malaysia reads the EPF_EMP row and other countries read
            // the CPFEMP row, both restricted to WAGES rows.
            objModRecord = new ModifyRecord();
            objListModifyRecord = new List<ModifyRecord>();
            if (EPayrollSession.Country == "MALAYSIA")
            {
                // The two chained FindAll calls act like one filter on TRANSTYPE WAGES together
                // with the paycode.
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "EPF_EMP");
            }
            else
            {
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "CPFEMP");
            }
            if (objListModifyRecord.Count > 0)
            {
                objModRecord = objListModifyRecord[0];
            }
            if (!IS_HIDE_WAGE)
            {
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    // In multi-currency mode, CV_AMT values fill the first box of each pair and
                    // FAMOUNT values fill the second. The recalculation boxes are seeded with the
                    // CV_AMT figures. Single-currency mode uses AMT_EE and AMT_ER throughout.
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        txtCPFEmployee1.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                        txtCPFEmployer1.Text = string.Format("{0:n2}", objModRecord.CV_AMT_ER, 2);
                        txtCPFEmployee2.Text = string.Format("{0:n2}", objModRecord.FAMOUNT_EE, 2);
                        txtCPFEmployer2.Text = string.Format("{0:n2}", objModRecord.FAMOUNT_ER, 2);
                        txtRecalCPFEE.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                        txtRecalCPFER.Text = string.Format("{0:n2}", objModRecord.CV_AMT_ER, 2);

                    }
                    else
                    {
                        txtCPFEmployee2.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                        txtCPFEmployer2.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                        txtRecalCPFEE.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                        txtRecalCPFER.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);

                    }
                }
                else if (EPayrollSession.Country == "MALAYSIA")
                {
                    // Malaysia in multi-currency mode fills local and foreign pairs from CV_AMT
                    // and FAMOUNT, and seeds the change boxes with the CV_AMT values.
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        txtLocalEpfEe.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                        txtLocalEpfEr.Text = string.Format("{0:n2}", objModRecord.CV_AMT_ER, 2);
                        txtForeignEpfEe.Text = string.Format("{0:n2}", objModRecord.FAMOUNT_EE, 2);
                        txtForeignEpfEr.Text = string.Format("{0:n2}", objModRecord.FAMOUNT_ER, 2);
                        txtChangeEpfEE.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                        txtChangeEpfEr.Text = string.Format("{0:n2}", objModRecord.CV_AMT_ER, 2);

                    }
                    else
                    {
                        // Malaysia in single-currency mode puts the same AMT figures into the EPF
                        // boxes and into their change copies.
                        txtEPfEe.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                        txtEpfEr.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                        txtChangeEpfEE.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                        txtChangeEpfEr.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);

                    }
                }
                else
                {
                    // Countries other than Singapore and Malaysia show the amounts in the CPF
                    // boxes and also seed the Indonesia recalculation boxes.
                    txtCPFEmployee2.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                    txtCPFEmployer2.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                    txtIndoRecalEE.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                    txtIndoRecalER.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);

                }

                // Both hidden IDs receive the same contribution row ID, so later code can find it
                // under either name. With no matching row, they hold the fallback object's ID.
                hfCpfID.Value = objModRecord.ID.ToString();
                hfEpfID.Value = objModRecord.ID.ToString();

                if (EPayrollSession.Country == "SINGAPORE")
                {
                    // The ordinary and additional wage figures come from the first row of the
                    // whole result, not from the contribution row. They therefore depend on the
                    // order in which the service returns rows.
                    txtRecalCpfOW.Text = string.Format("{0:n2}", listData[0].CpfOwWage, 2);
                    txtRecalCpfAW.Text = string.Format("{0:n2}", listData[0].CpfAwWage, 2);

                }

            }
            // The voluntary CPF boxes are filled only for one Customize_Company value, and only
            // when a VOLCPF row exists. Otherwise these boxes and hidden fields keep whatever they
            // held before.
            if (EPayrollSession.Customize_Company == "BS")
            {
                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "VOLCPF");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    if (!IS_HIDE_WAGE)
                    {
                        txtvolcpfee.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                        txtvolcpfer.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                        hfVolCpfEe.Value = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                        hfVolCpfEr.Value = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                    }
                }
            }

            objModRecord = new ModifyRecord();
            objListModifyRecord = new List<ModifyRecord>();
            if (EPayrollSession.Country == "MALAYSIA")
            {
                // Malaysia reads HRD with a single combined predicate and other countries read
                // SDF. Only the ER side of this row is displayed.
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "HRD");
            }
            else
            {
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "SDF");
            }
            if (objListModifyRecord.Count > 0)
            {
                objModRecord = objListModifyRecord[0];
            }
            if (!IS_HIDE_WAGE)
            {
                // Only Singapore's multi-currency mode fills the summary box with CV_AMT_ER. Every
                // other path shows AMT_ER.
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        txtSDFSummary1.Text = string.Format("{0:n2}", objModRecord.CV_AMT_ER, 2);
                        txtSDF2.Text = string.Format("{0:n2}", objModRecord.FAMOUNT_ER, 2);
                        txtRecalSDF.Text = string.Format("{0:n2}", objModRecord.CV_AMT_ER, 2);
                    }
                    else
                    {
                        txtSDF2.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                        txtRecalSDF.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                    }
                }
                else if (EPayrollSession.Country == "MALAYSIA")
                {
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        txtLocalHrd.Text = string.Format("{0:n2}", objModRecord.CV_AMT_ER, 2);
                        txtForeignHrd.Text = string.Format("{0:n2}", objModRecord.FAMOUNT_ER, 2);
                        txtChangeHrd.Text = string.Format("{0:n2}", objModRecord.CV_AMT_ER, 2);
                    }
                    else
                    {
                        txtHRD.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                        txtChangeHrd.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                    }
                }
                else
                {
                    txtSDF2.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                    txtIndoRecalJst.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                }

                // hfHrdID and hfSdfId receive the same ID. Like the display above them, they are
                // skipped when wages are hidden.
                hfHrdID.Value = objModRecord.ID.ToString();
                hfSdfId.Value = objModRecord.ID.ToString();
            }
            objModRecord = new ModifyRecord();
            objListModifyRecord = new List<ModifyRecord>();
            if (EPayrollSession.Country == "MALAYSIA")
            {
                // Malaysia takes its total-fund row from TOTAL_EFT and other countries from
                // TOTAL_CPF.
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "TOTAL_EFT");

            }
            else
            {
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "TOTAL_CPF");
            }
            if (objListModifyRecord.Count > 0)
            {
                objModRecord = objListModifyRecord[0];
            }
            // The total-fund row's ID is stored even when wages are hidden, because this line sits
            // outside the IS_HIDE_WAGE guard.
            hfTotalCPF.Value = objModRecord.ID.ToString();

            objModRecord = new ModifyRecord();
            objListModifyRecord = new List<ModifyRecord>();
            // FWL is looked up for every country. Only Singapore uses the multi-currency pair; the
            // other countries show AMT_EE in txtFWL2 plus their own recalculation box.
            objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FWL");
            if (objListModifyRecord.Count > 0)
            {
                objModRecord = objListModifyRecord[0];
            }
            if (!IS_HIDE_WAGE)
            {
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        txtFWLSummary1.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                        txtFWL2.Text = string.Format("{0:n2}", objModRecord.FAMOUNT_EE, 2);
                        txtRecalFWL.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                    }
                    else
                    {
                        txtFWL2.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                        txtRecalFWL.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                    }
                }
                else if (EPayrollSession.Country == "MALAYSIA")
                {
                    txtFWL2.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                    txtRecalFWL.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                }
                else
                {
                    txtFWL2.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                    txtIndoRecalFunction.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                }
                hfFwlId.Value = objModRecord.ID.ToString();
            }
            if (EPayrollSession.Country == "SINGAPORE")
            {
                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                // Singapore only: the ANLV_BAL row fills the MSO boxes, and its ID is stored even
                // when wages are hidden.
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "ANLV_BAL");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                }
                if (!IS_HIDE_WAGE)
                {
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        txtMSOSummary1.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                        txtMSO2.Text = string.Format("{0:n2}", objModRecord.FAMOUNT_EE, 2);
                        txtRecalMSO.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                    }
                    else
                    {
                        txtMSO2.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                        txtRecalMSO.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                    }
                }
                hfMsoID.Value = objModRecord.ID.ToString();
            }
            objModRecord = new ModifyRecord();
            objListModifyRecord = new List<ModifyRecord>();
            if (EPayrollSession.Country == "MALAYSIA")
            {
                // The fund wage base comes from EPF_WAGE for Malaysia and from CPF_WAGE for every
                // other country.
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "EPF_WAGE");
            }
            else
            {
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "CPF_WAGE");
            }
            if (objListModifyRecord.Count > 0)
            {
                objModRecord = objListModifyRecord[0];
            }
            if (!IS_HIDE_WAGE)
            {
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        txtCPFWage1.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                        txtCPFWage.Text = string.Format("{0:n2}", objModRecord.FAMOUNT_EE, 2);
                        txtRecalCpfWage.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                    }
                    else
                    {
                        txtCPFWage.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                        txtRecalCpfWage.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2); ;
                    }
                }
                else if (EPayrollSession.Country == "MALAYSIA")
                {
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        // For Malaysia in multi-currency mode, the summary box shows CV_AMT_EE
                        // while the change box is seeded with AMT_EE. This differs from the
                        // contribution blocks above, which seed with CV_AMT.
                        txtMultiMyEpfWage.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                        txtChangeEpfWage.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                    }
                    else
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            txtEPFWages.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                            txtChangeEpfWage.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                        }
                    }
                }
                else
                {
                    txtCPFWage.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                    txtIndoRecalCpfWage.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                }
            }

            // listPaylist becomes the allowance grid's data source. objModListModifyRecord holds
            // the ALLOW rows, which are reused further down for the allowance and deduction
            // totals.
            List<ModifyRecord> objModListModifyRecord = new List<ModifyRecord>();
            List<ModifyRecord> listPaylist = new List<ModifyRecord>();

            string paycode = "";
            // For cycles other than S and B, the BASIC row always heads the allowance grid. For S
            // and B it is included only when the cycle equals IsComputeBasic after trimming and
            // upper-casing.
            if (CYCLE != "S" && CYCLE != "B")
            {
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "BASIC");//152 details
                if (objListModifyRecord.Count > 0)
                {
                    // The BASIC row is relabelled and given country-specific fund and tax flags
                    // before binding. These changes act on the same object that listData and the
                    // Session entry refer to.
                    objListModifyRecord[0].ALLOW_DESC = "BASIC SALARY";
                    // Malaysia also marks BASIC as EIS and SOCSO liable here; the S/B branch below
                    // sets only the fund and tax flags. Indonesia and other countries use "1" as
                    // the tax flag, and other countries use "O" as the fund flag.
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        objListModifyRecord[0].IS_FUND = "T";
                        objListModifyRecord[0].IS_TAX = "T";
                        objListModifyRecord[0].IS_EIS = "T";
                        objListModifyRecord[0].IS_SOCSO = "T";
                    }
                    else if (EPayrollSession.Country == "INDONESIA")
                    {
                        objListModifyRecord[0].IS_FUND = "T";
                        objListModifyRecord[0].IS_TAX = "1";
                    }
                    else
                    {
                        objListModifyRecord[0].IS_FUND = "O";
                        objListModifyRecord[0].IS_TAX = "1";
                    }
                    // The exchange rate is forced to 1. The foreign and the S-prefixed currency
                    // codes both take the contract currency, and the local currency comes from
                    // hfLocalCur.
                    objListModifyRecord[0].EXCHANGE_RATE = 1;//2013-09-29 reset
                    objListModifyRecord[0].FCURR_CODE = txtContractCurrency.Text;//210-2014-05-07
                    objListModifyRecord[0].CURR_CODE = hfLocalCur.Value;
                    objListModifyRecord[0].SCURR_CODE = txtContractCurrency.Text;
                    listPaylist.Add(objListModifyRecord[0]);
                }
            }
            else
            {
                if (CYCLE == IsComputeBasic.Trim().ToUpper())
                {
                    objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "BASIC");
                    if (objListModifyRecord.Count > 0)
                    {
                        objListModifyRecord[0].ALLOW_DESC = "BASIC SALARY";
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            objListModifyRecord[0].IS_FUND = "T";
                            objListModifyRecord[0].IS_TAX = "T";
                        }
                        else if (EPayrollSession.Country == "INDONESIA")
                        {
                            objListModifyRecord[0].IS_FUND = "T";
                            objListModifyRecord[0].IS_TAX = "1";
                        }
                        else
                        {
                            objListModifyRecord[0].IS_FUND = "O";
                            objListModifyRecord[0].IS_TAX = "1";
                        }
                        objListModifyRecord[0].EXCHANGE_RATE = 1;//2013-09-29 reset
                        objListModifyRecord[0].FCURR_CODE = txtContractCurrency.Text;//210-2014-05-07
                        objListModifyRecord[0].CURR_CODE = hfLocalCur.Value;
                        objListModifyRecord[0].SCURR_CODE = txtContractCurrency.Text;
                        listPaylist.Add(objListModifyRecord[0]);
                    }
                }
            }

            // isSaveDirty is cleared first. It is set again only if an ALLOW row's description,
            // trimmed and lower-cased, equals insert-allow-temp.
            isSaveDirty = false;
            // ALLOW rows are sorted by PAYCODE and then added in two passes: CDAC, SINDA, MOSQ and
            // EUCF first, every other code after. With codes ALW1, CDAC and TRANS plus a BASIC
            // row, the grid order is BASIC, CDAC, ALW1, TRANS.
            objModListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "ALLOW").OrderBy(x => x.PAYCODE).ToList();
            if (objModListModifyRecord.Count > 0)
            {
                for (int i = 0; i < objModListModifyRecord.Count; i++)
                {
                    // PAYCODE is trimmed before comparison, so codes padded with spaces still
                    // match the four fund codes.
                    paycode = objModListModifyRecord[i].PAYCODE.Trim();
                    if (paycode == "CDAC" || paycode == "SINDA" || paycode == "MOSQ" || paycode == "EUCF")
                    {
                        listPaylist.Add(objModListModifyRecord[i]);
                    }
                    if (objModListModifyRecord[i].DESCR.Trim().ToLower() == "insert-allow-temp")
                    {
                        isSaveDirty = true;
                    }
                }
                for (int i = 0; i < objModListModifyRecord.Count; i++)
                {
                    paycode = objModListModifyRecord[i].PAYCODE.Trim();
                    if (paycode == "CDAC" || paycode == "SINDA" || paycode == "MOSQ" || paycode == "EUCF") continue;
                    listPaylist.Add(objModListModifyRecord[i]);
                }
            }
            // A single returned row with nothing for the grid is read as a pay period that has not
            // been processed. The grid is emptied, and the save, cancel, recalculate, pro-rate,
            // trial-convert and bank actions are disabled.
            if (listPaylist.Count == 0 && listData.Count == 1)
            {
                // Binding a null source clears any rows left from an earlier load.
                gvAdhocAllowance.DataSource = null;
                gvAdhocAllowance.DataBind();
                // User access rights come from the EPayrollToken held in Session. A DataView over
                // its DtUserAccess table is filtered by node below.
                DataView dView = new DataView(((EPayrollToken)Session["EPayrollToken"]).DtUserAccess);

                btnSave.Enabled = false;
                btnCancel.Enabled = false;
                btnReCalculate.Enabled = false;
                btnProRate.Enabled = false;
                btnTrialConvert.Enabled = false;
                btnBank.Enabled = false;

                // The access node depends on the cycle: 6010 by default, 6020 for cycle B and 6030
                // for cycle S. The matching access row decides how the warning is shown.
                string cpf = "6010";
                if (CYCLE == "B")
                    cpf = "6020";
                if (CYCLE == "S")
                    cpf = "6030";

                dView.RowFilter = "NODE_ID = '" + cpf + "'";

                object change_period = this.ViewState["change_period_from_modify"];

                if (dView != null && dView.Count > 0)
                {
                    // Without view rights on that node, the period selector is also disabled when
                    // the warning is shown.
                    if (dView[0]["ALLOW_VIEW"].ToString() != "T")
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                            ddlPeriod1My.Enabled = false;
                        else
                            ddlPeriod1.Enabled = false;


                        MsgBoxPayroll(Page, MessageIcon.Warning, "Pay period not process yet!", false);
                    }
                    else
                    {
                        // With view rights, the warning's last argument depends on whether
                        // ViewState holds a non-empty change_period_from_modify value.
                        if (change_period == null || change_period.ToString() == "")
                            MsgBoxPayroll(Page, MessageIcon.Warning, "Pay period not process yet!", 400, true);
                        else
                            MsgBoxPayroll(Page, MessageIcon.Warning, "Pay period not process yet!", 400, false);
                    }
                }
                else
                {
                    // When the access table has no row for the node, the code does the same as for
                    // missing view rights.
                    if (EPayrollSession.Country == "MALAYSIA")
                        ddlPeriod1My.Enabled = false;
                    else
                        ddlPeriod1.Enabled = false;

                    MsgBoxPayroll(Page, MessageIcon.Warning, "Pay period not process yet!", false);
                }
            }
            else
            {
                // A blank ModifyRecord is appended as the last grid row, and its empty code keeps
                // the split checkbox disabled in the loop below. This branch also runs when
                // listPaylist is empty but the service returned more than one row.
                listPaylist.Add(new ModifyRecord());
                gvAdhocAllowance.DataSource = listPaylist;
                gvAdhocAllowance.DataBind();
            }

            listPaylist = null;
            // Per-row setup runs after DataBind. IS_PRORATE and IS_FORMULA are read from DataKeys,
            // so the grid must declare both as data key names for these lookups to find them.
            for (int i = 0; i < gvAdhocAllowance.Rows.Count; i++)
            {
                // FindControl looks up template controls by ID inside each row. The casts expect
                // the row template to define controls with these IDs and types.
                TextBox txtContractAmt = (TextBox)gvAdhocAllowance.Rows[i].FindControl("txtContractAmt");
                TextBox txtLocalAmount = (TextBox)gvAdhocAllowance.Rows[i].FindControl("txtLocalAmount");
                TextBox txtCode = (TextBox)gvAdhocAllowance.Rows[i].FindControl("txtCode");
                string IsPRorate = gvAdhocAllowance.DataKeys[i]["IS_PRORATE"].ToString().Trim();
                string IsFormula = gvAdhocAllowance.DataKeys[i]["IS_FORMULA"].ToString().Trim();

                // Each row ends up with exactly one visible amount box: the contract amount in
                // multi-currency mode and the local amount otherwise.
                txtContractAmt.Visible = false;
                txtLocalAmount.Visible = false;
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    txtContractAmt.Visible = true;
                    CheckBox chkSplitAmt = (CheckBox)gvAdhocAllowance.Rows[i].FindControl("chkSplitAmt");
                    /*******Check whether currency splitting is allowed or not ends here*********/
                    paycode = txtCode.Text.Trim().ToUpper();
                    // Splitting is disabled for the four fund codes, for BASIC and for the blank
                    // row. The code is compared after trimming and upper-casing.
                    if (paycode == "CDAC" || paycode == "SINDA" || paycode == "MOSQ" || paycode == "EUCF" || paycode == "BASIC" || paycode == string.Empty)
                        chkSplitAmt.Enabled = false;
                    else
                        chkSplitAmt.Enabled = true;
                }
                else
                {
                    txtLocalAmount.Visible = true;
                }
                /************Object(s) which cannot be edited ends here*****************/

                if (IsPRorate == "T")
                    txtCode.Attributes.Add("style", "background-color:Yellow; width: 60%;");
                // Pro-rated codes are highlighted yellow and formula codes light blue. Both checks
                // write a style attribute onto the same code box.
                if (IsFormula == "T")
                    txtCode.Attributes.Add("style", "background-color:#87CEEB; width: 60%;");
                //Disable all control for lock pay record screen.
                if (hfIsLock.Value == "T")
                {
                    // A locked pay record (hfIsLock "T") disables the allowance popup, the code
                    // box, the currency selector and the delete button on every row. The buttons
                    // are also switched to their disabled CSS classes.
                    Button btnPopupAllowance = (Button)gvAdhocAllowance.Rows[i].FindControl("btnPopupAllowance");
                    TextBox txtTransactCur = (TextBox)gvAdhocAllowance.Rows[i].FindControl("txtTransactCur");
                    Button btnTransactCur = (Button)gvAdhocAllowance.Rows[i].FindControl("btnTransactCur");
                    Button imgDelete = (Button)gvAdhocAllowance.Rows[i].FindControl("imgDelete");

                    btnPopupAllowance.Enabled = false;
                    btnPopupAllowance.CssClass = "searchImgDisable";
                    txtCode.Enabled = false;
                    btnTransactCur.Enabled = false;
                    btnTransactCur.CssClass = "searchImgDisable";
                    txtTransactCur.Enabled = false;
                    imgDelete.CssClass = "deleteImgDisabled";
                    imgDelete.Enabled = false;
                }
            }

            // Totals are built from the ALLOW rows only, so neither the BASIC row nor the blank
            // row is counted. Rows flagged IS_NPITEM "T" or having an empty PAYCODE are skipped.
            double totalAllowance = 0, totalDeduction = 0;
            objModRecord = new ModifyRecord();
            if (objModListModifyRecord.Count > 0)
            {
                for (int i = 0; i < objModListModifyRecord.Count; i++)
                {
                    objModRecord = objModListModifyRecord[i];
                    if (objModRecord.IS_NPITEM == "T") continue;
                    if (objModRecord.PAYCODE == string.Empty) continue;

                    // AMT_EE decides the sign even in multi-currency mode, where FAMOUNT_EE is the
                    // value added. Non-negative amounts count as allowances unless the code starts
                    // with BONU or PCB. For example, ALW 100, LOAN -30 and BONUS 500 give an
                    // allowance total of 100.00 and a deduction total of -30.00.
                    if (objModRecord.AMT_EE >= 0 && (objModRecord.PAYCODE.StartsWith("BONU") == false && objModRecord.PAYCODE.StartsWith("PCB") == false))
                    {
                        if (EPayrollSession.sMultiCurrency == "MULTI")
                        {
                            totalAllowance = totalAllowance + objModRecord.FAMOUNT_EE;
                        }
                        else
                        {
                            totalAllowance = totalAllowance + objModRecord.AMT_EE;
                        }
                    }

                    // Only the exact code PCB is excluded here, so a negative row whose code
                    // merely starts with PCB is counted. Deductions add up as negative numbers.
                    if (objModRecord.AMT_EE < 0 && objModRecord.PAYCODE != "PCB")
                    {
                        if (EPayrollSession.sMultiCurrency == "MULTI")
                        {
                            totalDeduction = totalDeduction + objModRecord.FAMOUNT_EE;
                        }
                        else
                        {
                            totalDeduction = totalDeduction + objModRecord.AMT_EE;

                        }
                    }
                    objModRecord = new ModifyRecord();

                }
            }
            // Malaysia splits the totals between multi-currency and single-currency boxes. All
            // other countries share one pair of boxes.
            if (!IS_HIDE_WAGE)
            {
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        txtMultiMyTotalAllowance.Text = string.Format("{0:n2}", totalAllowance);
                        txtMultiMyTotalDeduction.Text = string.Format("{0:n2}", totalDeduction);

                    }
                    else
                    {
                        txtMyTotalAllow.Text = string.Format("{0:n2}", totalAllowance);
                        txtMyTotalDeduct.Text = string.Format("{0:n2}", totalDeduction);

                    }
                }
                else
                {
                    txtTotalAllowance.Text = string.Format("{0:n2}", totalAllowance);
                    txtTotalDeduction.Text = string.Format("{0:n2}", totalDeduction);

                }
            }
            objModListModifyRecord = null;//done all on allowance

            //Gross Wage-START-
            objModRecord = new ModifyRecord();
            objListModifyRecord = new List<ModifyRecord>();
            // The gross wage fills both Malaysia boxes from AMT_EE, whatever the currency mode.
            objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "GROSS_WAGE");
            if (objListModifyRecord.Count > 0)
            {
                objModRecord = objListModifyRecord[0];
            }
            if (!IS_HIDE_WAGE)
            {
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    txtMyGrossWage.Text = string.Format("{0:n2}", objModRecord.AMT_EE);
                    txtMultiMyGrossWage.Text = string.Format("{0:n2}", objModRecord.AMT_EE);
                }
                else
                {
                    txtGrossWage.Text = string.Format("{0:n2}", objModRecord.AMT_EE);//10318
                }
            }
            //Gross Wage-END-

            //Nett Wage-START-
            objModRecord = new ModifyRecord();
            objListModifyRecord = new List<ModifyRecord>();
            // The nett wage row supplies the display amount, a Session value and a hidden ID.
            objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "NETT_WAGE");
            if (objListModifyRecord.Count > 0)
            {
                objModRecord = objListModifyRecord[0];
            }
            if (!IS_HIDE_WAGE)
            {
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    txtMyNetWages.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                    txtMultiMyNettWage.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                }
                else
                {
                    txtNettWage.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                }
                // NETT_WAGE goes into Session as a double only when wages are visible. With hidden
                // wages, any earlier value under that key stays in place.
                Session["NETT_WAGE"] = objModRecord.AMT_EE;
            }
            // hfNetWage receives the NETT_WAGE row's ID even when wages are hidden.
            hfNetWage.Value = objModRecord.ID.ToString();
            //Nett Wage-END-


            //Malaysia Taxable wage - Y1-START-
            objModRecord = new ModifyRecord();
            objListModifyRecord = new List<ModifyRecord>();
            // Y1 and YT taxable wages are displayed only for Malaysia, but the rows are looked up
            // for every country.
            objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "PCB_Y1_WAGE");
            if (objListModifyRecord.Count > 0)
            {
                objModRecord = objListModifyRecord[0];
            }
            if (!IS_HIDE_WAGE)
            {
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    txtTaxableWageY1.Text = string.Format("{0:n2}", objModRecord.AMT_EE);
                }
            }
            //Malaysia Taxable wage - Y1-END-

            //Malaysia Taxable wage - YT-START-
            objModRecord = new ModifyRecord();
            objListModifyRecord = new List<ModifyRecord>();
            objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "PCB_YT_WAGE");
            if (objListModifyRecord.Count > 0)
            {
                objModRecord = objListModifyRecord[0];
            }
            if (!IS_HIDE_WAGE)
            {
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    txtTaxableWageYT.Text = string.Format("{0:n2}", objModRecord.AMT_EE);
                }
            }
            //Malaysia Taxable wage - YT-END-
            if (!IS_HIDE_WAGE)
            {
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    if (!string.IsNullOrEmpty(txtTaxableWageYT.Text.ToString()) || !string.IsNullOrEmpty(txtTaxableWageYT.Text.ToString()))
                    {
                        // The total re-parses the two formatted boxes, and decimal.Parse accepts
                        // group separators, so 1,000.00 plus 250.50 gives 1,250.50. This depends
                        // on both boxes having been filled above in the same culture.
                        txtTotalTaxableWage.Text = string.Format("{0:n2}", decimal.Parse(txtTaxableWageY1.Text.ToString()) + decimal.Parse(txtTaxableWageYT.Text.ToString()));
                    }
                    else
                    {
                        txtTotalTaxableWage.Text = string.Format("{0:n2}", 0);
                    }
                }
            }


            //////////Nple & Absent working day-START-
            List<ModifyRecord> modfinalList = new List<ModifyRecord>();
            List<ModifyRecord> listnplabsday = new List<ModifyRecord>();
            List<ModifyRecord> nnlist = new List<ModifyRecord>();

            // No-pay and absence rows are collected from NPL_DAY, NPL_HOUR and ABSENT, in that
            // order.
            listnplabsday = listData.FindAll(x => x.TRANSTYPE == "NPL_DAY");
            if (listnplabsday.Count > 0)
            {
                for (int i = 0; i < listnplabsday.Count; i++)
                {
                    nnlist.Add(listnplabsday[i]);
                }
            }

            listnplabsday = new List<ModifyRecord>();
            listnplabsday = listData.FindAll(x => x.TRANSTYPE == "NPL_HOUR");
            if (listnplabsday.Count > 0)
            {
                for (int i = 0; i < listnplabsday.Count; i++)
                {
                    nnlist.Add(listnplabsday[i]);
                }
            }

            listnplabsday = new List<ModifyRecord>();
            listnplabsday = listData.FindAll(x => x.TRANSTYPE == "ABSENT");
            if (listnplabsday.Count > 0)
            {
                for (int i = 0; i < listnplabsday.Count; i++)
                {
                    nnlist.Add(listnplabsday[i]);
                }
            }

            // Rows are regrouped by the last character of PAYCODE: C first, then L, N and O, each
            // group keeping its collection order. Codes ABSN, NPLC and NPLL therefore come out as
            // NPLC, NPLL, ABSN. A row ending in any other character is left out of both the grid
            // and the total.
            if (nnlist.Count > 0)
            {
                for (int i = 0; i < nnlist.Count; i++)
                {
                    if (nnlist[i].PAYCODE.Substring(nnlist[i].PAYCODE.Length - 1, 1) == "C")
                    {
                        modfinalList.Add(nnlist[i]);
                    }
                }
                for (int i = 0; i < nnlist.Count; i++)
                {
                    if (nnlist[i].PAYCODE.Substring(nnlist[i].PAYCODE.Length - 1, 1) == "L")
                    {
                        modfinalList.Add(nnlist[i]);
                    }
                }
                for (int i = 0; i < nnlist.Count; i++)
                {
                    if (nnlist[i].PAYCODE.Substring(nnlist[i].PAYCODE.Length - 1, 1) == "N")
                    {
                        modfinalList.Add(nnlist[i]);
                    }
                }
                for (int i = 0; i < nnlist.Count; i++)
                {
                    if (nnlist[i].PAYCODE.Substring(nnlist[i].PAYCODE.Length - 1, 1) == "O")
                    {
                        modfinalList.Add(nnlist[i]);
                    }
                }
            }

            // The total is taken from the regrouped list, so it matches exactly the rows the grid
            // shows.
            double totNPLAbs = modfinalList.Sum(item => item.AMT_EE);
            gvNplAbsent.DataSource = modfinalList;
            gvNplAbsent.DataBind();
            modfinalList = null;
            nnlist = null;
            listnplabsday = null;
            //////////Nple & Absent working day-END-

            //Overtime-START-
            List<ModifyRecord> objlistOt = new List<ModifyRecord>();
            // The overtime total covers every OVERTIME row, and the grid shows them ordered by NO.
            objlistOt = listData.FindAll(x => x.TRANSTYPE == "OVERTIME");
            double totOt = objlistOt.Sum(item => item.AMT_EE);
            gvOverTime.DataSource = objlistOt.OrderBy(x => x.NO);
            gvOverTime.DataBind();
            objlistOt = null;
            //Overtime-End-

            //#####################This starts here.  rest day issue.
            List<ModifyRecord> objlistrest = new List<ModifyRecord>();
            List<ModifyRecord> restday = new List<ModifyRecord>();
            objlistrest = listData.FindAll(x => x.TRANSTYPE == "RESTDAY");
            // Rest-day rows are first sorted by PAYCODE. Singapore then reorders them by NO, and
            // because OrderBy is stable, rows with equal NO keep their PAYCODE order. Other
            // countries show them in PAYCODE order.
            objlistrest.Sort((m1, m2) => m1.PAYCODE.CompareTo(m2.PAYCODE));
            double totresdum = objlistrest.Sum(item => item.AMT_EE);

            if (EPayrollSession.Country == "SINGAPORE")
            {
                restday = objlistrest.OrderBy(x => x.NO).ToList();
                gvRestDay.DataSource = restday;
                gvRestDay.DataBind();
            }
            else
            {
                gvRestDay.DataSource = objlistrest;
                gvRestDay.DataBind();
            }


            objlistrest = null;
            restday = null;


            //#####################This ends here.  rest day issue.
            List<ModifyRecord> objlistshift = new List<ModifyRecord>();
            // Shift rows are totalled and shown ordered by NO, in the same way as overtime.
            objlistshift = listData.FindAll(x => x.TRANSTYPE == "SHIFT");
            double totShift = objlistshift.Sum(item => item.AMT_EE);
            gvShift.DataSource = objlistshift.OrderBy(x => x.NO);
            gvShift.DataBind();
            objlistshift = null;

            // The four section totals are shown only when wages are visible. The grids above are
            // bound either way.
            if (!IS_HIDE_WAGE)
            {
                txtTotalNplAbsent.Text = string.Format("{0:n2}", totNPLAbs);
                txtTotalOverTime.Text = string.Format("{0:n2}", totOt);
                txtTotalRestDay.Text = string.Format("{0:n2}", totresdum);
                txtTotalShift.Text = string.Format("{0:n2}", totShift);
            }

            // Each FIXED_* row found sets IsHasChangeFundCode to "T". Nothing in this method sets
            // it back, so the field keeps any earlier value when no such row exists.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                // Singapore stores IDs for fixed CPF EE and ER, FWL, SDF and ANLV_BAL. Without a
                // matching row, the fallback object's ID is stored.
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_CPF_EE");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalCpfEEId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_CPF_ER");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalCpfErId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_FWL");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalFwlId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_SDF");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalSdfId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_ANLV_BAL");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalMsoID.Value = objModRecord.ID.ToString();

            }
            // Malaysia stores IDs for fixed EPF, voluntary, SOCSO, HRD and EIS rows, with the
            // employee and employer sides in separate hidden fields.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_EPF_EE");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalEpfEEId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_EPF_ER");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalEpfERId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_VOL_EE");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalEpfVolEEId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_VOL_ER");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalEpfVolERId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_SOCSO_EE");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalSocEpfEEId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_SOCSO_ER");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalSocEpfERId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_HRD");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalHRDId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_EIS_EE");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalEisEeId.Value = objModRecord.ID.ToString();


                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_EIS_ER");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalEisErId.Value = objModRecord.ID.ToString();
            }
            // Indonesia reuses the Singapore hidden fields for the first four fixed codes, then
            // adds JKN and JP fields for the employee and employer sides.
            if (EPayrollSession.Country == "INDONESIA")
            {
                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_CPF_EE");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalCpfEEId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_CPF_ER");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalCpfErId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_FWL");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalFwlId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_SDF");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalSdfId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_JKNEE");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalJknEeId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_JKNER");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalJknErId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_JPEE");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalJpEeId.Value = objModRecord.ID.ToString();

                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_JPER");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                    IsHasChangeFundCode.Value = "T";
                }
                hfRecalJpErId.Value = objModRecord.ID.ToString();
            }

            // From here on, the voluntary EPF, SOCSO and EIS blocks run for every country, not
            // only Malaysia. Their hidden IDs are stored even when wages are hidden.
            objModRecord = new ModifyRecord();
            objListModifyRecord = new List<ModifyRecord>();
            objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "EPFVOL_EMP");
            if (objListModifyRecord.Count > 0)
            {
                objModRecord = objListModifyRecord[0];
            }
            if (!IS_HIDE_WAGE)
            {
                // Multi-currency mode fills the local and foreign voluntary pairs and seeds the
                // change boxes with CV_AMT. Single-currency mode uses AMT for both.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    txtLocalVolEe.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                    txtLocalVolEr.Text = string.Format("{0:n2}", objModRecord.CV_AMT_ER, 2);
                    txtForeignVolEe.Text = string.Format("{0:n2}", objModRecord.FAMOUNT_EE, 2);
                    txtForeignVolEr.Text = string.Format("{0:n2}", objModRecord.FAMOUNT_ER, 2);
                    txtChangeVolEE.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                    txtChangeVolER.Text = string.Format("{0:n2}", objModRecord.CV_AMT_ER, 2);
                }
                else
                {
                    txtMyVolEE.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                    txtMyVolER.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                    txtChangeVolEE.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                    txtChangeVolER.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                }
            }
            hfVolID.Value = objModRecord.ID.ToString();
            objModRecord = new ModifyRecord();
            objListModifyRecord = new List<ModifyRecord>();
            objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "SOCSO_WAGE");
            if (objListModifyRecord.Count > 0)
            {
                objModRecord = objListModifyRecord[0];
            }
            if (!IS_HIDE_WAGE)
            {
                // The SOCSO wage boxes take AMT_EE in both currency modes; multi-currency mode
                // also fills a separate CV_AMT_EE box.
                txtSocsoWages.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                txtChangeSocsoWage.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    txtMultiMySocsoWage.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                }
            }
            objModRecord = new ModifyRecord();
            objListModifyRecord = new List<ModifyRecord>();
            objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "SOCSO_EMP");
            if (objListModifyRecord.Count > 0)
            {
                objModRecord = objListModifyRecord[0];
            }
            if (!IS_HIDE_WAGE)
            {
                txtSocsoEE.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                txtSocsoER.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                txtChangeSocsoEE.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                txtChangeSocSoER.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                // In multi-currency mode, the change boxes that were just seeded with AMT values
                // are overwritten with the CV_AMT figures.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    txtLocalSoscoEe.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                    txtForeignSocEe.Text = string.Format("{0:n2}", objModRecord.FAMOUNT_EE, 2);
                    txtLocalSoscoEr.Text = string.Format("{0:n2}", objModRecord.CV_AMT_ER, 2);
                    txtForeignSocsoEr.Text = string.Format("{0:n2}", objModRecord.FAMOUNT_ER, 2);
                    txtChangeSocsoEE.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                    txtChangeSocSoER.Text = string.Format("{0:n2}", objModRecord.CV_AMT_ER, 2);
                }
            }
            hfSocsoID.Value = objModRecord.ID.ToString();
            objModRecord = new ModifyRecord();
            objListModifyRecord = new List<ModifyRecord>();
            objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "EIS_WAGE");
            if (objListModifyRecord.Count > 0)
            {
                objModRecord = objListModifyRecord[0];
            }
            if (!IS_HIDE_WAGE)
            {
                // The EIS wage boxes follow the same rule as SOCSO wages: AMT_EE always, plus
                // CV_AMT_EE in multi-currency mode.
                txtEisWages.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                txtChangeEisWage.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    txtMultiMyEisWage.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                }
            }
            objModRecord = new ModifyRecord();
            objListModifyRecord = new List<ModifyRecord>();
            objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "EIS_EMP");
            if (objListModifyRecord.Count > 0)
            {
                objModRecord = objListModifyRecord[0];
            }
            if (!IS_HIDE_WAGE)
            {
                txtEisEE.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                txtEisEr.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                txtChangeEisEE.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                txtChangeEisER.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                // As with SOCSO, multi-currency mode replaces the AMT seed in the EIS change boxes
                // with the CV_AMT amounts.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    txtLocalEisEe.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                    txtForeignEisEe.Text = string.Format("{0:n2}", objModRecord.FAMOUNT_EE, 2);
                    txtLocalEisEr.Text = string.Format("{0:n2}", objModRecord.CV_AMT_ER, 2);
                    txtForeignnEisEr.Text = string.Format("{0:n2}", objModRecord.FAMOUNT_ER, 2);
                    txtChangeEisEE.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                    txtChangeEisER.Text = string.Format("{0:n2}", objModRecord.CV_AMT_ER, 2);
                }
            }
            hfEisID.Value = objModRecord.ID.ToString();

            // Indonesia only: JKN and JMP fill both the display boxes and the recalculation boxes,
            // and store their row IDs even when wages are hidden.
            if (EPayrollSession.Country == "INDONESIA")
            {
                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "JKN");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                }
                if (!IS_HIDE_WAGE)
                {
                    txtJknEmployee.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                    txtJknEmployer.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                    txtIndoRecalJKNEE.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                    txtIndoRecalJNKER.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                }
                hfJknID.Value = objModRecord.ID.ToString();
                objModRecord = new ModifyRecord();
                objListModifyRecord = new List<ModifyRecord>();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "JMP");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                }
                if (!IS_HIDE_WAGE)
                {
                    txtPensionEe.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                    txtPensionEr.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);
                    txtIndoRecalJPEE.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                    txtIndoRecalJPER.Text = string.Format("{0:n2}", objModRecord.AMT_ER, 2);

                }
                hfJpID.Value = objModRecord.ID.ToString();
                // JKK and JKM reset objModRecord first. If a code is missing, its box shows 0.00.
                objModRecord = new ModifyRecord();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "JKK");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                }
                if (!IS_HIDE_WAGE)
                {
                    // Only the AMT_EE side of JKK and JKM is displayed, and no hidden ID is kept
                    // for either.
                    txtJKK.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                }
                objModRecord = new ModifyRecord();
                objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "JKM");
                if (objListModifyRecord.Count > 0)
                {
                    objModRecord = objListModifyRecord[0];
                }
                if (!IS_HIDE_WAGE)
                {
                    txtJKM.Text = string.Format("{0:n2}", objModRecord.AMT_EE, 2);
                }
            }
            if (!IS_HIDE_WAGE)
            {//SAVE MALAYSIA TAX,CPF LIST AS STRING FORMAT
                // The multi-currency taxable-wage boxes are filled for every country, using
                // CV_AMT_EE from TOTAL_TAX_WAGE, PCB_Y1_WAGE and PCB_YT_WAGE.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    objModRecord = new ModifyRecord();
                    objListModifyRecord = new List<ModifyRecord>();
                    objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "TOTAL_TAX_WAGE");
                    if (objListModifyRecord.Count > 0)
                    {
                        objModRecord = objListModifyRecord[0];
                    }
                    txtMultiMyTotalTaxableWage.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);

                    objModRecord = new ModifyRecord();
                    objListModifyRecord = new List<ModifyRecord>();
                    objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "PCB_Y1_WAGE");
                    if (objListModifyRecord.Count > 0)
                    {
                        objModRecord = objListModifyRecord[0];
                    }
                    txtMultiMyTaxableWageY1.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);

                    objModRecord = new ModifyRecord();
                    objListModifyRecord = new List<ModifyRecord>();
                    objListModifyRecord = listData.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "PCB_YT_WAGE");
                    if (objListModifyRecord.Count > 0)
                    {
                        objModRecord = objListModifyRecord[0];
                    }
                    txtMultiMyTaxalbeWageYT.Text = string.Format("{0:n2}", objModRecord.CV_AMT_EE, 2);
                }
            }

            // The local references are released. The Session entry set near the top still holds
            // the loaded list after this.
            objModRecord = null;
            nnlist = null;
            listnplabsday = null;
            objListModifyRecord = null;
            listData = null;
            listPaylist = null;
            obj = null;
            // Closing the client ends the service channel opened for the single load call at the
            // start of the method.
            proData.Close();
        }
    }
}
