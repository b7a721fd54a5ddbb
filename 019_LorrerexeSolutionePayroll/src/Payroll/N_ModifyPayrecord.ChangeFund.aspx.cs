/*
 * Collects the statutory fund contribution amounts an operator re-entered on the payroll modify
 * page and saves them as one batch. ChangeFundSave picks a block by the exact session country
 * string (MALAYSIA, SINGAPORE or INDONESIA). In that block, each text box and its hidden ID field
 * become a ModifyRecord, which goes through GetDefaultValue and is appended to a list. The whole
 * list then goes to SaveModifyPayRecordUpdateFundContribution in one call, with the page's
 * accesstoken. Within a block the list starts with a year-to-date summary record, then mostly
 * single-amount FIXED_ records, then records that carry both an employee and an employer amount.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Solution.Shared;
using Payroll;
using Lorrerex.Web;
using System.Net.Security;
using System.Web.Configuration;
using Newtonsoft.Json;
using Lorrerex.eSolution.ePayroll.BO;

#endregion

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    #region Class N_ModifyPayrecord

    public partial class N_ModifyPayrecord : EPayrollBasePage
    {

        protected void ChangeFundSave()
        {
            List<ModifyRecord> modifyrec = new List<ModifyRecord>();
            ModifyRecord mdyrec = new ModifyRecord();
            // One client serves all three countries. It is created before any branching and is
            // used only in the try block at the end.
            var objDal = new SingaporePayEngineService.SingaporePayEngineBALClient();

            mdyrec.PERIOD = PERIOD;
            mdyrec.CYCLE = CYCLE;
            // Malaysia reads the employee from its own drop-down, and every other country reads
            // ddlEmpNo.
            mdyrec.EMP_NO = (EPayrollSession.Country == "MALAYSIA") ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;


            // For Malaysia
            if (EPayrollSession.Country == "MALAYSIA")
            {
                // Malaysia adds 14 records. The summary record holds both EPF boxes; for example,
                // entering 120.50 and 156.65 gives AMT_EE 120.50 and AMT_ER 156.65 here.
                mdyrec = new ModifyRecord();
                mdyrec.PAYCODE = "YtdEmployeeCpfAndEmployerCPfUpdate";
                mdyrec.AMT_EE = (txtChangeEpfEE.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtChangeEpfEE.Text);
                mdyrec.AMT_ER = (txtChangeEpfEr.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtChangeEpfEr.Text);
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                // Each FIXED_ record holds a single amount in AMT_EE, with AMT_ER set to 0, and
                // takes its ID from the matching hfRecal hidden field.
                mdyrec = new ModifyRecord();
                mdyrec.AMT_EE = (txtChangeEpfEE.Text == string.Empty) ? 0 : Convert.ToDouble(txtChangeEpfEE.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalEpfEEId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalEpfEEId.Value);
                mdyrec.PAYCODE = "FIXED_EPF_EE";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                // The employer EPF box also goes into AMT_EE, because this record has only one
                // amount; with the example above, FIXED_EPF_ER gets AMT_EE 156.65.
                mdyrec = new ModifyRecord();
                mdyrec.AMT_EE = (txtChangeEpfEr.Text == string.Empty) ? 0 : Convert.ToDouble(txtChangeEpfEr.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalEpfERId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalEpfERId.Value);
                mdyrec.PAYCODE = "FIXED_EPF_ER";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);


                // The SOCSO, EIS and voluntary pairs repeat the same shape: employee box and
                // employer box each get their own FIXED_ record, and the amount always sits in
                // AMT_EE.
                mdyrec = new ModifyRecord();
                mdyrec.AMT_EE = (txtChangeSocsoEE.Text == string.Empty) ? 0 : Convert.ToDouble(txtChangeSocsoEE.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalSocEpfEEId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalSocEpfEEId.Value);
                mdyrec.PAYCODE = "FIXED_SOCSO_EE";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                mdyrec.AMT_EE = (txtChangeSocSoER.Text == string.Empty) ? 0 : Convert.ToDouble(txtChangeSocSoER.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalSocEpfERId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalSocEpfERId.Value);
                mdyrec.PAYCODE = "FIXED_SOCSO_ER";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                mdyrec.AMT_EE = (txtChangeEisEE.Text == string.Empty) ? 0 : Convert.ToDouble(txtChangeEisEE.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalEisEeId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalEisEeId.Value);
                mdyrec.PAYCODE = "FIXED_EIS_EE";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                mdyrec.AMT_EE = (txtChangeEisER.Text == string.Empty) ? 0 : Convert.ToDouble(txtChangeEisER.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalEisErId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalEisErId.Value);
                mdyrec.PAYCODE = "FIXED_EIS_ER";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                // The voluntary boxes default to 0.00 rather than 0 when empty; both give the same
                // double value.
                mdyrec = new ModifyRecord();
                mdyrec.AMT_EE = (txtChangeVolEE.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtChangeVolEE.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalEpfVolEEId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalEpfVolEEId.Value);
                mdyrec.PAYCODE = "FIXED_VOL_EE";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                mdyrec.AMT_EE = (txtChangeVolER.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtChangeVolER.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalEpfVolERId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalEpfVolERId.Value);
                mdyrec.PAYCODE = "FIXED_VOL_ER";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);
                mdyrec = new ModifyRecord();
                // HRD has one box and no employee/employer pair, so it produces a single FIXED_
                // record.
                mdyrec.AMT_EE = (txtChangeHrd.Text == string.Empty) ? 0 : Convert.ToDouble(txtChangeHrd.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalHRDId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalHRDId.Value);
                mdyrec.PAYCODE = "FIXED_HRD";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                // The combined records reread the same boxes as the FIXED_ records but take their
                // IDs from a second set of hidden fields. Each box therefore feeds two records:
                // with the example, EPF_EMP gets 120.50 and 156.65.
                mdyrec = new ModifyRecord();
                mdyrec.AMT_EE = (txtChangeEpfEE.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtChangeEpfEE.Text);
                mdyrec.AMT_ER = (txtChangeEpfEr.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtChangeEpfEr.Text);
                mdyrec.ID = (hfEpfID.Value == string.Empty) ? 0 : Convert.ToInt32(hfEpfID.Value);
                mdyrec.PAYCODE = "EPF_EMP";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                // SOCSO_EMP pairs the two SOCSO boxes, which were already sent separately as
                // FIXED_SOCSO_EE and FIXED_SOCSO_ER.
                mdyrec.AMT_EE = (txtChangeSocsoEE.Text == string.Empty) ? 0 : Convert.ToDouble(txtChangeSocsoEE.Text);
                mdyrec.AMT_ER = (txtChangeSocSoER.Text == string.Empty) ? 0 : Convert.ToDouble(txtChangeSocSoER.Text);
                mdyrec.ID = (hfSocsoID.Value == string.Empty) ? 0 : Convert.ToInt32(hfSocsoID.Value);
                mdyrec.PAYCODE = "SOCSO_EMP";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);


                mdyrec = new ModifyRecord();
                // EPFVOL_EMP pairs the voluntary boxes, using hfVolID rather than the
                // hfRecalEpfVol IDs.
                mdyrec.AMT_EE = (txtChangeVolEE.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtChangeVolEE.Text);
                mdyrec.AMT_ER = (txtChangeVolER.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtChangeVolER.Text);
                mdyrec.ID = (hfVolID.Value == string.Empty) ? 0 : Convert.ToInt32(hfVolID.Value);
                mdyrec.PAYCODE = "EPFVOL_EMP";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                // HRD is the one Malaysian combined record that keeps its amount in AMT_ER.
                // FIXED_HRD above put the same value in AMT_EE.
                mdyrec.AMT_ER = (txtChangeHrd.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtChangeHrd.Text);
                mdyrec.AMT_EE = 0;
                mdyrec.ID = (hfHrdID.Value == string.Empty) ? 0 : Convert.ToInt32(hfHrdID.Value);
                mdyrec.PAYCODE = "HRD";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);
            }
            // For Singapore
            if (EPayrollSession.Country == "SINGAPORE")
            {
                // The Singapore summary record reads the CPF recalculation boxes. The Indonesia
                // block builds the same record from its own boxes.
                mdyrec = new ModifyRecord();
                // This summary record is the first of the 11 records Singapore adds.
                mdyrec.PAYCODE = "YtdEmployeeCpfAndEmployerCPfUpdate";
                mdyrec.AMT_EE = (txtRecalCPFEE.Text == string.Empty) ? 0 : Convert.ToDouble(txtRecalCPFEE.Text);
                mdyrec.AMT_ER = (txtRecalCPFER.Text == string.Empty) ? 0 : Convert.ToDouble(txtRecalCPFER.Text);
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                // This record sets no amount or ID here. It carries the txtRecalCpfOW and
                // txtRecalCpfAW values in CpfOwWage and CpfAwWage under its own paycode.
                mdyrec.PAYCODE = "recalCpfOwAW";
                mdyrec.CpfOwWage = (txtRecalCpfOW.Text == string.Empty) ? 0 : Convert.ToDouble(txtRecalCpfOW.Text);
                mdyrec.CpfAwWage = (txtRecalCpfAW.Text == string.Empty) ? 0 : Convert.ToDouble(txtRecalCpfAW.Text);
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);


                mdyrec = new ModifyRecord();
                // The CPF boxes feed three records: the summary, these two FIXED_ records, and
                // CPFEMP below. A change to either box therefore appears in all three places.
                mdyrec.AMT_EE = (txtRecalCPFEE.Text == string.Empty) ? 0 : Convert.ToDouble(txtRecalCPFEE.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalCpfEEId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalCpfEEId.Value);
                mdyrec.PAYCODE = "FIXED_CPF_EE";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                mdyrec.AMT_EE = (txtRecalCPFER.Text == string.Empty) ? 0 : Convert.ToDouble(txtRecalCPFER.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalCpfErId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalCpfErId.Value);
                mdyrec.PAYCODE = "FIXED_CPF_ER";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                // FWL, SDF and the txtRecalMSO box each get a FIXED_ record here and a
                // plain-paycode record further down, with amounts in AMT_EE and ER forced to 0.
                mdyrec.AMT_EE = (txtRecalFWL.Text == string.Empty) ? 0 : Convert.ToDouble(txtRecalFWL.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalFwlId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalFwlId.Value);
                mdyrec.PAYCODE = "FIXED_FWL";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                mdyrec.AMT_EE = (txtRecalSDF.Text == string.Empty) ? 0 : Convert.ToDouble(txtRecalSDF.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalSdfId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalSdfId.Value);
                mdyrec.PAYCODE = "FIXED_SDF";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                // The txtRecalMSO box is sent under the FIXED_ANLV_BAL paycode here and ANLV_BAL
                // below, not under any paycode containing its own name.
                mdyrec.AMT_EE = (txtRecalMSO.Text == string.Empty) ? 0 : Convert.ToDouble(txtRecalMSO.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalMsoID.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalMsoID.Value);
                mdyrec.PAYCODE = "FIXED_ANLV_BAL";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                // CPFEMP pairs both CPF boxes and takes its ID from hfCpfID, separate from the two
                // hfRecalCpf IDs used above.
                mdyrec.AMT_EE = (txtRecalCPFEE.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtRecalCPFEE.Text);
                mdyrec.AMT_ER = (txtRecalCPFER.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtRecalCPFER.Text);
                mdyrec.ID = (hfCpfID.Value == string.Empty) ? 0 : Convert.ToInt32(hfCpfID.Value);
                mdyrec.PAYCODE = "CPFEMP";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);


                mdyrec = new ModifyRecord();
                // FWL keeps its amount in AMT_EE, like its FIXED_ counterpart.
                mdyrec.AMT_EE = (txtRecalFWL.Text == string.Empty) ? 0 : Convert.ToDouble(txtRecalFWL.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfFwlId.Value == string.Empty) ? 0 : Convert.ToInt32(hfFwlId.Value);
                mdyrec.PAYCODE = "FWL";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                // SDF keeps its amount in AMT_ER, unlike FIXED_SDF above, which used AMT_EE with
                // the same box.
                mdyrec.AMT_ER = (txtRecalSDF.Text == string.Empty) ? 0 : Convert.ToDouble(txtRecalSDF.Text);
                mdyrec.AMT_EE = 0;
                mdyrec.ID = (hfSdfId.Value == string.Empty) ? 0 : Convert.ToInt32(hfSdfId.Value);
                mdyrec.PAYCODE = "SDF";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

				mdyrec = new ModifyRecord();
                // ANLV_BAL also moves the txtRecalMSO value into AMT_ER, while FIXED_ANLV_BAL used
                // AMT_EE.
                mdyrec.AMT_ER = (txtRecalMSO.Text == string.Empty) ? 0 : Convert.ToDouble(txtRecalMSO.Text);
                mdyrec.AMT_EE = 0;
                mdyrec.ID = (hfMsoID.Value == string.Empty) ? 0 : Convert.ToInt32(hfMsoID.Value);
                mdyrec.PAYCODE = "ANLV_BAL";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);
            }
            // Indonesia reuses the Singapore paycodes and hidden ID fields (CPF, FWL, SDF) but
            // takes the amounts from its own boxes, including for the summary record.
            if (EPayrollSession.Country == "INDONESIA")
            {
                // Indonesia adds 14 records, starting with this summary from its own employee and
                // employer boxes.
                mdyrec = new ModifyRecord();
                mdyrec.PAYCODE = "YtdEmployeeCpfAndEmployerCPfUpdate";
                mdyrec.AMT_EE = (txtIndoRecalEE.Text == string.Empty) ? 0 : Convert.ToDouble(txtIndoRecalEE.Text);
                mdyrec.AMT_ER = (txtIndoRecalER.Text == string.Empty) ? 0 : Convert.ToDouble(txtIndoRecalER.Text);
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                // These records reuse the hfRecalCpf, hfRecalFwl and hfRecalSdf hidden IDs that
                // the Singapore block reads, so these fields must hold the Indonesian record IDs
                // when this block runs.
                mdyrec.AMT_EE = (txtIndoRecalEE.Text == string.Empty) ? 0 : Convert.ToDouble(txtIndoRecalEE.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalCpfEEId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalCpfEEId.Value);
                mdyrec.PAYCODE = "FIXED_CPF_EE";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                mdyrec.AMT_EE = (txtIndoRecalER.Text == string.Empty) ? 0 : Convert.ToDouble(txtIndoRecalER.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalCpfErId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalCpfErId.Value);
                mdyrec.PAYCODE = "FIXED_CPF_ER";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                // txtIndoRecalFunction feeds both FIXED_FWL and FWL, and txtIndoRecalJst feeds
                // both FIXED_SDF and SDF. Each value goes into the same slots the Singapore block
                // uses.
                mdyrec.AMT_EE = (txtIndoRecalFunction.Text == string.Empty) ? 0 : Convert.ToDouble(txtIndoRecalFunction.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalFwlId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalFwlId.Value);
                mdyrec.PAYCODE = "FIXED_FWL";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                mdyrec.AMT_EE = (txtIndoRecalJst.Text == string.Empty) ? 0 : Convert.ToDouble(txtIndoRecalJst.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalSdfId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalSdfId.Value);
                mdyrec.PAYCODE = "FIXED_SDF";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                // Both CPFEMP amounts come from the Indonesian boxes, so they match the
                // FIXED_CPF_EE and FIXED_CPF_ER records above and the summary record.
                mdyrec.AMT_EE = (txtIndoRecalEE.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtIndoRecalEE.Text);
                mdyrec.AMT_ER = (txtIndoRecalER.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtIndoRecalER.Text);
                mdyrec.ID = (hfCpfID.Value == string.Empty) ? 0 : Convert.ToInt32(hfCpfID.Value);
                mdyrec.PAYCODE = "CPFEMP";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);


                mdyrec = new ModifyRecord();
                // FWL keeps its amount in AMT_EE, the same slot as FIXED_FWL above.
                mdyrec.AMT_EE = (txtIndoRecalFunction.Text == string.Empty) ? 0 : Convert.ToDouble(txtIndoRecalFunction.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfFwlId.Value == string.Empty) ? 0 : Convert.ToInt32(hfFwlId.Value);
                mdyrec.PAYCODE = "FWL";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                // SDF keeps its amount in AMT_ER, while FIXED_SDF above used AMT_EE for the same
                // box.
                mdyrec.AMT_ER = (txtIndoRecalJst.Text == string.Empty) ? 0 : Convert.ToDouble(txtIndoRecalJst.Text);
                mdyrec.AMT_EE = 0;
                mdyrec.ID = (hfSdfId.Value == string.Empty) ? 0 : Convert.ToInt32(hfSdfId.Value);
                mdyrec.PAYCODE = "SDF";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                // The JKN and JP boxes come in employee/employer pairs. Each box gets its own
                // FIXED_ record with the amount in AMT_EE, then JKN and JMP below combine each
                // pair.
                mdyrec.AMT_EE = (txtIndoRecalJKNEE.Text == string.Empty) ? 0 : Convert.ToDouble(txtIndoRecalJKNEE.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalJknEeId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalJknEeId.Value);
                mdyrec.PAYCODE = "FIXED_JKNEE";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                // The employer JKN box is read from txtIndoRecalJNKER, spelled differently from
                // its employee partner, and its ID comes from hfRecalJknErId.
                mdyrec.AMT_EE = (txtIndoRecalJNKER.Text == string.Empty) ? 0 : Convert.ToDouble(txtIndoRecalJNKER.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalJknErId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalJknErId.Value);
                mdyrec.PAYCODE = "FIXED_JKNER";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                mdyrec.AMT_EE = (txtIndoRecalJPEE.Text == string.Empty) ? 0 : Convert.ToDouble(txtIndoRecalJPEE.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalJpEeId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalJpEeId.Value);
                mdyrec.PAYCODE = "FIXED_JPEE";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                mdyrec.AMT_EE = (txtIndoRecalJPER.Text == string.Empty) ? 0 : Convert.ToDouble(txtIndoRecalJPER.Text);
                mdyrec.AMT_ER = 0;
                mdyrec.ID = (hfRecalJpErId.Value == string.Empty) ? 0 : Convert.ToInt32(hfRecalJpErId.Value);
                mdyrec.PAYCODE = "FIXED_JPER";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);


                mdyrec = new ModifyRecord();
                // JKN pairs both JKN boxes with hfJknID. For example, 50 and 200 give AMT_EE 50
                // and AMT_ER 200, while the FIXED_JKNEE and FIXED_JKNER records above hold 50 and
                // 200 in AMT_EE.
                mdyrec.AMT_EE = (txtIndoRecalJKNEE.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtIndoRecalJKNEE.Text);
                mdyrec.AMT_ER = (txtIndoRecalJNKER.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtIndoRecalJNKER.Text);
                mdyrec.ID = (hfJknID.Value == string.Empty) ? 0 : Convert.ToInt32(hfJknID.Value);
                mdyrec.PAYCODE = "JKN";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

                mdyrec = new ModifyRecord();
                // The JP boxes and hfJpID are sent under the JMP paycode, so the paycode does not
                // match the box or field names.
                mdyrec.AMT_EE = (txtIndoRecalJPEE.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtIndoRecalJPEE.Text);
                mdyrec.AMT_ER = (txtIndoRecalJPER.Text == string.Empty) ? 0.00 : Convert.ToDouble(txtIndoRecalJPER.Text);
                mdyrec.ID = (hfJpID.Value == string.Empty) ? 0 : Convert.ToInt32(hfJpID.Value);
                mdyrec.PAYCODE = "JMP";
                mdyrec.TRANSTYPE = "WAGES";
                GetDefaultValue(mdyrec);
                modifyrec.Add(mdyrec);

            }
            // This is the only call that reaches the service. Everything above only builds
            // objects, so a parse failure above means the service is never called.
            try
            {	
                // All records for the chosen country go in a single call, in the order they were
                // added.
                objDal.SaveModifyPayRecordUpdateFundContribution(modifyrec, accesstoken);
                modifyrec = null;
            }
            catch (Exception ex)
            {
                // A service failure is rethrown to the page's caller; nothing is logged or shown
                // to the user here.
                throw ex;
            }

        }

    }


    #endregion
}
