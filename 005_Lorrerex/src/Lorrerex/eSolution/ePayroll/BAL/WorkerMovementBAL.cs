using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Worker check-in and check-out records (TB_WORKER_MOVEMENT).
    /// </summary>
    public class WorkerMovementBAL : BaseBAL, IWorkerMovementBAL
    {
        public WorkerMovementBAL() { }

        public WorkerMovementBAL(DbConnect dbconnect)
            : base(dbconnect) { }

        public void Delete(WorkerMovement worker, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool bIsDbTrans = false;
            try
            {
                if (zo == null)
                {
                    bIsDbTrans = true;
                    OpenDB(dbtoken);
                    zo.TransBegin();
                }
                new WorkerMovementDAL(zo).DeletebyID(worker);
                if (bIsDbTrans) zo.TransCommit();
            }
            catch (Exception err)
            {
                if (bIsDbTrans) zo.TransRollback();
                throw err;
            }
            finally
            {
                if (bIsDbTrans)
                {
                    CloseDB();
                    zo = null;
                }
            }
        }

        public void Insert(WorkerMovement worker, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool bIsDbTrans = false;
            try
            {
                if (zo == null)
                {
                    bIsDbTrans = true;
                    OpenDB(dbtoken);
                    zo.TransBegin();
                }
                new WorkerMovementDAL(zo).Insert(worker);
                if (bIsDbTrans) zo.TransCommit();
            }
            catch (Exception err)
            {
                if (bIsDbTrans) zo.TransRollback();
                throw err;
            }
            finally
            {
                if (bIsDbTrans)
                {
                    CloseDB();
                    zo = null;
                }
            }
        }

        public DataSet Load(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            bool bIsValidOpen = false;
            try
            {
                if (zo == null)
                {
                    bIsValidOpen = true;
                    OpenDB(dbtoken);
                }
                ds.Tables.Add(new WorkerMovementDAL(zo).Load());
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (bIsValidOpen)
                {
                    CloseDB();
                    zo = null;
                }
            }
            return ds;
        }

        public DataSet LoadByEmpNo(WorkerMovement worker, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            bool bIsValidOpen = false;
            try
            {
                if (zo == null)
                {
                    bIsValidOpen = true;
                    OpenDB(dbtoken);
                }
                ds.Tables.Add(new WorkerMovementDAL(zo).LoadByEmpNo(worker));
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (bIsValidOpen)
                {
                    CloseDB();
                    zo = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Fills the record from its row (by ID). When no row matches it throws "No Data".
        /// </summary>
        public void LoadSingle(ref WorkerMovement worker, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool bIsValidOpen = false;
            try
            {
                if (zo == null)
                {
                    bIsValidOpen = true;
                    OpenDB(dbtoken);
                }
                DataTable dt = new WorkerMovementDAL(zo).LoadbyID(worker);
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    worker.ID = Convert.ToInt32(dr["ID"]);
                    worker.EMP_NO = dr["EMP_NO"].ToString().Trim();
                    worker.CHECK_IN_DATE = dr["CHECK_IN_DATE"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(dr["CHECK_IN_DATE"]);
                    worker.CHECK_OUT_DATE = dr["CHECK_OUT_DATE"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(dr["CHECK_OUT_DATE"]);
                    worker.REG_DATE = dr["REG_DATE"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(dr["REG_DATE"]);
                    worker.LOCATION = dr["LOCATION"].ToString().Trim();
                    worker.COST_CENTRE = dr["COST_CENTRE"].ToString().Trim();
                    worker.DIVISION = dr["DIVISION"].ToString().Trim();
                    worker.BRANCH = dr["BRANCH"].ToString().Trim();
                    worker.DEPARTMENT = dr["DEPARTMENT"].ToString().Trim();
                    worker.SECTION = dr["SECTION"].ToString().Trim();
                    worker.ACCOM_ADDR_CODE = dr["ACCOM_ADDR_CODE"].ToString().Trim();
                    worker.REMARK = dr["REMARK"].ToString().Trim();
                    worker.OCCUPATION = dr["OCCUPATION"].ToString().Trim();
                    worker.PAY_GROUP = dr["PAY_GROUP"].ToString().Trim();
                    worker.MODIFIED_BY = dr["MODIFIED_BY"].ToString().Trim();
                    if (dr["MODIFIED_DATE"] != DBNull.Value) worker.MODIFIED_DATE = Convert.ToDateTime(dr["MODIFIED_DATE"]);
                }
                else
                {
                    throw new Exception("No Data");
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (bIsValidOpen)
                {
                    CloseDB();
                    zo = null;
                }
            }
        }

        public void Update(WorkerMovement worker, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool bIsDbTrans = false;
            try
            {
                if (zo == null)
                {
                    bIsDbTrans = true;
                    OpenDB(dbtoken);
                    zo.TransBegin();
                }
                new WorkerMovementDAL(zo).UpdatebyID(worker);
                if (bIsDbTrans) zo.TransCommit();
            }
            catch (Exception err)
            {
                if (bIsDbTrans) zo.TransRollback();
                throw err;
            }
            finally
            {
                if (bIsDbTrans)
                {
                    CloseDB();
                    zo = null;
                }
            }
        }
    }
}
