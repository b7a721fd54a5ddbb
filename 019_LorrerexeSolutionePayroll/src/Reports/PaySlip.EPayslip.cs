/*
 * Builds the data behind employee payslips and password-protects the finished payslip PDFs. Each
 * query is assembled as a SQL string from the payroll period, the cycle and filter fragments held
 * in gParam, the session and the base report, and is run on the DbConnect the caller passes in.
 * Select and check results are loaded into tables on that connection or into a table the caller
 * supplies. EncryptPayslip works apart from the database: it takes rendered PDF bytes and returns
 * an encrypted copy.
 */
namespace Lorrerex.eSolution.ePayroll.Reports
{
    #region ..Using..

    using System;
    using System.Data;

    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.WebUtil;
    using Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.Controllers.Config;
    using Lorrerex.Misc.Utils;

    #endregion

    #region ..PaySlip..

    /// <summary>
    ///   Summary description for PaySlip.
    /// </summary>
    internal partial class PaySlip : CReport
    {
        private string WQuery = string.Empty;
        private string sHideWage = string.Empty;

        /// <summary>
        ///   Default Constructor
        /// </summary>
        public PaySlip()
        {
        }

        #region ..Select Employee ID..

        /// <summary>
        /// Loads "dtMidMonthPay" on DbConn, one row per semi-monthly employee in the selected
        /// range, with the mid-month cycle ('M') totals for the locking period.
        /// </summary>
        private void MidMonthTable(DbConnect DbConn, GlobalParam gParam)
        {
            string sSQLStmt = string.Empty;

            // The table variable sums the decrypted employee and employer amounts and the
            // frequency per employee and pay code. The outer query then turns those rows into one
            // column per pay code. The LEFT JOIN gives several rows per employee, one per pay
            // code, and DISTINCT folds them into one row, since each column comes from its own
            // subquery. Employees with no transactions get 0 through ISNULL. ABS makes the
            // employee CPF positive, so a summed -120 becomes 120. MIDMTHDAY is the summed
            // frequency of the BASIC pay code.
            sSQLStmt = " DECLARE @TEMP AS TABLE " +
 " (EMPCODE VARCHAR(20), AMT_EE FLOAT, AMT_ER FLOAT, FRE FLOAT, PAYCODE VARCHAR(100))" +
 " INSERT INTO @TEMP" +
 " SELECT EMPCODE," +
 "ISNULL(SUM(" + BO.Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + "), (0))AMT_EE," +
 " ISNULL(SUM(" + BO.Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + "), (0)) AMT_ER,"+
 "ISNULL(SUM(FREQUENCY), (0)) FRE," +
 " PAYCODE FROM P_HTRX WHERE PERIOD = " + gParam.sLockingPeriod +
 " AND CYCLE = 'M'" +
 " AND PAYCODE IN('CPF_WAGE', 'NETT_WAGE', 'CPFEMP', 'BASIC', 'GROSS_WAGE') AND EMPCODE IN(" + gParam.FromToQuery  + ")" +
 " GROUP BY EMPCODE, PAYCODE" +
 " SELECT DISTINCT EMP_NO," +
 " ISNULL((SELECT SUM(AMT_EE) FROM @TEMP WHERE EMPCODE = EMP_NO AND PAYCODE = 'NETT_WAGE'),0) AS NETTWAGE," +
 " ISNULL((SELECT SUM(AMT_EE) FROM @TEMP WHERE EMPCODE = EMP_NO AND PAYCODE = 'GROSS_WAGE'),0) AS GROSSWAGE," +
 " ISNULL((SELECT SUM(AMT_EE) FROM @TEMP WHERE EMPCODE = EMP_NO AND PAYCODE = 'CPF_WAGE'),0) AS CPFWAGE," +
 " ISNULL((SELECT ABS(SUM(AMT_EE)) FROM @TEMP WHERE EMPCODE = EMP_NO AND PAYCODE = 'CPFEMP'),0) AS EMPCPF," +
 " ISNULL((SELECT SUM(AMT_ER) FROM @TEMP WHERE EMPCODE = EMP_NO AND PAYCODE = 'CPFEMP'),0) AS EMPRCPF," +
 " ISNULL((SELECT SUM(FRE) FROM @TEMP WHERE EMPCODE = EMP_NO AND PAYCODE = 'BASIC'),0) AS MIDMTHDAY" +
 " FROM EMPLOYEE LEFT JOIN @TEMP ON EMPCODE=EMP_NO" +
 " WHERE IS_SEMI_MTH='T'" +
 " AND EMP_NO IN(" + gParam.FromToQuery  + ")" +
 " AND EMPLOYEE.EMP_NO <> '' " + gParam.sSQL + XQuery + UQuery + GetWQuery();


            DbConn.OpenTable(sSQLStmt, "dtMidMonthPay");
        }

        #endregion ..Select Employee ID..

        #region ..Select EMP for ePayslip..

        /// <summary>
        /// Fills dtEmployee with the employees that have payslip rows for the logged-in year and
        /// month, and returns whether the query succeeded.
        /// </summary>
        public bool SelectEpayslipEMP(ref DbConnect DbConn, bool bWithTrans, string XQuery, string Filter, ref DataTable dtEmployee)
        {
            // When the session company is "ALL", no company filter is added; otherwise single
            // quotes in the code are doubled before it goes into the literal.
            string CompanyCode = EPayrollSession.sCompanyCode.Trim() != "ALL" ? " AND COMPANYCODE='" + EPayrollSession.sCompanyCode.Trim().Replace("'", "''") + "' " : " ";

            // PERIOD is the trimmed login year followed by the trimmed login month. Filter names
            // the column used for sorting.
            string sSQLStmt = "SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,TPAYSLIP.CYCLE from TPAYSLIP,EMPLOYEE where PERIOD='" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year.Trim() + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Month.Trim() + "' AND TPAYSLIP.EMPCODE=EMPLOYEE.EMP_NO " + CompanyCode + XQuery + " order by EMPLOYEE." + Filter;
            // CYCLE comes from TPAYSLIP rather than EMPLOYEE, so it must not carry the "EMPLOYEE."
            // prefix in the ORDER BY.
            if (Filter == "CYCLE") sSQLStmt = "SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,TPAYSLIP.CYCLE from TPAYSLIP,EMPLOYEE where PERIOD='" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year.Trim() + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Month.Trim() + "' AND TPAYSLIP.EMPCODE=EMPLOYEE.EMP_NO " + CompanyCode + XQuery + " order by " + Filter;
            bool Ret = DbConn.OpenTable(sSQLStmt, ref dtEmployee);
            if (!Ret)
            {
                string ErrMsg = DbConn.ErrMsg;
                return Ret;
            }

            return Ret;
        }

        #endregion ..Select EMP for ePayslip..

        #region ..Delete EPayslip..
        /// <summary>
        /// Deletes the payslip rows for the locking period and current cycle alias, limited to
        /// employees who match XQuery through the join with EMPLOYEE.
        /// </summary>
        public bool ClearE_Payslip(ref DbConnect DbConn, bool bWithTrans, string XQuery)
        {
            string sSQL = "DELETE FROM TPAYSLIP WHERE PERIOD = '" + gParam.sLockingPeriod + "' AND CYCLE='" + gParam.CycleAlias + "' AND EMPCODE in (SELECT EMP_NO from TPAYSLIP,EMPLOYEE WHERE TPAYSLIP.EMPCODE=EMPLOYEE.EMP_NO " + XQuery + ")";
            bool Ret = DbConn.ExecuteNonQuery(sSQL, false);
            if (!Ret)
            {
                string ErrMsg = DbConn.ErrMsg;
                return Ret;
            }

            return Ret;
        }

        #endregion ..Delete EPayslip..

        #region ..Check data..

        public void CheckData(ref DbConnect Dbconn)
        {
            // Lists each employee with allowance transactions in the period whose allowance has a
            // group code that exists as no allowance code in the same year. ErrorDescription holds
            // a ready-made message naming the employee and the allowance.
            string StrSQL = "select EMP_NO,GROUPCODE,[DESC],'Emp No: '+rtrim(EMP_NO)+' - ''' + rtrim([desc]) +''' Invalid Group Code' [ErrorDescription]" +
"\r\nfrom EMPLOYEE,P_HTRX,ALLOWNCE" +
"\r\nwhere EMP_NO=P_HTRX.EMPCODE" +
"\r\nand PERIOD='" + LoginSession.Period + "' and " + this.gParam.cCycles +
"\r\nand TRANSTYPE ='ALLOW'" +
"\r\nAND P_HTRX.PAYCODE=ALLOW_CODE" +
"\r\nAND [YEAR]=LEFT(PERIOD,4)" +
"\r\nAND ISNULL(GROUPCODE,'') <> ''" +
"\r\nAND EMPLOYEE.EMP_NO IN (" + this.gParam.FromToQuery + ") " +
"\r\nAND EMPLOYEE.EMP_NO <> '' " + this.gParam.sSQL + XQuery + UQuery + this.GetWQuery() +
"\r\ngroup by emp_no,groupcode,[desc],period" +
"\r\nhaving (SELECT COUNT(ALLOW_CODE) FROM ALLOWNCE A WHERE A.ALLOW_CODE=ALLOWNCE.GROUPCODE AND A.[YEAR]=LEFT(PERIOD,4))=0";


            DataTable m_dataTab = new DataTable();
            // The result is loaded into the "Result" table on the connection, not into a return
            // value.
            Dbconn.OpenTable(StrSQL, "Result");
        }

        #endregion ..Check data..

        public byte[] EncryptPayslip(byte[] Payslip, string E_PASS)
        {
            // A password longer than 15 characters is taken to be stored encrypted and is
            // decrypted according to the session setting: "1" uses Rijndael, and "2" or the
            // ePayslip flag uses AES. A shorter or null password is passed on as it is.
            if(E_PASS != null && E_PASS.Length > 15)
            {
                if (LoginSession.RijndaelPwdEncrypt == "1")
                {
                    RijndaelEncrypt objRE = new RijndaelEncrypt();
                    E_PASS = objRE.Decrypting(E_PASS);
                }
                else if (LoginSession.RijndaelPwdEncrypt == "2" || EPayrollSession.EncryptEPayslip)
                {
                    E_PASS = EncryptUtil.AesDecrypt(E_PASS);
                }
            }

            DebenuPDFLibraryDLL0911.PDFLibrary fpdf;
            // The native library build must match the bitness of the process, so the 64-bit DLL is
            // loaded in a 64-bit process.
            if (System.Environment.Is64BitProcess)
                fpdf = new DebenuPDFLibraryDLL0911.PDFLibrary(System.Web.HttpContext.Current.Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll"));
            else
                fpdf = new DebenuPDFLibraryDLL0911.PDFLibrary(System.Web.HttpContext.Current.Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll"));


            fpdf.UnlockKey("YOUR_PDF_LIBRARY_LICENSE_KEY");
            fpdf.LoadFromString(Payslip, "");
            fpdf.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1);
            // E_PASS becomes the password needed to open the file. Encryption level 2 is applied
            // with the permission set encoded above, and the owner password is fixed.
            fpdf.Encrypt("YOUR_PDF_OWNER_PASSWORD", E_PASS, 2, fpdf.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1));
            var newResult = fpdf.SaveToString();
            int err = fpdf.LastErrorCode();
            return newResult;
        }
    }

    #endregion ..PaySlip..
}
