using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// GLBAL members its pieces use that stand nowhere: the run's connection under the names the
    /// render helpers read, and the line builders of the ledger codes whose layout
    /// came with no piece (STRACO, PANDORA, KDF, KOUFU, DMES, DKSH, SCC, TLM, TSA_DIS, APBS). A run
    /// for one of those codes is refused with a message naming the code; every other code runs.
    /// </summary>
    public partial class GLBAL
    {
        /// <summary>
        /// The run's connection, under the names the render helpers pass it to the DAL (as BaseBAL's
        /// other names of zo).
        /// </summary>
        private DbConnect accesstoken { get { return zo; } set { zo = value; } }
        private DbConnect _accessToken { get { return zo; } set { zo = value; } }
        private DbConnect dtParamMapperXtd { get { return zo; } set { zo = value; } }

        /// <summary>
        /// The QUESS header text (period), as welrinexPeriodString is for its code.
        /// </summary>
        string quessPeriodString;

        private static Exception ClientLayoutMissing(string code)
        {
            return new NotSupportedException("The GL output layout of " + code + " is not part of this program.");
        }

        #region KOUFU
        private List<string> KoufuCustomerAllowCodeList { get { throw ClientLayoutMissing("KOUFU"); } }
        private List<string> koufuCustomerList { get { throw ClientLayoutMissing("KOUFU"); } }
        private DataTable dtKoufuCompanyMapcodeTable { get { throw ClientLayoutMissing("KOUFU"); } }
        #endregion

        #region PANDORA / KDF
        private void processPandoraProvision(ref DataTable dtPHTrans, DataRow dr, Period period, GL GLObj) { throw ClientLayoutMissing("PANDORA"); }
        private void renderPandoraAccountType(ref DataRow dr) { throw ClientLayoutMissing("PANDORA"); }
        private void renderPandoraLedgerDimension(ref DataRow dr, GL glObj, DataRow drEmployee) { throw ClientLayoutMissing("PANDORA"); }
        private void renderPandoraTXT(ref DataRow dr, Period period) { throw ClientLayoutMissing("PANDORA"); }
        private void processKDFProvision(ref DataTable dtPHTrans, DataRow dr, Period period) { throw ClientLayoutMissing("KDF"); }
        private void renderKDFLineDescription(ref DataRow dr, Period period, GL glObj, DataRow drEmployee) { throw ClientLayoutMissing("KDF"); }
        private void renderKDFCostCentreMapcode(ref DataRow dr, GL glObj, DataRow drEmployee) { throw ClientLayoutMissing("KDF"); }
        #endregion

        #region APBS
        private void CustomSplitInsert_APBS(ref int BONU, ref bool IsSwap, GL glObj, ReportUtility reportUtil, Period period, Cycle cycle, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4, DataTable dtBrandAllocation, AccessToken accesstoken, DbConnect DbConn) { throw ClientLayoutMissing("APBS"); }
        private void CustomNormalInsert_APBS(ref int BONU, ref bool IsSwap, GL glObj, ReportUtility reportUtil, Period period, Cycle cycle, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4, DataTable dtBrandAllocation, AccessToken accesstoken, DbConnect DbConn) { throw ClientLayoutMissing("APBS"); }
        #endregion

        #region DMES / SCC / TLM / TSA_DIS / DKSH
        private bool getDMESIsSplitByEmployee(ref DataRow dr, DataRow drGLHeaderNew) { throw ClientLayoutMissing("DMES"); }
        private string renderDMESAccount(DataRow drEmployee, DataRow drGLHeaderNew, bool isSplit, string debitCredit, string glType) { throw ClientLayoutMissing("DMES"); }
        private void renderDMESSubledgerType(ref DataRow dr, GL glObj, bool isSplit) { throw ClientLayoutMissing("DMES"); }
        private void renderDMESSubledger(ref DataRow dr, DataRow drEmployee, bool isSplit) { throw ClientLayoutMissing("DMES"); }
        private void renderDMESRemark(ref DataRow dr, GL glObj, Period period) { throw ClientLayoutMissing("DMES"); }
        private string renderSCCAccount(ref DataRow dr, DataRow drEmployee, DataRow drGLHeaderNew, string glType) { throw ClientLayoutMissing("SCC"); }
        private void renderSCCReference(ref DataRow dr, GL glObj, Period period, DataRow drEmployee) { throw ClientLayoutMissing("SCC"); }
        private void RenderTLMDivisionMapCode(ref DataRow dr, GL glObj) { throw ClientLayoutMissing("TLM"); }
        private void RenderTLMDescription(ref DataRow dr, GL glObj, Period period) { throw ClientLayoutMissing("TLM"); }
        private string getTSADIS_CUSTOM_DESCRIPTION(string lineDesc, DataRow drEmployee, Period period) { throw ClientLayoutMissing("TSA_DIS"); }
        private void renderTSADIS_CUSTOM_DESCRIPTION(ref DataRow dr, DataRow drEmployee, Period period) { throw ClientLayoutMissing("TSA_DIS"); }
        private void renderDKSH_TAX_CODE(ref DataRow dr, DataRow drEmployee) { throw ClientLayoutMissing("DKSH"); }
        private void renderDKSH_BUSINESS_AREA(ref DataRow dr, GL glObj) { throw ClientLayoutMissing("DKSH"); }
        private void renderDKSH_PROFIT_CENTER(ref DataRow dr, GL glObj) { throw ClientLayoutMissing("DKSH"); }
        private void renderDKSH_COST_CENTER(ref DataRow dr, GL glObj) { throw ClientLayoutMissing("DKSH"); }
        private void renderDKSH_TEXT(ref DataRow dr, GL glObj, Period period) { throw ClientLayoutMissing("DKSH"); }
        #endregion

        #region STRACO
        private void renderStracoDepartment(ref DataRow dr, GL glObj) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoOriPaycode(ref DataRow dr, DataRow drTransaction) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoTransactionRef(ref DataRow dr, DataRow drEmployee, Period period) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoAccountingPeriod(ref DataRow dr, Period period) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoTransDate(ref DataRow dr, Period period) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoSalesCounter(ref DataRow dr, DataRow drEmployee) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoTicketType(ref DataRow dr) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoCustomerMix(ref DataRow dr) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoRetailOutlet(ref DataRow dr) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoGST(ref DataRow dr, DataRow drTransaction) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoEventType(ref DataRow dr) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoTransType(ref DataRow dr) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoDescription(ref DataRow dr, DataRow drTransaction, GL glObj) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoAddDescription1(ref DataRow dr, GL glObj) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoAddDescription2(ref DataRow dr, DataRow drTransaction) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoAddDescription3(ref DataRow dr, DataRow drTransaction, DataRow drEmployee, GL glObj, Period period) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoAddDescription4(ref DataRow dr, DataRow drTransaction, DataRow drEmployee, GL glObj, Period period, int addedNumberOfLine, int remarkLength) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoAddDescription5(ref DataRow dr, DataRow drTransaction, DataRow drEmployee, GL glObj, int addedNumberOfLine, int remarkLength) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoAddDescription6(ref DataRow dr, DataRow drTransaction, DataRow drEmployee, GL glObj, int addedNumberOfLine, int remarkLength) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoAddDescription7(ref DataRow dr, DataRow drTransaction, DataRow drEmployee, GL glObj, int addedNumberOfLine, int remarkLength) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoAddDescription8(ref DataRow dr, DataRow drTransaction, DataRow drEmployee, GL glObj, int addedNumberOfLine, int remarkLength) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoAddDescription9(ref DataRow dr, DataRow drTransaction, DataRow drEmployee, GL glObj, int addedNumberOfLine, int remarkLength) { throw ClientLayoutMissing("STRACO"); }
        private void renderStracoAddDescription10(ref DataRow dr, DataRow drTransaction, DataRow drEmployee, GL glObj, int addedNumberOfLine, int remarkLength) { throw ClientLayoutMissing("STRACO"); }
        #endregion
    }

    /// <summary>
    /// The book-keeping rates of a period, as GLBAL reads them from MultiCurrencyBAL (over
    /// MultiCurrencyDAL.GetExchangeRate): PERIOD, SOURCECURRENCY, TARGETCURRENCY, EX_RATE, BOOK_RATE.
    /// </summary>
    internal static class GLMultiCurrencyExtensions
    {
        internal static DataTable GetExchangeRate(this MultiCurrencyBAL multiCurrency, string period, AccessToken accessToken)
        {
            DbConnect dbconn = new DbConnect();
            try
            {
                dbconn.IsEncrypt = accessToken.IsEncrypt;
                dbconn.OpenConnection(MiscBAL.initsqlserverDbToken(accessToken));
                DataTable dt = new MultiCurrencyDAL().GetExchangeRate(dbconn, new Dictionary<string, object> { { dbconn.ParamSyntax + "PERIOD", period } });
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
                return dt;
            }
            finally
            {
                dbconn.CloseConnection();
            }
        }
    }
}
