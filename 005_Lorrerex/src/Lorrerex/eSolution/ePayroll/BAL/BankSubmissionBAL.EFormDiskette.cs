/*
 * Builds the employee detail section of an e-form diskette text output, ending each employee's
 * section with a newline. It keeps only layout rows whose record type starts with "D". For each
 * employee row it loads that employee's values, plus KWSP and medical amounts looked up by
 * employee number, into the shared param dictionary. It then passes param and the layout rows to
 * GetFormulaCode, which returns the builder with that employee's text added. The per-employee keys
 * are added before that call and removed after it, and text starting with "error" stops the loop
 * and is returned at once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SqlClient;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class BankSubmissionBAL : BaseBAL, EpayrollServiceLibrary.IBankSubmissionBAL
    {
        /// <summary>
        /// Because param is passed by ref, the caller's dictionary is changed: on an error return,
        /// the current employee's keys are still in it. objList[0] must be the employee DataTable.
        /// </summary>
        private StringBuilder ProcessDetailEFormDiskette(ref Dictionary<String, Object> param, DataTable dtOutDD,
            StringBuilder sb, Object[] objList)
        {
            // RECORDTYPE must be at least one character long, or Substring throws. The detail rows
            // are ordered by ID, then by RECORDTYPE, before they are copied.
            var dtDD = dtOutDD.AsEnumerable().Where(x => x["RECORDTYPE"].ToString().Substring(0, 1) == "D").OrderBy(x => x["ID"]).ThenBy(x => x["RECORDTYPE"]);
            // With no detail rows, sb comes back unchanged and none of the tables are disposed.
            if (dtDD.Count() == 0)
            {
                return sb;
            }
            else
            {
                // The copy keeps the detail rows, so the source table can be disposed at once. dt
                // is reused for every employee.
                DataTable dt = dtDD.CopyToDataTable();
                dtOutDD.Dispose();
                // Rows.Find below needs a primary key on both lookup tables. The key value is the
                // untrimmed EMP_NO.
                DataTable dtKWSP = GetKWSP(param);
                DataTable dtMedic = GetMedical(param);

                DataTable dtEmp = objList[0] as DataTable;
                for (int i = 0; i < dtEmp.Rows.Count; i++)
                {
                    var EMP_NO = dtEmp.Rows[i];
                    Object[] sKeyEmp = { EMP_NO["EMP_NO"].ToString() };
                    // Dictionary.Add throws on a duplicate key, so param must not hold any of
                    // these keys on entry. That is why they are all removed at the end of each
                    // pass.
                    param.Add("EMP_NO", EMP_NO["EMP_NO"].ToString().Trim());
                    param.Add("EMP_NAME", EMP_NO["EMP_NAME"].ToString().Trim());
                    param.Add("INCOME_TAX_AC_NO", EMP_NO["INCOME_TAX_AC_NO"].ToString().Trim());
                    param.Add("NEW_IC", EMP_NO["NEW_IC"].ToString().Trim());
                    param.Add("OLD_IC", EMP_NO["OLD_IC"].ToString().Trim());
                    param.Add("PASSPORT_NO", EMP_NO["PASSPORT_NO"].ToString().Trim());
                    param.Add("IS_EA_OLD", EMP_NO["IS_EA_OLD"].ToString().Trim());
                    // A DBNull or empty cell becomes "", which makes decimal.Parse throw. These
                    // amount columns must therefore always hold a number.
                    param.Add("TOTAL_AMT", decimal.Parse(EMP_NO["TOTAL_AMT"].ToString()));
                    param.Add("EA_BENEFIT_EXC", decimal.Parse(EMP_NO["EA_BENEFIT_EXC"].ToString()));
                    param.Add("INCOME_TAX_PCB", decimal.Parse(EMP_NO["INCOME_TAX_PCB"].ToString()));
                    param.Add("INCOME_TAX_CP38", decimal.Parse(EMP_NO["INCOME_TAX_CP38"].ToString()));
                    param.Add("ZAKAT", decimal.Parse(EMP_NO["ZAKAT"].ToString()));
                    param.Add("SOCSO", EMP_NO["CSocsoAmount"].ToString());
                    param.Add("EE_Tax_Category", EMP_NO["EmployeeTaxCategory"].ToString());
                    param.Add("Tax_By_ER", EMP_NO["CTaxByEmployer"].ToString());
                    param.Add("RESIGN_DATE", EMP_NO["RESIGN_DATE"].ToString());
                    param.Add("RETIRED_AGE_DATE", EMP_NO["RETIRED_AGE_DATE"].ToString());
                    param.Add("TENURE_EXPIRY_DATE", EMP_NO["TENURE_EXPIRY_DATE"].ToString());
                    param.Add("Employee_Status", EMP_NO["EmployeeStatus"].ToString());
                    param.Add("Dependent_Child", EMP_NO["CDependentChild"].ToString());
                    // Non-empty values are parsed as decimal and then cast to int, which drops the
                    // fraction toward zero: "1250.75" becomes 1250 and then "1250". Empty strings
                    // pass through unchanged. A value outside the int range throws
                    // OverflowException.
                    if (EMP_NO["CChildRelief"].ToString() != String.Empty)
                        param.Add("Child_Relief", Convert.ToString((int)decimal.Parse(EMP_NO["CChildRelief"].ToString())));
                    else
                        param.Add("Child_Relief", EMP_NO["CChildRelief"].ToString());
                    if (EMP_NO["LIFE_STYLE"].ToString() != String.Empty)
                        param.Add("Benefits_In_Kind", Convert.ToString((int)decimal.Parse(EMP_NO["LIFE_STYLE"].ToString())));
                    else
                        param.Add("Benefits_In_Kind", EMP_NO["LIFE_STYLE"].ToString());
                    if (EMP_NO["EA17_AMT"].ToString() != String.Empty)
                        param.Add("LIVING", Convert.ToString((int)decimal.Parse(EMP_NO["EA17_AMT"].ToString())));
                    else
                        param.Add("LIVING", EMP_NO["EA17_AMT"].ToString());
                    if (EMP_NO["EA26_AMT"].ToString() != String.Empty)
                        param.Add("ESOS", Convert.ToString((int)decimal.Parse(EMP_NO["EA26_AMT"].ToString())));
                    else
                        param.Add("ESOS", EMP_NO["EA26_AMT"].ToString());
                    if (EMP_NO["CTP1A"].ToString() != String.Empty)
                        param.Add("TP1_A", Convert.ToString((int)decimal.Parse(EMP_NO["CTP1A"].ToString())));
                    else
                        param.Add("TP1_A", EMP_NO["CTP1A"].ToString());
                    param.Add("TP1_B", EMP_NO["CTP1B"].ToString());
                    if (EMP_NO["TotalTax"].ToString() != String.Empty)
                        param.Add("TotalTax", Convert.ToString((int)decimal.Parse(EMP_NO["TotalTax"].ToString())));
                    else
                        param.Add("TotalTax", EMP_NO["TotalTax"].ToString());
                    // The amount is truncated to int and then widened back to decimal, so "300.90"
                    // is stored as "300".
                    if (EMP_NO["EA25_AMT"].ToString() != String.Empty)
                        param.Add("EA25_AMT", Convert.ToString((decimal)((int)decimal.Parse(EMP_NO["EA25_AMT"].ToString()))));
                    else
                    {
                        param.Add("EA25_AMT", EMP_NO["EA25_AMT"].ToString());
                    }

					if (EMP_NO["EA51_AMT"].ToString() != String.Empty)
					{
						// The truncated value is written back into the employee row itself, so
						// dtEmp is changed. For example, "88.60" becomes 88, and int.Parse then
						// reads "88".
						EMP_NO["EA51_AMT"] = decimal.Truncate(decimal.Parse(EMP_NO["EA51_AMT"].ToString()));
						param.Add("EA51_AMT", Convert.ToString((int.Parse(EMP_NO["EA51_AMT"].ToString()))));
					}
					else
					{
						param.Add("EA51_AMT", EMP_NO["EA51_AMT"].ToString());
					}

					// "SOCSO" above already holds the untruncated text. CSOCAMT holds the
					// truncated whole number, and the row cell is overwritten here too.
					if (EMP_NO["CSocsoAmount"].ToString() != String.Empty)
					{
						EMP_NO["CSocsoAmount"] = decimal.Truncate(decimal.Parse(EMP_NO["CSocsoAmount"].ToString()));
						param.Add("CSOCAMT", Convert.ToString((int.Parse(EMP_NO["CSocsoAmount"].ToString()))));
					}
					else
					{
						param.Add("CSOCAMT", EMP_NO["CSocsoAmount"].ToString());
					}

					// Same truncation as EA25_AMT: "512.40" becomes "512".
					if (EMP_NO["CEPFAmount"].ToString() != String.Empty)
                        param.Add("CEPFAmount", Convert.ToString((decimal)((int)decimal.Parse(EMP_NO["CEPFAmount"].ToString()))));
                    else
                    {
                        param.Add("CEPFAmount", EMP_NO["CEPFAmount"].ToString());
                    }

                    // If the employee has no KWSP row, the employee EPF amount is zero.
                    DataRow dr = dtKWSP.Rows.Find(sKeyEmp);
                    if (dr != null)
                    {
                        param.Add("KWSP", decimal.Parse(dr["EPF_EMP_EE"].ToString()));
                    }
                    else
                    {
                        param.Add("KWSP", decimal.Zero);
                    }

                    // If the employee has no medical row, MEDIC is zero.
                    DataRow drMedic = dtMedic.Rows.Find(sKeyEmp);
                    if (drMedic != null)
                    {
                        param.Add("MEDIC", decimal.Parse(drMedic["MEDICAL"].ToString()));
                    }
                    else
                    {
                        param.Add("MEDIC", decimal.Zero);
                    }

                    // GetFormulaCode reads every key added above, together with the detail layout,
                    // and returns the builder that is carried on to the next employee.
                    sb = GetFormulaCode(param, dt, sb);

                    // The test looks only at the start of the builder's full text. On a match, the
                    // builder is returned without the trailing newline, and this employee's keys
                    // are not removed.
                    if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
                    {
                        return sb;
                    }

                    // Ends the current employee's section before the next one starts.
                    sb.Append(Environment.NewLine);

                    // Each key added in this pass is removed, which lets the next employee's Add
                    // calls succeed.
                    param.Remove("EMP_NO");
                    param.Remove("EMP_NAME");
                    param.Remove("INCOME_TAX_AC_NO");
                    param.Remove("NEW_IC");
                    param.Remove("OLD_IC");
                    param.Remove("PASSPORT_NO");
                    param.Remove("IS_EA_OLD");
                    param.Remove("TOTAL_AMT");
                    param.Remove("EA_BENEFIT_EXC");
                    param.Remove("INCOME_TAX_PCB");
                    param.Remove("INCOME_TAX_CP38");
                    param.Remove("ZAKAT");
                    param.Remove("KWSP");
                    param.Remove("MEDIC");
                    param.Remove("RESIGN_DATE");
                    param.Remove("RETIRED_AGE_DATE");
                    param.Remove("TENURE_EXPIRY_DATE");
                    param.Remove("Employee_Status");
                    param.Remove("SOCSO");
                    param.Remove("EE_Tax_Category");
                    param.Remove("Tax_By_ER");
                    param.Remove("Dependent_Child");
                    param.Remove("Child_Relief");
                    param.Remove("Benefits_In_Kind");
                    param.Remove("LIVING");
                    param.Remove("ESOS");
                    param.Remove("TP1_A");
                    param.Remove("TP1_B");
                    param.Remove("TotalTax");
                    param.Remove("EA25_AMT");
					param.Remove("EA51_AMT");
					param.Remove("CSOCAMT");
                    param.Remove("CEPFAmount");
                }
                // All four tables are disposed here, including the caller's employee table taken
                // from objList.
                dt.Dispose();
                dtEmp.Dispose();
                dtKWSP.Dispose();
                dtMedic.Dispose();
                return sb;
            }
        }      
    }
}
