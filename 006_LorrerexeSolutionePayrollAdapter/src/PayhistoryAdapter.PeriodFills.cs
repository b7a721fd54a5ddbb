/*
 * Builds the monthly figure rows of a report table (dt2), grouping them by a column chosen from
 * itmPayhis.Printby. AverageGrossWageByPeriod and TotalOTByPeriod run SQL into the shared tables
 * dtAverageGrossWage and dtTotalOT, giving one value per group (GB) and month column name
 * (AMOUNT); the gross wage sums are then divided by the counts already held in dtEmployeeCount.
 * FillEmployeeCount, FillNew_Salary and the four fills that read dtOWAWCPFEMPEEER each create one
 * new row per group, copying the group's other columns from an existing dt2 row. FillRowsInAdvance
 * instead adds zeroed placeholder rows, which the leave, average gross wage and total OT fills
 * later find by PAYCODE and complete. The shared Condition field carries the current group column
 * name from the Printby mapping to each row lookup.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using EWSoftware.Web;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Web;
using Lorrerex.PayrollCore;


namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// Loads dtAverageGrossWage with one GROSS_WAGE sum per group (GB) and month key (AMOUNT).
        /// It then turns each sum into a per-employee average by dividing it by the matching
        /// EMPCOUNT in dtEmployeeCount, so that table must already hold counts for the same groups
        /// and months. If the query fails, it copies DbConn.ErrMsg into ErrMsg and returns without
        /// dividing.
        /// </summary>
        private void AverageGrossWageByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis)
        {
            string SQLForAverageGrossWage = string.Empty;
            // Printby picks the column the query returns as GB: Y gives company, D department, C
            // cost center and E employee code. Any other value leaves the query text empty.
            switch (itmPayhis.Printby)
            {
                case "Y":
                    {
                        // AMOUNT comes from characters 5–6 of the trimmed PERIOD, turned into a
                        // number to drop a leading zero: '202407' gives '07', then 7, then
                        // 'AMOUNT7'. The inner DISTINCT means two identical employee/period/amount
                        // rows count once. ISNULL turns an all-null sum into 0, and SQLForCount
                        // supplies the rest of the inner query before the GROSS_WAGE filter is
                        // appended.
                        SQLForAverageGrossWage =
                            "SELECT ISNULL(SUM(A.AMT_EE ),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COMPANY GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY, "
                            + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " AMT_EE  "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE')A GROUP BY A.PERIOD, A.COMPANY ORDER BY GB, AMOUNT";
                        break;
                    }
                case "D":
                    {
                        // Department variant; only the GB column and the inner select list differ
                        // from the company case.
                        SQLForAverageGrossWage =
                            "SELECT ISNULL(SUM( A.AMT_EE) ,0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.DEPARTMENT GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.DEPARTMENT,  "
                            + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE')A GROUP BY A.PERIOD, A.DEPARTMENT ORDER BY GB, AMOUNT";
                        break;
                    }
                case "C":
                    {
                        // Cost center variant of the same query.
                        SQLForAverageGrossWage =
                            "SELECT ISNULL(SUM(A.AMT_EE ),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COSTCENTER GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COSTCENTER,"
                            + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE')A GROUP BY A.PERIOD, A.COSTCENTER ORDER BY GB, AMOUNT";
                        break;
                    }
                case "E":
                    {
                        // Employee variant: the inner select has no separate group column because
                        // EMPCODE itself is the GB key.
                        SQLForAverageGrossWage =
                            "SELECT ISNULL(SUM(A.AMT_EE ),0) AverageGrossWage, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD, "
                            + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'GROSS_WAGE')A GROUP BY A.PERIOD, A.EMPCODE ORDER BY GB, AMOUNT";
                        break;
                    }
            }
            // OpenTable fills dtAverageGrossWage through the ref argument and reports success as a
            // bool. The division below runs only after a successful load.
            if (!MultiCurrencyHelper.OpenTable(DbConn, SQLForAverageGrossWage, ref dtAverageGrossWage))
            {
                // The error text is taken from the connection so the caller can read it from
                // ErrMsg.
                ErrMsg = DbConn.ErrMsg;
                return;
            }
            else
            {
                DataRow[] FindRowsEmployeeCount; //User to find employee count same company/department/costcenter/emp periodly 
                // Walks the count rows, not the sums, so a summed row with no count row keeps its
                // raw total. Example: a department sum of 12000 for AMOUNT3 with an EMPCOUNT of 4
                // becomes 3000.
                foreach (DataRow drE in dtEmployeeCount.Rows)
                {
                    // The group and month key of the count row must match exactly one summed row.
                    // The GB value is embedded in the filter text with its single quotes doubled.
                    FindRowsEmployeeCount = dtAverageGrossWage.Select("GB='" + drE["GB"].ToString().Replace("'", "''") + "' AND AMOUNT='" + drE["AMOUNT"].ToString() + "'");
                    // The division is done in double and written back in place, so afterwards
                    // dtAverageGrossWage holds averages, not sums.
                    FindRowsEmployeeCount[0]["AverageGrossWage"] = Double.Parse(FindRowsEmployeeCount[0]["AverageGrossWage"].ToString()) / Double.Parse(drE["EMPCOUNT"].ToString());
                }
            }
        }

        /// <summary>
        /// Loads dtTotalOT with one OTAMT sum per group (GB) and month key (AMOUNT), using the same
        /// query shape as AverageGrossWageByPeriod but with no division step. It also accepts DD
        /// and CD, which group by employee code exactly as E does. On failure ErrMsg gets the
        /// connection's error text.
        /// </summary>
        private void TotalOTByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis)
        {
            string SQLForTotalOT = string.Empty;
            switch (itmPayhis.Printby)
            {
                case "Y":
                    {
                        // Company grouping; AMOUNT is derived from the period as in the gross wage
                        // query, e.g. '202411' gives 'AMOUNT11'.
                        SQLForTotalOT =
                            "SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COMPANY GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY, "
                            + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " AMT_EE  "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.COMPANY ORDER BY GB, AMOUNT";
                        break;
                    }
                case "D":
                    {
                        SQLForTotalOT =
                            "SELECT ISNULL(SUM( A.AMT_EE) ,0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.DEPARTMENT GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.DEPARTMENT,  "
                            + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.DEPARTMENT ORDER BY GB, AMOUNT";
                        break;
                    }
                case "C":
                    {
                        SQLForTotalOT =
                            "SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COSTCENTER GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COSTCENTER,"
                            + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.COSTCENTER ORDER BY GB, AMOUNT";
                        break;
                    }
                case "E":
                    {
                        SQLForTotalOT =
                            "SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD, "
                            + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.EMPCODE ORDER BY GB, AMOUNT";
                        break;
                    }
                // DD uses the same query text as the E case and groups by EMPCODE.
                case "DD":
                    {
                        SQLForTotalOT =
                            "SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD, "
                            + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.EMPCODE ORDER BY GB, AMOUNT";
                        break;
                    }
                // CD also groups by EMPCODE, the same as E and DD.
                case "CD":
                    {
                        SQLForTotalOT =
                            "SELECT ISNULL(SUM(A.AMT_EE ),0) TOTALOT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD, "
                            + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " AMT_EE "
                            + SQLForCount + " AND P_HTRX.PAYCODE = 'OTAMT')A GROUP BY A.PERIOD, A.EMPCODE ORDER BY GB, AMOUNT";
                        break;
                    }

            }
            // FillTotalOT later reads these rows and writes each TOTALOT into the matching 'TOTAL
            // OT' placeholder row.
            if (!MultiCurrencyHelper.OpenTable(DbConn, SQLForTotalOT, ref dtTotalOT))
            {
                ErrMsg = DbConn.ErrMsg;
                return;
            }
            else
            {

            }
        }

        /// <summary>
        /// Appends to dt2 one 'Employee Count' row per group found in dtEmployeeCount. Each month's
        /// EMPCOUNT goes into the month column named by that record's AMOUNT, and the yearly
        /// TAMOUNT is accumulated. A group's count records must be adjacent, because a new row
        /// starts whenever GB differs from the last created group; a group split into two runs
        /// gives two rows.
        /// </summary>
        private void FillEmployeeCount(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            // Condition is a shared field that names the dt2 column holding the group key; here
            // only Y, D, C and E set it.
            Condition = string.Empty;

            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E")
                Condition = "EMP_NO";

            //To Group Rows For per month emp count
            string strGB1 = string.Empty;
            DataRow[] dr2; //To find Rows containing Condition
            DataRow drEmployeeCount = null;
            // Example: records (D1, AMOUNT1, 5), (D1, AMOUNT2, 6), (D2, AMOUNT1, 3) give a D1 row
            // with AMOUNT1 5, AMOUNT2 6 and TAMOUNT 11, plus a D2 row with AMOUNT1 3 and TAMOUNT
            // 3.
            for (int i = 0; i < dtEmployeeCount.Rows.Count; i++)
            {
                DataRow dr1 = dtEmployeeCount.Rows[i];
                // Finds the group's existing report rows. Single quotes in GB are doubled so the
                // value stays inside the quoted literal of the filter.
                dr2 = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "'");
                // strGB1 is seeded from the first record so the comparison below has a value
                // before any row is created.
                if (i == 0)
                {
                    strGB1 = dr1["GB"].ToString().Trim();
                }
                // A group with no report rows in dt2 gets no count row, and strGB1 is not updated
                // for it.
                if (dr2.Length == 0)
                {
                    continue;
                }
                else
                {
                    // A new output row starts on the first record or when the group changes.
                    // Otherwise the record adds another month to the row created last.
                    if (i == 0 || strGB1 != dr1["GB"].ToString().Trim())
                    {
                        drEmployeeCount = dt2.NewRow();
                        // Copies the group's identifying columns from its first report row. Month
                        // columns are skipped by position: column c is left unset only when its
                        // name is 'AMOUNT' followed by c minus 4 (index 5 named AMOUNT1, index 16
                        // named AMOUNT12). A month column anywhere else would be copied too.
                        for (int c = 0; c < dt2.Columns.Count; c++)
                        {
                            if (dt2.Columns[c].ColumnName != "AMOUNT" + (c - 4).ToString())
                            {
                                drEmployeeCount[c] = dr2[0][c];
                            }
                        }
                        // The record's AMOUNT value is used as the target column name, so it must
                        // match a month column of dt2.
                        drEmployeeCount[dr1["AMOUNT"].ToString()] = dr1["EMPCOUNT"];
                        drEmployeeCount["PAYCODE"] = "Employee Count";
                        drEmployeeCount["PAYCODE_SORT"] = "Employee Count";
                        // IDSORT comes from the caller's EmployeeCount argument, not from any
                        // count in the data.
                        drEmployeeCount["IDSORT"] = EmployeeCount;
                        // TAMOUNT starts at this first month's count and is parsed as an integer,
                        // so EMPCOUNT must be a whole number.
                        drEmployeeCount["TAMOUNT"] = int.Parse(dr1["EMPCOUNT"].ToString());
                        dt2.Rows.Add(drEmployeeCount);
                        // Remembers the group just created so the following records of that group
                        // update this row.
                        strGB1 = dr1["GB"].ToString().Trim();
                    }
                    else
                    {
                        drEmployeeCount[dr1["AMOUNT"].ToString()] = dr1["EMPCOUNT"];
                        // Adds the month's count to the running total; e.g. a total of 5 plus an
                        // EMPCOUNT of 6 gives 11.
                        drEmployeeCount["TAMOUNT"] = int.Parse(drEmployeeCount["TAMOUNT"].ToString()) + int.Parse(dr1["EMPCOUNT"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Same grouping pattern as FillEmployeeCount, but it reads NEW_SALARY from dtNew_Salary
        /// and labels the row 'FULL BASIC'. Unlike FillEmployeeCount it also maps DD and CD to
        /// EMP_NO, and it sums totals as decimals.
        /// </summary>
        private void FillNew_Salary(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;

            // Y, D and C pick the group column; E, DD and CD all key on EMP_NO.
            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                Condition = "EMP_NO";

            //To Group Rows For per month employee count
            string strGB1 = string.Empty;
            DataRow[] dr2; //User to find Rows containing Condition
            DataRow drNew_Salary = null;
            for (int i = 0; i < dtNew_Salary.Rows.Count; i++)
            {
                DataRow dr1 = dtNew_Salary.Rows[i];
                // Only the first matching dt2 row serves as the template for the new row.
                dr2 = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "'");
                if (i == 0)
                {
                    strGB1 = dr1["GB"].ToString().Trim();
                }
                if (dr2.Length == 0)
                {
                    continue;
                }
                else
                {
                    if (i == 0 || strGB1 != dr1["GB"].ToString().Trim())
                    {
                        drNew_Salary = dt2.NewRow();
                        // Copies the non-month columns from the template row, using the same
                        // name-at-position rule as FillEmployeeCount.
                        for (int c = 0; c < dt2.Columns.Count; c++)
                        {
                            if (dt2.Columns[c].ColumnName != "AMOUNT" + (c - 4).ToString())
                            {
                                drNew_Salary[c] = dr2[0][c];
                            }
                        }
                        drNew_Salary[dr1["AMOUNT"].ToString()] = dr1["NEW_SALARY"];
                        drNew_Salary["PAYCODE"] = "FULL BASIC";
                        drNew_Salary["PAYCODE_SORT"] = "Employee Count1";
                        drNew_Salary["IDSORT"] = EmployeeCount;
                        // The decimal running total starts with the first month's NEW_SALARY
                        // value.
                        drNew_Salary["TAMOUNT"] = decimal.Parse(dr1["NEW_SALARY"].ToString());
                        dt2.Rows.Add(drNew_Salary);
                        strGB1 = dr1["GB"].ToString().Trim();
                    }
                    else
                    {
                        drNew_Salary[dr1["AMOUNT"].ToString()] = dr1["NEW_SALARY"];
                        // Later months of the same adjacent group add to TAMOUNT, e.g. 4200 then
                        // 4300 give 8500.
                        drNew_Salary["TAMOUNT"] = decimal.Parse(drNew_Salary["TAMOUNT"].ToString()) + decimal.Parse(dr1["NEW_SALARY"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Builds one 'OWCPFEMPEE' row per group from the OWCPFEMPEE column of dtOWAWCPFEMPEEER,
        /// using FillEmployeeCount's adjacent-group logic. FillOWCPFEMPER, FillAWCPFEMPEE and
        /// FillAWCPFEMPER read other columns of the same table, so each of the four adds its own
        /// row per group from one loaded table.
        /// </summary>
        private void FillOWCPFEMPEE(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;

            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                Condition = "EMP_NO";

            //To Group Rows For per month employee count
            string strGB1 = string.Empty;
            DataRow[] dr2; //User to find Rows containing Condition
            DataRow drOWCPFEMPEE = null;
            // Each record of the shared table is one group and one month. A record whose group has
            // no row in dt2 is skipped.
            for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
            {
                DataRow dr1 = dtOWAWCPFEMPEEER.Rows[i];
                dr2 = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "'");
                if (i == 0)
                {
                    strGB1 = dr1["GB"].ToString().Trim();
                }
                if (dr2.Length == 0)
                {
                    continue;
                }
                else
                {
                    // Detecting a group change depends on one group's records being adjacent in
                    // dtOWAWCPFEMPEEER.
                    if (i == 0 || strGB1 != dr1["GB"].ToString().Trim())
                    {
                        drOWCPFEMPEE = dt2.NewRow();
                        for (int c = 0; c < dt2.Columns.Count; c++)
                        {
                            if (dt2.Columns[c].ColumnName != "AMOUNT" + (c - 4).ToString())
                            {
                                drOWCPFEMPEE[c] = dr2[0][c];
                            }
                        }
                        drOWCPFEMPEE[dr1["AMOUNT"].ToString()] = dr1["OWCPFEMPEE"];
                        drOWCPFEMPEE["PAYCODE"] = "OWCPFEMPEE";
                        drOWCPFEMPEE["PAYCODE_SORT"] = "Employee Count2";
                        drOWCPFEMPEE["IDSORT"] = EmployeeCount;
                        // The total starts from the first month's OWCPFEMPEE; later months of the
                        // group are added as decimals.
                        drOWCPFEMPEE["TAMOUNT"] = decimal.Parse(dr1["OWCPFEMPEE"].ToString());
                        dt2.Rows.Add(drOWCPFEMPEE);
                        strGB1 = dr1["GB"].ToString().Trim();
                    }
                    else
                    {
                        drOWCPFEMPEE[dr1["AMOUNT"].ToString()] = dr1["OWCPFEMPEE"];
                        drOWCPFEMPEE["TAMOUNT"] = decimal.Parse(drOWCPFEMPEE["TAMOUNT"].ToString()) + decimal.Parse(dr1["OWCPFEMPEE"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Same as FillOWCPFEMPEE, but takes the OWCPFEMPER column and labels the row 'OWCPFEMPER'.
        /// </summary>
        private void FillOWCPFEMPER(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;

            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                Condition = "EMP_NO";

            //To Group Rows For per month employee count
            string strGB1 = string.Empty;
            DataRow[] dr2; //To find rows containing Condition
            DataRow drOWCPFEMPER = null;
            for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
            {
                DataRow dr1 = dtOWAWCPFEMPEEER.Rows[i];
                dr2 = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "'");
                if (i == 0)
                {
                    strGB1 = dr1["GB"].ToString().Trim();
                }
                if (dr2.Length == 0)
                {
                    continue;
                }
                else
                {
                    if (i == 0 || strGB1 != dr1["GB"].ToString().Trim())
                    {
                        drOWCPFEMPER = dt2.NewRow();
                        for (int c = 0; c < dt2.Columns.Count; c++)
                        {
                            if (dt2.Columns[c].ColumnName != "AMOUNT" + (c - 4).ToString())
                            {
                                drOWCPFEMPER[c] = dr2[0][c];
                            }
                        }
                        drOWCPFEMPER[dr1["AMOUNT"].ToString()] = dr1["OWCPFEMPER"];
                        drOWCPFEMPER["PAYCODE"] = "OWCPFEMPER";
                        // This row gets the PAYCODE_SORT 'Employee Count', the same label
                        // FillEmployeeCount uses, so the two rows share a sort label.
                        drOWCPFEMPER["PAYCODE_SORT"] = "Employee Count";
                        drOWCPFEMPER["IDSORT"] = EmployeeCount;
                        drOWCPFEMPER["TAMOUNT"] = decimal.Parse(dr1["OWCPFEMPER"].ToString());
                        dt2.Rows.Add(drOWCPFEMPER);
                        strGB1 = dr1["GB"].ToString().Trim();
                    }
                    else
                    {
                        drOWCPFEMPER[dr1["AMOUNT"].ToString()] = dr1["OWCPFEMPER"];
                        // Decimal running total for later months of the same group, e.g. 150 plus
                        // 175 gives 325.
                        drOWCPFEMPER["TAMOUNT"] = decimal.Parse(drOWCPFEMPER["TAMOUNT"].ToString()) + decimal.Parse(dr1["OWCPFEMPER"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as FillOWCPFEMPEE, reading the AWCPFEMPEE column of the shared table into a
        /// row labelled 'AWCPFEMPEE'.
        /// </summary>
        private void FillAWCPFEMPEE(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;

            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                Condition = "EMP_NO";

            //To Group Rows For per month employee count
            string strGB1 = string.Empty;
            DataRow[] dr2; //To find Rows containing Condition
            DataRow drAWCPFEMPEE = null;
            for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
            {
                DataRow dr1 = dtOWAWCPFEMPEEER.Rows[i];
                dr2 = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "'");
                if (i == 0)
                {
                    strGB1 = dr1["GB"].ToString().Trim();
                }
                if (dr2.Length == 0)
                {
                    continue;
                }
                else
                {
                    if (i == 0 || strGB1 != dr1["GB"].ToString().Trim())
                    {
                        drAWCPFEMPEE = dt2.NewRow();
                        for (int c = 0; c < dt2.Columns.Count; c++)
                        {
                            // Month columns are left at their defaults here and set only from
                            // records' AMOUNT keys, so a month with no record keeps its default.
                            if (dt2.Columns[c].ColumnName != "AMOUNT" + (c - 4).ToString())
                            {
                                drAWCPFEMPEE[c] = dr2[0][c];
                            }
                        }
                        drAWCPFEMPEE[dr1["AMOUNT"].ToString()] = dr1["AWCPFEMPEE"];
                        drAWCPFEMPEE["PAYCODE"] = "AWCPFEMPEE";
                        drAWCPFEMPEE["PAYCODE_SORT"] = "Employee Count4";
                        drAWCPFEMPEE["IDSORT"] = EmployeeCount;
                        drAWCPFEMPEE["TAMOUNT"] = decimal.Parse(dr1["AWCPFEMPEE"].ToString());
                        dt2.Rows.Add(drAWCPFEMPEE);
                        strGB1 = dr1["GB"].ToString().Trim();
                    }
                    else
                    {
                        drAWCPFEMPEE[dr1["AMOUNT"].ToString()] = dr1["AWCPFEMPEE"];
                        drAWCPFEMPEE["TAMOUNT"] = decimal.Parse(drAWCPFEMPEE["TAMOUNT"].ToString()) + decimal.Parse(dr1["AWCPFEMPEE"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Reads the AWCPFEMPER column of the shared table into one 'AWCPFEMPER' row per group;
        /// otherwise the same as FillAWCPFEMPEE.
        /// </summary>
        private void FillAWCPFEMPER(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;

            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                Condition = "EMP_NO";

            //To Group Rows For per month employee count
            string strGB1 = string.Empty;
            DataRow[] dr2; //To find rows containing Condition
            DataRow drAWCPFEMPER = null;
            for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
            {
                DataRow dr1 = dtOWAWCPFEMPEEER.Rows[i];
                dr2 = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "'");
                if (i == 0)
                {
                    strGB1 = dr1["GB"].ToString().Trim();
                }
                if (dr2.Length == 0)
                {
                    continue;
                }
                else
                {
                    if (i == 0 || strGB1 != dr1["GB"].ToString().Trim())
                    {
                        drAWCPFEMPER = dt2.NewRow();
                        for (int c = 0; c < dt2.Columns.Count; c++)
                        {
                            if (dt2.Columns[c].ColumnName != "AMOUNT" + (c - 4).ToString())
                            {
                                drAWCPFEMPER[c] = dr2[0][c];
                            }
                        }
                        drAWCPFEMPER[dr1["AMOUNT"].ToString()] = dr1["AWCPFEMPER"];
                        drAWCPFEMPER["PAYCODE"] = "AWCPFEMPER";
                        drAWCPFEMPER["PAYCODE_SORT"] = "Employee Count5";
                        drAWCPFEMPER["IDSORT"] = EmployeeCount;
                        drAWCPFEMPER["TAMOUNT"] = decimal.Parse(dr1["AWCPFEMPER"].ToString());
                        dt2.Rows.Add(drAWCPFEMPER);
                        strGB1 = dr1["GB"].ToString().Trim();
                    }
                    else
                    {
                        drAWCPFEMPER[dr1["AMOUNT"].ToString()] = dr1["AWCPFEMPER"];
                        // Adds each later month of the group to the decimal total.
                        drAWCPFEMPER["TAMOUNT"] = decimal.Parse(drAWCPFEMPER["TAMOUNT"].ToString()) + decimal.Parse(dr1["AWCPFEMPER"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Fills the 'Sick Leave' placeholder rows that FillRowsInAdvance adds, instead of creating
        /// rows. Each dtSickLeaveCount record writes LeaveTaken into its month column and adds it
        /// to TAMOUNT. A group with no placeholder, e.g. when ExcludeLeave kept leave rows out, is
        /// skipped.
        /// </summary>
        private void FillSickLeaveCount(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;

            // Here only Y, D, C and E set Condition; DD and CD are not mapped.
            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E")
                Condition = "EMP_NO";

            //To Group Rows For per month employee count
            string strGB1 = string.Empty;
            DataRow[] dr2; // to find rows containing Condition
            foreach (DataRow dr1 in dtSickLeaveCount.Rows)
            {
                // Matching on PAYCODE as well picks the placeholder rather than another report row
                // of the group. When several rows match, such as one employee number under two
                // companies, only the first is updated.
                dr2 = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='Sick Leave'");
                if (dr2.Length == 0)
                {
                    continue;
                }
                else
                {
                    // Records need no ordering, since each one finds its row again. A repeated
                    // month for a group overwrites the month cell while TAMOUNT keeps adding.
                    dr2[0][dr1["AMOUNT"].ToString()] = dr1["LeaveTaken"];
                    // TAMOUNT starts at 0 in the placeholder, so after records of 2 and 1.5 it
                    // reads 3.5.
                    dr2[0]["TAMOUNT"] = decimal.Parse(dr2[0]["TAMOUNT"].ToString()) + decimal.Parse(dr1["LeaveTaken"].ToString());
                }
            }
        }

        /// <summary>
        /// Annual leave counterpart of FillSickLeaveCount: writes LeaveTaken from
        /// dtAnnualLeaveCount into the 'Annual Leave' placeholder rows.
        /// </summary>
        private void FillAnnualLeaveCount(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;

            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E")
                Condition = "EMP_NO";

            //To Group Rows For per month employee count
            string strGB1 = string.Empty;
            DataRow[] dr2; //To find Rows containing Condition
            foreach (DataRow dr1 in dtAnnualLeaveCount.Rows)
            {
                // Filters on the group key plus PAYCODE 'Annual Leave'; groups without that
                // placeholder are skipped.
                dr2 = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='Annual Leave'");
                if (dr2.Length == 0)
                {
                    continue;
                }
                else
                {
                    dr2[0][dr1["AMOUNT"].ToString()] = dr1["LeaveTaken"];
                    dr2[0]["TAMOUNT"] = decimal.Parse(dr2[0]["TAMOUNT"].ToString()) + decimal.Parse(dr1["LeaveTaken"].ToString());
                }
            }
        }

        /// <summary>
        /// Writes the per-employee averages from AverageGrossWageByPeriod into the 'Average Gross
        /// Wage' placeholder rows, so it must run after that method and after FillRowsInAdvance.
        /// TAMOUNT becomes the sum of the monthly averages, e.g. 3000 and 3200 give 6200.
        /// </summary>
        private void FillAverageGrossWage(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;

            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E")
                Condition = "EMP_NO";


            //To Group Rows For per month employee count
            DataRow[] dr2; //To find rows containing Condition
            foreach (DataRow dr1 in dtAverageGrossWage.Rows)
            {
                // Matches the group key and the placeholder's PAYCODE; only the first match is
                // updated.
                dr2 = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='Average Gross Wage'");
                if (dr2.Length == 0)
                {
                    continue;
                }
                else
                {
                    dr2[0][dr1["AMOUNT"].ToString()] = dr1["AverageGrossWage"];
                    dr2[0]["TAMOUNT"] = decimal.Parse(dr2[0]["TAMOUNT"].ToString()) + decimal.Parse(dr1["AverageGrossWage"].ToString());
                }
            }
        }

        /// <summary>
        /// Writes dtTotalOT's TOTALOT values month by month into the 'TOTAL OT' placeholder rows
        /// and totals them in TAMOUNT. Unlike the leave and gross wage fills, it also maps DD and
        /// CD to EMP_NO, matching the groupings TotalOTByPeriod accepts.
        /// </summary>
        private void FillTotalOT(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;

            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                Condition = "EMP_NO";

            //To Group Rows For per month employee count
            DataRow[] dr2; //To find rows containing Condition
            foreach (DataRow dr1 in dtTotalOT.Rows)
            {
                // The filter joins the escaped group key with PAYCODE 'TOTAL OT'.
                dr2 = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='TOTAL OT'");
                if (dr2.Length == 0)
                {
                    continue;
                }
                else
                {
                    dr2[0][dr1["AMOUNT"].ToString()] = dr1["TOTALOT"];
                    // Running total over months, e.g. OT of 250 and 410 gives 660.
                    dr2[0]["TAMOUNT"] = decimal.Parse(dr2[0]["TAMOUNT"].ToString()) + decimal.Parse(dr1["TOTALOT"].ToString());
                }
            }
        }

        /// <summary>
        /// Adds zero-valued placeholder rows to dt2, one per distinct group and label, for Sick
        /// Leave, Annual Leave, Average Gross Wage and TOTAL OT; the matching Fill methods complete
        /// them later. Without isGrpByCompany it hands off to the three-argument overload. With it,
        /// employee-level groups are keyed by employee number and company together.
        /// </summary>
        private void FillRowsInAdvance(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
            {
                FillRowsInAdvance(ref dt2, EmployeeCount, itmPayhis);
                return;
            }
            // dt2.Rows[0] is the template for every placeholder, so an empty table returns before
            // anything is read.
            if (dt2.Rows.Count == 0)
                return;
            // E, DD and CD all count as employee-level printing.
            bool byEmployee = itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD";
            //Add Rows For : Sick Leave,Annual Leave,Average Gross Wage,Total OT Amount
            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (byEmployee)
            {
                // When printing by employee (also DD and CD), the company is kept alongside the employee number, so
                // the same EMP_NO under two companies gets separate placeholders.
                Condition = "EMP_NO";
                // Condition2 is a shared field set only on this branch, and below it is read only
                // when byEmployee is true.
                Condition2 = "COMPANY";
            }
            // ToTable with true returns the distinct key combinations in dt2's default view, taken
            // before any placeholder is added, so each group gets one row per label. Example: rows
            // for E1 in companies A and B and for E2 in A give three keys.
            DataTable dt = byEmployee ? dt2.DefaultView.ToTable(true, new string[] { Condition, Condition2 }) : dt2.DefaultView.ToTable(true, new string[] { Condition });
            DataRow dr;
            // ExcludeLeave drops both leave placeholders, and the leave fills then have no rows to
            // update.
            if (!itmPayhis.ExcludeLeave)
            {
                //Add Sick Leave
                foreach (DataRow dr2 in dt.Rows)
                {
                    dr = dt2.NewRow();
                    // Copies every non-month column from the first row of dt2, using the same
                    // name-at-position rule as the Fill methods. The group key is then overwritten
                    // with the real group.
                    for (int c = 0; c < dt2.Columns.Count; c++)
                    {
                        if (dt2.Columns[c].ColumnName != "AMOUNT" + (c - 4).ToString())
                        {
                            dr[c] = dt2.Rows[0][c];
                        }
                    }
                    // TAMOUNT starts at 0 so the leave, gross wage and OT fills can add month
                    // values to it.
                    dr["TAMOUNT"] = 0;
                    dr["IDSORT"] = EmployeeCount;
                    // The group key, and for employee printing the company too, come from the
                    // distinct key row rather than the template.
                    dr[Condition] = dr2[Condition];
                    if (byEmployee)
                        dr[Condition2] = dr2[Condition2];
                    dr["PAYCODE"] = "Sick Leave";
                    dr["PAYCODE_SORT"] = "Sick Leave";
                    dt2.Rows.Add(dr);
                }

                //Add Annual Leave
                foreach (DataRow dr2 in dt.Rows)
                {
                    // Annual Leave placeholders are built the same way as the Sick Leave ones.
                    dr = dt2.NewRow();
                    for (int c = 0; c < dt2.Columns.Count; c++)
                    {
                        if (dt2.Columns[c].ColumnName != "AMOUNT" + (c - 4).ToString())
                        {
                            dr[c] = dt2.Rows[0][c];
                        }
                    }
                    dr["TAMOUNT"] = 0;
                    dr["IDSORT"] = EmployeeCount;
                    dr[Condition] = dr2[Condition];
                    if (byEmployee)
                        dr[Condition2] = dr2[Condition2];
                    dr["PAYCODE"] = "Annual Leave";
                    dr["PAYCODE_SORT"] = "Annual Leave";
                    dt2.Rows.Add(dr);
                }
            }

            //Add Average Gross Wage
            foreach (DataRow dr2 in dt.Rows)
            {
                // Average Gross Wage placeholders are added whether or not leave is excluded.
                dr = dt2.NewRow();
                for (int c = 0; c < dt2.Columns.Count; c++)
                {
                    if (dt2.Columns[c].ColumnName != "AMOUNT" + (c - 4).ToString())
                    {
                        dr[c] = dt2.Rows[0][c];
                    }
                }
                dr["TAMOUNT"] = 0;
                dr["IDSORT"] = EmployeeCount;
                dr[Condition] = dr2[Condition];
                if (byEmployee)
                    dr[Condition2] = dr2[Condition2];
                dr["PAYCODE"] = "Average Gross Wage";
                dr["PAYCODE_SORT"] = "Average Gross Wage";
                dt2.Rows.Add(dr);
            }

            //Add TOTAL OT
            foreach (DataRow dr2 in dt.Rows)
            {
                // TOTAL OT placeholders are also added for every group.
                dr = dt2.NewRow();
                for (int c = 0; c < dt2.Columns.Count; c++)
                {
                    if (dt2.Columns[c].ColumnName != "AMOUNT" + (c - 4).ToString())
                    {
                        dr[c] = dt2.Rows[0][c];
                    }
                }
                dr["TAMOUNT"] = 0;
                dr["IDSORT"] = EmployeeCount;
                dr[Condition] = dr2[Condition];
                if (byEmployee)
                    dr[Condition2] = dr2[Condition2];
                // FillTotalOT finds this row by the PAYCODE 'TOTAL OT', so the label text must
                // match exactly.
                dr["PAYCODE"] = "TOTAL OT";
                dr["PAYCODE_SORT"] = "TOTAL OT";
                dt2.Rows.Add(dr);
            }
        }
    }
}
