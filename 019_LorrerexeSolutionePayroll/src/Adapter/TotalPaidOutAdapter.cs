/*
 * Builds payroll "total paid out" report tables from P_HTRX transaction rows joined to EMPLOYEE.
 * The view is either per employee or summarised by one or two grouping columns read from EMPSERV.
 * Each public method assembles one SQL string from the profile item, the session token's filter
 * fragments and the EMSGlobal clause, loads it through DbConnect into a "Temp" table, then folds
 * the rows in memory into a keyed DataTable whose amount columns depend on whether the country is
 * "MALAYSIA". The folded table is added to DbConn.dbDataSet for the caller. The per-employee
 * method adds a one-row average table beside it, and the summary methods add a head-count table.
 * Every method reads HttpContext.Current.Session["EPayrollToken"], so it can only run inside a web
 * request whose session holds that token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using System.Data;
using System.Web;
using Lorrerex.eSolution.ePayroll.BO;

using Lorrerex.eSolution.ePayroll.Class;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    /// <summary>
    /// Stateless apart from ErrMsg, so one instance can serve several report calls; ErrMsg keeps
    /// whatever the last failing DbConnect call reported and is not cleared on success.
    /// </summary>
    public class TotalPaidOutAdapter
    {
        /// <summary>
        /// Backing field for ErrMsg; filled from DbConn.ErrMsg whenever OpenTable or FillTable
        /// returns false.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg { get { return sErrMsg; } set { sErrMsg = value; } }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil; a null input comes back as null and is then concatenated as an empty
        /// string.
        /// </summary>
        private static string EscapeSql(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Returns false when the query yields no rows, in which case no tables are added;
        /// otherwise returns the OpenTable result and leaves two new tables in DbConn.dbDataSet:
        /// sTableName with one row per employee and "AVGTABLE" with one row of rounded per-employee
        /// averages.
        /// </summary>
        public bool OpenPaidOutbyEmployee(ref DbConnect DbConn, bool bWithTrans, TotalPaidOutProfileItem itemTotalPaidOut, string sTableName,string country)
        {
            // The paycode list follows the country argument, but the columns and sums below follow
            // EPayrollSession.Country, so both must name the same country for every fetched
            // paycode to land in a column.
            String paycode = string.Empty;
            // Each list ends with a space because the next fragment starts with "and" without one.
            if (country == "MALAYSIA")
                paycode = "('GROSS_WAGE','EPF_EMP','SOCSO_EMP','EIS_EMP','HRD') ";
            else
                paycode = "('GROSS_WAGE','CPFEMP','FWL','SDF') ";

            // Query.Decrypt wraps the AMT_EE and AMT_ER column names according to
            // EPayrollSession.IsEncrypt. DepFrom is inserted as given inside IN (...), so it must
            // already be a comma-separated list of quoted codes. Unlike the summary methods, the
            // amounts here are not wrapped in ISNULL, so the parsing loop below relies on them
            // being non-null.
            string sQuery = "select EMPCODE,EMP_NAME,PAYCODE," + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE, " + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER from P_HTRX,EMPLOYEE where P_HTRX.EMPCODE = EMPLOYEE.EMP_NO and P_HTRX.PAYCODE in " + paycode + "and P_HTRX.DEPARTMENT IN (" + itemTotalPaidOut.DepFrom + ")" + " and P_HTRX.TRIAL_RUN<> 'T' ";
            // Both values come from the same session token; WQUERY is only used when SIsWageHIde
            // is "Q".
            String SIsWageHIde = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            String WQUERY = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            // With "Y" the filter keeps only rows whose EMP_NO is the empty string.
            if (SIsWageHIde == "Y")
            {
                sQuery += " and EMPLOYEE.EMP_NO='' ";
            }
            // With "Q", employees matched by WQUERY are excluded. WQUERY is appended straight
            // after EMP_NO<>'', so it must be empty or begin with a connector such as "and".
            if (SIsWageHIde == "Q")
            {
                sQuery += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }

            // The range is applied only when both bounds are non-empty. BETWEEN on strings is
            // inclusive and compares the codes as text, so "E001" to "E050" also takes in "E00Z".
            if (itemTotalPaidOut.EmpNoFrom != "" && itemTotalPaidOut.EmpNoTo != "")
                sQuery += "and P_HTRX.EMPCODE between '" + EscapeSql(itemTotalPaidOut.EmpNoFrom) + "' and '" + EscapeSql(itemTotalPaidOut.EmpNoTo) + "' ";

            // EmsGlobalQuery returns a fragment that is appended as-is to the WHERE clause, so it
            // must be empty or start with a connector.
            EMSGlobal emsg = new EMSGlobal();
            String mymsg = emsg.EmsGlobalQuery();
            sQuery += mymsg;
            // XQuery and QueryParamTRX from the session token are appended raw when non-empty,
            // under the same rule of starting with a connector.
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                sQuery += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                sQuery += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            // Cycle is placed between quotes as given, so "M" gives in('M'). The NOT IN subquery
            // pivots each employee's AMT_EE into BASIC, TOTAL_ALLOWANCE, TOTAL_DEDUCTION,
            // GROSS_WAGE and NETT_WAGE columns with CASE and sums them per EMPCODE. For example,
            // an employee who has only CPFEMP rows in the period sums to 0 everywhere and is
            // dropped from the report.
            sQuery += " and P_HTRX.PERIOD between '" + EscapeSql(itemTotalPaidOut.PeriodFrom) + "' and '" + EscapeSql(itemTotalPaidOut.PeriodTo) + "' and P_HTRX.Cycle in('" + itemTotalPaidOut.Cycle + "') " +
                      " and EMPCODE not in (  SELECT EMPCODE FROM (  SELECT EMPCODE,SUM(A.BASIC) as BASIC,SUM(A.TOTAL_ALLOWANCE) as TOTAL_ALLOWANCE,  SUM(A.TOTAL_DEDUCTION) as TOTAL_DEDUCTION,SUM(A.GROSS_WAGE) as GROSS_WAGE,SUM(A.NETT_WAGE) as NETT_WAGE FROM (  Select EMPCODE,  ( CASE WHEN PAYCODE='BASIC' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ELSE 0 END )  as BASIC,  ( CASE WHEN PAYCODE='TOTAL_ALLOWANCE' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ELSE 0  END )  as TOTAL_ALLOWANCE,  ( CASE WHEN PAYCODE='TOTAL_DEDUCTION' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ELSE 0  END )  as TOTAL_DEDUCTION,  ( CASE WHEN PAYCODE='GROSS_WAGE' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ELSE 0  END )  as GROSS_WAGE,  ( CASE WHEN PAYCODE='NETT_WAGE' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ELSE 0  END )  as NETT_WAGE  FROM P_HTRX where P_HTRX.PERIOD between '" + EscapeSql(itemTotalPaidOut.PeriodFrom) + "' and '" + EscapeSql(itemTotalPaidOut.PeriodTo) + "' and P_HTRX.Cycle in('" + itemTotalPaidOut.Cycle + "')";

            // The subquery repeats the employee range so that it scans the same employees as the
            // outer query.
            if (itemTotalPaidOut.EmpNoFrom != "" && itemTotalPaidOut.EmpNoTo != "")
                sQuery += "and P_HTRX.EMPCODE between '" + EscapeSql(itemTotalPaidOut.EmpNoFrom) + "' and '" + EscapeSql(itemTotalPaidOut.EmpNoTo) + "' ";
            // The company filter is added only to the subquery here; the outer select has no
            // company filter in this method.
            if (itemTotalPaidOut.Groupby1 == "COMPANY" || itemTotalPaidOut.Groupby2 == "COMPANY")
                sQuery += " and P_HTRX.COMPANY<>'' ";
            // Closes the subquery. Its WHERE tests BASIC, TOTAL_ALLOWANCE, GROSS_WAGE and
            // NETT_WAGE but not TOTAL_DEDUCTION. Orderby is appended unescaped and must name
            // columns of the outer select, such as EMPCODE.
            sQuery += " and P_HTRX.TRIAL_RUN <> 'T' and  PAYCODE in ('BASIC','TOTAL_ALLOWANCE','TOTAL_DEDUCTION', 'GROSS_WAGE','NETT_WAGE' )  )A GROUP BY A.EMPCODE  )B WHERE (B.BASIC=0 and B.TOTAL_ALLOWANCE=0 and B.TOTAL_ALLOWANCE=0 and B.GROSS_WAGE=0 and B.NETT_WAGE=0))   order by " + itemTotalPaidOut.Orderby+"";
            // Loads the result into dbDataSet under the name "Temp", which the code below reads
            // back.
            bool bResult = DbConn.OpenTable(sQuery, bWithTrans, "Temp");
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            // A successful query with no rows still returns false, so callers cannot tell "no
            // data" from a failure by the return value alone.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count == 0)
            { return false; }
            else if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {

                // Result table named by the caller; sTableName must not already exist in
                // dbDataSet, or the Tables.Add at the end throws DuplicateNameException.
                DataTable tmpTable = new DataTable(sTableName);

                tmpTable.Columns.Add("EMPCODE", typeof(string));
                tmpTable.Columns.Add("EMPNAME", typeof(string));
                tmpTable.Columns.Add("GRSWAGE", typeof(double));
                // A zero default matters because the loop reads existing values back through
                // ToString. A DBNull would give "", and Double.Parse("") throws, whereas the
                // default gives "0".
                tmpTable.Columns["GRSWAGE"].DefaultValue = 0;
                // Malaysia gets EREPF, ERSOCSO, EREIS and HRD columns; any other country gets
                // ERCPF, FWL and SDF. The fold, the sums and the average table below branch on the
                // same test.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    tmpTable.Columns.Add("EREPF", typeof(double));
                    tmpTable.Columns["EREPF"].DefaultValue = 0;
                    tmpTable.Columns.Add("ERSOCSO", typeof(double));
                    tmpTable.Columns["ERSOCSO"].DefaultValue = 0;
                    tmpTable.Columns.Add("EREIS", typeof(double));
                    tmpTable.Columns["EREIS"].DefaultValue = 0;
                    tmpTable.Columns.Add("HRD", typeof(double));
                    tmpTable.Columns["HRD"].DefaultValue = 0;
                }
                else
                {
                    tmpTable.Columns.Add("ERCPF", typeof(double));
                    tmpTable.Columns["ERCPF"].DefaultValue = 0;
                    tmpTable.Columns.Add("FWL", typeof(double));
                    tmpTable.Columns["FWL"].DefaultValue = 0;
                    tmpTable.Columns.Add("SDF", typeof(double));
                    tmpTable.Columns["SDF"].DefaultValue = 0;
                }
                // TPAIDOUT is the running total of every amount folded into the row, whichever
                // component column it also went to.
                tmpTable.Columns.Add("TPAIDOUT", typeof(double));
                tmpTable.Columns["TPAIDOUT"].DefaultValue = 0;
                // Keying on EMPCODE lets Rows.Find locate an employee's row in one step; codes are
                // trimmed both when stored and when looked up, so padded codes still match.
                DataColumn[] pKey = new DataColumn[1];
                pKey[0] = tmpTable.Columns["EMPCODE"];
                tmpTable.PrimaryKey = pKey;

                string empcode = string.Empty;
                string strEmpCode = string.Empty;
                string paycode2 = string.Empty;
                // Each Temp row carries one paycode amount for one employee. The loop either adds
                // the amount to that employee's row or starts a new row for them.
                for (Int32 i = 0; i < DbConn.dbDataSet.Tables["Temp"].Rows.Count; i++)
                {

                    DataRow dr = DbConn.dbDataSet.Tables["Temp"].Rows[i];
                    empcode = dr["EMPCODE"].ToString().Trim();
                    paycode2 = dr["PAYCODE"].ToString().Trim();

                    DataRow driResult = tmpTable.Rows.Find(empcode);

                    if (driResult != null)
                    {
                        // GROSS_WAGE and FWL take AMT_EE; every other component takes AMT_ER.
                        // Example: rows GROSS_WAGE 3000 (AMT_EE), CPFEMP 510 (AMT_ER) and SDF 7.5
                        // (AMT_ER) give GRSWAGE 3000, ERCPF 510, SDF 7.5 and TPAIDOUT 3517.5.
                        if (paycode2 == "GROSS_WAGE")
                        {
                            driResult["GRSWAGE"] = Double.Parse(driResult["GRSWAGE"].ToString().Trim()) + Double.Parse(dr["AMT_EE"].ToString().Trim());
                            driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_EE"].ToString().Trim());
                        }
                        // The country test here uses the session value, not the country parameter
                        // that chose the paycodes.
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            if (paycode2 == "EPF_EMP")
                            {
                                driResult["EREPF"] = Double.Parse(driResult["EREPF"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "SOCSO_EMP")
                            {
                                driResult["ERSOCSO"] = Double.Parse(driResult["ERSOCSO"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "EIS_EMP")
                            {
                                driResult["EREIS"] = Double.Parse(driResult["EREIS"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "HRD")
                            {
                                driResult["HRD"] = Double.Parse(driResult["HRD"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                        }
                        else
                        {
                            // A paycode with no matching branch, such as one outside the selected
                            // country's list, changes nothing in the row.
                            if (paycode2 == "CPFEMP")
                            {
                                driResult["ERCPF"] = Double.Parse(driResult["ERCPF"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "FWL")
                            {
                                driResult["FWL"] = Double.Parse(driResult["FWL"].ToString().Trim()) + Double.Parse(dr["AMT_EE"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_EE"].ToString().Trim());
                            }
                            if (paycode2 == "SDF")
                            {
                                driResult["SDF"] = Double.Parse(driResult["SDF"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                        }
                    }
                    else
                    {

                        // NewRow fills every amount column with its 0 default. Because each Temp
                        // row holds one paycode, at most one branch below sets a component, and
                        // TPAIDOUT starts from that same amount.
                        DataRow driNewRow = tmpTable.NewRow();

                        // EMPCODE is stored trimmed so later Find calls with trimmed codes hit
                        // this row.
                        driNewRow["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                        driNewRow["EMPNAME"] = dr["EMP_NAME"].ToString().Trim();

                        if (paycode2 == "GROSS_WAGE")
                        {
                            driNewRow["GRSWAGE"] = Double.Parse(dr["AMT_EE"].ToString().Trim());
                            driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_EE"].ToString().Trim());
                        }
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            if (paycode2 == "EPF_EMP")
                            {
                                driNewRow["EREPF"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "SOCSO_EMP")
                            {
                                driNewRow["ERSOCSO"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "EIS_EMP")
                            {
                                driNewRow["EREIS"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "HRD")
                            {
                                driNewRow["HRD"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                        }
                        else
                        {
                            if (paycode2 == "CPFEMP")
                            {
                                driNewRow["ERCPF"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "FWL")
                            {
                                driNewRow["FWL"] = Double.Parse(dr["AMT_EE"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_EE"].ToString().Trim());
                            }
                            if (paycode2 == "SDF")
                            {
                                driNewRow["SDF"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                        }

                        // Adding the row enforces the EMPCODE key; Find returned null just above,
                        // so the key is new.
                        tmpTable.Rows.Add(driNewRow);
                    }
                }
                //AvgTable
                Double sumGRSWAGE = 0, sumERCPF = 0, sumFWL = 0, sumERSOCSO = 0, sumEREPF = 0, sumEREIS = 0, sumHRD = 0, sumSDF = 0, sumTPAIDOUT = 0;
                foreach (DataRow dr in tmpTable.Rows)
                {
                    // The empty-string test treats a DBNull cell as 0, although the column
                    // defaults already keep these cells at 0.
                    sumGRSWAGE = sumGRSWAGE + (dr["GRSWAGE"].ToString().Trim() == "" ? 0 : double.Parse(dr["GRSWAGE"].ToString().Trim()));
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        sumEREPF = sumEREPF + (dr["EREPF"].ToString().Trim() == "" ? 0 : double.Parse(dr["EREPF"].ToString().Trim()));
                        sumERSOCSO = sumERSOCSO + (dr["ERSOCSO"].ToString().Trim() == "" ? 0 : double.Parse(dr["ERSOCSO"].ToString().Trim()));
                        sumEREIS = sumEREIS + (dr["EREIS"].ToString().Trim() == "" ? 0 : double.Parse(dr["EREIS"].ToString().Trim()));
                        sumHRD = sumHRD + (dr["HRD"].ToString().Trim() == "" ? 0 : double.Parse(dr["HRD"].ToString().Trim()));
                    }
                    else
                    {
                        sumERCPF = sumERCPF + (dr["ERCPF"].ToString().Trim() == "" ? 0 : double.Parse(dr["ERCPF"].ToString().Trim()));
                        sumFWL = sumFWL + (dr["FWL"].ToString().Trim() == "" ? 0 : double.Parse(dr["FWL"].ToString().Trim()));
                        sumSDF = sumSDF + (dr["SDF"].ToString().Trim() == "" ? 0 : double.Parse(dr["SDF"].ToString().Trim()));
                    }
                    sumTPAIDOUT = sumTPAIDOUT + (dr["TPAIDOUT"].ToString().Trim() == "" ? 0 : double.Parse(dr["TPAIDOUT"].ToString().Trim()));
                }
                // AVGTABLE has no DefaultValue settings and gets exactly one row.
                DataTable dtResult = new DataTable();
                dtResult.TableName = "AVGTABLE";
                dtResult.Columns.Add("GRSWAGE", typeof(double));
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    dtResult.Columns.Add("EREPF", typeof(double));
                    dtResult.Columns.Add("ERSOCSO", typeof(double));
                    dtResult.Columns.Add("EREIS", typeof(double));
                    dtResult.Columns.Add("HRD", typeof(double));
                }
                else
                {
                    dtResult.Columns.Add("ERCPF", typeof(double));
                    dtResult.Columns.Add("FWL", typeof(double));
                    dtResult.Columns.Add("SDF", typeof(double));
                }
                dtResult.Columns.Add("TPAIDOUT", typeof(double));
                DataRow drResult = dtResult.NewRow();
                // The divisor is never zero here, because at least one Temp row produced a row.
                // Math.Round without a mode rounds half to even and to a whole number, e.g. a sum
                // of 10001 over 2 employees gives 5000.5 and then 5000.
                drResult["GRSWAGE"] = Math.Round(sumGRSWAGE / tmpTable.Rows.Count);
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    drResult["EREPF"] = Math.Round(sumEREPF / tmpTable.Rows.Count);
                    drResult["ERSOCSO"] = Math.Round(sumERSOCSO / tmpTable.Rows.Count);
                    drResult["EREIS"] = Math.Round(sumEREIS / tmpTable.Rows.Count);
                    drResult["HRD"] = Math.Round(sumHRD / tmpTable.Rows.Count);
                }
                else
                {
                    drResult["ERCPF"] = Math.Round(sumERCPF / tmpTable.Rows.Count);
                    drResult["FWL"] = Math.Round(sumFWL / tmpTable.Rows.Count);
                    drResult["SDF"] = Math.Round(sumSDF / tmpTable.Rows.Count);
                }
                drResult["TPAIDOUT"] = Math.Round(sumTPAIDOUT / tmpTable.Rows.Count);

                dtResult.Rows.Add(drResult);

                // Runs after the averages, so Malaysian employees with every component at 0 are
                // counted in the average divisor but removed from the detail table.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    // Comparing ToString() with "0" works because a double zero prints as "0".
                    // ToList takes a snapshot first, so the removal loop does not change the row
                    // collection it is iterating.
                    var dtGrosswageZero = tmpTable.AsEnumerable().Where(x => x["GRSWAGE"].ToString() == "0" && x["EREPF"].ToString() == "0" && x["ERSOCSO"].ToString() == "0" && x["EREIS"].ToString() == "0" && x["HRD"].ToString() == "0").ToList();
                    for (int i = 0; i < dtGrosswageZero.Count; i++)
                    {
                        tmpTable.Rows.Remove(dtGrosswageZero[i]);
                    }
                }
                // Both tables join the caller's DataSet; "AVGTABLE" must also be free, or Add
                // throws DuplicateNameException.
                DbConn.dbDataSet.Tables.Add(tmpTable);
                DbConn.dbDataSet.Tables.Add(dtResult);
            }
            // On the data path this is the OpenTable result, which is true whenever rows were
            // read.
            return bResult;
        }

        //TotalPaidOut Groupby Summary Format 1
        public bool OpenPaidOutBySummary1(ref DbConnect DbConn, bool bWithTrans, TotalPaidOutProfileItem itemTotalPaidOut, string sTableName, string country)
        {
            // Same country-driven paycode choice as the per-employee method, but here the column
            // layout below also uses the country parameter, so only this argument decides both.
            String paycode = string.Empty;
            if (country == "MALAYSIA")
                paycode = "('GROSS_WAGE','EPF_EMP','SOCSO_EMP','EIS_EMP','HRD') ";
            else
                paycode = "('GROSS_WAGE','CPFEMP','FWL','SDF') ";

            // The inner select, aliased A, reads GB1 from EMPSERV using the column named by
            // Groupby1, which is inserted as an identifier and must be a real EMPSERV column. The
            // test P_HTRX.PERIOD=EMPSERV.PERIOD sits in the WHERE clause, so transactions whose
            // period has no EMPSERV row drop out despite the left join. ISNULL turns null amounts
            // into 0 before parsing.
            string sQuery = @"SELECT EMPCODE,EMP_NO,EMP_NAME,PAYCODE,AMT_EE,AMT_ER,GB1 FROM (select EMPCODE,EMPLOYEE.EMP_NO,EMP_NAME,PAYCODE,ISNULL("
                + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @", 0) AMT_EE, ISNULL(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + @", 0) AMT_ER , EMPSERV."
                + itemTotalPaidOut.Groupby1 + " as GB1 from P_HTRX,EMPLOYEE left outer join EMPSERV on EMPLOYEE.EMP_NO=EMPSERV.EMP_NO where P_HTRX.EMPCODE=EMPLOYEE.EMP_NO"
                + " and P_HTRX.PERIOD=EMPSERV.PERIOD and P_HTRX.PAYCODE in " + paycode + "and P_HTRX.TRIAL_RUN<> 'T' ";
            // Same wage-hiding filters as the per-employee method, applied inside the inner select
            // A.
            String SIsWageHIde = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            String WQUERY = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (SIsWageHIde == "Y")
            {
                sQuery += " and EMPLOYEE.EMP_NO='' ";
            }
            if (SIsWageHIde == "Q")
            {
                sQuery += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            // The employee range is inclusive and text-compared, as before.
            if (itemTotalPaidOut.EmpNoFrom != "" && itemTotalPaidOut.EmpNoTo != "")
                sQuery += "and P_HTRX.EMPCODE between '" + EscapeSql(itemTotalPaidOut.EmpNoFrom) + "' and '" + EscapeSql(itemTotalPaidOut.EmpNoTo) + "' ";

            // The department list is applied only when one of the grouping columns is DEPARTMENT;
            // DepFrom is inserted unescaped inside IN (...).
            if (itemTotalPaidOut.Groupby1 == "DEPARTMENT" || itemTotalPaidOut.Groupby2 == "DEPARTMENT")
                sQuery += "and P_HTRX.DEPARTMENT IN (" + itemTotalPaidOut.DepFrom + ")";
            // Grouping on cost centre or company keeps only transactions with a non-empty value in
            // that column.
            if (itemTotalPaidOut.Groupby1 == "COST_CENTRE" || itemTotalPaidOut.Groupby2 == "COST_CENTRE")
            {
                sQuery += " and P_HTRX.COSTCENTER<>'' ";
            }
            if (itemTotalPaidOut.Groupby1 == "COMPANY" || itemTotalPaidOut.Groupby2 == "COMPANY")
                sQuery += " and P_HTRX.COMPANY<>'' ";

            // The EMSGlobal, XQuery and QueryParamTRX fragments land inside A and must each start
            // with a connector.
            EMSGlobal emsg = new EMSGlobal();
            String mymsg = emsg.EmsGlobalQuery();
            sQuery += mymsg;
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                sQuery += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                sQuery += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;
            // Closes A with the period and cycle filters, then opens the outer WHERE with the
            // exclusion subquery. The subquery's own inner alias A is a separate scope from the
            // outer one.
            sQuery += " and P_HTRX.PERIOD between '" + EscapeSql(itemTotalPaidOut.PeriodFrom) + "' and '" + EscapeSql(itemTotalPaidOut.PeriodTo) + "' and P_HTRX.Cycle in('" + itemTotalPaidOut.Cycle + "'))A " +
                " where EMPCODE not in (  SELECT EMPCODE FROM (  SELECT EMPCODE,SUM(A.BASIC) as BASIC,SUM(A.TOTAL_ALLOWANCE) as TOTAL_ALLOWANCE,  SUM(A.TOTAL_DEDUCTION) as TOTAL_DEDUCTION,SUM(A.GROSS_WAGE) as GROSS_WAGE,SUM(A.NETT_WAGE) as NETT_WAGE FROM (  Select EMPCODE,  ( CASE WHEN PAYCODE='BASIC' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ELSE 0 END )  as BASIC,  ( CASE WHEN PAYCODE='TOTAL_ALLOWANCE' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ELSE 0  END )  as TOTAL_ALLOWANCE,  ( CASE WHEN PAYCODE='TOTAL_DEDUCTION' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ELSE 0  END )  as TOTAL_DEDUCTION,  ( CASE WHEN PAYCODE='GROSS_WAGE' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ELSE 0  END )  as GROSS_WAGE,  ( CASE WHEN PAYCODE='NETT_WAGE' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ELSE 0  END )  as NETT_WAGE  FROM P_HTRX where P_HTRX.PERIOD between '" + EscapeSql(itemTotalPaidOut.PeriodFrom) + "' and '" + EscapeSql(itemTotalPaidOut.PeriodTo) + "' and P_HTRX.Cycle in('" + itemTotalPaidOut.Cycle + "')";

            // The subquery repeats the employee range so it covers the same employees as A.
            if (itemTotalPaidOut.EmpNoFrom != "" && itemTotalPaidOut.EmpNoTo != "")
                sQuery += "and P_HTRX.EMPCODE between '" + EscapeSql(itemTotalPaidOut.EmpNoFrom) + "' and '" + EscapeSql(itemTotalPaidOut.EmpNoTo) + "' ";

            if (itemTotalPaidOut.Groupby1 == "COMPANY" || itemTotalPaidOut.Groupby2 == "COMPANY")
                sQuery += " and P_HTRX.COMPANY<>'' ";
            // The query is left without ORDER BY at this point so it can be wrapped as a derived
            // table in sQuery2, since SQL Server rejects ORDER BY in a derived table without TOP.
            sQuery += " and P_HTRX.TRIAL_RUN <> 'T' and  PAYCODE in ('BASIC','TOTAL_ALLOWANCE','TOTAL_DEDUCTION', 'GROSS_WAGE','NETT_WAGE' )  )A GROUP BY A.EMPCODE  )B WHERE (B.BASIC=0 and B.TOTAL_ALLOWANCE=0 and B.TOTAL_ALLOWANCE=0 and B.GROSS_WAGE=0 and B.NETT_WAGE=0))  ";
            string sQuery2 = string.Empty;

            if (country == "MALAYSIA")
            {
                // Counts distinct employees per GB1 value over the same filtered rows; built only
                // for Malaysia, so other countries get no head-count query.
                sQuery2 = "SELECT COUNT(DISTINCT EMPCODE) AS [HeadCount], GB1 FROM (" + sQuery + ") AS C GROUP BY GB1";
            }
            // ORDER BY is added only after sQuery2 has copied the unordered text.
            sQuery += "order by " + itemTotalPaidOut.Orderby;

            // Rows land in dbDataSet as "Temp", which the fold below reads.
            bool bResult = DbConn.OpenTable(sQuery, bWithTrans, "Temp");
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            // The head-count table; for countries other than Malaysia it stays empty with no
            // columns, yet it is still added to the DataSet at the end.
            DataTable dtResult = new DataTable("TempDistinct");
            if (country == "MALAYSIA")
            {
                // Overwrites bResult, so for Malaysia the return value reflects the head-count
                // query rather than the main one.
                bResult = DbConn.FillTable(sQuery2, bWithTrans, ref dtResult);
                if (!bResult)
                    ErrMsg = DbConn.ErrMsg;
            }

            // An empty main result returns false before any table is added, even if the head-count
            // query ran.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count == 0)
            { return false; }
            else if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {

                // One row per GB1 value. A null GB1 becomes "" through ToString, so nulls and
                // empty values share one group.
                DataTable tmpTable = new DataTable(sTableName);
                tmpTable.Columns.Add("GB1", typeof(string));
                tmpTable.Columns.Add("GRSWAGE", typeof(double));
                tmpTable.Columns["GRSWAGE"].DefaultValue = 0;
                if (country == "MALAYSIA")
                {
                    tmpTable.Columns.Add("EREPF", typeof(double));
                    tmpTable.Columns["EREPF"].DefaultValue = 0;
                    tmpTable.Columns.Add("ERSOCSO", typeof(double));
                    tmpTable.Columns["ERSOCSO"].DefaultValue = 0;
                    tmpTable.Columns.Add("EREIS", typeof(double));
                    tmpTable.Columns["EREIS"].DefaultValue = 0;
                    tmpTable.Columns.Add("HRD", typeof(double));
                    tmpTable.Columns["HRD"].DefaultValue = 0;
                }
                else
                {
                    tmpTable.Columns.Add("ERCPF", typeof(double));
                    tmpTable.Columns["ERCPF"].DefaultValue = 0;
                    tmpTable.Columns.Add("FWL", typeof(double));
                    tmpTable.Columns["FWL"].DefaultValue = 0;
                    tmpTable.Columns.Add("SDF", typeof(double));
                    tmpTable.Columns["SDF"].DefaultValue = 0;
                }
                tmpTable.Columns.Add("TPAIDOUT", typeof(double));
                tmpTable.Columns["TPAIDOUT"].DefaultValue = 0;
                DataColumn[] pKey = new DataColumn[1];
                pKey[0] = tmpTable.Columns["GB1"];
                // GB1 is the key here so Rows.Find can merge all employees of a group into one
                // row.
                tmpTable.PrimaryKey = pKey;

                string gb1 = string.Empty;
                string strEmpCode = string.Empty;
                string paycode2 = string.Empty;
                for (Int32 i = 0; i < DbConn.dbDataSet.Tables["Temp"].Rows.Count; i++)
                {

                    DataRow dr = DbConn.dbDataSet.Tables["Temp"].Rows[i];
                    // GB1 is trimmed both for lookup and when stored, so padded values fall into
                    // the same group.
                    gb1 = dr["GB1"].ToString().Trim();
                    paycode2 = dr["PAYCODE"].ToString().Trim();

                    DataRow driResult = tmpTable.Rows.Find(gb1);

                    if (driResult != null)
                    {
                        // Same paycode-to-column rules as the per-employee fold: GROSS_WAGE and
                        // FWL add AMT_EE, the rest add AMT_ER, and each amount also goes to
                        // TPAIDOUT.
                        if (paycode2 == "GROSS_WAGE")
                        {
                            driResult["GRSWAGE"] = Double.Parse(driResult["GRSWAGE"].ToString().Trim()) + Double.Parse(dr["AMT_EE"].ToString().Trim());
                            driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_EE"].ToString().Trim());
                        }
                        if (country == "MALAYSIA")
                        {
                            if (paycode2 == "EPF_EMP")
                            {
                                driResult["EREPF"] = Double.Parse(driResult["EREPF"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());

                            }
                            if (paycode2 == "SOCSO_EMP")
                            {
                                driResult["ERSOCSO"] = Double.Parse(driResult["ERSOCSO"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());

                            }
                            if (paycode2 == "EIS_EMP")
                            {
                                driResult["EREIS"] = Double.Parse(driResult["EREIS"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());

                            }
                            if (paycode2 == "HRD")
                            {
                                driResult["HRD"] = Double.Parse(driResult["HRD"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());

                            }
                        }
                        else
                        {
                            if (paycode2 == "CPFEMP")
                            {
                                driResult["ERCPF"] = Double.Parse(driResult["ERCPF"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());

                            }
                            if (paycode2 == "FWL")
                            {
                                driResult["FWL"] = Double.Parse(driResult["FWL"].ToString().Trim()) + Double.Parse(dr["AMT_EE"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_EE"].ToString().Trim());

                            }
                            if (paycode2 == "SDF")
                            {
                                driResult["SDF"] = Double.Parse(driResult["SDF"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());

                            }
                        }
                    }
                    else
                    {
                        // Columns not set below keep their 0 default, which the next Double.Parse
                        // of this row relies on.
                        DataRow driNewRow = tmpTable.NewRow();

                        driNewRow["GB1"] = dr["GB1"].ToString().Trim();
                        if (paycode2 == "GROSS_WAGE")
                        {
                            driNewRow["GRSWAGE"] = Double.Parse(dr["AMT_EE"].ToString().Trim());
                            driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_EE"].ToString().Trim());
                        }
                        if (country == "MALAYSIA")
                        {
                            if (paycode2 == "EPF_EMP")
                            {
                                driNewRow["EREPF"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "SOCSO_EMP")
                            {
                                driNewRow["ERSOCSO"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "EIS_EMP")
                            {
                                driNewRow["EREIS"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "HRD")
                            {
                                driNewRow["HRD"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                        }
                        else
                        {

                            if (paycode2 == "CPFEMP")
                            {
                                driNewRow["ERCPF"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "FWL")
                            {
                                driNewRow["FWL"] = Double.Parse(dr["AMT_EE"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_EE"].ToString().Trim());
                            }
                            if (paycode2 == "SDF")
                            {
                                driNewRow["SDF"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                        }
                        tmpTable.Rows.Add(driNewRow);
                    }

                }
                // Turns GB1 codes into display text; any Groupby1 value other than the five tested
                // keeps its raw code.
                CompanynameAdapter CompanyAdapter = new CompanynameAdapter();
                // The key is dropped before codes are swapped for descriptions; two codes with the
                // same description would otherwise break GB1 uniqueness and throw.
                tmpTable.PrimaryKey = null;
                for (int Index = 0; Index < tmpTable.Rows.Count; Index++)
                {

                    DataRow dr = tmpTable.Rows[Index];
                    // GetDescription is given the code and a kind string (DEP, CST, CAT or OCU);
                    // companies go through GetCompanyName instead.
                    if (itemTotalPaidOut.Groupby1.Trim() == "DEPARTMENT")
                        dr["GB1"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB1"].ToString().Trim(), "DEP").Trim();
                    if (itemTotalPaidOut.Groupby1.Trim() == "COST_CENTRE")
                        dr["GB1"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB1"].ToString().Trim(), "CST").Trim();
                    if (itemTotalPaidOut.Groupby1.Trim() == "CATEGORY")
                        dr["GB1"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB1"].ToString().Trim(), "CAT").Trim();
                    if (itemTotalPaidOut.Groupby1.Trim() == "COMPANY")
                        dr["GB1"] = CompanyAdapter.GetCompanyName(ref DbConn, false, dr["GB1"].ToString().Trim()).Trim();
                    if (itemTotalPaidOut.Groupby1.Trim() == "OCCUPATION")
                        dr["GB1"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB1"].ToString().Trim().Trim(), "OCU");

                }
                // Sorting is by the translated text, so rows come out in description order, not
                // code order.
                tmpTable.DefaultView.Sort = "GB1";
                // ToTable returns a sorted copy, and that copy is what callers find in the
                // DataSet; tmpTable itself is not added.
                DbConn.dbDataSet.Tables.Add(tmpTable.DefaultView.ToTable());
                // The head-count rows get the same GB1 translation as the summary rows, so both
                // tables carry the same labels.
                for (int i = 0; i < dtResult.Rows.Count; i++)
                {

                    DataRow dr = dtResult.Rows[i];

                    if (itemTotalPaidOut.Groupby1.Trim() == "DEPARTMENT")
                        dr["GB1"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB1"].ToString().Trim(), "DEP").Trim();
                    if (itemTotalPaidOut.Groupby1.Trim() == "COST_CENTRE")
                        dr["GB1"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB1"].ToString().Trim(), "CST").Trim();
                    if (itemTotalPaidOut.Groupby1.Trim() == "CATEGORY")
                        dr["GB1"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB1"].ToString().Trim(), "CAT").Trim();
                    if (itemTotalPaidOut.Groupby1.Trim() == "OCCUPATION")
                        dr["GB1"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB1"].ToString().Trim(), "OCU").Trim();
                    if (itemTotalPaidOut.Groupby1.Trim() == "COMPANY")
                        dr["GB1"] = CompanyAdapter.GetCompanyName(ref DbConn, false, dr["GB1"].ToString().Trim()).Trim();

                }
                // Added under "TempDistinct"; a second call on the same DbConn would collide with
                // this name on Add.
                DbConn.dbDataSet.Tables.Add(dtResult);
            }
            return bResult;
        }

        //TotalPaidOut Groupby Summary Format 2
        public bool OpenPaidOutBySummary2(ref DbConnect DbConn, bool bWithTrans, TotalPaidOutProfileItem itemTotalPaidOut, string sTableName, string country)
        {
            // Two-level version of the summary: the same filters and folding, but grouped on the
            // pair GB1 and GB2.
            String paycode = string.Empty;
            if (country == "MALAYSIA")
                paycode = "('GROSS_WAGE','EPF_EMP','SOCSO_EMP','EIS_EMP','HRD') ";
            else
                paycode = "('GROSS_WAGE','CPFEMP','FWL','SDF') ";

            // GB1 and GB2 read the EMPSERV columns named by Groupby1 and Groupby2, which are
            // inserted as identifiers. The PERIOD test in the WHERE clause drops transactions
            // whose period has no EMPSERV row.
            string sQuery = "SELECT EMPCODE,EMP_NO,EMP_NAME,PAYCODE,AMT_EE,AMT_ER,GB1,GB2 FROM (select EMPCODE,EMPLOYEE.EMP_NO,EMP_NAME,PAYCODE,ISNULL("
                            + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) AMT_EE, ISNULL(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + ",0) AMT_ER , EMPSERV."
                            + itemTotalPaidOut.Groupby1 + " as GB1,EMPSERV."
                            + itemTotalPaidOut.Groupby2 + " as GB2 from P_HTRX,EMPLOYEE left outer join EMPSERV on EMPLOYEE.EMP_NO=EMPSERV.EMP_NO where P_HTRX.EMPCODE=EMPLOYEE.EMP_NO"
                            + " and P_HTRX.PERIOD=EMPSERV.PERIOD and P_HTRX.PAYCODE in " + paycode + "and P_HTRX.TRIAL_RUN<> 'T' ";
            // Same wage-hiding filters as the other methods.
            String SIsWageHIde = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            String WQUERY = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (SIsWageHIde == "Y")
            {
                sQuery += " and EMPLOYEE.EMP_NO='' ";
            }
            if (SIsWageHIde == "Q")
            {
                sQuery += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            // Inclusive text range on EMPCODE, applied only when both bounds are set.
            if (itemTotalPaidOut.EmpNoFrom != "" && itemTotalPaidOut.EmpNoTo != "")
                sQuery += "and P_HTRX.EMPCODE between '" + EscapeSql(itemTotalPaidOut.EmpNoFrom) + "' and '" + EscapeSql(itemTotalPaidOut.EmpNoTo) + "' ";

            // Each grouping-driven filter fires if either level uses that column.
            if (itemTotalPaidOut.Groupby1 == "DEPARTMENT" || itemTotalPaidOut.Groupby2 == "DEPARTMENT")
                sQuery += "and P_HTRX.DEPARTMENT IN (" + itemTotalPaidOut.DepFrom + ")";
            if (itemTotalPaidOut.Groupby1 == "COST_CENTRE" || itemTotalPaidOut.Groupby2 == "COST_CENTRE")
            {
                sQuery += " and P_HTRX.COSTCENTER<>'' ";
            }
            if (itemTotalPaidOut.Groupby1 == "COMPANY" || itemTotalPaidOut.Groupby2 == "COMPANY")
                sQuery += " and P_HTRX.COMPANY<>'' ";

            // Fragments appended raw into the inner select A; each must begin with a connector.
            EMSGlobal emsg = new EMSGlobal();
            String mymsg = emsg.EmsGlobalQuery();
            sQuery += mymsg;
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                sQuery += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                sQuery += ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;
            // Closes A, then starts the outer WHERE with the same zero-pay exclusion subquery as
            // the other methods.
            sQuery += " and P_HTRX.PERIOD between '" + EscapeSql(itemTotalPaidOut.PeriodFrom) + "' and '" + EscapeSql(itemTotalPaidOut.PeriodTo) + "' and P_HTRX.Cycle in('" + itemTotalPaidOut.Cycle + "'))A " +
                " where EMPCODE not in (  SELECT EMPCODE FROM (  SELECT EMPCODE,SUM(A.BASIC) as BASIC,SUM(A.TOTAL_ALLOWANCE) as TOTAL_ALLOWANCE,  SUM(A.TOTAL_DEDUCTION) as TOTAL_DEDUCTION,SUM(A.GROSS_WAGE) as GROSS_WAGE,SUM(A.NETT_WAGE) as NETT_WAGE FROM (  Select EMPCODE,  ( CASE WHEN PAYCODE='BASIC' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ELSE 0 END )  as BASIC,  ( CASE WHEN PAYCODE='TOTAL_ALLOWANCE' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ELSE 0  END )  as TOTAL_ALLOWANCE,  ( CASE WHEN PAYCODE='TOTAL_DEDUCTION' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ELSE 0  END )  as TOTAL_DEDUCTION,  ( CASE WHEN PAYCODE='GROSS_WAGE' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ELSE 0  END )  as GROSS_WAGE,  ( CASE WHEN PAYCODE='NETT_WAGE' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ELSE 0  END )  as NETT_WAGE  FROM P_HTRX where P_HTRX.PERIOD between '" + EscapeSql(itemTotalPaidOut.PeriodFrom) + "' and '" + EscapeSql(itemTotalPaidOut.PeriodTo) + "' and P_HTRX.Cycle in('" + itemTotalPaidOut.Cycle + "')";

            // The subquery mirrors A's employee range so the exclusion is judged over the same
            // employees.
            if (itemTotalPaidOut.EmpNoFrom != "" && itemTotalPaidOut.EmpNoTo != "")
                sQuery += "and P_HTRX.EMPCODE between '" + EscapeSql(itemTotalPaidOut.EmpNoFrom) + "' and '" + EscapeSql(itemTotalPaidOut.EmpNoTo) + "' ";

            if (itemTotalPaidOut.Groupby1 == "COMPANY" || itemTotalPaidOut.Groupby2 == "COMPANY")
                sQuery += " and P_HTRX.COMPANY<>'' ";
            // Left without ORDER BY so it can be nested inside sQuery2.
            sQuery += " and P_HTRX.TRIAL_RUN <> 'T' and  PAYCODE in ('BASIC','TOTAL_ALLOWANCE','TOTAL_DEDUCTION', 'GROSS_WAGE','NETT_WAGE' )  )A GROUP BY A.EMPCODE  )B WHERE (B.BASIC=0 and B.TOTAL_ALLOWANCE=0 and B.TOTAL_ALLOWANCE=0 and B.GROSS_WAGE=0 and B.NETT_WAGE=0))  ";
            string sQuery2 = string.Empty;
            if (country == "MALAYSIA")
            {
                // Head count of distinct employees for each GB1, GB2 pair, Malaysia only.
                sQuery2 = "SELECT COUNT(DISTINCT EMPCODE) AS [HeadCount], GB1, GB2 FROM (" + sQuery + ") AS C GROUP BY GB1, GB2";
            }
            // The ordering is attached after sQuery2 has taken the unordered text.
            sQuery += "Order By " + itemTotalPaidOut.Orderby;

            // The main result is read back from dbDataSet as "Temp".
            bool bResult = DbConn.OpenTable(sQuery, bWithTrans, "Temp");
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            DataTable dtResult = new DataTable("TempDistinct");
            if (country == "MALAYSIA")
            {
                // For Malaysia this result replaces bResult, so the main query's outcome is not
                // what gets returned.
                bResult = DbConn.FillTable(sQuery2, bWithTrans, ref dtResult);
                if (!bResult)
                    ErrMsg = DbConn.ErrMsg;
            }

            // No rows means false and no tables added.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count == 0)
            { return false; }
            else if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                // One row per distinct GB1, GB2 pair after trimming; nulls read as "" and merge
                // with empty values.
                DataTable tmpTable = new DataTable(sTableName);
                tmpTable.Columns.Add("GB1", typeof(string));
                tmpTable.Columns.Add("GB2", typeof(string));
                tmpTable.Columns.Add("GRSWAGE", typeof(double));
                tmpTable.Columns["GRSWAGE"].DefaultValue = 0;
                if (country == "MALAYSIA")
                {
                    tmpTable.Columns.Add("EREPF", typeof(double));
                    tmpTable.Columns["EREPF"].DefaultValue = 0;
                    tmpTable.Columns.Add("ERSOCSO", typeof(double));
                    tmpTable.Columns["ERSOCSO"].DefaultValue = 0;
                    tmpTable.Columns.Add("EREIS", typeof(double));
                    tmpTable.Columns["EREIS"].DefaultValue = 0;
                    tmpTable.Columns.Add("HRD", typeof(double));
                    tmpTable.Columns["HRD"].DefaultValue = 0;
                }
                else
                {
                    tmpTable.Columns.Add("ERCPF", typeof(double));
                    tmpTable.Columns["ERCPF"].DefaultValue = 0;
                    tmpTable.Columns.Add("FWL", typeof(double));
                    tmpTable.Columns["FWL"].DefaultValue = 0;
                    tmpTable.Columns.Add("SDF", typeof(double));
                    tmpTable.Columns["SDF"].DefaultValue = 0;
                }
                tmpTable.Columns.Add("TPAIDOUT", typeof(double));
                tmpTable.Columns["TPAIDOUT"].DefaultValue = 0;
                // A composite key lets Find match on both levels; "A","B" and "A","C" are separate
                // rows.
                DataColumn[] pKey = new DataColumn[2];
                pKey[0] = tmpTable.Columns["GB1"];
                pKey[1] = tmpTable.Columns["GB2"];
                tmpTable.PrimaryKey = pKey;

                string gb1 = string.Empty;
                string gb2 = string.Empty;
                string paycode2 = string.Empty;
                for (Int32 i = 0; i < DbConn.dbDataSet.Tables["Temp"].Rows.Count; i++)
                {

                    DataRow dr = DbConn.dbDataSet.Tables["Temp"].Rows[i];
                    gb1 = dr["GB1"].ToString().Trim();
                    gb2 = dr["GB2"].ToString().Trim();
                    paycode2 = dr["PAYCODE"].ToString().Trim();

                    // The object array must follow the key column order, GB1 then GB2.
                    DataRow driResult = tmpTable.Rows.Find(new object[] { gb1, gb2 });

                    if (driResult != null)
                    {
                        // Same column rules as the other folds, with every amount also added to
                        // TPAIDOUT.
                        if (paycode2 == "GROSS_WAGE")
                        {
                            driResult["GRSWAGE"] = Double.Parse(driResult["GRSWAGE"].ToString().Trim()) + Double.Parse(dr["AMT_EE"].ToString().Trim());
                            driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_EE"].ToString().Trim());
                        }
                        if (country == "MALAYSIA")
                        {
                            if (paycode2 == "EPF_EMP")
                            {
                                driResult["EREPF"] = Double.Parse(driResult["EREPF"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "SOCSO_EMP")
                            {
                                driResult["ERSOCSO"] = Double.Parse(driResult["ERSOCSO"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "EIS_EMP")
                            {
                                driResult["EREIS"] = Double.Parse(driResult["EREIS"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "HRD")
                            {
                                driResult["HRD"] = Double.Parse(driResult["HRD"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                        }
                        else
                        {
                            if (paycode2 == "CPFEMP")
                            {
                                driResult["ERCPF"] = Double.Parse(driResult["ERCPF"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "FWL")
                            {
                                driResult["FWL"] = Double.Parse(driResult["FWL"].ToString().Trim()) + Double.Parse(dr["AMT_EE"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_EE"].ToString().Trim());
                            }
                            if (paycode2 == "SDF")
                            {
                                driResult["SDF"] = Double.Parse(driResult["SDF"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driResult["TPAIDOUT"] = Double.Parse(driResult["TPAIDOUT"].ToString().Trim()) + Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                        }
                    }
                    else
                    {
                        // A new pair starts with all amounts at their 0 defaults.
                        DataRow driNewRow = tmpTable.NewRow();

                        driNewRow["GB1"] = dr["GB1"].ToString().Trim();
                        driNewRow["GB2"] = dr["GB2"].ToString().Trim();

                        if (paycode2 == "GROSS_WAGE")
                        {
                            driNewRow["GRSWAGE"] = Double.Parse(dr["AMT_EE"].ToString().Trim());
                            driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_EE"].ToString().Trim());
                        }
                        if (country == "MALAYSIA")
                        {
                            if (paycode2 == "EPF_EMP")
                            {
                                driNewRow["EREPF"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "SOCSO_EMP")
                            {
                                driNewRow["ERSOCSO"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "EIS_EMP")
                            {
                                driNewRow["EREIS"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "HRD")
                            {
                                driNewRow["HRD"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                        }
                        else
                        {
                            if (paycode2 == "CPFEMP")
                            {
                                driNewRow["ERCPF"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                            if (paycode2 == "FWL")
                            {
                                driNewRow["FWL"] = Double.Parse(dr["AMT_EE"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_EE"].ToString().Trim());
                            }
                            if (paycode2 == "SDF")
                            {
                                driNewRow["SDF"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                                driNewRow["TPAIDOUT"] = Double.Parse(dr["AMT_ER"].ToString().Trim());
                            }
                        }
                        tmpTable.Rows.Add(driNewRow);
                    }
                }
                // From here on, the codes at both levels are replaced by descriptions.
                CompanynameAdapter CompanyAdapter = new CompanynameAdapter();
                // The key is dropped before relabelling, since two pairs can map to the same text
                // and would otherwise violate the composite key.
                tmpTable.PrimaryKey = null;
                for (int Index = 0; Index < tmpTable.Rows.Count; Index++)
                {

                    DataRow dr = tmpTable.Rows[Index];
                    // Each level is translated on its own grouping setting; a level whose setting
                    // matches none of the five names keeps its code.
                    if (itemTotalPaidOut.Groupby1.Trim() == "DEPARTMENT")
                        dr["GB1"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB1"].ToString().Trim(), "DEP").Trim();
                    if (itemTotalPaidOut.Groupby1.Trim() == "COST_CENTRE")
                        dr["GB1"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB1"].ToString().Trim(), "CST").Trim();
                    if (itemTotalPaidOut.Groupby1.Trim() == "CATEGORY")
                        dr["GB1"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB1"].ToString().Trim(), "CAT").Trim();
                    if (itemTotalPaidOut.Groupby1.Trim() == "OCCUPATION")
                        dr["GB1"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB1"].ToString().Trim(), "OCU").Trim();
                    if (itemTotalPaidOut.Groupby1.Trim() == "COMPANY")
                        dr["GB1"] = CompanyAdapter.GetCompanyName(ref DbConn, false, dr["GB1"].ToString().Trim()).Trim();

                    // GB2 uses the same lookups as GB1, driven by Groupby2.
                    if (itemTotalPaidOut.Groupby2.Trim() == "DEPARTMENT")
                        dr["GB2"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB2"].ToString().Trim(), "DEP").Trim();
                    if (itemTotalPaidOut.Groupby2.Trim() == "COST_CENTRE")
                        dr["GB2"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB2"].ToString().Trim(), "CST").Trim();
                    if (itemTotalPaidOut.Groupby2.Trim() == "CATEGORY")
                        dr["GB2"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB2"].ToString().Trim(), "CAT").Trim();
                    if (itemTotalPaidOut.Groupby2.Trim() == "OCCUPATION")
                        dr["GB2"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB2"].ToString().Trim(), "OCU").Trim();
                    if (itemTotalPaidOut.Groupby2.Trim() == "COMPANY")
                        dr["GB2"] = CompanyAdapter.GetCompanyName(ref DbConn, false, dr["GB2"].ToString().Trim()).Trim();
                }
                // The sort uses the translated text at both levels; ToTable's sorted copy is what
                // enters the DataSet.
                tmpTable.DefaultView.Sort = "GB1,GB2";
                DbConn.dbDataSet.Tables.Add(tmpTable.DefaultView.ToTable());
                // Head-count pairs get identical relabelling, so both tables carry the same labels
                // at both levels.
                for (int i = 0; i < dtResult.Rows.Count; i++)
                {

                    DataRow dr = dtResult.Rows[i];
                    if (itemTotalPaidOut.Groupby1.Trim() == "DEPARTMENT")
                        dr["GB1"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB1"].ToString().Trim(), "DEP").Trim();
                    if (itemTotalPaidOut.Groupby1.Trim() == "COST_CENTRE")
                        dr["GB1"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB1"].ToString().Trim(), "CST").Trim();
                    if (itemTotalPaidOut.Groupby1.Trim() == "CATEGORY")
                        dr["GB1"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB1"].ToString().Trim(), "CAT").Trim();
                    if (itemTotalPaidOut.Groupby1.Trim() == "OCCUPATION")
                        dr["GB1"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB1"].ToString().Trim(), "OCU").Trim();
                    if (itemTotalPaidOut.Groupby1.Trim() == "COMPANY")
                        dr["GB1"] = CompanyAdapter.GetCompanyName(ref DbConn, false, dr["GB1"].ToString().Trim()).Trim();

                    if (itemTotalPaidOut.Groupby2.Trim() == "DEPARTMENT")
                        dr["GB2"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB2"].ToString().Trim(), "DEP").Trim();
                    if (itemTotalPaidOut.Groupby2.Trim() == "COST_CENTRE")
                        dr["GB2"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB2"].ToString().Trim(), "CST").Trim();
                    if (itemTotalPaidOut.Groupby2.Trim() == "CATEGORY")
                        dr["GB2"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB2"].ToString().Trim(), "CAT").Trim();
                    if (itemTotalPaidOut.Groupby2.Trim() == "OCCUPATION")
                        dr["GB2"] = CompanyAdapter.GetDescription(ref DbConn, false, dr["GB2"].ToString().Trim(), "OCU").Trim();
                    if (itemTotalPaidOut.Groupby2.Trim() == "COMPANY")
                        dr["GB2"] = CompanyAdapter.GetCompanyName(ref DbConn, false, dr["GB2"].ToString().Trim()).Trim();
                }
                // Added as "TempDistinct"; it has no columns and no rows when the country is not
                // Malaysia.
                DbConn.dbDataSet.Tables.Add(dtResult);
            }
            return bResult;
        }
    }
}
