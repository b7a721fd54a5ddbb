/*
 * Builds payroll report data from SQL Server payroll tables: per-category bank payment totals
 * (cash, cheque, numeric bank ids, other), optionally grouped by a department, cost centre,
 * category or company code; head counts for a period range; an employee's pay type; negative net
 * wage; and period date strings. Each query method composes raw SQL by concatenation, quoting
 * scalar values with EscapeQuote and splicing pre-built IN lists from PayrollProfileItem as they
 * are. The SQL runs through MultiCurrencyHelper, and the result tables go into DbConn.dbDataSet
 * for the caller to read by name. Methods that load "CASHTABLE" reuse that dataset table name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using PayrollProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayrollProfileItem;
using Lorrerex.eSolution.ePayroll.BO;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    public partial class YTDDtlAdapterNew
    {
        /// <summary>
        /// Used only by OpenBankTrxTablebyGB1 to turn each group code into "code(description)".
        /// </summary>
        private CompanynameAdapter adpCompanyName = new CompanynameAdapter();

        /// <summary>
        /// Each query method here runs its SQL through this helper, so it must be assigned before
        /// any of them is called.
        /// </summary>
        public MultiCurrencyFAMOUNTHelper MultiCurrencyHelper { get; set; }
        /// <summary>
        /// Doubles single quotes so a value fits inside a '...' SQL or DataTable filter literal;
        /// for example O'Neil becomes O''Neil. Null is returned unchanged.
        /// </summary>
        private static string EscapeQuote(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Sums NETT_WAGE per employee, pay code and transaction type over the period range and
        /// cycle. It keeps only groups whose decrypted total is below zero and returns their sum as
        /// text. For example, employee totals of -50 and 200 give "-50".
        /// </summary>
        private String getNegativeWage(DbConnect DbConn, PayrollProfileItem itemPayroll)
        {
            String sNegativeWage = string.Empty;
            DataTable dt = new DataTable();
            // The outer SUM is wrapped in ISNULL, so the query yields one row with 0 when nothing
            // is negative. EmployeeIn is spliced in unquoted and must already be a valid SQL list.
            string sQuery = @"SELECT 
 ISNULL(SUM (AMT_EE),0) NEGATIVE_WAGE FROM
 (SELECT P_HTRX.EMPCODE, P_HTRX.PAYCODE, SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @")AMT_EE,
 P_HTRX.TRANSTYPE
 FROM P_HTRX INNER JOIN EMPLOYEE ON P_HTRX.EMPCODE = EMPLOYEE.EMP_NO
 WHERE P_HTRX.PERIOD BETWEEN '" + EscapeQuote(itemPayroll.Period) + "' AND '" + EscapeQuote(itemPayroll.Period2) + @"' AND
 P_HTRX.PAYCODE NOT IN('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_GROSS_WAGE')
 AND P_HTRX.EMPCODE IN
 (" + itemPayroll.EmployeeIn + @")
 AND P_HTRX.CYCLE IN(SELECT * FROM dbo.GetCycle('" + EscapeQuote(itemPayroll.Cycle) + @"'))
 AND PAYCODE = 'NETT_WAGE'
 GROUP BY EMPCODE, PAYCODE, TRANSTYPE )A
 WHERE A.AMT_EE < 0 ";
            MultiCurrencyHelper.FillTable(DbConn, sQuery, dt);
            // The aggregate normally gives exactly one row, so the loop ends with that row's
            // value. The "0" branch covers an empty result.
            if (dt.Rows.Count > 0)
                foreach (DataRow dr in dt.Rows)
                    sNegativeWage = dr["NEGATIVE_WAGE"].ToString().Trim();
            else
                sNegativeWage = "0";
            return sNegativeWage;
        }
        /// <summary>
        /// Returns the first character of the employee's PAY_TYPE, for example "X" for "XYZ". It
        /// returns an empty string on a query failure (with ErrMsg set), when no row is found, or
        /// when PAY_TYPE is empty. It leaves the table "EMPPAYTYPE" in DbConn.dbDataSet.
        /// </summary>
        public string GetEmployeePayType(ref DbConnect DbConn, bool bWithTrans, string sEmpNo)
        {
            string sQuery = "select PAY_TYPE from EMPLOYEE where EMP_NO='" + EscapeQuote(sEmpNo) + "'";
            bool bConnection = MultiCurrencyHelper.OpenTable(DbConn, sQuery, bWithTrans, "EMPPAYTYPE");
            if (!bConnection)
            {
                // Copies the connection's error text so the caller can tell a failure apart from a
                // missing pay type, which also returns an empty string.
                ErrMsg = DbConn.ErrMsg;
                return string.Empty;
            }
            if (DbConn.dbDataSet.Tables["EMPPAYTYPE"].Rows.Count == 0)
                return string.Empty;
            DataRow oDataRow = DbConn.dbDataSet.Tables["EMPPAYTYPE"].Rows[0];
            string sPayType = oDataRow["PAY_TYPE"].ToString();
            if (sPayType.Length == 0)
                return string.Empty;
            return sPayType.Substring(0, 1);
        }
        /// <summary>
        /// Builds a yyyyMM string from the local clock. Month 3 becomes "03", so the result is
        /// always six characters, the shape that GetBeginDate and GetEndDate parse.
        /// </summary>
        public string GetCurrentPeriod()
        {
            string sYear = DateTime.Now.Year.ToString();
            string sMonth = DateTime.Now.Month.ToString();
            if (Int32.Parse(sMonth) < 10)
                sMonth = "0" + sMonth.ToString();
            return sYear + sMonth;
        }
        /// <summary>
        /// Loads non-zero bank transactions for the period range and cycle and sorts each one into
        /// CASH, CHEQUE, BANK (numeric BANK_ID) or OTHER. It sums the amounts and counts employees
        /// per category. It then adds a four-row summary table named sTableName to
        /// DbConn.dbDataSet. It returns false only when the query fails.
        /// </summary>
        public bool OpenBankTrxTable(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll,
            string sTableName)
        {
            // EMPSERV is joined on the same PERIOD as BANKTRX, so a transaction appears only for
            // periods that have a service record. The amount is cast to DECIMAL(18,2), so every
            // sum has two decimals.
            String sQuery = "select BANKTRX.EMP_NO,BANKTRX.PERIOD,CYCLE, CAST(" + Query.Decrypt("BANKTRX.TRAN_AMT", EPayrollSession.IsEncrypt) + @" AS DECIMAL(18,2)) TRAN_AMT,BANKTRX.BANK_ID from EMPLOYEE,BANKTRX,EMPSERV where EMPLOYEE.EMP_NO=BANKTRX.EMP_NO and BANKTRX.EMP_NO=EMPSERV.EMP_NO and BANKTRX.PERIOD=EMPSERV.PERIOD and " + Query.Decrypt("BANKTRX.TRAN_AMT", EPayrollSession.IsEncrypt) + " <> 0 and EMPSERV.PERIOD BETWEEN '" + EscapeQuote(itemPayroll.Period) + "' AND '" + EscapeQuote(itemPayroll.Period2) +
                "' and CYCLE in (SELECT * FROM dbo.GetCycle('" + EscapeQuote(itemPayroll.Cycle) + @"')) ";
            // The filter is turned on by EmpNoFrom, but the list itself comes from EmployeeIn.
            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                sQuery += "AND EMPSERV.EMP_NO IN (" + itemPayroll.EmployeeIn + ") ";
            }
            // Session-wide filters are appended, and ReportEngine.UQuery receives a map from the
            // EMPLOYEE company column names to EMPSERV.COMPANY. The base query must end with a
            // condition for these appended fragments to follow.
            sQuery += "\r\n" + EPayrollSession.XQuery + "\r\n" +
            ReportEngine.UQuery(new Dictionary<string, string>()
            {
                { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" },
            })+
            "\r\n"+
            ReportEngine.HideWage();
            DataTable dtBankSummaryTable = new DataTable(sTableName);
            dtBankSummaryTable.Columns.Add("EMP_NO", typeof(System.String));// include empno
            dtBankSummaryTable.Columns.Add("NAME", typeof(System.String));
            dtBankSummaryTable.Columns.Add("AMOUNT", typeof(System.Decimal));
            dtBankSummaryTable.Columns.Add("COUNT", typeof(System.Int32));
            dtBankSummaryTable.Rows.Clear();
            decimal totAmountCash = 0, totAmountBank = 0, totAmountCheck = 0, totalOther = 0;
            Int32 nHeaderCntCash = 0, nHeaderCntBank = 0, nHeadCntChq = 0, nHeaderCntOthers = 0;
            bool bConnection = MultiCurrencyHelper.OpenTable(DbConn, sQuery, bWithTrans, "CASHTABLE");
            if (!bConnection)
                return false;
            // A single list shared by all four categories means each employee adds to at most one
            // count: the category of their first row. Later rows in other categories still add to
            // those amounts. For example, an employee with CASH 100 then bank "123" 50 raises the
            // CASH count and adds 50 to BANK without raising the BANK count.
            ArrayList alEmpNo = new ArrayList();
            if (DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count > 0)
            {
                for (int iRow = 0; iRow < DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count; iRow++)
                {
                    DataRow oDataRow = DbConn.dbDataSet.Tables["CASHTABLE"].Rows[iRow];
                    string strEmpNo = oDataRow["EMP_NO"].ToString().Trim();
                    // The id is trimmed and upper-cased, so "cash " matches CASH. Zero amounts are
                    // skipped in every branch.
                    string strBankID = oDataRow["BANK_ID"].ToString().Trim().ToUpper();
                    decimal decTranAmt = Decimal.Parse(oDataRow["TRAN_AMT"].ToString().Trim());
                    if (strBankID == "CASH" && decTranAmt != decimal.Zero)
                    {
                        totAmountCash += Decimal.Parse(oDataRow["TRAN_AMT"].ToString().Trim());
                        if (!alEmpNo.Contains(strEmpNo))
                        {
                            alEmpNo.Add(strEmpNo);
                            nHeaderCntCash++;
                        }
                    }
                    else if (strBankID == "CHEQ" && decTranAmt != decimal.Zero)
                    {
                        totAmountCheck += Decimal.Parse(oDataRow["TRAN_AMT"].ToString().Trim());
                        if (!alEmpNo.Contains(strEmpNo))
                        {
                            alEmpNo.Add(strEmpNo);
                            nHeadCntChq++;
                        }
                    }
                    else if (ConvertBankID(strBankID) && decTranAmt != decimal.Zero)
                    {
                        totAmountBank += Decimal.Parse(oDataRow["TRAN_AMT"].ToString().Trim());
                        if (!alEmpNo.Contains(strEmpNo))
                        {
                            alEmpNo.Add(strEmpNo);
                            nHeaderCntBank++;
                        }
                    }
                    else
                    {
                        if (decTranAmt != decimal.Zero)
                        {
                            totalOther += Decimal.Parse(oDataRow["TRAN_AMT"].ToString().Trim());
                            if (!alEmpNo.Contains(strEmpNo))
                            {
                                alEmpNo.Add(strEmpNo);
                                nHeaderCntOthers++;
                            }
                        }
                    }
                }
            }
            // All four rows are added even when no transactions were read, so the summary always
            // holds CASH, BANK, CHEQUE and OTHER, with zero amounts and counts where nothing
            // matched.
            DataRow dtSummaryRow = null;

            dtSummaryRow = dtBankSummaryTable.NewRow();
            dtSummaryRow["NAME"] = "CASH";
            dtSummaryRow["AMOUNT"] = Math.Round(totAmountCash, 2);
            dtSummaryRow["COUNT"] = nHeaderCntCash;
            dtBankSummaryTable.Rows.Add(dtSummaryRow);

            dtSummaryRow = dtBankSummaryTable.NewRow();
            dtSummaryRow["NAME"] = "BANK";
            dtSummaryRow["AMOUNT"] = Math.Round(totAmountBank, 2);
            dtSummaryRow["COUNT"] = nHeaderCntBank;
            dtBankSummaryTable.Rows.Add(dtSummaryRow);

            dtSummaryRow = dtBankSummaryTable.NewRow();
            dtSummaryRow["NAME"] = "CHEQUE";
            dtSummaryRow["AMOUNT"] = totAmountCheck;
            dtSummaryRow["COUNT"] = nHeadCntChq;
            dtBankSummaryTable.Rows.Add(dtSummaryRow);

            dtSummaryRow = dtBankSummaryTable.NewRow();
            dtSummaryRow["NAME"] = "OTHER";
            dtSummaryRow["AMOUNT"] = totalOther;
            dtSummaryRow["COUNT"] = nHeaderCntOthers;
            dtBankSummaryTable.Rows.Add(dtSummaryRow);

            // The sort gives the row order BANK, CASH, CHEQUE, OTHER. ToTable copies the rows into
            // a new table, which is the one added to the dataset.
            DataView oDataView = new DataView(dtBankSummaryTable);
            oDataView.Sort = "NAME";
            dtBankSummaryTable = oDataView.ToTable();
            // DataTableCollection.Add throws on a duplicate name, so sTableName must not already
            // be in DbConn.dbDataSet.
            DbConn.dbDataSet.Tables.Add(dtBankSummaryTable);
            return true;
        }
        /// <summary>
        /// Returns true when the id parses as a UInt32. "007" and "+5" pass. "-1", "", "A12" and
        /// values above 4294967295 fail, because the format and overflow exceptions are caught.
        /// </summary>
        public bool ConvertBankID(string sBankID)
        {
            try
            {
                Convert.ToUInt32(sBankID);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Does the same cash, cheque, bank and other split as OpenBankTrxTable, but keeps one row
        /// per category and GB1 group value. It then rewrites each GB1 as "code(description)". It
        /// returns false without querying when IsPlainName rejects GB1. Query1 supplies the base
        /// SQL, which must select a GB1 column.
        /// </summary>
        public bool OpenBankTrxTablebyGB1(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll,
            string sTableName)
        {
            // This overwrites GB1 on the caller's item, so the caller sees "COST_CENTRE"
            // afterwards. The description lookup below also depends on that spelling.
            if (itemPayroll.GB1.Trim() == "COSTCENTER")
                itemPayroll.GB1 = "COST_CENTRE";
            if (!IsPlainName(itemPayroll.GB1)) return false;
            String sQuery = Query1(itemPayroll);

            // A company code in the session token limits rows to that company. An empty code or
            // "ALL" applies no filter. This needs a live HttpContext session holding an
            // EPayrollToken.
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sQuery = sQuery + "and EMPSERV.COMPANY='" + EscapeQuote(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                sQuery += "AND EMPSERV.EMP_NO IN (" + itemPayroll.EmployeeIn + ") ";
            }
            // Ordering by employee is what makes the count logic below work. Each summary row
            // remembers the last employee added, so consecutive rows of one employee in the same
            // group count once.
            sQuery += "\r\n" + EPayrollSession.XQuery + "\r\n" +
            ReportEngine.UQuery(new Dictionary<string, string>()
            {
    { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
    { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" },
            })+
            "\r\n"+
            ReportEngine.HideWage() +
            " order by BANKTRX.EMP_NO";
            DataTable dtBankSummaryTable = new DataTable(sTableName);
            dtBankSummaryTable.Columns.Add("EMP_NO", typeof(System.String));

            dtBankSummaryTable.Columns.Add("NAME", typeof(System.String));
            dtBankSummaryTable.Columns.Add("AMOUNT", typeof(System.Decimal));
            dtBankSummaryTable.Columns.Add("COUNT", typeof(System.Int32));
            // Holds the raw group code while the rows are built. The description pass below turns
            // it into "code(description)".
            dtBankSummaryTable.Columns.Add("GB1", typeof(System.String)); //including GroupBy1 code & name
            dtBankSummaryTable.Rows.Clear();
            bool bConnection = MultiCurrencyHelper.OpenTable(DbConn, sQuery, bWithTrans, "CASHTABLE");
            if (!bConnection)
                return false;
            // Zero placeholder rows for the other names are added only while nNo is 0. Only the
            // CASH/CHEQ branch sets it to 1, so until a new CASH or CHEQ group is created, each
            // new BANK or OTHER group also gets placeholders.
            int nNo = 0;
            if (DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count > 0)
            {
                for (int iRow = 0; iRow < DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count; iRow++)
                {
                    DataRow oDataRow = DbConn.dbDataSet.Tables["CASHTABLE"].Rows[iRow];
                    string strEmpNo = oDataRow["EMP_NO"].ToString().Trim();
                    string strBankID = oDataRow["BANK_ID"].ToString().Trim().ToUpper();
                    decimal decTranAmt = Decimal.Parse(oDataRow["TRAN_AMT"].ToString().Trim());
                    string strGB1 = oDataRow["GB1"].ToString().Trim();

                    #region Group by Ad.

                    // This branch keys rows by the raw id, so the names are "CASH" and "CHEQ", not
                    // the "CHEQUE" used by OpenBankTrxTable. Zero amounts are not skipped here.
                    if (strBankID == "CASH" || strBankID == "CHEQ")
                    {//start seg1
                        // strBankID can only be CASH or CHEQ here, so only the group value needs
                        // escaping for the DataTable filter syntax.
                        DataRow[] dtRows = dtBankSummaryTable.Select("NAME='" + strBankID + "' and GB1='"
                            + EscapeQuote(strGB1) + "'");
                        if (dtRows.Length == 0)
                        {
                            DataRow dtNewRow = dtBankSummaryTable.NewRow();
                            dtNewRow["EMP_NO"] = strEmpNo;
                            dtNewRow["NAME"] = strBankID;
                            dtNewRow["AMOUNT"] = decTranAmt;
                            dtNewRow["COUNT"] = 1;
                            dtNewRow["GB1"] = strGB1;
                            dtBankSummaryTable.Rows.Add(dtNewRow);
                            // For a first CASH row in group G, this adds BANK, CHEQ and OTHER rows
                            // with zero amounts for G. Any later row of those kinds in G then
                            // updates the placeholder instead of creating a row.
                            if (nNo == 0)
                            {
                                #region add  bank and other name
                                DataRow dtNew2 = null;
                                dtNew2 = dtBankSummaryTable.NewRow();
                                dtNew2["EMP_NO"] = strEmpNo;
                                dtNew2["NAME"] = "BANK";
                                dtNew2["AMOUNT"] = 0;
                                dtNew2["COUNT"] = 0;
                                dtNew2["GB1"] = strGB1;
                                dtBankSummaryTable.Rows.Add(dtNew2);
                                dtNew2 = dtBankSummaryTable.NewRow();
                                dtNew2["EMP_NO"] = strEmpNo;
                                if (strBankID == "CASH")
                                    dtNew2["NAME"] = "CHEQ";
                                else if(strBankID == "CHEQ")
                                    dtNew2["NAME"] = "CASH";
                                dtNew2["AMOUNT"] = 0;
                                dtNew2["COUNT"] = 0;
                                dtNew2["GB1"] = strGB1;
                                dtBankSummaryTable.Rows.Add(dtNew2);
                                dtNew2 = dtBankSummaryTable.NewRow();
                                dtNew2["EMP_NO"] = strEmpNo;
                                dtNew2["NAME"] = "OTHER";
                                dtNew2["AMOUNT"] = 0;
                                dtNew2["COUNT"] = 0;
                                dtNew2["GB1"] = strGB1;
                                dtBankSummaryTable.Rows.Add(dtNew2);
                                #endregion add  bank and other name

                                nNo = 1;
                            }
                        }
                        else
                        {
                            // Adds the amount, and raises the count only when this employee
                            // differs from the last one recorded on the row. For example, E1 10,
                            // E1 5, E2 20 in one group give amount 35 and count 2. The break means
                            // only the first matching row is touched.
                            foreach (DataRow row in dtRows)
                            {
                                row["AMOUNT"] = decimal.Parse(row["AMOUNT"].ToString()) + decTranAmt;
                                if (strEmpNo.Trim() != row["EMP_NO"].ToString().Trim())
                                    row["COUNT"] = int.Parse(row["COUNT"].ToString()) + 1;
                                row["EMP_NO"] = strEmpNo;

                                break;
                            }
                        }
                    }//end seg1
                    // Numeric ids go to the group's single BANK row, matching the rule in
                    // OpenBankTrxTable.
                    if (strBankID != "CASH" && strBankID != "CHEQ" && ConvertBankID(strBankID))
                    {//start seg2
                        DataRow[] dtRows = dtBankSummaryTable.Select("GB1='"
                            + EscapeQuote(strGB1) + "' and NAME='BANK'");
                        if (dtRows.Length == 0)
                        {
                            DataRow dtNewRow = dtBankSummaryTable.NewRow();
                            dtNewRow["EMP_NO"] = strEmpNo;
                            dtNewRow["NAME"] = "BANK";
                            dtNewRow["AMOUNT"] = decTranAmt;
                            dtNewRow["COUNT"] = 1;
                            dtNewRow["GB1"] = strGB1;
                            dtBankSummaryTable.Rows.Add(dtNewRow);
                            // nNo is not set here, so a later new CASH or CHEQ group still adds
                            // its own placeholders.
                            if (nNo == 0)
                            {
                                #region add  cash,cheq,other name
                                DataRow dtNew2 = null;
                                dtNew2 = dtBankSummaryTable.NewRow();
                                dtNew2["EMP_NO"] = strEmpNo;
                                dtNew2["NAME"] = "CASH";
                                dtNew2["AMOUNT"] = 0;
                                dtNew2["COUNT"] = 0;
                                dtNew2["GB1"] = strGB1;
                                dtBankSummaryTable.Rows.Add(dtNew2);
                                dtNew2 = dtBankSummaryTable.NewRow();
                                dtNew2["EMP_NO"] = strEmpNo;
                                dtNew2["NAME"] = "CHEQ";
                                dtNew2["AMOUNT"] = 0;
                                dtNew2["COUNT"] = 0;
                                dtNew2["GB1"] = strGB1;
                                dtBankSummaryTable.Rows.Add(dtNew2);
                                dtNew2 = dtBankSummaryTable.NewRow();
                                dtNew2["EMP_NO"] = strEmpNo;
                                dtNew2["NAME"] = "OTHER";
                                dtNew2["AMOUNT"] = 0;
                                dtNew2["COUNT"] = 0;
                                dtNew2["GB1"] = strGB1;
                                dtBankSummaryTable.Rows.Add(dtNew2);
                                #endregion add  cash,cheq,other name
                            }
                        }
                        else
                        {
                            foreach (DataRow row in dtRows)
                            {
                                row["AMOUNT"] = decimal.Parse(row["AMOUNT"].ToString()) + decTranAmt;
                                if (strEmpNo.Trim() != row["EMP_NO"].ToString().Trim())
                                    row["COUNT"] = int.Parse(row["COUNT"].ToString()) + 1;
                                row["EMP_NO"] = strEmpNo;

                                break;
                            }
                        }
                    }//end seg2
                    // Ids that are neither CASH, CHEQ nor numeric go to the group's OTHER row. The
                    // three branches exclude one another, so each transaction updates exactly one
                    // row.
                    if (strBankID != "CASH" && strBankID != "CHEQ" && !ConvertBankID(strBankID))
                    {//start seg3
                        DataRow[] dtRows = dtBankSummaryTable.Select("GB1='"
                            + EscapeQuote(strGB1) + "' and NAME='OTHER'");
                        if (dtRows.Length == 0)
                        {
                            DataRow dtNewRow = dtBankSummaryTable.NewRow();
                            dtNewRow["EMP_NO"] = strEmpNo;
                            dtNewRow["NAME"] = "OTHER";
                            dtNewRow["AMOUNT"] = decTranAmt;
                            dtNewRow["COUNT"] = 1;
                            dtNewRow["GB1"] = strGB1;
                            dtBankSummaryTable.Rows.Add(dtNewRow);
                            if (nNo == 0)
                            {
                                #region add cash,bank,cheq name
                                DataRow dtNew2 = null;
                                dtNew2 = dtBankSummaryTable.NewRow();
                                dtNew2["EMP_NO"] = strEmpNo;
                                dtNew2["NAME"] = "BANK";
                                dtNew2["AMOUNT"] = 0;
                                dtNew2["COUNT"] = 0;
                                dtNew2["GB1"] = strGB1;
                                dtBankSummaryTable.Rows.Add(dtNew2);
                                dtNew2 = dtBankSummaryTable.NewRow();
                                dtNew2["EMP_NO"] = strEmpNo;
                                dtNew2["NAME"] = "CASH";
                                dtNew2["AMOUNT"] = 0;
                                dtNew2["COUNT"] = 0;
                                dtNew2["GB1"] = strGB1;
                                dtBankSummaryTable.Rows.Add(dtNew2);
                                dtNew2 = dtBankSummaryTable.NewRow();
                                dtNew2["EMP_NO"] = strEmpNo;
                                dtNew2["NAME"] = "CHEQ";
                                dtNew2["AMOUNT"] = 0;
                                dtNew2["COUNT"] = 0;
                                dtNew2["GB1"] = strGB1;
                                dtBankSummaryTable.Rows.Add(dtNew2);
                                #endregion add cash,bank,cheq name
                            }
                        }
                        else
                        {
                            foreach (DataRow row in dtRows)
                            {
                                row["AMOUNT"] = decimal.Parse(row["AMOUNT"].ToString()) + decTranAmt;
                                if (strEmpNo.Trim() != row["EMP_NO"].ToString().Trim())
                                    row["COUNT"] = int.Parse(row["COUNT"].ToString()) + 1;
                                row["EMP_NO"] = strEmpNo;

                                break;
                            }
                        }
                    }//end seg3

                    #endregion Group by Ad.
                }
            }
            #region Group by desc.
            // Maps the grouping column to the description type that the lookups expect. Any other
            // GB1 leaves sGB1Desc empty, no lookup runs, and each code gets "()" appended.
            string sGB1Desc = "";
            string sGB1Desc1 = "";
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT")
            {
                sGB1Desc = "DEP";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COST_CENTRE")
            {
                sGB1Desc = "CST";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
            {
                sGB1Desc = "CAT";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
            {
                sGB1Desc = "CPY";
            }
            // Runs one lookup per summary row, including each placeholder row of the same group.
            // sGB1Desc1 is set on every row whenever a type was mapped.
            for (int i = 0; i < dtBankSummaryTable.Rows.Count; i++)
            {//loop all rows
                DataRow oDataRow = dtBankSummaryTable.Rows[i];

                if (sGB1Desc == "DEP" || sGB1Desc == "CST" || sGB1Desc == "CAT")
                {
                    sGB1Desc1 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, oDataRow["GB1"].ToString().Trim(), sGB1Desc);
                }
                if (sGB1Desc == "CPY")
                {
                    sGB1Desc1 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, oDataRow["GB1"].ToString().Trim());
                }
                if (itemPayroll.GB1.Trim() != "")
                {
                    oDataRow["GB1"] = oDataRow["GB1"].ToString().Trim() + "(" +
                        sGB1Desc1 + ")";
                }
            }//loop all rows
            #endregion Group by desc.

            // As in OpenBankTrxTable, this throws if a table named sTableName is already in the
            // dataset.
            DbConn.dbDataSet.Tables.Add(dtBankSummaryTable);
            return true;
        }


        /// <summary>
        /// Turns a yyyyMM period into "yyyy-MM-01 00:00:00". It needs at least six characters and a
        /// numeric month. A month outside 1–12 matches no case, so "YYYY13" comes back as the year
        /// followed by "13".
        /// </summary>
        public string GetBeginDate(string sPeriod)
        {
            string sYear = sPeriod.Substring(0, 4);
            string sMonth = sPeriod.Substring(4, 2);
            int nMonth = int.Parse(sMonth);
            switch (nMonth)
            {
                case 1:
                    sMonth = "-01-01 00:00:00";
                    break;
                case 2:
                    sMonth = "-02-01 00:00:00";
                    break;
                case 3:
                    sMonth = "-03-01 00:00:00";
                    break;
                case 4:
                    sMonth = "-04-01 00:00:00";
                    break;
                case 5:
                    sMonth = "-05-01 00:00:00";
                    break;
                case 6:
                    sMonth = "-06-01 00:00:00";
                    break;
                case 7:
                    sMonth = "-07-01 00:00:00";
                    break;
                case 8:
                    sMonth = "-08-01 00:00:00";
                    break;
                case 9:
                    sMonth = "-09-01 00:00:00";
                    break;
                case 10:
                    sMonth = "-10-01 00:00:00";
                    break;
                case 11:
                    sMonth = "-11-01 00:00:00";
                    break;
                case 12:
                    sMonth = "-12-01 00:00:00";
                    break;
            }
            return sYear + sMonth;
        }
        /// <summary>
        /// Turns a yyyyMM period into the month's last day as "yyyy-MM-dd", with no time part.
        /// February takes its length from DateTime.IsLeapYear, so a year divisible by 4 but not by
        /// 100 gets 29. The year must parse as an integer, and a month outside 1–12 returns the
        /// year plus the raw two digits.
        /// </summary>
        public string GetEndDate(string sPeriod)
        {
            string sYear = sPeriod.Substring(0, 4);
            string sMonth = sPeriod.Substring(4, 2);
            int nYear = int.Parse(sYear);
            int nMonth = int.Parse(sMonth);
            switch (nMonth)
            {
                case 1:
                    sMonth = "-01-31";
                    break;
                case 2:
                    if (DateTime.IsLeapYear(nYear))
                        sMonth = "-02-29";
                    else
                        sMonth = "-02-28";
                    break;
                case 3:
                    sMonth = "-03-31";
                    break;
                case 4:
                    sMonth = "-04-30";
                    break;
                case 5:
                    sMonth = "-05-31";
                    break;
                case 6:
                    sMonth = "-06-30";
                    break;
                case 7:
                    sMonth = "-07-31";
                    break;
                case 8:
                    sMonth = "-08-31";
                    break;
                case 9:
                    sMonth = "-09-30";
                    break;
                case 10:
                    sMonth = "-10-31";
                    break;
                case 11:
                    sMonth = "-11-30";
                    break;
                case 12:
                    sMonth = "-12-31";
                    break;
            }
            return sYear + sMonth;
        }

        /// <summary>
        /// Counts distinct employees that have payroll rows for the main pay codes in the period
        /// range and cycle, excluding trial runs and limited to the EmpNoFrom..EmpNoTo range. It
        /// also counts their distinct departments, and writes a one-row table (HeadCount, DepCount)
        /// into DbConn.dbDataSet. The fill result is not checked, so true comes back even when the
        /// table is empty.
        /// </summary>
        public bool OpenEmpCountbyPeriod(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll,
                                string sTableName)
        {

            DataTable oDataTable = new DataTable(sTableName);
            string sQuery = string.Empty;
            // EMPSERV is left-joined at Period2 only, so DepCount reflects departments in the last
            // period. An employee without that service row still counts in HeadCount but adds
            // nothing to DepCount. DepFromTo and CstFromTo are spliced in as ready-made IN lists,
            // and each filter is skipped when its list is empty.
            sQuery = @" SELECT 
 COUNT(distinct EMPCODE) HeadCount,COUNT(distinct EMPSERV.DEPARTMENT) DepCount
 FROM EMPLOYEE
 LEFT JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = '" + EscapeQuote(itemPayroll.Period2) + @"'
 INNER JOIN P_HTRX P ON EMPLOYEE.EMP_NO = P.EMPCODE AND P.PERIOD BETWEEN '" + EscapeQuote(itemPayroll.Period) + @"' AND '"+ EscapeQuote(itemPayroll.Period2) + @"'
 WHERE EMPLOYEE.EMP_NO BETWEEN '" + EscapeQuote(itemPayroll.EmpNoFrom) + "' AND '" + EscapeQuote(itemPayroll.EmpNoTo) + @"'
" + (string.IsNullOrEmpty(itemPayroll.DepFromTo) ? "" : " AND EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ")") + @"
" + (string.IsNullOrEmpty(itemPayroll.CstFromTo) ? "" : " AND EMPLOYEE.COST_CENTRE_CODE IN (" + itemPayroll.CstFromTo + ")") + @"
 AND(P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND PAYCODE IN('BASIC', 'GROSS_WAGE', 'NETT_WAGE', 'TOTAL_ALLOWANCE', 'TOTAL_DEDUCTION')
 -- AND(AMT_EE <> 0 OR AMT_ER <> 0)
 AND P.CYCLE IN (SELECT * FROM dbo.GetCycle('" + EscapeQuote(itemPayroll.Cycle) + @"'))";
            sQuery += "\r\n" + EPayrollSession.XQuery + "\r\n" +
                ReportEngine.UQuery(new Dictionary<string, string>()
                {
                    { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                    { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" },
                })+
                "\r\n"+
                ReportEngine.HideWage();
            bool bConnection = MultiCurrencyHelper.FillTable(DbConn, sQuery, oDataTable);
            DbConn.dbDataSet.Tables.Add(oDataTable);
            return true;
        }
    }
}
