/*
 * Builds the employee, department and cost-centre filter for an IRAS dialog and turns the user's
 * choices into SQL pieces for the later report steps. BindEmployee fills two employee dropdowns
 * that act as a from/to range. DepartmentDataBind and CostCentreDataBind fill checkbox grids and
 * wire each row to client script. The GetSubString and Get...SP methods then read the range, the
 * checked rows and the grid DataKeys, so the grids must be bound on the same request first.
 * GetEmployeeListSP and the pay-code getters read and write the shared item field, which must be
 * assigned before they run, and report database failures through DbConn.ErrMsg in a message box.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Web.UI.WebControls;
    using CustomDropDown;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
    using Lorrerex.eSolution.ePayroll.IrasIr21.Class;


    /// <summary>
    /// Page behind the IRAS filter dialog; DbConn, empDT, CloseDB and MsgBoxPayroll come from
    /// EPayrollBasePage.
    /// </summary>
    public class IRASDialogFilter : EPayrollBasePage
    {
        protected DropDownList ddlSortBy;
        protected ePayrollDropDown ddlEmployeeFrom;
        protected ePayrollDropDown ddlEmployeeTo;
        protected DropDownList ddlBatchIndi;
        protected GridView gvDepartment;
        protected GridView gvCostCentre;
        /// <summary>
        /// Shared settings object used by the SQL builders and pay-code getters; BindEmployee and
        /// the data-bind methods take their own CommonClass argument instead.
        /// </summary>
        CommonClass item;


        /// <summary>
        /// Loads employees through CommonAdapter and puts the same list into both dropdowns. The
        /// query depends on ddlBatchIndi and item.sPARAM, and in the multi-company "ALL" case the
        /// lists of several companies are merged. On any adapter failure it shows the error and
        /// returns with the dropdowns unchanged.
        /// </summary>
        protected void BindEmployee(DropDownList ddl1, DropDownList ddl2, CommonClass item)
        {
            CommonAdapter a = new CommonAdapter();
            DataTable dtEmployee = new DataTable();
            bool result = false;

            // The chosen sort option reaches every adapter call below through item.
            item.SORTBY = ddlSortBy.SelectedValue;

            // With the multi-company option and company "ALL", employees are gathered from each
            // company that shares the session's registration number (UEN).
            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
            {
                DataTable dt_ems = new DataTable();
                List<DataRow> dt_remove = new List<DataRow>();

                // Only this branch copies the batch indicator into item; the single-company branch
                // below reads the dropdown directly.
                item.sBatchIndicator = ddlBatchIndi.SelectedValue;

                // Here and at the per-company failure below the connection is closed before
                // returning; the single-company failure further down returns without CloseDB.
                if (!a.LoadCompanyByUEN(ref DbConn, false, ref dt_ems, EPayrollSession.CompanyRegistrationNumber))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (dt_ems != null && dt_ems.Rows.Count > 0)
                {
                    for (int i = 0; i < dt_ems.Rows.Count; i++)
                    {
                        DataTable dt_emp = new DataTable();
                        // This overwrites the caller's item.sCompanyCode, so after the loop it
                        // holds the last company's code, not "ALL".
                        item.sCompanyCode = dt_ems.Rows[i]["CODE"].ToString().Trim();

                        // "A" selects the amendment queries, and item.sPARAM "A" then picks the
                        // appendix list over the IR8A adjustment list; any other batch value loads
                        // all employees.
                        if (ddlBatchIndi.SelectedValue == "A")
                        {
                            if (item.sPARAM == "A")
                            {
                                result = a.GetAmendmentEmployeeAppendix(ref DbConn, false, item, ref dt_emp);
                            }
                            else
                            {
                                result = a.GetAmendmentEmployeeIr8AAdjustment(ref DbConn, false, item, ref dt_emp);
                            }
                        }
                        else
                        {
                            result = a.GetAllEmployee(ref DbConn, false, item, ref dt_emp);
                        }

                        if (!result)
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        // The first company's schema is cloned so that Select on EMP_NO and Merge
                        // have columns to work with, even before any rows are collected.
                        if (dtEmployee == null || dtEmployee.Columns.Count == 0)
                        {
                            dtEmployee = dt_emp.Clone();
                        }

                        if (dt_emp != null && dt_emp.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dt_emp.Rows)
                            {
                                // An employee number already collected from an earlier company is
                                // dropped, so the first company wins. Example: company X gives
                                // E001 and E002, company Y gives E002 and E003; the result is
                                // E001, E002 (from X) and E003.
                                if (dtEmployee.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'").Length > 0)
                                {
                                    dt_remove.Add(dr);
                                }
                            }

                            // Rows are removed only after the scan, because removing from
                            // dt_emp.Rows inside the foreach would change the collection being
                            // enumerated.
                            if (dt_remove.Count > 0)
                            {
                                foreach (DataRow dr in dt_remove)
                                {
                                    dt_emp.Rows.Remove(dr);
                                }
                                dt_remove.Clear();
                            }

                            // Committing the removals means only the kept rows are appended by
                            // Merge.
                            dt_emp.AcceptChanges();

                        }

                        dtEmployee.Merge(dt_emp);

                    }
                }
            }
            else
            {
                if (ddlBatchIndi.SelectedValue == "A")
                {
                    if (item.sPARAM == "A")
                    {
                        result = a.GetAmendmentEmployeeAppendix(ref DbConn, false, item, ref dtEmployee);
                    }
                    else
                    {
                        result = a.GetAmendmentEmployeeIr8AAdjustment(ref DbConn, false, item, ref dtEmployee);
                    }
                }
                else
                {
                    result = a.GetAllEmployee(ref DbConn, false, item, ref dtEmployee);
                }
            }

            // In the "ALL" path this is the result of the last company queried; if the UEN lookup
            // returned no companies, result is still false and the error box is shown.
            if (!result)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }

            // Each row becomes the same item in both lists, with EMP_NO as the value and a display
            // text chosen by the session's display sequence.
            if (dtEmployee != null)
            {
                ddl1.Items.Clear();
                ddl2.Items.Clear();
                string empName = string.Empty;
                foreach (DataRow r in dtEmployee.Rows)
                {
                    if (EPayrollSession.EmployeeDisplaySequence == "1")
                    {
                        // Sequence "1" gives "Tan [E001]", "2" gives "Tan", and any other value
                        // gives "E001 [Tan]".
                        empName = r["EMP_NAME"].ToString().Trim() + " [" + r["EMP_NO"].ToString().Trim() + "]";
                    }
                    else if (EPayrollSession.EmployeeDisplaySequence == "2")
                    {
                        empName = r["EMP_NAME"].ToString().Trim();
                    }
                    else
                    {
                        empName = r["EMP_NO"].ToString().Trim() + " [" + r["EMP_NAME"].ToString().Trim() + "]";
                    }

                    string empNo = r["EMP_NO"].ToString().Trim();

                    // Text is upper-cased unless the session setting is "1"; the value (EMP_NO) is
                    // never changed.
                    if (EPayrollSession.IsNotAutoUpperCase != "1")
                    {
                        empName = empName.ToUpper();
                    }

                    ddl1.Items.Add(new ListItem(empName, empNo));
                    ddl2.Items.Add(new ListItem(empName, empNo));
                }
                // Selecting the last item in the "to" list makes the default range run from the
                // first employee to the last; with no rows this sets -1.
                ddl2.SelectedIndex = ddl2.Items.Count - 1;
            }
            else
            {
                ddl1.Items.Clear();
                ddl2.Items.Clear();
                MsgBoxPayroll(Page, MessageIcon.Warning, "Employee not found!");
            }
        }

        /// <summary>
        /// Binds gvDepartment from two sources: departments of employees active in the period (paid
        /// on or after dFromDate or with no last payment date, and hired by dToDate), and
        /// departments of employees recorded in IRAS_HIRED for item.sYear. With the multi-company
        /// option it then applies department descriptions from the dt_mco_version table.
        /// </summary>
        protected void DepartmentDataBind(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            String Query = "SELECT DISTINCT EMPLOYEE.DEPARTMENT_CODE,CODE.[Desc] FROM EMPLOYEE,CODE WHERE EMP_NO<>'' " +
                                item.sUquery + item.sUquery +
                                " AND (LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") +
                                "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR LAST_PAYMENT_DATE = '') AND HIRED_DATE <= '" +
                                item.dToDate.ToString("MM-dd-yyyy") + "' AND (Code = DEPARTMENT_CODE AND CODE.CATEGORY='DEP') " +
                                "GROUP BY EMPLOYEE.DEPARTMENT_CODE,CODE.[DESC] ORDER BY [DESC]";
            // OpenTable stores the result in DbConn.dbDataSet under "ucTempDept", which is read
            // back on the next step.
            if (!DbConn.OpenTable(Query, bWithTrans, "ucTempDept"))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            DataTable dtDept = DbConn.dbDataSet.Tables["ucTempDept"];

            DataTable dtHistryDept = new DataTable();
            Query =
                "SELECT DISTINCT EMPLOYEE.DEPARTMENT_CODE,CODE.[Desc] FROM EMPLOYEE,CODE,IRAS_HIRED WHERE \r\n"
                + " IRAS_HIRED.HIRED_DATE<= '" + item.dToDate.ToString("MM-dd-yyyy") + "'"
                + "\r\n AND IRAS_HIRED.IRYEAR = " + DbConn.ParamSyntax + "YEAR\r\n AND EMPLOYEE.EMP_NO <>''"
                + item.sXquery + item.sUquery
                + "\r\n AND Code = DEPARTMENT_CODE AND CODE.CATEGORY='DEP' \r\n AND EMPLOYEE.EMP_NO = IRAS_HIRED.EMP_NO  ";

            // The year goes in as a named parameter built from DbConn.ParamSyntax; a null year is
            // sent as an empty string.
            if (!DbConn.FillTable(Query, bWithTrans, ref dtHistryDept, new Dictionary<string, object> { { DbConn.ParamSyntax + "YEAR", item.sYear ?? "" } }))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }

            // The history rows are merged only when both tables have rows, so if the first query
            // returns nothing the IRAS_HIRED departments are not shown either.
            if (dtDept != null && dtDept.Rows.Count > 0 && dtHistryDept != null && dtHistryDept.Rows.Count > 0)
            {
                dtDept.Merge(dtHistryDept);
                // DefaultView.ToTable returns a new table in description order, which replaces
                // dtDept.
                dtDept.DefaultView.Sort = "[DESC] ASC";
                dtDept = dtDept.DefaultView.ToTable();
            }
            // dt_mco_version must already be in DbConn.dbDataSet; if it is missing or empty this
            // step does nothing.
            if (item.IsMcoVersion)
            {
                DataTable dt_minisry = DbConn.dbDataSet.Tables["dt_mco_version"];
                if (dt_minisry != null && dt_minisry.Rows.Count > 0)
                {

                    // For each row, an existing department with the same code is deleted and
                    // re-added with DEPARTMENT_DESC as its description; nothing is added while
                    // dtDept has no rows.
                    for (int i = 0; i < dt_minisry.Rows.Count; i++)
                    {
                        if (dtDept != null && dtDept.Rows.Count > 0)
                        {
                            if (dtDept != null && dtDept.Rows.Count > 0 && dtDept.Select("DEPARTMENT_CODE='" + dt_minisry.Rows[i]["DEPARTMENT_CODE"] + "'").Length > 0)
                            {
                                dtDept.Select("DEPARTMENT_CODE='" + dt_minisry.Rows[i]["DEPARTMENT_CODE"] + "'")[0].Delete();
                                // AcceptChanges after Delete removes the row physically, so the
                                // next Select on the same code no longer finds it.
                                dtDept.AcceptChanges();
                            }
                            DataRow dr = dtDept.NewRow();
                            dr["DEPARTMENT_CODE"] = dt_minisry.Rows[i]["DEPARTMENT_CODE"];
                            dr["Desc"] = dt_minisry.Rows[i]["DEPARTMENT_DESC"];
                            dtDept.Rows.Add(dr);
                        }

                        dtDept.AcceptChanges();

                    }

                    // Re-added rows sit at the end, so the table is sorted by description again
                    // before binding.
                    dtDept.DefaultView.Sort = "Desc ASC";
                    dtDept = dtDept.DefaultView.ToTable();

                }
            }
            gvDepartment.DataSource = dtDept;
            gvDepartment.DataBind();
        }

        /// <summary>
        /// Makes each data row highlight on hover and toggle its checkbox through the page's client
        /// function OnRowSelectCheckDepartment. The row index is passed as the argument, and both
        /// the row and the checkbox call it.
        /// </summary>
        protected void gvDepartment_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox chkSelect = (CheckBox)e.Row.FindControl("chkSelectedDepartment") as CheckBox;
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'");
                e.Row.Attributes.Add("onmouseout", "this.style.textDecoration='none';this.style.backgroundColor=''");
                e.Row.Attributes.Add("onclick", "OnRowSelectCheckDepartment(" + e.Row.RowIndex + ")");
                chkSelect.Attributes.Add("onclick", "OnRowSelectCheckDepartment(" + e.Row.RowIndex + ")");
            }
        }
        /// <summary>
        /// Registers a client array chkSelectedDepartment holding each row checkbox's ClientID in
        /// row order, so position n in the array matches the RowIndex that RowCreated passes for
        /// row n.
        /// </summary>
        protected void gvDepartment_PreRender(Object sender, EventArgs e)
        {
            System.Web.UI.ClientScriptManager cs = Page.ClientScript;
            foreach (GridViewRow dgi in this.gvDepartment.Rows)
            {
                CheckBox ctrl = (CheckBox)dgi.FindControl("chkSelectedDepartment");

                cs.RegisterArrayDeclaration("chkSelectedDepartment", "'" + ctrl.ClientID + "'");
            }
        }

        /// <summary>
        /// Same two-source build as DepartmentDataBind, for cost centres (CODE category 'CST'). The
        /// multi-company override takes its description from COSTCTR_DESC.
        /// </summary>
        protected void CostCentreDataBind(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            String Query = "SELECT DISTINCT EMPLOYEE.COST_CENTRE_CODE,CODE.[Desc] FROM EMPLOYEE,CODE WHERE EMP_NO<>'' " +
                                item.sUquery + item.sUquery +
                                " AND (LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") +
                                "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR LAST_PAYMENT_DATE = '') AND HIRED_DATE <= '" +
                                item.dToDate.ToString("MM-dd-yyyy") + "' AND (Code = COST_CENTRE_CODE AND CODE.CATEGORY='CST')" +
                                " GROUP BY EMPLOYEE.COST_CENTRE_CODE,CODE.[DESC] ORDER BY [DESC]";

            if (!DbConn.OpenTable(Query, bWithTrans, "ucTempCostCtr"))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            DataTable dtCStCenter = DbConn.dbDataSet.Tables["ucTempCostCtr"];

            DataTable dtHistryCST = new DataTable();
            Query =
                "SELECT DISTINCT EMPLOYEE.COST_CENTRE_CODE,CODE.[Desc] FROM EMPLOYEE,CODE,IRAS_HIRED WHERE \r\n"
                + " IRAS_HIRED.HIRED_DATE<= '" + item.dToDate.ToString("MM-dd-yyyy") + "'"
                + "\r\n AND IRAS_HIRED.IRYEAR = " + DbConn.ParamSyntax + "YEAR\r\n AND EMPLOYEE.EMP_NO <>''"
                + item.sXquery + item.sUquery
                + "\r\n AND Code = COST_CENTRE_CODE AND CODE.CATEGORY='CST' \r\n AND EMPLOYEE.EMP_NO = IRAS_HIRED.EMP_NO  ";

            if (!DbConn.FillTable(Query, bWithTrans, ref dtHistryCST, new Dictionary<string, object> { { DbConn.ParamSyntax + "YEAR", item.sYear ?? "" } }))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }

            // As for departments, IRAS_HIRED cost centres are added only when both queries
            // returned rows.
            if (dtCStCenter != null && dtCStCenter.Rows.Count > 0 && dtHistryCST != null && dtHistryCST.Rows.Count > 0)
            {
                dtCStCenter.Merge(dtHistryCST);
                dtCStCenter.DefaultView.Sort = "[DESC] ASC";
                dtCStCenter = dtCStCenter.DefaultView.ToTable();
            }
            if (item.IsMcoVersion)
            {

                DataTable dt_minisry = DbConn.dbDataSet.Tables["dt_mco_version"];
                if (dt_minisry != null && dt_minisry.Rows.Count > 0)
                {

                    // Each multi-company row replaces any cost centre with the same code; nothing
                    // is added while the table is empty.
                    for (int i = 0; i < dt_minisry.Rows.Count; i++)
                    {
                        if (dtCStCenter != null && dtCStCenter.Rows.Count > 0)
                        {
                            if (dtCStCenter.Select("COST_CENTRE_CODE='" + dt_minisry.Rows[i]["COST_CENTRE_CODE"] + "'").Length > 0)
                            {
                                dtCStCenter.Select("COST_CENTRE_CODE='" + dt_minisry.Rows[i]["COST_CENTRE_CODE"] + "'")[0].Delete();
                                dtCStCenter.AcceptChanges();
                            }
                            DataRow dr = dtCStCenter.NewRow();
                            dr["COST_CENTRE_CODE"] = dt_minisry.Rows[i]["COST_CENTRE_CODE"];
                            dr["Desc"] = dt_minisry.Rows[i]["COSTCTR_DESC"];
                            dtCStCenter.Rows.Add(dr);
                        }

                        dtCStCenter.AcceptChanges();

                    }


                    dtCStCenter.DefaultView.Sort = "Desc ASC";
                    dtCStCenter = dtCStCenter.DefaultView.ToTable();

                }
            }
            gvCostCentre.DataSource = dtCStCenter;
            gvCostCentre.DataBind();
        }

        /// <summary>
        /// Cost-centre counterpart of gvDepartment_RowCreated, calling OnRowSelectCheckCostCentre
        /// with the row index.
        /// </summary>
        protected void gvCostCentre_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox chkSelect = (CheckBox)e.Row.FindControl("chkSelectedCostCentre") as CheckBox;
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'");
                e.Row.Attributes.Add("onmouseout", "this.style.textDecoration='none';this.style.backgroundColor=''");
                e.Row.Attributes.Add("onclick", "OnRowSelectCheckCostCentre(" + e.Row.RowIndex + ")");
                chkSelect.Attributes.Add("onclick", "OnRowSelectCheckCostCentre(" + e.Row.RowIndex + ")");
            }
        }
        /// <summary>
        /// Fills the client array chkSelectedCostCentre in grid row order, matching the indexes
        /// used by the row click handlers.
        /// </summary>
        protected void gvCostCentre_PreRender(Object sender, EventArgs e)
        {
            System.Web.UI.ClientScriptManager cs = Page.ClientScript;
            foreach (GridViewRow dgi in this.gvCostCentre.Rows)
            {
                CheckBox ctrl = (CheckBox)dgi.FindControl("chkSelectedCostCentre");

                cs.RegisterArrayDeclaration("chkSelectedCostCentre", "'" + ctrl.ClientID + "'");
            }
        }

        protected void GetPayCode()
        {
        }

        /// <summary>
        /// Returns a WHERE fragment that starts with " AND", made of an employee clause, a
        /// department clause and a cost-centre clause. It reads the employee range or
        /// item.EmpAllDropDown and the checked grid rows.
        /// </summary>
        protected string GetSubString()
        {
            int rbAll=0;
            bool empChk = false;
            bool deptChk = false;
            string strEmpList=string.Empty;
            string strDeptList=string.Empty;
            string strCstCtrList=string.Empty;

            if (rbAll == 0)
            {
                strEmpList = "";
                if (item.IsMcoVersion)
                {
                    // EmpAllDropDown is placed inside one pair of quotes, so it must already be
                    // joined with "','" between numbers.
                    strEmpList = " AND EMPLOYEE.EMP_NO IN('" + item.EmpAllDropDown + "')";
                }
                else
                    strEmpList = " AND EMPLOYEE.EMP_NO IN(" + EMSGlobal.SetFromToQuery(ddlEmployeeFrom, ddlEmployeeTo) + ")";
            }

            for (int i = 0; i < gvDepartment.Rows.Count; i++)
            {
                if (((CheckBox)gvDepartment.Rows[i].FindControl("chkSelectedDepartment")).Checked)
                {
                    // Each checked code is followed by "','". Example: A and B checked gives
                    // "A','B','", and cutting the last three characters gives "A','B", which
                    // becomes IN ('A','B').
                    strDeptList += gvDepartment.DataKeys[i]["DEPARTMENT_CODE"].ToString().Trim() + "','";
                    empChk = true;
                }
            }

            if (!string.IsNullOrEmpty(strDeptList))
            {
                strDeptList = strDeptList.Substring(0, strDeptList.Length - 3);
                strDeptList = " AND EMPLOYEE.DEPARTMENT_CODE IN ('" + strDeptList + "')";
            }

            // empChk is set only by checked department rows; with none checked, the department IN
            // list is replaced by this fallback clause.
            if (!empChk)
            {
                strDeptList = "";
                strDeptList = " AND (EMPLOYEE.DEPARTMENT_CODE <> NULL OR EMPLOYEE.DEPARTMENT_CODE <>'')";
            }


            for (int i = 0; i < gvCostCentre.Rows.Count; i++)
            {
                if (((CheckBox)gvCostCentre.Rows[i].FindControl("chkSelectedCostCentre")).Checked)
                {
                    strCstCtrList += gvCostCentre.DataKeys[i]["COST_CENTRE_CODE"].ToString().Trim() + "','";
                    // deptChk tracks checked cost-centre rows, despite its name.
                    deptChk = true;
                }
            }

            if (!string.IsNullOrEmpty(strCstCtrList))
            {
                strCstCtrList = strCstCtrList.Substring(0, strCstCtrList.Length - 3);
                strCstCtrList = " AND EMPLOYEE.COST_CENTRE_CODE IN ('" + strCstCtrList + "')";
            }

            if (!deptChk)
            {
                strCstCtrList = "";
                strCstCtrList = " AND (EMPLOYEE.COST_CENTRE_CODE <> NULL OR EMPLOYEE.COST_CENTRE_CODE <> '')";
            }

            return strEmpList+strDeptList+strCstCtrList;
        }

        /// <summary>
        /// Returns the employee list without its outer quotes: item.EmpAllDropDown for the
        /// multi-company option, or the range list from SetFromToQuery with its first and last
        /// character cut off.
        /// </summary>
        protected string GetEmployeeNoSP()
        {
            string strEmpList=string.Empty;

            if (item.IsMcoVersion)
            {
                strEmpList = item.EmpAllDropDown;
            }
            else
            {
                strEmpList = EMSGlobal.SetFromToQuery(ddlEmployeeFrom, ddlEmployeeTo);
                strEmpList = strEmpList.Substring(1, strEmpList.Length - 2);
            }

            return strEmpList;
        }

        /// <summary>
        /// Returns department codes joined by "','" with no outer quotes, ready to be wrapped in IN
        /// ('...'). Checked rows are used, or every row when none is checked.
        /// </summary>
        protected string GetDepartmentSP()
        {
            bool Chk = false;
            string strDeptList=string.Empty;

            for (int i = 0; i < gvDepartment.Rows.Count; i++)
            {
                if (((CheckBox)gvDepartment.Rows[i].FindControl("chkSelectedDepartment")).Checked)
                {
                    strDeptList += gvDepartment.DataKeys[i]["DEPARTMENT_CODE"].ToString().Trim() + "','";
                    Chk = true;
                }
            }
            if (!Chk)
            {
                for (int i = 0; i < gvDepartment.Rows.Count; i++)
                {
                    strDeptList += gvDepartment.DataKeys[i]["DEPARTMENT_CODE"].ToString().Trim() + "','";
                }

                // The extra "','" keeps the cut below at least three characters long. With rows A
                // and B the list ends as "A','B','", so IN ('A','B','') also matches an empty
                // code; with no rows the result is "", giving IN ('').
                strDeptList += "','";

            }
            // When rows are checked, the cut removes only the trailing separator: "A','" becomes
            // "A".
            strDeptList = strDeptList.Substring(0, strDeptList.Length - 3);

            return strDeptList;
        }

        /// <summary>
        /// Cost-centre counterpart of GetDepartmentSP, with the same fallback to every row and the
        /// same trailing "','" when none is checked.
        /// </summary>
        protected string GetCostCentreSP()
        {
            bool Chk = false;
            string strCstCtrList=string.Empty;

            for (int i = 0; i < gvCostCentre.Rows.Count; i++)
            {
                if (((CheckBox)gvCostCentre.Rows[i].FindControl("chkSelectedCostCentre")).Checked)
                {
                    strCstCtrList += gvCostCentre.DataKeys[i]["COST_CENTRE_CODE"].ToString().Trim() + "','";
                    Chk = true;
                }
            }
            if (!Chk)
            {
                for (int i = 0; i < gvCostCentre.Rows.Count; i++)
                {
                    strCstCtrList += gvCostCentre.DataKeys[i]["COST_CENTRE_CODE"].ToString().Trim() + "','";
                }

                strCstCtrList += "','";
            }
            strCstCtrList = strCstCtrList.Substring(0, strCstCtrList.Length - 3);

            return strCstCtrList;
        }

        /// <summary>
        /// Intersects the employee range with the department and cost-centre lists in one query and
        /// stores the matching employee numbers in item. It returns a plain comma list.
        /// </summary>
        protected string GetEmployeeListSP()
        {
            string empList = string.Empty;
            string empTmp = string.Empty;

            // Each Get...SP result is wrapped in single quotes here, completing the quoted lists
            // they return.
            string query = "SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IN ('" + GetEmployeeNoSP() + "') "
                + "AND DEPARTMENT_CODE IN ('" + GetDepartmentSP() + "') "
                + "AND COST_CENTRE_CODE IN ('" + GetCostCentreSP() + "')";

            // On failure the connection is closed and "" is returned before item is updated, so
            // item keeps its earlier lists.
            if (!DbConn.OpenTable(query, ref empDT))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return "";
            }
            if (empDT != null && empDT.Rows.Count > 0)
            {
                for (int i = 0; i < empDT.Rows.Count; i++)
                {
                    // Two forms are built together. Example: E1 and E2 give empList "E1,E2" and
                    // empTmp "E1','E2".
                    empList = empList + empDT.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                    empTmp = empTmp + empDT.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                }

                if (empList != string.Empty)
                {
                    empList = empList.Substring(0, empList.Length - 1);
                }

                if (empTmp != string.Empty)
                {
                    empTmp = empTmp.Substring(0, empTmp.Length - 3);
                }
            }

            // If the query returns no rows, these fields are set to empty strings, replacing any
            // earlier list.
            item.sEmployeeList = empTmp;
            item.sEmp2 = empTmp;

            item.sEmpAll_SP = empList;

            // Only when item.sPARAM is "A" is the quoted list also stored as the appendix employee
            // list.
            if (item.sPARAM == "A")
            {
                item.AppendixEmployee = empTmp;
            }

            return empList;
        }

        /// <summary>
        /// Asks CommonAdapter for the gross-salary pay codes selected by item. Each getter below
        /// follows the same pattern for its own category and passes true as the adapter's
        /// transaction flag. On failure it shows DbConn.ErrMsg, closes the connection and still
        /// returns gros as the adapter left it.
        /// </summary>
        protected string GetGrossPayCode()
        {
            CommonAdapter ca = new CommonAdapter();
            string gros = string.Empty;
            if (!ca.GetGrossSalaryPayCode(ref DbConn, true, item, ref gros))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return gros;
            }
            return gros;
        }

        /// <summary>
        /// Same pattern, returning the bonus pay codes.
        /// </summary>
        protected string GetBonusPayCode()
        {
            CommonAdapter ca = new CommonAdapter();
            string gros = string.Empty;
            if (!ca.GetBonusPayCode(ref DbConn, true, item, ref gros))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return gros;
            }
            return gros;
        }

        /// <summary>
        /// Same pattern, returning the director pay codes.
        /// </summary>
        protected string GetDirectorPayCode()
        {
            CommonAdapter ca = new CommonAdapter();
            string gros = string.Empty;
            if (!ca.GetDirectorPayCode(ref DbConn, true, item, ref gros))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return gros;
            }
            return gros;
        }

        /// <summary>
        /// Same pattern, using the adapter's GetCommisionPayCode for commission codes.
        /// </summary>
        protected string GetCommissionPayCode()
        {
            CommonAdapter ca = new CommonAdapter();
            string gros = string.Empty;
            if (!ca.GetCommisionPayCode(ref DbConn, true, item, ref gros))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return gros;
            }
            return gros;
        }

        /// <summary>
        /// Same pattern, returning the pension pay codes.
        /// </summary>
        protected string GetPensionPayCode()
        {
            CommonAdapter ca = new CommonAdapter();
            string gros = string.Empty;
            if (!ca.GetPensionPayCode(ref DbConn, true, item, ref gros))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return gros;
            }
            return gros;
        }

        /// <summary>
        /// Same pattern, returning the transport pay codes.
        /// </summary>
        protected string GetTransportPayCode()
        {
            CommonAdapter ca = new CommonAdapter();
            string gros = string.Empty;
            if (!ca.GetTransportPayCode(ref DbConn, true, item, ref gros))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return gros;
            }
            return gros;
        }

        /// <summary>
        /// Same pattern, returning the entertainment pay codes.
        /// </summary>
        protected string GetEntertainmentPayCode()
        {
            CommonAdapter ca = new CommonAdapter();
            string gros = string.Empty;
            if (!ca.GetEntertainmentPayCode(ref DbConn, true, item, ref gros))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return gros;
            }
            return gros;
        }

        /// <summary>
        /// Same pattern, returning the other-allowance pay codes.
        /// </summary>
        protected string GetOtherAllowPayCode()
        {
            CommonAdapter ca = new CommonAdapter();
            string gros = string.Empty;
            if (!ca.GetOtherAllowPayCode(ref DbConn, true, item, ref gros))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return gros;
            }
            return gros;
        }

        /// <summary>
        /// Same pattern, returning the gratuity pay codes.
        /// </summary>
        protected string GetGratuityPayCode()
        {
            CommonAdapter ca = new CommonAdapter();
            string gros = string.Empty;
            if (!ca.GetGratuityPayCode(ref DbConn, true, item, ref gros))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return gros;
            }
            return gros;
        }

        /// <summary>
        /// Same pattern, using the adapter's GetCompensionPayCode for compensation codes.
        /// </summary>
        protected string GetCompensationPayCode()
        {
            CommonAdapter ca = new CommonAdapter();
            string gros = string.Empty;
            if (!ca.GetCompensionPayCode(ref DbConn, true, item, ref gros))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return gros;
            }
            return gros;
        }

        /// <summary>
        /// Same pattern, returning the notice-pay pay codes.
        /// </summary>
        protected string GetNoticePayPayCode()
        {
            CommonAdapter ca = new CommonAdapter();
            string gros = string.Empty;
            if (!ca.GetNoticePayPayCode(ref DbConn, true, item, ref gros))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return gros;
            }
            return gros;
        }

        /// <summary>
        /// Same pattern, returning the ex-gratia pay codes.
        /// </summary>
        protected string GetExGratiaPayCode()
        {
            CommonAdapter ca = new CommonAdapter();
            string gros = string.Empty;
            if (!ca.GetExGratiaPayCode(ref DbConn, true, item, ref gros))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return gros;
            }
            return gros;
        }

        /// <summary>
        /// Same pattern, returning the other lump-sum pay codes.
        /// </summary>
        protected string GetOtherLumpSumPayCode()
        {
            CommonAdapter ca = new CommonAdapter();
            string gros = string.Empty;
            if (!ca.GetOtherLumpSumPayCode(ref DbConn, true, item, ref gros))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return gros;
            }
            return gros;
        }

        /// <summary>
        /// Besides the codes, the adapter returns a field type through a second ref argument.
        /// </summary>
        protected string GetBenefitInKind()
        {
            CommonAdapter ca = new CommonAdapter();
            string gros = string.Empty;
            string fieldType = string.Empty;
            if (!ca.GetBenefitInKind(ref DbConn, true, item, ref gros, ref fieldType))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return gros;
            }
            // item.sBfield is set only on success; after a failure it keeps its earlier value.
            item.sBfield = fieldType;
            return gros;
        }

        /// <summary>
        /// Same pattern, returning the other-fund contribution codes.
        /// </summary>
        protected string GetOtherFundContribution()
        {
            CommonAdapter ca = new CommonAdapter();
            string gros = string.Empty;
            if (!ca.GetOtherFundContribution(ref DbConn, true, item, ref gros))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return gros;
            }
            return gros;
        }

        /// <summary>
        /// Same pattern, using GetLifeInsurancePremiumsDeductionFromSalaried for the life-insurance
        /// premium deduction codes.
        /// </summary>
        protected string GetLifeInsurancePremiumDeduction()
        {
            CommonAdapter ca = new CommonAdapter();
            string gros = string.Empty;
            if (!ca.GetLifeInsurancePremiumsDeductionFromSalaried(ref DbConn, true, item, ref gros))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return gros;
            }
            return gros;
        }

    }
}
