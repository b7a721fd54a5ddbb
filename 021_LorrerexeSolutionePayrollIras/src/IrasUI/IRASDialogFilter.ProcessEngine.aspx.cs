/*
 * Picks a report template path and the matching data set according to a report type code, for a
 * page that renders the chosen report from that template. Each recognised code replaces the
 * caller's data set through the ref parameter with one loaded by a type-specific loader. Some
 * codes then adjust the loaded data. The voluntary CPF report gains a one-row grand-total table.
 * The AES report drops employees whose summed income across all income tables is zero. The
 * checking-list report appends its table to the data set the caller passed in instead of replacing
 * it.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Security.Policy;
using System.Transactions;
using FlexCel.Render;
using ObjectLayer;
using Lorrerex.eSolution.Class;
using Button = System.Web.UI.WebControls.Button;
using Control = System.Web.UI.Control;
using DataGrid = System.Web.UI.WebControls.DataGrid;
using DataTable = System.Data.DataTable;
using DropDownList = System.Web.UI.WebControls.DropDownList;
using RadioButton = System.Web.UI.WebControls.RadioButton;
using TextBox = System.Web.UI.WebControls.TextBox;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Report;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.Helper.Utilities;
using Lorrerex.eSolution.ePayroll.Adapters.Iras.Report;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRASDialogFilter : IrasBasePage
    {
        #region End Process
        /// <summary>
        /// The source data set for the PDF report template.
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="fileName"></param>
        protected void ProcessEngine(ref DataSet dataSet, string fileName, IRAS_REPORT adt,string ReportType)
        {
            // One adapter instance is shared by the loaders that take it (IR8A, Appendix 8A, grand
            // total, App 8B, AES); the other loaders receive the IRAS_REPORT argument instead.
            NewReportAdapter obj = new NewReportAdapter();

            // The checks are separate ifs rather than else-ifs, but at most one matches because
            // the codes differ. The comparison is ordinal and case-sensitive, so an unknown code
            // or a different casing leaves dataSet as the caller passed it. fileName is a by-value
            // parameter, so the paths assigned below reach only the loader calls in this method,
            // not the caller.
            if (ReportType == "IR8A")
            {
                fileName = GetIR8AFileTemplate();
                dataSet = LoadDataIR8A(fileName, obj);
            }

            if (ReportType == "AR")
            {
                fileName = GetALlownaceReportFileTemplate();
                dataSet = GetIr8ALine_D_AllownaceOnly(fileName, adt);
            }

            if (ReportType == "A")
            {
                fileName = GetGenerateFilename_Appendix8A();
                dataSet = LoadData_Appendix8A(fileName, obj);
            }

            if (ReportType == "EXCESS")
            {
                fileName = GetExcessFile();
                dataSet = LoadDataExcessReport(fileName, adt);
            }

            if (ReportType == "IR8ACHECK")
            {
                // This report and the grand-total report use a fixed relative template path
                // instead of a getter method.
                fileName = "../IrasTemplate/FormIR8ECheckingReport.xls";
                dataSet = LoadDataIR8ACHECK(fileName, adt);
            }

            if (ReportType == "IR8ASUPP")
            {
                fileName = GetSuppTemplateFile();
                dataSet = LoadDataSupplementary(fileName, adt);
            }

            if (ReportType == "IR8AGRANDTOTAL")
            {
                fileName = "../IrasTemplate/GrandTotalCompany.xls";
                dataSet = LoadDataGrandTotal(fileName, obj);
            }

            if (ReportType == "APP8B")
            {
                fileName = GetApp8BFileTemplate();
                dataSet = LoadDataApp8B(fileName, obj);
            }

            if (ReportType == "VOL")
            {
                fileName = GetVoluntaryFile();
                // This loader receives only adt; the template path chosen above is not passed to
                // it.
                dataSet = LoadDataVoluntaryReport(adt);

                //Assign GrandTotal

                DataTable dtCPF_CPF = dataSet.Tables["dtCPF_CPF"];
                //declare new datatble like exitsing datatable only
                DataTable dtGrand = new DataTable("GrandTotal");

                // The indexer returns null when the loaded set has no table named dtCPF_CPF, so
                // that case falls through to the else branch together with an empty table.
                if (dataSet.Tables["dtCPF_CPF"] != null && dataSet.Tables["dtCPF_CPF"].Rows.Count > 0)
                {
                    // Clone copies only the column schema, not the rows. The total row therefore
                    // has exactly the CPF table's columns, and every column not set below stays
                    // DBNull.
                    dtGrand = dtCPF_CPF.Clone();
                    //declare tablename
                    dtGrand.TableName = "dtGrand";
                    // An empty filter makes Compute sum the column over every row. For example,
                    // rows with CPFOWWAGE 1000 and 2500 give OW = 3500.
                    double OW = Convert.ToDouble(dtCPF_CPF.Compute("Sum(CPFOWWAGE)", ""));
                    double AW = Convert.ToDouble(dtCPF_CPF.Compute("Sum(CPFAWWAGE)", ""));
                    double ACTUAL_AW_PAID = Convert.ToDouble(dtCPF_CPF.Compute("Sum(ACTUAL_AW_PAID)", ""));
                    double EmployeeCPF = Convert.ToDouble(dtCPF_CPF.Compute("Sum(EMPLOYEECPF)", ""));
                    double EmployerCPF = Convert.ToDouble(dtCPF_CPF.Compute("Sum(EMPLOYERCPF)", ""));
                    double EmployeeVoluntaryCPF = Convert.ToDouble(dtCPF_CPF.Compute("Sum(VOLEE)", ""));
                    double EmployerVoluntaryCPF = Convert.ToDouble(dtCPF_CPF.Compute("Sum(VOLER)", ""));
                    double TotalVoluntaryCPF = Convert.ToDouble(dtCPF_CPF.Compute("Sum(VOLTOTAL)", ""));

                    // insert the row content to use later in the .rpss file
                    DataRow drow = dtGrand.NewRow();

                    // Each total is written back under the column name it was summed from, so the
                    // template can reach detail rows and the total row through the same field
                    // names.
                    drow["CPFOWWAGE"] = OW;
                    drow["CPFAWWAGE"] = AW;
                    drow["ACTUAL_AW_PAID"] = ACTUAL_AW_PAID;
                    drow["EMPLOYEECPF"] = EmployeeCPF;
                    drow["EMPLOYERCPF"] = EmployerCPF;
                    drow["VOLEE"] = EmployeeVoluntaryCPF;
                    drow["VOLER"] = EmployerVoluntaryCPF;
                    drow["VOLTOTAL"] = TotalVoluntaryCPF;

                    // The table gets exactly one row, holding the column totals across all
                    // employees.
                    dtGrand.Rows.Add(drow);

                    //insert new table in dataset
                    dataSet.Tables.Add(dtGrand);
                }
                else
                {
                    // With no CPF rows, an empty dtGrand (with the same columns when dtCPF_CPF
                    // exists) is still added, so the template always finds a table by that name.
                    dtGrand = dtCPF_CPF != null ? dtCPF_CPF.Clone() : dtGrand;
                    //declare tablename
                    dtGrand.TableName = "dtGrand";
                    //insert new table in dataset
                    dataSet.Tables.Add(dtGrand);
                }
            }

            if (ReportType == "PAYHIS")
            {
                // Only the data set is replaced here; no template path is set for the pay history
                // report.
                dataSet = LoadDataPayHistory();
            }

            if (ReportType == "AES")
            {
                fileName = GetAESFileTemplate();
                dataSet = LoadDataAES(fileName, obj);
                // Zero-income employees are removed only when the filter is by employee and zero
                // salaries are not to be shown. Otherwise the AES data is kept exactly as loaded.
                if (rdoEmployee.Checked && item.bShowZeroSalary == false)
                {
                    List<string> employeeList = new List<string>();
                    // When no employee list is set, employeeList stays empty, the loop below never
                    // runs, and no rows are removed.
                    if (item.sEmployeeList != null)
                    {
                        // The whole list is wrapped in one pair of quotes before splitting on
                        // commas, so each piece becomes a quoted filter literal only if the list
                        // already carries the inner quotes. For example, a list E1','E2 becomes
                        // 'E1','E2' and splits into 'E1' and 'E2'.
                        string empSpecifiedList = "'" + item.sEmployeeList + "'";
                        employeeList = empSpecifiedList.Split(',').ToList();
                    }

                    // Matching main rows are collected here and removed only after every employee
                    // has been totalled.
                    List<DataRow> filterEmpList = new List<DataRow>();

                    // Each piece is trimmed and appended to "EMP_NO=" or "EMPCODE=" as a
                    // DataTable.Select filter. Every table named in this loop must therefore exist
                    // in the AES data set, or its indexer returns null and the Select call fails.
                    foreach (string params1 in employeeList)
                    {
                        // The total is reset for each employee. It sums every month of every
                        // income table with signs kept, so positive and negative amounts can
                        // cancel to zero.
                        decimal total = 0;
                        // An employee can have several rows in a table, and every matching row
                        // adds its twelve months. For example, JAN 100 and FEB 50 with all other
                        // months zero add 150.
                        foreach (DataRow drSalary in dataSet.Tables["dt_IR8E_INCOME_GROSSWAGE"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + drSalary["JAN"].ToDecimal() + drSalary["FEB"].ToDecimal() + drSalary["MAR"].ToDecimal() + drSalary["APR"].ToDecimal() + drSalary["MAY"].ToDecimal() + drSalary["JUN"].ToDecimal() + drSalary["JUL"].ToDecimal() + drSalary["AUG"].ToDecimal() + drSalary["SEP"].ToDecimal() + drSalary["OCT"].ToDecimal() + drSalary["NOV"].ToDecimal() + drSalary["DEC"].ToDecimal();
                        }
                        foreach (DataRow drBonus in dataSet.Tables["dt_IR8E_INCOME_BONUS"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + drBonus["JAN"].ToDecimal() + drBonus["FEB"].ToDecimal() + drBonus["MAR"].ToDecimal() + drBonus["APR"].ToDecimal() + drBonus["MAY"].ToDecimal() + drBonus["JUN"].ToDecimal() + drBonus["JUL"].ToDecimal() + drBonus["AUG"].ToDecimal() + drBonus["SEP"].ToDecimal() + drBonus["OCT"].ToDecimal() + drBonus["NOV"].ToDecimal() + drBonus["DEC"].ToDecimal();
                        }
                        foreach (DataRow drDirector in dataSet.Tables["dt_IR8E_INCOME_DIRECTORFEE"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + drDirector["JAN"].ToDecimal() + drDirector["FEB"].ToDecimal() + drDirector["MAR"].ToDecimal() + drDirector["APR"].ToDecimal() + drDirector["MAY"].ToDecimal() + drDirector["JUN"].ToDecimal() + drDirector["JUL"].ToDecimal() + drDirector["AUG"].ToDecimal() + drDirector["SEP"].ToDecimal() + drDirector["OCT"].ToDecimal() + drDirector["NOV"].ToDecimal() + drDirector["DEC"].ToDecimal();
                        }
                        foreach (DataRow drCommition in dataSet.Tables["dt_IR8E_INCOME_COMMISION"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + drCommition["JAN"].ToDecimal() + drCommition["FEB"].ToDecimal() + drCommition["MAR"].ToDecimal() + drCommition["APR"].ToDecimal() + drCommition["MAY"].ToDecimal() + drCommition["JUN"].ToDecimal() + drCommition["JUL"].ToDecimal() + drCommition["AUG"].ToDecimal() + drCommition["SEP"].ToDecimal() + drCommition["OCT"].ToDecimal() + drCommition["NOV"].ToDecimal() + drCommition["DEC"].ToDecimal();
                        }
                        foreach (DataRow drPension in dataSet.Tables["dt_IR8E_INCOME_PENSION"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + drPension["JAN"].ToDecimal() + drPension["FEB"].ToDecimal() + drPension["MAR"].ToDecimal() + drPension["APR"].ToDecimal() + drPension["MAY"].ToDecimal() + drPension["JUN"].ToDecimal() + drPension["JUL"].ToDecimal() + drPension["AUG"].ToDecimal() + drPension["SEP"].ToDecimal() + drPension["OCT"].ToDecimal() + drPension["NOV"].ToDecimal() + drPension["DEC"].ToDecimal();
                        }
                        foreach (DataRow drBIK in dataSet.Tables["dt_IR8E_INCOME_BIKIRAS"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + drBIK["JAN"].ToDecimal() + drBIK["FEB"].ToDecimal() + drBIK["MAR"].ToDecimal() + drBIK["APR"].ToDecimal() + drBIK["MAY"].ToDecimal() + drBIK["JUN"].ToDecimal() + drBIK["JUL"].ToDecimal() + drBIK["AUG"].ToDecimal() + drBIK["SEP"].ToDecimal() + drBIK["OCT"].ToDecimal() + drBIK["NOV"].ToDecimal() + drBIK["DEC"].ToDecimal();
                        }
                        foreach (DataRow drAllowTrans in dataSet.Tables["dt_IR8E_INCOME_ALLOW_TRANSPORT"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + drAllowTrans["JAN"].ToDecimal() + drAllowTrans["FEB"].ToDecimal() + drAllowTrans["MAR"].ToDecimal() + drAllowTrans["APR"].ToDecimal() + drAllowTrans["MAY"].ToDecimal() + drAllowTrans["JUN"].ToDecimal() + drAllowTrans["JUL"].ToDecimal() + drAllowTrans["AUG"].ToDecimal() + drAllowTrans["SEP"].ToDecimal() + drAllowTrans["OCT"].ToDecimal() + drAllowTrans["NOV"].ToDecimal() + drAllowTrans["DEC"].ToDecimal();
                        }
                        foreach (DataRow drEntertain in dataSet.Tables["dt_IR8E_INCOME_ALLOW_ENTERTAIN"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + drEntertain["JAN"].ToDecimal() + drEntertain["FEB"].ToDecimal() + drEntertain["MAR"].ToDecimal() + drEntertain["APR"].ToDecimal() + drEntertain["MAY"].ToDecimal() + drEntertain["JUN"].ToDecimal() + drEntertain["JUL"].ToDecimal() + drEntertain["AUG"].ToDecimal() + drEntertain["SEP"].ToDecimal() + drEntertain["OCT"].ToDecimal() + drEntertain["NOV"].ToDecimal() + drEntertain["DEC"].ToDecimal();
                        }
                        foreach (DataRow drAllowOther in dataSet.Tables["dt_IR8E_INCOME_ALLOW_OTHER"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + drAllowOther["JAN"].ToDecimal() + drAllowOther["FEB"].ToDecimal() + drAllowOther["MAR"].ToDecimal() + drAllowOther["APR"].ToDecimal() + drAllowOther["MAY"].ToDecimal() + drAllowOther["JUN"].ToDecimal() + drAllowOther["JUL"].ToDecimal() + drAllowOther["AUG"].ToDecimal() + drAllowOther["SEP"].ToDecimal() + drAllowOther["OCT"].ToDecimal() + drAllowOther["NOV"].ToDecimal() + drAllowOther["DEC"].ToDecimal();
                        }
                        foreach (DataRow drGratuity in dataSet.Tables["dt_IR8E_INCOME_GRATUITY"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + drGratuity["JAN"].ToDecimal() + drGratuity["FEB"].ToDecimal() + drGratuity["MAR"].ToDecimal() + drGratuity["APR"].ToDecimal() + drGratuity["MAY"].ToDecimal() + drGratuity["JUN"].ToDecimal() + drGratuity["JUL"].ToDecimal() + drGratuity["AUG"].ToDecimal() + drGratuity["SEP"].ToDecimal() + drGratuity["OCT"].ToDecimal() + drGratuity["NOV"].ToDecimal() + drGratuity["DEC"].ToDecimal();
                        }
                        foreach (DataRow drCompensation in dataSet.Tables["dt_IR8E_INCOME_COMPENSATION"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + drCompensation["JAN"].ToDecimal() + drCompensation["FEB"].ToDecimal() + drCompensation["MAR"].ToDecimal() + drCompensation["APR"].ToDecimal() + drCompensation["MAY"].ToDecimal() + drCompensation["JUN"].ToDecimal() + drCompensation["JUL"].ToDecimal() + drCompensation["AUG"].ToDecimal() + drCompensation["SEP"].ToDecimal() + drCompensation["OCT"].ToDecimal() + drCompensation["NOV"].ToDecimal() + drCompensation["DEC"].ToDecimal();
                        }
            
                        // Notice pay, ex gratia and other payment tables are totalled the same way
                        // as the tables above.
                        foreach (DataRow drNotice in dataSet.Tables["dt_IR8E_INCOME_NOTICEPAY"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + drNotice["JAN"].ToDecimal() + drNotice["FEB"].ToDecimal() + drNotice["MAR"].ToDecimal() + drNotice["APR"].ToDecimal() + drNotice["MAY"].ToDecimal() + drNotice["JUN"].ToDecimal() + drNotice["JUL"].ToDecimal() + drNotice["AUG"].ToDecimal() + drNotice["SEP"].ToDecimal() + drNotice["OCT"].ToDecimal() + drNotice["NOV"].ToDecimal() + drNotice["DEC"].ToDecimal();
                        }
                        foreach (DataRow drExtra in dataSet.Tables["dt_IR8E_INCOME_EXGRATIA"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + drExtra["JAN"].ToDecimal() + drExtra["FEB"].ToDecimal() + drExtra["MAR"].ToDecimal() + drExtra["APR"].ToDecimal() + drExtra["MAY"].ToDecimal() + drExtra["JUN"].ToDecimal() + drExtra["JUL"].ToDecimal() + drExtra["AUG"].ToDecimal() + drExtra["SEP"].ToDecimal() + drExtra["OCT"].ToDecimal() + drExtra["NOV"].ToDecimal() + drExtra["DEC"].ToDecimal();
                        }

                        foreach (DataRow drOtherpayment in dataSet.Tables["dt_IR8E_INCOME_OTHERPAYMENT"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + drOtherpayment["JAN"].ToDecimal() + drOtherpayment["FEB"].ToDecimal() + drOtherpayment["MAR"].ToDecimal() + drOtherpayment["APR"].ToDecimal() + drOtherpayment["MAY"].ToDecimal() + drOtherpayment["JUN"].ToDecimal() + drOtherpayment["JUL"].ToDecimal() + drOtherpayment["AUG"].ToDecimal() + drOtherpayment["SEP"].ToDecimal() + drOtherpayment["OCT"].ToDecimal() + drOtherpayment["NOV"].ToDecimal() + drOtherpayment["DEC"].ToDecimal();
                        }
                        foreach (DataRow drLifeInsurance in dataSet.Tables["dt_IR8E_INCOME_LIFEINSURANCE"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + drLifeInsurance["JAN"].ToDecimal() + drLifeInsurance["FEB"].ToDecimal() + drLifeInsurance["MAR"].ToDecimal() + drLifeInsurance["APR"].ToDecimal() + drLifeInsurance["MAY"].ToDecimal() + drLifeInsurance["JUN"].ToDecimal() + drLifeInsurance["JUL"].ToDecimal() + drLifeInsurance["AUG"].ToDecimal() + drLifeInsurance["SEP"].ToDecimal() + drLifeInsurance["OCT"].ToDecimal() + drLifeInsurance["NOV"].ToDecimal() + drLifeInsurance["DEC"].ToDecimal();
                        }
                        foreach (DataRow drOtherFund in dataSet.Tables["dt_IR8E_INCOME_OTHERFUND_CONTRIBUTION"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + drOtherFund["JAN"].ToDecimal() + drOtherFund["FEB"].ToDecimal() + drOtherFund["MAR"].ToDecimal() + drOtherFund["APR"].ToDecimal() + drOtherFund["MAY"].ToDecimal() + drOtherFund["JUN"].ToDecimal() + drOtherFund["JUL"].ToDecimal() + drOtherFund["AUG"].ToDecimal() + drOtherFund["SEP"].ToDecimal() + drOtherFund["OCT"].ToDecimal() + drOtherFund["NOV"].ToDecimal() + drOtherFund["DEC"].ToDecimal();
                        }
                        foreach (DataRow nonTax in dataSet.Tables["dt_IR8E_INCOME_NON_TAXABLE"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            total = total + nonTax["JAN"].ToDecimal() + nonTax["FEB"].ToDecimal() + nonTax["MAR"].ToDecimal() + nonTax["APR"].ToDecimal() + nonTax["MAY"].ToDecimal() + nonTax["JUN"].ToDecimal() + nonTax["JUL"].ToDecimal() + nonTax["AUG"].ToDecimal() + nonTax["SEP"].ToDecimal() + nonTax["OCT"].ToDecimal() + nonTax["NOV"].ToDecimal() + nonTax["DEC"].ToDecimal();
                        }
                        // The CPF, fund and BIK tables key employees by EMPCODE rather than
                        // EMP_NO, so the same trimmed piece is matched against that column.
                        foreach (DataRow employeecpf in dataSet.Tables["dt_IR8E_INCOME_EMPLOYEECPF"].Select("EMPCODE=" + params1.ToString().Trim()))
                        {
                            total = total + employeecpf["JAN"].ToDecimal() + employeecpf["FEB"].ToDecimal() + employeecpf["MAR"].ToDecimal() + employeecpf["APR"].ToDecimal() + employeecpf["MAY"].ToDecimal() + employeecpf["JUN"].ToDecimal() + employeecpf["JUL"].ToDecimal() + employeecpf["AUG"].ToDecimal() + employeecpf["SEP"].ToDecimal() + employeecpf["OCT"].ToDecimal() + employeecpf["NOV"].ToDecimal() + employeecpf["DEC"].ToDecimal();
                        }
                        foreach (DataRow dtFund in dataSet.Tables["dt_IR8E_INCOME_FUND"].Select("EMPCODE=" + params1.ToString().Trim()))
                        {
                            total = total + dtFund["JAN"].ToDecimal() + dtFund["FEB"].ToDecimal() + dtFund["MAR"].ToDecimal() + dtFund["APR"].ToDecimal() + dtFund["MAY"].ToDecimal() + dtFund["JUN"].ToDecimal() + dtFund["JUL"].ToDecimal() + dtFund["AUG"].ToDecimal() + dtFund["SEP"].ToDecimal() + dtFund["OCT"].ToDecimal() + dtFund["NOV"].ToDecimal() + dtFund["DEC"].ToDecimal();
                        }
                        foreach (DataRow drBIKI in dataSet.Tables["dt_IR8E_INCOME_BIK"].Select("EMPCODE=" + params1.ToString().Trim()))
                        {
                            // This BIK table contributes its single YTD column instead of twelve
                            // monthly columns.
                            total = total + drBIKI["YTD"].ToDecimal();
                        }
                        foreach (DataRow drSchedular in dataSet.Tables["dt_IR8E_INCOME"].Select("EMP_NO=" + params1.ToString().Trim()))
                        {
                            // The main income table contributes only its Profit column.
                            total = total + drSchedular["Profit"].ToDecimal();
                        }

                        // Only an exact net total of zero marks the employee. For example, 1200
                        // salary gives 1200 and keeps them, while no matching rows in any table
                        // gives 0 and drops them.
                        if (total == 0)
                        {
                            // Every main row for the employee is collected, so duplicate main rows
                            // are all removed together.
                            foreach (DataRow drMain in dataSet.Tables["dt_IR8E_MAIN"].Select("EMP_NO=" + params1.ToString().Trim()))
                            {
                                filterEmpList.Add(drMain);
                            }
                        }
                    }


                    // The rows come from Select on the same main table, so each one belongs to
                    // that table's Rows collection and Remove detaches it. The Count guard only
                    // skips an empty loop.
                    if (filterEmpList.Count > 0)
                    {
                        foreach (DataRow row in filterEmpList)
                        {
                            dataSet.Tables["dt_IR8E_MAIN"].Rows.Remove(row);
                        }

                    }
                }
            }

            // No reload happens for this code: the checking table is added to whatever data set
            // the caller passed in. A table with the same name already in that set would make Add
            // fail.
            if (ReportType == "IRASCHECKLIST")
            {
                fileName = GetIrasCheckList();
                DataTable dt = GetIrasCheckingReport();
                dataSet.Tables.Add(dt);
            }
        }
        #endregion
    }
}
