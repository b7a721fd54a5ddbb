using System;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Business layer for payroll run numbers; each method reuses the inherited connection zo when
    /// one was passed in, otherwise opens its own and closes it afterwards.
    /// </summary>
    public class GenerateRunNoBAL:BaseBAL
    {
        public GenerateRunNoBAL()
        {
        }

        public GenerateRunNoBAL(DbConnect dbconnect)
            : base(dbconnect)
        { }

        public DataSet Load(GenerateRunNo generateRunNo,AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken); // create DbToken based on accessToken
            
            DataTable datable = new DataTable();
            DataSet dataset = new DataSet();
            GenerateRunNoDAL generateRunNoDAL = new GenerateRunNoDAL();
            bool closeConnection=false; // by default dont close the connection
            try
            {
                // A null zo means no caller-supplied connection, so this method owns the one it
                // opens and must close it in finally.
                if (this.zo == null)
                {
                    closeConnection = true; // taking responsibility for closing the connection
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);// get DbConnect
                }

                datable = generateRunNoDAL.Load(generateRunNo,zo);
                dataset.Tables.Add(datable);

            }
            catch (Exception genEx)
            {
                throw;
            }
            finally
            {
                // Only a connection opened here is closed; a shared connection stays open for the
                // caller.
                if (closeConnection) // close the connection if this method open the connection
                {
                    zo.CloseConnection();
                    // Resetting zo to null lets the next call on this instance open a fresh
                    // connection instead of reusing a closed one.
                    zo = null;
                }
                generateRunNoDAL = null;
            }

            return dataset;
        }

        public Boolean Insert(GenerateRunNo generateRunNo, AccessToken acessToken)
        {
            DataTable generateRunNoTab = new DataTable();

            DbToken dbToken = MiscBAL.initsqlserverDbToken(acessToken);

            GenerateRunNoDAL generateRunNoDAL = new GenerateRunNoDAL();
            bool closeConnection = false; // by default dont close the connection

            try
            {
                // Same ownership rule as Load: open only when no connection was supplied.
                if (this.zo == null)
                {
                    closeConnection = true; // taking responsibility for closing the connection
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);// get DbConnect
                }

                
                bool insStatus = generateRunNoDAL.Insert(generateRunNo, zo);

                // The commit happens only on success, and it runs on a shared connection too, so a
                // caller's pending work on that connection is committed with it.
                if (insStatus)
                    zo.TransCommit();

                return insStatus;
            }
            catch (Exception genEx)
            {
                throw genEx;
            }
            finally
            {
                generateRunNoDAL = null;

                if (closeConnection) // close the connection if this method open the connection
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        public Boolean Update(GenerateRunNo generateRunNo, AccessToken accessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);

            GenerateRunNoDAL generateRunNoDAL = new GenerateRunNoDAL();
            bool closeConnection = false; // by default dont close the connection

            try
            {
                // Update issues no TransCommit here, unlike Insert.
                if (this.zo == null)
                {
                    closeConnection = true;// taking responsibility for closing the connection
                    zo= new DbConnect();
                    zo.OpenConnection(dbtoken); // get DbConnect;
                }

                
                return generateRunNoDAL.Update(generateRunNo, zo);
            }
            catch (Exception genEx)
            {
                throw;
            }
            finally
            {
                if (closeConnection)// close the conection if this method open the connection
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }
    }
}
