/*
 * Builds a reconciliation table that compares each employee's allowance amounts in a current
 * period against a comparison period. OpenTablePeriodProfile runs SQL queries through
 * DbConnect.OpenTable and reads the results back from DbConn.dbDataSet under fixed temporary
 * names. It merges the rows into one keyed table and can add employer and employee contribution
 * rows. It then fills department and cost centre from GetDepartment, GetCostCentre and
 * CompanynameAdapter, computes variances, sorts, filters and numbers the rows, and adds the result
 * to the same DataSet under the caller's table name. Failures from OpenTable are recorded in
 * ErrMsg rather than stopping the run.
 */
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using System;
    using System.Data;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.Class;

    /// <summary>
    /// Stateless apart from the last error text, so one instance can serve several reconciliation
    /// runs, but each run writes into the DbConnect instance it is given.
    /// </summary>
    public class AllowReconcilAdapter
    {
        /// <summary>
        /// Holds the error text copied from DbConnect after a failed OpenTable call; it is not
        /// cleared between calls, so it may still describe an earlier failure.
        /// </summary>
        protected string sErrMsg;

        public AllowReconcilAdapter()
        {
        }

        public string ErrMsg
        {
            get
            {
                return this.sErrMsg;
            }
            set
            {
                this.sErrMsg = value;
            }
        }

        /// <summary>
        /// Returns false when the merged table ends up with no rows, and in that case adds nothing
        /// named sTableName to the DataSet. Otherwise it returns true after adding the filtered
        /// table. GrandTotal1, GrandTotal2 and GrandTotalV are added to with +=, so a caller
        /// reusing the same item must reset them first. Dept, CostCentre, PayCode and Emp are
        /// pasted directly inside IN (...) lists, so they must already be comma-separated SQL
        /// literals. Xquery and Uquery are appended as raw SQL fragments.
        /// </summary>
        public bool OpenTablePeriodProfile(ref DbConnect DbConn, bool bWithTrans, AllowReconcilProfileItem itemAlwReconcil, string sTableName)
        {
            // str holds each SQL statement in turn, str2 the department and cost-centre filter,
            // and str3 the exclusion built from Wquery; str2 and str3 are reused unchanged in all
            // four queries.
            string str = string.Empty;
            string str2 = string.Empty;
            string str3 = string.Empty;
            try
            {
                // The filters start with " AND " so they can be appended after the fixed WHERE
                // conditions; empty settings add nothing.
                if (!string.IsNullOrEmpty(itemAlwReconcil.Dept))
                {
                    str2 = str2 + " AND DEPARTMENT_CODE IN (" + itemAlwReconcil.Dept + ")";
                }
                if (!string.IsNullOrEmpty(itemAlwReconcil.CostCentre))
                {
                    str2 = str2 + " AND COST_CENTRE_CODE IN (" + itemAlwReconcil.CostCentre + ")";
                }
                // Wraps the extra condition as NOT (EMP_NO <> '' ...), so rows that satisfy the
                // Wquery condition are dropped from every query. Wquery itself must therefore
                // begin with a connector such as AND.
                if (!string.IsNullOrEmpty(itemAlwReconcil.Wquery))
                {
                    str3 = " AND NOT (EMPLOYEE.EMP_NO <> '' " + itemAlwReconcil.Wquery + ") ";
                }
                // Current-period query. ALLOWNCE.[YEAR] takes the first four characters of the
                // trimmed period, so a period of 202403 matches year 2024, and a period shorter
                // than four characters makes Substring throw. Cycle is placed between single
                // quotes, so a value of 1','2 produces IN ('1','2'). Trial-run rows marked T are
                // excluded. The GROUP BY lists more columns than are selected, so one employee and
                // pay code can return several rows.
                str = "SELECT EMPLOYEE.EMP_NO, UPPER(EMPLOYEE.EMP_NAME) EMP_NAME, P_HTRX.PAYCODE,ALLOWNCE.[DESC], SUM(ISNULL(P_HTRX.AMT_EE, 0)) AMT_EE, SUM(ISNULL(P_HTRX.AMT_ER, 0)) AMT_ER FROM EMPLOYEE, ALLOWNCE, P_HTRX WHERE EMPLOYEE.EMP_NO = P_HTRX.EMPCODE AND P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE AND ALLOWNCE.[YEAR]= '" + itemAlwReconcil.CurrentPeriod.Trim().Substring(0, 4).ToString() + "' AND P_HTRX.PERIOD = '" + itemAlwReconcil.CurrentPeriod.Trim().ToString() + "' AND P_HTRX.CYCLE IN ('" + itemAlwReconcil.Cycle + "') AND (P_HTRX.TRIAL_RUN<> 'T' OR P_HTRX.TRIAL_RUN IS NULL)  AND P_HTRX.PAYCODE IN (" + itemAlwReconcil.PayCode + ") AND EMPLOYEE.EMP_NO IN (" + itemAlwReconcil.Emp + ") AND P_HTRX.TRANSTYPE='ALLOW'" + str2 + itemAlwReconcil.Xquery + itemAlwReconcil.Uquery + str3 + " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME,P_HTRX.PERIOD,P_HTRX.PAYCODE,ALLOWNCE.[DESC],P_HTRX.FREQUENCY,P_HTRX.RATE,P_HTRX.DEPARTMENT,P_HTRX.CATEGORY ORDER BY P_HTRX.PAYCODE,EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME";
                // A failed OpenTable only records the message; execution continues and later reads
                // TempTable1 from the DataSet regardless.
                bool flag = DbConn.OpenTable(str, bWithTrans, "TempTable1");
                if (!flag)
                {
                    this.ErrMsg = DbConn.ErrMsg;
                }
                // Comparison-period query; apart from using ComparePeriod for both the year and
                // the period, it matches the current-period query, so both sides are filtered
                // identically.
                str = "SELECT EMPLOYEE.EMP_NO, UPPER(EMPLOYEE.EMP_NAME) EMP_NAME, P_HTRX.PAYCODE,ALLOWNCE.[DESC],SUM(ISNULL(P_HTRX.AMT_EE, 0)) AMT_EE, SUM(ISNULL(P_HTRX.AMT_ER, 0)) AMT_ER FROM EMPLOYEE, ALLOWNCE, P_HTRX WHERE EMPLOYEE.EMP_NO = P_HTRX.EMPCODE AND P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE AND ALLOWNCE.[YEAR]= '" + itemAlwReconcil.ComparePeriod.Trim().Substring(0, 4).ToString() + "' AND P_HTRX.PERIOD = '" + itemAlwReconcil.ComparePeriod.Trim().ToString() + "' AND P_HTRX.CYCLE IN ('" + itemAlwReconcil.Cycle + "') AND(P_HTRX.TRIAL_RUN<> 'T' OR P_HTRX.TRIAL_RUN IS NULL)  AND P_HTRX.PAYCODE IN (" + itemAlwReconcil.PayCode + ") AND EMPLOYEE.EMP_NO IN (" + itemAlwReconcil.Emp + ") AND P_HTRX.TRANSTYPE='ALLOW'" + str2 + itemAlwReconcil.Xquery + itemAlwReconcil.Uquery + str3 + " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME,P_HTRX.PERIOD,P_HTRX.PAYCODE,ALLOWNCE.[DESC],P_HTRX.FREQUENCY,P_HTRX.RATE,P_HTRX.DEPARTMENT,P_HTRX.CATEGORY ORDER BY P_HTRX.PAYCODE,EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME";
                flag = DbConn.OpenTable(str, bWithTrans, "TempTable2");
                if (!flag)
                {
                    this.ErrMsg = DbConn.ErrMsg;
                }
                // num and num2 hold AMOUNT1 and AMOUNT2 of the row currently being processed in
                // the variance loop.
                decimal num = 0M;
                decimal num2 = 0M;
                // Working table in which each row pairs one employee and pay code with the current
                // amount (AMOUNT1) and the comparison amount (AMOUNT2). The NO and HEADCOUNT
                // columns are filled only when the output rows are copied.
                DataTable table = new DataTable();
                table.Clear();
                DataRow row = null;
                table.Columns.Add("NO", typeof(int));
                table.Columns.Add("EMPNO", typeof(string));
                table.Columns.Add("EMPNAME", typeof(string));
                table.Columns.Add("PAYCODE", typeof(string));
                table.Columns.Add("CODEDESCR", typeof(string));
                table.Columns.Add("DEPTCODE", typeof(string));
                table.Columns.Add("DEPTDESC", typeof(string));
                table.Columns.Add("COSTCENTRECODE", typeof(string));
                table.Columns.Add("COSTCENTREDESC", typeof(string));
                table.Columns.Add("AMOUNT1", typeof(double));
                table.Columns.Add("AMOUNT2", typeof(double));
                table.Columns.Add("VARIANCES", typeof(double));
                table.Columns.Add("HEADCOUNT", typeof(int));
                // The key (EMPNO, PAYCODE, CODEDESCR) lets Rows.Find match comparison rows to
                // current rows. Rows.Add throws a ConstraintException if a second row with the
                // same key is added.
                DataColumn[] columns = new DataColumn[]
                {
                    table.Columns["EMPNO"],
                    table.Columns["PAYCODE"],
                    table.Columns["CODEDESCR"]
                };
                table.PrimaryKey = columns;
                // Every current-period row becomes a new working row with only AMOUNT1 set;
                // AMOUNT2 stays DBNull until a matching comparison row is found.
                if (DbConn.dbDataSet.Tables["TempTable1"].Rows.Count > 0)
                {
                    for (int i = 0; i < DbConn.dbDataSet.Tables["TempTable1"].Rows.Count; i++)
                    {
                        DataRow row2 = DbConn.dbDataSet.Tables["TempTable1"].Rows[i];
                        string str4 = row2["EMP_NO"].ToString().Trim();
                        string str5 = row2["EMP_NAME"].ToString().Trim();
                        string str6 = row2["PAYCODE"].ToString().Trim();
                        string str7 = row2["DESC"].ToString().Trim();
                        // Only AMT_EE is carried into the allowance rows; an empty value becomes 0
                        // instead of making decimal.Parse throw.
                        decimal num4 = (row2["AMT_EE"].ToString().Trim() == "") ? 0M : decimal.Parse(row2["AMT_EE"].ToString().Trim());
                        row = table.NewRow();
                        row["EMPNO"] = str4;
                        row["EMPNAME"] = str5;
                        row["PAYCODE"] = str6;
                        row["CODEDESCR"] = str7;
                        row["AMOUNT1"] = num4;
                        table.Rows.Add(row);
                    }
                }
                // Comparison rows either fill AMOUNT2 on the matching current row or create a row
                // of their own with AMOUNT1 set to 0. For example, a pay code paid only in the
                // comparison period gives AMOUNT1 0 and AMOUNT2 equal to its amount.
                if (DbConn.dbDataSet.Tables["TempTable2"].Rows.Count > 0)
                {
                    for (int j = 0; j < DbConn.dbDataSet.Tables["TempTable2"].Rows.Count; j++)
                    {
                        DataRow row3 = DbConn.dbDataSet.Tables["TempTable2"].Rows[j];
                        string str8 = row3["EMP_NO"].ToString().Trim();
                        string str9 = row3["EMP_NAME"].ToString().Trim();
                        string str10 = row3["PAYCODE"].ToString().Trim();
                        string str11 = row3["DESC"].ToString().Trim();
                        decimal num5 = (row3["AMT_EE"].ToString().Trim() == "") ? 0M : decimal.Parse(row3["AMT_EE"].ToString().Trim());
                        // The lookup key must match the primary key's column order: employee
                        // number, pay code, then description.
                        object[] keys = new object[] { str8, str10, str11 };
                        DataRow row4 = table.Rows.Find(keys);
                        if (row4 != null)
                        {
                            // If several comparison rows share the key, each one overwrites
                            // AMOUNT2, so only the last one read remains.
                            row4["AMOUNT2"] = num5;
                        }
                        else
                        {
                            row = table.NewRow();
                            row["EMPNO"] = str8;
                            row["EMPNAME"] = str9;
                            row["PAYCODE"] = str10;
                            row["CODEDESCR"] = str11;
                            row["AMOUNT1"] = 0;
                            row["AMOUNT2"] = num5;
                            table.Rows.Add(row);
                        }
                    }
                }
                // Both contribution queries run when either flag is set. The flags then decide
                // whether ER_ rows, EE_ rows, or both are built from the same two result sets.
                if (itemAlwReconcil.IncludeEmployer || itemAlwReconcil.IncludeEmployee)
                {
                    DataRow[] rowArray2;
                    // TempTable3 holds current-period contribution rows with columns EMP_NO(0),
                    // EMP_NAME(1), PAYCODE(2), ER_DESC(3), EE_DESC(4), AMT_EE(5), AMT_ER(6). The
                    // numeric indexes used further down depend on this column order. HRD gets an
                    // employer description but an empty employee description.
                    str = "SELECT EMPLOYEE.EMP_NO, UPPER(EMPLOYEE.EMP_NAME) EMP_NAME, PAYCODE, (CASE WHEN PAYCODE = 'EPF_EMP' THEN 'Employer EPF' WHEN PAYCODE = 'EPFVOL_EMP' THEN 'Employer Voluntary' WHEN PAYCODE = 'SOCSO_EMP' THEN 'Employer SOCSO' WHEN PAYCODE = 'EIS_EMP' THEN 'Employer EIS' WHEN PAYCODE = 'HRD' THEN 'HRD' END) AS ER_DESC,(CASE WHEN PAYCODE = 'EPF_EMP' THEN 'Employee EPF' WHEN PAYCODE = 'EPFVOL_EMP' THEN 'Employee Voluntary' WHEN PAYCODE = 'SOCSO_EMP' THEN 'Employee SOCSO' WHEN PAYCODE = 'EIS_EMP' THEN 'Employee EIS' ELSE '' END) AS EE_DESC, SUM(ISNULL(P_HTRX.AMT_EE, 0)) AMT_EE, SUM(ISNULL(P_HTRX.AMT_ER, 0)) AMT_ER FROM EMPLOYEE,P_HTRX WHERE EMPLOYEE.EMP_NO = P_HTRX.EMPCODE AND P_HTRX.PAYCODE IN ('EPF_EMP', 'EPF_EMP', 'EIS_EMP', 'SOCSO_EMP','HRD', 'EPFVOL_EMP') AND PERIOD = '" + itemAlwReconcil.CurrentPeriod.Trim().ToString() + "' AND EMPCODE IN (" + itemAlwReconcil.Emp + ") AND CYCLE IN ('" + itemAlwReconcil.Cycle + "')" + str2 + itemAlwReconcil.Xquery + itemAlwReconcil.Uquery + str3 + " GROUP BY EMPLOYEE.EMP_NO, EMP_NAME, PAYCODE ORDER BY EMP_NO";
                    flag = DbConn.OpenTable(str, bWithTrans, "TempTable3");
                    if (!flag)
                    {
                        this.ErrMsg = DbConn.ErrMsg;
                    }
                    // TempTable4 has the same shape as TempTable3 but for ComparePeriod.
                    str = "SELECT EMPLOYEE.EMP_NO, UPPER(EMPLOYEE.EMP_NAME) EMP_NAME, PAYCODE, (CASE WHEN PAYCODE = 'EPF_EMP' THEN 'Employer EPF' WHEN PAYCODE = 'EPFVOL_EMP' THEN 'Employer Voluntary' WHEN PAYCODE = 'SOCSO_EMP' THEN 'Employer SOCSO' WHEN PAYCODE = 'EIS_EMP' THEN 'Employer EIS' WHEN PAYCODE = 'HRD' THEN 'HRD' END) AS ER_DESC,(CASE WHEN PAYCODE = 'EPF_EMP' THEN 'Employee EPF' WHEN PAYCODE = 'EPFVOL_EMP' THEN 'Employee Voluntary' WHEN PAYCODE = 'SOCSO_EMP' THEN 'Employee SOCSO' WHEN PAYCODE = 'EIS_EMP' THEN 'Employee EIS' ELSE '' END) AS EE_DESC, SUM(ISNULL(P_HTRX.AMT_EE, 0)) AMT_EE, SUM(ISNULL(P_HTRX.AMT_ER, 0)) AMT_ER FROM EMPLOYEE,P_HTRX WHERE EMPLOYEE.EMP_NO = P_HTRX.EMPCODE AND P_HTRX.PAYCODE IN ('EPF_EMP', 'EPF_EMP', 'EIS_EMP', 'SOCSO_EMP','HRD', 'EPFVOL_EMP') AND PERIOD = '" + itemAlwReconcil.ComparePeriod.Trim().ToString() + "' AND EMPCODE IN (" + itemAlwReconcil.Emp + ") AND CYCLE IN ('" + itemAlwReconcil.Cycle + "')" + str2 + itemAlwReconcil.Xquery + itemAlwReconcil.Uquery + str3 + " GROUP BY EMPLOYEE.EMP_NO, EMP_NAME, PAYCODE ORDER BY EMP_NO";
                    flag = DbConn.OpenTable(str, bWithTrans, "TempTable4");
                    if (!flag)
                    {
                        this.ErrMsg = DbConn.ErrMsg;
                    }
                    // Employer rows get the pay code prefixed with ER_ and use AMT_ER and ER_DESC.
                    // The prefix keeps their keys apart from the allowance rows, so current-period
                    // ER_ rows are added without a Find.
                    if (itemAlwReconcil.IncludeEmployer)
                    {
                        if (DbConn.dbDataSet.Tables["TempTable3"].Rows.Count > 0)
                        {
                            for (int k = 0; k < DbConn.dbDataSet.Tables["TempTable3"].Rows.Count; k++)
                            {
                                DataRow row5 = DbConn.dbDataSet.Tables["TempTable3"].Rows[k];
                                string str12 = row5["EMP_NO"].ToString().Trim();
                                string str13 = row5["EMP_NAME"].ToString().Trim();
                                string str14 = "ER_" + row5["PAYCODE"].ToString().Trim();
                                string str15 = row5["ER_DESC"].ToString().Trim();
                                decimal num6 = (row5["AMT_ER"].ToString().Trim() == "") ? 0M : decimal.Parse(row5["AMT_ER"].ToString().Trim());
                                // When IncludeVolu is set and VoluActive is F, the employer
                                // EPFVOL_EMP amount is folded into the ER_EPF_EMP row. For
                                // example, EPF_EMP AMT_ER 500 plus EPFVOL_EMP AMT_ER 50 gives
                                // AMOUNT1 550. The separate ER_EPFVOL_EMP row is dropped later in
                                // the filtering loop.
                                if (itemAlwReconcil.IncludeVolu && (itemAlwReconcil.VoluActive == "F"))
                                {
                                    if (str14 == "ER_EPF_EMP")
                                    {
                                        // Quotes in the employee number and name are doubled so
                                        // the DataTable.Select expression stays valid; only the
                                        // first matching row is used.
                                        rowArray2 = DbConn.dbDataSet.Tables["TempTable3"].Select("PAYCODE = 'EPFVOL_EMP' AND EMP_NO = '" + str12.Replace("'", "''") + "' AND EMP_NAME = '" + str13.Replace("'", "''") + "'");
                                        if (rowArray2.Length != 0)
                                        {
                                            // Index 6 is AMT_ER in the TempTable3 column order.
                                            decimal num7 = (rowArray2[0][6].ToString().Trim() == "") ? 0M : decimal.Parse(rowArray2[0][6].ToString().Trim());
                                            num6 += num7;
                                        }
                                    }
                                }
                                row = table.NewRow();
                                row["EMPNO"] = str12;
                                row["EMPNAME"] = str13;
                                row["PAYCODE"] = str14;
                                row["CODEDESCR"] = str15;
                                row["AMOUNT1"] = num6;
                                table.Rows.Add(row);
                            }
                        }
                        // Comparison employer rows are matched by key, like the allowance rows.
                        // Amounts absent from the current period get AMOUNT1 0.
                        if (DbConn.dbDataSet.Tables["TempTable4"].Rows.Count > 0)
                        {
                            for (int m = 0; m < DbConn.dbDataSet.Tables["TempTable4"].Rows.Count; m++)
                            {
                                DataRow row6 = DbConn.dbDataSet.Tables["TempTable4"].Rows[m];
                                string str16 = row6["EMP_NO"].ToString().Trim();
                                string str17 = row6["EMP_NAME"].ToString().Trim();
                                string str18 = "ER_" + row6["PAYCODE"].ToString().Trim();
                                string str19 = row6["ER_DESC"].ToString().Trim();
                                decimal num8 = (row6["AMT_ER"].ToString().Trim() == "") ? 0M : decimal.Parse(row6["AMT_ER"].ToString().Trim());
                                // Applies the same voluntary fold-in to the comparison side, so
                                // the ER_EPF_EMP rows on both sides include the same components.
                                if (itemAlwReconcil.IncludeVolu && (itemAlwReconcil.VoluActive == "F"))
                                {
                                    if (str18 == "ER_EPF_EMP")
                                    {
                                        rowArray2 = DbConn.dbDataSet.Tables["TempTable4"].Select("PAYCODE = 'EPFVOL_EMP' AND EMP_NO = '" + str16.Replace("'", "''") + "' AND EMP_NAME = '" + str17.Replace("'", "''") + "'");
                                        if (rowArray2.Length != 0)
                                        {
                                            decimal num9 = (rowArray2[0][6].ToString().Trim() == "") ? 0M : decimal.Parse(rowArray2[0][6].ToString().Trim());
                                            num8 += num9;
                                        }
                                    }
                                }
                                object[] objArray2 = new object[] { str16, str18, str19 };
                                DataRow row7 = table.Rows.Find(objArray2);
                                if (row7 != null)
                                {
                                    row7["AMOUNT2"] = num8;
                                }
                                else
                                {
                                    row = table.NewRow();
                                    row["EMPNO"] = str16;
                                    row["EMPNAME"] = str17;
                                    row["PAYCODE"] = str18;
                                    row["CODEDESCR"] = str19;
                                    row["AMOUNT1"] = 0;
                                    row["AMOUNT2"] = num8;
                                    table.Rows.Add(row);
                                }
                            }
                        }
                    }
                    // Employee rows get the pay code prefixed with EE_ and use AMT_EE and EE_DESC.
                    if (itemAlwReconcil.IncludeEmployee)
                    {
                        if (DbConn.dbDataSet.Tables["TempTable3"].Rows.Count > 0)
                        {
                            for (int n = 0; n < DbConn.dbDataSet.Tables["TempTable3"].Rows.Count; n++)
                            {
                                DataRow row8 = DbConn.dbDataSet.Tables["TempTable3"].Rows[n];
                                string str20 = row8["EMP_NO"].ToString().Trim();
                                string str21 = row8["EMP_NAME"].ToString().Trim();
                                string str22 = "EE_" + row8["PAYCODE"].ToString().Trim();
                                string str23 = row8["EE_DESC"].ToString().Trim();
                                decimal num10 = (row8["AMT_EE"].ToString().Trim() == "") ? 0M : decimal.Parse(row8["AMT_EE"].ToString().Trim());
                                if (itemAlwReconcil.IncludeVolu && (itemAlwReconcil.VoluActive == "F"))
                                {
                                    if (str22 == "EE_EPF_EMP")
                                    {
                                        rowArray2 = DbConn.dbDataSet.Tables["TempTable3"].Select("PAYCODE = 'EPFVOL_EMP' AND EMP_NO = '" + str20.Replace("'", "''") + "' AND EMP_NAME = '" + str21.Replace("'", "''") + "'");
                                        if (rowArray2.Length != 0)
                                        {
                                            // Index 5 is AMT_EE, the employee-side amount, in the
                                            // TempTable3 column order.
                                            decimal num11 = (rowArray2[0][5].ToString().Trim() == "") ? 0M : decimal.Parse(rowArray2[0][5].ToString().Trim());
                                            num10 += num11;
                                        }
                                    }
                                }
                                // HRD has no employee-side row; EE_HRD is skipped on both the
                                // current and comparison sides.
                                if (str22 != "EE_HRD")
                                {
                                    row = table.NewRow();
                                    row["EMPNO"] = str20;
                                    row["EMPNAME"] = str21;
                                    row["PAYCODE"] = str22;
                                    row["CODEDESCR"] = str23;
                                    row["AMOUNT1"] = num10;
                                    table.Rows.Add(row);
                                }
                            }
                        }
                        if (DbConn.dbDataSet.Tables["TempTable4"].Rows.Count > 0)
                        {
                            for (int num12 = 0; num12 < DbConn.dbDataSet.Tables["TempTable4"].Rows.Count; num12++)
                            {
                                DataRow row9 = DbConn.dbDataSet.Tables["TempTable4"].Rows[num12];
                                string str24 = row9["EMP_NO"].ToString().Trim();
                                string str25 = row9["EMP_NAME"].ToString().Trim();
                                string str26 = "EE_" + row9["PAYCODE"].ToString().Trim();
                                string str27 = row9["EE_DESC"].ToString().Trim();
                                decimal num13 = (row9["AMT_EE"].ToString().Trim() == "") ? 0M : decimal.Parse(row9["AMT_EE"].ToString().Trim());
                                if (itemAlwReconcil.IncludeVolu && (itemAlwReconcil.VoluActive == "F"))
                                {
                                    if (str26 == "EE_EPF_EMP")
                                    {
                                        rowArray2 = DbConn.dbDataSet.Tables["TempTable4"].Select("PAYCODE = 'EPFVOL_EMP' AND EMP_NO = '" + str24.Replace("'", "''") + "' AND EMP_NAME = '" + str25.Replace("'", "''") + "'");
                                        if (rowArray2.Length != 0)
                                        {
                                            decimal num14 = (rowArray2[0][5].ToString().Trim() == "") ? 0M : decimal.Parse(rowArray2[0][5].ToString().Trim());
                                            num13 += num14;
                                        }
                                    }
                                }
                                object[] objArray3 = new object[] { str24, str26, str27 };
                                // The Find runs before the HRD check, but its result is used only
                                // for non-HRD pay codes.
                                DataRow row10 = table.Rows.Find(objArray3);
                                if (str26 != "EE_HRD")
                                {
                                    if (row10 != null)
                                    {
                                        row10["AMOUNT2"] = num13;
                                    }
                                    else
                                    {
                                        row = table.NewRow();
                                        row["EMPNO"] = str24;
                                        row["EMPNAME"] = str25;
                                        row["PAYCODE"] = str26;
                                        row["CODEDESCR"] = str27;
                                        row["AMOUNT1"] = 0;
                                        row["AMOUNT2"] = num13;
                                        table.Rows.Add(row);
                                    }
                                }
                            }
                        }
                    }
                }
                // Fills organisation details and the variance for every merged row. Department and
                // cost centre are looked up for CurrentPeriod, even for rows that exist only in
                // the comparison period. Each row costs four database round trips.
                for (int num15 = 0; num15 < table.Rows.Count; num15++)
                {
                    DataRow dataRow = table.Rows[num15];
                    string ParamEmpNo = dataRow["EMPNO"].ToString().Trim();
                    string time = itemAlwReconcil.CurrentPeriod.Trim();
                    dataRow["DEPTCODE"] = this.GetDepartment(ref DbConn, false, ParamEmpNo, time);
                    dataRow["COSTCENTRECODE"] = this.GetCostCentre(ref DbConn, false, ParamEmpNo, time);
                    // A new CompanynameAdapter is created per row; DEP and CST select which kind
                    // of code GetDescription looks up.
                    CompanynameAdapter adapter = new CompanynameAdapter();
                    dataRow["DEPTDESC"] = adapter.GetDescription(ref DbConn, false, dataRow["DEPTCODE"].ToString(), "DEP");
                    dataRow["COSTCENTREDESC"] = adapter.GetDescription(ref DbConn, false, dataRow["COSTCENTRECODE"].ToString(), "CST");
                    if (dataRow["AMOUNT2"].ToString() == "")
                    {
                        num2 = 0M;
                        dataRow["AMOUNT2"] = 0;
                    }
                    else
                    {
                        num2 = decimal.Parse(dataRow["AMOUNT2"].ToString());
                    }
                    if (dataRow["AMOUNT1"].ToString() == "")
                    {
                        num = 0M;
                        dataRow["AMOUNT1"] = 0;
                    }
                    else
                    {
                        num = decimal.Parse(dataRow["AMOUNT1"].ToString());
                    }
                    // Variance is current minus comparison: AMOUNT1 1200 and AMOUNT2 1000 give
                    // 200, and a pay code present only in the comparison period gives a negative
                    // value.
                    dataRow["VARIANCES"] = num - num2;
                }
                // GroupBy A orders by pay code, D by department then employee, and C by cost
                // centre then employee. Any other value leaves the sort empty, so rows keep their
                // insertion order.
                if (itemAlwReconcil.GroupBy == "A")
                {
                    table.DefaultView.Sort = "PAYCODE ASC";
                }
                else if (itemAlwReconcil.GroupBy == "D")
                {
                    table.DefaultView.Sort = "DEPTCODE ASC,EMPNO ASC";
                }
                else if (itemAlwReconcil.GroupBy == "C")
                {
                    table.DefaultView.Sort = "COSTCENTRECODE ASC,EMPNO ASC";
                }
                // ToTable copies the rows in view order, so the index-based loop below walks the
                // rows sorted.
                table = table.DefaultView.ToTable();
                // data receives the same columns but starts empty; only rows that pass the filters
                // are copied into it.
                DataTable data = new DataTable(sTableName);
                data = table.Clone();
                data.Clear();
                data.TableName = sTableName;
                if (table.Rows.Count <= 0)
                {
                    return false;
                }
                // num17 is the next NO value within the current group. str28 and str29 remember
                // the group values of the last copied row, so numbering restarts when they change.
                int num17 = 1;
                string str28 = string.Empty;
                string str29 = string.Empty;
                for (int ii = 0; ii < table.Rows.Count; ii++)
                {
                    bool bRepost = true;
                    string str30 = string.Empty;
                    // str30 collects the same filter settings as a DataTable.Select expression,
                    // which the HEADCOUNT queries use. bRepost separately decides whether this row
                    // is copied.
                    if (itemAlwReconcil.ZeroMonth == "Y")
                    {
                        str30 = str30 + " AND (AMOUNT1 <> 0 OR AMOUNT2 <> 0)";
                        // AMOUNT1 and AMOUNT2 are double columns, so a zero amount prints as "0".
                        // With ZeroMonth Y, a row is skipped when either amount is zero.
                        if (((table.Rows[ii]["AMOUNT1"].ToString().Trim() == "0") || (table.Rows[ii]["AMOUNT2"].ToString().Trim() == "0")) || ((table.Rows[ii]["AMOUNT1"].ToString().Trim() == "0") && (table.Rows[ii]["AMOUNT2"].ToString().Trim() == "0")))
                        {
                            bRepost = false;
                        }
                    }
                    // With ZeroVariance Y, rows whose variance prints as "0" are skipped.
                    if (itemAlwReconcil.ZeroVariance == "Y")
                    {
                        str30 = str30 + " AND VARIANCES <> 0";
                        if (table.Rows[ii]["VARIANCES"].ToString().Trim() == "0")
                        {
                            bRepost = false;
                        }
                    }
                    if ((itemAlwReconcil.VoluActive == "T") || itemAlwReconcil.IncludeVolu)
                    {
                        str30 = str30 + " AND PAYCODE NOT IN ('ER_EPFVOL_EMP', 'EE_EPFVOL_EMP')";
                    }
                    // EPFVOL_EMP rows on either side are never copied when VoluActive is T or
                    // IncludeVolu is set. With IncludeVolu and VoluActive F, their amounts were
                    // already added to the EPF_EMP rows.
                    if ((itemAlwReconcil.VoluActive == "T") && ((table.Rows[ii]["PAYCODE"].ToString().Trim() == "EE_EPFVOL_EMP") || (table.Rows[ii]["PAYCODE"].ToString().Trim() == "ER_EPFVOL_EMP")))
                    {
                        bRepost = false;
                    }
                    else if (itemAlwReconcil.IncludeVolu && ((table.Rows[ii]["PAYCODE"].ToString().Trim() == "EE_EPFVOL_EMP") || (table.Rows[ii]["PAYCODE"].ToString().Trim() == "ER_EPFVOL_EMP")))
                    {
                        bRepost = false;
                    }
                    if (bRepost)
                    {
                        row = data.NewRow();
                        // For GroupBy A, NO counts rows within each pay code. For example, sorted
                        // pay codes X, X, Y give NO 1, 2, 1. Setting num17 to 2 after a group's
                        // first row makes the next row 2.
                        if (itemAlwReconcil.GroupBy == "A")
                        {
                            if (str28 != table.Rows[ii]["PAYCODE"].ToString().Trim())
                            {
                                row["NO"] = 1;
                                num17 = 2;
                                str28 = table.Rows[ii]["PAYCODE"].ToString().Trim();
                            }
                            else
                            {
                                row["NO"] = num17;
                                num17++;
                            }
                        }
                        else if (itemAlwReconcil.GroupBy == "D")
                        {
                            // For GroupBy D, the group is the pair of department and employee, so
                            // NO counts one employee's pay codes within a department and restarts
                            // for the next employee.
                            if ((str28 != table.Rows[ii]["DEPTCODE"].ToString().Trim()) || (str29 != table.Rows[ii]["EMPNO"].ToString().Trim()))
                            {
                                row["NO"] = 1;
                                num17 = 2;
                                str28 = table.Rows[ii]["DEPTCODE"].ToString().Trim();
                                str29 = table.Rows[ii]["EMPNO"].ToString().Trim();
                            }
                            else
                            {
                                row["NO"] = num17;
                                num17++;
                            }
                            // HEADCOUNT counts the rows in the whole sorted table that share this
                            // department and pass the str30 conditions. It counts rows rather than
                            // distinct employees, and it skips the EPFVOL_EMP filter unless
                            // VoluActive or IncludeVolu applies.
                            DataRow[] rowArray3 = table.Select("DEPTCODE = '" + table.Rows[ii]["DEPTCODE"].ToString().Trim().Replace("'", "''") + "'" + str30);
                            row["HEADCOUNT"] = rowArray3.Length;
                        }
                        else if (itemAlwReconcil.GroupBy == "C")
                        {
                            // GroupBy C repeats the D logic using the cost-centre code in place of
                            // the department code.
                            if ((str28 != table.Rows[ii]["COSTCENTRECODE"].ToString().Trim()) || (str29 != table.Rows[ii]["EMPNO"].ToString().Trim()))
                            {
                                row["NO"] = 1;
                                num17 = 2;
                                str28 = table.Rows[ii]["COSTCENTRECODE"].ToString().Trim();
                                str29 = table.Rows[ii]["EMPNO"].ToString().Trim();
                            }
                            else
                            {
                                row["NO"] = num17;
                                num17++;
                            }
                            DataRow[] rowArray4 = table.Select("COSTCENTRECODE = '" + table.Rows[ii]["COSTCENTRECODE"].ToString().Trim().Replace("'", "''") + "'" + str30);
                            row["HEADCOUNT"] = rowArray4.Length;
                        }
                        // String columns are trimmed again when copied; the amounts are copied as
                        // they are, so their numeric type is kept.
                        row["EMPNO"] = table.Rows[ii]["EMPNO"].ToString().Trim();
                        row["EMPNAME"] = table.Rows[ii]["EMPNAME"].ToString().Trim();
                        row["PAYCODE"] = table.Rows[ii]["PAYCODE"].ToString().Trim();
                        row["CODEDESCR"] = table.Rows[ii]["CODEDESCR"].ToString().Trim();
                        row["DEPTCODE"] = table.Rows[ii]["DEPTCODE"].ToString().Trim();
                        row["DEPTDESC"] = table.Rows[ii]["DEPTDESC"].ToString().Trim();
                        row["COSTCENTRECODE"] = table.Rows[ii]["COSTCENTRECODE"].ToString().Trim();
                        row["COSTCENTREDESC"] = table.Rows[ii]["COSTCENTREDESC"].ToString().Trim();
                        row["AMOUNT1"] = table.Rows[ii]["AMOUNT1"];
                        row["AMOUNT2"] = table.Rows[ii]["AMOUNT2"];
                        row["VARIANCES"] = table.Rows[ii]["VARIANCES"];
                        data.Rows.Add(row);
                        // Grand totals include only the copied rows, so they match the sum of the
                        // output table.
                        itemAlwReconcil.GrandTotal1 += Convert.ToDouble(table.Rows[ii]["AMOUNT1"]);
                        itemAlwReconcil.GrandTotal2 += Convert.ToDouble(table.Rows[ii]["AMOUNT2"]);
                        itemAlwReconcil.GrandTotalV += Convert.ToDouble(table.Rows[ii]["VARIANCES"]);
                    }
                }
                // DataSet.Tables.Add throws if the DataSet already holds a table named sTableName.
                DbConn.dbDataSet.Tables.Add(data);
            }
            catch (Exception exception)
            {
                // Rethrowing the caught exception object means callers see any database or parsing
                // failure as an exception, while a failed OpenTable only sets ErrMsg.
                throw exception;
            }
            return true;
        }

        /// <summary>
        /// Returns the trimmed DEPARTMENT value from the first EMPSERV row for the employee and
        /// period, or an empty string when there is none. Quotes are doubled and null arguments
        /// become empty strings before the values go into the SQL.
        /// </summary>
        public string GetDepartment(ref DbConnect DbConn, bool bWithTrans, string EmpNo, string Period)
        {
            string sSQL = "select DEPARTMENT from EMPSERV where EMP_NO='" + (EmpNo ?? string.Empty).Replace("'", "''") + "' and PERIOD='" + (Period ?? string.Empty).Replace("'", "''") + "'";
            bool flag = DbConn.OpenTable(sSQL, bWithTrans, "DepTemp");
            // On failure, this copies the adapter's ErrMsg into DbConn.ErrMsg, the opposite
            // direction from OpenTablePeriodProfile, and then reads DepTemp anyway.
            if (!flag)
            {
                DbConn.ErrMsg = this.ErrMsg;
            }
            // When several EMPSERV rows match, only the first one returned is used.
            if (DbConn.dbDataSet.Tables["DepTemp"].Rows.Count > 0)
            {
                DataRow row = DbConn.dbDataSet.Tables["DepTemp"].Rows[0];
                return row[0].ToString().Trim();
            }
            return "";
        }

        /// <summary>
        /// Works like GetDepartment but reads COST_CENTRE into the CstTemp table. It returns an
        /// empty string when no EMPSERV row exists, which then makes the cost-centre description
        /// lookup use an empty code.
        /// </summary>
        public string GetCostCentre(ref DbConnect DbConn, bool bWithTrans, string EmpNo, string Period)
        {
            string sSQL = "select COST_CENTRE from EMPSERV where EMP_NO='" + (EmpNo ?? string.Empty).Replace("'", "''") + "' and PERIOD='" + (Period ?? string.Empty).Replace("'", "''") + "'";
            bool flag = DbConn.OpenTable(sSQL, bWithTrans, "CstTemp");
            if (!flag)
            {
                DbConn.ErrMsg = this.ErrMsg;
            }
            if (DbConn.dbDataSet.Tables["CstTemp"].Rows.Count > 0)
            {
                DataRow row = DbConn.dbDataSet.Tables["CstTemp"].Rows[0];
                return row[0].ToString().Trim();
            }
            return "";
        }
    }
}
