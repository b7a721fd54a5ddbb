/*
 * Maintains import templates. Each template header owns detail rows and condition rows: a detail
 * row maps a database table and column to an external spreadsheet column, with a type, length,
 * format, formula and category mapping. Three GridViews are bound from DataTables cached in
 * Session under tempexporttb (headers), tempexporttb2 (details) and tempexporttb3 (conditions).
 * The add buttons append pending rows keyed 0 to those caches. The save buttons insert key-0 rows
 * and update positive keys through the BAL service clients, then clear the cache so the next load
 * reads from the service. Selecting a header loads its detail and condition grids, and
 * Page_PreRender applies the user's add, edit and delete rights last. The page can also download a
 * header-only spreadsheet of the external column names, or a SQL script that recreates the
 * selected template and its linked process records.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using ObjectLayer;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.THeaderService;
using Lorrerex.eSolution.ePayroll.TDetailService;
using Lorrerex.eSolution.ePayroll.TConditionService;
using Lorrerex.eSolution.ePayroll.CategoryService;
using Lorrerex.eSolution.ePayroll.SQLService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.WebUtil;
using Aspose.Cells;
using System.Data.SqlClient;
using System.IO;

namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public partial class Template : EPayrollBasePage
    {
        /// <summary>
        /// Service clients and entity holders shared by the methods below. Each method creates a
        /// fresh client into its field before use, and several set it back to null in a finally
        /// block, so no value is relied on between calls or across postbacks.
        /// </summary>
        private THeaderBALClient theaderBAL = null;
        private TDetail tdetail = null;
        private TDetailBALClient tdetailBAL = null;
        private TCondition tcondition = null;
        private TConditionBALClient tconditionBAL = null;
        private CategoryBALClient categoryBAL = null;
        /// <summary>
        /// SQL metadata client, used by LoadCategory, LoadColumn and
        /// ddlTDColumnName_SelectedIndexChanged to list a table's columns and to look up a column's
        /// data type and length.
        /// </summary>
        private SQLBALClient ret = null;
        private CodeBALClient codeBAL = null;

        /// <summary>
        /// Fields typed to match the page's server controls; the handlers below read and toggle
        /// them and reach row-level controls inside the grids through FindControl.
        /// </summary>
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.GridView gvTHeader;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divheader;
        protected Button btnExportExcel;
        protected Button btnAddTH;
        protected Button btnUpdateTHeader;
        protected Button btnCancelTH;
        protected Button btnDeleteTHeader;
        protected Button btnExportSql;
        protected System.Web.UI.WebControls.GridView gvTDetail;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divChild1;
        protected Button btnAddTDetail;
        protected Button btnGenerateColumn;
        protected Button btnUpdateTDetail;
        protected Button btnCancelTD;
        protected Button btnDeleteTDetail;
        protected System.Web.UI.WebControls.GridView gvTCondition;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divChild2;
        protected Button btnAddTCondition;
        protected Button btnUpdateTCondition;
        protected Button btnCancelTC;
        protected Button btnDeleteTCondition;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label2;

        /// <summary>
        /// Builds the table-name choices with a blank first entry. In template-table mode the only
        /// other entry is the table saved on the selected header; otherwise it is the full import
        /// list from LoadImportTables. Exceptions are rethrown to the caller.
        /// </summary>
        protected DataTable LoadTable()
        {
            SQLBALClient ret = new SQLBALClient();
            DataTable dt = new DataTable();
            try
            {
                AccessToken accessToken = GetAccessToken();
                // The setting must be exactly "1"; a missing key or any other value takes the else
                // branch. This branch reads THTable from the selected header's data keys, so it
                // needs a header row to be selected.
                if (ConfigurationManager.AppSettings["UseTemplateTable"] != null && ConfigurationManager.AppSettings["UseTemplateTable"] == "1")
                {
                    dt = new DataTable();
                    DataColumn dc1 = new DataColumn("Table_Name", typeof(string));
                    dt.Columns.Add(dc1);
                    String tableName = gvTHeader.DataKeys[gvTHeader.SelectedIndex].Values["THTable"].ToString();
                    DataRow dr = dt.NewRow();
                    dr[0] = "";
                    // Inserted at index 0, so the dropdown opens on an empty choice and the
                    // header's own table follows at index 1.
                    dt.Rows.InsertAt(dr, 0);
                    dr = dt.NewRow();
                    dr[0] = tableName.ToString();
                    dt.Rows.InsertAt(dr, 1);
                }
                else
                {
                    // After LoadImportTables' sort, column 0 is import_name, so the blank row gets
                    // an empty import_name and leaves table_name null.
                    dt = LoadImportTables();
                    DataRow dr = dt.NewRow();
                    dr[0] = "";                    
                    dt.Rows.InsertAt(dr, 0);
                }    
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                ret = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns (import_name, table_name) pairs for the import target dropdown, sorted by
        /// import_name. A fixed base list is extended by country, by the Customize_Company session
        /// value and by two setup parameters. For Malaysia, a non-empty MYImportTableList replaces
        /// the whole list with the numbered entries it names.
        /// </summary>
        private DataTable LoadImportTables()
        {
            BaseAdapter SetupAdapter = new BaseAdapter();
            DataTable tb1 = new DataTable();
            DataColumn dc1 = new DataColumn("import_name", typeof(string));
            DataColumn dc2 = new DataColumn("table_name", typeof(string));
            tb1.Columns.Add(dc1);
            tb1.Columns.Add(dc2);

            DataRow r = tb1.NewRow();
            r = tb1.NewRow();
            r["table_name"] = "ADDRESSES";
            r["import_name"] = "Address";
            tb1.Rows.Add(r);


            r = tb1.NewRow();
            r["table_name"] = "EMP_PROS";
            r["import_name"] = "Career";
            tb1.Rows.Add(r);

            r = tb1.NewRow();
            r["table_name"] = "CODE";
            r["import_name"] = "Code";
            tb1.Rows.Add(r);

            r = tb1.NewRow();
            r["table_name"] = "EMPLOYEE";
            r["import_name"] = "Employee";
            tb1.Rows.Add(r);

            r = tb1.NewRow();
            r["table_name"] = "EMPLOYMT";
            r["import_name"] = "Employment";
            tb1.Rows.Add(r);

            r = tb1.NewRow();
            r["table_name"] = "EMPMISC";
            r["import_name"] = "Free Field";
            tb1.Rows.Add(r);

            r = tb1.NewRow();
            r["table_name"] = "FAMILY";
            r["import_name"] = "Family";
            tb1.Rows.Add(r);

            // Singapore-only targets: Appendix 8A, share options and IR8A adjustments.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                r = tb1.NewRow();
                r["table_name"] = "IRDX8A";
                r["import_name"] = "IRAS Appendix 8A";
                tb1.Rows.Add(r);

                r = tb1.NewRow();
                r["table_name"] = "APPD8B"; //Share Option
                r["import_name"] = "Share Option (APP8B)";
                tb1.Rows.Add(r);

                r = tb1.NewRow();
                r["table_name"] = "IR8A_ADJ";
                r["import_name"] = "IR8A Adjustment";
                tb1.Rows.Add(r);

            }

            if (EPayrollSession.Country == "SINGAPORE")
            {
                // Pay history for Singapore is offered only to the SUPPORT or TSDEV user ids
                // (compared trimmed and upper-cased) or when the enable_payhis_import setup
                // parameter is "1".
                if (EPayrollSession.sUserId.ToUpper().Trim() == "SUPPORT" || EPayrollSession.sUserId.ToUpper().Trim() == "TSDEV" || SetupAdapter.LoadSetupParam("enable_payhis_import ", "ePayroll") == "1")
                {
                    r = tb1.NewRow();
                    r["table_name"] = "P_HTRX";
                    r["import_name"] = "Pay history";
                    tb1.Rows.Add(r);
                }
       
            }

            if (EPayrollSession.Country == "SINGAPORE")
            {
                r = tb1.NewRow();
                r["table_name"] = "EMP_CLD";
                r["import_name"] = "Working Calendar";
                tb1.Rows.Add(r);
            }

            r = tb1.NewRow();
            r["table_name"] = "COSTCTR";
            r["import_name"] = "Cost Centre Allocation";
            tb1.Rows.Add(r);

            r = tb1.NewRow();
            r["table_name"] = "TABLE_REF";
            r["import_name"] = "Payroll Import";
            tb1.Rows.Add(r);            

            r = tb1.NewRow();
            r["table_name"] = "EMP_ALW";
            r["import_name"] = "Recurring Allowance/Deduction";
            tb1.Rows.Add(r);

            // Malaysia gets statutory info and pay history with no user or setup gate, unlike the
            // Singapore pay-history entry above.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                r = tb1.NewRow();
                r["table_name"] = "EMP_PAYITEM_MY";
                r["import_name"] = "Statutory Info";
                tb1.Rows.Add(r);

                r = tb1.NewRow();
                r["table_name"] = "P_HTRX";
                r["import_name"] = "Pay history";
                tb1.Rows.Add(r);
            }

            r = tb1.NewRow();
            r["table_name"] = "PayGroupMaster";
            r["import_name"] = "Pay Group Master";
            tb1.Rows.Add(r);

            r = tb1.NewRow();
            r["table_name"] = "TABLE_REF_TEMP";
            r["import_name"] = "Table Ref Temp";
            tb1.Rows.Add(r);

            r = tb1.NewRow();
            r["table_name"] = "LEV_BEF_SCHEME";
            r["import_name"] = "Leave/Benefit Scheme";
            tb1.Rows.Add(r);

            r = tb1.NewRow();
            r["table_name"] = "LEAV_TRX";
            r["import_name"] = "Leave Transaction";
            tb1.Rows.Add(r);

            r = tb1.NewRow();
            r["table_name"] = "GLHEADER_NEW";
            r["import_name"] = "GL Setup";
            tb1.Rows.Add(r);


            // Customize_Company is compared exactly and case-sensitively here and in the following
            // company blocks; only the later ToLower().Trim() check ignores case and surrounding
            // spaces.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                r = tb1.NewRow();
                r["table_name"] = "EMPLEAVE";
                r["import_name"] = "Employee Leave";
                tb1.Rows.Add(r);

                r = tb1.NewRow();
                r["table_name"] = "EMP_LVTX";
                r["import_name"] = "Employee Leave Transaction";
                tb1.Rows.Add(r);

                r = tb1.NewRow();
                r["table_name"] = "EMPSERV";
                r["import_name"] = "Employee Transaction";
                tb1.Rows.Add(r);

                r = tb1.NewRow();
                r["table_name"] = "TERMINATION";
                r["import_name"] = "Termination";
                tb1.Rows.Add(r);
            }


            r = tb1.NewRow();
            r["table_name"] = "ALLOWNCE";
            r["import_name"] = "Allowance Code Master";
            tb1.Rows.Add(r);

            if (EPayrollSession.Customize_Company == "ZALSAZO" || EPayrollSession.Customize_Company == "ZALSAZO_NO_CLAIM")
            {
                r = tb1.NewRow();
                r["table_name"] = "EDUCATE";
                r["import_name"] = "Educate";
                tb1.Rows.Add(r);

                r = tb1.NewRow();
                r["table_name"] = "EMPLEAVE";
                r["import_name"] = "Employee Leave";
                tb1.Rows.Add(r);

                r = tb1.NewRow();
                r["table_name"] = "JOB_HIS";
                r["import_name"] = "Job history";
                tb1.Rows.Add(r);

                r = tb1.NewRow();
                r["table_name"] = "TERMINATION";
                r["import_name"] = "Termination";
                tb1.Rows.Add(r);

            }

            // Exchange rate import is listed only when the currency setup parameter is MULTI.
            // Without it, a saved detail row whose table is EXRATE has no matching dropdown item,
            // which is the error LoadgvTDetail turns into its multi-currency message.
            if (SetupAdapter.LoadSetupParam("currency", "ePayroll") == "MULTI")
            {
                r = tb1.NewRow();
                r["table_name"] = "EXRATE";
                r["import_name"] = "Exchange Rate";
                tb1.Rows.Add(r);
            }

            if (EPayrollSession.Customize_Company == "UEMS")
            {
                r = tb1.NewRow();
                r["table_name"] = "P_HTRX_REMARK";
                r["import_name"] = "Pay Item Remark Import";
                tb1.Rows.Add(r);
            }

            if (EPayrollSession.Customize_Company == "BIPL")
            {
                r = tb1.NewRow();
                r["table_name"] = "EMPLEAVE";
                r["import_name"] = "Employee Leave";
                tb1.Rows.Add(r);

            }
            r = tb1.NewRow();
            r["table_name"] = "EMP_BNK";
            r["import_name"] = "Employee Bank";
            tb1.Rows.Add(r);

            r = tb1.NewRow();
            r["table_name"] = "CASUAL";
            r["import_name"] = "Casual";
            tb1.Rows.Add(r);

            if (EPayrollSession.Customize_Company.ToLower().Trim() == "darwinbox")
            {
                r = tb1.NewRow();
                r["table_name"] = "REIMBURSEMENTLIST";
                r["import_name"] = "ReimbursementList";
                tb1.Rows.Add(r);

                r = tb1.NewRow();
                r["table_name"] = "REIMBURSEMENTLIST_ITEM";
                r["import_name"] = "ReimbursementList_Item";
                tb1.Rows.Add(r);
            }

            if (EPayrollSession.Customize_Company == "FSH")
            {
                r = tb1.NewRow();
                r["table_name"] = "TMS_TRANS";
                r["import_name"] = "Tms Trans";
                tb1.Rows.Add(r);
            }

            // A Malaysian company with a configured MYImportTableList drops everything built above
            // and lists only the codes it names.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                if (EPayrollSession.MYImportTableList != string.Empty)
                {
                    // Clear removes the rows but keeps the two columns, so the rows added below
                    // keep the same schema.
                    tb1.Clear();
                    string[] arrayTable = EPayrollSession.MYImportTableList.Split(new char[] { ',' });
                    // Each comma-separated code adds one numbered entry. Unknown codes add
                    // nothing, a repeated code adds a repeated row, and codes are not trimmed. For
                    // example, "1,3, 5" yields Payroll Import and Employee, but " 5" matches no
                    // case.
                    for (int i = 0; i <= arrayTable.Length - 1; i++)
                    {
                        switch (arrayTable[i])
                        {
                            case "1":
                                r = tb1.NewRow();
                                r["table_name"] = "TABLE_REF";
                                r["import_name"] = "1.Payroll Import";
                                tb1.Rows.Add(r);
                                break;
                            case "2":
                                r = tb1.NewRow();
                                r["table_name"] = "CODE";
                                r["import_name"] = "2.Code";
                                tb1.Rows.Add(r);
                                break;
                            case "3":
                                r = tb1.NewRow();
                                r["table_name"] = "EMPLOYEE";
                                r["import_name"] = "3.Employee";
                                tb1.Rows.Add(r);
                                break;
                            case "4":
                                r = tb1.NewRow();
                                r["table_name"] = "EMP_PROS";
                                r["import_name"] = "4.Career";
                                tb1.Rows.Add(r);
                                break;
                            case "5":
                                r = tb1.NewRow();
                                r["table_name"] = "EMP_PAYITEM_MY";
                                r["import_name"] = "5.Statutory Info";
                                tb1.Rows.Add(r);
                                break;
                            case "6":
                                r = tb1.NewRow();
                                r["table_name"] = "EMPLOYMT";
                                r["import_name"] = "6.Employment";
                                tb1.Rows.Add(r);
                                break;
                            case "7":
                                r = tb1.NewRow();
                                r["table_name"] = "EMPMISC";
                                r["import_name"] = "7.Free Field";
                                tb1.Rows.Add(r);
                                break;
                            case "8":
                                r = tb1.NewRow();
                                r["table_name"] = "EMP_ALW";
                                r["import_name"] = "8.Recurring Allowance / Deduction";
                                tb1.Rows.Add(r);
                                break;
                            case "9":
                                r = tb1.NewRow();
                                r["table_name"] = "ALLOWNCE";
                                r["import_name"] = "9.Allowance Code Master";
                                tb1.Rows.Add(r);
                                break;
                            case "10":
                                r = tb1.NewRow();
                                r["table_name"] = "FAMILY";
                                r["import_name"] = "10.Family";
                                tb1.Rows.Add(r);
                                break;
                            case "11":
                                r = tb1.NewRow();
                                r["table_name"] = "PayGroupMaster";
                                r["import_name"] = "11.Pay Group Master";
                                tb1.Rows.Add(r);
                                break;
                            case "12":
                                r = tb1.NewRow();
                                r["table_name"] = "TABLE_REF_TEMP";
                                r["import_name"] = "12.Table Ref Temp";
                                tb1.Rows.Add(r);
                                break;
                            case "13":
                                r = tb1.NewRow();
                                r["table_name"] = "LEAV_TRX";
                                r["import_name"] = "13.Leave Transaction";
                                tb1.Rows.Add(r);
                                break;
                            case "14":
                                r = tb1.NewRow();
                                r["table_name"] = "EMP_TAXREF_MY";
                                r["import_name"] = "14.TP1";
                                tb1.Rows.Add(r);
                                break;
                            case "15":
                                r = tb1.NewRow();
                                r["table_name"] = "EMPTP2";
                                r["import_name"] = "15.TP2";
                                tb1.Rows.Add(r);
                                break;
                            case "16":
                                r = tb1.NewRow();
                                r["table_name"] = "TAXCAL_F";
                                r["import_name"] = "16.TP3";
                                tb1.Rows.Add(r);
                                break;
                            case "17":
                                r = tb1.NewRow();
                                r["table_name"] = "P_HTRX";
                                r["import_name"] = "17.Pay History";
                                tb1.Rows.Add(r);
                                break;
                            case "18":
                                r = tb1.NewRow();
                                r["table_name"] = "Addresses";
                                r["import_name"] = "18. Employee Addresses";
                                tb1.Rows.Add(r);
                                break;
                        }
                    }
                }
            }

            // The sort is a string sort on import_name. Numbered Malaysian entries such as
            // "1.Payroll Import", "10.Family" and "2.Code" therefore come out in that order, with
            // 10 before 2. ToTable returns the sorted copy.
            tb1.DefaultView.Sort = "import_name ASC";
            DataTable tb = tb1.DefaultView.ToTable();
            return tb;
        }

        /// <summary>
        /// Returns the choices for a detail row's mapping dropdown, always led by a blank row with
        /// ID 0. The source is the category list by default. For a DYNAMIC header on a TABLE_REF
        /// table whose column is not a real table column, it is the time card list instead. For a
        /// CASUAL header on a CASUAL table, it is the year's casual allowance codes shown as "CODE
        /// - DESC".
        /// </summary>
        protected DataTable LoadCategory(string tablename, string columnname)
        {
            categoryBAL = new CategoryBALClient();
            DataTable dt = new DataTable();
            try
            {
                AccessToken accessToken = GetAccessToken();
                // The header type is read from the txtTHName box in cell 1 of the selected header
                // row, so this method requires a selected header.
                string type = ((TextBox)gvTHeader.SelectedRow.Cells[1].FindControl("txtTHName")).Text;

                dt = categoryBAL.Load(accessToken).Tables[0];

                // Getting crazy header type
                if (type.ToUpper().Contains("DYNAMIC") && tablename.ToUpper().Contains("TABLE_REF"))
                {
                    // Dynamic columns added by LoadColumn from the code setup are not physical
                    // columns. This scan separates them from real ones by checking the first
                    // column of the table's column list.
                    bool haveColumn = false;
                    ret = new SQLBALClient();

                    DataTable tableref_cols = ret.LoadColumn(tablename, accessToken).Tables[0];
                    if (tableref_cols != null)
                    {
                        for (int i = 0; i < tableref_cols.Rows.Count; i++)
                        {
                            // The match ignores case and surrounding spaces on both sides, and the
                            // first hit ends the scan.
                            if (tableref_cols.Rows[i][0].ToString().ToUpper().Trim() == columnname.ToUpper().ToString().Trim())
                            {
                                haveColumn = true;
                                break;
                            }
                        }
                    }

                    // want to check column that map to other field 
                    if (haveColumn == false)
                    {
                        // Only a column that was not found switches the list to time card
                        // categories; a real TABLE_REF column keeps the category list loaded
                        // above.
                        dt = categoryBAL.LoadTimeCard(accessToken).Tables[0];
                    }
                }
                else if (type.ToUpper().Contains("CASUAL") && tablename.ToUpper().Contains("CASUAL"))
                {
                    // Casual allowances are loaded for the year held in the session's LoginToken.
                    Period period = new Period();
                    period.Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
                    AccessTokenDB accessTokenDB = GetAccessTokenDB();

                    CasualAllowanceService.CasualAllowanceBALClient casualAllowanceBAL = new CasualAllowanceService.CasualAllowanceBALClient();
                    DataSet ds = casualAllowanceBAL.LoadCasualAllowance(period, accessTokenDB);
                    DataTable dtAllowanceCode = ds.Tables[0];

                    DataColumn dcCodeDesc = new DataColumn("CodeDesc", typeof(string));
                    dtAllowanceCode.Columns.Add(dcCodeDesc);
                    foreach (DataRow dr in dtAllowanceCode.Rows)
                    {
                        // Combines code and description for display. For example, CODE "A01 " and
                        // DESC "Meal" become "A01 - Meal".
                        dr["CodeDesc"] = dr["CODE"].ToString().Trim() + " - " + dr["DESC"].ToString().Trim();
                    }
                    // The source columns are dropped once CodeDesc is filled. The remaining
                    // columns must still include ID, because the blank row below writes to ID.
                    dtAllowanceCode.Columns.Remove("CODE");
                    dtAllowanceCode.Columns.Remove("DESC");
                    dt = dtAllowanceCode.Copy();
                }

                // The blank row is inserted at index 0 in every branch, so the mapping dropdown
                // always starts empty with ID 0.
                DataRow dr1 = dt.NewRow();
                dr1["ID"] = 0;
                dr1["CodeDesc"] = "";
                dt.Rows.InsertAt(dr1, 0);
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                categoryBAL = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns the column choices for a detail row. The list comes from the template table or
        /// the live table, with ADDRESSES cut down to a fixed set of columns and EMPLOYEE extended
        /// with extra country and company-specific names. A codeshow copy of the first column is
        /// added, dynamic import codes are merged in for DYNAMIC TABLE_REF headers, and EXRATE
        /// columns are relabelled. A blank row is placed first.
        /// </summary>
        protected DataTable LoadColumn(string tablename)
        {
            ret = new SQLBALClient();
            codeBAL = new CodeBALClient();
            DataTable dt = new DataTable();
            try
            {
                AccessToken accessToken = GetAccessToken();
                if (ConfigurationManager.AppSettings["UseTemplateTable"] != null && ConfigurationManager.AppSettings["UseTemplateTable"] == "1")
                {
                    // Template-table mode takes columns from LoadColumnFromTemplateTable and skips
                    // the ADDRESSES filter.
                    dt = ret.LoadColumnFromTemplateTable(tablename, accessToken).Tables[0];
                }
                else
                {
                    dt = ret.LoadColumn(tablename, accessToken).Tables[0];
                    // filter ADDRESSES table
                    if (tablename == "ADDRESSES")
                    {
                        // Only EMP_NO, ADDRESSTYPE, PERSONALEMAIL, PHONENUMBER, MOBILENUMBER,
                        // OFFICEPHONE and OFFICEEXT are kept. Rows to drop are collected first and
                        // removed after the loop, because removing them inside the indexed loop
                        // would shift later rows under the index and skip some.
                        List<DataRow> toDelete = new List<DataRow>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (dt.Rows[i]["column_name"].ToString().Trim().ToUpper() == "EMP_NO")
                                continue;
                            if (dt.Rows[i]["column_name"].ToString().Trim().ToUpper() == "ADDRESSTYPE") continue;
                            if (dt.Rows[i]["column_name"].ToString().Trim().ToUpper() == "PERSONALEMAIL") continue;
                            if (dt.Rows[i]["column_name"].ToString().Trim().ToUpper() == "PHONENUMBER") continue;
                            if (dt.Rows[i]["column_name"].ToString().Trim().ToUpper() == "MOBILENUMBER") continue;
                            if (dt.Rows[i]["column_name"].ToString().Trim().ToUpper() == "OFFICEPHONE") continue;
                            if (dt.Rows[i]["column_name"].ToString().Trim().ToUpper() == "OFFICEEXT") continue;

                            toDelete.Add(dt.Rows[i]);
                        }
                        foreach (DataRow dr1 in toDelete)
                        {
                            dt.Rows.Remove(dr1);
                        }
                    }                    
                }

                // 2015-07-09 Extend EMPLOYEE Table
                if (tablename == "EMPLOYEE")
                {
                    // These country names are added as extra column choices with only column_name
                    // set; they are not read from the table.
                    DataRow nPreRow = dt.NewRow();
                    nPreRow["column_name"] = "ADDR_COUNTRY";
                    dt.Rows.Add(nPreRow);
                    nPreRow = dt.NewRow();
                    nPreRow["column_name"] = "OVERSEA_COUNTRY";
                    dt.Rows.Add(nPreRow);
                    nPreRow = dt.NewRow();
                    nPreRow["column_name"] = "SPOUSE_COUNTRY";
                    dt.Rows.Add(nPreRow);
                    nPreRow = dt.NewRow();
                    nPreRow["column_name"] = "EMG_COUNTRY";
                    dt.Rows.Add(nPreRow);
                    nPreRow = dt.NewRow();
                    nPreRow["column_name"] = "EMG_COUNTRY2";
                    dt.Rows.Add(nPreRow);

                    if (EPayrollSession.Customize_Company.ToString().ToLower() == "ultipro")
                    {
                        nPreRow = dt.NewRow();
                        nPreRow["column_name"] = "SHIFT_WORKER";
                        dt.Rows.Add(nPreRow);
                    }

                    if (EPayrollSession.Customize_Company.ToString().ToLower() == "ampl")
                    {
                        nPreRow = dt.NewRow();
                        nPreRow["column_name"] = "ER_BANK_CODE";
                        dt.Rows.Add(nPreRow);
                    }

                    if (EPayrollSession.Customize_Company.ToString().ToLower() == "dentons")
                    {
                        nPreRow = dt.NewRow();
                        nPreRow["column_name"] = "SERVICE_GRADE";
                        dt.Rows.Add(nPreRow);
                    }

                    // resort it
                    DataView dv = dt.DefaultView;
                    // Sorting puts the appended names into alphabetical place, and ToTable
                    // replaces dt with the sorted copy.
                    dv.Sort = "column_name ASC";
                    dt = dv.ToTable();
                }

                // Copy column_name as code for displaying
                DataColumn dc1 = dt.Columns.Add("codeshow");
                // codeshow is an expression column that copies column 0, so it holds the column
                // name as a second field. Being computed, it follows any later change to column 0
                // in a row.
                dc1.Expression = "[" + dt.Columns[0].ColumnName + "]";

                // Get table type
                string type = ((TextBox)gvTHeader.SelectedRow.Cells[1].FindControl("txtTHName")).Text;

                // Getting crazy header type, build column dropdown base on code setup
                if (type.ToUpper().Contains("DYNAMIC") && tablename.ToUpper().Contains("TABLE_REF"))
                {
                    // The dynamic codes are fetched for the session's company profile and the
                    // login year.
                    Period period = new Period();
                    period.Profile_code = EPayrollSession.sCompanyProfileCode;
                    period.Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
                    DataTable dtAllowanceCode = codeBAL.LoadDynamicImportCode(period, accessToken).Tables[0];
                    DataColumn dc2 = new DataColumn("data_type", typeof(string));
                    DataColumn dc3 = new DataColumn("data_length", typeof(int));
                    dtAllowanceCode.Columns.Add(dc2);
                    dtAllowanceCode.Columns.Add(dc3);
                    // The default values are set on the code table's own positional columns 1 and
                    // 2 before the renames below.
                    dtAllowanceCode.Columns[1].DefaultValue = 0;
                    dtAllowanceCode.Columns[2].DefaultValue = "VARCHAR";
                    // The code table's four columns are renamed, by position, to dt's column
                    // names. DataTable.Merge matches columns by name, so the codes line up with
                    // the table's own columns.
                    dtAllowanceCode.Columns[0].ColumnName = dt.Columns[0].ColumnName;
                    dtAllowanceCode.Columns[1].ColumnName = dt.Columns[3].ColumnName;
                    dtAllowanceCode.Columns[2].ColumnName = dt.Columns[1].ColumnName;
                    dtAllowanceCode.Columns[3].ColumnName = dt.Columns[2].ColumnName;

                    // Without a primary key, Merge appends dt's rows after the dynamic codes, and
                    // the combined table replaces dt.
                    dtAllowanceCode.Merge(dt);
                    dt = dtAllowanceCode;
                }

                if (tablename.ToUpper().Contains("TABLE_REF"))
                {
                    // For one Customize_Company value, every TABLE_REF table also offers
                    // NRIC_OR_FIN_NO, with the same text written to column 1.
                    if (EPayrollSession.Customize_Company == "OES")
                    {
                        DataRow nPreRow = dt.NewRow();
                        nPreRow["column_name"] = "NRIC_OR_FIN_NO";
                        nPreRow[1] = "NRIC_OR_FIN_NO";
                        dt.Rows.Add(nPreRow);
                    }
                }

                // Exchange rate columns get readable labels in column_name, and the ID column is
                // removed from the choices. ddlTDColumnName_SelectedIndexChanged maps these
                // labels, such as "CURR(Source)", back to the real column names.
                if (tablename == "EXRATE")
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        if (row["codeshow"].ToString().Trim() == "CURR")
                        {
                            row["column_name"] = "CURR(Source)";
                        }
                        else if (row["codeshow"].ToString().Trim() == "EX_RATE")
                        {
                            row["column_name"] = "EX_RATE(Rate)";
                        }
                        else if (row["codeshow"].ToString().Trim() == "EXCODE")
                        {
                            row["column_name"] = "EXCODE(Target)";
                        }
                        else if (row["codeshow"].ToString().Trim() == "PERIOD")
                        {
                            row["column_name"] = "PERIOD(Period)";
                        }
                        else if (row["codeshow"].ToString().Trim() == "ID")
                        {
                            row.Delete();
                        }
                    }
                }

                // Adding blank value
                DataRow dr = dt.NewRow();
                // Only the first two columns are set, so the blank choice has an empty name and an
                // empty second field.
                dr[0] = "";
                dr[1] = "";                
                dt.Rows.InsertAt(dr, 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ret = null;
            }
            return dt;
        }
        
        /// <summary>
        /// Loads every template header through the header service; exceptions are rethrown and the
        /// client field is cleared afterwards.
        /// </summary>
        private DataTable LoadTHeader()
        {
            theaderBAL = new THeaderBALClient();
            DataTable dt = new DataTable();
            try
            {
                AccessToken accessToken = GetAccessToken();

                dt = theaderBAL.Load(accessToken).Tables[0];
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                theaderBAL = null;
            }
            return dt;            
        }

        /// <summary>
        /// Loads the condition rows belonging to the given header, identified by its THID.
        /// </summary>
        private DataTable LoadTCondition(THeader theader)
        {
            tconditionBAL = new TConditionBALClient();
            DataTable dt = new DataTable();
            try
            {
                AccessToken accessToken = GetAccessToken();

                dt = tconditionBAL.LoadbyTHeader(theader, accessToken).Tables[0];
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                tdetailBAL = null;
            }
            return dt;
        }

        /// <summary>
        /// Loads the detail rows belonging to the given header, identified by its THID.
        /// </summary>
        private DataTable LoadTDetail(THeader theader)
        {
            tdetailBAL = new TDetailBALClient();
            DataTable dt = new DataTable();
            try
            {
                AccessToken accessToken = GetAccessToken();

                dt = tdetailBAL.LoadbyTHeader(theader, accessToken).Tables[0];
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                tdetailBAL = null;
            }
            return dt;
        }

        /// <summary>
        /// Binds the detail grid for the selected header from the tempexporttb2 cache, filling the
        /// cache from the service when it is empty. Afterwards it sets each row's column dropdown
        /// and date-format controls from the bound values. Errors are shown in a message box
        /// instead of being thrown.
        /// </summary>
        private void LoadgvTDetail()
        {
            DataTable dt = new DataTable();
            THeader cTHeader = new THeader();
            try
            {
                cTHeader.THID = Convert.ToInt32(gvTHeader.SelectedDataKey.Value);
                TextBox text = (TextBox)gvTHeader.Rows[gvTHeader.SelectedIndex].FindControl("txtTHName");
                // The Generate Column button is shown only when the header name starts with
                // DYNAMIC, compared case-insensitively.
                if (text.Text.ToUpper().StartsWith("DYNAMIC")) btnGenerateColumn.Visible = true;
                else btnGenerateColumn.Visible = false;

                // A cached table holds pending rows added by btnAddTDetail_Click that are not
                // saved yet, so it is reused until a handler clears the key.
                if (Session["tempexporttb2"] == null)
                {
                    dt = LoadTDetail(cTHeader);
                    Session["tempexporttb2"] = dt;
                }
                else
                {
                    dt = (DataTable)Session["tempexporttb2"];
                }

                if (dt.Rows.Count == 0)
                {
                    // A placeholder row with key -1 is added to the cached table itself when there
                    // are no details. This lets the grid render, and btnAddTDetail_Click removes
                    // it later. The ten values follow the same column order that
                    // btnAddTDetail_Click writes into dr[0] to dr[9].
                    dt.Rows.Add(new object[] { "-1", cTHeader.THID, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0, string.Empty, 0 });
                    gvTDetail.DataSource = dt;
                    gvTDetail.DataBind();
                    // The placeholder row is hidden, and delete, save and cancel are hidden
                    // because there is nothing to act on yet.
                    gvTDetail.Rows[0].Visible = false;
                    btnDeleteTDetail.Visible = false;
                    btnUpdateTDetail.Visible = false;
                    btnCancelTD.Visible = false;
                }
                else
                {
                    gvTDetail.DataSource = dt;
                    gvTDetail.DataBind();

                    btnDeleteTDetail.Visible = true;
                    btnUpdateTDetail.Visible = true;
                    btnCancelTD.Visible = true;
                }
                if (gvTDetail.Rows.Count > 0)
                {
                    for (int i = 0; i < gvTDetail.Rows.Count; i++)
                    {
                        Label lblColumnName = (Label)gvTDetail.Rows[i].FindControl("lblColumnName");
                        DropDownList ddlTDColumnName = (DropDownList)gvTDetail.Rows[i].FindControl("ddlTDColumnName");
                        // The saved column name from lblColumnName is selected when the dropdown
                        // contains it; otherwise the blank choice is selected.
                        if (ddlTDColumnName.Items.FindByValue(lblColumnName.Text.Trim()) != null)
                            ddlTDColumnName.SelectedValue = lblColumnName.Text;
                        else
                            ddlTDColumnName.SelectedValue = "";

                        TextBox txtTDColumnType = (TextBox)gvTDetail.Rows[i].FindControl("txtTDColumnType");
                        // Rows whose column type contains "datetime" show the date-format
                        // dropdown, and the free-text format box is hidden only when the saved
                        // format is one of the dropdown's values.
                        if (txtTDColumnType.Text.Contains("datetime"))
                        {
                            TextBox txtTDFormat = (TextBox)gvTDetail.Rows[i].FindControl("txtTDFormat");
                            DropDownList dllDateFormat = (DropDownList)gvTDetail.Rows[i].FindControl("dllDateFormat");
                            if (txtTDFormat.Text != string.Empty)
                            {
                                // Slashes become dashes before the lookup. For example,
                                // "dd/MM/yyyy" becomes "dd-MM-yyyy", and that is the value
                                // searched for in dllDateFormat.
                                txtTDFormat.Text = txtTDFormat.Text.Trim().Replace('/', '-');
                            }
                            dllDateFormat.Visible = true;
                            if (dllDateFormat.Items.FindByValue(txtTDFormat.Text.Trim()) != null)
                            {
                                dllDateFormat.SelectedValue = txtTDFormat.Text.Trim();
                                txtTDFormat.Visible = false;
                            }
                            else
                            {
                                dllDateFormat.SelectedValue = "";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A binding error about ddlTDTableName having a saved value that is not in its
                // list is reported as the multi-currency message, since LoadImportTables lists
                // EXRATE only for a MULTI currency setup.
                if (ex.Message.Contains("ddlTDTableName' has a SelectedValue which is invalid because it does not exist in the list of items."))
                {
                    MsgBoxPayroll(((Page)this.Page), MessageIcon.Error, "Import Exchange Rate Feature only for Multi Currency DataBase.", false, null);
                }
                else
                {
                    MsgBoxPayroll(((Page)this.Page), MessageIcon.Error, ex.Message, false, null);
                }
            }
            finally
            {
                dt = null;
                cTHeader = null;
            }
        }

        /// <summary>
        /// Binds the condition grid for the selected header from the tempexporttb3 cache, loading
        /// from the service when the cache is empty. It reads SelectedDataKey directly, so a header
        /// must be selected.
        /// </summary>
        private void LoadgvTCondition()
        {
            DataTable dt = new DataTable();
            THeader cTHeader = new THeader();
            cTHeader.THID = Convert.ToInt32(gvTHeader.SelectedDataKey.Value);
            if (Session["tempexporttb3"] == null)
            {
                dt = LoadTCondition(cTHeader);
                Session["tempexporttb3"] = dt;
            }
            else
            {
                dt = (DataTable)Session["tempexporttb3"];
            }
            if (dt.Rows.Count == 0)
            {
                // A four-value placeholder keyed -1 is added to the cached table when there are no
                // conditions, in the same column order that btnAddTCondition_Click fills.
                dt.Rows.Add(new object[] { "-1", cTHeader.THID, string.Empty, string.Empty});
                gvTCondition.DataSource = dt;
                gvTCondition.DataBind();
                gvTCondition.Rows[0].Visible = false;
                btnDeleteTCondition.Visible = false;
                btnUpdateTCondition.Visible = false;
                btnCancelTC.Visible = false;
            }
            else
            {
                gvTCondition.DataSource = dt;
                gvTCondition.DataBind();

                btnDeleteTCondition.Visible = true;
                btnUpdateTCondition.Visible = true;
                btnCancelTC.Visible = true;
            }
        }
        /// <summary>
        /// Binds the header grid from the tempexporttb cache and shows or hides its buttons and
        /// columns. It also hides the child panels when nothing is selected and, in template-table
        /// mode, fills each row's table dropdown.
        /// </summary>
        private void LoadgvTHeader()
        {
            DataTable dt = new DataTable();
            if (Session["tempexporttb"] == null)
            {
                dt = LoadTHeader();
                Session["tempexporttb"] = dt;
            }
            else
            {
                dt = (DataTable)Session["tempexporttb"];
            }

            //for backward compatibility
            if (EPayrollSession.Country != "SINGAPORE" && !dt.Columns.Contains("IsDisabledFileExport"))
            {
                dt.Columns.Add(new DataColumn("IsDisabledFileExport", typeof(bool)));
                gvTHeader.Columns[3].Visible = false;
            }

            if (dt.Rows.Count == 0)
            {
                // The placeholder header row has key -1 and an empty name. It is added to the
                // cached table and hidden, and btnAddTH_Click removes it when the first real row
                // is added.
                dt.Rows.Add(new object[] { "-1", string.Empty });
                gvTHeader.DataSource = dt;
                gvTHeader.DataBind();
                gvTHeader.Rows[0].Visible = false;
                btnDeleteTHeader.Visible = false;
                btnExportExcel.Visible = false;
                btnUpdateTHeader.Visible = false;
                btnCancelTH.Visible = false;
            }
            else
            {
                gvTHeader.DataSource = dt;
                gvTHeader.DataBind();

                btnDeleteTHeader.Visible = true;
                btnUpdateTHeader.Visible = true;
                btnExportExcel.Visible = true;
                btnCancelTH.Visible = true;
            }
            // With no selected header, the detail and condition panels stay hidden.
            if (gvTHeader.SelectedDataKey == null)
            {
                divChild1.Visible = false;
                divChild2.Visible = false;
            }

            // The table-name grid column 2 is shown only when UseTemplateTable is exactly "1".
            if (ConfigurationManager.AppSettings["UseTemplateTable"] == null || ConfigurationManager.AppSettings["UseTemplateTable"] != "1")
            {
                gvTHeader.Columns[2].Visible = false;
            }
            else
            {
                if (gvTHeader.Rows.Count > 0)
                {
                    for (int i = 0; i < gvTHeader.Rows.Count; i++)
                    {
                        Label lblTableName = (Label)gvTHeader.Rows[i].FindControl("lblTableName");
                        DropDownList ddlTableName = (DropDownList)gvTHeader.Rows[i].FindControl("ddlTableName");
                        // Each row's dropdown is refilled and then set to the stored table from
                        // lblTableName, or to the blank choice when that value is not offered.
                        TemplateDropdownBind(ddlTableName);
                        ddlTableName.SelectedValue = ddlTableName.Items.FindByValue(lblTableName.Text.Trim()) != null ? lblTableName.Text : "";
                        // populate for template
                        if (gvTHeader.FooterRow != null)
                        {
                            DropDownList ddlFooterTableName = (DropDownList)gvTHeader.FooterRow.FindControl("ddlTableName");
                            Label lblFooterTableName = (Label)gvTHeader.Rows[i].FindControl("lblTableName");
                            TemplateDropdownBind(ddlFooterTableName);
                            ddlTableName.SelectedValue = ddlTableName.Items.FindByValue(lblFooterTableName.Text.Trim()) != null ? lblFooterTableName.Text : "";
                        }
                    }
                }
            }
            
        }
        /// <summary>
        /// Fills a dropdown with the fixed template targets: blank, payroll data, employee master
        /// and allowance import, plus statutory data for Malaysia. The values are table names, and
        /// they are what btnUpdateTHeader_Click saves as THTable.
        /// </summary>
        protected void TemplateDropdownBind(DropDownList ddl)
        {
            ddl.Items.Clear();
            ddl.Items.Add(new ListItem("", ""));
            ddl.Items.Add(new ListItem("Payroll Data", "TABLE_REF"));
            ddl.Items.Add(new ListItem("Employee Master Data", "EMPLOYEE"));
            if (EPayrollSession.Country == "MALAYSIA")
            {
                ddl.Items.Add(new ListItem("Employee Statutory Data", "EMP_PAYITEM_MY"));
            }
            ddl.Items.Add(new ListItem("Employee Allowance Import", "EMP_ALW"));
        }

        /// <summary>
        /// A check box in the grid header sets every row's chkSelect box in the same grid to its
        /// own state, which the delete handlers then read.
        /// </summary>
        protected void chkSelect_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            // Four Parent steps lead from a header-cell check box through its cell, row and the
            // grid's inner table to the GridView, so the box must sit directly in a grid cell.
            GridView gv = (GridView)chk.Parent.Parent.Parent.Parent;
            CheckBox gchk;
            for (int i = 0; i < gv.Rows.Count; i++)
            {
                gchk = (CheckBox)gv.Rows[i].Cells[0].FindControl("chkSelect");
                gchk.Checked = chk.Checked;
            }
        }

        /// <summary>
        /// Called from Page_PreRender after every event handler, so these rules override the button
        /// visibility that the handlers set. Rights are read from the session token's access rows
        /// for this page's node, where "T" grants a right. Delete and save buttons also need at
        /// least one real row, meaning the first key is not -1.
        /// </summary>
        private void UserAccess()
        {
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {

                DataTable dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dt);

                // The same node id appears in the menu link that Page_Load highlights. When no row
                // matches, none of the button rules below run.
                dv.RowFilter = "NODE_ID = '350004'";

                if (dv != null && dv.Count > 0)
                {
                    // With add rights, the detail and condition add buttons appear only while a
                    // header is selected, and the generate button only for headers whose name
                    // starts with DYNAMIC.
                    if (dv[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        if (gvTHeader.SelectedIndex >= 0)
                        {
                            btnAddTCondition.Visible = true;
                            btnAddTDetail.Visible = true;
                            TextBox text = (TextBox)gvTHeader.Rows[gvTHeader.SelectedIndex].FindControl("txtTHName");
                            if (text.Text.ToUpper().StartsWith("DYNAMIC")) btnGenerateColumn.Visible = true;
                            else btnGenerateColumn.Visible = false;
                        }

                        btnAddTH.Visible = true;
                    }
                    else
                    {
                        if (gvTHeader.SelectedIndex >= 0)
                        {
                            btnAddTCondition.Visible = false;
                            btnAddTDetail.Visible = false;
                            btnGenerateColumn.Visible = false;
                        }

                        btnAddTH.Visible = false;
                    }

                    // A grid holding only the -1 placeholder has nothing to delete or save, so
                    // both header buttons are hidden then.
                    if (dv[0]["ALLOW_DELETE"].ToString() == "T" && gvTHeader.Rows.Count > 0 && Convert.ToInt32(gvTHeader.DataKeys[0].Value) != -1)
                    {
                        btnDeleteTHeader.Visible = true;
                    }
                    else
                    {
                        btnDeleteTHeader.Visible = false;
                    }
                    // EDIT: show Edit button when detail exists or want to insert detail
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T" && gvTHeader.Rows.Count > 0 && Convert.ToInt32(gvTHeader.DataKeys[0].Value) != -1)
                    {
                        btnUpdateTHeader.Visible = true;
                    }
                    else
                    {
                        btnUpdateTHeader.Visible = false;
                    }

                    if (dv[0]["ALLOW_DELETE"].ToString() == "T" && gvTDetail.Rows.Count > 0 && Convert.ToInt32(gvTDetail.DataKeys[0].Value) != -1)
                    {
                        btnDeleteTDetail.Visible = true;
                    }
                    else
                    {
                        btnDeleteTDetail.Visible = false;
                    }
                    // EDIT: show Edit button when detail exists or want to insert detail
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T" && gvTDetail.Rows.Count > 0 && (gvTDetail.FooterRow != null || Convert.ToInt32(gvTDetail.DataKeys[0].Value) != -1))
                    {
                        // Unlike the delete rule, the save button also shows when the detail grid
                        // has a footer row, so a first detail can be entered while only the
                        // placeholder exists.
                        btnUpdateTDetail.Visible = true;
                    }
                    else
                    {
                        btnUpdateTDetail.Visible = false;
                    }

                    if (dv[0]["ALLOW_DELETE"].ToString() == "T" && gvTCondition.Rows.Count > 0 && Convert.ToInt32(gvTCondition.DataKeys[0].Value) != -1)
                    {
                        btnDeleteTCondition.Visible = true;
                    }
                    else
                    {
                        btnDeleteTCondition.Visible = false;
                    }

                    if (dv[0]["ALLOW_EDIT"].ToString() == "T" && gvTCondition.Rows.Count > 0 && Convert.ToInt32(gvTCondition.DataKeys[0].Value) != -1)
                    {
                        btnUpdateTCondition.Visible = true;
                    }
                    else
                    {
                        btnUpdateTCondition.Visible = false;
                    }
                }
            }

            // Outside the ADM group, Singapore users see the export-disabled flag but cannot
            // change it.
            if (EPayrollSession.sGroupId != "ADM" && EPayrollSession.Country == "SINGAPORE")
            {
                for (int i = 0; i < gvTHeader.Rows.Count; i++)
                {
                    CheckBox chkIsExportDisabled = (CheckBox)gvTHeader.Rows[i].FindControl("chkIsExportDisabled");
                    chkIsExportDisabled.Enabled = false;
                }
            }
            // The SQL script export is shown only to the SUPPORT user id.
            if (EPayrollSession.sUserId.ToUpper().Trim() == "SUPPORT")
            {
                btnExportSql.Visible = true;
            }
        }


        /// <summary>
        /// On every request, this marks the export button for full postback and highlights this
        /// page's menu link. On the first request, it empties the three grid caches and loads the
        /// headers, so stale pending rows from an earlier visit are discarded.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ScriptManager sm = ScriptManager.GetCurrent(this.Page);
            // The Excel export writes a file to the response, and an asynchronous UpdatePanel
            // postback cannot deliver a download, so this button posts back fully.
            sm.RegisterPostBackControl(this.btnExportExcel);

            BaseAdapter adapter = new BaseAdapter();
            HtmlAnchor hyperlink = (HtmlAnchor)((Page)this).Master.FindControl("node_350001_350004");
            hyperlink.Attributes.Add("class", "pressed");

            if (!Page.IsPostBack)
            {
                Session["tempexporttb"] = null;
                Session["tempexporttb2"] = null;
                Session["tempexporttb3"] = null;
                LoadgvTHeader();
            }
        }

        /// <summary>
        /// Runs after all control events, so UserAccess sees the grids as the handlers left them.
        /// </summary>
        protected void Page_PreRender(object sender, System.EventArgs e)
        {
            UserAccess();
        }

        /// <summary>
        /// Each header row's button toggles between Select and Hide. Select marks the row and opens
        /// the child panels, and the GridView then raises SelectedIndexChanged for the Select
        /// command. Hide clears the selection and empties both child grids.
        /// </summary>
        protected void gvTHeader_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Select")
            {
                // The caches are cleared before SelectedIndexChanged runs, so the newly selected
                // header's details and conditions are read from the service and not from the
                // previous header's tables.
                Session["tempexporttb2"] = null;
                Session["tempexporttb3"] = null;
                Button btn = (Button)e.CommandSource;
                gvTHeader.SelectedIndex = ((GridViewRow)btn.NamingContainer).RowIndex;
                // Changing the command name makes the next click on this button take the Hide
                // branch.
                btn.CommandName = "Hide";
                divChild1.Visible = true;
                divChild2.Visible = true;
            }
            else if (e.CommandName == "Hide")
            {
                Button btn = (Button)e.CommandSource;
                gvTHeader.SelectedIndex = -1;
                gvTDetail.DataSource = null;
                gvTDetail.DataBind();
                gvTCondition.DataSource = null;
                gvTCondition.DataBind();
                btn.CommandName = "Select";
                divChild1.Visible = false;
                divChild2.Visible = false;
            }
        }

        /// <summary>
        /// Loads the selected header's details and conditions. It resets every other row's button
        /// to Select so only one row shows Hide, and for Singapore enables Excel export only when
        /// the selected template is not flagged as export-disabled.
        /// </summary>
        protected void gvTHeader_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            LoadgvTDetail();
            LoadgvTCondition();
            for (int i = 0; i < gvTHeader.Rows.Count; i++)
            {
                if (i != gvTHeader.SelectedIndex)
                {
                    Button btn = (Button)gvTHeader.Rows[i].FindControl("Button1");
                    btn.CommandName = "Select";
                }

                //for SG only
                //add logic for export button to show only for non disabled file.
                if (i == gvTHeader.SelectedIndex && EPayrollSession.Country == "SINGAPORE")
                {

                    if (((CheckBox)gvTHeader.Rows[i].FindControl("chkIsExportDisabled")).Checked)
                        btnExportExcel.Enabled = false;
                    else
                        btnExportExcel.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Saves every real header row, then the footer row if one was typed. Key 0 rows come from
        /// btnAddTH_Click and are inserted; positive keys are updated; the -1 placeholder is
        /// skipped. The footer is inserted only when its name is not blank. The cache is then
        /// cleared and the grid reloaded from the service.
        /// </summary>
        protected void btnUpdateTHeader_Click(object sender, EventArgs e)
        {
            if (gvTHeader.Rows.Count > 0)
            {
                AccessToken accessToken = GetAccessToken();
                theaderBAL = new THeaderBALClient();

                for (int i = 0; i < gvTHeader.Rows.Count; i++)
                {
                    if (Convert.ToInt32(gvTHeader.DataKeys[i].Value) != -1)
                    {
                        THeader theader = new THeader();
                        theader.THName = ((TextBox)gvTHeader.Rows[i].FindControl("txtTHName")).Text;
                        theader.THTable = ((DropDownList)gvTHeader.Rows[i].FindControl("ddlTableName")).SelectedValue;

                        // IsDisabledFileExport is sent as "T" or "F" only for Singapore; elsewhere
                        // the entity's own value is left as it is.
                        if (EPayrollSession.Country == "SINGAPORE")
                            theader.IsDisabledFileExport = ((CheckBox)gvTHeader.Rows[i].FindControl("chkIsExportDisabled")).Checked ? "T" : "F";

                        if (Convert.ToInt32(gvTHeader.DataKeys[i].Value) != 0)
                        {
                            theader.THID = Convert.ToInt32(gvTHeader.DataKeys[i].Value);
                            theaderBAL.Update(theader, accessToken);
                        }
                        else
                        {
                            theaderBAL.Insert(ref theader, accessToken);
                        }
                    }
                }
                if (gvTHeader.FooterRow.Visible && ((TextBox)gvTHeader.FooterRow.FindControl("txtTHName")).Text.Trim() != string.Empty)
                {
                    THeader theader = new THeader();
                    theader.THName = ((TextBox)gvTHeader.FooterRow.FindControl("txtTHName")).Text;
                    theader.THTable = ((DropDownList)gvTHeader.FooterRow.FindControl("ddlTableName")).SelectedValue;
                    if (EPayrollSession.Country == "SINGAPORE")
                        theader.IsDisabledFileExport = ((CheckBox)gvTHeader.FooterRow.FindControl("chkIsExportDisabled")).Checked ? "T" : "F";

                    theaderBAL.Insert(ref theader, accessToken);
                }
                MsgBoxPayroll(((Page)this.Page), MessageIcon.Success, MsgBoxMessageType.Save);
                Session["tempexporttb"] = null;
                LoadgvTHeader();
            }
        }

        /// <summary>
        /// Deletes each header row whose chkSelect box is ticked, then clears the selection and all
        /// three caches, so no details or conditions of a removed header stay cached. The warning
        /// appears when nothing was ticked or the grid has no rows.
        /// </summary>
        protected void btnDeleteTHeader_Click(object sender, System.EventArgs e)
        {
            bool selected = false;
            if (gvTHeader.Rows.Count > 0)
            {
                AccessToken accessToken = GetAccessToken();
                theaderBAL = new THeaderBALClient();

                for (int i = 0; i < gvTHeader.Rows.Count; i++)
                {

                    if (((CheckBox)gvTHeader.Rows[i].FindControl("chkSelect")).Checked)
                    {
                        // DataKeys holds one entry per bound row, so the key is read from the same
                        // index as the ticked row.
                        DataKey key = gvTHeader.DataKeys[i];
                        if (key != null)
                        {
                            THeader theader = new THeader();
                            theader.THID = Convert.ToInt32(key.Value);
                            theader.THName = ((TextBox)gvTHeader.Rows[i].FindControl("txtTHName")).Text;
                            theaderBAL.Delete(theader, accessToken);
                        }

                        selected = true;
                    }
                }
                gvTHeader.SelectedIndex = -1;
                Session["tempexporttb"] = null;
                Session["tempexporttb2"] = null;
                Session["tempexporttb3"] = null;
                LoadgvTHeader();
            }

            if (!selected)
            {
                MsgBoxPayroll(((Page)this.Page), MessageIcon.Warning, "No Row Selected.", false, null);
            }
            else
            {
                MsgBoxPayroll(((Page)this.Page), MessageIcon.Success, "Row Deleted.", false, null);
            }
        }

        /// <summary>
        /// Validates and saves the detail grid for the selected header. Headers not yet saved (key
        /// 0) are inserted first to obtain a THID. Existing details are then updated or inserted,
        /// the footer row is inserted, and the header, detail and condition grids are reloaded.
        /// </summary>
        protected void btnUpdateTDetail_Click(object sender, EventArgs e)
        {
            if (gvTDetail.Rows.Count > 0)
            {
                AccessToken accessToken = GetAccessToken();
                int THID = -1;
                int intlength = 0;

                string headerName = ((TextBox)gvTHeader.SelectedRow.FindControl("txtTHName")).Text;

                // Unless the header name contains ALW_EMPTY (case-sensitive), every detail needs a
                // table name. Only the footer row is checked while the footer is visible;
                // otherwise every row is.
                if (!headerName.Contains("ALW_EMPTY"))
                {
                    if (gvTDetail.FooterRow.Visible)
                    {
                        DropDownList ddlTablename = (DropDownList)gvTDetail.FooterRow.FindControl("ddlTDTableName");
                        if (ddlTablename.SelectedValue == string.Empty)
                        {
                            MsgBoxPayroll(((Page)this.Page), MessageIcon.Error, "Table Name cannot be blank.", false, null);
                            return;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < gvTDetail.Rows.Count; i++)
                        {
                            DropDownList ddlTablename = (DropDownList)gvTDetail.Rows[i].FindControl("ddlTDTableName");

                            if (ddlTablename.SelectedValue == string.Empty)
                            {
                                MsgBoxPayroll(((Page)this.Page), MessageIcon.Error, "Table Name cannot be blank.", false, null);
                                return;
                            }
                        }
                    }
                }

                // 2018-02-08 Validation
                // Prompt error message when column name is blank for table name P_HTRX and TABLE_REF
                string strMsg = "Column name cannot be blank.\r\n===========================\r\n\r\n\r\n\r\n";
                bool hasWrongSetup = false;
                string PayrollImportName = ((TextBox)gvTHeader.SelectedRow.Cells[1].FindControl("txtTHName")).Text;

                for (int i = 0; i < gvTDetail.Rows.Count; i++)
                {
                    string columnName = ((DropDownList)gvTDetail.Rows[i].FindControl("ddlTDColumnName")).SelectedValue.Trim();
                    string tableName = ((DropDownList)gvTDetail.Rows[i].FindControl("ddlTDTableName")).SelectedValue.Trim();
                    string excelColumn = ((TextBox)gvTDetail.Rows[i].FindControl("txtTDExternalColumnName")).Text.Trim();

                    // P_HTRX and TABLE_REF details must name a column unless the header name
                    // contains GENERAL PAYROLL or API, compared in upper case. Each failing row is
                    // listed by its spreadsheet-style letter and has cell 2 painted red.
                    if ((tableName == "P_HTRX" ||
                            tableName == "TABLE_REF") &&
                            (columnName == string.Empty && !PayrollImportName.ToUpper().Contains("GENERAL PAYROLL") && !PayrollImportName.ToUpper().Contains("API")))
                    {
                        hasWrongSetup = true;
                        // GetColumnName turns the row index into a spreadsheet letter. For
                        // example, the first row is "A" and the 28th row (index 27) is "AB",
                        // followed by its external column when one is given.
                        strMsg += "Sequence: " + GetColumnName(i) +
                                    (excelColumn != string.Empty ? " - External Column: " + excelColumn + "\r\n" : "\r\n");
                        gvTDetail.Rows[i].Cells[2].BackColor = System.Drawing.Color.Red;
                           
                    }
                }

                // 2018-02-08 error msg
                if (hasWrongSetup)
                {
                    MsgBoxPayroll(((Page)this.Page), MessageIcon.Error, strMsg, 450, 300, false);
                }
                else
                {
                    // A header added with btnAddTH_Click and never saved still has key 0, so it is
                    // inserted here and the THID filled in by Insert is used for every detail.
                    if (Convert.ToInt32(gvTHeader.SelectedDataKey.Value) == 0)
                    {
                        theaderBAL = new THeaderBALClient();

                        THeader theader = new THeader();
                        theader.THName = headerName;
                        theaderBAL.Insert(ref theader, accessToken);

                        THID = theader.THID;
                    }
                    else
                    {
                        THID = Convert.ToInt32(gvTHeader.SelectedDataKey.Value);
                    }

                    tdetailBAL = new TDetailBALClient();
                    for (int i = 0; i < gvTDetail.Rows.Count; i++)
                    {
                        // Rows keyed -1 are skipped. Key 0 marks a pending row from
                        // btnAddTDetail_Click that is inserted; any other key is updated.
                        if (Convert.ToInt32(gvTDetail.DataKeys[i].Value) != -1)
                        {
                            intlength = 0;
                            // TryParse leaves the length at 0 when the box is blank or not a
                            // number.
                            int.TryParse(((TextBox)gvTDetail.Rows[i].FindControl("txtTDLength")).Text, out intlength);
                            tdetail = new TDetail();
                            tdetail.Category.ID = int.Parse(((DropDownList)gvTDetail.Rows[i].FindControl("ddlMapping")).SelectedValue);
                            tdetail.TDColumnType = ((TextBox)gvTDetail.Rows[i].FindControl("txtTDColumnType")).Text;
                            tdetail.TDColumnName = ((DropDownList)gvTDetail.Rows[i].FindControl("ddlTDColumnName")).SelectedValue;
                            //2015-05-15
                            if (tdetail.TDColumnType.Contains("datetime"))
                            {
                                // Datetime columns take their format from the date-format dropdown
                                // and other types from the free-text box, matching which control
                                // LoadgvTDetail shows.
                                tdetail.TDFormat = ((DropDownList)gvTDetail.Rows[i].FindControl("dllDateFormat")).SelectedValue;
                            }
                            else
                            {
                                tdetail.TDFormat = ((TextBox)gvTDetail.Rows[i].FindControl("txtTDFormat")).Text;
                            }
                            tdetail.TDExternalColumnName = ((TextBox)gvTDetail.Rows[i].FindControl("txtTDExternalColumnName")).Text;
                            tdetail.TDFormula = ((TextBox)gvTDetail.Rows[i].FindControl("txtTDFormula")).Text;
                            tdetail.TDLength = intlength;
                            tdetail.TDTableName = ((DropDownList)gvTDetail.Rows[i].FindControl("ddlTDTableName")).SelectedValue;
                            tdetail.THeader.THID = THID;

                            if (Convert.ToInt32(gvTDetail.DataKeys[i].Value) != 0)
                            {
                                tdetail.TDID = Convert.ToInt32(gvTDetail.DataKeys[i].Value);
                                tdetailBAL.Update(tdetail, accessToken);
                            }
                            else
                            {
                                tdetailBAL.Insert(ref tdetail, accessToken);
                            }
                        }
                    }
                    // A visible footer row is always inserted as a new detail, after the grid
                    // rows.
                    if (gvTDetail.FooterRow.Visible)
                    {

                        intlength = 0;
                        string intMapping = "0";
                        int.TryParse(((TextBox)gvTDetail.FooterRow.FindControl("txtTDLength")).Text, out intlength);
                        tdetail = new TDetail();
                        // A blank mapping choice in the footer is saved as category ID 0.
                        if (((DropDownList)gvTDetail.FooterRow.FindControl("ddlMapping")).SelectedValue == string.Empty)
                            intMapping = "0";
                        else
                            intMapping = ((DropDownList)gvTDetail.FooterRow.FindControl("ddlMapping")).SelectedValue;

                        tdetail.Category.ID = int.Parse(intMapping);
                        tdetail.TDColumnType = ((TextBox)gvTDetail.FooterRow.FindControl("txtTDColumnType")).Text;
                        tdetail.TDColumnName = ((DropDownList)gvTDetail.FooterRow.FindControl("ddlTDColumnName")).SelectedValue;
                        //2015-05-15
                        if (tdetail.TDColumnType.Contains("datetime"))
                        {
                            tdetail.TDFormat = ((DropDownList)gvTDetail.FooterRow.FindControl("dllDateFormat")).SelectedValue;
                        }
                        else
                        {
                            tdetail.TDFormat = ((TextBox)gvTDetail.FooterRow.FindControl("txtTDFormat")).Text;
                        }
                        tdetail.TDExternalColumnName = ((TextBox)gvTDetail.FooterRow.FindControl("txtTDExternalColumnName")).Text;
                        tdetail.TDFormula = ((TextBox)gvTDetail.FooterRow.FindControl("txtTDFormula")).Text;
                        tdetail.TDLength = intlength;
                        tdetail.TDTableName = ((DropDownList)gvTDetail.FooterRow.FindControl("ddlTDTableName")).SelectedValue;
                        tdetail.THeader.THID = THID;
                        tdetailBAL.Insert(ref tdetail, accessToken);
                    }

                    MsgBoxPayroll(((Page)this.Page), MessageIcon.Success, MsgBoxMessageType.Save);
                    // When the header was inserted above, the header grid is reloaded and the row
                    // whose key equals the new THID is selected again, so the detail grids stay
                    // with that header.
                    if (Convert.ToInt32(gvTHeader.SelectedDataKey.Value) == 0)
                    {
                        Session["tempexporttb"] = null;
                        LoadgvTHeader();

                        for (int j = 0; j < gvTHeader.Rows.Count; j++)
                        {
                            if (Convert.ToInt32(gvTHeader.DataKeys[j].Value) == THID)
                            {
                                gvTHeader.SelectedIndex = j;
                            }
                        }
                    }
                    // Both child caches are cleared so the reload shows the saved rows with their
                    // real keys.
                    Session["tempexporttb2"] = null;
                    LoadgvTDetail();
                    Session["tempexporttb3"] = null;
                    LoadgvTCondition();
                }                
            }
        }

        /// <summary>
        /// Deletes every detail row whose chkSelect box is ticked, by its TDID, then reloads the
        /// detail grid from the service.
        /// </summary>
        protected void btnDeleteTDetail_Click(object sender, System.EventArgs e)
        {
            bool selected = false;
            if (gvTDetail.Rows.Count > 0)
            {
                AccessToken accessToken = GetAccessToken();

                tdetailBAL = new TDetailBALClient();

                for (int i = 0; i < gvTDetail.Rows.Count; i++)
                {

                    if (((CheckBox)gvTDetail.Rows[i].FindControl("chkSelect")).Checked)
                    {
                        tdetail = new TDetail();
                        tdetail.TDID = Convert.ToInt32(gvTDetail.DataKeys[i].Value);
                        tdetailBAL.Delete(tdetail, accessToken);
                        selected = true;
                    }
                }

                Session["tempexporttb2"] = null;
                LoadgvTDetail();
            }

            if (!selected)
            {
                MsgBoxPayroll(((Page)this.Page), MessageIcon.Warning, "No Row Selected.", false, null);
            }
            else
            {
                MsgBoxPayroll(((Page)this.Page), MessageIcon.Warning, "Row Deleted.", false, null);
            }
        }

        /// <summary>
        /// When a detail row's table changes, the column dropdown in cell 2 of the same row is
        /// refilled with that table's columns from LoadColumn.
        /// </summary>
        protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
        {
            DropDownList ddl1 = (DropDownList)sender;
            // Two Parent steps lead from the dropdown through its cell to the GridViewRow.
            GridViewRow row = (GridViewRow)ddl1.Parent.Parent;
            DropDownList ddl2 = (DropDownList)row.Cells[2].FindControl("ddlTDColumnName");
            ddl2.DataSource = LoadColumn(ddl1.SelectedValue.Trim());
            ddl2.DataBind();
        }

        /// <summary>
        /// When a detail row's column changes, this refills the mapping dropdown and copies the
        /// column name into the external column box. It fills the type and length boxes from the
        /// database and switches between the date-format dropdown and the format box. For EXRATE,
        /// the relabelled choices such as "CURR(Source)" are mapped back to CURR, EX_RATE, EXCODE
        /// and PERIOD before the type and length lookups. The cell indices (1 table, 3 type, 4
        /// mapping, 5 format, 7 length, 8 external name) must match the grid's column order.
        /// </summary>
        protected void ddlTDColumnName_SelectedIndexChanged(object sender, EventArgs e)
        {
            ret = new SQLBALClient();
            try
            {
                DropDownList ddlColumnName = (DropDownList)sender;
                AccessToken accessToken = GetAccessToken();
                string columnselected = ddlColumnName.SelectedValue;
                GridViewRow row = (GridViewRow)ddlColumnName.Parent.Parent;
                string tablename = ((DropDownList)row.Cells[1].FindControl("ddlTDTableName")).SelectedValue;
                DropDownList ddl1 = (DropDownList)row.Cells[4].FindControl("ddlMapping");
                // LoadCategory reads the selected header's type, so the mapping choices depend on
                // both the header and the chosen column.
                DataTable dt = LoadCategory(tablename, columnselected);

                ddl1.DataSource = dt;
                ddl1.SelectedIndex = -1;
                ddl1.DataBind();

                TextBox txtexternalcolumn = (TextBox)row.Cells[8].FindControl("txtTDExternalColumnName");
                // The external spreadsheet column defaults to the selected column name, which is
                // the relabelled text for EXRATE columns.
                txtexternalcolumn.Text = columnselected;

                // Exchange rate saving chinese text problem 2015-12-30
                if (tablename == "EXRATE" && columnselected.ToUpper() == "CURR(SOURCE)")
                {
                    ((TextBox)row.Cells[3].FindControl("txtTDColumnType")).Text = ret.LoadColumnDataType("CURR", tablename, EPayrollSession.sProfileID, accessToken);
                    ((TextBox)row.Cells[7].FindControl("txtTDLength")).Text = ret.LoadColumnLength("CURR", tablename, accessToken).ToString();
                }
                else if (tablename == "EXRATE" && columnselected.ToUpper() == "EX_RATE(RATE)")
                {
                    ((TextBox)row.Cells[3].FindControl("txtTDColumnType")).Text = ret.LoadColumnDataType("EX_RATE", tablename, EPayrollSession.sProfileID, accessToken);
                    ((TextBox)row.Cells[7].FindControl("txtTDLength")).Text = ret.LoadColumnLength("EX_RATE", tablename, accessToken).ToString();
                }
                else if (tablename == "EXRATE" && columnselected.ToUpper() == "EXCODE(TARGET)")
                {
                    ((TextBox)row.Cells[3].FindControl("txtTDColumnType")).Text = ret.LoadColumnDataType("EXCODE", tablename, EPayrollSession.sProfileID, accessToken);
                    ((TextBox)row.Cells[7].FindControl("txtTDLength")).Text = ret.LoadColumnLength("EXCODE", tablename, accessToken).ToString();
                }
                else if (tablename == "EXRATE" && columnselected.ToUpper() == "PERIOD(PERIOD)")
                {
                    ((TextBox)row.Cells[3].FindControl("txtTDColumnType")).Text = ret.LoadColumnDataType("PERIOD", tablename, EPayrollSession.sProfileID, accessToken);
                    ((TextBox)row.Cells[7].FindControl("txtTDLength")).Text = ret.LoadColumnLength("PERIOD", tablename, accessToken).ToString();
                }
                else
                {
                    ((TextBox)row.Cells[3].FindControl("txtTDColumnType")).Text = ret.LoadColumnDataType(columnselected, tablename, EPayrollSession.sProfileID, accessToken);
                    ((TextBox)row.Cells[7].FindControl("txtTDLength")).Text = ret.LoadColumnLength(columnselected, tablename, accessToken).ToString();
                }
                
                // 2015-05-15
                if (((TextBox)row.Cells[3].FindControl("txtTDColumnType")).Text.Contains("datetime"))
                {
                    ((DropDownList)row.Cells[5].FindControl("dllDateFormat")).Visible = true;
                    ((TextBox)row.Cells[5].FindControl("txtTDFormat")).Visible = false;
                }
                else
                {
                    ((DropDownList)row.Cells[5].FindControl("dllDateFormat")).Visible = false;
                    ((TextBox)row.Cells[5].FindControl("txtTDFormat")).Visible = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ret = null;
            }
        }
        /// <summary>
        /// Saves the condition grid for the selected header. Key 0 rows are inserted, positive keys
        /// updated and -1 placeholders skipped. A header that is still unsaved is inserted first so
        /// its new THID can be used.
        /// </summary>
        protected void btnUpdateTCondition_Click(object sender, EventArgs e)
        {
            if (gvTCondition.Rows.Count > 0)
            {
                AccessToken accessToken = GetAccessToken();
                int THID = -1;

                // The selected index is kept because reloading the header grid after inserting a
                // new header would otherwise lose the selection.
                int selectedIndex = gvTHeader.SelectedIndex;
                if (Convert.ToInt32(gvTHeader.SelectedDataKey.Value) == 0)
                {
                    theaderBAL = new THeaderBALClient();

                    THeader theader = new THeader();
                    theader.THName = ((TextBox)gvTHeader.SelectedRow.FindControl("txtTHName")).Text;
                    theaderBAL.Insert(ref theader, accessToken);

                    THID = theader.THID;
                }
                else
                {
                    THID = Convert.ToInt32(gvTHeader.SelectedDataKey.Value);
                }

                tconditionBAL = new TConditionBALClient();
                for (int i = 0; i < gvTCondition.Rows.Count; i++)
                {
                    if (Convert.ToInt32(gvTCondition.DataKeys[i].Value) != -1)
                    {
                        tcondition = new TCondition();
                        tcondition.TCName = ((TextBox)gvTCondition.Rows[i].FindControl("txtTCName")).Text;
                        tcondition.Value = ((TextBox)gvTCondition.Rows[i].FindControl("txtCondition")).Text;
                        tcondition.THeader.THID = THID;

                        if (Convert.ToInt32(gvTCondition.DataKeys[i].Value) != 0)
                        {
                            tcondition.TCID = Convert.ToInt32(gvTCondition.DataKeys[i].Value);
                            tconditionBAL.Update(tcondition, accessToken);
                        }
                        else
                        {
                            tconditionBAL.Insert(ref tcondition, accessToken);
                        }
                    }
                }

                // A visible footer is inserted as a new condition with no check for empty text.
                if (gvTCondition.FooterRow.Visible)
                {
                    tcondition = new TCondition();
                    tcondition.TCName = ((TextBox)gvTCondition.FooterRow.FindControl("txtTCName")).Text;
                    tcondition.Value = ((TextBox)gvTCondition.FooterRow.FindControl("txtCondition")).Text;
                    tcondition.THeader.THID = THID;
                    tconditionBAL.Insert(ref tcondition, accessToken);
                }
                MsgBoxPayroll(((Page)this.Page), MessageIcon.Success, MsgBoxMessageType.Save);

                if (Convert.ToInt32(gvTHeader.SelectedDataKey.Value) == 0)
                {
                    Session["tempexporttb"] = null;
                    LoadgvTHeader();
                    gvTHeader.SelectedIndex = selectedIndex;
                }

                Session["tempexporttb2"] = null;
                LoadgvTDetail();
                Session["tempexporttb3"] = null;
                LoadgvTCondition();
            }
        }

        /// <summary>
        /// Deletes each condition row whose chkSelect box is ticked, then reloads the condition
        /// grid from the service.
        /// </summary>
        protected void btnDeleteTCondition_Click(object sender, System.EventArgs e)
        {
            bool selected = false;
            if (gvTCondition.Rows.Count > 0)
            {
                AccessToken accessToken = GetAccessToken();
                tconditionBAL = new TConditionBALClient();

                for (int i = 0; i < gvTCondition.Rows.Count; i++)
                {

                    if (((CheckBox)gvTCondition.Rows[i].FindControl("chkSelect")).Checked)
                    {
                        tcondition = new TCondition();
                        tcondition.TCID = Convert.ToInt32(gvTCondition.DataKeys[i].Value);
                        tcondition.TCName = ((TextBox)gvTCondition.Rows[i].FindControl("txtTCName")).Text;
                        tconditionBAL.Delete(tcondition, accessToken);
                        selected = true;
                    }
                }

                Session["tempexporttb3"] = null;
                LoadgvTCondition();
            }

            if (!selected)
            {
                MsgBoxPayroll(((Page)this.Page), MessageIcon.Warning, "No Row Selected.", false, null);
            }
            else
            {
                MsgBoxPayroll(((Page)this.Page), MessageIcon.Warning, "Row Deleted.", false, null);
            }
        }

        /// <summary>
        /// Discards pending header rows by clearing the cache and reloading from the service.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Session["tempexporttb"] = null;
            LoadgvTHeader();
        }

        /// <summary>
        /// Discards pending detail rows by clearing the detail cache and reloading from the
        /// service.
        /// </summary>
        protected void Button4_Click(object sender, EventArgs e)
        {
            Session["tempexporttb2"] = null;
            LoadgvTDetail();
        }

        /// <summary>
        /// Discards pending condition rows by clearing the condition cache and reloading from the
        /// service.
        /// </summary>
        protected void Button5_Click(object sender, EventArgs e)
        {
            Session["tempexporttb3"] = null;
            LoadgvTCondition();
        }

        /// <summary>
        /// The first click only reveals the footer row. A later click, while the footer is visible,
        /// moves the footer's name into the cached header table as a pending row with key 0 and
        /// rebinds. Nothing is saved until btnUpdateTHeader_Click.
        /// </summary>
        protected void btnAddTH_Click(object sender, EventArgs e)
        {
            if (gvTHeader.FooterRow.Visible)
            {
                DataTable dt = (DataTable)Session["tempexporttb"];
                DataRow dr = dt.NewRow();
                dr[0] = "0";
                dr[1] = ((TextBox)gvTHeader.FooterRow.FindControl("txtTHName")).Text;
                // The cached table always has at least one row here, since LoadgvTHeader adds the
                // -1 placeholder to it when empty. That placeholder is removed before the first
                // real row is added.
                if (Convert.ToInt32(dt.Rows[0][0]) == -1)
                {
                    dt.Rows.RemoveAt(0);
                }

                dt.Rows.Add(dr);
                Session["tempexporttb"] = dt;
                LoadgvTHeader();
            }

            // The footer stays visible after rebinding, so another row can be typed straight away.
            btnUpdateTHeader.Visible = true;
            btnCancelTH.Visible = true;
            gvTHeader.FooterRow.Visible = true;
        }

        /// <summary>
        /// For a selected header whose name contains DYNAMIC, this asks the detail service to
        /// generate the template's columns for the login year, then reloads the detail grid from
        /// the service.
        /// </summary>
        protected void btnGenerateColumn_Click(object sender, EventArgs e)
        {
            tdetailBAL = new TDetailBALClient();
            if (gvTHeader.SelectedDataKey == null)
            {
                MsgBoxPayroll(((Page)this.Page), MessageIcon.Warning, "Please Select Template Header First.", false, null);
            }
            else
            {
                TextBox text = (TextBox)gvTHeader.Rows[gvTHeader.SelectedIndex].FindControl("txtTHName");
                if (!text.Text.ToUpper().Trim().Contains("DYNAMIC"))
                {
                    MsgBoxPayroll(((Page)this.Page), MessageIcon.Warning, "Generate column is only for dynamic import allowance.", false, null);
                }
                else
                {
                    Period period = new Period();
                    period.Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
                    THeader theader = new THeader();
                    theader.THID = Convert.ToInt32(gvTHeader.SelectedDataKey.Value);
                    AccessToken accessToken = GetAccessToken();
                    tdetailBAL.GenerateDynamicTemplate(theader, period, accessToken);
                    Session["tempexporttb2"] = null;
                    MsgBoxPayroll(((Page)this.Page), MessageIcon.Info, "Column Generated.", false, null);
                    LoadgvTDetail();
                }
            }
        }
        /// <summary>
        /// Like btnAddTH_Click: the first click shows the footer, and later clicks copy the
        /// footer's fields into the cached detail table as a pending row keyed 0 for the selected
        /// header. Nothing is saved until btnUpdateTDetail_Click.
        /// </summary>
        protected void btnAddTDetail_Click(object sender, EventArgs e)
        {
            if (gvTDetail.FooterRow.Visible)
            {
                int intlength = 0;
                int.TryParse(((TextBox)gvTDetail.FooterRow.FindControl("txtTDLength")).Text, out intlength);

                DataTable dt = (DataTable)Session["tempexporttb2"];
                DataRow dr = dt.NewRow();
                // Column positions follow the detail table layout that LoadgvTDetail's placeholder
                // also uses: 0 key, 1 header id, 2 table, 3 column, 4 type, 5 format, 6 formula, 7
                // length, 8 external name, 9 mapping.
                dr[0] = "0";
                dr[1] = Convert.ToInt32(gvTHeader.SelectedDataKey.Value);
                dr[2] = ((DropDownList)gvTDetail.FooterRow.FindControl("ddlTDTableName")).SelectedValue;
                dr[3] = ((DropDownList)gvTDetail.FooterRow.FindControl("ddlTDColumnName")).SelectedValue;
                dr[4] = ((TextBox)gvTDetail.FooterRow.FindControl("txtTDColumnType")).Text;
                dr[6] = ((TextBox)gvTDetail.FooterRow.FindControl("txtTDFormula")).Text;
                dr[7] = intlength;
                dr[8] = ((TextBox)gvTDetail.FooterRow.FindControl("txtTDExternalColumnName")).Text;
                // An empty mapping dropdown stores 0; otherwise its selected value is parsed as
                // the mapping id.
                if (((DropDownList)gvTDetail.FooterRow.FindControl("ddlMapping")).Items.Count > 0)
                {
                    dr[9] = int.Parse(((DropDownList)gvTDetail.FooterRow.FindControl("ddlMapping")).SelectedValue);
                }
                else
                {
                    dr[9] = 0;
                }

                //2015-05-15
                if (((TextBox)gvTDetail.FooterRow.FindControl("txtTDColumnType")).Text.Contains("datetime"))
                {
                    ((DropDownList)gvTDetail.FooterRow.FindControl("dllDateFormat")).Visible = true;
                    dr[5] = ((DropDownList)gvTDetail.FooterRow.FindControl("dllDateFormat")).SelectedValue;
                }
                else
                {
                    ((DropDownList)gvTDetail.FooterRow.FindControl("dllDateFormat")).Visible = false;
                    ((TextBox)gvTDetail.FooterRow.FindControl("txtTDFormat")).Visible = true;
                    dr[5] = ((TextBox)gvTDetail.FooterRow.FindControl("txtTDFormat")).Text;
                }

                // The -1 placeholder at index 0 is dropped so it does not sit among real rows.
                if (Convert.ToInt32(dt.Rows[0][0]) == -1)
                {
                    dt.Rows.RemoveAt(0);
                }

                dt.Rows.Add(dr);
                Session["tempexporttb2"] = dt;
                LoadgvTDetail();
            }

            btnUpdateTDetail.Visible = true;
            btnCancelTD.Visible = true;
            gvTDetail.FooterRow.Visible = true;
        }

        /// <summary>
        /// Like btnAddTH_Click for conditions: a visible footer's name and condition become a
        /// pending row keyed 0 for the selected header, stored in the tempexporttb3 cache.
        /// </summary>
        protected void btnAddTCondition_Click(object sender, EventArgs e)
        {
            if (gvTCondition.FooterRow.Visible)
            {
                DataTable dt = (DataTable)Session["tempexporttb3"];
                DataRow dr = dt.NewRow();
                dr[0] = "0";
                dr[1] = Convert.ToInt32(gvTHeader.SelectedDataKey.Value);
                dr[2] = ((TextBox)gvTCondition.FooterRow.FindControl("txtTCName")).Text;
                dr[3] = ((TextBox)gvTCondition.FooterRow.FindControl("txtCondition")).Text;

                if (Convert.ToInt32(dt.Rows[0][0]) == -1)
                {
                    dt.Rows.RemoveAt(0);
                }

                dt.Rows.Add(dr);
                Session["tempexporttb3"] = dt;
                LoadgvTCondition();
            }

            btnUpdateTCondition.Visible = true;
            btnCancelTC.Visible = true;
            gvTCondition.FooterRow.Visible = true;
        }

        /// <summary>
        /// Requires a selected header, loads its external column names in order and writes them
        /// across the first row of a new one-sheet workbook. SaveExcel then sends the workbook as a
        /// download.
        /// </summary>
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            tdetailBAL = new TDetailBALClient();
            if (gvTHeader.SelectedDataKey == null)
            {
                MsgBoxPayroll(((Page)this.Page), MessageIcon.Warning, "Please select Template Header First.", false, null);
            }
            else
            {
                Period period = new Period();
                period.Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
                THeader theader = new THeader();
                theader.THID = Convert.ToInt32(gvTHeader.SelectedDataKey.Value);
                AccessToken accessToken = GetAccessToken();
                DataSet ds = tdetailBAL.LoadTdExternalColumnNamebyTheader(theader, accessToken);
                if (ds.Tables.Count > 0)
                {
                    // FlexCel rows and columns are 1-based, so the names start at row 1, column 1.
                    FlexCel.Core.ExcelFile xls = new FlexCel.XlsAdapter.XlsFile();
                    xls.NewFile(1);
                    int columnIndex = 1;
                    foreach (DataRow r in ds.Tables[0].Rows)
                    {
                        // For example, three names A1, Emp No and Amount fill cells A1, B1 and C1
                        // of the header row.
                        xls.SetCellValue(1, columnIndex, r[0].ToString());
                        columnIndex++;
                    }

                    SaveExcel(xls, ds.Tables[0].Rows.Count);
                }
            }
        }

        /// <summary>
        /// Saves the workbook to memory and writes it to the response as an attachment named after
        /// the selected header. More than 250 columns switches to .xlsx, since the older .xls
        /// format allows only 256 columns. For example, 300 external columns produce an .xlsx file.
        /// </summary>
        private void SaveExcel(FlexCel.Core.ExcelFile xls, int ccount)
        {
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string strFileName = ((TextBox)gvTHeader.SelectedRow.Cells[1].FindControl("txtTHName")).Text + ((ccount > 250) ? ".xlsx" : ".xls");
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(ms, ((ccount > 250) ? FlexCel.Core.TFileFormats.Xlsx : FlexCel.Core.TFileFormats.Xls));
                    ms.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + strFileName);
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    Response.Flush();
                    // Response.End stops the request after the file is flushed, so nothing after
                    // this call in the page lifecycle reaches the client.
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Converts a 0-based index to a spreadsheet-style column label. 0 gives "A", 25 gives "Z",
        /// 26 gives "AA" and 52 gives "BA". A prefix letter is added only when the index reaches
        /// 26.
        /// </summary>
        public string GetColumnName(int index)
        {
            const string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            var value = "";

            // The prefix is letters[index / 26 - 1]; for 27 that is letters[0], "A".
            if (index >= letters.Length)
                value += letters[index / letters.Length - 1];

            // The last letter is letters[index % 26]; for 27 that is letters[1], "B", giving "AB".
            value += letters[index % letters.Length];

            return value;
        }

        /// <summary>
        /// Builds a SQL script that recreates the selected template and downloads it as the header
        /// name with a .sql extension.
        /// </summary>
        protected void btnExportSql_Click(object sender, EventArgs e)
        {
            tdetailBAL = new TDetailBALClient();
            if (gvTHeader.SelectedDataKey == null)
            {
                MsgBoxPayroll(((Page)this.Page), MessageIcon.Warning, "Please select Template Header First.", false, null);
            }
            else
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                Period period = new Period();
                period.Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
                THeader theader = new THeader();
                theader.THID = Convert.ToInt32(gvTHeader.SelectedDataKey.Value);
                // The header section must be generated first, because it fills theader.THName
                // through the ref parameter. The detail and process sections and the file name all
                // use that name.
                sb.AppendLine(this.GenerateTheaderSQL(ref theader));
                sb.AppendLine(this.GenerateTdetailSQL(theader));
                sb.AppendLine(this.GenerateTconditionPDetailPheaderPLogicSQL(theader));
                this.DownloadSqlScript(theader.THName + ".sql", sb.ToString());
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, and turns null
        /// into an empty string. For example, it's becomes it''s.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Loads all headers and finds the one whose THID matches. It copies that header's name
        /// into the ref parameter and returns an insert-or-update keyed on THName. When no header
        /// matches, it returns an empty string and THName is left unset.
        /// </summary>
        private string GenerateTheaderSQL(ref THeader theader)
        {
            // {0} is the header name and {1} its table. The script matches headers by name, not by
            // THID, so it can run against a database whose ids differ; GO ends the batch.
            string strTemplate = @"
        DECLARE @THNAME VARCHAR(MAX) SET @THNAME = N'{0}'

        --THEADER
        IF NOT EXISTS(SELECT * FROM THeader WHERE THName=@THNAME)
        BEGIN
        INSERT [dbo].[THeader] ([THName], [THTable]) VALUES (@THNAME, N'{1}')
        END
        ELSE
        BEGIN
        UPDATE [dbo].[THeader] SET [THName]=@THNAME, [THTable]=N'{1}'  WHERE [THName]=@THNAME
        END

        GO
            ";
            theaderBAL = new THeaderBALClient();
            DataTable dt = new DataTable();
            try
            {
                AccessToken accessToken = GetAccessToken();
                dt = theaderBAL.Load(accessToken).Tables[0];
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                theaderBAL = null;
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int intRow = 0; intRow < dt.Rows.Count; intRow++)
                {
                    if (dt.Rows[intRow]["THID"].ToString() == theader.THID.ToString())
                    {
                        theader.THName = dt.Rows[intRow]["THName"].ToString();
                        return string.Format(strTemplate, EscapeSql(theader.THName), EscapeSql(dt.Rows[intRow]["THTable"].ToString()));
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Returns a script that deletes all details of the header found by name and inserts one
        /// TDetail row for each current detail.
        /// </summary>
        private string GenerateTdetailSQL(THeader theader)
        {
            // The THID is looked up by header name inside the script, and the detail inserts are
            // placed in {1}.
            string strTemplate = @"
        DECLARE @THID INTEGER SET @THID = (SELECT TOP 1 THID from THeader where THName=N'{0}')

        IF EXISTS(SELECT * FROM TDetail WHERE THID=@THID) BEGIN DELETE FROM TDetail WHERE THID=@THID END

        IF NOT EXISTS(SELECT * FROM TDetail WHERE THID=@THID)
        BEGIN
        {1}
        END
            ";

            // {5} (TDLength) and {7} (TDMappingType) are written without quotes as numbers; the
            // other values go inside N'' literals and are escaped.
            string strInner = @"
        INSERT [dbo].[TDetail] ([THID], [TDTableName], [TDColumnName], [TDColumnType], [TDFormat], [TDFormula], [TDLength], [TDExternalColumnName], [TDMappingType]) 
        VALUES (@THID, N'{0}', N'{1}', N'{2}', N'{3}', N'{4}', {5}, N'{6}', {7})
            ";


            DataTable dt = this.LoadTDetail(theader);
            System.Text.StringBuilder sbInner = new System.Text.StringBuilder();
            string strTDSQL = string.Empty;
            for (int intRow = 0; intRow < dt.Rows.Count; intRow++)
            {
                DataRow dr = dt.Rows[intRow];
                // For example, a detail with table TABLE_REF, column AMT and length 10 produces
                // VALUES (@THID, N'TABLE_REF', N'AMT', ..., 10, ...).
                strTDSQL = string.Format(strInner, EscapeSql(dr["TDTableName"].ToString()), EscapeSql(dr["TDColumnName"].ToString()), EscapeSql(dr["TDColumnType"].ToString()), EscapeSql(dr["TDFormat"].ToString()), EscapeSql(dr["TDFormula"].ToString()), dr["TDLength"].ToString(), EscapeSql(dr["TDExternalColumnName"].ToString()), dr["TDMappingType"].ToString());
                sbInner.Append(strTDSQL);
            }
            return string.Format(strTemplate, EscapeSql(theader.THName), sbInner.ToString());
        }

        /// <summary>
        /// Builds the process records linked to the template from the first row returned by
        /// LoadAllByTHeaderID: the condition, the logic name, the process header and the process
        /// detail. Any further rows are ignored, and an empty result gives an empty string.
        /// </summary>
        private string GenerateTconditionPDetailPheaderPLogicSQL(THeader theader)
        {
            // Upserts the template's condition. Each script batch declares its own @THID, since
            // variables do not survive a GO.
            string strConditionTemplate = @"
        GO 

        DECLARE @THID INTEGER SET @THID = (SELECT TOP 1 THID from THeader where THName=N'{0}')
                               
        --TCONDITION
        IF NOT EXISTS(SELECT * FROM TCondition WHERE THID=@THID)
        BEGIN
        INSERT [dbo].[TCondition] ([THID],[TCNAME],[Condition])VALUES (@THID,'{1}','{2}')
        END
        ELSE
        BEGIN
        UPDATE [dbo].[TCondition] SET [TCNAME]='{1}',[Condition]='{2}' WHERE [THID]=@THID
        END
                               
        GO
                               
            ";

            // Upserts the process detail. PHID and TCID are looked up by name and header, so the
            // process header and condition sections must come before it.
            string strTemplate = @"
        DECLARE @THID INTEGER SET @THID = (SELECT TOP 1 THID from THeader where THName=N'{0}')
        DECLARE @PHID INTEGER SET @PHID = (SELECT TOP 1 PHID from PHeader where PHName = N'{1}')
        DECLARE @TCID INTEGER SET @TCID = (SELECT TOP 1 TCID FROM TCondition WHERE THID=@THID)
        DECLARE @EXTERNALTABLENAME VARCHAR(MAX) SET @EXTERNALTABLENAME = '{2}'

        --PDETAIL
        IF NOT EXISTS(SELECT * FROM PDetail WHERE PHID=@PHID)
        BEGIN
        INSERT [dbo].[PDetail] ([PHID],[TCID],[PDExternalTableName],[PDRun],[PDAutomated]) VALUES (@PHID,@TCID,@EXTERNALTABLENAME,{3},{4})
        END
        ELSE
        BEGIN
        UPDATE [dbo].[PDetail] SET [TCID]=@TCID,[PDExternalTableName]=@EXTERNALTABLENAME,[PDRun]={3},[PDAutomated]={4}  WHERE [PHID]=@PHID
        END

        GO

            ";

            // Upserts the process header by name, with its logic id looked up from PLogic by name,
            // so the PLogic section must come before it.
            string strPHeaderTemplate = @"
        DECLARE @PLID INTEGER SET @PLID = (SELECT PLID FROM PLogic WHERE PLName = '{2}')
        DECLARE @FILEPATH VARCHAR(MAX) SET @FILEPATH = N'{1}'
        DECLARE @PHNAME VARCHAR(MAX) SET @PHNAME = N'{0}'

        IF NOT EXISTS(SELECT * FROM PHEADER WHERE [PHNAME] =@PHNAME)
        BEGIN 
        INSERT [dbo].[PHeader] ([PHName], [PHFileName], [PLID], [PHRun], [PHAutomated]) VALUES (@PHNAME, @FILEPATH, @PLID, {3}, {4})
        END
        ELSE
        BEGIN
        UPDATE [dbo].[PHeader] SET [PHName]=@PHNAME, PHFileName=@FILEPATH, PLID=@PLID, PHRun={3}, PHAutomated={4} WHERE PHName=@PHNAME
        END

        GO

            ";
            // Inserts the logic name only when it does not exist yet.
            string strPLogicTemplate = @"
                
        IF NOT EXISTS (SELECT 1 FROM PLogic WHERE PLName = '{0}')
                
        BEGIN
        INSERT INTO PLogic VALUES ('{0}')
        END 
                
            ";

            PDetailService.PDetailBALClient pDetailBAL = new PDetailService.PDetailBALClient();
            DataTable dt = pDetailBAL.LoadAllByTHeaderID(theader, GetAccessToken()).Tables[0];

            if (dt != null && dt.Rows.Count > 0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // Appended in dependency order: condition, logic, process header, process detail.
                sb.AppendLine(string.Format(strConditionTemplate, EscapeSql(theader.THName), EscapeSql(dt.Rows[0]["TCName"].ToString()), EscapeSql(dt.Rows[0]["Condition"].ToString())));
                sb.AppendLine(string.Format(strPLogicTemplate, EscapeSql(dt.Rows[0]["PLName"].ToString())));
                // Boolean fields become 1 only when their text is "True", otherwise 0. The PlName
                // key resolves to the PLName column because DataRow column lookup falls back to a
                // case-insensitive match.
                sb.AppendLine(string.Format(strPHeaderTemplate, EscapeSql(dt.Rows[0]["PHName"].ToString()), EscapeSql(dt.Rows[0]["PHFileName"].ToString()), EscapeSql(dt.Rows[0]["PlName"].ToString()), dt.Rows[0]["PHRun"].ToString() == "True" ? "1" : "0", dt.Rows[0]["PHAutomated"].ToString() == "True" ? "1" : "0"));
                sb.AppendLine(string.Format(strTemplate, EscapeSql(theader.THName), EscapeSql(dt.Rows[0]["PHName"].ToString()), EscapeSql(dt.Rows[0]["PDExternalTableName"].ToString()), dt.Rows[0]["PDRun"].ToString() == "True" ? "1" : "0", dt.Rows[0]["PDAutomated"].ToString() == "True" ? "1" : "0"));
                return sb.ToString();
            }
            else
                return string.Empty;
        }


        /// <summary>
        /// Writes the script as UTF-8 bytes to the response as an attachment with an explicit
        /// length, then ends the request.
        /// </summary>
        protected void DownloadSqlScript(string fileName, string sqlContent)
        {
            try
            {
                // Convert Sql Content (String) to Bytes
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(sqlContent);

                Response.Clear();
                Response.ContentType = "application/octet-stream";
                Response.ContentEncoding = System.Text.Encoding.UTF8;
                //------------------------------------------
                //Write the file directly to the HTTP content output stream.
                //------------------------------------------

                Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                Response.AddHeader("Content-Length", bytes.Length.ToString());

                Response.BinaryWrite(bytes);

                Response.Flush();
                // Response.End throws ThreadAbortException to stop the request. That exception is
                // caught and ignored below, so it is not reported as an error.
                Response.End();

            }
            catch (System.Threading.ThreadAbortException)
            {
                //catch for Response.End()
            }
            catch (Exception ex)
            {
                // Any other failure is written into the response body as plain text.
                Response.Write("Error: " + ex.Message);
            }
        }

    }
}
