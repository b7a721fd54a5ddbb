/*
 * Maintains mappings from payroll code tables, and from HR flags on employees, to fixed survey
 * answer lists, and produces employee data exports for a chosen company, period and set of pay
 * cycles. Page_Load reapplies row and grid-column visibility from the selected category on every
 * request, but binds the period, cycle, category, code grid and company lists only on first load.
 * The category, sort and save handlers rebind the grid through CodeTableDataBind, HRTableDataBind
 * or PremiseTypeDataBind, which cache the bound table in Session so a later sort needs no reload.
 * Saving gathers the grid's dropdowns and text boxes in UpdateCodeTable and writes them through
 * the code service or, for HR, straight to EMPLOYEE in one transaction. The export buttons call
 * GetCycle first to fill strCycle, then set the static query, period and cycle members of
 * EpayrollInterface immediately before asking it for rows or for a file, and finally fill a
 * FlexCel template or stream the written file back as a download.
 */
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using IEpayroll;
using IEpayroll.Models;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Controllers;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Misc.Utils;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Report
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class DataItems : EPayrollBasePage
    {
        #region Constructor

        public DataItems()
        {
        }
        
        /// <summary>
        /// Only ExportReportCode branches on this value: PDF goes through FlexCelPdfExport, and any
        /// other value, CSV included, is saved and sent as an xlsx workbook.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
            CSV = 3
        }

        /// <summary>
        /// Comma-joined list of the ticked cycle values, filled by GetCycle and read by every
        /// export path as EpayrollInterface.Cycle. A new page instance starts it empty on each
        /// request, which GetCycle relies on because it appends.
        /// </summary>
        protected string strCycle = string.Empty;
        /// <summary>
        /// Copy of the category chosen in ddlCategory, taken in Page_Load. Page_Load runs before
        /// the click events of a postback, so UpdateCodeTable sees the category that was posted
        /// with the grid.
        /// </summary>
        private string EmployeeType = string.Empty;
        Query query;
        /// <summary>
        /// Token fetched on every request in Page_Load; FilterCategory reads this field, while most
        /// other methods fetch their own local token.
        /// </summary>
        AccessToken accesstoken;
        /// <summary>
        /// Set by LoadCodeData before it calls FilterCategory, which reads the field;
        /// CategoryDropdown also creates it and resets it to null in its finally block.
        /// </summary>
        Lorrerex.eSolution.ePayroll.LabourSurveyService.LabourSurveyBALClient laboursurveyBAL;
        /// <summary>
        /// Created anew by each method that calls the code service; UpdateCodeTable sets it back to
        /// null after its save call.
        /// </summary>
        Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient codeBAL;
        #endregion

        #region Load/Binding
        /// <summary>
        /// Runs on every request, postbacks included. Visibility and grid columns are reapplied
        /// each time from ddlCategory because the category can change between requests, while lists
        /// and grids are bound only on the first load so that posted selections and grid edits
        /// reach the event handlers intact.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // MELRARA hides Button1.
            if (EPayrollSession.Customize_Company == "MELRARA")
                Button1.Visible = false;


            accesstoken = GetAccessToken();
            EmployeeType = ddlCategory.SelectedValue;

            // HR uses the employee grid in trHR; every other category uses the code grid in
            // trCode. On the very first request ddlCategory is not bound yet, so the else branches
            // here apply, which suits EDU, the category selected once binding finishes.
            if (ddlCategory.SelectedValue == "HR")
            {
                trCode.Visible = false;
                trHR.Visible = true;
            }
            else
            {
                trCode.Visible = true;
                trHR.Visible = false;
            }


            // Columns 2 to 5 of gvCodeTable hold the mapping inputs: PMT shows 2 to 4 and hides 5,
            // OCU_MD shows only 5, and every other category shows only 2. The Count check guards
            // only an empty column list; the indexes assume the grid defines at least six columns.
            if (ddlCategory.SelectedValue == "PMT")
            {
                if (gvCodeTable.Columns.Count > 0)
                {
                    gvCodeTable.Columns[2].Visible = true;
                    gvCodeTable.Columns[3].Visible = true;
                    gvCodeTable.Columns[4].Visible = true;
                    gvCodeTable.Columns[5].Visible = false;
                }
            }
            else if (ddlCategory.SelectedValue == "OCU_MD")
            {
                if (gvCodeTable.Columns.Count > 0)
                {
                    gvCodeTable.Columns[2].Visible = false;
                    gvCodeTable.Columns[3].Visible = false;
                    gvCodeTable.Columns[4].Visible = false;
                    gvCodeTable.Columns[5].Visible = true;
                }
            }
            else
            {
                if (gvCodeTable.Columns.Count > 0)
                {
                    gvCodeTable.Columns[2].Visible = true;
                    gvCodeTable.Columns[3].Visible = false;
                    gvCodeTable.Columns[4].Visible = false;
                    gvCodeTable.Columns[5].Visible = false;
                }
            }

            BaseAdapter adpOed = new BaseAdapter();
            string ftpOedconfigval = string.Empty;
            // The FTP button appears only when the ePayroll setup parameter oed_ftp is exactly
            // "1"; any other value, including an empty one, hides it.
            ftpOedconfigval = adpOed.LoadSetupParam("oed_ftp",
            "ePayroll");
            if (ftpOedconfigval == "1")
                btnFTP.Visible = true;
            else
                btnFTP.Visible = false;

            if (!Page.IsPostBack)
            {
                // Runs once per page visit, before any code-table read below.
                codeBAL = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
                codeBAL.CheckForNewColumn(accesstoken);

                query = new Query
                {
                    UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery(),
                    XQuery = EPayrollSession.XQuery
                };

                // Order matters: CategoryDropdown must bind ddlCategory before CodeTableDataBind
                // reads its SelectedValue, which after binding is the first row of LoadDDLType,
                // EDU. Period binding also comes before the cycle preselection so both lists are
                // ready before any export.
                PeriodDataBind();
                CheckBoxList_AutoSelect();

                CategoryDropdown();
                CodeTableDataBind(ddlCategory.SelectedValue);

                // The MELRARA customisation lists fixed company choices instead of the
                // registration numbers loaded from the database; the Excel export handler pairs
                // each list with its own loader.
                if (EPayrollSession.Customize_Company == "MELRARA")
                    CompanyDataBind_MELRARA();
                else
                    CompanyDataBind();

                // The premise mapping panel stays hidden until PremiseTypeDataBind shows it for
                // PMT.
                divMapping.Visible = false;

            }
        }

        /// <summary>
        /// Fills ddlPeriod with the periods of the login period's year and selects the login
        /// period. The year comes from the first four characters of LoginSession.Period; a null
        /// value or one shorter than four characters falls back to the current year. The export
        /// methods later read characters 0 to 3 of the selected value as the year and 4 to 5 as the
        /// month.
        /// </summary>
        protected void PeriodDataBind()
        {
            // Period
            string periodVal = LoginSession.Period;

            List<string> listPeriod = new List<string>();
            Library lib = new Library();
            if (periodVal != null && periodVal.Trim().Length >= 4)
                listPeriod = lib.PeriodInAYear(Convert.ToInt32(periodVal.Substring(0, 4)));
            else
                listPeriod = lib.PeriodInAYear(DateTime.Now.Year);
            ddlPeriod.DataSource = listPeriod;
            ddlPeriod.DataBind();

            // The loop does not stop at the first match, so with several matches the last stays
            // selected; with no match the list keeps its default first item.
            for (int i = 0; i < ddlPeriod.Items.Count; i++)
            {
                // Preselects the login period if it is in the list.
                if (periodVal != null && ddlPeriod.Items[i].Value == periodVal.Trim())
                    ddlPeriod.SelectedIndex = i;
            }
        }

        /// <summary>
        /// Ticks, in both cycle lists, the items whose value equals the trimmed login cycle; other
        /// items keep their state. A missing LoginToken in Session makes the cast expression throw
        /// NullReferenceException.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string LoginCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            // Cycle 1
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == LoginCycle)
                    ckbCycle1.Items[i].Selected = true;
            }

            // Cycle 2
            for (int j = 0; j < ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Value == LoginCycle)
                    ckbCycle2.Items[j].Selected = true;
            }
        }

        /// <summary>
        /// Full month ticks every cycle in both lists and disables them, so the export covers all
        /// cycles. Unticking clears every cycle, including the one preselected from the login, and
        /// re-enables both lists for a manual choice.
        /// </summary>
        protected void ckbFullMonth_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbFullMonth.Checked)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    ckbCycle1.Items[i].Selected = true;
                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                    ckbCycle2.Items[j].Selected = true;
                ckbCycle1.Enabled = false;
                ckbCycle2.Enabled = false;
            }
            else
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    ckbCycle1.Items[i].Selected = false;
                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                    ckbCycle2.Items[j].Selected = false;
                ckbCycle1.Enabled = true;
                ckbCycle2.Enabled = true;
            }
        }

        /// <summary>
        /// Binds ddlCategory to the fixed category list from LoadDDLType. The labour-survey client
        /// field is set to null in finally, whether binding succeeded or not.
        /// </summary>
        private void CategoryDropdown()
        {
            try
            {
                AccessToken accesstoken = GetAccessToken();
                laboursurveyBAL = new Lorrerex.eSolution.ePayroll.LabourSurveyService.LabourSurveyBALClient();

                ddlCategory.DataSource = LoadDDLType();
                ddlCategory.DataBind();

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                laboursurveyBAL = null;
            }


        }

        /// <summary>
        /// Returns the answer list (columns textvalue and valuevalue) for the current category
        /// through LoadMappingbyCategory; for HR, or any code that method does not list, it throws
        /// "Invalid Category Code".
        /// </summary>
        public DataTable LoadTable()
        {
            return LoadMappingbyCategory(ddlCategory.SelectedValue).Tables[0];
        }

        /// <summary>
        /// The three HR answer lists come from fixed tables: LoadHR has a blank row and Yes,
        /// LoadHRFunction the HR function names and LoadHRHeld the levels held.
        /// </summary>
        public DataTable LoadTableHR()
        {
            return LoadHR().Tables[0];
        }

        public DataTable LoadTableHRFunction()
        {
            return LoadHRFunction().Tables[0];
        }

        public DataTable LoadTableHRHeld()
        {
            return LoadHRHeld().Tables[0];
        }

        /// <summary>
        /// Hides the premise mapping panel first; only the PMT branch shows it again. The same
        /// four-way dispatch appears in btnSave_Click and ddlSortBy_SelectedIndexChanged, and
        /// Page_Load keys its layout on the same codes, so a new special category has to be added
        /// in all of them.
        /// </summary>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                divMapping.Visible = false;

                if (ddlCategory.SelectedValue == "HR")
                    HRTableDataBind();
                else if (ddlCategory.SelectedValue == "PMT")
                    PremiseTypeDataBind();
                else if (ddlCategory.SelectedValue == "OCU_MD")
                    MainDutyDataBind();
                else
                    CodeTableDataBind(ddlCategory.SelectedValue);

            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
            }


        }



        /// <summary>
        /// OCU_MD reuses the OCU code rows: configVal changes behaviour only when it is "PMT", so
        /// "MainDuty" leaves the rows unsplit. What differs for OCU_MD is the column layout set in
        /// Page_Load and the free text that UpdateCodeTable saves from txtMapCode_Extra1.
        /// </summary>
        private void MainDutyDataBind()
        {
            CodeTableDataBind("OCU", "MainDuty");
        }

        /// <summary>
        /// Shows premise-type mappings for the codes of the category named in the setting
        /// oed_premise_mapcode; with CST, for example, the grid lists the cost-centre codes, each
        /// with its saved premise mapping and two text parts.
        /// </summary>
        private void PremiseTypeDataBind()
        {

            LorrerexMappingBind();

            BaseAdapter adpOed = new BaseAdapter();
            string premisecode = string.Empty;
            premisecode = adpOed.LoadSetupParam("oed_premise_mapcode",
            "ePayroll");
            // An empty setting defaults to CST and is stored, so later reads return it and
            // btnSaveMapCode_Click can update an existing row instead of needing an insert.
            if (string.IsNullOrEmpty(premisecode))
            {
                premisecode = "CST";
                Lorrerex.eSolution.Class.MiscSettingItem mSchedule = new Lorrerex.eSolution.Class.MiscSettingItem();
                mSchedule.Category = "ePayroll";
                mSchedule.Param = "oed_premise_mapcode";
                mSchedule.Value = premisecode;
                OpenDB();
                Lorrerex.eSolution.Adapter.ParameterAdapter schedule = new Lorrerex.eSolution.Adapter.ParameterAdapter();
                schedule.Insert(ref DbConn, false, mSchedule);
            }




            // Selecting the stored code requires it to be one of the eight LorrerexMappingBind
            // values. Otherwise setting SelectedValue throws ArgumentOutOfRangeException.
            ddlLorrerexMapping.SelectedValue = premisecode;
                        

            // Locked until btnUpdMapCode_Click unlocks it; a new choice takes effect only when
            // btnSaveMapCode_Click stores it.
            ddlLorrerexMapping.Enabled = false;

            // Loads the codes of the mapped category, not of PMT itself; the "PMT" flag makes
            // CodeTableDataBind split each stored mapping into its three parts.
            CodeTableDataBind(premisecode, "PMT");
            divMapping.Visible = true;
        }

        /// <summary>
        /// Fixed list of eight code categories, Desc shown and Code stored, that premise types can
        /// be mapped from; the code PremiseTypeDataBind selects must be one of these.
        /// </summary>
        private void LorrerexMappingBind()
        {
            DataSet ds = new DataSet();
            try
            {
                ds.Tables.Add();
                ds.Tables[0].Columns.Add("Desc");
                ds.Tables[0].Columns.Add("Code");
                DataRow dr;
                dr = ds.Tables[0].NewRow();
                dr[0] = "DEPARTMENT";
                dr[1] = "DEP";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "CATEGORY";
                dr[1] = "CAT";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "COST CENTRE";
                dr[1] = "CST";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "SECTION";
                dr[1] = "SEC";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "JOBGRADE";
                dr[1] = "JOB";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "APPRAISAL GRADE";
                dr[1] = "OVL";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "CLASSIFICATION";
                dr[1] = "CLS";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "DIVISION";
                dr[1] = "DIV";
                ds.Tables[0].Rows.Add(dr);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            ddlLorrerexMapping.DataSource = ds;
            ddlLorrerexMapping.DataBind();
        }

        /// <summary>
        /// Loads the codes of one category from the code service, optionally reshapes and sorts
        /// them, caches the table in Session["dtCodeTable"] for ddlSortBy_SelectedIndexChanged and
        /// binds gvCodeTable. The code is trimmed before the lookup, so padded category codes still
        /// match.
        /// </summary>
        private void CodeTableDataBind(string code, string configVal = "")
        {
            AccessToken accesstoken = GetAccessToken();
            codeBAL = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            Lorrerex.eSolution.ePayroll.BO.Category bo = new Lorrerex.eSolution.ePayroll.BO.Category() { Code = code.Trim() };


            var dt = codeBAL.LoadCodeForDataItem(bo, accesstoken).Tables[0];



            // PMT mappings are stored as one string joined with ":;;:" by UpdateCodeTable; this
            // splits it back into three columns. "Branch:;;:x:;;:y" gives Branch, x and y; a value
            // with fewer than three parts keeps only its first part in MAPCODE_DATAITEM, and any
            // parts after the third are dropped.
            if (configVal == "PMT")
            {
                foreach (DataRow row in dt.Rows)
                {
                    string[] parts = row["MAPCODE_DATAITEM"].ToString().Trim().Split(new string[] { ":;;:" }, StringSplitOptions.None);
                    if (parts.Length >= 3)
                    {
                        row["MAPCODE_DATAITEM"] = parts[0];
                        row["MAPCODE_DATAITEM_2"] = parts[1];
                        row["MAPCODE_DATAITEM_3"] = parts[2];

                    }
                    else
                        row["MAPCODE_DATAITEM"] = parts[0];
                }
            }

            // C sorts by CODE and D by Desc; any other value, such as -1, keeps the service's
            // order. ToTable turns the sorted view into a new table, so the copy cached below is
            // already in sorted order.
            if (ddlSortBy.SelectedValue == "C")
            {
                dt.DefaultView.Sort = "CODE";
                dt = dt.DefaultView.ToTable();
            }
            else if (ddlSortBy.SelectedValue == "D")
            {
                dt.DefaultView.Sort = "Desc";
                dt = dt.DefaultView.ToTable();
            }

            
            // This cached table is what the sort handler re-sorts without another service call.
            Session["dtCodeTable"] = dt;

            if (dt.Rows.Count < 0)
            {
                gvCodeTable.DataSource = null;
                gvCodeTable.DataBind();
            }
            else
            {
                gvCodeTable.DataSource = dt;
                gvCodeTable.DataBind();
            }
        }

        /// <summary>
        /// Lists employees whose PERFORMING_HR is Yes with their stored primary, secondary and held
        /// HR values, sorted by number (C) or name (D), and binds gvHRTable. The connection is
        /// closed on both the normal and the exception path, and exceptions are rethrown to the
        /// caller.
        /// </summary>
        private void HRTableDataBind()
        {
            
            DataTable dt = new DataTable();
            string strSql = "SELECT EMP_NO, EMP_NAME, PERFORMING_HR, PRIMARY_HR, SECONDARY_HR, HR_HELD FROM EMPLOYEE WHERE PERFORMING_HR = 'Yes' ";

            try
            {

                DbConn = new DbUtil.DbConnect();
                DbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbUtil.DbToken);
                DbConn.OpenTable(strSql, dt);
                // The table is cached only when the query reported no error, so a failed read
                // leaves the previous Session["dtCodeTable2"] in place while the grid binds
                // whatever the read returned.
                if (string.IsNullOrEmpty(DbConn.ErrMsg))
                {
                    if (ddlSortBy.SelectedValue == "C")
                    {
                        dt.DefaultView.Sort = "EMP_NO";
                        dt = dt.DefaultView.ToTable();
                    }
                    else if (ddlSortBy.SelectedValue == "D")
                    {
                        dt.DefaultView.Sort = "EMP_NAME";
                        dt = dt.DefaultView.ToTable();
                    }

                    Session["dtCodeTable2"] = dt;

                }
                if (dt.Rows.Count < 0 || dt == null)
                {
                    gvHRTable.DataSource = null;
                    gvHRTable.DataBind();
                }
                else
                {
                    gvHRTable.DataSource = dt;
                    gvHRTable.DataBind();
                }
                DbConn.CloseConnection();


            }
            catch (Exception ex)
            {
                DbConn.CloseConnection();
                throw ex;
            }
        }

       
        #endregion

        /// <summary>
        /// Builds strCycle from the ticked items of both lists, first list first, then drops the
        /// trailing comma: items with values 1 and 2 give "1,2", and nothing ticked gives an empty
        /// string. It appends to strCycle, so it must run only once per request, before any export.
        /// </summary>
        private void GetCycle()
        {
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    strCycle = strCycle + ckbCycle1.Items[i].Value.ToString() + ",";
                }
            }
            for (int j = 0; j < ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Selected)
                {
                    strCycle = strCycle + ckbCycle2.Items[j].Value.ToString() + ",";
                }
            }
            if (strCycle.Length != 0)
            {
                strCycle = strCycle.Substring(0, strCycle.Length - 1);
            }
        }

        #region Button Click
        /// <summary>
        /// UpdateCodeTable shows its own success message. The finally block rebinds whether or not
        /// saving succeeded, so after a failure the grid shows the stored values rather than the
        /// unsaved edits.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateCodeTable();
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
            }
            finally
            {
                if (ddlCategory.SelectedValue == "HR")
                    HRTableDataBind();
                else if (ddlCategory.SelectedValue == "PMT")
                    PremiseTypeDataBind();
                else if (ddlCategory.SelectedValue == "OCU_MD")
                    MainDutyDataBind();
                else
                    CodeTableDataBind(ddlCategory.SelectedValue);



            }
        }

        /// <summary>
        /// Builds one Code per grid row from that row's controls and sends the whole batch in one
        /// call. For HR, CODE takes the employee number from the tooltip of linkbtnapydesc3, and
        /// MAPCODE, MAPFIELD and N1Claim take the primary, secondary and held selections for
        /// UpdateHR. For other categories ID is parsed from the tooltip of linkbtnapydesc, so a
        /// non-numeric tooltip throws FormatException, and ApyMsg carries the mapping.
        /// </summary>
        protected void UpdateCodeTable()
        {
            AccessToken accesstoken = GetAccessToken();
            List<Code> code = new List<Code>();

            if (EmployeeType == "HR")
            {
                for (int i = 0; i < gvHRTable.Rows.Count; i++)
                {
                    code.Add(new Code());
                    code[code.Count - 1].CODE = ((DropDownList)gvHRTable.Rows[i].FindControl("linkbtnapydesc3")).ToolTip;
                    code[code.Count - 1].MAPCODE = ((DropDownList)gvHRTable.Rows[i].FindControl("linkbtnapydesc3")).SelectedValue.Trim();
                    code[code.Count - 1].MAPFIELD = ((DropDownList)gvHRTable.Rows[i].FindControl("linkbtnapydesc4")).SelectedValue.Trim();
                    code[code.Count - 1].N1Claim = ((DropDownList)gvHRTable.Rows[i].FindControl("linkbtnapydesc5")).SelectedValue.Trim();
                    code[code.Count - 1].CAT = EmployeeType;
                }
            }
            else
            {
                for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                {
                    code.Add(new Code());
                    code[code.Count - 1].ID = int.Parse(((DropDownList)gvCodeTable.Rows[i].FindControl("linkbtnapydesc")).ToolTip);

                    // PMT joins the premise choice and the two text boxes with ":;;:", so Branch,
                    // x and y become "Branch:;;:x:;;:y", the form CodeTableDataBind splits again.
                    // An empty premise stores an empty string and the two text boxes are not
                    // saved.
                    if (EmployeeType == "PMT")
                    {
                        string premise = ((DropDownList)gvCodeTable.Rows[i].FindControl("linkbtnapydesc")).SelectedValue.Trim();
                        if (string.IsNullOrEmpty(premise))
                            code[code.Count - 1].ApyMsg = "";
                        else
                            code[code.Count - 1].ApyMsg = premise + ":;;:" + ((TextBox)gvCodeTable.Rows[i].FindControl("txtapydesc")).Text + ":;;:" + ((TextBox)gvCodeTable.Rows[i].FindControl("txtapydesc2")).Text;
                    }
                    else if (EmployeeType == "OCU_MD")
                    {
                        // OCU_MD stores the free text of txtMapCode_Extra1 instead of a dropdown
                        // choice.
                        code[code.Count - 1].ApyMsg = ((TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode_Extra1")).Text;
                    }
                    else
                        code[code.Count - 1].ApyMsg = ((DropDownList)gvCodeTable.Rows[i].FindControl("linkbtnapydesc")).SelectedValue.Trim();
                    
                    code[code.Count - 1].CAT = EmployeeType;
                }
            }



            // An empty grid makes no service call, but the success message below is still shown.
            if (code.Count > 0)
            {
                try
                {
                    codeBAL = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
                    if (EmployeeType != "HR")
                        codeBAL.UpdateApyMsgbyIDForDataItem(code, accesstoken);
                    else
                        UpdateHR(code);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    codeBAL = null;
                }


            }

            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
        }

        /// <summary>
        /// Writes the HR selections to EMPLOYEE inside one transaction: each row sets PRIMARY_HR,
        /// SECONDARY_HR and HR_HELD for the employee whose EMP_NO equals the row's CODE. Any
        /// reported error throws, and the catch rolls back every row of the batch, closes the
        /// connection and rethrows.
        /// </summary>
        private void UpdateHR(List<Code> codes)
        {
            try
            {

                DbConn = new DbUtil.DbConnect();
                DbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbUtil.DbToken);
                DbConn.TransBegin();

                for (int i = 0; i < codes.Count; i++)
                {
                    string strSql = "UPDATE EMPLOYEE SET PRIMARY_HR = @MAPCODE, SECONDARY_HR = @MAPFIELD, HR_HELD = @N1Claim WHERE EMP_NO=@ID";
                    Dictionary<string, Object> parms = new Dictionary<string, Object>
                    {
                        { DbConn.ParamSyntax + "ID", codes[i].CODE },
                        { DbConn.ParamSyntax + "MAPCODE", codes[i].MAPCODE },
                        { DbConn.ParamSyntax + "MAPFIELD", codes[i].MAPFIELD },
                        { DbConn.ParamSyntax + "N1Claim", codes[i].N1Claim },
                    };

                    // Placeholders are written with @ and switched to the connection's parameter
                    // prefix, the same prefix used for the dictionary keys, so the names agree
                    // whatever prefix the provider uses.
                    strSql = strSql.Replace("@", DbConn.ParamSyntax);
                    DbConn.ExecuteNonQuery(strSql, DbConn.dbTrans, parms);
                    // ErrMsg is checked after every statement; the first non-empty one aborts the
                    // loop before later rows run.
                    if (!string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                    {
                        throw new Exception(DbConn.ErrMsg.Trim());
                    }
                }

                DbConn.TransCommit();
                DbConn.CloseConnection();
            }
            catch (Exception ex)
            {
                DbConn.TransRollback();
                DbConn.CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Re-sorts the cached table without reloading, except for -1, which reloads from the
        /// source in service or database order. C sorts by CODE or EMP_NO and D by Desc or
        /// EMP_NAME, for the code grid and the HR grid respectively. A missing cache shows a prompt
        /// and leaves the grid as it was.
        /// </summary>
        protected void ddlSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {

            try
            {
                string selectIndex = ddlSortBy.SelectedValue;
                if (selectIndex == "-1")
                {
                    if (ddlCategory.SelectedValue == "HR")
                        HRTableDataBind();
                    else if (ddlCategory.SelectedValue == "PMT")
                        PremiseTypeDataBind();
                    else if (ddlCategory.SelectedValue == "OCU_MD")
                        MainDutyDataBind();
                    else
                        CodeTableDataBind(ddlCategory.SelectedValue);
                }
                else
                {
                    if (ddlCategory.SelectedValue != "HR")
                    {
                        if (Session["dtCodeTable"] != null)
                        {
                            DataTable dt = (DataTable)Session["dtCodeTable"];
                            if (selectIndex == "C")
                            {
                                DataView dv = new DataView(dt);
                                dv.Sort = "CODE";
                                gvCodeTable.DataSource = dv;
                                gvCodeTable.DataBind();
                            }
                            else if (selectIndex == "D")
                            {
                                DataView dv = new DataView(dt);
                                dv.Sort = "Desc";
                                gvCodeTable.DataSource = dv;
                                gvCodeTable.DataBind();
                            }
                        }
                        else
                        {
                            MsgBox.ErrPrompt(Page, "Code Table DataTable is empty.");
                            return;
                        }
                    }
                    else
                    {
                        if (Session["dtCodeTable2"] != null)
                        {
                            DataTable dt = (DataTable)Session["dtCodeTable2"];
                            if (selectIndex == "C")
                            {
                                DataView dv = new DataView(dt);
                                dv.Sort = "EMP_NO";
                                gvHRTable.DataSource = dv;
                                gvHRTable.DataBind();
                            }
                            else if (selectIndex == "D")
                            {
                                DataView dv = new DataView(dt);
                                dv.Sort = "EMP_NAME";
                                gvHRTable.DataSource = dv;
                                gvHRTable.DataBind();
                            }
                        }
                        else
                        {
                            MsgBox.ErrPrompt(Page, "HR Table DataTable is empty.");
                            return;
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// MELRARA has its own data source and file naming. The general path reads the chosen
        /// company's payroll employees.
        /// </summary>
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            try
            {
                // GetCycle must run before either export so strCycle holds the ticked cycles. Any
                // exception from the loaders, such as a date that fails to parse, ends up in the
                // error message box below.
                GetCycle();
                if (EPayrollSession.Customize_Company == "MELRARA")
                    
                    ExportReport_MELRARA(ReportFormat.Excel);
                else
                    ExportReport(ReportFormat.Excel);
                    
                
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
            }
        }

        /// <summary>
        /// CSV download: bExportFile true makes ExportReport write the file through BindADTReport
        /// and send it, encrypted only when cbxEncryption is ticked.
        /// </summary>
        protected void btnExportCSV_Click(object sender, EventArgs e)
        {
            try
            {
                GetCycle();
                ExportReport(ReportFormat.CSV, true);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
            }
        }

        /// <summary>
        /// bExportFile false forces encryption and hands the resulting .enc file to Process_SFTP
        /// instead of downloading it.
        /// </summary>
        protected void btnExportFTP_Click(object sender, EventArgs e)
        {
            try
            {
                GetCycle();
                ExportReport(ReportFormat.Excel, false);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
            }
        }

        /// <summary>
        /// Returns the OED rows for the employees with payroll transactions in the chosen company
        /// and period. The dropdown value is cut at its first '_', so "ABC_1" gives UEN ABC; a
        /// value without '_' makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        private List<OedDataModel> LoadData()
        {
            string strEmpLst = string.Empty;
            Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter Adpt = new Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter();
            OpenDB();
            string sUen = ddlCompanySelect.SelectedValue;
            sUen = sUen.Substring(0, sUen.IndexOf('_'));
            DataTable dtEmpCPF = Adpt.GetPhtrxEmpListByUEN(ref DbConn, sUen, ddlPeriod.SelectedValue);
            // Employee codes are escaped and joined by "','", so E1 and E2 become E1','E2, which
            // the xQuery below wraps into IN ('E1','E2'). With no employees the list stays empty
            // and the filter is IN (''), which only an empty EMP_NO could match.
            if (dtEmpCPF.Rows.Count > 0)
                strEmpLst = string.Join("','", dtEmpCPF.AsEnumerable().Select(row => EscapeSql(row["EMPCODE"].ToString())));

            CloseDB();

            DbToken dbToken = (DbToken)Session["DbToken"];
            List<OedDataModel> oedDataModels = new List<OedDataModel>();

            // The instance carries the connection details from the session's DbToken and the
            // template path; query, period and cycle are static members assigned below.
            var oed = new EpayrollInterface
            {
                cUserID = "",
                TemplateAndPath = MapPath(GetGenerateFileName()),
                sServer = dbToken.Server,
                sName = dbToken.Database,
                sUser = dbToken.User,
                sPassword = dbToken.Id,
                sRepoType = "MSSQL",
                sCountry = EPayrollSession.Country,
                sPath = "",
                bEncrypt = false,
                sDBEncrypt = EPayrollSession.IsEncrypt,
                sDBEncryptPhraseLevel = System.Configuration.ConfigurationManager.AppSettings["EncryptPhraseLevel"] != null ? System.Configuration.ConfigurationManager.AppSettings["EncryptPhraseLevel"].ToString().Trim() : "",
                MultiCurrencyCode = EPayrollSession.sMultiCurrency
            };

            // These members are static, so they hold whatever the last assignment set; all of them
            // are assigned here immediately before GetOEDData reads them.
            EpayrollInterface.uQuery = EPayrollSession.UQuery;
            EpayrollInterface.xQuery = EPayrollSession.XQuery + " AND (EMPLOYEE.EMP_NO IN ( '" + strEmpLst + "')) ";
            // The year is characters 0 to 3 and the month characters 4 to 5 of the selected period
            // value.
            EpayrollInterface.Year = ddlPeriod.SelectedValue.Substring(0, 4);
            EpayrollInterface.Month = ddlPeriod.SelectedValue.Substring(4, 2);
            EpayrollInterface.Cycle = strCycle;
            EpayrollInterface.wQuery = string.Empty;

            // sIsWageHIde Y refuses the report with a warning and returns the still-empty list
            // before any data is read.
            if (EPayrollSession.sIsWageHIde == "Y")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "You are not authorize to view this report.");

                return oedDataModels;
            }
            else if (EPayrollSession.sIsWageHIde == "Q")
            {
                // Q excludes employees matching the session's WQuery: with WQuery " AND DEPT='X'"
                // the clause becomes AND NOT (EMPLOYEE.EMP_NO <> '' AND DEPT='X'), dropping
                // department X employees whose number is non-empty. WQuery is therefore expected
                // to start with AND.
                var wQuery = " AND NOT (EMPLOYEE.EMP_NO <> '' " + EPayrollSession.WQuery + ") ";
                EpayrollInterface.wQuery = wQuery;
            }

            oedDataModels = oed.GetOEDData();
            foreach (var item in oedDataModels)
            {
                // Empty hours become "0.00", and non-empty join and leave dates are reordered from
                // yyyyMMdd to ddMMyyyy. A date in any other shape makes ParseExact throw
                // FormatException, which the button handler shows as an error.
                item.actual_hr_wrk = string.IsNullOrEmpty(item.actual_hr_wrk) ? "0.00" : item.actual_hr_wrk;
                if (!string.IsNullOrEmpty(item.dateJoined))
                {
                    DateTime dt = DateTime.ParseExact(item.dateJoined, "yyyyMMdd", CultureInfo.InvariantCulture);
                    item.dateJoined = dt.ToString("ddMMyyyy");
                }
                if (!string.IsNullOrEmpty(item.dateLeft))
                {
                    DateTime dt = DateTime.ParseExact(item.dateLeft, "yyyyMMdd", CultureInfo.InvariantCulture);
                    item.dateLeft = dt.ToString("ddMMyyyy");
                }
            }

            return oedDataModels;
        }

        /// <summary>
        /// The MELRARA variant reads the current database, an ANDAZCL database on the same server,
        /// or both ("ALL"), and joins the rows. Wages are masked rather than refused when
        /// sIsWageHIde is set.
        /// </summary>
        private List<OedDataModel> LoadData_MELRARA()
        {
            // dbToken supplies the server, user and password for both database reads; only the
            // database name differs between the two calls.
            DbToken dbToken = (DbToken)Session["DbToken"];
            List<OedDataModel> oedDataModels = new List<OedDataModel>();
            List<OedDataModel> oedDataModels_CL = new List<OedDataModel>();

            // ALL reads both databases, while MELRARA or ANDAZCL reads only its own. Any other
            // value reads neither, leaving an empty list.
            if (ddlCompanySelect.SelectedValue == "ALL" || ddlCompanySelect.SelectedValue == "MELRARA")
            {
                var oed = new EpayrollInterface
                {
                    cUserID = "",
                    TemplateAndPath = MapPath(GetGenerateFileName()),
                    sServer = dbToken.Server,
                    sName = dbToken.Database,
                    sUser = dbToken.User,
                    sPassword = dbToken.Id,
                    sRepoType = "MSSQL",
                    sCountry = EPayrollSession.Country,
                    sPath = "",
                    bEncrypt = false
                };

                EpayrollInterface.Year = ddlPeriod.SelectedValue.Substring(0, 4);
                EpayrollInterface.Month = ddlPeriod.SelectedValue.Substring(4, 2);
                EpayrollInterface.Cycle = strCycle;
                EpayrollInterface.uQuery = EPayrollSession.UQuery;
                // Unlike LoadData, xQuery carries no employee-list filter, so the rows are not
                // limited to one UEN or to employees with payroll transactions.
                EpayrollInterface.xQuery = EPayrollSession.XQuery;
                EpayrollInterface.wQuery = string.Empty;

                oedDataModels = oed.GetOEDData();

                // Both wage fields are replaced by ten asterisks for every row read from this
                // database; the other fields stay as read.
                if (EPayrollSession.sIsWageHIde == "Y")
                {
                    foreach (var item in oedDataModels)
                    {
                        item.grossWage = "**********";
                        item.basicWage = "**********";
                    }
                }
                else if (EPayrollSession.sIsWageHIde == "Q")
                {
                    // Q masks the wages of employees matching WQuery, matched by NEW_IC against
                    // each row's nric. Blank NEW_IC values are left out, and Contains compares
                    // exactly, so a row's nric must equal the trimmed NEW_IC for it to be masked.
                    OpenDB();
                    Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter empAdapter = new Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter();
                    DataTable dtEmpDetail = new DataTable();
                    empAdapter.GetEmployeeDetailByQuery(ref DbConn, ref dtEmpDetail, false, EPayrollSession.WQuery);
                    if (dtEmpDetail.Rows.Count > 0)
                    {
                        List<string> listNewIC = dtEmpDetail.AsEnumerable()
                            .Select(row => row.Field<string>("NEW_IC").Trim())
                            .Where(value => !string.IsNullOrEmpty(value)).ToList();

                        foreach (var item in oedDataModels)
                        {
                            if (listNewIC.Contains(item.nric))
                            {
                                item.grossWage = "**********";
                                item.basicWage = "**********";
                            }
                        }
                    }
                    CloseDB();
                }
            }

            if (ddlCompanySelect.SelectedValue == "ALL" || ddlCompanySelect.SelectedValue == "ANDAZCL")
            {
                // Same server and credentials as the current connection, with the database name
                // fixed to ANDAZCL.
                var oedCL = new EpayrollInterface
                {
                    cUserID = "",
                    TemplateAndPath = MapPath(GetGenerateFileName()),
                    sServer = dbToken.Server,
                    sName = "ANDAZCL",
                    sUser = dbToken.User,
                    sPassword = dbToken.Id,
                    sRepoType = "MSSQL",
                    sCountry = EPayrollSession.Country,
                    sPath = "",
                    bEncrypt = false
                };

                // The ANDAZCL call uses the same user and extra queries as the MELRARA call.
                EpayrollInterface.Year = ddlPeriod.SelectedValue.Substring(0, 4);
                EpayrollInterface.Month = ddlPeriod.SelectedValue.Substring(4, 2);
                EpayrollInterface.Cycle = strCycle;
                EpayrollInterface.uQuery = EPayrollSession.UQuery;
                EpayrollInterface.xQuery = EPayrollSession.XQuery;
                EpayrollInterface.wQuery = string.Empty;

                oedDataModels_CL = oedCL.GetOEDData();
            }

            // The ANDAZCL rows are appended after the MELRARA rows, so the output order is MELRARA
            // first. The date and hour clean-up below runs once over the combined list.
            oedDataModels.AddRange(oedDataModels_CL);

            foreach (var item in oedDataModels)
            {
                item.actual_hr_wrk = string.IsNullOrEmpty(item.actual_hr_wrk) ? "0.00" : item.actual_hr_wrk;
                if (!string.IsNullOrEmpty(item.dateJoined))
                {
                    DateTime dt = DateTime.ParseExact(item.dateJoined, "yyyyMMdd", CultureInfo.InvariantCulture);
                    item.dateJoined = dt.ToString("ddMMyyyy");
                }
                if (!string.IsNullOrEmpty(item.dateLeft))
                {
                    DateTime dt = DateTime.ParseExact(item.dateLeft, "yyyyMMdd", CultureInfo.InvariantCulture);
                    item.dateLeft = dt.ToString("ddMMyyyy");
                }
            }

            return oedDataModels;
        }

        /// <summary>
        /// Exports the MELRARA workbook. The file name uses the dropdown value unchanged, so ALL
        /// gives M_Reg_ALL_ followed by today's ddMMyyyy and .xlsx.
        /// </summary>
        private void ExportReport_MELRARA(ReportFormat reportFormat)
        {
            string sUen = ddlCompanySelect.SelectedValue;
            // The MELRARA report always takes its registration number from company code "SINAZ",
            // whichever company is chosen. Without it the export stops before any data is read.
            string sRegistrationNumber = getCompanyRegistration("SINAZ");
            if (string.IsNullOrEmpty(sRegistrationNumber))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Company Registration Number is not found. Please setup in Company Profile.");
                return;
            }

            // Relative template path; CreateOedReport maps it with MapPath before opening.
            string template = "../upload/reportflex/AutomatedDataTransfer.xls";
            string sFileName = "M_Reg_" + sUen + "_" + DateTime.Now.ToString("ddMMyyyy") + ".xlsx";
            List<OedDataModel> oedData = LoadData_MELRARA();
            // A null workbook means CreateOedReport has already shown a message, so nothing is
            // streamed and the page returns normally.
            ExcelFile xls = CreateOedReport(oedData, sRegistrationNumber, template);
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Rows are autofitted across the workbook, then the xlsx bytes are written to
                    // memory and the stream rewound before sending.
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(ms, TFileFormats.Xlsx);
                    ms.Position = 0;

                    Response.Clear();
                    // Every download in this page sets the cookie fileDownloadToken to the value
                    // posted in TokenValue.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + sFileName);
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());

                    Response.Flush();
                    // Response.End ends the request by raising ThreadAbortException, so nothing
                    // after it runs.
                    Response.End();
                }
            }
        }

        /// <summary>
        /// These three values are the ones LoadData_MELRARA compares against; they contain no '_'
        /// and are never split the way the general company list is.
        /// </summary>
        protected void CompanyDataBind_MELRARA()
        {
            ddlCompanySelect.Items.Add(new ListItem("ALL", "ALL"));
            ddlCompanySelect.Items.Add(new ListItem("MELRARA", "MELRARA"));
            ddlCompanySelect.Items.Add(new ListItem("ANDAZCL", "ANDAZCL"));
        }

        /// <summary>
        /// Workbook export for other companies: the UEN before the first '_' is used both as the
        /// report's CompanyUEN and in the file name, so UEN ABC gives M_Reg__ABC_ plus today's
        /// ddMMyyyy and .xlsx, with a double underscore after Reg.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            string sUen = ddlCompanySelect.SelectedValue;
            sUen = sUen.Substring(0, sUen.IndexOf('_'));
            string sRegistrationNumber = sUen;

            string template = "../upload/reportflex/AutomatedDataTransfer.xls";
            string sFileName = "M_Reg__" + sUen + "_" + DateTime.Now.ToString("ddMMyyyy") + ".xlsx";
            List<OedDataModel> oedData = LoadData();
            ExcelFile xls = CreateOedReport(oedData, sRegistrationNumber, template);
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(ms, TFileFormats.Xlsx);
                    ms.Position = 0;

                    Response.Clear();
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + sFileName);
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());

                    Response.Flush();
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Writes the OED file through EpayrollInterface.BindADTReport, then downloads it or passes
        /// it to Process_SFTP. The output path is
        /// C:\AdtEncrypt\OUT\&lt;UEN&gt;\M_Reg__&lt;UEN&gt;_&lt;ddMMyyyy&gt;.csv, and the whole
        /// &lt;UEN&gt; folder is deleted afterwards, on success and on failure.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, bool bExportFile)
        {
            string fileAllPath = "";
            try
            {
                string strEmpLst = string.Empty;
                Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter Adpt = new Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter();
                OpenDB();
                string sUen = ddlCompanySelect.SelectedValue;
                sUen = sUen.Substring(0, sUen.IndexOf('_'));
                DataTable dtEmpCPF = Adpt.GetPhtrxEmpListByUEN(ref DbConn, sUen, ddlPeriod.SelectedValue);
                if (dtEmpCPF.Rows.Count > 0)
                    strEmpLst = string.Join("','", dtEmpCPF.AsEnumerable().Select(row => EscapeSql(row["EMPCODE"].ToString())));
                CloseDB();

                // Unlike LoadData, the instance is filled property by property and also receives
                // the output path, the encryption flag and CompanyName.
                var oed = new EpayrollInterface();
                DbToken dbToken = (DbToken)Session["DbToken"];
                string comRegNo = sUen;
                string fileName = "M_Reg__" + comRegNo + "_" + DateTime.Now.ToString("ddMMyyyy") + ".csv";
                string sPath = "C:\\AdtEncrypt\\OUT\\" + comRegNo + "\\" + fileName;
                fileAllPath = sPath;
                oed.cUserID = "";
                oed.TemplateAndPath = MapPath(GetGenerateFileName());
                oed.sServer = dbToken.Server;
                oed.sName = dbToken.Database;
                oed.sUser = dbToken.User;
                oed.sPassword = dbToken.Id;
                oed.sRepoType = "MSSQL";
                oed.sCountry = EPayrollSession.Country;
                oed.sPath = sPath;
                // Encrypted whenever the file is not downloaded, and for downloads only when
                // cbxEncryption is ticked: FTP gives true, CSV with the box ticked gives true, CSV
                // without it gives false.
                oed.bEncrypt = !bExportFile || cbxEncryption.Checked;
                oed.sDBEncrypt = EPayrollSession.IsEncrypt;
                oed.sDBEncryptPhraseLevel = System.Configuration.ConfigurationManager.AppSettings["EncryptPhraseLevel"] != null ? System.Configuration.ConfigurationManager.AppSettings["EncryptPhraseLevel"].ToString().Trim() : "";
                oed.CompanyName = comRegNo;

                EpayrollInterface.uQuery = EPayrollSession.UQuery;
                // Same employee filter as LoadData, restricting BindADTReport to employees with
                // payroll transactions for this UEN and period.
                EpayrollInterface.xQuery = EPayrollSession.XQuery + " AND (EMPLOYEE.EMP_NO IN ('" + strEmpLst + "')) ";
                EpayrollInterface.Year = ddlPeriod.SelectedValue.Substring(0, 4);
                EpayrollInterface.Month = ddlPeriod.SelectedValue.Substring(4, 2);
                EpayrollInterface.Cycle = strCycle;
                EpayrollInterface.wQuery = string.Empty;

                // Y refuses before any file is written; the return skips the folder clean-up,
                // which has nothing to remove yet.
                if (EPayrollSession.sIsWageHIde == "Y")
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "You are not authorize to view this report.");
                    return;
                }
                else if (EPayrollSession.sIsWageHIde == "Q")
                {
                    var wQuery = " AND NOT (EMPLOYEE.EMP_NO <> '' " + EPayrollSession.WQuery + ") ";
                    EpayrollInterface.wQuery = wQuery;
                }

                // BindADTReport reads the static settings above and writes the file for sPath.
                oed.BindADTReport();

                // Same condition as bEncrypt: the file to read or upload is the encrypted one, so
                // .enc is appended to both the name and the path.
                if (cbxEncryption.Checked || !bExportFile)
                {
                    fileName = fileName + ".enc";
                    sPath = sPath + ".enc";
                }

                if (bExportFile)
                {
                    // An unencrypted download is read from the IN folder instead of OUT, e.g.
                    // C:\AdtEncrypt\IN\ABC\ for UEN ABC; fileAllPath follows so that this folder
                    // is the one deleted.
                    if (!cbxEncryption.Checked)
                    {
                        sPath = sPath.Replace("\\OUT\\", "\\IN\\");
                        fileAllPath = sPath;
                    }

                    // File.ReadAllBytes throws FileNotFoundException if the file is not at that
                    // path; the catch below then removes the folder and logs.
                    byte[] bytes = System.IO.File.ReadAllBytes(sPath);

                    using (MemoryStream ms = new MemoryStream(bytes))
                    {
                        Response.Clear();
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                        Response.ContentType = "application/octet-stream";
                        Response.BinaryWrite(ms.ToArray());

                        Response.Flush();
                        Response.End();
                    }
                }
                else
                    Process_SFTP(sPath);

                // Deletes the whole UEN folder recursively, not just this file. On the download
                // path Response.End raises ThreadAbortException, which reaches the catch below, so
                // it is that block's copy of this clean-up that runs there.
                if (Directory.Exists(Path.GetDirectoryName(fileAllPath)))
                    Directory.Delete(Path.GetDirectoryName(fileAllPath), true);
            }
            catch (Exception ex)
            {
                // Same folder clean-up on failure; the exception is logged and rethrown for the
                // button handler to show.
                if (Directory.Exists(Path.GetDirectoryName(fileAllPath)))
                    Directory.Delete(Path.GetDirectoryName(fileAllPath), true);

                Log("Failed to export OED", ex);

                throw ex;
            }
        }

        /// <summary>
        /// Sends the encrypted file to the destination set up in SFTP_CREDENTIAL_SETTING for this
        /// country, profile and company under bank code DATAITEM. Each row names one setting in
        /// DESC (IP/Address, User ID, Password, Location) with its value in PARM. With more than
        /// one row the file is uploaded by SFTP on port 22 and address, user and password are
        /// required; with a single row only Location is used and the file is moved there on the
        /// server's file system.
        /// </summary>
        protected void Process_SFTP(string sPath)
        {
            GlobalParams myGlobal = new GlobalParams();
            DataTable dtFTP = new DataTable();

            myGlobal = new GlobalParams();
            string debugDetails = string.Empty;

            string strQry = "Select * from SFTP_CREDENTIAL_SETTING where \r\n " +
                " COUNTRY='" + EscapeSql(EPayrollSession.Country) + "' and  PROFILECODE='" + EscapeSql(EPayrollSession.sCompanyProfileCode) + "'\r\n " +
                " and BANKCODE='DATAITEM' and COMPANY='" + EscapeSql(EPayrollSession.Customize_Company) + "'";
            DbConn = new DbConnect();
            DbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbUtil.DbToken);
            DbConn.OpenTable(strQry, dtFTP);
            if (DbConn.ErrMsg != "")
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                // debugDetails collects a trace that is appended to the DebugFilePath file at the
                // end of the normal path.
                debugDetails = debugDetails + "\r\n" + DateTime.Now.ToString() + " DataItems.aspx.cs: " + DbConn.ErrMsg;
            }
            else
            {
                if (dtFTP.Rows.Count == 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "SFTP Credential not found in the table.");
                    debugDetails = debugDetails + "\r\n" + DateTime.Now.ToString() + " DataItems.aspx.cs: SFTP Credential not found in the table.";
                }
                else
                {
                    foreach (DataRow dr in dtFTP.Rows)
                    {
                        if (dr["DESC"].ToString().Trim() == "IP/Address")
                            myGlobal.FTP_Address = dr["PARM"].ToString().Trim();
                        if (dr["DESC"].ToString().Trim() == "User ID")
                            myGlobal.FTP_UserName = dr["PARM"].ToString().Trim();
                        if (dr["DESC"].ToString().Trim() == "Password")
                        {
                            if (!string.IsNullOrEmpty(dr["PARM"].ToString().Trim()))
                            {
                                try
                                {
                                    // The stored password is decrypted with AesDecrypt; a decrypt
                                    // failure shows the error, overwrites the debug file with the
                                    // trace so far and stops without uploading.
                                    myGlobal.FTP_Password = EncryptUtil.AesDecrypt(dr["PARM"].ToString().Trim());
                                }
                                catch(Exception ex)
                                {
                                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                                    debugDetails = debugDetails + "\r\n" + DateTime.Now.ToString() + " DataItems.aspx.cs: " + ex.Message;
                                    if (System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"] != null)
                                    {
                                        string debugFilePath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString().Trim();
                                        System.IO.File.WriteAllText(debugFilePath, debugDetails);
                                    }
                                    return;
                                }
                            }
                            else
                                myGlobal.FTP_Password = string.Empty;
                            
                        }
                        if (dr["DESC"].ToString().Trim() == "Location")
                            myGlobal.FTP_Location = dr["PARM"].ToString().Trim();
                    }
                    // These three checks apply only to the SFTP case of more than one row, while
                    // Location is required in both cases. The early returns here do not write the
                    // trace file.
                    if (dtFTP.Rows.Count > 1 && string.IsNullOrEmpty(myGlobal.FTP_Address))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "SFTP Address not set.");
                        debugDetails = debugDetails + "\r\n" + DateTime.Now.ToString() + " DataItems.aspx.cs: SFTP Address not set.";
                        return;
                    }
                    if (dtFTP.Rows.Count > 1 && string.IsNullOrEmpty(myGlobal.FTP_UserName))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "SFTP UserID not set.");
                        debugDetails = debugDetails + "\r\n" + DateTime.Now.ToString() + " DataItems.aspx.cs: SFTP UserID not set.";
                        return;
                    }
                    if (dtFTP.Rows.Count > 1 && string.IsNullOrEmpty(myGlobal.FTP_Password))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "SFTP Password not set.");
                        debugDetails = debugDetails + "\r\n" + DateTime.Now.ToString() + " DataItems.aspx.cs: SFTP Password not set.";
                        return;
                    }
                    if (string.IsNullOrEmpty(myGlobal.FTP_Location))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "SFTP folder location not set.");
                        debugDetails = debugDetails + "\r\n" + DateTime.Now.ToString() + " DataItems.aspx.cs: SFTP folder location not set.";
                        return;
                    }

                    debugDetails = debugDetails + "\r\n" + DateTime.Now.ToString() + " NetworkShareAccesser.cs: Attempting to authenticate (1)..";

                    if (dtFTP.Rows.Count > 1)
                    {
                        // UploadSFTPFile reports failure through its return value and
                        // DbConn.ErrMsg, which is then shown to the user.
                        bool status = sftp.UploadSFTPFile(myGlobal.FTP_Address, myGlobal.FTP_UserName, myGlobal.FTP_Password, sPath, myGlobal.FTP_Location, 22, ref DbConn, ref debugDetails);
                        if (!status)
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                            debugDetails = debugDetails + "\r\n" + DateTime.Now.ToString() + " DataItems.aspx.cs: " + DbConn.ErrMsg;

                        }
                        else
                        {
                            MsgBoxPayroll(Page, MessageIcon.Success, "File successfully upload.");
                            debugDetails = debugDetails + "\r\n" + DateTime.Now.ToString() + " DataItems.aspx.cs: File successfully upload.";
                        }
                    }
                    else
                    {
                        // File.Move treats FTP_Location as the full destination path and throws if
                        // a file already exists there.
                        System.IO.File.Move(sPath, myGlobal.FTP_Location);
                        MsgBoxPayroll(Page, MessageIcon.Success, "File successfully saved to server.");
                        debugDetails = debugDetails + "\r\n" + DateTime.Now.ToString() + " DataItems.aspx.cs: File successfully saved to server.";
                    }
                    DbConn.CloseConnection();

                    // Appends the trace to the configured debug file only when the setting is
                    // present and non-empty.
                    if (System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"] != null)
                    {
                        string debugFilePath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString().Trim();
                        if (!string.IsNullOrEmpty(debugFilePath))
                        {
                            using (StreamWriter writer = new StreamWriter(debugFilePath, true))
                            {
                                writer.WriteLine(Environment.NewLine + debugDetails);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// The code-mapping export is always produced as an xlsx workbook.
        /// </summary>
        protected void btnCodeExport_Click(object sender, System.EventArgs e)
        {
            ExportReportCode(ReportFormat.Excel);
        }

        /// <summary>
        /// Loads every mapped category, fills the code-mapping template and streams it as PDF or
        /// xlsx; if CreateReport returns null it has already shown a message and nothing is sent.
        /// </summary>
        public void ExportReportCode(ReportFormat reportFormat)
        {
            DataSet objDS = new DataSet();
            ExcelFile xls = null;

            objDS = LoadCodeData();

            xls = CreateReport(objDS);

            if (xls != null)
            {

                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                // ExportSheet writes only the active sheet, so the PDF holds sheet
                                // 1 alone.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;

                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=DataItemCodeMappingReport.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());


                                Response.Flush();
                                Response.End();
                            }
                            break;

                        default:
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms, TFileFormats.Xlsx);
                            ms.Position = 0;

                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=DataItemCodeMappingReport.xlsx");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());


                            Response.Flush();
                            Response.End();
                            break;
                    }

                }
            }
        }

        /// <summary>
        /// Builds one table per category for the code-mapping workbook: each category's codes with
        /// their stored mapping, plus an APYMSGDESC column holding the answer text for that
        /// mapping. TYPE is read from the code service under code TEN while CodeComplete1 keeps
        /// TYPE, which also names its table.
        /// </summary>
        private DataSet LoadCodeData()
        {
            AccessToken accesstoken = GetAccessToken();
            // laboursurveyBAL must be set before FilterCategory runs, because that method reads
            // the field.
            laboursurveyBAL = new Lorrerex.eSolution.ePayroll.LabourSurveyService.LabourSurveyBALClient();
            DataSet objDataSetData = new DataSet();

            // This local ddlCategory is the category DataSet and hides the dropdown of the same
            // name inside this method.
            DataSet ddlCategory = FilterCategory();

            foreach (DataRow row in ddlCategory.Tables[0].Rows)
            {
                codeBAL = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
                Lorrerex.eSolution.ePayroll.BO.Category dcBO = new Lorrerex.eSolution.ePayroll.BO.Category() { Code = row["Code"].ToString().Trim() == "TYPE" ? "TEN" : row["Code"].ToString().Trim(), CodeComplete1 = row["Code"].ToString().Trim() };

                var dataSet = codeBAL.LoadIDandCodeandDescriptionandApyMsgbyCategoryCode(dcBO, accesstoken);

                laboursurveyBAL = new Lorrerex.eSolution.ePayroll.LabourSurveyService.LabourSurveyBALClient();
                AccessToken accesstoken2 = GetAccessToken();

                DataTable maingrid2 = laboursurveyBAL.LoadMappingbyCategory(dcBO, accesstoken2).Tables[0];


                // Each stored mapping is translated to its answer text by matching valuevalue in
                // the category's answer list, using APYMSG for TYPE and APY_MSG otherwise.
                // CopyToDataTable throws InvalidOperationException when nothing matches, so a
                // single stored value missing from the list stops the whole export with that
                // error.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    dataSet.Tables[0].Columns.Add("APYMSGDESC");
                    foreach (DataRow drMain in dataSet.Tables[0].Rows)
                    {
                        if (row["code"].ToString().Trim() == "TYPE")
                        {
                            var result = maingrid2.AsEnumerable().Where(x => x.Field<string>("valuevalue").ToString().Trim() == drMain["APYMSG"].ToString().Trim()).CopyToDataTable();
                            drMain["APYMSGDESC"] = result.Rows[0]["textvalue"].ToString().Trim();
                        }
                        else
                        {
                            var result = maingrid2.AsEnumerable().Where(x => x.Field<string>("valuevalue").ToString().Trim() == drMain["APY_MSG"].ToString().Trim()).CopyToDataTable();
                            drMain["APYMSGDESC"] = result.Rows[0]["textvalue"].ToString().Trim();
                        }


                        // EDU_A takes its text from TXT_APYMSG, overwriting the description looked
                        // up above.
                        if (row["code"].ToString().Trim() == "EDU_A")
                        {
                            drMain["APYMSGDESC"] = drMain["TXT_APYMSG"].ToString().Trim();
                        }
                    }
                }

                // Names the table "dt2" plus the category code without '#', e.g. dt2TYPE or
                // dt2CAT; CreateReport registers each table with FlexCel under this name.
                dataSet.Tables[0].TableName = "dt2" + dcBO.CodeComplete1.Replace("#", "").ToString().Trim();
                // A DataTable can belong to only one DataSet, so a copy is added rather than the
                // service's own table.
                objDataSetData.Tables.Add(dataSet.Tables[0].Copy());
            }



            return objDataSetData;

        }
        /// <summary>
        /// Fills the OED template with the rows as table Employee plus the values Date (today as
        /// ddMMyyyy) and CompanyUEN, and returns the workbook. Null input, an empty template name
        /// or any failure shows a message and returns null, so callers send nothing. An
        /// out-of-memory error is recognised by its message text, triggers a garbage collection and
        /// asks for a shorter range.
        /// </summary>
        private ExcelFile CreateOedReport(List<OedDataModel> oedData, string comRegNo, string tempalateName)
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);

                if (!String.IsNullOrEmpty(tempalateName))
                {
                    xls.Open(MapPath(tempalateName));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (oedData != null)
                        {
                            fr.SetValue("Date", DateTime.Now.ToString("ddMMyyyy"));
                            fr.SetValue("CompanyUEN", comRegNo);
                            fr.AddTable("Employee", oedData);

                            fr.Run(xls);
                            return xls;

                        }
                        MsgBoxPayroll(this, MessageIcon.Warning, "No data.");
                        return null;
                    }
                }
                else
                {
                    MsgBoxPayroll(this, MessageIcon.Error, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(this, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBoxPayroll(this, MessageIcon.Error, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Fills the code-mapping template with each category table under its own name plus header
        /// values: the company name from the company service for the session's company code,
        /// today's day, month, year and time, the user id in upper case, the fixed label "Format 2"
        /// and the text of the category shown in ddlCategory. Errors become a message and a null
        /// result, as in CreateOedReport.
        /// </summary>
        private ExcelFile CreateReport(DataSet dataSet)
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                string template = "../upload/reportflex/CodeMappingLabourMarketSurvey.template_Format2.xls";

                if (!String.IsNullOrEmpty(template))
                {
                    xls.Open(MapPath(template));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient companyBAL =
                                new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
                            Lorrerex.eSolution.ePayroll.BO.Company companyBO =
                                new Lorrerex.eSolution.ePayroll.BO.Company() { Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd() };


                            AccessToken token = GetAccessToken();

                            int cntTable = dataSet.Tables.Count;
                            int copyIndex = 1;
                            // ActiveSheet is stepped to 1, 2, 3 and so on once per table, so when
                            // Run fills the report it is set to the sheet whose number equals the
                            // table count.
                            foreach (DataTable dataTable in dataSet.Tables)
                            {
                                fr.AddTable(dataTable.TableName, dataTable.DefaultView);
                                xls.ActiveSheet = copyIndex;
                                copyIndex++;
                            }

                            fr.SetValue("CompanyName", companyBAL.LoadNamebyCode(companyBO, token));
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString());
                            fr.SetValue("ReportFormat", "Format 2");
                            fr.SetValue("Type", ddlCategory.SelectedItem.Text);
                            fr.Run(xls);
                            return xls;
                        }
                        MsgBoxPayroll(this, MessageIcon.Warning, "No data.");
                        return null;
                    }

                }
                else
                {
                    MsgBoxPayroll(this, MessageIcon.Error, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(this, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBoxPayroll(this, MessageIcon.Error, ex.Message);
                    return null;
                }
            }
        }



        /// <summary>
        /// Returns the survey's mapping categories for set "2" without OCU, GR# and EDU, plus a CAT
        /// row added at the end. Matching rows are collected first and removed afterwards because
        /// removing rows while enumerating Rows throws InvalidOperationException.
        /// </summary>
        private DataSet FilterCategory()
        {
            DataSet dsCategory = laboursurveyBAL.LoadMappingCategory("2", accesstoken);
            List<DataRow> rowsToDelete = new List<DataRow>();

            foreach (DataRow row in dsCategory.Tables[0].Rows)
            {

                if (row["Code"].ToString().Trim() == "OCU" || row["Code"].ToString().Trim() == "GR#" || row["Code"].ToString().Trim() == "EDU")
                {
                    rowsToDelete.Add(row);
                }
            }

            foreach (DataRow row in rowsToDelete)
            {
                dsCategory.Tables[0].Rows.Remove(row);
            }

            dsCategory.Tables[0].AcceptChanges();

            DataRow toAdd = dsCategory.Tables[0].NewRow();
            toAdd["Desc"] = "CATEGORY";
            toAdd["Code"] = "CAT";
            dsCategory.Tables[0].Rows.Add(toAdd);

            return dsCategory;
        }

        /// <summary>
        /// Returns the trimmed RegistrationNumber of the first COMPANIES row for the code, or an
        /// empty string when there is no row or the query fails; a failure also copies
        /// DbConn.ErrMsg into ErrMsg. ExportReport_MELRARA stops on an empty result.
        /// </summary>
        private string getCompanyRegistration(string CompanyCode)
        {

            string companyRegistrationNumber = string.Empty;
            DataTable dtCompanyRegistrationNumber = new DataTable();
            OpenDB();
            string companyRegistrationNumberqry = "SELECT RegistrationNumber FROM COMPANIES WHERE COMPANYCODE='" + EscapeSql(CompanyCode) + "'";

            if (!DbConn.OpenTable(companyRegistrationNumberqry, dtCompanyRegistrationNumber))
            {
                ErrMsg = DbConn.ErrMsg;
                return string.Empty;
            }
            else if (dtCompanyRegistrationNumber.Rows.Count == 0)
            {
                return string.Empty;
            }
            else
            {
                companyRegistrationNumber = Convert.ToString(dtCompanyRegistrationNumber.Rows[0].ItemArray[0]).Trim();
                return companyRegistrationNumber;
            }

        }

        /// <summary>
        /// Doubles each single quote for use inside a quoted SQL literal, so a'b becomes a''b; null
        /// becomes an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Template path given to EpayrollInterface as TemplateAndPath; the FlexCel report
        /// templates are read from ../upload/reportflex instead.
        /// </summary>
        private string GetGenerateFileName()
        {
            return "../Report/Template/AutomatedDataTransfer.xls";
        }

        /// <summary>
        /// Formats the selected period as month name and year: the first four characters are the
        /// year and the last two the month number, so a value ending in 11 gives NOVEMBER followed
        /// by the year. A month outside 1 to 12 gives an empty name and a leading space, and a
        /// non-numeric ending makes int.Parse throw FormatException.
        /// </summary>
        private string GetMonthAndYear()
        {
            string FirstName = ddlPeriod.SelectedItem.Value.ToString().Substring(0, 4);
            string LastName = ddlPeriod.SelectedItem.Value.ToString().Substring(ddlPeriod.SelectedItem.Value.ToString().Length - 2);
            int age = int.Parse(LastName);

            switch (age)
            {
                case 1:
                    LastName = "JANUARY";
                    break;
                case 2:
                    LastName = "FEBRUARY ";
                    break;
                case 3:
                    LastName = "MARCH";
                    break;
                case 4:
                    LastName = "APRIL";
                    break;
                case 5:
                    LastName = "MAY";
                    break;
                case 6:
                    LastName = "JUNE";
                    break;
                case 7:
                    LastName = "JULY";
                    break;
                case 8:
                    LastName = "AUGUST";
                    break;
                case 9:
                    LastName = "SEPTEMBER";
                    break;
                case 10:
                    LastName = "OCTOBER";
                    break;
                case 11:
                    LastName = "NOVEMBER";
                    break;
                case 12:
                    LastName = "DECEMBER";
                    break;
                default:
                    LastName = "";
                    break;
            }

            return LastName + " " + FirstName;

        }


        /// <summary>
        /// Fixed list of the eleven categories in ddlCategory, Desc shown and Code stored; its
        /// first row, EDU, is the category selected on first load. HR, PMT and OCU_MD are handled
        /// by their own bind methods, the rest by CodeTableDataBind.
        /// </summary>
        private DataSet LoadDDLType()
        {
            DataSet ds = new DataSet();
            try
            {



                ds.Tables.Add();
                ds.Tables[0].Columns.Add("Desc");
                ds.Tables[0].Columns.Add("Code");
                DataRow dr;
                dr = ds.Tables[0].NewRow();
                dr[0] = "HIGHEST EDUCATION ATTAINED";
                dr[1] = "EDU";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "HR JOB FUNCTIONS AND LEVELS";
                dr[1] = "HR";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "OCCUPATION GROUP";
                dr[1] = "OCU";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "PAY TYPE";
                dr[1] = "PAT";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "PREMISE TYPE";
                dr[1] = "PMT";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "PWM JOB LEVEL";
                dr[1] = "OCU_PWM";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "RESIGNATION REASON";
                dr[1] = "TER";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "TENURE OF SERVICE";
                dr[1] = "TEN";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "TYPE OF EMPLOYEE";
                dr[1] = "TYPE";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "TYPE OF LEAVE TAKEN";
                dr[1] = "LEA";
                ds.Tables[0].Rows.Add(dr);

                dr = ds.Tables[0].NewRow();
                dr[0] = "OCCUPATION - MAIN DUTY";
                dr[1] = "OCU_MD";
                ds.Tables[0].Rows.Add(dr);
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Picks the fixed answer list for a category code. OCU and OCU_MD share the occupation
        /// list, PMT uses the premise list, and HR or any unknown code throws "Invalid Category
        /// Code"; the catch rethrows it unchanged.
        /// </summary>
        private DataSet LoadMappingbyCategory(string code)
        {
            DataSet maingrid = new DataSet();

            try
            {

                if (code == "OCU_PWM")
                    maingrid = LoadOccupation_PWM();
                else if (code == "TER")
                    maingrid = LoadTermination();
                else if (code == "TEN")
                    maingrid = LoadTenureofService();
                else if (code == "OCU" || code == "OCU_MD")
                    maingrid = LoadOccupation();
                else if (code == "EDU")
                    maingrid = LoadEducation();
                else if (code == "TYPE")
                    maingrid = LoadType();
                else if (code == "LEA")
                    maingrid = LoadLeave();
                else if (code == "PAT")
                    maingrid = LoadPayType();
                else if (code == "PMT")
                    maingrid = LoadCSTType();
                else
                {
                    throw new Exception("Invalid Category Code");
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
            return maingrid;
        }

        /// <summary>
        /// Every answer list starts with a blank row so a code can be left unmapped. Here each
        /// label is also the stored value, so the full text, bracketed sector prefix included, is
        /// what gets saved.
        /// </summary>
        private DataSet LoadOccupation_PWM()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add();
            ds.Tables[0].Columns.Add("textvalue");
            ds.Tables[0].Columns.Add("valuevalue");
            DataRow dr = ds.Tables[0].NewRow();
            dr[0] = "";
            dr[1] = "";
            ds.Tables[0].Rows.Add(dr);

            List<string> lst = new List<string>{
                "[Cleaning] General Cleaner (Conservancy)",
                "[Cleaning] Restroom Cleaner (Conservancy)",
                "[Cleaning] Refuse Collector (Conservancy)",
                "[Cleaning] Mechanical Drivers (Conservancy)",
                "[Cleaning] Multi-skilled Cleaner cum Machine Operator (Conservancy)",
                "[Cleaning] Cleaning Supervisory (Conservancy)",
                "[Cleaning] Truck Driver (Conservancy)",
                "[Cleaning] General Cleaner (F&B Establishment)",
                "[Cleaning] Table-Top Cleaner (F&B Establishment)",
                "[Cleaning] Dishwasher (F&B Establishment)",
                "[Cleaning] Refuse Collector (F&B Establishment)",
                "[Cleaning] Restroom Cleaner (F&B Establishment)",
                "[Cleaning] Multi-skilled Cleaner cum Machine Operator (F&B Establishment)",
                "[Cleaning] Cleaning Supervisor (F&B Establishment)",
                "[Cleaning] General Cleaner (Office & Commercial)",
                "[Cleaning] Indoor Cleaner (Office & Commercial)",
                "[Cleaning] Healthcare Cleaner (Office & Commercial)",
                "[Cleaning] Outdoor Cleaner (Office & Commercial)",
                "[Cleaning] Restroom Cleaner (Office & Commercial)",
                "[Cleaning] Multi-skilled Cleaner cum Machine Operator (Office & Commercial)",
                "[Cleaning] Cleaning Supervisor (Office & Commercial)",
                "[Landscape] Landscape Worker",
                "[Landscape] Landscape Technician",
                "[Landscape] Assistant Landscape Supervisor",
                "[Landscape] Landscape Supervisor",
                "[Lift & Escalator] Assistant Specialist (Lift & Escalator)",
                "[Lift & Escalator] Specialist (Lift & Escalator)",
                "[Lift & Escalator] Senior Specialist (Lift & Escalator)",
                "[Lift & Escalator] Supervisor (Lift & Escalator)",
                "[Lift & Escalator] Principal Specialist (Lift & Escalator)",
                "[Lift & Escalator] Senior Supervisor (Lift & Escalator)",
                "[Lift & Escalator] (Specialist) Master Specialist (Lift & Escalator)",
                "[Security] Security Officer",
                "[Security] Senior Security Officer",
                "[Security] Senior Security Supervisor",
                "[Security] Security Supervisor",
                "[Security] Security Officer (in-house)",
                "[Security] Senior Security Officer (in-house)",
                "[Security] Security Supervisor (in-house)",
                "[Security] Senior Security Supervisor (in-house)",
                "[Waste Management] Crew (Waste Collection)",
                "[Waste Management] Senior Crew (Waste Collection)",
                "[Waste Management] Team Lead (Waste Collection)",
                "[Waste Management] Supervisor (Waste Collection)",
                "[Waste Management] Driver (Waste Collection)",
                "[Waste Management] Hooklift Driver (Waste Collection)",
                "[Waste Management] Senior Driver (Waste Collection)",
                "[Waste Management] Sorter (Materials Recovery)",
                "[Waste Management] Senior Sorter (Materials Recovery)",
                "[Waste Management] Machine Operator (Materials Recovery)",
                "[Waste Management] Team Lead (Materials Recovery)",
                "[Waste Management] Plant Supervisor (Materials Recovery)",
                "[Retail] Cashier",
                "[Retail] Retail Assistant",
                "[Retail] Senior Cashier",
                "[Retail] Senior Retail Assistant",
                "[Retail] Assistant Retail Supervisor",
                "[Retail] Retail Supervisor",
                "[Retail] Retail Manager",
                "[OPW] Administrative Assistant",
                "[OPW] Administrative Executive",
                "[OPW] Administrative Supervisor",
                "[OPW] General Driver",
                "[OPW] Specialised Driver",
                "[FS PWM] Food/Drink Stall Assistant - Category A",
                "[FS PWM] Food Service Counter Attendant - Category A",
                "[FS PWM] Kitchen Assistant - Category A",
                "[FS PWM] Cook - Category A",
                "[FS PWM] Senior Cook - Category A",
                "[FS PWM] Kitchen Assistant - Category B",
                "[FS PWM] Cook - Category B",
                "[FS PWM] Senior Cook - Category B",
                "[FS PWM] Waiter - Category B",
                "[FS PWM] Waiter Supervisor - Category B",
                "[FS PWM] Manager - Category B"
            };

            foreach (string str in lst)
            {
                dr = ds.Tables[0].NewRow();
                dr[0] = str;
                dr[1] = str;
                ds.Tables[0].Rows.Add(dr);
            }

            return ds;
        }

        /// <summary>
        /// Labels carry a number prefix but stored values do not: choosing "1. Resignation" stores
        /// Resignation, and LoadCodeData maps it back to the numbered label.
        /// </summary>
        private DataSet LoadTermination()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add();
            ds.Tables[0].Columns.Add("textvalue");
            ds.Tables[0].Columns.Add("valuevalue");
            DataRow dr = ds.Tables[0].NewRow();
            dr[0] = "";
            dr[1] = "";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "1. Resignation";
            dr[1] = "Resignation";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "2. Expiry of Contract (written/verbal)";
            dr[1] = "Expiry of Contract (written/verbal)";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "3. Retirement";
            dr[1] = "Retirement";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "4. Retrenchment";
            dr[1] = "Retrenchment";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "5. Dismissal (including termination due to poor performance";
            dr[1] = "Dismissal (including termination due to poor performance";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "6. Transfer to subsidiaries / associate organisations";
            dr[1] = "Transfer to subsidiaries / associate organisations";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "7. Others (including those who left because of medical reason, death)";
            dr[1] = "Others (including those who left because of medical reason, death)";
            ds.Tables[0].Rows.Add(dr);

            return ds;
        }

        /// <summary>
        /// Stored values are COL_VAL1 and COL_VAL2, not the labels.
        /// </summary>
        private DataSet LoadTenureofService()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add();
            ds.Tables[0].Columns.Add("textvalue");
            ds.Tables[0].Columns.Add("valuevalue");
            DataRow dr = ds.Tables[0].NewRow();
            dr[0] = "";
            dr[1] = "";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "1. Full-time";
            dr[1] = "COL_VAL1";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "2. Part-time";
            dr[1] = "COL_VAL2";
            ds.Tables[0].Rows.Add(dr);

            return ds;
        }

        /// <summary>
        /// Stores the group number only, 1 to 10; OCU_MD uses the same list.
        /// </summary>
        private DataSet LoadOccupation()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add();
            ds.Tables[0].Columns.Add("textvalue");
            ds.Tables[0].Columns.Add("valuevalue");
            DataRow dr = ds.Tables[0].NewRow();
            dr[0] = "";
            dr[1] = "";
            ds.Tables[0].Rows.Add(dr);

            dr = ds.Tables[0].NewRow();
            dr[0] = "1. Legislators, Senior Officials and Managers";
            dr[1] = "1";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "2. Professionals";
            dr[1] = "2";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "3. Associate Professionals and Technicians";
            dr[1] = "3";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "4. Clerical Support Workers";
            dr[1] = "4";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "5. Service and Sales Workers";
            dr[1] = "5";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "6. Agricultural and Fishery Workers";
            dr[1] = "6";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "7. Craftsmen and Related Trades Workers";
            dr[1] = "7";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "8. Plant and Machine Operators and Assemblers";
            dr[1] = "8";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "9. Cleaners, Labourers and Related Workers";
            dr[1] = "9";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "10. Armed Forces and Foreign Diplomatic Personnel";
            dr[1] = "10";
            ds.Tables[0].Rows.Add(dr);


            return ds;
        }

        /// <summary>
        /// Label and stored value are identical, number prefix included.
        /// </summary>
        private DataSet LoadEducation()
        {

            DataSet ds = new DataSet();
            ds.Tables.Add();
            ds.Tables[0].Columns.Add("textvalue");
            ds.Tables[0].Columns.Add("valuevalue");
            DataRow dr = ds.Tables[0].NewRow();
            dr[0] = "";
            dr[1] = "";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "0. No Formal Qualification/Pre-Primary/Lower Primary";
            dr[1] = "0. No Formal Qualification/Pre-Primary/Lower Primary";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "1. Primary";
            dr[1] = "1. Primary";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "2. Lower Secondary";
            dr[1] = "2. Lower Secondary";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "3. Secondary";
            dr[1] = "3. Secondary";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "4. Post Secondary (Non-Tertiary); General & Vocational";
            dr[1] = "4. Post Secondary (Non-Tertiary); General & Vocational";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "5. Polytechnic Diploma";
            dr[1] = "5. Polytechnic Diploma";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "6. Professional Qualification and Other Diploma";
            dr[1] = "6. Professional Qualification and Other Diploma";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "7. Bachelor's or Equivalent";
            dr[1] = "7. Bachelor's or Equivalent";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "8. Postgraduate Diploma/Certificate (Excluding Master's and Doctorate)";
            dr[1] = "8. Postgraduate Diploma/Certificate (Excluding Master's and Doctorate)";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "9. Master's and Doctorate or Equivalent";
            dr[1] = "9. Master's and Doctorate or Equivalent";
            ds.Tables[0].Rows.Add(dr);

            return ds;
        }

        /// <summary>
        /// Stored values drop the number prefix, as in LoadTermination.
        /// </summary>
        private DataSet LoadType()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add();
            ds.Tables[0].Columns.Add("textvalue");
            ds.Tables[0].Columns.Add("valuevalue");
            DataRow dr = ds.Tables[0].NewRow();
            dr[0] = "";
            dr[1] = "";
            ds.Tables[0].Rows.Add(dr);

            dr = ds.Tables[0].NewRow();
            dr[0] = "1. Trainee";
            dr[1] = "Trainee";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "2. Temporary/Contract (<1 year)";
            dr[1] = "Temporary/Contract (<1 year)";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "3. Worked partly or not at all";
            dr[1] = "Worked partly or not at all";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "4. Permanent";
            dr[1] = "Permanent";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "5. NIL";
            dr[1] = "NIL";
            ds.Tables[0].Rows.Add(dr);


            return ds;
        }

        /// <summary>
        /// Stores single letters: P for paid and U for unpaid leave.
        /// </summary>
        private DataSet LoadLeave()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add();
            ds.Tables[0].Columns.Add("textvalue");
            ds.Tables[0].Columns.Add("valuevalue");
            DataRow dr = ds.Tables[0].NewRow();
            dr[0] = "";
            dr[1] = "";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "Paid Leave";
            dr[1] = "P";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "Unpaid Leave";
            dr[1] = "U";
            ds.Tables[0].Rows.Add(dr);


            return ds;
        }

        /// <summary>
        /// Stores the pay type word without its number prefix.
        /// </summary>
        private DataSet LoadPayType()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add();
            ds.Tables[0].Columns.Add("textvalue");
            ds.Tables[0].Columns.Add("valuevalue");
            DataRow dr = ds.Tables[0].NewRow();
            dr[0] = "";
            dr[1] = "";
            ds.Tables[0].Rows.Add(dr);


            dr = ds.Tables[0].NewRow();
            dr[0] = "1. Month";
            dr[1] = "Month";
            ds.Tables[0].Rows.Add(dr);

            dr = ds.Tables[0].NewRow();
            dr[0] = "2. Day";
            dr[1] = "Day";
            ds.Tables[0].Rows.Add(dr);

            dr = ds.Tables[0].NewRow();
            dr[0] = "3. Hour";
            dr[1] = "Hour";
            ds.Tables[0].Rows.Add(dr);

            dr = ds.Tables[0].NewRow();
            dr[0] = "4. Piece-Rated";
            dr[1] = "Piece-Rated";
            ds.Tables[0].Rows.Add(dr);

            dr = ds.Tables[0].NewRow();
            dr[0] = "5. Commission";
            dr[1] = "Commission";
            ds.Tables[0].Rows.Add(dr);

            dr = ds.Tables[0].NewRow();
            dr[0] = "6. Others";
            dr[1] = "Others";
            ds.Tables[0].Rows.Add(dr);

            return ds;
        }

        /// <summary>
        /// Premise-type answers for PMT; values drop the number prefix. The client-premise value
        /// uses a typographic apostrophe, so stored text must contain that exact character to
        /// match.
        /// </summary>
        private DataSet LoadCSTType()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add();
            ds.Tables[0].Columns.Add("textvalue");
            ds.Tables[0].Columns.Add("valuevalue");
            DataRow dr = ds.Tables[0].NewRow();
            dr[0] = "";
            dr[1] = "";
            ds.Tables[0].Rows.Add(dr);

            dr = ds.Tables[0].NewRow();
            dr[0] = "1. Headquarters (HQ)";
            dr[1] = "Headquarters (HQ)";
            ds.Tables[0].Rows.Add(dr);

            dr = ds.Tables[0].NewRow();
            dr[0] = "2. Branch";
            dr[1] = "Branch";
            ds.Tables[0].Rows.Add(dr);

            dr = ds.Tables[0].NewRow();
            dr[0] = "3. Client’s Premise";
            dr[1] = "Client’s Premise";
            ds.Tables[0].Rows.Add(dr);

            dr = ds.Tables[0].NewRow();
            dr[0] = "4. Mobile";
            dr[1] = "Mobile";
            ds.Tables[0].Rows.Add(dr);

            dr = ds.Tables[0].NewRow();
            dr[0] = "5. Working from home";
            dr[1] = "Working from home";
            ds.Tables[0].Rows.Add(dr);

            dr = ds.Tables[0].NewRow();
            dr[0] = "6. Stationed overseas";
            dr[1] = "Stationed overseas";
            ds.Tables[0].Rows.Add(dr);

            return ds;
        }

        /// <summary>
        /// HR flag list: blank or Yes, the value HRTableDataBind filters PERFORMING_HR on.
        /// </summary>
        private DataSet LoadHR()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add();
            ds.Tables[0].Columns.Add("textvalue");
            ds.Tables[0].Columns.Add("valuevalue");
            DataRow dr = ds.Tables[0].NewRow();
            dr[0] = "";
            dr[1] = "";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "Yes";
            dr[1] = "Yes";
            ds.Tables[0].Rows.Add(dr);


            return ds;
        }

        /// <summary>
        /// HR function names; label and stored value are the same.
        /// </summary>
        private DataSet LoadHRFunction()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add();
            ds.Tables[0].Columns.Add("textvalue");
            ds.Tables[0].Columns.Add("valuevalue");
            DataRow dr = ds.Tables[0].NewRow();
            dr[0] = "";
            dr[1] = "";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "Talent Attraction";
            dr[1] = "Talent Attraction";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "Talent Management";
            dr[1] = "Talent Management";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "Employee Experience and Relations";
            dr[1] = "Employee Experience and Relations";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "Learning and Organisation Development";
            dr[1] = "Learning and Organisation Development";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "HR Business Partner";
            dr[1] = "HR Business Partner";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "Performance and Rewards";
            dr[1] = "Performance and Rewards";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "Operations and Technology";
            dr[1] = "Operations and Technology";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "Others";
            dr[1] = "Others";
            ds.Tables[0].Rows.Add(dr);

            return ds;
        }

        /// <summary>
        /// Levels of HR role held; label and stored value are the same.
        /// </summary>
        private DataSet LoadHRHeld()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add();
            ds.Tables[0].Columns.Add("textvalue");
            ds.Tables[0].Columns.Add("valuevalue");
            DataRow dr = ds.Tables[0].NewRow();
            dr[0] = "";
            dr[1] = "";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "CHRO";
            dr[1] = "CHRO";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "Head";
            dr[1] = "Head";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "Manager";
            dr[1] = "Manager";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "Executive";
            dr[1] = "Executive";
            ds.Tables[0].Rows.Add(dr);
            dr = ds.Tables[0].NewRow();
            dr[0] = "Associate";
            dr[1] = "Associate";
            ds.Tables[0].Rows.Add(dr);

            return ds;
        }
        /// <summary>
        /// Appends one line to the text file at the fixed path, creating the file when absent.
        /// </summary>
        private void Write(string text)
        {
            using (StreamWriter writer = new StreamWriter(@"C:\z.txt", true))
            {
                 writer.WriteLine(text);
            }
        }


        protected void ddlLorrerexMapping_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Enters edit mode for the mapped category: the grid is locked and the category dropdown
        /// unlocked, with Save and Cancel replacing the Update button.
        /// </summary>
        protected void btnUpdMapCode_Click(object sender, EventArgs e)
        {
            btnUpdMapCode.Visible = false;
            gvCodeTable.Enabled = false;
            btnSaveMapCode.Visible = true;
            btnCancelMapCode.Visible = true;
            ddlLorrerexMapping.Enabled = true;
        }

        /// <summary>
        /// Restores view mode, stores the chosen category in oed_premise_mapcode and rebinds, which
        /// reads the setting back and loads that category's codes. It uses Update, relying on the
        /// row that PremiseTypeDataBind inserts when the setting is first empty.
        /// </summary>
        protected void btnSaveMapCode_Click(object sender, EventArgs e)
        {
            btnUpdMapCode.Visible = true;
            gvCodeTable.Enabled = true;
            btnSaveMapCode.Visible = false;
            btnCancelMapCode.Visible = false;
            ddlLorrerexMapping.Enabled = false;


            Lorrerex.eSolution.Class.MiscSettingItem item = new Lorrerex.eSolution.Class.MiscSettingItem();
            item.Category = "ePayroll";
            item.Param = "oed_premise_mapcode";
            item.Value = ddlLorrerexMapping.SelectedValue.ToString();

            OpenDB();
            Lorrerex.eSolution.Adapter.ParameterAdapter parm = new Lorrerex.eSolution.Adapter.ParameterAdapter();
            parm.Update(ref DbConn, false, item);

            PremiseTypeDataBind();
        }

        /// <summary>
        /// Restores view mode without storing the dropdown's selection.
        /// </summary>
        protected void btnCancelMapCode_Click(object sender, EventArgs e)
        {
            btnUpdMapCode.Visible = true;
            gvCodeTable.Enabled = true;
            btnSaveMapCode.Visible = false;
            btnCancelMapCode.Visible = false;
            ddlLorrerexMapping.Enabled = false;
        }

        /// <summary>
        /// Fills the company dropdown with the companies returned by LoadAllUen under the session's
        /// extra query, plus the user query unless sIsQuery is N, showing CompanyCode and storing
        /// RegistrationNumber. LoadData and ExportReport read the part of that value before the
        /// first '_' as the UEN. An empty result shows the setup message; exceptions are logged and
        /// shown.
        /// </summary>
        protected void CompanyDataBind()
        {
            try
            {
                string strCompanyCode = EPayrollSession.sCompanyCode;
                string strPeriod = LoginSession.Period;

                string extraSqlWhere = EPayrollSession.XQuery;
                string userQuery = EPayrollSession.UQuery;
                if (EPayrollSession.sIsQuery == "N")
                    userQuery = "";
                string finalSql = extraSqlWhere + userQuery;
                Lorrerex.eSolution.ePayroll.Adapters.CompanyAdapter companyAdapter = new Lorrerex.eSolution.ePayroll.Adapters.CompanyAdapter();
                OpenDB();


                bool rtn = companyAdapter.LoadAllUen(ref DbConn, finalSql);
                if (rtn == false)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }

                // LoadAllUen leaves its result in DbConn.dbDataSet under the table name DtUenList.
                DataTable dtUen = DbConn.dbDataSet.Tables["DtUenList"];
                if (dtUen.Rows.Count > 0)
                {
                    ddlCompanySelect.DataSource = dtUen;
                    ddlCompanySelect.DataTextField = "CompanyCode";
                    ddlCompanySelect.DataValueField = "RegistrationNumber";
                    ddlCompanySelect.DataBind();

                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Company Registration Number is not found. Please setup in Company Profile.");
                    return;
                }
                CloseDB();

            }
            catch (Exception ex)
            {
                Log("Load Company Failed", ex);
                MsgBox.ErrPrompt(Page, ex.Message + ". Pls check error detail in DebugLog.");
            }
        }

    }
}
