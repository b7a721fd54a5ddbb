/*
 * Builds EPF report tables and fixed-width bank and EPF submission text for the payroll reporting
 * class. The entry methods GetBBCD, PrepareFile and PrepareIBGFile open a database connection,
 * store it in the shared OUTCON field and close it on success or in their catch blocks. The helper
 * methods run their DAL queries through OUTCON, so they work only while one of those entry methods
 * holds it open. PrepareFile passes one StringBuilder and one param dictionary through
 * FileHeaderFormat, then FileSubHeaderFormat, FileDetailFormat and FooterFormat for each account,
 * adding and removing keys as it goes. Amounts are written by splitting their text at the decimal
 * point and padding each part to a fixed width.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using EpayrollServiceLibrary;
using System.Text.RegularExpressions;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using DataAccess;
using System.Text;
using System.Security.Cryptography;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, IReportBAL
    {
        #region BIZSEMI

        /// <summary>
        /// Loads the company and its address rows for the company and country codes in param, with
        /// the address type fixed to 'C'. It runs on OUTCON as it currently stands and does not
        /// open a connection itself.
        /// </summary>
        public DataTable GetCompanyProfile(Dictionary<string, object> param, string tableName)
        {
            //Data Access Declaration
            Company objCompany = new Company();
            objCompany.CompanyCountry.Country.Code = param["Country"].ToString();
            objCompany.Code = param["COMPANYCODE"].ToString();
            CompanyDAL objCompanyDAL = new CompanyDAL();
            objCompany.Address.Type = 'C';

            return objCompanyDAL.LoadCompanyandAddressbyCompanyCodeandAddressType(objCompany, OUTCON);
        }

        /// <summary>
        /// Passes param and tableName to EPFReturnDAL on the current OUTCON connection and returns
        /// its table as is.
        /// </summary>
        public DataTable GetReport(Dictionary<string, object> param, string tableName)
        {
            EPFReturnDAL objDAL = new EPFReturnDAL();
            return objDAL.GetReport(OUTCON, param, tableName);
        }


        /// <summary>
        /// Passes param and tableName to PHtrxDAL.GetTotalEPF on the current OUTCON connection and
        /// returns its table as is.
        /// </summary>
        public DataTable GetTotalEPF(Dictionary<string, object> param, string tableName)
        {
            PHtrxDAL objDAL = new PHtrxDAL();
            return objDAL.GetTotalEPF(OUTCON, param, tableName);
        }

        //EPF : BatchBordereux
        public DataSet GetBBCD(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {

            // Opens its own connection, adds CompanyIn to param, reads the report rows through
            // BbcdDAL and adds two display columns before returning them in a new DataSet. Any
            // failure closes the connection and rethrows.
            try
            {
                DataSet ds = new DataSet();
                DbToken objToken;
                DbConnect objCon;
                objToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                objCon = new DbConnect();
                objCon.IsEncrypt = accessTokenDB.IsEncrypt;
                // OUTCON has to be set before any DAL call below, because every query takes OUTCON
                // and the catch block closes OUTCON, not the local objCon.
                OUTCON = objCon;
                objCon.OpenConnection(objToken);

                //Get CompIN by COMPANYCODE
                StatutoryBAL objBAL = new StatutoryBAL();
                string CompanyIn = string.Empty;
                CompanyIn = objBAL.GetCompanyIn(accessTokenDB, param["EmployerEPFAccountNo"].ToString(),"CFUND_NO");
                // Dictionary.Add throws on a duplicate key, so a param that already holds
                // CompanyIn, for example one reused from an earlier call, fails here.
                param.Add("CompanyIn", CompanyIn);

                //Retrieve the settings for Hide Wage Employee
                string HideWageEmp = param["IsHideWage"].ToString();
                EmployeeDAL objDAL = new EmployeeDAL();
                DataTable dtHideWageSetting = objDAL.GetHideWageEmp(OUTCON, param, "HideWageEmp");
                // Query failures are read from OUTCON.ErrMsg and turned into an exception, which
                // sends control to the catch block that closes the connection.
                if (!string.IsNullOrEmpty(OUTCON.ErrMsg))
                {//6.	Validation
                    throw new Exception(OUTCON.ErrMsg);
                }

                BbcdDAL objBbcdDAL = new BbcdDAL();
                DataTable DTable = objBbcdDAL.Get(OUTCON, param, "Report");
                if (!string.IsNullOrEmpty(OUTCON.ErrMsg))
                {//6.	Validation
                    throw new Exception(OUTCON.ErrMsg);
                }

                //7.	Data Filtering
                DTable.Columns.Add("DecimalPlace", typeof(string));
                // Both columns are added before the loop so that every row has a cell to set.
                // HideWage stays DBNull unless the setting is "Y".
                DTable.Columns.Add("HideWage", typeof(string));

                for (int i = 0; i < DTable.Rows.Count; i++)
                {
                    DataRow dr = DTable.Rows[i];

                    string[] dt;
                    // Takes the fraction digits of TotalEPF as text. "123.45" gives "45", and
                    // "123" has no point and gives "00".
                    dt = dr["TotalEPF"].ToString().Split('.');
                    if (dt.Length == 1)
                    {
                        dr["DecimalPlace"] = "00";
                    }
                    else
                    {
                        dr["DecimalPlace"] = dt[1].ToString();
                    }

                    if (HideWageEmp == "Y")
                    {
                        dr["HideWage"] = "H";
                    }
                }

                // The connection is closed before the table is handed to the DataSet and returned.
                objCon.CloseConnection();
                ds.Tables.Add(DTable);
                DTable.Dispose();
                return ds;
            }
            catch (Exception err)
            {
                // OUTCON refers to the same connection opened above, so this also closes the
                // connection when the failure happened after opening.
                OUTCON.CloseConnection();
                throw err;
            }
        }



        //EPF : EPFA Form
        public StringBuilder PrepareFile(Dictionary<string, object> param, AccessTokenDB accessTokenDB, List<StatutoryEntity_for_ddl> EPFAccNos)
        {
            // Writes the EPF Form A text: one "00" file header, then for each entry in EPFAccNos a
            // "01" sub-header, its "02" detail rows and a "99" footer, each on its own line.
            try
            {
                int CountDetail = 0;
                decimal EPFAccNoSum = 0;

                StringBuilder sb = new StringBuilder();
                DbToken objToken;
                DbConnect objCon;
                objToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                objCon = new DbConnect();
                objCon.IsEncrypt = accessTokenDB.IsEncrypt;
                OUTCON = objCon;
                objCon.OpenConnection(objToken);

                StatutoryBAL objBAL = new StatutoryBAL();

                //Get CompIN by COMPANYCODE
                string CompanyIn = string.Empty;
                CompanyIn = objBAL.GetCompanyIn(accessTokenDB, param["EmployerEPFAccountNo"].ToString(),"CFUND_NO");
                param.Add("CompanyIn", CompanyIn);



                // FileHeaderFormat reads this count and writes it as the number of accounts in the
                // file.
                param.Add("EPFAccNoCount", EPFAccNos.Count);

                string CompanyCodeIN = string.Empty;
                string EPFAccNoIN = string.Empty;

                for (int i = 0; i < EPFAccNos.Count; i++)
                {
                    string EmpEPFIN = EPFAccNos[i].TRANSVALUE.Trim();
                    // Only digits are left, so "AB-12 34" becomes "1234". An entry with no digits
                    // adds nothing to the sum.
                    EmpEPFIN = Regex.Replace(EmpEPFIN, @"[^\w\s]", String.Empty);
                    EmpEPFIN = Regex.Replace(EmpEPFIN, "[^0-9]", "");
                    if (!string.IsNullOrEmpty(EmpEPFIN))
                    {
                        EPFAccNoSum = EPFAccNoSum + Convert.ToDecimal(EmpEPFIN);
                    }
                    // Each value is followed by the three-character separator ',' so that it can
                    // be trimmed off once after the loop.
                    EPFAccNoIN += EPFAccNos[i].TRANSVALUE.Trim() + "','";
                    CompanyCodeIN += EPFAccNos[i].COMPANYCODE + ",";

                }

                // Removes the last separator, so two values A and B give A','B.
                if (!string.IsNullOrEmpty(EPFAccNoIN))
                    EPFAccNoIN = EPFAccNoIN.Substring(0, EPFAccNoIN.Length - 3);

                // The header comes after the loop because it needs the finished EPFAccNoSum over
                // all accounts.
                sb = FileHeaderFormat(sb, param, EPFAccNoSum);

                for (int i = 0; i < EPFAccNos.Count; i++)
                {
                    // EPFAccNo is added only for the sub-header and removed right away, because
                    // Add would throw on the next pass if the key were still there.
                    param.Add("EPFAccNo", EPFAccNos[i].TRANSVALUE.Trim());
                    sb = FileSubHeaderFormat(i, sb, param);
                    param.Remove("EPFAccNo");

                    // EPFAccNoSum is overwritten here by the per-account sum of employee account
                    // numbers from the detail rows, and FooterFormat writes that value for this
                    // account.
                    sb = FileDetailFormat(i, out CountDetail, out EPFAccNoSum, sb, param);
                    sb = FooterFormat(i, CountDetail, EPFAccNoSum, sb, param);

                }
                objCon.CloseConnection();
                return sb;
            }
            catch (Exception err)
            {
                OUTCON.CloseConnection();
                throw err;
            }
        }

        /// <summary>
        /// Appends record type "00", the fixed title, today's date as yyyyMMdd, the account count
        /// padded to 5, the employer and employee EPF totals each padded to 13 and followed by
        /// "00", the account-number sum and 45 spaces.
        /// </summary>
        public StringBuilder FileHeaderFormat(StringBuilder sb, Dictionary<string, object> param, decimal erEpfNoSum)
        {
            sb.Append("00");
            sb.Append("EPF MONTHLY FORM A");
            sb.Append(DateTime.Now.ToString("yyyyMMdd"));
            sb.Append(param["EPFAccNoCount"].ToString().PadLeft(5, '0'));


            PHtrxDAL objDAL = new PHtrxDAL();
            // Rows[0] is read without a row check, so the query has to return at least one row.
            DataTable dtEmprEPF = objDAL.GetEmployerEPF(OUTCON, param, null);

            if (!string.IsNullOrEmpty(OUTCON.ErrMsg))
            {//6.	Validation
                throw new Exception(OUTCON.ErrMsg);
            }

            sb.Append(dtEmprEPF.Rows[0]["EmployerEPF"].ToString().PadLeft(13, '0'));
            sb.Append("00");


            DataTable dtEmpEPF = objDAL.GetEmployeeEPF(OUTCON, param, null);

            if (!string.IsNullOrEmpty(OUTCON.ErrMsg))
            {//6.	Validation
                throw new Exception(OUTCON.ErrMsg);
            }
            sb.Append(dtEmpEPF.Rows[0]["EmployeeEPF"].ToString().PadLeft(13, '0'));
            sb.Append("00");



            // Keeps the sum field at 21 characters. Longer text is cut to its first 21 characters,
            // and shorter text is zero-padded on the left.
            if (erEpfNoSum.ToString().Length > 21)
            {
                sb.Append(erEpfNoSum.ToString().Trim().Substring(0, 21));
            }
            else
            {
                sb.Append(erEpfNoSum.ToString().PadLeft(21, '0'));
            }

            for (int i = 1; i <= 45; i++)
            {
                sb.Append(" ");
            }

            return sb;
        }

        public StringBuilder FileSubHeaderFormat(int i, StringBuilder sb, Dictionary<string, object> param)
        {
            sb.Append(System.Environment.NewLine);
            sb.Append("01");
            // Reads the EPFAccNo key that PrepareFile adds just before this call, so calling this
            // method without that key throws.
            string empEpfNo = param["EPFAccNo"].ToString().Trim();
            if (!string.IsNullOrEmpty(empEpfNo))
            {
                empEpfNo = Regex.Replace(empEpfNo, @"[^\w\s]", String.Empty);
                empEpfNo = Regex.Replace(empEpfNo, "[^0-9]", "");
            }

            // The account number is reduced to digits and fixed at 19 characters. Longer numbers
            // are cut, and shorter ones are zero-padded on the left.
            if (empEpfNo.ToString().Length > 19)
            {
                sb.Append(empEpfNo.Substring(0, 19));
            }
            else
            {
                sb.Append(empEpfNo.PadLeft(19, '0'));
            }


            //Form Period whereby the selected period is one month earlier to form A period
            int SelectedMonth = int.Parse(param["Period"].ToString().Substring(4, 2));
            // Period must start with yyyyMM. The form period is one month later, so month 12 rolls
            // to month 01 of the next year through AddMonths.
            int SelectedYear = int.Parse(param["Period"].ToString().Substring(0, 4));
            DateTime SelectedPeriod = new DateTime(SelectedYear, SelectedMonth, 1);
            DateTime FormAPeriod = SelectedPeriod.AddMonths(1);

            // Written as MMyyyy, with the month zero-padded to two digits.
            sb.Append(FormAPeriod.Month.ToString().PadLeft(2, '0') + FormAPeriod.Year.ToString());
            sb.Append(param["Media"].ToString());
            // A 1-based sequence number for each account, so the first account is written as
            // "00001".
            sb.Append((i + 1).ToString().PadLeft(5, '0'));

            // Only media other than "DSB" get these three fields, which add 4 + 4 + 7 characters.
            // A "DSB" line is 15 characters shorter before the 79 trailing spaces.
            if (param["Media"].ToString() != "DSB")
            {
                sb.Append("0000");
            }

            if (param["Media"].ToString() != "DSB")
            {
                sb.Append("0000");
            }

            if (param["Media"].ToString() != "DSB")
            {
                for (int iDsb = 1; iDsb <= 7; iDsb++)
                {
                    sb.Append(" ");
                }
            }

            for (int iEmp = 1; iEmp <= 79; iEmp++)
            {
                sb.Append(" ");
            }

            return sb;
        }

        /// <summary>
        /// Appends one "02" line for each contribution row of the current account. Through the out
        /// parameters it returns the row count and the sum of the employees' EPF account numbers,
        /// which the footer writes.
        /// </summary>
        public StringBuilder FileDetailFormat(int i, out int countDetail, out decimal epfAccNoSum, StringBuilder sb, Dictionary<string, object> param)
        {
            countDetail = 0;
            epfAccNoSum = 0;

            PHtrxDAL objDAL = new PHtrxDAL();

            bool IncludeVoluntary = false;

            DataTable dt = new DataTable();
            DataTable dt3 = new DataTable();
            // The "HSBCT" path fills its pay-code keys, queries through BankSubmissionDAL and
            // removes the keys again. This lets param go through Add again on the next account
            // without duplicates.
            if (param.ContainsKey("SelectedBank") && param["SelectedBank"].ToString() == "HSBCT")
            {
                param.Add("PAYCOD_EMP", "EPF_EMP"); param.Add("TOTAL_PAYCODE", "TOTAL_EPF"); param.Add("PAYCODE_WAGE", "EPF_WAGE");
                param.Add("ZAKAT", string.Empty);
                BankSubmissionDAL objBnkDAL = new BankSubmissionDAL();
                dt = objBnkDAL.EPFSOCSOZAKATQuery(OUTCON, param);
                dt3 = objDAL.GetReportEPFVolFormA2(OUTCON, param, null);
                if (param.ContainsKey("chkIncludeVoluntary"))
                {
                    // bool.Parse accepts only "True" or "False" in any case, so any other text in
                    // chkIncludeVoluntary throws.
                    if (bool.Parse(param["chkIncludeVoluntary"].ToString()))
                    {
                        IncludeVoluntary = true;
                    }
                }
                param.Remove("PAYCOD_EMP"); param.Remove("TOTAL_PAYCODE"); param.Remove("PAYCODE_WAGE"); param.Remove("ZAKAT");
            }
            else
            {
                dt = objDAL.GetReportEPFFormA2(OUTCON, param, null);
                dt3 = objDAL.GetReportEPFVolFormA2(OUTCON, param, null);
                if (param.ContainsKey("chkIncludeVoluntary"))
                {
                    if (bool.Parse(param["chkIncludeVoluntary"].ToString()))
                    {
                        IncludeVoluntary = true;
                    }
                }
            }

            // One check covers both queries in either branch, because it reads ErrMsg only after
            // the second query.
            if (!string.IsNullOrEmpty(OUTCON.ErrMsg))
            {//6.	Validation
                throw new Exception(OUTCON.ErrMsg);
            }

            for (int rowIndex = 0; rowIndex < dt.Rows.Count; rowIndex++)
            {
                sb.Append(System.Environment.NewLine);
                sb.Append("02");

                // A blank account number writes 19 zeros and adds nothing to epfAccNoSum.
                if (!string.IsNullOrEmpty(dt.Rows[rowIndex]["EMPLOYEE_EPF_AC_NO"].ToString().Trim()))
                {
                    string empEpfNoD = dt.Rows[rowIndex]["EMPLOYEE_EPF_AC_NO"].ToString().Trim();
                    if (!string.IsNullOrEmpty(empEpfNoD))
                    {
                        empEpfNoD = Regex.Replace(empEpfNoD, @"[^\w\s]", String.Empty);
                        empEpfNoD = Regex.Replace(empEpfNoD, "[^0-9]", "");
                    }

                    if (empEpfNoD.ToString().Length > 19)
                    {
                        sb.Append(empEpfNoD.Substring(0, 19));
                    }
                    else
                    {
                        sb.Append(empEpfNoD.PadLeft(19, '0'));
                    }

                    // This value keeps dots as well as digits, so "12.3" adds 12.3. Text left
                    // empty here makes Convert.ToDecimal throw.
                    string empEpfNoDetail = Regex.Replace(dt.Rows[rowIndex]["EMPLOYEE_EPF_AC_NO"].ToString().Trim(), @"[^0-9.]", "");
                    epfAccNoSum = epfAccNoSum + Convert.ToDecimal(empEpfNoDetail);


                }
                else
                {
                    sb.Append("".PadLeft(19, '0'));

                }


                //get KPT - new IC value
                string KPT = dt.Rows[rowIndex]["NEW_IC"].ToString().Trim().Replace("-", "").Replace(" ", "").Replace("(", "").Replace(")", "");
                // The identification number is the NEW_IC value with dashes, spaces and brackets
                // removed. For "HSBCT", IS_EPF_OLD chooses 1 for NEW_IC, 2 for OLD_IC and 3 for
                // PASSPORT_NO, and any other value falls back to NEW_IC.
                if(param.ContainsKey("SelectedBank") && param["SelectedBank"].ToString() == "HSBCT")
                {

                    switch (dt.Rows[rowIndex]["IS_EPF_OLD"].ToString().Trim())
                    {
                        case "1":
                            KPT = dt.Rows[rowIndex]["NEW_IC"].ToString().Trim().Replace("-", "").Replace(" ", "").Replace("(", "").Replace(")", ""); // 20/08/2015   Normalizing space and Bracket
                            break;
                        case "2":
                            KPT = dt.Rows[rowIndex]["OLD_IC"].ToString().Trim().Replace("-", "").Replace(" ", "").Replace("(", "").Replace(")", "");
                            break;
                        case "3":
                            KPT = dt.Rows[rowIndex]["PASSPORT_NO"].ToString().Trim().Replace("-", "").Replace(" ", "").Replace("(", "").Replace(")", "");
                            break;
                        default:
                            KPT = dt.Rows[rowIndex]["NEW_IC"].ToString().Trim().Replace("-", "").Replace(" ", "").Replace("(", "").Replace(")", ""); // 20/08/2015   Normalizing space and Bracket
                            break;
                    }
                }
                // The identification field is 15 characters, cut when longer and padded with
                // spaces on the right when shorter.
                if (KPT.Length > 15)
                {
                    sb.Append(KPT.Substring(0, 15));
                }
                else
                {
                    sb.Append(KPT.PadRight(15, ' '));
                }

                // Commas are removed from the row itself, so the cleaned name stays in dt after
                // this method.
                dt.Rows[rowIndex]["EMP_NAME"] = dt.Rows[rowIndex]["EMP_NAME"].ToString().Replace(",", string.Empty);

                // The name field is 40 characters with apostrophes turned into spaces. Longer
                // names are cut, and shorter ones are padded with spaces on the right.
                if (dt.Rows[rowIndex]["EMP_NAME"].ToString().Trim().Length > 40)
                {
                    sb.Append(dt.Rows[rowIndex]["EMP_NAME"].ToString().Replace("'", " ").Substring(0, 40));
                }
                else
                {
                    sb.Append(dt.Rows[rowIndex]["EMP_NAME"].ToString().Trim().Replace("'", " ").PadRight(40, ' '));
                }

                // The 20-character employee code field comes from EMPCODE for "HSBCT" and from
                // EMP_NO otherwise.
                if (param.ContainsKey("SelectedBank") && param["SelectedBank"].ToString() == "HSBCT")
                {

                    if (dt.Rows[rowIndex]["EMPCODE"].ToString().Trim().Length > 20)
                    {
                        sb.Append(dt.Rows[rowIndex]["EMPCODE"].ToString().Substring(0, 20));
                    }
                    else
                    {
                        sb.Append(dt.Rows[rowIndex]["EMPCODE"].ToString().Trim().PadRight(20, ' '));
                    }
                }
                else
                {
                    if (dt.Rows[rowIndex]["EMP_NO"].ToString().Trim().Length > 20)
                    {
                        sb.Append(dt.Rows[rowIndex]["EMP_NO"].ToString().Substring(0, 20));
                    }
                    else
                    {
                        sb.Append(dt.Rows[rowIndex]["EMP_NO"].ToString().Trim().PadRight(20, ' '));
                    }
                }


                // The employer share is written as 7 integer digits plus 2 fraction digits. For
                // example, 250.5 splits into "250" and "5" and is written as "0000250" and "50".
                if (param.ContainsKey("SelectedBank") && param["SelectedBank"].ToString() == "HSBCT")
                {
                    string[] s3;
                    s3 = dt.Rows[rowIndex]["EMPER"].ToString().Split('.');
                    if (IncludeVoluntary)
                    {
                        // Voluntary amounts are read from dt3 at the same row index, so dt3 has to
                        // list the same employees in the same order as dt and have at least as
                        // many rows.
                        s3 = (Convert.ToDouble(dt.Rows[rowIndex]["EMPER"].ToString().Trim()) + Convert.ToDouble(dt3.Rows[rowIndex]["AMT_ER"].ToString().Trim())).ToString().Trim().Split('.');
                    }
                    if (s3.Length == 1)
                    {
                        sb.Append(s3[0].PadLeft(7, '0'));
                        sb.Append("00");
                    }
                    else
                    {
                        sb.Append(s3[0].PadLeft(7, '0'));
                        sb.Append(s3[1].PadRight(2, '0'));
                    }
                    s3 = null;

                }
                else
                {
                    string[] s3;
                    s3 = dt.Rows[rowIndex]["AMT_ER"].ToString().Split('.');
                    if (IncludeVoluntary)
                    {
                        s3 = (Convert.ToDouble(dt.Rows[rowIndex]["AMT_ER"].ToString().Trim()) + Convert.ToDouble(dt3.Rows[rowIndex]["AMT_ER"].ToString().Trim())).ToString().Trim().Split('.');
                    }
                    if (s3.Length == 1)
                    {
                        sb.Append(s3[0].PadLeft(7, '0'));
                        sb.Append("00");
                    }
                    else
                    {
                        sb.Append(s3[0].PadLeft(7, '0'));
                        sb.Append(s3[1].PadRight(2, '0'));
                    }
                    s3 = null;
                }

                // The employee share uses the same 7 + 2 layout and the same voluntary rule as the
                // employer share, with AMT_EE from dt3.
                if (param.ContainsKey("SelectedBank") && param["SelectedBank"].ToString() == "HSBCT")
                {
                    string[] s2;
                    s2 = dt.Rows[rowIndex]["EMPEE"].ToString().Split('.');
                    if (IncludeVoluntary)
                    {
                        s2 = (Convert.ToDouble(dt.Rows[rowIndex]["EMPEE"].ToString().Trim()) + Convert.ToDouble(dt3.Rows[rowIndex]["AMT_EE"].ToString().Trim())).ToString().Trim().Split('.');
                    }
                    if (s2.Length == 1)
                    {
                        sb.Append(s2[0].PadLeft(7, '0'));
                        sb.Append("00");
                    }
                    else
                    {
                        sb.Append(s2[0].PadLeft(7, '0'));
                        sb.Append(s2[1].PadRight(2, '0'));
                    }
                    s2 = null;

                }
                else
                {
                    string[] s2;
                    s2 = dt.Rows[rowIndex]["AMT_EE"].ToString().Split('.');
                    if (IncludeVoluntary)
                    {
                        s2 = (Convert.ToDouble(dt.Rows[rowIndex]["AMT_EE"].ToString().Trim()) + Convert.ToDouble(dt3.Rows[rowIndex]["AMT_EE"].ToString().Trim())).ToString().Trim().Split('.');
                    }
                    if (s2.Length == 1)
                    {
                        sb.Append(s2[0].PadLeft(7, '0'));
                        sb.Append("00");
                    }
                    else
                    {
                        sb.Append(s2[0].PadLeft(7, '0'));
                        sb.Append(s2[1].PadRight(2, '0'));
                    }

                    s2 = null;
                }

                // The wage field is 15 characters: 13 integer digits plus 2 fraction digits. A
                // whole wage goes through int.Parse, so "0500" is written as "0000000000500" and
                // "00".
                if (param.ContainsKey("SelectedBank") && param["SelectedBank"].ToString() == "HSBCT")
                {
                   string[] s;
                    s = dt.Rows[rowIndex]["WAGE"].ToString().Split('.');
                    if (s.Length == 1)
                    {
                        sb.Append(int.Parse(dt.Rows[rowIndex]["WAGE"].ToString().Trim()).ToString().PadLeft(13, '0'));
                        sb.Append("00");
                    }
                    else
                    {
                        sb.Append(s[0].PadLeft(13, '0'));
                        sb.Append(s[1].PadRight(2, '0'));
                    }
                    s = null;
                }
                else
                {
                    string[] s;
                    s = dt.Rows[rowIndex]["MemberWage"].ToString().Split('.');
                    // An empty MemberWage gives an empty first part, which is written as 15 zeros.
                    if (string.IsNullOrEmpty(s[0].ToString()))
                    {
                        sb.Append(s[0].ToString().PadLeft(15, '0'));
                    }
                    else
                    {
                        if (s.Length == 1)
                        {
                            sb.Append(int.Parse(dt.Rows[rowIndex]["MemberWage"].ToString().Trim()).ToString().PadLeft(13, '0'));
                            sb.Append("00");
                        }
                        else
                        {
                            sb.Append(s[0].PadLeft(13, '0'));
                            sb.Append(s[1].PadRight(2, '0'));
                        }
                    }
                    s = null;
                }

            }

            // The count is every detail row written for this account, which the footer reports.
            countDetail = dt.Rows.Count;

            return sb;

        }



        /// <summary>
        /// Appends record type "99", the detail count padded to 7, the employer and employee totals
        /// for the company, the account-number sum and 69 spaces.
        /// </summary>
        public StringBuilder FooterFormat(int i, int countDetail, decimal epfAccNoSum, StringBuilder sb, Dictionary<string, object> param)
        {
            bool IncludeVoluntary = false;
            if (param.ContainsKey("chkIncludeVoluntary"))
            {
                if (bool.Parse(param["chkIncludeVoluntary"].ToString()))
                {
                    IncludeVoluntary = true;
                }
            }

            sb.Append(System.Environment.NewLine);
            sb.Append("99");
            sb.Append(countDetail.ToString().PadLeft(7, '0'));

            PHtrxDAL objDAL = new PHtrxDAL();
            // Both totals read Rows[0] without a row check, so each query has to return a row.
            DataTable dt = objDAL.GetEmployerEPFByCompany(OUTCON, param, null);
            DataTable dt2 = objDAL.GetEmployerEPFVolByCompany(OUTCON, param, null);

            if (!string.IsNullOrEmpty(OUTCON.ErrMsg))
            {//6.	Validation
                throw new Exception(OUTCON.ErrMsg);
            }

            string[] s3;
            s3 = dt.Rows[0]["EmployerEPF"].ToString().Trim().Split('.');
            // With voluntary contributions included, the two totals are added as doubles before
            // splitting, so 1000.25 plus 50 gives "1050.25". This is written as "0000000001050"
            // and "25".
            if (IncludeVoluntary)
            {
                s3 = (Convert.ToDouble(dt.Rows[0]["EmployerEPF"].ToString().Trim()) + Convert.ToDouble(dt2.Rows[0]["EmployerEPF"].ToString().Trim())).ToString().Trim().Split('.');
            }
            if (s3.Length == 1)
            {
                sb.Append(s3[0].PadLeft(13, '0'));
                sb.Append("00");
            }
            else
            {
                sb.Append(s3[0].PadLeft(13, '0'));
                sb.Append(s3[1].PadRight(2, '0'));
            }

            dt = objDAL.GetEmployeeEPFByCompany(OUTCON, param, null);
            dt2 = objDAL.GetEmployeeEPFVolByCompany(OUTCON, param, null);

            if (!string.IsNullOrEmpty(OUTCON.ErrMsg))
            {//6.	Validation
                throw new Exception(OUTCON.ErrMsg);
            }


            string[] s2;
            s2 = dt.Rows[0]["EmployeeEPF"].ToString().Trim().Split('.');
            if (IncludeVoluntary)
            {
                s2 = (Convert.ToDouble(dt.Rows[0]["EmployeeEPF"].ToString().Trim()) + Convert.ToDouble(dt2.Rows[0]["EmployeeEPF"].ToString().Trim())).ToString().Trim().Split('.');
            }
            if (s2.Length == 1)
            {
                sb.Append(s2[0].PadLeft(13, '0'));
                sb.Append("00");
            }
            else
            {
                sb.Append(s2[0].PadLeft(13, '0'));
                sb.Append(s2[1].PadRight(2, '0'));
            }



            // The same 21-character rule as the file header: longer text is cut, and shorter text
            // is zero-padded on the left.
            if (epfAccNoSum.ToString().Length > 21)
            {
                sb.Append(epfAccNoSum.ToString().Trim().Substring(0, 21));
            }
            else
            {
                sb.Append(epfAccNoSum.ToString().PadLeft(21, '0'));
            }

            for (int iEmp = 1; iEmp <= 69; iEmp++)
            {
                sb.Append(" ");
            }

            return sb;
        }


        //Files For CITI Bank,OCBC Bank
        public StringBuilder PrepareIBGFile(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            // Opens its own connection, writes the header, then the detail lines and the trailer,
            // and returns the text.
            try
            {
                StringBuilder sb = new StringBuilder();
                int TotalRecords;
                decimal TotalAmount;

                DbToken objToken;
                DbConnect objCon;
                objToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                objCon = new DbConnect();
                objCon.IsEncrypt = accessTokenDB.IsEncrypt;
                OUTCON = objCon;
                objCon.OpenConnection(objToken);

                sb = Header(sb, param);

                // When the text starts with "error" it is returned at once, and Details and
                // Trailer are not run.
                if (sb.ToString().Substring(0, 5) == "error")
                {
                    return sb;
                }
                // Details reports the record count and the total amount through the out
                // parameters, and Trailer writes them.
                sb = Details(sb, out TotalRecords, out TotalAmount, param);
                sb = Trailer(sb, TotalRecords, TotalAmount, param);

                objCon.CloseConnection();
                return sb;

            }
            catch (Exception err)
            {
                OUTCON.CloseConnection();
                throw err;
            }
        }

        /// <summary>
        /// Builds the "01" header line from param. Each field is cut or padded to a fixed width,
        /// and the line ends with 390 spaces in either format.
        /// </summary>
        public StringBuilder Header(StringBuilder sb, Dictionary<string, object> param)
        {
            sb.Append("01");

            string tapeId = param["TapeID"].ToString();
            // TapeID is kept to 3 characters. "7" becomes "007", and "1234" becomes "123".
            if (tapeId.Length > 3)
            {
                tapeId = tapeId.Substring(0, 3);
                sb.Append(tapeId.PadLeft(3, '0'));
            }
            else
            {
                sb.Append(tapeId.PadLeft(3, '0'));
            }


            string branchofSub = param["BranchOfSubmission"].ToString();

            // Only "OCBC_ID" cuts the branch to 5 characters and zero-pads it on the left. Other
            // formats pad with spaces on the right and do not cut, so a longer branch widens the
            // line.
            if (param["BankFormat"].ToString() == "OCBC_ID")
            {
                if (branchofSub.Length > 5)
                {
                    branchofSub = branchofSub.Substring(0, 5);
                    sb.Append(branchofSub.PadLeft(5, '0'));
                }
                else
                {
                    sb.Append(branchofSub.PadLeft(5, '0'));
                }
            }
            else
            { sb.Append(param["BranchOfSubmission"].ToString().PadRight(5, ' ')); }

            sb.Append(param["CompanyCIFNo"].ToString().PadRight(20, ' '));

            string CompName = param["CompanyName"].ToString();
            // The company name field is 30 characters, cut when longer and padded with spaces on
            // the right.
            if (CompName.Length > 30)
            {
                sb.Append(CompName.Substring(0, 30).ToString().PadRight(30, ' '));
            }
            else sb.Append(CompName.PadRight(30, ' '));

            string erBankAccount = param["EmployerBankAccount"].ToString().Trim();
            erBankAccount = Removepunctuation(erBankAccount, false);

            // The account field is 20 characters, cut when longer and zero-padded on the left.
            if (erBankAccount.Length > 20)
            {
                sb.Append(erBankAccount.Substring(0, 20).PadLeft(20, '0'));
            }
            else
            {
                sb.Append(erBankAccount.PadLeft(20, '0'));
            }
            sb.Append("D");
            sb.Append("N");
            // CreatingDate must match dd/MM/yyyy exactly, or ParseExact throws FormatException. It
            // is written back as ddMMyyyy.
            DateTime creationDate = DateTime.ParseExact(param["CreatingDate"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            sb.Append(creationDate.ToString("ddMMyyyy"));

            // Both paths write 390 spaces in total. The non-"OCBC" path builds them from three
            // widths: 40, 16 and 334.
            if (param["BankFormat"].ToString() == "OCBC")
            {
                sb.Append(" ".PadRight(390, ' '));
            }
            else
            {
                sb.Append(" ".PadRight(40, ' '));
                sb.Append(" ".PadRight(16, ' '));
                sb.Append(" ".PadRight(334, ' '));
            }
            return sb;
        }
        #endregion
    }
}
