namespace Lorrerex.eSolution.ePayroll.BAL
{
    using System;
    using System.Data;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.DAL;

    /// <summary>
    /// The two template lookups of IPDetailBAL: the processes that use a template and a process's steps.
    /// </summary>
    public partial class PDetailBAL
    {
        /// <summary>The processes whose steps run the template ("Template"), one row per step.</summary>
        public DataSet LoadAllByTHeaderID(THeader header, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool IsLocal = false;
            try
            {
                if (zo == null)
                {
                    IsLocal = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                DataTable dt = new PDetailDAL().LoadAllByTHeaderID(header, zo);
                dt.TableName = "Template";
                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                return ds;
            }
            finally
            {
                if (IsLocal)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>The steps of a process with their condition, template and logic ("Scheduler").</summary>
        public DataSet GetPlogicByTheader(int PHID, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool IsLocal = false;
            try
            {
                if (zo == null)
                {
                    IsLocal = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                DataTable dt = new PHeaderDAL().getSchedulerDetail(zo, PHID);
                dt.TableName = "Scheduler";
                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                return ds;
            }
            finally
            {
                if (IsLocal)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }
    }
}
