/*
 * Serves a page for viewing and editing community-fund contribution tables and the SDF settings of
 * the logged-in payroll period. On the first request, Page_Load reads the period, cycle and user
 * from session tokens. With an open connection it binds six category grids from one fund table,
 * loads the period's SDF row, applies edit rights and writes a VIEW audit entry. Save writes back
 * only the active tab: the first tab updates four grids plus SDF inside one transaction, while the
 * other two tabs update their single grid row by row without one. Cancel reloads everything from
 * the database, and the helpers share the DbConn connection that their callers open and close.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;
using Lorrerex.PayrollCore.BusinessLogic;

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class CommunityFund : EPayrollBasePage
    {
        /// <summary>
        /// User ID written to audit entries; Page_Load takes it from the EPayrollToken and uses the
        /// login token's EmpNo when that token is missing or its ID is empty.
        /// </summary>
        private string epayrollUserID = string.Empty;
        /// <summary>
        /// Cycle and period come from the login token and are refilled on every request, postbacks
        /// included, because page fields do not survive between requests; sPeriod is also parsed as
        /// an integer to pick the MOSQ category.
        /// </summary>
        private string sCycle = string.Empty;
        private string sPeriod = string.Empty;
        private string userID = string.Empty;

        /// <summary>
        /// Adapter that runs the fund and SDF queries and updates against the DbConn passed to it
        /// by reference.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.Adapter.SetupAdapter adtSetup = new Lorrerex.eSolution.ePayroll.Adapter.SetupAdapter();

        /// <summary>
        /// Fund table from the last getAllCommunityFund call; each grid binds through a fresh view
        /// assigned to dv, so dv ends up filtered on the UNI category.
        /// </summary>
        private DataTable dtFund;
        private DataView dv;
        /// <summary>
        /// Audit writer, recreated before each use so it is bound to the connection and transaction
        /// current at that moment.
        /// </summary>
        private Lorrerex.PayrollCore.BusinessLogic.AUDIT auditmain;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Missing either session token sends the user to the timeout page; Response.Redirect
            // with only a URL ends the response, so the code below does not run in that case.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html"); 
            }

            if (Session["LoginToken"] != null)
            {
                sPeriod = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Period;
                sCycle = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Cycle;
                userID = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo;

            }

            // The EPayrollToken is optional here; without it, or with an empty user ID in it, the
            // login employee number stands in for the audit user.
            if (Session["EPayrollToken"] != null)
            {
                epayrollUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
            }

            if (string.IsNullOrEmpty(epayrollUserID))
            {
                epayrollUserID = userID;
            }

            // Initial load only: on postbacks the grids are rebuilt from view state and posted
            // values, and rebinding here would overwrite what the user typed before the click
            // handlers read it.
            if (!IsPostBack)
            {
                // Order matters: the connection must be open before both loaders run, and the
                // audit entry is created on that same connection before CloseDB.
                OpenDB();
                getAllCommunityFund();
                getSDF(sPeriod);
                UserAccess();
                auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                // Records a VIEW entry for opening the page, tagged with the current period and
                // cycle.
                auditmain.Generate("CFUND", "COMMUNITY FUND", "", "", epayrollUserID, DateTime.Now, "", "VIEW",
                      "COMMUNITY FUND Log in", "", sPeriod, sCycle);
                CloseDB();
            }
        }

        /// <summary>
        /// Shows Save and Cancel when the user's access row for node 3010 has ALLOW_EDIT equal to
        /// "T" and hides them for any other value; with no EPayrollToken or no matching row, their
        /// visibility is left unchanged.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                DataView dv = new DataView(((EPayrollToken)Session["EPayrollToken"]).DtUserAccess);
                dv.RowFilter = "NODE_ID = '3010'";
                if (dv != null)
                {
                    if (dv.Count > 0)
                    {
                        if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                        {
                            btnSave.Visible = true;
                            btnCancel.Visible = true;
                        }
                        else
                        {
                            btnSave.Visible = false;
                            btnCancel.Visible = false;
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Loads every fund row once and binds six grids from it, each through its own view
        /// filtered on CAT, then rewrites the row textboxes as two-decimal text. On a failed query
        /// it shows the adapter's error, closes the connection and returns without binding; any
        /// exception, including a period that will not parse, goes to ErrCatch and also closes the
        /// connection.
        /// </summary>
        private void getAllCommunityFund()
        {
            try
            {
                // The adapter fills the table named sAllFund in DbConn.dbDataSet, which is read
                // back by that name below.
                if (!adtSetup.GetAllFund(ref DbConn, "sAllFund"))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                // Picks which MOSQ category to show by period, testing the newest threshold first:
                // 201606 or later gives MOSQ3, 200903 to 201605 gives MOSQ2, 200507 to 200902
                // gives MOSQ1, and earlier periods keep MOSQ. For example, 201012 fails the first
                // test and passes the second, giving MOSQ2.
                string sMOSQ = "MOSQ";   
                if (sMOSQ == "MOSQ" & int.Parse(sPeriod) >= 201606)
                {
                    sMOSQ = "MOSQ3";
                }
                else if (sMOSQ == "MOSQ" & int.Parse(sPeriod) >= 200903)
                {
                    sMOSQ = "MOSQ2";
                }
                else if (sMOSQ == "MOSQ" & int.Parse(sPeriod) >= 200507)
                {
                    sMOSQ = "MOSQ1";
                }

                // All six grids read this one table; each new DataView applies its own RowFilter
                // without changing the table, so the grids differ only by category.
                dtFund = DbConn.dbDataSet.Tables["sAllFund"];
                dv = new DataView(dtFund);
                dv.RowFilter = string.Format("CAT='{0}'", "CDAC");
                gvCDACFund.DataSource = dv;
                gvCDACFund.DataBind();

                // Each row's three textboxes are normalised: blank becomes "0", then the value is
                // parsed and rewritten with the n2 format, so 1500 shows as 1,500.00 under a
                // culture with comma grouping and a dot decimal. A row lacking one of these named
                // textboxes gives null here, and the resulting exception goes to the catch below.
                for (int i = 0; i < gvCDACFund.Rows.Count; i++)
                {
                    TextBox txtCDACFromSalary = (TextBox)gvCDACFund.Rows[i].FindControl("txtCDACFromSalary");
                    TextBox txtCDACToSalary = (TextBox)gvCDACFund.Rows[i].FindControl("txtCDACToSalary");
                    TextBox txtCDACRate = (TextBox)gvCDACFund.Rows[i].FindControl("txtCDACRate");

                    if (txtCDACFromSalary.Text == string.Empty)
                    {
                        txtCDACFromSalary.Text = "0";
                    }
                    if (txtCDACToSalary.Text == string.Empty)
                    {
                        txtCDACToSalary.Text = "0";
                    }
                    if (txtCDACRate.Text == string.Empty)
                    {
                        txtCDACRate.Text = "0";
                    }

                    double dFromSalary = txtCDACFromSalary.Text.ToDouble();
                    double dToSalary = txtCDACToSalary.Text.ToDouble();
                    double dRate = txtCDACRate.Text.ToDouble();

                    txtCDACFromSalary.Text = string.Format("{0:n2}", dFromSalary);
                    txtCDACToSalary.Text = string.Format("{0:n2}", dToSalary);
                    txtCDACRate.Text = string.Format("{0:n2}", dRate);
                }


                dv = new DataView(dtFund);
                dv.RowFilter = string.Format("CAT='{0}'", "EUCF");
                gvEUCFFund.DataSource = dv;
                gvEUCFFund.DataBind();

                // Same normalisation as the CDAC grid, applied to the EUCF rows.
                for (int i = 0; i < gvEUCFFund.Rows.Count; i++)
                {
                    TextBox txtEUCFFromSalary = (TextBox)gvEUCFFund.Rows[i].FindControl("txtEUCFFromSalary");
                    TextBox txtEUCFToSalary = (TextBox)gvEUCFFund.Rows[i].FindControl("txtEUCFToSalary");
                    TextBox txtEUCFRate = (TextBox)gvEUCFFund.Rows[i].FindControl("txtEUCFRate");

                    if (txtEUCFFromSalary.Text == string.Empty)
                    {
                        txtEUCFFromSalary.Text = "0";
                    }
                    if (txtEUCFToSalary.Text == string.Empty)
                    {
                        txtEUCFToSalary.Text = "0";
                    }
                    if (txtEUCFRate.Text == string.Empty)
                    {
                        txtEUCFRate.Text = "0";
                    }

                    double dFromSalary = txtEUCFFromSalary.Text.ToDouble();
                    double dToSalary = txtEUCFToSalary.Text.ToDouble();
                    double dRate = txtEUCFRate.Text.ToDouble();

                    txtEUCFFromSalary.Text = string.Format("{0:n2}", dFromSalary);
                    txtEUCFToSalary.Text = string.Format("{0:n2}", dToSalary);
                    txtEUCFRate.Text = string.Format("{0:n2}", dRate);
                }


                dv = new DataView(dtFund);
                dv.RowFilter = string.Format("CAT='{0}'", "SINDA");
                gvSINDAFund.DataSource = dv;
                gvSINDAFund.DataBind();

                // Same normalisation, applied to the SINDA rows.
                for (int i = 0; i < gvSINDAFund.Rows.Count; i++)
                {
                    TextBox txtSINDAFromSalary = (TextBox)gvSINDAFund.Rows[i].FindControl("txtSINDAFromSalary");
                    TextBox txtSINDAToSalary = (TextBox)gvSINDAFund.Rows[i].FindControl("txtSINDAToSalary");
                    TextBox txtSINDARate = (TextBox)gvSINDAFund.Rows[i].FindControl("txtSINDARate");

                    if (txtSINDAFromSalary.Text == string.Empty)
                    {
                        txtSINDAFromSalary.Text = "0";
                    }
                    if (txtSINDAToSalary.Text == string.Empty)
                    {
                        txtSINDAToSalary.Text = "0";
                    }
                    if (txtSINDARate.Text == string.Empty)
                    {
                        txtSINDARate.Text = "0";
                    }

                    double dFromSalary = txtSINDAFromSalary.Text.ToDouble();
                    double dToSalary = txtSINDAToSalary.Text.ToDouble();
                    double dRate = txtSINDARate.Text.ToDouble();

                    txtSINDAFromSalary.Text = string.Format("{0:n2}", dFromSalary);
                    txtSINDAToSalary.Text = string.Format("{0:n2}", dToSalary);
                    txtSINDARate.Text = string.Format("{0:n2}", dRate);
                }


                // The MOSQ grid shows only the category chosen above for this period, so the save
                // loop later writes only those rows.
                dv = new DataView(dtFund);
                dv.RowFilter = string.Format("CAT='{0}'", sMOSQ);
                gvMOSQFund.DataSource = dv;
                gvMOSQFund.DataBind();

                for (int i = 0; i < gvMOSQFund.Rows.Count; i++)
                {
                    TextBox txtMOSQFromSalary = (TextBox)gvMOSQFund.Rows[i].FindControl("txtMOSQFromSalary");
                    TextBox txtMOSQToSalary = (TextBox)gvMOSQFund.Rows[i].FindControl("txtMOSQToSalary");
                    TextBox txtMOSQRate = (TextBox)gvMOSQFund.Rows[i].FindControl("txtMOSQRate");

                    if (txtMOSQFromSalary.Text == string.Empty)
                    {
                        txtMOSQFromSalary.Text = "0";
                    }
                    if (txtMOSQToSalary.Text == string.Empty)
                    {
                        txtMOSQToSalary.Text = "0";
                    }
                    if (txtMOSQRate.Text == string.Empty)
                    {
                        txtMOSQRate.Text = "0";
                    }

                    double dFromSalary = txtMOSQFromSalary.Text.ToDouble();
                    double dToSalary = txtMOSQToSalary.Text.ToDouble();
                    double dRate = txtMOSQRate.Text.ToDouble();

                    txtMOSQFromSalary.Text = string.Format("{0:n2}", dFromSalary);
                    txtMOSQToSalary.Text = string.Format("{0:n2}", dToSalary);
                    txtMOSQRate.Text = string.Format("{0:n2}", dRate);
                }

                // UNION and UNI rows are bound here as well, although they are saved from their
                // own tabs.
                dv = new DataView(dtFund);
                dv.RowFilter = string.Format("CAT='{0}'", "UNION");
                gvUnion.DataSource = dv;
                gvUnion.DataBind();

                for (int i = 0; i < gvUnion.Rows.Count; i++)
                {
                    TextBox txtUnionFromSalary = (TextBox)gvUnion.Rows[i].FindControl("txtUnionFromSalary");
                    TextBox txtUnionToSalary = (TextBox)gvUnion.Rows[i].FindControl("txtUnionToSalary");
                    TextBox txtUnionRate = (TextBox)gvUnion.Rows[i].FindControl("txtUnionRate");

                    if (txtUnionFromSalary.Text == string.Empty)
                    {
                        txtUnionFromSalary.Text = "0";
                    }
                    if (txtUnionToSalary.Text == string.Empty)
                    {
                        txtUnionToSalary.Text = "0";
                    }
                    if (txtUnionRate.Text == string.Empty)
                    {
                        txtUnionRate.Text = "0";
                    }

                    double dFromSalary = txtUnionFromSalary.Text.ToDouble();
                    double dToSalary = txtUnionToSalary.Text.ToDouble();
                    double dRate = txtUnionRate.Text.ToDouble();


                    txtUnionFromSalary.Text = string.Format("{0:n2}", dFromSalary);
                    txtUnionToSalary.Text = string.Format("{0:n2}", dToSalary);
                    txtUnionRate.Text = string.Format("{0:n2}", dRate);
                }


                dv = new DataView(dtFund);
                dv.RowFilter = string.Format("CAT='{0}'", "UNI");
                gvUni.DataSource = dv;
                gvUni.DataBind();

                for (int i = 0; i < gvUni.Rows.Count; i++)
                {
                    TextBox txtUniFromSalary = (TextBox)gvUni.Rows[i].FindControl("txtUniFromSalary");
                    TextBox txtUniToSalary = (TextBox)gvUni.Rows[i].FindControl("txtUniToSalary");
                    TextBox txtUniRate = (TextBox)gvUni.Rows[i].FindControl("txtUniRate");

                    if (txtUniFromSalary.Text == string.Empty)
                    {
                        txtUniFromSalary.Text = "0";
                    }
                    if (txtUniToSalary.Text == string.Empty)
                    {
                        txtUniToSalary.Text = "0";
                    }
                    if (txtUniRate.Text == string.Empty)
                    {
                        txtUniRate.Text = "0";
                    }

                    double dFromSalary = txtUniFromSalary.Text.ToDouble();
                    double dToSalary = txtUniToSalary.Text.ToDouble();
                    double dRate = txtUniRate.Text.ToDouble();


                    txtUniFromSalary.Text = string.Format("{0:n2}", dFromSalary);
                    txtUniToSalary.Text = string.Format("{0:n2}", dToSalary);
                    txtUniRate.Text = string.Format("{0:n2}", dRate);
                }
            }

            catch (Exception exc)
            {
                MsgBox.ErrCatch(this.Page, exc);
                CloseDB();
            }

        }

        /// <summary>
        /// Loads the SDF row for the given period into three textboxes and keeps its ID in hfSDFId,
        /// which the save uses as the update key. Only the first returned row is used; with no
        /// rows, the textboxes and hidden field are left as they were.
        /// </summary>
        private void getSDF(string sPeriod)
        {
            try
            {
                if (!adtSetup.GetSDF(ref DbConn, "sSDF", sPeriod))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                // The adapter result is read back from DbConn.dbDataSet under the table name sSDF
                // passed above.
                DataTable dt = DbConn.dbDataSet.Tables["sSDF"];

                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];

                    double dSDFPercent = 0;
                    double dSDFMaxSalary = 0;
                    double dSDFMin = 0;


                    // Parsing runs in the order SDF, SDF_MAX, SDF_MIN, and a failure is swallowed,
                    // so values parsed before it keep their value and the rest stay 0. For
                    // example, an unparsable SDF_MAX leaves SDF as read and both SDF_MAX and
                    // SDF_MIN at 0.
                    try
                    {
                        string sSDFPecent = dr["SDF"].ToString().Trim();
                        if (!string.IsNullOrEmpty(sSDFPecent))
                        {
                            dSDFPercent = Convert.ToDouble(sSDFPecent);
                        }

                        string sSDFMaxSalary = dr["SDF_MAX"].ToString().Trim();
                        if (!string.IsNullOrEmpty(sSDFMaxSalary))
                        {
                            dSDFMaxSalary = Convert.ToDouble(sSDFMaxSalary);
                        }


                        string sSDFMinAmount = dr["SDF_MIN"].ToString().Trim();
                        if (!string.IsNullOrEmpty(sSDFMinAmount))
                        {
                            dSDFMin = Convert.ToDouble(sSDFMinAmount);
                        }
                    }
                    catch
                    {
                    }

                    // Shown with the n2 format like the grid values; ID is read outside the inner
                    // try, so a missing ID column reaches the outer catch.
                    txtSDFPercent.Text = string.Format("{0:n2}", dSDFPercent);
                    txtMaxSalary.Text = string.Format("{0:n2}", dSDFMaxSalary);
                    txtMinimumContribution.Text = string.Format("{0:n2}", dSDFMin);
                    hfSDFId.Value = dr["ID"].ToString().Trim();

                }
            }
            catch (Exception exc)
            {
                MsgBox.ErrCatch(this.Page, exc);
                CloseDB();
            }

        }




        /// <summary>
        /// Saves only the active tab. Tab 0 writes the CDAC, EUCF, SINDA and MOSQ grids and the SDF
        /// row in one transaction; tab 1 writes the UNION grid and any other index writes the UNI
        /// grid, each row on its own without a transaction.
        /// </summary>
        protected void btnSave_OnClick(object sender, EventArgs e)
        {

            // The SDF percent check runs before OpenDB, so a rejected value returns without
            // touching the database; 100 passes while 100.5 or -1 is refused with a prompt.
            if(txtSDFPercent.Text.Trim()==string.Empty)
            {
                txtSDFPercent.Text="0";
            }

            double dspdfpercent=Convert.ToDouble(txtSDFPercent.Text);
            if (dspdfpercent > 100 || dspdfpercent < 0)
            {
                MsgBox.MsgPrompt(this.Page, "Invalid SDF Percent %"); return;
            }
            OpenDB();
            Dictionary<string, object> dicFields = new Dictionary<string, object>();
            Dictionary<string, object> dicKeys = new Dictionary<string, object>();

            if (TabContainer1.ActiveTabIndex == 0)
            {
                // Grid flags start true so that an empty grid does not block the final commit
                // test; the SDF flag starts false and only its own update can set it.
                bool blnUpdSuccessCDAC = true;
                bool blnUpdSuccessEUCF = true;
                bool blnUpdSuccessSINDA = true;
                bool blnUpdSuccessMOSQ = true;
                bool blnUpdSuccessSDF = false;

                // Everything from here to TransCommit shares one transaction: the first failing
                // update rolls back all earlier rows of every grid in this tab and returns.
                DbConn.TransBegin();
                for (int i = 0; i < gvCDACFund.Rows.Count; i++)
                {

                    // Fresh dictionaries per row let the same field and key names be added again;
                    // Dictionary.Add would throw on a repeated key.
                    dicFields = new Dictionary<string, object>();
                    dicKeys = new Dictionary<string, object>();

                    TextBox txtCDACFromSalary = (TextBox)gvCDACFund.Rows[i].FindControl("txtCDACFromSalary");
                    TextBox txtCDACToSalary = (TextBox)gvCDACFund.Rows[i].FindControl("txtCDACToSalary");
                    TextBox txtCDACRate = (TextBox)gvCDACFund.Rows[i].FindControl("txtCDACRate");

                    if (txtCDACFromSalary.Text == string.Empty)
                    {
                        txtCDACFromSalary.Text = "0";
                    }
                    if (txtCDACToSalary.Text == string.Empty)
                    {
                        txtCDACToSalary.Text = "0";
                    }
                    if (txtCDACRate.Text == string.Empty)
                    {
                        txtCDACRate.Text = "0";
                    }

                    double dFromSalary = txtCDACFromSalary.Text.ToDouble();
                    double dToSalary = txtCDACToSalary.Text.ToDouble();
                    double dRate = txtCDACRate.Text.ToDouble();

                    dicFields.Add("FROM_SALARY", dFromSalary);
                    dicFields.Add("TO_SALARY", dToSalary);
                    dicFields.Add("RATE", dRate);

                    // The update key is the row's ID data key rather than any displayed value, so
                    // each row updates the record it was bound from.
                    int id = gvCDACFund.DataKeys[i].Values["ID"].ToInt();
                    dicKeys.Add("ID", id);

                    // This branch passes true on every update, while the tab 1 and tab 2 branches
                    // pass false.
                    blnUpdSuccessCDAC = adtSetup.UpdateCFund(ref DbConn, true, dicFields, dicKeys);
                    if (blnUpdSuccessCDAC == false)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB(); return;
                    }
                }




                // Same row handling as CDAC; a failure here also undoes the CDAC rows already
                // written in this transaction.
                for (int i = 0; i < gvEUCFFund.Rows.Count; i++)
                {
                    dicFields = new Dictionary<string, object>();
                    dicKeys = new Dictionary<string, object>();

                    TextBox txtEUCFFromSalary = (TextBox)gvEUCFFund.Rows[i].FindControl("txtEUCFFromSalary");
                    TextBox txtEUCFToSalary = (TextBox)gvEUCFFund.Rows[i].FindControl("txtEUCFToSalary");
                    TextBox txtEUCFRate = (TextBox)gvEUCFFund.Rows[i].FindControl("txtEUCFRate");

                    if (txtEUCFFromSalary.Text == string.Empty)
                    {
                        txtEUCFFromSalary.Text = "0";
                    }
                    if (txtEUCFToSalary.Text == string.Empty)
                    {
                        txtEUCFToSalary.Text = "0";
                    }
                    if (txtEUCFRate.Text == string.Empty)
                    {
                        txtEUCFRate.Text = "0";
                    }

                    double dFromSalary = txtEUCFFromSalary.Text.ToDouble();
                    double dToSalary = txtEUCFToSalary.Text.ToDouble();
                    double dRate = txtEUCFRate.Text.ToDouble();

                    dicFields.Add("FROM_SALARY", dFromSalary);
                    dicFields.Add("TO_SALARY", dToSalary);
                    dicFields.Add("RATE", dRate);

                    int id = gvEUCFFund.DataKeys[i].Values["ID"].ToInt();
                    dicKeys.Add("ID", id);

                    blnUpdSuccessEUCF = adtSetup.UpdateCFund(ref DbConn, true, dicFields, dicKeys);
                    if (blnUpdSuccessEUCF == false)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB(); return;
                    }

                }




                // Same row handling for SINDA; a failure rolls back the CDAC and EUCF rows written
                // so far.
                for (int i = 0; i < gvSINDAFund.Rows.Count; i++)
                {
                    dicFields = new Dictionary<string, object>();
                    dicKeys = new Dictionary<string, object>();

                    TextBox txtSINDAFromSalary = (TextBox)gvSINDAFund.Rows[i].FindControl("txtSINDAFromSalary");
                    TextBox txtSINDAToSalary = (TextBox)gvSINDAFund.Rows[i].FindControl("txtSINDAToSalary");
                    TextBox txtSINDARate = (TextBox)gvSINDAFund.Rows[i].FindControl("txtSINDARate");

                    if (txtSINDAFromSalary.Text == string.Empty)
                    {
                        txtSINDAFromSalary.Text = "0";
                    }
                    if (txtSINDAToSalary.Text == string.Empty)
                    {
                        txtSINDAToSalary.Text = "0";
                    }
                    if (txtSINDARate.Text == string.Empty)
                    {
                        txtSINDARate.Text = "0";
                    }

                    double dFromSalary = txtSINDAFromSalary.Text.ToDouble();
                    double dToSalary = txtSINDAToSalary.Text.ToDouble();
                    double dRate = txtSINDARate.Text.ToDouble();

                    dicFields.Add("FROM_SALARY", dFromSalary);
                    dicFields.Add("TO_SALARY", dToSalary);
                    dicFields.Add("RATE", dRate);

                    int id = gvSINDAFund.DataKeys[i].Values["ID"].ToInt();
                    dicKeys.Add("ID", id);

                    blnUpdSuccessSINDA = adtSetup.UpdateCFund(ref DbConn, true, dicFields, dicKeys);
                    if (blnUpdSuccessSINDA == false)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB(); return;
                    }

                }




                // MOSQ rows saved are those of the category the grid was bound with for this
                // period, found by their ID keys.
                for (int i = 0; i < gvMOSQFund.Rows.Count; i++)
                {
                    dicFields = new Dictionary<string, object>();
                    dicKeys = new Dictionary<string, object>();

                    TextBox txtMOSQFromSalary = (TextBox)gvMOSQFund.Rows[i].FindControl("txtMOSQFromSalary");
                    TextBox txtMOSQToSalary = (TextBox)gvMOSQFund.Rows[i].FindControl("txtMOSQToSalary");
                    TextBox txtMOSQRate = (TextBox)gvMOSQFund.Rows[i].FindControl("txtMOSQRate");

                    if (txtMOSQFromSalary.Text == string.Empty)
                    {
                        txtMOSQFromSalary.Text = "0";
                    }
                    if (txtMOSQToSalary.Text == string.Empty)
                    {
                        txtMOSQToSalary.Text = "0";
                    }
                    if (txtMOSQRate.Text == string.Empty)
                    {
                        txtMOSQRate.Text = "0";
                    }

                    double dFromSalary = txtMOSQFromSalary.Text.ToDouble();
                    double dToSalary = txtMOSQToSalary.Text.ToDouble();
                    double dRate = txtMOSQRate.Text.ToDouble();

                    dicFields.Add("FROM_SALARY", dFromSalary);
                    dicFields.Add("TO_SALARY", dToSalary);
                    dicFields.Add("RATE", dRate);

                    int id = gvMOSQFund.DataKeys[i].Values["ID"].ToInt();
                    dicKeys.Add("ID", id);


                    blnUpdSuccessMOSQ = adtSetup.UpdateCFund(ref DbConn, true, dicFields, dicKeys);
                    if (blnUpdSuccessMOSQ == false)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB(); return;
                    }
                }

                // SDF fields get the same blank-to-zero handling as the grid rows before parsing.
                dicFields = new Dictionary<string, object>();
                dicKeys = new Dictionary<string, object>();

                if (txtSDFPercent.Text == string.Empty)
                {
                    txtSDFPercent.Text = "0";
                }
                if (txtMaxSalary.Text == string.Empty)
                {
                    txtMaxSalary.Text = "0";
                }
                if (txtMinimumContribution.Text == string.Empty)
                {
                    txtMinimumContribution.Text = "0";
                }


                double dSDFPercent = txtSDFPercent.Text.ToDouble();
                double dSDFMaxSalary = txtMaxSalary.Text.ToDouble();
                double dSDFMin = txtMinimumContribution.Text.ToDouble();

                dicFields.Add("SDF", dSDFPercent);
                dicFields.Add("SDF_MAX", dSDFMaxSalary);
                dicFields.Add("SDF_MIN", dSDFMin);

                // Key is the ID that getSDF put in the hidden field, passed as trimmed text rather
                // than as an int like the grid keys.
                dicKeys.Add("ID", hfSDFId.Value.Trim());


                blnUpdSuccessSDF = adtSetup.UpdatSDF(ref DbConn, true, dicFields, dicKeys);
                if (blnUpdSuccessSDF == false)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB(); return;
                }

                // The audit entry uses the same connection and transaction, so it is committed or
                // lost together with the updates.
                auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                auditmain.Generate("CFUND", "COMMUNITY FUND", "", "", epayrollUserID, DateTime.Now, "", "UPDATE",
                     "FUND SETUP UPDATE", "", sPeriod, sCycle);
           

                // Each flag is true whenever control reaches this test, since every failure above
                // already returned; after the commit the method returns before the final CloseDB
                // and UserAccess calls.
                if (blnUpdSuccessCDAC == true && blnUpdSuccessEUCF == true && blnUpdSuccessSDF == true && blnUpdSuccessMOSQ == true && blnUpdSuccessSINDA == true)
                {
                    DbConn.TransCommit();
                    MsgBox.UpdateSuccess(this.Page);
                    CloseDB(); return;
                }
            }
            else if (TabContainer1.ActiveTabIndex == 1)
            {
                // Tab 1 has no transaction: one audit entry is written per row before that row's
                // update, and a failing update stops the loop with the earlier rows already saved
                // and no rollback.
                dicFields = new Dictionary<string, object>();
                dicKeys = new Dictionary<string, object>();

                for (int i = 0; i < gvUnion.Rows.Count; i++)
                {
                    dicFields = new Dictionary<string, object>();
                    dicKeys = new Dictionary<string, object>();

                    TextBox txtUnionFromSalary = (TextBox)gvUnion.Rows[i].FindControl("txtUnionFromSalary");
                    TextBox txtUnionToSalary = (TextBox)gvUnion.Rows[i].FindControl("txtUnionToSalary");
                    TextBox txtUnionRate = (TextBox)gvUnion.Rows[i].FindControl("txtUnionRate");

                    if (txtUnionFromSalary.Text == string.Empty)
                    {
                        txtUnionFromSalary.Text = "0";
                    }
                    if (txtUnionToSalary.Text == string.Empty)
                    {
                        txtUnionToSalary.Text = "0";
                    }
                    if (txtUnionRate.Text == string.Empty)
                    {
                        txtUnionRate.Text = "0";
                    }

                    double dFromSalary = txtUnionFromSalary.Text.ToDouble();
                    double dToSalary = txtUnionToSalary.Text.ToDouble();
                    double dRate = txtUnionRate.Text.ToDouble();

                    dicFields.Add("FROM_SALARY", dFromSalary);
                    dicFields.Add("TO_SALARY", dToSalary);
                    dicFields.Add("RATE", dRate);

                    int id = gvUnion.DataKeys[i].Values["ID"].ToInt();
                    dicKeys.Add("ID", id);


                    auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                    auditmain.Generate("CFUND", "COMMUNITY FUND", "", "", epayrollUserID, DateTime.Now, "", "UPDATE",
                           "UNION TABLE UPDATE", "", sPeriod, sCycle);

                    if (!adtSetup.UpdateCFund(ref DbConn, false, dicFields, dicKeys))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        CloseDB(); return;
                    }
                }
                // The success message is also shown when the grid has no rows.
                MsgBox.UpdateSuccess(this.Page);
            }
            else
            {
                // Any other tab index saves the UNI grid the same way as the union tab, with its
                // own audit text.
                dicFields = new Dictionary<string, object>();
                dicKeys = new Dictionary<string, object>();

                for (int i = 0; i < gvUni.Rows.Count; i++)
                {
                    dicFields = new Dictionary<string, object>();
                    dicKeys = new Dictionary<string, object>();

                    TextBox txtUniFromSalary = (TextBox)gvUni.Rows[i].FindControl("txtUniFromSalary");
                    TextBox txtUniToSalary = (TextBox)gvUni.Rows[i].FindControl("txtUniToSalary");
                    TextBox txtUniRate = (TextBox)gvUni.Rows[i].FindControl("txtUniRate");

                    if (txtUniFromSalary.Text == string.Empty)
                    {
                        txtUniFromSalary.Text = "0";
                    }
                    if (txtUniToSalary.Text == string.Empty)
                    {
                        txtUniToSalary.Text = "0";
                    }
                    if (txtUniRate.Text == string.Empty)
                    {
                        txtUniRate.Text = "0";
                    }

                    double dFromSalary = txtUniFromSalary.Text.ToDouble();
                    double dToSalary = txtUniToSalary.Text.ToDouble();
                    double dRate = txtUniRate.Text.ToDouble();

                    dicFields.Add("FROM_SALARY", dFromSalary);
                    dicFields.Add("TO_SALARY", dToSalary);
                    dicFields.Add("RATE", dRate);

                    int id = gvUni.DataKeys[i].Values["ID"].ToInt();
                    dicKeys.Add("ID", id);


                    auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                    auditmain.Generate("CFUND", "COMMUNITY FUND", "", "", epayrollUserID, DateTime.Now, "", "UPDATE",
                           "UNION TABLE FOR BONUS UPDATE", "", sPeriod, sCycle);

                    if (!adtSetup.UpdateCFund(ref DbConn, false, dicFields, dicKeys))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        CloseDB(); return;
                    }
                }
                MsgBox.UpdateSuccess(this.Page);
            }

            // Reached only after the tab 1 or UNI branch completes; edit rights are applied again
            // for the posted-back page.
            CloseDB();
            UserAccess();
        }


        /// <summary>
        /// Discards edits by reloading every grid and the SDF values from the database, then
        /// reapplies edit rights; unlike the first load, it writes no audit entry.
        /// </summary>
        protected void btnCancel_OnClick(object sender, EventArgs e)
        {
            OpenDB();
            getAllCommunityFund();
            getSDF(sPeriod);
            CloseDB();

            UserAccess();
        }
    }
}
