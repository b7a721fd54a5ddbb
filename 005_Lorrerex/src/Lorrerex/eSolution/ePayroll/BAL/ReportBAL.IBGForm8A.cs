/*
 * Builds fixed-width payment-file records and assembles paged DataSets for two printed forms.
 * Details writes one "02" record per payment row and returns the row count and amount total.
 * Trailer needs those two outputs to write the closing "03" record. GetForm8A and GetForm2 open
 * the shared zo connection themselves, read company, statutory, address and employee data, group
 * employee rows into pages of 20 or 8, and close the connection whether they succeed or throw;
 * Details uses zo as the caller left it. Both form builders call SplittingAlgorithm, which uses
 * SplitChar to spread a value one character per column so a template can print each character in
 * its own box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lorrerex.DbUtil;
using System.Data;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Lorrerex.eSolution.Class;
using System.ServiceModel;

using Lorrerex.eSolution.ePayroll.DAL;
using DAL = Lorrerex.eSolution.ePayroll.DAL;
using System.Transactions;
using System.Web.Script.Serialization;
using Lorrerex.eSolution.ePayroll.BO;

using System.Data.SqlClient;

using System.Data.SqlClient;
using System.IO.Compression;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using Mail = System.Net.Mail;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, EpayrollServiceLibrary.IReportBAL
    {
        /// <summary>
        /// Appends one fixed-width detail record per payment row to sb and returns the same
        /// builder. countDetail and sumTRAN_AMT are then passed on to Trailer. param must hold
        /// "BankFormat", and also "IDCheck" when the format is OCBC_ID. The method adds keys to
        /// param, so a dictionary that already holds IBG_BANK_GROUP makes Add throw. It does not
        /// open or close zo, so the caller must have opened it first.
        /// </summary>
        public StringBuilder Details(StringBuilder sb, out int countDetail, out decimal sumTRAN_AMT, Dictionary<string, object> param)
        {

            DataAccess.BankSubmissionDAL BankDal = new DataAccess.BankSubmissionDAL();
            // The header lookup only supplies the bank group to the detail query; an empty or null
            // header result is skipped and the detail query runs without it.
            DataTable dtSubmissionH = BankDal.Get_OUTDSK_IBG_H_By_Code(zo, param);
            if (dtSubmissionH != null && dtSubmissionH.Rows.Count != 0)
            {
                // Dictionary.Add throws if the key is already there, so this method cannot be run
                // twice with the same param.
                param.Add("IBG_BANK_GROUP", dtSubmissionH.Rows[0]["IBG_BANK_GROUP"].ToString().Trim());
            }

            IBGFileTransferDAL iBGFileTransferDAL = new IBGFileTransferDAL();
            DataTable dtMasBankSubmissionD = new DataTable();

            // Only the presence of the key matters, not its value; any IS_CLAIM_GIRO entry
            // switches the query to the claim rows.
            if (param.ContainsKey("IS_CLAIM_GIRO"))
            {
                dtMasBankSubmissionD = iBGFileTransferDAL.Get_Claim_Giro(zo, param);

            }
            else
            {
                dtMasBankSubmissionD = iBGFileTransferDAL.Get(zo, param);
            }

            // DAL calls report failure through zo.ErrMsg rather than by throwing, so the message
            // is turned into an exception before any rows are used.
            if (!String.IsNullOrEmpty(zo.ErrMsg))
            {
                throw new Exception(zo.ErrMsg);
            }
            // The count is the raw number of rows returned, which is the number of "02" records
            // written below.
            countDetail = dtMasBankSubmissionD.Rows.Count;
            sumTRAN_AMT = 0;
            DataRow dr = null;

            for (int j = 0; j < dtMasBankSubmissionD.Rows.Count; j++)
            {
                dr = dtMasBankSubmissionD.Rows[j];
                // The total is kept as a decimal from the parsed text, so every TRAN_AMT must be
                // numeric or the whole call throws.
                sumTRAN_AMT = sumTRAN_AMT + decimal.Parse(dr["TRAN_AMT"].ToString());

                // Each record starts on a new line, so the caller is expected to have written the
                // header into sb already; "02" marks a detail record.
                sb.Append(Environment.NewLine);
                sb.Append("02");

                // Hyphens and spaces are stripped first. OCBC_ID gives the account 20 characters.
                // Other formats give it 17 characters plus 3 spaces, so the field is 20 wide
                // either way.
                string bankAcNo = dr["BANK_AC_NO"].ToString().Trim().Replace("-", "").Replace(" ", "");
                if (param["BankFormat"].ToString() == "OCBC_ID")
                {
                    if (bankAcNo.Length > 20)
                    {
                        sb.Append(bankAcNo.Substring(0, 20));
                    }
                    else
                    {
                        sb.Append(bankAcNo.PadRight(20, ' '));
                    }

                }
                else
                {
                    if (bankAcNo.Length > 17)
                    {
                        sb.Append(bankAcNo.Substring(0, 17));
                    }
                    else
                    {
                        sb.Append(bankAcNo.PadRight(17, ' '));
                    }

                    sb.Append("   ");
                }


                // The amount becomes 15 integer digits plus 2 decimal digits with no dot. For
                // example, "1234.5" gives "000000000001234" then "50", and "250" gives
                // "000000000000250" then "00".
                string[] split = dr["TRAN_AMT"].ToString().Trim().Split('.');

                if (split.Length == 1)
                {
                    // With no dot, the text is parsed as an int, so a whole amount must fit in the
                    // int range.
                    sb.Append(int.Parse(dr["TRAN_AMT"].ToString().Trim()).ToString().PadLeft(15, '0'));
                    sb.Append("00");
                }
                else
                {
                    sb.Append(split[0].PadLeft(15, '0'));
                    sb.Append(split[1].PadRight(2, '0'));
                }

                // Every record is marked as a credit.
                sb.Append("C");

                // The new IC loses its hyphens here and is then passed through Removepunctuation
                // before being cut or padded to 12 characters.
                string newIc = dr["NEW_IC"].ToString().Trim().Replace("-", "");
                newIc = Removepunctuation(newIc, false);

                // For OCBC_ID the new IC is written only when ID_TYPE is exactly "1". It is also
                // written when IS_BNK_OLD is "1" and ID_TYPE is blank. Any other case leaves 12
                // spaces.
                if (param["BankFormat"].ToString() == "OCBC_ID")
                {
                    if (dr["ID_TYPE"].ToString() == "1")
                    {
                        if (newIc.Length > 12)
                        {
                            sb.Append(newIc.Substring(0, 12));
                        }
                        else
                        {
                            sb.Append(newIc.PadRight(12, ' '));
                        }
                    }
                    else
                    {
                        // The fallback for rows with no ID_TYPE uses IS_BNK_OLD to tell which
                        // identifier the row's bank data holds.
                        if (dr["IS_BNK_OLD"].ToString() == "1" && dr["ID_TYPE"].ToString().Trim() == String.Empty)
                        {
                            if (newIc.Length > 12)
                            {
                                sb.Append(newIc.Substring(0, 12).PadRight(12, ' '));
                            }
                            else
                            {
                                sb.Append(newIc.PadRight(12, ' '));
                            }

                        }
                        else
                        {
                            sb.Append("".PadRight(12, ' '));
                        }

                    }


                }
                else if (param["BankFormat"].ToString() == "OCBC")
                {
                    // The plain OCBC format follows the same new-IC rules as OCBC_ID.
                    if (dr["ID_TYPE"].ToString() == "1")
                    {
                        if (newIc.Length > 12)
                        {
                            sb.Append(newIc.Substring(0, 12));
                        }
                        else
                        {
                            sb.Append(newIc.PadRight(12, ' '));
                        }
                    }
                    else
                    {
                        if (dr["IS_BNK_OLD"].ToString() == "1" && dr["ID_TYPE"].ToString().Trim() == String.Empty)
                        {
                            if (newIc.Length > 12)
                            {
                                sb.Append(newIc.Substring(0, 12).PadRight(12, ' '));
                            }
                            else
                            {
                                sb.Append(newIc.PadRight(12, ' '));
                            }

                        }
                        else
                        {
                            sb.Append("".PadRight(12, ' '));
                        }

                    }


                }
                else
                {
                    // Formats other than OCBC and OCBC_ID always write the new IC, whatever the ID
                    // type.
                    if (newIc.Length > 12)
                    {
                        sb.Append(newIc.Substring(0, 12));
                    }
                    else
                    {
                        sb.Append(newIc.PadRight(12, ' '));
                    }
                }

                // The old IC field is 8 wide. OCBC formats fill it only for ID_TYPE "2", or for
                // IS_BNK_OLD "2" with a blank ID_TYPE, and leave spaces otherwise.
                string oldIc = dr["OLD_IC"].ToString().Trim();
                oldIc = Removepunctuation(oldIc, false);

                if (param["BankFormat"].ToString() == "OCBC_ID")
                {

                    if (dr["ID_TYPE"].ToString() == "2")
                    {
                        if (oldIc.Length > 8)
                        {
                            sb.Append(oldIc.Substring(0, 8));
                        }
                        else
                        {
                            sb.Append(oldIc.PadRight(8, ' '));
                        }
                    }
                    else
                    {
                        if (dr["IS_BNK_OLD"].ToString() == "2" && dr["ID_TYPE"].ToString().Trim() == String.Empty)
                        {
                            if (oldIc.Length > 8)
                            {
                                sb.Append(oldIc.Substring(0, 8).PadRight(8, ' '));
                            }
                            else
                            {
                                sb.Append(oldIc.PadRight(8, ' '));
                            }

                        }
                        else
                        {
                            sb.Append("".PadRight(8, ' '));
                        }

                    }
                }
                else if (param["BankFormat"].ToString() == "OCBC")
                {

                    if (dr["ID_TYPE"].ToString() == "2")
                    {
                        if (oldIc.Length > 8)
                        {
                            sb.Append(oldIc.Substring(0, 8));
                        }
                        else
                        {
                            sb.Append(oldIc.PadRight(8, ' '));
                        }
                    }
                    else
                    {
                        if (dr["IS_BNK_OLD"].ToString() == "2" && dr["ID_TYPE"].ToString().Trim() == String.Empty)
                        {
                            if (oldIc.Length > 8)
                            {
                                sb.Append(oldIc.Substring(0, 8).PadRight(8, ' '));
                            }
                            else
                            {
                                sb.Append(oldIc.PadRight(8, ' '));
                            }

                        }
                        else
                        {
                            sb.Append("".PadRight(8, ' '));
                        }

                    }

                }
                else
                {
                    // Other formats always write the old IC, cut or padded to 8.
                    if (oldIc.Length > 8)
                    {
                        sb.Append(oldIc.Substring(0, 8));
                    }
                    else
                    {
                        sb.Append(oldIc.PadRight(8, ' '));
                    }
                }

                // Fixed description text padded to 20, followed by two blank 20-character fields.
                sb.Append("SALARY PAYMENT".PadRight(20, ' '));

                sb.Append(" ".PadRight(20, ' '));
                sb.Append(" ".PadRight(20, ' '));


                // The route code is left-aligned and padded with spaces to 9 characters.
                sb.Append(dr["IBG_ROUTE_CODE"].ToString().Trim().PadRight(9, ' '));

                // The length test uses the untrimmed name. A name of 22 or more characters is cut
                // to 22, trimmed, then padded back to 22, so the field stays 22 wide.
                if (dr["EMP_NAME"].ToString().Length < 22)
                {
                    sb.Append(dr["EMP_NAME"].ToString().Trim().PadRight(22, ' '));
                }
                else
                {
                    sb.Append(dr["EMP_NAME"].ToString().Substring(0, 22).Trim().PadRight(22, ' '));
                }

                // Passport field, 20 wide, filled for ID_TYPE "3", or for IS_BNK_OLD "3" with a
                // blank ID_TYPE. Otherwise it is all spaces.
                if (param["BankFormat"].ToString() == "OCBC_ID")
                {
                    string passpordno = dr["PASSPORT_NO"].ToString().Trim();
                    passpordno = Removepunctuation(passpordno, false);
                    if (dr["ID_TYPE"].ToString() == "3")
                    {

                        // Both this branch and the else branch yield exactly 20 characters,
                        // because a shorter value is padded and a longer one is cut.
                        if (passpordno.ToString().Trim().Length < 20)
                        {
                            sb.Append(passpordno.PadRight(20, ' '));
                        }
                        else
                        {
                            sb.Append(passpordno.Substring(0, 20).PadRight(20, ' '));
                        }

                    }
                    else
                    {
                        if (dr["IS_BNK_OLD"].ToString() == "3" && dr["ID_TYPE"].ToString().Trim() == String.Empty)
                        {
                            if (passpordno.Length > 20)
                            {
                                sb.Append(passpordno.Substring(0, 20).PadRight(20, ' '));
                            }
                            else
                            {
                                sb.Append(passpordno.PadRight(20, ' '));
                            }

                        }
                        else
                        {
                            sb.Append("".PadRight(20, ' '));
                        }

                    }
                }
                else if (param["BankFormat"].ToString() == "OCBC")
                {
                    string passpordno = dr["PASSPORT_NO"].ToString().Trim();
                    passpordno = Removepunctuation(passpordno, false);
                    if (dr["ID_TYPE"].ToString() == "3")
                    {

                        if (passpordno.ToString().Trim().Length < 20)
                        {
                            sb.Append(passpordno.PadRight(20, ' '));
                        }
                        else
                        {
                            sb.Append(passpordno.Substring(0, 20).PadRight(20, ' '));
                        }

                    }
                    else
                    {
                        if (dr["IS_BNK_OLD"].ToString() == "3" && dr["ID_TYPE"].ToString().Trim() == String.Empty)
                        {
                            if (passpordno.Length > 20)
                            {
                                sb.Append(passpordno.Substring(0, 20).PadRight(20, ' '));
                            }
                            else
                            {
                                sb.Append(passpordno.PadRight(20, ' '));
                            }

                        }
                        else
                        {
                            sb.Append("".PadRight(20, ' '));
                        }

                    }

                }
                else
                {
                    // Other formats never carry a passport number, so the field is blank.
                    sb.Append(" ".PadRight(20, ' '));
                }


                // Blank filler of 1, 50 and 24 characters follows in every format.
                sb.Append(" ");
                sb.Append(" ".PadRight(50, ' '));
                sb.Append(" ".PadRight(24, ' '));

                // Only OCBC_ID records get the ID-check flag and 233 more spaces.
                if (param["BankFormat"].ToString() == "OCBC_ID")
                {


                    // bool.Parse accepts only "True" or "False", in any case, so any other IDCheck
                    // value throws.
                    if (bool.Parse(param["IDCheck"].ToString()))
                    {
                        sb.Append("Y");
                    }
                    else
                    {
                        sb.Append("N");
                    }

                    sb.Append("".PadRight(233, ' '));
                }
            }

            // The builder passed in is the one returned, so header, details and trailer all build
            // up in a single StringBuilder.
            dtMasBankSubmissionD.Dispose();
            return sb;
        }

        /// <summary>
        /// Writes the "03" trailer record from Details' outputs: the record count as 6 digits and
        /// the total as 17 integer digits plus 2 decimals. For example, 3 records totalling 1500.25
        /// give "000003", "00000000000001500" and "25".
        /// </summary>
        public StringBuilder Trailer(StringBuilder sb, int countDetail, decimal sumTRAN_AMT, Dictionary<string, object> param)
        {
            sb.Append(Environment.NewLine);
            sb.Append("03");
            sb.Append(countDetail.ToString().PadLeft(6, '0'));

            // The total is split on its text form, so a whole-number total takes the int.Parse
            // path and gets "00" for its decimals.
            string[] split = sumTRAN_AMT.ToString().Trim().Split('.');

            if (split.Length == 1)
            {
                sb.Append(int.Parse(sumTRAN_AMT.ToString().Trim()).ToString().PadLeft(17, '0'));
                sb.Append("00");
            }
            else
            {
                sb.Append(split[0].PadLeft(17, '0'));
                sb.Append(split[1].PadRight(2, '0'));
            }

            // Twenty zero characters followed by 433 spaces of filler complete the trailer.
            sb.Append("0".PadLeft(20, '0'));
            sb.Append("".PadRight(433, ' '));

            return sb;
        }



        /// <summary>
        /// Builds the data set for the 20-rows-per-page form. It adds the company, statutory,
        /// address, EPF total, page (Main) and employee report tables to the set in that order.
        /// companyName comes from the company lookup, totalEmp is the real employee count before
        /// padding, and page is the number of pages. param must hold CSOCSO_NO and IsHideWage. It
        /// must not yet hold CompanyIn or EmployerSocsoAccountNo, because both are added with Add.
        /// </summary>
        public DataSet GetForm8A(Dictionary<string, object> param, AccessTokenDB accessTokenDB,
            out string companyName, out int totalEmp, out int page)
        {
            try
            {
                // zo is an instance field shared with Details and the other methods of this class,
                // and it is reopened here for this call.
                DbToken dtTokenDb = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dtTokenDb);

                DataSet ds = new DataSet();

                // These lists are only passed along to SplittingAlgorithm, which returns its
                // results through the table rows.
                List<string> result1 = new List<string>();
                List<string> result2 = new List<string>();
                DAL.CompanyDAL companyDAL = new DAL.CompanyDAL();
                DataTable dt_Company = companyDAL.GetByCompanyCode(zo, param);
                if (!String.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                // These are added without a Contains check, so the company query must not already
                // return columns with these names, or Columns.Add throws.
                dt_Company.Columns.Add("RegistrationNumber23");
                dt_Company.Columns.Add("RegistrationNumber22");
                dt_Company.Columns.Add("RegistrationNumber21");
                dt_Company.Columns.Add("RegistrationNumber20");
                dt_Company.Columns.Add("RegistrationNumber19");
                dt_Company.Columns.Add("RegistrationNumber18");
                dt_Company.Columns.Add("RegistrationNumber17");
                dt_Company.Columns.Add("RegistrationNumber16");
                dt_Company.Columns.Add("RegistrationNumber15");
                dt_Company.Columns.Add("RegistrationNumber14");
                dt_Company.Columns.Add("RegistrationNumber13");
                dt_Company.Columns.Add("RegistrationNumber12");
                dt_Company.Columns.Add("RegistrationNumber11");
                dt_Company.Columns.Add("RegistrationNumber10");
                dt_Company.Columns.Add("RegistrationNumber9");
                dt_Company.Columns.Add("RegistrationNumber8");
                dt_Company.Columns.Add("RegistrationNumber7");
                dt_Company.Columns.Add("RegistrationNumber6");
                dt_Company.Columns.Add("RegistrationNumber5");
                dt_Company.Columns.Add("RegistrationNumber4");
                dt_Company.Columns.Add("RegistrationNumber3");
                dt_Company.Columns.Add("RegistrationNumber2");
                dt_Company.Columns.Add("RegistrationNumber1");
                dt_Company.Columns.Add("RegistrationNumber0");
                for (int i = 0; i < dt_Company.Rows.Count; i++)
                {
                    // A registration number is spread left-aligned over 24 columns:
                    // RegistrationNumber23 holds the first character and RegistrationNumber0 the
                    // 24th.
                    SplittingAlgorithm(24, i, "RegistrationNumber", false, LeftToRight, dt_Company, result1, result2);
                }
                dt_Company.TableName = "Company";
                ds.Tables.Add(dt_Company);
                // Disposing a DataTable does not take it out of the DataSet or clear its rows, so
                // the table is still read below.
                dt_Company.Dispose();

                Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL staturoryDAL = new Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL();
                DataTable dt_Statutory = staturoryDAL.GetByTransType(zo, param);
                if (!String.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                // The statutory query may already return some of these columns, so each is added
                // only when missing.
                if (!dt_Statutory.Columns.Contains("TRANSVALUE11")) dt_Statutory.Columns.Add("TRANSVALUE11");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE10")) dt_Statutory.Columns.Add("TRANSVALUE10");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE9")) dt_Statutory.Columns.Add("TRANSVALUE9");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE8")) dt_Statutory.Columns.Add("TRANSVALUE8");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE7")) dt_Statutory.Columns.Add("TRANSVALUE7");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE6")) dt_Statutory.Columns.Add("TRANSVALUE6");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE5")) dt_Statutory.Columns.Add("TRANSVALUE5");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE4")) dt_Statutory.Columns.Add("TRANSVALUE4");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE3")) dt_Statutory.Columns.Add("TRANSVALUE3");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE2")) dt_Statutory.Columns.Add("TRANSVALUE2");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE1")) dt_Statutory.Columns.Add("TRANSVALUE1");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE0")) dt_Statutory.Columns.Add("TRANSVALUE0");
                for (int j = 0; j < dt_Statutory.Rows.Count; j++)
                {
                    SplittingAlgorithm(12, j, "TRANSVALUE", false, LeftToRight, dt_Statutory, result1, result2);
                }
                dt_Statutory.TableName = "Statutory";
                ds.Tables.Add(dt_Statutory);
                dt_Statutory.Dispose();

                StatutoryBAL statutoryBAL = new StatutoryBAL();
                // CSOCSO_NO must already be in param here, because this method never supplies it.
                string CompanyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["CSOCSO_NO"].ToString(), "CSOCSO_NO");
                param.Add("CompanyIn", CompanyIn);

                // IsHideWage "Y" hides wages for every row and marks every page. "Q" hides only
                // the employees listed in the hide-wage table. Any other value hides nothing.
                string ishidewage = param["IsHideWage"].ToString();

                Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL empDAL = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
                DataTable hideWageEmp = empDAL.GetHideWageEmp(zo, param, "HideWageEmp");
                if (!String.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                companyName = GetCompanyNameByCompanyCode(param, "Company");
                if (!String.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                DataTable dtAddress = GetAddress(param, "Addresses");
                if (!String.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                ds.Tables.Add(dtAddress);
                dtAddress.Dispose();

                // The employer account comes from the first statutory row. It is added only when
                // that table has rows, before the report query that receives param.
                if (dt_Statutory != null && dt_Statutory.Rows.Count > 0)
                    param.Add("EmployerSocsoAccountNo", dt_Statutory.Rows[0]["TRANSVALUE"].ToString().Trim());

                Lorrerex.eSolution.ePayroll.DAL.Form8ADAL form8aDAL = new Lorrerex.eSolution.ePayroll.DAL.Form8ADAL();
                DataTable dtReport = form8aDAL.Get(zo, param, "Report");
                if (!String.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }


                // IS_SOCSO is present only for the EPF total query and is removed straight after,
                // so later calls do not see it.
                param.Add("IS_SOCSO", "T");
                DataTable dtTotalEPF = GetTotalEPF(param, "TotalEPF");
                param.Remove("IS_SOCSO");

                foreach (DataRow item1 in dtTotalEPF.Rows)
                {
                    // Math.Round on a decimal rounds halves to even, so 12.25 becomes 12.2 and
                    // 12.35 becomes 12.4.
                    item1["TotalEPF"] = Math.Round(Convert.ToDecimal(item1["TotalEPF"].ToString()), 1); ;
                }


                if (!String.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                // TotalEPF0 to TotalEPF5 take the integer digits right-aligned, and TotalEPF6 and
                // TotalEPF7 take the two decimal digits.
                dtTotalEPF.Columns.Add("TotalEPF5");
                dtTotalEPF.Columns.Add("TotalEPF4");
                dtTotalEPF.Columns.Add("TotalEPF3");
                dtTotalEPF.Columns.Add("TotalEPF2");
                dtTotalEPF.Columns.Add("TotalEPF1");
                dtTotalEPF.Columns.Add("TotalEPF0");
                dtTotalEPF.Columns.Add("TotalEPF6");
                dtTotalEPF.Columns.Add("TotalEPF7");
                for (int i = 0; i < dtTotalEPF.Rows.Count; i++)
                {
                    // For example, 123.4 gives TotalEPF0 = "3", TotalEPF1 = "2", TotalEPF2 = "1",
                    // spaces in TotalEPF3 to TotalEPF5, TotalEPF6 = "4" and TotalEPF7 = "0".
                    SplittingAlgorithm(6, i, "TotalEPF", true, RightToLeft, dtTotalEPF, result1, result2);
                }

                ds.Tables.Add(dtTotalEPF);
                dtTotalEPF.Dispose();

                // Main has one row per printed page: its number in Id with Id0 to Id2 as digits,
                // and its wage subtotal in Sub with Sub0 to Sub7 as digits.
                DataTable dtMain = new DataTable("Main");
                dtMain.Columns.Add("Id", typeof(int));
                dtMain.Columns.Add("Id2");
                dtMain.Columns.Add("Id1");
                dtMain.Columns.Add("Id0");
                dtMain.Columns.Add("Sub", typeof(double));
                dtMain.Columns.Add("Sub5");
                dtMain.Columns.Add("Sub4");
                dtMain.Columns.Add("Sub3");
                dtMain.Columns.Add("Sub2");
                dtMain.Columns.Add("Sub1");
                dtMain.Columns.Add("Sub0");
                dtMain.Columns.Add("Sub6");
                dtMain.Columns.Add("Sub7");
                dtMain.Columns.Add("Total", typeof(double));
                dtMain.Columns.Add("HideWage");
                // Page 1 is created before the loop, so Main always has at least one row, even
                // when the report is empty.
                DataRow drMain = dtMain.NewRow();
                drMain["Id"] = 1;
                dtMain.Rows.Add(drMain);


                dtReport.Columns.Add("Id");
                dtReport.Columns.Add("HIREDTERM_DATE");

                dtReport.Columns.Add("PlusVal2");
                dtReport.Columns.Add("PlusVal1");
                dtReport.Columns.Add("PlusVal0");

                dtReport.Columns.Add("PlusVal3");
                dtReport.Columns.Add("PlusVal4");
                dtReport.Columns.Add("HideWage");

                // page counts the pages as rows are read; it is also returned as an out value.
                page = 1;

                double sub = 0;

                for (int i = 0; i < dtReport.Rows.Count; i++)
                {

                    if (ishidewage == "Y")
                    {
                        dtReport.Rows[i]["HideWage"] = "H";
                    }
                    else if (ishidewage == "Q")
                    {
                        // With "Q", a row is hidden when its trimmed EMP_NO matches one in the
                        // hide-wage table.
                        DataRow result = hideWageEmp.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == dtReport.Rows[i]["EMP_NO"].ToString().Trim());

                        if (result != null)
                        {
                            dtReport.Rows[i]["HideWage"] = "H";
                        }
                    }


                    // Rows that do not start a new page add their PlusVal to the running subtotal
                    // unless hidden. Row 0 is included here because page 1 already exists.
                    if ((i % 20 != 0) || i == 0)
                    {
                        if (dtReport.Rows[i]["HideWage"].ToString() != "H")
                        {
                            sub += double.Parse(dtReport.Rows[i]["PlusVal"].ToString());
                        }
                    }


                    // Every 20th row (20, 40, ...) starts a new page. The subtotal built so far is
                    // stored on the current last Main row before the new page row is added.
                    if (i % 20 == 0 && i != 0)
                    {
                        page = page + 1;
                        drMain = dtMain.NewRow();
                        drMain["Id"] = page;

                        dtMain.Rows[dtMain.Rows.Count - 1]["Sub"] = sub;
                        sub = 0;

                        if (ishidewage == "Y")
                        {
                            dtMain.Rows[dtMain.Rows.Count - 1]["HideWage"] = "H";
                        }

                        dtMain.Rows.Add(drMain);

                        // The row that opens the new page starts its subtotal, because the test
                        // above skipped it.
                        if (dtReport.Rows[i]["HideWage"].ToString() != "H")
                        {
                            sub = double.Parse(dtReport.Rows[i]["PlusVal"].ToString()) + sub;
                        }

                    }

                    dtReport.Rows[i]["Id"] = page;

                    // PlusVal digits are split for hidden rows too; only the page subtotal leaves
                    // those rows out. PlusVal0 to PlusVal2 are integer digits and PlusVal3 and
                    // PlusVal4 are decimals.
                    SplittingAlgorithm(3, i, "PlusVal", true, RightToLeft, dtReport, result1, result2);

                    // HT_DATE is reformatted as ddMMyyyy only when present; otherwise
                    // HIREDTERM_DATE stays empty.
                    if (!String.IsNullOrEmpty(dtReport.Rows[i]["HT_DATE"].ToString()))
                    {
                        dtReport.Rows[i]["HIREDTERM_DATE"] = DateTime.Parse(dtReport.Rows[i]["HT_DATE"].ToString()).ToString("ddMMyyyy");
                    }
                }

                // The last page has no following break, so its subtotal is stored after the loop.
                dtMain.Rows[dtMain.Rows.Count - 1]["Sub"] = sub;



                if (ishidewage == "Y")
                {
                    dtMain.Rows[dtMain.Rows.Count - 1]["HideWage"] = "H";
                }

                // The count is taken before the filler rows below are added, so it counts real
                // employees only.
                totalEmp = dtReport.Rows.Count;

                // The last page is filled out to 20 rows with blank rows. For example, 45 rows
                // give 5 on page 3, so 15 blanks are added, numbered on from the last RowNo.
                int a = dtReport.Rows.Count % 20;
                if (a != 0)
                {
                    a = 20 - a;

                    DataRow dr = null;
                    // The last row's RowNo must parse as an int; this line is reached only when
                    // the table has rows.
                    int rowNo = int.Parse(dtReport.Rows[dtReport.Rows.Count - 1]["RowNo"].ToString());
                    for (int j = 0; j < a; j++)
                    {
                        dr = dtReport.NewRow();
                        dr["Id"] = page;
                        rowNo = rowNo + 1;
                        dr["RowNo"] = rowNo;
                        dtReport.Rows.Add(dr);
                    }
                }

                // Page numbers and subtotals are split after the loop because the subtotals are
                // final only then. For example, page 12 gives Id0 = "2", Id1 = "1" and Id2 = " ".
                for (int i = 0; i < dtMain.Rows.Count; i++)
                {

                    SplittingAlgorithm(3, i, "Id", false, RightToLeft, dtMain, result1, result2);
                    SplittingAlgorithm(6, i, "Sub", true, RightToLeft, dtMain, result1, result2);
                }

                ds.Tables.Add(dtMain);
                ds.Tables.Add(dtReport);

                dtMain.Dispose();
                dtReport.Dispose();
                hideWageEmp.Dispose();

                zo.CloseConnection();
                return ds;


            }
            catch
            {
                // The connection is closed on any failure and the original exception is rethrown
                // unchanged.
                if (zo != null)
                {
                    zo.CloseConnection();
                }
                throw;
            }
        }

        /// <summary>
        /// Splits value at its first dot. The integer part is padded to charCount with spaces, on
        /// the right for LeftToRight and on the left for any other startPosition. result1 gets one
        /// string per character of that padded part. result2 gets the decimal digits padded to at
        /// least two, or "0","0" when there is no dot. Padding never shortens, so a longer integer
        /// part gives more than charCount entries.
        /// </summary>
        public void SplitChar(string value, int charCount, string startPosition, out List<string> result1, out List<string> result2)
        {
            if (startPosition == LeftToRight)
            {
                string[] splitValue1 = value.ToString().Split('.');
                if (splitValue1.Length > 1)
                {
                    // Only the text between the first and second dot is kept as the decimal part.
                    value = splitValue1[0].PadRight(charCount, ' ') + "." + splitValue1[1];
                }
                else
                {
                    value = splitValue1[0].PadRight(charCount, ' ');
                }
            }
            else
            {
                string[] splitValue1 = value.ToString().Split('.');
                if (splitValue1.Length > 1)
                {
                    value = splitValue1[0].PadLeft(charCount, ' ') + "." + splitValue1[1];
                }
                else
                {
                    value = splitValue1[0].PadLeft(charCount, ' ');
                }
            }

            var arrRes = value.Split('.');
            result1 = arrRes[0].ToCharArray().Select(x => x.ToString()).ToList();
            if (arrRes.Length > 1)
            {
                // A decimal part such as "5" becomes "5","0"; a longer one keeps all its digits.
                result2 = arrRes[1].PadRight(2, '0').ToCharArray().Select(x => x.ToString()).ToList();
            }
            else
            {
                result2 = new List<string>();
                result2.Add("0");
                result2.Add("0");
            }

        }

        /// <summary>
        /// Writes the characters of one cell into the columns columnName0 up to
        /// columnName(charCount-1). With decimalFlag set, it also writes two decimal digits into
        /// columnName(charCount) and columnName(charCount+1). The caller must have created every
        /// one of these columns.
        /// </summary>
        public void SplittingAlgorithm(int charCount, int rowIndex, string columnName, bool decimalFlag, string startPosition, DataTable dt, List<string> result1, List<string> result2)
        {
            // Null or empty cells are skipped, so their digit columns stay empty.
            if (!String.IsNullOrEmpty(dt.Rows[rowIndex][columnName].ToString()))
            {

                // result1 and result2 are reassigned only inside this method; the caller's lists
                // are left as they were.
                result1 = null;
                result2 = null;
                SplitChar(dt.Rows[rowIndex][columnName].ToString(), charCount, startPosition, out result1, out result2);

                // Column i takes character charCount-1-i of the padded text, so column 0 is the
                // rightmost position. For example, with charCount 3, " 12" gives Id0 = "2", Id1 =
                // "1" and Id2 = " ". If the integer part is longer than charCount, only its first
                // charCount characters are written.
                for (int i = 0; i < charCount; i++)
                {
                    dt.Rows[rowIndex][columnName + i] = result1[charCount - (i + 1)];
                }

                if (decimalFlag)
                {
                    // Only the first two decimal digits are written.
                    dt.Rows[rowIndex][columnName + charCount] = result2[0];
                    dt.Rows[rowIndex][columnName + (charCount + 1)] = result2[1];
                }
            }
        }

        /// <summary>
        /// Builds the data set for the 8-rows-per-page form: the statutory table split into 20
        /// character columns, the address table, hired employees with their IC spread over 14
        /// columns, and a Main table with one row per page. companyName comes from the company
        /// lookup and page is the page count.
        /// </summary>
        public DataSet GetForm2(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName, out int page)
        {
            try
            {
                DbToken dtTokenDb = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dtTokenDb);

                DataSet ds = new DataSet();

                List<string> result1 = new List<string>();
                List<string> result2 = new List<string>();

                Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL staturoryDAL = new Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL();
                DataTable dt_Statutory = staturoryDAL.GetByTransType(zo, param);
                if (!String.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                if (!dt_Statutory.Columns.Contains("TRANSVALUE19")) dt_Statutory.Columns.Add("TRANSVALUE19");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE18")) dt_Statutory.Columns.Add("TRANSVALUE18");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE17")) dt_Statutory.Columns.Add("TRANSVALUE17");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE16")) dt_Statutory.Columns.Add("TRANSVALUE16");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE15")) dt_Statutory.Columns.Add("TRANSVALUE15");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE14")) dt_Statutory.Columns.Add("TRANSVALUE14");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE13")) dt_Statutory.Columns.Add("TRANSVALUE13");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE12")) dt_Statutory.Columns.Add("TRANSVALUE12");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE11")) dt_Statutory.Columns.Add("TRANSVALUE11");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE10")) dt_Statutory.Columns.Add("TRANSVALUE10");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE9")) dt_Statutory.Columns.Add("TRANSVALUE9");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE8")) dt_Statutory.Columns.Add("TRANSVALUE8");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE7")) dt_Statutory.Columns.Add("TRANSVALUE7");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE6")) dt_Statutory.Columns.Add("TRANSVALUE6");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE5")) dt_Statutory.Columns.Add("TRANSVALUE5");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE4")) dt_Statutory.Columns.Add("TRANSVALUE4");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE3")) dt_Statutory.Columns.Add("TRANSVALUE3");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE2")) dt_Statutory.Columns.Add("TRANSVALUE2");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE1")) dt_Statutory.Columns.Add("TRANSVALUE1");
                if (!dt_Statutory.Columns.Contains("TRANSVALUE0")) dt_Statutory.Columns.Add("TRANSVALUE0");
                for (int i = 0; i < dt_Statutory.Rows.Count; i++)
                {
                    // The statutory value is left-aligned over 20 columns, with TRANSVALUE19
                    // holding its first character.
                    SplittingAlgorithm(20, i, "TRANSVALUE", false, LeftToRight, dt_Statutory, result1, result2);
                }
                dt_Statutory.TableName = "Statutory";
                ds.Tables.Add(dt_Statutory);
                dt_Statutory.Dispose();

                companyName = GetCompanyNameByCompanyCode(param, "Company");
                if (!String.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                DataTable dtAddress = GetAddress(param, "Addresses");
                if (!String.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                ds.Tables.Add(dtAddress);
                dtAddress.Dispose();

                // CSOCSO_NO is added from the first statutory row. When that table is empty, the
                // caller must supply the key instead. When it has rows, a CSOCSO_NO already in
                // param makes Add throw.
                if (dt_Statutory != null && dt_Statutory.Rows.Count > 0)
                    param.Add("CSOCSO_NO", dt_Statutory.Rows[0]["TRANSVALUE"].ToString().Trim());

                StatutoryBAL statutoryBAL = new StatutoryBAL();
                string CompanyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["CSOCSO_NO"].ToString(), "CSOCSO_NO");
                param.Add("CompanyIn", CompanyIn);

                Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL empDAL = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
                // The employee table must already have Id and RowNo columns, because they are set
                // and read below without being added.
                DataTable dt = empDAL.GetHiredEmp(zo, param, "Employee");
                if (!String.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                // IC13 holds the first character of the IC and IC0 the fourteenth.
                dt.Columns.Add("IC13");
                dt.Columns.Add("IC12");
                dt.Columns.Add("IC11");
                dt.Columns.Add("IC10");
                dt.Columns.Add("IC9");
                dt.Columns.Add("IC8");
                dt.Columns.Add("IC7");
                dt.Columns.Add("IC6");
                dt.Columns.Add("IC5");
                dt.Columns.Add("IC4");
                dt.Columns.Add("IC3");
                dt.Columns.Add("IC2");
                dt.Columns.Add("IC1");
                dt.Columns.Add("IC0");

                DataTable dtMain = new DataTable("Main");
                dtMain.Columns.Add("Id", typeof(int));
                DataRow drMain = dtMain.NewRow();
                drMain["Id"] = 1;
                dtMain.Rows.Add(drMain);

                page = 1;

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Every 8th row (8, 16, ...) starts a new page and adds its Main row.
                    if (i % 8 == 0 && i != 0)
                    {
                        page = page + 1;
                        drMain = dtMain.NewRow();
                        drMain["Id"] = page;
                        dtMain.Rows.Add(drMain);
                    }

                    dt.Rows[i]["Id"] = page;
                    // The IC is split with decimalFlag false, so any characters from a dot onward
                    // are not written to the IC columns.
                    SplittingAlgorithm(14, i, "IC", false, LeftToRight, dt, result1, result2);
                }



                // The last page is padded to 8 rows with blank rows that continue the RowNo
                // sequence. For example, 10 employees leave 2 on page 2, so 6 blanks are added.
                int a = dt.Rows.Count % 8;
                if (a != 0)
                {
                    a = 8 - a;

                    DataRow dr = null;
                    int rowNo = int.Parse(dt.Rows[dt.Rows.Count - 1]["RowNo"].ToString());
                    for (int j = 0; j < a; j++)
                    {
                        dr = dt.NewRow();
                        dr["Id"] = page;
                        rowNo = rowNo + 1;
                        dr["RowNo"] = rowNo;
                        dt.Rows.Add(dr);
                    }
                }

                // A copy of the employee table goes into the set, with its own structure and rows,
                // before the original is disposed.
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtMain);

                dt.Dispose();
                dtMain.Dispose();

                zo.CloseConnection();
                return ds;
            }
            catch (Exception ex)
            {
                // The connection is closed before the exception is passed on to the caller.
                zo.CloseConnection();
                throw ex;
            }
        }
    }
}
