/*
 * Builds a per-company payroll variance table that compares two periods for the same pay cycles.
 * Four queries load transaction amounts from P_HTRX and year-to-date CPF wage figures from
 * YTDEMPL, for PeriodFrom and PeriodTo, into TempTable1 to TempTable4 of the connection's dataset,
 * and a fifth query reads the company profile's MVC setting. The from-period tables fill AMOUNT1
 * and the to-period tables fill AMOUNT2 of a keyed working table, merging rows by company, pay
 * code and label. A final pass adds company names, fills missing amounts with zero, computes
 * VARIANCES as AMOUNT2 minus AMOUNT1, orders rows by sort band, relabels most pay codes and adds
 * the result to the connection's dataset under the caller's table name.
 */
using System;
using System.Linq;
using System.Data;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;
using Lorrerex.DbUtil;
using System.Web;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    public partial class PayHisVarianceAdapter
    {
        /// <summary>
        /// Makes a value usable inside a single-quoted SQL literal by doubling each apostrophe, so
        /// O'Brien becomes O''Brien. Convert.ToString turns a null object into an empty string, so
        /// a null value yields an empty literal. The caller supplies the surrounding quotes.
        /// </summary>
        private static string EscapeSqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Escapes a value that the caller has already joined with the ',' separator used inside IN
        /// ('...'). It splits on that three-character separator, escapes each piece on its own and
        /// joins them again, so the separators survive while quotes inside items are doubled:
        /// A','B'C becomes A','B''C. The outer quotes come from the query text, and a value without
        /// the separator is treated as one item.
        /// </summary>
        private static string EscapeSqlInList(object value)
        {
            return string.Join("','", Convert.ToString(value).Split(new[] { "','" }, StringSplitOptions.None).Select(c => EscapeSqlText(c)));
        }

        /// <summary>
        /// Returns DbConn.dbDataSet with the variance table added, after loading TempTable1 to
        /// TempTable4 into that same dataset. itemPayhis supplies PeriodFrom, PeriodTo, Cycle and
        /// Company, and bWithTrans is passed through to each table open. Because the result is the
        /// connection's own dataset, the temp tables stay in it beside the result table.
        /// </summary>
        public DataSet OpenTrxTableByCompany(ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhis, string sTableName)
        {
            // Both filter settings come from the EPayrollToken stored in the ASP.NET session, so
            // the method only works inside a request whose session holds that token; if
            // HttpContext.Current or the token is null, reading the property throws
            // NullReferenceException.
            string Is_WageHIde = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // WQUERY is SQL text appended verbatim after EMP_NO<>'' in the employee subquery used
            // by the Q setting, so to keep the statement valid it has to be empty or begin with a
            // connector such as AND.
            string WQUERY = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // First query, for from-period transaction rows. DESCRIPTION falls back to the trimmed
            // pay code when REPORTCODE_M has no matching TRX code or its text is blank or NULL, so
            // every row has a non-empty label for the key built later. The amount columns go
            // through Query.Decrypt with the session's encryption flag and are aliased back to
            // AMT_EE and AMT_ER, which are the names the loops below read.
            string SQLStatement = "select RTRIM(P_HTRX.PAYCODE) PAYCODE, TRANSTYPE, \r\n'DESCRIPTION' = CASE" +
                "\r\nWHEN [DESCRIPTION] = '' OR [DESCRIPTION] IS NULL THEN RTRIM(P_HTRX.PAYCODE) ELSE RTRIM([DESCRIPTION]) END,\r\n"
                + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE,"
                + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER,COMPANY " +
            "from P_HTRX \r\nleft outer join EMPLOYEE on P_HTRX.EMPCODE=EMPLOYEE.EMP_NO left outer join REPORTCODE_M" +
            " on P_HTRX.PAYCODE=REPORTCODE_M.Code and REPORTCODE_M.CODETYPE='TRX' where PERIOD='" + EscapeSqlText(itemPayhis.PeriodFrom) +
                "' and Cycle IN ('" + EscapeSqlInList(itemPayhis.Cycle) + "') ";
            // These codes are dropped in SQL before any processing; other codes such as VOLCPF and
            // HOURLY_RATE are dropped later in the loops.
            SQLStatement = SQLStatement + "\r\nAND P_HTRX.PAYCODE NOT IN ('NVC', 'FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL',"
                + "'ANLV_CUR', 'SICKLV_CUR','SICKLV_YTD', 'RESTAMT','TOTAL_GROSS_WAGE')\r\n";
            // Rows flagged TRIAL_RUN = 'T' are excluded. The explicit IS NULL test keeps rows with
            // no flag, which the <> comparison alone would drop under SQL null rules.
            SQLStatement = SQLStatement + "\r\n AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
            // The text returned by ReportEngine.XQuery and UQuery is appended as-is after the
            // existing conditions, so it has to be empty or start with its own connector.
            SQLStatement = SQLStatement + ReportEngine.XQuery();
            SQLStatement = SQLStatement + ReportEngine.UQuery();

            // Is_WageHIde chooses the employee filter. Y adds EMP_NO='', which keeps only rows
            // whose joined employee number is the empty string; rows without a matching EMPLOYEE
            // row have NULL there and also fall out. Q excludes every employee picked by the
            // subquery narrowed with WQUERY. N, and any other value, adds nothing. The same filter
            // is repeated in all four period queries, so a change must be made in each copy.
            if (Is_WageHIde == "Y")
            {
                SQLStatement += " and EMPLOYEE.EMP_NO='' ";
            }
            if (Is_WageHIde == "Q")
            {
                SQLStatement += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            if (Is_WageHIde == "N")
            {
            }

            // The loaded rows go into TempTable1 of DbConn.dbDataSet. A failed open copies the
            // connection's message into ErrMsg but the method carries on, and the loops below read
            // each temp table by name from DbConn.dbDataSet, so they rely on all four opens having
            // produced a table.
            Boolean blnresult = MultiCurrencyHelper.OpenTable(DbConn, SQLStatement, bWithTrans, "TempTable1");
            if (!blnresult) ErrMsg = DbConn.ErrMsg;

            // Second query, identical to the first except that it selects PeriodTo; its rows later
            // fill AMOUNT2. The two copies have to stay in step, or a pay code would be matched
            // against different filters in the two periods.
            SQLStatement = "select RTRIM(P_HTRX.PAYCODE) PAYCODE, TRANSTYPE, \r\n'DESCRIPTION' = CASE" +
                "\r\nWHEN [DESCRIPTION] = '' OR [DESCRIPTION] IS NULL THEN RTRIM(P_HTRX.PAYCODE) ELSE RTRIM([DESCRIPTION]) END,\r\n"
                + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE,"
                + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER,COMPANY " +
            "from P_HTRX \r\nleft outer join EMPLOYEE on P_HTRX.EMPCODE=EMPLOYEE.EMP_NO left outer join REPORTCODE_M" +
            " on P_HTRX.PAYCODE=REPORTCODE_M.Code and REPORTCODE_M.CODETYPE='TRX' where PERIOD='" + EscapeSqlText(itemPayhis.PeriodTo) +
                "' and Cycle IN ('" + EscapeSqlInList(itemPayhis.Cycle) + "') ";
            SQLStatement = SQLStatement + "\r\nAND P_HTRX.PAYCODE NOT IN ('NVC', 'FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL',"
                + "'ANLV_CUR', 'SICKLV_CUR','SICKLV_YTD', 'RESTAMT','TOTAL_GROSS_WAGE')\r\n";
            SQLStatement = SQLStatement + "\r\n AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
            SQLStatement = SQLStatement + ReportEngine.XQuery();
            SQLStatement = SQLStatement + ReportEngine.UQuery();

            if (Is_WageHIde == "Y")
            {
                SQLStatement += " and EMPLOYEE.EMP_NO='' ";
            }
            if (Is_WageHIde == "Q")
            {
                SQLStatement += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            if (Is_WageHIde == "N")
            {
            }

            // To-period transaction rows land in TempTable2.
            blnresult = MultiCurrencyHelper.OpenTable(DbConn, SQLStatement, bWithTrans, "TempTable2");
            if (!blnresult) ErrMsg = DbConn.ErrMsg;

            //CPF Accrued Basic Wage
            //CPF Accrued Total Wage
            //AW

            SQLStatement = "select " + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + " CPFOWWAGE," + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + " CPFAWWAGE," + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + " ACTUAL_AW_PAID,COMPANY "
                + " from YTDEMPL left outer join EMPSERV on YTDEMPL.EMP_CODE=EMPSERV.EMP_NO and YTDEMPL.PERIOD =EMPSERV.PERIOD"
                + " left outer join EMPLOYEE on YTDEMPL.EMP_CODE=EMPLOYEE.EMP_NO where YTDEMPL.PERIOD='" + EscapeSqlText(itemPayhis.PeriodFrom) + "' and Cycle IN ('" + EscapeSqlInList(itemPayhis.Cycle) + "') ";
            // The query just built reads year-to-date CPF ordinary wage, additional wage and
            // actual additional wage per employee for PeriodFrom, joining EMPSERV on employee and
            // period and EMPLOYEE for the hide filter. Unlike the transaction queries, here the
            // hide filter is appended before the XQuery and UQuery text.
            if (Is_WageHIde == "Y")
            {
                SQLStatement += " and EMPLOYEE.EMP_NO='' ";
            }
            if (Is_WageHIde == "Q")
            {
                SQLStatement += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            if (Is_WageHIde == "N")
            {
            }
            SQLStatement = SQLStatement + ReportEngine.XQuery();
            SQLStatement = SQLStatement + ReportEngine.UQuery();
            // From-period year-to-date rows go into TempTable3.
            blnresult = MultiCurrencyHelper.OpenTable(DbConn, SQLStatement, bWithTrans, "TempTable3");
            if (!blnresult) ErrMsg = DbConn.ErrMsg;

            // Fourth query: the same year-to-date selection for PeriodTo, loaded into TempTable4
            // and later used for AMOUNT2.
            SQLStatement = "select " + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + " CPFOWWAGE," + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + " CPFAWWAGE," + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + " ACTUAL_AW_PAID,COMPANY "
                + " from YTDEMPL left outer join EMPSERV on YTDEMPL.EMP_CODE=EMPSERV.EMP_NO and YTDEMPL.PERIOD =EMPSERV.PERIOD"
                + " left outer join EMPLOYEE on YTDEMPL.EMP_CODE=EMPLOYEE.EMP_NO where YTDEMPL.PERIOD='" + EscapeSqlText(itemPayhis.PeriodTo) + "' and Cycle IN ('" + EscapeSqlInList(itemPayhis.Cycle) + "') ";
            if (Is_WageHIde == "Y")
            {
                SQLStatement += " and EMPLOYEE.EMP_NO='' ";
            }
            if (Is_WageHIde == "Q")
            {
                SQLStatement += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            if (Is_WageHIde == "N")
            {
            }
            SQLStatement = SQLStatement + ReportEngine.XQuery();
            SQLStatement = SQLStatement + ReportEngine.UQuery();
            blnresult = MultiCurrencyHelper.OpenTable(DbConn, SQLStatement, bWithTrans, "TempTable4");
            if (!blnresult) ErrMsg = DbConn.ErrMsg;

            string sMvc = string.Empty;
            // Reads the MVC column of PAYPARA1 for the payroll profile linked to
            // itemPayhis.Company. The value only decides whether BASICNVC rows are reported: both
            // transaction loops skip BASICNVC when sMvc is empty or "0", and sMvc starts empty, so
            // unless ExecuteScalar fills it BASICNVC stays hidden.
            SQLStatement = $@"SELECT MVC FROM PAYPARA1
WHERE PROFILECODE=(select PROFILECODE from Companies_Countries where CompanyCode='{EscapeSqlText(itemPayhis.Company)}')";
            blnresult = DbConn.ExecuteScalar(SQLStatement, false, ref sMvc);

            // Sort counters. Each group of rows takes the next number from its own counter, so its
            // INTSORT values are consecutive inside a band: BASIC from 0, other ordinary codes
            // from 1000, GROSS_WAGE 2000, CPF_WAGE 3000, employee CPF 3500, employee SOCSO 3600,
            // employer CPF 4000, employer SOCSO 4500, SDF 5000, MSO 6000, FWL 7000, the
            // year-to-date wage rows 8000 (all three take their number from intCpfOW), TOTAL_CPF
            // 11000 and TOTAL_SOCSO 12000. The counters are shared by both periods, so a row first
            // seen in the to-period gets a number after those handed out in the from-period pass.
            int intBasic = 0;

            // Band widths are 100 to 1000, so a group with more rows than its width runs into the
            // next band; for example a 101st employee SOCSO row gets 3700, still below employer
            // CPF at 4000, but a 501st would reach 4100.
            int intFixedVol = 1000;
            int intGrossWage = 2000;
            int intCpfWage = 3000;
            int intCpfEmp = 3500;
            int intCpfEr = 4000;
            int intSdfEr = 5000;
            int IntTotMso = 6000;
            int IntFwl = 7000;
            int intCpfOW = 8000;
            int intCpfAW = 9000;
            int intActulAW = 10000;
            int intTCPF = 11000;
            int intSOCSO = 3600;
            int intSOCSO_CPF = 4500;
            int intTSOCSO = 12000;

            // decCompVar and decHeader hold the from-period and to-period amounts of the row being
            // finished in the final pass; intRecSort carries the sort number chosen for the row
            // about to be added.
            string strCPFOWage = string.Empty;
            string strCPFAWage = string.Empty;
            decimal decCompVar;
            decimal decHeader;
            int intRecSort = 0;

            #region "Temp Table"

            // dtr is the working table and dt1 later receives its rows in sort order. AMOUNT1
            // holds the PeriodFrom amount, AMOUNT2 the PeriodTo amount and VARIANCES their
            // difference. The amount columns are double while the sums are worked out as decimal,
            // so each assignment converts between the two and each merge re-parses the stored
            // double from text.
            DataTable dtr = new DataTable(sTableName);
            DataTable dt1 = null;
            dtr.Clear();

            DataRow dr;

            dtr.Columns.Add("COMPANY", typeof(System.String));
            dtr.Columns.Add("PAYCODE", typeof(System.String));
            dtr.Columns.Add("CODEDESCR", typeof(System.String));
            dtr.Columns.Add("AMOUNT1", typeof(System.Double));
            dtr.Columns.Add("AMOUNT2", typeof(System.Double));
            dtr.Columns.Add("VARIANCES", typeof(System.Double));
            dtr.Columns.Add("TRANSTYPE", typeof(System.String));
            dtr.Columns.Add("INTSORT", typeof(System.Int32));

            //Primary key
            DataColumn[] colPk = new DataColumn[3];
            colPk[0] = dtr.Columns["COMPANY"];
            colPk[1] = dtr.Columns["PAYCODE"];
            colPk[2] = dtr.Columns["CODEDESCR"];

            // The key is company, pay code and label. This lets Rows.Find merge repeated rows for
            // the same code, and lets one code carry several rows with different labels, as CPFEMP
            // and SOCSO do for employee and employer shares. Adding a row whose key already exists
            // throws ConstraintException, which is why the loops look up a key with Find before
            // adding.
            dtr.PrimaryKey = colPk;

            #endregion



            // From-period transaction pass: each TempTable1 row is added to, or merged into,
            // AMOUNT1. Blank amounts count as zero, and decimal.Parse otherwise reads the text in
            // the current culture.
            if (DbConn.dbDataSet.Tables["TempTable1"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["TempTable1"].Rows.Count; i++)
                {
                    DataRow dr1 = DbConn.dbDataSet.Tables["TempTable1"].Rows[i];

                    string strTranstypecode = dr1["TRANSTYPE"].ToString().Trim();
                    string strCompany = dr1["COMPANY"].ToString().Trim();
                    string strPaycode = dr1["PAYCODE"].ToString().Trim();
                    // GetDesc turns the query's DESCRIPTION into the label used as the third key
                    // part, so two rows of the same company and pay code merge only when their
                    // labels match.
                    string strTranstypedescr = GetDesc(dr1["DESCRIPTION"].ToString().Trim());
                    decimal decAmt = dr1["AMT_EE"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(dr1["AMT_EE"].ToString().Trim());
                    // AMT_ER is used instead of AMT_EE for SDF and for the employer CPF and
                    // employer SOCSO rows.
                    decimal decError = dr1["AMT_ER"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(dr1["AMT_ER"].ToString().Trim());

                    // Working-only codes are skipped outright, and BASICNVC is skipped unless the
                    // profile's MVC setting is present and not "0".
                    if ((strPaycode == "VOLCPF" || strPaycode == "HOURLY_RATE" || strPaycode == "NPL_AMT" || strPaycode == "SHIFTAMT"
                        || strPaycode == "ABSENT_AMT" || strPaycode == "TOTAL_ALLOWANCE" || strPaycode == "TOTAL_DEDUCTION"
                        || strPaycode == "LATENESS_AMT" || strPaycode == "ANLV_YTD" || strPaycode == "ANLV_YTD" || strPaycode == "SICKLV_YTD"
                        || strPaycode == "TOTAL_NPL" || strPaycode == "DAILY_RATE" || strPaycode == "OTAMT" || strPaycode == "BANKAMT"
                        || strPaycode == "CASHAMT" || strPaycode == "CHEQAMT" || strPaycode == "TOTAL_BONUS" || strPaycode == "HOURLY_RATE"
                        || strPaycode == "DAILY_RATE" || strPaycode == "TOTAL_ALLOWANCE" || strPaycode == "TOTAL_DEDUCTION") ||
                        (strPaycode == "BASICNVC" && (String.IsNullOrEmpty(sMvc) || sMvc == "0")))
                        continue;

                    // Every code other than CPFEMP is handled here; CPFEMP is split into employee
                    // and employer rows further down. SOCSO also passes through this branch before
                    // its own split below.
                    if (strPaycode != "CPFEMP")
                    {
                        // For INDONESIA the SDF and FWL labels are replaced before the key is
                        // built, so the lookup and the row created further down use the same text
                        // and later rows merge into it.
                        if (EPayrollSession.Country == "INDONESIA" && (strPaycode == "SDF" || strPaycode == "FWL"))
                            strTranstypedescr = strPaycode == "SDF" ? "Jaminam Kesihatan JST" : "Function";
                        object[] PKey1 = { strCompany, strPaycode, strTranstypedescr };

                        // An existing row only accumulates: SDF adds its employer amount and any
                        // other code its employee amount. The row keeps the INTSORT it got when
                        // created.
                        DataRow dr2 = dtr.Rows.Find(PKey1);

                        if (dr2 != null)
                        {
                            if (strPaycode != "SDF")
                            {
                                dr2["AMOUNT1"] = decimal.Parse(dr2["AMOUNT1"].ToString()) + decAmt;
                            }

                            if (strPaycode == "SDF")
                            {
                                dr2["AMOUNT1"] = decimal.Parse(dr2["AMOUNT1"].ToString()) + decError;
                            }
                        }
                        else
                        {
                            // A new row for an ordinary code. The codes excluded here get their
                            // own bands in the blocks that follow; BASIC, GROSS_WAGE and CPF_WAGE
                            // take their named counters and any other code takes the next number
                            // from 1000 up.
                            if (strPaycode != "SDF" && strPaycode != "TOTAL_CPF" && strPaycode != "TOTAL_SOCSO_WAGE" && strPaycode != "FWL" && strPaycode != "MSO")
                            {
                                if (strPaycode == "BASIC")
                                {
                                    intRecSort = intBasic;
                                    intBasic = intBasic + 1;
                                }
                                else if (strPaycode == "GROSS_WAGE")
                                {
                                    intRecSort = intGrossWage;
                                    intGrossWage = intGrossWage + 1;
                                }
                                else if (strPaycode == "CPF_WAGE")
                                {
                                    intRecSort = intCpfWage;
                                    intCpfWage = intCpfWage + 1;
                                }
                                else
                                {
                                    intRecSort = intFixedVol;
                                    intFixedVol = intFixedVol + 1;
                                }
                                // The sort number is drawn before this test, so a zero amount
                                // still uses up a number and leaves a gap in the band. Zero-amount
                                // rows are not created here, which keeps an all-zero code off the
                                // report unless the other period creates it.
                                if (decAmt != decimal.Zero)
                                {
                                    dr = dtr.NewRow();
                                    dr["COMPANY"] = strCompany;
                                    dr["PAYCODE"] = strPaycode;
                                    dr["CODEDESCR"] = strTranstypedescr;
                                    dr["AMOUNT1"] = decAmt;
                                    dr["INTSORT"] = intRecSort;
                                    dr["TRANSTYPE"] = strTranstypecode;
                                    dtr.Rows.Add(dr);
                                }
                            }

                            // SDF is stored with its employer amount, in the 5000 band, and only
                            // when that amount is non-zero.
                            if (strPaycode == "SDF" && decError != decimal.Zero)
                            {
                                intRecSort = intSdfEr;
                                intSdfEr = intSdfEr + 1;
                                dr = null;
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = strPaycode;
                                dr["CODEDESCR"] = EPayrollSession.Country == "INDONESIA" ? "Jaminam Kesihatan JST" : strTranstypedescr;
                                dr["AMOUNT1"] = decError;
                                dr["INTSORT"] = intRecSort;
                                dr["TRANSTYPE"] = strTranstypecode;
                                dtr.Rows.Add(dr);
                            }

                            // MSO, FWL, TOTAL_CPF and TOTAL_SOCSO each get their own band, from
                            // 6000, 7000, 11000 and 12000, and use the employee amount.
                            if (strPaycode == "MSO" && decAmt != decimal.Zero)
                            {
                                intRecSort = IntTotMso;
                                IntTotMso = IntTotMso + 1;
                                dr = null;
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = strPaycode;
                                dr["CODEDESCR"] = strTranstypedescr;
                                dr["AMOUNT1"] = decAmt;
                                dr["INTSORT"] = intRecSort;
                                dr["TRANSTYPE"] = strTranstypecode;
                                dtr.Rows.Add(dr);
                            }

                            if (strPaycode == "FWL" && decAmt != decimal.Zero)
                            {
                                intRecSort = IntFwl;
                                IntFwl = IntFwl + 1;
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = strPaycode;
                                // The INDONESIA label here matches the one set before the Find, so
                                // later FWL rows for the same company merge into this row.
                                dr["CODEDESCR"] = EPayrollSession.Country == "INDONESIA" ? "Function" : strTranstypedescr;
                                dr["AMOUNT1"] = decAmt;
                                dr["INTSORT"] = intRecSort;
                                dr["TRANSTYPE"] = strTranstypecode;
                                dtr.Rows.Add(dr);
                            }

                            if (strPaycode == "TOTAL_CPF" && decAmt != decimal.Zero)
                            {
                                intRecSort = intTCPF;
                                intTCPF = intTCPF + 1;
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = strPaycode;
                                dr["CODEDESCR"] = strTranstypedescr;
                                dr["AMOUNT1"] = decAmt;
                                dr["INTSORT"] = intRecSort;
                                dr["TRANSTYPE"] = strTranstypecode;
                                dtr.Rows.Add(dr);
                            }

                            if (strPaycode == "TOTAL_SOCSO" && decAmt != decimal.Zero)
                            {
                                intRecSort = intTSOCSO;
                                intTSOCSO = intTSOCSO + 1;
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = strPaycode;
                                dr["CODEDESCR"] = strTranstypedescr;
                                dr["AMOUNT1"] = decAmt;
                                dr["INTSORT"] = intRecSort;
                                dr["TRANSTYPE"] = strTranstypecode;
                                dtr.Rows.Add(dr);
                            }
                        }
                    }

                    // CPFEMP becomes two rows sharing the pay code: the employee share AMT_EE
                    // under Employee CPF (Employee JHT for INDONESIA) and the employer share
                    // AMT_ER under Employer CPF (Employer JHT). Each share is looked up and
                    // created or added on its own, so a zero employee amount does not stop the
                    // employer row from being created.
                    if (strPaycode == "CPFEMP")
                    {
                        object[] PKey1 = { strCompany, strPaycode, EPayrollSession.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF" };

                        DataRow dr2 = dtr.Rows.Find(PKey1);

                        if (dr2 == null)
                        {
                            // A new employee row takes the next number from 3500; amounts merged
                            // later keep the first row's number.
                            if (decAmt != decimal.Zero)
                            {
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = "CPFEMP";
                                dr["CODEDESCR"] = EPayrollSession.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF";
                                dr["AMOUNT1"] = decAmt;
                                dr["INTSORT"] = intCpfEmp;
                                dr["TRANSTYPE"] = strTranstypecode;
                                intCpfEmp = intCpfEmp + 1;
                                dtr.Rows.Add(dr);
                            }
                        }
                        else
                        {
                            dr2["AMOUNT1"] = decimal.Parse(dr2["AMOUNT1"].ToString()) + decAmt;
                        }

                        object[] PKey2 = { strCompany, strPaycode, EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF" };

                        DataRow dr3 = dtr.Rows.Find(PKey2);

                        if (dr3 == null)
                        {
                            if (decError != decimal.Zero)
                            {
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = "CPFEMP";
                                dr["CODEDESCR"] = EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF";
                                dr["AMOUNT1"] = decError;
                                dr["INTSORT"] = intCpfEr;
                                dr["TRANSTYPE"] = strTranstypecode;
                                intCpfEr = intCpfEr + 1;
                                dtr.Rows.Add(dr);
                            }
                        }
                        else
                        {
                            dr3["AMOUNT1"] = decimal.Parse(dr3["AMOUNT1"].ToString()) + decError;
                        }
                    }

                    // SOCSO is split the same way into Employee SOCSO from 3600 and Employer SOCSO
                    // from 4500, with fixed labels for every country.
                    if (strPaycode == "SOCSO")
                    {
                        object[] PKey1 = { strCompany, strPaycode, "Employee SOCSO" };

                        DataRow dr2 = dtr.Rows.Find(PKey1);

                        if (dr2 == null)
                        {
                            if (decAmt != decimal.Zero)
                            {
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = "SOCSO";
                                dr["CODEDESCR"] = "Employee SOCSO";
                                dr["AMOUNT1"] = decAmt;
                                dr["INTSORT"] = intSOCSO;
                                dr["TRANSTYPE"] = strTranstypecode;
                                intSOCSO = intSOCSO + 1;
                                dtr.Rows.Add(dr);
                            }
                        }
                        else
                        {
                            dr2["AMOUNT1"] = decimal.Parse(dr2["AMOUNT1"].ToString()) + decAmt;
                        }

                        object[] PKey2 = { strCompany, strPaycode, "Employer SOCSO" };

                        DataRow dr3 = dtr.Rows.Find(PKey2);

                        if (dr3 == null)
                        {
                            if (decError != decimal.Zero)
                            {
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = "SOCSO";
                                dr["CODEDESCR"] = "Employer SOCSO";
                                dr["AMOUNT1"] = decError;
                                dr["INTSORT"] = intSOCSO_CPF;
                                dr["TRANSTYPE"] = strTranstypecode;
                                intSOCSO_CPF = intSOCSO_CPF + 1;
                                dtr.Rows.Add(dr);
                            }
                        }
                        else
                        {
                            dr3["AMOUNT1"] = decimal.Parse(dr3["AMOUNT1"].ToString()) + decError;
                        }
                    }
                }
            }

            // From-period year-to-date pass over TempTable3. Each employee row is summed into one
            // row per company for each figure, so ordinary wages of 3000 and 2500 in the same
            // company give AMOUNT1 5500.
            if (DbConn.dbDataSet.Tables["TempTable3"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["TempTable3"].Rows.Count; i++)
                {
                    DataRow dr1 = DbConn.dbDataSet.Tables["TempTable3"].Rows[i];

                    string strCompany = dr1["COMPANY"].ToString().Trim();

                    DataRow dr2 = null;

                    // The CPF ordinary and additional wage rows are built only when the country is
                    // neither INDONESIA nor MALAYSIA; the actual additional wage row below is
                    // built for every country.
                    if (EPayrollSession.Country != "INDONESIA" && EPayrollSession.Country != "MALAYSIA")
                    {
                        object[] PKey = { strCompany, "CPFOWWAGE", "CPF Ordinary Wages" };

                        dr2 = dtr.Rows.Find(PKey);


                        if (dr2 == null)
                        {
                            // A zero figure creates no row, but once the company's row exists
                            // every later figure is added to it.
                            if (decimal.Parse(dr1["CPFOWWAGE"].ToString()) != decimal.Zero)
                            {
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = "CPFOWWAGE";
                                dr["CODEDESCR"] = "CPF Ordinary Wages";
                                // The value is assigned as text and the double AMOUNT1 column
                                // converts it; TRANSTYPE is left null for these year-to-date rows.
                                dr["AMOUNT1"] = dr1["CPFOWWAGE"].ToString();
                                dr["INTSORT"] = intCpfOW;
                                intCpfOW = intCpfOW + 1;
                                dtr.Rows.Add(dr);
                            }
                        }
                        else
                        {
                            // A blank AMOUNT1 counts as zero before the employee's figure is
                            // added.
                            dr2["AMOUNT1"] = (dr2["AMOUNT1"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(dr2["AMOUNT1"].ToString())) + decimal.Parse(dr1["CPFOWWAGE"].ToString());
                        }

                        object[] PKey1 = { strCompany, "CPFAWWAGE", "CPF Additional Wages" };

                        dr2 = dtr.Rows.Find(PKey1);

                        if (dr2 == null)
                        {
                            if (decimal.Parse(dr1["CPFAWWAGE"].ToString()) != decimal.Zero)
                            {
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = "CPFAWWAGE";
                                dr["CODEDESCR"] = "CPF Additional Wages";
                                dr["AMOUNT1"] = dr1["CPFAWWAGE"].ToString();
                                // This row and the actual additional wage row take their INTSORT
                                // from intCpfOW, which only the ordinary wage row advances; for
                                // the first company the ordinary row gets 8000 and the other two
                                // both get 8001.
                                dr["INTSORT"] = intCpfOW;
                                intCpfAW = intCpfAW + 1;
                                dtr.Rows.Add(dr);
                            }
                        }
                        else
                        {
                            dr2["AMOUNT1"] = (dr2["AMOUNT1"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(dr2["AMOUNT1"].ToString())) + decimal.Parse(dr1["CPFAWWAGE"].ToString());
                        }
                    }

                    // Actual additional wages, keyed on the fixed label Actual Additional Wages.
                    object[] PKey3 = { strCompany, "ACTUAL_AW_PAID", "Actual Additional Wages" };

                    dr2 = dtr.Rows.Find(PKey3);

                    if (dr2 == null)
                    {
                        if (decimal.Parse(dr1["ACTUAL_AW_PAID"].ToString()) != decimal.Zero)
                        {
                            dr = dtr.NewRow();
                            dr["COMPANY"] = strCompany;
                            dr["PAYCODE"] = "ACTUAL_AW_PAID";
                            dr["CODEDESCR"] = "Actual Additional Wages";
                            dr["AMOUNT1"] = dr1["ACTUAL_AW_PAID"].ToString();
                            dr["INTSORT"] = intCpfOW;
                            intActulAW = intActulAW + 1;
                            dtr.Rows.Add(dr);
                        }
                    }
                    else
                    {
                        dr2["AMOUNT1"] = (dr2["AMOUNT1"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(dr2["AMOUNT1"].ToString())) + decimal.Parse(dr1["ACTUAL_AW_PAID"].ToString());
                    }
                }
            }


            // To-period transaction pass over TempTable2, with the same skip list and branching as
            // the from-period pass. Amounts go to AMOUNT2, and any row created here sets AMOUNT1
            // to zero, so the whole to-period amount shows as variance.
            if (DbConn.dbDataSet.Tables["TempTable2"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["TempTable2"].Rows.Count; i++)
                {
                    DataRow dr1 = DbConn.dbDataSet.Tables["TempTable2"].Rows[i];

                    string strTranstypecode = dr1["TRANSTYPE"].ToString().Trim();
                    string strCompany = dr1["COMPANY"].ToString().Trim();
                    string strPaycode = dr1["PAYCODE"].ToString().Trim();
                    string strTranstypedescr = GetDesc(dr1["DESCRIPTION"].ToString().Trim());
                    decimal decAmt = dr1["AMT_EE"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(dr1["AMT_EE"].ToString().Trim());
                    decimal decError = dr1["AMT_ER"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(dr1["AMT_ER"].ToString().Trim());

                    if ((strPaycode == "VOLCPF" || strPaycode == "HOURLY_RATE" || strPaycode == "NPL_AMT" || strPaycode == "SHIFTAMT"
                        || strPaycode == "ABSENT_AMT" || strPaycode == "TOTAL_ALLOWANCE" || strPaycode == "TOTAL_DEDUCTION"
                        || strPaycode == "LATENESS_AMT" || strPaycode == "ANLV_YTD" || strPaycode == "ANLV_YTD" || strPaycode == "SICKLV_YTD"
                        || strPaycode == "TOTAL_NPL" || strPaycode == "DAILY_RATE" || strPaycode == "OTAMT" || strPaycode == "BANKAMT"
                        || strPaycode == "CASHAMT" || strPaycode == "CHEQAMT" || strPaycode == "TOTAL_BONUS" || strPaycode == "HOURLY_RATE"
                        || strPaycode == "DAILY_RATE" || strPaycode == "TOTAL_ALLOWANCE" || strPaycode == "TOTAL_DEDUCTION") ||
                        (strPaycode == "BASICNVC" && (String.IsNullOrEmpty(sMvc) || sMvc == "0")))
                        continue;

                    if (strPaycode != "CPFEMP")
                    {
                        if (EPayrollSession.Country == "INDONESIA" && (strPaycode == "SDF" || strPaycode == "FWL"))
                            strTranstypedescr = strPaycode == "SDF" ? "Jaminam Kesihatan JST" : "Function";
                        object[] PKey1 = { strCompany, strPaycode, strTranstypedescr };

                        DataRow dr2 = dtr.Rows.Find(PKey1);

                        if (dr2 != null)
                        {
                            if (strPaycode != "SDF")
                            {
                                // A row created in the from-period pass has no AMOUNT2 yet; its
                                // DBNull value prints as an empty string, so the first to-period
                                // amount is assigned and later ones are added.
                                if (dr2["AMOUNT2"].ToString().Trim() == "")
                                {
                                    dr2["AMOUNT2"] = decAmt;
                                }
                                else
                                {
                                    dr2["AMOUNT2"] = decimal.Parse(dr2["AMOUNT2"].ToString()) + decAmt;
                                }
                            }

                            if (strPaycode == "SDF")
                            {
                                if (dr2["AMOUNT2"].ToString() == "")
                                {
                                    dr2["AMOUNT2"] = decError;
                                }
                                else
                                {
                                    dr2["AMOUNT2"] = decimal.Parse(dr2["AMOUNT2"].ToString()) + decError;
                                }
                            }
                        }
                        else
                        {
                            // New to-period rows for ordinary codes are created only for a
                            // non-zero employee amount. This list also excludes GROSS_WAGE and
                            // CPF_WAGE, so those two appear only if the from-period pass created
                            // their rows.
                            if (strPaycode != "SDF" && strPaycode != "CPFEMP" && strPaycode != "FWL" && strPaycode != "MSO" && strPaycode != "CPF_WAGE"
                                && strPaycode != "GROSS_WAGE" && strPaycode != "TOTAL_CPF" && strPaycode != "TOTAL_SOCSO_WAGE" && decAmt != decimal.Zero)
                            {
                                if (strPaycode == "BASIC" && decAmt != decimal.Zero)
                                {
                                    intRecSort = intBasic;
                                    intBasic = intBasic + 1;
                                }
                                else if (strPaycode == "GROSS_WAGE" && decAmt != decimal.Zero)
                                {
                                    intRecSort = intGrossWage;
                                    intGrossWage = intGrossWage + 1;
                                }
                                else if (strPaycode == "CPF_WAGE" && decAmt != decimal.Zero)
                                {
                                    intRecSort = intCpfWage;
                                    intCpfWage = intCpfWage + 1;
                                }
                                else
                                {
                                    intRecSort = intFixedVol;
                                    intFixedVol = intFixedVol + 1;
                                }

                                if (decAmt != decimal.Zero)
                                {
                                    dr = null;
                                    dr = dtr.NewRow();
                                    dr["COMPANY"] = strCompany;
                                    dr["PAYCODE"] = strPaycode;
                                    dr["CODEDESCR"] = strTranstypedescr;
                                    dr["AMOUNT1"] = decimal.Zero;
                                    dr["AMOUNT2"] = decAmt;
                                    dr["INTSORT"] = intRecSort;
                                    dr["TRANSTYPE"] = strTranstypecode;
                                    dtr.Rows.Add(dr);
                                }
                            }

                            // The SDF, MSO, FWL, TOTAL_CPF and TOTAL_SOCSO rows repeat the
                            // from-period blocks with AMOUNT1 zero and the period amount in
                            // AMOUNT2, drawing from the same counters.
                            if (strPaycode == "SDF" && decError != decimal.Zero)
                            {
                                intRecSort = intSdfEr;
                                intSdfEr = intSdfEr + 1;
                                dr = null;
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = strPaycode;
                                dr["CODEDESCR"] = EPayrollSession.Country == "INDONESIA" ? "Jaminam Kesihatan JST" : strTranstypedescr;
                                dr["AMOUNT1"] = decimal.Zero;
                                dr["AMOUNT2"] = decError;
                                dr["INTSORT"] = intRecSort;
                                dr["TRANSTYPE"] = strTranstypecode;
                                dtr.Rows.Add(dr);
                            }

                            if (strPaycode == "MSO" && decAmt != decimal.Zero)
                            {
                                intRecSort = IntTotMso;
                                IntTotMso = IntTotMso + 1;
                                dr = null;
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = strPaycode;
                                dr["CODEDESCR"] = strTranstypedescr;
                                dr["AMOUNT1"] = decimal.Zero;
                                dr["AMOUNT2"] = decAmt;
                                dr["INTSORT"] = intRecSort;
                                dr["TRANSTYPE"] = strTranstypecode;
                                dtr.Rows.Add(dr);
                            }

                            if (strPaycode == "FWL" && decAmt != decimal.Zero)
                            {
                                intRecSort = IntFwl;
                                IntFwl = IntFwl + 1;
                                dr = null;
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = strPaycode;
                                dr["CODEDESCR"] = EPayrollSession.Country == "INDONESIA" ? "Function" : strTranstypedescr;
                                dr["AMOUNT1"] = decimal.Zero;
                                dr["AMOUNT2"] = decAmt;
                                dr["INTSORT"] = intRecSort;
                                dr["TRANSTYPE"] = strTranstypecode;
                                dtr.Rows.Add(dr);
                            }

                            if (strPaycode == "TOTAL_CPF" && decAmt != decimal.Zero)
                            {
                                intRecSort = intTCPF;
                                intTCPF = intTCPF + 1;
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = strPaycode;
                                dr["CODEDESCR"] = strTranstypedescr;
                                dr["AMOUNT1"] = decimal.Zero;
                                dr["AMOUNT2"] = decAmt;
                                dr["INTSORT"] = intRecSort;
                                dr["TRANSTYPE"] = strTranstypecode;
                                dtr.Rows.Add(dr);
                            }

                            if (strPaycode == "TOTAL_SOCSO" && decAmt != decimal.Zero)
                            {
                                intRecSort = intTSOCSO;
                                intTSOCSO = intTSOCSO + 1;
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = strPaycode;
                                dr["CODEDESCR"] = strTranstypedescr;
                                dr["AMOUNT1"] = decimal.Zero;
                                dr["AMOUNT2"] = decAmt;
                                dr["INTSORT"] = intRecSort;
                                dr["TRANSTYPE"] = strTranstypecode;
                                dtr.Rows.Add(dr);
                            }
                        }
                    }

                    // CPFEMP split for the to-period, merging into the employee and employer rows
                    // created in the first pass when their labels match.
                    if (strPaycode == "CPFEMP")
                    {
                        object[] PKey1 = { strCompany, strPaycode, EPayrollSession.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF" };

                        DataRow dr2 = dtr.Rows.Find(PKey1);

                        if (dr2 == null)
                        {
                            if (decAmt != decimal.Zero)
                            {
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = "CPFEMP";
                                dr["CODEDESCR"] = EPayrollSession.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF";
                                dr["AMOUNT1"] = decimal.Zero;
                                dr["AMOUNT2"] = decAmt;
                                dr["INTSORT"] = intCpfEmp;
                                dr["TRANSTYPE"] = strTranstypecode;
                                intCpfEmp = intCpfEmp + 1;
                                dtr.Rows.Add(dr);
                            }
                        }
                        else
                        {
                            if (dr2["AMOUNT2"].ToString() == "")
                            {
                                dr2["AMOUNT2"] = decAmt;
                            }
                            else
                            {
                                dr2["AMOUNT2"] = decimal.Parse(dr2["AMOUNT2"].ToString()) + decAmt;
                            }
                        }

                        // The employer lookup reuses dr2; a new employer row from this pass takes
                        // the current intCpfEr value.
                        object[] PKey2 = { strCompany, strPaycode, EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF" };

                        dr2 = dtr.Rows.Find(PKey2);

                        if (dr2 == null)
                        {
                            if (decError != decimal.Zero)
                            {
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = "CPFEMP";
                                dr["CODEDESCR"] = EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF";
                                dr["AMOUNT1"] = decimal.Zero;
                                dr["AMOUNT2"] = decError;
                                dr["INTSORT"] = intCpfEr;
                                dr["TRANSTYPE"] = strTranstypecode;
                                dtr.Rows.Add(dr);
                            }
                        }
                        else
                        {
                            if (dr2["AMOUNT2"].ToString() == "")
                            {
                                dr2["AMOUNT2"] = decError;
                            }
                            else
                            {
                                dr2["AMOUNT2"] = decimal.Parse(dr2["AMOUNT2"].ToString()) + decError;
                            }
                        }
                    }

                    // SOCSO split for the to-period into Employee SOCSO and Employer SOCSO rows,
                    // again with AMOUNT1 set to zero on creation.
                    if (strPaycode == "SOCSO")
                    {
                        object[] PKey1 = { strCompany, strPaycode, "Employee SOCSO" };

                        DataRow dr2 = dtr.Rows.Find(PKey1);

                        if (dr2 == null)
                        {
                            if (decAmt != decimal.Zero)
                            {
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = "SOCSO";
                                dr["CODEDESCR"] = "Employee SOCSO";
                                dr["AMOUNT1"] = decimal.Zero;
                                dr["AMOUNT2"] = decAmt;
                                dr["INTSORT"] = intSOCSO;
                                dr["TRANSTYPE"] = strTranstypecode;
                                intSOCSO = intSOCSO + 1;
                                dtr.Rows.Add(dr);
                            }
                        }
                        else
                        {
                            if (dr2["AMOUNT2"].ToString() == "")
                            { dr2["AMOUNT2"] = decAmt; }
                            else
                            { dr2["AMOUNT2"] = decimal.Parse(dr2["AMOUNT2"].ToString()) + decAmt; }
                        }

                        object[] PKey2 = { strCompany, strPaycode, "Employer SOCSO" };

                        dr2 = dtr.Rows.Find(PKey2);

                        if (dr2 == null)
                        {
                            if (decError != decimal.Zero)
                            {
                                dr = null;
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = "SOCSO";
                                dr["CODEDESCR"] = "Employer SOCSO";
                                dr["AMOUNT1"] = decimal.Zero;
                                dr["AMOUNT2"] = decError;
                                dr["INTSORT"] = intSOCSO_CPF;
                                dr["TRANSTYPE"] = strTranstypecode;
                                dtr.Rows.Add(dr);
                            }
                        }
                        else
                        {
                            if (dr2["AMOUNT2"].ToString() == "")
                            {
                                dr2["AMOUNT2"] = decError;
                            }
                            else
                            {
                                dr2["AMOUNT2"] = decimal.Parse(dr2["AMOUNT2"].ToString()) + decError;
                            }
                        }
                    }
                }
            }

            // To-period year-to-date pass over TempTable4, summing into AMOUNT2 under the same
            // keys and country rules as the TempTable3 pass. Rows created here set no AMOUNT1, and
            // the final pass turns that gap into zero.
            if (DbConn.dbDataSet.Tables["TempTable4"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["TempTable4"].Rows.Count; i++)
                {
                    DataRow dr1 = DbConn.dbDataSet.Tables["TempTable4"].Rows[i];

                    string strCompany = dr1["COMPANY"].ToString().Trim();

                    DataRow dr2 = null;

                    if (EPayrollSession.Country != "INDONESIA" && EPayrollSession.Country != "MALAYSIA")
                    {
                        object[] PKey = { strCompany, "CPFOWWAGE", "CPF Ordinary Wages" };

                        dr2 = dtr.Rows.Find(PKey);

                        if (dr2 == null)
                        {
                            if (decimal.Parse(dr1["CPFOWWAGE"].ToString()) != decimal.Zero)
                            {
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = "CPFOWWAGE";
                                dr["CODEDESCR"] = "CPF Ordinary Wages";
                                dr["AMOUNT2"] = dr1["CPFOWWAGE"].ToString();
                                dr["INTSORT"] = intCpfOW;
                                intCpfOW = intCpfOW + 1;
                                dtr.Rows.Add(dr);
                            }
                        }
                        else
                        {
                            dr2["AMOUNT2"] = (dr2["AMOUNT2"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(dr2["AMOUNT2"].ToString())) + decimal.Parse(dr1["CPFOWWAGE"].ToString());
                        }

                        object[] PKey1 = { strCompany, "CPFAWWAGE", "CPF Additional Wages" };

                        dr2 = dtr.Rows.Find(PKey1);

                        if (dr2 == null)
                        {
                            if (decimal.Parse(dr1["CPFAWWAGE"].ToString()) != decimal.Zero)
                            {
                                dr = dtr.NewRow();
                                dr["COMPANY"] = strCompany;
                                dr["PAYCODE"] = "CPFAWWAGE";
                                dr["CODEDESCR"] = "CPF Additional Wages";
                                dr["AMOUNT2"] = dr1["CPFAWWAGE"].ToString();
                                dr["INTSORT"] = intCpfOW;
                                intCpfAW = intCpfAW + 1;
                                dtr.Rows.Add(dr);
                            }
                        }
                        else
                        {
                            dr2["AMOUNT2"] = (dr2["AMOUNT2"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(dr2["AMOUNT2"].ToString())) + decimal.Parse(dr1["CPFAWWAGE"].ToString());
                        }
                    }

                    object[] PKey3 = { strCompany, "ACTUAL_AW_PAID", "Actual Additional Wages" };

                    dr2 = dtr.Rows.Find(PKey3);

                    if (dr2 == null)
                    {
                        if (decimal.Parse(dr1["ACTUAL_AW_PAID"].ToString()) != decimal.Zero)
                        {
                            dr = dtr.NewRow();
                            dr["COMPANY"] = strCompany;
                            dr["PAYCODE"] = "ACTUAL_AW_PAID";
                            dr["CODEDESCR"] = "Actual Additional Wages";
                            dr["AMOUNT2"] = dr1["ACTUAL_AW_PAID"].ToString();
                            dr["INTSORT"] = intCpfOW;
                            intActulAW = intActulAW + 1;
                            dtr.Rows.Add(dr);
                        }
                    }
                    else
                    {
                        dr2["AMOUNT2"] = (dr2["AMOUNT2"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(dr2["AMOUNT2"].ToString())) + decimal.Parse(dr1["ACTUAL_AW_PAID"].ToString());
                    }
                }
            }

            // Company names are looked up through CompanynameAdapter on the same connection,
            // outside a transaction.
            CompanynameAdapter Cmp = new CompanynameAdapter();



            // Final pass over every row of dtr: adds company names, fills missing amounts and
            // computes the variance.
            for (int i = 0; i < dtr.Rows.Count; i++)
            {
                DataRow dr3 = dtr.Rows[i];

                string CompanyCode = dr3["COMPANY"].ToString();

                // When the adapter returns a non-blank name, the code becomes CODE(Name), so C01
                // with the name Main Branch becomes C01(Main Branch); with a blank name the bare
                // code is kept. The name is fetched twice per row, once for the test and once for
                // the text.
                if (Cmp.GetCompanyName(ref DbConn, false, CompanyCode).Trim() != "")
                {
                    dr3["COMPANY"] = CompanyCode + "(" + Cmp.GetCompanyName(ref DbConn, false, CompanyCode).Trim() + ")";
                }

                // An empty AMOUNT2 means the code had no to-period amount; it is stored as 0 so
                // the report shows a number. AMOUNT1 below gets the same treatment for codes only
                // present in the to-period.
                if (dr3["AMOUNT2"].ToString() == "")
                {
                    decHeader = 0;
                    dr3["AMOUNT2"] = 0;
                }
                else
                {
                    decHeader = decimal.Parse(dr3["AMOUNT2"].ToString());
                }

                if (dr3["AMOUNT1"].ToString() == "")
                {
                    decCompVar = 0;
                    dr3["AMOUNT1"] = 0;
                }
                else
                {
                    decCompVar = decimal.Parse(dr3["AMOUNT1"].ToString());
                }

                // Variance is to-period minus from-period: AMOUNT1 1200 and AMOUNT2 1500 give 300,
                // and a code only in the from-period gives its amount negated, such as -1200.
                dr3["VARIANCES"] = decHeader - decCompVar;
            }

            DataRow[] selectedAgencies;
            // Select with an empty filter returns all rows, ordered by INTSORT ascending, which
            // puts the bands in the order set by the counters.
            selectedAgencies = dtr.Select("", "INTSORT");

            dt1 = new DataTable(sTableName);

            // Clone copies the columns, primary key and table name of dtr but no rows, so dt1 is
            // named sTableName; the table created on the line above is replaced.
            dt1 = dtr.Clone();
            dt1.Rows.Clear();

            foreach (DataRow agency in selectedAgencies)
            {
                // Rows whose pay code is not in this list get CODEDESCR replaced by
                // GetPayCodeDescription. The comparison is exact and case-sensitive, so CPFOWWAGE,
                // CPFAWWAGE, ACTUAL_AW_PAID, SOCSO and TOTAL_SOCSO do not match any entry and are
                // relabeled, while BASIC, CPFEMP, SDF, FWL and MSO keep the labels set above.
                if (agency["PAYCODE"].ToString() != "BASIC" && agency["PAYCODE"].ToString() != "GROSS_WAGE" &&
                    agency["PAYCODE"].ToString() != "CPF_WAGE" && agency["PAYCODE"].ToString() != "CPFOWage" &&
                    agency["PAYCODE"].ToString() != "CPFAWage" && agency["PAYCODE"].ToString() != "AdditionEWage" &&
                    agency["PAYCODE"].ToString() != "TOTAL_CPF" && agency["PAYCODE"].ToString() != "CPFEMP" && agency["PAYCODE"].ToString() != "SDF" &&
                    agency["PAYCODE"].ToString() != "NETT_WAGE" && agency["PAYCODE"].ToString() != "FWL" && agency["PAYCODE"].ToString() != "MSO")
                {
                    agency["CODEDESCR"] = GetPayCodeDescription(DbConn, agency["PAYCODE"].ToString());
                }
                // ImportRow copies each row, values and row state included, into dt1 in INTSORT
                // order.
                dt1.ImportRow(agency);
            }

            // ReportEngine.Sorting receives the INTSORT-ordered table and the CODEDESCR column
            // name, and the table it returns is the one added to the dataset.
            dt1 = ReportEngine.Sorting(dt1, "CODEDESCR");
            // Tables.Add throws DuplicateNameException if the dataset already holds a table with
            // the same name, and ArgumentException if the table already belongs to another
            // dataset.
            DbConn.dbDataSet.Tables.Add(dt1);

            // Callers get the whole connection dataset, including TempTable1 to TempTable4, not
            // just the variance table.
            return DbConn.dbDataSet;
        }
    }
}
