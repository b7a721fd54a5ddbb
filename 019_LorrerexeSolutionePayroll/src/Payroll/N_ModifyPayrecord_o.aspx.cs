/*
 * Fills the payroll record modification page with an employee's current fund contribution amounts
 * and the IDs of the records behind them. LoadUpdateFundOnly builds a query from the page's period
 * and cycle and the selected employee and trial mode. It asks the pay engine client for that
 * employee's records, then takes the first WAGES record for each pay code in turn. Each matched
 * amount goes into a display text box and usually a recalculation or change box, and each record's
 * ID goes into a hidden field. The session country and the multi-currency setting decide which pay
 * codes are read and which controls are filled. The client is closed once every code has been
 * read.
 */
#region References

using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.SingaporePayEngineService;
using Lorrerex.eSolution.ePayroll.Core;

#endregion

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ModifyPayrecord : EPayrollBasePage
    {
        
        /// <summary>
        /// Reads one batch of records through the given client and spreads them over the page's
        /// text boxes and hidden fields, then closes the client before returning, so the caller
        /// should treat it as finished. Every section uses the same steps: reset oMod and myList,
        /// filter by TRANSTYPE and PAYCODE, keep the first match, write amounts and ID.
        /// </summary>
        protected void LoadUpdateFundOnly(SingaporePayEngineBALClient BAL)
        {
            // oMod holds the record for the pay code being handled and is replaced before each
            // lookup; a fresh instance stands in whenever no record matches.
            BO.ModifyRecord oMod = new BO.ModifyRecord();
            BO.EmployeeQueryItem oQueryItem = new BO.EmployeeQueryItem();
            DataTable oDT = new DataTable();

            // The query names the employee's records for the page's current period and cycle, for
            // the chosen trial mode and the session country.
            oQueryItem.Period = this.PERIOD;
            oQueryItem.Cycle = this.CYCLE;
            // Malaysia reads its own pair of drop-downs (ddlEmpNoMy, ddlTrialModeMy), while every
            // other country, Indonesia included, reads ddlEmpNo and ddlTrialMode. The matching
            // pair must already hold a selection before this runs.
            oQueryItem.EmpNo = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
            oQueryItem.TrialRun = EPayrollSession.Country == "MALAYSIA" ? ddlTrialModeMy.SelectedValue : ddlTrialMode.SelectedValue;
            oQueryItem.Country = EPayrollSession.Country;

            List<BO.ModifyRecord> myList = new List<BO.ModifyRecord>();
            List<BO.ModifyRecord> lstModifyRecord = new List<BO.ModifyRecord>();
            // This is the single service call. All later lookups filter this in-memory list, so
            // nothing after this line goes back to the service until the client is closed.
            lstModifyRecord = BAL.LoadUpdateFundContribution(oQueryItem, this.accesstoken);
            oMod = new BO.ModifyRecord();
            myList = new List<BO.ModifyRecord>();

            // The main contribution row is EPF_EMP for Malaysia and CPFEMP for every other
            // country. Both require TRANSTYPE WAGES, and the chained FindAll calls act as one AND
            // filter.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                //EPF
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "EPF_EMP");
            }
            else
            {
                //For Indonesia, it will always wages, but the main CPF/JKN table will not load the record if it first enter the data
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "CPFEMP");
            }

            // When several records share the pay code, only the first in the order the service
            // returned is used. When none match, oMod stays the newly built ModifyRecord, so the
            // boxes and hidden ID show its default values and nothing throws.
            if (myList.Count > 0)
            {
                oMod = myList[0];
            }


            // In multi-currency mode the first box pair shows the converted amounts (CV_AMT_*) and
            // the second pair the FAMOUNT_* values, and the recalculation boxes start from the
            // converted amounts. This branch does not check the country, so it fills the CPF-named
            // boxes for Malaysia as well.
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                // The {0:n2} format gives two decimals with group separators in the current
                // culture. For example, 1234.5 becomes "1,234.50" under an English culture.
                txtCPFEmployee1.Text = string.Format("{0:n2}", oMod.CV_AMT_EE, 2);
                txtCPFEmployer1.Text = string.Format("{0:n2}", oMod.CV_AMT_ER, 2);
                txtCPFEmployee2.Text = string.Format("{0:n2}", oMod.FAMOUNT_EE, 2);
                txtCPFEmployer2.Text = string.Format("{0:n2}", oMod.FAMOUNT_ER, 2);
                txtRecalCPFEE.Text = string.Format("{0:n2}", oMod.CV_AMT_EE, 2);
                txtRecalCPFER.Text = string.Format("{0:n2}", oMod.CV_AMT_ER, 2);

            }
            else
            {
                // Single-currency amounts come from AMT_EE and AMT_ER. Malaysia writes the same
                // values into the current EPF boxes and the change boxes, so the change boxes
                // begin equal to the stored figures.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    //EPF
                    txtEPfEe.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                    txtEpfEr.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                    txtChangeEpfEE.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                    txtChangeEpfEr.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                }
                else
                {
                    //For Indonesia, it will always wages, but the main CPF/JKN table will not load the record if it first enter the data.
                    txtCPFEmployee2.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                    txtCPFEmployer2.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);

                    //Update for Indonesia - Recal
                    if (EPayrollSession.Country == "INDONESIA")
                    {
                        // Indonesia puts its starting recalculation values into the txtIndoRecal
                        // boxes. Other non-Malaysia countries use the txtRecalCPF boxes.
                        txtIndoRecalEE.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                        txtIndoRecalER.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                    }
                    else
                    {
                        txtRecalCPFEE.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                        txtRecalCPFER.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                    }
                }
            }

            // Both hidden fields receive the same ID whichever branch ran above, so code reading
            // either one gets the main contribution row.
            hfEpfID.Value = oMod.ID.ToString(); // Assign to the original hfCpfID also as the ID is needed for update and insert
            hfCpfID.Value = oMod.ID.ToString();  // Assign to the original hfCpfID also as the ID is needed for update and insert


            // Resetting oMod and myList before each lookup keeps one pay code's record from
            // carrying into the next. Without it, a code with no match would show the previous
            // code's amounts and ID.
            oMod = new BO.ModifyRecord();
            myList = new List<BO.ModifyRecord>();

            // Malaysia looks for TOTAL_EFT and other countries look for TOTAL_CPF. Only the
            // matched row's ID is used.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                //TOTAL EPF
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "TOTAL_EFT");
            }
            else
            {
                //For Indonesia, it will always wages, but the main CPF/JKN table will not load the record if it first enter the data.
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "TOTAL_CPF");
            }
            if (myList.Count > 0)
            {
                oMod = myList[0];
            }
            // Only the total row's ID is kept; none of its amounts are displayed here.
            hfTotalCPF.Value = oMod.ID.ToString();

            oMod = new BO.ModifyRecord();
            myList = new List<BO.ModifyRecord>();

            // Malaysia reads HRD and other countries read SDF. Both results share the display and
            // hidden-field handling below.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                //HRD
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "HRD");
            }
            else
            {
                //For Indonesia, it will always wages, but the main CPF/JKN table will not load the record if it first enter the data
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "SDF");
            }
            if (myList.Count > 0)
            {
                oMod = myList[0];
            }

            // Multi-currency mode shows employer-side values only: the converted amount in the
            // summary and recalculation boxes, and FAMOUNT_ER in txtSDF2. As in the first section,
            // this branch fills the SDF boxes regardless of country.
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                txtSDFSummary1.Text = string.Format("{0:n2}", oMod.CV_AMT_ER, 2);
                txtSDF2.Text = string.Format("{0:n2}", oMod.FAMOUNT_ER, 2);
                txtRecalSDF.Text = string.Format("{0:n2}", oMod.CV_AMT_ER, 2);
            }
            else
            {
                // Malaysia shows the employer HRD amount in both the current and the change box.
                // Other countries show SDF in txtSDF2 and its recalculation box.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    txtHRD.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                    txtChangeHrd.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                }
                else
                {
                    //For Indonesia, it will always wages, but the main CPF/JKN table will not load the record if it first enter the data
                    txtSDF2.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                    txtRecalSDF.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                }
            }
            // The same ID goes to both hfSdfId and hfHrdID, so whichever of the two the save path
            // reads holds the row for this country's code.
            hfSdfId.Value = oMod.ID.ToString(); // Assign to the original hfSdfId also as the ID is needed for update and insert
            hfHrdID.Value = oMod.ID.ToString();


            oMod = new BO.ModifyRecord();
            myList = new List<BO.ModifyRecord>();

            //FWL
            myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FWL");
            // FWL is read for every country, unlike the country-specific codes above.
            if (myList.Count > 0)
            {
                oMod = myList[0];
            }

            // FWL uses the employee-side amounts (CV_AMT_EE and FAMOUNT_EE, or AMT_EE), while SDF
            // above uses the employer side.
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                txtFWLSummary1.Text = string.Format("{0:n2}", oMod.CV_AMT_EE, 2);
                txtFWL2.Text = string.Format("{0:n2}", oMod.FAMOUNT_EE, 2);
                txtRecalFWL.Text = string.Format("{0:n2}", oMod.CV_AMT_EE, 2);
            }
            else
            {
                txtFWL2.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                txtRecalFWL.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
            }
            hfFwlId.Value = oMod.ID.ToString();


            oMod = new BO.ModifyRecord();
            myList = new List<BO.ModifyRecord>();


            //MSO
            myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "ANLV_BAL");
            // The ANLV_BAL record fills the MSO boxes, again from the employee-side amounts, in
            // the same multi-currency or single-currency split as FWL.
            if (myList.Count > 0)
            {
                oMod = myList[0];
            }

            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                txtMSOSummary1.Text = string.Format("{0:n2}", oMod.CV_AMT_EE, 2);
                txtMSO2.Text = string.Format("{0:n2}", oMod.FAMOUNT_EE, 2);
                txtRecalMSO.Text = string.Format("{0:n2}", oMod.CV_AMT_EE, 2);
            }
            else
            {
                txtMSO2.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                txtRecalMSO.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
            }

            hfFwlId.Value = oMod.ID.ToString();

            // For every country except Malaysia, the FIXED_* codes are looked up only to store
            // their IDs in the hfRecal hidden fields. No amounts are shown from them, and a
            // missing code stores the default record's ID.
            if (EPayrollSession.Country != "MALAYSIA")
            {
                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();

                //RECAL CPF EE
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_CPF_EE");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }
                hfRecalCpfEEId.Value = oMod.ID.ToString();

                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();

                //RECAL CPF ER
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_CPF_ER");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }
                hfRecalCpfErId.Value = oMod.ID.ToString();

                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();


                //RECAL FWL
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_FWL");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }
                hfRecalFwlId.Value = oMod.ID.ToString();

                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();

                //RECAL SDF
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_SDF");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }
                hfRecalSdfId.Value = oMod.ID.ToString();

                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();


                //RECAL MSO
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "FIXED_ANLV_BAL");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }
                hfRecalMsoID.Value = oMod.ID.ToString();

                //RECAL NON-MALAYSIA COUNTRIES

                if (EPayrollSession.Country == "INDONESIA")
                {
                    oMod = new BO.ModifyRecord();
                    myList = new List<BO.ModifyRecord>();

                    //RECAL JKN EE
                    myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_JKNEE");
                    if (myList.Count > 0)
                    {
                        oMod = myList[0];
                        // IsHasChangeFundCode becomes "T" as soon as any of the four Indonesian
                        // FIXED_JKN or FIXED_JP codes exists. This method never sets it to
                        // anything else, so when none are found it keeps whatever value it already
                        // had.
                        IsHasChangeFundCode.Value = "T";
                    }
                    hfRecalJknEeId.Value = oMod.ID.ToString();

                    oMod = new BO.ModifyRecord();
                    myList = new List<BO.ModifyRecord>();

                    //RECAL JKN ER
                    myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_JKNER");
                    if (myList.Count > 0)
                    {
                        oMod = myList[0];
                        IsHasChangeFundCode.Value = "T";
                    }
                    hfRecalJknErId.Value = oMod.ID.ToString();


                    oMod = new BO.ModifyRecord();
                    myList = new List<BO.ModifyRecord>();

                    //RECAL JP EE
                    myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_JPEE");
                    if (myList.Count > 0)
                    {
                        oMod = myList[0];
                        IsHasChangeFundCode.Value = "T";
                    }
                    hfRecalJpEeId.Value = oMod.ID.ToString();

                    oMod = new BO.ModifyRecord();
                    myList = new List<BO.ModifyRecord>();

                    //RECAL JP ER
                    myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_JPER");
                    if (myList.Count > 0)
                    {
                        oMod = myList[0];
                        IsHasChangeFundCode.Value = "T";
                    }
                    hfRecalJpErId.Value = oMod.ID.ToString();



                }
            }
            // For Malaysia, the FIXED_* codes for EPF, voluntary EPF, SOCSO, HRD and EIS are
            // looked up only for their IDs. Each ID lands in its own hfRecal hidden field for the
            // save path.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();

                //RECAL EPF EE
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_EPF_EE");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }
                hfRecalEpfEEId.Value = oMod.ID.ToString();

                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();

                //RECAL EPF ER
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_EPF_ER");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }
                hfRecalEpfERId.Value = oMod.ID.ToString();

                //Vol EE
                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();

                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_VOL_EE");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }
                hfRecalEpfVolEEId.Value = oMod.ID.ToString();

                //Vol ER
                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();

                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_VOL_ER");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }
                hfRecalEpfVolERId.Value = oMod.ID.ToString();

                //SOCSO EE
                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();

                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_SOCSO_EE");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }

                hfRecalSocEpfEEId.Value = oMod.ID.ToString();

                //SOCSO ER
                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();

                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_SOCSO_ER");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }

                hfRecalSocEpfERId.Value = oMod.ID.ToString();

                //HRD EE
                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();

                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_HRD");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }
                hfRecalHRDId.Value = oMod.ID.ToString();

                //EIS EE
                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();

                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_EIS_EE");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }
                hfRecalEisEeId.Value = oMod.ID.ToString();

                //EIS ER
                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();

                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES" && x.PAYCODE == "FIXED_EIS_ER");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }
                hfRecalEisErId.Value = oMod.ID.ToString();
            }

            // A second Malaysia-only block handles the SOCSO and EIS contribution rows, which have
            // both display boxes and hidden IDs.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();

                //SOCSO
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "SOCSO_EMP");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }

                if (EPayrollSession.sMultiCurrency == "MULTI")
                {

                }
                else
                {
                    // In single-currency mode, the SOCSO employee and employer amounts go into the
                    // current boxes and the change boxes alike, matching the EPF handling above.
                    txtSocsoEE.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                    txtSocsoER.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                    txtChangeSocsoEE.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                    txtChangeSocSoER.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                }
                hfSocsoID.Value = oMod.ID.ToString();

                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();


                //EIS
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "EIS_EMP");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }

                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                }
                else
                {
                    // EIS follows the same pattern as SOCSO: stored amounts go into the current
                    // and change boxes, and the ID goes into hfEisID below.
                    txtEisEE.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                    txtEisEr.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                    txtChangeEisEE.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                    txtChangeEisER.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                }
                hfEisID.Value = oMod.ID.ToString();
            }

            //VOL EPF
            oMod = new BO.ModifyRecord();
            myList = new List<BO.ModifyRecord>();

            // EPFVOL_EMP is looked up for every country, not only Malaysia, and fills the txtMyVol
            // and txtChangeVol boxes.
            myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "EPFVOL_EMP");
            if (myList.Count > 0)
            {
                oMod = myList[0];
            }
            // When IS_HIDE_WAGE is true, the amount boxes are left as they were. hfVolID is still
            // set, so the record's ID is available even though its amounts stay hidden.
            if (IS_HIDE_WAGE == false)
            {
                txtMyVolEE.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                txtMyVolER.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                txtChangeVolEE.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                txtChangeVolER.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
            }
            hfVolID.Value = oMod.ID.ToString();

            oMod = new BO.ModifyRecord();
            myList = new List<BO.ModifyRecord>();

            // The NETT_WAGE row carries the employee's net wage in AMT_EE.
            myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "NETT_WAGE");
            if (myList.Count > 0)
            {
                oMod = myList[0];
            }

            if (IS_HIDE_WAGE == false)
            {
                // Malaysia shows the net wage in txtMyNetWages and other countries in txtNettWage.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    txtMyNetWages.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                }
                else
                {
                    txtNettWage.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                }
                // The raw AMT_EE value, not the formatted text, goes into session, and only when
                // wages are shown. When IS_HIDE_WAGE is true, any NETT_WAGE value from an earlier
                // load stays in session unchanged.
                Session["NETT_WAGE"] = oMod.AMT_EE;
            }
            hfNetWage.Value = oMod.ID.ToString();

            // Indonesia alone reads JKN and JMP, filling both their display boxes and their
            // Indonesian recalculation boxes.
            if (EPayrollSession.Country == "INDONESIA")
            {
                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();


                //JKN
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "JKN");
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }
                if (IS_HIDE_WAGE == false)
                {
                    // The stored JKN amounts are copied into the txtIndoRecal boxes too, so a
                    // recalculation starts from the current figures.
                    txtJknEmployee.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                    txtJknEmployer.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                    //For Recalculation purpose
                    txtIndoRecalJKNEE.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                    txtIndoRecalJNKER.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                }

                hfJknID.Value = oMod.ID.ToString();

                oMod = new BO.ModifyRecord();
                myList = new List<BO.ModifyRecord>();


                //JP
                myList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "WAGES").FindAll(x => x.PAYCODE == "JMP");
                // The JMP pay code feeds the pension boxes and hfJpID.
                if (myList.Count > 0)
                {
                    oMod = myList[0];
                }

                if (IS_HIDE_WAGE == false)
                {
                    txtPensionEe.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                    txtPensionEr.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                    //For Recalculation purpose
                    txtIndoRecalJPEE.Text = string.Format("{0:n2}", oMod.AMT_EE, 2);
                    txtIndoRecalJPER.Text = string.Format("{0:n2}", oMod.AMT_ER, 2);
                }
                hfJpID.Value = oMod.ID.ToString();
            }
            oMod = null;
            myList = null;
            lstModifyRecord = null;
            oQueryItem = null;
            // Close is the last call; no step needs the client after the single fetch at the
            // start.
            BAL.Close();
        }
    }
}
