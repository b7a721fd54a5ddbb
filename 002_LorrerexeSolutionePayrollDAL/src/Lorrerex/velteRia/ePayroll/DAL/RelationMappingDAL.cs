/*
 * Stores RelationMapping rows, each holding a first and a second table and column name, through a
 * DbConnect passed in by the caller, using its current dbTrans. Parameter markers are written with
 * '@' and rewritten to dbconn.ParamSyntax, and the dictionary keys are built from the same prefix.
 * Every method here raises a non-blank ErrMsg as an exception. Insert also copies the new identity
 * into RID, which Update and Delete then use as the key.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

#endregion

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class RelationMappingDAL
    {
        public const string tablename = "RelationMapping";

        /// <summary>
        /// Rebuilt by each write method and set to null in its finally block. Load does not use it.
        /// </summary>
        private Dictionary<string, object> param;
        #region Constructor
        public RelationMappingDAL() { }
        #endregion

        #region Main Method
        /// <summary>
        /// All four name columns are bound as given. RID is assigned from SCOPE_IDENTITY only when
        /// ErrMsg is blank, so after a failure the object keeps its previous RID.
        /// </summary>
        public void Insert(RelationMapping relationmapping, DbConnect dbconn)
        {
            string sSQL = "INSERT INTO RelationMapping (RFirstTableName,RFirstColumnName,RSecondTableName,RSecondColumnName) Values (@RFirstTableName,@RFirstColumnName,@RSecondTableName,@RSecondColumnName) ";
            sSQL += " Select SCOPE_IDENTITY();";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            int iResult = 0;
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "RFirstTableName"  , relationmapping.RFirstTableName},
                {dbconn.ParamSyntax + "RFirstColumnName"  , relationmapping.RFirstColumnName},
                {dbconn.ParamSyntax + "RSecondTableName", relationmapping.RSecondTableName},
                {dbconn.ParamSyntax + "RSecondColumnName", relationmapping.RSecondColumnName}
            };


            try
            {
                dbconn.ExecuteScalar(sSQL, dbconn.dbTrans, ref iResult, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
                relationmapping.RID = iResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {  param = null; }
        }
        /// <summary>
        /// Rewrites all four columns of the row with this RID. An RID that matches no row leaves
        /// the table unchanged.
        /// </summary>
        public void Update(RelationMapping relationmapping, DbConnect dbconn)
        {

            string sSQL = "Update RelationMapping Set RFirstTableName=@RFirstTableName,RFirstColumnName=@RFirstColumnName,RSecondTableName=@RSecondTableName,RSecondColumnName=@RSecondColumnName where RID=@RID";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "RID", relationmapping.RID},
                {dbconn.ParamSyntax + "RFirstTableName"  , relationmapping.RFirstTableName},
                {dbconn.ParamSyntax + "RFirstColumnName"  , relationmapping.RFirstColumnName},
                {dbconn.ParamSyntax + "RSecondTableName", relationmapping.RSecondTableName},
                {dbconn.ParamSyntax + "RSecondColumnName", relationmapping.RSecondColumnName}
            };
            try
            {
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {  param = null; }
        }
        /// <summary>
        /// Removes only the row with this RID, taken from the object as it stands.
        /// </summary>
        public void Delete(RelationMapping relationmapping, DbConnect dbconn)
        {
            string sSQL = "Delete From RelationMapping WHERE RID=@RID";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "RID", relationmapping.RID}
            };
            try
            {
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {  param = null; }
        }
        
        /// <summary>
        /// Returns every mapping, in no set order. No parameters are used, so the SQL needs no
        /// ParamSyntax rewrite.
        /// </summary>
        public DataTable Load(DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();
            string sSQL = "Select * From RelationMapping";
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtResult);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { }
            return dtResult;
        }
        #endregion
    }
}
