/*
 * Runs three read-only stored procedures for back-pay data through a connection the caller
 * supplies. Each call fills one shared DataTable and returns it. On failure the call returns null
 * and copies the connection's error message into ErrMsg.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class BackPayAdapter
    {
        /// <summary>
        /// Created once in the constructor and passed by ref on every call, so each successful call
        /// returns this same object rather than a new table.
        /// </summary>
        DataTable dtBackPay;
        /// <summary>
        /// Only written on failure, so a later successful call leaves the previous message in
        /// place.
        /// </summary>
        private string _ErrMsg;
        public string ErrMsg
        {
            get { return _ErrMsg; }
            set { _ErrMsg = value; }
        }
        public BackPayAdapter()
        {
            dtBackPay = new DataTable();
        }
        public DataTable BackPay_GetAll(ref DbConnect DbConn, Dictionary<string, Object> para)
        {
            if (!DbConn.ExecuteStoredProcedure("BackPay_GetAll", ref dtBackPay, para))
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }
            return dtBackPay;
        }

        public DataTable BackPay_GetByPayCode(ref DbConnect DbConn, Dictionary<string, Object> para)
        {
            if (!DbConn.ExecuteStoredProcedure("BackPay_GetByPayCode", ref dtBackPay, para))
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }
            return dtBackPay;
        }

        public DataTable BackPay_GetGroupExcludeFrom(ref DbConnect DbConn, Dictionary<string, Object> para)
        {
            if (!DbConn.ExecuteStoredProcedure("BackPay_GetGroupExcludeFrom", ref dtBackPay, para))
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }
            return dtBackPay;
        }
    }
}
