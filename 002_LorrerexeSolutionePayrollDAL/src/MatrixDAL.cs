/*
 * Stores and reads GROUP_MATRIX rows, each keyed by a group profile code (Group_ID) and a NAME.
 * Every row holds four selections, AxisX, AxisY, RowA and RowB, each saved as its SearchType plus
 * its SearchParam text in the matching Data column. Every method runs through dbconn with the
 * connection's current transaction. After the call, each method throws dbconn.ErrMsg as an
 * exception when it is not blank, and it clears the shared param field in finally.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class MatrixDAL
    {

        /// <summary>
        /// Holds the parameters of the call in progress; every method replaces it and resets it to
        /// null in finally.
        /// </summary>
        System.Collections.Generic.Dictionary<string, object> param;

        public const string tablename = "GROUP_MATRIX";

        /// <summary>
        /// Inserts one row from the matrix. Nothing here checks whether a row with the same
        /// Group_ID and NAME already exists; GetRowCountbyNameandGroupProfileMasterCode can answer
        /// that first.
        /// </summary>
        public void Insert(Matrix matrix, DbConnect dbconn)
        {
            string sql = "INSERT INTO " + tablename + " (";
            sql += "[Group_ID],";
            sql += "[NAME],";
            sql += "[Descr],";
            sql += "[AxisX],";
            sql += "[AxisY],";
            sql += "[RowA],";
            sql += "[RowB],";
            sql += "[AxisXData],";
            sql += "[AxisYData],";
            sql += "[RowAData],";
            sql += "[RowBData]";
            sql += ") Values(";
            sql += "@Group_ID,";
            sql += "@NAME,";
            sql += "@Descr,";
            sql += "@AxisX,";
            sql += "@AxisY,";
            sql += "@RowA,";
            sql += "@RowB,";
            sql += "@AxisXData,";
            sql += "@AxisYData,";
            sql += "@RowAData,";
            sql += "@RowBData";
            sql += ") ";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() {
			           {dbconn.ParamSyntax+"Group_ID",matrix.GroupProfileMaster.Code},
			           {dbconn.ParamSyntax+"NAME",matrix.Name},
			           {dbconn.ParamSyntax+"Descr",matrix.Description},
			           {dbconn.ParamSyntax+"AxisX",matrix.AxisX.SearchType},
			           {dbconn.ParamSyntax+"AxisY",matrix.AxisY.SearchType},
			           {dbconn.ParamSyntax+"RowA",matrix.RowA.SearchType},
			           {dbconn.ParamSyntax+"RowB",matrix.RowB.SearchType},
			           {dbconn.ParamSyntax+"AxisXData",matrix.AxisX.SearchParam},
			           {dbconn.ParamSyntax+"AxisYData",matrix.AxisY.SearchParam},
			           {dbconn.ParamSyntax+"RowAData",matrix.RowA.SearchParam},
			           {dbconn.ParamSyntax+"RowBData",matrix.RowB.SearchParam}};

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                // The error message is checked after the call returns, so a non-blank ErrMsg
                // becomes an exception that the catch block rethrows.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                // Runs on success and failure alike, so the field never carries this call's values
                // into the next one.
                param = null;
            }
        }

        /// <summary>
        /// Updates Descr and the eight axis and row columns of the row matched by Group_ID and
        /// NAME. The key columns are not changed, so renaming a matrix takes a delete followed by
        /// an insert.
        /// </summary>
        public void UpdatebyNameandGroupProfileMasterCode(Matrix matrix, DbConnect dbconn)
        {
            string sql = "Update " + tablename + " Set [Descr]=@Descr,";
            sql += "[AxisX]=@AxisX,";
            sql += "[AxisY]=@AxisY,";
            sql += "[RowA]=@RowA,";
            sql += "[RowB]=@RowB,";
            sql += "[AxisXData]=@AxisXData,";
            sql += "[AxisYData]=@AxisYData,";
            sql += "[RowAData]=@RowAData,";
            sql += "[RowBData]=@RowBData";
            sql += " where [Group_ID]=@Group_ID and [NAME]=@NAME ";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() {
			           {dbconn.ParamSyntax+"Group_ID",matrix.GroupProfileMaster.Code},
			           {dbconn.ParamSyntax+"NAME",matrix.Name},
			           {dbconn.ParamSyntax+"Descr",matrix.Description},
			           {dbconn.ParamSyntax+"AxisX",matrix.AxisX.SearchType},
			           {dbconn.ParamSyntax+"AxisY",matrix.AxisY.SearchType},
			           {dbconn.ParamSyntax+"RowA",matrix.RowA.SearchType},
			           {dbconn.ParamSyntax+"RowB",matrix.RowB.SearchType},
			           {dbconn.ParamSyntax+"AxisXData",matrix.AxisX.SearchParam},
			           {dbconn.ParamSyntax+"AxisYData",matrix.AxisY.SearchParam},
			           {dbconn.ParamSyntax+"RowAData",matrix.RowA.SearchParam},
			           {dbconn.ParamSyntax+"RowBData",matrix.RowB.SearchParam}};

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Deletes every row that matches both Name and Group_ID; if no row matches, nothing is
        /// removed and no error is raised.
        /// </summary>
        public void DeletebyNameandGroupProfileMasterCode(Matrix matrix, DbConnect dbconn)
        {
            string sql = "delete " + tablename + " where Name=@Name and Group_ID=@Group_ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { {dbconn.ParamSyntax+"Name",matrix.Name},
                                                       {dbconn.ParamSyntax+"Group_ID",matrix.GroupProfileMaster.Code}};
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Counts the rows that share the matrix's Name and Group_ID, using ExecuteScalar to write
        /// the count into GetRowCount by ref. A result of 0 means no such matrix exists for that
        /// profile.
        /// </summary>
        public int GetRowCountbyNameandGroupProfileMasterCode(Matrix matrix, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            int GetRowCount = 0;
            string sql = "SELECT Count(*) FROM " + tablename;
            sql += "  WHERE Name=@Name";
            sql += " AND [Group_ID] = @Group_ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                        {dbconn.ParamSyntax+"Name",matrix.Name},
			            {dbconn.ParamSyntax+"Group_ID",matrix.GroupProfileMaster.Code}};
            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref GetRowCount, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
            return GetRowCount;
        }

        /// <summary>
        /// Returns every matrix stored under one group profile code, with all columns.
        /// </summary>
        public DataTable LoadbyGroupProfileMasterCode(GroupProfileMaster groupprofilemaster, DbConnect dbconn)
        {
            string sql = "Select * From " + tablename + " Where Group_Id=@Group_Id ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "Group_Id", groupprofilemaster.Code } };
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Returns the rows that match both Group_Id and Name; an empty table means no matrix by
        /// that name exists for the profile.
        /// </summary>
        public DataTable LoadbyNameandGroupProfileMasterCode(Matrix matrix, DbConnect dbconn)
        {
            string sql = "Select * From " + tablename + " Where Group_Id=@Group_Id and Name=@Name ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "Group_Id", matrix.GroupProfileMaster.Code }, { dbconn.ParamSyntax + "Name", matrix.Name } };
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

    }
}
