/*
 * Reads the data behind the IRAS reports from SQL Server through DbConnect.FillTable. The SQL is
 * built as text: quoted values are escaped by doubling single quotes or by the EscapeSqlLiteral
 * helpers. The query methods share the instance fields sSQL, bResult and sErrMsg. On failure they
 * copy DbConn.ErrMsg into sErrMsg and still return the table, which may be empty, so callers must
 * check bResult. GetMedicalBenefit takes tables with the columns that GetMedicalAmount and
 * McoEmployees return, and GenerateCheckList appends employee lines to a caller's text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Web;
using Lorrerex.DbUtil;
using System.Text;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore;

using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// Left-joins every listed, non-blank employee to that employee's IRDX8A rows for
        /// item.sYear, BatchInd and item.sCompanyCode. Employees with no matching row still appear,
        /// with NULL in every IRDX8A column. The inner GROUP BY over all selected columns merges
        /// identical rows. EXEMPT_INCOME is wrapped by Query.Decrypt according to
        /// PayrollSession.IsEncrypt. Unlike the private queries, it builds its SQL in a local
        /// variable, so the shared sSQL field is left unchanged.
        /// </summary>
        public DataTable GetAdditionalRecordAmendment(DbConnect DbConn, CommonClass item, string BatchInd)
        {
            DataTable dt = new DataTable();
            string sSQL = "SELECT EMPLOYEE.EMP_NO,ACCRUED_2,ACCRUED_1,REMARK,FUND_PAID_EMPLOYER,EXEMPT_INCOME,INC_BORNE_EE,INC_BORNE_ER,INCOME_TAX,BATCH_IND\r\n" +
                         " FROM EMPLOYEE   \r\n" +
                         " LEFT JOIN (SELECT EMPCODE EMP_NO,ACCRUED_2,ACCRUED_1,REMARK,FUND_PAID_EMPLOYER,INC_BORNE_EE,INC_BORNE_ER,INCOME_TAX,BATCH_IND," + Query.Decrypt("EXEMPT_INCOME",PayrollSession.IsEncrypt) + " EXEMPT_INCOME\r\n" +
                         " FROM IRDX8A WHERE [YEAR]= '" + (item.sYear ?? "").Replace("'", "''") + "'  AND BATCH_IND ='" + (BatchInd ?? "").Replace("'", "''") + "'AND COMPANYCODE='" + (item.sCompanyCode ?? "").Replace("'", "''") + "'\r\n" +
                         " GROUP BY EMPCODE,ACCRUED_2,ACCRUED_1,REMARK,FUND_PAID_EMPLOYER,EXEMPT_INCOME,INC_BORNE_EE,INC_BORNE_ER,INCOME_TAX,BATCH_IND)I  \r\n" +
                         " ON EMPLOYEE.EMP_NO = I.EMP_NO  \r\n" +
                         " WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + "')";

            dt = new DataTable();
            // The transaction flag is fixed to true here, whatever the caller's context.
            bResult = DbConn.FillTable(sSQL, true, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
            }
            return dt;
        }
        /// <summary>
        /// Builds one row per medical amount for each employee in dtMain, with columns EMP_NO,
        /// BENEFIT_IN_KIND (from AMOUNT) and BFIELD (from IRAS_MAPCODE). It returns null, not an
        /// empty table, when dt is null or empty. An employee listed twice in dtMain has rows
        /// copied twice before the final DistinctColumns call.
        /// </summary>
        public DataTable GetMedicalBenefit(DbConnect DbConn, DataTable dt, DataTable dtMco, DataTable dtMain, bool bWithTrans, CommonClass item, bool IsIncludeBIK, CommonAdapter adt)
        {
            DataTable dtTemp = new DataTable();
            dtTemp.Columns.Add(new DataColumn("EMP_NO", typeof(string)));
            dtTemp.Columns.Add(new DataColumn("BENEFIT_IN_KIND", typeof(decimal)));
            dtTemp.Columns.Add(new DataColumn("BFIELD", typeof(string)));

            if (dt == null || dt.Rows.Count == 0)
                return null;

            for (int i = 0; i < dtMain.Rows.Count; i++)
            {
                // When MCO rows exist, an employee found in dtMco contributes only the months in
                // which that employee has an MCO record. Every other employee contributes all of
                // their rows.
                if (dtMco != null && dtMco.Rows.Count > 0) //If there are MCO empployees
                {
                    DataRow[] dr = dtMco.Select("EMP_NO='" + EscapeSqlLiteral(dtMain.Rows[i]["EMP_NO"].ToString().Trim()) + "'"); //check if user is an MCO employee
                    if (dr.Length != 0)
                    {
                        for (int x = 0; x < dr.Length; x++)
                        {
                            // MED_PERIOD is built in GetMedicalAmount as year plus two-digit
                            // month, for example 202403 for March 2024. A PERIOD value therefore
                            // matches only when it uses the same yyyyMM form.
                            DataRow[] drSelect = dt.Select("MED_PERIOD='" + dr[x]["PERIOD"].ToString().Trim() + "' AND EMP_NO='" + EscapeSqlLiteral(dr[x]["EMP_NO"].ToString().Trim()) + "'");
                            for (int a = 0; a < drSelect.Length; a++)
                            {
                                DataRow dr1 = dtTemp.NewRow();
                                dr1["EMP_NO"] = drSelect[a]["EMP_NO"];
                                dr1["BENEFIT_IN_KIND"] = drSelect[a]["AMOUNT"];
                                dr1["BFIELD"] = drSelect[a]["IRAS_MAPCODE"];
                                dtTemp.Rows.Add(dr1);
                            }
                        }
                    }
                    else
                    {
                        // Non-MCO employees in a run that has MCO data take every period of their
                        // medical amounts.
                        DataRow[] drSelect = dt.Select("EMP_NO='" + EscapeSqlLiteral(dtMain.Rows[i]["EMP_NO"].ToString().Trim()) + "'");
                        if (drSelect.Length != 0)
                        {
                            for (int a = 0; a < drSelect.Length; a++)
                            {
                                DataRow dr1 = dtTemp.NewRow();
                                dr1["EMP_NO"] = drSelect[a]["EMP_NO"];
                                dr1["BENEFIT_IN_KIND"] = drSelect[a]["AMOUNT"];
                                dr1["BFIELD"] = drSelect[a]["IRAS_MAPCODE"];
                                dtTemp.Rows.Add(dr1);
                            }
                        }
                    }
                }
                else
                {
                    // No MCO table, or an empty one, means every employee takes all of their rows.
                    DataRow[] drSelect = dt.Select("EMP_NO='" + EscapeSqlLiteral(dtMain.Rows[i]["EMP_NO"].ToString().Trim()) + "'");
                    if (drSelect.Length != 0)
                    {
                        for (int a = 0; a < drSelect.Length; a++)
                        {
                            DataRow dr1 = dtTemp.NewRow();
                            dr1["EMP_NO"] = drSelect[a]["EMP_NO"];
                            dr1["BENEFIT_IN_KIND"] = drSelect[a]["AMOUNT"];
                            dr1["BFIELD"] = drSelect[a]["IRAS_MAPCODE"];
                            dtTemp.Rows.Add(dr1);
                        }
                    }
                }
            }

            // With IsIncludeBIK, EMP_NO and BFIELD are both passed as key columns, so amounts stay
            // separate per IRAS map code. Otherwise only EMP_NO is the key, giving one
            // BENEFIT_IN_KIND entry per employee.
            if (IsIncludeBIK)
                dtTemp = adt.DistinctColumns(dtTemp, new List<string>() { "EMP_NO", "BFIELD" }, new List<string>() { "BENEFIT_IN_KIND" });
            else
                dtTemp = adt.DistinctColumns(dtTemp, new List<string>() { "EMP_NO" }, new List<string>() { "BENEFIT_IN_KIND" });
            return dtTemp;
        }

        /// <summary>
        /// Sums employer-paid medical amounts per employee, month and IRAS map code. Only
        /// MED-category codes with a non-blank IRAS_MAPCODE count, and only dates between
        /// item.dFromDate and item.dToDate inclusive. The inner query first totals per exact
        /// MEDICAL_DATE, treating NULL amounts as 0, and the outer query regroups by month. For
        /// example, claims of 100 on 2024-03-05 and 50 on 2024-03-20 under one map code give a
        /// single row with AMOUNT 150 and MED_PERIOD 202403.
        /// </summary>
        private DataTable GetMedicalAmount(DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            DataTable dt = new DataTable();
            // Style 120 yields yyyy from the first four characters, and style 101 yields mm from
            // the first two, so the two concatenate to yyyyMM.
            sSQL = "SELECT A.EMPCODE EMP_NO,Sum(EMPLOYER_AMOUNT)AMOUNT,MED_PERIOD,IRAS_MAPCODE \r\n" +
                        " FROM(SELECT EMPCODE, \r\n" +
                        "                SUM(ISNULL(EMPLOYER_AMOUNT,0))EMPLOYER_AMOUNT, \r\n" +
                        "                (CONVERT(CHAR(4), MEDICAL_DATE, 120) \r\n" +
                        "                  + CONVERT(CHAR(2), MEDICAL_DATE, 101))MED_PERIOD, \r\n" +
                        "                CODE.IRAS_MAPCODE \r\n" +
                        "         FROM   MEDICAL, \r\n" +
                        "                CODE \r\n" +
                        "         WHERE  CODE.CODE = MEDICAL.MEDICAL_CODE \r\n" +
                        "                AND CODE.CATEGORY = 'MED' \r\n" +
                        "                AND MEDICAL_DATE BETWEEN '" + item.dFromDate.ToString("MM-dd-yyyy") + "' AND '" + item.dToDate.ToString("MM-dd-yyyy") + "'\r\n" +
                        "                AND IRAS_MAPCODE <> '' \r\n" +
                        "                AND EMPCODE IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + "') \r\n" +
                        "         GROUP  BY EMPCODE, \r\n" +
                        "                   MEDICAL_DATE, \r\n" +
                        "                   IRAS_MAPCODE)A \r\n" +
                        " GROUP  BY EMPCODE,MED_PERIOD,IRAS_MAPCODE \r\n" +
                        " ORDER BY EMPCODE,MED_PERIOD";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
            }
            return dt;
        }

        /// <summary>
        /// Returns at most one EMPSERV row per listed employee: the one with the highest PERIOD
        /// between item.sFromPeriod and item.sToPeriod, chosen by ROW_NUMBER ordered by PERIOD
        /// descending and filtered to RN = 1. Department, cost centre and occupation codes are
        /// turned into descriptions from CODE categories DEP, CST and OCU, and the raw occupation
        /// and department codes are kept beside them. NULL service years and months become 0.
        /// Employees with no row in the range are absent.
        /// </summary>
        private DataTable GetOneEmpservFromYear(CommonClass item, bool bWithTrans, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            sSQL = ";WITH CTE AS \r\n" +
                    " ( \r\n" +
                    "     SELECT ISNULL(LEN_OF_SVS_YRS, 0)LEN_OF_SVS_YRS, ISNULL(LEN_OF_SVS_MTH, 0)LEN_OF_SVS_MTH, \r\n" +
                    "     (SELECT[DESC] FROM CODE C WHERE C.CODE = EMPSERV.DEPARTMENT AND C.CATEGORY = 'DEP') DEPARTMENT, \r\n" +
                    "     (SELECT[DESC] FROM CODE C WHERE C.CODE = EMPSERV.COST_CENTRE AND C.CATEGORY = 'CST') COST_CENTRE,  \r\n" +
                    "     (SELECT[DESC] FROM CODE C WHERE C.CODE = EMPSERV.OCCUPATION AND C.CATEGORY = 'OCU') OCCUPATION,  \r\n" +
                    " \t EMPSERV.COMPANY,EMPSERV.EMP_NO,PERIOD,EMPSERV.OCCUPATION AS OCCUPATION_CODE,EMPSERV.DEPARTMENT AS DEPARTMENT_CODE,  \r\n" +
                    "     ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY PERIOD DESC) AS RN \r\n" +
                    "     FROM EMPSERV WHERE PERIOD >= '" + (item.sFromPeriod ?? "").Replace("'", "''") + "' AND PERIOD <= '" + (item.sToPeriod ?? "").Replace("'", "''") + "' AND EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + "') \r\n" +

                    " ) \r\n" +
                    " SELECT EMP_NO,PERIOD,CTE.LEN_OF_SVS_YRS,CTE.LEN_OF_SVS_MTH, \r\n" +
                    " CTE.DEPARTMENT,CTE.COST_CENTRE,CTE.OCCUPATION,CTE.COMPANY,PERIOD,CTE.OCCUPATION_CODE,CTE.DEPARTMENT_CODE \r\n" +
                    " FROM CTE \r\n" +
                    " WHERE RN = 1 ";

            bResult = dbconn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = dbconn.ErrMsg;
            }
            return dt;

        }
        /// <summary>
        /// Reads EMP_PROS rows for the listed employees in item.sCompanyCode whose
        /// PAY_EFFECTIVE_DATE is on or before 31 December of item.sYear. For example, sYear 2024
        /// gives the bound '2024-12-31'. The outer query does not filter on RowNum, so every
        /// matching row is returned, newest first per employee, with ties ordered by CAREERID
        /// descending. Code columns are turned into CODE descriptions as in GetOneEmpservFromYear.
        /// </summary>
        private DataTable GetEmpProsForCompanyCodeChangeRange(CommonClass item, bool bWithTrans, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            sSQL = "WITH FilteredRecords AS ( \r\n" +
                    "                   SELECT \r\n" +
                    "                    *, \r\n" +
                    "                    ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC) AS RowNum\r\n" +
                    "                   FROM \r\n" +
                    "                    EMP_PROS \r\n" +
                    "                   WHERE PAY_EFFECTIVE_DATE <= '" + (item.sYear ?? "").Replace("'", "''") + "-12-31' AND \r\n" +
                    "                   EMP_NO IN('" + EscapeSqlLiteralList(item.sEmployeeList) + "') AND COMPANYCODE='" + (item.sCompanyCode ?? "").Replace("'", "''") + "'\r\n" +
                    "                   ) \r\n" +
                    "                   SELECT \r\n" +
                    "                     PAY_EFFECTIVE_DATE, \r\n" +
                    "                     CODE, \r\n" +
                    "                     EMP_NO, \r\n" +
                    "                     (SELECT[DESC] FROM CODE C WHERE C.CODE = FilteredRecords.DEPARTMENT AND C.CATEGORY = 'DEP') DEPARTMENT, \r\n" +
                    "                     (SELECT[DESC] FROM CODE C WHERE C.CODE = FilteredRecords.COST_CENTRE AND C.CATEGORY = 'CST') COST_CENTRE, \r\n" +
                    "                     (SELECT[DESC] FROM CODE C WHERE C.CODE = FilteredRecords.OCCUPATION AND C.CATEGORY = 'OCU') OCCUPATION \r\n" +
                    "                   FROM \r\n" +
                    "                     FilteredRecords \r\n" +
                    "                   order by EMP_NO,PAY_EFFECTIVE_DATE desc, CAREERID desc ";
            bResult = dbconn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = dbconn.ErrMsg;
            }
            return dt;

        }
        /// <summary>
        /// Loads the IRAS check listing and throws with dbconn.ErrMsg if the load fails. It drops
        /// employees already present in rpt, then adds a line for each remaining employee flagged
        /// for the requested appendix. The result is returned through the ref CheckList and the
        /// return value is always an empty string.
        /// </summary>
        public string GenerateCheckList(CommonClass item, DataTable rpt, string reportType, ref string CheckList, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            CommonAdapter adt = new CommonAdapter();
            bool saved = adt.GetCheckIrasListing(ref dbconn, true, item, ref dt, true);
            if (!saved)
            {
                throw new Exception(dbconn.ErrMsg);
            }

            //Ignore all records for employees with main records - user did not select such employees
            List<DataRow> lst = new List<DataRow>();
            // Rows are gathered first and removed afterwards, because removing from dt.Rows inside
            // the foreach would invalidate the enumerator.
            if (rpt != null && rpt.Rows.Count > 0 && dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dt2 in dt.Rows)
                {
                    DataRow[] dr = rpt.Select("EMP_NO ='" + EscapeSqlLiteral(dt2["EMP_NO"].ToString().Trim()) + "'");
                    if (dr.Length != 0)
                    {
                        lst.Add(dt2);
                    }
                }
                if (lst.Count > 0)
                {
                    foreach (DataRow r in lst)
                    {
                        dt.Rows.Remove(r);
                    }
                }
                dt.AcceptChanges();
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                bool bExisted = false;
                StringBuilder strList = new StringBuilder();
                foreach (DataRow dr in dt.Rows)
                {
                    // Only the exact reportType values A8A and A8B select lines, and any other
                    // value adds nothing. Since reportType has one value, each row yields at most
                    // one line.
                    if (dr["INCLUDE8A"].ToString() == "1" && reportType == "A8A")
                    {
                        bExisted = true;
                        strList.Append("Appendix 8A -    " + dr["EMP_NO"].ToString().Trim() + "                  " + dr["EMP_NAME"].ToString().Trim());
                        strList.Append("\r\n");
                    }
                    if (dr["INCLUDE8B"].ToString() == "1" && reportType == "A8B")
                    {
                        bExisted = true;
                        strList.Append("Appendix 8B -    " + dr["EMP_NO"].ToString().Trim() + "                  " + dr["EMP_NAME"].ToString().Trim());
                        strList.Append("\r\n");
                    }
                }
                if (bExisted)
                {
                    // A null CheckList also takes this branch, and concatenating with null leaves
                    // just the new text.
                    if (CheckList != string.Empty)
                        CheckList = CheckList + strList.ToString();
                    else
                        CheckList = strList.ToString();
                }

            }
            return "";
        }

        /// <summary>
        /// Returns the EMPSERV rows, in the selected company and period range, of employees who had
        /// more than one distinct company from item.sFromPeriod onward. Blank and NONE companies
        /// are not counted toward that total. For example, an employee in company A in 202401 and
        /// company B in 202406, with A selected and the range 202401–202412, yields the row
        /// (EMP_NO, 202401, A). The EMP_NO and PERIOD columns are the ones GetMedicalBenefit reads
        /// from dtMco.
        /// </summary>
        public DataTable McoEmployees(CommonClass item, ref DbConnect DbConn)
        {
            DataTable dt = new DataTable();
            sSQL = "SELECT EMP_NO,PERIOD,COMPANY FROM EMPSERV WHERE EMP_NO IN( \r\n" +
                " SELECT EMP_NO FROM EMPSERV \r\n" +
                " WHERE  \r\n" +
                " PERIOD >= '" + (item.sFromPeriod ?? "").Replace("'", "''") + "'\r\n" +
                " AND ISNULL(COMPANY,'')<>''  \r\n" +
                " AND COMPANY <> 'NONE'  \r\n" +
                " GROUP BY EMP_NO  \r\n" +
                " HAVING COUNT(DISTINCT COMPANY)>1)  \r\n" +  //Filter employees with more than one company record from given year and above
                " AND COMPANY = '" + (item.sCompanyCode ?? "").Replace("'", "''") + "'  \r\n" + //Filter accumulative records of selected company (Main company records)
                " AND PERIOD BETWEEN '" + (item.sFromPeriod ?? "").Replace("'", "''") + "' AND '" + (item.sToPeriod ?? "").Replace("'", "''") + "'  \r\n" + //Employee fit to be in MCO within the selected year
                " GROUP BY EMP_NO,COMPANY,PERIOD ORDER BY EMP_NO,PERIOD";

            // The query runs with the transaction flag false.
            bResult = DbConn.FillTable(sSQL, false, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
            }
            return dt;
        }
    }
}
