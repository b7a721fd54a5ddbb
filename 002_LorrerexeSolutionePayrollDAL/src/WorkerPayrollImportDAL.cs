/*
 * Persists a three-level worker payroll import: a WorkerPayroll row per uploaded file,
 * WorkersPayImportMaster rows for an employee in a period and cycle linked to the file by
 * WORKER_PAYROLL_ID, and WorkersPayImportDetails rows per work date linked to a master by
 * MASTER_ID. The two parent inserts return the new identity, which child rows store as their link.
 * Each method runs its SQL on the connection's current transaction dbconn.dbTrans and turns any
 * text left in dbconn.ErrMsg into an exception. The last region reads the TABLE_REF column layout
 * and deletes TABLE_REF rows that came from this import.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{  
    public class WorkerPayrollImportDAL
    {
        Dictionary<string, object> param;

        #region tablename
        /// <summary>
        /// These names describe the three import tables, but every query below spells its table
        /// name literally, so changing a constant here alters no SQL.
        /// </summary>
        public const String tablename_WokerPayroll = "WorkerPayroll";
        public const String tablename_WokerPayrollMaster = "WorkersPayImportMaster";
        public const String tablename_WokerPayrollDetails = "WorkersPayImportDetails";
        #endregion
       
        #region WorkPayroll
        #region InsertWorkerPayroll
        /// <summary>
        /// Inserts one file record and returns the identity it received: the batch ends with SELECT
        /// CAST(scope_identity() AS int), which ExecuteScalar writes into result.
        /// DeleteWorkerPayroll matches AUTOID against master WORKER_PAYROLL_ID, so this returned
        /// value is what master rows store to keep the file record from being removed.
        /// </summary>
        public int InsertWorkerPayroll(WorkerPayroll obj, DbConnect dbconn)
        {
            int result = 0;
            string cmdtext = @"INSERT INTO WorkerPayroll";
            cmdtext += @"
            ([FILENAME] 
            ,[USERID] 
            ,[PERIOD],[CYCLE],UPLOAD_DATE) 
      VALUES 
            (@FileName,@UserID,@Period,@Cycle,@UploadDate) SELECT CAST(scope_identity() AS int)";

            // Every @ in the text, not only placeholders, becomes dbconn.ParamSyntax; the
            // dictionary keys are built with the same prefix, so each placeholder name must equal
            // a key exactly. Most methods below repeat this step.
            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);

            // Period and Cycle are dereferenced while this dictionary is built, so both must be
            // set on obj or a NullReferenceException is raised before any SQL runs.
            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"FileName", obj.FileName},
                {dbconn.ParamSyntax+"UserID", obj.UserID},
                {dbconn.ParamSyntax+"Period",obj.Period.Value},
                {dbconn.ParamSyntax+"Cycle",obj.Cycle.Code},
                {dbconn.ParamSyntax+"UploadDate", obj.UploadDate}
            };

            try
            {
                dbconn.ExecuteScalar(cmdtext, dbconn.dbTrans, ref result, param);
                // An error message left on the connection by the call is turned into an exception,
                // so the caller never receives a result from a failed statement.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }

            return result;
        }
        #endregion

        #region DeleteWorkerPayroll
        //Delete all WorkerPayroll that not in effect by current period & cycle 
        public void DeleteWorkerPayroll(WorkerPayroll obj, DbConnect dbconn)
        {
            // Keeps only the file rows that some master row of this period and cycle points to;
            // file rows of other periods are removed as well unless such a master row references
            // them. Under SQL NOT IN rules, if any matching master row has a NULL
            // WORKER_PAYROLL_id, the condition is never true and nothing is deleted.
            string cmdtext = @"DELETE FROM WorkerPayroll WHERE AUTOID NOT IN(SELECT WORKER_PAYROLL_id FROM WorkersPayImportMaster WHERE PERIOD = @Period and CYCLE = @Cycle)";

            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            {   
                {dbconn.ParamSyntax+"Period",obj.Period.Value},
                {dbconn.ParamSyntax+"Cycle",obj.Cycle.Code}
            };

            try
            {
                dbconn.ExecuteNonQuery(cmdtext, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }
        }
        /// <summary>
        /// Removes one file record by its AUTOID only; its master and detail rows are left in
        /// place, and GetWorkerPayrollMasterByFileID can count how many masters still point at it.
        /// </summary>
        public void DeleteWorkerPayrollByFileID(WorkerPayroll obj, DbConnect dbconn)
        {
            string cmdtext = @"DELETE FROM WorkerPayroll WHERE AUTOID=@AutoID";

            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"AutoID", obj.AutoID} 
            };

            try
            {
                dbconn.ExecuteNonQuery(cmdtext, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }
        }
        #endregion

        /// <summary>
        /// Deletes every file record the given user uploaded for this period and cycle, whatever
        /// masters reference them.
        /// </summary>
        public void DeleteWorkerPayrollByUserID(WorkerPayroll obj, DbConnect dbconn)
        {
            string cmdtext = @"DELETE FROM WorkerPayroll WHERE PERIOD=@Period and CYCLE=@Cycle AND USERID=@UserID";

            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"Period", obj.Period.Value},
                {dbconn.ParamSyntax+"Cycle", obj.Cycle.Code},
                {dbconn.ParamSyntax+"UserID",obj.UserID}
            };

            try
            {
                dbconn.ExecuteNonQuery(cmdtext, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }
        }

        #region GetWokerPayrollByPeriodAndCycle
        /// <summary>
        /// Takes a master object but reads WorkerPayroll, using only its Period and Cycle; rows
        /// come back with all columns in no set order.
        /// </summary>
        public DataTable GetWokerPayrollByPeriodAndCycle(WorkerPayrollMaster obj, DbConnect dbconn)
        {

            DataTable dt = new DataTable();
            string sqlText = @"SELECT * FROM WorkerPayroll WHERE PERIOD=@Period AND CYCLE=@Cycle ";
             
            sqlText = sqlText.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"Period", obj.Period.Value},
                {dbconn.ParamSyntax+"Cycle", obj.Cycle.Code}
            };

            try
            {
                dbconn.FillTable(sqlText, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }

            return dt;
        }
        #endregion
        #endregion

        #region WorkPayrollMster  
        #region InsertWorkerPayrollMaster
        /// <summary>
        /// Adds one employee's import header and returns its identity, which detail rows carry as
        /// MASTER_ID (see DeleteDetailsByMasterID and GetDetailsByMasterID). Nothing here stops a
        /// second row for the same employee, period and cycle.
        /// </summary>
        public int InsertWorkerPayrollMaster(WorkerPayrollMaster obj, DbConnect dbconn)
        {
            int result = 0;
            string cmdtext = @"INSERT INTO WorkersPayImportMaster";
            // scope_identity() returns the identity created by this insert in the current scope,
            // so inserts made by triggers on other tables do not change the returned id.
            cmdtext += @"
 ([EMP_NO],[PERIOD] 
 ,[CYCLE] 
 ,[PAY_PERIOD] 
 ,[PAY_CYCLE] 
 ,[LAST_UPDATE_DATE],[IMPORT_STATUS],[WORKER_PAYROLL_ID]) 
 VALUES (@EmpNo,@Period,@Cycle,@PayPeriod,@PayCycle,@LastUpdateDate,@ImportStatus,@WorkerPayrollID) SELECT CAST(scope_identity() AS int)";

            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);
            // PAY_PERIOD and PAY_CYCLE take PayPeriod and PayCycle as they are, while PERIOD and
            // CYCLE take Period.Value and Cycle.Code.
            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"EmpNo", obj.EmpNo},
                {dbconn.ParamSyntax+"Period", obj.Period.Value},
                {dbconn.ParamSyntax+"Cycle", obj.Cycle.Code},
                {dbconn.ParamSyntax+"PayPeriod", obj.PayPeriod},
                {dbconn.ParamSyntax+"PayCycle", obj.PayCycle},
                {dbconn.ParamSyntax+"LastUpdateDate", obj.LastUpdateDate},
                {dbconn.ParamSyntax+"ImportStatus", obj.ImportStatus},
                {dbconn.ParamSyntax+"WorkerPayrollID", obj.Worker_Payroll_ID}
            };

            try
            {
                dbconn.ExecuteScalar(cmdtext, dbconn.dbTrans, ref result, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }

            return result;
        }
        #endregion

        #region UpdateWorkerPayrollMaster
        /// <summary>
        /// Sets status and last-update date on the master rows of one employee in a period and
        /// cycle; if several rows share that key all of them change, and if none match nothing
        /// changes.
        /// </summary>
        public void UpdateWorkerPayrollMaster(WorkerPayrollMaster obj, DbConnect dbconn)
        {
            string cmdtext = @"UPDATE WorkersPayImportMaster
 SET IMPORT_STATUS=@ImportStatus,
 LAST_UPDATE_DATE=@LastUpdateDate WHERE PERIOD=@Period And CYCLE=@Cycle And EMP_NO=@EmpNo";

            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"LastUpdateDate",obj.LastUpdateDate},
                {dbconn.ParamSyntax+"Period",obj.Period.Value},
                {dbconn.ParamSyntax+"Cycle",obj.Cycle.Code},
                {dbconn.ParamSyntax+"EmpNo", obj.EmpNo},
                {dbconn.ParamSyntax+"ImportStatus",obj.ImportStatus}
            };

            try
            {
                dbconn.ExecuteNonQuery(cmdtext, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }
        }

        /// <summary>
        /// Sets IMPORT_STATUS on several employees' masters in one statement, leaving
        /// LAST_UPDATE_DATE untouched unlike UpdateWorkerPayrollMaster.
        /// </summary>
        public void UpdateWorkerPayrollMasterAllEmpNo(WorkerPayrollMaster obj, DbConnect dbconn)
        {
            // obj.EmpNo holds employee numbers joined by the three characters ','. For example
            // A01','A02','A03 splits into A01, A02, A03 and yields the list
            // @EmpNoList0,@EmpNoList1,@EmpNoList2. Outer quotes are not stripped, so 'A01','A02'
            // would give 'A01 and A02' with the quotes kept. A null or empty EmpNo gives one empty
            // element, matching only EMP_NO = ''.
            string[] empNos = (obj.EmpNo ?? "").Split(new string[] { "','" }, StringSplitOptions.None);
            string empNoList = "";
            for (int k = 0; k < empNos.Length; k++)
                empNoList += (k > 0 ? "," : "") + "@EmpNoList" + k;

            string cmdtext = @"UPDATE WorkersPayImportMaster
 SET IMPORT_STATUS=@ImportStatus
 WHERE EMP_NO IN (" + empNoList + ") AND PERIOD=@Period And CYCLE=@Cycle";

            // The replace runs after the list is spliced in, so the generated @EmpNoListk
            // placeholders get the connection prefix too.
            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"Period",obj.Period.Value},
                {dbconn.ParamSyntax+"Cycle",obj.Cycle.Code},
                {dbconn.ParamSyntax+"EmpNo", obj.EmpNo},
                {dbconn.ParamSyntax+"ImportStatus",obj.ImportStatus}
            };
            // One parameter per split element, keyed with the same prefix and index as its
            // placeholder, so list position k binds empNos[k].
            for (int k = 0; k < empNos.Length; k++)
                param.Add(dbconn.ParamSyntax + "EmpNoList" + k, empNos[k]);

            try
            {
                dbconn.ExecuteNonQuery(cmdtext, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }
        }
        #endregion

        #region DeleteWorkerPayrollMaster
        /// <summary>
        /// Deletes the masters of the listed employees for a period and cycle, with EmpNo split
        /// exactly as in UpdateWorkerPayrollMasterAllEmpNo. Detail rows that point at these masters
        /// by MASTER_ID are not touched; DeleteDetailsByMasterID removes them one master at a time.
        /// </summary>
        public void DeleteWorkerPayrollMaster(WorkerPayrollMaster obj, DbConnect dbconn)
        {
            string[] empNos = (obj.EmpNo ?? "").Split(new string[] { "','" }, StringSplitOptions.None);
            string empNoList = "";
            for (int k = 0; k < empNos.Length; k++)
                empNoList += (k > 0 ? "," : "") + "@EmpNoList" + k;

            string cmdtext = @"DELETE FROM WorkersPayImportMaster WHERE EMP_NO IN (" + empNoList + ") AND PERIOD=@Period And CYCLE=@Cycle";

            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            { 
                {dbconn.ParamSyntax+"Period",obj.Period.Value},
                {dbconn.ParamSyntax+"Cycle",obj.Cycle.Code}
            };
            for (int k = 0; k < empNos.Length; k++)
                param.Add(dbconn.ParamSyntax + "EmpNoList" + k, empNos[k]);

            try
            {
                dbconn.ExecuteNonQuery(cmdtext, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }
        }

        /// <summary>
        /// Single-employee form of DeleteWorkerPayrollMaster: EmpNo is bound as one value, so a ','
        /// inside it is compared literally rather than split.
        /// </summary>
        public void DeleteWorkerPayrollMasterByEmpNo(WorkerPayrollMaster obj, DbConnect dbconn)
        {
            string cmdtext = @"DELETE FROM WorkersPayImportMaster WHERE EMP_NO=@EmpNo AND PERIOD=@Period And CYCLE=@Cycle";

            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            { 
                 {dbconn.ParamSyntax+"Period",obj.Period.Value},
                {dbconn.ParamSyntax+"Cycle",obj.Cycle.Code},
                {dbconn.ParamSyntax+"EmpNo",obj.EmpNo}
            };

            try
            {
                dbconn.ExecuteNonQuery(cmdtext, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }
        }
        #endregion

        #region GetWokerPayrollMasterByPeriodAndCycle
        /// <summary>
        /// Returns the masters of a period and cycle joined to EMPLOYEE for EMP_NAME; the inner
        /// join drops masters whose employee is missing, and blank employee numbers are excluded.
        /// </summary>
        public DataTable GetWokerPayrollMasterByPeriodAndCycle(WorkerPayrollMaster obj, DbConnect dbconn)
        {

            DataTable dt = new DataTable();
            // obj.query is appended straight after the last condition, so it must begin with a
            // space and a connector such as AND (or an ORDER BY); a null query appends nothing.
            // Because the Replace below runs on the combined text, any @ inside obj.query also
            // becomes the parameter prefix.
            string sqlText = @"SELECT WP.*,EMPLOYEE.EMP_NAME FROM WorkersPayImportMaster WP,EMPLOYEE 
 WHERE EMPLOYEE.EMP_NO = WP.EMP_NO AND PERIOD=@Period AND CYCLE=@Cycle 
 AND EMPLOYEE.EMP_NO <> ''" +obj.query;

            sqlText = sqlText.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"Period", obj.Period.Value},
                {dbconn.ParamSyntax+"Cycle", obj.Cycle.Code}
            };

            try
            {
                dbconn.FillTable(sqlText, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }

            return dt;
        }
        #endregion

        #region GetWokerPayrollMasterByPeriodAndCycle
        /// <summary>
        /// Reads one employee's master rows for a period and cycle with EMP_NAME and PAY_TYPE from
        /// EMPLOYEE; an employee number absent from EMPLOYEE yields an empty table even if a master
        /// row exists.
        /// </summary>
        public DataTable GetWokerPayrollMasterByEmpNoAndPeriodAndCycle(WorkerPayrollMaster obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sqlText = @"SELECT WP.*,E.EMP_NAME,E.PAY_TYPE FROM WorkersPayImportMaster WP,EMPLOYEE E  WHERE PERIOD=@Period AND CYCLE=@Cycle AND WP.EMP_NO=@EmpNo AND E.EMP_NO = WP.EMP_NO";

            sqlText = sqlText.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"Period", obj.Period.Value},
                {dbconn.ParamSyntax+"Cycle", obj.Cycle.Code},
                {dbconn.ParamSyntax+"EmpNo", obj.EmpNo}
            };

            try
            {
                dbconn.FillTable(sqlText, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }

            return dt;
        }
        #endregion
  
        /// <summary>
        /// Counts master rows that reference a file record by WORKER_PAYROLL_ID and returns that
        /// count rather than rows; zero means no master points at the file.
        /// </summary>
        public int GetWorkerPayrollMasterByFileID(int FileID,DbConnect dbconn)
        {
            int result=0;
            DataTable dt = new DataTable();
            string sqlText = @"SELECT Count(*) FROM WorkersPayImportMaster WHERE WORKER_PAYROLL_ID=@FileID";

            sqlText = sqlText.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"FileID", FileID}
            };

            try
            {
                dbconn.ExecuteScalar(sqlText, dbconn.dbTrans, ref result, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }

            return result;
        }
        #endregion

        #region WorkPayrollDetails
        #region InsertWorkerPayrollDetail

        /// <summary>
        /// Adds one work-date row under a master; MasterID links it to the header and is the only
        /// key the detail readers and deleters in this class use.
        /// </summary>
        public void InsertWorkerPayrollDetail(WorkerPayrollDetails obj, DbConnect dbconn)
        {
            string cmdtext = @"INSERT INTO WorkersPayImportDetails";
            cmdtext += @"
 ([WORK_DATE] 
 ,[NORMAL_HOUR] 
 ,[OT1_0] 
 ,[OT1_5] 
 ,[OT2_0] 
 ,[REMARKS] 
 ,[MASTER_ID] 
 ,[LAST_UPDATE_DATE] 
 ,[LAST_UPDATE_BY])
 VALUES (@WorkDate,@NormalHour,@OT1_0,@OT1_5,@OT2_0,@Remarks,@MasterID,@LastUpdateDate,@LastUpdateBy)";

            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"WorkDate", obj.WorkDate},
                {dbconn.ParamSyntax+"NormalHour", obj.NormalHour},
                {dbconn.ParamSyntax+"OT1_0", obj.OT1_0},
                {dbconn.ParamSyntax+"OT1_5", obj.OT1_5},
                {dbconn.ParamSyntax+"OT2_0", obj.OT2_0},
                {dbconn.ParamSyntax+"Remarks", obj.Remarks},
                {dbconn.ParamSyntax+"MasterID", obj.MasterID},
                {dbconn.ParamSyntax+"LastUpdateDate", obj.LastUpdateDate},
                {dbconn.ParamSyntax+"LastUpdateBy", obj.LastUpdateBy}
            };

            try
            {
                dbconn.ExecuteNonQuery(cmdtext, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }
        }
        #endregion

        #region UpdateWorkerPayrollDetails

        /// <summary>
        /// Overwrites hours, remarks and audit fields of the row identified by MASTER_ID and
        /// WORK_DATE; WorkDate must equal the stored value exactly, and a pair that matches no row
        /// changes nothing rather than inserting one.
        /// </summary>
        public void UpdateWorkerPayrollDetails(WorkerPayrollDetails obj, DbConnect dbconn)
        {
            string cmdtext = @"UPDATE WorkersPayImportDetails
 SET NORMAL_HOUR=@NormalHour,OT1_0=@OT1_0,OT1_5=@OT1_5,OT2_0=@OT2_0, LAST_UPDATE_DATE=@LastUpdateDate, LAST_UPDATE_BY=@LastUpDateBy,REMARKS=@Remarks WHERE MASTER_ID=@MasterID AND WORK_DATE=@WorkDate";

            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"WorkDate", obj.WorkDate},
                {dbconn.ParamSyntax+"NormalHour", obj.NormalHour},
                {dbconn.ParamSyntax+"OT1_0", obj.OT1_0},
                {dbconn.ParamSyntax+"OT1_5", obj.OT1_5},
                {dbconn.ParamSyntax+"OT2_0", obj.OT2_0},
                {dbconn.ParamSyntax+"Remarks", obj.Remarks},
                {dbconn.ParamSyntax+"MasterID", obj.MasterID},
                {dbconn.ParamSyntax+"LastUpdateDate", obj.LastUpdateDate},
                {dbconn.ParamSyntax+"LastUpdateBy", obj.LastUpdateBy}
            };

            try
            {
                dbconn.ExecuteNonQuery(cmdtext, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }
        }
        #endregion

        #region DeleteDetailsByMasterID
        /// <summary>
        /// Removes every detail row of one master, the step DeleteWorkerPayrollMaster does not
        /// perform.
        /// </summary>
        public void DeleteDetailsByMasterID(int MasterID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sqlText = @"DELETE FROM WorkersPayImportDetails WHERE MASTER_ID=@MasterID";

            sqlText = sqlText.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"MasterID", MasterID}
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlText, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }

        }
        #endregion

        #region  GetDetailsByMasterID
        /// <summary>
        /// Returns all detail rows of one master sorted by WORK_DATE ascending; a master with no
        /// details gives an empty table.
        /// </summary>
        public DataTable GetDetailsByMasterID(int MasterID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sqlText = @"SELECT * FROM WorkersPayImportDetails WHERE MASTER_ID=@MasterID ORDER BY WORK_DATE";

            sqlText = sqlText.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"MasterID", MasterID}
            };

            try
            {
                dbconn.FillTable(sqlText, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }

            return dt;
        }
        #endregion
        #endregion

        #region Transfer Worker Payroll Import data to Table Ref
        /// <summary>
        /// Returns an empty DataTable carrying only the TABLE_REF column layout, so callers can
        /// create rows shaped for that table; it takes no parameters and skips the placeholder
        /// rewrite.
        /// </summary>
        public DataTable GetEmpTyTableRefForMapping(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // WHERE 1=0 matches no row, so only the column definitions can reach dt; TOP 1 has no
            // effect.
            string sqlText = @"SELECT TOP 1 * FROM TABLE_REF WHERE 1=0";

            try
            {
                dbconn.FillTable(sqlText, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }

            return dt;
        }

        /// <summary>
        /// Clears the TABLE_REF rows that this import transferred for one employee, period and
        /// cycle; Period and Cycle arrive as strings here, not as the objects other methods read
        /// Value and Code from.
        /// </summary>
        public void DeleteTableRefByEmpNoAndPeriod(String EmpNo,String Period,String Cycle,DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // The DocName literal limits the delete to rows written with that exact text, so
            // TABLE_REF rows from any other source for the same employee and period stay.
            string sqlText = @"DELETE FROM TABLE_REF WHERE EMP_NO=@EmpNo AND PERIOD=@Period AND CYCLE=@Cycle AND DocName='Transfer from Worker Payroll Import'";

            sqlText = sqlText.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"EmpNo", EmpNo},
                {dbconn.ParamSyntax+"Period", Period},
                {dbconn.ParamSyntax+"Cycle", Cycle}
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlText, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { param = null; }

        }
        #endregion

    }
}
