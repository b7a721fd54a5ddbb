/*
 * Validates spreadsheet imports before they are loaded: the IR8A-style tax form, the Appendix 8B
 * share form, pay history and allowance codes. Each method walks every row and, within it, every
 * column, matching columns by trimmed upper-case name, and appends readable messages to a string;
 * an empty result means no problems were found. Where an Excel header table is supplied, a
 * column's position in that table is passed to GetColumnName so messages point at the spreadsheet
 * column. The two tax-form validators first derive IRAS_YEAR from PERIOD and load the eligible
 * employees once through SQLDAL. Any exception, such as a non-numeric value hitting a Convert
 * call, is rethrown, so the caller gets no partial message text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, EpayrollServiceLibrary.IExportImportBAL, IDisposable
    {
        #region BPG

        //2008-03-28 - added
        protected string ValidateIRDX8A(PHeader pheader, DataTable importData, DataTable importExcelHeader, DbConnect DbConn)
        {
            // IR8A-style validator: per-row field checks are appended to one string as they are
            // found, cross-field furniture and share-date checks run after each row's column scan,
            // and missing-column checks run once, after the first row. Employee numbers are
            // checked against a list loaded once for the tax year rather than queried per row.
            string s = string.Empty;
            ERROR_OBJ errobj = new ERROR_OBJ();
            string sError = string.Empty;
            string sColumnName = string.Empty;
            string sSearchField = string.Empty;
            string sEmpno = string.Empty;
            string sRecId = string.Empty;
            DataTable dtIRASEmployee = new DataTable();
            // These flags record whether a column exists at all. They are set while the first
            // row's columns are scanned, and they are read only when rowindex is 0, so each
            // missing column is reported once.
            bool isEmpcodeFound = false;
            bool isYear = false;
            bool isBatchInd = false;
            bool isCompanyCode = false;
            // Position used for GetColumnName: the data column index by default, or the matching
            // row index in importExcelHeader when one is found.
            int colRow = 0;
            Search search = new Search();
            List<Search> search_obj = new List<Search>();

            try
            {
                SQLDAL sqlDal = new SQLDAL();

                //2018-07-11 - change the template, business logic adjusted accordingly
                pheader.IRAS_YEAR = (Convert.ToInt16(pheader.PERIOD.Substring(0, 4)) + 1).ToString();
                // IRAS_YEAR, just set on the shared pheader and so visible to the caller
                // afterwards, is one more than the first four characters of PERIOD, while intYear
                // keeps those digits. For PERIOD "202312" these are "2024" and 2023. A PERIOD
                // shorter than four characters or not numeric throws here, and the catch rethrows
                // it.
                int intYear = Convert.ToInt16(pheader.PERIOD.Substring(0, 4));
                // The eligible employees are fetched once, and each row's employee number is then
                // matched in memory with DataTable.Select instead of a query per row.
                dtIRASEmployee = sqlDal.GetIRASEmployee(DbConn, pheader.IRAS_YEAR, intYear);


                for (int rowindex = 0; rowindex < importData.Rows.Count; rowindex++)
                {
                    //2010-11-24 - added - because no need to duplicate check for employee
                    sEmpno = string.Empty;
                    // Reset per row so an employee number or record id from the previous row
                    // cannot be used in this row's messages or duplicate check.
                    sRecId = string.Empty;

                    //2018-09-24 - add in when the value have data otherwise not allowable to import
                    string sFromDT = "";
                    // These are filled during the column scan and tested after it, because the
                    // share-count rule depends on several columns of the same row. The found flags
                    // separate a blank date from a date column that is absent.
                    string sToDT = "";
                    string NOofEmp = "";
                    bool blnFromFound = false;
                    bool blnToFound = false;

                    // Column order matters: sEmpno is set only when the EMPCODE column is reached,
                    // so checks on later columns in the same row (REC_ID) see this row's employee
                    // number, while earlier ones still see an empty string.
                    for (int colindex = 0; colindex < importData.Columns.Count; colindex++)

                    {
                        //2012-01-16 - for multi-languages support.                   
                        colRow = colindex;
                        sSearchField = importData.Columns[colindex].ColumnName.ToString().Trim().ToUpper();
                        // The header table maps each column name to a spreadsheet position.
                        // Example: if the third header row has TDExternalColumnName "EMPCODE",
                        // colRow becomes 2 even when EMPCODE is the first data column.
                        if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                        {
                            DataRow[] foundRows;
                            foundRows = importExcelHeader.Select("TDExternalColumnName = '" + sSearchField + "'");
                            if (foundRows != null && foundRows.Length > 0)
                                colRow = importExcelHeader.Rows.IndexOf(foundRows[0]);
                        }
                        // Renaming the column to its trimmed upper-case form makes the later
                        // name-based lookups work whatever spacing or case the sheet used. These
                        // include the Select on EMPCODE and REC_ID and the Contains checks for the
                        // furniture columns. After the first row the rename changes nothing.
                        importData.Columns[colindex].ColumnName = sSearchField;//2022-05-10 ES-25 - replace display name to column name

                        if (sSearchField == "EMPCODE")
                        {
                            //column will not be added in excel template if it is not mandatory column.
                            isEmpcodeFound = true;
                            // A blank employee number is reported and skips the lookup, leaving
                            // sEmpno empty for the rest of this row.
                            if (importData.Rows[rowindex][colindex].ToString().Trim() == string.Empty)
                            {
                                sError = sError + "\r\n" + string.Format("Line: {0} Column[{1}] - employee number  cannot be empty.", rowindex + 1, GetColumnName(colRow));
                            }
                            else
                            {
                                sEmpno = importData.Rows[rowindex][colindex].ToString().Trim();

                                DataRow[] foundrows;
                                // An exact-match filter on the in-memory employee table; no match
                                // means the number is not eligible for this tax year.
                                foundrows = dtIRASEmployee.Select("EMP_NO='" + sEmpno + "'");
                                if (foundrows == null || foundrows.Length == 0)
                                {
                                    sError = sError + "\r\n" + string.Format("Line " + (rowindex + 1).ToString() + " Column[{0}] - employee number [" + sEmpno + "] does not exist in employee table.", GetColumnName(colRow));
                                }
                                foundrows = null;
                            }
                        }

                        //2018-09-24 - add this code to check not allowable to insert data
                        if (sSearchField == "NO_OF_EMP_SHARE")
                        {
                            // Only captured here; it is converted and tested after the column
                            // scan, together with the occupation dates.
                            NOofEmp = importData.Rows[rowindex][colindex].ToString().Trim();
                        }

                        if (sSearchField == "YEAR")
                        {
                            isYear = true;

                            if (importData.Rows[rowindex][colindex].ToString().Trim() == string.Empty)
                            {
                                sError = sError + "\r\n" + string.Format("Line: {0} Column[{1}] - year  cannot be empty.", rowindex + 1, GetColumnName(colRow));
                            }
                        }

                        // Only blankness is tested here; the indicator value itself is not
                        // compared with any list.
                        if (sSearchField == "BATCH_IND")
                        {
                            isBatchInd = true;

                            if (importData.Rows[rowindex][colindex].ToString().Trim() == string.Empty)
                            {
                                sError = sError + "\r\n" + string.Format("Line: {0} Column[{1}] - Batch indicator ('O' for Original and 'A' for Amendment  cannot be empty.", rowindex + 1, GetColumnName(colRow));
                            }
                        }

                        if (sSearchField == "COMPANYCODE")
                        {
                            isCompanyCode = true;

                            if (importData.Rows[rowindex][colindex].ToString().Trim() == string.Empty)
                            {
                                sError = sError + "\r\n" + string.Format("Line: {0} Column[{1}] - company code  cannot be empty.", rowindex + 1, GetColumnName(colRow));
                            }
                        }

                        if (sSearchField == "REC_ID")
                        {
                            // REC_ID must parse as a whole number from 1 to 10. For example, "0",
                            // "11" or "A" each add the range message, which carries no line
                            // number.
                            sRecId = importData.Rows[rowindex][colindex].ToString().Trim();
                            int ret;
                            if (!int.TryParse(sRecId, out ret) || ret < 1 || ret > 10)
                            {
                                sError = sError + "\r\n" + string.Format("REC_ID value should be 1 to 10.");
                            }

                            // For each record id 1 to 10, more than one row with this employee and
                            // that id is reported. Because this runs for every row, a pair of rows
                            // sharing REC_ID 2 for one employee is reported once from each of
                            // those rows.
                            for (int j = 1; j <= 10; j++)
                            {
                                DataRow[] sCheckRecID;
                                sCheckRecID = importData.Select(string.Format("EMPCODE='{0}' AND REC_ID='{1}'", sEmpno, j));

                                if (sCheckRecID.Length > 1)
                                {
                                    sError = sError + "\r\n" + string.Format("Line " + (rowindex + 1).ToString() + " Column[{0}] - employee number [" + sEmpno + "] duplicate address indicator '{1}'.", GetColumnName(colRow), j);
                                }
                            }
                        }

                        // A blank date is an error only when the column exists and the share count
                        // is positive, so the presence of the column is recorded separately from
                        // its value.
                        if (sSearchField == "OCCP_FROM")
                        {
                            blnFromFound = true;
                            sFromDT = importData.Rows[rowindex][colindex].ToString().Trim();
                        }

                        if (sSearchField == "OCCP_TO")
                        {
                            blnToFound = true;
                            sToDT = importData.Rows[rowindex][colindex].ToString().Trim();
                        }
                    }

                    //2019-07-16 - Add in to compare the furniture indicator, value_of furniture and Av_rent_employee
                    //2019-07-26 - Change furniture option data
                    if (importData.Columns.Contains("FURNITURE_INDICATOR") && importData.Columns.Contains("VALUE_OF_FURNITURE")
                        && importData.Columns.Contains("AV_RENT_EMPLOYEE"))
                    {
                        // These rules apply only when all three columns are present. Indicator P
                        // or F requires a non-blank annual value that is above zero.
                        if (importData.Rows[rowindex]["FURNITURE_INDICATOR"].ToString().Trim() == "P" || importData.Rows[rowindex]["FURNITURE_INDICATOR"].ToString().Trim() == "F")
                        {
                            if (importData.Rows[rowindex]["VALUE_OF_FURNITURE"].ToString().Trim() == string.Empty)
                            {
                                sError = sError + "\r\n" + "Line: " + (rowindex + 1).ToString() + " Empcode: " + importData.Rows[rowindex]["EMPCODE"].ToString().Trim() + " - Annual Value (VALUE_OF_FURNITURE) cannot be blank if type of Furnished is P or F.";
                            }
                            else
                            {
                                // Convert.ToDecimal throws on non-numeric text, which ends the
                                // whole validation through the rethrow.
                                if (Convert.ToDecimal(importData.Rows[rowindex]["VALUE_OF_FURNITURE"]) <= 0)
                                {
                                    sError = sError + "\r\n" + "Line: " + (rowindex + 1).ToString() + " Empcode: " + importData.Rows[rowindex]["EMPCODE"].ToString().Trim() + " - Annual Value (VALUE_OF_FURNITURE) cannot be zero.";
                                }
                            }
                        }

                        // Any of P, N or F requires the rent paid by the employee. A blank or any
                        // other indicator skips both furniture checks.
                        if ((importData.Rows[rowindex]["FURNITURE_INDICATOR"].ToString().Trim() == "P" || importData.Rows[rowindex]["FURNITURE_INDICATOR"].ToString().Trim() == "N")
                            || importData.Rows[rowindex]["FURNITURE_INDICATOR"].ToString().Trim() == "F")
                        {
                            if (importData.Rows[rowindex]["AV_RENT_EMPLOYEE"].ToString().Trim() == string.Empty)
                            {
                                sError = sError + "\r\n" + "Line: " + (rowindex + 1).ToString() + " Empcode: " + importData.Rows[rowindex]["EMPCODE"].ToString().Trim() + " - Rent paid by Employee (AV_RENT_EMPLOYEE) cannot be blank if type of Furnished is not blank.";
                            }
                        }


                    }


                    // Checked separately because it needs only these two columns; indicator N
                    // requires the landlord rent, including furniture.
                    if (importData.Columns.Contains("FURNITURE_INDICATOR") && importData.Columns.Contains("FURNITURE_RENT"))
                    {
                        if ( importData.Rows[rowindex]["FURNITURE_INDICATOR"].ToString().Trim() == "N")
                        {
                            if (importData.Rows[rowindex]["FURNITURE_RENT"].ToString().Trim() == string.Empty)
                            {
                                sError = sError + "\r\n" + "Line: " + (rowindex + 1).ToString() + " Empcode: " + importData.Rows[rowindex]["EMPCODE"].ToString().Trim() + " - Rent paid to landlord including rental of furniture / fittings (FURNITURE_RENT) cannot be blank if type of Furnished is N.";
                            }
                        }
                    }


                        //2018-09-24 - add this code to check not allowable to insert data
                        if (rowindex == 0)
                    {


                        // Runs once, after the first row's scan, when the presence flags are
                        // already final. With no data rows none of these column errors is
                        // produced, and the method returns an empty string.
                        if (!isEmpcodeFound)
                            sError += "\r\nEmployee column [EMP_NO] is required";

                        // The employee prefix uses the first row's employee number when the
                        // EMPCODE column exists.
                        if (!isYear)
                            sError += "\r\n" + (isEmpcodeFound ? ("Emp No [" + sEmpno + "]") : "") + " YEAR value cannot be blank.";

                        if (!isBatchInd)
                            sError += "\r\n" + (isEmpcodeFound ? ("Emp No [" + sEmpno + "]") : "") + " Batch Indicator column [BATCH_IND] is required";

                        if (!isCompanyCode)
                            sError += "\r\n" + (isEmpcodeFound ? ("Emp No [" + sEmpno + "]") : "") + " Company Code column [COMPANYCODE] is required";
                    }

                    //2018-09-24 - add this code to check not allowable to insert data
                    if (NOofEmp != string.Empty)
                    {
                        // A positive share count makes the occupation dates mandatory when their
                        // columns are present. A value that is not a whole number, such as "1.5",
                        // throws in Convert.ToInt32.
                        if (Convert.ToInt32(NOofEmp) > 0)
                        {
                            // blnFromFound keeps an absent OCCP_FROM column from producing an
                            // error; only a present but blank date is reported.
                            if (sFromDT == string.Empty && blnFromFound)
                            {
                                sError += "\r\n" + (isEmpcodeFound ? ("Emp No [" + sEmpno + "]") : "") + " From date canont be empty.";
                            }

                            if (sToDT == string.Empty && blnToFound)
                            {
                                sError += "\r\n" + (isEmpcodeFound ? ("Emp No [" + sEmpno + "]") : "") + " To date canont be empty.";
                            }

                        }
                    }


                    dtIRASEmployee.Dispose();

                    // Once any error exists, a blank line is added after every later row,
                    // separating each row's messages from the next.
                    if (sError != string.Empty)
                        sError += "\r\n";
                }

            }
            catch (Exception exc)
            {
                throw exc;
            }

            // Empty means the import passed every check; otherwise the text lists all the problems
            // found.
            return sError;
        }

        //2019-01-13 - Add in IRAS v2.0 - appendix8B
        protected string ValidateApp8B(PHeader pheader, DataTable importData, DataTable importExcelHeader, DbConnect DbConn)
        {
            // Appendix 8B validator. Unlike the IR8A check, it sorts errors into eight category
            // strings while scanning, then joins them under headings in a fixed order after all
            // rows are done. A column-existence error is added only for REC_ID.
            string s = string.Empty;
            ERROR_OBJ errobj = new ERROR_OBJ();
            string sError = string.Empty;
            string sColumnName = string.Empty;
            string sSearchField = string.Empty;
            string sEmpno = string.Empty;
            DataTable dtIRASEmployee = new DataTable();
            // Spreadsheet position for the current column, resolved through the header table as in
            // the IR8A check.
            int colIndex = 0;
            // Positions of the grant-date and share-type columns, used by the cross-field checks
            // after each row. They stay 0 when the header table has no such entry.
            int grantDateIndex = 0;
            int shareTypeIndex = 0;

            try
            {
                SQLDAL sqlDal = new SQLDAL();

                //2018-07-11 - change the template, business logic adjusted accordingly
                pheader.IRAS_YEAR = (Convert.ToInt16(pheader.PERIOD.Substring(0, 4)) + 1).ToString();
                int intYear = Convert.ToInt16(pheader.PERIOD.Substring(0, 4));
                dtIRASEmployee = sqlDal.GetIRASEmployee(DbConn, pheader.IRAS_YEAR, intYear);

                // One bucket per error category, so the final text groups messages by kind instead
                // of by row.
                string sError1 = string.Empty;
                string sError2 = string.Empty;
                string sError3 = string.Empty;
                string sError4 = string.Empty;
                string sError5 = string.Empty;
                string sError6 = string.Empty;
                string sError7 = string.Empty;
                string sError8 = string.Empty;

                // Set when a REC_ID column is met in any row. With zero data rows it stays false
                // and "Rec Id column is required" is reported even if the column exists.
                bool isRecIDfound = false;
                DataRow[] foundRows;

                //2012-01-16 - for multi-languages support.   
                foundRows = importExcelHeader.Select("TDExternalColumnName = 'DATE_SOG'");
                if (foundRows != null && foundRows.Length > 0)
                    grantDateIndex = importExcelHeader.Rows.IndexOf(foundRows[0]);

                //2012-01-16 - for multi-languages support.                   
                foundRows = importExcelHeader.Select("TDExternalColumnName = 'SHARE_TYPE'");
                if (foundRows != null && foundRows.Length > 0)
                    shareTypeIndex = importExcelHeader.Rows.IndexOf(foundRows[0]);

                // Each row's employee number is cleared at the start of the row and set only when
                // its EMP_NO column is reached.
                for (int rowindex = 0; rowindex < importData.Rows.Count; rowindex++)
                {
                    //2010-11-24 - added - because no need to duplicate check for employee
                    sEmpno = string.Empty;
                    for (int colindex = 0; colindex < importData.Columns.Count; colindex++)
                    {
                        //2012-01-16 - for multi-languages support.
                        colIndex = colindex;
                        sSearchField = importData.Columns[colindex].ColumnName.ToString().Trim().ToUpper();
                        if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                        {
                            // Same header mapping as in the IR8A check, done for every column of
                            // every row.
                            DataRow[] foundRows1 = importExcelHeader.Select("TDExternalColumnName = '" + sSearchField + "'");
                            if (foundRows1 != null && foundRows1.Length > 0)
                                colIndex = importExcelHeader.Rows.IndexOf(foundRows1[0]);
                        }

                        // This form uses EMP_NO rather than EMPCODE as the employee column name.
                        if (sSearchField == "EMP_NO")
                        {
                            if (importData.Rows[rowindex][colindex].ToString().Trim() == string.Empty)
                            {
                                sError1 = sError1 + "\r\n" + string.Format("Line: {0} Column[{1}] - employee number  cannot be empty.",
                                    rowindex + 1, GetColumnName(colIndex));
                            }
                            else
                            {
                                sEmpno = importData.Rows[rowindex][colindex].ToString().Trim();
                                DataRow[] foundrows;
                                foundrows = dtIRASEmployee.Select("EMP_NO='" + sEmpno + "'");
                                if (foundrows == null || foundrows.Length == 0)
                                {
                                    sError1 = sError1 + "\r\n" + string.Format("Line " + (rowindex + 1).ToString() + " Column[{0}] - employee number [" + sEmpno + "] does not exist.",
                                        GetColumnName(colIndex));
                                }
                                foundrows = null;
                            }
                        }

                        if (sSearchField == "YEAR")
                        {
                            if (importData.Rows[rowindex][colindex].ToString().Trim() == string.Empty)
                            {
                                sError2 = sError2 + "\r\n" + string.Format("Line: {0} Column[{1}] - year  cannot be blank.",
                                    rowindex + 1, GetColumnName(colIndex));
                            }
                        }

                        //2019-01-18 - validate T = Options, C = Cash, S = Shares, N = N / A;
                        if (sSearchField == "TYPE")
                        {
                            // Any value IsShareField rejects is reported, including a blank one if
                            // IsShareField rejects blanks.
                            string sShare = importData.Rows[rowindex][colindex].ToString().Trim();
                            //2019-07-26 - Change Share option data
                            if (!IsShareField(sShare))
                                sError3 = sError3 + "\r\n" + string.Format("Line: {0} Column[{1}] - Share [" + sShare + "] invalid", rowindex + 1, GetColumnName(colIndex));
                        }

                        //2019-01-18 - validate ISO, EST, OTH, NA;
                        if (sSearchField == "SHARE_TYPE")
                        {
                            // Share-type errors go to their own bucket, sError6, which is printed
                            // before sError5 in the final text.
                            string sShareType = importData.Rows[rowindex][colindex].ToString().Trim();
                            //2019-07-26 - Change Share option value
                            if (!IsShareTypeField(sShareType))
                                sError6 = sError6 + "\r\n" + string.Format("Line: {0} Column[{1}] - Share Type [" + sShareType + "] invalid", rowindex + 1, GetColumnName(colIndex));
                        }

                        if (sSearchField == "PRICE_SO")
                        {
                            string sPriceSO = importData.Rows[rowindex][colindex].ToString().Trim();
                            if (sPriceSO != string.Empty)
                            {
                                // DecimalLengthCheck returns the number of significant decimal
                                // places, so "12.345678" (6 places) fails here while "10.50000"
                                // counts as 1 place and passes. Non-numeric text throws.
                                if (DecimalLengthCheck(sPriceSO) > 5)
                                    sError7 = sError7 + "\r\n" + string.Format("Line: {0} Column[{1}] - Exercise Price of Stock Option up to 5 decimal places.", rowindex + 1, GetColumnName(colIndex));
                            }
                        }

                        //2019-01-18 - validate MKT_VAL_SOG
                        if (sSearchField == "MKT_VAL_SOG")
                        {
                            string sMKT_VAL_SOG = importData.Rows[rowindex][colindex].ToString().Trim();
                            if (sMKT_VAL_SOG != string.Empty)
                            {
                                if (DecimalLengthCheck(sMKT_VAL_SOG) > 5)
                                    sError7 = sError7 + "\r\n" + string.Format("Line: {0} Column[{1}] - Mkt Value at Time of Stock Option Grant $ up to 5 decimal places.", rowindex + 1, GetColumnName(colIndex));
                            }
                        }

                        //2019-01-18 - validate MKT_VAL_ESO
                        if (sSearchField == "MKT_VAL_ESO")
                        {
                            string sMKT_VAL_ESO = importData.Rows[rowindex][colindex].ToString().Trim();
                            if (sMKT_VAL_ESO != string.Empty)
                            {
                                if (DecimalLengthCheck(sMKT_VAL_ESO) > 5)
                                    sError7 = sError7 + "\r\n" + string.Format("Line: {0} Column[{1}] - Mkt Value at Time of Exercise of Stock Option $ up to 5 decimal places.", rowindex + 1, GetColumnName(colIndex));
                            }
                        }

                        //2019-01-18 - validate NUM_SHARE_ACQ
                        if (sSearchField == "NUM_SHARE_ACQ")
                        {
                            string sNUM_SHARE_ACQ = importData.Rows[rowindex][colindex].ToString().Trim();
                            if (sNUM_SHARE_ACQ != string.Empty)
                            {
                                if (DecimalLengthCheck(sNUM_SHARE_ACQ) > 5)
                                    sError7 = sError7 + "\r\n" + string.Format("Line: {0} Column[{1}] - Number of Shares Acquired up to 5 decimal places.", rowindex + 1, GetColumnName(colIndex));
                            }
                        }

                        //2019-01-18 - validate GROSS_NQTE
                        if (sSearchField == "GROSS_NQTE")
                        {
                            string sGROSS_NQTE = importData.Rows[rowindex][colindex].ToString().Trim();
                            if (sGROSS_NQTE != string.Empty)
                            {
                                // Gross amounts allow only 2 places: "100.125" has 3 places and is
                                // reported, while "100.10" counts as 1 place.
                                if (DecimalLengthCheck(sGROSS_NQTE) > 2)
                                    sError7 = sError7 + "\r\n" + string.Format("Line: {0} Column[{1}] - Gross Amt Not Qualifying for Tax Exemption $ up to 2 decimal places.", rowindex + 1, GetColumnName(colIndex));
                            }
                        }

                        //2019-01-18 - validate GROSS_SOG
                        if (sSearchField == "GROSS_SOG")
                        {
                            string sGROSS_SOG = importData.Rows[rowindex][colindex].ToString().Trim();
                            if (sGROSS_SOG != string.Empty)
                            {
                                if (DecimalLengthCheck(sGROSS_SOG) > 2)
                                    sError7 = sError7 + "\r\n" + string.Format("Line: {0} Column[{1}] - Gross Amt of Stock Option Gain $ up to 2 decimal places.", rowindex + 1, GetColumnName(colIndex));
                            }
                        }

                        if (sSearchField == "REC_ID")
                        {
                            isRecIDfound = true;
                            // Allowed record ids are exactly "A", "O" or "R", case-sensitive. A
                            // blank id is reported with its own message instead.
                            string recIdValue = importData.Rows[rowindex][colindex].ToString().Trim();
                            if (string.IsNullOrEmpty(recIdValue))
                            {
                                sError8 += string.Format("\r\nLine: {0} Column[{1}] - REC ID cannot be empty", rowindex + 1, GetColumnName(colIndex));
                                // Moves on to the next column, skipping the value check for a
                                // blank id so only the blank message is added.
                                continue;
                            }
                            if (recIdValue != "A" && recIdValue != "O" && recIdValue != "R")
                            {
                                sError8 += string.Format("\r\nLine: {0} Column[{1}] - REC ID have invalid value", rowindex + 1, GetColumnName(colIndex));
                            }
                        }
                    }

                    if (importData.Columns.Contains("SHARE_TYPE") && importData.Columns.Contains("DATE_SOG"))
                    {
                        string sShareType = importData.Rows[rowindex]["SHARE_TYPE"].ToString().Trim();
                        // A blank DATE_SOG, including a DBNull cell whose text is empty, becomes
                        // the default DateTime with year 1. The checks below treat any year up to
                        // 1900 as "no date". Text that cannot be parsed as a date throws.
                        DateTime sDate = importData.Rows[rowindex]["DATE_SOG"].ToString() != string.Empty ?
                            Convert.ToDateTime(importData.Rows[rowindex]["DATE_SOG"]) : new DateTime();
                        //validate if share type is no have value and date sog have then sgow error or vice versa
                        if (sShareType != string.Empty && sDate.Year <= 1900)
                        {
                            // A share type that is set but has no grant date is reported only when
                            // IsShareTypeField accepts that value.
                            if (IsShareTypeField(sShareType))
                                sError4 = sError4 + "\r\n" + string.Format("Line: {0} Column[{1}] - ESOP/ESOW Granted Date", rowindex + 1, GetColumnName(grantDateIndex));
                        }
                        // The reverse rule: a real grant date with no share type is reported in
                        // its own bucket.
                        if (sDate.Year > 1900 && sShareType == string.Empty)
                        {
                            sError5 = sError5 + "\r\n" + string.Format("Line: {0} Column[{1}] - Share Type cannot be blank", rowindex + 1, GetColumnName(shareTypeIndex));
                        }
                    }
                }

                // The employee table is released only after all rows are checked, because every
                // row's EMP_NO lookup uses it.
                dtIRASEmployee.Dispose();

                // Buckets are joined with a heading each, in this fixed order (1, 2, 3, 4, 6, 5,
                // 7, 8). Empty buckets add nothing, so a clean import returns an empty string
                // apart from the REC_ID column check.
                if (!string.IsNullOrEmpty(sError1))
                    sError += "Required Employee Column\r\n==========================" + sError1 + "\r\n";
                if (!string.IsNullOrEmpty(sError2))
                    sError += "\r\nYEAR value cannot be blank.\r\n=========================" + sError2;
                if (!string.IsNullOrEmpty(sError3))
                    sError += "\r\n\r\nInvalid Share Type value.\r\n=========================" + sError3;
                if (!string.IsNullOrEmpty(sError4))
                    sError += "\r\n\r\nInvalid Granted Date.\r\n=========================" + sError4;
                if (!string.IsNullOrEmpty(sError6))
                    sError += "\r\n\r\nInvalid Share Type.\r\n=========================" + sError6;
                if (!string.IsNullOrEmpty(sError5))
                    sError += "\r\n\r\nShare Type cannot be blank.\r\n=========================" + sError5;
                if (!string.IsNullOrEmpty(sError7))
                    sError += "\r\n\r\nInvalid decimal places.\r\n=========================" + sError7;
                if (!string.IsNullOrEmpty(sError8))
                    sError += "\r\n\r\nInvalid Rec Id. \r\n=========================" + sError8;
                // Tested once after all rows, so a missing REC_ID column is reported a single
                // time.
                if (!isRecIDfound)
                    sError += "\r\n\r\nRec Id column is required.";
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return sError;
        }

        /// <summary>
        /// Returns how many decimal places a numeric string really needs, ignoring trailing zeros:
        /// "1.2300" gives 2, "5" gives 0. Throws for text Convert.ToDecimal cannot parse.
        /// </summary>
        private int DecimalLengthCheck(string value)
        {

            decimal d = Convert.ToDecimal(value);
            // Dividing by one written with many trailing zeros makes the result keep only the
            // decimal places the value needs, so 1.2300 becomes 1.23 with scale 2.
            decimal normalized = d / 1.000000000000000000000000000000000m;
            int[] binary = decimal.GetBits(normalized);
            // The fourth element of decimal.GetBits holds the scale in bits 16 to 23; shifting
            // right by 16 and masking with 0xff isolates it.
            int exponent = (binary[3] >> 16) & 0xff;

            return exponent;
        }

        /// <summary>
        /// Pay-history validator: each row needs a known employee, a period and a cycle. Employees
        /// are checked with one database query per non-blank employee number, and messages use the
        /// raw data column index without header mapping. Missing columns are not reported, so a
        /// sheet without EMPCODE passes that check silently.
        /// </summary>
        protected string ValidateImportPayHistory(PHeader pheader, 
            DataTable importData, DbConnect DbConn)
        {
            string strErrorAll = string.Empty;
            string strErrorMessageBlank = string.Empty;
            string sColumnName = string.Empty;
            string sSearchField = string.Empty;
            string sEmpno = string.Empty;
            Search search = new Search();
            List<Search> search_obj = new List<Search>();
            bool isEmployeeExist = false;
            
            try
            {
                Lorrerex.eSolution.ePayroll.DAL.CategoryDAL catDAL = new Lorrerex.eSolution.ePayroll.DAL.CategoryDAL();
                Lorrerex.eSolution.ePayroll.DAL.CodeDAL cDAL = new Lorrerex.eSolution.ePayroll.DAL.CodeDAL();
                Lorrerex.eSolution.ePayroll.DAL.SQLDAL sqlDal = new Lorrerex.eSolution.ePayroll.DAL.SQLDAL();
                List<CODE_OBJ> codelist = new List<CODE_OBJ>();

                List<CODE_OBJ> codelist1 = new List<CODE_OBJ>();                

                // Both the search object and its list are recreated per row, so each query carries
                // only the current employee's condition.
                for (int rowindex = 0; rowindex < importData.Rows.Count; rowindex++)
                {                    
                    sEmpno = string.Empty;
                    search_obj = new List<Search>();
                    search = new Search();

                    for (int colindex = 0; colindex < importData.Columns.Count; colindex++)
                    {
                        sColumnName = importData.Columns[colindex].ColumnName.ToString().Trim().ToUpper();
                        
                        // Only blankness and existence are tested; the employee number's format is
                        // not checked.
                        if (sColumnName == "EMPCODE")
                        {
                            if (importData.Rows[rowindex][colindex].ToString().Trim() == string.Empty)
                            {
                                strErrorMessageBlank = strErrorMessageBlank + "\r\n" + string.Format("Line: {0} Column[{1}] - employee number  cannot be empty.",
                                    rowindex + 1, GetColumnName(colindex));
                            }
                            else
                            {
                                sEmpno = importData.Rows[rowindex][colindex].ToString().Trim();
                                search.SearchType = "EMP_NO";
                                search.SearchParam = sEmpno;
                                search_obj.Add(search);
                                // HasRecord checks the EMPLOYEE table for a row matching the
                                // single EMP_NO condition built just above.
                                isEmployeeExist = sqlDal.HasRecord(DbConn, search_obj, "EMPLOYEE");
                                if (!isEmployeeExist)
                                {
                                    strErrorMessageBlank = strErrorMessageBlank + "\r\n" + string.Format("Line " + (rowindex + 1).ToString() + " Column[{0}] - Employee number not found in EMPLOYEE table.",
                                     GetColumnName(colindex));
                                }
                                // Recreated after each query; without this a second EMPCODE column
                                // in the same row would add a second condition to the same search
                                // list.
                                search_obj = new List<Search>();
                                search = new Search(); 
                                
                            }
                        }

                        // Period and cycle must be non-blank; their values are not validated here.
                        if (sColumnName == "PERIOD")
                        {
                            if (importData.Rows[rowindex][colindex].ToString().Trim() == string.Empty)
                            {
                                strErrorMessageBlank = strErrorMessageBlank + "\r\n" + string.Format("Line: {0} Column[{1}] - Period  cannot be empty.",
                                    rowindex + 1, GetColumnName(colindex));
                            }
                        }

                        if (sColumnName == "CYCLE")
                        {
                            if (importData.Rows[rowindex][colindex].ToString().Trim() == string.Empty)
                            {
                                strErrorMessageBlank = strErrorMessageBlank + "\r\n" + string.Format("Line: {0} Column[{1}] - Cycle  cannot be empty.",
                                    rowindex + 1, GetColumnName(colindex));
                            }
                        }
                    }                    

                    // Adds a blank line after each row once any error exists, keeping rows
                    // visually separated.
                    if (strErrorMessageBlank != string.Empty)
                        strErrorMessageBlank += "\r\n";
                }                

            }
            catch (Exception exc)
            {
                throw exc;
            }

            return strErrorMessageBlank;
        }

        /// <summary>
        /// Allowance-code validator: each row needs a code, year and description, and a row with
        /// both code and year is also passed to CheckCodeAcross_Allow_OT_SF_RD with type "A".
        /// Column presence is checked after all rows, plus a fixed set of flag columns when the
        /// header's country is Malaysia.
        /// </summary>
        protected string ValidateAllowanceCode(PHeader pheader, DataTable importData, DataTable importExcelHeader)
        {
            string s = string.Empty;
            ERROR_OBJ errobj = new ERROR_OBJ();
            string sError = string.Empty;
            string sColumnName = string.Empty;
            string sSearchField = string.Empty;

            string sCode = string.Empty;
            string sYear = string.Empty;

            bool isCodeFound = false;
            bool isYearFound = false;

            // Spreadsheet position for messages, mapped through the header table as in the
            // tax-form checks.
            int colRow = 0;

            Search search = new Search();
            List<Search> search_obj = new List<Search>();

            
            try
            {
                Lorrerex.eSolution.ePayroll.DAL.SQLDAL sqlDal = new Lorrerex.eSolution.ePayroll.DAL.SQLDAL();             
         
                for (int rowindex = 0; rowindex < importData.Rows.Count; rowindex++)
                {

                    //2010-11-24 - added - because no need to duplicate check for employee
                    sCode = string.Empty;
                    // A fresh search object per row, so nothing set during one row is used by the
                    // next.
                    search_obj = new List<Search>();
                    search = new Search();
                    
                    for (int colindex = 0; colindex < importData.Columns.Count; colindex++)
                    {
                        //2012-01-16 - for multi-languages support.                   
                        colRow = colindex;
                        sSearchField = importData.Columns[colindex].ColumnName.ToString().Trim().ToUpper();
                        if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                        {
                            DataRow[] foundRows;
                            foundRows = importExcelHeader.Select("TDExternalColumnName = '" + sSearchField + "'");
                            if (foundRows != null && foundRows.Length > 0)
                                colRow = importExcelHeader.Rows.IndexOf(foundRows[0]);
                        }
                        // The flag marks that the column exists; the value is kept even when blank
                        // so the cross-check below can skip blank codes.
                        if (sSearchField == "ALLOW_CODE")
                        {
                            isCodeFound = true;
                            if (importData.Rows[rowindex][colindex].ToString().Trim() == string.Empty)
                            {
                                sError = sError + "\r\n" + string.Format("Line: {0} Column[{1}] - code  cannot be empty.",
                                    rowindex + 1, GetColumnName(colRow));
                            }
                            sCode = importData.Rows[rowindex][colindex].ToString().Trim();
                        }

                        if (sSearchField == "YEAR")
                        {
                            isYearFound = true;
                            if (importData.Rows[rowindex][colindex].ToString().Trim() == string.Empty)
                            {
                                sError = sError + "\r\n" + string.Format("Line: {0} Column[{1}] - year  cannot be empty.",
                                    rowindex + 1, GetColumnName(colRow));
                            }
                            sYear = importData.Rows[rowindex][colindex].ToString().Trim();
                        }

                        // The description is only required to be non-blank; it is not kept for
                        // later checks.
                        if (sSearchField == "DESC")
                        {
                            if (importData.Rows[rowindex][colindex].ToString().Trim() == string.Empty)
                            {
                                sError = sError + "\r\n" + string.Format("Line: {0} Column[{1}] - desciption  cannot be empty.",
                                    rowindex + 1, GetColumnName(colRow));
                            }
                        }
                    }
                    // The cross-check runs only when both columns exist and this row has non-blank
                    // values for them, so a blank code or year gets only its blank message.
                    if (isCodeFound & isYearFound && sCode != string.Empty && sYear != string.Empty)
                    {
                        // Any non-empty string returned is treated as an error message and
                        // appended as-is.
                        string result = CheckCodeAcross_Allow_OT_SF_RD(sCode, sYear, "A", dbConnect);
                        if (result != string.Empty) 
                        {
                            sError = sError + "\r\n" + result;
                        }
                    }

                    // Once any error exists, a blank line follows each later row.
                    if (sError != string.Empty)
                        sError += "\r\n";                    

                }
                // Country must equal "MALAYSIA" exactly. Each of these 17 columns is then required
                // and reported separately when missing, even if the sheet has no data rows.
                if (pheader.COUNTRY == "MALAYSIA") 
                {
                    if (!importData.Columns.Contains("IS_GRP")) sError += "IS_GRP column is required.\r\n";
                    if (!importData.Columns.Contains("IS_NPITEM")) sError += "IS_NPITEM column is required.\r\n";
                    if (!importData.Columns.Contains("IS_NPL")) sError += "IS_NPL column is required.\r\n";
                    if (!importData.Columns.Contains("IS_OT")) sError += "IS_OT column is required.\r\n";
                    if (!importData.Columns.Contains("IS_BONUS")) sError += "IS_BONUS column is required.\r\n";
                    if (!importData.Columns.Contains("IS_SOCSO")) sError += "IS_SOCSO column is required.\r\n";
                    if (!importData.Columns.Contains("IS_VOL")) sError += "IS_VOL column is required.\r\n";
                    if (!importData.Columns.Contains("IS_PCB")) sError += "IS_PCB column is required.\r\n";
                    if (!importData.Columns.Contains("IS_ZAKAT")) sError += "IS_ZAKAT column is required.\r\n";
                    if (!importData.Columns.Contains("IS_PCB_FREQ")) sError += "IS_PCB_FREQ column is required.\r\n";
                    if (!importData.Columns.Contains("IS_ADDEPF")) sError += "IS_ADDEPF column is required.\r\n";
                    if (!importData.Columns.Contains("IS_HRD")) sError += "IS_HRD column is required.\r\n";
                    if (!importData.Columns.Contains("IS_RD")) sError += "IS_RD column is required.\r\n";
                    if (!importData.Columns.Contains("IS_BAITULMAL")) sError += "IS_BAITULMAL column is required.\r\n";
                    if (!importData.Columns.Contains("IS_TAX")) sError += "IS_TAX column is required.\r\n";                    
                    if (!importData.Columns.Contains("IS_CP21_22A")) sError += "IS_CP21_22A column is required.\r\n";       
                    if (!importData.Columns.Contains("TAX_EXEMPT_CODE")) sError += "TAX_EXEMPT_CODE column is required.\r\n"; 
                }

                // Tested after all rows, so with zero data rows both ALLOW_CODE and YEAR are
                // reported as missing even when the columns exist.
                if (!isCodeFound)
                {
                    sError += "\r\nALLOW_CODE column is required.";
                }

                if (!isYearFound)
                {
                    sError += "\r\nYEAR column is required.";
                }

            }
            catch (Exception exc)
            {
                throw exc;
            }

            return sError;
        }

        #endregion BPG



    }
}
