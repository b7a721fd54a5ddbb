/*
 * Maintains monthly exchange rates between a chosen source and target currency for each month of
 * the login year, shown in an editable grid. Choosing both currencies and loading reads the rows
 * through CurrencySetupAdapter. When the set is empty or does not hold exactly twelve rows,
 * default rows at rate 1 are inserted and duplicate months are pruned, then the grid is reloaded.
 * Saving writes each grid row back by its ID and records an audit entry for every changed rate.
 * Database work is wrapped in OpenDB and CloseDB, and GetItem must refresh the shared item field
 * before any adapter reads it. For the customized company setting a book-keeping rate column is
 * also shown, saved and audited, and Save is disabled when the database lacks that column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class CurrencySetup : EPayrollBasePage
    {
        #region Global Var
        /// <summary>
        /// Holds the audit writer only while one entry is generated; it is created with the current
        /// connection and transaction and reset to null right after use.
        /// </summary>
        PayrollCore.BusinessLogic.AUDIT auditmain;
        #endregion

        #region Event
        /// <summary>
        /// On first load this clears the cached column check and fills the dropdowns and grid; the
        /// customized-company check then runs on every request, postbacks included.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Clearing these session keys makes PreValidationCheck query the database again
                // once per fresh visit, while later postbacks reuse the cached result.
                Session["IsCurrCheckValid"] = null;
                Session["CurrValidMsg"] = null;
                OpenDB();
                BindDropdown();
                // On first load both dropdowns select the blank item inserted at index 0, so item
                // has empty currencies and BindGridView binds an empty table instead of generating
                // defaults.
                GetItem();
                BindGridView();
                CloseDB();
            }
            if (EPayrollSession.Customize_Company == "CALRILIO")
            {
                // When the check fails, the warning is shown and Save stays disabled for this
                // request.
                bool isValid = PreValidationCheck();
                if (!isValid)
                    btnSave.Enabled = false;
            }
        }

        protected void btnLoadData_Click(object sender, EventArgs e)
        {
            // item is a new instance on every request, so GetItem must copy the dropdown
            // selections into it before they are tested.
            GetItem();
            // A blank currency clears the grid instead of querying, so no default rows are
            // generated for a half-chosen pair.
            if (item.SOURCECUR == string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Source currency required.", false, null);
                gvExRate.DataSource = null;
                gvExRate.DataBind();
            }
            else if (item.TARGETCUR == string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Target currency required.", false, null);
                gvExRate.DataSource = null;
                gvExRate.DataBind();
            }
            else
            {
                OpenDB();
                BindGridView();
                CloseDB();
            }
        }

        /// <summary>
        /// Saves every grid row: it re-reads the stored record by ID, updates EX_RATE (and
        /// BOOK_RATE for the customized company), then writes audit entries comparing the stored
        /// and typed values.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            CurrencySetupAdapter adapter = new CurrencySetupAdapter();
            Dictionary<string, object> fields = new Dictionary<string, object>();
            Dictionary<string, object> param = new Dictionary<string, object>();

            try
            {
                GetItem();
                OpenDB();

                // The first failing read or update shows the database error, closes the connection
                // and stops; rows already handled earlier in the loop are not revisited.
                for (int i = 0; i < gvExRate.Rows.Count; i++)
                {
                    fields = new Dictionary<string, object>();
                    param = new Dictionary<string, object>();
                    DataTable dtExRate = new DataTable();
                    bool result = false;
                    // Indonesia uses its own lookup; both fetch the stored record for the row's ID
                    // taken from the grid's DataKeys.
                    if (EPayrollSession.Country == "INDONESIA")
                    {
                        result = adapter.GetAllCurRateByIDIndo(ref this.DbConn, false, item, ref dtExRate, Convert.ToInt32(gvExRate.DataKeys[i].Values["ID"]));
                    }
                    else
                    {
                        result = adapter.GetAllCurRateByID(ref this.DbConn, false, item, ref dtExRate, Convert.ToInt32(gvExRate.DataKeys[i].Values["ID"]));
                    }
                    if (!result)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg, false, null);
                        CloseDB();
                        return;
                    }

                    TextBox txtExRate = ((TextBox)gvExRate.Rows[i].FindControl("txtExRate")); //ExRate new value
                    // A blank box stores DBNull; non-numeric text makes Convert.ToDecimal throw,
                    // and the outer catch shows that as an error.
                    if (txtExRate.Text.Trim() == string.Empty)
                        fields.Add("EX_RATE", DBNull.Value);
                    else
                        fields.Add("EX_RATE", Convert.ToDecimal(txtExRate.Text));



                    if (EPayrollSession.Customize_Company == "CALRILIO")
                    {
                        TextBox txtBookRate = ((TextBox)gvExRate.Rows[i].FindControl("txtBookRate")); //BookRate new value
                        if (txtBookRate.Text.Trim() == string.Empty)
                            fields.Add("BOOK_RATE", DBNull.Value);
                        else
                            fields.Add("BOOK_RATE", Convert.ToDecimal(txtBookRate.Text));
                    }


                    // The DataKeys ID is the filter that selects the record to update.
                    param.Add("ID", Convert.ToInt64(gvExRate.DataKeys[i].Values["ID"]));
                    bool update = adapter.UpdateCurrencySetup(ref this.DbConn, false, fields, param);

                    if (!update)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg, false, null);
                        CloseDB();
                        return;
                    }
                    //Audit Trail
                    DataRow drExRate = this.DbConn.dbDataSet.Tables["temp_exrate"].Rows[0];

                    //1. Ex Rate
                    string oldvalue = drExRate["EX_RATE"].ToStringTrim();
                    // Old values come from the first row of the connection's temp_exrate table;
                    // the comparison is on trimmed text, so values that differ only in formatting
                    // count as a change.
                    string newvalue = txtExRate.Text;
                    if (oldvalue != newvalue.ToStringTrim())
                    {
                        // The audit writer gets the current connection and transaction objects, so
                        // each entry is written through the same connection as the rate update.
                        this.auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                        this.auditmain.Generate("EXRATE", "EX_RATE", oldvalue, newvalue, EPayrollSession.sUserId, DateTime.Now, string.Empty, "UPDATE", "EXRATE UPDATE", string.Empty, LoginSession.Period, LoginSession.Cycle);
                        this.auditmain = null;
                    }

                    //2. Book Rate
                    if (EPayrollSession.Customize_Company == "CALRILIO")
                    {
                        // The book-rate box is looked up again because the earlier variable is
                        // scoped to the field-building block.
                        TextBox txtBookRate = ((TextBox)gvExRate.Rows[i].FindControl("txtBookRate")); //BookRate new value

                        oldvalue = drExRate["BOOK_RATE"].ToStringTrim();
                        newvalue = txtBookRate.Text;
                        if (oldvalue != newvalue.ToStringTrim())
                        {
                            this.auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                            this.auditmain.Generate("EXRATE", "BOOK_RATE", oldvalue, newvalue, EPayrollSession.sUserId, DateTime.Now, string.Empty, "UPDATE", "BOOKRATE UPDATE", string.Empty, LoginSession.Period, LoginSession.Cycle);
                            this.auditmain = null;
                        }
                    }
                }

                // After all rows are saved, the grid is reloaded from the database; BindGridView
                // closes the connection in its finally block.
                GetItem();
                BindGridView();

                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                CloseDB();
            }
            catch (Exception ex)
            {
                // Any exception, including a bad decimal entry, shows its message and closes the
                // connection.
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
                CloseDB();
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Query filter built by GetItem and read by BindGridView, DefaultGenerate and
        /// DefaultGenerateAndUpdate; each request gets a fresh instance.
        /// </summary>
        private CurSetupItem item = new CurSetupItem();
        protected void GetItem()
        {
            item.SOURCECUR = ddlSourceCurrency.SelectedValue;
            item.TARGETCUR = ddlTargetCurrency.SelectedValue;
            // Periods are the year followed by a two-digit month, so the range runs from the
            // year's first month to its twelfth, matching the strings GetPeriod produces.
            item.FROMPERIOD = LoginSession.Year + "01";
            item.TOPERIOD = LoginSession.Year + "12";
        }

        protected void BindDropdown()
        {
            // Both lists are filled from active entries of category CUR, showing Desc with Code as
            // the value.
            Lorrerex.WebUtil.WebControl.FillDropDownList(this.DbConn, ddlSourceCurrency, "Code", "Code", "Desc", "Category", "CUR", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(this.DbConn, ddlTargetCurrency, "Code", "Code", "Desc", "Category", "CUR", "IsActive", "1", true);

            // The blank first item lets the page start with no currency chosen, and
            // btnLoadData_Click rejects that choice.
            ddlSourceCurrency.Items.Insert(0, new ListItem("", ""));
            ddlTargetCurrency.Items.Insert(0, new ListItem("", ""));

            //remove NONE
            if (ddlSourceCurrency.Items.FindByValue("NONE") != null)
                ddlSourceCurrency.Items.RemoveAt(ddlSourceCurrency.Items.IndexOf(ddlSourceCurrency.Items.FindByValue("NONE")));

            // Any NONE entry is removed from each list so it cannot be picked as a currency.
            if (ddlTargetCurrency.Items.FindByValue("NONE") != null)
                ddlTargetCurrency.Items.RemoveAt(ddlTargetCurrency.Items.IndexOf(ddlTargetCurrency.Items.FindByValue("NONE")));
        }

        /// <summary>
        /// Shows the book-keeping rate column for the customized company; this method never hides a
        /// column.
        /// </summary>
        private void RenderGridViewColumnVisibility()
        {
            foreach (DataControlField dataControlField in gvExRate.Columns)
            {
                if (dataControlField.HeaderText == "BOOK KEEPING RATE" && EPayrollSession.Customize_Company == "CALRILIO")
                    dataControlField.Visible = true;
            }
        }

        /// <summary>
        /// Loads the year's rates for item and binds them, branching on the row count: none, some
        /// but not twelve, or exactly twelve.
        /// </summary>
        protected void BindGridView()
        {
            try
            {
                CurrencySetupAdapter adapter = new CurrencySetupAdapter();
                DataTable dtExRate = new DataTable();
                bool result = false;
                RenderGridViewColumnVisibility();
                if (EPayrollSession.Country == "INDONESIA")
                {
                    result = adapter.GetAllCurRateIndo(ref this.DbConn, false, item, ref dtExRate);
                }
                else
                {
                    result = adapter.GetAllCurRate(ref this.DbConn, false, item, ref dtExRate, EPayrollSession.Customize_Company);
                }

                if (!result)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg, false, null);
                    CloseDB();
                    return;
                }

                //DEFAULT RATE INSERT
                if ((dtExRate == null) || (dtExRate.Rows.Count == 0))
                {
                    // With both currencies chosen, twelve default rows are inserted and the method
                    // calls itself to reload; with either currency blank, the empty table is
                    // bound.
                    if ((item.SOURCECUR != string.Empty) && (item.TARGETCUR != string.Empty))
                    {
                        DefaultGenerate();
                        GetItem();
                        BindGridView();
                    }
                    else
                    {
                        gvExRate.DataSource = dtExRate;
                        gvExRate.DataBind();
                    }
                }
                //default rate for months not found in DB
                else if (dtExRate.Rows.Count > 0 && (dtExRate.Rows.Count != 12))
                {
                    // Example: with eleven stored months one default row is inserted; with
                    // thirteen rows where one month is stored twice, the extra row is deleted; the
                    // reload then sees twelve rows.
                    DefaultGenerateAndUpdate(dtExRate);
                    GetItem();
                    BindGridView();
                }
                else
                {
                    // Sorting by PERIOD puts the months in calendar order because the periods are
                    // zero-padded strings.
                    DataView view = new DataView(dtExRate); // AsDataView: not implemented on Mono
                    view.Sort = "PERIOD";
                    gvExRate.DataSource = view.ToTable();
                    gvExRate.DataBind();
                }
            }
            catch (Exception ex)
            {
                // The database error text, when present, is put in front of the exception message.
                string sMsg = string.Empty;
                if (!string.IsNullOrEmpty(this.DbConn.ErrMsg))
                    sMsg += "SQL Error: " + this.DbConn.ErrMsg + "<br/><br/> ";
                MsgBoxPayroll(this.Page, MessageIcon.Error, sMsg + ex.Message, false, null);
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// Inserts one row for each month of the login year for the current pair, with EX_RATE 1
        /// (and BOOK_RATE 1 for the customized company); the first failed insert shows the error
        /// and stops.
        /// </summary>
        protected void DefaultGenerate()
        {
            CurrencySetupAdapter adapter = new CurrencySetupAdapter();
            bool result = false;

            GetItem();

            List<string> lstPerd = new List<string>();
            lstPerd = GetPeriod();

            for (int i = 0; i < lstPerd.Count; i++)
            {
                Dictionary<string, object> fields = new Dictionary<string, object>();
                fields.Add("PERIOD", lstPerd[i].ToString());
                fields.Add("CURR", item.SOURCECUR);
                fields.Add("EXCODE", item.TARGETCUR);
                fields.Add("EX_RATE", 1);


                if (EPayrollSession.Customize_Company == "CALRILIO")
                {
                    fields.Add("BOOK_RATE", 1);
                }

                result = adapter.InsertCurrencySetup(ref this.DbConn, false, fields);
                if (!result)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg, false, null);
                    CloseDB();
                    return;
                }
            }

        } 

        /// <summary>
        /// Brings an incomplete or duplicated year back to one row per month by matching each
        /// period from GetPeriod against the PERIOD values in dt.
        /// </summary>
        protected void DefaultGenerateAndUpdate(DataTable dt)
        {
            CurrencySetupAdapter adapter = new CurrencySetupAdapter();
            bool result = false;

            GetItem();

            List<string> lstPerd = new List<string>();
            lstPerd = GetPeriod();

            for (int i = 0; i < lstPerd.Count; i++)
            {
                // No match means the month is missing, so a default row at rate 1 is inserted.
                if (dt.AsEnumerable().Where(x => x["PERIOD"].ToString() == lstPerd[i].ToString()).Count() == 0)
                {
                    Dictionary<string, object> fields = new Dictionary<string, object>();
                    fields.Add("PERIOD", lstPerd[i].ToString());
                    fields.Add("CURR", item.SOURCECUR);
                    fields.Add("EXCODE", item.TARGETCUR);
                    fields.Add("EX_RATE", 1);
                    if (EPayrollSession.Customize_Company == "CALRILIO")
                    { 
                        fields.Add("BOOK_RATE", 1);
                    }
                    
                    result = adapter.InsertCurrencySetup(ref this.DbConn, false, fields);
                }
            
                //REMOVE DUPLICATED ROW IF ANY
                else if (dt.AsEnumerable().Where(x => x["PERIOD"].ToString() == lstPerd[i].ToString()).Count() > 1)
                {
                    // More than one match: the latest ID for this period and pair is kept and the
                    // other rows are deleted.
                    int iLatestID = 0;
                    bool deleteResult = false;
                    result = false;
                    iLatestID = adapter.GetLatestIDBYPeriodSourceAndTargetCurrency(ref this.DbConn, false,
                                                                    lstPerd[i].ToString(), item.SOURCECUR, item.TARGETCUR);

                    // When no latest ID is found (0 or less), nothing is deleted, and result stays
                    // false.
                    if (iLatestID > 0)
                    {
                        deleteResult = adapter.DeleteRestIDBYPeriodSourceAndTargetCurrency(ref this.DbConn, false,
                                                                    lstPerd[i].ToString(), item.SOURCECUR, item.TARGETCUR, iLatestID);
                        if (deleteResult)
                            result = true;
                    }
                
                }
                else
                {
                    // Exactly one row for the month needs no change.
                    result = true;
                }
            


                // Any failed insert or delete shows the database error and stops work on the
                // remaining months.
                if (!result)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg, false, null);
                    CloseDB();
                    return;
                }


            
            }

        } 

        /// <summary>
        /// Builds the twelve period keys of the login year.
        /// </summary>
        protected List<string> GetPeriod()
        {
            List<string> lstPerd = new List<string>();
            int month = 12;

            for (int i = 1; i <= month; i++)
            {
                // The month is left-padded to two digits, so month 3 becomes "03" after the year.
                lstPerd.Add(LoginSession.Year + i.ToString().PadLeft(2, '0'));
            }

            return lstPerd;
        }

        //Pre Validation
        private bool PreValidationCheck()
        {
            // Checks that the EXRATE table has a BOOK_RATE column and caches the outcome and its
            // message in session, so the database is queried once per fresh visit.
            bool isValid = false;
            string errorMessage = string.Empty;

            if (Session["IsCurrCheckValid"] != null)
            {
                isValid = (bool)Session["IsCurrCheckValid"];
                errorMessage = Session["CurrValidMsg"].ToString();
            }
            else
            {
                Dictionary<string, string> addtColList = new Dictionary<string, string>();
                addtColList.Add("EXRATE", "BOOK_RATE");
                OpenDB();

                // errorMessage is passed by reference and becomes the warning text shown when the
                // check fails.
                bool result = ReportEngine.AreColumnsExists(addtColList, ref errorMessage, ref this.DbConn);

                CloseDB();

                isValid = result;
                Session["IsCurrCheckValid"] = isValid;
                Session["CurrValidMsg"] = errorMessage;
            }

            // A failed check shows the stored message as a warning on every request that runs it.
            if (!isValid)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, errorMessage.ToString(), false, null);
                return false;
            }

            return true;
        }
        #endregion
    }
}
