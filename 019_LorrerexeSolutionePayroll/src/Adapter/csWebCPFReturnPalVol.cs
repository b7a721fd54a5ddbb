/*
 * Builds a fixed-width CPF return text file and, separately, a spreadsheet payment-advice report.
 * ProcessFile copies its arguments into fields and builds per-user temporary tables of the
 * period's transactions, in-scope employees and year-to-date wages. It then appends a header, a
 * summary line, employee detail lines and a footer to FileWriterProcess and returns that text.
 * Each line's layout comes from OUTDSKCPF_D rows with code CPFPAL, grouped by FieldType prefix H,
 * S, D or F. Totals set by CountSumProcess and the line counter totRec are shared fields that
 * later steps read, so that order is required. CreateCPFPayAdvice fills an Excel template from
 * LoadCPFPaymentAdvice's data set.
 */
using System;
using System.Data;
using System.Web;
using System.Globalization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CpfService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;

namespace Lorrerex.eSolution.ePayroll.Adapter
{	
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// Builds the CPF PAL / voluntary submission file and the CPF payment advice report.
    /// </summary>
    public class csWebCPFReturnPalVol
    {
 
        /// <summary>
        /// Payroll period read from the session key period_selection. It is compared with PERIOD
        /// columns, and its first four and first six characters are cut out as the levy year and
        /// the period, so it must hold at least six characters.
        /// </summary>
        protected  string   logonperiod;
        /// <summary>
        /// Text of the output file under construction. Each generator appends one line ending in
        /// CRLF, ProcessFile resets it to empty at the start of a run, and the finished text is
        /// what ProcessFile returns.
        /// </summary>
        protected string FileWriterProcess ;
        /// <summary>
        /// Last SQL text built by the GetSQLQuery methods. Because these are instance fields, each
        /// call overwrites the text left by the previous one.
        /// </summary>
        protected string sqlEmpTrx , sqlEmpAlw;
        /// <summary>
        /// Run settings copied from ProcessFile's arguments. CPF_TYPE chooses between the MSOACCNO
        /// and CPFVOLACC account filters and amounts. saccno and sComCode are quote-escaped before
        /// they are spliced into SQL. volaccno is printed in EMP fields and its length decides the
        /// file format.
        /// </summary>
        protected string CPF_TYPE, sacctype, saccno, volaccno, sComCode;
        /// <summary>
        /// Set by GetIsNewFileType. When true, header, summary, detail and footer lines are padded
        /// to 150 characters. The summary line and each employee's main detail line are written
        /// only in this mode.
        /// </summary>
        protected bool isNewFileType = false;
        /// <summary>
        /// Number of lines written so far. GenCPFreturnHeader resets it to zero and every writer
        /// adds one per line. GenCPFreturnFooter increments it before rendering, so the TCNT field
        /// printed in the footer includes the footer line itself.
        /// </summary>
        protected int totRec = 0;
        /// <summary>
        /// Absolute total of pay code ANLV_BAL, employer plus employee, taken from the totals
        /// query. It becomes the summary amount and the amount paid when CPF_TYPE is MSO.
        /// </summary>
        protected decimal totMSO = 0;
        /// <summary>
        /// Summary amounts in currency units. processLine prints them as value × 100 truncated, so
        /// 12.345 prints as 1234. totCPF comes from the VOLCPF total, while InitVar seeds totCPFp
        /// and totFWLp from the web interest inputs.
        /// </summary>
        protected decimal totCPF = 0, totCPFp = 0, totFWL = 0, totFWLp = 0, totSDF = 0;
        /// <summary>
        /// Per-category totals copied from the totals query as absolute values. totMBMF holds the
        /// MOSQ total, totECF the EUCF total, and totCC the COMC total already multiplied by the
        /// commission factor in SQL.
        /// </summary>
        protected decimal totMBMF = 0, totSinda = 0, totCdac = 0, totECF = 0, totCC = 0;
        /// <summary>
        /// Distinct-employee counts for the same categories, printed by processLine's DCNT fields.
        /// They are held as decimals and printed with Convert.ToString before zero padding, so a
        /// count of 3 in a width of 5 prints as 00003.
        /// </summary>
        protected decimal noMBMF = 0, noSinda = 0, noCdac = 0, noECF = 0, noCC = 0;
        /// <summary>
        /// Raw strings from the web form, copied in ProcessFile. InitVar and GetSQLQueryTotal
        /// convert them; InitVar uses Convert.ToDecimal, which follows the current culture and
        /// throws on text that is not a number.
        /// </summary>
        protected string sWebNumAddFWLValue, sWebNumCommFactorValue, sWebNumInterestFWLValue, sWebNumInterestCPFContValue, sWebNumFWLLateValue, sWebNumCPFLateValue, sWebNumAdviseCodeValue, sWebNumChestFactorValue;
        /// <summary>
        /// Set by InitVar. AdditionFWL is the additional-FWL input rounded to two decimal places.
        /// </summary>
        protected decimal nFactor = 0, AdditionFWL = 0;
        /// <summary>
        /// Width of the field currently being built, computed as Col_To - Col_From + 1, so columns
        /// 21 to 32 give 12. processLine and GenCPFReturnDetail share this field and overwrite it
        /// for every layout row.
        /// </summary>
        protected int FieldSizeValue = 0;
        /// <summary>
        /// totAmtPaid is set by CountSumProcess to totMSO or totCPF, and the footer's TAMT field
        /// prints it in cents. tot is the amount behind advice code 06.
        /// </summary>
        protected decimal tot = 0, totAmtPaid = 0;
        /// <summary>
        /// Detail line under construction. GenCPFReturnDetail appends each field to it and clears
        /// it after each line is written.
        /// </summary>
        protected string Str1 = "";
        protected bool Include = false;
        protected string tmp = "";
        /// <summary>
        /// Scratch amount in cents, or a count, for the field being built. getStrDiskFormula resets
        /// it to zero for every D-type field.
        /// </summary>
        protected decimal tmpNo = 0;
        /// <summary>
        /// Advice code printed by MTH fields. ProcessFile, GenCPFReturnDetail, GenCPFreturnFooter
        /// and getStrDiskFormula all assign it.
        /// </summary>
        protected string ACode = "";
        /// <summary>
        /// When true, ProcessFile also writes detail lines for employees with status F or S whose
        /// TOTAL_CPF is zero.
        /// </summary>
        protected bool ISFUND = false;

        /// <summary>
        /// Copied from ProcessFile's isFWLExclude argument. When true, processLine prints a zero
        /// amount for advice code 08.
        /// </summary>
        protected bool isExcludeFWL;
        protected string sddlDateID;

        /// <summary>
        /// Connection token fetched from csReportFlex in each ProcessFile call. The temp-table
        /// statements, the header layout, the summary layout and the main employee query all run
        /// through it.
        /// </summary>
        DbToken rptToken;
        protected int ctInit = 0;
        /// <summary>
        /// Connection opened by ProcessFile and by LoadCPFPaymentAdvice. ProcessFile also stores it
        /// in the session key CPF_DbConn and closes it at the end of the run.
        /// </summary>
        private DbConnect DbConnTemp;

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, turning O'Neil
        /// into O''Neil. A null value stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses the text with float style under the invariant culture and returns the invariant
        /// decimal text. '1.5' stays 1.5 and '1e2' becomes 100. Null, empty or unparsable text
        /// becomes 0, and the result is placed unquoted into SQL.
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            return decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                ? number.ToString(CultureInfo.InvariantCulture) : "0";
        }

        #region Attributes Methods
        #region CreateCPFPayAdvice

        #region CreateCPFPayAdvice
        /// <summary>
        /// Opens CPFAdviceReport.template.xls from ../upload/reportflex, resolved with
        /// Server.MapPath, so it needs a live HttpContext. It runs FlexCelReport over the workbook
        /// and returns the filled XlsFile. When LoadCPFPaymentAdvice returns null, no table or
        /// value is registered but the template still runs.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateCPFPayAdvice(String ddlCpfAccount, CpfPayment cpfpayment,
                                                        Query query, AccessToken accesstoken)
        {
            try
            {
                String strPath = "../upload/reportflex/CPFAdviceReport.template.xls";
                strPath = HttpContext.Current.Server.MapPath(strPath);
                XlsFile xls = new XlsFile(true);
                xls.Open(strPath);


                //Create your report provider. You can use DataSets, DataTables, DataReaders, or Business Objects.
                using (FlexCelReport fr = new FlexCelReport())
                {
                    DataSet ds = new DataSet();


                    ds = LoadCPFPaymentAdvice(ddlCpfAccount, cpfpayment, query, accesstoken);



                    if (ds != null)
                    {
                        //Add a table to the preparation engine.

                        fr.AddTable(ds);
                        // P_ADV carries the label PATLINE for advice code PAT and CPFPAL for every
                        // other code.
                        if (cpfpayment.AdviseCode == "PAT")
                            fr.SetValue("P_ADV", "PATLINE");
                        else
                            fr.SetValue("P_ADV", "CPFPAL");

                        // CPF_LABEL is CPF unless the statutory code is MSOACCNO. In that case
                        // OEA_IRA of the DEFAULT PayPara1 profile decides: '3' gives PMBS and any
                        // other value gives MSO. With no PayPara1 rows, the label is never set.
                        if (cpfpayment.Statutory.StatutoryCode.Code == "MSOACCNO")
                        {
                            BaseAdapter objBaseAdapter = new BaseAdapter();
                            DataTable dt_paypara1 = objBaseAdapter.LoadPayPara1ByProfile("DEFAULT", "PayPara1");
                            if (dt_paypara1 != null)
                            {
                                if (dt_paypara1.Rows.Count > 0)
                                {
                                    string sPmbs = dt_paypara1.Rows[0]["OEA_IRA"].ToString().Trim();
                                    if (sPmbs == "3")
                                        fr.SetValue("CPF_LABEL", "PMBS");
                                    else
                                        fr.SetValue("CPF_LABEL", "MSO");

                                }
                            }
                        }
                        else
                            fr.SetValue("CPF_LABEL", "CPF");


                    }

                    // Fills xls in place. The same object is returned, and the caller saves or
                    // streams it.
                    fr.Run(xls);


                    return xls;


                }
            }
            catch (Exception exp)
            {

                throw exp;

            }


        }

        /// <summary>
        /// Gathers the data for the advice report. It refreshes employee status through
        /// CPFReturnReportAdapter, loads the company's name and address, and sets the statutory
        /// company code. It then loads the CPF return set and appends the company table as
        /// TBLSETUP. The service's last table is renamed CPFRPTSUMTABLE, so the template's range
        /// names depend on that table order.
        /// </summary>
        public DataSet LoadCPFPaymentAdvice(String ddlCpfAccount, CpfPayment cpfpayment,
                                            Query query, AccessToken accesstoken)
        {
            Company company = new Company();

            CpfBALClient obj_clicpfbal = new CpfBALClient();
            CompanyBALClient obj_clicompbal = new CompanyBALClient();

            DataSet dsResult;
            DataTable dt_company;
            CPFReturnReportAdapter objCPFRep = new CPFReturnReportAdapter();
            // A separate DbConnect is opened just for GenerateEmployeeStatus and closed straight
            // after, before the service calls run.
            DbConnTemp = new DbConnect();
            DbConnTemp.OpenConnection();


            bool blnPass = objCPFRep.GenerateEmployeeStatus(ref DbConnTemp, cpfpayment.Period.Value,
                                                            cpfpayment.Statutory.TransValue, CPF_TYPE);

            DbConnTemp.CloseConnection();

            // Takes the company code from dropdown text of the form 'Name [CODE]'. Removing ']'
            // and taking the part after '[' gives the trimmed CODE, so 'Head Office [C01]' yields
            // C01. Text without '[' leaves Split with one element, and index 1 then throws.
            company.Code = ddlCpfAccount.Replace("]", "").Split('[')[1].Trim();

            // Copy detaches the table from the service's data set. A DataTable can belong to only
            // one DataSet, so without the copy it could not be added to dsResult.
            dt_company = obj_clicompbal.LoadNameandAddress123andPostalCodebyCompanyandAddressType(company, accesstoken).Tables[0].Copy();

            dt_company.TableName = "TBLSETUP";
            BaseAdapter baseAdapter = new BaseAdapter();

            string by_value = baseAdapter.LoadSetupParam("employer_cpf_by", "ePayroll");

            // When setup employer_cpf_by is COM, the company code is sent. Otherwise a marker is
            // derived from the statutory code: CPFVOLACC gives VOL, MSOACCNO gives MSO and
            // anything else gives _REF. This assignment changes the caller's cpfpayment object.
            cpfpayment.Statutory.Company.Code = by_value == "COM" ? company.Code :
                                        cpfpayment.Statutory.StatutoryCode.Code == "CPFVOLACC" ? "VOL" :
                                        cpfpayment.Statutory.StatutoryCode.Code == "MSOACCNO" ? "MSO" : "_REF";


            dsResult = obj_clicpfbal.LoadCPFReturn(cpfpayment, query, accesstoken);

            // Assumes the service returns at least one table. With an empty set, Tables.Count - 1
            // is -1 and the indexer throws.
            dsResult.Tables[dsResult.Tables.Count - 1].TableName = "CPFRPTSUMTABLE";


            dsResult.Tables.Add(dt_company);


            return dsResult;
        }

        #endregion

        /// <summary>
        /// Builds a per-employee transaction query for the logged-on period and the CPF reference
        /// saccno. It reads V_Employee_Status and the session temp tables, skips trial-run rows and
        /// employees without a FUND_AC_NO, and returns distinct rows. The $QueryString$ placeholder
        /// is left for the caller to fill. Unlike GetSQLQueryEmp, it always uses the '#' table
        /// names.
        /// </summary>
        public string GetSQLQueryEmpTRX()
        {

            logonperiod = (string)System.Web.HttpContext.Current.Session["period_selection"];
            // The user id, upper-cased with spaces turned into underscores, becomes the suffix of
            // every temp table name, so user 'ab cd' gives suffix AB_CD. Every method that names
            // these tables must derive the suffix the same way.
            string sessionId = (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"])).SUserId.ToUpper();

            //Fix Issue in Tablet , below char cause temp table didn't set name correctly
            sessionId = sessionId.Replace(" ", "_");

            sqlEmpTrx = " SELECT distinct "
  + "  AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     "
  + "  Isnull(AA.Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 YTDEMPL.PERIOD ,    "
  + "  AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(FUND_AC_NO,space(0)) as FUND_AC_NO ,   "
  + "  AA.HIRED_DATE ,       AA.TERMINATION_DATE ,      AA.IS_SOCSO_OLD,      AA.PR_APPROVE_DATE, AA.INC_DATE,    AA.LAST_PAYMENT_DATE ,  "
  + "  AA.PAY_GROUP ,      isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,     isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,    "
  + "  isnull(AA.NEW_IC,space(0)) as NEW_IC ,        Isnull(YTDEMPL.CPFOWWAGE,0) AS CPFOWWAGE,      Isnull(YTDEMPL.CPFAWWAGE,0) AS CPFAWWAGE       "
  + " FROM       V_Employee_Status  AA, P_HTRX PPD,       YTDEMPL       WHERE      ( YTDEMPL.EMP_CODE = AA.EMP_NO ) and isnull(PPD.TRIAL_RUN,space(0)) <> 'T' "
  + " and isnull(FUND_AC_NO,space(0)) <> space(0)    and YTDEMPL.PERIOD='" + logonperiod + "'       and (YTDEMPL.PERIOD= '" + logonperiod.ToString().TrimEnd() + "')        and (AA.Period=YTDEMPL.PERIOD)      " +
" and PPD.PERIOD=YTDEMPL.PERIOD    and EMP_CODE=PPD.EMPCODE and PPD.Period='" + logonperiod.ToString().TrimEnd() + "' and    CPFREFERENCE='" + saccno + "' and " +
" AA.EMP_STATUS is not null  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )   ";





            // The names are replaced as plain text, so qualified columns such as YTDEMPL.PERIOD
            // and P_HTRX.PERIOD are renamed along with the tables and keep pointing at the temp
            // copies.
            sqlEmpTrx = sqlEmpTrx.Replace("P_HTRX", "#Temp_PHTRX_Z_" + sessionId);
            sqlEmpTrx = sqlEmpTrx.Replace("YTDEMPL", " #Temp_YTDEMPL_PAL_" + sessionId);

            return sqlEmpTrx;

        }

        /// <summary>
        /// Builds the main per-employee query used for the detail lines. It returns one row per
        /// employee with summed year-to-date OW and AW wages. Correlated subqueries add the period
        /// totals of each pay code, each restricted to the company or account being filed. HAVING
        /// keeps only employees whose employee plus employer amount for paycode is non-zero, and
        /// rows are ordered by EMP_NO.
        /// </summary>
        public string GetSQLQueryEmp(string paycode)
        {


            logonperiod = (string)System.Web.HttpContext.Current.Session["period_selection"];
            string sessionId = (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"])).SUserId.ToUpper();

            //Fix Issue in Tablet , below char cause temp table didn't set name correctly
            sessionId = sessionId.Replace(" ", "_");

            BaseAdapter objBaseAdapter = new BaseAdapter();
            string by_value = objBaseAdapter.LoadSetupParam("employer_cpf_by", "ePayroll");



            // reftype picks the filter column. Setup COM filters P_HTRX.COMPANY by sComCode.
            // Otherwise CPF_TYPE MSO filters MSOACCNO by saccno, and any other type filters
            // CPFVOLACC by saccno.
            string reftype = by_value == "COM" ? "COM" : "REF";

             string reftypecode = by_value == "COM" ? sComCode : saccno;



            // FWL and SDF sum employer amounts (AMT_ER), CPF_WAGE and NETT_WAGE sum employee
            // amounts (AMT_EE), and each subquery is wrapped in Isnull so an employee without that
            // pay code gets 0 instead of null.
            sqlEmpTrx = " SELECT   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     " +
               " Isnull(AA.Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 YTDEMPL.PERIOD ,    " +
               " AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(FUND_AC_NO,space(0)) as FUND_AC_NO ,   " +
               " AA.HIRED_DATE ,       AA.TERMINATION_DATE ,      AA.IS_SOCSO_OLD,      AA.PR_APPROVE_DATE, AA.INC_DATE,    AA.LAST_PAYMENT_DATE ,  " +
               " AA.PAY_GROUP ,      isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,     isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,    " +
               " isnull(AA.NEW_IC,space(0)) as NEW_IC ,     " +
               " Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
               "                    (PAYCODE='FWL') ";
            // This three-way account filter is repeated after every pay-code subquery below and
            // again in ProcessFile's temp-table builders. A change to the account rule has to be
            // made in each copy.
            sqlEmpTrx += reftype == "COM" ? " and P_HTRX.COMPANY='" + reftypecode + "'" :
                       CPF_TYPE == "MSO" ? " and P_HTRX.MSOACCNO='" + reftypecode + "' " : " and P_HTRX.CPFVOLACC='" + reftypecode + "' ";
            sqlEmpTrx += " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
               " 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )  " +
               "    and (AA.Period=P_HTRX.PERIOD) ),0)  as FWL, " +

            "   Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
            "                   (PAYCODE='SDF') ";
            sqlEmpTrx += reftype == "COM" ? " and P_HTRX.COMPANY='" + reftypecode + "'" :
                       CPF_TYPE == "MSO" ? " and P_HTRX.MSOACCNO='" + reftypecode + "' " : " and P_HTRX.CPFVOLACC='" + reftypecode + "' ";
            sqlEmpTrx += "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
             " 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
             "    and (AA.Period=P_HTRX.PERIOD) ),0)  as SDF,  " +

        "   Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
        "                    (PAYCODE='CPF_WAGE') ";
            sqlEmpTrx += reftype == "COM" ? " and P_HTRX.COMPANY='" + reftypecode + "'" :
                       CPF_TYPE == "MSO" ? " and P_HTRX.MSOACCNO='" + reftypecode + "' " : " and P_HTRX.CPFVOLACC='" + reftypecode + "' ";
            sqlEmpTrx += " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
             " 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
             "    and (AA.Period=P_HTRX.PERIOD) ),0)  as CPF_WAGE, " +

        "   Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
        "                    (PAYCODE='NETT_WAGE') ";
            sqlEmpTrx += reftype == "COM" ? " and P_HTRX.COMPANY='" + reftypecode + "'" :
                      CPF_TYPE == "MSO" ? " and P_HTRX.MSOACCNO='" + reftypecode + "' " : " and P_HTRX.CPFVOLACC='" + reftypecode + "' ";
            sqlEmpTrx += " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
             " 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
             "    and (AA.Period=P_HTRX.PERIOD) ),0)  as NETT_WAGE,  " +
    " Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
    "                    (PAYCODE='VOLCPF') ";
            // VOLCPF adds the employer sum and the employee sum. If either sum is null, the
            // addition is null and the outer Isnull turns the whole column into 0.
            sqlEmpTrx += reftype == "COM" ? " and P_HTRX.COMPANY='" + reftypecode + "'" :
                      CPF_TYPE == "MSO" ? " and P_HTRX.MSOACCNO='" + reftypecode + "' " : " and P_HTRX.CPFVOLACC='" + reftypecode + "' ";
            sqlEmpTrx += " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
               " 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
               "    and (AA.Period=P_HTRX.PERIOD) ),0)  as VOLCPF, " +
    "  isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
    "                    (PAYCODE='VOLCPF') ";
            // TOTAL_CPF is built from the same VOLCPF pay code with the same formula as the column
            // above, so the two columns hold equal values for every row.
            sqlEmpTrx += reftype == "COM" ? " and P_HTRX.COMPANY='" + reftypecode + "'" :
                      CPF_TYPE == "MSO" ? " and P_HTRX.MSOACCNO='" + reftypecode + "' " : " and P_HTRX.CPFVOLACC='" + reftypecode + "' ";
            sqlEmpTrx += " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
             " 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
             "    and (AA.Period=P_HTRX.PERIOD) ),0)  as TOTAL_CPF, " +
     "  isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
     "                    (PAYCODE='ANLV_BAL') ";
            // The column named MSO sums pay code ANLV_BAL, employer plus employee.
            // GenCPFReturnDetail prints it as the contribution when CPF_TYPE is MSO.
            sqlEmpTrx += reftype == "COM" ? " and P_HTRX.COMPANY='" + reftypecode + "'" :
                       CPF_TYPE == "MSO" ? " and P_HTRX.MSOACCNO='" + reftypecode + "' " : " and P_HTRX.CPFVOLACC='" + reftypecode + "' ";
            sqlEmpTrx += " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
             " 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
             "    and (AA.Period=P_HTRX.PERIOD) ),0)  as MSO, " +

   "  Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
   "                    (PAYCODE='CDAC') ";
            // CDAC, SINDA, COMC, MOSQ and EUCF each sum employee amounts only. GenCPFReturnDetail
            // later writes a separate line per category from GetSQLQueryALW, not from these
            // columns.
            sqlEmpTrx += reftype == "COM" ? " and P_HTRX.COMPANY='" + reftypecode + "'" :
                     CPF_TYPE == "MSO" ? " and P_HTRX.MSOACCNO='" + reftypecode + "' " : " and P_HTRX.CPFVOLACC='" + reftypecode + "' ";
            sqlEmpTrx += " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                " 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                "    and (AA.Period=P_HTRX.PERIOD) ),0)  as CDAC, " +


     "  Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
     "                    (PAYCODE='SINDA') ";
            sqlEmpTrx += reftype == "COM" ? " and P_HTRX.COMPANY='" + reftypecode + "'" :
                  CPF_TYPE == "MSO" ? " and P_HTRX.MSOACCNO='" + reftypecode + "' " : " and P_HTRX.CPFVOLACC='" + reftypecode + "' ";
            sqlEmpTrx += " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
             " 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
             "    and (AA.Period=P_HTRX.PERIOD) ),0)  as SINDA, " +
    "  Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
    "                    (PAYCODE='COMC') ";
            sqlEmpTrx += reftype == "COM" ? " and P_HTRX.COMPANY='" + reftypecode + "'" :
               CPF_TYPE == "MSO" ? " and P_HTRX.MSOACCNO='" + reftypecode + "' " : " and P_HTRX.CPFVOLACC='" + reftypecode + "' ";
            sqlEmpTrx += " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
             " 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
             "    and (AA.Period=P_HTRX.PERIOD) ),0)  as COMC, " +
   "  Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
   "                    (PAYCODE='MOSQ') ";
            sqlEmpTrx += reftype == "COM" ? " and P_HTRX.COMPANY='" + reftypecode + "'" :
                   CPF_TYPE == "MSO" ? " and P_HTRX.MSOACCNO='" + reftypecode + "' " : " and P_HTRX.CPFVOLACC='" + reftypecode + "' ";
            sqlEmpTrx += " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
             " 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
             "    and (AA.Period=P_HTRX.PERIOD) ),0)  as MOSQ, " +
     "  Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
     "                    (PAYCODE='EUCF') ";

            sqlEmpTrx += reftype == "COM" ? " and P_HTRX.COMPANY='" + reftypecode + "'" :
                CPF_TYPE == "MSO" ? " and P_HTRX.MSOACCNO='" + reftypecode + "' " : " and P_HTRX.CPFVOLACC='" + reftypecode + "' ";
            // The wage columns are SUMs over the year-to-date rows, which is why every employee
            // column selected above must also appear in the GROUP BY list.
            sqlEmpTrx += " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                " 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                "    and (AA.Period=P_HTRX.PERIOD) ),0)  as EUCF, " +
     "    SUM(isnull(YTDEMPL.CPFOWWAGE,0)) AS CPFOWWAGE,      SUM(Isnull(YTDEMPL.CPFAWWAGE,0)) AS CPFAWWAGE   " +
     " FROM       V_Employee_Status  AA,        YTDEMPL  " +
     " WHERE      ( YTDEMPL.EMP_CODE = AA.EMP_NO ) "+ 
     " and isnull(FUND_AC_NO,space(0)) <> space(0)    and YTDEMPL.PERIOD='" + logonperiod + "'       and (YTDEMPL.PERIOD= '" + logonperiod.ToString().TrimEnd() + "')        and (AA.Period=YTDEMPL.PERIOD)     and " +
 " AA.EMP_STATUS is not null  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )   " +
 "   GROUP BY        YTDEMPL.PERIOD ,    " +
 "    YTDEMPL.EMP_CODE,     " +
 "       AA.EMP_NO ,      " +
 "    AA.EMP_NAME ,     FUND_AC_NO ,   " +
 "    AA.HIRED_DATE ,        " +
 "    AA.IS_SOCSO_OLD,    AA.PR_APPROVE_DATE, AA.INC_DATE,    " +
 "  AA.TERMINATION_DATE ,      " +
 "  AA.LAST_PAYMENT_DATE ,  " +
 "  AA.PAY_GROUP ,    " +
 "     AA.FUND_LEVY ,     " +
 "  AA.NATIONAL_CODE ,       " +
 "     AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,  " +
 "       AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date , " +
 "     CLPeriod,      " +
 "   CTPeriod  ,      " +
 "    cPeriod , AA.EMP_STATUS , " +
 "    AA.PERIOD   " +
 "  having   Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
 "                    (PAYCODE='" + paycode + "') " +
 "                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
 " 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
 "    and (AA.Period=P_HTRX.PERIOD) ),0)  <> 0   " +
 "   ORDER BY  AA.EMP_NO   ";

            // With Sql_Limit_Access '1', the names get the '#' prefix and refer to session temp
            // tables. Otherwise they refer to permanent per-user tables of the same name. Both
            // forms match what ProcessFile created, and the replacement also reaches the HAVING
            // subquery.
            sqlEmpTrx = sqlEmpTrx.Replace("P_HTRX", EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId);
            sqlEmpTrx = sqlEmpTrx.Replace("YTDEMPL", EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_YTDEMPL_PAL_" + sessionId : "Temp_YTDEMPL_PAL_" + sessionId);



            return sqlEmpTrx;
        }

        /// <summary>
        /// Returns a one-row query with the same column names as GetSQLQueryEmp, filled with nulls,
        /// spaces, zeros and the current period. ProcessFile uses it so the footer still gets a
        /// data row when no employee qualifies. There is no FROM clause, so TOP 1 just yields that
        /// single row.
        /// </summary>
        public string GetSQLQueryEmpEmpty()
        {



            logonperiod = (string)System.Web.HttpContext.Current.Session["period_selection"];
            string sessionId = (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"])).SUserId.ToUpper();

            //Fix Issue in Tablet , below char cause temp table didn't set name correctly
            sessionId = sessionId.Replace(" ", "_");


            sqlEmpTrx = " SELECT top 1  null as Start_Date,   null as End_Date,   null as Mid_Date,   null as LStart_Date,  null as LEnd_Date,   null as LMid_Date,   0 as CLPERIOD,   0 as CTPERIOD,   0 as cPeriod,     "
                + " 'F' as EMP_Status,	 '" + logonperiod + "'  as Prd,  	 '" + logonperiod + "'  as PERIOD ,    space(0) AS EMPCODE,     space(0)  as EMP_NO ,      space(0)  as EMP_NAME ,     space(0)  as FUND_AC_NO ,   "
                + "null as HIRED_DATE ,       null as TERMINATION_DATE ,      space(0) as IS_SOCSO_OLD,      null as PR_APPROVE_DATE, null as INC_DATE,    null as LAST_PAYMENT_DATE ,  "
                + "space(0) as PAY_GROUP ,      space(0)  as FUND_LEVY ,     space(0)  as National_Code ,    space(0)  as NEW_IC ,     0  as FWL,   0  as SDF,      0  as CPF_WAGE,     0  as NETT_WAGE,     0  as VOLCPF,     "
                + " 0 as TOTAL_CPF,      0  as CDAC,    0 as SINDA,    0  as COMC,    0  as MOSQ,    0  as EUCF,    0 AS CPFOWWAGE,      0 AS CPFAWWAGE  ";
            return sqlEmpTrx;
        }


        /// <summary>
        /// Builds the per-employee list of CDAC, MOSQ, SINDA, EUCF and COMC employee amounts for
        /// the period and the reference saccno. It returns one row per employee and pay code,
        /// ordered by employee and then pay code. GenCPFReturnDetail narrows it to one employee
        /// through the $QueryString$ placeholder.
        /// </summary>
        public string GetSQLQueryALW()
        {

            string logonPeriod = (string)System.Web.HttpContext.Current.Session["period_selection"];

            // The period appears twice: once from the logonperiod field and once freshly read from
            // the session. The field therefore has to be set to the same period before this method
            // is called.
            sqlEmpAlw = "Select P_HTRX.PERIOD,  EMPCODE, PAYCODE, Sum(Isnull(AMT_EE,0)) as AMOUNT,  " +
                        " FUND_AC_NO as FUND_AC_NO, FUND_LEVY,   (Select top 1 EMP_NAME from employee where EMP_NO=EMPCODE) as EMP_NAME  from P_HTRX , V_EMPLOYEE_STATUS AA  Where P_HTRX.PERIOD='" + logonperiod.ToString().TrimEnd() + "' "
                        + " and PAYCODE in ('CDAC','MOSQ','SINDA','EUCF','COMC') " + " and AA.EMP_NO = EMPCODE and P_HTRX.PERIOD=AA.PERIOD  " +
                        "  and P_HTRX.PERIOD='" + logonPeriod + "'  and CPFREFERENCE='" + saccno + "'  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )" +
                        " GROUP BY P_HTRX.PERIOD, P_HTRX.EMPCODE, PAYCODE, FUND_AC_NO, FUND_LEVY order by P_HTRX.EMPCODE, PAYCODE ";

            //Fix Issue in Tablet , below char cause temp table didn't set name correctly
            string sessionId = (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"])).SUserId.ToUpper();
            sessionId = sessionId.Replace(" ", "_");

            // Only P_HTRX is renamed here, and always to the '#' session form.
            sqlEmpAlw = sqlEmpAlw.Replace("P_HTRX", "#Temp_PHTRX_Z_" + sessionId);
            return sqlEmpAlw;
        }

        /// <summary>
        /// Builds a one-row totals query over the temp transaction tables. It returns
        /// distinct-employee counts and absolute amounts per category, plus the interest inputs
        /// passed through as numbers. CountSumProcess copies the result into the tot and no fields.
        /// Because the arguments are passed by ref and ProcessFile passes its own fields, NAN or
        /// blank interest and commission-factor values are rewritten to '0' in the caller's
        /// variables.
        /// </summary>
        public string GetSQLQueryTotal(ref string sWebNumInterestCPFContValue, ref string sWebNumFWLLateValue, ref string sWebNumCommFactorValue)
        {

            // ToUpper makes NaN, nan and NAN all match. A null argument throws here.
            if (sWebNumInterestCPFContValue.ToUpper() == "NAN" || sWebNumInterestCPFContValue.ToUpper() == "")
            {
                sWebNumInterestCPFContValue = "0";
            }
            if (sWebNumFWLLateValue.ToUpper() == "NAN" || sWebNumFWLLateValue.ToUpper() == "")
            {
                sWebNumInterestCPFContValue = "0";
            }
            if (sWebNumCommFactorValue.ToUpper() == "NAN" || sWebNumCommFactorValue.ToUpper() == "")
            {
                sWebNumCommFactorValue = "0";
            }

            string logonPeriod = (string)System.Web.HttpContext.Current.Session["period_selection"];
            //Fix Issue in Tablet , below char cause temp table didn't set name correctly
            string sessionId = (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"])).SUserId.ToUpper();
            sessionId = sessionId.Replace(" ", "_");

            // Returns 'DISKETTE' as cType, the period followed by '01' cast to a date (period
            // 202403 gives the first day of that month), and REFNO from saccno. TOP 1 over
            // companies yields a single row of scalar subqueries. If companies is empty, no row
            // comes back and CountSumProcess keeps InitVar's zeros. Each CASE repeats its subquery
            // in the test and in the value, so a filter change must be made in both copies. The
            // COMC count is zero when the commission factor is 0, and the COMC amount is |sum of
            // AMT_EE × factor|, so -40 with factor 1.5 gives 60.
            string GetSQLQueryTotalVar = " Select top 1 '" + Convert.ToString("DISKETTE") + "' as cType,  cast('" + logonPeriod + "01' as DateTime) as Period, '" + saccno + "'  as REFNO,"
                + " isnull((Select count(Distinct AA.EMPCODE) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE in ('TOTAL_CPF','VOLCPF', 'CDAC','MOSQ','SINDA','COMC','SDF','FWL','SDF','ANLV_BAL') and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noEmployee, "
                + " isnull((Select count(Distinct AA.EMPCODE) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA , V_EMPLOYEE_STATUS  BB  Where BB.PERIOD=AA.PERIOD and EMP_NO=EMPCODE and EMP_STATUS in  ('F','N','O','L','S','Z') and "
                + " PAYCODE in ('VOLCPF') and ( isnull(AMT_EE,0)  <> 0 )),0)  as noCPF, " +
                 " case when (isnull((Select count(Distinct AA.EMPCODE) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where AA.EMPCODE in (Select EMPCODE from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_INC_" + sessionId : "Temp_PHTRX_INC_" + sessionId) + ")  and PAYCODE='CDAC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0 ) then  " +
                " isnull((Select count(Distinct AA.EMPCODE) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where AA.EMPCODE in (Select EMPCODE from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_INC_" + sessionId : "Temp_PHTRX_INC_" + sessionId) + ")  and PAYCODE='CDAC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else 0 end as noCDAC, "
                + "case when (isnull((Select count(Distinct AA.EMPCODE) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where AA.EMPCODE in (Select EMPCODE from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_INC_" + sessionId : "Temp_PHTRX_INC_" + sessionId) + ")  and PAYCODE='MOSQ' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0 ) then " +
                " isnull((Select count(Distinct AA.EMPCODE) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where  PAYCODE='MOSQ' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else 0 end as noMBMF, " +
                " case when (isnull((Select count(Distinct AA.EMPCODE) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where AA.EMPCODE in (Select EMPCODE from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_INC_" + sessionId : "Temp_PHTRX_INC_" + sessionId) + ")  and PAYCODE='SINDA' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0) then " +
                " isnull((Select count(Distinct AA.EMPCODE) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where AA.EMPCODE in (Select EMPCODE from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_INC_" + sessionId : "Temp_PHTRX_INC_" + sessionId) + ")  and PAYCODE='SINDA' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else 0 end as noSINDA, "
                + "case when (isnull((Select count(Distinct AA.EMPCODE) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where AA.EMPCODE in (Select EMPCODE from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_INC_" + sessionId : "Temp_PHTRX_INC_" + sessionId) + ")  and PAYCODE='EUCF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0) then " +
                " isnull((Select count(Distinct AA.EMPCODE) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where  AA.EMPCODE in (Select EMPCODE from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_INC_" + sessionId : "Temp_PHTRX_INC_" + sessionId) + ")  and PAYCODE='EUCF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else 0 end as noECF, "
                + "case when ( isnull((Select count(Distinct AA.EMPCODE) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where cast(" + SqlNumber(sWebNumCommFactorValue) + " as float) <> 0 and  AA.EMPCODE in (Select EMPCODE from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_INC_" + sessionId : "Temp_PHTRX_INC_" + sessionId) + ")  and PAYCODE='COMC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0) then " +
                " isnull((Select count(Distinct AA.EMPCODE) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where AA.EMPCODE in (Select EMPCODE from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_INC_" + sessionId : "Temp_PHTRX_INC_" + sessionId) + ")  and  PAYCODE='COMC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)  else 0 end as noCOMC, " +
                "case when (isnull((Select sum(isnull(AMT_EE,0))  from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE='SDF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)<>0) then " +
                " isnull((Select count(Distinct AA.EMPCODE) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE='SDF' and ( isnull(AMT_ER,0) <> 0 )),0) else 0 end as noSDF, " +
                "case when ((isnull((Select count(Distinct AA.EMPCODE) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where  PAYCODE='FWL' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0)  and ('Not' = 'Total FWL' )) then " +
                " isnull((Select count(Distinct AA.EMPCODE) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE='FWL' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else 0 end as noFWL, " +
                " Abs(Isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE='VOLCPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) )  as totCPF, "
                + " Abs(Isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE='VOLCPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) )  as totVOLCPF,   " +
                "case when (isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where  PAYCODE='CDAC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0 ) then " +
                " isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE='CDAC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else 0 end as totCDAC, "
                + "case when (isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE='MOSQ' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <>0) then " +
                " isnull((Select Abs( sum(isnull(AMT_EE,0)))  from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE='MOSQ' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else 0 end as totMBMF, "
                + "case when (isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where  PAYCODE='SINDA' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0) then " +
                " isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE='SINDA' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else 0 end as totSINDA, "
                + "case when (isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE='EUCF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0 ) then " +
                " isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE='EUCF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else 0 end as totECF, " +
                "case when ( isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE='COMC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)  <> 0) then " +
                " isnull((Select Abs(sum(isnull(AMT_EE,0)) * " + SqlNumber(sWebNumCommFactorValue) + " )  from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE='COMC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else 0 end as totCOMC, " +
                "case when (isnull((Select Abs(sum(isnull(AMT_EE,0)) + sum(isnull(AMT_ER,0)))  from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE='SDF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)<>0) then " +
                " isnull((Select Abs(sum(isnull(AMT_EE,0)) + sum(isnull(AMT_ER,0)))  from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE='SDF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else 0 end as totSDF, " +
                 " Abs(Isnull((Select sum(isnull(AMT_EE,0)+ isnull(AMT_ER,0)) from " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + " AA   Where PAYCODE='ANLV_BAL' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) )  as totMSO, " + SqlNumber(sWebNumInterestCPFContValue) + " as totCPFp, " + SqlNumber(sWebNumCPFLateValue) + "  as totFWLp  " +
                " from companies ";


            return GetSQLQueryTotalVar;
        }

        #endregion

        #region Other Methods
        /// <summary>
        /// A volaccno of exactly 15 characters, after trimming trailing spaces, selects the new
        /// fixed-width layout. Any other length, or an empty value, selects the old one. A null
        /// volaccno passes the empty check and then throws on ToString.
        /// </summary>
        protected bool GetIsNewFileType()
        {
            if (volaccno != "")
            {
                if ((volaccno.ToString().TrimEnd().Length) == 15)
                {
                    isNewFileType = true;
                }
                else
                {
                    isNewFileType = false;
                }
            }
            else
            {

                isNewFileType = false;
            }

            return isNewFileType;
        }


        /// <summary>
        /// Fills the dropdown with CPFVOLACC statutory codes for the user's country, defaulting to
        /// SINGAPORE when the token's country is empty. Each item's text is CODEDESC and its value
        /// is the trimmed CODE. Returns PASSED, or the connection's error message when the query
        /// fails.
        /// </summary>
        public string FillddlAccountTypeVOL(ref DbConnect DbConn, bool bWithTrans, string sTableName, DropDownList ddltype)
        {
            string logonPeriod = (string)HttpContext.Current.Session["period_selection"];
            string country = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country.ToUpper();

            if (country == "")
            {
                country = "SINGAPORE";
            }
            string StrSql = " select distinct CODE,CODEDESC from STATUTORY_CODES Where Code in ('CPFVOLACC') " +
                             " and Country='" + country + "'  order by CODEDESC ";

            bool isData = DbConn.OpenTable(StrSql, bWithTrans, sTableName);

            string strResult = "PASSED";

            if (!isData) strResult = DbConn.ErrMsg;
            if (strResult == "PASSED")
            {
                int ctr_1 = 0;
                ddltype.Items.Clear();
                // Rows are read from the table named TYPECODE in the connection's data set,
                // whatever sTableName was passed, so callers must use that name for the list to
                // fill.
                foreach (DataRow drTypeRow in DbConn.dbDataSet.Tables["TYPECODE"].Rows)
                {
                    ddltype.Items.Add(drTypeRow["CODEDESC"].ToString());
                    // Indexing Items by ctr_1 assumes the list was empty before the loop, which
                    // the Clear above guarantees.
                    ddltype.Items[ctr_1].Value = drTypeRow["CODE"].ToString().TrimEnd();
                    ctr_1++;
                }
            }
            return strResult;
        }



        #endregion

        #region GENCPEreturn OK
        /// <summary>
        /// Starts the file. It resets totRec, fixes the file format from volaccno, renders each
        /// H00-H99 layout row in FieldType order, and appends the joined text as the first line,
        /// counted in totRec. Header fields need no employee data, so the first layout row is
        /// passed where getStrDiskFormula expects a data row.
        /// </summary>
        protected void GenCPFreturnHeader(string AdvCode)
        {
            totRec = 0;

            DataTable dtResult = new DataTable();


            // Must run before any other line is built, because every later step reads
            // isNewFileType.
            GetIsNewFileType();

            String StrSql = " Select distinct Code, FieldType, Formula_Code, Col_From, Col_To, [Desc] as Descript, "
                        + " Value as ValueData, Format as FormatData, TRIMFUNCTION, Delimiter  from OUTDSKCPF_D Where CODE='CPFPAL' " +
                        " and FieldType between 'H00' and 'H99' order by FieldType ";

            // The header layout is read through rptToken, which ProcessFile must set up before
            // this call.
            dtResult = csReportFlex.FillDataSetForReport(rptToken, StrSql, "OUTDSKCPF_D");

            string StrContent = "";
            char TxtAmt = Convert.ToChar(" ");
            foreach (DataRow drRow in dtResult.Rows)
            {
                StrContent = StrContent + getStrDiskFormula(drRow, dtResult.Rows[0], isNewFileType, ref CPF_TYPE, AdvCode);

            }

            if (isNewFileType)
            {

                TxtAmt = Convert.ToChar(" ");
                // PadRight only lengthens a string, so a header longer than 150 characters is
                // written as it is.
                StrContent = StrContent.PadRight(150, Convert.ToChar(" "));
            }


            FileWriterProcess = FileWriterProcess + StrContent + "\r\n";
            totRec++;
        }

        /// <summary>
        /// Builds the single S-type summary line for one advice code. SAMT fields print the total
        /// chosen by the code in cents, zero-padded. DCNT fields print the matching employee count,
        /// ADV fields print the code itself, and other formulas go through getStrDiskFormula.
        /// ProcessFile calls it only with code 01, through GenCPFreturnSumDetail.
        /// </summary>
        protected void processLine(string AdViceCode, string AdvCode)
        {
            bool Include = false;
            DataTable dtResult = new DataTable();

            String StrSql = " Select distinct Code, FieldType, Formula_Code, Col_From, Col_To, [Desc] as Descript, "
                        + " Value as ValueData, Format as FormatData, TRIMFUNCTION, Delimiter  from OUTDSKCPF_D Where CODE='CPFPAL' " +
                        " and FieldType between 'S00' and 'S99' order by FieldType ";
            dtResult = csReportFlex.FillDataSetForReport(rptToken, StrSql, "OUTDSKCPF_D");


            string StrContent = "", strFormulacode = "";
            FieldSizeValue = 0;
            foreach (DataRow drRow in dtResult.Rows)
            {

                tmpNo = 0;
                // Field width from the layout columns. Col_From and Col_To must hold whole
                // numbers, or Convert.ToInt32 throws.
                FieldSizeValue = Convert.ToInt32((drRow["Col_To"].ToString().TrimEnd())) - Convert.ToInt32((drRow["Col_From"].ToString().TrimEnd())) + 1;
                strFormulacode = drRow["formula_code"].ToString().TrimEnd();
                if (strFormulacode == "SAMT")
                {
                    // Code 01 uses totCPF, or totMSO when CPF_TYPE is MSO. Codes 02 to 05 use the
                    // MBMF, SINDA, CDAC and ECF totals, 06 uses tot and 07 uses totCPFp. Code 08
                    // adds FWL and the additional FWL input, 09 uses totFWLp, 10 uses totCC and 11
                    // uses totSDF.
                    if (AdViceCode == "01" && CPF_TYPE != "MSO")
                        tmpNo = Math.Truncate( (Math.Abs(totCPF)) * 100);
                    else if (AdViceCode == "01" && CPF_TYPE == "MSO")
                        tmpNo = Math.Truncate( Math.Abs(totMSO) * 100);
                    else if (AdViceCode == "02")
                    {
                        tmpNo = Math.Truncate(Math.Abs(totMBMF) * 100);
                    }
                    else if (AdViceCode == "03")
                    {

                        tmpNo = Math.Truncate( Math.Abs(totSinda) * 100);
                    }
                    else if (AdViceCode == "04")
                    {
                        tmpNo = Math.Truncate( Math.Abs(totCdac) * 100);
                    }
                    else if (AdViceCode == "05")
                    {
                        tmpNo = Math.Truncate( Math.Abs(totECF) * 100);
                    }
                    else if (AdViceCode == "06")
                    {
                        tmpNo = Math.Truncate(tot * 100);

                    }
                    else if (AdViceCode == "07")
                    {
                        tmpNo = Math.Truncate( Math.Abs(totCPFp) * 100);
                    }
                    else if (AdViceCode == "08")
                    {
                        if (isExcludeFWL)
                        {
                            tmpNo = 0;
                        }
                        else
                        {
                            // Each part is truncated on its own before the two are added.
                            // sWebNumAddFWLValue is converted without an empty check, so it must
                            // be numeric text here.
                            tmpNo = Math.Truncate( (Math.Abs(totFWL)) * 100) + Math.Truncate( Convert.ToDecimal(sWebNumAddFWLValue) * 100);
                        }
                    }
                    else if (AdViceCode == "09")
                    {
                        tmpNo = Math.Truncate( Math.Abs(totFWLp) * 100);
                    }
                    else if (AdViceCode == "10")
                    {
                        tmpNo = Math.Truncate( Math.Abs(totCC) * 100);
                    }


                    else if (AdViceCode == "11")
                    {
                        // Code 11 converts SDF to an int first, which rounds to the nearest whole
                        // number with halves going to the even neighbour, and only then multiplies
                        // by 100. So 12.60 prints as 1300, unlike the truncation used for the
                        // other codes.
                        tmpNo = Convert.ToDecimal((Convert.ToInt32(Math.Abs(totSDF)) * 100));
                    }

                    if (AdViceCode == "01")
                    {
                        Include = true;
                    }
                    else
                    {
                        // Include reflects only the last SAMT field in the layout, since each SAMT
                        // field overwrites it. Code 01 is always included; other codes are
                        // included only with a non-zero amount.
                        Include = (tmpNo != 0);
                    }
                    // PadLeft never truncates, so an amount with more digits than the field is
                    // wide pushes the later fields out of their columns.
                    StrContent = StrContent + Convert.ToString(tmpNo).PadLeft(FieldSizeValue, Convert.ToChar("0"));
                }
                else if (strFormulacode == "DCNT")
                {

                    if (AdViceCode == "02")
                    {
                        tmpNo = noMBMF;
                    }
                    else if (AdViceCode == "03")
                    {
                        tmpNo = noSinda;
                    }
                    else if (AdViceCode == "04")
                    {
                        tmpNo = noCdac;
                    }
                    else if (AdViceCode == "05")
                    {
                        tmpNo = noECF;
                    }
                    else if (AdViceCode == "10")
                    {
                        tmpNo = noCC;
                    }
                    else
                    {
                        tmpNo = 0;
                    }
                    // Codes without a count of their own print zeros of the field width.
                    StrContent = StrContent + Convert.ToString(tmpNo).PadLeft(FieldSizeValue, Convert.ToChar("0"));
                }
                else if (strFormulacode == "ADV")
                {



                    // The advice code is appended as given, without padding to the field width.
                    StrContent = StrContent + AdViceCode;

                }
                else
                {
                    //send col or drrow

                    StrContent = StrContent + getStrDiskFormula(drRow, drRow, isNewFileType, ref CPF_TYPE, AdvCode);

                }


            }


            // Only the new file type gets a summary line. In the old format the built text is
            // discarded and totRec is left unchanged.
            if (Include)
            {
                if (isNewFileType)
                {
                    StrContent = StrContent.PadRight(150, Convert.ToChar(" "));
                    FileWriterProcess = FileWriterProcess + StrContent + "\r\n";
                    totRec++;
                }

              
            }


        }

        /// <summary>
        /// Runs the employee query and then the totals query, and copies the totals row into the
        /// tot and no fields. It then sets totAmtPaid to totMSO for MSO runs and to totCPF
        /// otherwise. Placeholders are substituted first; replacing a placeholder that a query does
        /// not contain has no effect.
        /// </summary>
        protected void CountSumProcess(ref string Paycode, ref string sWebNumInterestCPFContValue, ref string sWebNumFWLLateValue, ref string sWebNumCommFactorValue)
        {
            string sqlEmpTrx = GetSQLQueryEmp(Paycode);


            string queryString = "";
            queryString = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            string sPROFILECODE = EPayrollSession.sProfileID.ToUpper();

            sqlEmpTrx = sqlEmpTrx.Replace("$LOGON_PERIOD$", "'" + logonperiod + "'");
            sqlEmpTrx = sqlEmpTrx.Replace("$LOGONPERIOD$", "'" + logonperiod + "'");
            sqlEmpTrx = sqlEmpTrx.Replace("$PROFCODE$", sPROFILECODE);
            sqlEmpTrx = sqlEmpTrx.Replace("$TVALUE$", saccno);
            sqlEmpTrx = sqlEmpTrx.Replace("$TTYPE$", sacctype);
            // $QueryString$ becomes the token's XQuery text, placed right after the
            // EMPLOYEE.EMP_NO <> '' test inside the employee subquery.
            sqlEmpTrx = sqlEmpTrx.Replace("$QueryString$", queryString);
            sqlEmpTrx = sqlEmpTrx.Replace("$ACCNO$", "'" + saccno + "'");

            System.Data.DataTable dtResult = new System.Data.DataTable();
            dtResult = csReportFlex.FillDataSetForReport(rptToken, sqlEmpTrx, "EMPTRX");

            // The totals query reads the temp transaction and inclusion tables directly, so
            // ProcessFile must have created them before this call.
            sqlEmpTrx = GetSQLQueryTotal(ref sWebNumInterestCPFContValue, ref sWebNumFWLLateValue, ref sWebNumCommFactorValue);
            sqlEmpTrx = sqlEmpTrx.Replace("$LOGON_PERIOD$", "'" + logonperiod + "'");


            queryString = "";
            queryString = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            sPROFILECODE = EPayrollSession.sProfileID.ToUpper();

            sqlEmpTrx = sqlEmpTrx.Replace("$LOGON_PERIOD$", "'" + logonperiod + "'");
            sqlEmpTrx = sqlEmpTrx.Replace("$PROFCODE$", sPROFILECODE);
            sqlEmpTrx = sqlEmpTrx.Replace("$TVALUE$", saccno);
            sqlEmpTrx = sqlEmpTrx.Replace("$TTYPE$", sacctype);
            sqlEmpTrx = sqlEmpTrx.Replace("$QueryString$", queryString);




            DataTable dtResultALW = new DataTable();
            dtResultALW = csReportFlex.FillDataSetForReport(rptToken, sqlEmpTrx, "EMPALW");

            // The totals query returns at most one row, so this loop runs zero or one times. With
            // no row, every total keeps the value InitVar gave it.
            foreach (DataRow drRow in dtResultALW.Rows)
            {
                totMSO = Convert.ToDecimal(drRow["totMSO"]);

                totCPF = Convert.ToDecimal(drRow["totCPF"]);
                totCdac = Math.Abs(Convert.ToDecimal(drRow["totCDAC"]));
                totCC = Math.Abs(Convert.ToDecimal(drRow["totCOMC"]));
                totMBMF = Math.Abs(Convert.ToDecimal(drRow["totMBMF"]));
                totSinda = Math.Abs(Convert.ToDecimal(drRow["totSINDA"]));
                totECF = Math.Abs(Convert.ToDecimal(drRow["totECF"]));
                totSDF = Math.Abs(Convert.ToDecimal(drRow["totSDF"]));


                noCC = Math.Abs(Convert.ToDecimal(drRow["noCOMC"]));
                noCdac = Math.Abs(Convert.ToDecimal(drRow["noCDAC"]));
                noECF = Math.Abs(Convert.ToDecimal(drRow["noECF"]));
                noSinda = Math.Abs(Convert.ToDecimal(drRow["noSINDA"]));
                noMBMF = Math.Abs(Convert.ToDecimal(drRow["noMBMF"]));


            }
            if (isExcludeFWL)
            {
                if (CPF_TYPE == "MSO")
                    totAmtPaid = totMSO;
                else
                    totAmtPaid = totCPF;
            }
            else
            {
                if (CPF_TYPE == "MSO")
                    totAmtPaid = totMSO;
                else
                    totAmtPaid = totCPF;
            }


        }

        /// <summary>
        /// Resets the totals from the web inputs, loads them from the database, then writes the
        /// summary line for advice code 01. InitVar must come first because CountSumProcess
        /// overwrites the fields only when a totals row exists.
        /// </summary>
        protected void GenCPFreturnSumDetail(string Paycode, string AdvCode, ref string sWebNumInterestCPFContValue, ref string sWebNumFWLLateValue, ref string sWebNumCommFactorValue)
        {

            InitVar();
            CountSumProcess(ref Paycode, ref sWebNumInterestCPFContValue, ref sWebNumFWLLateValue, ref sWebNumCommFactorValue);

            processLine("01", AdvCode);

        }

        /// <summary>
        /// Zeroes the running totals and counts. It seeds totCPFp, totFWLp and AdditionFWL from the
        /// web inputs rounded to two places, with an empty input counting as 0. Decimal rounding
        /// sends halves to the even digit, so '12.345' gives 12.34.
        /// </summary>
        protected void InitVar()
        {


            totCPF = 0;
            totCPFp = Math.Round(sWebNumInterestCPFContValue == "" ? 0 : Convert.ToDecimal(sWebNumInterestCPFContValue), 2);
            totFWL = 0;
            totFWLp = Math.Round(sWebNumInterestFWLValue == "" ? 0 : Convert.ToDecimal(sWebNumInterestFWLValue), 2);
            AdditionFWL = Math.Round(sWebNumAddFWLValue == "" ? 0 : Convert.ToDecimal(sWebNumAddFWLValue), 2);
            totSDF = 0;


            totMBMF = 0;
            totSinda = 0;
            totCdac = 0;
            totECF = 0;
            totCC = 0;
            noMBMF = 0;
            noSinda = 0;
            noCdac = 0;
            noECF = 0;
            noCC = 0;
            nFactor = Convert.ToDecimal(sWebNumCommFactorValue);

        }



        /// <summary>
        /// Normalises an employee fund account number for output. With ExcludeS, a leading S or T
        /// is dropped; otherwise a value that starts with A or B and ends in '-' gets that '-'
        /// replaced by Z. Without ExcludeS, a value that does not start with S or T gets an S
        /// prefix.
        /// </summary>
        protected string GetCPFACT(string FundAct, bool ExcludeS)
        {
            string getgetCPFACT = "";
            int Yy = 0;
            if (ExcludeS)
            {
                if (FundAct != "")
                {
                    if (FundAct.Substring(0, 1) == "S" || FundAct.Substring(0, 1) == "T")
                    {
                        FundAct = FundAct.Substring(1, FundAct.Length - 1);
                    }
                    else if (FundAct.Substring(FundAct.Length - 1, 1) == "-" & (FundAct.Substring(0, 1) == "A" || FundAct.Substring(0, 1) == "B"))
                    {
                        FundAct = FundAct.Substring(0, FundAct.Length - 1) + "Z";
                    }
                }
            }
            else
            {
                if (FundAct != "")
                {
                    if (FundAct.Substring(0, 1) != "S" & FundAct.Substring(0, 1) != "T")
                    {
                        if (FundAct.Substring(FundAct.Length - 1, 1) == "-" & (FundAct.Substring(FundAct.Length - 1, 1) == "A" || FundAct.Substring(FundAct.Length - 1, 1) == "B"))
                        {
                            FundAct = FundAct.Substring(0, FundAct.Length - 1) + "Z";
                        }
                        FundAct = "S" + FundAct;
                    }
                }
            }

            // At the first dot, only the character after it is kept and the rest is cut, so
            // 'S1234567.89' becomes 'S12345678'. A dot at the very end makes Substring throw, and
            // a dot at position 0 is simply removed by the Replace below.
            Yy = FundAct.IndexOf(".");
            if (Yy > 0)
            {
                getgetCPFACT = FundAct.Substring(0, Yy) + FundAct.Substring(Yy + 1, 1);

            }
            else
            {
                getgetCPFACT = FundAct;

            }

            getgetCPFACT = getgetCPFACT.Replace(".", "");
            return getgetCPFACT;
        }


        /// <summary>
        /// Renders one layout field as text. SPC, FIX, EMP, YMTH and MTH return at once, cut or
        /// right-aligned to the field width. All other formulas are finished by FieldType prefix: H
        /// for header extras such as TIM, S for summary, D for employee data from dtEmpRow, F for
        /// footer totals. The CPF_TYPE parameter shadows the field of the same name, and version N
        /// widens NAM fields to 66.
        /// </summary>
        protected string getStrDiskFormula(DataRow dtTempRow, DataRow dtEmpRow, bool isNewFileType, ref string CPF_TYPE, string AdvCode, string version = "O")
        {
            DataTable dtTemp = new DataTable();

            string takeval1 = "";
            string takeval2 = "";
            string takeval3 = "";

            // Also records the advice code in the shared ACode field, which the MTH branch reads
            // below.
            ACode = AdvCode;

            // All three EMP choices below read volaccno, so the employer field prints volaccno
            // whatever the CPF_TYPE.
            takeval1 = volaccno;
            takeval2 = volaccno;
            takeval3 = volaccno;


            decimal intFieldTo = 0;
            intFieldTo = 0;

            string strValue = "", RetuString = "";

            // The width is Col_To - Col_From + 1. In the new format, EMP fields are forced to 15
            // characters, the same length of volaccno that selects this format.
            intFieldTo = Convert.ToDecimal(dtTempRow["Col_To"]) - Convert.ToDecimal(dtTempRow["Col_From"]) + 1;
            if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "EMP" & isNewFileType)
            {
                intFieldTo = 15;
            }
            else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "NAM" && version == "N")
                intFieldTo = 66;
            bool Include = false;
            Include = false;
            int cc = Convert.ToInt32(Convert.ToDecimal(dtTempRow["Col_To"])) - 1;
            int dd = Convert.ToInt32(Convert.ToDecimal(dtTempRow["Col_To"])) - 1;

            if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "SPC")
            {
                strValue = (strValue.PadRight(cc - dd - 1 + 1, Convert.ToChar(" ")));
                Include = true;
            }
            else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "FIX")
            {
                // Fixed text from the layout's Value column, cut or right-padded with spaces to
                // the width. The shared tail step below then leaves it unchanged unless it
                // contains '.00', which is removed and the text left-padded back to full width.
                strValue = dtTempRow["ValueData"].ToString().TrimEnd();
                if (strValue.Length > intFieldTo)
                {
                    strValue = strValue.Substring(0, Convert.ToInt32(intFieldTo));
                }
                else if (strValue.Length < intFieldTo)
                {
                    strValue = strValue.PadRight(Convert.ToInt32(intFieldTo), Convert.ToChar(" "));
                }
                Include = true;
            }
            else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "EMP")
            {
                if (isNewFileType)
                {
                    intFieldTo = 15;

                    if (CPF_TYPE == "VOL")
                    {

                        strValue = takeval1;
                    }
                    else if (CPF_TYPE == "MSO")
                    {

                        strValue = takeval2;
                    }
                    else
                    {
                        strValue = takeval3;
                    }

                    Include = true;
                }
                else
                {
                    if (CPF_TYPE == "VOL")
                    {

                        strValue = takeval1.ToString().TrimEnd();
                    }
                    else if (CPF_TYPE == "MSO")
                    {

                        strValue = takeval2.ToString().TrimEnd();
                    }
                    else
                    {
                        if (takeval3 != "")
                        {
                            strValue = takeval3.ToString().TrimEnd();

                        }
                        else
                        {
                            strValue = "";
                        }
                    }

                    Include = true;
                }
            }
            else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "YMTH")
            {
                // YMTH prints logonperiod as it stands, for example 202403.
                strValue = logonperiod;
                Include = true;
            }
            else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "YMD")
            {
                // YMD builds the server's current date as a four-digit year followed by a
                // zero-padded month and day. It does not return early, so its text is finished by
                // the FieldType branch further down.
                DateTime currDate = System.DateTime.Now;
                strValue = Convert.ToString(currDate.Year);
                if (currDate.Month < 10)
                {
                    strValue = strValue + "0" + Convert.ToString(currDate.Month);
                }
                else
                {
                    strValue = strValue + Convert.ToString(currDate.Month);
                }

                if (currDate.Day < 10)
                {
                    strValue = strValue + "0" + Convert.ToString(currDate.Day);
                }
                else
                {
                    strValue = strValue + Convert.ToString(currDate.Day);
                }
            }
            else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "MTH")
            {
                strValue = ACode;
                Include = true;
            }

            // '.00' is removed wherever it occurs, so an amount formatted as 150.00 prints as 150.
            if (strValue.Contains(".00"))
            {
                strValue = strValue.Replace(".00", "");
            }

            // Text longer than the width is cut from the right, and shorter text is right-aligned
            // with spaces.
            if (strValue.Length > intFieldTo)
            {
                RetuString = strValue.Substring(0, Convert.ToInt32(intFieldTo));
            }
            else if (strValue.Length <= intFieldTo)
            {
                RetuString = strValue.PadLeft(Convert.ToInt32(intFieldTo), Convert.ToChar(" "));
            }
            else
            {
                RetuString = strValue;
            }

            if (Include)
            {
                return RetuString;
            }

            // Only formulas not handled above reach this point. If no branch below replaces it,
            // RetuString keeps the padded value from the tail step, so an unknown formula yields
            // spaces of the field width.
            string strFieldType = dtTempRow["FIELDTYPE"].ToString().TrimEnd();
            string strFormula = dtTempRow["Formula_Code"].ToString().TrimEnd();

            strFieldType = strFieldType.Substring(0, 1);
            if (strFieldType == "H")
            {
                if (strFormula == "RSV")
                {
                    strValue = strValue.PadRight(cc - dd + 1, Convert.ToChar(" "));
                }
                else if (strFormula == "ADV")
                {
                    strValue = strValue.PadRight(cc - dd + 1, Convert.ToChar(" "));
                }
                // TIM prints the server time as HHmmss, each part zero-padded to two digits, so
                // 9:05:07 gives 090507.
                if (strFormula == "TIM")
                {
                    DateTime dtmSysTime = System.DateTime.Now;
                    if (dtmSysTime.Hour < 10)
                    {
                        strValue = "0" + Convert.ToString(dtmSysTime.Hour);

                    }
                    else
                    {
                        strValue = Convert.ToString(dtmSysTime.Hour);
                    }

                    if (dtmSysTime.Minute < 10)
                    {
                        strValue = strValue + "0" + Convert.ToString(dtmSysTime.Minute);

                    }
                    else
                    {
                        strValue = strValue + Convert.ToString(dtmSysTime.Minute);
                    }

                    if (dtmSysTime.Second < 10)
                    {
                        strValue = strValue + "0" + Convert.ToString(dtmSysTime.Second);

                    }
                    else
                    {
                        strValue = strValue + Convert.ToString(dtmSysTime.Second);
                    }
                }

                // Header extras are cut or right-aligned to the field width, just as in the shared
                // tail step.
                if (strValue.Length > intFieldTo)
                {

                    RetuString = strValue.Substring(0, Convert.ToInt32(intFieldTo));
                }
                else if (strValue.Length <= intFieldTo)
                {
                    RetuString = strValue.PadLeft(Convert.ToInt32(intFieldTo), Convert.ToChar(" "));
                }
                else
                {
                    RetuString = strValue;
                }
            }
            else if (strFieldType == "S")
            {
                // Summary fields return the raw text when there is any; otherwise the space-padded
                // text from the tail step stands.
                if (strValue != "")
                {
                    RetuString = strValue;
                }

            }
            else if (strFieldType == "D")
            {
                // Employee fields read dtEmpRow, which must have FUND_AC_NO and, for NAM,
                // EMP_NAME. Rows from GetSQLQueryEmp, rows from GetSQLQueryALW and the placeholder
                // row all supply both.
                string sFundAcno = dtEmpRow["FUND_AC_NO"].ToString().TrimEnd();


                tmpNo = 0;
                if (strFormula == "NAM")
                {
                    strValue = dtEmpRow["EMP_NAME"].ToString().TrimEnd();
                }
                else if (strFormula == "IC-ID")
                {
                    // IC-ID prints T when the trimmed fund account starts with T, and S otherwise,
                    // including when the account is empty.
                    if (sFundAcno != "")
                    {
                        if ((dtEmpRow["FUND_AC_NO"].ToString().TrimEnd()).Substring(0, 1) == "T")
                        {
                            strValue = "T";
                        }
                        else
                        {
                            strValue = "S";
                        }
                    }
                    else
                    {
                        strValue = "S";
                    }
                }
                else if (strFormula == "EMPE2")
                {
                    // EMPE2 keeps or adds the S prefix through GetCPFACT, while EMPE strips a
                    // leading S or T.
                    strValue = GetCPFACT(dtEmpRow["FUND_AC_NO"].ToString().TrimEnd(), false);
                }
                else if (strFormula == "EMPE")
                {
                    strValue = GetCPFACT(dtEmpRow["FUND_AC_NO"].ToString().TrimEnd(), true);
                }
                // D values are cut to the width but not padded here. GenCPFReturnDetail right-pads
                // them with spaces afterwards.
                if (strValue.Length > intFieldTo)
                {
                    RetuString = strValue.Substring(0, Convert.ToInt32(intFieldTo));
                }
                else
                {
                    RetuString = strValue;
                }

            }
            else if (strFieldType == "F")
            {
                //********Count the total no of record in New Format

                if (strFormula == "TCNT") // TOTAL NUMBER OF RECOR
                {
                    // TCNT prints totRec zero-padded, so 25 lines in a 7-wide field gives 0000025.
                    // The footer increments totRec before rendering, so the count includes the
                    // footer.
                    strValue = Convert.ToString(totRec).PadLeft(Convert.ToInt32(intFieldTo), Convert.ToChar("0"));
                }
                else if (strFormula == "TAMT") // TOTAL AMOUNT PAID
                {
                    // TAMT prints totAmtPaid in whole cents, truncated, so 1500.256 gives 150025,
                    // zero-padded to the width.
                    strValue = Convert.ToString(Math.Truncate( (totAmtPaid * 100))).PadLeft(Convert.ToInt32(intFieldTo), Convert.ToChar("0"));
                }
                // Other F formulas keep strValue from the tail step; a value already of exact
                // width is returned only when it is non-empty.
                if (strValue.Length > intFieldTo)
                {
                    RetuString = strValue.Substring(0, Convert.ToInt32(intFieldTo));
                }
                else if (strValue.Length < intFieldTo)
                {
                    RetuString = strValue.PadLeft(Convert.ToInt32(intFieldTo), Convert.ToChar(" "));
                }
                else
                {
                    if (strValue != "")
                    {
                        RetuString = strValue;
                    }
                }

            }
            return RetuString;



        }

        /// <summary>
        /// Writes the lines for one employee row. The main line is built from the D00-D99 layout
        /// rows: OW and AW print year-to-date wages in cents, PAYC prints 01, PAY the contribution,
        /// and EMPS the status with Z, F and S mapped to L. It is written only in the new file
        /// type. When CPF_TYPE is empty or null, one more line follows for each non-zero CDAC,
        /// MOSQ, SINDA or EUCF amount of that employee, reusing the same layout.
        /// </summary>
        protected void GenCPFReturnDetail(DataRow dtEmpTrxMainRow, string AdviseCode, string version)
        {
            // A fresh token from csReportFlex is used for the layout and allowance queries here,
            // rather than rptToken.
            DbToken tokenTemp = new DbToken();

            ACode = AdviseCode;

            tokenTemp = csReportFlex.GetDataConnToken();

            logonperiod = (string)HttpContext.Current.Session["period_selection"];
            string DetailSQL = " Select distinct Code, FieldType, Formula_Code, Col_From, Col_To, [Desc] as Descript, "
                + " Value as ValueData, Format as FormatData, TRIMFUNCTION, Delimiter  from OUTDSKCPF_D Where [Code]='CPFPAL' " +
                " and FIELDTYPE between 'D00' and 'D99'  order by FIELDTYPE ";

            DataTable dtDetail = new DataTable();
            dtDetail = csReportFlex.FillDataSetForReport(tokenTemp, DetailSQL, "OUTDSKCPF_D");

            foreach (DataRow drRow in dtDetail.Rows)
            {
                int intfieldTo = Convert.ToInt32((drRow["Col_To"])) - 1;
                int intfieldFrom = Convert.ToInt32((drRow["Col_From"])) - 1;

                FieldSizeValue = Convert.ToInt32((drRow["Col_To"])) - Convert.ToInt32((drRow["Col_From"])) + 1;
                if (drRow["Formula_Code"].ToString().TrimEnd() == "EMP" & isNewFileType)
                {
                    FieldSizeValue = 15;
                }
                else if (drRow["Formula_Code"].ToString().TrimEnd() == "NAM" && version == "N")
                    FieldSizeValue = 66;
                if (drRow["Formula_Code"].ToString().TrimEnd() == "MTH")
                {
                    tmp = ACode;
                }
                else if (drRow["Formula_Code"].ToString().TrimEnd() == "OW")
                {
                    // Negative wages print as zeros. Otherwise the wage is multiplied by 100 and
                    // the text is cut at the decimal point, so 3456.78 becomes '345678.00', then
                    // 345678, then zero-padded to the width.
                    if (Convert.ToDecimal(dtEmpTrxMainRow["CPFOWWAGE"]) >= 0)
                    {
                        tmp = Convert.ToString((Convert.ToDecimal(dtEmpTrxMainRow["CPFOWWAGE"]) * 100));
                        int index = tmp.IndexOf('.');
                        tmp = index > -1 ? tmp.Remove(index) : tmp;
                        tmp = tmp.PadLeft(Convert.ToInt32(FieldSizeValue), Convert.ToChar("0"));
                    }
                    else
                    {
                        tmp = Convert.ToString(Convert.ToString("0").PadLeft(Convert.ToInt32(FieldSizeValue), Convert.ToChar("0")));
                    }
                }
                else if (drRow["Formula_Code"].ToString().TrimEnd() == "AW")
                {
                    if (Convert.ToDecimal(dtEmpTrxMainRow["CPFAWWAGE"]) >= 0)
                    {
                        tmp = Convert.ToString((Convert.ToDecimal(dtEmpTrxMainRow["CPFAWWAGE"]) * 100));

                        int indexAW = tmp.IndexOf('.');
                        tmp = indexAW > -1 ? tmp.Remove(indexAW) : tmp;
                        tmp = tmp.PadLeft(Convert.ToInt32(FieldSizeValue), Convert.ToChar("0"));
                    }
                    else
                    {
                        tmp = "0".PadLeft(Convert.ToInt32(FieldSizeValue), Convert.ToChar("0"));
                    }
                }

                else if (drRow["Formula_Code"].ToString().TrimEnd() == "PAYC")
                {
                    tmp = "01";
                }

                else if (drRow["Formula_Code"].ToString().TrimEnd() == "PAY")
                {
                    // For an empty CPF_TYPE the amount is |TOTAL_CPF - VOLCPF|, for MSO it is the
                    // MSO column, and otherwise it is TOTAL_CPF. Each is multiplied by 100 and
                    // truncated, so 512.349 gives 51234.
                    if (CPF_TYPE == "")
                        tmpNo = Math.Truncate( Math.Abs(Convert.ToDecimal(dtEmpTrxMainRow["TOTAL_CPF"]) - Convert.ToDecimal(dtEmpTrxMainRow["VOLCPF"])) * 100);
                    else if (CPF_TYPE == "MSO")
                        tmpNo = Math.Truncate( Math.Abs(Convert.ToDecimal(dtEmpTrxMainRow["MSO"])) * 100);
                    else
                        tmpNo = Math.Truncate( Math.Abs(Convert.ToDecimal(dtEmpTrxMainRow["TOTAL_CPF"])) * 100);
                    tmp = Convert.ToString(tmpNo);
                    tmp = tmp.Replace(".00", "");

                    tmp = tmp.PadLeft(Convert.ToInt32(FieldSizeValue), Convert.ToChar("0"));

                }

                else if (drRow["Formula_Code"].ToString().TrimEnd() == "EMPS")
                {
                    // Statuses Z, F and S all print as L; any other status prints as stored.
                    if (dtEmpTrxMainRow["EMP_STATUS"].ToString().TrimEnd() == "Z" || dtEmpTrxMainRow["EMP_STATUS"].ToString().TrimEnd() == "F" || dtEmpTrxMainRow["EMP_STATUS"].ToString().TrimEnd() == "S")
                    {
                        tmp = "L";
                    }
                    else
                    {
                        tmp = dtEmpTrxMainRow["EMP_STATUS"].ToString().TrimEnd();
                    }
                }


                else
                {
                    // Every other formula, such as NAM, EMPE or FIX, is rendered by
                    // getStrDiskFormula with the employee row as data.
                    tmp = getStrDiskFormula(drRow, dtEmpTrxMainRow, isNewFileType, ref CPF_TYPE, ACode, version);
                }

                if (tmp.Contains(".00"))
                {
                    tmp = tmp.Replace(".00", "");
                }
                // Every field is forced to exactly FieldSizeValue characters, cut from the right
                // or padded with trailing spaces, so the columns line up even for values
                // getStrDiskFormula right-aligned.
                if (tmp.Length > FieldSizeValue)
                {
                    tmp = tmp.Substring(0, Convert.ToInt32(FieldSizeValue));
                }
                else if (tmp.Length < FieldSizeValue)
                {

                    tmp = tmp.PadRight(Convert.ToInt32(FieldSizeValue), Convert.ToChar(" "));
                }
                Str1 = Str1 + tmp;

            }

            // With version N the line is cut to 150 characters first; in either version it is then
            // padded to 150 and written.
            if (isNewFileType)
            {
                if (version == "N" && Str1.Length > 150) Str1 = Str1.Substring(0, 150);
                Str1 = Str1.PadRight(150, Convert.ToChar(" "));
                FileWriterProcess = FileWriterProcess + Str1 + "\r\n";
                Str1 = "";
                totRec++;
            }

            // Category lines are produced only when CPF_TYPE is empty or null; MSO and other typed
            // runs write only the main line.
            if (CPF_TYPE == "" || CPF_TYPE == null)
            {
                Str1 = "";

                tmpNo = 0;

                string s_Sql = GetSQLQueryALW();
                // Restricts the allowance query to this employee by adding an EMP_NO test to the
                // placeholder. The employee number is quote-escaped, and the placeholder is kept
                // so the user's XQuery filter is still substituted next.
                s_Sql = s_Sql.Replace("$QueryString$", "$QueryString$ and EMPLOYEE.EMP_NO='" + SqlText(dtEmpTrxMainRow["EMP_NO"].ToString().TrimEnd()) + "' ");


                string queryString = "";
                queryString = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

                string sPROFILECODE = EPayrollSession.sProfileID.ToUpper();

                s_Sql = s_Sql.Replace("$LOGON_PERIOD$", "'" + logonperiod + "'");
                s_Sql = s_Sql.Replace("$PROFCODE$", sPROFILECODE);
                s_Sql = s_Sql.Replace("$TVALUE$", saccno);
                s_Sql = s_Sql.Replace("$TTYPE$", sacctype);
                s_Sql = s_Sql.Replace("$QueryString$", queryString);


                DataTable dtResult = csReportFlex.FillDataSetForReport(tokenTemp, s_Sql, "EMPALWSUM");
                // Rows with an empty EMPCODE are skipped, and COMC rows never produce a line.
                foreach (DataRow dr in dtResult.Rows)
                {
                    if (dr["EMPCODE"].ToString().TrimEnd() != "")
                    {
                        if (dr["PAYCODE"].ToString().TrimEnd() != "COMC")
                        {
                            foreach (DataRow drRow in dtDetail.Rows)
                            {
                                FieldSizeValue = Convert.ToInt32((drRow["Col_To"])) - Convert.ToInt32(drRow["Col_From"]) + 1;
                                if (drRow["Formula_Code"].ToString().TrimEnd() == "EMP" & isNewFileType)
                                {
                                    FieldSizeValue = 15;
                                }
                                if (drRow["Formula_Code"].ToString().TrimEnd() == "OW")
                                {
                                    // tmpNo is zero at this point, so OW and AW print as all zeros
                                    // on category lines.
                                    tmp = Convert.ToString(tmpNo).PadLeft(Convert.ToInt32(FieldSizeValue), Convert.ToChar("0"));
                                }
                                else if (drRow["Formula_Code"].ToString().TrimEnd() == "AW")
                                {
                                    tmp = Convert.ToString(tmpNo).PadLeft(Convert.ToInt32(FieldSizeValue), Convert.ToChar("0"));
                                }

                                else if (drRow["Formula_Code"].ToString().TrimEnd() == "PAYC")
                                {
                                    // MOSQ prints 02, SINDA 03, CDAC 04 and EUCF 05, the same
                                    // numbering processLine uses for its advice codes.
                                    if (dr["PAYCODE"].ToString().TrimEnd() == "MOSQ")
                                    {
                                        tmp = "02";
                                    }
                                    else if (dr["PAYCODE"].ToString().TrimEnd() == "SINDA")
                                    {
                                        tmp = "03";
                                    }
                                    else if (dr["PAYCODE"].ToString().TrimEnd() == "CDAC")
                                    {
                                        tmp = "04";
                                    }
                                    else if (dr["PAYCODE"].ToString().TrimEnd() == "EUCF")
                                    {
                                        tmp = "05";
                                    }
                                }

                                else if (drRow["Formula_Code"].ToString().TrimEnd() == "PAY")
                                {
                                    // The category amount is made positive, multiplied by 100 and
                                    // truncated, so -12.349 prints as 1234, zero-padded.
                                    tmp = Convert.ToString((Math.Truncate(Math.Abs(Convert.ToDecimal(dr["Amount"]) * 100))));
                                    tmp = tmp.PadLeft(Convert.ToInt32(FieldSizeValue), Convert.ToChar("0"));
                                }
                                else if (drRow["Formula_Code"].ToString().TrimEnd() == "EMPS")
                                {
                                    // Category lines carry a blank status, padded to the field
                                    // width.
                                    tmp = " ";
                                }
                                else
                                {
                                    tmp = getStrDiskFormula(drRow, dr, isNewFileType, ref CPF_TYPE, ACode);
                                }

                                if (tmp.Length > FieldSizeValue)
                                {
                                    tmp = tmp.Substring(0, Convert.ToInt32(FieldSizeValue));
                                }
                                else if (tmp.Length < FieldSizeValue)
                                {

                                    tmp = tmp.PadRight(Convert.ToInt32(FieldSizeValue), Convert.ToChar(" "));
                                }
                                Str1 = Str1 + tmp;

                            }
                        }

                        // A line is written only for a non-zero amount. In the new format it is
                        // padded to 150 characters; in the old format it is written at its natural
                        // length.
                        if ((Convert.ToDecimal(dr["Amount"])) != 0 & dr["PAYCODE"].ToString().TrimEnd() != "COMC")
                        {
                            if (isNewFileType)
                            {
                                Str1 = Str1.PadRight(150, Convert.ToChar(" "));
                            }
                            FileWriterProcess = FileWriterProcess + Str1 + "\r\n";
                            Str1 = "";
                            totRec++;
                        }
                        Str1 = "";
                    }
                }
            }
        }

        /// <summary>
        /// Writes the last line from the F00-F99 layout rows. ProcessFile passes the first employee
        /// row, or the placeholder row, so any D field has data. The ref parameter shadows the
        /// field of the same name, and ProcessFile passes that field, so appending here updates the
        /// shared file text.
        /// </summary>
        protected void GenCPFreturnFooter(ref string FileWriterProcess, DataRow dtEmpRow, string AdvCode)
        {
            ACode = AdvCode;

            DbToken tokenTemp = new DbToken();

            tokenTemp = csReportFlex.GetDataConnToken();
            string FooterSQL = "Select Code, FieldType, Formula_Code, Col_From, Col_To, [Desc] as Descript, Value as ValueData, Format as FormatData, TRIMFUNCTION, Delimiter from OUTDSKCPF_D Where [Code]='CPFPAL' and FIELDTYPE between 'F00' and 'F99'  order by FIELDTYPE ";

            DataTable dtResult = new DataTable();
            dtResult = csReportFlex.FillDataSetForReport(tokenTemp, FooterSQL, "OUTDSKCPF_D");

            string strLine = "";
            // Counted before the fields are rendered so that TCNT includes this footer line.
            totRec++;
            foreach (DataRow drRow in dtResult.Rows)
            {
                strLine = strLine + getStrDiskFormula(drRow, dtEmpRow, isNewFileType, ref CPF_TYPE, ACode);
            }

            if (isNewFileType)
            {
                strLine = strLine.PadRight(150, Convert.ToChar(" "));

            }
            FileWriterProcess = FileWriterProcess + strLine + "\r\n";
            strLine = "";
        }


        #endregion

        #region PROCESSING FILE

        /// <summary>
        /// Entry point for the text file. It stores the arguments in fields, builds the temporary
        /// tables, writes header, summary, detail lines and footer, and returns the file text. It
        /// depends on the web session for the period, user id and filters, and on setup
        /// employer_cpf_by to filter by company or by account. Employees are in scope when they
        /// have a transaction with pay code Paycode in the period.
        /// </summary>
        public string ProcessFile(string Paycode, string CPFType, string acctype, string svolaccno, string accno,
                                 string WebNumAddFWLValue, string WebNumCommFactorValue, string WebNumInterestFWLValue,
                                 string WebNumInterestCPFContValue, string WebNumFWLLateValue, string WebNumCPFLateValue,
                                 string WebNumAdviseCodeValue, string WebNumChestFactorValue, string ddlDateID,
                                  bool isFWLExclude, string sortbyitem, string Company, string version = "O")
        {
            // Paycode, accno and Company are quote-escaped here because they are spliced into SQL
            // literals. The numeric web inputs reach SQL only through SqlNumber.
            Paycode = SqlText(Paycode);

            // Reset at the start of every run, since instance fields keep their values across
            // calls on the same object.
            FileWriterProcess = "";
            ctInit = 0;

            rptToken = new DbToken();
            rptToken = csReportFlex.GetDataConnToken();

            DbConnTemp = new DbConnect();
            // The connection is opened on the report token and kept in the session under
            // CPF_DbConn until it is closed at the end of the run.
            DbConnTemp.OpenConnection(rptToken);


            System.Web.HttpContext.Current.Session["CPF_DbConn"] = DbConnTemp;

            CPF_TYPE = CPFType;
            sacctype = acctype;
            saccno = SqlText(accno);
            volaccno = svolaccno;
            sComCode = SqlText(Company);
            sWebNumAddFWLValue = WebNumAddFWLValue;
            sWebNumCommFactorValue = WebNumCommFactorValue;
            sWebNumInterestFWLValue = WebNumInterestFWLValue;
            sWebNumInterestCPFContValue = WebNumInterestCPFContValue;
            sWebNumFWLLateValue = WebNumFWLLateValue;
            sWebNumCPFLateValue = WebNumCPFLateValue;
            sWebNumAdviseCodeValue = WebNumAdviseCodeValue;
            sWebNumChestFactorValue = WebNumChestFactorValue;
            isExcludeFWL = isFWLExclude;
            sddlDateID = ddlDateID;

            string sessionId = (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"])).SUserId.ToString().TrimEnd().ToUpper();

            //Fix Issue in Tablet , below char cause temp table didn't set name correctly
            sessionId = sessionId.Replace(" ", "_");
            logonperiod = (string)HttpContext.Current.Session["period_selection"];

            // Visibility Y adds a filter on an empty employee number, a value the EMPLOYEE
            // subqueries elsewhere exclude with EMP_NO <> ''. Visibility Q excludes the employees
            // matched by the token's WQUERY condition. Each filter exists in an EMP_NO form and an
            // EMPCODE form to suit the table alias.
            string empTrxVisibility = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string sqlInject = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string sOwnUserQry = EMSGlobal.UserQuery();
            string payrollempfilter = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            string EmployeeFilter = "";
            string EmpTrxEmployeeFilter = "";
            string EmpAlwEmployeeFilter = "";


            BaseAdapter objBaseAdapter = new BaseAdapter();
            string by_value = objBaseAdapter.LoadSetupParam("employer_cpf_by", "ePayroll");

            // Same choice as in GetSQLQueryEmp: setup COM filters transactions by company code,
            // and otherwise by MSOACCNO or CPFVOLACC equal to saccno.
            string reftype = by_value == "COM" ? "COM" : "REF";
            string reftypecode = by_value == "COM" ? sComCode : saccno;


            if (empTrxVisibility == "Y")
            {
                EmployeeFilter = EmployeeFilter + " and AA.EMP_NO='' ";
                EmpTrxEmployeeFilter = EmpTrxEmployeeFilter + " and AA.EMPCODE='' ";
                EmpAlwEmployeeFilter = EmpAlwEmployeeFilter + " and AA.EMP_NO='' ";
            }
            if (empTrxVisibility == "Q")
            {
                EmployeeFilter = EmployeeFilter + " and AA.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sqlInject + ") ";
                EmpTrxEmployeeFilter = EmpTrxEmployeeFilter + " and AA.EMPCODE not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sqlInject + ") ";
                EmpAlwEmployeeFilter = EmpAlwEmployeeFilter + " and AA.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sqlInject + ") ";
            }

            // First builds a '#' copy of the period's transactions with SELECT INTO, passing each
            // amount column through Query.Decrypt with the session's IsEncrypt flag. The account
            // column selected is MSOACCNO for MSO runs and CPFVOLACC otherwise.
            bool bln2 = csReportFlex.UpdateQuery2(rptToken, "Drop table #Temp_PHTRX_Z_" + sessionId);
            string strSQLTempobj = "Select ID,PERIOD,CYCLE,EMPCODE,NO,PAYCODE,DEPARTMENT,\r\n"
                + "COSTCENTER,CATEGORY,COMPANY,TRANSTYPE, CPFREFERENCE,\r\n"
                + (CPFType == "MSO" ? "MSOACCNO, " : "CPFVOLACC, ")
                + "CPFTYPE,CURR_CODE,FAMOUNT,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,SCURR_CODE,\r\n"
                + "FCURR_CODE,EXCHANGE_RATE,BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,\r\n"
                + "TRIAL_RUN,SPLIT_AMT,SECTION,DIVISION,CLASSIFICATION_CODE,"
                + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE,\r\n"
                + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER,\r\n"
                + Query.Decrypt("RATE", EPayrollSession.IsEncrypt) + " RATE,"
                + Query.Decrypt("HOURLYRATE", EPayrollSession.IsEncrypt) + " HOURLYRATE,\r\n"
                + Query.Decrypt("FAMOUNT_EE", EPayrollSession.IsEncrypt) + " FAMOUNT_EE,"
                + Query.Decrypt("FAMOUNT_ER", EPayrollSession.IsEncrypt) + " FAMOUNT_ER,\r\n"
                + Query.Decrypt("DAILYRATE", EPayrollSession.IsEncrypt) + " DAILYRATE,"
                + Query.Decrypt("HOURLYAMT", EPayrollSession.IsEncrypt) + " HOURLYAMT,\r\n"
                + Query.Decrypt("DAILYAMT", EPayrollSession.IsEncrypt) + " DAILYAMT,"
                + Query.Decrypt("CV_AMT_EE", EPayrollSession.IsEncrypt) + " CV_AMT_EE,\r\n"
                + Query.Decrypt("CV_AMT_ER", EPayrollSession.IsEncrypt) + " CV_AMT_ER  into  #Temp_PHTRX_Z_" + sessionId + " from P_HTRX where Period='" + logonperiod + "'";

            strSQLTempobj += reftype == "COM" ? " and P_HTRX.COMPANY='" + reftypecode + "'" :
                        CPFType == "MSO" ? " and P_HTRX.MSOACCNO='" + reftypecode + "' " : " and P_HTRX.CPFVOLACC='" + reftypecode + "' ";
            // Employees are in scope when they have a Paycode transaction in the same period;
            // trial-run rows marked T are left out.
            strSQLTempobj += " and EMPCODE in\r\n" +
                    "(Select EMPCODE FROM P_HTRX RR Where PAYCODE='" + Paycode + "' and RR.PERIOD=P_HTRX.PERIOD)  and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'  ";

            bln2 = csReportFlex.UpdateQuery2(rptToken, strSQLTempobj);


            // When Sql_Limit_Access is '1', this drop has the same name as the SELECT INTO copy
            // above, and the table is then recreated with an explicit schema.
            bln2 = csReportFlex.UpdateQuery2(rptToken, "Drop table " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId));
            // Permanent tables get a primary key on ID named after the session suffix, while '#'
            // tables get no key.
            string ptablesql = "Create Table " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + "([ID] [int] not null,[PERIOD] [nchar](6) NULL,[CYCLE] [nchar](1) NULL,[EMPCODE] [nchar](12) NULL,[NO] [int] NULL,\r\n" +
                 "[PAYCODE] [nchar](20) NULL,[AMT_EE] [float] NULL,[AMT_ER] [float] NULL,[DEPARTMENT] [nchar](12) NULL,[COSTCENTER] [nchar](12) NULL,[CATEGORY] [nchar](12) NULL,\r\n" +
                 "[COMPANY] [nchar](12) NULL,[TRANSTYPE] [nchar](8) NULL,[CPFREFERENCE] [nvarchar](50) NULL,[MSOACCNO] [nvarchar](50) NULL,[CPFVOLACC] [nvarchar](50) NULL,[CPFTYPE] [nchar](1) NULL,[CURR_CODE] [nchar](12) NULL,[FAMOUNT] [float] NULL,\r\n" +
                 "[RATE] [float] NULL,[FREQUENCY] [float] NULL,[OT_TYPE] [varchar](15) NULL,[DESCR] [nchar](50) NULL,[DAY] [float] NULL,[HOUR] [float] NULL,[HOURLYRATE] [float] NULL,\r\n" +
                 "[DAILYRATE] [float] NULL,[DAILYAMT] [float] NULL,[HOURLYAMT] [float] NULL,[SCURR_CODE] [nchar](12) NULL,[FCURR_CODE] [nchar](40) NULL,[EXCHANGE_RATE] [float] NULL,\r\n" +
                 "[FAMOUNT_EE] [float] NULL,[FAMOUNT_ER] [float] NULL,[CV_AMT_EE] [float] NULL,[CV_AMT_ER] [float] NULL,[BASE_EXCHANGE_RATE] [float] NULL,[FACTOR] [float] NULL,[BATCH_GROUP] [nvarchar](25) NULL,\r\n" +
                 "[TRIAL_RUN] [nvarchar](1) NULL,[SPLIT_AMT] [varchar](1) NULL,[SECTION] [nvarchar](12) NULL,[DIVISION] [nvarchar](12) NULL,[CLASSIFICATION_CODE] [nvarchar](12) NULL\r\n" + (EPayrollSession.Sql_Limit_Access == "1" ? ");\r\n" : "CONSTRAINT pk_Temp_PHTRX_Z_" + sessionId + " PRIMARY KEY (ID)) ;\r\n");


            // Fills the table from P_HTRX joined to EMPLOYEE, with the account filter, the Paycode
            // scope, the trial-run exclusion, the visibility filter, the token's XQuery text and
            // EMSGlobal.UserQuery() appended.
            ptablesql += "INSERT INTO " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" + sessionId : "Temp_PHTRX_Z_" + sessionId) + "\r\nSelect AA.ID,PERIOD,CYCLE,EMPCODE,NO,PAYCODE," + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE," + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER ," +
            "DEPARTMENT,COSTCENTER,AA.CATEGORY,COMPANY,TRANSTYPE,CPFREFERENCE,MSOACCNO,CPFVOLACC,\r\n" +
            "CPFTYPE,CURR_CODE,FAMOUNT," + Query.Decrypt("RATE", EPayrollSession.IsEncrypt) + " RATE ,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR," + Query.Decrypt("HOURLYRATE", EPayrollSession.IsEncrypt) + " HOURLYRATE, " + Query.Decrypt("DAILYRATE", EPayrollSession.IsEncrypt) + " DAILYRATE," + Query.Decrypt("DAILYAMT", EPayrollSession.IsEncrypt) + " DAILYAMT," + Query.Decrypt("HOURLYAMT", EPayrollSession.IsEncrypt) + " HOURLYAMT,SCURR_CODE,\r\n" +
            "AA.FCURR_CODE,EXCHANGE_RATE," + Query.Decrypt("FAMOUNT_EE", EPayrollSession.IsEncrypt) + " FAMOUNT_EE," + Query.Decrypt("FAMOUNT_ER", EPayrollSession.IsEncrypt) + " FAMOUNT_ER, " + Query.Decrypt("CV_AMT_EE", EPayrollSession.IsEncrypt) + " CV_AMT_EE," + Query.Decrypt("CV_AMT_ER", EPayrollSession.IsEncrypt) + " CV_AMT_ER ,BASE_EXCHANGE_RATE,FACTOR,AA.BATCH_GROUP,TRIAL_RUN,\r\n" +
            "SPLIT_AMT,SECTION,DIVISION,AA.CLASSIFICATION_CODE \r\n" +
            "FROM P_HTRX AA INNER JOIN EMPLOYEE ON AA.EMPCODE=EMPLOYEE.EMP_NO\r\n" +
            "WHERE Period='" + logonperiod + "' ";

            ptablesql += reftype == "COM" ? " and AA.COMPANY='" + reftypecode + "'" :
                                    CPFType == "MSO" ? " and AA.MSOACCNO='" + reftypecode + "' " : " and AA.CPFVOLACC='" + reftypecode + "' ";
            ptablesql += "and EMPCODE in (Select EMPCODE FROM P_HTRX RR Where PAYCODE='" + Paycode + "' and RR.PERIOD=AA.PERIOD) and isnull(AA.TRIAL_RUN,space(0)) <> 'T'" + EmpTrxEmployeeFilter + " " + payrollempfilter + " " + sOwnUserQry;


            bln2 = csReportFlex.UpdateQuery2(rptToken, ptablesql);
            bln2 = csReportFlex.UpdateQuery2(rptToken, "Drop table " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_INC_" + sessionId : "Temp_PHTRX_INC_" + sessionId));

            // Creates the Temp_PHTRX_INC_ table with a single EMPCODE column in the same batch as
            // a query selecting employees with non-zero summed Paycode employee amounts. That
            // query also unions employees whose FUND_LEVY class appears in FW_LEVY for the
            // period's first four characters under category NON or FWL.
            ptablesql = "Create Table " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_INC_" + sessionId : "Temp_PHTRX_INC_" + sessionId) + "([EMPCODE] [nchar](12)\r\n" + (EPayrollSession.Sql_Limit_Access == "1" ? ");\r\n" : "CONSTRAINT pk_Temp_PHTRX_INC_" + sessionId + " PRIMARY KEY (EMPCODE)) ;\r\n") +
            "Select distinct EMPCODE FROM (\r\n" +
            "    Select empcode  from P_HTRX AA where  PAYCODE='" + Paycode + "' and isnull(AA.TRIAL_RUN,space(0)) <> 'T' ";
            ptablesql += reftype == "COM" ? " and AA.COMPANY='" + reftypecode + "'" :
                             CPFType == "MSO" ? " and AA.MSOACCNO='" + reftypecode + "' " : " and AA.CPFVOLACC='" + reftypecode + "' ";
            ptablesql += " " + EmpTrxEmployeeFilter + "    group by EMPCODE     having     Sum(isnuLL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0)) <> 0     union " +

            "    Select  empcode from P_HTRX AA Where EMPCODE in (Select EMP_NO from EMPLOYEE where RTRIM(isnull(FUND_LEVY,'#%#%'))     in "
            + "(Select  RTRIM(class) from FW_LEVY where YEAR = '" + logonperiod.Substring(0, 4) + "' and CATEGORY in ('NON','FWL') ))  and     "
            + "PAYCODE='" + Paycode + "' and isnull(AA.TRIAL_RUN,space(0)) <> 'T'  " + EmpTrxEmployeeFilter + "    group by EMPCODE     having     Sum(isnuLL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0)) <> 0 ) BB  \r\n" +
            " INNER JOIN EMPLOYEE ON BB.EMPCODE=EMPLOYEE.EMP_NO WHERE EMPLOYEE.EMP_NO<>''" + payrollempfilter + sOwnUserQry;

            bln2 = csReportFlex.UpdateQuery2(rptToken, ptablesql);

            // Builds the year-to-date table from YTDEMPL joined to the transactions and
            // V_Employee_Status, carrying EMP_STATUS and EMPCODE for the employee query. It uses
            // the same account filter, visibility filter and Paycode scope as the transaction
            // copy.
            string CreateYTDSQL = "CREATE TABLE " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_YTDEMPL_PAL_" + sessionId : "Temp_YTDEMPL_PAL_" + sessionId) + "([ID] [int] ,[EMP_CODE] [nchar](12) NOT NULL,[PERIOD] [nchar](6) NOT NULL,[CYCLE] [nchar](1) NOT NULL,\r\n" +
            "[CPFOWWAGE] [float] NULL,[CPFAWWAGE] [float] NULL,[EMPLOYEECPF] [float] NULL,[EMPLOYERCPF] [float] NULL,[OTWAGE] [float] NULL,[NPLWAGE] [float] NULL,\r\n" +
            "[NPLDAY] [float] NULL,[ABSENTDAY] [float] NULL,[WORKDAY] [float] NULL,[GROSSWAGE] [float] NULL,[GRP_BASIC] [float] NULL,[GRP_ALLOWANCE] [float] NULL,\r\n" +
            "[GRP_TOTAL] [float] NULL,[GRP_C_SHIFT] [float] NULL,[GRP_1_SHIFT] [float] NULL,[GRP_2_SHIFT] [float] NULL,[GRP_3_SHIFT] [float] NULL,[GRP_4_SHIFT] [float] NULL,\r\n" +
            "[GRP_5_SHIFT] [float] NULL,[GRP_6_SHIFT] [float] NULL,[GRP_AVG_SHIFT] [float] NULL,[GRP_D_RATE] [float] NULL,[GRP_H_RATE] [float] NULL,[ACTUAL_AW_PAID] [float] NULL,\r\n" +
            "[OWCPFEMPEE] [float] NULL,[OWCPFEMPER] [float] NULL,[AWCPFEMPEE] [float] NULL,[AWCPFEMPER] [float] NULL,[NSPOT] [float] NULL,[NSPSHIFT] [float] NULL,[NSPALLW] [float] NULL,\r\n" +
            "[NSPDAILY] [float] NULL,[NSPRATE] [float] NULL,[MSOWAGE] [float] NULL,[MSO] [float] NULL,[BONUSP] [float] NULL,[BONUSPEE] [float] NULL,[BONUSPER] [float] NULL,\r\n" +
            "[ADJCPFWAGE] [float] NULL,[CPFMAXBAL] [float] NULL,[MSOADDWAGE] [float] NULL,[MSOADD] [float] NULL,[UNIONWAGE] [float] NULL,[ORI_OWWAGE] [float] NULL,[ORI_AWWAGE] [float] NULL,\r\n" +
            "EMP_STATUS nvarchar(1) NULL,EMPCODE [nchar](12) NOT NULL \r\n" + (EPayrollSession.Sql_Limit_Access == "1" ? ");\r\n" : "CONSTRAINT pk_#Temp_YTDEMPL_Z_" + sessionId + " PRIMARY KEY (EMP_CODE,Period,CYCLE)) ;\r\n") + "INSERT INTO "

            + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_YTDEMPL_PAL_" + sessionId : "Temp_YTDEMPL_PAL_" + sessionId) + "\r\nSelect YTDEMPL.ID,EMP_CODE,YTDEMPL.PERIOD,YTDEMPL.CYCLE," + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + " CPFOWWAGE ," + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + " CPFAWWAGE ," + Query.Decrypt("EMPLOYEECPF", EPayrollSession.IsEncrypt) + " EMPLOYEECPF ," + Query.Decrypt("EMPLOYERCPF", EPayrollSession.IsEncrypt) + " EMPLOYERCPF ," + Query.Decrypt("OTWAGE", EPayrollSession.IsEncrypt) + " OTWAGE ," + Query.Decrypt("NPLWAGE", EPayrollSession.IsEncrypt) + " NPLWAGE ," + Query.Decrypt("NPLDAY", EPayrollSession.IsEncrypt) + " NPLDAY ,\r\n" +
            Query.Decrypt("ABSENTDAY", EPayrollSession.IsEncrypt) + " ABSENTDAY ," + Query.Decrypt("WORKDAY", EPayrollSession.IsEncrypt) + " WORKDAY ," + Query.Decrypt("GROSSWAGE", EPayrollSession.IsEncrypt) + " GROSSWAGE ," + Query.Decrypt("GRP_BASIC", EPayrollSession.IsEncrypt) + " GRP_BASIC ," + Query.Decrypt("GRP_ALLOWANCE", EPayrollSession.IsEncrypt) + " GRP_ALLOWANCE ," + Query.Decrypt("GRP_TOTAL", EPayrollSession.IsEncrypt) + " GRP_TOTAL ," + Query.Decrypt("GRP_C_SHIFT", EPayrollSession.IsEncrypt) + " GRP_C_SHIFT ," + Query.Decrypt("GRP_1_SHIFT", EPayrollSession.IsEncrypt) + " GRP_1_SHIFT ," + Query.Decrypt("GRP_2_SHIFT", EPayrollSession.IsEncrypt) + " GRP_2_SHIFT ,\r\n" +
            Query.Decrypt("GRP_3_SHIFT", EPayrollSession.IsEncrypt) + " GRP_3_SHIFT ," + Query.Decrypt("GRP_4_SHIFT", EPayrollSession.IsEncrypt) + " GRP_4_SHIFT ," + Query.Decrypt("GRP_5_SHIFT", EPayrollSession.IsEncrypt) + " GRP_5_SHIFT ," + Query.Decrypt("GRP_6_SHIFT", EPayrollSession.IsEncrypt) + " GRP_6_SHIFT ," + Query.Decrypt("GRP_AVG_SHIFT", EPayrollSession.IsEncrypt) + " GRP_AVG_SHIFT ," + Query.Decrypt("GRP_D_RATE", EPayrollSession.IsEncrypt) + " GRP_D_RATE ," + Query.Decrypt("GRP_H_RATE", EPayrollSession.IsEncrypt) + " GRP_H_RATE ," + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + " ACTUAL_AW_PAID ," + Query.Decrypt("OWCPFEMPEE", EPayrollSession.IsEncrypt) + " OWCPFEMPEE ," + Query.Decrypt("OWCPFEMPER", EPayrollSession.IsEncrypt) + " OWCPFEMPER ,\r\n" +
            Query.Decrypt("AWCPFEMPEE", EPayrollSession.IsEncrypt) + " AWCPFEMPEE," + Query.Decrypt("AWCPFEMPER", EPayrollSession.IsEncrypt) + " AWCPFEMPER, " + Query.Decrypt("NSPOT", EPayrollSession.IsEncrypt) + " NSPOT ," + Query.Decrypt("NSPSHIFT", EPayrollSession.IsEncrypt) + " NSPSHIFT ," + Query.Decrypt("NSPALLW", EPayrollSession.IsEncrypt) + " NSPALLW ," + Query.Decrypt("NSPDAILY", EPayrollSession.IsEncrypt) + " NSPDAILY ," + Query.Decrypt("NSPRATE", EPayrollSession.IsEncrypt) + " NSPRATE ,"
            + Query.Decrypt("MSOWAGE", EPayrollSession.IsEncrypt) + " MSOWAGE ," + Query.Decrypt("MSO", EPayrollSession.IsEncrypt) + " MSO ," + Query.Decrypt("BONUSP", EPayrollSession.IsEncrypt) + " BONUSP ," + Query.Decrypt("BONUSPEE", EPayrollSession.IsEncrypt) + " BONUSPEE ," + Query.Decrypt("BONUSPER", EPayrollSession.IsEncrypt) + " BONUSPER ,\r\n" +
            Query.Decrypt("ADJCPFWAGE", EPayrollSession.IsEncrypt) + " ADJCPFWAGE ," + Query.Decrypt("CPFMAXBAL", EPayrollSession.IsEncrypt) + " CPFMAXBAL ," + Query.Decrypt("MSOADDWAGE", EPayrollSession.IsEncrypt) + " MSOADDWAGE ," + Query.Decrypt("MSOADD", EPayrollSession.IsEncrypt) + " MSOADD ,"
            + Query.Decrypt("UNIONWAGE", EPayrollSession.IsEncrypt) + " UNIONWAGE ," + Query.Decrypt("ORI_OWWAGE", EPayrollSession.IsEncrypt) + " ORI_OWWAGE ," + Query.Decrypt("ORI_AWWAGE", EPayrollSession.IsEncrypt) + " ORI_AWWAGE, \r\n" +
            "AA.EMP_STATUS as EMP_STATUS, P_HTRX.EMPCODE as EMPCODE \r\n" +
            "FROM YTDEMPL, P_HTRX, V_Employee_Status AA where EMPCODE=EMP_NO ";
            CreateYTDSQL += reftype == "COM" ? " and P_HTRX.COMPANY='" + reftypecode + "'" :
                 CPFType == "MSO" ? " and P_HTRX.MSOACCNO='" + reftypecode + "' " : " and P_HTRX.CPFVOLACC='" + reftypecode + "' ";
            CreateYTDSQL += " and AA.Period=P_HTRX.PERIOD " +
             " and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' " + EmployeeFilter + "  and YTDEMPL.EMP_CODE=P_HTRX.EMPCODE and YTDEMPL.EMP_CODE=EMP_NO and EMP_NO=EMPCODE and YTDEMPL.PERIOD=P_HTRX.PERIOD and YTDEMPL.PERIOD=AA.PERIOD   and P_HTRX.EMPCODE in (Select EMPCODE FROM P_HTRX RR Where PAYCODE='" + Paycode + "' and RR.PERIOD=P_HTRX.PERIOD)   and AA.Period='" + logonperiod.Substring(0, 6) + "'  and  P_HTRX.Period='" + logonperiod.Substring(0, 6) + "' ";
            CreateYTDSQL = CreateYTDSQL.Replace("$LOGON_PERIOD$", "'" + logonperiod.Substring(0, 6) + "'");

            bln2 = csReportFlex.UpdateQuery2(rptToken, "Drop table " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_YTDEMPL_PAL_" + sessionId : "Temp_YTDEMPL_PAL_" + sessionId) + " ");
            bln2 = csReportFlex.UpdateQuery2(rptToken, CreateYTDSQL);

            // The header and summary must follow the table creation, because CountSumProcess
            // queries these tables and the header resets totRec.
            ACode = WebNumAdviseCodeValue;
            GenCPFreturnHeader(ACode);
            GenCPFreturnSumDetail(Paycode, ACode, ref sWebNumInterestCPFContValue, ref sWebNumFWLLateValue, ref sWebNumCommFactorValue);

            // The employee query text names the year-to-date table, which is rebuilt below before
            // the query actually runs.
            string sqlEmpTrx = GetSQLQueryEmp(Paycode);


            string queryString = "";
            queryString = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            string sPROFILECODE = EPayrollSession.sProfileID.ToUpper();

            sqlEmpTrx = sqlEmpTrx.Replace("$LOGON_PERIOD$", "'" + logonperiod + "'");
            sqlEmpTrx = sqlEmpTrx.Replace("$PROFCODE$", sPROFILECODE);
            sqlEmpTrx = sqlEmpTrx.Replace("$TVALUE$", saccno);
            sqlEmpTrx = sqlEmpTrx.Replace("$TTYPE$", sacctype);
            sqlEmpTrx = sqlEmpTrx.Replace("$QueryString$", queryString);


            // Rebuilds the year-to-date table with DISTINCT, filtered by MSOACCNO or CPFVOLACC
            // equal to saccno whatever employer_cpf_by says, and without the visibility filter or
            // the Paycode test.
            CreateYTDSQL = "CREATE TABLE " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_YTDEMPL_PAL_" + sessionId : "Temp_YTDEMPL_PAL_" + sessionId) + "([ID] [int] ,[EMP_CODE] [nchar](12) NOT NULL,[PERIOD] [nchar](6) NOT NULL,[CYCLE] [nchar](1) NOT NULL,\r\n" +
            "[CPFOWWAGE] [float] NULL,[CPFAWWAGE] [float] NULL,[EMPLOYEECPF] [float] NULL,[EMPLOYERCPF] [float] NULL,[OTWAGE] [float] NULL,[NPLWAGE] [float] NULL,\r\n" +
            "[NPLDAY] [float] NULL,[ABSENTDAY] [float] NULL,[WORKDAY] [float] NULL,[GROSSWAGE] [float] NULL,[GRP_BASIC] [float] NULL,[GRP_ALLOWANCE] [float] NULL,\r\n" +
            "[GRP_TOTAL] [float] NULL,[GRP_C_SHIFT] [float] NULL,[GRP_1_SHIFT] [float] NULL,[GRP_2_SHIFT] [float] NULL,[GRP_3_SHIFT] [float] NULL,[GRP_4_SHIFT] [float] NULL,\r\n" +
            "[GRP_5_SHIFT] [float] NULL,[GRP_6_SHIFT] [float] NULL,[GRP_AVG_SHIFT] [float] NULL,[GRP_D_RATE] [float] NULL,[GRP_H_RATE] [float] NULL,[ACTUAL_AW_PAID] [float] NULL,\r\n" +
            "[OWCPFEMPEE] [float] NULL,[OWCPFEMPER] [float] NULL,[AWCPFEMPEE] [float] NULL,[AWCPFEMPER] [float] NULL,[NSPOT] [float] NULL,[NSPSHIFT] [float] NULL,[NSPALLW] [float] NULL,\r\n" +
            "[NSPDAILY] [float] NULL,[NSPRATE] [float] NULL,[MSOWAGE] [float] NULL,[MSO] [float] NULL,[BONUSP] [float] NULL,[BONUSPEE] [float] NULL,[BONUSPER] [float] NULL,\r\n" +
            "[ADJCPFWAGE] [float] NULL,[CPFMAXBAL] [float] NULL,[MSOADDWAGE] [float] NULL,[MSOADD] [float] NULL,[UNIONWAGE] [float] NULL,[ORI_OWWAGE] [float] NULL,[ORI_AWWAGE] [float] NULL,\r\n" +
            "EMP_STATUS nvarchar(1) NULL,EMPCODE [nchar](12) NOT NULL \r\n" + (EPayrollSession.Sql_Limit_Access == "1" ? ");\r\n" : "CONSTRAINT pk_#Temp_YTDEMPL_PAL_" + sessionId + " PRIMARY KEY (EMP_CODE,Period,CYCLE)) ;\r\n") + "INSERT INTO "

            + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_YTDEMPL_PAL_" + sessionId : "Temp_YTDEMPL_PAL_" + sessionId) + "\r\nSelect distinct YTDEMPL.ID,EMP_CODE,YTDEMPL.PERIOD,YTDEMPL.CYCLE," + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + " CPFOWWAGE ," + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + " CPFAWWAGE ," + Query.Decrypt("EMPLOYEECPF", EPayrollSession.IsEncrypt) + " EMPLOYEECPF ," + Query.Decrypt("EMPLOYERCPF", EPayrollSession.IsEncrypt) + " EMPLOYERCPF ," + Query.Decrypt("OTWAGE", EPayrollSession.IsEncrypt) + " OTWAGE ," + Query.Decrypt("NPLWAGE", EPayrollSession.IsEncrypt) + " NPLWAGE ," + Query.Decrypt("NPLDAY", EPayrollSession.IsEncrypt) + " NPLDAY ,\r\n" +
            Query.Decrypt("ABSENTDAY", EPayrollSession.IsEncrypt) + " ABSENTDAY ," + Query.Decrypt("WORKDAY", EPayrollSession.IsEncrypt) + " WORKDAY ," + Query.Decrypt("GROSSWAGE", EPayrollSession.IsEncrypt) + " GROSSWAGE ," + Query.Decrypt("GRP_BASIC", EPayrollSession.IsEncrypt) + " GRP_BASIC ," + Query.Decrypt("GRP_ALLOWANCE", EPayrollSession.IsEncrypt) + " GRP_ALLOWANCE ," + Query.Decrypt("GRP_TOTAL", EPayrollSession.IsEncrypt) + " GRP_TOTAL ," + Query.Decrypt("GRP_C_SHIFT", EPayrollSession.IsEncrypt) + " GRP_C_SHIFT ," + Query.Decrypt("GRP_1_SHIFT", EPayrollSession.IsEncrypt) + " GRP_1_SHIFT ," + Query.Decrypt("GRP_2_SHIFT", EPayrollSession.IsEncrypt) + " GRP_2_SHIFT ,\r\n" +
            Query.Decrypt("GRP_3_SHIFT", EPayrollSession.IsEncrypt) + " GRP_3_SHIFT ," + Query.Decrypt("GRP_4_SHIFT", EPayrollSession.IsEncrypt) + " GRP_4_SHIFT ," + Query.Decrypt("GRP_5_SHIFT", EPayrollSession.IsEncrypt) + " GRP_5_SHIFT ," + Query.Decrypt("GRP_6_SHIFT", EPayrollSession.IsEncrypt) + " GRP_6_SHIFT ," + Query.Decrypt("GRP_AVG_SHIFT", EPayrollSession.IsEncrypt) + " GRP_AVG_SHIFT ," + Query.Decrypt("GRP_D_RATE", EPayrollSession.IsEncrypt) + " GRP_D_RATE ," + Query.Decrypt("GRP_H_RATE", EPayrollSession.IsEncrypt) + " GRP_H_RATE ," + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + " ACTUAL_AW_PAID ," + Query.Decrypt("OWCPFEMPEE", EPayrollSession.IsEncrypt) + " OWCPFEMPEE ," + Query.Decrypt("OWCPFEMPER", EPayrollSession.IsEncrypt) + " OWCPFEMPER ,\r\n" +
            Query.Decrypt("AWCPFEMPEE", EPayrollSession.IsEncrypt) + " AWCPFEMPEE," + Query.Decrypt("AWCPFEMPER", EPayrollSession.IsEncrypt) + " AWCPFEMPER, " + Query.Decrypt("NSPOT", EPayrollSession.IsEncrypt) + " NSPOT ," + Query.Decrypt("NSPSHIFT", EPayrollSession.IsEncrypt) + " NSPSHIFT ," + Query.Decrypt("NSPALLW", EPayrollSession.IsEncrypt) + " NSPALLW ," + Query.Decrypt("NSPDAILY", EPayrollSession.IsEncrypt) + " NSPDAILY ," + Query.Decrypt("NSPRATE", EPayrollSession.IsEncrypt) + " NSPRATE ,"
            + Query.Decrypt("MSOWAGE", EPayrollSession.IsEncrypt) + " MSOWAGE ," + Query.Decrypt("MSO", EPayrollSession.IsEncrypt) + " MSO ," + Query.Decrypt("BONUSP", EPayrollSession.IsEncrypt) + " BONUSP ," + Query.Decrypt("BONUSPEE", EPayrollSession.IsEncrypt) + " BONUSPEE ," + Query.Decrypt("BONUSPER", EPayrollSession.IsEncrypt) + " BONUSPER ,\r\n" +
            Query.Decrypt("ADJCPFWAGE", EPayrollSession.IsEncrypt) + " ADJCPFWAGE ," + Query.Decrypt("CPFMAXBAL", EPayrollSession.IsEncrypt) + " CPFMAXBAL ," + Query.Decrypt("MSOADDWAGE", EPayrollSession.IsEncrypt) + " MSOADDWAGE ," + Query.Decrypt("MSOADD", EPayrollSession.IsEncrypt) + " MSOADD ,"
            + Query.Decrypt("UNIONWAGE", EPayrollSession.IsEncrypt) + " UNIONWAGE ," + Query.Decrypt("ORI_OWWAGE", EPayrollSession.IsEncrypt) + " ORI_OWWAGE ," + Query.Decrypt("ORI_AWWAGE", EPayrollSession.IsEncrypt) + " ORI_AWWAGE, \r\n" +
            "AA.EMP_STATUS as EMP_STATUS, P_HTRX.EMPCODE as EMPCODE \r\n" +
            "FROM YTDEMPL, P_HTRX, V_Employee_Status AA where EMPCODE=EMP_NO and  P_HTRX." + (CPFType == "MSO" ? "MSOACCNO='" : "CPFVOLACC='") + saccno + "' and AA.Period=P_HTRX.PERIOD " +
            "  and YTDEMPL.EMP_CODE=P_HTRX.EMPCODE and YTDEMPL.EMP_CODE=EMP_NO and EMP_NO=EMPCODE and YTDEMPL.PERIOD=P_HTRX.PERIOD and YTDEMPL.PERIOD=AA.PERIOD   and AA.Period='" + logonperiod.Substring(0, 6) + "'  and  P_HTRX.Period='" + logonperiod.Substring(0, 6) + "' ";
            CreateYTDSQL = CreateYTDSQL.Replace("$LOGON_PERIOD$", "'" + logonperiod.Substring(0, 6) + "'");

            bln2 = csReportFlex.UpdateQuery2(rptToken, "Drop table " + (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_YTDEMPL_PAL_" + sessionId : "Temp_YTDEMPL_PAL_" + sessionId) + " ");
            bln2 = csReportFlex.UpdateQuery2(rptToken, CreateYTDSQL);

            DataTable dtEmpTrxMain = new DataTable();
            dtEmpTrxMain = csReportFlex.FillDataSetForReport(rptToken, sqlEmpTrx, "EMPMAINTRX");

            // Employees whose status is neither F nor S always get detail lines. F and S employees
            // get them only when TOTAL_CPF is non-zero or ISFUND is set.
            foreach (DataRow dt in dtEmpTrxMain.Rows)
            {
                if (dt["EMP_STATUS"].ToString().TrimEnd() != "F" & dt["EMP_STATUS"].ToString().TrimEnd() != "S")
                {
                    GenCPFReturnDetail(dt, WebNumAdviseCodeValue, version);
                }
                else if (Convert.ToDecimal(dt["TOTAL_CPF"]) != 0)
                {
                    GenCPFReturnDetail(dt, WebNumAdviseCodeValue, version);
                }
                else if (ISFUND)
                {
                    GenCPFReturnDetail(dt, WebNumAdviseCodeValue, version);
                }
            }

            // With no qualifying employees, the placeholder row from GetSQLQueryEmpEmpty takes
            // their place, so the footer's Rows[0] exists.
            if (dtEmpTrxMain.Rows.Count <= 0)
            {
                dtEmpTrxMain = null;
                sqlEmpTrx = GetSQLQueryEmpEmpty();
                dtEmpTrxMain = csReportFlex.FillDataSetForReport(rptToken, sqlEmpTrx, "EMPMAINTRX");
            }
            GenCPFreturnFooter(ref FileWriterProcess, dtEmpTrxMain.Rows[0], ACode);


            // Clean-up drops the permanent per-user tables only if they exist, using OBJECT_ID;
            // the '#' tables are not named here.
            bln2 = csReportFlex.UpdateQuery2(rptToken, "IF OBJECT_ID('dbo.Temp_PHTRX_Z_" + sessionId + "', 'U') IS NOT NULL DROP TABLE dbo.Temp_PHTRX_Z_" + sessionId);
            bln2 = csReportFlex.UpdateQuery2(rptToken, "IF OBJECT_ID('dbo.Temp_EMPSTATUS_Z_" + sessionId + "', 'U') IS NOT NULL DROP TABLE dbo.Temp_EMPSTATUS_Z_" + sessionId);
            bln2 = csReportFlex.UpdateQuery2(rptToken, "IF OBJECT_ID('dbo.Temp_PHTRX_INC_" + sessionId + "', 'U') IS NOT NULL DROP TABLE dbo.Temp_PHTRX_INC_" + sessionId);
            bln2 = csReportFlex.UpdateQuery2(rptToken, "IF OBJECT_ID('dbo.Temp_YTDEMPL_PAL_" + sessionId + "', 'U') IS NOT NULL DROP TABLE dbo.Temp_YTDEMPL_PAL_" + sessionId);
            bln2 = csReportFlex.UpdateQuery2(rptToken, "IF OBJECT_ID('dbo.Temp_YTDEMPL_Z_" + sessionId + "', 'U') IS NOT NULL DROP TABLE dbo.Temp_YTDEMPL_Z_" + sessionId);


            // Closes the connection opened at the start of the run; the session key CPF_DbConn
            // still refers to it.
            DbConnTemp.CloseConnection();

            return FileWriterProcess;

        }

        #endregion

        #endregion
    }
}
