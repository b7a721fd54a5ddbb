/*
 * Imports the first table of a DataSet into a named database table row by row, all inside one
 * transaction, and decides per row whether to insert or update. A single pass over the columns
 * builds a bracketed column list and a table definition from every column whose caption differs
 * from its name, with the caption text used as the column type. Each row then becomes a value
 * string aligned with that list, each value ending in '^'. A per-table block gathers key fields,
 * fills the parallel _updatecol/_wherecol key arrays and sets _DocExist; exporttotable or
 * exporttotableUpdate writes the row, and table-specific follow-up methods adjust related tables.
 * Setup parameters, the customize-company code and the interface-company code switch many steps,
 * and any exception not absorbed by the per-row tolerant mode rolls back the whole import.
 */
using EpayrollServiceLibrary;
using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.Misc.Utils;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{

    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        #region -- Import Table --
        /// <summary>
        /// Only ds.Tables[0] is imported, so ds must hold at least one table. Status ends with the
        /// outcome text of the last processed row, and errobj receives error text with ERROR_MSG3
        /// set to 1 on failure. pheader.PHFileName must name a file whose directory can be listed,
        /// because the CSV files beside it are read before any row is processed. tablename is
        /// passed by ref to createtableifnotexists, so every later table comparison uses whatever
        /// value that call leaves.
        /// </summary>
        public void ImportDataSetDataToTable(PHeader pheader, DataSet ds, ref string Status, ref ERROR_OBJ errobj, string tablename, AccessTokenDB accesstoken, bool delete)
        {
            // Only connection settings are built here. The connection is opened later by OpenDB
            // inside the try block, so a failure to open leaves success false and CloseDB in the
            // finally block is skipped.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            SQLDAL sqldal = new SQLDAL();
            string statusresult = "";
            string col = "";
            string tbldef = "";
            string i1 = "";
            // _updatecol holds key column names and _wherecol the matching key values, index for
            // index, for exporttotableUpdate. Each table block fills up to five slots. The arrays
            // are shared by all rows, so a slot that a block does not refill keeps whatever an
            // earlier row or block left in it, until the leave-transaction branch near the end
            // replaces both arrays.
            string[] _wherecol = new string[5];
            string[] _updatecol = new string[5];
            string emg_country = string.Empty;
            string m_addr_country = string.Empty;
            string emg_country2 = string.Empty;
            string spouse_country = string.Empty;
            string oversea_country = string.Empty;
            // dtCal is changed in place throughout: columns are added or removed and cell values
            // are rewritten. Callers holding ds therefore see these edits, and later steps that
            // receive dtCal or ds.Tables[0] read the edited values.
            DataTable dtCal = ds.Tables[0];
            bool isepass = false;
            string EPASS_STR;
            accesstoken.Country = pheader.COUNTRY;
            pheader.CUSTOMIZE_COMPANY = accesstoken.Customize_Company;
            int result = 0;
            // nocol bounds the per-row value loop. It is recomputed after the setup steps that add
            // or remove columns, but columns added inside the row loop fall outside it, so their
            // values are never emitted into the value string.
            int nocol = dtCal.Columns.Count;
            bool success = false;
            // db is a field shared with OpenDB, CloseDB and the other methods of this class. It is
            // cleared here and assigned by OpenDB before any use below.
            db = null;
            string type = "";
            string action_code = "";
            string Shift_worker = string.Empty;
            byte[] messageBytesDetails = null;
            string servicegrade = string.Empty;
            int noAutolowerEmail = 0;
            bool isDocCheckCompany = false;
            // isBankTransChanged is passed to every exporttotableUpdate call in this method. The
            // donot_update_blank setup parameter set to 1 turns it off for the whole import.
            bool isBankTransChanged = true;
            // AuditUser is an instance field that the cost-centre audit entries further down read
            // as the user ID. Interface-driven imports record the fixed name SYSTEM instead of the
            // signed-in user.
            AuditUser = pheader.IsInterface ? "SYSTEM" : accesstoken.User;
            try
            {
                try
                {
                    OpenDB(dbtoken);
                    db.TransBegin();
                    db.IsEncrypt = accesstoken.IsEncrypt;
                    // success only marks that the connection was opened and the transaction begun.
                    // It gates both the commit at the end and CloseDB in the finally block.
                    success = true;
                    ePayroll.DAL.PLogicDAL _PLogic = new ePayroll.DAL.PLogicDAL();
                    // The logic record loaded for the header decides several modes: isImportOracle
                    // below and the CSVIMPORT checks in the value loop. When no record is found,
                    // the header keeps whatever PLogic values it already had.
                    var _DTT = _PLogic.LoadByPhid(pheader, db);
                    if (_DTT.Rows.Count > 0)
                    {
                        pheader.PLogic.PLName = _DTT.Rows[0]["PLName"].ToString();
                        pheader.PLogic.PLID = Convert.ToInt16(_DTT.Rows[0]["PLID"]);
                    }
                    // isImportOracle switches on one form of the sparse-column mode. In this mode
                    // the column list is rebuilt per row from only the cells that carry values,
                    // and cells holding the marker DUMMY VALUE (CANNOT BE IMPORTED) are treated as
                    // absent.
                    bool isImportOracle = pheader.PLogic.PLName.ToString().ToUpper() == "PEOPLESOFT IMPORT";
                    DataTable dt_season_pay = new DataTable();
                    List<SELVONEXCustomizeTempFile> datafiles = new();
                    // datafiles collects the employees whose rows failed in the per-row tolerant
                    // mode. Each entry carries the same list of CSV files found beside the header
                    // file, and the whole collection is saved once after the row loop.
                    string[] datafile = JsonFileStorage<SELVONEXCustomizeTempFile>.SetTempFilePath(Directory.GetFiles(Path.GetDirectoryName(pheader.PHFileName)!, "*.csv"));
                    var employeebal = new EmployeeBAL(db);
                    ePayroll.DAL.ImportModuleDAL importmoduledal = new ePayroll.DAL.ImportModuleDAL();
                    var edal = new ePayroll.DAL.ESETUP0DAL();

                    // Setup parameters are read once per call, inside the transaction, and apply
                    // unchanged to every row of the import.
                    string no_autolower_emailadd = edal.LoadSetupParam(new ePayroll.BO.ESetup0() { Category = "ePayroll", Param = "no_autolower_emailadd" }, db);
                    var isScaleStepEnabled = edal.LoadSetupParam(new ePayroll.BO.ESetup0() { Category = "ePayroll", Param = "salary_step" }, db);
                    string donotAutofillConfirmationOn = edal.LoadSetupParam(new ePayroll.BO.ESetup0() { Category = "ePayroll", Param = "donot_autofill_confirmation_on" }, db);
                    var disabledNameZh = edal.LoadSetupParam(new ePayroll.BO.ESetup0() { Category = "ePayroll", Param = "disabled_name_zh" }, db);
                    // A career code supplied on the header wins. The setup default is only loaded
                    // when the header leaves it empty, and the value is later handed to
                    // ImportEmployee for newly inserted employees.
                    if (string.IsNullOrEmpty(pheader.DefaultCareerCode)) { pheader.DefaultCareerCode = edal.LoadSetupParam(new ePayroll.BO.ESetup0() { Category = "ePayroll", Param = "career_first_record_code" }, db); }
                    if (edal.LoadSetupParam(new ePayroll.BO.ESetup0() { Category = "ePayroll", Param = "donot_update_blank" }, db) == "1") isBankTransChanged = false;
                    // Only values containing 0 or 1 are converted. For example 1 gives 1, while
                    // blank or Y leaves 0. A value that contains a 0 or 1 alongside other
                    // characters, such as 1A, reaches Convert.ToInt32 and throws, which rolls back
                    // the import.
                    if (!string.IsNullOrEmpty(no_autolower_emailadd) && (no_autolower_emailadd.Contains("0") || no_autolower_emailadd.Contains("1")))
                    {
                        noAutolowerEmail = Convert.ToInt32(no_autolower_emailadd);
                    }
                    else
                    {
                        noAutolowerEmail = 0;
                    }

                    // isDocCheckCompany turns on the extra allowance lookup in the EMP_ALW block.
                    // That lookup deletes or end-dates existing open allowances before the new row
                    // is written, and it is decided here by two customize-company codes or one
                    // interface-company code.
                    if (accesstoken.Customize_Company.ToUpper().Trim() == "APBS" || accesstoken.Customize_Company.ToUpper().Trim() == "SYVAVEL" || pheader.InterfaceCompanies == "PELBENOR") isDocCheckCompany = true; else isDocCheckCompany = false;

                    // For this interface's EMP_PROS imports, a missing OLD_SALARY column is added
                    // and seeded from NEW_SALARY. This only happens when the first row's CODE is
                    // FSTART, and only the first row gets a value; later rows keep DBNull in the
                    // new column.
                    if (pheader.InterfaceCompanies == "ITSO" && tablename == "EMP_PROS")
                    {
                        if (dtCal != null && dtCal.Columns.Contains("CODE") && !dtCal.Columns.Contains("OLD_SALARY"))
                        {
                            if (dtCal.Rows[0]["CODE"].ToString().ToUpper() == "FSTART")
                            {
                                dtCal.Columns.Add(new DataColumn("OLD_SALARY", typeof(System.Decimal)));
                                // The caption only has to differ from the column name for
                                // OLD_SALARY to enter the column list built below. This interface
                                // skips the table-creation step, so the caption is never used as a
                                // type.
                                dtCal.Columns["OLD_SALARY"].Caption = "OldSalary";
                                dtCal.Columns["OLD_SALARY"].ColumnName = "OLD_SALARY";
                                dtCal.Rows[0]["OLD_SALARY"] = dtCal.Rows[0]["NEW_SALARY"];
                                // nocol must include the new column, or the value loop would stop
                                // before reaching it.
                                nocol = dtCal.Columns.Count;
                            }
                        }
                    }

                    // For this customize company, columns with blank captions get their own name
                    // as caption. Because only columns whose name and caption differ are written,
                    // this keeps such columns out of the column list.
                    if (pheader.CUSTOMIZE_COMPANY == "GARLEMEX")
                    {
                        for (int i = 0; i < dtCal.Columns.Count; i++)
                        {
                            if (dtCal.Columns[i].Caption.Trim() == string.Empty)
                                dtCal.Columns[i].Caption = dtCal.Columns[i].ColumnName;
                        }

                        // CHAR10 is taken out of the main import and kept together with EMP_NO in
                        // dt_season_pay. After the row loop those pairs update EMPMISC, keyed by
                        // EMP_NO.
                        if (dtCal.Columns.Contains("CHAR10") && dtCal.Columns.Contains("EMP_NO"))
                        {
                            dt_season_pay = dtCal.DefaultView.ToTable(false, new string[] { "EMP_NO", "CHAR10" });
                            foreach (DataRow dr in dtCal.Rows)
                            {
                                dt_season_pay.Rows.Add(new object[] { dr["EMP_NO"], dr["CHAR10"] });
                            }
                            dtCal.Columns.Remove("CHAR10");
                        }

                        // A blank cell removes its whole column from dtCal, so a column that is
                        // blank in any row is dropped for every row. Example: with columns A and B
                        // and rows (A1, blank) and (A2, B2), B is removed and B2 is never written.
                        foreach (DataRow col3 in dtCal.Rows)
                        {
                            List<string> romoveCoulumnNameList = new List<string>();
                            if (tablename == "EMP_PROS")
                            {
                                // A blank or 01/01/1900 progression date is replaced by the row's
                                // pay effective date before the blank-column check. The
                                // PROGRESSION_DATE column therefore survives whenever the pay date
                                // is present.
                                var progrssionDate = !string.IsNullOrEmpty(col3["PROGRESSION_DATE"].ToString().Trim()) ? (col3["PROGRESSION_DATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(col3["PROGRESSION_DATE"]) : new DateTime()) : new DateTime();
                                if (progrssionDate == new DateTime())
                                    col3["PROGRESSION_DATE"] = col3["PAY_EFFECTIVE_DATE"];
                            }
                            foreach (DataColumn dcraw in dtCal.Columns)
                            {
                                object colv = col3[dcraw];
                                if ((colv == null || colv == DBNull.Value) || colv.ToString().Trim() == string.Empty)
                                {
                                    romoveCoulumnNameList.Add(dcraw.ColumnName);
                                }
                            }
                            foreach (string columnName in romoveCoulumnNameList)
                            {
                                if (dtCal.Columns.Contains(columnName))
                                    dtCal.Columns.Remove(columnName);
                            }
                        }
                        nocol = dtCal.Columns.Count;
                    }

                    // Builds, once for the whole import, the bracketed column list col and the
                    // table definition tbldef. Only columns whose name differs from their caption
                    // are included. The caption text becomes the column type, with MaxLength
                    // appended in parentheses when it is positive. Example: column NAME with
                    // caption nvarchar and MaxLength 50 adds [NAME], to col and [NAME]
                    // nvarchar(50), to tbldef.
                    foreach (DataColumn col2 in dtCal.Columns)
                    {
                        if (tablename == "EMPLOYEE")
                        {
                            // For EMPLOYEE these columns are not written to the table directly.
                            // The value loop captures them into variables, which are handed to
                            // ImportEmployee or to the update follow-ups instead.
                            if (col2.ColumnName == "ADDR_COUNTRY" || col2.ColumnName == "EMG_COUNTRY" || col2.ColumnName == "OVERSEA_COUNTRY" || col2.ColumnName == "SPOUSE_COUNTRY" || col2.ColumnName == "EMG_COUNTRY2" || col2.ColumnName == "SHIFT_WORKER" || col2.ColumnName == "PHOTOGRAPH"
                                                    || col2.ColumnName == "SERVICE_GRADE"
                                                    )
                            {
                                continue; //remove this column from the insert.
                            }
                            // isepass marks the password-only import: exactly two columns, one of
                            // them E_PASS. It blocks the plain insert and the employee follow-ups,
                            // and it sends the E_PASS value through the encryption step in the
                            // value loop.
                            if (dtCal.Columns.Count == 2 && col2.ColumnName.Trim().ToUpper() == "E_PASS")
                                isepass = true;
                        }
                        if (col2.ColumnName != col2.Caption)
                        {
                            // Closing brackets inside names are doubled so that each name stays a
                            // single bracketed identifier.
                            col += "[" + col2.ColumnName.Replace("]", "]]") + "],";

                            // For these settings, one source column also feeds an extra target
                            // column. The value loop emits the matching extra value, which keeps
                            // the two lists aligned. Example: for this interface,
                            // PAY_EFFECTIVE_DATE adds [PROGRESSION_DATE], and its value is written
                            // twice.
                            if (pheader.InterfaceCompanies == "ITSO" && col2.ColumnName == "PAY_EFFECTIVE_DATE")
                                col += "[PROGRESSION_DATE],";
                            else if (pheader.InterfaceCompanies == "ITSO" && col2.ColumnName == "NEW_IC")
                                col += "[EMP_PASS_AC_NO],";
                            else if (pheader.InterfaceCompanies == "ITSO" && col2.ColumnName == "PR_APPROVE_DATE")
                                col += "[EMP_PASS_ISSUE_DATE],";
                            else if (pheader.CUSTOMIZE_COMPANY == "BIPL" && col2.ColumnName == "PERIOD")
                                col += "[YEAR],[MONTH],";
                            else if (pheader.CUSTOMIZE_COMPANY == "BIPL" && col2.ColumnName == "APRROVED")
                                col += "[STATUS],";

                            if (col2.MaxLength > 0)
                            {
                                if (tablename == "EXRATE" && col2.ColumnName == "CURR")
                                {
                                    tbldef = tbldef + "[CURR] " + col2.Caption.ToString() + "(" + col2.MaxLength.ToString() + "),";
                                }
                                else if (tablename == "EXRATE" && col2.ColumnName == "EX_RATE")
                                {
                                    tbldef = tbldef + "[EX_RATE] " + col2.Caption.ToString() + "(" + col2.MaxLength.ToString() + "),";
                                }
                                else if (tablename == "EXRATE" && col2.ColumnName == "EXCODE")
                                {
                                    tbldef = tbldef + "[EXCODE] " + col2.Caption.ToString() + "(" + col2.MaxLength.ToString() + "),";
                                }
                                else if (tablename == "EXRATE" && col2.ColumnName == "PERIOD")
                                {
                                    tbldef = tbldef + "[PERIOD] " + col2.Caption.ToString() + "(" + col2.MaxLength.ToString() + "),";
                                }
                                else
                                {
                                    // General case: the bracketed name, then the caption as type,
                                    // then the length. Entries are comma-terminated, and the final
                                    // comma is cut before the definition is used.
                                    tbldef = tbldef + "[" + col2.ColumnName.ToString().Replace("]", "]]") + "] " + col2.Caption.ToString() + "(" + col2.MaxLength.ToString() + "),";
                                }
                            }
                            else
                            {
                                if (tablename == "EXRATE" && col2.ColumnName == "CURR")
                                {
                                    tbldef = tbldef + "[CURR] " + col2.Caption.ToString() + ",";
                                }
                                else if (tablename == "EXRATE" && col2.ColumnName == "EX_RATE")
                                {
                                    tbldef = tbldef + "[EX_RATE] " + col2.Caption.ToString() + ",";
                                }
                                else if (tablename == "EXRATE" && col2.ColumnName == "EXCODE")
                                {
                                    tbldef = tbldef + "[EXCODE] " + col2.Caption.ToString() + ",";
                                }
                                else if (tablename == "EXRATE" && col2.ColumnName == "PERIOD")
                                {
                                    tbldef = tbldef + "[PERIOD] " + col2.Caption.ToString() + ",";
                                }
                                else
                                {
                                    tbldef = tbldef + "[" + col2.ColumnName.ToString().Replace("]", "]]") + "] " + col2.Caption.ToString() + ",";
                                }
                            }
                        }
                    }

                    // The sparse-column mode is on when InterfaceCompanies holds the value tested
                    // here or isImportOracle is set. Outside that mode, the trailing commas are
                    // cut and, except for one interface, the target table is created when absent.
                    // Inside it, col and tbldef are emptied, and col is instead filled per row in
                    // the value loop.
                    if (pheader.InterfaceCompanies != "Oracle" && isImportOracle == false)
                    {
                        // At least one column must differ from its caption, otherwise tbldef is
                        // empty and Substring(0, -1) throws, rolling back the import.
                        tbldef = tbldef.Substring(0, tbldef.Length - 1);
                        col = col.Substring(0, col.Length - 1);
                        if (pheader.InterfaceCompanies != "ITSO") statusresult += sqldal.createtableifnotexists(tbldef, ref tablename, db);
                    }
                    else
                    {
                        tbldef = "";
                        col = "";
                    }

                    if (accesstoken.Customize_Company.ToLower() == "ultipro" && tablename.Trim().ToUpper() == "EMPLOYEE")
                    {
                        foreach (DataRow col4 in dtCal.Rows)
                        {
                            string _addr1val = string.Empty, _addr2val = string.Empty, _addr3val = string.Empty;
                            string subString = "", subString1 = "";
                            if (dtCal.Columns.Contains("ADDR1"))
                            {
                                _addr1val = col4["ADDR1"].ToString().Trim();
                                if (_addr1val.Length > 50)
                                {
                                    subString = _addr1val.Substring(0, 50);
                                    subString1 = _addr1val.Substring(50, (_addr1val.Length - 50));
                                    _addr1val = subString;
                                }
                                col4["ADDR1"] = _addr1val.Trim();
                            }
                            if (dtCal.Columns.Contains("ADDR2"))
                            {
                                _addr2val = col4["ADDR2"].ToString().Trim();
                                // A space joins the carried text to the original line. When
                                // nothing was carried, the leading space is removed by the Trim
                                // when the value is stored.
                                _addr2val = subString1 + " " + _addr2val;
                                if (_addr2val.Trim().Length > 50)
                                {
                                    subString = _addr2val.Substring(0, 50);
                                    subString1 = _addr2val.Substring(50, (_addr2val.Length - 50));
                                    _addr2val = subString;
                                }
                                col4["ADDR2"] = _addr2val.Trim();
                            }
                            if (dtCal.Columns.Contains("ADDR3"))
                            {
                                _addr3val = col4["ADDR3"].ToString().Trim();
                                _addr3val = subString1 + " " + _addr3val;
                                if (_addr3val.Trim().Length > 50)
                                {
                                    subString = _addr3val.Substring(0, 50);
                                    _addr3val = subString;
                                }
                                col4["ADDR3"] = _addr3val.Trim();
                            }

                            // Emergency Address.
                            subString = string.Empty;
                            // The carried text is cleared so that overflow from the home address
                            // does not leak into the emergency address lines.
                            subString1 = string.Empty;
                            if (dtCal.Columns.Contains("EMG_ADDRESS1"))
                            {
                                _addr1val = col4["EMG_ADDRESS1"].ToString().Trim();
                                if (_addr1val.Length > 50)
                                {
                                    subString = _addr1val.Substring(0, 50);
                                    subString1 = _addr1val.Substring(50, (_addr1val.Length - 50));
                                    _addr1val = subString;
                                }
                                col4["EMG_ADDRESS1"] = _addr1val.Trim();
                            }
                            if (dtCal.Columns.Contains("EMG_ADDRESS2"))
                            {
                                _addr2val = col4["EMG_ADDRESS2"].ToString().Trim();
                                _addr2val = subString1 + " " + _addr2val;
                                if (_addr2val.Trim().Length > 50)
                                {
                                    subString = _addr2val.Substring(0, 50);
                                    subString1 = _addr2val.Substring(50, (_addr2val.Length - 50));
                                    _addr2val = subString;
                                }
                                col4["EMG_ADDRESS2"] = _addr2val.Trim();
                            }
                            if (dtCal.Columns.Contains("EMG_ADDRESS3"))
                            {
                                _addr3val = col4["EMG_ADDRESS3"].ToString().Trim();
                                _addr3val = subString1 + " " + _addr3val;
                                if (_addr3val.Trim().Length > 50)
                                {
                                    subString = _addr3val.Substring(0, 50);
                                    _addr3val = subString;
                                }
                                col4["EMG_ADDRESS3"] = _addr3val.Trim();
                            }
                            // AcceptChanges only clears the row state. The row objects and their
                            // new values stay, and the later loops read them.
                            dtCal.AcceptChanges();
                        }

                    }

                    #region P_HTRX_REMARK
                    var htrxDal = new ePayroll.DAL.PHtrxDAL();
                    var remark = new ePayroll.BO.PhtrxRemark();
                    List<DataRow> dataRowsToRemove = new List<DataRow>();
                    // do action for P_HTRX_REMARK
                    foreach (DataRow row in dtCal.Rows)
                    {
                        // For P_HTRX_REMARK, a blank REMARKS value means deletion. The stored
                        // remark with the same EMPCODE, PERIOD, CYCLE and PAYCODE is deleted, and
                        // the row is taken out of the import.
                        if (tablename == "P_HTRX_REMARK")
                        {
                            if (row["REMARKS"].ToString().Trim() == string.Empty)
                            {
                                remark = new ePayroll.BO.PhtrxRemark();
                                remark.pHtrxRemark.EMP_NO = row["EMPCODE"].ToString();
                                remark.pHtrxRemark.PERIOD = row["PERIOD"].ToString();
                                remark.pHtrxRemark.CYCLE = row["CYCLE"].ToString();
                                remark.pHtrxRemark.PAYCODE = row["PAYCODE"].ToString();
                                htrxDal.DeletePhtrxRemark(remark, db);
                                dataRowsToRemove.Add(row);
                            }
                        }
                    }

                    // Rows are removed after the loop because a DataRowCollection cannot be
                    // changed while it is being enumerated.
                    if (dataRowsToRemove.Count > 0)
                    {
                        foreach (var row in dataRowsToRemove)
                        {
                            dtCal.Rows.Remove(row);
                        }
                        dtCal.AcceptChanges();
                    }

                    #endregion


                    #region -- Default Condition --
                    string _paytype = string.Empty;
                    string valueWherecol1 = string.Empty;

                    // Conditions are only read for CSVIMPORT logic with at least one detail line.
                    // The loop keeps the last condition row's uppercased TCNAME and its CONDITION
                    // text, and these drive the extra parameterized update applied after each
                    // inserted row.
                    if (pheader != null && pheader.PLogic?.PLName != null && pheader.PLogic.PLName.ToUpper().Contains("CSVIMPORT") && (pheader.PDetail?.Count > 0))
                    {
                        var dal = new ePayroll.DAL.TConditionDAL();
                        DataTable _Dt = dal.LoadbyTheaderID(pheader.PDetail[0].TCondition?.THeader, db);
                        if (_Dt != null && _Dt.Rows.Count > 0)
                        {
                            if ((ds != null) && (ds.Tables.Count > 0))
                            {
                                foreach (DataRow _dtrow1 in _Dt.Rows)
                                {
                                    _paytype = _dtrow1["TCNAME"]?.ToString().Trim().ToUpper() ?? "";
                                    valueWherecol1 = _dtrow1["CONDITION"]?.ToString().Trim() ?? "";
                                }
                            }
                        }
                    }
                    #endregion


                    // Main per-row loop. The value string, key objects and flags are reset for
                    // each row, while col, tbldef, the key arrays, type, action_code and a few
                    // captured EMPLOYEE values live outside the loop and carry over between rows.
                    foreach (DataRow col1 in dtCal.Rows)
                    {
                        string compEmpNo = string.Empty;
                        string value_EPF = string.Empty;
                        bool isPhotoupdate = false;
                        bool isImportLevBefScheme = false;
                        bool isImportEmpAddress = false;
                        bool isImportEmpName = false;
                        bool isImportEmpAddressNOCTormenex = false;
                        bool isSalaryModified = false;
                        string columnName = string.Empty;
                        bool isBankUpdate = false;
                        string bankAccNo = string.Empty;
                        string bankId = string.Empty;
                        string bankBranch = string.Empty;
                        EMPPROS_KEY elist_prosKey = new();
                        result = 0;
                        EMP_ALW_OBJECT elist_alw = new EMP_ALW_OBJECT();
                        EMPMISC_OBJ elist_misc = new EMPMISC_OBJ();
                        IRDX8A_OBJ elist_irdx8a = new IRDX8A_OBJ();
                        CODE_OBJ elist_Code = new CODE_OBJ();
                        EMPLOYMENT_OBJ elist_employmt = new EMPLOYMENT_OBJ();
                        FAMILY_OBJ elist_family = new FAMILY_OBJ();
                        EXRATE_OBJ elist_ExRate = new EXRATE_OBJ();
                        ePayroll.BO.ShareOptions elist_shareOptions = new ePayroll.BO.ShareOptions();
                        ePayroll.BO.LeaveBenefitScheme d_levBefScheme = new ePayroll.BO.LeaveBenefitScheme();
                        IR8A_ADJ_OBJ ir8AADJObj = new IR8A_ADJ_OBJ();
                        CALENDAR_OBJ elist_cld = new CALENDAR_OBJ();
                        CostCentreAllocation costCtrAlloc = new CostCentreAllocation();
                        ePayroll.BO.PhtrxRemark elist_remark = new ePayroll.BO.PhtrxRemark();
                        EMPLEAVE_OBJ elist_leave = new EMPLEAVE_OBJ();
                        ePayroll.BO.Address elist_addresses = new ePayroll.BO.Address();
                        ePayroll.BO.Bank elist_empBnk = new ePayroll.BO.Bank();
                        string allowanceCode = "";
                        string allowanceYear = "";
                        bool _DocExist = false;
                        bool isResigned = false;
                        bool isTermination = false;
                        bool update_EPF = false;
                        m_addr_country = string.Empty;
                        emg_country = string.Empty;
                        spouse_country = string.Empty;
                        emg_country2 = string.Empty;
                        oversea_country = string.Empty;
                        // i1 holds this row's values in the same order as the names in col. Each
                        // value is quoted, or written as NULL or a subquery, and followed by '^'.
                        i1 = string.Empty;
                        int career_ID = 0;
                        int tcode_col = 0;
                        Search search2 = new Search();
                        List<Search> Search2List = new List<Search>();
                        sqldal = new ePayroll.DAL.SQLDAL();
                        string EmpPayGroup = string.Empty;
                        string empnoCol = string.Empty;

                        // When several employee-number spellings exist, the last matching test
                        // wins, so EMP_CODE beats EMPCODE, which beats EMPNO, which beats EMP_NO.
                        // empnoCol serves as the key column for ADDRESSES and EMP_BNK.
                        if (col1.Table.Columns.Contains("EMP_NO")) empnoCol = "EMP_NO";
                        if (col1.Table.Columns.Contains("EMPNO")) empnoCol = "EMPNO";
                        if (col1.Table.Columns.Contains("EMPCODE")) empnoCol = "EMPCODE";
                        if (col1.Table.Columns.Contains("EMP_CODE")) empnoCol = "EMP_CODE";
                        if (tablename == "EMPLOYEE")
                        {
                            string companyCode = string.Empty;
                            // COMPANYCODE takes precedence over COMPANY_CODE. A blank COMPANYCODE
                            // falls through to the other spelling.
                            if (dtCal.Columns.Contains("COMPANYCODE") && col1["COMPANYCODE"].ToString() != string.Empty)
                                companyCode = col1["COMPANYCODE"].ToString();
                            else if (dtCal.Columns.Contains("COMPANY_CODE") && col1["COMPANY_CODE"].ToString() != string.Empty)
                                companyCode = col1["COMPANY_CODE"].ToString();

                            //Calculate Work Permit Duration
                            if (dtCal.Columns.Contains("EMP_PASS_ISSUE_DATE") && dtCal.Columns.Contains("EMP_PASS_EXPIRY"))
                            {
                                // In the sparse-column mode driven by isImportOracle, the dummy
                                // marker counts as a missing date.
                                var flag1 = ((isImportOracle) && (col1["EMP_PASS_ISSUE_DATE"].ToString() == "DUMMY VALUE (CANNOT BE IMPORTED)"));
                                var flag2 = ((isImportOracle) && (col1["EMP_PASS_EXPIRY"].ToString() == "DUMMY VALUE (CANNOT BE IMPORTED)"));
                                // Blank, marker or 01/01/1900 values become DateTime's default
                                // (year 1), which fails the year > 1900 test below. Both dates
                                // must be set and parseable for a duration to be stored; text that
                                // is not a date throws here and rolls back the import.
                                var EmpPassIssueDate = !(string.IsNullOrEmpty(col1["EMP_PASS_ISSUE_DATE"].ToString().Trim()) || flag1) ? (col1["EMP_PASS_ISSUE_DATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(col1["EMP_PASS_ISSUE_DATE"]) : new DateTime()) : new DateTime();
                                var EmpPassIssueExpiry = !(string.IsNullOrEmpty(col1["EMP_PASS_EXPIRY"].ToString().Trim()) || flag2) ? (col1["EMP_PASS_EXPIRY"].ToString() != "01/01/1900" ? Convert.ToDateTime(col1["EMP_PASS_EXPIRY"]) : new DateTime()) : new DateTime();

                                if (EmpPassIssueDate.Year > 1900
                                    && EmpPassIssueExpiry.Year > 1900
                                    )
                                {
                                    if (!dtCal.Columns.Contains("WORKPERMIT_DURATION"))
                                    {
                                        // Columns added to dtCal inside the row loop sit beyond
                                        // nocol, so the value loop never emits them. Only code
                                        // that reads dtCal itself can see them.
                                        dtCal.Columns.Add("WORKPERMIT_DURATION", typeof(int));
                                    }

                                    // Only calendar years are subtracted. Example: issued
                                    // 2021-06-01 and expiring 2023-05-31 give 2, even though the
                                    // span is one day short of two years.
                                    var yearDiff = EmpPassIssueExpiry.Year - EmpPassIssueDate.Year;
                                    col1["WORKPERMIT_DURATION"] = yearDiff;
                                }
                            }


                            // Populate CPF Reference from Statutory Scheme, based on COMPANYCODE
                            if (!dtCal.Columns.Contains("EMPLOYER_CPF_REF") && companyCode != string.Empty)
                            {
                                dtCal.Columns.Add("EMPLOYER_CPF_REF", typeof(System.String));
                            }

                            if (companyCode != string.Empty)
                            {
                                var statutoryCompanyObj = new EMPPROS_OBJ();
                                statutoryCompanyObj.COMPANYCODE = companyCode;
                                statutoryCompanyObj.COUNTRY = pheader.COUNTRY;

                                DataTable statutoryCompanyData = importmoduledal.LOAD_STATUTORY_COMPANY_COUNTRY(statutoryCompanyObj, db);
                                if (statutoryCompanyData != null && statutoryCompanyData.Rows.Count > 0)
                                {
                                    col1["EMPLOYER_CPF_REF"] = statutoryCompanyData.Rows[0]["TRANSVALUE"].ToString();
                                }
                            }
                        }

                        // existingDT keeps the row found by the ADDRESSES or EMP_BNK duplicate
                        // check. For ADDRESSES it is passed on to
                        // UpdateEmployeeAddressFromAddressImport in the update path.
                        DataTable existingDT = new DataTable();

                        // Value loop over the first nocol columns, in order. Only columns whose
                        // name differs from their caption are looked at, matching how col was
                        // built, so each emitted value lines up with its name in col.
                        for (int i = 0; i < nocol; i++)
                        {

                            if (dtCal.Columns[i].ColumnName != dtCal.Columns[i].Caption)
                            {
                                // For EMPLOYEE these columns are captured and then skipped with
                                // continue, matching their exclusion from col.
                                if (tablename.Trim().ToUpper() == "EMPLOYEE")
                                {
                                    if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "ADDR_COUNTRY")
                                    {
                                        m_addr_country = col1[i].ToString();
                                        continue;
                                    }
                                    else if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMG_COUNTRY")
                                    {
                                        emg_country = col1[i].ToString();
                                        continue;
                                    }
                                    else if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "OVERSEA_COUNTRY")
                                    {
                                        oversea_country = col1[i].ToString();
                                        continue;
                                    }
                                    else if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "SPOUSE_COUNTRY")
                                    {
                                        spouse_country = col1[i].ToString();
                                        continue;
                                    }
                                    else if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMG_COUNTRY2")
                                    {
                                        emg_country2 = col1[i].ToString();
                                        continue;
                                    }
                                    else if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "SHIFT_WORKER")
                                    {
                                        Shift_worker = col1[i].ToString();
                                        continue;
                                    }
                                    else if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "PHOTOGRAPH")
                                    {
                                        // A value that is not a byte array, such as DBNull, gives
                                        // null. isPhotoupdate is set either way, so in the update
                                        // path UpdatePhoto runs with whatever was captured.
                                        messageBytesDetails = col1[i] == null ? null : col1[i] as byte[];
                                        isPhotoupdate = true;
                                        continue;
                                    }
                                    else if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "SERVICE_GRADE")
                                    {
                                        servicegrade = col1[i].ToString();
                                        if (string.IsNullOrEmpty(servicegrade))
                                        {
                                            servicegrade = "NONE";
                                        }
                                        continue;
                                    }
                                }

                                // A value is emitted in the main branch only when it is not blank.
                                // In the sparse-column mode driven by isImportOracle, the dummy
                                // marker also counts as blank. Blank values go to the branches at
                                // the end of this loop, which emit NULL or skip the column.
                                bool col1NotEmpty = col1[i].ToString().Trim() != "";
                                bool col1EmptyDummyValue = col1[i].ToString().Trim() == "DUMMY VALUE (CANNOT BE IMPORTED)";
                                if (col1NotEmpty && (!isImportOracle || (!col1EmptyDummyValue && isImportOracle)))
                                {
                                    // In the sparse-column mode the column name is appended per
                                    // row, so col lists only the columns that carry a value in
                                    // this row.
                                    if (pheader.InterfaceCompanies == "Oracle" || pheader.PLogic.PLName.ToString().ToUpper() == "PEOPLESOFT IMPORT")
                                    {
                                        col += "[" + dtCal.Columns[i].ColumnName.Replace("]", "]]") + "],";
                                    }
                                    if (tablename.Trim().ToUpper() == "EMPLOYEE")
                                    {
                                        // On an employee import, a termination date after
                                        // 1900-01-01 marks the row for termination processing and
                                        // sets _DocExist. The lookup that follows then decides
                                        // whether the employee is new.
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "TERMINATION_DATE")
                                        {
                                            if (!string.IsNullOrEmpty(col1[i].ToString()))
                                            {
                                                // Text that is not a date throws here. The value
                                                // loop is outside the per-row handlers, so this
                                                // rolls back the whole import.
                                                if (Convert.ToDateTime(col1[i]) > Convert.ToDateTime("1900-01-01"))
                                                {
                                                    compEmpNo = col1["EMP_NO"].ToString();
                                                    isTermination = true;
                                                    _DocExist = true;
                                                    search2.SearchParam = compEmpNo;
                                                    search2.SearchType = "EMP_NO";
                                                    Search2List.Add(search2);
                                                    DataTable empTable = sqldal.HasRecordReturnDataTable(db, Search2List, "EMPLOYEE");
                                                    // An unknown employee is flagged isResigned, which
                                                    // sends the row to the insert path and gives the
                                                    // status Resigned OK; a blank LAST_PAYMENT_DATE then
                                                    // defaults to the termination date. For a known
                                                    // employee, blank LAST_PAYMENT_DATE and
                                                    // PR_APPROVE_DATE cells are filled from the stored
                                                    // record. These edits reach i1 only when those
                                                    // columns come after TERMINATION_DATE, because
                                                    // earlier columns have already been emitted.
                                                    if (empTable == null || empTable.Rows.Count == 0)
                                                    {
                                                        isResigned = true;
                                                        if (dtCal.Columns.Contains("LAST_PAYMENT_DATE"))
                                                        {
                                                            if (col1["LAST_PAYMENT_DATE"].ToString().Trim() == "" && col1["TERMINATION_DATE"].ToString().Trim() != string.Empty)
                                                                col1["LAST_PAYMENT_DATE"] = col1["TERMINATION_DATE"];
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (dtCal.Columns.Contains("LAST_PAYMENT_DATE"))
                                                        {
                                                            if (col1["LAST_PAYMENT_DATE"].ToString().Trim() == "" && empTable.Rows[0]["LAST_PAYMENT_DATE"].ToString().Trim() != string.Empty)
                                                                col1["LAST_PAYMENT_DATE"] = empTable.Rows[0]["LAST_PAYMENT_DATE"];
                                                        }
                                                        if (dtCal.Columns.Contains("PR_APPROVE_DATE"))
                                                        {
                                                            if (col1["PR_APPROVE_DATE"].ToString().Trim() == "" && empTable.Rows[0]["PR_APPROVE_DATE"].ToString().Trim() != string.Empty)
                                                                col1["PR_APPROVE_DATE"] = empTable.Rows[0]["PR_APPROVE_DATE"];
                                                        }
                                                    }
                                                    // The search objects are recreated so the next
                                                    // lookup does not reuse this employee-number
                                                    // criterion.
                                                    Search2List = new List<Search>();
                                                    search2 = new Search();
                                                }
                                            }
                                        }
                                        // EMP_NO is the update key for EMPLOYEE. An existing
                                        // employee sets _DocExist and supplies the stored pay
                                        // group, which is later passed to
                                        // UpdateCareerByEmployeeTable.
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            compEmpNo = col1[i].ToString();
                                            _updatecol[0] = "EMP_NO";
                                            _wherecol[0] = compEmpNo;
                                            search2.SearchParam = compEmpNo;
                                            search2.SearchType = "EMP_NO";
                                            Search2List.Add(search2);
                                            DataTable empTable = sqldal.HasRecord_Dt(db, Search2List, "EMPLOYEE");
                                            if (empTable != null && empTable.Rows.Count > 0)
                                            {
                                                _DocExist = true;
                                                EmpPayGroup = empTable.Rows[0]["PAY_GROUP"].ToString().Trim().ToUpper();
                                            }
                                            Search2List = new List<Search>();
                                            search2 = new Search();
                                        }
                                        // tcode_col counts the reason and sub-reason code columns
                                        // that carry values. A count of 2 turns on the sub-code
                                        // handling flag that is passed to ImportTerminationRecord.
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "SUB_REASON_TERMINATE_CODE") tcode_col++;
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "REASON_TERMINATE_CODE") tcode_col++;

                                    }
                                    if (tablename.Trim().ToUpper() == "TERMINATION")
                                    {
                                        // For TERMINATION, the key is the employee number plus the
                                        // date formatted as yyyy-MM-dd. _DocExist ends true only
                                        // when such a termination record already exists.
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "TERMINATION_DATE")
                                        {
                                            if (!string.IsNullOrEmpty(col1[i].ToString()))
                                            {
                                                if (Convert.ToDateTime(col1[i]) > Convert.ToDateTime("1900-01-01"))
                                                {
                                                    compEmpNo = col1["EMP_NO"].ToString();
                                                    isTermination = true;
                                                    _DocExist = true;
                                                    search2.SearchParam = compEmpNo;
                                                    search2.SearchType = "EMP_NO";
                                                    Search2List.Add(search2);
                                                    _wherecol[0] = compEmpNo;
                                                    _updatecol[0] = "EMP_NO";
                                                    search2 = new Search();
                                                    search2.SearchParam = Convert.ToDateTime(col1[i]).ToString("yyyy-MM-dd");
                                                    search2.SearchType = "TERMINATION_DATE";
                                                    Search2List.Add(search2);
                                                    _wherecol[1] = Convert.ToDateTime(col1[i]).ToString("yyyy-MM-dd");
                                                    _updatecol[1] = "TERMINATION_DATE";
                                                    bool appd8BodecPresent = sqldal.HasRecord(db, Search2List, "TERMINATION");
                                                    if (!appd8BodecPresent)
                                                    {
                                                        _DocExist = false;
                                                    }
                                                    Search2List = new List<Search>();
                                                    search2 = new Search();
                                                }
                                            }
                                        }
                                    }
                                    if (tablename.Trim().ToUpper() == "EMP_PROS")
                                    {
                                        // EMP_PROS key fields are gathered from whichever columns
                                        // are present. The dates must parse, or the import rolls
                                        // back.
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "PROGRESSION_DATE")
                                        {
                                            elist_prosKey.PROGRESSION_DATE = Convert.ToDateTime(col1[i]);
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "PAY_EFFECTIVE_DATE")
                                        {
                                            elist_prosKey.PAY_EFFECTIVE_DATE = Convert.ToDateTime(col1[i]);
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            elist_prosKey.EMP_NO = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "CODE")
                                        {
                                            elist_prosKey.CODE = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "COMPANYCODE")
                                        {
                                            elist_prosKey.COMPANYCODE = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "NEW_SALARY")
                                        {
                                            elist_prosKey.NEW_SALARY = col1[i].ToString() == string.Empty ? 0 : Convert.ToDouble(col1[i]);
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "OLD_SALARY")
                                        {
                                            elist_prosKey.OLDSALARY = col1[i].ToString() == string.Empty ? 0 : Convert.ToDouble(col1[i]);
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "INCREMENT_AMT")
                                        {
                                            elist_prosKey.INCREMENT = col1[i].ToString() == string.Empty ? 0 : Convert.ToDouble(col1[i]);
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "PAY_GROUP")
                                        {
                                            elist_prosKey.PAY_GROUP = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "DEPARTMENT")
                                        {
                                            elist_prosKey.DEPARTMENT = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "COST_CENTRE")
                                        {
                                            elist_prosKey.COST_CENTRE = col1[i].ToString();
                                        }
                                        // When both CODE and SUB_PRO_CODE carry values, tcode_col
                                        // reaches 2, and UpdateSubCodeByCareer then runs for the
                                        // career record after the write.
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "SUB_PRO_CODE") tcode_col++;
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "CODE") tcode_col++;
                                        // The entered percentage is kept on the key object. When
                                        // the row gives none, the EMP_PROS block below substitutes
                                        // the stored value or 100.
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "PERCENTAMT")
                                        {
                                            elist_prosKey.PERCENTAMT = col1[i].ToString();
                                            if (string.IsNullOrEmpty(col1[i].ToString()))
                                                col1[i] = 100;
                                        }

                                        // For this customize company, the classification code is
                                        // kept so that the EMP_PROS block can fall back to the
                                        // stored value when the row has none.
                                        if (pheader.CUSTOMIZE_COMPANY == "ZALSAZO" && dtCal.Columns[i].ColumnName.Trim().ToUpper() == "CLASSIFICATION_CODE")
                                        {
                                            elist_prosKey.CLASSIFICATION_CODE = col1[i].ToString();
                                            if (string.IsNullOrEmpty(col1[i].ToString()))
                                                col1[i] = "NONE";
                                        }

                                    }
                                    if (tablename.Trim().ToUpper() == "EMP_PAYITEM_MY")
                                    {
                                        // An EPF account number triggers UpdateCpfReference after
                                        // the write. Whenever EMP_NO has a value, the employee
                                        // number alone becomes the update key and the row is
                                        // treated as existing.
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EPF_ACC_NO")
                                        {
                                            value_EPF = col1[i].ToString();
                                            update_EPF = true;
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            compEmpNo = col1[i].ToString();
                                            _DocExist = true;
                                            _updatecol[0] = "EMP_NO";
                                            _wherecol[0] = compEmpNo;
                                        }
                                    }
                                    if (tablename.Trim().ToUpper() == "EMP_ALW")
                                    {
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            elist_alw.EMP_NO = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "ALLOW_CODE")
                                        {
                                            elist_alw.ALLOW_CODE = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EFFDATE")
                                        {
                                            if (col1[i].ToString().Trim() != string.Empty)
                                                elist_alw.EFFDATE = Convert.ToDateTime(col1[i].ToString());
                                            else
                                                elist_alw.EFFDATE = new DateTime();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "STARTDATE")
                                        {
                                            if (col1[i].ToString().Trim() != string.Empty)
                                                elist_alw.STARTDATE = Convert.ToDateTime(col1[i].ToString());
                                            else
                                                elist_alw.STARTDATE = new DateTime();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "ENDDATE")
                                        {
                                            if (col1[i].ToString().Trim() != string.Empty)
                                                elist_alw.ENDDATE = Convert.ToDateTime(col1[i].ToString());
                                            else
                                                elist_alw.ENDDATE = new DateTime();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "IS_PAY_MONTHLY")
                                        {
                                            elist_alw.IS_PAY_MONTHLY = col1[i].ToString().Trim();
                                        }
                                        // The amount is gathered only for this customize company,
                                        // where it becomes a fifth key in the EMP_ALW existence
                                        // check.
                                        if (accesstoken.Customize_Company == "GARLEMEX")
                                        {
                                            if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "AMT")
                                            {
                                                elist_alw.AMT = col1[i].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(col1[i]);
                                            }
                                        }
                                    }
                                    if (tablename.Trim().ToUpper() == "EMPMISC")
                                    {
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            elist_misc.EMP_NO = col1[i].ToString();
                                        }
                                    }
                                    // The IRDX8A key is the employee code, year, record ID, batch
                                    // indicator and company code, and all five go into the key
                                    // arrays below.
                                    if (tablename.Trim().ToUpper() == "IRDX8A")
                                    {
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMPCODE")
                                        {
                                            elist_irdx8a.EMPCODE = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "YEAR")
                                        {
                                            elist_irdx8a.YEAR = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "REC_ID")
                                        {
                                            elist_irdx8a.REC_ID = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "BATCH_IND")
                                        {
                                            elist_irdx8a.BATCH_IND = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "COMPANYCODE")
                                        {
                                            elist_irdx8a.COMPANYCODE = col1[i].ToString();
                                        }


                                    }
                                    if (tablename.Trim().ToUpper() == "APPD8B")
                                    {
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            elist_shareOptions.EMP_NO = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "YEAR")
                                        {
                                            elist_shareOptions.YEAR = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "COMPANYCODE")
                                        {
                                            elist_shareOptions.COMPANYCODE = col1[i].ToString();
                                        }
                                    }
                                    if (tablename.Trim().ToUpper() == "CODE")
                                    {
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "CODE")
                                        {
                                            elist_Code.CODE = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "CATEGORY")
                                        {
                                            elist_Code.CATEGORY = col1[i].ToString();
                                        }
                                    }

                                    if (tablename.Trim().ToUpper() == "ALLOWNCE")
                                    {
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "ALLOW_CODE")
                                        {
                                            allowanceCode = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "YEAR")
                                        {
                                            allowanceYear = col1[i].ToString();
                                        }
                                    }

                                    if (tablename.Trim().ToUpper() == "EMPLOYMT")
                                    {
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            elist_employmt.EMP_NO = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMPLOYMENT_STATUS")
                                        {
                                            elist_employmt.EMPLOYMENT_STATUS = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EFFECTIVE_DATE")
                                        {
                                            if (col1[i].ToString().Trim() != string.Empty)
                                                elist_employmt.EFFECTIVE_DATE = Convert.ToDateTime(col1[i].ToString());
                                            else
                                                elist_employmt.EFFECTIVE_DATE = new DateTime();
                                        }
                                    }

                                    if (tablename.Trim().ToUpper() == "FAMILY")
                                    {
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMP_CODE")
                                        {
                                            elist_family.EMP_CODE = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "IC_PASSPORT_NUM")
                                        {
                                            elist_family.IC_PASSPORT_NUM = col1[i].ToString();
                                        }
                                        // BIRTH_DATE is part of the FAMILY key, so a value that is
                                        // not a date throws and rolls back the import.
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "BIRTH_DATE")
                                        {
                                            elist_family.BIRTH_DATE = Convert.ToDateTime(col1[i].ToString());
                                        }
                                    }

                                    if (tablename.Trim().ToUpper() == "EXRATE")
                                    {
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "PERIOD")
                                        {
                                            elist_ExRate.PERIOD = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EX_RATE")
                                        {
                                            elist_ExRate.EX_RATE = Lorrerex.eSolution.Class.Extensions.ToDouble(col1[i]);
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "BOOK_RATE")
                                        {
                                            elist_ExRate.BOOK_KEEPING_RATE = Lorrerex.eSolution.Class.Extensions.ToDouble(col1[i]);
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "CURR")
                                        {
                                            elist_ExRate.CURR = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EXCODE")
                                        {
                                            elist_ExRate.EXCODE = col1[i].ToString();
                                        }
                                    }

                                    // TYPE and ACTION_CODE are stored in method-level variables
                                    // that are not reset per row, so a row that lacks them reuses
                                    // the previous row's values.
                                    if (tablename.Trim().ToUpper() == "LEV_BEF_SCHEME")
                                    {
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            d_levBefScheme.Employee.No = col1[i].ToString();
                                            compEmpNo = col1[i].ToString().Trim();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "TYPE") type = col1[i].ToString();
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "ACTION_CODE") action_code = col1[i].ToString();
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "LEAVE_SCHEME")
                                        {
                                            d_levBefScheme.LEAVE_SCHEME = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "LV_EFF_DATE")
                                        {
                                            if (col1[i].ToString().Trim() != string.Empty)
                                                d_levBefScheme.LV_EFF_DATE = Convert.ToDateTime(col1[i].ToString());
                                            else
                                                d_levBefScheme.LV_EFF_DATE = new DateTime();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "BENEFIT_SCHEME")
                                        {
                                            d_levBefScheme.BENEFIT_SCHEME = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "BF_EFF_DATE")
                                        {
                                            if (col1[i].ToString().Trim() != string.Empty)
                                                d_levBefScheme.BF_EFF_DATE = Convert.ToDateTime(col1[i].ToString());
                                            else
                                                d_levBefScheme.BF_EFF_DATE = new DateTime();
                                        }
                                    }

                                    if (tablename.Trim().ToUpper() == "IR8A_ADJ")
                                    {
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMPCODE")
                                        {
                                            ir8AADJObj.EMPCODE = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "IRYEAR")
                                        {
                                            ir8AADJObj.IRYEAR = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "TYPE")
                                        {
                                            ir8AADJObj.TYPE = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "BATCH_IND")
                                        {
                                            ir8AADJObj.BATCH_IND = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "COMPANYCODE")
                                        {
                                            ir8AADJObj.COMPANYCODE = col1[i].ToString();
                                        }
                                    }
                                    // General formatting branch. When isepass is set, the E_PASS
                                    // column is skipped here and emitted by the encryption step
                                    // below instead, so each column still yields exactly one
                                    // value.
                                    if (!isepass || (isepass && dtCal.Columns[i].ColumnName.Trim().ToUpper() != "E_PASS"))
                                    {
                                        // Dates are normalised to yyyy-MM-dd in this branch. Blank
                                        // cells never reach it because of the emptiness check
                                        // above.
                                        if (pheader.InterfaceCompanies == "Oracle" || (pheader.PLogic.PLName.ToString().ToUpper().Contains("CSVIMPORT") && dtCal.Columns[i].DataType.Name == "DateTime"))
                                        {
                                            if (col1[i].ToString().Trim() != string.Empty)
                                                i1 = i1 + "'" + Convert.ToDateTime(col1[i].ToString().Trim().Replace("'", "''")).ToString("yyyy-MM-dd") + "'^";
                                        }
                                        else if (pheader.InterfaceCompanies == "ITSO" && dtCal.Columns[i].ColumnName.Trim().ToUpper() == "PAY_EFFECTIVE_DATE")
                                        {
                                            i1 = i1 + "'" + col1[i].ToString().Trim().Replace("'", "''") + "'^";
                                            i1 = i1 + "'" + col1[i].ToString().Trim().Replace("'", "''") + "'^";
                                        }
                                        else if (pheader.InterfaceCompanies == "ITSO" && (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "NEW_IC" || dtCal.Columns[i].ColumnName.Trim().ToUpper() == "PR_APPROVE_DATE"))
                                        {
                                            if (col1["NEW_IC"].ToString().Trim().ToUpper().StartsWith("S") || col1["NEW_IC"].ToString().Trim().ToUpper().StartsWith("T"))
                                                i1 = i1 + "'" + col1[i].ToString().Trim().Replace("'", "''") + "'^NULL^";
                                            else
                                                i1 = i1 + "NULL^'" + col1[i].ToString().Trim().Replace("'", "''") + "'^";
                                        }
                                        else if (pheader.InterfaceCompanies == "ITSO" && dtCal.Columns[i].ColumnName.Trim().ToUpper() == "HIRED_DATE")
                                        {
                                            // The placeholder !HDQ! is replaced by a subquery that
                                            // reads the employee's stored HIRED_DATE, so the
                                            // existing hired date is written back instead of the
                                            // placeholder text.
                                            if (col1[i].ToString().Trim() == "!HDQ!")
                                            {
                                                i1 = i1 + "(SELECT TOP 1 HIRED_DATE FROM EMPLOYEE WHERE EMP_NO = '" + col1["EMP_NO"].ToString().Trim().ToUpper().Replace("'", "''") + "')^";
                                            }
                                            else
                                            {
                                                i1 = i1 + "'" + col1[i].ToString().Trim().Replace("'", "''") + "'^";
                                            }
                                        }
                                        else if (pheader.CUSTOMIZE_COMPANY == "BIPL" && tablename == "EMPLOYEE" && dtCal.Columns[i].ColumnName.Trim().ToUpper() == "INCOME_TAX_AC_NO")
                                        {
                                            if (col1[i].ToString().Trim() == string.Empty)
                                                i1 = i1 + "'" + col1["NEW_IC"].ToString().Trim().Replace("'", "''") + "'^";
                                            else
                                                i1 = i1 + "'" + col1[i].ToString().Trim().Replace("'", "''") + "'^";
                                        }
                                        else if (pheader.CUSTOMIZE_COMPANY == "BIPL" && tablename == "EMPLEAVE" && dtCal.Columns[i].ColumnName.Trim().ToUpper() == "PERIOD")
                                        {
                                            // PERIOD fills three slots: its own and the [YEAR] and
                                            // [MONTH] entries added to col. A value shorter than
                                            // six characters yields three empty strings; otherwise
                                            // the slots are built from the first four characters
                                            // and from the two characters after them.
                                            if (string.IsNullOrEmpty(col1[i].ToString().Trim()) || col1[i].ToString().Trim().Length < 6)
                                            {
                                                i1 += "''^''^''^";
                                            }
                                            else
                                            {
                                                i1 = i1 + "'" + col1[i].ToString().Trim().Replace("'", "''").Substring(0, 4) + "'^" +
                                                    "'" + col1[i].ToString().Trim().Replace("'", "''").Substring(0, 4) + "'^" +
                                                    "'" + col1[i].ToString().Trim().Replace("'", "''").Substring(4, 2) + "'^";
                                            }
                                        }
                                        else if (pheader.CUSTOMIZE_COMPANY == "BIPL" && tablename == "EMPLEAVE" && dtCal.Columns[i].ColumnName.Trim().ToUpper() == "APRROVED")
                                        {
                                            i1 = i1 + "'" + col1[i].ToString().Trim().Replace("'", "''") + "'^" +
                                                "'" + (col1[i].ToString().Trim().Replace("'", "''") == "Y" ? "A" : "C") + "'^";
                                        }
                                        else if (pheader.CUSTOMIZE_COMPANY == "BIPL" && tablename == "EMP_PROS" && dtCal.Columns[i].ColumnName.Trim().ToUpper() == "PROGRESSION_DATE")
                                        {
                                            DateTime PROGRESSION_DATE = Convert.ToDateTime(col1[i]);
                                            DateTime PAY_EFFECTIVE_DATE = Convert.ToDateTime(col1[i + 1]);
                                            if (PROGRESSION_DATE >= PAY_EFFECTIVE_DATE)
                                                i1 = i1 + "'" + col1[i].ToString().Trim().Replace("'", "''") + "'^";
                                            else
                                                i1 = i1 + "'" + col1[i + 1].ToString().Trim().Replace("'", "''") + "'^";
                                        }
                                        else if (pheader.CUSTOMIZE_COMPANY == "BIPL" && tablename == "EMP_PROS" && dtCal.Columns[i].ColumnName.Trim().ToUpper() == "PAY_EFFECTIVE_DATE")
                                        {
                                            DateTime PROGRESSION_DATE = Convert.ToDateTime(col1[i - 1]);
                                            DateTime PAY_EFFECTIVE_DATE = Convert.ToDateTime(col1[i]);
                                            if (PAY_EFFECTIVE_DATE >= PROGRESSION_DATE)
                                                i1 = i1 + "'" + col1[i].ToString().Trim().Replace("'", "''") + "'^";
                                            else
                                                i1 = i1 + "'" + col1[i - 1].ToString().Trim().Replace("'", "''") + "'^";
                                        }
                                        else
                                        {
                                            // MODIFIED_DATE, CREATEDATE and MODIFYDATE keep the
                                            // time of day, formatted as yyyy-MM-dd HH:mm:ss.
                                            if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "MODIFIED_DATE")
                                            {
                                                i1 = i1 + "'" + Convert.ToDateTime(col1[i]).ToString("yyyy-MM-dd HH:mm:ss").Trim().Replace("'", "''") + "'^";
                                            }
                                            else if (pheader.PLogic.PLName.ToString().ToUpper().Contains("CSVIMPORT") && tablename == "EMPLOYMT" && dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EFFECTIVE_DATE")
                                            {
                                                if (col1[i].ToString().Trim() != string.Empty)
                                                    i1 = i1 + "'" + Convert.ToDateTime(col1[i].ToString().Trim().Replace("'", "''")).ToString("yyyy-MM-dd") + "'^";
                                                else
                                                    i1 += "null^";
                                            }
                                            else
                                            {
                                                // Native and Chinese names get the N prefix so SQL
                                                // Server treats them as Unicode literals.
                                                if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NATIVE_NAME" && col1[i].ToString().Trim() != "")
                                                    i1 = i1 + "N'" + col1[i].ToString().Trim().Replace("'", "''") + "'^";
                                                else if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NAME_ZH" && col1[i].ToString().Trim() != "")
                                                    i1 = i1 + "N'" + col1[i].ToString().Trim().Replace("'", "''") + "'^";
                                                else if ((dtCal.Columns[i].ColumnName.Trim().ToUpper() == "CREATEDATE" || dtCal.Columns[i].ColumnName.Trim().ToUpper() == "MODIFYDATE") && col1[i].ToString().Trim() != "")
                                                    i1 = i1 + "'" + Convert.ToDateTime(col1[i]).ToString("yyyy-MM-dd HH:mm:ss").Trim().Replace("'", "''") + "'^";
                                                else
                                                    i1 = i1 + "'" + col1[i].ToString().Trim().Replace("'", "''") + "'^";
                                            }
                                        }
                                    }
                                    // In the password-only import, the E_PASS value is encrypted
                                    // according to the header: PwdEncrypt 1 uses RijndaelEncrypt,
                                    // and 2 or EncryptEPass uses AesEncrypt. An empty result, or
                                    // one shorter than 15 characters, falls back to the plain
                                    // value. The quotes are doubled before encryption, so the
                                    // cipher is computed from the escaped text.
                                    if (isepass && dtCal.Columns[i].ColumnName.Trim().ToUpper() == "E_PASS")
                                    {
                                        var originalStr = col1[i].ToString().Trim().Replace("'", "''");
                                        EPASS_STR = string.Empty;
                                        if (pheader.PwdEncrypt == "1")
                                        {
                                            RijndaelEncrypt Instance = new RijndaelEncrypt();
                                            EPASS_STR = Instance.Encrypting(col1[i].ToString().Trim().Replace("'", "''"));
                                        }
                                        else if (pheader.EncryptEPass || pheader.PwdEncrypt == "2")
                                        {
                                            EPASS_STR = Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt(col1[i].ToString().Trim().Replace("'", "''"));
                                        }
                                        if (EPASS_STR != string.Empty)
                                        {
                                            if (EPASS_STR.Length < 15)
                                                EPASS_STR = originalStr;
                                        }
                                        else
                                            EPASS_STR = originalStr;

                                        i1 = i1 + "'" + EPASS_STR + "'^";
                                    }

                                    //To check for is Level_Before_Scheme Employee Table 
                                    if (tablename.Trim().ToUpper() == "EMPLOYEE")
                                    {
                                        if (!isImportLevBefScheme)
                                        {
                                            if (IsImportLevBefScheme(dtCal.Columns[i].ColumnName))
                                                isImportLevBefScheme = true;
                                        }
                                        if (!isImportEmpAddress)
                                        {
                                            if (IsImportEmployeeAddress(dtCal.Columns[i].ColumnName))
                                                isImportEmpAddress = true;
                                        }
                                        if (!isImportEmpName)
                                        {
                                            if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NATIVE_NAME")
                                                isImportEmpName = true;
                                        }
                                        if (!isImportEmpAddressNOCTormenex)
                                        {
                                            if (IsImportEmployeeAddress6(dtCal.Columns[i].ColumnName))
                                                isImportEmpAddressNOCTormenex = true;
                                        }
                                        // The bank follow-up needs all three of the BANK_AC_NO,
                                        // BANK_ID and BANK_BRANCH_CODE columns in the import. The
                                        // individual values are captured just below.
                                        if (!isBankUpdate && pheader.InterfaceCompanies != "Oracle")
                                        {
                                            if (dtCal.Columns.Contains("BANK_AC_NO") && dtCal.Columns.Contains("BANK_ID") && dtCal.Columns.Contains("BANK_BRANCH_CODE"))
                                                isBankUpdate = true;
                                        }

                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "BANK_AC_NO")
                                        {
                                            bankAccNo = col1[i].ToString().Trim();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "BANK_BRANCH_CODE")
                                        {
                                            bankBranch = col1[i].ToString().Trim();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "BANK_ID")
                                        {
                                            bankId = col1[i].ToString().Trim();
                                        }
                                    }
                                    // For this interface's EMP_BNK imports, the employee and bank
                                    // fields also fill key slots 0 to 3. The existence check
                                    // further down reads them back from _wherecol.
                                    if (tablename.Trim().ToUpper() == "EMP_BNK" && pheader.InterfaceCompanies == "Oracle")
                                    {
                                        if (!isBankUpdate)
                                        {
                                            if (dtCal.Columns.Contains("BANK_AC_NO") && dtCal.Columns.Contains("BANK_ID") && dtCal.Columns.Contains("BANK_BRANCH"))
                                                isBankUpdate = true;
                                        }

                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            compEmpNo = col1[i].ToString().Trim();
                                            _updatecol[0] = "EMP_NO";
                                            _wherecol[0] = compEmpNo;
                                        }

                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "BANK_BRANCH")
                                        {
                                            bankBranch = col1[i].ToString().Trim();
                                            _updatecol[1] = "BANK_BRANCH";
                                            _wherecol[1] = bankBranch;
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "BANK_ID")
                                        {
                                            bankId = col1[i].ToString().Trim();
                                            _updatecol[2] = "BANK_ID";
                                            _wherecol[2] = bankId;
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "BANK_AC_NO")
                                        {
                                            bankAccNo = col1[i].ToString().Trim();
                                            _updatecol[3] = "BANK_AC_NO";
                                            _wherecol[3] = bankAccNo;
                                        }

                                    }
                                    // isSalaryModified and columnName tell ImportCareerProgression
                                    // which salary column drove the change. One customize company
                                    // uses FTE_NEW_SAL; otherwise the first salary column reported
                                    // by IsSalaryFieldContain is kept.
                                    if (tablename.Trim().ToUpper() == "EMP_PROS")
                                    {
                                        if (accesstoken.Customize_Company == "ZENNETOR")
                                        {
                                            if (dtCal.Columns[i].ColumnName == "FTE_NEW_SAL")
                                            {
                                                isSalaryModified = true;
                                                columnName = "FTE_NEW_SAL";
                                            }
                                        }
                                        else if (IsSalaryFieldContain(dtCal.Columns[i].ColumnName))
                                        {
                                            if (columnName != "INCREMENT_AMT" && !isSalaryModified)
                                            {
                                                isSalaryModified = true;
                                                if (dtCal.Columns[i].ColumnName == "OLD_SALARY") columnName = "OLD_SALARY";
                                                if (dtCal.Columns[i].ColumnName == "NEW_SALARY") columnName = "NEW_SALARY";
                                                if (dtCal.Columns[i].ColumnName == "INCREMENT_AMT") columnName = "INCREMENT_AMT";
                                            }
                                        }
                                    }
                                    if (tablename.Trim().ToUpper() == "EMP_CLD")
                                    {
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            elist_cld.EMP_NO = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "DATE")
                                        {
                                            if (col1[i].ToString().Trim() != string.Empty)
                                                elist_cld.DATE = Convert.ToDateTime(col1[i].ToString());
                                            else
                                                elist_cld.DATE = new DateTime();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "WORKCODE")
                                        {
                                            elist_cld.WORKCODE = col1[i].ToString();
                                        }

                                    }
                                    // Any of the four employee-number spellings identifies the
                                    // employee for cost-centre allocation.
                                    if (tablename.Trim().ToUpper() == "COSTCTR")
                                    {
                                        string costColumnName = dtCal.Columns[i].ColumnName.Trim().ToUpper();
                                        if (costColumnName == "EMP_CODE" || costColumnName == "EMPCODE" || costColumnName == "EMP_NO" || costColumnName == "EMPNO")
                                        {
                                            costCtrAlloc.EmpCode = col1[i].ToString();
                                        }
                                    }

                                    if (tablename.Trim().ToUpper() == "P_HTRX_REMARK")
                                    {
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMPCODE")
                                        {
                                            elist_remark.pHtrxRemark.EMP_NO = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "PERIOD")
                                        {
                                            elist_remark.pHtrxRemark.PERIOD = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "CYCLE")
                                        {
                                            elist_remark.pHtrxRemark.CYCLE = col1[i].ToString();
                                        }
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "PAYCODE")
                                        {
                                            elist_remark.pHtrxRemark.PAYCODE = col1[i].ToString();
                                        }
                                    }

                                    if (tablename.Trim().ToUpper() == "EMPLEAVE")
                                    {
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "EMPCODE")
                                            elist_leave.EMPCODE = col1[i].ToString();
                                        else if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "LEAVE_CODE")
                                            elist_leave.LEAVE_CODE = col1[i].ToString();
                                        else if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "START_DATE")
                                        {
                                            if (col1[i].ToString().Trim() != string.Empty)
                                                elist_leave.START_DATE = Convert.ToDateTime(col1[i].ToString());
                                            else
                                                elist_leave.START_DATE = new DateTime();
                                        }
                                        else if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "END_DATE")
                                        {
                                            if (col1[i].ToString().Trim() != string.Empty)
                                                elist_leave.END_DATE = Convert.ToDateTime(col1[i].ToString());
                                            else
                                                elist_leave.END_DATE = new DateTime();
                                        }
                                        else if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "AMPM")
                                            elist_leave.AMPM = col1[i].ToString();
                                    }

                                    // ADDRESSTYPE must be exactly one character, because
                                    // Convert.ToChar on a string of any other length throws.
                                    if (tablename.Trim().ToUpper() == "ADDRESSES")
                                    {
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == empnoCol)
                                            elist_addresses.Emp_no = col1[i].ToString();
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "ADDRESSTYPE")
                                            elist_addresses.Type = Convert.ToChar(col1[i].ToString());
                                    }

                                    if (tablename.Trim().ToUpper() == "EMP_BNK")
                                    {
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == empnoCol)
                                            elist_empBnk.Employee.No = col1[i].ToString();
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "BANK_ID")
                                            elist_empBnk.Bank_ID = col1[i].ToString();
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "BANK_BRANCH")
                                            elist_empBnk.Bank_Branch = col1[i].ToString();
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "IS_DEFAULT")
                                            elist_empBnk.Is_Default = col1[i].ToString();
                                        if (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "BANK_AC_NO")
                                            elist_empBnk.Bank_Ac_No = col1[i].ToString();
                                    }
                                }
                                else if (pheader.InterfaceCompanies == "ITSO" && (dtCal.Columns[i].ColumnName.Trim().ToUpper() == "NEW_IC" || dtCal.Columns[i].ColumnName.Trim().ToUpper() == "PR_APPROVE_DATE"))
                                {

                                    // A blank NEW_IC or PR_APPROVE_DATE still fills both of its
                                    // two slots, with NULL in each.
                                    i1 = i1 + "null^null^";
                                }
                                else
                                {
                                    // Other blank cells become NULL with their name kept in col.
                                    // In the sparse-column mode they are instead left out of both
                                    // lists, except that under isImportOracle a genuinely blank
                                    // cell (not the marker) is added by name with NULL.
                                    if (pheader.InterfaceCompanies == "Oracle" || (col1EmptyDummyValue && isImportOracle))
                                        continue;

                                    if (isImportOracle)
                                        col += "[" + dtCal.Columns[i].ColumnName.Replace("]", "]]") + "],";

                                    i1 += "null^";
                                }
                            }
                        }

                        // The per-row column list loses its trailing comma only after all of the
                        // row's names have been added.
                        if (pheader.InterfaceCompanies == "Oracle" || isImportOracle == true)
                            col = col.Substring(0, col.Length - 1);

                        #region EMP_Career Calculation
                        string _stepInd = "";
                        string _scaleInd = "";
                        bool _isexist = true;

                        // EMP_PROS key resolution. The update key is EMP_NO, CODE,
                        // PROGRESSION_DATE and PAY_EFFECTIVE_DATE. The employee's existing career
                        // history decides whether the row updates a matching record or whether a
                        // new record is first created from an earlier one.
                        if (tablename.Trim().ToUpper() == "EMP_PROS")
                        {
                            // With salary_step set to 1, STEP and SALARY_SCALE are read so that
                            // the salary can later be recalculated from the scale table.
                            if (isScaleStepEnabled.Trim() == "1")
                            {
                                if (dtCal.Columns.Contains("STEP"))
                                {
                                    _stepInd = col1["STEP"].ToString();
                                }
                                if (dtCal.Columns.Contains("SALARY_SCALE"))
                                {
                                    _scaleInd = col1["SALARY_SCALE"].ToString().Trim();
                                }
                            }

                            #region Added to overwrite Progression Date if PayEffectiveDate Found in BIPL Customization
                            // Both key dates are set to the later of the two, mirroring the value
                            // formatting above. Example: progression 2024-03-01 and pay effective
                            // 2024-04-01 both become 2024-04-01.
                            if (pheader.CUSTOMIZE_COMPANY == "BIPL")
                            {
                                if (elist_prosKey.PROGRESSION_DATE > elist_prosKey.PAY_EFFECTIVE_DATE)
                                    elist_prosKey.PAY_EFFECTIVE_DATE = elist_prosKey.PROGRESSION_DATE;
                                else
                                    elist_prosKey.PROGRESSION_DATE = elist_prosKey.PAY_EFFECTIVE_DATE;
                            }

                            #endregion

                            _updatecol[0] = "EMP_NO";
                            _updatecol[1] = "CODE";
                            _updatecol[2] = "PROGRESSION_DATE";
                            _updatecol[3] = "PAY_EFFECTIVE_DATE";
                            _wherecol[0] = elist_prosKey.EMP_NO;
                            if (pheader.InterfaceCompanies == "Oracle")
                            {
                                // For this interface, the CODE key slot holds a literal pair
                                // instead of the row's code, so the row's code is not used as a
                                // key value.
                                _updatecol[1] = "'1'";
                                _wherecol[1] = "1";
                            }
                            else
                                _wherecol[1] = elist_prosKey.CODE;
                            if (pheader.InterfaceCompanies == "ITSO")
                            {
                                // For this interface, PROGRESSION_DATE is keyed on, and stored as,
                                // the pay effective date.
                                _wherecol[2] = elist_prosKey.PAY_EFFECTIVE_DATE.ToString("yyyy-MM-dd");
                                elist_prosKey.PROGRESSION_DATE = elist_prosKey.PAY_EFFECTIVE_DATE;
                            }
                            else
                                _wherecol[2] = elist_prosKey.PROGRESSION_DATE.ToString("yyyy-MM-dd");
                            _wherecol[3] = elist_prosKey.PAY_EFFECTIVE_DATE.ToString("yyyy-MM-dd");

                            // The loaded history is used for the exact match on the same dates
                            // (and the same code, outside one interface), for the PERCENTAMT and
                            // classification fallbacks, for the step and scale fallbacks, and as
                            // the source record for a new career line.
                            DataTable dtAllPros = importmoduledal.LOAD_ALL_EMP_PROS_BY_EMPNO(elist_prosKey, db, accesstoken.Customize_Company);
                            DataTable dtMatchedPros = new DataTable();
                            if (dtAllPros != null && dtAllPros.Rows.Count > 0)
                            {
                                DataRow[] matchedRows = null;
                                if (pheader.InterfaceCompanies == "Oracle")
                                    matchedRows = dtAllPros.Select("PAY_EFFECTIVE_DATE = '" + elist_prosKey.PAY_EFFECTIVE_DATE.ToString() + "'AND PROGRESSION_DATE = '" + elist_prosKey.PROGRESSION_DATE.ToString() + "'");
                                else
                                    matchedRows = dtAllPros.Select("PAY_EFFECTIVE_DATE = '" + elist_prosKey.PAY_EFFECTIVE_DATE.ToString() + "'AND PROGRESSION_DATE = '" + elist_prosKey.PROGRESSION_DATE.ToString() + "'AND CODE = '" + elist_prosKey.CODE + "'");

                                // For one customize company, a matched FSTART row is switched to
                                // UPDATE: in the key, in the re-run match and in every FSTART text
                                // inside i1.
                                if (accesstoken.Customize_Company.ToLower().Trim() == "ultipro")
                                {
                                    if (matchedRows != null && matchedRows.Length != 0)
                                    {
                                        if (elist_prosKey.CODE.Trim().ToUpper() == "FSTART")
                                        {
                                            elist_prosKey.CODE = "UPDATE";
                                            _wherecol[1] = elist_prosKey.CODE;
                                            matchedRows = dtAllPros.Select("PAY_EFFECTIVE_DATE = '" + elist_prosKey.PAY_EFFECTIVE_DATE.ToString() + "'AND PROGRESSION_DATE = '" + elist_prosKey.PROGRESSION_DATE.ToString() + "'AND CODE = '" + elist_prosKey.CODE + "'");
                                            i1 = i1.Replace("FSTART", "UPDATE");
                                        }
                                    }
                                }
                                dtMatchedPros = dtAllPros.Clone();
                                // When PERCENTAMT is in col, its slot in i1 is rewritten: the
                                // row's own value if given, else the PERCENTAMT of the first row
                                // returned by LOAD_ALL_EMP_PROS_BY_EMPNO, else 100. The slot index
                                // comes from splitting col on commas, which lines up with
                                // splitting i1 on '^'.
                                if (col.Contains("PERCENTAMT"))
                                {
                                    int percentIndex = Array.FindIndex(col.Split(','), w => w == "[PERCENTAMT]");
                                    string[] percentValues = i1.Split('^');
                                    DataRow latestPros = dtAllPros.Rows[0];
                                    if (string.IsNullOrEmpty(elist_prosKey.PERCENTAMT))
                                        percentValues[percentIndex] = string.IsNullOrEmpty(latestPros["PERCENTAMT"].ToString()) ? "'100'" : "'" + latestPros["PERCENTAMT"].ToString().Replace("'", "''") + "'";
                                    else
                                        percentValues[percentIndex] = "'" + elist_prosKey.PERCENTAMT.Replace("'", "''") + "'";
                                    i1 = string.Join("^", percentValues);
                                    i1 += "^";
                                }
                                // The same fallback is applied to CLASSIFICATION_CODE for one
                                // customize company, with the same '100' default when nothing is
                                // stored.
                                if (pheader.CUSTOMIZE_COMPANY == "ZALSAZO")
                                {
                                    if (col.Contains("CLASSIFICATION_CODE"))
                                    {
                                        int classIndex = Array.FindIndex(col.Split(','), w => w == "[CLASSIFICATION_CODE]");
                                        string[] classValues = i1.Split('^');
                                        DataRow latestPros = dtAllPros.Rows[0];
                                        if (string.IsNullOrEmpty(elist_prosKey.CLASSIFICATION_CODE))
                                            classValues[classIndex] = string.IsNullOrEmpty(latestPros["CLASSIFICATION_CODE"].ToString()) ? "'100'" : "'" + latestPros["CLASSIFICATION_CODE"].ToString().Replace("'", "''") + "'";
                                        else
                                            classValues[classIndex] = "'" + elist_prosKey.CLASSIFICATION_CODE.Replace("'", "''") + "'";
                                        i1 = string.Join("^", classValues);
                                        i1 += "^";
                                    }
                                }
                                foreach (DataRow matchedRow in matchedRows)
                                {
                                    dtMatchedPros.ImportRow(matchedRow);
                                }
                                // Missing step or scale values are taken from the matched record,
                                // and a step that is still missing becomes 0. Nothing is filled
                                // when the row gives neither value.
                                if (isScaleStepEnabled.Trim() == "1")
                                {
                                    if (_stepInd != string.Empty || _scaleInd.Trim() != string.Empty)
                                    {
                                        if (_stepInd == string.Empty && dtMatchedPros.Rows.Count > 0) _stepInd = dtMatchedPros.Rows[0]["STEP"].ToString();
                                        if (dtMatchedPros != null && dtMatchedPros.Rows.Count > 0)
                                        {
                                            if (_scaleInd == string.Empty) _scaleInd = dtMatchedPros.Rows[0]["SALARY_SCALE"].ToString().Trim();
                                        }
                                        if (_stepInd == string.Empty) _stepInd = "0";
                                    }
                                }
                                // A match makes this an update of that career record, and its
                                // CAREERID is recorded for the later salary and sub-code steps.
                                if (dtMatchedPros != null && dtMatchedPros.Rows.Count > 0)
                                {
                                    _DocExist = true;
                                    career_ID = Convert.ToInt32(dtMatchedPros.Rows[0]["CAREERID"]);
                                }
                                else
                                {
                                    // Without a match, the row is still treated as existing.
                                    // InsertEmpProsLastRecord receives the key object and
                                    // lastRecord and sets career_ID, and the row then goes through
                                    // exporttotableUpdate with the new key. By default lastRecord
                                    // is the first history row.
                                    _DocExist = true;
                                    DataRow lastRecord = dtAllPros.Rows[0];
                                    // For this interface, such new records get the code INCR.
                                    if (pheader.InterfaceCompanies == "Oracle")
                                        elist_prosKey.CODE = "INCR";
                                    else if (pheader.InterfaceCompanies == "ITSO")
                                    {
                                        // For this interface, lastRecord is the newest history row
                                        // dated on or before the new pay effective date, ordered
                                        // by date and then CAREERID. If its CAREERID is smaller
                                        // than that of the first history row, _isexist is cleared,
                                        // which later skips UpdateCareerByEmployeeTable in the
                                        // update path.
                                        DataRow[] priorRows = dtAllPros.Select("PAY_EFFECTIVE_DATE <= '" + elist_prosKey.PAY_EFFECTIVE_DATE.ToString() + "'", "PAY_EFFECTIVE_DATE DESC,CAREERID DESC");
                                        if (priorRows.Count() > 0) lastRecord = priorRows[0];
                                        if (lastRecord != null)
                                        {
                                            if (Convert.ToInt32(lastRecord["CAREERID"]) < Convert.ToInt32(dtAllPros.Rows[0]["CAREERID"]))
                                                _isexist = false;
                                        }
                                    }
                                    // For this interface, a RESIGNED code creates no new career
                                    // record.
                                    if (pheader.InterfaceCompanies != "ITSO" || col1["CODE"].ToString().ToUpper() != "RESIGNED")
                                        InsertEmpProsLastRecord(elist_prosKey, lastRecord, pheader, importmoduledal, ref career_ID);
                                }
                                // Auditing receives the whole import table and the matched history
                                // rows, once for each EMP_PROS row that has history.
                                AuditImportEmpros(dtCal, dtMatchedPros, tablename, accesstoken.User, pheader.PERIOD, pheader.CYCLE, db);
                            }
                        }

                        #endregion

                        #region -- DETERMINE EXISTING --
                        // EMP_ALW key: employee, allowance code, effective date and start date.
                        // For one customize company the amount is added as a fifth key, and a
                        // different loader is used.
                        if (tablename.Trim().ToUpper() == "EMP_ALW")
                        {
                            DataTable dtAlw = new DataTable();
                            _updatecol[0] = "EMP_NO";
                            _wherecol[0] = elist_alw.EMP_NO;
                            _updatecol[1] = "ALLOW_CODE";
                            _wherecol[1] = elist_alw.ALLOW_CODE;
                            _updatecol[2] = "EFFDATE";
                            _wherecol[2] = elist_alw.EFFDATE.ToString("yyyy-MM-dd");
                            _updatecol[3] = "STARTDATE";
                            _wherecol[3] = elist_alw.STARTDATE.ToString("yyyy-MM-dd");
                            if (accesstoken.Customize_Company == "GARLEMEX")
                            {
                                _updatecol[4] = "AMT";
                                _wherecol[4] = elist_alw.AMT.ToString();
                                dtAlw = importmoduledal.LOAD_EMP_ALW_BY_KEY4(elist_alw, db);
                            }
                            else
                                dtAlw = importmoduledal.LOAD_EMP_ALW_BY_KEY(elist_alw, db);
                            if (dtAlw != null && dtAlw.Rows.Count > 0)
                            {
                                _DocExist = true;
                            }
                            else
                            {
                                _DocExist = false;
                            }
                            // For the document-check companies, a missing allowance, or one whose
                            // effective and end dates are equal, triggers housekeeping on the rows
                            // returned by LOAD_EMP_ALW_BY_KEY2 before the write.
                            if ((isDocCheckCompany && !_DocExist) || (isDocCheckCompany && elist_alw.EFFDATE == elist_alw.ENDDATE))
                            {
                                dtAlw = importmoduledal.LOAD_EMP_ALW_BY_KEY2(elist_alw, db);
                                if (dtAlw != null && dtAlw.Rows.Count > 0)
                                {
                                    for (int alwIndex = 0; alwIndex < dtAlw.Rows.Count; alwIndex++)
                                    {
                                        // Equal effective and end dates delete the open-ended
                                        // allowance that starts on that date. Example: EFFDATE =
                                        // ENDDATE = 2024-05-01 deletes an existing row effective
                                        // 2024-05-01 that has no end date.
                                        if (elist_alw.EFFDATE == elist_alw.ENDDATE)
                                        {
                                            var existEffDate = !string.IsNullOrEmpty(dtAlw.Rows[alwIndex]["EFFDATE"].ToString().Trim()) ? (dtAlw.Rows[alwIndex]["EFFDATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(dtAlw.Rows[alwIndex]["EFFDATE"]) : new DateTime()) : new DateTime();
                                            var existEndDate = !string.IsNullOrEmpty(dtAlw.Rows[alwIndex]["ENDDATE"].ToString().Trim()) ? (dtAlw.Rows[alwIndex]["ENDDATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(dtAlw.Rows[alwIndex]["ENDDATE"]) : new DateTime()) : new DateTime();
                                            if (existEffDate == elist_alw.ENDDATE && existEndDate == new DateTime())
                                            {
                                                var alwToDelete = new EMP_ALW_OBJECT();
                                                alwToDelete.ID = Convert.ToInt32(dtAlw.Rows[alwIndex]["ALLOWANCEID"]);
                                                importmoduledal.DELETE_EMPALW2(alwToDelete, db);
                                            }
                                        }
                                        else if (elist_alw.EFFDATE != new DateTime())
                                        {
                                            var alwToUpdate = new EMP_ALW_OBJECT();
                                            var existEndDate = !string.IsNullOrEmpty(dtAlw.Rows[alwIndex]["ENDDATE"].ToString().Trim()) ? (dtAlw.Rows[alwIndex]["ENDDATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(dtAlw.Rows[alwIndex]["ENDDATE"]) : new DateTime()) : new DateTime();
                                            if (existEndDate == new DateTime())
                                            {
                                                alwToUpdate.ENDDATE = Convert.ToDateTime(elist_alw.EFFDATE.AddDays(-1).ToString("yyyy-MM-dd"));
                                                alwToUpdate.ID = Convert.ToInt32(dtAlw.Rows[alwIndex]["ALLOWANCEID"]);
                                                importmoduledal.UPDATE_EMPALW2(alwToUpdate, db);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // EMPMISC rows always go to the update path, keyed by EMP_NO.
                        if (tablename.Trim().ToUpper() == "EMPMISC")
                        {
                            _updatecol[0] = "EMP_NO";
                            _wherecol[0] = elist_misc.EMP_NO;
                            _DocExist = true;
                        }
                        if (tablename.Trim().ToUpper() == "IRDX8A")
                        {
                            var vikDal = new ePayroll.DAL.ValueInKindDAL();
                            _updatecol[0] = "EMPCODE";
                            _wherecol[0] = elist_irdx8a.EMPCODE;
                            _updatecol[1] = "YEAR";
                            _wherecol[1] = elist_irdx8a.YEAR;
                            _updatecol[2] = "REC_ID";
                            _wherecol[2] = elist_irdx8a.REC_ID;
                            _updatecol[3] = "BATCH_IND";
                            _wherecol[3] = elist_irdx8a.BATCH_IND;
                            _updatecol[4] = "COMPANYCODE";
                            _wherecol[4] = elist_irdx8a.COMPANYCODE;
                            DataTable dtIrdx8a = vikDal.LoadIrdx8AByEmpNoAndYear(elist_irdx8a, db);
                            if (dtIrdx8a != null && dtIrdx8a.Rows.Count > 0)
                            {
                                _DocExist = true;
                            }
                            else
                            {
                                _DocExist = false;
                            }
                        }
                        // APPD8B rows always go to the insert path.
                        if (tablename.Trim().ToUpper() == "APPD8B")
                        {
                            _updatecol[0] = "EMP_NO";
                            _wherecol[0] = elist_shareOptions.EMP_NO;
                            _updatecol[1] = "YEAR";
                            _wherecol[1] = elist_shareOptions.YEAR;
                            _updatecol[2] = "COMPANYCODE";
                            _wherecol[2] = elist_irdx8a.COMPANYCODE;
                            _DocExist = false;
                        }
                        if (tablename.Trim().ToUpper() == "CODE")
                        {
                            var codeDal = new ePayroll.DAL.CodeDAL();
                            _updatecol[0] = "CODE";
                            _wherecol[0] = elist_Code.CODE;
                            _updatecol[1] = "CATEGORY";
                            _wherecol[1] = elist_Code.CATEGORY;
                            var codeObj = new ePayroll.BO.Code();
                            codeObj.CODE = elist_Code.CODE;
                            codeObj.Category.Code = elist_Code.CATEGORY;
                            // A code counts as existing when LoadByCodeAndCategory returns a
                            // positive count for the code and category pair.
                            if (codeDal.LoadByCodeAndCategory(codeObj, db) > 0)
                            {
                                _DocExist = true;
                            }
                            else
                            {
                                _DocExist = false;
                            }
                        }
                        if (tablename.Trim().ToUpper() == "ALLOWNCE")
                        {
                            var allowanceDal = new ePayroll.DAL.AllowanceDAL();
                            var allowanceObj = new ePayroll.BO.Allowance();
                            _updatecol[0] = "ALLOW_CODE";
                            _wherecol[0] = allowanceCode;
                            _updatecol[1] = "YEAR";
                            _wherecol[1] = allowanceYear;
                            allowanceObj.Code = allowanceCode;
                            allowanceObj.Period.Year = allowanceYear;
                            if (allowanceDal.GetRowCountByCodeAndYear(allowanceObj, db) > 0)
                            {
                                _DocExist = true;
                            }
                            else
                            {
                                _DocExist = false;
                            }
                        }

                        DataTable dtEmployment = new DataTable();
                        int recordCount = 0;
                        if (tablename.Trim().ToUpper() == "EMPLOYMT")
                        {
                            _updatecol[0] = "EMP_NO";
                            _wherecol[0] = elist_employmt.EMP_NO;
                            _updatecol[1] = "EMPLOYMENT_STATUS";
                            _wherecol[1] = elist_employmt.EMPLOYMENT_STATUS;
                            // For this interface, a blank status is treated as AC, and the
                            // existence check ignores the effective date. Elsewhere EFFECTIVE_DATE
                            // is a third key.
                            if (pheader.InterfaceCompanies == "Oracle")
                            {
                                if (elist_employmt.EMPLOYMENT_STATUS == string.Empty)
                                {
                                    elist_employmt.EMPLOYMENT_STATUS = "AC";
                                    _wherecol[1] = "AC";
                                }
                                recordCount = importmoduledal.LoadIDEmploymentByEmpNoStatus(elist_employmt, db);
                            }
                            else
                            {
                                _updatecol[2] = "EFFECTIVE_DATE";
                                _wherecol[2] = elist_employmt.EFFECTIVE_DATE.ToString("yyyy-MM-dd");
                                recordCount = importmoduledal.LoadIDEmploymentByEmpNoStatusAndDate(elist_employmt, db);
                            }
                            // For one customize company, with NVALID in the header name, the
                            // effective date is replaced. If the latest employment has the same
                            // status, its date is reused and the row becomes an update; otherwise
                            // the first PROGRESSION_DATE returned from EMP_PROS is used. The old
                            // literal in i1 is swapped with string.Replace, and the key slot is
                            // updated to match.
                            if (pheader.CUSTOMIZE_COMPANY == "ZALSAZO" && pheader.PHName.Contains("NVALID"))
                            {
                                int effIndex = 0;
                                string[] colArr = col.Split(',');
                                string[] valueArr = i1.Split('^');
                                for (int q = 0; q < colArr.Count(); q++)
                                {
                                    if (colArr[q].ToString() == "[EFFECTIVE_DATE]")
                                        effIndex = q;
                                }
                                DataTable dtTopEmployment = importmoduledal.LOAD_TOP_EMPLOYMENT_BY_EMP_NO(elist_employmt, db);
                                var prosObj = new EMPPROS_OBJ();
                                prosObj.EMP_NO = elist_employmt.EMP_NO;
                                DataTable dtPros = importmoduledal.LOAD_EMP_PROS_EMP_NO_DATE(prosObj, "ZALSAZO", db);
                                DateTime newEffDate;
                                if (dtTopEmployment.Rows.Count > 0 && elist_employmt.EMPLOYMENT_STATUS == Lorrerex.eSolution.Class.Extensions.ToTrim(dtTopEmployment.Rows[0]["EMPLOYMENT_STATUS"]).ToString())
                                {
                                    newEffDate = Convert.ToDateTime(dtTopEmployment.Rows[0]["EFFECTIVE_DATE"]);
                                    recordCount = 1;
                                }
                                else
                                {
                                    // dtPros must contain at least one row here, or the indexer
                                    // throws and the import rolls back.
                                    newEffDate = Convert.ToDateTime(dtPros.Rows[0]["PROGRESSION_DATE"]);
                                }
                                i1 = i1.Replace(valueArr[effIndex], "'" + newEffDate.ToString("yyyy-MM-dd") + "'");
                                elist_employmt.EFFECTIVE_DATE = newEffDate;
                                _wherecol[2] = newEffDate.ToString("yyyy-MM-dd");
                            }
                            if (recordCount > 0)
                            {
                                _DocExist = true;
                            }
                            else
                            {
                                _DocExist = false;
                            }
                        }
                        // recordCount is reset so that FAMILY's count starts from zero.
                        recordCount = 0;
                        if (tablename.Trim().ToUpper() == "FAMILY")
                        {
                            _updatecol[0] = "EMP_CODE";
                            _wherecol[0] = elist_family.EMP_CODE;
                            _updatecol[1] = "IC_PASSPORT_NUM";
                            _wherecol[1] = elist_family.IC_PASSPORT_NUM;
                            _updatecol[2] = "BIRTH_DATE";
                            _wherecol[2] = elist_family.BIRTH_DATE.ToString("yyyy-MM-dd");
                            // The FAMILY key is the employee code, IC or passport number, and
                            // birth date. A positive count means the row updates an existing
                            // family member.
                            recordCount = importmoduledal.LoadFamilyData(elist_family, db);
                            if (recordCount > 0)
                            {
                                _DocExist = true;
                            }
                            else
                            {
                                _DocExist = false;
                            }
                        }
                        if (tablename.Trim().ToUpper() == "EXRATE")
                        {
                            var exchangeRateDal = new ePayroll.DAL.ExchangeRateDAL();
                            _updatecol[0] = "PERIOD";
                            _wherecol[0] = elist_ExRate.PERIOD;
                            _updatecol[1] = "CURR";
                            _wherecol[1] = elist_ExRate.CURR;
                            _updatecol[2] = "EXCODE";
                            _wherecol[2] = elist_ExRate.EXCODE;
                            var rateData = new ExRateData();
                            rateData.PERIOD = elist_ExRate.PERIOD;
                            rateData.TRANSACT_CURR = elist_ExRate.CURR;
                            rateData.CONTRACT_CURR = elist_ExRate.EXCODE;
                            if (exchangeRateDal.LoadByEXCODEANDPERIODANDCURR(rateData, db) > 0)
                            {
                                _DocExist = true;
                            }
                            else
                            {
                                _DocExist = false;
                            }
                        }
                        // LEV_BEF_SCHEME keys depend on TYPE: L uses the leave scheme and its
                        // date, B the benefit scheme and its date. TYPE itself is the fourth key.
                        if (tablename.Trim().ToUpper() == "LEV_BEF_SCHEME")
                        {
                            d_levBefScheme.TYPE = type;
                            _updatecol[0] = "EMP_NO";
                            _wherecol[0] = d_levBefScheme.Employee.No;
                            if (type == "L")
                            {
                                _updatecol[1] = "LEAVE_SCHEME";
                                _wherecol[1] = d_levBefScheme.LEAVE_SCHEME;
                                _updatecol[2] = "LV_EFF_DATE";
                                _wherecol[2] = d_levBefScheme.LV_EFF_DATE.ToString("yyyy-MM-dd");
                            }
                            if (type == "B")
                            {
                                _updatecol[1] = "BENEFIT_SCHEME";
                                _wherecol[1] = d_levBefScheme.BENEFIT_SCHEME;
                                _updatecol[2] = "BF_EFF_DATE";
                                _wherecol[2] = d_levBefScheme.BF_EFF_DATE.ToString("yyyy-MM-dd");
                                if (d_levBefScheme.BF_EFF_DATE == new DateTime())
                                {
                                    // A missing benefit date puts DBNull.Value.ToString(), which
                                    // is an empty string, into the key slot instead of 0001-01-01.
                                    _wherecol[2] = DBNull.Value.ToString();
                                }
                            }
                            _updatecol[3] = "TYPE";
                            _wherecol[3] = type;
                            if (importmoduledal.LoadLeaveBenefit(d_levBefScheme, db) > 0)
                            {
                                // ACTION_CODE N on an existing scheme deletes all of the
                                // employee's scheme and leave-promote records, and the row is then
                                // inserted as new.
                                if (action_code == "N")
                                {
                                    var schemeToDelete = new ePayroll.BO.LeaveBenefitScheme();
                                    var schemeDal = new ePayroll.DAL.LeaveBenefitSchemeDAL();
                                    var leavePromoteDal = new ePayroll.DAL.LeavePromoteDAL();
                                    schemeToDelete.Employee.No = compEmpNo;
                                    schemeDal.DeleteByEmpNo(schemeToDelete, db);
                                    leavePromoteDal.Delete(schemeToDelete, db);
                                    _DocExist = false;
                                }
                                else
                                {
                                    _DocExist = true;
                                }
                            }
                            else
                            {
                                _DocExist = false;
                            }
                        }
                        if (tablename.Trim().ToUpper() == "IR8A_ADJ")
                        {
                            var vikDal = new ePayroll.DAL.ValueInKindDAL();
                            _updatecol[0] = "EMPCODE";
                            _wherecol[0] = ir8AADJObj.EMPCODE;
                            _updatecol[1] = "IRYEAR";
                            _wherecol[1] = ir8AADJObj.IRYEAR;
                            _updatecol[2] = "TYPE";
                            _wherecol[2] = ir8AADJObj.TYPE;
                            _updatecol[3] = "BATCH_IND";
                            _wherecol[3] = ir8AADJObj.BATCH_IND;
                            _updatecol[4] = "COMPANYCODE";
                            _wherecol[4] = ir8AADJObj.COMPANYCODE;
                            DataTable dtIr8aAdj = vikDal.LoadIr8AAdjustment(ir8AADJObj, db);
                            if (dtIr8aAdj != null && dtIr8aAdj.Rows.Count > 0)
                            {
                                _DocExist = true;
                            }
                            else
                            {
                                _DocExist = false;
                            }
                        }
                        // For these interfaces, existence is checked on the employee, branch, bank
                        // and account taken from _wherecol slots 0 to 3. The general EMP_BNK check
                        // below also runs, and its result is the one kept.
                        if (tablename == "EMP_BNK" && (pheader.InterfaceCompanies == "Oracle" || pheader.InterfaceCompanies == "AMPL"))
                        {
                            var bankObj = new BANK_OBJ();
                            bankObj.EMP_NO = _wherecol[0];
                            bankObj.BANK_BRANCH = _wherecol[1];
                            bankObj.BANK_ID = _wherecol[2];
                            bankObj.BANK_AC_NO = _wherecol[3];
                            DataTable dtBank = importmoduledal.LoadEmployeeBank(bankObj, db);
                            if (dtBank != null && dtBank.Rows.Count > 0)
                            {
                                _DocExist = true;
                            }
                            else
                            {
                                _DocExist = false;
                            }
                        }
                        if (tablename == "EMPTP2")
                        {
                            // EMPTP2 and TAXCAL_F read their keys by position, so the first three
                            // import columns must be the employee, the period and the code (or
                            // year), in that order.
                            string tp2EmpNo = col1[0].ToString();
                            string tp2Period = col1[1].ToString();
                            string tp2Code = col1[2].ToString();
                            _DocExist = importmoduledal.CheckEMPTP2Existing(tp2EmpNo, tp2Period, tp2Code, db);
                            _updatecol[0] = "EMP_NO";
                            _wherecol[0] = tp2EmpNo;
                            _updatecol[1] = "PERIOD";
                            _wherecol[1] = tp2Period;
                            _updatecol[2] = "CODE";
                            _wherecol[2] = tp2Code;
                        }
                        if (tablename == "TAXCAL_F")
                        {
                            string tp3EmpCode = col1[0].ToString();
                            string tp3Period = col1[1].ToString();
                            string tp3Year = col1[2].ToString();
                            _DocExist = importmoduledal.CheckEMPTP3Existing(tp3EmpCode, tp3Period, tp3Year, db);
                            _updatecol[0] = "EMPCODE";
                            _wherecol[0] = tp3EmpCode;
                            _updatecol[1] = "PERIOD";
                            _wherecol[1] = tp3Period;
                        }
                        #endregion

                        #region Added to check for EMP_CLD Table Duplicate Record
                        DataTable dt_EMPCLDcnt = new DataTable();

                        if (tablename == "EMP_CLD")
                        {
                            CALENDAR_OBJ EMP_CLD = new CALENDAR_OBJ();
                            EMP_CLD.EMP_NO = elist_cld.EMP_NO;
                            EMP_CLD.DATE = elist_cld.DATE;
                            // A calendar entry counts as existing when the employee and date
                            // already have one. That pair also forms the update key.
                            dt_EMPCLDcnt = importmoduledal.LoadCountEmpCld(EMP_CLD, db);
                            if (dt_EMPCLDcnt != null && dt_EMPCLDcnt.Rows.Count > 0)
                            {
                                _DocExist = true;
                            }
                            else
                            {
                                _DocExist = false;
                            }

                            _updatecol[0] = "EMP_NO";
                            _wherecol[0] = elist_cld.EMP_NO;
                            _updatecol[1] = "DATE";
                            _wherecol[1] = elist_cld.DATE.ToString("yyyy-MM-dd");
                        }
                        #endregion

                        #region Added to check for P_HTRX_REMARK Table Duplicate Record
                        DataTable dt_PHRMKcnt = new DataTable();

                        // The remark key is EMPCODE, PERIOD, CYCLE and PAYCODE. The stored remark
                        // found by GetPhtrxRemark decides between update and insert.
                        if (tablename == "P_HTRX_REMARK")
                        {
                            remark = new ePayroll.BO.PhtrxRemark();
                            remark.pHtrxRemark.EMP_NO = elist_remark.pHtrxRemark.EMP_NO;
                            remark.pHtrxRemark.PERIOD = elist_remark.pHtrxRemark.PERIOD;
                            remark.pHtrxRemark.CYCLE = elist_remark.pHtrxRemark.CYCLE;
                            remark.pHtrxRemark.PAYCODE = elist_remark.pHtrxRemark.PAYCODE;
                            dt_PHRMKcnt = htrxDal.GetPhtrxRemark(remark, db);
                            if (dt_PHRMKcnt != null && dt_PHRMKcnt.Rows.Count > 0)
                            {
                                _DocExist = true;
                            }
                            else
                            {
                                _DocExist = false;
                            }

                            _updatecol[0] = "EMPCODE";
                            _wherecol[0] = elist_remark.pHtrxRemark.EMP_NO;
                            _updatecol[1] = "PERIOD";
                            _wherecol[1] = elist_remark.pHtrxRemark.PERIOD;
                            _updatecol[2] = "CYCLE";
                            _wherecol[2] = elist_remark.pHtrxRemark.CYCLE;
                            _updatecol[3] = "PAYCODE";
                            _wherecol[3] = elist_remark.pHtrxRemark.PAYCODE;
                        }
                        #endregion

                        #region Added to check for EMPLEAVE Table Duplicate Record
                        if (tablename == "EMPLEAVE")
                        {
                            Search2List = new List<Search>();
                            search2 = new Search();

                            _updatecol[0] = "EMPCODE";
                            _wherecol[0] = elist_leave.EMPCODE;
                            search2.SearchParam = elist_leave.EMPCODE;
                            search2.SearchType = "EMPCODE";
                            Search2List.Add(search2);
                            search2 = new Search();
                            _updatecol[1] = "LEAVE_CODE";
                            _wherecol[1] = elist_leave.LEAVE_CODE;
                            search2.SearchParam = elist_leave.LEAVE_CODE;
                            search2.SearchType = "LEAVE_CODE";
                            Search2List.Add(search2);
                            search2 = new Search();
                            _updatecol[2] = "START_DATE";
                            _wherecol[2] = elist_leave.START_DATE.ToString("yyyy-MM-dd");
                            search2.SearchParam = elist_leave.START_DATE.ToString("yyyy-MM-dd");
                            search2.SearchType = "START_DATE";
                            Search2List.Add(search2);
                            search2 = new Search();
                            _updatecol[3] = "END_DATE";
                            _wherecol[3] = elist_leave.END_DATE.ToString("yyyy-MM-dd");
                            search2.SearchParam = elist_leave.END_DATE.ToString("yyyy-MM-dd");
                            search2.SearchType = "END_DATE";
                            Search2List.Add(search2);
                            search2 = new Search();
                            // The fifth key is AMPM only for the named leave interface header;
                            // other headers use a constant pair in that slot.
                            _updatecol[4] = pheader.PHName == "SG HCM PAYROLL INTERFACE LEAVE" ? "AMPM" : " '1'";
                            _wherecol[4] = pheader.PHName == "SG HCM PAYROLL INTERFACE LEAVE" ? elist_leave.AMPM.Trim().Replace("'", "''") : "1";
                            search2.SearchParam = pheader.PHName == "SG HCM PAYROLL INTERFACE LEAVE" ? elist_leave.AMPM : "1";
                            search2.SearchType = pheader.PHName == "SG HCM PAYROLL INTERFACE LEAVE" ? "AMPM" : " '1'";
                            Search2List.Add(search2);
                            search2 = new Search();

                            bool leaveTableExist = sqldal.HasRecord(db, Search2List, "EMPLEAVE");

                            if (leaveTableExist == true)
                            {
                                _DocExist = true;
                            }
                            else
                                _DocExist = false;
                            Search2List = new List<Search>();
                            search2 = new Search();
                        }
                        #endregion


                        #region Added to check for ADDRESSES Table Duplicate Record
                        if (tablename == "ADDRESSES")
                        {
                            Search2List = new List<Search>();
                            search2 = new Search();
                            _updatecol[0] = empnoCol;
                            _wherecol[0] = elist_addresses.Emp_no;
                            _updatecol[1] = "ADDRESSTYPE";
                            _wherecol[1] = elist_addresses.Type.ToString();
                            search2.SearchParam = elist_addresses.Emp_no;
                            search2.SearchType = empnoCol;
                            Search2List.Add(search2);
                            search2 = new Search();
                            search2.SearchParam = elist_addresses.Type.ToString();
                            search2.SearchType = "ADDRESSTYPE";
                            Search2List.Add(search2);
                            search2 = new Search();

                            existingDT = sqldal.HasRecordDetails(db, Search2List, "ADDRESSES");

                            if (existingDT != null && existingDT.Rows.Count > 0)
                            {
                                _DocExist = true;
                            }
                            else
                                _DocExist = false;
                            Search2List = new List<Search>();
                            search2 = new Search();
                        }
                        #endregion

                        #region Added to check for EMP_BNK Table Duplicate Record
                        if (tablename == "EMP_BNK")
                        {
                            Search2List = new List<Search>();
                            search2 = new Search();
                            _updatecol[0] = empnoCol;
                            _wherecol[0] = elist_empBnk.Employee.No;
                            _updatecol[1] = "BANK_ID";
                            _wherecol[1] = elist_empBnk.Bank_ID;
                            _updatecol[2] = "BANK_BRANCH";
                            _wherecol[2] = elist_empBnk.Bank_Branch;
                            search2.SearchParam = elist_empBnk.Employee.No;
                            search2.SearchType = empnoCol;
                            Search2List.Add(search2);
                            search2 = new Search();
                            search2.SearchParam = elist_empBnk.Bank_ID;
                            search2.SearchType = "BANK_ID";
                            Search2List.Add(search2);
                            search2 = new Search();
                            search2.SearchParam = elist_empBnk.Bank_Branch;
                            search2.SearchType = "BANK_BRANCH";
                            Search2List.Add(search2);
                            search2 = new Search();

                            // Cheque and cash bank IDs leave the account number out of the
                            // duplicate check.
                            if (!(elist_empBnk.Bank_ID.ToLower().Trim() == "cheq" || elist_empBnk.Bank_ID.ToLower() == "cash"))
                            {
                                search2.SearchParam = elist_empBnk.Bank_Ac_No;
                                search2.SearchType = "BANK_AC_NO";
                                Search2List.Add(search2);
                                search2 = new Search();
                            }

                            existingDT = sqldal.HasRecordDetails(db, Search2List, "EMP_BNK");

                            if (existingDT != null && existingDT.Rows.Count > 0)
                            {
                                _DocExist = true;
                            }
                            else
                                _DocExist = false;
                            Search2List = new List<Search>();
                            search2 = new Search();
                        }
                        #endregion

                        // The project start year falls back to 2010 when the header leaves it
                        // blank.
                        elist_prosKey.PROJECT_START_YEAR = (pheader.PROJECT_START_YEAR.Trim() != string.Empty) ? Convert.ToInt32(pheader.PROJECT_START_YEAR) : 2010;
                        db.Timeout = 0;

                        // Result 2 sends the row to the update path and 1 to the insert path.
                        result = ((_DocExist) ? 2 : 1);

                        if (result == 1)
                        {
                            Status = "Import OK.";
                        }
                        #region Resigned
                        // For EMPLOYEE, isResigned overrides the other status texts, so a
                        // terminated unknown employee reports Resigned OK.
                        if (tablename == "EMPLOYEE")
                        {
                            if (result == 2)
                            {
                                Status = "Update OK.";
                            }
                            if (result == 2 && isResigned)
                            {
                                Status = "Import and Resigned OK";
                            }
                            if (isResigned)
                            {
                                Status = "Resigned OK";
                            }
                        }
                        else
                        {
                            if (result == 2)
                            {
                                Status = "Update OK.";
                            }
                            if (result == 1)
                            {
                                Status = "Import OK";
                            }
                        }

                        #endregion
                        // Audit snapshots are taken before any write, so that the later
                        // ProcessAuditForKnow and ProcessAuditForLap calls can compare against the
                        // old values.
                        DataTable dtAudit = new DataTable();
                        if (accesstoken.Customize_Company == "RES")
                        {
                            dtAudit = employeebal.GetDataforAuditCheckingForKnow(elist_employmt.EMP_NO, tablename, db);
                        }
                        if (accesstoken.Customize_Company == "LAP")
                        {
                            var empDal = new ePayroll.DAL.EmployeeDAL();
                            dtAudit = empDal.GetEmployeeDataforAuditCheckingForLap(compEmpNo, db);
                        }

                        // Insert path: new rows and resigned employees, except under the
                        // leave-withdrawn interface header.
                        if ((result == 1 || isResigned) && pheader.PHName != "SG HCM PAYROLL INTERFACE LEAVE WITHDRAWN")
                        {
                            try
                            {
                                // familyStatusStart marks where the main FAMILY insert's result
                                // text will begin in statusresult. That text later becomes the
                                // M_REC_ID of the child E_FAMILY row.
                                int familyStatusStart = statusresult.Length;
                                if (tablename.Trim().ToUpper() == "FAMILY")
                                {
                                    // Each FAMILY row gets a new GUID in REC_ID. col has already
                                    // lost its trailing comma, so the leading comma here fits.
                                    col += ",[REC_ID]";
                                    i1 = i1 + "'" + Guid.NewGuid().ToString() + "'^";
                                }
                                if (tablename.Trim().ToUpper() == "EMPLOYMT")
                                {
                                    // When the import has no SHIFT_WORKER column, the value from
                                    // the employee's latest employment record (by EFFECTIVE_DATE)
                                    // is copied in, so the new record keeps it.
                                    if (!col.Contains("[SHIFT_WORKER]"))
                                    {
                                        var empdal = new ePayroll.DAL.EmploymentDAL();
                                        var dt = new DataTable();
                                        var employment = new ePayroll.BO.Employment();
                                        employment.Employee.No = elist_employmt.EMP_NO;
                                        var dr = empdal.LoadEmploymentByEmpNo(employment, db);
                                        dt.Load(dr);

                                        if (dt != null)
                                        {
                                            if (dt.Rows.Count > 0)
                                            {
                                                var dv = dt.DefaultView;
                                                dv.Sort = "EFFECTIVE_DATE desc";
                                                dt = dv.ToTable();

                                                col += ",[SHIFT_WORKER]";
                                                string Shiftworker = dt.Rows[0]["SHIFT_WORKER"].ToString();
                                                i1 += (Shiftworker == null ? "null^" : "'" + Shiftworker.Replace("'", "''") + "'^");
                                            }
                                        }
                                    }
                                }

                                // For one customize company, a new allowance with equal effective
                                // and end dates is not inserted; the housekeeping above has
                                // already dealt with the matching open allowance.
                                if (pheader.CUSTOMIZE_COMPANY == "APBS" && _DocExist == false && tablename.Trim().ToUpper() == "EMP_ALW")
                                {
                                    if (elist_alw.EFFDATE != elist_alw.ENDDATE)
                                    {
                                        if (!(isepass)) statusresult += sqldal.exporttotable(col, i1, tablename, db, ref career_ID);
                                    }
                                }
                                else
                                {
                                    // For this interface's bank imports with complete bank
                                    // columns, no EMP_BNK row is written here; only the status
                                    // text is set, and UpdateBankInfo runs in the final step.
                                    // COSTCTR rows are not written by exporttotable; their
                                    // allocations are imported further down.
                                    if (tablename == "EMP_BNK" && pheader.InterfaceCompanies == "Oracle" && isBankUpdate)
                                        statusresult = "Insert Employee Bank -Emp_no:" + compEmpNo + " Bank ID:" + bankId + ", Bank Branch: " + bankBranch;
                                    else if (tablename.Trim().ToUpper() != "COSTCTR")
                                    {
                                        if (!(isepass)) statusresult += sqldal.exporttotable(col, i1, tablename, db, ref career_ID);
                                    }
                                }
                                // to create child table E_FAMILY for table FAMILY
                                if (tablename.Trim().ToUpper() == "FAMILY")
                                {
                                    // The child row repeats the parent's columns and values, plus
                                    // M_REC_ID set to the text that the parent insert appended to
                                    // statusresult.
                                    col += ",[M_REC_ID]";
                                    i1 = i1 + "'" + statusresult.Substring(familyStatusStart) + "'^";
                                    statusresult += sqldal.exporttotable(col, i1, "E_" + tablename, db, ref career_ID);
                                }
                            }
                            catch (Exception Ex)
                            {
                                // In the per-row tolerant mode (one interface-company code with
                                // NVALID in the header name), a failed insert is added to the
                                // result text, the employee is remembered for the error file, and
                                // the loop moves on to the next row. Otherwise the exception
                                // reaches the outer handler, and the whole import is rolled back.
                                errobj.ERROR_MSG1 = Ex.Message + db.ErrMsg;
                                errobj.ERROR_MSG3 = "1";
                                if (pheader.InterfaceCompanies == "AMPL" && pheader.PHName.Contains("NVALID"))
                                {
                                    if (tablename.Trim().ToUpper() == "EMPLOYEE")
                                    {
                                        datafiles.Add(
                                        new SELVONEXCustomizeTempFile { ImportDate = JsonFileStorage<SELVONEXCustomizeTempFile>.FileCreated, Emp_No = compEmpNo, FileName = datafile });
                                    }
                                    statusresult += " Error:" + Ex.Message;
                                    errobj.ERROR_MSG1 = statusresult;
                                    errobj.ERROR_MSG3 = "1";
                                    continue;
                                }
                                else
                                {
                                    throw;
                                }
                            }

                            // Any '^' in the accumulated result text becomes a comma.
                            statusresult = statusresult.Replace('^', ',');
                            // for EMP_PROS and EMPLOYMT children tables generate
                            try
                            {
                                // A new employee's dependent records are created by ImportEmployee
                                // from the captured country, shift-worker, photo and service-grade
                                // values and the default career code.
                                if (tablename.Trim().ToUpper() == "EMPLOYEE" && isepass == false)
                                {
                                    ImportModule _ImportModule = new ImportModule();
                                    _ImportModule.EE_OBJ.EMP_NO = compEmpNo;
                                    _ImportModule.PERIOD.PROJECT_START_YEAR = (pheader.PROJECT_START_YEAR.Trim() != string.Empty) ? Convert.ToInt16(pheader.PROJECT_START_YEAR) : 2010;
                                    _ImportModule.PERIOD.Value = pheader.PERIOD;
                                    _ImportModule.COUNTRY_NAME = pheader.COUNTRY;
                                    _ImportModule.EE_OBJ.ADDR_COUNTRY = m_addr_country;
                                    _ImportModule.EE_OBJ.EMG_COUNTRY = emg_country;
                                    _ImportModule.EE_OBJ.SPOUSE_COUNTRY = spouse_country;
                                    _ImportModule.EE_OBJ.OVERSEA_COUNTRY = oversea_country;
                                    _ImportModule.EE_OBJ.EMG_COUNTRY2 = emg_country2;
                                    _ImportModule.EE_OBJ.EncryptEpayslip = pheader.EncryptEPass;
                                    _ImportModule.EE_OBJ.PwdEncrypt = pheader.PwdEncrypt;
                                    _ImportModule.ET_OBJ.SHIFT_WORKER = Shift_worker;
                                    _ImportModule.EE_OBJ.PHOTOGRAPH = messageBytesDetails;
                                    _ImportModule.ET_OBJ.SERVICE_GRADE = servicegrade;
                                    if (pheader.DefaultCareerCode != string.Empty) _ImportModule.EP_OBJ.CODE = pheader.DefaultCareerCode;
                                    ImportEmployee(_ImportModule, accesstoken, db, pheader.InterfaceCompanies);
                                    if (accesstoken.Customize_Company == "RES")
                                    {
                                        employeebal.InsertAuidtForKnow(compEmpNo, accesstoken.User, "EMPLOYEE", db);
                                    }
                                }
                                if (tablename.Trim().ToUpper() == "EMP_PROS")
                                {
                                    // EMP_PROS follow-up. For this interface,
                                    // UpdateCareerByEmployeeTable first runs with the first import
                                    // row's EMP_NO. ImportCareerProgression then receives the key
                                    // object with PAY_EFFECTIVE_DATE replaced by the header's
                                    // CustomDate, and col in EXCLUDE_COL.
                                    if (pheader.InterfaceCompanies == "ITSO")
                                        UpdateCareerByEmployeeTable(ds.Tables[0], ds.Tables[0].Rows[0]["EMP_NO"].ToString(), EmpPayGroup, pheader.COUNTRY, pheader.CUSTOMIZE_COMPANY,
                                                accesstoken.User, pheader.PERIOD,
                                                pheader.CYCLE, donotAutofillConfirmationOn,
                                                false, db, accesstoken);
                                    EMPPROS_OBJ _ImportModule = new EMPPROS_OBJ();
                                    _ImportModule.PERIOD = pheader.PERIOD;
                                    _ImportModule.COUNTRY = pheader.COUNTRY;
                                    elist_prosKey.PAY_EFFECTIVE_DATE = pheader.CustomDate;
                                    _ImportModule.EMP_NO = compEmpNo;
                                    _ImportModule.IS_TORMENEX_APPLICATION = pheader.IS_TORMENEX_CUSTOMIZE == "1" ? true : false;
                                    _ImportModule.EXCLUDE_COL = col;
                                    ImportCareerProgression(_ImportModule, elist_prosKey, pheader.IsGenerateChildTable, isSalaryModified, columnName, pheader.InterfaceCompanies, accesstoken, "");
                                    if (tcode_col == 2)
                                    {
                                        UpdateSubCodeByCareer(db, career_ID);
                                    }
                                }
                                // The EPF account number from EMP_PAYITEM_MY is passed on through
                                // UpdateCpfReference.
                                if (tablename.Trim().ToUpper() == "EMP_PAYITEM_MY" && update_EPF)
                                {
                                    var searchKeys = new Dictionary<string, object>();
                                    searchKeys.Add("EPF_ACC_NO", value_EPF);
                                    UpdateCpfReference(searchKeys);
                                }
                                if (tablename.Trim().ToUpper() == "IRDX8A")
                                {
                                    IRDX8A_OBJ IRDX8A_OBJ = new IRDX8A_OBJ();
                                    IRDX8A_OBJ.EMPCODE = elist_irdx8a.EMPCODE;
                                    IRDX8A_OBJ.YEAR = elist_irdx8a.YEAR;
                                    IRDX8A_OBJ.COMPANYCODE = elist_irdx8a.COMPANYCODE;
                                    IRDX8A_OBJ.BATCH_IND = elist_irdx8a.BATCH_IND;
                                    IRDX8A_OBJ.REC_ID = elist_irdx8a.REC_ID;

                                    ImportIRDX8A(IRDX8A_OBJ);
                                }
                                if (tablename.Trim().ToUpper() == "APPD8B")
                                {
                                    // Share-option child data is generated only when the header's
                                    // IsGenerateChildTable is T.
                                    if (pheader.IsGenerateChildTable == "T")
                                    {
                                        var _ImportModule = new ePayroll.BO.ShareOptions();
                                        _ImportModule.EMP_NO = elist_shareOptions.EMP_NO;
                                        _ImportModule.YEAR = elist_shareOptions.YEAR;
                                        _ImportModule.COMPANYCODE = elist_shareOptions.COMPANYCODE;
                                        ImportShareOption(_ImportModule, pheader.IsA8BNoPaging, db);
                                    }
                                }
                                if (tablename.Trim().ToUpper() == "IR8A_ADJ")
                                {
                                    ImportIR8AADJ(ir8AADJObj);
                                }
                                if (tablename.Trim().ToUpper() == "CODE")
                                {
                                    CODE_OBJ _ImportModule = new ePayroll.BO.CODE_OBJ();
                                    _ImportModule.CATEGORY = elist_Code.CATEGORY;
                                    _ImportModule.CODE = elist_Code.CODE;
                                    // The insert path calls ImportCodeUpdate with false, while the
                                    // update path below passes true.
                                    ImportCodeUpdate(_ImportModule, false);
                                }
                                if (tablename.Trim().ToUpper() == "ALLOWNCE")
                                {
                                    Allowance _ImportModule = new ePayroll.BO.Allowance();
                                    _ImportModule.Code = allowanceCode;
                                    _ImportModule.Period.Value = allowanceYear;
                                    _ImportModule.Esetup0.PayrollCustomTORMENEX = pheader.IS_TORMENEX_CUSTOMIZE;
                                    _ImportModule.Esetup0.Multicurrency = pheader.IsMultiCurrency ? "MULTI" : "";
                                    _ImportModule.Period.Value = pheader.PERIOD;
                                    _ImportModule.CustomizeCompany = accesstoken.Customize_Company;
                                    _ImportModule.Country.Code = accesstoken.Country;
                                    ImportAllowanceMaster(_ImportModule);
                                }

                                if (tablename.Trim().ToUpper() == "EMPLOYMT")
                                {
                                    // After an EMPLOYMT insert, the newest matching employment
                                    // record updates the employee only when it has a
                                    // CONFIRM_DUE_DATE after 1900. dtEmployment must contain a
                                    // row, or the indexer throws.
                                    dtEmployment = importmoduledal.LoadTopEmploymentByEmpNoStatusAndDate(elist_employmt, db);
                                    var confirmduedate = (dtEmployment.Rows[0]["CONFIRM_DUE_DATE"].ToString() != string.Empty) ? Convert.ToDateTime(dtEmployment.Rows[0]["CONFIRM_DUE_DATE"]).Year : 0;

                                    if (confirmduedate > 1900)
                                    {
                                        UpdateEmployeeFromEmployment(dtEmployment, db);
                                        if (accesstoken.Customize_Company == "RES")
                                        {
                                            employeebal.ProcessAuditForKnow(elist_employmt.EMP_NO, accesstoken.User, tablename, dtAudit, db);
                                        }
                                    }
                                }

                                if (tablename.Trim().ToUpper() == "EXRATE")
                                {
                                    var _ImportModule = new EXRATE_OBJ();
                                    _ImportModule.PERIOD = elist_ExRate.PERIOD;
                                    _ImportModule.EXCODE = elist_ExRate.EXCODE;
                                    _ImportModule.EX_RATE = elist_ExRate.EX_RATE;
                                    _ImportModule.CURR = elist_ExRate.CURR;
                                    _ImportModule.CustomizeCompany = accesstoken.Customize_Company;
                                    _ImportModule.BOOK_KEEPING_RATE = elist_ExRate.BOOK_KEEPING_RATE;
                                    ImportExRateUpdate(_ImportModule, true);
                                }

                                // For TERMINATION, the employee gets status TD, the termination
                                // date and the reason. LAST_PAYMENT_DATE falls back to the
                                // termination date when the column is absent, and to the default
                                // date when it is blank or 01/01/1900. ImportTerminationRecord
                                // then runs, with sub-code handling when tcode_col is 2.
                                if (tablename.Trim().ToUpper() == "TERMINATION" && isTermination)
                                {
                                    EMPLOYEE_OBJ elist_employee = new EMPLOYEE_OBJ();
                                    elist_employee.EMP_NO = col1["EMP_NO"].ToString();
                                    elist_employee.TERMINATION_DATE = Convert.ToDateTime(col1["TERMINATION_DATE"]);
                                    elist_employee.TERMINATION_STATUS = "TD";
                                    elist_employee.LAST_PAYMENT_DATE = (dtCal.Columns.Contains("LAST_PAYMENT_DATE")) ? (!string.IsNullOrEmpty(col1["LAST_PAYMENT_DATE"].ToString().Trim()) ? (col1["LAST_PAYMENT_DATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(col1["LAST_PAYMENT_DATE"]) : new DateTime()) : new DateTime()) : elist_employee.TERMINATION_DATE;
                                    elist_employee.REASON_TERMINATE_CODE = dtCal.Columns.Contains("REASON_TERMINATE_CODE") ? col1["REASON_TERMINATE_CODE"].ToString() : "";
                                    importmoduledal.UpdateEmployeeByEmpNoFromTermination(elist_employee, db);
                                    int terminationPaytype = 0;

                                    var terminationobj = new TERMINATION_OBJ();
                                    terminationobj.EMP_NO = compEmpNo;
                                    terminationobj.PERIOD = pheader.PERIOD;
                                    terminationobj.IS_TORMENEX_APPLICATION = pheader.IS_TORMENEX_CUSTOMIZE == "1" ? true : false;
                                    terminationobj.COUNTRY = pheader.COUNTRY;
                                    ImportTerminationRecord(terminationobj, accesstoken, ref terminationPaytype, true, tcode_col == 2);
                                }

                                // Cost allocation for one customize company. Every column other
                                // than the employee number is a percentage; zero and blank columns
                                // are skipped, and the rest must total exactly 100. An employee
                                // without career data skips the rest of the row with continue.
                                if (tablename.Trim().ToUpper() == "COSTCTR" && accesstoken.Customize_Company == "RES")
                                {
                                    var empDal = new ePayroll.DAL.EmployeeDAL();
                                    DataTable dtCareerData = empDal.LoadCareerDataForModifyPage(costCtrAlloc.EmpCode, db);
                                    if (dtCareerData == null || dtCareerData.Rows.Count == 0)
                                    {
                                        continue;
                                    }
                                    string departmentCode = dtCareerData.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
                                    DateTime hiredDate = Convert.ToDateTime(dtCareerData.Rows[0]["HIRED_DATE"]);
                                    string costColumn = "";
                                    decimal percent = 0;
                                    decimal totalPercent = 0;
                                    foreach (DataColumn costCol in dtCal.Columns)
                                    {
                                        costColumn = costCol.ColumnName.ToUpper();
                                        if (costColumn == "EMP_CODE" || costColumn == "EMPCODE" || costColumn == "EMP_NO" || costColumn == "EMPNO")
                                            continue;
                                        percent = EmployeeBAL.ConvertDecimal(col1[costColumn].ToString());
                                        if (percent == 0)
                                            continue;
                                        totalPercent += percent;
                                    }
                                    if (totalPercent != 100)
                                    {
                                        Status += " - Cost allocation did not fulfil the 100%";
                                    }
                                    else
                                    {
                                        // Allocation periods start from the period returned by
                                        // DeleteCostCenterByEmpNoAndPeriod. When none is returned,
                                        // it becomes the hire month if the employee was hired in
                                        // or after the header year, else January of the header
                                        // year. Example: with header period 202403 and one year,
                                        // the months 202403 to 202412 are generated (ten periods),
                                        // and each percentage column is imported for each of them.
                                        int yearCount = 1;
                                        string startPeriod = importmoduledal.DeleteCostCenterByEmpNoAndPeriod(costCtrAlloc.EmpCode, pheader.PERIOD, db);
                                        if (startPeriod == string.Empty)
                                        {
                                            if (hiredDate.Year >= Convert.ToInt32(pheader.PERIOD.Substring(0, 4)))
                                                startPeriod = hiredDate.Year.ToString() + hiredDate.Month.ToString().PadLeft(2, '0');
                                            else
                                                startPeriod = pheader.PERIOD.Substring(0, 4) + "01";
                                        }
                                        int currentPeriod = Convert.ToInt32(pheader.PERIOD);
                                        int periodYear = Convert.ToInt32(pheader.PERIOD.Substring(0, 4));
                                        if (Convert.ToInt32(startPeriod.Substring(0, 4)) > periodYear)
                                            yearCount = Convert.ToInt32(startPeriod.Substring(0, 4)) - periodYear;
                                        List<string> periods = new List<string>();
                                        for (int yearNo = 1; yearNo <= yearCount; yearNo++)
                                        {
                                            periodYear += yearCount - 1;
                                            for (int month = 1; month <= 12; month++)
                                            {
                                                string period = periodYear.ToString() + month.ToString().PadLeft(2, '0');
                                                if (Convert.ToInt32(period) >= currentPeriod)
                                                    periods.Add(period);
                                            }
                                        }
                                        foreach (DataColumn costCol in dtCal.Columns)
                                        {
                                            costColumn = costCol.ColumnName.ToUpper();
                                            if (costColumn == "EMP_CODE" || costColumn == "EMPCODE" || costColumn == "EMP_NO" || costColumn == "EMPNO")
                                                continue;
                                            percent = EmployeeBAL.ConvertDecimal(col1[costColumn].ToString());
                                            if (percent == 0)
                                                continue;
                                            for (int p = 0; p < periods.Count(); p++)
                                            {
                                                statusresult += ImportCostCenter(costCtrAlloc.EmpCode, costColumn, percent, periods[p], departmentCode, accesstoken);
                                            }
                                        }
                                    }
                                }
                                else if (tablename.Trim().ToUpper() == "COSTCTR" && accesstoken.Customize_Company == "DMES")
                                {
                                    // Cost allocation for another customize company: one cost
                                    // centre with D_PERCENT for the header period, audited as a
                                    // single combined entry.
                                    var Department = col1["DEPARTMENT"].ToString().Trim();
                                    var Cost_Center = col1["COST_CENTRE"].ToString().Trim();
                                    var Percentage = Convert.ToDecimal(col1["D_PERCENT"]);
                                    statusresult += ImportCostCenter(costCtrAlloc.EmpCode, Cost_Center, Percentage, pheader.PERIOD, Department, accesstoken);

                                    var auditOBJ = new Audit();
                                    var auditDAL = new AuditDAL();
                                    auditOBJ.OldValue = "";
                                    auditOBJ.Operation = "INSERT";
                                    auditOBJ.Description = "COSTCTR IMPORT";
                                    auditOBJ.TranStamp = DateTime.Now;
                                    auditOBJ.User.UserID = AuditUser;
                                    auditOBJ.Empno = costCtrAlloc.EmpCode;
                                    auditOBJ.Period.Value = pheader.PERIOD;
                                    auditOBJ.Cycle.Code = pheader.CYCLE;
                                    auditOBJ.TableName = "COSTCTR";
                                    auditOBJ.NewValue = Cost_Center + " - " + Department;
                                    auditOBJ.FieldName = "COST_CENTRE,DEPARTMENT";
                                    auditDAL.InsertWithEmpNo(auditOBJ, db, false);
                                }
                                else if (tablename.Trim().ToUpper() == "COSTCTR")
                                {
                                    // Default cost allocation: the row's own PERIOD is used, and
                                    // two audit entries are written, one per field.
                                    var Period = col1["PERIOD"].ToString().Trim();
                                    var Department = col1["DEPARTMENT"].ToString().Trim();
                                    var Cost_Center = col1["COST_CENTRE"].ToString().Trim();
                                    var Percentage = Convert.ToDecimal(col1["D_PERCENT"]);
                                    statusresult += ImportCostCenter(costCtrAlloc.EmpCode, Cost_Center, Percentage, Period, Department, accesstoken);

                                    var auditOBJ = new Audit();
                                    var auditDAL = new AuditDAL();
                                    auditOBJ.OldValue = "";
                                    auditOBJ.Operation = "INSERT";
                                    auditOBJ.Description = "COSTCTR IMPORT";
                                    auditOBJ.TranStamp = DateTime.Now;
                                    auditOBJ.User.UserID = AuditUser;
                                    auditOBJ.Empno = costCtrAlloc.EmpCode;
                                    auditOBJ.Period.Value = pheader.PERIOD;
                                    auditOBJ.Cycle.Code = pheader.CYCLE;
                                    auditOBJ.TableName = "COSTCTR";
                                    auditOBJ.NewValue = Cost_Center + "[" + Period + "]";
                                    auditOBJ.FieldName = "COST_CENTRE";
                                    auditDAL.InsertWithEmpNo(auditOBJ, db, false);
                                    auditOBJ.NewValue = Department + "[" + Period + "]";
                                    auditOBJ.FieldName = "DEPARTMENT";
                                    auditDAL.InsertWithEmpNo(auditOBJ, db, false);
                                }
                            }
                            catch (Exception Ex)
                            {
                                // The same tolerant handling as for the insert: in that mode the
                                // row is logged and skipped; otherwise the exception ends in the
                                // outer rollback.
                                if (pheader.InterfaceCompanies == "AMPL" && pheader.PHName.Contains("NVALID"))
                                {
                                    if (tablename.Trim().ToUpper() == "EMPLOYEE")
                                    {
                                        datafiles.Add(
                                        new SELVONEXCustomizeTempFile { ImportDate = JsonFileStorage<SELVONEXCustomizeTempFile>.FileCreated, Emp_No = compEmpNo, FileName = datafile });
                                    }
                                    statusresult += " Error:" + Ex.Message;
                                    errobj.ERROR_MSG1 = statusresult;
                                    errobj.ERROR_MSG3 = "1";
                                    continue;
                                }
                                else
                                {
                                    throw Ex;
                                }
                            }
                        }

                        // Update path. EMP_PAYITEM_MY clears isResigned so that its update always
                        // runs. EXRATE rows skip exporttotableUpdate and only reach
                        // ImportExRateUpdate further down. Resigned employees skip the update,
                        // because the insert path has already handled them.
                        if (result == 2)
                        {

                            if (tablename.Trim().ToUpper() == "EMP_PAYITEM_MY")
                            {
                                isResigned = false;
                            }
                            if (tablename.Trim().ToUpper() != "EXRATE")
                            {
                                if (!isResigned)
                                {
                                    try
                                    {
                                        // For this interface's EMP_PROS updates, the [NEW_SALARY]
                                        // entry and its value are removed from both lists, unless
                                        // the row's first column holds FSTART.
                                        if (pheader.InterfaceCompanies == "ITSO" && tablename == "EMP_PROS")
                                        {
                                            int cnt_df = 0;
                                            string[] exclColArr = col.Split(',');
                                            string[] icolArr = i1.Split('^');
                                            for (int q = 0; q < exclColArr.Count(); q++)
                                            {
                                                if (exclColArr[q].ToString() == "[NEW_SALARY]" && col1[0].ToString() != "FSTART")
                                                    cnt_df = q;
                                            }
                                            col = col.Replace(exclColArr[cnt_df] + ",", "");
                                            i1 = i1.Replace(icolArr[cnt_df] + "^", "");
                                        }
                                        // Writes the row using the key names in _updatecol and the
                                        // key values in _wherecol. isBankTransChanged comes from
                                        // the donot_update_blank setting.
                                        statusresult += sqldal.exporttotableUpdate(_wherecol, _updatecol, col, i1, tablename, db, isBankTransChanged);

                                        #region Added for TP3 table adding
                                        if (tablename.Trim().ToUpper() == "TAXCAL_F")
                                        {
                                            // After a TAXCAL_F update, the same positional keys
                                            // are passed to UpdateNullValueToDefaultValueTP3.
                                            string empcode = col1[0].ToString();
                                            string perd = col1[1].ToString();
                                            string procYear = col1[2].ToString();
                                            importmoduledal.UpdateNullValueToDefaultValueTP3(empcode, perd, procYear, db);
                                        }
                                        #endregion

                                        // to create child table E_FAMILY for table FAMILY
                                        if (tablename.Trim().ToUpper() == "FAMILY")
                                        {
                                            statusresult += sqldal.exporttotableUpdate(_wherecol, _updatecol, col, i1, "E_" + tablename, db, isBankTransChanged);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Here the tolerant mode only records the employee for the
                                        // error file. The exception is always rethrown as a new
                                        // Exception, so any failure in this update ends in the
                                        // outer rollback.
                                        if (pheader.InterfaceCompanies == "AMPL" && pheader.PHName.Contains("NVALID"))
                                        {
                                            if (tablename.Trim().ToUpper() == "EMPLOYEE")
                                            {
                                                datafiles.Add(
                                                new SELVONEXCustomizeTempFile { ImportDate = JsonFileStorage<SELVONEXCustomizeTempFile>.FileCreated, Emp_No = compEmpNo, FileName = datafile });
                                            }
                                        }
                                        if (compEmpNo.Trim() != string.Empty)
                                            errobj.ERROR_MSG1 = compEmpNo + " - " + ex.Message;
                                        else
                                            errobj.ERROR_MSG1 = ex.Message;
                                        errobj.ERROR_MSG3 = "1";
                                        throw new Exception(ex.Message);
                                    }
                                }
                            }

                            try
                            {
                                if (tablename.Trim().ToUpper() == "EMP_PAYITEM_MY")
                                {
                                    UpdateEmpChildFromEmpPayItem(db, compEmpNo);
                                }
                                #region Added for Employee table individually due to personal info in decryption, encryption or masked view
                                // Employee follow-ups after an update: career sync (with a
                                // separate variant for one interface), address, leave scheme,
                                // Chinese name, bank, termination, shift worker, photo and service
                                // grade. Each is gated by what the row carried.
                                if (tablename.Trim().ToUpper() == "EMPLOYEE" && isepass == false)
                                {
                                    TERMINATION_OBJ terminationobj = new TERMINATION_OBJ();
                                    terminationobj.EMP_NO = compEmpNo;
                                    terminationobj.PERIOD = pheader.PERIOD;
                                    terminationobj.IS_TORMENEX_APPLICATION = pheader.IS_TORMENEX_CUSTOMIZE == "1" ? true : false;
                                    terminationobj.COUNTRY = pheader.COUNTRY;
                                    if (!(pheader.InterfaceCompanies == "ITSO"))
                                        UpdateCareerByEmployeeTable(dtCal, compEmpNo, EmpPayGroup, pheader.COUNTRY, pheader.CUSTOMIZE_COMPANY, accesstoken.User, pheader.PERIOD,
                                            pheader.CYCLE, donotAutofillConfirmationOn,
                                            true, db, accesstoken);
                                    else
                                        UpdateCareerByEmployeeTable_ITSO(compEmpNo, pheader.COUNTRY, pheader.CUSTOMIZE_COMPANY, accesstoken.User, db, accesstoken);

                                    // Addresses are rebuilt when address columns were imported,
                                    // or, for one customize company, whenever a home country is
                                    // given.
                                    if ((isImportEmpAddress) || (pheader.CUSTOMIZE_COMPANY == "YKGW" && !string.IsNullOrEmpty(m_addr_country)))
                                        UpdateAddressFromEmployee(compEmpNo, m_addr_country, emg_country, emg_country2, oversea_country, spouse_country, isImportEmpAddressNOCTormenex, noAutolowerEmail, pheader.CUSTOMIZE_COMPANY, false);
                                    if (isImportLevBefScheme)
                                        UpdateLevBefSchemeFromEmployee(col1);
                                    // The Chinese name refresh is skipped when disabled_name_zh is
                                    // 1.
                                    if ((isImportEmpName) && (disabledNameZh.Trim() != "1"))
                                    {
                                        importmoduledal.UpdateEmployeeChineseName(compEmpNo, db);
                                    }
                                    if (isBankUpdate)
                                    {
                                        string _tAddAsDefault = "F";
                                        if (pheader.IsMultiCurrency)
                                            _tAddAsDefault = "T";
                                        // Cheque, cash or blank bank IDs do not update bank info.
                                        // On multi-currency headers the bank is added as default
                                        // with T.
                                        if (bankId != "CHEQ" && bankId != "CASH" && bankId.Trim() != "")
                                            UpdateBankInfo(compEmpNo, bankAccNo, bankId, bankBranch, _tAddAsDefault, accesstoken.Country, accesstoken.User, pheader.PERIOD, pheader.CYCLE, db);
                                    }
                                    if (isTermination)
                                    {
                                        int terminationPaytype = 0;
                                        ImportTerminationRecord(terminationobj, accesstoken, ref terminationPaytype, pheader.InterfaceCompanies == "ITSO" ? true : false, (tcode_col == 2));
                                    }

                                    if (accesstoken.Customize_Company == "ultipro")
                                    {
                                        EMPLOYMENT_OBJ emp_object = new EMPLOYMENT_OBJ();
                                        emp_object.SHIFT_WORKER = Shift_worker;
                                        emp_object.EMP_NO = compEmpNo;
                                        importmoduledal.UpdateShiftWorker(emp_object, db);
                                    }
                                    if (isPhotoupdate)
                                    {
                                        var _dal = new ePayroll.DAL.EmployeeDAL();
                                        _dal.UpdatePhoto(compEmpNo, messageBytesDetails, db);
                                    }
                                    if (pheader.InterfaceCompanies == "PELBENOR")
                                    {
                                        ePayroll.BO.EMPLOYMENT_OBJ emp_object = new ePayroll.BO.EMPLOYMENT_OBJ();
                                        emp_object.SERVICE_GRADE = servicegrade;
                                        emp_object.EMP_NO = compEmpNo;
                                        importmoduledal.UpdateServiceGrade(emp_object, db);
                                        importmoduledal.UpdateSexTitleBasedOnSex(emp_object.EMP_NO, db);
                                    }
                                }
                                else if (tablename.Trim().ToUpper() == "TERMINATION" && isTermination)
                                {
                                    EMPLOYEE_OBJ elist_employee = new EMPLOYEE_OBJ();
                                    elist_employee.EMP_NO = col1["EMP_NO"].ToString();
                                    elist_employee.TERMINATION_DATE = Convert.ToDateTime(col1["TERMINATION_DATE"]);
                                    elist_employee.TERMINATION_STATUS = "TD";
                                    elist_employee.LAST_PAYMENT_DATE = (dtCal.Columns.Contains("LAST_PAYMENT_DATE")) ? (!string.IsNullOrEmpty(col1["LAST_PAYMENT_DATE"].ToString().Trim()) ? (col1["LAST_PAYMENT_DATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(col1["LAST_PAYMENT_DATE"]) : new DateTime()) : new DateTime()) : elist_employee.TERMINATION_DATE;
                                    elist_employee.REASON_TERMINATE_CODE = dtCal.Columns.Contains("REASON_TERMINATE_CODE") ? col1["REASON_TERMINATE_CODE"].ToString() : "";
                                    importmoduledal.UpdateEmployeeByEmpNoFromTermination(elist_employee, db);
                                    int terminationPaytype = 0;
                                    TERMINATION_OBJ terminationobj = new TERMINATION_OBJ();
                                    terminationobj.EMP_NO = compEmpNo;
                                    terminationobj.PERIOD = pheader.PERIOD;
                                    terminationobj.IS_TORMENEX_APPLICATION = pheader.IS_TORMENEX_CUSTOMIZE == "1" ? true : false;
                                    terminationobj.COUNTRY = pheader.COUNTRY;
                                    ImportTerminationRecord(terminationobj, accesstoken, ref terminationPaytype, true, tcode_col == 2);
                                }
                                #endregion
                                if (tablename.Trim().ToUpper() == "EMP_PROS")
                                {
                                    // The same EMP_PROS follow-up as in the insert path, except
                                    // that for this interface a cleared _isexist skips the career
                                    // sync.
                                    if (pheader.InterfaceCompanies == "ITSO" && _isexist)
                                        UpdateCareerByEmployeeTable(ds.Tables[0], ds.Tables[0].Rows[0]["EMP_NO"].ToString(), EmpPayGroup, pheader.COUNTRY, pheader.CUSTOMIZE_COMPANY,
                                                accesstoken.User, pheader.PERIOD,
                                                pheader.CYCLE, donotAutofillConfirmationOn,
                                                false, db, accesstoken);
                                    EMPPROS_OBJ _ImportModule = new EMPPROS_OBJ();
                                    _ImportModule.PERIOD = pheader.PERIOD;
                                    _ImportModule.COUNTRY = pheader.COUNTRY;
                                    elist_prosKey.PAY_EFFECTIVE_DATE = pheader.CustomDate;
                                    _ImportModule.EMP_NO = compEmpNo;
                                    _ImportModule.IS_TORMENEX_APPLICATION = pheader.IS_TORMENEX_CUSTOMIZE == "1" ? true : false;
                                    _ImportModule.EXCLUDE_COL = col;
                                    ImportCareerProgression(_ImportModule, elist_prosKey, pheader.IsGenerateChildTable, isSalaryModified, columnName, pheader.InterfaceCompanies, accesstoken, "");
                                    if (tcode_col == 2)
                                    {
                                        UpdateSubCodeByCareer(db, career_ID);
                                    }
                                }
                                if (tablename.Trim().ToUpper() == "EMP_PAYITEM_MY" && update_EPF)
                                {
                                    var searchKeys = new Dictionary<string, object>();
                                    searchKeys.Add("EPF_ACC_NO", value_EPF);
                                    UpdateCpfReference(searchKeys);
                                }
                                if (tablename.Trim().ToUpper() == "IRDX8A")
                                {
                                    IRDX8A_OBJ IRDX8A_OBJ = new IRDX8A_OBJ();
                                    IRDX8A_OBJ.EMPCODE = elist_irdx8a.EMPCODE;
                                    IRDX8A_OBJ.YEAR = elist_irdx8a.YEAR;
                                    IRDX8A_OBJ.COMPANYCODE = elist_irdx8a.COMPANYCODE;
                                    IRDX8A_OBJ.BATCH_IND = elist_irdx8a.BATCH_IND;
                                    IRDX8A_OBJ.REC_ID = elist_irdx8a.REC_ID;
                                    ImportIRDX8A(IRDX8A_OBJ);
                                }
                                if (tablename.Trim().ToUpper() == "IR8A_ADJ")
                                {
                                    ImportIR8AADJ(ir8AADJObj);
                                }
                                if (tablename.Trim().ToUpper() == "CODE")
                                {
                                    CODE_OBJ _ImportModule = new ePayroll.BO.CODE_OBJ();
                                    _ImportModule.CATEGORY = elist_Code.CATEGORY;
                                    _ImportModule.CODE = elist_Code.CODE;
                                    ImportCodeUpdate(_ImportModule, true);
                                }
                                if (tablename.Trim().ToUpper() == "ALLOWNCE")
                                {
                                    Allowance _ImportModule = new ePayroll.BO.Allowance();
                                    _ImportModule.Code = allowanceCode;
                                    _ImportModule.Period.Value = allowanceYear;
                                    _ImportModule.Esetup0.PayrollCustomTORMENEX = pheader.IS_TORMENEX_CUSTOMIZE;
                                    _ImportModule.Esetup0.Multicurrency = pheader.IsMultiCurrency ? "MULTI" : "";
                                    _ImportModule.CustomizeCompany = accesstoken.Customize_Company;
                                    _ImportModule.Country.Code = accesstoken.Country;
                                    _ImportModule.Period.Value = pheader.PERIOD;
                                    ImportAllowanceMaster(_ImportModule);
                                }

                                if (tablename.Trim().ToUpper() == "ADDRESSES")
                                {
                                    // ADDRESSES updates pass the whole import table and the
                                    // duplicate-check row to
                                    // UpdateEmployeeAddressFromAddressImport, once for each
                                    // updated row.
                                    UpdateEmployeeAddressFromAddressImport(dtCal, existingDT, db, AccessTokenConvert(accesstoken));
                                }

                                if (tablename.Trim().ToUpper() == "EMPLOYMT" && pheader.InterfaceCompanies != "Oracle")
                                {
                                    // The employee is refreshed from the newest matching
                                    // employment record, so dtEmployment must contain a row.
                                    dtEmployment = importmoduledal.LoadTopEmploymentByEmpNoStatusAndDate(elist_employmt, db);
                                    var id = Convert.ToInt32(dtEmployment.Rows[0]["ID"]);
                                    if (id >= recordCount)
                                    {
                                        UpdateEmployeeFromEmployment(dtEmployment, db);
                                    }
                                }

                                if (accesstoken.Customize_Company == "RES" && (tablename.Trim().ToUpper() == "EMPLOYMT" || tablename.Trim().ToUpper() == "EMPLOYEE"))
                                {
                                    employeebal.ProcessAuditForKnow(elist_employmt.EMP_NO, accesstoken.User, tablename, dtAudit, db);
                                }
                                if (accesstoken.Customize_Company == "LAP" && (tablename.Trim().ToUpper() == "EMPLOYEE"))
                                {
                                    employeebal.ProcessAuditForLap(compEmpNo, accesstoken.User, "EMPLOYEE",
                                        (result == 1 || isResigned) ? "I" : "U"
                                        , dtAudit, db);
                                }

                                if (tablename.Trim().ToUpper() == "EXRATE")
                                {
                                    EXRATE_OBJ EXRATE_OBJ1 = new EXRATE_OBJ();
                                    EXRATE_OBJ1.PERIOD = elist_ExRate.PERIOD;
                                    EXRATE_OBJ1.EXCODE = elist_ExRate.EXCODE;
                                    EXRATE_OBJ1.EX_RATE = elist_ExRate.EX_RATE;
                                    EXRATE_OBJ1.CURR = elist_ExRate.CURR;
                                    EXRATE_OBJ1.CustomizeCompany = accesstoken.Customize_Company;
                                    EXRATE_OBJ1.BOOK_KEEPING_RATE = elist_ExRate.BOOK_KEEPING_RATE;
                                    ImportExRateUpdate(EXRATE_OBJ1, true);
                                }
                            }
                            catch (Exception Ex)
                            {
                                if (pheader.InterfaceCompanies == "AMPL" && pheader.PHName.Contains("NVALID"))
                                {
                                    if (tablename.Trim().ToUpper() == "EMPLOYEE")
                                    {
                                        datafiles.Add(
                                        new SELVONEXCustomizeTempFile { ImportDate = JsonFileStorage<SELVONEXCustomizeTempFile>.FileCreated, Emp_No = compEmpNo, FileName = datafile });
                                    }
                                    statusresult += " Error:" + Ex.Message;
                                    errobj.ERROR_MSG1 = statusresult;
                                    errobj.ERROR_MSG3 = "1";
                                    continue;
                                }
                                else
                                {
                                    throw Ex;
                                }
                            }

                        }

                        // Final per-row steps, which run whichever write path the row took.
                        try
                        {
                            // The leave-scheme follow-up reads its values from the first import
                            // row, dtCal.Rows[0], not the current row, and needs OLD_LV_SCHEME and
                            // ACTION_CODE columns. A leave-promote record linked to the top
                            // leave-benefit ID is inserted only when the scheme did not exist
                            // before.
                            if (tablename.Trim().ToUpper() == "LEV_BEF_SCHEME" && type == "L")
                            {
                                ePayroll.BO.LeaveBenefitScheme levb = new ePayroll.BO.LeaveBenefitScheme();
                                var levelbendal = new ePayroll.DAL.LeaveBenefitSchemeDAL();
                                var promodal = new ePayroll.DAL.LeavePromoteDAL();
                                var edDal = new ePayroll.DAL.EmployeeDAL();
                                var dt_hired = levelbendal.LoadTopOneLeaveBenefit(compEmpNo, db);
                                if (dt_hired != null && dt_hired.Rows.Count > 0)
                                {
                                    int FK_LV = Convert.ToInt32(dt_hired.Rows[0]["ID"]);

                                    levb.LV_EFF_DATE = string.IsNullOrEmpty(dtCal.Rows[0]["LV_EFF_DATE"].ToString().Trim()) ? new DateTime() : (dtCal.Rows[0]["LV_EFF_DATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(dtCal.Rows[0]["LV_EFF_DATE"]) : new DateTime());
                                    levb.Employee.No = compEmpNo;
                                    levb.LEAVE_SCHEME = dtCal.Rows[0]["LEAVE_SCHEME"].ToString().Trim();
                                    levb.OLD_LV_SCHEME = dtCal.Rows[0]["OLD_LV_SCHEME"].ToString().Trim();

                                    if (dtCal.Rows[0]["ACTION_CODE"].ToString().Trim() == "N" && result == 2)
                                    {
                                        levb.LV_EFF_DATE = edDal.GetHiredDateByEmpNo(levb.Employee.No, db);
                                    }
                                    var bpobj = new ePayroll.BO.LeaveBenefitScheme();
                                    bpobj.LV_EFF_DATE = levb.LV_EFF_DATE;
                                    bpobj.Employee.No = levb.Employee.No;
                                    bpobj.LEAVE_SCHEME = levb.LEAVE_SCHEME;
                                    bpobj.FK_LV = FK_LV;
                                    if (!_DocExist) promodal.Insert(bpobj, db);
                                    //Added to update leave scheme to employee when Insert/Update leave scheme
                                    if (dtCal.Rows[0]["ACTION_CODE"].ToString().Trim() == "N")
                                        edDal.UpdateLeaveScheme(levb, db);
                                    else
                                        edDal.UpdateLeaveSchemeNoChangeDate(levb, db);
                                }
                            }
                            else if (tablename.Trim().ToUpper() == "LEV_BEF_SCHEME" && type == "B")
                            {
                                // The benefit-scheme follow-up also reads the first import row and
                                // needs an OLD_BF_SCHEME column. A missing BF_EFF_DATE column
                                // gives the default date.
                                ePayroll.BO.LeaveBenefitScheme levb = new ePayroll.BO.LeaveBenefitScheme();
                                var levelbendal = new ePayroll.DAL.LeaveBenefitSchemeDAL();
                                var edDal = new ePayroll.DAL.EmployeeDAL();
                                levb.Employee.No = compEmpNo;
                                levb.BENEFIT_SCHEME = dtCal.Rows[0]["BENEFIT_SCHEME"].ToString().Trim();
                                levb.OLD_BF_SCHEME = dtCal.Rows[0]["OLD_BF_SCHEME"].ToString().Trim();
                                if (dtCal.Columns.Contains("BF_EFF_DATE"))
                                    levb.BF_EFF_DATE = string.IsNullOrEmpty(dtCal.Rows[0]["BF_EFF_DATE"].ToString().Trim()) ? new DateTime() : (dtCal.Rows[0]["BF_EFF_DATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(dtCal.Rows[0]["BF_EFF_DATE"]) : new DateTime());
                                else
                                    levb.BF_EFF_DATE = new DateTime();
                                edDal.UpdateBenefitScheme(levb, db);
                            }
                            if (tablename == "EMP_BNK" && pheader.InterfaceCompanies == "Oracle" && isBankUpdate)
                            {
                                string _tAddAsDefault = "F";
                                if (pheader.IsMultiCurrency)
                                    _tAddAsDefault = "T";
                                if (bankId != "CHEQ" && bankId != "CASH" && bankId.Trim() != "")
                                    UpdateBankInfo(compEmpNo, bankAccNo, bankId, bankBranch, _tAddAsDefault, accesstoken.Country, accesstoken.User, pheader.PERIOD, pheader.CYCLE, db);
                            }
                            // Salary recalculation: the scale amount for the header year, scale
                            // and step is set against the career record's NEW_SALARY. Example: a
                            // scale amount of 3200 and a NEW_SALARY of 3000 give a difference of
                            // 200, passed to UpdateSalaryRecalculate. A blank amount counts as 0.
                            if (tablename == "EMP_PROS" && isScaleStepEnabled == "1" && _stepInd != string.Empty && career_ID > 0)
                            {
                                DataTable dtCareer = importmoduledal.LoadNewSalary(career_ID, db);
                                double New_Salary1 = 0;
                                double salDiff1 = 0;
                                if (dtCareer != null && dtCareer.Rows.Count > 0)
                                {
                                    New_Salary1 = Convert.ToDouble(dtCareer.Rows[0]["NEW_SALARY"]);
                                    if (_scaleInd.Trim() == string.Empty) _scaleInd = dtCareer.Rows[0]["SALARY_SCALE"].ToString().Trim();
                                }
                                var codedal = new ePayroll.DAL.CodeDAL();
                                var dtSalary = codedal.GetSalaryScaleByCodeAndStep(pheader.PERIOD.Substring(0, 4), _scaleInd, _stepInd, db);
                                if (dtSalary != null && dtSalary.Rows.Count > 0)
                                {
                                    var careerSal = dtSalary.Rows[0]["AMOUNT"].ToString().Trim();
                                    if (careerSal == string.Empty) careerSal = "0";
                                    salDiff1 = Convert.ToDouble(careerSal) - New_Salary1;
                                    importmoduledal.UpdateSalaryRecalculate(Convert.ToDouble(careerSal), New_Salary1, salDiff1, career_ID, db);
                                }
                            }
                            // For one customize company, each leave row is mirrored into LEAV_TRX.
                            // Inserted rows add a full LEAV_TRX record with ID set to career_ID;
                            // other rows update its approval and status. The leave entitlement
                            // calculation is then invoked by reflection for the employee and year.
                            if (tablename == "EMPLEAVE" && pheader.CUSTOMIZE_COMPANY == "BIPL")
                            {
                                string _cols = "";
                                string _values = "";

                                if ((result == 1 || isResigned) && pheader.PHName != "SG HCM PAYROLL INTERFACE LEAVE WITHDRAWN")
                                {
                                    // With PERIOD 202405, the YEAR, MONTH and PERIOD values are
                                    // 2024, 05 and 202405. CYCLE is fixed at E, and STATUS is A
                                    // when APRROVED is Y, otherwise C.
                                    _cols = "[LEAVE_CODE],[EMPCODE],[DATE],[ID],[YEAR],[MONTH],[PERIOD],[CYCLE],[DAY],[APPROVED],[AM_PM],[STATUS]";

                                    _values =
                                        "'" + col1["LEAVE_CODE"].ToString().Trim().Replace("'", "''") + "'^" +
                                        "'" + col1["EMPCODE"].ToString().Trim().Replace("'", "''") + "'^" +
                                        "'" + Convert.ToDateTime(col1["START_DATE"].ToString().Trim().Replace("'", "''")).ToString("yyyy-MM-dd") + "'^" +
                                        "'" + career_ID + "'^" +
                                        // check if PERIOD is valid and not empty, take in its first 4 digits for year, next 2 digits for month, and 6 digits for period
                                        (string.IsNullOrEmpty(col1["PERIOD"].ToString()) || col1["PERIOD"].ToString().Length < 6
                                            ? "''^''^''^" // fallback when not valid value

                                            : "'" + col1["PERIOD"].ToString().Trim().Replace("'", "''").Substring(0, 4) + "'^" +
                                        "'" + col1["PERIOD"].ToString().Trim().Replace("'", "''").Substring(4, 2) + "'^" +
                                        "'" + col1["PERIOD"].ToString().Trim().Replace("'", "''") + "'^") +
                                        "'E'^" +
                                        "'" + col1["DAY"].ToString().Trim().Replace("'", "''") + "'^" +
                                        "'" + col1["APRROVED"].ToString().Trim().Replace("'", "''") + "'^" +
                                        "'" + col1["AMPM"].ToString().Trim().Replace("'", "''") + "'^" +
                                        "'" + (col1["APRROVED"].ToString().Trim().Replace("'", "''") == "Y" ? "A" : "C") + "'^";

                                    statusresult += sqldal.exporttotable(_cols, _values, "LEAV_TRX", db, ref career_ID);
                                }
                                else
                                {
                                    _cols = "[APPROVED],[STATUS]";
                                    _values =
                                        "'" + col1["APRROVED"].ToString().Trim().Replace("'", "''") + "'^" +
                                        "'" + (col1["APRROVED"].ToString().Trim().Replace("'", "''") == "Y" ? "A" : "C") + "'^";
                                    // Fresh key arrays are created here and replace the shared
                                    // ones for all later rows.
                                    _wherecol = new string[5];
                                    _updatecol = new string[5];
                                    _updatecol[0] = "LEAVE_CODE";
                                    _wherecol[0] = col1["LEAVE_CODE"].ToString().Trim().Replace("'", "''");
                                    _updatecol[1] = "EMPCODE";
                                    _wherecol[1] = col1["EMPCODE"].ToString().Trim().Replace("'", "''");
                                    _updatecol[2] = "DATE";
                                    _wherecol[2] = Convert.ToDateTime(col1["START_DATE"].ToString().Trim().Replace("'", "''")).ToString("yyyy-MM-dd");
                                    _updatecol[3] = "DATE_2";
                                    _wherecol[3] = Convert.ToDateTime(col1["END_DATE"].ToString().Trim().Replace("'", "''")).ToString("yyyy-MM-dd");
                                    _updatecol[4] = pheader.PHName == "SG HCM PAYROLL INTERFACE LEAVE" ? " AM_PM" : " '1'";
                                    _wherecol[4] = pheader.PHName == "SG HCM PAYROLL INTERFACE LEAVE" ? col1["AMPM"].ToString().Trim().Replace("'", "''") : "1";

                                    statusresult += sqldal.exporttotableUpdate(_wherecol, _updatecol, _cols, _values, "LEAV_TRX", db, isBankTransChanged);
                                }

                                ReflectionUtil reflectionUtil = ReflectionUtilSingleton.Instance;
                                // The leave year is the first four characters of PERIOD, or the
                                // current year when PERIOD is shorter than six characters.
                                string leaveYear = (!string.IsNullOrEmpty(col1["PERIOD"].ToString()) && col1["PERIOD"].ToString().Length >= 6) ? col1["PERIOD"].ToString().Trim().Replace("'", "''").Substring(0, 4) : DateTime.Now.Year.ToString();
                                object resultVal = reflectionUtil.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute",
                                    new object[] { "", col1["EMPCODE"].ToString().Trim().Replace("'", "''"), leaveYear });

                                // A false result reports a calculation failure. A true or null
                                // result reports success.
                                if (resultVal != null && !(bool)resultVal)
                                {
                                    statusresult += "Employee No: [" + col1["EMPCODE"].ToString().Trim().Replace("'", "''") + "] - Leave entitlement calculation fail.\r\n";
                                }
                                else
                                {
                                    statusresult += "Employee No: [" + col1["EMPCODE"].ToString().Trim().Replace("'", "''") + "] - Success.\r\n";
                                }
                            }

                            // A default bank row in EMP_BNK also updates the employee's bank info,
                            // unless the bank ID is cheque, cash or blank.
                            if (tablename == "EMP_BNK" && elist_empBnk.Is_Default == "T")
                            {
                                if (elist_empBnk.Bank_ID.ToUpper().Trim() != "CHEQ" && elist_empBnk.Bank_ID.ToUpper().Trim() != "CASH" && elist_empBnk.Bank_ID.ToUpper().Trim().Trim() != "")
                                    UpdateBankInfo(elist_empBnk.Employee.No, elist_empBnk.Bank_Ac_No, elist_empBnk.Bank_ID, elist_empBnk.Bank_Branch, elist_empBnk.Is_Default,
                                        pheader.IsMultiCurrency ? "T" : "F",
                                        accesstoken.Country, accesstoken.User, pheader.PERIOD, pheader.CYCLE, db);
                            }
                            // For one customize company, UpdateEmploymentStatus runs after every
                            // employee row.
                            if (pheader.CUSTOMIZE_COMPANY == "BIPL" && tablename == "EMPLOYEE")
                            {
                                importmoduledal.UpdateEmploymentStatus(db);
                            }
                        }
                        catch (Exception Ex)
                        {
                            if (pheader.InterfaceCompanies == "AMPL" && pheader.PHName.Contains("NVALID"))
                            {
                                if (tablename.Trim().ToUpper() == "EMPLOYEE")
                                {
                                    datafiles.Add(
                                    new SELVONEXCustomizeTempFile { ImportDate = JsonFileStorage<SELVONEXCustomizeTempFile>.FileCreated, Emp_No = compEmpNo, FileName = datafile });
                                }
                                statusresult += " Error:" + Ex.Message;
                                errobj.ERROR_MSG1 = statusresult;
                                errobj.ERROR_MSG3 = "1";
                                continue;
                            }
                            else
                            {
                                throw Ex;
                            }
                        }


                        if (result == 0)
                        {
                            statusresult += " No Data";
                        }

                        //check for more that one same table with the same emp but data only in child table
                        if (result == 1 && !string.IsNullOrEmpty(_paytype))
                        {
                            // Condition-driven update after an insert. _paytype must contain a
                            // dot. Its first comma-separated part names the table after the dot,
                            // and its second part names the key column after '='. Example:
                            // DBO.EMPMISC,KEY=EMP_NO targets EMPMISC keyed by EMP_NO. Without a
                            // comma, conditions[1] throws.
                            if (_paytype.Split(new[] { '.' }).Length > 1)
                            {
                                if (!string.IsNullOrEmpty(valueWherecol1))
                                {
                                    // Split condition by ',' to get table and value
                                    string[] conditions = _paytype.Split(',');
                                    string tableCondition = conditions[0].Trim();
                                    string[] tableSplit = tableCondition.Split('.');
                                    string tableName1 = (tableSplit.Length > 1 ? tableSplit[1] : tableSplit[0]).Trim();
                                    string columnName1 = conditions[1].Split('=')[1].Trim();
                                    if (tableName1 == tablename)
                                    {
                                        #region Reflection Dynamic Table Insert/Update

                                        // CONDITION holds {column=value} or {column-value} pairs.
                                        // Example: {CHAR1=Y}{CHAR2-N} sets CHAR1 to Y and CHAR2 to
                                        // N on the row whose key column equals this row's employee
                                        // number.
                                        var regex = System.Text.RegularExpressions.Regex.Matches(valueWherecol1, @"\{([^}=]+)[-=]([^}]+)\}");
                                        if (regex.Count > 0)
                                        {
                                            SqlGenerator SqlGenerator = new();
                                            var dt = new DataTable();
                                            dt.TableName = tableName1;
                                            foreach (System.Text.RegularExpressions.Match match in regex)
                                            {
                                                string colName = match.Groups[1].Value.Trim();
                                                if (!dt.Columns.Contains(colName))
                                                    dt.Columns.Add(colName, typeof(string));
                                            }
                                            if (!dt.Columns.Contains(columnName1))
                                                dt.Columns.Add(columnName1, typeof(string));

                                            var dr = dt.NewRow();
                                            foreach (System.Text.RegularExpressions.Match match in regex)
                                            {
                                                string colName = match.Groups[1].Value.Trim();
                                                string value = match.Groups[2].Value.Trim();
                                                dr[colName] = value;
                                            }
                                            dr[columnName1] = compEmpNo;
                                            dt.Rows.Add(dr);

                                            // Parameters are filled in the DataTable's column
                                            // order with the key column skipped, and the key value
                                            // goes in the slot after them. This relies on
                                            // GenerateParameterizedUpdateScript listing its
                                            // parameters the same way.
                                            var sqlResult = SqlGenerator.GenerateParameterizedUpdateScript(dt, tableName1, columnName1);
                                            var Sql = sqlResult.sql;
                                            var Parameters = sqlResult.parameters;
                                            var counter = 0;
                                            foreach (DataColumn column in dt.Columns)
                                            {
                                                if (column.ColumnName != columnName1)
                                                {
                                                    Parameters[counter++].Value = dr[column];
                                                }
                                            }
                                            Parameters[counter].Value = dr[columnName1];
                                            SqlGenerator.UpdateSqlScript(Sql, Parameters, db);
                                        }

                                        #endregion
                                    }

                                }
                            }
                        }
                    }

                    // Employees recorded by the tolerant mode are written out once, after all rows
                    // have been processed.
                    if (pheader.InterfaceCompanies == "AMPL" && pheader.PHName.Contains("NVALID") && datafiles.Count > 0)
                    {
                        SaveErrEmployeeAndImportFiles(datafiles, pheader);
                    }
                    // The seasonal CHAR10 values kept aside earlier update EMPMISC by EMP_NO,
                    // using one parameterized statement reused for every row.
                    if (pheader.CUSTOMIZE_COMPANY == "GARLEMEX")
                    {
                        SqlGenerator SqlGenerator = new SqlGenerator();

                        if (dt_season_pay != null && dt_season_pay.Rows.Count > 0)
                        {
                            string tableName = "EMPMISC";
                            string columnName = "EMP_NO";
                            var sqlResult = SqlGenerator.GenerateParameterizedUpdateScript(dt_season_pay, tableName, columnName);
                            var Sql = sqlResult.sql;
                            var Parameters = sqlResult.parameters;
                            foreach (DataRow row in dt_season_pay.Rows)
                            {
                                var counter = 0;
                                foreach (DataColumn column in dt_season_pay.Columns)
                                {
                                    if (column.ColumnName != columnName)
                                    {
                                        Parameters[counter++].Value = row[column];
                                    }
                                }
                                Parameters[counter].Value = row[columnName];
                                SqlGenerator.UpdateSqlScript(Sql, Parameters, db);
                            }
                        }
                    }

                    // The commit happens only after every row. Any exception that escapes the row
                    // handlers rolls back all rows written so far.
                    if (success)
                    {
                        db.TransCommit();
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and reported through errobj, not rethrown, so callers
                    // learn of them from ERROR_MSG3 being 1.
                    Log("Failed to ImportDataSetDataToTable", ex);
                    db.TransRollback();
                    statusresult += " Error:" + ex.Message;
                    errobj.ERROR_MSG1 = statusresult;
                    errobj.ERROR_MSG3 = "1";
                }
            }
            finally
            {
                // The connection is closed only when it was opened.
                if (success) { CloseDB(); }
            }
        }
        #endregion
    }
}
