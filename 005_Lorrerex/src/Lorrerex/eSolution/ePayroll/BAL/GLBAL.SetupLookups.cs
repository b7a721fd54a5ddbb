/*
 * Supplies setup lookups and helpers for the general-ledger code in GLBAL. Each loader builds a
 * SQL string, escaping text values through EscapeSqlLiteral, passes it with a fresh DataTable or
 * number to zo.FillTable or zo.ExecuteScalar, and returns what comes back. isValidRecord tests a
 * pay row against the tables from ALLOW_CODESETUP and GL_BONUCPFER_SETUP, so those two must be
 * loaded first. CalcAge and FltRound turn a year-and-month period into an age in years.
 * TransformData reshapes a result DataSet into the table an output code needs, either by pivoting
 * or by filtering through the source table's DefaultView.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, IGLBAL
    {
        /// <summary>
        /// Doubles each single quote so the text can sit inside a '...' literal, both in SQL and in
        /// a DataTable.Select filter, since both read '' as one quote; for example O'Neil becomes
        /// O''Neil.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        private DataTable GetCstDepComMappingFactor()
        {
            DataTable dtResult = new DataTable();
            // No filter: every mapping row comes back, ordered by cost centre code.
            string dtSqlStmt = "SELECT [COSTCENTRE_CODE],[DEPARTMENT_CODE],[COMPANY_CODE] FROM CST_DEP_COMPANYCODE_MAPPING_FACTOR ORDER BY COSTCENTRE_CODE ";
            zo.FillTable(dtSqlStmt, false, ref dtResult);
            return dtResult;
        }
        private DataTable BRAND_ALLOCATION_SETUP(Period period)
        {
            DataTable dtResult = new DataTable();
            // The period value is quoted and escaped, so only that period's rows come back,
            // ordered by category and then by brand.
            string dtSqlStmt = "select CATEGORY_CODE,BRAND_CODE,[PERCENT],PERIOD from BRAND_ALLOCATION_SETUP where PERIOD='" + EscapeSqlLiteral(period.Value) + "' Order By CATEGORY_CODE,BRAND_CODE ";
            zo.FillTable(dtSqlStmt, false, ref dtResult);
            return dtResult;
        }
        /// <summary>
        /// isValidRecord looks up ALLW_DED_CODE in this table to decide whether an O-flagged code
        /// passes under the OW rule.
        /// </summary>
        private DataTable GL_BONUCPFER_SETUP()
        {
            DataTable dtResult = new DataTable();
            string dtSqlStmt = "select ALLW_DED_CODE,GLCODE from GL_BONUCPFER_SETUP Order By ALLW_DED_CODE ";
            zo.FillTable(dtSqlStmt, false, ref dtResult);
            return dtResult;
        }
        private DataTable ALLOW_CODESETUP(Period period)
        {
            DataTable dtResult = new DataTable();
            // Keeps allowance codes for the period's year whose IS_FUND is O or A. It also keeps
            // VARAMT and VARCPFER whatever their flag. GROUP BY on both columns leaves one row per
            // code and flag pair.
            string dtSqlStmt = "SELECT ALLOW_CODE,IS_FUND FROM ALLOWNCE WHERE ALLOWNCE.[YEAR]='" + EscapeSqlLiteral(period.Year) + "' AND (IS_FUND IN ('O','A')  OR ( ALLOW_CODE IN ('VARAMT','VARCPFER')  ) ) group by ALLOW_CODE,IS_FUND ";
            zo.FillTable(dtSqlStmt, false, ref dtResult);
            return dtResult;
        }

        private DataTable GET_TOTALCPF(ReportUtility reportUtil, Period period, Query query, Cycle cycle)
        {
            DataTable dtResult = new DataTable();
            // Takes only TOTAL_CPF rows with a positive employee amount for the period.
            // reportUtil.EmpNo is placed inside IN (...), so it must already be a comma-separated
            // list in SQL form. cycle.sCycle sits inside one pair of quotes. Company, DepFrom,
            // XQuery and UQuery are appended verbatim after the CYCLE test, so each must be empty
            // or start its own AND clause.
            string dtSqlStmt = "select P.EMPCODE,EMPLOYEE.PR_APPROVE_DATE,EMPLOYEE.DOB,EMPLOYEE.FUND_LEVY,P.PERIOD,P.CYCLE,P.AMT_EE from EMPLOYEE,P_HTRX P where EMPLOYEE.EMP_NO=P.EMPCODE AND P.Period='" + EscapeSqlLiteral(period.Value) + "' and P.PAYCODE='TOTAL_CPF' and P.AMT_EE>0  AND EMPLOYEE.EMP_NO IN (" + reportUtil.EmpNo + ") AND CYCLE IN ('" + cycle.sCycle + "') " + reportUtil.Company + reportUtil.DepFrom + query.XQuery + query.UQuery + " order by EMPCODE,CYCLE";
           
            zo.FillTable(dtSqlStmt, false, ref dtResult);
            return dtResult;
        }
       
        /// <summary>
        /// Uses V1 to decide whether the row's PAYCODE counts. VARCPFER under O passes outright. OW
        /// passes a code flagged A, or a code flagged O that also appears in dtBONUCPFER. O and A
        /// each pass only codes with the same flag. Any other V1, or a code missing from
        /// dtAllowanceCode, gives false. Example: a code flagged O under OW with no dtBONUCPFER row
        /// returns false.
        /// </summary>
        private bool isValidRecord(DataRow dr, string V1, DataTable dtAllowanceCode, DataTable dtBONUCPFER)
        {
            bool isvalid = false;
            // The PAYCODE is trimmed and escaped before the lookup. Only the first matching row,
            // extractDafA[0], is read below.
            DataRow[] extractDafA = dtAllowanceCode.Select("ALLOW_CODE='" + EscapeSqlLiteral(dr["PAYCODE"].ToString().Trim()) + "' ");

            // This test comes first, so VARCPFER under O passes even if the allowance lookup found
            // nothing.
            if (dr["PAYCODE"].ToString().Trim() == "VARCPFER" && V1=="O")
            {
                isvalid = true;
            }
            else if (V1 == "OW")
            {

                if (extractDafA.Length > 0)
                {
                    if (extractDafA[0]["IS_FUND"].ToString().Trim() == "A") isvalid = true;
                    else if (extractDafA[0]["IS_FUND"].ToString().Trim() == "O")
                    {
                        // Second condition for O-flagged codes under OW: the code must also be
                        // listed in dtBONUCPFER.
                        DataRow[] extractDafBonuCpfer = dtBONUCPFER.Select("ALLW_DED_CODE='" + EscapeSqlLiteral(dr["PAYCODE"].ToString().Trim()) + "'");
                        if (extractDafBonuCpfer.Length > 0)
                        {
                            isvalid = true;
                        }
                    }

                }


            }
            else if (V1 == "O" && extractDafA.Length > 0 && extractDafA[0]["IS_FUND"].ToString().Trim() == "O")
            {
                isvalid = true;
            }
            else if (V1 == "A" && extractDafA.Length > 0 && extractDafA[0]["IS_FUND"].ToString().Trim() == "A")
            {
                isvalid = true;
            }


            return isvalid;

        }

        private DataTable GL_PROVISION_TARGET_SETUP()
        {
            DataTable dtsetup = new DataTable();
            // One target row per employee, ordered by EMPCODE.
            string dtSqlStmt = "select EMPCODE,TARGET_AMOUNT,TB_QUANTUM from GL_PROVISION_TARGET_SETUP Order By EMPCODE ";
            zo.FillTable(dtSqlStmt, false, ref dtsetup);
            return dtsetup;
        }
        private DataTable GL_PROVISION_VARIABLE_SETUP()
        {
            DataTable dtsetup = new DataTable();
            // Variable quantum per job grade and location pair, ordered by both codes.
            string dtSqlStmt = "select JOBGRADE_CODE,LOCATION_CODE,VB_QUANTUM from GL_PROVISION_VARIABLE_SETUP Order By JOBGRADE_CODE,LOCATION_CODE ";
            zo.FillTable(dtSqlStmt, false, ref dtsetup);
            return dtsetup;
        }

        /// <summary>
        /// period.Value is inserted without quotes, so it must render as a numeric SQL literal.
        /// EMPLOYER_MAX is cast to DECIMAL(18,2), with NULL turned into 0, read into a double and
        /// converted back to decimal.
        /// </summary>
        private decimal CPFEMPER_PERCENT(string EmpNo, Period period)
        {
            double erld = 0;
            string strSql = "select TOP 1 Convert(DECIMAL(18, 2), ISNULL(EMPLOYER_MAX, 0))  from dbo.[GET_CPFPERCENT_EMPEEER] ('" + EscapeSqlLiteral(EmpNo) + "'," + period.Value + ") ";
            zo.ExecuteScalar(strSql, true, ref erld);
            return Convert.ToDecimal(erld);
        }
        /// <summary>
        /// Same call as CPFEMPER_PERCENT, but it reads EMPLOYEE_MAX instead of EMPLOYER_MAX.
        /// </summary>
        private decimal CPFEMPEE_PERCENT(string EmpNo, Period period)
        {
            double erldee = 0;
            string strSql = "select TOP 1 Convert(DECIMAL(18, 2), ISNULL(EMPLOYEE_MAX, 0))  from dbo.[GET_CPFPERCENT_EMPEEER] ('" + EscapeSqlLiteral(EmpNo) + "'," + period.Value + ") ";
            zo.ExecuteScalar(strSql, true, ref erldee);
            return Convert.ToDecimal(erldee);
        }
        /// <summary>
        /// Loads the statutory setup for the period and keeps only the first entry's HRDP and
        /// MAXSALARY, in SDF_PERCENT and SDF_MAX_SALARY. It must run before any code that reads
        /// those members. An empty list makes lStatutory[0] throw ArgumentOutOfRangeException.
        /// </summary>
        private void SetSDFSetup(AccessToken accessToken,string period)
        {
            StatutoryBAL statutoryBAL = new StatutoryBAL();
            List<Statutory> lStatutory = statutoryBAL.LoadSDF(accessToken,period);

            Statutory statutory = lStatutory[0];
            SDF_PERCENT =(decimal)statutory.HRDP;
            SDF_MAX_SALARY = (decimal)statutory.MAXSALARY;
        }

        private DataTable GetCPFNEW2Byyear(Period period)
        {
            DataTable dt = new DataTable();
            // Every column of CPFNEW2 for the period's year, year quoted and escaped.
            string SQLSTMT = "select * from CPFNEW2 where [YEAR]='" + EscapeSqlLiteral(period.Year) + "'";
            zo.FillTable(SQLSTMT, false, ref dt);
            return dt;
        }
        /// <summary>
        /// Counts the months between the birth month and the period's month, divides by 12 and
        /// rounds to two places through FltRound. LogOnPeriod must start with a four-digit year
        /// followed by a two-digit month, or Substring or Int32.Parse throws. Example: dDate 15 Jul
        /// 1990 and period 202403 give (3 + 2024*12) - (1990*12 + 7) = 24291 - 23887 = 404 months,
        /// so the result is FltRound(33.666..., 2).
        /// </summary>
        public double CalcAge(DateTime dDate, string LogOnPeriod)
        {
            int year;
            int month;
            int day;
            double age = 0;
            year = dDate.Year;
            month = dDate.Month;
            day = dDate.Day;

            //TO calc employee age based on frequency of pay (MONTH/CYCLE/DAY)
            //In this case we calc based on month.

            age = Int32.Parse(LogOnPeriod.Substring(4, 2)) + (Int32.Parse(LogOnPeriod.Substring(0, 4)) * 12) - ((year * 12) + month);
            return FltRound(age / 12, 2);

        }
        /// <summary>
        /// Scales P by IntPow10(Decimals) and splits off the fractional part D of the scaled value.
        /// On the formatted scaled value S it applies Math.Ceiling when D is at least 0.5 and
        /// Math.Floor otherwise, then divides back by the same factor. A scaled value outside the
        /// Int64 range makes Convert.ToInt64 throw OverflowException.
        /// </summary>
        public double FltRound(double P, int Decimals)
        {
            //--- Rounding The Value of the Number By pass param value to the function or property Decimal
            long rld;
            double TP;
            double D;
            string S;
            long tI64;
            string fmt = "0";
            if (Decimals > 0)
            {
                fmt += ".";
                fmt.PadRight(Decimals, '0');
            }

            rld = IntPow10(Decimals);
            TP = P * rld;
            tI64 = System.Convert.ToInt64(Math.Floor(TP));
            D = TP - tI64;
            D = Convert.ToDouble(string.Format("{0:" + fmt + "}", D));
            S = string.Format("{0:" + fmt + "}", TP);
            if (D >= 0.5)
                TP = Math.Ceiling(Double.Parse(S));
            else
                TP = Math.Floor(Double.Parse(S));

            TP = TP / rld;
            // A result within FLTZERO of zero becomes exactly 0, so tiny residues and negative
            // zero come out as plain 0.
            if (FltEqualZero(TP))
                TP = 0;
            return TP;
        }

        public bool FltEqualZero(double P)
        {
            // The bounds are strict, so a value of exactly plus or minus FLTZERO counts as
            // nonzero.
            return ((P > -FLTZERO) && (P < FLTZERO));
        }
        private DataTable GL_DimensionCode_Mapping()
        {
            DataTable dtresult = new DataTable();
            // Maps each department, category and cost centre triple to its dimension codes and the
            // IS_FUNDING flag.
            string dtSqlStmt = "select DEPARTMENT_CODE,CATEGORY_CODE,COSTCENTRE_CODE,DIM6_DEPT_CODE,DIM1_COSTCENTRE_CODE,DIM2_ACTIVITY_CODE,DIM3_FUND_CODE,IS_FUNDING from GL_DimensionCode_MAPPING Order By DEPARTMENT_CODE,CATEGORY_CODE,COSTCENTRE_CODE ";
            zo.FillTable(dtSqlStmt, false, ref dtresult);
            return dtresult;
        }
        /// <summary>
        /// Builds the output table for one export code from dsSource. The code is upper-cased, so
        /// debit and DEBIT both match. A null or unrecognised code matches no case, and the new
        /// empty table named targetDbName is returned.
        /// </summary>
        public DataTable TransformData(DataSet dsSource, string targetDbName, string code)
        {
            DataTable rst = null;
            DataTable dtWorking = new DataTable(targetDbName);
            switch (!string.IsNullOrEmpty(code) ? code.ToUpper() : code)
            {
                case "DEBIT":
                    rst = dsSource.Tables["Result"];
                    // Each row becomes its department pair, a GLCodeDesc(GLCode) label and its
                    // ShowDebit. The first lambda picks the label, the second the department pair,
                    // and the third sums ShowDebit over each group. Field<decimal> throws
                    // InvalidCastException if ShowDebit is DBNull.
                    dtWorking = rst.AsEnumerable().Select(x => new
                    {
                        Department = x.Field<string>("DEPARTMENT"),
                        Department_Desc = x.Field<string>("DEPARTMENT_DESC"),
                        GLCode = x.Field<string>("GLCodeDesc") + "(" + x.Field<string>("GLCode") + ")" ,
                        ShowDebit = x.Field<decimal>("ShowDebit"),
                    })
                    .ToPivotTable(
                        item => item.GLCode,
                        item => new { item.Department, item.Department_Desc },
                        items => items.Any() ? items.Sum(x => x.ShowDebit) : 0
                    );
                    // The pivoted table is renamed so callers find it under targetDbName.
                    dtWorking.TableName = targetDbName;
                    return dtWorking;
                case "CREDIT":
                    rst = dsSource.Tables["Result"];
                    // Same pivot as DEBIT, but the groups sum ShowCredit.
                    dtWorking = rst.AsEnumerable().Select(x => new
                    {
                        Department = x.Field<string>("DEPARTMENT"),
                        Department_Desc = x.Field<string>("DEPARTMENT_DESC"),
                        GLCode = x.Field<string>("GLCodeDesc") + "(" + x.Field<string>("GLCode") + ")",
                        ShowCredit = x.Field<decimal>("ShowCredit"),
                    })
                    .ToPivotTable(
                        item => item.GLCode,
                        item => new { item.Department, item.Department_Desc },
                        items => items.Any() ? items.Sum(x => x.ShowCredit) : 0
                    );
                    dtWorking.TableName = targetDbName;
                    return dtWorking;
                case "SUMMARY":
                    rst = dsSource.Tables["Result"];
                    // Rows fall into two keys: Debit when Debit_Credit is D, and Credit for any
                    // other value, null included. Each group sums ShowDebit for D rows and
                    // ShowCredit for the rest. Example: one department with a D row of 100 and a C
                    // row of 40 gives Debit 100 and Credit 40.
                    dtWorking = rst.AsEnumerable().Select(x => new
                    {
                        Debit_Credit = x.Field<string>("Debit_Credit"),
                        Department = x.Field<string>("DEPARTMENT"),
                        Department_Desc = x.Field<string>("DEPARTMENT_DESC"),
                        GLCode = x.Field<string>("GLCodeDesc") + "(" + x.Field<string>("GLCode") + ")",
                        ShowDebit = x.Field<decimal>("ShowDebit"),
                        ShowCredit = x.Field<decimal>("ShowCredit"),
                    })
                    .ToPivotTable(
                        item => (item.Debit_Credit == "D") ? "Debit" : "Credit",
                        item => new { item.Department, item.Department_Desc },
                        items => items.Any() ? items.Sum(x => x.Debit_Credit == "D" ? x.ShowDebit : x.ShowCredit) : 0
                    );

                    dtWorking.TableName = targetDbName;
                    return dtWorking;

                case "SGDSAL":
                    rst = dsSource.Tables["Result"];
                    // RowFilter and Sort are set on the source table's own DefaultView, so they
                    // stay on dsSource after the call. ToTable copies only the rows that pass,
                    // here SGD contracts ordered by Debit_Credit.
                    rst.DefaultView.RowFilter = "CONTRACT_CURRENCY = 'SGD'";
                    rst.DefaultView.Sort = "Debit_Credit";
                    dtWorking = rst.DefaultView.ToTable();
                    dtWorking.TableName = targetDbName;
                    return dtWorking;
                case "USDSAL":
                    rst = dsSource.Tables["Result"];
                    rst.DefaultView.RowFilter = "CONTRACT_CURRENCY = 'USD'";
                    rst.DefaultView.Sort = "Debit_Credit";
                    dtWorking = rst.DefaultView.ToTable();
                    dtWorking.TableName = targetDbName;
                    return dtWorking;

                case "SGDPC":
                    // Reads Result2 instead of Result, keeping SGD contracts ordered by employee
                    // code.
                    rst = dsSource.Tables["Result2"];
                    rst.DefaultView.RowFilter = "CONTRACT_CURRENCY = 'SGD'";
                    rst.DefaultView.Sort = "EMPCODE";
                    dtWorking = rst.DefaultView.ToTable();
                    dtWorking.TableName = targetDbName;
                    return dtWorking;
                case "USDPC":
                    rst = dsSource.Tables["Result2"];
                    rst.DefaultView.RowFilter = "CONTRACT_CURRENCY = 'USD'";
                    rst.DefaultView.Sort = "EMPCODE";
                    dtWorking = rst.DefaultView.ToTable();
                    dtWorking.TableName = targetDbName;
                    return dtWorking;



                case "PAYROLL":
                case "BONUACCRU":
                case "ANNUACCRU":
                    rst = dsSource.Tables["Result"];
                    // Clears any RowFilter left by an earlier call on this table so every row is
                    // copied. A Sort set earlier, for example by SGDSAL, stays on the view and
                    // still orders the copy.
                    rst.DefaultView.RowFilter = string.Empty;
                    dtWorking = rst.DefaultView.ToTable();
                    dtWorking.TableName = targetDbName;
                    return dtWorking;

                case "PAYROLLS":
                case "BONUACCRUS":
                case "ANNUACCRUS":
                    rst = dsSource.Tables["Result"];
                    // Keeps rows whose CurrencyType is SINGLE. Sort is not reset here either.
                    rst.DefaultView.RowFilter = "CurrencyType = 'SINGLE'";
                    dtWorking = rst.DefaultView.ToTable();
                    dtWorking.TableName = targetDbName;
                    return dtWorking;
                case "PAYROLLM":
                case "BONUACCRUM":
                case "ANNUACCRUM":
                    rst = dsSource.Tables["Result"];
                    // Keeps rows whose CurrencyType is MULTI, with any earlier Sort still applied.
                    rst.DefaultView.RowFilter = "CurrencyType = 'MULTI'";
                    dtWorking = rst.DefaultView.ToTable();
                    dtWorking.TableName = targetDbName;
                    return dtWorking;
            }
            // Reached only when no case matched, returning the empty table named targetDbName.
            return dtWorking;
        }
    }
}
