/*
 * Clears IRAS data for the logged-in payroll year after the user ticks one or more item types in
 * the chkIras check box list. Page_Load runs on every request and fills the shared item object
 * with company, year, period, date range and user values. It stops early with a redirect or a
 * registration-number dialog when no usable company is set. btnOk_Click turns the ticked items
 * into item.sPARAM, opens the connection, and for each company gets its employee numbers from
 * GetRemoveEmployeeByQuery, calls DeleteERAS and writes an audit row. The click handler therefore
 * relies on Page_Load having filled item earlier in the same postback.
 */
using System;
using System.Web.UI.WebControls;
using System.Data;
using System.Collections.Generic;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{

    public partial class RemoveEIRAS : IrasBasePage
    {
        //***** Class Objects *****
        private CommonClass item = new CommonClass();

        protected void Page_Load(object sender, EventArgs e)
        {
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            item.sProfileCode = "DEFAULT";
            Session["success_year_off_assessment"] = null;


            //Record UEN number , if UEN number is empty to stop
            if (PayrollSession.IsMcoVersion == "1")
            {
                // In the MCO version, years before 2017 still need a single company, while later
                // years work by registration number and require that number to be set.
                if (Convert.ToInt32(LoginSession.Year) < 2017)
                {
                    if (item.sCompanyCode.ToUpper() == "ALL")
                    {
                        MsgBox.PromptAndRedirectToParent(Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                        return;
                    }
                }
                else
                {

                    item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                    // With no registration number the page opens the setup dialog and returns, so
                    // item keeps only the company and profile codes set above.
                    if (PayrollSession.CompanyRegistrationNumber == string.Empty)
                    {
                        JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.scale, JQueryUIEffectHide.scale, "IRAS_UENSetup.aspx");
                        return;
                    }
                }
            }
            else
            {
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBox.PromptAndRedirectToParent(Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                    return;
                }
            }


            // The SAS-only item is added only on the first load, so postbacks do not add it a
            // second time.
            if (!IsPostBack)
            {
                if (PayrollSession.Customize_Company == "SAS")
                {
                    ListItem li = new ListItem
                    {
                        Text = "Allowance Report",
                        Value = "7"
                    };
                    this.chkIras.Items.Add(li);
                }



            }

            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;

            item.sYear = LoginSession.Year;
            // iIrasYear is one past the payroll year, e.g. 2018 gives 2019; the period strings are
            // the year followed by the month, e.g. 201801 to 201812, and 201701 to 201712 for the
            // previous year.
            item.iIrasYear = Convert.ToInt16(LoginSession.Year) + 1;
            item.sEmpNo = LoginSession.EmpNo;
            item.sCycle = LoginSession.Cycle;
            item.sPeriod = LoginSession.Period;

            // Builds 1 January and 31 December of the year from its numeric parts.
            item.dFromDate = new DateTime(Convert.ToInt32(item.sYear), 1, 1);

            item.dToDate = new DateTime(Convert.ToInt32(item.sYear), 12, 31);
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
            item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            item.sXquery = PayrollSession.XQuery;
            item.sUserID = PayrollSession.sUserId;
            if (string.IsNullOrEmpty(item.sUserID))
            {
                item.sUserID = item.sEmpNo;
            }
            // Overwrites the code read from the token above with the session company code, which
            // may be ALL in the MCO version.
            item.sCompanyCode = PayrollSession.sCompanyCode;
            item.sCountryName = PayrollSession.Country;
            // Only SINGAPORE sets a currency code; other countries leave sCountryCode as
            // CommonClass sets it.
            switch (item.sCountryName)
            {
                case "SINGAPORE":
                    item.sCountryCode = "SGD";
                    break;

            }
            item.sUquery = EMSGlobal.UserQuery();
            this.JqueryConfirmDialog(85);
        }

        protected void btnOk_Click(object sender, EventArgs e)
        {
            bool bProcess = false;
            // Stops at the first ticked item; with none ticked the click shows a warning and ends
            // without touching the database.
            for (int i = 0; i < this.chkIras.Items.Count; i++)
            {
                if (this.chkIras.Items[i].Selected)
                {
                    bProcess = true;
                    break;
                }
            }
            if (!bProcess)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please select at least one of the item.");
                return;
            }

            string strEmployeeList;

            strEmployeeList = string.Empty;
            List<string> ChkedItems = new List<string>();

            for (int i = 0; i < this.chkIras.Items.Count; i++)
            {

                if (chkIras.Items[i].Selected)
                {
                    // Each ticked value is followed by a quote-comma-quote separator, e.g. values
                    // 1 and 3 give 1','3','.
                    item.sPARAM += chkIras.Items[i].Value.ToString() + "','";
                    ChkedItems.Add(chkIras.Items[i].Text.ToString());
                }
            }
            // When the built text contains 1, value 6 is added as well; continuing the example,
            // 1','3','6',' becomes 1','3','6 after the last three characters are trimmed below.
            if (item.sPARAM.Contains("1")) { item.sPARAM += "6','"; }

            Dictionary<string, object> parameterList = new Dictionary<string, object>();
            // The audit parameter holds the ticked item texts joined by commas, not their values.
            parameterList.Add("IRAS_TYPE", string.Join(",", ChkedItems));

            if (item.sPARAM != string.Empty) item.sPARAM = item.sPARAM.Substring(0, (item.sPARAM.Length - 3));
            OpenDB();

            AuditAdapter acAudit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, "");



            // In the MCO version with all companies selected, each company found under the
            // registration number is cleared in turn.
            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
            {
                CommonAdapter adapter = new CommonAdapter();
                DataTable dt = new DataTable();
                if (!adapter.LoadCompanyByUEN(ref DbConn, false, ref dt, PayrollSession.CompanyRegistrationNumber))
                {
                    MsgBoxPayroll(Page, MessageIcon.Info, DbConn.ErrMsg);
                    this.CloseDB();
                    return;
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    CommonAdapter adapterDelete = new CommonAdapter();
                    DataSet dsUpdate = new DataSet();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // item.sCompanyCode is switched for each company so that
                        // GetRemoveEmployeeByQuery and DeleteERAS both act on that company.
                        item.sCompanyCode = dt.Rows[i]["CODE"].ToString().Trim();
                        item.sEmployeeList = GetRemoveEmployeeByQuery();
                        bool bOK = adapterDelete.DeleteERAS(ref DbConn, false, item);
                        // The loop stops at the first failing company; companies before it have
                        // already gone through DeleteERAS and the audit call.
                        if (!bOK)
                        {
                            MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                            this.CloseDB();
                            return;
                        }
                        //Insert in to Audit
                        Audit bo = new Audit();

                        bo.Description = item.sCompanyCode + " - YEAR : " + LoginSession.Year;
                        bo.Operation = "DELETE";
                        bo.Otherdesciption = "Clear E-IRAS";
                        bo.TableName = "CODE";
                        this.InsertAuditTrail(parameterList, bo, acAudit, null);
                    }
                }
                // Sets the code back to ALL so item matches the session selection after the loop.
                item.sCompanyCode = "ALL";
            }
            else
            {
                // The employee list is built before sCompanyCode is reassigned, so it uses the
                // value Page_Load set, which comes from the same session company code.
                item.sEmployeeList = GetRemoveEmployeeByQuery();
                item.sCompanyCode = PayrollSession.sCompanyCode;
                CommonAdapter adapterDelete = new CommonAdapter();
                bool bOK = adapterDelete.DeleteERAS(ref DbConn, false, item);
                if (!bOK)
                {
                    MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                    this.CloseDB();
                    return;
                }


                //Insert in to Audit
                Audit bo = new Audit();

                bo.Description = item.sCompanyCode + " - YEAR : " + LoginSession.Year;
                bo.Operation = "DELETE";
                bo.Otherdesciption = "Clear E-IRAS";
                bo.TableName = "CODE";
                this.InsertAuditTrail(parameterList, bo, acAudit, null);
            }

            this.CloseDB();
            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
        }

        /// <summary>
        /// Joins the employee numbers that GetAllEmployee returns for the current item into one
        /// string, e.g. E01 and E02 give E01','E02. The caller must have opened DbConn first.
        /// </summary>
        protected string GetRemoveEmployeeByQuery()
        {
            CommonAdapter adapter = new CommonAdapter();
            DataTable dt = new DataTable();
            string strEmployeeList = string.Empty;
            string strCompCode = string.Empty;
            bool bOK = false;

            bOK = adapter.GetAllEmployee(ref DbConn, false, item, ref dt);
            if (!bOK)
            {
                // On a query failure the error is shown but an empty string is returned, so the
                // caller still goes on to DeleteERAS with no employee list.
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                return "";
            }
            else
            {


                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        strEmployeeList = strEmployeeList + dt.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                    }
                    // Trims the trailing three-character separator; with no rows the result stays
                    // empty.
                    if (strEmployeeList != string.Empty) strEmployeeList = strEmployeeList.Substring(0, (strEmployeeList.Length - 3));
                }

                return strEmployeeList;
            }
        }

    }
}
