/*
 * Edits the IR21 parameter record that the logged-in user keeps, and seeds a yearly IR8A parameter
 * row when saving. Page_Load copies the user ID and login year from session into hidden fields,
 * and the other methods read those fields instead of the session. On first load it fills the
 * period dropdown and binds any stored record. Each button handler opens the page's shared DbConn,
 * passes it by reference to the matching method and closes it afterwards. SaveData puts the IR21
 * insert or update and the IR8A insert into one transaction, then rebinds the form.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.DataSource;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.WebUtil;

using Lorrerex.eSolution.Shared;
using Lorrerex.eSolution.ePayroll.Adapters;



using Lorrerex.eSolution.Helper;
namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IR21ParameterSetup : EPayrollBasePage
    {
        /// <summary>
        /// Adapter for the IR21PARAM table; SaveData replaces it with a fresh instance before it
        /// writes.
        /// </summary>
        private IR21ParamAdapter adt = new IR21ParamAdapter();
        /// <summary>
        /// Carries only the login user and year to FillDDLPeriod and DeleteData; SaveData and
        /// GetIR21ParamItem use their own local of the same name.
        /// </summary>
        IR21ParamItem item = new IR21ParamItem();
        protected string syear = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs on postbacks too, so the hidden fields are refreshed from session on every
            // request; if either token is missing they keep their posted-back values.
            if (Session["EPayrollToken"] != null && Session["LoginToken"] != null)
            {
                item.USERID_LOGIN = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper().ToString();
                item.YEAR_LOGIN = ((LoginToken)Session["LoginToken"]).Year;

                hidLoginUserID.Value = item.USERID_LOGIN;
                hidLoginYear.Value = item.YEAR_LOGIN;
            }
            if (!IsPostBack)
            {
                FillDDLPeriod();
                // The blank entry is inserted after the twelve periods, so it becomes the first
                // item and means no conversion period; Clear needs it because it selects the empty
                // value.
                ddlConvertuptoPeriod.Items.Insert(0, new ListItem("", ""));
                OpenDB();
                BindData(ref DbConn);
                CloseDB();
            }

            JqueryConfirmDialog(85);
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();
            // The connection is opened before validation, so it is opened and closed even when the
            // page is invalid.
            if (Page.IsValid)
            {
                SaveData(ref DbConn);
            }
            CloseDB();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            OpenDB();
            DeleteData(ref DbConn);
            BindData(ref DbConn);
            CloseDB();
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            // Cancel drops unsaved edits by reloading the stored record into the form.
            BindData(ref DbConn);
            CloseDB();
        }

        /// <summary>
        /// Resets the inputs to the new-record state that BindData shows when no stored row exists.
        /// </summary>
        protected void Clear()
        {
            txtFullName.Text = string.Empty;
            txtContactPerson.Text = string.Empty;
            txtDesignation.Text = string.Empty;
            txtERISStartUpDate.Text = string.Empty;
            ddlConvertuptoPeriod.SelectedValue = string.Empty;
            txtTelePhone.Text = string.Empty;
            txtMobliePhone.Text = string.Empty;
            txtFax.Text = string.Empty;
            txtEmail.Text = string.Empty;
            chkConvertFromPaySw.Checked = false;

            txtFullName.Focus();
        }

        /// <summary>
        /// hidUserID is set by BindData only when a stored row was found, so an empty USERID here
        /// marks a new record.
        /// </summary>
        public IR21ParamItem GetIR21ParamItem()
        {
            IR21ParamItem item = null;
            item = new IR21ParamItem();

            item.AUTHORISED_PERSON = txtFullName.Text;
            item.CONTACTNAME = txtContactPerson.Text;
            item.DESIGNATION = txtDesignation.Text;
            item.MOBILE = txtMobliePhone.Text;
            item.TELEPHONE = txtTelePhone.Text;
            item.FAX = txtFax.Text;
            item.EMAIL = txtEmail.Text;
            item.USERID = hidUserID.Value;

            // An empty date becomes null; any other text is parsed with Convert.ToDateTime under
            // the server culture and throws if it cannot be parsed.
            if (txtERISStartUpDate.Text == string.Empty)
            {
                item.ERIS_DATE = null;
            }
            else
            {
                item.ERIS_DATE = Convert.ToDateTime(txtERISStartUpDate.Text);
            }
            return item;
        }

        private void FillDDLPeriod()
        {

            syear = item.YEAR_LOGIN;

            // Builds twelve entries made of the login year and a two-digit month, used as both
            // text and value; for year Y, month 3 becomes Y03 and the list runs Y01 to Y12.
            for (int i = 1; i <= 12; i++)
            {
                string period = syear + i.ToString().PadLeft(2, '0');
                ddlConvertuptoPeriod.Items.Insert(i - 1, new ListItem(period, period));
            }
        }

        public void BindData(ref DbConnect prmDbConn)
        {
            IR21ParamItem irItem = new IR21ParamItem();
            irItem.USERID_LOGIN = hidLoginUserID.Value;
            // Loads the row for the login user into irItem; a false return means the database call
            // failed, while an empty USERID afterwards means no row exists.
            bool success = this.adt.GetIR21ParamItems(ref prmDbConn, false, irItem.USERID_LOGIN, ref irItem);

            //if not success, display error msg & return
            if (!success)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, this.DbConn.ErrMsg, false);
                return;
            }

            //if got the data
            if (!string.IsNullOrEmpty(irItem.USERID))
            {
                txtFullName.Text = irItem.AUTHORISED_PERSON;
                txtContactPerson.Text = irItem.CONTACTNAME;
                txtDesignation.Text = irItem.DESIGNATION;
                txtMobliePhone.Text = irItem.MOBILE;
                txtTelePhone.Text = irItem.TELEPHONE;
                txtFax.Text = irItem.FAX;
                txtEmail.Text = irItem.EMAIL;
                if (irItem.ERIS_DATE != null)
                {
                    // ToShortDateString uses the server culture, the same culture GetIR21ParamItem
                    // parses back with.
                    txtERISStartUpDate.Text = Convert.ToDateTime(irItem.ERIS_DATE).ToShortDateString();
                }
                else
                {
                    txtERISStartUpDate.Text = string.Empty;
                }

                hidUserID.Value = irItem.USERID;
                // Delete and Cancel are enabled only while a stored record is shown.
                btnDelete.Enabled = true;
                btnCancel.Enabled = true;
            }
            else //set to default (new state)
            {
                Clear();
                btnDelete.Enabled = false;
                btnCancel.Enabled = false;
            }
        }

        /// <summary>
        /// Builds the IR8A row that SaveData inserts when the login year has none: fixed code
        /// values, a first-to-twelfth-month span for the login year, and the form's name,
        /// designation, ERIS date and convert period.
        /// </summary>
        public IR8ParamItem GetIR8ParamItem()
        {
            IR8ParamItem item = null;
            item = new IR8ParamItem();

            item.COMPANY_TYPE = "P";
            item.COMM_PAYMENT = "M";
            // Periods are the hidden year plus a two-digit month, so year Y gives Y01 and Y12.
            item.COMM_PERIOD1 = hidLoginYear.Value + "01";
            item.COMM_PERIOD2 = hidLoginYear.Value + "12";
            item.BONUS_FROM = hidLoginYear.Value + "01";
            item.BONUS_TO = hidLoginYear.Value + "12";
            item.PAID_1997_1998 = "F";
            item.BONUS_PAID_1999 = "F";
            // Convert.ToDateTime throws if hidLoginYear does not hold a year that parses.
            item.d1998_BONUS_DECLARED = Convert.ToDateTime(hidLoginYear.Value + "-12-31");
            item.INCOME_TAX = "F";

            item.CONVERTPERIOD = ddlConvertuptoPeriod.SelectedValue;
            item.DIRECTOR_APPROVAL = null;
            item.d1997_BONUS_DECLARED = null;
            item.d1998_BONUS_DECLARED = null;
            item.AUTHORISED_PERSON = txtFullName.Text;
            item.DESIGNATION = txtDesignation.Text;
            if (txtERISStartUpDate.Text == string.Empty)
            {
                item.ERIS_DATE = null;
            }
            else
            {
                item.ERIS_DATE = Convert.ToDateTime(txtERISStartUpDate.Text);
            }
            return item;
        }

        public void DeleteData(ref DbConnect prmDbConn)
        {
            item.USERID_LOGIN = hidLoginUserID.Value;
            // The row to delete is keyed by the login user ID, not by hidUserID.
            item.USERID = item.USERID_LOGIN;

            // Nothing is deleted when hidUserID is empty, which means BindData found no stored
            // record.
            if (hidUserID.Value == string.Empty) return;

            bool success = this.adt.DeleteIR21ParamTable(ref DbConn, false, item, "IR21PARAM");

            if (!success)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, this.DbConn.ErrMsg, false);
                return;
            }

            // Page_Load fills the two login fields from session again on the next request;
            // hidUserID stays empty until a bind finds a row.
            hidUserID.Value = "";
            hidLoginYear.Value = "";
            hidLoginUserID.Value = "";

            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);

        }

        public void SaveData(ref DbConnect prmDbConn)
        {
            bool success = false;
            bool blnExist = false;

            adt = new IR21ParamAdapter();
            IR8ParamAdapter ir8Adapter = new IR8ParamAdapter();
            IR21ParamItem item = GetIR21ParamItem();

            // With no authorised-person name, only a warning is shown and nothing is written.
            if (item.AUTHORISED_PERSON == "") //if no value insert to full name of authorised person(dynamic)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Required full name of authorised person.", false);
            }
            else
            //if has value inserted to full name of authorised person
            {
                IR8ParamItem ir8Item = GetIR8ParamItem();

                item.USERID_LOGIN = hidLoginUserID.Value;
                // An empty hidUserID marks a new record; otherwise the row keyed by the login user
                // ID is updated.
                item.USERID = string.IsNullOrEmpty(hidUserID.Value) ? string.Empty : item.USERID_LOGIN;
                ir8Item.YEAR = hidLoginYear.Value;

                // Without a login user ID the method sets ErrMsg and returns before any
                // transaction begins.
                if (string.IsNullOrEmpty(item.USERID_LOGIN))
                {
                    ErrMsg = IRASMsgUtil.REQUIRED_INPUT_USERID;
                    return;
                }

                // The IR21 write and the IR8A check and insert share this transaction, so they
                // commit or roll back together.
                prmDbConn.TransBegin();

                try
                {
                    if (string.IsNullOrEmpty(item.USERID))
                    {
                        item.USERID = item.USERID_LOGIN;
                        success = adt.InsertIR21ParamTable(ref DbConn, true, item, "IR21PARAM");
                        if (!success)
                        {
                            throw new Exception(DbConn.ErrMsg);
                        }
                    }
                    else
                    {
                        success = adt.UpdateIR21ParamTable(ref DbConn, true, item, "IR21PARAM");
                        if (!success)
                        {
                            throw new Exception(DbConn.ErrMsg);
                        }
                    }

                    // The IR8A row is inserted only if none exists for the login year; an existing
                    // row stays unchanged.
                    if (!string.IsNullOrEmpty(ir8Item.YEAR))
                    {
                        success = ir8Adapter.IsExistRecord(ref DbConn, true, "IR8APARA", "YEAR", ir8Item.YEAR, ref blnExist);
                        if (!success)
                        {
                            throw new Exception(DbConn.ErrMsg);
                        }

                        if (!blnExist)
                        {
                            success = ir8Adapter.InsertIR8ParamTable(ref DbConn, true, ir8Item, "IR8APARA");
                            if (!success)
                            {
                                throw new Exception(DbConn.ErrMsg);
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // On failure the transaction is rolled back, the connection closed and the
                    // exception passed on to the caller.
                    prmDbConn.TransRollback();
                    this.CloseDB();
                    throw ex;
                }
                finally
                {
                    // success holds the result of the last adapter call, so when the login year is
                    // empty it reflects the IR21 insert or update alone.
                    if (success)
                    {
                        prmDbConn.TransCommit();

                        if (string.IsNullOrEmpty(item.USERID))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                        }
                        else
                        {
                            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                        }

                        // Rebinding reloads the saved row and sets hidUserID, so the next save
                        // takes the update path.
                        BindData(ref DbConn);
                    }
                }
            }
        }
    }
}
