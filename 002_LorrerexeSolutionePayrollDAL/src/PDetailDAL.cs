using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for PDetail, the steps of an import/export process (PHeader): each runs one
    /// template condition (TCondition) into an external table.
    /// </summary>
    public class PDetailDAL
    {
        public const string tablename = "PDetail";
        public PDetailDAL() { }

        public DataTable Load(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT PDID, PHID, TCID, PDExternalTableName, PDRun, PDAutomated FROM PDetail ORDER BY PHID, PDID";
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable Load(PHeader pheader, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT PDID, PHID, TCID, PDExternalTableName, PDRun, PDAutomated FROM PDetail WHERE PHID = @PHID ORDER BY PDID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PHID", pheader.PHID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The process's steps with their condition and template header, one row per step.
        /// </summary>
        public DataTable LoadInDepth(PHeader pheader, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT PD.PDID, PD.PHID, PD.PDExternalTableName, PD.PDRun, PD.PDAutomated, TC.TCID, TC.TCName, TC.Condition, TH.THID, TH.THName " +
                " FROM PDetail AS PD INNER JOIN TCondition AS TC ON TC.TCID = PD.TCID INNER JOIN THeader AS TH ON TH.THID = TC.THID " +
                " WHERE PD.PHID = @PHID ORDER BY PD.PDID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PHID", pheader.PHID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadbyPrimary(PDetail obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT PDID, PHID, TCID, PDExternalTableName, PDRun, PDAutomated FROM PDetail WHERE PDID = @PDID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PDID", obj.PDID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public void Insert(PDetail obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO PDetail (PHID, TCID, PDExternalTableName, PDRun, PDAutomated) VALUES (@PHID, @TCID, @PDExternalTableName, @PDRun, @PDAutomated)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PHID", obj.PHeader.PHID}
                        ,{dbconn.ParamSyntax + "TCID", obj.TCondition.TCID}
                        ,{dbconn.ParamSyntax + "PDExternalTableName", obj.PDExternalTableName}
                        ,{dbconn.ParamSyntax + "PDRun", obj.PDRun}
                        ,{dbconn.ParamSyntax + "PDAutomated", obj.PDAutomated}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Update(PDetail obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE PDetail SET TCID = @TCID, PDExternalTableName = @PDExternalTableName, PDRun = @PDRun, PDAutomated = @PDAutomated WHERE PDID = @PDID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "TCID", obj.TCondition.TCID}
                        ,{dbconn.ParamSyntax + "PDExternalTableName", obj.PDExternalTableName}
                        ,{dbconn.ParamSyntax + "PDRun", obj.PDRun}
                        ,{dbconn.ParamSyntax + "PDAutomated", obj.PDAutomated}
                        ,{dbconn.ParamSyntax + "PDID", obj.PDID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Delete(PDetail obj, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM PDetail WHERE PDID = @PDID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PDID", obj.PDID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Deletes every step of the process.
        /// </summary>
        public void Delete(PHeader pheader, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM PDetail WHERE PHID = @PHID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PHID", pheader.PHID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// The processes that run a template: one row per step whose condition belongs to the template,
        /// with its process header, logic and condition.
        /// </summary>
        public DataTable LoadAllByTHeaderID(THeader theader, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT PH.PHID, PH.PHName, PH.PHFileName, PH.PHRun, PH.PHAutomated, PL.PLID, PL.PLName, PD.PDID, PD.PDExternalTableName, PD.PDRun, PD.PDAutomated, TC.TCID, TC.TCName, TC.Condition, TH.THID, TH.THName " +
                " FROM PDetail AS PD INNER JOIN PHeader AS PH ON PH.PHID = PD.PHID INNER JOIN PLogic AS PL ON PL.PLID = PH.PLID " +
                " INNER JOIN TCondition AS TC ON TC.TCID = PD.TCID INNER JOIN THeader AS TH ON TH.THID = TC.THID " +
                " WHERE TH.THID = @THID ORDER BY PD.PDID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "THID", theader.THID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }
    }
}
