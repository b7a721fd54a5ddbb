/*
 * Builds general-ledger export workbooks with FlexCel from a per-code output template. Each
 * template row names a target column letter, a field type (header H, detail D, footer F, or
 * numbered header groups such as 1H) and a formula code that GetValue turns into a cell value. The
 * Generate overloads set the access token and template code, write header rows, then detail rows
 * (one per GL data row, or whole dataset tables), then optional footers, and finally autofit and
 * save to the given path. All writers share the rowIndex cursor, the running number and the lazily
 * created Xls workbook, so on one instance headers must be written before details and details
 * before footers. Templates, GL parameters, company and code tables come through other BAL classes
 * using AccessToken. GetFileName and GetFileExtension derive the output name and extension from GL
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Runtime.Serialization;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Enums;
using Lorrerex.eSolution.Class;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Keeps all per-export state in instance fields: the row cursor, running number, sheet
    /// counters and workbook. Values left by one export carry into the next call on the same
    /// instance unless a Generate overload resets them.
    /// </summary>
    [DataContract]
    public class GLOutputExcelBAL : BaseBAL, IGLOutputBAL, IGLOutputExcelBAL
    {
        #region Properties

        /// <summary>
        /// Passed to every template, GL parameter, company and code lookup. DtTemplate returns null
        /// while it is unset, and the Generate, GetFileName and GetFileExtension methods overwrite
        /// it with their argument.
        /// </summary>
        [DataMember]
        public AccessToken AccessToken { get; set; }

        /// <summary>
        /// FlexCel workbook that every write method fills. When it is null, the first writer that
        /// finds template rows creates it: the DataSet overload of WriteDetails with SheetCount
        /// sheets, the other writers with one sheet named Journal.
        /// </summary>
        [DataMember]
        public XlsFile Xls { get; set; }

        /// <summary>
        /// Template code that chooses which GL output template DtTemplate loads and which
        /// code-specific branches the writers take.
        /// </summary>
        [DataMember]
        public string Code
        {
            get { return _code; }

            set
            {
                // A different code invalidates the cached template, so the next DtTemplate read
                // reloads it. Assigning the same code keeps the cache.
                if (_code != value)
                    _dtTemplate = null;
                _code = value;
            }
        }

        /// <summary>
        /// Cached template rows for the current Code; null means they have not been loaded yet.
        /// </summary>
        private DataTable _dtTemplate = null;
        /// <summary>
        /// Loads the template on first read and caches it until Code changes, so the load happens
        /// once per code. If the loader returns null, each later read tries again.
        /// </summary>
        [DataMember]
        public DataTable DtTemplate
        {
            get
            {
                if (_dtTemplate != null)
                    return _dtTemplate;

                // Without a token nothing can be loaded, so null is returned and nothing is
                // cached. Generate treats a null template as no template and returns null.
                if(AccessToken == null)
                    return _dtTemplate;

                _dtTemplate = new DataTable();
                // Code is trimmed before the lookup. The empty DataTable assigned just above is
                // replaced by whatever Load returns.
                var glOutputTemplateBAL = new GLOutputTemplateBAL(new GLOutputTemplate(Code.Trim()), AccessToken);
                _dtTemplate = glOutputTemplateBAL.Load();

                return _dtTemplate;
            }

            private set
            {
                _dtTemplate = value;
            }
        }

        /// <summary>
        /// Computed on every read from the FILENAME GL parameter. An NNN group in that parameter
        /// updates the stored GL_RUNID, so two reads can return different names.
        /// </summary>
        public string FileName
        {
            get
            {
                return GetFileName(AccessToken);
            }
        }

        /// <summary>
        /// Computed on every read from the GLFORMAT GL parameter; it throws when that parameter is
        /// missing or not recognised.
        /// </summary>
        public string FileExt
        {
            get
            {
                return GetFileExtension(AccessToken);
            }
        }
        
        private string _code = string.Empty;
        /// <summary>
        /// 1-based sheet row where the next header, detail or footer row is written. Each writer
        /// advances it by one per written row, only the multi-code Generate resets it to 1 between
        /// sheets, and FIX tests it for row 1.
        /// </summary>
        private int rowIndex = 1;
        /// <summary>
        /// Backing store for RunningNo, the counter behind the RUNNO formula; GetValue shows the
        /// step sizes.
        /// </summary>
        private int _runningNo = 1;
        private string _sheetName = string.Empty;
        /// <summary>
        /// True while SheetName holds an explicitly assigned name; it is cleared when ActiveSheet
        /// changes.
        /// </summary>
        private bool _isManualSheetName = false;
        private int _activeSheet = 1;
        /// <summary>
        /// Sheet count for new workbooks created by the DataSet WriteDetails. The multi-code
        /// Generate sets it to the number of codes.
        /// </summary>
        private int _sheetCount = 3;
        /// <summary>
        /// Cached answer of IsCustomDataOutput; null means not yet computed. Only a change of
        /// ActiveSheet clears it.
        /// </summary>
        private bool? _isCustomDataOutput = null;
        /// <summary>
        /// Widest column count seen so far, used to autofit columns. It only grows.
        /// </summary>
        private int _maxColCount = 1;
        /// <summary>
        /// 1-based count of detail rows written on the current sheet. FIX uses it so a D1E cell
        /// shows its comment only on the first detail row.
        /// </summary>
        private int detailRowIndex = 1;

        /// <summary>
        /// Returns the assigned name when one was set. Otherwise the name is rebuilt on each read
        /// from Code, or from the active sheet number when there is no code: Code ABC gives 'GL ABC
        /// Report', and no code on sheet 2 gives 'Journal 2'.
        /// </summary>
        public string SheetName
        {
            get
            {
                if (_isManualSheetName)
                    return _sheetName;

                if (!string.IsNullOrEmpty(Code))
                    _sheetName = "GL " + Code + " Report";
                else
                    _sheetName = "Journal " + ActiveSheet.ToString();

                return _sheetName;                
            }
            // Assigning a name pins it until ActiveSheet changes.
            private set
            {
                _sheetName = value;
                _isManualSheetName = true;
            }
        }

        /// <summary>
        /// Sheet count passed to XlsFile.NewFile when the DataSet WriteDetails creates the
        /// workbook; the default is 3.
        /// </summary>
        public int SheetCount
        {
            get
            {
                return _sheetCount;
            }
            set
            {
                _sheetCount = value;
            }            
        }

        /// <summary>
        /// 1-based index of the sheet the multi-code Generate is writing, copied to Xls.ActiveSheet
        /// for each code.
        /// </summary>
        public int ActiveSheet
        {
            get
            {
                return _activeSheet;
            }
            set
            {
                // reset manual sheet name when active sheet was changed
                if(value != _activeSheet)
                {
                    // A new sheet can be written from a different template, so the custom-output
                    // decision is recomputed and the generated sheet name is used again.
                    IsCustomDataOutput = null;
                    _isManualSheetName = false;
                }                

                _activeSheet = value;
            }
        }

        /// <summary>
        /// Tells the DataSet WriteDetails whether the template describes whole dataset tables
        /// rather than per-row cells. The answer is cached after the first scan of DtTemplate.
        /// </summary>
        public bool? IsCustomDataOutput
        {
            get
            {
                if (_isCustomDataOutput != null)
                    return (bool)_isCustomDataOutput;

                if (DtTemplate != null && DtTemplate.Rows.Count > 0)
                {
                    foreach (DataRow drGLOutputTemplate in DtTemplate.Rows)
                    {
                        // A row counts when its FIELDTYPE contains D and its FORMULA_CODE contains
                        // DATASET, both compared in upper case, so DATASET_H also qualifies. Each
                        // row overwrites the flag until one matches.
                        if ((drGLOutputTemplate["FIELDTYPE"] != null && drGLOutputTemplate["FIELDTYPE"].ToString().ToUpper().Contains("D") && 
                            (drGLOutputTemplate["FORMULA_CODE"] != null && drGLOutputTemplate["FORMULA_CODE"].ToString().ToUpper().Contains("DATASET"))))
                            _isCustomDataOutput = true;
                        else
                            _isCustomDataOutput = false;

                        // The first match settles the answer as true. Without a match, the flag
                        // keeps the false written for the last row.
                        if ((bool)_isCustomDataOutput)
                            break;
                    }
                }
                return (bool)_isCustomDataOutput;
            }
            private set
            {
                _isCustomDataOutput = value;
            }
        }

        /// <summary>
        /// Used as the column range for AutofitCol after each sheet of the multi-code Generate.
        /// </summary>
        public int MaxColCount
        {
            get
            {
                return _maxColCount;
            }

            set
            {
                // Only larger values are taken: setting 5 and then 3 leaves 5, so later sheets
                // autofit at least as many columns as the widest earlier one.
                if (_maxColCount < value)
                    _maxColCount = value;
            }
        }

        /// <summary>
        /// Next value handed out by RUNNO. FIELD for USDSal and SGDSal also reads it to mark only
        /// the first line.
        /// </summary>
        public int RunningNo
        {
            get
            {
                return _runningNo;
            }

            set
            {
                _runningNo = value;
            }
        }
        
        #endregion

        #region Constructors

        public GLOutputExcelBAL()
        {

        }

        public GLOutputExcelBAL(AccessToken accessToken)
        {
            this.AccessToken = accessToken;
        }

        public GLOutputExcelBAL(string code, AccessToken accessToken)
        {
            this.Code = code;
            this.AccessToken = accessToken;
        }

        public GLOutputExcelBAL(DbConnect dbconnect) : base(dbconnect)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Both short overloads pass the current Code. The longer overloads replace Code only when
        /// the code they receive is non-null.
        /// </summary>
        public object Generate(DataSet glDataSet, string period, AccessToken accessToken, string fileFullPath)
        {
            return Generate(Code, glDataSet, period, accessToken, fileFullPath);
        }
        
        public object Generate(DataSet glDataSet, Dictionary<string, object> userDefinedData, string period, AccessToken accessToken, string fileFullPath)
        {
            return Generate(Code, glDataSet, userDefinedData, period, accessToken, fileFullPath);
        }

        /// <summary>
        /// Writes one sheet: the H header row, then one D row per row of the first table in
        /// glDataSet, then autofits and saves. Returns null without writing when no template is
        /// available, otherwise fileFullPath.
        /// </summary>
        public object Generate(string code, DataSet glDataSet, string period, AccessToken accessToken, string fileFullPath)
        {
            try
            {
                // The token is set first because DtTemplate cannot load and GL parameters cannot
                // be read without it.
                this.AccessToken = accessToken;

                // Set GL Output Template Code
                if (code != null)
                    this.Code = code;

                // Check if GL Output Template exist
                if (this.DtTemplate == null) return null;

                // Write Header
                this.WriteHeader();

                // Write Details
                DataTable dtGLDataSet = glDataSet.Tables[0];
                // Only Tables[0] is read. Each data row becomes one sheet row through
                // WriteDetails(DataRow).
                foreach (DataRow drGLData in dtGLDataSet.Rows)
                {
                    this.WriteDetails(drGLData, period);
                }

                // Autofit Rows On Work Book
                Xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                // Check if Directory exist and create directory if not
                if (!Directory.Exists(fileFullPath.Substring(0, fileFullPath.LastIndexOf("\\"))))
                {
                    // The folder is the text before the last backslash, so fileFullPath must
                    // contain one. A missing folder is created before saving.
                    Directory.CreateDirectory(fileFullPath.Substring(0, fileFullPath.LastIndexOf("\\")));
                }

                // Export xls file
                Xls.Save(fileFullPath);

                // return Full File Path
                return fileFullPath;

            }
            catch (Exception)
            {
                // Rethrows the exception unchanged, keeping the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Same flow as the overload without userDefinedData, plus code-specific steps. NCH starts
        /// RunningNo at 10000, the listed codes write their headers through WriteHeaderLoop's
        /// numbered header groups, and two codes add a footer row after the details.
        /// </summary>
        public object Generate(string code, DataSet glDataSet, Dictionary<string, object> userDefinedData, string period, AccessToken accessToken,  string fileFullPath)
        {
            try
            {
                // A null code keeps the current Code. The NCH and header-loop checks below compare
                // the code argument, not the Code property.
                this.AccessToken = accessToken;

                // Set GL Output Template Code
                if (code != null)
                    this.Code = code;

                // NCH running number starts at 10000
                if (code == "NCH")
                    RunningNo = 10000;

                // Check if GL Output Template exist
                if (this.DtTemplate == null) return null;

                // Write Header
                if (code == Enums.GLOutputLabel.YKGW.ToString() || code == Enums.GLOutputLabel.ITSO.ToString() ||
                    code == Enums.GLOutputLabel.EXCLITAS.ToString() || code == Enums.GLOutputLabel.RES.ToString() ||
                   code == Enums.GLOutputLabel.HNF.ToString() || code == Enums.GLOutputLabel.HNF_HCOUNT.ToString() || code == Enums.GLOutputLabel.BRH.ToString() ||
                    code == Enums.GLOutputLabel.NBSG.ToString() || code == Enums.GLOutputLabel.UCT.ToString() || code == Enums.GLOutputLabel.DKSH.ToString())
                    this.WriteHeaderLoop(userDefinedData);
                else
                    this.WriteHeader();

                // Write Details
                DataTable dtGLDataSet = glDataSet.Tables[0];
                foreach (DataRow drGLData in dtGLDataSet.Rows)
                {
                    // userDefinedData is passed on so FDESC and REFD values can fill <@Key>
                    // placeholders from it.
                    this.WriteDetails(drGLData, period, userDefinedData);
                }

                //EXCLITAS: Write total amount in footer
                if (code == Enums.GLOutputLabel.EXCLITAS.ToString())
                {
                    // This footer call passes no period or userDefinedData, so period-based footer
                    // values fall back to the current month.
                    this.WriteFooter(glDataSet);
                }

                //LPMK: Write total amount in footer 
                if (code == Enums.GLOutputLabel.LPMK.ToString())
                {
                    // Here the period and userDefinedData are passed, so footer values use the
                    // requested period and user-defined entries.
                    this.WriteFooter(glDataSet, period, userDefinedData);
                }

                // Autofit Rows On Work Book
                Xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                // Check if Directory exist and create directory if not
                if (!Directory.Exists(fileFullPath.Substring(0, fileFullPath.LastIndexOf("\\"))))
                {
                    Directory.CreateDirectory(fileFullPath.Substring(0, fileFullPath.LastIndexOf("\\")));
                }

                // Export xls file
                Xls.Save(fileFullPath);

                // return Full File Path
                return fileFullPath;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes one sheet per code into a single workbook and returns fileFullPath. Returns null
        /// when codes is null or empty, or when a code has no template. Each code gets a fresh
        /// RunningNo and row cursor, and ActiveSheet moves on by one after each code.
        /// </summary>
        public object Generate(List<string> codes, DataSet glDataSet, Dictionary<string, object> userDefinedData, string period, AccessToken accessToken, string fileFullPath)
        {
            try
            {
                this.AccessToken = accessToken;

                if (codes != null && codes.Count > 0)
                {
                    // For SEA1, or for a first code containing CBTL1, the workbook at fileFullPath
                    // is opened and filled in place, so that file must already exist. Writing
                    // starts again at sheet 1.
                    if (codes.Contains(GLOutputLabel.SEA1.ToString()) || codes[0].Contains(GLOutputLabel.CBTL1.ToString()))
                    {
                        Xls = new XlsFile(true);
                        Xls.Open(fileFullPath);
                        ActiveSheet = 1;
                    }                       
                    else
                    {
                        // Other lists get a new workbook with one sheet per code, unless Xls
                        // already holds a workbook from an earlier call, which is then reused.
                        this.SheetCount = codes.Count();

                        // Set First Page
                        if (Xls == null)
                        {
                            Xls = new XlsFile(true);
                            Xls.NewFile(SheetCount);
                        }
                    }
                        

                    // Loop for every codes
                    foreach (var code in codes)
                    {
                        // Each sheet restarts numbering at 1. SEA2 below resets it to 0 so that
                        // its first step of 20 yields 20.
                        this.RunningNo = 1;
                        // Set GL Output Template Code
                        if(code.Contains(GLOutputLabel.CBTL.ToString()))
                            this.Code = GLOutputLabel.CBTL.ToString();
                        else
                            this.Code = code;

                        // Set Active Worksheet
                        Xls.ActiveSheet = ActiveSheet;
                        // The three SEA codes use fixed sheet names, CBTL codes use the text after
                        // their fifth character, and HNF_HCOUNT uses a fixed name. Any other code
                        // takes its entry in userDefinedData or, failing that, the generated
                        // SheetName, so userDefinedData must be non-null in that case.
                        if (code == GLOutputLabel.SEA1.ToString())
                            Xls.SheetName = "Journal_Headers";
                        else if (code == GLOutputLabel.SEA2.ToString())
                        {
                            RunningNo = 0;
                            Xls.SheetName = "Journal_Details";
                        }
                        else if (code == GLOutputLabel.SEA3.ToString())
                            Xls.SheetName = "Journal_Detail_Optional_Fields";
                        else if (code.Contains(GLOutputLabel.CBTL.ToString()))
                        {
                            // Every code containing CBTL shares the one CBTL template set above,
                            // and the same suffix later filters the DIVISION column. A code of the
                            // form CBTL_EAST names its sheet EAST and keeps only rows whose
                            // trimmed DIVISION is EAST.
                            Xls.SheetName = code.Substring(5);
                        }    
                        else if(code == GLOutputLabel.HNF_HCOUNT.ToString())
                            Xls.SheetName = "Headcount Summary";                            
                        else
                            Xls.SheetName = userDefinedData.ContainsKey(code) ? userDefinedData[code].ToTrimString() : SheetName;

                        // Check if GL Output Template exist
                        if (this.DtTemplate == null) return null;

                        // Set Header & Details
                        if (code == Enums.GLOutputLabel.BRH.ToString() || code == Enums.GLOutputLabel.HNF.ToString() || code == Enums.GLOutputLabel.HNF_HCOUNT.ToString())
                        {
                            this.WriteHeaderLoop(userDefinedData);
                        }
                        else
                        {
                            this.WriteHeader(glDataSet, period, userDefinedData);
                        }
                        
                        // SEA1 writes one summary line per division instead of one line per GL
                        // row.
                        if(code == GLOutputLabel.SEA1.ToString())
                        {
                            var dsSEA = new DataSet();
                            // Works on a copy so the caller's dataset, which later codes in the
                            // list still read, is left unchanged.
                            dsSEA = glDataSet.Copy();

                            // Groups the Result rows by trimmed DIVISION and keeps the first row
                            // of each group, overwriting its ShowDebit and ShowCredit with the
                            // group sums and DetailCount with the group size. Three rows of one
                            // division with debits 10, 20 and 30 become one row with ShowDebit 60
                            // and DetailCount 3. Result must therefore have DIVISION, ShowDebit,
                            // ShowCredit and DetailCount columns, and the amounts must be text
                            // that decimal.Parse accepts.
                            var dtSEA = dsSEA.Tables["Result"].AsEnumerable()
                                   .GroupBy(r => new { Division = r.Field<string>("DIVISION").Trim() })
                                   .Select(g => {
                                       var row = g.First();

                                       row.SetField("ShowDebit", g.Sum(r => decimal.Parse(r["ShowDebit"].ToString().Trim())));
                                       row.SetField("ShowCredit", g.Sum(r => decimal.Parse(r["ShowCredit"].ToString().Trim())));
                                       row.SetField("DetailCount", g.Count());
                                       return row;
                                   }).CopyToDataTable();
                            dtSEA.TableName = "Result";

                            // Result is emptied of rows and columns so that Merge rebuilds it from
                            // the grouped table's schema and rows while the table keeps its name.
                            dsSEA.Tables["Result"].Clear();
                            dsSEA.Tables["Result"].Rows.Clear();
                            dsSEA.Tables["Result"].Columns.Clear();

                            dsSEA.Tables["Result"].Merge(dtSEA);

                            this.WriteDetails(dsSEA, period, userDefinedData);
                        }
                        else if(code.Contains(GLOutputLabel.CBTL.ToString()))
                        {
                            var ds = new DataSet();
                            ds = glDataSet.Copy();

                            // Filters a copy of Result down to this code's division.
                            // CopyToDataTable throws when no row matches, so each CBTL code needs
                            // at least one row of its division.
                            var dtResult = ds.Tables["Result"].AsEnumerable().Where(r => r.Field<string>("DIVISION").Trim() == code.Substring(5)).CopyToDataTable();

                            dtResult.TableName = "Result";

                            ds.Tables["Result"].Clear();
                            ds.Tables["Result"].Rows.Clear();
                            ds.Tables["Result"].Columns.Clear();
                            ds.Tables["Result"].Merge(dtResult);

                            this.WriteDetails(ds, period, userDefinedData);
                        }
                        else if (code.Contains(GLOutputLabel.HNF_HCOUNT.ToString()))
                        {
                            DataSet ds = new DataSet();
                            ds = glDataSet.Copy();

                            // HNF_HCOUNT detail rows come from a copy of ResultHeadCount that
                            // replaces the contents of Result in the copied dataset. The branch
                            // test uses Contains, so any code containing HNF_HCOUNT takes it.
                            DataTable dtResult = ds.Tables["ResultHeadCount"].Copy();
                            dtResult.TableName = "Result";

                            ds.Tables["Result"].Clear();
                            ds.Tables["Result"].Rows.Clear();
                            ds.Tables["Result"].Columns.Clear();
                            ds.Tables["Result"].Merge(dtResult);
                                                        
                            this.WriteDetails(ds, period, userDefinedData);
                        }
                        else
                            this.WriteDetails(glDataSet, period, userDefinedData);

                        // Every code gets a footer pass; codes whose template has no F rows write
                        // nothing here.
                        this.WriteFooter(glDataSet, period, userDefinedData);

                        // Autofits columns 1 up to the widest column count seen so far, with a 1.1
                        // adjustment.
                        Xls.AutofitCol(1, this.MaxColCount, false, float.Parse("1.1"));

                        // Moving ActiveSheet also clears the cached IsCustomDataOutput and any
                        // pinned sheet name. The row and detail cursors go back to 1 for the next
                        // sheet.
                        this.ActiveSheet = this.ActiveSheet + 1;
                        this.rowIndex = 1;
                        detailRowIndex = 1;
                    }

                    // Autofit Rows On Work Book
                    Xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                    // When the list holds SEA1, or exactly CBTL, the workbook is saved straight to
                    // fileFullPath. Otherwise the target folder is created first, as in the
                    // single-code overloads.
                    if (codes.Contains(GLOutputLabel.SEA1.ToString()) || codes.Contains(GLOutputLabel.CBTL.ToString()))
                        Xls.Save(fileFullPath);
                    else
                    {
                        // Check if Directory exist and create directory if not
                        if (!Directory.Exists(fileFullPath.Substring(0, fileFullPath.LastIndexOf("\\"))))
                        {
                            Directory.CreateDirectory(fileFullPath.Substring(0, fileFullPath.LastIndexOf("\\")));
                        }
                        
                        // Export xls file
                        Xls.Save(fileFullPath);
                    }
                }
                else
                    return null;

                // return Full File Path
                return fileFullPath;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the given template rows as the cells of the current row, then goes to the next row.
        /// </summary>
        public void Write(DataRow[] drsGLOutputTemplate, DataRow drGlData = null, string period = null, Dictionary<string, object> userDefinedData = null)
        {
            // Nothing happens, not even a row advance, when no template rows are given. All given
            // rows go to the same sheet row, each in the column named by its Cell letters.
            if (drsGLOutputTemplate != null && drsGLOutputTemplate.Count() > 0)
            {
                if (Xls == null)
                {
                    Xls = new XlsFile(true);
                    Xls.NewFile();
                    Xls.SheetName = "Journal";
                }

                foreach (DataRow drGLOutputTemplate in drsGLOutputTemplate)
                {
                    // Make a Copy with only 1 datarow.
                    DataTable dtGLOutputTemplate = drGLOutputTemplate.Table.Clone();
                    // Each template row is copied into a one-row table with the same schema, so
                    // ToClass is handed only that row to turn into a GLOutputTemplate.
                    DataRow drGLOutputTemplateClone = dtGLOutputTemplate.NewRow();
                    drGLOutputTemplateClone.ItemArray = (Object[])drGLOutputTemplate.ItemArray.Clone();
                    dtGLOutputTemplate.Rows.Add(drGLOutputTemplateClone);

                    GLOutputTemplate glOutputTemplate = dtGLOutputTemplate.ToClass<GLOutputTemplate>();

                    // Cell holds a column name such as B or AA, which ExcelColumnNameToNumber
                    // turns into 2 or 27.
                    Xls.SetCellValue(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate, drGlData, period, userDefinedData));
                }

                this.rowIndex = this.rowIndex + 1;
            }
        }

        /// <summary>
        /// Writes every template row whose field type starts with H onto the current row, each at
        /// its Cell column, then advances one row. GetValue gets no data row, so header templates
        /// can only use formula codes that do not read one. Autofit covers columns 1 to the number
        /// of H rows, which matches their columns only when they start at A and are contiguous.
        /// </summary>
        public void WriteHeader()
        {
            // Get GL Output Template Rows which field type starts with "H" for Header
            if (DtTemplate != null)
            {
                // The FieldType column name comes from ObjectModelCollectionHelper, and the LIKE
                // filter selects by prefix, so types such as H and HE both match.
                var drsGLOutputTemplate = DtTemplate.Select(ObjectModelCollectionHelper.GetColumn(typeof(GLOutputTemplate), "FieldType") + " LIKE 'H%'");
                if (drsGLOutputTemplate != null && drsGLOutputTemplate.Count() > 0)
                {
                    if (Xls == null)
                    {
                        Xls = new XlsFile(true);
                        Xls.NewFile();
                        Xls.SheetName = "Journal";
                    }

                    foreach (DataRow drGLOutputTemplate in drsGLOutputTemplate)
                    {
                        // Make a Copy with only 1 datarow.
                        DataTable dtGLOutputTemplate = drGLOutputTemplate.Table.Clone();
                        DataRow drGLOutputTemplateClone = dtGLOutputTemplate.NewRow();
                        drGLOutputTemplateClone.ItemArray = (Object[])drGLOutputTemplate.ItemArray.Clone();
                        dtGLOutputTemplate.Rows.Add(drGLOutputTemplateClone);

                        // Convert datarow to class
                        GLOutputTemplate glOutputTemplate = dtGLOutputTemplate.ToClass<GLOutputTemplate>();

                        // Write Header
                        Xls.SetCellValue(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate));
                    }

                    // Autofit Columns
                    Xls.AutofitCol(1, drsGLOutputTemplate.Count(), false, float.Parse("1"));

                    // Go to next row
                    this.rowIndex = this.rowIndex + 1;
                }
            }
        }

        /// <summary>
        /// Dataset-aware variant used by the multi-code Generate. Values go through the DataSet
        /// GetValue, so dataset formula codes are handled, and MaxColCount is raised to the number
        /// of H rows instead of autofitting.
        /// </summary>
        public void WriteHeader(DataSet glDataSet, string period = null, Dictionary<string, object> userDefinedData = null)
        {
            if (DtTemplate != null)
            {
                var drsGLOutputTemplate = DtTemplate.Select(ObjectModelCollectionHelper.GetColumn(typeof(GLOutputTemplate), "FieldType") + " LIKE 'H%'");
                if (drsGLOutputTemplate != null && drsGLOutputTemplate.Count() > 0)
                {
                    if (Xls == null)
                    {
                        Xls = new XlsFile(true);
                        Xls.NewFile();
                        Xls.SheetName = "Journal";
                    }

                    foreach (DataRow drGLOutputTemplate in drsGLOutputTemplate)
                    {
                        // Make a Copy with only 1 datarow.
                        DataTable dtGLOutputTemplate = drGLOutputTemplate.Table.Clone();
                        DataRow drGLOutputTemplateClone = dtGLOutputTemplate.NewRow();
                        drGLOutputTemplateClone.ItemArray = (Object[])drGLOutputTemplate.ItemArray.Clone();
                        dtGLOutputTemplate.Rows.Add(drGLOutputTemplateClone);

                        // Convert datarow to class
                        GLOutputTemplate glOutputTemplate = dtGLOutputTemplate.ToClass<GLOutputTemplate>();

                        // Write Header
                        Xls.SetCellValue(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate, glDataSet, null, period, userDefinedData));
                    }

                    // Set Maximum Columns
                    this.MaxColCount = drsGLOutputTemplate.Count();

                    // Go to next row
                    this.rowIndex = this.rowIndex + 1;
                }
            }
        }

        /// <summary>
        /// Writes up to H_COUNT header rows, where group i holds the template rows whose field type
        /// starts with i followed by H. With H_COUNT 3, rows typed 1H, 2H and 3H land on three
        /// consecutive sheet rows, and an empty group adds no row. Which cells are written, and
        /// with which arguments, depends on Code.
        /// </summary>
        public void WriteHeaderLoop(Dictionary<string, object> userDefinedData = null)
        {
            // H_COUNT must be a GL parameter holding a small integer, since Convert.ToInt16 throws
            // on empty or non-numeric text.
            int hcount = Convert.ToInt16(GetGLParam(GLOutputLabel.H_COUNT.ToString()).ToTrim());

            if (DtTemplate != null)
            {
                for (int i = 1; i <= hcount; i++)
                {
                    // '1H%' does not match a type such as 10H, because the character right after
                    // the number must be H.
                    var drsGLOutputTemplate = DtTemplate.Select(ObjectModelCollectionHelper.GetColumn(typeof(GLOutputTemplate), "FieldType") + " LIKE '" + i.ToString() + "H%'");
                    if (drsGLOutputTemplate != null && drsGLOutputTemplate.Count() > 0)
                    {
                        if (Xls == null)
                        {
                            Xls = new XlsFile(true);
                            Xls.NewFile();
                            Xls.SheetName = "Journal";
                        }

                        foreach (DataRow drGLOutputTemplate in drsGLOutputTemplate)
                        {
                            // Make a Copy with only 1 datarow.
                            DataTable dtGLOutputTemplate = drGLOutputTemplate.Table.Clone();
                            DataRow drGLOutputTemplateClone = dtGLOutputTemplate.NewRow();
                            drGLOutputTemplateClone.ItemArray = (Object[])drGLOutputTemplate.ItemArray.Clone();
                            dtGLOutputTemplate.Rows.Add(drGLOutputTemplateClone);

                            // Convert datarow to class
                            GLOutputTemplate glOutputTemplate = dtGLOutputTemplate.ToClass<GLOutputTemplate>();

                            // Write Header
                            if (Code == Enums.GLOutputLabel.ITSO.ToString())
                            {
                                // ITSO cells get user-defined values, and rows 1 to 7 are merged
                                // across columns 1 to 3 (A to C). The merges repeat for every
                                // template row and do not depend on rowIndex.
                                Xls.SetCellValue(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate, userDefinedData: userDefinedData));
                                Xls.MergeCells(1, 1, 1, 3);
                                Xls.MergeCells(2, 1, 2, 3);
                                Xls.MergeCells(3, 1, 3, 3);
                                Xls.MergeCells(4, 1, 4, 3);
                                Xls.MergeCells(5, 1, 5, 3);
                                Xls.MergeCells(6, 1, 6, 3);
                                Xls.MergeCells(7, 1, 7, 3);
                            }
                            // A Code that matches none of these branches writes no cells, yet the
                            // row still advances after the group.
                            if (Code == Enums.GLOutputLabel.EXCLITAS.ToString())
                                Xls.SetCellValue(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate, userDefinedData: userDefinedData));

                            // These codes are written without userDefinedData, so their header
                            // templates must not use <@Key> placeholders.
                            if (Code == Enums.GLOutputLabel.YKGW.ToString() || Code == Enums.GLOutputLabel.RES.ToString() ||
                                Code == Enums.GLOutputLabel.HNF.ToString() || Code == Enums.GLOutputLabel.HNF_HCOUNT.ToString() || Code == Enums.GLOutputLabel.NBSG.ToString() || Code == Enums.GLOutputLabel.UCT.ToString() || Code == Enums.GLOutputLabel.DKSH.ToString())
                                Xls.SetCellValue(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate));

                            // set headercount
                            if(Code == Enums.GLOutputLabel.BRH.ToString())
                            {
                                // BRH header cells get user-defined values and a bold font.
                                Xls.SetCellValue(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate, userDefinedData: userDefinedData));

                                // styles
                                TFlxFormat format = Xls.GetDefaultFormat;
                                // The default format is given a bold font and registered with
                                // AddFormat. SetCellFormat applies the returned index to the cell
                                // just written.
                                format.Font = new TFlxFont() { Style = TFlxFontStyles.Bold };
                                this.Xls.SetCellFormat(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.Xls.AddFormat(format));                              
                            }
                        }

                        // Autofit Columns
                        Xls.AutofitCol(1, drsGLOutputTemplate.Count(), false, float.Parse("1"));

                        // Go to next row
                        this.rowIndex = this.rowIndex + 1;
                    }
                }
            }
        }



        /// <summary>
        /// Writes one data row: each template row whose field type starts with D becomes one cell
        /// on the current sheet row, then rowIndex and detailRowIndex each advance by one. Nothing
        /// is written and the cursors stay put when the template has no D rows.
        /// </summary>
        public void WriteDetails(DataRow drGlData, string period = null, Dictionary<string, object> userDefinedData = null)
        {
            if (DtTemplate != null)
            {
                var drsGLOutputTemplate = DtTemplate.Select(ObjectModelCollectionHelper.GetColumn(typeof(GLOutputTemplate), "FieldType") + " LIKE 'D%'");
                if (drsGLOutputTemplate != null && drsGLOutputTemplate.Count() > 0)
                {
                    if (Xls == null)
                    {
                        Xls = new XlsFile(true);
                        Xls.NewFile();
                        Xls.SheetName = "Journal";
                    }

                    foreach (DataRow drGLOutputTemplate in drsGLOutputTemplate)
                    {
                        // Make a Copy with only 1 datarow.
                        DataTable dtGLOutputTemplate = drGLOutputTemplate.Table.Clone();
                        DataRow drGLOutputTemplateClone = dtGLOutputTemplate.NewRow();
                        drGLOutputTemplateClone.ItemArray = (Object[])drGLOutputTemplate.ItemArray.Clone();
                        dtGLOutputTemplate.Rows.Add(drGLOutputTemplateClone);

                        // Convert datarow to class
                        GLOutputTemplate glOutputTemplate = dtGLOutputTemplate.ToClass<GLOutputTemplate>();

                        // Write Details
                        var formatNum = Xls.GetDefaultFormat;

                        // Default amount format with thousands separators and two decimals, so
                        // 1234.5 shows as 1,234.50. The choice below depends on the template row's
                        // own Code, not on the Code property.
                        formatNum.Format = "#,##0.00";

                        // OMD shows negatives in parentheses, so -1234.5 shows as (1,234.50).
                        // EXCLITAS drops the separator, so 1234.5 shows as 1234.50.
                        if (glOutputTemplate.Code == Enums.GLOutputLabel.OMD.ToString())
                            formatNum.Format = "#,##0.00;(#,##0.00)";
                        else if (glOutputTemplate.Code == Enums.GLOutputLabel.EXCLITAS.ToString())
                            formatNum.Format = "###0.00";

                        // A new format is registered for every template row; only amount cells and
                        // [decimal] cells use it.
                        int numFormats = Xls.AddFormat(formatNum);

                        // Amount formulas go through SetCellFromString, so FlexCel reads the text
                        // as a number and the number format applies. An EMPTY amount arrives as an
                        // empty string.
                        if (glOutputTemplate.FormulaCode.Trim() == Enums.GLOutputTemplateFormulaCode.AMT_C.ToTrimString() ||
                            glOutputTemplate.FormulaCode.Trim() == Enums.GLOutputTemplateFormulaCode.AMT_D.ToTrimString() ||
                            glOutputTemplate.FormulaCode.Trim() == Enums.GLOutputTemplateFormulaCode.AMT_DC.ToTrimString())
                        {
                            Xls.SetCellFromString(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate, drGlData, period, userDefinedData).ToString(), numFormats);
                        }
                        else if(!string.IsNullOrEmpty(glOutputTemplate.Comment) && glOutputTemplate.Comment.Trim().Contains("FORMAT"))
                        {
                            // allow custom format assign to cell from comment
                            // datetime format
                            TFlxFormat formatN = Xls.GetDefaultFormat;
                            // The format is the text between 'FORMAT[' and the last ']' of the
                            // trimmed comment: FORMAT[dd/MM/yyyy] gives dd/MM/yyyy. The comment
                            // therefore needs that exact opening and a closing bracket.
                            formatN.Format = glOutputTemplate.Comment.Trim().Substring(glOutputTemplate.Comment.Trim().IndexOf("FORMAT[") + 7, glOutputTemplate.Comment.Trim().LastIndexOf(']') - ((glOutputTemplate.Comment.Trim().IndexOf("FORMAT[") + 7)));

                            int numFormatN = Xls.AddFormat(formatN);

                            Xls.SetCellFromString(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate, drGlData, period, userDefinedData).ToString(), numFormatN);
                        }
                        else if (glOutputTemplate.Comment.Trim().Contains("[decimal]"))
                        {
                            // A [decimal] comment gets the default amount format. FIELD parses
                            // such values into decimals.
                            Xls.SetCellFromString(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate, drGlData, period, userDefinedData).ToString(), numFormats);
                        }
                        else
                            Xls.SetCellValue(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate, drGlData, period, userDefinedData).ToString());

                    }

                    // Autofit Columns
                    Xls.AutofitCol(1, drsGLOutputTemplate.Count(), false, float.Parse("1"));

                    // Go to next row
                    this.rowIndex = this.rowIndex + 1;
                    // Counted separately from rowIndex, so the first-detail-row test in FIX
                    // ignores the header rows above.
                    detailRowIndex++;
                }
            }
        }

        /// <summary>
        /// Writes the detail section from a whole dataset in one of two modes chosen by
        /// IsCustomDataOutput. In custom mode, dataset formula codes copy entire tables to the
        /// sheet from column A. In standard mode, each D template row becomes one cell for every
        /// row of glDataSet.Tables[Code], when userDefinedData has IsUsingTransformedTable set to
        /// true, or of Tables[0] otherwise. Both modes advance rowIndex and detailRowIndex per
        /// written row and raise MaxColCount.
        /// </summary>
        public void WriteDetails(DataSet glDataSet, string period = null, Dictionary<string, object> userDefinedData = null)
        {
            // Get GL Output Template Rows which field type starts with "D" for Details
            if (DtTemplate != null)
            {
                var drsGLOutputTemplate = DtTemplate.Select(ObjectModelCollectionHelper.GetColumn(typeof(GLOutputTemplate), "FieldType") + " LIKE 'D%'");
                if (drsGLOutputTemplate != null && drsGLOutputTemplate.Count() > 0)
                {
                    if (Xls == null)
                    {
                        Xls = new XlsFile(true);
                        // A workbook created here gets SheetCount sheets, and the current
                        // SheetName becomes the active sheet's name.
                        Xls.NewFile(SheetCount);
                        Xls.SheetName = !string.IsNullOrEmpty(SheetName) ? SheetName : "Journal";
                    }

                    // number format
                    var format = Xls.GetDefaultFormat;
                    // Formats registered once per call: plain amounts, bold amounts for column
                    // grand totals, and a bold header style with medium top and bottom borders for
                    // DATASET_H rows.
                    format.Format = "#,##0.00";

                    var numFormat = Xls.AddFormat(format);


                    var formatTotal = Xls.GetDefaultFormat;
                    formatTotal.Format = "#,##0.00";
                    formatTotal.Font = new TFlxFont() { Style = TFlxFontStyles.Bold };

                    var totNumFormat = Xls.AddFormat(formatTotal);

                    var formatH = Xls.GetDefaultFormat;
                    formatH.Font = new TFlxFont() { Style = TFlxFontStyles.Bold };
                    formatH.Borders = new TFlxBorders { Bottom = new TFlxOneBorder(TFlxBorderStyle.Medium, new TExcelColor()), Top = new TFlxOneBorder(TFlxBorderStyle.Medium, new TExcelColor()) };

                    int headerFormat = Xls.AddFormat(formatH);

                    TFlxFont boldFont = Xls.GetDefaultFont;
                    boldFont.Style = TFlxFontStyles.Bold;
                    int hfontIdx = Xls.AddFont(boldFont);

                    // Data-customized Output
                    if (IsCustomDataOutput != null && (bool)IsCustomDataOutput)
                    {
                        // Template rows are handled in the order Select returns them, and each
                        // yields a whole table written row by row. Header, data and total tables
                        // therefore stack down the sheet in that order.
                        foreach (DataRow drGLOutputTemplate in drsGLOutputTemplate)
                        {
                            // Make a Copy with only 1 datarow.
                            DataTable dtGLOutputTemplate = drGLOutputTemplate.Table.Clone();
                            DataRow drGLOutputTemplateClone = dtGLOutputTemplate.NewRow();
                            drGLOutputTemplateClone.ItemArray = (Object[])drGLOutputTemplate.ItemArray.Clone();
                            dtGLOutputTemplate.Rows.Add(drGLOutputTemplateClone);

                            // Convert datarow to class
                            GLOutputTemplate glOutputTemplate = dtGLOutputTemplate.ToClass<GLOutputTemplate>();

                            // Any D template row whose formula code is non-empty and not DATASET,
                            // DATASET_H or GTOTAL throws, so both kinds of template cannot be
                            // mixed.
                            if(!string.IsNullOrEmpty(glOutputTemplate.FormulaCode) && (glOutputTemplate.FormulaCode != "DATASET" && glOutputTemplate.FormulaCode != "DATASET_H" && glOutputTemplate.FormulaCode != "GTOTAL"))
                                throw new Exception("System does not support Custom Data Output Formula (Formula Code = DATASET OR DATASET_H) and Standard Data Output Formula (FORMULA CODE <> DATASET AND DATASET_H) exists at the same time. \r\n Please check with system administrator on the GL Output Template to ensure only 1 of the template exists.");

                            // Write Details
                            object obj = GetValue(glOutputTemplate, glDataSet, null, period, userDefinedData);
                            // A missing table gives null and writes nothing. DATASET returns its
                            // table even when it is empty, and the row-count check skips it.
                            if (obj != null)
                            {
                                var dtGLExcels = (DataTable)obj;
                                if (dtGLExcels != null && dtGLExcels.Rows.Count > 0)
                                {
                                    foreach (DataRow drGLExcel in dtGLExcels.Rows)
                                    {
                                        // Cells go to columns 1, 2, and so on in table column
                                        // order, ignoring the template's Cell. Float, decimal and
                                        // double columns get an amount format; other columns are
                                        // written as they are.
                                        for (int i = 0; i < dtGLExcels.Columns.Count; i++)
                                        {
                                            // Get value type of column
                                            Type valueType = dtGLExcels.Columns[i].DataType;

                                            // Check if decimal
                                            if (valueType == typeof(float) || valueType == typeof(decimal) || valueType == typeof(double))
                                            {
                                                // GTOTAL with comment COLUMN is the one-row grand
                                                // total built by GetValue, so its sums are bold. The
                                                // comment is compared without trimming.
                                                if (glOutputTemplate.FormulaCode == "GTOTAL" && glOutputTemplate.Comment == "COLUMN")
                                                    Xls.SetCellValue(this.rowIndex, i + 1, drGLExcel[i], totNumFormat);
                                                else
                                                    Xls.SetCellValue(this.rowIndex, i + 1, drGLExcel[i], numFormat);
                                            }
                                            else
                                            {
                                                // DATASET_H returns a table of string columns
                                                // holding the source column names, so header cells
                                                // always take this branch and get the bordered bold
                                                // style.
                                                if(glOutputTemplate.FormulaCode == "DATASET_H")
                                                    Xls.SetCellValue(this.rowIndex, i + 1, drGLExcel[i], headerFormat);
                                                else
                                                    Xls.SetCellValue(this.rowIndex, i + 1, drGLExcel[i]);
                                            }
                                        }

                                        // Set Maximum Columns
                                        this.MaxColCount = dtGLExcels.Columns.Count;

                                        // Go to next row
                                        this.rowIndex = this.rowIndex + 1;
                                        detailRowIndex++;
                                    }
                                }
                            }

                        }
                    }
                    else    // user-defined  GL Output Template columns output
                    {
                        // Write Details or Not
                        DataTable dtGLDataSet = userDefinedData != null && userDefinedData.Count > 0 && userDefinedData.Keys.Contains("IsUsingTransformedTable") && (bool)userDefinedData["IsUsingTransformedTable"] ?
                            glDataSet.Tables[Code.Trim()] : glDataSet.Tables[0];

                        // Loop GL Data Rows
                        foreach (DataRow drGLData in dtGLDataSet.Rows)
                        {
                            // Loop GL Output Template Detail Data Rows
                            foreach (DataRow drGLOutputTemplate in drsGLOutputTemplate)
                            {

                                // Make a Copy with only 1 datarow.
                                DataTable dtGLOutputTemplate = drGLOutputTemplate.Table.Clone();
                                DataRow drGLOutputTemplateClone = dtGLOutputTemplate.NewRow();
                                drGLOutputTemplateClone.ItemArray = (Object[])drGLOutputTemplate.ItemArray.Clone();
                                dtGLOutputTemplate.Rows.Add(drGLOutputTemplateClone);

                                // Convert datarow to class
                                GLOutputTemplate glOutputTemplate = dtGLOutputTemplate.ToClass<GLOutputTemplate>();

                                if(glOutputTemplate.Code == Enums.GLOutputLabel.SEA1.ToString() || glOutputTemplate.Code == Enums.GLOutputLabel.SEA2.ToString())
                                {
                                    TFlxFormat formatNum = Xls.GetDefaultFormat;
                                    formatNum.Format = "###0.00";

                                    int numFormats = Xls.AddFormat(formatNum);
                                }

                                // Write Details
                                if (glOutputTemplate.FormulaCode.Trim() == Enums.GLOutputTemplateFormulaCode.AMT_C.ToTrimString() || glOutputTemplate.FormulaCode.Trim() == Enums.GLOutputTemplateFormulaCode.AMT_D.ToTrimString() || glOutputTemplate.FormulaCode.Trim() == Enums.GLOutputTemplateFormulaCode.AMT_DC.ToTrimString())
                                {
                                    // Amounts use the thousands-separated format, except SEA1 and
                                    // SEA2 templates, which get ###0.00 with no separator (1234.5
                                    // shows as 1234.50).
                                    if ((glOutputTemplate.Code != Enums.GLOutputLabel.SEA1.ToString()) && (glOutputTemplate.Code != Enums.GLOutputLabel.SEA2.ToString()))
                                        Xls.SetCellFromString(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate, glDataSet, drGLData, period, userDefinedData).ToString(), numFormat);
                                    else if (glOutputTemplate.Code == Enums.GLOutputLabel.SEA1.ToString() || glOutputTemplate.Code == Enums.GLOutputLabel.SEA2.ToString())
                                    {
                                        TFlxFormat formatNum = Xls.GetDefaultFormat;
                                        formatNum.Format = "###0.00";

                                        int numFormats = Xls.AddFormat(formatNum);

                                        Xls.SetCellFromString(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate, glDataSet, drGLData, period, userDefinedData).ToString(), numFormats);
                                    }
                                          
                                }
                                else if (!string.IsNullOrEmpty(glOutputTemplate.Comment) && glOutputTemplate.Comment.Trim().Contains("FORMAT"))
                                {
                                    // allow custom format assign to cell from comment
                                    // datetime format
                                    TFlxFormat formatNum = Xls.GetDefaultFormat;
                                    // Same FORMAT[...] extraction as the single-row WriteDetails.
                                    // This branch evaluates through the DataRow GetValue, which
                                    // gives the same result for row formula codes.
                                    formatNum.Format = glOutputTemplate.Comment.Trim().Substring(glOutputTemplate.Comment.Trim().IndexOf("FORMAT[") + 7, glOutputTemplate.Comment.Trim().LastIndexOf(']') - ((glOutputTemplate.Comment.Trim().IndexOf("FORMAT[") + 7)));

                                    int numFormats = Xls.AddFormat(formatNum);

                                    Xls.SetCellFromString(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate, drGLData, period, userDefinedData).ToString(), numFormats);                                    
                                }
                                else if (!string.IsNullOrEmpty(glOutputTemplate.Comment) && glOutputTemplate.Comment != "20" && (glOutputTemplate.Code == Enums.GLOutputLabel.SEA1.ToString() || glOutputTemplate.Code == Enums.GLOutputLabel.SEA2.ToString()))
                                {
                                    TFlxFormat formatNum = Xls.GetDefaultFormat;
                                    // For SEA1 and SEA2, any other non-empty comment is itself the
                                    // number format. Comment 20 is excluded because RUNNO reads it
                                    // as the SEA2 step size.
                                    formatNum.Format = glOutputTemplate.Comment.Trim();

                                    int numFormats = Xls.AddFormat(formatNum);

                                    Xls.SetCellFromString(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate, drGLData, period, userDefinedData).ToString(), numFormats);
                                }
                                else
                                    Xls.SetCellValue(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate, glDataSet, drGLData, period, userDefinedData).ToString());

                            }

                            // Set Maximum Columns
                            this.MaxColCount = drsGLOutputTemplate.Count();

                            // Go to next row
                            this.rowIndex = this.rowIndex + 1;
                            // Advanced once per data row, after all of that row's template cells.
                            this.detailRowIndex = this.detailRowIndex + 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes every template row whose field type starts with F onto a single row through the
        /// DataSet GetValue, raises MaxColCount to their number and advances one row. Nothing
        /// happens when the template has no F rows.
        /// </summary>
        public void WriteFooter(DataSet glDataSet, string period = null, Dictionary<string, object> userDefinedData = null)
        {
            if (DtTemplate != null)
            {
                var drsGLOutputTemplate = DtTemplate.Select(ObjectModelCollectionHelper.GetColumn(typeof(GLOutputTemplate), "FieldType") + " LIKE 'F%'");
                if (drsGLOutputTemplate != null && drsGLOutputTemplate.Count() > 0)
                {
                    if (Xls == null)
                    {
                        Xls = new XlsFile(true);
                        Xls.NewFile();
                        Xls.SheetName = "Journal";
                    }

                    // Loop GL Output Template Footer Data Rows
                    foreach (DataRow drGLOutputTemplate in drsGLOutputTemplate)
                    {
                        // Make a Copy with only 1 datarow.
                        DataTable dtGLOutputTemplate = drGLOutputTemplate.Table.Clone();
                        DataRow drGLOutputTemplateClone = dtGLOutputTemplate.NewRow();
                        drGLOutputTemplateClone.ItemArray = (Object[])drGLOutputTemplate.ItemArray.Clone();
                        dtGLOutputTemplate.Rows.Add(drGLOutputTemplateClone);

                        // Convert datarow to class
                        GLOutputTemplate glOutputTemplate = dtGLOutputTemplate.ToClass<GLOutputTemplate>();

                        // Write Footer
                        Xls.SetCellValue(this.rowIndex, ExcelColumnNameToNumber(glOutputTemplate.Cell.Trim()), this.GetValue(glOutputTemplate, glDataSet, period: period, userDefinedData: userDefinedData));

                    }

                    // Set Maximum Columns
                    this.MaxColCount = drsGLOutputTemplate.Count();

                    // Go to next row
                    this.rowIndex = this.rowIndex + 1;
                }
            }
        }

        /// <summary>
        /// Turns one template row into a cell value according to its trimmed FormulaCode, reading
        /// drGlData, period, userDefinedData, GL parameters and RunningNo as each code needs. The
        /// name must match a GLOutputTemplateFormulaCode member exactly, including case, or an
        /// exception is thrown. FIX and GLPARA work with a null drGlData; FIELD, the amount codes
        /// and POST need a row.
        /// </summary>
        public object GetValue(GLOutputTemplate glOutputTemplate, DataRow drGlData = null, string period = null, Dictionary<string, object> userDefinedData = null)
        {
            // Check if formula code exist
            if (Enum.IsDefined(typeof(GLOutputTemplateFormulaCode), glOutputTemplate.FormulaCode.Trim()))
            {
                // Value is the raw template text that each formula code interprets.
                string sData = glOutputTemplate.Value;

                switch ((GLOutputTemplateFormulaCode)Enum.Parse(typeof(GLOutputTemplateFormulaCode), glOutputTemplate.FormulaCode.Trim()))
                {
                    // Fix 
                    case GLOutputTemplateFormulaCode.FIX:
                        // A field type ending in E that has a comment acts as a caption. The
                        // comment is returned on sheet row 1, or on the first detail row for D1E,
                        // and Value everywhere else. Because && binds before ||, rowIndex 1
                        // returns the comment for any such type.
                        if (glOutputTemplate.FieldType.Trim().Substring(glOutputTemplate.FieldType.Trim().Length - 1) == "E" && !string.IsNullOrEmpty(glOutputTemplate.Comment))
                        {
                            // comments for every header (E) will be displayed on separate columns.
                            // comments for details (E) only get displays on 1st line of its cell.
                            if(rowIndex == 1 || glOutputTemplate.FieldType.Trim() == "D1E" && detailRowIndex == 1)
                                return glOutputTemplate.Comment.Trim();
                            else
                                return glOutputTemplate.Value.Trim();
                        }

                        // Otherwise a comment is appended to the value: Value ABC with comment 123
                        // gives ABC123.
                        if (!string.IsNullOrEmpty(glOutputTemplate.Comment))
                            return string.Concat(glOutputTemplate.Value.Trim(), glOutputTemplate.Comment.Trim());
                        
                        return glOutputTemplate.Value.Trim();

                    // Data Row Field
                    case GLOutputTemplateFormulaCode.FIELD:
                        // With a character range, returns the slice from 0-based ColumnFrom
                        // through ColumnTo inclusive: From 0 and To 3 on ABCDEF give ABCD. When
                        // ColumnFrom is not below ColumnTo, the whole value is used.
                        if (glOutputTemplate.ColumnFrom < glOutputTemplate.ColumnTo)
                        {
                            string valueString = drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), glOutputTemplate.Value)].ToString();
                            try
                            {
                                return valueString.Substring(glOutputTemplate.ColumnFrom, (glOutputTemplate.ColumnTo - glOutputTemplate.ColumnFrom + 1));
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                // A slice beyond the value's length does not throw. The error
                                // text, with 1-based positions, becomes the cell value instead.
                                return "The given field's value (" + glOutputTemplate.Description + ") size is out of range. ActualValue: " + valueString + "; ExpectedRange: Character " + (glOutputTemplate.ColumnFrom + 1) + " to " + (glOutputTemplate.ColumnTo + 1);
                            }
                            catch (Exception ex)
                            {
                                return "Failed to get Field value (" + glOutputTemplate.Description + ") : " + ex.Message;
                            }
                        }                       
                        else
                        {
                            // USDSal and SGDSal mark only the line written while RunningNo is
                            // still 1 with X. This case never changes RunningNo itself.
                            if (glOutputTemplate.Code == Enums.GLOutputLabel.USDSal.ToString() || glOutputTemplate.Code == Enums.GLOutputLabel.SGDSal.ToString())
                                return RunningNo == 1 ? "X" : "";

                            // A [decimal] comment parses non-blank text into a decimal so it is
                            // written as a number. Blank values are returned unparsed.
                            if (glOutputTemplate.Comment.Trim().Contains("[decimal]"))
                            {
                                if (drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), glOutputTemplate.Value)].ToString().Trim() != "")
                                    return decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), glOutputTemplate.Value)].ToString());

                                return drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), glOutputTemplate.Value)];
                            }
                            
                            return drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), glOutputTemplate.Value)];
                        }

                    // Header Logic
                    case GLOutputTemplateFormulaCode.FLOGIC:
                        // Value is a logic expression resolved against the data row by
                        // PopulateLogicValue, then sliced the same way as FIELD.
                        string valueS = PopulateLogicValue(sData, drGlData, userDefinedData);

                        if (glOutputTemplate.ColumnFrom < glOutputTemplate.ColumnTo)
                        {
                            try
                            {
                                return valueS.Substring(glOutputTemplate.ColumnFrom, (glOutputTemplate.ColumnTo - glOutputTemplate.ColumnFrom + 1));
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                return "The given field's value (" + glOutputTemplate.Description + ") size is out of range. ActualValue: " + valueS + "; ExpectedRange: Character " + (glOutputTemplate.ColumnFrom + 1) + " to " + (glOutputTemplate.ColumnTo + 1);
                            }
                            catch (Exception ex)
                            {
                                return "Failed to get Field value (" + glOutputTemplate.Description + ") : " + ex.Message;
                            }
                        }
                        return valueS;

                    // Display Text
                    case GLOutputTemplateFormulaCode.FDESC:
                        // Replaces <#Name> tokens: Period becomes the last day of the period, and
                        // any other name becomes the trimmed value of that data column. The name
                        // is read up to the first > in the text, and the Period replacement
                        // targets the exact spelling <#Period>.
                        while (sData.Contains("<#"))
                        {
                            string prefix = sData.Substring(sData.IndexOf("<#") + 2, sData.IndexOf('>') - (sData.IndexOf("<#") + 2));
                            if(prefix.ToUpper() == "PERIOD")
                            {
                                // Without a comment the date is written as yyyy/MM/dd; otherwise
                                // the comment is the .NET date pattern. A / in the pattern becomes
                                // the current culture's date separator. A null period falls back
                                // to the current month, zero-padded by the 00 format, so March
                                // gives 03.
                                if (glOutputTemplate.Comment.Trim() == string.Empty)
                                    sData = period != null ? sData.Replace("<#Period>", GetLastDateOfLoginPeriod(period).ToString("yyyy/MM/dd")) : sData.Replace("<#Period>", GetLastDateOfLoginPeriod(DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00")).ToString("yyyy/MM/dd"));
                                else
                                    sData = period != null ? sData.Replace("<#Period>", GetLastDateOfLoginPeriod(period).ToString(glOutputTemplate.Comment.Trim())) : sData.Replace("<#Period>", GetLastDateOfLoginPeriod(DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00")).ToString(glOutputTemplate.Comment.Trim()));
                            }                                
                            else
                            {
                                string value = drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), prefix)].ToString();
                                sData = sData.Replace("<#" + prefix + ">", value.Trim());
                            }                            
                        }

                        // <@Key> takes the trimmed userDefinedData entry, or an empty string when
                        // the key is absent. userDefinedData must be non-null whenever such a
                        // token is present.
                        while (sData.Contains("<@"))
                        {
                            string prefix = sData.Substring(sData.IndexOf("<@") + 2, sData.IndexOf(">") - (sData.IndexOf("<@") + 2));
                            string value = userDefinedData.ContainsKey(prefix) ? userDefinedData[prefix].ToString() : "";
                            sData = sData.Replace("<@" + prefix + ">", value.Trim());
                        }                       

                        // <&Key> is replaced by the GL parameter with that key.
                        while (sData.Contains("<&"))
                        {
                            string prefix = sData.Substring(sData.IndexOf("<&") + 2, sData.IndexOf(">") - (sData.IndexOf("<&") + 2));
                            string value = GetGLParam(prefix);
                            sData = sData.Replace("<&" + prefix + ">", value.Trim());
                        }

                        // $PERIOD in any letter case is then handled by PopulatePeriodValue. Value
                        // 'Payroll <#Period>' with an April period becomes Payroll followed by
                        // that year and /04/30, using the culture's separator.
                        if (sData.ToUpper().Contains("$PERIOD"))
                            PopulatePeriodValue(ref sData, period, glOutputTemplate);

                        return sData;

                    // Reference Data
                    case GLOutputTemplateFormulaCode.REFD:
                        // Like FDESC's <@Key> step, except that a non-empty comment makes each
                        // value be parsed as a date and reformatted with the comment as the
                        // pattern, so every such value must then be a date string.
                        while (sData.Contains("<@"))
                        {

                            string prefix = sData.Substring(sData.IndexOf("<@") + 2, sData.IndexOf('>') - (sData.IndexOf("<@") + 2));
                            string value = userDefinedData.ContainsKey(prefix) ? userDefinedData[prefix].ToString() : "";
                            if(glOutputTemplate.Comment.Trim() == string.Empty)
                                sData = sData.Replace("<@" + prefix + ">", value.Trim());
                            else
                                sData = sData.Replace("<@" + prefix + ">", Convert.ToDateTime(value.Trim()).ToString(glOutputTemplate.Comment.Trim()));
                        }

                        // The same comment also formats <#Period> and $PERIOD here, so one pattern
                        // serves all dates in the value.
                        if (sData.Contains("<#Period>"))
                        {
                            if(glOutputTemplate.Comment.Trim() == string.Empty)
                                sData = period != null ? sData.Replace("<#Period>", GetLastDateOfLoginPeriod(period).ToString("yyyy/MM/dd")) : sData.Replace("<#Period>", GetLastDateOfLoginPeriod(DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00")).ToString("yyyy/MM/dd"));
                            else
                                sData = period != null ? sData.Replace("<#Period>", GetLastDateOfLoginPeriod(period).ToString(glOutputTemplate.Comment.Trim())) : sData.Replace("<#Period>", GetLastDateOfLoginPeriod(DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00")).ToString(glOutputTemplate.Comment.Trim()));
                        }

                        if (sData.ToUpper().Contains("$PERIOD"))
                            PopulatePeriodValue(ref sData, period, glOutputTemplate);

                        return sData;

                    // Amount Credit
                    case GLOutputTemplateFormulaCode.AMT_C:
                        // With EMPTY in the comment, a ShowCredit whose text is exactly 0 gives an
                        // empty cell; 0.00 does not match. C- in the comment negates the amount,
                        // so 150.25 becomes -150.25.
                        if (glOutputTemplate.Comment.Trim().Contains("EMPTY") && drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowCredit")].ToString() == "0")
                            return "";

                        return glOutputTemplate.Comment.Trim().Contains("C-") ? decimal.Negate(decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowCredit")].ToString())) : decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowCredit")].ToString());

                    // Amount Debit
                    case GLOutputTemplateFormulaCode.AMT_D:
                        // Mirror of AMT_C on ShowDebit, with D- in the comment to negate.
                        if (glOutputTemplate.Comment.Trim().Contains("EMPTY") && drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowDebit")].ToString() == "0")
                            return "";

                        return glOutputTemplate.Comment.Trim().Contains("D-") ? decimal.Negate(decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowDebit")].ToString())) : decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowDebit")].ToString());
                        
                    // Amount Debit Credit
                    case GLOutputTemplateFormulaCode.AMT_DC:
                        // Picks the debit or credit amount by the DebitCredit column, which must
                        // hold exactly D or C; any other value gives an empty string.
                        if (drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "DebitCredit")].ToString() == "D")
                        {
                            return glOutputTemplate.Comment.Trim().Contains("D-") ? decimal.Negate(decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowDebit")].ToString())) : decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowDebit")].ToString());
                        }
                        else if (drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "DebitCredit")].ToString() == "C")
                        {
                            return glOutputTemplate.Comment.Trim().Contains("C-") ? decimal.Negate(decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowCredit")].ToString())) : decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowCredit")].ToString());
                        }
                        return "";

                    // Debit 40 Credit 50 
                    case GLOutputTemplateFormulaCode.POST:
                        // Posting key text: 40 for debit rows, 50 for credit rows, empty
                        // otherwise.
                        if (drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "DebitCredit")].ToString() == "D")
                        {
                            return "40";
                        }
                        else if (drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "DebitCredit")].ToString() == "C")
                        {
                            return "50";
                        }
                        return "";

                    // Get GL Parameter Value
                    case GLOutputTemplateFormulaCode.GLPARA:
                        // Value is the GL parameter key.
                        return GetGLParam(sData);

                    // Evaluates each '+'-separated piece of Value as an FDESC expression and joins
                    // the results without the '+' signs. '<#A>+ - +<#B>' gives A's value, ' - ',
                    // then B's value, so a literal + cannot appear in the output.
                    case GLOutputTemplateFormulaCode.FDESCX:
                        if (string.IsNullOrEmpty(sData))
                            return sData;

                        string x = string.Empty;

                        string[] xItems = sData.Split('+');

                        foreach (string item in xItems)
                        {
                            // Rewrites Value and FormulaCode on the passed object for the
                            // recursive FDESC call. The writers build a fresh object per cell, so
                            // the template table itself keeps FDESCX.
                            glOutputTemplate.Value = item;
                            glOutputTemplate.FormulaCode = GLOutputTemplateFormulaCode.FDESC.ToString();
                            string xItem = GetValue(glOutputTemplate, drGlData, period, userDefinedData).ToString();
                            // Replacing the whole item with its result just yields the evaluated
                            // text.
                            x += item.Replace(item, xItem);
                        }

                        return x;

                    // Data Set Columns
                    case GLOutputTemplateFormulaCode.DATASET_H:
                    // Dataset formula codes produce tables only through the DataSet GetValue; on
                    // this path they give an empty string.
                    case GLOutputTemplateFormulaCode.DATASET:
                    case GLOutputTemplateFormulaCode.GTOTAL:
                        return "";

                    // Sequence
                    case GLOutputTemplateFormulaCode.RUNNO:
                        // SEA2 with comment 20 steps by 20 before returning and pads to ten
                        // digits. Starting from the 0 set by the multi-code Generate, the first
                        // call gives 0000000020 and the next 0000000040. This branch returns a
                        // string; the others return an int.
                        if(glOutputTemplate.Code == Enums.GLOutputLabel.SEA2.ToString() && (!string.IsNullOrEmpty(glOutputTemplate.Comment) && glOutputTemplate.Comment.Trim() == "20"))
                        {
                            string stringRunningNo = string.Empty;
                            RunningNo = RunningNo + 20;

                            stringRunningNo = FillPAD(1, 10, 10, "L", "0", RunningNo.ToString());
                            return stringRunningNo;
                        }
                        else if(glOutputTemplate.Code == Enums.GLOutputLabel.NCH.ToString())
                        {
                            // NCH returns the current value, then adds 10000. Starting from the
                            // 10000 set by Generate, rows get 10000, 20000, 30000.
                            int currentRunningNo = RunningNo;
                            RunningNo = RunningNo + 10000;
                            return currentRunningNo;
                        }
                        else
                        {
                            // Other templates return the current value and then increment, so the
                            // first row after a reset gets 1.
                            int currentRunningNo = RunningNo;
                            RunningNo++;
                            return currentRunningNo;
                        }

                    // Empty
                    default:
                        return "";
                }
            }

            // Reached for any formula code that is not a GLOutputTemplateFormulaCode member name.
            throw new Exception("Formula Code: " + glOutputTemplate.FormulaCode.Trim() + " is not defined");
        }

        /// <summary>
        /// Dataset-aware entry point for the header, footer and dataset detail writers. Row formula
        /// codes go to the DataRow overload. DATASET_H, DATASET and GTOTAL return whole DataTables
        /// built from the glDataSet table named by the template's trimmed Value, or null when that
        /// table is missing or lacks the columns or rows the case requires.
        /// </summary>
        public object GetValue(GLOutputTemplate glOutputTemplate, DataSet glDataSet, DataRow drGlData = null, string period = null, Dictionary<string, object> userDefinedData = null)
        {
                        
            // Check if formula code exist
            if (Enum.IsDefined(typeof(GLOutputTemplateFormulaCode), glOutputTemplate.FormulaCode.Trim()))
            {
                // By Default it is Value field
                string sData = glOutputTemplate.Value;

                switch ((GLOutputTemplateFormulaCode)Enum.Parse(typeof(GLOutputTemplateFormulaCode), glOutputTemplate.FormulaCode.Trim()))
                {
                    // Fix 
                    case GLOutputTemplateFormulaCode.FIX:
                    // Data Row Field
                    case GLOutputTemplateFormulaCode.FIELD:
                    // Display Text
                    case GLOutputTemplateFormulaCode.FDESC:
                    // Reference Data
                    case GLOutputTemplateFormulaCode.REFD:
                    // Amount Debit
                    case GLOutputTemplateFormulaCode.AMT_D:
                    // Amount Credit
                    case GLOutputTemplateFormulaCode.AMT_C:
                    // Amount Debit Credit
                    case GLOutputTemplateFormulaCode.AMT_DC:
                    // Debit 40 Credit 50 
                    case GLOutputTemplateFormulaCode.POST:
                    // Get GL Parameter Value
                    case GLOutputTemplateFormulaCode.GLPARA:
                    // Header Logic
                    case GLOutputTemplateFormulaCode.FLOGIC:
                    // Display Text
                    case GLOutputTemplateFormulaCode.FDESCX:
                    // Sequence
                    case GLOutputTemplateFormulaCode.RUNNO:
                        // drGlData is null when called from the header or footer writers, so those
                        // templates must use formula codes that read no data row.
                        return GetValue(glOutputTemplate, drGlData, period, userDefinedData);
                    
                    // Data Set
                    case GLOutputTemplateFormulaCode.DATASET_H:

                        // Builds a one-row ColumnHeader table whose cells are the source table's
                        // column names, with an extra TOTAL cell when the comment is TOTAL.
                        // Columns Name, Jan, Feb give Name | Jan | Feb | TOTAL.
                        if (!string.IsNullOrEmpty(glOutputTemplate.Value) && glDataSet.Tables.Contains(glOutputTemplate.Value.Trim()))
                        {
                            var dtGLDataSet = glDataSet.Tables[glOutputTemplate.Value.Trim()];

                            if (dtGLDataSet != null && dtGLDataSet.Columns.Count > 0)
                            {
                                // Columns are named HeaderCol1, HeaderCol2 and so on, and are
                                // string columns because no type is given.
                                var dtHeader = new DataTable("ColumnHeader");
                                // Generate Header from Columns
                                int counter = 1;
                                foreach (var dataColumn in dtGLDataSet.Columns)
                                {
                                    dtHeader.Columns.Add("HeaderCol" + counter);
                                    counter++;
                                }

                                if (!string.IsNullOrEmpty(glOutputTemplate.Comment) && glOutputTemplate.Comment.Trim() == Enums.GLOutputTemplateFormulaComment.TOTAL.ToString())
                                    dtHeader.Columns.Add("HeaderCol" + counter);

                                var header = dtHeader.NewRow();
                                int i = 0;
                                foreach (DataColumn dataColumn in dtGLDataSet.Columns)
                                {
                                    header[i] = dataColumn.ColumnName;
                                    i++;
                                }

                                if (!string.IsNullOrEmpty(glOutputTemplate.Comment) && glOutputTemplate.Comment.Trim() == Enums.GLOutputTemplateFormulaComment.TOTAL.ToString())
                                    header[i] = Enums.GLOutputTemplateFormulaComment.TOTAL.ToString();

                                dtHeader.Rows.Add(header);

                                return dtHeader;
                            }
                        }

                        return null;
                    case GLOutputTemplateFormulaCode.DATASET:

                        // Returns the named table itself, not a copy. With comment TOTAL and at
                        // least one row, it instead returns that table with a per-row TOTAL column
                        // added through the GTOTAL ROW case.
                        if (!string.IsNullOrEmpty(glOutputTemplate.Value) && glDataSet.Tables.Contains(glOutputTemplate.Value.Trim()))
                        {
                            var dtGLDataSet = glDataSet.Tables[glOutputTemplate.Value.Trim()];

                            if (dtGLDataSet != null && dtGLDataSet.Rows.Count > 0)
                            {
                                if (!string.IsNullOrEmpty(glOutputTemplate.Comment) && glOutputTemplate.Comment.Trim() == Enums.GLOutputTemplateFormulaComment.TOTAL.ToString())
                                {
                                    // The helper template reuses this row's cell, range and source
                                    // table, with formula GTOTAL and comment ROW.
                                    var totalOtemplate = new GLOutputTemplate
                                    {
                                        Cell = glOutputTemplate.Cell,
                                        Code = glOutputTemplate.Code,
                                        ColumnFrom = glOutputTemplate.ColumnFrom,
                                        ColumnTo = glOutputTemplate.ColumnTo,
                                        Comment = Enums.GLOutputTemplateFormulaComment.ROW.ToString(),
                                        Description = "GRAND TOTAL",
                                        FieldType = glOutputTemplate.FieldType,
                                        FormulaCode = GLOutputTemplateFormulaCode.GTOTAL.ToString(),
                                        Value = glOutputTemplate.Value
                                    };

                                    // Write Details
                                    object obj = GetValue(totalOtemplate, glDataSet, period: period, userDefinedData: userDefinedData);
                                    if (obj != null)
                                    {
                                        return (DataTable)obj;
                                    }
                                }
                            }

                            // An empty table is returned as it is, so the writer skips it and no
                            // total column is added.
                            return dtGLDataSet;
                        }

                        return null;
                    case GLOutputTemplateFormulaCode.GTOTAL:
                        if (!string.IsNullOrEmpty(glOutputTemplate.Value) && glDataSet.Tables.Contains(glOutputTemplate.Value.Trim()))
                        {
                            var dtGLDataSet = glDataSet.Tables[glOutputTemplate.Value.Trim()];

                            if (dtGLDataSet != null && dtGLDataSet.Rows.Count > 0)
                            {
                                // ROW mode adds a decimal TOTAL column to the source table inside
                                // glDataSet and fills it per row with the sum of that row's
                                // decimal, float and double columns, counting DBNull as 0: Jan 100
                                // and Feb 50.5 give TOTAL 150.5. The column is added on every
                                // call, so the table must not already have a TOTAL column.
                                if (!string.IsNullOrEmpty(glOutputTemplate.Comment) && glOutputTemplate.Comment.Trim() == Enums.GLOutputTemplateFormulaComment.ROW.ToString())
                                {
                                    dtGLDataSet.Columns.Add(Enums.GLOutputTemplateFormulaComment.TOTAL.ToString(), typeof(decimal));
                                    foreach(DataRow row in dtGLDataSet.Rows)
                                    {
                                        decimal total = 0;
                                        for(int i = 0; i < dtGLDataSet.Columns.Count; i++)
                                        {
                                            if (dtGLDataSet.Columns[i].ColumnName == Enums.GLOutputTemplateFormulaComment.TOTAL.ToString())
                                                continue;

                                            Type valueType = dtGLDataSet.Columns[i].DataType;
                                            if (valueType == typeof(decimal) || valueType == typeof(float) || valueType == typeof(double))
                                                total += row[i] is DBNull ? 0 : Convert.ToDecimal(row[i]);
                                        }
                                        row[Enums.GLOutputTemplateFormulaComment.TOTAL.ToString()] = total;
                                    }
                                    return dtGLDataSet;
                                }
                                else
                                {
                                    // Any other comment builds a one-row GrandTotal table with the
                                    // source schema that sums every decimal, double or float
                                    // column over all rows. Those cells must not be DBNull, since
                                    // each goes straight to Convert.ToDecimal.
                                    var dtGT = dtGLDataSet.Clone();
                                    dtGT.TableName = "GrandTotal";
                                    var gt = dtGT.NewRow();

                                    int j = 0;
                                    bool isGTCount = false;
                                    bool isTxtGT = false;
                                    foreach (DataColumn col in dtGLDataSet.Columns)
                                    {
                                        if (col.DataType == typeof(Decimal) || col.DataType == typeof(Double) || col.DataType == typeof(float))
                                        {
                                            // At the first numeric column, the nearest string
                                            // column to its left gets the label Grand Total:. For
                                            // Name, Dept, Jan, Feb the label goes under Dept and
                                            // the sums under Jan and Feb; with no string column to
                                            // the left, no label is written.
                                            if (!isGTCount)
                                            {
                                                isGTCount = true;
                                                var i = j - 1;
                                                while (!isTxtGT && i >= 0)
                                                {
                                                    if (dtGT.Columns[i].DataType == typeof(string))
                                                    {
                                                        gt[i] = "Grand Total:";
                                                        isTxtGT = true;
                                                    }
                                                    i--;
                                                }
                                            }
                                            gt[col.ColumnName] = dtGLDataSet.AsEnumerable().Sum(r => Convert.ToDecimal(r[col.ColumnName]));
                                        }
                                        j++;
                                    }

                                    dtGT.Rows.Add(gt);

                                    return dtGT;
                                }                               
                            }
                        }

                        return null;

                    // Empty
                    default:
                        return "";
                }
            }

            throw new Exception("Formula Code: " + glOutputTemplate.FormulaCode.Trim() + " is not defined");
        }

        /// <summary>
        /// Builds the export file name from the FILENAME GL parameter. GLOutputExpression splits it
        /// into expressions and groups; each group is replaced by a date, a company field, a
        /// code-table field, the given code or a run number, and the expression's separator is
        /// removed at the end. An empty or missing parameter, or an unrecognised single-part group,
        /// throws.
        /// </summary>
        public string GetFileName(AccessToken accessToken, string code = null)
        {
            this.AccessToken = accessToken;

            // Get GL Para FileName value
            string fileName = GetGLParam(GLOutputLabel.FILENAME.ToString());
            if (!string.IsNullOrEmpty(fileName))
            {
                GLOutputExpression expr = new GLOutputExpression(fileName);

                // Populate by each splited expression
                foreach (GLOutputSplitExpression splitExpr in expr)
                {
                    string fileNameExpr = splitExpr.GetSplitExpression();
                    foreach (GLOutputSplitExpressionGroup group in splitExpr)
                    {
                        // value is the group exactly as it appears in the expression, prefix and
                        // suffix included, and is the text that gets replaced.
                        string value = group.GetPrefix() + group.GetActualGroupExpressionValue() + group.GetSuffix();

                        // to see whether it is a column with class name
                        // (eg. DATE.YYYYMMDD, COM.CODE.DESC, DEP.CODE.DESC
                        string[] groupCol = group.GetActualGroupExpressionValue().Split('.');
                        // A dotted group names a source and a column: DATE uses the current time,
                        // COM uses the company table, and any other first part is a code-table
                        // category.
                        if (groupCol != null && groupCol.Length > 1)
                        {
                            // The text after the first dot is the .NET date pattern, so
                            // DATE.yyyyMMdd gives the current date as eight digits.
                            if (groupCol[0].Trim() == GLOutputLabel.DATE.ToString())
                                fileNameExpr = group.GetSplitExpressionGroup().Replace(value, DateTime.Now.ToString(group.GetActualGroupExpressionValue().Substring(group.GetActualGroupExpressionValue().IndexOf('.') + 1)));
                            else if(groupCol[0].Trim() == GLOutputLabel.COM.ToString())
                            {
                                CompanyBAL balCompany = new CompanyBAL();
                                var dtCompany = balCompany.Load(AccessToken);
                                DataRow[] drsComCode = null;

                                // if need to check with filtered company code
                                if (groupCol.Length == 3)
                                {
                                    // With three parts, the middle one filters by company code:
                                    // CODE means the code argument when that is not blank, and any
                                    // other text is used as a literal code.
                                    if (groupCol[1].Trim() == GLOutputLabel.CODE.ToString() && !string.IsNullOrWhiteSpace(code))
                                        drsComCode = dtCompany.Select("CompanyCode = '" + code.Trim() + "'");
                                    else
                                        drsComCode = dtCompany.Select("CompanyCode = '" + groupCol[1].Trim() + "'");
                                }

                                // obtain GL PARA column name
                                string compColumnName = groupCol[groupCol.Length - 1].ToString().Trim();

                                // The last part is mapped to a company column name for the known
                                // words, in any letter case. Other words are used as a column name
                                // unchanged.
                                switch (compColumnName.ToUpper())
                                {
                                    case "CODE":
                                        compColumnName = "CompanyCode";
                                        break;
                                    case "DESC":
                                        compColumnName = "CompanyName";
                                        break;
                                    case "COMPANYNAME":
                                        compColumnName = "CompanyName";
                                        break;
                                    case "REGISTRATIONNUMBER":
                                        compColumnName = "RegistrationNumber";
                                        break;
                                }

                                // When no filter was applied or nothing matched, the first company
                                // row is used.
                                if (drsComCode != null && drsComCode.Length > 0)
                                    fileNameExpr = group.GetSplitExpressionGroup().Replace(value, drsComCode[0][compColumnName.Trim()].ToString().Trim());
                                else
                                    fileNameExpr = group.GetSplitExpressionGroup().Replace(value, dtCompany.Rows[0][compColumnName].ToString().Trim());
                            }
                            else// Department
                            {
                                // Loads the code table for the category in the first part. The
                                // last part is used directly as its column name, with the same
                                // three-part filter on CODE, and when the category has no rows the
                                // group is left as written.
                                CodeBAL balDep = new CodeBAL();
                                DataSet dsCode = balDep.Load(new CodeMapping { Category = groupCol[0].Trim() }, AccessToken);
                                if (dsCode != null && dsCode.Tables.Count > 0 && dsCode.Tables[0].Rows.Count > 0)
                                {
                                    var dtCode = dsCode.Tables[0];
                                    DataRow[] drsCode = null;

                                    // if need to check with filtered company code
                                    if (groupCol.Length == 3)
                                    {
                                        if (groupCol[1].Trim() == GLOutputLabel.CODE.ToString() && !string.IsNullOrWhiteSpace(code))
                                            drsCode = dtCode.Select("CODE = '" + code.Trim() + "'");
                                        else
                                            drsCode = dtCode.Select("CODE = '" + groupCol[1].Trim() + "'");
                                    }

                                    if (drsCode != null && drsCode.Length > 0)
                                        fileNameExpr = group.GetSplitExpressionGroup().Replace(value, drsCode[0][groupCol[groupCol.Length - 1].ToString().Trim()].ToString().Trim());
                                    else
                                        fileNameExpr = group.GetSplitExpressionGroup().Replace(value, dtCode.Rows[0][groupCol[groupCol.Length - 1].ToString().Trim()].ToString().Trim());
                                }
                            }

                        }// To get Code for export file, prefix required as CODE (eg. NNN.CODE)
                        else if (groupCol != null && groupCol[0].Trim().ToUpper() == GLOutputLabel.CODE.ToString() && !string.IsNullOrEmpty(code))
                        {
                            // A single CODE part, in any letter case, is replaced by the code
                            // argument. With a blank code it falls through to the NNN test and
                            // then to the error below.
                            fileNameExpr = group.GetSplitExpressionGroup().Replace(value, code.Trim());
                        }
                        else if (groupCol != null && groupCol[0].Trim() == GLOutputLabel.NNN.ToString()) //running id NNN
                        {
                            // NNN takes the stored GL_RUNID, pads it to three digits and stores
                            // the next value, so every call uses up a number. 7 gives 007 and
                            // stores 8; 999 gives 999 and stores 1; 1000 or more gives 001 and
                            // stores 1.
                            string glRunId = GetGLParam(GLOutputLabel.GL_RUNID.ToString());
                            try
                            {
                                int dbRunID = int.Parse(glRunId);
                                if (dbRunID < 1000)
                                {
                                    if (dbRunID == 999)
                                        UpdateGLParam(GLOutputLabel.GL_RUNID.ToString(), "1");
                                    else
                                        UpdateGLParam(GLOutputLabel.GL_RUNID.ToString(), (dbRunID + 1).ToString());

                                    fileNameExpr = group.GetSplitExpressionGroup().Replace(value, FillPAD(1, 3, 3, "L", "0", dbRunID.ToString().Trim()));
                                }
                                else
                                {
                                    UpdateGLParam(GLOutputLabel.GL_RUNID.ToString(), "1");
                                    fileNameExpr = group.GetSplitExpressionGroup().Replace(value, "001");
                                }
                            }
                            catch (Exception)
                            {
                                // Any failure in this block, the parameter update included, comes
                                // out as this message.
                                throw new Exception("Invalid Input : GL_RUNID only allow interger.");
                            }
                        }
                        else
                        {
                            throw new Exception("Invalid Input : " + group.GetActualGroupExpressionValue() + " (eg. COM.DESC, DEP.CODE.DESC");
                        }

                    }// end of foreach (GLOutputSplitExpressionGroup ...

                    // The split expression's text in the whole file name is replaced by the result
                    // built for its groups.
                    fileName = fileName.Replace(splitExpr.GetSplitExpression(), fileNameExpr);
                }

                // return filename after replacing separator
                return fileName.Replace(expr.GetSeparator(), "");
            }
            else
            {
                throw new Exception("Could not find GL Para with key : " + GLOutputLabel.FILENAME + "  or empty parameter found. ");
            }
        }

        /// <summary>
        /// Maps the GLFORMAT GL parameter, in any letter case, to an extension without a dot: EXCEL
        /// or XLS to xls, XLSX to xlsx, CSV to csv, TEXT or TXT to txt. Any other value throws.
        /// </summary>
        public string GetFileExtension(AccessToken accessToken)
        {
            this.AccessToken = accessToken;

            // Get GL Para FileName value
            var fileFormat = GetGLParam(GLOutputLabel.GLFORMAT.ToString());

            if (string.IsNullOrEmpty(fileFormat))
                throw new Exception("Could not find GL Para with key : " + GLOutputLabel.GLFORMAT + "  or empty parameter found. ");

            var fileFormatU = fileFormat.ToUpper();
            switch (fileFormatU)
            {
                case "EXCEL":
                case "XLS":
                    fileFormat = GLOutputLabel.xls.ToString();
                    break;
                case "XLSX":
                    fileFormat = GLOutputLabel.xlsx.ToString();
                    break;
                case "CSV":
                    fileFormat = GLOutputLabel.csv.ToString();
                    break;
                case "TEXT":
                case "TXT":
                    fileFormat = GLOutputLabel.txt.ToString();
                    break;
                default:
                    throw new Exception("Invalid GL Output File Format set from GL PARA Setup with Key : " + GLOutputLabel.GLFORMAT + " and Value : " + fileFormat + ". ");
            }

            return fileFormat;
        }

        /// <summary>
        /// Converts a column name in letters to its 1-based number, in base 26 with no zero digit:
        /// A is 1, Z is 26, AA is 27. Tracing AB: 0*26+1 = 1, then 1*26+2 = 28. Lower case is
        /// accepted, and empty or null input throws ArgumentNullException.
        /// </summary>
        public static int ExcelColumnNameToNumber(string columnName)
        {
            if (string.IsNullOrEmpty(columnName)) throw new ArgumentNullException("columnName");

            columnName = columnName.ToUpperInvariant();

            int sum = 0;

            for (int i = 0; i < columnName.Length; i++)
            {
                sum *= 26;
                sum += (columnName[i] - 'A' + 1);
            }

            return sum;
        }

        /// <summary>
        /// Takes a yyyyMM period and returns the last day of that month at midnight; a period for
        /// April ends on day 30, and February of a leap year on day 29. The first four and the next
        /// two characters are parsed as year and month, so the period must be six digits.
        /// </summary>
        public static DateTime GetLastDateOfLoginPeriod(string period)
        {
            return Convert.ToDateTime(DateTime.ParseExact(period + DateTime.DaysInMonth(int.Parse(period.Substring(0, 4)), int.Parse(period.Substring(4, 2))).ToString(), "yyyyMMdd", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Finds the first $PERIOD in any letter case and takes those seven characters as written,
        /// such as $Period. Every occurrence of that exact spelling is replaced with the period's
        /// last day, formatted by the comment or as yyyy/MM/dd; other spellings in the same text
        /// stay as they are.
        /// </summary>
        protected void PopulatePeriodValue(ref string value, string period, GLOutputTemplate glOutputTemplate)
        {
            string periodToken = string.Concat(value.Substring(value.IndexOf("$PERIOD", StringComparison.OrdinalIgnoreCase), 7));

            if (!string.IsNullOrEmpty(periodToken.Trim()))
            {
                if (glOutputTemplate.Comment.Trim() == string.Empty)
                    value = period == null ? value.Replace(periodToken, GetLastDateOfLoginPeriod(DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00")).ToString("yyyy/MM/dd")) : value.Replace(periodToken, GetLastDateOfLoginPeriod(period).ToString("yyyy/MM/dd"));
                else
                    value = period == null ? value.Replace(periodToken, GetLastDateOfLoginPeriod(DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00")).ToString(glOutputTemplate.Comment.Trim())) : value.Replace(periodToken, GetLastDateOfLoginPeriod(period).ToString(glOutputTemplate.Comment.Trim()));
            }
        }

        /// <summary>
        /// Reads one GL parameter for the current AccessToken. A GLBAL is created and disposed on
        /// each call, GetCODE supplies the CODE, and the result is trimmed.
        /// </summary>
        protected string GetGLParam(string key)
        {
            using (var glBAL = new GLBAL())
            {
                // Get GL Para
                GL glPara = new GL();
                glPara.CODE = glBAL.GetCODE(AccessToken);
                glPara.KEY = key;
                return glBAL.GLPara_GetParameter(glPara, AccessToken).Trim();
            }
        }

        /// <summary>
        /// Stores value in the SEQ field of the parameter identified by key, under the same CODE
        /// that GetGLParam uses. GetFileName uses it to advance GL_RUNID.
        /// </summary>
        protected void UpdateGLParam(string key, String value)
        {
            // Get GL Para
            using (GLBAL balGL = new GLBAL())
            {
                GL glPara = new GL();
                glPara.CODE = balGL.GetCODE(AccessToken);
                glPara.KEY = key;
                glPara.SEQ = value;

                balGL.GLPara_UpdateParameter(glPara, AccessToken);
            }
        }

        /// <summary>
        /// Resolves a logic expression against one data row. For each group, conditions compare a
        /// data field with their keys; the first matching key's value either replaces the group
        /// with the column of that name or, when no such column exists, becomes the whole result
        /// text. Groups without conditions become the value of the column they name, or their bare
        /// text. An expression left unchanged is dropped when it still contains brackets and
        /// otherwise read as a column name.
        /// </summary>
        protected string PopulateLogicValue(string value, DataRow drGlData, Dictionary<string, object> userDefinedData = null)
        {
            GLOutputExpression expr = new GLOutputExpression(value);

            // Populate by each splited expression
            foreach (GLOutputSplitExpression splitExpr in expr)
            {
                string newValue = splitExpr.GetSplitExpression();
                foreach (GLOutputSplitExpressionGroup group in splitExpr)
                {
                    // Default is actual value (eg. [DEP.CODE.ID][1:3])
                    string value2 = group.GetPrefix() + group.GetActualGroupExpressionValue() + group.GetSuffix(); 
                    
                    // drGlData must be non-null and contain every condition's FieldName.
                    foreach (GLOutputCondition condition in group)
                    {
                        // Get data row for data field
                        string dataFieldValue = drGlData[condition.FieldName].ToString().Trim(); 

                        // Populate by key values
                        foreach (KeyValuePair<string, object> keyValue in condition.KeyValues)
                        {
                            if (dataFieldValue == keyValue.Key.Trim())
                            {
                                // A key value that names a column replaces only this group; a
                                // literal value replaces the entire expression text built so far.
                                newValue = drGlData.Table.Columns.Contains(keyValue.Value.ToString())
                                    ? newValue.Replace(value2, drGlData[keyValue.Value.ToString().Trim()].ToString().Trim())
                                    : keyValue.Value.ToString().Trim();
                                // Only the first matching key of a condition is applied.
                                break;
                            }
                        }
             
                    }  // end of foreach (GLOutputCondition ...

                    // Check if there is any condition
                    if (group.Count == 0)
                    {
                        string newValue2 = value2;

                        // Actual Value could be actually a column name
                        if (drGlData.Table.Columns.Contains(group.GetActualGroupExpressionValue().Trim()))
                            newValue2 = value2.Replace(value2, drGlData[group.GetActualGroupExpressionValue().Trim()].ToString().Trim());

                        // When no column matched, the bare group text, without prefix and suffix,
                        // replaces the decorated form.
                        if (newValue2.Equals(value2))
                            newValue = newValue.Replace(value2, group.GetActualGroupExpressionValue());
                        else
                            newValue = newValue.Replace(value2, newValue2);
                    }
                }// end of foreach (GLOutputSplitExpressionGroup ...

                // If nothing changed, bracketed text is removed from the result, and plain text is
                // taken as a column name and replaced by that column's trimmed value.
                if (newValue.Equals(splitExpr.GetSplitExpression()))
                {
                    if (newValue.Contains("[") || newValue.Contains("]"))
                        value = value.Replace(splitExpr.GetSplitExpression(), "");
                    else
                        value = value.Replace(splitExpr.GetSplitExpression(), drGlData[newValue.Trim()].ToString().Trim());
                }
                else
                {
                    value = value.Replace(splitExpr.GetSplitExpression(), newValue);
                }
                    

            }

            // return value after replacing separator
            return value.Replace(expr.GetSeparator(), "");
        }

        /// <summary>
        /// Cuts VALUE to MAXCHAR characters and pads it to a width of COL_TO - COL_FROM + 1: on the
        /// left with PADCHAR when PADTYPE is L, otherwise on the right with spaces. (1, 3, 3, L, 0,
        /// 7) gives 007, and 12345 with MAXCHAR 3 gives 123. An empty VALUE is returned unchanged,
        /// and PADCHAR must be exactly one character for Convert.ToChar.
        /// </summary>
        private string FillPAD(int COL_FROM, int COL_TO, int MAXCHAR, string PADTYPE, string PADCHAR, string VALUE)
        {
            if (VALUE != "")
                VALUE = PADTYPE == GLOutputLabel.L.ToString() ? VALUE.Substring(0, VALUE.Length > MAXCHAR ? MAXCHAR : VALUE.Length).PadLeft((COL_TO - COL_FROM) + 1, Convert.ToChar(PADCHAR)) : VALUE.Substring(0, VALUE.Length > MAXCHAR ? MAXCHAR : VALUE.Length).PadRight((COL_TO - COL_FROM) + 1);

            return VALUE;
        }
        #endregion
    }
}
