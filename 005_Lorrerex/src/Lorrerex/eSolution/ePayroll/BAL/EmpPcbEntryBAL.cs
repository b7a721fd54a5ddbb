/*
 * Computes and saves an employee's monthly tax deduction record, and serves read, save, update and
 * delete requests for tax relief entries, TP2 records and tax reference tables, returning tables
 * as JSON strings. Each public entry method assigns a new DbConnect to the inherited dbconn field,
 * opens it, calls EmpPcbEntryDAL, turns a non-empty ErrMsg into an exception, and closes the
 * connection on both success and failure. The helper methods (tax category, relief and exemption
 * caps, year-to-date totals, bracket lookup, cent rounding) never open a connection and work
 * through whatever dbconn holds, so they must be called while an entry method has it open. Inputs
 * and results travel through one shared param dictionary. Helpers add keys such as COUNTRY,
 * TAXWAGES or REFUND_CODE, and remove some of them again so that later Add calls do not collide.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Web.Script.Serialization;
using System.Linq;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Keeps no tax state between calls apart from the inherited dbconn, which every
    /// self-connecting entry method replaces with a freshly opened DbConnect; the helper methods
    /// below read that same field, so their DAL calls share the entry method's connection and its
    /// ErrMsg.
    /// </summary>
    public class EmpPcbEntryBAL : BaseBAL, IEmpPcbEntryBAL
    {
        private IDbTransaction _TRANSACTIONS;
        private IDbConnection _CONNECTIONS;

        private string _empTaxCategory;

        public IDbConnection CONNECTIONS { get => _CONNECTIONS; set => _CONNECTIONS = value; }
        public IDbTransaction TRANSACTIONS { get => _TRANSACTIONS; set => _TRANSACTIONS = value; }
        public string empTaxCategory { get => _empTaxCategory; set => _empTaxCategory = value; }

        public EmpPcbEntryBAL()
        {
        }
        /// <summary>
        /// Hands the given DbConnect to the base class; entry methods that build their own
        /// connection assign a new DbConnect to dbconn and so replace it on their first call.
        /// </summary>
        public EmpPcbEntryBAL(DbConnect dbconnect) : base(dbconnect)
        {
        }
        #region TaxCalculationFormulae
        /// <summary>
        /// Returns the employee's stored tax calculation rows as JSON after three adjustments: rows
        /// are ordered by EMPCODE, PERIOD and TAX_TYPE descending, HEADER rows receive the tax
        /// category derived from the employee record, and every amount column is masked when
        /// isHideWage is "Q" and the employee is on the hide list. param must not already hold
        /// COUNTRY, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        public string TaxCalF_Get(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(tok);

                DataSet ds = new DataSet();
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
                param.Add("COUNTRY", accessTokenDB.LoginCountry);
                DataTable dt = dal.TaxCalF_Get(dbconn, param);

                // CopyToDataTable throws InvalidOperationException on an empty sequence, so
                // sorting, category stamping and masking run only when rows came back; an empty
                // table is serialized unchanged and gives "[]".
                if (dt.Rows.Count > 0)
                {
                // Sorting compares the string values, so PERIOD orders as text; with TAX_TYPE
                // descending, rows of one employee and period come out as "X" before "N" before
                // "B".
                dt = dt.AsEnumerable().OrderBy(x => x.Field<string>("EMPCODE")).
                ThenBy(x => x.Field<string>("PERIOD")).
                ThenByDescending(x => x.Field<string>("TAX_TYPE")).CopyToDataTable();

                    string TaxCategory = string.Empty; string TaxCategoryGroup = string.Empty; int DEPENDENT_CHILD = 0;
                    bool KnowledgeWorker = false; bool ReturningExpert = false; string paramDisabled = string.Empty; string paramMaritalStatus = string.Empty;
                    bool chkEmp = false;
                    string DisabledIndividual = string.Empty; string DisabledSpouse = string.Empty;
                    int LoginYear = 0; int DefaultYear = 0; string MaritalStatus = string.Empty;
                    // LoginYear and DefaultYear are both 0 here, so the LoginYear >= DefaultYear
                    // test inside GetEmpTaxCategory passes and the R or W categories for
                    // returning-expert and knowledge-worker employees apply whatever the year.
                    GetEmpTaxCategory(param, ref TaxCategory, ref TaxCategoryGroup, ref DEPENDENT_CHILD, ref KnowledgeWorker, ref ReturningExpert,
                    LoginYear, DefaultYear, ref DisabledIndividual, ref DisabledSpouse, ref MaritalStatus);

                    // Only rows whose PART is "HEADER" get the computed category; detail rows keep
                    // the TAX_CATEGORY value the query returned.
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dr["PART"].ToString().Trim() == "HEADER")
                        {

                            dr["TAX_CATEGORY"] = TaxCategory;
                        }
                    }
                    // param must contain isHideWage or the indexer throws KeyNotFoundException;
                    // any value other than "Q" skips the hide-list lookup altogether.
                    if (param["isHideWage"].ToString() == "Q")
                    {


                        chkEmp = CheckIfEmployeeIsHideWage(param);


                        if (chkEmp == true)
                        {
                            // Each figure column receives text, so every one of them must accept a
                            // string value or the DataRow setter throws. Masking runs after
                            // sorting and category stamping and before ToJson, so the JSON for a
                            // hidden employee carries asterisks in place of the amounts.
                            foreach (DataRow dr in dt.Rows)
                            {
                                dr["TAX_WAGE"] = "******";
                                dr["TAX_EXEMPT"] = "******";
                                dr["MAX_RELIEF"] = "******";
                                dr["EPF_RELIEF"] = "******";
                                dr["TP1_RELIEF"] = "******";
                                dr["CUR_RELIEF"] = "******";
                                dr["F_K"] = "******";
                                dr["F_K1"] = "******";
                                dr["F_K2"] = "******";
                                dr["F_KT"] = "******";
                                dr["F_N"] = "******";
                                dr["F_Y"] = "******";
                                dr["F_Y1"] = "******";
                                dr["F_Y2"] = "******";
                                dr["F_YT"] = "******";
                                dr["F_D"] = "******";
                                dr["F_S"] = "******";
                                dr["F_C"] = "******";
                                dr["F_ELP"] = "******";
                                dr["F_LP1"] = "******";
                                dr["F_P"] = "******";
                                dr["F_M"] = "******";
                                dr["F_R"] = "******";
                                dr["F_B"] = "******";
                                dr["F_Z"] = "******";
                                dr["F_X"] = "******";
                                dr["GROSS_TAX_AMT"] = "******";
                                dr["CUR_ZAKAT"] = "******";
                                dr["NETT_TAX"] = "******";
                                dr["TAX_YEAR_AMT"] = "******";
                                dr["P01"] = "******";
                                dr["P02"] = "******";
                                dr["P03"] = "******";
                                dr["P04"] = "******";
                                dr["P05"] = "******";
                                dr["P06"] = "******";
                                dr["P07"] = "******";



                            }
                        }
                    }

                }

                // DAL calls report failures through dbconn.ErrMsg rather than by throwing, so this
                // check turns any message left over into an exception, and the catch closes the
                // connection before rethrowing.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                dbconn.CloseConnection();

                return ToJson(dt);
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }



        }
        /// <summary>
        /// Runs the same DAL query as TaxCalF_Get but returns the DataTable itself: COUNTRY is not
        /// added to param, and there is no sorting, category stamping or masking, so any key the
        /// query reads must already be in param.
        /// </summary>
        public DataTable TaxCalF_GetDt(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(tok);

                DataSet ds = new DataSet();
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();

                DataTable dt = dal.TaxCalF_Get(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                dbconn.CloseConnection();

                // Gives the table a non-empty name; DataTable XML serialization refuses a table
                // whose name is not set.
                dt.TableName = "dt";

                return dt;
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// With BonusPayWage and ADDPAY_WAGE both 0 the outer test passes. When chkForeignerTax
        /// parses as true nothing further happens and no record is written; otherwise TAX_TYPE "N"
        /// and both NEGATIVE flags are added and GetNormalPcb computes and saves the record.
        /// BonusPayWage goes into param as 0 and GetNormalPcb subtracts it from txtWages.
        /// chkForeignerTax must parse as a bool, and param must not already hold any of the keys
        /// added here.
        /// </summary>
        public void TaxCalF_Save(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {

            decimal BonusPayWage = 0;
            decimal BonusPayWageExempt = 0;
            decimal drBasic = 0;
            decimal txtTaxExempt = 0;
            decimal ADDPAY_WAGE = 0;
            param.Add("BonusPayWage", BonusPayWage);

            if (BonusPayWage == 0 && ADDPAY_WAGE == 0)
            {
                // get normal pcb
                if (bool.Parse(param["chkForeignerTax"].ToString()) == true)
                {
                }
                else
                {



                    param.Add("TAX_TYPE", "N");
                    param.Add("NEGATIVE_YT", "N"); // normal or add pay do have YT ('-' '+' amount) already insert into T5
                    param.Add("NEGATIVE_KT", "N"); // normal or add pay do have KT ('-' '+' amount) already insert into T5

                    GetNormalPcb(accessTokenDB, param);
                }

            }




        }
        /// <summary>
        /// Opens a connection, runs the DAL delete and returns the DAL's integer result unchanged;
        /// a DAL error becomes an exception after the connection is closed.
        /// </summary>
        public int TaxCalF_Delete_ZeroPeriod(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(tok);

                DataSet ds = new DataSet();
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();

                int retVal = dal.TaxCalF_Delete_ZeroPeriod(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                dbconn.CloseConnection();

                return retVal;
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// Computes one month's tax figures in a fixed order, then saves them with
        /// dal.TaxCalF_Save: tax category, capped current relief, bracket deductions, annual
        /// chargeable income F_P, the bracket matching F_P, annual and monthly tax, zakat offset,
        /// and finally every figure added to param. GetPCB_F runs twice on the same param, first
        /// with a wage of 10000 to read deduction amounts and then with F_P to read the rate
        /// columns. TAXWAGES is removed after each run so that the next Add succeeds. Required keys
        /// include YEAR, txtEPF, txtZakatPaid, BonusPayWage, LoginMonth, LoginPeriod, MAX_RELIEF,
        /// txtWages, txtPCBPaid and TAX_TYPE.
        /// </summary>
        public void GetNormalPcb(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(tok);

                int YEAR = int.Parse(param["YEAR"].ToString());
                // K here, and F_K, F_KT, drWAGES_AM, F_Z and F_X below, are fixed at zero within
                // this method, so every term they appear in contributes nothing to F_P, the annual
                // tax or TAX_YEAR_AMT.
                int K = 0; //K:Self Relief
                decimal txtEPF = decimal.Parse(param["txtEPF"].ToString()); //K1:EPF
                decimal txtZakatPaid = decimal.Parse(param["txtZakatPaid"].ToString()); //Monthly Zakat
                // BonusPayWage, set to 0 by TaxCalF_Save, is later subtracted from txtWages; a
                // non-zero value lowers the monthly wage used in F_P.
                decimal drBasic = decimal.Parse(param["BonusPayWage"].ToString()); //Monthly wage
                int drWAGES_AM = 0; //Additional Pay (AM)
                int u = int.Parse(param["LoginMonth"].ToString());
                string TaxCategory = string.Empty; string TaxCategoryGroup = string.Empty; int DEPENDENT_CHILD = 0;
                bool KnowledgeWorker = false; bool ReturningExpert = false; string paramDisabled = string.Empty; string paramMaritalStatus = string.Empty;
                string DisabledIndividual = string.Empty; string DisabledSpouse = string.Empty;
                string MaritalStatus = string.Empty;
                param.Add("COUNTRY", accessTokenDB.LoginCountry);
                // Passing YEAR as LoginYear and 2012 as DefaultYear means the R and W categories
                // apply only when YEAR is at least 2012; LoginPeriod must also be in param for the
                // returning-expert test.
                GetEmpTaxCategory(param, ref TaxCategory, ref TaxCategoryGroup, ref DEPENDENT_CHILD, ref KnowledgeWorker, ref ReturningExpert,
                YEAR, 2012, ref DisabledIndividual, ref DisabledSpouse, ref MaritalStatus);
                decimal F_LP1 = GetCurMthTP1Relief(param);
                int F_K = 0; // relief personal
                decimal CUR_RELIEF = txtEPF + F_LP1;
                // The combined EPF and current-month TP1 relief is capped at 4000. For example,
                // EPF of 3500 plus TP1 of 800 makes 4300, which is stored as 4000 in both
                // CUR_RELIEF and F_K1.
                if (CUR_RELIEF > 4000) { CUR_RELIEF = 4000; }
                decimal F_K1 = CUR_RELIEF; // Relief EPF, SOCSO
                decimal F_D = 0;
                decimal F_S = 0;
                decimal F_RESIDENT = 0;
                decimal F_C = 0;

                decimal F_DU = 0;
                decimal F_SU = 0;
                // TAX_CATEGORY goes into param for the bracket lookup; paramDisabled and
                // paramMaritalStatus then carry the disabled-individual and disabled-spouse flags,
                // whatever the second name says, into GetPCB_F.
                param.Add("TAX_CATEGORY", TaxCategory); paramDisabled = DisabledIndividual; paramMaritalStatus = DisabledSpouse;
                // The first lookup uses a fixed wage of 10000 only to pick a bracket row whose
                // deduction columns are read; the F_M, F_R and F_B values of this row are ignored.
                param.Add("TAXWAGES", 10000);
                Dictionary<string, object> paramPCB_F = new Dictionary<string, object>();
                paramPCB_F.Add("DisabledIndividual", paramDisabled);
                paramPCB_F.Add("DisabledSpouse", paramMaritalStatus);
                GetPCB_F(param, ref paramPCB_F);

                param.Remove("TAXWAGES");
                paramPCB_F.Remove("DisabledIndividual");
                paramPCB_F.Remove("DisabledSpouse");
                // Once the two input flags are removed, Count is 0 when no bracket row matched,
                // and all deductions stay at zero. F_C scales the per-child amount; for example, 2
                // children at 2000 each give 4000.
                if (paramPCB_F.Count > 0)
                {
                    F_D = decimal.Parse(paramPCB_F["Deduction_Self"].ToString());
                    F_S = decimal.Parse(paramPCB_F["Deduction_Spouse"].ToString());
                    F_RESIDENT = decimal.Parse(paramPCB_F["Deduction_Children"].ToString());
                    F_C = DEPENDENT_CHILD * F_RESIDENT;
                    F_DU = decimal.Parse(paramPCB_F["Disable_Individual"].ToString());
                    F_SU = decimal.Parse(paramPCB_F["Disable_Spouse"].ToString()); //Disabled Wife

                }
                string lblDescription = GetDescription(param);

                // The value 12 in F_N both spreads the remaining relief (F_K2) and multiplies the
                // monthly wage; the monthly tax further down divides by F_N + 1 = 13.
                int F_N = 12;
                int df = F_N;
                decimal MAX_RELIEF = decimal.Parse(param["MAX_RELIEF"].ToString());
                // The remaining annual relief is spread over 12 months, never below zero and never
                // above this month's F_K1. MAX_RELIEF 4000 with F_K1 1000 gives 3000 / 12 = 250.
                // With F_K1 100 it gives 325, which is then capped to 100.
                decimal F_K2tmp = RTFCentNoRounding((MAX_RELIEF - (F_K + F_K1 + K)) / F_N);
                if (F_K2tmp < 0) { F_K2tmp = 0; }
                decimal F_K2Fixed = F_K2tmp;
                if (F_K1 < F_K2Fixed) { F_K2Fixed = F_K1; }
                int F_KT = 0; // Tax Relief Adjustment
                // The monthly wage is txtWages less BonusPayWage. It is used twice: once as the
                // current month (saved under key F_Y1), and once multiplied by F_N (saved under
                // key F_Y2). GROSS_WAGES_YT stays 0.
                decimal GROSS_WAGES_Y = decimal.Parse(param["txtWages"].ToString()) - drBasic + drWAGES_AM;
                decimal GROSS_WAGES_Y1 = GROSS_WAGES_Y;
                decimal GROSS_WAGES_YT = 0;

                decimal AccumulatedELPDeduction = GetAccumulatedELPDeduction(param);
                decimal NonGroup = GetCurMthTaxRefundDeductionNonGroup(param);
                decimal GroupTaxDeduction = GetCurMthTaxRefundDeductionGrouped(param);
                // The refund-code deductions for the month are the ungrouped total plus the
                // grouped total, each already capped by what remains of its annual maximum after
                // earlier months.
                decimal F_LP1T = NonGroup + GroupTaxDeduction;

                decimal subTax_K = F_KT - F_K;
                decimal subTaxWage_Y = GROSS_WAGES_Y - F_K1;
                decimal subTaxWage_Y1 = GROSS_WAGES_Y1 - F_K2Fixed;
                decimal subTaxWage_YT = GROSS_WAGES_YT - K;

                // Only the Y1 term is multiplied by F_N. Take txtWages 5000, F_K1 500, F_K2 250
                // and deductions of 9000 in total: 4500 + 4750 × 12 = 61500, less 9000 gives
                // 52500, which RTFCentNoRounding then fixes to two decimals.
                decimal F_P = RTFCentNoRounding((subTax_K) + (subTaxWage_Y) + (subTaxWage_Y1) * F_N + (subTaxWage_YT)
                    - (F_D + F_S + F_DU + F_SU + (F_C) + (AccumulatedELPDeduction + F_LP1T))
                );
                decimal F_Y2 = 0;
                decimal F_R = 0;
                decimal F_B = 0;

                param.Add("TAXWAGES", F_P);

                paramPCB_F = new Dictionary<string, object>();
                paramPCB_F.Add("DisabledIndividual", paramDisabled);
                paramPCB_F.Add("DisabledSpouse", paramMaritalStatus);
                // The second lookup uses the real F_P. It picks the bracket whose TAXWAGES_FROM to
                // TAXWAGES_TO range contains F_P and reads F_M, F_R and F_B from it. With no match
                // all three stay 0, and the annual and monthly tax come out 0.
                GetPCB_F(param, ref paramPCB_F);

                param.Remove("TAXWAGES");
                paramPCB_F.Remove("DisabledIndividual");
                paramPCB_F.Remove("DisabledSpouse");
                if (paramPCB_F.Count > 0)
                {
                    F_Y2 = decimal.Parse(paramPCB_F["TaxableWage"].ToString());
                    F_R = decimal.Parse(paramPCB_F["TaxableRate"].ToString());
                    F_B = decimal.Parse(paramPCB_F["TaxableAmt"].ToString());
                }

                int F_Z = 0;
                int F_X = 0;

                decimal TaxableWage = F_Y2;
                decimal TaxableAmt = F_B;
                // From YEAR 2012 onward, a knowledge worker has both F_M and F_B zeroed, so annual
                // tax is F_P × F_R / 100. A returning expert has only F_M zeroed, giving F_P × F_R
                // / 100 + F_B. In both cases the saved F_M and F_B keys still hold the bracket
                // values.
                if (YEAR >= 2012)
                {
                    if (KnowledgeWorker)
                    {
                        TaxableAmt = 0;
                        TaxableWage = 0;
                    }
                    else if (ReturningExpert)
                    {
                        TaxableWage = 0;
                    }
                }

                // Take F_P 52500, F_M 50000, F_R 13 and F_B 1800: 2500 × 0.13 + 1800 = 2125 for
                // the year. Divided by 13 that is 163.4615, cut to 163.46, and for TAX_TYPE "N"
                // raised to 163.50 by RTFHighest5Cent.
                decimal TAX_ANNUAL_AMT = RTFCentNoRounding((F_P - TaxableWage) * (F_R / 100) + TaxableAmt);
                decimal GROSS_TAX_AMT = RTFCentNoRounding((TAX_ANNUAL_AMT - (F_Z + F_X)) / (F_N + 1));
                // A monthly figure under 10, such as 9.95, becomes 0 before any five-cent raising,
                // so a "N" record then saves GROSS_TAX_AMT 0.
                if (GROSS_TAX_AMT < 10) { GROSS_TAX_AMT = 0; }
                if (param["TAX_TYPE"].ToString() == "N")
                {
                    GROSS_TAX_AMT = RTFHighest5Cent(GROSS_TAX_AMT);
                }

                // The zakat offset is the absolute difference between txtZakatPaid and the month's
                // manual zakat total. Paid 50 with manual 20 gives 30, and paid 50 with manual 80
                // also gives 30. The offset is saved as CUR_ZAKAT_AMT.
                decimal kzak = GetCurMthTaxRebetManualZakat(param);
                kzak = kzak * (-1);
                kzak = kzak + txtZakatPaid;
                kzak = Math.Abs(kzak);
                decimal CUR_ZAKAT_AMT = kzak;

                // DEDUCT TAX REBATE MANUALLY FROM GROSS TAX
                decimal tmpGrossTaxMinZakat = GROSS_TAX_AMT - kzak;
                // Only for TAX_TYPE "N" is the gross-less-zakat figure floored at 0; for other
                // types it can go negative.
                if (param["TAX_TYPE"].ToString() == "N")
                {
                    if (tmpGrossTaxMinZakat < 0) { tmpGrossTaxMinZakat = 0; }
                }
                // The value finally saved as NETT_TAX_AMT is the absolute value of txtPCBPaid, so
                // -120.50 is stored as 120.50.
                decimal NETT_TAX_AMT = tmpGrossTaxMinZakat;
                //NOTE: Deduct negative & add positive will goes into T4 table Tax Deduct (Curr) || T4.DR_TAX
                NETT_TAX_AMT = Math.Abs(decimal.Parse(param["txtPCBPaid"].ToString()));
                //NOTE: PCB Paid will goes into T4 table PCB Paid (Curr) || T4.CR_TAX
                decimal TAX_YEAR_AMT; // NOTE: CFWD TO NEXT MONTH
                // For "N", the carried-forward annual tax is the bracket formula without cent
                // rounding: 2125 in the example above. For other types it is F_X plus the rounded
                // monthly tax times 13; for example, 163.46 × 13 = 2124.98.
                if (param["TAX_TYPE"].ToString() == "N")
                {
                    TAX_YEAR_AMT = (F_P - TaxableWage) * (F_R / 100) + TaxableAmt;
                }
                else
                {
                    TAX_YEAR_AMT = RTFCentNoRounding(F_X + GROSS_TAX_AMT * (F_N + 1));
                }

                decimal TAX_EXEMPT = GetTaxExempt(param);
                decimal ADDPAY_EXEMPT = 0;

                // Several keys differ from the locals that feed them. F_Y gets F_KT, which is 0.
                // F_Y1 and F_Y2 both get the monthly wage. F_M gets the bracket's F_M value. F_LP1
                // gets the refund-deduction total, while TP1_RELIEF gets the TP1 relief, and F_N
                // gets df. Each Add throws if param already holds the key.
                param.Add("DESCRIPTION", lblDescription);
                param.Add("TP1_RELIEF", F_LP1);
                param.Add("CUR_RELIEF", CUR_RELIEF);
                param.Add("F_K", F_K);
                param.Add("F_K1", F_K1);
                param.Add("F_K2", F_K2Fixed);
                param.Add("F_KT", 0);
                param.Add("F_N", df);
                param.Add("F_Y", F_KT);
                param.Add("F_Y1", GROSS_WAGES_Y);
                param.Add("F_Y2", GROSS_WAGES_Y1);
                param.Add("F_YT", GROSS_WAGES_YT);
                param.Add("F_D", F_D);
                param.Add("F_S", F_S);
                param.Add("F_C", F_C);
                param.Add("F_ELP", AccumulatedELPDeduction);
                param.Add("F_LP1", F_LP1T);
                param.Add("F_P", F_P);
                param.Add("F_M", F_Y2);
                param.Add("F_R", F_R);
                param.Add("F_B", F_B);
                param.Add("F_Z", F_Z);
                param.Add("F_X", F_X);
                param.Add("GROSS_TAX_AMT", GROSS_TAX_AMT);
                param.Add("CUR_ZAKAT_AMT", CUR_ZAKAT_AMT);
                param.Add("NETT_TAX_AMT", NETT_TAX_AMT);
                param.Add("TAX_YEAR_AMT", TAX_YEAR_AMT);
                param.Add("STATUS", "A");
                param.Add("REMARKS", ":From Modify Employee PCB History Records");
                param.Add("TAX_EXEMPT", TAX_EXEMPT);
                param.Add("ADDPAY_EXEMPT", ADDPAY_EXEMPT);
                //-- add F_DU F_SU FOR DISABLED WIFE & INDIVIDUAL

                param.Add("F_DU", F_DU);
                param.Add("F_SU", F_SU);

                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
                // Writes the assembled param as the record; STATUS "A" and the fixed REMARKS text
                // are among the values passed to the DAL.
                dal.TaxCalF_Save(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                dbconn.CloseConnection();
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// Returns the employee's relief entries as JSON, with a MARITAL_STATUS column appended. On
        /// HEADER rows that column is filled with the employee's marital status code next to the
        /// computed tax category; other rows leave it DBNull. GetEmpTaxCategory runs with LoginYear
        /// and DefaultYear both 0, so R and W categories apply regardless of year.
        /// </summary>
        public string Emp_TaxRef_My_Get(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(tok);

                DataSet ds = new DataSet();
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();

                DataTable dt = dal.Emp_TaxRef_My_Get(dbconn, param);
                dt.Columns.Add("MARITAL_STATUS", typeof(String));

                string TaxCategory = string.Empty; string TaxCategoryGroup = string.Empty; int DEPENDENT_CHILD = 0;
                bool KnowledgeWorker = false; bool ReturningExpert = false; string paramDisabled = string.Empty; string paramMaritalStatus = string.Empty;
                string DisabledIndividual = string.Empty; string DisabledSpouse = string.Empty;
                int LoginYear = 0; int DefaultYear = 0; string MaritalStatus = string.Empty;

                GetEmpTaxCategory(param, ref TaxCategory, ref TaxCategoryGroup, ref DEPENDENT_CHILD, ref KnowledgeWorker, ref ReturningExpert,
                LoginYear, DefaultYear, ref DisabledIndividual, ref DisabledSpouse, ref MaritalStatus);

                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["PART"].ToString().Trim() == "HEADER")
                    {
                        dr["TAX_CATEGORY"] = TaxCategory;
                        dr["MARITAL_STATUS"] = MaritalStatus;
                    }
                }

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                dbconn.CloseConnection();

                return ToJson(dt);
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// The save is rejected with "Exceed maximum annual limit" when
        /// CheckAccumlatedReliefWithMaxAmount finds the new AMOUNT would pass a per-code or group
        /// cap. The check runs on the connection opened here, before the DAL insert, and the thrown
        /// exception reaches the catch, which closes that connection.
        /// </summary>
        public void Emp_TaxRef_My_Save(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(tok);

                DataSet ds = new DataSet();
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();

                bool CheckIfAccumlatedReliefWithMaxAmount = CheckAccumlatedReliefWithMaxAmount(dbconn, param, "SAVE");

                if (CheckIfAccumlatedReliefWithMaxAmount == true)
                {
                    dbconn.ErrMsg = "Exceed maximum annual limit";
                    throw new Exception(dbconn.ErrMsg);
                }

                dal.Emp_TaxRef_My_Save(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                dbconn.CloseConnection();
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// Follows the same flow as Emp_TaxRef_My_Save, but the cap check runs in "UPDATE" mode,
        /// where the stored amount of the entry with the same PERIOD and REFUND_CODE is replaced by
        /// the new AMOUNT before totals are compared.
        /// </summary>
        public void Emp_TaxRef_My_Update(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(tok);

                DataSet ds = new DataSet();
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();

                bool CheckIfAccumlatedReliefWithMaxAmount = CheckAccumlatedReliefWithMaxAmount(dbconn, param, "UPDATE");

                if (CheckIfAccumlatedReliefWithMaxAmount == true)
                {
                    dbconn.ErrMsg = "Exceed maximum annual limit";
                    throw new Exception(dbconn.ErrMsg);
                }

                dal.Emp_TaxRef_My_Update(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                dbconn.CloseConnection();
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// The delete runs without any cap check; a DAL error becomes an exception after the
        /// connection is closed.
        /// </summary>
        public void Emp_TaxRef_My_Delete(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(tok);

                DataSet ds = new DataSet();
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();


                dal.Emp_TaxRef_My_Delete(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                dbconn.CloseConnection();
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// Returns true when an AMOUNT being saved or updated would exceed its refund code's annual
        /// maximum or its group's combined maximum. dtRefundCode supplies MAX_REFUND for each code.
        /// A grouped code reads the group's accumulated rows and the group MAX_REFUND
        /// (MaxCombination); an ungrouped code reads only its own accumulated rows. MaxAmtPerYear
        /// of 0, including the case of no code rows, returns false. An empty AMOUNT counts as 0. A
        /// Type other than "SAVE" or "UPDATE" leaves the result false.
        /// </summary>
        public bool CheckAccumlatedReliefWithMaxAmount(DbConnect dbconn, Dictionary<string, object> param,string Type)
        {
            bool HaveAmtExceedMaxAmount = false;
            decimal ProcessAmt = string.IsNullOrEmpty(param["AMOUNT"].ToString()) ? 0 : decimal.Parse(param["AMOUNT"].ToString());
            decimal MaxAmtPerYear = 0; decimal Amt = 0; decimal SumAmtAccumlated = 0; decimal MaxCombination = 0;
            DataTable dt = new DataTable();
            DataTable dtRefundCode = new DataTable();
            DataTable dtRefundCodeWithGroup = new DataTable();
            var dal = new EmpPcbEntryDAL();
            try
            {
                dtRefundCode = dal.GetRefundCodeMaxAmount(dbconn, param);
                foreach (DataRow dr in dtRefundCode.Rows)
                {
                    // The SPOUSE group is accepted only when MARITAL_STATUS is "3" or "4"; any
                    // other status throws the alimony message at once, and the calling Save or
                    // Update closes its connection and rethrows.
                    if (dr["GROUP_CODE"].ToString() == "SPOUSE")
                    {
                        if (param["MARITAL_STATUS"].ToString() == "3" || param["MARITAL_STATUS"].ToString() == "4")
                        {
                            if (!string.IsNullOrEmpty(dr["GROUP_CODE"].ToString()))
                            {
                                // GROUP_CODE is added for the two group queries and stays in param
                                // after the method returns, so param must not contain it on entry.
                                param.Add("GROUP_CODE", dr["GROUP_CODE"].ToString());
                                dtRefundCodeWithGroup = dal.GetRefundCodeMaxAmountByGroupCode(dbconn, param);
                                dt = dal.GetAccumlatedReliefWithMaxAmountByGroupCode(dbconn, param);
                                if (dt.Rows.Count > 0)
                                {
                                    DataRow[] drResultsOnlyGroup = dt.Select("GROUP_CODE ='" + dr["GROUP_CODE"].ToString() + "'");
                                    if (dtRefundCodeWithGroup.Rows.Count > 0)
                                    {
                                        // MaxCombination is read only when the employee already
                                        // has accumulated rows for the group; with none it stays 0
                                        // and only the per-code cap applies.
                                        MaxCombination = decimal.Parse(dtRefundCodeWithGroup.Rows[0]["MAX_REFUND"].ToString());
                                    }
                                }
                            }
                            else
                            {
                                dt = dal.GetAccumlatedReliefWithMaxAmount(dbconn, param);

                            }


                            // When dtRefundCode has several rows, MaxAmtPerYear and dt keep the
                            // values from the last row processed.
                            MaxAmtPerYear = decimal.Parse(dr["MAX_REFUND"].ToString());
                        }
                        else
                        {
                            throw new Exception("Alimony can only be entered if the employee's \r\n Tax Marital Status is 'Married and Spouse Working' \r\n or 'Divorced/Widowed/Widower'.");
                        }

                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(dr["GROUP_CODE"].ToString()))
                        {
                            param.Add("GROUP_CODE", dr["GROUP_CODE"].ToString());
                            dtRefundCodeWithGroup = dal.GetRefundCodeMaxAmountByGroupCode(dbconn, param);
                            dt = dal.GetAccumlatedReliefWithMaxAmountByGroupCode(dbconn, param);
                            if (dt.Rows.Count > 0)
                            {
                                DataRow[] drResultsOnlyGroup = dt.Select("GROUP_CODE ='" + dr["GROUP_CODE"].ToString() + "'");
                                if (dtRefundCodeWithGroup.Rows.Count > 0)
                                {
                                    MaxCombination = decimal.Parse(dtRefundCodeWithGroup.Rows[0]["MAX_REFUND"].ToString());
                                }
                            }
                        }
                        else
                        {
                            dt = dal.GetAccumlatedReliefWithMaxAmount(dbconn, param);

                        }

                        MaxAmtPerYear = decimal.Parse(dr["MAX_REFUND"].ToString());
                    }
                }



                if (MaxAmtPerYear > 0)
                {
                    if (dt.Rows.Count > 0)
                    {
                        if (Type == "SAVE")
                        {
                            // In SAVE mode the new amount is added on top of everything
                            // accumulated. With a per-code cap of 3000, a group cap of 7000 and
                            // 6500 already used in the group, a new 600 makes 7100 and is
                            // rejected. A new 3500 is rejected by the per-code cap before the
                            // group total is checked.
                            foreach (DataRow drAcc in dt.Rows)
                            {
                                Amt = decimal.Parse(drAcc["AccumAmt"].ToString());
                                SumAmtAccumlated += Amt;
                            }

                            //MaxCombination - Max Amt for super group, for example, k36 max amt for k31,k32,k33,k34,k35
                            if (MaxCombination > 0)
                            {
                                if (ProcessAmt > MaxAmtPerYear)
                                {
                                    HaveAmtExceedMaxAmount = true;
                                }
                                else if (SumAmtAccumlated + ProcessAmt > MaxCombination)
                                {
                                    HaveAmtExceedMaxAmount = true;
                                }
                                else
                                {
                                    HaveAmtExceedMaxAmount = false;
                                }
                            }
                            else
                            {
                                if (SumAmtAccumlated + ProcessAmt > MaxAmtPerYear)
                                {
                                    HaveAmtExceedMaxAmount = true;
                                }
                                else
                                {
                                    HaveAmtExceedMaxAmount = false;
                                }
                            }

                        }
                        else if (Type == "UPDATE")
                        {
                            // In UPDATE mode the stored amount of the row being edited, matched by
                            // AccumPeriod and REFUND_CODE, is replaced by the new amount, so that
                            // entry is not counted twice. For example, rows of 1000 and 1500 with
                            // the 1500 edited to 2500 sum to 3500, which exceeds a 3000 cap.
                            foreach (DataRow drAcc in dt.Rows)
                            {
                                if (drAcc["AccumPeriod"].ToString() == param["PERIOD"].ToString()
                                && drAcc["REFUND_CODE"].ToString() == param["REFUND_CODE"].ToString())
                                {
                                    Amt = ProcessAmt;
                                }
                                else
                                {
                                    Amt = decimal.Parse(drAcc["AccumAmt"].ToString());
                                }
                                SumAmtAccumlated += Amt;
                            }

                            if (MaxCombination > 0)
                            {
                                if (ProcessAmt > MaxAmtPerYear)
                                {
                                    HaveAmtExceedMaxAmount = true;
                                }
                                else if (SumAmtAccumlated > MaxCombination)
                                {
                                    HaveAmtExceedMaxAmount = true;
                                }
                                else
                                {
                                    HaveAmtExceedMaxAmount = false;
                                }
                            }
                            else
                            {
                                if (SumAmtAccumlated > MaxAmtPerYear)
                                {
                                    HaveAmtExceedMaxAmount = true;
                                }
                                else
                                {
                                    HaveAmtExceedMaxAmount = false;
                                }
                            }

                        }

                    }
                    //Insert no combination
                    else if (dtRefundCode.Rows.Count > 0)
                    {
                        // With no accumulated rows yet, only the new amount itself is compared
                        // with the per-code cap: 3000 passes a cap of 3000, and 3000.01 does not.
                        if (ProcessAmt > MaxAmtPerYear)
                        {
                            HaveAmtExceedMaxAmount = true;
                        }
                        else
                        {
                            HaveAmtExceedMaxAmount = false;
                        }
                    }
                }
                else
                {
                    HaveAmtExceedMaxAmount = false;
                }


            }
            catch
            {
                throw;
            }
            return HaveAmtExceedMaxAmount;
        }
        /// <summary>
        /// Returns the tax reference table rows as JSON exactly as the DAL returns them, with no
        /// category stamping or masking.
        /// </summary>
        public string PcbRef_Tbl_My_Get(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(tok);

                DataSet ds = new DataSet();
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();

                DataTable dt = dal.PcbRef_Tbl_My_Get(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                dbconn.CloseConnection();

                return ToJson(dt);
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// Returns the reference rows for the refund code in param as JSON, unchanged; a DAL error
        /// becomes an exception after the connection is closed.
        /// </summary>
        public string PcbRef_Tbl_My_Get_By_RefundCode(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(tok);

                DataSet ds = new DataSet();
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();

                DataTable dt = dal.PcbRef_Tbl_My_Get_By_RefundCode(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                dbconn.CloseConnection();

                return ToJson(dt);
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// The month's TP1 relief is the first row's TOT_AMT for the CPFEMPEE group, or 0 with no
        /// rows, plus the C17 amount above its annual cap from GetCurMthTP1ReliefAnnuity. It uses
        /// the dbconn already opened by the calling entry method.
        /// </summary>
        public decimal GetCurMthTP1Relief(Dictionary<string, object> param)
        {
            decimal TP1_RELIEF = 0;

            decimal TP1AnnAmt = GetCurMthTP1ReliefAnnuity(param);

            EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
            DataTable dt = dal.Emp_TaxRef_My_Join_PcbRefTbl_Get_By_EmpCode_Year_Period_GroupCode(dbconn, param, "CPFEMPEE");
            if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
            if (dt.Rows.Count != 0)
            {
                TP1_RELIEF = decimal.Parse(dt.Rows[0]["TOT_AMT"].ToString());
            }
            if (TP1AnnAmt > 0)
            {
                TP1_RELIEF += TP1AnnAmt;
            }
            return TP1_RELIEF;
        }
        /// <summary>
        /// Returns the part of this month's C17 amount that lies above that code's annual cap, with
        /// REFUND_CODE and APPROVAL "Y" placed in param only for the lookup. With a cap of 3000 and
        /// a current amount of 800: accumulated 2500 gives 300, accumulated 1000 gives 0, and
        /// accumulated at or above 3000 leaves the full 800. With no cap row the cap is 0, so the
        /// full amount is returned.
        /// </summary>
        public decimal GetCurMthTP1ReliefAnnuity(Dictionary<string, object> param)
        {
            decimal TP1_RELIEF = 0;

            string Annuity = "C17";

            param.Add("REFUND_CODE", Annuity);
            param.Add("APPROVAL", "Y");
            decimal AmtAnn = GetTaxRefundCurrentDeductionAmtByCode(param);
            param.Remove("REFUND_CODE");
            param.Remove("APPROVAL");
            if (AmtAnn > 0)
            {
                decimal MaxRefundAn = GetPCBRefundMaxRefund(param, Annuity);
                decimal AccumAnnAmt = GetTaxRefundAccumAmt(param, Annuity);

                if (AccumAnnAmt < MaxRefundAn)
                {
                    if (AccumAnnAmt + AmtAnn >= MaxRefundAn)
                    {
                        AmtAnn = AccumAnnAmt + AmtAnn - MaxRefundAn;
                    }
                    else
                    {
                        AmtAnn = 0;
                    }

                }

                if (AmtAnn > 0)
                {
                    TP1_RELIEF = AmtAnn;
                }
            }
            return TP1_RELIEF;
        }
        /// <summary>
        /// Year-to-date relief is the previous employment's F_K1 plus F_KT, plus the stored
        /// TOT_RELIEF total for months after January. January is recognised only by the exact text
        /// "01" in LoginMonth.
        /// </summary>
        public decimal GetAccumulatedRelief(Dictionary<string, object> param)
        {
            decimal GROSS_WAGES_YT = 0;
            decimal F_Y1tmp = 0;

            DataTable dtPrevEmp = GetPrevEmploymentPayData(param);

            if (dtPrevEmp.Rows.Count != 0)
            {
                F_Y1tmp = decimal.Parse(dtPrevEmp.Rows[0]["F_K1"].ToString()) + decimal.Parse(dtPrevEmp.Rows[0]["F_KT"].ToString());
            }
            else
            {
                F_Y1tmp = 0;
            }
            // This is for January only
            if (param["LoginMonth"].ToString() == "01")
            {
                GROSS_WAGES_YT = F_Y1tmp;
            }
            // This is for Feb and next month onwards
            else
            {

                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
                DataTable dt = dal.TaxCalF_Get_By_EmpCode_TaxType_Period_Status(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                if (dt.Rows.Count != 0)
                {
                    GROSS_WAGES_YT = F_Y1tmp + decimal.Parse(dt.Rows[0]["TOT_RELIEF"].ToString());
                }
                else
                {
                    GROSS_WAGES_YT = F_Y1tmp;
                }
            }
            return GROSS_WAGES_YT;
        }
        /// <summary>
        /// Year-to-date taxable wage is the previous employment's F_Y1 plus F_YT, plus the stored
        /// TOT_TAX_WAGE for months after January. Both tables are disposed once their values are
        /// read.
        /// </summary>
        public decimal GetAccumulatedTaxWage(Dictionary<string, object> param)
        {
            decimal GROSS_WAGES_YT = 0;
            decimal F_Y1tmp = 0;

            DataTable dtPrevEmp = GetPrevEmploymentPayData(param);

            if (dtPrevEmp.Rows.Count != 0)
            {
                F_Y1tmp = decimal.Parse(dtPrevEmp.Rows[0]["F_Y1"].ToString()) + decimal.Parse(dtPrevEmp.Rows[0]["F_YT"].ToString());
            }
            else
            {
                F_Y1tmp = 0;
            }

            dtPrevEmp.Dispose();

            // This is for January only
            if (param["LoginMonth"].ToString() == "01")
            {
                GROSS_WAGES_YT = F_Y1tmp;
            }
            // This is for Feb and next month onwards
            else
            {

                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();

                DataTable dt = dal.TaxCalF_Get_TotalTaxWage(dbconn, param);


                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                if (dt.Rows.Count != 0)
                {
                    GROSS_WAGES_YT = F_Y1tmp + decimal.Parse(dt.Rows[0]["TOT_TAX_WAGE"].ToString());
                }
                else
                {
                    GROSS_WAGES_YT = F_Y1tmp;
                }

                dt.Dispose();
            }
            return GROSS_WAGES_YT;
        }
        /// <summary>
        /// Year-to-date ELP deduction is 0 in January, with no database call, and otherwise the
        /// first row's TOT_AMT, or 0 when no row exists.
        /// </summary>
        public decimal GetAccumulatedELPDeduction(Dictionary<string, object> param)
        {
            // This is for January only
            if (param["LoginMonth"].ToString() == "01")
            {
                return 0;
            }
            // This is for Feb and next month onwards
            else
            {

                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
                DataTable dt = dal.GetAccumulatedELPDeduction(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                if (dt.Rows.Count != 0)
                {
                    return decimal.Parse(dt.Rows[0]["TOT_AMT"].ToString());
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Builds a tax category from the first employee row. Marital status chooses K1, KN or KA,
        /// and the dependent-child count is appended to KN and KA. The code switches to the R or W
        /// form for returning-expert or knowledge-worker employees when LoginYear &gt;=
        /// DefaultYear. For example, "M" with no "F" wife flag, 2 children and PCB_TYPE "REP"
        /// within its period gives "RA2". Returning expert is tested first, so it wins when both
        /// apply. An unlisted marital code leaves TaxCategory and TaxCategoryGroup as passed in.
        /// </summary>
        public void GetEmpTaxCategory(Dictionary<string, object> param, ref string TaxCategory, ref string TaxCategoryGroup, ref int DEPENDENT_CHILD,
            ref bool KnowledgeWorker, ref bool ReturningExpert, int LoginYear, int DefaultYear, ref string DisabledIndividual,
            ref string DisabledSpouse, ref string MaritalStatus)
        {
            EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
            DataTable dt = dal.Employee_Get(dbconn, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }

            DateTime DETDATE = new DateTime(2015, 12, 31);

            // Throws IndexOutOfRangeException when Employee_Get returns no row, and DateTime.Parse
            // throws on an empty or unparseable HIRED_DATE, so the employee record must exist and
            // carry a hire date.
            DataRow dr = dt.Rows[0];
            string marital_status = dr["MARITAL_STATUS"].ToString().Trim();
            string P_TYPE = dr["PCB_TYPE"].ToString().Trim();
            DateTime hired = DateTime.Parse(dr["HIRED_DATE"].ToString());
            int ReferralEndorsePeriod = string.IsNullOrEmpty(dr["REF_ENDRERIOD"].ToString()) ? 0 : int.Parse(dr["REF_ENDRERIOD"].ToString());
            DEPENDENT_CHILD = string.IsNullOrEmpty(dr["DEPENDENT_CHILD"].ToString()) ? 0 : int.Parse(dr["DEPENDENT_CHILD"].ToString());
            string WIFE_WORK_STATUS = dr["WIFE_WORK_STATUS"].ToString().Trim();

            int LoginPeriod = int.Parse(param["LoginPeriod"].ToString());

            // An empty REF_ENDRERIOD reads as 0, so a "REP" employee then counts as a returning
            // expert only when LoginPeriod is 0 or less; both values are compared as integers.
            ReturningExpert = P_TYPE == "REP" && LoginPeriod <= ReferralEndorsePeriod ? true : false;
            KnowledgeWorker = P_TYPE == "IRDA" ? true : false;

            DisabledIndividual = dr["DISABLEDINDIVIDUAL"].ToString().Trim();
            DisabledSpouse = dr["DISABLEDSPOUSE"].ToString().Trim();
            MaritalStatus = marital_status;

            //single
            if (marital_status == "1" || marital_status == "S")
            {
                TaxCategoryGroup = "K1"; TaxCategory = "K1";
                if (LoginYear >= DefaultYear)
                {
                    if (ReturningExpert)
                    {
                        TaxCategoryGroup = "R1"; TaxCategory = "R1";
                    }
                    else if (KnowledgeWorker)
                    {
                        TaxCategoryGroup = "W1"; TaxCategory = "W1";
                    }
                }
            }
            //divorced, widowed
            else if (marital_status == "W" || marital_status == "R" || marital_status == "P" || marital_status == "D" || marital_status == "4")
            {
                // With children, divorced or widowed statuses take the same KN form used for
                // married status "3"; without children they fall back to K1.
                if (DEPENDENT_CHILD == 0)
                {
                    TaxCategoryGroup = "K1"; TaxCategory = "K1";
                    if (LoginYear >= DefaultYear)
                    {
                        if (ReturningExpert)
                        {
                            TaxCategoryGroup = "R1"; TaxCategory = "R1";
                        }
                        else if (KnowledgeWorker)
                        {
                            TaxCategoryGroup = "W1"; TaxCategory = "W1";
                        }
                    }
                }
                else
                {
                    TaxCategoryGroup = "KN"; TaxCategory = "KN" + DEPENDENT_CHILD;
                    if (LoginYear >= DefaultYear)
                    {
                        if (ReturningExpert)
                        {
                            TaxCategoryGroup = "RN"; TaxCategory = "RN" + DEPENDENT_CHILD;
                        }
                        else if (KnowledgeWorker)
                        {
                            TaxCategoryGroup = "WN"; TaxCategory = "WN" + DEPENDENT_CHILD;
                        }
                    }
                }
            }
            //married
            else if (marital_status == "M" || marital_status == "2" || marital_status == "3")
            {
                // Status "3" or WIFE_WORK_STATUS "F" selects KN, and any other married case
                // selects KA. The count is appended even when it is zero, so a childless married
                // employee gets "KN0" or "KA0".
                if (marital_status == "3" || WIFE_WORK_STATUS == "F")
                {
                    TaxCategoryGroup = "KN"; TaxCategory = "KN" + DEPENDENT_CHILD;
                    if (LoginYear >= DefaultYear)
                    {
                        if (ReturningExpert)
                        {
                            TaxCategoryGroup = "RN"; TaxCategory = "RN" + DEPENDENT_CHILD;
                        }
                        else if (KnowledgeWorker)
                        {
                            TaxCategoryGroup = "WN"; TaxCategory = "WN" + DEPENDENT_CHILD;
                        }
                    }
                }
                else
                {
                    TaxCategoryGroup = "KA"; TaxCategory = "KA" + DEPENDENT_CHILD;
                    if (LoginYear >= DefaultYear)
                    {
                        if (ReturningExpert)
                        {
                            TaxCategoryGroup = "RA"; TaxCategory = "RA" + DEPENDENT_CHILD;
                        }
                        else if (KnowledgeWorker)
                        {
                            TaxCategoryGroup = "WA"; TaxCategory = "WA" + DEPENDENT_CHILD;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads only the first row's TOTAL_AMT and REFUND_CODE and caps the amount so that
        /// year-to-date use stays within the code's maximum. With a maximum of 2500 and a current
        /// amount of 800, used 2000 gives 500, and used 2600 leaves a negative remainder that adds
        /// nothing. With no cap row the maximum is 0, so nothing is allowed.
        /// </summary>
        public decimal GetCurMthTaxRefundDeductionNonGroup(Dictionary<string, object> param)
        {
            decimal TAX_DEDUCT_AMT = 0;
            EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
            DataTable dt = dal.GetCurMthTaxRefundDeductionNonGroup(dbconn, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
            decimal AmtTr = 0; string refundCode = string.Empty;

            if (dt.Rows.Count != 0)
            {
                AmtTr = decimal.Parse(dt.Rows[0]["TOTAL_AMT"].ToString());
                refundCode = dt.Rows[0]["REFUND_CODE"].ToString().Trim();
            }

            if (AmtTr > 0)
            {
                decimal MaxRefund = GetPCBRefundMaxRefund(param, refundCode);
                decimal AccumAmt = GetTaxRefundAccumAmt(param, refundCode);
                if (AccumAmt + AmtTr >= MaxRefund)
                {
                    AmtTr = MaxRefund - AccumAmt;
                }
                if (AmtTr > 0)
                {
                    TAX_DEDUCT_AMT += AmtTr;
                }
            }

            if (TAX_DEDUCT_AMT != 0)
            {
                return TAX_DEDUCT_AMT;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// For each group code, each member code's current amount is first capped by that code's
        /// own remaining allowance. The group's summed allowance is then capped by the group limit,
        /// taken from the member whose REFUND_CODE equals the group code. For example, members
        /// using 2000 of 3000 and 3000 of 4000, with current amounts 500 and 2000, allow 500 and
        /// 1000. A group limit of 7000 keeps the 1500, and a limit of 6000 cuts it to 1000. Without
        /// such a member, no group cap applies.
        /// </summary>
        public decimal GetCurMthTaxRefundDeductionGrouped(Dictionary<string, object> param)
        {
            decimal TAX_DEDUCT_AMT = 0;
            Dictionary<string, object> refundData = new Dictionary<string, object>();
            List<Dictionary<string, object>> refundDataList = new List<Dictionary<string, object>>();
            EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
            DataTable dt = dal.EmpTaxRefMy_Get_GroupCode(dbconn, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                DataTable dtEmpTaxRef = dal.GetRefundCode(dbconn, param, dr["GROUP_CODE"].ToString().Trim());
                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                for (int i2 = 0; i2 < dtEmpTaxRef.Rows.Count; i2++)
                {
                    DataRow dr2 = dtEmpTaxRef.Rows[i2];
                    decimal MaxLimit = GetPCBRefundMaxRefund(param, dr2["REFUND_CODE"].ToString().Trim()); // As per Maximum allowed by IRBM
                    decimal AccumulateAmt = GetTaxRefundAccumAmt(param, dr2["REFUND_CODE"].ToString().Trim()); // Accumulated Amount

                    // Clamping stops the group total from counting more than each code's maximum:
                    // 3500 used against a 3000 maximum counts as 3000.
                    if (AccumulateAmt >= MaxLimit) { AccumulateAmt = MaxLimit; }

                    // REFUND_CODE and APPROVAL "Y" are added only for this lookup and removed
                    // straight after, so the next iteration can add them again; param must not
                    // hold them on entry.
                    param.Add("REFUND_CODE", dr2["REFUND_CODE"].ToString().Trim());
                    param.Add("APPROVAL", "Y");
                    decimal CurrMthAmt = GetTaxRefundCurrentDeductionAmtByCode(param); // Current Month Amount
                    param.Remove("REFUND_CODE");
                    param.Remove("APPROVAL");

                    decimal CurrMthAmtAllow = CurrMthAmt;

                    // With a maximum of 3000 and a current amount of 500, used 2800 allows 200,
                    // and used already at 3000 allows 0, never a negative amount.
                    if (AccumulateAmt + CurrMthAmt >= MaxLimit) { CurrMthAmtAllow = MaxLimit - AccumulateAmt; if (CurrMthAmtAllow < 0) { CurrMthAmtAllow = 0; } } // If accumulated amount exceeds the maximum amount,

                    refundData = new Dictionary<string, object>();
                    refundData.Add("RefundCode", dr2["REFUND_CODE"].ToString().Trim());
                    refundData.Add("IsGroupCode", dr2["REFUND_CODE"].ToString().Trim() == dr["GROUP_CODE"].ToString().Trim() ? true : false);
                    refundData.Add("MaxLimit", MaxLimit);
                    refundData.Add("AccumulateAmt", AccumulateAmt);
                    refundData.Add("CurrMthAmt", CurrMthAmt);
                    refundData.Add("CurrMthAmtAllow", CurrMthAmtAllow);

                    refundDataList.Add(refundData);
                }
                decimal MaxLimitGroupCode = 0;
                decimal TotalAccumulateAmt = 0;
                decimal AccCurrMthAmt = 0;
                decimal AccCurrMthAmtAllow = 0;
                foreach (Dictionary<string, object> item in refundDataList)
                {
                    // Get the max limit of the Group Code
                    if (item != null)
                    {
                        if (bool.Parse(item["IsGroupCode"].ToString())) { MaxLimitGroupCode = decimal.Parse(item["MaxLimit"].ToString()); }
                        TotalAccumulateAmt += decimal.Parse(item["AccumulateAmt"].ToString());
                        AccCurrMthAmt += decimal.Parse(item["CurrMthAmt"].ToString());
                        AccCurrMthAmtAllow += decimal.Parse(item["CurrMthAmtAllow"].ToString());
                    }
                }
                if (MaxLimitGroupCode != 0)
                {
                    if (TotalAccumulateAmt + AccCurrMthAmtAllow >= MaxLimitGroupCode) { AccCurrMthAmtAllow = MaxLimitGroupCode - TotalAccumulateAmt; if (AccCurrMthAmtAllow < 0) { AccCurrMthAmtAllow = 0; } }// If accumulated amount exceeds the maximum amount,
                }
                TAX_DEDUCT_AMT += AccCurrMthAmtAllow;
                // The list is cleared for each group so that the next group's cap sees only its
                // own members; the group limit and the totals are declared inside the loop, so
                // they restart at 0.
                refundDataList.Clear();
            }

            return TAX_DEDUCT_AMT;
        }
        /// <summary>
        /// An empty MAX_REFUND reads as 0, as does a missing row, and DBNull counts as empty
        /// because its ToString is empty. The refund-deduction helpers then allow nothing, while
        /// the annuity helper passes the whole amount through.
        /// </summary>
        public decimal GetPCBRefundMaxRefund(Dictionary<string, object> param, string REFUND_CODE)
        {
            EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
            DataTable dt = dal.GetPCBRefundMaxRefund(dbconn, param, REFUND_CODE);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
            if (dt.Rows.Count != 0)
            {
                return dt.Rows[0]["MAX_REFUND"].ToString() == string.Empty ? 0 : decimal.Parse(dt.Rows[0]["MAX_REFUND"].ToString());
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Returns 0 without a database call when LoginMonth is 1 or less. The month is parsed as
        /// an integer, so "1" and "01" behave alike here, unlike the text test on "01" in the
        /// accumulation helpers.
        /// </summary>
        public decimal GetTaxRefundAccumAmt(Dictionary<string, object> param, string REFUND_CODE)
        {
            int LoginMonth = int.Parse(param["LoginMonth"].ToString());
            if (LoginMonth <= 1)
            {
                return 0;
            }
            EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
            DataTable dt = dal.GetTaxRefundAccumAmt(dbconn, param, REFUND_CODE);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
            if (dt.Rows.Count != 0)
            {
                return decimal.Parse(dt.Rows[0]["TOTAL_AMT"].ToString());
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Scans the bracket table loaded by LoadByKey for the first row where TAXWAGES_FROM &lt;=
        /// TAXWAGES &lt;= TAXWAGES_TO, both ends inclusive, and copies that row's deduction and
        /// rate columns into paramPCB_F. The scan stops at the first row whose YEAR is greater than
        /// param YEAR, so later rows are never tested. F_SU and F_DU are taken only when the
        /// matching flag is "T", and 0 otherwise. With no match nothing is added.
        /// </summary>
        public void GetPCB_F(Dictionary<string, object> param, ref Dictionary<string, object> paramPCB_F)
        {
            EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
            DataTable param_PCB_F = new DataTable();
            if (dal.LoadByKey(dbconn, param, ref param_PCB_F))
            {
                dal.Rewind(ref param_PCB_F);
                for (int i = 0; i < param_PCB_F.Rows.Count; i++)
                {
                    DataRow drPCB_F = param_PCB_F.Rows[i];
                    if (int.Parse(drPCB_F["YEAR"].ToString()) > int.Parse(param["YEAR"].ToString()))
                    {
                        break;
                    }

                    // TAXWAGES and both bounds are parsed as decimals for every row, so a wage
                    // equal to a boundary value matches the first row whose range includes it.
                    if (decimal.Parse(param["TAXWAGES"].ToString()) >= decimal.Parse(drPCB_F["TAXWAGES_FROM"].ToString()) && decimal.Parse(param["TAXWAGES"].ToString()) <= decimal.Parse(drPCB_F["TAXWAGES_TO"].ToString()))
                    {
                        paramPCB_F.Add("Deduction_Self", decimal.Parse(drPCB_F["F_D"].ToString()));
                        paramPCB_F.Add("Deduction_Spouse", decimal.Parse(drPCB_F["F_S"].ToString()));
                        paramPCB_F.Add("Deduction_Children", decimal.Parse(drPCB_F["F_C"].ToString()));
                        paramPCB_F.Add("TaxableWage", decimal.Parse(drPCB_F["F_M"].ToString()));
                        paramPCB_F.Add("TaxableRate", decimal.Parse(drPCB_F["F_R"].ToString()));
                        paramPCB_F.Add("TaxableAmt", decimal.Parse(drPCB_F["F_B"].ToString()));

                        // The caller must put DisabledSpouse and DisabledIndividual into
                        // paramPCB_F before the call; without them these reads throw
                        // KeyNotFoundException.
                        if (paramPCB_F["DisabledSpouse"].ToString() == "T")
                        {
                            paramPCB_F.Add("Disable_Spouse", decimal.Parse(drPCB_F["F_SU"].ToString()));
                        }
                        else
                        {
                            paramPCB_F.Add("Disable_Spouse", 0.00m);
                        }
                        if (paramPCB_F["DisabledIndividual"].ToString() == "T")
                        {
                            paramPCB_F.Add("Disable_Individual", decimal.Parse(drPCB_F["F_DU"].ToString()));
                        }
                        else
                        {
                            paramPCB_F.Add("Disable_Individual", 0.00m);
                        }
                        break;
                    }
                    dal.MoveNext();
                }
            }
        }
        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer, with ties going to the even number, so
        /// the whole part can round up and the fraction turn negative. For example, 12.7 gives 13
        /// and -0.3, rebuilt as 12.70. Cents round the same way: 12.345 gives 34.5, which becomes
        /// 34, so 12.34, while 12.355 gives 12.36. Values outside the int range throw
        /// OverflowException.
        /// </summary>
        public decimal RTFCentNoRounding(decimal aValue)
        {
            decimal Result = 0;
            decimal coefficient = (decimal)1 / 100;
            int wholepart = Convert.ToInt32(aValue);
            decimal decpart = aValue - wholepart;
            decpart *= 100;
            decpart = Convert.ToInt32(decpart);
            decpart *= coefficient;
            Result = wholepart + decpart;
            return Result;
        }
        /// <summary>
        /// Raises the cents to the next multiple of five. For 123.43 the tenths value 4.3 has
        /// fraction 0.3, which lifts it to 4.5, giving 123.45. For 123.47, 4.7 is lifted to 5,
        /// giving 123.50. 123.45 and 123.40 have fractions of exactly 0.5 and 0 and stay unchanged.
        /// </summary>
        public decimal RTFHighest5Cent(decimal value)
        {
            decimal y = Frac(value);

            y *= 10;

            if (Frac(y) > 0 && Frac(y) < 0.5m)
            {
                y = Convert.ToInt32(y) + 0.5m;
            }

            else if (Frac(y) > 0.5m)
            {
                // Takes the text before the decimal point of y and adds one, so 4.7 becomes 5, and
                // 9.7 becomes 10, which carries into the whole part: 123.97 becomes 124.00.
                y = int.Parse(y.ToString().Split('.')[0]) + 1;
            }

            y *= 0.10m;

            return Math.Truncate(value) + y;
        }
        /// <summary>
        /// The fractional part keeps the sign of the input: -1.25 gives -0.25.
        /// </summary>
        private static decimal Frac(decimal value)
        {
            return value - Math.Truncate(value);
        }
        /// <summary>
        /// Reads the current month's amount for the REFUND_CODE and APPROVAL that callers have just
        /// placed in param; a missing row gives 0.
        /// </summary>
        public decimal GetTaxRefundCurrentDeductionAmtByCode(Dictionary<string, object> param)
        {
            EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
            DataTable dt = dal.GetTaxRefundCurrentDeductionAmtByCode(dbconn, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
            if (dt.Rows.Count != 0)
            {
                return decimal.Parse(dt.Rows[0]["TOTAL_AMT"].ToString());
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Year-to-date zakat is the previous employment's CUR_ZAKAT_AMT, plus the stored TOT_ZAKAT
        /// for months after January, or only the previous amount when no stored row exists.
        /// </summary>
        public decimal GetAccumulatedZakat(Dictionary<string, object> param)
        {
            decimal CUR_ZAKAT_AMT = 0;
            decimal drPrevEmp = 0;

            DataTable dtPrevEmp = GetPrevEmploymentPayData(param);

            if (dtPrevEmp.Rows.Count != 0)
            {
                drPrevEmp = decimal.Parse(dtPrevEmp.Rows[0]["CUR_ZAKAT_AMT"].ToString());
            }
            else
            {
                drPrevEmp = 0;
            }
            // This is for January only
            if (param["LoginMonth"].ToString() == "01")
            {
                CUR_ZAKAT_AMT = drPrevEmp;
            }
            // This is for Feb and next month onwards
            else
            {
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
                DataTable dt = dal.GetAccumulatedZakat(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                if (dt.Rows.Count != 0)
                {
                    CUR_ZAKAT_AMT = drPrevEmp + decimal.Parse(dt.Rows[0]["TOT_ZAKAT"].ToString());
                }
                else
                {
                    CUR_ZAKAT_AMT = drPrevEmp;
                }
            }
            return CUR_ZAKAT_AMT;
        }
        /// <summary>
        /// Writes "0" into any empty value in the first row's decimal-typed columns, so callers can
        /// decimal.Parse them. DBNull.ToString() is empty, so nulls are covered. Only row 0 is
        /// touched, the only row callers read, and columns of other types keep their empty values.
        /// </summary>
        public DataTable GetPrevEmploymentPayData(Dictionary<string, object> param)
        {
            EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
            DataTable dt = dal.GetPrevEmploymentPayData(dbconn, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
            if (dt.Rows.Count != 0)
            {
                for (int i = 0; i <= dt.Columns.Count - 1; i++)
                {
                    if (dt.Columns[i].DataType == typeof(decimal))
                    {
                       
                        if (dt.Rows[0][i].ToString() == "")
                        {
                            dt.Rows[0][i] = "0";
                        }
                    }
                }
               
            }
            return dt;
        }
        /// <summary>
        /// Year-to-date nett tax is the previous employment's NETT_TAX_AMT, plus the stored
        /// TOT_NETT_TAX for months after January, or only the previous amount when no stored row
        /// exists.
        /// </summary>
        public decimal GetAccumulatedNETTPCB(Dictionary<string, object> param)
        {
            decimal CUR_NETT_PCB_AMT = 0;
            decimal drPrevEmp = 0;

            DataTable dtPrevEmp = GetPrevEmploymentPayData(param);

            if (dtPrevEmp.Rows.Count != 0)
            {
                drPrevEmp = decimal.Parse(dtPrevEmp.Rows[0]["NETT_TAX_AMT"].ToString());
            }
            else
            {
                drPrevEmp = 0;
            }
            // This is for January only
            if (param["LoginMonth"].ToString() == "01")
            {
                CUR_NETT_PCB_AMT = drPrevEmp;
            }
            // This is for Feb and next month onwards
            else
            {
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
                DataTable dt = dal.GetAccumulatedNETTPCB(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }

                if (dt.Rows.Count != 0)
                {
                    CUR_NETT_PCB_AMT = drPrevEmp + decimal.Parse(dt.Rows[0]["TOT_NETT_TAX"].ToString());
                }
                else
                {
                    CUR_NETT_PCB_AMT = drPrevEmp;
                }
            }
            return CUR_NETT_PCB_AMT;
        }
        /// <summary>
        /// Returns the first row's TOTAL_AMT of manual zakat for the month, or 0 with no row;
        /// GetNormalPcb compares it with txtZakatPaid.
        /// </summary>
        public decimal GetCurMthTaxRebetManualZakat(Dictionary<string, object> param)
        {
            EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
            DataTable dt = dal.GetCurMthTaxRebetManualZakat(dbconn, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
            if (dt.Rows.Count != 0)
            {
                return decimal.Parse(dt.Rows[0]["TOTAL_AMT"].ToString());
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Sums each exemption code's current amount after capping it by the code's remaining
        /// annual allowance: with a maximum of 5000, used 4200 and current 1500 allow 800. Codes
        /// whose current amount is 0 or less are skipped before any limit lookup.
        /// </summary>
        public decimal GetTaxExempt(Dictionary<string, object> param)
        {
            DataTable dt = GetTaxExemption(param);
            decimal TAX_EXEMPT = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                string TaxExemptCode = dr["TAX_EXEMPT_CODE"].ToString().Trim();
                decimal AmtBonEx = decimal.Parse(dr["TOT_AMT"].ToString());

                if (AmtBonEx > 0)
                {
                    decimal MaxExmpBon = GetTaxExemptMaxLimit(param, TaxExemptCode);
                    decimal AcmExmpBon = GetTaxExemptAccumAmt(param, TaxExemptCode);

                    if (AcmExmpBon + AmtBonEx >= MaxExmpBon)
                    {
                        AmtBonEx = MaxExmpBon - AcmExmpBon;
                    }

                    if (AmtBonEx > 0)
                    {
                        TAX_EXEMPT += AmtBonEx;
                    }
                }
            }

            return TAX_EXEMPT;
        }
        /// <summary>
        /// Maps TAX_TYPE "X" and "B" to the two add-pay descriptions; any other value, including
        /// "N", gives the monthly description.
        /// </summary>
        public string GetDescription(Dictionary<string, object> param)
        {
            if (param["TAX_TYPE"].ToString() == "X")
            {
                return "Add Pay Income Tax Calculation: Salary";
            }
            else if (param["TAX_TYPE"].ToString() == "B")
            {
                return "Add Pay Income Tax Calculation: Add Pay";
            }
            else
            {
                return "Monthly Income Tax Calculation";
            }
        }
        public DataTable GetTaxExemption(Dictionary<string, object> param)
        {
            EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
            DataTable dt = dal.GetTaxExemption(dbconn, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
            return dt;
        }
        public decimal GetTaxExemptMaxLimit(Dictionary<string, object> param, string TaxExemptCode)
        {
            EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
            DataTable dt = dal.GetTaxExemptMaxLimit(dbconn, param, TaxExemptCode);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
            if (dt.Rows.Count != 0)
            {
                return decimal.Parse(dt.Rows[0]["MAX_EXEMPTION"].ToString());
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// The previous employment's amount is read from a column named after the exemption code
        /// itself, so that table needs a column for every code GetTaxExemption returns, or the
        /// indexer throws ArgumentException. January uses only that amount; later months add the
        /// stored TOTAL_AMT.
        /// </summary>
        public decimal GetTaxExemptAccumAmt(Dictionary<string, object> param, string TaxExemptCode)
        {
            decimal AmtAccBonEx = 0;
            decimal drPrevEmpBonEx = 0;
            int LoginMonth = int.Parse(param["LoginMonth"].ToString());

            DataTable dtPrevEM = GetPrevEmploymentPayData(param);

            if (dtPrevEM.Rows.Count != 0)
            {
                drPrevEmpBonEx = decimal.Parse(dtPrevEM.Rows[0][TaxExemptCode].ToString());
            }
            else
            {
                drPrevEmpBonEx = 0;
            }

            if (param["LoginMonth"].ToString() == "01")
            {
                AmtAccBonEx = drPrevEmpBonEx;
            }
            else
            {
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
                DataTable dt = dal.GetTaxExemptAccumAmt(dbconn, param, TaxExemptCode);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                if (dt.Rows.Count != 0)
                {
                    AmtAccBonEx = drPrevEmpBonEx + decimal.Parse(dt.Rows[0]["TOTAL_AMT"].ToString());
                }
                else
                {
                    AmtAccBonEx = drPrevEmpBonEx;
                }
            }
            return AmtAccBonEx;
        }

        /// <summary>
        /// Returns TP2 rows as JSON, chosen by FilterBy: "P" selects by period, "C" the current
        /// year, and anything else all rows. HEADER rows get the tax category, with LoginYear and
        /// DefaultYear both 0, so the year test passes. When isHideWage is "Q" and the employee is
        /// on the hide list, AMOUNT is masked on every row. Unlike TaxCalF_Get, the masking step
        /// also runs for an empty table, where it changes nothing.
        /// </summary>
        public string EmpTp2_Get_By_EmpNo(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(tok);

                DataSet ds = new DataSet();
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();


                DataTable dt = new DataTable();

                if (param["FilterBy"].ToString() == "P")
                {
                    dt = dal.EmpTp2_Get_By_EmpNoByPeriod(dbconn, param);
                }
                else if (param["FilterBy"].ToString() == "C")
                {
                    dt = dal.EmpTp2_Get_By_EmpNoByCurrentYear(dbconn, param);
                }
                else
                {
                    dt = dal.EmpTp2_Get_By_EmpNoByAll(dbconn, param);
                }

                string TaxCategory = string.Empty; string TaxCategoryGroup = string.Empty; int DEPENDENT_CHILD = 0;
                bool KnowledgeWorker = false; bool ReturningExpert = false; string paramDisabled = string.Empty; string paramMaritalStatus = string.Empty;
                string DisabledIndividual = string.Empty; string DisabledSpouse = string.Empty;
                int LoginYear = 0; int DefaultYear = 0; string MaritalStatus = string.Empty;
                bool chkEmp = false;
                GetEmpTaxCategory(param, ref TaxCategory, ref TaxCategoryGroup, ref DEPENDENT_CHILD, ref KnowledgeWorker, ref ReturningExpert,
                LoginYear, DefaultYear, ref DisabledIndividual, ref DisabledSpouse, ref MaritalStatus);

                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["PART"].ToString().Trim() == "HEADER")
                    {
                        dr["TAX_CATEGORY"] = TaxCategory;
                    }
                }
                if (param["isHideWage"].ToString() == "Q")
                {


                    chkEmp = CheckIfEmployeeIsHideWage(param);


                    if (chkEmp == true)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            dr["AMOUNT"] = "******";


                        }
                    }
                }
                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                dbconn.CloseConnection();

                return ToJson(dt);
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// A DAL error whose message starts with "1" is answered as a duplicate EMP_NO, PERIOD and
        /// CODE: the connection is closed and a JSON result with Result "1" is returned instead of
        /// an exception. Any other message throws. Success returns Result "0" with an empty Value.
        /// </summary>
        public string EmpTp2_Save(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(tok);

                DataSet ds = new DataSet();
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();


                dal.EmpTp2_Save(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg))
                {
                    if (dbconn.ErrMsg.ToString().Substring(0, 1) == "1")
                    {
                        dbconn.CloseConnection();
                        return "[{\"Result\":\"1\",\"Value\":\"You cannot insert same EMP_NO, PERIOD and CODE!\"}]";

                    }
                    throw new Exception(dbconn.ErrMsg);
                }
                dbconn.CloseConnection();

                return "[{\"Result\":\"0\",\"Value\":\"\"}]";
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// Follows the same result convention as EmpTp2_Save: an error starting with "1" gives the
        /// duplicate result with Result "1", other errors throw, and success gives Result "0".
        /// </summary>
        public string EmpTp2_Update(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(tok);

                DataSet ds = new DataSet();
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();


                dal.EmpTp2_Update(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg))
                {
                    if (dbconn.ErrMsg.ToString().Substring(0, 1) == "1")
                    {
                        dbconn.CloseConnection();
                        return "[{\"Result\":\"1\",\"Value\":\"You cannot update same EMP_NO, PERIOD and CODE!\"}]";
                    }
                    throw new Exception(dbconn.ErrMsg);
                }
                dbconn.CloseConnection();

                return "[{\"Result\":\"0\",\"Value\":\"\"}]";
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// Returns Result "0" on success; any DAL error is thrown after the connection is closed,
        /// with no duplicate-key translation.
        /// </summary>
        public string EmpTp2_Delete(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(tok);

                DataSet ds = new DataSet();
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();

                dal.EmpTp2_Delete(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                dbconn.CloseConnection();

                return "[{\"Result\":\"0\",\"Value\":\"\"}]";
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// Removes TP2 rows as a batch through the DAL and returns Result "0" on success; a DAL
        /// error is thrown after the connection is closed.
        /// </summary>
        public string EmpTp2_DeleteByBatch(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(tok);

                DataSet ds = new DataSet();
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();

                dal.EmpTp2_DeleteByBatch(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                dbconn.CloseConnection();

                return "[{\"Result\":\"0\",\"Value\":\"\"}]";
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// Generates TP2 records through the DAL. An error starting with "1" becomes a
        /// duplicate-record result with Result "1" instead of an exception, and param must not
        /// already hold Month.
        /// </summary>
        public string EmpTp2_Generate(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {

            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(tok);




                // Drops the first four characters of PERIOD, so "202403" gives "03" and Month 3.
                // PERIOD must be longer than four characters and numeric after them, or int.Parse
                // throws.
                int Month = int.Parse(param["PERIOD"].ToString().Substring(4));
                param.Add("Month", Month);

                DataSet ds = new DataSet();
                EmpPcbEntryDAL dal = new EmpPcbEntryDAL();
                dal.EmpTp2_Generate(dbconn, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg))
                {
                    if (dbconn.ErrMsg.ToString().Substring(0, 1) == "1")
                    {
                        dbconn.CloseConnection();
                        return "[{\"Result\":\"1\",\"Value\":\"Duplicate record is not accepted,process abort.!\"}]";
                    }
                    throw new Exception(dbconn.ErrMsg);
                }
                dbconn.CloseConnection();

                return "[{\"Result\":\"0\",\"Value\":\"\"}]";
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// Turns each row into a dictionary keyed by column name and serializes the list, so the
        /// result is a JSON array of objects and an empty table gives "[]". Values pass through as
        /// they are, so DateTime values take JavaScriptSerializer's /Date(milliseconds)/ form.
        /// </summary>
        public string ToJson(DataTable dt)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            List<Dictionary<string, object>> lRow = new List<Dictionary<string, object>>();
            foreach (DataRow dr in dt.Rows)
            {
                var drow = new Dictionary<string, object>();
                foreach (DataColumn dc in dt.Columns)
                {
                    drow.Add(dc.ColumnName, dr[dc]);
                }
                lRow.Add(drow);
            }
            return serializer.Serialize(lRow);

        }

        /// <summary>
        /// Uses the base class OpenDB and CloseDB instead of creating its own DbConnect, runs the
        /// PHtrxDAL query for the given period and query text, and returns the resulting table
        /// inside a new DataSet.
        /// </summary>
        public DataSet GetEmployeeFromPhtrx(string ProcessPeriod, string query, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
                OpenDB(tok);

                var dal = new PHtrxDAL();
                DataSet ds = new DataSet();
                ds.Tables.Add(dal.GetEmployeeFromPhtrx(ProcessPeriod, query, dbconn));
               

                if (!string.IsNullOrEmpty(dbconn.ErrMsg)) { throw new Exception(dbconn.ErrMsg); }
                CloseDB();

                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns true when the rows from GetEmployeeWithWQuery include one whose EMP_NO equals
        /// param EMPCODE; param must contain EMPCODE.
        /// </summary>
        public bool CheckIfEmployeeIsHideWage(Dictionary<string, object> param)
        {
            bool chkRowEmp = false;
            EmpPcbEntryDAL DAL = new EmpPcbEntryDAL();
            DataTable vieworkwarning = DAL.GetEmployeeWithWQuery(param, dbconn);
            if (vieworkwarning.Rows.Count > 0)
            {
                DataRow[] foundRows;
                // Doubles single quotes because DataTable.Select parses a filter expression in
                // which a lone quote would end the string literal.
                foundRows = vieworkwarning.Select("EMP_NO = '" + param["EMPCODE"].ToString().Replace("'", "''") + "'");

                if (foundRows.Length != 0) { chkRowEmp = true; }
            }
            return chkRowEmp;
        }

        #endregion

    }
}
