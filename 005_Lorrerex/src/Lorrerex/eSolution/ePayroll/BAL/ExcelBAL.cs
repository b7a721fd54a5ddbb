/*
 * Reads an uploaded Excel sheet into a DataTable shaped by the column mappings stored for an
 * import template, and writes DataTables or comma-separated text back out as spreadsheets.
 * ProcessExcelFileTable loads the template header and its detail rows, parses the delimiter and
 * header-row settings from the template condition, and hands the file to ExcellToDataTable.
 * ExcellToDataTable checks the sheet headings against the mappings, builds string columns and
 * converts each cell for case, category value mapping and dates. ProcessExcelFileTable then sets
 * each column's MaxLength and Caption from the mappings and drops placeholder and skip columns.
 * The detail list is shared by reference, so mappings that ExcellToDataTable removes are gone from
 * the caller's list too. preparetable builds a worksheet fragment that ConvertToXls wraps into a
 * SpreadsheetML workbook file.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FlexCel.XlsAdapter;
using FlexCel.Core;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Follows the inherited dbconnect rule. A connection given to the constructor is reused and
    /// left open; otherwise ProcessExcelFileTable opens and closes its own.
    /// </summary>
    public class ExcelBAL : BaseBAL, IExcelBAL
    {
        #region Constructors
        /// <summary>
        /// This is the default constructor.
        /// </summary>
        public ExcelBAL() { }

        /// <summary>
        /// Initializes a new instance of the ExcelBAL class based on the references for all of the contained items.
        /// Your application should call this method whenever it needs to instantiate a new instance of the ExcelBAL class.
        /// </summary>
        /// <param name="dbconnect"></param>
        public ExcelBAL(DbConnect dbconnect) : base(dbconnect)
        {
            this.dbconnect = dbconnect;
        }
        #endregion
        #region Methord
        /// <summary>
        /// Returns 1 only when the sheet yielded at least one data row, and 0 otherwise. A result
        /// of 0 includes a heading that matches no mapping, in which case ds is null and Message
        /// lists each unknown column. It also includes a call whose PHID equals tempthid. Any
        /// exception is rethrown after the owned connection is closed.
        /// </summary>
        public int ProcessExcelFileTable(PDetail pdetail, ref DataSet ds, ref string Message, ref string exporttablename, ref int tempthid, AccessToken accesstoken)
        {
            var dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            THeaderBAL theaderbal;
            TDetailBAL tdetailbal;
            RelationMappingBAL relationmappingbal;
            int intretvar = 0;
            THeader theader;
            bool isheader = false;
            int row_header = 1;
            char delimiter = ',';
            bool isDbConnectnull = false;
            try
            {
                if (dbconnect == null)
                {
                    isDbConnectnull = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                }
                // tempthid acts as a last-processed marker held by the caller. It is set to PHID
                // before loading, so repeating a call with the same header id does nothing and
                // leaves ds as it was passed in.
                if (tempthid != pdetail.PHeader.PHID)
                {
                    tempthid = pdetail.PHeader.PHID;
                    theaderbal = new THeaderBAL(dbconnect);
                    theader = pdetail.TCondition.THeader;
                    // LoadSingle fills the THeader held by the condition in place. The detail rows
                    // are then loaded for that same header object.
                    theaderbal.LoadSingle(ref theader, accesstoken);

                    tdetailbal = new TDetailBAL(dbconnect);
                    relationmappingbal = new RelationMappingBAL(dbconnect);

                    DataTable dtTDetail = tdetailbal.LoadbyTHeader(theader, accesstoken).Tables[0];
                    List<TDetail> lstTDetail = new List<TDetail>();
                    
                    var regionRgx = new Regex("[^A-Za-z0-9]");

                    Mapping pmapping = new Mapping();

                    // The condition value is split on double quotes. The first character of the
                    // second piece becomes the delimiter, and when there are more than four pieces
                    // the fourth is read as the header row number. For a value shaped like
                    // DELIMITER="," HEADER="3" the pieces are DELIMITER=, the comma, HEADER=, 3
                    // and an empty string, giving ',' and row 3. A value with no quoted part
                    // throws here.
                    delimiter = pdetail.TCondition.Value.ToString().Split('"')[1].Substring(0, 1).ToCharArray()[0];

                    if (pdetail.TCondition.Value.ToString().Split('"').Length > 4)
                    {
                        row_header = Convert.ToInt16(pdetail.TCondition.Value.ToString().Split('"')[3]);
                    }
                    // Builds one TDetail per detail row, so list index equals row index. Rows with
                    // an internal column name get the full mapping: length, type, category from
                    // TDMappingType, format and external name. Rows with only an external name get
                    // just that name and type, and rows with neither keep TDetail defaults.
                    // TDLength and TDMappingType go through int.Parse, so a blank or non-numeric
                    // value throws.
                    for (int i = 0; i < dtTDetail.Rows.Count; i++)
                    {
                        lstTDetail.Add(new TDetail());
                        if (dtTDetail.Rows[i]["TDTableName"].ToString().Trim() != "")
                        {
                            lstTDetail[lstTDetail.Count - 1].TDTableName = dtTDetail.Rows[i]["TDTableName"].ToString().ToUpper();
                        }
                        if (dtTDetail.Rows[i]["TDColumnName"].ToString().Trim() != "")
                        {
                            lstTDetail[lstTDetail.Count - 1].TDColumnName = dtTDetail.Rows[i]["TDColumnName"].ToString().ToUpper();
                            lstTDetail[lstTDetail.Count - 1].TDLength = int.Parse(dtTDetail.Rows[i]["TDLength"].ToString());
                            lstTDetail[lstTDetail.Count - 1].TDColumnType = dtTDetail.Rows[i]["TDColumnType"].ToString().ToUpper();
                            lstTDetail[lstTDetail.Count - 1].Category.ID = int.Parse(dtTDetail.Rows[i]["TDMappingType"].ToString());
                            lstTDetail[lstTDetail.Count - 1].TDFormat = dtTDetail.Rows[i]["TDFormat"].ToString();
                            lstTDetail[lstTDetail.Count - 1].TDExternalColumnName = dtTDetail.Rows[i]["TDExternalColumnName"].ToString();
                        }
                        else
                        {
                            if (dtTDetail.Rows[i]["TDExternalColumnName"].ToString().Trim() != "")
                            {
                                lstTDetail[lstTDetail.Count - 1].TDExternalColumnName = dtTDetail.Rows[i]["TDExternalColumnName"].ToString();
                                lstTDetail[lstTDetail.Count - 1].TDColumnType = dtTDetail.Rows[i]["TDColumnType"].ToString().ToUpper();
                            }
                        }
                    }
                    #region For Upload Timecard            
                    // The first detail row names the target table, so the template needs at least
                    // one detail row. The same name selects the table whose keep-case column list
                    // is loaded below.
                    exporttablename = lstTDetail[0].TDTableName;
                    // HEADER anywhere in the condition, in any case, marks row one as a heading
                    // row. A header row other than 1 turns that off, so ExcellToDataTable maps
                    // columns by position and starts data just below row_header.
                    isheader = pdetail.TCondition.Value.ToUpper().Contains("HEADER");
                    if (row_header != 1)
                    {
                        isheader = false;
                    }

                    List<string> SkipColumn = new List<string>();
                    ImportModuleDAL importmoduledal = new ImportModuleDAL();
                    DataTable dtNotToUpper = new DataTable();
                    // With PHeader.ToUpper false, dtNotToUpper lists the columns whose cell text
                    // keeps its case. Otherwise it stays an empty table and every value is
                    // upper-cased.
                    if (pdetail.PHeader.ToUpper == false)
                    {
                        dtNotToUpper = importmoduledal.LoadToUpperTable(exporttablename, dbconnect);
                    }
                    // ExcellToDataTable may remove entries from lstTDetail and rewrite their
                    // TDFormat, so the loops below see the trimmed list rather than the one built
                    // above.
                    ds = ExcellToDataTable(ref Message, ref SkipColumn, pdetail, isheader, row_header, delimiter, lstTDetail, accesstoken, dtNotToUpper);
                    int tblrefstart = 0;
                    if (ds != null)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            intretvar = 1;
                            CategoryBAL cbal = new CategoryBAL(dbconnect);

                            // The loop addresses the result column and the mapping entry at the
                            // same index, tblrefstart + i, and moves the offset forward past
                            // entries whose external name is null. For example, with entry 1 null,
                            // i = 1 jumps to index 2 and every later index shifts by one. Once the
                            // offset reaches the column count, the remaining iterations do
                            // nothing.
                            for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                            {
                                while (tblrefstart + i < ds.Tables[0].Columns.Count && lstTDetail[tblrefstart + i].TDExternalColumnName == null)
                                {
                                    tblrefstart++;
                                }
                                if (tblrefstart + i == ds.Tables[0].Columns.Count)
                                {
                                    continue;
                                }
                                if (lstTDetail[tblrefstart + i].TDExternalColumnName != null)
                                {
                                    // A positive TDLength becomes the column's MaxLength; zero or
                                    // less leaves the default unlimited length.
                                    if (Convert.ToInt32(lstTDetail[tblrefstart + i].TDLength) > 0)
                                    {
                                        ds.Tables[0].Columns[tblrefstart + i].MaxLength = Convert.ToInt32(lstTDetail[tblrefstart + i].TDLength);
                                    }
                                    // Types FR, DR and AT, and category ids above 100000, get a
                                    // caption made of the column type, a fixed separator and the
                                    // category code looked up through LoadTimeCardbyID. Every
                                    // other column's caption is just its type.
                                    if (lstTDetail[i].TDColumnType.Trim().ToUpper() == "FR" || lstTDetail[i].TDColumnType.Trim().ToUpper() == "DR" || lstTDetail[tblrefstart + i].TDColumnType.Trim().ToUpper() == "AT" || lstTDetail[tblrefstart + i].Category.ID > 100000)
                                    {
                                        Category category = lstTDetail[i].Category;
                                        cbal.LoadTimeCardbyID(ref category, accesstoken);
                                        ds.Tables[0].Columns[tblrefstart + i].Caption = lstTDetail[tblrefstart + i].TDColumnType + "!@!::!@!" + category.Code;
                                    }
                                    else
                                        ds.Tables[0].Columns[tblrefstart + i].Caption = lstTDetail[tblrefstart + i].TDColumnType;
                                }
                            }
                            // deletethis0 to deletethisN-1 are the placeholders ExcellToDataTable
                            // gave to blank mapping names. They are removed only after the caption
                            // loop has used their positions. N is taken before any removal, which
                            // covers every suffix because each suffix is below the original column
                            // count.
                            int numberoftable = ds.Tables[0].Columns.Count;
                            for (int i = 0; i < numberoftable; i++)
                            {
                                if (ds.Tables[0].Columns["deletethis" + i.ToString()] != null)
                                {
                                    ds.Tables[0].Columns.Remove("deletethis" + i.ToString());
                                }
                            }
                        }
                    }
                    #endregion
                    if (ds != null)
                    {
                        // Columns named in SkipColumn, meaning external names with no internal
                        // column, are removed. i is decremented so the column that slides into the
                        // freed index is checked too.
                        for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                        {
                            if (SkipColumn.Contains(ds.Tables[0].Columns[i].ToString()))
                            {
                                ds.Tables[0].Columns.RemoveAt(i);
                                i--;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isDbConnectnull == true)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return intretvar;
        }

        /// <summary>
        /// Opens the workbook, selects the sheet named by PDExternalTableName, and returns a
        /// DataSet with one all-string DataTable. It returns null when the heading row holds a name
        /// that matches no mapping. row_header is the 1-based heading row. isRowOneHeader selects
        /// name-based column matching against row 1; otherwise mapping i reads sheet column i.
        /// </summary>
        private DataSet ExcellToDataTable(ref string Message, ref List<string> SkipColumn, PDetail pdetail, bool isRowOneHeader, int row_header, char delimiter, List<TDetail> tdetails, AccessToken accesstoken, DataTable dtNotToUpper)
        {
            var regionRgx = new Regex("[^A-Za-z0-9]");
            DataSet DS = new DataSet();
            DataTable DT = new DataTable();
            bool isanymissingcolumn = false;
            XlsFile xls = null;
            try
            {
                #region Determine Column Heading
                xls = new XlsFile(pdetail.PHeader.PHFileName);
                xls.ActiveSheetByName = pdetail.PDExternalTableName;
                // headings and columnnames start as the same upper-cased, trimmed external names,
                // one per mapping. columnnames is then whittled down to names the sheet does not
                // contain.
                List<string> headings = new List<string>();
                List<string> columnnames = new List<string>();
                foreach (TDetail td in tdetails)
                {
                    headings.Add(td.TDExternalColumnName.Trim().ToUpper());
                    columnnames.Add(td.TDExternalColumnName.Trim().ToUpper());
                }
                // SkipColumn gets the external names whose mapping has an empty internal column
                // name. Such headings are accepted in the sheet, and the caller drops their
                // columns afterwards.
                foreach (TDetail td in tdetails)
                {
                    if (td.TDExternalColumnName.Trim() != string.Empty && td.TDColumnName == string.Empty)
                    {
                        SkipColumn.Add(td.TDExternalColumnName.Trim().ToUpper());
                    }
                }
                // Scans the heading row; FlexCel rows and columns are 1-based. An unknown heading
                // is reported once in Message unless it is a skip column, and any report makes the
                // method return null. A heading whose text already appears anywhere in Message is
                // neither reported nor flagged. Every heading seen is struck from columnnames, one
                // occurrence at a time.
                for (int j = 0; j < xls.GetColCount(xls.ActiveSheet); j++)
                {
                    if (xls.GetCellValue(row_header, j + 1) != null)
                    {
                        string col = xls.GetCellValue(row_header, j + 1).ToString().ToUpper().Trim();
                        if (headings.Contains(col) == false)
                        {
                            if (Message.Contains(col) == false)
                            {
                                if (SkipColumn.Contains(col) == false)
                                {
                                    Message += "\r\nColumn not found : " + col;
                                    isanymissingcolumn = true;
                                }
                            }
                        }
                        columnnames.Remove(col);
                    }
                }
                if (isanymissingcolumn == true)
                {
                    return null;
                }
                // Mappings whose external heading is absent from the sheet are dropped. The
                // TDetail removal and the heading removal both match on the external name.
                if (columnnames.Count > 0)
                {
                    for (int i = 0; i < columnnames.Count; i++)
                    {
                        TDetail removeTDetail = new TDetail();
                        removeTDetail.TDColumnName = columnnames[i].ToString().ToUpper();
                        headings.Remove(columnnames[i].ToString().ToUpper());
                        tdetails.RemoveAll(x => x.TDExternalColumnName.ToUpper().Trim() == removeTDetail.TDColumnName.ToUpper().Trim());
                    }
                }
                #endregion Determine Column Heading

                #region Prepare Datatable Columns
                // indexes[j] is the 0-based sheet column that feeds mapping j. With row one as
                // headings, each heading is looked up in row 1 by text, and a heading not found
                // there keeps index 0, the first sheet column. col_header then becomes 1 so data
                // starts at sheet row 2.
                int[] indexes = new int[headings.Count];
                int col_header = 0;
                if (isRowOneHeader == true)
                {
                    for (int j = 0; j < headings.Count; j++)
                    {
                        for (int cols = 0; cols < xls.GetColCount(xls.ActiveSheet); cols++)
                        {
                            object cell = xls.GetCellValue(col_header + 1, cols + 1);
                            if (cell == null)
                                continue;
                            string col = cell.ToString().ToUpper().Trim();
                            columnnames.Remove(col);
                            if (headings[j].ToUpper().Trim() == col)
                            {
                                indexes[j] = cols;
                                break;
                            }
                        }
                    }
                    col_header = 1;
                }
                else
                {
                    for (int j = 0; j < headings.Count; j++)
                    {
                        indexes[j] = j;
                    }
                }

                // For the TABLE_REF target, DataTable columns take the internal column names;
                // otherwise they take the upper-cased external headings. A blank name becomes
                // deletethisN so the column count and order still match the mappings one to one.
                for (int i = 0; i < headings.Count; i++)
                {
                    if (tdetails[0].TDTableName == "TABLE_REF")
                    {
                        if (tdetails[i].TDColumnName.Trim() == "")
                        {
                            DT.Columns.Add("deletethis" + i.ToString(), typeof(string));
                        }
                        else
                        {
                            DT.Columns.Add(tdetails[i].TDColumnName, typeof(string));
                        }
                    }
                    else
                    {
                        if (headings[i].ToString() == "")
                        {
                            DT.Columns.Add("deletethis" + i.ToString(), typeof(string));
                        }
                        else
                        {
                            DT.Columns.Add(headings[i].ToString(), typeof(string));
                        }
                    }
                }
                #endregion Prepare Datatable Columns

                #region Prepare Datatable Rows
                // col_header is the 0-based first data row, and the loop reads sheet row row + 1.
                // With row_header 3, reading starts at sheet row 4, just below the headings. With
                // row one as headings it starts at row 2, and with neither it starts at row 1.
                if (row_header != 1)
                    col_header = row_header;
                if (xls.GetColCount(xls.ActiveSheet) > 0)
                {
                    for (int row = col_header; row < xls.GetRowCount(xls.ActiveSheet); row++)
                    {
                        DataRow dtrow = DT.NewRow();
                        bool isvaliddata = false;
                        // A row is kept only if some cell was non-null or a mapping or date step
                        // set isvaliddata. A blank but non-null employee-number cell stops filling
                        // the row, though columns already filled stay and can still make the row
                        // count.
                        for (int column = 0; column < headings.Count; ++column)
                        {
                            if (IsEmpNo(headings[column].ToString().Trim()) == true)
                            {
                                if (xls.GetCellValue(row + 1, indexes[column] + 1) != null && xls.GetCellValue(row + 1, indexes[column] + 1).ToString().ToUpper().Trim() == string.Empty)
                                {
                                    break;
                                }
                            }
                            
                            if (xls.GetCellValue(row + 1, indexes[column] + 1) != null)
                            {
                                // Cell text is trimmed, and it is upper-cased unless dtNotToUpper
                                // has a COLUMNNAME equal to this heading.
                                if(dtNotToUpper!=null && dtNotToUpper.Rows.Count > 0 )
                                {
                                    DataRow drfound = dtNotToUpper.AsEnumerable().FirstOrDefault(x => x["COLUMNNAME"].ToString().Trim() == headings[column].ToUpper().Trim());
                                    if (drfound != null)
                                        dtrow[column] = xls.GetCellValue(row + 1, indexes[column] + 1).ToString().Trim();
                                    else
                                        dtrow[column] = xls.GetCellValue(row + 1, indexes[column] + 1).ToString().ToUpper().Trim();
                                }
                                else
                                    dtrow[column] = xls.GetCellValue(row + 1, indexes[column] + 1).ToString().ToUpper().Trim();
                                isvaliddata = true;
                            }
                            // Non-zero category ids up to 100000 are value mappings, and the
                            // mapping table is loaded again for every cell. Each secondvalue found
                            // in the text is replaced by its firstvalue as a plain substring, in
                            // table order, with the result upper-cased. For example, a cell Y with
                            // a row secondvalue Y and firstvalue YES becomes YES. Any mapping row
                            // marks the row valid, even for an empty cell.
                            if (tdetails[column].Category.ID != 0 && tdetails[column].Category.ID < 100001)
                            {
                                Mapping pmapping = new Mapping();
                                pmapping.Category = tdetails[column].Category;
                                DataTable dt = new MappingBAL(dbconnect).LoadbyCategory(pmapping.Category, accesstoken).Tables[0];
                                for (int i = 0; i < dt.Rows.Count; i++)
                                {
                                    dtrow[column] = dtrow[column].ToString().ToUpper().Replace(dt.Rows[i]["secondvalue"].ToString().ToUpper(), dt.Rows[i]["firstvalue"].ToString().ToUpper());
                                    isvaliddata = true;
                                }
                            }
                            // DATE types only. An empty value skips the rest of this column. The
                            // three recognised upper-case formats are rewritten to .NET casing on
                            // the shared TDetail, so the rewrite persists for later rows.
                            if (tdetails[column].TDColumnType != null && tdetails[column].TDColumnType.Contains("DATE"))
                            {
                                if (dtrow[column].ToString().Trim() == string.Empty)
                                    continue;
                                if (tdetails[column].TDFormat.ToUpper().Trim() == "YYYY-MM-DD")
                                    tdetails[column].TDFormat = "yyyy-MM-dd";
                                if (tdetails[column].TDFormat.ToUpper().Trim() == "DD-MM-YYYY")
                                    tdetails[column].TDFormat = "dd-MM-yyyy";
                                if (tdetails[column].TDFormat.ToUpper().Trim() == "MM-DD-YYYY")
                                    tdetails[column].TDFormat = "MM-dd-yyyy";

                                // Text containing - or / is parsed by position. The format is
                                // walked up to each separator, and the value characters at the
                                // same offsets fill day, month or year depending on whether that
                                // format segment holds D, M or neither. For dd-MM-yyyy, day comes
                                // from characters 0 to 1 and month from 3 to 4. At the last format
                                // character, the year is read as the four characters from 6.
                                if (dtrow[column].ToString().Contains("-") || dtrow[column].ToString().Contains("/"))
                                {
                                    int day = 0;
                                    int month = 0;
                                    int year = 0;
                                    int k = 0; for (int i = 0; i < tdetails[column].TDFormat.Length; i++)
                                    {
                                        if (regionRgx.IsMatch(tdetails[column].TDFormat[i].ToString()))
                                        {
                                            if (tdetails[column].TDFormat.Substring(i - k, k).ToUpper().Contains("D"))
                                            {
                                                int.TryParse(dtrow[column].ToString().Substring(i - k, k), out day);
                                            }
                                            else if (tdetails[column].TDFormat.Substring(i - k, k).ToUpper().Contains("M"))
                                            {
                                                int.TryParse(dtrow[column].ToString().Substring(i - k, k), out month);
                                            }
                                            else
                                            {
                                                int.TryParse(dtrow[column].ToString().Substring(i - k, k), out year);
                                            }
                                            k = 0;
                                        }
                                        else
                                        {
                                            // The final segment has no separator after it, so here
                                            // the current character is included by taking k + 1
                                            // characters.
                                            if (i == tdetails[column].TDFormat.Length - 1)
                                            {
                                                if (tdetails[column].TDFormat.Substring(i - k, k).ToUpper().Contains("D"))
                                                {
                                                    int.TryParse(dtrow[column].ToString().Substring(i - k, k + 1), out day);
                                                }
                                                else if (tdetails[column].TDFormat.Substring(i - k, k).ToUpper().Contains("M"))
                                                {
                                                    int.TryParse(dtrow[column].ToString().Substring(i - k, k), out month);
                                                }
                                                else
                                                {
                                                    int.TryParse(dtrow[column].ToString().Substring(i - k, k + 1), out year);
                                                }

                                            }
                                            else
                                            {
                                                k++;
                                            }
                                        }
                                    }
                                    // The value must line up character for character with the
                                    // format. A part that does not parse stays 0, and new DateTime
                                    // then throws, which ends the import.
                                    dtrow[column] = new DateTime(year, month, day).ToString("yyyy-MM-dd");
                                    isvaliddata = true;
                                }
                                else
                                {
                                    // Any other value is tried as a number and read as an OLE
                                    // Automation date, the day count Excel stores for dates. Text
                                    // that is not a number stays as it is.
                                    double dt = 0;
                                    if (double.TryParse(dtrow[column].ToString(), out dt))
                                    {
                                        dtrow[column] = DateTime.FromOADate(dt).ToString("yyyy-MM-dd");
                                        isvaliddata = true;
                                    }
                                }

                            }
                        }
                        if (isvaliddata == true)
                            DT.Rows.Add(dtrow);
                    }
                }
                #endregion Prepare Datatable Rows
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                xls = null;
            }
            DS.Tables.Add(DT);
            return DS;
        }

        /// <summary>
        /// Matches the four employee-number headings exactly. Callers pass trimmed, upper-cased
        /// headings, so lower-case spellings are matched too.
        /// </summary>
        protected bool IsEmpNo(string Column)
        {
            if (Column == "EMP_NO" || Column == "EMP_CODE" || Column == "EMPNO" || Column == "EMPCODE")
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Writes a SpreadsheetML workbook in this order: a fixed XML prologue, document
        /// properties, window settings and two styles, then preparedstring verbatim, then the
        /// closing tag. The two styles are Default and the wrap-text s21 that preparetable uses.
        /// Returns a status text. Failures are caught and returned as the exception text, so
        /// callers must inspect the string rather than catch.
        /// </summary>
        public string ConvertToXls(string preparedstring, string filepath)
        {
            string messagestatus = "Exported file to " + filepath;
            try
            {
                string strFilePath = filepath;
                string dircreate = strFilePath;
                // dircreate is the path with its last backslash segment, the file name, cut out,
                // leaving the folder. Directory.CreateDirectory does nothing when that folder
                // already exists.
                dircreate = (dircreate.Replace(dircreate.Split('\\')[dircreate.Split('\\').Length - 1].ToString(), "")).ToString();
                if (!Directory.Exists(strFilePath))
                {
                    Directory.CreateDirectory(dircreate);
                }
                // An existing file is not overwritten: the name gets a (1) prefix in the same
                // folder, so out.xls becomes (1)out.xls.
                if (File.Exists(strFilePath))
                {
                    strFilePath = (strFilePath.Replace(strFilePath.Split('\\')[strFilePath.Split('\\').Length - 1].ToString(), "")).ToString() + "(1)" + strFilePath.Split('\\')[strFilePath.Split('\\').Length - 1].ToString();
                }
                StreamWriter sw = new StreamWriter(strFilePath, false);
                sw.WriteLine("<?xml version=\"1.0\"?>");
                sw.WriteLine("<?mso-application progid=\"Excel.Sheet\"?>");
                sw.WriteLine("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\"");
                sw.WriteLine(" xmlns:o=\"urn:schemas-microsoft-com:office:office\"");
                sw.WriteLine(" xmlns:x=\"urn:schemas-microsoft-com:office:excel\"");
                sw.WriteLine(" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\"");
                sw.WriteLine(" xmlns:html=\"http://www.w3.org/TR/REC-html40/\">");
                sw.WriteLine(" <DocumentProperties xmlns=\"urn:schemas-microsoft-com:office:office\">;");
                sw.WriteLine("  <Author>Automated Report Generator Example</Author>");
                sw.WriteLine(string.Format("  <Created>{0}T{1}Z</Created>", DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("HH:mm:ss")));
                sw.WriteLine("  <Company>51aspx.com</Company>");
                sw.WriteLine("  <Version>11.6408</Version>");
                sw.WriteLine(" </DocumentProperties>");
                sw.WriteLine(" <ExcelWorkbook xmlns=\"urn:schemas-microsoft-com:office:excel\">");
                sw.WriteLine("  <WindowHeight>8955</WindowHeight>");
                sw.WriteLine("  <WindowWidth>11355</WindowWidth>");
                sw.WriteLine("  <WindowTopX>480</WindowTopX>");
                sw.WriteLine("  <WindowTopY>15</WindowTopY>");
                sw.WriteLine("  <ProtectStructure>False</ProtectStructure>");
                sw.WriteLine("  <ProtectWindows>False</ProtectWindows>");
                sw.WriteLine(" </ExcelWorkbook>");
                sw.WriteLine(" <Styles>");
                sw.WriteLine("  <Style ss:ID=\"Default\" ss:Name=\"Normal\">");
                sw.WriteLine("   <Alignment ss:Vertical=\"Bottom\"/>");
                sw.WriteLine("   <Borders/>");
                sw.WriteLine("   <Font/>");
                sw.WriteLine("   <Interior/>");
                sw.WriteLine("   <Protection/>");
                sw.WriteLine("  </Style>");
                sw.WriteLine("  <Style ss:ID=\"s21\">");
                sw.WriteLine("   <Alignment ss:Vertical=\"Bottom\" ss:WrapText=\"1\"/>");
                sw.WriteLine("  </Style>");
                sw.WriteLine(" </Styles>");
                sw.WriteLine(preparedstring);
                sw.WriteLine("</Workbook>");
                sw.Close();
            }
            catch (Exception ex)
            {
                messagestatus = ex.ToString();
            }
            return messagestatus;
        }
        /// <summary>
        /// Builds one Worksheet element named workbookname for ConvertToXls. It holds a header row
        /// of column names, then one row per DataRow, with every cell a String in style s21.
        /// ExpandedRowCount is rows + 1 to count the header, so an empty table still declares one
        /// row.
        /// </summary>
        public string preparetable(DataTable dsBook, string workbookname)
        {
            string prepared = "";
            int rowcount = dsBook.Rows.Count + 1;//Add 1 more for header
            int colcount = dsBook.Columns.Count;
            prepared += " <Worksheet ss:Name=\"" + workbookname + "\">" + Environment.NewLine;
            prepared += string.Format("  <Table ss:ExpandedColumnCount=\"{0}\" ss:ExpandedRowCount=\"{1}\" x:FullColumns=\"1\"", colcount.ToString(), rowcount.ToString()) + Environment.NewLine;
            prepared += "   x:FullRows=\"1\">" + Environment.NewLine;
            prepared += "<Row>" + Environment.NewLine;
            foreach (DataColumn c in dsBook.Columns)
            {
                prepared += "<Cell ss:StyleID=\"s21\"><Data ss:Type=\"String\">";
                prepared += c.ColumnName.ToString();
                prepared += "</Data></Cell>" + Environment.NewLine;
            }
            prepared += "</Row>" + Environment.NewLine;
            foreach (DataRow r in dsBook.Rows)
            {
                prepared += "<Row>" + Environment.NewLine;
                for (int i = 0; i != colcount; ++i)
                {
                    prepared += "<Cell ss:StyleID=\"s21\"><Data ss:Type=\"String\">";
                    // Cell text is XML-escaped, so values that hold '<' or '&' still give a
                    // file Excel can read.
                    prepared += System.Security.SecurityElement.Escape(r[i].ToString());
                    prepared += "</Data></Cell>" + Environment.NewLine;
                }
                prepared += "</Row>" + Environment.NewLine;
            }
            prepared += "  </Table>" + Environment.NewLine;
            prepared += "  <WorksheetOptions xmlns=\"urn:schemas-microsoft-com:office:excel\">" + Environment.NewLine;
            prepared += "   <Selected/>" + Environment.NewLine;
            prepared += "   <Panes>" + Environment.NewLine;
            prepared += "    <Pane>" + Environment.NewLine;
            prepared += "     <Number>3</Number>" + Environment.NewLine;
            prepared += "     <ActiveRow>1</ActiveRow>" + Environment.NewLine;
            prepared += "    </Pane>" + Environment.NewLine;
            prepared += "   </Panes>" + Environment.NewLine;
            prepared += "   <ProtectObjects>False</ProtectObjects>" + Environment.NewLine;
            prepared += "   <ProtectScenarios>False</ProtectScenarios>" + Environment.NewLine;
            prepared += "  </WorksheetOptions>" + Environment.NewLine;
            prepared += " </Worksheet>" + Environment.NewLine;
            return prepared;
        }

        /// <summary>
        /// Copies comma-separated text into xls starting at cell (1,1). Lines come from splitting
        /// on newline. Blank lines and lone carriage returns are skipped without using a row
        /// number, and Trim strips the trailing carriage return of CRLF text. Every comma starts a
        /// new cell; quotes get no special treatment.
        /// </summary>
        public void ConvertCsvToXls(StringBuilder sb, ref XlsFile xls)
        {
            int rowCounter = 0;

            foreach (string line in sb.ToString().Split('\n'))
            {
                if ((string.IsNullOrEmpty(line) || line == "\r"))
                {
                    continue;
                }
                rowCounter++;
                var values = line.Split(',');
                int colCounter = 0;
                foreach (var value in values)
                {
                    colCounter++;
                    xls.SetCellValue(rowCounter, colCounter, value.Trim());
                }
            }
        }
        #endregion Methord
    }
}
