/*
 * Builds a payroll costing Excel workbook for a chosen period, pay cycles and projects, and sends
 * it to the browser as a file download. On first load the page fills the project multi-select and
 * period list from the database and ticks the cycle held in the login session. The export button
 * runs ExportReport, which calls CreateReport; that opens the template and calls LoadData, which
 * turns the ticked cycles, the selected projects and the session's filter fragments into a
 * PayrollCostingQuery, then merges the rows and header values into the workbook. Every database
 * step opens and closes the shared DbConn around its work and reads dataset tables by name.
 */
using System;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using System.Data.SqlClient;
using System.Web.Security;
using Lorrerex.eSolution.ePayroll.Core;
using FlexCel.XlsAdapter;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using FlexCel.Render;
using FlexCel.Report;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Core;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;
using Lorrerex.eSolution.ePayroll.DormeLio.Repository;
using Lorrerex.eSolution.ePayroll.DormeLio.Service;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.TALRENIX
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class PayrollCostingReport : EPayrollBasePage
    {
        #region Private Variables

        private AccessToken accesstoken;
        private Period period;
        private Query query;

        #endregion

        #region Members

        private PeriodAdapter adpPeriod = new PeriodAdapter();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        private CodeBALClient CodeBAL;

        /// <summary>
        /// Filled by GetValue as values joined by the text ',' with no outer quotes; it starts
        /// empty on each request because the page object is new per request.
        /// </summary>
        protected string sPeriod = string.Empty;
        protected string sCycle = string.Empty;
        private CodeAdapter CodeAdapt;
        protected string sUserId = string.Empty;

        #endregion

        #region Event handlers

        /// <summary>
        /// The user id is read on every request, postbacks included, so the USERID header value is
        /// always set; the lists are bound only on first load and keep their items through view
        /// state after that.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            sUserId = ( (EPayrollToken)HttpContext.Current.Session["EPayrollToken"] ).SUserId.ToUpper().ToString();

            if ( !Page.IsPostBack )
            {
                string period = ( (LoginToken)HttpContext.Current.Session["LoginToken"] ).Period.ToString().Trim();
                this.DropdownListProjectDataBind();

                BindDDLPeriod( ddlPeriod, period );
                this.CheckBoxList_AutoSelect();
            }
        }

        /// <summary>
        /// Loads project codes into DbConn's "CODETABLE" table and binds them as Desc text and Code
        /// value.
        /// </summary>
        private void DropdownListProjectDataBind()
        {
            CodeAdapt = new CodeAdapter();
            OpenDB();
            bool result = CodeAdapt.OpenTMSProjectCode( ref DbConn );
            CloseDB();

            mtsddlProject.TextFieldName = "Desc";
            mtsddlProject.ValueFieldName = "Code";
            mtsddlProject.ClickOnCheckAll( false );
            var query = new System.Data.DataView( DbConn.dbDataSet.Tables[ "CODETABLE" ] );
            // "DESC" is a column name here, not a direction, so rows are ordered by description
            // ascending.
            query.Sort = "DESC";
            mtsddlProject.DataBind( query.ToTable() );
        }

        /// <summary>
        /// Each PERIOD value becomes an item with only a Value, which the list also shows as its
        /// text; the session period is then preselected, so it must be one of the loaded values or
        /// the SelectedValue assignment throws.
        /// </summary>
        protected void BindDDLPeriod( DropDownList ddl, String sPeriod )
        {
            OpenDB();
            bool result = adpPeriod.OpenTablePeriodProfile( ref DbConn, false, "Period", 0 );
            if ( !result )
                return;

            foreach ( System.Data.DataRow dr in DbConn.dbDataSet.Tables[ "Period" ].Rows )
            {
                ListItem item = new ListItem();
                item.Value = dr[ "PERIOD" ].ToString().Trim();
                ddl.Items.Add( item );
            }

            DbConn.dbDataSet.Tables[ "Period" ].Dispose();
            ddl.SelectedValue = sPeriod;
            CloseDB();
        }

        /// <summary>
        /// Both cycle lists are scanned, so a value present in both is ticked in both; a session
        /// cycle that matches nothing leaves every box clear.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string cycle = ( (LoginToken)HttpContext.Current.Session["LoginToken"] ).Cycle.ToString().Trim();

            for ( int i = 0 ; i < ckbCycle1.Items.Count ; i++ )
            {
                if ( ckbCycle1.Items[ i ].Value == cycle )
                    ckbCycle1.Items[ i ].Selected = true;
            }

            for ( int i = 0 ; i < ckbCycle2.Items.Count ; i++ )
            {
                if ( ckbCycle2.Items[ i ].Value == cycle )
                    ckbCycle2.Items[ i ].Selected = true;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each ticked value is appended with the text ',' after it and the last three characters
        /// are cut. For example, ticking M and 1 gives "M','1','", which becomes "M','1". LoadData
        /// splits this on commas and strips quotes.
        /// </summary>
        protected void GetValue()
        {
            string tempCycle = "";
            for ( int i = 0 ; i < ckbCycle1.Items.Count ; i++ )
            {
                if ( ckbCycle1.Items[ i ].Selected == true )
                {
                    tempCycle = (Convert.ToString( ckbCycle1.Items[ i ].Value.ToString() )) + "','";
                    sCycle = sCycle + tempCycle;
                }
            }

            for ( int i = 0 ; i < ckbCycle2.Items.Count ; i++ )
            {
                if ( ckbCycle2.Items[ i ].Selected == true )
                {
                    tempCycle = (Convert.ToString( ckbCycle2.Items[ i ].Value.ToString() )) + "','";
                    sCycle = sCycle + tempCycle;
                }
            }

            // A single ticked value, e.g. "E','", is four characters long and becomes "E"; with
            // nothing ticked sCycle stays empty.
            if ( sCycle.Length > 3 )
                sCycle = sCycle.Substring( 0, sCycle.Length - 3 );

            // Full month replaces any ticked cycles with the fixed list, whatever else was chosen.
            if ( ckbFullMonth.Checked == true )
                sCycle = "E','M','S','B','1','2','3','4','5";

        }

        /// <summary>
        /// Returns the trimmed COMPANY column of the first row of the company profile, or an empty
        /// string when the adapter reports failure.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string strName = string.Empty;

            bool result = adpCompanyname.OpenTableCompanyProfile( ref DbConn, false, "CompanyTable" );
            if ( !result )
                return "";
            else
            {
                System.Data.DataRow dr = DbConn.dbDataSet.Tables[ "CompanyTable" ].Rows[ 0 ];
                strName = dr[ "COMPANY" ].ToString().Trim();
                CloseDB();
                return strName;
            }
        }

        private string GetGenerateFilename()
        {
            // Relative path; CreateReport resolves it with MapPath against this page's folder.
            return "Template/PayrollCostingReport.xls";
        }

        /// <summary>
        /// Builds the report query from page controls and session filters, runs it through
        /// PayrollCostingService over the open DbConn and returns the rows.
        /// </summary>
        private IEnumerable<PayrollCostingVM> LoadData()
        {
            // Cycle
            GetValue();

            // With no project selected, all are checked so the split list below covers every
            // project.
            if ( mtsddlProject.Value.Trim() == "" )
                mtsddlProject.ClickOnCheckAll( true );

            // User Query
            string xquery = ( (EPayrollToken)HttpContext.Current.Session["EPayrollToken"] ).XQuery;
            string query = ( (EPayrollToken)HttpContext.Current.Session["EPayrollToken"] ).WQUERY;
            string tWage = ( (EPayrollToken)HttpContext.Current.Session["EPayrollToken"] ).SIsWageHIde;
            // Y keeps only rows whose EMP_NO is empty; Q turns the WQUERY filter into a NOT IN
            // exclusion and clears query so it is not applied twice; N adds nothing. Any other
            // value is passed on as it stands.
            if ( tWage == "Y" )
                tWage = " AND EMPLOYEE.EMP_NO = '' ";
            else if ( tWage == "Q" )
            {
                tWage = " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + query + ") ";
                query = "";
            }
            else if ( tWage == "N" )
                tWage = "";

            string tempCompanyQuery = string.Empty;
            // The company filter is added unless the session company code is empty or "ALL".
            if ( ( (EPayrollToken)HttpContext.Current.Session["EPayrollToken"] ).SCompanyCode != "" && ( (EPayrollToken)HttpContext.Current.Session["EPayrollToken"] ).SCompanyCode != "ALL" )
                tempCompanyQuery = " AND EMPLOYEE.COMPANY_CODE='" + ( (EPayrollToken)HttpContext.Current.Session["EPayrollToken"] ).SCompanyCode + "' ";

            OpenDB();

            PayrollCostingRepo projRepo = new PayrollCostingRepo( DbConn );
            PayrollCostingService projectService = new PayrollCostingService( projRepo );
            var _query = new PayrollCostingQuery();

            string strProjectCode = mtsddlProject.Value.ToString();
            _query.ProjList = new List<string>();
            _query.ProjList.AddRange( strProjectCode.Split( ',' ).ToList() );
            _query.PayCycleList = new List<string>();
            // From "M','1" the split gives "M'" and "'1", and the trim leaves M and 1; an empty
            // sCycle yields one empty entry.
            _query.PayCycleList.AddRange( sCycle.Split( ',' ).Select( c => c.Trim( '\'' ) ).ToList() );
            _query.Period = ddlPeriod.SelectedValue.ToString().Trim();
            // Fragments are joined in this order: wage filter, XQuery, WQUERY, company filter.
            _query.UserQueries = tWage + xquery + query + tempCompanyQuery;
            var res = projectService.GetPayrollCostingReport( _query );
            CloseDB();

            return res;
        }

        /// <summary>
        /// Returns the filled workbook, or null after showing a message when the template name is
        /// empty, LoadData returns null or any exception is raised. An empty but non-null result
        /// still produces a workbook.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new XlsFile( true );

                string filename = GetGenerateFilename();
                if ( !string.IsNullOrEmpty( filename ) )
                {
                    xls.Open( MapPath( filename ) );
                    using ( FlexCelReport flexReport = new FlexCelReport() )
                    {
                        var data = LoadData();
                        if ( data != null )
                        {
                            // "EMPLOYEE" and the SetValue keys below are the names the template's
                            // tags refer to.
                            flexReport.AddTable<PayrollCostingVM>( "EMPLOYEE", data );

                            flexReport.SetValue( "COMPANYNAME", GetCompanyName() );
                            // Date and time parts come from the server clock at generation time.
                            flexReport.SetValue( "DAYS", DateTime.Now.Day.ToString() );
                            flexReport.SetValue( "MONTHS", DateTime.Now.Month.ToString() );
                            flexReport.SetValue( "YEARS", DateTime.Now.Year.ToString() );
                            flexReport.SetValue( "TIME", DateTime.Now.ToLongTimeString() );
                            flexReport.SetValue( "PERIOD", ddlPeriod.SelectedValue.ToString().Trim() );
                            // Shows the cycle text in its joined form, e.g. M','1.
                            flexReport.SetValue( "CYCLE", sCycle.ToString().Trim() );
                            // SORTBY and QUERY are set to their own names as literal text.
                            flexReport.SetValue( "SORTBY", "SORTBY" );
                            flexReport.SetValue( "QUERY", "QUERY" );
                            flexReport.SetValue( "USERID", sUserId );

                            flexReport.Run( xls );
                            return xls;
                        }
                        else
                        {
                            MsgBox.MsgPrompt( this, "No data generated." );
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt( this, "Invalid file path for template!" );
                    return null;
                }
            }
            catch ( Exception ex )
            {
                // A memory failure is detected by finding "OutOfMemoryException" in the message
                // text; other errors show their message. Both paths return null.
                if ( !(ex.Message.IndexOf( "OutOfMemoryException" ) < 0) ) // Memory exception
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt( Page, "The Data Size is too large, please shorten the date range!" );
                    return null;
                }
                else
                    MsgBox.ErrPrompt( Page, ex.Message );
                return null;
            }
        }

        /// <summary>
        /// Saves the workbook to memory and writes it as an .xls attachment. When CreateReport
        /// returns null, the user gets "Data not found." as well as any message CreateReport
        /// already showed.
        /// </summary>
        private void ExportReport()
        {
            if ( mtsddlProject.Value.Trim() == string.Empty )
                mtsddlProject.ClickOnCheckAll( false );

            var excelReport = CreateReport();

            if ( excelReport != null )
            {
                using ( MemoryStream ms = new MemoryStream() )
                {
                    // Save Excel file
                    excelReport.Save( ms );
                    ms.Position = 0;

                    Response.Clear();
                    Response.AddHeader( "Content-Disposition", "attachment; filename=PayrollCostingReport.xls" );
                    // Content-Length is the full saved stream length, taken after Save.
                    Response.AddHeader( "Content-Length", ms.Length.ToString() );
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite( ms.ToArray() );

                    // Cookie for the download token
                    Response.AppendCookie( new HttpCookie( "fileDownloadToken", TokenValue.Value ) );
                    // Response.End stops the page at this point, so no page markup follows the
                    // file bytes. The cookie sends the hidden TokenValue field back under the name
                    // fileDownloadToken.
                    Response.Flush();
                    Response.End();
                }
            }
            else
            {
                MsgBoxPayroll( this, MessageIcon.Info, "Data not found.", false );
            }
        }

        #endregion

        protected void btnExportExcel_Click( object sender, EventArgs e )
        {
            ExportReport();
        }
    }
}
