/*
 * Reads and writes the EMPMISC table, whose rows are keyed by EMP_NO and carry IR21 flags,
 * demerit, SDF, AWS and leave-level values, and numbered CHAR, DATE, BOOLEAN, NUMERIC and CODE
 * free fields; one method also clears a lock time on INTPASS. Most methods follow one path: write
 * SQL with @ placeholders, swap each @ for dbconn.ParamSyntax, put the values in the shared param
 * field under the same prefixed names, run the SQL through DbConnect under dbconn.dbTrans, and
 * throw when dbconn.ErrMsg is non-blank. Rows are created by the two insert methods or
 * CheckAndInsert, and every UPDATE only changes a row that already exists. Free fields come in a
 * 1–10 set and an 11–20 set, each loaded and saved by its own methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Objective    : To add and update employee details
    /// </summary>
    public class EmpMiscDAL
    {
        /// <summary>
        /// Holds the parameter values of the call now running: each method builds a fresh
        /// dictionary and sets this back to null in its finally block. Because every method uses
        /// this one field, calls on one instance have to run one after another, not at the same
        /// time.
        /// </summary>
        private Dictionary<string, object> param = null;
        /// <summary>
        /// Public constant with the table name; the SQL in this class spells EMPMISC out directly
        /// and does not read this constant.
        /// </summary>
        public const string tablename = "EMPMISC";

        /// <summary>
        /// Objective : To insert the default employee misc record
        /// </summary>
        /// <param name="empmisc">EmployeeMisc</param>
        public int InsertDefaultEmpMisc(EmployeeMisc empmisc, DbConnect dbconn)
        {
            // Stays 0 when the insert succeeds; any failure leaves by an exception, so callers see
            // 0 only on success.
            int result = 0;
            // Fills only the five listed columns, so the row's other columns start at their
            // database defaults or null. A second insert for the same EMP_NO goes to the database
            // as is; this method does not check for an existing row.
            const string strSQL = @"INSERT INTO EMPMISC
        ([EMP_NO],[IR21],[DEMERIT_INDICATOR],[NO_SDF],[LASTUPDATEDATE])
  VALUES(@EMP_NO,@IR21,@DEMERIT_INDICATOR,@NO_SDF, @LASTUPDATEDATE)";

            // Every @ in the text becomes the connection's parameter prefix, so the placeholder
            // names match the dictionary keys below, which use the same prefix. If ParamSyntax is
            // "@" the text does not change; any other prefix is put in its place.
            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            // Keys are prefix plus column name, which is the form the rewritten placeholders take
            // after the Replace above. The employee number comes from the nested Employee object,
            // so empmisc.Employee must be set.
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "EMP_NO", empmisc.Employee.No },                        
                    { dbconn.ParamSyntax + "IR21", empmisc.IsIr21 },
                    { dbconn.ParamSyntax + "DEMERIT_INDICATOR", empmisc.DemeritIndicator},
                    { dbconn.ParamSyntax + "NO_SDF", empmisc.No_sdf},
                    { dbconn.ParamSyntax + "LASTUPDATEDATE", empmisc.LastUpdateDate }                        
                };

            try
            {      
                // Runs under whatever transaction dbconn currently holds in dbTrans; nothing in
                // this class commits or rolls back, so that stays with the owner of dbconn.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                // DbConnect reports the failure through ErrMsg, and this check turns it into an
                // exception. The text is trimmed first, so a message made only of spaces counts as
                // success.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                result = 1;
                throw ex;
            }
            finally
            {
                // Runs on success and on failure alike, so param never keeps values from one call
                // into the next.
                param = null;
            }          

            // The return value is 0 here, because failures have already left through the throw.
            return result;
        }

        /// <summary>
        /// Objective : To unlock user by EmpNo (LOCKED = null, ACCESSNUM = null, ACCESSDATE = null)
        /// </summary>
        /// <param name="No">EmpNo</param>
        public void SetLockandAccessDateandAccessNotoNullbyCode(string No, DbConnect dbconn)
        {
            // Sets LOCKED, ACCESSNUM and ACCESSDATE to null for one employee. If no row has that
            // EMP_NO, nothing changes and no error is raised.
            const string strSQL = @"
 UPDATE EMPMISC
 SET  [LOCKED]=null,
      [ACCESSNUM]=null,
      [ACCESSDATE]=null
 WHERE  [EMP_NO] = @EMP_NO ";

            // The same prefix rewrite as in the other methods; the one placeholder becomes the
            // connection's parameter form.
            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {                    
                { dbconn.ParamSyntax + "EMP_NO", No }
            };

            try
            {
                // Uses the same transaction and error check as every other write in this class.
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
        /// Objective : To unlock user by EmpNo for INTPASS (LOCK_DATETIME = null)
        /// </summary>
        /// <param name="No">EmpNo</param>
        public void UnlockIntPassByEmpNo(string No, DbConnect dbconn)
        {
            // Works on INTPASS, not EMPMISC: it clears LOCK_DATETIME on the row whose ID equals
            // the given employee number.
            const string strSQL = @"
 UPDATE INTPASS 
 SET  [LOCK_DATETIME]= NULL 
 WHERE  [ID] = @EMP_NO ";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            // The parameter is named EMP_NO, but the SQL compares it with the INTPASS ID column,
            // so the name only has to match the placeholder.
            param = new Dictionary<string, object>
            {                    
                { dbconn.ParamSyntax + "EMP_NO", No }
            };

            try
            {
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
        /// Objective   :  To Save the record .
        /// </summary>
        public void UpdateEmpMiscByEmployment(Employment empt, DbConnect dbconn)
        {
            // Sets DEMERIT_INDICATOR and LASTUPDATEDATE from an Employment object instead of an
            // EmployeeMisc, so the employment screen can save these two columns without loading
            // the misc record.
            const string strSQL = @"UPDATE EMPMISC
 SET DEMERIT_INDICATOR=@DEMERIT_INDICATOR,
 LASTUPDATEDATE = @LASTUPDATEDATE 
 WHERE EMP_NO = @EMP_NO";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            // Both written values and the key come from empt; empt.Employee must be set to supply
            // EMP_NO.
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "DEMERIT_INDICATOR", empt.Demerit_indicator },
                    { dbconn.ParamSyntax + "LASTUPDATEDATE", empt.LastUpdateDate },
                    { dbconn.ParamSyntax + "EMP_NO", empt.Employee.No }
                };

            try
            {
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
        /// Objective   :  To Load Employee BY EmpNO
        /// </summary>
        /// <param name="obj">EmployeeMisc</param>
        /// <returns>DataTable</returns>
        public DataTable LoadEmpMiscByEmpNo(EmployeeMisc obj, DbConnect dbconn)
        {
            // Joins EMPLOYEE, EMPLOYMT and EMPMISC on EMP_NO, so a row comes back only if all
            // three tables have a row for that employee; TOP 1 caps the result at one row.
            // LEVYDESC is a subquery: it finds the employee's CATEGORY again and takes the first
            // FW_LEVY description whose CLASS matches it for the given YEAR. When no levy row
            // exists for that class and year, LEVYDESC is null and the main row still comes back.
            const string strSQL = @" SELECT TOP 1 E.VOLNTRY_DESC, 
 E.CATEGORY, 
 E.NK_NO, 
 E.FUND_CLASS, 
 E.IS_SOCSO_OLD, 
 E.ER_VOLNTRY_FUND, 
 E.EE_VOLNTRY_FUND, 
 E.SERVICE_POINT, 
 E.SERVICE_CODE, 
 E.CORPID, 
 E.POINT_AMT, 
 E.TOTAL_SERVAMT, 
 E.SVS_PERIOD, 
 E.SVS_PERCENT, 
 E.CVP_SCHEME, 
 E.INC_DATE, 
 ET.UNION_JOIN, 
 ET.UNION_LEFT, 
 EC.NO_SDF,
 E.LOCATION_CODE,BRANCH_CODE, 
 (SELECT TOP 1 [DESCRIPTION] FROM FW_LEVY WHERE CLASS=(SELECT CATEGORY FROM EMPLOYEE WHERE EMP_NO = @EMP_NO) AND [YEAR]=@YEAR) LEVYDESC 
 FROM   EMPLOYEE E, 
 EMPLOYMT ET, 
 EMPMISC EC 
 WHERE  ET.EMP_NO = E.EMP_NO 
 AND EC.EMP_NO = E.EMP_NO 
 AND E.EMP_NO = @EMP_NO ";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            // EMP_NO appears twice in the SQL, in the join filter and in the levy subquery, and
            // both uses bind to this one entry. YEAR comes from the employee's Period, so
            // obj.Employee.Period must be set.
            param = new Dictionary<string, object>
                {                    
                    { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No },
                    { dbconn.ParamSyntax + "YEAR", obj.Employee.Period.Year }
                };

            // The table starts empty and FillTable adds the result, so a missing employee gives a
            // table with columns but no rows, not null.
            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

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

            // Callers should check Rows.Count before reading row 0, because a missing join partner
            // leaves the table empty.
            return dt;
        }

        /// <summary>
        /// Objective   :  To Load GL Free Field BY EmpNo
        /// </summary>
        /// <param name="reportUtil">ReportUtility</param>
        /// <returns>DataTable</returns>
        public DataTable GetGL_FreeField(ReportUtility reportUtil, DbConnect dbconn)
        {
            // Returns EMP_NO and CHAR1 for each employee in reportUtil.EmpNo, which is read as a
            // comma-separated list.
            DataTable dt = new DataTable();

            try
            {
                // The dictionary has to exist before the SQL is built, because BuildEmpNoParams
                // adds one entry to it for each employee number while it writes the IN list.
                param = new Dictionary<string, object>();
                // This SQL does not go through the @ Replace: the names from BuildEmpNoParams
                // already carry dbconn.ParamSyntax. For example, with "A01,B02" and prefix "@",
                // the clause becomes IN (@EMP_NO0,@EMP_NO1).
                string SQL = "SELECT EMP_NO,CHAR1 FROM EMPMISC where EMP_NO in (" + BuildEmpNoParams(reportUtil.EmpNo, param, dbconn) + ")";

                // Employee numbers that are not in EMPMISC give no row; the other numbers still
                // come back.
                dbconn.FillTable(SQL, dbconn.dbTrans, dt, param);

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
        /// Objective   :  To Load GL Free Field columns BY EmpNo
        /// </summary>
        /// <param name="reportUtil">ReportUtility</param>
        /// <returns>DataTable</returns>
        public DataTable GetGL_FreeFieldByColumnName(ReportUtility reportUtil, string columns, DbConnect dbconn)
        {
            // Like GetGL_FreeField, but the caller picks which EMPMISC columns come back, as a
            // comma-separated list in columns.
            DataTable dt = new DataTable();

            try
            {
                param = new Dictionary<string, object>();
                // C# runs the parts of this expression left to right, so BuildColumnList queries
                // the schema and may throw before any employee parameter is added. The EmpNo value
                // is wrapped in single quotes, and BuildEmpNoParams strips them again: "A01"
                // becomes "'A01'", which is bound as the plain value A01.
                string SQL = "SELECT EMP_NO, " + BuildColumnList(columns, dbconn) + " FROM EMPMISC where EMP_NO in (" + BuildEmpNoParams("'" + reportUtil.EmpNo + "'", param, dbconn) + ")";

                // An unknown column name never gets here, because BuildColumnList throws
                // ArgumentException first; the catch rethrows it and the finally still clears
                // param.
                dbconn.FillTable(SQL, dbconn.dbTrans, dt, param);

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

        private static string BuildEmpNoParams(string empNoList, Dictionary<string, object> values, DbConnect dbconn)
        {
            List<string> names = new List<string>();
            // A null list is treated as empty. Splitting an empty string still gives one empty
            // item, so the IN list then holds one parameter with an empty string, not zero
            // parameters.
            foreach (string item in (empNoList ?? string.Empty).Split(','))
            {
                string value = item.Trim();
                // Strips the outer quotes only when the item both starts and ends with a single
                // quote and is at least two characters long, then turns each doubled quote back
                // into one. A lone ' or a value with a quote on only one side is bound as it
                // stands.
                if (value.Length >= 2 && value.StartsWith("'") && value.EndsWith("'"))
                    value = value.Substring(1, value.Length - 2).Replace("''", "'");
                // The number suffix is the count of names added so far, so the names run EMP_NO0,
                // EMP_NO1 and so on with no gaps. Repeated employee numbers get separate
                // parameters.
                string name = dbconn.ParamSyntax + "EMP_NO" + names.Count;
                values.Add(name, value);
                names.Add(name);
            }
            // The names are joined with plain commas; with one item the result is a single
            // parameter name.
            return string.Join(",", names);
        }

        /// <summary>
        /// Checks a caller's comma-separated column list against the real EMPMISC columns and
        /// returns them bracketed and joined with ", ". Any name that is not in the table stops the
        /// query before it runs.
        /// </summary>
        private static string BuildColumnList(string columns, DbConnect dbconn)
        {
            DataTable schema = new DataTable();
            // The WHERE 1 = 0 filter matches no rows, so this fills only the column definitions.
            // It runs as its own round trip, under the same transaction, before the main query.
            dbconn.FillTable("SELECT * FROM EMPMISC WHERE 1 = 0", dbconn.dbTrans, schema);
            List<string> names = new List<string>();
            foreach (string item in (columns ?? string.Empty).Split(','))
            {
                // Accepts names with or without square brackets and with spaces around them: "
                // [char1] " becomes char1.
                string column = item.Trim().TrimStart('[').TrimEnd(']').Trim();
                // A null or empty list becomes one empty name, which is not found, so the caller
                // gets "Unknown column: " rather than an empty select list.
                if (!schema.Columns.Contains(column))
                    throw new ArgumentException("Unknown column: " + column, "columns");
                // Writes the name as the schema table stores it, not as the caller typed it.
                // DataColumnCollection lookups ignore case when there is no exact match, so
                // "char1" comes out as [CHAR1] if the table has CHAR1.
                names.Add("[" + schema.Columns[column].ColumnName + "]");
            }
            return string.Join(", ", names);
        }

        /// <summary>
        /// Writes only NO_SDF for one employee; the other columns in the row keep their values.
        /// </summary>
        public void UpdateEmpMisc(EmployeeMisc obj, DbConnect dbconn)
        {
            const string strSQL = @" UPDATE EMPMISC 
 SET    [NO_SDF] = @NO_SDF 
  WHERE  [EMP_NO] = @EMP_NO  ";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                {                        
                    { dbconn.ParamSyntax + "NO_SDF", obj.No_sdf },
                    { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No }
                };
            try
            {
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
        /// Writes only the IR21 column and leaves INCLUDE8A and INCLUDE8B as they are; UpdateIsIR21
        /// below sets all three together.
        /// </summary>
        public void UpdateIR21(EmployeeMisc obj, DbConnect dbconn)
        {
            const string strSQL = @" UPDATE EMPMISC 
 SET    [IR21] = @IR21 
  WHERE  [EMP_NO] = @EMP_NO  ";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {                        
                { dbconn.ParamSyntax + "IR21", obj.IsIr21 },
                { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No }
            };
            try
            {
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
        /// Update IR21
        /// Include 8A & 8B
        /// </summary>
        public void UpdateIsIR21(EmployeeMisc obj, DbConnect dbconn)
        {
            // Saves IR21 together with the two include flags, taken from IsIr21, IsApp8A and
            // IsApp8B, in one statement, so the three columns always change together.
            const string strSQL = @" UPDATE EMPMISC 
 SET    [IR21] = @IR21,INCLUDE8A=@INCLUDE8A,INCLUDE8B=@INCLUDE8B
  WHERE  [EMP_NO] = @EMP_NO  ";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {                        
                { dbconn.ParamSyntax + "IR21", obj.IsIr21 },
                { dbconn.ParamSyntax + "INCLUDE8A", obj.IsApp8A },                  
                { dbconn.ParamSyntax + "INCLUDE8B", obj.IsApp8B },
                { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No }
            };
            try
            {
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
        /// Objective   :  To Load LoadFreeFieldMiscData
        /// </summary>
        public DataTable LoadFreeFieldMiscDataMin(Employee obj, DbConnect dbconn)
        {
            // Picks the first ten of each free-field kind: forty columns. The ten CODE columns are
            // added only when obj.EmpMisc.IsCodeAndDescription is true, so the returned table's
            // columns depend on that flag, and callers should check for CODE columns before
            // reading them. The string is built at run time for this reason, and so it cannot be
            // const.
            string strSQL = @"SELECT [CHAR1],[CHAR2],[CHAR3],[CHAR4],[CHAR5],[CHAR6],[CHAR7],[CHAR8],[CHAR9],[CHAR10] 
 ,[DATE1],[DATE2],[DATE3],[DATE4],[DATE5],[DATE6],[DATE7],[DATE8],[DATE9],[DATE10]
 ,[BOOLEAN1],[BOOLEAN2],[BOOLEAN3],[BOOLEAN4],[BOOLEAN5],[BOOLEAN6],[BOOLEAN7],[BOOLEAN8],[BOOLEAN9],[BOOLEAN10]
 ,[NUMERIC1],[NUMERIC2],[NUMERIC3],[NUMERIC4],[NUMERIC5],[NUMERIC6],[NUMERIC7],[NUMERIC8],[NUMERIC9],[NUMERIC10] " +
 (obj.EmpMisc.IsCodeAndDescription ? ",[CODE1],[CODE2],[CODE3],[CODE4],[CODE5],[CODE6],[CODE7],[CODE8],[CODE9],[CODE10]" : "") + @"
  FROM EMPMISC WHERE EMP_NO=@EMP_NO";

            // The Replace runs after the CODE part has been joined on, so it covers the whole
            // statement, including the placeholder at the end.
            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                {                        
                    { dbconn.ParamSyntax + "EMP_NO", obj.No }
                };

            // Gives back a table with the selected columns and no rows when the employee has no
            // EMPMISC row.
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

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
        /// Objective   :  To Load LoadFreeFieldMiscData
        /// </summary>
        public DataTable LoadFreeFieldMiscDataMax(Employee obj, DbConnect dbconn)
        {
            // The larger set: CHAR, DATE, BOOLEAN and NUMERIC 1–20, which makes eighty columns,
            // plus CODE1–CODE20 when obj.EmpMisc.IsCodeAndDescription is true. The columns in the
            // result change with that flag in the same way as in LoadFreeFieldMiscDataMin.
            string strSQL = @"SELECT [CHAR1],[CHAR2],[CHAR3],[CHAR4],[CHAR5],[CHAR6],[CHAR7],[CHAR8],[CHAR9],[CHAR10] 
 ,[CHAR11],[CHAR12],[CHAR13],[CHAR14],[CHAR15],[CHAR16],[CHAR17],[CHAR18],[CHAR19],[CHAR20]
 ,[DATE1],[DATE2],[DATE3],[DATE4],[DATE5],[DATE6],[DATE7],[DATE8],[DATE9],[DATE10]
 ,[DATE11],[DATE12],[DATE13],[DATE14],[DATE15],[DATE16],[DATE17],[DATE18],[DATE19],[DATE20]
 ,[BOOLEAN1],[BOOLEAN2],[BOOLEAN3],[BOOLEAN4],[BOOLEAN5],[BOOLEAN6],[BOOLEAN7],[BOOLEAN8],[BOOLEAN9],[BOOLEAN10]
 ,[BOOLEAN11],[BOOLEAN12],[BOOLEAN13],[BOOLEAN14],[BOOLEAN15],[BOOLEAN16],[BOOLEAN17],[BOOLEAN18],[BOOLEAN19],[BOOLEAN20]
 ,[NUMERIC1],[NUMERIC2],[NUMERIC3],[NUMERIC4],[NUMERIC5],[NUMERIC6],[NUMERIC7],[NUMERIC8],[NUMERIC9],[NUMERIC10] 
 ,[NUMERIC11],[NUMERIC12],[NUMERIC13],[NUMERIC14],[NUMERIC15],[NUMERIC16],[NUMERIC17],[NUMERIC18],[NUMERIC19],[NUMERIC20]" + (obj.EmpMisc.IsCodeAndDescription ? ",[CODE1],[CODE2],[CODE3],[CODE4],[CODE5],[CODE6],[CODE7],[CODE8],[CODE9],[CODE10],[CODE11],[CODE12],[CODE13],[CODE14],[CODE15],[CODE16],[CODE17],[CODE18],[CODE19],[CODE20]" : "") + @"
   FROM EMPMISC WHERE EMP_NO=@EMP_NO";

            // The placeholder sits in the last piece of the string, so the rewrite has to run on
            // the fully built text.
            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                {                        
                    { dbconn.ParamSyntax + "EMP_NO", obj.No }
                };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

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
        /// Objective   :  Update FreeField
        /// </summary>
        public void UpdateFreeFieldDescAndIndicatorValueMin(EmployeeMisc obj, DbConnect dbconn)
        {
            // Saves CHAR1–CHAR10 and BOOLEAN1–BOOLEAN10 only. DATE, NUMERIC and CODE columns are
            // left alone, so saving a full first set also needs UpdateFreeFieldNumAndDateValueMin
            // and, where used, UpdateCodeMin.
            const string strSQL = @"UPDATE EMPMISC
 SET [CHAR1] = @CHAR1
 ,[CHAR2] = @CHAR2
 ,[CHAR3] = @CHAR3
 ,[CHAR4] = @CHAR4
 ,[CHAR5] = @CHAR5
 ,[CHAR6] = @CHAR6
 ,[CHAR7] = @CHAR7
 ,[CHAR8] = @CHAR8
 ,[CHAR9] = @CHAR9
 ,[CHAR10] = @CHAR10
 ,[BOOLEAN1] = @BOOLEAN1
 ,[BOOLEAN2] = @BOOLEAN2
 ,[BOOLEAN3] = @BOOLEAN3
 ,[BOOLEAN4] = @BOOLEAN4
 ,[BOOLEAN5] = @BOOLEAN5
 ,[BOOLEAN6] = @BOOLEAN6
 ,[BOOLEAN7] = @BOOLEAN7
 ,[BOOLEAN8] = @BOOLEAN8
 ,[BOOLEAN9] = @BOOLEAN9
 ,[BOOLEAN10] = @BOOLEAN10 
 WHERE EMP_NO = @EMP_NO";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            // Each value goes in as the property holds it; unlike the date methods, nothing here
            // turns empty values into DBNull.
            param = new Dictionary<string, object>
                {                        
                    { dbconn.ParamSyntax + "CHAR1", obj.CHAR1 },
                    { dbconn.ParamSyntax + "CHAR2", obj.CHAR2 },
                    { dbconn.ParamSyntax + "CHAR3", obj.CHAR3 },
                    { dbconn.ParamSyntax + "CHAR4", obj.CHAR4 },
                    { dbconn.ParamSyntax + "CHAR5", obj.CHAR5 },
                    { dbconn.ParamSyntax + "CHAR6", obj.CHAR6 },
                    { dbconn.ParamSyntax + "CHAR7", obj.CHAR7 },
                    { dbconn.ParamSyntax + "CHAR8", obj.CHAR8 },
                    { dbconn.ParamSyntax + "CHAR9", obj.CHAR9 },
                    { dbconn.ParamSyntax + "CHAR10", obj.CHAR10 },
                    { dbconn.ParamSyntax + "BOOLEAN1", obj.BOOLEAN1 },
                    { dbconn.ParamSyntax + "BOOLEAN2", obj.BOOLEAN2 },
                    { dbconn.ParamSyntax + "BOOLEAN3", obj.BOOLEAN3 },
                    { dbconn.ParamSyntax + "BOOLEAN4", obj.BOOLEAN4 },
                    { dbconn.ParamSyntax + "BOOLEAN5", obj.BOOLEAN5 },
                    { dbconn.ParamSyntax + "BOOLEAN6", obj.BOOLEAN6 },
                    { dbconn.ParamSyntax + "BOOLEAN7", obj.BOOLEAN7 },
                    { dbconn.ParamSyntax + "BOOLEAN8", obj.BOOLEAN8 },
                    { dbconn.ParamSyntax + "BOOLEAN9", obj.BOOLEAN9 },
                    { dbconn.ParamSyntax + "BOOLEAN10", obj.BOOLEAN10 },
                    { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No }
                };
            try
            {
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
        /// Objective   :  Update FreeField
        /// </summary>
        public void UpdateFreeFieldDescAndIndicatorValueMax(EmployeeMisc obj, DbConnect dbconn)
        {
            // The second half of the character and boolean free fields, CHAR11–20 and
            // BOOLEAN11–20; columns 1–10 are not touched, so both Min and Max calls are needed to
            // save all twenty.
            const string strSQL = @"UPDATE EMPMISC
 SET [CHAR11] = @CHAR11
 ,[CHAR12] = @CHAR12
 ,[CHAR13] = @CHAR13
 ,[CHAR14] = @CHAR14
 ,[CHAR15] = @CHAR15
 ,[CHAR16] = @CHAR16
 ,[CHAR17] = @CHAR17
 ,[CHAR18] = @CHAR18
 ,[CHAR19] = @CHAR19
 ,[CHAR20] = @CHAR20
 ,[BOOLEAN11] = @BOOLEAN11
 ,[BOOLEAN12] = @BOOLEAN12
 ,[BOOLEAN13] = @BOOLEAN13
 ,[BOOLEAN14] = @BOOLEAN14
 ,[BOOLEAN15] = @BOOLEAN15
 ,[BOOLEAN16] = @BOOLEAN16
 ,[BOOLEAN17] = @BOOLEAN17
 ,[BOOLEAN18] = @BOOLEAN18
 ,[BOOLEAN19] = @BOOLEAN19
 ,[BOOLEAN20] = @BOOLEAN20 
 WHERE EMP_NO = @EMP_NO";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            // The keys follow the 11–20 numbering so they match the placeholders; EMP_NO still
            // comes from obj.Employee.
            param = new Dictionary<string, object>
                {                        
                    { dbconn.ParamSyntax + "CHAR11", obj.CHAR11 },
                    { dbconn.ParamSyntax + "CHAR12", obj.CHAR12 },
                    { dbconn.ParamSyntax + "CHAR13", obj.CHAR13 },
                    { dbconn.ParamSyntax + "CHAR14", obj.CHAR14 },
                    { dbconn.ParamSyntax + "CHAR15", obj.CHAR15 },
                    { dbconn.ParamSyntax + "CHAR16", obj.CHAR16 },
                    { dbconn.ParamSyntax + "CHAR17", obj.CHAR17 },
                    { dbconn.ParamSyntax + "CHAR18", obj.CHAR18 },
                    { dbconn.ParamSyntax + "CHAR19", obj.CHAR19 },
                    { dbconn.ParamSyntax + "CHAR20", obj.CHAR20 },
                    { dbconn.ParamSyntax + "BOOLEAN11", obj.BOOLEAN11 },
                    { dbconn.ParamSyntax + "BOOLEAN12", obj.BOOLEAN12 },
                    { dbconn.ParamSyntax + "BOOLEAN13", obj.BOOLEAN13 },
                    { dbconn.ParamSyntax + "BOOLEAN14", obj.BOOLEAN14 },
                    { dbconn.ParamSyntax + "BOOLEAN15", obj.BOOLEAN15 },
                    { dbconn.ParamSyntax + "BOOLEAN16", obj.BOOLEAN16 },
                    { dbconn.ParamSyntax + "BOOLEAN17", obj.BOOLEAN17 },
                    { dbconn.ParamSyntax + "BOOLEAN18", obj.BOOLEAN18 },
                    { dbconn.ParamSyntax + "BOOLEAN19", obj.BOOLEAN19 },
                    { dbconn.ParamSyntax + "BOOLEAN20", obj.BOOLEAN20 },
                    { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No }
                };
            try
            {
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
        /// Objective   :  Update FreeField
        /// </summary>
        public void UpdateFreeFieldNumAndDateValueMin(EmployeeMisc obj, DbConnect dbconn)
        {
            // Saves DATE1–DATE10 and NUMERIC1–NUMERIC10. The numeric values go into the dictionary
            // as they are, while each date is added below only after a check for an empty value.
            const string strSQL = @"UPDATE EMPMISC
 SET 
  [DATE1] = @DATE1
 ,[DATE2] = @DATE2
 ,[DATE3] = @DATE3
 ,[DATE4] = @DATE4
 ,[DATE5] = @DATE5
 ,[DATE6] = @DATE6
 ,[DATE7] = @DATE7
 ,[DATE8] = @DATE8
 ,[DATE9] = @DATE9
 ,[DATE10] = @DATE10
 ,[NUMERIC1] = @NUMERIC1
 ,[NUMERIC2] = @NUMERIC2
 ,[NUMERIC3] = @NUMERIC3
 ,[NUMERIC4] = @NUMERIC4
 ,[NUMERIC5] = @NUMERIC5
 ,[NUMERIC6] = @NUMERIC6
 ,[NUMERIC7] = @NUMERIC7
 ,[NUMERIC8] = @NUMERIC8
 ,[NUMERIC9] = @NUMERIC9
 ,[NUMERIC10] = @NUMERIC10  WHERE EMP_NO = @EMP_NO";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            // This dictionary holds only the numeric values and the key; the ten DATE entries are
            // added one by one below, and the SQL is run only after all twenty-one entries are
            // present.
            param = new Dictionary<string, object>
                {                        
                    { dbconn.ParamSyntax + "NUMERIC1", obj.NUMERIC1 },
                    { dbconn.ParamSyntax + "NUMERIC2", obj.NUMERIC2 },
                    { dbconn.ParamSyntax + "NUMERIC3", obj.NUMERIC3 },
                    { dbconn.ParamSyntax + "NUMERIC4", obj.NUMERIC4 },
                    { dbconn.ParamSyntax + "NUMERIC5", obj.NUMERIC5 },
                    { dbconn.ParamSyntax + "NUMERIC6", obj.NUMERIC6 },
                    { dbconn.ParamSyntax + "NUMERIC7", obj.NUMERIC7 },
                    { dbconn.ParamSyntax + "NUMERIC8", obj.NUMERIC8 },
                    { dbconn.ParamSyntax + "NUMERIC9", obj.NUMERIC9 },
                    { dbconn.ParamSyntax + "NUMERIC10", obj.NUMERIC10 },
                    { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No }
                };

            //Fix bug for some database may not null
            if (obj.DATE1 != DateTime.MinValue)
            {                 
                // DateTime.MinValue stands for an unset date, so a DATE1 left at its default is
                // stored as NULL instead of the earliest .NET date, which some databases cannot
                // store in a date column.
                param.Add(dbconn.ParamSyntax + "DATE1", obj.DATE1);
            }
            else
            {
                // DBNull.Value is the ADO.NET way to send SQL NULL; a plain C# null would not be
                // sent as NULL the same way.
                param.Add(dbconn.ParamSyntax + "DATE1", DBNull.Value);
            }

            // DATE2 to DATE10 follow the same rule: a real date is sent as is, and MinValue
            // becomes NULL.
            if (obj.DATE2 != DateTime.MinValue)
            {  
                param.Add(dbconn.ParamSyntax + "DATE2", obj.DATE2);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE2", DBNull.Value);
            }

            if (obj.DATE3 != DateTime.MinValue)
            {            
                param.Add(dbconn.ParamSyntax + "DATE3", obj.DATE3);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE3", DBNull.Value);
            }

            if (obj.DATE4 != DateTime.MinValue)
            {                
                param.Add(dbconn.ParamSyntax + "DATE4", obj.DATE4);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE4", DBNull.Value);
            }

            if (obj.DATE5 != DateTime.MinValue)
            {                
                param.Add(dbconn.ParamSyntax + "DATE5", obj.DATE5);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE5", DBNull.Value);
            }

            if (obj.DATE6 != DateTime.MinValue)
            { 
                param.Add(dbconn.ParamSyntax + "DATE6", obj.DATE6);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE6", DBNull.Value);
            }

            if (obj.DATE7 != DateTime.MinValue)
            {                
                param.Add(dbconn.ParamSyntax + "DATE7", obj.DATE7);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE7", DBNull.Value);
            }

            if (obj.DATE8 != DateTime.MinValue)
            {                
                param.Add(dbconn.ParamSyntax + "DATE8", obj.DATE8);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE8", DBNull.Value);
            }

            if (obj.DATE9 != DateTime.MinValue)
            { 
                param.Add(dbconn.ParamSyntax + "DATE9", obj.DATE9);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE9", DBNull.Value);
            }

            if (obj.DATE10 != DateTime.MinValue)
            {                
                param.Add(dbconn.ParamSyntax + "DATE10", obj.DATE10);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE10", DBNull.Value);
            }

            try
            {
                // By now the dictionary holds ten numeric values, ten date values or DBNull
                // entries, and EMP_NO, which covers every placeholder in the statement.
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
        /// Objective   :  Update FreeField
        /// </summary>
        public void UpdateFreeFieldNumAndDateValueMax(EmployeeMisc obj, DbConnect dbconn)
        {
            // The 11–20 set of dates and numbers. It follows the same pattern as
            // UpdateFreeFieldNumAndDateValueMin and leaves columns 1–10 alone.
            const string strSQL = @"UPDATE EMPMISC
 SET 
  [DATE11] = @DATE11
 ,[DATE12] = @DATE12
 ,[DATE13] = @DATE13
 ,[DATE14] = @DATE14
 ,[DATE15] = @DATE15
 ,[DATE16] = @DATE16
 ,[DATE17] = @DATE17
 ,[DATE18] = @DATE18
 ,[DATE19] = @DATE19
 ,[DATE20] = @DATE20
 ,[NUMERIC11] = @NUMERIC11
 ,[NUMERIC12] = @NUMERIC12
 ,[NUMERIC13] = @NUMERIC13
 ,[NUMERIC14] = @NUMERIC14
 ,[NUMERIC15] = @NUMERIC15
 ,[NUMERIC16] = @NUMERIC16
 ,[NUMERIC17] = @NUMERIC17
 ,[NUMERIC18] = @NUMERIC18
 ,[NUMERIC19] = @NUMERIC19
 ,[NUMERIC20] = @NUMERIC20  WHERE EMP_NO = @EMP_NO";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            // NUMERIC11–20 and the key go in first; the dates are added after the MinValue checks
            // below.
            param = new Dictionary<string, object>
                {                        
                    { dbconn.ParamSyntax + "NUMERIC11", obj.NUMERIC11 },
                    { dbconn.ParamSyntax + "NUMERIC12", obj.NUMERIC12 },
                    { dbconn.ParamSyntax + "NUMERIC13", obj.NUMERIC13 },
                    { dbconn.ParamSyntax + "NUMERIC14", obj.NUMERIC14 },
                    { dbconn.ParamSyntax + "NUMERIC15", obj.NUMERIC15 },
                    { dbconn.ParamSyntax + "NUMERIC16", obj.NUMERIC16 },
                    { dbconn.ParamSyntax + "NUMERIC17", obj.NUMERIC17 },
                    { dbconn.ParamSyntax + "NUMERIC18", obj.NUMERIC18 },
                    { dbconn.ParamSyntax + "NUMERIC19", obj.NUMERIC19 },
                    { dbconn.ParamSyntax + "NUMERIC20", obj.NUMERIC20 },
                    { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No }
                };

            // For DATE11 to DATE20, DateTime.MinValue becomes DBNull, so an unset date is stored
            // as NULL; for example, an empty DATE15 clears that column.
            if (obj.DATE11 != DateTime.MinValue)
            {                  
                param.Add(dbconn.ParamSyntax + "DATE11", obj.DATE11);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE11", DBNull.Value);
            }

            if (obj.DATE12 != DateTime.MinValue)
            { 
                param.Add(dbconn.ParamSyntax + "DATE12", obj.DATE12);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE12", DBNull.Value);
            }

            if (obj.DATE13 != DateTime.MinValue)
            {                
                param.Add(dbconn.ParamSyntax + "DATE13", obj.DATE13);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE13", DBNull.Value);
            }

            if (obj.DATE14 != DateTime.MinValue)
            {              
                param.Add(dbconn.ParamSyntax + "DATE14", obj.DATE14);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE14", DBNull.Value);
            }

            if (obj.DATE15 != DateTime.MinValue)
            {                
                param.Add(dbconn.ParamSyntax + "DATE15", obj.DATE15);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE15", DBNull.Value);
            }

            if (obj.DATE16 != DateTime.MinValue)
            {                
                param.Add(dbconn.ParamSyntax + "DATE16", obj.DATE16);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE16", DBNull.Value);
            }

            if (obj.DATE17 != DateTime.MinValue)
            {                
                param.Add(dbconn.ParamSyntax + "DATE17", obj.DATE17);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE17", DBNull.Value);
            }

            if (obj.DATE18 != DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "DATE18", obj.DATE18);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE18", DBNull.Value);
            }

            if (obj.DATE19 != DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "DATE19", obj.DATE19);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE19", DBNull.Value);
            }

            if (obj.DATE20 != DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "DATE20", obj.DATE20);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "DATE20", DBNull.Value);
            }

            try
            {
                // Runs only after all ten date entries are present; a missing key would leave a
                // placeholder with no value.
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
        /// Objective   :  Update AWS Indicator
        /// </summary>
        public void UpdateAWSIndicatorByEmpNo(EmployeeMisc obj, DbConnect dbconn)
        {
            // Writes only AWS_IND for one employee; the value is passed on as the property holds
            // it.
            const string strSQL = @" UPDATE EMPMISC 
 SET    [AWS_IND] = @AWS_IND 
  WHERE  [EMP_NO] = @EMP_NO  ";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                {                        
                    { dbconn.ParamSyntax + "AWS_IND", obj.AWS_IND },
                    { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No }
                };
            try
            {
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
        /// Update Codes
        /// </summary>
        public void UpdateCodeMin(EmployeeMisc obj, DbConnect dbconn)
        {
            // Saves CODE1–CODE10. The load methods read CODE columns only when
            // IsCodeAndDescription is set, but this write does not check that flag.
            const string strSQL = @"UPDATE EMPMISC
 SET [CODE1] = @CODE1
 ,[CODE2] = @CODE2
 ,[CODE3] = @CODE3
 ,[CODE4] = @CODE4
 ,[CODE5] = @CODE5
 ,[CODE6] = @CODE6
 ,[CODE7] = @CODE7
 ,[CODE8] = @CODE8
 ,[CODE9] = @CODE9
 ,[CODE10] = @CODE10
 WHERE EMP_NO = @EMP_NO";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                {                        
                    { dbconn.ParamSyntax + "CODE1", obj.CODE1 },
                    { dbconn.ParamSyntax + "CODE2", obj.CODE2 },
                    { dbconn.ParamSyntax + "CODE3", obj.CODE3 },
                    { dbconn.ParamSyntax + "CODE4", obj.CODE4 },
                    { dbconn.ParamSyntax + "CODE5", obj.CODE5 },
                    { dbconn.ParamSyntax + "CODE6", obj.CODE6 },
                    { dbconn.ParamSyntax + "CODE7", obj.CODE7 },
                    { dbconn.ParamSyntax + "CODE8", obj.CODE8 },
                    { dbconn.ParamSyntax + "CODE9", obj.CODE9 },
                    { dbconn.ParamSyntax + "CODE10", obj.CODE10 },
                    { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No }
                };
            try
            {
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
        /// Update Codes
        /// </summary>
        public void UpdateCodeMax(EmployeeMisc obj, DbConnect dbconn)
        {
            // Saves CODE11–CODE20 and leaves CODE1–CODE10 alone; UpdateCodeMin covers the first
            // ten.
            const string strSQL = @"UPDATE EMPMISC
 SET [CODE11] = @CODE11
 ,[CODE12] = @CODE12
 ,[CODE13] = @CODE13
 ,[CODE14] = @CODE14
 ,[CODE15] = @CODE15
 ,[CODE16] = @CODE16
 ,[CODE17] = @CODE17
 ,[CODE18] = @CODE18
 ,[CODE19] = @CODE19
 ,[CODE20] = @CODE20
 WHERE EMP_NO = @EMP_NO";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                {                        
                    { dbconn.ParamSyntax + "CODE11", obj.CODE11 },
                    { dbconn.ParamSyntax + "CODE12", obj.CODE12 },
                    { dbconn.ParamSyntax + "CODE13", obj.CODE13 },
                    { dbconn.ParamSyntax + "CODE14", obj.CODE14 },
                    { dbconn.ParamSyntax + "CODE15", obj.CODE15 },
                    { dbconn.ParamSyntax + "CODE16", obj.CODE16 },
                    { dbconn.ParamSyntax + "CODE17", obj.CODE17 },
                    { dbconn.ParamSyntax + "CODE18", obj.CODE18 },
                    { dbconn.ParamSyntax + "CODE19", obj.CODE19 },
                    { dbconn.ParamSyntax + "CODE20", obj.CODE20 },
                    { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No }
                };
            try
            {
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
        /// Objective   :  Update EmpMisc
        /// </summary>
        public void UpdateLeaveScheme(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            // Stores the scheme's PR_GEN value in the PR_LEVEL column of the employee's EMPMISC
            // row.
            const string strSQL = @"UPDATE EMPMISC
 SET    [PR_LEVEL] = @PR_LEVEL
 WHERE  [EMP_NO] = @EMP_NO";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            // PR_LEVEL takes obj.PR_GEN, and the key comes from obj.Employee, so the scheme object
            // must carry its employee.
            param = new Dictionary<string, object>
                    {                        
                    { dbconn.ParamSyntax + "PR_LEVEL", obj.PR_GEN },
                    { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No }
                    };
            try
            {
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
        /// Objective : Enrolment module add EmpMisc
        /// </summary>
        public int InsertDefaultEmpMiscDB(EmsDetailEmpMiscItem empmisc, DbConnect dbconn)
        {
            int result = 0;
            // Same statement and columns as InsertDefaultEmpMisc, but the values come from an
            // EmsDetailEmpMiscItem, whose employee number is the flat EmpNo property and not a
            // nested Employee.
            const string strSQL = @"INSERT INTO EMPMISC
        ([EMP_NO],[IR21],[DEMERIT_INDICATOR],[NO_SDF],[LASTUPDATEDATE])
  VALUES(@EMP_NO,@IR21,@DEMERIT_INDICATOR,@NO_SDF, @LASTUPDATEDATE)";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            // The property names differ from EmployeeMisc (Ir21, NoSdf, EmpNo), but the parameter
            // keys match the placeholders exactly as in InsertDefaultEmpMisc.
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "EMP_NO", empmisc.EmpNo },                        
                    { dbconn.ParamSyntax + "IR21", empmisc.Ir21 },
                    { dbconn.ParamSyntax + "DEMERIT_INDICATOR", empmisc.DemeritIndicator},
                    { dbconn.ParamSyntax + "NO_SDF", empmisc.NoSdf},
                    { dbconn.ParamSyntax + "LASTUPDATEDATE", empmisc.LastUpdateDate }                        
                };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                result = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }           

            // Like InsertDefaultEmpMisc, this returns 0 on success and reports failures as
            // exceptions.
            return result;
        }

        /// <summary>
        /// Objective   :  Change Combo ID
        /// </summary>
        public void UpdateChar1AndChar2(string Char1, DateTime effectiveDate, string EmpNo, DbConnect dbconn)
        {
            // Writes CHAR1 and DATE1 together in one statement, so both change at once.
            const string strSQL = @"UPDATE EMPMISC
 SET    [CHAR1] = @CHAR1, [DATE1]=@DATE1
 WHERE  [EMP_NO] = @EMP_NO";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            // DATE1 is added next: an effectiveDate equal to DateTime.MinValue is stored as NULL,
            // and any other date is stored as is.
            param = new Dictionary<string, object>
                {                        
                    { dbconn.ParamSyntax + "CHAR1", Char1 },
                     { dbconn.ParamSyntax + "EMP_NO", EmpNo }
                };

            //Fix bug for some database may not null
            if (effectiveDate == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "DATE1", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "DATE1", effectiveDate);

            try
            {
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
        /// Objective   :  Insert EmpMisc record if it does not exist
        /// </summary>
        public void CheckAndInsert(string EmpNo, DbConnect dbconn)
        {
            // Both steps run as one batch in a single round trip: the IF NOT EXISTS check and an
            // insert with EMP_NO only. Calling it for an employee who already has a row changes
            // nothing, so it can go before the UPDATE methods to make sure they have a row to
            // change.
            const string strSQL = @" BEGIN 
IF NOT EXISTS (SELECT * FROM EMPMISC 
     WHERE EMP_NO = @EMP_NO) 
     BEGIN 
     INSERT INTO EMPMISC(EMP_NO) 
      VALUES (@EMP_NO) 
  END 
 END";

            // Both @EMP_NO placeholders in the batch are rewritten and bound to the same single
            // dictionary entry.
            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                {                        
                    { dbconn.ParamSyntax + "EMP_NO", EmpNo}
                };
            try
            {
                // Uses ExecuteNonQuery because the batch returns no rows; whether a row was
                // inserted is not reported back.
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
        /// Objective   :  Get Ir21 Indicator
        /// </summary>
        public DataTable GetIr21Indicator(string EmpNo, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // Returns only the IR21 column for one employee, qualified with the table name.
            const string strSQL = @"SELECT IR21 FROM EMPMISC WHERE EMPMISC.EMP_NO=@EMP_NO";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                {                        
                    { dbconn.ParamSyntax + "EMP_NO", EmpNo }
                };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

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
            // Zero rows means the employee has no EMPMISC row; the caller has to tell that apart
            // from an IR21 value that is null.
            return dt;
        }

        /// <summary>
        /// Update Code1 To Code5
        /// </summary>
        public void UpdateCode1TO5(EmployeeMisc obj, DbConnect dbconn)
        {
            // Saves only CODE1–CODE5; CODE6–CODE10 keep their values, which UpdateCodeMin would
            // overwrite.
            const string strSQL = @"UPDATE EMPMISC
 SET [CODE1] = @CODE1
 ,[CODE2] = @CODE2
 ,[CODE3] = @CODE3
 ,[CODE4] = @CODE4
 ,[CODE5] = @CODE5
 WHERE EMP_NO = @EMP_NO";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                {                        
                    { dbconn.ParamSyntax + "CODE1", obj.CODE1 },
                    { dbconn.ParamSyntax + "CODE2", obj.CODE2 },
                    { dbconn.ParamSyntax + "CODE3", obj.CODE3 },
                    { dbconn.ParamSyntax + "CODE4", obj.CODE4 },
                    { dbconn.ParamSyntax + "CODE5", obj.CODE5 },
                    { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No }
                };
            try
            {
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
        /// Objective   :  Get Numeric1 To 4, Char2 And Boolean2
        /// </summary>
        public DataTable GetNumeric1And2(string Filter, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // Filter is pasted as raw SQL into the subquery right after EMPLOYEE.EMP_NO <> '', so
            // it has to be empty or start with a connective such as AND. RTRIM removes trailing
            // spaces from EMP_NO, and the result is still named EMP_NO, so callers can match it
            // against trimmed numbers.
            string strSQL = @"SELECT RTRIM(EMP_NO)EMP_NO,NUMERIC1,NUMERIC2,NUMERIC3,NUMERIC4,CHAR2,BOOLEAN2 FROM EMPMISC WHERE EMPMISC.EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' " + Filter + ")";

            // The Replace covers the pasted Filter too, so any @ written in Filter is turned into
            // the connection's prefix.
            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            try
            {
                // This FillTable call passes no parameter dictionary; every value in the query
                // comes from its text and Filter.
                dbconn.FillTable(sql, dbconn.dbTrans, dt);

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
        /// Objective   :  Get Char2 And Boolean2
        /// </summary>
        public DataTable GetNumeric1And3(string Filter, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // Same Filter rule as GetNumeric1And2. It keeps only rows where CHAR2 is not empty or
            // BOOLEAN2 holds 'T'; a row with CHAR2 NULL and BOOLEAN2 other than 'T' fails both
            // tests in SQL and is left out.
            string strSQL = @"SELECT CHAR2,BOOLEAN2,EMP_NO FROM EMPMISC WHERE EMPMISC.EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' " + Filter + ") AND (CHAR2 <> '' OR BOOLEAN2 ='T')";

            string sql = strSQL.Replace("@", dbconn.ParamSyntax);

            try
            {
                // Runs without parameters, like GetNumeric1And2, so the table holds exactly what
                // the filtered text selects.
                dbconn.FillTable(sql, dbconn.dbTrans, dt);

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
            // Each row carries CHAR2, BOOLEAN2 and the untrimmed EMP_NO, in that column order.
            return dt;
        }
    }
}
