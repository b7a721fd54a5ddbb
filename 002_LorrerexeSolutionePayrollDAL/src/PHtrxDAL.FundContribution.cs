/*
 * Reads and writes payroll transaction rows in the P_HTRX table, keyed either by row ID or by
 * employee, period, pay code and cycle. Each method writes its SQL with '@' placeholders, swaps
 * every '@' for dbconn.ParamSyntax, and fills the class's shared param field with keys built the
 * same way. It then runs the statement on dbconn.dbTrans, throws if dbconn.ErrMsg is left
 * non-blank, and clears param in finally. Amount columns are not parameters: written amounts are
 * spliced into the SQL text through Query.Encrypt, and read amounts are wrapped in Query.Decrypt,
 * both driven by dbconn.IsEncrypt.
 */
#region Using Directives
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
#endregion

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class PHtrxDAL
    {
        #region DML
        /// <summary>
        /// Updates one P_HTRX row by its ID, setting the trial-run flag, frequency and currency
        /// codes plus the employee amount; the employer and converted amounts are left as they
        /// were.
        /// </summary>
        public void UpdateNpl_OT_RD_SF(ModifyRecord obj, DbConnect dbconn)
        {
            #region SQL STATEMENT
            // AMT_EE is placed into the statement as literal text from Query.Encrypt rather than
            // as a parameter, so it has no entry in the dictionary below.
            string SQL = @"UPDATE P_HTRX SET 
 TRIAL_RUN=@TRIAL_RUN,
 FREQUENCY = @FREQUENCY,
 SCURR_CODE = @SCURR_CODE,
 FCURR_CODE = @FCURR_CODE,
 CURR_CODE = @CURR_CODE,
 AMT_EE =" + Query.Encrypt(obj.AMT_EE.ToString(), dbconn.IsEncrypt) + @"
 WHERE ID = @ID";
            #endregion
            #region SQL PARAM
            // Placeholders and dictionary keys must change together: if ParamSyntax were ":",
            // "@ID" becomes ":ID" and the key is ":ID". Running this before any '@' is added keeps
            // that pairing.
            SQL = SQL.Replace("@", dbconn.ParamSyntax);
            // param is an instance field, so every method in this class reuses it, and calls on
            // one instance share it until finally sets it back to null.
            param = new System.Collections.Generic.Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "TRIAL_RUN", obj.TRIAL_RUN},
                {dbconn.ParamSyntax + "FREQUENCY", obj.FREQUENCY},
                {dbconn.ParamSyntax + "SCURR_CODE", obj.SCURR_CODE},
                {dbconn.ParamSyntax + "FCURR_CODE", obj.FCURR_CODE},
                {dbconn.ParamSyntax + "CURR_CODE", obj.CURR_CODE},
                {dbconn.ParamSyntax + "ID", obj.ID},
            };
            #endregion
            try
            {
                // The statement joins the connection's current transaction, so committing or
                // rolling back is left to whoever owns dbconn.
                dbconn.ExecuteNonQuery(SQL, dbconn.dbTrans, param);
                // dbconn.ErrMsg reports failures from ExecuteNonQuery, so an error left there
                // becomes an exception here. Trim means a message of only spaces counts as no
                // error.
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                // Runs on success and on failure alike, so param never keeps this call's values.
                param = null;
            }
        }
        /// <summary>
        /// Same update as UpdateNpl_OT_RD_SF, but it finds rows by employee, period, pay code and
        /// cycle, so it can change several rows or none.
        /// </summary>
        public void UpdateNpl_OT_RD_SFByKey(ModifyRecord obj, DbConnect dbconn)
        {
            #region SQL STATEMENT
            // TRIAL_RUN <> 'T' leaves trial rows untouched. It also skips rows whose TRIAL_RUN is
            // NULL, because NULL <> 'T' is not true in SQL.
            string SQL = @"UPDATE P_HTRX SET 
 TRIAL_RUN=@TRIAL_RUN,
 FREQUENCY = @FREQUENCY,
 SCURR_CODE = @SCURR_CODE,
 FCURR_CODE = @FCURR_CODE,
 CURR_CODE = @CURR_CODE,
 AMT_EE =" + Query.Encrypt(obj.AMT_EE.ToString(), dbconn.IsEncrypt) + @"
 WHERE EMPCODE = @EMPCODE AND PERIOD=@PERIOD AND PAYCODE=@PAYCODE AND CYCLE=@CYCLE AND TRIAL_RUN <> 'T'";
            #endregion
            #region SQL PARAM
            SQL = SQL.Replace("@", dbconn.ParamSyntax);
            param = new System.Collections.Generic.Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "TRIAL_RUN", obj.TRIAL_RUN},
                {dbconn.ParamSyntax + "FREQUENCY", obj.FREQUENCY},
                {dbconn.ParamSyntax + "SCURR_CODE", obj.SCURR_CODE},
                {dbconn.ParamSyntax + "FCURR_CODE", obj.FCURR_CODE},
                {dbconn.ParamSyntax + "CURR_CODE", obj.CURR_CODE},
                {dbconn.ParamSyntax + "EMPCODE", obj.EMP_NO},
                {dbconn.ParamSyntax + "PERIOD", obj.PERIOD},
                {dbconn.ParamSyntax + "PAYCODE", obj.PAYCODE},
                {dbconn.ParamSyntax + "CYCLE", obj.CYCLE},
            };
            #endregion
            try
            {
                dbconn.ExecuteNonQuery(SQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Adds a contribution row with employee and employer amounts in source, foreign and
        /// converted forms. The row number is fixed at 0, and CURR_CODE is not written.
        /// </summary>
        public void InsertFundContribution(ModifyRecord obj, DbConnect dbconn)
        {
            #region SQL STATEMENT
            // The six amount literals come in the same order as AMT_EE through CV_AMT_ER in the
            // column list, so reordering either list without the other stores amounts in the wrong
            // columns.
            string SQL = @" INSERT INTO P_HTRX
 (PERIOD,CYCLE, EMPCODE, NO,PAYCODE,DEPARTMENT,COSTCENTER,CATEGORY,COMPANY,TRANSTYPE,
 AMT_EE,AMT_ER,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER,FCURR_CODE,
 SCURR_CODE,EXCHANGE_RATE,BATCH_GROUP,TRIAL_RUN,CPFREFERENCE)
 VALUES (@PERIOD,@CYCLE,@EMPCODE,@NO,@PAYCODE,@DEPARTMENT,@COSTCENTER,@CATEGORY,@COMPANY,@TRANSTYPE,
" + Query.Encrypt(obj.AMT_EE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.AMT_ER.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.FAMOUNT_EE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.FAMOUNT_ER.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.CV_AMT_EE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.CV_AMT_ER.ToString(), dbconn.IsEncrypt) + @",
 @FCURR_CODE,@SCURR_CODE,@EXCHANGE_RATE,@BATCH_GROUP,@TRIAL_RUN,@CPFREFERENCE)";
            #endregion
            #region SQL PARAM
            SQL = SQL.Replace("@", dbconn.ParamSyntax);
            // NO is bound to the constant 0, not to obj.NO as in InsertPhTrxAll.
            param = new System.Collections.Generic.Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", obj.PERIOD},
                {dbconn.ParamSyntax + "CYCLE", obj.CYCLE},
                {dbconn.ParamSyntax + "EMPCODE", obj.EMP_NO},
                {dbconn.ParamSyntax + "PAYCODE", obj.PAYCODE},
                {dbconn.ParamSyntax + "DEPARTMENT", obj.DEPARTMENT},
                {dbconn.ParamSyntax + "COSTCENTER", obj.COSTCENTER},
                {dbconn.ParamSyntax + "CATEGORY", obj.CATEGORY},
                {dbconn.ParamSyntax + "COMPANY", obj.COMPANY},
                {dbconn.ParamSyntax + "TRANSTYPE", obj.TRANSTYPE},
                {dbconn.ParamSyntax + "NO", 0},
                {dbconn.ParamSyntax + "FCURR_CODE", obj.FCURR_CODE},
                {dbconn.ParamSyntax + "SCURR_CODE", obj.SCURR_CODE},
                {dbconn.ParamSyntax + "EXCHANGE_RATE", obj.EXCHANGE_RATE},
                {dbconn.ParamSyntax + "BATCH_GROUP", obj.BATCH_GROUP},
                {dbconn.ParamSyntax + "TRIAL_RUN", obj.TRIAL_RUN},
                {dbconn.ParamSyntax + "CPFREFERENCE", obj.CPFREFERENCE},
            };
            #endregion
            try
            {
                dbconn.ExecuteNonQuery(SQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Rewrites only the six contribution amounts of the row with this ID; codes, currencies
        /// and the trial flag stay the same. Unlike the insert, the SET list order does not have to
        /// match anything.
        /// </summary>
        public void UpdateFundContribution(ModifyRecord obj, DbConnect dbconn)
        {
            #region SQL STATEMENT
            // Each SET value is an encrypted literal, so ID is the only parameter this statement
            // needs.
            string SQL = @"UPDATE P_HTRX SET 
 AMT_EE = " + Query.Encrypt(obj.AMT_EE.ToString(), dbconn.IsEncrypt) + @",
 AMT_ER = " + Query.Encrypt(obj.AMT_ER.ToString(), dbconn.IsEncrypt) + @",
 FAMOUNT_EE = " + Query.Encrypt(obj.FAMOUNT_EE.ToString(), dbconn.IsEncrypt) + @",
 CV_AMT_EE = " + Query.Encrypt(obj.CV_AMT_EE.ToString(), dbconn.IsEncrypt) + @",
 FAMOUNT_ER = " + Query.Encrypt(obj.FAMOUNT_ER.ToString(), dbconn.IsEncrypt) + @",
 CV_AMT_ER = " + Query.Encrypt(obj.CV_AMT_ER.ToString(), dbconn.IsEncrypt) + @"
 WHERE ID = @ID";
            #endregion
            #region SQL PARAM
            SQL = SQL.Replace("@", dbconn.ParamSyntax);
            param = new System.Collections.Generic.Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "ID", obj.ID},
                
            };
            #endregion
            try
            {
                dbconn.ExecuteNonQuery(SQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Removes the single row with this ID, whether or not it is a trial row; if no row has
        /// that ID, nothing is deleted.
        /// </summary>
        public void DeleteFundContribution(ModifyRecord obj, DbConnect dbconn)
        {
            #region SQL STATEMENT
            string SQL = @"DELETE FROM P_HTRX
 WHERE ID = @ID";
            #endregion
            #region SQL PARAM
            SQL = SQL.Replace("@", dbconn.ParamSyntax);
            param = new System.Collections.Generic.Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "ID", obj.ID},
                
            };
            #endregion
            try
            {
                dbconn.ExecuteNonQuery(SQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Copies a full P_HTRX row from a ModifyRecord, including overtime, rate, organisation and
        /// adjustment fields. It is the write counterpart of GetPHtrxAll, whose column set it
        /// mirrors.
        /// </summary>
        public void InsertPhTrxAll(ModifyRecord obj, DbConnect dbconn)
        {
            #region SQL STATEMENT
            // Every name is bracketed, so reserved words such as NO and DAY can be used as column
            // names. The ten encrypted literals must match AMT_EE through CV_AMT_ER, in order.
            string SQL = @"INSERT INTO P_HTRX
 ([PERIOD],[CYCLE],[EMPCODE],[NO],[PAYCODE],[DEPARTMENT],[COSTCENTER],[CATEGORY],[COMPANY],[TRANSTYPE]
 ,[CPFREFERENCE],[CPFTYPE],[CURR_CODE],[FREQUENCY],[OT_TYPE],[DESCR],[DAY],[HOUR]
 ,[SCURR_CODE],[FCURR_CODE],[EXCHANGE_RATE],[BASE_EXCHANGE_RATE],[FACTOR],[BATCH_GROUP],[TRIAL_RUN],[SPLIT_AMT]
 ,[AMT_EE],[AMT_ER],[RATE],[HOURLYRATE],[DAILYRATE],[DAILYAMT],[FAMOUNT_EE],[FAMOUNT_ER],[CV_AMT_EE],[CV_AMT_ER]
 ,[SECTION],[DIVISION],[CLASSIFICATION_CODE],[ADJ_BASIC])
 VALUES(@PERIOD,@CYCLE,@EMPCODE,@NO,@PAYCODE,@DEPARTMENT,@COSTCENTER,@CATEGORY,@COMPANY,@TRANSTYPE,
 @CPFREFERENCE,@CPFTYPE,@CURR_CODE,@FREQUENCY,@OT_TYPE,@DESCR,@DAY,@HOUR,
 @SCURR_CODE,@FCURR_CODE,@EXCHANGE_RATE,@BASE_EXCHANGE_RATE,@FACTOR,@BATCH_GROUP,@TRIAL_RUN,@SPLIT_AMT,
" + Query.Encrypt(obj.AMT_EE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.AMT_ER.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.RATE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.HOURLYRATE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.DAILYRATE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.DAILYAMT.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.FAMOUNT_EE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.FAMOUNT_ER.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.CV_AMT_EE.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(obj.CV_AMT_ER.ToString(), dbconn.IsEncrypt) + @",
 @SECTION,@DIVISION,@CLASSIFICATION_CODE,@ADJ_BASIC)";
            #endregion
            #region SQL PARAM
            // The dictionary lists the parameters in a different order from the VALUES clause;
            // that works only because the keys are matched by name.
            SQL = SQL.Replace("@", dbconn.ParamSyntax);
            param = new System.Collections.Generic.Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMPCODE", obj.EMP_NO},
                {dbconn.ParamSyntax + "PERIOD", obj.PERIOD},
                {dbconn.ParamSyntax + "CYCLE", obj.CYCLE},
                {dbconn.ParamSyntax + "NO", obj.NO},
                {dbconn.ParamSyntax + "PAYCODE", obj.PAYCODE},
                {dbconn.ParamSyntax + "DEPARTMENT", obj.DEPARTMENT},
                {dbconn.ParamSyntax + "COSTCENTER", obj.COSTCENTER},
                {dbconn.ParamSyntax + "CATEGORY", obj.CATEGORY},
                {dbconn.ParamSyntax + "COMPANY", obj.COMPANY},
                {dbconn.ParamSyntax + "TRANSTYPE", obj.TRANSTYPE},
                {dbconn.ParamSyntax + "CPFREFERENCE", obj.CPFREFERENCE},
                {dbconn.ParamSyntax + "CPFTYPE", obj.CPFTYPE},
                {dbconn.ParamSyntax + "CURR_CODE", obj.CURR_CODE},
                {dbconn.ParamSyntax + "FREQUENCY", obj.FREQUENCY},
                {dbconn.ParamSyntax + "OT_TYPE", obj.OT_TYPE},
                {dbconn.ParamSyntax + "DESCR", obj.DESCR},
                {dbconn.ParamSyntax + "DAY", obj.DAY},
                {dbconn.ParamSyntax + "HOUR", obj.HOUR},
                {dbconn.ParamSyntax + "SCURR_CODE", obj.SCURR_CODE},
                {dbconn.ParamSyntax + "FCURR_CODE", obj.FCURR_CODE},
                {dbconn.ParamSyntax + "EXCHANGE_RATE", obj.EXCHANGE_RATE},
                {dbconn.ParamSyntax + "BASE_EXCHANGE_RATE", obj.BASE_EXCHANGE_RATE},
                {dbconn.ParamSyntax + "FACTOR", obj.FACTOR},
                {dbconn.ParamSyntax + "BATCH_GROUP", obj.BATCH_GROUP},
                {dbconn.ParamSyntax + "TRIAL_RUN", obj.TRIAL_RUN},
                {dbconn.ParamSyntax + "SPLIT_AMT", obj.SPLIT_AMT},
                {dbconn.ParamSyntax + "SECTION", obj.SECTION},
                {dbconn.ParamSyntax + "DIVISION", obj.DIVISION},
                {dbconn.ParamSyntax + "CLASSIFICATION_CODE", obj.CLASSIFICATION_CODE},
                {dbconn.ParamSyntax + "ADJ_BASIC", obj.ADJ_BASIC},
            };
            #endregion
            try
            {
                dbconn.ExecuteNonQuery(SQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

        #region DQL
        /// <summary>
        /// Returns every P_HTRX row for one employee, period and cycle, trial and non-trial alike,
        /// with the stored amounts decrypted into columns of the same names.
        /// </summary>
        public System.Data.DataTable GetPHtrxAll(EmployeeQueryItem obj, DbConnect dbconn)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // EMPCODE is returned as EMP_NO, the name the insert methods read the employee code
            // from. Each Decrypt expression is given an alias, so the result columns keep their
            // plain names.
            string SQL = @"SELECT [PERIOD],[CYCLE],[EMPCODE]EMP_NO,[NO],[PAYCODE],[DEPARTMENT],[COSTCENTER],[CATEGORY],[COMPANY],[TRANSTYPE]
 ,[CPFREFERENCE],[CPFTYPE],[CURR_CODE],[FREQUENCY],[OT_TYPE],[DESCR],[DAY],[HOUR]
 ,[SCURR_CODE],[FCURR_CODE],[EXCHANGE_RATE],[BASE_EXCHANGE_RATE],[FACTOR],[BATCH_GROUP],[TRIAL_RUN],[SPLIT_AMT]
 ,[SECTION],[DIVISION],[CLASSIFICATION_CODE],[ADJ_BASIC],
 " + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @" AMT_EE, 
 " + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @" AMT_ER,
 " + Query.Decrypt("RATE", dbconn.IsEncrypt) + @" RATE, 
 " + Query.Decrypt("HOURLYRATE", dbconn.IsEncrypt) + @" HOURLYRATE,
 " + Query.Decrypt("DAILYRATE", dbconn.IsEncrypt) + @" DAILYRATE,
 " + Query.Decrypt("DAILYAMT", dbconn.IsEncrypt) + @" DAILYAMT,
 " + Query.Decrypt("FAMOUNT_EE", dbconn.IsEncrypt) + @" FAMOUNT_EE,
 " + Query.Decrypt("FAMOUNT_ER", dbconn.IsEncrypt) + @" FAMOUNT_ER,
 " + Query.Decrypt("CV_AMT_EE", dbconn.IsEncrypt) + @" CV_AMT_EE,
 " + Query.Decrypt("CV_AMT_ER", dbconn.IsEncrypt) + @" CV_AMT_ER
  FROM P_HTRX WHERE EMPCODE = @EMPCODE AND PERIOD = @PERIOD AND CYCLE = @CYCLE";
            #region SQL PARAM
            // A missing or shorter Period throws in the Substring below before any query runs, so
            // Period must have at least four characters.
            SQL = SQL.Replace("@", dbconn.ParamSyntax);
            param = new System.Collections.Generic.Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", obj.Period},
                {dbconn.ParamSyntax + "CYCLE", obj.Cycle},
                {dbconn.ParamSyntax + "YEAR", obj.Period.Substring(0, 4)},
                {dbconn.ParamSyntax + "EMPCODE", obj.EmpNo}

            };
            #endregion
            try
            {
                // FillTable loads the rows into dt, which is returned, or is empty when no row
                // matches.
                dbconn.FillTable(SQL, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Loads one employee's pay lines for a period and cycle, each with its allowance settings
        /// and decrypted amounts. Country and TrialRun change what the SQL selects and filters.
        /// </summary>
        public System.Data.DataTable GetP_HtrxDataByEmpNoAndPeriodAndCycle(EmployeeQueryItem obj, DbConnect dbconn)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // The LEFT JOIN keeps pay lines that have no ALLOWNCE row for that year, and their
            // allowance columns come back NULL. An empty IS_SOCSO, or IS_EIS for Malaysia, is
            // reported as 'F'.
            string SQL = @"SELECT P_HTRX.PAYCODE,P_HTRX.ID,TRANSTYPE, 
 [DESC] AS ALLOW_DESC,IS_TAX,CASE WHEN ISNULL(IS_SOCSO,'') = '' THEN 'F' ELSE IS_SOCSO END IS_SOCSO, " + (obj.Country == "MALAYSIA" ? @"
 CASE WHEN ISNULL(IS_EIS,'') = '' THEN 'F' ELSE IS_EIS END IS_EIS," : "") + @"
 IS_FUND,FCURR_CODE,SCURR_CODE,SPLIT_AMT,EXCHANGE_RATE,IS_FORMULA,IS_PRORATE,
 " + Query.Decrypt("P_HTRX.RATE", dbconn.IsEncrypt) + @" RATE, 
 " + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @" AMT_EE, 
 " + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @" AMT_ER,
 " + Query.Decrypt("CV_AMT_EE", dbconn.IsEncrypt) + @" CV_AMT_EE,
 " + Query.Decrypt("CV_AMT_ER", dbconn.IsEncrypt) + @" CV_AMT_ER,
 " + Query.Decrypt("FAMOUNT_EE", dbconn.IsEncrypt) + @" FAMOUNT_EE,
 " + Query.Decrypt("FAMOUNT_ER", dbconn.IsEncrypt) + @" FAMOUNT_ER,
 " + Query.Decrypt("DAILYRATE", dbconn.IsEncrypt) + @" DAILYRATE,
 " + Query.Decrypt("HOURLYRATE", dbconn.IsEncrypt) + @" HOURLYRATE,
 FREQUENCY, CPFREFERENCE,ADJ_BASIC,[NO],OT_TYPE,[DESCR],IS_NPITEM,FACTOR_UNIT,IS_DEDUCTION FROM P_HTRX LEFT JOIN ALLOWNCE
 ON ALLOW_CODE = P_HTRX.PAYCODE AND [YEAR] =@YEAR ";
            // These filters go after the ON clause, so they narrow P_HTRX rows and not the
            // allowance match.
            SQL += @"
 WHERE EMPCODE = @EMPCODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE";
            // Any TrialRun other than "T", including null, selects the non-trial rows. NULL
            // TRIAL_RUN must be named outright, because TRIAL_RUN<>'T' alone drops NULLs.
            if (obj.TrialRun != "T")
            {
                SQL += @"
 AND(TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)";
            }
            // This and the check above cover opposite cases, so exactly one trial filter is added.
            if (obj.TrialRun == "T")
            {
                SQL += @"
 AND TRIAL_RUN='T' ";
            }
            // Replaces IS_TAX as text throughout the SQL. It depends on IS_TAX appearing only in
            // the SELECT list, where it becomes the IS_PCB value under the IS_TAX alias.
            if (obj.Country == "MALAYSIA")
            {
                SQL = SQL.Replace("IS_TAX", "CASE WHEN ISNULL(IS_PCB,'') = '' THEN 'F' ELSE IS_PCB END IS_TAX");
            }

            // Done after all the text edits, so the placeholders added by the trial-run filter are
            // converted as well.
            SQL = SQL.Replace("@", dbconn.ParamSyntax);
            // YEAR takes the first four characters of Period; for instance a period of 202403
            // gives 2024, which picks the ALLOWNCE rows in the join.
            param = new System.Collections.Generic.Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", obj.Period},
                {dbconn.ParamSyntax + "CYCLE", obj.Cycle},
                {dbconn.ParamSyntax + "YEAR", obj.Period.Substring(0, 4)},
                {dbconn.ParamSyntax + "EMPCODE", obj.EmpNo}

            };

            try
            {
                dbconn.FillTable(SQL, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Lists the other cycles in which the employee has rows for this period with the same
        /// trial flag. GROUP BY returns each such cycle once.
        /// </summary>
        public System.Data.DataTable GetOtherCycle(EmployeeQueryItem obj, DbConnect dbconn)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // TRIAL_RUN is compared for equality with the given value, unlike the other readers,
            // which treat everything except 'T' as non-trial.
            string SQL = "SELECT CYCLE FROM P_HTRX WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE AND CYCLE<>@CYCLE AND TRIAL_RUN=@TRIAL_RUN GROUP BY CYCLE ";
            #region SQL PARAM
            SQL = SQL.Replace("@", dbconn.ParamSyntax);
            param = new System.Collections.Generic.Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", obj.Period},
                {dbconn.ParamSyntax + "CYCLE", obj.Cycle},
                {dbconn.ParamSyntax + "TRIAL_RUN", obj.TrialRun},
                {dbconn.ParamSyntax + "EMPCODE", obj.EmpNo},

            };
            #endregion
            try
            {
                dbconn.FillTable(SQL, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Reads only pay codes, types, IDs and decrypted amounts for one employee, period and
        /// cycle, using the same trial-run split as GetP_HtrxDataByEmpNoAndPeriodAndCycle.
        /// </summary>
        public System.Data.DataTable GetCpfContributionByEmpNoAndPeriodAndCycle(EmployeeQueryItem obj, DbConnect dbconn)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            string SQL = @"SELECT PAYCODE,TRANSTYPE,ID, 
 " + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @" AMT_EE, 
 " + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @" AMT_ER,
 " + Query.Decrypt("CV_AMT_EE", dbconn.IsEncrypt) + @" CV_AMT_EE,
 " + Query.Decrypt("CV_AMT_ER", dbconn.IsEncrypt) + @" CV_AMT_ER,
 " + Query.Decrypt("FAMOUNT_EE", dbconn.IsEncrypt) + @" FAMOUNT_EE,
 " + Query.Decrypt("FAMOUNT_ER", dbconn.IsEncrypt) + @" FAMOUNT_ER,
 " + Query.Decrypt("DAILYRATE", dbconn.IsEncrypt) + @" DAILYRATE,
 " + Query.Decrypt("HOURLYRATE", dbconn.IsEncrypt) + @" HOURLYRATE
 FROM P_HTRX WHERE EMPCODE = @EMPCODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE";
            // As in the allowance query, anything but "T" selects rows whose flag is not 'T' or is
            // NULL, and "T" selects only trial rows.
            if (obj.TrialRun != "T")
            {
                SQL += @"
 AND(TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)";
            }
            if (obj.TrialRun == "T")
            {
                SQL += @"
 AND TRIAL_RUN='T' ";
            }
            #region SQL PARAM
            // Period still goes through Substring(0, 4) below, so Period must have at least four
            // characters.
            SQL = SQL.Replace("@", dbconn.ParamSyntax);
            param = new System.Collections.Generic.Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", obj.Period},
                {dbconn.ParamSyntax + "CYCLE", obj.Cycle},
                {dbconn.ParamSyntax + "YEAR", obj.Period.Substring(0, 4)},
                {dbconn.ParamSyntax + "EMPCODE", obj.EmpNo}

            };
            #endregion
            try
            {
                dbconn.FillTable(SQL, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

        #region QUICK FUNCTIONS
        /// <summary>
        /// Deletes by ID with the same statement as DeleteFundContribution.
        /// </summary>
        public void DeleteModifyPayRecordByID(ModifyRecord obj, DbConnect dbconn)
        {
            #region SQL STATEMENT
            string SQL = @"DELETE FROM P_HTRX
WHERE
[ID] = @ID";
            #endregion
            #region SQL PARAM
            SQL = SQL.Replace("@", dbconn.ParamSyntax);
            param = new System.Collections.Generic.Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "ID", obj.ID},
                
            };
            #endregion
            try
            {
                dbconn.ExecuteNonQuery(SQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Clears every P_HTRX row for one employee in one period and cycle. There is no TRIAL_RUN
        /// condition, so trial and non-trial rows both go.
        /// </summary>
        public void DeleteDataByPeriodAndCycleAndEmpNo(EmployeeQueryItem obj, DbConnect dbconn)
        {
            #region SQL STATEMENT
            // All three conditions are required, so a null Period, Cycle or EmpNo narrows rather
            // than widens what gets deleted.
            string SQL = @"DELETE FROM P_HTRX WHERE PERIOD=@PERIOD AND CYCLE=@CYCLE AND EMPCODE=@EMPCODE ";
            #endregion
            #region SQL PARAM
            SQL = SQL.Replace("@", dbconn.ParamSyntax);
            param = new System.Collections.Generic.Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", obj.Period},
                {dbconn.ParamSyntax + "CYCLE", obj.Cycle},
                {dbconn.ParamSyntax + "EMPCODE", obj.EmpNo},

            };
            #endregion
            // With dbconn.dbTrans the delete can be rolled back together with the inserts that
            // follow it in the same transaction.
            try
            {
                dbconn.ExecuteNonQuery(SQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
    }
}
