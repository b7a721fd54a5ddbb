/*
 * Business-layer wrapper over GLCustomMappingDAL for loading, inserting, updating and deleting
 * custom GL mappings. Every public method brackets its DAL call with initializeDbConn and
 * releaseDbConn, which share the dbconn and ownsDbConn fields. A connection is opened only when
 * dbconn is null, and only a connection opened that way is closed afterwards. The load methods
 * wrap the DAL's DataTable in a new DataSet. The write methods turn a DAL exception into errMsg
 * text and a false return.
 */
using System;
using System.Data;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class GLCustomMappingBAL: BaseBAL, IGLCustomMappingBAL
    {
        private GLCustomMappingDAL glCustomMappingDAL;
        private DbConnect dbconn;
        /// <summary>
        /// True only while dbconn holds a connection that initializeDbConn opened. A connection
        /// passed to the constructor leaves this false, so releaseDbConn never closes that
        /// connection.
        /// </summary>
        private bool ownsDbConn;

        public GLCustomMappingBAL()
            : base()
        {
            this.glCustomMappingDAL = new GLCustomMappingDAL();
        }

        public GLCustomMappingBAL(DbConnect dbconnect)
            : base(dbconnect)
        {
            this.glCustomMappingDAL = new GLCustomMappingDAL();
            this.dbconn = dbconnect;
        }

        public DataSet LoadAll(AccessToken accesstoken)
        {
            // Opens dbconn only when it is null; releaseDbConn closes a connection opened here
            // and sets it back to null, so later calls on the same instance open a new one.
            this.initializeDbConn(accesstoken);
            DataTable dt = this.glCustomMappingDAL.LoadByAll(this.dbconn);
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            this.releaseDbConn();
            return ds;
        }

        public DataSet Load(GLCustomMapping glCustomMapping, AccessToken accesstoken)
        {
            this.initializeDbConn(accesstoken);
            DataTable dt = this.glCustomMappingDAL.LoadByObject(glCustomMapping, this.dbconn);
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            this.releaseDbConn();
            return ds;
        }

        public DataSet LoadAllCondition(GLCustomMapping glCustomMapping, AccessToken accesstoken)
        {
            this.initializeDbConn(accesstoken);
            DataTable dt = this.glCustomMappingDAL.LoadByAllWithCondition(glCustomMapping, this.dbconn);
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            this.releaseDbConn();
            return ds;
        }

        public DataSet LoadByID(GLCustomMapping glCustomMapping, AccessToken accesstoken)
        {
            this.initializeDbConn(accesstoken);
            DataTable dt = this.glCustomMappingDAL.LoadByID(glCustomMapping, this.dbconn);
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            this.releaseDbConn();
            return ds;
        }

        /// <summary>
        /// errMsg must be empty on entry, because the result is errMsg == "". A null or non-empty
        /// incoming value yields false even when the DAL call succeeds. Exceptions are caught, not
        /// rethrown, and the connection is released before returning.
        /// </summary>
        public bool Insert(GLCustomMapping glCustomMapping, AccessToken accesstoken, ref string errMsg)
        {
            this.initializeDbConn(accesstoken);
            try
            {
                this.glCustomMappingDAL.insert(glCustomMapping, this.dbconn);
            }
            catch (Exception err)
            {
                errMsg = err.Message;
            }
            this.releaseDbConn();
            return (errMsg == "");
        }

        /// <summary>
        /// Same error contract as Insert: the exception text goes into errMsg, and success means
        /// errMsg is still "".
        /// </summary>
        public bool Update(GLCustomMapping glCustomMapping, AccessToken accesstoken, ref string errMsg)
        {
            this.initializeDbConn(accesstoken);
            try
            {
                this.glCustomMappingDAL.update(glCustomMapping, this.dbconn);
            }
            catch (Exception err)
            {
                errMsg = err.Message;
            }
            this.releaseDbConn();
            return (errMsg == "");
        }

        /// <summary>
        /// Same error contract as Insert. A failed delete reports only the exception message.
        /// </summary>
        public bool Delete(GLCustomMapping glCustomMapping, AccessToken accesstoken, ref string errMsg)
        {
            this.initializeDbConn(accesstoken);
            try
            {
                this.glCustomMappingDAL.delete(glCustomMapping, this.dbconn);
            }
            catch (Exception err)
            {
                errMsg = err.Message;
            }
            this.releaseDbConn();
            return (errMsg == "");
        }

        /// <summary>
        /// Builds the DbToken on every call, even when an existing connection is reused. IsEncrypt
        /// is copied from the token only onto a connection opened here, so a supplied connection
        /// keeps its own setting.
        /// </summary>
        private void initializeDbConn(AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool closeConnection = false;
            // The local closeConnection flag is set but never read; ownership is tracked in ownsDbConn.
            if (this.dbconn == null)
            {
                closeConnection = true;
                this.ownsDbConn = true;
                this.dbconn = new DbConnect();
                this.dbconn.OpenConnection(dbToken);
                this.dbconn.IsEncrypt = accesstoken.IsEncrypt;
            }
        }

        /// <summary>
        /// Testing ownsDbConn keeps a caller's connection open. Resetting both fields lets the next
        /// call on this instance open a fresh connection.
        /// </summary>
        private void releaseDbConn()
        {
            if (this.dbconn != null && this.ownsDbConn)
            {
                this.dbconn.CloseConnection();
                this.dbconn = null;
                this.ownsDbConn = false;
            }
        }
    }
}
