/*
 * Reads and writes rows of the TERMINATION table for an employee through a DbConnect wrapper, with
 * one SQL statement per method. Every method takes the same path: build SQL with @ placeholders,
 * swap each @ for the connection's ParamSyntax, fill the shared param dictionary from an Employee
 * (or from plain strings), run the statement on dbconn.dbTrans, turn a non-empty dbconn.ErrMsg
 * into an exception, and clear param in finally. Dates equal to DateTime.MinValue and times equal
 * to TimeSpan.Zero are written as database NULL. Two of the inserts hand back the new row ID,
 * which the update and delete methods later expect in obj.AutoID. Read methods roll the
 * transaction back on failure, while write methods leave commit and rollback to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    //Purpose        : TERMINATION TABLE
    public class TerminationDAL
    {

        #region Public

        /// <summary>
        /// Shared scratch dictionary of query parameters. Each method replaces it with a new one
        /// and sets it back to null in finally, so it holds nothing between calls, and calls on the
        /// same instance must not overlap.
        /// </summary>
        private Dictionary<string, object> param;
        /// <summary>
        /// Table name as a constant; the SQL strings below spell TERMINATION out directly rather
        /// than reading this value.
        /// </summary>
        public const string tablename = "TERMINATION";

        public TerminationDAL() { }

      
        /// <summary>
        /// Inserts one termination row built from obj and writes the new row's identity into
        /// AutoID. The SUB_REASON_TERMINATE_CODE column is included only when obj.IsEmsSubCode is
        /// true, but the dictionary always reads obj.Progression.SubCode, so obj.Progression must
        /// not be null even when the flag is false. Runs inside dbconn.dbTrans, so committing or
        /// rolling back is the caller's job.
        /// </summary>
        public void InsertTermination(Employee obj, ref int AutoID, DbConnect dbconn)
        {
            // The column list and the VALUES list are switched by the same flag, so they stay
            // aligned position for position. The trailing SELECT CAST(scope_identity() AS int)
            // returns the identity generated by this INSERT in this scope as an int.
            string sql = @"INSERT INTO TERMINATION
 ([NOTICE_PRD], 
 [REMARK], 
 [IS_WITHDRAWN], 
 [IS_REEMPLOYMENT], 
 [REASON], 
 [WITHDRAWN_DATE], 
 [TENDER_TYPE], 
 [REASON_TERMINATE_CODE], 
 [TERMINATION_DATE], 
 [SERVICE_YEAR], 
 [AGE], 
 [TENDER_DATE],
 [LAST_DAY_WORK],"
 + (obj.IsEmsSubCode ? @"
 [SUB_REASON_TERMINATE_CODE]," : "")

 + @"
 [LAST_PAYMENT_DATE],
 [EMP_NO]) 
 VALUES  (@NOTICE_PRD, 
 @REMARK, 
 @IS_WITHDRAWN, 
 @IS_REEMPLOYMENT, 
 @REASON, 
 @WITHDRAWN_DATE, 
 @TENDER_TYPE, 
 @REASON_TERMINATE_CODE, 
 @TERMINATION_DATE, 
 @SERVICE_YEAR, 
 @AGE, 
 @TENDER_DATE, 
 @LAST_DAY_WORK, "
 + (obj.IsEmsSubCode ? @"
 @SUB_REASON_TERMINATE_CODE," : "")

 + @"
 @LAST_PAYMENT_DATE,
 @EMP_NO); ;SELECT CAST(scope_identity() AS int) ";
            // Replaces every @ in the text, so the SQL must contain @ only as parameter markers.
            // With ParamSyntax "@" the text is unchanged; with a prefix such as ":", @EMP_NO
            // becomes :EMP_NO, which matches the key ParamSyntax + "EMP_NO" built below.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // Keys carry the same prefix as the markers. The SUB_REASON_TERMINATE_CODE entry is
            // added even when IsEmsSubCode is false and the SQL has no marker for it.
            param = new Dictionary<string, object>{
               { dbconn.ParamSyntax + "NOTICE_PRD", obj.Notice_period},
               { dbconn.ParamSyntax + "REMARK", obj.Remark},
               { dbconn.ParamSyntax + "IS_WITHDRAWN", obj.IsWithDrawn},
               { dbconn.ParamSyntax + "IS_REEMPLOYMENT", obj.IsReEmploy},
               { dbconn.ParamSyntax + "REASON", obj.Reason},
               { dbconn.ParamSyntax + "TENDER_TYPE", obj.Notice_by},
               { dbconn.ParamSyntax + "REASON_TERMINATE_CODE", obj.TerminationReason},
               { dbconn.ParamSyntax + "SERVICE_YEAR", obj.ServiceYear},
               { dbconn.ParamSyntax + "AGE", obj.Myage},
               { dbconn.ParamSyntax + "SUB_REASON_TERMINATE_CODE", obj.Progression.SubCode},
               { dbconn.ParamSyntax + "EMP_NO", obj.No},
            };

            // DateTime.MinValue stands for "no date" on the Employee and is sent as DBNull, so the
            // column stores NULL rather than year 1. Each date below follows the same rule.
            if (obj.WithdrawnDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "WITHDRAWN_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "WITHDRAWN_DATE", obj.WithdrawnDate);
            }

            if (obj.TerminationDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", obj.TerminationDate);
            }


            if (obj.TenderDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "TENDER_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TENDER_DATE", obj.TenderDate);
            }


            if (obj.LastDateOfWork == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "LAST_DAY_WORK", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_DAY_WORK", obj.LastDateOfWork);
            }

            if (obj.LastPaymentDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", obj.LastPaymentDate);
            }

            try
            {
                // ExecuteScalar receives AutoID by ref and places the single value returned by the
                // scalar SELECT into the caller's variable.
                dbconn.ExecuteScalar(sql,dbconn.dbTrans, ref AutoID, param);
                // The wrapper reports failures through ErrMsg. A message that is non-empty after
                // trimming becomes an exception, so text made only of spaces counts as success.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) 
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err) 
            {
                throw err; 
            }
            finally { param = null; }
            
        }

        /// <summary>
        /// Rewrites the editable fields of the row whose ID equals obj.AutoID and leaves
        /// IS_WITHDRAWN, WITHDRAWN_DATE, IS_REEMPLOYMENT, REASON and EMP_NO as they are. As in the
        /// insert, the sub-reason column is set only when obj.IsEmsSubCode is true, while
        /// obj.Progression.SubCode is always read. If no row has that ID, the UPDATE affects no
        /// rows.
        /// </summary>
        public void UpdateTermination(Employee obj, DbConnect dbconn)
        {
            // The optional SET item ends with its own comma and AGE comes last without one, so the
            // list stays valid whether or not the sub-reason line is added.
            string sql = @"UPDATE TERMINATION
 SET    [REASON_TERMINATE_CODE] = @REASON_TERMINATE_CODE,
 [NOTICE_PRD] = @NOTICE_PRD,
 [REMARK] = @REMARK,
 [TENDER_TYPE] = @TENDER_TYPE,
 [TENDER_DATE] = @TENDER_DATE,
 [TERMINATION_DATE] = @TERMINATION_DATE,
 [SERVICE_YEAR] = @SERVICE_YEAR,
 [LAST_DAY_WORK]=@LAST_DAY_WORK,
 [LAST_PAYMENT_DATE]=@LAST_PAYMENT_DATE,"
 + (obj.IsEmsSubCode ? @"
 [SUB_REASON_TERMINATE_CODE]=@SUB_REASON_TERMINATE_CODE," : "")
 + @"
 [AGE] = @AGE
 WHERE  [ID] = @ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
               { dbconn.ParamSyntax + "REASON_TERMINATE_CODE", obj.TerminationReason},
               { dbconn.ParamSyntax + "NOTICE_PRD", obj.Notice_period},
               { dbconn.ParamSyntax + "REMARK", obj.Remark},
               { dbconn.ParamSyntax + "TENDER_TYPE", obj.Notice_by},
               { dbconn.ParamSyntax + "SUB_REASON_TERMINATE_CODE", obj.Progression.SubCode},
               { dbconn.ParamSyntax + "SERVICE_YEAR", obj.ServiceYear},
               { dbconn.ParamSyntax + "AGE", obj.Myage},
               { dbconn.ParamSyntax + "ID", obj.AutoID}
            };
            // Same MinValue-to-NULL mapping as in the insert; WITHDRAWN_DATE is not needed because
            // this statement does not set it.
            if (obj.TerminationDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", obj.TerminationDate);
            }


            if (obj.TenderDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "TENDER_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TENDER_DATE", obj.TenderDate);
            }

            if (obj.LastDateOfWork == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "LAST_DAY_WORK", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_DAY_WORK", obj.LastDateOfWork);
            }

            if (obj.LastPaymentDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", obj.LastPaymentDate);
            }

            try
            {
                dbconn.ExecuteNonQuery(sql,dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally { param = null; }
            
        }

        /// <summary>
        /// Records a withdrawal on the row with ID obj.AutoID. It sets the withdrawn flag and date
        /// together with the termination date, last working and payment dates, reason code, service
        /// year, age and remark. Tender and notice fields are not touched, so the original notice
        /// details stay on the row.
        /// </summary>
        public void UpdateWithDrawDate(Employee obj, DbConnect dbconn)
        {
            string sql = @"UPDATE TERMINATION
 SET  [IS_WITHDRAWN] = @IS_WITHDRAWN,
 [SERVICE_YEAR]=@SERVICE_YEAR,
 [REMARK] = @REMARK,
 [AGE] = @AGE, 
 [WITHDRAWN_DATE] = @WITHDRAWN_DATE,
 [TERMINATION_DATE] = @TERMINATION_DATE, 
 [LAST_DAY_WORK]=@LAST_DAY_WORK,
 [LAST_PAYMENT_DATE]=@LAST_PAYMENT_DATE,
 [REASON_TERMINATE_CODE] = @REASON_TERMINATE_CODE 
 WHERE  [ID] = @ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
               { dbconn.ParamSyntax + "IS_WITHDRAWN", obj.IsWithDrawn},
               { dbconn.ParamSyntax + "SERVICE_YEAR", obj.ServiceYear},
               { dbconn.ParamSyntax + "REMARK", obj.Remark},
               { dbconn.ParamSyntax + "AGE", obj.Myage},
               { dbconn.ParamSyntax + "ID", obj.AutoID},
               { dbconn.ParamSyntax + "REASON_TERMINATE_CODE", obj.TerminationReason},
            };

            // A MinValue WithdrawnDate writes NULL, so calling this with no withdrawn date clears
            // any date stored earlier.
            if (obj.WithdrawnDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "WITHDRAWN_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "WITHDRAWN_DATE", obj.WithdrawnDate);
            }

            if (obj.TerminationDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", obj.TerminationDate);
            }

            if (obj.LastDateOfWork == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "LAST_DAY_WORK", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_DAY_WORK", obj.LastDateOfWork);
            }

            if (obj.LastPaymentDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", obj.LastPaymentDate);
            }

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err) 
            { 
                throw err; 
            }
            finally { param = null; }
            
        }

        /// <summary>
        /// Removes the row whose ID is obj.AutoID, so obj must carry the termination row ID and not
        /// just an employee number.
        /// </summary>
        public void Delete(Employee obj, DbConnect dbconn)
        {
            string sql = @"DELETE
FROM TERMINATION
WHERE
[ID] = @ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
               { dbconn.ParamSyntax + "ID", obj.AutoID}
            };
            try
            {
                dbconn.ExecuteNonQuery(sql,dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally { param = null; }
        }

        /// <summary>
        /// Deletes the termination row linked from EMP_PROS. obj.AutoID is used as the CAREERID,
        /// and the TER_ID found on that progression row selects the TERMINATION row, so obj must be
        /// the progression record.
        /// </summary>
        public void DeleteByCareerId(EmployeeProgression obj, DbConnect dbconn)
        {
            // If no EMP_PROS row has the career ID, the subquery yields NULL, ID = NULL is never
            // true, and nothing is deleted. TOP 1 keeps the subquery to one value, so the =
            // comparison does not fail when several progression rows share the career ID.
            string sql = @"DELETE
FROM TERMINATION
WHERE
[ID] = (SELECT TOP 1 TER_ID FROM EMP_PROS WHERE CAREERID = @CAREERID)";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
               { dbconn.ParamSyntax + "CAREERID", obj.AutoID}
            };
            try
            {
                dbconn.ExecuteNonQuery(sql,dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally { param = null; }

        }

        /// <summary>
        /// Returns every termination row for obj.No, highest ID first. For example, IDs 7, 12 and 9
        /// come back as 12, 9, 7.
        /// </summary>
        public DataTable LoadTerminationRecord(Employee obj, DbConnect dbconn)
        {
            DataTable dtb = new DataTable();
            // Only obj.No is read from the Employee; no other field affects the result.
            string sql = "SELECT * FROM TERMINATION WHERE EMP_NO= @EMP_NO ORDER BY ID DESC";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
               { dbconn.ParamSyntax + "EMP_NO", obj.No}
            };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dtb, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                // Unlike the write methods, the reads roll back dbconn's transaction on any
                // failure before rethrowing. That includes the ErrMsg exception thrown inside the
                // try, and a caller sharing the transaction with earlier writes loses those writes
                // too.
                dbconn.TransRollback();
                throw err;
            }
            finally { param = null; }
            return dtb;
        }

        /// <summary>
        /// Loads the row whose ID equals obj.AutoID, the value an insert method returned through
        /// AutoID.
        /// </summary>
        public DataTable LoadTerminationRecordByID(Employee obj, DbConnect dbconn)
        {
            DataTable dtb = new DataTable();
            string sql = "SELECT * FROM TERMINATION WHERE ID= @ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
               { dbconn.ParamSyntax + "ID", obj.AutoID}
            };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dtb, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                dbconn.TransRollback();
                throw err;
            }
            finally { param = null; }
            return dtb;
        }

        /// <summary>
        /// Same rows as LoadTerminationRecord, but ordered by TERMINATION_DATE newest first, with
        /// ID breaking ties. On SQL Server NULL sorts lowest, so rows whose date was stored as NULL
        /// come last. For example, rows (date A, ID 5), (NULL, ID 9) and (date A, ID 6) come back
        /// as 6, 5, 9.
        /// </summary>
        public DataTable LoadTerminationRecordByEmpNo(Employee obj, DbConnect dbconn)
        {
            DataTable dtb = new DataTable();
            string sql = @"SELECT * FROM TERMINATION
 WHERE EMP_NO = @EMP_NO ORDER BY TERMINATION_DATE DESC,ID DESC";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
               { dbconn.ParamSyntax + "EMP_NO", obj.No}
            };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dtb, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                dbconn.TransRollback();
                throw err;
            }
            finally { param = null; }
            return dtb;
        }


        /// <summary>
        /// Insert variant that also writes WITHHELD, BLACKLIST, LAST_DAY_EMPLOYMENT and the four
        /// work and break time columns. It always uses the same column list with no sub-reason
        /// switch, and returns the new identity through AutoID the same way as InsertTermination.
        /// </summary>
        public void InsertTerminationLORREVEX(Employee obj, ref int AutoID, DbConnect dbconn)
        {
            string sql = @"INSERT INTO TERMINATION
 ([NOTICE_PRD], 
 [TENDER_DATE], 
 [REMARK], 
 [IS_WITHDRAWN], 
 [IS_REEMPLOYMENT], 
 [REASON], 
 [WITHDRAWN_DATE], 
 [TENDER_TYPE], 
 [REASON_TERMINATE_CODE], 
 [TERMINATION_DATE], 
 [SERVICE_YEAR], 
 [AGE], 
 [WITHHELD],
 [BLACKLIST],
 [LAST_DAY_WORK],
 [LAST_PAYMENT_DATE],
 [EMP_NO],LAST_DAY_EMPLOYMENT,WORK_TIMEIN,WORK_TIMEOUT,BREAK_TIMEIN,BREAK_TIMEOUT) 
 VALUES  (@NOTICE_PRD, 
 @TENDER_DATE, 
 @REMARK, 
 @IS_WITHDRAWN, 
 @IS_REEMPLOYMENT, 
 @REASON, 
 @WITHDRAWN_DATE, 
 @TENDER_TYPE, 
 @REASON_TERMINATE_CODE, 
 @TERMINATION_DATE, 
 @SERVICE_YEAR, 
 @AGE, 
 @WITHHELD,
 @BLACKLIST,
 @LAST_DAY_WORK,
 @LAST_PAYMENT_DATE,
 @EMP_NO,@LastDayOfEmployment, @WorkTimeIn,@WorkTimeOut,@BreakTimeIn,@BreakTimeOut);SELECT CAST(scope_identity() AS int) ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // There is no sub-reason entry here, so obj.Progression is not read and may be null
            // for this path.
            param = new Dictionary<string, object>{
               { dbconn.ParamSyntax + "NOTICE_PRD", obj.Notice_period},
               { dbconn.ParamSyntax + "REMARK", obj.Remark},
               { dbconn.ParamSyntax + "IS_WITHDRAWN", obj.IsWithDrawn},
               { dbconn.ParamSyntax + "IS_REEMPLOYMENT", obj.IsReEmploy},
               { dbconn.ParamSyntax + "REASON", obj.Reason},
               { dbconn.ParamSyntax + "TENDER_TYPE", obj.Notice_by},
               { dbconn.ParamSyntax + "REASON_TERMINATE_CODE", obj.TerminationReason},
               { dbconn.ParamSyntax + "SERVICE_YEAR", obj.ServiceYear},
               { dbconn.ParamSyntax + "AGE", obj.Myage},
               { dbconn.ParamSyntax + "EMP_NO", obj.No}, 
               { dbconn.ParamSyntax + "WITHHELD", obj.WithHeld},
               { dbconn.ParamSyntax + "BLACKLIST", obj.IsBlackList},
               { dbconn.ParamSyntax + "LastDayOfEmployment", obj.LastDayEmployment},
            };

            // A TimeSpan.Zero time means "not set" and is sent as NULL, so a time of exactly
            // midnight cannot be stored through this path; the same holds for the next three
            // lines.
            if (obj.WorkTimeIn == TimeSpan.Zero) param.Add("WorkTimeIn", DBNull.Value); else param.Add("WorkTimeIn", obj.WorkTimeIn);
            if (obj.WorkTimeOut == TimeSpan.Zero) param.Add("WorkTimeOut", DBNull.Value); else param.Add("WorkTimeOut", obj.WorkTimeOut);
            if (obj.BreakTimeIn == TimeSpan.Zero) param.Add("BreakTimeIn", DBNull.Value); else param.Add("BreakTimeIn", obj.BreakTimeIn);
            if (obj.BreakTimeOut == TimeSpan.Zero) param.Add("BreakTimeOut", DBNull.Value); else param.Add("BreakTimeOut", obj.BreakTimeOut);

            if (obj.WithdrawnDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "WITHDRAWN_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "WITHDRAWN_DATE", obj.WithdrawnDate);
            }

            if (obj.TerminationDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", obj.TerminationDate);
            }


            if (obj.TenderDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "TENDER_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TENDER_DATE", obj.TenderDate);
            }

            if (obj.LastDateOfWork == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "LAST_DAY_WORK", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_DAY_WORK", obj.LastDateOfWork);
            }

            if (obj.LastPaymentDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", obj.LastPaymentDate);
            }

            try
            {
                dbconn.ExecuteScalar(sql,dbconn.dbTrans, ref AutoID, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally { param = null; }
        }

        /// <summary>
        /// Update counterpart of the variant insert, matched on obj.AutoID. It rewrites the same
        /// editable fields as UpdateTermination plus the withheld, blacklist,
        /// last-day-of-employment and time columns, and has no sub-reason column.
        /// </summary>
        public void UpdateTerminationLORREVEX(Employee obj, DbConnect dbconn)
        {
            string sql = @"UPDATE TERMINATION
 SET    [REASON_TERMINATE_CODE] = @REASON_TERMINATE_CODE,
 [NOTICE_PRD] = @NOTICE_PRD,
 [REMARK] = @REMARK,
 [TENDER_TYPE] = @TENDER_TYPE,
 [TENDER_DATE] = @TENDER_DATE,
 [TERMINATION_DATE] = @TERMINATION_DATE,
 [SERVICE_YEAR] = @SERVICE_YEAR,
 [AGE] = @AGE,
 [LAST_DAY_WORK] =@LAST_DAY_WORK,
 [LAST_PAYMENT_DATE]=@LAST_PAYMENT_DATE,
 [WITHHELD] = @WITHHELD,
 [BLACKLIST] = @BLACKLIST,LAST_DAY_EMPLOYMENT=@LastDayOfEmployment, 
 [WORK_TIMEIN]=@WorkTimeIn,[WORK_TIMEOUT]=@WorkTimeOut,[BREAK_TIMEIN]=@BreakTimeIn,[BREAK_TIMEOUT]=@BreakTimeOut 
 WHERE  [ID] = @ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // As in the variant insert, obj.Progression is not read, so no sub-reason value is
            // needed.
            param = new Dictionary<string, object>{
               { dbconn.ParamSyntax + "REASON_TERMINATE_CODE", obj.TerminationReason},
               { dbconn.ParamSyntax + "NOTICE_PRD", obj.Notice_period},
               { dbconn.ParamSyntax + "REMARK", obj.Remark},
               { dbconn.ParamSyntax + "TENDER_TYPE", obj.Notice_by},
               { dbconn.ParamSyntax + "SERVICE_YEAR", obj.ServiceYear},
               { dbconn.ParamSyntax + "AGE", obj.Myage},
               { dbconn.ParamSyntax + "ID", obj.AutoID},
               { dbconn.ParamSyntax + "WITHHELD", obj.WithHeld},
               { dbconn.ParamSyntax + "BLACKLIST", obj.IsBlackList},
               { dbconn.ParamSyntax + "LastDayOfEmployment", obj.LastDayEmployment},
            };

            // Same zero-means-NULL rule as in the insert, so saving a zero time clears a
            // previously stored time.
            if (obj.WorkTimeIn == TimeSpan.Zero) param.Add("WorkTimeIn", DBNull.Value); else param.Add("WorkTimeIn", obj.WorkTimeIn);
            if (obj.WorkTimeOut == TimeSpan.Zero) param.Add("WorkTimeOut", DBNull.Value); else param.Add("WorkTimeOut", obj.WorkTimeOut);
            if (obj.BreakTimeIn == TimeSpan.Zero) param.Add("BreakTimeIn", DBNull.Value); else param.Add("BreakTimeIn", obj.BreakTimeIn);
            if (obj.BreakTimeOut == TimeSpan.Zero) param.Add("BreakTimeOut", DBNull.Value); else param.Add("BreakTimeOut", obj.BreakTimeOut);

            if (obj.TerminationDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", obj.TerminationDate);
            }


            if (obj.TenderDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "TENDER_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TENDER_DATE", obj.TenderDate);
            }
            
            if (obj.LastDateOfWork == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "LAST_DAY_WORK", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_DAY_WORK", obj.LastDateOfWork);
            }
            
            if (obj.LastPaymentDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", obj.LastPaymentDate);
            }

            try
            {
                dbconn.ExecuteNonQuery(sql,dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally { param = null; }      
        }

        /// <summary>
        /// Withdrawal update like UpdateWithDrawDate that additionally writes WITHHELD and
        /// BLACKLIST. Tender, notice and time columns keep their stored values.
        /// </summary>
        public void UpdateWithDrawDateLORREVEX(Employee obj, DbConnect dbconn)
        {
            string sql = @"UPDATE TERMINATION
 SET  [IS_WITHDRAWN] = @IS_WITHDRAWN,
 [SERVICE_YEAR]=@SERVICE_YEAR,
 [REMARK] = @REMARK,
 [AGE] = @AGE, 
 [WITHDRAWN_DATE] = @WITHDRAWN_DATE,
 [TERMINATION_DATE] = @TERMINATION_DATE, 
 [REASON_TERMINATE_CODE] = @REASON_TERMINATE_CODE, 
 [LAST_DAY_WORK]=@LAST_DAY_WORK,
 [LAST_PAYMENT_DATE]=@LAST_PAYMENT_DATE,
 [WITHHELD]= @WITHHELD,
 [BLACKLIST] = @BLACKLIST 
 WHERE  [ID] = @ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
               { dbconn.ParamSyntax + "IS_WITHDRAWN", obj.IsWithDrawn},
               { dbconn.ParamSyntax + "SERVICE_YEAR", obj.ServiceYear},
               { dbconn.ParamSyntax + "REMARK", obj.Remark},
               { dbconn.ParamSyntax + "AGE", obj.Myage},
               { dbconn.ParamSyntax + "ID", obj.AutoID},
               { dbconn.ParamSyntax + "REASON_TERMINATE_CODE", obj.TerminationReason},
               { dbconn.ParamSyntax + "WITHHELD", obj.WithHeld},
               { dbconn.ParamSyntax + "BLACKLIST", obj.IsBlackList}
            };

            if (obj.WithdrawnDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "WITHDRAWN_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "WITHDRAWN_DATE", obj.WithdrawnDate);
            }

            if (obj.TerminationDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", obj.TerminationDate);
            }

            if (obj.LastDateOfWork == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "LAST_DAY_WORK", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_DAY_WORK", obj.LastDateOfWork);
            }

            if (obj.LastPaymentDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", obj.LastPaymentDate);
            }
            try
            {
                dbconn.ExecuteNonQuery(sql,dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally { param = null; }         
        }


        /// <summary>
        /// Inserts a reduced termination row without notice period, tender type, withdrawn date,
        /// last working or payment dates, or times. It has no identity SELECT and runs through
        /// ExecuteNonQuery, so the caller gets no new ID; a later update or delete by ID must first
        /// find the ID through a read such as LoadTerminationRecord.
        /// </summary>
        public void InsertTerminationToisLORREVEX(Employee obj, DbConnect dbconn)
        {
            string sql = @"INSERT INTO TERMINATION
 ( [TENDER_DATE], 
 [REMARK], 
 [IS_WITHDRAWN], 
 [IS_REEMPLOYMENT], 
 [REASON], 
 [AGE],
 [SERVICE_YEAR],
 [REASON_TERMINATE_CODE], 
 [TERMINATION_DATE], 
 [WITHHELD],
 [BLACKLIST],
 [EMP_NO]) 
 VALUES  ( @TENDER_DATE, 
 @REMARK, 
 @IS_WITHDRAWN, 
 @IS_REEMPLOYMENT, 
 @REASON, 
 @AGE,
 @SERVICE_YEAR,
 @REASON_TERMINATE_CODE, 
 @TERMINATION_DATE, 
 @WITHHELD,
 @BLACKLIST,
 @EMP_NO); ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
               { dbconn.ParamSyntax + "NOTICE_PRD", obj.Notice_period},
               { dbconn.ParamSyntax + "REMARK", obj.Remark},
               { dbconn.ParamSyntax + "IS_WITHDRAWN", obj.IsWithDrawn},
               { dbconn.ParamSyntax + "IS_REEMPLOYMENT", obj.IsReEmploy},
               { dbconn.ParamSyntax + "REASON", obj.Reason},
               { dbconn.ParamSyntax + "TENDER_TYPE", obj.Notice_by},
               { dbconn.ParamSyntax + "REASON_TERMINATE_CODE", obj.TerminationReason},
               { dbconn.ParamSyntax + "SERVICE_YEAR", obj.ServiceYear},
               { dbconn.ParamSyntax + "AGE", obj.Myage},
               { dbconn.ParamSyntax + "EMP_NO", obj.No},
               { dbconn.ParamSyntax + "WITHHELD", obj.WithHeld},
               { dbconn.ParamSyntax + "BLACKLIST", obj.IsBlackList},
            };

            if (obj.WithdrawnDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "WITHDRAWN_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "WITHDRAWN_DATE", obj.WithdrawnDate);
            }

            if (obj.TerminationDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", obj.TerminationDate);
            }

            if (obj.TenderDate == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "TENDER_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TENDER_DATE", obj.TenderDate);
            }
            try
            {
                dbconn.ExecuteNonQuery(sql,dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally { param = null; }
        }

        /// <summary>
        /// Reads one value for the employee from the row with the latest TERMINATION_DATE. As a
        /// scalar query, its result comes from the first listed column, WITHHELD, even though
        /// BLACKLIST is also selected and the variable is named blackList.
        /// </summary>
        public string GetWithHeadByEmpNo(string EmpNo, DbConnect dbconn)
        {
            // Starts as "F" and is passed by ref to the scalar call, which may overwrite it with
            // the value read from the table.
            string blackList = "F";
            // Under DESC ordering on SQL Server, rows with a NULL TERMINATION_DATE sort after
            // dated rows, so a dated row is picked over an undated one.
            string sql = "SELECT TOP 1 WITHHELD,BLACKLIST FROM TERMINATION WHERE EMP_NO =@EMP_NO \r\n" +
            " ORDER BY TERMINATION_DATE DESC ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
               { dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };
            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref blackList, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                // Like the load methods, a failed read here rolls back the shared transaction
                // before rethrowing.
                dbconn.TransRollback();
                throw err;
            }
            finally { param = null; }
            return blackList;
        }

        /// <summary>
        /// Overload taking plain strings. It marks the employee's highest-ID termination row as
        /// re-employed with IS_REEMPLOYMENT = 'T' and stores Reason; older rows, and employees with
        /// no row at all, are left unchanged.
        /// </summary>
        public void UpdateTermination(string EmpNo, string Reason, DbConnect dbconn)
        {
            // The subquery picks the single highest ID for EMP_NO. For example, with rows 3 and 8
            // for the employee, only row 8 is updated. It orders by ID, not by TERMINATION_DATE as
            // GetWithHeadByEmpNo does, so the two methods can select different rows for the same
            // employee.
            string sql = "UPDATE TERMINATION \r\n" +
            " SET IS_REEMPLOYMENT = \'T\', \r\n" +
            " REASON=@REASON \r\n" +
            " WHERE ID IN \r\n" +
            " ( \r\n" +
            "    SELECT TOP 1 ID \r\n" +
            "    FROM TERMINATION WHERE EMP_NO= @EMP_NO \r\n" +
            "    ORDER BY ID DESC   \r\n" +
            " )";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
               { dbconn.ParamSyntax + "EMP_NO", EmpNo},
               { dbconn.ParamSyntax + "REASON", Reason}
            };
            try
            {
                dbconn.ExecuteNonQuery(sql,dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally { param = null; }

        }
        #endregion


    }
}
