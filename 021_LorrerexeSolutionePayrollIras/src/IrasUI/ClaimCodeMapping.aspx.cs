/*
 * Lets a user map each claim code of the login year to an IRAS benefit-in-kind category and save
 * those mappings. On first load the codes are read into the grid, and the same table is kept in
 * session as the before-image for auditing. Each row's drop-down is then filled from a fixed list
 * and set from the row's hidden current value. Saving writes each row's selected category back by
 * ID and logs an audit entry per row against the matching session row. It then rebinds, so the
 * grid and the snapshot both show the saved state.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class ClaimCodeMapping : IrasBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // This session key is cleared on every request, postbacks included, before anything
            // else runs.
            Session["success_year_off_assessment"] = null;
            if (!IsPostBack)
            {
                // The connection is opened around the initial bind only; BindClaimCode uses
                // this.DbConn and expects it to be open.
                this.OpenDB();
                this.BindClaimCode();
                this.CloseDB();
            }
        }

        protected void gvClaimCodeMapping_RowCreated(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {

        }

        protected void gvClaimCodeMapping_PreRender(object sender, EventArgs e)
        {
        }

        protected void BindClaimCode()
        { 
            CommonAdapter adp = new CommonAdapter();
            DataTable dt = new DataTable();
            CommonClass item = new CommonClass();
            // The year filter comes from the login token in session, trimmed, so the grid only
            // lists that year's claim codes.
            item.sYear = ((LoginToken)Session["LoginToken"]).Year.ToString().Trim();

            // On failure the error is shown and the grid and drop-downs are left unbound for this
            // request.
            if (!adp.GetClaimCode(ref this.DbConn, false, item, ref dt))
            { 
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, adp.ErrMsg);
                this.CloseDB();
                return;
            }
            this.gvClaimCodeMapping.DataSource = dt;
            this.gvClaimCodeMapping.DataBind();

            // The bound table is stored so that btnSave_Click can pair grid row i with table row i
            // as the before-values for the audit. This relies on the grid showing the table rows
            // in the same order.
            Session["old_object"] = dt;

            // Must run after DataBind, because it walks the rows the bind just created.
            this.BindBIf();
        }

        protected void BindBIf()
        {
            System.Collections.Generic.Dictionary<string, string> arrSource = new System.Collections.Generic.Dictionary<string, string>();
            // The empty key gives every drop-down a blank choice, which is also the fallback
            // selection for unknown values.
            arrSource.Add("", "");
            arrSource.Add("CAR_BENEFIT", "CAR BENEFIT");
            arrSource.Add("CLUD_FEE", "CLUB FEE");
            arrSource.Add("DRIVER", "DRIVER");
            arrSource.Add("EDUCATIOANL_EXPENSE", "EDUCATIONAL EXPENSE");
            arrSource.Add("FREE_HOLIDAY", "FREE HOLIDAY");
            arrSource.Add("INTEREST_PAYMENT", "INTEREST PAYMENT");
            arrSource.Add("LIFE_INSURANCE", "LIFE INSURANCE");
            arrSource.Add("NON_MONETORY_AWARD", "NON MONETORY AWARD");
            arrSource.Add("OTHER_BENEFIT", "OTHER BENEFIT");
            arrSource.Add("AV_RENT_EMPLOYEE", "RENT PAID BY EMPLOYEE");
            arrSource.Add("VEHICLE_COST", "VEHICLE COSTS");
            arrSource.Add("COST_OF_HOME", "HOME LEAVE PASSAGE");
            arrSource.Add("ASSET_GAIN", "ASSET GAINS");

            for (int i = 0; i < this.gvClaimCodeMapping.Rows.Count; i++)
            {
                System.Web.UI.WebControls.DropDownList ddlBenefitInKind = (System.Web.UI.WebControls.DropDownList)this.gvClaimCodeMapping.Rows[i].FindControl("ddlBenefitInKind");
                ddlBenefitInKind.DataSource = arrSource;
                ddlBenefitInKind.DataTextField = "Value";
                ddlBenefitInKind.DataValueField = "Key";
                ddlBenefitInKind.DataBind();

                string sBif = ((System.Web.UI.WebControls.HiddenField)gvClaimCodeMapping.Rows[i].FindControl("hfBik")).Value.Trim();
                // Setting a SelectedValue that is not in the list would fail, so an unknown stored
                // value falls back to the blank item. For example, a hidden "DRIVER" selects
                // DRIVER, while "XYZ" selects "".
                ddlBenefitInKind.SelectedValue = ddlBenefitInKind.Items.FindByValue(sBif) == null ? "" : sBif;
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        { 
            this.OpenDB();
            CommonAdapter adp = new CommonAdapter();
            Lorrerex.eSolution.ePayroll.Adapters.AuditAdapter aAdp = new AuditAdapter(PayrollSession.sUserId, LoginSession.Period, LoginSession.Cycle, LoginSession.EmpNo);

            // The snapshot from the last bind supplies the before-values for each row's audit
            // entry.
            System.Data.DataTable sData = (Session["old_object"] != null ? (System.Data.DataTable)Session["old_object"] : null);
            for (int i = 0; i < gvClaimCodeMapping.Rows.Count; i++)
            { 
                // The row's ID comes from the grid's data keys and is converted to int for the
                // where clause.
                object id = gvClaimCodeMapping.DataKeys[i].Values["ID"];
                System.Web.UI.WebControls.DropDownList ddlBenefitInKind = (System.Web.UI.WebControls.DropDownList)gvClaimCodeMapping.Rows[i].FindControl("ddlBenefitInKind");

                System.Collections.Generic.Dictionary<string, object> keyValuePairs = new System.Collections.Generic.Dictionary<string, object>();
                System.Collections.Generic.Dictionary<string, object> keyValuePairsWhere = new System.Collections.Generic.Dictionary<string, object>();
                keyValuePairs.Add("IRAS_MAPCODE", ddlBenefitInKind.SelectedValue);
                keyValuePairsWhere.Add("ID", Convert.ToInt32(id));

                // Only IRAS_MAPCODE is set, for the single CODE row whose ID matches. The loop
                // stops at the first failing row, and rows handled before it have already been
                // written.
                if (!adp.UpdateTable(ref this.DbConn, false, "CODE", keyValuePairs, keyValuePairsWhere, "", "", "", ""))
                {
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                    return;
                }

                //audit
                System.Web.UI.WebControls.Label lblCode = (System.Web.UI.WebControls.Label)gvClaimCodeMapping.Rows[i].FindControl("lblCode");
                string code = lblCode.Text;

                Lorrerex.eSolution.ePayroll.BO.Audit auditTrail = new Lorrerex.eSolution.ePayroll.BO.Audit();
                auditTrail.Description = "YEAR : " + LoginSession.Year;
                auditTrail.Operation = "UPDATE";
                auditTrail.Otherdesciption = "Update Claim Code Mapping: " + code;
                auditTrail.TableName = "CODE";

                // The audit gets the new value map together with the snapshot row at the same
                // index, so it can record the old and new mapping.
                this.InsertAuditTrail(keyValuePairs, auditTrail, aAdp, sData.Rows[i]);

            }

            // Rebinding reloads the grid and replaces the session snapshot, so the next save
            // audits against the values just saved.
            this.BindClaimCode();
            this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Save);
            this.CloseDB();
        }
    }
}
