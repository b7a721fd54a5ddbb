/*
 * Runs a PHeader's detail SQL into one DataSet and imports TableRef rows, each on a single
 * database connection. RetrieveData loads a header and its details, then passes each detail
 * through SQLBAL, and ImportData deletes and inserts TableRef rows while collecting the
 * connection's message after each insert. Both methods open and later close their own connection
 * only when the inherited dbconnect is null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class CircleEnterpriseBAL : BaseBAL, ICircleEnterpriseBAL
    {
        public CircleEnterpriseBAL() { }

        public CircleEnterpriseBAL(DbConnect dbconnect)
            : base(dbconnect) { }


        public DataSet RetrieveData(PHeader pheader, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            int rowcount = 0;

            bool createConn = false;
            PDetailBAL pDetailBAL;
            PHeaderBAL pHeaderBAL;
            SQLBAL sqlBAL;

            try
            {
                if (dbconnect == null)
                {
                    createConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                }

                // The child BALs are given this call's connection, so the header load, detail load
                // and SQL runs all use it rather than opening a second one.
                pDetailBAL = new PDetailBAL(dbconnect);
                pHeaderBAL = new PHeaderBAL(dbconnect);
                sqlBAL = new SQLBAL(dbconnect);

                // PHAutomated is set before the header is loaded, and the caller's pheader object
                // is changed through ref.
                pheader.PHAutomated = true;

                // LoadSingle must run before LoadInDepth, which fills pheader.PDetail, the list
                // the loop below walks.
                pHeaderBAL.LoadSingle(ref pheader, accesstoken);
                pDetailBAL.LoadInDepth(ref pheader, accesstoken);

                // Holds one message slot per detail, filled by ProcessSQLTable through ref;
                // rowcount is also passed by ref and shared across every call.
                string[] errmsgs = new string[pheader.PDetail.Count];


                for (int i = 0; i < pheader.PDetail.Count; i++)
                {
                    if (sqlBAL.ProcessSQLTable(accesstoken, pheader.PDetail[i], ref ds, ref errmsgs[i], true, ref rowcount,
                    true) == 0)
                    {
                        // When ProcessSQLTable returns 0, the last table in ds is renamed to that
                        // detail's message, so the caller finds the message as a table name.
                        ds.Tables[ds.Tables.Count - 1].TableName = errmsgs[i];
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                pDetailBAL = null;
                pHeaderBAL = null;
                sqlBAL = null;


                if (createConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }


            return ds;
        }

        /// <summary>
        /// Returns one entry per TableRef in input order; each entry is dbconnect.ErrMsg as it
        /// stands right after that row's insert.
        /// </summary>
        public List<string> ImportData(List<TableRef> tablerefs, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            SQLBAL SQLBAL;
            List<string> lstOfValidateMsg = new List<string>();
            TableRefDAL tablerefDAL = new TableRefDAL();
            bool createConn = false;
            int rowcount = 0;

            try
            {
                if (dbconnect == null)
                {
                    createConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                }

                SQLBAL = new SQLBAL(dbconnect);

                // Existing entries are deleted only when the table already has rows, and every
                // delete, matched on employee number and field, finishes before the first insert.
                rowcount = tablerefDAL.RowCount(dbconnect);
                if (rowcount > 0)
                {
                    for (int j = 0; j < tablerefs.Count; j++)
                    {
                        tablerefDAL.DeletebyEmployeeNumberandField(tablerefs[j], dbconnect);
                    }
                }


                for (int i = 0; i < tablerefs.Count; i++)
                {

                    tablerefDAL.InsertEmployeeNumberandFieldandValueEEandFrequency(tablerefs[i], dbconnect);
                    lstOfValidateMsg.Add(dbconnect.ErrMsg);

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                tablerefDAL = null;

                if (createConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            return lstOfValidateMsg;
        }

    }
}
