/*
 * Pairs up employee records in one company that belong to the same person, producing a table whose
 * rows hold one employee in EMP_NO/EMP_NAME and the other in EMP_NO1/EMP_NAME1, plus HIRED_DATE
 * and COMPANYCODE. GetEmployeeDuplicateNIRC finds the pairs by a shared income tax account number.
 * GetEmpMergeData builds the same-shaped table from the EMPMERGE rows stored for the company. Both
 * methods run their SQL through the caller's DbConnect and return false on the first failed query,
 * leaving the error text in ErrMsg. The sSQL and bResult fields are shared and overwritten by each
 * query.
 */
using System.Data;
using System;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Windows;
using System.Linq; 
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Lorrerex.DbUtil;
namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    public class LinkedEmpNoAdapter
    {
        private string sErrMsg;
        private bool _bResult;
        private string _sSQL;
        public string ErrMsg { get { return sErrMsg; } set { sErrMsg = value; }} 

        /// <summary>
        /// Holds the outcome of the latest query, which both methods return as their result.
        /// </summary>
        protected bool bResult
        {
            get { return _bResult; }
            set { _bResult = value; }
        }
        protected string sSQL
        {
            get { return _sSQL; }
            set { _sSQL = value; }
        }

        private static string EscapeSqlValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// temp2 is replaced with a new six-column table only once the first query succeeds; if
        /// that query fails, the caller's table is left as it was.
        /// </summary>
        public bool GetEmployeeDuplicateNIRC(ref DbConnect DbConn, bool bWithTrans, CommonClass item,ref System.Data.DataTable temp2)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // Candidates are employees whose tax number occurs more than once in the whole
            // EMPLOYEE table, whose last payment falls in the from/to range or is unset, and who
            // have a hire date, newest hire first.
            sSQL = "SELECT EMP_NO,INCOME_TAX_AC_NO,HIRED_DATE,COMPANY_CODE \r\n"+
                " FROM EMPLOYEE WHERE INCOME_TAX_AC_NO \r\n" +
                " IN (SELECT INCOME_TAX_AC_NO FROM EMPLOYEE GROUP BY INCOME_TAX_AC_NO HAVING (COUNT(INCOME_TAX_AC_NO) > 1)) \r\n" +
                " AND (LAST_PAYMENT_DATE BETWEEN '" + item.dFromDate.ToString("MM-dd-yyyy") + "' AND '" + item.dToDate.ToString("MM-dd-yyyy") + "'\r\n" +
                " OR  LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01')\r\n" +
                " AND INCOME_TAX_AC_NO <> '' \r\n" +
                " AND INCOME_TAX_AC_NO IS NOT NULL \r\n" +
                " AND COMPANY_CODE = '" + EscapeSqlValue(item.sCompanyCode) + "' AND HIRED_DATE IS NOT NULL ORDER BY HIRED_DATE DESC "; 
            bResult = DbConn.OpenTable(sSQL, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
			}
			{
				System.Data.DataTable dt2 = new System.Data.DataTable();
				System.Data.DataRow dr1 = null;
				temp2 = new System.Data.DataTable();
				temp2.Columns.Add("EMP_NO", typeof(string));
				temp2.Columns.Add("EMP_NO1", typeof(string));
				temp2.Columns.Add("EMP_NAME", typeof(string));
				temp2.Columns.Add("EMP_NAME1", typeof(string));
				temp2.Columns.Add("HIRED_DATE", typeof(DateTime));
				temp2.Columns.Add("COMPANYCODE", typeof(string));
				foreach (DataRow row1 in dt.Rows)
				{
					// Re-reads every employee in this company who shares row1's tax number: still
					// working on or after the from date, and hired before 1 January of the
					// following year. For example, sYear "2023" gives '2024-01-01'. A non-numeric
					// sYear makes Convert.ToInt32 throw.
					sSQL = "SELECT EMP_NO, \n" +
					"       EMP_NAME, \n" +
					"       HIRED_DATE, \n" +
					"       LAST_PAYMENT_DATE, \n" +
					"       INCOME_TAX_AC_NO,COMPANY_CODE \n" +
					"FROM   EMPLOYEE \n" +
					"WHERE  INCOME_TAX_AC_NO IN (SELECT INCOME_TAX_AC_NO \n" +
					"                            FROM   EMPLOYEE \n" +
					"                            WHERE  INCOME_TAX_AC_NO IN ( '" + EscapeSqlValue(row1["INCOME_TAX_AC_NO"].ToString().Trim()) + "' ) \n" +
					"                                   AND COMPANY_CODE = '" + EscapeSqlValue(row1["COMPANY_CODE"].ToString().Trim()) + "' \n" +
					"                            GROUP  BY INCOME_TAX_AC_NO \n" +
					"                            HAVING ( COUNT(EMP_NO) > 1 )) \n" +
					"        AND ( LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "'\n" +
					"              OR LAST_PAYMENT_DATE IS NULL \n" +
					"              OR LAST_PAYMENT_DATE = '01-01-1900' \n" +
					"              OR LAST_PAYMENT_DATE = '' ) \n" +
					"        AND (HIRED_DATE < '" + (Convert.ToInt32(item.sYear) + 1).ToString() + "-01-01' \n" +
					"            OR HIRED_DATE IS NULL \n" +
					"            OR HIRED_DATE = '01-01-1900' \n" +
					"            OR HIRED_DATE = '' ) AND COMPANY_CODE = '" + EscapeSqlValue(row1["COMPANY_CODE"].ToString().Trim()) + "' ";
					bResult = DbConn.OpenTable(sSQL, ref dt2);
					if (!bResult)
					{
						sErrMsg = DbConn.ErrMsg;
						return bResult;
					}
					// A group needs at least two matching employees; otherwise there is nothing to
					// pair and row1 is skipped.
					if (dt2 != null && dt2.Rows.Count > 0)
					{
						if (dt2.Rows.Count < 2)
						{
							continue;
						}
					}
					else
					{
						continue;
					}
					dr1 = temp2.NewRow();
					foreach (DataRow row2 in dt2.Rows)
					{
						// Rows hired after row1 fill the first slot, and row1 itself or earlier
						// hires fill the second. With three or more rows, later rows overwrite
						// earlier ones in each slot. A null HIRED_DATE here fills
						// the second slot.
						if (row2["HIRED_DATE"] != DBNull.Value && Convert.ToDateTime(row2["HIRED_DATE"]) > Convert.ToDateTime(row1["HIRED_DATE"]))
						{
							dr1["EMP_NO"] = row2["EMP_NO"];
							dr1["EMP_NAME"] = row2["EMP_NAME"];
						}
						else
						{
							dr1["EMP_NO1"] = row2["EMP_NO"];
							dr1["EMP_NAME1"] = row2["EMP_NAME"];
							dr1["HIRED_DATE"] = row2["HIRED_DATE"];
							dr1["COMPANYCODE"] = item.sCompanyCode;
						}
					}
					// Columns never set in the new row hold DBNull, whose text is empty, so a pair
					// is kept only when both slots were filled. With A hired in 2021 and B in
					// 2019, row1 = A fills only the second slot and is dropped, while row1 = B
					// yields the single pair A/B. Equal hire dates leave the first slot empty.
					if ((dr1["EMP_NO"] == null || dr1["EMP_NO"].ToString().Trim() == string.Empty) || (dr1["EMP_NO1"] == null || dr1["EMP_NO1"].ToString().Trim() == string.Empty))
					{
						continue;
					}
					temp2.Rows.Add(dr1);
				}
				// Reached only after every query succeeded, so this returns true, including when
				// no candidates were found.
				return bResult;
            }           
        }

        /// <summary>
        /// One output row is added per EMPMERGE row: the EMP_NO employee goes in the first slot and
        /// the EMP_NO2 employee in the second. If there are no merge rows, an empty six-column
        /// table is returned with true.
        /// </summary>
        public bool GetEmpMergeData(ref DbConnect DbConn, ref DataTable dtEmp,CommonClass item)
        {
            dtEmp = new System.Data.DataTable();
            System.Data.DataTable dt = new System.Data.DataTable();
            System.Data.DataTable dtTemp = new System.Data.DataTable();
            System.Data.DataRow dr1 = null;
            dtEmp = new DataTable();
            dtEmp.Columns.Add("EMP_NO", typeof(string));
            dtEmp.Columns.Add("EMP_NO1", typeof(string));
            dtEmp.Columns.Add("EMP_NAME", typeof(string));
            dtEmp.Columns.Add("EMP_NAME1", typeof(string));
            dtEmp.Columns.Add("HIRED_DATE", typeof(DateTime));
            dtEmp.Columns.Add("COMPANYCODE", typeof(string));
            sSQL = "SELECT * FROM EMPMERGE WHERE COMPANYCODE = '"+EscapeSqlValue(item.sCompanyCode)+"'";
            bResult = DbConn.OpenTable(sSQL, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    dr1 = dtEmp.NewRow();
                    // Hire date is read as dd/mm/yyyy text (style 103). When it is copied into the
                    // DateTime column, it is parsed as day/month/year.
                    sSQL = "SELECT EMP_NO,EMP_NAME,CONVERT(VARCHAR, HIRED_DATE,103)HIRED_DATE FROM EMPLOYEE WHERE EMP_NO='"+EscapeSqlValue(dr["EMP_NO"].ToString())+"'";
                    // The lookup is by employee number alone, without a company filter. When
                    // nothing is found, the first slot stays DBNull.
                    bResult = DbConn.OpenTable(sSQL, ref dtTemp);
                    if (!bResult)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    if (dtTemp.Rows.Count > 0)
                    {
                        dr1["EMP_NO"] = dtTemp.Rows[0]["EMP_NO"];
                        dr1["EMP_NAME"] = dtTemp.Rows[0]["EMP_NAME"];
                    }
                    sSQL = "SELECT EMP_NO,EMP_NAME,CONVERT(VARCHAR, HIRED_DATE,103)HIRED_DATE FROM EMPLOYEE WHERE EMP_NO='" + EscapeSqlValue(dr["EMP_NO2"].ToString()) + "'";
                    // dtTemp is reused, so from here on it holds the EMP_NO2 lookup. The hire date
                    // and company code below are set only when that employee exists.
                    bResult = DbConn.OpenTable(sSQL, ref dtTemp);
                    if (!bResult)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    if (dtTemp.Rows.Count > 0)
                    {
                        dr1["EMP_NO1"] = dtTemp.Rows[0]["EMP_NO"];
                        dr1["EMP_NAME1"] = dtTemp.Rows[0]["EMP_NAME"];
                        // When the merge row names only the second employee, the hire date comes
                        // from EMPMERGE itself. Otherwise it comes from the second employee's
                        // EMPLOYEE record.
                        if (dr["EMP_NO"].ToString().Trim() == string.Empty && dr["EMP_NO2"].ToString().Trim() != string.Empty)
                        {
                            dr1["HIRED_DATE"] = dr["HIRED_DATE"];
                        }
                        else
                        {
                            // Parses the style-103 text exactly, e.g. "15/03/2020" becomes 15
                            // March 2020. Text in any other shape makes ParseExact throw
                            // FormatException.
                            dr1["HIRED_DATE"] = dtTemp.Rows[0]["HIRED_DATE"] == DBNull.Value ? (object)DBNull.Value : DateTime.ParseExact(dtTemp.Rows[0]["HIRED_DATE"].ToString().Trim(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        dr1["COMPANYCODE"] = item.sCompanyCode;
                    }
                    // The row is added even when neither lookup found an employee, in which case
                    // its name columns are left DBNull.
                    dtEmp.Rows.Add(dr1);
                }
            }
            return bResult;
        }
    }
}
