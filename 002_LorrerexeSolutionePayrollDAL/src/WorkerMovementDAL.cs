/*
 * Stores and reads worker movement rows in TB_WORKER_MOVEMENT. Insert and UpdatebyID generate
 * their SQL and parameters by reflection over the public properties of WorkerMovement, so each
 * property name must match a column name, and a new property becomes a new column in both
 * statements. Each public method first sets the param field, except Load, which leaves it unset.
 * It then hands the SQL to RunCommand or RunQuery, which run it on the constructor's DbConnect
 * with its dbTrans, throw on a non-empty ErrMsg and clear param. Since the runners read param
 * instead of taking it as an argument, it must be assigned right before each runner call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Reflection;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class WorkerMovementDAL
    {
        private DbConnect dbconn;
        private Dictionary<string, object> param;

        public const string tablename = "TB_WORKER_MOVEMENT";

        // Get the names of all the properties in the WorkerMovement class
        public IList<string> columnNames = typeof(WorkerMovement)
            .GetProperties()
            .Select(p => p.Name)
            .ToList();

        public WorkerMovementDAL(DbConnect dbconn)
        {
            this.dbconn = dbconn;
        }

        /// <summary>
        /// Shared executor for writes; it consumes and then clears this.param, so the caller must
        /// assign param immediately before calling.
        /// </summary>
        private void RunCommand(string sql)
        {
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, this.param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// Fills temptb in place with the result of sql, binding this.param; Load calls it with
        /// param unset because its query has no placeholders.
        /// </summary>
        private void RunQuery(string sql, ref DataTable temptb)
        {
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, temptb, this.param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        public void Insert(WorkerMovement workerMovement)
        {
            // With properties ID, EMP_NO and CHECK_IN_DATE this yields "INSERT INTO
            // TB_WORKER_MOVEMENT (EMP_NO,CHECK_IN_DATE) VALUES (@EMP_NO,@CHECK_IN_DATE)" before
            // the prefix swap.
            var columnsToInclude = columnNames.Where(p => p != "ID"); // exclude the ID column since it is auto-generated
            var parameterNames = columnsToInclude.Select(columnName => $"@{columnName}").ToList();
            string sql = $"INSERT INTO TB_WORKER_MOVEMENT ({string.Join(",", columnsToInclude)}) VALUES ({string.Join(",", parameterNames)})";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            // Values come from every public instance property, keyed by prefix plus property name
            // to match the placeholders; a property holding null is passed as null.
            this.param = workerMovement.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .ToDictionary(prop => dbconn.ParamSyntax + prop.Name, prop => prop.GetValue(workerMovement, null));

            RunCommand(sql);
        }

        public void UpdatebyID(WorkerMovement workerMovement)
        {
            // With the same properties the statement becomes "Update TB_WORKER_MOVEMENT Set
            // EMP_NO=@EMP_NO,CHECK_IN_DATE=@CHECK_IN_DATE where ID=@ID"; ID is left out of SET but
            // still bound for the WHERE clause through the reflected dictionary.
            var columnsToInclude = columnNames.Where(p => p != "ID");
            var updateColumns = columnsToInclude.Select(s => s + "=@" + s);
            // Like the INSERT, this SQL is passed through ParamSyntax replacement so it binds
            // with any parameter prefix.
            string sql = "Update TB_WORKER_MOVEMENT Set " + string.Join(",", updateColumns) + " where ID=@ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            this.param = workerMovement.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .ToDictionary(prop => dbconn.ParamSyntax + prop.Name, prop => prop.GetValue(workerMovement, null));

            RunCommand(sql);
        }

        /// <summary>
        /// Only workerMovement.ID is read; the object's other properties have no effect on what is
        /// deleted.
        /// </summary>
        public void DeletebyID(WorkerMovement workerMovement)
        {
            string sql = @"Delete From TB_WORKER_MOVEMENT WHERE ID=@ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax + "ID", workerMovement.ID }
            };

            RunCommand(sql);
        }

        public DataTable Load()
        {
            DataTable temptb = new DataTable();
            string sql = @"Select * From TB_WORKER_MOVEMENT";

            RunQuery(sql, ref temptb);

            return temptb;
        }

        public DataTable LoadbyID(WorkerMovement workerMovement)
        {
            DataTable temptb = new DataTable();
            WorkerMovement workermovement = new WorkerMovement();
            string sql = "Select * From TB_WORKER_MOVEMENT where ID=@ID";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "ID", workerMovement.ID } };

            RunQuery(sql, ref temptb);

            return temptb;
        }

        /// <summary>
        /// Returns all movements for the employee, newest check-in first, with the later check-out
        /// date first when check-in dates are equal.
        /// </summary>
        public DataTable LoadByEmpNo(WorkerMovement workerMovement)
        {
            DataTable temptb = new DataTable();
            WorkerMovement workermovement = new WorkerMovement();
            string sql = "Select * From TB_WORKER_MOVEMENT where EMP_NO=@EMP_NO order by CHECK_IN_DATE DESC, CHECK_OUT_DATE DESC";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_NO", workerMovement.EMP_NO } };

            RunQuery(sql, ref temptb);

            return temptb;
        }
    }
}
