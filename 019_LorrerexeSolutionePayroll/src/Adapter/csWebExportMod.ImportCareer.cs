using System;
using System.Web;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using System.Data;
using Lorrerex.eSolution.ePayroll;
using DataAccess;



namespace Lorrerex.eSolution.ePayroll.Adapter
{
   public partial class csWebExportMod
    {

        /// <summary>
        /// Doubles every single quote so the value can sit inside a T-SQL string literal, e.g.
        /// O'Neil becomes O''Neil. It is used wherever a template ID, file name or employee number
        /// is spliced between quotes.
        /// </summary>
        private static string SqlText(string value)
        {
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Doubles every closing bracket so the value can sit inside a [bracketed] T-SQL
        /// identifier, e.g. a]b becomes a]]b. Here it is applied only to the per-user error-log
        /// table name.
        /// </summary>
        private static string SqlName(string value)
        {
            return value.Replace("]", "]]");
        }

        #region File Import
        /// <summary>
        /// Returns "PASSED" when every pending file for the template was validated and applied, or
        /// the first blocking error text. All statements run through one connection token, so the #
        /// temp tables created here stay visible to later calls on that connection.
        /// </summary>
        public static string ProcessFileImportCareer(string tempid, System.Web.UI.WebControls.Label lblProgress)
        {
             string msgRes = "PASSED";
            // The upper-cased user ID names the per-user temp tables and is written into every
            // error-log row. If the session has no token, the cast yields null and the member
            // access throws.
            string socUserId = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            string socAccPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string query = " Select * from IMPORTTRXHD Where TempID='" + SqlText(tempid) + "' ";
            Lorrerex.DbUtil.DbToken dbToken = csReportFlex.GetDataConnToken();
            string refno = "";
            dbToken = csReportFlex.GetDataConnToken();
            DataTable dtHeadTRXF = new DataTable();
            DataTable dtHeadTRXFDtl = new DataTable();
            // Rows[0] is read without a count check, so a template ID with no header row throws an
            // index exception instead of returning a message.
            dtHeadTRXFDtl = csReportFlex.FillDataSetForReport(dbToken, query, "TBLIMPHEAD");
            query = " Select * from IMPORTTRXDT Where TempID='" + SqlText(tempid) + "' ";
            DataTable dtDtlTRXFDtl = new DataTable();
            // One detail row per template column, giving FIELDCODE (the EMP_PROS field),
            // COLUMNSEQ, ISCODE, CODECAT, CDESCCOL and DEFAULTVALUE.
            dtDtlTRXFDtl = csReportFlex.FillDataSetForReport(dbToken, query, "TBLIMPDETAIL");
            // Only the literal flag "T" (after trimming trailing blanks) counts as active; any
            // other value, including empty, stops the import here.
            if (dtHeadTRXFDtl.Rows[0]["TEMPISACTIVE"].ToString().TrimEnd() != "T")
            {
                msgRes = tempid + " is not active template.";
                return msgRes;
            }
            // Per-user, per-template error log. The leading # makes it a connection-local temp
            // table, e.g. template T01 and user ADM give [#IMPERRLOGT01ADM].
            string refErrLog = " [#IMPERRLOG" + SqlName(tempid + socUserId) + "]";
            string refTbLref = " #TBLREF" + tempid + socUserId;
            // The drop clears a log left from an earlier run on the same connection; when the
            // table does not exist the call's result is ignored. The select-into then recreates it
            // with IMPERRLOG's columns, which the error inserts below rely on.
            bool blnRes = csReportFlex.UpdateQuery2(dbToken, " DROP TABLE " + refErrLog + " ");
            blnRes = csReportFlex.UpdateQuery2(dbToken, " Select * into " + refErrLog + " from IMPERRLOG ");
            string strFormat = dtHeadTRXFDtl.Rows[0]["TEMPFORMAT"].ToString().TrimEnd();
            string strEmpSeq = ""; string strEmpSeqXL = "";
            string strDataSource = ""; string strFileImp = "";
            foreach (DataRow dr in dtDtlTRXFDtl.Rows)
            {
                if (dr["FIELDCODE"].ToString().TrimEnd() == "EMP_NO")
                {
                    strEmpSeq = dr["COLUMNSEQ"].ToString().TrimEnd();
                    strEmpSeqXL = dr["COLUMNXLSEQ"].ToString().TrimEnd();
                }
            }
            DataTable dtFile = new DataTable();
            // Pending files are those with IsProcess null or 'F' and StatusFile not 'DELETED'.
            // Each row's TempTable names the staging table that holds that file's data.
            dtFile = csReportFlex.FillDataSetForReport(dbToken, "Select  * from IMPFLLOG Where  isnull(IsProcess,'F')='F' and isnull(StatusFile,space(0)) <> 'DELETED' and TempID='" + SqlText(tempid) + "' ", "TBLFILELOOP");
            string strTbl = ""; string strFilename = ""; string InitialAll = "";
            string strInsEmp = ""; string strInsEmpFR; string strUpdEmpFR; string strInsEmpFRWhere;
            bool blnColFail = false;
            string StDF = "";
            string EmpNo = ""; string PayEffDt = ""; string ProgCode = "";
            // The defaults match the failure sentinels that the typed lookups are compared against
            // further down.
            int CFC = 0; int DFC = 0; double dblCFC = 0; bool blnCekUpd = false; DateTime dtCheck = Convert.ToDateTime("1899-12-31"); int DefualtInt = 0;
            string DefCheck = ""; int intLengCol = 0;
            foreach (DataRow dr in dtFile.Rows)
            {
                strFileImp = ""; strDataSource = ""; InitialAll = "";
                // TempTable is spliced unescaped as a table name in every statement below, so it
                // must already be a valid SQL Server table reference.
                strTbl = dr["TempTable"].ToString().TrimEnd();
                // Escaped once here because the file name is only ever used inside quoted literals
                // in the error-log inserts.
                strFilename = SqlText(dr["IMPFILENAME"].ToString().TrimEnd());
                DataTable dtCheckLoop = new DataTable();
                // Ordering by COLUMNSEQ is what makes the positional match work: template row i is
                // paired with staging column i. The file's column order must therefore follow the
                // template's sequence.
                dtCheckLoop = csReportFlex.FillDataSetForReport(dbToken, "Select cast(COLUMNSEQ as varchar(10)) as ColSeq, *  from IMPORTTRXDT Where TEMPID='" + SqlText(tempid) + "' Order by COLUMNSEQ ", "TBLCHECK");
                CFC = dtCheckLoop.Rows.Count;
                DataTable dtLooFileData = new DataTable();
                // TOP 1 is only used to read the staging table's schema; the column count and
                // names drive the rest of the loop.
                dtLooFileData = csReportFlex.FillDataSetForReport(dbToken, "Select top 1 * from " + strTbl + " ", "TBLCHECKCOLFILE");
                DFC = dtLooFileData.Columns.Count;
                // The positional pairing needs equal counts. For example, 5 template rows against
                // a 6-column file returns immediately, and nothing is written to the error log.
                if (DFC != CFC)
                {
                    msgRes = "Column count in File Import does`nt match with column count in template. Template ID : " + tempid;
                    return msgRes;
                }
                foreach (DataColumn dcFile in dtLooFileData.Columns)
                {
                    // Staging column names are later wrapped in [ ] without escaping, so a name
                    // containing ] would end the identifier early; such files are rejected and
                    // logged.
                    if (dcFile.ColumnName.Contains("]"))
                    {
                        blnColFail = csReportFlex.UpdateQuery2(dbToken, " Insert into " + refErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + strFilename + "', '" + strTbl + "' , '" + socUserId + "', 'Invalid column name in File Import.' ");
                        msgRes = "Invalid column name in File Import : " + dcFile.ColumnName;
                        return msgRes;
                    }
                }
                // The first scan only locates the staging columns that hold the three key fields.
                // Template rows whose FIELDCODE is not an EMP_PROS field (per CekFieldName) are
                // ignored.
                for (int i = 0; i < DFC; i++)
                {
                    DataRow drc = dtCheckLoop.Rows[i];
                    blnColFail = csReportFlex.CekFieldName("EMP_PROS", drc["FIELDCODE"].ToString().TrimEnd());
                    if (blnColFail == true)
                    {
                        strInsEmp = csReportFlex.GetDataType("EMP_PROS", drc["FIELDCODE"].ToString().TrimEnd());
                        // The FIELDCODE comparisons here are case-insensitive, so "emp_no" in the
                        // template also matches.
                        if (drc["FIELDCODE"].ToString().TrimEnd().ToUpper() == "EMP_NO")
                        {
                            EmpNo = dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        if (drc["FIELDCODE"].ToString().TrimEnd().ToUpper() == "PAY_EFFECTIVE_DATE")
                        {
                            PayEffDt = dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                        if (drc["FIELDCODE"].ToString().TrimEnd().ToUpper() == "CODE")
                        {
                            ProgCode = dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd();
                        }
                    }
                }
                // Employee number, pay effective date and progression code together form the
                // record key used by every insert and update below. Each missing key is logged and
                // aborts the whole import.
                if (EmpNo == "")
                {
                    blnColFail = csReportFlex.UpdateQuery2(dbToken, " Insert into " + refErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + strFilename + "', '" + strTbl + "' , '" + socUserId + "', 'Employee No field is mandatory field. It must exist in template.' ");
                    msgRes = "Employee No field is mandatory field. It must exist in template.";
                    return msgRes;
                }
                if (PayEffDt == "")
                {
                    blnColFail = csReportFlex.UpdateQuery2(dbToken, " Insert into " + refErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + strFilename + "', '" + strTbl + "' , '" + socUserId + "', 'Pay Effective Date field is mandatory field. It must exist in template.' ");
                    msgRes = "Pay Effective Date field is mandatory field. It must exist in template.";
                    return msgRes;
                }

                if (ProgCode == "")
                {
                    blnColFail = csReportFlex.UpdateQuery2(dbToken, " Insert into " + refErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + strFilename + "', '" + strTbl + "' , '" + socUserId + "', 'Progression Code field is mandatory field. It must exist in template.' ");
                    msgRes = "Progression Code field is mandatory field. It must exist in template.";
                    return msgRes;
                }

                // The second scan checks each mapped column's data and builds three parallel
                // fragments. strFileImp is the EMP_PROS column list, strDataSource the matching
                // select expressions for the insert, and InitialAll the SET clauses for the
                // update. Position i of each fragment refers to the same column.
                for (int i = 0; i < DFC; i++)
                {
                    DataRow drc = dtCheckLoop.Rows[i];
                    blnColFail = csReportFlex.CekFieldName("EMP_PROS", drc["FIELDCODE"].ToString().TrimEnd());
                    if (blnColFail == true)
                    {
                        strInsEmp = csReportFlex.GetDataType("EMP_PROS", drc["FIELDCODE"].ToString().TrimEnd());
                        DataTable dtTrx = new DataTable();
                        // A null table is taken as a sign that the staging column could not be
                        // selected.
                        dtTrx = csReportFlex.FillDataSetForReport(dbToken, "Select [" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] from  " + strTbl, "TBLFILENAME");
                        if (dtTrx == null)
                        {
                            blnColFail = csReportFlex.UpdateQuery2(dbToken, " Insert into " + refErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + strFilename + "', '" + strTbl + "' , '" + socUserId + "', 'Invalid data for column : " + SqlText(dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd()) + ".' ");
                            msgRes = "Invalid data for column " + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd();
                            return msgRes;
                        }
                        // Each typed lookup reads a non-null value from the column and returns a
                        // fixed sentinel when the data does not convert: "NOT PASSED" for strings,
                        // -99999999 for integers, 99999.99 for floats and 1899-12-31 for dates. A
                        // match aborts the import with a logged message.
                        if (strInsEmp == "STRING")
                        {
                            StDF = csReportFlex.DlookUpStr2(dbToken, "[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "]", strTbl, "[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] is not null ");
                            if (StDF == "NOT PASSED")
                            {
                                blnColFail = csReportFlex.UpdateQuery2(dbToken, " Insert into " + refErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + strFilename + "', '" + strTbl + "' , '" + socUserId + "', 'Invalid data for column : " + SqlText(dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd()) + ". Expected : String' ");
                                msgRes = "Invalid data for column " + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + ". Expected : String ";
                                return msgRes;
                            }
                        }
                        else if (strInsEmp == "INTEGER")
                        {
                            DefualtInt = csReportFlex.DlookUpInt2(dbToken, "[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "]", strTbl, "[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] is not null ");
                            if (DefualtInt == -99999999)
                            {
                                blnColFail = csReportFlex.UpdateQuery2(dbToken, " Insert into " + refErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + strFilename + "', '" + strTbl + "' , '" + socUserId + "', 'Invalid data for column : " + SqlText(dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd()) + ". Expected : Integer' ");
                                msgRes = "Invalid data for column " + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + ". Expected : Integer ";
                                return msgRes;
                            }
                        }
                        else if (strInsEmp == "FLOAT")
                        {
                            dblCFC = csReportFlex.DlookUpDbl2(dbToken, "[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "]", strTbl, "[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] is not null ");
                            if (dblCFC == 99999.99)
                            {
                                blnColFail = csReportFlex.UpdateQuery2(dbToken, " Insert into " + refErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + strFilename + "', '" + strTbl + "' , '" + socUserId + "', 'Invalid data for column : " + SqlText(dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd()) + ". Expected : Float' ");
                                msgRes = "Invalid data for column " + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + ". Expected : Float ";
                                return msgRes;
                            }
                        }
                        else if (strInsEmp == "DATETIME")
                        {
                            dtCheck = csReportFlex.DlookUpDate2(dbToken, "[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "]", strTbl, "[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] is not null ");
                            if (dtCheck == Convert.ToDateTime("1899-12-31"))
                            {
                                blnColFail = csReportFlex.UpdateQuery2(dbToken, " Insert into " + refErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + strFilename + "', '" + strTbl + "' , '" + socUserId + "', 'Invalid data for column : " + SqlText(dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd()) + ". Expected : Date' ");
                                msgRes = "Invalid data for column " + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + ". Expected : Date ";
                                return msgRes;
                            }
                        }
                        // For code-type fields, each staging value whose code+category text is not
                        // yet in CODE is inserted with its description. CDESCCOL is a zero-based
                        // index into the staging columns, and Convert.ToInt16 throws if it is
                        // empty or not numeric. GroupCode is copied from the first existing code
                        // of the same category, or is null if the category has none. For example,
                        // value MGR with CODECAT JOB is inserted unless "MGRJOB" already exists.
                        // This writes to CODE itself even in this checking pass.
                        if (drc["ISCODE"].ToString().TrimEnd() == "T")
                        {
                            string CallCol = "";
                            CallCol = drc["CDESCCOL"].ToString().TrimEnd();
                            int intCallcol = Convert.ToInt16(CallCol);
                            blnCekUpd = csReportFlex.UpdateQuery2(dbToken, " Insert into CODE ( code , CATEGORY, [DESC], isactive, groupcode )  Select [" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "],'" + drc["CODECAT"].ToString().TrimEnd() + "', [" + dtLooFileData.Columns[intCallcol].ColumnName.ToString().TrimEnd() + "], '1', (Select top 1 GroupCode from CODE where CATEGORY='" + drc["CODECAT"].ToString().TrimEnd() + "' ) from " + strTbl + " Where RTRIM([" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "])  + RTRIM('" + drc["CODECAT"].ToString().TrimEnd() + "') not in (Select RTRIM(CODE) +  RTRIM(CATEGORY) FROM CODE ) ");
                            if (blnCekUpd == false)
                            {
                                blnCekUpd = csReportFlex.UpdateQuery2(dbToken, " Insert into " + refErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + strFilename + "', '" + strTbl + "' , '" + socUserId + "', 'Failed to auto generate code in Code Table.' ");
                                msgRes = "Failed to auto generate code in Code Table.";
                                return msgRes;
                            }
                        }

                        // For string fields, a blank or null file cell makes the update keep the
                        // current value; the Employee. prefix is rewritten to the career table
                        // name later. Otherwise the value is cut to the EMP_PROS field length,
                        // e.g. length 10 turns "Engineering Dept" into "Engineerin". The insert
                        // expression casts to nvarchar(250) before cutting, and DEFAULTVALUE
                        // replaces a null cell.
                        if (strInsEmp == "STRING")
                        {
                            intLengCol = csReportFlex.GetFieldLength("EMP_PROS", drc["FIELDCODE"].ToString().TrimEnd());
                            InitialAll = InitialAll + "EMP_PROS.[" + drc["FIELDCODE"].ToString().TrimEnd() + "] = case when  ( isnull ( RTRIM ( cast (  " + strTbl + ".[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] as nvarchar(3000))  ) ,'') = '' ) then Employee.[" + drc["FIELDCODE"].ToString().TrimEnd() + "] else isnull(SubString(cast(" + strTbl + ".[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] as nvarchar(500)),1," + intLengCol.ToString().TrimEnd() + ") , '" + drc["DEFAULTVALUE"].ToString().TrimEnd() + "' )   end  ";
                            strFileImp = strFileImp + "[" + drc["FIELDCODE"].ToString().TrimEnd() + "]";
                            strDataSource = strDataSource + "isnull(Substring(cast([" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] as nvarchar(250)),1," + intLengCol.ToString().TrimEnd() + "),'" + drc["DEFAULTVALUE"].ToString().TrimEnd() + "') ";
                        }
                        else if (strInsEmp == "INTEGER")
                        {
                            // An integer field with no template default falls back to 0. A 0 or
                            // null file cell then leaves the existing EMP_PROS value unchanged on
                            // update, so a 0 can never be imported over a non-zero value.
                            if (drc["DEFAULTVALUE"].ToString().TrimEnd() == "")
                            {
                                DefCheck = "0";
                            }
                            else
                            {
                                DefCheck = drc["DEFAULTVALUE"].ToString().TrimEnd();
                            }
                            InitialAll = InitialAll + "EMP_PROS.[" + drc["FIELDCODE"].ToString().TrimEnd() + "] = case when  ( isnull ( cast (  " + strTbl + ".[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] as integer ) ,0) = 0 ) then EMP_PROS.[" + drc["FIELDCODE"].ToString().TrimEnd() + "] else isnull(" + strTbl + ".[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "], " + DefCheck + " )   end  ";
                            strFileImp = strFileImp + "[" + drc["FIELDCODE"].ToString().TrimEnd() + "]";
                            // The insert only wraps the column in isnull when the template
                            // supplies a default. Without one, a null cell is inserted as null.
                            if (drc["DEFAULTVALUE"].ToString().TrimEnd() != "")
                            {
                                strDataSource = strDataSource + "isnull([" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "]," + DefCheck + ") ";
                            }
                            else
                            {
                                strDataSource = strDataSource + "[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "]";
                            }

                        }
                        else if (strInsEmp == "FLOAT")
                        {
                            if (drc["DEFAULTVALUE"].ToString().TrimEnd() == "")
                            {
                                DefCheck = "0";
                            }
                            else
                            {
                                DefCheck = drc["DEFAULTVALUE"].ToString().TrimEnd();
                            }
                            // The update's isnull default is the raw DEFAULTVALUE, not DefCheck.
                            // With no default this yields text such as "isnull(T.[Amt],  )", which
                            // the replacements after the loop turn into "isnull(T.[Amt], 0 )".
                            InitialAll = InitialAll + "EMP_PROS.[" + drc["FIELDCODE"].ToString().TrimEnd() + "] = case when  ( isnull (  cast (  " + strTbl + ".[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] as Float)  ,0) = 0 ) then EMP_PROS.[" + drc["FIELDCODE"].ToString().TrimEnd() + "] else isnull(" + strTbl + ".[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "], " + drc["DEFAULTVALUE"].ToString().TrimEnd() + " )   end  ";
                            strFileImp = strFileImp + "[" + drc["FIELDCODE"].ToString().TrimEnd() + "]";
                            if (drc["DEFAULTVALUE"].ToString().TrimEnd() != "")
                            {
                                strDataSource = strDataSource + "isnull([" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "]," + DefCheck + ") ";
                            }
                            else
                            {
                                strDataSource = strDataSource + "[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "]";
                            }
                        }
                        else if (strInsEmp == "DATETIME")
                        {
                            // A date cell counts as blank when its text form, trimmed, is empty;
                            // in that case the update keeps the current date. The default is
                            // applied through cast(... as DateTime), so DEFAULTVALUE must be text
                            // SQL Server can parse as a date.
                            if (drc["DEFAULTVALUE"].ToString().TrimEnd() == "")
                            {
                                DefCheck = "1899-12-31";
                            }
                            else
                            {
                                DefCheck = drc["DEFAULTVALUE"].ToString().TrimEnd();
                            }
                            InitialAll = InitialAll + "EMP_PROS.[" + drc["FIELDCODE"].ToString().TrimEnd() + "] = case when  ( isnull ( RTRIM ( cast (  " + strTbl + ".[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] as nvarchar(30))  ) ,'') = '' ) then EMP_PROS.[" + drc["FIELDCODE"].ToString().TrimEnd() + "] else isnull(" + strTbl + ".[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "], cast('" + drc["DEFAULTVALUE"].ToString().TrimEnd() + "' as DateTime) )   end  ";
                            strFileImp = strFileImp + "[" + drc["FIELDCODE"].ToString().TrimEnd() + "]";
                            if (drc["DEFAULTVALUE"].ToString().TrimEnd() != "")
                            {
                                strDataSource = strDataSource + "isnull([" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "],cast('" + DefCheck + "' as DateTime)) ";
                            }
                            else
                            {
                                strDataSource = strDataSource + "[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "]";
                            }

                        }

                        // A separator is added after every mapped column except the one at the
                        // last index. When the last template column is not an EMP_PROS field, a
                        // trailing ", " is left behind.
                        if (blnColFail == true)
                        {
                            if (i != DFC - 1)
                            {
                                strFileImp += ", ";
                                strDataSource += ", ";
                                InitialAll += ", ";
                            }
                        }

                        if (EmpNo == "")
                        {
                            msgRes = "Employee No field is mandatory field. It must exist in template.";
                            return msgRes;
                        }
                        if (PayEffDt == "")
                        {
                            msgRes = "Pay Effective Date field is mandatory field. It must exist in template.";
                            return msgRes;
                        }

                        if (ProgCode == "")
                        {
                            msgRes = "Progression Code field is mandatory field. It must exist in template.";
                            return msgRes;
                        }
                    }
                }
                string TmpEmp; string TmpCareer;
                // Fresh per-user copies of employee and EMP_PROS are made so the first pass can
                // run its insert and update without touching the real career table. Each drop
                // clears a copy left by an earlier file or run on the same connection.
                TmpEmp = "#tempEmployee_" + socUserId;
                TmpCareer = "#tempCareer_" + socUserId;
                blnCekUpd = csReportFlex.UpdateQuery2(dbToken, "Drop table " + TmpEmp + " ");
                blnCekUpd = csReportFlex.UpdateQuery2(dbToken, "Drop table " + TmpCareer + " ");
                blnCekUpd = csReportFlex.UpdateQuery2(dbToken, "Select * into " + TmpEmp + " from employee ");
                blnCekUpd = csReportFlex.UpdateQuery2(dbToken, "Select * into " + TmpCareer + " from EMP_PROS ");
                // The reference number is GETDATE cast to a whole-day integer, followed by the
                // user ID, evaluated through a lookup on CODE. It is therefore the same for one
                // user all day, and CODE must hold at least one non-null code for the lookup to
                // return a row.
                refno = csReportFlex.DlookUpStr2(dbToken, "cast(cast(GETDATE() as INT) as varchar(20)) + '" + socUserId + "' ", "CODE", " code is not null ");
                // Only staging rows whose key text (employee number + date text + code) is not
                // already in the career copy are inserted. Every inserted row carries the
                // reference number in Import_ID.
                strInsEmpFR = " Insert into " + TmpCareer + " ( " + strFileImp + " , Import_ID )  Select  " + strDataSource + ", '" + refno + "' from  " + strTbl + " Where RTRIM(" + strTbl + ".[" + EmpNo + "]) + RTRIM(cast(" + strTbl + ".[" + PayEffDt + "] as nvarchar(30))) + RTRIM(" + strTbl + ".[" + ProgCode + "]) not in (Select RTRIM(EMP_NO) + RTRIM(cast(Pay_effective_date as nvarchar(30))) + RTRIM(Code) from " + TmpCareer + " ) ";
                strUpdEmpFR = " Update " + TmpCareer + " Set " + InitialAll + ", Import_ID='" + refno + "' from " + strTbl + " Where " + TmpCareer + ".Emp_No=" + strTbl + ".[" + EmpNo + "]  and  " + TmpCareer + ".PAY_EFFECTIVE_DATE=" + strTbl + ".[" + PayEffDt + "]  and  " + TmpCareer + ".CODE=" + strTbl + ".[" + ProgCode + "] ";
                strUpdEmpFR = strUpdEmpFR.Replace("EMP_PROS.", TmpCareer + ".");
                blnCekUpd = csReportFlex.UpdateQuery2(dbToken, "Drop table #tempCareernew_" + socUserId + " ");
                blnCekUpd = csReportFlex.UpdateQuery2(dbToken, "Drop table #tempCareerexist_" + socUserId + " ");
                // These snapshots split the staging keys into new and already-present lists
                // against the career copy. They are taken before the insert below, so a key counts
                // as existing only if it was there beforehand.
                strInsEmpFRWhere = "Select distinct [" + EmpNo + "] as EmployeeNo , [" + PayEffDt + "] as PayEffDate , [" + ProgCode + "] as ProgCode into #tempCareernew_" + socUserId + " from " + strTbl + " Where RTRIM(" + strTbl + ".[" + EmpNo + "]) +  RTRIM(isnull(cast([" + PayEffDt + "] as varchar(20)) ,space(0))) +  RTRIM(isnull([" + ProgCode + "],space(0))) not in (Select RTRIM(EMP_NO) + RTRIM(cast(Pay_Effective_Date as varchar(20))) + RTRIM(Code)  from " + TmpCareer + " ) ";
                string strCancelEmpFR = "Select [" + EmpNo + "] as EmployeeNo , [" + PayEffDt + "] as PayEffDate , [" + ProgCode + "] as ProgCode into #tempCareerexist_" + socUserId + " from " + strTbl + " Where RTRIM(" + strTbl + ".[" + EmpNo + "]) +  RTRIM(isnull(cast([" + PayEffDt + "] as varchar(20)) ,space(0))) +  RTRIM(isnull([" + ProgCode + "],space(0)))  in (Select RTRIM(EMP_NO) + RTRIM(cast(Pay_Effective_Date as varchar(20))) + RTRIM(Code)  from " + TmpCareer + " ) ";
                blnCekUpd = csReportFlex.UpdateQuery2(dbToken, strCancelEmpFR);
                blnCekUpd = csReportFlex.UpdateQuery2(dbToken, strInsEmpFRWhere);
                // These replacements remove a comma left directly before a closing parenthesis or
                // before " from ". This is the text the separator rule above can leave behind.
                strInsEmpFR = strInsEmpFR.Replace(", )", " ) ");
                strInsEmpFR = strInsEmpFR.Replace(",  )", " ) ");
                strInsEmpFR = strInsEmpFR.Replace(", from ", " from ");
                strUpdEmpFR = strUpdEmpFR.Replace(",  from ", " from ");
                // The string fragments' "then Employee.[field]" becomes the temp career column, so
                // a blank cell keeps the current career value.
                strUpdEmpFR = strUpdEmpFR.Replace(" Employee.", " " + TmpCareer + ".");
                // Each variant of an empty isnull default (comma, optional spaces, closing
                // parenthesis) becomes ", 0 )". For example, "isnull(T.[Amt],  )" becomes
                // "isnull(T.[Amt] , 0 ) ".
                strUpdEmpFR = strUpdEmpFR.Replace(", )", " , 0 ) ");
                strUpdEmpFR = strUpdEmpFR.Replace(",  )", " , 0 ) ");
                strUpdEmpFR = strUpdEmpFR.Replace(",   )", " , 0 ) ");
                strUpdEmpFR = strUpdEmpFR.Replace(",)", " , 0 ) ");
                strUpdEmpFR = strUpdEmpFR.Replace(", )", " , 0 ) ");
                // A failed insert or update is logged and recorded in msgRes without returning, so
                // the remaining files are still checked before the pass decides.
                blnRes = csReportFlex.UpdateQuery2(dbToken, strInsEmpFR);
                if (blnRes == false)
                {
                    blnRes = csReportFlex.UpdateQuery2(dbToken, " Insert into " + refErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + strFilename + "', '" + strTbl + "' , '" + socUserId + "', 'Failed to insert new Career Record into Career Table.' ");
                    msgRes = "Failed to insert new Career Record into Career Table.";
                }

                blnRes = csReportFlex.UpdateQuery2(dbToken, strUpdEmpFR);

                if (blnRes == false)
                {
                    blnRes = csReportFlex.UpdateQuery2(dbToken, " Insert into " + refErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + strFilename + "', '" + strTbl + "' , '" + socUserId + "', 'Failed to update existing Career record(s).' ");
                    msgRes = "Failed to update existing Career record(s).";
                }
            }

            // Any failure recorded in the first pass stops the import here, before the real
            // EMP_PROS table is changed. Codes already added to CODE stay in place.
            if (msgRes!="PASSED")
            {
                return msgRes;
            }
            else
            {
                strFileImp = ""; strDataSource = ""; InitialAll = "";
                // The pending-file list is read again with the same filter, so this pass works on
                // the same files the first pass checked, unless IMPFLLOG changed in between.
                dtFile = csReportFlex.FillDataSetForReport(dbToken, "Select  * from IMPFLLOG Where  isnull(IsProcess,'F')='F' and isnull(StatusFile,space(0)) <> 'DELETED' and TempID='" + SqlText(tempid) + "' ", "TBLFILELOOP");
                foreach (DataRow dr in dtFile.Rows)
                {
                    strFileImp = ""; strDataSource = ""; InitialAll = "";
                    strTbl = dr["TempTable"].ToString().TrimEnd();
                    strFilename = SqlText(dr["IMPFILENAME"].ToString().TrimEnd());
                    DataTable dtCheckLoop = new DataTable();
                    dtCheckLoop = csReportFlex.FillDataSetForReport(dbToken, "Select cast(COLUMNSEQ as varchar(10)) as ColSeq, *  from IMPORTTRXDT Where TEMPID='" + SqlText(tempid) + "' Order by COLUMNSEQ ", "TBLCHECK");
                    CFC = dtCheckLoop.Rows.Count;
                    DataTable dtLooFileData = new DataTable();
                    // This pass skips the column-count check and the type checks and relies on the
                    // first pass having made them. It only guards against bracket characters in
                    // column names again.
                    dtLooFileData = csReportFlex.FillDataSetForReport(dbToken, "Select top 1 * from " + strTbl + " ", "TBLCHECKCOLFILE2");
                    DFC = dtLooFileData.Columns.Count;
                    foreach (DataColumn dcFile in dtLooFileData.Columns)
                    {
                        if (dcFile.ColumnName.Contains("]"))
                        {
                            blnColFail = csReportFlex.UpdateQuery2(dbToken, " Insert into " + refErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + strFilename + "', '" + strTbl + "' , '" + socUserId + "', 'Invalid column name in File Import.' ");
                            msgRes = "Invalid column name in File Import : " + dcFile.ColumnName;
                            return msgRes;
                        }
                    }
                    // The key column names are found again per file, using the same positional
                    // pairing as before.
                    for (int i = 0; i < DFC; i++)
                    {
                        DataRow drc = dtCheckLoop.Rows[i];
                        blnColFail = csReportFlex.CekFieldName("EMP_PROS", drc["FIELDCODE"].ToString().TrimEnd());
                        if (blnColFail == true)
                        {
                            strInsEmp = csReportFlex.GetDataType("EMP_PROS", drc["FIELDCODE"].ToString().TrimEnd());
                            if (drc["FIELDCODE"].ToString().TrimEnd().ToUpper() == "EMP_NO")
                            {   EmpNo = dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd();
                            }

                            if (drc["FIELDCODE"].ToString().TrimEnd().ToUpper() == "PAY_EFFECTIVE_DATE")
                            {
                                PayEffDt = dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd();
                            }

                            if (drc["FIELDCODE"].ToString().TrimEnd().ToUpper() == "CODE")
                            {
                                ProgCode = dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd();
                            }
                        }
                    }                         

                    for (int i = 0; i < DFC; i++)
                    {
                        DataRow drc = dtCheckLoop.Rows[i];
                        blnColFail = csReportFlex.CekFieldName("EMP_PROS", drc["FIELDCODE"].ToString().TrimEnd());
                        if (blnColFail == true)
                        {
                          
                            strInsEmp = csReportFlex.GetDataType("EMP_PROS", drc["FIELDCODE"].ToString().TrimEnd());
                            // Codes are inserted again; values the first pass already added are
                            // skipped by the NOT IN filter, and the result here is not checked.
                            if (drc["ISCODE"].ToString().TrimEnd() == "T")
                            {
                                string CallCol = "";
                                CallCol = drc["CDESCCOL"].ToString().TrimEnd();
                                int intCallcol = Convert.ToInt16(CallCol);
                                blnCekUpd = csReportFlex.UpdateQuery2(dbToken, " Insert into CODE ( code , CATEGORY, [DESC], isactive, groupcode )  Select [" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "],'" + drc["CODECAT"].ToString().TrimEnd() + "', [" + dtLooFileData.Columns[intCallcol].ColumnName.ToString().TrimEnd() + "], '1', (Select top 1 GroupCode from CODE where CATEGORY='" + drc["CODECAT"].ToString().TrimEnd() + "' ) from " + strTbl + " Where RTRIM([" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "])  + RTRIM('" + drc["CODECAT"].ToString().TrimEnd() + "') not in (Select RTRIM(CODE) +  RTRIM(CATEGORY) from CODE ) ");
                            }

                            if (strInsEmp == "STRING")
                            {
                                intLengCol = csReportFlex.GetFieldLength("EMP_PROS", drc["FIELDCODE"].ToString().TrimEnd());
                                InitialAll = InitialAll + "EMP_PROS.[" + drc["FIELDCODE"].ToString().TrimEnd() + "] = case when  ( isnull ( RTRIM ( cast (  " + strTbl + ".[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] as nvarchar(3000))  ) ,'') = '' ) then Employee.[" + drc["FIELDCODE"].ToString().TrimEnd() + "] else isnull(SubString(cast(" + strTbl + ".[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] as nvarchar(500)),1," + intLengCol.ToString().TrimEnd() + ") , '" + drc["DEFAULTVALUE"].ToString().TrimEnd() + "' )   end  ";
                                strFileImp = strFileImp + "[" + drc["FIELDCODE"].ToString().TrimEnd() + "]";
                                strDataSource = strDataSource + "isnull(Substring(cast([" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] as nvarchar(250)),1," + intLengCol.ToString().TrimEnd() + "),'" + drc["DEFAULTVALUE"].ToString().TrimEnd() + "') ";
                            }

                            else if (strInsEmp == "INTEGER")
                            {
                                if (drc["DEFAULTVALUE"].ToString().TrimEnd() == "")
                                {
                                    DefCheck = "0";
                                }
                                else
                                {
                                    DefCheck = drc["DEFAULTVALUE"].ToString().TrimEnd();
                                }
                                InitialAll = InitialAll + "EMP_PROS.[" + drc["FIELDCODE"].ToString().TrimEnd() + "] = case when  ( isnull ( cast (  " + strTbl + ".[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] as integer ) ,0) = 0 ) then EMP_PROS.[" + drc["FIELDCODE"].ToString().TrimEnd() + "] else isnull(" + strTbl + ".[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "], " + DefCheck + " )   end  ";
                                strFileImp = strFileImp + "[" + drc["FIELDCODE"].ToString().TrimEnd() + "]";

                                if (drc["DEFAULTVALUE"].ToString().TrimEnd() != "")
                                {
                                    // The insert default here is the raw DEFAULTVALUE, which is
                                    // only used when it is non-empty, so it matches the first
                                    // pass's output.
                                    strDataSource = strDataSource + "isnull([" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "]," + drc["DEFAULTVALUE"].ToString().TrimEnd() + ") ";
                                }
                                else
                                {
                                    strDataSource = strDataSource + "[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "]";
                                }
                            }
                            else if (strInsEmp == "FLOAT")
                            {
                                // No DefCheck fallback is computed for floats here. An empty
                                // default leaves "isnull(x,  )" for the replacements below to fill
                                // with 0.
                                InitialAll = InitialAll + "EMP_PROS.[" + drc["FIELDCODE"].ToString().TrimEnd() + "] = case when  ( isnull (  cast (  " + strTbl + ".[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] as Float)  ,0) = 0 ) then EMP_PROS.[" + drc["FIELDCODE"].ToString().TrimEnd() + "] else isnull(" + strTbl + ".[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "], " + drc["DEFAULTVALUE"].ToString().TrimEnd() + " )   end  ";
                                strFileImp = strFileImp + "[" + drc["FIELDCODE"].ToString().TrimEnd() + "]";

                                if (drc["DEFAULTVALUE"].ToString().TrimEnd() != "")
                                {
                                    strDataSource = strDataSource + "isnull([" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "]," + drc["DEFAULTVALUE"].ToString().TrimEnd() + ") ";
                                }
                                else
                                {
                                    strDataSource = strDataSource + "[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "]";
                                }
                            }
                            else if (strInsEmp == "DATETIME")
                            {
                                InitialAll = InitialAll + "EMP_PROS.[" + drc["FIELDCODE"].ToString().TrimEnd() + "] = case when  ( isnull ( RTRIM ( cast (  " + strTbl + ".[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "] as nvarchar(30))  ) ,'') = '' ) then EMP_PROS.[" + drc["FIELDCODE"].ToString().TrimEnd() + "] else isnull(" + strTbl + ".[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "], cast('" + drc["DEFAULTVALUE"].ToString().TrimEnd() + "' as DateTime) )   end  ";
                                strFileImp = strFileImp + "[" + drc["FIELDCODE"].ToString().TrimEnd() + "]";

                                if (drc["DEFAULTVALUE"].ToString().TrimEnd() != "")
                                {
                                    strDataSource = strDataSource + "isnull([" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "],cast('" + drc["DEFAULTVALUE"].ToString().TrimEnd() + "' as DateTime)) ";
                                }
                                else
                                {
                                    strDataSource = strDataSource + "[" + dtLooFileData.Columns[i].ColumnName.ToString().TrimEnd() + "]";
                                }
                            }

                            if (blnColFail == true)
                            {
                                if (i != DFC - 1)
                                {
                                    strFileImp += ", ";
                                    strDataSource += ", ";
                                    InitialAll += ", ";
                                }
                            }
                        }
                      
                    }

                   
                    string TmpEmp; string TmpCareer;
                    TmpEmp = "#tempEmployee_" + socUserId;
                    TmpCareer = "#tempCareer_" + socUserId;
                    // The temp copies are rebuilt only so their name can serve as a text marker in
                    // the rewriting below; the statements built next end up targeting EMP_PROS.
                    blnCekUpd = csReportFlex.UpdateQuery2(dbToken, "Drop table " + TmpEmp + " ");
                    blnCekUpd = csReportFlex.UpdateQuery2(dbToken, "Drop table " + TmpCareer + " ");
                    blnCekUpd = csReportFlex.UpdateQuery2(dbToken, "Select * into " + TmpEmp + " from employee ");
                    blnCekUpd = csReportFlex.UpdateQuery2(dbToken, "Select * into " + TmpCareer + " from EMP_PROS ");
                    refno = csReportFlex.DlookUpStr2(dbToken, "cast(cast(GETDATE() as INT) as varchar(20)) + '" + socUserId + "' ", "CODE", " code is not null ");
                    // Trailing blanks are trimmed so the reference number stored in Import_ID
                    // matches the literal used in the backfill and cleanup filters exactly.
                    refno = refno.ToString().TrimEnd();
                    // Rows whose three-part key text is already in EMP_PROS are left out, so only
                    // new career records are inserted, each tagged with the reference number.
                    strInsEmpFR = " Insert into EMP_PROS ( " + strFileImp + " , import_ID)  Select  " + strDataSource + ", '" + refno + "'  from  " + strTbl + " Where RTRIM(" + strTbl + ".[" + EmpNo + "]) + RTRIM(cast(" + strTbl + ".[" + PayEffDt + "] as nvarchar(30))) + RTRIM(" + strTbl + ".[" + ProgCode + "]) not in (Select RTRIM(EMP_NO) + RTRIM(cast(Pay_effective_date as nvarchar(30))) + RTRIM(Code) from EMP_PROS ) ";
                    strUpdEmpFR = " Update EMP_PROS Set " + InitialAll + " , Import_ID='" + refno + "' from " + strTbl + " Where EMP_PROS.Emp_No=" + strTbl + ".[" + EmpNo + "]  and  EMP_PROS.PAY_EFFECTIVE_DATE=" + strTbl + ".[" + PayEffDt + "]  and  EMP_PROS.CODE=" + strTbl + ".[" + ProgCode + "] ";
                    strUpdEmpFR = strUpdEmpFR.Replace("EMP_PROS.", TmpCareer + ".");
                    strUpdEmpFR = strUpdEmpFR.Replace("EMPLOYEE.", "EMP_PROS.");
                    strInsEmpFR = strInsEmpFR.Replace(", )", " ) ");
                    strInsEmpFR = strInsEmpFR.Replace(",  )", " ) ");
                    strInsEmpFR = strInsEmpFR.Replace(", from ", " from ");
                    strInsEmpFR = strInsEmpFR.Replace(TmpCareer, " EMP_PROS");
                    strInsEmpFR = strInsEmpFR.Replace("ENP_PROS", " EMP_PROS");
                    strInsEmpFR = strInsEmpFR.Replace("EMPLOYEE.", " EMP_PROS.");
                    strInsEmpFR = strInsEmpFR.Replace("Employee.", " EMP_PROS.");
                    strUpdEmpFR = strUpdEmpFR.Replace(",  from ", " from ");
                    strUpdEmpFR = strUpdEmpFR.Replace(",  from ", " from ");
                    strUpdEmpFR = strUpdEmpFR.Replace(TmpCareer, " EMP_PROS");
                    strUpdEmpFR = strUpdEmpFR.Replace("ENP_PROS", " EMP_PROS");
                    strUpdEmpFR = strUpdEmpFR.Replace("EMPLOYEE.", " EMP_PROS.");
                    strUpdEmpFR = strUpdEmpFR.Replace("Employee.", " EMP_PROS.");
                    strUpdEmpFR = strUpdEmpFR.Replace(", )", " , 0 ) ");
                    strUpdEmpFR = strUpdEmpFR.Replace(",  )", " , 0 ) ");
                    strUpdEmpFR = strUpdEmpFR.Replace(",   )", " , 0 ) ");
                    strUpdEmpFR = strUpdEmpFR.Replace(",)", " , 0 ) ");
                    strUpdEmpFR = strUpdEmpFR.Replace(", )", " , 0 ) ");
                    // The update runs before the insert, so it only touches career rows that
                    // existed before this file. The rows inserted next are not updated again. Both
                    // sets end up tagged with the reference number.
                    blnColFail = csReportFlex.UpdateQuery2(dbToken, strUpdEmpFR);
                    if (!blnColFail)
                    {
                        blnColFail = csReportFlex.UpdateQuery2(dbToken, " Insert into " + refErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + strFilename + "', '" + strTbl + "' , '" + socUserId + "', 'Failed to update existing Career record(s).' ");
                        msgRes = "Failed to update existing Career record(s).";
                    }
                    
                    // An insert failure is logged and reported in msgRes, but processing continues
                    // with the backfill and salary steps for rows that were tagged.
                    blnColFail = csReportFlex.UpdateQuery2(dbToken, strInsEmpFR);
                    
                    if (!blnColFail)
                    {
                        blnColFail = csReportFlex.UpdateQuery2(dbToken, " Insert into " + refErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + strFilename + "', '" + strTbl + "' , '" + socUserId + "', 'Failed to insert new Career Record into Career Table.' ");
                        msgRes = "Failed to insert new Career Record into Career Table.";
                    }

                    //---- POPULATE IN CASE GETS ZERO IN prev query populate the past things(Continuity----

                    string strRunCareerSt = "";
                    // For this import's tagged rows, any blank organisational field is filled from
                    // the same employee's latest earlier record that has a value. "Earlier" means
                    // a smaller key text of day number + careerID, e.g. "450003" < "450127". With
                    // no such record, text fields get 'NONE', SALTYPE gets 'M' and a zero
                    // PERCENTAMT gets 100. Non-blank fields are left as they are.
                    strRunCareerSt = @" Update EMP_PROS set COST_CENTRE = case when (isnull(COST_CENTRE,SPACE(0)) = SPACE(0)) then isnull((select top 1 COST_CENTRE from EMP_PROS aa where aa.EMP_NO=EMP_PROS.EMP_NO and isnull(aa.COST_CENTRE,space(0)) <> space(0) and ( RTRIM(cast(cast(aa.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(aa.careerID as varchar(20))) < RTRIM(cast(cast(EMP_PROS.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(EMP_PROS.careerID as varchar(20))) )  order by PAY_EFFECTIVE_DATE desc, CAREERID desc),'NONE') else isnull(COST_CENTRE,'NONE') end, " +
                    "DEPARTMENT = case when (isnull(DEPARTMENT,SPACE(0)) = SPACE(0)) then isnull((select top 1 DEPARTMENT from EMP_PROS aa where aa.EMP_NO=EMP_PROS.EMP_NO and isnull(aa.DEPARTMENT,space(0)) <> space(0) and ( RTRIM(cast(cast(aa.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(aa.careerID as varchar(20))) < RTRIM(cast(cast(EMP_PROS.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(EMP_PROS.careerID as varchar(20))) )  order by PAY_EFFECTIVE_DATE desc, CAREERID desc),'NONE') else isnull(DEPARTMENT,'NONE') end, " +
                    "JOBGRADE = case when (isnull(JOBGRADE,SPACE(0)) = SPACE(0)) then isnull((select top 1 JOBGRADE from EMP_PROS aa where aa.EMP_NO=EMP_PROS.EMP_NO and isnull(aa.JOBGRADE,space(0)) <> space(0) and ( RTRIM(cast(cast(aa.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(aa.careerID as varchar(20))) < RTRIM(cast(cast(EMP_PROS.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(EMP_PROS.careerID as varchar(20))) )  order by PAY_EFFECTIVE_DATE desc, CAREERID desc),'NONE') else isnull(JOBGRADE,'NONE') end, " +
                    "CATEGORY = case when (isnull(CATEGORY,SPACE(0)) = SPACE(0)) then isnull((select top 1 CATEGORY from EMP_PROS aa where aa.EMP_NO=EMP_PROS.EMP_NO and isnull(aa.CATEGORY,space(0)) <> space(0) and ( RTRIM(cast(cast(aa.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(aa.careerID as varchar(20))) < RTRIM(cast(cast(EMP_PROS.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(EMP_PROS.careerID as varchar(20))) )  order by PAY_EFFECTIVE_DATE desc, CAREERID desc),'NONE') else isnull(CATEGORY,'NONE') end, " +
                    "OCCUPATION = case when (isnull(OCCUPATION,SPACE(0)) = SPACE(0)) then isnull((select top 1 OCCUPATION from EMP_PROS aa where aa.EMP_NO=EMP_PROS.EMP_NO and isnull(aa.OCCUPATION,space(0)) <> space(0) and ( RTRIM(cast(cast(aa.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(aa.careerID as varchar(20))) < RTRIM(cast(cast(EMP_PROS.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(EMP_PROS.careerID as varchar(20))) )  order by PAY_EFFECTIVE_DATE desc, CAREERID desc),'NONE') else isnull(OCCUPATION,'NONE') end, " +
                    "DIVISION = case when (isnull(DIVISION,SPACE(0)) = SPACE(0)) then isnull((select top 1 DIVISION from EMP_PROS aa where aa.EMP_NO=EMP_PROS.EMP_NO and isnull(aa.DIVISION,space(0)) <> space(0) and ( RTRIM(cast(cast(aa.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(aa.careerID as varchar(20))) < RTRIM(cast(cast(EMP_PROS.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(EMP_PROS.careerID as varchar(20))) )  order by PAY_EFFECTIVE_DATE desc, CAREERID desc),'NONE') else isnull(DIVISION,'NONE') end, " +
                    "SECTION = case when (isnull(SECTION,SPACE(0)) = SPACE(0)) then isnull((select top 1 SECTION from EMP_PROS aa where aa.EMP_NO=EMP_PROS.EMP_NO and isnull(aa.SECTION,space(0)) <> space(0) and ( RTRIM(cast(cast(aa.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(aa.careerID as varchar(20))) < RTRIM(cast(cast(EMP_PROS.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(EMP_PROS.careerID as varchar(20))) )  order by PAY_EFFECTIVE_DATE desc, CAREERID desc),'NONE') else isnull(SECTION,'NONE') end, " +
                    "GRADE = case when (isnull(GRADE,SPACE(0)) = SPACE(0)) then isnull((select top 1 GRADE from EMP_PROS aa where aa.EMP_NO=EMP_PROS.EMP_NO and isnull(aa.GRADE,space(0)) <> space(0) and ( RTRIM(cast(cast(aa.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(aa.careerID as varchar(20))) < RTRIM(cast(cast(EMP_PROS.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(EMP_PROS.careerID as varchar(20))) )  order by PAY_EFFECTIVE_DATE desc, CAREERID desc),'NONE') else isnull(GRADE,'NONE') end, " +
                    "COMPANYCODE = case when (isnull(COMPANYCODE,SPACE(0)) = SPACE(0)) then isnull((select top 1 COMPANYCODE from EMP_PROS aa where aa.EMP_NO=EMP_PROS.EMP_NO and isnull(aa.COMPANYCODE,space(0)) <> space(0) and ( RTRIM(cast(cast(aa.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(aa.careerID as varchar(20))) < RTRIM(cast(cast(EMP_PROS.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(EMP_PROS.careerID as varchar(20))) )  order by PAY_EFFECTIVE_DATE desc, CAREERID desc),'NONE') else isnull(COMPANYCODE,'NONE') end, " +
                    "SALTYPE = case when (isnull(SALTYPE,SPACE(0)) = SPACE(0)) then isnull((select top 1 SALTYPE from EMP_PROS aa where aa.EMP_NO=EMP_PROS.EMP_NO and isnull(aa.SALTYPE,space(0)) <> space(0) and ( RTRIM(cast(cast(aa.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(aa.careerID as varchar(20))) < RTRIM(cast(cast(EMP_PROS.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(EMP_PROS.careerID as varchar(20))) )  order by PAY_EFFECTIVE_DATE desc, CAREERID desc),'M') else isnull(SALTYPE,'M') end, " +
                    "PERCENTAMT = case when (isnull(PERCENTAMT,0) = 0) then isnull((select top 1 PERCENTAMT from EMP_PROS aa where aa.EMP_NO=EMP_PROS.EMP_NO and isnull(aa.PERCENTAMT,0) <> 0 and ( RTRIM(cast(cast(aa.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(aa.careerID as varchar(20))) < RTRIM(cast(cast(EMP_PROS.Pay_Effective_Date as int) as varchar(20)))  + RTRIM(cast(EMP_PROS.careerID as varchar(20))) )  order by PAY_EFFECTIVE_DATE desc, CAREERID desc),100) else isnull(PERCENTAMT,100) end " +
                    " Where ( (isnull(COST_CENTRE,SPACE(0)) = SPACE(0)) or (isnull(DEPARTMENT,SPACE(0)) = SPACE(0)) " +
                    " or (isnull(JOBGRADE,SPACE(0)) = SPACE(0)) or (isnull(CATEGORY,SPACE(0)) = SPACE(0)) " +
                    " or (isnull(OCCUPATION,SPACE(0)) = SPACE(0)) or (isnull(DIVISION,SPACE(0)) = SPACE(0)) " +
                    " or (isnull(SECTION,SPACE(0)) = SPACE(0)) or (isnull(GRADE,SPACE(0)) = SPACE(0)) " +
                    " or (isnull(COMPANYCODE,SPACE(0)) = SPACE(0)) or (isnull(SALTYPE,SPACE(0)) = SPACE(0)) " +
                    " or (isnull(PERCENTAMT,0) = 0) ) and Import_ID='" + refno + "' ";
                    blnColFail = csReportFlex.UpdateQuery2(dbToken, strRunCareerSt);


                    //--to calculate new salary, incr and old salary

                    DataTable dtCareerPro;
                    // KeyFld is the same day-number + careerID text used for ordering elsewhere.
                    // It gives each tagged row a position in its employee's history.
                    dtCareerPro = csReportFlex.FillDataSetForReport(dbToken, "Select *, RTRIM(cast(cast(Pay_Effective_Date as int) as varchar(20))) + RTRIM(Cast(careerID as varchar(20))) as KeyFld   from EMP_PROS Where Import_ID='" + refno + "' order by emp_No, Pay_Effective_Date, Code ", "TBLCAREERPROCESS");
                    if (dtCareerPro != null)
                    {
                        foreach (DataRow drCareerPro in dtCareerPro.Rows)
                        {
                            // For each tagged row, that employee's records from the row's key
                            // onward are read in date and careerID order. A change then carries
                            // forward through every later record, and a row can be recomputed
                            // several times when an employee has more than one tagged record.
                            strRunCareerSt = "Select * from EMP_PROS Where EMP_NO='" + SqlText(drCareerPro["EMP_NO"].ToString().TrimEnd()) + "' and RTRIM(cast(cast(Pay_Effective_Date as int) as varchar(20))) + RTRIM(Cast(careerID as varchar(20)))>='" + drCareerPro["KeyFld"].ToString().TrimEnd() + "' Order By EMP_NO, PAY_EFFECTIVE_DATE, CAREERID ";
                            DataTable dtLoopEmp;
                            dtLoopEmp = csReportFlex.FillDataSetForReport(dbToken, strRunCareerSt, "TblLoopEmpPros");
                            // Each record takes its Old_Salary from the previous record's
                            // New_Salary, or its own NEW_SALARY and then INCREMENT_AMT when none
                            // exists. SET expressions read pre-update values. With a previous New
                            // of 1000, New 1200 and Incr 0 give Incr 200. New 0 and Incr 100 give
                            // New 1100. New 1500 and Incr 100 also give New 1100.
                            foreach (DataRow dr1 in dtLoopEmp.Rows)
                            {
                                //update old and inc amt

                                strRunCareerSt = "  Update EMP_PROS Set Old_Salary=isnull((Select top 1 A.New_Salary from EMP_PROS A Where A.EMP_NO=EMP_PROS.EMP_NO and RTRIM(cast(cast(A.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(A.CAREERID as varchar(50))) < RTRIM(cast(cast(EMP_PROS.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(EMP_PROS.CAREERID as varchar(50))) and A.CAREERID<>EMP_PROS.CAREERID and A.PAY_EFFECTIVE_DATE<=EMP_PROS.PAY_EFFECTIVE_DATE order By PAY_EFFECTIVE_DATE DESC, CAREERID DESC),isnull(NEW_SALARY,INCREMENT_AMT) ) , " +
                                    " INCREMENT_AMT = CASE WHEN ((ISNULL(increment_amt,0) = 0) AND (ISNULL(OLD_SALARY,0) = 0) AND (ISNULL(NEW_SALARY,0) <> 0))   THEN  NEW_SALARY -  isnull((Select top 1 A.New_Salary from EMP_PROS A Where A.EMP_NO=EMP_PROS.EMP_NO and RTRIM(cast(cast(A.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(A.CAREERID as varchar(50))) < RTRIM(cast(cast(EMP_PROS.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(EMP_PROS.CAREERID as varchar(50))) and A.CAREERID<>EMP_PROS.CAREERID and A.PAY_EFFECTIVE_DATE<=EMP_PROS.PAY_EFFECTIVE_DATE order By PAY_EFFECTIVE_DATE DESC, CAREERID DESC),isnull(NEW_SALARY,INCREMENT_AMT) )                                  " +
                                    "                ELSE ISNULL(INCREMENT_AMT,0) END , " +
                                    " New_Salary   = CASE WHEN ((ISNULL(increment_amt,0) = 0) AND (ISNULL(OLD_SALARY,0) = 0) AND (ISNULL(New_Salary,0) <> 0) )   THEN  ISNULL(NEW_SALARY,0)                                  " +
                                    "                WHEN ( (ISNULL(New_Salary,0) <> 0) AND (ISNULL(increment_amt,0) <> 0))   THEN isnull((Select top 1 A.New_Salary from EMP_PROS A Where A.EMP_NO=EMP_PROS.EMP_NO and RTRIM(cast(cast(A.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(A.CAREERID as varchar(50))) < RTRIM(cast(cast(EMP_PROS.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(EMP_PROS.CAREERID as varchar(50))) and A.CAREERID<>EMP_PROS.CAREERID and A.PAY_EFFECTIVE_DATE<=EMP_PROS.PAY_EFFECTIVE_DATE order By PAY_EFFECTIVE_DATE DESC, CAREERID DESC),0)  + ISNULL(increment_amt,0) " +
                                    "                WHEN ( (ISNULL(New_Salary,0) = 0) AND (ISNULL(increment_amt,0) <> 0))   THEN isnull((Select top 1 A.New_Salary from EMP_PROS A Where A.EMP_NO=EMP_PROS.EMP_NO and RTRIM(cast(cast(A.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(A.CAREERID as varchar(50))) < RTRIM(cast(cast(EMP_PROS.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(EMP_PROS.CAREERID as varchar(50))) and A.CAREERID<>EMP_PROS.CAREERID and A.PAY_EFFECTIVE_DATE<=EMP_PROS.PAY_EFFECTIVE_DATE order By PAY_EFFECTIVE_DATE DESC, CAREERID DESC),0)  + ISNULL(increment_amt,0) " +
                                    "                WHEN ( (ISNULL(New_Salary,0) = 0) AND (ISNULL(increment_amt,0) = 0))   THEN isnull((Select top 1 A.New_Salary from EMP_PROS A Where A.EMP_NO=EMP_PROS.EMP_NO and RTRIM(cast(cast(A.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(A.CAREERID as varchar(50))) < RTRIM(cast(cast(EMP_PROS.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(EMP_PROS.CAREERID as varchar(50))) and A.CAREERID<>EMP_PROS.CAREERID and A.PAY_EFFECTIVE_DATE<=EMP_PROS.PAY_EFFECTIVE_DATE order By PAY_EFFECTIVE_DATE DESC, CAREERID DESC),0)  + ISNULL(increment_amt,0)  " +
                                    "                WHEN ((ISNULL(increment_amt,0) = 0) AND (ISNULL(OLD_SALARY,0) = 0) AND (ISNULL(New_Salary,0) = 0) )   THEN  isnull((Select top 1 A.New_Salary from EMP_PROS A Where A.EMP_NO=EMP_PROS.EMP_NO and RTRIM(cast(cast(A.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(A.CAREERID as varchar(50))) < RTRIM(cast(cast(EMP_PROS.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(EMP_PROS.CAREERID as varchar(50))) and A.CAREERID<>EMP_PROS.CAREERID and A.PAY_EFFECTIVE_DATE<=EMP_PROS.PAY_EFFECTIVE_DATE order By PAY_EFFECTIVE_DATE DESC, CAREERID DESC),0)  + ISNULL(increment_amt,0)  " +
                                    "     END " +
                                    "     Where   CareerID=" + dr1["CAREERID"].ToString().TrimEnd();
                                // Rows are updated one at a time in ascending order, so each
                                // record's lookup of the previous New_Salary sees the value just
                                // recalculated for it. The result of each update is not checked.
                                blnColFail = csReportFlex.UpdateQuery(dbToken, strRunCareerSt);

                                EmployeeAdapter empObj = new EmployeeAdapter();
                                string empNo; string dteYear1; int dteMth1; string tmpGroup;
                                empNo = dr1["EMP_NO"].ToString().TrimEnd(); dteYear1 = ConvertUtil.ConvertObjToDateTime(dr1["PAY_EFFECTIVE_DATE"].ToString().TrimEnd()).ToString("yyyy"); dteMth1 = ConvertUtil.ConvertObjToInt(ConvertUtil.ConvertObjToDateTime(dr1["PAY_EFFECTIVE_DATE"].ToString().TrimEnd()).ToString("MM"));
                                tmpGroup = csReportFlex.DlookUpStr(dbToken, "PAY_GROUP", "EMPLOYEE", "EMP_NO='" + SqlText(empNo.ToString().TrimEnd()) + "' ");
                            }
                        }
                    }




                    // The tag is cleared because the reference number repeats for the same user on
                    // the same day. A later import would otherwise backfill and recalculate these
                    // rows again.
                    strRunCareerSt = "  Update EMP_PROS Set Import_ID=null    Where Import_ID='" + refno + "' ";
                    blnColFail = csReportFlex.UpdateQuery(dbToken, strRunCareerSt);



                }
                // Returns "PASSED", or the last insert or update failure from the second pass;
                // that failure does not undo the changes already applied to EMP_PROS.
                return msgRes;
            }


        }
        #endregion



    }
}
