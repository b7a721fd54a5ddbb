/*
 * Reads and writes the process LORREVEX logic in two tables. Master rows in
 * ProcessLORREVEX_LogicMaster are matched by Sequence. Detail rows in ProcessLORREVEX are matched
 * by ID, by Sequence, or by activity together with old and new employment. Every method runs its
 * statement on the caller's DbConnect and its dbTrans, so nothing here opens, commits or rolls
 * back a transaction. Methods with parameters rewrite each @ marker to the provider's ParamSyntax
 * and build matching keys in the shared param field. After each database call, a non-empty ErrMsg
 * on the connection is raised as an exception, and reads return DataTables.
 */
#region Using Directives
using System;
using Lorrerex.DbUtil;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using ObjectLayer.BO;
#endregion

namespace Lorrerex.eSolution.ePayroll.DAL
{

    /// <summary>
    /// Data access for the process LORREVEX logic master and its details.
    /// </summary>
    public class ProcessLorrevexDAL
    {
        /// <summary>
        /// Holds the parameter set for the call in progress, keyed by ParamSyntax plus the
        /// placeholder name. Each method that uses it creates a new dictionary and sets it back to
        /// null in finally, so values from one call never reach the next. LoadMaster and
        /// LoadDetails leave it untouched.
        /// </summary>
        private Dictionary<string, object> param;

        //Table Name Constant
        public const string tblMaster = "ProcessLORREVEX_LogicMaster";
        /// <summary>
        /// Neither constant is read by the SQL in this class, which spells both table names out in
        /// its string literals. Renaming a table therefore means changing those literals as well.
        /// </summary>
        public const string tblSetup = "ProcessLORREVEX";

        #region Constructor
        public ProcessLorrevexDAL()
        {
        }
        #endregion

        #region LogicMaster
        #region InsertMaster
        /// <summary>
        /// Adds one master row from obj's Sequence, LogicName and LogicDescription. Every write in
        /// this class follows the same steps: rewrite the markers, build the parameters, execute on
        /// the current transaction, then turn ErrMsg into an exception.
        /// </summary>
        public void InsertMaster(ObjectLayer.BO.ProcessLorrevex obj, DbConnect dbconn)
        {
            //build query
            string sql = "INSERT INTO ProcessLORREVEX_LogicMaster\r\n(\r\n[Sequence],\r\n[LogicName],\r\n[LogicDescription])\r\nValues(\r\n@Sequence,\r\n@LogicName,\r\n@LogicDescription \r\n)";

            //set sql syntax based on db provider
            sql = sql.Replace("@", dbconn.ParamSyntax);

            //prepare parameters
            param = new Dictionary<string, object>();
            // Keys carry the same prefix that the Replace step put into the SQL, so each key
            // matches its placeholder. If ParamSyntax were ':', both the text and the key would
            // read ':Sequence'. Because Replace changes every @ in the statement, literal text
            // containing @ must not be added to these queries.
            param.Add(dbconn.ParamSyntax + "Sequence", obj.Sequence);
            param.Add(dbconn.ParamSyntax + "LogicName", obj.LogicName);
            param.Add(dbconn.ParamSyntax + "LogicDescription", obj.LogicDescription);

            try
            {
                // Passing dbconn.dbTrans ties this insert to whatever transaction the caller has
                // open on the connection. No result of the call is used.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                // Failure is read from dbconn.ErrMsg after the call, so this check is what makes a
                // failed statement stop the caller. The trimmed message becomes the exception
                // text.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on success and on failure, so the field never holds this call's values
                // afterward.
                param = null;
            }
        }
        #endregion

        #region UpdateMaster
        /// <summary>
        /// Changes LogicName and LogicDescription of the master row whose Sequence equals
        /// obj.Sequence, so Sequence itself cannot be changed here. If no row has that Sequence,
        /// the statement affects nothing and no exception follows, since only ErrMsg is checked.
        /// </summary>
        public void UpdateMaster(ObjectLayer.BO.ProcessLorrevex obj, DbConnect dbconn)
        {
            //build query
            string sql = "Update ProcessLORREVEX_LogicMaster\r\n Set\r\n[LogicName]=@LogicName,\r\n[LogicDescription]=@LogicDescription\r\nwhere\r\n[Sequence]=@Sequence";

            //set sql syntax based on db provider
            sql = sql.Replace("@", dbconn.ParamSyntax);

            //prepare parameters
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "LogicName", obj.LogicName);
            param.Add(dbconn.ParamSyntax + "LogicDescription", obj.LogicDescription);
            param.Add(dbconn.ParamSyntax + "Sequence", obj.Sequence);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        #region DeleteMaster
        /// <summary>
        /// Removes the master row with obj.Sequence and reads nothing else from obj. Detail rows in
        /// ProcessLORREVEX with the same Sequence are not removed by this method.
        /// </summary>
        public void DeleteMaster(ObjectLayer.BO.ProcessLorrevex obj, DbConnect dbconn)
        {
            //build query
            string sql = "Delete From ProcessLORREVEX_LogicMaster\r\nwhere\r\n[Sequence]=@Sequence";

            //set sql syntax based on db provider
            sql = sql.Replace("@", dbconn.ParamSyntax);

            //prepare parameters
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "Sequence", obj.Sequence);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        #region LoadMaster

        /// <summary>
        /// Returns every master row with all columns, in whatever order the database gives, since
        /// there is no ORDER BY. With no rows, the table comes back empty. No parameters are used,
        /// so the marker rewrite is skipped.
        /// </summary>
        public DataTable LoadMaster(DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sql = "SELECT * FROM ProcessLORREVEX_LogicMaster";

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;

        }

        #endregion

        #region LoadMasterBySequence

        /// <summary>
        /// Returns the master rows whose SEQUENCE equals obj.Sequence. An empty table means no
        /// master row has that Sequence.
        /// </summary>
        public DataTable LoadMasterBySequence(ObjectLayer.BO.ProcessLorrevex obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sql = "SELECT * FROM ProcessLORREVEX_LogicMaster WHERE SEQUENCE=@SEQUENCE";

            //set sql syntax based on db provider
            sql = sql.Replace("@", dbconn.ParamSyntax);

            //prepare parameters
            param = new Dictionary<string, object>();
            // The key is spelled SEQUENCE in capitals to match this query's placeholder exactly
            // after the rewrite.
            param.Add(dbconn.ParamSyntax + "SEQUENCE", obj.Sequence);

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        #endregion

        #region LogicDetails

        #region Insert Details
        /// <summary>
        /// Adds one detail row linking a Sequence and a LogicName/LogicValue pair to an activity
        /// and an old and new employment. ID is not part of the insert.
        /// </summary>
        public void InsertDetails(ObjectLayer.BO.ProcessLorrevexDetails obj, DbConnect dbconn)
        {
            //build query
            string sql = "INSERT INTO ProcessLORREVEX\r\n(\r\n[Actvity],\r\n[Sequence],\r\n[OldEmployment],[NewEmployment],[LogicName],[LogicValue])\r\nValues(\r\n@Actvity,\r\n@Sequence,\r\n@OldEmployment,@NewEmployment,@LogicName,@LogicValue \r\n)";

            //set sql syntax based on db provider
            sql = sql.Replace("@", dbconn.ParamSyntax);

            //prepare parameters
            param = new Dictionary<string, object>();
            // The column and placeholder are spelled Actvity while the property is Activity. The
            // key must keep the Actvity spelling so it matches the placeholder.
            param.Add(dbconn.ParamSyntax + "Actvity", obj.Activity);
            param.Add(dbconn.ParamSyntax + "Sequence", obj.Sequence);
            param.Add(dbconn.ParamSyntax + "OldEmployment", obj.OldEmployment);
            param.Add(dbconn.ParamSyntax + "NewEmployment", obj.NewEmployment);
            param.Add(dbconn.ParamSyntax + "LogicName", obj.LogicName);
            param.Add(dbconn.ParamSyntax + "LogicValue", obj.LogicValue);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        #region UpdateDetails
        /// <summary>
        /// Overwrites every column of the detail row whose ID equals obj.ID, Sequence included, so
        /// this can also move a detail to another Sequence.
        /// </summary>
        public void UpdateDetails(ObjectLayer.BO.ProcessLorrevexDetails obj, DbConnect dbconn)
        {
            //build query
            string sql = "Update ProcessLORREVEX\r\n Set\r\n[Actvity]=@Actvity,\r\n[Sequence]=@Sequence,OldEmployment=@OldEmployment,NewEmployment=@NewEmployment,LogicName=@LogicName,LogicValue=@LogicValue\r\nwhere\r\n[ID]=@ID";

            //set sql syntax based on db provider
            sql = sql.Replace("@", dbconn.ParamSyntax);

            //prepare parameters
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "Actvity", obj.Activity);
            param.Add(dbconn.ParamSyntax + "Sequence", obj.Sequence);
            param.Add(dbconn.ParamSyntax + "OldEmployment", obj.OldEmployment);
            param.Add(dbconn.ParamSyntax + "NewEmployment", obj.NewEmployment);
            param.Add(dbconn.ParamSyntax + "LogicName", obj.LogicName);
            param.Add(dbconn.ParamSyntax + "LogicValue", obj.LogicValue);
            // obj.ID only selects the row. If it matches nothing, no row changes and no exception
            // is raised.
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        #region DeleteDetailsByID
        /// <summary>
        /// Deletes every detail row whose Actvity, OldEmployment and NewEmployment all equal obj's
        /// values. obj.ID and obj.Sequence are ignored, and more than one row can be removed in one
        /// call.
        /// </summary>
        public void DeleteDetailsByID(ObjectLayer.BO.ProcessLorrevexDetails obj, DbConnect dbconn)
        {
            //build query
            string sql = "Delete From ProcessLORREVEX\r\nwhere\r\n[Actvity]=@Actvity AND OldEmployment=@OldEmployment AND NewEmployment=@NewEmployment";

            //set sql syntax based on db provider
            sql = sql.Replace("@", dbconn.ParamSyntax);

            //prepare parameters
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "Actvity", obj.Activity);
            param.Add(dbconn.ParamSyntax + "OldEmployment", obj.OldEmployment);
            param.Add(dbconn.ParamSyntax + "NewEmployment", obj.NewEmployment);



            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        #region DeleteDetailsByEmploymentAndActivity
        /// <summary>
        /// Deletes by obj.ID alone; the activity and employment values on obj are not read.
        /// </summary>
        public void DeleteDetailsByEmploymentAndActivity(ObjectLayer.BO.ProcessLorrevexDetails obj, DbConnect dbconn)
        {
            //build query
            string sql = "Delete From ProcessLORREVEX\r\nwhere\r\n[ID]=@ID";

            //set sql syntax based on db provider
            sql = sql.Replace("@", dbconn.ParamSyntax);

            //prepare parameters
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);


            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        #region LoadDetails
        /// <summary>
        /// Returns every detail row for all Sequences; an empty table means the detail table has no
        /// rows.
        /// </summary>
        public DataTable LoadDetails(DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sql = "SELECT * FROM ProcessLORREVEX";

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }
        #endregion

        #region LoadDetailsBySequence
        /// <summary>
        /// Returns the detail rows carrying obj.Sequence, the same value LoadMasterBySequence
        /// filters the master table on.
        /// </summary>
        public DataTable LoadDetailsBySequence(ObjectLayer.BO.ProcessLorrevexDetails obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sql = "SELECT * FROM ProcessLORREVEX WHERE SEQUENCE=@SEQUENCE";

            //set sql syntax based on db provider
            sql = sql.Replace("@", dbconn.ParamSyntax);

            //prepare parameters
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "SEQUENCE", obj.Sequence);

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        #region LoadDetailsActivity
        /// <summary>
        /// Returns detail rows matching obj.Activity across every Sequence and employment pair;
        /// only obj.Activity is read.
        /// </summary>
        public DataTable LoadDetailsActivity(ObjectLayer.BO.ProcessLorrevexDetails obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sql = "SELECT * FROM ProcessLORREVEX WHERE Activity=@Activity";

            //set sql syntax based on db provider
            sql = sql.Replace("@", dbconn.ParamSyntax);

            //prepare parameters
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "Activity", obj.Activity);

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        #region LoadDetailsActivityAndEmployment
        /// <summary>
        /// Narrows the activity filter to one old and new employment pair; all three conditions
        /// must hold for a row to be returned.
        /// </summary>
        public DataTable LoadDetailsActivityAndEmployment(ObjectLayer.BO.ProcessLorrevexDetails obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sql = "SELECT * FROM ProcessLORREVEX WHERE Activity=@Activity AND OldEmployment=@OldEmployment AND NewEmployment=@NewEmployment";

            //set sql syntax based on db provider
            sql = sql.Replace("@", dbconn.ParamSyntax);

            //prepare parameters
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "Activity", obj.Activity);
            param.Add(dbconn.ParamSyntax + "OldEmployment", obj.OldEmployment);
            param.Add(dbconn.ParamSyntax + "NewEmployment", obj.NewEmployment);

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            // The table is returned even when empty, so callers tell no match from an empty Rows
            // collection, not from a null.
            return dt;
        }

        #endregion
        #endregion

    }
}
