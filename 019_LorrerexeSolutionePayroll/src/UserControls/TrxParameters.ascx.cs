/*
 * Lets the user tick departments, cost centres, categories and companies in four check-box grids,
 * and turns the ticks into SQL filter fragments kept in the payroll session for later queries. The
 * first request clears the cached tables, seeds the ViewState sort settings and binds the
 * department grid. The tab buttons switch the MultiView and bind their grid on demand. The
 * department, cost-centre and category tables are cached in Session, so a rebind is skipped until
 * a sort handler clears the cache. fieldHidden remembers the active tab so the search knows which
 * grid to refill. Save reads the ticked rows of all four grids at once, and reset blanks the
 * stored fragments.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using System.Web;
using System.Web.UI; 
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.UserControls
{
    public partial class TrxParameters : System.Web.UI.UserControl
    {
        EPayrollToken epToken;
        /// <summary>
        /// Shared by the bind methods. The search handler declares its own local adapter in each
        /// branch instead.
        /// </summary>
        CompanynameAdapter adpCompany = new CompanynameAdapter();
        EmployeeAdapter adpEmployee = new EmployeeAdapter();

        /// <summary>
        /// Runs before the button, check-box and sort handlers on every request. Because of that,
        /// each handler sets ActiveViewIndex again to keep its own tab showing.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on postbacks too, so without a handler resetting it the control always falls
            // back to the department view.
            MultiView1.ActiveViewIndex = 0;

            if (!Page.IsPostBack)
            {
                // Clears the cached tables so a new visit queries fresh rows instead of reusing a
                // previous visit's tables.
                Session["CATTEMP"] = null;
                Session["CSTTEMP"] = null;
                Session["DEPTTEMP"] = null;
                
                // Sort field and direction for each grid live in ViewState so they survive
                // postbacks. The sort handlers toggle them and pass them to the adapter.
                ViewState["EMPSortField"] = "EMP_NO";
                ViewState["EMPSortDirect"] = "ASC";
                ViewState["DEPSortField"] = "CODE";
                ViewState["DEPSortDirect"] = "ASC";
                ViewState["CSTSortField"] = "CODE";
                ViewState["CSTSortDirect"] = "ASC";
                ViewState["CATSortField"] = "CODE";
                ViewState["CATSortDirect"] = "ASC";
                ViewState["CMPSortField"] = "CompanyCode";
                ViewState["CMPSortDirect"] = "ASC";

                // "E" matches none of the tab codes the search checks (D, S, A, M). A search
                // before any tab button is pressed only opens and closes a connection.
                fieldHidden.Value = "E"; 
                lblMsg.Text = "";
                // Only the department grid is filled up front. The other grids stay empty until
                // their tab button is pressed, and save skips an empty grid.
                BindGridDepartment();
            }
        }

        protected void BindGridEmployee()
        {
        }

        /// <summary>
        /// Queries the department table only when no cached copy exists in Session. Otherwise it
        /// does nothing and the grid keeps the rows it already shows.
        /// </summary>
        protected void BindGridDepartment()
        {
            if (Session["DEPTTEMP"] == null)
            {
                DbConnect dbConnect = new DbConnect();
                dbConnect.OpenConnection();
                // The adapter fills a table named "DEPTEMP" into dbConnect.dbDataSet, sorted by
                // the current ViewState field and direction. A false return leaves the grid
                // untouched.
                bool statusDep = adpCompany.OpenDepCstCatTablebySorting(ref dbConnect, Convert.ToBoolean(0),
                                "DEP", ViewState["DEPSortField"].ToString(), ViewState["DEPSortDirect"].ToString(), "DEPTEMP");

                if (statusDep == false)
                    return;

                // Caching the table makes later calls skip the query. A sort handler must null
                // this entry to force a requery.
                Session["DEPTTEMP"] = (DataTable)dbConnect.dbDataSet.Tables["DEPTEMP"];
                GridDEP.DataSource = (DataTable)dbConnect.dbDataSet.Tables["DEPTEMP"];
                GridDEP.DataBind();

                // Disposed only after DataBind has copied the rows into the grid.
                dbConnect.dbDataSet.Tables["DEPTEMP"].Dispose();
                dbConnect.CloseConnection();
            }
        }

        /// <summary>
        /// Same steps as BindGridDepartment, but for the "CST" table, cached under
        /// Session["CSTTEMP"].
        /// </summary>
        protected void BindGridCostCentre()
        {
            if (Session["CSTTEMP"] == null)
            {
                DbConnect dbConnect = new DbConnect();
                dbConnect.OpenConnection();
                bool statusCst = adpCompany.OpenDepCstCatTablebySorting(ref dbConnect, Convert.ToBoolean(0),
                                    "CST", ViewState["CSTSortField"].ToString(), ViewState["CSTSortDirect"].ToString(),
                                     "CSTTEMP");

                if (statusCst == false)
                    return;

                Session["CSTTEMP"] = (DataTable)dbConnect.dbDataSet.Tables["CSTTEMP"];
                GridCST.DataSource = (DataTable)dbConnect.dbDataSet.Tables["CSTTEMP"];
                GridCST.DataBind();

                dbConnect.dbDataSet.Tables["CSTTEMP"].Dispose();
                dbConnect.CloseConnection();
            }
        }

        /// <summary>
        /// Same steps as BindGridDepartment, but for the "CAT" table, cached under
        /// Session["CATTEMP"].
        /// </summary>
        protected void BindGridCategory()
        {
            if (Session["CATTEMP"] == null)
            {
                DbConnect dbConnect = new DbConnect();
                dbConnect.OpenConnection();
                bool statusCat = adpCompany.OpenDepCstCatTablebySorting(ref dbConnect, Convert.ToBoolean(0),
                                    "CAT", ViewState["CATSortField"].ToString(), ViewState["CATSortDirect"].ToString(), 
                                    "CATTEMP");

                if (statusCat == false)
                    return;

                Session["CATTEMP"] = (DataTable)dbConnect.dbDataSet.Tables["CATTEMP"];
                GridCAT.DataSource = (DataTable)dbConnect.dbDataSet.Tables["CATTEMP"];
                GridCAT.DataBind();

                dbConnect.dbDataSet.Tables["CATTEMP"].Dispose();
                dbConnect.CloseConnection();
            }
        }

        /// <summary>
        /// Unlike the other three, it keeps no Session cache. It uses the company-profile query
        /// sorted by the CMP ViewState settings.
        /// </summary>
        protected void BindGridCompany()
        {
            // DataSource is not kept across postbacks, so this check only stops a second bind
            // within the same request.
            if (GridCMP.DataSource == null)
            {
                DbConnect dbConnect = new DbConnect();
                dbConnect.OpenConnection();
                bool statusCmp = adpCompany.OpenCompanyProfilebySorting(ref dbConnect, Convert.ToBoolean(0),
                                    ViewState["CMPSortField"].ToString(), ViewState["CMPSortDirect"].ToString(),
                                    "CMPTEMP");

                if (statusCmp == false)
                    return;

                GridCMP.DataSource = (DataTable)dbConnect.dbDataSet.Tables["CMPTEMP"];
                GridCMP.DataBind();

                dbConnect.dbDataSet.Tables["CMPTEMP"].Dispose();
                dbConnect.CloseConnection();
            }
        }

        /// <summary>
        /// Each tab button shows its view, binds that grid if needed and stores its tab code in
        /// fieldHidden: D, S, A or M. Clearing txtSearch and lblMsg drops the previous tab's search
        /// and message.
        /// </summary>
        protected void btnDepartment_Click(object sender, EventArgs e)
        {
            MultiView1.ActiveViewIndex = 0;
            BindGridDepartment();

            fieldHidden.Value = "D";
            txtSearch.Text = "";
            lblMsg.Text = "";
        }

        protected void btnCostcentre_Click(object sender, EventArgs e)
        {
            MultiView1.ActiveViewIndex = 1;
            BindGridCostCentre();

            fieldHidden.Value = "S";
            txtSearch.Text = "";
            lblMsg.Text = "";
        }

        protected void btnCategory_Click(object sender, EventArgs e)
        {
            MultiView1.ActiveViewIndex = 2;
            BindGridCategory();

            fieldHidden.Value = "A";
            txtSearch.Text = "";
            lblMsg.Text = "";
        }

        protected void btnCompany_Click(object sender, EventArgs e)
        {
            MultiView1.ActiveViewIndex = 3;
            BindGridCompany();

            fieldHidden.Value = "M";
            txtSearch.Text = "";
            lblMsg.Text = "";
        }

        /// <summary>
        /// Handles the select-all box for the department grid. It copies the sender's checked state
        /// to the "chkItem" box in every row of GridDEP. The other three handlers do the same for
        /// their grids.
        /// </summary>
        protected void chkItemDep_CheckedChanged(object sender, EventArgs e)
        {
            MultiView1.ActiveViewIndex = 0;
            // The sender is cast to CheckBox, so this handler must only be wired to a check box.
            if (((CheckBox)sender).Checked == true)
            {
                for (int i = 0; i < GridDEP.Rows.Count; i++)
                {
                    CheckBox chk = (CheckBox)GridDEP.Rows[i].FindControl("chkItem");
                    chk.Checked = true;
                }
            }
            else
            {
                for (int i = 0; i < GridDEP.Rows.Count; i++)
                {
                    CheckBox chk = (CheckBox)GridDEP.Rows[i].FindControl("chkItem");
                    chk.Checked = false;
                }
            }
        }

        protected void chkItemCst_CheckedChanged(object sender, EventArgs e)
        {
            MultiView1.ActiveViewIndex = 1;
            if (((CheckBox)sender).Checked == true)
            {
                for (int i = 0; i < GridCST.Rows.Count; i++)
                {
                    CheckBox chk = (CheckBox)GridCST.Rows[i].FindControl("chkItem");
                    chk.Checked = true;
                }
            }
            else
            {
                for (int i = 0; i < GridCST.Rows.Count; i++)
                {
                    CheckBox chk = (CheckBox)GridCST.Rows[i].FindControl("chkItem");
                    chk.Checked = false;
                }
            }
        }

        protected void chkItemCat_CheckedChanged(object sender, EventArgs e)
        {
            MultiView1.ActiveViewIndex = 2;
            if (((CheckBox)sender).Checked == true)
            {
                for (int i = 0; i < GridCAT.Rows.Count; i++)
                {
                    CheckBox chk = (CheckBox)GridCAT.Rows[i].FindControl("chkItem");
                    chk.Checked = true;
                }
            }
            else
            {
                for (int i = 0; i < GridCAT.Rows.Count; i++)
                {
                    CheckBox chk = (CheckBox)GridCAT.Rows[i].FindControl("chkItem");
                    chk.Checked = false;
                }
            }
        }

        protected void chkItemCmp_CheckedChanged(object sender, EventArgs e)
        {
            MultiView1.ActiveViewIndex = 3;
            if (((CheckBox)sender).Checked == true)
            {
                for (int i = 0; i < GridCMP.Rows.Count; i++)
                {
                    CheckBox chk = (CheckBox)GridCMP.Rows[i].FindControl("chkItem");
                    chk.Checked = true;
                }
            }
            else
            {
                for (int i = 0; i < GridCMP.Rows.Count; i++)
                {
                    CheckBox chk = (CheckBox)GridCMP.Rows[i].FindControl("chkItem");
                    chk.Checked = false;
                }
            }
        }

        /// <summary>
        /// Refills only the grid whose code is in fieldHidden, using the trimmed search text as the
        /// filter. The Session cache is left as it was, so a later tab switch does not replace the
        /// filtered rows.
        /// </summary>
        protected void btnParamSearch_Click(object sender, EventArgs e)
        {
            String sFilterCriteria = txtSearch.Text.ToString().Trim();

            DbConnect dbConnect = new DbConnect();
            dbConnect.OpenConnection();

            // D, S, A and M map to views 0 to 3. Only one branch can match because fieldHidden
            // holds a single code.
            if (fieldHidden.Value == "D")
            {
                MultiView1.ActiveViewIndex = 0;
                CompanynameAdapter adpCompany = new CompanynameAdapter();

                // Returns false when the filtered query fails. The connection is then closed and
                // the grid keeps its old rows.
                bool statusEmp = adpCompany.OpenDepCstCatTablebyFilter(ref dbConnect, Convert.ToBoolean(0), sFilterCriteria, 
                    "DEP", "DEPTEMP");
                if (statusEmp == false)
                {
                    dbConnect.CloseConnection();
                    return;
                }

                int iCount = dbConnect.dbDataSet.Tables["DEPTEMP"].Rows.Count;
                // An empty result leaves the previous rows in the grid and shows a message instead
                // of binding an empty table.
                if (iCount == 0)
                {
                    lblMsg.Text = "No Matched Records!";
                    dbConnect.CloseConnection();
                    return;
                }

                GridDEP.DataSource = (DataTable)dbConnect.dbDataSet.Tables["DEPTEMP"];
                GridDEP.DataBind();

                dbConnect.dbDataSet.Tables["DEPTEMP"].Dispose();
            }

            if (fieldHidden.Value == "S")
            {
                MultiView1.ActiveViewIndex = 1;
                CompanynameAdapter adpCompany = new CompanynameAdapter();
                
                bool statusEmp = adpCompany.OpenDepCstCatTablebyFilter(ref dbConnect, Convert.ToBoolean(0), sFilterCriteria, 
                    "CST", "CSTTEMP");
                if (statusEmp == false)
                {
                    dbConnect.CloseConnection();
                    return;
                }

                int iCount = dbConnect.dbDataSet.Tables["CSTTEMP"].Rows.Count;
                if (iCount == 0)
                {
                    lblMsg.Text = "No Matched Records!";
                    dbConnect.CloseConnection();
                    return;
                }

                GridCST.DataSource = (DataTable)dbConnect.dbDataSet.Tables["CSTTEMP"];
                GridCST.DataBind();

                dbConnect.dbDataSet.Tables["CSTTEMP"].Dispose();
            }

            if (fieldHidden.Value == "A")
            {
                MultiView1.ActiveViewIndex = 2;
                CompanynameAdapter adpCompany = new CompanynameAdapter();

                bool statusEmp = adpCompany.OpenDepCstCatTablebyFilter(ref dbConnect, Convert.ToBoolean(0), sFilterCriteria, 
                    "CAT", "CATTEMP");
                if (statusEmp == false)
                {
                    dbConnect.CloseConnection();
                    return;
                }

                int iCount = dbConnect.dbDataSet.Tables["CATTEMP"].Rows.Count;
                if (iCount == 0)
                {
                    lblMsg.Text = "No Matched Records!";
                    dbConnect.CloseConnection();
                    return;
                }

                GridCAT.DataSource = (DataTable)dbConnect.dbDataSet.Tables["CATTEMP"];
                GridCAT.DataBind();

                dbConnect.dbDataSet.Tables["CATTEMP"].Dispose();
            }

            if (fieldHidden.Value == "M")
            {
                MultiView1.ActiveViewIndex = 3;
                CompanynameAdapter adpCompany = new CompanynameAdapter();

                // Companies use a separate filter method but follow the same fail, empty and bind
                // steps as the other branches.
                bool statusEmp = adpCompany.OpenCompanyTablebyFilter(ref dbConnect,Convert.ToBoolean(0),  sFilterCriteria, 
                    "CMP", "CMPTEMP");
                if (statusEmp == false)
                {
                    dbConnect.CloseConnection();
                    return;
                }

                int iCount = dbConnect.dbDataSet.Tables["CMPTEMP"].Rows.Count;
                if (iCount == 0)
                {
                    lblMsg.Text = "No Matched Records!";
                    dbConnect.CloseConnection();
                    return;
                }

                GridCMP.DataSource = (DataTable)dbConnect.dbDataSet.Tables["CMPTEMP"];
                GridCMP.DataBind();

                dbConnect.dbDataSet.Tables["CMPTEMP"].Dispose();
            }
            // Reached only when no branch returned early; every early return closes the connection
            // itself.
            dbConnect.CloseConnection();
        }

        /// <summary>
        /// Builds three filter fragments from the same ticked codes, one each for the EMPLOYEE,
        /// P_HTRX and EMPSERV tables, and stores them for other pages to append to their queries.
        /// </summary>
        protected void btnParamSave_Click(object sender, EventArgs e)
        {
            String sParamEMP = "";          //Employee Master Parameter            
            String sParamTRX = "";          //Transaction Parameter
            String sParamSRV = "";          //Serial Employment Parameter

            lblMsg.Text = "";
            txtSearch.Text = "";

            #region EMPLOYEE TAB PARAMETER
            int iCountEMP = 0;
            String sCheckEMP = "";

            // iCountEMP is fixed at 0 above, so this block never runs and the first fragment comes
            // from the department section.
            if (iCountEMP > 0)
            {
                sParamEMP = sParamEMP + "EMPLOYEE.EMP_NO in(" + sCheckEMP.Substring(0, sCheckEMP.Length - 1) + ") ";
                sParamTRX = sParamTRX + "P_HTRX.EMPCODE in(" + sCheckEMP.Substring(0, sCheckEMP.Length - 1) + ") ";
                sParamSRV = sParamSRV + "EMPSERV.EMP_NO in(" + sCheckEMP.Substring(0, sCheckEMP.Length - 1) + ") ";
            }          
            #endregion

            #region DEPARTMENT TAB PARAMETER
            int iCountDEP = 0; //department counting
            String sCheckDEP = "";

            // Only rows now in the grid are read. A tab never opened has no rows and adds nothing
            // to the filter.
            if (GridDEP.Rows.Count > 0)
            {
                for (int i = 0; i < GridDEP.Rows.Count; i++)
                {
                    CheckBox chk = (CheckBox)GridDEP.Rows[i].FindControl("chkItem");
                    if (chk.Checked == true)
                    {
                        iCountDEP = iCountDEP + 1;
                        // Cell 1 holds the code. Single quotes are doubled and each code is quoted
                        // with a trailing comma, so ticking D01 and D02 gives "'D01','D02',".
                        sCheckDEP = sCheckDEP + "'" + GridDEP.Rows[i].Cells[1].Text.ToString().Trim().Replace("'", "''") + "',";
                    }
                }
            }

            // Substring drops the trailing comma, so "'D01','D02'," becomes "'D01','D02'". The "
            // and " joiner is added only when an earlier section already wrote to that fragment.
            if (iCountDEP > 0)
            {
                if (sParamEMP.Length != 0)
                    sParamEMP = sParamEMP + " and EMPLOYEE.DEPARTMENT_CODE in(" + sCheckDEP.Substring(0, sCheckDEP.Length - 1) + ") ";
                else
                    sParamEMP = sParamEMP + " EMPLOYEE.DEPARTMENT_CODE in(" + sCheckDEP.Substring(0, sCheckDEP.Length - 1) + ") ";

                if (sParamTRX.Length != 0)
                    sParamTRX = sParamTRX + " and P_HTRX.DEPARTMENT in(" + sCheckDEP.Substring(0, sCheckDEP.Length - 1) + ") ";
                else
                    sParamTRX = sParamTRX + " P_HTRX.DEPARTMENT in(" + sCheckDEP.Substring(0, sCheckDEP.Length - 1) + ") ";

                if (sParamSRV.Length != 0)
                    sParamSRV = sParamSRV + " and EMPSERV.DEPARTMENT in(" + sCheckDEP.Substring(0, sCheckDEP.Length - 1) + ") ";
                else
                    sParamSRV = sParamSRV + " EMPSERV.DEPARTMENT in(" + sCheckDEP.Substring(0, sCheckDEP.Length - 1) + ") ";
            }
            #endregion

            #region COST CENTRE TAB PARAMETER
            int iCountCST = 0;
            String sCheckCST = "";

            if (GridCST.Rows.Count > 0)
            {
                for (int i = 0; i < GridCST.Rows.Count; i++)
                {
                    CheckBox chk = (CheckBox)GridCST.Rows[i].FindControl("chkItem");
                    if (chk.Checked == true)
                    {
                        iCountCST = iCountCST + 1;
                        sCheckCST = sCheckCST + "'" + GridCST.Rows[i].Cells[1].Text.ToString().Trim().Replace("'", "''") + "',";
                    }
                }
            }

            // Cost centres map to COST_CENTRE_CODE, COSTCENTER and COST_CENTRE in the three tables
            // and are joined with " and ".
            if (iCountCST > 0)
            {
                if (sParamEMP.Length != 0)
                    sParamEMP = sParamEMP + " and EMPLOYEE.COST_CENTRE_CODE in(" + sCheckCST.Substring(0, sCheckCST.Length - 1) + ") ";
                else
                    sParamEMP = sParamEMP + " EMPLOYEE.COST_CENTRE_CODE in(" + sCheckCST.Substring(0, sCheckCST.Length - 1) + ") ";

                if (sParamTRX.Length != 0)
                    sParamTRX = sParamTRX + " and P_HTRX.COSTCENTER in(" + sCheckCST.Substring(0, sCheckCST.Length - 1) + ") ";
                else
                    sParamTRX = sParamTRX + " P_HTRX.COSTCENTER in(" + sCheckCST.Substring(0, sCheckCST.Length - 1) + ") ";

                if (sParamSRV.Length != 0)
                    sParamSRV = sParamSRV + " and EMPSERV.COST_CENTRE in(" + sCheckCST.Substring(0, sCheckCST.Length - 1) + ") ";
                else
                    sParamSRV = sParamSRV + " EMPSERV.COST_CENTRE in(" + sCheckCST.Substring(0, sCheckCST.Length - 1) + ") ";
            }
            #endregion

            #region CATEGORY TAB PARAMETER
            int iCountCAT = 0;
            String sCheckCAT = "";

            if (GridCAT.Rows.Count > 0)
            {
                for (int i = 0; i < GridCAT.Rows.Count; i++)
                {
                    CheckBox chk = (CheckBox)GridCAT.Rows[i].FindControl("chkItem");
                    if (chk.Checked == true)
                    {
                        iCountCAT = iCountCAT + 1;
                        sCheckCAT = sCheckCAT + "'" + GridCAT.Rows[i].Cells[1].Text.ToString().Trim().Replace("'", "''") + "',";
                    }
                }
            }

            // Categories add a CATEGORY_CODE or CATEGORY clause in the same way.
            if (iCountCAT > 0)
            {
                if (sParamEMP.Length != 0)
                    sParamEMP = sParamEMP + " and EMPLOYEE.CATEGORY_CODE in(" + sCheckCAT.Substring(0, sCheckCAT.Length - 1) + ") ";
                else
                    sParamEMP = sParamEMP + " EMPLOYEE.CATEGORY_CODE in(" + sCheckCAT.Substring(0, sCheckCAT.Length - 1) + ") ";

                if (sParamTRX.Length != 0)
                    sParamTRX = sParamTRX + " and P_HTRX.CATEGORY in(" + sCheckCAT.Substring(0, sCheckCAT.Length - 1) + ") ";
                else
                    sParamTRX = sParamTRX + " P_HTRX.CATEGORY in(" + sCheckCAT.Substring(0, sCheckCAT.Length - 1) + ") ";

                if (sParamSRV.Length != 0)
                    sParamSRV = sParamSRV + " and EMPSERV.CATEGORY in(" + sCheckCAT.Substring(0, sCheckCAT.Length - 1) + ") ";
                else
                    sParamSRV = sParamSRV + " EMPSERV.CATEGORY in(" + sCheckCAT.Substring(0, sCheckCAT.Length - 1) + ") ";
            }
            #endregion

            #region COMPANY TAB PARAMETER
            int iCountCMP = 0;
            String sCheckCMP = "";

            if (GridCMP.Rows.Count > 0)
            {
                for (int i = 0; i < GridCMP.Rows.Count; i++)
                {
                    CheckBox chk = (CheckBox)GridCMP.Rows[i].FindControl("chkItem");
                    if (chk.Checked == true)
                    {
                        iCountCMP = iCountCMP + 1;
                        sCheckCMP = sCheckCMP + "'" + GridCMP.Rows[i].Cells[1].Text.ToString().Trim().Replace("'", "''") + "',";
                    }
                }
            }

            // Companies add a COMPANY_CODE or COMPANY clause in the same way.
            if (iCountCMP > 0)
            {
                if (sParamEMP.Length != 0)
                    sParamEMP = sParamEMP + " and EMPLOYEE.COMPANY_CODE in(" + sCheckCMP.Substring(0, sCheckCMP.Length - 1) + ") ";
                else
                    sParamEMP = sParamEMP + " EMPLOYEE.COMPANY_CODE in(" + sCheckCMP.Substring(0, sCheckCMP.Length - 1) + ") ";

                if (sParamTRX.Length != 0)
                    sParamTRX = sParamTRX + " and P_HTRX.COMPANY in(" + sCheckCMP.Substring(0, sCheckCMP.Length - 1) + ") ";
                else
                    sParamTRX = sParamTRX + " P_HTRX.COMPANY in(" + sCheckCMP.Substring(0, sCheckCMP.Length - 1) + ") ";

                if (sParamSRV.Length != 0)
                    sParamSRV = sParamSRV + " and EMPSERV.COMPANY in(" + sCheckCMP.Substring(0, sCheckCMP.Length - 1) + ") ";
                else
                    sParamSRV = sParamSRV + " EMPSERV.COMPANY in(" + sCheckCMP.Substring(0, sCheckCMP.Length - 1) + ") ";
            }
            #endregion

            // With nothing ticked, all three fragments stay empty and are stored empty, so the
            // later queries stay unfiltered.
            if (iCountEMP > 0 || iCountDEP > 0 || iCountCST > 0 || iCountCAT > 0 || iCountCMP > 0)
            {
                // Drops each fragment's trailing space and wraps it for appending to an existing
                // WHERE. For example, " EMPLOYEE.DEPARTMENT_CODE in('D01') " becomes " and (
                // EMPLOYEE.DEPARTMENT_CODE in('D01'))".
                sParamEMP = " and (" + sParamEMP.Substring(0, sParamEMP.Length - 1) + ")";
                sParamTRX = " and (" + sParamTRX.Substring(0, sParamTRX.Length - 1) + ")";
                sParamSRV = " and (" + sParamSRV.Substring(0, sParamSRV.Length - 1) + ")";
            }

            // Overwrites any earlier saved fragments; no merge with previous selections.
            EPayrollSession.QueryParamEMP = sParamEMP;
            EPayrollSession.QueryParamTRX = sParamTRX;
            EPayrollSession.QueryParamSRV = sParamSRV;

            lblMsg.Text = "Saved Successfully!";
        }

        protected void GridEMP_Sorting(object sender, GridViewSortEventArgs e)
        {
        }

        /// <summary>
        /// Takes the clicked column as the sort field and flips the direction whatever column was
        /// clicked before. The seeded "ASC" is not "Desc", so the first click gives "Desc", then
        /// "Asc", then "Desc".
        /// </summary>
        protected void GridDEP_Sorting(object sender, GridViewSortEventArgs e)
        {
            MultiView1.ActiveViewIndex = 0;
            ViewState["DEPSortField"] = e.SortExpression;
            if (ViewState["DEPSortDirect"].ToString() == "Desc")
                ViewState["DEPSortDirect"] = "Asc";
            else
                ViewState["DEPSortDirect"] = "Desc";
            // Clears the cached table, since otherwise BindGridDepartment would skip the sorted
            // requery.
            Session["DEPTTEMP"] = null;
            BindGridDepartment();
        }

        protected void GridCST_Sorting(object sender, GridViewSortEventArgs e)
        {
            MultiView1.ActiveViewIndex = 1;
            ViewState["CSTSortField"] = e.SortExpression;
            if (ViewState["CSTSortDirect"].ToString() == "Desc")
                ViewState["CSTSortDirect"] = "Asc";
            else
                ViewState["CSTSortDirect"] = "Desc";
            Session["CSTTEMP"] = null;
            BindGridCostCentre();
        }

        protected void GridCAT_Sorting(object sender, GridViewSortEventArgs e)
        {
            MultiView1.ActiveViewIndex = 2;
            ViewState["CATSortField"] = e.SortExpression;
            if (ViewState["CATSortDirect"].ToString() == "Desc")
                ViewState["CATSortDirect"] = "Asc";
            else
                ViewState["CATSortDirect"] = "Desc";
            Session["CATTEMP"] = null;
            BindGridCategory();
        }

        /// <summary>
        /// No cache entry to clear here. DataSource is null at the start of the request, so
        /// BindGridCompany requeries with the new order.
        /// </summary>
        protected void GridCMP_Sorting(object sender, GridViewSortEventArgs e)
        {
            MultiView1.ActiveViewIndex = 3;
            ViewState["CMPSortField"] = e.SortExpression;
            if (ViewState["CMPSortDirect"].ToString() == "Desc")
                ViewState["CMPSortDirect"] = "Asc";
            else
                ViewState["CMPSortDirect"] = "Desc";
            BindGridCompany();
        }

        /// <summary>
        /// Blanks the three fragments on the token stored under "EPayrollToken". It expects that
        /// session entry to exist, since the cast result is used directly. Grid ticks are left as
        /// they are.
        /// </summary>
        protected void btnParamReset_Click(object sender, EventArgs e)
        {
            ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP = "";
            ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX = "";
            ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamSRV = "";

            lblMsg.Text = "";
            txtSearch.Text = "";
        }
    }
}
