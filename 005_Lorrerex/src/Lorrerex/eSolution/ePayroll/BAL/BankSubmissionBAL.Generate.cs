/*
 * Builds the text of a bank or statutory submission file from format rows held in the database.
 * Generate opens the shared zo connection, loads the rows for the requested code with a query
 * chosen by GenerateType, and hands them to one Generate* method per file type. That method writes
 * header, batch header, detail and footer sections in a fixed order into one StringBuilder through
 * the Process* helpers. A section that fails leaves text beginning with "error" in the builder,
 * and each Generate* method then stops and returns that text instead of a finished file. Several
 * steps add keys to param that later sections read, so the dictionary must not already hold them.
 */
using DataAccess;
using ObjectLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Timers;
using System.Web;
using System.Web.Script.Serialization;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Ionic.Zip;
using System.Xml.Linq;
using System.Data.SqlClient;
using Lorrerex.Misc;
using Renci.SshNet;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class BankSubmissionBAL:BaseBAL,IBankSubmissionBAL
    {

        /// <summary>
        /// Entry point. param must hold at least "GenerateType" and "CODE", plus the company number
        /// key that the chosen case reads. The result is either the finished file text or a builder
        /// starting with "error"; database failures and an empty row set are thrown instead. An
        /// unrecognised GenerateType still opens and closes the connection and returns an empty
        /// builder.
        /// </summary>
        public StringBuilder Generate(Dictionary<string, object> param, Object[] objList, AccessTokenDB accessTokenDB)
        {
            try
            {
                // The token is built from accessTokenDB, and IsEncrypt is copied onto the new
                // connection before OpenConnection, so the connection is configured before it
                // opens.
                DbToken token = MiscBAL.initsqlserverDbToken(accessTokenDB);
                
                // zo is a class field, not a local, so the DAL calls below and the catch block
                // work on this same connection object.
                zo = new DbUtil.DbConnect();
               
                zo.IsEncrypt = accessTokenDB.IsEncrypt;


                zo.OpenConnection(token);
                BankSubmissionDAL _bankSubDAL = new BankSubmissionDAL();
                DataTable dtOutDD = new DataTable();

                // Only IBG and MULTICURRENCY have their own queries. Every other type, including
                // LHDN, EPF and CP39A, reads through OUT_D_D_Get_By_CODE.
                if (param["GenerateType"].ToString() == "IBG")
                {
                    dtOutDD = _bankSubDAL.OUTDSK_IBG_D_Get_By_CODE(zo, param);
                    // The DAL reports failure through zo.ErrMsg rather than by throwing, so each
                    // branch turns a non-empty message into an exception that the catch below
                    // rethrows after closing the connection.
                    if (!string.IsNullOrEmpty(zo.ErrMsg))
                    {
                        throw new System.Exception(zo.ErrMsg);
                    }
                }
                else if (param["GenerateType"].ToString() == "MULTICURRENCY")
                {
                    dtOutDD = _bankSubDAL.OUTDSK_D_Get_By_CODE(zo, param);
                    if (!string.IsNullOrEmpty(zo.ErrMsg))
                    {
                        throw new System.Exception(zo.ErrMsg);
                    }
                }
                else
                {
                    dtOutDD = _bankSubDAL.OUT_D_D_Get_By_CODE(zo, param);
                    if (!string.IsNullOrEmpty(zo.ErrMsg))
                    {
                        throw new System.Exception(zo.ErrMsg);
                    }
                }


                // The error names the OUT_D_D table and param["CODE"] for every query branch, even
                // when the rows came from the IBG or MULTICURRENCY query.
                if (dtOutDD.Rows.Count == 0)
                {
                    throw new System.Exception("There is no data in OUT_D_D table for this Code : \"" + param["CODE"].ToString() + "\"");
                }

                StringBuilder ret = new StringBuilder();

                StatutoryBAL statutoryBAL = new StatutoryBAL();
                string companyIn = string.Empty;

                // Each case passes the same ret builder into its Generate* method and takes the
                // builder that method returns.
                switch (param["GenerateType"].ToString())
                {
                    case "LHDN":
                        companyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["FORM_E"].ToString(), "FORM_E");
                        // Dictionary.Add throws if "CompanyIn" is already present, so the same
                        // param dictionary cannot be reused for a second call that reaches one of
                        // these cases.
                        param.Add("CompanyIn", companyIn);
                        ret = GenerateLHDN(param, dtOutDD, ret);
                        break;
                    case "EPF":
                        companyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["CFUND_NO"].ToString(), "CFUND_NO");
                        param.Add("CompanyIn", companyIn);
                        ret = GenerateEPF(param, dtOutDD, ret);
                        break;
                    case "SOCSO":
                        companyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["CSOCSO_NO"].ToString(), "CSOCSO_NO");
                        param.Add("CompanyIn", companyIn);
                        ret = GenerateSOCSO(param, dtOutDD, ret);
                        break;
                    case "EIS":
                        // EIS looks up the company by the CSOCSO_NO value, the same key SOCSO and
                        // EONS use.
                        companyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["CSOCSO_NO"].ToString(), "CSOCSO_NO");
                        param.Add("CompanyIn", companyIn);
                        ret = GenerateEIS(param, dtOutDD, ret);
                        break;
                    case "ZAKAT":
                        companyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["CZAKAT_NO"].ToString(), "CZAKAT_NO");
                        param.Add("CompanyIn", companyIn);
                        ret = GenerateZAKAT(param, dtOutDD, ret);
                        break;
                    // These three e-form types share one generator, and it is the only one that
                    // receives objList.
                    case "EFormMaklumatDisketteMajikan":
                    case "EFormMaklumatDiskettePekerja":
                    case "EFormMaklumatFillingPekerj":
                        ret = GenerateEFormDiskette(param, dtOutDD, ret, objList);
                        break;
                    case "IBG":
                        ret = GenerateIBG(param, dtOutDD, ret);
                        break;
                    case "EONS":
                        companyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["CSOCSO_NO"].ToString(), "CSOCSO_NO");
                        param.Add("CompanyIn", companyIn);
                        ret = GenerateEONS(param, dtOutDD, ret);
                        break;
                    // The CP39A type is handled by GenerateCP29A, which computes header totals
                    // before writing.
                    case "CP39A":
                        ret = GenerateCP29A(param, dtOutDD, ret);
                        break;
                    case "MULTICURRENCY":
                        ret = GenerateMULTICURRENCY(param, dtOutDD, ret);
                        break;
                    case "PTPTN":
                        ret = GeneratePTPTN(param, dtOutDD, ret);
                        break;
                    // No generator runs for an unknown type, so the empty builder created above is
                    // returned.
                    default:
                        break;
                }
                // The connection is closed on both the normal and the exception path. Errors
                // reported as "error" text in the builder take the normal path and are not thrown.
                zo.CloseConnection();
                return ret;
            }
            catch
            {
                // throw without an operand rethrows the original exception with its stack trace
                // after the connection is released.
                zo.CloseConnection();
                throw;
            }
        }

        #region Generate Functions

        /// <summary>
        /// Header, detail and footer are written back to back. Unlike most generators, no line
        /// break is added between sections here.
        /// </summary>
        private StringBuilder GeneratePTPTN(Dictionary<string, object> param, DataTable dtOutDD, StringBuilder sb)
        {
            sb = ProcessHeader(param, dtOutDD, sb);

            // Same guard after every section in this file: a non-empty builder whose first five
            // characters are "error" means a helper failed. The partial output is returned as is,
            // and the later sections are skipped.
            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            sb = ProcessDetailPTPTN(param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            sb = ProcessFooter(param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            return sb;

        }

        private StringBuilder GenerateLHDN(Dictionary<string, object> param, DataTable dtOutDD, StringBuilder sb)
        {
            // EONL and HLBBL files have no header line, so their output starts directly with the
            // detail records.
            if (param["CODE"].ToString() != "EONL" && param["CODE"].ToString() != "HLBBL")
            {

                sb = ProcessHeader(param, dtOutDD, sb);

                if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
                {
                    return sb;
                }

                // For RHBBL the last character of the header output is dropped before the line
                // break. This assumes the header wrote at least one character.
                if (param["CODE"].ToString() == "RHBBL")
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                sb.Append(Environment.NewLine);
            }
            sb = ProcessDetailLHDN(param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            sb = ProcessFooter(param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            // RHBBL also drops the final character of the whole buffer after the footer, so the
            // file does not end with whatever the footer's last character was.
            if (param["CODE"].ToString() == "RHBBL")
            {
                sb.Remove(sb.Length - 1, 1);
            }

            return sb;
        }

        /// <summary>
        /// Order: header, line break, an optional batch header for UEPI, RHB or ALLIANT, then
        /// detail and footer. For RHBBT the last character is trimmed after both the header and the
        /// footer.
        /// </summary>
        private StringBuilder GenerateEPF(Dictionary<string, object> param, DataTable dtOutDD, StringBuilder sb)
        {
            sb = ProcessHeader(param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }
            if (param["CODE"].ToString() == "RHBBT")
            {
                sb.Remove(sb.Length - 1, 1);
            }
            sb.Append(Environment.NewLine);
            // UEPI is tested in its own if while RHB and ALLIANT share an if/else chain. Each code
            // matches at most one of them, so at most one batch header is written.
            if (param["CODE"].ToString() == "UEPI")
            {
                sb = ProcessBatchHeader(param, dtOutDD, sb);

                if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
                {
                    return sb;
                }

                sb.Append(Environment.NewLine);
            }
            if (param["CODE"].ToString() == "RHB")
            {
                sb = ProcessBatchHeader(param, dtOutDD, sb);

                if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().StartsWith("error"))
                {
                    return sb;
                }

                sb.Append(Environment.NewLine);
            }
            else if(param["CODE"].ToString() == "ALLIANT")
            {
                sb = ProcessBatchHeader(param, dtOutDD, sb);

                if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
                {
                    return sb;
                }

                sb.Append(Environment.NewLine);
            }

            // param is passed by ref, so whichever dictionary the detail step leaves in param is
            // the one ProcessFooter reads next.
            sb = ProcessDetailEPF(ref param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().StartsWith("error"))
            {
                return sb;
            }

            sb = ProcessFooter(param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            if (param["CODE"].ToString() == "RHBBT")
            {
                sb.Remove(sb.Length - 1, 1);
            }

            return sb;
        }

        /// <summary>
        /// Writes header, an optional line break, then detail and footer. RHBBS trims the last
        /// header character the same way RHBBT does for EPF.
        /// </summary>
        private StringBuilder GenerateSOCSO(Dictionary<string, object> param, DataTable dtOutDD, StringBuilder sb)
        {
            sb = ProcessHeader(param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }
            if (param["CODE"].ToString() == "RHBBS")
            {
                sb.Remove(sb.Length - 1, 1);
            }

            // For CIMBS, CIMB2S, RHBS and AMBS no line break follows the header, so the first
            // detail record continues on the header's line unless the helpers write their own
            // breaks.
            if (param["CODE"].ToString() == "CIMBS" || param["CODE"].ToString() == "CIMB2S" || param["CODE"].ToString() == "RHBS" || param["CODE"].ToString() == "AMBS")
            {
            }
            else
            {
                sb.Append(Environment.NewLine);
            }

            sb = ProcessDetailSOCSO(ref param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            sb = ProcessFooter(param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            return sb;
        }

        private StringBuilder GenerateEIS(Dictionary<string, object> param, DataTable dtOutDD, StringBuilder sb)
        {
            sb = ProcessHeader(param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            // The line break is skipped only when the header wrote nothing and the code is one of
            // the four listed. For example, CIMB2E with an empty header gets no break, but CIMB2E
            // with a header still gets one.
            if (sb.Length == 0 && (param["CODE"].ToString() == "CIMB2S" || param["CODE"].ToString() == "CIMB2E" || param["CODE"].ToString() == "RHBE" || param["CODE"].ToString() == "AMBE"))
            {
            }
            else
            {
                sb.Append(Environment.NewLine);
            }

            sb = ProcessDetailEIS(ref param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            sb = ProcessFooter(param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            return sb;
        }

        /// <summary>
        /// Always writes header, line break, detail, footer, with no code-specific trimming.
        /// </summary>
        private StringBuilder GenerateZAKAT(Dictionary<string, object> param, DataTable dtOutDD, StringBuilder sb)
        {
            sb = ProcessHeader(param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            sb.Append(Environment.NewLine);

            sb = ProcessDetailZAKAT(ref param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            sb = ProcessFooter(param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            return sb;
        }

        private StringBuilder GenerateEFormDiskette(Dictionary<string, object> param, DataTable dtOutDD, StringBuilder sb, object[] objList)
        {
            sb = ProcessHeader(param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            sb.Append(Environment.NewLine);

            // objList from Generate reaches only this detail step. The header and footer see just
            // param and the format rows.
            sb = ProcessDetailEFormDiskette(ref param, dtOutDD, sb, objList);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            sb = ProcessFooter(param, dtOutDD, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            return sb;
        }

        /// <summary>
        /// Builds the section sequence from code-specific switches: file control header, header,
        /// batch header, detail and footer. A placeholder total is substituted at the end.
        /// </summary>
        private StringBuilder GenerateIBG(Dictionary<string, object> param, DataTable dtFormat, StringBuilder sb)
        {

            // UOB and UOB_UIEI start with an extra file control header taken from the format rows
            // whose type column begins with "A".
            if (param["CODE"].ToString() == "UOB" || param["CODE"].ToString() == "UOB_UIEI")
            {
                sb = ProcessFileControlHeader(param, dtFormat, sb);

                if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
                {
                    return sb;
                }

                sb.Append(Environment.NewLine);
            }
            
            // These five codes get no header section at all.
            if (param["CODE"].ToString() != "DEUCSV67" && param["CODE"].ToString() != "DEUCSV8"  && param["CODE"].ToString() != "DEUCSV8VAL" && param["CODE"].ToString() != "CITIBANK" && param["CODE"].ToString() != "CITIBNK2")
            {
                sb = ProcessHeader(param, dtFormat, sb);

                if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
                {
                    return sb;
                }
                // ALLIANBZ writes its header without a following line break.
                if (param["CODE"].ToString() != "ALLIANBZ")
                {
                    sb.Append(Environment.NewLine);
                }
            }

            // HSBC is the only IBG code with a batch header. It sits between the header and the
            // detail records.
            if (param["CODE"].ToString() == "HSBC")
            {
                sb = ProcessBatchHeader(param, dtFormat, sb);
                if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
                {
                    return sb;
                }
                sb.Append(Environment.NewLine);
            }

            sb = ProcessDetailIBG(ref param, dtFormat, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            // DEUCSV67 is the only IBG code without a footer, and it also has no header, so its
            // file is the detail records alone.
            if (param["CODE"].ToString() != "DEUCSV67")
            {
                sb = ProcessFooter(param, dtFormat, sb);

                if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
                {
                    return sb;
                }
            }

            // This must run after every section is written. StringBuilder.Replace swaps every
            // 15-character run of X anywhere in the buffer for sumType1 plus sumType2, formatted
            // through Padding with "L", '0' and width 15. sumType1 and sumType2 are class fields
            // read here once all sections are written.
            if (param["CODE"].ToString() == "UOB" || param["CODE"].ToString() == "UOB_UIEI")
            {
                sb.Replace("XXXXXXXXXXXXXXX", Padding((sumType1 + sumType2).ToString(), "L", '0', 15));
            }

            return sb;
        }

        /// <summary>
        /// EONS files have no header. Only the detail and footer sections are written.
        /// </summary>
        private StringBuilder GenerateEONS(Dictionary<string, object> param, DataTable dtFormat, StringBuilder sb)
        {
            sb = ProcessDetailEONS(ref param, dtFormat, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            sb = ProcessFooter(param, dtFormat, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            return sb;
        }

        /// <summary>
        /// Computes three totals into param before the header is written, because the header
        /// formulas read them. No footer is written for this type.
        /// </summary>
        private StringBuilder GenerateCP29A(Dictionary<string, object> param, DataTable dtFormat, StringBuilder sb)
        {
            DataTable dtCP39AHeaderAmountQuery = CP39AHeaderAmountQuery(param);
                DataTable dtCP39AHeaderCP38AistQuery = CP39AHeaderCP38AmountQuery(param);

            if (dtCP39AHeaderAmountQuery.Rows.Count > 0)
            {
                // Compute returns the sum of SUM_OF_AMOUNT over all rows. It is stored as a
                // positive whole number of cents, for example a sum of -1234.56 becomes 123456.
                // With no rows, 0 is stored.
                Object sumOfAmount = dtCP39AHeaderAmountQuery.Compute("Sum(SUM_OF_AMOUNT)", "");
                param.Add("SUMOFAMOUNT", Math.Abs(Convert.ToDecimal(sumOfAmount) * 100));
            }
            else
            {
                param.Add("SUMOFAMOUNT", 0);
            }

            // PCBCount is the number of rows from the first query, not a sum. Like the other keys,
            // Dictionary.Add throws if param already holds it.
            param.Add("PCBCount", dtCP39AHeaderAmountQuery.Rows.Count);

            if (dtCP39AHeaderCP38AistQuery.Rows.Count > 0)
            {
                // SUMOF38AMOUNT is the sum taken from dtCP39AHeaderCP38AistQuery. When that query
                // returns no rows, 0 is used.
                Object sumOf38Amount = dtCP39AHeaderCP38AistQuery.Compute("Sum(SUM_OF_AMOUNT)", "");
                param.Add("SUMOF38AMOUNT", Math.Abs(Convert.ToDecimal(sumOf38Amount) * 100));
            }
            else
            {
                param.Add("SUMOF38AMOUNT", 0);
            }

            // This counts rows rather than distinct employees: the anonymous projection removes no
            // duplicates. Rows with an empty EMP_NO are skipped, but a null EMP_NO is not equal to
            // string.Empty and is counted. For example, EMP_NO values A, A, "" and null give 3.
            var uniqueCountFromCP38A = dtCP39AHeaderCP38AistQuery.AsEnumerable()
                .Where(O => O.Field<string>("EMP_NO") != string.Empty)
                .Select(O => new { EMP_NO = O.Field<string>("EMP_NO") }).Count();

            param.Add("RecordCount", uniqueCountFromCP38A);

            // ProcessHeader runs only after SUMOFAMOUNT, PCBCount, SUMOF38AMOUNT and RecordCount
            // are in param.
            sb = ProcessHeader(param, dtFormat, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            sb.Append(Environment.NewLine);

            sb = ProcessDetailCP39A(ref param, dtFormat, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            return sb;
        }

        /// <summary>
        /// Writes header, line break, an extra section for the "A" record rows via ProcessExtra,
        /// line break, then detail and footer.
        /// </summary>
        private StringBuilder GenerateMULTICURRENCY(Dictionary<string, object> param, DataTable dtFormat, StringBuilder sb)
        {
            sb = ProcessHeader(param, dtFormat, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            sb.Append(Environment.NewLine);

            sb = ProcessExtra(param, dtFormat, sb, "A");

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            sb.Append(Environment.NewLine);

            sb = ProcessDetailMULTICURRENCY(ref param, dtFormat, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            sb = ProcessFooter(param, dtFormat, sb);

            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
            {
                return sb;
            }

            return sb;
        }

        /// <summary>
        /// Writes only the format rows whose type column starts with "A", leaving sb unchanged when
        /// there are none.
        /// </summary>
        private StringBuilder ProcessFileControlHeader(Dictionary<string, object> param, DataTable dtFormat, StringBuilder sb)
        {
            string columnName;

            // IBG and MULTICURRENCY rows mark their record type in FIELDTYPE, and the other types
            // use RECORDTYPE.
            if (param["GenerateType"].ToString() == "IBG" || param["GenerateType"].ToString() == "MULTICURRENCY")
            {
                columnName = "FIELDTYPE";
            }
            else
            {
                columnName = "RECORDTYPE";
            }

            // Substring(0, 1) requires every value in that column to be at least one character
            // long. An empty value throws rather than being skipped.
            var dtFileControlHeader = dtFormat.AsEnumerable()
                 .Where(x => x[columnName].ToString().Substring(0, 1) == "A");

            // The query is lazy, so Count() and CopyToDataTable each run the filter over dtFormat
            // again.
            if (dtFileControlHeader.Count() == 0)
            {
                return sb;
            }

            // The matching rows are copied into a separate table so GetFormulaCode works on just
            // this record type.
            DataTable dt = dtFileControlHeader.CopyToDataTable();

            sb = GetFormulaCode(param, dt, sb);

            return sb;

        }

        #endregion
    }
}
