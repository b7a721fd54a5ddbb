/*
 * Shows and edits the overtime setup for the session's year. The setup is ten pairs of a fixed
 * code and a rate, each with a description label. On the first request the record is loaded into
 * the form, and its ID is kept in ViewState between postbacks. Save rebuilds the record from the
 * controls and writes it back with an upsert inside a database transaction. Save reloads the form
 * only after a commit; Cancel reloads it from the database, which discards unsaved edits.
 */
using System;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using MessageIcon = Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon;

namespace Lorrerex.eSolution.ePayroll.Customization.SolraLor
{
    /// <summary>
    /// OT Setup Page
    /// </summary>
    public partial class OTSetup : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request matters: on a postback the controls keep the
            // user's typed values, which the click handlers then read. Rebinding here would
            // overwrite those values first.
            if (!IsPostBack)
            {
                menu_otsetup.Attributes.Add("class", "nav-link active");
                BindOTSetup();
            }
        }

        /// <summary>
        /// Bind OT Setup data for current year
        /// </summary>
        private void BindOTSetup()
        {
            try
            {
                OpenDB();
                
                PayrollAdapter oAd = new PayrollAdapter();
                // The session year is converted to an int. A non-numeric year throws, and the
                // catch below reports it as an error message.
                OTSetupData oData = oAd.GetCurrentOTSetup(DbConn, Convert.ToInt32(LoginSession.Year));

                if (oData != null)
                {
                    // Store ID for update
                    ViewState["OTSETUP_ID"] = oData.OTSETUP_ID;

                    // Bind all fixed OT fields
                    txtFixOT1.Text = oData.FIX1; lblDesc1.Text = oData.FIX1_DESC;
                    // A rate is shown to two decimals only when positive, so 1.5 displays as
                    // "1.50". A rate of zero or less shows as blank, and a blank saves back as 0
                    // through SafeConvertToDecimal.
                    txtRate1.Text = oData.RATE1 > 0 ? oData.RATE1.ToString("0.00") : "";
                    
                    txtFixOT2.Text = oData.FIX2; lblDesc2.Text = oData.FIX2_DESC;
                    txtRate2.Text = oData.RATE2 > 0 ? oData.RATE2.ToString("0.00") : "";
                    
                    txtFixOT3.Text = oData.FIX3; lblDesc3.Text = oData.FIX3_DESC;
                    txtRate3.Text = oData.RATE3 > 0 ? oData.RATE3.ToString("0.00") : "";
                    
                    txtFixOT4.Text = oData.FIX4; lblDesc4.Text = oData.FIX4_DESC;
                    txtRate4.Text = oData.RATE4 > 0 ? oData.RATE4.ToString("0.00") : "";

                    txtFixOT5.Text = oData.FIX5; lblDesc5.Text = oData.FIX5_DESC;
                    txtRate5.Text = oData.RATE5 > 0 ? oData.RATE5.ToString("0.00") : "";
                    
                    txtFixOT6.Text = oData.FIX6; lblDesc6.Text = oData.FIX6_DESC;
                    txtRate6.Text = oData.RATE6 > 0 ? oData.RATE6.ToString("0.00") : "";
                    
                    txtFixOT7.Text = oData.FIX7; lblDesc7.Text = oData.FIX7_DESC;
                    txtRate7.Text = oData.RATE7 > 0 ? oData.RATE7.ToString("0.00") : "";
                    
                    txtFixOT8.Text = oData.FIX8; lblDesc8.Text = oData.FIX8_DESC;
                    txtRate8.Text = oData.RATE8 > 0 ? oData.RATE8.ToString("0.00") : "";
                    
                    txtFixOT9.Text = oData.FIX9; lblDesc9.Text = oData.FIX9_DESC;
                    txtRate9.Text = oData.RATE9 > 0 ? oData.RATE9.ToString("0.00") : "";
                    
                    txtFixOT10.Text = oData.FIX10; lblDesc10.Text = oData.FIX10_DESC;
                    txtRate10.Text = oData.RATE10 > 0 ? oData.RATE10.ToString("0.00") : "";
                }
                else
                {
                    // No setup found - will create new on save
                    ViewState["OTSETUP_ID"] = 0;
                }

                CloseDB();
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
            }
        }

        /// <summary>
        /// Get current form data as OTSetupData object
        /// </summary>
        private OTSetupData GetCurrentData()
        {
            // OTSETUP_ID falls back to 0 when ViewState has no entry. SPLIT, CASH and MIDNIGHT are
            // not on the form and are written as 0 on every save.
            OTSetupData oData = new OTSetupData
            {
                OTSETUP_ID = ViewState["OTSETUP_ID"] != null ? Convert.ToInt32(ViewState["OTSETUP_ID"]) : 0,
                FIX1 = txtFixOT1.Text.Trim(),
                RATE1 = SafeConvertToDecimal(txtRate1.Text),
                FIX2 = txtFixOT2.Text.Trim(),
                RATE2 = SafeConvertToDecimal(txtRate2.Text),
                FIX3 = txtFixOT3.Text.Trim(),
                RATE3 = SafeConvertToDecimal(txtRate3.Text),
                FIX4 = txtFixOT4.Text.Trim(),
                RATE4 = SafeConvertToDecimal(txtRate4.Text),
                FIX5 = txtFixOT5.Text.Trim(),
                RATE5 = SafeConvertToDecimal(txtRate5.Text),
                SPLIT = 0,
                CASH = 0,
                MIDNIGHT = 0,
                FIX6 = txtFixOT6.Text.Trim(),
                RATE6 = SafeConvertToDecimal(txtRate6.Text),
                FIX7 = txtFixOT7.Text.Trim(),
                RATE7 = SafeConvertToDecimal(txtRate7.Text),
                FIX8 = txtFixOT8.Text.Trim(),
                RATE8 = SafeConvertToDecimal(txtRate8.Text),
                FIX9 = txtFixOT9.Text.Trim(),
                RATE9 = SafeConvertToDecimal(txtRate9.Text),
                FIX10 = txtFixOT10.Text.Trim(),
                RATE10 = SafeConvertToDecimal(txtRate10.Text),
                ModifiedBy = EPayrollSession.sUserId,
                IsActive = true
            };

            return oData;
        }

        /// <summary>
        /// Safe conversion helper that handles empty strings and null values
        /// </summary>
        private static decimal SafeConvertToDecimal(object value)
        {
            // Callers pass TextBox.Text, a string, but the object parameter also accepts DBNull.
            // Both null and DBNull give 0.
            if (value == null || value == DBNull.Value)
                return 0;
                
            string strValue = value as string;
            // An empty string gives 0 here. A whitespace-only string such as "  " passes this
            // check, and Convert.ToDecimal then throws, so it reaches the catch.
            if (strValue != null && string.IsNullOrEmpty(strValue))
                return 0;
                
            try
            {
                // Convert.ToDecimal parses a string with the current culture: "2.25" gives 2.25
                // where the decimal separator is ".".
                return Convert.ToDecimal(value);
            }
            catch
            {
                // Any unparsable text, such as "abc", silently becomes 0 rather than raising a
                // validation message.
                return 0; // Default to 0 if conversion fails
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                OpenDB();
                // The transaction is opened before the form is read, so the upsert runs inside it
                // and can be rolled back.
                DbConn.TransBegin();

                // Get current data
                OTSetupData oData = GetCurrentData();

                // Save
                PayrollAdapter oAd = new PayrollAdapter();
                int intStatus = oAd.UpsertOTSetup(oData, DbConn);

                // Only a positive status counts as success. Zero or a negative value rolls back
                // and shows a warning.
                if (intStatus > 0)
                {
                    DbConn.TransCommit();
                    // The record is reloaded after the commit so the form and the ViewState ID
                    // match what was stored. BindOTSetup opens and closes the connection itself.
                    BindOTSetup(); // Refresh data
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                }
                else
                {
                    DbConn.TransRollback();
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Failed to save OT Setup.");
                }
            }
            catch (Exception ex)
            {
                // Any exception, from reading the form or from the upsert, undoes the transaction
                // before the error text is shown.
                DbConn.TransRollback();
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
            }
            finally
            {
                // The connection is closed in every outcome, whether the save committed, rolled
                // back or failed.
                CloseDB();
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            BindOTSetup(); // Reset to saved values
        }
    }
}
