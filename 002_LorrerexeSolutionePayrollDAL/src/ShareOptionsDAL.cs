/*
 * Reads and writes share-option rows in the APPD8B table, scoped by employee, year and company
 * code. Each method builds a SQL statement and a name-to-value parameter dictionary, then passes
 * both to the caller's DbConnect together with its dbTrans, so the caller owns the connection and
 * any transaction. After each database call, a non-blank ErrMsg on the connection is raised as an
 * exception. Insert and UpdateGRPIDByID fill the instance field param, while the other methods use
 * a local dictionary, and every method nulls its dictionary in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class ShareOptionsDAL
    {
        public const string tablename = "APPD8B";
        /// <summary>
        /// Used only by Insert and UpdateGRPIDByID. Each call replaces it and sets it to null in
        /// finally, so it holds nothing between calls on the same instance.
        /// </summary>
        Dictionary<string, object> param;
        #region Public Methods

        public ShareOptionsDAL()
        {

        }

        /// <summary>
        /// Returns every column of the rows for one year and company. The query has no ORDER BY, so
        /// the row order is not defined by this method.
        /// </summary>
        public DataTable LoadAllByYearAndCompanyCode(string Year, string CompanyCode, DbConnect dbconn)
        {
            // This local shadows the param field, so this method never touches the field that
            // Insert and UpdateGRPIDByID use.
            Dictionary<string, object> param = new Dictionary<string, object>();
            try
            {
                string sqlStatement = "SELECT * FROM APPD8B WHERE [YEAR]=@YEAR AND COMPANYCODE=@COMPANYCODE AND COMPANYCODE=@COMPANYCODE";
                // Rewrites each @ placeholder into the connection's parameter prefix. The
                // dictionary keys below are built with the same prefix, so SQL names and keys
                // match. For example, if ParamSyntax were ":", @YEAR would become :YEAR and the
                // key would be ":YEAR".
                sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>{ 
                            { dbconn.ParamSyntax + "YEAR", Year },
                            { dbconn.ParamSyntax + "COMPANYCODE", CompanyCode }
                        };
                DataTable dt = new DataTable();
                // Runs under the connection's current transaction, so the rows read include writes
                // made earlier in that same transaction.
                dbconn.FillTable(sqlStatement, dbconn.dbTrans, dt, param);


                // The code treats a non-blank ErrMsg after FillTable as a failure and raises it as
                // an exception instead of returning a partial table.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                return dt;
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
        /// Returns all rows for one employee in one year and company. Because EMP_NO is fixed by
        /// the WHERE clause, ORDER BY EMP_NO,[TYPE] effectively sorts by TYPE.
        /// </summary>
        public DataTable LoadEmpNoAndYearAndCompanyCode(string EmpNo,string Year, string CompanyCode, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            try
            {
                string sqlStatement = "SELECT * FROM APPD8B WHERE EMP_NO = @EMP_NO AND [YEAR]=@YEAR AND COMPANYCODE=@COMPANYCODE ORDER BY EMP_NO,[TYPE]";
                sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>{
                            { dbconn.ParamSyntax + "EMP_NO", EmpNo},
                            { dbconn.ParamSyntax + "YEAR", Year },
                            { dbconn.ParamSyntax + "COMPANYCODE", CompanyCode }
                        };
                DataTable dt = new DataTable();
                // Same pattern as LoadAllByYearAndCompanyCode: fill under dbTrans, then check
                // ErrMsg.
                dbconn.FillTable(sqlStatement, dbconn.dbTrans, dt, param);


                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                return dt;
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
        /// Adds one row built from every listed ShareOptions property. INC_NO is neither written
        /// here nor read back, so the caller cannot get it from this method.
        /// </summary>
        public void Insert(ShareOptions obj, DbConnect dbconn)
        {
            string sqlStatement = @"INSERT INTO APPD8B
 ([EMP_NO] 
 ,[YEAR] 
 ,[GRPID] 
 ,[TYPE] 
 ,[RCB_NO] 
 ,[COMPY_NAME] 
 ,[DATE_SOG] 
 ,[DATE_ESO] 
 ,[PRICE_SO] 
 ,[MKT_VAL_SOG] 
 ,[MKT_VAL_ESO] 
 ,[NUM_SHARE_ACQ] 
 ,[EESOP] 
 ,[CSOP] 
 ,[GROSS_NQTE] 
 ,[GROSS_SOG] 
 ,[REMARK1] 
 ,[REMARK2] 
 ,[SHARE_TYPE] 
 ,[ERIS] 
 ,[COMPANYCODE], [REC_ID], [REVISION]) 
 VALUES(@EMP_NO,@YEAR,@GRPID,@TYPE,@RCB_NO,@COMPY_NAME,@DATE_SOG,@DATE_ESO,@PRICE_SO,@MKT_VAL_SOG,@MKT_VAL_ESO,@NUM_SHARE_ACQ,@EESOP,@CSOP,@GROSS_NQTE,@GROSS_SOG,@REMARK1,@REMARK2,@SHARE_TYPE,@ERIS,@COMPANYCODE, @REC_ID, @REVISION)";


            // The two date parameters are left out of this initializer. They are added below with
            // a NULL substitution.
            param = new Dictionary<string, object>{
                                        {dbconn.ParamSyntax + "EMP_NO",obj.EMP_NO},
                                        {dbconn.ParamSyntax + "YEAR",obj.YEAR},
                                        {dbconn.ParamSyntax + "GRPID",obj.GRPID},
                                        {dbconn.ParamSyntax + "TYPE",obj.TYPE},
                                        {dbconn.ParamSyntax + "RCB_NO",obj.RCB_NO},
                                        {dbconn.ParamSyntax + "COMPY_NAME",obj.COMPY_NAME},
                                        {dbconn.ParamSyntax + "PRICE_SO",obj.PRICE_SO},
                                        {dbconn.ParamSyntax + "MKT_VAL_SOG",obj.MKT_VAL_SOG},
                                        {dbconn.ParamSyntax + "MKT_VAL_ESO",obj.MKT_VAL_ESO},
                                        {dbconn.ParamSyntax + "NUM_SHARE_ACQ",obj.NUM_SHARE_ACQ},
                                        {dbconn.ParamSyntax + "EESOP",obj.EESOP},
                                        {dbconn.ParamSyntax + "CSOP",obj.CSOP},
                                        {dbconn.ParamSyntax + "GROSS_NQTE",obj.GROSS_NQTE},
                                        {dbconn.ParamSyntax + "GROSS_SOG",obj.GROSS_SOG},
                                        {dbconn.ParamSyntax + "REMARK1",obj.REMARK1},
                                        {dbconn.ParamSyntax + "REMARK2",obj.REMARK2},
                                        {dbconn.ParamSyntax + "SHARE_TYPE",obj.SHARE_TYPE},
                                        {dbconn.ParamSyntax + "ERIS",obj.ERIS},
                                        {dbconn.ParamSyntax + "COMPANYCODE",obj.COMPANYCODE},
                                        {dbconn.ParamSyntax + "REC_ID",obj.REC_ID},
                                        {dbconn.ParamSyntax + "REVISION",obj.REVISION}
                                    };  
            // An unassigned DateTime holds its default value. That value is sent as a database
            // NULL, so an option with no grant or exercise date gets a NULL column rather than
            // that placeholder date.
            if(obj.DATE_SOG == default(DateTime))
                param.Add(dbconn.ParamSyntax + "DATE_SOG", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "DATE_SOG", obj.DATE_SOG);

            if (obj.DATE_ESO == default(DateTime))
                param.Add(dbconn.ParamSyntax + "DATE_ESO", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "DATE_ESO", obj.DATE_ESO);

            try
            {

                // Runs inside the caller's transaction, if the connection has one. Commit or
                // rollback is up to the caller.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);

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
        /// Despite the name, this rewrites GRPID, the two gross amounts, EESOP, CSOP, ERIS and
        /// REVISION on the single row whose INC_NO matches. All other columns keep their stored
        /// values.
        /// </summary>
        public void UpdateGRPIDByID(ShareOptions obj, DbConnect dbconn)
        {
            string sqlStatement = "UPDATE APPD8B SET GRPID=@GRPID,GROSS_NQTE=@GROSS_NQTE,GROSS_SOG=@GROSS_SOG,EESOP=@EESOP,CSOP=@CSOP,ERIS=@ERIS,REVISION=@REVISION WHERE INC_NO=@INC_NO";
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            // INC_NO is the only key in the WHERE clause. An INC_NO that matches no row updates
            // nothing, and the code raises no error in that case unless ErrMsg is set.
            param = new Dictionary<string, object>{
                                        {dbconn.ParamSyntax + "GRPID",obj.GRPID},
                                        {dbconn.ParamSyntax + "GROSS_NQTE",obj.GROSS_NQTE},
                                        {dbconn.ParamSyntax + "GROSS_SOG",obj.GROSS_SOG},
                                        {dbconn.ParamSyntax + "EESOP",obj.EESOP},
                                        {dbconn.ParamSyntax + "CSOP",obj.CSOP},
                                        {dbconn.ParamSyntax + "ERIS",obj.ERIS},
                                        {dbconn.ParamSyntax + "INC_NO",obj.INC_NO},
                                        {dbconn.ParamSyntax + "REVISION",obj.REVISION}
                                    };
            try
            {

                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);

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
        /// Only EMP_NO, YEAR and COMPANYCODE are read from obj. Every row matching those three
        /// values is removed, whatever its TYPE or GRPID, so a later Insert per row rebuilds the
        /// set.
        /// </summary>
        public void DeleteEmpShareOption(ShareOptions obj, DbConnect dbConn)
        {
            Dictionary<string, object> dicItem = new Dictionary<string, object>();

            try
            {
                string sqlStatement = "DELETE FROM APPD8B WHERE EMP_NO = @EMP_NO AND [YEAR]=@YEAR AND COMPANYCODE=@COMPANYCODE";
                sqlStatement = sqlStatement.Replace("@", dbConn.ParamSyntax);

                dicItem = new Dictionary<string, object>{
                                                {dbConn.ParamSyntax + "EMP_NO", obj.EMP_NO},
                                                {dbConn.ParamSyntax + "YEAR", obj.YEAR},
                                                {dbConn.ParamSyntax + "COMPANYCODE", obj.COMPANYCODE}
                                            };

                // Runs under dbTrans, so the caller can roll back this delete together with any
                // inserts that follow it.
                dbConn.ExecuteNonQuery(sqlStatement, dbConn.dbTrans, dicItem);

                // A non-blank ErrMsg is raised as an exception, the same check used after every
                // other database call in this class.
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dicItem = null;
            }
        }
        #endregion
    }
}
