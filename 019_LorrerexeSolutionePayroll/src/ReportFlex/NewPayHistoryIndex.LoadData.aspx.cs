/*
 * Builds the data set behind the pay history report. LoadData turns the page's filter controls,
 * session values and the EPayrollToken paging state into a PayhisProfileItem, then has adpPayhis
 * load employee rows into EMPTABLE and pay rows into PAYTABLE and PAYTABLE2 on the shared DbConn.
 * The print mode in sPrintby decides which ranges are filled and how the tables are reshaped
 * afterwards: the E, DD and CD modes prune employees with no pay rows and add a row for each extra
 * company an employee was paid under, while the print-all option collapses pay rows into one row
 * per pay code. Listed pay codes are deleted, and section and CPF percent columns are dropped for
 * the Y, D, C and print-all modes, before the connection is closed and DbConn's DataSet is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.ReportFlex;
using Lorrerex.eSolution.ePayroll.BLL;
using Lorrerex.eSolution.ePayroll.CompanyService;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class NewPayHistoryIndex : EPayrollBasePage
    {
        /// <summary>
        /// isNonPivot asks the adapter for split descriptions and keeps the pivot-only pay codes in
        /// PAYTABLE2. Returns null when the token holds no paging rows; otherwise returns
        /// DbConn.dbDataSet with the shaped EMPTABLE, PAYTABLE and PAYTABLE2.
        /// </summary>
        public DataSet LoadData(bool isNonPivot = false)
        {
            // eo is optional; every progress call is guarded, and the steps run from 8 to 21 in
            // call order.
            if (eo != null) eo.UpdateProgress(8);

            PayhisProfileItem item = new PayhisProfileItem();
            if (isNonPivot) item.IsSplitDescReq = true;
            item.PeriodFrom = ddlPeriodFrom.SelectedItem.Text.ToString().Trim();
            item.PeriodTo = ddlPeriodTo.SelectedItem.Text.ToString().Trim();
            // The employee list from the session replaces the item's own list only when the
            // session holds one.
            item.EmployeeList = Session["PayHisEmployeeList"] != null ? (List<ListItem>)Session["PayHisEmployeeList"] : item.EmployeeList;
            DataTable pageTable = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
            // Returning before any setting lookup or database work means callers must handle a
            // null result when no paging rows exist.
            if (pageTable.Rows.Count == 0) return null;

            // Each setting counts as on only when its value is exactly "1"; any other value,
            // including an empty one, leaves the flag false.
            isNewPayHist = GetPayHistorySetting("IS_NEW_PAYHIST") == "1";
            isUsingSqlTempEmp = GetPayHistorySetting("PAYHIST_SQLTEMPEMP") == "1";
            isFilterCompany = GetPayHistorySetting("IS_FILTER_COMPANY") == "1";

            if (eo != null) eo.UpdateProgress(9);
            // E, DD and CD all take the company from the token and the employee range from the
            // dropdown values.
            if (sPrintby == "E" || sPrintby == "DD" || sPrintby == "CD")
            {
                DataTable oldTable = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                int index = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex;
                item.Company = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
                // index is reassigned to the last paging row's position here and is not read again
                // in this branch.
                index = oldTable.Rows.Count - 1;

                item.EmpNoFrom = ddlFromEmployee.SelectedValue.ToString().Trim();
                item.EmpNoTo = ddlToEmployee.SelectedValue.ToString().Trim();
                // sqlTempEmp is built from the item as filled so far, so the company and employee
                // range must already be set above.
                if (isUsingSqlTempEmp)
                    sqlTempEmp = GetTempEmployeeQuery(item);

                item.PrintRemark = chkPrintRemark.Checked ? "1" : "0";
                // The CPF employee and employer percent flag is "1" only for Singapore with report
                // type "EF".
                item.ShowCPFEEERPercent = (EPayrollSession.Country == "SINGAPORE" && rdoReportType.SelectedValue == "EF") ? "1" : "0";
            }

            if (sPrintby == "D")
            {
                DataTable oldTable = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                int index = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex;
                // oldRow is the current page of the report; ReportPageIndex must be a valid row
                // index of ReportPaging, or this lookup throws.
                DataRow oldRow = oldTable.Rows[index];
                item.Company = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
                // On export the department range comes straight from the dropdowns; otherwise it
                // comes from the current paging row's DepFrom and DepTo.
                if ( Method == "Export" )
                {
                    item.DepFrom = ddlDepFrom.SelectedItem.Value.Trim();
                    item.DepTo = ddlDepTo.SelectedItem.Value.Trim();
                }
                else
                {
                    item.DepFrom = oldRow["DepFrom"].ToString().Trim();
                    item.DepTo = oldRow["DepTo"].ToString().Trim();
                }
                item.EmpNoFrom = ddlFromEmployee.SelectedValue.ToString().Trim();
                item.EmpNoTo = ddlToEmployee.SelectedValue.ToString().Trim();
            }
            
            if (sPrintby == "C")
            {
                DataTable oldTable = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                int index = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex;
                DataRow oldRow = oldTable.Rows[index];
                item.Company = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
                // Same choice as the D mode, but for cost centres, using the CstFrom and CstTo
                // paging columns.
                if ( Method == "Export" )
                {
                    item.CostcentreFrom = ddlCostcentreFrom.SelectedItem.Value.Trim();
                    item.CostcentreTo = ddlCostcentreTo.SelectedItem.Value.Trim();
                }
                else
                {
                    item.CostcentreFrom = oldRow["CstFrom"].ToString().Trim();
                    item.CostcentreTo = oldRow["CstTo"].ToString().Trim();
                }
                item.EmpNoFrom = ddlFromEmployee.SelectedValue.ToString().Trim();
                item.EmpNoTo = ddlToEmployee.SelectedValue.ToString().Trim();
            }

            // Y mode filters only by company and employee range; its oldRow lookup still needs a
            // valid page index.
            if (sPrintby == "Y")
            {
                DataTable oldTable = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                int index = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex;
                DataRow oldRow = oldTable.Rows[index];
                item.Company = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
                item.EmpNoFrom = ddlFromEmployee.SelectedValue.ToString().Trim();
                item.EmpNoTo = ddlToEmployee.SelectedValue.ToString().Trim();
            }

            if (eo != null) eo.UpdateProgress(10);
            item.ExportFlag = "0";
            // When sExportFlag is "1", every range is taken from the dropdowns, overwriting
            // whatever the print-mode branch set.
            if (sExportFlag == "1")
            {
                item.ExportFlag = "1";
                item.EmpNoFrom = ddlFromEmployee.SelectedItem.Value.Trim();
                item.EmpNoTo = ddlToEmployee.SelectedItem.Value.Trim();
                item.DepFrom = ddlDepFrom.SelectedItem.Value.Trim();
                item.DepTo = ddlDepTo.SelectedItem.Value.Trim();
                item.CostcentreFrom = ddlCostcentreFrom.SelectedItem.Value.Trim();
                item.CostcentreTo = ddlCostcentreTo.SelectedItem.Value.Trim();
            }
            // With company filtering on, the company dropdown wins over the token's company set
            // above.
            if(isFilterCompany) item.Company = ((ListControl)ddlCompany).SelectedItem.Value.Trim();
            item.Cycle = strCycle;
            item.Printby = sPrintby;
            // From here ExportFlag is "1" whatever the branch above chose.
            item.ExportFlag = "1";

            // Both session values must be present, since ToString on a missing entry throws.
            item.ExcludeIR21 = Session["ExcludeIR21"].ToString().Trim();
            item.ShowNRIC = Session["ShowNRIC"].ToString().Trim();
            item.ExcludeLeave = chkExcludeLeave.Checked;

            Dictionary<string, string> custReport = new Dictionary<string, string>();
            custReport.Add("PPARA_LV", "PPARA_LV");
            string errList = string.Empty;
            base.OpenDB();
            // Asks whether the PPARA_LV table exists with data; the answer is passed to the
            // loaders through IsPPARA_LV.
            bool isExistTable = ReportEngine.AreTableAndDataExists(custReport, ref errList, ref DbConn);
            item.IsPPARA_LV = isExistTable;
            if (eo != null) eo.UpdateProgress(11);
            base.OpenDB();
            DbConn.Timeout = 0;
            item.MultiCurrency = ddlCurrency.SelectedValue.ToString().Trim();
             
            // EMPTABLE is loaded first and PAYTABLE and PAYTABLE2 next, all on the same DbConn
            // with the same item and sqlTempEmp, so the pruning below can match them by EMP_NO.
            bool one = adpPayhis.OpenEmpTable(ref DbConn, false, "EMPTABLE", item, true, sqlTempEmp, isNewPayHist, eo);

            if (eo != null) eo.UpdateProgress(12);

            bool two = adpPayhis.OpenTempPaymentTable(ref DbConn, false, "PAYTABLE", "PAYTABLE2", item, true, isNonPivot: isNonPivot, sqlTempEmp: sqlTempEmp, isNewPayHis: isNewPayHist, eo: eo);
            
            
            if (eo != null) eo.UpdateProgress(13);
            // Statutory data is fetched for Singapore and Indonesia only.
            if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                adpPayhis.GetStatutoryInfo(ref DbConn, "STATUTORY");




            if (eo != null) eo.UpdateProgress(14);
            List<DataRow> listCompanyRow = new List<DataRow>();
            if (sPrintby == "E" || sPrintby == "DD" || sPrintby == "CD")
            {
                // An empty expression makes DIVISION and JOB_GRADE plain data columns, filled
                // below from each employee's EMPTABLE row.
                DbConn.dbDataSet.Tables["PAYTABLE"].Columns.Add("DIVISION", typeof(string), "");
                DbConn.dbDataSet.Tables["PAYTABLE"].Columns.Add("JOB_GRADE", typeof(string), "");
                DbConn.dbDataSet.Tables["PAYTABLE2"].Columns.Add("DIVISION", typeof(string), "");
                DbConn.dbDataSet.Tables["PAYTABLE2"].Columns.Add("JOB_GRADE", typeof(string), "");
                // Deleting rows marks them and leaves the collection in place, so the foreach
                // keeps going; AcceptChanges after the loop removes them.
                foreach (DataRow row in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] rPaytable = DbConn.dbDataSet.Tables["PAYTABLE"].Select("EMP_NO='" + row["EMP_NO"].ToString().Trim() + "'");
                    DataRow[] rPaytable2 = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("EMP_NO='" + row["EMP_NO"].ToString().Trim() + "'");
                    // An employee with no rows in either pay table is dropped before any company
                    // handling.
                    if (rPaytable.Length == 0 || rPaytable2.Length == 0)
                    {
                        row.Delete();
                        continue;
                    }
                    // dt holds the distinct COMPANYCODE values among this employee's PAYTABLE
                    // rows.
                    var dv = new DataView(DbConn.dbDataSet.Tables["PAYTABLE"].Select("EMP_NO='" + row["EMP_NO"].ToString().Trim() + "'").CopyToDataTable());
                    DataTable dt = dv.ToTable(true, new string[] { "COMPANYCODE" });
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow drEx in dt.Rows)
                        {
                            // Each company other than the employee row's own gets a copy of the
                            // row with that company's code, department and name. Example: an
                            // employee on company A with pay rows in A and B gets one extra row
                            // for B.
                            if (!row["COMPANYCODE"].ToString().Trim().Equals(drEx["COMPANYCODE"].ToString().Trim()))
                            {
                                DataRow drCopy = DbConn.dbDataSet.Tables["EMPTABLE"].NewRow();
                                drCopy.ItemArray = row.ItemArray.Clone() as object[];
                                drCopy["COMPANYCODE"] = drEx["COMPANYCODE"].ToString().Trim();
                                drCopy["DEPARTMENT"] = adpPayhis.GETDEPARTMENT(drEx["COMPANYCODE"].ToString().Trim(), row["EMP_NO"].ToString().Trim(), ref DbConn, false, item);
                                //Get company name
                                CompanyBALClient Client = new CompanyBALClient();
                                // The company name comes from the company service, one call for
                                // each extra company.
                                drCopy["COMPANYNAME"] = Client.LoadNamebyCode(new Company { Code = drEx["COMPANYCODE"].ToString().Trim() }, accessToken);

                                // Copies are queued rather than added now, because adding to
                                // EMPTABLE while its Rows are being enumerated would throw.
                                listCompanyRow.Add(drCopy);
                            }
                        }
                    }
                    // The pay rows are selected again, limited to the employee row's own company.
                    // If that company has none the row is dropped, though copies for other
                    // companies stay queued. Example: employee on A paid only in B ends with just
                    // the B row.
                    rPaytable = DbConn.dbDataSet.Tables["PAYTABLE"].Select("EMP_NO='" + row["EMP_NO"].ToString().Trim() + "' AND COMPANYCODE='" + row["COMPANYCODE"].ToString().Trim() + "'");
                    rPaytable2 = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("EMP_NO='" + row["EMP_NO"].ToString().Trim() + "' AND COMPANYCODE='" + row["COMPANYCODE"].ToString().Trim() + "'");
                    if (rPaytable.Length == 0 || rPaytable2.Length == 0)
                    {
                        row.Delete();
                        continue;
                    }

                    // DIVISION and JOB_GRADE are copied only onto pay rows matching the employee
                    // row's own company.
                    foreach (DataRow rPaytableRow in rPaytable)
                    {
                        rPaytableRow["DIVISION"] = row["DIVISION"].ToString();
                        rPaytableRow["JOB_GRADE"] = row["JOB_GRADE"].ToString();
                    }
                    foreach (DataRow rPaytable2Row in rPaytable2)
                    {
                        rPaytable2Row["DIVISION"] = row["DIVISION"].ToString();
                        rPaytable2Row["JOB_GRADE"] = row["JOB_GRADE"].ToString();
                    }
                }

                // Commits the deletions made in the loop before the queued copies are added.
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();
                if (eo != null) eo.UpdateProgress(15);
                if (listCompanyRow.Count > 0)
                {
                    foreach (DataRow newRow in listCompanyRow)
                    {
                        // The copies keep the column layout of the original rows because they were
                        // built with EMPTABLE.NewRow.
                        DbConn.dbDataSet.Tables["EMPTABLE"].Rows.Add(newRow);
                    }

                    DataView dv = DbConn.dbDataSet.Tables["EMPTABLE"].DefaultView;
                    // Sorts ascending by the column chosen in ddlSortBy, so its value must be an
                    // EMPTABLE column name.
                    dv.Sort = ddlSortBy.SelectedValue + " ASC";
                    DataTable dt = dv.ToTable("EMPTABLE");
                    // The sorted copy is also named EMPTABLE, so the old table must be removed
                    // first; a DataSet cannot hold two tables with one name.
                    DbConn.dbDataSet.Tables.Remove("EMPTABLE");
                    DbConn.dbDataSet.Tables.Add(dt);
                }
                else
                {
                    DataView dv = DbConn.dbDataSet.Tables["EMPTABLE"].DefaultView;
                    dv.Sort = ddlSortBy.SelectedValue + " ASC";
                    DataTable dt = dv.ToTable("EMPTABLE");
                    DbConn.dbDataSet.Tables.Remove("EMPTABLE");
                    DbConn.dbDataSet.Tables.Add(dt);
                }
            }

            DataRow[] opRow = null;
            // NVC rows are deleted from PAYTABLE in every mode and committed straight away.
            opRow = DbConn.dbDataSet.Tables["PAYTABLE"].Select("PAYCODE = 'NVC'");
            for (int v = 0; v < opRow.Length; v++)
            {
                opRow[v].Delete();
            }
            DbConn.dbDataSet.Tables["PAYTABLE"].AcceptChanges();

            opRow = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'NVC'");
            for (int v = 0; v < opRow.Length; v++)
            {
                opRow[v].Delete();
            }
            // NETT WAGES is deleted only from PAYTABLE2; PAYTABLE keeps it.
            opRow = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'NETT WAGES'");
            for (int v = 0; v < opRow.Length; v++)
            {
                opRow[v].Delete();
            }

            // In pivot mode, basic salary, full basic and the ordinary and additional CPF employee
            // and employer codes are also deleted from PAYTABLE2; non-pivot output keeps them.
            if (!isNonPivot)
            {
                opRow = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'BASIC SALARY'");
                for (int v = 0; v < opRow.Length; v++)
                {
                    opRow[v].Delete();
                }
                opRow = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'FULL BASIC'");
                for (int v = 0; v < opRow.Length; v++)
                {
                    opRow[v].Delete();
                }
                opRow = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'OWCPFEMPEE'");
                for (int v = 0; v < opRow.Length; v++)
                {
                    opRow[v].Delete();
                }
                opRow = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'OWCPFEMPER'");
                for (int v = 0; v < opRow.Length; v++)
                {
                    opRow[v].Delete();
                }
                opRow = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'AWCPFEMPEE'");
                for (int v = 0; v < opRow.Length; v++)
                {
                    opRow[v].Delete();
                }
                opRow = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'AWCPFEMPER'");
                for (int v = 0; v < opRow.Length; v++)
                {
                    opRow[v].Delete();
                }
            }
            // One AcceptChanges commits all the PAYTABLE2 deletions above, whichever mode ran.
            DbConn.dbDataSet.Tables["PAYTABLE2"].AcceptChanges();


            if (sPrintby == "E" || sPrintby == "DD" || sPrintby == "CD")
            { 
                // When pruning left no employees, both pay tables are emptied so no pay rows
                // remain without an employee.
                if (DbConn.dbDataSet.Tables["EMPTABLE"].Rows.Count == 0)
                {
                    DbConn.dbDataSet.Tables["PAYTABLE"].Clear();
                    DbConn.dbDataSet.Tables["PAYTABLE2"].Clear();
                }
            }
            if (eo != null) eo.UpdateProgress(16);
            // Print-all mode replaces each pay table with one row per distinct PAYCODE,
            // PAYCODE_SORT, CPF and TAX, summing the twelve amounts and the total.
            if (isPrintAllOption)
            {
                //Group By PAYCODE Column, SUM the AMOUNT1 and the same PAYCODE into 1 row.
                string company = string.Empty;
                string companyCode = string.Empty;
                string companyDesc = string.Empty;
                DataTable paytableAllOption = DbConn.dbDataSet.Tables["PAYTABLE"];
                // A specific company in the token keeps the company labels from the data; an empty
                // code or "ALL" uses "ALL" with the company name.
                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                {
                    // When a single company is chosen, its code, description and label are taken
                    // from the first PAYTABLE row. They stay empty when PAYTABLE has no rows.
                    if (paytableAllOption.Rows.Count > 0)
                    {
                        companyCode = paytableAllOption.Rows[0]["COMPANYCODE"].ToString();
                        companyDesc = paytableAllOption.Rows[0]["COMPANYDESC"].ToString();
                        company = paytableAllOption.Rows[0]["COMPANY"].ToString();
                    }
                }
                else
                {
                    companyDesc = GetCompanyName();
                    companyCode = "ALL";
                    // Example: a company name of "Group" gives the label "ALL(Group)".
                    company = companyCode + "(" + companyDesc + ")";
                }
                
                if (eo != null) eo.UpdateProgress(17);
                // Field<double> requires every AMOUNT and TAMOUNT value to be a non-null double; a
                // null throws here. Example: two OT rows with AMOUNT1 100 and 50 become one row
                // with AMOUNT1 150.
                var paytableResult = paytableAllOption.AsEnumerable()
                    .GroupBy(row => new { PAYCODE = row.Field<string>("PAYCODE"), PAYCODE_SORT = row.Field<string>("PAYCODE_SORT"), CPF = row.Field<string>("CPF"), TAX = row.Field<string>("TAX") })
                    .Select(grp => new {
                        PAYCODE = grp.Key.PAYCODE,
                        PAYCODE_SORT = grp.Key.PAYCODE_SORT,
                        CPF = grp.Key.CPF,
                        TAX = grp.Key.TAX,
                        COMPANY = company,
                        COMPANYCODE = companyCode,
                        COMPANYDESC = companyDesc,
                        AMOUNT1 = grp.Sum(r => r.Field<double>("AMOUNT1")),
                        AMOUNT2 = grp.Sum(r => r.Field<double>("AMOUNT2")),
                        AMOUNT3 = grp.Sum(r => r.Field<double>("AMOUNT3")),
                        AMOUNT4 = grp.Sum(r => r.Field<double>("AMOUNT4")),
                        AMOUNT5 = grp.Sum(r => r.Field<double>("AMOUNT5")),
                        AMOUNT6 = grp.Sum(r => r.Field<double>("AMOUNT6")),
                        AMOUNT7 = grp.Sum(r => r.Field<double>("AMOUNT7")),
                        AMOUNT8 = grp.Sum(r => r.Field<double>("AMOUNT8")),
                        AMOUNT9 = grp.Sum(r => r.Field<double>("AMOUNT9")),
                        AMOUNT10 = grp.Sum(r => r.Field<double>("AMOUNT10")),
                        AMOUNT11 = grp.Sum(r => r.Field<double>("AMOUNT11")),
                        AMOUNT12 = grp.Sum(r => r.Field<double>("AMOUNT12")),
                        TAMOUNT = grp.Sum(r => r.Field<double>("TAMOUNT"))
                    }).ToList();
                // The grouped result replaces PAYTABLE under the same name, so the old table is
                // removed before the new one is added.
                DataTable cpfPayTable = paytableResult.ToDataTable("PAYTABLE");
                DbConn.dbDataSet.Tables.Remove(paytableAllOption);
                DbConn.dbDataSet.Tables.Add(cpfPayTable);

                if (eo != null) eo.UpdateProgress(18);
                //Group By PAYCODE Column, SUM the AMOUNT1 and the same PAYCODE into 1 row.
                DataTable payTable2AllOption = DbConn.dbDataSet.Tables["PAYTABLE2"];
                // PAYTABLE2 is collapsed the same way and given the same company labels.
                var payTableResult2 = payTable2AllOption.AsEnumerable()
                    .GroupBy(row => new { PAYCODE = row.Field<string>("PAYCODE"), PAYCODE_SORT = row.Field<string>("PAYCODE_SORT"), CPF = row.Field<string>("CPF"), TAX = row.Field<string>("TAX") })
                    .Select(grp => new {
                        PAYCODE = grp.Key.PAYCODE,
                        PAYCODE_SORT = grp.Key.PAYCODE_SORT,
                        CPF = grp.Key.CPF,
                        TAX = grp.Key.TAX,
                        COMPANY = company,
                        COMPANYCODE = companyCode,
                        COMPANYDESC = companyDesc,
                        AMOUNT1 = grp.Sum(r => r.Field<double>("AMOUNT1")),
                        AMOUNT2 = grp.Sum(r => r.Field<double>("AMOUNT2")),
                        AMOUNT3 = grp.Sum(r => r.Field<double>("AMOUNT3")),
                        AMOUNT4 = grp.Sum(r => r.Field<double>("AMOUNT4")),
                        AMOUNT5 = grp.Sum(r => r.Field<double>("AMOUNT5")),
                        AMOUNT6 = grp.Sum(r => r.Field<double>("AMOUNT6")),
                        AMOUNT7 = grp.Sum(r => r.Field<double>("AMOUNT7")),
                        AMOUNT8 = grp.Sum(r => r.Field<double>("AMOUNT8")),
                        AMOUNT9 = grp.Sum(r => r.Field<double>("AMOUNT9")),
                        AMOUNT10 = grp.Sum(r => r.Field<double>("AMOUNT10")),
                        AMOUNT11 = grp.Sum(r => r.Field<double>("AMOUNT11")),
                        AMOUNT12 = grp.Sum(r => r.Field<double>("AMOUNT12")),
                        TAMOUNT = grp.Sum(r => r.Field<double>("TAMOUNT"))
                    }).ToList();
                DataTable cpfPayTable2 = payTableResult2.ToDataTable("PAYTABLE2");
                DbConn.dbDataSet.Tables.Remove(payTable2AllOption);
                DbConn.dbDataSet.Tables.Add(cpfPayTable2);

                if (eo != null) eo.UpdateProgress(19);
                // sum collects the twelve monthly averages for the one Average Gross Wage row
                // filled below.
                double sum = 0;

                var payTable = from r in DbConn.dbDataSet.Tables["PAYTABLE"].AsEnumerable()
                               where r.Field<string>("PAYCODE") == "GROSS WAGES"
                               select r;
                // When no GROSS WAGES or Employee Count row exists, an empty table is used and
                // the averages below are left as they are.
                DataTable grossWages = payTable.Any() ? payTable.CopyToDataTable() : DbConn.dbDataSet.Tables["PAYTABLE"].Clone();
                var payTable2 = from r in DbConn.dbDataSet.Tables["PAYTABLE2"].AsEnumerable()
                               where r.Field<string>("PAYCODE") == "Employee Count"
                                select r;
                DataTable empCount = payTable2.Any() ? payTable2.CopyToDataTable() : DbConn.dbDataSet.Tables["PAYTABLE2"].Clone();
                foreach (DataRow row in DbConn.dbDataSet.Tables["PAYTABLE2"].Rows) {
                    // Only the first Average Gross Wage row is filled, and only when both source
                    // rows exist; the loop then breaks.
                    if (row["PAYCODE"].ToString() == "Average Gross Wage" && grossWages.Rows.Count > 0 && empCount.Rows.Count > 0) {
                        for (int i = 1; i < 13; i++) {
                            // A month whose employee count reads "0" divides by 1, so that month's
                            // average is its gross wage. Example: gross 9000 and count 3 give
                            // 3000; gross 9000 and count 0 give 9000.
                            double div = empCount.Rows[0]["AMOUNT" + i].ToString() == "0" ? 1 : double.Parse(empCount.Rows[0]["AMOUNT" + i].ToString());
                            double avgCount = (double.Parse(grossWages.Rows[0]["AMOUNT" + i].ToString()) / div);
                            row["AMOUNT" + i] = avgCount.ToString();
                            sum += avgCount;
                            }
                        // TAMOUNT is the sum of the twelve monthly averages, not total gross over
                        // total count.
                        row["TAMOUNT"] = sum.ToString();
                        break;
                    }
                }
            }

            if (eo != null) eo.UpdateProgress(20);
            // These modes drop the section and CPF percent columns; the E, DD and CD modes keep
            // them unless the print-all option is set.
            if (sPrintby == "Y" || sPrintby == "D" || sPrintby == "C" || isPrintAllOption)
            {
                // Each removal is guarded because removing a column that is not there throws.
                if (DbConn.dbDataSet.Tables["PAYTABLE"].Columns.Contains("SECTION")) DbConn.dbDataSet.Tables["PAYTABLE"].Columns.Remove("SECTION");
                if (DbConn.dbDataSet.Tables["PAYTABLE"].Columns.Contains("SECTION_DESC")) DbConn.dbDataSet.Tables["PAYTABLE"].Columns.Remove("SECTION_DESC");
                if (DbConn.dbDataSet.Tables["PAYTABLE"].Columns.Contains("CPFEMPEE_PERCENT")) DbConn.dbDataSet.Tables["PAYTABLE"].Columns.Remove("CPFEMPEE_PERCENT");
                if (DbConn.dbDataSet.Tables["PAYTABLE"].Columns.Contains("CPFEMPER_PERCENT")) DbConn.dbDataSet.Tables["PAYTABLE"].Columns.Remove("CPFEMPER_PERCENT");
                DbConn.dbDataSet.Tables["PAYTABLE"].AcceptChanges();

                if (DbConn.dbDataSet.Tables["PAYTABLE2"].Columns.Contains("SECTION")) DbConn.dbDataSet.Tables["PAYTABLE2"].Columns.Remove("SECTION");
                if (DbConn.dbDataSet.Tables["PAYTABLE2"].Columns.Contains("SECTION_DESC")) DbConn.dbDataSet.Tables["PAYTABLE2"].Columns.Remove("SECTION_DESC");
                if (DbConn.dbDataSet.Tables["PAYTABLE2"].Columns.Contains("CPFEMPEE_PERCENT")) DbConn.dbDataSet.Tables["PAYTABLE2"].Columns.Remove("CPFEMPEE_PERCENT");
                if (DbConn.dbDataSet.Tables["PAYTABLE2"].Columns.Contains("CPFEMPER_PERCENT")) DbConn.dbDataSet.Tables["PAYTABLE2"].Columns.Remove("CPFEMPER_PERCENT");
                DbConn.dbDataSet.Tables["PAYTABLE2"].AcceptChanges();
            }

            // The database is closed before returning; the caller gets DbConn's DataSet with the
            // tables shaped above.
            base.CloseDB();
            if (eo != null) eo.UpdateProgress(21);
            return DbConn.dbDataSet;
        }
    }
}
