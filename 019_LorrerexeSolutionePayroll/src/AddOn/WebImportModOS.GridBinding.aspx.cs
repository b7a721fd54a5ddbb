/*
 * Shows imported payroll documents in filtered, paged grids, fills the document drop-downs, and
 * removes imported documents after confirmation. GetSqlPerm and GetSqlTC turn each checked search
 * range into an " and ... between" SQL fragment and a readable summary for a label.
 * BindgvTableRefPerm and BindgvTimeCard add those fragments to a paged query, load the rows
 * through ReportFlexAdapter into DbConn.dbDataSet, keep the table in Session and bind it to a
 * grid. The remove buttons only set hfRemove and show DivRemoveDoc; btnOKRemove_Click then reads
 * hfRemove to choose the delete, checking the payroll period lock first for time-card and
 * allowance data. Database work is wrapped in OpenDB and CloseDB calls.
 */
#region

using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


using Ionic.Zip;
using System.IO.Compression;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;

#endregion

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebImportModOS : EPayrollBasePage
    {
        /// <summary>
        /// Adds filters in a fixed order: employee, date, pay code ([FIELD]), then working store,
        /// and joins the label parts with " | ". Inputs are upper-cased and right-trimmed on both
        /// sides of the comparison, so "a001 " matches A001. Example: employee A001 to A050 and
        /// store S1 to S1 give the label "Employee No. : A001 to A050 | Work Store : S1 to S1 ". A
        /// range with only the first box filled becomes between 'X' and '', which matches no rows.
        /// </summary>
        protected void GetSqlPerm(ref string sSql)
        {
            string tmpSql1 = "";
            string tmpSql2 = "";
            string tmpSql3 = "";
            string tmpSql4 = "";
            string tmpSql = "";
            if (chkSrcEmp.Checked == true)
            {
                // Single quotes are doubled so an apostrophe in the input stays inside the SQL
                // string literal.
                tmpSql1 = " and Upper(RTRIM(EMP_NO)) between '" + txtSrcEmp1.Text.ToUpper().TrimEnd().Replace("'", "''") + "' and  '" + txtSrcEmp2.Text.ToUpper().TrimEnd().Replace("'", "''") + "' ";
                tmpSql = "Employee No. : " + txtSrcEmp1.Text.ToUpper().TrimEnd() + " to " + txtSrcEmp2.Text.ToUpper().TrimEnd() + " ";
            }

            if (chkDateTrans.Checked == true) 
            {
                // The SQL takes the dates as yyyy-MM-dd, while the label shows the same dates as
                // dd-MM-yyyy.
                tmpSql2 = " and Trans_Date between '" + ConvertUtil.ConvertObjToDateTime(txtsrcDateTrans1.Value).ToString("yyyy-MM-dd").ToUpper().TrimEnd() + "' and  '" + ConvertUtil.ConvertObjToDateTime(txtsrcDateTrans2.Value).ToString("yyyy-MM-dd").ToUpper().TrimEnd() + "' ";
                if (tmpSql != "")
                {
                    tmpSql = tmpSql + " | ";
                }

                tmpSql = tmpSql + "Date : " + ConvertUtil.ConvertObjToDateTime(txtsrcDateTrans1.Value).ToString("dd-MM-yyyy").ToUpper().TrimEnd() + " to " + ConvertUtil.ConvertObjToDateTime(txtsrcDateTrans2.Value).ToString("dd-MM-yyyy").ToUpper().TrimEnd() + " ";
            }

            if (chkSrcAlw.Checked == true)
            {
                tmpSql4 = " and RTRIM(Upper([FIELD])) between '" + txtSrcAlw1.Text.ToUpper().TrimEnd().Replace("'", "''") + "' and  '" + txtSrcAlw2.Text.ToUpper().TrimEnd().Replace("'", "''") + "' ";

                if (tmpSql != "")
                {
                    tmpSql = tmpSql + " | ";
                }

                tmpSql = tmpSql + "Pay Code : " + txtSrcAlw1.Text.ToUpper().TrimEnd() + " to " + txtSrcAlw2.Text.ToUpper().TrimEnd() + " ";
            }

            if (chkSrcWS.Checked == true)
            {
                tmpSql3 = " and RTRIM(Upper([WORKING_STORE])) between '" + txtSrcWS1.Text.ToUpper().TrimEnd().Replace("'", "''") + "' and  '" + txtSrcWS2.Text.ToUpper().TrimEnd().Replace("'", "''") + "' ";

                if (tmpSql != "")
                {
                    tmpSql = tmpSql + " | ";
                }

                tmpSql = tmpSql + "Work Store : " + txtSrcWS1.Text.ToUpper().TrimEnd() + " to " + txtSrcWS2.Text.ToUpper().TrimEnd() + " ";
            }

            // Every fragment starts with " and ", so the text it is joined to must already end in
            // a condition. The caller's sSql is kept as a prefix.
            sSql = sSql + tmpSql1 + tmpSql2 + tmpSql4 + tmpSql3;

            // When no box is checked, no fragment is added and the label shows that all data is
            // listed.
            if (tmpSql != "") { lblFilterPerm.Text = tmpSql; } else { lblFilterPerm.Text ="Filter : None -  All Data"; }
        }
               
        /// <summary>
        /// Empties the time-card search boxes and unchecks their boxes, so the next GetSqlTC call
        /// adds no fragment.
        /// </summary>
        protected void resettc()
        {
            txtSrcEmpTC1.Text = "";
            txtSrcEmpTC2.Text = "";
            txtSrcWSTC1.Text = "";
            txtSrcWSTC2.Text = "";
            txtsrcDateTransTC1.Value = null;
            txtsrcDateTransTC2.Value = null;
            chkSrcEmpTC.Checked = false;
            chkSrcWSTC.Checked = false;
            chkDateTransTC.Checked = false;
            lblFilterTCInfo.Text = "Filter : None - All data";
        }

        /// <summary>
        /// Works like GetSqlPerm but has no pay-code range. The order is employee, date, then
        /// working store, and the summary goes to lblFilterTCInfo.
        /// </summary>
        protected void GetSqlTC(ref string sSql)
        {
            string tmpSql2 = "";
            string tmpSql1 = "";
            string tmpSql3 = "";
            string tmpSql = "";
            if (chkSrcEmpTC.Checked == true)
            {
                tmpSql1 = " and Upper(RTRIM(EMP_NO)) between '" + txtSrcEmpTC1.Text.ToUpper().TrimEnd().Replace("'", "''") + "' and  '" + txtSrcEmpTC2.Text.ToUpper().TrimEnd().Replace("'", "''") + "' ";
                tmpSql = "Employee No. : " + txtSrcEmpTC1.Text.ToUpper().TrimEnd() + " to " + txtSrcEmpTC2.Text.ToUpper().TrimEnd() + " ";
            }

            if (chkDateTransTC.Checked == true)
            {
                tmpSql2 = " and Trans_Date between '" + ConvertUtil.ConvertObjToDateTime(txtsrcDateTransTC1.Value).ToString("yyyy-MM-dd").ToUpper().TrimEnd() + "' and  '" + ConvertUtil.ConvertObjToDateTime(txtsrcDateTransTC2.Value).ToString("yyyy-MM-dd").ToUpper().TrimEnd() + "' ";
                if (tmpSql != "")
                {
                    tmpSql = tmpSql + " | ";
                }

                tmpSql = tmpSql + "Date : " + ConvertUtil.ConvertObjToDateTime(txtsrcDateTransTC1.Value).ToString("dd-MM-yyyy").ToUpper().TrimEnd() + " to " + ConvertUtil.ConvertObjToDateTime(txtsrcDateTransTC2.Value).ToString("dd-MM-yyyy").ToUpper().TrimEnd() + " ";
            }

            if (chkSrcWSTC.Checked == true)
            {
                tmpSql3 = " and RTRIM(Upper([WORKING_STORE])) between '" + txtSrcWSTC1.Text.ToUpper().TrimEnd().Replace("'", "''") + "' and  '" + txtSrcWSTC2.Text.ToUpper().TrimEnd().Replace("'", "''") + "' ";

                if (tmpSql != "")
                {
                    tmpSql = tmpSql + " | ";
                }

                tmpSql = tmpSql + "Work Store : " + txtSrcWSTC1.Text.ToUpper().TrimEnd() + " to " + txtSrcWSTC2.Text.ToUpper().TrimEnd() + " ";
            }

            sSql = sSql + tmpSql1 + tmpSql2 + tmpSql3;

            if (tmpSql != "") { lblFilterTCInfo.Text = tmpSql; } else { lblFilterTCInfo.Text = "Filter : None - All Data"; }
        }
        /// <summary>
        /// Clears the employee, working-store and date inputs. The pay-code range and chkSrcAlw are
        /// left as they are, so a checked pay-code filter still applies on the next GetSqlPerm
        /// call.
        /// </summary>
        protected void resetrefperm()
        {
            txtSrcEmp1.Text = "";
            txtSrcEmp2.Text = "";
            txtSrcWS1.Text = "";
            txtSrcWS2.Text = "";
            txtsrcDateTrans1.Value = null;
            txtsrcDateTrans2.Value = null;
            chkSrcEmp.Checked = false;
            chkSrcWS.Checked = false;
            chkDateTrans.Checked = false;
            lblFilterPerm.Text = "Filter : None - All data";
        }   
        
        /// <summary>
        /// Rebuilds the allowance reference grid. It first loads three lookup tables into Session
        /// (pay codes, current employees, rate types), then builds the filter, gets the paged query
        /// for the selected document and binds the result.
        /// </summary>
        protected void BindgvTableRefPerm()
        {
            // Nothing is done unless hfMPIndex holds "4".
            if (hfMPIndex.Value != "4") { return; }
            string SearchField = ddlTempIDProc.SelectedValue.ToString().TrimEnd();
            string cUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();

            // Both branches set psize2 to 6, so sQueryString does not change the page size.
            if (sQueryString == "1")
            {
                psize2 = 6;
            }
            else
            {
                psize2 =  6;
            }

            GetPagePerm();

            string ddlItem = "";
            // SelectedItem is read only when the list has items; an empty list leaves ddlItem
            // empty.
            if (ddlFileImportViewPerm.Items.Count > 0)
                ddlItem = ddlFileImportViewPerm.SelectedItem.Text.ToString().TrimEnd();
            else
                ddlItem = "";    
                                  
            this.OpenDB();

            ReportFlexAdapter cAdapter = new ReportFlexAdapter();
            // The first four characters of the session period are used as the year in the next two
            // queries. Substring throws if the period is shorter than four characters.
            string period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            // The union with a row of empty strings puts a blank choice in the list. Because order
            // by Allow_Code sorts an empty code before any other, the blank comes first.
            cAdapter.FillDataSetForReport(ref this.DbConn, "Select * from (Select top 1 '' as Allow_Code, '' as AllowDesc union Select distinct " +
                                                    "ALLOW_CODE, [DESC] as AllowDesc from ALLOWNCE Where year='" + period.Substring(0, 4).TrimEnd() + "') AA order by Allow_Code ", "TBLPAYCODE");
            Session["dtPAYCODE"] = this.DbConn.dbDataSet.Tables["TBLPAYCODE"];

            // Keeps employees with no termination date, a termination year of 1900 or earlier, or
            // a termination year at or after the period year.
            cAdapter.FillDataSetForReport(ref this.DbConn, "Select * from (Select top 1 '' as Emp_no, '' as EMp_NAme union Select distinct EMP_NO, EMP_NAME from EMPLOYEE Where " +
                                        "(Termination_Date is null) or Year(termination_date) <= 1900 or " +
                                        "Year(Termination_Date) >= " + period.Substring(0, 4).TrimEnd() + "  ) BB order by EMP_NO ", "TBLEMPSELECT");
            Session["dtEMPSELECT"] = this.DbConn.dbDataSet.Tables["TBLEMPSELECT"];

            // The rate-type list comes from literals only: a blank, DR and AT. It has no order by
            // clause.
            cAdapter.FillDataSetForReport(ref this.DbConn, "Select top 1 '' as RATETYPE, '' as RATETYPEDESC union Select top 1 'DR' as RATETYPE, 'DAILY RATE' as RATETYPEDESC union " +
                                        "Select top 1 'AT' as RATETYPE, 'ALLOWANCE TABLE' as RATETYPEDESC ", "TBLRATETYPE");
            Session["dtRATETYPE"] = this.DbConn.dbDataSet.Tables["TBLRATETYPE"];

            DataTable dataSet = new DataTable();
            string sWhereClause = "";
            string SrcMemberSQL = "";

            // sWhereClause is empty, so SrcMemberSQL is still empty when GetSqlPerm adds its
            // fragments.
            SrcMemberSQL += sWhereClause;

            Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod cWebImportData = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();
            GetSqlPerm(ref SrcMemberSQL);
            // This check comes after GetSqlPerm. On "Clear Search", or when hfEvent is empty, the
            // filter just built is thrown away, the inputs are reset and the grid shows all rows
            // of the document.
            if (hfEvent.Value == "Clear Search" || hfEvent.Value == "")
            {
                this.resetrefperm();
                SrcMemberSQL = "";                
                lblFilterPerm.Text = "Filter : None - All data";
            }

            
            // pstart2 and pend2 set the page window and are passed to the query builder as
            // strings.
            string SrcItemSQLPage = cWebImportData.GetSQLGridImportRefPerm2(ddlItem, SrcMemberSQL, pstart2.ToString(), pend2.ToString());
            bool isV1 = cAdapter.FillDataSetForReport(ref this.DbConn, SrcItemSQLPage, "TABLE_REFPERM");
            // If the fill fails, the grid is bound to null and shows no rows, and
            // Session["dtTableRefPerm"] is set to null.
            if (isV1)
            {
                dataSet = this.DbConn.dbDataSet.Tables["TABLE_REFPERM"];
            }
            else
            {
                dataSet = null;
            }

            Session["dtTableRefPerm"] = dataSet;
            gvTableRefPerm.DataSource = dataSet;
            gvTableRefPerm.DataBind();            
            cAdapter = null;
            this.CloseDB();

            // The grid's own pager row is hidden; the shown page comes from the pstart and pend
            // values in the query.
            if (gvTableRefPerm.BottomPagerRow != null) gvTableRefPerm.BottomPagerRow.Attributes["style"] = "display:none";
        }
              

        /// <summary>
        /// Rebuilds the time-card grid when hfMPIndex holds "5". It builds its own paged query over
        /// TIMECARD for the document chosen in ddlDocTimeCard.
        /// </summary>
        protected void BindgvTimeCard()
        {
            if (hfMPIndex.Value != "5") { return; }

            div7.Visible  = true;
            // Both branches set psize to 5.
            if (sQueryString == "1")
            {
                psize = 5;
            }
            else
            {
                psize = 5;
            }

            GetPageTC();

            string SearchField = ddlTempIDProc.SelectedValue.ToString().TrimEnd();
            string cUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();

            string SrcMemberSQL = "";
            string ddlItem = "";

            if (ddlDocTimeCard.Items.Count > 0)
                ddlItem = ddlDocTimeCard.SelectedItem.Text.ToString().TrimEnd();
            else
                ddlItem = "";    
                                  
            this.OpenDB();
            ReportFlexAdapter cAdapter = new ReportFlexAdapter();          
      
            DataTable dataSet = new DataTable();

            SrcMemberSQL = "";
            GetSqlTC(ref SrcMemberSQL);
            // On "Clear Search TC", or when hfEventTC is empty, the fragment from GetSqlTC is
            // dropped and the inputs are reset, so all rows of the document are listed.
            if (hfEventTC.Value == "Clear Search TC" || hfEventTC.Value == "")
            {
                this.resettc();
                SrcMemberSQL = "";                
                lblFilterTCInfo.Text = "Filter : None - All data";
            }                                                              

            string SrcEntitySQLPage = "";
            // ROW_NUMBER ranks the rows by employee, working store and date, and the outer query
            // keeps ranks pstart3 to pend3. For example, 1 and 5 keep the first five rows. The
            // name comes from a subquery that takes the first matching EMPLOYEE row.
            // SrcEntitySQLPage is still empty when it is added inside its own value, so it adds
            // nothing.
            SrcEntitySQLPage = " Select * from ( Select  ROW_NUMBER() over (ORDER BY Emp_No, WORKING_STORE, Trans_Date ) as RANK, RUNSEQ as ID, "                               
                               + "WORKING_STORE as [Working Store], AREA,  Emp_No as [Employee No], (Select top 1 EMP_NAME from EMPLOYEE Where EMPLOYEE.EMP_NO=TIMECARD.EMP_NO) as [Name]  , "
                               + "Trans_Date [Trans Date], TOT_HR [Total Hour],  T10_HR as [OT 1.0], T15_HR as [OT 1.5], T20_HR [OT 2.0], TPH_HR as [OT PH], TNO_GD_ATTD as [NO_GD_ATTD] ,  "
                               + "CYCLE, TempID as [Template ID]  from TIMECARD Where RTRIM(Doc_Name)='" + ddlItem.Replace("'", "''") + "' "
                               + SrcMemberSQL + " " 
                               + SrcEntitySQLPage 
                               + " ) AS TBLTC  Where RANK between " + pstart3 + " and " + pend3 + "  Order by [Employee No], [Working Store], [Trans Date] ";

            bool isV1 = cAdapter.FillDataSetForReport(ref this.DbConn, SrcEntitySQLPage, "TBLTIMECARD");
            if (isV1)
            {
                dataSet = this.DbConn.dbDataSet.Tables["TBLTIMECARD"];
            }
            else
            {
                dataSet = null;
            }

            Session["dtTimeCard"] = dataSet;
            gvTimeCard.DataSource = dataSet;
            gvTimeCard.DataBind();

            // The third declared column is hidden. GridView.Columns holds only declared columns,
            // so the check stops an index error when fewer than three are declared.
            if (gvTimeCard.Columns.Count > 2)
            {
                gvTimeCard.Columns[2].Visible = false;
            }

            cAdapter = null;
            this.CloseDB();

            if (gvTimeCard.BottomPagerRow != null) gvTimeCard.BottomPagerRow.Attributes["style"] = "display:none";
        }

        
        
        /// <summary>
        /// Refills the three document lists. Import files come from GetSQLDDLImportFile, allowance
        /// documents from GetSQLDDLImportFileAlw for the chosen cycle, and time-card documents from
        /// TIMECARD for the period text and cycle.
        /// </summary>
        protected void FillDDLDocument()
        {            
            ddlFileImportView.Items.Clear();
            ddlFileImportViewPerm.Items.Clear();

            this.OpenDB();
            Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod cWImport = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();
            Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter cAdapter = new Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter();

            ddlDocTimeCard.Items.Clear();

            ddlFileImportView.Items.Clear();
            string cSQL = cWImport.GetSQLDDLImportFile("");
            DataTable drCur2 = new DataTable();
            DataTable drCur = new DataTable();               
                       
            // Both csWebImportMod queries read into the same table name "DTFI". If a fill returns
            // false, the DataTable variable keeps its earlier value.
            if (cAdapter.FillDataSetForReport(ref this.DbConn, cSQL, "DTFI"))
            {
                drCur2 = this.DbConn.dbDataSet.Tables["DTFI"];
            }
                 
            if (cAdapter.FillDataSetForReport(ref this.DbConn, "Select Distinct DOC_NAME from TIMECARD Where Period='" + txtPeriod.Text.TrimEnd().Replace("'", "''") +
                  "' and RTRIM(CYCLE)='" + ddlCycle.SelectedValue.ToString().TrimEnd().Replace("'", "''") + "' order by DOC_NAME ", "DTTC"))
            {
                drCur = this.DbConn.dbDataSet.Tables["DTTC"]; 
            }

            // ix follows the index of the item just added, which works because each list was
            // cleared before filling.
            int ix = 0;
            foreach (DataRow r in drCur2.Rows)
            {
                ddlFileImportView.Items.Add(r["DOCNAME"].ToString().TrimEnd());
                ddlFileImportView.Items[ix].Text = r["DOCNAME"].ToString().TrimEnd();
                ddlFileImportView.Items[ix].Value = r["DOCNAME"].ToString().TrimEnd();
                ix = ix + 1;
            }

            cSQL = cWImport.GetSQLDDLImportFileAlw("", ddlCycle.SelectedValue.ToString().TrimEnd());
            // If this fill returns false, drCur2 still refers to the table from the first query,
            // and ddlFileImportViewPerm is filled from those rows.
            if (cAdapter.FillDataSetForReport(ref this.DbConn, cSQL, "DTFI"))
            {
                drCur2 = this.DbConn.dbDataSet.Tables["DTFI"];
            }

            ix = 0;
            foreach (DataRow r in drCur2.Rows)
            {
                ddlFileImportViewPerm.Items.Add(r["DOCNAME"].ToString().TrimEnd());
                ddlFileImportViewPerm.Items[ix].Text = r["DOCNAME"].ToString().TrimEnd();
                ddlFileImportViewPerm.Items[ix].Value = r["DOCNAME"].ToString().TrimEnd();
                ix = ix + 1;
            }

            ix = 0;
            foreach (DataRow r in drCur.Rows)
            {
                ddlDocTimeCard.Items.Add(r["DOC_NAME"].ToString().TrimEnd());
                ddlDocTimeCard.Items[ix].Text = r["DOC_NAME"].ToString().TrimEnd();
                ddlDocTimeCard.Items[ix].Value = r["DOC_NAME"].ToString().TrimEnd();
                ix = ix + 1;
            }
      
            drCur.Dispose();
            drCur2.Dispose();

            cAdapter = null;
            cWImport = null;

            this.CloseDB();
        }
              
        /// <summary>
        /// Clearing hfRemove means a later OK click matches no branch and deletes nothing.
        /// </summary>
        protected void btnCancelRemove_Click(object sender, EventArgs e)
        {
            DivRemoveDoc.Visible = false;
            hfRemove.Value = "";
        }

        /// <summary>
        /// Runs the delete chosen by hfRemove. Each branch first sets hfRemove to "", so the later
        /// checks fail and only one branch runs per click.
        /// </summary>
        protected void btnOKRemove_Click(object sender, EventArgs e)
        {
            DivRemoveDoc.Visible = false;

            if (hfRemove.Value == "RemoveTableRef")
            {
                hfRemove.Value = "";
                if (ddlFileImportView.Items.Count > 0)
                {
                    this.OpenDB();
                    Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod cWebImportData = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();
                    // The import-file list and its grid are reloaded only when the delete reports
                    // success.
                    bool isSuccess = cWebImportData.DeleteTableRefData(ref this.DbConn, ddlFileImportView.SelectedItem.Text.ToString().TrimEnd());
                    if (isSuccess)
                    {
                        this.FillDDLDocument();
                        BindgvTableRef();
                    }
                    cWebImportData = null;
                    this.CloseDB();
                }
                else
                {
                    MsgBox.MsgPrompt(this.Page, "The files is empty.");
                    return;
                }
            }

            if (hfRemove.Value == "RemoveTC")
            {
                hfRemove.Value = "";
                //**** Check payroll period close or not ****//
                this.OpenDB();
                int IsClose = 0;
                string tPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.TrimEnd().ToUpper();
                Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod cData = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();
                // GetCheckPeriod sets IsClose; a value of 1 stops the delete with a message. The
                // connection is closed after the check and opened again for the delete.
                cData.GetCheckPeriod(ref this.DbConn, ref IsClose);
                this.CloseDB();
                if (IsClose == 1)
                {
                    string sSql = "Payroll Period of " + tPeriod + " has been closed / locked. Not allowed to perform this operation.";

                    cData = null;
                    MsgBox.MsgPrompt(this.Page, sSql);
                    return;
                }
                cData = null;
                // The button is disabled during the delete and enabled again at the end, whatever
                // the result.
                btnRemoveTimeCard.Enabled = false;


                this.OpenDB();
                Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter cAdapterDel = new Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter();

                // TABLE_REF rows of temptype 'OT' for the document are deleted first and their
                // result is not checked. The message and refresh depend only on the TimeCard
                // delete. DropDownList.Text returns the selected value, which here equals the
                // document name.
                cAdapterDel.UpdateQuery2(ref this.DbConn, "Delete from TABLE_REF Where RTRIM(DOCNAME)='" + ddlDocTimeCard.Text.ToString().TrimEnd().Replace("'", "''") + "' and temptype='OT' ");

                if (cAdapterDel.UpdateQuery2(ref this.DbConn, "Delete from TimeCard where RTRIM(DOC_NAME)=RTRIM('" + ddlDocTimeCard.Text.ToString().TrimEnd().Replace("'", "''") + "')  "))
                {
                    btnRemoveTimeCard.Enabled = true;

                    MsgBox.MsgPrompt(this.Page, "Time card data has been deleted for document name " + ddlDocTimeCard.Text.ToString());

                    this.FillDDLDocument();
                    BindgvTimeCard();
                }
                cAdapterDel = null;
                this.CloseDB();

                btnRemoveTimeCard.Enabled = true;
            }

            if (hfRemove.Value == "RemoveTblRefPerm")
            {
                hfRemove.Value = "";
                this.OpenDB();
                int IsClose = 0;
                string tPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.TrimEnd().ToUpper();
                Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod cData = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();
                cData.GetCheckPeriod(ref this.DbConn, ref IsClose);
                this.CloseDB();
                if (IsClose == 1)
                {
                    string sSql = "Payroll Period of " + tPeriod + " has been closed / locked. Not allowed to perform this operation.";

                    cData = null;
                    MsgBox.MsgPrompt(this.Page, sSql);
                }
                else
                {
                    cData = null;
                    btnRemDataTblRefPerm.Enabled = false;
                    this.OpenDB();
                    Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter cAdapterDel = new Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter();

                    // tName keeps the raw name for the message, without doubled quotes.
                    string tName = ddlFileImportViewPerm.Text.ToString().TrimEnd();
                    // TABLE_REFPERM rows go first. The TABLE_REF rows then deleted are those not
                    // of type 'OT', with a null TEMPTYPE counted as not 'OT'; 'OT' rows are
                    // removed with time-card data.
                    cAdapterDel.UpdateQuery2(ref this.DbConn, "Delete from TABLE_REFPERM Where RTRIM(DOCNAME)='" + ddlFileImportViewPerm.Text.ToString().TrimEnd().Replace("'", "''") + "' ");
                    if (cAdapterDel.UpdateQuery2(ref this.DbConn, "Delete from TABLE_REF Where RTRIM(DOCNAME)='" + ddlFileImportViewPerm.Text.ToString().TrimEnd().Replace("'", "''") 
                               + "' and isnull(TEMPTYPE,space(0)) <>'OT' "))
                    {                   
                        btnRemDataTblRefPerm.Enabled = true;
                        MsgBox.MsgPrompt(this.Page, "Allowance data has been deleted for document " + tName);
                    }
                    // Unlike the time-card branch, the lists and grid are refreshed even when the
                    // delete reports failure.
                    this.FillDDLDocument();
                    BindgvTableRefPerm();

                    cAdapterDel = null;
                    this.CloseDB();

                    btnRemDataTblRefPerm.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Only prepares the confirmation panel; the delete runs in btnOKRemove_Click.
        /// </summary>
        protected void btnRemDataTblRef_Click(object sender, EventArgs e)
        {
            hfRemove.Value = "RemoveTableRef";
            DivRemoveDoc.Visible = true; 
        }

        protected void chkFieldEmpty_CheckedChanged(object sender, EventArgs e)
        {
        }

        protected void gvDataImport_SelectedIndexChanged(object sender, EventArgs e)
        {
        }


        protected void btnAllowDeducBrowse_Click(object sender, EventArgs e)
        {
            ModalPopupExtender2.Show();
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            mpeEmpAlloDeduc.Show();
        }
        protected void btnGetPayCode_Click(object sender, EventArgs e)
        {
            Button2_Click(sender, null);
        }

        protected void Button2_Click(object sender, EventArgs e)
        {
        }

        
        /// <summary>
        /// Sets tempid to "NONE". It then drops and recreates the per-user tables: an empty message
        /// table, and a process table copied from the first IMPFLLOG row that is unprocessed, not
        /// deleted and of that tempid. Finally it calls ProcessTerminateStaff.
        /// </summary>
        protected void btnProcTerminate_Click(object sender, EventArgs e)
        {
            tempid = "NONE";
            string cUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            this.OpenDB();
            Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter cd = new Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter();
            // SELECT INTO fails if the target table already exists, so it is dropped first. The
            // drop's result is ignored, which also covers the first run, when no table exists yet.
            cd.UpdateQuery2(ref this.DbConn, "Drop table TBLIMPMESSAGE" + cUserId + "  ");
            cd.UpdateQuery2(ref this.DbConn, "Select cast(space(0) as varchar(200)) as ImportMessage, cast(space(0) as varchar(200)) as TempID " +
                   "into TBLIMPMESSAGE" + cUserId + " ");
            cd.UpdateQuery2(ref this.DbConn, "Drop table TBLIMPPROC" + cUserId + "  ");
            cd.UpdateQuery2(ref this.DbConn, "Select top 1 * into TBLIMPPROC" + cUserId + " from IMPFLLOG Where  isnull(IsProcess,'F')='F' and isnull(StatusFile,space(0)) <> 'DELETED' and TempID='" + tempid + "' ");
            cd = null;
            this.CloseDB();
            tblProgress.Visible = true;
            errormessage = "";
            isProcessRun = "YES";

            // The table name joins the prefix, tempid and user id. Removing spaces drops the
            // leading space, so tempid NONE and user AB give IMPERRLOGNONEAB.
            string ERRLOGTable = " IMPERRLOG" + tempid + cUserId;
            string cComp = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            ERRLOGTable = ERRLOGTable.Replace(" ", "");
            ERRLOGTable = ERRLOGTable.Replace("  ", "");
            ERRLOGTable = ERRLOGTable.Replace("   ", "");
            

            Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter ctd = new Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter();
            ctd.UpdateQuery2(ref this.DbConn, " Drop table " + ERRLOGTable);

            Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod csWebImp = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();

            this.OpenDB();
            // The text returned by ProcessTerminateStaff is kept in errormessage.
            errormessage = csWebImp.ProcessTerminateStaff(ref this.DbConn);
            this.CloseDB();
        }



        /// <summary>
        /// Needs at least one import file and an open payroll period. It then puts the import flag,
        /// period and cycle in Session and redirects to PayrollTransfer.aspx.
        /// </summary>
        protected void btnProcessPayroll_Click(object sender, EventArgs e)
        {

            if (ddlFileImportView.Items.Count == 0)
            {
                MsgBox.MsgPrompt(this.Page, "There is no files");
                return;
            }

            this.OpenDB();
            int IsClose = 0;
            string tPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.TrimEnd().ToUpper();
            Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod cData = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();
            cData.GetCheckPeriod(ref this.DbConn, ref IsClose);
            this.CloseDB();
            if (IsClose == 1)
            {
                string sSql = "Payroll Period of " + tPeriod + " has been closed / locked. Not allowed to perform this operation.";

                cData = null;
                MsgBox.MsgPrompt(this.Page, sSql);
                return;
            }
            cData = null;

            Session["IsProcessImport"] = "1";
            Session["PERIODIMPORTPROC"] = txtPeriod.Text.TrimEnd();
            Session["CYCLEIMPORTPROC"] = ddlCycle.SelectedValue.TrimEnd();

            // Response.Redirect with one argument ends the response, so nothing after it runs in
            // this request.
            Response.Redirect("../Payroll/PayrollTransfer.aspx");
        }

        /// <summary>
        /// Fills ddlPayCode for the chosen table type. ddlTCMap is shown for OT, RESTDAY, LEAVE and
        /// SHIFT and hidden for ALLOWANCE. Any other value leaves ddlPayCode with a single blank
        /// item.
        /// </summary>
        protected void ddlTableType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OpenDB();
            Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod cWeb = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();
            if (ddlTableType.SelectedValue.ToString().TrimEnd() == "OT")
            {
                cWeb.FillDDLOT(ref this.DbConn, ddlPayCode);
                ddlTCMap.Visible = true;
            }
            else if (ddlTableType.SelectedValue.ToString().TrimEnd() == "RESTDAY")
            {
                cWeb.FillDDLRestDay(ddlPayCode);
                ddlTCMap.Visible = true;
            }
            else if (ddlTableType.SelectedValue.ToString().TrimEnd() == "LEAVE")
            {
                cWeb.FillDDLLeave(ddlPayCode);
                ddlTCMap.Visible = true;
            }
            else if (ddlTableType.SelectedValue.ToString().TrimEnd() == "ALLOWANCE")
            {
                cWeb.FillDDLAllowance(ref this.DbConn, ddlPayCode);
                ddlTCMap.Visible = false;
            }
            else if (ddlTableType.SelectedValue.ToString().TrimEnd() == "SHIFT")
            {
                cWeb.FillDDLShift(ref this.DbConn, ddlPayCode);
                ddlTCMap.Visible = true;
            }
            else
            {
                ddlPayCode.Items.Clear();
                ddlPayCode.Items.Add("");
                ddlPayCode.Items[0].Text = "";
                ddlPayCode.Items[0].Value = "";
                ddlTCMap.Visible = false;
            }
            cWeb = null;
            this.CloseDB();
        }

        /// <summary>
        /// Acts only when DDLType is "OT". For the five listed field codes, the pay code is set to
        /// the first item and locked; other codes unlock it. TblCodeSetup is hidden in both cases.
        /// </summary>
        protected void ddlFieldCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (DDLType.SelectedValue.ToString().TrimEnd() == "OT")
            {
                ddlPayCode.Enabled = true;
                if (ddlFieldCode.SelectedValue.ToString().TrimEnd() == "WORKING STORE" || ddlFieldCode.SelectedValue.ToString().TrimEnd() == "TRANSACTION DATE" ||
                     ddlFieldCode.SelectedValue.ToString().TrimEnd() == "NO_GD_ATTD" || ddlFieldCode.SelectedValue.ToString().TrimEnd() == "EMP_NO" ||
                     ddlFieldCode.SelectedValue.ToString().TrimEnd() == "TOTAL_HOUR")
                {
                    ddlPayCode.SelectedIndex = 0;                    
                    ddlPayCode.Enabled = false;
                    TblCodeSetup.Visible = false;
                }
                else
                {
                    ddlPayCode.Enabled = true;
                    TblCodeSetup.Visible = false;
                }
            }
        }
        protected void ddlFileImportView_SelectedIndexChanged(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod cWebImportData = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();

            // Asks for rows 1 to 5 of the chosen document with no filter and binds them through
            // BindGridDataRef.
            string SrcItemSQLPage = cWebImportData.GetSQLGridImportRef2(ddlFileImportView.SelectedValue.ToString().TrimEnd(), "", "1", "5");
            cWebImportData = null;
            BindGridDataRef(SrcItemSQLPage);
        }

        protected void ddlFileImportViewPerm_SelectedIndexChanged(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod cWebImportData = new Lorrerex.eSolution.ePayroll.Adapter.csWebImportMod();

            string SrcItemSQLPage = cWebImportData.GetSQLGridImportRefPerm2(ddlFileImportViewPerm.SelectedValue.ToString().TrimEnd(), "", "1", "5");
            cWebImportData = null;
            // The search inputs are reset before BindgvTableRefPerm builds its own query from the
            // newly selected document. It still needs hfMPIndex to be "4".
            resetrefperm();
            BindgvTableRefPerm();
        }

        protected void btnRemDataTblRefPerm_Click(object sender, EventArgs e)
        {
            // The confirmation is only armed when there is at least one allowance document to
            // remove.
            if (ddlFileImportViewPerm.Items.Count == 0)
            {
                MsgBox.MsgPrompt(this.Page, "There is no files");
                return;
            }

            hfRemove.Value = "RemoveTblRefPerm";
            DivRemoveDoc.Visible = true;
        }
    }
}
