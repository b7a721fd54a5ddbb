/*
 * Seeds a fixed list of allowance codes and their descriptions for one year. The parameterless
 * constructor fills a private dictionary that maps each code to its description. The second
 * constructor runs the first one and then attaches a connection and a transaction.
 * GenerateAllowanceCode walks the dictionary and, for each entry, calls the inherited AddNew, sets
 * the code, year and description, and then calls Save. Each entry is therefore saved as one record
 * through the connection members that the second constructor filled.
 */
using System.Collections.Generic;
using System.Web;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.DbUtil;
using System.Data;
using System.Data.Common;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.BusinessLogic
{
    /// <summary>
    /// Builds on _ALLOWNCE, using its AddNew, Save and record fields; this class adds only the seed
    /// list, the constructors and the loop over the list.
    /// </summary>
    public class ALLOWANCE:_ALLOWNCE
    {
        /// <summary>
        /// Public copies of the constructor's connection and transaction, also written into the
        /// inherited connection and transaction members; nothing in this class reads these copies
        /// back.
        /// </summary>
        public IDbConnection CONNECTIONS;
        public IDbTransaction TRANSACTIONS;

        /// <summary>
        /// Keys go into ALLOW_CODE and values into DESC. Keys are case-sensitive and must be
        /// distinct, because Dictionary.Add throws ArgumentException on a repeated key and
        /// construction would then fail.
        /// </summary>
        private Dictionary<string, string> CodeList = new Dictionary<string, string>();

        /// <summary>
        /// Fills the same 60 entries on every construction, so each instance holds its own list.
        /// </summary>
        public ALLOWANCE()
        {
            CodeList.Add("%PUB", "#WORK/PUBLIC HOLIDAY PAY");
            CodeList.Add("&APL", "@ALL OTHER APPROVED LEAV");
            CodeList.Add("&ANL", "@PAID ANNUAL LEAVE");
            CodeList.Add("%RES", "#REST DAY PAY");
            CodeList.Add("&HOL", "@PAID HOLIDAY");
            CodeList.Add("&MAT", "@PAID MATERNITY LEAVE");
            CodeList.Add("&NOL", "@NOTICE IN LIEU BY EMPLOYER");
            CodeList.Add("&NPL", "@NO PAY LEAVE");
            CodeList.Add("&OT", "@OVERTIME PAY");
            CodeList.Add("&PUB", "@WORK/PUBLIC HOLIDAY PAY");
            CodeList.Add("&RES", "@REST DAY PAY");
            CodeList.Add("&SICK", "@PAID SICK LEAVE");
            CodeList.Add("@$NSPCPF", "NSP Variable Allowance");
            CodeList.Add("ACTA", "ACTING ALLOWANCE *");
            CodeList.Add("ADJU", "ADJUSTMENT");
            CodeList.Add("ANLP", "ANNUAL LEAVE PAY *");
            CodeList.Add("ATTN", "ATTENDANCE ALLOWANCE");
            CodeList.Add("BACK", "BACK PAY OF BASIC");
            CodeList.Add("BACKNCPF", "BACKPAY BASIC OW CPF");
            CodeList.Add("BAOT", "BACK PAY OF OVERTIME");
            CodeList.Add("BCKWOCPF", "BACKPAY NO CPF");
            CodeList.Add("BONU", "BONUS *");
            CodeList.Add("BONUADV", "ADVANCE BONUS");
            CodeList.Add("BONUAWS", "ANNUAL WAGES SUPPLEMENT");
            CodeList.Add("BONUSP", "PREVIOUS YEAR'S BONUS");
            CodeList.Add("BPAY", "BACKPAY  ALLOWANCE*");
            CodeList.Add("CDAC", "CHINESE DEV'T ASST. FUND");
            CodeList.Add("COMC", "COMMUNITY CHEST");
            CodeList.Add("COMM", "COMMISSION");
            CodeList.Add("DENT", "DENTAL REIMBURSEMENT");
            CodeList.Add("DIR", "DIRECTOR FEE");
            CodeList.Add("ERP", "ERP CLAIMS");
            CodeList.Add("EUCF", "EURASIAN COMMUNITY FUND");
            CodeList.Add("EXGRATIA", "EXGRATIA PAYMENT");
            CodeList.Add("FWL", "FWL DEDUCTION");
            CodeList.Add("GRATUITY", "GRATUITY PAYMENT");
            CodeList.Add("HOUSE", "HOUSING ALLOWANCE");
            CodeList.Add("INCO", "INCOME TAX DEDUCTION");
            CodeList.Add("LOAN", "LOAN REPAYMENT");
            CodeList.Add("LOSS", "LOSS OF OFFICE");
            CodeList.Add("MEAL", "MEAL ALLOWANCE");
            CodeList.Add("MED", "MEDICAL REIMBURSEMENT");
            CodeList.Add("MOSQ", "MOSQUE MENDAKI BLDG FUND");
            CodeList.Add("NOILEE", "NOTICE IN LIEU BY EMPLOYEE");
            CodeList.Add("NOILER", "NOTICE IN LIEU BY EMPLOYER");
            CodeList.Add("NSP", "NATIONAL SERVICE PAY DEDUCTION");
            CodeList.Add("OTALLW", "OT ALLOWANCE");
            CodeList.Add("OTD", "O/T DIFFERENCE");
            CodeList.Add("OTPAY", "OVERTIME PAYMENT");
            CodeList.Add("PUBH", "PUBLIC HOLIDAY OT");
            CodeList.Add("SHIFT", "SHIFT ALLOWANCE");
            CodeList.Add("SINDA", "SINDA FUND");
            CodeList.Add("TAXI", "TAXI FARES");
            CodeList.Add("TAXWH", "TAX WITHHELD");
            CodeList.Add("TITLE", "TITLE ALLOWANCE");
            CodeList.Add("TPRM", "TRANSPORT REIMBURSEMENT");
            CodeList.Add("TRAI", "TRAINING REIMBURSEMENT");
            CodeList.Add("TRAN", "TRANSPORT ALLOWANCE");
            CodeList.Add("UNION", "UNION FEES");
            CodeList.Add("$DEDNPL", "NO PAY LEAVE DEDUCTION");
        }

        /// <summary>
        /// The : this() chain fills the list before the connection and transaction are stored;
        /// without it, GenerateAllowanceCode would loop over an empty dictionary and save nothing.
        /// </summary>
        public ALLOWANCE(IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
            : this()
        {
            connection = CONNECTIONS;
            transaction = TRANSACTIONS;
            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS = TRANSACTIONS;
        }

        /// <summary>
        /// Makes one pass per dictionary entry, 60 in all. The year is written to every record
        /// exactly as given, with no check for null or blank.
        /// </summary>
        public virtual void GenerateAllowanceCode(string year)
        {
            foreach (KeyValuePair<string, string> code in CodeList)
            {
                AddNew();
                // The key fields are set after AddNew and before Save, so the saved record carries
                // this entry's code, the given year and this entry's description.
                ALLOW_CODE = code.Key;
                YEAR = year;
                DESC = code.Value;
                IS_FUND = IS_FUND;
                IS_TAX = IS_TAX;
                IS_SDF = IS_SDF;
                BFIELD = BFIELD;
                IS_OT = IS_OT;
                IS_NSP = IS_NSP;
                IS_NPL = IS_NPL;
                IS_GRP = IS_GRP;
                IS_GROSS_RATEPAY = IS_GROSS_RATEPAY;
                IS_GROSS = IS_GROSS;
                IS_MSO = IS_MSO;
                IS_UNION = IS_UNION;
                GLCODE = GLCODE;
                GL_IDENTIFIER = GL_IDENTIFIER;
                GROUPCODE = GROUPCODE;
                RPTCODE = RPTCODE;
                BACKALLOW = BACKALLOW;

                IS_NPITEM = IS_NPITEM;
                IS_CUSTOM = IS_CUSTOM;
                IS_VOL = IS_VOL;
                IS_SOCSO = IS_SOCSO;
                IS_RECURRING = IS_RECURRING;
                IS_PCB = IS_PCB;
                IS_PCB_FREQ = IS_PCB_FREQ;

                IS_FORMULA = IS_FORMULA;
                IS_SHIFT = IS_SHIFT;
                IS_ANL = IS_ANL;
                IS_SICK_LV = IS_SICK_LV;
                IS_ABSENT = IS_ABSENT;
                IS_PRORATE = IS_PRORATE;
                POPULATE = POPULATE;
                ACTUAL_FORMULA = ACTUAL_FORMULA;
                EA_IRA = EA_IRA;
                TRNNO = TRNNO;
                AMOUNT = AMOUNT;
                RATE = RATE;
                PAYCODE = PAYCODE;
                FORMULA_CODE = FORMULA_CODE;
                Save();
            }
        }
    }
}
