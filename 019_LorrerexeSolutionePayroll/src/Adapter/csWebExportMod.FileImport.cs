/*
 * Validates and loads payroll import files that are described by an import template.
 * ProcessFileImport drives the flow: it checks that the template is active, prepares per-user
 * error and reference tables, and checks each pending file's column count and data types against
 * the template. It then runs row validation and stops if any error was logged. Only then does
 * ProcessTableRef copy amounts into TABLE_REF. ValidateIC and CheckICCode compute and append an
 * identity-number check letter, and log failures to a caller-named error table.
 */
#region Using Directives

using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Lorrerex.DbUtil;
using System.Data.SqlClient;

#endregion

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class csWebExportMod
    {
        /// <summary>
        /// Doubles every single quote so the value can be placed inside a '...' SQL literal; null
        /// is returned as null, which string concatenation then treats as empty.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket inside it, so the name
        /// is read as one identifier; null becomes the empty identifier [].
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Expects the 8-character number without its check letter and returns it with the letter
        /// appended, or "NOT PASSED" after writing one row to filerrlogname. When isTrial is "N",
        /// the result is also written to Employee.NEW_IC. ic must not be null, because its Length
        /// is read first.
        /// </summary>
        public static string ValidateIC(string ic, string filerrlogname, string fileimportname, string filenametemp, string empno, string userid, string isTrial)
        {
            int check1, check2, check3, check4, check5, check6, check7, check8;
            string st;
            bool bStatus = false;
            string icnum = "NOT PASSED";
            DbToken myDbToken = new DbToken();
            myDbToken = csReportFlex.GetDataConnToken();

            // Both rejection branches insert into the error log through a SELECT with no FROM, so
            // exactly one row is written, and "NOT PASSED" is returned.
            if (ic.Length != 8)
            {
                bStatus = csReportFlex.UpdateQuery2(myDbToken, " Insert into " + filerrlogname + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG) " +
                        " Select top 1 '" + EscapeSql(fileimportname) + "', '" + EscapeSql(filenametemp) + "' , '" + EscapeSql(userid) + "', 'Invalid NRIC for employee : " + EscapeSql(empno) + " - NRIC : " + EscapeSql(ic) + "' ");
                icnum = "NOT PASSED";
                return icnum;
            }
            else
            {
                st = ic.Substring(0, 1);
                if (st != "T" && st != "S")
                {
                    bStatus = csReportFlex.UpdateQuery2(myDbToken, " Insert into " + filerrlogname + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG) " +
                        " Select top 1 '" + EscapeSql(fileimportname) + "', '" + EscapeSql(filenametemp) + "' , '" + EscapeSql(userid) + "', 'Invalid first digit NRIC for employee : " + EscapeSql(empno) + " - NRIC : " + EscapeSql(ic) + "' ");
                    icnum = "NOT PASSED";
                    return icnum;
                }
                else
                {
                    // Characters 1 to 7 are turned into digits one by one; character 0 is the
                    // prefix letter and is not weighted.
                    check1 = Lorrerex.DataUtil.ConvertUtil.ConvertObjToInt(ic.Substring(1, 1));
                    check2 = Lorrerex.DataUtil.ConvertUtil.ConvertObjToInt(ic.Substring(2, 1));
                    check3 = Lorrerex.DataUtil.ConvertUtil.ConvertObjToInt(ic.Substring(3, 1));
                    check4 = Lorrerex.DataUtil.ConvertUtil.ConvertObjToInt(ic.Substring(4, 1));
                    check5 = Lorrerex.DataUtil.ConvertUtil.ConvertObjToInt(ic.Substring(5, 1));
                    check6 = Lorrerex.DataUtil.ConvertUtil.ConvertObjToInt(ic.Substring(6, 1));
                    check7 = Lorrerex.DataUtil.ConvertUtil.ConvertObjToInt(ic.Substring(7, 1));

                    //'NRIC calculation 
                    int total;
                    // Weights are 2,7,6,5,4,3,2. For example, S1234567 gives 2+14+18+20+20+18+14 =
                    // 106.
                    total = check1 * 2 + check2 * 7 + check3 * 6 + check4 * 5 + check5 * 4 + check6 * 3 + check7 * 2;

                    int total2;
                    // A "T" prefix shifts the sum by 4 before the modulus, so the same digits give
                    // a different letter than with "S".
                    if (st == "T")
                    {
                        total2 = total + 4;
                    }
                    else
                    {
                        total2 = total;
                    }

                    // With a non-negative sum, the remainder is 0 to 10, so check8 is 1 to 11. For
                    // S1234567: 106 % 11 = 7, check8 = 4, which gives "D". For T1234567: 110 % 11
                    // = 0, check8 = 11, which gives "J".
                    check8 = 11 - (total2 % 11);
                    icnum = CheckICCode(check8, ic);
                    // The employee row is updated only in a non-trial run, and only when a letter
                    // code was produced.
                    if (icnum != "" && icnum != "NOT PASSED")
                    {
                        if (isTrial == "N")
                        {
                            bStatus = csReportFlex.UpdateQuery2(myDbToken, " Update Employee Set NEW_IC= '" + EscapeSql(icnum) + "' where  RTRIM(Emp_No)= RTRIM ( '" + EscapeSql(empno) + "' ) ");
                        }
                    }
                    return icnum;
                }
            }
        }
        /// <summary>
        /// Maps 1 to 9 onto A to I, 10 onto Z and 11 onto J. Any other number maps to an empty
        /// suffix, and the input is then returned unchanged.
        /// </summary>
        public static string CheckICCode(int num, string ic)
        {
            string icstr;
            if (num ==1)
            { icstr = "A"; }
            else if (num ==2)
            { icstr = "B"; }
            else if (num ==3)
            { icstr = "C"; }
            else if (num ==4)
            { icstr = "D"; }
            else if (num ==5)
            { icstr = "E"; }
            else if (num ==6)
            { icstr = "F"; }
            else if (num ==7)
            { icstr = "G"; }
            else if (num ==8)
            { icstr = "H"; }
            else if (num ==9)
            { icstr = "I"; }
            else if (num ==10)
            { icstr = "Z"; }
            else if (num ==11)
            { icstr = "J"; }
            else
            { icstr = ""; }
            
            icstr = ic + icstr;
            return icstr;
        }
        /// <summary>
        /// Opens a connection and asks the EMPLOYEE business object to build the calendar for one
        /// employee over FromDate to ToDate. The year is the first four characters of logonperiod,
        /// with trailing spaces trimmed. Returns an empty string when no exception is thrown.
        /// </summary>
        public static string GenerateEmployeeCalendar(string logonperiod, string sPayGroup, string empID, DateTime FromDate, DateTime ToDate)
        {
            DbConnect dbCon = new DbConnect();

            DbToken dbTokenSess = new DbToken();
            dbTokenSess = csReportFlex.GetDataConnToken();

            dbCon.OpenConnection(dbTokenSess);
            Lorrerex.PayrollCore.BusinessLogic.EMPLOYEE emp = new Lorrerex.PayrollCore.BusinessLogic.EMPLOYEE(dbCon.dbConn,dbCon.dbTrans);
            // logonperiod must have at least four characters that parse as an integer, or
            // Substring or Convert throws.
            emp.CalculateCalendar(Convert.ToInt32(logonperiod.Substring(0, 4).TrimEnd()), sPayGroup, empID, FromDate, ToDate);
            dbCon.CloseConnection();
          return "";
        }
        /// <summary>
        /// Builds TABLE_REF rows from every pending, non-deleted import file of the template. Each
        /// non-EMPCODE template column gives one INSERT ... SELECT over the whole temp table, so
        /// each temp-table row becomes one TABLE_REF row per amount column. The user id comes from
        /// the session token, so an EPayrollToken must be in session. Always returns an empty
        /// string.
        /// </summary>
        public static string ProcessTableRef(string tempid, int idxempcode, int idxfldamt)
        {
            string result = "";
            string fname = "";
            string pcode = "";
            string userid = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();

            DbToken dbTokenSess = new DbToken();
            dbTokenSess = csReportFlex.GetDataConnToken();

            DataTable dataTable = new DataTable();
            dataTable = csReportFlex.FillDataSetForReport(dbTokenSess, "Select  * from IMPFLLOG Where  isnull(IsProcess,'F')='F' and isnull(StatusFile,space(0)) <> 'DELETED' and TempID='" + EscapeSql(tempid) +"' ", "TBLFILELOOP");
            string sTempTable = "";
            string sFiledTempTable = "";
            string sEmpNoField = "";
            string sAmount = "";
            bool qryStatus = false;
            foreach (DataRow p1 in dataTable.Rows)
            {
                sTempTable = p1["TempTable"].ToString().TrimEnd();
                sFiledTempTable = p1["IMPFILENAME"].ToString().TrimEnd();
                DataTable t1 = new DataTable();
                // Only the column names are needed, so one row is fetched; COLUMNSEQ values are
                // used as zero-based positions into these columns.
                t1 = csReportFlex.FillDataSetForReport(dbTokenSess, "Select top 1 * from " + sTempTable, "TBLTESTPROCESSFILE");
                sEmpNoField = t1.Columns[idxempcode].ColumnName.ToString().TrimEnd();
                sAmount = t1.Columns[idxfldamt].ColumnName.ToString().TrimEnd();
                        DataTable dataTable2 = new DataTable();
                        // Lists the sequence of every template column other than EMPCODE. Each
                        // listed sequence must be a valid column position in the file, or the
                        // Columns indexer throws.
                        dataTable2 = csReportFlex.FillDataSetForReport(dbTokenSess, "Select cast(COLUMNSEQ as varchar(10)) as ColSeq from IMPORTTRXDT Where TEMPID='" + EscapeSql(tempid) + "' and FieldCode <> 'EMPCODE' ", "TBLCHECK");
                        int cntcol = dataTable2.Rows.Count;
                        int iter = 0;
                        string fldamtEE = "";
                        string fldamtER = "";
                        string ctype = "";
                        string acolseq = "";
                        string bcolseq = "";
                        foreach (DataRow row2 in dataTable2.Rows)
                        {
                            iter++;
                            pcode = row2["ColSeq"].ToString().TrimEnd();
                            if (pcode != "")
                            {
                                fname = t1.Columns[Convert.ToInt32(pcode)].ColumnName.ToString().TrimEnd();
                                // The field code decides whether the column's values go to
                                // VALUE_EE or VALUE_ER.
                                ctype = csReportFlex.DlookUpStr(dbTokenSess, "FIELDCODE", "IMPORTTRXDT", "COLUMNSEQ=" + pcode.TrimEnd() + " and TempID='" + EscapeSql(tempid) + "' ");
                                if (ctype == "AMOUNT EE")
                                {
                                    bcolseq = pcode;
                                    fldamtEE = t1.Columns[Convert.ToInt32(pcode)].ColumnName.ToString().TrimEnd();
                                }
                                else if (ctype == "AMOUNT ER")
                                {
                                    acolseq = pcode;
                                    fldamtER = t1.Columns[Convert.ToInt32(pcode)].ColumnName.ToString().TrimEnd();
                                }
                                string tblname = "";
                                // An "AMOUNT EE" column fills VALUE_EE and writes 0 to VALUE_ER.
                                // Any other code takes the else branch, which writes 0 to VALUE_EE
                                // and puts the column held in fldamtER into VALUE_ER. The pay code
                                // is read from IMPORTTRXDT by the same sequence, and rate,
                                // frequency and currency are fixed literals.
                                if (ctype == "AMOUNT EE")
                                {
                                    tblname = " Insert into TABLE_REF ( UserID, TABLE_NAME, FIELD,  VALUE_EE, VALUE_ER, " +
                                    " EMP_NO, RATE, FREQUENCY, CURR_CODE, EXRATE, DOCNAME ) " +
                                    " Select '" + EscapeSql(userid) + "' , 'P_HTRX', (Select top 1 PayCode from IMPORTTRXDT Where COLUMNSEQ=" + pcode.TrimEnd() + " and TempID='" + EscapeSql(tempid) + "' ) , [" + fldamtEE + "] , 0 , " +
                                    " " + QuoteIdentifier(sEmpNoField) + ", 1,1, 'SGD',  null, '" + EscapeSql(sFiledTempTable) + "'  from " + sTempTable + "";
                                }
                                else
                                {
                                    tblname = " Insert into TABLE_REF ( UserID, TABLE_NAME, FIELD,  VALUE_EE, VALUE_ER, " +
                                    " EMP_NO, RATE, FREQUENCY, CURR_CODE, EXRATE, DOCNAME ) " +
                                    " Select '" + EscapeSql(userid) + "' , 'P_HTRX', (Select top 1 PayCode from IMPORTTRXDT Where COLUMNSEQ=" + pcode.TrimEnd() + " and TempID='" + EscapeSql(tempid) + "' ) , 0,  [" + fldamtER + "] , " +
                                    " " + QuoteIdentifier(sEmpNoField) + ", 1,1, 'SGD', null,  '" + EscapeSql(sFiledTempTable) + "'  from " + sTempTable + "";
                                }

                                // The query status is not checked, so a failed insert does not
                                // stop the other columns or files.
                                qryStatus = csReportFlex.UpdateQuery2(dbTokenSess, tblname);

                            }
                        }
            }
            return result;
        }
        /// <summary>
        /// Returns "PASSED" or a message. It returns early if the template is inactive, if the
        /// amount or employee column is not defined, if any file fails the structure checks, or if
        /// validation logged errors. It only reaches ProcessTableRef when none of these happen. The
        /// session must hold an EPayrollToken.
        /// </summary>
        public static string ProcessFileImport(string tempid)
        {
            string result = "PASSED";
            string userid = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            string sqlstrLoop = " Select * from IMPORTTRXHD Where TempID='" + EscapeSql(tempid) + "' ";
            DbToken dbTokenSess = csReportFlex.GetDataConnToken();

            DbToken myDbToken = new DbToken();
            myDbToken = csReportFlex.GetDataConnToken();

            DataTable dataTable;
            DataTable dataTable2 = new DataTable();

            dataTable = csReportFlex.FillDataSetForReport(myDbToken, sqlstrLoop, "TBLIMPHEAD");

            sqlstrLoop = " Select * from IMPORTTRXDT Where TempID='" + EscapeSql(tempid) + "' ";
            DataTable dataTable1 = new DataTable();
            dataTable1 = csReportFlex.FillDataSetForReport(myDbToken, sqlstrLoop, "TBLIMPDETAIL");

            // Rows[0] assumes the template header exists; with no header row this throws before
            // any table is created.
            if (dataTable.Rows[0]["TEMPISACTIVE"].ToString().TrimEnd() != "T")
            {
                result = tempid + " is not active template.";
                return result;
            }

            // Both work-table names include the template id and upper-cased user id, so concurrent
            // users of one template get separate tables. The "#" prefix makes them SQL Server
            // temporary tables.
            string tblnameString = " " + QuoteIdentifier("#IMPERRLOG" + tempid + userid);
            string tblnameRef = " " + QuoteIdentifier("#TBLREF" + tempid + userid);
            // The drop runs before SELECT INTO, because SELECT INTO fails if the table already
            // exists. Its status is ignored, so a missing table is harmless. The error log starts
            // with whatever rows IMPERRLOG holds and gets IMPERRLOG's column layout.
            bool qryStatus = csReportFlex.UpdateQuery2(myDbToken, " DROP TABLE " + tblnameString + " ");
            qryStatus = csReportFlex.UpdateQuery2(myDbToken, " Select * into " + tblnameString + " from IMPERRLOG ");
            qryStatus = csReportFlex.UpdateQuery2(myDbToken, " Select * into " + tblnameRef + " from IMPTABLEREFS where EMPNO = '$#$$#64D' ");

            string fmtfile = dataTable.Rows[0]["TEMPFORMAT"].ToString().TrimEnd();
            // The number of detail rows is the column count every import file must have.
            int Col = dataTable1.Rows.Count;
            // The DlookUpStr result is a single sequence value: one for an amount column and one
            // for the employee column. Each is used as a zero-based column index. An empty result
            // means the template lacks that field, and the method returns before any file is read.
            string chkcol = csReportFlex.DlookUpStr(myDbToken, "cast(COLUMNSEQ as varchar(10))", "IMPORTTRXDT", "TEMPID='" + EscapeSql(tempid) + "' and FieldCode <> 'EMPCODE' ");
            string newchkcol = csReportFlex.DlookUpStr(myDbToken, "cast(COLUMNSEQ as varchar(10))", "IMPORTTRXDT", "TEMPID='" + EscapeSql(tempid) + "' and FieldCode = 'EMPCODE' ");
            int idxfldamt = 0;
            int idxfldemp = 0;
            if (chkcol !="")
            {
                idxfldamt = Convert.ToInt32(chkcol); //Data Amount field index in table_ref
            }
            else
            {
                 return "Amount column was not define in Template " + tempid;
            }
           

            if (newchkcol != "")
            {
                idxfldemp = Convert.ToInt32(newchkcol); 
            }
            else
            {
                 return "Employee Code column was not define in Template " + tempid;
            }
          
            string fldempcode = "";
            string fldamt = "";

            #region "metadata diff checking"
            DataTable dataTable3 = new DataTable();
            dataTable3 = csReportFlex.FillDataSetForReport(myDbToken, "Select  * from IMPFLLOG Where isnull(IsProcess,'F')='F' and isnull(StatusFile,space(0)) <> 'DELETED' and TEMPID='" + EscapeSql(tempid) + "' ", "TBLFILELOOP");
            string sTempTable = "";
            string sFiledTempTable = "";
            bool qryStatus2 = false;
            bool isError = false;
            bool tchk = false;
            // First pass: only structure is checked and errors are collected. Nothing is imported
            // until every pending file passes.
            foreach (DataRow row in dataTable3.Rows)
            {
                sTempTable = row["TempTable"].ToString().TrimEnd();
                DataTable dataTable6 = new DataTable();
                dataTable6 = csReportFlex.FillDataSetForReport(myDbToken, "Select top 1 * from " + sTempTable, "TBLTESTPROCESSFILE");
                // A column-count mismatch logs an error and skips this file's other checks,
                // because the template's indexes may not exist in it.
                if (dataTable6.Columns.Count != Col)
                {
                    qryStatus2 = csReportFlex.UpdateQuery2(myDbToken, " Insert into " + tblnameString + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG) " +
                            " Select '" + EscapeSql(row["IMPFILENAME"].ToString().TrimEnd()) + "','" + EscapeSql(sTempTable) + "','" + EscapeSql(userid) + "','Import file column count [" + dataTable6.Columns.Count.ToString().TrimEnd() + "] not match with Template : " + EscapeSql(tempid) + " [" + Col.ToString().TrimEnd() + "] ' ");
                    isError = true;
                    continue;
                }
                // These names are overwritten for each file that passes the count check, so the
                // values from the last such file are the ones later passed to validateDataImport
                // for every file.
                fldempcode = dataTable6.Columns[idxfldemp].ColumnName.ToString().TrimEnd();
                fldamt = dataTable6.Columns[idxfldamt].ColumnName.ToString().TrimEnd();
                // The employee-number column must have been loaded as a .NET string type;
                // otherwise an error row is logged, and the checks continue.
                if (dataTable6.Columns[idxfldemp].DataType != System.Type.GetType("System.String"))
                {
                    qryStatus2 = csReportFlex.UpdateQuery2(myDbToken, " Insert into " + tblnameString + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG) " +
                            " Select '" + EscapeSql(row["IMPFILENAME"].ToString().TrimEnd()) + "','" + EscapeSql(sTempTable) + "','" + EscapeSql(userid) + "','Invalid data type in Employee No [" + EscapeSql(fldempcode) + "]. It must be String.  Template : " + EscapeSql(tempid) + " [" + Col.ToString().TrimEnd() + "] ' ");
                    isError = true;
                }
                DataTable dataTable8 = new DataTable();
                dataTable8 = csReportFlex.FillDataSetForReport(myDbToken, "Select cast(COLUMNSEQ as varchar(10)) as ColSeq from IMPORTTRXDT Where TEMPID='" + EscapeSql(tempid) + "' and FieldCode <> 'EMPCODE' ", "TBLCHECK");


                foreach (DataRow row2 in dataTable8.Rows)
                {
                    chkcol = row2["ColSeq"].ToString().TrimEnd();
                    // Multiplying the column by a number acts as a probe: if SQL cannot evaluate
                    // it, OpenTable returns false and the column is reported as non-numeric.
                    string qryssql2 = "Select [" + dataTable6.Columns[Convert.ToInt32(chkcol)].ColumnName.ToString().TrimEnd() + "] * 0.2323  from " + sTempTable;
                    tchk = csReportFlex.OpenTable(myDbToken, qryssql2, "TBLPROCDATA");
                    if (!tchk)
                    {
                        qryStatus2 = csReportFlex.UpdateQuery2(myDbToken, " Insert into " + tblnameString + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG) " +
                            " Select '" + EscapeSql(row["IMPFILENAME"].ToString().TrimEnd()) + "','" + EscapeSql(sTempTable) + "','" + EscapeSql(userid) + "','Invalid data type in column amount [" + EscapeSql(dataTable6.Columns[Convert.ToInt32(chkcol)].ColumnName.ToString().TrimEnd()) + "]. Expected numeric data.  Template : " + EscapeSql(tempid) + "  ' ");
                        isError = true;
                    }
                }
            }
            // Any structural error stops here, so validateDataImport and ProcessTableRef never see
            // a malformed file.
            if (isError)
            {
                result = "Data error found in file import.";
                return result;
            }

             string sqlstr = "";
             // Second pass: each pending file is validated row by row. validateDataImport gets the
             // error-table name and writes its findings there.
             foreach (DataRow row in dataTable3.Rows)
             {
                 sTempTable = row["TempTable"].ToString().TrimEnd();
                 sFiledTempTable = row["IMPFILENAME"].ToString().TrimEnd();
                 validateDataImport(sTempTable, sFiledTempTable, userid, fldempcode, fldamt, tblnameString);
             }

            // Rows in the error table at this point mean structural or row validation failed, and
            // the import is refused. Any rows copied from IMPERRLOG when the table was created are
            // counted as well.
            sqlstr = "Select * from  " + tblnameString + "";
            dataTable2 = csReportFlex.FillDataSetForReport(myDbToken, sqlstr, "TBLERRORLOG");
            if (dataTable2 != null)
            {
                if (dataTable2.Rows.Count > 0)
                {
                    result = "Data error found in file import.";
                    dataTable2.Dispose();
                    return result;
                }
            }
            #endregion

            #region "infotable module - directly insert into infotable"
            // The string returned by ProcessTableRef is ignored; this method still returns
            // "PASSED".
            ProcessTableRef(tempid, idxfldemp, idxfldamt);
            return result;
            #endregion

        }
    }
}
