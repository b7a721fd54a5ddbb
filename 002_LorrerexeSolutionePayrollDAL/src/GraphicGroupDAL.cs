using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for GRAPHIC_GROUP, the charts of a group profile (GroupId): report type (Code),
    /// chart type, grouping (Options, Detail), cycles (Range) and period range.
    /// </summary>
    public class GraphicGroupDAL
    {
        public const string tablename = "GRAPHIC_GROUP";
        public GraphicGroupDAL() { }

        public DataTable LoadByGroupProfileMasterCode(GroupProfileMaster obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM GRAPHIC_GROUP WHERE GroupId = @GroupId ORDER BY ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "GroupId", obj.Code}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public void Insert(GraphicGroup obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO GRAPHIC_GROUP (GroupId, Code, ChartType, Options, Detail, Range, PeriodFrom, PeriodTo) " +
                " VALUES (@GroupId, @Code, @ChartType, @Options, @Detail, @Range, @PeriodFrom, @PeriodTo)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, GetParam(obj, dbconn));
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Update(GraphicGroup obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE GRAPHIC_GROUP SET GroupId = @GroupId, Code = @Code, ChartType = @ChartType, Options = @Options, " +
                " Detail = @Detail, Range = @Range, PeriodFrom = @PeriodFrom, PeriodTo = @PeriodTo WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = GetParam(obj, dbconn);
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Delete(GraphicGroup obj, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM GRAPHIC_GROUP WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", obj.ID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        private Dictionary<string, object> GetParam(GraphicGroup obj, DbConnect dbconn)
        {
            return new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "GroupId", obj.GroupProfileMaster.Code}
                        ,{dbconn.ParamSyntax + "Code", obj.GroupBy.SearchType}
                        ,{dbconn.ParamSyntax + "ChartType", obj.ChartType}
                        ,{dbconn.ParamSyntax + "Options", obj.ReportType}
                        ,{dbconn.ParamSyntax + "Detail", obj.GroupBy.SearchParam}
                        ,{dbconn.ParamSyntax + "Range", obj.Cycles}
                        ,{dbconn.ParamSyntax + "PeriodFrom", obj.PeriodFrom.Value}
                        ,{dbconn.ParamSyntax + "PeriodTo", obj.PeriodTo.Value}
            };
        }
    }
}
