/*
 * Appends rows to the message log through a new data-access object on each call, stamped with the
 * local time from DateTime.Now. The short LogThis stores only the text and saves with Save(0). The
 * long one also fills MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME and TRANSTYPE, then saves with
 * Save(1). Both catch every exception and return false instead, so a failed write shows only
 * through the return value.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Lorrerex.PayrollCore.BusinessLogic
{
    /// <summary>
    /// Writes message log rows. The connection and transaction given to the constructor are kept in
    /// private fields, and each entry is created from the CONNECTIONS property and the stored
    /// transaction.
    /// </summary>
    public class MESSAGELOG : DataAccess._MESSAGELOG
    {
        private IDbConnection _CONNECTIONS;
        private IDbTransaction _TRANSACTIONS;

        /// <summary>
        /// Setting this after construction changes the connection used by later LogThis calls, but
        /// the transaction stays the one given to the constructor.
        /// </summary>
        public IDbConnection CONNECTIONS
        {
            get { return _CONNECTIONS; }
            set { _CONNECTIONS = value; }
        }

        /// <summary>
        /// With this constructor the connection and transaction stay null until CONNECTIONS is set.
        /// The transaction has no setter, so it remains null.
        /// </summary>
        public MESSAGELOG() { }

        public MESSAGELOG(IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
        {
            _CONNECTIONS = CONNECTIONS;
            _TRANSACTIONS = TRANSACTIONS;
        }

        public bool LogThis(string sMESSAGE)
        {
            bool b = false;
            DataAccess._MESSAGELOG DALMessageLog = new DataAccess._MESSAGELOG(CONNECTIONS, _TRANSACTIONS);

            try
            {
                DALMessageLog.AddNew();
                DALMessageLog.TRANSTAMP = DateTime.Now;
                DALMessageLog.MSG = sMESSAGE;
                
                DALMessageLog.Save(0);

                b = true;

            }
            catch{}

            return b;
        }

        public bool LogThis(string sMESSAGE, int iMSG_ID, string sPAGE, string sPERIOD, string sCYCLE,
                                string sTABLE_NAME, string sTRANSTYPE)
        {
            bool b = false;
            DataAccess._MESSAGELOG DALMessageLog = new DataAccess._MESSAGELOG(CONNECTIONS, _TRANSACTIONS);

            try
            {
                DALMessageLog.AddNew();
                DALMessageLog.TRANSTAMP = DateTime.Now;
                DALMessageLog.MSG = sMESSAGE;
                DALMessageLog.MSG_ID = iMSG_ID;
                DALMessageLog.PAGE = sPAGE;
                DALMessageLog.PERIOD = sPERIOD;
                DALMessageLog.CYCLE = sCYCLE;
                DALMessageLog.TABLE_NAME = sTABLE_NAME;
                DALMessageLog.TRANSTYPE = sTRANSTYPE;

                DALMessageLog.Save(1);

                b = true;

            }
            catch { }

            return b;
        }
    }
}
