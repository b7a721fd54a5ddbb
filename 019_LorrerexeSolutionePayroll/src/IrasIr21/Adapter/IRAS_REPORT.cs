/*
 * Builds the data for an IR8A checking report and the header for its electronic submission, using
 * the DbConnect data set as shared working storage. GetIR8ACheckingReport loads employee and
 * service details and fetches income and deduction tables through GetIR8AParameter, first merging
 * adjustment records when the batch indicator asks for it. It then copies the amounts onto each
 * employee row, overlays default addresses and may drop employees whose income totals zero. Each
 * query goes through the shared sSQL, bResult and sErrMsg members, and results are read back by
 * table name from DbConn.dbDataSet. CommonClass values placed into SQL text pass through the two
 * escaping helpers. GeteSubmissionHeader separately reads one company's parameter row for a year.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Data;
using System.Data.SqlClient;

using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using System.Xml.Linq;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    public partial class IRAS_REPORT
    {

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. A'B
        /// becomes A''B; null passes through as null.
        /// </summary>
        private static string EscapeSqlValue(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma-separated list into the inside of a quoted SQL IN list. Each item is
        /// trimmed of spaces, then of surrounding single quotes, then escaped, and the items are
        /// joined with ','. Example: "E1, 'E2'" gives E1','E2, which the callers wrap as
        /// ('E1','E2'). Null returns null, which C# string concatenation treats as empty, so the IN
        /// list becomes ('').
        /// </summary>
        private static string EscapeSqlValueList(string sList)
        {
            if (sList == null)
                return null;
            return string.Join("','", sList.Split(',').Select(s => EscapeSqlValue(s.Trim().Trim('\''))));
        }

        /// <summary>
        /// Converts a cell value to double, treating DBNull or null as 0.
        /// </summary>
        private static double ToDoubleOrZero(object oValue)
        {
            return (oValue == null || oValue == DBNull.Value) ? 0 : Convert.ToDouble(oValue);
        }

        /// <summary>
        /// Returns false with sErrMsg set when a query or GetIR8AParameter fails. Otherwise it
        /// returns true and leaves the result in the dbDataSet table dt_EmpInfo, with one row per
        /// listed employee who has service data for the year's period. When the indicator is Z,
        /// item.sBatchIndicator is left as A once that branch completes or its parameter call
        /// fails.
        /// </summary>
        public bool GetIR8ACheckingReport(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
             // Receives a value from GetIR8AParameter by ref; nothing in this method reads it
             // afterwards.
             String sSpuCompanyCode = "";
            // The period is sYear with 12 appended, so only the EMPSERV record for the year's
            // twelfth period is used, and an employee without one is absent from the report. The
            // three subqueries turn department, cost centre and occupation codes into
            // descriptions, giving null where no CODE row matches. Service length defaults to 0
            // through ISNULL.
            sSQL = "SELECT EMPLOYEE.EMP_NO,EMP_NAME,NEW_IC,INCOME_TAX_AC_NO,PR_APPROVE_DATE,EMP_PASS_AC_NO,FUND_AC_NO,PASSPORT_NO,DOB,HIRED_DATE,\r\n" +
                                "TERMINATION_DATE,LAST_PAYMENT_DATE,MARITAL_STATUS,SEX,ISNULL(ES.LEN_OF_SVS_YRS,0)LEN_OF_SVS_YRS,ISNULL(ES.LEN_OF_SVS_MTH,0)LEN_OF_SVS_MTH,\r\n" +
                                " ADDR1,ADDR2,ADDR3,POSTAL_CODE, \r\n" +
                                "(SELECT [DESC] FROM CODE WHERE CODE = ES.DEPARTMENT AND CATEGORY = 'DEP') DEPARTMENT,\r\n" +
                                "(SELECT [DESC] FROM CODE WHERE CODE = ES.COST_CENTRE AND CATEGORY = 'CST') COST_CENTRE,\r\n" +
                                "(SELECT [DESC] FROM CODE WHERE CODE = ES.OCCUPATION AND CATEGORY = 'OCU') OCCUPATION,\r\n" +
                                " ES.COMPANY\r\n" +
                                " FROM EMPLOYEE,EMPSERV ES \r\n" +
                                " WHERE EMPLOYEE.EMP_NO = ES.EMP_NO AND ES.PERIOD = '" + EscapeSqlValue(item.sYear) + "12' \r\n" +
                                " AND EMPLOYEE.EMP_NO IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')";
            // Later code reads the table back from dbDataSet under this name.
            bResult = DbConn.OpenTable(sSQL, true, "dt_EmpInfo");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            // Both are replaced by the data set tables from GetIR8AParameter on success; the empty
            // tables only exist until then.
            DataTable dt_Income = new DataTable(), dt_Deduct = new DataTable();
            // dtEmployee is the data set's own table, so columns and values added to it are seen
            // by anyone reading dt_EmpInfo afterwards.
            DataTable dtEmployee = DbConn.dbDataSet.Tables["dt_EmpInfo"];
            // These columns are added to the already loaded table, so existing rows start with
            // DBNull in each and are filled from the income and deduction rows below.
            // PROFIT_BEFORE_2003, PROFIT_AFTER_2003, EXEMPT_INCOME, FUND1 and FUND2 are Decimal,
            // EXEMPT_IND holds text, and the rest are Double.
            DataColumn cGROSSWAGE = new DataColumn("GROSSWAGE", typeof(System.Double));
            DataColumn cBONUS = new DataColumn("BONUS", typeof(System.Double));
            DataColumn cENTERAMT = new DataColumn("ENTERAMT", typeof(System.Double));
            DataColumn cOTHERAMT = new DataColumn("OTHERAMT", typeof(System.Double));
            DataColumn cTRANSAMT = new DataColumn("TRANSAMT", typeof(System.Double));
            DataColumn cPROFIT = new DataColumn("PROFIT", typeof(System.Double));
             
            DataColumn cGRATUITY_AMT = new DataColumn("GRATUITY_AMT", typeof(System.Double));
            DataColumn cCOMPENSATION_AMT = new DataColumn("COMPENSATION_AMT", typeof(System.Double));
            DataColumn cNOTICEPAY_AMT = new DataColumn("NOTICEPAY_AMT", typeof(System.Double));
            DataColumn cEX_GRATIA_AMT = new DataColumn("EX_GRATIA_AMT", typeof(System.Double));
            DataColumn cOTHERS_AMT = new DataColumn("OTHERS_AMT", typeof(System.Double));

            DataColumn cPENSIONAMT = new DataColumn("PENSIONAMT", typeof(System.Double));
            DataColumn cCOMMISSIONAMT = new DataColumn("COMMISSIONAMT", typeof(System.Double));
            DataColumn cGRATUITYAMT = new DataColumn("GRATUITYAMT", typeof(System.Double));
            DataColumn cFUND_PAID_EMPLOYER = new DataColumn("FUND_PAID_EMPLOYER", typeof(System.Double));
            DataColumn cACCRUED_2 = new DataColumn("ACCRUED_2", typeof(System.Double));

            DataColumn cTOTAL = new DataColumn("TOTAL", typeof(System.Double));
            DataColumn cAG = new DataColumn("AG", typeof(System.Double));
            DataColumn cDIRECTORFEE = new DataColumn("DIRECTORFEE", typeof(System.Double));
            // The column names EECONTRIBUTE and EREXCESSVOL, not the variable names, are what the
            // copy code uses.
            DataColumn cEE_CPF_AMT = new DataColumn("EECONTRIBUTE", typeof(System.Double));
            DataColumn cER_CPF_EX_AMT = new DataColumn("EREXCESSVOL", typeof(System.Double));


            DataColumn cFUND1 = new DataColumn("FUND1", typeof(System.Decimal));
            DataColumn cFUND2 = new DataColumn("FUND2", typeof(System.Decimal));
            DataColumn clipd = new DataColumn("LIPD", typeof(System.Double));
            DataColumn cNSP = new DataColumn("NSP", typeof(System.Double));

            DataColumn cPROFIT_BEFORE_2003 = new DataColumn("PROFIT_BEFORE_2003", typeof(System.Decimal));
            DataColumn cPROFIT_AFTER_2003 = new DataColumn("PROFIT_AFTER_2003", typeof(System.Decimal));
            DataColumn cEXEMPT_INCOME = new DataColumn("EXEMPT_INCOME", typeof(System.Decimal));
            DataColumn cEXEMPT_IND = new DataColumn("EXEMPT_IND", typeof(System.String));


            // Add order only sets column positions, since every later access in this method is by
            // name.
            dtEmployee.Columns.Add(cGROSSWAGE);
            dtEmployee.Columns.Add(cBONUS);
            dtEmployee.Columns.Add(cENTERAMT);
            dtEmployee.Columns.Add(cOTHERAMT);
            dtEmployee.Columns.Add(cTRANSAMT);
            dtEmployee.Columns.Add(cPROFIT);
            dtEmployee.Columns.Add(cGRATUITY_AMT);
            dtEmployee.Columns.Add(cCOMPENSATION_AMT);
            dtEmployee.Columns.Add(cNOTICEPAY_AMT);
            dtEmployee.Columns.Add(cEX_GRATIA_AMT);
            dtEmployee.Columns.Add(cOTHERS_AMT);
            dtEmployee.Columns.Add(cPENSIONAMT);
            dtEmployee.Columns.Add(cCOMMISSIONAMT);
            dtEmployee.Columns.Add(cER_CPF_EX_AMT);
            dtEmployee.Columns.Add(cGRATUITYAMT);
            dtEmployee.Columns.Add(cFUND_PAID_EMPLOYER);
            dtEmployee.Columns.Add(cACCRUED_2);
            dtEmployee.Columns.Add(cTOTAL);
            dtEmployee.Columns.Add(cAG);
            dtEmployee.Columns.Add(cDIRECTORFEE);
            dtEmployee.Columns.Add(cEE_CPF_AMT);
            dtEmployee.Columns.Add(cFUND1);
            dtEmployee.Columns.Add(cFUND2);
            dtEmployee.Columns.Add(clipd);
            dtEmployee.Columns.Add(cNSP);

            dtEmployee.Columns.Add(cPROFIT_BEFORE_2003);
            dtEmployee.Columns.Add(cPROFIT_AFTER_2003);
            dtEmployee.Columns.Add(cEXEMPT_INCOME);
            dtEmployee.Columns.Add(cEXEMPT_IND);

            // Filled by GetIR8AParameter through ref; not read again in this method.
            TotalCount oTotal = new TotalCount();
            // Indicator Z merges adjustments into the original figures. The indicator is set to A
            // before fetching adjustment rows, to O before fetching the original income and
            // deduction tables, and back to A at the end.
            if (item.sBatchIndicator == "Z")
            {
                DataTable dtAdj = new DataTable();
                item.sBatchIndicator = "A";
                dtAdj = GetAdjustmentRecordOnly(DbConn, true, item);
                item.sBatchIndicator = "O";
                bResult = GetIR8AParameter(ref DbConn, true, item, ref oTotal,ref sSpuCompanyCode);
                if (bResult)
                {
                    dt_Income = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
                    dt_Deduct = DbConn.dbDataSet.Tables["dt_Deduct"];
                }
                else
                {
                    // Restores A before returning so a failed call does not leave the item at O.
                    item.sBatchIndicator = "A";
                    return bResult;
                }
                // This is the same table object as dt_Income, so the additions below change the
                // figures the copy loop reads later.
                var empInc = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
                
                for (int x = 0; x < dtAdj.Rows.Count; x++)
                {
                    // The filter trims both sides, unlike the DataTable.Select lookups later,
                    // which compare EMP_NO as stored.
                    DataRow [] drInc = empInc.AsEnumerable().ToList().Where(m => m["EMP_NO"].ToString().Trim() == dtAdj.Rows[x]["EMP_NO"].ToString().Trim()).ToArray();
                    if (drInc.Length > 0)
                    {
                        drInc[0]["GROSSWAGE"] = Convert.ToDouble(drInc[0]["GROSSWAGE"]) + Convert.ToDouble(dtAdj.Rows[x]["GROSSWAGE"]);
                        drInc[0]["BONUS"] = Convert.ToDouble(drInc[0]["BONUS"]) + Convert.ToDouble(dtAdj.Rows[x]["BONUS"]);
                        drInc[0]["DIRECTORFEE"] = Convert.ToDouble(drInc[0]["DIRECTORFEE"]) + Convert.ToDouble(dtAdj.Rows[x]["DIRECTORFEE"]);
                        drInc[0]["TRANSAMT"] = Convert.ToDouble(drInc[0]["TRANSAMT"]) + Convert.ToDouble(dtAdj.Rows[x]["TRANSAMT"]);
                        drInc[0]["ENTERAMT"] = Convert.ToDouble(drInc[0]["ENTERAMT"]) + Convert.ToDouble(dtAdj.Rows[x]["ENTERAMT"]);
                        drInc[0]["OTHERAMT"] = Convert.ToDouble(drInc[0]["OTHERAMT"]) + Convert.ToDouble(dtAdj.Rows[x]["OTHERAMT"]);
                        drInc[0]["COMMISSIONAMT"] = Convert.ToDouble(drInc[0]["COMMISSIONAMT"]) + Convert.ToDouble(dtAdj.Rows[x]["COMMISSIONAMT"]);
                        drInc[0]["PENSIONAMT"] = Convert.ToDouble(drInc[0]["PENSIONAMT"]) + Convert.ToDouble(dtAdj.Rows[x]["PENSIONAMT"]);
                        drInc[0]["GRATUITY_AMT"] = Convert.ToDouble(drInc[0]["GRATUITY_AMT"]) + Convert.ToDouble(dtAdj.Rows[x]["GRATUITY_AMT"]);
                        drInc[0]["NOTICEPAY_AMT"] = Convert.ToDouble(drInc[0]["NOTICEPAY_AMT"]) + Convert.ToDouble(dtAdj.Rows[x]["NOTICEPAY_AMT"]);
                        drInc[0]["COMPENSATION_AMT"] = Convert.ToDouble(drInc[0]["COMPENSATION_AMT"]) + Convert.ToDouble(dtAdj.Rows[x]["COMPENSATION_AMT"]);
                        drInc[0]["EX_GRATIA_AMT"] = Convert.ToDouble(drInc[0]["EX_GRATIA_AMT"]) + Convert.ToDouble(dtAdj.Rows[x]["EX_GRATIA_AMT"]);
                        drInc[0]["OTHERS_AMT"] = Convert.ToDouble(drInc[0]["OTHERS_AMT"]) + Convert.ToDouble(dtAdj.Rows[x]["OTHERS_AMT"]);
                        drInc[0]["FUND1"] = Convert.ToDouble(drInc[0]["FUND1"]) + Convert.ToDouble(dtAdj.Rows[x]["FUND1"]);
                        drInc[0]["FUND2"] = Convert.ToDouble(drInc[0]["FUND2"]) + Convert.ToDouble(dtAdj.Rows[x]["FUND2"]);
                        drInc[0]["LIPD"] = Convert.ToDouble(drInc[0]["LIPD"]) + Convert.ToDouble(dtAdj.Rows[x]["LIPD"]);
                        // nNSPCol holds PROFIT_BEFORE_2003 and nPROFITCol holds PROFIT_AFTER_2003,
                        // and both are added into PROFIT: e.g. PROFIT 100 plus 20 and 30 gives
                        // 150.
                        double nNSPCol = Convert.ToDouble(dtAdj.Rows[x]["PROFIT_BEFORE_2003"]);
                        double nPROFITCol = Convert.ToDouble(dtAdj.Rows[x]["PROFIT_AFTER_2003"]);
                        // Blank PROFIT is set to 0 first so the addition below does not convert
                        // DBNull.
                        if (drInc[0]["PROFIT"].ToString() == String.Empty)
                            drInc[0]["PROFIT"] = 0;
                        drInc[0]["AG"] = Convert.ToDouble(drInc[0]["AG"]) + Convert.ToDouble(dtAdj.Rows[x]["AG"]);
                        drInc[0]["PROFIT"] = Convert.ToDouble(drInc[0]["PROFIT"]) + nPROFITCol + nNSPCol;
                        drInc[0]["EREXCESSVOL"] = Convert.ToDouble(drInc[0]["EREXCESSVOL"]) + Convert.ToDouble(dtAdj.Rows[x]["EREXCESSVOL"]);
                        drInc[0]["EECONTRIBUTE"] = Convert.ToDouble(drInc[0]["EECONTRIBUTE"]) + Convert.ToDouble(dtAdj.Rows[x]["EECONTRIBUTE"]);
                        drInc[0]["ACCRUED_2"] = Convert.ToDouble(drInc[0]["ACCRUED_2"]) + Convert.ToDouble(dtAdj.Rows[x]["ACCRUED_2"]);

                        // ACCRUED_1 and TOTAL_D are adjusted too; TOTAL_D later becomes the
                        // employee TOTAL, while ACCRUED_1 is never copied to the employee row.
                        drInc[0]["ACCRUED_1"] = Convert.ToDouble(drInc[0]["ACCRUED_1"]) + Convert.ToDouble(dtAdj.Rows[x]["ACCRUED_1"]);
                        drInc[0]["TOTAL_D"] = Convert.ToDouble(drInc[0]["TOTAL_D"]) + Convert.ToDouble(dtAdj.Rows[x]["TOTAL_D"]);
                    }
                }

                item.sBatchIndicator = "A";
            }
            else
            {
                // Any indicator other than Z reaches GetIR8AParameter unchanged.
                bResult = GetIR8AParameter(ref DbConn, true, item, ref oTotal,ref sSpuCompanyCode);
                if (bResult)
                {
                    dt_Income = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
                    dt_Deduct = DbConn.dbDataSet.Tables["dt_Deduct"];
                }
                else
                {
                    return bResult;
                }
            }
            // Each employee takes figures from the first income row and the first deduction row
            // whose EMP_NO equals its own untrimmed value. An employee with no income row keeps
            // DBNull in every income column, including GRATUITYAMT and the columns that are
            // otherwise defaulted.
            foreach (DataRow drEmp in dtEmployee.Rows)
            {

                DataRow[] drIncomeAmt = dt_Income.Select("EMP_NO='" + drEmp["EMP_NO"].ToString() + "'");
                if (drIncomeAmt.Length > 0)
                {
                    drEmp["DIRECTORFEE"] = drIncomeAmt[0]["DIRECTORFEE"];
                    drEmp["GROSSWAGE"] = drIncomeAmt[0]["GROSSWAGE"];
                    drEmp["BONUS"] = drIncomeAmt[0]["BONUS"];
                    drEmp["ENTERAMT"] = drIncomeAmt[0]["ENTERAMT"];
                    drEmp["TRANSAMT"] = drIncomeAmt[0]["TRANSAMT"];
                    drEmp["OTHERAMT"] = drIncomeAmt[0]["OTHERAMT"];
                    // DBNull.ToString() returns an empty string, so this test and the blank checks
                    // below catch DBNull as well as empty text.
                    drEmp["PROFIT"] = string.IsNullOrEmpty(drIncomeAmt[0]["PROFIT"].ToString()) ? 0 : drIncomeAmt[0]["PROFIT"];
                    drEmp["GRATUITY_AMT"] = drIncomeAmt[0]["GRATUITY_AMT"];
                    drEmp["COMPENSATION_AMT"] = drIncomeAmt[0]["COMPENSATION_AMT"];
                    drEmp["NOTICEPAY_AMT"] = drIncomeAmt[0]["NOTICEPAY_AMT"];
                    drEmp["EX_GRATIA_AMT"] = drIncomeAmt[0]["EX_GRATIA_AMT"];
                    drEmp["OTHERS_AMT"] = drIncomeAmt[0]["OTHERS_AMT"];
                    drEmp["PENSIONAMT"] = drIncomeAmt[0]["PENSIONAMT"];
                    drEmp["COMMISSIONAMT"] = drIncomeAmt[0]["COMMISSIONAMT"];
                    // The sum uses the values just copied, before the zero defaults below run, so
                    // blank values count as 0 here. COMPENSATION_AMT is not part of it.
                    // Example: 1000 + 500 + 0 + 200 = 1700.
                    drEmp["GRATUITYAMT"] = ToDoubleOrZero(drEmp["GRATUITY_AMT"]) + ToDoubleOrZero(drEmp["NOTICEPAY_AMT"]) + ToDoubleOrZero(drEmp["EX_GRATIA_AMT"]) + ToDoubleOrZero(drEmp["OTHERS_AMT"]);
                    drEmp["AG"] = drIncomeAmt[0]["AG"];
                    drEmp["DIRECTORFEE"] = drIncomeAmt[0]["DIRECTORFEE"];
                    drEmp["EECONTRIBUTE"] = drIncomeAmt[0]["EECONTRIBUTE"];
                    drEmp["EREXCESSVOL"] = drIncomeAmt[0]["EREXCESSVOL"];
                    drEmp["FUND_PAID_EMPLOYER"] = drIncomeAmt[0]["FUND_PAID_EMPLOYER"];
                    drEmp["ACCRUED_2"] = drIncomeAmt[0]["ACCRUED_2"];
                    drEmp["TOTAL"] = drIncomeAmt[0]["TOTAL_D"];


                    // Only these columns and the profit parts and EXEMPT_INCOME are defaulted to
                    // 0. GROSSWAGE, BONUS, DIRECTORFEE, EECONTRIBUTE, EREXCESSVOL, TOTAL, NSP and
                    // LIPD keep DBNull when the income row has none.
                    if (string.IsNullOrEmpty(drEmp["ENTERAMT"].ToString()))
                    {
                        drEmp["ENTERAMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(drEmp["TRANSAMT"].ToString()))
                    {
                        drEmp["TRANSAMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(drEmp["OTHERAMT"].ToString()))
                    {
                        drEmp["OTHERAMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(drEmp["PENSIONAMT"].ToString()))
                    {
                        drEmp["PENSIONAMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(drEmp["COMMISSIONAMT"].ToString()))
                    {
                        drEmp["COMMISSIONAMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(drEmp["GRATUITY_AMT"].ToString()))
                    {
                        drEmp["GRATUITY_AMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(drEmp["COMPENSATION_AMT"].ToString()))
                    {
                        drEmp["COMPENSATION_AMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(drEmp["NOTICEPAY_AMT"].ToString()))
                    {
                        drEmp["NOTICEPAY_AMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(drEmp["EX_GRATIA_AMT"].ToString()))
                    {
                        drEmp["EX_GRATIA_AMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(drEmp["OTHERS_AMT"].ToString()))
                    {
                        drEmp["OTHERS_AMT"] = 0;
                    }
                    if (string.IsNullOrEmpty(drEmp["PROFIT"].ToString()))
                    {
                        drEmp["PROFIT"] = 0;
                    }
                    if (string.IsNullOrEmpty(drEmp["AG"].ToString()))
                    {
                        drEmp["AG"] = 0;
                    }
                    if (string.IsNullOrEmpty(drEmp["FUND_PAID_EMPLOYER"].ToString()))
                    {
                        drEmp["FUND_PAID_EMPLOYER"] = 0;
                    }
                    if (string.IsNullOrEmpty(drEmp["ACCRUED_2"].ToString()))
                    {
                        drEmp["ACCRUED_2"] = 0;
                    }
                    drEmp["NSP"] = drIncomeAmt[0]["NSP"];
                    // Blank profit parts become 0 before going into the Decimal columns.
                    drEmp["PROFIT_BEFORE_2003"] = string.IsNullOrEmpty(drIncomeAmt[0]["PROFIT_BEFORE_2003"].ToString()) ? 0 : drIncomeAmt[0]["PROFIT_BEFORE_2003"];
                    drEmp["PROFIT_AFTER_2003"] = string.IsNullOrEmpty(drIncomeAmt[0]["PROFIT_AFTER_2003"].ToString()) ? 0 : drIncomeAmt[0]["PROFIT_AFTER_2003"];
                    drEmp["LIPD"] = drIncomeAmt[0]["LIPD"];
                    drEmp["EXEMPT_INCOME"] = drIncomeAmt[0]["EXEMPT_INCOME"];
                    drEmp["EXEMPT_IND"] = drIncomeAmt[0]["EXEMPT_IND"];
                    // Blank becomes NA, and codes 1 and 3 to 7 become descriptive text; any other
                    // code, such as 2, stays as the raw value. Each test reads the value left by
                    // the one before, but no replacement text equals a later code, so at most one
                    // replacement applies.
                    if (drEmp["EXEMPT_IND"].ToString().Trim() == String.Empty)
                        drEmp["EXEMPT_IND"] = "NA";
                    if (drEmp["EXEMPT_IND"].ToString().Trim() == "1")
                        drEmp["EXEMPT_IND"] = "Tax Remission on Overseas Cost of Living Allowance (OCLA)";
                    if (drEmp["EXEMPT_IND"].ToString().Trim() == "3")
                        drEmp["EXEMPT_IND"] = "Seaman";
                    if (drEmp["EXEMPT_IND"].ToString().Trim() == "4")
                        drEmp["EXEMPT_IND"] = "Exemption";
                    if (drEmp["EXEMPT_IND"].ToString().Trim() == "5")
                        drEmp["EXEMPT_IND"] = "Overseas Pension Fund with Tax Concession";
                    if (drEmp["EXEMPT_IND"].ToString().Trim() == "6")
                        drEmp["EXEMPT_IND"] = "Income from Overseas Employment";
                    if (drEmp["EXEMPT_IND"].ToString().Trim() == "7")
                        drEmp["EXEMPT_IND"] = "Income from Overseas Employment and Overseas Pension Fund with Tax Concession";

                    if (string.IsNullOrEmpty(drEmp["EXEMPT_INCOME"].ToString()))
                    {
                        drEmp["EXEMPT_INCOME"] = 0;
                    }
                }
                drIncomeAmt = null;
                // FUND1 and FUND2 come only from the deduction table and stay DBNull when it has
                // no row for the employee. The income-table FUND values adjusted in the Z branch
                // are not copied.
                drIncomeAmt = dt_Deduct.Select("EMP_NO='" + drEmp["EMP_NO"].ToString() + "'");
                if (drIncomeAmt.Length > 0)
                {
                    drEmp["FUND1"] = drIncomeAmt[0]["FUND1"];
                    drEmp["FUND2"] = drIncomeAmt[0]["FUND2"];
                }
            }
            // Takes each employee's default address (ISDEFAULT 'T') whose country has an
            // IRAS_NAT_2007 mapping other than code 300. Employees without such a row keep the
            // address loaded from the EMPLOYEE table.
            sSQL = " SELECT EMP_NO,ADDRESSTYPE,ADDRESSES.COUNTRY,ADDRESS1,ADDRESS2,ADDRESS3,POSTAL,BLOCKNO,STREETNAME,\r\n" +
                "LEVEL,UNIT,IRAS_NAT_CODE AS IRAS_COUNTRY_CODE  FROM ADDRESSES,IRAS_NAT_2007 \r\n" +
                "WHERE EMP_NO IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')  AND ISDEFAULT = 'T' AND [IRAS_NAT_2007].IRAS_NAT_CODE <> '300' AND ADDRESSES.COUNTRY = IRAS_NAT_2007.COUNTRY";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AddressIRAS");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            DataTable dtAddress = DbConn.dbDataSet.Tables["dt_AddressIRAS"];
            if (dtEmployee != null && dtEmployee.Rows.Count > 0)
            {
                foreach (DataRow drEmployee in dtEmployee.Rows)
                {
                    // Only the first matching address is used if an employee has more than one.
                    DataRow[] drAddress = dtAddress.Select("EMP_NO='" + drEmployee["EMP_NO"].ToString() + "'");
                    if (drAddress.Length > 0)
                    {
                        drEmployee["ADDR1"] = drAddress[0]["ADDRESS1"].ToString().Trim();
                        drEmployee["ADDR2"] = drAddress[0]["ADDRESS2"].ToString().Trim();
                        // ADDR3 always ends with the country. A blank ADDRESS3 gives just the
                        // country, and an ADDRESS3 equal to the country ignoring case gives the
                        // country once. Otherwise both are joined, e.g. Unit 5 and Japan give
                        // "Unit 5, Japan".
                        if (drAddress[0]["ADDRESS3"].ToString().Trim() == String.Empty)
                            drEmployee["ADDR3"] = drAddress[0]["COUNTRY"].ToString().Trim();
                        else
                            if (drAddress[0]["ADDRESS3"].ToString().Trim().ToUpper() == drAddress[0]["COUNTRY"].ToString().Trim().ToUpper())
                            drEmployee["ADDR3"] = drAddress[0]["COUNTRY"].ToString().Trim();
                        else
                            drEmployee["ADDR3"] = drAddress[0]["ADDRESS3"].ToString().Trim() + ", " + drAddress[0]["COUNTRY"].ToString().Trim();
                        drEmployee["POSTAL_CODE"] = drAddress[0]["POSTAL"];
                    }
                }
                // Marks every row, with the values filled in above, as Unchanged.
                dtEmployee.AcceptChanges();
            }
            dtAddress.Dispose();
            // Unless zero-salary rows are requested or the output is for e-submission, employees
            // whose income figures sum to exactly 0 are removed from the result.
            if (!item.bShowZeroSalary && !item.IsESubmission)
            {
                List<DataRow> dRows = new List<DataRow>();
                foreach (DataRow drInc in dt_Income.Rows)
                {

                    if (drInc["AG"].ToString() == String.Empty)
                        drInc["AG"] = 0;
                    if (drInc["GRATUITY_AMT"].ToString() == String.Empty)
                        drInc["GRATUITY_AMT"] = 0;
                    if (drInc["NOTICEPAY_AMT"].ToString() == String.Empty)
                        drInc["NOTICEPAY_AMT"] = 0;
                    if (drInc["EX_GRATIA_AMT"].ToString() == String.Empty)
                        drInc["EX_GRATIA_AMT"] = 0;
                    if (drInc["OTHERS_AMT"].ToString() == String.Empty)
                        drInc["OTHERS_AMT"] = 0;
                    if (drInc["COMMISSIONAMT"].ToString() == String.Empty)
                        drInc["COMMISSIONAMT"] = 0;
                    if (drInc["EREXCESSVOL"].ToString() == String.Empty)
                        drInc["EREXCESSVOL"] = 0;
                    if (drInc["PENSIONAMT"].ToString() == String.Empty)
                        drInc["PENSIONAMT"] = 0;
                    if (drInc["TRANSAMT"].ToString() == String.Empty)
                        drInc["TRANSAMT"] = 0;
                    if (drInc["ENTERAMT"].ToString() == String.Empty)
                        drInc["ENTERAMT"] = 0;
                    if (drInc["OTHERAMT"].ToString() == String.Empty)
                        drInc["OTHERAMT"] = 0;
                    if (drInc["ACCRUED_2"].ToString() == String.Empty)
                        drInc["ACCRUED_2"] = 0;
                    if (drInc["FUND_PAID_EMPLOYER"].ToString() == String.Empty)
                        drInc["FUND_PAID_EMPLOYER"] = 0;
                    if (drInc["AG"].ToString() == String.Empty)
                        drInc["AG"] = 0;
                    if (drInc["GROSSWAGE"].ToString() == String.Empty)
                        drInc["GROSSWAGE"] = 0;
                    if (drInc["BONUS"].ToString() == String.Empty)
                        drInc["BONUS"] = 0;
                    if (drInc["DIRECTORFEE"].ToString() == String.Empty)
                        drInc["DIRECTORFEE"] = 0;
                    if (drInc["PROFIT"].ToString() == String.Empty)
                        drInc["PROFIT"] = 0;
                    if (drInc["EXEMPT_INCOME"].ToString() == String.Empty)
                        drInc["EXEMPT_INCOME"] = 0;
                    // Sums 18 columns and leaves out COMPENSATION_AMT. Amounts that cancel, such
                    // as 500 and -500, also give 0 and remove the employee. Employees with no
                    // income row are never removed, as only income rows are scanned.
                    if (Convert.ToDouble(drInc["GRATUITY_AMT"]) + Convert.ToDouble(drInc["NOTICEPAY_AMT"]) + Convert.ToDouble(drInc["EX_GRATIA_AMT"]) + Convert.ToDouble(drInc["OTHERS_AMT"])
                        + Convert.ToDouble(drInc["COMMISSIONAMT"]) + Convert.ToDouble(drInc["EREXCESSVOL"]) + Convert.ToDouble(drInc["PENSIONAMT"]) + Convert.ToDouble(drInc["TRANSAMT"]) + Convert.ToDouble(drInc["ENTERAMT"]) + Convert.ToDouble(drInc["OTHERAMT"]) + Convert.ToDouble(drInc["ACCRUED_2"]) + Convert.ToDouble(drInc["FUND_PAID_EMPLOYER"]) + Convert.ToDouble(drInc["AG"]) + Convert.ToDouble(drInc["GROSSWAGE"]) + Convert.ToDouble(drInc["BONUS"]) + Convert.ToDouble(drInc["PROFIT"]) + Convert.ToDouble(drInc["EXEMPT_INCOME"]) + Convert.ToDouble(drInc["DIRECTORFEE"]) == 0)
                    {
                        // The income EMP_NO is trimmed before matching, and every employee row
                        // with that number is queued.
                        DataRow[] drEmp = dtEmployee.Select("EMP_NO='" + drInc["EMP_NO"].ToString().Trim() + "'");
                        if (drEmp.Length > 0)
                        {
                            for (int x = 0; x < drEmp.Length; x++)
                            {
                               
                                    dRows.Add(drEmp[x]);
                                
                            }
                        }
                    }
                }
                // Removal runs after the scan, and removed rows are detached rather than marked
                // Deleted.
                if (dRows.Count > 0)
                {
                    foreach (DataRow dRow in dRows)
                    {
                        dtEmployee.Rows.Remove(dRow);
                    }
                }
                
            }

            // At this point bResult holds the success of the address query.
            return bResult;
        }

        /// <summary>
        /// Fills dtHeader from IR8APARA joined with the company, its country link and a type C
        /// address, for item.sYear. Returns false with sErrMsg set on query failure. When the query
        /// finds nothing, dtHeader is left as a new empty table with no columns and true is
        /// returned.
        /// </summary>
        public bool GeteSubmissionHeader(ref DbConnect DbConn,bool bWithTrans,CommonClass item,ref DataTable dtHeader)
        {
            // Convert.ToInt32 throws if sYear is not numeric. For MCO years of 2017 or later, the
            // company is matched by item.sRCBNo, IR8APARA.CO_REG must equal it, and only the TOP 1
            // row is kept; e.g. year 2016 takes the other branch even for MCO.
            if (item.IsMcoVersion && Convert.ToInt32(item.sYear) >= 2017)
            {
                sSQL = @"
 SELECT TOP 1 I.COMPANY_TYPE,I.[YEAR],I.PAYER_ID,I.AUTHORISED_PERSON,I.DESIGNATION,I.EMAIL_ADDR,I.TELNO,
 C.REGISTRATIONNUMBER,C.COMPANYNAME,I.TELNO AS PHONENUMBER,I.COMM_PAYMENT,[1998_BONUS_DECLARED],I.ERIS_DATE 
 FROM IR8APARA I,COMPANIES C, COMPANIES_COUNTRIES CC,ADDRESSES A
 WHERE  C.COMPANYCODE = CC.COMPANYCODE
 AND C.COMPANYCODE = A.COMPANYCODE
 AND A.ADDRESSTYPE = 'C'
 AND I.[YEAR]='" + EscapeSqlValue(item.sYear) + @"'
 AND C.RegistrationNumber='" + EscapeSqlValue(item.sRCBNo) +@"'
 AND CC.COUNTRY = '" + EscapeSqlValue(item.sCountryName) + @"'
 AND I.CO_REG = C.RegistrationNumber";
            }
            else
            {
                // Matches by company code with no TOP 1. IR8APARA rows are tied only by year here,
                // so several rows can come back, and so can several type C addresses for the
                // company.
                sSQL = @"
 SELECT I.COMPANY_TYPE,I.[YEAR],I.PAYER_ID,I.AUTHORISED_PERSON,I.DESIGNATION,I.EMAIL_ADDR,I.TELNO,
 C.REGISTRATIONNUMBER,C.COMPANYNAME,I.TELNO AS PHONENUMBER,I.COMM_PAYMENT,[1998_BONUS_DECLARED],I.ERIS_DATE 
 FROM IR8APARA I,COMPANIES C, COMPANIES_COUNTRIES CC,ADDRESSES A
 WHERE  C.COMPANYCODE = CC.COMPANYCODE
 AND C.COMPANYCODE = A.COMPANYCODE
 AND A.ADDRESSTYPE = 'C'
 AND I.[YEAR]='" + EscapeSqlValue(item.sYear) + @"'
 AND C.COMPANYCODE='" + EscapeSqlValue(item.sCompanyCode) + @"'
 AND CC.COUNTRY = '" + EscapeSqlValue(item.sCountryName) + @"'";
            }
             dtHeader = new DataTable();
             bResult = DbConn.OpenTable(sSQL, true, "tempHeader");
             if (!bResult)
             {
                 sErrMsg = DbConn.ErrMsg;
                 return bResult;
             }

             // Hands the table out only when it exists and has rows; dtHeader then refers to the
             // data set's own table, not a copy.
             if (DbConn.dbDataSet.Tables["tempHeader"] != null && DbConn.dbDataSet.Tables["tempHeader"].Rows.Count > 0)
             {
                 dtHeader = DbConn.dbDataSet.Tables["tempHeader"];
             }
             return bResult;
        }

    }
}
