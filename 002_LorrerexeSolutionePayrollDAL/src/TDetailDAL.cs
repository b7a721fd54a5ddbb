/*
 * Stores and queries TDetail rows, which belong to a THeader through THID and can also be deleted
 * by TCID or PLID. Writes map the fields of a TDetail object to named parameters, adding
 * THeader.THID and Category.ID. Each statement runs on dbconn.dbTrans, and a non-blank
 * DbConnect.ErrMsg is rethrown as an exception. Reads return DataTables filtered by header, by
 * detail ID, by a comma list of IDs or by template name, or they return a single table name. The
 * param field holds the values of one call and is set to null in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class TDetailDAL
    {
        private Dictionary<string, object> param;
        public const string tablename = "TDetail";
        public TDetailDAL() { }

        public void Insert(TDetail tdetail, DbConnect dbconn)
        {
            string strSql = "INSERT INTO TDetail (TDTableName,TDcolumnName,TDcolumnType,TDFormat,TDFormula,TDLength "
                            + ",TDExternalColumnName,THID,TDMappingType) VALUES"
                            + " (@TDTableName,@TDcolumnName,@TDcolumnType,@TDFormat,@TDFormula,@TDLength,@TDExternalColumnName"
                            + ",@THID,@TDMappingType)";
            // SCOPE_IDENTITY in the same batch returns the TDID generated for this insert, which
            // ExecuteScalar puts in ID.
            strSql += " Select SCOPE_IDENTITY();";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            int ID = 0;
            // TDMappingType comes from Category.ID and THID from the attached header, so both
            // THeader and Category must be set on the object before Insert or UpdatebyID.
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "THID", tdetail.THeader.THID },
                                                        { dbconn.ParamSyntax + "TDTableName", tdetail.TDTableName },
                                                        { dbconn.ParamSyntax + "TDColumnName", tdetail.TDColumnName },
                                                        { dbconn.ParamSyntax + "TDColumnType", tdetail.TDColumnType },
                                                        { dbconn.ParamSyntax + "TDFormat", tdetail.TDFormat },
                                                        { dbconn.ParamSyntax + "TDFormula", tdetail.TDFormula },
                                                        { dbconn.ParamSyntax + "TDExternalColumnName", tdetail.TDExternalColumnName },
                                                        { dbconn.ParamSyntax + "TDMappingType", tdetail.Category.ID },
                                                        { dbconn.ParamSyntax + "TDLength", tdetail.TDLength } };

            try
            {
                dbconn.ExecuteScalar(strSql, dbconn.dbTrans, ref ID, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
                // Reached only when ErrMsg is blank, so a failed insert keeps the object's old
                // TDID.
                tdetail.TDID = ID;
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }

        }

        public void UpdatebyID(TDetail tdetail, DbConnect dbconn)
        {
            // Every column except THID is overwritten from the object, so any field left unset on
            // it is written as it stands. The row is matched by TDID and stays under its current
            // header.
            string strSql = "Update TDetail "
                            + "Set TDTableName=@TDTableName,TDColumnName=@TDColumnName,TDColumnType=@TDColumnType,"
                            + "TDFormat=@TDFormat,TDFormula=@TDFormula,TDExternalColumnName=@TDExternalColumnName,"
                            + "TDMappingType=@TDMappingType,TDLength=@TDLength where TDID=@TDID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "TDID", tdetail.TDID },
                                                        { dbconn.ParamSyntax + "TDTableName", tdetail.TDTableName },
                                                        { dbconn.ParamSyntax + "TDColumnName", tdetail.TDColumnName },
                                                        { dbconn.ParamSyntax + "TDColumnType", tdetail.TDColumnType },
                                                        { dbconn.ParamSyntax + "TDFormat", tdetail.TDFormat },
                                                        { dbconn.ParamSyntax + "TDFormula", tdetail.TDFormula },
                                                        { dbconn.ParamSyntax + "TDExternalColumnName", tdetail.TDExternalColumnName },
                                                        { dbconn.ParamSyntax + "TDMappingType", tdetail.Category.ID },
                                    { dbconn.ParamSyntax + "TDLength", tdetail.TDLength } };

            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }

        }

        public void DeletebyID(TDetail tdetail, DbConnect dbconn)
        {
            string strSql = "Delete From TDetail WHERE TDID=@TDID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "TDID", tdetail.TDID } };
            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }

        }

        public void DeletebyTheaderID(THeader theader, DbConnect dbconn)
        {
            // Removes all details of the header at once. Deleting the header itself is a separate
            // THeaderDAL.DeletebyID call.
            string strSql = "Delete From TDetail WHERE THID=@THID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "THID", theader.THID } };
            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }

        }

        public void DeletebyTConditionID(TCondition tcondition, DbConnect dbconn)
        {
            // Removes all details carrying this condition's TCID in one statement. The condition
            // row is deleted separately through TConditionDAL.
            string strSql = "Delete From TDetail WHERE TCID=@TCID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "TCID", tcondition.TCID } };
            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }

        }

        public void DeletebyPLogicID(PLogic plogic, DbConnect dbconn)
        {
            // Same pattern keyed on PLID, clearing every detail linked to the given PLogic.
            string strSql = "Delete From TDetail WHERE PLID=@PLID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "PLID", plogic.PLID } };
            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }

        }

        public DataTable Load(DbConnect dbconn)
        {
            DataTable _dt = new DataTable();
            // Unfiltered read of the whole table. It takes no parameters, so param is neither set
            // nor cleared.
            string strSql = "Select * From TDetail";
            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, _dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception xcp) { throw xcp; }
            finally { }
            return _dt;
        }

        public DataTable Load(THeader theader, DbConnect dbconn)
        {
            string strSql = "Select * From TDetail where THID=@THID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "THID", theader.THID } };
            DataTable _dt = new DataTable();
            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, _dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }
            return _dt;
        }

        public DataTable LoadTdColumnNamebyTHeader(THeader theader, DbConnect dbconn)
        {
            // Returns only the TDColumnName column, one row per detail of the header.
            string strSql = "Select TDColumnName From TDetail where THID=@THID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "THID", theader.THID } };
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }
            return dt;
        }

        public DataTable LoadTdExternalColumnNamebyTheader(THeader theader, DbConnect dbconn)
        {
            // RTRIM strips trailing spaces and keeps the column name TDCOLUMNTYPE, so a type
            // stored as 'INT  ' comes back as 'INT' and matches plain string comparisons.
            string strSql = "Select TdExternalColumnName,RTRIM(TDCOLUMNTYPE)TDCOLUMNTYPE, TDLength From TDetail where THID=@THID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "THID", theader.THID } };
            DataTable _dt = new DataTable();
            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, _dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }
            return _dt;
        }

        public string LoadFirstTdTableNamebyTHeader(THeader theader, DbConnect dbconn)
        {
            // Top 1 has no ORDER BY, so when a header's details name different tables the database
            // chooses which one is returned. TableName starts as an empty string before
            // ExecuteScalar fills it.
            string strSql = "Select Top 1 TdTableName From TDetail where THID=@THID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "THID", theader.THID } };
            string TableName = "";
            try
            {
                dbconn.ExecuteScalar(strSql, dbconn.dbTrans, ref TableName, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }
            return TableName;
        }

        public DataTable LoadBySortedID(string TDID, DbConnect dbconn)
        {
            DataTable _dt = new DataTable();
            List<string> ids = new List<string>();
            // Null is treated as an empty list. Each comma-separated piece is trimmed and kept
            // only if it parses as an int, and it is re-emitted from the parsed value, so only
            // integer text reaches the SQL. For example, ' 3, x,07' keeps 3 and 7 and gives TDID
            // IN (3,7).
            foreach (string id in (TDID ?? "").Split(','))
            {
                int value;
                if (int.TryParse(id.Trim(), out value)) { ids.Add(value.ToString()); }
            }
            // With no valid IDs the filter becomes 1=0. This returns the table's columns with no
            // rows instead of running an invalid IN (). The IN list does not set any row order.
            string strSql = "Select * From TDetail WHERE " + (ids.Count == 0 ? "1=0" : "TDID IN (" + string.Join(",", ids) + ")");
            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, _dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception xcp) { throw xcp; }
            finally { }
            return _dt;
        }

        public DataTable GetByTDID(int TDID, DbConnect dbconn)
        {
            DataTable dtbl = new DataTable();
            // TDID is an int, so its text is placed straight into the SQL without a parameter. The
            // comma join with THeader adds THName and returns nothing when the detail's header row
            // is absent.
            string strSQL = "select THName,TDTableName,TDColumnName,TDColumnType,TDFormat,TDFormula,TDLength,"
                + "TDExternalColumnName,TDMappingType from TDetail D,THeader H where D.TDID = " + TDID.ToString()
                + " and H.THID = D.THID";
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dtbl);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            return dtbl;
        }

        public DataTable GetColumnsByTemplateName(string TemplateName, DbConnect dbconn)
        {
            // Headers are matched by THName. If several headers share the name, their details are
            // returned together in one table.
            string strSQL = "SELECT * FROM TDETAIL WHERE THID IN (SELECT THID FROM THEADER WHERE THNAME = @THNAME)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "THNAME", TemplateName } };
            DataTable _dt = new DataTable();
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, _dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }
            return _dt;
        }
    }
}
