/*
 * Builds the bonus payout Excel report through an IEpayroll interface object and sends it to the
 * browser as an .xls attachment. Page_Load fills that object with the template path, the database
 * connection details from the session's DbToken, the country and the company description, and then
 * asks it for a workbook. It autofits the rows and writes the saved bytes to the response. Any
 * exception is shown in an error message box instead, and a missing BONUS_RPT table gets its own
 * shorter message.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Data.SqlClient;
using FlexCel.Core;
using System.IO;
using IEpayroll; 

namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class BonusPayoutReport : EPayrollBasePage
    {
        /// <summary>
        /// Being static, this one value is shared by every instance of the page in the application;
        /// it is copied into cUserID on each load.
        /// </summary>
        public static string UserID = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                IEpayroll.EpayrollInterface mtd = new IEpayroll.EpayrollInterface();
                // If the session has no DbToken, token is null and the property reads below throw,
                // which lands in the catch block as an error message.
                Lorrerex.DbUtil.DbToken token = (Lorrerex.DbUtil.DbToken)Session["DbToken"];
                mtd.cUserID = UserID;
                mtd.TemplateAndPath = MapPath("../Upload/Template/BonusPayoutReport.xls");
                mtd.sServer = token.Server;
                mtd.sName = token.Database;
                mtd.sUser = token.User;
                mtd.sPassword = token.Id;
                mtd.sRepoType = "MSSQL";
                mtd.sCountry = EPayrollSession.Country;
                mtd.CompanyName = EPayrollSession.sCompanyDesc;
                FlexCel.Core.ExcelFile xls = mtd.BindBonusReport();
                using (MemoryStream ms = new MemoryStream())
                {
                    // Row heights are autofitted before Save, so the file that is streamed already
                    // holds the final sizes.
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(ms);
                    ms.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=BonusPayoutReport.xls");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    Response.Flush();
                    Response.End();
                }
            }
            catch (Exception ex)
            {
                // The missing table is detected by matching the database error text, so this
                // branch depends on that exact wording.
                if (ex.Message.Contains("Invalid object name 'BONUS_RPT'"))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "BONUS_RPT table missing.", false, null);
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                }
            }
        }
    } 
}
