/*
 * Edits one IR21 parameter record per login user (authorised person, contact details, ERIS
 * start-up date) and, on save, seeds an IR8A parameter row for the login year if that year has
 * none. Page_Load copies the user id and year from the session tokens into the shared item field
 * and hidden inputs. On first load it fills the period list and binds any saved record. Each
 * button handler opens the connection, runs the data methods on DbConn, then closes it. hidUserID
 * acts as the existence flag: BindData sets it when a record loads, and SaveData updates when it
 * is set and inserts when it is empty.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    using IR21ParamItem = Lorrerex.eSolution.ePayroll.Adapters.IR21ParamItem;
    using IR8ParamItem = Lorrerex.eSolution.ePayroll.Adapters.IR8ParamItem;
    using IR21ParamAdapter = Lorrerex.eSolution.ePayroll.Adapters.IR21ParamAdapter;
    using IR8ParamAdapter = Lorrerex.eSolution.ePayroll.Adapters.IR8ParamAdapter;
    using IRASMsgUtil = Lorrerex.eSolution.ePayroll.ImportModule.Class.ImportUtil.MessageUtil;

    public partial class IR21ParameterSetup : EPayrollBasePage
    {
        /// <summary>
        /// SaveData replaces this with a fresh adapter before saving, while BindData and DeleteData
        /// use whichever instance is current.
        /// </summary>
        private IR21ParamAdapter adt = new IR21ParamAdapter();
        /// <summary>
        /// Holds only the login user id and year, refilled from the session on each request, and
        /// read by the period list, BindData, DeleteData and SaveData.
        /// </summary>
        private IR21ParamItem item = new IR21ParamItem();
        protected string syear = string.Empty;

        protected new void Page_Load(object sender, System.EventArgs e)
        {
            // If either token is missing, item stays empty: DeleteData then returns early, and
            // SaveData stops at its login user check.
            if (Session["PayrollToken"] != null && Session["LoginToken"] != null)

            {
                // The upper-cased id becomes both the lookup key in BindData and the stored USERID
                // on insert and delete.
                item.USERID_LOGIN = ((PayrollToken)Session["PayrollToken"]).SUserId.ToUpper().ToString();
                item.YEAR_LOGIN = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Year;
                hidLoginUserID.Value = item.USERID_LOGIN;
                hidLoginYear.Value = item.YEAR_LOGIN;
            }

            if (!IsPostBack)
            {
                FillDDLPeriod();
                // FillDDLPeriod has already filled positions 0 to 11, so this blank entry goes in
                // front of them, and Clear relies on it to select "".
                ddlConvertuptoPeriod.Items.Insert(0, new ListItem("", ""));
                OpenDB();
                BindData(ref DbConn);
                CloseDB();
            }

            base.JqueryConfirmDialog(85);

        }

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            OpenDB();

            // When validation fails nothing is written, but the connection is still closed below.
            if (Page.IsValid)
            {
                SaveData(ref DbConn);
            }
            CloseDB();
        }

        protected void btnDelete_Click(object sender, System.EventArgs e)
        {

            OpenDB();
            DeleteData(ref DbConn);
            // After a successful delete, rebinding finds no row, so the form is cleared and Delete
            // and Cancel are disabled.
            BindData(ref DbConn);
            CloseDB();

        }

        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            OpenDB();
            // Cancel discards unsaved edits by reloading the stored record.
            BindData(ref DbConn);
            CloseDB();
        }

        protected void Clear()
        {
           

            txtFullName.Text = string.Empty;
            txtContactPerson.Text = string.Empty;
            txtDesignation.Text = string.Empty;
            txtERISStartUpDate.Text = string.Empty;
            // Selecting "" only works because Page_Load inserts a blank item into the list.
            ddlConvertuptoPeriod.SelectedValue = string.Empty;
            txtTelePhone.Text = string.Empty;
            txtMobliePhone.Text = string.Empty;
            txtFax.Text = string.Empty;
            txtEmail.Text = string.Empty;
            chkConvertFromPaySw.Checked = false;            
            txtFullName.Focus();
            
        }

        /// <summary>
        /// Builds the IR21 item from the form, taking USERID from hidUserID, so an empty value
        /// marks a record that was never loaded. A non-blank date that Convert.ToDateTime cannot
        /// parse in the current culture throws here.
        /// </summary>
        public IR21ParamItem GetIR21ParamItem()
        {
            IR21ParamItem ir21 = null;

            ir21 = new IR21ParamItem();


            ir21.AUTHORISED_PERSON = txtFullName.Text;
            ir21.CONTACTNAME = txtContactPerson.Text;
            ir21.DESIGNATION = txtDesignation.Text;
            ir21.MOBILE = txtMobliePhone.Text;
            ir21.TELEPHONE = txtTelePhone.Text;
            ir21.FAX = txtFax.Text;
            ir21.EMAIL = txtEmail.Text;
            ir21.USERID = hidUserID.Value;
            if (txtERISStartUpDate.Text == string.Empty)
            {
                ir21.ERIS_DATE = null;
            }
            else
            {
                ir21.ERIS_DATE = Convert.ToDateTime(txtERISStartUpDate.Text);
            }
            return ir21;
        }

        private void FillDDLPeriod()
        {
            syear = item.YEAR_LOGIN;
            

            for (int m = 1; m <= 12; m++)
            {
                
                 // For login year "2015", m = 3 gives "201503", so the list runs "201501" to
                 // "201512".
                 string smonth = syear + m.ToString().PadLeft(2,'0');
                 ddlConvertuptoPeriod.Items.Insert(m-1, new ListItem(smonth, smonth));
            }
        }

        public void BindData(ref DbConnect prmDbConn)
        {

            bool status;

            IR21ParamItem aItem = new IR21ParamItem();

            aItem.USERID_LOGIN = item.USERID_LOGIN;
            

            // Looks the record up by login user. A successful call that finds nothing leaves
            // aItem.USERID empty, which the else branch below treats as "no record".
            status = adt.GetIR21ParamItems(ref prmDbConn, false, aItem.USERID_LOGIN, ref aItem);

            if (status != true)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
            }
            else
            {
                if (!string.IsNullOrEmpty(aItem.USERID))
                {

                    txtFullName.Text = aItem.AUTHORISED_PERSON;
                    txtContactPerson.Text = aItem.CONTACTNAME;
                    txtDesignation.Text = aItem.DESIGNATION;
                    txtMobliePhone.Text = aItem.MOBILE;
                    txtTelePhone.Text = aItem.TELEPHONE;
                    txtFax.Text = aItem.FAX;
                    txtEmail.Text = aItem.EMAIL;

                    if (aItem.ERIS_DATE != null)
                    {
                        // Shown as a culture short date, which GetIR21ParamItem later parses back
                        // with the same culture.
                        txtERISStartUpDate.Text = Convert.ToDateTime(aItem.ERIS_DATE).ToShortDateString();
                    }
                    else
                    {
                        txtERISStartUpDate.Text = string.Empty;
                    }
                    // Setting hidUserID here is what turns the next save into an update rather
                    // than an insert.
                    hidUserID.Value = aItem.USERID;
                    btnDelete.Enabled = true;
                    btnCancel.Enabled = true;

                }
                else
                {
                    Clear();
                    btnDelete.Enabled = false;
                    btnCancel.Enabled = false;
                }
                
            }
        }


        /// <summary>
        /// Supplies fixed defaults for a new IR8A row, with periods derived from the login year:
        /// "2015" gives COMM_PERIOD1 and BONUS_FROM "201501", and COMM_PERIOD2 and BONUS_TO
        /// "201512". CONVERTPERIOD comes from the drop-down and may be the blank entry.
        /// </summary>
        public IR8ParamItem GetIR8ParamItem()
        {
            IR8ParamItem ir8 = null;

            ir8 = new IR8ParamItem();
            ir8.COMPANY_TYPE = "P";
            ir8.COMM_PAYMENT = "M";
            ir8.YEAR_LOGIN = hidLoginYear.Value;
            ir8.COMM_PERIOD1 = ir8.YEAR_LOGIN + "01";
            ir8.COMM_PERIOD2 = ir8.YEAR_LOGIN + "12";
            ir8.BONUS_FROM = ir8.YEAR_LOGIN + "01";
            ir8.BONUS_TO = ir8.YEAR_LOGIN + "12";
            ir8.PAID_1997_1998 = "F";
            ir8.BONUS_PAID_1999 = "F";
            // This parse needs hidLoginYear to hold a year: "2015" gives 31 Dec 2015, while an
            // empty value makes Convert.ToDateTime throw.
            ir8.d1998_BONUS_DECLARED = Convert.ToDateTime((hidLoginYear.Value)  + "-12-31");
            ir8.INCOME_TAX = "F";
            ir8.CONVERTPERIOD = ddlConvertuptoPeriod.SelectedValue;
            ir8.DIRECTOR_APPROVAL = null;
            ir8.d1997_BONUS_DECLARED = null;
            ir8.d1998_BONUS_DECLARED = null;
            ir8.AUTHORISED_PERSON = txtFullName.Text;
            ir8.DESIGNATION = txtDesignation.Text;
          
            if (txtERISStartUpDate.Text == string.Empty)
            {
                ir8.ERIS_DATE = null;
            }
            else
            {
                ir8.ERIS_DATE = Convert.ToDateTime(txtERISStartUpDate.Text);
            }

            

            return ir8;
        }

        public void DeleteData(ref DbConnect prmDbConn)
        {
            item.USERID = item.USERID_LOGIN;
            // Returns silently when no record is loaded or no login user is known.
            if (hidUserID.Value == string.Empty || string.IsNullOrEmpty(item.USERID)) return;
            bool status;

          

            status = adt.DeleteIR21ParamTable(ref DbConn, false, item, "IR21PARAM");
            if (status != true)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
            }
            else
            {
                hidUserID.Value = "";
                // The login hidden fields are cleared too, and Page_Load refills them on the next
                // request only when both session tokens exist.
                hidLoginYear.Value = "";
                hidLoginUserID.Value = "";
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            }
        }
        public void SaveData(ref DbConnect prmDbConn)
        {
            bool status = false;
            bool isExist = false;

            adt = new IR21ParamAdapter();
            IR8ParamAdapter ir8adt = new IR8ParamAdapter();

            IR21ParamItem ir21 = GetIR21ParamItem();

            // Checks run in order: authorised person first, then login user, both before any
            // transaction starts.
            if (ir21.AUTHORISED_PERSON == "")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Required full name of authorised person.");
                return;
            }

            IR8ParamItem ir8 = GetIR8ParamItem();
            ir21.USERID_LOGIN = item.USERID_LOGIN;
            // An empty hidUserID leaves USERID empty, which selects the insert branch inside the
            // transaction.
            ir21.USERID = string.IsNullOrEmpty(hidUserID.Value) ? string.Empty : item.USERID_LOGIN;
            ir8.YEAR = hidLoginYear.Value;

            if (string.IsNullOrEmpty(ir21.USERID_LOGIN))
            {
                // Reports through ErrMsg rather than a message box and returns before TransBegin,
                // so no transaction is left open.
                ErrMsg = IRASMsgUtil.REQUIRED_INPUT_USERID;
                return;
            }
            // The IR21 write and the IR8A seeding share this transaction. Any failed status
            // throws, and the catch rolls back, closes the connection and rethrows.
            prmDbConn.TransBegin();

            try
            {

                if (string.IsNullOrEmpty(ir21.USERID))
                {
                    ir21.USERID = ir21.USERID_LOGIN;
                    status = adt.InsertIR21ParamTable(ref DbConn, true, ir21, "IR21PARAM");
                    if (status != true)
                    {
                        throw new Exception(DbConn.ErrMsg);
                    }

                    
                }
                else
                {
                    status = adt.UpdateIR21ParamTable(ref DbConn, true, ir21, "IR21PARAM");
                    if (status != true)
                    {
                        throw new Exception(DbConn.ErrMsg);
                    }
                }

                // The IR8A row is only inserted when the year has none, and an existing row for
                // that year is left unchanged.
                if (!string.IsNullOrEmpty(ir8.YEAR))
                {
                    status = ir8adt.IsExistRecord(ref DbConn, true, "IR8APARA", "YEAR", ir8.YEAR, ref isExist);
                    if (status != true)
                    {
                        throw new Exception(DbConn.ErrMsg);
                    }
                    if (isExist != true)
                    {
                        status = ir8adt.InsertIR8ParamTable(ref DbConn, true, ir8, "IR8APARA");
                        if (status != true)
                        {
                            throw new Exception(DbConn.ErrMsg);
                        }
                    }
                }
            }
            catch (Exception e)
            {

                prmDbConn.TransRollback();
                CloseDB();
                throw(e);
            }
            finally
            {
                // The commit depends on the last status: on the normal path that is the IR21
                // result, the existence check or the IR8A insert.
                if (status == true)
                {
                    prmDbConn.TransCommit();
                    if (string.IsNullOrEmpty(ir21.USERID))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    }
                    else 
                    {
                        MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    }
                    // Rebinding after the commit sets hidUserID, so later saves on this form
                    // update the record.
                    BindData(ref DbConn);
                }
            }
        }
    }
}
