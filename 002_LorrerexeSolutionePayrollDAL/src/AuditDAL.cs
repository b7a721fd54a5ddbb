/*
 * Reads and writes the payroll audit trail and its approval workflow through a DbConnect, which
 * supplies the connection, the current transaction (dbTrans) and a parameter prefix (ParamSyntax).
 * A method builds its SQL text and, where it calls Replace, swaps each '@' for dbconn.ParamSyntax.
 * It binds values through a param dictionary whose keys carry that same prefix, runs FillTable,
 * ExecuteNonQuery or ExecuteScalar on dbconn.dbTrans, and turns a non-empty dbconn.ErrMsg into an
 * exception. Change rows go to AUDITMAIN or the table named by tablename_iras, and per-employee
 * review rows go to AUDITDTL_LORREVEX. Field-level approval requests go to AUDITHEADER, with
 * AUDITDETAIL rows linked by FK_ID and routed to approvers through AUDITAPPROVER. ToInParams turns
 * comma lists into numbered parameters for the approval queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class AuditDAL
    {
        /// <summary>
        /// Parameter set for the statement being built. The public methods clear it in a finally
        /// block, so it holds nothing between calls. UpdateAndReturnID calls InsertAudit_LORREVEX,
        /// which replaces and clears this same field. Code must therefore not read param after a
        /// nested call returns.
        /// </summary>
        private Dictionary<string, object> param;
        /// <summary>
        /// Target tables for the audit INSERT text. Insert writes to tablename. InsertWithEmpNo
        /// writes to tablename_iras when isIras is true and to tablename otherwise. The other
        /// queries in this class spell their table names inline rather than reading these
        /// constants.
        /// </summary>
        public const string tablename = "AUDITMAIN";
        public const string tablename_iras = "AUDITMAINIRAS ";
        public const string tablename_header = "AUDITDTL_LORREVEX";
        public const string TableAuditsetting = "AUDITSETTING";
        public const string TableAuditDetail = "AUDITDETAIL";
        public const string TableAuditApproval = "AUDITAPPROVER";
        public const string TableAuditHeader = "AUDITHEADER";
        public const string TableAuditChild = "AUDITCHILD";

        public AuditDAL() { }  

        /// <summary>
        /// Writes one change row to AUDITMAIN. Old and new values are not bound as parameters.
        /// Query.Encrypt_Audit returns text that is placed straight into the VALUES list, so that
        /// text must already be a complete SQL expression for the chosen IsEncrypt mode.
        /// Audit.User, Period, Cycle, OldValue and NewValue are dereferenced while the statement
        /// and dictionary are built, before the try block. A null in any of them therefore raises
        /// NullReferenceException before anything is sent.
        /// </summary>
        public void Insert(Audit audit, DbConnect dbconn)
        {
            // The [EMP_NO] column and the @EMP_NO value are appended under the same test on
            // audit.Empno, so the column list and the value list stay the same length. When Empno
            // is null or empty, the statement does not set EMP_NO at all.
            string query = "INSERT INTO\r\n"+ tablename+ "\r\n(\r\n[TableName],\r\n[FieldName],\r\n[Old_Value],\r\n[New_Value],\r\n[UserID],\r\n[Transtamp],\r\n[OP],\r\n[OP_DESC],\r\n[OTHER_DESC],\r\n[PERIOD],\r\n[CYCLE],\r\n[RowID]" + (!string.IsNullOrEmpty(audit.Empno)? "\r\n,[EMP_NO]":"") + "\r\n)\r\nValues\r\n(\r\n@TableName,\r\n@FieldName,\r\n" + Query.Encrypt_Audit(audit.OldValue.ToString(), dbconn.IsEncrypt) + ",\r\n" + Query.Encrypt_Audit(audit.NewValue.ToString(), dbconn.IsEncrypt) + ",\r\n@UserID,\r\n@Transtamp,\r\n@OP,\r\n@OP_DESC,\r\n@OTHER_DESC,\r\n@PERIOD,\r\n@CYCLE,\r\n@ROWID"+((!string.IsNullOrEmpty(audit.Empno))? "\r\n,@EMP_NO":"")+"\r\n)";
            // Replace runs over the whole text, including the old and new values spliced in above,
            // and turns every '@' into the provider's prefix so the placeholders match the
            // dictionary keys.
            query = query.Replace("@", dbconn.ParamSyntax);
            // TableName is stored upper-cased; the report queries below also apply UPPER when they
            // read TABLENAME back.
            param = new Dictionary<string, object> {
            {dbconn.ParamSyntax + "TableName", audit.TableName.ToUpper()},
            {dbconn.ParamSyntax + "UserID", audit.User.UserID},
            {dbconn.ParamSyntax + "Transtamp", audit.TranStamp},
            {dbconn.ParamSyntax + "OP", audit.Operation},
            {dbconn.ParamSyntax + "OP_DESC", audit.Description},
            {dbconn.ParamSyntax + "OTHER_DESC", audit.Otherdesciption},
            {dbconn.ParamSyntax + "PERIOD", audit.Period.Value},
            {dbconn.ParamSyntax + "CYCLE", audit.Cycle.Code},
            {dbconn.ParamSyntax + "ROWID", audit.RowID}
            };
            // The EMP_NO parameter is added under the same condition as its placeholder, so the
            // statement never names a parameter that the dictionary lacks.
            if (!string.IsNullOrEmpty(audit.Empno)) param.Add(dbconn.ParamSyntax + "EMP_NO", audit.Empno);

            try
            {
                // The two user-setup marker strings are stored exactly as written, and every other
                // field name is upper-cased. Example: FieldName "emp_name" is stored as
                // "EMP_NAME", while "--Audit User Setup Start--" keeps its mixed case.
                if (audit.FieldName == "--Audit User Setup End--" || audit.FieldName == "--Audit User Setup Start--")
                {
                    param.Add(dbconn.ParamSyntax + "FieldName", audit.FieldName);
                }
                else
                {
                    param.Add(dbconn.ParamSyntax + "FieldName", audit.FieldName.ToUpper());
                }

                // The insert runs on dbconn.dbTrans, so the audit row belongs to whatever
                // transaction the caller has open for the data change itself.
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);

                // DbConnect reports a failure through ErrMsg instead of throwing. A message that
                // is still non-empty after trimming is raised as an Exception carrying that text,
                // and the same check follows each database call in this class.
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
        /// Writes a change row that always includes EMP_NO, TRANS_ID and OTHER_DESC, in the table
        /// chosen by isIras. Unlike Insert, TableName and FieldName are stored as given with no
        /// upper-casing, so callers control their case. TRANS_ID is the value
        /// GetAuditDetailByHeaderID later matches against a review row's ID to list the changes
        /// behind it.
        /// </summary>
        public void InsertWithEmpNo(Audit audit, DbConnect dbconn, bool isIras=false)
        {
            // The fourteen columns pair in order with two spliced values (old and new) and twelve
            // bound parameters. Adding a column means adding both its placeholder at the same
            // position and its dictionary entry.
            string query = "INSERT INTO\r\n"+((isIras)? tablename_iras : tablename)+"\r\n(\r\n[TableName],\r\n[FieldName],\r\n[Old_Value],\r\n[New_Value],\r\n[UserID],\r\n[Transtamp],\r\n[EMP_NO],\r\n[OP],\r\n[OP_DESC],\r\n[PERIOD],\r\n[CYCLE],\r\n[RowID],\r\n[TRANS_ID],\r\n[OTHER_DESC]\r\n)\r\nValues\r\n(\r\n@TableName,\r\n@FieldName,\r\n" + Query.Encrypt_Audit(audit.OldValue.ToString(), dbconn.IsEncrypt) + ",\r\n" + Query.Encrypt_Audit(audit.NewValue.ToString(), dbconn.IsEncrypt) + ",\r\n@UserID,\r\n@Transtamp,\r\n@EMP_NO,\r\n@OP,\r\n@OP_DESC,\r\n@PERIOD,\r\n@CYCLE,\r\n@ROWID,\r\n@TRANS_ID,\r\n@OTHER_DESC\r\n)";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
            {dbconn.ParamSyntax + "TableName", audit.TableName},
            {dbconn.ParamSyntax + "FieldName", audit.FieldName},
            {dbconn.ParamSyntax + "UserID", audit.User.UserID},
            {dbconn.ParamSyntax + "Transtamp", audit.TranStamp},
            {dbconn.ParamSyntax + "EMP_NO", audit.Empno},
            {dbconn.ParamSyntax + "OP", audit.Operation},
            {dbconn.ParamSyntax + "OP_DESC", audit.Description},
            {dbconn.ParamSyntax + "PERIOD", audit.Period.Value},
            {dbconn.ParamSyntax + "CYCLE", audit.Cycle.Code},
            {dbconn.ParamSyntax + "ROWID", audit.RowID},
            {dbconn.ParamSyntax + "OTHER_DESC", audit.Otherdesciption},
            {dbconn.ParamSyntax + "TRANS_ID", audit.TransID}
            };
            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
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

        //Get the old value by keyvalue and keycolumn
        public DataTable LoadOldValueByKey(Audit audit, DbConnect dbconn)
        {
            // Returns every column of the rows in audit.TableName whose audit.Key_Column equals
            // Key_Value. The table and column names are concatenated into the text, so they must
            // be plain identifiers; only the key value is bound. No matching row yields an empty
            // table, and several matching rows are all returned.
            string query = "SELECT * FROM " + audit.TableName + " WHERE " + audit.Key_Column + " = @KEYVALUE";

            param = new Dictionary<string, object> {
            {dbconn.ParamSyntax + "KEYVALUE", audit.Key_Value}
            };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);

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

        #region Audit Log Report
        public DataSet GetAuditBank(Query QueryObj, string sOption, DbConnect dbconn)
        {
            string query = string.Empty;
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();

            try
            {
                if (sOption == "BASIC PAY/BANK ACT/CPF NO" )
                {
                    // ADATE uses style 103, day/month/year. ATIME takes the last 14 characters of
                    // style 109, keeps hh:mi:ss, adds the AM or PM marker and left-pads the result
                    // to 11 characters. Example: a stamp at 1:02:03.456 PM gives ' 1:02:03:456PM',
                    // then '1:02:03 PM', then '01:02:03 PM'. Fields whose name contains DATE keep
                    // only the first 11 characters of each value. Every value is wrapped in single
                    // quotes. The doubled % in LIKE acts as an ordinary wildcard.
                    query = "SELECT CONVERT(VARCHAR(15), A.TRANSTAMP,103) AS ADATE, RIGHT('000' + LTRIM(LEFT(RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),14),8) + ' ' + RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),2)),11) AS ATIME, UPPER(A.TABLENAME) AS TABLENAME, UPPER(A.FIELDNAME) AS FIELDNAME, (CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN (''''+LEFT(A.NEW_VALUE, 11)+'''') ELSE (''''+A.NEW_VALUE+'''') END) NEW_VALUE, (CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN (''''+LEFT(A.OLD_VALUE, 11)+'''') ELSE (''''+A.OLD_VALUE+'''') END) OLD_VALUE, UPPER(A.USERID) AS USERID, A.TRANSTAMP, UPPER(A.EMP_NO) AS EMP_NO, A.OP, A.OP_DESC, A.PERIOD, A.CYCLE, UPPER(E.EMP_NAME) AS EMP_NAME FROM AUDITMAIN A LEFT OUTER JOIN EMPLOYEE E ON A.EMP_NO = E.EMP_NO WHERE A.FIELDNAME IN (SELECT B.FIELDNAME FROM AUDITTEMPLATE B WHERE B.TABLENAME = A.TABLENAME AND B.AUDITNAME='BASIC PAY/BANK ACT/CPF NO') @QUERY";
                }
                else if (sOption == "LEAVE TRANSACTION")
                {
                    // Same columns as the previous option; only the AUDITNAME in the template
                    // subquery differs.
                    query = "SELECT CONVERT(VARCHAR(15), A.TRANSTAMP,103) AS ADATE, RIGHT('000' + LTRIM(LEFT(RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),14),8) + ' ' + RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),2)),11) AS ATIME, UPPER(A.TABLENAME) AS TABLENAME, UPPER(A.FIELDNAME) AS FIELDNAME, (CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN (''''+LEFT(A.NEW_VALUE, 11)+'''') ELSE (''''+A.NEW_VALUE+'''') END) NEW_VALUE, (CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN (''''+LEFT(A.OLD_VALUE, 11)+'''') ELSE (''''+A.OLD_VALUE+'''') END) OLD_VALUE, UPPER(A.USERID) AS USERID, A.TRANSTAMP, UPPER(A.EMP_NO) AS EMP_NO, A.OP, A.OP_DESC, A.PERIOD, A.CYCLE, UPPER(E.EMP_NAME) AS EMP_NAME FROM AUDITMAIN A LEFT OUTER JOIN EMPLOYEE E ON A.EMP_NO = E.EMP_NO WHERE A.FIELDNAME IN (SELECT B.FIELDNAME FROM AUDITTEMPLATE B WHERE B.TABLENAME = A.TABLENAME AND B.AUDITNAME='LEAVE TRANSACTION') @QUERY";
                }
                else if (sOption == "ALLOWANCE SETUP")
                {
                    // Same shape again, with FIELDNAME in the outer filter written without the A.
                    // alias.
                    query = "SELECT CONVERT(VARCHAR(15), A.TRANSTAMP,103) AS ADATE, RIGHT('000' + LTRIM(LEFT(RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),14),8) + ' ' + RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),2)),11) AS ATIME, UPPER(A.TABLENAME) AS TABLENAME, UPPER(A.FIELDNAME) AS FIELDNAME, (CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN (''''+LEFT(A.NEW_VALUE, 11)+'''') ELSE (''''+A.NEW_VALUE+'''') END) NEW_VALUE, (CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN (''''+LEFT(A.OLD_VALUE, 11)+'''') ELSE (''''+A.OLD_VALUE+'''') END) OLD_VALUE, UPPER(A.USERID) AS USERID, A.TRANSTAMP, UPPER(A.EMP_NO) AS EMP_NO, A.OP, A.OP_DESC, A.PERIOD, A.CYCLE, UPPER(E.EMP_NAME) AS EMP_NAME FROM AUDITMAIN A LEFT OUTER JOIN EMPLOYEE E ON A.EMP_NO = E.EMP_NO WHERE FIELDNAME IN (SELECT B.FIELDNAME FROM AUDITTEMPLATE B WHERE B.TABLENAME = A.TABLENAME AND B.AUDITNAME='ALLOWANCE SETUP') @QUERY ";               
                }
                else
                {
                    // The fallback drops the template filter and puts A.ID first, so its result
                    // has one more column than the three named options.
                    query = "SELECT A.ID, CONVERT(VARCHAR(15),A.TRANSTAMP,103) AS ADATE, RIGHT('000' + LTRIM(LEFT(RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),14),8) + ' ' + RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),2)),11) AS ATIME, UPPER(A.TABLENAME) AS TABLENAME, UPPER(A.FIELDNAME) AS FIELDNAME, (CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN (''''+LEFT(A.NEW_VALUE, 11)+'''') ELSE (''''+A.NEW_VALUE+'''') END) NEW_VALUE, (CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN (''''+LEFT(A.OLD_VALUE, 11)+'''') ELSE (''''+A.OLD_VALUE+'''') END) OLD_VALUE, UPPER(A.USERID) AS USERID, A.TRANSTAMP, UPPER(A.EMP_NO) AS EMP_NO, A.OP, A.OP_DESC, A.PERIOD, A.CYCLE, UPPER(E.EMP_NAME) AS EMP_NAME FROM AUDITMAIN A LEFT OUTER JOIN EMPLOYEE E ON A.EMP_NO = E.EMP_NO WHERE A.ID IS NOT NULL @QUERY ";
                }

                // A null UQuery simply removes the marker, because String.Replace treats a null
                // replacement as an empty one.
                query = query.Replace("@QUERY", QueryObj.UQuery);

                // No parameters are bound here. Everything the query filters on comes from the
                // option text and UQuery.
                bool result = dbconn.FillTable(query, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                } 
                // The filled table becomes the only table of a new DataSet.
                ds.Tables.Add(dt);
            }
            finally
            {
                param = null;
            }
            return ds;
        }

        /// <summary>
        /// Unfiltered audit log over AUDITMAIN with shortened display values. Non-date NEW_VALUE is
        /// cut to 28 characters and OLD_VALUE to 21. EMP_NAME is cut to 18 characters and falls
        /// back to EMP_NO when no EMPLOYEE row matches. Example: an employee number with no
        /// employee record shows that number in EMP_NAME instead of NULL.
        /// </summary>
        public DataSet GetAuditRegular(Query QueryObj, DbConnect dbconn)
        {
            string query = string.Empty;
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            // An empty UQuery is written back into the caller's QueryObj as a single space, so the
            // caller's object still holds that space after the call.
            if (String.IsNullOrEmpty(QueryObj.UQuery))
                QueryObj.UQuery = " ";

            query = "SELECT CONVERT(VARCHAR(15),A.TRANSTAMP,103) AS ADATE, RIGHT('000' + LTRIM(LEFT(RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),14),8) + ' ' + RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),2)),11) AS ATIME, UPPER(A.TABLENAME) AS TABLENAME, UPPER(A.FIELDNAME) AS FIELDNAME, (CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN (''''+LEFT(A.NEW_VALUE, 11)+'''') ELSE (''''+LEFT(A.NEW_VALUE,28)+'''') END) NEW_VALUE, (CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN (''''+LEFT(A.OLD_VALUE, 11)+'''') ELSE (''''+LEFT(A.OLD_VALUE,21)+'''') END) OLD_VALUE, UPPER(A.USERID) AS USERID, A.TRANSTAMP, UPPER(A.EMP_NO) AS EMP_NO, COALESCE((SELECT LEFT(EMP.EMP_NAME,18) FROM EMPLOYEE EMP WHERE A.EMP_NO = EMP.EMP_NO), A.EMP_NO) AS EMP_NAME, A.OP, A.OP_DESC, A.PERIOD, A.CYCLE FROM AUDITMAIN A WHERE A.ID IS NOT NULL @QUERY";
            query = query.Replace("@QUERY", QueryObj.UQuery);

            try
            {
                bool result = dbconn.FillTable(query, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                ds.Tables.Add(dt);
            }
            finally
            {
                param = null;
            }
            return ds;
        }

        /// <summary>
        /// Audit log restricted to the six user and group profile tables. EMP_NAME comes from a
        /// scalar subquery. It is NULL when EMP_NO has no employee, and SQL Server raises an error
        /// if one EMP_NO matches more than one EMPLOYEE row.
        /// </summary>
        public DataSet GetAuditUserPass(Query QueryObj, DbConnect dbconn)
        {
            string query = string.Empty;
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            if (String.IsNullOrEmpty(QueryObj.UQuery))
                QueryObj.UQuery = " ";

            query = "SELECT CONVERT(VARCHAR(15),A.TRANSTAMP,103) AS ADATE, RIGHT('000' + LTRIM(LEFT(RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),14),8) + ' ' + RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),2)),11) AS ATIME, UPPER(A.TABLENAME) AS TABLENAME, UPPER(A.FIELDNAME) AS FIELDNAME, (CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN (''''+LEFT(A.NEW_VALUE, 11)+'''') ELSE (''''+A.NEW_VALUE+'''') END) NEW_VALUE, (CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN (''''+LEFT(A.OLD_VALUE, 11)+'''') ELSE (''''+A.OLD_VALUE+'''') END) OLD_VALUE, UPPER(A.USERID) AS USERID, A.TRANSTAMP, UPPER(A.EMP_NO) AS EMP_NO, (SELECT EMP.EMP_NAME FROM EMPLOYEE EMP WHERE A.EMP_NO = EMP.EMP_NO) AS EMP_NAME, A.OP, A.OP_DESC, A.PERIOD, A.CYCLE FROM AUDITMAIN A WHERE A.ID IS NOT NULL AND (A.TABLENAME='USER_PROFILE' OR A.TABLENAME='USER_ACCESS_PROFILE' OR A.TABLENAME='GROUP_PROFILE' OR A.TABLENAME='GROUP_PROFILE_DETAILS' OR A.TABLENAME='GROUP_PROFILE_MASTER' OR A.TABLENAME='GROUP_USER_PROFILE')  @QUERY";
            
            // The UQuery text lands after the table-name filter, so its conditions narrow the
            // profile rows further.
            query = query.Replace("@QUERY", QueryObj.UQuery);

            try
            {
                bool result = dbconn.FillTable(query, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                ds.Tables.Add(dt);
            }
            finally
            {
                param = null;
            }
            return ds;
        }
        #endregion
       
        /// <summary>
        /// Returns an empty table that carries the column schema of the selected AUDITMAIN columns.
        /// WHERE 1=0 matches no row, so only the structure is read, and rows added to the table
        /// later take these column names and types.
        /// </summary>
        public DataTable CreateAuditTable(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string query = "SELECT TABLENAME,FIELDNAME,NEW_VALUE,USERID,TRANSTAMP,EMP_NO,OP,OP_DESC,PERIOD,CYCLE FROM AUDITMAIN WHERE 1=0";

            try
            {
                bool result = dbconn.FillTable(query, dbconn.dbTrans, dt);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Same empty-schema technique with a different column set. It adds OLD_VALUE and
        /// OTHER_DESC and leaves out OP_DESC, so the two tables do not share one column layout.
        /// </summary>
        public DataTable CreateAuditTable2(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string query = "SELECT [TABLENAME],[FIELDNAME],[OLD_VALUE],[NEW_VALUE],[USERID],[TRANSTAMP],[EMP_NO],[OP],[OTHER_DESC],[PERIOD],[CYCLE] FROM AUDITMAIN WHERE 1=0";

            try
            {
                bool result = dbconn.FillTable(query, dbconn.dbTrans, dt);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        #region Audit Detail
        /// <summary>
        /// Lists employee change events for the review screen, each joined to its review row in
        /// AUDITDTL_LORREVEX when one exists. It is limited to the listed employee tables and to
        /// one period in V_REPORT. The date, employee and department ranges are inclusive at both
        /// ends.
        /// </summary>
        public DataTable GetAuditDetail(Query query, ReportUtility reportUtil, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // DATECREATED drops the milliseconds from TRANSTAMP, and the join uses the same
            // expression, so a review row matches a change to the second. Example: a change at
            // 10:15:30.250 lists as 10:15:30.000 and joins a review row stamped 10:15:30. The
            // OP_DESC tests keep descriptions that contain EMS but neither begin nor end with it:
            // 'X EMS Y' is kept, while 'EMS X' and 'X EMS' are dropped. DISTINCT folds the several
            // field rows of one save into one line.
            string strSQL = " SELECT DISTINCT DATEADD(ms, -DATEPART(ms, TRANSTAMP), TRANSTAMP)DATECREATED,\n" +
                $" A.EMP_NO,V.EMP_NAME,V.DEPARTMENT_CODE,OP_DESC TYPE, V.OCCUPATION_CODE,\n" +
                $" ISNULL(AM.[STATUS], 'P')[STATUS],'DETAILS' DETAILS, USERID AS UPDATEDBY, AM.REMARKS REMARKS\n" +
                $" FROM AUDITMAIN A\n" +
                $" INNER JOIN V_REPORT V\n" +
                $" ON V.EMP_NO = A.EMP_NO\n" +
                $" LEFT JOIN AuditDtl_LORREVEX AM\n" +
                $" ON AM.DATECREATED = DATEADD(ms, -DATEPART(ms, TRANSTAMP), TRANSTAMP)AND AM.EMP_NO = A.EMP_NO\n" +
                $" WHERE TABLENAME IN\n" +
                $" ('EMPLOYEE', 'EMP_PROS', 'EMP_BNK', 'EMPLOYMT',\n" +
                $" 'ADDRESSES', 'LEV_BEF_SCHEME', 'EMP_CLD', 'EMPMISC', 'FREEFIELD', 'TERMINATION', 'EMP_ALW')\n" +
                $" AND A.OP_DESC IS NOT NULL\n" +
                $" AND A.OP_DESC != '' AND A.OP_DESC NOT LIKE 'EMS%' AND OP_DESC LIKE '%EMS%' AND A.OP_DESC NOT LIKE '%EMS'\n" +
                $" AND V.PERIOD = @PERIOD\n" +
                $" AND CONVERT(DATE, TRANSTAMP) BETWEEN @DATEFROM AND @DATETO\n" +
                $" AND A.EMP_NO BETWEEN @EMPFROM AND @EMPTO\n" +
                $" AND V.DEPARTMENT_CODE BETWEEN @DEPFROM AND @DEPTO" +
                (reportUtil.Status == "ALL" ? "" : "\n" +
                $" AND (AM.[STATUS]=@STATUS " +
                (reportUtil.Status == "P" ? "OR AM.[STATUS] IS NULL )" : ")")) + "\n" +
                $" ORDER BY DATECREATED,A.EMP_NO,A.OP_DESC";

            // Every '@' becomes the provider prefix, including @STATUS when the status clause is
            // present.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            // STATUS is always bound, even when Status is 'ALL' and the text has no @STATUS.
            // Status 'P' also admits changes with no review row, which ISNULL shows as P; any
            // other status must match AM.STATUS exactly. Null range values and a null Status are
            // sent as empty strings. Dates go as yyyy-MM-dd text and are compared against
            // CONVERT(DATE, TRANSTAMP).
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "PERIOD", (object)reportUtil.PeriodFrom ?? ""},
                        {dbconn.ParamSyntax + "DATEFROM", reportUtil.startDate.ToString("yyyy-MM-dd")},
                        {dbconn.ParamSyntax + "DATETO", reportUtil.endDate.ToString("yyyy-MM-dd")},
                        {dbconn.ParamSyntax + "EMPFROM", (object)reportUtil.EmpFrom ?? ""},
                        {dbconn.ParamSyntax + "EMPTO", (object)reportUtil.EmpTo ?? ""},
                        {dbconn.ParamSyntax + "DEPFROM", (object)reportUtil.DepFrom ?? ""},
                        {dbconn.ParamSyntax + "DEPTO", (object)reportUtil.DEPFROMTO ?? ""},
                        {dbconn.ParamSyntax + "STATUS", (object)reportUtil.Status?.ToString().Trim() ?? ""}
                    };

            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Reports whether a review row already exists for the employee and creation stamp, by
        /// reading matching rows and testing the count. SValueDate is bound as given, so it must
        /// compare equal to the stored DATECREATED to count as a match. A null employee or date is
        /// sent as an empty string.
        /// </summary>
        public bool GetAuditLORREVEX(ReportUtility obj, DbConnect dbconn)
        {
            bool IsExist = false;
            DataTable dt = new DataTable();
            string strSQL = "SELECT DATECREATED,EMP_NO FROM AUDITDTL_LORREVEX WHERE EMP_NO=@EMP_NO AND DATECREATED=@DATECREATED";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "EMP_NO", (object)obj.EmpNo ?? ""},
                        {dbconn.ParamSyntax + "DATECREATED", (object)obj.SValueDate ?? ""}
                    };

            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                if (dt.Rows.Count > 0)
                    IsExist = true;
            }
            finally
            {
                param = null;
            }
            return IsExist;
        }

        /// <summary>
        /// Adds one review row and returns its identity through AutoID. The batch ends with SELECT
        /// CAST(scope_identity() AS int), so ExecuteScalar reads the ID generated by this INSERT in
        /// this scope, not one produced by a trigger or another session.
        /// </summary>
        public void InsertAudit_LORREVEX(AuditMainHeader obj, ref int AutoID, DbConnect dbconn)
        {
            string strSQL = string.Empty;

            strSQL = "INSERT INTO AUDITDTL_LORREVEX ([STATUS],DATECREATED,EMP_NO,REMARKS)\n" +
                             $" VALUES(@STATUS,@DATECREATED,@EMP_NO,@REMARKS);SELECT CAST(scope_identity() AS int)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);


            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "STATUS", obj.STATUS},
                        {dbconn.ParamSyntax + "DATECREATED", obj.DATECREATED},
                        {dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO},
                        {dbconn.ParamSyntax + "REMARKS", obj.REMARKS}
                    };

            try
            {
                bool result = dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref AutoID, param);  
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
        /// Sets status and remarks on the review rows matching both employee and creation stamp. ID
        /// is not used, so every row sharing those two values changes together. When no row
        /// matches, nothing changes and the statement still succeeds.
        /// </summary>
        public void UpdateAudit_LORREVEX(AuditMainHeader obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = string.Empty;
            strSQL = "UPDATE AUDITDTL_LORREVEX\n" +
                                   " SET [STATUS]=@STATUS,REMARKS=@REMARKS\n" +
                                   $" WHERE EMP_NO=@EMP_NO AND DATECREATED=@DATECREATED";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "STATUS", obj.STATUS},
                        {dbconn.ParamSyntax + "REMARKS", obj.REMARKS},
                        {dbconn.ParamSyntax + "DATECREATED", obj.DATECREATED},
                         {dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO}
                    };

            try
            {

               
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        /// Updates one review row by ID, with obj.Type choosing the columns. Type 1 sets remarks
        /// only. Type 2 sets approval date, approver and status. Type 3 sets approver and status
        /// without the date. obj.RowID supplies the ID. The dictionary reads obj.User.UserID for
        /// every type, so User must be set even when only remarks change.
        /// </summary>
        public void UpdateAudit_LORREVEX2(Audit obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = string.Empty;

            if (obj.Type == 1)
                strSQL = "UPDATE AUDITDTL_LORREVEX\n" +
                                   " SET REMARKS=@REMARKS\n" +
                                   $" WHERE ID=@ID";

            else if (obj.Type == 2)
                strSQL = "UPDATE AUDITDTL_LORREVEX\n" +
                                   " SET APPROVED_DATE=@APPROVEDDATE, APPROVED_BY=@USERID, STATUS=@STATUS\n" +
                                   $" WHERE ID=@ID";

            else if (obj.Type == 3)
                strSQL = "UPDATE AUDITDTL_LORREVEX\n" +
                                   " SET APPROVED_BY=@USERID, STATUS=@STATUS\n" +
                                   $" WHERE ID=@ID";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

             // All five values are bound whatever the type, while each statement names only the
             // placeholders it uses.
             param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "ID", obj.RowID},
                        {dbconn.ParamSyntax + "REMARKS", obj.Remarks},
                        {dbconn.ParamSyntax + "APPROVEDDATE", obj.ApprovedDate},
                        {dbconn.ParamSyntax + "USERID", obj.User.UserID},
                        {dbconn.ParamSyntax + "STATUS", obj.Status}
                    };

            try
            {

                
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        /// Returns in intID the newest review row (by DATECREATED) for the employee with the given
        /// status, and creates one when none exists; it runs a SELECT and, if needed, an INSERT.
        /// Example: with no row at STATUS 'P' for the employee, intID stays 0. obj.DATECREATED is
        /// then set to now, and InsertAudit_LORREVEX writes the row and puts its new identity into
        /// intID.
        /// </summary>
        public void UpdateAndReturnID(AuditMainHeader obj, ref int intID, DbConnect dbconn)
        {
            // Starts at 0 because the test after the lookup uses 0 to mean that no row was found.
            intID = 0;
            string strSQL = "SELECT TOP 1 ID FROM AUDITDTL_LORREVEX WHERE [STATUS]=@STATUS AND EMP_NO=@EMP_NO ORDER BY DATECREATED DESC";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "STATUS", obj.STATUS},
                        {dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO}
                    };
            try
            {
                bool result = dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref intID, param);
              
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                if (intID == 0)
                {
                    // The caller's object is changed: DATECREATED becomes the local time of the
                    // insert and can be read back after the call.
                    obj.DATECREATED = DateTime.Now;
                    this.InsertAudit_LORREVEX(obj, ref intID, dbconn);
                }

            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Lists review rows joined to EMPLOYEE for an employee range, a department value and a
        /// creation-date range. Unless Status is 'ALL', they are also limited to one status.
        /// obj.XQuery and obj.UQuery are appended raw to the inner WHERE, in that order, so each
        /// needs a leading AND. The inner query is wrapped as derived table A so that the optional
        /// job-grade filter applies to its output.
        /// </summary>
        public DataTable GetAuditHeaderAll(AuditMainHeader obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strOccuMap = "";
            // A non-empty Page adds a subquery that keeps only the job grades OCCU_MAP maps to
            // that page under type EMS_AP. The test is != "", so a null Page also takes this
            // branch, and PAGE is then bound as an empty string.
            if (obj.Page != "") {
                strOccuMap = "SELECT MAP_CODE2 FROM OCCU_MAP where  MAP_CODE1= @PAGE and MAP_TYPE = 'EMS_AP'";
            }

            // DEPFROMTO is one bound value inside IN(...), so it matches one department code
            // exactly; a comma-separated string is compared as a single value. Both dates are
            // shown in style 103, day/month/year.
            string strSQL = "SELECT * FROM ( SELECT A.ID,CONVERT(VARCHAR(50), A.DATECREATED, 103) AS DATECREATED,JOB_GRADE_CODE, \n" +
                        $" A.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.OCCUPATION_CODE, \n" +
                         $" A.STATUS,A.REMARKS,A.APPROVED_BY,CONVERT(VARCHAR(50), A.APPROVED_DATE, 103) AS APPROVED_DATE\n" +
                        $" FROM AUDITDTL_LORREVEX A,EMPLOYEE \n" +
                        $" WHERE A.EMP_NO = EMPLOYEE.EMP_NO \n" +
                        $" AND EMPLOYEE.EMP_NO BETWEEN @EMPFROM AND @EMPTO AND EMPLOYEE.DEPARTMENT_CODE IN(@DEPFROMTO )\n" +
                        $" AND CONVERT(DATE, DATECREATED) BETWEEN @DATEFROM AND @DATETO " +
                        (obj.ReportUtil.Status == "ALL" ? "" : " AND A.STATUS = @STATUS ") + obj.XQuery + obj.UQuery +
                        $"\n )A" + (strOccuMap != "" ? " WHERE A.JOB_GRADE_CODE IN (" + strOccuMap + ")" : "");

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "EMPFROM",obj.ReportUtil.EmpFrom },
                    { dbconn.ParamSyntax + "EMPTO",  obj.ReportUtil.EmpTo },
                    { dbconn.ParamSyntax + "DATEFROM", obj.ReportUtil.startDate.ToString("yyyy-MM-dd") },
                    { dbconn.ParamSyntax + "DATETO", obj.ReportUtil.endDate.ToString("yyyy-MM-dd") },
                    { dbconn.ParamSyntax + "STATUS", obj.ReportUtil.Status },
                    { dbconn.ParamSyntax + "DEPFROMTO", (object)obj.ReportUtil.DEPFROMTO ?? "" }

                };
            // PAGE is added only when the subquery is in the text, keeping placeholders and
            // parameters in step.
            if (obj.Page != "")
                param.Add(dbconn.ParamSyntax + "PAGE", (object)obj.Page ?? "");

            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Lists the AUDITMAIN changes behind one review row: TRANS_ID equals the row's ID, for the
        /// same employee, on the same calendar day. FIELD shows the REPORTCODE_M description when
        /// the table maps to a code type and the code equals the field name; otherwise it shows the
        /// raw field name. For example, EMPLOYEE maps to EMP and EMP_ALW to ALW. DATE uses style
        /// 120, and DETAIL is an empty column.
        /// </summary>
        public DataTable GetAuditDetailByHeaderID(AuditMainHeader obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT CONVERT(VARCHAR(50), A.TRANSTAMP, 120) AS [DATE], \r\n" +
                "A.OP_DESC AS [TYPE],A.OP AS [ACTION], ISNULL(R.[Description],FIELDNAME) AS FIELD,A.USERID,''DETAIL,A.EMP_NO \r\n" +
                "FROM AuditMain A \r\n" +
                "LEFT JOIN REPORTCODE_M R ON \r\n" +
                "CASE \r\n" +
                "\tWHEN A.TABLENAME = 'EMPLOYEE' AND R.CodeType = 'EMP' AND A.FIELDNAME = R.Code THEN 1 \r\n" +
                "\tWHEN A.TABLENAME = 'EMP_PROS' AND R.CodeType = 'PROS' AND A.FIELDNAME = R.Code THEN 1 \r\n" +
                "\tWHEN A.TABLENAME = 'EMPMISC' AND R.CodeType = 'MISC' AND A.FIELDNAME = R.Code THEN 1 \r\n" +
                "\tWHEN A.TABLENAME = 'EMPLOYMT' AND R.CodeType = 'EPMT' AND A.FIELDNAME = R.Code THEN 1 \r\n" +
                "\tWHEN A.TABLENAME = 'EMP_ALW' AND R.CodeType = 'ALW' AND A.FIELDNAME = R.Code THEN 1 \r\n" +
                "\tWHEN A.TABLENAME = 'TERMINATION' AND R.CodeType = 'TER' AND A.FIELDNAME = R.Code THEN 1 \r\n" +
                "ELSE 0 \r\n" +
                "END = 1 \r\n" +
                "WHERE A.TRANS_ID = @TRANS_ID AND A.EMP_NO = @EmpNo AND CONVERT(DATE,A.TRANSTAMP)= @DateCreate\r\n" +
                "ORDER By A.TRANSTAMP ";


            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            // DateCreate is sent as yyyy-MM-dd text and compared with CONVERT(DATE, TRANSTAMP), so
            // only the date part of obj.DATECREATED affects the match.
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "TRANS_ID", obj.ID},
                        {dbconn.ParamSyntax + "EmpNo", obj.EMP_NO},
                        {dbconn.ParamSyntax + "DateCreate", obj.DATECREATED.ToString("yyyy-MM-dd")}
                    };

            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);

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
        /// Queues one row in AUDITDTL_KNOW. GetEmpNoAuditKnowByActionValue reads rows at STATUS 0,
        /// and UpdateStatusAuditKnowByEmpNoAnd moves them to 1. The status written here therefore
        /// decides whether the row is picked up.
        /// </summary>
        public void InsertAuditKnow(AuditKnow obj, DbConnect dbconn)
        {
            string strSQL = string.Empty;
            strSQL = "INSERT INTO AUDITDTL_KNOW ([EMP_NO],TABLE_NAME,TRANSDATE,ACTION,USERID,[STATUS]) VALUES(@EmpNo,@TableName,@TransDate,@Action,@UserID,@Status)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "EmpNo", obj.EmpNo},
                        {dbconn.ParamSyntax + "TableName", obj.TableName},
                        {dbconn.ParamSyntax + "TransDate", obj.TransDate},
                        {dbconn.ParamSyntax + "Action", obj.Action},
                        {dbconn.ParamSyntax + "UserID", obj.UserID},
                        {dbconn.ParamSyntax + "Status", obj.Status}
                    };

            try
            {
             
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        /// Returns each BATCH_NO that has pending rows (STATUS 0) for the action, once each because
        /// of the GROUP BY. AUDITDTL_KNOW.EMP_NO is joined to EMPLOYEE.BATCH_NO and the output is
        /// aliased EMP_NO, so the values are batch numbers. That is also the form
        /// UpdateStatusAuditKnowByEmpNoAnd needs in its EmpNo argument to reach the same rows.
        /// </summary>
        public DataTable GetEmpNoAuditKnowByActionValue(string Action, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string strSQL = "SELECT EMPLOYEE.BATCH_NO AS EMP_NO FROM EMPLOYEE,AUDITDTL_KNOW \r\n" +
                            "WHERE AUDITDTL_KNOW.EMP_NO = EMPLOYEE.BATCH_NO \r\n" +
                $"AND[STATUS] = 0 \r\n" +
                $"AND[ACTION] = @ACTION \r\n" +
                $"GROUP BY EMPLOYEE.BATCH_NO; ";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "ACTION", Action}
                    };
            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);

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
        /// Maps an employee number to its BATCH_NO with a single scalar read. strBatchNo starts as
        /// an empty string before the lookup.
        /// </summary>
        public string GetBatchNoByEmpNo(string EmpNo, DbConnect dbconn)
        {
            string strBatchNo = string.Empty;
            string strSQL = "SELECT BATCH_NO FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                    };

            try
            {
                bool result = dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref strBatchNo, param);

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
            return strBatchNo;
        }

        /// <summary>
        /// Marks the pending rows for one value and action as done (STATUS '1') and stores the API
        /// status code, message and argument on each. Only rows still at '0' change, so a second
        /// call for the same pair updates nothing.
        /// </summary>
        public void UpdateStatusAuditKnowByEmpNoAnd(string EmpNo, string Action, string ApiStatusCode, string ApiStatusMessage, string Argument, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = string.Empty;
            strSQL = "UPDATE AUDITDTL_KNOW \r\n" +
                $"SET [STATUS]='1',API_STATUS_CODE=@ApiStatusCode, API_STATUS_MSG=@ApiStatusMessage, ARGUMENT=@ARGUMENT \r\n" +
                $"WHERE EMP_NO=@EMP_NO AND ACTION=@ACTION AND [STATUS] = '0'";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "EMP_NO", EmpNo},
                        {dbconn.ParamSyntax + "ACTION", Action},
                        {dbconn.ParamSyntax + "ApiStatusCode", ApiStatusCode},
                        {dbconn.ParamSyntax + "ApiStatusMessage", ApiStatusMessage},
                        {dbconn.ParamSyntax + "ARGUMENT", Argument}
                    };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        #endregion

        #region Audit Standard Approval
        /// <summary>
        /// Returns every AUDITSETTING row for the page name; an unknown page gives an empty table.
        /// </summary>
        public DataTable GetAuditSettingByPage(string PageName, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM AUDITSETTING WHERE PAGENAME=@PageName";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "PageName", PageName}
                    };

            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);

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
        /// Finds approval headers for one employee that match the last actor and the approval state
        /// exactly.
        /// </summary>
        public DataTable LoadAuditHeaderStandard(AuditHeaderApproval obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = string.Empty;
            strSQL = "SELECT * FROM AUDITHEADER " +
                                   $"WHERE EMP_NO=@EmpNo AND LAST_ACTION_BY=@LastActionBy AND IS_APPROVED=@IsApproved";

            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "EmpNo", obj.EmpNo},
                        {dbconn.ParamSyntax + "LastActionBy", obj.LastActionBy},
                        {dbconn.ParamSyntax + "IsApproved", obj.IsApproved}
                    };

            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);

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
        /// Returns the detail rows of an employee's rejected headers, where header and detail both
        /// carry IS_APPROVED 'R'. AUDITSETTING is listed in FROM with no join condition, so each
        /// detail appears once per setting row. The GROUP BY on the three selected columns folds
        /// those copies back to one row per detail.
        /// </summary>
        public DataTable LoadAuditRejectdRecord(string EmpNo, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = string.Empty;
            strSQL = "SELECT AUDITDETAIL.ID, AUDITDETAIL.FK_ID,AUDITDETAIL.AUDITSETTING_ID FROM AUDITHEADER,AUDITDETAIL, AUDITSETTING \r\n" +
                $"WHERE EMP_NO = @EmpNo AND AUDITHEADER.IS_APPROVED = 'R' \r\n" +
                $"AND AUDITDETAIL.IS_APPROVED = AUDITHEADER.IS_APPROVED \r\n" +
                $"AND AUDITDETAIL.FK_ID = AUDITHEADER.ID \r\n" +
                $"GROUP BY AUDITDETAIL.FK_ID,AUDITDETAIL.AUDITSETTING_ID,AUDITDETAIL.ID ";

            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "EmpNo", EmpNo}
                    };
            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);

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
        /// Creates an approval header and returns its identity, read through scope_identity in the
        /// same batch. InsertAuditDetailStandard takes that ID as AuditHeaderID to link each detail
        /// by FK_ID.
        /// </summary>
        public int InsertAuditHeaderStandard(AuditHeaderApproval obj, DbConnect dbconn)
        {
            int intID = 0;
            string strSQL = string.Empty;
            strSQL = "INSERT INTO AUDITHEADER (EMP_NO,IS_APPROVED,LAST_ACTION_BY,REMARKS,UPDATE_BY)\r\n" +
                             $" VALUES(@EMP_NO,@IS_APPROVED,@LAST_ACTION_BY,@REMARKS,@UPDATE_BY);SELECT CAST(scope_identity() AS int)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "EMP_NO", obj.EmpNo},
                        {dbconn.ParamSyntax + "IS_APPROVED", obj.IsApproved},
                        {dbconn.ParamSyntax + "LAST_ACTION_BY", obj.LastActionBy},
                        {dbconn.ParamSyntax + "REMARKS", obj.Remarks},
                        {dbconn.ParamSyntax + "UPDATE_BY", obj.UpdateBy}
                    };

            try
            {
                bool result = dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref intID, param);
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
            return intID;
        }
        /// <summary>
        /// Adds one field change under an approval header. AUDITSETTING_ID identifies the page
        /// field in AUDITSETTING, and FK_ID ties the row to the header from
        /// InsertAuditHeaderStandard.
        /// </summary>
        public void InsertAuditDetailStandard(AuditDetailApproval obj, DbConnect dbconn)
        {
            string strSQL = string.Empty;

            strSQL = "INSERT INTO AUDITDETAIL ([STATUS],DATECREATED,AUDITSETTING_ID,NEWVALUE,OLDVALUE,LASTUPDATE_DATE,IS_APPROVED,FK_ID)\r\n" +
                             $" VALUES(@STATUS,@DATECREATED,@ID,@NewValue,@OldValue,@LASTUPDATE_DATE,@IsApproved, @AuditHeaderID)";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "STATUS", obj.STATUS},
                        {dbconn.ParamSyntax + "DATECREATED", obj.DATECREATED},
                        {dbconn.ParamSyntax + "ID", obj.AUDITSETTING_ID},
                        {dbconn.ParamSyntax + "NEWVALUE", obj.NewValue},
                        {dbconn.ParamSyntax + "OLDVALUE", obj.OldValue},
                        {dbconn.ParamSyntax + "IsApproved", obj.IsApproved},
                        {dbconn.ParamSyntax + "AuditHeaderID", obj.AuditHeaderID}
                    };


            try
            {
                // A LastUpdateDate left at default(DateTime) is stored as database NULL instead of
                // DateTime.MinValue, which lies below the range of the SQL Server datetime type.
                if (obj.LastUpdateDate == default(DateTime))
                {
                    param.Add(dbconn.ParamSyntax + "LASTUPDATE_DATE", DBNull.Value);
                }
                else
                {
                    param.Add(dbconn.ParamSyntax + "LASTUPDATE_DATE", obj.LastUpdateDate);
                }
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        public DataTable LoadAuditDetailsForApproval(string UserID, string EmpNo, string IsApproved, bool IsStandIn, bool IsEmsApprovalAdmin, bool IsApproval, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = string.Empty;

            #region Validation
            Dictionary<string, object> empParams = new Dictionary<string, object>();
            // empParams collects the EMPLIST values once. It feeds both the approver lookup and,
            // after being merged into param, the main query.
            string empList = ToInParams(EmpNo, "EMPLIST", dbconn.ParamSyntax, empParams);
            strSQL = " SELECT AUDITAPPROVER.APPROVER1,AUDITAPPROVER.APPROVER2,AUDITAPPROVER.APPROVER3 FROM AUDITAPPROVER,EMPLOYEE WHERE \r\n" +
                $" EMPLOYEE.COMPANY_CODE = AUDITAPPROVER.COMPANY_CODE \r\n" +
                $" AND EMPLOYEE.DEPARTMENT_CODE = AUDITAPPROVER.DEPARTMENT_CODE \r\n" +
                $" AND EMPLOYEE.EMP_NO IN (" + empList + ")\r\n" +
                $" GROUP BY APPROVER1,APPROVER2,APPROVER3";

            // i becomes the level bound as IsApprovedLevel. It counts the approver rows scanned
            // before the first row whose APPROVER1 equals UserID, ignoring case and outer spaces.
            // With no match it ends at the row count, and it stays 0 when IsApproval is false.
            // Example: rows with APPROVER1 'x' then 'u', and UserID 'U ', give i = 1.
            int i = 0;

            if (IsApproval)
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, empParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int x = 0; x < dt.Rows.Count; x++)
                    {
                        if (dt.Rows[x]["APPROVER1"].ToString().Trim().ToLower() == UserID.Trim().ToLower())
                            break;
                        i++;
                    }
                }
            }
            #endregion

            strSQL = "SELECT A.ID,A.EMP_NO,LAST_ACTION_BY,REMARKS,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.COMPANY_CODE,RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME,";
            if (!IsStandIn)
                strSQL += " CASE WHEN (AP.APPROVER1 <> '' AND AP.APPROVER2 <> '' AND AP.APPROVER3 <> '')  THEN dbo.udf_TitleCase(AP.APPROVER1 + ' > ' + AP.APPROVER2 + ' > ' + AP.APPROVER3) \r\n" +
                         "WHEN(AP.APPROVER1 <> '' AND AP.APPROVER2 <> '') THEN dbo.udf_TitleCase(AP.APPROVER1 + ' > ' + AP.APPROVER2)\r\n" +
                         "WHEN AP.APPROVER1 <> '' THEN dbo.udf_TitleCase(AP.APPROVER1)";
            else
                strSQL += "CASE  WHEN AP.APPROVER4 <> '' THEN dbo.udf_TitleCase(APPROVER4)";

            strSQL += "\r\n END APPROVERS,A.LAST_ACTION_BY \r\n" +
                        "FROM AuditHeader A,EMPLOYEE, AuditApprover AP \r\n" +
                        "WHERE A.EMP_NO = EMPLOYEE.EMP_NO \r\n" +
                        $"AND EMPLOYEE.EMP_NO IN (" + empList + ")";

            if (!IsEmsApprovalAdmin)
            {
                if (IsStandIn)
                    strSQL += " AND ISNULL(AP.APPROVER4,'') = @UserID";
                else
                {
                    strSQL += " AND((ISNULL(AP.APPROVER1,'') =@UserID OR ISNULL(AP.APPROVER2,'') = @UserID OR ISNULL(AP.APPROVER3,'') = @UserID OR ISNULL(UPDATE_BY,'') = @UserID))";

                    if (IsApproved == "0")
                        strSQL += " AND A.IS_APPROVED >=@IsApprovedLevel";
                }
            }


            // 'A' shows fully approved headers plus those at level 1 or 2 where the user is the
            // matching approver. '0' shows anything not yet approved or rejected, and any other
            // value must equal IS_APPROVED. In SQL, AND binds tighter than OR, so each level test
            // pairs with its own approver test.
            if (IsApproved == "A")
                strSQL += "  AND (A.IS_APPROVED='A' OR A.IS_APPROVED = '1' AND AP.APPROVER1 = @UserID OR A.IS_APPROVED ='2' AND AP.APPROVER2 = @UserID)";
            else if (IsApproved == "0")
                strSQL += " AND A.IS_APPROVED NOT IN ('A','R')";
            else
                strSQL += "\r\n" +
                            $"AND IS_APPROVED=@IsApproved ";

            // AuditApprover is tied to the employee's department and company only here. The GROUP
            // BY removes the repeats this join produces.
            strSQL += "\r\n" +
                                $"AND AP.DEPARTMENT_CODE = EMPLOYEE.DEPARTMENT_CODE AND AP.COMPANY_CODE = EMPLOYEE.COMPANY_CODE \r\n" +
                                $"GROUP BY \r\n" +
                                $"A.ID,A.EMP_NO,LAST_ACTION_BY,REMARKS,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.COMPANY_CODE, \r\n" +
                                $"RTRIM(EMPLOYEE.EMP_NAME),AP.APPROVER1,AP.APPROVER2,AP.APPROVER3,AP.APPROVER4 ";


            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "UserID", UserID},
                        {dbconn.ParamSyntax + "IsApproved", IsApproved.ToString()},
                        {dbconn.ParamSyntax + "IsApprovedLevel", i}
                    };
            // The list parameters are copied in by key. Their names start with EMPLIST, so they do
            // not overwrite UserID, IsApproved or IsApprovedLevel.
            foreach (KeyValuePair<string, object> kv in empParams) param[kv.Key] = kv.Value;

            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);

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
        /// Returns the field changes under one approval header, with page and label names from
        /// AUDITSETTING. Header and detail are filtered by the same approval-state rule: '0'
        /// excludes A and R, 'A' takes A, 1 and 2, and any other value must match exactly.
        /// ActionStatus maps detail STATUS U to Update and N to Insert; other codes give NULL.
        /// </summary>
        public DataTable LoadAuditDetails(string ID, string ApproveStatus, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT FORMAT(DATECREATED,'dd-MM-yyyy hh:mm')DATECREATED,NEWVALUE,OLDVALUE,PAGENAME,LABELNAME, \r\n" +
                            "CASE WHEN AuditDetail.[STATUS] = 'U' THEN 'Update' \r\n" +
                            "WHEN AuditDetail.[STATUS] = 'N' THEN 'Insert' END ActionStatus,'' AS DETAIL, AuditHeader.UPDATE_BY,FORMAT(LASTUPDATE_DATE,'dd-MM-yyyy hh:mm')LASTUPDATE_DATE,AuditSetting.DATATYPE \r\n FROM AuditHeader, AUDITDETAIL,AUDITSETTING WHERE ";
            if (ApproveStatus == "0")
            {
                strSQL += "\r\n " +
                            $"AuditHeader.IS_APPROVED NOT IN ('A','R')\r\n" +
                            $"AND AuditDetail.IS_APPROVED NOT IN ('A','R')";
            }
            else if (ApproveStatus == "A")
            {
                strSQL += "\r\n " +
                            $"AuditHeader.IS_APPROVED IN ('A','1','2')\r\n" +
                            $"AND AuditDetail.IS_APPROVED IN ('A','1','2')";
            }
            else
            {
                strSQL += "\r\n" +
                            $"AuditHeader.IS_APPROVED=@IsApprove \r\n" +
                            $"AND AuditDetail.IS_APPROVED=@IsApprove";
            }

            strSQL += "\r\n" +
                        $"AND AuditHeader.ID = AuditDetail.FK_ID \r\n" +
                        $"AND AUDITDETAIL.AUDITSETTING_ID = AUDITSETTING.ID \r\n" +
                        $"AND AuditHeader.ID= @ID ";



            // ID is converted while the dictionary is built, before the try block. A non-numeric
            // string throws FormatException to the caller, and a null string converts to 0, which
            // matches no header.
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "IsApprove", ApproveStatus},
                        {dbconn.ParamSyntax + "ID", Convert.ToInt32(ID)}
                    };

            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);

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
        /// Reads the audit rows one user wrote at one TRANSTAMP. The match is by equality, so the
        /// DateTime passed must equal the stored stamp, including its fraction of a second.
        /// </summary>
        public DataTable LoadAuditByTranstamp(DateTime dateTime, string userId, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT TABLENAME, NEW_VALUE, OTHER_DESC FROM AUDITMAIN WHERE TRANSTAMP=@TRANSTAMP AND USERID=@USERID";

            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "TRANSTAMP", dateTime},
                        {dbconn.ParamSyntax + "USERID", userId}
                    };

            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);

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
        /// Lists the distinct employees that have approval headers visible to UserId. QueryAll is
        /// appended raw after the employee conditions, so it needs its own leading AND.
        /// </summary>
        public DataTable LoadEmployeeByApprovers(string UserId, string QueryAll, string ApproveStatus, bool IsStandIn, bool IsEmsApprovalAdmin, bool IsApproval, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            try
            {
                //Select Data
                string strSQL = "SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.COMPANY_CODE \r\n" +
                            "FROM EMPLOYEE, AuditApprover A,AuditHeader AH WHERE EMPLOYEE.DEPARTMENT_CODE = A.DEPARTMENT_CODE \r\n" +
                            "AND EMPLOYEE.COMPANY_CODE = A.COMPANY_CODE ";

                if (!IsEmsApprovalAdmin)
                {
                    if (!IsStandIn)
                        strSQL += "AND((ISNULL(A.APPROVER1,'') = @UserID OR ISNULL(A.APPROVER2,'') = @UserID OR ISNULL(A.APPROVER3,'') = @UserID OR ISNULL(UPDATE_BY,'') = @UserID)) ";
                    else
                        strSQL += "AND ((ISNULL(A.APPROVER4,'')=@UserID))";
                }

                if (ApproveStatus == "R")
                    strSQL += " AND AH.IS_APPROVED=@IsApproved";
                else if (ApproveStatus == "A")
                    strSQL += "  AND (AH.IS_APPROVED='A' OR AH.IS_APPROVED = '1' AND A.APPROVER1 = @UserID OR AH.IS_APPROVED ='2' AND A.APPROVER2 = @UserID)";
                else if (ApproveStatus == "0" || IsStandIn || IsEmsApprovalAdmin)
                {
                    if (IsApproval)
                        strSQL += " AND ISNULL(AH.LAST_ACTION_BY,'') != @UserID AND AH.IS_APPROVED NOT IN ('A','R')";
                    else
                        strSQL += " AND AH.IS_APPROVED NOT IN ('A','R')";
                }

                // AuditHeader is tied to EMPLOYEE only by this line. The GROUP BY keeps one row
                // per employee across the several headers and approver rows.
                strSQL += "\r\n" +
                            "AND EMPLOYEE.EMP_NO = AH.EMP_NO \r\n" +
                            "AND EMPLOYEE.EMP_NO <> ''" + QueryAll + "\r\n" +
                            "GROUP BY EMPLOYEE.EMP_NO,EMP_NAME,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.COMPANY_CODE";

                // IsApproved is bound even when the text contains no @IsApproved.
                param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "UserID", UserId},
                        {dbconn.ParamSyntax + "IsApproved", ApproveStatus}
                    };

                dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);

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
        /// Returns the AUDITAPPROVER rows for one employee's department and company. An unknown
        /// employee or a department with no approver row gives an empty table.
        /// </summary>
        public DataTable LoadApprversByDeparmentAndCompanyCode(string EmpNo, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = " SELECT AUDITAPPROVER.* FROM AUDITAPPROVER,EMPLOYEE WHERE \r\n" +
                $" EMPLOYEE.DEPARTMENT_CODE = AUDITAPPROVER.DEPARTMENT_CODE AND \r\n" +
                $" EMPLOYEE.COMPANY_CODE = AUDITAPPROVER.COMPANY_CODE AND \r\n" +
                $" EMPLOYEE.EMP_NO = @EMP_NO";

            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                    };

            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);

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
        /// Records an approval step on one header by ID: the new IS_APPROVED, the actor and the
        /// remarks. UpdateAuditDetails carries the same state to the header's detail rows.
        /// </summary>
        public void UpdateAuditHeader(AuditHeaderApproval obj, DbConnect dbconn)
        {
            string strSQL = $" UPDATE AUDITHEADER SET IS_APPROVED=@IsApproved,LAST_ACTION_BY=@ActionBy,REMARKS=@Remark WHERE ID=@ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "IsApproved", obj.IsApproved},
                        {dbconn.ParamSyntax + "ActionBy", obj.LastActionBy},
                        {dbconn.ParamSyntax + "Remark", obj.Remarks},
                        {dbconn.ParamSyntax + "ID", obj.ID}
                    };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        /// Sets IS_APPROVED on every detail row of the header in AuditHeaderID and stamps
        /// LASTUPDATE_DATE with the application's current local time.
        /// </summary>
        public void UpdateAuditDetails(AuditDetailApproval obj, DbConnect dbconn)
        {
            string strSQL = $" UPDATE AUDITDETAIL SET LASTUPDATE_DATE=@LastUpdateDate,IS_APPROVED=@IsApproved WHERE FK_ID=@ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "ID", obj.AuditHeaderID},
                        {dbconn.ParamSyntax + "IsApproved", obj.IsApproved},
                        {dbconn.ParamSyntax + "LastUpdateDate", DateTime.Now}
                    };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        #endregion

        #region Audit Approval Admin
        /// <summary>
        /// Lists every department code with the approver row for the given company, if any. The
        /// WHERE on CODE.CATEGORY discards rows with no CODE side, so approver rows without a
        /// matching department are dropped and the result equals a left join from CODE. ID is 0 for
        /// departments with no approver row, and RTRIM strips padding from code and description.
        /// </summary>
        public DataTable GetFullOutJoinApprovalAndDepartmentByCompanyCode(string CompanyCode, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT RTRIM(CODE)CODE, RTRIM([DESC])CODE_DESC,AUDITAPPROVER.APPROVER1,AUDITAPPROVER.APPROVER2, \r\n" +
                            "AUDITAPPROVER.APPROVER3,AUDITAPPROVER.APPROVER4,ISNULL(AuditApprover.ID,0)ID \r\n" +
                            "FROM CODE \r\n" +
                            "FULL OUTER JOIN AUDITAPPROVER ON AUDITAPPROVER.COMPANY_CODE = @CompanyCode \r\n" +
                            "AND AUDITAPPROVER.DEPARTMENT_CODE = CODE.CODE \r\n" +
                            "WHERE CODE.CATEGORY = 'DEP' \r\n" +
                            "ORDER BY CODE.CODE ";

            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "CompanyCode", CompanyCode}
                    };

            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);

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
        /// Adds an approver row for a department and company with up to four approvers, stamping
        /// LASTUPDATEDATE with DateTime.Now from the application.
        /// </summary>
        public void InsertAuditApprover(AuditApproval obj, DbConnect dbconn)
        {
            string strSQL = $"INSERT INTO AUDITAPPROVER (DEPARTMENT_CODE,COMPANY_CODE,APPROVER1,APPROVER2,APPROVER3,APPROVER4,LASTUPDATEDATE) \r\n" +
                            $" VALUES(@DEPARTMENTCODE, @COMPANYCODE, @APPROVER1, @APPROVER2, @APPROVER3, @APPROVER4, @LASTUPDATEDATE)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "DEPARTMENTCODE", obj.Department},
                        {dbconn.ParamSyntax + "COMPANYCODE", obj.CompanyCode},
                        {dbconn.ParamSyntax + "APPROVER1", obj.Approver1},
                        {dbconn.ParamSyntax + "APPROVER2", obj.Approver2},
                        {dbconn.ParamSyntax + "APPROVER3", obj.Approver3},
                        {dbconn.ParamSyntax + "APPROVER4", obj.Approver4},
                        {dbconn.ParamSyntax + "LASTUPDATEDATE", DateTime.Now}
                    };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        /// Rewrites every column of the approver row chosen by ID, department and company included,
        /// and restamps LASTUPDATEDATE.
        /// </summary>
        public void UpdateAuditApprover(AuditApproval obj, DbConnect dbconn)
        {
            string strSQL = $"UPDATE AUDITAPPROVER SET DEPARTMENT_CODE=@DEPARTMENTCODE, COMPANY_CODE=@COMPANYCODE, APPROVER1=@A1, APPROVER2=@A2,APPROVER3=@A3,APPROVER4=@A4,LASTUPDATEDATE=@LASTUPDATEDATE WHERE ID=@ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "ID", obj.ID},
                        {dbconn.ParamSyntax + "A1", obj.Approver1},
                        {dbconn.ParamSyntax + "A2", obj.Approver2},
                        {dbconn.ParamSyntax + "A3", obj.Approver3},
                        {dbconn.ParamSyntax + "A4", obj.Approver4},
                        {dbconn.ParamSyntax + "LASTUPDATEDATE", DateTime.Now},
                        {dbconn.ParamSyntax + "DEPARTMENTCODE", obj.Department},
                        {dbconn.ParamSyntax + "COMPANYCODE", obj.CompanyCode}
                    };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        /// Removes all approver rows of one company in a single statement. A company with no rows
        /// deletes nothing and still succeeds.
        /// </summary>
        public void DeleteAuditApprover(string CompanyCode, DbConnect dbconn)
        {
            string strSQL = $"DELETE FROM AUDITAPPROVER WHERE COMPANY_CODE=@COMPANYCODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "COMPANYCODE", CompanyCode}
                    };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        /// True when AUDITPAGE has at least one row for the page and role with IsAuditForApproval
        /// equal to 'T'. Any other flag value, or no row, gives false.
        /// </summary>
        public bool IsPageAudit(string PageName, string Role, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM AUDITPAGE WHERE PAGENAME = @PageName And GroupID=@Role and IsAuditForApproval = 'T'";

            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "PageName", PageName},
                        {dbconn.ParamSyntax + "Role", Role}
                    };

            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);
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
            if (dt != null && dt.Rows.Count > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Deletes one detail row by its own ID. The parent header remains even when this was its
        /// last detail, until DeleteAuditHeaderWithNoChild runs.
        /// </summary>
        public void DeleteAuditDetailById(int ID, DbConnect dbconn)
        {
            string strSQL = $"DELETE FROM AUDITDETAIL WHERE ID=@ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "ID", ID}
                    };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        /// Deletes every header across all employees that no longer has any detail row. Details
        /// removed by DeleteAuditDetailById or moved away by UpdateAuditDetailsByFKID can leave
        /// such headers behind.
        /// </summary>
        public void DeleteAuditHeaderWithNoChild(DbConnect dbconn)
        {
            string strSQL = $"DELETE T FROM AUDITHEADER T WHERE NOT EXISTS(SELECT * FROM AUDITDETAIL WHERE FK_ID = T.ID)";
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans);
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
        /// Moves all details of header FKID to NewHeaderID and sets their IS_APPROVED to Approved
        /// in one statement. Example: FKID 7 and NewHeaderID 12 leave header 7 with no details, so
        /// the next DeleteAuditHeaderWithNoChild removes it.
        /// </summary>
        public void UpdateAuditDetailsByFKID(int FKID, int NewHeaderID, string Approved, DbConnect dbconn)
        {
            string strSQL = $" UPDATE AUDITDETAIL SET FK_ID=@HeaderID, IS_APPROVED=@IsApproved WHERE FK_ID=@FkId";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "HeaderID", NewHeaderID},
                        {dbconn.ParamSyntax + "IsApproved", Approved},
                        {dbconn.ParamSyntax + "FkId", FKID }
                    };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        #endregion

        #region Audit Approval Report
        /// <summary>
        /// Builds the approval report by joining header, detail and setting. Users, Employees,
        /// ApprovaedStatuss and Actions are comma lists that ToInParams turns into numbered
        /// parameters. Each list has its own prefix, so all four share listParams without key
        /// clashes. IsApprover decides whether Users is matched to the last actor or to the
        /// submitter.
        /// </summary>
        public DataTable LoadApprovalDataForReport(string Users, DateTime dFromDate, DateTime dToDate,
            string Employees, string ApprovaedStatuss, string Actions, bool IsApprover, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT AUDITHEADER.LAST_ACTION_BY,EMP_NO,\r\n" +
                            "(SELECT TOP 1 RTRIM(EMP_NAME) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = AUDITHEADER.EMP_NO)EMP_NAME,\r\n" +
                            $"PAGENAME AS TABLENAME,[STATUS],DATECREATED,LABELNAME AS COLUMNNAME,OLDVALUE,NEWVALUE,AUDITHEADER.IS_APPROVED,AUDITHEADER.UPDATE_BY,LASTUPDATE_DATE,AUDITHEADER.LAST_ACTION_BY \r\n" +
                            $"FROM AUDITHEADER, AUDITDETAIL, AUDITSETTING \r\n" +
                            $"WHERE AUDITHEADER.ID = AUDITDETAIL.FK_ID \r\n" +
                            $"AND AUDITDETAIL.AUDITSETTING_ID = AUDITSETTING.ID \r\n" +
                            $"AND DATECREATED IS NOT NULL ";
            Dictionary<string, object> listParams = new Dictionary<string, object>();

            if (IsApprover)
                strSQL += "AND AUDITHEADER.LAST_ACTION_BY IN(" + ToInParams(Users, "USRLIST", dbconn.ParamSyntax, listParams) + ")";
            else
                strSQL += "AND AUDITHEADER.UPDATE_BY IN(" + ToInParams(Users, "USRLIST", dbconn.ParamSyntax, listParams) + ")";

            // DATECREATED is compared with BETWEEN on the full DateTime values. A dToDate at
            // midnight therefore excludes changes made later that same day.
            strSQL += "\r\n" +
                        "AND EMP_NO IN(" + ToInParams(Employees, "EMPLIST", dbconn.ParamSyntax, listParams) + ") \r\n" +
                        "AND [STATUS] IN(" + ToInParams(Actions, "ACTLIST", dbconn.ParamSyntax, listParams) + ")\r\n" +
                        "AND DATECREATED BETWEEN @FromDate AND @ToDate\r\n" +
                        "AND AUDITHEADER.IS_APPROVED IN (" + ToInParams(ApprovaedStatuss, "STSLIST", dbconn.ParamSyntax, listParams) + ")\r\n" +
                        "ORDER BY DATECREATED DESC ";

            // Replace also turns the '@' that ToInParams puts before each list placeholder into
            // the provider prefix, matching the keys it stored with paramSyntax.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            // The name is set before filling, so the table keeps it when a caller adds it to a
            // DataSet or report.
            dt.TableName = "dt_EmpApprovalData";

            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "FromDate", dFromDate},
                        {dbconn.ParamSyntax + "ToDate", dToDate},
                    };
            foreach (KeyValuePair<string, object> kv in listParams) param[kv.Key] = kv.Value;

            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);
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
        /// Lists distinct employees with approval details in the date range, approval states and
        /// actions. Admins skip the user list, and IsApprover otherwise picks the last actor or the
        /// submitter column. QueryAll is appended raw and needs its own leading AND.
        /// </summary>
        public DataTable LoadEmployeeByCondition(string QueryAll, string Users, DateTime dFromDate, DateTime dToDate, string ApprovaedStatuss, string Actions, bool IsEmsAdmin, bool IsApprover, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT EMPLOYEE.EMP_NO,EMP_NAME FROM AuditHeader,AuditDetail,EMPLOYEE \r\n" +
                            $"WHERE DATECREATED IS NOT NULL ";
            Dictionary<string, object> listParams = new Dictionary<string, object>();

            if (!IsEmsAdmin)
            {
                if (IsApprover)
                    strSQL += "AND AuditHeader.LAST_ACTION_BY IN(" + ToInParams(Users, "USRLIST", dbconn.ParamSyntax, listParams) + ")";
                else
                    strSQL += "AND AuditHeader.UPDATE_BY IN(" + ToInParams(Users, "USRLIST", dbconn.ParamSyntax, listParams) + ")";
            }

            strSQL += "\r\n" +
                        "AND DATECREATED BETWEEN @FromDate AND @ToDate \r\n" +
                        "AND AUDITHEADER.IS_APPROVED IN(" + ToInParams(ApprovaedStatuss, "STSLIST", dbconn.ParamSyntax, listParams) + ") \r\n" +
                        "AND[STATUS] IN(" + ToInParams(Actions, "ACTLIST", dbconn.ParamSyntax, listParams) + ") \r\n" +
                        "AND EMPLOYEE.EMP_NO = AUDITHEADER.EMP_NO \r\n" +
                        "AND AUDITDETAIL.FK_ID = AUDITHEADER.ID AND EMPLOYEE.EMP_NO <> '' " + QueryAll + "\r\n" +
                        "GROUP BY EMPLOYEE.EMP_NO,EMP_NAME ";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "FromDate", dFromDate},
                        {dbconn.ParamSyntax + "ToDate", dToDate},
                    };
            foreach (KeyValuePair<string, object> kv in listParams) param[kv.Key] = kv.Value;

            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);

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
        /// Lists distinct submitters (UPDATE_BY) of approval details in the date range, approval
        /// states and actions, with names from USER_PROFILE. Submitters without a profile row are
        /// left out by the join.
        /// </summary>
        public DataTable LoadUserByCondition(DateTime dFromDate, DateTime dToDate, string ApprovaedStatuss, string Actions, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> listParams = new Dictionary<string, object>();
            string strSQL = "SELECT USER_PROFILE.USERID,USER_PROFILE.[USER_NAME] FROM AUDITHEADER,AUDITDETAIL,USER_PROFILE \r\n" +
                            $"WHERE DATECREATED IS NOT NULL \r\n" +
                            $"AND DATECREATED BETWEEN @FromDate AND @ToDate \r\n" +
                            $"AND AUDITHEADER.IS_APPROVED IN(" + ToInParams(ApprovaedStatuss, "STSLIST", dbconn.ParamSyntax, listParams) + ") \r\n" +
                            $"AND[STATUS] IN(" + ToInParams(Actions, "ACTLIST", dbconn.ParamSyntax, listParams) + ") \r\n" +
                            $"AND USER_PROFILE.USERID = AUDITHEADER.UPDATE_BY \r\n" +
                            $"AND AUDITDETAIL.FK_ID = AUDITHEADER.ID \r\n" +
                            $"GROUP BY USER_PROFILE.USERID,USER_PROFILE.[USER_NAME] ";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "FromDate", dFromDate},
                        {dbconn.ParamSyntax + "ToDate", dToDate},
                    };
            foreach (KeyValuePair<string, object> kv in listParams) param[kv.Key] = kv.Value;

            try
            {
                bool result = dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);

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

        #region Audit Approval Detail
        /// <summary>
        /// Links an approval header (FK_ID) to an update ID and a setting ID in AUDITCHILD.
        /// </summary>
        public void InsertAuditChild(int Id, int UpdateId, int AuiditSettingID, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO AUDITCHILD (FK_ID,UPDATE_ID,AUDITSETTING_ID) \r\n" +
                           $"VALUES(@FK_ID,@UPDATE_ID,@AUDITSETTING_ID)";


            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "FK_ID", Id},
                        {dbconn.ParamSyntax + "UPDATE_ID", UpdateId},
                        {dbconn.ParamSyntax + "AUDITSETTING_ID", AuiditSettingID}
                    };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);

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
        /// Deletes every child row of one header.
        /// </summary>
        public void DeleteAuditChild(int FkID, DbConnect dbconn)
        {
            string strSQL = $"DELETE FROM AUDITCHILD WHERE FK_ID=@FK_ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "FK_ID", FkID}
                    };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);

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
        /// Deletes child rows whose header no longer exists. It must run after
        /// DeleteAuditHeaderWithNoChild to catch the children of headers removed there.
        /// </summary>
        public void DeleteAuditChildWithNoHeader(DbConnect dbconn)
        {
            string strSQL = $"DELETE T FROM AUDITCHILD T WHERE NOT EXISTS(SELECT * FROM AUDITHEADER WHERE ID = T.FK_ID)";
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans);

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
        #endregion

        #region Audit Export Data
        /// <summary>
        /// Writes one export audit row from obj.Audit. Every value is read from that nested object
        /// while the dictionary is built, so it must not be null.
        /// </summary>
        public void InsertAuditForExportData(AuditForExportData obj, DbConnect dbconn)
        {
            string strSQL = string.Empty;
            strSQL = "INSERT INTO AuditExportData ([EMP_NO],TABLENAME,TRANSDATE,ACTION,USERID,[STATUS]) VALUES(@EmpNo,@TableName,@TransDate,@Action,@UserID,@Status)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "EmpNo", obj.Audit.EmpNo},
                        {dbconn.ParamSyntax + "TableName", obj.Audit.TableName},
                        {dbconn.ParamSyntax + "TransDate", obj.Audit.TransDate},
                        {dbconn.ParamSyntax + "Action", obj.Audit.Action},
                        {dbconn.ParamSyntax + "UserID", obj.Audit.UserID},
                        {dbconn.ParamSyntax + "Status", obj.Audit.Status}
                    };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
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
        #endregion

        // Turns a comma-separated, optionally quoted value list into named parameters
        private static string ToInParams(string list, string prefix, string paramSyntax, Dictionary<string, object> values)
        {
            // Null, empty or blank input is returned unchanged. The caller's IN( ) receives that
            // text and no parameter is added.
            if (string.IsNullOrWhiteSpace(list))
                return list;
            List<string> names = new List<string>();
            int start = 0;
            bool inQuote = false;
            // k runs one past the end, so the last item is emitted at k == list.Length without
            // needing a trailing comma.
            for (int k = 0; k <= list.Length; k++)
            {
                // Each quote flips inQuote, so commas inside a quoted item are kept, and a doubled
                // quote flips it twice, leaving the state unchanged. Example: "'it''s, x',B"
                // yields the items it's, x and B.
                if (k < list.Length && list[k] == '\'')
                    inQuote = !inQuote;
                else if (k == list.Length || (list[k] == ',' && !inQuote))
                {
                    string item = list.Substring(start, k - start).Trim();
                    // Outer quotes are removed and doubled quotes unescaped only when the item is
                    // wrapped at both ends. An unquoted item is bound as its trimmed text. An
                    // empty item between two commas is still bound, as an empty string.
                    if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                        item = item.Substring(1, item.Length - 2).Replace("''", "'");
                    // Names are the prefix plus a zero-based counter. The dictionary key carries
                    // paramSyntax, while the returned placeholder carries '@'. Example: "'E1',
                    // 'E2'" with prefix EMPLIST returns "@EMPLIST0,@EMPLIST1" and stores E1 and
                    // E2.
                    string name = prefix + names.Count;
                    values[paramSyntax + name] = item;
                    names.Add("@" + name);
                    start = k + 1;
                }
            }
            return string.Join(",", names);
        }

        #region IsThisUserApproval
        /// <summary>
        /// Returns 1 when UserID appears in any of the four approver columns of any AUDITAPPROVER
        /// row, and 0 otherwise. The batch copies the parameter into a local variable and selects 1
        /// or 0 from an IF EXISTS test.
        /// </summary>
        public int IsThisUserApproval(string UserID, DbConnect dbconn)
        {
            int intID = 0;
            // @inputValue is a T-SQL local variable, not a bound parameter. Assigning to
            // NVARCHAR(50) truncates longer user IDs before the comparison.
            string sqlString = "DECLARE @inputValue NVARCHAR(50) \r\n" +
                                $"SET @inputValue = @UserID \r\n" +
                                $"IF EXISTS( \r\n" +
                                $"    SELECT 1 \r\n" +
                                $"    FROM AuditApprover \r\n" +
                                $"    WHERE @inputValue IN(APPROVER1, APPROVER2, APPROVER3, APPROVER4) \r\n" +
                                $"    )\r\n" +
                                $"    SELECT 1 \r\n" +
                                $"ELSE \r\n" +
                                $"    SELECT 0 ";

            // A null UserID is sent as an empty string, which matches only approver columns that
            // hold an empty string.
            param = new Dictionary<string, object> {
                        {dbconn.ParamSyntax + "UserID", UserID ?? ""}
                    };

            try
            {
                dbconn.ExecuteScalar(sqlString, dbconn.dbTrans, ref intID, param);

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

            return intID;
        }
        #endregion
    }
}
