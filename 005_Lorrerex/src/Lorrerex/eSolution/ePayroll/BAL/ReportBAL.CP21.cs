/*
 * Builds data sets for a group of tax-form reports, and inserts, updates and deletes the employee
 * rows behind them. Each public method opens its own database connection, calls one or more
 * LhdnDAL, StatutoryDAL or IncomeTaxReportDAL methods, then closes the connection. All methods
 * share the class-level dbConnect: each call replaces it at the start and closes it on success and
 * again in the catch block, which rethrows the exception. Data-access failures arrive through
 * dbConnect.ErrMsg rather than as exceptions, so most DAL calls are followed by a check that turns
 * a non-empty message into an exception. GetCP21 does the most work: it splits identifier strings
 * into one-character columns, subtracts tax exemptions from allowances, and adds a default detail
 * row for employees that have none; most other methods wrap one query or write and name the
 * returned table.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, EpayrollServiceLibrary.IReportBAL
    {
        #region Lhdn
        
        /// <summary>
        /// Returns a DataSet holding the statutory, address, report and two per-employee tables, in
        /// that order, all read over one connection. param must contain "ER_INCO_NO" and "Year" and
        /// must not already contain "CompanyIn". The method adds "CompanyIn" to the caller's
        /// dictionary and leaves it there after returning. It also fills the split-character
        /// columns (TRANSVALUE1-10, INCOME_TAX_AC_NO_1-13, NoRujikan_1-12) on the rows that the DAL
        /// returns.
        /// </summary>
        public DataSet GetCP21(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            DbToken dbToken;
            try
            {
                // The token comes from the caller's access token. IsEncrypt is copied onto the new
                // connection before OpenConnection, so the setting is in place when the connection
                // opens.
                dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbConnect = new DbConnect();
                dbConnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbConnect.OpenConnection(dbToken);

                DataSet dsReturn = new DataSet();

                DataTable dtStatutory, dtAddress, dtReport;

                StatutoryBAL statutoryBAL = new StatutoryBAL();

                // The indexer throws KeyNotFoundException if "ER_INCO_NO" is missing. GetCompanyIn
                // takes the access token, not dbConnect, so it works outside the connection opened
                // above and its result is not checked through ErrMsg.
                string companyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["ER_INCO_NO"].ToString(), "FORM_E");
                
                // Dictionary.Add throws ArgumentException if "CompanyIn" is already present, so a
                // dictionary left over from an earlier call to any method here that adds it cannot
                // be passed again unchanged. The value is read by the DAL queries that follow.
                param.Add("CompanyIn", companyIn);

                Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL statutoryDAL = new Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL();

                // The statutory rows are filtered by the parameters gathered so far, including the
                // CompanyIn value just added.
                dtStatutory = statutoryDAL.GetByTransType(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                // A null or empty result skips the character split; rows that the DAL returns are
                // modified in place.
                if (dtStatutory != null && dtStatutory.Rows.Count > 0)
                {
                    foreach (DataRow dt in dtStatutory.Rows)
                    {
                        string transValue = dt["TRANSVALUE"].ToString();

                        // A database null reads back as empty text through ToString, so both tests
                        // skip rows that have no TRANSVALUE and leave their split columns
                        // untouched.
                        if (transValue != string.Empty && transValue != DBNull.Value.ToString())
                        {
                            // The value is first passed through Removepunctuation with false. The
                            // result is what the leading-letter test and the padding work on.
                            transValue = Removepunctuation(transValue, false);

                            // Checking IsNullOrEmpty first keeps transValue[0] from throwing when
                            // the call above returns an empty string.
                            bool id = !string.IsNullOrEmpty(transValue) && Char.IsLetter(transValue[0]);

                            if (id)
                            {
                                // One leading letter is dropped so that only the characters after
                                // it are padded and split. For example, "A123" becomes "123".
                                transValue = transValue.Remove(0, 1);
                            }

                            // Values shorter than ten characters are left-padded with zeros to
                            // exactly ten. For example, "123" becomes "0000000123", so TRANSVALUE1
                            // to TRANSVALUE7 get "0" and TRANSVALUE8 to TRANSVALUE10 get "1", "2"
                            // and "3". Longer values are not trimmed.
                            if (transValue.Length < 10) transValue = transValue.PadLeft(10, '0');

                            char[] charArr = transValue.ToCharArray();

                            // Each of the ten columns receives one character by position. Because
                            // of the padding above, all ten are filled. Any characters beyond the
                            // tenth are not written anywhere.
                            dt["TRANSVALUE1"] = (charArr.Length != 0 && charArr != null) ? charArr[0].ToString() : "";
                            dt["TRANSVALUE2"] = (charArr.Length > 1 && charArr != null) ? charArr[1].ToString() : "";
                            dt["TRANSVALUE3"] = (charArr.Length > 2 && charArr != null) ? charArr[2].ToString() : "";
                            dt["TRANSVALUE4"] = (charArr.Length > 3 && charArr != null) ? charArr[3].ToString() : "";
                            dt["TRANSVALUE5"] = (charArr.Length > 4 && charArr != null) ? charArr[4].ToString() : "";
                            dt["TRANSVALUE6"] = (charArr.Length > 5 && charArr != null) ? charArr[5].ToString() : "";
                            dt["TRANSVALUE7"] = (charArr.Length > 6 && charArr != null) ? charArr[6].ToString() : "";
                            dt["TRANSVALUE8"] = (charArr.Length > 7 && charArr != null) ? charArr[7].ToString() : "";
                            dt["TRANSVALUE9"] = (charArr.Length > 8 && charArr != null) ? charArr[8].ToString() : "";
                            dt["TRANSVALUE10"] = (charArr.Length > 9 && charArr != null) ? charArr[9].ToString() : "";
                        }
                    }
                }

                // The table is named "Statutory" before it is added, so callers can look it up in
                // the DataSet by that name.
                dtStatutory.TableName = "Statutory";
                dsReturn.Tables.Add(dtStatutory);

                dtStatutory.Dispose();

                // Address rows are read with the "Addresses" argument; the ErrMsg check below
                // turns a failure into an exception.
                dtAddress = GetAddress(param, "Addresses");

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                // The address table is replaced by the result of UpdateDataToUpperCase, called
                // with "Addresses" and "CP21", before it joins the returned DataSet.
                dtAddress = UpdateDataToUpperCase(dtAddress, "Addresses", "CP21");

                Lorrerex.eSolution.ePayroll.DAL.LhdnDAL lhdnDAL = new Lorrerex.eSolution.ePayroll.DAL.LhdnDAL();

                // Main report rows, one DataRow per record that the later loops adjust. The same
                // param, now carrying CompanyIn, is passed.
                dtReport = lhdnDAL.GetCP21(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                // The exemption lookup and the per-row column splitting happen only when the
                // report has rows. An empty report still gets the name "Report" and is returned.
                if (dtReport.Rows.Count > 0)
                {
                    DataTable ExemptionDataTable = new DataTable();

                    Lorrerex.eSolution.ePayroll.DAL.IncomeTaxReportDAL incomeTaxReportDAL = new Lorrerex.eSolution.ePayroll.DAL.IncomeTaxReportDAL();

                    // The period keys span the whole of the requested year. For example, Year
                    // "2023" gives Period1 "202301", Period3 "202312" and LoginYear "2023". They
                    // exist only for the GetTaxExemption call.
                    param.Add("Period1", param["Year"].ToString() + "01"); //add param for DAL
                    param.Add("Period3", param["Year"].ToString() + "12"); //add param for DAL
                    param.Add("LoginYear", param["Year"].ToString());

                    // Runs over the same open connection. Its result is not checked through
                    // dbConnect.ErrMsg.
                    ExemptionDataTable = incomeTaxReportDAL.GetTaxExemption(dbConnect, param);

                    // The temporary keys are removed at once, so the later Get_EMPCP21_Report and
                    // Get_EMPCP21C calls receive the same param as the earlier queries. The
                    // caller's dictionary also does not keep them.
                    param.Remove("Period1");
                    param.Remove("Period3");
                    param.Remove("LoginYear");

                    // For each report row the loop subtracts exemptions from Allowances, then
                    // splits INCOME_TAX_AC_NO and NoRujikan into their character columns.
                    foreach (DataRow dt in dtReport.Rows)
                    {

                        // Every exemption row is compared with every report row, so the cost grows
                        // with the product of the two row counts.
                        if (ExemptionDataTable.Rows.Count > 0)
                        {
                            foreach (DataRow dr in ExemptionDataTable.Rows)
                            {
                                // The match is an exact string comparison of EMPCODE against
                                // EMP_NO, with no trimming or case folding.
                                if (dr["EMPCODE"].ToString() == dt["EMP_NO"].ToString())
                                {
                                    // An empty Allowances value is skipped and stays empty instead
                                    // of being parsed.
                                    if(!string.IsNullOrEmpty(dt["Allowances"].ToString()))
                                    {
                                        string alllowance = dt["Allowances"].ToString();

                                        // Allowances is reduced by the employee's exempt amount.
                                        // For example, 1500 with TAX_EXEMPT_AMT 200 becomes 1300.
                                        // If several exemption rows match the same employee, each
                                        // one is subtracted in turn. A non-numeric value makes
                                        // decimal.Parse throw FormatException, which the catch
                                        // block rethrows after closing the connection.
                                        dt["Allowances"] = decimal.Parse(alllowance) - decimal.Parse(dr["TAX_EXEMPT_AMT"].ToString());

                                    }
                                }
                            }
                        }

                        // The account number and the reference number are read as text before any
                        // cleaning, so a database null becomes an empty string and skips its split
                        // block.
                        string value = dt["INCOME_TAX_AC_NO"].ToString();

                        string ValueRujikan = dt["NoRujikan"].ToString();

                        bool id = false;
                        bool ipAddress = false;
                       

                        if (value != string.Empty && value != DBNull.Value.ToString())
                        {
                            // After Removepunctuation, all spaces are also removed. This means the
                            // letter tests and the character positions below apply to the
                            // compacted string.
                            value = Removepunctuation(value, false).Replace(" ","");

                            // id records whether the first character is a letter and ipAddress
                            // whether the second is. Together they choose one of four layouts for
                            // the thirteen INCOME_TAX_AC_NO columns.
                            id = !string.IsNullOrEmpty(value) && Char.IsLetter(value[0]);

                            ipAddress = !string.IsNullOrEmpty(value) && Char.IsLetter(value[1]);

                            // When the first two characters are both letters, the characters map
                            // straight across. For example, "AB123" fills column 1 with "A", 2
                            // with "B", 3 with "1", and so on. Up to thirteen characters are kept.
                            if (id && ipAddress)
                            {
                                char[] charArr = value.ToCharArray();

                                dt["INCOME_TAX_AC_NO_1"] = (charArr.Length != 0 && charArr != null) ? charArr[0].ToString() : "";
                                dt["INCOME_TAX_AC_NO_2"] = (charArr.Length > 1 && charArr != null) ? charArr[1].ToString() : "";
                                dt["INCOME_TAX_AC_NO_3"] = (charArr.Length > 2 && charArr != null) ? charArr[2].ToString() : "";
                                dt["INCOME_TAX_AC_NO_4"] = (charArr.Length > 3 && charArr != null) ? charArr[3].ToString() : "";
                                dt["INCOME_TAX_AC_NO_5"] = (charArr.Length > 4 && charArr != null) ? charArr[4].ToString() : "";
                                dt["INCOME_TAX_AC_NO_6"] = (charArr.Length > 5 && charArr != null) ? charArr[5].ToString() : "";
                                dt["INCOME_TAX_AC_NO_7"] = (charArr.Length > 6 && charArr != null) ? charArr[6].ToString() : "";
                                dt["INCOME_TAX_AC_NO_8"] = (charArr.Length > 7 && charArr != null) ? charArr[7].ToString() : "";
                                dt["INCOME_TAX_AC_NO_9"] = (charArr.Length > 8 && charArr != null) ? charArr[8].ToString() : "";
                                dt["INCOME_TAX_AC_NO_10"] = (charArr.Length > 9 && charArr != null) ? charArr[9].ToString() : "";
                                dt["INCOME_TAX_AC_NO_11"] = (charArr.Length > 10 && charArr != null) ? charArr[10].ToString() : "";
                                dt["INCOME_TAX_AC_NO_12"] = (charArr.Length > 11 && charArr != null) ? charArr[11].ToString() : "";
                                dt["INCOME_TAX_AC_NO_13"] = (charArr.Length > 12 && charArr != null) ? charArr[12].ToString() : "";

                            }
                            else if(!id && !ipAddress)
                            {
                                // When neither of the first two characters is a letter, columns 1
                                // and 2 are left blank and the value starts in column 3. For
                                // example, "12345" puts "1" in column 3 and "5" in column 7. Up to
                                // eleven characters are kept.
                                char[] charArr = value.ToCharArray();

                                dt["INCOME_TAX_AC_NO_1"] = string.Empty;
                                dt["INCOME_TAX_AC_NO_2"] = string.Empty;
                                dt["INCOME_TAX_AC_NO_3"] = (charArr.Length != 0 && charArr != null) ? charArr[0].ToString() : "";
                                dt["INCOME_TAX_AC_NO_4"] = (charArr.Length > 1 && charArr != null) ? charArr[1].ToString() : "";
                                dt["INCOME_TAX_AC_NO_5"] = (charArr.Length > 2 && charArr != null) ? charArr[2].ToString() : "";
                                dt["INCOME_TAX_AC_NO_6"] = (charArr.Length > 3 && charArr != null) ? charArr[3].ToString() : "";
                                dt["INCOME_TAX_AC_NO_7"] = (charArr.Length > 4 && charArr != null) ? charArr[4].ToString() : "";
                                dt["INCOME_TAX_AC_NO_8"] = (charArr.Length > 5 && charArr != null) ? charArr[5].ToString() : "";
                                dt["INCOME_TAX_AC_NO_9"] = (charArr.Length > 6 && charArr != null) ? charArr[6].ToString() : "";
                                dt["INCOME_TAX_AC_NO_10"] = (charArr.Length > 7 && charArr != null) ? charArr[7].ToString() : "";
                                dt["INCOME_TAX_AC_NO_11"] = (charArr.Length > 8 && charArr != null) ? charArr[8].ToString() : "";
                                dt["INCOME_TAX_AC_NO_12"] = (charArr.Length > 9 && charArr != null) ? charArr[9].ToString() : "";
                                dt["INCOME_TAX_AC_NO_13"] = (charArr.Length > 10 && charArr != null) ? charArr[10].ToString() : "";

                            }
                            else if(id && !ipAddress)
                            {
                                // When only the first character is a letter, it goes in column 1,
                                // column 2 stays blank, and the rest start at column 3. For
                                // example, "A123" gives "A", "", "1", "2", "3". Up to twelve
                                // characters are kept.
                                char[] charArr = value.ToCharArray();
                                
                                dt["INCOME_TAX_AC_NO_1"] = (charArr.Length != 0 && charArr != null) ? charArr[0].ToString() : "";
                                dt["INCOME_TAX_AC_NO_2"] = string.Empty;
                                dt["INCOME_TAX_AC_NO_3"] = (charArr.Length > 1 && charArr != null) ? charArr[1].ToString() : "";
                                dt["INCOME_TAX_AC_NO_4"] = (charArr.Length > 2 && charArr != null) ? charArr[2].ToString() : "";
                                dt["INCOME_TAX_AC_NO_5"] = (charArr.Length > 3 && charArr != null) ? charArr[3].ToString() : "";
                                dt["INCOME_TAX_AC_NO_6"] = (charArr.Length > 4 && charArr != null) ? charArr[4].ToString() : "";
                                dt["INCOME_TAX_AC_NO_7"] = (charArr.Length > 5 && charArr != null) ? charArr[5].ToString() : "";
                                dt["INCOME_TAX_AC_NO_8"] = (charArr.Length > 6 && charArr != null) ? charArr[6].ToString() : "";
                                dt["INCOME_TAX_AC_NO_9"] = (charArr.Length > 7 && charArr != null) ? charArr[7].ToString() : "";
                                dt["INCOME_TAX_AC_NO_10"] = (charArr.Length > 8 && charArr != null) ? charArr[8].ToString() : "";
                                dt["INCOME_TAX_AC_NO_11"] = (charArr.Length > 9 && charArr != null) ? charArr[9].ToString() : "";
                                dt["INCOME_TAX_AC_NO_12"] = (charArr.Length > 10 && charArr != null) ? charArr[10].ToString() : "";
                                dt["INCOME_TAX_AC_NO_13"] = (charArr.Length > 11 && charArr != null) ? charArr[11].ToString() : "";

                            }
                            else if (!id && ipAddress)
                            {
                                // When only the second character is a letter, the layout is the
                                // same as the previous branch: the first character goes in column
                                // 1, column 2 is blank, and the following characters, including
                                // the letter, start at column 3. For example, "1B23" gives "1",
                                // "", "B", "2", "3".
                                char[] charArr = value.ToCharArray();

                                dt["INCOME_TAX_AC_NO_1"] = (charArr.Length != 0 && charArr != null) ? charArr[0].ToString() : "";
                                dt["INCOME_TAX_AC_NO_2"] = string.Empty;
                                dt["INCOME_TAX_AC_NO_3"] = (charArr.Length > 1 && charArr != null) ? charArr[1].ToString() : "";
                                dt["INCOME_TAX_AC_NO_4"] = (charArr.Length > 2 && charArr != null) ? charArr[2].ToString() : "";
                                dt["INCOME_TAX_AC_NO_5"] = (charArr.Length > 3 && charArr != null) ? charArr[3].ToString() : "";
                                dt["INCOME_TAX_AC_NO_6"] = (charArr.Length > 4 && charArr != null) ? charArr[4].ToString() : "";
                                dt["INCOME_TAX_AC_NO_7"] = (charArr.Length > 5 && charArr != null) ? charArr[5].ToString() : "";
                                dt["INCOME_TAX_AC_NO_8"] = (charArr.Length > 6 && charArr != null) ? charArr[6].ToString() : "";
                                dt["INCOME_TAX_AC_NO_9"] = (charArr.Length > 7 && charArr != null) ? charArr[7].ToString() : "";
                                dt["INCOME_TAX_AC_NO_10"] = (charArr.Length > 8 && charArr != null) ? charArr[8].ToString() : "";
                                dt["INCOME_TAX_AC_NO_11"] = (charArr.Length > 9 && charArr != null) ? charArr[9].ToString() : "";
                                dt["INCOME_TAX_AC_NO_12"] = (charArr.Length > 10 && charArr != null) ? charArr[10].ToString() : "";
                                dt["INCOME_TAX_AC_NO_13"] = (charArr.Length > 11 && charArr != null) ? charArr[11].ToString() : "";

                            }
                        }
                        // The reference number is cleaned the same way as the account number, with
                        // no letter test. Its characters fill NoRujikan_1 to NoRujikan_12 in
                        // order, and anything past the twelfth character is not written.
                        if (ValueRujikan != string.Empty && ValueRujikan != DBNull.Value.ToString())
                        {
                            ValueRujikan = Removepunctuation(ValueRujikan, false).Replace(" ", "");

                            char[] charArr = ValueRujikan.ToCharArray();

                            dt["NoRujikan_1"] = (charArr.Length != 0 && charArr != null) ? charArr[0].ToString() : "";
                            dt["NoRujikan_2"] = (charArr.Length > 1 && charArr != null) ? charArr[1].ToString() : "";
                            dt["NoRujikan_3"] = (charArr.Length > 2 && charArr != null) ? charArr[2].ToString() : "";
                            dt["NoRujikan_4"] = (charArr.Length > 3 && charArr != null) ? charArr[3].ToString() : "";
                            dt["NoRujikan_5"] = (charArr.Length > 4 && charArr != null) ? charArr[4].ToString() : "";
                            dt["NoRujikan_6"] = (charArr.Length > 5 && charArr != null) ? charArr[5].ToString() : "";
                            dt["NoRujikan_7"] = (charArr.Length > 6 && charArr != null) ? charArr[6].ToString() : "";
                            dt["NoRujikan_8"] = (charArr.Length > 7 && charArr != null) ? charArr[7].ToString() : "";
                            dt["NoRujikan_9"] = (charArr.Length > 8 && charArr != null) ? charArr[8].ToString() : "";
                            dt["NoRujikan_10"] = (charArr.Length > 9 && charArr != null) ? charArr[9].ToString() : "";
                            dt["NoRujikan_11"] = (charArr.Length > 10 && charArr != null) ? charArr[10].ToString() : "";
                            dt["NoRujikan_12"] = (charArr.Length > 11 && charArr != null) ? charArr[11].ToString() : "";
                        }
                    }
                }

                // The table is renamed even when it has no rows, so the DataSet always contains a
                // "Report" table.
                dtReport.TableName = "Report";

                // Per-employee rows for the report, read with the same param as the main query.
                DataTable EmpCP21 = lhdnDAL.Get_EMPCP21_Report(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                // This name is the one callers see for this table in the returned DataSet.
                EmpCP21.TableName = "REPORT_EMP_CP21";

                // Detail rows keyed by EMP_NO. The loop below adds a default row for every
                // employee in EmpCP21 that has none here.
                DataTable dtREMPCP21C = lhdnDAL.Get_EMPCP21C(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                // A null detail table skips the fill step.
                if (dtREMPCP21C != null)
                {
                    foreach (DataRow dr in EmpCP21.Rows)
                    {
                        // Rows are compared on EMP_NO after trimming and upper-casing both sides.
                        // For example, " e01" matches "E01". Because Select() is re-run on each
                        // pass, rows added in earlier passes count too, so an EMP_NO repeated in
                        // EmpCP21 gets only one default row.
                        var result = dtREMPCP21C.Select().ToList().Exists(row => row["EMP_NO"].ToString().ToUpper().Trim() == dr["EMP_NO"].ToString().ToUpper().Trim());

                        if (!result)
                        {
                            // The default row has RowNo 1, the employee number as it appears in
                            // EmpCP21 (untrimmed), YEAR taken from param, and empty INCOME_TYPE,
                            // INCOME_YEAR and HideWage. It is added to the in-memory table only
                            // and is never written to the database.
                            DataRow row = dtREMPCP21C.NewRow();

                            row["RowNo"] = 1;
                            row["EMP_NO"] = dr["EMP_NO"].ToString();
                            row["YEAR"] = param["Year"].ToString();
                            row["INCOME_TYPE"] = string.Empty;
                            row["INCOME_YEAR"] = string.Empty;
                            row["HideWage"] = string.Empty;

                            dtREMPCP21C.Rows.Add(row);
                        }
                    }
                }

                dtREMPCP21C.TableName = "REPORT_EMP_CP21C";

                // The Statutory table was added earlier, so the DataSet order is Statutory, the
                // address table, Report, REPORT_EMP_CP21 and REPORT_EMP_CP21C.
                dsReturn.Tables.Add(dtAddress);
                dsReturn.Tables.Add(dtReport);
                dsReturn.Tables.Add(EmpCP21);
                dsReturn.Tables.Add(dtREMPCP21C);

                dtReport.Dispose();
                dtAddress.Dispose();

                // The connection is closed only after every query has run, because all of them
                // share this one dbConnect.
                dbConnect.CloseConnection();

                return dsReturn;
            }
            catch
            {
                // Any failure, including one raised from an ErrMsg check, closes the shared
                // connection. The bare throw then rethrows the exception with its original stack
                // trace.
                dbConnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Returns a DataSet with a single "Employee" table. Like GetCP21, it needs "ER_INCO_NO" in
        /// param and adds "CompanyIn" to the caller's dictionary before running the DAL query.
        /// </summary>
        public DataSet GetEmpForCP22A(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbConnect = new DbConnect();
                dbConnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbConnect.OpenConnection(dbToken);

                DataSet dsReturn = new DataSet();

                DataTable dtEmployee;

                StatutoryBAL statutoryBAL = new StatutoryBAL();

                // The same lookup as in GetCP21. A missing "ER_INCO_NO" throws
                // KeyNotFoundException, which the catch block rethrows after closing the
                // connection.
                string companyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["ER_INCO_NO"].ToString(), "FORM_E");

                // This throws ArgumentException if the key is already present, for example when
                // the same dictionary was used for an earlier call to any method here that adds
                // it. The key stays in the dictionary after this method returns.
                param.Add("CompanyIn", companyIn);

                Lorrerex.eSolution.ePayroll.DAL.LhdnDAL lhdnDAL = new Lorrerex.eSolution.ePayroll.DAL.LhdnDAL();

                dtEmployee = lhdnDAL.GetEmpForCP22A(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                // The table is named "Employee" before it is added, so callers look it up by that
                // name.
                dtEmployee.TableName = "Employee";
                dsReturn.Tables.Add(dtEmployee);

                dtEmployee.Dispose();

                dbConnect.CloseConnection();

                return dsReturn;
            }
            catch
            {
                dbConnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Same steps as GetEmpForCP22A, including the "ER_INCO_NO" requirement and the added
        /// "CompanyIn" key, but the rows come from LhdnDAL.GetEmpForCP22.
        /// </summary>
        public DataSet GetEmpForCP22(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbConnect = new DbConnect();

                dbConnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbConnect.OpenConnection(dbToken);

                DataSet dsReturn = new DataSet();

                DataTable dtEmployee;

                StatutoryBAL statutoryBAL = new StatutoryBAL();

                // This lookup uses the access token rather than dbConnect, so its result is not
                // checked through ErrMsg.
                string companyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["ER_INCO_NO"].ToString(), "FORM_E");

                param.Add("CompanyIn", companyIn);

                Lorrerex.eSolution.ePayroll.DAL.LhdnDAL lhdnDAL = new Lorrerex.eSolution.ePayroll.DAL.LhdnDAL();

                dtEmployee = lhdnDAL.GetEmpForCP22(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                dtEmployee.TableName = "Employee";
                dsReturn.Tables.Add(dtEmployee);

                dtEmployee.Dispose();

                dbConnect.CloseConnection();

                return dsReturn;
            }
            catch
            {
                dbConnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Returns a DataSet with one "EMP_CP21" table. param goes to the DAL unchanged, with no
        /// CompanyIn lookup, so this method does not add keys to the caller's dictionary.
        /// </summary>
        public DataSet Get_EMPCP21(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbConnect = new DbConnect();

                dbConnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbConnect.OpenConnection(dbToken);

                DataSet dsReturn = new DataSet();

                Lorrerex.eSolution.ePayroll.DAL.LhdnDAL lhdnDAL = new Lorrerex.eSolution.ePayroll.DAL.LhdnDAL();

                // Reads the stored per-employee rows. Unlike GetCP21, no default rows are added
                // here, so employees without a record do not appear.
                DataTable EmpCP21 = lhdnDAL.Get_EMPCP21(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                EmpCP21.TableName = "EMP_CP21";

                dsReturn.Tables.Add(EmpCP21);

                EmpCP21.Dispose();

                dbConnect.CloseConnection();

                return dsReturn;
            }
            catch
            {
                dbConnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Returns a DataSet with one "EMP_CP21C" table holding the detail rows exactly as the DAL
        /// returns them. Unlike GetCP21, no default rows are added for missing employees.
        /// </summary>
        public DataSet Get_EMPCP21C(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbConnect = new DbConnect();

                dbConnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbConnect.OpenConnection(dbToken);

                DataSet dsReturn = new DataSet();

                Lorrerex.eSolution.ePayroll.DAL.LhdnDAL lhdnDAL = new Lorrerex.eSolution.ePayroll.DAL.LhdnDAL();

                DataTable EmpCP21C = lhdnDAL.Get_EMPCP21C(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                EmpCP21C.TableName = "EMP_CP21C";

                dsReturn.Tables.Add(EmpCP21C);

                EmpCP21C.Dispose();

                dbConnect.CloseConnection();

                return dsReturn;
            }
            catch
            {
                dbConnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Writes one insert through LhdnDAL with param passed unchanged. There is no return value,
        /// so success means the method returned without throwing.
        /// </summary>
        public void Insert_EMPCP21(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbConnect = new DbConnect();
                dbConnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbConnect.OpenConnection(dbToken);

                Lorrerex.eSolution.ePayroll.DAL.LhdnDAL lhdnDAL = new Lorrerex.eSolution.ePayroll.DAL.LhdnDAL();

                lhdnDAL.Insert_EMPCP21(dbConnect, param);

                // The DAL does not throw on failure, so this check is the only way a failed insert
                // reaches the caller.
                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                dbConnect.CloseConnection();
            }
            catch
            {
                dbConnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Inserts a detail row through LhdnDAL. Success and failure are reported in the same way
        /// as in Insert_EMPCP21.
        /// </summary>
        public void Insert_EMPCP21C(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbConnect = new DbConnect();
                dbConnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbConnect.OpenConnection(dbToken);

                Lorrerex.eSolution.ePayroll.DAL.LhdnDAL lhdnDAL = new Lorrerex.eSolution.ePayroll.DAL.LhdnDAL();

                lhdnDAL.Insert_EMPCP21C(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                dbConnect.CloseConnection();
            }
            catch
            {
                dbConnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Updates a per-employee row through LhdnDAL with param passed unchanged. A non-empty
        /// ErrMsg becomes an exception once the connection is closed.
        /// </summary>
        public void Update_EMPCP21(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbConnect = new DbConnect();
                dbConnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbConnect.OpenConnection(dbToken);

                Lorrerex.eSolution.ePayroll.DAL.LhdnDAL lhdnDAL = new Lorrerex.eSolution.ePayroll.DAL.LhdnDAL();

                lhdnDAL.Update_EMPCP21(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                dbConnect.CloseConnection();
            }
            catch
            {
                dbConnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Updates a detail row in the same way as Update_EMPCP21, using LhdnDAL.Update_EMPCP21C.
        /// </summary>
        public void Update_EMPCP21C(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbConnect = new DbConnect();
                dbConnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbConnect.OpenConnection(dbToken);

                Lorrerex.eSolution.ePayroll.DAL.LhdnDAL lhdnDAL = new Lorrerex.eSolution.ePayroll.DAL.LhdnDAL();

                lhdnDAL.Update_EMPCP21C(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                dbConnect.CloseConnection();
            }
            catch
            {
                dbConnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Deletes per-employee rows through LhdnDAL with param passed unchanged. Any failure is
        /// reported only through the ErrMsg check below.
        /// </summary>
        public void Delete_EMPCP21(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbConnect = new DbConnect();
                dbConnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbConnect.OpenConnection(dbToken);

                Lorrerex.eSolution.ePayroll.DAL.LhdnDAL lhdnDAL = new Lorrerex.eSolution.ePayroll.DAL.LhdnDAL();

                lhdnDAL.Delete_EMPCP21(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                dbConnect.CloseConnection();
            }
            catch
            {
                dbConnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Deletes detail rows through LhdnDAL.Delete_EMPCP21C, with the same open, check and close
        /// steps as the other write methods.
        /// </summary>
        public void Delete_EMPCP21C(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbConnect = new DbConnect();
                dbConnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbConnect.OpenConnection(dbToken);

                Lorrerex.eSolution.ePayroll.DAL.LhdnDAL lhdnDAL = new Lorrerex.eSolution.ePayroll.DAL.LhdnDAL();

                lhdnDAL.Delete_EMPCP21C(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                dbConnect.CloseConnection();
            }
            catch
            {
                dbConnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Deletes detail rows through LhdnDAL.Delete_EMPCP21C_ById, with the same open, check and
        /// close steps. The parameters it reads are whatever param carries.
        /// </summary>
        public void Delete_EMPCP21C_ById(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbConnect = new DbConnect();
                dbConnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbConnect.OpenConnection(dbToken);

                Lorrerex.eSolution.ePayroll.DAL.LhdnDAL lhdnDAL = new Lorrerex.eSolution.ePayroll.DAL.LhdnDAL();

                lhdnDAL.Delete_EMPCP21C_ById(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                dbConnect.CloseConnection();
            }
            catch
            {
                dbConnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Returns a DataSet with two tables, "EMP_CP22A" followed by "EMP_CP22AC", both read over
        /// the same connection with the same param.
        /// </summary>
        public DataSet Get_EMPCP22A(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbConnect = new DbConnect();

                dbConnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbConnect.OpenConnection(dbToken);

                DataSet dsReturn = new DataSet();

                Lorrerex.eSolution.ePayroll.DAL.LhdnDAL lhdnDAL = new Lorrerex.eSolution.ePayroll.DAL.LhdnDAL();

                DataTable dataTable = lhdnDAL.Get_EMPCP22A(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                dataTable.TableName = "EMP_CP22A";

                dsReturn.Tables.Add(dataTable);

                // The second query runs only if the first produced no ErrMsg. Its own error is
                // checked before the table is added, so a failure here returns no partial DataSet.
                DataTable dataTable1 = lhdnDAL.Get_EMPCP22AC(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                dataTable1.TableName = "EMP_CP22AC";
                dsReturn.Tables.Add(dataTable1);

                dataTable.Dispose();
                dataTable1.Dispose();

                dbConnect.CloseConnection();

                return dsReturn;
            }
            catch
            {
                dbConnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Returns a DataSet with only the "EMP_CP22AC" table, the same table that Get_EMPCP22A
        /// returns as its second table.
        /// </summary>
        public DataSet Get_EMPCP22AC(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbConnect = new DbConnect();

                dbConnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbConnect.OpenConnection(dbToken);

                DataSet dsReturn = new DataSet();

                Lorrerex.eSolution.ePayroll.DAL.LhdnDAL lhdnDAL = new Lorrerex.eSolution.ePayroll.DAL.LhdnDAL();

                DataTable dataTable = lhdnDAL.Get_EMPCP22AC(dbConnect, param);

                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }

                dataTable.TableName = "EMP_CP22AC";

                dsReturn.Tables.Add(dataTable);

                dataTable.Dispose();

                dbConnect.CloseConnection();

                return dsReturn;
            }
            catch
            {
                dbConnect.CloseConnection();
                throw;
            }
        }
        #endregion
    }
}
