/*
 * Reads one worksheet of an uploaded Excel workbook into a single-table DataSet, using a list of
 * TDetail column mappings. ExcellToDataTable first checks the sheet's header cells against the
 * mapped external names. It then works out which sheet column feeds each mapping. After that it
 * copies each data row, applying per-company value conversions, code mappings and date
 * normalisation. Errors inside that work are rethrown with the current row number and a column
 * letter from GetExcelColumnName. IsEmpNo marks the employee-number column that ends a row early,
 * and CheckIsMandatoryField appends empty-value messages to a caller's validation text.
 */
using System;
using System.ServiceModel;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using DataAccess = Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Linq;
using System.Data;
using ObjectLayer = Lorrerex.eSolution.ePayroll.BO;
using System.Net.Mail;
using Lorrerex.eSolution.Class;
using System.Data.Common;
using System.Data.SqlClient;
using Newtonsoft.Json;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using Ionic.Zip;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, EpayrollServiceLibrary.IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Message and SkipColumn are ref lists that are appended to and visible to the caller, and
        /// the caller's tdetails list loses any entry whose header is absent from the sheet.
        /// row_header is read as a 1-based row for the header check and as a 0-based starting index
        /// for data rows. Every column of the result is a string column, positionally aligned with
        /// the surviving tdetails entries.
        /// </summary>
        private DataSet ExcellToDataTable(ref string Message,
           ref List<string> SkipColumn, PDetail pdetail, bool isRowOneHeader, int row_header, char delimiter, List<TDetail> tdetails, DataTable dtNotToUpper = null, string ExportTableName = null)
        {

            // Matches any single character that is not an ASCII letter or digit, so the date
            // parser treats each such character in TDFormat as a separator between day, month and
            // year segments.
            Regex reg = new Regex("[^A-Za-z0-9]");
            DataSet dsFile = new DataSet();
            DataTable dt = new DataTable();
            // Set when at least one unrecognised header is found, so that every unknown header is
            // listed in Message before the import is stopped.
            bool NotMatch = false;

            // row and col record the current position for the catch block's message; both stay 0
            // until the column-ordering and row loops assign them.
            int row = 0;
            int col = 0;
            XlsFile xls = null;
            try
            {
                // Opens the workbook named in the header record and selects the sheet whose name
                // is the detail's external table name; all later cell reads use this active sheet.
                xls = new XlsFile(pdetail.PHeader.PHFileName);
                xls.ActiveSheetByName = pdetail.PDExternalTableName;
                // headings, sae_delete and (for ITSO/JLL) sae are built in the same order as
                // tdetails, so index i in each refers to the same mapping; the later removals keep
                // them in step.
                List<string> headings = new List<string>();
                List<string> sae = new List<string>();
                List<string> sae_delete = new List<string>();
                foreach (TDetail td in tdetails)
                {
                    headings.Add(td.TDExternalColumnName.Trim().ToUpper());
                    sae_delete.Add(td.TDExternalColumnName.Trim().ToUpper());
                    // sae holds internal column names and is only filled for ITSO and JLL; for
                    // other companies it stays empty, which is why its RemoveAt below is guarded
                    // by Count.
                    if (pdetail.PHeader.InterfaceCompanies == "ITSO" || pdetail.PHeader.InterfaceCompanies == "JLL")
                        sae.Add(td.TDColumnName.Trim().ToUpper());
                }

                // A mapping with an external name but an empty internal name marks a sheet column
                // to be tolerated and ignored; for JLL the name gets the same single-space
                // treatment as the JLL headers below.
                foreach (TDetail td in tdetails)
                {
                    if (td.TDExternalColumnName.Trim() != string.Empty && td.TDColumnName == string.Empty)
                    {
                        if (pdetail.PHeader.InterfaceCompanies == "JLL")
                            SkipColumn.Add(SetSingleSpaceBetweenWords(td.TDExternalColumnName.Trim().ToUpper()));
                        else
                            SkipColumn.Add(td.TDExternalColumnName.Trim().ToUpper());
                    }
                }
                // Header validation pass over every used column of row row_header. A null header
                // cell is skipped, and each non-null header is upper-cased, trimmed and given
                // single spacing before it is compared.
                for (int i = 0; i < xls.GetColCount(xls.ActiveSheet); i++)
                {
                    if (xls.GetCellValue(row_header, i + 1) != null)
                    {
                        string columns = xls.GetCellValue(row_header, i + 1).ToString().ToUpper().Trim();
                        if (pdetail.PHeader.InterfaceCompanies == "JLL")
                            columns = SetSingleSpaceBetweenWords(columns);
                        // Runs of whitespace inside a multi-word header are collapsed to one
                        // space, so "BASIC   PAY" compares equal to a mapping of "BASIC PAY".
                        if (columns.Split(new char[] { ' ' }).Length > 1)
                            columns = Regex.Replace(columns, "\\s+", " ");
                        if (!headings.Contains(columns))
                        {
                            // A substring test on the accumulated text, so a header whose text
                            // already appears anywhere in Message, including an earlier report, is
                            // not reported again.
                            if (!Message.Contains(columns))
                            {
                                if (!SkipColumn.Contains(columns))
                                {
                                    Message += "\r\nColumn not found : " + columns;
                                    NotMatch = true;
                                }
                            }
                        }
                        // Whatever remains in sae_delete after this loop is a mapping whose
                        // external name never appeared in the header row.
                        sae_delete.Remove(columns);
                    }
                }

                if (NotMatch)
                {
                    throw new Exception("Not Found Error");
                }

                // Each missing mapping is removed by the position of its first occurrence in
                // headings, so duplicates in the mapping list are removed one at a time.
                if (sae_delete.Count > 0)
                {
                    for (int i = 0; i < sae_delete.Count; i++)
                    {
                        TDetail tdetail = new TDetail();
                        tdetail.TDColumnName = sae_delete[i].ToString();

                        int idx = headings.IndexOf(sae_delete[i].ToString());
                        headings.RemoveAt(idx);
                        // tdetails is the caller's list and is modified in place. The entry at the
                        // same position as the removed heading is dropped, along with its internal
                        // name in sae.
                        tdetails.RemoveAt(idx);
                        if (sae.Count > 0)
                            sae.RemoveAt(idx);
                    }
                }

                // col_order[i] is the 0-based sheet column that feeds heading i.
                int[] col_order = new int[headings.Count];
                int row_start = 0;
                // With a header row, each heading is located by scanning row 1 of the sheet,
                // regardless of row_header; a heading with no match keeps col_order 0 and so reads
                // the first column.
                if (isRowOneHeader)
                {
                    for (int i = 0; i < headings.Count; i++)
                    {

                        for (int j = 0; j < xls.GetColCount(xls.ActiveSheet); j++)
                        {
                            col = i;
                            // An empty cell anywhere before the match in row 1 stops the import,
                            // because the scan reads every column up to the matching one.
                            if (xls.GetCellValue(row_start + 1, j + 1) == null)
                                throw new Exception("Invalid Excel Column.");
                            string columns = xls.GetCellValue(row_start + 1, j + 1).ToString().ToUpper().Trim();
                            if (columns.Split(new char[] { ' ' }).Length > 1)
                                columns = Regex.Replace(columns, "\\s+", " ");

                            sae_delete.Remove(columns);


                            if (headings[i].ToUpper().Trim() == columns)
                            {
                                col_order[i] = j;
                                break;
                            }
                        }
                    }
                    row_start = 1;
                }
                else
                {
                    // Without a header row the mapping order is taken to be the sheet's column
                    // order: heading 0 reads column A, heading 1 reads column B, and so on.
                    for (int i = 0; i < headings.Count; i++)
                    {
                        col_order[i] = i;
                    }
                }


                // DataTable columns are added in heading order so that dr[index] in the row loop
                // lines up with headings[index] and tdetails[index].
                for (int i = 0; i < headings.Count; i++)
                {
                    // The table name is taken from the first mapping only; TABLE_REF imports are
                    // keyed by internal names, others by external headings, and a blank name
                    // becomes a placeholder "deletethis" plus its position.
                    if (tdetails[0].TDTableName == "TABLE_REF")
                    {
                        if (tdetails[i].TDColumnName.Trim() == "")
                        {
                            dt.Columns.Add("deletethis" + i.ToString(), typeof(System.String));
                        }
                        else
                        {
                            dt.Columns.Add(tdetails[i].TDColumnName, typeof(System.String));
                        }
                    }
                    else
                    {
                        if (headings[i].ToString() == "")
                        {
                            dt.Columns.Add("deletethis" + i.ToString(), typeof(System.String));
                        }
                        else
                        {
                            // Oracle sheets may repeat a heading; a repeated name gets its
                            // position appended, for example a second "NAME" at position 4 becomes
                            // "NAME_4", because a DataTable rejects duplicate column names.
                            if (pdetail.PHeader.InterfaceCompanies == "Oracle")
                            {
                                if (dt.Columns.Contains(headings[i].ToString()))
                                    dt.Columns.Add(headings[i].ToString() + "_" + i.ToString(), typeof(System.String));
                                else
                                    dt.Columns.Add(headings[i].ToString(), typeof(System.String));
                            }
                            else if (pdetail.PHeader.InterfaceCompanies == "ITSO" || pdetail.PHeader.InterfaceCompanies == "JLL")
                                dt.Columns.Add(sae[i].ToString(), typeof(System.String));
                            else
                                dt.Columns.Add(headings[i].ToString(), typeof(System.String));
                        }
                    }
                }


                // Data starts at 0-based index row_header, which is sheet row row_header + 1. For
                // example, row_header 3 starts at sheet row 4. With row_header 1 the start is 1
                // (sheet row 2) when isRowOneHeader is set and 0 (sheet row 1) otherwise.
                if (row_header != 1)
                    row_start = row_header;

                if (xls.GetColCount(xls.ActiveSheet) > 0)
                {
                    // rowNo is 0-based and cells are read at rowNo + 1, so the last pass reads
                    // sheet row GetRowCount.
                    for (int rowNo = row_start; rowNo < xls.GetRowCount(xls.ActiveSheet); rowNo++)
                    {
                        row = rowNo;
                        DataRow dr = dt.NewRow();
                        // Both objects are created once per sheet row; mappingDAL serves the
                        // category lookups for every cell of that row.
                        MappingDAL mappingDAL = new MappingDAL();
                        MappingBAL mappingBAL = new MappingBAL(zo);
                        // A row is added to the table only if some cell set this flag: a non-null
                        // cell, an empty mapped cell, a successful mapping or a parsed date.
                        bool isValidate = false;
                        for (int excelColumnIndex = 0; excelColumnIndex < headings.Count; excelColumnIndex++)
                        {
                            col = excelColumnIndex;
                            // A present but blank employee-number cell ends the column loop for
                            // this row; the row is still kept if earlier columns already set
                            // isValidate, with later columns left as DBNull.
                            if (IsEmpNo(headings[excelColumnIndex].ToString().Trim()))
                            {
                                if (xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1) != null
                                && xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1).ToString().ToUpper().Trim() == string.Empty)
                                {
                                    break;
                                }
                            }
                            // A null cell leaves the DataRow value as DBNull, which the mapping
                            // and date checks below read as an empty string.
                            if (xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1) != null)
                            {
                                // These two columns keep their original letter case; every other
                                // column is upper-cased unless listed in dtNotToUpper.
                                if (headings[excelColumnIndex].ToUpper().Trim() == "E_PASS" || headings[excelColumnIndex].ToUpper().Trim() == "EMAIL_AC_NO")
                                {
                                    dr[excelColumnIndex] = xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1).ToString().Trim();

                                }
                                else if (dtNotToUpper != null && dtNotToUpper.Rows.Count > 0)
                                {
                                    var NotToUpperItem = dtNotToUpper.AsEnumerable().Where(x => x["COLUMNNAME"].ToString().Trim() == headings[excelColumnIndex].ToUpper().Trim()).FirstOrDefault();
                                    if (NotToUpperItem != null)
                                        dr[excelColumnIndex] = xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1).ToString().Trim();
                                    else
                                        dr[excelColumnIndex] = xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1).ToString().ToUpper().Trim();
                                }
                                else
                                {
                                    // ITSO conversions turn sheet words into single-letter codes,
                                    // for example "FEMALE" to "F" and "WEEKS" to "W"; an
                                    // unrecognised word becomes an empty string rather than an
                                    // error.
                                    if (pdetail.PHeader.InterfaceCompanies == "ITSO" && tdetails[excelColumnIndex].TDColumnName.ToUpper().Trim() == "EMP_NO")
                                    {
                                        dr[excelColumnIndex] = xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1).ToString().ToUpper().Trim().Replace("-SG", "");
                                    }
                                    else if (pdetail.PHeader.InterfaceCompanies == "ITSO" && tdetails[excelColumnIndex].TDColumnName.ToUpper().Trim() == "SEX")
                                    {
                                        if (xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1).ToString().ToUpper().Trim() == "MALE")
                                            dr[excelColumnIndex] = "M";
                                        else if (xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1).ToString().ToUpper().Trim() == "FEMALE")
                                            dr[excelColumnIndex] = "F";
                                        else
                                            dr[excelColumnIndex] = "";
                                    }
                                    else if (pdetail.PHeader.InterfaceCompanies == "ITSO" && tdetails[excelColumnIndex].TDColumnName.ToUpper().Trim() == "IC_CHECK_NO")
                                    {
                                        if (xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1).ToString().ToUpper().Trim() == "MONTHS")
                                            dr[excelColumnIndex] = "M";
                                        else if (xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1).ToString().ToUpper().Trim() == "WEEKS")
                                            dr[excelColumnIndex] = "W";
                                        else if (xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1).ToString().ToUpper().Trim() == "DAYS")
                                            dr[excelColumnIndex] = "D";
                                        else
                                            dr[excelColumnIndex] = "";
                                    }
                                    else if (pdetail.PHeader.InterfaceCompanies == "ITSO" && tdetails[excelColumnIndex].TDColumnName.ToUpper().Trim() == "SALTYPE")
                                    {
                                        if (xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1).ToString().ToUpper().Trim() == "MONTHLY")
                                            dr[excelColumnIndex] = "M";
                                        else if (xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1).ToString().ToUpper().Trim() == "YEARLY")
                                            dr[excelColumnIndex] = "Y";
                                        else
                                            dr[excelColumnIndex] = "";
                                    }
                                    else if (pdetail.PHeader.CUSTOMIZE_COMPANY == "SBFM" && tdetails[excelColumnIndex].TDColumnName.ToUpper().Trim() == "BANK_ID")
                                    {
                                        if (xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1).ToString().ToUpper().Trim() == "")
                                            dr[excelColumnIndex] = "CHEQ";
                                        else
                                            dr[excelColumnIndex] = xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1).ToString().ToUpper().Trim();
                                    }
                                    else
                                        dr[excelColumnIndex] = xls.GetCellValue(rowNo + 1, col_order[excelColumnIndex] + 1).ToString().ToUpper().Trim();
                                }
                                isValidate = true;
                            }
                            // Category ids from 1 to 100000 select a code mapping table; the table
                            // is loaded again for every mapped cell of every row.
                            if (tdetails[excelColumnIndex].Category.ID != 0 && tdetails[excelColumnIndex].Category.ID < 100001)
                            {
                                Mapping mapping = new Mapping();
                                mapping.Category = tdetails[excelColumnIndex].Category;

                                DataTable dtMap = mappingDAL.Load(mapping.Category, zo);
                                // For the Oracle country address column, each firstvalue is
                                // replaced by its description from GetDescriptionByMCID before
                                // matching.
                                if (pdetail.PHeader.InterfaceCompanies == "Oracle")
                                {
                                    if (headings[excelColumnIndex].ToString().Trim() == "COUNTRY - ADDRESSES")
                                    {
                                        for (int i = 0; i < dtMap.Rows.Count; i++)
                                        {
                                            dtMap.Rows[i]["firstvalue"] = GetDescriptionByMCID(mapping.Category.ID.ToString(), dtMap.Rows[i]["firstvalue"].ToString(), zo);
                                        }
                                    }
                                }
                                // An empty or null cell needs no mapping and still counts toward
                                // keeping the row.
                                if (string.IsNullOrEmpty(dr[excelColumnIndex].ToString()))
                                    isValidate = true;
                                else
                                {
                                    // Single quotes are doubled because the value is embedded in a
                                    // DataTable filter expression, where a quote inside a literal
                                    // must be escaped.
                                    DataRow[] drMap = dtMap.Select("secondvalue='" + dr[excelColumnIndex].ToString().Replace("'", "''") + "'");
                                    if (drMap.Any())
                                    {
                                        // The match is on the whole value, so the Replace in
                                        // effect turns the cell into the upper-cased firstvalue of
                                        // the first matching row.
                                        dr[excelColumnIndex] = dr[excelColumnIndex].ToString().ToUpper().Replace(drMap[0]["secondvalue"].ToString().ToUpper(), drMap[0]["firstvalue"].ToString().ToUpper());
                                        isValidate = true;
                                    }
                                    else if (pdetail.PHeader.InterfaceCompanies == "JLL") { }
                                    else
                                        throw new Exception("Mapping Not Found - " + dr[excelColumnIndex].ToString());

                                }
                            }
                            // Columns whose type contains "DATE" are rewritten to yyyy-MM-dd text.
                            // Dates with "-" or "/" are parsed by position against TDFormat, and
                            // other values are read as Excel serial numbers.
                            if (tdetails[excelColumnIndex].TDColumnType != null && tdetails[excelColumnIndex].TDColumnType.Contains("DATE"))
                            {
                                // An empty date cell is left as it is, and the remaining checks
                                // for this column are skipped.
                                if (dr[excelColumnIndex].ToString().Trim() == string.Empty)
                                    continue;

                                // These assignments change the caller's TDetail objects, so the
                                // normalised .NET format persists for later rows and after the
                                // method returns.
                                if (tdetails[excelColumnIndex].TDFormat.ToUpper().Trim() == "YYYY-MM-DD")
                                    tdetails[excelColumnIndex].TDFormat = "yyyy-MM-dd";
                                if (tdetails[excelColumnIndex].TDFormat.ToUpper().Trim() == "DD-MM-YYYY")
                                    tdetails[excelColumnIndex].TDFormat = "dd-MM-yyyy";
                                if (tdetails[excelColumnIndex].TDFormat.ToUpper().Trim() == "MM-DD-YYYY")
                                    tdetails[excelColumnIndex].TDFormat = "MM-dd-yyyy";
                                // Positional parsing requires the value to have exactly the same
                                // character positions as TDFormat; a value such as a one-digit day
                                // shifts every later segment.
                                if (dr[excelColumnIndex].ToString().Contains("-") || dr[excelColumnIndex].ToString().Contains("/"))
                                {
                                    int day = 0;
                                    int month = 0;
                                    int year = 0;

                                    int charcount = 0;
                                    // Trace for "dd-MM-yyyy": the separator at index 2 closes a
                                    // two-character segment read as day. The one at index 5 closes
                                    // the month at value index 3, length 2. At the last index, 9,
                                    // the year is read from value index 6 with length 4.
                                    for (int i = 0; i < tdetails[excelColumnIndex].TDFormat.Length; i++)
                                    {
                                        if (reg.IsMatch(tdetails[excelColumnIndex].TDFormat[i].ToString()))
                                        {
                                            if (tdetails[excelColumnIndex].TDFormat.Substring(i - charcount, charcount).ToUpper().Contains("D"))
                                            {
                                                int.TryParse(dr[excelColumnIndex].ToString().Substring(i - charcount, charcount), out day);
                                            }
                                            else if (tdetails[excelColumnIndex].TDFormat.Substring(i - charcount, charcount).ToUpper().Contains("M"))
                                            {
                                                int.TryParse(dr[excelColumnIndex].ToString().Substring(i - charcount, charcount), out month);

                                            }
                                            else
                                            {
                                                int.TryParse(dr[excelColumnIndex].ToString().Substring(i - charcount, charcount), out year);
                                            }
                                            charcount = 0;
                                        }
                                        else
                                        {
                                            // The final segment has no closing separator, so it is
                                            // read when the last format character is reached, with
                                            // its length extended by one for day and year.
                                            if (i == tdetails[excelColumnIndex].TDFormat.Length - 1)
                                            {
                                                if (tdetails[excelColumnIndex].TDFormat.Substring(i - charcount, charcount).ToUpper().Contains("D"))
                                                {
                                                    int.TryParse(dr[excelColumnIndex].ToString().Substring(i - charcount, charcount + 1), out day);
                                                }
                                                else if (tdetails[excelColumnIndex].TDFormat.Substring(i - charcount, charcount).ToUpper().Contains("M"))
                                                {
                                                    int.TryParse(dr[excelColumnIndex].ToString().Substring(i - charcount, charcount), out month);

                                                }
                                                else
                                                {
                                                    int.TryParse(dr[excelColumnIndex].ToString().Substring(i - charcount, charcount + 1), out year);
                                                }
                                            }
                                            else
                                            {
                                                charcount++;
                                            }
                                        }
                                    }
                                    // A segment that fails to parse stays 0, and the DateTime
                                    // constructor then throws for month or day 0, which the catch
                                    // block reports with this row and column.
                                    dr[excelColumnIndex] = new DateTime(year, month, day).ToString("yyyy-MM-dd");
                                    isValidate = true;
                                }
                                else
                                {
                                    // A plain number is taken as an OLE Automation date serial,
                                    // the form FlexCel returns for date cells; a non-numeric value
                                    // without separators is left unchanged.
                                    double serialDate = 0;
                                    if (double.TryParse(dr[excelColumnIndex].ToString(), out serialDate))
                                    {
                                        dr[excelColumnIndex] = DateTime.FromOADate(serialDate).ToString("yyyy-MM-dd");
                                        isValidate = true;
                                    }
                                }
                            }
                        }
                        if (isValidate)
                            dt.Rows.Add(dr);

                    }
                }
            }
            catch (Exception ex)
            {
                // The reported line is the 1-based sheet row; the column letter comes from col,
                // which holds the heading position rather than the sheet column in col_order.
                throw new Exception(ex.Message + "\r\nLine Number:" + (row + 1) + "\r\nColumn:" + GetExcelColumnName(col + 1));
            }
            finally
            {
                xls = null;
            }

            // JLL post-processing for three target tables runs after the try block, so failures
            // here are not given row and column details.
            if (pdetail.PHeader.InterfaceCompanies == "JLL" && (tdetails[0].TDTableName == "EMPLOYEE" || tdetails[0].TDTableName == "EMP_PROS" || tdetails[0].TDTableName == "EMP_ALW"))
            {
                // Get column to be deleted.
                var columnsToDelete = dt.Columns.Cast<DataColumn>()
                .Where(c => c.ColumnName.StartsWith("Column", StringComparison.OrdinalIgnoreCase))
                    .ToList();

                // Remove columns.
                foreach (var c in columnsToDelete)
                {
                    dt.Columns.Remove(c);
                }

                if (tdetails[0].TDTableName == "EMPLOYEE") EmployeeCodeAutoInsert(dt, pdetail.PHeader.PERIOD, pdetail.PHeader.CYCLE, zo);
                if (tdetails[0].TDTableName == "EMP_PROS") CareerCodeAutoInsert(dt, pdetail.PHeader.PERIOD, pdetail.PHeader.CYCLE, zo);
                if (tdetails[0].TDTableName == "EMP_ALW")
                {
                    // IS_PCB is added when absent and given caption "NCHAR"; every row is then set
                    // to "A" for IS_PCB and "T" for IS_PAY_MONTHLY, which must already be a column
                    // or the indexer throws.
                    if (!dt.Columns.Contains("IS_PCB"))
                    {
                        dt.Columns.Add("IS_PCB", typeof(string));
                        dt.Columns["IS_PCB"].Caption = "NCHAR";
                    }
                    foreach (DataRow dr in dt.Rows)
                    {
                        dr["IS_PCB"] = "A";
                        dr["IS_PAY_MONTHLY"] = "T";
                    }
                    // The first four characters of PERIOD are passed as the year, so PERIOD must
                    // have at least four characters.
                    AllowanceCodeAndYearAutoInsert(dt, pdetail.PHeader.PERIOD.Substring(0, 4), zo);
                }
            }

            // The DataSet always holds exactly one table, in mapping order.
            dsFile.Tables.Add(dt);

            return dsFile;
        }

        /// <summary>
        /// Exact, case-sensitive comparison against four names; the caller passes trimmed,
        /// upper-cased headings.
        /// </summary>
        protected bool IsEmpNo(string Column)
        {
            if (Column == "EMP_NO" || Column == "EMP_CODE" || Column == "EMPNO" || Column == "EMPCODE")
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Converts a 1-based column number to letters in bijective base 26. For example, 28 gives
        /// modulo 1 ("B"), then dividend 1 gives "A", so the result is "AB"; 26 gives "Z", and 0 or
        /// less gives an empty string.
        /// </summary>
        private string GetExcelColumnName(int columnNumber)
        {
            int dividend = columnNumber;
            string columnName = String.Empty;
            int modulo;

            while (dividend > 0)
            {
                modulo = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
                dividend = (int)((dividend - modulo) / 26);
            }

            return columnName;
        }
        /// <summary>
        /// Here IsValidate being set to true means an error was found. An empty string adds a
        /// message with the 1-based line and the column name from GetColumnName, while a null value
        /// adds nothing.
        /// </summary>
        private void CheckIsMandatoryField(string value, ref bool IsValidate, ref string validate_message, int line, int excelColumnIndex, string columnName)
        {
            if (value == string.Empty)
            {
                IsValidate = true;
                validate_message += "\r\nLine " + (line + 1).ToString() + " Column[" + GetColumnName(excelColumnIndex, null) + "] - " + columnName.Trim() + " cannot be empty.";
            }
        }
    }
}
