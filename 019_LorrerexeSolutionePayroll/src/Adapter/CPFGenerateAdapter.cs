/*
 * Builds fixed-width payment text files from payroll transactions and a column layout kept in the
 * CPF_FORMAT table, and fills an Excel payment-advice template. GeneratePAT and GeneratePAL copy
 * their arguments into instance fields, load the layout rows, and run aggregate queries whose
 * results land as named tables (dtTotalAmt, dtFundCount, dtCPFEmployee, dtFundEmployee) in the
 * shared connection's DataSet. They then copy the period totals into decimal fields and assemble
 * header, detail and footer text. Each layout row is turned into text by GetData, which resolves a
 * keyword to a value, and FillPAD, which cuts and pads it to its column width. Amount and count
 * segments come from GetMOA and GetQTY. Because the writers read these shared fields and tables,
 * the loaders must run first, and calls on one instance overwrite each other's state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.CpfService;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using PayrollRunAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    /// <summary>
    /// To Generate CDAC cum CPF payment file
    /// </summary>
    public class CPFGenerateAdapter
    {
        /// <summary>
        /// Connection shared by every query and writer method; the entry methods replace it, and
        /// each query result is kept in its dbDataSet under a table name that later methods look
        /// up.
        /// </summary>
        private DbConnect dbconn;
        #region CPF SAVE FILE
        /// <summary>
        /// Customized CPF Generate file
        /// Fill with space allowed on Right and Left 
        /// Fill with Zero allowed on Left and Decimal value allowed
        /// </summary>
        protected string FileWriterProcess;
        /// <summary>
        /// Set by GeneratePAL to the count of text lines built before the footer, and read only
        /// through GetData's LINECNT keyword. GeneratePAT never sets it, so it keeps whatever an
        /// earlier call on the instance left, or 0.
        /// </summary>
        int LineCount = 0;
        /// <summary>
        /// 1 while GeneratePAL writes an employee's main detail row and 2 while it writes that
        /// employee's fund rows; GetPAYCODEIDX and WritePALDetail branch on it.
        /// </summary>
        int Line = 0;
        #endregion

        #region Global Veriables
        /// <summary>
        /// Caller-supplied late amounts; the writers add them as absolute values, so the sign
        /// passed in does not change the totals.
        /// </summary>
        decimal CPF_Late = 0.00M;
        decimal FWL_Late = 0.00M;
        decimal FWL_Adi = 0.00M;
        /// <summary>
        /// Multiplier applied to the COMC sum when totCOMC is loaded; with 0 the AV3 amount segment
        /// is omitted.
        /// </summary>
        decimal CChestFactor = 0.00M;

        /// <summary>
        /// Period totals copied from the single dtTotalAmt row. All except totCPF and totVol are
        /// stored as absolute values. They are never reset between calls, so a call that finds no
        /// totals row keeps the previous values, or zero on a new instance.
        /// </summary>
        decimal totCPF = 0.00M;
        decimal totVol = 0.00M;
        decimal totCOMC = 0.00M;
        decimal totSDF = 0.00M;
        decimal totMOSQ = 0.00M;
        decimal totFWL = 0.00M;
        decimal totSINDA = 0.00M;
        decimal totCDAC = 0.00M;
        decimal totEUCF = 0.00M;

        /// <summary>
        /// Looked up by GetCompanyName before the header is written; GetData's COMPANYNAME keyword
        /// returns it.
        /// </summary>
        string CompanyName;

        /// <summary>
        /// CPFREFNO returns this field for the CPFACCNO type and VOLCPFACC for any other type;
        /// COMPANYCODE also narrows GetCompanyName's first lookup.
        /// </summary>
        string CPFREFRENCENO;
        string VOLCPFACC;
        string COMPANYCODE;
        /// <summary>
        /// An empty advise code makes WriteSummary skip the RFF, ALL and ADV_CODE header rows and
        /// makes LINEBR_M yield no line break.
        /// </summary>
        string Advisecode;
        string Date_identifer;
        /// <summary>
        /// Either the company code or the reference number, depending on the employer_cpf_by setup
        /// value; it is passed as the filter value to every query.
        /// </summary>
        string Selection;

        bool FWL_Exclude;
        #endregion

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        /// O'Hare becomes O''Hare. Null is passed through as null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region GetCPFFORMAT

        public bool GetCPF_FORMAT(string CPFTYPE)
        {
            // Closes any connection already held and opens a new one, so tables loaded before this
            // call are not in the new DataSet. The entry methods therefore load the layout first
            // and query totals afterwards.
            if (dbconn != null) dbconn.CloseConnection();
            dbconn = new DbConnect();
            dbconn.OpenConnection();
            // The layout rows for the given type go into dtCPF_FORMAT; every writer selects from
            // them by FILEDTYPE. The returned flag is OpenTable's status and decides whether the
            // entry methods build anything.
            bool OpenStatus = dbconn.OpenTable("select * from CPF_FORMAT where CPFTYPE='" + SqlEscape(CPFTYPE) + "'", "dtCPF_FORMAT");
            return OpenStatus;
        }
        #endregion

        private string GetCompanyName(string CPFTYPE, string CPFREFERENCENO)
        {
            string ReturnValue = string.Empty;

            // The first lookup finds the company name through a STATUTORY row that matches the
            // type, the reference value and this instance's COMPANYCODE. Rows stored under the
            // 'ALL' company code are excluded here.
            string Sql = "Select COMPANYNAME From COMPANIES\r\n WHERE COMPANYCODE IN (SELECT COMPANYCODE FROM STATUTORY WHERE TRANSTYPE='" + SqlEscape(CPFTYPE) + "'\r\n AND TRANSVALUE='" + SqlEscape(CPFREFERENCENO) + "' AND COMPANYCODE = '" + SqlEscape(COMPANYCODE) + "' AND COMPANYCODE <> 'ALL')";

            dbconn.ExecuteScalar(Sql,false,ref ReturnValue);

            // The fallback accepts a STATUTORY row held under the company code 'ALL' when no
            // company-specific row gave a name.
            if (string.IsNullOrEmpty(ReturnValue))
            {
                Sql = "Select COMPANYNAME From COMPANIES\r\n WHERE COMPANYCODE IN (SELECT COMPANYCODE FROM STATUTORY WHERE TRANSTYPE='" + SqlEscape(CPFTYPE) + "'\r\n AND TRANSVALUE='" + SqlEscape(CPFREFERENCENO) + "' AND COMPANYCODE = 'ALL')";
                dbconn.ExecuteScalar(Sql,false,ref ReturnValue);
            }

            return ReturnValue;
        }

        #region Get Total Amount

        private void GetTotalAmount(string period, string selection, string Type)
        {
            #region Query

            // The inner query sums each paycode per cycle, period and employee into its own
            // column. It takes AMT_EE for most codes, AMT_ER for SDF, and both sides for CPFEMP
            // and VOLCPF. The outer query sums those per period. Since the WHERE fixes one period,
            // dtTotalAmt has at most one row. totCPF is |sum of employee CPF| plus the employer
            // sum. Query.Decrypt wraps each amount column according to the session's encryption
            // flag.
            string Sqltext = " SELECT COUNT(DISTINCT CYCLE),SUM(CPFEE) 'totCPFEE',SUM(CPFER) 'totCPFER',SUM(FWL) 'totFWL',\r\n" +
                             "         SUM(SDF) 'totSDF', SUM(COMC) 'totCOMC', SUM(SINDA) 'totSINDA',SUM(EUCF) 'totEUCF',\r\n" +
                             "         SUM(CDAC) 'totCDAC',SUM(MOSQ) 'totMOSQ',\r\n" +
                             "         (SELECT SUM(ISNULL(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + ",0)) FROM  EMPLOYEE ,YTDEMPL YTD WHERE EMP_NO=YTD.EMP_CODE AND YTD.PERIOD=A.PERIOD\r\n" +
                             "         AND EMP_NO IS NOT NULL " + EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage() + ") 'totCPFOWWAGE',\r\n" +
                             "         (SELECT SUM(ISNULL(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + ",0)) FROM  EMPLOYEE ,YTDEMPL YTD WHERE EMP_NO=YTD.EMP_CODE AND YTD.PERIOD=A.PERIOD\r\n" +
                             "         AND EMP_NO IS NOT NULL " + EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage() + ") 'totCPFAWWAGE',\r\n" +
                             "         (ABS(SUM(CPFEE))+SUM(CPFER)) 'totCPF',SUM(VolCPF) 'totVolCPF'\r\n" +
                             " FROM\r\n" +
                             " (select CYCLE,PERIOD,\r\n" +
                             "         sum(case when PAYCODE='CPFEMP' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'CPFEE',\r\n" +
                             "         sum(case when PAYCODE='CPFEMP' then ISNULL(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'CPFER',\r\n" +
                             "         sum(case when PAYCODE='FWL' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'FWL',\r\n" +
                             "         sum(case when PAYCODE='SDF' then ISNULL(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'SDF',\r\n" +
                             "         sum(case when PAYCODE='COMC' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'COMC',\r\n" +
                             "         sum(case when PAYCODE='SINDA' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'SINDA',\r\n" +
                             "         sum(case when PAYCODE='EUCF' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'EUCF',\r\n" +
                             "         sum(case when PAYCODE='CDAC' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'CDAC',\r\n" +
                             "         sum(case when PAYCODE='MOSQ' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'MOSQ',\r\n" +
                             "         sum(case when PAYCODE='VOLCPF' then ABS(ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0))+ ISNULL(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'VolCPF'\r\n" +
                             "  FROM P_HTRX\r\n" +
                             "  WHERE PERIOD='" + SqlEscape(period) + "'";

            // Type "COM" filters on the company, "VOL" on the voluntary account column, and any
            // other value on the CPF reference column.
            Sqltext += Type == "COM" ? " and COMPANY='" + SqlEscape(selection) + "'" : Type == "VOL" ? " and CPFVOLACC='" + SqlEscape(selection) + "' " : " and CPFREFERENCE='" + SqlEscape(selection) + "' ";

            // Trial runs are excluded, only the listed paycodes are summed, and only employees
            // that pass the session, user and hidden-wage filters are counted.
            Sqltext += "\r\n and TRIAL_RUN <> 'T'\r\n" +
                        "  and PAYCODE in ('CPFEMP','VOLCPF','FWL','SDF','COMC','SINDA','EUCF','CDAC','MOSQ')\r\n" +
                        "  and EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage() + ")\r\n" +
                        "  GROUP BY CYCLE,PERIOD,EMPCODE\r\n" +
                        " )A GROUP BY PERIOD";
            #endregion

            // Callers do not use this status; they test dtTotalAmt's row count instead.
            bool OpenStatus = dbconn.OpenTable(Sqltext, "dtTotalAmt");
        }
        #endregion

        #region Get Fund Count

        private void GetFundCount(string period, string selection, string Type)
        {
            #region Query

            // Counts distinct employees per fund paycode into dtFundCount (RecCount, PAYCODE). A
            // paycode with no transactions has no row, and readers then fall back to "0".
            string Sqltext = "select count(distinct EMPCODE)RecCount,PAYCODE from EMPLOYEE,P_HTRX\r\n" +
                             "  Where period='" + SqlEscape(period) + "'";

            Sqltext += Type == "COM" ? " and P_HTRX.COMPANY='" + SqlEscape(selection) + "'" : Type == "VOL" ? " and P_HTRX.CPFVOLACC='" + SqlEscape(selection) + "' " : " and P_HTRX.CPFREFERENCE='" + SqlEscape(selection) + "' ";

            Sqltext += "\r\n and EMPLOYEE.EMP_NO=EMPCODE\r\n" +
                        " and PAYCODE in ('CDAC','SINDA','MOSQ','COMC','EUCF')\r\n" +
                        " and TRIAL_RUN <> 'T'\r\n" +
                        " and EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage() + ")\r\n" +
                        " GROUP BY PAYCODE";
            #endregion
            bool OpenStatus = dbconn.OpenTable(Sqltext, "dtFundCount");
        }
        #endregion

        #region Get Fund Employee

        private void GetFundEmployee(string period, string selection, string Type)
        {
            #region Query

            // Produces one row per employee per fund paycode, with the AMT_EE sum in Total_CPF.
            // The constant zero VolCPF and wage columns give the rows the shape the detail writers
            // expect. Only GeneratePAL uses dtFundEmployee.
            string Sqltext = "select EMP_NO,EMP_NAME,PERIOD,PAYCODE, sum(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ") Total_CPF,0 VolCPF,0 CPFOWWAGE,0 CPFAWWAGE,FUND_AC_NO\r\n" +
                             " from EMPLOYEE,P_HTRX\r\n" +
                             " where PERIOD='" + SqlEscape(period) + "'" +
                             (EPayrollSession.Customize_Company == ("TPL") ? (Type == "COM" ? " and COMPANY='" + SqlEscape(selection) + "'" : " and CPFREFERENCE='" + SqlEscape(selection) + "'") : "")
                            + "\r\n and EMPLOYEE.EMP_NO=EMPCODE\r\n" +
                            " and PAYCODE in ('CDAC','SINDA','MOSQ','EUCF')\r\n" +
                            " and TRIAL_RUN <> 'T'\r\n" +
                            " and EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage() + ")\r\n" +
                            " GROUP BY PERIOD,EMP_NO,PAYCODE,FUND_AC_NO,EMP_NAME";
            #endregion
            bool OpenStatus = dbconn.OpenTable(Sqltext, "dtFundEmployee");
        }
        #endregion

        #region Get CPF Employee

        private void GetCPFEmployee(string CPFTYPE, string period, string selection, string Type)
        {
            // This user filter is built from the EMPLOYEE.COMPANY_CODE to P_HTRX.COMPANY mapping,
            // and it takes the place of EMSGlobal.UserQuery() used by the other queries.
            string OtherConditions = ReportEngine.UQuery(new Dictionary<string,string>(){{"EMPLOYEE.COMPANY_CODE","P_HTRX.COMPANY"}});
            #region Query
            // Builds one row per employee with per-paycode sums, where VOLCPF and Total_CPF are
            // made absolute. It adds ordinary and additional wages from YTDEMPL for the same
            // period, defaulting to 0. The result is dtCPFEmployee, ordered by EMP_NO, and it is
            // the row source for every detail line.
            string Sqltext = "SELECT *\r\n" +
                             " FROM\r\n" +
                             " (select EMP_NO,EMP_NAME,TERMINATION_DATE,LAST_PAYMENT_DATE,FUND_AC_NO,CPFREFERENCE,\r\n" +
                             "         sum(case when PAYCODE='FWL' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'FWL',\r\n" +
                             "         sum(case when PAYCODE='SDF' then ISNULL(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'SDF',\r\n" +
                             "         sum(case when PAYCODE='CPF_WAGE' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'CPF_WAGE',\r\n" +
                             "         sum(case when PAYCODE='NETT_WAGE' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'NETTWAGE',\r\n" +
                             " ABS( \r\n" +
                             "  sum(case when PAYCODE = 'VOLCPF' then ISNULL(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + ", 0) else 0 end) +\r\n" +
                             " sum(case when PAYCODE = 'VOLCPF' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ", 0) else 0 end)) 'VOLCPF',\r\n" +
                             " ABS(sum(case when PAYCODE = 'TOTAL_CPF' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ", 0) else 0 end)) 'Total_CPF',\r\n" +
                             "         sum(case when PAYCODE='CDAC' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'CDAC',\r\n" +
                             "         sum(case when PAYCODE='SINDA' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'SINDA',\r\n" +
                             "         sum(case when PAYCODE='COMC' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'COMC',\r\n" +
                             "         sum(case when PAYCODE='MOSQ' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'MOSQ',\r\n" +
                             "         sum(case when PAYCODE='EUCF' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end) 'EUCF',\r\n" +
                             "         ISNULL((SELECT SUM(ISNULL(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + ",0)) FROM  YTDEMPL YTD\r\n" +
                             "                 WHERE YTD.EMP_CODE=EMP_NO AND YTD.PERIOD=P_HTRX.PERIOD),0) 'CPFOWWAGE',\r\n" +
                             "         ISNULL((SELECT SUM(ISNULL(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + ",0)) FROM  YTDEMPL YTD\r\n" +
                             "                 WHERE YTD.EMP_CODE=EMP_NO AND YTD.PERIOD=P_HTRX.PERIOD),0) 'CPFAWWAGE'\r\n" +
                             "  FROM EMPLOYEE,P_HTRX WHERE EMP_NO=EMPCODE\r\n" +
                             "  AND PERIOD='" + SqlEscape(period) + "' ";

            // The voluntary branch tests CPFTYPE directly rather than Type; the entry methods set
            // Type to "VOL" only for that same CPFTYPE.
            Sqltext += Type == "COM" ? " and P_HTRX.COMPANY='" + SqlEscape(selection) + "'" : CPFTYPE == "CPFVOLACC" ? " and P_HTRX.CPFVOLACC='" + SqlEscape(selection) + "' " : " and P_HTRX.CPFREFERENCE='" + SqlEscape(selection) + "' ";

            // Employees without a fund account number are dropped. A row is kept only if a CPF,
            // CDAC, MOSQ, EUCF or wage amount is non-zero, and the voluntary type also requires a
            // non-zero voluntary amount.
            Sqltext += "\r\n  and TRIAL_RUN <> 'T' AND ISNULL(FUND_AC_NO,'') <> ''\r\n" +
                        " AND EMP_NO IS NOT NULL " + EPayrollSession.XQuery + OtherConditions + ReportEngine.HideWage() + "\r\n" +
                        "  GROUP BY EMP_NO,EMP_NAME,TERMINATION_DATE,LAST_PAYMENT_DATE,FUND_AC_NO,CPFREFERENCE,PERIOD\r\n" +
                        "  )A\r\n" +
                        "  WHERE (A.Total_CPF>0 OR A.CDAC<>0 OR A.MOSQ<>0 OR A.EUCF<>0 OR A.CPFOWWAGE<>0 OR A.CPFAWWAGE<>0)" + (CPFTYPE == "CPFVOLACC" ? " and VolCPF <> 0" : "") + "\r\n" +
                        "  ORDER BY EMP_NO";
            #endregion

            bool OpenStatus = dbconn.OpenTable(Sqltext, "dtCPFEmployee");
        }
        #endregion

        /// <summary>
        /// Processing the file content by id of reflected data type
        /// </summary>
        /// <param name="VALUETYPE"></param>
        private string GetData(string PERIOD, string CPFTYPE, string EMPSTATUS, string VALUETYPE, string VALUE, DataRow drEmployee, string version = "O")
        {
            // Resolves one layout cell. FIX returns VALUE as is, CURDATE formats the current time
            // with VALUE as the format string, and any other type treats VALUE as a
            // case-insensitive keyword. An unknown keyword yields an empty string. Header and
            // footer callers pass a null row, so keywords that read drEmployee belong only in
            // detail layouts.
            string ReturnVal = string.Empty;
            if (VALUETYPE == "FIX")
            {
                ReturnVal = VALUE;
            }
            else if (VALUETYPE == "CURDATE")
            {
                // A VALUE of "yyyyMMdd", for example, gives the eight-digit current date.
                ReturnVal = DateTime.Now.ToString(VALUE);
            }
            else
            {
                switch (VALUE.ToUpper())
                {
                    case "LINEBR":
                        // LINEBR places a line break inside a record, so one layout can span
                        // several lines.
                        ReturnVal = Environment.NewLine;
                        break;
                    case "COMPANYNAME" :
                        ReturnVal = CompanyName;
                        break;
                    case "PERIOD":
                        ReturnVal = PERIOD;
                        break;
                    case "CPFREFNO":
                        ReturnVal = CPFTYPE == "CPFACCNO" ? CPFREFRENCENO : VOLCPFACC;
                        break;
                    case "ADVISECODE":
                        ReturnVal = Advisecode;
                        break;
                    case "EMP_NAME":
                        // Version "O" only cuts the name to 22 characters. Other versions trim it,
                        // cut it at the first '@' and then at the first '(', and limit it to 66
                        // characters. For example, "ABC DEF @ GH" becomes "ABC DEF ".
                        if (version == "O")
                        {
                            if (drEmployee["EMP_NAME"].ToString().Length > 22)//CPF OTE2.0 Name is limited to 22
                                ReturnVal = drEmployee["EMP_NAME"].ToString().Substring(0, 22);
                            else
                                ReturnVal = drEmployee["EMP_NAME"].ToString();
                        }
                        else
                        {
                            string EMPName = drEmployee["EMP_NAME"].ToString().Trim();

                            int pos = EMPName.IndexOf("@");
                            if (pos >= 0)
                                EMPName = EMPName.Substring(0, pos);

                            pos = EMPName.IndexOf("(");
                            if (pos >= 0)
                                EMPName = EMPName.Substring(0, pos);

                            if (EMPName.Length > 66) ReturnVal = EMPName.Substring(0, 66);
                            else ReturnVal = EMPName;
                        }
                        break;
                    case "FUND_AC_NO":
                        // Dots are removed from the account number, so "12.345" becomes "12345".
                        ReturnVal = drEmployee["FUND_AC_NO"].ToString().Replace(".", "");
                        break;
                    case "CPFAMT":
                        // The amount is given in cents with no decimal point. For CPFACCNO it is
                        // (|Total_CPF| − VolCPF) × 100, otherwise VolCPF × 100. Because ToString()
                        // runs first, the {0:0} pattern receives text and the double's default
                        // rendering is returned. For example, Total_CPF −1234.50 and VolCPF 100
                        // give "113450".
                        ReturnVal = CPFTYPE == "CPFACCNO" ? string.Format("{0:0}", ((Math.Abs(Convert.ToDouble(drEmployee["Total_CPF"]))
                                                            - Convert.ToDouble(drEmployee["VolCPF"])) * 100.00).ToString())
                                                            : string.Format("{0:0}", (Convert.ToDouble(drEmployee["VolCPF"]) * 100.00).ToString());
                        break;
                    case "CPFOWAGE":
                        // Wages are also given in cents; zero or negative wages become "0".
                        ReturnVal = string.Format("{0:0}", (Convert.ToDouble(drEmployee["CPFOWWAGE"]) > 0 ? Convert.ToDouble(drEmployee["CPFOWWAGE"]) * 100.00 : 0.00).ToString());
                        break;
                    case "CPFAWAGE":
                        ReturnVal = string.Format("{0:0}", (Convert.ToDouble(drEmployee["CPFAWWAGE"]) > 0 ? Convert.ToDouble(drEmployee["CPFAWWAGE"]) * 100.00 : 0.00).ToString());
                        break;
                    case "EMPSTATUS":
                        ReturnVal = EMPSTATUS;
                        break;
                    case "TERMINATION_DATE":
                        // This builds a self-contained segment: "DTM" padded to 5 characters, then
                        // the code padded to 3, then the termination date as yyyyMMdd. A null or
                        // non-date value makes Convert.ToDateTime throw, so D1 rows are written
                        // only when a termination date exists.
                        ReturnVal = FillPAD(1, 5, 5, "R", null, "DTM") + FillPAD(6, 8, 3, "R", null, "337") + Convert.ToDateTime(drEmployee["TERMINATION_DATE"]).ToString("yyyyMMdd");
                        break;
                    case "LINECNT":
                        ReturnVal = LineCount.ToString();
                        break;
                    case "TOTALAMOUNT":
                        // For CPFACCNO the total is (totCPF − totVol) plus every fund and levy
                        // total plus |FWL_Late| and |CPF_Late|; any other type gets totVol +
                        // |CPF_Late|. For example, totCPF 1000, totVol 100, totSDF 5 and
                        // everything else 0 give "905.00". totFWL already carries FWL_Adi.
                        decimal Amt = CPFTYPE == "CPFACCNO" ? (totCPF - totVol) + totCOMC + totSDF + totMOSQ + totFWL + Math.Abs(FWL_Late) + Math.Abs(CPF_Late) + totSINDA + totCDAC + totEUCF
                                        : totVol + Math.Abs(CPF_Late);
                        ReturnVal = string.Format("{0:0.00}", Amt);
                        break;
                    case "TOTAMT":
                        // This is the same sum as TOTALAMOUNT but expressed in cents through a
                        // double, so 905.00 becomes "90500".
                        decimal AmtV = CPFTYPE == "CPFACCNO" ? (totCPF - totVol) + totCOMC + totSDF + totMOSQ + totFWL + Math.Abs(FWL_Late) + Math.Abs(CPF_Late) + totSINDA + totCDAC + totEUCF
                                          : totVol + Math.Abs(CPF_Late);
                        ReturnVal = (Convert.ToDouble(AmtV) * 100.00).ToString();
                        break;
                    case "ADV_CODE":
                        ReturnVal = Advisecode.ToString().Trim();
                        break;
                    case "LINEBR_M":
                        // LINEBR_M breaks the line only when an advise code exists, in step with
                        // WriteSummary skipping the advise-code rows when it is empty.
                        ReturnVal = Advisecode == "" ? "" : Environment.NewLine;
                        break;
                }
            }
            return ReturnVal;
        }

        /// <summary>
        /// Filling file space
        /// </summary>
        /// <param name="COL_FROM"></param>
        /// <param name="COL_TO"></param>
        /// <param name="MAXCHAR"></param>
        /// <param name="PADTYPE"></param>
        /// <param name="PADCHAR"></param>
        /// <param name="VALUE"></param>
        private string FillPAD(int COL_FROM, int COL_TO, int MAXCHAR, string PADTYPE, string PADCHAR, string VALUE)
        {
            // Cuts the value to MAXCHAR characters, then pads it to the column width COL_TO −
            // COL_FROM + 1. "L" pads on the left with PADCHAR, which Convert.ToChar needs as
            // exactly one character. Any other type pads on the right with spaces and ignores
            // PADCHAR. For example, columns 1–10 with MAXCHAR 6, "L", '0' and "12345678" give
            // "0000123456". An empty value is returned unpadded and takes no width, and padding
            // never shortens a value longer than the width.
            if (VALUE != "")
                VALUE = PADTYPE == "L" ? VALUE.Substring(0, VALUE.Length > MAXCHAR ? MAXCHAR : VALUE.Length).PadLeft(COL_TO - COL_FROM + 1, Convert.ToChar(PADCHAR)) :
                                         VALUE.Substring(0, VALUE.Length > MAXCHAR ? MAXCHAR : VALUE.Length).PadRight(COL_TO - COL_FROM + 1);
            return VALUE;
        }
        private string WriteSummary(string PERIOD, string CPFTYPE, DataTable dtCPF_FORMAT)
        {
            // The header is built in this order: H rows, MOA amount segments, H1 rows, then QTY
            // count segments, each group in the order DataTable.Select returns them.
            DataRow[] drW = dtCPF_FORMAT.Select("FILEDTYPE ='H'");
            string fldValue = string.Empty;

            foreach (DataRow dr in drW)
            {
                fldValue += FillPAD(Convert.ToInt32(dr["COL_FROM"]),
                                    Convert.ToInt32(dr["COL_TO"]),
                                    Convert.ToInt32(dr["MAXCHAR"]),
                                    dr["PAT_TYPE"].ToString(),
                                    dr["PAT_CHAR"].ToString(),
                                    GetData(PERIOD, CPFTYPE, null, dr["VALUETYPE"].ToString(), dr["VALUE"].ToString(), null));
            }

            //WRITE AMOUNT
            DataRow[] drM = dtCPF_FORMAT.Select("FILEDTYPE ='MOA'");

            // No employee row is passed here, so header MOA rows can only use the totals-based
            // codes (AV1, AV3–AV5, AV7–AV9, AVA, AVE, AVG). The other codes read drEmployee. AV4
            // also sets the SDFCheck session flag that GeneratePAT tests next.
            foreach (DataRow dr in drM) fldValue += GetMOA(CPFTYPE, dr["VALUE"].ToString(), null);

            DataRow[] drH1 = dtCPF_FORMAT.Select("FILEDTYPE ='H1'");

            foreach (DataRow dr in drH1)
            {
                // Without an advise code, the RFF, ALL and ADV_CODE rows are left out entirely
                // rather than written blank.
                if ((Advisecode == "" && dr["VALUE"].ToString() == "RFF")
                    || (Advisecode == "" && dr["VALUE"].ToString() == "ALL")
                    || (Advisecode == "" && dr["VALUE"].ToString() == "ADV_CODE")) continue;
                fldValue += FillPAD(Convert.ToInt32(dr["COL_FROM"]),
                                    Convert.ToInt32(dr["COL_TO"]),
                                    Convert.ToInt32(dr["MAXCHAR"]),
                                    dr["PAT_TYPE"].ToString(),
                                    dr["PAT_CHAR"].ToString(),
                                    GetData(PERIOD, CPFTYPE, null, dr["VALUETYPE"].ToString(), dr["VALUE"].ToString(), null));
            }
            DataRow[] drFund = dtCPF_FORMAT.Select("FILEDTYPE ='QTY'");

            // Each QTY segment is followed by a line break; GetQTY returns an empty string for an
            // unknown code, and that still adds a line break.
            foreach (DataRow dr in drFund) fldValue += GetQTY(CPFTYPE, dr["VALUE"].ToString()) + Environment.NewLine;

            return fldValue;
        }

        /// <summary>
        /// Handling Amount
        /// </summary>
        /// <param name="CPFTYPE"></param>
        /// <param name="MOATYPE"></param>
        /// <returns></returns>
        private string GetMOA(string CPFTYPE, string MOATYPE, DataRow drEmployee)
        {
            // Each segment is "MOA" padded to 5 characters, then the code followed by the amount,
            // cut to 18 characters and right-padded to 250, then a line break. Most codes yield
            // nothing when their amount is zero, so zero amounts are absent from the file. AV1,
            // AV2 and AVC are always written. Codes not listed return an empty string.
            string returnValue = string.Empty;

            switch (MOATYPE)
            {
                case "AV1":
                    // The header amount is rounded to a whole number by {0:0}, while the other
                    // codes keep two decimals. For example, totCPF 1000 and totVol 100 give
                    // "AV1900".
                    returnValue = FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0}", CPFTYPE == "CPFACCNO" ? totCPF - totVol : totVol)) + Environment.NewLine;
                    break;
                case "AV2":
                    returnValue = CPFTYPE == "CPFVOLACC" ?
                              FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0}", (Double)(drEmployee["VolCPF"]))) + Environment.NewLine
                              : FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0}", Math.Abs((Double)drEmployee["Total_CPF"] - (Double)drEmployee["VolCPF"]))) + Environment.NewLine;
                    break;
                case "AV3":
                    // This segment appears only when a COMC factor was supplied and the scaled
                    // COMC total is positive.
                    returnValue = ((CChestFactor != 0.00M) && (totCOMC > 0.00M)) ? FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0.00}", totCOMC)) + Environment.NewLine : string.Empty;
                    break;
                case "AV4":
                    returnValue = (totSDF != 0.00M) ? FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0.00}", totSDF)) + Environment.NewLine : string.Empty;
                    // The session flag records whether an SDF amount was written, and it lets
                    // GeneratePAT produce a file even when no employee rows exist.
                    if (totSDF != 0.00M) HttpContext.Current.Session["SDFCheck"] = true; else HttpContext.Current.Session["SDFCheck"] = false;
                    break;
                case "AV5":
                    returnValue = (totMOSQ != 0.00M) ? FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0.00}", totMOSQ)) + Environment.NewLine : string.Empty;
                    break;
                case "AV6":
                    returnValue = (Convert.ToDecimal(drEmployee["MOSQ"])) != 0.00M ? FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(drEmployee["MOSQ"])))) + Environment.NewLine : string.Empty;
                    break;
                case "AV7":
                    returnValue = (totFWL) != 0.00M ? FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0.00}", totFWL)) + Environment.NewLine : string.Empty;
                    break;
                case "AV8":
                    returnValue = (Math.Abs(FWL_Late)) != 0.00M ? FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0.00}", Math.Abs(FWL_Late))) + Environment.NewLine : string.Empty;
                    break;
                case "AV9":
                    returnValue = (Math.Abs(CPF_Late)) != 0.00M ? FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0.00}", Math.Abs(CPF_Late))) + Environment.NewLine : string.Empty;
                    break;
                case "AVA":
                    // This reads dtTotalAmt's first row directly rather than the totSINDA field,
                    // so the totals row must exist; GeneratePAT returns before the header when it
                    // does not. AVE and AVG do the same for CDAC and EUCF.
                    returnValue = (Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totSINDA"]))) != 0.00M ? FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totSINDA"])))) + Environment.NewLine : string.Empty;
                    break;
                case "AVB":
                    returnValue = Math.Abs(Convert.ToDecimal(drEmployee["SINDA"])) != 0.00M ? FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(drEmployee["SINDA"])))) + Environment.NewLine : string.Empty;
                    break;
                case "AVC":
                    // The ordinary-wage segment is always written, with negative wages written as
                    // 0.00.
                    returnValue = FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0.00}", Convert.ToDecimal(drEmployee["CPFOWWAGE"]) < 0.00M ? 0.00M : Convert.ToDecimal(drEmployee["CPFOWWAGE"]))) + Environment.NewLine;
                    break;
                case "AVD":
                    // The additional-wage segment is omitted when zero, and a negative value is
                    // written as 0.00.
                    returnValue = Math.Abs(Convert.ToDecimal(drEmployee["CPFAWWAGE"])) != 0.00M ? FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0.00}", Convert.ToDecimal(drEmployee["CPFAWWAGE"]) < 0.00M ? 0.00M : Convert.ToDecimal(drEmployee["CPFAWWAGE"]))) + Environment.NewLine : string.Empty;
                    break;
                case "AVE":
                    returnValue = (Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totCDAC"]))) != 0.00M ? FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totCDAC"])))) + Environment.NewLine : string.Empty;
                    break;
                case "AVF":
                    returnValue = Math.Abs(Convert.ToDecimal(drEmployee["CDAC"])) != 0.00M ? FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(drEmployee["CDAC"])))) + Environment.NewLine : string.Empty;
                    break;
                case "AVG":
                    returnValue = (Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totEUCF"]))) != 0.00M ? FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totEUCF"])))) + Environment.NewLine : string.Empty;
                    break;
                case "AVH":
                    returnValue = Math.Abs(Convert.ToDecimal(drEmployee["EUCF"])) != 0.00M ? FillPAD(1, 5, 5, "R", "", "MOA") + FillPAD(6, 255, 18, "R", "", MOATYPE + string.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(drEmployee["EUCF"])))) + Environment.NewLine : string.Empty;
                    break;
            }

            return returnValue;
        }

        private string GetQTY(string CPFTYPE, string QTYTYPE)
        {
            // Each segment is "QTY" padded to 5 characters, then the code followed by the employee
            // count for its paycode, cut to 8 characters. The count comes from dtFundCount, and
            // "0" is used when the paycode has no row. For example, "SIN" with 3 SINDA employees
            // gives "SIN3". The original casing of the code is written, even though matching is
            // case-insensitive.
            string returnValue = string.Empty;

            switch (QTYTYPE.ToUpper())
            {
                case "MUS":

                    returnValue = FillPAD(1, 5, 5, "R", "", "QTY") + FillPAD(6, 255, 8, "R", "", QTYTYPE + (dbconn.dbDataSet.Tables["dtFundCount"].Rows.Count > 0 && dbconn.dbDataSet.Tables["dtFundCount"].Select("PAYCODE='MOSQ'").Length > 0 ? dbconn.dbDataSet.Tables["dtFundCount"].Select("PAYCODE='MOSQ'")[0]["RecCount"].ToString() : "0"));
                    break;
                case "SHA":
                    returnValue = FillPAD(1, 5, 5, "R", "", "QTY") + FillPAD(6, 255, 8, "R", "", QTYTYPE + (dbconn.dbDataSet.Tables["dtFundCount"].Rows.Count > 0 && dbconn.dbDataSet.Tables["dtFundCount"].Select("PAYCODE='COMC'").Length > 0 ? dbconn.dbDataSet.Tables["dtFundCount"].Select("PAYCODE='COMC'")[0]["RecCount"].ToString() : "0"));
                    break;
                case "SIN":
                    returnValue = FillPAD(1, 5, 5, "R", "", "QTY") + FillPAD(6, 255, 8, "R", "", QTYTYPE + (dbconn.dbDataSet.Tables["dtFundCount"].Rows.Count > 0 && dbconn.dbDataSet.Tables["dtFundCount"].Select("PAYCODE='SINDA'").Length > 0 ? dbconn.dbDataSet.Tables["dtFundCount"].Select("PAYCODE='SINDA'")[0]["RecCount"].ToString() : "0"));
                    break;
                case "ECF":
                    returnValue = FillPAD(1, 5, 5, "R", "", "QTY") + FillPAD(6, 255, 8, "R", "", QTYTYPE + (dbconn.dbDataSet.Tables["dtFundCount"].Rows.Count > 0 && dbconn.dbDataSet.Tables["dtFundCount"].Select("PAYCODE='EUCF'").Length > 0 ? dbconn.dbDataSet.Tables["dtFundCount"].Select("PAYCODE='EUCF'")[0]["RecCount"].ToString() : "0"));
                    break;
                case "CDA":
                    returnValue = FillPAD(1, 5, 5, "R", "", "QTY") + FillPAD(6, 255, 8, "R", "", QTYTYPE + (dbconn.dbDataSet.Tables["dtFundCount"].Rows.Count > 0 && dbconn.dbDataSet.Tables["dtFundCount"].Select("PAYCODE='CDAC'").Length > 0 ? dbconn.dbDataSet.Tables["dtFundCount"].Select("PAYCODE='CDAC'")[0]["RecCount"].ToString() : "0"));
                    break;
            }

            return returnValue;
        }

        private string WriteDetailExitingEmp(string PERIOD, string CPFTYPE, string EMP_STATUS, DataTable dtCPF_FORMAT, DataRow drEmployee, string version)
        {
            string fldValue = string.Empty;

            // For existing employees, the per-employee MOA segments come first, then the D rows;
            // GeneratePAT routes leavers and employees with CPF here.
            DataRow[] drDM = dtCPF_FORMAT.Select("FILEDTYPE ='DMOA'");

            foreach (DataRow dr in drDM) fldValue += GetMOA(CPFTYPE, dr["VALUE"].ToString(), drEmployee);

            DataRow[] drD = dtCPF_FORMAT.Select("FILEDTYPE ='D'");

            foreach (DataRow dr in drD)
            {
                fldValue += FillPAD(Convert.ToInt32(dr["COL_FROM"]),
                                    Convert.ToInt32(dr["COL_TO"]),
                                    Convert.ToInt32(dr["MAXCHAR"]),
                                    dr["PAT_TYPE"].ToString(),
                                    dr["PAT_CHAR"].ToString(),
                                    GetData(PERIOD, CPFTYPE, EMP_STATUS, dr["VALUETYPE"].ToString(), dr["VALUE"].ToString(), drEmployee, version));
            }
          
            //Write Date 
            if (!string.IsNullOrEmpty(drEmployee["TERMINATION_DATE"].ToString()) && (EMP_STATUS == "L" || EMP_STATUS == "Z"))
            {
                // D1 rows, such as the termination date segment, are added only for status L or Z
                // with a non-empty termination date; a DBNull date renders as "" and is skipped.
                DataRow[] drD1 = dtCPF_FORMAT.Select("FILEDTYPE ='D1'");
                foreach (DataRow dr in drD1)
                {
                    fldValue += FillPAD(Convert.ToInt32(dr["COL_FROM"]),
                                       Convert.ToInt32(dr["COL_TO"]),
                                       Convert.ToInt32(dr["MAXCHAR"]),
                                       dr["PAT_TYPE"].ToString(),
                                       dr["PAT_CHAR"].ToString(),
                                       GetData(PERIOD, CPFTYPE, EMP_STATUS, dr["VALUETYPE"].ToString(), dr["VALUE"].ToString(), drEmployee, version));
                }
            }

            return fldValue;

        }

        private string WriteDetailNewEmp(string PERIOD, string CPFTYPE, string EMP_STATUS, DataTable dtCPF_FORMAT, DataRow drEmployee, string version)
        {
            string fldValue = string.Empty;

            // For new employees the D rows come before the MOA segments, the reverse of
            // WriteDetailExitingEmp, and they receive a null status instead of EMP_STATUS.
            DataRow[] drD = dtCPF_FORMAT.Select("FILEDTYPE ='D'");

            foreach (DataRow dr in drD)
            {
                fldValue += FillPAD(Convert.ToInt32(dr["COL_FROM"]),
                                    Convert.ToInt32(dr["COL_TO"]),
                                    Convert.ToInt32(dr["MAXCHAR"]),
                                    dr["PAT_TYPE"].ToString(), 
                                    dr["PAT_CHAR"].ToString(),
                                    GetData(PERIOD, CPFTYPE, null, dr["VALUETYPE"].ToString(), dr["VALUE"].ToString(), drEmployee, version));
            }

            DataRow[] drDM = dtCPF_FORMAT.Select("FILEDTYPE ='DMOA'");

            foreach (DataRow dr in drDM) fldValue += GetMOA(CPFTYPE, dr["VALUE"].ToString(), drEmployee);

            //WRITE DATE IF RESIGN


            if (!string.IsNullOrEmpty(drEmployee["TERMINATION_DATE"].ToString()) && (EMP_STATUS == "L" || EMP_STATUS == "Z"))
            {
                DataRow[] drD1 = dtCPF_FORMAT.Select("FILEDTYPE ='D1'");
                foreach (DataRow dr in drD1)
                {
                    fldValue += FillPAD(Convert.ToInt32(dr["COL_FROM"]),
                                       Convert.ToInt32(dr["COL_TO"]),
                                       Convert.ToInt32(dr["MAXCHAR"]),
                                       dr["PAT_TYPE"].ToString(),
                                       dr["PAT_CHAR"].ToString(),GetData(PERIOD, CPFTYPE, EMP_STATUS, dr["VALUETYPE"].ToString(), dr["VALUE"].ToString(), drEmployee, version));
                }
            }

            return fldValue;
        }

        private string WriteFooter(DataTable dtCPF_FORMAT)
        {
            string fldValue = string.Empty;

            // Footer rows get no period, type or row. A TOTALAMOUNT or TOTAMT cell here therefore
            // takes the non-CPFACCNO formula, totVol + |CPF_Late|, and CPFREFNO returns VOLCPFACC.
            DataRow[] drF = dtCPF_FORMAT.Select("FILEDTYPE='F'");
            foreach (DataRow dr in drF)
            {
                fldValue += FillPAD(Convert.ToInt32(dr["COL_FROM"]),
                                    Convert.ToInt32(dr["COL_TO"]),
                                    Convert.ToInt32(dr["MAXCHAR"]),
                                    dr["PAT_TYPE"].ToString(),
                                    dr["PAT_CHAR"].ToString(),
                                    GetData(null, null, null, dr["VALUETYPE"].ToString(), dr["VALUE"].ToString(), null));
            }
            return fldValue;
        }

        #region PAL Generate
        private string WritePALSummary(string PERIOD, string CPFTYPE, DataTable dtCPF_FORMAT)
        {
            string fldValue = string.Empty;

            DataRow[] drW = dtCPF_FORMAT.Select("FILEDTYPE ='H'");

            foreach (DataRow dr in drW)
            {
                fldValue += FillPAD(Convert.ToInt32(dr["COL_FROM"]),
                                    Convert.ToInt32(dr["COL_TO"]),
                                    Convert.ToInt32(dr["MAXCHAR"]),
                                    dr["PAT_TYPE"].ToString(),
                                    dr["PAT_CHAR"].ToString(),
                                    GetData(PERIOD, CPFTYPE, null, dr["VALUETYPE"].ToString(), dr["VALUE"].ToString(), null));
            }

            fldValue += WriteLineInfo(PERIOD, CPFTYPE, "01", dtCPF_FORMAT) +
                        (
                            CPFTYPE == "CPFACCNO" ?
                                (
                                  (totMOSQ > 0.00M ? WriteLineInfo(PERIOD, CPFTYPE, "02", dtCPF_FORMAT) : "") +
                                  (totSINDA > 0.00M ? WriteLineInfo(PERIOD, CPFTYPE, "03", dtCPF_FORMAT) : "") +
                                  (totCDAC > 0.00M ? WriteLineInfo(PERIOD, CPFTYPE, "04", dtCPF_FORMAT) : "") +
                                  (totEUCF > 0.00M ? WriteLineInfo(PERIOD, CPFTYPE, "05", dtCPF_FORMAT) : "") +
                                  (CPF_Late > 0.00M ? WriteLineInfo(PERIOD, CPFTYPE, "07", dtCPF_FORMAT) : "") +
                                  (!FWL_Exclude ? WriteLineInfo(PERIOD, CPFTYPE, "08", dtCPF_FORMAT) : "") +
                                  (FWL_Adi > 0.00M ? WriteLineInfo(PERIOD, CPFTYPE, "09", dtCPF_FORMAT) : "") +
                                  (totCOMC > 0.00M ? WriteLineInfo(PERIOD, CPFTYPE, "10", dtCPF_FORMAT) : "") +
                                  (totSDF > 0.00M ? WriteLineInfo(PERIOD, CPFTYPE, "11", dtCPF_FORMAT) : "")
                                )
                            : ""
                        );

            return fldValue;
        }

        private string WriteLineInfo(string PERIOD, string CPFTYPE, string LineNo, DataTable dtCPF_FORMAT)
        {
            #region ORIGINAL
            // Each fund line starts with a line break and renders the HD rows. LINENO gives the
            // two-digit number, FUNDAMT the line's amount in cents, and FUNDCOUNT the employee
            // count. Any other keyword goes through GetData.
            DataRow[] drHD = dtCPF_FORMAT.Select("FILEDTYPE ='HD'");
            string fldValue = Environment.NewLine;
            foreach (DataRow dr in drHD)
            {
                if (dr["VALUE"].ToString() == "LINENO")
                    fldValue += FillPAD(Convert.ToInt32(dr["COL_FROM"]), Convert.ToInt32(dr["COL_TO"]), Convert.ToInt32(dr["MAXCHAR"]), dr["PAT_TYPE"].ToString(), dr["PAT_CHAR"].ToString(), LineNo);
                else if (dr["VALUE"].ToString() == "FUNDAMT")
                    fldValue += FillPAD(Convert.ToInt32(dr["COL_FROM"]),
                                            Convert.ToInt32(dr["COL_TO"]),
                                            Convert.ToInt32(dr["MAXCHAR"]),
                                            dr["PAT_TYPE"].ToString(),
                                            dr["PAT_CHAR"].ToString(),
                                            GetFUNDAMT(CPFTYPE, LineNo));
                else if (dr["VALUE"].ToString() == "FUNDCOUNT")
                    fldValue += FillPAD(41, 150, 7, "R", "",
                                            FillPAD(Convert.ToInt32(dr["COL_FROM"]),
                                                    Convert.ToInt32(dr["COL_TO"]),
                                                    Convert.ToInt32(dr["MAXCHAR"]),
                                                    dr["PAT_TYPE"].ToString(),
                                                    dr["PAT_CHAR"].ToString(),
                                                    GetFUNDCOUNT(LineNo)));
                else
                    fldValue += FillPAD(Convert.ToInt32(dr["COL_FROM"]),
                                        Convert.ToInt32(dr["COL_TO"]),
                                        Convert.ToInt32(dr["MAXCHAR"]),
                                        dr["PAT_TYPE"].ToString(),
                                        dr["PAT_CHAR"].ToString(),
                                        GetData(PERIOD, CPFTYPE, null, dr["VALUETYPE"].ToString(), dr["VALUE"].ToString(), null));
            }
            #endregion
            return fldValue;
        }

        private string GetFUNDAMT(string CPFTYPE, string LineNo)
        {
            string returnValue = string.Empty;
            switch (LineNo)
            {
                case "01":
                    returnValue += CPFTYPE == "CPFACCNO" ? Math.Truncate((Math.Abs(totCPF) - totVol) * 100).ToString() : Math.Truncate(totVol * 100).ToString();
                    break;
                case "02":
                    returnValue = Math.Truncate(Math.Abs(totMOSQ) * 100).ToString();
                    break;
                case "03":
                    returnValue = Math.Truncate(Math.Abs(totSINDA) * 100).ToString();
                    break;
                case "04":
                    returnValue = Math.Truncate(Math.Abs(totCDAC) * 100).ToString();
                    break;
                case "05":
                    returnValue = Math.Truncate(Math.Abs(totEUCF) * 100).ToString();
                    break;
                case "06":
                    returnValue = Math.Truncate(Math.Abs(0.00) * 100).ToString();
                    break;
                case "07":
                    returnValue = Math.Truncate(Math.Abs(CPF_Late) * 100).ToString();
                    break;
                case "08":
                    // The amount is truncated to cents. totFWL
                    // already includes FWL_Adi unless FWL is excluded.
                    returnValue = Math.Truncate(Math.Abs(totFWL) * 100).ToString();
                    break;
                case "09":
                    returnValue = Math.Truncate(Math.Abs(FWL_Adi) * 100).ToString();
                    break;
                case "10":
                    returnValue = Math.Truncate(Math.Abs(totCOMC) * 100).ToString();
                    break;
                case "11":
                    // totSDF is already floored at load, so the Floor here does not change it;
                    // 12.80 loaded as 12 gives "1200".
                    returnValue = Math.Truncate(Convert.ToDecimal(Math.Floor(Math.Abs(totSDF)) * 100)).ToString();
                    break;
            }
            return returnValue;
        }


        private string GetFUNDCOUNT(string LineNo)
        {
            string returnValue = string.Empty;
            switch (LineNo)
            {
                case "01": returnValue = "0"; break;
                case "02": returnValue = "MOSQ"; break;
                case "03": returnValue = "SINDA"; break;
                case "04": returnValue = "CDAC"; break;
                case "05": returnValue = "EUCF"; break;
                case "10": returnValue = "COMC"; break;

            }
            returnValue = dbconn.dbDataSet.Tables["dtFundCount"].Select("PAYCODE='" + returnValue + "'").Length > 0 ?
                                                                       dbconn.dbDataSet.Tables["dtFundCount"].Select("PAYCODE='" + returnValue + "'")[0]["RecCount"].ToString() : "0";

            return returnValue;

        }
        private string GetPAYCODEIDX(DataRow drEmployee)
        {
            string returnValue = string.Empty;
            if (Line == 1) returnValue = "01";
            else if (drEmployee["PAYCODE"].ToString().Trim() == "MOSQ") returnValue = "02";
            else if (drEmployee["PAYCODE"].ToString().Trim() == "SINDA") returnValue = "03";
            else if (drEmployee["PAYCODE"].ToString().Trim() == "CDAC") returnValue = "04";
            else if (drEmployee["PAYCODE"].ToString().Trim() == "EUCF") returnValue = "05";

            return returnValue;
        }
        private string WritePALDetail(string PERIOD, string CPFTYPE, string EMP_STATUS, DataTable dtCPF_FORMAT, DataRow drEmployee, string version)
        {
            #region ORIGINAL
            DataRow[] drD = dtCPF_FORMAT.Select("FILEDTYPE ='D'");
            // Each detail row starts on a new line.
            string fldValue = Environment.NewLine;

            foreach (DataRow dr in drD)
            {
                // On fund rows the status column is replaced by a single space, whatever its
                // width.
                if (dr["VALUE"].ToString() == "EMPSTATUS" && Line == 2) fldValue += " ";
                else if (dr["VALUE"].ToString() == "PAYCODEIDX")
                    fldValue += FillPAD(Convert.ToInt32(dr["COL_FROM"]),
                                    Convert.ToInt32(dr["COL_TO"]),
                                    Convert.ToInt32(dr["MAXCHAR"]),
                                    dr["PAT_TYPE"].ToString(),
                                    dr["PAT_CHAR"].ToString(),
                                    GetPAYCODEIDX(drEmployee));
                else if (dr["VALUE"].ToString() == "EMP_NAME" && version == "N")
                    fldValue += FillPAD(Convert.ToInt32(dr["COL_FROM"]),
                                    Convert.ToInt32(dr["COL_TO"]),
                                    66,
                                    dr["PAT_TYPE"].ToString(),
                                    dr["PAT_CHAR"].ToString(),
                                    GetData(PERIOD, CPFTYPE, EMP_STATUS, dr["VALUETYPE"].ToString(), dr["VALUE"].ToString(), drEmployee, version));
                else
                    fldValue += FillPAD(Convert.ToInt32(dr["COL_FROM"]),
                                Convert.ToInt32(dr["COL_TO"]),
                                Convert.ToInt32(dr["MAXCHAR"]),
                                dr["PAT_TYPE"].ToString(),
                                dr["PAT_CHAR"].ToString(),
                GetData(PERIOD, CPFTYPE, EMP_STATUS, dr["VALUETYPE"].ToString(), dr["VALUE"].ToString(), drEmployee, version));
            }
            #endregion
            return fldValue;
        }

        private string WritePALFooter(string PERIOD, string CPFTYPE, DataTable dtCPF_FORMAT)
        {
            DataRow[] drF = dtCPF_FORMAT.Select("FILEDTYPE ='F'");
            // The footer starts on its own line; GeneratePAL then cuts and pads the whole result,
            // including this line break, to 152 characters.
            string fldValue = Environment.NewLine;
            foreach (DataRow dr in drF)
            {
                fldValue += FillPAD(Convert.ToInt32(dr["COL_FROM"]),
                                Convert.ToInt32(dr["COL_TO"]),
                                Convert.ToInt32(dr["MAXCHAR"]),
                                dr["PAT_TYPE"].ToString(),
                                dr["PAT_CHAR"].ToString(),
                GetData(PERIOD, CPFTYPE, null, dr["VALUETYPE"].ToString(), dr["VALUE"].ToString(), null));
            }
            return fldValue;
        }

        #endregion

        /// <summary>
        /// To export the CPF file
        /// </summary>
        /// <param name="CPFTYPE"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public string GeneratePAT(string CPFTYPE, string period, string cpfrefrence, string volaccno, string companycode, decimal cpflate, decimal fwllate, decimal fwladd, string advisecode, string dateidentifer, decimal cchestfactor, bool fwlexclude, string version)
        {
            #region PUBLIC VARIABLE INITIALIZATION
            // The entry method copies its arguments into fields because GetData, GetMOA and
            // GetCompanyName read them rather than taking parameters.
            CPF_Late = cpflate;
            FWL_Late = fwllate;
            FWL_Adi = fwladd;
            Advisecode = advisecode;
            Date_identifer = dateidentifer;
            CChestFactor = cchestfactor;
            FWL_Exclude = fwlexclude;
            CPFREFRENCENO = cpfrefrence;
            VOLCPFACC = volaccno;
            COMPANYCODE = companycode;
            #endregion
            // This connection is closed and replaced inside GetCPF_FORMAT before any query uses
            // it.
            dbconn = new DbConnect();
            dbconn.OpenConnection();
            BaseAdapter q = new BaseAdapter();
            // A setup value of "COM" selects by company code. Otherwise the selection is the CPF
            // reference number, filtered on the voluntary account column for CPFVOLACC and on the
            // reference column for other types.
            string HasEmpOrCompSelectionType = q.LoadSetupParam("employer_cpf_by", "ePayroll");
            string EmpType = HasEmpOrCompSelectionType == "COM" ? "COM" : CPFTYPE=="CPFVOLACC" ? "VOL" : "REF";
            Selection = HasEmpOrCompSelectionType == "COM" ? COMPANYCODE : CPFREFRENCENO;

            // The layout is "PAT" for CPFACCNO and "PATVOL" otherwise. If it fails to load, the
            // method returns whatever FileWriterProcess already holds, which is null on a new
            // instance.
            if (GetCPF_FORMAT(CPFTYPE == "CPFACCNO" ? "PAT" : "PATVOL"))
            {
                GetTotalAmount(period, Selection, EmpType);
                GetFundCount(period, Selection, EmpType);

                if (dbconn.dbDataSet.Tables["dtTotalAmt"].Rows.Count>0)
                {
                    totCPF = Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totCPF"]);
                    totVol = Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totVolCPF"]);
                    // The COMC sum is scaled by the factor, so 50 with a factor of 0.5 gives 25.
                    // SDF is floored to whole units, so 12.80 becomes 12. FWL gets FWL_Adi added
                    // unless it is excluded.
                    totCOMC = Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totCOMC"]) * CChestFactor);
                    totSDF = Math.Floor(Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totSDF"])));
                    totMOSQ = Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totMOSQ"]));
                    totFWL = fwlexclude ? 0.00M : Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totFWL"])) + FWL_Adi;
                    totSINDA = Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totSINDA"]));
                    totCDAC = Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totCDAC"]));
                    totEUCF = Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totEUCF"]));
                }
                else
                {
                    // With no totals row there is nothing to pay, so no file is produced.
                    dbconn.CloseConnection();
                    return null;
                }

                GetCPFEmployee(CPFTYPE, period, Selection, EmpType);
                CompanyName = GetCompanyName(CPFTYPE, CPFTYPE == "CPFACCNO" ? CPFREFRENCENO : VOLCPFACC);

                //Read All Employee Status
                PayrollRunAdapter psa = new PayrollRunAdapter();
                psa.OpenDB();
                // The flag is reset before the header so that only this run's AV4 segment can set
                // it.
                HttpContext.Current.Session["SDFCheck"] = false;

                string headerValue = WriteSummary(period, CPFTYPE, dbconn.dbDataSet.Tables["dtCPF_FORMAT"]);
                string fldValueEmp = string.Empty;
                string fldValueNew = string.Empty;

                // The method returns null when no employee qualifies and no SDF amount was
                // written; a header-only file with SDF is still produced.
                if (dbconn.dbDataSet.Tables["dtCPFEmployee"].Rows.Count == 0 && !Convert.ToBoolean(HttpContext.Current.Session["SDFCheck"]))
                {
                    psa.CloseDB();
                    dbconn.CloseConnection();
                    return null;
                }

                if (dbconn.dbDataSet.Tables["dtCPFEmployee"].Rows.Count > 0)
                {
                    // Routing depends on the status each employee has in the period. E, L, Z and S
                    // go to the existing section. Other statuses except N and O go there only when
                    // Total_CPF is non-zero. For CPFACCNO, N and O go to the new-employee section.
                    // For the voluntary type, only N is added, to the existing section.
                    for (int i = 0; i < dbconn.dbDataSet.Tables["dtCPFEmployee"].Rows.Count; i++)
                    {
                        string EmpStatus = psa.FindEmployeeStatus(false, period, null, dbconn.dbDataSet.Tables["dtCPFEmployee"].Rows[i]["EMP_NO"].ToString().Trim());
                        DataRow dr = dbconn.dbDataSet.Tables["dtCPFEmployee"].Rows[i];
                        if (EmpStatus == "E" || EmpStatus == "L" || EmpStatus == "Z" || EmpStatus == "S")
                        {
                            fldValueEmp += WriteDetailExitingEmp(period, CPFTYPE, EmpStatus, dbconn.dbDataSet.Tables["dtCPF_FORMAT"], dr, version);
                        }
                        else if (EmpStatus != "N" && EmpStatus != "O" && Convert.ToDecimal(dr["Total_CPF"]) != 0.00M)
                        {
                            //no employee working but with total_cpf value get from p_htrx file
                            fldValueEmp += WriteDetailExitingEmp(period, CPFTYPE, EmpStatus, dbconn.dbDataSet.Tables["dtCPF_FORMAT"], dr, version);
                        }
                        if (CPFTYPE == "CPFACCNO" && (EmpStatus == "N" || EmpStatus == "O"))
                        {
                            fldValueNew += WriteDetailNewEmp(period, CPFTYPE, EmpStatus, dbconn.dbDataSet.Tables["dtCPF_FORMAT"], dr, version);
                        }
                        if (CPFTYPE == "CPFVOLACC" && EmpStatus == "N") fldValueEmp += WriteDetailExitingEmp(period, CPFTYPE, EmpStatus, dbconn.dbDataSet.Tables["dtCPF_FORMAT"], dr, version);
                    }
                }

                // DF rows close the employee section and are rendered with no employee row.
                DataRow[] drDF = dbconn.dbDataSet.Tables["dtCPF_FORMAT"].Select("FILEDTYPE='DF'");
                foreach (DataRow dr in drDF)
                {
                    fldValueEmp += FillPAD(Convert.ToInt32(dr["COL_FROM"]),
                                     Convert.ToInt32(dr["COL_TO"]),
                                     Convert.ToInt32(dr["MAXCHAR"]),
                                     dr["PAT_TYPE"].ToString(),
                                     dr["PAT_CHAR"].ToString(),
                                     GetData(period, CPFTYPE, null, dr["VALUETYPE"].ToString(), dr["VALUE"].ToString(), null));
                }


                // The file is assembled as header, then existing employees, then a line break,
                // then new employees if any, then the footer.
                FileWriterProcess = headerValue + fldValueEmp
                                    + (String.IsNullOrEmpty(fldValueNew) ? Environment.NewLine + WriteFooter(dbconn.dbDataSet.Tables["dtCPF_FORMAT"])
                                    : Environment.NewLine + fldValueNew + WriteFooter(dbconn.dbDataSet.Tables["dtCPF_FORMAT"]));
                psa.CloseDB();
            }
            dbconn.CloseConnection();
            return FileWriterProcess;
        }

        /// <summary>
        /// To export the CPF file for PAL
        /// </summary>
        /// <param name="CPFTYPE"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public string GeneratePAL(string CPFTYPE, string period, string cpfrefrence, string volaccno, string companycode, decimal cpflate, decimal fwllate, decimal fwladd, string advisecode, decimal cchestfactor, bool fwlexclude, string version)
        {
            #region PUBLIC VARIABLE INITIALIZATION
            // Same setup as GeneratePAT, except that there is no date identifier and the layout is
            // "PAL".
            CPF_Late = cpflate;
            FWL_Late = fwllate;
            FWL_Adi = fwladd;
            Advisecode = advisecode;
            CChestFactor = cchestfactor;
            FWL_Exclude = fwlexclude;
            CPFREFRENCENO = cpfrefrence;
            VOLCPFACC = volaccno;
            COMPANYCODE = companycode;
            #endregion

            string PAL_Details = string.Empty;
            dbconn = new DbConnect();
            dbconn.OpenConnection();

            BaseAdapter q = new BaseAdapter();
            string HasEmpOrCompSelectionType = q.LoadSetupParam("employer_cpf_by", "ePayroll");
            string EmpType = HasEmpOrCompSelectionType == "COM" ? "COM" : CPFTYPE == "CPFVOLACC" ? "VOL" : "REF";
            Selection = HasEmpOrCompSelectionType == "COM" ? COMPANYCODE : CPFREFRENCENO;

            if (GetCPF_FORMAT("PAL"))
            {
                GetTotalAmount(period, Selection, EmpType);
                GetFundCount(period, Selection, EmpType);

                // Unlike GeneratePAT, an empty totals result does not stop the run, so the totals
                // fields keep their previous values.
                if (dbconn.dbDataSet.Tables["dtTotalAmt"].Rows.Count > 0)
                {
                    totCPF = Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totCPF"]);
                    totVol = Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totVolCPF"]);
                    totCOMC = Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totCOMC"]) * CChestFactor);
                    totSDF = Math.Floor(Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totSDF"])));
                    totMOSQ = Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totMOSQ"]));
                    totFWL = fwlexclude ? 0.00M : Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totFWL"])) + FWL_Adi;
                    totSINDA = Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totSINDA"]));
                    totCDAC = Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totCDAC"]));
                    totEUCF = Math.Abs(Convert.ToDecimal(dbconn.dbDataSet.Tables["dtTotalAmt"].Rows[0]["totEUCF"]));
                }
                // Before any text is built, every employee is checked. Any employee with positive
                // CPF but zero ordinary and additional wages is listed, and the method returns
                // this message instead of a file, so callers receive either file text or error
                // text.
                string ErrorEmpSalary = string.Empty;

                GetCPFEmployee(CPFTYPE, period, Selection, EmpType);
                GetFundEmployee(period, Selection, EmpType);
                CompanyName = GetCompanyName(CPFTYPE, CPFTYPE == "CPFACCNO" ? CPFREFRENCENO : VOLCPFACC);
                PayrollRunAdapter psa = new PayrollRunAdapter();
                psa.OpenDB();

                for (int i = 0; i < dbconn.dbDataSet.Tables["dtCPFEmployee"].Rows.Count; i++)
                {
                    DataRow dr = dbconn.dbDataSet.Tables["dtCPFEmployee"].Rows[i];
                    decimal Total_CPF = Convert.ToDecimal(dr["TOTAL_CPF"]);
                    decimal ORDINARYWAGE = Convert.ToDecimal(dr["CPFOWWAGE"]);
                    decimal ADDITIONALWAGE = Convert.ToDecimal(dr["CPFAWWAGE"]);
                    string EMPCODE_N = dr["EMP_NO"].ToString().Trim();

                    if (Total_CPF > 0 && ORDINARYWAGE + ADDITIONALWAGE == 0)
                    {
                        if (ErrorEmpSalary == string.Empty) ErrorEmpSalary = "\r\nInvalid CPF contribution\r\nOrdinary Wages & Additional Wages are zero value with CPF contribution is not allowed.\r\n-----------\r\n";
                        ErrorEmpSalary += "\r\n\r\nEmployee: " + EMPCODE_N + "\r\n";
                    }
                }

                if (ErrorEmpSalary != string.Empty)
                {
                    // The loaded tables are cleared before the error message is returned.
                    dbconn.dbDataSet.Tables.Clear();
                    psa.CloseDB();
                    dbconn.CloseConnection();
                    return ErrorEmpSalary;
                }

                string headerValue = WritePALSummary(period, CPFTYPE, dbconn.dbDataSet.Tables["dtCPF_FORMAT"]);

                for (int i = 0; i < dbconn.dbDataSet.Tables["dtCPFEmployee"].Rows.Count; i++)
                {
                    string EmpStatus = psa.FindEmployeeStatus(false, period, null, dbconn.dbDataSet.Tables["dtCPFEmployee"].Rows[i]["EMP_NO"].ToString().Trim());
                    DataRow dr = dbconn.dbDataSet.Tables["dtCPFEmployee"].Rows[i];
                    // Because && binds tighter than ||, an employee is skipped only when their
                    // status is "F" and the selected total (totCPF for CPFACCNO, otherwise totVol)
                    // is zero. Every other status is written.
                    if (EmpStatus != "F" || EmpStatus != "S" && (CPFTYPE == "CPFACCNO" ? totCPF : totVol) != 0.00M)
                    {
                        // Statuses Z, F and S are all written as L in the PAL detail.
                        EmpStatus = (EmpStatus == "Z" || EmpStatus == "F" || EmpStatus == "S") ? "L" : EmpStatus;
                        Line = 1;
                        headerValue += WritePALDetail(period, CPFTYPE, EmpStatus, dbconn.dbDataSet.Tables["dtCPF_FORMAT"], dr, version);

                        if (CPFTYPE == "CPFACCNO")
                        {
                            // For CPFACCNO, each employee's main row is followed by one row per
                            // fund paycode from dtFundEmployee, with Line set to 2 so the index
                            // and status columns change.
                            DataRow[] drF = dbconn.dbDataSet.Tables["dtFundEmployee"].Select("EMP_NO ='" + dr["EMP_NO"] + "'");
                            foreach (DataRow drFund in drF)
                            {
                                Line = 2;
                                headerValue += WritePALDetail(period, CPFTYPE, EmpStatus, dbconn.dbDataSet.Tables["dtCPF_FORMAT"], drFund, version);
                            }
                        }
                    }
                }

                // The header has no leading line break, and each later line starts with one, so
                // splitting on '\n' counts the lines written. The +1 adds the footer line that
                // follows. For example, a header, one fund line and two detail rows give 4 parts
                // and a LineCount of 5.
                LineCount = (headerValue.Split('\n').Length + 1);

                // The footer, including its leading line break, is cut to 150 characters and
                // padded to a width of 152.
                headerValue += FillPAD(1, 152, 150, "R", "", WritePALFooter(period, CPFTYPE, dbconn.dbDataSet.Tables["dtCPF_FORMAT"]));
                PAL_Details = headerValue;
                psa.CloseDB();
            }
            dbconn.CloseConnection();
            return PAL_Details;
        }

        #region CPF Payment Advice
        public ExcelFile CreateCPFPayAdvice(string ddlCpfAccount, BO.CpfPayment cpfpayment, BO.Query query, BO.AccessToken accesstoken)
        {
            try
            {
                // The template path is relative and is resolved against the current web request
                // with MapPath.
                string templatePath = @"../upload/reportflex/CPFAdviceReport.template.xls";
                templatePath = HttpContext.Current.Server.MapPath(templatePath);

                XlsFile Result = new XlsFile(true);
                Result.Open(templatePath);

                using (FlexCelReport Fr = new FlexCelReport())
                {
                    DataSet ds = new DataSet();
                    // When the data set is null, the template runs with no tables and no P_ADV or
                    // CPF_LABEL values.
                    ds = LoadCPFPaymentAdvice(ddlCpfAccount, cpfpayment, query, accesstoken);

                    if (ds != null)
                    {
                        Fr.AddTable(ds);
                        // P_ADV chooses "PATLINE" for the PAT advise code and "CPFPAL" for
                        // anything else, and CPF_LABEL shows "MSO" only for the MSOACCNO statutory
                        // code.
                        if (cpfpayment.AdviseCode == "PAT") Fr.SetValue("P_ADV", "PATLINE");//PAT
                        else Fr.SetValue("P_ADV", "CPFPAL");//PAL
                        if (cpfpayment.Statutory.StatutoryCode.Code == "MSOACCNO") Fr.SetValue("CPF_LABEL", "MSO");
                        else Fr.SetValue("CPF_LABEL", "CPF");
                    }
                    Fr.Run(Result);
                    return Result;
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        public DataSet LoadCPFPaymentAdvice(string ddlCpfAccount, BO.CpfPayment cpfpayment, BO.Query query, BO.AccessToken accesstoken)
        {
            Company c = new Company();
            CpfBALClient cc = new CpfBALClient();
            CompanyBALClient cm = new CompanyBALClient();
            DataSet ds;

            DataTable dtSetup;
            CPFReturnReportAdapter CPFReportAdapter = new CPFReturnReportAdapter();

            #region SET EMPLOYEE STATUS NEW DB
            dbconn = new DbConnect();
            dbconn.OpenConnection();
            // Employee statuses for the period and statutory value are regenerated on a separate
            // connection before the return data is loaded; the statutory type is passed as "VOL"
            // for CPFVOLACC and "CPF" for all others.
            bool flag = CPFReportAdapter.GenerateEmployeeStatus(ref dbconn, cpfpayment.Period.Value, cpfpayment.Statutory.TransValue, (cpfpayment.Statutory.StatutoryCode.Code == "CPFVOLACC" ? "VOL" : "CPF"));
            dbconn.CloseConnection();
            #endregion
            // The company code is the text between '[' and ']' in the account selection, so "Main
            // [C01]" gives "C01". Text without '[' makes the index lookup throw.
            c.Code = ddlCpfAccount.Replace("]", "").Split('[')[1].Trim();
            // The name and address table is copied so that it can be renamed TBLSETUP and added to
            // another data set; the template reads it under that name.
            dtSetup = cm.LoadNameandAddress123andPostalCodebyCompanyandAddressType(c, accesstoken).Tables[0].Copy();
            dtSetup.TableName = "TBLSETUP";
            BaseAdapter q = new BaseAdapter();
            string HasEmpOrCompSelectionType = q.LoadSetupParam("employer_cpf_by", "ePayroll");
            // This overwrites the caller's Statutory.Company.Code. It becomes the company code
            // when selecting by company, otherwise "VOL", "MSO" or "_REF" according to the
            // statutory code.
            cpfpayment.Statutory.Company.Code = HasEmpOrCompSelectionType == "COM" ? c.Code : (cpfpayment.Statutory.StatutoryCode.Code == "CPFVOLACC" ? "VOL" : cpfpayment.Statutory.StatutoryCode.Code == "MSOACCNO" ? "MSO" : "_REF");

            ds = cc.LoadCPFReturn(cpfpayment, query, accesstoken);
            // The last table of the loaded return is renamed CPFRPTSUMTABLE, the name the template
            // expects.
            ds.Tables[ds.Tables.Count - 1].TableName = "CPFRPTSUMTABLE";
            ds.Tables.Add(dtSetup);
            return ds;
        }
        #endregion

    }
}
