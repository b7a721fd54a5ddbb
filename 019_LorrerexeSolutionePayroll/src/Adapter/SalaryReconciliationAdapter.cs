/*
 * Builds salary reconciliation tables that compare an earlier payroll period with a current one,
 * and totals BASIC pay for two periods. Each Open method runs a stored procedure into the
 * "SalaryTemp" table of DbConn.dbDataSet. It then walks the rows and calls the per-employee
 * lookups (pay group, current salary, effective, hire and resign dates, last-payment check), each
 * of which refills its own named table in that same DataSet. Finally it adds the finished table to
 * the DataSet under sTableName. Filters come from the ASP.NET session's EPayrollToken, from
 * ReportEngine and from the "SortBy" session key, so these methods need a live request with that
 * session filled in. Sorting, UpdateRecord, GetLastMonth and GetMonth work only in memory on
 * DataTables and period strings.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    /// <summary>
    /// Holds no per-call state apart from the company adapter, so one instance can serve successive
    /// report builds that share the same DbConnect.
    /// </summary>
    public class SalaryReconciliationAdapter
    {
        #region AccessLayer class declarations
        /// <summary>
        /// Used by both landscape methods to turn department and occupation codes into descriptions
        /// for each output row.
        /// </summary>
        private CompanynameAdapter adpCompany = new CompanynameAdapter();
        #endregion
        #region class member variable declarations
        protected string sErrMsg;
        #endregion
        #region class property declarations
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }
        #endregion

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, for example
        /// O'Neil becomes O''Neil. Null comes back as null, which string concatenation then treats
        /// as empty.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Sends one batch of three statements. The first sums BASIC pay for sPeriod into #TEMP,
        /// the second does the same for sLastPeriod into #TEMP2, and the last cross-joins them to
        /// return one row with columns sPeriod and sLastPeriod. Returns null when the session's
        /// company list is empty or the batch fails.
        /// </summary>
        public DataTable GetRegularPaybyPeriod(ref DbUtil.DbConnect DbConn, bool bWithTrans, string sLastPeriod, string sPeriod)
        {

            // The inner query groups by AMT_EE and sums each group, and the outer SUM adds those
            // group sums, so the result is the plain total: amounts 100, 100 and 200 give groups
            // of 200 and 200, then 400. Only the listed cycles and non-trial rows count. The
            // amount expression comes from Query.Decrypt, driven by the session's encryption
            // setting.
            string sql = "SELECT SUM(ISNULL(A.AMT_EE1,0)) sPeriod INTO #TEMP FROM (SELECT SUM(ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ,0)) AMT_EE1 \r\n" +
                           "FROM EMPLOYEE,P_HTRX \r\n" +
                           "left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and PERIOD = '" + SqlText(sPeriod) + "' and CYCLE in('E','M','S','B','1','2','3','4','5') \r\n" +
             "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
             "AND P_HTRX.PAYCODE ='BASIC' \r\n";

            // ReportPaging holds the companies the report covers, one per row in the CmpCode
            // column.
            DataTable dtCompany = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
            // An empty company list ends the method with null before any SQL runs, so callers must
            // handle a null table.
            if (dtCompany.Rows.Count == 0) return null;
            string sCmpCode = "";
            if (dtCompany.Rows.Count > 0 || dtCompany != null)
            {
                // Each code is followed by "','", and the last three characters are then cut off.
                // Codes A and B give "A','B','" and then "A','B", which the wrapping quotes on the
                // next line turn into ('A','B').
                for (int i = 0; i < dtCompany.Rows.Count; i++)
                {
                    sCmpCode = sCmpCode + SqlText(dtCompany.Rows[i]["CmpCode"].ToString().Trim()) + "','";
                }
                sCmpCode = sCmpCode.Substring(0, sCmpCode.Length - 3);
                sql = sql + " and P_HTRX.COMPANY in ('" + sCmpCode + "')";

            // Leaves out transaction rows whose company code is blank.
            sql += " and P_HTRX.COMPANY<>'' ";
        }

            // A wage-hide value of "Y" keeps only rows whose EMP_NO is empty. A value of "Q"
            // removes every employee matched by the WQUERY fragment. That fragment is appended
            // straight after EMP_NO<>'', so it must be text that continues a WHERE clause.
            string sHideWage = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string sWQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            if (sHideWage == "Y")
            {
                sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sql = sql + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQuery + ") ";
            }

            // The global, XQuery and QueryParamEMP fragments are appended unchanged, so each must
            // already start with its own AND or similar connector.
            EMSGlobal emsGlobal = new EMSGlobal();
            string sGlobal = emsGlobal.EmsGlobalQuery();
            sql += sGlobal;
            if ((((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != ""))
            {
                sql += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            }
            if ((((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != ""))
            {
                sql += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;
            }

            // This closes derived table A. Each SELECT INTO has its own WHERE clause, which is why
            // the whole filter set is repeated below for the second period.
            sql += " GROUP by AMT_EE)A \r\n";

            // This mirrors the first statement with sLastPeriod and writes to #TEMP2, reusing the
            // company list and session values read above.
            sql += "SELECT SUM(ISNULL(A.AMT_EE1,0)) sLastPeriod INTO #TEMP2 FROM (SELECT SUM(ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ,0)) AMT_EE1 \r\n" +
                           "FROM EMPLOYEE,P_HTRX \r\n" +
                           "left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and PERIOD = '" + SqlText(sLastPeriod) + "' and CYCLE in('E','M','S','B','1','2','3','4','5') \r\n" +
             "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
             "AND P_HTRX.PAYCODE ='BASIC' \r\n";

            // Rows.Count is never zero at this point because an empty list already returned at the
            // top, so this always adds the same company filter as the first statement.
            if (dtCompany.Rows.Count > 0)
            {
                sql = sql + " and P_HTRX.COMPANY in ('" + sCmpCode + "')";

                sql += " and P_HTRX.COMPANY<>'' ";
            }
            if (sHideWage == "Y")
            {
                sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sql = sql + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQuery + ") ";
            }

            sql += sGlobal;
            if ((((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != ""))
            {
                sql += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            }
            if ((((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != ""))
            {
                sql += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;
            }

            sql += " GROUP by AMT_EE)A \r\n";
           
            // An outer SUM with no GROUP BY returns exactly one row even when nothing matches (its
            // value is then NULL), so this cross join yields a single row.
            sql += "SELECT sPeriod,sLastPeriod from #TEMP,#TEMP2";

            // The result is placed in dbDataSet as "RegularPay".
            bool bSuccess = DbConn.OpenTable(sql, bWithTrans, "RegularPay");
            // The drop runs before bSuccess is checked, so the temp tables are removed even when
            // the select failed. The drop's own result is ignored.
            DbConn.ExecuteNonQuery("DROP TABLE #TEMP,#TEMP2", bWithTrans);
            if (!bSuccess) return null;
            return DbConn.dbDataSet.Tables["RegularPay"];


        }

        /// <summary>
        /// Adds a rank column to dt and returns a new table ordered by that rank and then by
        /// SecondSortColumn. Because the column is added to the caller's table, passing a table
        /// that already has INTSORT throws, since DataColumnCollection.Add rejects duplicate names.
        /// </summary>
        public static DataTable Sorting(DataTable dt, string SecondSortColumn)
        {
            // The ranks give this order: BASIC, NPL_DAY and NPL_HOUR, ABSENT, OVERTIME, SHIFT,
            // RESTDAY, positive ALLOW, zero or negative ALLOW, GROSS_WAGE, CPF_WAGE, CPFEMP,
            // NETT_WAGE. Any other TRANSTYPE gets 0 and so sorts ahead of all of them.
            int sPaycode = 1000;
            int nBasic = 1010;
            int nAbsent = 1020;
            int nOverTime = 1030;
            int nShiftAllowance = 1040;
            int nRestDay = 1050;
            int nAllowancePlus = 1060;
            int nAllowanceZero = 1070;
            int nGross = 1080;
            int nCPFWage = 1090;
            int nCPFEmp = 1100;
            int nNett = 1110;

            // A column added without a type holds strings, so the sort compares text. All ranks
            // are four digits or "0", so text order matches numeric order here: "0" comes before
            // "1000", which comes before "1110".
            dt.Columns.Add("INTSORT");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];

                switch (dr["TRANSTYPE"].ToString().Trim())
                {
                    // A WAGES row whose PAYCODE_SORT is not one of the five listed codes gets no
                    // assignment and keeps a null INTSORT.
                    case "WAGES":
                        switch (dr["PAYCODE_SORT"].ToString().Trim())
                        {
                            case "BASIC":
                                dr["INTSORT"] = sPaycode; //basic
                                break;
                            case "NETT_WAGE":
                                dr["INTSORT"] = nNett; //NETT_WAGE
                                break;
                            case "GROSS_WAGE":
                                dr["INTSORT"] = nGross; //GROSS_WAGE
                                break;
                            case "CPFEMP":
                                dr["INTSORT"] = nCPFEmp; //CPFEMP
                                break;
                            case "CPF_WAGE":
                                dr["INTSORT"] = nCPFWage; //CPFWAGE
                                break;
                        }
                        break;
                    case "NPL_DAY":
                        dr["INTSORT"] = nBasic;
                        break;
                    case "NPL_HOUR":
                        dr["INTSORT"] = nBasic;
                        break;
                    case "ABSENT":
                        dr["INTSORT"] = nAbsent;  //absent..
                        break;
                    case "OVERTIME":
                        dr["INTSORT"] = nOverTime;
                        break;
                    case "SHIFT":
                        dr["INTSORT"] = nShiftAllowance;
                        break;
                    case "RESTDAY":
                        dr["INTSORT"] = nRestDay;
                        break;
                    case "ALLOW":
                        // The amount goes through its text form: a null cell gives "" and
                        // decimal.Parse throws. Zero and negative allowances both take the second
                        // rank, so 0 and -50 sort together after every positive allowance.
                        if (decimal.Parse(dr["AMT_EE"].ToString()) > 0)
                            dr["INTSORT"] = nAllowancePlus;
                        else
                            dr["INTSORT"] = nAllowanceZero;
                        break;
                    default:
                        dr["INTSORT"] = 0;
                        break;

                }
            }
            DataView dv = new DataView(dt);
            // SecondSortColumn must name an existing column of dt, and it only orders rows that
            // share a rank. For example, "INTSORT,PAYCODE" orders the allowances by code inside
            // each allowance rank.
            dv.Sort = "INTSORT," + SecondSortColumn;
            // ToTable copies the rows in view order into a new table, while dt keeps its original
            // row order but now carries the added INTSORT column.
            return dv.ToTable();
        }

        /// <summary>
        /// Adds Amount into column "AMOUNT" + iColumn of the row whose key is (Company, Paycode),
        /// or creates that row. dts must have a two-column primary key in that order, because
        /// Rows.Find with an array needs a primary key and throws without one. For example, iColumn
        /// 2 with an existing AMOUNT2 of 150 and Amount 50 stores 200.
        /// </summary>
        public void UpdateRecord(string EmpNo, string sPaycode, double Amount, double TotalAmount, string Company, string Paycode, DataTable dts, int iColumn)
        {
            string dsColumn = "AMOUNT" + iColumn.ToString();

            object[] itemId = { Company, Paycode };
            DataRow findRow = dts.Rows.Find(itemId);
            if (findRow != null)
            {
                // A blank or null cell counts as 0, so the first amount added to a column is
                // stored as is.
                double nAmount = findRow[dsColumn].ToString().Trim() == "" ? 0 : double.Parse(findRow[dsColumn].ToString().Trim());
                findRow[dsColumn] = (nAmount + Amount);

            }
            else
            {
                // A new row gets only the named column. Its other AMOUNT columns take whatever
                // defaults dts defines, or DBNull when none is set.
                DataRow dNew = dts.NewRow();
                dNew["EMP_NO"] = EmpNo;
                dNew["PAYCODE"] = Paycode;
                dNew[dsColumn] = Amount;
                dNew["COMPANY"] = Company;

                dts.Rows.Add(dNew);

            }
        }

        /// <summary>
        /// Builds the standard reconciliation table. It fetches candidate rows through the stored
        /// procedure, keeps one row per employee and period whose AMOUNT1 is non-zero, and
        /// classifies each row by comparing it with the current-period salary and with hire, resign
        /// and pay-change dates. It throws when the procedure fails and otherwise returns true.
        /// </summary>
        public bool OpenSalaryReconciliationbyStandard(ref DbConnect DbConn, bool bWithTrans, string sLastPeriod, string sCurrentPeriod, string sTableName)
        {
            DataTable dtTable = new DataTable(sTableName);
            dtTable.Columns.Add("EMPNO", typeof(string));
            dtTable.Columns.Add("EMPNAME", typeof(string));
            // PERIOD is a double column, so a period string such as "202403" is stored as the
            // number 202403. Its ToString returns "202403" again, which the month and year slicing
            // further down depends on.
            dtTable.Columns.Add("PERIOD", typeof(double));
            dtTable.Columns.Add("EFFECTDATE", typeof(string));
            dtTable.Columns.Add("AMOUNT1", typeof(double));
            dtTable.Columns.Add("AMOUNT2", typeof(double));
            dtTable.Columns.Add("BALANCE", typeof(double));
            dtTable.Columns.Add("FLAG", typeof(string));
            dtTable.Columns.Add("TYPE", typeof(string));
            dtTable.Columns.Add("TYPE2", typeof(string));
            dtTable.Columns.Add("DESCR", typeof(string));
            // New rows start with zero amounts and "E" in TYPE and TYPE2 until the loop overwrites
            // them.
            dtTable.Columns["AMOUNT1"].DefaultValue = 0;
            dtTable.Columns["AMOUNT2"].DefaultValue = 0;
            dtTable.Columns["BALANCE"].DefaultValue = 0;
            dtTable.Columns["TYPE"].DefaultValue = "E";
            dtTable.Columns["TYPE2"].DefaultValue = "E";

            //Set Primary Key
            DataColumn[] PrimaryKeyColumns = new DataColumn[2];
            // The (EMPNO, PERIOD) key lets Rows.Find detect a pair that has already been added. A
            // later SalaryTemp row with the same pair is skipped.
            PrimaryKeyColumns[0] = dtTable.Columns["EMPNO"];
            PrimaryKeyColumns[1] = dtTable.Columns["PERIOD"];
            dtTable.PrimaryKey = PrimaryKeyColumns;

            // Passes both periods plus filter values taken from ReportEngine and the session.
            // @WQuery is always an empty string, and @orderby is the raw "SortBy" session value.
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add("sLastPeriod", sLastPeriod);
            dicParam.Add("sCurrentPeriod", sCurrentPeriod);
            dicParam.Add("@HideWage", ReportEngine.HideWage());
            dicParam.Add("@WQuery", "");
            dicParam.Add("@UQUERY", ReportEngine.UQuery());
            dicParam.Add("@XQUERY", ReportEngine.XQuery());
            dicParam.Add("@Encrypt", EPayrollSession.IsEncrypt);
            dicParam.Add("@orderby", System.Web.HttpContext.Current.Session["SortBy"]);
            
            // Procedure output lands in dbDataSet as "SalaryTemp". A failure throws an exception
            // carrying the tracked error text, so callers see an exception rather than a false
            // return.
            bool bSuccess = DbConn.ExecuteStoredProcedure("SalaryReconsilation_Select", "SalaryTemp", dicParam);
            if (!bSuccess) throw new Exception(ReportEngine.TrackErrMsg(DbConn.ErrMsg, "SalaryReconsilation_Select"));
            // Drops a table named TEMP. The result goes into bSuccess but is not read again.
            bSuccess = DbConn.ExecuteNonQuery("DROP TABLE TEMP", bWithTrans);
           

            if (DbConn.dbDataSet.Tables["SalaryTemp"].Rows.Count > 0)
            {
                string sEmpNo = "";
                string sEmpName = "";
                string sPeriod = "";
                double dAMT_LastPeriod = 0;
                double dAMT_CurPeriod = 0;
                string sPayGroup = "";
                string offboardDate = "";
                string newHireDate = "";
                string effectDate = "";
                for (int i = 0; i < DbConn.dbDataSet.Tables["SalaryTemp"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["SalaryTemp"].Rows[i];
                    sEmpNo = dr["EMP_NO"].ToString().Trim();
                    sEmpName = dr["EMP_NAME"].ToString().Trim();
                    sPeriod = dr["PERIOD"].ToString().Trim();
                    // AMOUNT1 is parsed from its text, so an empty or null value throws
                    // FormatException. Rows where it is 0 are skipped before any per-employee
                    // query runs.
                    dAMT_LastPeriod = double.Parse(dr["AMOUNT1"].ToString().Trim());
                    if (dAMT_LastPeriod == 0) continue;
                    // This session value is overwritten on each processed row, so after an
                    // exception it names the row index and employee that was being handled.
                    System.Web.HttpContext.Current.Session["SalaryReconciliation_Error"] = "Row Count is " + i.ToString() + ".  EMPCODE is " + sEmpNo;


                    object[] itemId = { sEmpNo, sPeriod };
                    DataRow findRow = dtTable.Rows.Find(itemId);
                    if (findRow == null)
                    {
                        DataRow dNewRow = dtTable.NewRow();
                        dNewRow["EMPNO"] = sEmpNo;
                        dNewRow["EMPNAME"] = sEmpName;
                        dNewRow["PERIOD"] = sPeriod;
                        dNewRow["AMOUNT1"] = dAMT_LastPeriod;
                        dNewRow["TYPE"] = "Existing";
                        // Rows for any period other than the current one are flagged "Less", and
                        // current-period rows are flagged "Add". With a current period of 202404,
                        // a row for 202403 becomes "Less".
                        if (sPeriod != sCurrentPeriod)
                        {
                            dNewRow["FLAG"] = "Less";
                        }
                        else
                        {
                            dNewRow["FLAG"] = "Add";
                        }

                        // AMOUNT2 always comes from the current period's salary, whatever period
                        // the row itself belongs to.
                        sPayGroup = GetPayGroupbyEmpNo(ref DbConn, bWithTrans, sEmpNo);
                        //Display wage based on current month
                        dAMT_CurPeriod = GetMonthAmt(ref DbConn, bWithTrans, sEmpNo, sCurrentPeriod, sPayGroup);

                        dNewRow["AMOUNT2"] = dAMT_CurPeriod;
                        // BALANCE is the absolute difference rounded to two places as text and
                        // then stored in a double column. AMOUNT1 3000 and AMOUNT2 3200.5 give
                        // "200.50", which is stored as 200.5.
                        dNewRow["BALANCE"] = Math.Abs(double.Parse(dNewRow["AMOUNT2"].ToString()) - double.Parse(dNewRow["AMOUNT1"].ToString())).ToString("0.00");

                        // The three date checks run in order and each match overwrites TYPE, TYPE2
                        // and EFFECTDATE, so a resignation beats a new hire, which beats an
                        // adjustment. All three use the row's own period.
                        effectDate = GetEffectiveDatebyFilter(ref DbConn, bWithTrans, sEmpNo, sPeriod);
                        if (effectDate != "")
                        {
                            dNewRow["TYPE"] = "Adjustment";
                            dNewRow["TYPE2"] = "Adjustment";
                            dNewRow["EFFECTDATE"] = effectDate;
                        }

                        newHireDate = GetNewHiredDatebyFilter(ref DbConn, bWithTrans, sEmpNo, sPeriod);
                        if (newHireDate != "")
                        {
                            dNewRow["TYPE"] = "New Hired";
                            dNewRow["TYPE2"] = "New Hired";
                            dNewRow["EFFECTDATE"] = newHireDate;
                        }

                        offboardDate = GetResignDatebyFilter(ref DbConn, bWithTrans, sEmpNo, sPeriod);

                        if (offboardDate != "")
                        {
                            dNewRow["TYPE"] = "Resignation";
                            dNewRow["TYPE2"] = "Resignation";
                            dNewRow["EFFECTDATE"] = offboardDate;
                        }

                        // In this method TYPE2 still holds its default "E" for Existing rows, so
                        // the suffix gives "E B=0" or "E B>0". A zero double BALANCE prints as
                        // "0", which is what the test matches.
                        if (dNewRow["TYPE"].ToString().Trim() == "Existing")
                        {
                            if (dNewRow["BALANCE"].ToString().Trim() == "0")
                                dNewRow["TYPE2"] = dNewRow["TYPE2"].ToString().Trim() + " B=0";
                            else
                                dNewRow["TYPE2"] = (dNewRow["TYPE2"].ToString().Trim() + " B>0");
                        }

                        // The row is dropped when the employee's last payment date is before the
                        // period start, or when that query fails. Because the row is never added,
                        // a later SalaryTemp row with the same key is processed again.
                        if (!GetLastPaymentDatebyFilter(ref DbConn, bWithTrans, sEmpNo, sPeriod)) continue;

                        // All four branches build the same text: the month name from digits 5–6 of
                        // PERIOD, then the year from digits 1–4. Period 202403 gives "March 2024".
                        if (dNewRow["TYPE"].ToString().Trim() == "Adjustment")
                            dNewRow["DESCR"] = GetMonth(dNewRow["PERIOD"].ToString().Trim().Substring(4, 2)) + " " + dNewRow["PERIOD"].ToString().Trim().Substring(0, 4);
                        else if (dNewRow["TYPE"].ToString().Trim() == "Resignation")
                            dNewRow["DESCR"] = GetMonth(dNewRow["PERIOD"].ToString().Trim().Substring(4, 2)) + " " + dNewRow["PERIOD"].ToString().Trim().Substring(0, 4);
                        else if (dNewRow["TYPE"].ToString().Trim() == "New Hired")
                            dNewRow["DESCR"] = GetMonth(dNewRow["PERIOD"].ToString().Trim().Substring(4, 2)) + " " + dNewRow["PERIOD"].ToString().Trim().Substring(0, 4);
                        else
                            dNewRow["DESCR"] = GetMonth(dNewRow["PERIOD"].ToString().Trim().Substring(4, 2)) + " " + dNewRow["PERIOD"].ToString().Trim().Substring(0, 4);
                        // TYPE ends up as the flag joined to the classification, for example
                        // "Less:New Hired" or "Add:Existing".
                        dNewRow["TYPE"] = dNewRow["FLAG"].ToString() + ":" + dNewRow["TYPE"].ToString().Trim();
                        dtTable.Rows.Add(dNewRow);
                    }
                }
            }
            // Reading "SortBy" with ToString throws when the session key is missing. "Emp_Name"
            // sorts by name, and any other value sorts by employee number.
            if (System.Web.HttpContext.Current.Session["SortBy"].ToString() == "Emp_Name")
                dtTable.DefaultView.Sort = "EMPNAME";
            else
                dtTable.DefaultView.Sort = "EMPNO";
            // The table itself is added, so its rows stay in insertion order and only DefaultView
            // is sorted. Adding throws if the DataSet already holds a table named sTableName.
            DbConn.dbDataSet.Tables.Add(dtTable);
            return true;
        }

        /// <summary>
        /// Follows the same flow as the standard version but adds department and occupation
        /// descriptions, limits amounts by PAY_TYPE, and stores a sorted copy of the table.
        /// </summary>
        public bool OpenSalaryReconciliationbyLanscape(ref DbConnect DbConn, bool bWithTrans, string sLastPeriod, string sCurrentPeriod, string sTableName)
        {
            DataTable dtTable = new DataTable(sTableName);
            dtTable.Columns.Add("EMPNO", typeof(string));
            dtTable.Columns.Add("EMPNAME", typeof(string));
            dtTable.Columns.Add("PERIOD", typeof(double));
            dtTable.Columns.Add("DEPARTMENT", typeof(string));
            dtTable.Columns.Add("OCCUPATION", typeof(string));
            dtTable.Columns.Add("EFFECTDATE", typeof(string));
            dtTable.Columns.Add("AMOUNT1", typeof(double));
            dtTable.Columns.Add("AMOUNT2", typeof(double));
            dtTable.Columns.Add("BALANCE", typeof(double));
            dtTable.Columns.Add("FLAG", typeof(string));
            dtTable.Columns.Add("TYPE", typeof(string));
            dtTable.Columns.Add("TYPE2", typeof(string));
            dtTable.Columns.Add("DESCR", typeof(string));
            dtTable.Columns["AMOUNT1"].DefaultValue = 0;
            dtTable.Columns["AMOUNT2"].DefaultValue = 0;
            dtTable.Columns["BALANCE"].DefaultValue = 0;
            dtTable.Columns["TYPE"].DefaultValue = "E";
            dtTable.Columns["TYPE2"].DefaultValue = "E";
           
            //Set Primary Key
            DataColumn[] PrimaryKeyColumns = new DataColumn[2];
            PrimaryKeyColumns[0] = dtTable.Columns["EMPNO"];
            PrimaryKeyColumns[1] = dtTable.Columns["PERIOD"];
            dtTable.PrimaryKey = PrimaryKeyColumns;

            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add("sLastPeriod", sLastPeriod);
            dicParam.Add("sCurrentPeriod", sCurrentPeriod);
            dicParam.Add("@HideWage", ReportEngine.HideWage());
            dicParam.Add("@WQuery", "");
            dicParam.Add("@UQUERY", ReportEngine.UQuery());
            dicParam.Add("@XQUERY", ReportEngine.XQuery());
            dicParam.Add("@Encrypt", EPayrollSession.IsEncrypt);
            dicParam.Add("@orderby", System.Web.HttpContext.Current.Session["SortBy"]);

            bool bSuccess = DbConn.ExecuteStoredProcedure("SalaryReconsilation_Select", "SalaryTemp", dicParam);
            if (!bSuccess) throw new Exception(ReportEngine.TrackErrMsg(DbConn.ErrMsg, "SalaryReconsilation_Select"));
            bSuccess = DbConn.ExecuteNonQuery("DROP TABLE TEMP", bWithTrans);


            if (DbConn.dbDataSet.Tables["SalaryTemp"].Rows.Count > 0)
            {
                string sEmpNo = "";
                string sEmpName = "";
                string sPeriod = "";
                double dAMT_LastPeriod = 0;
                double dAMT_CurPeriod = 0;
                string sPayGroup = "";
                string offboardDate = "";
                string newHireDate = "";
                string effectDate = "";
                string sDepartment = "";
                string sOccupation = "";

                for (int i = 0; i < DbConn.dbDataSet.Tables["SalaryTemp"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["SalaryTemp"].Rows[i];
                    sEmpNo = dr["EMP_NO"].ToString().Trim();
                    sEmpName = dr["EMP_NAME"].ToString().Trim();
                    sPeriod = dr["PERIOD"].ToString().Trim();
                    // SalaryTemp must carry DEPARTMENT_CODE, OCCUPATION_CODE and PAY_TYPE for this
                    // method, or the column lookups throw.
                    sDepartment = dr["DEPARTMENT_CODE"].ToString().Trim();
                    sOccupation = dr["OCCUPATION_CODE"].ToString().Trim();

                    dAMT_LastPeriod = double.Parse(dr["AMOUNT1"].ToString().Trim());
                    if (dAMT_LastPeriod == 0) continue;


                    object[] itemId = { sEmpNo, sPeriod };
                    DataRow findRow = dtTable.Rows.Find(itemId);
                    if (findRow == null)
                    {

                        DataRow dNewRow = dtTable.NewRow();
                        dNewRow["EMPNO"] = sEmpNo;
                        dNewRow["EMPNAME"] = sEmpName;
                        dNewRow["PERIOD"] = sPeriod;

                        // Descriptions are fetched for each new row and cut to 28 characters, so a
                        // 35-character department name keeps only its first 28.
                        string sDepDescr = adpCompany.GetDescription(ref DbConn, bWithTrans, sDepartment, "DEP");
                        string sOccuDescr = adpCompany.GetDescription(ref DbConn, bWithTrans, sOccupation, "OCU");

                        dNewRow["DEPARTMENT"] = sDepDescr.Length > 28 ? sDepDescr.Substring(0, 28) : sDepDescr;
                        dNewRow["OCCUPATION"] = sOccuDescr.Length >  28 ? sOccuDescr.Substring(0, 28) : sOccuDescr;

                        dNewRow["AMOUNT1"] = dAMT_LastPeriod;
                        dNewRow["TYPE"] = "Existing";
                        // Here TYPE2 starts as "Existing", so an unchanged Existing row ends up as
                        // "Existing B=0".
                        dNewRow["TYPE2"] = "Existing";
                        if (sPeriod != sCurrentPeriod)
                        {
                            dNewRow["FLAG"] = "Less";
                        }
                        else
                        {
                            dNewRow["FLAG"] = "Add";
                        }

                        sPayGroup = GetPayGroupbyEmpNo(ref DbConn, bWithTrans, sEmpNo);
                        //Display wage based on current month
                        dAMT_CurPeriod = GetMonthAmt(ref DbConn, bWithTrans, sEmpNo, sCurrentPeriod, sPayGroup);
                        // Only PAY_TYPE SE or SN rows show the current salary and a balance. Any
                        // other pay type gets 0 for both, so a PAY_TYPE "H" row with AMOUNT1 2500
                        // shows AMOUNT2 0, BALANCE 0 and, if Existing, "B=0".
                        if (dr["PAY_TYPE"].ToString().Trim() == "SE" || dr["PAY_TYPE"].ToString().Trim() == "SN")
                            dNewRow["AMOUNT2"] = dAMT_CurPeriod;
                        else
                            dNewRow["AMOUNT2"] = Convert.ToDouble("0.00");

                        if (dr["PAY_TYPE"].ToString().Trim() == "SE" || dr["PAY_TYPE"].ToString().Trim() == "SN")
                            dNewRow["BALANCE"] = Math.Abs(double.Parse(dNewRow["AMOUNT2"].ToString()) - double.Parse(dNewRow["AMOUNT1"].ToString())).ToString("0.00");
                        else
                            dNewRow["BALANCE"] = Convert.ToDouble("0.00");

                        effectDate = GetEffectiveDatebyFilter(ref DbConn, bWithTrans, sEmpNo, sPeriod);
                        if (effectDate != "")
                        {
                            dNewRow["TYPE"] = "Adjustment";
                            dNewRow["TYPE2"] = "Adjustment";
                            dNewRow["EFFECTDATE"] = effectDate;
                        }

                        newHireDate = GetNewHiredDatebyFilter(ref DbConn, bWithTrans, sEmpNo, sPeriod);
                        if (newHireDate != "")
                        {
                            dNewRow["TYPE"] = "New Hired";
                            dNewRow["TYPE2"] = "New Hired";
                            dNewRow["EFFECTDATE"] = newHireDate;
                        }

                        offboardDate = GetResignDatebyFilter(ref DbConn, bWithTrans, sEmpNo, sPeriod);
                        if (offboardDate != "")
                        {
                            dNewRow["TYPE"] = "Resignation";
                            dNewRow["TYPE2"] = "Resignation";
                            dNewRow["EFFECTDATE"] = offboardDate;
                        }

                        if (dNewRow["TYPE"].ToString().Trim() == "Existing")
                        {
                            if (dNewRow["BALANCE"].ToString().Trim() == "0")
                                dNewRow["TYPE2"] = dNewRow["TYPE2"].ToString().Trim() + " B=0";
                            else
                                dNewRow["TYPE2"] = (dNewRow["TYPE2"].ToString().Trim() + " B>0");
                        }

                        if (!GetLastPaymentDatebyFilter(ref DbConn, bWithTrans, sEmpNo, sPeriod)) continue;

                        if (dNewRow["TYPE"].ToString().Trim() == "Adjustment")
                            dNewRow["DESCR"] = GetMonth(dNewRow["PERIOD"].ToString().Trim().Substring(4, 2)) + " " + dNewRow["PERIOD"].ToString().Trim().Substring(0, 4);
                        else if (dNewRow["TYPE"].ToString().Trim() == "Resignation")
                            dNewRow["DESCR"] = GetMonth(dNewRow["PERIOD"].ToString().Trim().Substring(4, 2)) + " " + dNewRow["PERIOD"].ToString().Trim().Substring(0, 4);
                        else if (dNewRow["TYPE"].ToString().Trim() == "New Hired")
                            dNewRow["DESCR"] = GetMonth(dNewRow["PERIOD"].ToString().Trim().Substring(4, 2)) + " " + dNewRow["PERIOD"].ToString().Trim().Substring(0, 4);
                        else
                            dNewRow["DESCR"] = GetMonth(dNewRow["PERIOD"].ToString().Trim().Substring(4, 2)) + " " + dNewRow["PERIOD"].ToString().Trim().Substring(0, 4);
                        dNewRow["TYPE"] = dNewRow["FLAG"].ToString() + ":" + dNewRow["TYPE"].ToString().Trim();

                        dtTable.Rows.Add(dNewRow);
                    }
                }
            }
            if (System.Web.HttpContext.Current.Session["SortBy"].ToString() == "Emp_Name")
                dtTable.DefaultView.Sort = "EMPNAME";
            else
                dtTable.DefaultView.Sort = "EMPNO";
            // DefaultView.ToTable returns a new table with the same name whose rows are physically
            // in the chosen sort order, and that copy is what goes into the DataSet.
            DbConn.dbDataSet.Tables.Add(dtTable.DefaultView.ToTable());
            return true;
        }

        /// <summary>
        /// Uses a procedure that returns each employee's last and current amounts on one row. Rows
        /// with a zero amount are not skipped and there is no Find check. The period comes from
        /// which amount is larger, and no TEMP table is dropped afterwards.
        /// </summary>
        public bool OpenSalaryReconciliationbyLanscapeJoinEMP(ref DbConnect DbConn, bool bWithTrans, string sLastPeriod, string sCurrentPeriod, string sTableName)
        {
            DataTable dtTable = new DataTable(sTableName);
            dtTable.Columns.Add("EMPNO", typeof(string));
            dtTable.Columns.Add("EMPNAME", typeof(string));
            dtTable.Columns.Add("PERIOD", typeof(double));
            dtTable.Columns.Add("DEPARTMENT", typeof(string));
            dtTable.Columns.Add("OCCUPATION", typeof(string));
            dtTable.Columns.Add("EFFECTDATE", typeof(string));
            dtTable.Columns.Add("AMOUNTL", typeof(double));
            dtTable.Columns.Add("AMOUNTC", typeof(double));
            dtTable.Columns.Add("AMOUNT2", typeof(double));
            dtTable.Columns.Add("BALANCE", typeof(double));
            dtTable.Columns.Add("FLAG", typeof(string));
            dtTable.Columns.Add("TYPE", typeof(string));
            dtTable.Columns.Add("TYPE2", typeof(string));
            dtTable.Columns.Add("DESCR", typeof(string));
            dtTable.Columns["AMOUNTL"].DefaultValue = 0;
            dtTable.Columns["AMOUNTC"].DefaultValue = 0;
            dtTable.Columns["AMOUNT2"].DefaultValue = 0;
            dtTable.Columns["BALANCE"].DefaultValue = 0;
            dtTable.Columns["TYPE"].DefaultValue = "E";
            dtTable.Columns["TYPE2"].DefaultValue = "E";


            //Set Primary Key
            DataColumn[] PrimaryKeyColumns = new DataColumn[2];
            PrimaryKeyColumns[0] = dtTable.Columns["EMPNO"];
            PrimaryKeyColumns[1] = dtTable.Columns["PERIOD"];
            dtTable.PrimaryKey = PrimaryKeyColumns;

            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add("sLastPeriod", sLastPeriod);
            dicParam.Add("sCurrentPeriod", sCurrentPeriod);
            dicParam.Add("@HideWage", ReportEngine.HideWage());
            dicParam.Add("@WQuery", "");
            dicParam.Add("@UQUERY", ReportEngine.UQuery());
            dicParam.Add("@XQUERY", ReportEngine.XQuery());
            dicParam.Add("@Encrypt", EPayrollSession.IsEncrypt);
            dicParam.Add("@orderby", System.Web.HttpContext.Current.Session["SortBy"]);

            bool bSuccess = DbConn.ExecuteStoredProcedure("SalaryReconsilation_SelectJoinEMP", "SalaryTemp", dicParam);
            if (!bSuccess) throw new Exception(ReportEngine.TrackErrMsg(DbConn.ErrMsg, "SalaryReconsilation_SelectJoinEMP"));


            if (DbConn.dbDataSet.Tables["SalaryTemp"].Rows.Count > 0)
            {
                string sEmpNo = "";
                string sEmpName = "";
                double dAMTL = 0;
                double dAMTC = 0;
                double dAMT_CurPeriod = 0;
                string sPayGroup = "";
                string offboardDate = "";
                string newHireDate = "";
                string effectDate = "";
                string sDepartment = "";
                string sOccupation = "";

                for (int i = 0; i < DbConn.dbDataSet.Tables["SalaryTemp"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["SalaryTemp"].Rows[i];
                    sEmpNo = dr["EMP_NO"].ToString().Trim();
                    sEmpName = dr["EMP_NAME"].ToString().Trim();
                    sDepartment = dr["DEPARTMENT_CODE"].ToString().Trim();
                    sOccupation = dr["OCCUPATION_CODE"].ToString().Trim();

                    dAMTL = double.Parse(dr["LASTAMT"].ToString().Trim());
                    dAMTC = double.Parse(dr["CURRENTAMT"].ToString().Trim());

                    DataRow dNewRow = dtTable.NewRow();
                    dNewRow["EMPNO"] = sEmpNo;
                    dNewRow["EMPNAME"] = sEmpName;

                    string sDepDescr = adpCompany.GetDescription(ref DbConn, bWithTrans, sDepartment, "DEP");
                    string sOccuDescr = adpCompany.GetDescription(ref DbConn, bWithTrans, sOccupation, "OCU");

                    dNewRow["DEPARTMENT"] = sDepDescr.Length > 28 ? sDepDescr.Substring(0, 28) : sDepDescr;
                    dNewRow["OCCUPATION"] = sOccuDescr.Length > 28 ? sOccuDescr.Substring(0, 28) : sOccuDescr;

                    dNewRow["AMOUNTL"] = dAMTL;
                    dNewRow["AMOUNTC"] = dAMTC;
                    dNewRow["TYPE"] = "Existing";
                    dNewRow["TYPE2"] = "Existing";
                    // An equal or higher current amount gives "Add" with the current period, and a
                    // drop gives "Less" with the last period. LASTAMT 3000 and CURRENTAMT 2800
                    // give "Less" with sLastPeriod.
                    if (dAMTL <= dAMTC)
                    {
                        dNewRow["FLAG"] = "Add";
                        dNewRow["PERIOD"] = sCurrentPeriod;
                    }
                    else
                    {
                        dNewRow["FLAG"] = "Less";
                        dNewRow["PERIOD"] = sLastPeriod;
                    }

                    sPayGroup = GetPayGroupbyEmpNo(ref DbConn, bWithTrans, sEmpNo);
                    //Display wage based on current month
                    dAMT_CurPeriod = GetMonthAmt(ref DbConn, bWithTrans, sEmpNo, sCurrentPeriod, sPayGroup);
                    if (dr["PAY_TYPE"].ToString().Trim() == "SE" || dr["PAY_TYPE"].ToString().Trim() == "SN")
                        dNewRow["AMOUNT2"] = dAMT_CurPeriod;
                    else
                        dNewRow["AMOUNT2"] = Convert.ToDouble("0.00");
                    // BALANCE here is the gap between the two procedure amounts for every pay
                    // type, while AMOUNT2 is still limited to SE and SN. LASTAMT 3000 and
                    // CURRENTAMT 3200 give 200.
                    dNewRow["BALANCE"] = Math.Abs(double.Parse(dNewRow["AMOUNTC"].ToString()) - double.Parse(dNewRow["AMOUNTL"].ToString())).ToString("0.00");

                    // The chosen period is read back from the double column as text, so "202403"
                    // passed in comes back as "202403" for the date lookups.
                    effectDate = GetEffectiveDatebyFilter(ref DbConn, bWithTrans, sEmpNo, dNewRow["PERIOD"].ToString().Trim());
                    if (effectDate != "")
                    {
                        dNewRow["TYPE"] = "Adjustment";
                        dNewRow["TYPE2"] = "Adjustment";
                        dNewRow["EFFECTDATE"] = effectDate;
                    }

                    newHireDate = GetNewHiredDatebyFilter(ref DbConn, bWithTrans, sEmpNo, dNewRow["PERIOD"].ToString().Trim());
                    
                    if (newHireDate != "")
                    {
                        dNewRow["TYPE"] = "New Hired";
                        dNewRow["TYPE2"] = "New Hired";
                        dNewRow["EFFECTDATE"] = newHireDate;
                    }

                    offboardDate = GetResignDatebyFilter(ref DbConn, bWithTrans, sEmpNo, dNewRow["PERIOD"].ToString().Trim());
                    if (offboardDate != "")
                    {
                        dNewRow["TYPE"] = "Resignation";
                        dNewRow["TYPE2"] = "Resignation";
                        dNewRow["EFFECTDATE"] = offboardDate;
                    }

                    if (dNewRow["TYPE"].ToString().Trim() == "Existing")
                    {
                        if (dNewRow["BALANCE"].ToString().Trim() == "0")
                            dNewRow["TYPE2"] = dNewRow["TYPE2"].ToString().Trim() + " B=0";
                        else
                            dNewRow["TYPE2"] = (dNewRow["TYPE2"].ToString().Trim() + " B>0");
                    }

                    // An employee who fails the last-payment check is left out of the output
                    // entirely.
                    if (!GetLastPaymentDatebyFilter(ref DbConn, bWithTrans, sEmpNo, dNewRow["PERIOD"].ToString().Trim())) continue;

                    if (dNewRow["TYPE"].ToString().Trim() == "Adjustment")
                        dNewRow["DESCR"] = GetMonth(dNewRow["PERIOD"].ToString().Trim().Substring(4, 2)) + " " + dNewRow["PERIOD"].ToString().Trim().Substring(0, 4);
                    else if (dNewRow["TYPE"].ToString().Trim() == "Resignation")
                        dNewRow["DESCR"] = GetMonth(dNewRow["PERIOD"].ToString().Trim().Substring(4, 2)) + " " + dNewRow["PERIOD"].ToString().Trim().Substring(0, 4);
                    else if (dNewRow["TYPE"].ToString().Trim() == "New Hired")
                        dNewRow["DESCR"] = GetMonth(dNewRow["PERIOD"].ToString().Trim().Substring(4, 2)) + " " + dNewRow["PERIOD"].ToString().Trim().Substring(0, 4);
                    else
                        dNewRow["DESCR"] = GetMonth(dNewRow["PERIOD"].ToString().Trim().Substring(4, 2)) + " " + dNewRow["PERIOD"].ToString().Trim().Substring(0, 4);
                    dNewRow["TYPE"] = dNewRow["FLAG"].ToString() + ":" + dNewRow["TYPE"].ToString().Trim();
                    dtTable.Rows.Add(dNewRow);
                }
            }
            if (System.Web.HttpContext.Current.Session["SortBy"].ToString() == "Emp_Name")
                dtTable.DefaultView.Sort = "EMPNAME";
            else
                dtTable.DefaultView.Sort = "EMPNO";
            DbConn.dbDataSet.Tables.Add(dtTable.DefaultView.ToTable());
            return true;
        }

        /// <summary>
        /// Returns true when the employee exists and LAST_PAYMENT_DATE is null or on or after the
        /// START_DATE of the given period for their pay group. If that pay group has no such period
        /// row, the subquery is NULL and only a null last payment date passes. A failed query or no
        /// row returns false, and "LPTable" is refilled on each call.
        /// </summary>
        public bool GetLastPaymentDatebyFilter(ref DbConnect DbConn, bool bWithTrans, String sEmpNo, String sPeriod)
        {
            string sQuery = "";
            sQuery = "select * from EMPLOYEE A where EMP_NO='" + SqlText(sEmpNo) + "' and  (LAST_PAYMENT_DATE is NULL or LAST_PAYMENT_DATE>=(select TOP 1 START_DATE from PGRP_TRX B where B.PERIOD='" + SqlText(sPeriod) + "' and B.PAY_GROUP=A.PAY_GROUP))";
            bool bSuccess = DbConn.OpenTable(sQuery, bWithTrans, "LPTable");
            if (!bSuccess) return false;
            else if (DbConn.dbDataSet.Tables["LPTable"].Rows.Count > 0)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Returns the first ten characters of either a termination date or a RESIGNED pay-change
        /// date that falls inside the pay group's period window, BETWEEN being inclusive at both
        /// ends. The UNION's result column takes the first select's name, so TERMINATION_DATE reads
        /// either source. Without an ORDER BY, which row comes first is not fixed. A failed query
        /// or no match returns "".
        /// </summary>
        public string GetResignDatebyFilter(ref DbConnect DbConn, bool bWithTrans, String sEmpNo, String sPeriod)
        {
            string sQuery = "";
            sQuery = "select TERMINATION_DATE from EMPLOYEE A where A.EMP_NO='" + SqlText(sEmpNo) + "' and A.TERMINATION_DATE between " +
                      "(select START_DATE from PGRP_TRX B where PERIOD='" + SqlText(sPeriod) + "' and A.PAY_GROUP = B.PAY_GROUP) " +
                      "and (select END_DATE from PGRP_TRX C where PERIOD='" + SqlText(sPeriod) + "' and A.PAY_GROUP = C.PAY_GROUP)" +
                      "UNION select PAY_EFFECTIVE_DATE from EMPLOYEE A INNER JOIN EMP_PROS PRO ON A.EMP_NO = PRO.EMP_NO where A.EMP_NO='" + SqlText(sEmpNo) + "' and PRO.PAY_EFFECTIVE_DATE between " +
                      "(select START_DATE from PGRP_TRX B where PERIOD = '" + SqlText(sPeriod) + "' and A.PAY_GROUP = B.PAY_GROUP) " +
                      " and (select END_DATE from PGRP_TRX C where PERIOD = '" + SqlText(sPeriod) + "' and A.PAY_GROUP = C.PAY_GROUP) AND PRO.CODE = 'RESIGNED'";
            bool bSuccess = DbConn.OpenTable(sQuery, bWithTrans, "DesignTemp");
            if (!bSuccess) return "";
            else if (DbConn.dbDataSet.Tables["DesignTemp"].Rows.Count == 0) return "";
            else
            {
                DataRow dr = DbConn.dbDataSet.Tables["DesignTemp"].Rows[0];
                // The date's text depends on the current culture. A value printed as "15/03/2024
                // 00:00:00" gives "15/03/2024", and text shorter than ten characters makes
                // Substring throw.
                return dr["TERMINATION_DATE"].ToString().Trim().Substring(0, 10);
            }
        }
        /// <summary>
        /// Returns the first ten characters of HIRED_DATE when it falls inside the pay group's
        /// window for the period, and "" when it does not or the query fails. A window subquery
        /// that returns more than one row makes the SQL fail, which also gives "".
        /// </summary>
        public string GetNewHiredDatebyFilter(ref DbConnect DbConn, bool bWithTrans, String sEmpNo, String sPeriod)
        {
            string sQuery = "";
            sQuery = "select HIRED_DATE from EMPLOYEE A where A.EMP_NO='" + SqlText(sEmpNo) + "' and A.HIRED_DATE between " +
                      "(select START_DATE from PGRP_TRX B where PERIOD='" + SqlText(sPeriod) + "' and A.PAY_GROUP = B.PAY_GROUP) " +
                      "and (select END_DATE from PGRP_TRX C where PERIOD='" + SqlText(sPeriod) + "' and A.PAY_GROUP = C.PAY_GROUP)";
            bool bSuccess = DbConn.OpenTable(sQuery, bWithTrans, "HiredTemp");
            if (!bSuccess) return "";
            else if (DbConn.dbDataSet.Tables["HiredTemp"].Rows.Count == 0) return "";
            else
            {
                DataRow dr = DbConn.dbDataSet.Tables["HiredTemp"].Rows[0];
                return dr["HIRED_DATE"].ToString().Trim().Substring(0, 10);
            }
        }
        /// <summary>
        /// Matches any EMP_PROS record dated inside the period window, including RESIGNED ones.
        /// That is why the resignation check in the callers runs later and overrides the result. It
        /// returns the first matching row's date as ten characters, or "".
        /// </summary>
        public string GetEffectiveDatebyFilter(ref DbConnect DbConn, bool bWithTrans, String sEmpNo, String sPeriod)
        {
            string sQuery = "";
            sQuery = "select A.PAY_EFFECTIVE_DATE,B.PAY_GROUP from EMP_PROS A,EMPLOYEE B where A.EMP_NO='" + SqlText(sEmpNo) + "' and B.EMP_NO=A.EMP_NO and " +
                     "PAY_EFFECTIVE_DATE between (select START_DATE from PGRP_TRX C where PERIOD='" + SqlText(sPeriod) + "' and B.PAY_GROUP = C.PAY_GROUP)" +
                     "and (select END_DATE from PGRP_TRX C where PERIOD='" + SqlText(sPeriod) + "' and B.PAY_GROUP = C.PAY_GROUP)";
            bool bSuccess = DbConn.OpenTable(sQuery, bWithTrans, "EffectDateTemp");
            if (!bSuccess) return "";
            else if (DbConn.dbDataSet.Tables["EffectDateTemp"].Rows.Count == 0) return "";
            else
            {
                DataRow dr = DbConn.dbDataSet.Tables["EffectDateTemp"].Rows[0];
                return dr["PAY_EFFECTIVE_DATE"].ToString().Trim().Substring(0, 10);
            }
        }
        /// <summary>
        /// Reads NEW_SALARY for the employee and period from EMPSERV and returns 0 on failure or
        /// when no row exists.
        /// </summary>
        public double GetMonthAmt(ref DbConnect DbConn, bool bWithTrans, String sEmpNo, String sCurrentPeriod, String sPayGroup)
        {
            string sQuery = "";

            sQuery = "select ISNULL(" + Query.Decrypt("NEW_SALARY", EPayrollSession.IsEncrypt) + "  ,0) NEW_SALARY from EMPSERV where period='" + SqlText(sCurrentPeriod) + "' AND EMP_NO='" + SqlText(sEmpNo) + "' ";

            bool bSuccess = DbConn.OpenTable(sQuery, bWithTrans, "MonthAMT");
            if (!bSuccess) return 0;
            else if (DbConn.dbDataSet.Tables["MonthAMT"].Rows.Count == 0) return 0;
            else
            {
                DataRow dr = DbConn.dbDataSet.Tables["MonthAMT"].Rows[0];

                // float.Parse keeps about seven significant digits before the value is widened to
                // double, so 12345.67 comes back as 12345.669921875.
                return float.Parse(dr["NEW_SALARY"].ToString().Trim());

            }

         

        }


        /// <summary>
        /// Returns "" only when the query itself fails. When it succeeds but the employee has no
        /// row, Rows[0] throws.
        /// </summary>
        public string GetPayGroupbyEmpNo(ref DbConnect DbConn, bool bWithTrans, String sEmpNo)
        {
            string sQuery = "";
            sQuery = "select PAY_GROUP from EMPLOYEE where EMP_NO='" + SqlText(sEmpNo) + "'";
            bool bSuccess = DbConn.OpenTable(sQuery, bWithTrans, "GroupTemp");
            if (!bSuccess) return "";
            DataRow dr = DbConn.dbDataSet.Tables["GroupTemp"].Rows[0];
            return dr["PAY_GROUP"].ToString().Trim();
        }

        /// <summary>
        /// Converts END_DATE's text with Convert.ToDateTime, which uses the current culture, and
        /// Rows[0] throws when no row matches the pay group and period.
        /// </summary>
        public DateTime GetProcEndDate(ref DbConnect DbConn, bool bWithTrans, String sPayGroup, String sPeriod)
        {
            string sQuery = "";
            sQuery = "select END_DATE from PGRP_TRX where PAY_GROUP='" + SqlText(sPayGroup) + "' and PERIOD='" + SqlText(sPeriod) + "'";
            bool bSuccess = DbConn.OpenTable(sQuery, bWithTrans, "DateTemp");
            DataRow dr = DbConn.dbDataSet.Tables["DateTemp"].Rows[0];
            return Convert.ToDateTime(dr["END_DATE"].ToString().Trim());
        }
        /// <summary>
        /// Steps a yyyymm period back one month, rolling January into December of the previous
        /// year: 202401 gives 202312 and 202405 gives 202404. A month outside 1–12 is returned
        /// unchanged, and input shorter than six characters throws.
        /// </summary>
        public string GetLastMonth(String sPeriod)
        {
            string sYear = sPeriod.Substring(0, 4);
            string sMonth = sPeriod.Substring(4, 2);
            int iMonth = int.Parse(sMonth);
            switch (iMonth)
            {
                case 1:
                    sMonth = "12";
                    sYear = (int.Parse(sYear) - 1).ToString();
                    break;
                case 2:
                    sMonth = "01";
                    break;
                case 3:
                    sMonth = "02";
                    break;
                case 4:
                    sMonth = "03";
                    break;
                case 5:
                    sMonth = "04";
                    break;
                case 6:
                    sMonth = "05";
                    break;
                case 7:
                    sMonth = "06";
                    break;
                case 8:
                    sMonth = "07";
                    break;
                case 9:
                    sMonth = "08";
                    break;
                case 10:
                    sMonth = "09";
                    break;
                case 11:
                    sMonth = "10";
                    break;
                case 12:
                    sMonth = "11";
                    break;
            }

            return sYear + sMonth;
        }
        /// <summary>
        /// Maps a month number string to its English name, so "03" gives "March". Numbers outside
        /// 1–12 give "", and non-numeric text makes int.Parse throw.
        /// </summary>
        protected string GetMonth(string sMonth)
        {
            int iMonth = int.Parse(sMonth);
            switch (iMonth)
            {
                case 1:
                    sMonth = "January";
                    break;
                case 2:
                    sMonth = "February";
                    break;
                case 3:
                    sMonth = "March";
                    break;
                case 4:
                    sMonth = "April";
                    break;
                case 5:
                    sMonth = "May";
                    break;
                case 6:
                    sMonth = "June";
                    break;
                case 7:
                    sMonth = "July";
                    break;
                case 8:
                    sMonth = "August";
                    break;
                case 9:
                    sMonth = "September";
                    break;
                case 10:
                    sMonth = "October";
                    break;
                case 11:
                    sMonth = "November";
                    break;
                case 12:
                    sMonth = "December";
                    break;
                default:
                    sMonth = "";
                    break;
            }
            return sMonth;
        }
    }
}
