using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Aspose.Cells;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;

namespace Lorrerex.eSolution.ePayroll.Adapters.Bank
{
    /// <summary>
    /// What the bank export (BankExportEngine.Web.cs) calls and no piece holds: the workbook the
    /// Excel formats are written to, the messages of the BIC/account check, the XML base
    /// components, the settlement account of a multi-page bank, the claim (medical GIRO) run and
    /// the UOB CMS hash total.
    /// </summary>
    public partial class BankExportEngine
    {
        private Workbook _tcWorkBook;
        // Made when a workbook format first needs it (ExcelOpen).
        protected Workbook tcWorkBook { get { return _tcWorkBook ?? (_tcWorkBook = new Workbook()); } }
        protected Worksheets tcWorkSheets;
        protected Worksheet tcWorkSheet;
        protected Cells cell;

        protected string ListEMPBICCode(List<string> empCodes)
        {
            if (empCodes == null || empCodes.Count == 0)
                return string.Empty;
            return "BIC code is empty for employee(s): " + string.Join(", ", empCodes.ToArray());
        }

        protected string ListEMPCodeBankAcc(List<string> empCodes)
        {
            if (empCodes == null || empCodes.Count == 0)
                return string.Empty;
            return "Bank account number is empty for employee(s): " + string.Join(", ", empCodes.ToArray());
        }

        /// <summary>
        /// The six XML base components of the bank's template, the VALUE of its OUTDSK_D rows
        /// X0..X5: "version|encoding", the namespace, the second root tag, the transaction tag, the
        /// tag path the transactions go under and the tag that starts each transaction.
        /// </summary>
        protected List<string> LoadXML_BaseComponents(ref DbConnect dbconn)
        {
            List<string> components = new List<string>();
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("CODE", _staticParams.PBankCode);
            DataTable dt = new DataTable();
            dbconn.OpenTable("SELECT FIELDTYPE, [VALUE] FROM OUTDSK_D WHERE CODE = @CODE AND LEFT(FIELDTYPE, 1) = 'X' ORDER BY FIELDTYPE", dt, dic);
            foreach (DataRow dr in dt.Rows)
                components.Add(dr["VALUE"].ToString().Trim());
            if (components.Count < 6 && dbconn.ErrMsg == "")
                dbconn.ErrMsg = "The XML base components (X0 to X5) of bank " + _staticParams.PBankCode + " are not set up.";
            return components;
        }

        /// <summary>
        /// A multi-page bank pays from the settlement account chosen on the page: its bank, branch
        /// and number (COMPANIES_BANKS) replace the company's first account.
        /// </summary>
        protected bool GetSettlementInfo(ref DbConnect dbconn)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("COMPANYCODE", _engineParams.company ?? string.Empty);
            dic.Add("BANKID", _staticParams.EmployerBank ?? string.Empty);
            dic.Add("ACCOUNTNO", _staticParams.EmployerBankAcc ?? string.Empty);
            DataTable dt = new DataTable();
            dbconn.OpenTable("SELECT BANK_ID, BANK_BRANCH, AccountNumber FROM COMPANIES_BANKS WHERE CompanyCode = @COMPANYCODE " +
                "AND (@BANKID = '' OR BANK_ID = @BANKID) AND AccountNumber = @ACCOUNTNO", dt, dic);
            if (dt.Rows.Count == 0)
            {
                dbconn.ErrMsg = "The settlement account " + _staticParams.EmployerBankAcc + " is not set up for company " + _engineParams.company + ".";
                return false;
            }
            _engineParams.companyBankCode = dt.Rows[0]["BANK_ID"].ToString().Trim();
            _engineParams.companyBankBranch = dt.Rows[0]["BANK_BRANCH"].ToString().Trim();
            _engineParams.companyBankAccountNo = dt.Rows[0]["AccountNumber"].ToString().Trim();
            return true;
        }

        private const string ClaimPeriodUpdate = "UPDATE MEDICAL SET TRANSFER_TO_PAYROLL = 1, PERIOD_TO_TRANSFER = @PERIOD, ALLW_DED_CODE = '$CLMGIRO', CYCLE = @CYCLE " +
            "WHERE CLAIM_APPROVED = 1 AND APPROVED_DATE IS NOT NULL AND (PERIOD_TO_TRANSFER = @PERIOD OR PERIOD_TO_TRANSFER IS NULL OR PERIOD_TO_TRANSFER = '') " +
            "AND (ALLW_DED_CODE IS NULL OR ALLW_DED_CODE = '' OR ALLW_DED_CODE = '$CLMGIRO')";

        /// <summary>
        /// Claim GIRO: the approved claims not yet paid are marked paid by bank in this period
        /// (TRANSFER_TO_PAYROLL, PERIOD_TO_TRANSFER, ALLW_DED_CODE $CLMGIRO), on the caller's
        /// connection and transaction.
        /// </summary>
        protected void UpdateClaimPaymentPeriod(ref IDbConnection DbConn, ref IDbTransaction dbTrans, string period)
        {
            IDbCommand cmd = DbConn.CreateCommand();
            cmd.Transaction = dbTrans;
            cmd.CommandText = ClaimPeriodUpdate;
            AddParameter(cmd, "PERIOD", period);
            AddParameter(cmd, "CYCLE", _staticParams.LoginCycle ?? string.Empty);
            cmd.ExecuteNonQuery();
        }

        /// <summary>The same marking; "pro3" marks only the claims already coded $CLMGIRO.</summary>
        protected void UpdateClaimPaymentPeriod(ref IDbConnection DbConn, ref IDbTransaction dbTrans, string period, string solutionVersion)
        {
            if (solutionVersion != "pro3")
            {
                UpdateClaimPaymentPeriod(ref DbConn, ref dbTrans, period);
                return;
            }
            IDbCommand cmd = DbConn.CreateCommand();
            cmd.Transaction = dbTrans;
            cmd.CommandText = ClaimPeriodUpdate.Replace("(ALLW_DED_CODE IS NULL OR ALLW_DED_CODE = '' OR ALLW_DED_CODE = '$CLMGIRO')", "ALLW_DED_CODE = '$CLMGIRO'");
            AddParameter(cmd, "PERIOD", period);
            AddParameter(cmd, "CYCLE", _staticParams.LoginCycle ?? string.Empty);
            cmd.ExecuteNonQuery();
        }

        private static void AddParameter(IDbCommand cmd, string name, object value)
        {
            IDbDataParameter p = cmd.CreateParameter();
            p.ParameterName = "@" + name;
            p.Value = value;
            cmd.Parameters.Add(p);
        }

        /// <summary>The same marking for the login cycle only (its claims are queried by cycle).</summary>
        protected void UpdateClaimPaymentPeriodUNIX(ref DbConnect dbconn, string cycle, string period)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("PERIOD", period);
            dic.Add("CYCLE", cycle ?? string.Empty);
            dbconn.ExecuteNonQuery(ClaimPeriodUpdate, false, dic);
        }

        /// <summary>
        /// One row per employee bank account with the claims paid by bank in the period (the
        /// columns of getMainQry; NETT_WAGE the sum of the claims' EMPLOYER_AMOUNT).
        /// </summary>
        protected string getMainQryClaim()
        {
            return getMainQryClaim("");
        }

        protected string getMainQryClaimUNIX()
        {
            return getMainQryClaim("AND MEDICAL.CYCLE = '" + (_staticParams.LoginCycle ?? string.Empty).Replace("'", "''") + "' ");
        }

        protected string getMainQryClaim(string cycleQry)
        {
            string companyQry = _staticParams.CSelectCompany == null || _staticParams.CSelectCompany == "ALL" ? "" :
                "AND EMPLOYEE.COMPANYCODE = '" + _staticParams.CSelectCompany.Replace("'", "''") + "' ";
            return "SELECT EMPLOYEE.EMP_NO AS EMPCODE, EMPLOYEE.EMP_NAME, EMPLOYEE.NEW_IC, EMPLOYEE.PAY_GROUP, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.INC_DATE, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.IS_SOCSO_OLD, " +
                "EMP_BNK.BANK_ID, EMP_BNK.BANK_AC_NO, EMP_BNK.BANK_BRANCH, EMP_BNK.PERCENT_, EMP_BNK.B_BANK_SWIFTCODE AS EmpBIC, SUM(MEDICAL.EMPLOYER_AMOUNT) AS NETT_WAGE " +
                "FROM MEDICAL INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = MEDICAL.EMPCODE " +
                "INNER JOIN EMP_BNK ON EMP_BNK.EMP_NO = EMPLOYEE.EMP_NO " +
                "WHERE MEDICAL.PERIOD_TO_TRANSFER = '" + _staticParams.CPeriod.Replace("'", "''") + "' AND MEDICAL.ALLW_DED_CODE = '$CLMGIRO' " + cycleQry +
                "AND " + getAddQryByBankCode().Replace("BANKTRX.", "EMP_BNK.") + companyQry +
                "GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.NEW_IC, EMPLOYEE.PAY_GROUP, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.INC_DATE, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.IS_SOCSO_OLD, " +
                "EMP_BNK.BANK_ID, EMP_BNK.BANK_AC_NO, EMP_BNK.BANK_BRANCH, EMP_BNK.PERCENT_, EMP_BNK.B_BANK_SWIFTCODE " +
                "ORDER BY EMPLOYEE.EMP_NO, EMP_BNK.BANK_AC_NO";
        }

        /// <summary>
        /// UOB CMS hash total: 0 starts it, 1 adds the current employee (the digits of the bank
        /// account number plus the amount in cents).
        /// </summary>
        protected void doHashTotalUOBCMS(int step)
        {
            if (step == 0)
            {
                _engineParams.hashTotal = 0;
                return;
            }
            double account;
            if (!double.TryParse(System.Text.RegularExpressions.Regex.Replace(_engineParams.bankAC ?? "", "[^0-9]", ""), out account))
                account = 0;
            _engineParams.hashTotal += account + Math.Round(_engineParams.nettWage * 100, 0);
        }
    }
}
