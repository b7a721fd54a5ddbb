/*
 * Validates pending allowance import files against an import template and then merges their rows
 * into the EMP_ALW table. The template header and detail rows (IMPORTTRXHD, IMPORTTRXDT) are read
 * first, and the pending files are listed from IMPFLLOG. Each file's staging table is paired with
 * the template column by column. Phase one checks the columns, key fields and data types. It then
 * runs the generated UPDATE and INSERT against a temp copy of EMP_ALW, logging problems to a
 * per-user temp error table. Only when phase one ends with "PASSED" does phase two rebuild the
 * same SQL and apply it to EMP_ALW itself.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.Solution.TRX;
using Lorrerex.Misc;
using Lorrerex.Misc.Xpression;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
	/// <summary>
	/// Summary description for csWebExportMod.
	/// </summary>
	public partial class csWebExportMod
	{

        /// <summary>
        /// Returns "PASSED" when every pending file for the template validates and merges, or else
        /// the message of the first blocking problem or of the last failed statement. The
        /// lblProgress argument is not read by this code. The method needs the session to hold both
        /// EPayrollToken and LoginToken, because the casts on the first lines read them directly.
        /// </summary>
        public static string ProcessFileImportAllowance(String tempid, System.Web.UI.WebControls.Label lblProgress )
        {
            // The literal "PASSED" is the success marker; every other value of result is a
            // user-facing message, and the check before phase two compares against it exactly.
            string result = "PASSED";
            string UserID = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            string currperiod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            // Single quotes are doubled so the template id can sit inside a SQL string literal:
            // A'B becomes A''B. A null tempid becomes an empty string, which matches no template
            // row.
            string tempidSql = (tempid ?? "").Replace("'", "''");
            string sql = " Select * from IMPORTTRXHD Where TempID='" + tempidSql + "' ";
            DbToken conn = csReportFlex.GetDataConnToken();
            conn = csReportFlex.GetDataConnToken();
            string Filesql = "";
            DataTable dt1 = new DataTable();
            dt1 = csReportFlex.FillDataSetForReport(conn, sql, "TBLIMPHEAD");
            sql = " Select * from IMPORTTRXDT Where TempID='" + tempidSql + "' ";
            DataTable dtd = new DataTable();
            dtd = csReportFlex.FillDataSetForReport(conn, sql, "TBLIMPDETAIL");
            // Only the first header row is read. A TEMPISACTIVE value other than "T", after
            // trailing blanks are trimmed, stops the import before any table is touched.
            if (dt1.Rows[0]["TEMPISACTIVE"].ToString().TrimEnd() != "T")
            {
                result = tempid + " is not active template.";
                return result;
            }


            // The error-log and reference table names combine the template id and the user id, so
            // each user and template pair has its own table. QuoteTempTableName brackets the name,
            // and the leading space keeps it apart from the preceding SQL keyword.
            string tbimpErr = " " + QuoteTempTableName("#IMPERRLOG" + tempid + UserID);
            string tbimpRef = " " + QuoteTempTableName("#TBLREF" + tempid + UserID);
            // The drop runs before SELECT INTO because SELECT INTO fails when the target already
            // exists. Its result is ignored, so a first run with no table is harmless.
            bool ok = csReportFlex.UpdateQuery2(conn, " DROP TABLE " + tbimpErr + " ");

            // The per-user error table takes its columns, and any rows, from IMPERRLOG. Every
            // later validation message is inserted here with the file name, staging table and user
            // id.
            ok = csReportFlex.UpdateQuery2(conn, " Select * into " + tbimpErr + " from IMPERRLOG ");

            string vformat = dt1.Rows[0]["TEMPFORMAT"].ToString().TrimEnd();
            string ecol = "";
            string ecolxl = "";

            foreach (DataRow dr2 in dtd.Rows )
            {

                if (dr2["FIELDCODE"].ToString().TrimEnd() == "EMP_NO")
                {
                    ecol = dr2["COLUMNSEQ"].ToString().TrimEnd();
                    ecolxl = dr2["COLUMNXLSEQ"].ToString().TrimEnd();
                }

            }

            DataTable dtl = new DataTable();
            // Pending files are those whose IsProcess is null or 'F' and whose StatusFile is not
            // 'DELETED'. Each row names the uploaded file (IMPFILENAME) and the staging table that
            // holds its data (TempTable).
            dtl = csReportFlex.FillDataSetForReport(conn, "Select  * from IMPFLLOG Where  isnull(IsProcess,'F')='F' and isnull(StatusFile,space(0)) <> 'DELETED' and TempID='" + tempidSql + "' ", "TBLFILELOOP");


            string FileTable = "";
            string fileImp = "";
            string sqle = "";
            string sqlempcol = "";
            string sqlfieldempcol = "";
            string sqlcolFil = "";
            bool t;
            string dataType = "";
            string col1 = "";
            string col2 = "";
            string col3 = "";
            string col4 = "";
            string col5 = "";
            string coln = "";
            int colcount2 = 0;
            double colcount3 = 0;
            DateTime colcount4 = Convert.ToDateTime("1899-12-31");
			int colcount5 = 0;
			int colcount6 = 0;
            string def = "";
            int fl = 0;

            foreach (DataRow dr in dtl.Rows)
            {
                // The file name is quote-escaped because it is written into error-log INSERT
                // statements as a string literal. TempTable is used unquoted as a table name.
                FileTable = dr["TempTable"].ToString().TrimEnd();
                fileImp = dr["IMPFILENAME"].ToString().TrimEnd().Replace("'", "''");
                sqlempcol = "";
                sqlfieldempcol = "";
                col5 = "";
                col1 = "";
                col2 = "";
                col3 = "";
                col4 = "";

                //field in template
                DataTable dtc = new DataTable();
                // Template fields are ordered by COLUMNSEQ, so template row ii pairs with staging
                // column ii by position. For example, if COLUMNSEQ 1 is EMP_NO and the staging
                // table's first column is F1, then F1 supplies the employee number.
                dtc = csReportFlex.FillDataSetForReport(conn, "Select cast(COLUMNSEQ as varchar(10)) as ColSeq, *  from IMPORTTRXDT Where TEMPID='" + tempidSql + "' Order by COLUMNSEQ ", "TBLCHECK");
                colcount5 = dtc.Rows.Count;

                //field in imported file
                DataTable dtfile = new DataTable();
                dtfile = csReportFlex.FillDataSetForReport(conn, "Select top 1 * from " + FileTable + " ", "TBLCHECKCOLFILE");
                colcount6 = dtfile.Columns.Count;

                // This count check also ensures that dtc.Rows[ii] exists for every staging column
                // index used by the loops below. For example, a file with 5 columns against a
                // 4-field template returns at once, and nothing is logged.
                if (colcount6 != colcount5)
                {
                    result = "Column count in File Import does`nt match with column count in template. Template ID : " + tempid;
                    return result;
                }

                
                
                // This first pass only finds which staging columns carry the four key fields
                // (employee number, allowance code, effective date and end date). Only fields for
                // which CekFieldName returns true for EMP_ALW are considered.
                for (int ii = 0; ii < colcount6; ii++)
                {
                    DataRow dt = dtc.Rows[ii];

                    t = csReportFlex.CekFieldName("EMP_ALW", dt["FIELDCODE"].ToString().TrimEnd());
                    if (t == true)
                    {
                        dataType = csReportFlex.GetDataType("EMP_ALW", dt["FIELDCODE"].ToString().TrimEnd());

                        if (dt["FIELDCODE"].ToString().TrimEnd().ToUpper() == "EMP_NO")
                        {
                            col1 = dtfile.Columns[ii].ColumnName.ToString().TrimEnd();
                        }

                        if (dt["FIELDCODE"].ToString().TrimEnd().ToUpper() == "ALLOW_CODE")
                        {
                            col2 = dtfile.Columns[ii].ColumnName.ToString().TrimEnd();
                        }

                        if (dt["FIELDCODE"].ToString().TrimEnd().ToUpper() == "EFFDATE")
                        {
                            col3 = dtfile.Columns[ii].ColumnName.ToString().TrimEnd();
                        }

                        if (dt["FIELDCODE"].ToString().TrimEnd().ToUpper() == "ENDDATE")
                        {
                            col4 = dtfile.Columns[ii].ColumnName.ToString().TrimEnd();
                        }

                        
                    }

                }

                // All four key columns must be mapped, since the UPDATE joins on them and the
                // INSERT duplicate check concatenates them. The first missing one is logged and
                // returned, which ends the whole call.
                if (col1 == "")
                {
                    ok = csReportFlex.UpdateQuery2(conn, " Insert into " + tbimpErr + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', 'Employee No field is mandatory field. It must exist in template.' ");
                    result = "Employee No field is mandatory field. It must exist in template.";
                    return result;
                }

                if (col2 == "")
                {
                    ok = csReportFlex.UpdateQuery2(conn, " Insert into " + tbimpErr + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', 'Allowance Code field is mandatory field. It must exist in template.' ");
                    result = "Allowance Code field is mandatory field. It must exist in template.";
                    return result;
                }
                if (col3 == "")
                {
                    ok = csReportFlex.UpdateQuery2(conn, " Insert into " + tbimpErr + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', 'Effective Date field is mandatory field. It must exist in template.' ");
                    result = "Effective Date field is mandatory field. It must exist in template.";
                    return result;
                }
                if (col4 == "")
                {
                    ok = csReportFlex.UpdateQuery2(conn, " Insert into " + tbimpErr + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', 'End Date field is mandatory field. It must exist in template.' ");
                    result = "End Date field is mandatory field. It must exist in template.";
                    return result;
                }


                DataTable dtecolfiletemp = new DataTable();
                // Allowance codes are matched against Allownce rows whose Year equals the first
                // four characters of the login period; a period of 202403 filters on Year =
                // '2024'. A null code is compared as an empty string.
                dtecolfiletemp = csReportFlex.FillDataSetForReport(conn, "  Select  '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', [" + SqlName(col2) + "] + ' was not defined yet in Allowance table. Please define in allowance table'   from " + FileTable + " where Rtrim(isnull([" + SqlName(col2) + "],space(0))) not in (Select Allow_Code from Allownce where  RTRIM(Year) ='" + currperiod.Substring(0, 4).TrimEnd() + "' ) ", "TBLCEKALW");
                // The same query is run twice: as a SELECT to learn whether any bad codes exist,
                // and as an INSERT that writes one log row per bad code.
                ok = csReportFlex.UpdateQuery2(conn, " Insert into " + tbimpErr + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)   Select  '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', [" + SqlName(col2) + "] + ' was not defined yet in Allowance table. Please define in allowance table'   from " + FileTable + " where Rtrim(isnull([" + SqlName(col2) + "],space(0))) not in (Select Allow_Code from Allownce where  RTRIM(Year) ='" + currperiod.Substring(0, 4).TrimEnd() + "' ) ");
                // An undefined allowance code sets the result but does not return. The remaining
                // files are still checked, and the non-PASSED result later keeps phase two from
                // running.
                if (dtecolfiletemp != null && dtecolfiletemp.Rows.Count > 0)
                {
                    result = "Allowance code was not defined yet in Allowance table. Please define in allowance table.";
                }
                
                // This second pass checks each mapped column's data and builds three SQL fragments
                // in step. col5 holds the SET list for the UPDATE, sqlempcol holds the target
                // columns of the INSERT, and sqlfieldempcol holds the matching SELECT expressions.
                for (int ii = 0; ii < colcount6; ii++)
                {

                    DataRow dt = dtc.Rows[ii];
                    t = csReportFlex.CekFieldName("EMP_ALW", dt["FIELDCODE"].ToString().TrimEnd());
                    if (t == true)
                    {
                        dataType = csReportFlex.GetDataType("EMP_ALW", dt["FIELDCODE"].ToString().TrimEnd());
                        DataTable dtefile = new DataTable();
                        // The column is selected on its own. A null table is taken as a failed
                        // select and ends the call with an "Invalid data" message.
                        dtefile = csReportFlex.FillDataSetForReport(conn, "Select [" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] from  " + FileTable, "TBLFILENAME");
                        if (dtefile == null)
                        {
                            ok = csReportFlex.UpdateQuery2(conn, " Insert into " + tbimpErr + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', 'Invalid data for column : " + SqlText(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + ".' ");
                            result = "Invalid data for column " + dtfile.Columns[ii].ColumnName.ToString().TrimEnd();
                            return result;
                        }
                        if (dataType == "STRING")
                        {
                            // Each typed lookup reads one non-null value of the column. The code
                            // treats "NOT PASSED", -99999999, 99999.99 or 1899-12-31 (by type) as
                            // a failed read, then logs the column name and the expected type and
                            // returns.
                            coln = csReportFlex.DlookUpStr2(conn, "[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "]", FileTable, "[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] is not null ");
                            if (coln == "NOT PASSED")
                            {
                                ok = csReportFlex.UpdateQuery2(conn, " Insert into " + tbimpErr + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', 'Invalid data for column : " + SqlText(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + ". Expected : String' ");
                                result = "Invalid data for column " + dtfile.Columns[ii].ColumnName.ToString().TrimEnd() + ". Expected : String ";
                                return result;
                            }
                        }
                        else if (dataType == "INTEGER")
                        {
                            colcount2 = csReportFlex.DlookUpInt2(conn, "[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "]", FileTable, "[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] is not null ");
                            if (colcount2 == -99999999)
                            {
                                ok = csReportFlex.UpdateQuery2(conn, " Insert into " + tbimpErr + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', 'Invalid data for column : " + SqlText(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + ". Expected : Integer' ");
                                result = "Invalid data for column " + dtfile.Columns[ii].ColumnName.ToString().TrimEnd() + ". Expected : Integer ";
                                return result;
                            }
                        }
                        else if (dataType == "FLOAT")
                        {
                            colcount3 = csReportFlex.DlookUpDbl2(conn, "[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "]", FileTable, "[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] is not null ");
                            if (colcount3 == 99999.99)
                            {
                                ok = csReportFlex.UpdateQuery2(conn, " Insert into " + tbimpErr + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', 'Invalid data for column : " + SqlText(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + ". Expected : Float' ");
                                result = "Invalid data for column " + dtfile.Columns[ii].ColumnName.ToString().TrimEnd() + ". Expected : Float ";
                                return result;
                            }
                        }
                        else if (dataType == "DATETIME")
                        {
                            colcount4 = csReportFlex.DlookUpDate2(conn, "[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "]", FileTable, "[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] is not null ");
                            if (colcount4 == Convert.ToDateTime("1899-12-31"))
                            {
                                ok = csReportFlex.UpdateQuery2(conn, " Insert into " + tbimpErr + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', 'Invalid data for column : " + SqlText(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + ". Expected : Date' ");
                                result = "Invalid data for column " + dtfile.Columns[ii].ColumnName.ToString().TrimEnd() + ". Expected : Date ";
                                return result;
                            }
                        }


                        // The data type from GetDataType picks the fragment shape. A type outside
                        // STRING, INTEGER, FLOAT and DATETIME adds nothing to the fragments,
                        // although the comma logic below still runs for it.
                        if (dataType == "STRING")
                        {
                            fl = csReportFlex.GetFieldLength("EMP_ALW", dt["FIELDCODE"].ToString().TrimEnd());

                            // In the UPDATE, a null or blank file value keeps the current EMP_ALW
                            // value. Any other value is cut to the EMP_ALW field length fl: with
                            // fl = 10, ABCDEFGHIJKL is stored as ABCDEFGHIJ.
                            col5 = col5 + "EMP_ALW.[" + dt["FIELDCODE"].ToString().TrimEnd() + "] = case when  ( isnull ( RTRIM ( cast (  " + FileTable + ".[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] as nvarchar(3000))  ) ,'') = '' ) then EMP_ALW.[" + dt["FIELDCODE"].ToString().TrimEnd() + "] else isnull(SubString(cast(" + FileTable + ".[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] as nvarchar(500)),1," + fl.ToString().TrimEnd() + ") , '" + dt["DEFAULTVALUE"].ToString().TrimEnd() + "' )   end  ";


                            sqlempcol = sqlempcol + "[" + dt["FIELDCODE"].ToString().TrimEnd() + "]";
                            // In the INSERT, the file value is cast to nvarchar(250), cut to fl
                            // characters, and replaced by the template DEFAULTVALUE when null.
                            sqlfieldempcol = sqlfieldempcol + "isnull(Substring(cast([" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] as nvarchar(250)),1," + fl.ToString().TrimEnd() + "),'" + dt["DEFAULTVALUE"].ToString().TrimEnd() + "') ";


                        }
                        else if (dataType == "INTEGER")
                        {
                            // def supplies the fallback inside the UPDATE's isnull. It is set to
                            // "0" only when the template has no default.
                            if (dt["DEFAULTVALUE"].ToString().TrimEnd() == "")
                            {
                                def = "0";
                            }

                            // In the UPDATE, a null or zero integer keeps the existing value: a
                            // file value of 0 leaves the row as it was, while 5 overwrites it with
                            // 5.
                            col5 = col5 + "EMP_ALW.[" + dt["FIELDCODE"].ToString().TrimEnd() + "] = case when  ( isnull ( cast (  " + FileTable + ".[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] as integer ) ,0) = 0 ) then EMP_ALW.[" + dt["FIELDCODE"].ToString().TrimEnd() + "] else isnull(" + FileTable + ".[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "], " + def + " )   end  ";

                            sqlempcol = sqlempcol + "[" + dt["FIELDCODE"].ToString().TrimEnd() + "]";

                            if (dt["DEFAULTVALUE"].ToString().TrimEnd() != "")
                            {
                                sqlfieldempcol = sqlfieldempcol + "isnull([" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "]," + dt["DEFAULTVALUE"].ToString().TrimEnd() + ") ";
                            }
                            else
                            {
                                sqlfieldempcol = sqlfieldempcol + "[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "]";
                            }
                        }

                        else if (dataType == "FLOAT")
                        {
                            if (dt["DEFAULTVALUE"].ToString().TrimEnd() == "")
                            {
                                def = "0";
                            }
                            // Here the template default goes straight into isnull. When it is
                            // empty the text becomes "isnull(T.[c],  )", which the replacements
                            // after the loop turn into "isnull(T.[c] , 0 )".
                            col5 = col5 + "EMP_ALW.[" + dt["FIELDCODE"].ToString().TrimEnd() + "] = case when  ( isnull (  cast (  " + FileTable + ".[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] as Float)  ,0) = 0 ) then EMP_ALW.[" + dt["FIELDCODE"].ToString().TrimEnd() + "] else isnull(" + FileTable + ".[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "], " + dt["DEFAULTVALUE"].ToString().TrimEnd() + " )   end  ";

                            sqlempcol = sqlempcol + "[" + dt["FIELDCODE"].ToString().TrimEnd() + "]";

                            if (dt["DEFAULTVALUE"].ToString().TrimEnd() != "")
                            {
                                sqlfieldempcol = sqlfieldempcol + "isnull([" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "]," + dt["DEFAULTVALUE"].ToString().TrimEnd() + ") ";
                            }
                            else
                            {
                                sqlfieldempcol = sqlfieldempcol + "[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "]";
                            }
                        }

                        else if (dataType == "DATETIME")
                        {
                            if (dt["DEFAULTVALUE"].ToString().TrimEnd() == "")
                            {
                                def = "1899-12-31";
                            }

                            // A date whose text form is null or blank keeps the current EMP_ALW
                            // value. Otherwise the file value is used, with the template default
                            // cast to DateTime as the null fallback.
                            col5 = col5 + "EMP_ALW.[" + dt["FIELDCODE"].ToString().TrimEnd() + "] = case when  ( isnull ( RTRIM ( cast (  " + FileTable + ".[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] as nvarchar(30))  ) ,'') = '' ) then EMP_ALW.[" + dt["FIELDCODE"].ToString().TrimEnd() + "] else isnull(" + FileTable + ".[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "], cast('" + dt["DEFAULTVALUE"].ToString().TrimEnd() + "' as DateTime) )   end  ";

                            sqlempcol = sqlempcol + "[" + dt["FIELDCODE"].ToString().TrimEnd() + "]";

                            if (dt["DEFAULTVALUE"].ToString().TrimEnd() != "")
                            {
                                sqlfieldempcol = sqlfieldempcol + "isnull([" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "],cast('" + dt["DEFAULTVALUE"].ToString().TrimEnd() + "' as DateTime)) ";
                            }
                            else
                            {
                                sqlfieldempcol = sqlfieldempcol + "[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "]";
                            }


                        }


                        // A separator is added after every mapped field unless it is in the last
                        // staging column. So when the last column is not an EMP_ALW field, a
                        // trailing comma is left before the closing parenthesis or FROM, and the
                        // Replace calls below strip it.
                        if (t == true)
                        {
                            if (ii != colcount6 - 1)
                            {
                                sqlempcol = sqlempcol + ", ";
                                sqlfieldempcol = sqlfieldempcol + ", ";
                                
                                col5 = col5 + ", ";
                            }
                        }
                    }
                }
                // Phase one works on a temp copy of EMP_ALW, so the generated UPDATE and INSERT
                // are tried there without changing the real table. The drop comes first so that
                // SELECT INTO can recreate the copy.
                sqle = "#tempEMPALW_" + UserID;
                ok = csReportFlex.UpdateQuery2(conn, "Drop table " + sqle + " ");
                ok = csReportFlex.UpdateQuery2(conn, "Select * into " + sqle + " from EMP_ALW ");


                // This check and the next one only write to the error log. They leave result
                // unchanged, so blank keys or unknown employee numbers do not by themselves stop
                // phase two.
                ok = csReportFlex.UpdateQuery2(conn, " Insert into " + tbimpErr + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', 'Employee No and Allowance code could not be blank. Please check your file.'  from  " + FileTable + " Where ( Isnull([" + SqlName(col2) + "],space(0)) = space(0) ) or ( Isnull([" + SqlName(col1) + "],space(0)) = space(0) )  ");
                ok = csReportFlex.UpdateQuery2(conn, " Insert into " + tbimpErr + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', Isnull([" + SqlName(col1) + "],space(0)) + ' is not exist in employee record. Please check your file.'  from  " + FileTable + " Where Isnull([" + SqlName(col1) + "],space(0)) not in (Select isnull(Emp_No,space(0)) from employee)  ");


                // New rows are those whose concatenated key (employee number, allowance code,
                // effective date, end date, with null dates taken as 19000101) is not already
                // present in the temp copy. Rows whose key already exists are handled by the
                // UPDATE instead.
                Filesql = " Insert into " + sqle + " ( " + sqlempcol + "  )  Select  " + sqlfieldempcol + " from  " + FileTable + " Where RTRIM(" + FileTable + ".[" + SqlName(col1) + "]) + RTRIM(cast(" + FileTable + ".[" + SqlName(col2) + "] as nvarchar(30))) + RTRIM(isnull(" + FileTable + ".[" + SqlName(col3) + "], cast('19000101' as datetime)) ) + RTRIM(isnull(" + FileTable + ".[" + SqlName(col4) + "], cast('19000101' as datetime)) ) not in (Select RTRIM(EMP_NO) +  RTRIM(Allow_Code)  + RTRIM(cast(isnull (EFFDATE , cast('19000101' as datetime)) as nvarchar(30))) + + RTRIM(cast(isnull (ENDDATE , cast('19000101' as datetime)) as nvarchar(30))) from " + sqle + " ) ";
                // Existing rows are matched on all four key columns. The SET list was written
                // against EMP_ALW, so the next line points it at the temp copy.
                string sqle1 = " Update " + sqle + " Set " + col5 + " from " + FileTable + " Where " + sqle + ".Emp_No=" + FileTable + ".[" + SqlName(col1) + "]  and  " + sqle + ".Allow_Code=" + FileTable + ".[" + SqlName(col2) + "]  and  " + sqle + ".Effdate=" + FileTable + ".[" + SqlName(col3) + "]  and  " + sqle + ".EndDate=" + FileTable + ".[" + SqlName(col4) + "] ";

                sqle1 = sqle1.Replace("EMP_ALW.", "" + sqle + ".");


                // Strips the trailing comma left by the separator rule. For example, a template
                // ending in a non-EMP_ALW column gives "[ENDDATE],   )", which becomes "[ENDDATE]
                // ) ", and ",  from " becomes " from ".
                Filesql = Filesql.Replace(", )", " ) ");
                Filesql = Filesql.Replace(",  )", " ) ");
                Filesql = Filesql.Replace(", from ", " from ");
                Filesql = Filesql.Replace(",   )", " ) ");
                Filesql = Filesql.Replace(",  from ", " from ");

                sqle1 = sqle1.Replace(",  from ", " from ");
                sqle1 = sqle1.Replace(" Employee.", " " + sqle + ".");

                // A FLOAT fragment with an empty default ends in a comma before the closing
                // parenthesis. These replacements fill in 0 so the statement parses.
                sqle1 = sqle1.Replace(", )", " , 0 ) ");
                sqle1 = sqle1.Replace(",  )", " , 0 ) ");
                sqle1 = sqle1.Replace(",   )", " , 0 ) ");
                sqle1 = sqle1.Replace(",)", " , 0 ) ");
                sqle1 = sqle1.Replace(", )", " , 0 ) ");

                // The UPDATE runs before the INSERT, so it touches only rows that existed
                // beforehand and not the rows this file is about to add.
                ok = csReportFlex.UpdateQuery2(conn, sqle1);

                // A failed UPDATE is logged and recorded in result, but the INSERT still runs. The
                // recorded message then blocks phase two at the result check.
                if (ok == false)
                {
                    ok = csReportFlex.UpdateQuery2(conn, " Insert into " + tbimpErr + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', 'Failed to update existing Employee Allowance record(s).' ");
                    result = "Failed to update existing Employee Allowance record(s).";
                }


                ok = csReportFlex.UpdateQuery2(conn, Filesql);

                if (ok == false)
                {
                    ok = csReportFlex.UpdateQuery2(conn, " Insert into " + tbimpErr + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', 'Failed to insert new record into Employee Allowance table.' ");
                    result = "Failed to insert new record into Employee Allowance Table.";
                }
            }


            // Any non-PASSED message from phase one is returned here, before EMP_ALW is written.
            // Phase two reads the pending file list again and repeats the mapping for each file.
            if (result != "PASSED")
            {
                return result;
            }
            else
            {
                sqlempcol = "";
                sqlfieldempcol = "";
                col5 = "";
                //move to emp alw

                dtl = csReportFlex.FillDataSetForReport(conn, "Select  * from IMPFLLOG Where  isnull(IsProcess,'F')='F' and isnull(StatusFile,space(0)) <> 'DELETED' and TempID='" + tempidSql + "' ", "TBLFILELOOP");


                foreach (DataRow dr in dtl.Rows)
                {
                    FileTable = dr["TempTable"].ToString().TrimEnd();
                    fileImp = dr["IMPFILENAME"].ToString().TrimEnd().Replace("'", "''");
                    sqlempcol = "";
                    sqlfieldempcol = "";
                    col5 = "";

                    DataTable dtc = new DataTable();
                    dtc = csReportFlex.FillDataSetForReport(conn, "Select cast(COLUMNSEQ as varchar(10)) as ColSeq, *  from IMPORTTRXDT Where TEMPID='" + tempidSql + "' Order by COLUMNSEQ ", "TBLCHECK");
                    colcount5 = dtc.Rows.Count;

                    DataTable dtfile = new DataTable();
                    dtfile = csReportFlex.FillDataSetForReport(conn, "Select top 1 * from " + FileTable + " ", "TBLCHECKCOLFILE2");
                    colcount6 = dtfile.Columns.Count;

                    // The key columns are located again for this file. col1 to col4 keep their
                    // values from earlier passes and are overwritten only where this file maps the
                    // field.
                    for (int ii = 0; ii < colcount6; ii++)
                    {
                        DataRow dt = dtc.Rows[ii];

                        t = csReportFlex.CekFieldName("EMP_ALW", dt["FIELDCODE"].ToString().TrimEnd());
                        if (t == true)
                        {
                            dataType = csReportFlex.GetDataType("EMP_ALW", dt["FIELDCODE"].ToString().TrimEnd());

                            if (dt["FIELDCODE"].ToString().TrimEnd().ToUpper() == "EMP_NO")
                            {
                                col1 = dtfile.Columns[ii].ColumnName.ToString().TrimEnd();
                            }

                            if (dt["FIELDCODE"].ToString().TrimEnd().ToUpper() == "ALLOW_CODE")
                            {
                                col2 = dtfile.Columns[ii].ColumnName.ToString().TrimEnd();
                            }

                            if (dt["FIELDCODE"].ToString().TrimEnd().ToUpper() == "EFFDATE")
                            {
                                col3 = dtfile.Columns[ii].ColumnName.ToString().TrimEnd();
                            }

                            if (dt["FIELDCODE"].ToString().TrimEnd().ToUpper() == "ENDDATE")
                            {
                                col4 = dtfile.Columns[ii].ColumnName.ToString().TrimEnd();
                            }

                        }

                    }

                    // This rebuilds the same SET, column and SELECT fragments as phase one,
                    // without the data checks, which have already passed. It follows the same rule
                    // of skipping fields that are not in EMP_ALW.
                    for (int ii = 0; ii < colcount6; ii++)
                    {

                        DataRow dt = dtc.Rows[ii];
                        t = csReportFlex.CekFieldName("EMP_ALW", dt["FIELDCODE"].ToString().TrimEnd());
                        if (t == true)
                        {
                            dataType = csReportFlex.GetDataType("EMP_ALW", dt["FIELDCODE"].ToString().TrimEnd());
                            if (dataType == "STRING")
                            {
                                fl = csReportFlex.GetFieldLength("EMP_ALW", dt["FIELDCODE"].ToString().TrimEnd());

                                col5 = col5 + "EMP_ALW.[" + dt["FIELDCODE"].ToString().TrimEnd() + "] = case when  ( isnull ( RTRIM ( cast (  " + FileTable + ".[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] as nvarchar(3000))  ) ,'') = '' ) then EMP_ALW.[" + dt["FIELDCODE"].ToString().TrimEnd() + "] else isnull(SubString(cast(" + FileTable + ".[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] as nvarchar(500)),1," + fl.ToString().TrimEnd() + ") , '" + dt["DEFAULTVALUE"].ToString().TrimEnd() + "' )   end  ";


                                sqlempcol = sqlempcol + "[" + dt["FIELDCODE"].ToString().TrimEnd() + "]";
                                sqlfieldempcol = sqlfieldempcol + "isnull(Substring(cast([" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] as nvarchar(250)),1," + fl.ToString().TrimEnd() + "),'" + dt["DEFAULTVALUE"].ToString().TrimEnd() + "') ";

                            }
                            else if (dataType == "INTEGER")
                            {
                                if (dt["DEFAULTVALUE"].ToString().TrimEnd() == "")
                                {
                                    def = "0";
                                }
                                col5 = col5 + "EMP_ALW.[" + dt["FIELDCODE"].ToString().TrimEnd() + "] = case when  ( isnull ( cast (  " + FileTable + ".[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] as integer ) ,0) = 0 ) then EMP_ALW.[" + dt["FIELDCODE"].ToString().TrimEnd() + "] else isnull(" + FileTable + ".[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "], " + def + " )   end  ";

                                sqlempcol = sqlempcol + "[" + dt["FIELDCODE"].ToString().TrimEnd() + "]";

                                if (dt["DEFAULTVALUE"].ToString().TrimEnd() != "")
                                {
                                    sqlfieldempcol = sqlfieldempcol + "isnull([" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "]," + dt["DEFAULTVALUE"].ToString().TrimEnd() + ") ";
                                }
                                else
                                {
                                    sqlfieldempcol = sqlfieldempcol + "[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "]";
                                }
                            }

                            else if (dataType == "FLOAT")
                            {
                                // Unlike phase one, there is no empty-default branch here. An
                                // empty DEFAULTVALUE leaves a trailing comma inside isnull, which
                                // the "0" replacements applied to sqle3 fill in.
                                col5 = col5 + "EMP_ALW.[" + dt["FIELDCODE"].ToString().TrimEnd() + "] = case when  ( isnull (  cast (  " + FileTable + ".[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] as Float)  ,0) = 0 ) then EMP_ALW.[" + dt["FIELDCODE"].ToString().TrimEnd() + "] else isnull(" + FileTable + ".[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "], " + dt["DEFAULTVALUE"].ToString().TrimEnd() + " )   end  ";

                                sqlempcol = sqlempcol + "[" + dt["FIELDCODE"].ToString().TrimEnd() + "]";

                                if (dt["DEFAULTVALUE"].ToString().TrimEnd() != "")
                                {
                                    sqlfieldempcol = sqlfieldempcol + "isnull([" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "]," + dt["DEFAULTVALUE"].ToString().TrimEnd() + ") ";
                                }
                                else
                                {
                                    sqlfieldempcol = sqlfieldempcol + "[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "]";
                                }
                            }

                            else if (dataType == "DATETIME")
                            {
                                col5 = col5 + "EMP_ALW.[" + dt["FIELDCODE"].ToString().TrimEnd() + "] = case when  ( isnull ( RTRIM ( cast (  " + FileTable + ".[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "] as nvarchar(30))  ) ,'') = '' ) then EMP_ALW.[" + dt["FIELDCODE"].ToString().TrimEnd() + "] else isnull(" + FileTable + ".[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "], cast('" + dt["DEFAULTVALUE"].ToString().TrimEnd() + "' as DateTime) )   end  ";



                                sqlempcol = sqlempcol + "[" + dt["FIELDCODE"].ToString().TrimEnd() + "]";

                                if (dt["DEFAULTVALUE"].ToString().TrimEnd() != "")
                                {
                                    sqlfieldempcol = sqlfieldempcol + "isnull([" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "],cast('" + dt["DEFAULTVALUE"].ToString().TrimEnd() + "' as DateTime)) ";
                                }
                                else
                                {
                                    sqlfieldempcol = sqlfieldempcol + "[" + SqlName(dtfile.Columns[ii].ColumnName.ToString().TrimEnd()) + "]";
                                }
                            }





                            if (t == true)
                            {
                                if (ii != colcount6 - 1)
                                {
                                    sqlempcol = sqlempcol + ", ";
                                    sqlfieldempcol = sqlfieldempcol + ", ";

                                    col5 = col5 + ", ";
                                }
                            }
                        }
                    }

                    // The temp copy is recreated from the current EMP_ALW before each file is
                    // applied. The statements built below target EMP_ALW directly.
                    sqlcolFil = "#tempEmpAlw_" + UserID;

                    ok = csReportFlex.UpdateQuery2(conn, "Drop table " + sqlcolFil + " ");
                    ok = csReportFlex.UpdateQuery2(conn, "Select * into " + sqlcolFil + " from EMP_ALW ");

                    Filesql = Filesql.ToString().TrimEnd();

                    // Same duplicate-key rule as in phase one, but checked against EMP_ALW, so a
                    // row already present with the same four key values is not inserted a second
                    // time.
                    string sqle2 = " Insert into EMP_ALW ( " + sqlempcol + "  )  Select  " + sqlfieldempcol + " from  " + FileTable + " Where RTRIM(" + FileTable + ".[" + SqlName(col1) + "]) + RTRIM(cast(" + FileTable + ".[" + SqlName(col2) + "] as nvarchar(30))) + RTRIM(isnull(" + FileTable + ".[" + SqlName(col3) + "], cast('19000101' as datetime)) ) + RTRIM(isnull(" + FileTable + ".[" + SqlName(col4) + "], cast('19000101' as datetime)) ) not in (Select RTRIM(EMP_NO) +  RTRIM(Allow_Code)  + RTRIM(cast(isnull (EFFDATE , cast('19000101' as datetime)) as nvarchar(30))) + + RTRIM(cast(isnull (ENDDATE , cast('19000101' as datetime)) as nvarchar(30))) from EMP_ALW ) ";

                    // Updates EMP_ALW rows that match the file on all four key columns. Under the
                    // SET rules above, blank or zero file values keep the existing value.
                    string sqle3 = " Update EMP_ALW Set " + col5 + " from " + FileTable + " Where EMP_ALW.Emp_No=" + FileTable + ".[" + SqlName(col1) + "]  and EMP_ALW.Allow_Code=" + FileTable + ".[" + SqlName(col2) + "]  and  EMP_ALW.Effdate=" + FileTable + ".[" + SqlName(col3) + "]  and  EMP_ALW.EndDate=" + FileTable + ".[" + SqlName(col4) + "] ";

                    // Trailing separators are removed as in phase one, and any references to the
                    // temp copy or to the other table prefixes are pointed at EMP_ALW.
                    sqle2 = sqle2.Replace(", )", " ) ");
                    sqle2 = sqle2.Replace(",  )", " ) ");
                    sqle2 = sqle2.Replace(", from ", " from ");
                    sqle2 = sqle2.Replace(",   )", " ) ");
                    sqle2 = sqle2.Replace(",  from ", " from ");
                    sqle2 = sqle2.Replace(sqlcolFil, " EMP_ALW");
                    sqle2 = sqle2.Replace("ENP_PROS", " EMP_ALW");
                    sqle2 = sqle2.Replace("EMPLOYEE.", " EMP_ALW.");
                    sqle2 = sqle2.Replace("Employee.", " EMP_ALW.");



                    sqle3 = sqle3.Replace(",  from ", " from ");

                    sqle3 = sqle3.Replace(",  from ", " from ");
                    sqle3 = sqle3.Replace(sqlcolFil, " EMP_ALW");
                    sqle3 = sqle3.Replace("ENP_PROS", " EMP_ALW");
                    sqle3 = sqle3.Replace("EMPLOYEE.", " EMP_ALW.");
                    sqle3 = sqle3.Replace("Employee.", " EMP_ALW.");

                    sqle3 = sqle3.Replace(", )", " , 0 ) ");
                    sqle3 = sqle3.Replace(",  )", " , 0 ) ");
                    sqle3 = sqle3.Replace(",   )", " , 0 ) ");
                    sqle3 = sqle3.Replace(",)", " , 0 ) ");
                    sqle3 = sqle3.Replace(", )", " , 0 ) ");


                    // As in phase one, the UPDATE comes first and a failure is logged without
                    // stopping the INSERT. Each failure overwrites result, so the last one is
                    // returned.
                    ok = csReportFlex.UpdateQuery2(conn, sqle3);

                    if (ok == false)
                    {
                        ok = csReportFlex.UpdateQuery2(conn, " Insert into " + tbimpErr + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', 'Failed to update existing Employee Allowance record(s).' ");
                        result = "Failed to update existing Employee Allowance record(s).";
                    }

                    ok = csReportFlex.UpdateQuery2(conn, sqle2);

                    if (ok == false)
                    {
                        ok = csReportFlex.UpdateQuery2(conn, " Insert into " + tbimpErr + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 '" + fileImp + "', '" + FileTable + "' , '" + UserID + "', 'Failed to insert new record into Employee Allowance Table.' ");
                        result = "Failed to insert new record into Employee Allowance Table.";
                    }

                }
            }
            
                
            // Returns "PASSED" when every phase-two statement succeeded, or else the message of
            // the last statement that failed.
            return result;

        }

        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket inside it, so #T]X
        /// becomes [#T]]X]. A null name gives "[]".
        /// </summary>
        private static string QuoteTempTableName(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

      
	}
}
