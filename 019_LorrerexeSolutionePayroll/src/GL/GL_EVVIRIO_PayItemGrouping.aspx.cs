/*
 * Maintains which pay codes are grouped under each EVVIRIO line item. The user first picks a line
 * header, which loads its line items. Picking a line item fills the grid with its pay codes for
 * the current year. A modal form saved by btnSave inserts or updates one row of
 * GL_EVVIRIO_PayItemGrouping, while btnDelete removes the checked rows. Each handler opens the
 * page's DbConn, runs binders that read through that connection and its DataSet, then closes it.
 * After each change, the pay code list and the grid are rebound from the database.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Pdf;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Controls;
using Lorrerex.Solution.Shared;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GL_EVVIRIO_PayItemGrouping : EPayrollBasePage
    {
        /// <summary>
        /// User stamped into CreatedUserID or ChangedUserID on saved rows.
        /// </summary>
        private string epayrollUserID = string.Empty;
        private string userID = string.Empty;
        /// <summary>
        /// Replaced by a new GLAdapter in each binder and handler, so no adapter state carries
        /// between calls.
        /// </summary>
        private GLAdapter glAdapter;
        private SetupAdapter setupAdapter;
        /// <summary>
        /// Custom GL ID, read on every request, that filters the line header picklist.
        /// </summary>
        private string GLID = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Retrieve GLID.
            GetCustomGLID(ref GLID);

            // Get user login.
            if (Session["EPayrollToken"] != null)
                epayrollUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;

            if (Session["LoginToken"] != null)
                userID = ((LoginToken)Session["LoginToken"]).EmpNo;

            // With no EPayroll user ID, the login employee number is used instead. Both stay empty
            // when neither token is in session.
            if (string.IsNullOrEmpty(epayrollUserID))
                epayrollUserID = userID;

            // Controls are filled only on first load; later requests keep them through view state
            // and the handlers' rebinds.
            if (!IsPostBack)
            {
                menu_payitemgrouping.Attributes.Add("class", "nav-link active");

                OpenDB();
                InitializeControls();
                CloseDB();
            }
        }

        #region Control Binders
        /// <summary>
        /// Bind Line Header into Line Header Dropdown
        /// </summary>
        private void BindLineHeaderDropDown()
        {
            DataTable dTable = new DataTable("LineHeader");

            // retrieve parameter records
            setupAdapter = new SetupAdapter();
            // Loads picklist "LINEHEADER" for this GLID into dTable, whose ItemCode and ItemLabel
            // columns feed the dropdown.
            setupAdapter.GetPicklistDataTable(DbConn, ref dTable, "LINEHEADER", GLID, null);

            if (dTable != null)
            {
                ddlLineHeader.DataSource = dTable;
                ddlLineHeader.DataValueField = "ItemCode";
                ddlLineHeader.DataTextField = "ItemLabel";
                ddlLineHeader.DataBind();
                // The placeholder at index 0 has an empty value, which
                // ddlLineHeader_SelectedIndexChanged treats as no selection.
                ddlLineHeader.Items.Insert(0, new ListItem("-- Select Line Header --", ""));
            }
        }

        #endregion
        #region Event Handlers
        /// <summary>
        /// Initialize the Page Controls
        /// </summary>
        private void InitializeControls()
        {
            // Load Dropdowns
            this.BindLineHeaderDropDown();
            this.BindEmptyLineItem();

            // Rebind Grid
            this.BindEmptyGrid();
            this.BindAllowanceDropdown();
        }

        private void BindEmptyLineItem()
        {
            this.ddlLineItem.Items.Clear();

            ddlLineItem.Items.Insert(0, new ListItem("-- Select Line Item --", ""));
        }

        private void BindAllowanceDropdown()
        {
            this.glAdapter = new GLAdapter();
            DataTable allowanceTable = new DataTable("PayCodeTable");
            // Period must have at least four characters or Substring throws; a Period of "202406"
            // passes "2024".
            string currentPeriod = Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4);
            
            this.glAdapter.LoadAllowanceTableForEVVIRIO(DbConn, ref allowanceTable, currentPeriod);

            // Clears the data source, the source ID and the items so the list holds only the rows
            // bound below.
            ddlPayCode.DataSource = null;
            ddlPayCode.DataSourceID = "";
            ddlPayCode.Items.Clear();
            ddlPayCode.DataBind();

            // Computed column for the display text: PAYCODE "A01" with PAYCODE_DESC "Meal" shows
            // "A01 : Meal". btnSave splits this text on ':' to recover the description.
            allowanceTable.Columns.Add("FullName", typeof(string), "PAYCODE + ' : ' + PAYCODE_DESC");
            
            ddlPayCode.DataSource = allowanceTable;
            ddlPayCode.DataTextField = "FullName";
            ddlPayCode.DataValueField = "PAYCODE";
            ddlPayCode.DataBind();
        }

        private void BindLineItemDropdown(string lineHeader)
        {
            this.glAdapter = new GLAdapter();
            string TableName = "GL_EVVIRIO_LineItemMapping";

            // Loads the header's line items into DbConn.dbDataSet under TableName; on failure the
            // dropdown keeps its previous items.
            bool Success = glAdapter.LoadLineItemMappingForEVVIRIO(ref DbConn, TableName, lineHeader);
            if (Success)
            {
                if (DbConn.dbDataSet.Tables[TableName] != null)
                {
                    ddlLineItem.DataSource = DbConn.dbDataSet.Tables[TableName];
                    // The ID value chosen here is saved as LineItemMapId and filters BindGrid.
                    ddlLineItem.DataValueField = "ID";
                    ddlLineItem.DataTextField = "LineItem";
                    ddlLineItem.DataBind();
                    ddlLineItem.Items.Insert(0, new ListItem("-- Select Line Item --", ""));
                }
            }
        }

        private void BindEmptyGrid()
        {
            gvPayItemGrouping.DataSource = null;
            gvPayItemGrouping.DataBind();
        }

        /// <summary>
        /// Opens and closes its own connection, so Page_Load can call it before any other database
        /// work. GetCODE writes the custom GL ID into glid.
        /// </summary>
        private void GetCustomGLID(ref String glid)
        {
            // Open database connection.
            OpenDB();
            this.glAdapter = new GLAdapter();

            // Get Custom GL ID from Param file.
            this.glAdapter.GetCODE(ref DbConn, ref glid);

            // Close database connection.
            CloseDB();
        }

        protected void ddlLineHeader_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Open database connection.
            OpenDB();

            string lineHeader = ddlLineHeader.SelectedValue;

            // An empty value is the placeholder, so line items and the grid are reset.
            if (string.IsNullOrEmpty(lineHeader))
            {
                this.BindEmptyLineItem();
                this.BindEmptyGrid();
                CloseDB();
            }
            else
            {
                // Bind Line Item from based on selected Line Header
                this.BindLineItemDropdown(lineHeader);
                // The grid is cleared because any line item it showed belonged to the previous
                // header.
                this.BindEmptyGrid();

                // Close database connection.
                CloseDB();
            }
        }

        protected void ddlLineItem_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Open database connection.
            OpenDB();

            string lineItem = ddlLineItem.SelectedValue;
            // The placeholder clears the grid; a real line item loads its pay codes.
            if (string.IsNullOrEmpty(lineItem))
            {
                // Bind empty grid
                this.BindEmptyGrid();
                CloseDB();
            }
            else
            {
                // bind grid
                this.BindGrid();

                // Close database connection.
                CloseDB();
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // The pay code comes from the hidden field, not from ddlPayCode's own selection. Its
            // text is looked up in the dropdown, and the text stays empty if the code is not
            // listed.
            string selectedValue = hdnSelectedPayCode.Value;
            ListItem selectedItem = ddlPayCode.Items.FindByValue(selectedValue);

            string selectedText = "";
            if (selectedItem != null)
            {
                selectedText = selectedItem.Text;
            }

            // On failed validation the modal is reopened by startup script, since the postback
            // closed it, and nothing is written.
            if (!Page.IsValid)
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "reopenModal", "$('#editModal').modal('show');", true);
                return;
            }

            // Get current record ID
            string currentID = hdnEditId.Value;
            // ========================
            // Adding/Updating
            // ========================
            glAdapter = new GLAdapter();
            // Keys are column names of GL_EVVIRIO_PayItemGrouping.
            Dictionary<string, object> dictValues = new Dictionary<string, object>();
            OpenDB();

            // insert fields and values into dictionary
            dictValues.Add("LineItemMapId", ddlLineItem.SelectedValue.Trim());
            dictValues.Add("PAYCODE", selectedValue.Trim());
            // Remove leading and trailing white space
            if(selectedText.Trim() !="")
            {
                // "A01 : Meal" splits into "A01 " and " Meal", giving "Meal". Only the piece
                // between the first and second colon is kept, so "A01 : Meal: Night" gives "Meal".
                // Text without a colon is used whole.
                string[] row = selectedText.Split(':');
                if(row.Length > 1)
                {
                    dictValues.Add("PAYCODE_DESC", row[1].Trim());
                }
                else
                {
                    dictValues.Add("PAYCODE_DESC", selectedText.Trim());
                }
            }

            // Add
            if (string.IsNullOrEmpty(currentID))
            {
                // An empty hdnEditId means a new row, stamped with creation user and time.
                dictValues.Add("CreatedUserID", epayrollUserID);
                dictValues.Add("CreatedDate", glAdapter.GetTodayDateTimeFormat());

                // commit the result
                glAdapter.DoInsert(ref DbConn, true, dictValues, "GL_EVVIRIO_PayItemGrouping");
            }
            else
            {
                int rowID;
                // A non-numeric ID writes nothing, yet the grid still rebinds and the modal still
                // closes.
                if (Int32.TryParse(currentID, out rowID))
                {
                    dictValues.Add("ChangedUserID", epayrollUserID);
                    dictValues.Add("ChangedDate", glAdapter.GetTodayDateTimeFormat());

                    // use the ID column as primary key
                    Dictionary<string, object> dictCriteria = new Dictionary<string, object>();
                    dictCriteria.Add("ID", rowID);

                    // commit the result
                    glAdapter.DoUpdate(ref DbConn, true, dictValues, dictCriteria, "GL_EVVIRIO_PayItemGrouping");
                }
            }

            // Both lists are rebound while the connection is still open, so they show the row just
            // written.
            this.BindAllowanceDropdown();
            this.BindGrid();
            CloseDB();

            // Hide modal
            ScriptManager.RegisterStartupScript(this, this.GetType(), "hideModal", "$('#editModal').modal('hide');", true);
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
          
                OpenDB();

            // Checkboxes named chkIDelete post their checked values as one comma list: "3,7"
            // deletes IDs 3 and 7, one call each.
            if (Request.Params["chkIDelete"] != null)  // validation que choisir au moins 1 record pour delete
            {
                string StaffNo;
                string[] ArrayID;

                StaffNo = Request.Params["chkIDelete"].ToString();
                ArrayID = StaffNo.Split(',');

                for (int i = 0; i < ArrayID.Length; i++)
                {
                    Dictionary<string, object> dictCriteria = new Dictionary<string, object>();
                    dictCriteria.Add("ID", ArrayID[i]);
                    glAdapter = new GLAdapter();
                    if (!glAdapter.DoDelete(ref DbConn, true, "GL_EVVIRIO_PayItemGrouping", dictCriteria))
                    {
                        // Stops at the first failed delete. Earlier deletes remain, and no success
                        // message or rebind follows.
                        return;
                    }
                }

                MsgBoxPayroll(this.Page, MessageIcon.Success, "PayCode deleted successfully!",
                      false, null);

                this.BindAllowanceDropdown();
                this.BindGrid();

            }
            else
            {
                // No box was checked, so only an error message is shown.
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Select one of the record to select.", false, null);
            }

            CloseDB();
        }

        protected void BindGrid()
        {
            glAdapter = new GLAdapter();

            string TableName = "GL_EVVIRIO_PayItemGrouping";
            // Uses the first four characters of Period as the year, as BindAllowanceDropdown does.
            string period = Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4);
            
            // Loads the pay codes of the selected line item and year into DbConn.dbDataSet under
            // TableName; on failure the grid keeps its previous rows.
            bool Success = glAdapter.LoadPayItemGroupingForEVVIRIO(ref DbConn, TableName, period, Convert.ToString(ddlLineItem.SelectedValue), null);
            if (Success)
            {
                if (DbConn.dbDataSet.Tables[TableName] != null)
                {
                    gvPayItemGrouping.DataSource = DbConn.dbDataSet.Tables[TableName];
                    gvPayItemGrouping.DataBind();
                }
            }
        }
        #endregion
    }
}
