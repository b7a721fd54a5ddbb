/*
 * Builds one XML document of yearly earnings for every employee in a payroll DataSet and returns
 * it as indented text. WriteXML takes the distinct employee numbers from dt_IR8E_MAIN. For each
 * one it filters dt_XML_OTHERS, dt_IR8E_INCOME, dt_Deduct, dt_APPENDIX8A, dt_AESOP and dt_BEESOP
 * by the same EMP_NO, then appends Header, IR8A, AppendixA and AppendixB elements as raw text to a
 * single StringBuilder. The single-row tables dt_Authorized and dt_PARAM supply company-wide
 * values that are repeated for each employee, while txtPrintDate, LoginSession.Year and the item
 * object supply dates and years. Where an employee has no rows for a section, a fixed block of
 * empty or N/A elements is written in its place. The finished text is parsed with XDocument; a
 * parse failure is shown in a message box and yields null.
 */
#region Define Name Space
using System;
using System.Data;
using System.Text;
using System.Xml.Linq;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Adapters;
#endregion

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        #region To Write in XML File
        /// <summary>
        /// Returns the XML as indented text, or null when the built string is not well-formed. The
        /// DataSet must contain every table named below. dt_Authorized and dt_PARAM must each have
        /// at least one row, because row 0 is read directly and an empty table throws
        /// IndexOutOfRangeException. Elements are written by string concatenation, so the order of
        /// the Append calls is the element order in the output.
        /// </summary>
        private string WriteXML(DataSet dsResult)
        {
            // DefaultView.ToTable with distinct set to true keeps one row per EMP_NO value, so
            // each employee gets exactly one Employee element even if dt_IR8E_MAIN holds several
            // rows for them. With no sort on the view, employees come out in the order their first
            // row appears in dt_IR8E_MAIN.
            DataTable dt_Employee_Distinct = dsResult.Tables["dt_IR8E_MAIN"].DefaultView.ToTable(true, new string[] { "EMP_NO" });
            // The whole document is assembled here as plain text. Tags are opened and closed by
            // separate Append calls spread across many branches, so every open tag added anywhere
            // needs a matching close on every path, or the XDocument.Parse at the end fails.
            StringBuilder _strXmlBuild = new StringBuilder();
            // The declaration is written into the builder only so that the text parses.
            // XDocument.ToString at the end does not print the declaration, so the returned string
            // starts at the root element.
            _strXmlBuild.Append(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
            _strXmlBuild.Append("<myEarnings>");
            _strXmlBuild.Append("<Employees>");

            // Each pass writes one complete Employee element: Header blocks, one or more IR8A
            // blocks, one or more AppendixA blocks, then one AppendixB. The Employee and FormType
            // tags opened inside the Header loop are closed only at the very end of this pass.
            foreach (DataRow drEmployee in dt_Employee_Distinct.Rows)
            {
                // The employee number is trimmed and placed inside a quoted DataTable.Select
                // filter. Because dt_Employee_Distinct was taken from this same table, this array
                // always has at least one row, so the iEmployee == 0 branch below always runs and
                // opens Employee and FormType.
                DataRow[] _drIR8E = dsResult.Tables["dt_IR8E_MAIN"].Select("EMP_NO='" + drEmployee["EMP_NO"].ToString().Trim() + "'");
                // _drOthers is read with the same index as _drIR8E, both here and in the IR8A
                // loop. It must therefore hold at least as many rows for this employee as
                // dt_IR8E_MAIN, in the same order, or indexing past its end throws
                // IndexOutOfRangeException.
                DataRow[] _drOthers = dsResult.Tables["dt_XML_OTHERS"].Select("EMP_NO='" + drEmployee["EMP_NO"].ToString().Trim() + "'");
                // One Header element is written for each dt_IR8E_MAIN row of this employee. An
                // employee with two rows gets two consecutive Header elements inside the same
                // FormType.
                for (int iEmployee = 0; iEmployee < _drIR8E.Length; iEmployee++)
                {
                    // The Employee and FormType wrappers are opened only on the first row, so
                    // later rows add extra Headers without opening a second Employee. The matching
                    // closing tags are appended once, after AppendixB.
                    if (iEmployee == 0)
                    {
                        _strXmlBuild.Append("<Employee>");
                        _strXmlBuild.Append(@"<FormType ID=""1"" FormDesc=""IR8A"">");
                    }


                    _strXmlBuild.Append("<Header>");
                    _strXmlBuild.Append("<SAPIDValue>" + EncodeXMLValue(_drIR8E[iEmployee]["EMP_NO"].ToString().Trim()) + "</SAPIDValue>");
                    // SequenceID is always the literal 000, whatever the row.
                    _strXmlBuild.Append("<SequenceID>000</SequenceID>");
                    // The pay period runs over the whole calendar year taken from
                    // LoginSession.Year. For example, a year of 2023 gives 01/01/2023 and
                    // 31/12/2023. This year source is separate from item.iIrasYear, which feeds
                    // ReportingYear below, so the two can differ.
                    _strXmlBuild.Append("<PayPeriodStartValue>" + "01/01/" + LoginSession.Year.ToString().Trim() + "</PayPeriodStartValue>");
                    _strXmlBuild.Append("<PayPeriodEndValue>" + "31/12/" + LoginSession.Year.ToString().Trim() + "</PayPeriodEndValue>");
                    // AuthorizedName, EmpDesignation, EmpTelNr, CompanyAddress and CompanyName all
                    // come from row 0 of dt_Authorized. They are identical for every employee and
                    // every Header.
                    _strXmlBuild.Append("<AuthorizedName>" + EncodeXMLValue(dsResult.Tables["dt_Authorized"].Rows[0]["AUTHORISED_PERSON"].ToString().Trim()) + "</AuthorizedName>");

                    string _strBirthDate;
                    // A DBNull column turns into an empty string through ToString, so
                    // IsNullOrEmpty treats a missing DOB as blank. A present value is parsed with
                    // Convert.ToDateTime using the current culture and reformatted as dd/MM/yyyy.
                    // Text that does not parse throws FormatException, which is not caught here.
                    if (!string.IsNullOrEmpty(_drIR8E[iEmployee]["DOB"].ToString()))
                        _strBirthDate = Convert.ToDateTime(_drIR8E[iEmployee]["DOB"].ToString().Trim()).ToString("dd/MM/yyyy");
                    else
                        _strBirthDate = "";
                    
                    _strXmlBuild.Append("<BirthDate>" + _strBirthDate + "</BirthDate>");
                    _strXmlBuild.Append("<EmpDesignation>" + EncodeXMLValue(dsResult.Tables["dt_Authorized"].Rows[0]["DESIGNATION"].ToString().Trim()) + "</EmpDesignation>");//DESIGNATION

                    string _strEmpDate;
                    // EmpDate comes from the page's txtPrintDate box rather than the DataSet. A
                    // blank box leaves the element empty; otherwise the text is parsed with the
                    // current culture and reformatted as dd/MM/yyyy.
                    if (!string.IsNullOrEmpty(txtPrintDate.Text))
                        _strEmpDate = Convert.ToDateTime(txtPrintDate.Text).ToString("dd/MM/yyyy");
                    else
                        _strEmpDate = "";

                    _strXmlBuild.Append("<EmpDate>" + _strEmpDate + "</EmpDate>");
                    _strXmlBuild.Append("<EmpTelNr>" + dsResult.Tables["dt_Authorized"].Rows[0]["TEL"].ToString().Trim() + "</EmpTelNr>");
                    // The four company address parts are always joined with single spaces, even
                    // when a part is empty. For example, Address1 "10 Main St", an empty Address2,
                    // Address3 "Level 5" and Postal "123456" give "10 Main St  Level 5 123456",
                    // with a double space where Address2 was.
                    string userAddress = dsResult.Tables["dt_Authorized"].Rows[0]["Address1"].ToString().Trim()
                        + " " + dsResult.Tables["dt_Authorized"].Rows[0]["Address2"].ToString().Trim()
                        + " " + dsResult.Tables["dt_Authorized"].Rows[0]["Address3"].ToString().Trim()
                        + " " + dsResult.Tables["dt_Authorized"].Rows[0]["Postal"].ToString().Trim();
                    _strXmlBuild.Append("<CompanyAddress>" + EncodeXMLValue(userAddress) + "</CompanyAddress>");
                    _strXmlBuild.Append("<CompanyName>" + EncodeXMLValue(dsResult.Tables["dt_Authorized"].Rows[0]["CompanyName"].ToString().Trim()) + "</CompanyName>");
                    _strXmlBuild.Append("<CompanyTaxRef>" + _drIR8E[iEmployee]["EMPLOYER_CPF_REF"].ToString().Trim() + "</CompanyTaxRef>");
                    // The tax number type is chosen from the IC column alone: exactly "NRIC" after
                    // trimming gives 01, and any other value, including empty, gives F2.
                    string _strTaxNrType = _drIR8E[iEmployee]["IC"].ToString().Trim() == "NRIC" ? "01" : "F2";
                    _strXmlBuild.Append("<TaxNrType>" + _strTaxNrType + "</TaxNrType>");
                    // The three name parts and CompanyCode come from dt_XML_OTHERS at the same
                    // index as the dt_IR8E_MAIN row, which is where the row-count precondition on
                    // _drOthers applies.
                    _strXmlBuild.Append("<EmployeeFirstName>" + EncodeXMLValue(_drOthers[iEmployee]["FIRSTNAME"].ToString().Trim()) + "</EmployeeFirstName>");
                    _strXmlBuild.Append("<EmployeeMiddleInitial>" + EncodeXMLValue(_drOthers[iEmployee]["MIDDLENAME"].ToString().Trim()) + "</EmployeeMiddleInitial>");
                    _strXmlBuild.Append("<EmployeeLastName>" + EncodeXMLValue(_drOthers[iEmployee]["SURNAME"].ToString().Trim()) + "</EmployeeLastName>");
                    _strXmlBuild.Append("<CompanyCode>" + EncodeXMLValue(_drOthers[iEmployee]["COMPANY_CODE"].ToString().Trim()) + "</CompanyCode>");
                    _strXmlBuild.Append("<EmployeeTaxNr>" + _drIR8E[iEmployee]["NEW_IC"].ToString().Trim() + "</EmployeeTaxNr>");
                    _strXmlBuild.Append("<Sex>" + _drIR8E[iEmployee]["SEX"].ToString().Trim() + "</Sex>");
                    // ReportingYear and the dates below are derived from item.iIrasYear, not from
                    // LoginSession.Year.
                    _strXmlBuild.Append("<ReportingYear>" + item.iIrasYear + "</ReportingYear>");
                    // YearEnded is the last day of the year before the reporting year, built as
                    // text and parsed with the current culture. For iIrasYear 2024, the text
                    // "31/12/2023" becomes "31 Dec 2023" under the "d MMM yyyy" format with
                    // English month names. A culture that reads dates month-first cannot parse day
                    // 31 as a month and throws.
                    string _strYearEnded = Convert.ToDateTime("31/12/" + (item.iIrasYear - 1).ToString().Trim()).ToString("d MMM yyyy");
                    _strXmlBuild.Append("<YearEnded>" + _strYearEnded.ToString().Trim() + "</YearEnded>");
                    // DueDate is 1 March of the reporting year itself. For 2024, "1/03/2024" is
                    // formatted as "1 Mar 2024" when the current culture reads the day first.
                    string _strDueDate = Convert.ToDateTime("1/03/" + (item.iIrasYear).ToString().Trim()).ToString("d MMM yyyy");
                    _strXmlBuild.Append("<DueDate>" + _strDueDate.ToString().Trim() + "</DueDate>");
                    _strXmlBuild.Append("<NATIO>" + EncodeXMLValue(_drIR8E[iEmployee]["NATIONAL_CODE"].ToString().Trim()) + "</NATIO>");
                    // IR8A_APPB is "1/" followed by the reporting year, for example "1/2024".
                    _strXmlBuild.Append("<IR8A_APPB>" + "1/" + item.iIrasYear + "</IR8A_APPB>");
                    // FORM_TYPE is taken from the BATCH_IND_DESC column of dt_XML_OTHERS at the
                    // same index as the Header row.
                    _strXmlBuild.Append("<FORM_TYPE>" + _drOthers[iEmployee]["BATCH_IND_DESC"].ToString().Trim() + " </FORM_TYPE>");
                    _strXmlBuild.Append("</Header>");
                }
                // _drIR8A uses the same table and filter as _drIR8E, so it holds the same rows in
                // the same order. _drIncome and _drFunds are indexed in step with it in the loop
                // below.
                DataRow[] _drIR8A = dsResult.Tables["dt_IR8E_MAIN"].Select("EMP_NO='" + drEmployee["EMP_NO"].ToString().Trim() + "'");
                DataRow[] _drIncome = dsResult.Tables["dt_IR8E_INCOME"].Select("EMP_NO='" + drEmployee["EMP_NO"].ToString().Trim() + "'");
                DataRow[] _drFunds = dsResult.Tables["dt_Deduct"].Select("EMP_NO='" + drEmployee["EMP_NO"].ToString().Trim() + "'");
                // dt_PARAM row 0 holds the COMM_PAYMENT setting used for the commission markers.
                // It is read once per employee and is the same for all of them.
                DataRow drParam = dsResult.Tables["dt_PARAM"].Rows[0];
                if (_drIR8A.Length > 0)
                {
                    // One IR8A element is written per dt_IR8E_MAIN row. _drIncome (dt_IR8E_INCOME)
                    // and _drFunds (dt_Deduct) are read at the same index, so each must hold at
                    // least as many rows for this employee as dt_IR8E_MAIN, in matching order, or
                    // the index throws IndexOutOfRangeException.
                    for (int iEmployee = 0; iEmployee < _drIR8A.Length; iEmployee++)
                    {
                        #region <IR8A>
                        _strXmlBuild.Append("<IR8A>");
                        _strXmlBuild.Append("<DESIGNATION>" + EncodeXMLValue(_drIR8A[iEmployee]["OCCUPATION"].ToString().Trim()) + "</DESIGNATION>");
                        // ADRES is filled from the BANK_NAME column, and ADRES1 is always written
                        // empty.
                        _strXmlBuild.Append("<ADRES>" + EncodeXMLValue(_drIR8A[iEmployee]["BANK_NAME"].ToString().Trim()) + "</ADRES>"); //Bank Name
                        _strXmlBuild.Append("<ADRES1>");  _strXmlBuild.Append("</ADRES1>");
                        // ADRES2 is built only from the non-empty ADDR1 to ADDR3 parts, each
                        // passed through EncodeXMLValue before joining, so empty parts leave no
                        // double spaces. For example, ADDR1 "Blk 12", an empty ADDR2 and ADDR3
                        // "Clementi Rd" give "Blk 12 Clementi Rd". If ADDR3 is empty, the string
                        // ends with a trailing space.
                        string _strAddress1 = string.Empty;
                        if (!string.IsNullOrEmpty(_drIR8A[iEmployee]["ADDR1"].ToString().Trim()))
                            _strAddress1 = EncodeXMLValue(_drIR8A[iEmployee]["ADDR1"].ToString().Trim()) + " ";
                        if (!string.IsNullOrEmpty(_drIR8A[iEmployee]["ADDR2"].ToString().Trim()))
                            _strAddress1 = _strAddress1 + EncodeXMLValue(_drIR8A[iEmployee]["ADDR2"].ToString().Trim()) + " ";
                        if (!string.IsNullOrEmpty(_drIR8A[iEmployee]["ADDR3"].ToString().Trim()))
                            _strAddress1 = _strAddress1 + EncodeXMLValue(_drIR8A[iEmployee]["ADDR3"].ToString().Trim());
                        _strXmlBuild.Append("<ADRES2>" + _strAddress1 + "</ADRES2>");
                        // ADRES3 joins the country and postal code the same way. A country "SG"
                        // with postal "120012" gives "SG 120012", and a country with no postal
                        // code keeps a trailing space.
                        string _strAddress2 = string.Empty;
                        if (!string.IsNullOrEmpty(_drIR8A[iEmployee]["ADDRESS_COUNTRY"].ToString().Trim()))
                            _strAddress2 = EncodeXMLValue(_drIR8A[iEmployee]["ADDRESS_COUNTRY"].ToString().Trim()) + " ";
                        if (!string.IsNullOrEmpty(_drIR8A[iEmployee]["POSTAL_CODE"].ToString().Trim()))
                            _strAddress2 = _strAddress2 + EncodeXMLValue(_drIR8A[iEmployee]["POSTAL_CODE"].ToString().Trim());
                        _strXmlBuild.Append("<ADRES3>" + _strAddress2 + "</ADRES3>");
                        _strXmlBuild.Append("<ADRES4>"); _strXmlBuild.Append("</ADRES4>");
                        _strXmlBuild.Append("<MARITAL_STATUS>" + _drIR8A[iEmployee]["MARITAL_STATUS"].ToString().Trim() + "</MARITAL_STATUS>"); //Marital

                        string _strCommDT;
                        // A missing hire date is written as N/A rather than left empty, unlike the
                        // blank BirthDate above. A present date is parsed and reformatted as
                        // dd/MM/yyyy.
                        if (!string.IsNullOrEmpty(_drIR8A[iEmployee]["HIRED_DATE"].ToString()))
                            _strCommDT = Convert.ToDateTime(_drIR8A[iEmployee]["HIRED_DATE"].ToString().Trim()).ToString("dd/MM/yyyy");
                        else
                            _strCommDT = "N/A";

                        _strXmlBuild.Append("<COMM_DT>" + _strCommDT + "</COMM_DT>");

                        string _strCessDate;
                        // The cessation date is checked after trimming, so a whitespace-only value
                        // also counts as missing and produces N/A.
                        if (!string.IsNullOrEmpty(_drIR8A[iEmployee]["TERMINATION_DATE"].ToString().Trim()))
                            _strCessDate = Convert.ToDateTime(_drIR8A[iEmployee]["TERMINATION_DATE"].ToString().Trim()).ToString("dd/MM/yyyy");
                        else
                            _strCessDate = "N/A";

                        _strXmlBuild.Append("<CESS_DT>" + _strCessDate + "</CESS_DT>");
                        // Gross wage is rounded to zero decimals through
                        // CommonAdapter.RoundNumber, and Convert.ToDecimal on a DBNull GROSSWAGE
                        // throws InvalidCastException. BONUS is rounded the same way and then
                        // formatted with "00", which pads to at least two digits: a rounded bonus
                        // of 5 prints as 05 and 1250 stays 1250.
                        _strXmlBuild.Append("<GROSS_BETRAG>" + CommonAdapter.RoundNumber(Convert.ToDecimal(_drIncome[iEmployee]["GROSSWAGE"]), 0) + "</GROSS_BETRAG>");
                        _strXmlBuild.Append("<BONUS>" + CommonAdapter.RoundNumber(Convert.ToDecimal(_drIncome[iEmployee]["BONUS"]), 0).ToString("00") + "</BONUS>");
                        _strXmlBuild.Append("<SERV_REND_IN>"); _strXmlBuild.Append("</SERV_REND_IN>");   //Y/LEAVE THIS
                        // Each optional amount follows the same rule: an empty or DBNull column
                        // gives N/A, and otherwise the value is converted to decimal and passed to
                        // SetDecimal with 2. A column holding text that is not a number throws
                        // FormatException.
                        string _strDirectorFee = string.IsNullOrEmpty(_drIncome[iEmployee]["DIRECTORFEE"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["DIRECTORFEE"].ToString()), 2);
                        _strXmlBuild.Append("<DIRECTOR_FEE_BETRAG>" + _strDirectorFee + "</DIRECTOR_FEE_BETRAG>");
                        string _strCommission = string.IsNullOrEmpty(_drIncome[iEmployee]["COMMISSIONAMT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["COMMISSIONAMT"].ToString()), 2);
                        _strXmlBuild.Append("<COMMISSION_BETRAG>" + _strCommission + "</COMMISSION_BETRAG>");
                        string _strPension = string.IsNullOrEmpty(_drIncome[iEmployee]["PENSIONAMT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["PENSIONAMT"].ToString()), 2);
                        _strXmlBuild.Append("<PENSION>" + _strPension + "</PENSION>");
                        // TRANSAMT and OTHERAMT have no N/A branch, so a DBNull in either throws
                        // InvalidCastException from Convert.ToDecimal.
                        _strXmlBuild.Append("<ALLOW_TRANSPORT>" + SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["TRANSAMT"].ToString()), 2) + "</ALLOW_TRANSPORT>");
                        string _strEntertainment = string.IsNullOrEmpty(_drIncome[iEmployee]["ENTERAMT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["ENTERAMT"].ToString()), 2);
                        _strXmlBuild.Append("<ALLOW_ENTERTAINMENT>" + _strEntertainment + "</ALLOW_ENTERTAINMENT>");
                        _strXmlBuild.Append("<ALLOW_OTHERS>" + SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["OTHERAMT"].ToString()), 2) + "</ALLOW_OTHERS>");
                        // The allowance total adds transport, entertainment and other amounts
                        // directly, so all three columns must hold numbers for this line to
                        // succeed, even when ENTERAMT is allowed to print N/A above. For example,
                        // 120 + 50.5 + 0 gives 170.5, which is then passed to SetDecimal with 2.
                        decimal dAllowTotal = Convert.ToDecimal(_drIncome[iEmployee]["TRANSAMT"]) + Convert.ToDecimal(_drIncome[iEmployee]["ENTERAMT"]) + Convert.ToDecimal(_drIncome[iEmployee]["OTHERAMT"]);

                        _strXmlBuild.Append("<ALLOW_TOTAL>" + SetDecimal(dAllowTotal, 2) + "</ALLOW_TOTAL>");
                        // GRATUITY_BETRAG is filled from EX_GRATIA_AMT, the same column that later
                        // feeds EX_GRAT_BETRAG, while GRAT_BETRAG further down reads GRATUITY_AMT.
                        string _strGratuity = string.IsNullOrEmpty(_drIncome[iEmployee]["EX_GRATIA_AMT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["EX_GRATIA_AMT"].ToString()), 2);
                        _strXmlBuild.Append("<GRATUITY_BETRAG>" + _strGratuity + "</GRATUITY_BETRAG>");
                        _strXmlBuild.Append("<BENEFITS_FUND_NAME>" + EncodeXMLValue(_drIncome[iEmployee]["FUND_DESC"].ToString().Trim()) + "</BENEFITS_FUND_NAME>");
                        // BENEFITS_BETRAG reads ACCRUED_2 and BENEFITS_BETRAG_92 reads ACCRUED_1,
                        // so the column numbers run opposite to the element order.
                        string _strBenefits_betrag = string.IsNullOrEmpty(_drIncome[iEmployee]["ACCRUED_2"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["ACCRUED_2"].ToString()), 2);
                        _strXmlBuild.Append("<BENEFITS_BETRAG>" + _strBenefits_betrag + "</BENEFITS_BETRAG>");
                        string _strBenefits_betrag92 = string.IsNullOrEmpty(_drIncome[iEmployee]["ACCRUED_1"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["ACCRUED_1"].ToString()), 2);
                        _strXmlBuild.Append("<BENEFITS_BETRAG_92>" + _strBenefits_betrag92 + "</BENEFITS_BETRAG_92>");
                        string _strcontr_outside_sgp = string.IsNullOrEmpty(_drIncome[iEmployee]["FUND_PAID_EMPLOYER"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["FUND_PAID_EMPLOYER"].ToString()), 2);
                        _strXmlBuild.Append("<CONTR_OUTSIDE_SGP>" + _strcontr_outside_sgp + "</CONTR_OUTSIDE_SGP>");
                        string _strexcess_vol_contr = string.IsNullOrEmpty(_drIncome[iEmployee]["EREXCESSVOL"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["EREXCESSVOL"].ToString()), 2);
                        _strXmlBuild.Append("<EXCESS_VOL_CONTR>" + _strexcess_vol_contr + "</EXCESS_VOL_CONTR>");//EREXCESSVOL
                        // SHARE_GAINS has no N/A branch, so PROFIT must hold a number.
                        _strXmlBuild.Append("<SHARE_GAINS>" + SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["PROFIT"].ToString()), 2) + "</SHARE_GAINS>");
                        _strXmlBuild.Append("<BENEFITS_IN_KIND>"); _strXmlBuild.Append("</BENEFITS_IN_KIND>");   //Y/LEAVE THIS
                        // TOTAL_INCOME is TOTAL_D rounded to zero decimals, like GROSS_BETRAG;
                        // this code does not compute it from the amounts above.
                        _strXmlBuild.Append("<TOTAL_INCOME>" + CommonAdapter.RoundNumber(Convert.ToDecimal(_drIncome[iEmployee]["TOTAL_D"]), 0) + "</TOTAL_INCOME>");

                        // COMP_FUND_NAME is the same item.sFilterBy value for every employee.
                        // COMP_CPF_BETRAG requires EECONTRIBUTE to hold a number.
                        _strXmlBuild.Append("<COMP_FUND_NAME>" + item.sFilterBy + "</COMP_FUND_NAME>");
                        _strXmlBuild.Append("<COMP_CPF_BETRAG>" + SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["EECONTRIBUTE"].ToString()), 2) + "</COMP_CPF_BETRAG>");
                        // Donation amounts come from dt_Deduct at the same index as the income
                        // row: FUND1 goes to DONATIONS_BETRAG and FUND2 to DONATIONS_MB.
                        string _strDonations_betrag = string.IsNullOrEmpty(_drFunds[iEmployee]["FUND1"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drFunds[iEmployee]["FUND1"].ToString()), 2);
                        _strXmlBuild.Append("<DONATIONS_BETRAG>" + _strDonations_betrag + "</DONATIONS_BETRAG>");
                        string _strDonations_mb = string.IsNullOrEmpty(_drFunds[iEmployee]["FUND2"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drFunds[iEmployee]["FUND2"].ToString()), 2);
                        _strXmlBuild.Append("<DONATIONS_MB>" + _strDonations_mb + "</DONATIONS_MB>");

                        string _strdeduction_lip = string.IsNullOrEmpty(_drIncome[iEmployee]["LIPD"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["LIPD"].ToString()), 2);
                        _strXmlBuild.Append("<DEDUCTION_LIP>" + _strdeduction_lip + "</DEDUCTION_LIP>");
                        string _strgrat_betrag = string.IsNullOrEmpty(_drIncome[iEmployee]["GRATUITY_AMT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["GRATUITY_AMT"].ToString()), 2);
                        _strXmlBuild.Append("<GRAT_BETRAG>" + _strgrat_betrag + "</GRAT_BETRAG>");
                        string _strloss_off_betrag = string.IsNullOrEmpty(_drIncome[iEmployee]["COMPENSATION_AMT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["COMPENSATION_AMT"].ToString()), 2);
                        _strXmlBuild.Append("<LOSS_OFF_BETRAG>" + _strloss_off_betrag + "</LOSS_OFF_BETRAG>");
                        // LOSS_OFF_IN is No only when NOTICEPAY_AMT's text is exactly "0". Any
                        // other text, including "0.00" or an empty DBNull, gives Yes, because this
                        // is a string comparison and not a numeric one.
                        string _strloss_off_in = _drIncome[iEmployee]["NOTICEPAY_AMT"].ToString() == "0" ? "No" : "Yes";
                        _strXmlBuild.Append("<LOSS_OFF_IN>" + _strloss_off_in + "</LOSS_OFF_IN>");
                        string _strloss_off_appr;
                        // A missing retrenchment approval date leaves LOSS_OFF_APPR empty, while a
                        // present one is reformatted as dd/MM/yyyy.
                        if (!string.IsNullOrEmpty(_drIncome[iEmployee]["RETRENCH_APPR_DATE"].ToString()))
                            _strloss_off_appr = Convert.ToDateTime(_drIncome[iEmployee]["RETRENCH_APPR_DATE"].ToString().Trim()).ToString("dd/MM/yyyy");
                        else
                            _strloss_off_appr = "";
                        _strXmlBuild.Append("<LOSS_OFF_APPR>" + _strloss_off_appr + "</LOSS_OFF_APPR>");
                        // The notice-pay total adds gratuity, notice pay, ex gratia and other
                        // amounts. For example, 1000 + 500 + 0 + 200 gives 1700. The sum is
                        // computed for every row, so all four columns must be numeric even when
                        // the result is not written.
                        decimal _dNotice = Convert.ToDecimal(_drIncome[iEmployee]["GRATUITY_AMT"].ToString())
                            + Convert.ToDecimal(_drIncome[iEmployee]["NOTICEPAY_AMT"].ToString())
                            + Convert.ToDecimal(_drIncome[iEmployee]["EX_GRATIA_AMT"].ToString())
                            + Convert.ToDecimal(_drIncome[iEmployee]["OTHERS_AMT"].ToString());
                        // The summed amount is written only when RETRENCH_APPROVED is non-empty;
                        // otherwise NOTICE_PAY_BETRAG is N/A regardless of the amounts.
                        string _strnotice_pay_betrag = string.IsNullOrEmpty(_drIncome[iEmployee]["RETRENCH_APPROVED"].ToString()) ? "N/A" : SetDecimal(_dNotice, 2);
                        _strXmlBuild.Append("<NOTICE_PAY_BETRAG>" + _strnotice_pay_betrag + "</NOTICE_PAY_BETRAG>");
                        string _strexgrat_betrag = string.IsNullOrEmpty(_drIncome[iEmployee]["EX_GRATIA_AMT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["EX_GRATIA_AMT"].ToString()), 2);
                        _strXmlBuild.Append("<EX_GRAT_BETRAG>" + _strexgrat_betrag + "</EX_GRAT_BETRAG>");
                        string _strothers_betrag = string.IsNullOrEmpty(_drIncome[iEmployee]["OTHERS_AMT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["OTHERS_AMT"].ToString()), 2);
                        _strXmlBuild.Append("<OTHERS_BETRAG>" + _strothers_betrag + "</OTHERS_BETRAG>");
                        // The lump-sum description falls back to N/A before encoding, so
                        // EncodeXMLValue always receives either the trimmed text or N/A.
                        string _strgrat_pay_resfrom = string.IsNullOrEmpty(_drIncome[iEmployee]["LUMPSUM_DESC1"].ToString()) ? "N/A" : _drIncome[iEmployee]["LUMPSUM_DESC1"].ToString().Trim();
                        _strXmlBuild.Append("<GRAT_PAY_RES_TEXT>" + EncodeXMLValue(_strgrat_pay_resfrom) + "</GRAT_PAY_RES_TEXT>");
                        // SERVICE_LENGTH is written exactly as the column's ToString gives it,
                        // without trimming or formatting.
                        _strXmlBuild.Append("<LEN_OF_SERVICE>" + _drIncome[iEmployee]["SERVICE_LENGTH"].ToString() + "</LEN_OF_SERVICE>");
                        // BONUS_DECL_ON is item.sYear, the same for every employee.
                        _strXmlBuild.Append("<BONUS_DECL_ON>" + item.sYear + "</BONUS_DECL_ON>");
                        string _strdir_fee_app_on;
                        if (!string.IsNullOrEmpty(_drIncome[iEmployee]["DIRECTOR_APPROVAL"].ToString()))
                            _strdir_fee_app_on = Convert.ToDateTime(_drIncome[iEmployee]["DIRECTOR_APPROVAL"].ToString().Trim()).ToString("dd/MM/yyyy");
                        else
                            _strdir_fee_app_on = "";
                        _strXmlBuild.Append("<DIR_FEE_APP_ON>" + _strdir_fee_app_on + "</DIR_FEE_APP_ON>");
                        string _strcom_from;
                        if (!string.IsNullOrEmpty(_drIncome[iEmployee]["COMMISSION_FROM"].ToString()))
                            _strcom_from = Convert.ToDateTime(_drIncome[iEmployee]["COMMISSION_FROM"].ToString().Trim()).ToString("dd/MM/yyyy");
                        else
                            _strcom_from = "";
                        _strXmlBuild.Append("<COMMISSION_FROM>" + _strcom_from + "</COMMISSION_FROM>");
                        string _strcom_to;
                        if (!string.IsNullOrEmpty(_drIncome[iEmployee]["COMMISSION_TO"].ToString()))
                            _strcom_to = Convert.ToDateTime(_drIncome[iEmployee]["COMMISSION_TO"].ToString().Trim()).ToString("dd/MM/yyyy");
                        else
                            _strcom_to = "";
                        _strXmlBuild.Append("<COMMISSION_TO>" + _strcom_to + "</COMMISSION_TO>");
                        // Exactly one of the two commission markers is X: a trimmed COMM_PAYMENT
                        // of M marks monthly, and any other value, including empty, marks
                        // one-time. The other marker is N/A.
                        string _strcomm_monthly = drParam["COMM_PAYMENT"].ToString().Trim() == "M" ? "X" : "N/A";
                        _strXmlBuild.Append("<COMMISSION_MONTHLY>" + _strcomm_monthly + "</COMMISSION_MONTHLY>");
                        string _strcomm_ot = drParam["COMM_PAYMENT"].ToString().Trim() != "M" ? "X" : "N/A";
                        _strXmlBuild.Append("<COMMISSION_ONE_TIME>" + _strcomm_ot + "</COMMISSION_ONE_TIME>");
                        // FUNDCHECK decides which fund marker gets X: CPF sets COMP_CPF_MARKER and
                        // DPF sets APPROV_MARKER. Any other value leaves both empty, and no value
                        // can set both.
                        string _strCompCpfMarker = _drIncome[iEmployee]["FUNDCHECK"].ToString().Trim() == "CPF" ? "X" : "";
                        string _strApprovmarker = _drIncome[iEmployee]["FUNDCHECK"].ToString().Trim() == "DPF" ? "X" : "";
                        _strXmlBuild.Append("<COMP_CPF_MARKER>" + _strCompCpfMarker + "</COMP_CPF_MARKER>");
                        _strXmlBuild.Append("<APPROV_MARKER>" + _strApprovmarker + "</APPROV_MARKER>");
                        // The six donation-fund markers are tested against one dt_Deduct FUND
                        // value, so at most one of them is X. A FUND value outside COMC, SINDA,
                        // CDAC, EUCF, OTHER and MOSQ leaves all six empty.
                        string _strChestMarker = _drFunds[iEmployee]["FUND"].ToString().Trim() == "COMC" ? "X" : "";
                        string _strSindaMarker = _drFunds[iEmployee]["FUND"].ToString().Trim() == "SINDA" ? "X" : "";
                        string _strCdacMarker = _drFunds[iEmployee]["FUND"].ToString().Trim() == "CDAC" ? "X" : "";
                        string _strEcfMarker = _drFunds[iEmployee]["FUND"].ToString().Trim() == "EUCF" ? "X" : "";
                        string _strOtherMarker = _drFunds[iEmployee]["FUND"].ToString().Trim() == "OTHER" ? "X" : "";
                        string _strYmfMarker = _drFunds[iEmployee]["FUND"].ToString().Trim() == "MOSQ" ? "X" : "";
                        _strXmlBuild.Append("<CHEST>" + _strChestMarker + "</CHEST>");
                        _strXmlBuild.Append("<SINDA>" + _strSindaMarker + "</SINDA>");
                        _strXmlBuild.Append("<CDAC>" + _strCdacMarker + "</CDAC>");
                        _strXmlBuild.Append("<ECF>" + _strEcfMarker + "</ECF>");
                        _strXmlBuild.Append("<Other>" + _strOtherMarker + "</Other>");
                        _strXmlBuild.Append("<YMF>" + _strYmfMarker + "</YMF>");
                        _strXmlBuild.Append("<TAX_INDICATOR>" + _drIncome[iEmployee]["INCOME_TAX"].ToString().Trim() + "</TAX_INDICATOR>");
                        // The tax-borne amounts are treated as missing after trimming, so a blank
                        // string also gives N/A. INC_BORNE_ER goes to TAX_BETRAGE2 and
                        // INC_BORNE_EE to TAX_BETRAGE3.
                        string _strcompany_Borne_betrag = string.IsNullOrEmpty(_drIncome[iEmployee]["INC_BORNE_ER"].ToString().Trim()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["INC_BORNE_ER"].ToString()), 2);
                        _strXmlBuild.Append("<TAX_BETRAGE2>" + _strcompany_Borne_betrag + "</TAX_BETRAGE2>");
                        string _strEmp_Borne_betrag = string.IsNullOrEmpty(_drIncome[iEmployee]["INC_BORNE_EE"].ToString().Trim()) ? "N/A" : SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["INC_BORNE_EE"].ToString()), 2);
                        _strXmlBuild.Append("<TAX_BETRAGE3>" + _strEmp_Borne_betrag + "</TAX_BETRAGE3>");
                        // P25SOP_TEXT and REMISSION come from dt_XML_OTHERS at the same index,
                        // using EXEMPT_IND_DESC and EXEMPT_IND respectively.
                        string _strP25SOP = string.IsNullOrEmpty(_drOthers[iEmployee]["EXEMPT_IND_DESC"].ToString().Trim()) ? "N/A" : _drOthers[iEmployee]["EXEMPT_IND_DESC"].ToString().Trim();
                        _strXmlBuild.Append("<P25SOP_TEXT>" + EncodeXMLValue(_strP25SOP) + "</P25SOP_TEXT>");
                        _strXmlBuild.Append("<IR8A_FORM>" + item.iIrasYear + "</IR8A_FORM>");
                        string _strConcession = string.IsNullOrEmpty(_drIncome[iEmployee]["REMARK"].ToString().Trim()) ? "N/A" : _drIncome[iEmployee]["REMARK"].ToString().Trim();
                        _strXmlBuild.Append("<CONCESSION_NAME>" + EncodeXMLValue(_strConcession) + "</CONCESSION_NAME>");
                        // An empty CONTRIBUTE_AMOUNT writes N/A; otherwise the amount is formatted
                        // through SetDecimal with 2.
                        if (string.IsNullOrEmpty(_drIncome[iEmployee]["CONTRIBUTE_AMOUNT"].ToString()))
                            _strXmlBuild.Append("<CONCESSION_AMT>N/A</CONCESSION_AMT>");
                        else
                            _strXmlBuild.Append("<CONCESSION_AMT>" + SetDecimal(Convert.ToDecimal(_drIncome[iEmployee]["CONTRIBUTE_AMOUNT"].ToString()), 2) + "</CONCESSION_AMT>");
                        // MANDATORY_FLAG and CLAIM_FLAG copy IS_MANDATORY and IS_CHARGED trimmed
                        // as they are, so the flag values depend on what the table stores.
                        _strXmlBuild.Append("<MANDATORY_FLAG>" + _drIncome[iEmployee]["IS_MANDATORY"].ToString().Trim() + "</MANDATORY_FLAG>");
                        _strXmlBuild.Append("<CLAIM_FLAG>" + _drIncome[iEmployee]["IS_CHARGED"].ToString().Trim() + "</CLAIM_FLAG>");
                        string _strRemission = string.IsNullOrEmpty(_drOthers[iEmployee]["EXEMPT_IND"].ToString()) ? "N/A" : _drOthers[iEmployee]["EXEMPT_IND"].ToString().Trim();
                        _strXmlBuild.Append("<REMISSION>" + _strRemission + "</REMISSION>");
                        // EXMPT_INCOME takes OVERSEAPOSTING as raw text, untrimmed and
                        // unformatted, or N/A when empty.
                        string _strBalance = string.IsNullOrEmpty(_drIncome[iEmployee]["OVERSEAPOSTING"].ToString()) ? "N/A" : _drIncome[iEmployee]["OVERSEAPOSTING"].ToString();
                        _strXmlBuild.Append("<EXMPT_INCOME>" + _strBalance + "</EXMPT_INCOME>");

                        // GLOBAL_ID is always written empty in both IR8A paths.
                        _strXmlBuild.Append("<GLOBAL_ID>");
                        _strXmlBuild.Append("</GLOBAL_ID>");
                        _strXmlBuild.Append("</IR8A>");
                        #endregion
                    }
                }
                else
                {
                    // Without IR8A rows, one IR8A block is still written with the same element
                    // sequence. Fields are empty or N/A, following the same choice as the filled
                    // path for most fields, so the element layout is the same either way.
                    _strXmlBuild.Append("<IR8A>");
                    _strXmlBuild.Append("<DESIGNATION>"); _strXmlBuild.Append("</DESIGNATION>");
                    _strXmlBuild.Append("<ADRES>"); _strXmlBuild.Append("</ADRES>");
                    _strXmlBuild.Append("<ADRES1>"); _strXmlBuild.Append("</ADRES1>");
                    _strXmlBuild.Append("<ADRES2>"); _strXmlBuild.Append("</ADRES2>");
                    _strXmlBuild.Append("<ADRES3>"); _strXmlBuild.Append("</ADRES3>");
                    _strXmlBuild.Append("<ADRES4>"); _strXmlBuild.Append("</ADRES4>");
                    _strXmlBuild.Append("<MARITAL_STATUS>"); _strXmlBuild.Append("</MARITAL_STATUS>");
                    _strXmlBuild.Append("<COMM_DT>N/A</COMM_DT>");
                    _strXmlBuild.Append("<CESS_DT>N/A</CESS_DT>");
                    _strXmlBuild.Append("<GROSS_BETRAG>"); _strXmlBuild.Append("</GROSS_BETRAG>");
                    _strXmlBuild.Append("<BONUS>"); _strXmlBuild.Append("</BONUS>");
                    _strXmlBuild.Append("<SERV_REND_IN>"); _strXmlBuild.Append("</SERV_REND_IN>");
                    _strXmlBuild.Append("<DIRECTOR_FEE_BETRAG>N/A</DIRECTOR_FEE_BETRAG>");
                    _strXmlBuild.Append("<COMMMISSION_BETRAG>N/A</COMMMISSION_BETRAG>");
                    _strXmlBuild.Append("<PENSION>N/A</PENSION>");
                    _strXmlBuild.Append("<ALLOW_TRANSPORT>N/A</ALLOW_TRANSPORT>");
                    _strXmlBuild.Append("<ALLOW_ENTERTAINMENT>N/A</ALLOW_ENTERTAINMENT>");
                    _strXmlBuild.Append("<ALLOW_OTHERS>"); _strXmlBuild.Append("</ALLOW_OTHERS>");
                    _strXmlBuild.Append("<ALLOW_TOTAL>"); _strXmlBuild.Append("</ALLOW_TOTAL>");
                    _strXmlBuild.Append("<GRATUITY_BETRAG>N/A</GRATUITY_BETRAG>");
                    _strXmlBuild.Append("<BENEFITS_FUND_NAME>N/A</BENEFITS_FUND_NAME>");
                    _strXmlBuild.Append("<BENEFITS_BETRAG>N/A</BENEFITS_BETRAG>");
                    _strXmlBuild.Append("<BENEFITS_BETRAG_92>N/A</BENEFITS_BETRAG_92>");
                    _strXmlBuild.Append("<CONTR_OUTSIDE_SGP>N/A</CONTR_OUTSIDE_SGP>");
                    _strXmlBuild.Append("<EXCESS_VOL_CONTR>N/A</EXCESS_VOL_CONTR>");
                    _strXmlBuild.Append("<SHARE_GAINS>"); _strXmlBuild.Append("</SHARE_GAINS>");
                    _strXmlBuild.Append("<BENEFITS_IN_KIND>"); _strXmlBuild.Append("</BENEFITS_IN_KIND>");   //Y/LEAVE THIS
                    _strXmlBuild.Append("<TOTAL_INCOME>"); _strXmlBuild.Append("</TOTAL_INCOME>");
                    _strXmlBuild.Append("<COMP_FUND_NAME>"); _strXmlBuild.Append("</COMP_FUND_NAME>");
                    _strXmlBuild.Append("<COMP_CPF_BETRAG>"); _strXmlBuild.Append("</COMP_CPF_BETRAG>");
                    _strXmlBuild.Append("<DONATIONS_BETRAG>N/A</DONATIONS_BETRAG>");
                    _strXmlBuild.Append("<DONATIONS_MB>N/A</DONATIONS_MB>");
                    _strXmlBuild.Append("<DEDUCTION_LIP>N/A</DEDUCTION_LIP>");
                    _strXmlBuild.Append("<GRAT_BETRAG>N/A</GRAT_BETRAG>");
                    _strXmlBuild.Append("<LOSS_OFF_BETRAG>N/A</LOSS_OFF_BETRAG>");
                    _strXmlBuild.Append("<LOSS_OFF_IN>"); _strXmlBuild.Append("</LOSS_OFF_IN>");
                    _strXmlBuild.Append("<LOSS_OFF_APPR>"); _strXmlBuild.Append("</LOSS_OFF_APPR>");
                    _strXmlBuild.Append("<NOTICE_PAY_BETRAG>N/A</NOTICE_PAY_BETRAG>");
                    _strXmlBuild.Append("<EX_GRAT_BETRAG>N/A</EX_GRAT_BETRAG>");
                    _strXmlBuild.Append("<OTHERS_BETRAG>N/A</OTHERS_BETRAG>");
                    _strXmlBuild.Append("<GRAT_PAY_RES_TEXT>N/A</GRAT_PAY_RES_TEXT>");
                    _strXmlBuild.Append("<LEN_OF_SERVICE>N/A</LEN_OF_SERVICE>");
                    _strXmlBuild.Append("<BONUS_DECL_ON>"); _strXmlBuild.Append("</BONUS_DECL_ON>");
                    _strXmlBuild.Append("<DIR_FEE_APP_ON>"); _strXmlBuild.Append("</DIR_FEE_APP_ON>");
                    _strXmlBuild.Append("<COMMISSION_FROM>"); _strXmlBuild.Append("</COMMISSION_FROM>");
                    _strXmlBuild.Append("<COMMISSION_TO>"); _strXmlBuild.Append("</COMMISSION_TO>");
                    _strXmlBuild.Append("<COMMISSION_MONTHLY>N/A</COMMISSION_MONTHLY>");
                    _strXmlBuild.Append("<COMMISSION_ONE_TIME>N/A</COMMISSION_ONE_TIME>");
                    _strXmlBuild.Append("<COMP_CPF_MARKER>"); _strXmlBuild.Append("</COMP_CPF_MARKER>");
                    _strXmlBuild.Append("<APPROV_MARKER>"); _strXmlBuild.Append("</APPROV_MARKER>");
                    _strXmlBuild.Append("<CHEST>"); _strXmlBuild.Append("</CHEST>");
                    _strXmlBuild.Append("<SINDA>"); _strXmlBuild.Append("</SINDA>");
                    _strXmlBuild.Append("<CDAC>"); _strXmlBuild.Append("</CDAC>");
                    _strXmlBuild.Append("<ECF>"); _strXmlBuild.Append("</ECF>");
                    _strXmlBuild.Append("<Other>"); _strXmlBuild.Append("</Other>");
                    _strXmlBuild.Append("<YMF>"); _strXmlBuild.Append("</YMF>");
                    _strXmlBuild.Append("<TAX_INDICATOR>"); _strXmlBuild.Append("</TAX_INDICATOR>");
                    _strXmlBuild.Append("<TAX_BETRAGE2>N/A</TAX_BETRAGE2>");
                    _strXmlBuild.Append("<TAX_BETRAGE3>N/A</TAX_BETRAGE3>");
                    _strXmlBuild.Append("<P25SOP_TEXT>N/A</P25SOP_TEXT>");
                    _strXmlBuild.Append("<IR8A_FORM>"); _strXmlBuild.Append("</IR8A_FORM>");
                    _strXmlBuild.Append("<CONCESSION_NAME>N/A</CONCESSION_NAME>");
                    _strXmlBuild.Append("<CONCESSION_AMT>N/A</CONCESSION_AMT>");
                    _strXmlBuild.Append("<MANDATORY_FLAG>"); _strXmlBuild.Append("</MANDATORY_FLAG>");
                    _strXmlBuild.Append("<CLAIM_FLAG>"); _strXmlBuild.Append("</CLAIM_FLAG>");
                    _strXmlBuild.Append("<REMISSION>N/A</REMISSION>");
                    _strXmlBuild.Append("<EXMPT_INCOME>N/A</EXMPT_INCOME>");

                    _strXmlBuild.Append("<GLOBAL_ID>");
                    _strXmlBuild.Append("</GLOBAL_ID>");
                    _strXmlBuild.Append("</IR8A>");
                }

                // Appendix A rows come from dt_APPENDIX8A. Each matching row produces its own
                // AppendixA element, and an employee with no rows gets one placeholder block in
                // the else branch.
                DataRow[] drAPPENDIX8A = dsResult.Tables["dt_APPENDIX8A"].Select("EMP_NO='" + drEmployee["EMP_NO"].ToString().Trim() + "'");
                if (drAPPENDIX8A.Length > 0)
                {
                    for (int iEmployee = 0; iEmployee < drAPPENDIX8A.Length; iEmployee++)
                    {
                        #region <AppendixA>
                        _strXmlBuild.Append("<AppendixA>");

                        // The appendix address always joins ADDR1, ADDR2, ADDR3 and POSTAL with
                        // spaces, empty parts included, and the whole string is encoded once after
                        // joining.
                        string _strAddress4 = drAPPENDIX8A[iEmployee]["ADDR1"].ToString().Trim() + " " + drAPPENDIX8A[iEmployee]["ADDR2"].ToString().Trim() + " " + drAPPENDIX8A[iEmployee]["ADDR3"].ToString().Trim() + " " + drAPPENDIX8A[iEmployee]["POSTAL"].ToString().Trim();
                        _strXmlBuild.Append("<APDX_ADRES>" + EncodeXMLValue(_strAddress4) + "</APDX_ADRES>");
                        // The occupation period is written as from-date, a hyphen, then to-date.
                        // For example, "01/01/2023-30/06/2023". When both dates are missing, the
                        // element holds just "-".
                        string _strOccp_From;
                        if (!string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["OCCP_FROM"].ToString()))
                            _strOccp_From = Convert.ToDateTime(drAPPENDIX8A[iEmployee]["OCCP_FROM"].ToString().Trim()).ToString("dd/MM/yyyy");
                        else
                            _strOccp_From = "";
                        string _strOccp_To;
                        if (!string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["OCCP_TO"].ToString()))
                            _strOccp_To = Convert.ToDateTime(drAPPENDIX8A[iEmployee]["OCCP_TO"].ToString().Trim()).ToString("dd/MM/yyyy");
                        else
                            _strOccp_To = "";
                        _strXmlBuild.Append("<APDX_ADR_PERIOD>" + _strOccp_From + "-" + _strOccp_To + "</APDX_ADR_PERIOD>");//Addre3 period
                        _strXmlBuild.Append("<APDX_NO_OF_DAYS>" + drAPPENDIX8A[iEmployee]["NO_OF_DAY"].ToString().Trim() + "</APDX_NO_OF_DAYS>");//no of days address3 period
                        // FURNITURE_RENT, AV_RENT_EMPLOYEE and NO_OF_EMP_SHARE each print N/A when
                        // empty; otherwise they pass through SetDecimal with 2 decimals, including
                        // the sharing count.
                        string _strFurnitureRent = string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["FURNITURE_RENT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["FURNITURE_RENT"].ToString()), 2);
                        _strXmlBuild.Append("<APDX_BETRAGA0>" + _strFurnitureRent + "</APDX_BETRAGA0>");
                        string _strAvRentEe = string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["AV_RENT_EMPLOYEE"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["AV_RENT_EMPLOYEE"].ToString()), 2);
                        _strXmlBuild.Append("<APDX_BETRAGA1>" + _strAvRentEe + "</APDX_BETRAGA1>");//AVR_EMPLOYEE
                        string _strNoOfEmpShare = string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["NO_OF_EMP_SHARE"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["NO_OF_EMP_SHARE"].ToString()), 2);
                        _strXmlBuild.Append("<APDX_BETRAGAP>" + _strNoOfEmpShare + "</APDX_BETRAGAP>");//no of emp sharing
                        string _strAvRentEr;
                        if (!string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["AV_RENT_EMPLOYER"].ToString()))
                            _strAvRentEr = SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["AV_RENT_EMPLOYER"].ToString()), 2);// this is total comm payment for 1 property (address), EC: 100% = 100, 50% = 50 
                        // APDX_BETRAGS1 takes AV_RENT_EMPLOYER trimmed as stored, with no decimal
                        // formatting and no N/A fallback, so an empty value leaves the element
                        // empty.
                        _strXmlBuild.Append("<APDX_BETRAGS1>" + drAPPENDIX8A[iEmployee]["AV_RENT_EMPLOYER"].ToString().Trim() + "</APDX_BETRAGS1>");//AVR_EMPLOYER
                        // These elements and the matching ones further down are fixed to N/A for
                        // every appendix row and are not read from the table.
                        _strXmlBuild.Append("<APDX_BETRAGA3>N/A</APDX_BETRAGA3>");//AV_COMPANY
                        _strXmlBuild.Append("<APDX_BETNUMA3>N/A</APDX_BETNUMA3>");//AV_COMPANY_PERIOD
                        _strXmlBuild.Append("<APDX_BETRAGA4>N/A</APDX_BETRAGA4>");// AV_COMPANY_CONSUME
                        _strXmlBuild.Append("<APDX_BETNUMA4>N/A</APDX_BETNUMA4>");//AV_CONSUMABLE
                        // Employer rent, furniture value and furniture rent are added for
                        // APDX_BETRAGS2. For example, 1200 + 300 + 100 gives 1600. Each column is
                        // trimmed and converted directly, so an empty or DBNull value throws
                        // FormatException.
                        decimal _dFurnValuePlusFurnRent = Convert.ToDecimal(drAPPENDIX8A[iEmployee]["AV_RENT_EMPLOYER"].ToString().Trim())
                            + Convert.ToDecimal(drAPPENDIX8A[iEmployee]["FURNITURE_VALUE"].ToString().Trim())
                            + Convert.ToDecimal(drAPPENDIX8A[iEmployee]["FURNITURE_RENT"].ToString().Trim());
                        // SetDecimal is called twice on the same total, once for the emptiness
                        // test and once for the written text; N/A is written only if it returns an
                        // empty string.
                        _strXmlBuild.Append("<APDX_BETRAGS2>" + (string.IsNullOrEmpty(SetDecimal(_dFurnValuePlusFurnRent, 2)) ? "N/A" : SetDecimal(_dFurnValuePlusFurnRent, 2)) + "</APDX_BETRAGS2>");//apdx_ charge rate
                        _strXmlBuild.Append("<APDX_BETRAGA5>N/A</APDX_BETRAGA5>");//APN_EMPLOYEE
                        _strXmlBuild.Append("<APDX_BETNUMA5>N/A</APDX_BETNUMA5>");//APN_EMPLOYEE_PERIOD
                        _strXmlBuild.Append("<APDX_BETRAGA6>N/A</APDX_BETRAGA6>");//APN_COMPANY_OWNER
                        _strXmlBuild.Append("<APDX_BETNUMA6>N/A</APDX_BETNUMA6>");//APN_COMPANY_OWNER_PERIOD
                        _strXmlBuild.Append("<APDX_BETRAGA7>N/A</APDX_BETRAGA7>");//APN_COMPANY
                        _strXmlBuild.Append("<APDX_BETNUMA7>N/A</APDX_BETNUMA7>");//APN_COMPANY_PERIOD
                        // APDX_BETRAGS3 adds the values of columns G, H and I. For example, 80 +
                        // 20 + 15 gives 115. All three must be numeric because they are converted
                        // without an emptiness check, though their separate elements further down
                        // fall back to N/A.
                        decimal _dElectichotwater = Convert.ToDecimal(drAPPENDIX8A[iEmployee]["G"].ToString().Trim())
                            + Convert.ToDecimal(drAPPENDIX8A[iEmployee]["H"].ToString().Trim())
                            + Convert.ToDecimal(drAPPENDIX8A[iEmployee]["I"].ToString().Trim());
                        _strXmlBuild.Append("<APDX_BETRAGS3>" + (string.IsNullOrEmpty(SetDecimal(_dElectichotwater, 2)) ? "N/A" : SetDecimal(_dElectichotwater, 2)) + "</APDX_BETRAGS3>");//al_electrichotwater
                        _strXmlBuild.Append("<APDX_BETRAGA8>N/A</APDX_BETRAGA8>");//APE_EMPLOYEE
                        _strXmlBuild.Append("<APDX_BETNUMA8>N/A</APDX_BETNUMA8>");//APE_EMPLOYEE_PERIOD
                        _strXmlBuild.Append("<APDX_BETRAGA9>N/A</APDX_BETRAGA9>");//APE_COMPANY_OWNER
                        _strXmlBuild.Append("<APDX_BETNUMA9>N/A</APDX_BETNUMA9>");//APE_COMPANY_OWNER_PERIOD
                        _strXmlBuild.Append("<APDX_BETRAGB0>N/A</APDX_BETRAGB0>");//APE_COMPANY_OFFICER
                        _strXmlBuild.Append("<APDX_BETNUMB0>N/A</APDX_BETNUMB0>");//APE_COMPANY_OFFICER_PERIOD
                        _strXmlBuild.Append("<APDX_BETRAGB1>N/A</APDX_BETRAGB1>");//APE_COMPANY
                        _strXmlBuild.Append("<APDX_BETNUMB1>N/A</APDX_BETNUMB1>");//APE_COMPANY_PERIOD
                        // HOTEL_ACCOMMODATION and HOTEL_AMT are written as trimmed raw text,
                        // without SetDecimal, or N/A when empty.
                        string _strHotelAccommodation = string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["HOTEL_ACCOMMODATION"].ToString()) ? "N/A" : drAPPENDIX8A[iEmployee]["HOTEL_ACCOMMODATION"].ToString().Trim();
                        _strXmlBuild.Append("<APDX_BETRAGS4>" + _strHotelAccommodation + "</APDX_BETRAGS4>");//hotel_accomodation,
                        _strXmlBuild.Append("<APDX_BETRAGB2>N/A</APDX_BETRAGB2>");//APH_EMPLOYEE
                        _strXmlBuild.Append("<APDX_BETNUMB2>N/A</APDX_BETNUMB2>");//APH_EMPLOYEE_PERIOD
                        _strXmlBuild.Append("<APDX_BETRAGB3>N/A</APDX_BETRAGB3>");//APH_COMPANY_OWNER
                        _strXmlBuild.Append("<APDX_BETNUMB3>N/A</APDX_BETNUMB3>");//APH_COMPANY_OWNER_PERIOD
                        _strXmlBuild.Append("<APDX_BETRAGB4>N/A</APDX_BETRAGB4>");//APH_COMPANY_OFFICER
                        _strXmlBuild.Append("<APDX_BETNUMB4>N/A</APDX_BETNUMB4>");//APH_COMPANY_OFFICER_PERIOD
                        _strXmlBuild.Append("<APDX_BETRAGB5>N/A</APDX_BETRAGB5>");//APH_COMPANY
                        _strXmlBuild.Append("<APDX_BETNUMB5>N/A</APDX_BETNUMB5>");//APH_COMPANY_PERIOD
                        // APDX_BETRAGBA and APDX_BETRAGB9 through APDX_BETRAGC2 are always 0.00,
                        // both here and in the placeholder block.
                        _strXmlBuild.Append("<APDX_BETRAGBA>0.00</APDX_BETRAGBA>");
                        _strXmlBuild.Append("<APDX_BETNUMBA>N/A</APDX_BETNUMBA>");
                        string _strHotelamount = string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["HOTEL_AMT"].ToString()) ? "N/A" : drAPPENDIX8A[iEmployee]["HOTEL_AMT"].ToString().Trim();
                        _strXmlBuild.Append("<APDX_BETRAGS5>" + _strHotelamount + "</APDX_BETRAGS5>");//hotel_amt,
                        _strXmlBuild.Append("<APDX_BETRAGB6>N/A</APDX_BETRAGB6>");//APC_EMPLOYEE
                        _strXmlBuild.Append("<APDX_BETNUMB6>N/A</APDX_BETNUMB6>");//APC_EMPLOYEE_PERIOD
                        _strXmlBuild.Append("<APDX_BETRAGB7>N/A</APDX_BETRAGB7>");//APC_COMPANY
                        _strXmlBuild.Append("<APDX_BETNUMB7>N/A</APDX_BETNUMB7>");//APC_COMPANY_PERIOD
                        _strXmlBuild.Append("<APDX_BETRAGS6>N/A</APDX_BETRAGS6>");//APN_CLUB_COMPANY
                        _strXmlBuild.Append("<APDX_BETNUMB8>N/A</APDX_BETNUMB8>");//APN_CLUB_COMPANY_PERIOD
                        _strXmlBuild.Append("<APDX_BETRAGS7>N/A</APDX_BETRAGS7>");//APN_CLUB_EMPLOYEE
                        _strXmlBuild.Append("<APDX_BETRAGB9>0.00</APDX_BETRAGB9>");
                        _strXmlBuild.Append("<APDX_BETRAGC0>0.00</APDX_BETRAGC0>");
                        _strXmlBuild.Append("<APDX_BETRAGC1>0.00</APDX_BETRAGC1>");
                        _strXmlBuild.Append("<APDX_BETRAGCA>0.00</APDX_BETRAGCA>");
                        _strXmlBuild.Append("<APDX_BETRAGCB>0.00</APDX_BETRAGCB>");
                        _strXmlBuild.Append("<APDX_BETRAGCC>0.00</APDX_BETRAGCC>");
                        _strXmlBuild.Append("<APDX_BETRAGC2>0.00</APDX_BETRAGC2>");
                        string _strelectricity = string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["G"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["G"].ToString()), 2);
                        _strXmlBuild.Append("<APDX_BETRAGS8>" + _strelectricity + "</APDX_BETRAGS8>");//electricity
                        string _strWater = string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["H"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["H"].ToString()), 2);
                        _strXmlBuild.Append("<APDX_BETRAGS9>" + _strWater + "</APDX_BETRAGS9>");//water
                        string _strHotGas = string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["I"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["I"].ToString()), 2);
                        _strXmlBuild.Append("<APDX_BETRAGS10>" + _strHotGas + "</APDX_BETRAGS10>");//hotgas
                        _strXmlBuild.Append("<APDX_BETRAGS11>N/A</APDX_BETRAGS11>");
                        _strXmlBuild.Append("<APDX_BETNUMC6>N/A</APDX_BETNUMC6>");
                        _strXmlBuild.Append("<APDX_BETNUMC7>N/A</APDX_BETNUMC7>");
                        _strXmlBuild.Append("<APDX_OHQ_YES>N/A</APDX_OHQ_YES>");
                        _strXmlBuild.Append("<APDX_OHQ_NO>N/A</APDX_OHQ_NO>");
                        _strXmlBuild.Append("<APDX_BETNUMC8>N/A</APDX_BETNUMC8>");//no_of_years
                        // Each of these benefit amounts follows the same pattern, choosing N/A
                        // when the column is empty and otherwise a SetDecimal value with 2
                        // decimals, with the ternary wrapped in parentheses so it evaluates before
                        // the string concatenation.
                        _strXmlBuild.Append("<APDX_BETRAGS12>" + (string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["COST_OF_HOME"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["COST_OF_HOME"].ToString()), 2)) + "</APDX_BETRAGS12>");
                        _strXmlBuild.Append("<APDX_BETRAGC9>" + (string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["RESIDENCE_VALUE"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["RESIDENCE_VALUE"].ToString()), 2)) + "</APDX_BETRAGC9>");
                        _strXmlBuild.Append("<APDX_BETRAGD0>" + (string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["INTEREST_PAYMENT"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["INTEREST_PAYMENT"].ToString()), 2)) + "</APDX_BETRAGD0>");
                        _strXmlBuild.Append("<APDX_BETRAGD1>" + (string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["LIFE_INSURANCE"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["LIFE_INSURANCE"].ToString()), 2)) + "</APDX_BETRAGD1>");
                        _strXmlBuild.Append("<APDX_BETRAGD2>" + (string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["FREE_HOLIDAY"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["FREE_HOLIDAY"].ToString()), 2)) + "</APDX_BETRAGD2>");
                        _strXmlBuild.Append("<APDX_BETRAGD3>" + (string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["EDUCATIOANL_EXPENSE"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["EDUCATIOANL_EXPENSE"].ToString()), 2)) + "</APDX_BETRAGD3>");
                        _strXmlBuild.Append("<APDX_BETRAGD4>N/A</APDX_BETRAGD4>");
                        _strXmlBuild.Append("<APDX_BETRAGD5>" + (string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["CLUD_FEE"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["CLUD_FEE"].ToString()), 2)) + "</APDX_BETRAGD5>");
                        _strXmlBuild.Append("<APDX_BETRAGD6>" + (string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["ASSET_GAIN"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["ASSET_GAIN"].ToString()), 2)) + "</APDX_BETRAGD6>");
                        _strXmlBuild.Append("<APDX_BETRAGD7>" + (string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["VEHICLE_COST"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["VEHICLE_COST"].ToString()), 2)) + "</APDX_BETRAGD7>");
                        _strXmlBuild.Append("<APDX_BETRAGD8>" + (string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["CAR_BENEFIT1"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["CAR_BENEFIT1"].ToString()), 2)) + "</APDX_BETRAGD8>");
                        _strXmlBuild.Append("<APDX_BETRAGD9>" + (string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["NON_MONETORY_AWARD"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["NON_MONETORY_AWARD"].ToString()), 2)) + "</APDX_BETRAGD9>");
                        _strXmlBuild.Append("<APDX_BETRAGST>" + (string.IsNullOrEmpty(drAPPENDIX8A[iEmployee]["FURNITURE_VALUE"].ToString()) ? "N/A" : SetDecimal(Convert.ToDecimal(drAPPENDIX8A[iEmployee]["FURNITURE_VALUE"].ToString()), 2)) + "</APDX_BETRAGST>");//APN_FURNITURE_VALUE
                        // APDX_BETRAGTT is residence value plus G, H and I, plus hotel
                        // accommodation minus HOTEL_AMT, plus cost of home, interest and life
                        // insurance. For example, 10000 + 80 + 20 + 15 + (3000 − 500) + 0 + 400 +
                        // 200 gives 13215. Every column must be numeric, since none has an
                        // emptiness check here.
                        decimal dTotal = Convert.ToDecimal(drAPPENDIX8A[iEmployee]["RESIDENCE_VALUE"].ToString().Trim())
                            + Convert.ToDecimal(drAPPENDIX8A[iEmployee]["G"].ToString().Trim())
                            + Convert.ToDecimal(drAPPENDIX8A[iEmployee]["H"].ToString().Trim())
                            + Convert.ToDecimal(drAPPENDIX8A[iEmployee]["I"].ToString().Trim())
                            + (Convert.ToDecimal(drAPPENDIX8A[iEmployee]["HOTEL_ACCOMMODATION"].ToString().Trim()) - Convert.ToDecimal(drAPPENDIX8A[iEmployee]["HOTEL_AMT"].ToString().Trim()))
                            + Convert.ToDecimal(drAPPENDIX8A[iEmployee]["COST_OF_HOME"].ToString().Trim())
                            + Convert.ToDecimal(drAPPENDIX8A[iEmployee]["INTEREST_PAYMENT"].ToString().Trim())
                            + Convert.ToDecimal(drAPPENDIX8A[iEmployee]["LIFE_INSURANCE"].ToString().Trim());
                        _strXmlBuild.Append("<APDX_BETRAGTT>" + (string.IsNullOrEmpty(SetDecimal(dTotal, 2)) ? "N/A" : SetDecimal(dTotal, 2)) + "</APDX_BETRAGTT>");
                        _strXmlBuild.Append("<APDX_BETRAGAA>N/A</APDX_BETRAGAA>");
                        _strXmlBuild.Append("<APDX_BETNUMAA>N/A</APDX_BETNUMAA>");
                        _strXmlBuild.Append("<APDX_BETRAGBB>N/A</APDX_BETRAGBB>");
                        _strXmlBuild.Append("<APDX_BETNUMBB>N/A</APDX_BETNUMBB>");
                        _strXmlBuild.Append("<APDX_BETRAGCK>N/A</APDX_BETRAGCK>");
                        _strXmlBuild.Append("<APDX_BETNUMCK>N/A</APDX_BETNUMCK>");
                        _strXmlBuild.Append("<APDX_BETNUMCL>N/A</APDX_BETNUMCL>");
                        _strXmlBuild.Append("<APDX_BETRAGCQ>N/A</APDX_BETRAGCQ>");
                        _strXmlBuild.Append("<APDX_BETNUMCQ>N/A</APDX_BETNUMCQ>");
                        _strXmlBuild.Append("<APDX_BETNUMCR>N/A</APDX_BETNUMCR>");
                        _strXmlBuild.Append("<APDX_BETRAGCO>N/A</APDX_BETRAGCO>");
                        _strXmlBuild.Append("<APDX_BETNUMCO>N/A</APDX_BETNUMCO>");
                        _strXmlBuild.Append("<APDX_BETNUMCP>N/A</APDX_BETNUMCP>");
                        _strXmlBuild.Append("<APDX_BETRAGCM>N/A</APDX_BETRAGCM>");
                        _strXmlBuild.Append("<APDX_BETNUMCM>N/A</APDX_BETNUMCM>");
                        _strXmlBuild.Append("<APDX_BETNUMCN>N/A</APDX_BETNUMCN>");
                        _strXmlBuild.Append("<APDX_BETRAGCS>N/A</APDX_BETRAGCS>");
                        _strXmlBuild.Append("<APDX_BETRAGHT>N/A</APDX_BETRAGHT>");
                        // IR8A_APPA carries the reporting year for each filled appendix row, and
                        // stays empty in the placeholder block.
                        _strXmlBuild.Append("<IR8A_APPA>" + item.iIrasYear + "</IR8A_APPA>");

                        _strXmlBuild.Append("</AppendixA>");
                        #endregion
                    }
                }
                else
                {
                    // With no dt_APPENDIX8A rows, a single AppendixA is written in the same
                    // element order. Computed fields are N/A or empty, and the fixed 0.00 elements
                    // keep 0.00.
                    _strXmlBuild.Append("<AppendixA>");
                    _strXmlBuild.Append("<APDX_ADRES>"); _strXmlBuild.Append("</APDX_ADRES>");
                    _strXmlBuild.Append("<APDX_ADR_PERIOD>"); _strXmlBuild.Append("</APDX_ADR_PERIOD>");
                    _strXmlBuild.Append("<APDX_NO_OF_DAYS>"); _strXmlBuild.Append("</APDX_NO_OF_DAYS>");
                    _strXmlBuild.Append("<APDX_BETRAGA0>N/A</APDX_BETRAGA0>");
                    _strXmlBuild.Append("<APDX_BETRAGA1>N/A</APDX_BETRAGA1>");
                    _strXmlBuild.Append("<APDX_BETRAGAP>N/A</APDX_BETRAGAP>");
                    _strXmlBuild.Append("<APDX_BETRAGS1>N/A</APDX_BETRAGS1>");
                    _strXmlBuild.Append("<APDX_BETRAGA3>"); _strXmlBuild.Append("</APDX_BETRAGA3>");
                    _strXmlBuild.Append("<APDX_BETNUMA3>"); _strXmlBuild.Append("</APDX_BETNUMA3>");
                    _strXmlBuild.Append("<APDX_BETRAGA4>"); _strXmlBuild.Append("</APDX_BETRAGA4>");
                    _strXmlBuild.Append("<APDX_BETNUMA4>"); _strXmlBuild.Append("</APDX_BETNUMA4>");
                    _strXmlBuild.Append("<APDX_BETRAGS2>N/A</APDX_BETRAGS2>");
                    _strXmlBuild.Append("<APDX_BETRAGA5>"); _strXmlBuild.Append("</APDX_BETRAGA5>");
                    _strXmlBuild.Append("<APDX_BETNUMA5>"); _strXmlBuild.Append("</APDX_BETNUMA5>");
                    _strXmlBuild.Append("<APDX_BETRAGA6>"); _strXmlBuild.Append("</APDX_BETRAGA6>");
                    _strXmlBuild.Append("<APDX_BETNUMA6>"); _strXmlBuild.Append("</APDX_BETNUMA6>");
                    _strXmlBuild.Append("<APDX_BETRAGA7>"); _strXmlBuild.Append("</APDX_BETRAGA7>");
                    _strXmlBuild.Append("<APDX_BETNUMA7>"); _strXmlBuild.Append("</APDX_BETNUMA7>");
                    _strXmlBuild.Append("<APDX_BETRAGS3>N/A</APDX_BETRAGS3>");
                    _strXmlBuild.Append("<APDX_BETRAGA8>"); _strXmlBuild.Append("</APDX_BETRAGA8>");
                    _strXmlBuild.Append("<APDX_BETNUMA8>"); _strXmlBuild.Append("</APDX_BETNUMA8>");
                    _strXmlBuild.Append("<APDX_BETRAGA9>"); _strXmlBuild.Append("</APDX_BETRAGA9>");
                    _strXmlBuild.Append("<APDX_BETNUMA9>"); _strXmlBuild.Append("</APDX_BETNUMA9>");
                    _strXmlBuild.Append("<APDX_BETRAGB0>"); _strXmlBuild.Append("</APDX_BETRAGB0>");
                    _strXmlBuild.Append("<APDX_BETNUMB0>"); _strXmlBuild.Append("</APDX_BETNUMB0>");
                    _strXmlBuild.Append("<APDX_BETRAGB1>"); _strXmlBuild.Append("</APDX_BETRAGB1>");
                    _strXmlBuild.Append("<APDX_BETNUMB1>"); _strXmlBuild.Append("</APDX_BETNUMB1>");
                    _strXmlBuild.Append("<APDX_BETRAGS4>N/A</APDX_BETRAGS4>");
                    _strXmlBuild.Append("<APDX_BETRAGB2>"); _strXmlBuild.Append("</APDX_BETRAGB2>");
                    _strXmlBuild.Append("<APDX_BETNUMB2>"); _strXmlBuild.Append("</APDX_BETNUMB2>");
                    _strXmlBuild.Append("<APDX_BETRAGB3>"); _strXmlBuild.Append("</APDX_BETRAGB3>");
                    _strXmlBuild.Append("<APDX_BETNUMB3>"); _strXmlBuild.Append("</APDX_BETNUMB3>");
                    _strXmlBuild.Append("<APDX_BETRAGB4>"); _strXmlBuild.Append("</APDX_BETRAGB4>");
                    _strXmlBuild.Append("<APDX_BETNUMB4>"); _strXmlBuild.Append("</APDX_BETNUMB4>");
                    _strXmlBuild.Append("<APDX_BETRAGB5>"); _strXmlBuild.Append("</APDX_BETRAGB5>");
                    _strXmlBuild.Append("<APDX_BETNUMB5>"); _strXmlBuild.Append("</APDX_BETNUMB5>");
                    _strXmlBuild.Append("<APDX_BETRAGBA>0.00</APDX_BETRAGBA>");
                    _strXmlBuild.Append("<APDX_BETNUMBA>"); _strXmlBuild.Append("</APDX_BETNUMBA>");
                    _strXmlBuild.Append("<APDX_BETRAGS5>N/A</APDX_BETRAGS5>");
                    _strXmlBuild.Append("<APDX_BETRAGB6>"); _strXmlBuild.Append("</APDX_BETRAGB6>");
                    _strXmlBuild.Append("<APDX_BETNUMB6>"); _strXmlBuild.Append("</APDX_BETNUMB6>");
                    _strXmlBuild.Append("<APDX_BETRAGB7>"); _strXmlBuild.Append("</APDX_BETRAGB7>");
                    _strXmlBuild.Append("<APDX_BETNUMB7>"); _strXmlBuild.Append("</APDX_BETNUMB7>");
                    _strXmlBuild.Append("<APDX_BETRAGS6>"); _strXmlBuild.Append("</APDX_BETRAGS6>");
                    _strXmlBuild.Append("<APDX_BETNUMB8>"); _strXmlBuild.Append("</APDX_BETNUMB8>");
                    _strXmlBuild.Append("<APDX_BETRAGS7>"); _strXmlBuild.Append("</APDX_BETRAGS7>");
                    _strXmlBuild.Append("<APDX_BETRAGB9>0.00</APDX_BETRAGB9>");
                    _strXmlBuild.Append("<APDX_BETRAGC0>0.00</APDX_BETRAGC0>");
                    _strXmlBuild.Append("<APDX_BETRAGC1>0.00</APDX_BETRAGC1>");
                    _strXmlBuild.Append("<APDX_BETRAGCA>0.00</APDX_BETRAGCA>");
                    _strXmlBuild.Append("<APDX_BETRAGCB>0.00</APDX_BETRAGCB>");
                    _strXmlBuild.Append("<APDX_BETRAGCC>0.00</APDX_BETRAGCC>");
                    _strXmlBuild.Append("<APDX_BETRAGC2>0.00</APDX_BETRAGC2>");
                    _strXmlBuild.Append("<APDX_BETRAGS8>N/A</APDX_BETRAGS8>");
                    _strXmlBuild.Append("<APDX_BETRAGS9>N/A</APDX_BETRAGS9>");
                    _strXmlBuild.Append("<APDX_BETRAGS10>N/A</APDX_BETRAGS10>");
                    _strXmlBuild.Append("<APDX_BETRAGS11>"); _strXmlBuild.Append("</APDX_BETRAGS11>");
                    _strXmlBuild.Append("<APDX_BETNUMC6>"); _strXmlBuild.Append("</APDX_BETNUMC6>");
                    _strXmlBuild.Append("<APDX_BETNUMC7>"); _strXmlBuild.Append("</APDX_BETNUMC7>");
                    _strXmlBuild.Append("<APDX_OHQ_YES>"); _strXmlBuild.Append("</APDX_OHQ_YES>");
                    _strXmlBuild.Append("<APDX_OHQ_NO>"); _strXmlBuild.Append("</APDX_OHQ_NO>");
                    _strXmlBuild.Append("<APDX_BETNUMC8>"); _strXmlBuild.Append("</APDX_BETNUMC8>");
                    _strXmlBuild.Append("<APDX_BETRAGS12>N/A</APDX_BETRAGS12>");
                    _strXmlBuild.Append("<APDX_BETRAGC9>N/A</APDX_BETRAGC9>");
                    _strXmlBuild.Append("<APDX_BETRAGD0>N/A</APDX_BETRAGD0>");
                    _strXmlBuild.Append("<APDX_BETRAGD1>N/A</APDX_BETRAGD1>");
                    _strXmlBuild.Append("<APDX_BETRAGD2>N/A</APDX_BETRAGD2>");
                    _strXmlBuild.Append("<APDX_BETRAGD3>N/A</APDX_BETRAGD3>");
                    _strXmlBuild.Append("<APDX_BETRAGD4>N/A</APDX_BETRAGD4>");
                    _strXmlBuild.Append("<APDX_BETRAGD5>N/A</APDX_BETRAGD5>");
                    _strXmlBuild.Append("<APDX_BETRAGD6>N/A</APDX_BETRAGD6>");
                    _strXmlBuild.Append("<APDX_BETRAGD7>N/A</APDX_BETRAGD7>");
                    _strXmlBuild.Append("<APDX_BETRAGD8>N/A</APDX_BETRAGD8>");
                    _strXmlBuild.Append("<APDX_BETRAGD9>N/A</APDX_BETRAGD9>");
                    _strXmlBuild.Append("<APDX_BETRAGST>N/A</APDX_BETRAGST>");
                    _strXmlBuild.Append("<APDX_BETRAGTT>"); _strXmlBuild.Append("</APDX_BETRAGTT>");
                    _strXmlBuild.Append("<APDX_BETRAGAA>"); _strXmlBuild.Append("</APDX_BETRAGAA>");
                    _strXmlBuild.Append("<APDX_BETNUMAA>"); _strXmlBuild.Append("</APDX_BETNUMAA>");
                    _strXmlBuild.Append("<APDX_BETRAGBB>"); _strXmlBuild.Append("</APDX_BETRAGBB>");
                    _strXmlBuild.Append("<APDX_BETNUMBB>"); _strXmlBuild.Append("</APDX_BETNUMBB>");
                    _strXmlBuild.Append("<APDX_BETRAGCK>"); _strXmlBuild.Append("</APDX_BETRAGCK>");
                    _strXmlBuild.Append("<APDX_BETNUMCK>"); _strXmlBuild.Append("</APDX_BETNUMCK>");
                    _strXmlBuild.Append("<APDX_BETNUMCL>"); _strXmlBuild.Append("</APDX_BETNUMCL>");
                    _strXmlBuild.Append("<APDX_BETRAGCQ>"); _strXmlBuild.Append("</APDX_BETRAGCQ>");
                    _strXmlBuild.Append("<APDX_BETNUMCQ>"); _strXmlBuild.Append("</APDX_BETNUMCQ>");
                    _strXmlBuild.Append("<APDX_BETNUMCR>"); _strXmlBuild.Append("</APDX_BETNUMCR>");
                    _strXmlBuild.Append("<APDX_BETRAGCO>"); _strXmlBuild.Append("</APDX_BETRAGCO>");
                    _strXmlBuild.Append("<APDX_BETNUMCO>"); _strXmlBuild.Append("</APDX_BETNUMCO>");
                    _strXmlBuild.Append("<APDX_BETNUMCP>"); _strXmlBuild.Append("</APDX_BETNUMCP>");
                    _strXmlBuild.Append("<APDX_BETRAGCM>"); _strXmlBuild.Append("</APDX_BETRAGCM>");
                    _strXmlBuild.Append("<APDX_BETNUMCM>"); _strXmlBuild.Append("</APDX_BETNUMCM>");
                    _strXmlBuild.Append("<APDX_BETNUMCN>"); _strXmlBuild.Append("</APDX_BETNUMCN>");
                    _strXmlBuild.Append("<APDX_BETRAGCS>"); _strXmlBuild.Append("</APDX_BETRAGCS>");
                    _strXmlBuild.Append("<APDX_BETRAGHT>N/A</APDX_BETRAGHT>");
                    _strXmlBuild.Append("<IR8A_APPA>"); _strXmlBuild.Append("</IR8A_APPA>");
                    _strXmlBuild.Append("</AppendixA>");
                }

                // AppendixB is opened once per employee and wraps Sections A to D and the Totals.
                // It is closed after the Totals, just before FormType and Employee.
                _strXmlBuild.Append("<AppendixB>");
                // Section A rows come from dt_AESOP, despite the variable name. The Totals section
                // below reads the same table again for TotalA.
                DataRow[] dr_dt_BEESOP1 = dsResult.Tables["dt_AESOP"].Select("EMP_NO='" + drEmployee["EMP_NO"].ToString().Trim() + "'");
                if (dr_dt_BEESOP1.Length > 0)
                {
                    for (int iEmployee = 0; iEmployee < dr_dt_BEESOP1.Length; iEmployee++)
                    {
                        // SectionA and RowsA open on the first row and close on the last row, so a
                        // single row opens and closes them in the same pass. Each row adds one
                        // RowA between them.
                        if (iEmployee == 0)
                        {
                            _strXmlBuild.Append("<SectionA>");
                            _strXmlBuild.Append("<RowsA>");
                        }
                        _strXmlBuild.Append("<RowA>");
                        _strXmlBuild.Append("<RCB_NO>" + dr_dt_BEESOP1[iEmployee]["RCB_NO_DESC"].ToString().Trim() + "</RCB_NO>");
                        _strXmlBuild.Append("<COMPANY_NAME>" + EncodeXMLValue(dr_dt_BEESOP1[iEmployee]["COMPY_NAME_DESC"].ToString().Trim()) + "</COMPANY_NAME>");
                        _strXmlBuild.Append("<STK_OFF_PLAN>" + dr_dt_BEESOP1[iEmployee]["SHARE_TYPE"].ToString().Trim() + "</STK_OFF_PLAN>");
                        string _strGrant_date;
                        if (!string.IsNullOrEmpty(dr_dt_BEESOP1[iEmployee]["DATE_SOG"].ToString()))
                            _strGrant_date = Convert.ToDateTime(dr_dt_BEESOP1[iEmployee]["DATE_SOG"].ToString().Trim()).ToString("dd/MM/yyyy");
                        else
                            _strGrant_date = "";
                        _strXmlBuild.Append("<GRANT_DATE>" + _strGrant_date + "</GRANT_DATE>");
                        string _strGain_date;
                        if (!string.IsNullOrEmpty(dr_dt_BEESOP1[iEmployee]["DATE_ESO"].ToString()))
                            _strGain_date = Convert.ToDateTime(dr_dt_BEESOP1[iEmployee]["DATE_ESO"].ToString().Trim()).ToString("dd/MM/yyyy");
                        else
                            _strGain_date = "";
                        _strXmlBuild.Append("<GAIN_REL_DATE>" + _strGain_date + "</GAIN_REL_DATE>");
                        // The exercise price, market value and share count are formatted through
                        // SetDecimal with 5 decimals, while ITEM_L and ITEM_M below use 2. All
                        // five columns must be numeric because none has an emptiness check.
                        _strXmlBuild.Append("<EXER_MKT_PRICE>" + SetDecimal(Convert.ToDecimal(dr_dt_BEESOP1[iEmployee]["PRICE_SO"].ToString()), 5) + "</EXER_MKT_PRICE>");
                        _strXmlBuild.Append("<OPEN_MKT_PRICE>" + SetDecimal(Convert.ToDecimal(dr_dt_BEESOP1[iEmployee]["MKT_VAL_ESO"].ToString()), 5) + "</OPEN_MKT_PRICE>");
                        _strXmlBuild.Append("<NO_STOCK_EXERC>" + SetDecimal(Convert.ToDecimal(dr_dt_BEESOP1[iEmployee]["NUM_SHARE_ACQ"].ToString()), 5) + "</NO_STOCK_EXERC>");
                        // TOTAL_I, TOTAL_J and TOTAL_K are always empty in Section A rows.
                        _strXmlBuild.Append("<TOTAL_I>");
                        _strXmlBuild.Append("</TOTAL_I>");
                        _strXmlBuild.Append("<TOTAL_J>");
                        _strXmlBuild.Append("</TOTAL_J>");
                        _strXmlBuild.Append("<TOTAL_K>");
                        _strXmlBuild.Append("</TOTAL_K>");
                        _strXmlBuild.Append("<ITEM_L>" + SetDecimal(Convert.ToDecimal(dr_dt_BEESOP1[iEmployee]["GROSS_NQTE"].ToString()), 2) + "</ITEM_L>");
                        _strXmlBuild.Append("<ITEM_M>" + SetDecimal(Convert.ToDecimal(dr_dt_BEESOP1[iEmployee]["GROSS_SOG"].ToString()), 2) + "</ITEM_M>");

                        _strXmlBuild.Append("</RowA>");
                        if (iEmployee == dr_dt_BEESOP1.Length - 1)
                        {
                            _strXmlBuild.Append("</RowsA>");
                            _strXmlBuild.Append("</SectionA>");
                        }
                    }
                }
                else
                {
                    // Without dt_AESOP rows, Section A still holds one RowA whose every field is
                    // empty.
                    _strXmlBuild.Append("<SectionA>");
                    _strXmlBuild.Append("<RowsA>");
                    _strXmlBuild.Append("<RowA>");
                    _strXmlBuild.Append("<RCB_NO>"); _strXmlBuild.Append("</RCB_NO>");
                    _strXmlBuild.Append("<COMPANY_NAME>"); _strXmlBuild.Append("</COMPANY_NAME>");
                    _strXmlBuild.Append("<STK_OFF_PLAN>"); _strXmlBuild.Append("</STK_OFF_PLAN>");
                    _strXmlBuild.Append("<GRANT_DATE>"); _strXmlBuild.Append("</GRANT_DATE>");
                    _strXmlBuild.Append("<GAIN_REL_DATE>"); _strXmlBuild.Append("</GAIN_REL_DATE>");
                    _strXmlBuild.Append("<EXER_MKT_PRICE>"); _strXmlBuild.Append("</EXER_MKT_PRICE>");
                    _strXmlBuild.Append("<OPEN_MKT_PRICE>"); _strXmlBuild.Append("</OPEN_MKT_PRICE>");
                    _strXmlBuild.Append("<NO_STOCK_EXERC>"); _strXmlBuild.Append("</NO_STOCK_EXERC>");
                    _strXmlBuild.Append("<TOTAL_I>"); _strXmlBuild.Append("</TOTAL_I>");
                    _strXmlBuild.Append("<TOTAL_J>"); _strXmlBuild.Append("</TOTAL_J>");
                    _strXmlBuild.Append("<TOTAL_K>"); _strXmlBuild.Append("</TOTAL_K>");
                    _strXmlBuild.Append("<ITEM_L>"); _strXmlBuild.Append("</ITEM_L>");
                    _strXmlBuild.Append("<ITEM_M>"); _strXmlBuild.Append("</ITEM_M>");
                    _strXmlBuild.Append("</RowA>");
                    _strXmlBuild.Append("</RowsA>");
                    _strXmlBuild.Append("</SectionA>");
                }
                // Section B rows come from dt_BEESOP and use the same first-row open and last-row
                // close pattern. They add ITEM_F from MKT_VAL_SOG and fill TOTAL_I from EESOP.
                DataRow[] dr_dt_BEESOP = dsResult.Tables["dt_BEESOP"].Select("EMP_NO='" + drEmployee["EMP_NO"].ToString().Trim() + "'");
                if (dr_dt_BEESOP.Length > 0)
                {
                    for (int iEmployee = 0; iEmployee < dr_dt_BEESOP.Length; iEmployee++)
                    {
                        if (iEmployee == 0)
                        {
                            _strXmlBuild.Append("<SectionB>");
                            _strXmlBuild.Append("<RowsB>");
                        }
                        _strXmlBuild.Append("<RowB>");
                        _strXmlBuild.Append("<RCB_NO>" + dr_dt_BEESOP[iEmployee]["RCB_NO_DESC"].ToString().Trim() + "</RCB_NO>");
                        _strXmlBuild.Append("<COMPANY_NAME>" + EncodeXMLValue(dr_dt_BEESOP[iEmployee]["COMPY_NAME_DESC"].ToString().Trim()) + "</COMPANY_NAME>");
                        _strXmlBuild.Append("<STK_OFF_PLAN>" + dr_dt_BEESOP[iEmployee]["SHARE_TYPE"].ToString().Trim() + "</STK_OFF_PLAN>");
                        string _strGrant_date;
                        if (!string.IsNullOrEmpty(dr_dt_BEESOP[iEmployee]["DATE_SOG"].ToString()))
                            _strGrant_date = Convert.ToDateTime(dr_dt_BEESOP[iEmployee]["DATE_SOG"].ToString().Trim()).ToString("dd/MM/yyyy");
                        else
                            _strGrant_date = "";
                        _strXmlBuild.Append("<GRANT_DATE>" + _strGrant_date + "</GRANT_DATE>");
                        string _strGain_date;
                        if (!string.IsNullOrEmpty(dr_dt_BEESOP[iEmployee]["DATE_ESO"].ToString()))
                            _strGain_date = Convert.ToDateTime(dr_dt_BEESOP[iEmployee]["DATE_ESO"].ToString().Trim()).ToString("dd/MM/yyyy");
                        else
                            _strGain_date = "";
                        _strXmlBuild.Append("<GAIN_REL_DATE>" + _strGain_date + "</GAIN_REL_DATE>");
                        _strXmlBuild.Append("<EXER_MKT_PRICE>" + SetDecimal(Convert.ToDecimal(dr_dt_BEESOP[iEmployee]["PRICE_SO"].ToString()), 5) + "</EXER_MKT_PRICE>");
                        _strXmlBuild.Append("<ITEM_F>" + SetDecimal(Convert.ToDecimal(dr_dt_BEESOP[iEmployee]["MKT_VAL_SOG"].ToString()), 5) + "</ITEM_F>");
                        _strXmlBuild.Append("<OPEN_MKT_PRICE>" + SetDecimal(Convert.ToDecimal(dr_dt_BEESOP[iEmployee]["MKT_VAL_ESO"].ToString()), 5) + "</OPEN_MKT_PRICE>");
                        _strXmlBuild.Append("<NO_STOCK_EXERC>" + SetDecimal(Convert.ToDecimal(dr_dt_BEESOP[iEmployee]["NUM_SHARE_ACQ"].ToString()), 5) + "</NO_STOCK_EXERC>");
                        // TOTAL_I takes the EESOP column with 5 decimals, while TOTAL_J and
                        // TOTAL_K stay empty.
                        _strXmlBuild.Append("<TOTAL_I>" + SetDecimal(Convert.ToDecimal(dr_dt_BEESOP[iEmployee]["EESOP"].ToString()), 5) + "</TOTAL_I>");
                        _strXmlBuild.Append("<TOTAL_J>");
                        _strXmlBuild.Append("</TOTAL_J>");
                        _strXmlBuild.Append("<TOTAL_K>");
                        _strXmlBuild.Append("</TOTAL_K>");
                        _strXmlBuild.Append("<ITEM_L>" + SetDecimal(Convert.ToDecimal(dr_dt_BEESOP[iEmployee]["GROSS_NQTE"].ToString()), 2) + "</ITEM_L>");
                        _strXmlBuild.Append("<ITEM_M>" + SetDecimal(Convert.ToDecimal(dr_dt_BEESOP[iEmployee]["GROSS_SOG"].ToString()), 2) + "</ITEM_M>");

                        _strXmlBuild.Append("</RowB>");
                        if (iEmployee == dr_dt_BEESOP.Length - 1)
                        {
                            _strXmlBuild.Append("</RowsB>");
                            _strXmlBuild.Append("</SectionB>");
                        }
                    }
                }
                else
                {
                    // Without dt_BEESOP rows, Section B gets one empty RowB, which includes the
                    // ITEM_F element that Section A rows lack.
                    _strXmlBuild.Append("<SectionB>");
                    _strXmlBuild.Append("<RowsB>");
                    _strXmlBuild.Append("<RowB>");
                    _strXmlBuild.Append("<RCB_NO>"); _strXmlBuild.Append("</RCB_NO>");
                    _strXmlBuild.Append("<COMPANY_NAME>"); _strXmlBuild.Append("</COMPANY_NAME>");
                    _strXmlBuild.Append("<STK_OFF_PLAN>"); _strXmlBuild.Append("</STK_OFF_PLAN>");
                    _strXmlBuild.Append("<GRANT_DATE>"); _strXmlBuild.Append("</GRANT_DATE>");
                    _strXmlBuild.Append("<GAIN_REL_DATE>"); _strXmlBuild.Append("</GAIN_REL_DATE>");
                    _strXmlBuild.Append("<EXER_MKT_PRICE>"); _strXmlBuild.Append("</EXER_MKT_PRICE>");
                    _strXmlBuild.Append("<ITEM_F>"); _strXmlBuild.Append("</ITEM_F>");
                    _strXmlBuild.Append("<OPEN_MKT_PRICE>"); _strXmlBuild.Append("</OPEN_MKT_PRICE>");
                    _strXmlBuild.Append("<NO_STOCK_EXERC>"); _strXmlBuild.Append("</NO_STOCK_EXERC>");
                    _strXmlBuild.Append("<TOTAL_I>"); _strXmlBuild.Append("</TOTAL_I>");
                    _strXmlBuild.Append("<TOTAL_J>"); _strXmlBuild.Append("</TOTAL_J>");
                    _strXmlBuild.Append("<TOTAL_K>"); _strXmlBuild.Append("</TOTAL_K>");
                    _strXmlBuild.Append("<ITEM_L>"); _strXmlBuild.Append("</ITEM_L>");
                    _strXmlBuild.Append("<ITEM_M>"); _strXmlBuild.Append("</ITEM_M>");
                    _strXmlBuild.Append("</RowB>");
                    _strXmlBuild.Append("</RowsB>");
                    _strXmlBuild.Append("</SectionB>");
                }

                #region <SectionC> 

                // Sections C and D are always written with empty row containers, whatever the
                // tables hold.
                _strXmlBuild.Append("<SectionC>");
                _strXmlBuild.Append("<RowsC></RowsC>");
                _strXmlBuild.Append("</SectionC>");
                #endregion
                #region <SectionD>
                _strXmlBuild.Append("<SectionD>");
                _strXmlBuild.Append("<RowsD></RowsD>");
                _strXmlBuild.Append("</SectionD>");
                #endregion

                #region <Totals>
                // TotalA sums GROSS_NQTE and GROSS_SOG over this employee's dt_AESOP rows. With no
                // rows, both sums stay 0.
                _strXmlBuild.Append("<Totals>");
                _strXmlBuild.Append("<TotalA>");
                decimal _dGross_nqte = 0;
                decimal _dGross_sog = 0;
                // The dt_AESOP rows are selected again with the same filter as Section A, and the
                // two loops below each walk the full array once. Every GROSS_NQTE and GROSS_SOG
                // must be numeric text, or Convert.ToDecimal throws.
                DataRow[] _drTotalsA = dsResult.Tables["dt_AESOP"].Select("EMP_NO='" + drEmployee["EMP_NO"].ToString().Trim() + "'");
                foreach (DataRow _drTotalA in _drTotalsA)
                {
                    _dGross_nqte = _dGross_nqte + Convert.ToDecimal(_drTotalA["GROSS_NQTE"].ToString().Trim());
                }
                foreach (DataRow _drTotalA in _drTotalsA)
                {
                    _dGross_sog = _dGross_sog + Convert.ToDecimal(_drTotalA["GROSS_SOG"].ToString().Trim());
                }
                // The totals are written with 5 decimals, although the per-row ITEM_L and ITEM_M
                // values used 2.
                _strXmlBuild.Append("<TOTAL_L>" + SetDecimal(_dGross_nqte, 5) + "</TOTAL_L>");
                _strXmlBuild.Append("<TOTAL_M>" + SetDecimal(_dGross_sog, 5) + "</TOTAL_M>");
                _strXmlBuild.Append("</TotalA>");

                // TotalE's TOTAL_M combines Section A's GROSS_SOG sum with the GROSS_SOG sum over
                // dt_BEESOP.
                _strXmlBuild.Append("<TotalE>");
                decimal _dTotal_M = 0;
                DataRow[] _drTotalsE = dsResult.Tables["dt_BEESOP"].Select("EMP_NO='" + drEmployee["EMP_NO"].ToString().Trim() + "'");
                foreach (DataRow _drTotalE in _drTotalsE)
                {
                    _dTotal_M = _dTotal_M + Convert.ToDecimal(_drTotalE["GROSS_SOG"].ToString().Trim());
                }
                // For example, dt_AESOP GROSS_SOG values of 100 and 50 with a dt_BEESOP value of
                // 25 give 150 + 25 = 175. This relies on _dGross_sog still holding the TotalA sum
                // from above.
                _strXmlBuild.Append("<TOTAL_M>" + SetDecimal(_dGross_sog + _dTotal_M, 5) + "</TOTAL_M>");
                _strXmlBuild.Append("</TotalE>");

                _strXmlBuild.Append("</Totals>");
                #endregion

                // These three closes pair with AppendixB and with the Employee and FormType tags
                // opened on the first Header row of this employee.
                _strXmlBuild.Append("</AppendixB>");
                _strXmlBuild.Append("</FormType>");
                _strXmlBuild.Append("</Employee>");

            }


            // The root and Employees elements close after the last employee. With no rows in
            // dt_IR8E_MAIN, the result is an empty Employees element under the root.
            _strXmlBuild.Append("</Employees>");
            _strXmlBuild.Append("</myEarnings>");

            XDocument strXDoc = null;
            try
            {
                // Parsing checks that the concatenated text is well-formed XML, for example that
                // every tag is matched and no raw markup character slipped into a value. ToString
                // then returns the document indented, without the declaration.
                strXDoc = XDocument.Parse(_strXmlBuild.ToString());
                return strXDoc.ToString();
            }
            catch (Exception excp)
            {
                // On any exception, including a parse error, the message is shown on the page
                // through MsgBoxPayroll and null is returned. Callers must check for null before
                // using the result.
                this.MsgBoxPayroll(this.Page, MessageIcon.Error, excp.Message, false);
                return null;
            }
        }
        #endregion
    }
}
