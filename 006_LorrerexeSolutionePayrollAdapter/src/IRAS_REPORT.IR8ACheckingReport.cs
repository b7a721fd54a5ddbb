/*
 * Builds the IR8A checking report data for a list of employees and one year. Employee and service
 * details are read into the dt_EmpInfo table of the connection's data set, and income, deduction
 * and IRAS-mapped default address values are then merged into each row by EMP_NO. Income figures
 * come from GetIR8AParameter, which leaves dt_IR8E_INCOME and dt_Deduct in the same data set. For
 * batch indicator Z, adjustment rows from GetAdjustmentRecordOnly for indicators A and J are first
 * added onto those income rows. Unless zero salaries are shown or the run is an e-submission,
 * employees whose income fields sum to zero are dropped, and the output stays in dt_EmpInfo while
 * the method returns only a success flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.Misc;
using Lorrerex.DataUtil;
using System.Data.SqlClient;
using System.Linq;
namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// Changes the caller's item: once the first query succeeds, ReportType is set to
        /// IR8ACHECK, and under batch indicator Z the indicator is switched through A, J and O and
        /// ends as A, both on success and on a failed GetIR8AParameter call. The filled table is
        /// left in DbConn.dbDataSet under the name dt_EmpInfo.
        /// </summary>
        public bool GetIR8ACheckingReport(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {


            // Both are passed by ref to GetIR8AParameter, and their values are not read again in
            // this method.
            string sCompanyEst = "";
            string sSubSupplier = "";
            #region Get IR8
            // CTE keeps the service row with the latest PERIOD in the year for each listed
            // employee, reading null service years and months as 0. CTE2 keeps the latest EMP_PROS
            // row per employee and company, with ties broken by the highest CAREERID. For year
            // 2023, PERIOD runs from 202301 to 202312 and the effective date limit is 2023-12-31.
            // Joining on company means an employee appears only when the latest career company
            // equals the latest service company. IR21 reads YES only when EMPMISC.IR21 is 1.
            sSQL = @"
 ;WITH CTE AS 
 ( 
     SELECT ISNULL(LEN_OF_SVS_YRS, 0)LEN_OF_SVS_YRS, ISNULL(LEN_OF_SVS_MTH, 0)LEN_OF_SVS_MTH, 
 	EMPSERV.COMPANY,EMPSERV.EMP_NO,PERIOD, 
     ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY PERIOD DESC) AS RN 
     FROM EMPSERV WHERE PERIOD >= " + DbConn.ParamSyntax + @"YEAR + '01' AND PERIOD <= " + DbConn.ParamSyntax + @"YEAR + '12' AND EMP_NO IN('" + EscapeSqlLiteralList(item.sEmployeeList) + @"') 
 ), CTE2 AS ( SELECT *, ROW_NUMBER() OVER(PARTITION BY EMP_NO, COMPANYCODE ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC) AS ROWNUM  FROM EMP_PROS  WHERE PAY_EFFECTIVE_DATE <= " + DbConn.ParamSyntax + @"YEAR + '-12-31' AND EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"') )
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
            // YEAR is bound once as a parameter, with an empty string when sYear is null, and the
            // SQL reuses it in three concatenations. The employee list is placed in the text
            // itself, and the rows land in dbDataSet as dt_EmpInfo, the table the rest of this
            // method fills.
            bResult = DbConn.OpenTable(sSQL, true, "dt_EmpInfo", new Dictionary<string, object> { { DbConn.ParamSyntax + "YEAR", item.sYear ?? "" } });
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // These placeholders are replaced by the data set's tables once GetIR8AParameter
            // succeeds.
            DataTable dtIR8  = new DataTable();
            DataTable dtDeduc  = new DataTable();

            DataTable dtEmpInfo = DbConn.dbDataSet.Tables["dt_EmpInfo"];
            // These amount columns are added to dt_EmpInfo so each employee row can hold its
            // income and deduction figures. FUND1, FUND2, the two profit split columns and
            // EXEMPT_INCOME are decimal, EXEMPT_IND is text, and the rest are double. Rows with no
            // matching income row keep DBNull in all of them.
            var gRoscolumn = new DataColumn("GROSSWAGE", typeof(double));
            var bBonuscolumn = new DataColumn("BONUS", typeof(double));                            
            var sEnterColumn = new DataColumn("ENTERAMT", typeof(double));
            var sOtherColumn = new DataColumn("OTHERAMT", typeof(double));
            var sTransColumn = new DataColumn("TRANSAMT", typeof(double));
            var dProfitColumn = new DataColumn("PROFIT", typeof(double));
            var GratuityAmountcolumn = new DataColumn("GRATUITY_AMT", typeof(double));
            var CompensationAmountcolumn = new DataColumn("COMPENSATION_AMT", typeof(double));
            var NoticePayAmountcolumn = new DataColumn("NOTICEPAY_AMT", typeof(double));
            var ExgratiaAmountcolumn = new DataColumn("EX_GRATIA_AMT", typeof(double));
            var OthersAmountcolumn = new DataColumn("OTHERS_AMT", typeof(double));
            var sPensionColumn = new DataColumn("PENSIONAMT", typeof(double));
            var bCommissionColumn = new DataColumn("COMMISSIONAMT", typeof(double));
            var GratuityColumn = new DataColumn("GRATUITYAMT", typeof(double));
            var FUND_PAID_EMPLOYERColumn = new DataColumn("FUND_PAID_EMPLOYER", typeof(double));
            var ACCRUED_2Column = new DataColumn("ACCRUED_2", typeof(double));
            var dTotalColumn = new DataColumn("TOTAL", typeof(double));
            var AGColumn = new DataColumn("AG", typeof(double));
            var DIRECTORFEE = new DataColumn("DIRECTORFEE", typeof(double));

            var EECONTRIBUTE = new DataColumn("EECONTRIBUTE", typeof(double));
            var EREXCESSVOL = new DataColumn("EREXCESSVOL", typeof(double));

            var FUND1 = new DataColumn("FUND1", typeof(decimal));
            var FUND2 = new DataColumn("FUND2", typeof(decimal));
            var LIPD = new DataColumn("LIPD", typeof(double));
            var NSP = new DataColumn("NSP", typeof(double));
            var PROFIT_BEFORE_2003 = new DataColumn("PROFIT_BEFORE_2003", typeof(decimal));
            var PROFIT_AFTER_2003 = new DataColumn("PROFIT_AFTER_2003", typeof(decimal));
            var EXEMPT_INCOME = new DataColumn("EXEMPT_INCOME", typeof(decimal));
            var EXEMPT_IND = new DataColumn("EXEMPT_IND", typeof(string));

            dtEmpInfo.Columns.Add(gRoscolumn);
            dtEmpInfo.Columns.Add(bBonuscolumn);
            dtEmpInfo.Columns.Add(sEnterColumn);
            dtEmpInfo.Columns.Add(sOtherColumn);
            dtEmpInfo.Columns.Add(sTransColumn);
            dtEmpInfo.Columns.Add(dProfitColumn);
            dtEmpInfo.Columns.Add(GratuityAmountcolumn);
            dtEmpInfo.Columns.Add(CompensationAmountcolumn);
            dtEmpInfo.Columns.Add(NoticePayAmountcolumn);
            dtEmpInfo.Columns.Add(ExgratiaAmountcolumn);
            dtEmpInfo.Columns.Add(OthersAmountcolumn);
            dtEmpInfo.Columns.Add(sPensionColumn);
            dtEmpInfo.Columns.Add(bCommissionColumn);
            dtEmpInfo.Columns.Add(EREXCESSVOL);

            dtEmpInfo.Columns.Add(GratuityColumn);
            dtEmpInfo.Columns.Add(FUND_PAID_EMPLOYERColumn);
            dtEmpInfo.Columns.Add(ACCRUED_2Column);
            dtEmpInfo.Columns.Add(dTotalColumn);
            dtEmpInfo.Columns.Add(AGColumn);
            dtEmpInfo.Columns.Add(DIRECTORFEE);
            dtEmpInfo.Columns.Add(EECONTRIBUTE);

            dtEmpInfo.Columns.Add(FUND1);
            dtEmpInfo.Columns.Add(FUND2);
            dtEmpInfo.Columns.Add(LIPD);
            dtEmpInfo.Columns.Add(NSP);
            dtEmpInfo.Columns.Add(PROFIT_BEFORE_2003);
            dtEmpInfo.Columns.Add(PROFIT_AFTER_2003);
            dtEmpInfo.Columns.Add(EXEMPT_INCOME);
            dtEmpInfo.Columns.Add(EXEMPT_IND);


            // GetIR8AParameter fills this totals object by ref, and it is not read again here.
            var objSum = new TotalCount();
            // Batch Z combines the base income with both adjustment batches. Adjustments for A and
            // for J are fetched and merged into one table, then the income is computed under
            // indicator O, and each adjustment row is added onto it.
            if (item.sBatchIndicator == "Z")
            {
                DataTable dtAdj = new DataTable();
                DataTable dtAdjj = new DataTable();
                item.sBatchIndicator = "A";
                dtAdj = GetAdjustmentRecordOnly(DbConn, true, item);
                item.sBatchIndicator = "J";
                dtAdjj = GetAdjustmentRecordOnly(DbConn, true, item);
                // Merge appends the J rows to the A rows, or updates rows that share a primary key
                // if the tables define one. As a result, one employee may have several adjustment
                // rows.
                dtAdj.Merge(dtAdjj);
                item.ReportType = "";
                item.sBatchIndicator = "O";
                item.ReportType = "IR8ACHECK";
                bResult = GetIR8AParameter(ref DbConn, true, item, ref objSum, ref sCompanyEst, ref sSubSupplier);
                // On success the income and deduction tables are taken from the data set. On
                // failure the indicator is reset to A and the result is returned without setting
                // sErrMsg here.
                if (bResult)
                {
                    dtIR8 = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
                    dtDeduc = DbConn.dbDataSet.Tables["dt_Deduct"];
                }
                else
                {
                    item.sBatchIndicator = "A";
                    return bResult;
                }
                // This is the same table object as dtIR8, so the additions below change the rows
                // that are later copied into dt_EmpInfo.
                var dtInfo = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
                for (int x = 0; x < dtAdj.Rows.Count; x++)
                {
                    // Matches on the trimmed EMP_NO and uses only the first income row found, so
                    // an adjustment for an employee with no income row is dropped. Several
                    // adjustment rows for one employee each add onto the same row: GROSSWAGE 3000
                    // with adjustments of 200 and -50 ends as 3150.
                    var selectedrow = dtInfo.AsEnumerable().ToList().Where(m => m["EMP_NO"].ToString().Trim() == dtAdj.Rows[x]["EMP_NO"].ToString().Trim()).ToArray();
                    if (selectedrow.Length > 0)
                    {
                        selectedrow[0]["GROSSWAGE"] = Convert.ToDouble(selectedrow[0]["GROSSWAGE"]) + Convert.ToDouble(dtAdj.Rows[x]["GROSSWAGE"]);
                        selectedrow[0]["BONUS"] = Convert.ToDouble(selectedrow[0]["BONUS"]) + Convert.ToDouble(dtAdj.Rows[x]["BONUS"]);
                        selectedrow[0]["DIRECTORFEE"] = Convert.ToDouble(selectedrow[0]["DIRECTORFEE"]) + Convert.ToDouble(dtAdj.Rows[x]["DIRECTORFEE"]);
                        selectedrow[0]["TRANSAMT"] = Convert.ToDouble(selectedrow[0]["TRANSAMT"]) + Convert.ToDouble(dtAdj.Rows[x]["TRANSAMT"]);
                        selectedrow[0]["ENTERAMT"] = Convert.ToDouble(selectedrow[0]["ENTERAMT"]) + Convert.ToDouble(dtAdj.Rows[x]["ENTERAMT"]);
                        selectedrow[0]["OTHERAMT"] = Convert.ToDouble(selectedrow[0]["OTHERAMT"]) + Convert.ToDouble(dtAdj.Rows[x]["OTHERAMT"]);
                        selectedrow[0]["COMMISSIONAMT"] = Convert.ToDouble(selectedrow[0]["COMMISSIONAMT"]) + Convert.ToDouble(dtAdj.Rows[x]["COMMISSIONAMT"]);
                      
                        selectedrow[0]["PENSIONAMT"] = Convert.ToDouble(selectedrow[0]["PENSIONAMT"]) + Convert.ToDouble(dtAdj.Rows[x]["PENSIONAMT"]);


                        selectedrow[0]["GRATUITY_AMT"] = Convert.ToDouble(selectedrow[0]["GRATUITY_AMT"]) + Convert.ToDouble(dtAdj.Rows[x]["GRATUITY_AMT"]);
                        selectedrow[0]["NOTICEPAY_AMT"] = Convert.ToDouble(selectedrow[0]["NOTICEPAY_AMT"]) + Convert.ToDouble(dtAdj.Rows[x]["NOTICEPAY_AMT"]);
                        selectedrow[0]["COMPENSATION_AMT"] = Convert.ToDouble(selectedrow[0]["COMPENSATION_AMT"]) + Convert.ToDouble(dtAdj.Rows[x]["COMPENSATION_AMT"]);
                        selectedrow[0]["EX_GRATIA_AMT"] = Convert.ToDouble(selectedrow[0]["EX_GRATIA_AMT"]) + Convert.ToDouble(dtAdj.Rows[x]["EX_GRATIA_AMT"]);
                        selectedrow[0]["OTHERS_AMT"] = Convert.ToDouble(selectedrow[0]["OTHERS_AMT"]) + Convert.ToDouble(dtAdj.Rows[x]["OTHERS_AMT"]);
                        selectedrow[0]["FUND1"] = Convert.ToDouble(selectedrow[0]["FUND1"]) + Convert.ToDouble(dtAdj.Rows[x]["FUND1"]);
                        selectedrow[0]["FUND2"] = Convert.ToDouble(selectedrow[0]["FUND2"]) + Convert.ToDouble(dtAdj.Rows[x]["FUND2"]);




                        selectedrow[0]["LIPD"] = Convert.ToDouble(selectedrow[0]["LIPD"]) + Convert.ToDouble(dtAdj.Rows[x]["LIPD"]);

                        // Both profit parts of the adjustment go into the single PROFIT field.
                        // PROFIT_BEFORE_2003 and PROFIT_AFTER_2003 on the income row keep their
                        // unadjusted values.
                        double dProfitBefore2003 = Convert.ToDouble(dtAdj.Rows[x]["PROFIT_BEFORE_2003"]);
                        double dProfitAfter2003 = Convert.ToDouble(dtAdj.Rows[x]["PROFIT_AFTER_2003"]);
                        // PROFIT is the one field set to 0 when empty, so the addition below
                        // starts from zero.
                        if (selectedrow[0]["PROFIT"].ToString() == string.Empty) selectedrow[0]["PROFIT"] = 0;
                        selectedrow[0]["AG"] = Convert.ToDouble(selectedrow[0]["AG"]) + Convert.ToDouble(dtAdj.Rows[x]["AG"]);

                        selectedrow[0]["PROFIT"] = Convert.ToDouble(selectedrow[0]["PROFIT"]) + dProfitAfter2003 + dProfitBefore2003;
                        selectedrow[0]["EREXCESSVOL"] = Convert.ToDouble(selectedrow[0]["EREXCESSVOL"]) + Convert.ToDouble(dtAdj.Rows[x]["EREXCESSVOL"]);

                        selectedrow[0]["EECONTRIBUTE"] = Convert.ToDouble(selectedrow[0]["EECONTRIBUTE"]) + Convert.ToDouble(dtAdj.Rows[x]["EECONTRIBUTE"]);
                        selectedrow[0]["ACCRUED_2"] = Convert.ToDouble(selectedrow[0]["ACCRUED_2"]) + Convert.ToDouble(dtAdj.Rows[x]["ACCRUED_2"]);
                        // ACCRUED_1 and TOTAL_D exist only on the income table. TOTAL_D is what
                        // later fills the TOTAL column of dt_EmpInfo.
                        selectedrow[0]["ACCRUED_1"] = Convert.ToDouble(selectedrow[0]["ACCRUED_1"]) + Convert.ToDouble(dtAdj.Rows[x]["ACCRUED_1"]);
                        selectedrow[0]["TOTAL_D"] = Convert.ToDouble(selectedrow[0]["TOTAL_D"]) + Convert.ToDouble(dtAdj.Rows[x]["TOTAL_D"]);
                    }
                }
                // The indicator is left at A after the run rather than set back to Z.
                item.sBatchIndicator = "A";
            }

            else
            {
                // Any indicator other than Z uses the income exactly as GetIR8AParameter produces
                // it, with no adjustments added.
                item.ReportType = "IR8ACHECK";
                bResult = GetIR8AParameter(ref DbConn, true, item, ref objSum, ref sCompanyEst, ref sSubSupplier);
                if (bResult)
                {
                    dtIR8 = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
                    dtDeduc = DbConn.dbDataSet.Tables["dt_Deduct"];
                }
                else
                {
                    return bResult;
                }
            }

            // Copies each employee's first income row onto the employee row, matching the exact
            // EMP_NO through EscapeSqlLiteral. Employees without an income row keep DBNull in
            // every amount column.
            foreach (DataRow rowList in dtEmpInfo.Rows)
            {
                DataRow[] foundRows;

                // Use the Select method to find all rows matching the filter.
                foundRows = dtIR8.Select("EMP_NO='" + EscapeSqlLiteral(rowList["EMP_NO"].ToString()) + "'");
                if (foundRows.Length > 0)
                {
                    rowList["DIRECTORFEE"] = foundRows[0]["DIRECTORFEE"];
                    rowList["GROSSWAGE"] = foundRows[0]["GROSSWAGE"];
                    rowList["BONUS"] = foundRows[0]["BONUS"];
                    rowList["ENTERAMT"] = foundRows[0]["ENTERAMT"];
                    rowList["TRANSAMT"] = foundRows[0]["TRANSAMT"];
                    rowList["OTHERAMT"] = foundRows[0]["OTHERAMT"];
                    // PROFIT falls back to 0 when the income row holds DBNull or an empty value.
                    rowList["PROFIT"] = string.IsNullOrEmpty(foundRows[0]["PROFIT"].ToString()) ? 0 : foundRows[0]["PROFIT"];

                    rowList["GRATUITY_AMT"] = foundRows[0]["GRATUITY_AMT"];
                    rowList["COMPENSATION_AMT"] = foundRows[0]["COMPENSATION_AMT"];
                    rowList["NOTICEPAY_AMT"] = foundRows[0]["NOTICEPAY_AMT"];
                    rowList["EX_GRATIA_AMT"] = foundRows[0]["EX_GRATIA_AMT"];
                    rowList["OTHERS_AMT"] = foundRows[0]["OTHERS_AMT"];

                    rowList["PENSIONAMT"] = foundRows[0]["PENSIONAMT"];
                    rowList["COMMISSIONAMT"] = foundRows[0]["COMMISSIONAMT"];
                    // GRATUITYAMT sums gratuity, notice pay, ex gratia and others, counting DBNull
                    // as 0 and leaving compensation out. For example, 5000, DBNull, 1000 and 0
                    // give 6000.
                    rowList["GRATUITYAMT"] = ToDoubleOrZero(rowList["GRATUITY_AMT"]) + ToDoubleOrZero(rowList["NOTICEPAY_AMT"]) + ToDoubleOrZero(rowList["EX_GRATIA_AMT"]) + ToDoubleOrZero(rowList["OTHERS_AMT"]);                                  

                    rowList["AG"] = foundRows[0]["AG"];
                    rowList["DIRECTORFEE"] = foundRows[0]["DIRECTORFEE"];
                    rowList["EECONTRIBUTE"] = foundRows[0]["EECONTRIBUTE"];
                    rowList["EREXCESSVOL"] = foundRows[0]["EREXCESSVOL"];

                    rowList["FUND_PAID_EMPLOYER"] = foundRows[0]["FUND_PAID_EMPLOYER"];
                    rowList["ACCRUED_2"] = foundRows[0]["ACCRUED_2"];
                    // TOTAL takes TOTAL_D from the income table, which includes any batch Z
                    // adjustment.
                    rowList["TOTAL"] = foundRows[0]["TOTAL_D"];

                    // Each of these copied amounts is set to 0 when it came over as DBNull or
                    // empty. GROSSWAGE, BONUS, DIRECTORFEE, EECONTRIBUTE and EREXCESSVOL are not
                    // normalised here.
                    if (string.IsNullOrEmpty(rowList["ENTERAMT"].ToString()))
                    {
                        rowList["ENTERAMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(rowList["TRANSAMT"].ToString()))
                    {
                        rowList["TRANSAMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(rowList["OTHERAMT"].ToString()))
                    {
                        rowList["OTHERAMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(rowList["PENSIONAMT"].ToString()))
                    {
                        rowList["PENSIONAMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(rowList["COMMISSIONAMT"].ToString()))
                    {
                        rowList["COMMISSIONAMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(rowList["GRATUITY_AMT"].ToString()))
                    {
                        rowList["GRATUITY_AMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(rowList["COMPENSATION_AMT"].ToString()))
                    {
                        rowList["COMPENSATION_AMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(rowList["NOTICEPAY_AMT"].ToString()))
                    {
                        rowList["NOTICEPAY_AMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(rowList["EX_GRATIA_AMT"].ToString()))
                    {
                        rowList["EX_GRATIA_AMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(rowList["OTHERS_AMT"].ToString()))
                    {
                        rowList["OTHERS_AMT"] = 0;
                    }
           
                    if (string.IsNullOrEmpty(rowList["PROFIT"].ToString()))
                    {
                        rowList["PROFIT"] = 0;
                    }
                    if (string.IsNullOrEmpty(rowList["AG"].ToString()))
                    {
                        rowList["AG"] = 0;
                    }
                    if (string.IsNullOrEmpty(rowList["FUND_PAID_EMPLOYER"].ToString()))
                    {
                        rowList["FUND_PAID_EMPLOYER"] = 0;
                    }
                    if (string.IsNullOrEmpty(rowList["ACCRUED_2"].ToString()))
                    {
                        rowList["ACCRUED_2"] = 0;
                    }


                    // NSP and LIPD are copied as they are, while the two profit split columns
                    // default to 0 when empty.
                    rowList["NSP"] = foundRows[0]["NSP"];
                    rowList["PROFIT_BEFORE_2003"] = string.IsNullOrEmpty(foundRows[0]["PROFIT_BEFORE_2003"].ToString()) ? 0 : foundRows[0]["PROFIT_BEFORE_2003"];
                    rowList["PROFIT_AFTER_2003"] = string.IsNullOrEmpty(foundRows[0]["PROFIT_AFTER_2003"].ToString()) ? 0 : foundRows[0]["PROFIT_AFTER_2003"];
                    rowList["LIPD"] = foundRows[0]["LIPD"];
                    // Exempt income is the exempt amount plus the remission amount, summed as
                    // decimals: 1200.50 plus 300 gives 1500.50.
                    rowList["EXEMPT_INCOME"] = Convert.ToDecimal(foundRows[0]["EXEMPT_AMT"]) + Convert.ToDecimal(foundRows[0]["REMISSION_AMT"]);
                    rowList["EXEMPT_IND"] = foundRows[0]["EXEMPT_IND"];
                    // The indicator code is replaced by its description. The checks run in order
                    // and no description equals a later code, so at most one replacement applies.
                    // An empty code reads NA, and any unlisted code, such as 2, stays as the raw
                    // code.
                    if (rowList["EXEMPT_IND"].ToString().Trim() == string.Empty) rowList["EXEMPT_IND"] = "NA";
                    if (rowList["EXEMPT_IND"].ToString().Trim() == "1") rowList["EXEMPT_IND"] = "Tax Remission on Overseas Cost of Living Allowance (OCLA)";
                    if (rowList["EXEMPT_IND"].ToString().Trim() == "3") rowList["EXEMPT_IND"] = "Seaman";
                    if (rowList["EXEMPT_IND"].ToString().Trim() == "4") rowList["EXEMPT_IND"] = "Exemption";
                    if (rowList["EXEMPT_IND"].ToString().Trim() == "5") rowList["EXEMPT_IND"] = "Overseas Pension Fund with Tax Concession";
                    if (rowList["EXEMPT_IND"].ToString().Trim() == "6") rowList["EXEMPT_IND"] = "Income from Overseas Employment";
                    if (rowList["EXEMPT_IND"].ToString().Trim() == "7") rowList["EXEMPT_IND"] = "Income from Overseas Employment and Overseas Pension Fund with Tax Concession";


                    if (string.IsNullOrEmpty(rowList["EXEMPT_INCOME"].ToString()))
                    {
                        rowList["EXEMPT_INCOME"] = 0;
                    }
                }

                foundRows = null;

                // FUND1 and FUND2 come from the first matching dt_Deduct row. Employees without
                // such a row keep DBNull in both.
                foundRows = dtDeduc.Select("EMP_NO='" + EscapeSqlLiteral(rowList["EMP_NO"].ToString()) + "'");
                if (foundRows.Length > 0)
                {
                    rowList["FUND1"] = foundRows[0]["FUND1"];
                    rowList["FUND2"] = foundRows[0]["FUND2"];
                }
            }
            #endregion

            // Reads each listed employee's default address, marked ISDEFAULT = 'T', and translates
            // its country through IRAS_ADDRESS_COUNTRY and IRAS_NAT_2007. Both joins are inner, so
            // addresses with an unmapped country are left out. Addresses whose IRAS nationality
            // code is 300 are also left out.
            sSQL = @"
 	SELECT EMP_NO,ADDRESSTYPE,IA.IrasCountry AS COUNTRY,ADDRESS1,ADDRESS2,ADDRESS3,POSTAL,BLOCKNO,STREETNAME,	
 	LEVEL,UNIT,IRAS_NAT_CODE AS IRAS_COUNTRY_CODE  	
 	FROM Addresses AS A	
 	INNER JOIN IRAS_ADDRESS_COUNTRY AS IA	
 	ON A.Country = IA.EmpAddressCountry 	
 	INNER JOIN IRAS_NAT_2007 AS INAT	
 	ON INAT.COUNTRY = IA.IrasCountry	
 	WHERE EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"') 	
 	  AND ISDEFAULT = 'T' 	
 	 AND INAT.IRAS_NAT_CODE <> '300' 	";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AddressIRAS");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            var tbAddress = DbConn.dbDataSet.Tables["dt_AddressIRAS"];
            if (dtEmpInfo != null && dtEmpInfo.Rows.Count > 0)
            {
                foreach (DataRow drRow in dtEmpInfo.Rows)
                {
                    // Only employees with a row from that query have their address columns
                    // overwritten. The others keep the address read by the first query, and an
                    // employee with several matching rows gets the first one.
                    DataRow[] drSearchRow = tbAddress.Select("EMP_NO='" + EscapeSqlLiteral(drRow["EMP_NO"].ToString()) + "'");
                    if (drSearchRow.Length > 0)
                    {
                        drRow["ADDR1"] = drSearchRow[0]["ADDRESS1"].ToString().Trim();
                        drRow["ADDR2"] = drSearchRow[0]["ADDRESS2"].ToString().Trim();
                        // ADDR3 always ends with the IRAS country name. It is the country alone
                        // when ADDRESS3 is blank or equals the country ignoring case. Otherwise it
                        // is ADDRESS3, a comma and the country, so Downtown with JAPAN gives
                        // "Downtown, JAPAN".
                        if (drSearchRow[0]["ADDRESS3"].ToString().Trim() == string.Empty) drRow["ADDR3"] = drSearchRow[0]["COUNTRY"].ToString().Trim();
                        else if (drSearchRow[0]["ADDRESS3"].ToString().Trim().ToUpper() == drSearchRow[0]["COUNTRY"].ToString().Trim().ToUpper()) drRow["ADDR3"] = drSearchRow[0]["COUNTRY"].ToString().Trim();
                        else drRow["ADDR3"] = drSearchRow[0]["ADDRESS3"].ToString().Trim() + ", " + drSearchRow[0]["COUNTRY"].ToString().Trim();
                        // POSTAL is copied without trimming, unlike the other address fields.
                        drRow["POSTAL_CODE"] = drSearchRow[0]["POSTAL"];
                    }
                }

                // Commits the address edits, so dt_EmpInfo reports no pending row changes
                // afterwards.
                dtEmpInfo.AcceptChanges();
            }
            tbAddress.Dispose();


            DataTable ReportTable = new DataTable();
            // Zero-income employees are dropped only when neither showing zero salaries nor
            // e-submission is requested.
            if (!item.bShowZeroSalary && !item.IsESubmission)
            {
                List<DataRow> list = new List<DataRow>();
                foreach (DataRow rowList in dtIR8.Rows)
                {
                    // Blank income fields are set to 0 in dtIR8 itself so the sum below can
                    // convert them, which also changes the shared dt_IR8E_INCOME table.
                    if (rowList["AG"].ToString() == string.Empty) rowList["AG"] = 0;
                    if (rowList["GRATUITY_AMT"].ToString() == string.Empty) rowList["GRATUITY_AMT"] = 0;
                    if (rowList["NOTICEPAY_AMT"].ToString() == string.Empty) rowList["NOTICEPAY_AMT"] = 0;
                    if (rowList["EX_GRATIA_AMT"].ToString() == string.Empty) rowList["EX_GRATIA_AMT"] = 0;
                    if (rowList["OTHERS_AMT"].ToString() == string.Empty) rowList["OTHERS_AMT"] = 0;
                    if (rowList["COMMISSIONAMT"].ToString() == string.Empty) rowList["COMMISSIONAMT"] = 0;
                    if (rowList["EREXCESSVOL"].ToString() == string.Empty) rowList["EREXCESSVOL"] = 0;
                    if (rowList["PENSIONAMT"].ToString() == string.Empty) rowList["PENSIONAMT"] = 0;
                    if (rowList["TRANSAMT"].ToString() == string.Empty) rowList["TRANSAMT"] = 0;
                    if (rowList["ENTERAMT"].ToString() == string.Empty) rowList["ENTERAMT"] = 0;
                    if (rowList["OTHERAMT"].ToString() == string.Empty) rowList["OTHERAMT"] = 0;
                    if (rowList["ACCRUED_2"].ToString() == string.Empty) rowList["ACCRUED_2"] = 0;
                    if (rowList["FUND_PAID_EMPLOYER"].ToString() == string.Empty) rowList["FUND_PAID_EMPLOYER"] = 0;
                    if (rowList["AG"].ToString() == string.Empty) rowList["AG"] = 0;
                    if (rowList["GROSSWAGE"].ToString() == string.Empty) rowList["GROSSWAGE"] = 0;
                    if (rowList["BONUS"].ToString() == string.Empty) rowList["BONUS"] = 0;
                    if (rowList["DIRECTORFEE"].ToString() == string.Empty) rowList["DIRECTORFEE"] = 0;
                    if (rowList["PROFIT"].ToString() == string.Empty) rowList["PROFIT"] = 0;
                    if (rowList["EXEMPT_INCOME"].ToString() == string.Empty) rowList["EXEMPT_INCOME"] = 0;
                    // Sums eighteen fields as doubles and tests for exactly 0. Compensation, LIPD,
                    // NSP and the fund deductions are not part of the sum. Amounts that cancel
                    // count as zero, so a bonus of 500 and an other amount of -500, with
                    // everything else 0, drops the employee.
                    if ((Convert.ToDouble(rowList["GRATUITY_AMT"]) + Convert.ToDouble(rowList["NOTICEPAY_AMT"])
                        + Convert.ToDouble(rowList["EX_GRATIA_AMT"]) + Convert.ToDouble(rowList["OTHERS_AMT"])
                        + Convert.ToDouble(rowList["COMMISSIONAMT"]) +Convert.ToDouble(rowList["EREXCESSVOL"])
                        + Convert.ToDouble(rowList["PENSIONAMT"]) + Convert.ToDouble(rowList["TRANSAMT"])
                        + Convert.ToDouble(rowList["ENTERAMT"])
                        + Convert.ToDouble(rowList["OTHERAMT"]) + Convert.ToDouble(rowList["ACCRUED_2"]) + Convert.ToDouble(rowList["FUND_PAID_EMPLOYER"])
                        + Convert.ToDouble(rowList["AG"]) + Convert.ToDouble(rowList["GROSSWAGE"]) + Convert.ToDouble(rowList["BONUS"]) + Convert.ToDouble(rowList["PROFIT"])
                        + Convert.ToDouble(rowList["EXEMPT_INCOME"]) + Convert.ToDouble(rowList["DIRECTORFEE"])) == 0)
                    {
                        DataRow[] foundRows;

                        // Use the Select method to find all rows matching the filter.
                        foundRows = dtEmpInfo.Select("EMP_NO='" + EscapeSqlLiteral(rowList["EMP_NO"].ToString().Trim()) + "'");
                        if (foundRows.Length > 0)
                        {
                            for (int ix = 0; ix < foundRows.Length; ix++)
                            {
                                list.Add(foundRows[ix]);
                            }
                        }
                    }
                }
                if (list.Count > 0)
                {
                    foreach (DataRow item1 in list)
                    {
                        // Removes the employee row from dt_EmpInfo entirely instead of marking it
                        // deleted.
                        dtEmpInfo.Rows.Remove(item1);
                    }
                }
            }

            // At this point bResult holds the success of the address query, because every earlier
            // failure has already returned.
            return bResult;
        }

        /// <summary>
        /// Converts a cell value to double, treating DBNull or null as 0.
        /// </summary>
        private static double ToDoubleOrZero(object oValue)
        {
            return (oValue == null || oValue == DBNull.Value) ? 0 : Convert.ToDouble(oValue);
        }

    }
}
