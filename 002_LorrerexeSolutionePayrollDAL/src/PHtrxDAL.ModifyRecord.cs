/*
 * Writes and reads payroll transaction rows in P_HTRX for one employee, period and cycle, and
 * builds a CPF summary for a period. Every method takes a DbConnect and runs its SQL through it,
 * passing dbconn.dbTrans where the call accepts it, so the caller decides the transaction
 * boundary. Each method first rewrites every "@" in its SQL to dbconn.ParamSyntax, then fills the
 * shared param field with keys built from the same prefix, so the two must be built the same way.
 * After each call the methods read dbconn.ErrMsg, and most of them then reset param to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class PHtrxDAL
    {
        /// <summary>
        /// Sets ADJ_BASIC on the BASIC wage row for one employee, period and cycle. Every row that
        /// matches the key gets the new value, and if none match nothing changes.
        /// </summary>
        public void Update_IsAdjBasic(PHtrx obj, DbConnect dbconn)
        {
            // Is_process chooses the target: true writes to tablename_temp, false writes to
            // tablename. Both names come from elsewhere in the partial class.
            string tableName = obj.Is_process ? tablename_temp : tablename;

            // Only rows with PAYCODE 'BASIC' and TRANSTYPE 'WAGES' are touched. These two literals
            // contain no "@", so the prefix rewrite below leaves them alone.
            string sql = "UPDATE " + tableName + " SET ADJ_BASIC = @ADJ_BASIC " +
                        "WHERE EMPCODE=@EMPCODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE " +
                        "AND PAYCODE='BASIC' AND TRANSTYPE='WAGES'";
            // Placeholders are written with "@" and rewritten to the connection's own prefix. The
            // dictionary keys below use the same prefix, so each key matches its placeholder after
            // the rewrite.
            sql = sql.Replace("@", dbconn.ParamSyntax);

            // Period is bound through .Value and Cycle through .Code, so both must be non-null on
            // obj or building this dictionary throws.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "ADJ_BASIC", obj.ADJ_BASIC },
                { dbconn.ParamSyntax + "EMPCODE", obj.EMPCODE },
                { dbconn.ParamSyntax + "PERIOD", obj.Period.Value },
                { dbconn.ParamSyntax + "CYCLE", obj.Cycle.Code }
            };

            // The same pattern runs in every method here. Execute inside the caller's transaction,
            // treat a non-empty trimmed ErrMsg as a failure, and rethrow.
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                // DbConnect reports a failed statement through ErrMsg. Without this check a failed
                // update would return as if it had succeeded.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception er)
            {
                throw er;
            }
            finally
            {
                // param is a field shared by every method in the class. Clearing it in finally
                // drops the values whether the call succeeded or threw.
                param = null;
            }
        }


        /// <summary>
        /// Runs the stored procedure SP_REUPDATE_EMP_STATUS_EMPSERV_TBL with the period and CPF
        /// reference taken from obj.
        /// </summary>
        public void GenerateEmployeeStatus(PHtrx obj, DbConnect dbconn)
        {
            // Unlike Update_IsAdjBasic, obj.Period is passed as is rather than through .Value.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "PERIOD", obj.Period },
                { dbconn.ParamSyntax + "CPFREFERENCE", obj.CpfReference }
            };
            try
            {
                // This call passes no dbconn.dbTrans and reads no ErrMsg afterwards, and param is
                // not reset on exit. An error is seen here only if the call itself throws.
                dbconn.ExecuteStoredProcedure("SP_REUPDATE_EMP_STATUS_EMPSERV_TBL", param);
            }
            catch (Exception er)
            {
                throw er;
            }
        }


        /// <summary>
        /// Returns one summary row of CPF and fund totals for a period and CPF reference. If no
        /// transaction row matches, the returned table has no rows.
        /// </summary>
        public DataTable CPF_Total(PHtrx obj, DbConnect dbconn)
        {
            // The batch runs in two stages. It first copies the matching P_HTRX rows, joined to
            // EMPSERV on employee and period, into a table variable. AMT_EE and AMT_ER are
            // decrypted there through Query.Decrypt when dbconn.IsEncrypt is set. Rows with
            // TRIAL_RUN 'T' are dropped, but rows with a NULL TRIAL_RUN are kept. The second stage
            // reads only from that table variable. Each count is of distinct employees holding
            // that pay code, and each total sums AMT_EE or AMT_ER with NULLs taken as 0. For
            // example, two CPF rows with AMT_EE 100 and 200 give totCPFEMPEE 300.
            string sql = @"Declare @RESULTS TABLE(
COMPANY NVARCHAR(150),EMPCODE NVARCHAR(12),PERIOD NCHAR(6),CYCLE NCHAR(1), PAYCODE NCHAR(20), AMT_EE FLOAT, AMT_ER FLOAT,
CPFREFERENCE NVARCHAR(50),TRANSTYPE NVARCHAR(8),CURR_CODE NCHAR(12),
RATE FLOAT,FREQUENCY FLOAT,TRIAL_RUN NVARCHAR(1),EMP_STATUS NCHAR(2),
CPFOWWAGE FLOAT,CPFAWWAGE FLOAT
)
INSERT INTO @RESULTS
Select  (SELECT RTRIM(LTRIM([DESC])) FROM Code WHERE Category = 'COM' AND Code = P.COMPANY) COMPANY,
        P.EMPCODE,P.PERIOD,  P.CYCLE,  P.PAYCODE, " + Query.Decrypt("P.AMT_EE", dbconn.IsEncrypt) + @" AMT_EE, " + Query.Decrypt("P.AMT_ER", dbconn.IsEncrypt) + @" AMT_ER, 
P.CPFREFERENCE, P.TRANSTYPE, P.CURR_CODE, P.RATE RATE, P.FREQUENCY, P.TRIAL_RUN,ES.EMP_STATUS,
(SELECT ISNULL(SUM(ISNULL(" + Query.Decrypt("CPFOWWAGE", dbconn.IsEncrypt) + @",0)),0) FROM YTDEMPL WHERE PERIOD=P.PERIOD ) CPFOWWAGE,
(SELECT ISNULL(SUM(ISNULL(" + Query.Decrypt("CPFAWWAGE", dbconn.IsEncrypt) + @",0)),0) FROM YTDEMPL WHERE PERIOD=P.PERIOD ) CPFAWWAGE
FROM P_HTRX P,EMPSERV ES
where P.EMPCODE=ES.EMP_NO
AND P.PERIOD=ES.PERIOD
AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
AND P.Period=@Period
AND P.CPFREFERENCE=@CPFNO
SELECT TOP 1 COMPANY,PERIOD,
    (Select count(Distinct(R1.CYCLE)) from @RESULTS R1 where R1.Period=R.Period ) ctCycle,
    (Select count(Distinct(R1.EMPCODE)) from @RESULTS R1 where R1.Period=R.Period ) ctEmp,
    (SELECT count(Distinct(R1.EMPCODE)) from @RESULTS R1 WHERE R1.PAYCODE = 'CDAC' AND R1.PERIOD=R.PERIOD) CDAC_COUNT,
    (SELECT count(Distinct(R1.EMPCODE)) from @RESULTS R1 WHERE R1.PAYCODE = 'SINDA' AND R1.PERIOD=R.PERIOD) SINDA_COUNT,
    (SELECT count(Distinct(R1.EMPCODE)) from @RESULTS R1 WHERE R1.PAYCODE = 'MOSQ' AND R1.PERIOD=R.PERIOD) MOSQ_COUNT,
    (SELECT count(Distinct(R1.EMPCODE)) from @RESULTS R1 WHERE R1.PAYCODE = 'COMC' AND R1.PERIOD=R.PERIOD) COMC_COUNT,
    (SELECT count(Distinct(R1.EMPCODE)) from @RESULTS R1 WHERE R1.PAYCODE = 'EUCF' AND R1.PERIOD=R.PERIOD) EUCF_COUNT,
    (SELECT ISNULL(SUM(ISNULL(R1.AMT_EE,0)),0) from @RESULTS R1 WHERE R1.PAYCODE = 'CPF' AND R1.PERIOD=R.PERIOD) totCPFEMPEE,
    (SELECT ISNULL(SUM(ISNULL(R1.AMT_ER,0)),0) from @RESULTS R1 WHERE R1.PAYCODE = 'CPF' AND R1.PERIOD=R.PERIOD) totCPFEMPER,
    (SELECT ISNULL(SUM(ISNULL(R1.AMT_ER,0)),0) from @RESULTS R1 WHERE R1.PAYCODE = 'FWL' AND R1.PERIOD=R.PERIOD)  totFWL,
    (SELECT ISNULL(SUM(ISNULL(R1.AMT_ER,0)),0) from @RESULTS R1 WHERE R1.PAYCODE = 'SDF' AND R1.PERIOD=R.PERIOD)  totSDF,
    (SELECT ISNULL(SUM(ISNULL(R1.AMT_EE,0)),0) from @RESULTS R1 WHERE R1.PAYCODE = 'COMC' AND R1.PERIOD=R.PERIOD)  totCOMC,
    (SELECT ISNULL(SUM(ISNULL(R1.AMT_EE,0)),0) from @RESULTS R1 WHERE R1.PAYCODE = 'SINDA' AND R1.PERIOD=R.PERIOD)  totSINDA,
    (SELECT ISNULL(SUM(ISNULL(R1.AMT_EE,0)),0) from @RESULTS R1 WHERE R1.PAYCODE = 'EUCF' AND R1.PERIOD=R.PERIOD)  totEUCF,
    (SELECT ISNULL(SUM(ISNULL(R1.AMT_EE,0)),0) from @RESULTS R1 WHERE R1.PAYCODE = 'CDAC' AND R1.PERIOD=R.PERIOD)  totCDAC,
    (SELECT ISNULL(SUM(ISNULL(R1.AMT_EE,0)),0) from @RESULTS R1 WHERE R1.PAYCODE = 'MOSQ' AND R1.PERIOD=R.PERIOD)  totMOSQ,
    CPFOWWAGE,
    CPFAWWAGE,
    (SELECT ISNULL(SUM(ISNULL(R1.AMT_ER,0)),0) + ISNULL(SUM(ISNULL(R1.AMT_EE,0)),0) from @RESULTS R1 WHERE R1.PAYCODE = 'TOTAL_CPF' AND R1.PERIOD=R.PERIOD)  totCPF,
    (SELECT ISNULL(SUM(ISNULL(R1.AMT_ER,0)),0) + ISNULL(SUM(ISNULL(R1.AMT_EE,0)),0) from @RESULTS R1 WHERE R1.PAYCODE = 'VOLCPF' AND R1.PERIOD=R.PERIOD)  totVolCPF
FROM @RESULTS R
WHERE PERIOD=@Period";
            // The rewrite applies to every "@" in the batch text, not only to the two bound
            // placeholders @Period and @CPFNO.
            sql = sql.Replace("@", dbconn.ParamSyntax);

            // The keys Period and CPFNO must match the placeholder names used in the batch
            // exactly.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "Period", obj.Period },
                { dbconn.ParamSyntax + "CPFNO", obj.CpfReference }
            };
            try
            {
                // FillTable fills dt through the ref argument within the caller's transaction. dt
                // is returned only after ErrMsg comes back empty.
                DataTable dt = new DataTable();
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                // CPFOWWAGE and CPFAWWAGE sum every YTDEMPL row of the period, not only rows of
                // this CPF reference or its employees. TOP 1 takes no ORDER BY. The aggregate
                // columns are the same on every row of the period, but COMPANY comes from
                // whichever row is read first.
                return dt;
            }
            catch (Exception er)
            {
                throw er;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Inserts one new P_HTRX row from a ModifyRecord. EMP_NO is written to the EMPCODE column.
        /// </summary>
        public void InsertModifyRecrod(ModifyRecord obj, DbConnect dbconn)
        {
            // RATE, AMT_EE, CV_AMT_EE and FAMOUNT_EE are not bound parameters. The text that
            // Query.Encrypt returns for each value's ToString() is spliced straight into the
            // statement, and dbconn.IsEncrypt is passed along with it.
            string sql = @"INSERT INTO P_HTRX (EMPCODE,PAYCODE,TRIAL_RUN,FCURR_CODE,SCURR_CODE,SPLIT_AMT,CPFREFERENCE,
 EXCHANGE_RATE,DESCR,RATE,AMT_EE,CV_AMT_EE,FAMOUNT_EE,FREQUENCY,TRANSTYPE,
 PERIOD,CYCLE,NO,BATCH_GROUP,DEPARTMENT,COSTCENTER,CATEGORY,COMPANY)
 VALUES(@EMPCODE,@PAYCODE,@TRIAL_RUN,@FCURR_CODE,@SCURR_CODE,@SPLIT_AMT,@CPFREFERENCE,
 @EXCHANGE_RATE,@DESCR, 
" + Query.Encrypt(obj.RATE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.AMT_EE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.CV_AMT_EE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.FAMOUNT_EE.ToString(), dbconn.IsEncrypt) + @",
 @FREQUENCY,@TRANSTYPE,@PERIOD,@CYCLE,@NO,@BATCH_GROUP,@DEPARTMENT,@COSTCENTER,@CATEGORY,@COMPANY) ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // DESCR is always bound to the fixed text "insert-allow-temp" here, whatever obj
            // carries. This is the only column that differs from InsertModifyRecrodRecalculate.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMPCODE", obj.EMP_NO },
                { dbconn.ParamSyntax + "PAYCODE", obj.PAYCODE },
                { dbconn.ParamSyntax + "TRIAL_RUN", obj.TRIAL_RUN },
                { dbconn.ParamSyntax + "FCURR_CODE", obj.FCURR_CODE },
                { dbconn.ParamSyntax + "SCURR_CODE", obj.SCURR_CODE },
                { dbconn.ParamSyntax + "SPLIT_AMT", obj.SPLIT_AMT },
                { dbconn.ParamSyntax + "EXCHANGE_RATE", obj.EXCHANGE_RATE },
                { dbconn.ParamSyntax + "FREQUENCY", obj.FREQUENCY },
                { dbconn.ParamSyntax + "TRANSTYPE", obj.TRANSTYPE },
                { dbconn.ParamSyntax + "PERIOD", obj.PERIOD },
                { dbconn.ParamSyntax + "CYCLE", obj.CYCLE },
                { dbconn.ParamSyntax + "NO", obj.NO },
                { dbconn.ParamSyntax + "BATCH_GROUP", obj.BATCH_GROUP },
                { dbconn.ParamSyntax + "CPFREFERENCE", obj.CPFREFERENCE },
                { dbconn.ParamSyntax + "DEPARTMENT", obj.DEPARTMENT },
                { dbconn.ParamSyntax + "COSTCENTER", obj.COSTCENTER },
                { dbconn.ParamSyntax + "CATEGORY", obj.CATEGORY },
                { dbconn.ParamSyntax + "COMPANY", obj.COMPANY },
                { dbconn.ParamSyntax + "DESCR", "insert-allow-temp" },
            };

            // A failed insert surfaces either as an exception from ExecuteNonQuery or as a
            // non-empty ErrMsg. Both leave the method by a throw.
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception er)
            {
                throw er;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Inserts the same columns as InsertModifyRecrod except DESCR, which is left out of the
        /// column list.
        /// </summary>
        public void InsertModifyRecrodRecalculate(ModifyRecord obj, DbConnect dbconn)
        {
            // The four amounts are spliced in through Query.Encrypt, as in InsertModifyRecrod. The
            // other values are bound through placeholders.
            string sql = @"INSERT INTO P_HTRX (EMPCODE,PAYCODE,TRIAL_RUN,FCURR_CODE,SCURR_CODE,SPLIT_AMT,
 EXCHANGE_RATE,RATE,AMT_EE,CV_AMT_EE,FAMOUNT_EE,FREQUENCY,TRANSTYPE,
 PERIOD,CYCLE,NO,DEPARTMENT,COSTCENTER,CATEGORY,COMPANY,BATCH_GROUP,CPFREFERENCE)
 VALUES(@EMPCODE,@PAYCODE,@TRIAL_RUN,@FCURR_CODE,@SCURR_CODE,@SPLIT_AMT,
 @EXCHANGE_RATE, 
" + Query.Encrypt(obj.RATE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.AMT_EE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.CV_AMT_EE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.FAMOUNT_EE.ToString(), dbconn.IsEncrypt) + @",
 @FREQUENCY,@TRANSTYPE,@PERIOD,@CYCLE,@NO,@DEPARTMENT,@COSTCENTER,@CATEGORY,@COMPANY,@BATCH_GROUP,@CPFREFERENCE) ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMPCODE", obj.EMP_NO },
                { dbconn.ParamSyntax + "PAYCODE", obj.PAYCODE },
                { dbconn.ParamSyntax + "TRIAL_RUN", obj.TRIAL_RUN },
                { dbconn.ParamSyntax + "FCURR_CODE", obj.FCURR_CODE },
                { dbconn.ParamSyntax + "SCURR_CODE", obj.SCURR_CODE },
                { dbconn.ParamSyntax + "SPLIT_AMT", obj.SPLIT_AMT },
                { dbconn.ParamSyntax + "EXCHANGE_RATE", obj.EXCHANGE_RATE },
                { dbconn.ParamSyntax + "FREQUENCY", obj.FREQUENCY },
                { dbconn.ParamSyntax + "TRANSTYPE", obj.TRANSTYPE },
                { dbconn.ParamSyntax + "PERIOD", obj.PERIOD },
                { dbconn.ParamSyntax + "CYCLE", obj.CYCLE },
                { dbconn.ParamSyntax + "NO", obj.NO },
                { dbconn.ParamSyntax + "DEPARTMENT", obj.DEPARTMENT },
                { dbconn.ParamSyntax + "COSTCENTER", obj.COSTCENTER },
                { dbconn.ParamSyntax + "CATEGORY", obj.CATEGORY },
                { dbconn.ParamSyntax + "COMPANY", obj.COMPANY },
                { dbconn.ParamSyntax + "CPFREFERENCE", obj.CPFREFERENCE },
                { dbconn.ParamSyntax + "BATCH_GROUP", obj.BATCH_GROUP }
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception er)
            {
                throw er;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Overwrites one P_HTRX row found by its ID. The pay code, trial flag, currencies, amounts
        /// and department fields are all replaced from obj. EMPCODE, PERIOD and CYCLE stay
        /// unchanged.
        /// </summary>
        public void UpdateModifyRecord(ModifyRecord obj, DbConnect dbconn)
        {
            // The four amount columns take the Query.Encrypt text directly, so their values never
            // pass through the param dictionary.
            string sql = @"UPDATE P_HTRX SET 
 PAYCODE=@PAYCODE,
 TRIAL_RUN=@TRIAL_RUN,
 FCURR_CODE = @FCURR_CODE,
 SCURR_CODE = @SCURR_CODE,
 SPLIT_AMT = @SPLIT_AMT,
 EXCHANGE_RATE = @EXCHANGE_RATE,
 FREQUENCY = @FREQUENCY,
 CPFREFERENCE = @CPFREFERENCE,
 RATE = " + Query.Encrypt(obj.RATE.ToString(), dbconn.IsEncrypt) + @",
 AMT_EE =" + Query.Encrypt(obj.AMT_EE.ToString(), dbconn.IsEncrypt) + @",
 CV_AMT_EE =" + Query.Encrypt(obj.CV_AMT_EE.ToString(), dbconn.IsEncrypt) + @",
 FAMOUNT_EE =" + Query.Encrypt(obj.FAMOUNT_EE.ToString(), dbconn.IsEncrypt) + @",
 COMPANY = @COMPANY,
 DEPARTMENT = @DEPARTMENT,
 COSTCENTER = @COSTCENTER,
 CATEGORY = @CATEGORY
 WHERE ID = @ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // ID is bound only in the WHERE clause. If no row has that ID, nothing changes and no
            // error is raised.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "PAYCODE", obj.PAYCODE },
                { dbconn.ParamSyntax + "TRIAL_RUN", obj.TRIAL_RUN },
                { dbconn.ParamSyntax + "FCURR_CODE", obj.FCURR_CODE },
                { dbconn.ParamSyntax + "SCURR_CODE", obj.SCURR_CODE },
                { dbconn.ParamSyntax + "SPLIT_AMT", obj.SPLIT_AMT },
                { dbconn.ParamSyntax + "EXCHANGE_RATE", obj.EXCHANGE_RATE },
                { dbconn.ParamSyntax + "FREQUENCY", obj.FREQUENCY },
                { dbconn.ParamSyntax + "ID", obj.ID },
                { dbconn.ParamSyntax + "CPFREFERENCE", obj.CPFREFERENCE },
                { dbconn.ParamSyntax + "DEPARTMENT", obj.DEPARTMENT },
                { dbconn.ParamSyntax + "COSTCENTER", obj.COSTCENTER },
                { dbconn.ParamSyntax + "CATEGORY", obj.CATEGORY },
                { dbconn.ParamSyntax + "COMPANY", obj.COMPANY }
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception er)
            {
                throw er;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Updates rows found by employee, period, pay code and cycle instead of by ID. If several
        /// rows share that key, all of them are overwritten.
        /// </summary>
        public void UpdateModifyRecordByKey(ModifyRecord obj, DbConnect dbconn)
        {
            // Under SQL comparison rules, TRIAL_RUN <> 'T' is not true for a NULL TRIAL_RUN, so
            // such rows are skipped here, unlike in CPF_Total. PAYCODE appears in both SET and
            // WHERE with the same bound value, so it never changes on a matched row. COMPANY,
            // DEPARTMENT, COSTCENTER and CATEGORY are left as they are.
            string sql = @"UPDATE P_HTRX SET 
 PAYCODE=@PAYCODE,
 TRIAL_RUN=@TRIAL_RUN,
 FCURR_CODE = @FCURR_CODE,
 SCURR_CODE = @SCURR_CODE,
 SPLIT_AMT = @SPLIT_AMT,
 EXCHANGE_RATE = @EXCHANGE_RATE,
 FREQUENCY = @FREQUENCY,
 CPFREFERENCE = @CPFREFERENCE,
 RATE = " + Query.Encrypt(obj.RATE.ToString(), dbconn.IsEncrypt) + @",
 AMT_EE =" + Query.Encrypt(obj.AMT_EE.ToString(), dbconn.IsEncrypt) + @",
 CV_AMT_EE =" + Query.Encrypt(obj.CV_AMT_EE.ToString(), dbconn.IsEncrypt) + @",
 FAMOUNT_EE =" + Query.Encrypt(obj.FAMOUNT_EE.ToString(), dbconn.IsEncrypt) + @"
 WHERE EMPCODE = @EMPCODE AND PERIOD=@PERIOD AND PAYCODE=@PAYCODE AND CYCLE=@CYCLE AND TRIAL_RUN <> 'T'";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "PAYCODE", obj.PAYCODE },
                { dbconn.ParamSyntax + "TRIAL_RUN", obj.TRIAL_RUN },
                { dbconn.ParamSyntax + "FCURR_CODE", obj.FCURR_CODE },
                { dbconn.ParamSyntax + "SCURR_CODE", obj.SCURR_CODE },
                { dbconn.ParamSyntax + "SPLIT_AMT", obj.SPLIT_AMT },
                { dbconn.ParamSyntax + "EXCHANGE_RATE", obj.EXCHANGE_RATE },
                { dbconn.ParamSyntax + "FREQUENCY", obj.FREQUENCY },
                { dbconn.ParamSyntax + "EMPCODE", obj.EMP_NO },
                { dbconn.ParamSyntax + "PERIOD", obj.PERIOD },
                { dbconn.ParamSyntax + "CYCLE", obj.CYCLE },
                { dbconn.ParamSyntax + "CPFREFERENCE", obj.CPFREFERENCE }
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception er)
            {
                throw er;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Inserts a P_HTRX row that carries CURR_CODE, OT_TYPE and DESCR from obj, along with the
        /// department, cost centre, category, company and CPF reference fields.
        /// </summary>
        public void InsertNpl_OT_RD_SFRecalCulate(ModifyRecord obj, DbConnect dbconn)
        {
            // Only RATE and AMT_EE are spliced in through Query.Encrypt. CV_AMT_EE and FAMOUNT_EE
            // are not in the column list, so the database decides their values.
            string sql = @"INSERT INTO P_HTRX (EMPCODE,PAYCODE,TRIAL_RUN,FCURR_CODE,SCURR_CODE,CURR_CODE,TRANSTYPE,
 EXCHANGE_RATE,RATE,AMT_EE,FREQUENCY,
 PERIOD,CYCLE,NO,OT_TYPE,DESCR,DEPARTMENT,COSTCENTER,CATEGORY,COMPANY,BATCH_GROUP,CPFREFERENCE)
 VALUES(@EMPCODE,@PAYCODE,@TRIAL_RUN,@FCURR_CODE,@SCURR_CODE,@CURR_CODE,@TRANSTYPE,
 @EXCHANGE_RATE, 
" + Query.Encrypt(obj.RATE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.AMT_EE.ToString(), dbconn.IsEncrypt) + @",
 @FREQUENCY,@PERIOD,@CYCLE,@NO,@OT_TYPE,@DESCR,@DEPARTMENT,@COSTCENTER,@CATEGORY,@COMPANY,@BATCH_GROUP,@CPFREFERENCE) ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMPCODE", obj.EMP_NO },
                { dbconn.ParamSyntax + "PAYCODE", obj.PAYCODE },
                { dbconn.ParamSyntax + "TRIAL_RUN", obj.TRIAL_RUN },
                { dbconn.ParamSyntax + "FCURR_CODE", obj.FCURR_CODE },
                { dbconn.ParamSyntax + "SCURR_CODE", obj.SCURR_CODE },
                { dbconn.ParamSyntax + "CURR_CODE", obj.CURR_CODE },
                { dbconn.ParamSyntax + "SPLIT_AMT", obj.SPLIT_AMT },
                { dbconn.ParamSyntax + "EXCHANGE_RATE", obj.EXCHANGE_RATE },
                { dbconn.ParamSyntax + "FREQUENCY", obj.FREQUENCY },
                { dbconn.ParamSyntax + "PERIOD", obj.PERIOD },
                { dbconn.ParamSyntax + "CYCLE", obj.CYCLE },
                { dbconn.ParamSyntax + "NO", obj.NO },
                { dbconn.ParamSyntax + "OT_TYPE", obj.OT_TYPE },
                { dbconn.ParamSyntax + "DESCR", obj.DESCR },
                { dbconn.ParamSyntax + "TRANSTYPE", obj.TRANSTYPE },
                { dbconn.ParamSyntax + "DEPARTMENT", obj.DEPARTMENT },
                { dbconn.ParamSyntax + "COSTCENTER", obj.COSTCENTER },
                { dbconn.ParamSyntax + "CATEGORY", obj.CATEGORY },
                { dbconn.ParamSyntax + "COMPANY", obj.COMPANY },
                { dbconn.ParamSyntax + "CPFREFERENCE", obj.CPFREFERENCE },
                { dbconn.ParamSyntax + "BATCH_GROUP", obj.BATCH_GROUP }
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception er)
            {
                throw er;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Same insert as InsertNpl_OT_RD_SFRecalCulate, but it leaves out the DEPARTMENT,
        /// COSTCENTER, CATEGORY, COMPANY and CPFREFERENCE columns.
        /// </summary>
        public void InsertNpl_OT_RD_SF(ModifyRecord obj, DbConnect dbconn)
        {
            // RATE and AMT_EE go in as Query.Encrypt text. The rest of the values are bound
            // through the placeholders listed in VALUES.
            string sql = @"INSERT INTO P_HTRX (EMPCODE,PAYCODE,TRIAL_RUN,FCURR_CODE,SCURR_CODE,CURR_CODE,TRANSTYPE,
 EXCHANGE_RATE,RATE,AMT_EE,FREQUENCY,
 PERIOD,CYCLE,NO,OT_TYPE,DESCR,BATCH_GROUP)
 VALUES(@EMPCODE,@PAYCODE,@TRIAL_RUN,@FCURR_CODE,@SCURR_CODE,@CURR_CODE,@TRANSTYPE,
 @EXCHANGE_RATE, 
" + Query.Encrypt(obj.RATE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.AMT_EE.ToString(), dbconn.IsEncrypt) + @",
 @FREQUENCY,@PERIOD,@CYCLE,@NO,@OT_TYPE,@DESCR,@BATCH_GROUP) ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // Each placeholder in the VALUES list needs a key here with the same name after the
            // prefix. A placeholder without a matching key would reach the database unbound.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMPCODE", obj.EMP_NO },
                { dbconn.ParamSyntax + "PAYCODE", obj.PAYCODE },
                { dbconn.ParamSyntax + "TRIAL_RUN", obj.TRIAL_RUN },
                { dbconn.ParamSyntax + "FCURR_CODE", obj.FCURR_CODE },
                { dbconn.ParamSyntax + "SCURR_CODE", obj.SCURR_CODE },
                { dbconn.ParamSyntax + "CURR_CODE", obj.CURR_CODE },
                { dbconn.ParamSyntax + "SPLIT_AMT", obj.SPLIT_AMT },
                { dbconn.ParamSyntax + "EXCHANGE_RATE", obj.EXCHANGE_RATE },
                { dbconn.ParamSyntax + "FREQUENCY", obj.FREQUENCY },
                { dbconn.ParamSyntax + "PERIOD", obj.PERIOD },
                { dbconn.ParamSyntax + "CYCLE", obj.CYCLE },
                { dbconn.ParamSyntax + "NO", obj.NO },
                { dbconn.ParamSyntax + "OT_TYPE", obj.OT_TYPE },
                { dbconn.ParamSyntax + "DESCR", obj.DESCR },
                { dbconn.ParamSyntax + "TRANSTYPE", obj.TRANSTYPE },
                { dbconn.ParamSyntax + "BATCH_GROUP", obj.BATCH_GROUP }
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception er)
            {
                throw er;
            }
            finally
            {
                param = null;
            }
        }
    }
}
