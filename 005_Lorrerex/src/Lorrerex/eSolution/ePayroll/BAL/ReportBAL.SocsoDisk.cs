/*
 * Builds statutory payroll submission output from database rows. PrepareSocsoDiskReturnFile loads
 * SOCSO rows, or SOCSO with EIS rows, through SocsoDiskReturnDAL and writes one fixed-width text
 * record per row into a StringBuilder. GetConnectFirstBankSubmission adds temporary keys to the
 * caller's param dictionary and runs one of three query helpers chosen by GenerateType. It then
 * removes those keys and copies the result into a named DataTable inside a DataSet, for EPF, LHDN,
 * IBG or SOCSO/EIS. Both methods open the instance-level dbCon from the access token, check
 * dbCon.ErrMsg after each database step, and close dbCon on success and before rethrowing.
 */
using System.Data;
using System.Text.RegularExpressions;
using DataAccess;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using EpayrollServiceLibrary;
using Lorrerex.PayrollCore;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, IReportBAL
    {
        /// <summary>
        /// Returns the whole disk file as a StringBuilder, with records separated by
        /// Environment.NewLine and no newline after the last one. If the query returns no rows, the
        /// builder is empty. param must hold OutputType and may hold CODE. Most fields are cut or
        /// padded to fixed widths so the columns line up. PERIOD is appended exactly as the query
        /// returns it.
        /// </summary>
        public StringBuilder PrepareSocsoDiskReturnFile(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                // The token built from accessTokenDB is what OpenConnection receives. IsEncrypt is
                // copied onto the new connection before OpenConnection is called.
                var dToken = MiscBAL.initsqlserverDbToken(accessTokenDB);

                dbCon = new Lorrerex.DbUtil.DbConnect();
                dbCon.IsEncrypt = accessTokenDB.IsEncrypt;
                dbCon.OpenConnection(dToken);

                StringBuilder sb = new StringBuilder();

                PHtrxDAL trxDAL = new PHtrxDAL();

                // A failed open shows up as a non-empty ErrMsg. Turning it into an exception sends
                // control to the catch, which closes the connection and rethrows.
                if (!string.IsNullOrEmpty(dbCon.ErrMsg))
                {
                    throw new Exception(dbCon.ErrMsg);
                }

                SocsoDiskReturnDAL epfSSDiskDAL = new SocsoDiskReturnDAL();
                DataTable workDT = new DataTable();
                // Only an OutputType of exactly "SO" after trimming selects the SOCSO-only query.
                // Any other value, including a blank one, selects the combined SOCSO and EIS
                // query. The same test is repeated for every row to pick the record layout, so the
                // layout always matches the query that produced the row.
                if (param["OutputType"].ToString().Trim() == "SO")
                {
                    workDT = epfSSDiskDAL.GetSocsoDiskReturn(dbCon, param, null);
                }
                else
                {
                    workDT = epfSSDiskDAL.GetSocsoEisDiskReturn(dbCon, param, null);
                }

                // DAL errors are reported on dbCon.ErrMsg. They are checked before any row is
                // formatted, so a failed query never yields a partial file.
                if (!string.IsNullOrEmpty(dbCon.ErrMsg))
                {
                    throw new Exception(dbCon.ErrMsg);
                }

                // The using block disposes workDT once every row has been written.
                using (workDT)
                {
                    for (int c = 0; c < workDT.Rows.Count; c++)
                    {
                        DataRow dr = workDT.Rows[c];

                        // The separator goes before every record except the first, so the file has
                        // no trailing newline.
                        if (sb.Length > 0)
                            sb.Append(Environment.NewLine);

                        // SOCSO-only record: employer number 12, registration number 20, SOCSO_ID
                        // 12, name 150, PERIOD as returned, total contribution 14, EmploymentDate
                        // 8 and SocsoStatus 1.
                        if (param["OutputType"].ToString().Trim() == "SO")
                        {
                            // The length test and the text appended both use the output of
                            // Removepunctuation. A value longer than 12 after Removepunctuation
                            // is cut to 12, and a shorter one is padded.
                            if (Removepunctuation(dr["ER_SOCSO_AC_NO"].ToString(), false).Length > 12)
                            {
                                sb.Append(Removepunctuation(dr["ER_SOCSO_AC_NO"].ToString(), false).Substring(0, 12));
                            }
                            else
                            {
                                sb.Append(Removepunctuation(dr["ER_SOCSO_AC_NO"].ToString(), false).PadRight(12, ' '));
                            }

                            // Hyphens and spaces are removed before the length check. For example,
                            // "1234-56 X" becomes "123456X", which is 7 characters, and 13 spaces
                            // are added to reach 20.
                            string OEMregnum_NEW = dr["RegistrationNumber"].ToString().Trim().Replace("-", "").Replace(" ", "");
                            if (OEMregnum_NEW.Length > 20)
                            {
                                sb.Append(OEMregnum_NEW.Substring(0, 20));
                            }
                            else
                            {
                                sb.Append(OEMregnum_NEW.PadRight(20, ' '));
                            }

                            // SOCSO_ID is cut to its first 12 characters, or right-padded with
                            // spaces to 12.
                            if (dr["SOCSO_ID"].ToString().Trim().Length > 12)
                            {
                                sb.Append(dr["SOCSO_ID"].ToString().Substring(0, 12));
                            }
                            else
                            {
                                sb.Append(dr["SOCSO_ID"].ToString().PadRight(12, ' '));
                            }

                            // Names are fitted to 150 characters. When CODE is present and equals
                            // "HSBCS", apostrophes become spaces before cutting or padding. When
                            // CODE is absent or different, the name is used as is. Swapping one
                            // character for another keeps the length, so the 150 width holds
                            // either way.
                            if (dr["EMP_NAME"].ToString().Trim().Length > 150)
                            {
                                if (param.ContainsKey("CODE"))
                                {

                                    if (param["CODE"].ToString() == "HSBCS")
                                    {
                                        sb.Append(dr["EMP_NAME"].ToString().Replace("\'", " ").Substring(0, 150));
                                    }
                                    else
                                    {
                                        sb.Append(dr["EMP_NAME"].ToString().Substring(0, 150));
                                    }

                                }
                                else
                                {
                                    sb.Append(dr["EMP_NAME"].ToString().Substring(0, 150));
                                }
                            }
                            else
                            {
                                if (param.ContainsKey("CODE"))
                                {
                                    if (param["CODE"].ToString() == "HSBCS")
                                    {
                                        sb.Append(dr["EMP_NAME"].ToString().Replace("\'", " ").PadRight(150, ' '));
                                    }
                                    else
                                    {
                                        sb.Append(dr["EMP_NAME"].ToString().PadRight(150, ' '));
                                    }
                                }
                                else
                                {
                                    sb.Append(dr["EMP_NAME"].ToString().PadRight(150, ' '));
                                }
                            }

                            // PERIOD is appended without padding, so its width comes straight from
                            // the query.
                            sb.Append(dr["PERIOD"].ToString());
                            // TotalSocso becomes 14 digits with no decimal point: the whole part
                            // is zero-padded on the left to 12 and the fraction right-padded with
                            // zeros to 2. For example, "123.4" gives "000000000123" then "40".
                            // "45", which has no point, gives "000000000045" then "00".
                            string[] strSplt = dr["TotalSocso"].ToString().Trim().Split('.');
                            if (strSplt.Length == 1)
                            {
                                sb.Append(strSplt[0].PadLeft(12, '0'));
                                sb.Append("00");
                            }
                            else
                            {
                                sb.Append(strSplt[0].PadLeft(12, '0'));
                                sb.Append(strSplt[1].PadRight(2, '0'));
                            }

                            // EmploymentDate is left-padded with spaces to 8, so a blank date
                            // writes eight spaces.
                            sb.Append(dr["EmploymentDate"].ToString().PadLeft(8, ' '));

                            // PadLeft(1) only changes an empty status, which becomes a single
                            // space.
                            sb.Append(dr["SocsoStatus"].ToString().PadLeft(1, ' '));
                        }
                        else
                        {
                            // SOCSO with EIS record: the first four fields are built exactly as in
                            // the SOCSO-only record. They are followed by PERIOD, the wage, four
                            // contribution amounts and a 40-space filler.
                            if (Removepunctuation(dr["ER_SOCSO_AC_NO"].ToString(), false).Length > 12)
                            {
                                sb.Append(Removepunctuation(dr["ER_SOCSO_AC_NO"].ToString(), false).Substring(0, 12));
                            }
                            else
                            {
                                sb.Append(Removepunctuation(dr["ER_SOCSO_AC_NO"].ToString(), false).PadRight(12, ' '));
                            }

                            // Same hyphen and space stripping and the same 20-character fit as the
                            // SOCSO-only record.
                            string OEMregnum_NEW = dr["RegistrationNumber"].ToString().Trim().Replace("-", "").Replace(" ", "");
                            if (OEMregnum_NEW.Length > 20)
                            {
                                sb.Append(OEMregnum_NEW.Substring(0, 20));
                            }
                            else
                            {
                                sb.Append(OEMregnum_NEW.PadRight(20, ' '));
                            }

                            if (dr["SOCSO_ID"].ToString().Trim().Length > 12)
                            {
                                sb.Append(dr["SOCSO_ID"].ToString().Substring(0, 12));
                            }
                            else
                            {
                                sb.Append(dr["SOCSO_ID"].ToString().PadRight(12, ' '));
                            }

                            // Same 150-character name rule as the SOCSO-only record, including the
                            // apostrophe replacement when CODE is "HSBCS".
                            if (dr["EMP_NAME"].ToString().Trim().Length > 150)
                            {
                                if (param.ContainsKey("CODE"))
                                {

                                    if (param["CODE"].ToString() == "HSBCS")
                                    {
                                        sb.Append(dr["EMP_NAME"].ToString().Replace("\'", " ").Substring(0, 150));
                                    }
                                    else
                                    {
                                        sb.Append(dr["EMP_NAME"].ToString().Substring(0, 150));
                                    }

                                }
                                else
                                {
                                    sb.Append(dr["EMP_NAME"].ToString().Substring(0, 150));
                                }
                            }
                            else
                            {
                                if (param.ContainsKey("CODE"))
                                {
                                    if (param["CODE"].ToString() == "HSBCS")
                                    {
                                        sb.Append(dr["EMP_NAME"].ToString().Replace("\'", " ").PadRight(150, ' '));
                                    }
                                    else
                                    {
                                        sb.Append(dr["EMP_NAME"].ToString().PadRight(150, ' '));
                                    }


                                }
                                else
                                {
                                    sb.Append(dr["EMP_NAME"].ToString().PadRight(150, ' '));
                                }
                            }

                            sb.Append(dr["PERIOD"].ToString());

                            //SOCSO_WAGE
                            string[] WAGE_strSplt = dr["SOCSO_WAGE"].ToString().Trim().Split('.');
                            // The wage whole part is left-padded with spaces, not zeros as in
                            // TotalSocso, and the fraction is right-padded with zeros to 2. For
                            // example, "2500.5" gives eight spaces, "2500", then "50". "2500"
                            // gives the same whole part followed by "00".
                            if (WAGE_strSplt.Length == 1)
                            {
                                sb.Append(WAGE_strSplt[0].PadLeft(12, ' '));
                                sb.Append("00");
                            }
                            else
                            {
                                sb.Append(WAGE_strSplt[0].PadLeft(12, ' '));
                                sb.Append(WAGE_strSplt[1].PadRight(2, '0'));
                            }

                            //Socso ER
                            string[] ER_strSplt = dr["SOCSO_ER"].ToString().Trim().Split('.');
                            // Each contribution fills 6 characters when its whole part has at most
                            // 4 digits. A whole number other than "0" is padded to 4 and followed
                            // by "00", so "12" gives "  1200". A bare "0" is right-aligned in 6 as
                            // five spaces then "0", with no cents appended. A decimal such as
                            // "7.5" gives three spaces, "7", then "50".
                            if (ER_strSplt.Length == 1)
                            {
                                if (ER_strSplt[0] != "0")
                                {
                                    sb.Append(ER_strSplt[0].PadLeft(4, ' '));
                                    sb.Append("00");
                                }
                                else
                                {
                                    sb.Append(ER_strSplt[0].PadLeft(6, ' '));
                                }
                            }
                            else
                            {
                                sb.Append(ER_strSplt[0].PadLeft(4, ' '));
                                sb.Append(ER_strSplt[1].PadRight(2, '0'));
                            }

                            //Socso EE
                            string[] EE_strSplt = dr["SOCSO_EE"].ToString().Trim().Split('.');
                            // Same 6-character rule as SOCSO_ER, applied to SOCSO_EE.
                            if (EE_strSplt.Length == 1)
                            {
                                if (EE_strSplt[0] != "0")
                                {
                                    sb.Append(EE_strSplt[0].PadLeft(4, ' '));
                                    sb.Append("00");
                                }
                                else
                                {
                                    sb.Append(EE_strSplt[0].PadLeft(6, ' '));
                                }
                            }
                            else
                            {
                                sb.Append(EE_strSplt[0].PadLeft(4, ' '));
                                sb.Append(EE_strSplt[1].PadRight(2, '0'));
                            }

                            //Eis ER
                            string[] EIS_ER_strSplt = dr["EIS_ER"].ToString().Trim().Split('.');
                            // Same 6-character rule as SOCSO_ER, applied to EIS_ER.
                            if (EIS_ER_strSplt.Length == 1)
                            {
                                if (EIS_ER_strSplt[0] != "0")
                                {
                                    sb.Append(EIS_ER_strSplt[0].PadLeft(4, ' '));
                                    sb.Append("00");
                                }
                                else
                                {
                                    sb.Append(EIS_ER_strSplt[0].PadLeft(6, ' '));
                                }
                            }
                            else
                            {
                                sb.Append(EIS_ER_strSplt[0].PadLeft(4, ' '));
                                sb.Append(EIS_ER_strSplt[1].PadRight(2, '0'));
                            }

                            //Eis EE
                            string[] EIS_EE_strSplt = dr["EIS_EE"].ToString().Trim().Split('.');
                            // Same 6-character rule as SOCSO_ER, applied to EIS_EE.
                            if (EIS_EE_strSplt.Length == 1)
                            {
                                if (EIS_EE_strSplt[0] != "0")
                                {
                                    sb.Append(EIS_EE_strSplt[0].PadLeft(4, ' '));
                                    sb.Append("00");
                                }
                                else
                                {
                                    sb.Append(EIS_EE_strSplt[0].PadLeft(6, ' '));
                                }
                            }
                            else
                            {
                                sb.Append(EIS_EE_strSplt[0].PadLeft(4, ' '));
                                sb.Append(EIS_EE_strSplt[1].PadRight(2, '0'));
                            }

                            // Every SOCSO with EIS record ends with 40 spaces. SOCSO-only records
                            // have no filler.
                            sb.Append(string.Empty.PadLeft(40, ' '));
                        }
                    }
                }
                // The connection is closed here on success. The catch closes it on any failure
                // before rethrowing, so the caller never receives an open connection.
                dbCon.CloseConnection();

                return sb;
            }
            catch
            {
                dbCon.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Returns a DataSet with one table named "EPF", "LHDN", "IBG" or "SOCSO", plus an
        /// "IBGHeader" table when CODE is "ICBC". param must hold GenerateType and, depending on
        /// the type, CFUND_NO, FORM_E, CSOCSO_NO, CODE, IDCheck and txtRecipientReference. The
        /// dictionary is changed in place: four temporary keys are added and removed again, while
        /// CompanyIn, and IBG_BANK_GROUP for IBG, are still there after the method returns.
        /// </summary>
        public DataSet GetConnectFirstBankSubmission(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            StatutoryBAL statutoryBAL = new StatutoryBAL();
            // Stays empty for IBG, because only the other types look it up before it is added to
            // param.
            String CompanyIn = string.Empty;

            try
            {
                var dToken = MiscBAL.initsqlserverDbToken(accessTokenDB);

                dbCon = new Lorrerex.DbUtil.DbConnect();
                dbCon.IsEncrypt = accessTokenDB.IsEncrypt;
                dbCon.OpenConnection(dToken);

                DataSet dspaySlip = new DataSet();
                // GenerateType is compared case-sensitively. It selects the CompanyIn lookup, the
                // query and the output table. Any value other than "EPF", "LHDN" or "IBG" takes
                // the SOCSO path.
                string GenerateType = param["GenerateType"].ToString();

                
                
                // The key values come from GenerateType: "EPF" gives "EPF_EMP", "TOTAL_EPF_WAGE"
                // and "EPF_WAGE". These keys are added for the query helpers called below.
                // Dictionary.Add throws ArgumentException if a key is already present, so param
                // must arrive without them.
                param.Add("PAYCOD_EMP", GenerateType + "_EMP");
                param.Add("TOTAL_PAYCODE", "TOTAL_" + GenerateType + "_WAGE");
                param.Add("PAYCODE_WAGE", GenerateType + "_WAGE");
                param.Add("ZAKAT", string.Empty);

                // CompanyIn is looked up using a different param key per type: CFUND_NO for EPF,
                // FORM_E for LHDN, and CSOCSO_NO for every type except IBG, which does no lookup.
                if (GenerateType == "EPF")
                {
                    CompanyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["CFUND_NO"].ToString(), "CFUND_NO");
                }
                else if (GenerateType == "LHDN")
                {
                    CompanyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["FORM_E"].ToString(), "FORM_E");
                }
                else if (GenerateType == "IBG")
                {
                    BankSubmissionDAL bankSubmissionDAL = new BankSubmissionDAL();
                    // For IBG, the bank group is read from the first header row returned for
                    // param. If no row comes back, IBG_BANK_GROUP is not added.
                    DataTable dtIBG = bankSubmissionDAL.Get_OUTDSK_IBG_H_By_Code(dbCon, param);
                    if (!string.IsNullOrEmpty(dbCon.ErrMsg))
                    {
                        throw new Exception(dbCon.ErrMsg);
                    }
                    if (dtIBG != null && dtIBG.Rows.Count > 0)
                    {
                        param.Add("IBG_BANK_GROUP", dtIBG.Rows[0]["IBG_BANK_GROUP"].ToString().Trim());
                    }
                  

                }
                else
                {
                    CompanyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["CSOCSO_NO"].ToString(), "CSOCSO_NO");
                }

                // CompanyIn is added for the query below and is not removed afterwards, unlike the
                // four temporary keys.
                param.Add("CompanyIn", CompanyIn);

                DataTable dt = new DataTable();

                // LHDN and IBG each have their own query. EPF and every other type share
                // EPFSOCSOZAKATQuery.
                if (GenerateType == "LHDN")
                {
                    dt = LHDNQuery(param);
                }
                else if (GenerateType == "IBG")
                {
                    dt = IBGDetailsQuery(param);
                }
                else
                {
                    dt = EPFSOCSOZAKATQuery(param);
                }

                // The temporary keys are removed before ErrMsg is checked, so they are gone even
                // when the query reported an error.
                param.Remove("PAYCOD_EMP");
                param.Remove("TOTAL_PAYCODE");
                param.Remove("PAYCODE_WAGE");
                param.Remove("ZAKAT");

                // Database errors from the query step surface here, after the cleanup and before
                // any output table is built.
                if (!string.IsNullOrEmpty(dbCon.ErrMsg))
                {
                    throw new Exception(dbCon.ErrMsg);
                }

                if (GenerateType == "EPF")
                {
                    // EPF output: one row per query row, with no filtering on zero amounts.
                    DataTable epfDT = new DataTable();
                    epfDT.TableName = "EPF";
                    epfDT.Columns.Add("EPF_NO", typeof(string));
                    epfDT.Columns.Add("IC_NO", typeof(string));
                    epfDT.Columns.Add("EMP_NAME", typeof(string));
                    epfDT.Columns.Add("EMPER", typeof(double));
                    epfDT.Columns.Add("EMPEE", typeof(double));
                    epfDT.Columns.Add("EMP_NO", typeof(string));
                    epfDT.Columns.Add("EMP_SALARY", typeof(double));

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        decimal wageDecimal = 0;
                        decimal empee = 0;
                        decimal empeeVol = 0;
                        decimal emper = 0;
                        decimal emperVol = 0;

                        bool isConvert = false;

                        // A value that fails decimal.TryParse, such as a blank, counts as 0
                        // instead of failing the row.
                        isConvert = decimal.TryParse(dt.Rows[i]["EMPEE"].ToString(), out empee);
                        if (!isConvert)
                            empee = 0;

                        isConvert = decimal.TryParse(dt.Rows[i]["EMPER"].ToString(), out emper);
                        if (!isConvert)
                            emper = 0;

                        isConvert = decimal.TryParse(dt.Rows[i]["WAGE"].ToString(), out wageDecimal);
                        if (!isConvert)
                            wageDecimal = 0;


                        // Voluntary amounts are read only when chkIncludeVoluntary exists and
                        // parses as true. bool.Parse throws FormatException for any text other
                        // than true or false, which aborts the whole call. Otherwise empeeVol and
                        // emperVol stay 0, so EMPER and EMPEE carry only the amounts from the
                        // EMPER and EMPEE columns.
                        if (param.ContainsKey("chkIncludeVoluntary"))
                        {
                            if (bool.Parse(param["chkIncludeVoluntary"].ToString()))
                            {
                                isConvert = decimal.TryParse(dt.Rows[i]["EPFVOLEMPEE"].ToString(), out empeeVol);
                                if (!isConvert)
                                    empeeVol = 0;

                                isConvert = decimal.TryParse(dt.Rows[i]["EPFVOLEMPER"].ToString(), out emperVol);
                                if (!isConvert)
                                    emperVol = 0;
                            }
                        }

                       
                        DataRow dr = epfDT.NewRow();
                        // A blank EPF account number becomes "000000000". Any other value is
                        // passed through GetNumericOnly.
                        dr["EPF_NO"] = (string.IsNullOrEmpty(dt.Rows[i]["EMPLOYEE_EPF_AC_NO"].ToString().Trim()) ? "000000000" : GetNumericOnly(dt.Rows[i]["EMPLOYEE_EPF_AC_NO"].ToString().Trim()));
                        dr["IC_NO"] = GetIDFromGenerateTypeAndRelatedItem("EPF", dt, i, "");
                        dr["EMP_NAME"] = dt.Rows[i]["EMP_NAME"].ToString().Trim();
                        // The two shares are summed. For example, EMPER 110.00 plus EPFVOLEMPER
                        // 20.00 gives 130.00. The decimal result is stored in a double-typed
                        // column.
                        dr["EMPER"] = emper + emperVol;
                        dr["EMPEE"] = empee + empeeVol;
                        dr["EMP_NO"] = dt.Rows[i]["EMPCODE"].ToString().Trim();
                        dr["EMP_SALARY"] = wageDecimal;

                        epfDT.Rows.Add(dr);
                    }

                    // The filled table goes into the DataSet. dt, the raw query result, is not
                    // used again after its rows are copied.
                    dspaySlip.Tables.Add(epfDT);
                    epfDT.Dispose();
                    dt.Dispose();
                }
                else if (GenerateType == "LHDN")
                {
                    // LHDN output: one row per query row, with the tax reference split into number
                    // and wife code.
                    DataTable lhdnDT = new DataTable();
                    lhdnDT.TableName = "LHDN";
                    lhdnDT.Columns.Add("EMP_TAX_NO", typeof(string));
                    lhdnDT.Columns.Add("EMP_WIFE_CODE", typeof(int));
                    lhdnDT.Columns.Add("EMP_NAME", typeof(string));
                    lhdnDT.Columns.Add("NEW_IC", typeof(string));
                    lhdnDT.Columns.Add("OLD_IC", typeof(string));
                    lhdnDT.Columns.Add("PASS_NO", typeof(string));
                    lhdnDT.Columns.Add("COUNTRY_CODE", typeof(string));
                    lhdnDT.Columns.Add("PCB_AMT", typeof(double));
                    lhdnDT.Columns.Add("CP38_AMT", typeof(double));
                    lhdnDT.Columns.Add("EMP_NO", typeof(string));

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        decimal sumPCB = 0;
                        decimal sumCP38 = 0;

                        bool isConvert = false;                        
                        // IS_EA_OLD chooses which identity column is filled. "1" fills NEW_IC, "2"
                        // fills OLD_IC and "3" fills PASS_NO, and the other two stay empty. Any
                        // other value leaves all three empty.
                        string type = dt.Rows[i]["IS_EA_OLD"].ToString().Trim();

                        // Unparseable PCB or CP38 sums count as 0.
                        isConvert = decimal.TryParse(dt.Rows[i]["SumPCB"].ToString(), out sumPCB);
                        if (!isConvert)
                            sumPCB = 0;

                        isConvert = decimal.TryParse(dt.Rows[i]["SumCP38"].ToString(), out sumCP38);
                        if (!isConvert)
                            sumCP38 = 0;


                        DataRow dr = lhdnDT.NewRow();

                        int taxWife = 0;
                        // The last digit of the tax reference is taken as EMP_WIFE_CODE. The
                        // remaining digits are kept as the rightmost 10 and zero-padded to 10. For
                        // example, "SG 12345678-1" gives wife code 1 and "0012345678". A blank
                        // reference, or one with no digits, gives "0" with
                        // wife code 0.
                        string taxAC = dt.Rows[i]["INCOME_TAX_AC_NO"].ToString().Trim();
                        if (!string.IsNullOrEmpty(GetNumericOnly(taxAC)))
                        {
                            string numOnly = GetNumericOnly(taxAC);
                            taxWife = System.Convert.ToInt32(numOnly.Substring(numOnly.Length - 1));
                            numOnly = numOnly.Substring(0, numOnly.Length - 1);
                            if (numOnly.Length > 10)
                            {
                                numOnly = numOnly.Substring(numOnly.Length - 10);
                            }
                            numOnly = numOnly.PadLeft(10, '0');

                            taxAC = numOnly;
                        }
                        else
                        {
                            taxAC = "0";
                        }

                        dr["EMP_TAX_NO"] = taxAC;

                        dr["EMP_WIFE_CODE"] = taxWife;
                        dr["EMP_NAME"] = dt.Rows[i]["EMP_NAME"].ToString().Trim();
                        // Only NEW_IC is also passed through GetNumericOnly. OLD_IC and PASS_NO
                        // are used as GetIDFromGenerateTypeAndRelatedItem returns them.
                        dr["NEW_IC"] = (type == "1" ? GetNumericOnly(GetIDFromGenerateTypeAndRelatedItem("LHDN", dt, i, "NEW_IC")) : "");
                        dr["OLD_IC"] = (type == "2" ? GetIDFromGenerateTypeAndRelatedItem("LHDN", dt, i, "OLD_IC") : "");
                        dr["PASS_NO"] = (type == "3" ? GetIDFromGenerateTypeAndRelatedItem("LHDN", dt, i, "PASSPORT_NO") : "");
                        dr["COUNTRY_CODE"] = dt.Rows[i]["NATIONAL_CODE"].ToString().Trim();
                        // Math.Abs makes both amounts positive, so a sum of -150.00 is written as
                        // 150.00.
                        dr["PCB_AMT"] = Math.Abs(sumPCB);
                        dr["CP38_AMT"] = Math.Abs(sumCP38);
                        dr["EMP_NO"] = dt.Rows[i]["EMP_NO"].ToString().Trim();


                        lhdnDT.Rows.Add(dr);
                    }

                    dspaySlip.Tables.Add(lhdnDT);
                    lhdnDT.Dispose();
                    dt.Dispose();
                }
                else if (GenerateType == "IBG")
                {
                    // Both tables are created up front. IBGHeader gets columns, a row and a place
                    // in the DataSet only when CODE is "ICBC".
                    DataTable IBGDT = new DataTable();
                    IBGDT.TableName = "IBG";

                    DataTable IBGHeaderDT = new DataTable();
                    IBGHeaderDT.TableName = "IBGHeader";

                    // Any CODE other than "ICBC" uses this layout. param must contain CODE, or the
                    // Dictionary indexer throws KeyNotFoundException.
                    if (param["CODE"].ToString() != "ICBC")
                    {

                        IBGDT.Columns.Add("PAY_MODE", typeof(string));
                        IBGDT.Columns.Add("B_BANK_CODE", typeof(string));
                        IBGDT.Columns.Add("B_ROUTE_CODE", typeof(string));
                        IBGDT.Columns.Add("B_ACC_NO", typeof(string));
                        IBGDT.Columns.Add("B_NAME", typeof(string));
                        IBGDT.Columns.Add("CURR", typeof(string));
                        IBGDT.Columns.Add("AMT", typeof(double));
                        IBGDT.Columns.Add("R_REF", typeof(string));
                        IBGDT.Columns.Add("PAY_DETAILS", typeof(string));
                        IBGDT.Columns.Add("IS_ID_VALD", typeof(string));
                        IBGDT.Columns.Add("VALD_ID_TYPE", typeof(string));
                        IBGDT.Columns.Add("VALD_ID_VAL", typeof(string));
                        IBGDT.Columns.Add("TRANS_TYPE", typeof(string));
                        IBGDT.Columns.Add("TRANS_CODE", typeof(string));
                        IBGDT.Columns.Add("PURP_OF_TRANS", typeof(string));
                        IBGDT.Columns.Add("EMAIL", typeof(string));
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            decimal nettWage = 0;

                            bool isConvert = false;

                            // Only the exact value "Y" in IDCheck fills the two ID validation
                            // columns. Any other value leaves them empty.
                            string isIDValid = param["IDCheck"].ToString().Trim();
                            string id_no = dt.Rows[i]["BENEFICIARY_NO"].ToString().Trim();
                            string id_type = dt.Rows[i]["ID_TYPE"].ToString().Trim();
                            string isBankOld = dt.Rows[i]["IS_BNK_OLD"].ToString().Trim();

                            // A NETT_WAGE that fails to parse is written as 0.
                            isConvert = decimal.TryParse(dt.Rows[i]["NETT_WAGE"].ToString(), out nettWage);
                            if (!isConvert)
                                nettWage = 0;

                            DataRow dr = IBGDT.NewRow();

                            // The trimmed BANK_ID is used twice: passed to
                            // ReturnPaymentModeBasedOnBankID for PAY_MODE, and stored as is in
                            // B_BANK_CODE.
                            dr["PAY_MODE"] = ReturnPaymentModeBasedOnBankID(dt.Rows[i]["BANK_ID"].ToString().Trim());
                            dr["B_BANK_CODE"] = dt.Rows[i]["BANK_ID"].ToString().Trim();
                            dr["B_ROUTE_CODE"] = dt.Rows[i]["IBG_ROUTE_CODE"].ToString().Trim();
                            dr["B_ACC_NO"] = dt.Rows[i]["BANK_AC_NO"].ToString().Trim();
                            dr["B_NAME"] = dt.Rows[i]["EMP_NAME"].ToString().Trim();
                            // Currency is fixed to MYR. The recipient reference is the same param
                            // value on every row.
                            dr["CURR"] = "MYR";
                            dr["AMT"] = nettWage;
                            dr["R_REF"] = param["txtRecipientReference"].ToString().Trim();
                            dr["PAY_DETAILS"] = string.Empty;
                            dr["IS_ID_VALD"] = isIDValid;
                            // When IDCheck is "Y" and ID_TYPE is non-empty, ID_TYPE goes to
                            // ReturnTypeBasedOnIdType and BENEFICIARY_NO is used as the value.
                            // When ID_TYPE is blank, IS_BNK_OLD goes to ReturnTypeBasedOnIdType
                            // instead, and the value comes from ReturnIDValBasedOnIdType, which
                            // also receives the table and row index.
                            dr["VALD_ID_TYPE"] = isIDValid == "Y" ? (!string.IsNullOrEmpty(id_type) ? ReturnTypeBasedOnIdType(id_type) : ReturnTypeBasedOnIdType(isBankOld)) : string.Empty;
                            dr["VALD_ID_VAL"] = isIDValid == "Y" ? (!string.IsNullOrEmpty(id_type) ? id_no : ReturnIDValBasedOnIdType(id_no, isBankOld, dt, i)) : string.Empty;
                            dr["TRANS_TYPE"] = string.Empty;
                            dr["TRANS_CODE"] = string.Empty;
                            dr["PURP_OF_TRANS"] = string.Empty;
                            dr["EMAIL"] = dt.Rows[i]["EMAIL_AC_NO"].ToString().Trim();


                            IBGDT.Rows.Add(dr);
                        }
                    }
                    else if (param["CODE"].ToString() == "ICBC")
                    {
                        // Running total of the parsed net wages, used only for the header row.
                        decimal overall_nettwages = 0;


                        // ICBC output is a one-row header table plus a detail table with its own
                        // column set.
                        IBGHeaderDT.Columns.Add("VersionNo", typeof(string));
                        IBGHeaderDT.Columns.Add("TotalCount", typeof(string));
                        IBGHeaderDT.Columns.Add("TotalAmount", typeof(string));
                        IBGHeaderDT.Columns.Add("Currency", typeof(string));
                        IBGHeaderDT.Columns.Add("Location", typeof(string));
                        IBGDT.Columns.Add("RowNo", typeof(string));
                        IBGDT.Columns.Add("EMP_NAME", typeof(string));
                        IBGDT.Columns.Add("COUNTRY", typeof(string));
                        IBGDT.Columns.Add("ADDR3", typeof(string));
                        IBGDT.Columns.Add("RECIPIENT_ACC", typeof(string));
                        IBGDT.Columns.Add("AMOUNT", typeof(double));
                        IBGDT.Columns.Add("PAYMENT_TYPE", typeof(string));
                        IBGDT.Columns.Add("RECEIVING_BANK", typeof(string));
                        IBGDT.Columns.Add("CONTACT_NO", typeof(string));
                        IBGDT.Columns.Add("EMAIL", typeof(string));
                        IBGDT.Columns.Add("REF_NO", typeof(string));
                        IBGDT.Columns.Add("OTHER_PAYMENT_DETAIL", typeof(string));
                        IBGDT.Columns.Add("RECIPIENT_ID_TYPE", typeof(string));
                        IBGDT.Columns.Add("RECIPIENT_ID_NO", typeof(string));

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            decimal nettWage = 0;

                            bool isConvert = false;

                            string isIDValid = param["IDCheck"].ToString().Trim();
                            string id_no = dt.Rows[i]["BENEFICIARY_NO"].ToString().Trim();
                            string id_type = dt.Rows[i]["ID_TYPE"].ToString().Trim();
                            string isBankOld = dt.Rows[i]["IS_BNK_OLD"].ToString().Trim();

                            isConvert = decimal.TryParse(dt.Rows[i]["NETT_WAGE"].ToString(), out nettWage);
                            if (!isConvert)
                                nettWage = 0;

                            DataRow dr = IBGDT.NewRow();
                            dr["RowNo"] = dt.Rows[i]["RowNo"].ToString().Trim();
                            dr["EMP_NAME"] = dt.Rows[i]["EMP_NAME"].ToString().Trim();
                            dr["COUNTRY"] = "Malaysia";
                            dr["ADDR3"] = dt.Rows[i]["ADDR3"].ToString().Trim();
                            // Only the digits 0-9 are kept, so "12-345 678" becomes "12345678".
                            // The same filter is applied to MOBILE_PHONE.
                            dr["RECIPIENT_ACC"] = Regex.Replace(dt.Rows[i]["BANK_AC_NO"].ToString().Trim(), "[^0-9]", "");
                            dr["AMOUNT"] = nettWage;
                            dr["PAYMENT_TYPE"] = "1, Funds Transfer";
                            // RECEIVING_BANK joins the bank name and route code with a comma and a
                            // space.
                            dr["RECEIVING_BANK"] = dt.Rows[i]["BANKNAME"].ToString().Trim() + ", " + dt.Rows[i]["IBG_ROUTE_CODE"].ToString().Trim();
                            dr["CONTACT_NO"] = Regex.Replace(dt.Rows[i]["MOBILE_PHONE"].ToString().Trim(), "[^0-9]", ""); ;
                            dr["EMAIL"] = dt.Rows[i]["EMAIL_AC_NO"].ToString().Trim();
                            // REF_NO repeats the RowNo value from the query.
                            dr["REF_NO"] = dt.Rows[i]["RowNo"].ToString().Trim();
                            dr["OTHER_PAYMENT_DETAIL"] = param["txtRecipientReference"].ToString().Trim();
                            // Same branch on ID_TYPE as the other layout, but CODE is passed to
                            // ReturnTypeBasedOnIdType. The ID number keeps only ASCII letters and
                            // digits, so "A1-23 4" becomes "A1234".
                            dr["RECIPIENT_ID_TYPE"] = isIDValid == "Y" ? (!string.IsNullOrEmpty(id_type) ? ReturnTypeBasedOnIdType(id_type, param["CODE"].ToString().Trim()) : ReturnTypeBasedOnIdType(isBankOld, param["CODE"].ToString().Trim())) : string.Empty;
                            dr["RECIPIENT_ID_NO"] = isIDValid == "Y" ? (!string.IsNullOrEmpty(id_type) ? Regex.Replace(id_no, "[^A-Za-z0-9]", "") : Regex.Replace(ReturnIDValBasedOnIdType(id_no, isBankOld, dt, i), "[^A-Za-z0-9]", "")) : string.Empty;

                            // Rows whose wage failed to parse add 0 to the total but still count
                            // toward TotalCount.
                            overall_nettwages += nettWage;
                            IBGDT.Rows.Add(dr);
                        }

                        // TotalCount is the number of query rows, and TotalAmount is the sum of
                        // their parsed NETT_WAGE. Both are stored as text in string columns. For
                        // example, rows of 1000.00, 2500.50 and a blank wage give TotalCount 3 and
                        // TotalAmount 3500.50.
                        DataRow dr2 = IBGHeaderDT.NewRow();
                        dr2["VersionNo"] = "2.1";
                        dr2["TotalCount"] = dt.Rows.Count;
                        dr2["TotalAmount"] = overall_nettwages;
                        dr2["Currency"] = "MYR";
                        dr2["Location"] = "中国工商银行（马来西亚）有限公司,0129";
                        IBGHeaderDT.Rows.Add(dr2);

                    }                

                    // The detail table is always added. The header is added only for ICBC, the
                    // only case in which it was filled.
                    dspaySlip.Tables.Add(IBGDT);

                    if (param["CODE"].ToString() == "ICBC")
                    {
                        dspaySlip.Tables.Add(IBGHeaderDT);
                    }

                    IBGDT.Dispose();

                    if (param["CODE"].ToString() == "ICBC")
                    {
                        IBGHeaderDT.Dispose();
                    }

                    dt.Dispose();
                }
                else
                {
                    // Every other GenerateType, such as "SOCSO" or "EIS", builds a table named
                    // "SOCSO".
                    DataTable dtEPF_STUT = new DataTable();
                    dtEPF_STUT.TableName = "SOCSO";

                    dtEPF_STUT.Columns.Add("SOCSO_NO", typeof(string));
                    dtEPF_STUT.Columns.Add("IC_NO", typeof(string));
                    dtEPF_STUT.Columns.Add("EMP_NAME", typeof(string));
                    dtEPF_STUT.Columns.Add("CONT_AMT", typeof(double));

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // A row is dropped only when EMPEE and EMPER are both the exact text "0".
                        // Because the test compares text, "0.00" in either column keeps the row.
                        if (dt.Rows[i]["EMPEE"].ToString() != "0" || dt.Rows[i]["EMPER"].ToString() != "0")
                        {

                            decimal empee = 0;
                            decimal emper = 0;

                            bool isConvert = false;

                            isConvert = decimal.TryParse(dt.Rows[i]["EMPEE"].ToString(), out empee);
                            if (!isConvert)
                                empee = 0;

                            isConvert = decimal.TryParse(dt.Rows[i]["EMPER"].ToString(), out emper);
                            if (!isConvert)
                                emper = 0;


                            DataRow dr = dtEPF_STUT.NewRow();

                            string numOnly = Removepunctuation(dt.Rows[i]["EMPLOYEE_SOCSO_AC_NO"].ToString(),true);
                            string numOnly2 = dt.Rows[i]["SOCSO_OLD"].ToString().Trim();

                            // For GenerateType "SOCSO", SOCSO_NO is left empty when SOCSO_OLD is
                            // "W" or "3". For any other type in this branch, the cleaned
                            // EMPLOYEE_SOCSO_AC_NO is always used.
                            dr["SOCSO_NO"] = GenerateType == "SOCSO" ? ( (numOnly2 == "W" || numOnly2 == "3") ? string.Empty : numOnly) : numOnly;
                            // The ID lookup uses the key "SOCSO" only when GenerateType is
                            // "SOCSO". Every other value reaching this branch uses "EIS".
                            dr["IC_NO"] = GenerateType == "SOCSO" ? GetIDFromGenerateTypeAndRelatedItem("SOCSO", dt, i, "") : GetIDFromGenerateTypeAndRelatedItem("EIS", dt, i, "");
                            dr["EMP_NAME"] = dt.Rows[i]["EMP_NAME"].ToString().Trim();
                            // CONT_AMT is the sum of both shares. For example, EMPEE 9.75 and
                            // EMPER 34.15 give 43.90.
                            dr["CONT_AMT"] = empee + emper;

                            dtEPF_STUT.Rows.Add(dr);
                        }
                    }

                    dspaySlip.Tables.Add(dtEPF_STUT);
                    dtEPF_STUT.Dispose();
                    dt.Dispose();

                }

                // Closed on success only after every table has been added, since all output is
                // built from in-memory tables.
                dbCon.CloseConnection();

                return dspaySlip;
            }
            catch (Exception ex)
            {
                // The connection is closed before the exception is rethrown, so a failure at any
                // step after the open does not leave it open.
                dbCon.CloseConnection();
                throw ex;
            }
        }
    }
}
