using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class BankSubmissionBAL : BaseBAL, EpayrollServiceLibrary.IBankSubmissionBAL
    {
        #region GetFormulaCode

        /// <summary>
        /// The run value each formula code writes, where it is kept in param under another name:
        /// the page's inputs (txt*, chk*, ddl*, CompanyAccNo, Login*) and the row values the
        /// Process* methods add before each line (EMP_NO or, on IBG lines, EMPCODE; EMP_NAME, NEW_IC, ...). A code not listed here
        /// reads param under its own name (CEPFAmount, ROC, TotalTax, ...).
        /// </summary>
        private static readonly Dictionary<string, string> FormulaCodeSource = new Dictionary<string, string>
        {
            { "NAM", "EMP_NAME" }, { "NAMX", "EMP_NAME" }, { "EMPNO", "EMP_NO" },
            { "IC1", "NEW_IC" }, { "ICNEW", "NEW_IC" }, { "ICOLD", "OLD_IC" }, { "ICPAS", "PASSPORT_NO" },
            { "CAC#", "CompanyAccNo" }, { "COA", "CompanyAccNo" }, { "COMAC", "CompanyAccNo" },
            { "CO2", "CompanyName" }, { "CO3", "CompanyName" },
            { "BATCHID", "txtBATCHID" }, { "CORPID", "txtCORPID" },
            { "ED1", "txtClientCode" }, { "ED2", "ED2Text" }, { "ED3", "ED3Text" }, { "ED4", "ED4Text" }, { "ED5", "ED5Text" },
            { "TEST", "chkSendForTesting" }, { "CONFI", "chkConfidentialIndicator" }, { "CONFIDENT", "chkConfidentialIndicator" },
            { "PROD", "ddlBankProduct" }, { "DMY", "txtPaymentDate" },
            { "CMON", "LoginMonth" }, { "CYEAR", "LoginYear" },
            { "COUNT", "Count" }, { "CTR", "TotalAmount" },
            { "BNKNM", "BANKNAME" }, { "FIID", "BANK_ID" },
            { "PTPTN", "PTPTNAMT" }, { "RUJ", "INCOME_TAX_AC_NO" }, { "RSD", "RESIGN_DATE" },
            { "EPS", "Employee_Status" }, { "ZAKATPYT", "ZAKATAMT" }, { "SOCSOPYT", "TOTSO" }
        };

        /// <summary>
        /// Appends the fields of the layout rows in dt (one record) to sb, in the rows' order: FIX
        /// writes the row's VALUE, SPC nothing but its padding, and every other code the run value
        /// in param (see FormulaCodeSource); ReturnAppendString then cleans, pads (to COL_TO, as the
        /// LHDN layouts do) and delimits it for the bank in param["CODE"], the line's BANK_AC_NO and
        /// NETT_WAGE as a FIX field. A line that asks for
        /// HASH_NEW_IC gets the identity field it wrote there.
        /// </summary>
        public StringBuilder GetFormulaCode(Dictionary<string, object> param, DataTable dt, StringBuilder sb)
        {
            string columnName = param["GenerateType"].ToString() == "IBG" || param["GenerateType"].ToString() == "MULTICURRENCY" ? "FIELDTYPE" : "RECORDTYPE";
            foreach (DataRow dr in dt.Rows)
            {
                string formulaCode = dr["FORMULA_CODE"].ToString().Trim();
                int totalWidth = dr["COL_TO"] == DBNull.Value ? 0 : int.Parse(dr["COL_TO"].ToString());
                string padType = dt.Columns.Contains("ALIGNMENT") ? dr["ALIGNMENT"].ToString().Trim() : string.Empty;

                string appendVal = string.Empty;
                if (formulaCode == "FIX" || formulaCode == string.Empty)
                {
                    appendVal = dr["VALUE"].ToString();
                }
                else if (formulaCode != "SPC")
                {
                    string key;
                    if (!FormulaCodeSource.TryGetValue(formulaCode, out key))
                        key = formulaCode;
                    if (param.ContainsKey(key))
                        appendVal = Convert.ToString(param[key]);
                    else if (key == "EMP_NO" && param.ContainsKey("EMPCODE"))
                        appendVal = Convert.ToString(param["EMPCODE"]);
                    // The PCB is kept as a deduction (negative); the LHDN files print the tax paid.
                    if (formulaCode == "SumPCB")
                        appendVal = appendVal.Replace("-", "");
                }

                int start = sb.Length;
                // The line's account and nett pay have no formatting of their own for any bank: they are
                // padded as a FIX field is, on the side ALIGNMENT names.
                string formatCode = formulaCode == "BANK_AC_NO" || formulaCode == "NETT_WAGE" ? "FIX" : formulaCode;
                sb = ReturnAppendString(appendVal ?? string.Empty, param["CODE"].ToString(), formatCode, dr[columnName].ToString(), totalWidth, padType, param["GenerateType"].ToString(), sb, param);
                // The identity number as written (NRIC, old IC or passport, by the bank's setup) is
                // what the zakat hash of the line reads back.
                if (param.ContainsKey("HASH_NEW_IC") && formulaCode.StartsWith("IC"))
                    param["HASH_NEW_IC"] = sb.ToString(start, sb.Length - start);
            }
            return sb;
        }

        #endregion
    }
}
