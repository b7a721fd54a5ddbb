/*
 * Builds the data behind a pay history report. UpdateRecord adds one pay item's amount to an
 * amount column and to a running total. It finds the target row by a key chosen from the grouping
 * code in Printby, and calls InsertPaymentTable when no row matches. OpenEmpTable builds an
 * employee query from the profile's filters and from fragments held in the web session, loads it
 * into the connection's data set under the given table name, then appends occupation descriptions
 * row by row. GETDEPARTMENT reads a department from pay transaction history for one company and
 * employee.
 */
using System;
using System.Web;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Linq;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayhistoryAdapter
    {   
        /// <summary>
        /// The table's primary key must match the key array built for the Printby code. That is
        /// three values (employee, company, pay code) for "E" and two for "D", "C" and "Y".
        /// Rows.Find throws if the table has no primary key or the value count differs. A Printby
        /// outside these four codes leaves the table unchanged.
        /// </summary>
        public void UpdateRecord(PayhisProfileItem itmPayhisProfile, DataTable dts, int iColumn, Boolean isGrpByCompany)
        {
            
            // Without company grouping, the three-argument overload does the work and the code
            // below is skipped.
            if (!isGrpByCompany) UpdateRecord(itmPayhisProfile, dts,iColumn);
            else
            {
                // iColumn picks which amount column receives the item, e.g. 3 targets "AMOUNT3".
                string columnName = "AMOUNT" + iColumn.ToString();
                // The four Printby tests are separate ifs, but each compares against a different
                // code, so at most one branch runs per call.
                if ((Convert.ToString(itmPayhisProfile.Printby) == "E"))
                {

                    String PayCode = String.Empty;
                    String Company = String.Empty;

                    PayCode = itmPayhisProfile.PAYCODE_SORT.Trim();
                    Company = itmPayhisProfile.Company.Trim();
                    // Key order must follow the primary key's column order: employee number,
                    // trimmed company, trimmed sort pay code.
                    object[] key = { itmPayhisProfile.EmpNo,  Company, PayCode,};

                    DataRow dr = dts.Rows.Find(key);
                    if (dr != null)
                    {
                        // A blank cell counts as zero; e.g. an empty AMOUNT2 plus an item amount
                        // of 150 stores 150. Non-numeric text makes Double.Parse throw a
                        // FormatException.
                        double amt = (dr[columnName].ToString().Trim() == "" ? 0 : Double.Parse(dr[columnName].ToString().Trim()));
                        dr[columnName] = amt + itmPayhisProfile.Amount;

                        // TAMOUNT accumulates across all columns; e.g. 400 already stored plus 150
                        // becomes 550.
                        double tamt = (dr["TAMOUNT"].ToString().Trim() == "" ? 0 : Double.Parse(dr["TAMOUNT"].ToString().Trim()));
                        dr["TAMOUNT"] = tamt + itmPayhisProfile.Amount;
                        // TRANSTYPE and INTSORT are overwritten rather than accumulated, so the
                        // last item merged into a row sets them.
                        dr["TRANSTYPE"] = itmPayhisProfile.Transtype;
                        dr["INTSORT"] = itmPayhisProfile.INTSORT;
                    }
                    else
                        InsertPaymentTable(itmPayhisProfile, dts, iColumn);
                }//if (Convert.ToString(itmPayhisProfile.Printby) == "E")

                if ((Convert.ToString(itmPayhisProfile.Printby) == "D"))
                {
                    String PayCode = String.Empty;

                    PayCode = itmPayhisProfile.PAYCODE_SORT.Trim();
                    // Department grouping keys only on the department and pay code, so all
                    // employees in one department merge into a single row per pay code.
                    object[] key = { itmPayhisProfile.DepFrom, PayCode };

                    DataRow dr = dts.Rows.Find(key);
                    if (dr != null)
                    {
                        double amt = (dr[columnName].ToString().Trim() == "" ? 0 : Double.Parse(dr[columnName].ToString().Trim()));
                        dr[columnName] = amt + itmPayhisProfile.Amount;

                        double tamt = (dr["TAMOUNT"].ToString().Trim() == "" ? 0 : Double.Parse(dr["TAMOUNT"].ToString().Trim()));
                        dr["TAMOUNT"] = tamt + itmPayhisProfile.Amount;
                        dr["TRANSTYPE"] = itmPayhisProfile.Transtype;
                        dr["INTSORT"] = itmPayhisProfile.INTSORT;
                    }
                    else
                        InsertPaymentTable(itmPayhisProfile, dts, iColumn);
                }//if (Convert.ToString(itmPayhisProfile.Printby) == "D")

                if ((Convert.ToString(itmPayhisProfile.Printby) == "C"))
                {
                    String PayCode = String.Empty;

                    PayCode = itmPayhisProfile.PAYCODE_SORT.Trim();
                    // Cost centre grouping merges every employee of a cost centre into one row per
                    // pay code.
                    object[] key = { itmPayhisProfile.CostcentreFrom, PayCode };

                    DataRow dr = dts.Rows.Find(key);
                    if (dr != null)
                    {
                        double amt = (dr[columnName].ToString().Trim() == "" ? 0 : Double.Parse(dr[columnName].ToString().Trim()));
                        dr[columnName] = amt + itmPayhisProfile.Amount;

                        double tamt = (dr["TAMOUNT"].ToString().Trim() == "" ? 0 : Double.Parse(dr["TAMOUNT"].ToString().Trim()));
                        dr["TAMOUNT"] = tamt + itmPayhisProfile.Amount;
                        dr["TRANSTYPE"] = itmPayhisProfile.Transtype;
                        dr["INTSORT"] = itmPayhisProfile.INTSORT;
                    }
                    else
                        InsertPaymentTable(itmPayhisProfile, dts, iColumn);
                }//if (Convert.ToString(itmPayhisProfile.Printby) == "C")


                if ((Convert.ToString(itmPayhisProfile.Printby) == "Y"))
                {
                    String PayCode = String.Empty;
                    

                    PayCode = itmPayhisProfile.PAYCODE_SORT.Trim();
                    
                    // Company is used as given here, not trimmed as in the "E" branch, so it must
                    // equal the stored key value exactly.
                    object[] key = { itmPayhisProfile.Company, PayCode };

                    DataRow dr = dts.Rows.Find(key);
                    if (dr != null)
                    {
                        double amt = (dr[columnName].ToString().Trim() == "" ? 0 : Double.Parse(dr[columnName].ToString().Trim()));
                        dr[columnName] = amt + itmPayhisProfile.Amount;

                        double tamt = (dr["TAMOUNT"].ToString().Trim() == "" ? 0 : Double.Parse(dr["TAMOUNT"].ToString().Trim()));
                        dr["TAMOUNT"] = tamt + itmPayhisProfile.Amount;
                        dr["TRANSTYPE"] = itmPayhisProfile.Transtype;
                        dr["INTSORT"] = itmPayhisProfile.INTSORT;
                    }
                    else
                        InsertPaymentTable(itmPayhisProfile, dts, iColumn);
                }//if (Convert.ToString(itmPayhisProfile.Printby) == "Y")
            }//if(!isGrpByCompany)
        }//public void UpdateRecord(PayhisProfileItem itmPayhisProfile, DataTable dts, int iColumn, Boolean isGrpByCompany)

         /// <summary>
         /// Returns the status from MultiCurrencyHelper.OpenTable and copies DbConn.ErrMsg into
         /// ErrMsg when it fails.
         /// </summary>
         public bool OpenEmpTable(ref DbConnect DbConn,bool bWithTrans, string sTableName, PayhisProfileItem itemPayhis)
        {
            string sQuery;

            // For Malaysia the query adds per-employee sums of TAXCAL_F tax fields for the period
            // made from the first four characters of PeriodFrom plus "00". For example, "202403"
            // gives "202400". Substring throws if PeriodFrom is shorter than four characters, but
            // only in that branch. Dates use SQL Server style 103, day/month/year.
            sQuery = "select rtrim(EMPLOYEE.EMP_NO)EMP_NO,rtrim(EMPLOYEE.EMP_NAME)EMP_NAME,convert(varchar(12),EMPLOYEE.TERMINATION_DATE,103)TERMINATIONDATE," +
                        "convert(varchar(12),EMPLOYEE.DOB,103)DOB,FUND_LEVY,convert(varchar(12),EMPLOYEE.HIRED_DATE,103)HIRED_DATE,B.PAY_EFFECTIVE_DATE," +
                        "rtrim(B.DEPARTMENT)DEPARTMENT,B.OCCUPATION,B.COMPANYCODE,(SELECT COMPANYNAME FROM Companies WHERE B.COMPANYCODE=CompanyCode) AS COMPANYNAME," +
                        "rtrim(C.[DESC]) [CODEDESC]" +
                        (PayrollSession.Country == "MALAYSIA" ? ",ISNULL(C1,0) C1,ISNULL(C3,0) C3,ISNULL(C4,0) C4,ISNULL(C5,0) C5,ISNULL(Travel,0) Travel,ISNULL(Childcare,0) Childcare,ISNULL(Goods,0) [Goods],ISNULL(Awards,0) [Awards],ISNULL(Passage,0) [Passage], (SELECT ISNULL(SOCSO_CLASS, '') AS SOCSO_CLASS FROM dbo.EMP_PAYITEM_MY WHERE EMP_NO = EMPLOYEE.EMP_NO) AS [SocsoClass]\r\n" : "") +
                        "from EMPLOYEE,EMP_PROS B " +
                        "left outer join CODE C on B.DEPARTMENT=C.CODE and C.CATEGORY='DEP' " +
                        (PayrollSession.Country == "MALAYSIA" ? "left outer join (\r\n" +
                        "select EMPCODE,SUM(isnull([C1],0))[C1],SUM(isnull([C3],0))[C3],SUM(isnull([C4],0))[C4],SUM(isnull([C5],0))[C5],\r\n" +
                        "       SUM(isnull([Travel],0))[Travel],SUM(isnull([Childcare],0))[Childcare],SUM(isnull([Goods],0))[Goods],SUM(isnull([Awards],0))[Awards],SUM(isnull([Passage],0))[Passage]\r\n" +
                        "from(\r\n" +
                        "    select EMPCODE,PERIOD,CYCLE,\r\n" +
                        "           TAX_WAGE [C1],EPF_RELIEF [C3],CUR_ZAKAT_AMT [C4],NETT_TAX_AMT [C5],P02 [Travel],P04 [Childcare],P05 [Goods],P06 [Awards],P07 [Passage]\r\n" +
                        "    from TAXCAL_F\r\n" +
                        "    where PERIOD = '" + EscapeSqlLiteral(itemPayhis.PeriodFrom.Substring(0,4)) + "00'\r\n" +
                        "    and CYCLE in('" + EscapeListValues(itemPayhis.Cycle) + "')\r\n" +
                        "    )a group by EMPCODE\r\n" +
                        ")TAXCAL_F on TAXCAL_F.EMPCODE=B.EMP_NO " : "") +
                        "where EMPLOYEE.EMP_NO=B.EMP_NO ";

            // Both bounds give BETWEEN, one bound gives >= or <=, and two empty bounds add no
            // employee filter.
            if (itemPayhis.Printby.Trim() == "E")
            {
                if (itemPayhis.EmpNoFrom != "" && itemPayhis.EmpNoTo != "") sQuery += "and EMPLOYEE.EMP_NO between '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' and  '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' ";
                if (itemPayhis.EmpNoFrom != "" && itemPayhis.EmpNoTo == "") sQuery += "and EMPLOYEE.EMP_NO >= '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' ";
                if (itemPayhis.EmpNoFrom == "" && itemPayhis.EmpNoTo != "") sQuery += "and EMPLOYEE.EMP_NO <= '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' ";
            }

            if (itemPayhis.Printby.Trim() == "D")
            {
                // Equal bounds give a single equality test. Otherwise the session value
                // "PayHistory_Department" is inserted verbatim as the IN list, so it must already
                // be a quoted, comma-separated list. A missing session entry throws on ToString.
                if (itemPayhis.DepFrom.Trim() == itemPayhis.DepTo.Trim())
                {
                    sQuery += " and EMPLOYEE.DEPARTMENT_CODE='" + EscapeSqlLiteral(itemPayhis.DepFrom) + "' ";
                }
                else
                {
                    string strTMPDEP = System.Web.HttpContext.Current.Session["PayHistory_Department"].ToString();
                    sQuery += " and EMPLOYEE.DEPARTMENT_CODE IN (" + strTMPDEP + ") ";
                }
            }

            if (itemPayhis.Printby.Trim() == "C")
            {
                // Same rule as departments, using the session value "PayHistory_CostCentre" as the
                // IN list.
                if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                {
                    sQuery += " and EMPLOYEE.COST_CENTRE_CODE='" + EscapeSqlLiteral(itemPayhis.CostcentreFrom) + "' ";
                }
                else
                {
                    string strTMPCOST = System.Web.HttpContext.Current.Session["PayHistory_CostCentre"].ToString();
                    sQuery += " and EMPLOYEE.COST_CENTRE_CODE IN (" + strTMPCOST + ") ";
                }
            }

            // SIsWageHIde "Y" limits the result to employees whose number is empty. "Q" excludes
            // employees matched by the WQUERY condition, which follows "EMP_NO<>''" and so must
            // begin with its own connector.
            string Security = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SIsWageHIde;
            string WQUERY = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).WQUERY;
            if (Security == "Y")
            {
                sQuery += " and EMPLOYEE.EMP_NO='' ";
            }
            if (Security == "Q")
            {
                sQuery += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }

            // The global, XQuery and QueryParamEMP fragments are appended as raw SQL after the
            // WHERE conditions, so each must start with its own connector.
            EMSGlobal objemglb = new EMSGlobal();
            string sSql = objemglb.EmsGlobalQuery();
            sQuery += sSql;


            if (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery != "")
                sQuery += ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery;

            if (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).QueryParamEMP != "")
                sQuery += ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).QueryParamEMP;

            // ExcludeIR21 "1" drops employees flagged IR21='1' in EMPMISC.
            if(itemPayhis.ExcludeIR21 == "1")
                sQuery += "\r\n"+" and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPMISC where IR21='1')";

            // Keeps only each employee's non-deleted EMP_PROS row with the highest CAREERID,
            // giving one row per employee. This clause must stay last because it carries the ORDER
            // BY.
            sQuery += " and CAREERID = (select top 1 CAREERID from EMP_PROS where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and IS_DELETE=0 order by CAREERID desc) order by EMPLOYEE.EMP_NO ";

            // The loop reads the table that OpenTable filled under sTableName and runs regardless
            // of bStatus.
            bool bStatus = MultiCurrencyHelper.OpenTable(DbConn, sQuery, bWithTrans, sTableName);
            for (int intctr = 0; intctr < DbConn.dbDataSet.Tables[sTableName].Rows.Count; intctr++)
            {
                DataRow dr = DbConn.dbDataSet.Tables[sTableName].Rows[intctr];
                // One GetDescription call per row; e.g. code "ENG" with description "Engineer"
                // becomes "ENG(Engineer)", and an empty description leaves the trimmed code.
                string OccCd = adpCompany.GetDescription(ref DbConn, bWithTrans, dr["OCCUPATION"].ToString().Trim(), "OCU");
                dr["OCCUPATION"] = (OccCd == "") ? dr["OCCUPATION"].ToString().Trim() : dr["OCCUPATION"].ToString().Trim()+"("+OccCd+")";
            }

            if (!bStatus) ErrMsg = DbConn.ErrMsg;

            return bStatus;
        }
        
        /// <summary>
        /// Ranks P_HTRX rows per employee by PERIOD, newest first, within the company and the
        /// PeriodFrom to PeriodTo range. Only company, employee, department and period groups
        /// occurring more than once are kept. The department of the newest kept row is returned.
        /// </summary>
        public string GETDEPARTMENT(string com, string emp, ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhis)
        {
            String sRet = String.Empty;
            string sQuery = ";WITH TEMP AS\r\n" +
                            " (SELECT DEPARTMENT, COMPANY, EMPCODE, PERIOD,\r\n" +
                            " ROW_NUMBER() OVER(PARTITION BY EMPCODE ORDER BY PERIOD DESC) AS RN FROM P_HTRX WHERE COMPANY = '" + EscapeSqlLiteral(com) + "' AND\r\n" +
                            " EMPCODE IN('" + EscapeSqlLiteral(emp) + "') AND PERIOD BETWEEN '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "'\r\n" +
                            " GROUP BY COMPANY, EMPCODE, DEPARTMENT, PERIOD\r\n" +
                            " HAVING COUNT(*) > 1)\r\n" +
                            " SELECT * FROM TEMP WHERE RN = 1";

            DataTable DT = new DataTable();
            DbConn.FillTable(sQuery, bWithTrans, ref DT);

            // Any later row overwrites sRet, so the last row wins. With no rows the method returns
            // an empty string.
            foreach(DataRow dr in DT.Rows)
                sRet = dr["DEPARTMENT"].ToString().Trim();

            return sRet;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a SQL string literal, e.g. O'Neil
        /// becomes O''Neil. Null is returned as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }//public class PayhistoryAdapter
}//namespace Lorrerex.eSolution.ePayroll.Adapters
