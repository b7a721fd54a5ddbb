/*
 * Fills and reads the IRAS dialog's filter controls: the employee from/to dropdowns, the revision
 * list, the bonus and CPF check boxes, and the department and cost-centre grids with client-side
 * row selection. It then turns the selections into SQL fragments and quoted code lists.
 * BindEmployee stores the escaped employee numbers in lstEmpNo. The Mco-version queries of
 * DepartmentDataBind and CostCentreDataBind splice lstEmpNo into an IN list, so in that version
 * employees must be bound before departments and cost centres. GetSubString and the SP helpers
 * read the grids' check boxes and DataKeys, and CheckDirtyPayrollData passes GetSubString's output
 * to the adapter through the shared item field. Most steps report a failed database call with
 * MsgBoxPayroll and DbConn.ErrMsg; BindRevision throws instead.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.Sql;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapters;
using CustomDropDown;
using System.Collections.Generic;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRASDialogFilter : IrasBasePage
    {
        /// <summary>
        /// Checks whether the selected employees' payroll data is ready for reporting. If any dirty
        /// row or unprocessed employee is found, it disables btnPDF and btnGenerateEIras and shows
        /// a warning. It stops at the first failing check and never re-enables the buttons, so they
        /// keep their earlier state when both checks pass.
        /// </summary>
        protected void CheckDirtyPayrollData()
        {
            CommonAdapter adapter = new CommonAdapter();
            DataTable table = new DataTable();
            string else_empno_queue = "";
            // The from/to range query is placed in item before the adapter call because item is
            // what GetEmpNoByCompanyCode receives. It is overwritten below by the list built from
            // the call's result.
            item.EmpAllDropDown = EMSGlobal.SetFromToQuery(ddlEmployeeFrom, ddlEmployeeTo);
            // On failure only the error text from DbConn is shown; the dirty-data checks do not
            // run.
            if (!adapter.GetEmpNoByCompanyCode(ref DbConn, false, item, ref table))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            else
            {
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        // Each number is escaped and followed by the ',' separator. For example,
                        // rows E01 and E02 give E01','E02',' and cutting the last three characters
                        // leaves E01','E02, which callers wrap in one pair of quotes.
                        else_empno_queue += EscapeSqlValue(table.Rows[i]["EMP_NO"].ToString().Trim()) + "','";
                    }
                    if (else_empno_queue != string.Empty)
                        else_empno_queue = else_empno_queue.Substring(0, else_empno_queue.Length - 3);
                }


                // This must come before GetSubString, which in the Mco version reads
                // EmpAllDropDown to build its employee IN clause. With no rows returned the list
                // is an empty string.
                item.EmpAllDropDown = else_empno_queue;
                item.sSubQuery = GetSubString();
                item.sUserID = PayrollSession.sUserId;
                item.sYear = LoginSession.Year;
                adapter = new CommonAdapter();
                // Any row returned here blocks generation and prompts the user to process income
                // data first.
                table = adapter.GetIras2022DataByIsDirty(item, ref DbConn);
                if (table != null && table.Rows.Count > 0)
                {
                    btnPDF.Enabled = false;
                    btnGenerateEIras.Enabled = false;
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Payroll data changes detected, Please proceed to process Income Data before generating the report.", 600, false);
                    return;
                }
                // The second check runs only when no dirty rows were found, reusing the same
                // adapter and item.
                table = adapter.GetUnprocessedEmployees(item, ref DbConn);
                if (table != null && table.Rows.Count > 0)
                {
                    btnPDF.Enabled = false;
                    btnGenerateEIras.Enabled = false;
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Some of the selected employees haven't process yet.\r\nPlease kindly complete to Process Income Data.", 500, false);
                    return; 
                }
            }
        }

        /// <summary>
        /// Reads up to two tables of bonus parameters and ticks check boxes where a flag column is
        /// 'T'. Boxes are only ever set, never cleared, so any other value leaves a box and its
        /// panel as they were.
        /// </summary>
        protected void BonusSPParamter(int Year)
        {
            //Uses function in CommonAdapter.cs
            CommonAdapter adapter = new CommonAdapter();
            DataSet set = new DataSet();
            // A failed load shows the error but does not return; the table-count check below keeps
            // the empty data set from being read.
            if (!adapter.GetBonuspParameter(ref DbConn, false, item, ref set))
            {
                base.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            if (set.Tables.Count > 0)
            {
                DataTable table = set.Tables[0];
                if (table != null && table.Rows.Count > 0)
                {
                    // Only the first row is read, and the comparison is on trimmed text, so ' T'
                    // matches but a lowercase 't' does not.
                    if (table.Rows[0]["BONUS_PAID_1999"].ToString().Trim() == "T")
                        chkBonusIn2010.Checked = true;
                    if (table.Rows[0]["INCLUDE2"].ToString().Trim() == "T")
                    {
                        chkInlucdeCPFNextYear.Checked = true;
                        // contrinbutcpf1 is shown together with its check box, so the panel's
                        // visibility follows the next-year flag.
                        contrinbutcpf1.Visible = true;
                    }
                }
                // The second table is optional; when present, its INCLUDE2 flag drives the
                // current-year box and contrinbutcpf2.
                if (set.Tables.Count > 1)
                {
                    table = set.Tables[1];
                    if (table != null && table.Rows.Count > 0)
                    {
                        if (table.Rows[0]["INCLUDE2"].ToString().Trim() == "T")
                        {
                            chkInlucdeCPFCurrentYear.Checked = true;
                            contrinbutcpf2.Visible = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills both employee dropdowns with the same list and records the escaped employee
        /// numbers in lstEmpNo. In the Mco version with company ALL, it queries every company
        /// sharing the session's registration number and merges their employees. Otherwise a single
        /// adapter call fills the table.
        /// </summary>
        protected void BindEmployee(DropDownList ddl1, DropDownList ddl2, CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            DataTable table = new DataTable();
            bool flag = false;
            // SORTBY is copied into item before any adapter call, so the chosen sort order applies
            // to every query below.
            item.SORTBY = ddlSortBy.SelectedValue;
            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
            {
                DataTable dtcom = new DataTable();
                // The batch indicator is copied into item only on this all-companies path, before
                // the per-company queries use item.
                item.sBatchIndicator=ddlBatchIndi.SelectedValue;
                if (!adapter.LoadCompanyByUEN(ref DbConn, false, ref dtcom, PayrollSession.CompanyRegistrationNumber))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                List<DataRow> removeList = new List<DataRow>();
                if (dtcom != null && dtcom.Rows.Count > 0)
                {
                    for (int j = 0; j < dtcom.Rows.Count; j++)
                    {
                        DataTable dtemp = new DataTable();
                        // item.sCompanyCode is overwritten for each company so each adapter call
                        // covers one company. After the loop it holds the last company's code
                        // rather than ALL, and the caller's item keeps that change.
                        item.sCompanyCode = dtcom.Rows[j]["CODE"].ToString().Trim();
                        // Indicator 'A' selects the amendment queries: sPARAM 'A' chooses the
                        // appendix form and any other value the IR8A adjustment form. Any other
                        // indicator loads all employees.
                        if (ddlBatchIndi.SelectedValue=="A")
                        {
                            if (item.sPARAM == "A")
                            {
                                flag = adapter.GetAmendmentEmployeeAppendix(ref DbConn, false, item, ref dtemp);
                            }
                            else
                            {
                                flag = adapter.GetAmendmentEmployeeIr8AAdjustment(ref DbConn, false, item, ref dtemp);
                            }
                        }
                        else
                        {
                            flag = adapter.GetAllEmployee(ref DbConn, false, item, ref dtemp);
                        }
                        
                        // A failure for any company aborts the whole bind and closes the
                        // connection, leaving the dropdowns as they were.
                        if (!flag)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        // The accumulating table starts with no columns, so the first company's
                        // result supplies the schema through Clone before any Merge.
                        if (table == null || table.Columns.Count == 0)
                        {
                            table = dtemp.Clone();
                        }
                        if (dtemp != null && dtemp.Rows.Count > 0)
                        {
                            foreach (DataRow row in dtemp.Rows)
                            {
                                // Employees already collected from an earlier company are dropped
                                // from this company's rows, so an employee on several companies
                                // appears once. For example, E01 in both C1 and C2 keeps only the
                                // C1 row.
                                DataRow[] filteredRows = table.Select("EMP_NO='" + EscapeSqlValue(row["EMP_NO"].ToString().Trim()) + "'");
                                if (filteredRows.Length > 0)
                                {
                                    removeList.Add(row);
                                }
                            }
                            // Rows are removed after the scan rather than during it, because
                            // changing dtemp.Rows while enumerating it would break the foreach.
                            if (removeList.Count > 0)
                            {
                                foreach (DataRow row in removeList)
                                {
                                    dtemp.Rows.Remove(row);
                                }
                                removeList.Clear();
                            }
                            // Commits dtemp's row states before its remaining rows are merged into
                            // the accumulated table.
                            dtemp.AcceptChanges();
                        }
                        table.Merge(dtemp);
                    }
                }
            }
            else
            {
                // Single-company path: the same indicator and sPARAM choice as above, with the
                // adapter filling table directly.
                if (ddlBatchIndi.SelectedValue == "A")
                {
                    if (item.sPARAM == "A")
                    {
                        flag = adapter.GetAmendmentEmployeeAppendix(ref DbConn, false, item, ref table);
                    }
                    else
                    {
                        flag = adapter.GetAmendmentEmployeeIr8AAdjustment(ref DbConn, false, item, ref table);
                    }
                }
                else
                {
                    flag = adapter.GetAllEmployee(ref DbConn, false, item, ref table);
                }
            }
            // flag reflects either the single adapter call or, on the all-companies path, the last
            // company's call.
            if (!flag)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            else if (table != null)
            {
                ddl1.Items.Clear();
                ddl2.Items.Clear();
                string sVal = string.Empty;
                foreach (DataRow row in table.Rows)
                {
                    // Display text follows EmployeeDisplaySequence: '1' gives NAME [NO], '2' gives
                    // the name alone, and any other value gives NO [NAME]. For example, E01 and AB
                    // with '1' shows AB [E01]. The posted value is always the trimmed employee
                    // number.
                    if (PayrollSession.EmployeeDisplaySequence == "1")
                        sVal = row["EMP_NAME"].ToString().Trim() + " [" + row["EMP_NO"].ToString().Trim() + "]";
                    else if (PayrollSession.EmployeeDisplaySequence == "2")
                        sVal = row["EMP_NAME"].ToString().Trim();
                    else
                        sVal = row["EMP_NO"].ToString().Trim() + " [" + row["EMP_NAME"].ToString().Trim() + "]";

                    string sData = row["EMP_NO"].ToString().Trim();
                    // Text is upper-cased unless IsNotAutoUpperCase is '1'. The employee-number
                    // value is never changed.
                    if (PayrollSession.IsNotAutoUpperCase != "1")
                    {
                        sVal = sVal.ToUpper();
                    }
                    ddl1.Items.Add(new ListItem(sVal, sData));
                    ddl2.Items.Add(new ListItem(sVal, sData));
                }
                // The 'to' dropdown defaults to the last item, so the initial range spans the
                // whole list from first to last employee.
                ddl2.SelectedIndex = ddl2.Items.Count - 1;
                // lstEmpNo has no outer quotes: E01 and E02 give E01','E02, which the Mco queries
                // wrap in IN('...'). Field<string> reads EMP_NO untrimmed, unlike the dropdown
                // values.
                lstEmpNo = string.Join("','", table.AsEnumerable().Select(row => EscapeSqlValue(row.Field<string>("EMP_NO"))));
            }
            else
            {
                // Reached only when the load succeeded but produced no table; both lists are
                // emptied before the warning.
                ddl1.Items.Clear();
                ddl2.Items.Clear();
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee not found!");
            }
        }

        /// <summary>
        /// Fills ddlRevision with 1 up to the highest stored revision and selects 1. A failed
        /// lookup throws with DbConn's message instead of showing a box, so the caller has to catch
        /// it. Existing items are not cleared first, so a second call appends another run.
        /// </summary>
        protected void BindRevision(CommonClass item)
        {
            FormsAdapter fAdapter = new FormsAdapter();
            int highRev = 0;
            DataTable myTable = new DataTable();
            
                bool status = fAdapter.GetHighestRevision(ref DbConn, false, item, ref highRev);
                if (!status)
                {
                    throw new Exception(DbConn.ErrMsg);
                }
                if (highRev != 0)
                {
                    // For example, highRev 3 adds 1, 2 and 3. A value of 0 adds nothing, and the
                    // fallback below supplies a single entry 1.
                    for (int i = 1; i <= highRev; i++)
                    {
                        string sVal = i.ToString();
                        ddlRevision.Items.Add(new ListItem(sVal, sVal));
                    }
                }
                if (ddlRevision.Items.Count == 0)
                {
                    ddlRevision.Items.Add(new ListItem("1", "1"));
                }
                ddlRevision.SelectedValue = "1";
            
        }

        /// <summary>
        /// Binds gvDepartment from two queries: employees active in item's date range, and
        /// employees listed in IRAS_HIRED for the year. It merges the results, sorts them by
        /// description and, in the Mco version, overlays rows from dt_mco_version. Any failed query
        /// is shown and leaves the grid unbound.
        /// </summary>
        protected void DepartmentDataBind(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            string sUquery = item.sUquery;
            // Non-PAYHIS Mco runs join EMPSERV, so company filters in sUquery that name EMPLOYEE
            // columns are redirected to EMPSERV.COMPANY.
            if (item.sPARAM != "PAYHIS")
            {
                if (item.IsMcoVersion && !string.IsNullOrEmpty(item.sUquery))
                    sUquery = item.sUquery.Replace("EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY").Replace("EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY"); ;
            }
            String sSqlString = "SELECT DISTINCT EMPLOYEE.DEPARTMENT_CODE,CODE.[Desc] FROM EMPLOYEE,CODE";
            sSqlString += ((item.sPARAM != "PAYHIS" && item.IsMcoVersion) ? ",EMPSERV " : "");
            // Dates are formatted MM-dd-yyyy. An employee counts when the hire date is on or
            // before the to date and the last payment date is on or after the from date, null,
            // empty, or the stored default value.
            sSqlString += " WHERE EMPLOYEE.EMP_NO<>'' " + item.sXquery + sUquery
                       + " AND (LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy")
                       + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR LAST_PAYMENT_DATE = '') "
                       + "AND HIRED_DATE <= '" + item.dToDate.ToString("MM-dd-yyyy") + "' AND (Code = DEPARTMENT_CODE AND CODE.CATEGORY='DEP') "
                       + (item.sPARAM != "PAYHIS" && item.IsMcoVersion ? " AND EMPLOYEE.EMP_NO = EMPSERV.EMP_NO and PERIOD BETWEEN '" + EscapeSqlValue(item.sFromPeriod)
                       + "' AND '" + EscapeSqlValue(item.sToPeriod) + "' AND EMPSERV.COMPANY = '" + EscapeSqlValue(item.sCompanyCode) + "'" : "");
            // In the Mco version the query built above is discarded and replaced.
            if (item.IsMcoVersion)
            {
                // The CTE numbers each employee's EMP_PROS rows newest-first up to the end of
                // sYear, limited to lstEmpNo, so BindEmployee must have run first. For a single
                // company only the latest row per employee (RowNum 1) gives the department. With
                // ALL, every row up to year end contributes, so an employee who moved departments
                // adds each of them.
                sSqlString = @"WITH FilteredRecords AS ( 
   SELECT 
     *, 
     ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC) AS RowNum 
 FROM 
     EMP_PROS 
 WHERE PAY_EFFECTIVE_DATE <= '"+ EscapeSqlValue(item.sYear) + @"-12-31' AND 
     EMP_NO IN('"+ lstEmpNo + @"') "+(item.sCompanyCode.ToUpper() != "ALL" ? "AND COMPANYCODE='" + EscapeSqlValue(item.sCompanyCode) + "'":"") + @"
 ) 
 SELECT 
     DISTINCT FilteredRecords.DEPARTMENT AS DEPARTMENT_CODE,  
     (SELECT[DESC] FROM CODE C WHERE C.CODE = FilteredRecords.DEPARTMENT AND C.CATEGORY = 'DEP') AS [Desc] 
 FROM 
     FilteredRecords "+(item.sCompanyCode.ToUpper() != "ALL" ? @"
 WHERE RowNum = 1" : "");
            }

            // The result is stored in DbConn's data set under ucTempDept and read back from there
            // below.
            bool status = DbConn.OpenTable(sSqlString, bWithTrans, "ucTempDept");
            if (!status)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                DataTable dtcompany = DbConn.dbDataSet.Tables["ucTempDept"];
                DataTable dtage = new DataTable();
                // The second query adds departments of employees in IRAS_HIRED for sYear who were
                // hired by the to date. It uses the same EMPSERV scoping for non-PAYHIS Mco runs.
                sSqlString = "SELECT DISTINCT EMPLOYEE.DEPARTMENT_CODE,CODE.[Desc] FROM EMPLOYEE,CODE,IRAS_HIRED ";
                sSqlString += (item.sPARAM != "PAYHIS" && item.IsMcoVersion ? ",EMPSERV " : "");
                sSqlString += @" WHERE 
 IRAS_HIRED.HIRED_DATE<= '" + item.dToDate.ToString("MM-dd-yyyy") + @"'
 AND IRAS_HIRED.IRYEAR = '" + EscapeSqlValue(item.sYear) + @"'
 AND EMPLOYEE.EMP_NO <>''" + item.sXquery + item.sUquery + @"
 AND CODE.Code = DEPARTMENT_CODE AND CODE.CATEGORY='DEP' " +
                 (item.sPARAM != "PAYHIS" && item.IsMcoVersion ? " AND EMPLOYEE.EMP_NO = EMPSERV.EMP_NO and PERIOD BETWEEN '" + EscapeSqlValue(item.sFromPeriod)
                       + "' AND '" + EscapeSqlValue(item.sToPeriod) + "' AND EMPSERV.COMPANY = '" + EscapeSqlValue(item.sCompanyCode) + "'" : "") + @"
 AND EMPLOYEE.EMP_NO = IRAS_HIRED.EMP_NO  ";

                status = DbConn.FillTable(sSqlString, bWithTrans, ref dtage);
                if (!status)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                }
                else
                {
                    // Merging and sorting happen only when the second query returned rows;
                    // otherwise the first result is bound as it came. DefaultView.ToTable returns
                    // a new table in sorted order, so dtcompany is re-pointed to it.
                    if (dtcompany != null && dtage != null && dtage.Rows.Count > 0)
                    {
                        dtcompany.Merge(dtage);
                        dtcompany.DefaultView.Sort = "[DESC] ASC";
                        dtcompany = dtcompany.DefaultView.ToTable();
                    }

                    if (item.IsMcoVersion)
                    {
                        // dt_mco_version is read from DbConn's shared data set; when it is absent
                        // or empty, nothing is overlaid.
                        DataTable mcotable = DbConn.dbDataSet.Tables["dt_mco_version"];
                        if (mcotable != null && mcotable.Rows.Count > 0)
                        {
                            for (int i = 0; i < mcotable.Rows.Count; i++)
                            {
                                if (dtcompany != null && dtcompany.Rows.Count > 0)
                                {
                                    if (dtcompany != null && dtcompany.Rows.Count > 0)
                                    {
                                        // Each overlay row replaces the first grid row with the
                                        // same department code, or is appended when none matches,
                                        // taking its description from DEPARTMENT_DESC. Overlays
                                        // apply only while dtcompany already has rows.
                                        if (dtcompany.Select("DEPARTMENT_CODE='" + EscapeSqlValue(mcotable.Rows[i]["DEPARTMENT_CODE"]?.ToString()) + "'").Length > 0)
                                        {
                                            dtcompany.Select("DEPARTMENT_CODE='" + EscapeSqlValue(mcotable.Rows[i]["DEPARTMENT_CODE"]?.ToString()) + "'")[0].Delete();
                                            dtcompany.AcceptChanges();
                                        }
                                    }
                                    DataRow myRow = dtcompany.NewRow();
                                    myRow["DEPARTMENT_CODE"] = mcotable.Rows[i]["DEPARTMENT_CODE"];
                                    myRow["Desc"] = mcotable.Rows[i]["DEPARTMENT_DESC"];
                                    dtcompany.Rows.Add(myRow);
                                }
                                dtcompany.AcceptChanges();
                            }
                            // Re-sorted after the overlay because appended rows land at the end.
                            dtcompany.DefaultView.Sort = "Desc ASC";
                            dtcompany = dtcompany.DefaultView.ToTable();
                        }
                    }

                    gvDepartment.DataSource = dtcompany;
                    gvDepartment.DataBind();
                }
            }
        }
        /// <summary>
        /// Makes each data row clickable. Hovering highlights the row, and both a row click and a
        /// checkbox click call OnRowSelectCheckDepartment with the row index.
        /// </summary>
        protected void gvDepartment_RowCreated(object sender, GridViewRowEventArgs e)
        {

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox chkRow = (e.Row.FindControl("chkSelectedDepartment") as CheckBox);

                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'");

                e.Row.Attributes.Add("onmouseout", "this.style.textDecoration='none';this.style.backgroundColor=''");

                e.Row.Attributes.Add("onclick", "OnRowSelectCheckDepartment(" + e.Row.RowIndex.ToString() + ")");
                chkRow.Attributes.Add("onclick", "OnRowSelectCheckDepartment(" + e.Row.RowIndex.ToString() + ")");
            }
        }
        /// <summary>
        /// Before rendering, registers each row's checkbox client ID, in row order, in a client
        /// array named chkSelectedDepartment. The index passed by the click handlers then finds the
        /// matching box.
        /// </summary>
        protected void gvDepartment_PreRender(object sender, EventArgs e)
        {

            ClientScriptManager csm = Page.ClientScript;

            foreach (GridViewRow currRow in gvDepartment.Rows)
            {
                CheckBox checkbox = (CheckBox)(currRow.FindControl("chkSelectedDepartment"));

                csm.RegisterArrayDeclaration("chkSelectedDepartment", "'" + checkbox.ClientID + "'");
            }
        }
        /// <summary>
        /// Works like DepartmentDataBind but for CST codes into gvCostCentre. Its first non-Mco
        /// query has no EMPSERV join and no sUquery rewrite, and it groups and orders by
        /// description itself.
        /// </summary>
        protected void CostCentreDataBind(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            string sSqlString = "SELECT DISTINCT EMPLOYEE.COST_CENTRE_CODE,CODE.[Desc] FROM EMPLOYEE,CODE WHERE EMP_NO<>'' " + item.sXquery + item.sUquery
                       + " AND (LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy")
                       + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR LAST_PAYMENT_DATE = '') "
                       + "AND HIRED_DATE <= '" + item.dToDate.ToString("MM-dd-yyyy") + "' AND (Code = COST_CENTRE_CODE AND CODE.CATEGORY='CST') GROUP BY EMPLOYEE.COST_CENTRE_CODE,CODE.[DESC] ORDER BY [DESC]";
            if (item.IsMcoVersion)
            {
                sSqlString = @"WITH FilteredRecords AS ( 
   SELECT 
     *, 
     ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC) AS RowNum 
 FROM 
     EMP_PROS 
 WHERE PAY_EFFECTIVE_DATE <= '" + EscapeSqlValue(item.sYear) + @"-12-31' AND 
     EMP_NO IN('" + lstEmpNo + @"') " + (item.sCompanyCode.ToUpper() != "ALL" ? "AND COMPANYCODE='" + EscapeSqlValue(item.sCompanyCode) + "'" : "") + @"
 ) 
 SELECT 
     DISTINCT FilteredRecords.COST_CENTRE AS COST_CENTRE_CODE,  
     (SELECT[DESC] FROM CODE C WHERE C.CODE = FilteredRecords.COST_CENTRE AND C.CATEGORY = 'CST') AS [Desc] 
 FROM 
     FilteredRecords " + (item.sCompanyCode.ToUpper() != "ALL" ? @"
 WHERE RowNum = 1" : "");
            }

            bool status = DbConn.OpenTable(sSqlString, bWithTrans, "ucTempCostCtr");
            if (!status)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                // Read back from DbConn's data set under the name given to OpenTable.
                DataTable dtcompany = DbConn.dbDataSet.Tables["ucTempCostCtr"];
                DataTable dtage = new DataTable();
                sSqlString = "SELECT DISTINCT EMPLOYEE.COST_CENTRE_CODE,CODE.[Desc] FROM EMPLOYEE,CODE,IRAS_HIRED";
                sSqlString += (item.sPARAM != "PAYHIS" && item.IsMcoVersion ? ",EMPSERV " : "");
                sSqlString += @"
  WHERE 
 IRAS_HIRED.HIRED_DATE<= '" + item.dToDate.ToString("MM-dd-yyyy") + @"'
 AND IRAS_HIRED.IRYEAR = '" + EscapeSqlValue(item.sYear) + @"'
 AND EMPLOYEE.EMP_NO <>''" + item.sXquery + item.sUquery + @"
 AND CODE.Code = COST_CENTRE_CODE AND CODE.CATEGORY='CST' " +
                 (item.sPARAM != "PAYHIS" && item.IsMcoVersion ? " AND EMPLOYEE.EMP_NO = EMPSERV.EMP_NO and PERIOD BETWEEN '" + EscapeSqlValue(item.sFromPeriod)
                       + "' AND '" + EscapeSqlValue(item.sToPeriod) + "' AND EMPSERV.COMPANY = '" + EscapeSqlValue(item.sCompanyCode) + "'" : "") + @"
 AND EMPLOYEE.EMP_NO = IRAS_HIRED.EMP_NO  ";

                status = DbConn.FillTable(sSqlString, bWithTrans, ref dtage);
                if (!status)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                }
                else
                {

                    // As for departments, the IRAS_HIRED rows are merged and sorted only when that
                    // query returned any.
                    if (dtcompany != null && dtage != null && dtage.Rows.Count > 0)
                    {
                        dtcompany.Merge(dtage);
                        dtcompany.DefaultView.Sort = "[DESC] ASC";
                        dtcompany = dtcompany.DefaultView.ToTable();
                    }
                    if (item.IsMcoVersion)
                    {
                        DataTable mcotable = DbConn.dbDataSet.Tables["dt_mco_version"];
                        if (mcotable != null && mcotable.Rows.Count > 0)
                        {
                            for (int i = 0; i < mcotable.Rows.Count; i++)
                            {
                                // Each overlay row replaces the first row with the same
                                // cost-centre code, or is appended, using COSTCTR_DESC as its
                                // description.
                                if (dtcompany != null && dtcompany.Rows.Count > 0)
                                {
                                    if (dtcompany.Select("COST_CENTRE_CODE='" + EscapeSqlValue(mcotable.Rows[i]["COST_CENTRE_CODE"]?.ToString()) + "'").Length > 0)
                                    {
                                        dtcompany.Select("COST_CENTRE_CODE='" + EscapeSqlValue(mcotable.Rows[i]["COST_CENTRE_CODE"]?.ToString()) + "'")[0].Delete();
                                        dtcompany.AcceptChanges();
                                    }

                                    DataRow myRow = dtcompany.NewRow();
                                    myRow["COST_CENTRE_CODE"] = mcotable.Rows[i]["COST_CENTRE_CODE"];
                                    myRow["Desc"] = mcotable.Rows[i]["COSTCTR_DESC"];
                                    dtcompany.Rows.Add(myRow);
                                }
                                dtcompany.AcceptChanges();
                            }
                            dtcompany.DefaultView.Sort = "Desc ASC";
                            dtcompany = dtcompany.DefaultView.ToTable();
                        }
                    }
                    gvCostCentre.DataSource = dtcompany;
                    gvCostCentre.DataBind();
                }
            }
        }
        /// <summary>
        /// Same client wiring as the department grid, but the handlers call
        /// OnRowSelectCheckCostCentre.
        /// </summary>
        protected void gvCostCentre_RowCreated(object sender, GridViewRowEventArgs e)
        {

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox chkRow = (e.Row.FindControl("chkSelectedCostCentre") as CheckBox);
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'");
                e.Row.Attributes.Add("onmouseout", "this.style.textDecoration='none';this.style.backgroundColor=''");
                e.Row.Attributes.Add("onclick", "OnRowSelectCheckCostCentre(" + e.Row.RowIndex.ToString() + ")");
                chkRow.Attributes.Add("onclick", "OnRowSelectCheckCostCentre(" + e.Row.RowIndex.ToString() + ")");
            }
        }
        /// <summary>
        /// Registers the chkSelectedCostCentre client array in row order, matching the indexes used
        /// by the click handlers.
        /// </summary>
        protected void gvCostCentre_PreRender(object sender, EventArgs e)
        {

            ClientScriptManager csm = Page.ClientScript;

            foreach (GridViewRow currRow in gvCostCentre.Rows)
            {
                CheckBox checkbox = (CheckBox)(currRow.FindControl("chkSelectedCostCentre"));
                csm.RegisterArrayDeclaration("chkSelectedCostCentre", "'" + checkbox.ClientID + "'");
            }
        }
        protected void GetPayCode()
        {
        }
        /// <summary>
        /// Builds three AND clauses (employees, departments, cost centres) for item.sSubQuery.
        /// Codes come from the grids' DataKeys, so gvDepartment and gvCostCentre need
        /// DEPARTMENT_CODE and COST_CENTRE_CODE as data keys. Both grids must be bound on this
        /// request or restored from view state.
        /// </summary>
        protected string GetSubString()
        {
            bool checked1 = false;
            bool checked2 = false;
            bool checked3 = false;
            string sEmpNo = string.Empty;
            string sDep = string.Empty;
            string sCC = string.Empty;
            if (!string.IsNullOrEmpty(sEmpNo)) //has ticked check box
            {
                sEmpNo = sEmpNo.Substring(0, sEmpNo.Length - 3);
                sEmpNo = " AND EMPLOYEE.EMP_NO IN ('" + sEmpNo + "')";
            }
            // In the Mco version, item.EmpAllDropDown is wrapped in quotes, so
            // CheckDirtyPayrollData must set it first. Otherwise the range query goes into IN() as
            // returned, carrying its own quotes.
            if (!checked1) //no ticked, then get the from and to
            {
                sEmpNo = "";
                if (item.IsMcoVersion)
                    sEmpNo = " AND EMPLOYEE.EMP_NO IN('" + item.EmpAllDropDown + "')";
                else
                    sEmpNo = " AND EMPLOYEE.EMP_NO IN(" + EMSGlobal.SetFromToQuery(ddlEmployeeFrom, ddlEmployeeTo) + ")";
            }
            // Ticked codes are escaped and joined. For example, D1 and D2 give AND
            // EMPLOYEE.DEPARTMENT_CODE IN ('D1','D2') once the trailing separator is cut.
            for (int i = 0; i < gvDepartment.Rows.Count; i++) ////depends on ticked checkbox
            {
                CheckBox cb = (CheckBox)gvDepartment.Rows[i].FindControl("chkSelectedDepartment");
                if (cb.Checked) // IF CHECKBOX TICKED
                {
                    sDep = sDep + EscapeSqlValue(gvDepartment.DataKeys[i]["DEPARTMENT_CODE"].ToString().Trim()) + "','";
                    checked2 = true;
                }
            }
            if (!string.IsNullOrEmpty(sDep))
            {
                sDep = sDep.Substring(0, sDep.Length - 3);
                sDep = " AND EMPLOYEE.DEPARTMENT_CODE IN ('" + sDep + "')";
            }
            // With no department ticked, the list is replaced by a clause on non-empty department
            // codes.
            if (!checked2)
            {
                sDep = "";
                sDep = " AND (EMPLOYEE.DEPARTMENT_CODE <> NULL OR EMPLOYEE.DEPARTMENT_CODE <>'')";
            }
            // Cost centres follow the same ticked-list or fallback pattern as departments.
            for (int i = 0; i < gvCostCentre.Rows.Count; i++) //depends on ticked checkbox
            {
                CheckBox cb = (CheckBox)gvCostCentre.Rows[i].FindControl("chkSelectedCostCentre");
                if (cb.Checked) // IF CHECKBOX TICKED
                {
                    sCC = sCC + EscapeSqlValue(gvCostCentre.DataKeys[i]["COST_CENTRE_CODE"].ToString().Trim()) + "','";
                    checked3 = true;
                }
            }
            if (!string.IsNullOrEmpty(sCC))
            {
                sCC = sCC.Substring(0, sCC.Length - 3);
                sCC = " AND EMPLOYEE.COST_CENTRE_CODE IN ('" + sCC + "')";
            }
            if (!checked3)
            {
                sCC = "";
                sCC = " AND (EMPLOYEE.COST_CENTRE_CODE <> NULL OR EMPLOYEE.COST_CENTRE_CODE <> '')";
            }

            // Each clause starts with AND, so the fragment appends directly to an existing WHERE
            // condition.
            return sEmpNo + sDep + sCC;

        }

        /// <summary>
        /// Returns the employee list without outer quotes for a caller that adds them. The Mco list
        /// is returned as stored; otherwise the range query loses its first and last character.
        /// </summary>
        protected string GetEmployeeNoSP()
        {
            string sEmpNo = string.Empty;
            bool checked1 = false;
            if (!checked1) //no ticked, then get the from and to
            {
                if (item.IsMcoVersion)
                {
                    sEmpNo = item.EmpAllDropDown;
                }
                else
                {
                    sEmpNo = EMSGlobal.SetFromToQuery(ddlEmployeeFrom, ddlEmployeeTo);
                    //remove the opening and closing single quote
                    sEmpNo = sEmpNo.Substring(1, sEmpNo.Length - 2);
                }
                return sEmpNo;
            }
            else
            {
                sEmpNo = sEmpNo.Substring(0, sEmpNo.Length - 3);
                return sEmpNo;
            }
        }
        /// <summary>
        /// Returns ticked department codes joined by ',' without outer quotes, or every grid row
        /// when none is ticked. Ticked D1 and D2 give D1','D2. With none ticked, the extra
        /// separator leaves D1','D2',' so the quoted result also lists an empty code. An empty grid
        /// gives an empty string.
        /// </summary>
        protected string GetDepartmentSP()
        {
            bool checked2 = false;
            string sDep = string.Empty;
            for (int i = 0; i < gvDepartment.Rows.Count; i++) ////depends on ticked checkbox
            {
                CheckBox cb = (CheckBox)gvDepartment.Rows[i].FindControl("chkSelectedDepartment");
                if (cb.Checked) // IF CHECKBOX TICKED
                {
                    sDep = sDep + EscapeSqlValue(gvDepartment.DataKeys[i]["DEPARTMENT_CODE"].ToString().Trim()) + "','";
                    checked2 = true;
                }
            }
            if (!checked2)
            {
                for (int i = 0; i < gvDepartment.Rows.Count; i++) ////depends on ticked checkbox
                {
                    sDep = sDep + EscapeSqlValue(gvDepartment.DataKeys[i]["DEPARTMENT_CODE"].ToString().Trim()) + "','";
                }

                sDep += "','";
            }

            sDep = sDep.Substring(0, sDep.Length - 3);
            return sDep;
        }
        /// <summary>
        /// Works like GetDepartmentSP for cost-centre codes. Ticked C1 gives C1; with none ticked
        /// every row is listed and a trailing empty entry is added.
        /// </summary>
        protected string GetCostCentreSP()
        {
            bool checked3 = false;
            string sCC = string.Empty;

            for (int i = 0; i < gvCostCentre.Rows.Count; i++) //depends on ticked checkbox
            {
                CheckBox cb = (CheckBox)gvCostCentre.Rows[i].FindControl("chkSelectedCostCentre");
                if (cb.Checked) // IF CHECKBOX TICKED
                {
                    sCC = sCC + EscapeSqlValue(gvCostCentre.DataKeys[i]["COST_CENTRE_CODE"].ToString().Trim()) + "','";
                    checked3 = true;
                }
            }

            if (!checked3)
            {
                for (int i = 0; i < gvCostCentre.Rows.Count; i++) ////depends on ticked checkbox
                {
                    sCC = sCC + EscapeSqlValue(gvCostCentre.DataKeys[i]["COST_CENTRE_CODE"].ToString().Trim()) + "','";
                }

                sCC += "','";
            }

            sCC = sCC.Substring(0, sCC.Length - 3);
            return sCC;
        }

    }
}
