using System;
using System.Data;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// The steps TransferStart takes per staged row, as INDO_MAIN and PAYROLL_MAIN hold them: the
    /// employee's organisation and profile for the P_HTRX row, and the pay code's transaction type
    /// and OT number.
    /// </summary>
    public partial class MAL_MAIN
    {
        private bool _TRANSFERBASIC = false;

        /// <summary>
        /// The employee row's pay type, category and employer reference, the period's service record (company,
        /// department, cost centre, category; "NONE" when there is none) and the company's profile
        /// for the country ("DEFAULT" when the company has none).
        /// </summary>
        protected void StoreProfileParams(DataRow dataRow)
        {
            EMPCODE = dataRow["EMP_NO"].ToString().Trim();
            _Pay_Type = dataRow["PAY_TYPE"].ToString().Trim();
            _CategoryCode = dataRow["CATEGORY_CODE"].ToString().Trim();
            _EMPLOYER_CPF_REF = dataRow["EMPLOYER_CPF_REF"].ToString().Trim();

            _EMPSERV cEMPSERV = new _EMPSERV(CONNECTIONS, TRANSACTIONS);
            if (EMPCODE != "" && cEMPSERV.LoadByKey("", EMPCODE, PERIOD))
            {
                DepartmentCode = cEMPSERV.DEPARTMENT.Trim();
                CostCenterCode = cEMPSERV.COST_CENTRE.Trim();
                Company = cEMPSERV.COMPANY.Trim();
                _CategoryCode = cEMPSERV.CATEGORY.Trim();
            }
            else
            {
                DepartmentCode = "NONE";
                CostCenterCode = "NONE";
                Company = "NONE";
                _CategoryCode = "NONE";
            }
            cEMPSERV = null;

            _COMPANIES_COUNTRIES cCOMPANIES_COUNTRIES = new _COMPANIES_COUNTRIES(CONNECTIONS, TRANSACTIONS);
            if (cCOMPANIES_COUNTRIES.LoadByKey(Company, COUNTRY))
            {
                cCOMPANIES_COUNTRIES.Rewind();
                ProfileCode = cCOMPANIES_COUNTRIES.PROFILECODE.ToString().Trim();
            }
            else
                ProfileCode = "DEFAULT";
            cCOMPANIES_COUNTRIES = null;
        }

        /// <summary>
        /// Classifies a pay code; the first match wins, so the database lookups (overtime, then
        /// shift) take priority over the fixed NPL, absent and rest day lists, and allowance codes
        /// are only tried after those. BASIC and anything unmatched count as WAGES.
        /// </summary>
        protected string GetTransType(string PAYCODE)
        {
            if (PAYCODE.Trim().ToUpper() == "BASIC") { return "WAGES"; }

            string sTRANSTYPE = "";

            string[] sNPL_DAY = new string[] { "NPL Day-C", "NPL Day-L", "NPL Day-N", "NPL Day-O" };
            string[] sNPL_HR = new string[] { "NPL Hr-L", "NPL Hr-C" };
            string[] sABSENT = new string[] { "Absent-C", "Absent-L", "Absent-N", "Absent-O" };
            string[] sRESTDAY = new string[] { "0.5D Day", "1.0D Day", "2.0D Day", "0.5LDay#", "1.0LDay#", "2.0LDay#" };

            Library lib = new Library();

            _PPARA_OT PPARA_OT = new _PPARA_OT(CONNECTIONS, TRANSACTIONS);
            _PPARA_SF PPARA_SF = new _PPARA_SF(CONNECTIONS, TRANSACTIONS);
            _ALLOWNCE ALLOWNCE = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);

            if (PPARA_OT.LoadByDesc(PAYCODE.Trim()))
                sTRANSTYPE = "OVERTIME";
            else if (PPARA_SF.LoadByStatusCode(PAYCODE.Trim()))
                sTRANSTYPE = "SHIFT";
            else if (lib.CheckArrayString(sNPL_DAY, PAYCODE.Trim()))
                sTRANSTYPE = "NPL_DAY";
            else if (lib.CheckArrayString(sNPL_HR, PAYCODE.Trim()))
                sTRANSTYPE = "NPL_HOUR";
            else if (lib.CheckArrayString(sABSENT, PAYCODE.Trim()))
                sTRANSTYPE = "ABSENT";
            else if (lib.CheckArrayString(sRESTDAY, PAYCODE.Trim()))
                sTRANSTYPE = "RESTDAY";
            else if (ALLOWNCE.LoadByKey(PAYCODE.Trim(), PERIOD.Substring(0, 4)))
                sTRANSTYPE = "ALLOW";
            else
                sTRANSTYPE = "WAGES";
            ALLOWNCE = null;
            PPARA_OT = null;
            PPARA_SF = null;
            return sTRANSTYPE;
        }

        /// <summary>
        /// Returns 0 when the code is not overtime or has no overtime parameter for the profile, -1
        /// when OTTYPE renders as an empty string, otherwise OTTYPE.
        /// </summary>
        protected int GetOTNO(string PAYCODE, string PROFILECODE, string TRANSTYPE)
        {
            int OT_TYPE = 0;
            if (TRANSTYPE == "OVERTIME")
            {
                _PPARA_OT PPARA_OT = new _PPARA_OT(CONNECTIONS, TRANSACTIONS);
                if (PPARA_OT.LoadByKey(PROFILECODE, PAYCODE.Trim()))
                {
                    if (PPARA_OT.OTTYPE.ToString().Length > 0)
                        OT_TYPE = PPARA_OT.OTTYPE;
                    else
                        OT_TYPE = -1;
                }
            }
            return OT_TYPE;
        }

        /// <summary>
        /// Matching is trimmed and case-insensitive; a null code is never in the list.
        /// </summary>
        protected bool CodeInWages(string sCode)
        {
            String[] arr = { "BASIC", "NVC", "BASICNVC", "NPL_AMT", "LATENESS_AMT", "ABSENT_AMT", "TOTAL_NPL", "SHIFTAMT", "OTAMT", "RESTAMT", "FWL", "ANLV_BAL", "SDF", "CPFEMP", "CPF_WAGE", "TOTAL_BONUS", "TOTAL_ALLOWANCE", "TOTAL_DEDUCTION", "TOTAL_CPF", "GROSS_WAGE", "NETT_WAGE" };
            foreach (String v in arr)
            {
                if (sCode != null && v == sCode.Trim().ToUpper())
                    return true;
            }
            return false;
        }
    }
}
