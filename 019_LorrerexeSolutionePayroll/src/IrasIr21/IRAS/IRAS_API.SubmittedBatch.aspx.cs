/*
 * Handles the submitted-batch actions of the IRAS API page. The summary button builds a request
 * from the session user, company code, year, typed user IC and chosen document indicator. It
 * fetches a pivoted employee-detail DataSet through the service client using an access token, then
 * exports the built workbook to PDF or shows "Data not found.". Both batch dropdowns lock the
 * negative option for the "O" batch before calling LoadAPI. The summary link stores its selections
 * in Session before opening the dialog.
 */
using AmplPayroll;
using Aspose.Cells;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web.UI;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Bank;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.IrasApiService;
using Lorrerex.eSolution.ePayroll.Report;
using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.TimeUtil;
using Lorrerex.PayrollCore;
using eSolution.ePayroll.Adapters;
using FlexCel.AspNet;
using FlexCel.Core;
using System.Data.OleDb;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_API : EPayrollBasePage
    {
        #region Declare Variables and Properties

        protected enum ErrorModule
        {
            IR8A,
            IR8S,
            APPENDIX8A,
            IR8B,
            IR8ASUPP
        }

        private string sFormat = string.Empty;
        public string SubmissionType = "";
        private string sCompnayCode = string.Empty;
        private string sYear = string.Empty;
        private string sfilePath = string.Empty;
        private string sCompanyCode = string.Empty;
        private StringBuilder sbErrLog = new StringBuilder();
        private IR8ParamItem itemIR8 = new IR8ParamItem();
        private EMSGlobal adtEG = new EMSGlobal();
        private CommonClass item = new CommonClass();
        private string ZerorizeList = string.Empty;
        private List<StringBuilder> sbList = new List<StringBuilder>();
        private List<string> fileNameLsit = new List<string>();
        private String Api_A8A = string.Empty;
        private String Api_A8B = string.Empty;
        private String Api_IR8A = string.Empty;
        private String Api_IR8S = string.Empty;
        private String Api_A8A_All = string.Empty;
        private String Api_A8B_All = string.Empty;
        private String Api_IR8A_All = string.Empty;
        private String Api_IR8S_All = string.Empty;
        /// <summary>
        /// sizeTotal holds four entries and sizeTotalB six; SizeB repeats the twelve entries of
        /// Size and adds a trailing 9, so the B layouts each carry extra columns.
        /// </summary>
        protected int[] sizeTotal = new int[] { 10, 10, 10, 10 };
        protected int[] Size = new int[] { 1, 12, 40, 4, 8, 8, 12, 12, 12, 12, 9, 9 };
        protected int[] sizeTotalB = new int[] { 10, 10, 10, 10, 10, 10 };
        protected int[] SizeB = new int[] { 1, 12, 40, 4, 8, 8, 12, 12, 12, 12, 9, 9, 9 };
        #endregion

        protected void btnSubmittedReportSummary_Click(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.IrasApiService.IrasApiBALClient _irasBALClient = new Lorrerex.eSolution.ePayroll.IrasApiService.IrasApiBALClient();
            BO.IrasApi irasObj = new BO.IrasApi();
            BO.AccessToken endpoint = GetAccessToken();
            irasObj.USERID = EPayrollSession.sUserId;
            irasObj.COMPANY_CODE = item.sCompanyCode;
            irasObj.YEAR = LoginSession.Year;
            irasObj.USER_IC = txtUserIC.Text;
            // Marks the request as a submitted-batch run; the flag is reset to empty at the end of
            // the handler on both the export and the error path.
            hidSubmitType.Value = "Y";
            irasObj.SUB_STATUS = "Y"; //Submitted
            // The document indicator comes from the submitted-batch dropdown, not from
            // ddlBatchIndi, so both dropdowns must be set for the right batch.
            irasObj.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;
            DataSet _dtds = _irasBALClient.GetEmployeeDetailPivot(irasObj, endpoint);

            FlexCel.Core.ExcelFile xlsNew = CreateReportDetailAll(_dtds);
            String strPrintType = "SubmittedEmployeeListingAPI";

            // A null workbook is treated as no data, so only the error message is shown and
            // nothing is exported.
            if (xlsNew != null)
            {
                this.ExportToPDF(xlsNew, strPrintType);
            }
            else
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Data not found.");
            }
            hidSubmitType.Value = string.Empty;
        }

        protected void ddlBatchIndi_SelectedIndexChanged(object sender, EventArgs e)
        {
            // For the "O" batch the negative option is both unchecked and disabled; any other
            // value only re-enables it and keeps its previous checked state.
            if (ddlBatchIndi.SelectedValue == "O") //Original Batch
            {
                chkIsNegative.Checked = false;
                chkIsNegative.Enabled = false;

            }
            else
            {
                chkIsNegative.Enabled = true;
            }
            // LoadAPI runs after every change, whichever branch ran, so the page reloads with the
            // updated checkbox state.
            LoadAPI();
        }

        protected void ddlSubmittedBatch_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same rule as the batch-indicator dropdown: "O" forces the negative option off and
            // locks it before reloading.
            if (ddlSubmittedBatch.SelectedValue == "O") //Original End of Year
            {
                chkIsNegative.Checked = false;
                chkIsNegative.Enabled = false;
            }
            else
            {
                chkIsNegative.Enabled = true;
            }
            LoadAPI();
        }

        /// <summary>
        /// Returns true only for "1", "3", "4" and "5"; "6", "7", any other string and null all
        /// give false.
        /// </summary>
        private bool IsExampTrue(string value)
        {
            if (value == "1") // ExpSAtt
            {
                return true;
            }
            else if (value == "3") // ExpJackWorks
            {
                return true;
            }
            else if (value == "4") // CRSText
            {
                return true;
            }
            else if (value == "5") // ExecutiveDirector
            {
                return true;
            }
            else if (value == "6")//ForcedLostImpact
            {
                return false;
            }
            else if (value == "7")// Forto
            {
                return false;
            }
            return false;
        }

        protected void liViewIR8ASummary_Click(object sender, EventArgs e)
        {
            string sQueryString = "IRAS_IR8ASummary.aspx?";
            // The popup URL carries no parameters, so the batch indicator and company code are
            // passed through these Session keys and must be set before the dialog opens.
            Session["dt_summary_batchInd"] = ddlBatchIndi.SelectedValue;
            Session["dt_summary_companycode"] = ddlCompanyCodeByRcbNo.SelectedValue;

            this.ShowDialogPopup(this.Page, sQueryString, true);
        }

    }
}
