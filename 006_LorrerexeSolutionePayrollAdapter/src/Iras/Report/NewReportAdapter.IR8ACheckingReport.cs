/*
 * Builds the data for an IR8A checking report for one year and a list of employees, and leaves it
 * in the connection's dataset as the table "dt_EmpInfo". It returns whether the database reads
 * succeeded. GetIR8AParameter fills "dt_IR8E_INCOME" and "dt_Deduct". For batch indicator "Z", the
 * adjustment rows of every revision are first gathered with GetAdjustmentRecordOnly and added onto
 * the income rows. Each employee row then gets its income amounts, fund deductions and default
 * address, matched by EMP_NO. Unless zero salaries are to be shown or the run is an e-submission,
 * employees whose income amounts sum to zero are then removed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters.Iras.Report
{
    public partial class NewReportAdapter : AbstractAdapter
    {
        /// <summary>
        /// Returns false only when one of the two OpenTable calls fails, with sErrMsg copied from
        /// the connection. item.sYear and item.sEmployeeList pick the data, and
        /// item.sBatchIndicator, ReportType and iRevision may be left changed for the caller.
        /// </summary>
        public bool GetIR8ACheckingReport(ref DbConnect DbConn, bool bWithTrans, Lorrerex.eSolution.ePayroll.Adapters.CommonClass item)
        {
            // Filled by reference through GetIR8AParameter; nothing later in this method reads
            // them.
            string sMaxInstRunDate = "", sMaxInstRunTime = "";

            // CTE keeps, per EMP_NO, the EMPSERV row with the highest PERIOD in the year; the
            // bounds are the year text joined with '01' and '12', so year Y gives Y01 to Y12. CTE2
            // keeps, per EMP_NO and COMPANYCODE, the EMP_PROS row with the latest
            // PAY_EFFECTIVE_DATE up to 31 December of that year, with ties broken by the highest
            // CAREERID. The final join needs both rows with the same company. Department, cost
            // centre, occupation and nationality text come from CODE by category, and IR21 shows
            // YES only for the value 1.
            sSQL = @";WITH CTE AS 
 ( 
     SELECT ISNULL(LEN_OF_SVS_YRS, 0)LEN_OF_SVS_YRS, ISNULL(LEN_OF_SVS_MTH, 0)LEN_OF_SVS_MTH, 
 	EMPSERV.COMPANY,EMPSERV.EMP_NO,PERIOD, 
     ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY PERIOD DESC) AS RN 
     FROM EMPSERV WHERE PERIOD >= " + DbConn.ParamSyntax + "YEAR + '01' AND PERIOD <= " + DbConn.ParamSyntax + "YEAR + '12' AND EMP_NO IN('" + SqlTextList(item.sEmployeeList) + "') " +
 @" ), CTE2 AS ( SELECT *, ROW_NUMBER() OVER(PARTITION BY EMP_NO, COMPANYCODE ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC) AS ROWNUM " +
 @" FROM EMP_PROS " + //Revision Id = 8195090,2021/11/15
 @" WHERE PAY_EFFECTIVE_DATE <= " + DbConn.ParamSyntax + "YEAR + '-12-31' AND EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + "') " +
 @")
 SELECT CTE.PERIOD,EMPLOYEE.EMP_NO,EMP_NAME,NEW_IC,INCOME_TAX_AC_NO,PR_APPROVE_DATE,EMP_PASS_AC_NO,FUND_AC_NO,PASSPORT_NO,DOB,HIRED_DATE, 
 TERMINATION_DATE,LAST_PAYMENT_DATE,MARITAL_STATUS,SEX, 
 ADDR1,ADDR2,ADDR3,POSTAL_CODE,CTE.LEN_OF_SVS_YRS,CTE.LEN_OF_SVS_MTH, 
     (SELECT[DESC] FROM CODE C WHERE C.CODE = CTE2.DEPARTMENT AND C.CATEGORY = 'DEP') DEPARTMENT, 
     (SELECT[DESC] FROM CODE C WHERE C.CODE = CTE2.COST_CENTRE AND C.CATEGORY = 'CST') COST_CENTRE, 
     (SELECT[DESC] FROM CODE C WHERE C.CODE = CTE2.OCCUPATION AND C.CATEGORY = 'OCU') OCCUPATION, 
  CTE.COMPANY,CTE.PERIOD, 
  EMPLOYEE.NATIONAL_CODE, 
  (SELECT RTRIM([DESC]) FROM CODE C WHERE C.CODE = EMPLOYEE.NATIONAL_CODE AND C.CATEGORY = 'NAT' AND EMPLOYEE.EMP_NO = CTE.EMP_NO) NATIONALITY, 
  (SELECT 
   CASE 
     WHEN EMPMISC.IR21 = 0 THEN 'NO' 
     WHEN EMPMISC.IR21 = 1 THEN 'YES' 
     ELSE 'NO' 
   END AS IR21_Status 
 FROM 
   EMPMISC 
 WHERE 
   EMPMISC.EMP_NO = CTE.EMP_NO)IR21 
 FROM CTE,EMPLOYEE, CTE2 
 WHERE RN = 1 AND CTE.EMP_NO = EMPLOYEE.EMP_NO AND ROWNUM = 1 AND CTE2.EMP_NO = EMPLOYEE.EMP_NO
 AND CTE2.COMPANYCODE = CTE.COMPANY ";

            // The year goes in as a parameter, with a null year sent as an empty string; the
            // employee list is built into the SQL text through SqlTextList.
            bResult = DbConn.OpenTable(sSQL, true, "dt_EmpInfo", new Dictionary<string, object> { { DbConn.ParamSyntax + "YEAR", item.sYear ?? "" } });

            // On failure the method ends here with the connection's error text, before any columns
            // are added.
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // These start as empty tables and are replaced by the dataset tables only when
            // GetIR8AParameter succeeds.
            DataTable dt_IR8E_INCOME = new DataTable(),
            dt_Deduct = new DataTable();

            // Passed by reference to GetIR8AParameter; its contents are not read afterwards in
            // this method.
            TotalCount objTotalCount = new TotalCount();

            // dt is the dataset table itself, so the columns and values added below are what the
            // caller finds under "dt_EmpInfo".
            DataTable dt = DbConn.dbDataSet.Tables["dt_EmpInfo"];

            // Amount columns added to the query result to hold values copied from the income and
            // deduction tables. FUND1, FUND2, the two profit columns and EXEMPT_INCOME are
            // decimal, EXEMPT_IND holds text, and the rest are double.
            DataColumn dcGROSSWAGE = new DataColumn("GROSSWAGE", typeof(double)),
            dcBONUS = new DataColumn("BONUS", typeof(double)),
            dcENTERAMT = new DataColumn("ENTERAMT", typeof(double)),
            dcOTHERAMT = new DataColumn("OTHERAMT", typeof(double)),
            dcTRANSAMT = new DataColumn("TRANSAMT", typeof(double)),
            dcPROFIT = new DataColumn("PROFIT", typeof(double)),
            dcGRATUITY_AMT = new DataColumn("GRATUITY_AMT", typeof(double)),
            dcCOMPENSATION_AMT = new DataColumn("COMPENSATION_AMT", typeof(double)),
            dcNOTICEPAY_AMT = new DataColumn("NOTICEPAY_AMT", typeof(double)),
            dcEX_GRATIA_AMT = new DataColumn("EX_GRATIA_AMT", typeof(double)),
            dcOTHERS_AMT = new DataColumn("OTHERS_AMT", typeof(double)),
            dcPENSIONAMT = new DataColumn("PENSIONAMT", typeof(double)),
            dcCOMMISSIONAMT = new DataColumn("COMMISSIONAMT", typeof(double)),
            dcGRATUITYAMT = new DataColumn("GRATUITYAMT", typeof(double)),
            dcFUND_PAID_EMPLOYER = new DataColumn("FUND_PAID_EMPLOYER", typeof(double)),
            dcACCRUED_2 = new DataColumn("ACCRUED_2", typeof(double)),
            dcTOTAL = new DataColumn("TOTAL", typeof(double)),
            dcAG = new DataColumn("AG", typeof(double)),
            dcDIRECTORFEE = new DataColumn("DIRECTORFEE", typeof(double)),
            dcEECONTRIBUTE = new DataColumn("EECONTRIBUTE", typeof(double)),
            dcEREXCESSVOL = new DataColumn("EREXCESSVOL", typeof(double)),
            dcFUND1 = new DataColumn("FUND1", typeof(decimal)),
            dcFUND2 = new DataColumn("FUND2", typeof(decimal)),
            dcLIPD = new DataColumn("LIPD", typeof(double)),
            dcNSP = new DataColumn("NSP", typeof(double)),
            dcPROFIT_BEFORE_2003 = new DataColumn("PROFIT_BEFORE_2003", typeof(decimal)),
            dcPROFIT_AFTER_2003 = new DataColumn("PROFIT_AFTER_2003", typeof(decimal)),
            dcEXEMPT_INCOME = new DataColumn("EXEMPT_INCOME", typeof(decimal)),
            dcEXEMPT_IND = new DataColumn("EXEMPT_IND", typeof(string));

            dt.Columns.Add(dcGROSSWAGE);
            dt.Columns.Add(dcBONUS);
            dt.Columns.Add(dcENTERAMT);
            dt.Columns.Add(dcOTHERAMT);
            dt.Columns.Add(dcTRANSAMT);
            dt.Columns.Add(dcPROFIT);
            dt.Columns.Add(dcGRATUITY_AMT);
            dt.Columns.Add(dcCOMPENSATION_AMT);
            dt.Columns.Add(dcNOTICEPAY_AMT);
            dt.Columns.Add(dcEX_GRATIA_AMT);
            dt.Columns.Add(dcOTHERS_AMT);
            dt.Columns.Add(dcPENSIONAMT);
            dt.Columns.Add(dcCOMMISSIONAMT);
            dt.Columns.Add(dcEREXCESSVOL);
            dt.Columns.Add(dcGRATUITYAMT);
            dt.Columns.Add(dcFUND_PAID_EMPLOYER);
            dt.Columns.Add(dcACCRUED_2);
            dt.Columns.Add(dcTOTAL);
            dt.Columns.Add(dcAG);
            dt.Columns.Add(dcDIRECTORFEE);
            dt.Columns.Add(dcEECONTRIBUTE);
            dt.Columns.Add(dcFUND1);
            dt.Columns.Add(dcFUND2);
            dt.Columns.Add(dcLIPD);
            dt.Columns.Add(dcNSP);
            dt.Columns.Add(dcPROFIT_BEFORE_2003);
            dt.Columns.Add(dcPROFIT_AFTER_2003);
            dt.Columns.Add(dcEXEMPT_INCOME);
            dt.Columns.Add(dcEXEMPT_IND); //Revision Id = 8195090,2021/11/15                     

            // Batch indicator "Z" takes the adjustment path; any other value reads the income
            // tables once in the else branch.
            if (item.sBatchIndicator == "Z")
            {
                DataTable dtAdj = new DataTable();
                DataTable dtAdjOther = new DataTable();

                int icRevision2 = 0; //Revision 7233429 - 2020/12/17 (Require to generate adhoc claim report again)

                // Sets icRevision2 to the highest revision for item; if it is 0 the loop below
                // does not run and dtAdj stays empty.
                GetHighestRevision(ref DbConn, true, item, ref icRevision2); //Revision 7233429 - 2020/12/17 (Require to generate adhoc claim report again)

                // The adjustment reads below run with indicator "A", so it has to be set before
                // the loop.
                item.sBatchIndicator = "A"; //Revision 7233429 - 2020/12/17 (Require to generate adhoc claim report again)

                // Revisions are numbered from 1, so a highest revision of 3 reads revisions 1, 2
                // and 3 and merges all their rows into dtAdj.
                for (int i = 0; i < icRevision2; i++)
                {
                    item.iRevision = i + 1;
                    // item.iRevision is set on the line above, so each call receives a different
                    // revision.
                    dtAdjOther = GetAdjustmentRecordOnly(DbConn, true, item);

                    dtAdj.Merge(dtAdjOther);
                }

                // Indicator "O" and report type "IR8ACHECK" are set before GetIR8AParameter reads
                // the base income, so the base figures and the adjustments are read under
                // different batch indicators.
                item.ReportType = "";
                item.sBatchIndicator = "O";
                item.ReportType = "IR8ACHECK";
                bResult = GetIR8AParameter(ref DbConn, true, item, ref objTotalCount, ref sMaxInstRunDate, ref sMaxInstRunTime); //Revision Id = 8195090,2021/11/15 - GET IR8E PARAMETER

                // A false result does not end the method; dt_IR8E_INCOME and dt_Deduct then stay
                // as the empty tables created above.
                if (bResult)
                {
                    dt_IR8E_INCOME = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
                    dt_Deduct = DbConn.dbDataSet.Tables["dt_Deduct"];
                }

                // Read from the dataset whatever bResult was. After a successful call this is the
                // same object as dt_IR8E_INCOME, so the sums written below are what the copy loop
                // later picks up.
                DataTable dt_IR8E_INCOMEAdj = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];

                // Each adjustment row is added onto the first income row with the same trimmed
                // EMP_NO, and adjustment rows with no match are dropped. Several revisions for one
                // employee add up: a GROSSWAGE of 5000 with adjustments of 200 and -50 ends as
                // 5150.
                for (int i = 0; i < dtAdj.Rows.Count; i++)
                {
                    DataRow[] drEmp;

                    drEmp = dt_IR8E_INCOMEAdj.AsEnumerable().ToList().Where(m => m["EMP_NO"].ToString().Trim() == dtAdj.Rows[i]["EMP_NO"].ToString().Trim()).ToArray();

                    if (drEmp.Length > 0)
                    {
                        drEmp[0]["GROSSWAGE"] = Convert.ToDouble(drEmp[0]["GROSSWAGE"]) + Convert.ToDouble(dtAdj.Rows[i]["GROSSWAGE"]);
                        drEmp[0]["BONUS"] = Convert.ToDouble(drEmp[0]["BONUS"]) + Convert.ToDouble(dtAdj.Rows[i]["BONUS"]);
                        drEmp[0]["DIRECTORFEE"] = Convert.ToDouble(drEmp[0]["DIRECTORFEE"]) + Convert.ToDouble(dtAdj.Rows[i]["DIRECTORFEE"]);
                        drEmp[0]["TRANSAMT"] = Convert.ToDouble(drEmp[0]["TRANSAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["TRANSAMT"]);
                        drEmp[0]["ENTERAMT"] = Convert.ToDouble(drEmp[0]["ENTERAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["ENTERAMT"]);
                        drEmp[0]["OTHERAMT"] = Convert.ToDouble(drEmp[0]["OTHERAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["OTHERAMT"]);
                        drEmp[0]["COMMISSIONAMT"] = Convert.ToDouble(drEmp[0]["COMMISSIONAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["COMMISSIONAMT"]);
                        drEmp[0]["PENSIONAMT"] = Convert.ToDouble(drEmp[0]["PENSIONAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["PENSIONAMT"]);
                        drEmp[0]["GRATUITY_AMT"] = Convert.ToDouble(drEmp[0]["GRATUITY_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["GRATUITY_AMT"]);
                        drEmp[0]["NOTICEPAY_AMT"] = Convert.ToDouble(drEmp[0]["NOTICEPAY_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["NOTICEPAY_AMT"]);
                        drEmp[0]["COMPENSATION_AMT"] = Convert.ToDouble(drEmp[0]["COMPENSATION_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["COMPENSATION_AMT"]);
                        drEmp[0]["EX_GRATIA_AMT"] = Convert.ToDouble(drEmp[0]["EX_GRATIA_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["EX_GRATIA_AMT"]);
                        drEmp[0]["OTHERS_AMT"] = Convert.ToDouble(drEmp[0]["OTHERS_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["OTHERS_AMT"]);
                        drEmp[0]["FUND1"] = Convert.ToDouble(drEmp[0]["FUND1"]) + Convert.ToDouble(dtAdj.Rows[i]["FUND1"]);
                        drEmp[0]["FUND2"] = Convert.ToDouble(drEmp[0]["FUND2"]) + Convert.ToDouble(dtAdj.Rows[i]["FUND2"]);
                        drEmp[0]["LIPD"] = Convert.ToDouble(drEmp[0]["LIPD"]) + Convert.ToDouble(dtAdj.Rows[i]["LIPD"]);
                        double dProfitBefore2003 = Convert.ToDouble(dtAdj.Rows[i]["PROFIT_BEFORE_2003"]),
                        dProfitAfter2003 = Convert.ToDouble(dtAdj.Rows[i]["PROFIT_AFTER_2003"]);
                        // A blank PROFIT is set to 0 first so it can be converted. The
                        // adjustment's two profit parts are then added into the single PROFIT
                        // column: 100 plus 30 and 20 gives 150.
                        if (drEmp[0]["PROFIT"].ToString() == string.Empty) drEmp[0]["PROFIT"] = 0;
                        drEmp[0]["AG"] = Convert.ToDouble(drEmp[0]["AG"]) + Convert.ToDouble(dtAdj.Rows[i]["AG"]);
                        drEmp[0]["PROFIT"] = Convert.ToDouble(drEmp[0]["PROFIT"]) + dProfitAfter2003 + dProfitBefore2003;
                        drEmp[0]["EREXCESSVOL"] = Convert.ToDouble(drEmp[0]["EREXCESSVOL"]) + Convert.ToDouble(dtAdj.Rows[i]["EREXCESSVOL"]);
                        drEmp[0]["EECONTRIBUTE"] = Convert.ToDouble(drEmp[0]["EECONTRIBUTE"]) + Convert.ToDouble(dtAdj.Rows[i]["EECONTRIBUTE"]);
                        drEmp[0]["ACCRUED_2"] = Convert.ToDouble(drEmp[0]["ACCRUED_2"]) + Convert.ToDouble(dtAdj.Rows[i]["ACCRUED_2"]);
                        // ACCRUED_1 and TOTAL_D are also updated on the income row; TOTAL_D is
                        // what later fills the report's TOTAL column.
                        drEmp[0]["ACCRUED_1"] = Convert.ToDouble(drEmp[0]["ACCRUED_1"]) + Convert.ToDouble(dtAdj.Rows[i]["ACCRUED_1"]);
                        drEmp[0]["TOTAL_D"] = Convert.ToDouble(drEmp[0]["TOTAL_D"]) + Convert.ToDouble(dtAdj.Rows[i]["TOTAL_D"]);
                    }
                }
                // Leaves item with indicator "A" after the adjustment path, not the "O" used for
                // the base read.
                item.sBatchIndicator = "A"; //Revision 7233429 - 2020/12/17
            }
            else
            {
                // This path reads the income tables under whatever batch indicator the caller
                // gave.
                item.ReportType = "IR8ACHECK";
                bResult = GetIR8AParameter(ref DbConn, true, item, ref objTotalCount, ref sMaxInstRunDate, ref sMaxInstRunTime); //Revision Id = 8195090,2021/11/15 - GET IR8E PARAMETER

                if (bResult)
                {
                    dt_IR8E_INCOME = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
                    dt_Deduct = DbConn.dbDataSet.Tables["dt_Deduct"];
                }
            }

            // Copies each employee's amounts from the first income row and the first deduction row
            // with that EMP_NO; an employee with no income row keeps empty amount columns.
            foreach (DataRow dr in dt.Rows)
            {
                DataRow[] dr1_PI30 = dt_IR8E_INCOME.Select("EMP_NO='" + SqlText(dr["EMP_NO"].ToString()) + "'");
                if (dr1_PI30.Length > 0)
                {
                    dr["DIRECTORFEE"] = dr1_PI30[0]["DIRECTORFEE"];
                    dr["GROSSWAGE"] = dr1_PI30[0]["GROSSWAGE"];
                    dr["BONUS"] = dr1_PI30[0]["BONUS"];
                    dr["ENTERAMT"] = dr1_PI30[0]["ENTERAMT"];
                    dr["TRANSAMT"] = dr1_PI30[0]["TRANSAMT"];
                    dr["OTHERAMT"] = dr1_PI30[0]["OTHERAMT"];
                    dr["PROFIT"] = string.IsNullOrEmpty(dr1_PI30[0]["PROFIT"].ToString()) ? 0 : dr1_PI30[0]["PROFIT"];
                    dr["GRATUITY_AMT"] = dr1_PI30[0]["GRATUITY_AMT"];
                    dr["COMPENSATION_AMT"] = dr1_PI30[0]["COMPENSATION_AMT"];
                    dr["NOTICEPAY_AMT"] = dr1_PI30[0]["NOTICEPAY_AMT"];
                    dr["EX_GRATIA_AMT"] = dr1_PI30[0]["EX_GRATIA_AMT"];
                    dr["OTHERS_AMT"] = dr1_PI30[0]["OTHERS_AMT"];
                    dr["PENSIONAMT"] = dr1_PI30[0]["PENSIONAMT"];
                    dr["COMMISSIONAMT"] = dr1_PI30[0]["COMMISSIONAMT"];
                    // Sums the four amounts copied just above. A gratuity of 1000, notice pay of
                    // 500, ex gratia of 0 and others of 200 give 1700.
                    dr["GRATUITYAMT"] = Convert.ToDouble(dr["GRATUITY_AMT"]) + Convert.ToDouble(dr["NOTICEPAY_AMT"]) + Convert.ToDouble(dr["EX_GRATIA_AMT"]) + Convert.ToDouble(dr["OTHERS_AMT"]); //Revision Id = 8195090,2021/11/15 - ADD NOTICEPAY_AMT
                    dr["AG"] = dr1_PI30[0]["AG"];
                    dr["DIRECTORFEE"] = dr1_PI30[0]["DIRECTORFEE"];
                    dr["EECONTRIBUTE"] = dr1_PI30[0]["EECONTRIBUTE"];
                    dr["EREXCESSVOL"] = dr1_PI30[0]["EREXCESSVOL"];
                    dr["FUND_PAID_EMPLOYER"] = dr1_PI30[0]["FUND_PAID_EMPLOYER"];
                    dr["ACCRUED_2"] = dr1_PI30[0]["ACCRUED_2"];
                    // The report's TOTAL comes from the income table's TOTAL_D column.
                    dr["TOTAL"] = dr1_PI30[0]["TOTAL_D"];
                    // Blank amounts become 0. DIRECTORFEE, GROSSWAGE, BONUS, EECONTRIBUTE,
                    // EREXCESSVOL, TOTAL, NSP and LIPD are copied without this default.
                    if (string.IsNullOrEmpty(dr["ENTERAMT"].ToString())) dr["ENTERAMT"] = 0;
                    if (string.IsNullOrEmpty(dr["TRANSAMT"].ToString())) dr["TRANSAMT"] = 0;
                    if (string.IsNullOrEmpty(dr["OTHERAMT"].ToString())) dr["OTHERAMT"] = 0;
                    if (string.IsNullOrEmpty(dr["PENSIONAMT"].ToString())) dr["PENSIONAMT"] = 0;
                    if (string.IsNullOrEmpty(dr["COMMISSIONAMT"].ToString())) dr["COMMISSIONAMT"] = 0;
                    if (string.IsNullOrEmpty(dr["GRATUITY_AMT"].ToString())) dr["GRATUITY_AMT"] = 0;
                    if (string.IsNullOrEmpty(dr["COMPENSATION_AMT"].ToString())) dr["COMPENSATION_AMT"] = 0;
                    if (string.IsNullOrEmpty(dr["NOTICEPAY_AMT"].ToString())) dr["NOTICEPAY_AMT"] = 0;
                    if (string.IsNullOrEmpty(dr["EX_GRATIA_AMT"].ToString())) dr["EX_GRATIA_AMT"] = 0;
                    if (string.IsNullOrEmpty(dr["OTHERS_AMT"].ToString())) dr["OTHERS_AMT"] = 0;
                    if (string.IsNullOrEmpty(dr["PROFIT"].ToString())) dr["PROFIT"] = 0;
                    if (string.IsNullOrEmpty(dr["AG"].ToString())) dr["AG"] = 0;
                    if (string.IsNullOrEmpty(dr["FUND_PAID_EMPLOYER"].ToString())) dr["FUND_PAID_EMPLOYER"] = 0;
                    if (string.IsNullOrEmpty(dr["ACCRUED_2"].ToString())) dr["ACCRUED_2"] = 0;

                    dr["NSP"] = dr1_PI30[0]["NSP"];
                    // The two profit parts default to 0 when blank, like PROFIT.
                    dr["PROFIT_BEFORE_2003"] = string.IsNullOrEmpty(dr1_PI30[0]["PROFIT_BEFORE_2003"].ToString()) ? 0 : dr1_PI30[0]["PROFIT_BEFORE_2003"];
                    dr["PROFIT_AFTER_2003"] = string.IsNullOrEmpty(dr1_PI30[0]["PROFIT_AFTER_2003"].ToString()) ? 0 : dr1_PI30[0]["PROFIT_AFTER_2003"];
                    dr["LIPD"] = dr1_PI30[0]["LIPD"];
                    // The exempt and remission amounts are added as decimals into one column: 300
                    // and 120 give 420.
                    dr["EXEMPT_INCOME"] = Convert.ToDecimal(dr1_PI30[0]["EXEMPT_AMT"]) + Convert.ToDecimal(dr1_PI30[0]["REMISSION_AMT"]);
                    dr["EXEMPT_IND"] = dr1_PI30[0]["EXEMPT_IND"];

                    // Turns the indicator code into report text. A blank becomes "NA" and codes 1
                    // and 3 to 7 get fixed descriptions, while any other code, such as 2, stays as
                    // stored.
                    if (dr["EXEMPT_IND"].ToString().Trim() == string.Empty) dr["EXEMPT_IND"] = "NA";
                    if (dr["EXEMPT_IND"].ToString().Trim() == "1") dr["EXEMPT_IND"] = "Tax Remission on Overseas Cost of Living Allowance (OCLA)";
                    if (dr["EXEMPT_IND"].ToString().Trim() == "3") dr["EXEMPT_IND"] = "Seaman";
                    if (dr["EXEMPT_IND"].ToString().Trim() == "4") dr["EXEMPT_IND"] = "Exemption";
                    if (dr["EXEMPT_IND"].ToString().Trim() == "5") dr["EXEMPT_IND"] = "Overseas Pension Fund with Tax Concession";
                    if (dr["EXEMPT_IND"].ToString().Trim() == "6") dr["EXEMPT_IND"] = "Income from Overseas Employment";
                    if (dr["EXEMPT_IND"].ToString().Trim() == "7") dr["EXEMPT_IND"] = "Income from Overseas Employment and Overseas Pension Fund with Tax Concession";

                    if (string.IsNullOrEmpty(dr["EXEMPT_INCOME"].ToString())) dr["EXEMPT_INCOME"] = 0;
                }

                dr1_PI30 = null;
                // Fund amounts are looked up on their own, so an employee without an income row
                // still gets FUND1 and FUND2 from the deduction table.
                dr1_PI30 = dt_Deduct.Select("EMP_NO='" + SqlText(dr["EMP_NO"].ToString()) + "'");
                if (dr1_PI30.Length > 0)
                {
                    dr["FUND1"] = dr1_PI30[0]["FUND1"];
                    dr["FUND2"] = dr1_PI30[0]["FUND2"];
                }
            }

            // GET EMPLOYEE ADDRESS BASED ON EMP_NO
            sSQL = @"
 	SELECT EMP_NO,ADDRESSTYPE,IA.IrasCountry AS COUNTRY,ADDRESS1,ADDRESS2,ADDRESS3,POSTAL,BLOCKNO,STREETNAME,	
 	 LEVEL,UNIT,IRAS_NAT_CODE AS IRAS_COUNTRY_CODE  	
 	 FROM Addresses AS A	
 	 INNER JOIN IRAS_ADDRESS_COUNTRY AS IA	
 	 ON A.Country = IA.EmpAddressCountry 	
 	 INNER JOIN IRAS_NAT_2007 AS INAT	
 	 ON INAT.COUNTRY = IA.IrasCountry	
 	 WHERE EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + "') 	" +
  @"  AND ISDEFAULT = 'T' 	
 	 AND INAT.IRAS_NAT_CODE <> '300' 	";

            // The address query takes each employee's default address (ISDEFAULT 'T') and maps its
            // country to the IRAS country through IRAS_ADDRESS_COUNTRY. It keeps only rows whose
            // IRAS_NAT_2007 code is not '300', and an address with no mapping is not returned. It
            // runs with bWithTrans, while the first query always passes true.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AddressIRAS");

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            DataTable dtAddress = DbConn.dbDataSet.Tables["dt_AddressIRAS"];


            // Only the first address row for an employee is used, and it replaces the ADDR1 to
            // ADDR3 and POSTAL_CODE read from EMPLOYEE. Employees with no returned address keep
            // those values.
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    DataRow[] drow = dtAddress.Select("EMP_NO='" + SqlText(dr["EMP_NO"].ToString()) + "'");
                    if (drow.Length > 0)
                    {
                        dr["ADDR1"] = drow[0]["ADDRESS1"].ToString().Trim();
                        dr["ADDR2"] = drow[0]["ADDRESS2"].ToString().Trim();
                        // ADDR3 always ends in the country. A blank ADDRESS3, or one equal to the
                        // country ignoring case, gives the country alone; otherwise both are
                        // joined, so "Block 5" and "X" give "Block 5, X".
                        if (drow[0]["ADDRESS3"].ToString().Trim() == string.Empty)
                            dr["ADDR3"] = drow[0]["COUNTRY"].ToString().Trim();
                        else if (drow[0]["ADDRESS3"].ToString().Trim().ToUpper() == drow[0]["COUNTRY"].ToString().Trim().ToUpper())
                            dr["ADDR3"] = drow[0]["COUNTRY"].ToString().Trim();
                        else
                            dr["ADDR3"] = drow[0]["ADDRESS3"].ToString().Trim() + ", " + drow[0]["COUNTRY"].ToString().Trim();

                        dr["POSTAL_CODE"] = drow[0]["POSTAL"];
                    }
                }
                // Commits the edits so every row of dt is Unchanged before any rows are removed
                // below.
                dt.AcceptChanges();
            }
            // The address values have been copied into dt, so dtAddress is not read again.
            dtAddress.Dispose();

            // delete all the related employee record if having non added up records
            if (!item.bShowZeroSalary && !item.IsESubmission)
            {
                // Rows to drop are gathered here and removed from dt only after the scan of the
                // income table ends.
                List<DataRow> lstDeleteRow = new List<DataRow>();

                // The check scans the income table, not dt, so an employee in dt with no income
                // row is never removed here. Blank values in the income table itself are set to 0
                // so the sum below can be converted.
                foreach (DataRow dr in dt_IR8E_INCOME.Rows)
                {
                    if (dr["AG"].ToString() == string.Empty) dr["AG"] = 0;

                    if (dr["GRATUITY_AMT"].ToString() == string.Empty) dr["GRATUITY_AMT"] = 0;
                    if (dr["NOTICEPAY_AMT"].ToString() == string.Empty) dr["NOTICEPAY_AMT"] = 0;
                    if (dr["EX_GRATIA_AMT"].ToString() == string.Empty) dr["EX_GRATIA_AMT"] = 0;
                    if (dr["OTHERS_AMT"].ToString() == string.Empty) dr["OTHERS_AMT"] = 0;
                    if (dr["COMMISSIONAMT"].ToString() == string.Empty) dr["COMMISSIONAMT"] = 0;
                    if (dr["EREXCESSVOL"].ToString() == string.Empty) dr["EREXCESSVOL"] = 0;
                    if (dr["PENSIONAMT"].ToString() == string.Empty) dr["PENSIONAMT"] = 0;
                    if (dr["TRANSAMT"].ToString() == string.Empty) dr["TRANSAMT"] = 0;
                    if (dr["ENTERAMT"].ToString() == string.Empty) dr["ENTERAMT"] = 0;
                    if (dr["OTHERAMT"].ToString() == string.Empty) dr["OTHERAMT"] = 0;
                    if (dr["ACCRUED_2"].ToString() == string.Empty) dr["ACCRUED_2"] = 0;
                    if (dr["FUND_PAID_EMPLOYER"].ToString() == string.Empty) dr["FUND_PAID_EMPLOYER"] = 0;

                    if (dr["AG"].ToString() == string.Empty) dr["AG"] = 0;
                    if (dr["GROSSWAGE"].ToString() == string.Empty) dr["GROSSWAGE"] = 0;
                    if (dr["BONUS"].ToString() == string.Empty) dr["BONUS"] = 0;
                    if (dr["DIRECTORFEE"].ToString() == string.Empty) dr["DIRECTORFEE"] = 0;
                    if (dr["PROFIT"].ToString() == string.Empty) dr["PROFIT"] = 0;
                    if (dr["EXEMPT_INCOME"].ToString() == string.Empty) dr["EXEMPT_INCOME"] = 0;

                    // Eighteen amounts are summed and compared with exactly 0, so figures that
                    // cancel also count: a GROSSWAGE of 500 and a BONUS of -500 give 0. On the "Z"
                    // path these amounts already include the added adjustments. FUND1, FUND2,
                    // EECONTRIBUTE, NSP and LIPD are not part of the sum.
                    if (Convert.ToDouble(dr["GRATUITY_AMT"]) + Convert.ToDouble(dr["NOTICEPAY_AMT"]) + Convert.ToDouble(dr["EX_GRATIA_AMT"]) + Convert.ToDouble(dr["OTHERS_AMT"]) + Convert.ToDouble(dr["COMMISSIONAMT"]) + Convert.ToDouble(dr["EREXCESSVOL"]) + Convert.ToDouble(dr["PENSIONAMT"]) + Convert.ToDouble(dr["TRANSAMT"]) + Convert.ToDouble(dr["ENTERAMT"]) + Convert.ToDouble(dr["OTHERAMT"]) + Convert.ToDouble(dr["ACCRUED_2"]) + Convert.ToDouble(dr["FUND_PAID_EMPLOYER"]) + Convert.ToDouble(dr["AG"]) + Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["BONUS"]) + Convert.ToDouble(dr["PROFIT"]) + Convert.ToDouble(dr["EXEMPT_INCOME"]) + Convert.ToDouble(dr["DIRECTORFEE"]) == 0)
                    {
                        // Every dt row with that trimmed EMP_NO is marked, not only the first.
                        DataRow[] _dr = dt.Select("EMP_NO='" + SqlText(dr["EMP_NO"].ToString().Trim()) + "'");
                        if (_dr.Length > 0)
                        {
                            for (int i = 0; i < _dr.Length; i++)
                            {
                                lstDeleteRow.Add(_dr[i]);
                            }
                        }
                    }
                }
                if (lstDeleteRow.Count > 0)
                {
                    foreach (var lstRow in lstDeleteRow)
                    {
                        dt.Rows.Remove(lstRow);
                    }
                }
            }

            // bResult now holds the address query's result, which is true because a failure
            // returned earlier.
            return bResult;
        }

    }


}
