/*
 * Imports employee records from staging tables holding uploaded files, driven by an import
 * template whose header and detail rows describe each column. For each pending file-log row of the
 * template, it checks the column count, the column data types and duplicate employee numbers. It
 * then builds SQL fragments for the Employee table and for address groups tagged with AddressType
 * '1' to '5'. These run first against per-user # copies of the live tables; afterwards the
 * Employee insert and update and the default attribute rows run against the live tables. Failures
 * go to a per-user copy of IMPERRLOG and into the returned message, which stays "PASSED" when
 * nothing replaced it.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Data.Odbc;
using System.IO;
using Lorrerex.DbUtil;
using System.Web.Configuration;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class csWebExportMod
    {
        #region " Process File Import Employee "
        /// <summary>
        /// Returns "PASSED" or the text of the latest failure seen. Hard validation failures
        /// (inactive template, column count, data type, code generation, duplicates) return at
        /// once. Later SQL failures only overwrite the message, and processing continues. The user
        /// id and period come from session tokens, so the method needs an HTTP context with both
        /// entries set. lblProgress is shown in the per-employee loops. It is cleared and hidden on
        /// the normal exit and on the IC-error exit after the rehearsal pass; the other early
        /// returns leave it as it is.
        /// </summary>
        public static string ProcessFileImportEmployee(string tempid, System.Web.UI.WebControls.Label lblProgress)
        {
            // Starting value of the result. Failure branches below replace it, so after several
            // failures in one run the caller sees only the latest text. The earlier ones remain as
            // rows in the per-user error-log table.
            string message = "PASSED";
            // The explicit casts assume the session entry exists and holds this type; with a
            // missing entry the cast gives null and reading SUserId throws. The upper-cased user
            // id is appended to every per-user temp table name built here and is written into each
            // error-log row this method inserts.
            string userid = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            // The period's first four characters are read later as the year for pay-group lookups,
            // calendar ranges and date literals. A period shorter than four characters makes those
            // Substring calls throw ArgumentOutOfRangeException.
            string period = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            // Doubles single quotes so the template id can sit inside a quoted SQL literal; for
            // example O'K becomes O''K. A null tempid becomes an empty string here, so the queries
            // then look for TempID = ''.
            string strTempIdSql = (tempid ?? "").Replace("'", "''");
            // Header query for the template. Its first row supplies the active flag and the format
            // value read below.
            string strSelect = " Select * from IMPORTTRXHD Where TempID='" + strTempIdSql + "' ";
            Lorrerex.DbUtil.DbToken vDbToken = csReportFlex.GetDataConnToken();

            vDbToken = csReportFlex.GetDataConnToken();

            ///Get Template Detail
            System.Data.DataTable vTable = new System.Data.DataTable();
            System.Data.DataTable vTableTpl = new System.Data.DataTable();
            // Header rows for the template. Rows[0] is read with no count check, so a template id
            // with no header row throws IndexOutOfRangeException at the active-flag test rather
            // than returning a message.
            vTableTpl = csReportFlex.FillDataSetForReport(vDbToken, strSelect, "TBLIMPHEAD");
            strSelect = " Select * from IMPORTTRXDT Where TempID='" + strTempIdSql + "' ";
            System.Data.DataTable vTableTpl2 = new System.Data.DataTable();
            // Detail rows, one per template column. Each carries the FIELDCODE, its column
            // sequence, a default value and, for code columns, the code category and the index of
            // the description column.
            vTableTpl2 = csReportFlex.FillDataSetForReport(vDbToken, strSelect, "TBLIMPDETAIL");

            // The import continues only when TEMPISACTIVE is exactly "T" once trailing spaces are
            // removed. Any other value, including a lower-case "t" or a blank, returns the
            // not-active message before any table is created or changed.
            if (vTableTpl.Rows[0]["TEMPISACTIVE"].ToString().TrimEnd() != "T")
            {
                message = (tempid + " is not active template.");
                return message;
            }

            // Per-template, per-user name for the working error log; for example template T1 and
            // user ADMIN give #IMPERRLOGT1ADMIN. SQL Server treats a name starting with # as a
            // local temporary table.
            string strImpErrLog = " #IMPERRLOG" + tempid + userid;
            string strCheckTemplate = " #TBLREF" + tempid + userid;
            // The drop result is ignored, so the first run, when the table does not exist yet,
            // still goes on. The select-into then rebuilds the table with IMPERRLOG's columns and
            // a copy of its current rows. All error rows of this run are written to this copy, not
            // to IMPERRLOG itself.
            bool blnTemp = csReportFlex.UpdateQuery2(vDbToken, " DROP TABLE " + strImpErrLog + " ");
            blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Select * into " + strImpErrLog + " from IMPERRLOG ");
            string strSeparator = vTableTpl.Rows[0]["TEMPFORMAT"].ToString().TrimEnd();

            string strEmpNoSeq = "";
            string strEmpNoXlSeq = "";
            // Scans the template detail for the EMP_NO field. If several detail rows carry it, the
            // sequence values of the last one are the ones kept.
            foreach (DataRow row in vTableTpl2.Rows)
            {
                if (row["FIELDCODE"].ToString().TrimEnd() == ("EMP_NO"))
                {
                    strEmpNoSeq = row["COLUMNSEQ"].ToString().TrimEnd();
                    strEmpNoXlSeq = row["COLUMNXLSEQ"].ToString().TrimEnd();
                }
            }
            //Get Employee File Name
            System.Data.DataTable vTableNewEmp = new System.Data.DataTable();
            // Pending file-log rows for this template: IsProcess null or 'F', and StatusFile
            // anything but 'DELETED'. Each row names a staging table (TempTable) holding one
            // uploaded file's data, and the file's name. The loop handles the rows one after
            // another, and any early return skips the rest.
            vTableNewEmp = csReportFlex.FillDataSetForReport(vDbToken, "Select  * from IMPFLLOG Where  isnull(IsProcess,'F')='F' and isnull(StatusFile,space(0)) <> 'DELETED' and TempID='" + strTempIdSql + "' ", "TBLFILELOOP");
            string strEmpFileName = "";
            string strTempTable = "";
            string strFldNames = "";
            string strFldNames1 = "";

            string strFldValues = "";
            string strFldValuesOEmp = "";
            string strOValFormat = "";
            string strUpdateEmp = "";
            string strUpdateEmployee = "";
            string strOAdd = "";

            string strAdd = "";

            string strValFormat = "";

            //Spouse Address
            string strSpouseFldNames = "";
            string strSpouseValFormat = "";
            string strSpouseAdd = "";
            //Emergency Contact Address
            string strEmg1FldNames = "";
            string strEmg1ValFormat = "";
            string strEmg1Add = "";
            string strEmg2FldNames = "";
            string strEmg2ValFormat = "";
            string strEmg2Add = "";

            string strLAddrBLOCKNO = "";
            string strLAddrSTREETNAME = "";
            string strLAddrLEVEL = "";
            string strLAddrUNIT = "";
            string strLAddrBLDG = "";
            string strOAddrADD1 = "";
            string strLAddrPostal = "";
            string strOAddrADD2 = "";
            string strOAddrHOMENO = "";
            string strOAddrSTREETNAME = "";
            string strSpouseName = "";
            string strSpouseHomeNo = "";
            string strSpouseAdd1 = "";
            string strSpouseAdd2 = "";
            string strSpouseStreet = "";
            string strFldName = "";
            //Employee Emergency Contact
            string strEmgName1 = "";
            string strEmgRel1 = "";
            string strEmgNo1 = "";
            string strEmgAdd1 = "";
            string strEmgAdd2 = "";
            string strEmgStreet1 = "";
            string strEmgName2 = "";
            string strEmgRel2 = "";
            string strEmgNo2 = "";
            string strEmgAdd2a = "";
            string strEmgAdd2b = "";
            string strEmgStreet2 = "";


            // Set for each template column. It is true when CekFieldName accepts the FIELDCODE for
            // EMPLOYEE, which routes the column into the Employee insert and update. False routes
            // the column to the address-group branches. It also decides whether a separating comma
            // is appended.
            Boolean blnEmpField = false;

            foreach (DataRow row in vTableNewEmp.Rows)
            {
                // The file name has its quotes doubled because it only appears inside string
                // literals in the error-log inserts. The staging-table name is used as a table
                // name in every statement for this file.
                strTempTable = row["TempTable"].ToString().TrimEnd();
                strEmpFileName = row["IMPFILENAME"].ToString().TrimEnd().Replace("'", "''");

                ///Validate If Excel Column Count Match With XlSeqColumn
                System.Data.DataTable vTableCheckCol = new System.Data.DataTable();
                // Re-read for each file and ordered by COLUMNSEQ. The i-th row here is paired with
                // the i-th column of the staging table in the loop below. The staging table's
                // column order therefore has to follow the template's COLUMNSEQ order; the staging
                // column names play no part in the pairing.
                vTableCheckCol = csReportFlex.FillDataSetForReport(vDbToken, "Select cast(COLUMNSEQ as varchar(10)) as ColSeq, *  from IMPORTTRXDT Where TEMPID='" + strTempIdSql + "' Order by COLUMNSEQ ", "TBLCHECK");

                int intColCountTpl = vTableCheckCol.Rows.Count;

                System.Data.DataTable vTableCheckColFile = new System.Data.DataTable();
                // Only the column list of this result is used: its count for the check below, and
                // its names to address staging columns by position.
                vTableCheckColFile = csReportFlex.FillDataSetForReport(vDbToken, "Select top 1 * from " + strTempTable + " ", "TBLCHECKCOLFILE");

                int intColCountFile = vTableCheckColFile.Columns.Count;

                // Template and file must have the same number of columns. For example, 12 template
                // rows against a 13-column staging table logs the mismatch and returns, leaving
                // any later files of the loop unprocessed.
                if (intColCountFile != intColCountTpl)
                {
                    // Every error-log insert in this method has the same shape. It writes the file
                    // name, staging table name, user id and a message text with 'Select top 1' of
                    // literals into the per-user log copy.
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                + " 'Column count in File Import does`nt match with column count in template. Template ID : " + strTempIdSql + "' ");
                    message = "Column count in File Import does`nt match with column count in template. Template ID : " + tempid;
                    return message;
                }

                string strDatType = "";
                string strWSVal = "";
                string strEmp = "";
                int intInt = 0;
                double dblDbl = 0.0;
                // Start value for the date check. DlookUpDate2 returning this same 1899-12-31
                // value is treated below as a failed lookup.
                DateTime dtmDate = Convert.ToDateTime("1899-12-31");
                // Fragment accumulators are cleared for each file, so fragments built from one
                // file's columns are not carried into the next file's statements.
                strAdd = "";
                strFldNames = strFldValues = strUpdateEmp = strFldNames1 = strValFormat = strOAdd = strFldValuesOEmp = strOValFormat = "";
                strSpouseFldNames = strSpouseValFormat = strSpouseAdd = strEmg1FldNames = strEmg1ValFormat = strEmg1Add = strEmg2FldNames = strEmg2ValFormat = strEmg2Add = "";
                //Validate Column Data Type And Field Name
                for (int i = 0; i < intColCountFile; i++)
                {
                    // Template row paired by position with staging column i. The column-count
                    // check above guarantees that the template has a row for every staging column
                    // index used here.
                    DataRow row1 = vTableCheckCol.Rows[i];
                    blnEmpField = csReportFlex.CekFieldName("EMPLOYEE", row1["FIELDCODE"].ToString().TrimEnd());
                    if (blnEmpField == true)
                    {
                        // The returned type name selects both the validation lookup and the shape
                        // of the SQL fragment below. Only STRING, INTEGER, FLOAT and DATETIME are
                        // handled; any other value passes without a check and adds no fragment for
                        // the column.
                        strDatType = csReportFlex.GetDataType("EMPLOYEE", row1["FIELDCODE"].ToString().TrimEnd());
                        if (row1["FIELDCODE"].ToString().TrimEnd().ToUpper() == "EMP_NO")
                        {
                            // Remembers which staging column holds the employee number. The
                            // duplicate check, the new/existing split, and every insert filter and
                            // update join later use this column name as the key.
                            strEmp = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        DataTable vTableGetData = new DataTable();
                        // Reads the whole staging column as a probe. A null result is taken as
                        // unreadable data: it is logged and the import returns.
                        vTableGetData = csReportFlex.FillDataSetForReport(vDbToken, "Select [" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "] from  " + strTempTable, "TBLFILENAME");

                        if (vTableGetData == null)
                        {
                            blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                        + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                        + " 'Invalid data for column : " + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd().Replace("'", "''") + ".' ");
                            message = "Invalid data for column " + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                            return message;
                        }
                        if (strDatType == "STRING")
                        {
                            // The where clause limits the string lookup to the column's non-null
                            // values, so null cells do not take part in the check. The text "NOT
                            // PASSED" is the result the code treats as failure.
                            strWSVal = csReportFlex.DlookUpStr2(vDbToken, "["+ vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "]", strTempTable, 
                                "[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "] is not null ");

                            if (strWSVal == "NOT PASSED")
                            {
                                blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                            + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                            + " 'Invalid data for column : " + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd().Replace("'", "''") + ". Expected : String' ");
                                message = "Invalid data for column " + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + ". Expected : String ";
                                return message;
                            }
                        }
                        else if (strDatType == "INTEGER")
                        {
                            // Integer check over the column's non-null values. A return of
                            // -99999999 is treated as the failed result and is logged with
                            // "Expected : Integer".
                            intInt = csReportFlex.DlookUpInt2(vDbToken, "[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "]", strTempTable,
                                "[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "] is not null ");
                            if (intInt == -99999999)
                            {
                                blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                            + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                            + " 'Invalid data for column : " + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd().Replace("'", "''") + ". Expected : Integer' ");
                                message = "Invalid data for column " + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + ". Expected : Integer ";
                                return message;
                            }
                        }
                        else if (strDatType == "FLOAT")
                        {
                            // Float check over non-null values. A return of exactly 99999.99 is
                            // treated as the failed result.
                            dblDbl = csReportFlex.DlookUpDbl2(vDbToken, "[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "]", strTempTable,
                                "[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "] is not null ");
                            if (dblDbl == 99999.99)
                            {
                                blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                            + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                            + " 'Invalid data for column : " + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd().Replace("'", "''") + ". Expected : Float' ");
                                message = "Invalid data for column " + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + ". Expected : Float ";
                                return message;
                            }
                        }
                        else if (strDatType == "DATETIME")
                        {
                            // Date check over non-null values. A return equal to 1899-12-31 is
                            // treated as the failed result, the same value the local was set to
                            // above.
                            dtmDate = csReportFlex.DlookUpDate2(vDbToken, "[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "]", strTempTable,
                                "[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "] is not null ");
                            if (dtmDate == Convert.ToDateTime("1899-12-31"))
                            {
                                blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                            + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                            + " 'Invalid data for column : " + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd().Replace("'", "''") + ". Expected : Date' ");
                                message = "Invalid data for column " + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + ". Expected : Date ";
                                return message;
                            }
                        }

                        // Columns with ISCODE 'T' feed the CODE table before any employee
                        // statement is built. Each staging value not yet present in its category
                        // is inserted as an active code '1'. Its description comes from the
                        // staging column at index CDESCCOL, counted from zero, and its group code
                        // is copied from an existing row of the same category. CDESCCOL passes
                        // through Convert.ToInt16, so an empty or non-numeric value throws.
                        if (row1["ISCODE"].ToString().TrimEnd() == "T")
                        {
                            string strCDescCol = row1["CDESCCOL"].ToString().TrimEnd();
                            int intCDescCol = Convert.ToInt16(strCDescCol);
                            // New codes are found by concatenation: the trimmed value plus the
                            // trimmed category, for example value 'A1' in category 'DEPT' gives
                            // 'A1DEPT'. This is compared with the same concatenation over existing
                            // CODE rows. When no CODE row of that category exists yet, the
                            // group-code subquery gives null.
                            blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into CODE ( code , CATEGORY, [DESC], isactive, groupcode )  "
                                                                        + " Select [" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "],'" + row1["CODECAT"].ToString().TrimEnd() + "', [" + vTableCheckColFile.Columns[intCDescCol].ColumnName.ToString().TrimEnd() + "], '1', "
                                                                        + " (Select top 1 GroupCode from CODE where CATEGORY = '" + row1["CODECAT"].ToString().TrimEnd() + "' ) "
                                                                        + " from " + strTempTable
                                                                        + " Where RTRIM([" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd()
                                                                        + "])  + RTRIM('" + row1["CODECAT"].ToString().TrimEnd()
                                                                        + "') not in (Select RTRIM(Code) +  RTRIM(CATEGORY) from CODE ) ");
                            // A failed code insert returns at once, so neither this file nor any
                            // later one reaches the employee statements.
                            if (!blnTemp)
                            {
                                blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                            + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', '"
                                                                            + "Failed to auto generate code in Code Table.' ");
                                message = "Failed to auto generate code in Code Table.";
                                return message;
                            }
                        }

                        // String columns: intInt receives the Employee column length that is used
                        // to cut staging values. For example, a length of 10 turns 'ABCDEFGHIJKL'
                        // into 'ABCDEFGHIJ'.
                        if (strDatType == "STRING")
                        {
                            intInt = csReportFlex.GetFieldLength("EMPLOYEE", row1["FIELDCODE"].ToString().TrimEnd());
                            // Update fragment for one string field. A staging value that is null
                            // or blank after RTRIM keeps the current Employee value, so an import
                            // can fill or change a string field but not clear it. Otherwise the
                            // value is cut to the field length, with DEFAULTVALUE as the isnull
                            // fallback. The 'Employee.' prefix is later swapped for the temp table
                            // name for the rehearsal run.
                            strUpdateEmp = strUpdateEmp + "Employee.[" + row1["FIELDCODE"].ToString().TrimEnd() + "] = case when " +
                                " ( isnull ( RTRIM ( cast ( "
                                + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "] "
                                + " as nvarchar(3000))  ) ,'') = '' ) then Employee.[" + row1["FIELDCODE"].ToString().TrimEnd() + "] else "
                                + " isnull(SubString(cast("
                                + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "] "
                                + " as nvarchar(500)),1," + intInt.ToString().TrimEnd() + ") , '" + row1["DEFAULTVALUE"].ToString().TrimEnd() + "' ) "
                                + "  end  ";
                            // Field names are bracketed so that column names which are reserved
                            // words still parse. The separating commas are added after the type
                            // branches, not here.
                            strFldNames = strFldNames + "[" + row1["FIELDCODE"].ToString().TrimEnd() + "]";
                            // Insert value for a string field: cast to nvarchar(250), cut to the
                            // field length, and replaced by the quoted DEFAULTVALUE when the
                            // staging value is null.
                            strFldValues = strFldValues + "isnull(Substring(cast([" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "] as nvarchar(250)),1," + intInt.ToString().TrimEnd() + "),'" + row1["DEFAULTVALUE"].ToString().TrimEnd() + "') ";
                        }
                        else if (strDatType == "INTEGER")
                        {
                            // Integer update fragment: a null or 0 in the file keeps the stored
                            // value, so a zero cannot overwrite a non-zero field. For example,
                            // staging 0 over a stored 5 leaves 5, while staging 7 replaces it with
                            // 7.
                            strUpdateEmp = strUpdateEmp + "Employee.[" + row1["FIELDCODE"].ToString().TrimEnd() + "] = case when " +
                                " ( isnull ( cast ( "
                                + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "] "
                                + " as integer ) ,0) = 0 ) then Employee.[" + row1["FIELDCODE"].ToString().TrimEnd() + "] else "
                                + " isnull(" + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "], " + row1["DEFAULTVALUE"].ToString().TrimEnd() + " ) "
                                + "  end  ";
                            strFldNames = strFldNames + "[" + row1["FIELDCODE"].ToString().TrimEnd() + "]";
                            // An integer default goes in unquoted, as a numeric literal inside
                            // isnull. With no default, the raw staging column is inserted and a
                            // null stays null.
                            if (row1["DEFAULTVALUE"].ToString().TrimEnd() != "")
                            {
                                strFldValues = strFldValues + "isnull([" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "]," + row1["DEFAULTVALUE"].ToString().TrimEnd() + ") ";
                            }
                            else
                            {
                                strFldValues = strFldValues + "[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "]";
                            }
                        }
                        else if (strDatType == "FLOAT")
                        {
                            // Float update follows the integer rule: null or 0 keeps the stored
                            // value. For example, 0.0 in the file over a stored 1500.5 leaves
                            // 1500.5.
                            strUpdateEmp = strUpdateEmp + "Employee.[" + row1["FIELDCODE"].ToString().TrimEnd() + "] = case when " +
                                " ( isnull ( "
                                + " cast ( "
                                + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "] "
                                + " as Float) "
                                + " ,0) = 0 ) then Employee.[" + row1["FIELDCODE"].ToString().TrimEnd() + "] else "
                                + " isnull(" + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "], " + row1["DEFAULTVALUE"].ToString().TrimEnd() + " ) "
                                + "  end  ";
                            strFldNames = strFldNames + "[" + row1["FIELDCODE"].ToString().TrimEnd() + "]";
                            // As for integers, a non-empty float default is written as an unquoted
                            // numeric literal inside isnull.
                            if (row1["DEFAULTVALUE"].ToString().TrimEnd() != "")
                            {
                                strFldValues = strFldValues + "isnull([" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "]," + row1["DEFAULTVALUE"].ToString().TrimEnd() + ") ";
                            }
                            else
                            {
                                strFldValues = strFldValues + "[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "]";
                            }
                        }
                        else if (strDatType == "DATETIME")
                        {
                            // Date update fragment. The value is cast to nvarchar(30) only to test
                            // for blank; a null or blank keeps the stored date, and anything else
                            // is assigned from the staging column.
                            strUpdateEmp = strUpdateEmp + "Employee.[" + row1["FIELDCODE"].ToString().TrimEnd() + "] = case when " +
                                " ( isnull ( RTRIM ( cast ( "
                                + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "] "
                                + " as nvarchar(30))  ) ,'') = '' ) then Employee.[" + row1["FIELDCODE"].ToString().TrimEnd() + "] else "
                                + " isnull(" + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "], cast('" + row1["DEFAULTVALUE"].ToString().TrimEnd() + "' as DateTime) ) "
                                + "  end  ";
                            strFldNames = strFldNames + "[" + row1["FIELDCODE"].ToString().TrimEnd() + "]";
                            // A date default is passed as a quoted string cast to DateTime, so its
                            // text has to be in a form the server can convert.
                            if (row1["DEFAULTVALUE"].ToString().TrimEnd() != "")
                            {
                                strFldValues = strFldValues + "isnull([" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "],cast('" + row1["DEFAULTVALUE"].ToString().TrimEnd() + "' as DateTime)) ";
                            }
                            else
                            {
                                strFldValues = strFldValues + "[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "]";
                            }
                        }
                    }

                    if (blnEmpField == true)
                    {
                        // A separator is added after every Employee field except the staging
                        // table's last column. Columns that are not Employee fields add none. So
                        // when the last column belongs to an address group, the lists end in a
                        // trailing comma, for example '[A],[B],'. The Replace calls before
                        // execution remove it.
                        if (i != intColCountFile - 1)
                        {
                            strFldNames = strFldNames + ",";
                            strFldValues = strFldValues + ",";
                            strUpdateEmp = strUpdateEmp + ", ";
                        }
                    }
                    else
                    {
                        // Non-Employee columns: these exact, case-sensitive FIELDCODE matches
                        // record which staging column supplies each address or contact part. The
                        // address insert and update statements below use these names to match rows
                        // on those parts.
                        if (row1["FIELDCODE"].ToString().TrimEnd() == "LocalAddrBLOCKNO")
                        {
                            strLAddrBLOCKNO = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "LocalAddrSTREETNAME")
                        {
                            strLAddrSTREETNAME = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "LocalAddrLEVEL")
                        {
                            strLAddrLEVEL = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "LocalAddrUNIT")
                        {
                            strLAddrUNIT = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "LocalAddrBUILDING")
                        {
                            strLAddrBLDG = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "OverSeasAddrADDRESS1")
                        {
                            strOAddrADD1 = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "OverSeasAddrADDRESS2")
                        {
                            strOAddrADD2 = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "OverSeasAddrSTREETNAME")
                        {
                            strOAddrSTREETNAME = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "OverSeasAddrHOMENO")
                        {
                            strOAddrHOMENO = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "Emg1ContactName1")
                        {
                            strEmgName1 = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "Emg1ContactRelation")
                        {
                            strEmgRel1 = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "Emg1HOMENO")
                        {
                            strEmgNo1 = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "Emg1ADDRESS1")
                        {
                            strEmgAdd1 = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "Emg1ADDRESS2")
                        {
                            strEmgAdd1 = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "Emg1STREETNAME")
                        {
                            strEmgStreet1 = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "Emg2ContactName1")
                        {
                            strEmgName2 = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "Emg2ContactRelation")
                        {
                            strEmgRel2 = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "Emg2HOMENO")
                        {
                            strEmgNo2 = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "Emg2ADDRESS1")
                        {
                            strEmgAdd2a = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "Emg2ADDRESS2")
                        {
                            strEmgAdd2a = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd() == "Emg2STREETNAME")
                        {
                            strEmgStreet2 = vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd();
                        }

                        // Local address columns: removing the 'LocalAddr' prefix gives the
                        // Addresses column name, for example LocalAddrBLOCKNO gives BLOCKNO, whose
                        // length sizes the nvarchar casts. Contains is case-sensitive and the
                        // group tests run in this order, so a code matching several prefixes goes
                        // to the first group that matches.
                        if (row1["FIELDCODE"].ToString().TrimEnd().Contains("LocalAddr"))
                        {
                            strFldName = row1["FIELDCODE"].ToString().TrimEnd();
                            strFldName = strFldName.Replace("LocalAddr", "");
                            intInt = csReportFlex.GetFieldLength("Addresses", strFldName);
                            // Each address update fragment ends in 'end, ', so the assembled set
                            // list keeps a trailing comma. It is cleaned up when the AddressType
                            // assignment is appended.
                            strAdd = strAdd + "Addresses.[" + strFldName + "] = case when " +
                            " ( isnull ( RTRIM ( cast ( "
                            + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "] "
                            + " as nvarchar(" + intInt.ToString().TrimEnd() + "))  ) ,'') = '' ) then Addresses.[" + strFldName + "] else "
                            + " isnull(" + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "], cast('" + row1["DEFAULTVALUE"].ToString().TrimEnd() + "' as nvarchar(" + intInt.ToString().TrimEnd() + ")) ) "
                            + "  end, ";
                            // Names are appended with no separator, for example
                            // [BLOCKNO][STREETNAME]. The later Replace of '][' with '] , [' turns
                            // this into a proper column list.
                            strFldNames1 = strFldNames1 + "[" + strFldName + "]";
                            if (row1["DEFAULTVALUE"].ToString().TrimEnd() != "")
                            {
                                strValFormat = strValFormat + "isnull([" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "],cast('" + row1["DEFAULTVALUE"].ToString().TrimEnd() + "' as nvarchar(" + intInt.ToString().TrimEnd() + "))) ";
                            }
                            else
                            {
                                strValFormat = strValFormat + "[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "]";
                            }
                        }

                        else if (row1["FIELDCODE"].ToString().TrimEnd().Contains("OverseasAddr") || row1["FIELDCODE"].ToString().TrimEnd().Contains("OverSeasAddr"))
                        {
                            strFldName = row1["FIELDCODE"].ToString().TrimEnd();
                            strFldName = strFldName.Replace("OverseasAddr", "");
                            strFldName = strFldName.Replace("OverSeasAddr", "");
                            intInt = csReportFlex.GetFieldLength("Addresses", strFldName);
                            strOAdd = strOAdd + "Addresses.[" + strFldName + "] = case when " +
                            " ( isnull ( RTRIM ( cast ( "
                            + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "] "
                            + " as nvarchar(" + intInt.ToString().TrimEnd() + "))  ) ,'') = '' ) then Addresses.[" + strFldName + "] else "
                            + " isnull(" + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "], cast('" + row1["DEFAULTVALUE"].ToString().TrimEnd() + "' as nvarchar(" + intInt.ToString().TrimEnd() + ")) ) "
                            + "  end, ";
                            strFldValuesOEmp = strFldValuesOEmp + "[" + strFldName + "]";
                            if (row1["DEFAULTVALUE"].ToString().TrimEnd() != "")
                            {
                                strOValFormat = strOValFormat + "isnull([" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "],cast('" + row1["DEFAULTVALUE"].ToString().TrimEnd() + "' as nvarchar(" + intInt.ToString().TrimEnd() + "))) ";
                            }
                            else
                            {
                                strOValFormat = strOValFormat + "[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "]";

                            }
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd().Contains("SpouseAddr"))
                        {
                            strFldName = row1["FIELDCODE"].ToString().TrimEnd();
                            strFldName = strFldName.Replace("SpouseAddr", "");
                            intInt = csReportFlex.GetFieldLength("Addresses", strFldName);
                            strSpouseAdd = strSpouseAdd + "Addresses.[" + strFldName + "] = case when " +
                            " ( isnull ( RTRIM ( cast ( "
                            + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "] "
                            + " as nvarchar(" + intInt.ToString().TrimEnd() + "))  ) ,'') = '' ) then Addresses.[" + strFldName + "] else "
                            + " isnull(" + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "], cast('" + row1["DEFAULTVALUE"].ToString().TrimEnd() + "' as nvarchar(" + intInt.ToString().TrimEnd() + ")) ) "
                            + "  end, ";
                            strSpouseFldNames = strSpouseFldNames + "[" + strFldName + "]";
                            if (row1["DEFAULTVALUE"].ToString().TrimEnd() != "")
                            {
                                strSpouseValFormat = strSpouseValFormat + "isnull([" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "],cast('" + row1["DEFAULTVALUE"].ToString().TrimEnd() + "' as nvarchar(" + intInt.ToString().TrimEnd() + "))) ";
                            }
                            else
                            {
                                strSpouseValFormat = strSpouseValFormat + "[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "]";
                            }
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd().Contains("EMG1"))
                        {
                            strFldName = row1["FIELDCODE"].ToString().TrimEnd();
                            strFldName = strFldName.Replace("EMG1", "");
                            intInt = csReportFlex.GetFieldLength("Addresses", strFldName);
                            strEmg1Add = strEmg1Add + "Addresses.[" + strFldName + "] = case when " +
                            " ( isnull ( RTRIM ( cast ( "
                            + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "] "
                            + " as nvarchar(30))  ) ,'') = '' ) then Addresses.[" + strFldName + "] else "
                            + " isnull(" + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "], cast('" + row1["DEFAULTVALUE"].ToString().TrimEnd() + "' as nvarchar(" + intInt.ToString().TrimEnd() + ")) ) "
                            + "  end, ";
                            strEmg1FldNames = strEmg1FldNames + "[" + strFldName + "]";
                            if (row1["DEFAULTVALUE"].ToString().TrimEnd() != "")
                            {
                                strEmg1FldNames = strEmg1FldNames + "isnull([" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "],cast('" + row1["DEFAULTVALUE"].ToString().TrimEnd() + "' as nvarchar(50))) ";
                            }
                            else
                            {
                                strEmg1ValFormat = strEmg1ValFormat + "[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "]";
                            }
                        }
                        else if (row1["FIELDCODE"].ToString().TrimEnd().Contains("EMG2"))
                        {
                            // Second emergency-contact group, for FIELDCODEs containing upper-case
                            // 'EMG2'. The length used in the casts is the one found for the name
                            // with the prefix removed, since the second lookup replaces the first.
                            intInt = csReportFlex.GetFieldLength("Addresses", row1["FIELDCODE"].ToString().TrimEnd());
                            strFldName = row1["FIELDCODE"].ToString().TrimEnd();
                            strFldName = strFldName.Replace("EMG2", "");
                            intInt = csReportFlex.GetFieldLength("Addresses", strFldName);
                            strEmg2Add = strEmg2Add + "Addresses.[" + strFldName + "] = case when " +
                            " ( isnull ( RTRIM ( cast ( "
                            + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "] "
                            + " as nvarchar(30))  ) ,'') = '' ) then Addresses.[" + strFldName + "] else "
                            + " isnull(" + strTempTable + ".[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "], cast('" + row1["DEFAULTVALUE"].ToString().TrimEnd() + "' as nvarchar(" + intInt.ToString().TrimEnd() + ")) ) "
                            + "  end, ";
                            strEmg2FldNames = strEmg2FldNames + "[" + strFldName + "]";
                            if (row1["DEFAULTVALUE"].ToString().TrimEnd() != "")
                            {
                                strEmg2FldNames = strEmg2FldNames + "isnull([" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "],cast('" + row1["DEFAULTVALUE"].ToString().TrimEnd() + "' as nvarchar(" + intInt.ToString().TrimEnd() + "))) ";
                            }
                            else
                            {
                                strEmg2ValFormat = strEmg2ValFormat + "[" + vTableCheckColFile.Columns[i].ColumnName.ToString().TrimEnd() + "]";
                            }
                        }
                    }
                }
                //Check Duplicate Employee No

                System.Data.DataTable vTableEmpDup = new System.Data.DataTable();
                // Staging rows are grouped on the employee-number column, and every value seen
                // more than once is logged. For example, E001 on two rows gives one log row
                // 'Duplicate Employee No found : E001'. count() skips nulls, so rows without a
                // number do not appear here. All duplicates are logged, while the message keeps
                // only the last one.
                vTableEmpDup = csReportFlex.FillDataSetForReport(vDbToken, "Select  [" + strEmp + "] from " + strTempTable
                                                                        + " group by [" + strEmp + "] having count([" + strEmp + "]) > 1  ", "tblDuplicateEmp");
                foreach (DataRow rowDupEmp in vTableEmpDup.Rows)
                {
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                + " 'Duplicate Employee No found : " + rowDupEmp[strEmp].ToString().TrimEnd().Replace("'", "''") + "' ");
                    message = "Duplicate Employee No found : " + rowDupEmp[strEmp].ToString().TrimEnd();
                }
                // Any duplicate returns before the temp copies are built or any employee data is
                // written.
                if (vTableEmpDup.Rows.Count > 0)
                {
                    return message;
                }

              
                // Set only by a failed IC validation in the per-employee loops. After the
                // rehearsal loop it decides whether the live writes run. It is declared inside the
                // file loop, so each file starts with false.
                Boolean blnError = false;
                // Per-user names for the rehearsal copies of Employee and its related tables.
                // Statements run against these copies first, and of the problems found there only
                // IC validation errors stop the live writes.
                string strTempEmployee = "#tempEmployee_" + userid;
                string strTempCareer = "#tempCareer_" + userid;
                string strTempEmpMisc = "#tempEmpMisc_" + userid;
                string strTempEmpBank = "#tempEmpBank_" + userid;
                string strTempEmploymt = "#tempEmploymt_" + userid;
                string strTempCalendar = "#tempCalendar_" + userid;
                string strTempAddresses = "#tempAddresses_" + userid;
                // Drops ignore their results, so a table that does not exist yet does not matter.
                // Each copy is then rebuilt from the current live table with select-into, which
                // copies all of that table's rows.
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, "Drop table " + strTempEmployee + " ");
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, "Drop table " + strTempCareer + " ");
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, "Drop table " + strTempEmpMisc + " ");
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, "Drop table " + strTempEmploymt + " ");
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, "Drop table " + strTempEmpBank + " ");
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, "Drop table " + strTempCalendar + " ");
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, "Drop table " + strTempAddresses + " ");

                blnTemp = csReportFlex.UpdateQuery2(vDbToken, "Select * into " + strTempEmployee + " from employee ");
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, "Select * into " + strTempCareer + " from EMP_PROS ");
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, "Select * into " + strTempEmpMisc + " from EmpMisc ");
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, "Select * into " + strTempEmploymt + " from Employmt ");
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, "Select * into " + strTempEmpBank + " from Emp_Bnk ");
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, "Select * into " + strTempCalendar + " from EMP_CLD ");
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, "Select * into " + strTempAddresses + " from Addresses ");

                // Rehearsal insert of the staging rows whose trimmed employee number is not yet in
                // the temp Employee copy. The name and value lists were built together in the
                // column loop, so they line up position by position.
                string strCopyEmployee = " Insert into " + strTempEmployee + " ( " + strFldNames + " )  "
                                                               + " Select  " + strFldValues + " from  " + strTempTable + " Where RTRIM(" + strTempTable + ".[" + strEmp + "]) not in (Select RTRIM(EMP_NO) from " + strTempEmployee + " ) ";
                 
                // Rehearsal update. It matches on plain equality of Emp_No and the staging number,
                // without the RTRIM used in the insert filter. It runs after the insert, so it
                // also touches the rows just inserted.
                string strUpdateTempEmployee = " Update " + strTempEmployee + " Set " + strUpdateEmp + " from " + strTempTable
                                                                    + " Where " + strTempEmployee + ".Emp_No=" + strTempTable + ".[" + strEmp + "] ";
                string strCopyOAdd = "";
                string strCopyOAdd2 = "";
                string strUpdateTempOAdd = "";
                string strUpdateTempOAdd2 = "";

                string strCopyAdd = "";
                string strUpdateTempAdd = "";

                string strCopyAdd2 = "";
                string strUpdateTempAdd2 = "";

                string strCopySpouse = "";
                string strCopySpouse2 = "";
                string strUpdateTempSpouse = "";
                string strUpdateTempSpouse2 = "";

                string strCopyEmgCon = "";
                string strUpdateTempEmgCon = "";

                string strCopyEmgCon2 = "";
                string strUpdateTempEmgCon2 = "";

                string strCopyEmg2Con = "";
                string strCopyEmg2Con2 = "";
                string strUpdateTempEmg2Con = "";
                string strUpdateTempEmg2Con2 = "";

                // Local address insert, built only when at least one local address column was
                // mapped. The WHERE is a composite key: the trimmed employee number followed by
                // each trimmed address part, with space(0) appended for parts the template lacks
                // so the expression stays valid. The result is compared with the same
                // concatenation over existing Addresses rows.
                if (strFldNames1 != "")
                {
                    strCopyAdd = " Insert into " + strTempAddresses + " ( AddressType, " + strFldNames1 + " )  "
                                   + " Select '1', " + strValFormat + " from  " + strTempTable + " Where RTRIM(" + strTempTable + ".[" + strEmp + "]) ";
                    strCopyAdd2 = " Insert into Adresses ( AddressType, " + strFldNames1 + " )  "
                                   + " Select '1', " + strValFormat + " from  " + strTempTable + " Where RTRIM(" + strTempTable + ".[" + strEmp + "]) ";

                    // Worked example: employee E1 with block 12, street MAIN and no other parts
                    // gives 'E112MAIN'. The row is inserted only if no existing row gives
                    // 'E112MAIN' from its own EMP_NO, BLOCKNO, STREETNAME, LEVEL, UNIT and
                    // BUILDING.
                    if (strLAddrBLOCKNO != "")
                    {
                        strCopyAdd = strCopyAdd + " + RTRIM(isnull(" + strTempTable + ".[" + strLAddrBLOCKNO + "],space(0))) ";
                        strCopyAdd2 = strCopyAdd2 + " + RTRIM(isnull(" + strTempTable + ".[" + strLAddrBLOCKNO + "],space(0))) ";
                    }
                    else
                    {
                        strCopyAdd = strCopyAdd + " + space(0) ";
                        strCopyAdd2 = strCopyAdd2 + " + space(0) ";
                    }
                    if (strLAddrSTREETNAME != "")
                    {
                        strCopyAdd = strCopyAdd + " + RTRIM(isnull(" + strTempTable + ".[" + strLAddrSTREETNAME + "],space(0))) ";
                        strCopyAdd2 = strCopyAdd2 + " + RTRIM(isnull(" + strTempTable + ".[" + strLAddrSTREETNAME + "],space(0))) ";
                    }
                    else
                    {
                        strCopyAdd = strCopyAdd + " + space(0) ";
                        strCopyAdd2 = strCopyAdd2 + " + space(0) ";
                    }
                    if (strLAddrLEVEL != "")
                    {
                        strCopyAdd = strCopyAdd + " + RTRIM(isnull(" + strTempTable + ".[" + strLAddrLEVEL + "],space(0))) ";
                        strCopyAdd2 = strCopyAdd2 + " + RTRIM(isnull(" + strTempTable + ".[" + strLAddrLEVEL + "],space(0))) ";
                    }
                    else
                    {
                        strCopyAdd = strCopyAdd + " + space(0) ";
                        strCopyAdd2 = strCopyAdd2 + " + space(0) ";
                    }
                    if (strLAddrUNIT != "")
                    {
                        strCopyAdd = strCopyAdd + " + RTRIM(isnull(" + strTempTable + ".[" + strLAddrUNIT + "],space(0))) ";
                        strCopyAdd2 = strCopyAdd2 + " + RTRIM(isnull(" + strTempTable + ".[" + strLAddrUNIT + "],space(0))) ";
                    }
                    else
                    {
                        strCopyAdd = strCopyAdd + " + space(0) ";
                        strCopyAdd2 = strCopyAdd2 + " + space(0) ";
                    }
                    if (strLAddrBLDG != "")
                    {
                        strCopyAdd = strCopyAdd + " + RTRIM(isnull(" + strTempTable + ".[" + strLAddrBLDG + "],space(0))) ";
                        strCopyAdd2 = strCopyAdd2 + " + RTRIM(isnull(" + strTempTable + ".[" + strLAddrBLDG + "],space(0))) ";
                    }
                    else
                    {
                        strCopyAdd = strCopyAdd + " + space(0) ";
                        strCopyAdd2 = strCopyAdd2 + " + space(0) ";
                    }
                    if (strLAddrPostal != "")
                    {
                        strCopyAdd = strCopyAdd + " + RTRIM(isnull(" + strTempTable + ".[" + strLAddrPostal + "],space(0))) ";
                        strCopyAdd2 = strCopyAdd2 + " + RTRIM(isnull(" + strTempTable + ".[" + strLAddrPostal + "],space(0))) ";
                    }
                    else
                    {
                        strCopyAdd = strCopyAdd + " + space(0) ";
                        strCopyAdd2 = strCopyAdd2 + " + space(0) ";
                    }
                    // Existing-row side of the composite key. A staging row passes the NOT IN only
                    // when its concatenation differs from every existing one.
                    strCopyAdd = strCopyAdd + " not in (Select RTRIM(EMP_NO) + RTRIM(Isnull(BLOCKNO,space(0))) + RTRIM(isnull(STREETNAME,space(0))) + RTRIM(isnull(LEVEL,space(0))) + RTRIM(isnull(UNIT,space(0))) + RTRIM(isnull(BUILDING,space(0)))  from " + strTempAddresses + " ) ";
                    strCopyAdd2 = strCopyAdd2 + " not in (Select RTRIM(EMP_NO) + RTRIM(Isnull(BLOCKNO,space(0))) + RTRIM(isnull(STREETNAME,space(0))) + RTRIM(isnull(LEVEL,space(0))) + RTRIM(isnull(UNIT,space(0))) + RTRIM(isnull(BUILDING,space(0)))  from " + strTempAddresses + " ) ";
                    // Column names were appended without separators. This Replace turns
                    // '[BLOCKNO][STREETNAME]' into '[BLOCKNO] , [STREETNAME]', and it splits
                    // adjacent bracketed value columns in the select list the same way.
                    strCopyAdd = strCopyAdd.Replace("][", "] , [");
                    strCopyAdd2 = strCopyAdd.Replace("][", "] , [");
                }
                strUpdateTempAdd = "";
                strUpdateTempAdd2 = "";
                // Local address update, built when any local fragment exists. It joins on the
                // employee number and on each mapped address part, and sets AddressType '1'. For a
                // part the template lacks, the column is compared with itself, which holds for
                // every row, so only mapped parts narrow the match.
                if (strAdd != "")
                {
                    strUpdateTempAdd = " Update " + strTempAddresses + " Set " + strAdd + ", AddressType='1' from " + strTempTable
                                                    + " Where " + strTempAddresses + ".Emp_No=" + strTempTable + ".[" + strEmp + "]  ";
                    strUpdateTempAdd2 = " Update Addresses Set " + strAdd + ", AddressType='1' from " + strTempTable
                                                    + " Where Addresses.Emp_No=" + strTempTable + ".[" + strEmp + "]  ";

                    if (strLAddrBLOCKNO != "")
                    {
                        strUpdateTempAdd = strUpdateTempAdd + " and RTRIM(Isnull(" + strTempAddresses + ".BLOCKNO,space(0))) = RTRIM(isnull(" + strTempTable + ".[" + strLAddrBLOCKNO + "],space(0))) ";
                        strUpdateTempAdd2 = strUpdateTempAdd2 + " and RTRIM(Isnull(Addresses.BLOCKNO,space(0))) = RTRIM(isnull(" + strTempTable + ".[" + strLAddrBLOCKNO + "],space(0))) ";
                    }
                    else
                    {
                        strUpdateTempAdd = strUpdateTempAdd + " and RTRIM(Isnull(" + strTempAddresses + ".BLOCKNO,space(0))) = RTRIM(Isnull(" + strTempAddresses + ".BLOCKNO,space(0))) ";
                        strUpdateTempAdd2 = strUpdateTempAdd2 + " and RTRIM(Isnull(Addresses.BLOCKNO,space(0))) = RTRIM(Isnull(Addresses.BLOCKNO,space(0))) ";
                    }
                    if (strLAddrSTREETNAME != "")
                    {
                        strUpdateTempAdd = strUpdateTempAdd + " and RTRIM(isnull(" + strTempAddresses + ".STREETNAME,space(0))) = RTRIM(isnull(" + strTempTable + ".[" + strLAddrSTREETNAME + "],space(0))) ";
                        strUpdateTempAdd2 = strUpdateTempAdd2 + " and RTRIM(isnull(Addresses.STREETNAME,space(0))) = RTRIM(isnull(" + strTempTable + ".[" + strLAddrSTREETNAME + "],space(0))) ";
                    }
                    else
                    {
                        strUpdateTempAdd = strUpdateTempAdd + " and RTRIM(isnull(" + strTempAddresses + ".STREETNAME,space(0))) = RTRIM(isnull(" + strTempAddresses + ".STREETNAME,space(0))) ";
                        strUpdateTempAdd2 = strUpdateTempAdd2 + " and RTRIM(isnull(Addresses.STREETNAME,space(0))) = RTRIM(isnull(Addresses.STREETNAME,space(0))) ";
                    }
                    if (strLAddrLEVEL != "")
                    {
                        strUpdateTempAdd = strUpdateTempAdd + " and RTRIM(isnull(" + strTempAddresses + ".LEVEL,space(0))) = RTRIM(isnull(" + strTempTable + ".[" + strLAddrLEVEL + "],space(0))) ";
                        strUpdateTempAdd2 = strUpdateTempAdd2 + " and RTRIM(isnull(Addresses.LEVEL,space(0))) = RTRIM(isnull(" + strTempTable + ".[" + strLAddrLEVEL + "],space(0))) ";
                    }
                    else
                    {
                        strUpdateTempAdd = strUpdateTempAdd + " and RTRIM(isnull(" + strTempAddresses + ".LEVEL,space(0))) = RTRIM(isnull(" + strTempAddresses + ".LEVEL,space(0))) ";
                        strUpdateTempAdd2 = strUpdateTempAdd2 + " and RTRIM(isnull(Addresses.LEVEL,space(0))) = RTRIM(isnull(Addresses.LEVEL,space(0)))  ";
                    }
                    if (strLAddrUNIT != "")
                    {
                        strUpdateTempAdd = strUpdateTempAdd + " and RTRIM(isnull(" + strTempAddresses + ".UNIT,space(0))) = RTRIM(isnull(" + strTempTable + ".[" + strLAddrUNIT + "],space(0))) ";
                        strUpdateTempAdd2 = strUpdateTempAdd2 + " and RTRIM(isnull(Addresses.UNIT,space(0))) = RTRIM(isnull(" + strTempTable + ".[" + strLAddrUNIT + "],space(0))) ";
                    }
                    else
                    {
                        strUpdateTempAdd = strUpdateTempAdd + " and RTRIM(isnull(" + strTempAddresses + ".UNIT,space(0))) = RTRIM(isnull(" + strTempAddresses + ".UNIT,space(0))) ";

                        strUpdateTempAdd2 = strUpdateTempAdd2 + " and RTRIM(isnull(Addresses.UNIT,space(0))) =  RTRIM(isnull(Addresses.UNIT,space(0))) ";
                    }
                    if (strLAddrBLDG != "")
                    {
                        strUpdateTempAdd = strUpdateTempAdd + " and RTRIM(isnull(" + strTempAddresses + ".BUILDING,space(0))) = RTRIM(isnull(" + strTempTable + ".[" + strLAddrBLDG + "],space(0))) ";
                        strUpdateTempAdd2 = strUpdateTempAdd2 + " and RTRIM(isnull(Addresses.BUILDING,space(0))) = RTRIM(isnull(" + strTempTable + ".[" + strLAddrBLDG + "],space(0))) ";
                    }
                    else
                    {
                        strUpdateTempAdd = strUpdateTempAdd + " and RTRIM(isnull(" + strTempAddresses + ".BUILDING,space(0))) = RTRIM(isnull(" + strTempAddresses + ".BUILDING,space(0))) ";
                        strUpdateTempAdd2 = strUpdateTempAdd2 + " and RTRIM(isnull(Addresses.BUILDING,space(0))) = RTRIM(isnull(Addresses.BUILDING,space(0))) ";
                    }
                    if (strLAddrPostal != "")
                    {
                        strUpdateTempAdd = strUpdateTempAdd + " and RTRIM(isnull(" + strTempAddresses + ".Postal,space(0))) = RTRIM(isnull(" + strTempTable + ".[" + strLAddrPostal + "],space(0))) ";
                        strUpdateTempAdd2 = strUpdateTempAdd2 + " and RTRIM(isnull(Addresses.BUILDING,space(0))) = RTRIM(isnull(" + strTempTable + ".[" + strLAddrPostal + "],space(0))) ";
                    }
                    else
                    {
                        strUpdateTempAdd = strUpdateTempAdd + " and RTRIM(isnull(" + strTempAddresses + ".Postal,space(0))) = RTRIM(isnull(" + strTempAddresses + ".Postal,space(0))) ";
                        strUpdateTempAdd2 = strUpdateTempAdd2 + " and RTRIM(isnull(Addresses.POSTAL,space(0))) = RTRIM(isnull(Addresses.POSTAL,space(0))) ";
                    }

                    // strAdd ends in 'end, ' and is followed by ', AddressType', which gives 'end,
                    // , AddressType'. This Replace turns it into 'end,  AddressType' so the set
                    // list parses.
                    strUpdateTempAdd = strUpdateTempAdd.Replace(", ,", ", ");
                    strUpdateTempAdd2 = strUpdateTempAdd2.Replace(",  ,", ", ");
                }                
                strCopyOAdd = "";
                strCopyOAdd2 = "";
                // Overseas address insert with AddressType '2'. It uses a composite key of
                // employee number, Address1, Address2, street name and home number, built the same
                // way as for the local insert.
                if (strFldValuesOEmp != "")
                {
                    strCopyOAdd = " Insert into " + strTempAddresses + " ( AddressType, " + strFldValuesOEmp + " )  "
                                   + " Select '2', " + strOValFormat + " from  " + strTempTable + " Where RTRIM(isnull(" + strTempTable + ".[" + strEmp + "],space(0))) ";
                    strCopyOAdd2 = " Insert into Addresses ( AddressType, " + strFldValuesOEmp + " )  "
                                   + " Select '2', " + strOValFormat + " from  " + strTempTable + " Where RTRIM(" + strTempTable + ".[" + strEmp + "]) ";
                    if (strOAddrADD1 != "")
                    {
                        strCopyOAdd = strCopyOAdd + " + RTRIM(isnull(" + strTempTable + ".[" + strOAddrADD1 + "],space(0))) ";
                        strCopyOAdd2 = strCopyOAdd2 + " + RTRIM(isnull(" + strTempTable + ".[" + strOAddrADD1 + "],space(0))) ";
                    }
                    else
                    {
                        strCopyOAdd = strCopyOAdd + " + space(0) ";
                        strCopyOAdd2 = strCopyOAdd2 + " + space(0) ";
                    }
                    if (strOAddrADD2 != "")
                    {
                        strCopyOAdd = strCopyOAdd + " + RTRIM(isnull(" + strTempTable + ".[" + strOAddrADD2 + "],space(0))) ";
                        strCopyOAdd2 = strCopyOAdd2 + " + RTRIM(isnull(" + strTempTable + ".[" + strOAddrADD2 + "],space(0))) ";
                    }
                    else
                    {
                        strCopyOAdd = strCopyOAdd + " + space(0) ";
                        strCopyOAdd2 = strCopyOAdd2 + " + space(0) ";
                    }
                    if (strOAddrSTREETNAME != "")
                    {
                        strCopyOAdd = strCopyOAdd + " + RTRIM(isnull(" + strTempTable + ".[" + strOAddrSTREETNAME + "],space(0))) ";
                        strCopyOAdd2 = strCopyOAdd2 + " + RTRIM(isnull(" + strTempTable + ".[" + strOAddrSTREETNAME + "],space(0))) ";
                    }
                    else
                    {
                        strCopyOAdd = strCopyOAdd + " + space(0) ";
                        strCopyOAdd2 = strCopyOAdd2 + " + space(0) ";
                    }
                    if (strOAddrHOMENO != "")
                    {
                        strCopyOAdd = strCopyOAdd + " + RTRIM(isnull(" + strTempTable + ".[" + strOAddrHOMENO + "],space(0))) ";
                        strCopyOAdd2 = strCopyOAdd2 + " + RTRIM(isnull(" + strTempTable + ".[" + strOAddrHOMENO + "],space(0))) ";
                    }
                    else
                    {
                        strCopyOAdd = strCopyOAdd + " + space(0) ";
                        strCopyOAdd2 = strCopyOAdd2 + " + space(0) ";
                    }

                    strCopyOAdd = strCopyOAdd + " not in (Select RTRIM(EMP_NO) + RTRIM(isnull(Address1,space(0)))  + RTRIM(isnull(Address2,space(0)))  + RTRIM(isnull(STREETNAME,space(0))) + RTRIM(isnull(HomeNo,space(0))) from " + strTempAddresses + " ) ";
                    strCopyOAdd2 = strCopyOAdd2 + " not in (Select RTRIM(EMP_NO) + RTRIM(isnull(Address1,space(0)))  + RTRIM(isnull(Address2,space(0)))  + RTRIM(isnull(STREETNAME,space(0))) + RTRIM(isnull(HomeNo,space(0))) from " + strTempAddresses + " ) ";

                    strCopyOAdd = strCopyOAdd.Replace("][", "] , [");
                    strCopyOAdd2 = strCopyOAdd2.Replace("][", "] , [");
                }
                strUpdateTempOAdd = "";
                strUpdateTempOAdd2 = "";
                // Overseas address update: it joins on the employee number plus the mapped
                // overseas parts and sets AddressType '2' on the matched rows.
                if (strOAdd != "")
                {
                    strUpdateTempOAdd = " Update " + strTempAddresses + " Set " + strOAdd + ", AddressType='2' from " + strTempTable
                                                    + " Where " + strTempAddresses + ".Emp_No=" + strTempTable + ".[" + strEmp + "] ";


                    if (strOAddrADD1 != "")
                    {
                        strUpdateTempOAdd = strUpdateTempOAdd + " and  RTRIM(Isnull(" + strTempAddresses + ".Address1,space(0))) = RTrim(Isnull(" + strTempTable + ".[" + strOAddrADD1 + "],space(0))) ";
                        strUpdateTempOAdd2 = strUpdateTempOAdd2 + " and  RTRIM(Isnull(Addresses.Address1,space(0))) = RTrim(Isnull(" + strTempTable + ".[" + strOAddrADD1 + "],space(0))) ";
                    }
                    else
                    {
                        strUpdateTempOAdd = strUpdateTempOAdd + " and  RTRIM(Isnull(" + strTempAddresses + ".Address1,space(0))) = RTRIM(Isnull(" + strTempAddresses + ".Address1,space(0))) ";
                        strUpdateTempOAdd2 = strUpdateTempOAdd2 + " and  RTRIM(Isnull(Addresses.Address1,space(0))) = RTRIM(Isnull(Addresses.Address1,space(0)))  ";                        
                    }
                    if (strOAddrADD2 != "")
                    {
                        strUpdateTempOAdd = strUpdateTempOAdd + " and  RTRIM(Isnull(" + strTempAddresses + ".Address2,space(0))) = RTrim(Isnull(" + strTempTable + ".[" + strOAddrADD2 + "],space(0))) ";
                        strUpdateTempOAdd2 = strUpdateTempOAdd2 + " and  RTRIM(Isnull(Addresses.Address2,space(0))) = RTrim(Isnull(" + strTempTable + ".[" + strOAddrADD1 + "],space(0))) ";
                    }
                    else
                    {
                        strUpdateTempOAdd = strUpdateTempOAdd + " and  RTRIM(Isnull(" + strTempAddresses + ".Address2,space(0))) = RTRIM(Isnull(" + strTempAddresses + ".Address2,space(0))) ";
                        strUpdateTempOAdd2 = strUpdateTempOAdd2 + " and  RTRIM(Isnull(Addresses.Address2,space(0))) = RTRIM(Isnull(Addresses.Address2,space(0)))  ";
                    }
                    if (strOAddrSTREETNAME != "")
                    {
                        strUpdateTempOAdd = strUpdateTempOAdd + " and  RTRIM(Isnull(" + strTempAddresses + ".StreetName,space(0))) = RTrim(Isnull(" + strTempTable + ".[" + strOAddrSTREETNAME + "],space(0))) ";
                        strUpdateTempOAdd2 = strUpdateTempOAdd2 + " and  RTRIM(Isnull(Addresses.StreetName,space(0))) = RTrim(Isnull(" + strTempTable + ".[" + strOAddrSTREETNAME + "],space(0))) ";
                    }
                    else
                    {
                        strUpdateTempOAdd = strUpdateTempOAdd + " and  RTRIM(Isnull(" + strTempAddresses + ".Address1,space(0))) = RTRIM(Isnull(" + strTempAddresses + ".Address2,space(0))) ";
                        strUpdateTempOAdd2 = strUpdateTempOAdd2 + " and  RTRIM(Isnull(Addresses.Address1,space(0))) = RTRIM(Isnull(Addresses.Address1,space(0)))  ";
                    }
                    if (strOAddrHOMENO != "")
                    {
                        strUpdateTempOAdd = strUpdateTempOAdd + " and  RTRIM(Isnull(" + strTempAddresses + ".HomeNo,space(0))) = RTrim(Isnull(" + strTempTable + ".[" + strOAddrHOMENO + "],space(0))) ";
                        strUpdateTempOAdd2 = strUpdateTempOAdd2 + " and  RTRIM(Isnull(Addresses.HomeNo,space(0))) = RTrim(Isnull(" + strTempTable + ".[" + strOAddrHOMENO + "],space(0))) ";
                    }
                    else
                    {
                        strUpdateTempOAdd = strUpdateTempOAdd + " and  RTRIM(Isnull(" + strTempAddresses + ".HomeNo,space(0))) = RTRIM(Isnull(" + strTempAddresses + ".HomeNo,space(0))) ";
                        strUpdateTempOAdd2 = strUpdateTempOAdd2 + " and  RTRIM(Isnull(Addresses.HomeNo,space(0))) = RTRIM(Isnull(Addresses.HomeNo,space(0)))  ";
                    }
                    // Removes the doubled comma left between the last set fragment and the
                    // AddressType assignment, as for local addresses.
                    strUpdateTempOAdd = strUpdateTempOAdd.Replace(", ,", ", ");
                    strUpdateTempOAdd2 = strUpdateTempOAdd2.Replace(",  ,", ", ");
                }

                strCopySpouse = "";
                strCopySpouse2 = "";
                // Spouse address insert with AddressType '3'. Its composite key adds SpouseName
                // before the address lines, street name and home number.
                if (strSpouseFldNames != "")
                {
                    strCopySpouse = " Insert into " + strTempAddresses + " ( AddressType, " + strSpouseFldNames + " )  "
                                   + " Select  '3', " + strSpouseValFormat + " from  " + strTempTable + " Where RTRIM(" + strTempTable + ".[" + strEmp + "]) ";
                    strCopySpouse2 = " Insert into Addresses ( AddressType, " + strSpouseFldNames + " )  "
                                   + " Select  '3', " + strSpouseValFormat + " from  " + strTempTable + " Where RTRIM(" + strTempTable + ".[" + strEmp + "]) ";
                    if (strSpouseName != "")
                    {
                        strCopySpouse = strCopySpouse + " + RTRIM(Isnull(" + strTempTable + ".[" + strSpouseName + "],space(0))) ";
                        strCopySpouse2 = strCopySpouse2 + " + RTRIM(Isnull(" + strTempTable + ".[" + strSpouseName + "],space(0))) ";
                    }
                    else
                    {
                        strCopySpouse = strCopySpouse + " + space(0) ";
                        strCopySpouse2 = strCopySpouse2 + " + space(0) ";
                    }
                    if (strSpouseAdd1 != "")
                    {
                        strCopySpouse = strCopySpouse + " + RTRIM(Isnull(" + strTempTable + ".[" + strSpouseAdd1 + "],space(0))) ";
                        strCopySpouse2 = strCopySpouse2 + " + RTRIM(Isnull(" + strTempTable + ".[" + strSpouseAdd1 + "],space(0))) ";
                    }
                    else
                    {
                        strCopySpouse = strCopySpouse + " + space(0) ";
                        strCopySpouse2 = strCopySpouse2 + " + space(0) ";
                    }
                    if (strSpouseAdd2 != "")
                    {
                        strCopySpouse = strCopySpouse + " + RTRIM(Isnull(" + strTempTable + ".[" + strSpouseAdd2 + "],space(0))) ";
                        strCopySpouse2 = strCopySpouse2 + " + RTRIM(Isnull(" + strTempTable + ".[" + strSpouseAdd2 + "],space(0))) ";
                    }
                    else
                    {
                        strCopySpouse = strCopySpouse + " + space(0) ";
                        strCopySpouse2 = strCopySpouse2 + " + space(0) ";
                    }
                    if (strSpouseStreet != "")
                    {
                        strCopySpouse = strCopySpouse + " + RTRIM(Isnull(" + strTempTable + ".[" + strSpouseStreet + "],space(0))) ";
                        strCopySpouse2 = strCopySpouse2 + " + RTRIM(Isnull(" + strTempTable + ".[" + strSpouseStreet + "],space(0))) ";
                    }
                    else
                    {
                        strCopySpouse = strCopySpouse + " + space(0) ";
                        strCopySpouse2 = strCopySpouse2 + " + space(0) ";
                    }
                    if (strSpouseHomeNo != "")
                    {
                        strCopySpouse = strCopySpouse + " + RTRIM(Isnull(" + strTempTable + ".[" + strSpouseHomeNo + "],space(0))) ";
                        strCopySpouse2 = strCopySpouse2 + " + RTRIM(Isnull(" + strTempTable + ".[" + strSpouseHomeNo + "],space(0))) ";
                    }
                    else
                    {
                        strCopySpouse = strCopySpouse + " + space(0) ";
                        strCopySpouse2 = strCopySpouse2 + " + space(0) ";
                    }
                    strCopySpouse = strCopySpouse + " not in (Select RTRIM(EMP_NO)  + RTRIM(isnull(SpouseName,space(0) ) ) +  RTRIM(isnull(Address1,space(0) ) ) + RTRIM(isnull(Address2,space(0) ) ) + RTRIM(isnull(StreetName,space(0) ) ) +  RTRIM(isnull(HomeNo,space(0) ) )  from " + strTempAddresses + " ) ";
                    strCopySpouse2 = strCopySpouse2 + " not in (Select RTRIM(EMP_NO)  + RTRIM(isnull(SpouseName,space(0) ) ) +  RTRIM(isnull(Address1,space(0) ) ) + RTRIM(isnull(Address2,space(0) ) ) + RTRIM(isnull(StreetName,space(0) ) ) +  RTRIM(isnull(HomeNo,space(0) ) )  from " + strTempAddresses + " ) ";
                    strCopySpouse = strCopySpouse.Replace("][", "] , [");
                    strCopySpouse2 = strCopySpouse2.Replace("][", "] , [");
                }
                strUpdateTempSpouse = "";
                strUpdateTempSpouse2 = "";
                // Spouse address update: it joins on the employee number plus spouse name and
                // address parts, and sets AddressType '3'.
                if (strSpouseAdd != "")
                {
                    strUpdateTempSpouse = " Update " + strTempAddresses + " Set " + strSpouseAdd + ", AddressType='3' from " + strTempTable
                                                    + " Where " + strTempAddresses + ".Emp_No=" + strTempTable + ".[" + strEmp + "] ";

                    if (strSpouseName != "")
                    {
                        strUpdateTempSpouse = strUpdateTempSpouse + "  and RTRIM(isnull(" + strTempAddresses + ".SpouseName,space(0))) = RTRIM(Isnull(" + strTempTable + ".[" + strSpouseName + "],space(0)))  ";
                        strUpdateTempSpouse2 = strUpdateTempSpouse2 + "  and RTRIM(isnull(Addresses.SpouseName,space(0))) = RTRIM(Isnull(" + strTempTable + ".[" + strSpouseName + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempSpouse = strUpdateTempSpouse + "  and RTRIM(isnull(" + strTempAddresses + ".SpouseName,space(0))) = RTRIM(isnull(" + strTempAddresses + ".SpouseName,space(0)))  ";
                        strUpdateTempSpouse2 = strUpdateTempSpouse2 + "  and RTRIM(isnull(Addresses.SpouseName,space(0))) = RTRIM(isnull(Addresses.SpouseName,space(0)))  ";
                    }
                    if (strSpouseAdd1 != "")
                    {
                        strUpdateTempSpouse = strUpdateTempSpouse + "  and RTRIM(isnull(" + strTempAddresses + ".Address1,space(0))) = RTRIM(Isnull(" + strTempTable + ".[" + strSpouseAdd1 + "],space(0)))  ";
                        strUpdateTempSpouse2 = strUpdateTempSpouse2 + "  and RTRIM(isnull(Addresses.Address1,space(0))) = RTRIM(Isnull(" + strTempTable + ".[" + strSpouseAdd1 + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempSpouse = strUpdateTempSpouse + "  and RTRIM(isnull(" + strTempAddresses + ".Address1,space(0))) = RTRIM(isnull(" + strTempAddresses + ".Address1,space(0)))  ";
                        strUpdateTempSpouse2 = strUpdateTempSpouse2 + "  and RTRIM(isnull(Addresses.Address1,space(0))) = RTRIM(isnull(Addresses.Address1,space(0)))  ";
                    }
                    if (strSpouseAdd2 != "")
                    {
                        strUpdateTempSpouse = strUpdateTempSpouse + "  and RTRIM(isnull(" + strTempAddresses + ".Address1,space(0))) = RTRIM(Isnull(" + strTempTable + ".[" + strSpouseAdd2 + "],space(0)))  ";
                        strUpdateTempSpouse2 = strUpdateTempSpouse2 + "  and RTRIM(isnull(Addresses.Address2,space(0))) = RTRIM(Isnull(" + strTempTable + ".[" + strSpouseAdd2 + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempSpouse = strUpdateTempSpouse + "  and RTRIM(isnull(" + strTempAddresses + ".Address1,space(0))) = RTRIM(isnull(" + strTempAddresses + ".Address2,space(0)))  ";
                        strUpdateTempSpouse2 = strUpdateTempSpouse2 + "  and RTRIM(isnull(Addresses.Address2,space(0))) = RTRIM(isnull(Addresses.Address2,space(0)))  ";
                    }
                    if (strSpouseStreet != "")
                    {
                        strUpdateTempSpouse = strUpdateTempSpouse + "  and RTRIM(isnull(" + strTempAddresses + ".StreetName,space(0))) = RTRIM(Isnull(" + strTempTable + ".[" + strSpouseStreet + "],space(0)))  ";
                        strUpdateTempSpouse2 = strUpdateTempSpouse2 + "  and RTRIM(isnull(Addresses.StreetName,space(0))) = RTRIM(Isnull(" + strTempTable + ".[" + strSpouseStreet + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempSpouse = strUpdateTempSpouse + "  and RTRIM(isnull(" + strTempAddresses + ".StreetName,space(0))) = RTRIM(isnull(" + strTempAddresses + ".StreetName,space(0)))  ";
                        strUpdateTempSpouse2 = strUpdateTempSpouse2 + "  and RTRIM(isnull(Addresses.StreetName,space(0))) = RTRIM(isnull(Addresses.StreetName,space(0)))  ";
                    }
                    if (strSpouseHomeNo != "")
                    {
                        strUpdateTempSpouse = strUpdateTempSpouse + "  and RTRIM(isnull(" + strTempAddresses + ".StreetName,space(0))) = RTRIM(Isnull(" + strTempTable + ".[" + strSpouseHomeNo + "],space(0)))  ";
                        strUpdateTempSpouse2 = strUpdateTempSpouse2 + "  and RTRIM(isnull(Addresses.HomeNo,space(0))) = RTRIM(Isnull(" + strTempTable + ".[" + strSpouseHomeNo + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempSpouse = strUpdateTempSpouse + "  and RTRIM(isnull(" + strTempAddresses + ".StreetName,space(0))) = RTRIM(isnull(" + strTempAddresses + ".HomeNo,space(0)))  ";
                        strUpdateTempSpouse2 = strUpdateTempSpouse2 + "  and RTRIM(isnull(Addresses.HomeNo,space(0))) = RTRIM(isnull(Addresses.HomeNo,space(0)))  ";
                    }
                    strUpdateTempSpouse = strUpdateTempSpouse.Replace(", ,", ", ");
                    strUpdateTempSpouse2 = strUpdateTempSpouse2.Replace(",  ,", ", ");
                }

                strCopyEmgCon = "";
                strCopyEmgCon2 = "";
                // First emergency-contact insert with AddressType '4'. Its key covers contact
                // name, relationship, both address lines, street name and home number, in that
                // order.
                if (strEmg1FldNames != "")
                {
                    strCopyEmgCon = " Insert into " + strTempAddresses + " ( AddressType, " + strEmg1FldNames + " )  "
                                   + " Select '4',  " + strEmg1ValFormat + " from  " + strTempTable + " Where RTRIM(" + strTempTable + ".[" + strEmp + "]) ";
                    strCopyEmgCon2 = " Insert into Addresses ( AddressType, " + strEmg1FldNames + " )  "
                                   + " Select '4',  " + strEmg1ValFormat + " from  " + strTempTable + " Where RTRIM(" + strTempTable + ".[" + strEmp + "]) ";

                    if (strEmgName1 != "")
                    {
                        strCopyEmgCon = strCopyEmgCon + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgName1 + "]space(0))) ";
                        strCopyEmgCon2 = strCopyEmgCon2 + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgName1 + "]space(0))) ";
                    }
                    else
                    {
                        strCopyEmgCon = strCopyEmgCon + " + space(0) ";
                        strCopyEmgCon2 = strCopyEmgCon2 + " + space(0) ";
                    }
                    if (strEmgRel1 != "")
                    {
                        strCopyEmgCon = strCopyEmgCon + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgRel1 + "]space(0))) ";
                        strCopyEmgCon2 = strCopyEmgCon2 + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgRel1 + "]space(0))) ";
                    }
                    else
                    {
                        strCopyEmgCon = strCopyEmgCon + " + space(0) ";
                        strCopyEmgCon2 = strCopyEmgCon2 + " + space(0) ";
                    }
                    if (strEmgAdd1 != "")
                    {
                        strCopyEmgCon = strCopyEmgCon + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgAdd1 + "]space(0))) ";
                        strCopyEmgCon2 = strCopyEmgCon2 + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgAdd1 + "]space(0))) ";
                    }
                    else
                    {
                        strCopyEmgCon = strCopyEmgCon + " + space(0) ";
                        strCopyEmgCon2 = strCopyEmgCon2 + " + space(0) ";
                    }
                    if (strEmgAdd2 != "")
                    {
                        strCopyEmgCon = strCopyEmgCon + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgAdd2 + "]space(0))) ";
                        strCopyEmgCon2 = strCopyEmgCon2 + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgAdd2 + "]space(0))) ";
                    }
                    else
                    {
                        strCopyEmgCon = strCopyEmgCon + " + space(0) ";
                        strCopyEmgCon2 = strCopyEmgCon2 + " + space(0) ";
                    }
                    if (strEmgStreet1 != "")
                    {
                        strCopyEmgCon = strCopyEmgCon + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgStreet1 + "]space(0))) ";
                        strCopyEmgCon2 = strCopyEmgCon2 + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgStreet1 + "]space(0))) ";
                    }
                    else
                    {
                        strCopyEmgCon = strCopyEmgCon + " + space(0) ";
                        strCopyEmgCon2 = strCopyEmgCon2 + " + space(0) ";
                    }
                    if (strEmgNo1 != "")
                    {
                        strCopyEmgCon = strCopyEmgCon + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgNo1 + "]space(0))) ";
                        strCopyEmgCon2 = strCopyEmgCon2 + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgNo1 + "]space(0))) ";
                    }
                    else
                    {
                        strCopyEmgCon = strCopyEmgCon + " + space(0) ";
                        strCopyEmgCon2 = strCopyEmgCon2 + " + space(0) ";
                    }
                    strCopyEmgCon = strCopyEmgCon + " not in (Select RTRIM(EMP_NO) + RTRIM(isnull(EmergencyContact,space(0))) + RTRIM(isnull(ContactRelationShip,space(0))) + RTRIM(isnull(Address1,space(0))) + RTRIM(isnull(Address2,space(0))) + RTRIM(isnull(StreetName,space(0))) + RTRIM(isnull(HomeNo,space(0)))      from " + strTempAddresses + " ) ";
                    strCopyEmgCon2 = strCopyEmgCon2 + " not in (Select RTRIM(EMP_NO) + RTRIM(isnull(EmergencyContact,space(0))) + RTRIM(isnull(ContactRelationShip,space(0))) + RTRIM(isnull(Address1,space(0))) + RTRIM(isnull(Address2,space(0))) + RTRIM(isnull(StreetName,space(0))) + RTRIM(isnull(HomeNo,space(0)))      from " + strTempAddresses + " ) ";
                    strCopyEmgCon = strCopyEmgCon.Replace("][", "] , [");
                    strCopyEmgCon2 = strCopyEmgCon2.Replace("][", "] , [");
                }
                strUpdateTempEmgCon = "";
                strUpdateTempEmgCon2 = "";
                // First emergency-contact update: it sets AddressType '4' on rows matched by
                // employee number and the mapped contact fields.
                if (strEmg1Add != "")
                {
                    strUpdateTempEmgCon = " Update " + strTempAddresses + " Set " + strEmg1Add + ", AddressType='4' from " + strTempTable
                                                    + " Where " + strTempAddresses + ".Emp_No=" + strTempTable + ".[" + strEmp + "] ";
                    strUpdateTempEmgCon2 = " Update " + strTempAddresses + " Set " + strEmg1Add + ", AddressType='4' from " + strTempTable
                                                    + " Where " + strTempAddresses + ".Emp_No=" + strTempTable + ".[" + strEmp + "] ";

                    if (strEmgName1 != "")
                    {
                        strUpdateTempEmgCon = strUpdateTempEmgCon + " and  RTRIM(isnull(" + strTempAddresses + ".EmergencyContact,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgName1 + "],space(0)))  ";
                        strUpdateTempEmgCon2 = strUpdateTempEmgCon2 + " and  RTRIM(isnull(Addresses.EmergencyContact,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgName1 + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempEmgCon = strUpdateTempEmgCon + " and  RTRIM(isnull(" + strTempAddresses + ".EmergencyContact,space(0))) = RTRIM(isnull(" + strTempAddresses + ".EmergencyContact,space(0))) ";
                        strUpdateTempEmgCon2 = strUpdateTempEmgCon2 + " and  RTRIM(isnull(Addresses.EmergencyContact,space(0))) = RTRIM(isnull(Addresses.EmergencyContact,space(0))) ";
                    }
                    if (strEmgRel1 != "")
                    {
                        strUpdateTempEmgCon = strUpdateTempEmgCon + " and  RTRIM(isnull(" + strTempAddresses + ".ContactRelationShip,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgRel1 + "],space(0)))  ";
                        strUpdateTempEmgCon2 = strUpdateTempEmgCon2 + " and  RTRIM(isnull(Addresses.ContactRelationShip,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgRel1 + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempEmgCon = strUpdateTempEmgCon + " and  RTRIM(isnull(" + strTempAddresses + ".ContactRelationShip,space(0))) = RTRIM(isnull(" + strTempAddresses + ".ContactRelationShip,space(0))) ";
                        strUpdateTempEmgCon2 = strUpdateTempEmgCon2 + " and  RTRIM(isnull(Addresses.ContactRelationShip,space(0))) =RTrim(isnull(Addresses.ContactRelationShip,space(0)))  ";
                    }
                    if (strEmgAdd1 != "")
                    {
                        strUpdateTempEmgCon = strUpdateTempEmgCon + " and  RTRIM(isnull(" + strTempAddresses + ".Address1,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgAdd1 + "],space(0)))  ";
                        strUpdateTempEmgCon2 = strUpdateTempEmgCon2 + " and  RTRIM(isnull(Addresses.Address1,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgAdd1 + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempEmgCon = strUpdateTempEmgCon + " and  RTRIM(isnull(" + strTempAddresses + ".Address1,space(0))) = RTRIM(isnull(" + strTempAddresses + ".Address1,space(0))) ";
                        strUpdateTempEmgCon2 = strUpdateTempEmgCon2 + " and  RTRIM(isnull(Addresses.Address1,space(0))) =RTrim(isnull(Addresses.Address1,space(0)))  ";
                    }
                    if (strEmgAdd2 != "")
                    {
                        strUpdateTempEmgCon = strUpdateTempEmgCon + " and  RTRIM(isnull(" + strTempAddresses + ".Address2,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgAdd2 + "],space(0)))  ";
                        strUpdateTempEmgCon2 = strUpdateTempEmgCon2 + " and  RTRIM(isnull(Addresses.Address2,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgAdd2 + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempEmgCon = strUpdateTempEmgCon + " and  RTRIM(isnull(" + strTempAddresses + ".Address2,space(0))) = RTRIM(isnull(" + strTempAddresses + ".Address2,space(0))) ";
                        strUpdateTempEmgCon2 = strUpdateTempEmgCon2 + " and  RTRIM(isnull(Addresses.Address2,space(0))) =RTrim(isnull(Addresses.Address2,space(0)))  ";
                    }
                    if (strEmgStreet1 != "")
                    {
                        strUpdateTempEmgCon = strUpdateTempEmgCon + " and  RTRIM(isnull(" + strTempAddresses + ".StreetName,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgStreet1 + "],space(0)))  ";
                        strUpdateTempEmgCon2 = strUpdateTempEmgCon2 + " and  RTRIM(isnull(Addresses.StreetName,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgStreet1 + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempEmgCon = strUpdateTempEmgCon + " and  RTRIM(isnull(" + strTempAddresses + ".StreetName,space(0))) = RTRIM(isnull(" + strTempAddresses + ".StreetName,space(0))) ";
                        strUpdateTempEmgCon2 = strUpdateTempEmgCon2 + " and  RTRIM(isnull(Addresses.StreetName,space(0))) = RTRIM(isnull(Addresses.StreetName,space(0)))  ";
                    }
                    if (strEmgNo1 != "")
                    {
                        strUpdateTempEmgCon = strUpdateTempEmgCon + " and  RTRIM(isnull(" + strTempAddresses + ".HomeNo,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgNo1 + "],space(0)))  ";
                        strUpdateTempEmgCon2 = strUpdateTempEmgCon2 + " and  RTRIM(isnull(" + strTempAddresses + ".HomeNo,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgNo1 + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempEmgCon = strUpdateTempEmgCon + " and  RTRIM(isnull(" + strTempAddresses + ".HomeNo,space(0))) = RTRIM(isnull(" + strTempAddresses + ".HomeNo,space(0))) ";
                        strUpdateTempEmgCon2 = strUpdateTempEmgCon2 + " and  RTRIM(isnull(" + strTempAddresses + ".StreetName,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgNo1 + "],space(0)))  ";
                    }
                    strUpdateTempEmgCon = strUpdateTempEmgCon.Replace(", ,", ", ");
                    strUpdateTempEmgCon2 = strUpdateTempEmgCon2.Replace(",  ,", ", ");
                }

                strCopyEmg2Con = "";
                strCopyEmg2Con2 = "";
                // Second emergency-contact insert with AddressType '5', built the same way as the
                // first contact's.
                if (strEmg2FldNames != "")
                {
                    strCopyEmg2Con = " Insert into " + strTempAddresses + " ( AddressType, " + strEmg2FldNames + " )  "
                                   + " Select '5',  " + strEmg2ValFormat + " from  " + strTempTable + " Where RTRIM(" + strTempTable + ".[" + strEmp + "]) ";
                    strCopyEmg2Con2 = " Insert into Addresses ( AddressType, " + strEmg2FldNames + " )  "
                                   + " Select '5',  " + strEmg2ValFormat + " from  " + strTempTable + " Where RTRIM(" + strTempTable + ".[" + strEmp + "]) ";
                    if (strEmgName2 != "")
                    {
                        strCopyEmg2Con = strCopyEmg2Con + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgName2 + "]space(0))) ";
                        strCopyEmg2Con2 = strCopyEmg2Con2 + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgName2 + "]space(0))) ";
                    }
                    else
                    {
                        strCopyEmg2Con = strCopyEmg2Con + " + space(0) ";
                        strCopyEmg2Con2 = strCopyEmg2Con2 + " + space(0) ";
                    }
                    if (strEmgRel2 != "")
                    {
                        strCopyEmg2Con = strCopyEmg2Con + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgRel2 + "]space(0))) ";
                        strCopyEmg2Con2 = strCopyEmg2Con2 + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgRel2 + "]space(0))) ";
                    }
                    else
                    {
                        strCopyEmg2Con = strCopyEmg2Con + " + space(0) ";
                        strCopyEmg2Con2 = strCopyEmg2Con2 + " + space(0) ";
                    }
                    if (strEmgAdd2a != "")
                    {
                        strCopyEmg2Con = strCopyEmg2Con + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgAdd2 + "]space(0))) ";
                        strCopyEmg2Con2 = strCopyEmg2Con2 + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgAdd2 + "]space(0))) ";
                    }
                    else
                    {
                        strCopyEmg2Con = strCopyEmg2Con + " + space(0) ";
                        strCopyEmg2Con2 = strCopyEmg2Con2 + " + space(0) ";
                    }
                    if (strEmgAdd2 != "")
                    {
                        strCopyEmg2Con = strCopyEmgCon + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgAdd2 + "]space(0))) ";
                        strCopyEmg2Con2 = strCopyEmgCon2 + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgAdd2 + "]space(0))) ";
                    }
                    else
                    {
                        strCopyEmg2Con = strCopyEmg2Con + " + space(0) ";
                        strCopyEmg2Con2 = strCopyEmg2Con2 + " + space(0) ";
                    }
                    if (strEmgStreet2 != "")
                    {
                        strCopyEmg2Con = strCopyEmg2Con + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgStreet2 + "]space(0))) ";
                        strCopyEmg2Con2 = strCopyEmg2Con2 + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgStreet2 + "]space(0))) ";
                    }
                    else
                    {
                        strCopyEmg2Con = strCopyEmg2Con + " + space(0) ";
                        strCopyEmg2Con2 = strCopyEmg2Con2 + " + space(0) ";
                    }
                    if (strEmgNo2 != "")
                    {
                        strCopyEmg2Con = strCopyEmg2Con + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgNo2 + "]space(0))) ";
                        strCopyEmg2Con2 = strCopyEmg2Con2 + " + RTRIM(isnull(" + strTempTable + ".[" + strEmgNo2 + "]space(0))) ";
                    }
                    else
                    {
                        strCopyEmg2Con = strCopyEmg2Con + " + space(0) ";
                        strCopyEmg2Con2 = strCopyEmg2Con2 + " + space(0) ";
                    }
                    strCopyEmg2Con = strCopyEmg2Con.Replace("][", "] , [");
                    strCopyEmg2Con2 = strCopyEmg2Con2.Replace("][", "] , [");
                }
                strUpdateTempEmg2Con = "";
                strUpdateTempEmg2Con2 = "";
                // Second emergency-contact update, setting AddressType '5' on rows matched by
                // employee number and the mapped contact fields.
                if (strEmg2Add != "")
                {
                    strUpdateTempEmg2Con = " Update " + strTempAddresses + " Set " + strEmg1Add + ", AddressType='5' from " + strTempTable
                                                    + " Where " + strTempAddresses + ".Emp_No=" + strTempTable + ".[" + strEmp + "] ";
                    strUpdateTempEmg2Con2 = " Update " + strTempAddresses + " Set " + strEmg1Add + ", AddressType='5' from " + strTempTable
                                                    + " Where Addresses.Emp_No=" + strTempTable + ".[" + strEmp + "] ";

                    if (strEmgName2 != "")
                    {
                        strUpdateTempEmg2Con = strUpdateTempEmg2Con + " and  RTRIM(isnull(" + strTempAddresses + ".EmergencyContact,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgName2 + "],space(0)))  ";
                        strUpdateTempEmg2Con2 = strUpdateTempEmg2Con2 + " and  RTRIM(isnull(Addresses.EmergencyContact,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgName2 + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempEmg2Con = strUpdateTempEmg2Con + " and  RTRIM(isnull(" + strTempAddresses + ".EmergencyContact,space(0))) = RTRIM(isnull(" + strTempAddresses + ".EmergencyContact,space(0))) ";
                        strUpdateTempEmg2Con2 = strUpdateTempEmg2Con2 + " and  RTRIM(isnull(Addresses.EmergencyContact,space(0))) = RTRIM(isnull(Addresses.EmergencyContact,space(0))) ";
                    }
                    if (strEmgRel2 != "")
                    {
                        strUpdateTempEmg2Con = strUpdateTempEmg2Con + " and  RTRIM(isnull(" + strTempAddresses + ".ContactRelationShip,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgRel1 + "],space(0)))  ";
                        strUpdateTempEmg2Con2 = strUpdateTempEmg2Con2 + " and  RTRIM(isnull(Addresses.ContactRelationShip,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgRel1 + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempEmg2Con = strUpdateTempEmg2Con + " and  RTRIM(isnull(" + strTempAddresses + ".ContactRelationShip,space(0))) = RTRIM(isnull(" + strTempAddresses + ".ContactRelationShip,space(0))) ";
                        strUpdateTempEmg2Con2 = strUpdateTempEmg2Con2 + " and  RTRIM(isnull(Addresses.ContactRelationShip,space(0))) =RTrim(isnull(Addresses.ContactRelationShip,space(0)))  ";
                    }
                    if (strEmgAdd2b != "")
                    {
                        strUpdateTempEmg2Con = strUpdateTempEmg2Con + " and  RTRIM(isnull(" + strTempAddresses + ".Address1,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgAdd2a + "],space(0)))  ";
                        strUpdateTempEmg2Con2 = strUpdateTempEmg2Con2 + " and  RTRIM(isnull(Addresses.Address1,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgAdd2a + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempEmg2Con = strUpdateTempEmg2Con + " and  RTRIM(isnull(" + strTempAddresses + ".Address1,space(0))) = RTRIM(isnull(" + strTempAddresses + ".Address1,space(0))) ";
                        strUpdateTempEmg2Con2 = strUpdateTempEmg2Con2 + " and  RTRIM(isnull(Addresses.Address1,space(0))) =RTrim(isnull(Addresses.Address1,space(0)))  ";
                    }
                    if (strEmgAdd2b != "")
                    {
                        strUpdateTempEmg2Con = strUpdateTempEmg2Con + " and  RTRIM(isnull(" + strTempAddresses + ".Address2,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgAdd2b + "],space(0)))  ";
                        strUpdateTempEmg2Con2 = strUpdateTempEmg2Con2 + " and  RTRIM(isnull(Addresses.Address2,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgAdd2b + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempEmg2Con = strUpdateTempEmg2Con + " and  RTRIM(isnull(" + strTempAddresses + ".Address2,space(0))) = RTRIM(isnull(" + strTempAddresses + ".Address2,space(0))) ";
                        strUpdateTempEmg2Con2 = strUpdateTempEmg2Con2 + " and  RTRIM(isnull(Addresses.Address2,space(0))) =RTrim(isnull(Addresses.Address2,space(0)))  ";
                    }
                    if (strEmgStreet2 != "")
                    {
                        strUpdateTempEmg2Con = strUpdateTempEmg2Con + " and  RTRIM(isnull(" + strTempAddresses + ".StreetName,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgStreet2 + "],space(0)))  ";
                        strUpdateTempEmg2Con2 = strUpdateTempEmg2Con2 + " and  RTRIM(isnull(Addresses.StreetName,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgStreet2 + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempEmg2Con = strUpdateTempEmg2Con + " and  RTRIM(isnull(" + strTempAddresses + ".StreetName,space(0))) = RTRIM(isnull(" + strTempAddresses + ".StreetName,space(0))) ";
                        strUpdateTempEmg2Con2 = strUpdateTempEmg2Con2 + " and  RTRIM(isnull(Addresses.StreetName,space(0))) = RTRIM(isnull(Addresses.StreetName,space(0)))  ";
                    }
                    if (strEmgNo2 != "")
                    {
                        strUpdateTempEmg2Con = strUpdateTempEmg2Con + " and  RTRIM(isnull(" + strTempAddresses + ".HomeNo,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgNo2 + "],space(0)))  ";
                        strUpdateTempEmg2Con2 = strUpdateTempEmg2Con2 + " and  RTRIM(isnull(" + strTempAddresses + ".HomeNo,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgNo2 + "],space(0)))  ";
                    }
                    else
                    {
                        strUpdateTempEmg2Con = strUpdateTempEmg2Con + " and  RTRIM(isnull(" + strTempAddresses + ".HomeNo,space(0))) = RTRIM(isnull(" + strTempAddresses + ".HomeNo,space(0))) ";
                        strUpdateTempEmg2Con2 = strUpdateTempEmg2Con2 + " and  RTRIM(isnull(" + strTempAddresses + ".StreetName,space(0))) =RTrim(isnull(" + strTempTable + ".[" + strEmgNo2 + "],space(0)))  ";
                    }
                    strUpdateTempEmg2Con = strUpdateTempEmg2Con.Replace(", ,", ", ");
                    strUpdateTempEmg2Con2 = strUpdateTempEmg2Con2.Replace(",  ,", ", ");
                }

                //Temp Employee
                strUpdateTempEmployee = strUpdateTempEmployee.Replace("Employee.", "" + strTempEmployee + ".");
                //Temp Add
                strUpdateTempAdd = strUpdateTempAdd.Replace("Addresses.", "" + strTempAddresses + ".");
                //Temp OAdd
                strUpdateTempOAdd =  strUpdateTempOAdd.Replace("Addresses.", "" + strTempAddresses + ".");
                //Temp Spouse
                strUpdateTempSpouse = strUpdateTempSpouse.Replace("Addresses.", "" + strTempAddresses + ".");
                //Temp Emg Con
                strUpdateTempEmgCon = strUpdateTempEmgCon.Replace("Addresses.", "" + strTempAddresses + ".");
                //Temp Emg Con2
                strUpdateTempEmg2Con = strUpdateTempEmg2Con.Replace("Addresses.", "" + strTempAddresses + ".");

                // Check If Emp No Already In Emp Or Not
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, "Drop table #tempempnew_" + userid + " ");
                // The new and existing number lists are dropped, with the results ignored, and
                // rebuilt for each file. Just before this, the 'Employee.' and 'Addresses.'
                // prefixes in the rehearsal updates were replaced with the temp table names. For
                // example, 'Employee.[NAME]' becomes '#tempEmployee_ADMIN.[NAME]'.
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, "Drop table #tempempexist_" + userid + " ");

                // Splits the staging employee numbers into new and existing by checking them
                // against the temp Employee copy. Both lists must be built before the rehearsal
                // insert below; afterwards every number would be found in the copy and the new
                // list would be empty. The live pass later reuses the new list to choose which
                // employees get default attribute rows.
                string strTempEmpNo = "Select [" + strEmp + "] as EmployeeNo into #tempempnew_" + userid + " from " + strTempTable + " Where RTRIM(" + strTempTable + ".[" + strEmp + "])  not in (Select RTRIM(EMP_NO) from " + strTempEmployee + " ) ";
                string strTempEmpNoExist = "Select [" + strEmp + "] as EmployeeNo into #tempempexist_" + userid + " from " + strTempTable + " Where RTRIM(" + strTempTable + ".[" + strEmp + "])  in (Select RTRIM(EMP_NO) from " + strTempEmployee + " ) ";

                blnTemp = csReportFlex.UpdateQuery2(vDbToken, strTempEmpNoExist);

                blnTemp = csReportFlex.UpdateQuery2(vDbToken, strTempEmpNo);
                // Removes the trailing comma left when the last staging column is not an Employee
                // field. For example, '( [A],[B], )' becomes '( [A],[B] ) ' and 'Select x,y, from'
                // becomes 'Select x,y from'.
                strCopyEmployee = strCopyEmployee.Replace(", )", " ) ");
                strCopyEmployee = strCopyEmployee.Replace(",  )", " ) ");
                strCopyEmployee = strCopyEmployee.Replace(", from ", " from ");
                // The update's set list ends with a comma before ' from ', giving ',  from '; this
                // Replace removes that comma.
                strUpdateTempEmployee = strUpdateTempEmployee.Replace(",  from ", " from ");
                // Rehearsal insert into the temp Employee copy. The statement it runs is the one
                // whose prefixes were already swapped.
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, strCopyEmployee);
                // Each rehearsal step follows the same pattern: on failure it writes a row to the
                // error-log copy and replaces the message, then goes on to the next step. These
                // failures do not by themselves stop the live writes.
                if (blnTemp == false)
                {
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                + " 'Failed to insert new Employee into Employee Table' ");
                    message = "Failed to insert new Employee into Employee Table.";
                }
                // Rehearsal update of the temp Employee copy with the file's non-blank values.
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, strUpdateTempEmployee);
                if (blnTemp == false)
                {
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                + " 'Failed to update existing employee record(s).' ");
                    message = "Failed to update existing employee record(s).";
                }
                
                // Address rehearsal: for the local, overseas and spouse groups in turn, new rows
                // are inserted first and matched rows updated afterwards. Each failure is logged
                // and replaces the message.
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, strCopyAdd);
                if (blnTemp == false)
                {
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                + " 'Failed to insert new local Address.' ");
                    message = "Failed to insert new local address.";

                }
                // Local address update against the temp Addresses copy.
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, strUpdateTempAdd);
                if (blnTemp == false)
                {
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                + " 'Failed to update existing local address record(s).' ");
                    message = "Failed to update existing local address record(s).";

                }
                // Overseas address insert, then its update, against the temp Addresses copy.
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, strCopyOAdd);
                if (blnTemp == false)
                {
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                + " 'Failed to insert new overseas Address.' ");
                    message = "Failed to insert new overseas address.";

                }
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, strUpdateTempOAdd);
                if (blnTemp == false)
                {
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                + " 'Failed to update existing overseas address record(s).' ");
                    message = "Failed to update existing overseas address record(s).";

                }
                // Spouse address insert, then its update, against the temp Addresses copy.
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, strCopySpouse);
                if (blnTemp == false)
                {
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                + " 'Failed to insert new overseas Address.' ");
                    message = "Failed to insert new overseas address.";

                }
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, strUpdateTempSpouse);
                if (blnTemp == false)
                {
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                + " 'Failed to update existing overseas address record(s).' ");
                    message = "Failed to update existing overseas address record(s).";

                }

                // Insert New Employee's Attributes
                System.Data.DataTable dtmNew = new System.Data.DataTable();
                string strSQLExistingEmp;
                // Rows of the temp Employee copy whose number is on the new list, that is, the
                // employees added by the rehearsal insert.
                strSQLExistingEmp = "Select * from " + strTempEmployee
                    + "  Where RTRIM(emp_no) in (Select RTRIM(EmployeeNo) from #tempempnew_" + userid + ") ";

                dtmNew = csReportFlex.FillDataSetForReport(vDbToken, strSQLExistingEmp, "TBLNEWEMP");

                // From here on, the label gains one '|' for each employee handled, in both the
                // rehearsal and live loops and across all files, until it is cleared on exit.
                lblProgress.Visible = true;

                foreach (DataRow rowEmp in dtmNew.Rows)
                {
                    lblProgress.Text = lblProgress.Text + "|";
                    // Quotes in the employee number are doubled for the SQL literals below. The
                    // unescaped number is the one passed to ValidateIC.
                    string strEmpNoSql = rowEmp["EMP_NO"].ToString().TrimEnd().Replace("'", "''");
                    if (rowEmp["NEW_IC"].ToString().TrimEnd() != "")
                    {
                        // A non-empty NEW_IC is checked by ValidateIC, with "Y" passed here and
                        // "N" in the live loop. A "NOT PASSED" result only sets blnError, and this
                        // employee's default rows are still written to the copies.
                        string strValid = ValidateIC(rowEmp["NEW_IC"].ToString().TrimEnd(), strImpErrLog, row["IMPFILENAME"].ToString().TrimEnd(), strTempTable,
                                rowEmp["EMP_NO"].ToString().TrimEnd(), userid, "Y");
                        if (strValid == "NOT PASSED")
                        {
                            blnError = true;
                        }
                    }


                    // Default employment row for the new employee, made of fixed values: ownership
                    // and shift flags 'F', 'N' flags, 'NONE' for the grade fields, IS_DELETE 0 and
                    // status 'AC'.
                    strSQLExistingEmp = " Insert into " + strTempEmploymt + " (EMP_NO,  OWNERSHIP, SHIFT_WORKER, FESTIVAL_ADVANCE,RESTRAINT,SUBTOCCP,JOBLEVEL,SERVICE_GRADE,UNIT, IS_DELETE , EMPLOYMENT_STATUS )  "
                           + " Select top 1 '" + strEmpNoSql + "'  ,   'F',       'F',          'N',             'N', 'NONE', 'NONE', 'NONE', 'NONE' , 0 , 'AC' ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);

                    // Default miscellaneous row with IR21 0 and demerit indicator 'N'.
                    strSQLExistingEmp = " Insert into " + strTempEmpMisc + " (EMP_NO, IR21, DEMERIT_INDICATOR)  "
                           + " Select top 1 '" + strEmpNoSql + "', 0 , 'N' ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);

                    // Two default bank rows are added for each new employee, CASH here and CHEQ
                    // next. Each has branch '000', multi-currency flag 'F', and zero amount and
                    // percentage.
                    strSQLExistingEmp = " Insert into " + strTempEmpBank + " (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, MULTI_CURR_FLAG, IS_DELETE, AMOUNT, PERCENT_)  "
                           + " Select top 1 '" + strEmpNoSql + "', 'CASH','000','CASH','F','0', 0, 0  ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);
                
                    strSQLExistingEmp = " Insert into " + strTempEmpBank + " (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, MULTI_CURR_FLAG, IS_DELETE, AMOUNT, PERCENT_)  "
                           + " Select top 1 '" + strEmpNoSql + "', 'CHEQ', '000','CHEQ','F','0', 0, 0  ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);

                    // Sets FCURR_CODE to 'SGD' on every row of the copy that has none. With no
                    // WHERE it runs again for each new employee, but it changes nothing after the
                    // first time.
                    strSQLExistingEmp ="Update " + strTempEmployee + " set FCURR_CODE = case when (Isnull(FCURR_CODE,'') = '') then  'SGD' else FCURR_CODE end ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);

                    // For this employee, only when NATIONAL_CODE is 'SING', RFUND_CODE1 is derived
                    // from Race_Code by the fixed CASE below; any other race code gives 'NONE'.
                    // Employees with other national codes keep their value.
                    strSQLExistingEmp = " Update " + strTempEmployee + " set RFUND_CODE1 = case when isnull(Race_Code,'') = 'CHIN' then 'CDAC' " +
								" when isnull(Race_Code,'') = 'MALA' then 'MOSQ' " +
								" when isnull(Race_Code,'') = 'INDI' then 'SINDA' " +
								" when isnull(Race_Code,'') = 'EURA' then 'EUCF' " +
								" else 'NONE' " +
								" end " +
								" Where isnull(NATIONAL_CODE,'')='SING' and EMP_NO='" + strEmpNoSql + "' ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);

                    // The year for the pay-group lookup is the period's first four characters. For
                    // period 202403, the query looks for a PAYGROUPMASTER row with Year 2024 that
                    // starts on 20240101 and ends on 20241231.
                    strSQLExistingEmp=" Update " + strTempEmployee + " set PAY_GROUP = case when isnull(PAY_GROUP,'') = '' then " +
                    " (Select top 1 PAYGROUP from PAYGROUPMASTER Where Year='" + period.Substring(0, 4) + "' " +
                    " and startdate=cast('" + period.Substring(0, 4) + "0101' as datetime) " +
                    " and enddate=cast('" + period.Substring(0, 4) + "1231' as datetime) ) end " +
                    " Where  EMP_NO='" + strEmpNoSql + "' ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);

                    // Fills the day-rate and no-pay formula codes and the working-time figures
                    // from the PAYGROUPMASTER row of the employee's pay group and the period year.
                    // Values that are already non-blank or non-zero are kept.
                    strSQLExistingEmp = " Update " + strTempEmployee + " set DAYRATE_FMLR_CODE = (Select top 1  " +
							" case when isnull(DAYRATE_FMLR_CODE,'') = '' then DAILYRATEFORMULA else  DAYRATE_FMLR_CODE end " +
							" from PAYGROUPMASTER where PAYGROUP=PAY_GROUP and Year='" + period.Substring(0, 4) + "' ) , " +

							" NPLRATE_FMLR_CODE = (Select top 1 " +
							" case when isnull(NPLRATE_FMLR_CODE,'') = '' then NPLFORMULA else NPLRATE_FMLR_CODE end " +
							" from PAYGROUPMASTER where PAYGROUP=PAY_GROUP and Year='" + period.Substring(0, 4) + "' ) , " +

							" HRS_WORK_PERYEAR  = (Select top 1 " +
							" case when isnull(HRS_WORK_PERYEAR,0) = 0 then HOURWORKPERYEAR else HRS_WORK_PERYEAR end " +
							" from PAYGROUPMASTER where PAYGROUP=PAY_GROUP and Year='" + period.Substring(0, 4) + "' ) , " +

							" DAY_WORK_PERWEEK  = (Select top 1 " +
							" case when isnull(DAY_WORK_PERWEEK,0) = 0 then DAYWORKPERWEEK else DAY_WORK_PERWEEK end " +
							" from PAYGROUPMASTER where PAYGROUP=PAY_GROUP and Year='" + period.Substring(0, 4) + "' ) " +   

							" Where EMP_NO='" + strEmpNoSql + "' ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);

                    string strPayGroup = csReportFlex.DlookUpStr(vDbToken,
                        "PAY_GROUP", "EMPLOYEE", "EMP_NO='" + strEmpNoSql + "' ");

                    DateTime tmpDateFrom = Convert.ToDateTime(period.Substring(0, 4) + "-01-01");
                    DateTime tmpDateTo = Convert.ToDateTime(period.Substring(0, 4) + "-12-31");

                    //Create Career
                    string strHDate = rowEmp["Hired_Date"].ToString().TrimEnd();
                    // Career start date: a blank Hired_Date gives today's date, otherwise the hire
                    // date is used. Both are formatted as yyyyMMdd; for example, 15 March 2021
                    // becomes '20210315'.
                    if (strHDate == "")
                    {
                        strHDate = DateTime.Now.ToString("yyyyMMdd").TrimEnd();
                    }
                    else
                    {
                        strHDate = Convert.ToDateTime(rowEmp["Hired_Date"]).ToString("yyyyMMdd").TrimEnd();
                    }

                    // Joining career row with code 'FJOIN'. The hire date serves as progression
                    // and effective date, the review dates are fixed at 01/01/1900, the percentage
                    // is 100 and the salary scale 'NONE'. A failure is logged and replaces the
                    // message.
                    strSQLExistingEmp = " Insert into " + strTempCareer + " (Code,PROGRESSION_DATE,PAY_EFFECTIVE_DATE,INCRE_REVIEW_DATE,NEXT_INCR_DATE,PERCENTAMT,SALARY_SCALE,EMP_NO,IS_DELETE)  "
                           + " Select 'FJOIN', '" + strHDate + "', '" + strHDate + "', '01/01/1900', '01/01/1900', 100, 'NONE', '" + strEmpNoSql + "', 0 ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);
                    if (blnTemp == false)
                    {
                        blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                        + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                        + " 'Failed to insert into career for employee : " + strEmpNoSql + "' ");
                        message = "Failed to insert into career for employee : " + rowEmp["Emp_No"].ToString().TrimEnd();

                    }

                }
                // Only IC validation errors from the rehearsal loop stop the import here.
                // Rehearsal SQL failures were logged but still let the live writes run. Returning
                // here also leaves any later files unprocessed.
                if ( blnError == true )
                {
                    message = "Error found during import process.";
                    lblProgress.Text = "";
                    lblProgress.Visible = false;
                    return message;
                }

                // Live Employee insert. It is built from the same name and value lists as the
                // rehearsal insert but is filtered against the live Employee table. From here,
                // strTempEmployee holds SQL text, not a table name.
                strTempEmployee = " Insert into Employee ( " + strFldNames + " )  "
                                              + " Select  " + strFldValues + " from  " + strTempTable + " Where RTRIM(" + strTempTable + ".[" + strEmp + "]) not in (Select RTRIM(EMP_NO) from Employee) ";

                // Live update with the unswapped 'Employee.' fragments, joined on plain equality
                // of Emp_No and the staging number.
                strUpdateEmployee = " Update Employee Set " + strUpdateEmp + " from " + strTempTable
                                                                    + " Where Employee.Emp_No=" + strTempTable + ".[" + strEmp + "] ";
                // Same comma cleanup as for the rehearsal statements, for the same
                // trailing-separator case.
                strTempEmployee = strTempEmployee.Replace(", )", " ) ");
                strTempEmployee = strTempEmployee.Replace(",  )", " ) ");
                strTempEmployee = strTempEmployee.Replace(", from ", " from ");
                strUpdateEmployee = strUpdateEmployee.Replace(",  from ", " from ");
                // The insert's result is overwritten by the update's, so only the update's outcome
                // reaches the check below.
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, strTempEmployee);
                blnTemp = csReportFlex.UpdateQuery2(vDbToken, strUpdateEmployee);
                if (blnTemp == false)
                {
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                + " 'Failed to update existing employee record(s).' ");
                    message = "Failed to update existing employee record(s).";

                }

                // Insert New Employee's Attributes

                dtmNew = new System.Data.DataTable();

                // New employees are the numbers put on the list before the rehearsal insert, now
                // read back from live Employee after the live insert.
                dtmNew = csReportFlex.FillDataSetForReport(vDbToken, "Select * from Employee Where RTRIM(emp_no) in (Select RTRIM(EmployeeNo) from #tempempnew_" + userid + ") ", "TBLNEWEMP");
                foreach (DataRow rowEmp in dtmNew.Rows)
                {
                    lblProgress.Text = lblProgress.Text + "|";
                    // Same escaping as in the rehearsal loop, for the live statements of this
                    // employee.
                    string strEmpNoSql = rowEmp["EMP_NO"].ToString().TrimEnd().Replace("'", "''");
                    if (rowEmp["NEW_IC"].ToString().TrimEnd() != "")
                    {
                        // The same IC check as in the rehearsal loop, with "N" as the last
                        // argument; a "NOT PASSED" result sets blnError.
                        string strValid = ValidateIC(rowEmp["NEW_IC"].ToString().TrimEnd(), strImpErrLog, row["IMPFILENAME"].ToString().TrimEnd(), strTempTable, rowEmp["EMP_NO"].ToString().TrimEnd(), userid, "N");
                        if (strValid == "NOT PASSED")
                        {
                            blnError = true;
                        }
                    }

                    // Live counterpart of the rehearsal employment row, with the same fixed
                    // values.
                    strSQLExistingEmp = " Insert into EMPLOYMT (EMP_NO,  OWNERSHIP, SHIFT_WORKER, FESTIVAL_ADVANCE,RESTRAINT,SUBTOCCP,JOBLEVEL,SERVICE_GRADE,UNIT, IS_DELETE , EMPLOYMENT_STATUS )  "
                           + " Select top 1 '" + strEmpNoSql + "'  ,   'F',       'F',          'N',             'N', 'NONE', 'NONE', 'NONE', 'NONE' , 0 , 'AC' ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);

                    // Live miscellaneous row, matching the rehearsal values.
                    strSQLExistingEmp = " Insert into EMPMISC (EMP_NO, IR21, DEMERIT_INDICATOR)  "
                           + " Select top 1 '" + strEmpNoSql + "', 0 , 'N' ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);

                    // Live CASH and CHEQ bank rows, matching the rehearsal values.
                    strSQLExistingEmp = " Insert into EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, MULTI_CURR_FLAG, IS_DELETE, AMOUNT, PERCENT_)  "
                           + " Select top 1 '" + strEmpNoSql + "', 'CASH','000','CASH','F','0', 0, 0  ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);

                    strSQLExistingEmp = " Insert into EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, MULTI_CURR_FLAG, IS_DELETE, AMOUNT, PERCENT_)  "
                           + " Select top 1 '" + strEmpNoSql + "', 'CHEQ', '000','CHEQ','F','0', 0, 0  ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);

                    // Live currency default. With no WHERE, it applies to every Employee row
                    // without a currency code, not only to the imported ones.
                    strSQLExistingEmp = "Update employee set FCURR_CODE = case when (Isnull(FCURR_CODE,'') = '') then  'SGD' else FCURR_CODE end ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);

                    // Live RFUND_CODE1 mapping, limited to this employee and national code 'SING'.
                    strSQLExistingEmp = " Update employee set RFUND_CODE1 = case when isnull(Race_Code,'') = 'CHIN' then 'CDAC' " +
								" when isnull(Race_Code,'') = 'MALA' then 'MOSQ' " +
								" when isnull(Race_Code,'') = 'INDI' then 'SINDA' " +
								" when isnull(Race_Code,'') = 'EURA' then 'EUCF' " +
								" else 'NONE' " +
								" end " +
								" Where isnull(NATIONAL_CODE,'')='SING' and EMP_NO='" + strEmpNoSql + "' ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);

                    // Live pay-group default taken from PAYGROUPMASTER for the period year, as in
                    // the rehearsal.
                    strSQLExistingEmp=" Update employee set PAY_GROUP = case when isnull(PAY_GROUP,'') = '' then " +
                    " (Select top 1 PAYGROUP from PAYGROUPMASTER Where Year='" + period.Substring(0, 4) + "' " +
                    " and startdate=cast('" + period.Substring(0, 4) + "0101' as datetime) " +
                    " and enddate=cast('" + period.Substring(0, 4) + "1231' as datetime) ) end " +
                    " Where  EMP_NO='" + strEmpNoSql + "' ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);

                    // Live copy of the formula and working-time defaults; this version puts 'from
                    // Employee' before its WHERE.
                    strSQLExistingEmp = " Update employee set DAYRATE_FMLR_CODE = (Select top 1  " +
							" case when isnull(DAYRATE_FMLR_CODE,'') = '' then DAILYRATEFORMULA else  DAYRATE_FMLR_CODE end " +
							" from PAYGROUPMASTER where PAYGROUP=PAY_GROUP and Year='" + period.Substring(0, 4) + "' ) , " +

							" NPLRATE_FMLR_CODE = (Select top 1 " +
							" case when isnull(NPLRATE_FMLR_CODE,'') = '' then NPLFORMULA else NPLRATE_FMLR_CODE end " +
							" from PAYGROUPMASTER where PAYGROUP=PAY_GROUP and Year='" + period.Substring(0, 4) + "' ) , " +

							" HRS_WORK_PERYEAR  = (Select top 1 " +
							" case when isnull(HRS_WORK_PERYEAR,0) = 0 then HOURWORKPERYEAR else HRS_WORK_PERYEAR end " +
							" from PAYGROUPMASTER where PAYGROUP=PAY_GROUP and Year='" + period.Substring(0, 4) + "' ) , " +

							" DAY_WORK_PERWEEK  = (Select top 1 " +
							" case when isnull(DAY_WORK_PERWEEK,0) = 0 then DAYWORKPERWEEK else DAY_WORK_PERWEEK end " +
							" from PAYGROUPMASTER where PAYGROUP=PAY_GROUP and Year='" + period.Substring(0, 4) + "' ) " +   

							" from Employee Where EMP_NO='" + strEmpNoSql + "' ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);

                    // Reads the pay group just written to live EMPLOYEE, which the calendar call
                    // below receives.
                    string strPayGroup = csReportFlex.DlookUpStr(vDbToken,
                        "PAY_GROUP", "EMPLOYEE", "EMP_NO='" + strEmpNoSql + "' ");

                    // The calendar range covers the whole period year, for example 2024-01-01 to
                    // 2024-12-31 for period 202403.
                    DateTime tmpDateFrom = Convert.ToDateTime(period.Substring(0, 4) + "-01-01");
                    DateTime tmpDateTo = Convert.ToDateTime(period.Substring(0, 4) + "-12-31");
                    // Calendars are generated only in the live pass, after the pay group has been
                    // set, because the pay group is one of the arguments.
                    GenerateEmployeeCalendar(period, strPayGroup, rowEmp["Emp_No"].ToString().TrimEnd(), tmpDateFrom, tmpDateTo);
                    
                    //Create Career
                    string strHDate = rowEmp["Hired_Date"].ToString().TrimEnd();
                    // Same hire-date rule as in the rehearsal: a blank date gives today's date,
                    // otherwise the hire date, formatted as yyyyMMdd.
                    if (strHDate == "")
                    {
                        strHDate = DateTime.Now.ToString("yyyyMMdd").TrimEnd();
                    }
                    else
                    {
                        strHDate = Convert.ToDateTime(rowEmp["Hired_Date"]).ToString("yyyyMMdd").TrimEnd();
                    }

                    // Live joining career row in emp_pros with the same values as in the
                    // rehearsal. A failure is logged and replaces the message.
                    strSQLExistingEmp = " Insert into emp_pros (Code,PROGRESSION_DATE,PAY_EFFECTIVE_DATE,INCRE_REVIEW_DATE,NEXT_INCR_DATE,PERCENTAMT,SALARY_SCALE,EMP_NO,IS_DELETE)  "
                           + " Select 'FJOIN', '" + strHDate + "', '" + strHDate + "', '01/01/1900', '01/01/1900', 100, 'NONE', '" + strEmpNoSql + "', 0 ";
                    blnTemp = csReportFlex.UpdateQuery2(vDbToken, strSQLExistingEmp);
                    if (blnTemp == false)
                    {
                        blnTemp = csReportFlex.UpdateQuery2(vDbToken, " Insert into " + strImpErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  "
                                                                        + " Select top 1 '" + strEmpFileName + "', '" + strTempTable + "' , '" + userid + "', "
                                                                        + " 'Failed to insert into career for employee : " + strEmpNoSql + "' ");
                        message = "Failed to insert into career for employee : " + rowEmp["Emp_No"].ToString().TrimEnd();

                    }
                }
            }

            // Normal exit after all pending files have been handled: the label is cleared and
            // hidden, and the message is "PASSED" unless some step replaced it.
            lblProgress.Text = "";
            lblProgress.Visible = false;
            return message;
        }
        #endregion
    }
}
