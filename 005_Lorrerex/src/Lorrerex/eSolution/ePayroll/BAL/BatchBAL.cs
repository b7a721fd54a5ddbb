/*
 * Business-layer wrapper that passes batch queries and changes through to BatchDAL on a database
 * connection. Every method builds a DbToken from the AccessToken with
 * MiscBAL.initsqlserverDbToken, then either reuses the DbConnect already held in zo or opens a new
 * one. The ExistHere flag records which case applies, so finally closes only a connection the
 * method opened itself. Reads return the DAL's DataSet as is or map DataTable rows into Batch
 * objects, and writes return nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Web.Script.Serialization;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class.Payroll.BusinessLogic;
using Lorrerex.eSolution.Class.HumanResource.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class BatchBAL : BaseBAL, IBatchBAL
    {
        public BatchBAL()
        {

        }
        public BatchBAL(DbConnect dbconnect)
            : base(dbconnect)
        {

        }

        /// <summary>
        /// Returns the DataSet from BatchDAL unchanged. The token is built inside try, so a failure
        /// there also goes through catch and finally.
        /// </summary>
        public DataSet LoadQuerybyBatchPeriodCycle(Batch BatchObj, AccessToken AccessObj)
        {
            DataSet ds = new DataSet();
            BatchDAL BatchDALdalobj = new BatchDAL();
            bool ExistHere = false;
            try
            {
                DbToken m_dbToken = MiscBAL.initsqlserverDbToken(AccessObj);
                // A connection already in zo stays open for whoever set it. Only when zo is null
                // does the method open one and set ExistHere so that finally closes it.
                if (zo == null)
                {
                    ExistHere = true;
                    zo = new DbConnect();
                    zo.OpenConnection(m_dbToken);
                }
                ds = BatchDALdalobj.LoadQuerybyBatchPeriodCycle(BatchObj, zo);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Closing the connection and setting zo back to null lets the next call on this
                // object open its own connection again.
                if (ExistHere)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Returns an empty list, not null, when the DAL yields null or a table with no rows.
        /// </summary>
        public List<Batch> LoadByPeriodCycle(Period period, Cycle cycle, AccessToken AccessObj)
        {
            DataTable dt = new DataTable();
            BatchDAL BatchDALdalobj = new BatchDAL();
            Batch BatchObj = new Batch();
            List<Batch> BatchObjs = new List<Batch>();
            bool ExistHere = false;
            try
            {
                DbToken m_dbToken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (zo == null)
                {
                    ExistHere = true;
                    zo = new DbConnect();
                    zo.OpenConnection(m_dbToken);
                }
                dt = BatchDALdalobj.LoadByPeriodCycle(period, cycle, zo);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        BatchObj = new Batch();
                        // Each row becomes one Batch, and both BATCH_GROUP and DESCRIPTION take
                        // the row's first column as a string.
                        BatchObj.BATCH_GROUP = dt.Rows[i][0].ToString();
                        BatchObj.DESCRIPTION = dt.Rows[i][0].ToString();
                        BatchObjs.Add(BatchObj);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (ExistHere)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return BatchObjs;
        }

        /// <summary>
        /// Unlike the query methods, the DbToken is built before try, so an error there reaches the
        /// caller directly and zo is left untouched.
        /// </summary>
        public void Insert(Batch batch, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            BatchDAL BatchDALObj = new BatchDAL();
            bool ExistHere = false;
            try
            {
                if (zo == null)
                {
                    ExistHere = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                BatchDALObj.Insert(batch, zo);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Only the local reference is released here. Whether zo is closed still depends on
                // ExistHere.
                BatchDALObj = null;
                if (ExistHere)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Follows the same connection rule as Insert. Nothing is returned, so a failure shows only
        /// as an exception.
        /// </summary>
        public void Delete(Batch batch, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            BatchDAL BatchDALObj = new BatchDAL();
            bool ExistHere = false;
            try
            {
                if (zo == null)
                {
                    ExistHere = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                BatchDALObj.Delete(batch, zo);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                BatchDALObj = null;
                if (ExistHere)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }


        /// <summary>
        /// Passes the batch to BatchDAL.UpdateByReportId on either the existing or a newly opened
        /// connection.
        /// </summary>
        public void UpdateByReportID(Batch batch, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            BatchDAL BatchDALObj = new BatchDAL();
            bool ExistHere = false;
            try
            {
                if (zo == null)
                {
                    ExistHere = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                BatchDALObj.UpdateByReportId(batch, zo);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                BatchDALObj = null;
                if (ExistHere)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

    }
}
