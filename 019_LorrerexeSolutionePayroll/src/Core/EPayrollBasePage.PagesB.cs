using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// The message box of the report and setup pages for a save, update or delete.
    /// </summary>
    public partial class EPayrollBasePage
    {
        /// <summary>
        /// The saved/updated/deleted message in the message box: the done message with any icon
        /// but Error, the not-done message with the Error icon.
        /// </summary>
        public void MsgBoxPayroll(Page page, MessageIcon IconType, MsgBoxMessageType MessageType, bool showConsole = false)
        {
            bool bSuccess = IconType != MessageIcon.Error;
            MsgBoxPayroll(page, IconType, RecordMessage(MessageType, bSuccess), showConsole);
        }

        /// <summary>
        /// Rounds with the payroll engine's rule (halves away from zero).
        /// </summary>
        public static double FltRound(double P, int Decimals)
        {
            return Lorrerex.PayrollCore.Lib.Utils.FltRound(P, Decimals);
        }

        /// <summary>
        /// The Malay name of a month ("01" .. "12"), as the Malaysian statutory forms print it.
        /// </summary>
        public string MonthsNameInMalaysia(string val)
        {
            return new Lorrerex.eSolution.ePayroll.BAL.ReportBAL().MonthsNameInMalaysia(val);
        }

        /// <summary>
        /// The employee condition of the pages' queries for a period: employees still paid in the
        /// period (no last payment date, or one on or after the period's first day), then the
        /// ad-hoc and user query conditions.
        /// </summary>
        protected string GetAllQueryToLastPaymentDate(string Period, string xQuery, string UQuery)
        {
            return GetAllQueryToLastPaymentDateStatic(Period, xQuery, UQuery);
        }

        /// <summary>
        /// The active employees and those who left in the period's year (GetAllQuery).
        /// </summary>
        protected string GetAllQueryActiveAndThisYearResigned(string Period, string xQuery, string UQuery)
        {
            return GetAllQuery(Period, xQuery, UQuery);
        }

        /// <summary>
        /// The message box on this page.
        /// </summary>
        public void MsgBoxPayroll(MessageIcon IconType, string CustomMessage)
        {
            MsgBoxPayroll(this, IconType, CustomMessage);
        }

        /// <summary>
        /// The signed-in user's rights on the menu node NodeId, for the page's scripts: the node's
        /// ALLOW_ADD, ALLOW_EDIT, ALLOW_VIEW and ALLOW_DELETE flags (T/F) in that order, comma
        /// separated; empty when the user's profile does not hold the node.
        /// </summary>
        public void AccessRight(string NodeId, HtmlInputHidden hdnAccessRight)
        {
            hdnAccessRight.Value = string.Empty;
            EPayrollToken token = Session["EPayrollToken"] as EPayrollToken;
            if (token == null || token.DtUserAccess == null)
                return;
            DataView dv = new DataView(token.DtUserAccess);
            dv.RowFilter = "NODE_ID = '" + NodeId.Replace("'", "''") + "'";
            if (dv.Count > 0)
                hdnAccessRight.Value = dv[0]["ALLOW_ADD"].ToString().Trim() + "," + dv[0]["ALLOW_EDIT"].ToString().Trim() + "," +
                    dv[0]["ALLOW_VIEW"].ToString().Trim() + "," + dv[0]["ALLOW_DELETE"].ToString().Trim();
        }

        /// <summary>
        /// The amount column in a statement: decrypted when selected, encrypted when written,
        /// where the company keeps amounts encrypted (PayrollRunAdapter's rule).
        /// </summary>
        public string DoEncryptDecrypt(string column, bool IsSelect)
        {
            return Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter.DoEncryptDecrypt(column, IsSelect);
        }

        /// <summary>
        /// The amount column as an operand (in a comparison): decrypted when selected, encrypted
        /// when written, without an alias.
        /// </summary>
        public string DoEncryptDecryptForOperator(string column, bool IsSelect)
        {
            if (Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt == "T")
                return IsSelect ? Lorrerex.eSolution.ePayroll.BO.Query.Decrypt(column, Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt)
                    : Lorrerex.eSolution.ePayroll.BO.Query.Encrypt(column, Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt);
            return column;
        }

        /// <summary>
        /// The amount column inside SUM(): decrypted where the company keeps amounts encrypted.
        /// </summary>
        public string DoSumDecrypt(string column)
        {
            return Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter.DoSumDecrypt(column);
        }
    }
}
