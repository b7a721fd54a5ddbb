/*
 * Produces pairs of linked employee numbers within one company, for a given year. The pairs come
 * either from employees sharing an income tax account number or from stored EMPMERGE records. Both
 * methods return the same seven-column layout: EMP_NO and EMP_NAME for one record, EMP_NO1 and
 * EMP_NAME1 for the other, HIRED_DATE, COMPANYCODE and YEAR. On a failed query each method copies
 * DbConn.ErrMsg into ErrMsg and returns false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Common;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class LinkedEmpNoAdapter
    {
        private string sErrMsg;//Error message
        private bool _bResult;
        private string _sSQL;

        public string ErrMsg
        {
            get
            {
                return sErrMsg;
            }
            set
            {
                sErrMsg = value;
            }
        }

        /// <summary>
        /// Holds the outcome of the latest DbConn call. Each method returns it as its own result.
        /// </summary>
        protected bool bResult
        {
            get
            {
                return _bResult;
            }

            set
            {
                _bResult = value;
            }
        }

        protected string sSQL
        {
            get
            {
                return _sSQL;
            }

            set
            {
                _sSQL = value;
            }
        }

        #region "IRAS_REPORT_D8"
        /// <summary>
        /// Fills temp2 with one pair per tax account number and company that has two or more
        /// qualifying employees. A pair is only added when the most recently hired one was hired in
        /// item.sYear.
        /// </summary>
        public bool GetEmployeeDuplicateNIRC(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable temp2)
        {
            DataTable tempSource = new DataTable();
            // The subquery counts duplicates across the whole EMPLOYEE table. The outer filters
            // then keep only this company's employees who were still paid on or after dFromDate,
            // or who have no last payment date. Ordering by hire date descending puts the newest
            // hire first in each group.
            sSQL = "SELECT EMP_NO,INCOME_TAX_AC_NO,HIRED_DATE,COMPANY_CODE,LAST_PAYMENT_DATE,EMP_NAME " +
                     "FROM EMPLOYEE WHERE INCOME_TAX_AC_NO " +
                     "IN (SELECT INCOME_TAX_AC_NO FROM EMPLOYEE GROUP BY INCOME_TAX_AC_NO HAVING (COUNT(INCOME_TAX_AC_NO) > 1)) " +
                     "AND (LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "'" +
                     "OR  LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01')" +
                     "AND INCOME_TAX_AC_NO <> '' " +
                     "AND INCOME_TAX_AC_NO IS NOT NULL " +
                     "AND COMPANY_CODE = '" + (item.sCompanyCode ?? string.Empty).Replace("'", "''") + "' AND HIRED_DATE IS NOT NULL ORDER BY INCOME_TAX_AC_NO,HIRED_DATE DESC ";
            bResult = (DbConn.OpenTable(sSQL, ref tempSource));
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            else
            {
                temp2 = new DataTable();
                temp2.Columns.Add("EMP_NO", typeof(string));
                temp2.Columns.Add("EMP_NO1", typeof(string));
                temp2.Columns.Add("EMP_NAME", typeof(string));
                temp2.Columns.Add("EMP_NAME1", typeof(string));
                temp2.Columns.Add("HIRED_DATE", typeof(DateTime));
                temp2.Columns.Add("COMPANYCODE", typeof(string));
                temp2.Columns.Add("YEAR", typeof(string));
                DataView DView = new DataView(tempSource);
                // Distinct tax number and company pairs, each of which names one group of
                // employees.
                DataTable dKeys = DView.ToTable(true, "INCOME_TAX_AC_NO", "COMPANY_CODE");

                for (int i = 0; i < dKeys.Rows.Count; i++)
                {
                    // The rows keep the SQL ordering, so index 0 is the latest hire and index 1
                    // the next latest. In groups of three or more, only these two are paired.
                    DataRow[] fltEmployee = tempSource.Select("INCOME_TAX_AC_NO = '" + dKeys.Rows[i]["INCOME_TAX_AC_NO"].ToString().Trim() + "' AND COMPANY_CODE = '" + dKeys.Rows[i]["COMPANY_CODE"].ToString().Trim() + "'");
                    if (fltEmployee != null && fltEmployee.Length > 1)
                    {
                        DataRow row = temp2.NewRow();
                        // item.sYear must be numeric, or Convert.ToInt32 throws.
                        if (Convert.ToDateTime(fltEmployee[0]["HIRED_DATE"]).Year == Convert.ToInt32(item.sYear))
                        {
                            row["EMP_NO"] = fltEmployee[0]["EMP_NO"];
                            row["EMP_NAME"] = fltEmployee[0]["EMP_NAME"];
                            row["EMP_NO1"] = fltEmployee[1]["EMP_NO"];
                            row["EMP_NAME1"] = fltEmployee[1]["EMP_NAME"];
                            // The hire date comes from the older record, not from the newer one
                            // that passed the year test. For example, E2 hired in the report year
                            // with E1 hired earlier gives EMP_NO E2, EMP_NO1 E1 and E1's hire
                            // date.
                            row["HIRED_DATE"] = fltEmployee[1]["HIRED_DATE"];
                            row["COMPANYCODE"] = fltEmployee[0]["COMPANY_CODE"];
                            row["YEAR"] = item.sYear;
                            temp2.Rows.Add(row);
                        }
                    }
                }



                return bResult;
            }


        }
        /// <summary>
        /// Builds one output row per EMPMERGE row for the company and year. The names are looked up
        /// in EMPLOYEE for both EMP_NO and EMP_NO2 of the merge row.
        /// </summary>
        public bool GetEmpMergeData(ref DbConnect DbConn, ref DataTable dtEmp, CommonClass item)
        {
            dtEmp = new DataTable();
            DataTable dtmerge = new DataTable();
            DataTable dt = new DataTable();
            DataRow drow = null;
            dtEmp = new DataTable();
            dtEmp.Columns.Add("EMP_NO", typeof(string));
            dtEmp.Columns.Add("EMP_NO1", typeof(string));
            dtEmp.Columns.Add("EMP_NAME", typeof(string));
            dtEmp.Columns.Add("EMP_NAME1", typeof(string));
            dtEmp.Columns.Add("HIRED_DATE", typeof(DateTime));
            dtEmp.Columns.Add("COMPANYCODE", typeof(string));
            dtEmp.Columns.Add("YEAR", typeof(string));

            sSQL = "SELECT * FROM EMPMERGE WHERE COMPANYCODE = '" + (item.sCompanyCode ?? string.Empty).Replace("'", "''") + "' AND [YEAR]='" + (item.sYear ?? string.Empty).Replace("'", "''") + "'";
            bResult = (DbConn.OpenTable(sSQL, ref dtmerge));
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (dtmerge != null && dtmerge.Rows.Count > 0)
                {
                    foreach (DataRow row in dtmerge.Rows)
                    {
                        drow = dtEmp.NewRow();
                        // HIRED_DATE is returned as a date value and is later placed in a
                        // DateTime column as is.
                        sSQL = "SELECT EMP_NO,EMP_NAME,HIRED_DATE FROM EMPLOYEE WHERE EMP_NO='" + row["EMP_NO"].ToString().Replace("'", "''") + "'";
                        // A missing first employee leaves EMP_NO and EMP_NAME null, but the row is
                        // still added.
                        bResult = (DbConn.OpenTable(sSQL, ref dt));
                        if (bResult == false)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        if (dt.Rows.Count > 0)
                        {
                            drow["EMP_NO"] = dt.Rows[0]["EMP_NO"];
                            drow["EMP_NAME"] = dt.Rows[0]["EMP_NAME"];
                        }

                        sSQL = "SELECT EMP_NO,EMP_NAME,HIRED_DATE FROM EMPLOYEE WHERE EMP_NO='" + row["EMP_NO2"].ToString().Replace("'", "''") + "'";
                        bResult = (DbConn.OpenTable(sSQL, ref dt));
                        if (bResult == false)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        if (dt.Rows.Count > 0)
                        {
                            drow["EMP_NO1"] = dt.Rows[0]["EMP_NO"];
                            drow["EMP_NAME1"] = dt.Rows[0]["EMP_NAME"];
                            // When the merge row has only EMP_NO2, its own HIRED_DATE is used.
                            // Otherwise the hire date is that of the EMP_NO2 employee record.
                            if (row["EMP_NO"].ToString().Trim() == string.Empty && row["EMP_NO2"].ToString().Trim() != string.Empty)
                            {
                                drow["HIRED_DATE"] = row["HIRED_DATE"];
                            }
                            else
                            {
                                drow["HIRED_DATE"] = dt.Rows[0]["HIRED_DATE"];
                            }

                            // COMPANYCODE and YEAR are filled only when the EMP_NO2 lookup finds a
                            // record. Otherwise the added row leaves them null.
                            drow["COMPANYCODE"] = item.sCompanyCode;
                            drow["YEAR"] = row["YEAR"];
                        }

                        dtEmp.Rows.Add(drow);
                    }
                }
                return bResult;
            }
        }

        #endregion
    }
}
