/*
 * Builds one XML string for the year-end income-tax submission from a DataSet of payroll query
 * results, with one Employee element per distinct employee number. For each employee it writes
 * header rows, an IR8A block, an Appendix A block and an Appendix B block with two share-plan
 * sections and their totals. When a block has no matching rows, a fixed placeholder block is
 * written in its place. Rows for each employee are found by filtering each named table on EMP_NO,
 * and several tables are read at the same row index, so their row order must line up. Counts of
 * employees with IR8A, Appendix A and Section A data go into session state, and the built text is
 * parsed as XML before it is returned, with a message box and null on failure.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Text;
using System.Linq;
using System.Xml.Linq;
using System.Net.Security;
using System.Data.OleDb;
using System.Web.Services;
using Newtonsoft.Json;
using ObjectLayer;
using Lorrerex.Web;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using Excel = FlexCel.Core.ExcelFile;
using System.Security.Cryptography.X509Certificates;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class eSubmissionIncomeTax : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Takes the DataSet filled by the page's queries and returns the indented XML text, or
        /// null when the built text fails to parse. It reads the tables dt_IR8E_MAIN,
        /// dt_XML_OTHERS, dt_IR8E_INCOME, dt_Deduct, dt_PARAM, dt_Authorized, dt_APPENDIX8A,
        /// dt_AESOP and dt_BEESOP by name. The Tables indexer gives null for a missing name, and
        /// most branches test for that, but the employee list and the dt_Authorized reads do not,
        /// so those two tables must exist. The method also reads txtPrintDate, LoginSession and the
        /// item field, and writes Session keys as a side effect.
        /// </summary>
        private string WriteXML(DataSet dsResult)
        {
            // The distinct view keeps one row per EMP_NO value, in the order the values first
            // appear in dt_IR8E_MAIN, and that order sets the order of the Employee elements. A
            // table with no rows gives an empty list, so the output is just the empty Employees
            // wrapper inside the root.
            DataTable dtEmp = dsResult.Tables["dt_IR8E_MAIN"].DefaultView.ToTable(true, new string[] { "EMP_NO" }); //DISTINCT EMPLOYEES FOR OUTERLOOP (FOREACH)
           
            StringBuilder soResult = new StringBuilder();
            // The declaration and tags are appended as plain text. Well-formedness is checked only
            // once, by XDocument.Parse at the end, so an unbalanced tag added anywhere in between
            // makes the whole method return null.
            soResult.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            soResult.Append("<myEarnings>");
            soResult.Append("<Employees>");

            // Counters for the session totals. irc8_total rises by one for each employee whose
            // IR8A block is filled from data, a8a_total for each employee with Appendix A rows,
            // and eight_Btotal for each employee with Section A share rows. They count employees,
            // not rows, so an employee with three Appendix A rows adds one.
            int irc8_total = 0;
            int a8a_total = 0;
            int a8a_section_8s = 0;
            int a8a_section_8s_supp = 0;
            int eight_Btotal = 0;

            // Holds the parsed document; it is assigned only after the employee loop has finished.
            XDocument xdoc;

            // Each pass writes one complete Employee element. Passes share only the StringBuilder
            // and the counters. A Convert failure on one employee's data is not caught inside the
            // loop, so it ends the whole method with an exception rather than skipping that
            // employee.
            foreach (DataRow drEmp in dtEmp.Rows)
            {
                // The table references are fetched again on every pass, but they are the same
                // objects each time; only the Select results differ per employee.
                DataTable dtIR8A_main            = dsResult.Tables["dt_IR8E_MAIN"];
                DataTable dtIR8E_others          = dsResult.Tables["dt_XML_OTHERS"];
                DataTable dtIR8A_income          = dsResult.Tables["dt_IR8E_INCOME"];
                DataTable dtIR8A_deduct          = dsResult.Tables["dt_Deduct"];

                DataRow[] drwIR8A_main           =  null;
                DataRow[] drwIR8E_deduct         =  null;
                DataRow[] drwIR8E_others         =  null;

                // DataTable.Select takes a filter expression. The employee number is trimmed and
                // wrapped in single quotes, so the test is string equality on EMP_NO. Once Select
                // runs it returns an array, possibly empty; null here means the table was missing
                // or had no rows at all.
                if (dtIR8A_main != null && dtIR8A_main.Rows.Count > 0) drwIR8A_main = dtIR8A_main.Select("EMP_NO='" + drEmp["EMP_NO"].ToString().Trim() + "'");
                if (dtIR8E_others != null && dtIR8E_others.Rows.Count > 0) drwIR8E_others = dtIR8E_others.Select("EMP_NO='" + drEmp["EMP_NO"].ToString().Trim() + "'");

                // Check for IR8E data - if not found, skip this employee
                if (drwIR8E_others == null || drwIR8E_others.Length == 0)
                {
                    // An employee with no dt_XML_OTHERS rows produces no output at all: no
                    // Employee element, no placeholders and no counter change, even when income or
                    // appendix rows exist for that number.
                    continue; // Skip this employee if there's no IR8E data
                }

                // The header block needs both main and others rows, because each Header mixes
                // fields from both tables at the same index l. dt_XML_OTHERS must therefore hold
                // at least as many rows for the employee as dt_IR8E_MAIN, in matching order.
                if (drwIR8A_main != null && drwIR8A_main.Count() > 0 && drwIR8E_others != null && drwIR8E_others.Count() > 0)
                {
                    // One Header element is written per main row, so an employee with two main
                    // rows gets two Headers inside a single FormType.
                    for (int l = 0; l < drwIR8A_main.Length; l++)
                    {
                        // The Employee and FormType opening tags are written only on the first
                        // main row. Their closing tags come after Appendix B, at the end of the
                        // employee's pass.
                        if (l == 0)
                        {
                            soResult.Append("<Employee>");
                            soResult.Append("<FormType ID=\"1\" FormDesc=\"IR8A\">");
                        }
                        soResult.Append("<Header>");
                        // SAPIDValue is the encoded employee number from the main row, and
                        // SequenceID is the fixed text 000 in every header.
                        soResult.Append("<SAPIDValue>" + EncodeXMLValue(drwIR8A_main[l]["EMP_NO"].ToString().Trim()) + "</SAPIDValue>");
                        soResult.Append("<SequenceID>000</SequenceID>");
                        // The pay period spans the whole of LoginSession.Year; for example, Year
                        // 2023 gives 01/01/2023 and 31/12/2023. This year source differs from
                        // item.iIrasYear, which is used for ReportingYear below.
                        soResult.Append("<PayPeriodStartValue>01/01/" + LoginSession.Year.ToString().Trim() + "</PayPeriodStartValue>");
                        soResult.Append("<PayPeriodEndValue>31/12/" + LoginSession.Year.ToString().Trim() + "</PayPeriodEndValue>");
                        // The authorizer fields all come from the first row of dt_Authorized,
                        // which must therefore have at least one row. The same values repeat in
                        // every header of every employee.
                        soResult.Append("<AuthorizedName>" + EncodeXMLValue(dsResult.Tables["dt_Authorized"].Rows[0]["AUTHORISED_PERSON"].ToString().Trim()) + "</AuthorizedName>");

                        // A null DOB becomes an empty string through ToString and gives an empty
                        // BirthDate. Otherwise the stored value is turned into text, parsed back
                        // with Convert.ToDateTime under the current culture, and rewritten as
                        // day/month/year.
                        string dob = string.IsNullOrEmpty(drwIR8A_main[l]["DOB"].ToString()) ? "" : Convert.ToDateTime(drwIR8A_main[l]["DOB"].ToString().Trim()).ToString("dd/MM/yyyy");
                        soResult.Append("<BirthDate>" + dob + "</BirthDate>");
                        soResult.Append("<EmpDesignation>" + EncodeXMLValue(dsResult.Tables["dt_Authorized"].Rows[0]["DESIGNATION"].ToString().Trim()) + "</EmpDesignation>");
                        // The print date typed into txtPrintDate is parsed with the current
                        // culture. An empty box gives an empty EmpDate; text that does not parse
                        // throws a FormatException, which this method does not catch.
                        string date = string.IsNullOrEmpty(txtPrintDate.Text) ? "" : Convert.ToDateTime(txtPrintDate.Text).ToString("dd/MM/yyyy");
                        soResult.Append("<EmpDate>" + date + "</EmpDate>");
                        // The telephone and CompanyTaxRef values are appended without
                        // EncodeXMLValue, unlike the name and address fields, so they go into the
                        // XML as stored.
                        soResult.Append("<EmpTelNr>" + dsResult.Tables["dt_Authorized"].Rows[0]["TEL"].ToString().Trim() + "</EmpTelNr>");
                        // The company address joins Address1, Address2, Address3 and Postal with
                        // single spaces before encoding. Empty parts still keep their separator:
                        // "A", "", "", "P" gives "A   P" with three spaces.
                        string write = dsResult.Tables["dt_Authorized"].Rows[0]["Address1"].ToString().Trim() + " " + dsResult.Tables["dt_Authorized"].Rows[0]["Address2"].ToString().Trim() + " " + dsResult.Tables["dt_Authorized"].Rows[0]["Address3"].ToString().Trim() + " " + dsResult.Tables["dt_Authorized"].Rows[0]["Postal"].ToString().Trim();
                        soResult.Append("<CompanyAddress>" + EncodeXMLValue(write) + "</CompanyAddress>");
                        soResult.Append("<CompanyName>" + EncodeXMLValue(dsResult.Tables["dt_Authorized"].Rows[0]["CompanyName"].ToString().Trim()) + "</CompanyName>");
                        soResult.Append("<CompanyTaxRef>" + drwIR8A_main[l]["EMPLOYER_CPF_REF"].ToString().Trim() + "</CompanyTaxRef>");
                        // Only the exact trimmed value NRIC maps to 01; any other IC value,
                        // including an empty one, maps to F2.
                        string IN_IND = drwIR8A_main[l]["IC"].ToString().Trim() == "NRIC" ? "01" : "F2";
                        soResult.Append("<TaxNrType>" + IN_IND + "</TaxNrType>");


                        // The name parts come from dt_XML_OTHERS at the same index l as the main
                        // row. This relies on both selections returning the employee's rows in
                        // corresponding order.
                        soResult.Append("<EmployeeFirstName>" + EncodeXMLValue(drwIR8E_others[l]["FIRSTNAME"].ToString().Trim()) + "</EmployeeFirstName>");
                        soResult.Append("<EmployeeMiddleInitial>" + EncodeXMLValue(drwIR8E_others[l]["MIDDLENAME"].ToString().Trim()) + "</EmployeeMiddleInitial>");
                        soResult.Append("<EmployeeLastName>" + EncodeXMLValue(drwIR8E_others[l]["SURNAME"].ToString().Trim()) + "</EmployeeLastName>");
                        // CompanyCode, ReportingYear and the form-year elements come from the item
                        // field rather than from a table row, so they are the same for every
                        // employee.
                        soResult.Append("<CompanyCode>" + EncodeXMLValue(item.sCompanyCode) + "</CompanyCode>");
                        soResult.Append("<EmployeeTaxNr>" + drwIR8A_main[l]["NEW_IC"].ToString().Trim() + "</EmployeeTaxNr>");
                        // The tax number and sex are copied as trimmed text without encoding.
                        soResult.Append("<Sex>" + drwIR8A_main[l]["SEX"].ToString().Trim() + "</Sex>");
                        soResult.Append("<ReportingYear>" + item.iIrasYear.ToString() + "</ReportingYear>");
                        // YearEnded is the last day of the year before item.iIrasYear, and DueDate
                        // is 1 March of that year; for iIrasYear 2024 they become 31 Dec 2023 and
                        // 1 Mar 2024. The day-first text is parsed with Convert.ToDateTime under
                        // the current culture, so that culture must read day/month order, and the
                        // month abbreviation in the output follows it too.
                        string YearEnd = Convert.ToDateTime("31/12/" + (item.iIrasYear - 1).ToString().Trim()).ToString("d MMM yyyy");
                        soResult.Append("<YearEnded>" + YearEnd.ToString().Trim() + "</YearEnded>");
                        string DueDate = Convert.ToDateTime("1/03/" + item.iIrasYear.ToString().Trim()).ToString("d MMM yyyy");
                        soResult.Append("<DueDate>" + DueDate.ToString().Trim() + "</DueDate>");
                        // The nationality code is encoded; IR8A_APPB repeats item.iIrasYear.
                        soResult.Append("<NATIO>" + EncodeXMLValue(drwIR8A_main[l]["NATIONAL_CODE"].ToString().Trim()) + "</NATIO>");
                        soResult.Append("<IR8A_APPB>" + item.iIrasYear.ToString() + "</IR8A_APPB>");
                        // FORM_TYPE takes the batch description from the others row at index l.
                        soResult.Append("<FORM_TYPE>" + drwIR8E_others[l]["BATCH_IND_DESC"].ToString().Trim() + " </FORM_TYPE>");
                        soResult.Append("</Header>");
                    }

                }

                // drwIR8A_Address uses the same table and filter as drwIR8A_main above, so it
                // holds the same rows, and the IR8A loop below runs once per main row.
                DataRow[] drwIR8A_Address = null;
                DataRow[] drwIR8A_Income = null;
                DataRow drow_xml_parameters = null;

                // Get the IR8E_MAIN data for this employee
                if (dtIR8A_main != null && dtIR8A_main.Rows.Count > 0)
                    drwIR8A_Address = dtIR8A_main.Select("EMP_NO='" + drEmp["EMP_NO"].ToString().Trim() + "'");

               // Income and deduction rows are read at the same index as the address row. Each of
               // dt_IR8E_INCOME and dt_Deduct therefore needs at least as many rows for the
               // employee as dt_IR8E_MAIN, in matching order.
               if (dtIR8A_income != null && dtIR8A_income.Rows.Count > 0)
                 drwIR8A_Income = dtIR8A_income.Select("EMP_NO='" + drEmp["EMP_NO"].ToString().Trim() + "'");

               if (dtIR8A_deduct != null && dtIR8A_deduct.Rows.Count > 0)
                 drwIR8E_deduct = dtIR8A_deduct.Select("EMP_NO='" + drEmp["EMP_NO"].ToString().Trim() + "'");

                // Get parameters if available
                DataTable PARAMETER = dsResult.Tables["dt_PARAM"];
                // Only the first dt_PARAM row is used, and it is used for every employee; it
                // supplies COMM_PAYMENT for the commission markers.
                if (PARAMETER != null && PARAMETER.Rows.Count > 0)
                    drow_xml_parameters = dsResult.Tables["dt_PARAM"].Rows[0];

                // If we have all required data, generate the IR8A XML
               if (drwIR8A_Address != null && drwIR8A_Address.Length > 0 &&
               drwIR8A_Income != null && drwIR8A_Income.Length > 0 &&
               drwIR8E_deduct != null && drwIR8E_deduct.Length > 0 &&
               drow_xml_parameters != null)
                {
                    // The filled IR8A block needs main, income and deduction rows plus a parameter
                    // row. If any one of them is missing, the placeholder block in the else branch
                    // is written instead. The counter rises once here, before the per-row loop, so
                    // several main rows still count as one employee.
                    irc8_total=irc8_total + 1;

                    // Main loop - processing each address record
                    for (int l = 0; l < drwIR8A_Address.Length; l++)
                    {
                        // Each main row yields its own IR8A element. Its values come from the
                        // address, income, deduction and others arrays, all at index l.
                        soResult.Append("<IR8A>");

                        // Basic Information
                        soResult.Append("<DESIGNATION>" + EncodeXMLValue(drwIR8A_Address[l]["OCCUPATION"].ToString().Trim()) + "</DESIGNATION>");

                        // Address Elements
                        // ADRES - from BANK_NAME
                        soResult.Append("<ADRES>" + EncodeXMLValue(drwIR8A_Address[l]["BANK_NAME"].ToString().Trim()) + "</ADRES>");

                        // ADRES1 - always empty
                        soResult.Append("<ADRES1>");
                        soResult.Append("</ADRES1>");

                        // ADRES2 - Employee Address
                        string employeeAddress = string.Empty;
                        // ADRES2 joins only the non-empty address lines, each encoded separately.
                        // A trailing space follows ADDR1 and ADDR2 but not ADDR3: ADDR1 "A", an
                        // empty ADDR2 and ADDR3 "C" give "A C", while "A" alone gives "A ".
                        if (!string.IsNullOrEmpty(drwIR8A_Address[l]["ADDR1"].ToString().Trim()))
                            employeeAddress = EncodeXMLValue(drwIR8A_Address[l]["ADDR1"].ToString().Trim()) + " ";
                        if (!string.IsNullOrEmpty(drwIR8A_Address[l]["ADDR2"].ToString().Trim()))
                            employeeAddress += EncodeXMLValue(drwIR8A_Address[l]["ADDR2"].ToString().Trim()) + " ";
                        if (!string.IsNullOrEmpty(drwIR8A_Address[l]["ADDR3"].ToString().Trim()))
                            employeeAddress += EncodeXMLValue(drwIR8A_Address[l]["ADDR3"].ToString().Trim());

                        soResult.Append("<ADRES2>" + employeeAddress + "</ADRES2>");

                        // ADRES3 - Country & Postal Code
                        string countryPostal = string.Empty;
                        // ADRES3 follows the same rule, with the country first and then the postal
                        // code; a country with no postal code leaves a trailing space, so "X"
                        // alone gives "X ".
                        if (!string.IsNullOrEmpty(drwIR8A_Address[l]["ADDRESS_COUNTRY"].ToString().Trim()))
                            countryPostal = EncodeXMLValue(drwIR8A_Address[l]["ADDRESS_COUNTRY"].ToString().Trim()) + " ";
                        if (!string.IsNullOrEmpty(drwIR8A_Address[l]["POSTAL_CODE"].ToString().Trim()))
                            countryPostal += EncodeXMLValue(drwIR8A_Address[l]["POSTAL_CODE"].ToString().Trim());

                        soResult.Append("<ADRES3>" + countryPostal + "</ADRES3>");

                        // ADRES4 - always empty
                        soResult.Append("<ADRES4>");
                        soResult.Append("</ADRES4>");

                        // MARITAL_STATUS is copied as trimmed text without encoding.
                        soResult.Append("<MARITAL_STATUS>" + drwIR8A_Address[l]["MARITAL_STATUS"].ToString().Trim() + "</MARITAL_STATUS>");

                        // An empty HIRED_DATE gives N/A, not the empty string used for BirthDate.
                        // The test runs on untrimmed text here.
                        string hiredDate = string.IsNullOrEmpty(drwIR8A_Address[l]["HIRED_DATE"].ToString()) ? "N/A" : Convert.ToDateTime(drwIR8A_Address[l]["HIRED_DATE"].ToString().Trim()).ToString("dd/MM/yyyy");
                        soResult.Append("<COMM_DT>" + hiredDate + "</COMM_DT>");

                        // The termination date is trimmed before the empty test, so a value made
                        // only of spaces also gives N/A.
                        string resignDate = string.IsNullOrEmpty(drwIR8A_Address[l]["TERMINATION_DATE"].ToString().Trim()) ? "N/A" : Convert.ToDateTime(drwIR8A_Address[l]["TERMINATION_DATE"].ToString().Trim()).ToString("dd/MM/yyyy");
                        soResult.Append("<CESS_DT>" + resignDate + "</CESS_DT>");

                        // Income
                        soResult.Append("<GROSS_BETRAG>" + Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter.RoundNumber(Convert.ToDecimal(drwIR8A_Income[l]["GROSSWAGE"]), 0).ToString() + "</GROSS_BETRAG>");

                        // Gross wage and bonus go through CommonAdapter.RoundNumber with 0 decimal
                        // places, while the other amounts use SetDecimal with two. A bonus equal
                        // to zero is written as the literal 0.00. Otherwise the rounded value is
                        // formatted with the pattern 00, which pads to at least two digits: 5
                        // shows as 05 and 1500 stays 1500. The BONUS column is converted directly,
                        // so it must not be null.
                        if (Convert.ToDecimal(drwIR8A_Income[l]["BONUS"]) == 0)
                            soResult.Append("<BONUS>0.00</BONUS>");
                        else
                            soResult.Append("<BONUS>" + Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter.RoundNumber(Convert.ToDecimal(drwIR8A_Income[l]["BONUS"]), 0).ToString("00") + "</BONUS>");

                        // SERV_REND_IN is always empty in the filled block.
                        soResult.Append("<SERV_REND_IN>");
                        soResult.Append("</SERV_REND_IN>");

                        // This is the pattern for most optional amounts. A null or empty column,
                        // which ToString turns into an empty string, gives N/A; any other value is
                        // parsed with Convert.ToDecimal and passed to SetDecimal with two decimal
                        // places. A zero amount is therefore written as a number, not as N/A.
                        string directorFee = string.IsNullOrEmpty(drwIR8A_Income[l]["DIRECTORFEE"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["DIRECTORFEE"].ToString()), 2);//WITH TWO DECIMALS
                        soResult.Append("<DIRECTOR_FEE_BETRAG>" + directorFee + "</DIRECTOR_FEE_BETRAG>");

                        string commission = string.IsNullOrEmpty(drwIR8A_Income[l]["COMMISSIONAMT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["COMMISSIONAMT"].ToString()), 2);
                        soResult.Append("<COMMISSION_BETRAG>" + commission + "</COMMISSION_BETRAG>");

                        string pension = string.IsNullOrEmpty(drwIR8A_Income[l]["PENSIONAMT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["PENSIONAMT"].ToString()), 2);
                        soResult.Append("<PENSION>" + pension + "</PENSION>");

                        // Allowance fields
                        soResult.Append("<ALLOW_TRANSPORT>" + SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["TRANSAMT"].ToString()), 2) + "</ALLOW_TRANSPORT>");

                        // Entertainment uses the N/A-or-two-decimals rule, and the same emptiness
                        // test decides whether it adds zero to the total below.
                        string entertainment = string.IsNullOrEmpty(drwIR8A_Income[l]["ENTERAMT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["ENTERAMT"].ToString()), 2);
                        soResult.Append("<ALLOW_ENTERTAINMENT>" + entertainment + "</ALLOW_ENTERTAINMENT>");

                        soResult.Append("<ALLOW_OTHERS>" + SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["OTHERAMT"].ToString()), 2) + "</ALLOW_OTHERS>");

                        // Calculate total allowance
                        decimal totalAllowance = Convert.ToDecimal(drwIR8A_Income[l]["TRANSAMT"]) +
                                              (string.IsNullOrEmpty(drwIR8A_Income[l]["ENTERAMT"].ToString()) ? 0 : Convert.ToDecimal(drwIR8A_Income[l]["ENTERAMT"])) +
                                              Convert.ToDecimal(drwIR8A_Income[l]["OTHERAMT"]);

                        // ALLOW_TOTAL adds transport, entertainment and other allowances, counting
                        // an empty entertainment value as zero; 100 transport, empty entertainment
                        // and 50 other give 150. It is computed from the raw columns, not from the
                        // formatted strings above.
                        soResult.Append("<ALLOW_TOTAL>" + SetDecimal(totalAllowance, 2) + "</ALLOW_TOTAL>");

                        // GRATUITY_BETRAG here and EX_GRAT_BETRAG further down are both built from
                        // EX_GRATIA_AMT with the same rule, so they always carry the same text.
                        // GRAT_BETRAG comes from GRATUITY_AMT instead.
                        string grapuityAmt = string.IsNullOrEmpty(drwIR8A_Income[l]["EX_GRATIA_AMT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["EX_GRATIA_AMT"].ToString()), 2);
                        soResult.Append("<GRATUITY_BETRAG>" + grapuityAmt + "</GRATUITY_BETRAG>");

                        // The fund description is encoded even when it is empty; no N/A default
                        // applies to it.
                        soResult.Append("<BENEFITS_FUND_NAME>" + EncodeXMLValue(drwIR8A_Income[l]["FUND_DESC"].ToString().Trim()) + "</BENEFITS_FUND_NAME>");

                        // BENEFITS_BETRAG reads ACCRUED_2 and BENEFITS_BETRAG_92 reads ACCRUED_1,
                        // both with the N/A-or-two-decimals rule.
                        string benfitAmt = string.IsNullOrEmpty(drwIR8A_Income[l]["ACCRUED_2"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["ACCRUED_2"].ToString()), 2);
                        soResult.Append("<BENEFITS_BETRAG>" + benfitAmt + "</BENEFITS_BETRAG>");

                        string benfitAmt92 = string.IsNullOrEmpty(drwIR8A_Income[l]["ACCRUED_1"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["ACCRUED_1"].ToString()), 2);
                        soResult.Append("<BENEFITS_BETRAG_92>" + benfitAmt92 + "</BENEFITS_BETRAG_92>");

                        // Contributions outside Singapore and excess voluntary contributions read
                        // FUND_PAID_EMPLOYER and EREXCESSVOL with the same rule.
                        string contrOutsideSgp = string.IsNullOrEmpty(drwIR8A_Income[l]["FUND_PAID_EMPLOYER"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["FUND_PAID_EMPLOYER"].ToString()), 2);
                        soResult.Append("<CONTR_OUTSIDE_SGP>" + contrOutsideSgp + "</CONTR_OUTSIDE_SGP>");

                        string excessVolContr = string.IsNullOrEmpty(drwIR8A_Income[l]["EREXCESSVOL"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["EREXCESSVOL"].ToString()), 2);
                        soResult.Append("<EXCESS_VOL_CONTR>" + excessVolContr + "</EXCESS_VOL_CONTR>");


                        // SHARE_GAINS converts PROFIT without an empty check, so that column must
                        // hold a number.
                        soResult.Append("<SHARE_GAINS>" + SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["PROFIT"].ToString()), 2) + "</SHARE_GAINS>"); 

                        // BENEFITS_IN_KIND reads the income column AG with the N/A rule.
                        string benefitsInKind = string.IsNullOrEmpty(drwIR8A_Income[l]["AG"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["AG"].ToString()), 2);
                        soResult.Append("<BENEFITS_IN_KIND>" + benefitsInKind + "</BENEFITS_IN_KIND>");

                        // TOTAL_INCOME is the stored TOTAL_D, passed through RoundNumber with zero
                        // places. It is not recomputed from the fields written above.
                        soResult.Append("<TOTAL_INCOME>" + Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter.RoundNumber(Convert.ToDecimal(drwIR8A_Income[l]["TOTAL_D"]), 0).ToString() + "</TOTAL_INCOME>");

                        // COMP_FUND_NAME takes item.sFilterBy as it is, without encoding, for
                        // every employee. The employee contribution that follows is converted
                        // without an empty check.
                        soResult.Append("<COMP_FUND_NAME>" + item.sFilterBy + "</COMP_FUND_NAME>");
                        soResult.Append("<COMP_CPF_BETRAG>" + SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["EECONTRIBUTE"].ToString()), 2) + "</COMP_CPF_BETRAG>");

                        // The donation amounts come from the deduction row at index l: FUND1 feeds
                        // DONATIONS_BETRAG and FUND2 feeds DONATIONS_MB.
                        string donation1 = string.IsNullOrEmpty(drwIR8E_deduct[l]["FUND1"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8E_deduct[l]["FUND1"].ToString()), 2);
                        soResult.Append("<DONATIONS_BETRAG>" + donation1 + "</DONATIONS_BETRAG>");

                        string donation2 = string.IsNullOrEmpty(drwIR8E_deduct[l]["FUND2"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8E_deduct[l]["FUND2"].ToString()), 2);
                        soResult.Append("<DONATIONS_MB>" + donation2 + "</DONATIONS_MB>");

                        // The life-insurance deduction, the gratuity and the compensation amount
                        // all read from the income row with the N/A-or-two-decimals rule.
                        string deductionLIP = string.IsNullOrEmpty(drwIR8A_Income[l]["LIPD"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["LIPD"].ToString()), 2);
                        soResult.Append("<DEDUCTION_LIP>" + deductionLIP + "</DEDUCTION_LIP>");

                        string gratuityAmt = string.IsNullOrEmpty(drwIR8A_Income[l]["GRATUITY_AMT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["GRATUITY_AMT"].ToString()), 2);
                        soResult.Append("<GRAT_BETRAG>" + gratuityAmt + "</GRAT_BETRAG>");

                        string lossOffBetrag = string.IsNullOrEmpty(drwIR8A_Income[l]["COMPENSATION_AMT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["COMPENSATION_AMT"].ToString()), 2);
                        soResult.Append("<LOSS_OFF_BETRAG>" + lossOffBetrag + "</LOSS_OFF_BETRAG>");

                        // LOSS_OFF_IN is No only when the text of NOTICEPAY_AMT is exactly 0. Any
                        // other text, including an empty one, gives Yes.
                        string lossOffIn = drwIR8A_Income[l]["NOTICEPAY_AMT"].ToString() == "0" ? "No" : "Yes";
                        soResult.Append("<LOSS_OFF_IN>" + lossOffIn + "</LOSS_OFF_IN>");

                        // An empty approval date gives an empty element here, where the amounts
                        // use N/A.
                        string lossOffAppr = string.IsNullOrEmpty(drwIR8A_Income[l]["RETRENCH_APPR_DATE"].ToString()) ? "" : Convert.ToDateTime(drwIR8A_Income[l]["RETRENCH_APPR_DATE"].ToString().Trim()).ToString("dd/MM/yyyy");
                        soResult.Append("<LOSS_OFF_APPR>" + lossOffAppr + "</LOSS_OFF_APPR>");

                        // NOTICEPAY_AMT is converted in every case, so it must hold a number, but
                        // RETRENCH_APPROVED decides whether it is shown. An empty approval writes
                        // N/A; any other value writes the notice amount with two decimals.
                        decimal lossOffCompAmt = Convert.ToDecimal(drwIR8A_Income[l]["NOTICEPAY_AMT"].ToString());
                        string noticePayBetrag = string.IsNullOrEmpty(drwIR8A_Income[l]["RETRENCH_APPROVED"].ToString()) ? "N/A" : SetDecimal(lossOffCompAmt, 2);
                        soResult.Append("<NOTICE_PAY_BETRAG>" + noticePayBetrag + "</NOTICE_PAY_BETRAG>");

                        string exGratBetrag = string.IsNullOrEmpty(drwIR8A_Income[l]["EX_GRATIA_AMT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["EX_GRATIA_AMT"].ToString()), 2);
                        soResult.Append("<EX_GRAT_BETRAG>" + exGratBetrag + "</EX_GRAT_BETRAG>");

                        // OTHERS_AMT uses the usual amount rule. The lump-sum reason text below
                        // defaults to N/A when empty and is encoded before it is appended.
                        string othersBetrag = string.IsNullOrEmpty(drwIR8A_Income[l]["OTHERS_AMT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["OTHERS_AMT"].ToString()), 2);
                        soResult.Append("<OTHERS_BETRAG>" + othersBetrag + "</OTHERS_BETRAG>");

                        string gratPayResText = string.IsNullOrEmpty(drwIR8A_Income[l]["LUMPSUM_DESC1"].ToString()) ? "N/A" : drwIR8A_Income[l]["LUMPSUM_DESC1"].ToString().Trim();
                        soResult.Append("<GRAT_PAY_RES_TEXT>" + EncodeXMLValue(gratPayResText) + "</GRAT_PAY_RES_TEXT>");

                        // SERVICE_LENGTH is written untrimmed and unencoded. BONUS_DECL_ON is
                        // item.sYear, which is shared by all employees.
                        soResult.Append("<LEN_OF_SERVICE>" + drwIR8A_Income[l]["SERVICE_LENGTH"].ToString() + "</LEN_OF_SERVICE>");
                        soResult.Append("<BONUS_DECL_ON>" + item.sYear + "</BONUS_DECL_ON>");

                        // The director-approval and commission dates share one rule: an empty
                        // value gives an empty element; otherwise the text is parsed under the
                        // current culture and rewritten as day/month/year.
                        string dirAppOn = string.IsNullOrEmpty(drwIR8A_Income[l]["DIRECTOR_APPROVAL"].ToString()) ? "" : Convert.ToDateTime(drwIR8A_Income[l]["DIRECTOR_APPROVAL"].ToString().Trim()).ToString("dd/MM/yyyy");
                        soResult.Append("<DIR_FEE_APP_ON>" + dirAppOn + "</DIR_FEE_APP_ON>");

                        string commFrom = string.IsNullOrEmpty(drwIR8A_Income[l]["COMMISSION_FROM"].ToString()) ? "" : Convert.ToDateTime(drwIR8A_Income[l]["COMMISSION_FROM"].ToString().Trim()).ToString("dd/MM/yyyy");
                        soResult.Append("<COMMISSION_FROM>" + commFrom + "</COMMISSION_FROM>");

                        string commTo = string.IsNullOrEmpty(drwIR8A_Income[l]["COMMISSION_TO"].ToString()) ? "" : Convert.ToDateTime(drwIR8A_Income[l]["COMMISSION_TO"].ToString().Trim()).ToString("dd/MM/yyyy");
                        soResult.Append("<COMMISSION_TO>" + commTo + "</COMMISSION_TO>");

                        // COMMISSION_MONTHLY and COMMISSION_ONE_TIME read the same COMM_PAYMENT
                        // value from the first dt_PARAM row, so exactly one of them is X. M marks
                        // monthly; any other value, including an empty one, marks one-time, and
                        // the other element gets N/A.
                        string commMonthly = drow_xml_parameters["COMM_PAYMENT"].ToString().Trim() == "M" ? "X" : "N/A";
                        soResult.Append("<COMMISSION_MONTHLY>" + commMonthly + "</COMMISSION_MONTHLY>");

                        string commOneTime = drow_xml_parameters["COMM_PAYMENT"].ToString().Trim() != "M" ? "X" : "N/A";
                        soResult.Append("<COMMISSION_ONE_TIME>" + commOneTime + "</COMMISSION_ONE_TIME>");

                        // FUNDCHECK sets at most one marker: CPF marks COMP_CPF_MARKER, DPF marks
                        // APPROV_MARKER, and any other value leaves both empty.
                        string compCpfMarker = drwIR8A_Income[l]["FUNDCHECK"].ToString().Trim() == "CPF" ? "X" : "";
                        string approvMarker = drwIR8A_Income[l]["FUNDCHECK"].ToString().Trim() == "DPF" ? "X" : "";

                        soResult.Append("<COMP_CPF_MARKER>" + compCpfMarker + "</COMP_CPF_MARKER>");
                        soResult.Append("<APPROV_MARKER>" + approvMarker + "</APPROV_MARKER>");

                        // The six donation-fund markers all test the same trimmed FUND value
                        // against different codes, so at most one of them gets X. An unmatched or
                        // empty code leaves all six empty.
                        string Chest = drwIR8E_deduct[l]["FUND"].ToString().Trim() == "COMC" ? "X" : "";
                        string Sinda = drwIR8E_deduct[l]["FUND"].ToString().Trim() == "SINDA" ? "X" : "";
                        string Cdac = drwIR8E_deduct[l]["FUND"].ToString().Trim() == "CDAC" ? "X" : "";
                        string Ecf = drwIR8E_deduct[l]["FUND"].ToString().Trim() == "EUCF" ? "X" : "";
                        string Other = drwIR8E_deduct[l]["FUND"].ToString().Trim() == "OTHER" ? "X" : "";
                        string Ymf = drwIR8E_deduct[l]["FUND"].ToString().Trim() == "MOSQ" ? "X" : "";

                        soResult.Append("<CHEST>" + Chest + "</CHEST>");
                        soResult.Append("<SINDA>" + Sinda + "</SINDA>");
                        soResult.Append("<CDAC>" + Cdac + "</CDAC>");
                        soResult.Append("<ECF>" + Ecf + "</ECF>");
                        soResult.Append("<Other>" + Other + "</Other>");
                        soResult.Append("<YMF>" + Ymf + "</YMF>");

                        // The tax indicator reduces INCOME_TAX_TAX to two values. Empty or N gives
                        // N; anything else gives Y. The test is case-sensitive, so X and n both
                        // become Y.
                        string taxIndicator = drwIR8A_Income[l]["INCOME_TAX_TAX"].ToString().Trim();
                        if (taxIndicator == "")
                            taxIndicator = "N";

                        if (taxIndicator != "N")
                            taxIndicator = "Y";
                        soResult.Append("<TAX_INDICATOR>" + taxIndicator + "</TAX_INDICATOR>");

                        // Tax borne by the employer and by the employee is tested on trimmed text,
                        // so a value made only of spaces also gives N/A.
                        string taxBetrage2 = string.IsNullOrEmpty(drwIR8A_Income[l]["INC_BORNE_ER"].ToString().Trim()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["INC_BORNE_ER"].ToString()), 2);
                        soResult.Append("<TAX_BETRAGE2>" + taxBetrage2 + "</TAX_BETRAGE2>");

                        string taxBetrage3 = string.IsNullOrEmpty(drwIR8A_Income[l]["INC_BORNE_EE"].ToString().Trim()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["INC_BORNE_EE"].ToString()), 2);
                        soResult.Append("<TAX_BETRAGE3>" + taxBetrage3 + "</TAX_BETRAGE3>");

                        // P25SOP_TEXT and REMISSION come from the others row at index l, not from
                        // the income row.
                        string p25SopText = string.IsNullOrEmpty(drwIR8E_others[l]["EXEMPT_IND_DESC"].ToString().Trim()) ? "N/A" : drwIR8E_others[l]["EXEMPT_IND_DESC"].ToString().Trim();
                        soResult.Append("<P25SOP_TEXT>" + EncodeXMLValue(p25SopText) + "</P25SOP_TEXT>");

                        // IR8A_FORM repeats item.iIrasYear in every IR8A element.
                        soResult.Append("<IR8A_FORM>" + item.iIrasYear.ToString() + "</IR8A_FORM>");

                        // The concession name and amount read REMARK and CONTRIBUTE_AMOUNT from
                        // the income row, each with an N/A default when empty.
                        string concessionName = string.IsNullOrEmpty(drwIR8A_Income[l]["REMARK"].ToString().Trim()) ? "N/A" : drwIR8A_Income[l]["REMARK"].ToString().Trim();
                        soResult.Append("<CONCESSION_NAME>" + EncodeXMLValue(concessionName) + "</CONCESSION_NAME>");

                        if (string.IsNullOrEmpty(drwIR8A_Income[l]["CONTRIBUTE_AMOUNT"].ToString()))
                            soResult.Append("<CONCESSION_AMT>N/A</CONCESSION_AMT>");
                        else
                            soResult.Append("<CONCESSION_AMT>" + SetDecimal(Convert.ToDecimal(drwIR8A_Income[l]["CONTRIBUTE_AMOUNT"].ToString()), 2) + "</CONCESSION_AMT>");

                        // The mandatory and claim flags are copied as trimmed text, so an empty
                        // column gives an empty element.
                        soResult.Append("<MANDATORY_FLAG>" + drwIR8A_Income[l]["IS_MANDATORY"].ToString().Trim() + "</MANDATORY_FLAG>");
                        soResult.Append("<CLAIM_FLAG>" + drwIR8A_Income[l]["IS_CHARGED"].ToString().Trim() + "</CLAIM_FLAG>");

                        string exemptInd = string.IsNullOrEmpty(drwIR8E_others[l]["EXEMPT_IND"].ToString()) ? "N/A" : drwIR8E_others[l]["EXEMPT_IND"].ToString().Trim();
                        soResult.Append("<REMISSION>" + exemptInd + "</REMISSION>");

                        // OVERSEAPOSTING is written without trimming or encoding, with N/A when
                        // empty. GLOBAL_ID is always empty.
                        string exmptIncome = string.IsNullOrEmpty(drwIR8A_Income[l]["OVERSEAPOSTING"].ToString()) ? "N/A" : drwIR8A_Income[l]["OVERSEAPOSTING"].ToString();
                        soResult.Append("<EXMPT_INCOME>" + exmptIncome + "</EXMPT_INCOME>");
                        soResult.Append("<GLOBAL_ID>");
                        soResult.Append("</GLOBAL_ID>");

                        soResult.Append("</IR8A>");
                    }
                }
                else
                {
                    // Add empty elements when no data is available
                    soResult.Append("<IR8A>");
                    // The placeholder keeps the element layout of the filled block, so every
                    // Employee still carries an IR8A element. Fields whose filled form defaults to
                    // N/A get N/A here, and the rest stay empty. irc8_total does not change on
                    // this path.
                    soResult.Append("<DESIGNATION>");
                    soResult.Append("</DESIGNATION>");
                    soResult.Append("<ADRES>");
                    soResult.Append("</ADRES>");
                    soResult.Append("<ADRES1>");
                    soResult.Append("</ADRES1>");
                    soResult.Append("<ADRES2>");
                    soResult.Append("</ADRES2>");
                    soResult.Append("<ADRES3>");
                    soResult.Append("</ADRES3>");
                    soResult.Append("<ADRES4>");
                    soResult.Append("</ADRES4>");
                    soResult.Append("<MARITAL_STATUS>");
                    soResult.Append("</MARITAL_STATUS>");
                    soResult.Append("<COMM_DT>N/A</COMM_DT>");
                    soResult.Append("<CESS_DT>N/A</CESS_DT>");
                    soResult.Append("<GROSS_BETRAG>");
                    soResult.Append("</GROSS_BETRAG>");
                    soResult.Append("<BONUS>");
                    soResult.Append("</BONUS>");
                    soResult.Append("<SERV_REND_IN>");
                    soResult.Append("</SERV_REND_IN>");
                    soResult.Append("<DIRECTOR_FEE_BETRAG>N/A</DIRECTOR_FEE_BETRAG>");
                    soResult.Append("<COMMMISSION_BETRAG>N/A</COMMMISSION_BETRAG>");
                    soResult.Append("<PENSION>N/A</PENSION>");
                    soResult.Append("<ALLOW_TRANSPORT>N/A</ALLOW_TRANSPORT>");
                    soResult.Append("<ALLOW_ENTERTAINMENT>N/A</ALLOW_ENTERTAINMENT>");
                    soResult.Append("<ALLOW_OTHERS>");
                    soResult.Append("</ALLOW_OTHERS>");
                    soResult.Append("<ALLOW_TOTAL>");
                    soResult.Append("</ALLOW_TOTAL>");
                    soResult.Append("<GRATUITY_BETRAG>N/A</GRATUITY_BETRAG>");
                    soResult.Append("<BENEFITS_FUND_NAME>N/A</BENEFITS_FUND_NAME>");
                    soResult.Append("<BENEFITS_BETRAG>N/A</BENEFITS_BETRAG>");
                    soResult.Append("<BENEFITS_BETRAG_92>N/A</BENEFITS_BETRAG_92>");
                    soResult.Append("<CONTR_OUTSIDE_SGP>N/A</CONTR_OUTSIDE_SGP>");
                    soResult.Append("<EXCESS_VOL_CONTR>N/A</EXCESS_VOL_CONTR>");
                    soResult.Append("<SHARE_GAINS>");
                    soResult.Append("</SHARE_GAINS>");
                    soResult.Append("<BENEFITS_IN_KIND>");
                    soResult.Append("</BENEFITS_IN_KIND>");
                    soResult.Append("<TOTAL_INCOME>");
                    soResult.Append("</TOTAL_INCOME>");
                    soResult.Append("<COMP_FUND_NAME>");
                    soResult.Append("</COMP_FUND_NAME>");
                    soResult.Append("<COMP_CPF_BETRAG>");
                    soResult.Append("</COMP_CPF_BETRAG>");
                    soResult.Append("<DONATIONS_BETRAG>N/A</DONATIONS_BETRAG>");
                    soResult.Append("<DONATIONS_MB>N/A</DONATIONS_MB>");
                    soResult.Append("<DEDUCTION_LIP>N/A</DEDUCTION_LIP>");
                    soResult.Append("<GRAT_BETRAG>N/A</GRAT_BETRAG>");
                    soResult.Append("<LOSS_OFF_BETRAG>N/A</LOSS_OFF_BETRAG>");
                    soResult.Append("<LOSS_OFF_IN>");
                    soResult.Append("</LOSS_OFF_IN>");
                    soResult.Append("<LOSS_OFF_APPR>");
                    soResult.Append("</LOSS_OFF_APPR>");
                    soResult.Append("<NOTICE_PAY_BETRAG>N/A</NOTICE_PAY_BETRAG>");
                    soResult.Append("<EX_GRAT_BETRAG>N/A</EX_GRAT_BETRAG>");
                    soResult.Append("<OTHERS_BETRAG>N/A</OTHERS_BETRAG>");
                    soResult.Append("<GRAT_PAY_RES_TEXT>N/A</GRAT_PAY_RES_TEXT>");
                    soResult.Append("<LEN_OF_SERVICE>N/A</LEN_OF_SERVICE>");
                    soResult.Append("<BONUS_DECL_ON>");
                    soResult.Append("</BONUS_DECL_ON>");
                    soResult.Append("<DIR_FEE_APP_ON>");
                    soResult.Append("</DIR_FEE_APP_ON>");
                    soResult.Append("<COMMISSION_FROM>");
                    soResult.Append("</COMMISSION_FROM>");
                    soResult.Append("<COMMISSION_TO>");
                    soResult.Append("</COMMISSION_TO>");
                    soResult.Append("<COMMISSION_MONTHLY>N/A</COMMISSION_MONTHLY>");
                    soResult.Append("<COMMISSION_ONE_TIME>N/A</COMMISSION_ONE_TIME>");
                    soResult.Append("<COMP_CPF_MARKER>");
                    soResult.Append("</COMP_CPF_MARKER>");
                    soResult.Append("<APPROV_MARKER>");
                    soResult.Append("</APPROV_MARKER>");
                    soResult.Append("<CHEST>");
                    soResult.Append("</CHEST>");
                    soResult.Append("<SINDA>");
                    soResult.Append("</SINDA>");
                    soResult.Append("<CDAC>");
                    soResult.Append("</CDAC>");
                    soResult.Append("<ECF>");
                    soResult.Append("</ECF>");
                    soResult.Append("<Other>");
                    soResult.Append("</Other>");
                    soResult.Append("<YMF>");
                    soResult.Append("</YMF>");
                    soResult.Append("<TAX_INDICATOR>");
                    soResult.Append("</TAX_INDICATOR>");
                    soResult.Append("<TAX_BETRAGE2>N/A</TAX_BETRAGE2>");
                    soResult.Append("<TAX_BETRAGE3>N/A</TAX_BETRAGE3>");
                    soResult.Append("<P25SOP_TEXT>N/A</P25SOP_TEXT>");
                    soResult.Append("<IR8A_FORM>");
                    soResult.Append("</IR8A_FORM>");
                    soResult.Append("<CONCESSION_NAME>N/A</CONCESSION_NAME>");
                    soResult.Append("<CONCESSION_AMT>N/A</CONCESSION_AMT>");
                    soResult.Append("<MANDATORY_FLAG>");
                    soResult.Append("</MANDATORY_FLAG>");
                    soResult.Append("<CLAIM_FLAG>");
                    soResult.Append("</CLAIM_FLAG>");
                    soResult.Append("<REMISSION>N/A</REMISSION>");
                    soResult.Append("<EXMPT_INCOME>N/A</EXMPT_INCOME>");
                    soResult.Append("<GLOBAL_ID>");
                    soResult.Append("</GLOBAL_ID>");
                    soResult.Append("</IR8A>");
                }

                //AppendixA - IR8A Appendix
                DataTable dtAppendix8Ae = dsResult.Tables["dt_APPENDIX8A"]; //EMP_NO
                // Appendix A rows are chosen by EMP_NO like the other tables. When the table is
                // missing or has no matching rows, the placeholder AppendixA in the else branch is
                // written.
                DataRow[] drwAppendix8A = null;


                if (dtAppendix8Ae != null && dtAppendix8Ae.Rows.Count > 0)
                    drwAppendix8A = dtAppendix8Ae.Select("EMP_NO='" + drEmp["EMP_NO"].ToString().Trim() + "'");

                if (drwAppendix8A != null && drwAppendix8A.Length > 0)
                {
                    // a8a_total rises once per employee with rows, and one AppendixA element is
                    // written for each row.
                    a8a_total=a8a_total + 1;
                    for (int iCount = 0; iCount < drwAppendix8A.Length; iCount++)
                    {
                        soResult.Append("<AppendixA>");

                        // APDX_ADRES joins the three address lines and the postal code with single
                        // spaces, keeping the separators for empty parts, then encodes the result.
                        string adres       = drwAppendix8A[iCount]["ADDR1"].ToString().Trim() + " " + drwAppendix8A[iCount]["ADDR2"].ToString().Trim() + " " + drwAppendix8A[iCount]["ADDR3"].ToString().Trim() + " " + drwAppendix8A[iCount]["POSTAL"].ToString().Trim();
                        soResult.Append("<APDX_ADRES>" + EncodeXMLValue(adres) + "</APDX_ADRES>");
                        string adres_occp_from  = string.IsNullOrEmpty(drwAppendix8A[iCount]["OCCP_FROM"].ToString()) ? "" : Convert.ToDateTime(drwAppendix8A[iCount]["OCCP_FROM"].ToString().Trim()).ToString("dd/MM/yyyy");
                        string adres_occp_to    = string.IsNullOrEmpty(drwAppendix8A[iCount]["OCCP_TO"].ToString()) ? "" : Convert.ToDateTime(drwAppendix8A[iCount]["OCCP_TO"].ToString().Trim()).ToString("dd/MM/yyyy"); ;
                        // The occupation period is written as from-to with a hyphen: 01/01/2024
                        // and 30/06/2024 give 01/01/2024-30/06/2024. An empty date leaves its side
                        // blank, so two empty dates give a lone hyphen.
                        soResult.Append("<APDX_ADR_PERIOD>" + adres_occp_from + "-" + adres_occp_to + "</APDX_ADR_PERIOD>");
                        // NO_OF_DAY is copied as trimmed text.
                        soResult.Append("<APDX_NO_OF_DAYS>" + drwAppendix8A[iCount]["NO_OF_DAY"].ToString().Trim() + "</APDX_NO_OF_DAYS>");

                        // A0, A1 and AP follow the N/A-or-two-decimals rule. AP reads
                        // NO_OF_EMP_SHARE and is also formatted with two decimals.
                        string betrag1_a0 = string.IsNullOrEmpty(drwAppendix8A[iCount]["FURNITURE_RENT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["FURNITURE_RENT"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGA0>" + betrag1_a0 + "</APDX_BETRAGA0>");

                        string betrag1_a1 = string.IsNullOrEmpty(drwAppendix8A[iCount]["AV_RENT_EMPLOYEE"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["AV_RENT_EMPLOYEE"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGA1>" + betrag1_a1 + "</APDX_BETRAGA1>");

                        string betrag1_a2 = string.IsNullOrEmpty(drwAppendix8A[iCount]["NO_OF_EMP_SHARE"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["NO_OF_EMP_SHARE"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGAP>" + betrag1_a2 + "</APDX_BETRAGAP>");

                        string betrag1_s1 = string.IsNullOrEmpty(drwAppendix8A[iCount]["AV_RENT_EMPLOYER"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["AV_RENT_EMPLOYER"].ToString()), 2);
                        // S1 carries the trimmed text of AV_RENT_EMPLOYER as stored, with no N/A
                        // default and no decimal formatting.
                        soResult.Append("<APDX_BETRAGS1>" + drwAppendix8A[iCount]["AV_RENT_EMPLOYER"].ToString().Trim() + "</APDX_BETRAGS1>");

                        // The A3 to A7 amount and number pairs, and many other elements below, are
                        // written as fixed N/A whatever the data holds.
                        soResult.Append("<APDX_BETRAGA3>N/A</APDX_BETRAGA3>");
                        soResult.Append("<APDX_BETNUMA3>N/A</APDX_BETNUMA3>");
                        soResult.Append("<APDX_BETRAGA4>N/A</APDX_BETRAGA4>");
                        soResult.Append("<APDX_BETNUMA4>N/A</APDX_BETNUMA4>");

                        // S2 adds AV_RENT_EMPLOYER, FURNITURE_VALUE and FURNITURE_RENT, so all
                        // three must hold numbers; 1200, 300 and 0 give 1500. The N/A branch is
                        // taken only if SetDecimal returns an empty string for the total.
                        decimal totBetragS2 = Convert.ToDecimal(drwAppendix8A[iCount]["AV_RENT_EMPLOYER"].ToString().Trim())
                                              + Convert.ToDecimal(drwAppendix8A[iCount]["FURNITURE_VALUE"].ToString().Trim())
                                              + Convert.ToDecimal(drwAppendix8A[iCount]["FURNITURE_RENT"].ToString().Trim());
                        soResult.Append("<APDX_BETRAGS2>" + (string.IsNullOrEmpty(SetDecimal(totBetragS2, 2)) ? "N/A" : SetDecimal(totBetragS2, 2)) + "</APDX_BETRAGS2>");


                        soResult.Append("<APDX_BETRAGA5>N/A</APDX_BETRAGA5>");
                        soResult.Append("<APDX_BETNUMA5>N/A</APDX_BETNUMA5>");
                        soResult.Append("<APDX_BETRAGA6>N/A</APDX_BETRAGA6>");
                        soResult.Append("<APDX_BETNUMA6>N/A</APDX_BETNUMA6>");
                        soResult.Append("<APDX_BETRAGA7>N/A</APDX_BETRAGA7>");
                        soResult.Append("<APDX_BETNUMA7>N/A</APDX_BETNUMA7>");

                        decimal totbetragS3 = Convert.ToDecimal(drwAppendix8A[iCount]["G"].ToString().Trim())
                                              + Convert.ToDecimal(drwAppendix8A[iCount]["H"].ToString().Trim())
                                              + Convert.ToDecimal(drwAppendix8A[iCount]["I"].ToString().Trim());
                        soResult.Append("<APDX_BETRAGS3>" + (string.IsNullOrEmpty(SetDecimal(totbetragS3, 2)) ? "N/A" : SetDecimal(totbetragS3, 2)) + "</APDX_BETRAGS3>");

                        soResult.Append("<APDX_BETRAGA8>N/A</APDX_BETRAGA8>");
                        soResult.Append("<APDX_BETNUMA8>N/A</APDX_BETNUMA8>");
                        soResult.Append("<APDX_BETRAGA9>N/A</APDX_BETRAGA9>");
                        soResult.Append("<APDX_BETNUMA9>N/A</APDX_BETNUMA9>");
                        soResult.Append("<APDX_BETRAGB0>N/A</APDX_BETRAGB0>");
                        soResult.Append("<APDX_BETNUMB0>N/A</APDX_BETNUMB0>");
                        soResult.Append("<APDX_BETRAGB1>N/A</APDX_BETRAGB1>");
                        soResult.Append("<APDX_BETNUMB1>N/A</APDX_BETNUMB1>");

                        // S4 and S5 copy HOTEL_ACCOMMODATION and HOTEL_AMT as trimmed text without
                        // decimal formatting, with N/A when empty.
                        string betragS4 = string.IsNullOrEmpty(drwAppendix8A[iCount]["HOTEL_ACCOMMODATION"].ToString()) ? "N/A" : drwAppendix8A[iCount]["HOTEL_ACCOMMODATION"].ToString().Trim();
                        soResult.Append("<APDX_BETRAGS4>" + betragS4 + "</APDX_BETRAGS4>");

                        soResult.Append("<APDX_BETRAGB2>N/A</APDX_BETRAGB2>");
                        soResult.Append("<APDX_BETNUMB2>N/A</APDX_BETNUMB2>");
                        soResult.Append("<APDX_BETRAGB3>N/A</APDX_BETRAGB3>");
                        soResult.Append("<APDX_BETNUMB3>N/A</APDX_BETNUMB3>");
                        soResult.Append("<APDX_BETRAGB4>N/A</APDX_BETRAGB4>");
                        soResult.Append("<APDX_BETNUMB4>N/A</APDX_BETNUMB4>");
                        soResult.Append("<APDX_BETRAGB5>N/A</APDX_BETRAGB5>");
                        soResult.Append("<APDX_BETNUMB5>N/A</APDX_BETNUMB5>");

                        // BA, and the B9 to C2 group below, are fixed at 0.00 in both the filled
                        // and the placeholder blocks.
                        soResult.Append("<APDX_BETRAGBA>0.00</APDX_BETRAGBA>");
                        soResult.Append("<APDX_BETNUMBA>N/A</APDX_BETNUMBA>");

                        string betragS5 = string.IsNullOrEmpty(drwAppendix8A[iCount]["HOTEL_AMT"].ToString()) ? "N/A" : (drwAppendix8A[iCount]["HOTEL_AMT"].ToString().Trim());
                        soResult.Append("<APDX_BETRAGS5>" + betragS5 + "</APDX_BETRAGS5>");

                        soResult.Append("<APDX_BETRAGB6>N/A</APDX_BETRAGB6>");
                        soResult.Append("<APDX_BETNUMB6>N/A</APDX_BETNUMB6>");
                        soResult.Append("<APDX_BETRAGB7>N/A</APDX_BETRAGB7>");
                        soResult.Append("<APDX_BETNUMB7>N/A</APDX_BETNUMB7>");


                        soResult.Append("<APDX_BETRAGS6>N/A</APDX_BETRAGS6>");
                        soResult.Append("<APDX_BETNUMB8>N/A</APDX_BETNUMB8>");
                        soResult.Append("<APDX_BETRAGS7>N/A</APDX_BETRAGS7>");
                        soResult.Append("<APDX_BETRAGB9>0.00</APDX_BETRAGB9>");
                        soResult.Append("<APDX_BETRAGC0>0.00</APDX_BETRAGC0>");
                        soResult.Append("<APDX_BETRAGC1>0.00</APDX_BETRAGC1>");
                        soResult.Append("<APDX_BETRAGCA>0.00</APDX_BETRAGCA>");
                        soResult.Append("<APDX_BETRAGCB>0.00</APDX_BETRAGCB>");
                        soResult.Append("<APDX_BETRAGCC>0.00</APDX_BETRAGCC>");
                        soResult.Append("<APDX_BETRAGC2>0.00</APDX_BETRAGC2>");

                        // S8, S9 and S10 apply the usual N/A-or-two-decimals rule to G, H and I.
                        string betragS8 = string.IsNullOrEmpty(drwAppendix8A[iCount]["G"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["G"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGS8>" + betragS8 + "</APDX_BETRAGS8>");

                        string betragS9 = string.IsNullOrEmpty(drwAppendix8A[iCount]["H"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["H"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGS9>" + betragS9 + "</APDX_BETRAGS9>");

                        string betragS10 = string.IsNullOrEmpty(drwAppendix8A[iCount]["I"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["I"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGS10>" + betragS10 + "</APDX_BETRAGS10>");


                        soResult.Append("<APDX_BETRAGS11>N/A</APDX_BETRAGS11>");
                        soResult.Append("<APDX_BETNUMC6>N/A</APDX_BETNUMC6>");
                        soResult.Append("<APDX_BETNUMC7>N/A</APDX_BETNUMC7>");
                        // The OHQ yes and no elements are always empty.
                        soResult.Append("<APDX_OHQ_YES></APDX_OHQ_YES>");
                        soResult.Append("<APDX_OHQ_NO></APDX_OHQ_NO>");
                        soResult.Append("<APDX_BETNUMC8>N/A</APDX_BETNUMC8>");

                        // S12 and C9 to D9 each map one benefit column to one element with the
                        // N/A-or-two-decimals rule; D4 is a fixed N/A among them.
                        string betragS12 = string.IsNullOrEmpty(drwAppendix8A[iCount]["COST_OF_HOME"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["COST_OF_HOME"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGS12>" + betragS12 + "</APDX_BETRAGS12>");

                        string betragC9 = string.IsNullOrEmpty(drwAppendix8A[iCount]["RESIDENCE_VALUE"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["RESIDENCE_VALUE"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGC9>" + betragC9 + "</APDX_BETRAGC9>");

                        string betragD0 = string.IsNullOrEmpty(drwAppendix8A[iCount]["INTEREST_PAYMENT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["INTEREST_PAYMENT"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGD0>" + betragD0 + "</APDX_BETRAGD0>");

                        string betragD1 = string.IsNullOrEmpty(drwAppendix8A[iCount]["LIFE_INSURANCE"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["LIFE_INSURANCE"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGD1>" + betragD1 + "</APDX_BETRAGD1>");

                        string betragD2 = string.IsNullOrEmpty(drwAppendix8A[iCount]["FREE_HOLIDAY"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["FREE_HOLIDAY"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGD2>" + betragD2 + "</APDX_BETRAGD2>");

                        string betragD3 = string.IsNullOrEmpty(drwAppendix8A[iCount]["EDUCATIOANL_EXPENSE"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["EDUCATIOANL_EXPENSE"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGD3>" + betragD3 + "</APDX_BETRAGD3>");


                        soResult.Append("<APDX_BETRAGD4>N/A</APDX_BETRAGD4>");

                        string betragD5 = string.IsNullOrEmpty(drwAppendix8A[iCount]["CLUD_FEE"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["CLUD_FEE"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGD5>" + betragD5 + "</APDX_BETRAGD5>");

                        string betragD6 = string.IsNullOrEmpty(drwAppendix8A[iCount]["ASSET_GAIN"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["ASSET_GAIN"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGD6>" + betragD6 + "</APDX_BETRAGD6>");

                        string betragD7 = string.IsNullOrEmpty(drwAppendix8A[iCount]["VEHICLE_COST"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["VEHICLE_COST"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGD7>" + betragD7 + "</APDX_BETRAGD7>");

                        string betragD8 = string.IsNullOrEmpty(drwAppendix8A[iCount]["CAR_BENEFIT1"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["CAR_BENEFIT1"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGD8>" + betragD8 + "</APDX_BETRAGD8>");

                        string betragD9 = string.IsNullOrEmpty(drwAppendix8A[iCount]["NON_MONETORY_AWARD"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["NON_MONETORY_AWARD"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGD9>" + betragD9 + "</APDX_BETRAGD9>");

                        // ST reads FURNITURE_VALUE, which is one of the three parts of S2 above.
                        string betragST = string.IsNullOrEmpty(drwAppendix8A[iCount]["FURNITURE_VALUE"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drwAppendix8A[iCount]["FURNITURE_VALUE"].ToString()), 2);
                        soResult.Append("<APDX_BETRAGST>" + betragST + "</APDX_BETRAGST>");

                        // TT converts the appendix column AG directly, so it must hold a number;
                        // the N/A branch depends only on the result of SetDecimal.
                        decimal betragTT = Convert.ToDecimal(drwAppendix8A[iCount]["AG"]);
                        soResult.Append("<APDX_BETRAGTT>" + (string.IsNullOrEmpty(SetDecimal(betragTT, 2)) ? "N/A" : SetDecimal(betragTT, 2)) + "</APDX_BETRAGTT>");

                        soResult.Append("<APDX_BETRAGAA>N/A</APDX_BETRAGAA>");
                        soResult.Append("<APDX_BETNUMAA>N/A</APDX_BETNUMAA>");
                        soResult.Append("<APDX_BETRAGBB>N/A</APDX_BETRAGBB>");
                        soResult.Append("<APDX_BETNUMBB>N/A</APDX_BETNUMBB>");
                        soResult.Append("<APDX_BETRAGCK>N/A</APDX_BETRAGCK>");
                        soResult.Append("<APDX_BETNUMCK>N/A</APDX_BETNUMCK>");
                        soResult.Append("<APDX_BETNUMCL>N/A</APDX_BETNUMCL>");
                        soResult.Append("<APDX_BETRAGCQ>N/A</APDX_BETRAGCQ>");
                        soResult.Append("<APDX_BETNUMCQ>N/A</APDX_BETNUMCQ>");
                        soResult.Append("<APDX_BETNUMCR>N/A</APDX_BETNUMCR>");
                        soResult.Append("<APDX_BETRAGCO>N/A</APDX_BETRAGCO>");
                        soResult.Append("<APDX_BETNUMCO>N/A</APDX_BETNUMCO>");
                        soResult.Append("<APDX_BETNUMCP>N/A</APDX_BETNUMCP>");
                        soResult.Append("<APDX_BETRAGCM>N/A</APDX_BETRAGCM>");
                        soResult.Append("<APDX_BETNUMCM>N/A</APDX_BETNUMCM>");
                        soResult.Append("<APDX_BETNUMCN>N/A</APDX_BETNUMCN>");
                        soResult.Append("<APDX_BETRAGCS>N/A</APDX_BETRAGCS>");
                        soResult.Append("<APDX_BETRAGHT>N/A</APDX_BETRAGHT>");

                        // IR8A_APPA carries the filing year from item.iIrasYear.
                        soResult.Append("<IR8A_APPA>" + item.iIrasYear.ToString().Trim() + "</IR8A_APPA>");

                        soResult.Append("</AppendixA>");
                    }
                }
                else
                {
                    // The placeholder AppendixA keeps the element list of the filled block. The
                    // fixed 0.00 group is 0.00 here as well, the amounts that default to N/A are
                    // N/A, and the rest are empty. a8a_total does not change on this path.
                    soResult.Append("<AppendixA>");
                    soResult.Append("<APDX_ADRES>");
                    soResult.Append("</APDX_ADRES>");
                    soResult.Append("<APDX_ADR_PERIOD>");
                    soResult.Append("</APDX_ADR_PERIOD>");
                    soResult.Append("<APDX_NO_OF_DAYS>");
                    soResult.Append("</APDX_NO_OF_DAYS>");
                    soResult.Append("<APDX_BETRAGA0>N/A</APDX_BETRAGA0>");
                    soResult.Append("<APDX_BETRAGA1>N/A</APDX_BETRAGA1>");
                    soResult.Append("<APDX_BETRAGAP>N/A</APDX_BETRAGAP>");
                    soResult.Append("<APDX_BETRAGS1>N/A</APDX_BETRAGS1>");
                    soResult.Append("<APDX_BETRAGA3>");
                    soResult.Append("</APDX_BETRAGA3>");
                    soResult.Append("<APDX_BETNUMA3>");
                    soResult.Append("</APDX_BETNUMA3>");
                    soResult.Append("<APDX_BETRAGA4>");
                    soResult.Append("</APDX_BETRAGA4>");
                    soResult.Append("<APDX_BETNUMA4>");
                    soResult.Append("</APDX_BETNUMA4>");
                    soResult.Append("<APDX_BETRAGS2>N/A</APDX_BETRAGS2>");
                    soResult.Append("<APDX_BETRAGA5>");
                    soResult.Append("</APDX_BETRAGA5>");
                    soResult.Append("<APDX_BETNUMA5>");
                    soResult.Append("</APDX_BETNUMA5>");
                    soResult.Append("<APDX_BETRAGA6>");
                    soResult.Append("</APDX_BETRAGA6>");
                    soResult.Append("<APDX_BETNUMA6>");
                    soResult.Append("</APDX_BETNUMA6>");
                    soResult.Append("<APDX_BETRAGA7>");
                    soResult.Append("</APDX_BETRAGA7>");
                    soResult.Append("<APDX_BETNUMA7>");
                    soResult.Append("</APDX_BETNUMA7>");
                    soResult.Append("<APDX_BETRAGS3>N/A</APDX_BETRAGS3>");
                    soResult.Append("<APDX_BETRAGA8>");
                    soResult.Append("</APDX_BETRAGA8>");
                    soResult.Append("<APDX_BETNUMA8>");
                    soResult.Append("</APDX_BETNUMA8>");
                    soResult.Append("<APDX_BETRAGA9>");
                    soResult.Append("</APDX_BETRAGA9>");
                    soResult.Append("<APDX_BETNUMA9>");
                    soResult.Append("</APDX_BETNUMA9>");
                    soResult.Append("<APDX_BETRAGB0>");
                    soResult.Append("</APDX_BETRAGB0>");
                    soResult.Append("<APDX_BETNUMB0>");
                    soResult.Append("</APDX_BETNUMB0>");
                    soResult.Append("<APDX_BETRAGB1>");
                    soResult.Append("</APDX_BETRAGB1>");
                    soResult.Append("<APDX_BETNUMB1>");
                    soResult.Append("</APDX_BETNUMB1>");
                    soResult.Append("<APDX_BETRAGS4>N/A</APDX_BETRAGS4>");
                    soResult.Append("<APDX_BETRAGB2>");
                    soResult.Append("</APDX_BETRAGB2>");
                    soResult.Append("<APDX_BETNUMB2>");
                    soResult.Append("</APDX_BETNUMB2>");
                    soResult.Append("<APDX_BETRAGB3>");
                    soResult.Append("</APDX_BETRAGB3>");
                    soResult.Append("<APDX_BETNUMB3>");
                    soResult.Append("</APDX_BETNUMB3>");
                    soResult.Append("<APDX_BETRAGB4>");
                    soResult.Append("</APDX_BETRAGB4>");
                    soResult.Append("<APDX_BETNUMB4>");
                    soResult.Append("</APDX_BETNUMB4>");
                    soResult.Append("<APDX_BETRAGB5>");
                    soResult.Append("</APDX_BETRAGB5>");
                    soResult.Append("<APDX_BETNUMB5>");
                    soResult.Append("</APDX_BETNUMB5>");

                    soResult.Append("<APDX_BETRAGBA>0.00</APDX_BETRAGBA>");
                    soResult.Append("<APDX_BETNUMBA>");
                    soResult.Append("</APDX_BETNUMBA>");

                    soResult.Append("<APDX_BETRAGS5>N/A</APDX_BETRAGS5>");

                    soResult.Append("<APDX_BETRAGB6>");
                    soResult.Append("</APDX_BETRAGB6>");
                    soResult.Append("<APDX_BETNUMB6>");
                    soResult.Append("</APDX_BETNUMB6>");
                    soResult.Append("<APDX_BETRAGB7>");
                    soResult.Append("</APDX_BETRAGB7>");
                    soResult.Append("<APDX_BETNUMB7>");
                    soResult.Append("</APDX_BETNUMB7>");
                    soResult.Append("<APDX_BETRAGS6>");
                    soResult.Append("</APDX_BETRAGS6>");
                    soResult.Append("<APDX_BETNUMB8>");
                    soResult.Append("</APDX_BETNUMB8>");
                    soResult.Append("<APDX_BETRAGS7>");
                    soResult.Append("</APDX_BETRAGS7>");

                    soResult.Append("<APDX_BETRAGB9>0.00</APDX_BETRAGB9>");
                    soResult.Append("<APDX_BETRAGC0>0.00</APDX_BETRAGC0>");
                    soResult.Append("<APDX_BETRAGC1>0.00</APDX_BETRAGC1>");
                    soResult.Append("<APDX_BETRAGCA>0.00</APDX_BETRAGCA>");
                    soResult.Append("<APDX_BETRAGCB>0.00</APDX_BETRAGCB>");
                    soResult.Append("<APDX_BETRAGCC>0.00</APDX_BETRAGCC>");
                    soResult.Append("<APDX_BETRAGC2>0.00</APDX_BETRAGC2>");
                    soResult.Append("<APDX_BETRAGS8>N/A</APDX_BETRAGS8>");
                    soResult.Append("<APDX_BETRAGS9>N/A</APDX_BETRAGS9>");
                    soResult.Append("<APDX_BETRAGS10>N/A</APDX_BETRAGS10>");

                    soResult.Append("<APDX_BETRAGS11>");
                    soResult.Append("</APDX_BETRAGS11>");
                    soResult.Append("<APDX_BETNUMC6>");
                    soResult.Append("</APDX_BETNUMC6>");
                    soResult.Append("<APDX_BETNUMC7>");
                    soResult.Append("</APDX_BETNUMC7>");
                    soResult.Append("<APDX_OHQ_YES>");
                    soResult.Append("</APDX_OHQ_YES>");
                    soResult.Append("<APDX_OHQ_NO>");
                    soResult.Append("</APDX_OHQ_NO>");
                    soResult.Append("<APDX_BETNUMC8>");
                    soResult.Append("</APDX_BETNUMC8>");
                    soResult.Append("<APDX_BETRAGS12>N/A</APDX_BETRAGS12>");
                    soResult.Append("<APDX_BETRAGC9>N/A</APDX_BETRAGC9>");
                    soResult.Append("<APDX_BETRAGD0>N/A</APDX_BETRAGD0>");
                    soResult.Append("<APDX_BETRAGD1>N/A</APDX_BETRAGD1>");
                    soResult.Append("<APDX_BETRAGD2>N/A</APDX_BETRAGD2>");
                    soResult.Append("<APDX_BETRAGD3>N/A</APDX_BETRAGD3>");
                    soResult.Append("<APDX_BETRAGD4>N/A</APDX_BETRAGD4>");
                    soResult.Append("<APDX_BETRAGD5>N/A</APDX_BETRAGD5>");
                    soResult.Append("<APDX_BETRAGD6>N/A</APDX_BETRAGD6>");
                    soResult.Append("<APDX_BETRAGD7>N/A</APDX_BETRAGD7>");
                    soResult.Append("<APDX_BETRAGD8>N/A</APDX_BETRAGD8>");
                    soResult.Append("<APDX_BETRAGD9>N/A</APDX_BETRAGD9>");
                    soResult.Append("<APDX_BETRAGST>N/A</APDX_BETRAGST>");
                    soResult.Append("<APDX_BETRAGTT>");
                    soResult.Append("</APDX_BETRAGTT>");
                    soResult.Append("<APDX_BETRAGAA>");
                    soResult.Append("</APDX_BETRAGAA>");
                    soResult.Append("<APDX_BETNUMAA>");
                    soResult.Append("</APDX_BETNUMAA>");
                    soResult.Append("<APDX_BETRAGBB>");
                    soResult.Append("</APDX_BETRAGBB>");
                    soResult.Append("<APDX_BETNUMBB>");
                    soResult.Append("</APDX_BETNUMBB>");
                    soResult.Append("<APDX_BETRAGCK>");
                    soResult.Append("</APDX_BETRAGCK>");
                    soResult.Append("<APDX_BETNUMCK>");
                    soResult.Append("</APDX_BETNUMCK>");
                    soResult.Append("<APDX_BETNUMCL>");
                    soResult.Append("</APDX_BETNUMCL>");
                    soResult.Append("<APDX_BETRAGCQ>");
                    soResult.Append("</APDX_BETRAGCQ>");
                    soResult.Append("<APDX_BETNUMCQ>");
                    soResult.Append("</APDX_BETNUMCQ>");
                    soResult.Append("<APDX_BETNUMCR>");
                    soResult.Append("</APDX_BETNUMCR>");
                    soResult.Append("<APDX_BETRAGCO>");
                    soResult.Append("</APDX_BETRAGCO>");
                    soResult.Append("<APDX_BETNUMCO>");
                    soResult.Append("</APDX_BETNUMCO>");
                    soResult.Append("<APDX_BETNUMCP>");
                    soResult.Append("</APDX_BETNUMCP>");
                    soResult.Append("<APDX_BETRAGCM>");
                    soResult.Append("</APDX_BETRAGCM>");
                    soResult.Append("<APDX_BETNUMCM>");
                    soResult.Append("</APDX_BETNUMCM>");
                    soResult.Append("<APDX_BETNUMCN>");
                    soResult.Append("</APDX_BETNUMCN>");
                    soResult.Append("<APDX_BETRAGCS>");
                    soResult.Append("</APDX_BETRAGCS>");
                    soResult.Append("<APDX_BETRAGHT>N/A</APDX_BETRAGHT>");
                    soResult.Append("<IR8A_APPA>");
                    soResult.Append("</IR8A_APPA>");
                    soResult.Append("</AppendixA>");
                }

                // Start AppendixB
                soResult.Append("<AppendixB>");

                //8-SECTION_A
                DataTable dtAppendix8Be = dsResult.Tables["dt_AESOP"];
                // Section A reads dt_AESOP and Section B reads dt_BEESOP, both filtered by EMP_NO.
                // An AppendixB element is written for every employee that reaches this point,
                // whether or not either section has rows.
                DataRow[] drwAppendix8B = null;

                if (dtAppendix8Be != null && dtAppendix8Be.Rows.Count > 0)
                    drwAppendix8B = dtAppendix8Be.Select("EMP_NO='" + drEmp["EMP_NO"].ToString().Trim() + "'");


                if (drwAppendix8B != null && drwAppendix8B.Length > 0)
                {
                    // eight_Btotal counts employees with Section A rows only; Section B rows do
                    // not change it.
                    eight_Btotal=eight_Btotal + 1;
                    for (int iCount = 0; iCount < drwAppendix8B.Length; iCount++)
                    {
                        // SectionA and RowsA open before the first row and close after the last,
                        // so with a single row both happen in the same pass; the RowA elements lie
                        // between them.
                        if (iCount == 0)
                        {
                            soResult.Append("<SectionA>");
                            soResult.Append("<RowsA>");
                        }
                        soResult.Append("<RowA>");
                        // RCB_NO and STK_OFF_PLAN are copied without encoding, while the company
                        // name is encoded.
                        soResult.Append("<RCB_NO>" + drwAppendix8B[iCount]["RCB_NO_DESC"].ToString().Trim() + "</RCB_NO>");
                        soResult.Append("<COMPANY_NAME>" + EncodeXMLValue(drwAppendix8B[iCount]["COMPY_NAME_DESC"].ToString().Trim()) + "</COMPANY_NAME>");
                        soResult.Append("<STK_OFF_PLAN>" + drwAppendix8B[iCount]["SHARE_TYPE"].ToString().Trim() + "</STK_OFF_PLAN>");

                        // The grant and exercise dates use the empty-or-day/month/year rule.
                        string grant_date = string.IsNullOrEmpty(drwAppendix8B[iCount]["DATE_SOG"].ToString()) ? "" : Convert.ToDateTime(drwAppendix8B[iCount]["DATE_SOG"].ToString().Trim()).ToString("dd/MM/yyyy");
                        soResult.Append("<GRANT_DATE>" + grant_date + "</GRANT_DATE>");
                        string rel_Date = string.IsNullOrEmpty(drwAppendix8B[iCount]["DATE_ESO"].ToString()) ? "" : Convert.ToDateTime(drwAppendix8B[iCount]["DATE_ESO"].ToString().Trim()).ToString("dd/MM/yyyy");
                        soResult.Append("<GAIN_REL_DATE>" + rel_Date + "</GAIN_REL_DATE>");

                        // The prices and the share count are formatted with five decimals, while
                        // items L and M use two. All five columns are converted directly and must
                        // hold numbers.
                        soResult.Append("<EXER_MKT_PRICE>" + SetDecimal(Convert.ToDecimal(drwAppendix8B[iCount]["PRICE_SO"].ToString()), 5) + "</EXER_MKT_PRICE>");
                        soResult.Append("<OPEN_MKT_PRICE>" + SetDecimal(Convert.ToDecimal(drwAppendix8B[iCount]["MKT_VAL_ESO"].ToString()), 5) + "</OPEN_MKT_PRICE>");
                        soResult.Append("<NO_STOCK_EXERC>" + SetDecimal(Convert.ToDecimal(drwAppendix8B[iCount]["NUM_SHARE_ACQ"].ToString()), 5) + "</NO_STOCK_EXERC>");


                        // TOTAL_I, TOTAL_J and TOTAL_K are empty in every Section A row; Section B
                        // fills TOTAL_I.
                        soResult.Append("<TOTAL_I>");
                        soResult.Append("</TOTAL_I>");
                        soResult.Append("<TOTAL_J>");
                        soResult.Append("</TOTAL_J>");
                        soResult.Append("<TOTAL_K>");
                        soResult.Append("</TOTAL_K>");

                        soResult.Append("<ITEM_L>" + SetDecimal(Convert.ToDecimal(drwAppendix8B[iCount]["GROSS_NQTE"].ToString()), 2) + "</ITEM_L>");
                        soResult.Append("<ITEM_M>" + SetDecimal(Convert.ToDecimal(drwAppendix8B[iCount]["GROSS_SOG"].ToString()), 2) + "</ITEM_M>");

                        soResult.Append("</RowA>");

                        // After the last row the row list and section are closed; the check uses
                        // the array length, so it fires exactly once per employee with rows.
                        if (iCount == (drwAppendix8B.Length - 1))
                        {
                            soResult.Append("</RowsA>");
                            soResult.Append("</SectionA>");
                        }
                    }
                }
                else
                {
                    // Without Section A rows, one empty RowA is written so the section keeps its
                    // shape.
                    soResult.Append("<SectionA>");
                    soResult.Append("<RowsA>");
                    soResult.Append("<RowA>");
                    soResult.Append("<RCB_NO>");
                    soResult.Append("</RCB_NO>");
                    soResult.Append("<COMPANY_NAME>");
                    soResult.Append("</COMPANY_NAME>");
                    soResult.Append("<STK_OFF_PLAN>");
                    soResult.Append("</STK_OFF_PLAN>");
                    soResult.Append("<GRANT_DATE>");
                    soResult.Append("</GRANT_DATE>");
                    soResult.Append("<GAIN_REL_DATE>");
                    soResult.Append("</GAIN_REL_DATE>");
                    soResult.Append("<EXER_MKT_PRICE>");
                    soResult.Append("</EXER_MKT_PRICE>");
                    soResult.Append("<OPEN_MKT_PRICE>");
                    soResult.Append("</OPEN_MKT_PRICE>");
                    soResult.Append("<NO_STOCK_EXERC>");
                    soResult.Append("</NO_STOCK_EXERC>");
                    soResult.Append("<TOTAL_I>");
                    soResult.Append("</TOTAL_I>");
                    soResult.Append("<TOTAL_J>");
                    soResult.Append("</TOTAL_J>");
                    soResult.Append("<TOTAL_K>");
                    soResult.Append("</TOTAL_K>");
                    soResult.Append("<ITEM_L>");
                    soResult.Append("</ITEM_L>");
                    soResult.Append("<ITEM_M>");
                    soResult.Append("</ITEM_M>");
                    soResult.Append("</RowA>");
                    soResult.Append("</RowsA>");
                    soResult.Append("</SectionA>");
                }

                //8-SECTIION_B

                DataTable dtAppendix8Bse = dsResult.Tables["dt_BEESOP"];
                DataRow[] drwAppendix8Bs = null;

                if (dtAppendix8Bse != null && dtAppendix8Bse.Rows.Count > 0)
                    drwAppendix8Bs = dtAppendix8Bse.Select("EMP_NO='" + drEmp["EMP_NO"].ToString().Trim() + "'");
                if (drwAppendix8Bs != null && drwAppendix8Bs.Length > 0)
                {

                    // Section B mirrors Section A but adds ITEM_F from MKT_VAL_SOG and fills
                    // TOTAL_I from EESOP, both with five decimals.
                    for (int iCount = 0; iCount < drwAppendix8Bs.Length; iCount++)
                    {
                        if (iCount == 0)
                        {
                            soResult.Append("<SectionB>");
                            soResult.Append("<RowsB>");
                        }
                        soResult.Append("<RowB>");
                        soResult.Append("<RCB_NO>" + drwAppendix8Bs[iCount]["RCB_NO_DESC"].ToString().Trim() + "</RCB_NO>");
                        soResult.Append("<COMPANY_NAME>" + EncodeXMLValue(drwAppendix8Bs[iCount]["COMPY_NAME_DESC"].ToString().Trim()) + "</COMPANY_NAME>");
                        soResult.Append("<STK_OFF_PLAN>" + drwAppendix8Bs[iCount]["SHARE_TYPE"].ToString().Trim() + "</STK_OFF_PLAN>");
                        string grant_dt = string.IsNullOrEmpty(drwAppendix8Bs[iCount]["DATE_SOG"].ToString()) ? "" : Convert.ToDateTime(drwAppendix8Bs[iCount]["DATE_SOG"].ToString().Trim()).ToString("dd/MM/yyyy");
                        soResult.Append("<GRANT_DATE>" + grant_dt + "</GRANT_DATE>");
                        string rel_dt = string.IsNullOrEmpty(drwAppendix8Bs[iCount]["DATE_ESO"].ToString()) ? "" : Convert.ToDateTime(drwAppendix8Bs[iCount]["DATE_ESO"].ToString().Trim()).ToString("dd/MM/yyyy");
                        soResult.Append("<GAIN_REL_DATE>" + rel_dt + "</GAIN_REL_DATE>");
                        soResult.Append("<EXER_MKT_PRICE>" + SetDecimal(Convert.ToDecimal(drwAppendix8Bs[iCount]["PRICE_SO"].ToString()), 5) + "</EXER_MKT_PRICE>");
                        soResult.Append("<ITEM_F>" + SetDecimal(Convert.ToDecimal(drwAppendix8Bs[iCount]["MKT_VAL_SOG"].ToString()), 5) + "</ITEM_F>");

                        soResult.Append("<OPEN_MKT_PRICE>" + SetDecimal(Convert.ToDecimal(drwAppendix8Bs[iCount]["MKT_VAL_ESO"].ToString()), 5) + "</OPEN_MKT_PRICE>");
                        soResult.Append("<NO_STOCK_EXERC>" + SetDecimal(Convert.ToDecimal(drwAppendix8Bs[iCount]["NUM_SHARE_ACQ"].ToString()), 5) + "</NO_STOCK_EXERC>");


                        soResult.Append("<TOTAL_I>" + SetDecimal(Convert.ToDecimal(drwAppendix8Bs[iCount]["EESOP"].ToString()), 5) + "</TOTAL_I>");
                        soResult.Append("<TOTAL_J>");
                        soResult.Append("</TOTAL_J>");
                        soResult.Append("<TOTAL_K>");
                        soResult.Append("</TOTAL_K>");

                        soResult.Append("<ITEM_L>" + SetDecimal(Convert.ToDecimal(drwAppendix8Bs[iCount]["GROSS_NQTE"].ToString()), 2) + "</ITEM_L>");
                        soResult.Append("<ITEM_M>" + SetDecimal(Convert.ToDecimal(drwAppendix8Bs[iCount]["GROSS_SOG"].ToString()), 2) + "</ITEM_M>");

                        soResult.Append("</RowB>");
                        // The closing tags follow the last row, as in Section A.
                        if (iCount == (drwAppendix8Bs.Length - 1))
                        {
                            soResult.Append("</RowsB>");
                            soResult.Append("</SectionB>");
                        }
                    }
                }
                else
                {
                    // The Section B placeholder includes ITEM_F, matching the filled Section B
                    // rows.
                    soResult.Append("<SectionB>");
                    soResult.Append("<RowsB>");
                    soResult.Append("<RowB>");
                    soResult.Append("<RCB_NO>");
                    soResult.Append("</RCB_NO>");
                    soResult.Append("<COMPANY_NAME>");
                    soResult.Append("</COMPANY_NAME>");
                    soResult.Append("<STK_OFF_PLAN>");
                    soResult.Append("</STK_OFF_PLAN>");
                    soResult.Append("<GRANT_DATE>");
                    soResult.Append("</GRANT_DATE>");
                    soResult.Append("<GAIN_REL_DATE>");
                    soResult.Append("</GAIN_REL_DATE>");
                    soResult.Append("<EXER_MKT_PRICE>");
                    soResult.Append("</EXER_MKT_PRICE>");
                    soResult.Append("<ITEM_F>");
                    soResult.Append("</ITEM_F>");
                    soResult.Append("<OPEN_MKT_PRICE>");
                    soResult.Append("</OPEN_MKT_PRICE>");
                    soResult.Append("<NO_STOCK_EXERC>");
                    soResult.Append("</NO_STOCK_EXERC>");
                    soResult.Append("<TOTAL_I>");
                    soResult.Append("</TOTAL_I>");
                    soResult.Append("<TOTAL_J>");
                    soResult.Append("</TOTAL_J>");
                    soResult.Append("<TOTAL_K>");
                    soResult.Append("</TOTAL_K>");
                    soResult.Append("<ITEM_L>");
                    soResult.Append("</ITEM_L>");
                    soResult.Append("<ITEM_M>");
                    soResult.Append("</ITEM_M>");
                    soResult.Append("</RowB>");
                    soResult.Append("</RowsB>");
                    soResult.Append("</SectionB>");
                }

                // Sections C and D are written with empty row lists for every employee.
                soResult.Append("<SectionC>");
                soResult.Append("<RowsC></RowsC>");
                soResult.Append("</SectionC>");

                soResult.Append("<SectionD>");
                soResult.Append("<RowsD></RowsD>");
                soResult.Append("</SectionD>");

                //AppendixB TOTALS
                soResult.Append("<Totals>");
                soResult.Append("<TotalA>");
                // The Section A totals select the same dt_AESOP rows again, adding GROSS_NQTE into
                // TOTAL_L and GROSS_SOG into TOTAL_M. With no rows both stay zero and are still
                // written.
                decimal sectionA_TOTAL_L = 0;
                decimal sectionA_TOTAL_M = 0;
                DataRow[] drwSectionA = null;

                if (dtAppendix8Be != null && dtAppendix8Be.Rows.Count > 0)
                    drwSectionA = dtAppendix8Be.Select("EMP_NO='" + drEmp["EMP_NO"].ToString().Trim() + "'");

                // Each row must hold numbers in both columns; a non-numeric value throws from
                // Convert.ToDecimal.
                if (drwSectionA != null && drwSectionA.Length > 0)
                {
                    foreach (DataRow drow in drwSectionA)
                        sectionA_TOTAL_L = sectionA_TOTAL_L + Convert.ToDecimal(drow["GROSS_NQTE"].ToString().Trim());
                    foreach (DataRow drow in drwSectionA)
                        sectionA_TOTAL_M = sectionA_TOTAL_M + Convert.ToDecimal(drow["GROSS_SOG"].ToString().Trim());
                }

                // The totals use five decimals, where the row items use two.
                soResult.Append("<TOTAL_L>" + SetDecimal(sectionA_TOTAL_L, 5) + "</TOTAL_L>");
                soResult.Append("<TOTAL_M>" + SetDecimal(sectionA_TOTAL_M, 5) + "</TOTAL_M>");
                soResult.Append("</TotalA>");

                soResult.Append("<TotalE>");
                // TotalE's TOTAL_M adds the Section B GROSS_SOG sum to Section A's. Section A rows
                // of 100 and 50 and a Section B row of 25 give 150 in TotalA and 175 in TotalE.
                decimal sectionB_TOTAL_M = 0;
                DataRow[] drwSectionB = null;

                if (dtAppendix8Bse != null && dtAppendix8Bse.Rows.Count > 0)
                    drwSectionB = dtAppendix8Bse.Select("EMP_NO='" + drEmp["EMP_NO"].ToString().Trim() + "'");

                if (drwSectionB != null && drwSectionB.Length > 0)
                {
                    foreach (DataRow drow in drwSectionB)
                        sectionB_TOTAL_M = sectionB_TOTAL_M + Convert.ToDecimal(drow["GROSS_SOG"].ToString().Trim());
                }

                soResult.Append("<TOTAL_M>" + SetDecimal(sectionA_TOTAL_M + sectionB_TOTAL_M, 5) + "</TOTAL_M>");
                soResult.Append("</TotalE>");
                soResult.Append("</Totals>");
                soResult.Append("</AppendixB>");
                // The FormType and Employee closing tags end the pass; they pair with the opening
                // tags written on the first header row.
                soResult.Append("</FormType>");
                soResult.Append("</Employee>");
            }
            // The root and Employees wrapper close after all employees, including when none
            // produced output.
            soResult.Append("</Employees>");
            soResult.Append("</myEarnings>");

            // The counters are stored in Session as strings before the XML is parsed, so they are
            // set even when parsing then fails and null is returned.
            Session["total_ir8a"] = irc8_total.ToString();
            Session["total_a8a"]  = a8a_total.ToString();
            Session["total_8s"]   = a8a_section_8s.ToString();
            Session["total_8asupp"] = a8a_section_8s_supp.ToString();
            Session["total_8b"]   = eight_Btotal.ToString();
            xdoc = null;

            try
            {
                // Parse checks that the built text is well-formed; a mismatched tag or a raw value
                // that breaks the markup raises an exception here.
                xdoc = XDocument.Parse(soResult.ToString());
            }
            catch (Exception ex)
            {
                // On failure the parser's message is shown through MsgBoxPayroll and null is
                // returned, so callers must handle a null result.
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
                return null;
            }
            // XDocument.ToString returns the document indented and without the XML declaration
            // written at the start, so the returned text begins with the myEarnings element.
            return xdoc.ToString();
        }
    }
}
