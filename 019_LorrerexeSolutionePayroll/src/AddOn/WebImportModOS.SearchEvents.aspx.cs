/*
 * Handles postbacks on an import page: time-card and allowance search dialogs, button highlighting
 * as MultiView1 changes view, and inline edits of rows in the permanent reference grid. Search
 * handlers set hfEvent and hfMPIndex, switch the active view and call the page's binders
 * (BindgvTimeCard, BindgvTableRef, BindgvTableRefPerm, gvImportDetailDataBind). Each row-edit
 * handler reads the grid row index from hfRowIndexRefPerm and the record ID from hfRefIndexPerm.
 * It then opens DbConn, writes the whole row back to TABLE_REFPERM in one UPDATE, refreshes the
 * row's description labels from two lookup dropdowns, and closes the connection.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


using Infragistics.WebUI.WebDataInput;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebImportModOS : EPayrollBasePage
    {
        /// <summary>
        /// Lookup list whose values are pay codes and whose item texts are their descriptions; the
        /// edit handlers select an item here only to read its text.
        /// </summary>
        protected DropDownList ddlAllowanceList;
        /// <summary>
        /// Lookup list mapping employee numbers to display names, used the same way as
        /// ddlAllowanceList.
        /// </summary>
        protected DropDownList ddlEmployeeList;
        protected System.Web.UI.WebControls.Button btnTemplate;
        protected System.Web.UI.WebControls.Button btnImportFile;
        protected System.Web.UI.WebControls.Button btnTblRef;
        protected System.Web.UI.WebControls.Button btnLog;
        protected System.Web.UI.WebControls.Button btnTimeCard;
        protected System.Web.UI.WebControls.Button btnMapCode;
        /// <summary>
        /// The search handlers below set indices 2, 4 and 5; MultiView1_OnActiveChanged highlights
        /// buttons only for indices 0, 1 and 2.
        /// </summary>
        protected System.Web.UI.WebControls.MultiView MultiView1;
        protected System.Web.UI.WebControls.DropDownList DDLType;
        protected System.Web.UI.WebControls.TextBox txtSearchTblRef;
        /// <summary>
        /// Editable grid of TABLE_REFPERM rows; each row holds the pay-code, employee and rate-type
        /// dropdowns, amount and frequency editors, a working-store box and two labels.
        /// </summary>
        protected System.Web.UI.WebControls.GridView gvTableRefPerm;
        /// <summary>
        /// ID of the TABLE_REFPERM record being edited, turned into the UPDATE's WHERE value by
        /// RefPermIdLiteral.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfRefIndexPerm;
        /// <summary>
        /// Row index in gvTableRefPerm as text, parsed with Convert.ToInt32 each time a row control
        /// is looked up; the edit handlers stop early when it is empty.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfRowIndexRefPerm;

        /// <summary>
        /// Set by the time-card search button, kept apart from hfEvent.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfEventTC;

        /// <summary>
        /// Text form of the view index chosen by the search handlers; MultiView1_OnActiveChanged
        /// compares it with "0".
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfMPIndex;

        /// <summary>
        /// Event marker read on later requests; values set here are "Search", "Search Allowance",
        /// "SearchAlw" and the empty string.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfEvent;


        /// <summary>
        /// Hidden on every view change.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl divPeriodConfirm;

        /// <summary>
        /// Time-card search panel, hidden by both its OK and its Cancel button.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl divSearchFunc2;
        /// <summary>
        /// Lower and upper bounds of employee, working-store and date ranges for the time-card
        /// search; btnOKSearchTC_Click fills a blank bound from the other one.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtSrcEmpTC1;
        protected System.Web.UI.WebControls.TextBox txtSrcEmpTC2;
        protected System.Web.UI.WebControls.TextBox txtSrcWSTC1;
        protected System.Web.UI.WebControls.TextBox txtSrcWSTC2;
        protected Infragistics.WebUI.WebSchedule.WebDateChooser txtsrcDateTransTC1;
        protected Infragistics.WebUI.WebSchedule.WebDateChooser txtsrcDateTransTC2;

        /// <summary>
        /// Doubles each apostrophe so the text stays inside a single-quoted SQL literal, e.g.
        /// O'Neil becomes O''Neil. Null comes back as null, and string concatenation then writes
        /// nothing between the quotes.
        /// </summary>
        private static string EscapeRefPermText(string text)
        {
            return text == null ? text : text.Replace("'", "''");
        }

        /// <summary>
        /// Turns the record ID into an unquoted SQL number. "42" gives "42" and "007" gives "7",
        /// while "" or "abc" gives the literal null. Under SQL's NULL comparison rules, "Where
        /// ID=null" matches no row, so the UPDATE changes nothing.
        /// </summary>
        private static string RefPermIdLiteral(string id)
        {
            long number;
            return long.TryParse(id, out number) ? number.ToString() : "null";
        }

        /// <summary>
        /// Makes each search range complete before binding, so a single filled bound becomes an
        /// exact match. For example, employee from "E01" with a blank upper bound becomes E01 to
        /// E01. When both bounds are blank, the pair stays blank. The second check of each pair
        /// covers the case where only the upper bound was filled.
        /// </summary>
        protected void btnOKSearchTC_Click(object sender, EventArgs e)
        {
            if (txtSrcEmpTC1.Text.TrimEnd() != "")
                if (txtSrcEmpTC2.Text.TrimEnd() == "")
                    txtSrcEmpTC2.Text = txtSrcEmpTC1.Text;
            if (txtSrcEmpTC2.Text.TrimEnd() != "")
                if (txtSrcEmpTC1.Text.TrimEnd() == "")
                    txtSrcEmpTC1.Text = txtSrcEmpTC2.Text;
            if (txtSrcWSTC1.Text.TrimEnd() != "")
                if (txtSrcWSTC2.Text.TrimEnd() == "")
                    txtSrcWSTC2.Text = txtSrcWSTC1.Text;
            if (txtSrcWSTC2.Text.TrimEnd() != "")
                if (txtSrcWSTC1.Text.TrimEnd() == "")
                    txtSrcWSTC1.Text = txtSrcWSTC2.Text;
            // An empty date chooser is detected by its text reading "NULL" in any case. Value
            // rather than Text is copied, so the other chooser gets the date itself.
            if (txtsrcDateTransTC1.Text.TrimEnd().ToUpper() != "NULL")
                if (txtsrcDateTransTC2.Text.TrimEnd().ToUpper() == "NULL")
                    txtsrcDateTransTC2.Value = txtsrcDateTransTC1.Value;
            if (txtsrcDateTransTC2.Text.TrimEnd().ToUpper() != "NULL")
                if (txtsrcDateTransTC1.Text.TrimEnd().ToUpper() == "NULL")
                    txtsrcDateTransTC1.Value = txtsrcDateTransTC2.Value;
            // The panel is hidden first, then the time-card grid is rebound with the completed
            // ranges.
            divSearchFunc2.Visible = false;
            BindgvTimeCard();

            return;

        }
        /// <summary>
        /// Closes the panel without rebinding, so the grid keeps its previous filter.
        /// </summary>
        protected void btnCancelSearchTC_Click(object sender, EventArgs e)
        {
            divSearchFunc2.Visible = false;
            return;

        }
        protected void btnSearchRef_OnClick(object sender, EventArgs e)
        {
            hfEvent.Value = "Search";
            // This second assignment replaces the first, so hfEvent ends as "Search Allowance".
            // MultiView1_OnActiveChanged's check for "Search" therefore does not match after this
            // button.
            hfEvent.Value = "Search Allowance";
            SearchDialog("ALLOWANCE");
            return;

        }
        protected void btnSearchTC_OnClick(object sender, EventArgs e)
        {
            // Unlike the allowance search, hfEvent stays "Search" here; the time-card marker goes
            // into its own field, hfEventTC.
            hfEvent.Value = "Search";
            hfEventTC.Value = "Search TimeCard";
            SearchDialog2("TIMECARD");
            return;

        }
        /// <summary>
        /// Runs when the active view changes. It sets Session["IsProcessImport"] to "1" every time,
        /// then marks the button of the active view brown on white and resets the other five to
        /// transparent on black. For views other than 0, 1 or 2, the button colours stay as they
        /// were, except for the Template reset in the search case.
        /// </summary>
        protected void MultiView1_OnActiveChanged(object sender, EventArgs e)
        {
            divPeriodConfirm.Visible = false;

            Session["IsProcessImport"] = "1";
            divPeriodConfirm.Visible = false;

            // During a search aimed at a view other than 0, the Template button is unhighlighted
            // first; if view 0 is active, the branch below highlights it again.
            if (hfEvent.Value == "Search")
            {
                if (hfMPIndex.Value != "0")
                {
                    btnTemplate.BackColor = System.Drawing.Color.Transparent;
                    btnTemplate.ForeColor = System.Drawing.Color.Black;
                }
                else
                {
                }
            }

            if (MultiView1.ActiveViewIndex == 0)
            {
                //Template
                btnTemplate.BackColor = System.Drawing.Color.Brown;
                btnTemplate.ForeColor = System.Drawing.Color.White;

                btnImportFile.BackColor = System.Drawing.Color.Transparent;
                btnImportFile.ForeColor = System.Drawing.Color.Black;

                btnTblRef.BackColor = System.Drawing.Color.Transparent;
                btnTblRef.ForeColor = System.Drawing.Color.Black;

                btnLog.BackColor = System.Drawing.Color.Transparent;
                btnLog.ForeColor = System.Drawing.Color.Black;

                btnTimeCard.BackColor = System.Drawing.Color.Transparent;
                btnTimeCard.ForeColor = System.Drawing.Color.Black;

                btnMapCode.BackColor = System.Drawing.Color.Transparent;
                btnMapCode.ForeColor = System.Drawing.Color.Black;

            }
            else if (MultiView1.ActiveViewIndex == 1)
            {
                btnImportFile.BackColor = System.Drawing.Color.Brown;
                btnImportFile.ForeColor = System.Drawing.Color.White;

                btnTemplate.BackColor = System.Drawing.Color.Transparent;
                btnTemplate.ForeColor = System.Drawing.Color.Black;

                btnTblRef.BackColor = System.Drawing.Color.Transparent;
                btnTblRef.ForeColor = System.Drawing.Color.Black;

                btnLog.BackColor = System.Drawing.Color.Transparent;
                btnLog.ForeColor = System.Drawing.Color.Black;

                btnTimeCard.BackColor = System.Drawing.Color.Transparent;
                btnTimeCard.ForeColor = System.Drawing.Color.Black;

                btnMapCode.BackColor = System.Drawing.Color.Transparent;
                btnMapCode.ForeColor = System.Drawing.Color.Black;

            }
            else if (MultiView1.ActiveViewIndex == 2)
            {
                // This branch sets the same twelve colour properties as the others, only in a
                // different order, so the result matches the pattern of views 0 and 1.
                btnTblRef.BackColor = System.Drawing.Color.Brown;
                btnTblRef.ForeColor = System.Drawing.Color.White;

                btnImportFile.BackColor = System.Drawing.Color.Transparent;
                btnTemplate.ForeColor = System.Drawing.Color.Black;

                btnTemplate.BackColor = System.Drawing.Color.Transparent;
                btnImportFile.ForeColor = System.Drawing.Color.Black;

                btnLog.BackColor = System.Drawing.Color.Transparent;
                btnLog.ForeColor = System.Drawing.Color.Black;

                btnTimeCard.BackColor = System.Drawing.Color.Transparent;
                btnTimeCard.ForeColor = System.Drawing.Color.Black;

                btnMapCode.BackColor = System.Drawing.Color.Transparent;
                btnMapCode.ForeColor = System.Drawing.Color.Black;

            }
        }

        /// <summary>
        /// Sets view 5 both before and after BindgvTimeCard, so the time-card view is the active
        /// view when the response renders.
        /// </summary>
        protected void txtSearchEmp_OnTextChanged(object sender, EventArgs e)
        {
            hfEvent.Value = "Search";
            hfMPIndex.Value = "5";
            MultiView1.ActiveViewIndex = 5;
            BindgvTimeCard();
            MultiView1.ActiveViewIndex = 5;
        }
        /// <summary>
        /// Does the same as txtSearchEmp_OnTextChanged: view 5 and the time-card binder, not the
        /// permanent reference grid.
        /// </summary>
        protected void txtSearchEmpPerm_OnTextChanged(object sender, EventArgs e)
        {
            hfEvent.Value = "Search";
            hfMPIndex.Value = "5";
            MultiView1.ActiveViewIndex = 5;
            BindgvTimeCard();
            MultiView1.ActiveViewIndex = 5;
        }

        /// <summary>
        /// hfEvent is cleared after binding, so the next postback does not carry "Search" unless
        /// another handler sets it again.
        /// </summary>
        protected void txtSearchTblRef_OnTextChanged(object sender, EventArgs e)
        {
            hfEvent.Value = "Search";
            hfMPIndex.Value = "2";
            MultiView1.ActiveViewIndex = 2;
            BindgvTableRef();
            hfEvent.Value = "";
        }
        protected void txtSearchAlw_OnTextChanged(object sender, EventArgs e)
        {
            hfEvent.Value = "SearchAlw";
            // The import detail grid is rebound only when DDLType's value is DYNAMICPAYROLL,
            // compared case-insensitively; for any other type, only hfEvent changes.
            if (DDLType.SelectedValue.ToString().ToUpper() == "DYNAMICPAYROLL")
            {
                gvImportDetailDataBind();
            }
        }
        protected void txtTSDESC_OnTextChanged(object sender, EventArgs e)
        {
        }
        protected void btnSearchTblRef_OnClick(object sender, EventArgs e)
        {
            // Reuses the text-changed handler. That handler ignores both its sender and its
            // arguments, so passing null here is harmless to it.
            txtSearchTblRef_OnTextChanged(txtSearchTblRef, null);

        }
        /// <summary>
        /// Saves the row named by hfRowIndexRefPerm after its pay code changes. It reads every
        /// editable cell of that row, not just the pay code, so one UPDATE writes the full current
        /// state of the row. It then refreshes the row's description and employee-name labels
        /// without rebinding the grid.
        /// </summary>
        protected void ddlPayCodeRefPerm_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (hfRowIndexRefPerm.Value == "")
                return;
            if (hfRowIndexRefPerm.Value == null)
                return;

            // Reads the period from the session LoginToken; this throws if the session holds no
            // token.
            string R_Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();;
            // Opens DbConn, which the UPDATE below uses; CloseDB at the end of the method closes
            // it.
            OpenDB();

            string field = "";
            string value = "";
            string ff = "";
            string empno = "";
            string RT = "";

            if (hfRowIndexRefPerm.Value != "" || hfRowIndexRefPerm.Value != null)
            {
                // Cells are found by fixed control IDs inside the grid row; the selected values
                // have trailing spaces trimmed.
                field = ((DropDownList)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("ddlPayCodeRefPerm")).SelectedValue.TrimEnd();
                empno = ((DropDownList)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("ddlEmpNoRefPerm")).SelectedValue.TrimEnd();
                RT = ((DropDownList)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("ddlRTRefPerm")).SelectedValue.TrimEnd();
                // The amount editor is read through its WebTextEdit base; a null Value means the
                // cell is empty and becomes the SQL literal null.
                if (((WebTextEdit)((WebNumericEdit)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtAmountRefPerm"))).Value == null)
                {
                    value = "null";
                }
                else
                {
                    // A non-null amount goes into the SQL unquoted as its ToString text, e.g.
                    // 1500.5 becomes VALUE_EE=1500.5.
                    value = ((WebTextEdit)((WebNumericEdit)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtAmountRefPerm"))).Value.ToString();
                }
                if (((WebTextEdit)((WebNumericEdit)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtFreqRefPerm"))).Value == null)
                {
                    ff = "null";
                }
                else
                {
                    ff = ((WebTextEdit)((WebNumericEdit)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtFreqRefPerm"))).Value.ToString();
                }
            }
            // An editor can report NaN, which is not a valid SQL number, so NaN is mapped to null
            // just like an empty cell.
            if (value == "NaN")
            {
                value = "null";
            }
            if (ff == "NaN")
            {
                ff = "null";
            }

            ReportFlexAdapter PadRef = new ReportFlexAdapter();

            // Text columns go through EscapeRefPermText, the numeric ones are inserted as built
            // above, and the ID goes through RefPermIdLiteral.
            bool bRet = PadRef.UpdateQuery2(ref DbConn, "Update TABLE_REFPERM set EMP_NO='" + EscapeRefPermText(empno) + "',   FIELD='" + EscapeRefPermText(field) + "', VALUE_EE=" + value + ", Frequency=" + ff + ", RATETYPE='" + EscapeRefPermText(RT) + "'  Where ID=" + RefPermIdLiteral(hfRefIndexPerm.Value));

            string allowdesc = "";
            if (this.ddlAllowanceList.Items.Count > 0)
            {
                // Selects the pay code's item in the lookup list and reads its text, which becomes
                // the row's description label; the list's selection changes as a side effect.
                ListItem item = this.ddlAllowanceList.Items.FindByValue(field);
                this.ddlAllowanceList.SelectedIndex = this.ddlAllowanceList.Items.IndexOf(item);
                allowdesc = this.ddlAllowanceList.SelectedItem.Text.ToString();
            }

            string empname = "";
            if (this.ddlEmployeeList.Items.Count > 0)
            {
                // Same lookup for the employee number, giving the name shown in the row.
                ListItem itemEmp = this.ddlEmployeeList.Items.FindByValue(empno);
                this.ddlEmployeeList.SelectedIndex = this.ddlEmployeeList.Items.IndexOf(itemEmp);
                empname = this.ddlEmployeeList.SelectedItem.Text;
            }

            if (hfRowIndexRefPerm.Value != "" || hfRowIndexRefPerm.Value != null)
            {
                ((Label)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("lblAllowDesc")).Text = allowdesc;
                ((Label)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("lblEmpName")).Text = empname;
            }

            CloseDB();
        }

        /// <summary>
        /// Same save as the pay-code handler, but it also reads the row's working-store box and
        /// writes WORKING_STORE. None of the other edit handlers here sets that column, so it
        /// changes only through this text box.
        /// </summary>
        protected void txtWorkStorePerm_OnTextChanged(object sender, EventArgs e)
        {
            if (hfRowIndexRefPerm.Value == "")
                return;
            if (hfRowIndexRefPerm.Value == null)
                return;

            string R_Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();;
            OpenDB();

            string field = "";
            string value = "";
            string ff = "";
            string empno = "";
            string RT = "";
            string ws = "";

            if (hfRowIndexRefPerm.Value != "" || hfRowIndexRefPerm.Value != null)
            {
                field = ((DropDownList)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("ddlPayCodeRefPerm")).SelectedValue.TrimEnd();
                empno = ((DropDownList)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("ddlEmpNoRefPerm")).SelectedValue.TrimEnd();
                RT = ((DropDownList)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("ddlRTRefPerm")).SelectedValue.TrimEnd();
                // The working-store text is trimmed at the end and then quoted through
                // EscapeRefPermText like the other text columns.
                ws = ((TextBox)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtWorkStorePerm")).Text.TrimEnd();


                if (((WebTextEdit)((WebNumericEdit)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtAmountRefPerm"))).Value == null)
                {
                    value = "null";
                }
                else
                {
                    value = ((WebTextEdit)((WebNumericEdit)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtAmountRefPerm"))).Value.ToString();
                }
                if (((WebTextEdit)((WebNumericEdit)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtFreqRefPerm"))).Value == null)
                {
                    ff = "null";
                }
                else
                {
                    ff = ((WebTextEdit)((WebNumericEdit)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtFreqRefPerm"))).Value.ToString();
                }
            }
            if (value == "NaN")
            {
                value = "null";
            }
            if (ff == "NaN")
            {
                ff = "null";
            }

            ReportFlexAdapter PadRef = new ReportFlexAdapter();

            // This UPDATE includes WORKING_STORE in addition to the five columns written by the
            // other handlers.
            bool bRet = PadRef.UpdateQuery2(ref DbConn, "Update TABLE_REFPERM set EMP_NO='" + EscapeRefPermText(empno) + "',   FIELD='" + EscapeRefPermText(field) + "', VALUE_EE=" + value + ", Frequency=" + ff + ", RATETYPE='" + EscapeRefPermText(RT) + "' , WORKING_STORE='" + EscapeRefPermText(ws) + "' Where ID=" + RefPermIdLiteral(hfRefIndexPerm.Value));

            string allowdesc = "";
            if (this.ddlAllowanceList.Items.Count > 0)
            {
                ListItem item = this.ddlAllowanceList.Items.FindByValue(field);
                this.ddlAllowanceList.SelectedIndex = this.ddlAllowanceList.Items.IndexOf(item);
                allowdesc = this.ddlAllowanceList.SelectedItem.Text.ToString();
            }

            string empname = "";
            if (this.ddlEmployeeList.Items.Count > 0)
            {
                ListItem itemEmp = this.ddlEmployeeList.Items.FindByValue(empno);
                this.ddlEmployeeList.SelectedIndex = this.ddlEmployeeList.Items.IndexOf(itemEmp);
                empname = this.ddlEmployeeList.SelectedItem.Text;
            }

            if (hfRowIndexRefPerm.Value != "" || hfRowIndexRefPerm.Value != null)
            {
                ((Label)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("lblAllowDesc")).Text = allowdesc;
                ((Label)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("lblEmpName")).Text = empname;
            }

            CloseDB();
        }

        /// <summary>
        /// Triggered by a change of employee number; it writes the same five columns as the
        /// pay-code handler. It also re-reads the employee name, so lblEmpName shows the newly
        /// chosen employee.
        /// </summary>
        protected void ddlEmpNoRefPerm_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (hfRowIndexRefPerm.Value == "")
                return;
            if (hfRowIndexRefPerm.Value == null)
                return;

            string R_Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();;
            OpenDB();

            string field = "";
            string value = "";
            string ff = "";
            string empno = "";
            string RT = "";

            if (hfRowIndexRefPerm.Value != "" || hfRowIndexRefPerm.Value != null)
            {
                field = ((DropDownList)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("ddlPayCodeRefPerm")).SelectedValue.TrimEnd();
                empno = ((DropDownList)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("ddlEmpNoRefPerm")).SelectedValue.TrimEnd();
                RT = ((DropDownList)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("ddlRTRefPerm")).SelectedValue.TrimEnd();
                if (((WebTextEdit)((WebNumericEdit)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtAmountRefPerm"))).Value == null)
                {
                    value = "null";
                }
                else
                {
                    value = ((WebTextEdit)((WebNumericEdit)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtAmountRefPerm"))).Value.ToString();
                }
                if (((WebTextEdit)((WebNumericEdit)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtFreqRefPerm"))).Value == null)
                {
                    ff = "null";
                }
                else
                {
                    ff = ((WebTextEdit)((WebNumericEdit)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtFreqRefPerm"))).Value.ToString();
                }
            }
            if (value == "NaN")
            {
                value = "null";
            }
            if (ff == "NaN")
            {
                ff = "null";
            }

            ReportFlexAdapter PadRef = new ReportFlexAdapter();

            bool bRet = PadRef.UpdateQuery2(ref DbConn, "Update TABLE_REFPERM set EMP_NO='" + EscapeRefPermText(empno) + "',   FIELD='" + EscapeRefPermText(field) + "', VALUE_EE=" + value + ", Frequency=" + ff + ", RATETYPE='" + EscapeRefPermText(RT) + "'  Where ID=" + RefPermIdLiteral(hfRefIndexPerm.Value));

            string allowdesc = "";
            if (this.ddlAllowanceList.Items.Count > 0)
            {
                ListItem item = this.ddlAllowanceList.Items.FindByValue(field);
                this.ddlAllowanceList.SelectedIndex = this.ddlAllowanceList.Items.IndexOf(item);
                allowdesc = this.ddlAllowanceList.SelectedItem.Text.ToString();
            }

            string empname = "";
            if (this.ddlEmployeeList.Items.Count > 0)
            {
                ListItem itemEmp = this.ddlEmployeeList.Items.FindByValue(empno);
                this.ddlEmployeeList.SelectedIndex = this.ddlEmployeeList.Items.IndexOf(itemEmp);
                empname = this.ddlEmployeeList.SelectedItem.Text;
            }

            if (hfRowIndexRefPerm.Value != "" || hfRowIndexRefPerm.Value != null)
            {
                ((Label)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("lblAllowDesc")).Text = allowdesc;
                ((Label)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("lblEmpName")).Text = empname;
            }

            CloseDB();
        }

        /// <summary>
        /// Shows view 4 and rebinds the permanent reference grid, then clears hfEvent as the
        /// table-reference search does.
        /// </summary>
        protected void txtSearchByTblRefPerm_OnTextChanged(object sender, EventArgs e)
        {
            hfEvent.Value = "Search";
            hfMPIndex.Value = "4";
            MultiView1.ActiveViewIndex = 4;
            BindgvTableRefPerm();
            hfEvent.Value = "";
        }

        /// <summary>
        /// Triggered by a change of rate type; it runs the same read, UPDATE and label refresh as
        /// the pay-code handler.
        /// </summary>
        protected void ddlRTRefPerm_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (hfRowIndexRefPerm.Value == "")
                return;
            if (hfRowIndexRefPerm.Value == null)
                return;

            string R_Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();;
            OpenDB();

            string field = "";
            string value = "";
            string ff = "";
            string empno = "";
            string RT = "";

            if (hfRowIndexRefPerm.Value != "" || hfRowIndexRefPerm.Value != null)
            {
                field = ((DropDownList)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("ddlPayCodeRefPerm")).SelectedValue.TrimEnd();
                empno = ((DropDownList)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("ddlEmpNoRefPerm")).SelectedValue.TrimEnd();
                RT = ((DropDownList)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("ddlRTRefPerm")).SelectedValue.TrimEnd();
                if (((WebTextEdit)((WebNumericEdit)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtAmountRefPerm"))).Value == null)
                {
                    value = "null";
                }
                else
                {
                    value = ((WebTextEdit)((WebNumericEdit)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtAmountRefPerm"))).Value.ToString();
                }
                if (((WebTextEdit)((WebNumericEdit)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtFreqRefPerm"))).Value == null)
                {
                    ff = "null";
                }
                else
                {
                    ff = ((WebTextEdit)((WebNumericEdit)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtFreqRefPerm"))).Value.ToString();
                }
            }
            if (value == "NaN")
            {
                value = "null";
            }
            if (ff == "NaN")
            {
                ff = "null";
            }

            ReportFlexAdapter PadRef = new ReportFlexAdapter();

            // RATETYPE takes the newly selected rate type together with the current values of the
            // other cells.
            bool bRet = PadRef.UpdateQuery2(ref DbConn, "Update TABLE_REFPERM set EMP_NO='" + EscapeRefPermText(empno) + "',   FIELD='" + EscapeRefPermText(field) + "', VALUE_EE=" + value + ", Frequency=" + ff + " , RATETYPE='" + EscapeRefPermText(RT) + "'  Where ID=" + RefPermIdLiteral(hfRefIndexPerm.Value));

            string allowdesc = "";
            if (this.ddlAllowanceList.Items.Count > 0)
            {
                ListItem item = this.ddlAllowanceList.Items.FindByValue(field);
                this.ddlAllowanceList.SelectedIndex = this.ddlAllowanceList.Items.IndexOf(item);
                allowdesc = this.ddlAllowanceList.SelectedItem.Text.ToString();
            }

            string empname = "";
            if (this.ddlEmployeeList.Items.Count > 0)
            {
                ListItem itemEmp = this.ddlEmployeeList.Items.FindByValue(empno);
                this.ddlEmployeeList.SelectedIndex = this.ddlEmployeeList.Items.IndexOf(itemEmp);
                empname = this.ddlEmployeeList.SelectedItem.Text;
            }

            if (hfRowIndexRefPerm.Value != "" || hfRowIndexRefPerm.Value != null)
            {
                ((Label)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("lblAllowDesc")).Text = allowdesc;
                ((Label)this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("lblEmpName")).Text = empname;
            }

            CloseDB();
        }
        /// <summary>
        /// A change of the row's date chooser is saved by delegating to the pay-code handler. That
        /// handler ignores its sender and arguments and writes the row's five columns, none of
        /// which is the date.
        /// </summary>
        protected void wdcTransDate_OnValueChanged(object sender, EventArgs e)
        {
            // hfRowIndexRefPerm is converted here before the delegated handler checks it for an
            // empty value.
            ddlPayCodeRefPerm_OnSelectedIndexChanged(this.gvTableRefPerm.Rows[Convert.ToInt32(hfRowIndexRefPerm.Value)].FindControl("txtAmountRefPerm") as WebNumericEdit, null);
        }
    }
}
