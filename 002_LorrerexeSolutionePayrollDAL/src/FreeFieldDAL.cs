/*
 * Reads and updates rows of the FREEFIELD table, and reads one column set from EMPMISC, through a
 * DbConnect supplied by the caller. Each method builds its SQL text and swaps every '@' for
 * dbconn.ParamSyntax. Where there are parameters, it keys the dictionary with that same prefix so
 * the names line up. It then runs the statement on dbconn.dbTrans and turns a non-blank
 * dbconn.ErrMsg into an exception. The param field is the only instance state: each call replaces
 * it and nulls it in finally. The two Load methods pick rows by LINE values taken from list
 * positions, and the report-code lookup maps a REPORTCODE_M code to a FREEFIELD CTLFIELD name.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using System.Data;
using Lorrerex.DbUtil;
using System.Data.SqlClient;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class FreeFieldDAL
    {
        #region "init var"
        /// <summary>
        /// Shared by all methods of an instance. Each parameterised call assigns a fresh dictionary
        /// before running its statement, and every method sets the field back to null in finally,
        /// so it carries nothing from one call to the next.
        /// </summary>
        Dictionary<string, object> param;
        /// <summary>
        /// The SQL in this class spells the table name out directly and does not read this
        /// constant.
        /// </summary>
        public const string tablename = "FREEFIELD";

        #endregion

        #region "sql return tobo"

        #endregion

        #region "DbOper"
        /// <summary>
        /// Returns FREEFIELD rows whose LINE equals either of two values, taken from obj[0].Line
        /// and obj[1].Line. obj must hold at least two items, or the list indexer throws
        /// ArgumentOutOfRangeException, and items past index 1 are ignored. If both values are
        /// equal, each matching row still appears once, since the filter tests each row.
        /// </summary>
        public DataTable LoadFreeFieldMin(List<FreeField> obj, DbConnect dbconn)
        {
           
            DataTable dt = new DataTable();
             
            // The nested REPLACE calls strip every '<' and '>' from DESCRIPTION and CAPTION before
            // they leave the database, so a caption stored as '<Basic Pay>' comes back as 'Basic
            // Pay'. The aliases keep the original column names for callers, and ID, CTLFIELD and
            // LINE pass through unchanged.
            string sql = "SELECT ID,CTLFIELD,REPLACE(REPLACE([DESCRIPTION],'>',''),'<','')DESCRIPTION,REPLACE(REPLACE([CAPTION],'>',''),'<','')CAPTION,LINE " + 
                        " FROM FREEFIELD WHERE LINE = @LINE1 OR LINE = @LINE3";
            
            // Every '@' in the text is swapped for the connection's parameter prefix, and the
            // dictionary keys below are built from that same prefix, so placeholder and key names
            // stay identical whatever the prefix is.
            sql = sql.Replace("@", (dbconn.ParamSyntax));       //for Oracle Database
            // Position 0 binds LINE1 and position 1 binds LINE3. Convert.ToInt16 narrows each
            // value to a 16-bit integer and throws when it falls outside -32768 to 32767, before
            // any SQL runs.
            param = new Dictionary<string, object>{
                                               { dbconn.ParamSyntax + "LINE1", Convert.ToInt16(obj[0].Line) },
                                               { dbconn.ParamSyntax + "LINE3", Convert.ToInt16(obj[1].Line) }
                                            };
            try
            {
                // FillTable receives dt by ref and runs on dbconn.dbTrans, so the read takes part
                // in whatever transaction that connection currently holds.
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

                // DbConnect errors are checked through ErrMsg after the call: a message that is
                // empty or only whitespace counts as success, and anything else becomes an
                // Exception carrying the trimmed text.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clearing the field in finally leaves it null whether the read succeeded or
                // threw.
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Same query shape as LoadFreeFieldMin but with four LINE values, so obj needs at least
        /// four items; a shorter list throws at the indexer before the query runs.
        /// </summary>
        public DataTable LoadFreeFieldMax(List<FreeField> obj, DbConnect dbconn)
        {

            DataTable dt = new DataTable();

            // A row matches if its LINE equals any of the four values; the order of the OR terms
            // does not affect the result.
            string sql = "SELECT ID,CTLFIELD,REPLACE(REPLACE([DESCRIPTION],'>',''),'<','')DESCRIPTION,REPLACE(REPLACE([CAPTION],'>',''),'<','')CAPTION,LINE " +
                        " FROM FREEFIELD WHERE LINE = @LINE1 OR LINE = @LINE3 OR LINE = @LINE2 OR LINE = @LINE4";

            sql = sql.Replace("@", (dbconn.ParamSyntax));       //for Oracle Database
            param = new Dictionary<string, object>{
                                               { dbconn.ParamSyntax + "LINE1", Convert.ToInt16(obj[0].Line) },
                                               { dbconn.ParamSyntax + "LINE3", Convert.ToInt16(obj[1].Line) },
                                               { dbconn.ParamSyntax + "LINE2", Convert.ToInt16(obj[2].Line) },
                                               { dbconn.ParamSyntax + "LINE4", Convert.ToInt16(obj[3].Line) }
                                            };
            try
            {
                // Same DbConnect path as the two-line load: dt is filled by ref inside
                // dbconn.dbTrans, then ErrMsg is checked.
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Finds the FREEFIELD row whose CTLFIELD matches a report code. The code is first looked
        /// up among REPORTCODE_M MISC codes starting with CHAR, NUM, BOOL or DATE, then translated
        /// to a control-field name. Each subquery is used as a single value, so at most one such
        /// REPORTCODE_M row may match. If several FREEFIELD rows share the CTLFIELD, TOP 1 keeps
        /// one, and with no ORDER BY the query does not fix which.
        /// </summary>
        public DataTable GetFreeFieldByReportCode(string code, DbConnect dbConn)
        {

            DataTable dt = new DataTable();

            // The CASE reruns the same subquery in each WHEN branch and maps CHARn to FIELDn,
            // NUMERICn to NUMn and BOOLEANn to BOOLn for n from 1 to 20. Anything else that passes
            // the subquery, such as a DATE code or 'NUMBER1', falls to ELSE and is compared
            // unchanged. Example: code 'NUMERIC12' gives CTLFIELD = 'NUM12'. If the code is absent
            // from REPORTCODE_M, every subquery yields NULL, the CASE yields NULL and no row
            // matches, so the table comes back empty.
            string sql = 
                        "SELECT TOP 1 * FROM FREEFIELD WHERE CTLFIELD = " +
                        " CASE WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR1' THEN 'FIELD1' " +
                        "      WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR2' THEN 'FIELD2'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR3' THEN 'FIELD3'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR4' THEN 'FIELD4'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR5' THEN 'FIELD5'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR6' THEN 'FIELD6'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR7' THEN 'FIELD7'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR8' THEN 'FIELD8'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR9' THEN 'FIELD9'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR10' THEN 'FIELD10'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR11' THEN 'FIELD11'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR12' THEN 'FIELD12'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR13' THEN 'FIELD13'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR14' THEN 'FIELD14'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR15' THEN 'FIELD15'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR16' THEN 'FIELD16'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR17' THEN 'FIELD17'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR18' THEN 'FIELD18'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR19' THEN 'FIELD19'" +
                        " 	 WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'CHAR20' THEN 'FIELD20'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC1' THEN 'NUM1'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC2' THEN 'NUM2'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC3' THEN 'NUM3'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC4' THEN 'NUM4'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC5' THEN 'NUM5'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC6' THEN 'NUM6'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC7' THEN 'NUM7'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC8' THEN 'NUM8'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC9' THEN 'NUM9'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC10' THEN 'NUM10'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC11' THEN 'NUM11'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC12' THEN 'NUM12'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC13' THEN 'NUM13'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC14' THEN 'NUM14'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC15' THEN 'NUM15'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC16' THEN 'NUM16'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC17' THEN 'NUM17'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC18' THEN 'NUM18'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC19' THEN 'NUM19'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'NUMERIC20' THEN 'NUM20'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN1' THEN 'BOOL1'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN2' THEN 'BOOL2'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN3' THEN 'BOOL3'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN4' THEN 'BOOL4'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN5' THEN 'BOOL5'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN6' THEN 'BOOL6'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN7' THEN 'BOOL7'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN8' THEN 'BOOL8'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN9' THEN 'BOOL9'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN10' THEN 'BOOL10'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN11' THEN 'BOOL11'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN12' THEN 'BOOL12'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN13' THEN 'BOOL13'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN14' THEN 'BOOL14'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN15' THEN 'BOOL15'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN16' THEN 'BOOL16'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN17' THEN 'BOOL17'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN18' THEN 'BOOL18'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN19' THEN 'BOOL19'" +
                        " 	  WHEN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) = 'BOOLEAN20' THEN 'BOOL20'" +
                        " 		ELSE " +
                        " 	 (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'MISC' AND (CODE LIKE 'CHAR%' OR CODE LIKE 'NUM%' OR CODE LIKE 'BOOL%' OR CODE LIKE 'DATE%') AND CODE = @CODE) " +
                        "END ";



            // One dictionary entry is enough: after the prefix swap, every occurrence of the CODE
            // placeholder in the long statement refers to the same parameter name. The code is
            // bound as given, with no trimming or case change in C#.
            sql = sql.Replace("@", (dbConn.ParamSyntax));       //for Oracle Database
            param = new Dictionary<string, object>{
                                               { dbConn.ParamSyntax + "CODE", code }
                                                
                                            };
            try
            {
                dbConn.FillTable(sql, dbConn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Writes obj.Caption into the CAPTION column of the FREEFIELD row with ID obj.ID; no other
        /// column changes. An ID that matches no row leaves the table untouched and raises nothing,
        /// because the affected-row count is not checked.
        /// </summary>
        public void Update(FreeField obj, DbConnect dbconn)
        {
             
            // Captions are written with any '<' or '>' they contain. The two Load methods strip
            // those characters when reading, while GetFreeFieldByReportCode returns the stored
            // value through SELECT *.
            string sql = "UPDATE FREEFIELD SET [CAPTION]=@CAPTION WHERE ID=@ID";
                  
            sql = sql.Replace("@", (dbconn.ParamSyntax));       //for Oracle Database
            param = new Dictionary<string, object>{
                                                                       
                                               { dbconn.ParamSyntax + "CAPTION", obj.Caption },
								               { dbconn.ParamSyntax + "ID", obj.ID }
                                            };
            try
            {
                // ExecuteNonQuery runs on dbconn.dbTrans, so the update joins the connection's
                // current transaction; failures come back through ErrMsg and are raised just
                // below.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }


        /// <summary>
        /// Returns EMP_NO and CHAR1 for every EMPMISC row, with trailing spaces removed from CHAR1
        /// by RTRIM, so 'A1   ' becomes 'A1'. There is no filter, so the table holds one row per
        /// EMPMISC row.
        /// </summary>
        public DataTable LoadChar1(DbConnect dbconn)
        {

            DataTable dt = new DataTable();

            string sql = "SELECT EMP_NO,RTRIM(CHAR1)CHAR1 FROM EMPMISC";

            sql = sql.Replace("@", (dbconn.ParamSyntax));       //for Oracle Database
            
            try
            {
                // This FillTable overload takes no parameter dictionary, matching the
                // parameterless query; param is never assigned here, and the finally only nulls
                // it.
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        #endregion
         
    }
}
