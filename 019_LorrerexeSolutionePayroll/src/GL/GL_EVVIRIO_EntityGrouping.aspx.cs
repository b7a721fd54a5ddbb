/*
 * Maintains rows of the GL_EVVIRIO_EntityGrouping table, each tying a cost centre code to a
 * company and an entity category. On the first request it fills the company and category filters,
 * the cost-centre picklist and the grid; changing either filter rebinds only the grid. Save
 * inserts or updates a row from hidden fields filled by the edit modal, refusing a cost centre
 * that already has a grouping, and delete removes the IDs of the ticked checkboxes. Each adapter
 * fills a named table in DbConn.dbDataSet, which the binding methods then read, so every database
 * step sits between OpenDB and CloseDB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GL_EVVIRIO_EntityGrouping : EPayrollBasePage
    {
        GLAdapter gLAdapter;
        CompanyAdapter companyAdapter;
        CodeAdapter codeAdapter;
        SetupAdapter setupAdapter;
        private string epayrollUserID = string.Empty;
        private string userID = string.Empty;
        string GLID = string.Empty;
        /// <summary>
        /// Uses its own OpenDB/CloseDB pair, so it can run before Page_Load opens a connection of
        /// its own; GetCODE writes its result back through the ref argument.
        /// </summary>
        private void GetCustomGLID(ref string glid)
        {
            OpenDB();
            gLAdapter = new GLAdapter();
            gLAdapter.GetCODE(ref DbConn, ref glid);
            CloseDB();
        }

        #region Events

        #region Page Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so GLID is filled before any event
            // handler runs.
            GetCustomGLID(ref GLID);


            if (Session["EPayrollToken"] != null)
                epayrollUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;

            if (Session["LoginToken"] != null)
                userID = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo;

            // When there is no ePayroll token, the login token's EmpNo becomes the user recorded
            // in the CreatedUserID and ChangedUserID columns.
            if (string.IsNullOrEmpty(epayrollUserID))
                epayrollUserID = userID;

            if (!IsPostBack)
            {
                menu_entitygrouping.Attributes.Add("class", "nav-link active");
                OpenDB();
                InitializeControls();
                CloseDB();
            }

            // The dialog scripts are registered on postbacks too, so they stay available after
            // each round trip.
            JqueryConfirmDialog(120);
            JqueryAlertBox(MessageIcon.Warning, "DeleteChecking");
        }



        #endregion

        #region Control Events

        /// <summary>
        /// Both dropdowns must be bound before BindGrid, because BindGrid filters on their selected
        /// values.
        /// </summary>
        private void InitializeControls()
        {
            BindCompanyDropdown();
            BindCategoryDropdown();
            BindCostCenters();
            BindGrid();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // The cost centre is read from a hidden field that client script fills, not from
            // ddlCostCenter itself.
            string selectedCostCenter = hdnSelectedCostCenter.Value;

            Page.Validate("AddItem");
            if (!Page.IsValid)
            {
                // When the "AddItem" group fails validation, a startup script shows the modal
                // again so its error messages stay visible.
                ScriptManager.RegisterStartupScript(Page, GetType(), "reopenModal", "$('#editModal').modal('show');", true);
            }
            else
            {
                string editId = hdnEditId.Value;
                gLAdapter = new GLAdapter();

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                OpenDB();
                parameters.Add("CompanyCode", hdnCompanyValue.Value.Trim());
                parameters.Add("CategoryID", hdnCategoryValue.Value.Trim());
                parameters.Add("CostCenterCode", selectedCostCenter);

                // An empty edit ID means a new row. Otherwise the ID must parse as an integer, and
                // it becomes the key in the update criteria.
                if (string.IsNullOrEmpty(editId))
                {
                    // For an insert, the duplicate check passes null for the company and the
                    // category.
                    bool isDupecost = gLAdapter.IsDuplicateEntityGrouping(ref DbConn, selectedCostCenter, null, null);
                    if (isDupecost)
                    {
                        MsgBox.MsgPrompt(Page, "Cost Centre " + HttpUtility.JavaScriptStringEncode(selectedCostCenter) + " already exists!");
                        CloseDB();
                        return;
                    }

                    parameters.Add("CreatedUserID", epayrollUserID);
                    parameters.Add("CreatedDate", gLAdapter.GetTodayDateTimeFormat());
                    gLAdapter.DoInsert(ref DbConn, true, parameters, "GL_EVVIRIO_EntityGrouping");
                }
                else
                {
                    int idKey;
                    // If the ID does not parse, nothing is written, but the modal is still hidden
                    // and both lists are rebound below.
                    if (int.TryParse(editId, out idKey))
                    {
                        // For an update, the duplicate check passes the modal's company and
                        // category values, not null.
                        bool isDupecost = gLAdapter.IsDuplicateEntityGrouping(ref DbConn, selectedCostCenter, hdnCompanyValue.Value.Trim(), hdnCategoryValue.Value.Trim());
                        if (isDupecost)
                        {
                            MsgBox.MsgPrompt(Page, "Cost Centre " + HttpUtility.JavaScriptStringEncode(selectedCostCenter) + " already exists!");
                            CloseDB();
                            return;
                        }

                        parameters.Add("ChangedUserID", epayrollUserID);
                        parameters.Add("ChangedDate", gLAdapter.GetTodayDateTimeFormat());

                        Dictionary<string, object> criterias = new Dictionary<string, object>();
                        criterias.Add("ID", idKey);
                        gLAdapter.DoUpdate(ref DbConn, true, parameters, criterias, "GL_EVVIRIO_EntityGrouping");
                    }
                }
                CloseDB();

                ScriptManager.RegisterStartupScript(Page, GetType(), "hideModal", "$('#editModal').modal('hide');", true);
                OpenDB();
                // The cost centres are rebound after the save, so a code that has just been mapped
                // drops out of the picklist.
                BindCostCenters();
                BindGrid();
                CloseDB();
            }
        }

        protected void BindCompanyDropdown()
        {
            companyAdapter = new CompanyAdapter();
            string ee = "CompanyTable";
            Boolean chk = companyAdapter.OpenTableGlobalCompanies(ref DbConn, ee);
            // The dropdown is bound only when the adapter reports success and the table exists.
            // Otherwise it keeps whatever state it had.
            if ((chk == true))
            {
                if (DbConn.dbDataSet.Tables[ee] != null)
                {
                    ddlTopCompany.DataSource = DbConn.dbDataSet.Tables[ee];
                    ddlTopCompany.DataTextField = "CompanyName";
                    ddlTopCompany.DataValueField = "CompanyCode";
                    ddlTopCompany.DataBind();
                }
            }

        }

        protected void BindCategoryDropdown()
        {
            setupAdapter = new SetupAdapter();
            DataTable categoryTable = new DataTable("EntityCategory");
            // Loads the codes of type "ECG" into the "EntityCategory" dataset table. The dropdown
            // shows DESC and posts ID.
            bool ss = setupAdapter.GetCodeByCodeType(ref DbConn, "EntityCategory", "ECG");

            if (ss == true)
            {
                ddlTopCategory.DataSource = DbConn.dbDataSet.Tables["EntityCategory"];
                ddlTopCategory.DataTextField = "DESC";
                ddlTopCategory.DataValueField = "ID";
                ddlTopCategory.DataBind();
            }

        }

        protected void LoadCostCenterList()
        {

        }

        protected void BindGrid()
        {
            gLAdapter = new GLAdapter();
            string str = "GL_EVVIRIO_EntityGrouping";
            if ((ddlTopCompany.SelectedValue != null) && (ddlTopCategory.SelectedValue != null))
            {
                // Reloads the grouping rows for the selected company and category, then rebinds
                // the grid if the load succeeds.
                bool flg = gLAdapter.LoadEntityGroupingForEVVIRIO(ref DbConn, str, ddlTopCompany.SelectedValue.Trim(), ddlTopCategory.SelectedValue.ToTrim());
                if ((flg == true))
                {
                    if (DbConn.dbDataSet.Tables[str] != null)
                    {
                        gvEntityGrouping.DataSource = DbConn.dbDataSet.Tables[str];
                        gvEntityGrouping.DataBind();
                    }
                }
            }
        }

        private void BindCostCenters()
        {
            codeAdapter = new CodeAdapter();
            string str = "CostCentre";

            // Loads the category "CST" codes, ordered ascending, into the "CostCentre" dataset
            // table.
            bool flg = codeAdapter.Open(ref DbConn, str, new CodeAdapter.Parameter()
            {
                Query = new CodeAdapter.Query()
                {
                    Category = "CST"
                },
                Field = CodeAdapter.Field.DESC,
                OrderBy = CodeAdapter.OrderBy.Asc
            });

            if ((flg == true))
            {
                if (DbConn.dbDataSet.Tables[str] != null)
                {
                    gLAdapter = new GLAdapter();
                    string str2 = "GL_EVVIRIO_EntityGrouping";
                    // Loads grouping rows with null company and category so that mapped codes can
                    // be removed from the picklist.
                    flg = gLAdapter.LoadEntityGroupingForEVVIRIO(ref DbConn, str2, null, null);

                    if ((flg == true))
                    {
                        if (DbConn.dbDataSet.Tables[str2] != null)
                        {
                            // The join matches trimmed codes without regard to case, so CODE " c01
                            // " matches CostCenterCode "C01". A code used by several grouping rows
                            // would come back once per match, and Distinct makes sure each row is
                            // deleted only once.
                            List<DataRow> rowsToDelete = DbConn.dbDataSet.Tables[str].AsEnumerable().Join(DbConn.dbDataSet.Tables[str2].AsEnumerable(),
                                       a => ((a["CODE"] as string) ?? "").Trim(),
                                       b => ((b["CostCenterCode"] as string) ?? "").Trim(),
                                       (a, b) => a, StringComparer.OrdinalIgnoreCase).Distinct().ToList();

                            foreach (DataRow row in rowsToDelete)
                            {
                                row.Delete();
                            }
                            // AcceptChanges drops the rows marked as deleted from the table, so
                            // they are not bound.
                            DbConn.dbDataSet.Tables[str].AcceptChanges();
                        }
                    }


                    // Clears the items and any earlier data source, so after the rebind the list
                    // holds only the current rows.
                    ddlCostCenter.DataSource = null;
                    ddlCostCenter.DataSourceID = "";
                    ddlCostCenter.Items.Clear();
                    ddlCostCenter.DataBind();

                    // Adds an expression column for the display text. For example, CODE "C01" with
                    // DESC "Admin" gives "C01 : Admin".
                    DbConn.dbDataSet.Tables[str].Columns.Add("FullName",typeof(string),"CODE + ' : ' + DESC");
                    DbConn.dbDataSet.Tables[str].AcceptChanges();

                    ddlCostCenter.DataSource = DbConn.dbDataSet.Tables[str];
                    ddlCostCenter.DataTextField = "FullName";
                    ddlCostCenter.DataValueField = "CODE";
                    ddlCostCenter.DataBind();
                }
            }
        }

        protected void gvEntityGrouping_RowEditing(object sender, GridViewEditEventArgs e)
        {
            string key = gvEntityGrouping.DataKeys[e.NewEditIndex].Value.ToString();
        }

        protected void ddlTopCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindGrid();
            CloseDB();
        }

        protected void ddlTopCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindGrid();
            CloseDB();
        }

        #endregion

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            OpenDB();
            // Checkboxes that share the name chkIDelete post their checked values as one
            // comma-separated string. For example, "4,7" deletes ID 4 and then ID 7.
            if (Request.Params["chkIDelete"] != null)
            {
                string chkIDelete = Request.Params["chkIDelete"].ToString();
                
                string[] values = chkIDelete.Split(',');
                for(int i = 0; i < values.Length; i++)
                {
                    Dictionary<string, object> criteria = new Dictionary<string, object>();
                    criteria.Add("ID", values[i]);
                    gLAdapter = new GLAdapter();
                    // Stops at the first ID that DoDelete reports as failed. Any later IDs, the
                    // success message and the rebind are skipped, and IDs already processed are
                    // not restored.
                    if (!gLAdapter.DoDelete(ref DbConn, true, "GL_EVVIRIO_EntityGrouping", criteria))
                    {
                        CloseDB();
                        return;
                    }
                }
                MsgBoxPayroll(Page, MessageIcon.Success, "Cost Centre Mapping deleted successfully!");
                // Rebinds the cost centres so that a code whose mapping was just deleted can be
                // picked again.
                BindCostCenters();

                BindGrid();
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Select one of the record to select.");
            }
            CloseDB();
        }

        #endregion
    }
}
