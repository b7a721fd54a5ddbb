/*
 * Reads and writes per-company overtime cap rows in CUSTOM_COMPANY_OT_CAPPING through a DbConnect
 * that the caller supplies. The two load methods run a query into a named table of
 * dbConn.dbDataSet and read the result from there. Insert, update and delete run one parameterised
 * statement inside dbConn.dbTrans and turn any message left in dbConn.ErrMsg into an exception.
 * Company code is the key for loadOne, update and delete; ID is read but never used to find a row.
 * Parameter markers are written as "@" and rewritten to dbConn.ParamSyntax, and the dictionary
 * keys are built with the same prefix so the two match.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class CompanyOtCappingAdapter
    {
        private string ErrMsg;
        /// <summary>
        /// Table name joined into every statement. loadAll and loadOne also pass the same text
        /// separately as the dataset table name, so both places must change together.
        /// </summary>
        private string TableName = "CUSTOM_COMPANY_OT_CAPPING";

        public CompanyOtCappingAdapter() { }

        /// <summary>
        /// A failed query stores the message in ErrMsg, and a query with no rows also returns a
        /// fresh table. Both cases give an empty table with no columns, and only ErrMsg tells them
        /// apart.
        /// </summary>
        public System.Data.DataTable loadAll(ref DbConnect dbConn)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            Dictionary<string, Object> parameters = new Dictionary<string, Object>();
            string sql = "SELECT ID,COMPANY_CODE,VALUE FROM " + this.TableName;

            Boolean openTable = dbConn.OpenTable(sql, "CUSTOM_COMPANY_OT_CAPPING", parameters);

            if (!openTable)
            {
                ErrMsg = dbConn.ErrMsg;
                return new System.Data.DataTable();
            }

            if (dbConn.dbDataSet.Tables["CUSTOM_COMPANY_OT_CAPPING"] != null && dbConn.dbDataSet.Tables["CUSTOM_COMPANY_OT_CAPPING"].Rows.Count > 0)
            {
                // The table handed back is the same object held in dbConn.dbDataSet, not a copy.
                dt = dbConn.dbDataSet.Tables["CUSTOM_COMPANY_OT_CAPPING"];
            }

            return dt;
        }

        /// <summary>
        /// Finds the cap row for one company code. A failed query throws, while no match returns
        /// the new object without setting any of its fields.
        /// </summary>
        public CompanyOtCapping loadOne(ref DbConnect dbConn, string companyCode)
        {
            CompanyOtCapping companyOtCapping = new CompanyOtCapping();
            System.Data.DataTable dtCompanyOtCapping = new System.Data.DataTable();
            string sql = "SELECT ID,COMPANY_CODE,VALUE FROM " + this.TableName + " where COMPANY_CODE = @COMPANY_CODE";
            // Every "@" is rewritten. For example, if ParamSyntax were ":", "@COMPANY_CODE" would
            // become ":COMPANY_CODE", matching the key built below.
            sql = sql.Replace("@", dbConn.ParamSyntax);

            Dictionary<string, Object> parameters = new Dictionary<string, object>
            {
                {dbConn.ParamSyntax + "COMPANY_CODE", companyCode }
            };

            Boolean openTable = dbConn.OpenTable(sql, "CUSTOM_COMPANY_OT_CAPPING", parameters);

            if (!openTable)
            {
                ErrMsg = dbConn.ErrMsg;
                // On failure the error is kept in ErrMsg and thrown, so it is not mistaken for
                // "no cap set".
                throw new Exception(dbConn.ErrMsg);
            }

            if (dbConn.dbDataSet.Tables["CUSTOM_COMPANY_OT_CAPPING"] != null && dbConn.dbDataSet.Tables["CUSTOM_COMPANY_OT_CAPPING"].Rows.Count > 0)
            {
                dtCompanyOtCapping = dbConn.dbDataSet.Tables["CUSTOM_COMPANY_OT_CAPPING"];
                // Only the first row is read if several share the code. The direct casts require
                // ID to come back as int and VALUE as double, so a NULL VALUE makes the cast
                // throw.
                companyOtCapping.ID = (int)dtCompanyOtCapping.Rows[0]["ID"];
                companyOtCapping.Company_Code = dtCompanyOtCapping.Rows[0]["COMPANY_CODE"].ToString().Trim();
                companyOtCapping.Value = (double)dtCompanyOtCapping.Rows[0]["VALUE"];
            }

            return companyOtCapping;
        }

        /// <summary>
        /// Runs inside whatever transaction dbConn.dbTrans holds, so the caller decides when it
        /// commits. All four audit fields are taken from the object as given.
        /// </summary>
        public bool insert(DbConnect dbConn, CompanyOtCapping companyOtCapping)
        {
            string sql = " INSERT INTO " + this.TableName + "\r\n" +
                         " ([COMPANY_CODE],[VALUE],[CREATED_BY],[CREATED_DATE],[CHANGED_BY],[CHANGED_DATE]) \r\n" +
                         " VALUES (@COMPANY_CODE,@VALUE,@CREATED_BY,@CREATED_DATE,@CHANGED_BY,@CHANGED_DATE) ";
            sql = sql.Replace("@", dbConn.ParamSyntax);

            Dictionary<string, Object> parameters = new Dictionary<string, object>
            {
                {dbConn.ParamSyntax + "COMPANY_CODE", companyOtCapping.Company_Code },
                {dbConn.ParamSyntax + "VALUE", companyOtCapping.Value },
                {dbConn.ParamSyntax + "CREATED_BY", companyOtCapping.CreatedBy },
                {dbConn.ParamSyntax + "CREATED_DATE", companyOtCapping.CreatedDate },
                {dbConn.ParamSyntax + "CHANGED_BY", companyOtCapping.ChangedBy },
                {dbConn.ParamSyntax + "CHANGED_DATE", companyOtCapping.ChangedDate }
            };

            try
            {
                dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, parameters);

                // ExecuteNonQuery reports problems through dbConn.ErrMsg, so any non-blank message
                // after the call is raised as an exception.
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
                parameters = null;
            }

            // Reached only when no exception was thrown, so every failure shows up as an exception
            // and the method returns true on every path that returns.
            return true;
        }

        /// <summary>
        /// Finds the row by Company_Code and changes only VALUE and the CHANGED_* fields. ID and
        /// the CREATED_* fields are left as stored.
        /// </summary>
        public bool update(DbConnect dbConn, CompanyOtCapping companyOtCapping)
        {
            string sql = " UPDATE " + this.TableName + "\r\n" +
                         " SET [VALUE]=@VALUE,[CHANGED_BY]=@CHANGED_BY,[CHANGED_DATE]=@CHANGED_DATE\r\n" +
                         " WHERE [COMPANY_CODE] = @COMPANY_CODE ";
            sql = sql.Replace("@", dbConn.ParamSyntax);

            Dictionary<string, Object> parameters = new Dictionary<string, object>
            {
                {dbConn.ParamSyntax + "COMPANY_CODE", companyOtCapping.Company_Code },
                {dbConn.ParamSyntax + "VALUE", companyOtCapping.Value },
                {dbConn.ParamSyntax + "CHANGED_BY", companyOtCapping.ChangedBy },
                {dbConn.ParamSyntax + "CHANGED_DATE", companyOtCapping.ChangedDate }
            };

            try
            {
                // The number of rows changed is not read here.
                dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, parameters);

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
                parameters = null;
            }

            return true;
        }

        /// <summary>
        /// Only Company_Code is taken from the object, and every row with that code is removed.
        /// </summary>
        public bool delete(DbConnect dbConn, CompanyOtCapping companyOtCapping)
        {
            string sql = " DELETE FROM " + this.TableName + "\r\n" +
                         " WHERE [COMPANY_CODE] = @COMPANY_CODE";
            sql = sql.Replace("@", dbConn.ParamSyntax);

            Dictionary<string, Object> parameters = new Dictionary<string, object>
            {
                {dbConn.ParamSyntax + "COMPANY_CODE", companyOtCapping.Company_Code }
            };

            try
            {
                dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, parameters);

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
                parameters = null;
            }

            return true;
        }
    }
}
