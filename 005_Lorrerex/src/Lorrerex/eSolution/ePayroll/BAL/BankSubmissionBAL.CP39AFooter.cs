/*
 * Builds sections of a text submission file from a format table whose rows are grouped by
 * record-type code. Each method selects the format rows for one section and hands them, with the
 * shared parameter dictionary, to GetFormulaCode. GetFormulaCode writes into the StringBuilder
 * that is passed along and returned. The detail method repeats this once per employee row from
 * CP39AQuery, while the extra and footer methods make a single pass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class BankSubmissionBAL : BaseBAL, EpayrollServiceLibrary.IBankSubmissionBAL
    {
        private StringBuilder ProcessDetailCP39A(ref Dictionary<string, object> param, DataTable dtFormat, StringBuilder sb)
        {
            // Keeps the format rows whose RECORDTYPE sorts from D01 through D99, so D05 is kept
            // and F01 or C01 are not.
            var result = dtFormat.AsEnumerable()
                                    .Where(x => string.Compare(x["RECORDTYPE"].ToString(), "D01") >= 0
                                             && (string.Compare(x["RECORDTYPE"].ToString(), "D99") <= 0));

            if (result.Count() == 0)
                return sb;

            DataTable dtOutputD1Format = result.CopyToDataTable();
            // dtFormat is disposed here, once the detail rows have been copied out of it.
            dtFormat.Dispose();

            //Query Data
            DataTable dtEmp = CP39AQuery(param);

            for (int i = 0; i < dtEmp.Rows.Count; i++)
            {
                DataRow dr1 = dtEmp.Rows[i];

                //D1 - Employee Detail Record - For generate Individual Employee only
                param.Add("EMP_NO", dr1["EMP_NO"].ToString().Trim());
                param.Add("INCOME_TAX_AC_NO", dr1["INCOME_TAX_AC_NO"].ToString().Trim());
                param.Add("OLD_IC", dr1["OLD_IC"].ToString().Trim());
                param.Add("NEW_IC", dr1["NEW_IC"].ToString().Trim());
                param.Add("EMP_NAME", dr1["EMP_NAME"].ToString().Trim());
                param.Add("PASSPORT_NO", dr1["PASSPORT_NO"].ToString().Trim());
                param.Add("NATIONAL_CODE", dr1["NATIONAL_CODE"].ToString().Trim());

                sb = GetFormulaCode(param, dtOutputD1Format, sb);
                // GetFormulaCode signals failure with a buffer starting with "error". The method
                // returns it at once and leaves the employee keys in param.
                if (!string.IsNullOrEmpty(sb.ToString()) && sb.Length >= 5 && sb.ToString().Substring(0, 5) == "error")
                    return sb;

                // Removing these keys lets the next employee add them again, because
                // Dictionary.Add throws on a key that is already present.
                param.Remove("EMP_NO");
                param.Remove("INCOME_TAX_AC_NO");
                param.Remove("OLD_IC");
                param.Remove("NEW_IC");
                param.Remove("EMP_NAME");
                param.Remove("PASSPORT_NO");
                param.Remove("NATIONAL_CODE");

                // Each employee's detail record ends with a line break.
                sb.Append(Environment.NewLine);
            }

            dtOutputD1Format.Dispose();
            dtEmp.Dispose();
            return sb;
        }
        private StringBuilder ProcessExtra(Dictionary<string, object> param, DataTable dtFormat, StringBuilder sb, string fieldTypeStartWord)
        {
            // Only IBG and MULTICURRENCY formats are grouped by FIELDTYPE; any other GenerateType
            // is grouped by RECORDTYPE.
            string columnName = param["GenerateType"].ToString() == "IBG" || param["GenerateType"].ToString() == "MULTICURRENCY" ? "FIELDTYPE" : "RECORDTYPE";
            var result = dtFormat.AsEnumerable()
                                .Where(x => x[columnName].ToString().Substring(0, 1) == fieldTypeStartWord);

            if (result.Count() == 0)
                return sb;

            DataTable dtOutputFormat = result.CopyToDataTable();
            sb = GetFormulaCode(param, dtOutputFormat, sb);

            return sb;
        }
        private StringBuilder ProcessFooter(Dictionary<string, object> param, DataTable dtFormat,
                                            StringBuilder sb)
        {
            string columnName = param["GenerateType"].ToString() == "IBG" || param["GenerateType"].ToString() == "MULTICURRENCY" ? "FIELDTYPE" : "RECORDTYPE";
            var result = dtFormat.AsEnumerable()
                                .Where(x => x[columnName].ToString().Substring(0, 1) == "F");

            if (result.Count() == 0)
                return sb;

            DataTable dtOutputFooter = result.CopyToDataTable();
            sb = GetFormulaCode(param, dtOutputFooter, sb);

            // For any GenerateType other than IBG, a CODE of MBBRCL or MBBRC gets a trailing pipe
            // after the footer.
            if (param["GenerateType"].ToString() != "IBG")
            {
                string[] single = { "MBBRCL", "MBBRC" };
                if(single.Contains(param["CODE"].ToString()))
                    sb.Append("|");
            }
            return sb;
        }
    }
}
