/*
 * Accumulates pay history amounts into a grouped report table and loads the employee and
 * department data around it. UpdateRecord adds each item's amount into an existing row found by a
 * primary key, or hands it to InsertPaymentTable when no row matches. The key depends on the
 * print-by mode, which must match the primary key set on the table. OpenEmpTable builds an
 * employee query from print-by ranges, session filters and country-specific tax columns, then
 * appends an occupation description to each row. The session must hold an EPayrollToken, because
 * several methods read filters and the wage-hide flag from it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Class;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// When isGrpByCompany is false, the other overload does the work. Otherwise Printby
        /// chooses the key: "E", "DD" and "CD" use employee, company and paycode sort; "D" uses
        /// department; "C" uses cost centre; "Y" uses company. Any other Printby value changes
        /// nothing. Rows.Find needs the table's primary key columns in the same order and count as
        /// the key array.
        /// </summary>
        public void UpdateRecord(PayhisProfileItem itmPayhisProfile, DataTable dts, int iColumn, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
                UpdateRecord(itmPayhisProfile, dts, iColumn);
            else
            {
                // The target column is built from the index, so iColumn 3 gives "AMOUNT3"; each
                // index is a separate amount column in the same row.
                string sColumn = "AMOUNT" + iColumn.ToString();
                if (itmPayhisProfile.Printby == "E" || itmPayhisProfile.Printby == "DD" || itmPayhisProfile.Printby == "CD")
                {
                    string sPaycodeSort = string.Empty;
                    string sEmpCompanyCode = string.Empty;
                    string sTransType = string.Empty;
                    sPaycodeSort = itmPayhisProfile.PAYCODE_SORT.Trim();
                    sEmpCompanyCode = itmPayhisProfile.Company.Trim();
                    DataRow RowBuilder = null;
                    // For Malaysia the transaction type is part of the key, so one pay code with
                    // two transaction types stays in two rows. The table must then have a
                    // four-column primary key.
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        sTransType = itmPayhisProfile.Transtype.Trim();
                        object[] primarykey = { itmPayhisProfile.EmpNo, sEmpCompanyCode, sPaycodeSort, sTransType };
                        RowBuilder = dts.Rows.Find(primarykey);
                    }
                    else
                    {
                        // Outside Malaysia, amounts with the same employee, company and paycode
                        // sort merge regardless of transaction type.
                        object[] primarykey = { itmPayhisProfile.EmpNo, sEmpCompanyCode, sPaycodeSort };
                        RowBuilder = dts.Rows.Find(primarykey);
                    }

                    // A matching row is added to; a missing one gets a new row from
                    // InsertPaymentTable, so each key appears only once.
                    if (RowBuilder != null)
                    {
                        // A blank cell counts as zero. A cell of "" plus Amount 150 gives 150, and
                        // "100.5" plus 20 gives 120.5. Any other non-numeric text makes
                        // double.Parse throw.
                        double dAmount = (RowBuilder[sColumn].ToString().Trim() == "") ? 0 : double.Parse(RowBuilder[sColumn].ToString().Trim());
                        RowBuilder[sColumn] = dAmount + itmPayhisProfile.Amount;
                        // TAMOUNT is the row total across every AMOUNTn column, so it grows by the
                        // same amount as the column above.
                        double dTAmount = (RowBuilder["TAMOUNT"].ToString().Trim() == "") ? 0 : double.Parse(RowBuilder["TAMOUNT"].ToString().Trim());
                        RowBuilder["TAMOUNT"] = dTAmount + itmPayhisProfile.Amount;
                        // TRANSTYPE and INTSORT are overwritten, so the row keeps the values of
                        // the last item added.
                        RowBuilder["TRANSTYPE"] = itmPayhisProfile.Transtype;
                        RowBuilder["INTSORT"] = itmPayhisProfile.INTSORT;
                    }
                    else
                        InsertPaymentTable(itmPayhisProfile, dts, iColumn);

                }
                // Department grouping keys on DepFrom only, so every item lands under its DepFrom
                // code.
                if (itmPayhisProfile.Printby == "D")
                {
                    string sPaycodeSort = string.Empty;
                    sPaycodeSort = itmPayhisProfile.PAYCODE_SORT.Trim();
                    object[] primarykey = { itmPayhisProfile.DepFrom, sPaycodeSort };
                    DataRow RowBuilder = dts.Rows.Find(primarykey);
                    if (RowBuilder != null)
                    {
                        double dAmount = (RowBuilder[sColumn].ToString().Trim() == "") ? 0 : double.Parse(RowBuilder[sColumn].ToString().Trim());
                        RowBuilder[sColumn] = dAmount + itmPayhisProfile.Amount;
                        double dTAmount = (RowBuilder["TAMOUNT"].ToString().Trim() == "") ? 0 : double.Parse(RowBuilder["TAMOUNT"].ToString().Trim());
                        RowBuilder["TAMOUNT"] = dTAmount + itmPayhisProfile.Amount;
                        RowBuilder["TRANSTYPE"] = itmPayhisProfile.Transtype;
                        RowBuilder["INTSORT"] = itmPayhisProfile.INTSORT;
                    }
                    else
                        InsertPaymentTable(itmPayhisProfile, dts, iColumn);

                }
                // Cost centre grouping works the same way, keyed on CostcentreFrom plus paycode
                // sort.
                if (itmPayhisProfile.Printby == "C")
                {
                    string sPaycodeSort = string.Empty;
                    sPaycodeSort = itmPayhisProfile.PAYCODE_SORT.Trim();
                    object[] primarykey = { itmPayhisProfile.CostcentreFrom, sPaycodeSort };
                    DataRow RowBuilder = dts.Rows.Find(primarykey);
                    if (RowBuilder != null)
                    {
                        double dAmount = (RowBuilder[sColumn].ToString().Trim() == "") ? 0 : double.Parse(RowBuilder[sColumn].ToString().Trim());
                        RowBuilder[sColumn] = dAmount + itmPayhisProfile.Amount;
                        double dTAmount = (RowBuilder["TAMOUNT"].ToString().Trim() == "") ? 0 : double.Parse(RowBuilder["TAMOUNT"].ToString().Trim());
                        RowBuilder["TAMOUNT"] = dTAmount + itmPayhisProfile.Amount;
                        RowBuilder["TRANSTYPE"] = itmPayhisProfile.Transtype;
                        RowBuilder["INTSORT"] = itmPayhisProfile.INTSORT;
                    }
                    else
                        InsertPaymentTable(itmPayhisProfile, dts, iColumn);
                }


                // Company grouping uses the untrimmed Company value, unlike the employee branch,
                // which trims it.
                if (itmPayhisProfile.Printby == "Y")
                {
                    string sPaycodeSort = string.Empty;
                    sPaycodeSort = itmPayhisProfile.PAYCODE_SORT.Trim();
                    object[] primarykey = { itmPayhisProfile.Company, sPaycodeSort };
                    DataRow RowBuilder = dts.Rows.Find(primarykey);
                    if (RowBuilder != null)
                    {
                        double dAmount = (RowBuilder[sColumn].ToString().Trim() == "") ? 0 : double.Parse(RowBuilder[sColumn].ToString().Trim());
                        RowBuilder[sColumn] = dAmount + itmPayhisProfile.Amount;
                        double dTAmount = (RowBuilder["TAMOUNT"].ToString().Trim() == "") ? 0 : double.Parse(RowBuilder["TAMOUNT"].ToString().Trim());
                        RowBuilder["TAMOUNT"] = dTAmount + itmPayhisProfile.Amount;
                        RowBuilder["TRANSTYPE"] = itmPayhisProfile.Transtype;
                        RowBuilder["INTSORT"] = itmPayhisProfile.INTSORT;
                    }
                    else
                        InsertPaymentTable(itmPayhisProfile, dts, iColumn);

                }
            }
        }

        /// <summary>
        /// Fills resultTable from a stored procedure. The combined global filter is passed as a
        /// parameter rather than concatenated into SQL text. The method returns nothing, so callers
        /// find out about failure through ErrMsg.
        /// </summary>
        public void GetPayTransactionForEVVIRIOCostAllocation(ref DbConnect DbConn, ref DataTable resultTable,
                                                          string fromPeriod, string toPeriod, string cycleList)
        {
            EMSGlobal clsEMSGlobal = new EMSGlobal();
            string strEMSGlobal = clsEMSGlobal.EmsGlobalQuery();
            string globalFilter = strEMSGlobal;

            // The session token is cast directly; a missing "EPayrollToken" entry makes the
            // property access throw.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
            {
                globalFilter += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            }
            // The wage-hiding clause from ReportEngine is appended after the global and user
            // filters, so the procedure receives all three in one string.
            globalFilter += " " + ReportEngine.HideWage();

            var parameters = new System.Collections.Generic.Dictionary<string, object>();
            // Parameter names get the connection's prefix, so the same code works with whatever
            // parameter syntax DbConn reports.
            parameters.Add(DbConn.ParamSyntax + "strPERIODFROM", fromPeriod);
            parameters.Add(DbConn.ParamSyntax + "strPERIODTO", toPeriod);
            parameters.Add(DbConn.ParamSyntax + "strCYCLE", cycleList);
            parameters.Add(DbConn.ParamSyntax + "strGlobalFilter", globalFilter);
            parameters.Add(DbConn.ParamSyntax + "strIsWageHide", ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde);

            // Rows are written into the caller's resultTable through the ref parameter.
            bool success = DbConn.ExecuteStoredProcedure("SP_Get_EVVIRIO_CostAllocationData", ref resultTable, parameters);
            if (!success)
            {
                ErrMsg = DbConn.ErrMsg;
            }
        }

        /// <summary>
        /// Loads one row per employee into DbConn.dbDataSet under sTableName and returns whether
        /// any record was found. Filters come from the print-by mode, the session's wage-hide rules
        /// and global queries. Only the latest career record of each employee is used.
        /// </summary>
        public bool OpenEmpTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, PayhisProfileItem itemPayhis)
        {
            // Style 103 formats dates as dd/mm/yyyy text. For Malaysia, extra tax and benefit
            // columns default to 0 and the SOCSO class defaults to empty.
            string cmdTxt = "select rtrim(EMPLOYEE.EMP_NO)EMP_NO,rtrim(EMPLOYEE.EMP_NAME)EMP_NAME,convert(varchar(12),EMPLOYEE.TERMINATION_DATE,103)TERMINATIONDATE,convert(varchar(12),EMPLOYEE.DOB,103)DOB,FUND_LEVY,convert(varchar(12),EMPLOYEE.HIRED_DATE,103)HIRED_DATE,B.PAY_EFFECTIVE_DATE,rtrim(B.DEPARTMENT)DEPARTMENT,B.OCCUPATION,B.COMPANYCODE,(SELECT COMPANYNAME FROM Companies WHERE B.COMPANYCODE=CompanyCode) AS COMPANYNAME,rtrim(C.[DESC]) [CODEDESC]" +
                                    (EPayrollSession.Country == "MALAYSIA" ? @",ISNULL(C1,0) C1,ISNULL(C3,0) C3,ISNULL(C4,0) C4,ISNULL(C5,0) C5,ISNULL(Travel,0) Travel,ISNULL(Childcare,0) Childcare,ISNULL(Goods,0) [Goods],ISNULL(Awards,0) [Awards],ISNULL(Passage,0) [Passage], (SELECT ISNULL(SOCSO_CLASS, '') AS SOCSO_CLASS FROM dbo.EMP_PAYITEM_MY WHERE EMP_NO = EMPLOYEE.EMP_NO) AS [SocsoClass]
" : "");
            // The CODE join with category DEP supplies the department description. For Malaysia,
            // TAXCAL_F sums each employee's tax columns for the period formed from the first four
            // characters of PeriodFrom followed by "00". PeriodFrom must therefore have at least
            // four characters, or Substring throws.
            cmdTxt = cmdTxt + "from EMPLOYEE,EMP_PROS B left outer join CODE C on B.DEPARTMENT=C.CODE and C.CATEGORY='DEP' " +

                (EPayrollSession.Country == "MALAYSIA" ? string.Format(@"left outer join (
select EMPCODE,SUM(isnull([C1],0))[C1],SUM(isnull([C3],0))[C3],SUM(isnull([C4],0))[C4],SUM(isnull([C5],0))[C5],
       SUM(isnull([Travel],0))[Travel],SUM(isnull([Childcare],0))[Childcare],SUM(isnull([Goods],0))[Goods],SUM(isnull([Awards],0))[Awards],SUM(isnull([Passage],0))[Passage]
from(
    select EMPCODE,PERIOD,CYCLE,
           TAX_WAGE [C1],EPF_RELIEF [C3],CUR_ZAKAT_AMT [C4],NETT_TAX_AMT [C5],P02 [Travel],P04 [Childcare],P05 [Goods],P06 [Awards],P07 [Passage]
    from TAXCAL_F
    where PERIOD = '{0}00'
    and CYCLE in('{1}')
    )a group by EMPCODE
)TAXCAL_F on TAXCAL_F.EMPCODE=B.EMP_NO ", EscapeSqlLiteral(itemPayhis.PeriodFrom.Substring(0, 4)), EscapeSqlLiteral(itemPayhis.Cycle)) : "") +
                "where EMPLOYEE.EMP_NO=B.EMP_NO ";

            // With both bounds a BETWEEN is used, with one bound only >= or <=, and with neither
            // there is no employee filter. The comparison is by string order.
            if (itemPayhis.Printby.Trim() == "E" || itemPayhis.Printby.Trim() == "DD" || itemPayhis.Printby.Trim() == "CD")
            {
                if (itemPayhis.EmpNoFrom != "" && itemPayhis.EmpNoTo != "") cmdTxt = cmdTxt + "and EMPLOYEE.EMP_NO between '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' and  '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' ";
                if (itemPayhis.EmpNoFrom != "" && itemPayhis.EmpNoTo == "") cmdTxt = cmdTxt + "and EMPLOYEE.EMP_NO >= '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' ";
                if (itemPayhis.EmpNoFrom == "" && itemPayhis.EmpNoTo != "") cmdTxt = cmdTxt + "and EMPLOYEE.EMP_NO <= '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' ";
            }
            // One department uses equality. A range uses the session value
            // "PayHistory_Department", which is inserted as is inside IN (...) and so must already
            // be a formatted list.
            if (itemPayhis.Printby.Trim() == "D")
            {
                if (itemPayhis.DepFrom.Trim() == itemPayhis.DepTo.Trim())
                {
                    cmdTxt = cmdTxt + " and EMPLOYEE.DEPARTMENT_CODE='" + EscapeSqlLiteral(itemPayhis.DepFrom) + "' ";
                }
                else
                {
                    string strDepartmentArray = HttpContext.Current.Session["PayHistory_Department"].ToString();
                    cmdTxt = cmdTxt + " and EMPLOYEE.DEPARTMENT_CODE IN (" + strDepartmentArray + ") ";
                }
            }
            // Cost centre filtering follows the department rule, reading the list from session
            // "PayHistory_CostCentre".
            if (itemPayhis.Printby.Trim() == "C")
            {
                if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                {
                    cmdTxt = cmdTxt + " and EMPLOYEE.COST_CENTRE_CODE='" + EscapeSqlLiteral(itemPayhis.CostcentreFrom) + "' ";
                }
                else
                {
                    string strCostCentreArray = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();
                    cmdTxt = cmdTxt + " and EMPLOYEE.COST_CENTRE_CODE IN (" + strCostCentreArray + ") ";
                }
            }

            string strHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string strWQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            // Wage-hide "Y" limits the result to an empty employee number, which in effect returns
            // no employees.
            if (strHideWage == "Y")
            {
                cmdTxt = cmdTxt + " and EMPLOYEE.EMP_NO='' ";
            }
            // Wage-hide "Q" excludes every employee matching the token's WQUERY condition.
            if (strHideWage == "Q")
            {
                cmdTxt = cmdTxt + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + strWQuery + ") ";
            }
            EMSGlobal clsEMSGlobal = new EMSGlobal();
            string strEMSGlobal = clsEMSGlobal.EmsGlobalQuery();
            cmdTxt = cmdTxt + strEMSGlobal;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
            {
                cmdTxt = cmdTxt + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            }
            //for cost allocation
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "")
                cmdTxt = cmdTxt + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;
            //exclude IR21
            if (itemPayhis.ExcludeIR21 == "1")
                cmdTxt += @"
 and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPMISC where IR21='1')";
            // Keeping only the highest non-deleted CAREERID from EMP_PROS gives one row per
            // employee; results are ordered by employee number.
            cmdTxt += @" and CAREERID = (select top 1 CAREERID from EMP_PROS where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and IS_DELETE=0 order by CAREERID desc) order by EMPLOYEE.EMP_NO ";

            bool blnWithRecord = MultiCurrencyHelper.OpenTable(DbConn, cmdTxt, bWithTrans, sTableName);

            // The loop runs even when no record was found, so the named table must exist in the
            // dataset. An occupation code "ENG" with description "Engineer" becomes
            // "ENG(Engineer)"; an empty description leaves just the trimmed code.
            for (int i = 0; i < DbConn.dbDataSet.Tables[sTableName].Rows.Count; i++)
            {
                DataRow drTemp = DbConn.dbDataSet.Tables[sTableName].Rows[i];
                string sDescription = adpCompany.GetDescription(ref DbConn, bWithTrans, drTemp["OCCUPATION"].ToString().Trim(), "OCU");
                drTemp["OCCUPATION"] = (sDescription == "") ? drTemp["OCCUPATION"].ToString().Trim() : drTemp["OCCUPATION"].ToString().Trim() + "(" + sDescription + ")";
            }

            if (!blnWithRecord)
                ErrMsg = DbConn.ErrMsg;

            return blnWithRecord;
        }

        /// <summary>
        /// Returns the department from the latest period in the PeriodFrom to PeriodTo range for
        /// one employee in one company. Only department and period groups with more than one P_HTRX
        /// row count; single-row groups are ignored. If nothing matches, the result is an empty
        /// string.
        /// </summary>
        public string GETDEPARTMENT(string com, string emp, ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhis)
        {
            string res = string.Empty;
            string sql = ";WITH TEMP AS" +
                       "\r\n (SELECT DEPARTMENT, COMPANY, EMPCODE, PERIOD," +
                       "\r\n ROW_NUMBER() OVER(PARTITION BY EMPCODE ORDER BY PERIOD DESC) AS RN FROM P_HTRX WHERE COMPANY = '" + EscapeSqlLiteral(com) + "' AND" +
                       "\r\n EMPCODE IN('" + EscapeSqlLiteral(emp) + "') AND PERIOD BETWEEN '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "'" +
                       "\r\n GROUP BY COMPANY, EMPCODE, DEPARTMENT, PERIOD" +
                       "\r\n HAVING COUNT(*) > 1)" +
                       "\r\n SELECT * FROM TEMP WHERE RN = 1";

            // With RN = 1 per employee and a single employee code, at most one row comes back. The
            // loop therefore leaves res holding that row's department or the initial empty string.
            DataTable dt = new DataTable();
            DbConn.FillTable(sql, bWithTrans, ref dt);
            foreach (DataRow dr in dt.Rows)
                res = dr["DEPARTMENT"].ToString().Trim();

            return res;
        }

    }
}
