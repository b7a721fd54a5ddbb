using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.PeriodService;
using System.IO;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.GLService;
using Lorrerex.eSolution.ePayroll.GL.Model.EVVIRIOCustomization;
using AjaxControlToolkit;
using System.Text.RegularExpressions;
using Lorrerex.eSolution.Adapter;
using FlexCel.Core;
using PayhistoryAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayhistoryAdapter;

namespace Lorrerex.eSolution.ePayroll.GL
{

    public partial class GL_EVVIRIO_CostAllocationReport : EPayrollBasePage
    {
        /// <summary>
        /// Created anew in BindDDLPeriod each time a period dropdown is bound; its LoadbyYears
        /// result becomes the dropdown's data source.
        /// </summary>
        private PeriodBALClient periodBAL;
        /// <summary>
        /// Fetched at the start of every Page_Load, before BindDDLPeriod runs, because the period
        /// service call passes it along with the year list.
        /// </summary>
        private AccessToken accessToken;
        private PayhistoryAdapter payhistoryAdapter;
        private GLAdapter glAdapter;
        private CodeAdapter codeAdapter;
        private SetupAdapter setupAdapter;

        /// <summary>
        /// Set at the end of each Page_Load from the session's ePayroll token and upper-cased, so
        /// it is filled on postbacks too. The export writes it in cell B3, and listVariable adds it
        /// as UserId.
        /// </summary>
        private string epayrollUserID = string.Empty;
        private String userID = String.Empty;
        /// <summary>
        /// Filled through GetCustomGLID on every request. It scopes the GL code lookup in
        /// PrepareLineItemMappingData and the LineHeader picklist in PrepareLineHeaderTable.
        /// </summary>
        private String GLID = String.Empty;

        /// <summary>
        /// Both generators point this at the pay transaction table before the row writers run; the
        /// writers themselves receive that table as a parameter.
        /// </summary>
        private DataTable _dtSource; // store the pay data source table here

        /// <summary>
        /// One shared instance that SetRowContext overwrites for each main, CDAC and SDL row, so it
        /// only ever holds the row written last.
        /// </summary>
        private ReportRowContext _ctx = new ReportRowContext();

        /// <summary>
        /// Static and compiled once for the class. Norm uses it to collapse any run of whitespace
        /// into a single space, so a tab followed by two spaces between two words becomes one
        /// space.
        /// </summary>
        private static readonly Regex _rxWs = new Regex("\\s+", RegexOptions.Compiled);

        /// <summary>
        /// Runs on every request; the access token and GLID are reloaded first because
        /// BindDDLPeriod and the export methods read them. Only on the first request are both
        /// period dropdowns bound to the login period's year plus the year before it. From defaults
        /// to month 01 of the login year and To to the login period itself, e.g. login year YYYY
        /// gives From = YYYY01.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.accessToken = base.GetAccessToken();
            GetCustomGLID(ref GLID);
            if (!Page.IsPostBack)
            {
                Period p = new Period();
                p.Value = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Period;
                BindDDLPeriod(ddlPeriodFrom, p);
                BindDDLPeriod(ddlPeriodTo, p);
                // DropDownList throws when SelectedValue names an item that is not in its bound
                // list, so this needs the period service to return month 01 of the login year.
                ddlPeriodFrom.SelectedValue = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Year + "01";
                ddlPeriodTo.SelectedValue = p.Value;
            }
            // Read after the !IsPostBack block so that the export handler, which runs on a
            // postback, still has the user ID.
            this.epayrollUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper().ToString();
        }
        protected void ddlReport_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens DbConn, lets GLAdapter.GetCODE fill the caller's string through ref, and closes
        /// the connection again. Page_Load calls it with ref GLID, so the result lands straight in
        /// the field.
        /// </summary>
        private void GetCustomGLID(ref string glid)
        {
            this.OpenDB();
            this.glAdapter = new GLAdapter();
            this.glAdapter.GetCODE(ref this.DbConn, ref glid);
            this.CloseDB();

        }

        /// <summary>
        /// Builds the cycle list for an SQL IN clause from the ticked ckbCycle1 items. Each ticked
        /// value is appended with the three characters quote, comma, quote; the trailing three are
        /// cut off, and the whole is wrapped in quotes. For ticked A and B: A','B',' becomes A','B
        /// and then 'A','B'. With nothing ticked the result is two quotes, and when ckbFullMonth is
        /// ticked a fixed list replaces whatever was selected.
        /// </summary>
        string PrepareCycleFilterString()
        {
            string newStr = "";
            string counter = "";
            for (int i = 0; i < this.ckbCycle1.Items.Count; i++)
            {
                if (this.ckbCycle1.Items[i].Selected)
                {
                    counter = this.ckbCycle1.Items[i].Value.ToString() + "','";
                    newStr = newStr + counter;
                }
            }
            // Only trims when more than the separator is present. A single one-character value
            // followed by the separator is four characters long and trims to just that character;
            // an empty string is left untouched.
            if (newStr.Length > 3)
            {
                newStr = newStr.Substring(0, newStr.Length - 3);
            }

            // Full month overrides the checkbox selection entirely with a fixed set of cycle
            // codes, so the ticks that ckbFullMonth_CheckedChanged sets only change what the user
            // sees.
            if (this.ckbFullMonth.Checked)
                newStr = @"E','M','S','B','1','2','3','4','5";

            return "'" + newStr + "'";
        }

        /// <summary>
        /// Inner-joins each line item to its LineHeader picklist row (LineHeader = ItemCode) and
        /// flattens the result into a DataTable with the column names the writers read. Items whose
        /// header code has no picklist row are dropped, and headers without items produce nothing.
        /// Rows are ordered by header DisplayOrder, then ItemCode; item order inside a header is
        /// left to WriteMainLineItems. Field&lt;int&gt; and Field&lt;bool&gt; throw on DBNull, so
        /// DisplayOrder, IsActive, SortNo and ID must be populated.
        /// </summary>
        private DataTable PrepareLineItemJoinedTable(DataTable dtLineItem, DataTable dtLineHeader)
        {
            var joinedData = from item in dtLineItem.AsEnumerable()
                             join header in dtLineHeader.AsEnumerable() on item.Field<string>("LineHeader") equals header.Field<string>("ItemCode")
                             orderby header.Field<int>("DisplayOrder"), header.Field<string>("ItemCode")
                             select new
                             {
                                 // The mapping table's MRI_MCST, MRI_MCH and SAPCode columns are
                                 // renamed here to MCST_GLCODE, MCH_GLCODE and SAP_GLCODE;
                                 // WriteStaticColumns and the summary read the new names.
                                 LineHeader = item.Field<string>("LineHeader"),
                                 LineHeaderNote = header.Field<string>("ItemNotes"),
                                 DisplayOrder = header.Field<int>("DisplayOrder"),
                                 ActiveStatus = header.Field<bool>("IsActive"),
                                 MCST_GLCODE = item.Field<string>("MRI_MCST"),
                                 MCST_GLCODE_DESC = item.Field<string>("MCST_GLCODE_DESC"),
                                 MCH_GLCODE = item.Field<string>("MRI_MCH"),
                                 MCH_GLCODE_DESC = item.Field<string>("MCH_GLCODE_DESC"),
                                 SAP_GLCODE = item.Field<string>("SAPCode"),
                                 SAP_GLCODE_DESC = item.Field<string>("SAP_GLCODE_DESC"),
                                 LineItem = item.Field<string>("LineItem"),
                                 LineItemSortNo = item.Field<int>("SortNo"),
                                 LineItemID = item.Field<int>("ID"),
                             };

            // An anonymous-type query cannot be returned from the method, so its rows are copied
            // into a typed table. The table's 13 columns match the projection, in the same order
            // as the object array below.
            var tbl = new DataTable();
            tbl.Columns.Add("LineHeader", typeof(String));
            tbl.Columns.Add("LineHeaderNote", typeof(String));
            tbl.Columns.Add("DisplayOrder", typeof(int));
            tbl.Columns.Add("ActiveStatus", typeof(bool));
            tbl.Columns.Add("MCST_GLCODE", typeof(String));
            tbl.Columns.Add("MCST_GLCODE_DESC", typeof(String));
            tbl.Columns.Add("MCH_GLCODE", typeof(String));
            tbl.Columns.Add("MCH_GLCODE_DESC", typeof(String));
            tbl.Columns.Add("SAP_GLCODE", typeof(String));
            tbl.Columns.Add("SAP_GLCODE_DESC", typeof(String));
            tbl.Columns.Add("LineItem", typeof(String));
            tbl.Columns.Add("LineItemSortNo", typeof(int));
            tbl.Columns.Add("LineItemID", typeof(int));
            foreach (var item in joinedData)
            {

                // Values are positional, so a new column must be added at the same position both
                // in the Columns.Add calls above and in this array.
                tbl.Rows.Add(new object[] {
                item.LineHeader,
                item.LineHeaderNote,
                item.DisplayOrder,
                item.ActiveStatus,
                item.MCST_GLCODE,
                item.MCST_GLCODE_DESC,
                item.MCH_GLCODE,
                item.MCH_GLCODE_DESC,
                item.SAP_GLCODE,
                item.SAP_GLCODE_DESC,
                item.LineItem,
                item.LineItemSortNo,
                item.LineItemID
            });
            }
            return tbl;
        }

        /// <summary>
        /// Loads the EVVIRIO line-item mapping into a standalone table and adds a description for
        /// each of its three GL codes. The mapping comes through GLAdapter into DbConn's dataset
        /// under TblLineItem. The GL code list comes from the GL service, limited to the three GL
        /// categories and ordered by category and SEQ. When the adapter reports failure, the new
        /// empty table with no columns is returned, and it joins to nothing.
        /// </summary>
        private DataTable PrepareLineItemMappingData()
        {
            String tableName = "TblLineItem";
            DataTable dtLineItem = new DataTable(tableName);
            this.OpenDB();
            GLBALClient GLBAL = new GLBALClient();
            this.glAdapter = new GLAdapter();
            bool isRetrieved = this.glAdapter.LoadLineItemMappingForEVVIRIO(ref DbConn, tableName, null);

            string where;
            where = " WHERE GLCATEGORY IN ('SAP Account', 'MRI Account for MCST','MRI Account for MCH')";

            // This service call runs whether or not the mapping load succeeded; only the first
            // table of the returned DataSet is used.
            DataTable result = GLBAL.Load_GL_CODE(new ReportUtility()
            {
                GLID = this.GLID,
                SearchBy = where,
                OrderBy = " ORDER BY GLCATEGORY,SEQ"
            }, GetAccessToken()).Tables[0];

            if (isRetrieved)
            {
                // Clone copies only the schema and ImportRow copies each row, so the returned
                // table does not share rows with DbConn.dbDataSet.
                dtLineItem = DbConn.dbDataSet.Tables[tableName].Clone();
                dtLineItem.TableName = tableName;
                foreach (DataRow dataRow in DbConn.dbDataSet.Tables[tableName].Rows)
                {
                    dtLineItem.ImportRow(dataRow);
                }
                // The three description columns are added only when the GL code list came back.
                // PrepareLineItemJoinedTable reads MCST_GLCODE_DESC and the other two by name, so
                // the join needs this branch to have run.
                if (result != null)
                {
                    dtLineItem.Columns.Add("MCST_GLCODE_DESC", typeof(String));
                    dtLineItem.Columns.Add("MCH_GLCODE_DESC", typeof(string));
                    dtLineItem.Columns.Add("SAP_GLCODE_DESC", typeof(string));

                    // Each mapping row is compared with every GL code of the matching category, so
                    // the work grows as mapping rows times GL codes. Convert.ToString turns DBNull
                    // into an empty string, so a missing code matches a GL row with an empty code.
                    // If several GL rows share a code, the last one's DESC is kept.
                    foreach (DataRow row in dtLineItem.Rows)
                    {

                        foreach (DataRow r in result.Select("GLCATEGORY = 'MRI Account for MCST'"))
                        {
                            if (Convert.ToString(row["MRI_MCST"]) == Convert.ToString(r["GLCode"]))
                            {
                                row["MCST_GLCODE_DESC"] = r["DESC"];
                            }
                        };

                        foreach (DataRow r in result.Select("GLCATEGORY = 'MRI Account for MCH'"))
                        {
                            if (Convert.ToString(row["MRI_MCH"]) == Convert.ToString(r["GLCode"]))
                            {
                                row["MCH_GLCODE_DESC"] = r["DESC"];
                            }
                        };

                        foreach (DataRow r in result.Select("GLCATEGORY = 'SAP Account'"))
                        {
                            if (Convert.ToString(row["SAPCode"]) == Convert.ToString(r["GLCode"]))
                            {
                                row["SAP_GLCODE_DESC"] = r["DESC"];
                            }
                        }

                    }
                    // AcceptChanges only marks the filled-in descriptions as unchanged row state;
                    // the values stay.
                    dtLineItem.AcceptChanges();
                }

            }
            this.CloseDB();

            return dtLineItem;
        }

        /// <summary>
        /// Reads the LineHeader picklist for the current GLID into a new table. Its ItemCode,
        /// ItemNotes, DisplayOrder and IsActive columns are what PrepareLineItemJoinedTable joins
        /// and sorts on.
        /// </summary>
        private DataTable PrepareLineHeaderTable()
        {
            DataTable dtLineHeader = new DataTable("LineHeaderRaw");
            this.OpenDB();
            this.setupAdapter = new SetupAdapter();
            this.setupAdapter.GetPicklistDataTable(this.DbConn, ref dtLineHeader, "LineHeader", this.GLID, null);
            this.CloseDB();
            return dtLineHeader;
        }

        private double GetAmount(DataRow r)
        {
            var temp = r["AMOUNT"];
            if (temp == null || temp == DBNull.Value)
                return 0;
            return Convert.ToDouble(temp);
        }

        /// <summary>
        /// Fetches the pay records for the selected From and To period values (yyyymm) and the
        /// cycle filter string. Despite the local's name, this table holds pay records. The rest of
        /// the report reads these columns from it by name: Company_Desc, GLCategory,
        /// CostCentre_Desc, LineHeader, LineItem, LineItemID, Amount, EmployerCPFAmount, EMPCODE,
        /// and the GL code and description columns.
        /// </summary>
        private DataTable PreparePayTransactionTable()
        {
            string filterCycle = PrepareCycleFilterString();
            DataTable dtLineHeader = new DataTable("TblPayRecord");
            this.OpenDB();
            payhistoryAdapter = new PayhistoryAdapter();
            payhistoryAdapter.GetPayTransactionForEVVIRIOCostAllocation(
                    ref this.DbConn,
                    ref dtLineHeader,
                    this.ddlPeriodFrom.SelectedValue,  // yyyymm
                    this.ddlPeriodTo.SelectedValue,    // yyyymm
                    filterCycle
                );


            this.CloseDB();

            return dtLineHeader;
        }

        /// <summary>
        /// Validates the period span, then builds the file name from the report dropdown and hands
        /// off to GenerateReportDynamic, which ends the response with the workbook.
        /// </summary>
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            var param = listVariable();
            payhistoryAdapter = new PayhistoryAdapter();
            this.OpenDB();
            // ComparePeriod receives the trimmed display texts of the two period items, not their
            // values. When it returns false the page shows the error and no file is produced.
            if (!payhistoryAdapter.ComparePeriod(ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim()))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "The two period distance is more than 12 months.Please retry!", false, null);
                return;
            }

            this.CloseDB();
            // The report value is trimmed before it is passed, and GenerateReportFileName adds FOR
            // FINANCE only for an exact, case-sensitive CAR_FINANCE.
            String fileName = GenerateReportFileName(ddlReport.SelectedValue.Trim().ToString());
            this.GenerateReportDynamic(fileName);
        }

        /// <summary>
        /// Builds the standard layout, where every company keeps its cost-centre columns and every
        /// subtotal, total and grand total cell is an Excel formula. The steps must run in this
        /// order: the column map needs the groups, the header writers need the map and the grand
        /// total column, and the row writers need both. Column widths and the row autofit come
        /// after the values, so row heights match the final text.
        /// </summary>
        private void GenerateNormalReport(string fileName)
        {
            XlsFile xls = new XlsFile(true);
            // A new workbook with a single sheet; all later SetCellValue calls write to it.
            xls.NewFile(1);

            // Each Prepare call opens and closes DbConn on its own, so these loads run one after
            // another, each with its own connection cycle.
            DataTable payRecords = PreparePayTransactionTable();
            _dtSource = payRecords;

            DataTable dtLineItem = PrepareLineHeaderTable();

            DataTable lineItemRecords = PrepareLineItemMappingData();

            DataTable joinedData = PrepareLineItemJoinedTable(lineItemRecords, dtLineItem);

            // Columns are built from the pay records, so a company, category or cost centre with
            // no pay record in the selected range gets no column.
            var groups = BuildColumnGroups(payRecords);

            // Dynamic columns start at 7 (G) because columns A to F hold the two MRI codes, the
            // MRI description, the SAP code, the SAP description and the line item label.
            var map = BuildColumnMap(groups, startCol: 7);

            // The grand total goes one column past the highest map index: a map spanning G to L (7
            // to 12) puts it in 13, column M.
            int grandTotalCol = GetGrandTotalColumn(map, 7);

            // The title comes from GenerateReportFileName without a report argument, so the sheet
            // title never carries the FOR FINANCE suffix that the file name may have.
            WriteReportHeader(xls, GenerateReportFileName());

            WriteColumnHeaders(xls, groups, map, grandTotalCol);

            // Draws thin borders on all sides of the category row (5) and the cost-centre row (6),
            // from G through the grand total column. This runs after WriteColumnHeaders, so on row
            // 5 it replaces the medium outer border that ApplyTableBorder put there.
            ApplyFullBordersToRow(xls, 5, 7, grandTotalCol);
            ApplyFullBordersToRow(xls, 6, 7, grandTotalCol);

            // false selects formula mode in WriteRowFormulas and passes no target company, so
            // every company keeps its detailed columns.
            WriteDataRows(xls, joinedData, payRecords, groups, map, grandTotalCol, false, null);

            // Ch converts characters to the 1/256-character width units that SetColWidth takes,
            // e.g. 38 becomes 9728.
            xls.SetColWidth(5, Ch(38)); // E ≈ 38 chars
            xls.SetColWidth(6, Ch(54)); // F ≈ 54 chars

            // Autofit rows across the workbook
            xls.AutofitRowsOnWorkbook(
                true,
                true,
                1.10f,
                0,
                0,
                409,
                TAutofitMerged.Balanced
            );

            // Write file
            using (var ms = new MemoryStream())
            {
                // Saved into memory first so the exact byte length can be sent as Content-Length.
                xls.Save(ms);
                ms.Position = 0;

                base.Response.Clear();
                // The current value of the hidden field TokenValue is sent back as the cookie
                // fileDownloadToken together with the file.
                this.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                base.Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".xls");
                base.Response.AddHeader("Content-Length", ms.Length.ToString());
                base.Response.ContentEncoding = System.Text.Encoding.UTF8;
                base.Response.ContentType = "application/ms-excel";
                base.Response.BinaryWrite(ms.ToArray());
                base.Response.Flush();
                // Response.End stops the request here, so no page markup follows the workbook
                // bytes.
                base.Response.End();
            }
        }

        /// <summary>
        /// Looks up the company whose cost-centre detail the finance layout collapses. The setup
        /// parameter CA_report_hide_company is read first and passed to CompanyAdapter, and the
        /// code then reads the CompanyToHide table from DbConn's dataset. The CompanyName of its
        /// first row is returned. The name is later compared with pay-record Company_Desc text, so
        /// it must match that text apart from case and surrounding spaces.
        /// </summary>
        private string GetHidingCompanyName()
        {
            string hidedCompany = "";

            Core.BaseAdapter baseAdapater = new Core.BaseAdapter();
            CompanyAdapter compAdapter = new CompanyAdapter();

            string tableName = "CompanyToHide";
            this.OpenDB();
            // Get the Setup Parameter for the hided company name
            string paramString = baseAdapater.LoadSetupParam("CA_report_hide_company", "ePayroll");

            // Load the company whose details are to be hidden
            compAdapter.OpenTableOneCompany(ref this.DbConn, tableName, paramString);
            // A missing table or an empty one leaves the result as an empty string. With an empty
            // name, CollapseMapForFinance still matches columns whose company normalised to empty.
            // WriteDynamicValues and WriteHeadcountRow, however, skip their target-company paths
            // because the name is blank.
            if(this.DbConn.dbDataSet.Tables[tableName] != null) {
                if (this.DbConn.dbDataSet.Tables[tableName].Rows.Count > 0) {
                    DataRow row = this.DbConn.dbDataSet.Tables[tableName].Rows[0];
                    hidedCompany = Convert.ToString(row["CompanyName"]);
                }
            }

            this.CloseDB();

            return hidedCompany;
        }

        /// <summary>
        /// Runs the same pipeline as GenerateNormalReport, except that the column map is collapsed
        /// for the hidden company and the row writers run with isFinanceReport true. In that mode
        /// WriteRowFormulas computes subtotals and company totals as values in C#, which lets the
        /// hidden company's subtotal cells keep the sums WriteDynamicValues wrote directly. The
        /// groups list is not collapsed, so writers that iterate groups still see the hidden
        /// company's categories and look up their columns in the shrunken map.
        /// </summary>
        private void GenerateFinanceReport(string fileName)
        {
            XlsFile xls = new XlsFile(true);
            xls.NewFile(1);

            DataTable payRecords = PreparePayTransactionTable();
            _dtSource = payRecords;

            DataTable dtLineItem = PrepareLineHeaderTable();

            DataTable lineItemRecords = PrepareLineItemMappingData();

            DataTable joinedData = PrepareLineItemJoinedTable(lineItemRecords, dtLineItem);

            // Company → Category → CostCentre
            var groups = BuildColumnGroups(payRecords);

            // Loaded before the map is built; an empty name switches off the finance target paths
            // further down.
            var hideCompanyName = GetHidingCompanyName();

            // 1) Build full map (Company → Categories → CostCentre/Subtotal → Total)
            var map = BuildColumnMap(groups, startCol: 7);

            // Replaces the map with one that keeps only the hidden company's SubTotal and Total
            // columns and renumbers every column from G, so the grand total column must be
            // computed after this step.
            map = CollapseMapForFinance(map, hideCompanyName);


            int grandTotalCol;
            grandTotalCol = GetGrandTotalColumn(map, 7);


            // Same title as the normal report, without the FOR FINANCE suffix that the file name
            // carries.
            WriteReportHeader(xls, GenerateReportFileName()); // title at A1

            WriteColumnHeaders(xls, groups, map, grandTotalCol); // writes the 3-row merged headers: Company → Category → CostCentre

            ApplyFullBordersToRow(xls, 5, 7, grandTotalCol);
            ApplyFullBordersToRow(xls, 6, 7, grandTotalCol);

            // 3) Rows
            WriteDataRows(xls, joinedData, payRecords, groups, map, grandTotalCol, true, hideCompanyName);

            // The finance layout also fixes the widths of columns A and B, the two MRI code
            // columns.
            xls.SetColWidth(1, Ch(30)); // A  ~30 chars
            xls.SetColWidth(2, Ch(30)); // B  ~30 chars


            xls.SetColWidth(5, Ch(38)); // E ≈ 38 chars
            xls.SetColWidth(6, Ch(54)); // F ≈ 54 chars

            // Autofit rows across the workbook
            xls.AutofitRowsOnWorkbook(
                true,
                true,
                1.10f,
                0,
                0,
                409,
                TAutofitMerged.Balanced
            );

            // Write file
            using (var ms = new MemoryStream())
            {
                xls.Save(ms);
                ms.Position = 0;

                base.Response.Clear();
                this.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                base.Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".xls");
                base.Response.AddHeader("Content-Length", ms.Length.ToString());
                base.Response.ContentEncoding = System.Text.Encoding.UTF8;
                base.Response.ContentType = "application/ms-excel";
                base.Response.BinaryWrite(ms.ToArray());
                base.Response.Flush();
                base.Response.End();
            }
        }



        /// <summary>
        /// Chooses the layout from the report dropdown. CAR_FINANCE in any case, with surrounding
        /// spaces ignored, gives the finance report; any other value, including none, gives the
        /// normal one. Both branches stream the file and end the response.
        /// </summary>
        private void GenerateReportDynamic(string fileName)
        {
            bool isFinanceReport = string.Equals(ddlReport.SelectedValue?.Trim(), "CAR_FINANCE", StringComparison.OrdinalIgnoreCase);

            if (isFinanceReport)
                GenerateFinanceReport(fileName);
            else
                GenerateNormalReport(fileName);
        }

        /// <summary>
        /// Opens DbConn, loads the company profile into CompanyTable and returns the trimmed
        /// COMPANY value of its first row. A failed query returns an empty string. Rows[0] requires
        /// the profile table to have at least one row.
        /// </summary>
        protected string GetCompanyName()
        {
            this.OpenDB();
            string compName = string.Empty;

            var companyAdapter = new CompanynameAdapter();
            var isQuerySuccess = companyAdapter.OpenTableCompanyProfile(ref this.DbConn, false, "CompanyTable");
            if (!isQuerySuccess)
                return "";

            DataRow row = this.DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            compName = row["COMPANY"].ToString().Trim();

            this.CloseDB();
            return compName;
        }

        /// <summary>
        /// Collects name and value pairs for the current day, month, year, long time, user and
        /// report title. Day and month are not zero-padded, so the fifth of a month is 5, and each
        /// entry reads the clock separately. The title is built without the report type, so it
        /// never has FOR FINANCE.
        /// </summary>
        private List<VariableClass> listVariable()
        {
            List<VariableClass> var = new List<VariableClass>();

            var.Add(new VariableClass() { variableName = "Days", variable = DateTime.Now.Day.ToString() });
            var.Add(new VariableClass() { variableName = "Months", variable = DateTime.Now.Month.ToString() });
            var.Add(new VariableClass() { variableName = "Years", variable = DateTime.Now.Year.ToString() });
            var.Add(new VariableClass() { variableName = "Time", variable = DateTime.Now.ToLongTimeString() });
            var.Add(new VariableClass() { variableName = "UserId", variable = this.epayrollUserID });
            var.Add(new VariableClass() { variableName = "ReportTitle", variable = GenerateReportFileName() });


            return var;
        }

        /// <summary>
        /// Starts from a fixed title, adds FOR FINANCE for an exact CAR_FINANCE, then appends the
        /// period range from the dropdowns' display texts. When From and To show the same text, one
        /// month name is added; otherwise both are joined by TO, e.g. texts YYYY01 and YYYY03 give
        /// - JAN YYYY TO MAR YYYY. Text that ToMonthName cannot read as yyyyMM becomes an empty
        /// string, leaving the hyphen with nothing after it.
        /// </summary>
        private string GenerateReportFileName(string selectedReport = null)
        {
            string filename = "PAYROLL COST ALLOCATION REPORT";
            if(selectedReport != null)
            {
                if(selectedReport == "CAR_FINANCE")
                {
                    filename = filename + " FOR FINANCE";
                }
            }
            if (this.ddlPeriodFrom.SelectedItem.Text.ToString().Trim() == this.ddlPeriodTo.SelectedItem.Text.ToString().Trim())
            {
                filename = filename + " - " + ToMonthName((ddlPeriodFrom.SelectedItem.Text.ToString()).ToTrim());
            }
            else
            {
                filename = filename + " - " + ToMonthName((ddlPeriodFrom.SelectedItem.Text.ToString()).ToTrim()) + " TO " + ToMonthName((ddlPeriodTo.SelectedItem.Text.ToString()).ToTrim());
            }

            return filename;
        }

        /// <summary>
        /// Turns a six-character yyyyMM string into an upper-case three-letter month followed by
        /// the year. It parses and formats with the invariant culture, so month names stay English
        /// on any server. Null, blank or wrong-length input returns an empty string, as does a
        /// month outside 01 to 12, since TryParseExact rejects 13.
        /// </summary>
        private static string ToMonthName(string yyyymm)
        {
            if (string.IsNullOrWhiteSpace(yyyymm) || yyyymm.Length != 6) return string.Empty;
            if (DateTime.TryParseExact(yyyymm, "yyyyMM", System.Globalization.CultureInfo.InvariantCulture,
                                       System.Globalization.DateTimeStyles.None, out var d))
            {
                return d.ToString("MMM yyyy", System.Globalization.CultureInfo.InvariantCulture).ToUpper();
            }
            return string.Empty;
        }

        /// <summary>
        /// Binds a dropdown to the periods of the given period's year and the year before. The list
        /// sent to the period service has two entries: the period passed in, and a new Period whose
        /// Year is one less, e.g. years N and N-1. int.Parse of the first entry's Year throws
        /// unless it is a whole-number string. The service client is recreated on each call, and
        /// the page's access token goes with the request.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, Period period)
        {
            periodBAL = new PeriodService.PeriodBALClient();
            List<Period> lstPeriodYear = new List<Period>();
            lstPeriodYear.Add(period);
            lstPeriodYear.Add(new Period());
            lstPeriodYear[lstPeriodYear.Count - 1].Year = (int.Parse(lstPeriodYear[lstPeriodYear.Count - 2].Year) - 1).ToString();//Add the preivous year
            ddl.DataSource = periodBAL.LoadbyYears(lstPeriodYear.ToArray(), accessToken);
            ddl.DataBind();

        }

        /// <summary>
        /// Ticking Full Month selects every cycle and locks the list. Unticking clears every cycle
        /// and unlocks it, so the user must tick cycles again. PrepareCycleFilterString ignores
        /// these ticks while Full Month is on and sends its fixed list.
        /// </summary>
        protected void ckbFullMonth_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbFullMonth.Checked)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    ckbCycle1.Items[i].Selected = true;
                ckbCycle1.Enabled = false;
            }
            else
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    ckbCycle1.Items[i].Selected = false;
                ckbCycle1.Enabled = true;
            }

        }

        /// <summary>
        /// Turns the pay records into the three-level column tree: company, then GL category within
        /// it, then distinct cost centres within that. GroupBy keeps the order in which keys first
        /// appear, so column order follows the row order of the pay query rather than any sort.
        /// Keys are the raw strings: nulls group together, and text that differs only in spacing
        /// forms separate groups that Norm later maps to the same name. Example: rows (C1, Ops, A),
        /// (C1, Ops, B), (C1, Adm, A) give C1 with Ops [A, B] and Adm [A].
        /// </summary>
        private List<CompanyGroup> BuildColumnGroups(DataTable dt)
        {
            // Company → Category (GLCategory) → CostCentre_Desc
            var groups =
                dt.AsEnumerable()
                  .GroupBy(r => r.Field<string>("Company_Desc"))
                  .Select(gCompany => new CompanyGroup
                  {
                      Company = gCompany.Key,
                      Categories = gCompany.GroupBy(cat => cat.Field<string>("GLCategory"))
                                     .Select(gCat => new CategoryGroup
                                     {
                                         Category = gCat.Key,
                                         CostCentres = gCat
                                                         .Select(x => x.Field<string>("CostCentre_Desc"))
                                                         .Distinct()
                                                         .ToList()
                                     })
                                     .ToList()
                  })
                  .ToList();

            return groups;
        }

        /// <summary>
        /// Gives every node of the tree a consecutive column from startCol, with all names passed
        /// through Norm. Two marker values are used that the rest of the class relies on:
        /// CostCentre SubTotal for a category subtotal and Category Total for a company total.
        /// Continuing the C1 example from 7: Ops/A 7, Ops/B 8, Ops SubTotal 9, Adm/A 10, Adm
        /// SubTotal 11, C1 Total 12, and the next company starts at 13.
        /// </summary>
        private List<ColumnDef> BuildColumnMap(List<CompanyGroup> groups, int startCol)
        {
            var map = new List<ColumnDef>();
            int col = startCol; // first dynamic data column (e.g., G)

            foreach (var comp in groups)
            {
                foreach (var cat in comp.Categories)
                {
                    // one column per Cost Centre under this Category
                    foreach (var cc in cat.CostCentres)
                    {
                        map.Add(new ColumnDef(Norm(comp.Company), Norm(cat.Category), Norm(cc), col++));
                    }

                    // 'Subtotal' per Category (skip if category is null/blank)
                    if (!string.IsNullOrEmpty(Norm(cat.Category)) &&
                        !Norm(cat.Category).Equals("blank", StringComparison.OrdinalIgnoreCase))
                    {
                        // A category whose name normalises to empty or to blank (any case) gets no
                        // subtotal column. Later code treats such a category as leaf columns only
                        // and sums its leaves straight into the company total.
                        map.Add(new ColumnDef(Norm(comp.Company), Norm(cat.Category), "SubTotal", col++));
                    }
                }

                // 'Total' per Company (right continuous)
                map.Add(new ColumnDef(Norm(comp.Company), "Total", "", col++));
            }

            return map;
        }

        /// <summary>
        /// Writes the title block in rows 1 to 3. The two format indexes are created first, while
        /// A1 still has its default format, because CreateFormatIndex clones A1's visible format.
        /// The title is merged across A1:J1 and then given a bold 14-point copy of its own format.
        /// Print date and user ID go in rows 2 and 3, with labels in column A and values in column
        /// B.
        /// </summary>
        private void WriteReportHeader(XlsFile xls, string reportTitle)
        {
            int leftSideIndex = CreateFormatIndex(xls, bold: true, size: 11);
            int rightSideIndex = CreateFormatIndex(xls, bold: false, size: 11);

            xls.SetCellValue(1, 1, reportTitle);
            xls.MergeCells(1, 1, 1, 10);   // merge a wider block for title
            xls.SetCellFormat(1, 1, leftSideIndex);
            // Reading the visible format back after SetCellFormat starts the clone from the bold
            // 11-point format. Size20 is in twentieths of a point, so 14 * 20 = 280 sets 14
            // points.
            TFlxFormat fmt = xls.GetCellVisibleFormatDef(1, 1);
            fmt.Font.Size20 = 14 * 20;
            fmt.Font.Style = TFlxFontStyles.Bold;
            int newIndex = xls.AddFormat(fmt);
            xls.SetCellFormat(1, 1, newIndex);

            xls.SetCellValue(2, 1, "Print Date :");
            // The print date uses the server's local clock and the current culture for the AM/PM
            // marker.
            xls.SetCellValue(2, 2, DateTime.Now.ToString("dd/MM/yyyy h:mm tt"));
            xls.SetCellFormat(2, 1, rightSideIndex);
            xls.SetCellFormat(2, 2, rightSideIndex);

            xls.SetCellValue(3, 1, "User ID :");
            xls.SetCellValue(3, 2, epayrollUserID);
            xls.SetCellFormat(3, 1, rightSideIndex);
            xls.SetCellFormat(3, 2, rightSideIndex);
        }

        /// <summary>
        /// Shrinks the column map for the finance layout. Columns of every other company are kept
        /// unchanged; for the target company only its SubTotal and Total columns are kept and its
        /// cost-centre columns are dropped. The survivors are renumbered consecutively from 7 in
        /// their old order. The target name is only trimmed, while map companies already went
        /// through Norm, so the two must match apart from case. A target category without a
        /// subtotal column, such as one named blank, loses all its columns here.
        /// </summary>
        private List<ColumnDef> CollapseMapForFinance(
            List<ColumnDef> map,
            string targetCompany
        )
        {
            // Null or empty maps come back as they are, and the caller's grand total then falls
            // back to 7.
            if (map == null || map.Count == 0) return map;

            // prepare keys
            string _targetNorm = (targetCompany ?? "").Trim();

            var finance = new List<ColumnDef>();
            foreach (var d in map.OrderBy(x => x.ColIndex))
            {
                var comp = (d.Company ?? "").Trim();

                if (!comp.Equals(_targetNorm, StringComparison.OrdinalIgnoreCase))
                {
                    finance.Add(d);       // keep ALL OTHER companies as-is
                    continue;
                }

                if (d.CostCentre == "SubTotal" || d.Category == "Total")
                    finance.Add(d);                               // keep Category Subtotal & Company Total
            }

            // Re-index columns left→right
            int col = 7;
            // ColIndex is changed on the same ColumnDef objects that were in the input list, so
            // the old list sees the new numbers too. Example: C1 at 7 to 12 (leaves 7, 8, 10) with
            // C2 from 13 becomes C1 SubTotal 7, SubTotal 8, Total 9, and C2 from 10.
            foreach (var c in finance.OrderBy(x => x.ColIndex)) c.ColIndex = col++;

            return finance;
        }

        /// <summary>
        /// Places the grand total one past the highest ColIndex in the map; a null or empty map
        /// returns the default, 7, which is column G.
        /// </summary>
        private int GetGrandTotalColumn(
            List<ColumnDef> map,
            int defaultStart = 7
        )
        {
            if (map != null && map.Any())
                return map.Max(c => c.ColIndex) + 1;
            return defaultStart;
        }

        /// <summary>
        /// Scans the header block (the cost centre row and the two rows above it, starting at column H) and builds a list of mapping columns for dynamic data.
        /// This list identifies which columns belong to each Company and Cost Centre (or SubTotal/Total), so data rows know where to write values.
        /// </summary>
        private List<ColumnDef> RebuildColumnMapAfterDeletion(XlsFile xls, int rowHeaderCC)
        {
            // Starts at column 8 and reads three header rows per column, trimming each value
            // without passing it through Norm. Columns whose cost-centre cell is empty are
            // skipped. When rowHeaderCC is row 6, this skips a company Total column, because
            // WriteColumnHeaders puts that column's text in the category row of a merged cell.
            var map = new List<ColumnDef>();
            int maxCol = xls.ColCount;
            for (int c = 8; c <= maxCol; c++)
            {
                string cc = SafeToString(xls.GetCellValue(rowHeaderCC, c)); // Cost Centre
                if (string.IsNullOrWhiteSpace(cc)) continue;

                string cat = SafeToString(xls.GetCellValue(rowHeaderCC - 1, c)); // Category
                string comp = SafeToString(xls.GetCellValue(rowHeaderCC - 2, c)); // Company

                map.Add(new ColumnDef(comp.Trim(), cat.Trim(), cc.Trim(), c));
            }
            return map;
        }

        /// <summary>
        /// Draws an outer border of the given style around a rectangle: top on the first row,
        /// bottom on the last, left on the first column, right on the last. Inner cells keep their
        /// existing border styles. Each cell's visible format is cloned, so fonts and alignment
        /// survive, and all four border colours are set to automatic. Zero or negative coordinates
        /// or an inverted range do nothing. Example: rows 4 to 5 and columns 7 to 13 box G4:M5.
        /// </summary>
        private void ApplyTableBorder(XlsFile xls, int startRow, int startCol, int endRow, int endCol, TFlxBorderStyle borderStyle = TFlxBorderStyle.Thin)
        {
            if (xls == null) return;
            if (startRow <= 0 || startCol <= 0 || endRow <= 0 || endCol <= 0) return;
            if (endRow < startRow || endCol < startCol) return;

            for (int r = startRow; r <= endRow; r++)
            {
                for (int c = startCol; c <= endCol; c++)
                {
                    var fmt = xls.GetCellVisibleFormatDef(r, c);

                    // Apply outer borders only where needed
                    if (r == startRow) fmt.Borders.Top.Style = borderStyle;
                    if (r == endRow) fmt.Borders.Bottom.Style = borderStyle;
                    if (c == startCol) fmt.Borders.Left.Style = borderStyle;
                    if (c == endCol) fmt.Borders.Right.Style = borderStyle;

                    fmt.Borders.Top.Color = TExcelColor.Automatic;
                    fmt.Borders.Bottom.Color = TExcelColor.Automatic;
                    fmt.Borders.Left.Color = TExcelColor.Automatic;
                    fmt.Borders.Right.Color = TExcelColor.Automatic;

                    int newIndex = xls.AddFormat(fmt);
                    xls.SetCellFormat(r, c, newIndex);
                }
            }
        }

        /// <summary>
        /// Removes a company's cost-centre columns from the sheet and relabels each category's
        /// subtotal header with the names it now stands for. Columns are grouped by category, the
        /// Total group is skipped, and each group's cost-centre columns are collected right to
        /// left. The subtotal cell in row rowCC then reads Sub Total followed by the names in that
        /// order, e.g. A at 7 and B at 8 give Sub Total (B, A). Whole columns are deleted from the
        /// rightmost down, so each deletion leaves the lower indices still pointing at the intended
        /// columns.
        /// </summary>
        private void DeleteCostCentreColumnsForCompany(XlsFile xls, List<ColumnDef> map, string companyName, int rowCC)
        {
            var groups =
                map.Where(c => string.Equals(c.Company?.Trim(), companyName, StringComparison.OrdinalIgnoreCase))
                   .GroupBy(c => c.Category?.Trim());

            var delCols = new List<int>();

            foreach (var group in groups)
            {
                if (group.Key == "Total")
                    continue;

                // all cost-centre columns (exclude SubTotal)
                var ccCols = group
                    .Where(c => c.CostCentre != "SubTotal")
                    .OrderByDescending(c => c.ColIndex) // for deletion stability
                    .ToList();

                if (!ccCols.Any())
                {
                    continue;
                }

                // Label for the remaining Total column: "Sub Total (CCs joined with ', ')"
                string joinedCC = string.Join(", ", ccCols.Select(c => c.CostCentre));

                // This lookup compares company, category and the SubTotal marker exactly, while
                // the grouping above ignored case and outer spaces, so the label is only written
                // when the names match exactly.
                var subTotalCol = map.FirstOrDefault(c => c.Company == companyName &&
                                                          c.Category == group.Key &&
                                                          c.CostCentre == "SubTotal");

                // Write label on header row (rowCC) at the SubTotal column
                if (subTotalCol != null)
                    xls.SetCellValue(rowCC, subTotalCol.ColIndex, $"Sub Total ({joinedCC})");

                // Track all cost-centre columns to delete
                delCols.AddRange(ccCols.Select(c => c.ColIndex));
            }

            // Dedup and delete from rightmost to leftmost
            delCols = delCols.Distinct().OrderByDescending(x => x).ToList();
            // ColIndex values in map are not adjusted, so after this loop any ColumnDef to the
            // right of a deleted column points at a different sheet column.
            foreach (var colIdx in delCols)
            {
                var range = new TXlsCellRange(1, colIdx, xls.RowCount, colIdx);
                xls.DeleteRange(range, TFlxInsertMode.NoneRight);
            }
        }

        /// <summary>
        /// Null, DBNull or any text that int.TryParse rejects becomes 0, including decimal text
        /// such as 12.5.
        /// </summary>
        private int SafeToInt(object val) => (val == null || val == DBNull.Value) ? 0 : int.TryParse(val.ToString(), out var n) ? n : 0;
        private string SafeToString(object val) => (val != null && val != DBNull.Value) ? val.ToString() : string.Empty;
        /// <summary>
        /// Converts through the value's text, so a double or decimal round-trips through the
        /// current culture; null, DBNull or unparsable text gives 0.
        /// </summary>
        private decimal SafeToDecimal(object val) => (val == null || val == DBNull.Value) ? 0m : decimal.TryParse(val.ToString(), out var n) ? n : 0m;

        /// <summary>
        /// Real booleans pass through. Other values are parsed as the text True or False in any
        /// case, and everything else, including 1 or Yes, counts as false. WriteMainLineItems
        /// relies on this to drop inactive headers.
        /// </summary>
        private bool SafeToBool(object value)
        {
            if (value == null || value == DBNull.Value)
                return false;

            if (value is bool b)
                return b;

            bool.TryParse(value.ToString(), out var b2);
            return b2;
        }

        /// <summary>
        /// Returns the first row from the top whose cell in labelCol equals the label, ignoring
        /// case and surrounding spaces, or -1 when none does. Because the first match wins, labels
        /// must be unique in the column. A line item whose text equals a section label and sits
        /// higher up would be found instead of the section row.
        /// </summary>
        private int FindRowByLabel(XlsFile xls, string label, int labelCol)
        {
            int lastRow = xls.RowCount;
            for (int r = 1; r <= lastRow; r++)
            {
                object v = xls.GetCellValue(r, labelCol);
                if (v != null && v.ToString().Trim().Equals(label, StringComparison.OrdinalIgnoreCase))
                    return r;
            }
            return -1;
        }

        /// <summary>
        /// Clones the cell's visible format with a thin top border and a medium bottom border; the
        /// caller still has to AddFormat the result and apply it.
        /// </summary>
        private TFlxFormat TotalLabelFormat(int row, int col, XlsFile xls)
        {
            var fmt = xls.GetCellVisibleFormatDef(row, col);
            fmt.Borders.Top.Style = TFlxBorderStyle.Thin;
            fmt.Borders.Top.Color = TExcelColor.Automatic;
            fmt.Borders.Bottom.Style = TFlxBorderStyle.Medium;
            fmt.Borders.Bottom.Color = TExcelColor.Automatic;
            return fmt;
        }

        /// <summary>
        /// Writes the bank payout row. Column F gets the bold label, and every dynamic column from
        /// the first map column through the grand total gets a SUM from firstDataRow to the row
        /// above. Header and blank rows add nothing because their dynamic cells are empty, so each
        /// column totals its own line items, subtotals and totals. Example: currentRow 30 writes
        /// =SUM(G8:G29) in G30. The row index is returned unchanged, so the caller places later
        /// sections relative to it.
        /// </summary>
        private int WriteNetPayoutRow(
            XlsFile xls,
            DataTable dt, // kept for signature compatibility
            List<ColumnDef> map,
            int grandTotalCol,
            int currentRow, // row for "Net Payout to Bank"
            int fmtBold, // bold format idx
            int firstDataRow = 8 // first dynamic row
        )
        {
            int r = currentRow;

            // Tag at column F, bold
            xls.SetCellValue(r, 6, "NETT PAYOUT TO BANK");
            var f = xls.GetCellVisibleFormatDef(r, 6);
            f.Font.Style = TFlxFontStyles.Bold;
            f.Borders.Top.Style = TFlxBorderStyle.Thin;
            f.Borders.Top.Color = TExcelColor.Automatic;
            f.Borders.Bottom.Style = TFlxBorderStyle.Medium;
            f.Borders.Bottom.Color = TExcelColor.Automatic;
            xls.SetCellFormat(r, 6, xls.AddFormat(f));

            // If map is empty, just return row
            if (map == null || map.Count == 0) return r;

            // Determine first & last dynamic columns by map (up to the Grand Total column)
            int firstDynCol = map.Min(c => c.ColIndex);
            // Normally equal to grandTotalCol; the Max keeps the grand total column included even
            // if a caller passes a smaller value.
            int lastDynCol = Math.Max(grandTotalCol, map.Max(c => c.ColIndex) + 1);
            // Safety: if nothing found, just return
            if (lastDynCol < firstDynCol) return r;

            // Sum every dynamic column from the first data row down to the row above this one
            for (int c = firstDynCol; c <= lastDynCol; c++)
            {
                string L = GetExcelColumnName(c);
                // When this row sits directly under firstDataRow or higher up, the range shrinks
                // to the single cell at firstDataRow instead of running backwards.
                int lastExcelRow = Math.Max(firstDataRow, currentRow - 1);

                string formula = $"=SUM({L}{firstDataRow}:{L}{lastExcelRow})";

                xls.SetCellValue(r, c, new TFormula(formula));
                xls.SetCellFormat(r, c, xls.AddFormat(TotalLabelFormat(r, c, xls)));
            }

            return r;
        }



        /// <summary>
        /// Writes the CPF block under the bank payout row and closes it with a Total CPF row. For
        /// Employer's CPF and then Employee's CPF, every joinedData item with that header, active
        /// or not, gets a bold header row and then one row per item. Amounts are made positive, and
        /// only Employer's CPF rows read the EmployerCPFAmount column. A blank row separates the
        /// blocks. The Total CPF row sums each dynamic column down to the row above it, and the
        /// method returns that row plus two.
        /// </summary>
        private int WriteCpfSection(
            XlsFile xls,
            DataTable joinedData,
            DataTable dt,
            List<CompanyGroup> groups,
            List<ColumnDef> map,
            int grandTotalCol,
            int netRow,
            int currentRow,
            int fmtHeaderIdx,
            int fmtBold,
            bool isFinanceReport,
            string targetCompany
        )
        {
            if (map == null || map.Count == 0) return currentRow;

            // The entry row receives the first header label, so the sum range starts one row below
            // it. Later header and blank rows fall inside the range but hold no numbers.
            int cpfStartRow = currentRow + 1;

            // Filter joinedData for "Employer's CPF" and "Employee's CPF" headers
            string[] cpfHeaders = new[] { "Employer's CPF", "Employee's CPF" };

            foreach (var headerName in cpfHeaders)
            {
                // Headers are matched after trimming and ignoring case but grouped on their raw
                // text, so two spellings of the same header produce two separate blocks.
                var groupItems = joinedData.AsEnumerable()
                    .Where(r => SafeToString(r["LineHeader"]).Trim().Equals(headerName, StringComparison.OrdinalIgnoreCase))
                    .GroupBy(r => SafeToString(r["LineHeader"]))
                    .Select(g => new
                    {
                        Header = g.Key,
                        Items = g.ToList()
                    })
                    .ToList();

                if (!groupItems.Any())
                {
                    continue;
                }

                foreach (var grp in groupItems)
                {
                    // write the header row (bold)
                    xls.SetCellValue(currentRow, 6, grp.Header);
                    xls.SetCellFormat(currentRow, 6, fmtHeaderIdx);
                    currentRow++;

                    foreach (var item in grp.Items)
                    {
                        WriteStaticColumns(xls, currentRow, item);
                        // The Employer's CPF flag switches WriteDynamicValues to the
                        // EmployerCPFAmount column; Employee's CPF rows read Amount.
                        WriteDynamicValues(xls, dt, map, groups, grandTotalCol, currentRow,
                            grp.Header, SafeToInt(item["LineItemID"]), true, headerName.Equals("Employer's CPF", StringComparison.OrdinalIgnoreCase),
                            isFinanceReport, targetCompany
                        );
                        // isFinanceReport is passed as calculateInCSharp, so finance reports get
                        // computed subtotals and normal reports get formulas.
                        WriteRowFormulas(xls, groups, map, grandTotalCol, currentRow, isFinanceReport, targetCompany);
                        currentRow++;
                    }

                    // add blank row after each CPF block
                    currentRow++;
                }
            }

            // After the CPF blocks: TOTAL CPF (row labeled in column F)
            int totalRow = currentRow;
            xls.SetCellValue(totalRow, 6, "Total CPF");
            var f = xls.GetCellVisibleFormatDef(totalRow, 6);
            f.Font.Style = TFlxFontStyles.Bold;
            f.Borders.Top.Style = TFlxBorderStyle.Medium;
            f.Borders.Top.Color = TExcelColor.Automatic;
            xls.SetCellFormat(totalRow, 6, xls.AddFormat(f));

            // Dynamic bounds
            int firstDataRow = cpfStartRow;
            int lastDataRow = totalRow - 1;
            // When no CPF item was written, the label stands alone with no sums. For example, an
            // entry at row 32 with no blocks gives lastDataRow 31, which is below firstDataRow 33.
            if (lastDataRow >= firstDataRow)
            {
                // Runs from the first map column through the grand total column inclusive, e.g.
                // =SUM(G33:G41) when the items start at 33 and Total CPF is at 42.
                int firstDyn = map.Min(c => c.ColIndex);

                for (int c = firstDyn; c <= grandTotalCol; c++)
                {
                    string L = GetExcelColumnName(c);
                    string f_ = $"=SUM({L}{firstDataRow}:{L}{lastDataRow})";
                    xls.SetCellValue(totalRow, c, new TFormula(f_));

                    var cf = xls.GetCellVisibleFormatDef(totalRow, c);
                    cf.Borders.Top.Style = TFlxBorderStyle.Medium;
                    cf.Borders.Top.Color = TExcelColor.Automatic;
                    xls.SetCellFormat(totalRow, c, xls.AddFormat(cf));
                }
            }

            // Leave some breathing space before Deductions
            int nextRow = totalRow + 2;
            return nextRow;
        }

        /// <summary>
        /// Adds the leading equals sign when it is missing, so A1+B1 and =A1+B1 produce the same
        /// formula.
        /// </summary>
        private static void SetFormula(XlsFile xls, int r, int c, string expr)
        {
            if (!expr.StartsWith("=")) expr = "=" + expr;
            xls.SetCellValue(r, c, new TFormula(expr));
        }

        /// <summary>
        /// Writes the CDAC and SDL rows under the CPF block, then the NETT PAYOUT TO CPF row. CDAC
        /// rows are Deductions items whose line item text equals the CDAC label (case ignored,
        /// spaces not) and are written as positive amounts. SDL rows are items under SDL, also
        /// positive and read from EmployerCPFAmount. Neither group gets a header row, and no blank
        /// row separates them. The method updates currentRow through ref and returns the same
        /// value, the nett row plus two.
        /// </summary>
        private int WriteDeductionSection(
            XlsFile xls,
            DataTable joinedData,
            DataTable dt,
            List<CompanyGroup> groups,
            List<ColumnDef> map,
            int grandTotalCol,
            ref int currentRow,
            bool isFinanceReport,
            string targetCompany
        )
        {
            // Returns without writing when there is no sheet or column map.
            if (xls == null || map == null || map.Count == 0) return currentRow;

            /* ---------------- Find all "CDAC, MOSQ, Sinda & EUCF" rows ---------------- */
            // We want the raw static items, not the collapsed group sums: we need to make it positive before summing the deduction group
            var cdacGroup = joinedData.AsEnumerable()
                .Where(r =>
                    SafeToString(r["LineHeader"]).Equals("Deductions", StringComparison.OrdinalIgnoreCase) &&
                    // match the CDAC label using the line item name
                    SafeToString(r["LineItem"]).Equals("CDAC, MOSQ, Sinda & EUCF", StringComparison.OrdinalIgnoreCase))
                .ToList();

            // -1 marks a group with no rows, which leaves that group out of the nett formula
            // below.
            int cdacFirstRow = -1, cdacLastRow = -1;
            if (cdacGroup.Any())
            {

                foreach (var item in cdacGroup)
                {
                    if (cdacFirstRow < 0) cdacFirstRow = currentRow;
                    WriteStaticColumns(xls, currentRow, item);
                    WriteDynamicValues(xls, dt, map, groups, grandTotalCol, currentRow, "Deductions", SafeToInt(item["LineItemID"]), true, isEmployerCPF: false, isFinanceReport: isFinanceReport, targetCompany: targetCompany);
                    // Set after the values are written, with line item id 0, so _ctx describes the
                    // CDAC row by its text rather than by its id.
                    SetRowContext("Deductions", 0, makePositive: true, isEmployerCPF: false, lineItemText: SafeToString(item["LineItem"]));
                    WriteRowFormulas(xls, groups, map, grandTotalCol, currentRow, isFinanceReport, targetCompany);
                    cdacLastRow = currentRow;
                    currentRow++;
                }
            }

            /* ---------------- Find all "SDL" rows ---------------- */
            var sdlGroup = joinedData.AsEnumerable()
                .Where(r => SafeToString(r["LineHeader"]).Equals("SDL", StringComparison.OrdinalIgnoreCase))
                .ToList();

            int sdlFirstRow = -1, sdlLastRow = -1;
            if (sdlGroup.Any())
            {

                foreach (var item in sdlGroup)
                {
                    if (sdlFirstRow < 0) sdlFirstRow = currentRow;
                    WriteStaticColumns(xls, currentRow, item);
                    WriteDynamicValues(xls, dt, map, groups, grandTotalCol, currentRow, "SDL", SafeToInt(item["LineItemID"]), true, isEmployerCPF: true, isFinanceReport: isFinanceReport, targetCompany: targetCompany);
                    SetRowContext("SDL", 0, makePositive: true, isEmployerCPF: true, lineItemText: SafeToString(item["LineItem"]));
                    WriteRowFormulas(xls, groups, map, grandTotalCol, currentRow, isFinanceReport, targetCompany);
                    sdlLastRow = currentRow;
                    currentRow++;
                }
            }

            // Total CPF is found by scanning column F from the top rather than being passed in. If
            // it is missing (-1), the nett row gets its label but no formulas.
            var labelCol = 6;
            // Find the "Total CPF" baseline row by searching the label in column F
            int totalCpfRow = FindRowByLabel(xls, "Total CPF", labelCol);

            // NETT PAYOUT TO CPF row
            int nettCpfRow = currentRow;
            xls.SetCellValue(nettCpfRow, 6, "NETT PAYOUT TO CPF");
            var f = xls.GetCellVisibleFormatDef(nettCpfRow, 6);
            f.Font.Style = TFlxFontStyles.Bold;
            f.Borders.Top.Style = TFlxBorderStyle.Thin;
            f.Borders.Top.Color = TExcelColor.Automatic;
            f.Borders.Bottom.Style = TFlxBorderStyle.Medium;
            f.Borders.Bottom.Color = TExcelColor.Automatic;
            xls.SetCellFormat(nettCpfRow, 6, xls.AddFormat(f));

            if (totalCpfRow > 0)
            {
                int firstDyn = map.Min(c => c.ColIndex);

                for (int c = firstDyn; c <= grandTotalCol; c++)
                {
                    string L = GetExcelColumnName(c);

                    // CDAC (positive)
                    string cdacRef = "";
                    // A single row is wrapped as ABS of its cell and several rows as ABS of their
                    // SUM, so the CDAC part is added as a positive amount even when the rows hold
                    // negative values.
                    if (cdacFirstRow > 0 && cdacLastRow >= cdacFirstRow)
                        cdacRef = cdacFirstRow == cdacLastRow
                            ? $"ABS({L}{cdacFirstRow})"
                            : $"ABS(SUM({L}{cdacFirstRow}:{L}{cdacLastRow}))";

                    // SDL (values assumed positive)
                    string sdlRef = "";
                    // The SDL part is referenced as it stands, because the SDL rows were already
                    // written as absolute values.
                    if (sdlFirstRow > 0 && sdlLastRow >= sdlFirstRow)
                        sdlRef = sdlFirstRow == sdlLastRow
                            ? $"{L}{sdlFirstRow}"
                            : $"SUM({L}{sdlFirstRow}:{L}{sdlLastRow})";

                    // Build: Total CPF + CDAC + SDL
                    var parts = new List<string>();
                    parts.Add($"{L}{totalCpfRow}");
                    if (!string.IsNullOrEmpty(cdacRef)) parts.Add(cdacRef);
                    if (!string.IsNullOrEmpty(sdlRef)) parts.Add(sdlRef);

                    // Each part is wrapped in N() inside SUM. Example with Total CPF at row 40,
                    // CDAC at 42 and 43, and SDL at 44: column G of row 45 gets
                    // =SUM(N(G40),N(ABS(SUM(G42:G43))),N(G44)).
                    string args = string.Join(",", parts.Select(x => $"N({x})"));
                    var formula = new TFormula($"=SUM({args})");

                    xls.SetCellValue(nettCpfRow, c, formula);

                    var cfNett = xls.GetCellVisibleFormatDef(nettCpfRow, c);
                    cfNett.Borders.Top.Style = TFlxBorderStyle.Thin;
                    cfNett.Borders.Top.Color = TExcelColor.Automatic;
                    cfNett.Borders.Bottom.Style = TFlxBorderStyle.Medium;
                    cfNett.Borders.Bottom.Color = TExcelColor.Automatic;
                    xls.SetCellFormat(nettCpfRow, c, xls.AddFormat(cfNett));
                }
            }

            // Advance current pointer and let caller continue with next section
            currentRow = nettCpfRow + 2;
            return currentRow;
        }

        /// <summary>
        /// Fills the subtotal, company total and grand total cells of one row from its leaf cells.
        /// With calculateInCSharp true they are computed in C# and written as values; otherwise
        /// they are written as Excel formulas. Both modes walk the uncollapsed groups and look up
        /// columns in map, so a category whose columns were dropped from a finance map contributes
        /// nothing. Group company names are normalised in place on every call; this changes the
        /// shared CompanyGroup objects but gives the same result when repeated.
        /// </summary>
        private void WriteRowFormulas(XlsFile xls, List<CompanyGroup> groups, List<ColumnDef> map, int grandTotalCol, int currentRow,
            bool calculateInCSharp = false, string targetCompany = null)
        {
            if (xls == null || groups == null || map == null || map.Count == 0)
                return;

            Func<string, string> N = Norm;
            // normalize group names once
            foreach (var g in groups) g.Company = N(g.Company);

            // (B) Compute summaries directly from the already-written leaf cells
            if (calculateInCSharp)
            {
                // For each company group
                foreach (var comp in groups)
                {
                    // Computed mode reads back the numbers WriteDynamicValues has just placed in
                    // this row, so it must run after that call for the same row.
                    string compName = N(comp.Company);

                    // For each category under this company
                    foreach (var cat in comp.Categories)
                    {
                        string catName = N(cat.Category);

                        // Leaf cost-centre columns for this category
                        var ccCols = map
                            .Where(c => N(c.Company).Equals(compName, StringComparison.OrdinalIgnoreCase)
                                     && N(c.Category).Equals(catName, StringComparison.OrdinalIgnoreCase)
                                     && c.CostCentre != "SubTotal"
                                     && !N(c.Category).Equals("Total", StringComparison.OrdinalIgnoreCase))
                            .ToList();

                        // 'Subtotal' column for this category
                        if (ccCols.Count > 0)
                        {
                            // A category with leaves gets its subtotal written only when the sum
                            // is not zero, e.g. leaves of 100 and 50 give 150. A hidden finance
                            // company has no leaves in the map, so this branch is skipped and the
                            // subtotal that WriteDynamicValues wrote directly is kept.
                            var subCol = map.FirstOrDefault(c => N(c.Company).Equals(compName, StringComparison.OrdinalIgnoreCase)
                                                              && N(c.Category).Equals(catName, StringComparison.OrdinalIgnoreCase)
                                                              && c.CostCentre == "SubTotal");
                            if (subCol != null)
                            {
                                // Sum leaves
                                decimal subVal = ccCols.Sum(c =>
                                    SafeToDecimal(xls.GetCellValue(currentRow, c.ColIndex)));
                                if (subVal != 0m)
                                    xls.SetCellValue(currentRow, subCol.ColIndex, subVal);
                            }
                        }
                    }

                    // 'Total' per company = sum of that company’s 'Subtotal' columns (fallback to its leaves if a subtotal missing)
                    decimal compTotalSum = 0m;
                    // The company total adds each category's subtotal cell as it now stands, or
                    // its leaves when the category has no subtotal column. For example, subtotals
                    // of 150 and 20 plus a blank category with a leaf of 5 give 175.
                    foreach (var cat in comp.Categories)
                    {
                        string catName = N(cat.Category);

                        var subCol = map.FirstOrDefault(c => N(c.Company).Equals(compName, StringComparison.OrdinalIgnoreCase)
                                                          && N(c.Category).Equals(catName, StringComparison.OrdinalIgnoreCase)
                                                          && c.CostCentre == "SubTotal");

                        if (subCol != null)
                        {
                            compTotalSum += SafeToDecimal(xls.GetCellValue(currentRow, subCol.ColIndex));
                        }
                        else
                        {
                            // If category had no subtotal, sum leaves instead
                            var leaves = map
                                .Where(c => N(c.Company).Equals(compName, StringComparison.OrdinalIgnoreCase)
                                         && N(c.Category).Equals(catName, StringComparison.OrdinalIgnoreCase)
                                         && c.CostCentre != "SubTotal"
                                         && !N(c.Category).Equals("Total", StringComparison.OrdinalIgnoreCase))
                                .Select(c => c.ColIndex)
                                .ToList();
                            if (leaves.Count > 0)
                                compTotalSum += leaves.Sum(ci => SafeToDecimal(xls.GetCellValue(currentRow, ci)));
                        }
                    }

                    // Like the subtotals, a zero company total is left empty rather than written
                    // as 0.
                    var compTotalCol = map.FirstOrDefault(c => N(c.Company).Equals(compName, StringComparison.OrdinalIgnoreCase)
                                                            && N(c.Category).Equals("Total", StringComparison.OrdinalIgnoreCase));
                    if (compTotalCol != null && compTotalSum != 0m)
                        xls.SetCellValue(currentRow, compTotalCol.ColIndex, compTotalSum);
                }

                // GRAND TOTAL: sum of all company TOTAL columns
                var totalCols = map
                    .Where(c => N(c.Category).Equals("Total", StringComparison.OrdinalIgnoreCase))
                    .Select(c => c.ColIndex)
                    .Distinct()
                    .OrderBy(i => i)
                    .ToList();

                // Even in computed mode the grand total is a formula over this row's company total
                // cells, e.g. =SUM(L14,P14).
                if (totalCols.Count > 0 && grandTotalCol > 0)
                {
                    string dyn = currentRow.ToString();
                    string sumArgs = string.Join(",", totalCols.Select(ci => GetExcelColumnName(ci) + dyn));
                    xls.SetCellValue(currentRow, grandTotalCol, new TFormula($"=SUM({sumArgs})"));
                }
            }
            else
            {
                // --- (A) Write Excel formulas ---

                // For each company group
                foreach (var comp in groups)
                {
                    // Formula mode writes formulas whether or not the leaves hold values. Rows
                    // without amounts therefore show 0 in their subtotal and total cells, which
                    // the zero-as-dash number format later displays as a dash.
                    string compName = N(comp.Company);

                    // For each category in this company
                    foreach (var cat in comp.Categories.Where(c => !N(c.Category).Equals("Total", StringComparison.OrdinalIgnoreCase)))
                    {
                        string catName = N(cat.Category);

                        // Leaves for this category
                        var leafCols = map
                            .Where(c => N(c.Company).Equals(compName, StringComparison.OrdinalIgnoreCase)
                                     && N(c.Category).Equals(catName, StringComparison.OrdinalIgnoreCase)
                                     && c.CostCentre != "SubTotal")
                            .OrderBy(c => c.ColIndex)
                            .Select(c => c.ColIndex)
                            .ToList();

                        if (leafCols.Count == 0) continue;

                        // 'Subtotal' col for this category
                        var subCol = map.FirstOrDefault(c => N(c.Company).Equals(compName, StringComparison.OrdinalIgnoreCase)
                                                          && N(c.Category).Equals(catName, StringComparison.OrdinalIgnoreCase)
                                                          && c.CostCentre == "SubTotal");

                        // A category's leaf columns sit next to each other, just left of its
                        // subtotal, so a first-to-last range covers exactly those leaves. A single
                        // leaf in G gives =G14; leaves G and H give =SUM(G14:H14).
                        if (subCol != null)
                        {
                            if (leafCols.Count == 1)
                            {
                                // Single leaf → reference it
                                string L = GetExcelColumnName(leafCols[0]);
                                xls.SetCellValue(currentRow, subCol.ColIndex, new TFormula($"={L}{currentRow}"));
                            }
                            else
                            {
                                // Multiple leaves → SUM(first:last)
                                string L1 = GetExcelColumnName(leafCols.First());
                                string L2 = GetExcelColumnName(leafCols.Last());
                                xls.SetCellValue(
                                    currentRow,
                                    subCol.ColIndex,
                                    new TFormula($"=SUM({L1}{currentRow}:{L2}{currentRow})")
                                );
                            }
                        }
                    }

                    // 'Total' per company (sum of its 'Subtotal's; fallback to leaves if any missing)
                    var compTotalCol = map.FirstOrDefault(c => N(c.Company).Equals(compName, StringComparison.OrdinalIgnoreCase)
                                                            && N(c.Category).Equals("Total", StringComparison.OrdinalIgnoreCase));
                    if (compTotalCol != null)
                    {
                        var parts = new List<string>();

                        foreach (var cat in comp.Categories)
                        {
                            string catName = N(cat.Category);

                            var ccCols = map.Where(c => N(c.Company).Equals(compName, StringComparison.OrdinalIgnoreCase)
                                                     && N(c.Category).Equals(catName, StringComparison.OrdinalIgnoreCase))
                                            .OrderBy(c => c.ColIndex)
                                            .ToList();
                            if (ccCols.Count == 0) continue;

                            var subCol = ccCols.FirstOrDefault(c => c.CostCentre == "SubTotal");

                            if (subCol != null)
                            {
                                parts.Add($"{GetExcelColumnName(subCol.ColIndex)}{currentRow}");
                            }
                            else
                            {
                                var ccIndexes = ccCols.Where(c => c.CostCentre != "SubTotal").Select(c => c.ColIndex).OrderBy(i => i).ToList();
                                if (ccIndexes.Count == 1)
                                    parts.Add($"{GetExcelColumnName(ccIndexes[0])}{currentRow}");
                                else if (ccIndexes.Count > 1)
                                {
                                    string L1 = GetExcelColumnName(ccIndexes.First());
                                    string L2 = GetExcelColumnName(ccIndexes.Last());
                                    parts.Add($"SUM({L1}{currentRow}:{L2}{currentRow})");
                                }
                            }
                        }

                        // A company with no usable columns gets no total formula.
                        if (parts.Count > 0)
                        {
                            string args = string.Join(",", parts.Select(p => "N(" + p + ")"));
                            xls.SetCellValue(currentRow, compTotalCol.ColIndex, new TFormula($"=SUM({args})"));
                        }
                    }
                }

                // GRAND TOTAL: sum of company TOTAL columns
                var totalCols2 = map
                    .Where(c => N(c.Category).Equals("Total", StringComparison.OrdinalIgnoreCase))
                    .Select(c => c.ColIndex)
                    .Distinct()
                    .OrderBy(i => i)
                    .ToList();

                if (totalCols2.Count > 0 && grandTotalCol > 0)
                {
                    string dyn = currentRow.ToString();
                    // Each company total is wrapped in N(), e.g. =SUM(N(M14),N(T14)).
                    string args = string.Join(",", totalCols2.Select(ci => "N(" + GetExcelColumnName(ci) + dyn + ")"));
                    xls.SetCellValue(currentRow, grandTotalCol, new TFormula($"=SUM({args})"));
                }
            }
        }

        // Write the 6 static left columns from DataTable row 
        private void WriteStaticColumns(XlsFile xls, int row, DataRow item)
        {
            // Column C holds the MCST description, not the MCH one. Column D, the SAP code, later
            // decides whether FillDashesForEmptyCells treats the row as a data row, so an item
            // without a SAP code gets no dashes.
            xls.SetCellValue(row, 1, SafeToString(item["MCST_GLCODE"]));       // A
            xls.SetCellValue(row, 2, SafeToString(item["MCH_GLCODE"]));        // B
            xls.SetCellValue(row, 3, SafeToString(item["MCST_GLCODE_DESC"]));  // C
            xls.SetCellValue(row, 4, SafeToString(item["SAP_GLCODE"]));        // D
            xls.SetCellValue(row, 5, SafeToString(item["SAP_GLCODE_DESC"]));   // E
            xls.SetCellValue(row, 6, SafeToString(item["LineItem"]));          // F
        }

        /// <summary>
        /// Puts one line item's amounts into the row's dynamic columns. Each leaf column gets the
        /// sum of the pay records that match the header, the LineItemID, and the column's company,
        /// category and cost centre, all compared after Norm and ignoring case. The absolute value
        /// is taken of the summed total, not of each record, and only non-zero results are written.
        /// Example: records of -200 and -50 write -250, or 250 with makePositive; +100 and -300
        /// with makePositive write 200. The table is scanned once per leaf column.
        /// </summary>
        private void WriteDynamicValues(
            XlsFile xls,
            DataTable dt,
            List<ColumnDef> map,
            List<CompanyGroup> groups,      // kept for signature parity; not used
            int grandTotalCol,
            int currentRow,
            string header,                  // normalized header for this row
            int lineItemId,
            bool makePositive = false,
            bool isEmployerCPF = false,

            bool isFinanceReport = false,
            string targetCompany = null
        )
        {
            // Which amount column to read
            string amountColumn = (isEmployerCPF) ? "EmployerCPFAmount" : "Amount";

            // Normalize header once
            string headerN = Norm(header);

            // The target path runs only for finance reports with a named company, and only when
            // the map holds no leaf columns for that company, which is the state
            // CollapseMapForFinance leaves behind.
            if (isFinanceReport && !string.IsNullOrWhiteSpace(targetCompany))
            {
                // Case: report only has OTHER COMPANIES (no detailed CC columns for the target)
                // We should compute target totals in C# and write ONLY into [Target Subtotals] and [Target Total]
                string tc = Norm(targetCompany);

                // 1) Confirm the report doesn’t have detailed Target CC columns
                bool hasDetailedTargetCols = map.Any(c =>
                    Norm(c.Company).Equals(tc, StringComparison.OrdinalIgnoreCase) &&
                    c.CostCentre != "SubTotal" && c.Category != "Total");

                if (!hasDetailedTargetCols)
                {
                    // 2) For EACH Target category (Finance subtotal), sum the rows that correspond to that category
                    var targetCats = map
                        .Where(c => Norm(c.Company).Equals(tc, StringComparison.OrdinalIgnoreCase) && c.Category != "Total")
                        .Select(c => c.Category)
                        .Distinct()
                        .ToList();

                    // For each target category that still has a column, its records for this line
                    // item are summed across all of its cost centres and written into that
                    // category's subtotal column. Example: 300 in A and 120 in B of Ops put 420
                    // under the Ops subtotal.
                    foreach (var catName in targetCats)
                    {
                        var catN = Norm(catName);

                        // Sum ONLY rows that belong to THIS category & THIS header & THIS line item & Target company
                        decimal sumAmount = dt.AsEnumerable()
                            .Where(r =>
                                Norm(SafeToString(r["LineHeader"])).Equals(headerN, StringComparison.OrdinalIgnoreCase) &&
                                SafeToInt(r["LineItemID"]) == lineItemId &&
                                Norm(SafeToString(r["Company_Desc"])).Equals(tc, StringComparison.OrdinalIgnoreCase) &&  // normalize for blanks/spaces
                                Norm(SafeToString(r["GLCategory"])).Equals(catN, StringComparison.OrdinalIgnoreCase)     // normalize for blanks/spaces
                            )
                            .Sum(r => SafeToDecimal(r[amountColumn]));

                        if (makePositive) sumAmount = Math.Abs(sumAmount);

                        // 3) Write into the category subtotal column
                        var subtotalCol = map.FirstOrDefault(c =>
                            Norm(c.Company).Equals(tc, StringComparison.OrdinalIgnoreCase) &&
                            c.Category == catName && c.CostCentre == "SubTotal");

                        // A zero sum writes nothing. When the category has no subtotal column, the
                        // else branch adds the sum to the company Total cell instead, reading the
                        // cell's current value first so that several such categories accumulate.
                        if (subtotalCol != null && sumAmount != 0m)
                        {
                            xls.SetCellValue(currentRow, subtotalCol.ColIndex, sumAmount);
                        }
                        else
                        {
                            // Fallback safety:
                            // If target category subtotal is missing,
                            // just add to Target-wide Total column as a last resort.
                            var targetTotalCol = map.FirstOrDefault(c =>
                                Norm(c.Company).Equals(tc, StringComparison.OrdinalIgnoreCase) &&
                                Norm(c.Category).Equals("Total", StringComparison.OrdinalIgnoreCase));

                            if (targetTotalCol != null && sumAmount != 0m)
                            {
                                decimal cur = SafeToDecimal(xls.GetCellValue(currentRow, targetTotalCol.ColIndex));
                                xls.SetCellValue(currentRow, targetTotalCol.ColIndex, cur + sumAmount);
                            }
                        }
                    }
                }
            }

            // Detailed-column path (common for all reports) ---
            // Write EVERY detailed Company/Category/CostCentre leaf column that has data for this row.
            // This covers:
            //   • Non-finance reports and FINANCE-other companies
            //   • FINANCE when Target also has detailed columns (mixed)
            //
            // NOTE: In pure Finance-with-other-companies, the Target detailed set is empty, so
            // this block will not touch Target, leaving our earlier Target-only write intact.
            // Normalize both sides so one-space differences match
            foreach (var cc in map.Where(c => c.CostCentre != "SubTotal" && c.Category != "Total"))
            {
                // This path runs for every report. After the collapse the target company has no
                // leaf columns, so the target's subtotal cells written above stay untouched.
                decimal amt = dt.AsEnumerable().Where(r =>
                        Norm(SafeToString(r["LineHeader"])).Equals(headerN, StringComparison.OrdinalIgnoreCase) &&
                        SafeToInt(r["LineItemID"]) == lineItemId &&
                        Norm(SafeToString(r["Company_Desc"])).Equals(Norm(cc.Company), StringComparison.OrdinalIgnoreCase) &&
                        Norm(SafeToString(r["GLCategory"])).Equals(Norm(cc.Category), StringComparison.OrdinalIgnoreCase) &&
                        Norm(SafeToString(r["CostCentre_Desc"])).Equals(Norm(cc.CostCentre), StringComparison.OrdinalIgnoreCase)
                    )
                    .Sum(r => SafeToDecimal(r[amountColumn]));

                if (makePositive) amt = Math.Abs(amt);

                if (amt != 0m)
                    xls.SetCellValue(currentRow, cc.ColIndex, amt);
            }
        }

        /// <summary>
        /// Writes the main body: one block per active line header, in the joined table's header
        /// order. Each block has a bold label row, one row per item sorted by LineItemSortNo, and a
        /// blank row after it. Every item row gets its static columns, then its amounts, then its
        /// subtotal and total cells. The return value is the row after the final blank row, where
        /// the bank payout row goes.
        /// </summary>
        private int WriteMainLineItems(
            XlsFile xls,
            DataTable joinedData,
            DataTable dt,
            List<CompanyGroup> groups,
            List<ColumnDef> map,
            int grandTotalCol,
            int startRow,
            int fmtHeaderIdx,
            bool isFiananceReport,
            string targetCompany
        )
        {
            int currentRow = startRow;

            // Only rows with ActiveStatus set count, so a header whose items are all inactive
            // disappears, and inactive items of an active header are dropped. OrderBy is stable,
            // so items with equal sort numbers keep the join order.
            var activeHeaders =
                joinedData.AsEnumerable()
                    .Where(r => SafeToBool(r["ActiveStatus"])) // ACTIVE only
                    .GroupBy(r => SafeToString(r["LineHeader"]))
                    .Select(g => new
                    {
                        Header = g.Key,  // e.g. "Base Salary"
                        HeaderNote = SafeToString(g.First()["LineHeaderNote"]), // Pull the note from the header
                        Items = g.OrderBy(r => SafeToInt(r["LineItemSortNo"])).ToList()
                    })
                    .ToList();

            // For each ACTIVE LineHeader
            foreach (var grp in activeHeaders)
            {
                // Write the header label in column F (bold)
                int groupHeaderStart = currentRow;
                // The note is prefixed with no separator, so any spacing between note and header
                // must be in the note itself; an empty note leaves just the header.
                xls.SetCellValue(currentRow, 6, grp.HeaderNote + grp.Header);
                xls.SetCellFormat(currentRow, 6, fmtHeaderIdx);
                currentRow++;

                // Its line items
                foreach (var item in grp.Items)
                {
                    // Write the six static columns (A..F) from this row
                    WriteStaticColumns(xls, currentRow, item);

                    // Write dynamic per-Company/Category/CostCentre data & most formulas
                    WriteDynamicValues(xls, dt, map, groups, grandTotalCol, currentRow, grp.Header, SafeToInt(item["LineItemID"]), makePositive: false, isEmployerCPF: false, isFinanceReport: isFiananceReport, targetCompany: targetCompany);
                    // The row context is recorded after the values are written, with the item's
                    // real LineItemID.
                    SetRowContext(grp.Header, SafeToInt(item["LineItemID"]), makePositive: false, isEmployerCPF: false);
                    WriteRowFormulas(xls, groups, map, grandTotalCol, currentRow, isFiananceReport, targetCompany);
                    currentRow++;
                }
                // Re-apply the header format when the block has items
                if (currentRow - groupHeaderStart > 1)
                    xls.SetCellFormat(groupHeaderStart, 6, fmtHeaderIdx);
                currentRow++; // blank row after each LineHeader block
            }
            int startNetPayout = currentRow;
            return startNetPayout;
        }


        /// <summary>
        /// Brings text to one comparable form before names are matched. NFKC folds compatibility
        /// characters such as fullwidth letters; curly quotes become straight ones, and en and em
        /// dashes become hyphens. Several space-like characters, including zero-width ones, become
        /// ordinary spaces; the ends are trimmed and inner runs of whitespace collapse to one
        /// space. Null or whitespace-only input gives an empty string, and case is kept, so callers
        /// compare with OrdinalIgnoreCase. Example: Employer’s CPF with a no-break space and
        /// trailing spaces becomes Employer's CPF.
        /// </summary>
        private static string Norm(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return string.Empty;

            // Unify Unicode width/compat (e.g., fullwidth, compat chars)
            s = s.Normalize(NormalizationForm.FormKC);

            s = s.Replace('’', '\'').Replace('‘', '\'')
                 .Replace('“', '"').Replace('”', '"')
                 .Replace('—', '-').Replace('–', '-');

            // A zero-width space becomes a real space here, so a name with one between two letters
            // normalises to those letters separated by a space.
            s = s.Replace('\u00A0', ' ')
                 .Replace('\u2009', ' ')
                 .Replace('\u200A', ' ')
                 .Replace('\u2007', ' ')
                 .Replace('\u202F', ' ')
                 .Replace('\u200B', ' ')
                 .Replace('\uFEFF', ' ');

            // The replacements run before Trim, so converted characters at either end are trimmed
            // as well.
            s = _rxWs.Replace(s.Trim(), " ");
            return s;
        }

        /// <summary>
        /// Object overload for cell and field values; null and DBNull both normalise to an empty
        /// string.
        /// </summary>
        private static string Norm(object v) => Norm(v == null || v == DBNull.Value ? "" : v.ToString());

        /// Fills static columns (A–F) and dynamic columns (per Company/Category/CostCentre)
        private void WriteDataRows(
            XlsFile xls,
            DataTable joinedData,
            DataTable dt,
            List<CompanyGroup> groups,
            List<ColumnDef> map,
            int grandTotalCol,
            bool isFinanceReport = false,
            string targetCompany = null
        )
        {
            // Lays out the sheet body from row 7 downward, with each section returning the next
            // free row. Row 8 is treated as the first data row for the bank payout sums, the
            // zero-as-dash format and the dash filling. The formatting passes at the end depend on
            // labels the sections wrote: the side borders stop at the TOTAL PAYMENT row, and only
            // rows with a SAP code get dashes.
            int firstRow = 7;
            int cpfStartRow = 8;

            // Both indexes hold the same bold 11-point format. Each CreateFormatIndex call clones
            // A1's current format, which by now is the bold title format.
            int fmtCategoryHeader = CreateFormatIndex(xls, true, 11);
            int fmtBold = CreateFormatIndex(xls, true, 11);
            int currentRow = firstRow;

            // --- Write rows ---
            currentRow = WriteMainLineItems(xls, joinedData, dt, groups, map, grandTotalCol, currentRow, fmtCategoryHeader, isFinanceReport, targetCompany);
            // The bank payout row is placed exactly on the row WriteMainLineItems returned, one
            // row below the last block's blank row.
            int nettRow = WriteNetPayoutRow(xls, dt, map, grandTotalCol, currentRow, fmtBold, cpfStartRow);
            // Adding 2 leaves one blank row before the CPF section. The deductions section
            // follows, then TOTAL PAYMENT, which returns its row plus two. Next come a medium box
            // on column F from row 7 to that TOTAL PAYMENT row and the zero-as-dash format from G8
            // down to it. If the TOTAL PAYMENT row could not be written, currentRow comes back
            // unchanged and both ranges end two rows above it instead.
            currentRow = nettRow + 2; // continue

            // Compute table bounds (dynamic)
            int rowTopBorders = 8;
            // rowBottomBorders only decides whether the side borders are drawn. With the bank row
            // at 8 or above, it falls below rowTopBorders and the side borders are skipped.
            int rowBottomBorders = nettRow - 1;
            int firstDynCol, lastDynCol;
            // With a map starting at G, these bounds are 7 and the grand total column. Below, the
            // headcount goes on currentRow - 1, the row right under TOTAL PAYMENT.
            // summaryHeaderRow is two rows below the headcount, which is where the summary writes
            // its SUMMARY banner.
            GetDynamicColBounds(map, grandTotalCol, out firstDynCol, out lastDynCol);

            // ---- CPF LINE ITEMS SECTION ----
            currentRow = WriteCpfSection(xls, joinedData, dt, groups, map, grandTotalCol, nettRow, currentRow, fmtCategoryHeader, fmtBold, isFinanceReport, targetCompany);

            // ---- DEDUCTIONS SECTION ----
            currentRow = WriteDeductionSection(xls, joinedData, dt, groups, map, grandTotalCol, ref currentRow, isFinanceReport, targetCompany);

            // ---- TOTAL PAYMENT ----
            currentRow = WriteTotalPaymentRow(xls, map, grandTotalCol, currentRow, fmtBold);
            // Border around the label column F
            ApplyTableBorder(xls, 7, 6, currentRow - 2, 6, TFlxBorderStyle.Medium);

            // Number format showing zero as '-' on the dynamic columns of the body
            ApplyZeroAsDashNumberFormat(xls, cpfStartRow, firstDynCol, currentRow - 2, lastDynCol);

            // Write Headcount row
            currentRow = WriteHeadcountRow(xls, dt, groups, map, grandTotalCol, currentRow - 1, isFinanceReport, targetCompany);

            // NEXT row for the SUMMARY table
            int summaryHeaderRow = currentRow + 1;

            // Write SUMMARY section
            currentRow = WriteSummarySectionFromLineItems(
                xls, dt, joinedData,
                groups, map,
                grandTotalCol,
                currentRow
            );

            // Fill dashes for empty cells of the data rows
            int end_row_dash = currentRow - 1;
            // The summary returns its totals row plus two, so end_row_dash is the row just under
            // the summary totals. Dashes cover row 8 down to it, from G across to the grand total.
            int start_col_dash = 7;
            int end_col_dash = grandTotalCol;

            // Only rows with a value in column D, the SAP code, get dashes. That covers line item
            // rows and summary rows, but not section label, payout, total or headcount rows.
            FillDashesForEmptyCells(xls, cpfStartRow, start_col_dash, end_row_dash, end_col_dash);

            // Applied from the banner row to the row after the summary totals, so zero cells in
            // the summary also show as a dash.
            ApplyZeroAsDashNumberFormat(xls, summaryHeaderRow, firstDynCol, currentRow, lastDynCol);

            // Replace 'blank' category labels with blank
            CleanBlankCategoryLabels(
                xls,
                rowCategory: 5,
                firstDynamicCol: firstDynCol,
                lastDynamicCol: lastDynCol
            );

            // Arguments are label column F and start row 4, so the side borders cover the header
            // rows as well as the body down to TOTAL PAYMENT. Afterwards, the totals columns are
            // bolded from row 4, and every cell from G is right-aligned from row 8.
            if (!(rowBottomBorders < rowTopBorders))
            {
                // Apply inner left & right borders for dynamic columns until the Total Payment row
                ApplyLeftRightBordersUntilTotalPayment(
                    xls,
                    map,
                    grandTotalCol,
                    6,
                    4
                );
            }

            // Bold the Subtotal/Total columns
            BoldTotalsColumns(xls, map, grandTotalCol, 4, currentRow);

            // Align every data cell to the right (from G to Final GT column)     
            ApplyRightAlignmentFromG(xls, map, grandTotalCol, 8);
        }

        // Converts a column index (like 7) to column name (like G)
        string GetExcelColumnName(int colNumber)
        {
            // Converts a 1-based column number to its letters in bijective base 26. Each step
            // takes (n - 1) mod 26 as the next letter from the right and divides that place off.
            // Examples: 7 gives G; 27 gives remainder 0 (A) and then 1 (A), so AA; 52 gives Z and
            // then A, so AZ. Zero or negative input returns an empty string.
            string columnName = string.Empty;
            while (colNumber > 0)
            {
                int modulo = (colNumber - 1) % 26;
                columnName = Convert.ToChar('A' + modulo).ToString() + columnName;
                colNumber = ((colNumber - modulo) / 26);
            }
            return columnName;
        }

        /// <summary>
        /// Adds and returns a new format cloned from A1's current visible format, so the result
        /// also carries anything set on A1, such as borders or fill. Size is set in twentieths of a
        /// point and bold is switched on or off. Only the value center changes alignment; any other
        /// alignment text keeps A1's.
        /// </summary>
        private int CreateFormatIndex(XlsFile xls, bool bold = false, int size = 11, string alignment = "")
        {
            var fmt = xls.GetCellVisibleFormatDef(1, 1);// just to clone a base style
            fmt.Font.Size20 = size * 20;
            fmt.Font.Style = bold ? TFlxFontStyles.Bold : TFlxFontStyles.None;
            if (alignment != "")
            {
                if (alignment == "center")
                {
                    fmt.HAlignment = THFlxAlignment.center;
                }
            }
            return xls.AddFormat(fmt);
        }

        /// <summary>
        /// Paints the three header rows above the dynamic columns, plus the static headings in row
        /// 7. Row 4 holds each company merged across all its columns, row 5 each category merged
        /// over its leaves and subtotal, and row 6 the cost-centre names and Sub Total. A company
        /// Total is merged over rows 5 and 6, and Grand Total over rows 4 to 6. Positions come only
        /// from ColIndex, so the merges need each company's and category's columns to be
        /// contiguous, as BuildColumnMap and CollapseMapForFinance produce them.
        /// </summary>
        private void WriteColumnHeaders(XlsFile xls, List<CompanyGroup> groups, List<ColumnDef> map, int grandTotalCol)
        {
            // Defensive checks
            if (xls == null || map == null) return;
            if (map.Count == 0) return; // nothing to paint

            // Header row numbers
            int rowCompany = 4;
            int rowCategory = 5;
            int rowCostCentre = 6;

            // Centred, bold, 11 point, cloned from A1's current format.
            int fmtCategoryHeader = CreateFormatIndex(xls, true, 11, "center");

            string[] staticColumnHeaders = new string[]
            {
                "MRI Accounts Code for MCST",
                "MRI Accounts Code for MCH",
                "MRI Description",
                "SAP Code",
                "SAP Description",
                "Line Item",
            };

            int staticRow = 7;
            for (int i = 0; i < staticColumnHeaders.Length; i++)
            {
                xls.SetCellValue(staticRow, i + 1, staticColumnHeaders[i]);
                xls.SetCellFormat(staticRow, i + 1, fmtCategoryHeader);
            }

            // List of companies ordered by normalized name
            var companyNames = map.Select(c => c.Company).Distinct().OrderBy(Norm).ToList();

            // Companies are visited in order of normalised name, which only changes the painting
            // order; each company still lands on its own ColIndex range.
            foreach (var compName in companyNames)
            {
                // Norm is applied to both sides, but the comparison uses ==, so this match is
                // case-sensitive, unlike most name comparisons in this class.
                var cols = map.Where(c => Norm(c.Company) == Norm(compName))
                              .OrderBy(c => c.ColIndex).ToList();
                if (cols.Count == 0) continue;

                int compStart = cols.First().ColIndex;
                int compEnd = cols.Last().ColIndex;

                // Write Company with merge
                xls.MergeCells(rowCompany, compStart, rowCompany, compEnd);
                xls.SetCellValue(rowCompany, compStart, compName);
                xls.SetCellFormat(rowCompany, compStart, fmtCategoryHeader);

                // Categories within Company
                var categories = cols
                    .Select(c => c.Category)
                    .Distinct()
                    .ToList();

                foreach (var catName in categories.Where(n => !Norm(n).Equals("Total", StringComparison.OrdinalIgnoreCase)))
                {
                    var catCols = cols.Where(c => c.Category == catName)
                                      .OrderBy(c => c.ColIndex).ToList();
                    if (catCols.Count == 0) continue;

                    var subCols = catCols.Where(c => c.CostCentre != "SubTotal").ToList();
                    var subCol = catCols.FirstOrDefault(c => c.CostCentre == "SubTotal");

                    // A category's merge starts at its first leaf, or at its subtotal when it has
                    // no leaves, as in a finance-collapsed company, and ends at its last column.
                    var ccStart = subCols.Count > 0 ? subCols.First().ColIndex : (subCol != null ? subCol.ColIndex : catCols.First().ColIndex);
                    var ccEnd = catCols.Last().ColIndex;

                    // Row-2: Category, merged across its block
                    xls.MergeCells(rowCategory, ccStart, rowCategory, ccEnd);
                    // A category named blank is written as is here and emptied later by
                    // CleanBlankCategoryLabels.
                    xls.SetCellValue(rowCategory, ccStart, catName);
                    xls.SetCellFormat(rowCategory, ccStart, fmtCategoryHeader);

                    // Row-3: Cost Centre 
                    foreach (var cc in subCols)
                    {
                        xls.SetCellValue(rowCostCentre, cc.ColIndex, cc.CostCentre);
                        xls.SetCellFormat(rowCostCentre, cc.ColIndex, fmtCategoryHeader);
                    }

                    // Label the Category Sub Total col
                    if (subCol != null)
                    {
                        xls.SetCellValue(rowCostCentre, subCol.ColIndex, "Sub Total");
                        xls.SetCellFormat(rowCostCentre, subCol.ColIndex, fmtCategoryHeader);
                    }
                }

                // Company TOTAL header (right-most of the company block)
                var totalCol = cols.FirstOrDefault(c => Norm(c.Category).Equals("Total", StringComparison.OrdinalIgnoreCase));
                // The Total label sits in row 5 of a merge spanning rows 5 and 6, so that column's
                // cost-centre cell reads as empty.
                if (totalCol != null)
                {
                    // SPAN across the category and cost centre rows so it looks like one cell
                    xls.MergeCells(rowCategory, totalCol.ColIndex, rowCostCentre, totalCol.ColIndex);

                    xls.SetCellValue(rowCategory, totalCol.ColIndex, "Total");
                    xls.SetCellFormat(rowCategory, totalCol.ColIndex, fmtCategoryHeader);

                }
            }

            // GRAND TOTAL “block header”
            if (grandTotalCol > 0)
            {
                // One vertical cell across the three rows
                xls.MergeCells(rowCompany, grandTotalCol, rowCostCentre, grandTotalCol);
                xls.SetCellValue(rowCompany, grandTotalCol, "Grand Total");
                xls.SetCellFormat(rowCompany, grandTotalCol, fmtCategoryHeader);
                // Apply table border over rows 4..5 up to the Grand Total column
                int startCol = Math.Min(map.Min(c => c.ColIndex), 7);
                int startRow = 4;
                int endRow = 5;

                ApplyTableBorder(xls, startRow, startCol, endRow, grandTotalCol, TFlxBorderStyle.Medium);
            }
        }

        /// <summary>
        /// Writes TOTAL PAYMENT as the sum of the CPF payout row and the bank payout row in each
        /// dynamic column. For example, with the bank row at 30 and the CPF row at 52, cell G54
        /// gets =G52+G30. Both rows are found by their labels in column F. If either is missing,
        /// nothing is written and currentRow comes back unchanged; otherwise totalRow + 2 is
        /// returned, leaving one blank row.
        /// </summary>
        private int WriteTotalPaymentRow(XlsFile xls, List<ColumnDef> map, int grandTotalCol, int currentRow, int fmtBold)
        {
            if (xls == null || map == null || map.Count == 0) return currentRow;

            int bankRow = FindRowByLabel(xls, "NETT PAYOUT TO BANK", 6);
            int cpfRow = FindRowByLabel(xls, "NETT PAYOUT TO CPF", 6);
            if (bankRow <= 0 || cpfRow <= 0) return currentRow;

            int totalRow = currentRow;
            xls.SetCellValue(totalRow, 6, "TOTAL PAYMENT");
            var f = xls.GetCellVisibleFormatDef(totalRow, 6);
            f.Font.Style = TFlxFontStyles.Bold;
            f.Borders.Top.Style = TFlxBorderStyle.Thin;
            f.Borders.Top.Color = TExcelColor.Automatic;
            f.Borders.Bottom.Style = TFlxBorderStyle.Medium;
            f.Borders.Bottom.Color = TExcelColor.Automatic;
            xls.SetCellFormat(totalRow, 6, xls.AddFormat(f));

            // Total payment = nett payout to CPF + nett payout to bank
            int firstDyn = map.Min(c => c.ColIndex);
            int lastDyn = grandTotalCol;
            for (int c = firstDyn; c <= lastDyn; c++)
            {
                string L = GetExcelColumnName(c);
                string formula = $"={L}{cpfRow}+{L}{bankRow}";
                xls.SetCellValue(totalRow, c, new TFormula(formula));
                xls.SetCellFormat(totalRow, c, xls.AddFormat(TotalLabelFormat(totalRow, c, xls)));
            }

            return totalRow + 2;
        }

        /// <summary>
        /// Empties category-row cells whose normalised text is blank in any case, so those
        /// categories show an empty header; all other cells are untouched.
        /// </summary>
        private void CleanBlankCategoryLabels(XlsFile xls, int rowCategory, int firstDynamicCol, int lastDynamicCol)
        {
            if (xls == null) return;

            for (int c = firstDynamicCol; c <= lastDynamicCol; c++)
            {
                string text = Norm(SafeToString(xls.GetCellValue(rowCategory, c)));
                // clear the “blank” label
                if (text.Equals("blank", StringComparison.OrdinalIgnoreCase))
                    xls.SetCellValue(rowCategory, c, "");
            }
        }

        /// <summary>
        /// Sets a four-part number format on every cell of the rectangle while keeping the rest of
        /// each cell's cloned format. Positives show two decimals with thousands separators,
        /// negatives the same with a leading minus, zero as a single dash, and text as entered:
        /// 1234.5 shows as 1,234.50, -3 as -3.00 and 0 as -. The stored values stay numbers, so
        /// formulas still read them. Invalid coordinates or an inverted range do nothing.
        /// </summary>
        private void ApplyZeroAsDashNumberFormat(XlsFile xls,
                                                 int startRow, int startCol,
                                                 int endRow, int endCol)
        {
            if (xls == null) return;
            if (startRow <= 0 || startCol <= 0 || endRow < startRow || endCol < startCol) return;

            for (int r = startRow; r <= endRow; r++)
            {
                for (int c = startCol; c <= endCol; c++)
                {
                    // Clone the current visible format for THIS cell, then replace only the number format
                    var fmt = xls.GetCellVisibleFormatDef(r, c);

                    fmt.Format = "#,##0.00;-#,##0.00;-;@";

                    // Add to workbook and apply to the single cell
                    int newIndex = xls.AddFormat(fmt);
                    xls.SetCellFormat(r, c, newIndex);
                }
            }
        }

        // Rows whose column D holds a value get '-' in their empty cells
        private void FillDashesForEmptyCells(
            XlsFile xls,
            int startRow,
            int startCol,
            int endRow,
            int endCol
        )
        {
            if (xls == null) return;
            if (startRow <= 0 || startCol <= 0 || endRow < startRow || endCol < startCol) return;

            for (int rOuter = startRow; rOuter <= endRow; rOuter++)
            {
                object label = xls.GetCellValue(rOuter, 4);
                bool isDataRow = (label is TFormula) ||
                                 (label is string s && !string.IsNullOrWhiteSpace(s)) ||
                                 (label is double || label is int || label is decimal || label is DateTime || label is bool);
                if (!isDataRow) continue;

                for (int c = startCol; c <= endCol; c++)
                {
                    object val = xls.GetCellValue(rOuter, c);

                    // Keep formulas
                    if (val is TFormula) continue;

                    bool hasValue =
                        val is double || val is int || val is decimal ||
                        val is DateTime || val is bool ||
                        (val is string sv && !string.IsNullOrWhiteSpace(sv));

                    if (!hasValue)
                        xls.SetCellValue(rOuter, c, "-");
                }
            }
        }

        // Rows whose column E holds a value get '-' in their zero and non-text cells
        private void FillDashesForEmptyOrZeroCells(
            XlsFile xls,
            int startRow,
            int startCol,
            int endRow,
            int endCol
        )
        {
            // Unlike FillDashesForEmptyCells, this also turns numeric zeros into a dash, and it
            // keys on column E, the SAP description. Empty and blank text cells are replaced as
            // well, while formulas, dates, booleans and non-blank text stay. Example: cells
            // holding 0, 12.5 and nothing become -, 12.5 and -.
            if (xls == null) return;
            if (startRow <= 0 || startCol <= 0 || endRow < startRow || endCol < startCol) return;

            for (int rOuter = startRow; rOuter <= endRow; rOuter++)
            {
                object label = xls.GetCellValue(rOuter, 5);
                bool isDataRow = (label is TFormula) ||
                                 (label is string s && !string.IsNullOrWhiteSpace(s)) ||
                                 (label is double || label is int || label is decimal || label is DateTime || label is bool);
                if (!isDataRow) continue;

                for (int c = startCol; c <= endCol; c++)
                {
                    object val = xls.GetCellValue(rOuter, c);

                    // Numeric zero becomes a dash
                    if (val is double dv && dv == 0) { xls.SetCellValue(rOuter, c, "-"); continue; }
                    if (val is int iv && iv == 0) { xls.SetCellValue(rOuter, c, "-"); continue; }
                    if (val is decimal mv && mv == 0m) { xls.SetCellValue(rOuter, c, "-"); continue; }

                    // Keep formulas, dates, booleans and text
                    if (val is TFormula || val is DateTime || val is bool) continue;
                    if (val is string sv && !string.IsNullOrWhiteSpace(sv)) continue;

                    xls.SetCellValue(rOuter, c, "-");
                }
            }
        }


        /// Stash the row context of the line currently being written.
        private void SetRowContext(string header, int lineItemId, bool makePositive = false, bool isEmployerCPF = false, string lineItemText = null)
        {
            // A null header is stored as empty text, while a null line item text stays null; other
            // values are trimmed.
            _ctx.Header = header?.Trim() ?? "";
            _ctx.LineItemId = lineItemId;
            _ctx.MakePositive = makePositive;
            _ctx.IsEmployerCPF = isEmployerCPF;
            _ctx.LineItemText = lineItemText?.Trim();
        }

        /// <summary>
        /// Holds the header, line item id or text, and the sign and CPF flags of the row last
        /// passed to SetRowContext.
        /// </summary>
        private sealed class ReportRowContext
        {
            public string Header { get; set; }
            public int LineItemId { get; set; }
            public string LineItemText { get; set; }
            public bool MakePositive { get; set; }
            public bool IsEmployerCPF { get; set; }
        }

        /// <summary>
        /// Column shape of one company for the summary: its categories keyed by normalised name
        /// ignoring case, and its Total column, where -1 means the map has none.
        /// </summary>
        private sealed class CompanyShape
        {
            public Dictionary<string, CatShape> Categories { get; } = new Dictionary<string, CatShape>(StringComparer.OrdinalIgnoreCase);
            public int TotalCol { get; set; } = -1;
        }

        /// <summary>
        /// The leaf cost-centre columns of one category in ascending order, and its subtotal
        /// column, or -1 when it has none.
        /// </summary>
        private sealed class CatShape
        {
            public List<int> CcCols { get; set; } = new List<int>();
            public int SubCol { get; set; } = -1;
        }

        /// <summary>
        /// Writes the Headcount row. Each leaf column gets the number of distinct non-empty
        /// employee codes among the pay records of its company, category and cost centre, across
        /// every period and line header in range, so an employee with five pay records there counts
        /// once. Zero counts are left empty. For a finance target without leaf columns, each
        /// remaining category subtotal gets a distinct count over the whole category. Subtotals and
        /// totals are then computed, and the next row is returned.
        /// </summary>
        private int WriteHeadcountRow(
        XlsFile xls,
        DataTable payRecords,           // pay records in scope
        List<CompanyGroup> groups,      // Company → Category → CostCentre ordering source
        List<ColumnDef> map,            // exact column layout to mirror (incl. CC & SubTotal)
        int grandTotalCol,
        int currentRow,                 // row to write "Headcount"
        bool isFinanceReport,
        string targetCompany)
        {
            if (xls == null || map == null || map.Count == 0 || payRecords == null)
                return currentRow;

            // 1) Tag “Headcount” in column F (bold)
            int fmtBold = CreateFormatIndex(xls, true, 11);
            xls.SetCellValue(currentRow, 6, "Headcount");         // column F
            xls.SetCellFormat(currentRow, 6, fmtBold);

            // Normalizer (trim, collapse spaces)
            Func<string, string> N = Norm;

            // 2) Write each DISTINCT employee exactly ONCE per (Company, Category, CostCentre) cell
            foreach (var cc in map.Where(m => m.CostCentre != "SubTotal" && m.Category != "Total"))
            {
                var rows = payRecords.AsEnumerable()
                    .Where(r =>
                        N(r.Field<string>("Company_Desc")).Equals(N(cc.Company), StringComparison.OrdinalIgnoreCase) &&
                        N(r.Field<string>("GLCategory")).Equals(N(cc.Category), StringComparison.OrdinalIgnoreCase) &&
                        N(r.Field<string>("CostCentre_Desc")).Equals(N(cc.CostCentre), StringComparison.OrdinalIgnoreCase));

                // Employee codes are normalised and compared ignoring case, and empty codes are
                // not counted.
                int distinctHead = rows
                    .Select(r => N(r.Field<string>("EMPCODE")))
                    .Where(code => !string.IsNullOrEmpty(code))
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .Count();

                // Written as an int; WriteRowFormulas later reads it back through SafeToDecimal.
                if (distinctHead != 0)
                    xls.SetCellValue(currentRow, cc.ColIndex, distinctHead);
            }

            // 3) FINANCE + Target: write ONLY into [Target Subtotals]
            if (isFinanceReport && !string.IsNullOrWhiteSpace(targetCompany))
            {
                var tcName = N(targetCompany);

                // If there are NO detailed Target columns, compute target headcount per Finance category:
                var hasDetailedTargetCols = map.Any(c => N(c.Company).Equals(tcName, StringComparison.OrdinalIgnoreCase) &&
                                                         c.CostCentre != "SubTotal" && c.Category != "Total");
                if (!hasDetailedTargetCols)
                {
                    // Distinct Finance categories under Target company (exclude "Total")
                    var finCats = map
                        .Where(c => N(c.Company).Equals(tcName, StringComparison.OrdinalIgnoreCase) && c.Category != "Total")
                        .Select(c => c.Category)
                        .Distinct()
                        .ToList();

                    foreach (var cat in finCats)
                    {
                        var catN = N(cat);

                        // distinct employees from payRecords where (our target company + this finance category)
                        int subHead = payRecords.AsEnumerable()
                            .Where(r =>
                                N(r.Field<string>("Company_Desc")).Equals(tcName, StringComparison.OrdinalIgnoreCase) &&
                                N(r.Field<string>("GLCategory")).Equals(catN, StringComparison.OrdinalIgnoreCase))
                            .Select(r => N(r.Field<string>("EMPCODE")))
                            .Where(code => !string.IsNullOrEmpty(code))
                            .Distinct(StringComparer.OrdinalIgnoreCase)
                            .Count();

                        // write into the matching [Target Subtotals] for this category
                        var subtotalCol = map.FirstOrDefault(c =>
                            N(c.Company).Equals(tcName, StringComparison.OrdinalIgnoreCase) &&
                            c.Category == cat && c.CostCentre == "SubTotal");

                        // Here the subtotal is a distinct count, whereas WriteRowFormulas sums the
                        // leaf counts. An employee paid under cost centres A and B therefore shows
                        // 1 and 1 in the leaves and 2 in a normal subtotal, but 1 in a collapsed
                        // target subtotal.
                        if (subtotalCol != null && subHead != 0)
                            xls.SetCellValue(currentRow, subtotalCol.ColIndex, subHead);
                    }
                }
            }

            // Always computed in C# here, whatever the report type, so the headcount subtotal and
            // total cells hold values; the grand total is still a formula over the company totals.
            WriteRowFormulas(xls, groups, map, grandTotalCol, currentRow, true, null);

            return currentRow + 1; // next row after Headcount
        }

        // Build a Category Summary directly from the pay records, grouped by GL code pairs.
        // Returns the next free row after the summary.
        private int WriteSummarySectionFromLineItems(
            XlsFile xls,
            DataTable dtPay,                            // filtered pay records (already scoped)
            DataTable dtLineItem,                       // joined line items
            List<CompanyGroup> groups,                  // company → category → cost centres (order)
            List<ColumnDef> map,                        // full column map (includes subtotals/total)
            int grandTotalCol,
            int currentRow
        )
        {
            // Writes the SUMMARY block: one row per distinct GL code combination found in the
            // joined line items. Each row spreads the pay amounts for that combination over the
            // same columns as the body, and a bold totals row follows. Pay records under
            // Employer's CPF and CDAC line items are left out, and CPF and SDL records contribute
            // their effective amount. When inputs are missing or no combination exists, nothing is
            // written, not even the banner, and the row passed in is returned; otherwise the row
            // after a blank one below the totals is returned.
            if (xls == null || dtPay == null || dtLineItem == null) return currentRow;
            if (groups == null || map == null || map.Count == 0) return currentRow;
            if (grandTotalCol <= 0) return currentRow;

            Func<string, string> N = Norm;

            // ---------- Pay records excluding Employer's CPF and CDAC lines ----------
            var deductionsSchedule = dtPay.AsEnumerable()
                .Where(r =>
                    !SafeToString(r["LineHeader"]).Trim().Equals("Employer's CPF", StringComparison.OrdinalIgnoreCase) &&
                    !SafeToString(r["LineItem"]).Trim().Equals("CDAC, MOSQ, Sinda & EUCF", StringComparison.OrdinalIgnoreCase))
                .Select(r => new
                {
                    Row = r,
                    EmployerCPFAmount = SafeToDecimal(r["EmployerCPFAmount"]),
                    EffAmount = EffectiveAmount(r),
                    AmountOnly = SafeToDecimal(r["Amount"]),
                    Comp = N(SafeToString(r["Company_Desc"])),
                    Cat = N(SafeToString(r["GLCategory"])),
                    CC = N(SafeToString(r["CostCentre_Desc"])),
                    MCST = N(SafeToString(r["MCST_GLCODE"])),
                    MCH = N(SafeToString(r["MCH_GLCODE"])),
                    MCSTD = N(SafeToString(r["MCST_GLCODE_DESC"])),
                    SAP = N(SafeToString(r["SAP_GLCODE"])),
                    SAPD = N(SafeToString(r["SAP_GLCODE_DESC"]))
                })
                .ToList();

            // Each pay record's GL codes, descriptions, company, category and cost centre are
            // normalised once above, so the per-cell matches below can use plain equality. The GL
            // combinations come from every joined line item, active or not. LineItemSortNo is used
            // when that column exists, and 0 otherwise.
            var deductionsScheduleTable = dtLineItem.AsEnumerable()
                .Select(x => new
                {
                    MCST = N(SafeToString(x["MCST_GLCODE"])),
                    MCH = N(SafeToString(x["MCH_GLCODE"])),
                    MCSTD = N(SafeToString(x["MCST_GLCODE_DESC"])),
                    SAP = N(SafeToString(x["SAP_GLCODE"])),
                    SAPD = N(SafeToString(x["SAP_GLCODE_DESC"])),
                    Sort = SafeToInt(x.Table.Columns.Contains("LineItemSortNo") ? x["LineItemSortNo"] : null),
                })
                .ToList();

            // ------------------------------------------
            // 1) Distinct GL code combinations of the line items, in line item order
            var deductionsScheduleSumWithTable = deductionsScheduleTable
                .GroupBy(x => new { x.MCST, x.MCH, x.MCSTD, x.SAP, x.SAPD })
                .Select(g => new
                {
                    g.Key.MCST,
                    g.Key.MCH,
                    g.Key.MCSTD,
                    g.Key.SAP,
                    g.Key.SAPD,
                    MinSort = g.Min(x => x.Sort)
                })
                .OrderBy(x => x.MinSort)
                .ToList();

            // Combinations are grouped on all five normalised fields and ordered by the smallest
            // sort number among their items. OrderBy is stable, so ties keep first-appearance
            // order. An empty list ends the method here.
            if (deductionsScheduleSumWithTable.Count == 0) return currentRow;
            int fmtHeaderIdx = CreateFormatIndex(xls, true, 11);

            // ------------------------------------------
            // 2) Write the SUMMARY banner
            currentRow++;
            // currentRow was advanced once just above, so the banner in column E sits one row
            // below the row passed in, and the data rows start right under it.
            xls.SetCellValue(currentRow, 5, "SUMMARY");
            xls.SetCellFormat(currentRow, 5, fmtHeaderIdx);
            currentRow++;

            // ------------------------------------------
            // 3) Column shape per company: total column, categories with their cost centre and subtotal columns
            var companyShape = new Dictionary<string, CompanyShape>(StringComparer.OrdinalIgnoreCase);

            foreach (var comp in groups)
            {
                string compName = N(comp.Company);

                // The shape comes from groups, which are never collapsed, while the columns come
                // from map. For a finance target, every category therefore has an empty leaf list
                // and only a subtotal column.
                if (!companyShape.ContainsKey(compName))
                    companyShape[compName] = new CompanyShape();

                // Company-wide total column is the one whose Category = "Total" for this company
                var compCols = map.Where(c => N(c.Company).Equals(compName, StringComparison.OrdinalIgnoreCase)).ToList();
                companyShape[compName].TotalCol = compCols.FirstOrDefault(c => N(c.Category).Equals("Total", StringComparison.OrdinalIgnoreCase))?.ColIndex ?? -1;

                // Categories of the company, excluding the Total column
                var cats = compCols.Where(c => !N(c.Category).Equals("Total", StringComparison.OrdinalIgnoreCase)).Select(c => c.Category).Distinct().ToList();
                foreach (var cat in cats)
                {

                    // Category Subtotal column and cost centre columns that belong to it
                    var catCols2 = compCols.Where(c => N(c.Category).Equals(N(cat), StringComparison.OrdinalIgnoreCase)).ToList();
                    var ccColIdxs = catCols2.Where(c => c.CostCentre != "SubTotal").OrderBy(c => c.ColIndex).Select(c => c.ColIndex).ToList();
                    var subColIdx = catCols2.FirstOrDefault(c => c.CostCentre == "SubTotal")?.ColIndex ?? -1;

                    if (!companyShape[compName].Categories.ContainsKey(N(cat)))
                        companyShape[compName].Categories[N(cat)] = new CatShape();

                    companyShape[compName].Categories[N(cat)].CcCols = ccColIdxs;
                    companyShape[compName].Categories[N(cat)].SubCol = subColIdx;
                }
            }

            // Company Total columns
            var totalColIdxs = map
                .Where(c => N(c.Category).Equals("Total", StringComparison.OrdinalIgnoreCase))
                .Select(c => c.ColIndex)
                .OrderBy(i => i)
                .ToList();

            // Dynamic bounds
            int firstDynCol = map.Min(c => c.ColIndex);
            // One column left of the grand total, so the totals row below sums each dynamic column
            // up to the last company column, and the grand total gets its own formula.
            int lastDynCol = Math.Max(map.Max(c => c.ColIndex), grandTotalCol - 1);

            int firstSummaryRow = -1, lastSummaryRow = -1;
            foreach (var k in deductionsScheduleSumWithTable)
            {
                // Column F is set to empty text, so summary rows carry no line item label.
                xls.SetCellValue(currentRow, 1, k.MCST);
                xls.SetCellValue(currentRow, 2, k.MCH);
                xls.SetCellValue(currentRow, 3, k.MCSTD);
                xls.SetCellValue(currentRow, 4, k.SAP);
                xls.SetCellValue(currentRow, 5, k.SAPD);
                xls.SetCellValue(currentRow, 6, "");

                if (firstSummaryRow < 0) firstSummaryRow = currentRow;

                // Per-company row sums
                var thisRow = new Dictionary<string, Dictionary<string, decimal>>(StringComparer.OrdinalIgnoreCase);
                foreach (var kv in companyShape)
                {
                    string compName = kv.Key;
                    var shape = kv.Value;

                    thisRow[compName] = new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase);

                    // Does the company have any category with cost centre columns?
                    bool compHasNonEmptyCategory = shape.Categories.Values.Any(c => c.CcCols.Count > 0);

                    foreach (var catK in shape.Categories.Keys)
                    {
                        var cat = shape.Categories[catK];
                        decimal sumRow = 0m;

                        // A company with at least one leaf column fills its leaves and subtotals.
                        // A company without any, such as a collapsed finance target, fills only
                        // category subtotals from sums over the whole category.
                        if (compHasNonEmptyCategory)
                        {
                            // 1) Write EffAmount per CC column and accumulate values for the subtotal
                            var ccCols = map.Where(m => N(m.Company).Equals(compName, StringComparison.OrdinalIgnoreCase)
                                                     && N(m.Category).Equals(catK, StringComparison.OrdinalIgnoreCase)
                                                     && m.CostCentre != "SubTotal" && m.Category != "Total");
                            foreach (var mcol in ccCols)
                            {
                                // Matches the record's five GL fields exactly (case-sensitive
                                // after Norm), and its company, category and cost centre ignoring
                                // case. Each leaf cell shows the absolute value, but the signed
                                // amounts add into the subtotal: cost centres of +300 and -100
                                // show 300 and 100 and a subtotal of 200.
                                var contribution = deductionsSchedule.Where(x =>
                                       x.MCST == k.MCST
                                    && x.MCH == k.MCH
                                    && x.MCSTD == k.MCSTD
                                    && x.SAP == k.SAP
                                    && x.SAPD == k.SAPD
                                    && x.Comp.Equals(compName, StringComparison.OrdinalIgnoreCase)
                                    && x.Cat.Equals(catK, StringComparison.OrdinalIgnoreCase)
                                    && x.CC.Equals(N(mcol.CostCentre), StringComparison.OrdinalIgnoreCase))
                                    .Sum(x => x.EffAmount);

                                if (contribution != 0m)
                                {
                                    xls.SetCellValue(currentRow, mcol.ColIndex, Math.Abs(contribution));
                                    sumRow += contribution;
                                }
                            }

                            // Write the same effective values into the Category Subtotal column
                            if (cat.SubCol > 0 && sumRow != 0m)
                                xls.SetCellValue(currentRow, cat.SubCol, Math.Abs(sumRow));
                        }
                        else
                        {
                            // 2) No cost centre columns → ONLY write to category Sub Total using EffAmount sum
                            decimal sumSub = deductionsSchedule.Where(x =>
                                   x.MCST == k.MCST && x.MCH == k.MCH && x.MCSTD == k.MCSTD && x.SAP == k.SAP && x.SAPD == k.SAPD
                                && x.Comp.Equals(compName, StringComparison.OrdinalIgnoreCase)
                                && x.Cat.Equals(catK, StringComparison.OrdinalIgnoreCase))
                                .Sum(x => x.EffAmount);
                            sumRow = sumSub;

                            if (cat.SubCol > 0 && sumSub != 0m)
                                xls.SetCellValue(currentRow, cat.SubCol, Math.Abs(sumSub));
                        }

                        // The signed category sum is kept, so the company total is the absolute
                        // value of the signed sums, e.g. categories of 200 and -50 give 150.
                        thisRow[compName][catK] = sumRow;
                    }

                    // 3) Company Total col = row-wise sum of that company’s Category Subtotals
                    if (shape.TotalCol > 0)
                    {
                        var rowTotal = thisRow[compName].Values.Sum();
                        if (rowTotal != 0m)
                            xls.SetCellValue(currentRow, shape.TotalCol, Math.Abs(rowTotal));
                    }
                }

                // Grand Total = sum of the company Total cells on this row
                if (totalColIdxs.Count > 0)
                {
                    // The grand total reads back the company totals just written, which are
                    // already absolute, so company totals of 150 and 40 give 190.
                    var gt = totalColIdxs.Sum(ci => SafeToDecimal(xls.GetCellValue(currentRow, ci)));

                    if (gt != 0m)
                        xls.SetCellValue(currentRow, grandTotalCol, Math.Abs(gt));
                }


                lastSummaryRow = currentRow;
                currentRow++;
            }

            // ---------- Final totals row (column SUMs) ----------
            if (firstSummaryRow > 0 && lastSummaryRow >= firstSummaryRow)
            {
                // Each column from the first dynamic column to the one before the grand total gets
                // a SUM over the summary rows, in bold with a thin top and a double bottom border.
                int totalRow = currentRow;

                for (int c = firstDynCol; c <= lastDynCol; c++)
                {
                    string L = GetExcelColumnName(c);
                    xls.SetCellValue(totalRow, c, new TFormula($"=SUM({L}{firstSummaryRow}:{L}{lastSummaryRow})"));

                    var fmt = xls.GetCellVisibleFormatDef(totalRow, c);
                    fmt.Borders.Top.Style = TFlxBorderStyle.Thin;
                    fmt.Borders.Top.Color = TExcelColor.Automatic;
                    fmt.Borders.Bottom.Style = TFlxBorderStyle.Double;
                    fmt.Borders.Bottom.Color = TExcelColor.Automatic;
                    fmt.Font.Style = TFlxFontStyles.Bold;
                    xls.SetCellFormat(totalRow, c, xls.AddFormat(fmt));
                }
                if (totalColIdxs.Count > 0)
                {
                    // Grand total = SUM of each company Total column over the summary rows, added together
                    var addendStrings = totalColIdxs.Select(z => $"SUM({GetExcelColumnName(z)}{firstSummaryRow}:{GetExcelColumnName(z)}{lastSummaryRow})");
                    // The grand total adds one SUM per company total column, e.g.
                    // =SUM(L70:L75)+SUM(P70:P75), rather than summing its own column.
                    string addendString = "=" + string.Join("+", addendStrings);
                    xls.SetCellValue(totalRow, grandTotalCol, new TFormula(addendString));

                    var endFmt = xls.GetCellVisibleFormatDef(totalRow, grandTotalCol);
                    endFmt.Borders.Top.Style = TFlxBorderStyle.Thin;
                    endFmt.Borders.Top.Color = TExcelColor.Automatic;
                    endFmt.Borders.Bottom.Style = TFlxBorderStyle.Double;
                    endFmt.Borders.Bottom.Color = TExcelColor.Automatic;
                    endFmt.Font.Style = TFlxFontStyles.Bold;
                    xls.SetCellFormat(totalRow, grandTotalCol, xls.AddFormat(endFmt));

                }

                currentRow = totalRow + 2;
            }

            return currentRow; // next free row after summary
        }

        /// <summary>
        /// Width in the 1/256-character units SetColWidth expects, rounded to the nearest unit:
        /// Ch(54) is 13824.
        /// </summary>
        private static int Ch(double chars) => (int)Math.Round(chars * 256.0);

        // Apply right-aligned formatting from column G (7) to the Final Grand Total column (grandTotalCol),
        // for the given row range (defaults to rows 8 to end).
        public void ApplyRightAlignmentFromG(XlsFile xls, List<ColumnDef> map, int grandTotalCol, int startRow = 8)
        {
            // Right-aligns every cell from G to the grand total column, from startRow to the last
            // used row, empty cells included. Each cell's visible format is cloned, so borders and
            // bold stay. The start is never left of G, and the end never left of the last map
            // column.
            if (xls == null || map == null || map.Count == 0) return;

            if (grandTotalCol <= 0) return;

            // Range: from G 8
            int startCol = Math.Max(7, map.Min(c => c.ColIndex));
            int endCol = Math.Max(grandTotalCol, map.Max(c => c.ColIndex));
            if (endCol < startCol) return;

            int lastRow = xls.RowCount;

            for (int r = startRow; r <= lastRow; r++)
            {
                for (int c = startCol; c <= endCol; c++)
                {
                    var fmt = xls.GetCellVisibleFormatDef(r, c);
                    fmt.HAlignment = THFlxAlignment.right;
                    xls.SetCellFormat(r, c, xls.AddFormat(fmt));
                }
            }
        }

        /// <summary>
        /// Bold all totals/subtotals columns for rows in [startRow..endRow].
        /// Targets:
        ///   • Every Subtotal column (CostCentre == "SubTotal")
        ///   • Every Total column in a column as Category = "Total".
        ///   • Grand Total column at grandTotalCol
        /// This method preserves existing borders/alignment by cloning the visible format.
        /// </summary>
        private void BoldTotalsColumns(XlsFile xls, List<ColumnDef> map, int grandTotalCol, int startRow, int endRow)
        {
            // Sets the font to bold, on a clone of the visible format, for rows startRow to endRow
            // in every subtotal, company total and grand total column. The SubTotal and Total
            // markers are matched ignoring case here, and the HashSet ensures each column is
            // processed once.
            if (xls == null || map == null || map.Count == 0) return;

            if (startRow <= 0 || endRow < startRow) return;

            // 1) Collect target column indexes
            var subtotalCols = map
                .Where(c => string.Equals(c.CostCentre, "SubTotal", StringComparison.OrdinalIgnoreCase))
                .Select(c => c.ColIndex)
                .Distinct()
                .ToList();

            var categoryTotalCols = map
                .Where(c => string.Equals(c.Category, "Total", StringComparison.OrdinalIgnoreCase))
                .Select(c => c.ColIndex)
                .Distinct()
                .ToList();

            var colSet = new HashSet<int>(subtotalCols);
            foreach (var t in categoryTotalCols) colSet.Add(t);

            // Include Final GT column as well
            if (grandTotalCol > 0) colSet.Add(grandTotalCol);


            // 2) Bold these columns for rows [startRow..endRow]
            foreach (var col in colSet)
            {
                for (int r = startRow; r <= endRow; r++)
                {
                    var fmt = xls.GetCellVisibleFormatDef(r, col);
                    fmt.Font.Style = TFlxFontStyles.Bold;
                    xls.SetCellFormat(r, col, xls.AddFormat(fmt));
                }
            }
        }

        // Apply thin borders to all 4 sides for a full row range, inside a column range (inclusive).
        private void ApplyFullBordersToRow(XlsFile xls, int row, int colStart, int colEnd)
        {
            // Sets a thin, automatic-colour border on all four sides of each cell in one row,
            // replacing any border style set before. In the report it runs after
            // WriteColumnHeaders on rows 5 and 6, so on row 5 the medium box from ApplyTableBorder
            // becomes thin.
            if (xls == null || row <= 0 || colStart <= 0 || colEnd < colStart) return;

            for (int c = colStart; c <= colEnd; c++)
            {
                var fmt = xls.GetCellVisibleFormatDef(row, c);

                fmt.Borders.Left.Style = TFlxBorderStyle.Thin;
                fmt.Borders.Right.Style = TFlxBorderStyle.Thin;
                fmt.Borders.Top.Style = TFlxBorderStyle.Thin;
                fmt.Borders.Bottom.Style = TFlxBorderStyle.Thin;

                fmt.Borders.Left.Color = TExcelColor.Automatic;
                fmt.Borders.Right.Color = TExcelColor.Automatic;
                fmt.Borders.Top.Color = TExcelColor.Automatic;
                fmt.Borders.Bottom.Color = TExcelColor.Automatic;

                xls.SetCellFormat(row, c, xls.AddFormat(fmt));
            }
        }

        // From startRow down to the 'TOTAL PAYMENT' row (found by its label in labelCol):
        // - thin left/right borders on every dynamic column
        // - medium right border on company Total and Grand Total columns
        // - medium left border on the first dynamic column
        private void ApplyLeftRightBordersUntilTotalPayment(
            XlsFile xls,
            List<ColumnDef> map,
            int grandTotalCol,
            int labelCol = 6,          // column F holds row labels
            int startRow = 4           // table starts below title
        )
        {
            // Without a TOTAL PAYMENT row nothing is drawn. Three passes run in order on cloned
            // formats. The first puts thin left and right borders on every dynamic cell, the
            // second a medium right border on total columns, and the third a medium left border on
            // the first dynamic column. Each pass keeps what the earlier ones set on the other
            // sides.
            if (xls == null || map == null || map.Count == 0) return;
            if (grandTotalCol <= 0) return;

            // Find the 'Total Payment' row via column F labels
            int totalPaymentRow = FindRowByLabel(xls, "TOTAL PAYMENT", labelCol);
            if (totalPaymentRow <= 0)
            {
                return;
            }

            // Dynamic horizontal range
            int firstDynCol = map.Min(c => c.ColIndex);
            int lastDynCol = Math.Max(grandTotalCol, map.Max(c => c.ColIndex));
            if (lastDynCol < firstDynCol) return;

            // 1) Thin borders in the table body
            ApplyLeftRightBorders(
                xls,
                rowStart: startRow,                
                rowEnd: totalPaymentRow,      
                colStart: firstDynCol,
                colEnd: lastDynCol,
                leftBorderStyle: TFlxBorderStyle.Thin,
                rightBorderStyle: TFlxBorderStyle.Thin
            );

            // Define rows: 6 = Cost Centre, 5 = Category
            int rowCostCentre = 6;
            int rowCategory = 5;

            // A column counts as a total column when its map entry has Category Total, when it is
            // the grand total column, or when row 5 or 6 reads Total or Grand Total. The text
            // check also catches total headers that sit in merged cells.
            for (int c = firstDynCol; c <= lastDynCol; c++)
            {
                // Any column whose Category == "Total" is a company-total
                bool isCompanyTotalCol = map.Any(m =>
                    m.ColIndex == c &&
                    string.Equals(Norm(m.Category), "Total", StringComparison.OrdinalIgnoreCase));

                // Final Grand Total
                bool isGrandTotalCol = (c == grandTotalCol);

                // Check both row 6 (Cost Centre) and row 5 (Category) for "Total"
                string cellRow6 = SafeToString(xls.GetCellValue(rowCostCentre, c)).Trim();
                string cellRow5 = SafeToString(xls.GetCellValue(rowCategory, c)).Trim();

                bool isMergedTotal =
                    (cellRow6.Equals("Total", StringComparison.OrdinalIgnoreCase) ||
                     cellRow6.Equals("Grand Total", StringComparison.OrdinalIgnoreCase) ||
                     cellRow5.Equals("Total", StringComparison.OrdinalIgnoreCase) ||
                     cellRow5.Equals("Grand Total", StringComparison.OrdinalIgnoreCase));

                if (isCompanyTotalCol || isGrandTotalCol || isMergedTotal)
                {
                    for (int r = startRow; r <= totalPaymentRow; r++)
                    {
                        var fmt = xls.GetCellVisibleFormatDef(r, c);
                        fmt.Borders.Right.Style = TFlxBorderStyle.Medium; // RIGHT-only
                        fmt.Borders.Right.Color = TExcelColor.Automatic;
                        xls.SetCellFormat(r, c, xls.AddFormat(fmt));
                    }
                }
            }

            // First dynamic column: LEFT border
            for (int r = startRow; r <= totalPaymentRow; r++)
            {
                var fmt = xls.GetCellVisibleFormatDef(r, firstDynCol);
                fmt.Borders.Left.Style = TFlxBorderStyle.Medium;
                fmt.Borders.Left.Color = TExcelColor.Automatic;
                xls.SetCellFormat(r, firstDynCol, xls.AddFormat(fmt));
            }
        }

        // Apply explicit left/right borders for a rectangular table range (inclusive).
        // Only Left/Right are touched; Top/Bottom are untouched.
        private void ApplyLeftRightBorders(
            XlsFile xls,
            int rowStart, int rowEnd,
            int colStart, int colEnd,
            TFlxBorderStyle leftBorderStyle = TFlxBorderStyle.Thin,
            TFlxBorderStyle rightBorderStyle = TFlxBorderStyle.Thin)
        {
            // Sets both side borders, in automatic colour, on every cell of the rectangle while
            // keeping top and bottom; an invalid or inverted range does nothing.
            if (xls == null) return;
            if (rowStart <= 0 || rowEnd < rowStart) return;
            if (colStart <= 0 || colEnd < colStart) return;

            for (int r = rowStart; r <= rowEnd; r++)
            {
                for (int c = colStart; c <= colEnd; c++)
                {
                    var fmt = xls.GetCellVisibleFormatDef(r, c);

                    fmt.Borders.Left.Style = leftBorderStyle;
                    fmt.Borders.Left.Color = TExcelColor.Automatic;

                    fmt.Borders.Right.Style = rightBorderStyle;
                    fmt.Borders.Right.Color = TExcelColor.Automatic;

                    xls.SetCellFormat(r, c, xls.AddFormat(fmt));
                }
            }
        }

        /// <summary>
        /// Bounds for the number format and label cleanup passes. The first column is never right
        /// of G, and the last is never left of the first. For example, a map from 7 with the grand
        /// total at 15 gives 7 and 15, and an empty map with grand total 0 gives 7 and 7.
        /// </summary>
        private void GetDynamicColBounds(
            List<ColumnDef> map,
            int grandTotalCol,
            out int firstDynCol,
            out int lastDynCol
        )
        {
            // Clamp 'G' (7) as a safety for the first dynamic col.
            if (map != null && map.Count > 0)
                firstDynCol = Math.Min(7, map.Min(m => m.ColIndex));
            else
                firstDynCol = 7;

            lastDynCol = Math.Max(firstDynCol, grandTotalCol);
        }

        /// Effective amount of a pay record:
        /// - For Employer's CPF, Employee's CPF and SDL lines: EmployerCPFAmount when positive, otherwise Amount
        /// - Otherwise: the actual Amount
        private decimal EffectiveAmount(DataRow r)
        {
            // Examples: an SDL record with EmployerCPFAmount 170 and Amount 0 gives 170; an
            // Employee's CPF record with EmployerCPFAmount 0 and Amount -80 gives -80. A zero or
            // negative EmployerCPFAmount falls back to Amount, and other headers use Amount. In
            // the summary, Employer's CPF records are filtered out before this runs.
            if (r == null) return 0m;

            var header = SafeToString(r["LineHeader"]).Trim();
            bool isEmployerCPF = header.Equals("Employer's CPF", StringComparison.OrdinalIgnoreCase)
                              || header.Equals("Employee's CPF", StringComparison.OrdinalIgnoreCase)
                              || header.Equals("SDL", StringComparison.OrdinalIgnoreCase);

            var amount = SafeToDecimal(r["Amount"]);
            if (!isEmployerCPF)
            {
                return amount;
            }

            var cpf = SafeToDecimal(r["EmployerCPFAmount"]);
            return cpf > 0 ? cpf : amount;
        }
    }
}
