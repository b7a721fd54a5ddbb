/*
 * Produces CPF payment output for a payroll period in two forms: an Excel advice built from a
 * FlexCel template, and a fixed-width text return assembled record by record. ProcessFile drives
 * the text file. It copies its inputs into fields, builds per-user temp tables from P_HTRX and
 * YTDEMPL, and writes the header records through GenLineSummary. It then queries the employees,
 * writes each employee's MOA, NAD and DTM records, and closes with the CNT total and the RES
 * record. Every record is appended to the FileWriterProcess string, and ctInit counts the records
 * so that a CRLF goes only between them. The amount helpers share state through fields such as
 * MonetaryQualifier, isWrite, ctrlVal and totAmtPaid, so the order of calls decides both the
 * values and the order of the records.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Data.SqlClient;
using Lorrerex.DbUtil; 
using Query = Lorrerex.eSolution.ePayroll.BO.Query;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    using PayrollRunAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter;
    /// <summary>
    /// Keeps each run's state in protected fields rather than in locals. It reads the period, the
    /// user token and the filters from HttpContext.Current.Session, so its methods only work inside
    /// a web request that has those session keys set.
    /// </summary>
    public class csWebCPFReturnLineVol
    {
        #region PAYREG
        /// <summary>
        /// Opens the advice template and fills its data from LoadCPFPaymentAdvice by adding every
        /// table of the DataSet to the report. It sets the P_ADV and CPF_LABEL report variables and
        /// runs the report into the workbook, which it returns still in memory. If the DataSet is
        /// null, the report still runs, but with no tables and no variables set.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateCPFPayAdvice(string ddlCpfAccount,
            Lorrerex.eSolution.ePayroll.BO.CpfPayment cpfpayment, Lorrerex.eSolution.ePayroll.BO.Query query,
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            try
            {
                // The path is relative to the current request, so MapPath turns it into a physical
                // file path on the server before FlexCel opens it.
                string strTemplate = @"../upload/reportflex/CPFAdviceReport.template.xls";
                strTemplate = System.Web.HttpContext.Current.Server.MapPath(strTemplate);
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                xls.Open(strTemplate);

                //bind data
                using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                {
                    // The empty DataSet made here is replaced at once by the one
                    // LoadCPFPaymentAdvice returns.
                    System.Data.DataSet ds = new System.Data.DataSet();
                    ds = LoadCPFPaymentAdvice(ddlCpfAccount, cpfpayment, query, accesstoken);
                    if (ds != null)
                    {
                        fr.AddTable(ds);
                        // AdviseCode "PAT" selects the PATLINE layout name, and any other code,
                        // including null, selects CPFPAL.
                        if (cpfpayment.AdviseCode == "PAT")
                            fr.SetValue("P_ADV", "PATLINE");
                        else
                            fr.SetValue("P_ADV", "CPFPAL");

                        // For the MSOACCNO statutory code, the label comes from the OEA_IRA column
                        // of the DEFAULT PayPara1 row: "3" gives PMBS and any other value gives
                        // MSO. If no row comes back, CPF_LABEL is left unset for the template.
                        if (cpfpayment.Statutory.StatutoryCode.Code == "MSOACCNO")
                        {
                            Lorrerex.eSolution.ePayroll.Core.BaseAdapter objBa = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
                            DataTable dt = objBa.LoadPayPara1ByProfile("DEFAULT", "PayPara1");
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                string strOea_ira = dt.Rows[0]["OEA_IRA"].ToString().Trim();
                                if (strOea_ira == "3")
                                    fr.SetValue("CPF_LABEL", "PMBS");
                                else
                                    fr.SetValue("CPF_LABEL", "MSO");
                            }

                        }
                        else
                        {
                            // Every statutory code other than MSOACCNO is labelled CPF.
                            fr.SetValue("CPF_LABEL", "CPF");
                        }
                    }

                    // Run writes the report into the open workbook. The using block disposes only
                    // the FlexCelReport, so the returned XlsFile remains usable by the caller.
                    fr.Run(xls);
                    return xls;

                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Refreshes employee status for the payment period, loads the company name and address
        /// table, and sets cpfpayment.Statutory.Company.Code, a change the caller also sees. It
        /// then asks the CPF service for the return data. The company code is the text between the
        /// brackets of ddlCpfAccount: "ACME [C01]" becomes "C01". A value without "[" throws
        /// IndexOutOfRangeException at the Split index.
        /// </summary>
        public DataSet LoadCPFPaymentAdvice(string ddlCpfAccount,
            Lorrerex.eSolution.ePayroll.BO.CpfPayment cpfpayment, Lorrerex.eSolution.ePayroll.BO.Query query,
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            // Only Code is filled on this object before it is handed to the company service.
            Lorrerex.eSolution.ePayroll.BO.Company companybo = new Lorrerex.eSolution.ePayroll.BO.Company();
            Lorrerex.eSolution.ePayroll.CpfService.CpfBALClient ba =
                new Lorrerex.eSolution.ePayroll.CpfService.CpfBALClient();
            Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient comp =
                new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();

            DataSet adviceds;
            DataTable commonds;
            CPFReturnReportAdapter objBase = new CPFReturnReportAdapter();

            //============= Generate Employee Status ==========
            DbConnTemp = new DbConnect();
            DbConnTemp.OpenConnection();
            // CPF_TYPE is read from the field here. On a new instance it is still string.Empty,
            // because only ProcessFile assigns it.
            bool bStS = objBase.GenerateEmployeeStatus(ref DbConnTemp, cpfpayment.Period.Value,
                cpfpayment.Statutory.TransValue, CPF_TYPE);
            DbConnTemp.CloseConnection();
            //================================================

            companybo.Code = ddlCpfAccount.Replace("]", "").Split('[')[1].Trim();
            // Copy detaches the table from the service's DataSet. A DataTable can belong to only
            // one DataSet, and adding it to adviceds later would otherwise throw.
            commonds = comp.LoadNameandAddress123andPostalCodebyCompanyandAddressType(companybo, accesstoken).Tables[0]
                .Copy();
            // The template finds the company block by this table name.
            commonds.TableName = "TBLSETUP";

            //to get the CPF Code
            Lorrerex.eSolution.ePayroll.Core.BaseAdapter ba1 = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
            // With employer_cpf_by set to "COM", the company code is used as-is. Otherwise the
            // statutory code decides: CPFVOLACC gives "VOL", MSOACCNO gives "MSO", and anything
            // else gives "_REF". For example, "XYZ" with CPFVOLACC yields "VOL".
            string strEmplrCpfBy = ba1.LoadSetupParam("employer_cpf_by", "ePayroll");
            cpfpayment.Statutory.Company.Code =
                strEmplrCpfBy == "COM" ? companybo.Code :
                cpfpayment.Statutory.StatutoryCode.Code == "CPFVOLACC" ? "VOL" :
                cpfpayment.Statutory.StatutoryCode.Code == "MSOACCNO" ? "MSO" : "_REF";

            adviceds = ba.LoadCPFReturn(cpfpayment, query, accesstoken);
            // The last table is renamed for the template's summary section. If the service
            // returned no tables, Tables[-1] throws.
            adviceds.Tables[adviceds.Tables.Count - 1].TableName = "CPFRPTSUMTABLE";

            // The copied company table goes in last, after the rename, so the rename never touches
            // it.
            adviceds.Tables.Add(commonds);
            return adviceds;
        }

        /// <summary>
        /// Lists the CPFVOLACC codes for the user's country from STATUTORY_CODES into the dropdown.
        /// The text is CODEDESC and the value is CODE with trailing spaces trimmed. It returns
        /// "PASSED" on success, or the connection's ErrMsg, in which case the list is left
        /// unchanged.
        /// </summary>
        public string FillddlAccountTypeVOL(ref DbConnect DbConn, bool bWithTrans, string sTableName, System.Web.UI.WebControls.DropDownList ddltype)
        {

            string sProfileID = (string)System.Web.HttpContext.Current.Session["period_selection"];
            string c_country = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country.ToUpper();
            // An empty country from the token falls back to SINGAPORE, so the lookup always has a
            // country filter.
            if (c_country == "")
            {
                c_country = "SINGAPORE";
            }
            // SqlEscape doubles any quote in the country so it stays inside the literal.
            string cQuery = "select distinct CODE,CODEDESC from STATUTORY_CODES Where Code in ('CPFVOLACC') and Country='" + SqlEscape(c_country) + "'  order by CODEDESC ";


            bool b_Success = DbConn.OpenTable(cQuery, bWithTrans, sTableName);
            string s_Result = "PASSED";
            if (!b_Success)
                s_Result = DbConn.ErrMsg;

            if (s_Result == "PASSED")
            {
                int j = 0;

                // Clearing first means a repeated call replaces the items instead of adding
                // duplicates.
                ddltype.Items.Clear();

                // Rows are read from the TYPECODE table of DbConn.dbDataSet.
                foreach (DataRow dr in DbConn.dbDataSet.Tables["TYPECODE"].Rows)
                {

                    // Add(string) sets both text and value to CODEDESC, so the counter j addresses
                    // the item just added and its Value is then replaced with CODE.
                    ddltype.Items.Add(dr["CODEDESC"].ToString());
                    ddltype.Items[j].Value = dr["CODE"].ToString().TrimEnd();
                    j++;
                }


            }

            return s_Result;
        }
        /// <summary>
        /// Builds the employee query for the return. There is one row per employee for the logon
        /// period. Its columns come from subqueries that sum decrypted P_HTRX amounts for one
        /// paycode each, excluding trial-run rows. TOTAL_CPF sums the ER and EE amounts of the
        /// Paycode argument, and the HAVING clause keeps only employees whose TOTAL_CPF is nonzero.
        /// The $LOGON_PERIOD$ and $QueryString$ placeholders are left for the caller to replace.
        /// The result is stored in sqlEmpTrx as well as returned.
        /// </summary>
        public string GetSQLQueryEmp(string Paycode, string Type, string Selection)
        {
            Paycode = SqlEscape(Paycode);
            Selection = SqlEscape(Selection);
            // The token's SIsWageHIde value decides the extra clause. "Y" keeps only rows whose
            // EMP_NO is empty, and since the closing subquery requires EMPLOYEE.EMP_NO <> '', no
            // employee matches. "Q" excludes the employees selected by the WQUERY filter text. "N"
            // and any other value add nothing.
            string client = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string str = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string cWhere = "";
            if (client == "Y")
            { cWhere += " and AA.EMP_NO='' "; }
            if (client == "Q")
            { cWhere = cWhere + " and AA.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + str + ") "; }
            if (client == "N")
            { }

        // logonperiod is embedded directly with ToString, so it must be set before this call.
        // Query.Decrypt wraps each amount column in the database-side decryption expression when
        // EPayrollSession.IsEncrypt asks for it.
        sqlEmpTrx = "SELECT   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 YTDEMPL.PERIOD ,    AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC ,        Isnull((Select SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_ER", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='FWL') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as FWL,    Isnull((Select SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_ER", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ,0) )from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                   (PAYCODE='SDF')  and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as SDF,      Isnull((Select SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='CPF_WAGE')  and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as CPF_WAGE,     Isnull((Select SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='NETT_WAGE')  and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                      and (AA.Period=P_HTRX.PERIOD) ),0)  as NETT_WAGE,     Isnull((Select SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_ER", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ,0) )+ SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='VOLCPF') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as VOLCPF,      isnull((Select SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_ER", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ,0) )+ SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='" + Paycode + "') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as TOTAL_CPF,      Isnull((Select SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='CDAC') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as CDAC,    Isnull((Select SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + ",0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='SINDA') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as SINDA,    Isnull((Select SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='COMC') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as COMC,    Isnull((Select SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='MOSQ') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as MOSQ,    Isnull((Select SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='EUCF') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as EUCF,    SUM(isnull(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ,0)) AS CPFOWWAGE,      SUM(Isnull(" + Query.Decrypt("YTDEMPL.CPFAWWAGE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + ",0)) AS CPFAWWAGE       FROM       V_Employee_Status " + " AA, P_HTRX,       YTDEMPL       WHERE      ( YTDEMPL.EMP_CODE = AA.EMP_NO )        and YTDEMPL.PERIOD=$LOGON_PERIOD$       and (YTDEMPL.PERIOD= '" + this.logonperiod.ToString().TrimEnd() + "')        and (AA.Period=YTDEMPL.PERIOD)  " + cWhere + "    and P_HTRX.PERIOD=YTDEMPL.PERIOD and YTDEMPL.EMP_CODE=P_HTRX.EMPCODE ";

            // The account filter is chosen by Type: "COM" matches P_HTRX.COMPANY, "MSO" matches
            // MSOACCNO, and any other Type matches CPFVOLACC, each against the escaped Selection.
            sqlEmpTrx += Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : Type == "MSO" ? " and P_HTRX.MSOACCNO='" + Selection + "' " : " and P_HTRX.CPFVOLACC='" + Selection + "' ";

            // The ORDER BY on EMP_NO fixes the order in which ProcessFile writes the employee
            // records.
            sqlEmpTrx = sqlEmpTrx + "\r\n and  EMP_STATUS is not null and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )       GROUP BY            YTDEMPL.PERIOD ,        YTDEMPL.EMP_CODE,           AA.EMP_NO ,           AA.EMP_NAME ,       FUND_AC_NO ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , EMP_STATUS ,      AA.PERIOD    Having   Isnull((Select SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_ER", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ,0) )+ SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='" + Paycode + "') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  <> 0       ORDER BY AA.EMP_NO";
            return sqlEmpTrx; ;
        }

        /// <summary>
        /// Builds a per-employee, per-paycode sum of AMT_EE for the CDAC, MOSQ, SINDA, EUCF and
        /// COMC paycodes whose CPFREFERENCE equals saccno. It uses the same wage-hide clause as
        /// GetSQLQueryEmp and stores the text in sqlEmpAlw.
        /// </summary>
        public string GetSQLQueryALW()
        {
            string client = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string str = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string cWhere = "";
            if (client == "Y")
            { cWhere += " and AA.EMP_NO='' "; }
            if (client == "Q")
            { cWhere = cWhere + " and AA.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + str + ") "; }
            if (client == "N")
            { }

            sqlEmpAlw = "Select P_HTRX.PERIOD,  EMPCODE, PAYCODE, Sum(Isnull(AMT_EE,0)) as AMOUNT,  FUND_AC_NO as FUND_AC_NO,  (Select top 1 EMP_NAME from employee where EMP_NO=EMPCODE) as EMP_NAME  from P_HTRX  , V_EMPLOYEE_STATUS AA  Where P_HTRX.PERIOD=$LOGON_PERIOD$ and PAYCODE in ('CDAC','MOSQ','SINDA','EUCF','COMC')  AA.EMP_NO = EMPCODE and P_HTRX.PERIOD=AA.PERIOD " + cWhere + " and CPFREFERENCE='" + SqlEscape(this.saccno) + "'  and EMP_STATUS is not null and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )  GROUP BY P_HTRX.PERIOD, P_HTRX.EMPCODE, PAYCODE, FUND_AC_NO ";


            return sqlEmpAlw;
        }

        /// <summary>
        /// Builds a single-row query of scalar subqueries over this user's Temp_PHTRX_Z_ and
        /// Temp_YTDEMPL_Z_ tables. The amounts are read without Query.Decrypt because
        /// CreateTempTable stored them already decrypted. totCPF and totVolCPF both sum ER plus EE
        /// of VOLCPF, and totMSO sums ANLV_BAL. The text is also stored in sqltotal, which
        /// ProcessFile reads again later.
        /// </summary>
        public string GetSQLQueryTotal()
        {
            string user = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            // Spaces become underscores so the user id can form part of a table name: "AB CD"
            // gives Temp_PHTRX_Z_AB_CD.
            user = user.Replace(" ", "_");
            // With Sql_Limit_Access "1", the # prefix names a session-local SQL Server temp table.
            // This query must then run on the same session that ran CreateTempTable, or the table
            // is not visible.
            this.sqltotal = " Select '" + this.logonperiod.ToString().TrimEnd() + "' as Period ,  (Select count(Distinct(Cycle)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + " where Period='" + logonperiod + "'  ) as ctCycle,  (Select count(distinct(EmpCode)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod + "'  ) as  ctEmp,  isnull((Select sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='CPF'  ),0) as  totCPFEMPEE,   isnull((Select sum(Isnull(AMT_ER,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='CPF'  ),0) as  totCPFEMPER,  isnull((Select sum(Isnull(AMT_ER,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='FWL' ),0) as  totFWL,  isnull((Select sum(Isnull(AMT_ER,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='SDF' ) ,0) as  totSDF,  isnull((Select sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='COMC' ),0) as  totCOMC,  isnull((Select sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='SINDA'  ),0) as  totSINDA,  isnull((Select sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='EUCF'  ),0) as  totEUCF,  isnull((Select sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='CDAC' ),0) as  totCDAC,  isnull((Select sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='MOSQ' ),0) as  totMOSQ,  isnull((Select sum(Isnull(CPFOWWAGE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_Z_" : "Temp_YTDEMPL_Z_") + user + "  where Period='" + logonperiod + "' ),0) as  totCPFOWWAGE,  isnull((Select sum(Isnull(CPFAWWAGE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_Z_" : "Temp_YTDEMPL_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' ),0) as  totCPFAWWAGE,  isnull((Select sum(Isnull(AMT_ER,0)) + sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod + "' and PayCode='VOLCPF') ,0) as  totCPF,  isnull((Select sum(Isnull(AMT_ER,0)) + sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod + "' and PayCode='VOLCPF'),0) as  totVolCPF,  isnull((Select sum(Isnull(AMT_ER,0)) + sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod + "' and PayCode='ANLV_BAL'),0) as  totMSO ";
            return this.sqltotal;
        }

        /// <summary>
        /// Does the same as GetSQLQueryTotal but adds EMPCODE = sEmpNo to every subquery, giving
        /// one employee's counts and sums. It overwrites the shared sqltotal field.
        /// </summary>
        public string GetSQLQueryTotalEmp(string sEmpNo)
        {
            sEmpNo = SqlEscape(sEmpNo);
            string user = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            user = user.Replace(" ", "_");
            sqltotal = " Select '" + this.logonperiod.ToString().TrimEnd() + "' as Period ,  (Select count(Distinct(Cycle)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + " where Period='" + logonperiod + "' and EMPCODE='" + sEmpNo + "'  ) as ctCycle,  (Select count(distinct(EmpCode)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod + "' and EMPCODE='" + sEmpNo + "'  ) as  ctEmp,  isnull((Select sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='CPF' and EMPCODE='" + sEmpNo + "' ),0) as  totCPFEMPEE,  isnull((Select sum(Isnull(AMT_ER,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='CPF' and EMPCODE='" + sEmpNo + "'  ),0) as  totCPFEMPER,  isnull((Select sum(Isnull(AMT_ER,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='FWL' and EMPCODE='" + sEmpNo + "' ),0) as  totFWL,  isnull((Select sum(Isnull(AMT_ER,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='SDF' and EMPCODE='" + sEmpNo + "' ) ,0) as  totSDF,  isnull((Select sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='COMC' and EMPCODE='" + sEmpNo + "' ),0) as  totCOMC,  isnull((Select sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='SINDA' and EMPCODE='" + sEmpNo + "'  ),0) as  totSINDA,  isnull((Select sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='EUCF' and EMPCODE='" + sEmpNo + "'  ),0) as  totEUCF,  isnull((Select sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='CDAC' and EMPCODE='" + sEmpNo + "' ),0) as  totCDAC,  isnull((Select sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='MOSQ' and EMPCODE='" + sEmpNo + "' ),0) as  totMOSQ,  isnull((Select sum(Isnull(CPFOWWAGE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_Z_" : "Temp_YTDEMPL_Z_") + user + "  where Period='" + logonperiod + "' and EMPCODE='" + sEmpNo + "' ),0) as  totCPFOWWAGE,  isnull((Select sum(Isnull(CPFAWWAGE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_Z_" : "Temp_YTDEMPL_Z_") + user + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and EMPCODE='" + sEmpNo + "' ),0) as  totCPFAWWAGE,  isnull((Select sum(Isnull(AMT_ER,0)) + sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod + "' and PayCode='VOLCPF' and EMPCODE='" + sEmpNo + "' ) ,0) as  totCPF,  isnull((Select sum(Isnull(AMT_ER,0)) + sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod + "' and PayCode='VOLCPF' and EMPCODE='" + sEmpNo + "' ),0) as  totVolCPF,  isnull((Select sum(Isnull(AMT_ER,0)) + sum(Isnull(AMT_EE,0)) from " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "  where Period='" + logonperiod + "' and PayCode='ANLV_BAL' and EMPCODE='" + sEmpNo + "' ),0) as  totMSO ";

            return this.sqltotal;
        }

        /// <summary>
        /// Rebuilds this user's two working tables for the logon period. Temp_PHTRX_Z_ receives
        /// decrypted P_HTRX rows joined to V_Employee_Status and filtered by Type and Selection.
        /// Temp_YTDEMPL_Z_ receives the matching YTDEMPL rows for CPFREFERENCE saccno. Trial-run
        /// rows, the wage-hide clause and the user's employee filter are applied to both. It must
        /// run before GetAmount or the per-employee totals, which read only these tables.
        /// logonperiod must have at least six characters.
        /// </summary>
        public void CreateTempTable(string Type, string Selection)
        {
            Selection = SqlEscape(Selection);
            string user = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            user = user.Replace(" ", "_");

            string profiletemp = EPayrollSession.sProfileID.ToUpper();
            string client = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string str = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string cWhere = "";
            if (client == "Y")
            { cWhere += " and AA.EMP_NO='' "; }
            if (client == "Q")
            { cWhere = cWhere + " and AA.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + str + ") "; }
            if (client == "N")
            { }
            string sQuery = "";
            // The token's XQuery and EMSGlobal.UserQuery together form the filter text placed in
            // the EMPLOYEE subquery at $QueryString$.
            sQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + EMSGlobal.UserQuery();
            if (sQuery == null) { sQuery = ""; }
            // The table mirrors the P_HTRX columns plus EMP_STATUS. Without Sql_Limit_Access "1"
            // it is a permanent table with primary key ID, and duplicate IDs in the insert would
            // fail. With it, it is a # temp table with no key.
            string sCreateTemp = "Create Table " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "([ID] [int] not null,[PERIOD] [nchar](6) NULL,[CYCLE] [nchar](1) NULL,[EMPCODE] [nchar](12) NULL,[NO] [int] NULL,\r\n[PAYCODE] [nchar](20) NULL,[AMT_EE] [float] NULL,[AMT_ER] [float] NULL,[DEPARTMENT] [nchar](12) NULL,[COSTCENTER] [nchar](12) NULL,[CATEGORY] [nchar](12) NULL,\r\n[COMPANY] [nchar](12) NULL,[TRANSTYPE] [nchar](8) NULL,[CPFREFERENCE] [nvarchar](50) NULL,[CPFTYPE] [nchar](1) NULL,[CURR_CODE] [nchar](12) NULL,[FAMOUNT] [float] NULL,\r\n[RATE] [float] NULL,[FREQUENCY] [float] NULL,[OT_TYPE] [varchar](15) NULL,[DESCR] [nchar](50) NULL,[DAY] [float] NULL,[HOUR] [float] NULL,[HOURLYRATE] [float] NULL,\r\n[DAILYRATE] [float] NULL,[DAILYAMT] [float] NULL,[HOURLYAMT] [float] NULL,[SCURR_CODE] [nchar](12) NULL,[FCURR_CODE] [nchar](40) NULL,[EXCHANGE_RATE] [float] NULL,\r\n[FAMOUNT_EE] [float] NULL,[FAMOUNT_ER] [float] NULL,[CV_AMT_EE] [float] NULL,[CV_AMT_ER] [float] NULL,[BASE_EXCHANGE_RATE] [float] NULL,[FACTOR] [float] NULL,[BATCH_GROUP] [nvarchar](25) NULL,\r\n[TRIAL_RUN] [nvarchar](1) NULL,[SPLIT_AMT] [varchar](1) NULL,[SECTION] [nvarchar](12) NULL,[DIVISION] [nvarchar](12) NULL,[CLASSIFICATION_CODE] [nvarchar](12) NULL,EMP_STATUS nvarchar(1) NULL\r\n" + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? ");\r\n" : "CONSTRAINT pk_Temp_PHTRX_Z_" + user + " PRIMARY KEY (ID)) ;\r\n") + "INSERT INTO " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + "\r\nSelect ID,P_HTRX.PERIOD,CYCLE,EMPCODE,NO,PAYCODE," + Query.Decrypt("AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " AMT_EE," + Query.Decrypt("AMT_ER", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " AMT_ER ,DEPARTMENT,COSTCENTER,P_HTRX.CATEGORY,COMPANY,TRANSTYPE,CPFREFERENCE,\r\nCPFTYPE,CURR_CODE,FAMOUNT," + Query.Decrypt("RATE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " RATE ,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR," + Query.Decrypt("HOURLYRATE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " HOURLYRATE, " + Query.Decrypt("DAILYRATE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " DAILYRATE," + Query.Decrypt("DAILYAMT", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " DAILYAMT," + Query.Decrypt("HOURLYAMT", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " HOURLYAMT,SCURR_CODE,\r\nP_HTRX.FCURR_CODE,EXCHANGE_RATE," + Query.Decrypt("FAMOUNT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " FAMOUNT_EE," + Query.Decrypt("FAMOUNT_ER", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " FAMOUNT_ER, " + Query.Decrypt("CV_AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " CV_AMT_EE," + Query.Decrypt("CV_AMT_ER", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " CV_AMT_ER ,BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,\r\nSPLIT_AMT,SECTION,DIVISION,P_HTRX.CLASSIFICATION_CODE,AA.EMP_STATUS as EMP_STATUS\r\nfrom P_HTRX, V_Employee_Status AA \r\nwhere EMPCODE=EMP_NO";



            // Only the first six characters of logonperiod are used as the period. The same
            // Type-based account filter as GetSQLQueryEmp is appended.
            sCreateTemp = sCreateTemp + (Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : Type == "MSO" ? " and P_HTRX.MSOACCNO='" + Selection + "' " : " and P_HTRX.CPFVOLACC='" + Selection + "' ") + "and AA.Period=P_HTRX.PERIOD and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' " + cWhere + " AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )   and AA.Period='" + logonperiod.Substring(0, 6) + "'   and  P_HTRX.Period='" + logonperiod.Substring(0, 6) + "' ";
            // The placeholders are substituted before execution: the period in quotes and the user
            // filter at $QueryString$.
            sCreateTemp = sCreateTemp.Replace("$LOGON_PERIOD$", "'" + logonperiod.Substring(0, 6) + "'");
            sCreateTemp = sCreateTemp.Replace("$PROFCODE$", profiletemp);
            sCreateTemp = sCreateTemp.Replace("$QueryString$", sQuery);

            bool result = false;
            // The drop runs first so that a table left by an earlier run does not make CREATE
            // fail. Its result is overwritten at once, so a failed drop, for example when the
            // table does not exist, does not stop the create.
            result = csReportFlex.UpdateQuery2(rptToken, "Drop table " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + user + " ");
            result = csReportFlex.UpdateQuery2(rptToken, sCreateTemp);
            DbToken token = rptToken;

            // SELECT DISTINCT is used because joining YTDEMPL to P_HTRX repeats each YTDEMPL row
            // once per matching transaction. DISTINCT brings it back to one row per YTDEMPL
            // record, which the non-# primary key on EMP_CODE, Period and CYCLE requires. This
            // table is filtered by CPFREFERENCE = saccno rather than by Type and Selection.
            sCreateTemp = "CREATE TABLE " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_Z_" : "Temp_YTDEMPL_Z_") + user + "([ID] [int] ,[EMP_CODE] [nchar](12) NOT NULL,[PERIOD] [nchar](6) NOT NULL,[CYCLE] [nchar](1) NOT NULL,\r\n[CPFOWWAGE] [float] NULL,[CPFAWWAGE] [float] NULL,[EMPLOYEECPF] [float] NULL,[EMPLOYERCPF] [float] NULL,[OTWAGE] [float] NULL,[NPLWAGE] [float] NULL,\r\n[NPLDAY] [float] NULL,[ABSENTDAY] [float] NULL,[WORKDAY] [float] NULL,[GROSSWAGE] [float] NULL,[GRP_BASIC] [float] NULL,[GRP_ALLOWANCE] [float] NULL,\r\n[GRP_TOTAL] [float] NULL,[GRP_C_SHIFT] [float] NULL,[GRP_1_SHIFT] [float] NULL,[GRP_2_SHIFT] [float] NULL,[GRP_3_SHIFT] [float] NULL,[GRP_4_SHIFT] [float] NULL,\r\n[GRP_5_SHIFT] [float] NULL,[GRP_6_SHIFT] [float] NULL,[GRP_AVG_SHIFT] [float] NULL,[GRP_D_RATE] [float] NULL,[GRP_H_RATE] [float] NULL,[ACTUAL_AW_PAID] [float] NULL,\r\n[OWCPFEMPEE] [float] NULL,[OWCPFEMPER] [float] NULL,[AWCPFEMPEE] [float] NULL,[AWCPFEMPER] [float] NULL,[NSPOT] [float] NULL,[NSPSHIFT] [float] NULL,[NSPALLW] [float] NULL,\r\n[NSPDAILY] [float] NULL,[NSPRATE] [float] NULL,[MSOWAGE] [float] NULL,[MSO] [float] NULL,[BONUSP] [float] NULL,[BONUSPEE] [float] NULL,[BONUSPER] [float] NULL,\r\n[ADJCPFWAGE] [float] NULL,[CPFMAXBAL] [float] NULL,[MSOADDWAGE] [float] NULL,[MSOADD] [float] NULL,[UNIONWAGE] [float] NULL,[ORI_OWWAGE] [float] NULL,[ORI_AWWAGE] [float] NULL,\r\nEMP_STATUS nvarchar(1) NULL,EMPCODE [nchar](12) NOT NULL \r\n" + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? ");\r\n" : "CONSTRAINT pk_#Temp_YTDEMPL_Z_" + user + " PRIMARY KEY (EMP_CODE,Period,CYCLE)) ;\r\n") + "INSERT INTO " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_Z_" : "Temp_YTDEMPL_Z_") + user + "\r\nSelect distinct YTDEMPL.ID,EMP_CODE,YTDEMPL.PERIOD,YTDEMPL.CYCLE," + Query.Decrypt("CPFOWWAGE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " CPFOWWAGE ," + Query.Decrypt("CPFAWWAGE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " CPFAWWAGE ," + Query.Decrypt("EMPLOYEECPF", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " EMPLOYEECPF ," + Query.Decrypt("EMPLOYERCPF", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " EMPLOYERCPF ," + Query.Decrypt("OTWAGE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " OTWAGE ," + Query.Decrypt("NPLWAGE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " NPLWAGE ," + Query.Decrypt("NPLDAY", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " NPLDAY ,\r\n" + Query.Decrypt("ABSENTDAY", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ABSENTDAY ," + Query.Decrypt("WORKDAY", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " WORKDAY ," + Query.Decrypt("GROSSWAGE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " GROSSWAGE ," + Query.Decrypt("GRP_BASIC", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " GRP_BASIC ," + Query.Decrypt("GRP_ALLOWANCE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " GRP_ALLOWANCE ," + Query.Decrypt("GRP_TOTAL", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " GRP_TOTAL ," + Query.Decrypt("GRP_C_SHIFT", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " GRP_C_SHIFT ," + Query.Decrypt("GRP_1_SHIFT", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " GRP_1_SHIFT ," + Query.Decrypt("GRP_2_SHIFT", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " GRP_2_SHIFT ,\r\n" + Query.Decrypt("GRP_3_SHIFT", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " GRP_3_SHIFT ," + Query.Decrypt("GRP_4_SHIFT", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " GRP_4_SHIFT ," + Query.Decrypt("GRP_5_SHIFT", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " GRP_5_SHIFT ," + Query.Decrypt("GRP_6_SHIFT", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " GRP_6_SHIFT ," + Query.Decrypt("GRP_AVG_SHIFT", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " GRP_AVG_SHIFT ," + Query.Decrypt("GRP_D_RATE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " GRP_D_RATE ," + Query.Decrypt("GRP_H_RATE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " GRP_H_RATE ," + Query.Decrypt("ACTUAL_AW_PAID", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ACTUAL_AW_PAID ," + Query.Decrypt("OWCPFEMPEE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " OWCPFEMPEE ," + Query.Decrypt("OWCPFEMPER", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " OWCPFEMPER ,\r\n" + Query.Decrypt("AWCPFEMPEE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " AWCPFEMPEE," + Query.Decrypt("AWCPFEMPER", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " AWCPFEMPER, " + Query.Decrypt("NSPOT", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " NSPOT ," + Query.Decrypt("NSPSHIFT", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " NSPSHIFT ," + Query.Decrypt("NSPALLW", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " NSPALLW ," + Query.Decrypt("NSPDAILY", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " NSPDAILY ," + Query.Decrypt("NSPRATE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " NSPRATE ," + Query.Decrypt("MSOWAGE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " MSOWAGE ," + Query.Decrypt("MSO", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " MSO ," + Query.Decrypt("BONUSP", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " BONUSP ," + Query.Decrypt("BONUSPEE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " BONUSPEE ," + Query.Decrypt("BONUSPER", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " BONUSPER ,\r\n" + Query.Decrypt("ADJCPFWAGE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ADJCPFWAGE ," + Query.Decrypt("CPFMAXBAL", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " CPFMAXBAL ," + Query.Decrypt("MSOADDWAGE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " MSOADDWAGE ," + Query.Decrypt("MSOADD", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " MSOADD ," + Query.Decrypt("UNIONWAGE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " UNIONWAGE ," + Query.Decrypt("ORI_OWWAGE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ORI_OWWAGE ," + Query.Decrypt("ORI_AWWAGE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt) + " ORI_AWWAGE, \r\nAA.EMP_STATUS as EMP_STATUS, P_HTRX.EMPCODE as EMPCODE \r\nFROM YTDEMPL, P_HTRX, V_Employee_Status AA where EMPCODE=EMP_NO and  P_HTRX.CPFREFERENCE='" + SqlEscape(saccno) + "' and AA.Period=P_HTRX.PERIOD  and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' " + cWhere + "  and YTDEMPL.EMP_CODE=P_HTRX.EMPCODE and YTDEMPL.EMP_CODE=EMP_NO and EMP_NO=EMPCODE and YTDEMPL.PERIOD=P_HTRX.PERIOD and YTDEMPL.PERIOD=AA.PERIOD  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )   and AA.Period='" + logonperiod.Substring(0, 6) + "'  and  P_HTRX.Period='" + logonperiod.Substring(0, 6) + "' ";
            sCreateTemp = sCreateTemp.Replace("$LOGON_PERIOD$", "'" + logonperiod.Substring(0, 6) + "'");
            sCreateTemp = sCreateTemp.Replace("$PROFCODE$", profiletemp);
            sCreateTemp = sCreateTemp.Replace("$QueryString$", sQuery);
            // The same drop-then-create order as the first table, here for the YTDEMPL copy.
            result = csReportFlex.UpdateQuery2(rptToken, "Drop table " + ((Lorrerex.eSolution.ePayroll.EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_Z_" : "Temp_YTDEMPL_Z_") + user + " ");
            result = csReportFlex.UpdateQuery2(token, sCreateTemp);
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a SQL '...' literal: a'b becomes a''b.
        /// Null stays null, and string concatenation then inserts nothing.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region Payment
        /// <summary>
        /// Sets isNewFileType to true only when saccno, after trailing spaces are trimmed, is
        /// exactly 15 characters long. An empty saccno gives false. doNAD uses the flag to choose
        /// between its two layouts.
        /// </summary>
        protected bool GetIsNewFileType()
        {
            DbToken token = new DbToken();
            token = csReportFlex.GetDataConnToken();
            

            if (this.saccno != "")
            {
                if (this.saccno.ToString().TrimEnd().Length == 15)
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
        /// Produces one header amount for the current MonetaryQualifier. It runs the whole-file
        /// total query, takes the matching column, adds the amount to totAmtPaid, and sets ctrlVal
        /// and isWrite. It returns the text padded or cut to fieldsize. AV2 and AVC have no branch
        /// here, so they return blanks.
        /// </summary>
        protected string GetAmount(double fieldsize)
        {
            string cvalue = "";
            // ctrlVal is cleared so that a qualifier with no amount does not carry over the
            // previous qualifier's value.
            ctrlVal = "";
            DataTable dt = new DataTable();
            string user = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            user = user.Replace(" ", "_");            
            string str = "";
            str = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + EMSGlobal.UserQuery();

            string profiletemp = EPayrollSession.sProfileID.ToUpper();

            string strquery = GetSQLQueryTotal();
            // The placeholders are replaced in case they appear in the total query text, using the
            // same values as for the employee query.
            strquery = strquery.Replace("$LOGON_PERIOD$", this.logonperiod.Substring(0, 6));
            strquery = strquery.Replace("$PROFCODE$", profiletemp);
            strquery = strquery.Replace("$TVALUE$", this.saccno);
            strquery = strquery.Replace("$TTYPE$", this.sacctype);
            strquery = strquery.Replace("$QueryString$", str);

            // The total query returns one row, so each loop below runs at most once. With no row,
            // cvalue stays empty.
            dt = csReportFlex.FillDataSetForReport(rptToken, strquery, "TableTotalLine");

           
            if (MonetaryQualifier == "AV1")
            {
                if (CPF_TYPE == "")
                {
                    // AV1 with an empty CPF_TYPE reports totVolCPF, formatted with no decimals:
                    // 1234.6 gives "1235". NAV1 is assigned rather than added, so it holds this
                    // single header amount.
                    foreach (DataRow dr in dt.Rows)
                    {
                        NAV1 = Convert.ToDecimal(Convert.ToDouble(dr["totVolCPF"]));
                        cvalue = string.Format("{0:0}", NAV1);
                        totAmtPaid = totAmtPaid + NAV1;
                    }
                }
                else
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // For MSO the amount comes from totMSO, and for any other non-empty
                        // CPF_TYPE from totCPF.
                        if (CPF_TYPE == "MSO")
                            NAV1 = Convert.ToDecimal(dr["totMSO"]);
                        else
                            NAV1 = Convert.ToDecimal(dr["totCPF"]);

                        cvalue = string.Format("{0:0}", NAV1);
                        totAmtPaid = totAmtPaid + NAV1;
                    }
                }
            }
            else if (MonetaryQualifier == "AV4")
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // SDF goes through Convert.ToInt32, which rounds half to even before
                    // formatting with two decimals: 12.5 gives "12.00" and 13.5 gives "14.00". The
                    // same rounded whole number is added to totAmtPaid.
                    cvalue = string.Format("{0:0.00}", Convert.ToInt32(Math.Abs(Convert.ToDecimal(dr["totSDF"]))));
                    totAmtPaid = totAmtPaid + Convert.ToInt32(Math.Abs(Convert.ToDecimal(dr["totSDF"])));
                }
            }
            else if (MonetaryQualifier == "AV3")
            {
                // COMC is reported only when the factor from ProcessFile's WebNumChestFactorValue
                // is nonzero. Otherwise the amount is blank and the record is skipped.
                if (nFactor != 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        cvalue = string.Format("{0:0.00}", (Math.Abs(Convert.ToDecimal(dr["totCOMC"]))));
                        totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(dr["totCOMC"]));
                    }
                }
                else
                {
                    cvalue = "";
                }
            }
            else if (MonetaryQualifier == "AV5")
            {
                foreach (DataRow dr in dt.Rows)
                {
                    cvalue = string.Format("{0:0.00}", (Math.Abs(Convert.ToDecimal(dr["totMOSQ"]))));
                    totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(dr["totMOSQ"]));
                }
            }
            else if (MonetaryQualifier == "AV7")
            {
                // When FWL is excluded the amount is blank. Otherwise the absolute FWL total plus
                // the extra FWL value from the web form is used: 100 plus 25 gives "125.00".
                if (isExcludeFWL)
                {
                    cvalue = "";
                }
                else
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        cvalue = string.Format("{0:0.00}", (Math.Abs(Convert.ToDecimal(dr["totFWL"])) + Convert.ToDecimal(sWebNumAddFWLValue)));
                        totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(dr["totFWL"])) + Convert.ToDecimal(sWebNumAddFWLValue);
                    }
                }
            }
            else if (MonetaryQualifier == "AV8")
            {
                // The late-interest amounts come straight from the web values, not from the
                // database. They are taken as absolute values, so -5 gives "5.00".
                cvalue = string.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(sWebNumFWLLateValue)));
                totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(sWebNumFWLLateValue));
            }
            else if (MonetaryQualifier == "AV9")
            {
                cvalue = string.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(sWebNumCPFLateValue)));
                totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(sWebNumCPFLateValue));
            }
            else if (MonetaryQualifier == "AVA")
            {
                foreach (DataRow dr in dt.Rows)
                {
                    cvalue = string.Format("{0:0.00}", (Math.Abs(Convert.ToDecimal(dr["totSINDA"]))));
                    totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(dr["totSINDA"]));
                }
            }
            else if (MonetaryQualifier == "AVE")
            {
                foreach (DataRow dr in dt.Rows)
                {
                    cvalue = string.Format("{0:0.00}", (Math.Abs(Convert.ToDecimal(dr["totCDAC"]))));
                    totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(dr["totCDAC"]));
                }
            }
            else if (MonetaryQualifier == "AVG")
            {
                foreach (DataRow dr in dt.Rows)
                {
                    cvalue = string.Format("{0:0.00}", (Math.Abs(Convert.ToDecimal(dr["totEUCF"]))));
                    totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(dr["totEUCF"]));
                }
            }

            // For AV1, AV2 and AVC the amount is copied to ctrlVal even when it is blank or zero.
            // For the other qualifiers, only a nonempty, nonzero amount sets ctrlVal and isWrite.
            if (MonetaryQualifier == "AV1" || MonetaryQualifier == "AV2" || MonetaryQualifier == "AVC")
            {
                ctrlVal = cvalue;
            }
            else
            {
                if (cvalue.Trim().Length > 0)
                {
                    // Convert.ToDecimal parses the formatted text, so "0.00" counts as zero here.
                    if (Convert.ToDecimal(cvalue) != 0)
                    {
                        ctrlVal = cvalue;
                        isWrite = true;
                    }
                }
            }


            // A shorter amount is right-padded with spaces: with fieldsize 15, "1234.50" gains 8
            // spaces. A longer one is cut to its first 15 characters.
            if (cvalue.Length < fieldsize)
            {
                cvalue = cvalue.PadRight(Convert.ToInt32(fieldsize));
            }
            else if (cvalue.Length >= fieldsize)
            {
                cvalue = cvalue.Substring(0, Convert.ToInt32(fieldsize));
            }

            return cvalue;

        }

        /// <summary>
        /// Writes one header MOA record: "MOA  ", the qualifier, then the trimmed amount, padded to
        /// 202 characters. For AV1, AV2 and AVC a blank or zero amount is written as "0". For the
        /// other qualifiers a blank, "0" or "0.00" amount means no record at all. Other zero forms
        /// such as "0.0" do not match these checks.
        /// </summary>
        protected void WriteMoa()
        {
            string returnstr = "";
            string cAmount = "";

            returnstr = "MOA  ";
            returnstr += MonetaryQualifier;
            cAmount = GetAmount(15);

            cAmount = cAmount.TrimEnd();
            if (MonetaryQualifier == "AV1" || MonetaryQualifier == "AV2" || MonetaryQualifier == "AVC")
            {
                if (cAmount == "" || cAmount == "0" || cAmount == "0.00")
                {
                    cAmount = "0";
                }
            }
            else
            {
                if (cAmount == "" || cAmount == "0" || cAmount == "0.00")
                {
                    return;
                }
            }

            returnstr += cAmount;
            returnstr = returnstr.PadRight(202);
            // Records are joined by CRLF written before every record except the first, so the file
            // ends without a trailing newline. Every writer in this class follows the same ctInit
            // rule.
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }

            ctInit += 1;
            FileWriterProcess += returnstr;
        }

        /// <summary>
        /// GetAmount reads MonetaryQualifier from the field, so it must be set before WriteMoa
        /// runs.
        /// </summary>
        protected void ProcessMoa(string Code)
        {
            MonetaryQualifier = Code;
            WriteMoa();
        }

        /// <summary>
        /// Writes the UNB record: "UNB  " padded to 156 characters, "CPFPAY" at characters 157 to
        /// 162, then padded to 255.
        /// </summary>
        protected void doUNB()
        {
            string returnstr = "";
            returnstr = "UNB  ";
            returnstr = returnstr.PadRight(156);
            returnstr += "CPFPAY";
            returnstr = returnstr.PadRight(255);
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit += 1;
            FileWriterProcess += returnstr;
        }

        /// <summary>
        /// Writes the UNH record: "UNH  " padded to 19 characters, then "CPFPAY20 " from character
        /// 20, with the whole record padded to 255.
        /// </summary>
        protected void doUNH()
        {
            string returnstr = "UNH  ";
            returnstr = returnstr.PadRight(19);
            returnstr += "CPFPAY";
            returnstr += "20 ";
            returnstr = returnstr.PadRight(255);
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit += 1;
            FileWriterProcess += returnstr;
        }

        /// <summary>
        /// Writes the BGM record with the fixed code 450, padded to 247 characters.
        /// </summary>
        protected void doBGM()
        {
            string returnstr = "";
            returnstr = "BGM  ";
            returnstr += "450";
            returnstr = returnstr.PadRight(247);
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit += 1;
            FileWriterProcess += returnstr;
        }

        /// <summary>
        /// Builds a date string from the server's current local date. cDateIdentifier "137" gives
        /// year, month and day as yyyyMMdd. "335" gives yyyyMM followed by two spaces. Any other
        /// identifier gives an empty string. Month 3 and day 7 are written as "03" and "07".
        /// </summary>
        protected string getCPFLineDate()
        {
            string strLineDate = "";
            string strLineMonth = "";
            string strLineDay = "";
            int LineYear = 0;
            int LineMonth = 0;
            int LineDay = 0;

            LineYear = DateTime.Now.Year;
            LineMonth = DateTime.Now.Month;
            LineDay = DateTime.Now.Day;

            string strlogDate = "";
            strlogDate = Convert.ToString(LineYear);
            if (LineMonth < 10)
                strLineMonth = "0" + Convert.ToString(LineMonth);
            else
                strLineMonth = Convert.ToString(LineMonth);
            if (LineDay < 10)
                strLineDay = "0" + Convert.ToString(LineDay);
            else
                strLineDay = Convert.ToString(LineDay);

            if (cDateIdentifier == "137")
            {
                strLineDate = strlogDate + strLineMonth + strLineDay;
            }
            else if (cDateIdentifier == "335")
            {
                strLineDate = strlogDate + strLineMonth + "  ";
            }

            return strLineDate;
        }

        /// <summary>
        /// Writes two DTM records of 239 characters. The first holds the chosen identifier and
        /// today's date from getCPFLineDate. The second always holds "335" and the first six
        /// characters of logonperiod.
        /// </summary>
        protected void doDTM()
        {
            string returnstr = "";
            returnstr = "DTM  ";
            returnstr += cDateIdentifier;
            returnstr += getCPFLineDate();
            returnstr = returnstr.PadRight(239);
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit += 1;
            FileWriterProcess += returnstr;

            returnstr = "DTM  ";
            returnstr += "335";
            returnstr += this.logonperiod.Substring(0, 6);
            returnstr = returnstr.PadRight(239);
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit += 1;
            FileWriterProcess += returnstr;
        }

        /// <summary>
        /// Produces one per-employee amount for the new-employee records from fields that
        /// ProcessFile loaded for the current employee. For AV2 it also adds the amount to NAV2. It
        /// returns the amount padded or cut to 15 characters, and sets isWrite for WriteMOA2.
        /// </summary>
        protected string GetAmount2()
        {
            DbToken token = new DbToken();
            token = csReportFlex.GetDataConnToken();
            string cEmpCode = EmpNo;
            string cPeriod = logonperiod;
            string cCycle = logoncycle;
            string cvalue = "";
            string sqltr = "";
            string cSelEE = "";
            string nvalue = "";

            ctrVal = "";
            // isWrite starts false for each qualifier, so only the branches below and the final
            // checks can allow a record.
            isWrite = false;

            if (MonetaryQualifier == "AV2")
            {
                if (totCPF < 0)
                {
                }
                // With an empty CPF_TYPE, AV2 reports totVolCPF, and with any other type totCPF.
                // Both are absolute and rounded to whole units, so -250.4 gives "250".
                if (CPF_TYPE == "")
                {
                    cvalue = string.Format("{0:0}", Math.Abs(totVolCPF));
                    NAV2 += Math.Abs(totVolCPF);
                }
                else
                {
                    cvalue = string.Format("{0:0}", Math.Abs(totCPF));
                    NAV2 += Math.Abs(totCPF);
                }
            }
            else if (MonetaryQualifier == "AV6")
            {
                // AV6 is allowed only if P_HTRX holds a non-trial MOSQ row for this employee in
                // the period. The lookup returns that EMPCODE, and it is compared with EmpNo after
                // trimming.
                sqltr = csReportFlex.DlookUpStr(token, "EMPCODE", "P_HTRX", "EMPCODE='" + SqlEscape(cEmpCode) + "' and PayCode='MOSQ' and Period='" + this.logonperiod + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");

                if ((sqltr.TrimEnd() == cEmpCode))
                {
                    isWrite = true;
                    cvalue = string.Format("{0:0.00}", Math.Abs(AmtMOSQ));
                }
            }
            else if (MonetaryQualifier == "AVB")
            {
                if (AmtSINDA != 0)
                {
                    isWrite = true;
                    cvalue = string.Format("{0:0.00}", Math.Abs(AmtSINDA));
                }
            }
            else if (MonetaryQualifier == "AVC")
            {
                isWrite = true;
                // AVC is skipped when the ordinary wage total is zero. Otherwise it is written
                // with two decimals.
                if (AmtCPFOWWAGE == 0)
                {
                    isWrite = false;
                    cvalue = "";
                }
                else
                {
                    isWrite = true;
                    cvalue = string.Format("{0:0.00}", AmtCPFOWWAGE);
                }
            }
            else if (MonetaryQualifier == "AVD")
            {
                isWrite = true;
                // AVD is skipped only for a negative additional wage, so a zero value is formatted
                // as "0.00" here.
                if (AmtCPFAWWAGE < 0)
                {
                    isWrite = false;
                    cvalue = "";
                }
                else
                {
                    cvalue = string.Format("{0:0.00}", AmtCPFAWWAGE);
                }
            }
            else if (MonetaryQualifier == "AVF")
            {
                if (AmtCDAC == 0)
                {
                    isWrite = false;
                    cvalue = "";
                }
                else
                {
                    isWrite = true;
                    cvalue = string.Format("{0:0.00}", AmtCDAC);
                }
            }
            else if (MonetaryQualifier == "AVH")
            {
                // For AVH, only AmtEUCF decides whether the record is written. The EUCF lookup
                // result stored in sqltr is not used in that decision.
                sqltr = csReportFlex.DlookUpStr(token, "EMPCODE", "P_HTRX", "EMPCODE='" + SqlEscape(EmpNo) + "' and PayCode='EUCF' and Period='" + this.logonperiod + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");

                if (AmtEUCF == 0)
                {
                    isWrite = false;
                    cvalue = "";
                }
                else
                {
                    isWrite = true;
                    cvalue = string.Format("{0:0.00}", AmtEUCF);
                }
            }


            // AV1, AV2 and AVC always set isWrite, even for a blank amount. The other qualifiers
            // need a nonempty, nonzero amount.
            if (MonetaryQualifier == "AV1" || MonetaryQualifier == "AV2" || MonetaryQualifier == "AVC")
            {
                isWrite = true;
                ctrlVal = cvalue;
            }
            else
            {
                if (cvalue.TrimStart().TrimEnd().Length > 0)
                {
                    if (Convert.ToDecimal(cvalue) != 0)
                    {
                        isWrite = true;
                        ctrlVal = cvalue;
                    }
                }
            }
            if (cvalue.Length < 15)
            {
                cvalue = cvalue.PadRight(15);
            }
            else if (cvalue.Length >= 15)
            {
                cvalue = cvalue.Substring(0, 15);
            }

            nvalue = cvalue;
            return nvalue;


        }

        /// <summary>
        /// Builds an employee MOA record: "MOA  ", the qualifier, and the 15-character amount from
        /// GetAmount2, padded to 232 characters. GetAmount2 must run first because it sets the
        /// isWrite flag tested below. The trimmed amount is checked again before the record is
        /// appended.
        /// </summary>
        protected void WriteMOA2()
        {
            string strMoa2 = "";
            string cAmount = "";

            strMoa2 = "MOA  ";
            strMoa2 += MonetaryQualifier;
            cAmount = GetAmount2();
            strMoa2 += cAmount;
            strMoa2 = strMoa2.PadRight(232);


            //'MOA: AMOUNT QUALIFIER
            cAmount = cAmount.TrimEnd();


            if (isWrite == true)
            {
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit += 1;
                FileWriterProcess += strMoa2;
            }
            if (cAmount == "" || cAmount == "0" || cAmount == "0.00")
            {
                return;
            }
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit += 1;
            FileWriterProcess += strMoa2;
        }
        /// <summary>
        /// Sets the shared qualifier that GetAmount2 reads, then writes the record.
        /// </summary>
        protected void processMOA2(string processcode)
        {
            MonetaryQualifier = processcode;
            WriteMOA2();
        }

        /// <summary>
        /// Refreshes the late-interest decimals from the web strings. Convert.ToDecimal treats null
        /// as 0 and throws on non-numeric text. The CPF_TYPE values "MSO" and "VOL" write only AV1
        /// and AV9. An empty type writes the full list. The order of calls is the order of the
        /// records in the file.
        /// </summary>
        protected void doMOA()
        {
            CPFLateInterest = Convert.ToDecimal(sWebNumCPFLateValue);
            FWLLateInterest = Convert.ToDecimal(sWebNumFWLLateValue);

            if (CPF_TYPE != "") //MSO OR VOL
            {
                ProcessMoa("AV1");
                ProcessMoa("AV9");
            }
            else
            {
                ProcessMoa("AV1");
                ProcessMoa("AV3");
                ProcessMoa("AV4");
                ProcessMoa("AV5");
                ProcessMoa("AV7");
                ProcessMoa("AV8");
                ProcessMoa("AV9");
                ProcessMoa("AVA");
                ProcessMoa("AVE");
                ProcessMoa("AVG");
            }
        }

        /// <summary>
        /// Returns saccno as the employer reference for every CPF_TYPE. A shorter value is
        /// left-padded with spaces to fldSize and a longer one is cut: "12345" with size 7 gives "
        /// 12345".
        /// </summary>
        protected string getEmployerRefNEW(int fldSize)
        {
            DbToken token = new DbToken();
            token = csReportFlex.GetDataConnToken();
            
            string strSize = "";
            string nvalue = "";
            if (CPF_TYPE == "VOL")
            {
                strSize = saccno;
            }
            else if (CPF_TYPE == "MSO")
            {
                strSize = saccno;
            }
            else
            {
                strSize = saccno;
            }

            int len = 0;
            len = strSize.Length;
            if (len < fldSize)
            {
                strSize = strSize.PadLeft(fldSize);
            }
            else if (len > fldSize)
            {
                strSize = strSize.Substring(0, fldSize);
            }

            nvalue = strSize;
            if (len == fldSize)
            {
            }

            return nvalue;
		}

        /// <summary>
        /// Uses the same rules as getEmployerRefNEW. doNAD uses it for the 7-character reference of
        /// the older layout.
        /// </summary>
        protected string getEmployerRef(int fldSize)
        {
            DbToken token = new DbToken();
            token = csReportFlex.GetDataConnToken();
            string strSize = "";
            string nvalue = "";
            if (CPF_TYPE == "VOL")
            {
                strSize = saccno;
            }
            else if (CPF_TYPE == "MSO")
            {
                strSize = saccno;
            }
            else
            {
                strSize = saccno;
            }

            int len = 0;
            len = strSize.Length;
            if (len < fldSize)
            {
                strSize = strSize.PadLeft(fldSize);
            }
            else if (len > fldSize)
            {
                strSize = strSize.Substring(0, fldSize);
            }

            nvalue = strSize;

            return nvalue;
		}

        /// <summary>
        /// Looks up the company name for saccno and sacctype and cuts it to fldSize. A shorter name
        /// is not padded, and doNAD's own PadRight fills the rest.
        /// </summary>
        protected string getEmployerName(int fldSize)
        {
            DbToken token = new DbToken();
            token = csReportFlex.GetDataConnToken();
            string strSize = "";
            string nvalue = "";

            strSize = csReportFlex.GetCompanyInfoCPF2(token, false, "SCOMPANY", this.saccno, this.sacctype, "COMPANYNAME");

            int len = 0;
            len = strSize.Length;
            if (len > fldSize)
                strSize = strSize.Substring(0, fldSize);
            nvalue = strSize;

            return nvalue;
        }

        /// <summary>
        /// Writes the employer NAD record in one of two layouts chosen by isNewFileType. The
        /// 15-character layout is "NAD  BG ", the reference at characters 9 to 23, 26 spaces, the
        /// name from character 50, and a total of 255 characters. The older layout puts a
        /// 7-character reference after "NAD  BG ", pads to 34 characters, adds the name, and pads
        /// to 171.
        /// </summary>
        protected void doNAD()
        {
            string strNad = "";
            if (isNewFileType)
            {
                strNad = "NAD  ";
                strNad += "BG ";
                strNad += getEmployerRefNEW(15);
                strNad += "".PadRight(26);
                strNad += getEmployerName(35);
                strNad = strNad.PadRight(255);
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit += 1;
                FileWriterProcess += strNad;
            }
            else
            {
                strNad = "NAD  ";
                strNad += "BG ";
                strNad += getEmployerRef(7);
                strNad = strNad.PadRight(34);
                strNad += getEmployerName(35);
                strNad = strNad.PadRight(171);
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit += 1;
                FileWriterProcess += strNad;
            }
        }

        /// <summary>
        /// Writes an RFF record from the first two characters of the advice code after "RFF  ALL":
        /// "PAT" gives "RFF  ALLPA". The text "NAN" in any case is treated as empty, and an empty
        /// code writes no record.
        /// </summary>
        protected void doREF()
        {
            string strRef = "";
            string strAdvice = "";

            //get advice code from web
            strAdvice = Convert.ToString(sWebNumAdviseCodeValue).TrimEnd();
            // The advice value is converted to string, so the text "NaN" is caught here in any
            // letter case.
            if (strAdvice.ToUpper() == "NAN")
            {
                strAdvice = "";
            }

            strRef = "RFF  ";
            strRef += "ALL";
            if (strAdvice.Length >= 2)
            {
                strRef += strAdvice.Substring(0, 2);
            }
            else
            {
                strRef += strAdvice;
            }

            strRef = strRef.PadRight(245);
            if (strAdvice.TrimEnd() != "")
            {
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit += 1;
                FileWriterProcess += strRef;
            }
        }

        /// <summary>
        /// Fills the nCount fields with the counts of non-trial P_HTRX rows for the CDAC, SINDA,
        /// MOSQ, COMC and EUCF paycodes in the logon period. The counts cover the whole period, not
        /// one account or one employee. The return value is always empty.
        /// </summary>
        protected string GetCount(string cCode)
        {
            DbToken token = new DbToken();
            token = csReportFlex.GetDataConnToken();
            
            string nvalue = "";

            nCountCDAC = csReportFlex.DlookUpCountInt(token, "EMPCODE", "P_HTRX", "PAYCODE='CDAC' and PERIOD='" + this.logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
            nCountSINDA = csReportFlex.DlookUpCountInt(token, "EMPCODE", "P_HTRX", "PAYCODE='SINDA' and PERIOD='" + this.logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
            nCountMOSQ = csReportFlex.DlookUpCountInt(token, "EMPCODE", "P_HTRX", "PAYCODE='MOSQ' and PERIOD='" + this.logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
            nCountCOMC = csReportFlex.DlookUpCountInt(token, "EMPCODE", "P_HTRX", "PAYCODE='COMC' and PERIOD='" + this.logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
            nCountEUCF = csReportFlex.DlookUpCountInt(token, "*EMPCODE", "P_HTRX", "PAYCODE='EUCF' and PERIOD='" + this.logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
            return nvalue;
        }

        /// <summary>
        /// Recounts the five paycodes and returns the count for QuantityQualifier: MUS uses MOSQ,
        /// SHA uses COMC, SIN uses SINDA, ECF uses EUCF and CDA uses CDAC. SHA gives "0" when the
        /// factor is zero, and an unknown qualifier gives "". The result is set in ctrlVal and
        /// returned padded or cut to 5 characters, so 123456 gives "12345".
        /// </summary>
        protected string GetNoDonor()
        {
            DbToken token = new DbToken();
		    token = csReportFlex.GetDataConnToken();
		    string nvalue = "";
            string returnstr = "";
            ctrlVal = "";

		    nCountCDAC = csReportFlex.DlookUpCountInt(token, "EMPCODE", "P_HTRX", "PAYCODE='CDAC' and PERIOD='" + this.logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
            nCountSINDA = csReportFlex.DlookUpCountInt(token, "EMPCODE", "P_HTRX", "PAYCODE='SINDA' and PERIOD='" + this.logonperiod.ToString().TrimEnd() + "' " + " and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
            nCountMOSQ = csReportFlex.DlookUpCountInt(token, "EMPCODE", "P_HTRX", "PAYCODE='MOSQ' and PERIOD='" + this.logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
            nCountCOMC = csReportFlex.DlookUpCountInt(token, "EMPCODE", "P_HTRX", "PAYCODE='COMC' and PERIOD='" + this.logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
            nCountEUCF = csReportFlex.DlookUpCountInt(token, "EMPCODE", "P_HTRX", "PAYCODE='EUCF' and PERIOD='" + this.logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");

		    if (this.QuantityQualifier == "MUS")
		    {
			    returnstr = Convert.ToString(nCountMOSQ);
		    }
		    else if (this.QuantityQualifier == "SHA")
		    {
			    if (nFactor != 0)
			    {
				    returnstr = Convert.ToString(nCountCOMC);
			    }
			    else
			    {
				    returnstr = "0";
			    }
		    }
		    else if (this.QuantityQualifier == "SIN")
		    {
			    returnstr = Convert.ToString(nCountSINDA);
		    }
		    else if (this.QuantityQualifier == "ECF")
		    {
			    returnstr = Convert.ToString(nCountEUCF);
		    }
		    else if (this.QuantityQualifier == "CDA")
		    {
			    returnstr = Convert.ToString(nCountCDAC);
		    }

		    ctrlVal = returnstr;

		    if (returnstr.Length < 5)
		    {
			    nvalue = returnstr.PadRight(5);
		    }
		    else
		    {
			    nvalue = returnstr.Substring(0, 5);
		    }

		    return nvalue;
		}

        /// <summary>
        /// Writes "QTY  ", the qualifier and the 5-character count, padded to 242 characters. It
        /// writes only when GetNoDonor left a nonempty ctrlVal, so a count of zero is still written
        /// as "0".
        /// </summary>
        protected void WriteDoQty()
        {
            string strQty = "";

            strQty = "QTY  ";
            strQty += QuantityQualifier;
            strQty += GetNoDonor();
            strQty = strQty.PadRight(242);
            if (ctrlVal != "")
            {
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit += 1;
                FileWriterProcess += strQty;
            }
        }

        protected void DoQty(string ProcessCode)
        {
            QuantityQualifier = ProcessCode;
            WriteDoQty();
        }

        /// <summary>
        /// QTY records are written only for regular CPF, meaning an empty CPF_TYPE. GetCount runs
        /// first, although GetNoDonor repeats the same counts for each qualifier.
        /// </summary>
        protected void doQTY()
        {
            if (CPF_TYPE == "") ////MSO OR VOL dont have
            {
                GetCount("");
                DoQty("MUS");
                DoQty("SHA");
                DoQty("SIN");
                DoQty("CDA");
                DoQty("ECF");
            }
        }

        /// <summary>
        /// Writes the header section in a fixed order: UNB, UNH, BGM, two DTM, the MOA amounts, the
        /// employer NAD, RFF and QTY. ProcessFile calls it while saccno temporarily holds the
        /// header account.
        /// </summary>
        protected void GenLineSummary()
        {
            doUNB();
            doUNH();
            doBGM();
            doDTM();
            doMOA();
            doNAD();
            doREF();
            doQTY();
        }

        /// <summary>
        /// Rewrites a fund account number. With ExcludeS true, a leading S or T is removed.
        /// Otherwise an A or B value that ends in "-" has that last character replaced by Z:
        /// "A1234567-" gives "A1234567Z". With ExcludeS false, an A or B value ending in "-" loses
        /// its first character, gains a Z and is prefixed with S: "A1234567-" gives "S1234567-Z".
        /// In both cases the text after the first dot at a position above zero is reduced to one
        /// character, so "S123.45" gives "S1234".
        /// </summary>
        protected string GetCPFAct(string FundAct, bool ExcludeS)
        {
            int nPos = 0;
            string nvalue = "";

            if (ExcludeS)
            {
                if (FundAct != "")
                {
                    if (FundAct.Substring(0, 1) == "S" || FundAct.Substring(0, 1) == "T")
                    {
                        FundAct = FundAct.Substring(1);
                    }
                    else
                    {
                        if (FundAct.Substring(FundAct.TrimEnd().Length - 1, 1) == "-" &&
                            (FundAct.Substring(0, 1) == "A" || FundAct.Substring(0, 1) == "B"))
                        {
                            FundAct = FundAct.Substring(0, FundAct.Length - 1) + "Z";
                        }
                    }
                }
            }
            else
            {
                if (FundAct != "")
                {
                    if (FundAct.Substring(0, 1) != "S" && FundAct.Substring(0, 1) != "T")
                    {
                        if (FundAct.Substring(FundAct.Length - 1, 1) == "-" &&
                            (FundAct.Substring(0, 1) == "A" || FundAct.Substring(0, 1) == "B"))
                        {
                            FundAct = FundAct.Substring(1, FundAct.Length - 1) + "Z";
                            FundAct = "S" + FundAct;
                        }
                    }
                }
            }

            nPos = 0;

            if (FundAct != "")
            {
                nPos = FundAct.IndexOf(".");
            }

            // A dot at position 0 is not treated as a separator because the test is nPos > 0.
            if (nPos > 0)
            {
                nvalue = FundAct.Substring(0, nPos) + FundAct.Substring(nPos + 1, 1);
            }
            else
            {
                nvalue = FundAct;
            }

            return nvalue;
        }

        /// <summary>
        /// Applies GetCPFAct with ExcludeS false, then right-pads with spaces or cuts to fldlength.
        /// With length 9, "S12345" gains three spaces.
        /// </summary>
        protected string getEmployeeRef(int fldlength, string FundAcNo)
        {
            string returnstr = "";
            int len = 0;

            returnstr = GetCPFAct(FundAcNo, false);
            len = returnstr.Length;

            if (len < fldlength)
            {
                returnstr = returnstr.PadRight(fldlength);
            }
            else if (len > fldlength)
            {
                returnstr = returnstr.Substring(0, fldlength);
            }

            return returnstr;
        }

        /// <summary>
        /// Passes the name through the same GetCPFAct rewrite used for account numbers, then
        /// right-pads or cuts it to fldlength. A name containing a dot therefore keeps only one
        /// character after the dot.
        /// </summary>
        protected string GetEmployeeName(int fldlength, string EmpName)
        {
            string returnstr = "";
            int len = 0;

            returnstr = (GetCPFAct(EmpName, false));
            len = returnstr.Length;

            if (len < fldlength)
            {
                returnstr = returnstr.PadRight(fldlength);
            }
            else if (len > fldlength)
            {
                returnstr = returnstr.Substring(0, fldlength);
            }

            return returnstr;
        }

        /// <summary>
        /// Writes a new-employee NAD record: "NAD  PE ", the 9-character employee reference, padded
        /// to 32 characters, then the name. Version "N" allows 66 characters for the name and any
        /// other version 22. The record is padded to 184 characters.
        /// </summary>
        protected void doNAD2(string version)
        {
            string returnstr = "NAD  ";
            returnstr += "PE";
            returnstr += " ";
            returnstr += getEmployeeRef(9, FundAcNo);
            returnstr = returnstr.PadRight(32);
            returnstr += GetEmployeeName(version == "N" ? 66 : 22, EmpName);
            returnstr = returnstr.PadRight(184);
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit += 1;
            FileWriterProcess += returnstr;
        }

        /// <summary>
        /// MSO and VOL returns write AV2, AVC and AVD for each employee. Other types also write
        /// AV6, AVB, AVF and AVH, interleaved in the order below.
        /// </summary>
        protected void doMOA2()
        {
            if (CPF_TYPE == "MSO" || CPF_TYPE == "VOL")
            {
                processMOA2("AV2");
                processMOA2("AVC");
                processMOA2("AVD");
            }
            else
            {
                processMOA2("AV2");
                processMOA2("AV6");
                processMOA2("AVB");
                processMOA2("AVC");
                processMOA2("AVD");
                processMOA2("AVF");
                processMOA2("AVH");

            }
        }

        /// <summary>
        /// Formats a date as yyyyMMdd with two-digit month and day. Status "L" uses the termination
        /// date and every other status the last payment date. ProcessFile stores a year-3500 value
        /// when the source date is missing, and that value is formatted like any other date.
        /// </summary>
        protected string getTerminationDate()
        {
            int nYear = 0;
            int nMonth = 0;
            int nDay = 0;
            string strDate = "";
            string strSfx = "";
            string strpfx = "";
            string nValue = "";

            if (terminationdate.ToString() != "")
            {
                if (this.EmpStatus.TrimEnd() == "L")
                {
                    nYear = terminationdate.Year;
                    nMonth = terminationdate.Month;
                    nDay = terminationdate.Day;
                }
                else
                {
                    nYear = lastpaymentdate.Year;
                    nMonth = lastpaymentdate.Month;
                    nDay = lastpaymentdate.Day;
                }

                if (nMonth < 10)
                {
                    strSfx = "0" + nMonth.ToString().TrimEnd();
                }
                else
                {
                    strSfx = nMonth.ToString().TrimEnd();
                }

                if (nDay < 10)
                {
                    strpfx = "0" + nDay.ToString().TrimEnd();
                }
                else
                {
                    strpfx = nDay.ToString().TrimEnd();
                }

                strDate = nYear.ToString().TrimEnd();
                nValue = strDate + strSfx + strpfx;
            }
            return nValue;
        }

        /// <summary>
        /// Writes a DTM 337 record with the date left-padded to 8 characters with '~', padded to
        /// 239. It is written only for employees with status L or Z.
        /// </summary>
        protected void doDTM2()
        {
            string returnstr = "";


            returnstr = "DTM  ";
            returnstr += "337";
            returnstr += getTerminationDate().PadLeft(8, '~');
            returnstr = returnstr.PadRight(239);
            if (terminationdate.ToString().TrimEnd() != "")
            {
                if ((this.EmpStatus == "L" || this.EmpStatus == "Z"))
                {
                    if (ctInit > 0)
                    {
                        FileWriterProcess += "\r\n";
                    }
                    ctInit += 1;
                    FileWriterProcess += returnstr;
                }
            }
        }

        /// <summary>
        /// Writes one new-employee block in the order NAD, MOA records, DTM. The NAD comes before
        /// the amounts here.
        /// </summary>
        protected void GenNewEmployee(string version)
        {
            doNAD2(version);
            doMOA2();
            doDTM2();
        }

        /// <summary>
        /// Produces one per-employee amount for the existing-employee records. For AV2 it takes
        /// totVolCPF for an empty CPF_TYPE, totMSO for MSO and totCPF otherwise, and adds the
        /// amount to NAV2. AV6 and AVB are filled only if P_HTRX holds a matching MOSQ or SINDA row
        /// for the employee. Zero wage and donation amounts return blank. AV2 and AVC are returned
        /// unpadded: "1250" stays 4 characters. The other nonempty amounts are padded or cut to 15
        /// characters.
        /// </summary>
        protected string GetAmount3()
        {
            DbToken token = new DbToken();
            token = csReportFlex.GetDataConnToken();
            string cEmpCode = EmpNo;
            string cPeriod = logonperiod;
            string cCycle = logoncycle;
            string sqltr = "";
            string cSelEE = "";
            string cvalue = "";
            string nvalue = "";

            ctrlVal = "";

            if (MonetaryQualifier == "AV2")
            {
                if (totCPF == 0)
                {
                }
                if (CPF_TYPE == "")
                {
                    cvalue = string.Format("{0:0}", Math.Abs(totVolCPF));
                    NAV2 += Math.Abs(totVolCPF);
                }
                else if (CPF_TYPE == "MSO")
                {
                    cvalue = string.Format("{0:0}", Math.Abs(totMSO));
                    NAV2 += Math.Abs(totMSO);
                }
                else
                {
                    cvalue = string.Format("{0:0}", Math.Abs(totCPF));
                    NAV2 += Math.Abs(totCPF);
                }
            }
            else if (MonetaryQualifier == "AV6")
            {
                sqltr = csReportFlex.DlookUpStr(token, "EMPCODE", "P_HTRX", "EMPCODE='" + SqlEscape(cEmpCode.TrimEnd()) + "' and PAYCODE='MOSQ' and Period='" + this.logonperiod + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
                // The lookup result is compared exactly with EmpNo. ProcessFile trims EmpNo's
                // trailing spaces, so a match depends on the lookup also returning the code
                // without trailing spaces.
                if (sqltr == cEmpCode)
                {
                    cvalue = string.Format("{0:0.00}", Math.Abs(AmtMOSQ));
                }
            }
            else if (MonetaryQualifier == "AVB")
            {
                sqltr = csReportFlex.DlookUpStr(token, "EMPCODE", "P_HTRX", "EMPCODE='" + SqlEscape(cEmpCode.TrimEnd()) + "' and PAYCODE='SINDA' and Period='" + this.logonperiod + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
                if (sqltr == cEmpCode)
                {
                    cvalue = string.Format("{0:0.00}", Math.Abs(AmtSINDA));
                }
            }
            else if (MonetaryQualifier == "AVC")
            {
                if (AmtCPFOWWAGE == 0)
                {
                    cvalue = "";
                }
                else
                {
                    cvalue = string.Format("{0:0.00}", AmtCPFOWWAGE);
                }
            }
            else if (MonetaryQualifier == "AVD")
            {
                if (AmtCPFAWWAGE == 0)
                {
                    cvalue = "";
                }
                else
                {
                    cvalue = string.Format("{0:0.00}", AmtCPFAWWAGE);
                }
            }
            else if (MonetaryQualifier == "AVF")
            {
                if (AmtCDAC == 0)
                {
                    cvalue = "";
                }
                else
                {
                    cvalue = string.Format("{0:0.00}", Math.Abs(AmtCDAC));
                }
            }
            else if (MonetaryQualifier == "AVH")
            {
                if (AmtEUCF == 0)
                {
                    cvalue = "";
                }
                else
                {
                    cvalue = string.Format("{0:0.00}", Math.Abs(AmtEUCF));
                }
            }
            if (MonetaryQualifier == "AV1" || MonetaryQualifier == "AV2" || MonetaryQualifier == "AVC")
            {
                ctrlVal = cvalue;
            }
            else
            {
                if (cvalue.TrimStart().TrimEnd().Length > 0)
                {
                    if (AmtCPFOWWAGE < 0 && MonetaryQualifier == "AVC")
                    {
                        ctrVal = cvalue;
                    }
                    else if (AmtCPFAWWAGE < 0 && MonetaryQualifier == "AVD")
                    {
                        ctrVal = cvalue;
                    }
                    else if (Convert.ToDecimal(cvalue) != 0)
                    {
                        ctrVal = cvalue;
                    }

                    if (cvalue.Length < 15)
                    {
                        cvalue = cvalue.PadRight(15);
                    }
                    else if (cvalue.Length >= 15)
                    {
                        cvalue = cvalue.Substring(0, 15);
                    }
                    nvalue = cvalue;
                }
            }

            nvalue = cvalue;
            return nvalue;
        }

        /// <summary>
        /// Writes an existing-employee MOA record, padded to 232 characters. A blank amount always
        /// skips the record. A zero amount ("0" or "0.00") skips it except for AV2 and AVC, which
        /// are written with zero.
        /// </summary>
        protected void WriteMOA3()
        {
            string strMoa3 = "";
            string cAmount = "";


            strMoa3 = "MOA  ";
            strMoa3 += MonetaryQualifier;
            cAmount = GetAmount3();
            strMoa3 += cAmount;
            strMoa3 = strMoa3.PadRight(232);


            //'MOA: AMOUNT QUALIFIER
            cAmount = cAmount.TrimEnd();
            if (cAmount == "" || ((cAmount == "0" || cAmount == "0.00") && MonetaryQualifier != "AV2" && MonetaryQualifier != "AVC"))
            {
                return;
            }
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit += 1;
            FileWriterProcess += strMoa3;
        }
        /// <summary>
        /// Sets the shared qualifier that GetAmount3 reads, then writes the record.
        /// </summary>
        protected void processMOA3(string processcode)
        {
            MonetaryQualifier = processcode;
            WriteMOA3();
        }

        /// <summary>
        /// Uses the same qualifier lists and order as doMOA2, but the amounts come from GetAmount3.
        /// </summary>
        protected void doMOA3()
        {
            if (CPF_TYPE == "MSO" || CPF_TYPE == "VOL")
            {
                processMOA3("AV2");
                processMOA3("AVC");
                processMOA3("AVD");
            }
            else
            {
                processMOA3("AV2");
                processMOA3("AV6");
                processMOA3("AVB");
                processMOA3("AVC");
                processMOA3("AVD");
                processMOA3("AVF");
                processMOA3("AVH");

            }
        }

        /// <summary>
        /// Writes an existing-employee NAD record: "NAD  PE ", the 9-character reference, padded to
        /// 49 characters, then the name at 66 or 22 characters depending on version, padded to 255.
        /// </summary>
        protected void doNAD3(string version)
        {
            string returnstr = "NAD  PE ";

            returnstr += getEmployeeRef(9, FundAcNo);
            returnstr = returnstr.PadRight(49);
            returnstr += GetEmployeeName(version == "N" ? 66 : 22, EmpName);
            returnstr = returnstr.PadRight(255);
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit += 1;
            FileWriterProcess += returnstr;
        }

        /// <summary>
        /// Writes a DTM 337 record with the date right-padded to 8 characters with '~', padded to
        /// 239. It is written only for status L or Z.
        /// </summary>
        protected void doDTM3()
        {
            string returnstr = "DTM  ";

            returnstr += "337";
            returnstr += getTerminationDate().PadRight(8, '~');
            returnstr = returnstr.PadRight(239);
            if (terminationdate.ToString() != "")
            {
                if ((EmpStatus == "L" || EmpStatus == "Z"))
                {
                    if (ctInit > 0)
                    {
                        FileWriterProcess += "\r\n";
                    }
                    ctInit += 1;
                    FileWriterProcess += returnstr;
                }
            }
        }

        /// <summary>
        /// Writes one existing-employee block in the order MOA records, NAD, DTM. The amounts come
        /// before the name here.
        /// </summary>
        protected void genlineexistemployee(string version)
        {
            doMOA3();
            doNAD3(version);
            doDTM3();
        }

        /// <summary>
        /// Formats totAmtPaid with two decimals and pads or cuts it to 15 characters. totAmtPaid is
        /// fed only by GetAmount, so this total covers the header amounts, not the per-employee
        /// NAV2 sum.
        /// </summary>
        protected string GetTotalAmountPaid()
        {
            string nspaces = "";
            string sqlstr = "";
            string strtot = string.Format("{0:0.00}", totAmtPaid);
            if (strtot.Length < 15)
            {
                strtot = strtot.PadRight(15);
            }
            else
                strtot = strtot.Substring(0, 15);

            nspaces = strtot;
            return nspaces;
        }

        /// <summary>
        /// Writes the CNT 128 total record, padded to 232 characters. It is written after all
        /// existing-employee records.
        /// </summary>
        protected void genTotalContribution()
        {
            string returnstr = "CNT  ";
            returnstr += "128";
            returnstr += GetTotalAmountPaid();
            returnstr = returnstr.PadRight(232);
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit += 1;
            FileWriterProcess += returnstr;

        }

        /// <summary>
        /// Writes the closing "RES  ZZ" record, padded to 248 characters.
        /// </summary>
        protected void GenSecurityResult()
        {
            string returnstr = "RES  ";
            returnstr += "ZZ";
            returnstr = returnstr.PadRight(248);
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit += 1;
            FileWriterProcess += returnstr;
        }

        /// <summary>
        /// Builds the whole text return and returns it as one string. The steps run in a fixed
        /// order: reset the buffer, open a connection, store the web inputs, build the temp tables
        /// and the employee query, and write the header. Next come the existing-employee records,
        /// the CNT total, the new-employee records and RES, and finally the per-user tables are
        /// dropped. The version argument chooses the name width in the NAD records, and "N" selects
        /// the wider one.
        /// </summary>
        public string ProcessFile(string Paycode, string CPFType, string acctype, string volaccno, string accno, string WebNumAddFWLValue,
            string WebNumCommFactorValue, string WebNumInterestFWLValue, string WebNumInterestCPFContValue,
            string WebNumFWLLateValue, string WebNumCPFLateValue, string WebNumAdviseCodeValue, string WebNumChestFactorValue,
            string ddlDateID, bool isFWLExclude, string sortbyitem, string Company, string version = "O")
        {
            // Resetting the buffer and the counter lets the same instance produce a fresh file on
            // each call.
            FileWriterProcess = "";
            ctInit = 0;

            rptToken = new DbToken();
            rptToken = csReportFlex.GetDataConnToken();

            // The connection is stored in the session under CPF_DbConn and closed only at the end
            // of this method.
            DbConnTemp = new DbConnect();
            DbConnTemp.OpenConnection(rptToken);
            System.Web.HttpContext.Current.Session["CPF_DbConn"] = DbConnTemp;

            this.sacctype = acctype;
            this.saccno = accno;
            this.sComCode = Company;
            this.sWebNumAddFWLValue = WebNumAddFWLValue;
            this.sWebNumCommFactorValue = WebNumCommFactorValue;
            this.sWebNumInterestFWLValue = WebNumInterestFWLValue;
            this.sWebNumInterestCPFContValue = WebNumInterestCPFContValue;
            this.sWebNumFWLLateValue = WebNumFWLLateValue;
            this.sWebNumCPFLateValue = WebNumCPFLateValue;
            this.sWebNumAdviseCodeValue = WebNumAdviseCodeValue;
            this.sWebNumChestFactorValue = WebNumChestFactorValue;
            this.isExcludeFWL = isFWLExclude;
            this.sddlDateID = ddlDateID;

            Lorrerex.eSolution.ePayroll.Core.BaseAdapter ba1 = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
            // With employer_cpf_by "COM", the temp tables and the employee query are filtered by
            // the Company argument. Otherwise they are filtered by CPFType and accno.
            string strEmplrCpfBy = ba1.LoadSetupParam("employer_cpf_by", "ePayroll");
			string TYPE = strEmplrCpfBy == "COM" ? "COM" : CPFType;
			string CODE = strEmplrCpfBy == "COM" ? sComCode : this.saccno;
            this.ctInit = 0;

            // logonperiod must be set before CreateTempTable and GetSQLQueryEmp, because both
            // embed it and take its first six characters.
            this.logonperiod = (string)System.Web.HttpContext.Current.Session["period_selection"];
            this.CreateTempTable(TYPE, CODE);
            sqlEmpTrx = this.GetSQLQueryEmp(Paycode, TYPE, CODE);

            // This runs while saccno still holds accno, so the 15-character test applies to accno.
            GetIsNewFileType();

            // CPF_TYPE is set only after the temp tables are built. From here on, every amount and
            // record choice reads it.
            CPF_TYPE = CPFType;

            // These conversions throw FormatException on non-numeric web text, and a null value
            // becomes zero.
            this.CPFLateInterest = Convert.ToDecimal(sWebNumCPFLateValue);
            this.FWLLateInterest = Convert.ToDecimal(sWebNumFWLLateValue);
            this.nAFWL = Convert.ToDecimal(sWebNumAddFWLValue);
            // The running totals are cleared so that amounts from an earlier run on this instance
            // are not added in.
            this.totAmtPaid = (decimal)0.00m;
            this.NAV1 = (decimal)0.00m;
            this.NAV2 = (decimal)0.00m;
            this.nFactor = Convert.ToDecimal(sWebNumChestFactorValue);
            this.cDateIdentifier = sddlDateID;

            // For the header only, saccno becomes the part of volaccno before "[": "123456789
            // [ABC]" gives "123456789". A value without "[" is used whole. It is restored to accno
            // right after GenLineSummary.
            saccno = volaccno.Contains("[") ? volaccno.Replace("]", "").Split('[')[0].Trim() : volaccno;
            this.GenLineSummary();
            saccno = accno;

            string sQuery = "";
            // This filter text replaces $QueryString$ in the employee query and in each
            // per-employee total query.
            sQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + " " + EMSGlobal.UserQuery();
            string profiletemp = EPayrollSession.sProfileID.ToUpper();
            // The employee query receives the six-character period without quotes at
            // $LOGON_PERIOD$. It also compares YTDEMPL.PERIOD with the quoted logonperiod.
            sqlEmpTrx = sqlEmpTrx.Replace("$LOGON_PERIOD$", this.logonperiod.Substring(0, 6));
            sqlEmpTrx = sqlEmpTrx.Replace("$PROFCODE$", profiletemp);
            sqlEmpTrx = sqlEmpTrx.Replace("$TVALUE$", this.saccno);
            sqlEmpTrx = sqlEmpTrx.Replace("$TTYPE$", this.sacctype);
            sqlEmpTrx = sqlEmpTrx.Replace("$QueryString$", sQuery);

            dtEmpTrxMain = new DataTable();
            dtEmpTrxMain = csReportFlex.FillDataSetForReport(rptToken, sqlEmpTrx, "EMPMAINTRX");


            // One PayrollRunAdapter connection serves the status lookups for the whole loop and is
            // closed after it.
            PayrollRunAdapter objBase = new PayrollRunAdapter();
            objBase.OpenDB();
            string empcode = string.Empty;
            foreach (DataRow dr in dtEmpTrxMain.Rows)
            {	//====== Get Employee Status =================
				// The employee code is trimmed and upper-cased for the status lookup. A null or
				// empty value becomes "".
				empcode = (dr["EMPCODE"] != null && !String.IsNullOrEmpty(dr["EMPCODE"].ToString()))
					? dr["EMPCODE"].ToString().Trim().ToUpper() : "";
				EmpStatus = objBase.FindEmployeeStatus(false, this.logonperiod, this.logoncycle, empcode);
                //============================================

                string strdatecheck = dr["TERMINATION_DATE"].ToString().TrimEnd();
                // An empty value or the sentinel text shown in the check counts as no date, and a
                // year-3500 value is stored instead. The check compares against the value's
                // ToString text.
                if (strdatecheck != "" && strdatecheck != "01/01/1900")
                {
                    terminationdate = Convert.ToDateTime(dr["TERMINATION_DATE"]);
                }
                else
                {
                    terminationdate = Convert.ToDateTime("01/01/3500");
                }

                strdatecheck = dr["LAST_PAYMENT_DATE"].ToString().TrimEnd();
                if (strdatecheck != "" && strdatecheck != "01/01/1900")
                {
                    lastpaymentdate = Convert.ToDateTime(dr["LAST_PAYMENT_DATE"]);
                }
                else
                {
                    lastpaymentdate = Convert.ToDateTime("01/01/3500");
                }


                // These fields carry the current employee into the NAD, MOA and DTM helpers, which
                // take no employee arguments.
                FundAcNo = dr["FUND_AC_NO"].ToString().TrimEnd();
                EmpName = dr["EMP_NAME"].ToString().TrimEnd();
                EmpNo = dr["EMP_NO"].ToString().TrimEnd();

                // Each employee's total query overwrites sqltotal, so after the loop it holds the
                // last employee's query.
                sqltotal = GetSQLQueryTotalEmp(EmpNo);
                sqltotal = sqltotal.Replace("$LOGON_PERIOD$", this.logonperiod.Substring(0, 6));
                sqltotal = sqltotal.Replace("$PROFCODE$", profiletemp);
                sqltotal = sqltotal.Replace("$TVALUE$", this.saccno);
                sqltotal = sqltotal.Replace("$TTYPE$", this.sacctype);
                sqltotal = sqltotal.Replace("$QueryString$", sQuery);

                DataTable dttot = new DataTable();
                dttot = csReportFlex.FillDataSetForReport(rptToken, sqltotal, "TableTotalLines");

                // The query returns one row. If it returned none, the amount fields would keep the
                // previous employee's values.
                foreach (DataRow dr1 in dttot.Rows)
                {
                    totMSO = Convert.ToDecimal(dr1["totMSO"]);
                    totVolCPF = Convert.ToDecimal(dr1["totVOLCPF"]);
                    totCPF = Convert.ToDecimal(dr1["totCPF"]);

                    // The donation and wage amounts are stored as absolute values, so they reach
                    // the MOA helpers without a sign.
                    this.AmtCDAC = Math.Abs(Convert.ToDecimal(dr1["totCDAC"]));
                    this.AmtCOMC = Math.Abs(Convert.ToDecimal(dr1["totCOMC"]));
                    this.AmtMOSQ = Math.Abs(Convert.ToDecimal(dr1["totMOSQ"]));
                    this.AmtSINDA = Math.Abs(Convert.ToDecimal(dr1["totSINDA"]));
                    this.AmtEUCF = Math.Abs(Convert.ToDecimal(dr1["totEUCF"]));
                    this.AmtCPFAWWAGE = Math.Abs(Convert.ToDecimal(dr1["totCPFAWWAGE"]));
                    this.AmtCPFOWWAGE = Math.Abs(Convert.ToDecimal(dr1["totCPFOWWAGE"]));
                }

                // Existing-employee records are written only when TOTAL_CPF is nonzero and
                // CPF_TYPE is VOL or MSO. Statuses E, L, Z, N and O always qualify, and any other
                // status qualifies when totCPF is nonzero. For other CPF types this loop writes
                // nothing.
                if (Convert.ToDecimal(dr["TOTAL_CPF"]) != 0)
                {
                    if (CPF_TYPE == "VOL" || CPF_TYPE == "MSO")
                    {
                        if (EmpStatus == "E" || EmpStatus == "L" || EmpStatus == "Z")
                        {
                            genlineexistemployee(version);
                        }
                        else if (EmpStatus == "N" || EmpStatus == "O") // New Employee allow no CPF
                        {
                            genlineexistemployee(version);
                        }
                        else if ((totCPF != 0))
                        {
                            genlineexistemployee(version);
                        }
                    }
                }
            }

            objBase.CloseDB();

            // The CNT record comes after all existing-employee blocks and before the new-employee
            // blocks.
            genTotalContribution();

            DataTable dttotal = new DataTable();
            // This re-runs whatever sqltotal holds. That is the last employee's total query, or,
            // when the employee query returned no rows, the whole-file total query that GetAmount
            // stored during the header.
            dttotal = csReportFlex.FillDataSetForReport(rptToken, sqltotal, "TableTotalLines");

            foreach (DataRow dr in dttotal.Rows)
            {
                totMSO = Convert.ToDecimal(dr["totMSO"]);
                totVolCPF = Convert.ToDecimal(dr["totVOLCPF"]);
                totCPF = Convert.ToDecimal(dr["totCPF"]);
            }

            objBase.OpenDB();
            foreach (DataRow dr in dtEmpTrxMain.Rows)
            {
				//====== Get Employee Status =================
				empcode = (dr["EMPCODE"] != null && !String.IsNullOrEmpty(dr["EMPCODE"].ToString()))
					? dr["EMPCODE"].ToString().Trim().ToUpper() : "";
				EmpStatus = objBase.FindEmployeeStatus(false, this.logonperiod, this.logoncycle, empcode);
				FundAcNo = dr["FUND_AC_NO"].ToString().TrimEnd();
                EmpName = dr["EMP_NAME"].ToString().TrimEnd();
                EmpNo = dr["EMP_NO"].ToString().TrimEnd();

                string strdatecheck = dr["TERMINATION_DATE"].ToString().TrimEnd();
                if (strdatecheck != "" && strdatecheck != "01/01/1900")
                {
                    terminationdate = Convert.ToDateTime(dr["TERMINATION_DATE"]);
                }
                else
                {
                    terminationdate = Convert.ToDateTime("01/01/3500");
                }

                strdatecheck = dr["LAST_PAYMENT_DATE"].ToString().TrimEnd();
                if (strdatecheck != "" && strdatecheck != "01/01/1900")
                {
                    lastpaymentdate = Convert.ToDateTime(dr["LAST_PAYMENT_DATE"]);
                }
                else
                {
                    lastpaymentdate = Convert.ToDateTime("01/01/3500");
                }

                // New-employee blocks are written only when CPF_TYPE is neither VOL nor MSO.
                // totVolCPF is the same for every row in this loop, so once it is nonzero,
                // statuses N and O decide each row.
                if (CPF_TYPE != "VOL" && CPF_TYPE != "MSO")
                {
                    if (totVolCPF == 0)
                    {
                        if (Convert.ToDecimal(dr["TOTAL_CPF"]) != 0)
                        { }
                    }
                    else
                    {
                        if (EmpStatus == "N" || EmpStatus == "O")
                        {
                            GenNewEmployee(version);
                        }
                    }
                }
            }
            objBase.CloseDB();

            // RES closes the file after every employee record.
            GenSecurityResult();

            string user = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            user = user.Replace(" ", "_");

            // The per-user dbo tables are dropped if they exist, including the EMPSTATUS, INC and
            // PAL tables for the same user. The # temp tables are not matched by these dbo names
            // and end with the database session.
            csReportFlex.UpdateQuery2(rptToken, "IF OBJECT_ID('dbo.Temp_PHTRX_Z_" + user + "', 'U') IS NOT NULL DROP TABLE dbo.Temp_PHTRX_Z_" + user + "");
            csReportFlex.UpdateQuery2(rptToken, "IF OBJECT_ID('dbo.Temp_EMPSTATUS_Z_" + user + "', 'U') IS NOT NULL DROP TABLE dbo.Temp_EMPSTATUS_Z_" + user + "");
            csReportFlex.UpdateQuery2(rptToken, "IF OBJECT_ID('dbo.Temp_PHTRX_INC_" + user + "', 'U') IS NOT NULL DROP TABLE dbo.Temp_PHTRX_INC_" + user + "");
            csReportFlex.UpdateQuery2(rptToken, "IF OBJECT_ID('dbo.Temp_YTDEMPL_PAL_" + user + "', 'U') IS NOT NULL DROP TABLE dbo.Temp_YTDEMPL_PAL_" + user + "");
            csReportFlex.UpdateQuery2(rptToken, "IF OBJECT_ID('dbo.Temp_YTDEMPL_Z_" + user + "', 'U') IS NOT NULL DROP TABLE dbo.Temp_YTDEMPL_Z_" + user + "");

            DbConnTemp.CloseConnection();
            // The result is the accumulated text with records joined by CRLF and no trailing
            // newline.
            return FileWriterProcess;
        }

        /// <summary>
        /// Reads the session period and the user's employee filter, then compares NAV1, the AV1
        /// header amount set by GetAmount, with NAV2, the sum of the per-employee AV2 amounts. When
        /// they differ, it walks the employee rows and reads each one's YTDEMPL record for the
        /// period.
        /// </summary>
        public void ValidateCPF()
        {
            this.logonperiod = (string)System.Web.HttpContext.Current.Session["period_selection"];
            string profiletemp = EPayrollSession.sProfileID.ToUpper();
            string sQuery = "";
            sQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + EMSGlobal.UserQuery();

            if (sQuery == null)
            {
                sQuery = " ";
            }

            profiletemp = EPayrollSession.sProfileID.ToUpper();
            sQuery = "";
            sQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + EMSGlobal.UserQuery();
            if (sQuery == null) { sQuery = ""; }

            string strMTrans = "";

            strMTrans = strMTrans.Replace("$PROFCODE$", profiletemp);
            strMTrans = strMTrans.Replace("$TVALUE$", this.saccno);
            strMTrans = strMTrans.Replace("$TTYPE$", this.sacctype);
            strMTrans = strMTrans.Replace("$QueryString$", sQuery);

            strMTrans = strMTrans.Replace("$ACCNO$", this.saccno);
            strMTrans = strMTrans.Replace("$PROFCODE$", profiletemp);
            strMTrans = strMTrans.Replace("$LOGON_PERIOD$", this.logonperiod);

            DbToken token = new DbToken();
            token = csReportFlex.GetDataConnToken();
            DataTable dt = new DataTable();
            dt = csReportFlex.FillDataSetForReport(token, strMTrans, "EMPMAINTRX");

            string cEmpCode = "";

            DataTable dt1 = new DataTable();
            // EmpNo is placed in this text when the string is built. Later changes to EmpNo inside
            // the loop do not change the query.
            string sql1 = "Select top 1 * from YTDEMPL where EMP_CODE='" + SqlEscape(this.EmpNo) + "' and Period='" + this.logonperiod + "' ";
            dt1 = csReportFlex.FillDataSetForReport(token, sql1, "TblYTDEMPL");

            //'CALCULATE pp_QTY
            if (NAV2 != NAV1)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    this.EmpNo = dr["EMPCODE"].ToString().TrimEnd();
                    dt1 = csReportFlex.FillDataSetForReport(token, sql1, "TblYTDEMPL");
                    foreach (DataRow dr1 in dt1.Rows)
                    {
                        cEmpCode = dr1["EMP_CODE"].ToString().TrimEnd();
                        if (cEmpCode.TrimEnd() != this.EmpNo.TrimEnd())
                        {

                        }
                        else if (Math.Abs(Convert.ToDecimal(dr1["CPFEMPEE"]) + Convert.ToDecimal(dr1["CPFEMPER"])) != Convert.ToDecimal(dr["TOTAL_CPF"]))
                        {
                        }
                    }
                }
            }
        }
        #endregion
        #endregion
        #region Properties

        /// <summary>
        /// An empty value means regular CPF, while "VOL" and "MSO" select the shorter record sets
        /// in doMOA, doMOA2, doMOA3 and doQTY. ProcessFile sets it from its CPFType argument.
        /// </summary>
        protected string CPF_TYPE = string.Empty;

        protected decimal CPFLateInterest = 0.0m;
        protected decimal FWLLateInterest = 0.0m;
        protected decimal nAFWL = 0.0m;
        /// <summary>
        /// Sum of the header MOA amounts from GetAmount, reset in ProcessFile and written in the
        /// CNT record.
        /// </summary>
        protected decimal totAmtPaid = 0.0m;
        /// <summary>
        /// The current employee's totals, loaded in ProcessFile from the per-employee total query
        /// and read by GetAmount2 and GetAmount3.
        /// </summary>
        protected decimal totCPF = 0.0m;
        protected decimal AmtMOSQ = 0.0m;
        protected decimal AmtEUCF = 0.0m;
        protected decimal AmtSINDA = 0.0m;
        protected decimal AmtCOMC = 0.0m;
        protected decimal AmtCDAC = 0.0m;
        /// <summary>
        /// Taken from the WebNumChestFactorValue input. When it is zero, the COMC amount and the
        /// SHA count are suppressed.
        /// </summary>
        protected decimal nFactor = 0.0m;
        protected decimal AmtCPFOWWAGE = 0.0m;
        protected decimal AmtCPFAWWAGE = 0.0m;
        protected decimal totVolCPF = 0.0m;
        protected decimal totMSO = 0.0m;

        /// <summary>
        /// The date qualifier from the web form: "137" and "335" produce a date in getCPFLineDate,
        /// and other values produce none.
        /// </summary>
        protected string cDateIdentifier = "";
        protected string sqlEmpTrx = "";

        /// <summary>
        /// NAV1 holds the AV1 header amount and NAV2 the running sum of the per-employee AV2
        /// amounts. ValidateCPF compares the two.
        /// </summary>
        protected decimal NAV1 = 0.0m;
        protected decimal NAV2 = 0.0m;

         /// <summary>
         /// Period-wide counts of P_HTRX rows per donation paycode, filled by GetCount and
         /// GetNoDonor.
         /// </summary>
         protected int nCountCDAC = 0;
         protected int nCountSINDA = 0;
         protected int nCountMOSQ = 0;
         protected int nCountCOMC = 0;
         protected int nCountEUCF = 0;

        protected System.IO.MemoryStream ReturnWriter;
        /// <summary>
        /// The file text built so far. Every record writer appends to it.
        /// </summary>
        protected string FileWriterProcess;
        protected bool isNewFileType;
        protected bool ISFUND;
        /// <summary>
        /// The selected period from the session. Its first six characters are used as the period in
        /// the queries and in the second DTM record.
        /// </summary>
        protected string logonperiod;
        protected string logoncycle;
        protected string EmpNo;
        protected string EmpName;
        protected string EmpStatus;
        protected string FundAcNo;

        protected string ctrVal;
        /// <summary>
        /// Set by GetAmount, GetAmount2 and GetAmount3 to say whether the current amount should
        /// produce a record.
        /// </summary>
        protected bool isWrite;
        protected DateTime terminationdate;
        protected DateTime lastpaymentdate;
        protected string sqlEmpAlw;
        protected string sqltotal;
        /// <summary>
        /// The MOA qualifier currently being processed, set before each amount helper runs.
        /// </summary>
        protected string MonetaryQualifier;
        /// <summary>
        /// Text of the last computed amount or count. WriteDoQty tests it to decide whether to
        /// write.
        /// </summary>
        protected string ctrlVal;
        protected string QuantityQualifier;
        protected DataTable dtEmpTrxMain;
        protected DataTable dtTrxTotal;
        protected DataTable dtEmpTrxAlw;

        protected string sacctype;
        /// <summary>
        /// The account number in use. It temporarily holds the header account part of volaccno
        /// while GenLineSummary runs.
        /// </summary>
        protected string saccno;
        protected string sComCode;

        protected string sWebNumAddFWLValue;
        protected string sWebNumCommFactorValue;
        protected string sWebNumInterestFWLValue;
        protected string sWebNumInterestCPFContValue;
        protected string sWebNumFWLLateValue;
        protected string sWebNumCPFLateValue;
        protected string sWebNumAdviseCodeValue;
        protected string sWebNumChestFactorValue;
        protected bool isExcludeFWL;
        protected string sddlDateID;
        /// <summary>
        /// Number of records written so far. A nonzero value makes each writer put a CRLF before
        /// its record.
        /// </summary>
        protected int ctInit = 0;
        /// <summary>
        /// The connection token for report queries and temp-table statements, obtained once per
        /// ProcessFile run.
        /// </summary>
        private DbToken rptToken;		
        /// <summary>
        /// The connection opened by ProcessFile and LoadCPFPaymentAdvice and closed by each before
        /// it returns.
        /// </summary>
        Lorrerex.DbUtil.DbConnect DbConnTemp;

        #endregion
    }
}
