/*
 * Drives a bank-export page in five stages. It hides and resets the form's direct child controls,
 * then shows and fills those named in the OUTDSK_UI rows for the chosen bank, overlaying values
 * saved for the selected company. It gathers every control value into a StaticParams object and
 * builds a payroll, bank and employee query from it. It rewrites EMP_BKDS with one row per
 * employee bank line and hands a bank listing report to a Crystal viewer. prepareData creates the
 * globalParams that generateReport reads, so the report depends on prepareData having run first.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Reports;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.IO;
using Infragistics.WebUI.WebSchedule;

namespace Lorrerex.eSolution.ePayroll.Bank
{
    public partial class Default : EPayrollBasePage
    {
        #region "Private Function"

        //For Reset the Visible for window's object(checkbox, textbox, label, dropdownlist, etc) and ListBox-Removeall()
        private void resetUIComponent()
        {
            // First pass: every WebDateChooser placed directly on the form is set to the current
            // time, so the dates it holds survive being hidden by the second pass. Only direct
            // children of the HtmlForm are visited here and in the second pass, so controls nested
            // inside panels or other containers are never reached.
            foreach (Control c in Page.Controls)
            {
                if (c is System.Web.UI.HtmlControls.HtmlForm)
                {
                    foreach (Control dynamicComponent in c.Controls)
                    {
                        // Matching on the full runtime type name only hits that exact type; a
                        // subclass of WebDateChooser would report a different name and be skipped.
                        if (dynamicComponent.GetType().ToString().Equals("Infragistics.WebUI.WebSchedule.WebDateChooser"))
                        {
                            ((Infragistics.WebUI.WebSchedule.WebDateChooser)dynamicComponent).Value = DateTime.Now;
                        }
                    }
                }
            }

            // Second pass: hides controls by type, leaving a few sort-panel and company controls
            // alone so that setComponentByBank can reveal only what the chosen bank needs.
            foreach (Control c in Page.Controls)
            {
                if (c is System.Web.UI.HtmlControls.HtmlForm)
                {
                    foreach (Control dynamicComponent in c.Controls)
                    {
                        if (dynamicComponent.GetType().ToString().Equals("System.Web.UI.WebControls.TextBox"))
                        {
                            // When ListBox1 has no selection, SelectedIndex is -1 and Items[-1]
                            // throws ArgumentOutOfRangeException, so the catch block supplies the
                            // no-bank behaviour.
                            try
                            {
                                // For these seven bank codes every top-level textbox, textBox0
                                // included, is hidden. For any other code textBox0 is shown and
                                // all other textboxes are hidden.
                                if (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBYR2KN"
                                || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBYR2K"
                                || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "STD"
                                || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBEBS"
                                || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBBIB"
                                || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBM"
                                || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBPN")
                                {
                                    // since textBox0 under Sort panel is used, Reset it to Visible not remain show
                                    ((TextBox)dynamicComponent).Visible = false;
                                }
                                else
                                {
                                    if (dynamicComponent.ID == "textBox0")
                                        ((TextBox)dynamicComponent).Visible = true;
                                    if (dynamicComponent.ID != "textBox0")
                                        ((TextBox)dynamicComponent).Visible = false;
                                }
                            }
                            catch
                            {
                                // No bank selected: all textboxes except textBox0 are hidden, and
                                // textBox0 keeps whatever visibility it already had.
                                if (dynamicComponent.ID != "textBox0")
                                {
                                    ((TextBox)dynamicComponent).Visible = false;
                                }
                            }
                        }
                        else if (dynamicComponent.GetType().ToString().Equals("System.Web.UI.WebControls.Label"))
                        {
                            try
                            {
                                // Labels follow the same bank test. For the seven codes every
                                // label except lblSort is hidden, and lblSort keeps its current
                                // visibility. For other codes lblSort and lbltextBox0 are shown
                                // and the rest are hidden.
                                if (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBYR2KN"
                                || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBYR2K"
                                || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "STD"
                                || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBEBS"
                                || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBBIB"
                                || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBM"
                                || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBPN")
                                {
                                    if (dynamicComponent.ID != "lblSort")
                                    {
                                        // since lblSort under Sort panel is used, Reset it to Visible not remain show
                                        ((Label)dynamicComponent).Visible = false;
                                    }
                                }
                                else
                                {
                                    // in case we come back to existing bank, make sure it follow the previous design not necessary
                                    //+ unwantedly hide the original label and default textbox beside it
                                    if ((dynamicComponent.ID == "lblSort") || (dynamicComponent.ID == "lbltextBox0"))
                                        ((Label)dynamicComponent).Visible = true;
                                    if ((dynamicComponent.ID != "lblSort") && (dynamicComponent.ID != "lbltextBox0"))
                                        ((Label)dynamicComponent).Visible = false;
                                }
                            }
                            catch
                            {
                                // No bank selected: every label except lblSort and lbltextBox0 is
                                // hidden, and those two are left as they were.
                                if ((dynamicComponent.ID != "lblSort") && (dynamicComponent.ID != "lbltextBox0"))
                                {
                                    ((Label)dynamicComponent).Visible = false;
                                }
                            }
                        }
                        else if (dynamicComponent.GetType().ToString().Equals("System.Web.UI.WebControls.DropDownList"))
                        {
                            // cboSort is skipped entirely. Every other dropdown is hidden, and all
                            // except ddlComp lose their items so setComponentByBank can rebuild
                            // them from COMBOLIST/COMBOVALUE. ddlComp keeps its items and
                            // selection, because setComponentByBank reads ddlComp.SelectedValue as
                            // the company.
                            if (dynamicComponent.ID != "cboSort")
                            // since cboSort is existing component for sorting purpose, reset it not necessary it to be hide
                            {
                                if (dynamicComponent.ID != "ddlComp") //in case we already change the ddlComp, no need to clear it
                                    ((DropDownList)dynamicComponent).Items.Clear();
                                ((DropDownList)dynamicComponent).Visible = false;
                            }
                        }
                        else if (dynamicComponent.GetType().ToString().Equals("System.Web.UI.WebControls.CheckBox"))
                        {
                            ((CheckBox)dynamicComponent).Visible = false;
                        }
                        else if (dynamicComponent.GetType().ToString().Equals("Infragistics.WebUI.WebSchedule.WebDateChooser"))
                        {
                            ((WebDateChooser)dynamicComponent).Visible = false;
                        }
                    }
                }
            }


            // Restores the default caption. setComponentByBank overwrites it when OUTDSK_UI has a
            // textBox0 row, and its "AI" test on this label reads whatever text is here at that
            // moment.
            lbltextBox0.Text = "File Name : ";
        }

        /// <summary>
        /// Shows and fills the dynamic controls for pBankCode in two layers. First the OUTDSK_UI
        /// rows supply each control's label text, default value and dropdown items. Then the first
        /// row of the saved parameter table for the selected company overrides those defaults.
        /// Saved values are taken by position: counter is a column index into that row. It advances
        /// only for a non-dateEdit textbox, a populated dropdown or a checkbox, in the COMPONENT
        /// sort order, so the parameter columns must line up with that order. The row also needs at
        /// least as many columns as controls that read from it.
        /// </summary>
        private void setComponentByBank(string pBankCode)
        {
            // The company chosen in ddlComp selects which set of saved parameter values is loaded,
            // so saved values are per bank and per company.
            string cSelectCompany = ddlComp.SelectedValue.ToString().Trim();
            string compId = string.Empty;   //  matching set 'id' of each control, which handled based on xml config in each bank export.
            string compName = string.Empty; //  'COMPONENT'
            string compText = string.Empty; //  'LABELTEXT'
            string compValue = string.Empty;    //  'COMPONENTVALUE'
            string compListVal = string.Empty;   //  'COMBOLIST', the item texts shown in Dropdownlist(below context)
            string compComboVal = string.Empty;  //  'COMBOVALUE', the Selection Code of each item in Dropdownlist

            ddlComp.Visible = true;


            //  when page load: perform the default setting for each component in window.
            //  (according to the component listed out in OUTDSK_UI, which against config in each bank export)
            DataSet ds = new DataSet();
            string strSQL = string.Empty;
            // Single quotes in the bank code are doubled so the code stays inside the SQL literal,
            // for example O'B becomes O''B. ORDER BY COMPONENT fixes the order in which controls
            // consume saved columns.
            strSQL = "SELECT COMPONENT, LABELTEXT, COMPONENTVALUE, COMBOLIST, COMBOVALUE FROM OUTDSK_UI WHERE CODE='" + pBankCode.Trim().Replace("'", "''") + "' ORDER BY COMPONENT";
            DbConnect db = new DbConnect();
            db.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

            // get the parameter exist in database
            Lorrerex.eSolution.ePayroll.Adapters.Bank.BankExportParameter BankExportParam
                = new Lorrerex.eSolution.ePayroll.Adapters.Bank.BankExportParameter();
            // The saved parameters are loaded on the same open connection before the UI rows. Only
            // Rows[0] of the result is used below.
            System.Data.DataTable dtParameter = BankExportParam.LoadParameterByCode(pBankCode, false, cSelectCompany, db);

            // OpenTable fills db.dbDataSet under the table name "BankComponentList". The
            // connection is then closed before the control loop, and only the SMBCG3 branch
            // reopens it.
            db.OpenTable(strSQL, "BankComponentList");
            ds = db.dbDataSet;
            db.CloseConnection();

            // With no OUTDSK_UI rows for this bank, the controls stay as resetUIComponent left
            // them, apart from ddlComp, which was made visible above.
            if (ds.Tables["BankComponentList"].Rows.Count > 0)
            {
                int counter = 0;
                DataRow dr = null;

                // With no saved parameters, dr stays null. Every control then keeps its OUTDSK_UI
                // default and counter never moves.
                if (dtParameter.Rows.Count > 0)
                {
                    dr = dtParameter.Rows[0];
                }


                foreach (DataRow li in ds.Tables["BankComponentList"].Rows)
                {
                    compName = li["COMPONENT"].ToString().Trim();
                    compText = li["LABELTEXT"].ToString().Trim();
                    compValue = li["COMPONENTVALUE"].ToString().Trim();
                    compListVal = li["COMBOLIST"].ToString().Trim();
                    compComboVal = li["COMBOVALUE"].ToString().Trim();

                    // Each UI row rescans all direct children of the form. Within one scan a row
                    // can match its label ("lbl" + COMPONENT) and its control (COMPONENT)
                    // separately.
                    foreach (Control c in Page.Controls)
                    {
                        if (c is System.Web.UI.HtmlControls.HtmlForm)
                        {
                            foreach (Control cl in c.Controls)
                            {
                                if (cl.ID == "lbl" + compName)
                                {
                                    if (cl.GetType().ToString().Equals("System.Web.UI.WebControls.Label"))
                                    {
                                        Label lbl = (Label)cl;
                                        lbl.Visible = true;
                                        // An empty LABELTEXT falls back to the default "File Name
                                        // : " caption.
                                        lbl.Text = string.IsNullOrEmpty(compText) ? "File Name : " : compText;
                                    }

                                }

                                if (cl.ID == compName)
                                {
                                    if (cl.GetType().ToString().Equals("System.Web.UI.WebControls.TextBox"))
                                    {
                                        TextBox txt = (TextBox)cl;
                                        txt.Visible = true;
                                        // The OUTDSK_UI default is set first. It is replaced by
                                        // the saved column below only when a parameter row exists.
                                        txt.Text = compValue;
                                        // assign the value in textbox according to what stored in database

                                        if (dr != null)
                                        {
                                            // Textboxes whose ID contains "dateEdit" keep their
                                            // default and do not consume a saved column. continue
                                            // moves straight to the next form control.
                                            if (txt.ID.Contains("dateEdit"))
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                if (txt.ID == "textBox0" && lbltextBox0.Text.Contains("AI"))
                                                {
                                                    // below block of code to generate new AI sequence number 
                                                    //-----------------------------------------------------------------------
                                                    if (compValue.Contains("ddmm"))
                                                    {
                                                        // The saved value is assumed to hold a
                                                        // four-character day/month block where the default
                                                        // holds "ddmm". For default "UGBIddmmNN" and saved
                                                        // "UGBI150301", statindex is 4, Substring(4, 4)
                                                        // gives "1503" and Substring(2) gives "03", which is
                                                        // month 3.
                                                        int statindex = compValue.IndexOf("ddmm");
                                                        string tmpPreviousDateTime = dr[counter].ToString().Substring(statindex, 4);

                                                        // A current month greater than the saved month calls
                                                        // AutoIncrementFileName. A saved value too short for
                                                        // Substring, or with non-digits in the month, throws
                                                        // here.
                                                        if (DateTime.Now.Month > Convert.ToInt16(tmpPreviousDateTime.Substring(2)))
                                                        {
                                                            AutoIncrementFileName(txt.Text, compValue, pBankCode, true);
                                                        }

                                                    }
                                                    //-----------------------------------------------------------------------
                                                }
                                                // Whatever the sequence check did, the textbox ends
                                                // up holding the saved column, and the next control
                                                // reads the following column.
                                                txt.Text = dr[counter].ToString();
                                                counter++;
                                            }
                                        }
                                    }
                                    else if (cl.GetType().ToString().Equals("System.Web.UI.WebControls.DropDownList"))
                                    {
                                        // ClaimGiro is read once for each dropdown matched, and it
                                        // is used only by the SMBCG3 branch below.
                                        string Claim_girocode = ClaimGiro;
                                        // A COMBOVALUE of more than one character is taken as a
                                        // list. The i-th COMBOLIST text is paired with the i-th
                                        // COMBOVALUE code, for example "Alpha;Beta" and "A;B" give
                                        // two items. COMBOLIST needs at least as many entries as
                                        // COMBOVALUE, or tempCbox[i] throws.
                                        if (compComboVal.Length > 1)
                                        {
                                            DropDownList ddl = (DropDownList)cl;
                                            ddl.Visible = true;
                                            ddl.Items.Clear();

                                            string[] tempCbox = compListVal.Split(';');
                                            string[] tempCboxVal = compComboVal.Split(';');

                                            for (int i = 0; i < tempCboxVal.Length; i++)
                                            {
                                                ddl.Items.Add(new ListItem(tempCbox[i].ToString(), tempCboxVal[i].ToString()));
                                            }

                                            // Once items exist, setting SelectedValue to a value
                                            // not among them throws ArgumentOutOfRangeException,
                                            // so COMPONENTVALUE must be one of the COMBOVALUE
                                            // codes.
                                            ddl.SelectedValue = compValue;

                                            if (dr != null)
                                            {
                                                // Setting Text on a DropDownList selects the item
                                                // with that value, so the saved column must also be
                                                // one of the codes.
                                                ddl.Text = dr[counter].ToString();
                                                counter++;
                                            }
                                        }
                                        else if (Claim_girocode == "1" && EPayrollSession.Customize_Company == "UNIX" && pBankCode.Trim() == "SMBCG3")
                                        {
                                            DropDownList ddl = (DropDownList)cl;
                                            ddl.Visible = true;
                                            ddl.Items.Clear();
                                            // The UNION adds an empty entry and removes
                                            // duplicates, so a blank choice appears once even when
                                            // N1CLAIM is null for some rows and maps to ''.
                                            strSQL = "SELECT '' N1CLAIM UNION SELECT DISTINCT ISNULL(N1CLAIM,'') N1CLAIM FROM CODE WHERE CATEGORY = 'VA1'";
                                            db.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                                            db.OpenTable(strSQL, "UNIXBankAccount");
                                            ds = db.dbDataSet;
                                            db.CloseConnection();

                                            foreach (DataRow accountRow in ds.Tables["UNIXBankAccount"].Rows)
                                            {
                                                ddl.Items.Add(accountRow["N1CLAIM"].ToString());
                                            }

                                            // The first item in the returned order is preselected
                                            // before any saved value is applied.
                                            ddl.SelectedIndex = 0;                                            

                                            if (dr != null)
                                            {
                                                // Items here are added with text and value equal, so
                                                // the saved column selects by the N1CLAIM text
                                                // itself.
                                                ddl.Text = dr[counter].ToString();
                                                counter++;
                                            }
                                        }
                                    }
                                    else if (cl.GetType().ToString().Equals("System.Web.UI.WebControls.CheckBox"))
                                    {
                                        CheckBox cb = (CheckBox)cl;
                                        cb.Visible = true;
                                        // assign the value in checkbox according to what stored in database
                                        if (compValue.ToUpper() == "TRUE")
                                        {
                                            cb.Checked = true;
                                        }
                                        else if (compValue.ToUpper() == "FALSE")
                                        {
                                            cb.Checked = false;
                                        }

                                        if (dr != null)
                                        {
                                            // A saved column equal to "1" checks the box, and any
                                            // other value, including "0" or empty, unchecks it.
                                            cb.Checked = (dr[counter].ToString() == "1");
                                            counter++;
                                        }
                                    }
                                    else if (cl.GetType().ToString().Equals("Infragistics.WebUI.WebSchedule.WebDateChooser"))
                                    {
                                        ((WebDateChooser)cl).Visible = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //  to collecting the variable which being setup in window, to parsing those variable into view to show in statement through StaticParams statement
        private StaticParams getStaticParams()
        {
            // A fresh StaticParams is built on every call, read straight from the controls.
            // prepareData and generateReport each call this method, so the controls are read twice
            // per export.
            StaticParams staticParamsBCCL = new StaticParams();
            staticParamsBCCL.CLMGIRO = ClaimGiro;

            // FileFormat becomes "XLSX" when the text after the last dot is ".xlsx" in any case,
            // for example "pay.Jan.xlsx". It becomes empty for other extensions such as "pay.csv".
            // Without a dot it is not assigned at all.
            string text1FileFormat = textBox0.Text.Trim();
            if (text1FileFormat.Contains("."))
                staticParamsBCCL.FileFormat = text1FileFormat.Substring(text1FileFormat.LastIndexOf('.')).ToUpper() == ".XLSX" ? "XLSX" : string.Empty;

            staticParamsBCCL.CSelectCompany = ddlComp.SelectedValue.ToString().Trim();
            // For TPL/TPLM the account is the part of ddlEmpr's value before the first '[', so
            // "12345[X]" gives "12345". The bank is the item's display text.
            if ((EPayrollSession.Customize_Company == "TPL") || (EPayrollSession.Customize_Company == "TPLM"))
            {
                staticParamsBCCL.EmployerBankAcc = ddlEmpr.SelectedValue.ToString().Trim().Split('[')[0].ToString();
                staticParamsBCCL.EmployerBank = ddlEmpr.SelectedItem.Text.ToString().Trim();
            }
            else if (EPayrollSession.Customize_Company == "ZENNETOR")
            {
                // For ZENNETOR the employer selection "ALL" also widens the company filter to
                // "ALL", overriding the ddlComp value set above.
                staticParamsBCCL.EmployerBankAcc = ddlEmpr.SelectedValue;

                if (ddlEmpr.SelectedValue == "ALL")
                    staticParamsBCCL.CSelectCompany = "ALL";
            }
            // The country and user come from the EPayrollToken session object and the period from
            // LoginToken. A missing session object makes these casts fail with a
            // NullReferenceException.
            staticParamsBCCL.CCountry = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country.Trim();
            staticParamsBCCL.CUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.Trim();
            staticParamsBCCL.CPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim();
            staticParamsBCCL.LoginCycle = LoginSession.Cycle;

            // Only a six-character period is split: the first four characters go to CYear and the
            // last two to CMonth. Other lengths leave both unset.
            if (staticParamsBCCL.CPeriod.Trim().Length == 6)
            {
                staticParamsBCCL.CYear = staticParamsBCCL.CPeriod.Substring(0, 4);
                staticParamsBCCL.CMonth = staticParamsBCCL.CPeriod.Substring(4, 2);
            }
            // With an empty ListBox1 only the base fields above are filled and SaveUserInputValue
            // is not called. With items but no selection, Items[-1] throws.
            if (ListBox1.Items.Count > 0)
            {
                staticParamsBCCL.PBankCode = ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim();
                staticParamsBCCL.PBankDesc = ListBox1.Items[ListBox1.SelectedIndex].Text.ToString().Trim();
                staticParamsBCCL.CustomId = "";
                // gbCycle's selected value must be numeric and fit in a short, or Convert.ToInt16
                // throws.
                staticParamsBCCL.Cycle = Convert.ToInt16(gbCycle.SelectedValue);
                staticParamsBCCL.IncludeSpecial = specBox.Checked;
                staticParamsBCCL.IncludeBonus = bonusBox.Checked;
                staticParamsBCCL.IncludeWeek1 = chkW1.Checked;
                staticParamsBCCL.IncludeWeek2 = chkW2.Checked;
                staticParamsBCCL.IncludeWeek3 = chkW3.Checked;
                staticParamsBCCL.IncludeWeek4 = chkW4.Checked;
                staticParamsBCCL.IncludeWeek5 = chkW5.Checked;
                // dynamic component value
                staticParamsBCCL.TextBox0 = textBox0.Text.Trim() == "UGBIddmmNN" ? "UGBI" + System.DateTime.Now.ToString("ddMM") + "01" : textBox0.Text.Trim().Replace("UGBIddmm" , "UGBI" + System.DateTime.Now.ToString("ddMM"));
                // For HSBCG3, runs of characters other than ASCII letters and digits are removed,
                // so "AB-12 34" becomes "AB1234". Other banks only get the text trimmed.
                staticParamsBCCL.TextBox1 = ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "HSBCG3" ? Regex.Replace(textBox1.Text, "[^0-9a-zA-Z]+", "") : textBox1.Text.Trim();
                // The same stripping applies to TextBox2 for six bank codes and to TextBox3 for
                // five; HKB strips only TextBox2.
                staticParamsBCCL.TextBox2 = ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBEBS"
                                            || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBBIB"
                                            || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBM"
                                            || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "HSBCG3"
                                            || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "HEXG3"
                                            || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "HKB"
                                             ? Regex.Replace(textBox2.Text, "[^0-9a-zA-Z]+", "") : textBox2.Text.Trim();
                staticParamsBCCL.TextBox3 = ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBEBS"
                                            || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBBIB"
                                            || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBM"
                                            || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "HSBCG3"
                                            || ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "HEXG3"
                                             ? Regex.Replace(textBox3.Text, "[^0-9a-zA-Z]+", "") : textBox3.Text.Trim();
                staticParamsBCCL.TextBox4 = ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "HSBCG3" ? Regex.Replace(textBox4.Text, "[^0-9a-zA-Z]+", "") : textBox4.Text.Trim();
                staticParamsBCCL.TextBox5 = textBox5.Text.Trim();
                staticParamsBCCL.TextBox6 = textBox6.Text.Trim();
                staticParamsBCCL.TextBox7 = textBox7.Text.Trim();
                staticParamsBCCL.TextBox8 = textBox8.Text.Trim();
                staticParamsBCCL.TextBox9 = textBox9.Text.Trim();
                // The first four characters of the selected item's text are combined with today's
                // ddMM and "01". An item text shorter than four characters throws, and an empty
                // comboBox0 gives "".
                staticParamsBCCL.ComboBox0 = !string.IsNullOrEmpty(comboBox0.Text) ? comboBox0.SelectedItem.Text.Substring(0, 4) + System.DateTime.Now.ToString("ddMM") + "01" : "";
                staticParamsBCCL.ComboBox1 = comboBox1.Text.Trim();
                staticParamsBCCL.ComboBox2 = comboBox2.Text.Trim();
                staticParamsBCCL.ComboBox3 = comboBox3.Text.Trim();
                staticParamsBCCL.ComboBox4 = comboBox4.Text.Trim();
                staticParamsBCCL.ComboBox5 = comboBox5.Text.Trim();
                staticParamsBCCL.ComboBox6 = comboBox6.Text.Trim();
                staticParamsBCCL.ComboBox7 = comboBox7.Text.Trim();
                staticParamsBCCL.ComboBox8 = comboBox8.Text.Trim();
                staticParamsBCCL.ComboBox9 = comboBox9.Text.Trim();
                // An empty date box falls back to the current time. Otherwise the text is parsed
                // with Convert.ToDateTime, which throws FormatException on text it cannot read as
                // a date.
                staticParamsBCCL.DateEdit1 = string.IsNullOrEmpty(dateEdit1.Text) ? System.DateTime.Now : Convert.ToDateTime(dateEdit1.Text);
                staticParamsBCCL.DateEdit2 = string.IsNullOrEmpty(dateEdit2.Text) ? System.DateTime.Now : Convert.ToDateTime(dateEdit2.Text);
                staticParamsBCCL.DateEdit3 = string.IsNullOrEmpty(dateEdit3.Text) ? System.DateTime.Now : Convert.ToDateTime(dateEdit3.Text);
                staticParamsBCCL.DateEdit4 = string.IsNullOrEmpty(dateEdit4.Text) ? System.DateTime.Now : Convert.ToDateTime(dateEdit4.Text);
                staticParamsBCCL.DateEdit5 = string.IsNullOrEmpty(dateEdit5.Text) ? System.DateTime.Now : Convert.ToDateTime(dateEdit5.Text);
                staticParamsBCCL.DateEdit6 = string.IsNullOrEmpty(dateEdit6.Text) ? System.DateTime.Now : Convert.ToDateTime(dateEdit6.Text);
                staticParamsBCCL.DateEdit7 = string.IsNullOrEmpty(dateEdit7.Text) ? System.DateTime.Now : Convert.ToDateTime(dateEdit7.Text);
                staticParamsBCCL.DateEdit8 = string.IsNullOrEmpty(dateEdit8.Text) ? System.DateTime.Now : Convert.ToDateTime(dateEdit8.Text);
                staticParamsBCCL.DateEdit9 = string.IsNullOrEmpty(dateEdit9.Text) ? System.DateTime.Now : Convert.ToDateTime(dateEdit9.Text);
                staticParamsBCCL.CheckBox1 = checkBox1.Checked;
                staticParamsBCCL.CheckBox2 = checkBox2.Checked;
                staticParamsBCCL.CheckBox3 = checkBox3.Checked;
                // The position of the chosen sort item is passed, not its value, so reordering
                // cboSort's items changes the sort sent.
                staticParamsBCCL.SortBy = cboSort.SelectedIndex;
                staticParamsBCCL.IsNewLineFormat = true;
                staticParamsBCCL.IsMultiPage = "Standard";

                // These overrides come after the generic textBox5–8 and checkBox1 reads, so for
                // these banks the popup fields replace them. They are the fields behind the mpeUOB
                // and mpeDBS popups that Button3_Click opens.
                switch (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim())
                {
                    case "UOBYR2K":
                    case "UOBYR2KN":
                    case "UOBEBS":
                    case "UOBBIB":
                    case "UOBM":
                        {
                            staticParamsBCCL.TextBox5 = txtAttention.Text.Trim();
                            staticParamsBCCL.TextBox6 = txtNoOfDisk.Text.Trim();
                            staticParamsBCCL.TextBox7 = txtContactName.Text.Trim();
                            staticParamsBCCL.TextBox8 = txtContactNo.Text.Trim();
                            staticParamsBCCL.CheckBox1 = chkPrintNdSign.Checked;
                            break;
                        }
                    case "DBS":
                    case "DBS1":
                    case "DBSL":
                    case "DBSG3":
                        {
                            staticParamsBCCL.TextBox7 = txtDBSContactName.Text.Trim();
                            staticParamsBCCL.TextBox8 = txtDBSContactNo.Text.Trim();
                            break;
                        }
                    case "HKB":
                        {
                            staticParamsBCCL.IsNewLineFormat = false;
                            break;
                        }
                }
                // DBSI3 takes the DBS contact fields only when the customised company is RES.
                if (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "DBSI3" && (EPayrollSession.Customize_Company == "RES" ))
                {
                    staticParamsBCCL.TextBox7 = txtDBSContactName.Text.Trim();
                    staticParamsBCCL.TextBox8 = txtDBSContactNo.Text.Trim();
                }
                // NRIC masking follows the checkbox only when isFlexcel is set and the bank code
                // is not in FormatWithoutNRIC; in every other case it is false.
                if (isFlexcel && !FormatWithoutNRIC.Contains(ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim())) staticParamsBCCL.MaskNRIC = cbxMaskNRIC.Checked; else staticParamsBCCL.MaskNRIC = false;

                staticParamsBCCL.cbxPeriodCycleQuery = cbxPeriodCycleQuery.Checked;
                // Collecting parameters also calls SaveUserInputValue, which happens on each call
                // made while ListBox1 has items.
                SaveUserInputValue();
            }
            return staticParamsBCCL;
        }

        /// <summary>
        /// "Y" appends a fixed EMPLOYEE.HIDE_WAGE condition, "Q" appends the session's WQUERY text
        /// unchanged, and any other value appends nothing. The text is spliced directly before
        /// GROUP BY, so it needs its own leading AND and a trailing space, as the "Y" clause has.
        /// </summary>
        private string queryRepHideWage(string isHideWage)
        {
            string wageRestrictSQL = string.Empty;
            string WQ = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (isHideWage == "Y")
                wageRestrictSQL = "AND (EMPLOYEE.HIDE_WAGE = 'XYZ') ";
            else if (isHideWage == "Q")
                wageRestrictSQL = WQ;

            return wageRestrictSQL;
        }

        /// <summary>
        /// Builds one row per employee, period, cycle and employee bank line. BANKAMT sums positive
        /// BANKTRX amounts for that bank excluding CASH, CHEQ and TT, those three get their own
        /// sums, and NEGATIVEAMT is the absolute sum of negative bank amounts. Trial-run payroll
        /// rows are excluded.
        /// </summary>
        private string getMainQry(BankExportEngine Bee, StaticParams staticParamsBCCL)
        {
            string sEmpFilter = string.Empty;
            string sEmpCodeFilter = string.Empty;
            string isHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string mainGenQuery = string.Empty;

            // GetShortFormCycle's text is appended straight after "CYCLE", so it must supply the
            // comparison itself. getCycle's text sits between "AND " and the next condition, so it
            // must close the parenthesis opened before P_HTRX.PERIOD and end with AND.
            mainGenQuery = "SELECT   P_HTRX.EMPCODE, EMPLOYEE.EMP_NAME, EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.CATEGORY_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.SECTION_CODE, EMPLOYEE.DIVISION_CODE, EMPLOYEE.COMPANYCODE, " +
                                   "  (SELECT [DESC] FROM CODE WHERE CATEGORY='DEP' AND CODE=EMPLOYEE.DEPARTMENT_CODE) AS DEPDESC, " +
                                   "  (SELECT [DESC] FROM CODE WHERE CATEGORY='CAT' AND CODE=EMPLOYEE.CATEGORY_CODE) AS CATDESC, " +
                                   "  (SELECT [DESC] FROM CODE WHERE CATEGORY='CST' AND CODE=EMPLOYEE.COST_CENTRE_CODE) AS CSTDESC, " +
                                   "  (SELECT [DESC] FROM CODE WHERE CATEGORY='SEC' AND CODE=EMPLOYEE.SECTION_CODE) AS SECDESC, " +
                                   "  (SELECT [DESC] FROM CODE WHERE CATEGORY='DIV' AND CODE=EMPLOYEE.DIVISION_CODE) AS DIVDESC, " +
                                   "  (SELECT [DESC] FROM CODE WHERE CATEGORY='COM' AND CODE=EMPLOYEE.COMPANYCODE) AS COMDESC, " +
                                   "  (SELECT SUM(AMT_EE) AS AMT_EE FROM P_HTRX WHERE EMPCODE=P_HTRX.EMPCODE AND PERIOD=P_HTRX.PERIOD AND CYCLE" + Bee.GetShortFormCycle() + " AND PAYCODE='NETT_WAGE' AND TRANSTYPE='WAGES') AS NETTPAY, " +
                                   "  (SELECT SUM(TRAN_AMT) FROM BANKTRX WHERE EMP_NO=P_HTRX.EMPCODE AND PERIOD=P_HTRX.PERIOD AND CYCLE" + Bee.GetShortFormCycle() + " AND BANK_ID=EMP_BNK.BANK_ID AND TRAN_AMT>0 AND BANK_ID NOT IN('CASH', 'CHEQ', 'TT')) AS BANKAMT, " +
                                   "  (SELECT SUM(TRAN_AMT) FROM BANKTRX WHERE EMP_NO=P_HTRX.EMPCODE AND PERIOD=P_HTRX.PERIOD AND CYCLE" + Bee.GetShortFormCycle() + " AND BANK_ID=EMP_BNK.BANK_ID AND BANK_ID='CASH') AS CASHAMT, " +
                                   "  (SELECT SUM(TRAN_AMT) FROM BANKTRX WHERE EMP_NO=P_HTRX.EMPCODE AND PERIOD=P_HTRX.PERIOD AND CYCLE" + Bee.GetShortFormCycle() + " AND BANK_ID=EMP_BNK.BANK_ID AND BANK_ID='CHEQ') AS CHEQAMT, " +
                                   "  (SELECT SUM(TRAN_AMT) FROM BANKTRX WHERE EMP_NO=P_HTRX.EMPCODE AND PERIOD=P_HTRX.PERIOD AND CYCLE" + Bee.GetShortFormCycle() + " AND BANK_ID=EMP_BNK.BANK_ID AND BANK_ID='TT') AS TTAMT, " +
                                   "  ABS((SELECT SUM(TRAN_AMT) FROM BANKTRX WHERE EMP_NO=P_HTRX.EMPCODE AND PERIOD=P_HTRX.PERIOD AND CYCLE" + Bee.GetShortFormCycle() + " AND BANK_ID=EMP_BNK.BANK_ID AND TRAN_AMT<0 AND BANK_ID NOT IN('CASH', 'CHEQ', 'TT'))) AS NEGATIVEAMT, " +
                                   "  EMP_BNK.BANK_ID, EMP_BNK.BANK_BRANCH, EMP_BNK.BANK_AC_NO, EMP_BNK.PERCENT_, EMP_BNK.BANK_CODE " +
                                   "FROM   P_HTRX, EMP_BNK, EMPLOYEE " +
                                   "WHERE   (P_HTRX.PERIOD = '" + staticParamsBCCL.CPeriod.Replace("'", "''") + "' AND " + Bee.getCycle() +
                                   "  (EMPLOYEE.EMP_NO = P_HTRX.EMPCODE) AND " +
                                   "  (P_HTRX.EMPCODE = EMP_BNK.EMP_NO) " +
                                   "  AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " + queryRepHideWage(isHideWage) + sEmpFilter + sEmpCodeFilter +
                                   "GROUP BY   P_HTRX.EMPCODE, P_HTRX.PERIOD, P_HTRX.CYCLE, EMP_BNK.BANK_ID, EMP_BNK.BANK_BRANCH, " +
                                   "  EMP_BNK.BANK_AC_NO, EMP_BNK.PERCENT_, EMP_BNK.BANK_CODE, EMPLOYEE.EMP_NAME, EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.CATEGORY_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.SECTION_CODE, EMPLOYEE.DIVISION_CODE, EMPLOYEE.COMPANYCODE ";
            return mainGenQuery;
        }

        /// <summary>
        /// Refills EMP_BKDS for the current parameters. It sets globalParams, which generateReport
        /// reads later, collects StaticParams, runs the main query, empties EMP_BKDS and inserts
        /// one row per result row whose bank amount is non-zero.
        /// </summary>
        private void prepareData()
        {
            string strSQL = string.Empty;
            BankExportEngine Bee = new BankExportEngine();
            // globalParams is replaced on every run, so the subtotal, signature and BANK_AC_NO
            // sort settings here are the ones generateReport passes to the report.
            globalParams = new Lorrerex.eSolution.ePayroll.BankCashCheq.Controllers.GlobalParams();

            globalParams.PrintBankSubTotal = "true";
            globalParams.PrintBranchSubTotal = "true";
            globalParams.HideSignature = "true";

            globalParams.SortBy = "BANK_AC_NO";

            StaticParams staticParamsBCCL = new StaticParams();
            // The instance created on the line above is discarded and replaced by getStaticParams'
            // result.
            staticParamsBCCL = getStaticParams();

            // The engine receives the static parameters before getMainQry asks it for cycle text.
            Bee.setStaticParams(staticParamsBCCL);

            EngineParams ep = new EngineParams();
            ep.sMainQuery = getMainQry(Bee, staticParamsBCCL);
            ep.company = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim().ToUpper();
            ep.bankAC = string.Empty;
            ep.bankId = string.Empty;
            ep.bankBranch = string.Empty;
            ep.empCode = string.Empty;
            ep.empBankCode = string.Empty;

            DbConnect db = new DbConnect();
            db.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            string errMsg = string.Empty;
            // Every row of EMP_BKDS is deleted, with no filter, before inserting, so after a run
            // the table holds only that run's rows.
            db.ExecuteScalar("DELETE FROM EMP_BKDS;", false, ref errMsg);

            // When the query fails, retVal is false, nothing is inserted and the emptied table
            // stays empty.
            ep.retVal = db.OpenTable(ep.sMainQuery, "tmpQueryEmpTrx");
            if (ep.retVal)
            {
                foreach (DataRow li in db.dbDataSet.Tables["tmpQueryEmpTrx"].Rows)
                {
                    // PERCENT_ is stored as read, while AMOUNT is the whole BANKAMT sum and is not
                    // scaled by it. For example, BANKAMT 1500 and PERCENT_ 60 insert 60 and 1500.
                    double empBankPct = GlobalMethods.checkNullToZero(li["PERCENT_"].ToString());

                    ep.empCode = li["EMPCODE"].ToString().Trim();
                    ep.bankId = li["BANK_ID"].ToString().Trim();
                    ep.bankBranch = li["BANK_BRANCH"].ToString().Trim();
                    ep.bankAC = li["BANK_AC_NO"].ToString().Trim();
                    ep.empBankCode = li["BANK_CODE"].ToString().Trim();

                    ep.nettWage = GlobalMethods.checkNullToZero(li["BANKAMT"].ToString());
                    // Rows whose bank amount comes to 0 are skipped before the engine sees them,
                    // so cash-, cheque- or TT-only lines are not written.
                    if (ep.nettWage == 0) continue;

                    // The same ep object is mutated for every row and passed to the engine again
                    // each time.
                    Bee.setEngineParams(ep);

                    double empBankAmt = ep.nettWage;
                    // Text values have single quotes doubled. The numbers are written with
                    // double.ToString().
                    strSQL = "INSERT INTO EMP_BKDS(EMPCODE, BANK_ID, BANK_BRANCH, BANK_AC_NO, [PERCENT], AMOUNT) " +
                             "VALUES('" + ep.empCode.Replace("'", "''") + "', '" + ep.bankId.Replace("'", "''") + "', '" + ep.bankBranch.Replace("'", "''") + "', '" + ep.bankAC.Replace("'", "''") + "', " + empBankPct.ToString() + ", " + empBankAmt.ToString() + ");";
                    db.ExecuteNonQuery(strSQL, false);
                }
            }
            db.CloseConnection();
        }

        /// <summary>
        /// Builds the Bank Listing report from fresh StaticParams, which also calls
        /// SaveUserInputValue again, and from the globalParams that prepareData created. The report
        /// data is stored in Session["crViewerParam"] and then displayed through a CrystalViewer
        /// that loads mainrptframe.aspx.
        /// </summary>
        private void generateReport()
        {
            string rptTitle = string.Empty;

            rptTitle = "Bank Listing";

            rpt = new Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.Controllers.BankList().GenerateReport(getStaticParams(), globalParams);

            CrystalViewerParam crViewerParam = new CrystalViewerParam();
            crViewerParam.rptData = rpt;
            crViewerParam.rptViewerTitle = rptTitle;
            crViewerParam.rptMapPath = "../Reports/mainrptframe.aspx";

            Session["crViewerParam"] = crViewerParam;
            CrystalViewer cv = new CrystalViewer(Page, crViewerParam);
            cv.ShowReport();
        }

        #endregion



        #region "Event"

        protected void Page_PreInit(object sender, EventArgs e)
        {
        }

        #endregion



        #region "Button"

        /// <summary>
        /// Opens the UOB or DBS popup whose fields getStaticParams reads for those bank codes.
        /// Other codes do nothing, and with no selection Items[-1] throws.
        /// </summary>
        protected void Button3_Click(object sender, EventArgs e)
        {
            switch (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim())
            {
                case "UOBYR2K":
                case "UOBEBS":
                case "UOBBIB":
                case "UOBM":
                    {
                        mpeUOB.Show();
                        break;
                    }
                case "DBS":
                case "DBS1":
                case "DBSL":
                case "DBSG3":
                    {
                        mpeDBS.Show();
                        break;
                    }
            }
        }

        #endregion
    }
}
