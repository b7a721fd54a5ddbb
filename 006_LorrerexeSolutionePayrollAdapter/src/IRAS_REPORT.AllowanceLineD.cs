/*
 * Builds the table of allowance lines for the employees in item.sEmployeeList and adds it to
 * DbConn.dbDataSet. Employees with a type 'C' row in IR8A_ADJ for the year and batch get three
 * fixed adjustment rows built from that row's amounts. All other listed employees get one summed
 * row per allowance pay code from payroll history. ConvertToDateTime turns blank or
 * year-1900-or-earlier values into DateTime.MinValue. EscapeInList doubles single quotes inside a
 * quoted list before it is placed in SQL.
 */
using System;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using System.Web.UI.WebControls;
using System.Web;
using Lorrerex.eSolution.ePayroll.BO;
using EWSoftware.Web;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// Returns DateTime.MinValue, which is what Convert.ToDateTime gives for null, when o is
        /// null, prints as an empty string, or converts to a date whose year is 1900 or earlier.
        /// Any other value is returned as converted. A non-empty value that cannot be parsed makes
        /// Convert.ToDateTime throw.
        /// </summary>
        private DateTime ConvertToDateTime(object o)
        {
            DateTime dDateTime;
            if(o == null || o.ToString() == string.Empty)
            {
                dDateTime =Convert.ToDateTime(null);
                return dDateTime;
            }
            else
            {
                dDateTime = Convert.ToDateTime(o);
            }

            if(dDateTime.Year <=1900)
            {
                dDateTime =Convert.ToDateTime(null);
                return dDateTime;
            }


            return Convert.ToDateTime(o);
        }

        /// <summary>
        /// Expects items joined by the three characters ',' as in SQL IN lists. It doubles quotes
        /// only inside each item and keeps the separators. For example, A01','O'B becomes
        /// A01','O''B. Null gives an empty string.
        /// </summary>
        private static string EscapeInList(string list)
        {
            string[] parts = (list ?? string.Empty).Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = parts[i].Replace("'", "''");
            }
            return string.Join("','", parts);
        }



        /// <summary>
        /// On any query failure, copies DbConn.ErrMsg into sErrMsg and returns false without adding
        /// a table. On success, the table named dtIr8ALineD is added to DbConn.dbDataSet. That name
        /// must not already be in that DataSet, because DataTableCollection.Add rejects duplicate
        /// names.
        /// </summary>
        public bool GetIr8ALine_D_AllownaceOnly(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref TotalCount count)
        {
            string sEmpNo = string.Empty;
            DataTable dtEmp = new DataTable();
            DataTable tempAllow = new DataTable("dtIr8ALineD");

            // Reads the decrypted transport, entertainment and other amounts of type 'C'
            // adjustment rows for the listed employees, year and batch. Only employees found here
            // are given the adjustment rows further down.
            string sql = "SELECT " +

                             "     EMPLOYEE.EMP_NO, " +
                             "     EMPLOYEE.EMP_NAME, " +
                            "    ("+ Query.Decrypt("TRANSAMT", PayrollSession.IsEncrypt) +") AS TRANSAMT, " +
                             "    (" + Query.Decrypt("ENTERAMT", PayrollSession.IsEncrypt) + ") AS ENTERAMT, " +
                             "    (" + Query.Decrypt("OTHERAMT", PayrollSession.IsEncrypt) + ") AS OTHERAMT " +
                             " FROM  " +
                             "     EMPLOYEE " +
                             " INNER JOIN " +
                             "     IR8A_ADJ ON EMPLOYEE.EMP_NO = IR8A_ADJ.EMPCODE " +
                             " WHERE " +
                             "     IR8A_ADJ.EMPCODE IN('" + EscapeInList(item.sEmployeeList) + "') " +
                             "     AND IR8A_ADJ.IRYEAR ='" + (item.sYear ?? string.Empty).Replace("'", "''") + "' " +
                             "     AND IR8A_ADJ.BATCH_IND = '" + (item.sBatchIndicator ?? string.Empty).Replace("'", "''") + "'" +
                             "     AND IR8A_ADJ.[TYPE] = 'C'; ";

            bResult = DbConn.FillTable(sql, bWithTrans, ref dtEmp);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                for (int loop = 0; loop < dtEmp.Rows.Count; loop++)
                {
                    // Collects the adjusted employees as a quoted list. Each number is followed by
                    // ','.
                    sEmpNo = sEmpNo + dtEmp.Rows[loop]["EMP_NO"].ToString().Trim().Replace("'", "''") + "','";
                }
                // Drops the trailing three-character separator, so E1','E2',' becomes E1','E2.
                // With no adjusted employees the list stays empty, and NOT IN ('') then excludes
                // no employee that the EMP_NO <> '' filter keeps.
                if (sEmpNo != string.Empty) sEmpNo = sEmpNo.Substring(0, sEmpNo.Length - 3);
                // Batch indicator O records the count in TotalAdjustmentOriginal, and every other
                // indicator records it in TotalAdjustment.
                if (item.sBatchIndicator == "O") count.TotalAdjustmentOriginal = dtEmp.Rows.Count.ToString();
                else count.TotalAdjustment = dtEmp.Rows.Count.ToString();

                // Joins the three configured pay codes into one quoted IN list. A null code
                // contributes an empty entry.
                string sPayCodes = (item.sPayCodeTransPort ?? string.Empty).Replace("'", "''") + "','" + (item.sPayCOdeEntertainment ?? string.Empty).Replace("'", "''") + "','" + (item.sPayCodeOther ?? string.Empty).Replace("'", "''");

                // Sums decrypted AMT_EE per employee and pay code over the period range. Trial-run
                // rows are skipped, and only the three configured codes are counted. Adjusted
                // employees are excluded so they are not reported twice. The P.PAYCODE IS NOT NULL
                // filter drops employees with no matching transaction, so the left join adds no
                // empty rows.
                sql = "SELECT " +
                          "     RTRIM(EMPLOYEE.EMP_NO)EMP_NO, " +
                          "     RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME, " +
                          "     P.PAYCODE, " +
                          "     A.IS_TAX, RTRIM(A.[DESC]) AS ALLOW_DESC," +
                          "     ISNULL(SUM(CASE " +
                          "                  WHEN P.TRANSTYPE = 'ALLOW' AND P.PAYCODE IN('" + sPayCodes + "') " +
                          "                  THEN (" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + ") " +
                          "                  ELSE 0 " +
                          "                END), 0) AS TOTAL_AMOUNT " +
                          " FROM " +
                          "     EMPLOYEE " +
                          " LEFT JOIN " +
                          "     P_HTRX P ON P.EMPCODE = EMPLOYEE.EMP_NO " +
                          "     AND P.TRANSTYPE = 'ALLOW' " +
                          "     AND P.PAYCODE IN('" + sPayCodes + "') " +
                          "     AND(P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) " +
                          "     AND P.PERIOD BETWEEN '" + (item.sFromPeriod ?? string.Empty).Replace("'", "''") + "' AND '" + (item.sToPeriod ?? string.Empty).Replace("'", "''") + "' " +
                          " LEFT JOIN " +
                          "     ALLOWNCE A ON P.PAYCODE = A.ALLOW_CODE " +
                          "     AND A.[YEAR] ='" + (item.sYear ?? string.Empty).Replace("'", "''") + "' " +
                          " WHERE " +
                          "     EMPLOYEE.EMP_NO <> '' " +
                          "     AND EMPLOYEE.EMP_NO IN('" + EscapeInList(item.sEmployeeList) + "') AND EMP_NO NOT IN ('" + sEmpNo + "')" +
                          "     AND P.PAYCODE IS NOT NULL " +
                          " GROUP BY " +
                          "     EMPLOYEE.EMP_NO,  " +
                          "     EMPLOYEE.EMP_NAME,  " +
                          "     P.PAYCODE, " +
                          "     A.IS_TAX,A.[DESC] ";

                bResult = DbConn.FillTable(sql, bWithTrans, ref tempAllow);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    // Appends the adjustment rows to the same table, so the schema comes from the
                    // second query's columns.
                    if (dtEmp != null && dtEmp.Rows.Count > 0)
                    {
                        foreach (DataRow rowEmp in dtEmp.Rows)
                        {
                            // Each pass adds one row. Pass 0 is transport, pass 1 is entertainment
                            // and pass 2 is others, so each adjusted employee gets exactly three
                            // rows.
                            for (int loop = 0; loop < 3; loop++)
                            {
                                DataRow row = tempAllow.NewRow();
                                row["EMP_NO"] = rowEmp["EMP_NO"].ToString().Trim();
                                row["EMP_NAME"] = rowEmp["EMP_NAME"].ToString().Trim();

                                if (loop == 0)
                                {
                                    // IS_TAX is given 61, 62 or 63 here instead of an allowance
                                    // flag, which keeps the three adjustment kinds apart.
                                    row["IS_TAX"] = 61;
                                    row["PAYCODE"] = "TRANSPORT";
                                    row["ALLOW_DESC"] = "Transport Amount (Adjustment)";
                                    row["TOTAL_AMOUNT"] = rowEmp["TRANSAMT"];
                                    tempAllow.Rows.Add(row);
                                }

                                if (loop == 1)
                                {
                                    row["IS_TAX"] = 62;
                                    row["PAYCODE"] = "ENTERTAINMENT";
                                    row["ALLOW_DESC"] = "Entertainment Amount (Adjustment)";
                                    row["TOTAL_AMOUNT"] = rowEmp["ENTERAMT"];
                                    tempAllow.Rows.Add(row);
                                }

                                if (loop == 2)
                                {
                                    row["IS_TAX"] = 63;
                                    row["PAYCODE"] = "OTHERS";
                                    row["ALLOW_DESC"] = "Others Amount (Adjustment)";
                                    row["TOTAL_AMOUNT"] = rowEmp["OTHERAMT"];
                                    tempAllow.Rows.Add(row);
                                }
                            }
                        }
                    }
                    DbConn.dbDataSet.Tables.Add(tempAllow);
                    return bResult;
                }
            }
        }


        #region "Allowance"
        private enum BenefitInKind
        {
            CAR_BENEFIT,
            CLUD_FEE,
            DRIVER,
            EDUCATIOANL_EXPENSE,
            FREE_HOLIDAY,
            INTEREST_PAYMENT,
            LIFE_INSURANCE,
            NON_MONETORY_AWARD,
            OTHER_BENEFIT,
            AV_RENT_EMPLOYEE,
            VEHICLE_COST,
            COST_OF_HOME,
            ASSET_GAIN
        }
        #endregion

        string _CustomMessage = string.Empty;
    }
}
