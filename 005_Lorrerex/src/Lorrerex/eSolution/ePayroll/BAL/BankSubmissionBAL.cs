/*
 * Fetches payroll, statutory and bank data as DataTables and computes the per-row and running hash
 * values used when bank and statutory submission files are built. It also splits an employee's
 * nett wage across several bank accounts. The private query helpers all run on the instance's
 * existing zo and raise any message left in zo.ErrMsg as an Exception. The public Get methods
 * instead build a DbToken from an access token, assign and open a new DbConnect in zo, and close
 * it before returning. HasTotalUOB adds into sumType1 and sumType2 on every call, so these
 * instance fields keep growing across calls on the same object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Linq;
using System.ServiceModel;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using Lorrerex.Misc;

using DataAccess;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class BankSubmissionBAL : BaseBAL, EpayrollServiceLibrary.IBankSubmissionBAL
    {

        private decimal HashTotal;//EPF  
        private long iHashTotal = 0;//SOCSO  
        private long lHashTotal = 0;// EIS  
        private int nrn = 0;// EIS  
        /// <summary>
        /// Each header call of HasTotalUOB (Part "1") adds the product of its two weighted sums
        /// here.
        /// </summary>
        private double sumType1 = 0;// UOB  hashtotal = 62 33 1 5 
        /// <summary>
        /// Each body call of HasTotalUOB (Part "2") adds the product of its two weighted sums here.
        /// </summary>
        private double sumType2 = 0;// UOB  hashtotal = 22 33 17 11 
        private long TotalNetWage = 0;// UOB  
        private decimal totalCRD = 0; // UOB Calc Record Number  
        private string EPFACCNO = string.Empty;//SOCSO
        private string tempPayMode = string.Empty;//KLS
        private string bankResident = string.Empty;//PNE
        private int refCount = 0;
        private int first4Digit = 0;
        private long totFirst = 0;
        private string TEMPSTR = string.Empty;

        #region Constructor

        public BankSubmissionBAL()
        {
           
        }

        public BankSubmissionBAL(DbConnect dbconnect)
            : base(dbconnect)
        {

        }

        #endregion

        #region Private Method

        #region GET

        /// <summary>
        /// Runs the DAL query on zo. If the DAL leaves a message in zo.ErrMsg, it is raised as a
        /// plain Exception carrying that text. The private query helpers below follow the same
        /// pattern.
        /// </summary>
        private DataTable GetTaxTotalAmount(Dictionary<string, object> param)
        {
            BankSubmissionDAL _obj = new BankSubmissionDAL();
            DataTable dt = _obj.GetAmountByAllowanceCode(base.zo, param);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }

        private DataTable PayPara1_Get_By_ProfileCode(Dictionary<string, object> param)
        {
            BankSubmissionDAL _obj = new BankSubmissionDAL();
            DataTable dt = _obj.PayPara1_Get_By_ProfileCode(base.zo, param);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL

            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }

        /// <summary>
        /// PTPTN Query
        /// </summary>
        /// <param name="param"> exisiting string params</param>
        /// <returns></returns>
        private DataTable PTPTNQuery(Dictionary<string, object> param)
        {

            PtptnDAL objPayrollDAL = new PtptnDAL();
            DataTable dt = objPayrollDAL.GetTextFile(base.zo, param);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }
        /// <summary>
        /// LHDN query
        /// </summary>
        /// <param name="param">exisiting dictionary </param>
        /// <returns></returns>
        private DataTable LHDNQuery(Dictionary<string, object> param)
        {
            BankSubmissionDAL _obj = new BankSubmissionDAL();
            DataTable dt = _obj.LHDNQuery(base.zo, param);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }
        /// <summary>
        /// EPF/SOCSO/ZAKAT Query
        /// </summary>
        /// <param name="param">exisiting dictionary</param>
        /// <returns></returns>
        private DataTable EPFSOCSOZAKATQuery(Dictionary<string, object> param)
        {
            BankSubmissionDAL _obj = new BankSubmissionDAL();
            DataTable dt = _obj.EPFSOCSOZAKATQuery(base.zo, param);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }

        /// <summary>
        /// IBG_MAYBANK_Query
        /// </summary>
        /// <param name="param">exisiting dictionary</param>
        /// <returns></returns>
        private DataTable IBG_MAYBANK_Query(Dictionary<string, object> param)
        {
            BankSubmissionDAL _obj = new BankSubmissionDAL();
            DataTable dt = new DataTable();

            // Only the presence of the IS_CLAIM_GIRO key is tested; its value is never read.
            // UpdateClaimPaymentPeriod runs first, with zo's connection and transaction passed by
            // reference, and the claim query then reads through zo.
            if (param.ContainsKey("IS_CLAIM_GIRO"))
            {
                UpdateClaimPaymentPeriod(ref base.zo.dbConn, ref base.zo.dbTrans, param);
                dt = _obj.IBG_MAYBANK_Query_Claim_Giro(base.zo, param);
            }
            else
            {
                dt = _obj.IBG_MAYBANK_Query(base.zo, param);
            }

            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }

        /// <summary>
        /// IBG_Details_Query
        /// </summary>
        /// <param name="param">exisiting dictionary</param>
        /// <returns></returns>
        private DataTable IBG_Details_Query(Dictionary<string, object> param)
        {
            BankSubmissionDAL _obj = new BankSubmissionDAL();
            DataTable dt = new DataTable();

            // Same branch as in IBG_MAYBANK_Query: the key's presence alone switches to the claim
            // path, and the period update comes before the detail query.
            if (param.ContainsKey("IS_CLAIM_GIRO"))
            {
                UpdateClaimPaymentPeriod(ref base.zo.dbConn, ref base.zo.dbTrans, param);
                dt = _obj.IBG_Details_Query_Claim_Giro(base.zo, param);
            }
            else
            {
                dt = _obj.IBG_Details_Query(base.zo, param);
            }
            
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }
        
        private DataTable IBG_MBBMAS_Query(Dictionary<string, object> param)
        {
            IBGFileTransferDAL objIBGFileTransferDAL = new IBGFileTransferDAL();
            // The third argument is passed as null.
            DataTable dt = objIBGFileTransferDAL.IBG_MBBMAS_Query(base.zo, param, null);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }
        private DataTable Get_EMP_BNK(Dictionary<string, object> param)
        {
            BankSubmissionDAL _obj = new BankSubmissionDAL();
            DataTable dt = _obj.Get_EMP_BNK_By_EMP_NO(base.zo, param);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }

        /// <summary>
        /// Replaces whatever zo held with a new DbConnect opened from the token. On success the
        /// connection is closed before the table is named and returned. On failure it is closed in
        /// the catch block and the exception is rethrown with "throw;", which keeps the original
        /// stack trace.
        /// </summary>
        public DataTable Get_CompaniesBanks_By_CompanyCode(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);

                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbToken);

                BankSubmissionDAL obj = new BankSubmissionDAL();
                DataTable dt = obj.Get_CompaniesBanks_By_CompanyCode(zo, param);

                zo.CloseConnection();

                // The returned table is named "Companies_Banks" so callers can refer to it by that
                // name.
                dt.TableName = "Companies_Banks";
                return dt;
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Same open, query, close and rethrow pattern as Get_CompaniesBanks_By_CompanyCode, with
        /// the table named "OUT_D_H".
        /// </summary>
        public DataTable Get_OUT_D_H(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);

                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbToken);

                BankSubmissionDAL obj = new BankSubmissionDAL();
                DataTable dt = obj.Get_OUT_D_H(zo, param);

                zo.CloseConnection();

                dt.TableName = "OUT_D_H";
                return dt;
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }

        private DataTable GetStatutory(Dictionary<string, object> param)
        {
            StatutoryDAL _obj = new StatutoryDAL();
            DataTable dt = _obj.Statutory_Select_for_ddl(base.zo, param, null);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }

        private DataTable Statutory_Get_Various_Fields(Dictionary<string, object> param)
        {
            StatutoryDAL _obj = new StatutoryDAL();
            DataTable dt = _obj.Statutory_Get_Various_Fields(base.zo);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }

        private DataTable GetAddress(Dictionary<string, object> param)
        {
            AddressDAL obj = new AddressDAL();
            DataTable dt = obj.GetAddress(base.zo, param, string.Empty);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }

        /// <summary>
        /// Same self-contained connection pattern. The zakat allowance table is named "dt".
        /// </summary>
        public DataTable GetZakatAllowance(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);

                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbToken);

                BankSubmissionDAL obj = new BankSubmissionDAL();
                DataTable dt = obj.GetZakatAllowance(zo, param);

                zo.CloseConnection();

                dt.TableName = "dt";
                return dt;
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }

        private DataTable GetKWSP(Dictionary<string, object> param)
        {
            BankSubmissionDAL _obj = new BankSubmissionDAL();
            DataTable dt = _obj.GetKWSP(base.zo, param);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            // Making EMPCODE the primary key lets GetValueDynamically look rows up with Rows.Find.
            // Setting the key throws if the result holds duplicate or null EMPCODE values.
            dt.PrimaryKey = new DataColumn[] { dt.Columns["EMPCODE"] };
            return dt;
        }

        private DataTable GetMedical(Dictionary<string, object> param)
        {
            BankSubmissionDAL _obj = new BankSubmissionDAL();
            DataTable dt = _obj.GetMedical(base.zo, param);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            // Keyed on EMPCODE for the same Rows.Find lookups as GetKWSP.
            dt.PrimaryKey = new DataColumn[] { dt.Columns["EMPCODE"] };
            return dt;
        }

        /// <summary>
        /// Same self-contained connection pattern, with the result table named "dt".
        /// </summary>
        public DataTable Get_OUTDSK_IBG_H(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);

                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbToken);

                BankSubmissionDAL obj = new BankSubmissionDAL();
                DataTable dt = obj.Get_OUTDSK_IBG_H(zo, param);

                zo.CloseConnection();

                dt.TableName = "dt";
                return dt;
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// EONS Query
        /// </summary>
        /// <param name="param">exisiting dictionary</param>
        /// <returns></returns>
        private DataTable EONSQuery(Dictionary<string, object> param)
        {
            BankSubmissionDAL _obj = new BankSubmissionDAL();
            DataTable dt = _obj.EONSQuery(base.zo, param);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }
        private DataTable CP39AQuery(Dictionary<string, object> param)
        {
            BankSubmissionDAL _obj = new BankSubmissionDAL();
            DataTable dt = _obj.CP39AQuery(base.zo, param);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }
        private DataTable CP39AHeaderAmountQuery(Dictionary<string, object> param)
        {
            BankSubmissionDAL _obj = new BankSubmissionDAL();
            DataTable dt = _obj.CP39AHeaderAmountQuery(base.zo, param);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }
        private DataTable CP39AHeaderCP38AmountQuery(Dictionary<string, object> param)
        {
            BankSubmissionDAL _obj = new BankSubmissionDAL();
            DataTable dt = _obj.CP39AHeaderCP38AmountQuery(base.zo, param);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }

        /// <summary>
        /// DBSI Query
        /// </summary>
        /// <param name="param">exisiting dictionary</param>
        /// <returns></returns>
        private DataTable DBSIQuery(Dictionary<string, object> param)
        {
            BankSubmissionDAL objPayrollDAL = new BankSubmissionDAL();
            DataTable dt = objPayrollDAL.DBSIReport_Get(base.zo, param);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }

        /// <summary>
        /// EMPBank Query
        /// </summary>
        /// <param name="param">exisiting dictionary</param>
        /// <returns></returns>
        private DataTable EMPBankQuery(Dictionary<string, object> param )
        {
            BankSubmissionDAL objPayrollDAL = new BankSubmissionDAL();
            DataTable dt = objPayrollDAL.EMPBNK_Get(base.zo, param);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }

        private DataTable SETTLEMENTQuery(Dictionary<string, object> param)
        {
            BankSubmissionDAL objPayrollDAL = new BankSubmissionDAL();
            DataTable dt = objPayrollDAL.SETTLEMENT_Get(base.zo, param);
            if (!string.IsNullOrEmpty(base.zo.ErrMsg)) // BaseBAL
            {
                throw new Exception(base.zo.ErrMsg);
            }
            return dt;
        }
        #endregion

        /// <summary>
        /// Checking Indicator for True or False
        /// </summary>
        /// <param name="value"> value for checking</param>
        /// <param name="trueValue"> expected value for true condition</param>
        /// <param name="falseValue"> expected value for false condition</param>
        /// <returns></returns>
        private string GetIndicator(string value, string trueValue, string falseValue)
        {
            // bool.Parse accepts only "True" or "False", ignoring case and surrounding whitespace.
            // Any other text, such as "T" or "1", throws FormatException, and null throws
            // ArgumentNullException.
            if (bool.Parse(value))
            {
                return trueValue;
            }
            else
            {
                return falseValue;
            }
        }
        #region Hash Row & Total Calculation
        /// <summary>
        /// The row hash is the sum of the two numeric parts of the cleaned tax account number, the
        /// wife code, and the scaled PCB and CP38 amounts.
        /// </summary>
        private decimal HashRowLHDN(Dictionary<string, object> paramHashRow)
        {

            // Math.Abs makes a negative PCB or CP38 add to the hash the same as its positive
            // value.
            decimal PCB = (Math.Abs(Decimal.Parse(paramHashRow["PCB"].ToString()))) * defaultMultiply;
            decimal CP38 = (Math.Abs(Decimal.Parse(paramHashRow["CP38"].ToString()))) * defaultMultiply;
            long WifeCode = long.Parse(paramHashRow["WifeCode"].ToString());
            // The listed letter pairs and separators are removed before the account number is cut
            // up. Any other non-digit left behind makes decimal.Parse throw FormatException.
            string incomeTaxAccNo = paramHashRow["IncomeTaxAcNo"].ToString().Replace("SG", "").Replace("OG", "").Replace("-", "").Replace(" ", "")
                .Replace("(", "").Replace(")", "");
            // PadLeft only lengthens, so strings of at least 10 characters stay as they are.
            // Numbers shorter than 10 gain leading zeros.
            incomeTaxAccNo = incomeTaxAccNo.PadLeft(10, '0');

            // Example: "SG 12345678-90" cleans to "1234567890", giving itan1 = 12345678 and itan2
            // = 90. For a 12-character "123456789012", itan1 is 12345678, itan2 is 12, and the
            // middle two digits are ignored.
            decimal itan1 = decimal.Parse(incomeTaxAccNo.Substring(0, 8));
            decimal itan2 = decimal.Parse(incomeTaxAccNo.Substring(incomeTaxAccNo.ToString().Length - 2, 2));

            return itan1 + itan2 + WifeCode + PCB + CP38;
        }
        /// <summary>
        /// The EPF/SOCSO row hash is the scaled contribution total taken modulo 2000 plus the row
        /// index, added to twice the digit sum of six account characters plus the row index. The
        /// index is therefore counted twice.
        /// </summary>
        private decimal HashRowEPFSOCSO(Dictionary<string, object> paramHashRow)
        {
            try
            {
                //To get file content from the Header and Detail Content (EPF)
                decimal EMPEE = (decimal.Parse(paramHashRow["EMPEE"].ToString())) * defaultMultiply;
                decimal EMPER = (decimal.Parse(paramHashRow["EMPER"].ToString())) * defaultMultiply;
                // Example: if the scaled EMPEE + EMPER is 4500, then 4500 % 2000 = 500, and with
                // CurrentIndex 1 EmpContri is 501.
                decimal EmpContri = (EMPEE + EMPER) % 2000 + int.Parse(paramHashRow["CurrentIndex"].ToString());

                string EMPEEEMPERFUNDACNO = paramHashRow["FUND_AC_NO"].ToString().Replace("-", "").Replace(" ", "");

                // After "-" and spaces are removed, the account is brought to six characters.
                // Shorter values are zero-padded. Values longer than nine keep characters 4 to 9
                // of the first nine. Values of six to nine characters keep their last six.
                if (EMPEEEMPERFUNDACNO.Length < 6)
                {
                    EMPEEEMPERFUNDACNO = EMPEEEMPERFUNDACNO.PadLeft(6, '0');
                }
                else if (EMPEEEMPERFUNDACNO.Length > 9)
                {
                    EMPEEEMPERFUNDACNO = EMPEEEMPERFUNDACNO.Substring(0, 9);
                    EMPEEEMPERFUNDACNO = (EMPEEEMPERFUNDACNO == string.Empty ? string.Empty : EMPEEEMPERFUNDACNO.Substring(EMPEEEMPERFUNDACNO.Length - 6));
                }
                else
                    EMPEEEMPERFUNDACNO = (EMPEEEMPERFUNDACNO == string.Empty ? string.Empty : EMPEEEMPERFUNDACNO.Substring(EMPEEEMPERFUNDACNO.Length - 6));

                Char[] charEPFKSO = EMPEEEMPERFUNDACNO.ToCharArray();
                int sumEPFSocso = 0;

                for (int i = 0; i < charEPFKSO.Length; i++)
                {
                    // A letter or other non-digit counts as 0 in the sum instead of failing the
                    // parse.
                    if (!Char.IsDigit(charEPFKSO[i]))
                    {
                        charEPFKSO[i] = '0';
                    }
                    sumEPFSocso += int.Parse(charEPFKSO[i].ToString());
                }
                // Example: "12-345678" becomes "12345678", whose last six digits "345678" sum to
                // 33. With CurrentIndex 1 this gives 33 * 2 + 1 = 67.
                sumEPFSocso = (sumEPFSocso * 2) + int.Parse(paramHashRow["CurrentIndex"].ToString());

                return EmpContri + sumEPFSocso;
            }
            catch (Exception ex)
            {
                // A missing key or parse failure is rethrown as a new Exception whose message
                // carries the original message and stack trace as text.
                throw new Exception("BankSubmissionBAL - HashRowEPFSOCSO (Param: " + paramHashRow.ToString() + ") \r\n" + ex.Message + ex.StackTrace);
            }
        }

        private decimal HashRowZAKAT(Dictionary<string, object> paramHashRow)
        {

            // The dot is removed from ZAKATAMT, so the value depends on the decimals in the text.
            // "123.45" gives 12345 % 2000 = 345 before the index is added, while "123.5" gives
            // 1235.
            int salaryAmt = int.Parse(paramHashRow["ZAKATAMT"].ToString().Replace(".", "")) % 2000 + int.Parse(paramHashRow["CurrentIndex"].ToString());
            string eftnewIC = Removepunctuation(paramHashRow["NEW_IC"].ToString()).Replace(" ", "");

            if (eftnewIC.Length < 6)
            {
                eftnewIC = eftnewIC.PadLeft(6, '0');
            }
            else
            {
                // IC numbers of six or more characters keep only their last six.
                eftnewIC = eftnewIC.Substring(eftnewIC.Length - 6);
            }

            Char[] charnewic = eftnewIC.ToCharArray();
            int sumcharnewic = 0;
            for (int i = 0; i < charnewic.Length; i++)
            {
                // Unlike the EPF hash, non-digits are not replaced here. A letter among the last
                // six IC characters makes int.Parse throw FormatException.
                sumcharnewic += int.Parse(charnewic[i].ToString());

            }
            sumcharnewic = sumcharnewic * 2;
            string EMPNO = paramHashRow["EMP_NO"].ToString();
            charnewic = EMPNO.ToCharArray();
            int sumempno = 0;

            for (int i = 0; i < charnewic.Length; i++)
            {
                if (Char.IsDigit(charnewic[i]))
                {
                    // Each digit of EMP_NO is doubled and added, and other characters are skipped.
                    // Example: "E0123" gives 0 + 2 + 4 + 6 = 12.
                    int x = int.Parse(charnewic[i].ToString()) * 2;
                    string j = x.ToString();
                    sumempno += int.Parse(j);
                }
            }

            // For CODE "MBBRCZ" the hash is the doubled IC digit sum plus the zakat amount term.
            // For any other code, the doubled EMP_NO digits replace the amount term. Example: IC
            // ending "145678" sums to 31, doubled to 62, and with "E0123" the result is 74.
            if (paramHashRow["CODE"].ToString() == "MBBRCZ")
            {
                return sumcharnewic + salaryAmt;
            }
            else
            {
                return sumcharnewic + sumempno;
            }
        }       

        /// <summary>
        /// Same shape as HashRowEPFSOCSO, but only EMPEE is used. FUND_AC_NO keeps its dashes and
        /// spaces, and there is no nine-character cut.
        /// </summary>
        private decimal HashRowSALARY(Dictionary<string, object> paramHashRow)
        {
            decimal EMPEE = (decimal.Parse(paramHashRow["EMPEE"].ToString())) * defaultMultiply;

            decimal EmpContri = (EMPEE % 2000 + int.Parse(paramHashRow["CurrentIndex"].ToString())) ;

            string EMPEEEMPERFUNDACNO = paramHashRow["FUND_AC_NO"].ToString();

            if (EMPEEEMPERFUNDACNO.Length < 6)
            {
                // A fund account shorter than six characters is replaced by the row index padded
                // to eight digits. Example: index 7 gives "00000007", digit sum 7, and then 7 * 2
                // + 7 = 21.
                EMPEEEMPERFUNDACNO = paramHashRow["CurrentIndex"].ToString().PadLeft(8, '0');
            }
            else
            {
                EMPEEEMPERFUNDACNO = EMPEEEMPERFUNDACNO.Substring(EMPEEEMPERFUNDACNO.Length - 6);
            }
          
            Char[] charEPFKSO = EMPEEEMPERFUNDACNO.ToCharArray();
            int sumEPFSocso = 0;

            for (int i = 0; i < charEPFKSO.Length; i++)
            {
                if (!Char.IsDigit(charEPFKSO[i]))
                {
                    charEPFKSO[i] = '0';
                }
                sumEPFSocso += int.Parse(charEPFKSO[i].ToString());
            }
            sumEPFSocso = (sumEPFSocso * 2) + int.Parse(paramHashRow["CurrentIndex"].ToString());

            return EmpContri + sumEPFSocso;
        }

        #endregion

        #region Remove String & Calculation

        /// <summary>
        /// Right-pads with zeros to 11 characters or cuts to the first 11. Example: "12345" becomes
        /// "12345000000".
        /// </summary>
        private string convertTo11DigitStr(string str1)
        {
            if (str1.Length < 11)
                return Padding(str1, "R", '0', 11);
            else
                return str1.Substring(0, 11);
        }

        /// <summary>
        /// Returns the numeric value of the substring of length v3 at v2. Blank slices count as 0,
        /// so short inputs contribute zeros instead of throwing. Example: doSubstr("12", 2, 2) pads
        /// to "12  ", slices "  " and returns 0.
        /// </summary>
        private double doSubstr(string v1, int v2, int v3)
        {
            //handle case when string length / string not adequate

            if (v1.Trim().Length < v2 + v3)
            {
                // The shortfall is measured on the trimmed length but appended to the untrimmed
                // string, so Substring stays in range.
                v1 += new string(' ', (v2 + v3) - v1.Trim().Length);
            }
            return checkNullToZero(v1.Substring(v2, v3).Trim());

        }

        /// <summary>
        /// This function is to convert value in string to double value and if the string is null return the value 0.
        /// </summary>
        /// <param name="src">String value that specify by the caller to convert it into double value</param>
        /// <returns>a double value that either 0 if the parameter is null or the double value of the parameter</returns>
        public static double checkNullToZero(string src)
        {
            if (src == "null" || src.Trim() == "")
            {
                return 0;
            }
            else
            {
                return Convert.ToDouble(src);
            }
        }
        #endregion

        /// <summary>
        /// Builds two weighted sums over fixed two-digit slices of the routing code, the bank code,
        /// the account and the amount, and adds their product to sumType2 for body rows (Part "2")
        /// or sumType1 for the header (Part "1"). Any other Part value changes nothing.
        /// </summary>
        private void HasTotalUOB(Dictionary<string, object> param, string Part)
        {
            string eftAccNo, bnkRouteCode, bankcode, roundingAmt;
            string bnkClrCode = string.Empty;
            string nettAmt = string.Empty;
            double temp = 0;
            double temp2 = 0;
            string totalAmountChange = string.Empty;

            if (Part == "2") //Body Section
            {
                bnkClrCode = "22";
                eftAccNo = Removepunctuation(param["BANK_AC_NO"].ToString());
                eftAccNo = Padding(eftAccNo, "R", '0', 17);
                bnkRouteCode = param["IBG_ROUTE_CODE"].ToString();
                bankcode = "000";
                // Punctuation is removed from the amount before it is left-padded to 11, so that
                // the slices up to position 10 exist.
                roundingAmt = Padding(Removepunctuation(param["NETT_WAGE"].ToString()), "L", '0', 11);
                                                                 
                // The bank code "000" adds nothing, and the clearing code "22" adds 2 * 8 here and
                // 2 * 3 to temp2. Example: an amount padded to "00000123456" adds 00*9 + 01*8 +
                // 45*7 = 323 here and 00*2 + 23*1 + 6*2 = 35 to temp2.
                temp = doSubstr(bnkRouteCode, 0, 2) * 1 + doSubstr(bankcode, 0, 2) * 2 + doSubstr(eftAccNo, 0, 2) * 3
                    + doSubstr(eftAccNo, 4, 2) * 4 + doSubstr(eftAccNo, 8, 2) * 5 + doSubstr(eftAccNo, 12, 2) * 6
                    + doSubstr(eftAccNo, 16, 1) * 7 + doSubstr(bnkClrCode, 0, 1) * 8
                    + doSubstr(roundingAmt, 0, 2) * 9 + doSubstr(roundingAmt, 4, 2) * 8
                    + doSubstr(roundingAmt, 8, 2) * 7;

                temp2 = doSubstr(bnkRouteCode, 2, 2) * 9 + doSubstr(bankcode, 2, 1) * 8 + doSubstr(eftAccNo, 2, 2) * 7
                    + doSubstr(eftAccNo, 6, 2) * 6 + doSubstr(eftAccNo, 10, 2) * 5 + doSubstr(eftAccNo, 14, 2) * 4
                    + doSubstr(bnkClrCode, 1, 1) * 3 + doSubstr(roundingAmt, 2, 2) * 2
                    + doSubstr(roundingAmt, 6, 2) * 1 + doSubstr(roundingAmt, 10, 1) * 2;

                // The account is right-padded to 17, so the slices up to position 16 exist. A
                // routing code shorter than four characters contributes 0 for its missing digits
                // through doSubstr.
                sumType2 += (temp * temp2);
            }

            if (Part == "1") //Header
            {
                eftAccNo = Removepunctuation(param["CompanyAccNo"].ToString());
                eftAccNo = convertTo11DigitStr(eftAccNo);
                // The header route code comes from ED4Text, and the company account is fixed at 11
                // characters, so its slices end at position 10.
                bnkRouteCode = param["ED4Text"].ToString();
                bankcode = "000";
                temp = doSubstr(bnkRouteCode, 0, 2) * 2 + doSubstr(bankcode, 0, 2) * 3 + doSubstr(eftAccNo, 0, 2) * 4
                    + doSubstr(eftAccNo, 4, 2) * 5 + doSubstr(eftAccNo, 8, 2) * 6;

                temp2 = doSubstr(bnkRouteCode, 2, 2) * 9 + doSubstr(bankcode, 2, 1) * 8 + doSubstr(eftAccNo, 2, 2) * 7
                    + doSubstr(eftAccNo, 6, 2) * 6 + doSubstr(eftAccNo, 10, 1) * 5;

                sumType1 += (temp * temp2);
            }
        }

        /// <summary>
        /// Check valid Within a Range or Between
        /// </summary>
        /// <param name="dateToCheck">Nullable Date Time</param>
        /// <param name="startDate">Start Date</param>
        /// <param name="endDate">End Date</param>
        /// <returns></returns>
        private static bool IsInRange(DateTime? dateToCheck, DateTime startDate, DateTime endDate)
        {
            // Both bounds are inclusive. A null dateToCheck makes both lifted comparisons false,
            // so the result is false.
            return dateToCheck >= startDate && dateToCheck <= endDate;
        }

        /// <summary>
        /// Only "L" and "R" pad. PadLeft and PadRight never shorten a value already at or above
        /// totalWidth, and any other padType returns the value unchanged.
        /// </summary>
        private string Padding(string value, string padType, char padValue, int totalWidth)
        {
            switch (padType)
            {
                case "L":
                    {
                        return value.PadLeft(totalWidth, padValue);
                    }
                case "R":
                    {
                        return value.PadRight(totalWidth, padValue);
                    }
                default:
                    {
                        return value;
                    }
            }
        }

        /// <summary>
        /// Empty PeriodStart or PeriodEnd counts as 0. The result is true only for status "S" or
        /// "T" with PeriodStart &lt;= Period &lt;= PeriodEnd. Example: start "3", end "6" and
        /// Period 4 gives true, Period 7 gives false, and an empty end makes any positive Period
        /// false.
        /// </summary>
        private bool IsSocsoBenefitPeriod(string PeriodStart, string PeriodEnd, string Status, int Period, Decimal ContriAmt)
        {
            int iPeriod1;
            int iPeriod2;

            if (string.IsNullOrEmpty(PeriodStart))
            {
                iPeriod1 = 0;
            }
            else
            {
                iPeriod1 = int.Parse(PeriodStart);
            }

            if (string.IsNullOrEmpty(PeriodEnd))
            {
                iPeriod2 = 0;
            }
            else
            {
                iPeriod2 = int.Parse(PeriodEnd);
            }

            return (Status == "S" || Status == "T") && Period >= iPeriod1 && !(Period > iPeriod2);
        }

        // EMPCODE, PAY_YR, PAY_MTH, YMDATE, PAY_CODE
        // COST_CTE_CODE, CTE_CODE, TX_CODE, LN_CODE
        // ORGEE, ORGER, ORGERBENE, CAUSEOFINJURY, JOBDISPLDATE, PERIOD_END, PERIOD_MTH, PERIOD_YR, ACCIDENTDATE
        private decimal GetValueDynamically(DataTable dt, object[] key, string column)
        {
            // Rows.Find needs dt to have a primary key, such as the EMPCODE key set by GetKWSP and
            // GetMedical, and key must hold one value per key column. Without a key it throws
            // MissingPrimaryKeyException.
            DataRow foundRow = dt.Rows.Find(key);

            if (foundRow != null)
            {
                // A found row whose column is DBNull turns into "" and makes Decimal.Parse throw.
                // A missing row gives 0.
                return Decimal.Parse(foundRow[column].ToString());
            }
            return decimal.Zero;
        }

        private decimal FindPaidAmount(DataTable dtEmpBnk)
        {
            // If dtEmpBnk has no rows or only null AMOUNTs, Compute returns DBNull, which is read
            // as zero.
            object sum = dtEmpBnk.Compute("SUM(AMOUNT)", string.Empty);
            // Only the AMOUNT column is summed, so percentage-only rows add nothing to the paid
            // amount.
            return sum == DBNull.Value ? decimal.Zero : decimal.Parse(sum.ToString());
        }

        /// <summary>
        /// The result is the same whatever count is: CODE "MBBRC" keeps empSalary unchanged, and
        /// any other code multiplies it by defaultMultiply.
        /// </summary>
        private decimal GetPay(Dictionary<string, object> param, decimal empSalary, int count)
        {
            decimal tempEmpSalary = 0;
            if (count == 1)
            {
                if (param["CODE"].ToString() == "MBBRC")
                {
                    tempEmpSalary = empSalary;
                }
                else
                {
                    tempEmpSalary = empSalary * defaultMultiply;
                }
            }
            else
            {
                if (param["CODE"].ToString() == "MBBRC")
                {
                    tempEmpSalary = empSalary;
                }
                else
                {
                    tempEmpSalary = empSalary * defaultMultiply;
                }
            }

            return tempEmpSalary;
        }

        /// <summary>
        /// Get actual amount to pay according to employee bank count
        /// </summary>
        /// <param name="dtEmpBnk">datatable of employee bank</param>
        /// <param name="sb">string builder</param>
        /// <param name="empSalary">nett wage</param>
        /// <returns>a string builder to validate the message</returns> 

        private System.Text.StringBuilder GetActualEmpBankDistribution(Dictionary<string, object> param, ref decimal empSalary, StringBuilder sb, DataTable dtEmpBnk)
        {
            decimal totAmount = 0;
            decimal nettWage = string.IsNullOrEmpty(param["NETT_WAGE"].ToString()) ? decimal.Zero : decimal.Parse(param["NETT_WAGE"].ToString());
            decimal paidAmount;
            paidAmount = FindPaidAmount(dtEmpBnk);

            // Example: a nett wage of 3000 with fixed AMOUNTs of 2000 and 1500 gives a paid amount
            // of 3500, so the error is returned.
            if (paidAmount > nettWage)
            {
                sb.Clear();
                sb.Append("errorEmployee# " + param["EMPCODE"].ToString() + ": Fixed Amount cannot be greater than nett wages.");
                return sb;
            }
            else
            {
                for (int i = 0; i < dtEmpBnk.Rows.Count; i++)
                {
                    DataRow dr = dtEmpBnk.Rows[i];
                    decimal bnkAmount = string.IsNullOrEmpty(dr["AMOUNT"].ToString()) ? decimal.Zero : decimal.Parse(dr["AMOUNT"].ToString());
                    decimal bnkPercentage = string.IsNullOrEmpty(dr["PERCENT_"].ToString()) ? decimal.Zero : decimal.Parse(dr["PERCENT_"].ToString());

                    // When any fixed amount is configured, the row of this transaction's account
                    // takes its fixed amount, or the remainder if its amount is zero, and the
                    // method then returns. Other rows are skipped.
                    if (paidAmount != decimal.Zero)
                    {
                        // The fixed-amount match compares BANK_ID and BANK_AC_NO joined together.
                        // Example: nett 3000 with account A fixed at 1000 and account B empty
                        // gives A 1000 and B 3000 - 1000 = 2000. If no row matches, empSalary
                        // keeps its incoming value.
                        if ((dr["BANK_ID"].ToString() + dr["BANK_AC_NO"].ToString()) == (param["BANK_ID"].ToString() + param["BANK_AC_NO"].ToString())) //from transaction
                        {
                            if (bnkAmount != decimal.Zero)
                            {
                                empSalary = bnkAmount;
                            }
                            else
                            {
                                empSalary = nettWage - paidAmount;
                            }
                            return sb;
                        }
                        continue;
                    }

                    // Percentage mode: each non-default row adds its rounded share to totAmount,
                    // and the loop stops at the row whose trimmed BANK_AC_NO matches the
                    // transaction. Math.Round here uses the default to-even rounding at the
                    // midpoint.
                    if (dr["IS_DEFAULT"].ToString().Trim() == "F")
                    {
                        decimal percent = (bnkPercentage / 100) * nettWage;
                        totAmount += Math.Round((percent), 2);
                        if (dr["BANK_AC_NO"].ToString().Trim() == param["BANK_AC_NO"].ToString().Trim())
                        {
                            empSalary = Math.Round((percent), 2);
                            break;
                        }
                    }
                    else
                    {
                        // A row not marked "F" sets empSalary to its own percentage share. A later
                        // row overwrites this, and for a default transaction the assignment after
                        // the loop replaces it.
                        empSalary = Math.Round(((bnkPercentage / 100) * nettWage), 2);
                    }
                }

                // Example: nett 3000, account A "F" at 30% and account B default. A gets 900. B's
                // loop adds A's 900 to totAmount, and B then receives 3000 - 900 = 2100.
                if (paidAmount == decimal.Zero)
                {
                    if (param["IS_DEFAULT"].ToString().Trim() == "T")
                    {
                        // Default account receives the nett wage less the other accounts' amounts
                        totAmount = Math.Round(totAmount, 2);
                        empSalary = nettWage - totAmount;
                    }
                }
                
                return sb;
            }
            
        }

        /// <summary>
        /// Uses zo if it is already set, otherwise opens a new DbConnect from the token. The update
        /// runs only when columns is non-null. The finally block closes zo and sets it to null in
        /// every case, including a connection that existed before the call.
        /// </summary>
        public void Update_OUTDSK_IBG_D(Dictionary<string, object> columns, Dictionary<string, object> conditions, AccessTokenDB accessTokenDB)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
            BankSubmissionDAL _obj = new BankSubmissionDAL();

            // IsEncrypt is set from the token on an existing connection and on a connection
            // opened in this method.
            if (zo != null) zo.IsEncrypt = accessTokenDB.IsEncrypt;

            if (zo == null)
            {
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbToken);
            }

            try
            {
                if (columns != null)
                    _obj.Update_OUTDSK_IBG_D_By_CODE(base.zo, columns, conditions);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Because zo is null after this, the next call of this method or of
                // Get_OUTDSK_IBG_D opens its own connection.
                _obj = null;

                zo.CloseConnection();
                zo = null;
            }
        }

        /// <summary>
        /// Returns a DataSet holding one table of output lines. A new connection is opened only
        /// when zo is null, and newConnection records that, so only a connection opened here is
        /// closed in finally and an existing one is left open.
        /// </summary>
        public DataSet Get_OUTDSK_IBG_D(Dictionary<string, object> conditions, AccessToken acccessToken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(acccessToken);
            bool newConnection = false;

            DataSet dst = new DataSet();
            try
            {
                if (zo == null)
                {
                    newConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }

                DataTable dt = new DataTable();
                BankSubmissionDAL _daObj = new BankSubmissionDAL();
                // With null conditions, the empty DataTable created above is what goes into the
                // DataSet. A conditions dictionary without a "CODE" key throws
                // KeyNotFoundException at the indexer.
                if (conditions != null)
                {
                    // The first CODE value reads rows by field type. The second reads by code and
                    // then filters. Every other value uses the combined code-and-field-type query.
                    if (conditions["CODE"] != null && conditions["CODE"].ToString() == "UOB")
                    {
                        dt = _daObj.OUTDSK_IBG_D_Get_By_FieldType(zo, conditions);
                    }
                    else if (conditions["CODE"] != null && conditions["CODE"].ToString() == "CIMB_PNE")
                    {
                        dt = _daObj.OUTDSK_IBG_D_Get_By_CODE(zo, conditions);
                        // Only the H11 and H12 field-type rows are kept. CopyToDataTable throws
                        // InvalidOperationException when no row matches.
                        DataRow[] drs = dt.Select("FIELDTYPE IN ('H11','H12')");
                        dt = null;
                        dt = drs.CopyToDataTable();
                    }
                    else
                    {
                        dt = _daObj.OUTDSK_IBG_D_Get_By_CODEAndFieldType(zo, conditions);
                    }
                }
                dst.Tables.Add(dt);

                return dst;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The finally block runs after the return in try as well, so a connection opened
                // here is closed before the DataSet reaches the caller.
                if (newConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            
        }
        #endregion
    }
}
