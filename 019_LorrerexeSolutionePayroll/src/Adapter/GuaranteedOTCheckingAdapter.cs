/*
 * Runs the GuaranteedOTCheckingReport stored procedure with the caller's parameters and loads its
 * result into the named table of the DbConnect.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class GuaranteedOTCheckingAdapter
    {
        #region Private Fields
        private DataTable dtGuaranteedOtChecking; 
        #endregion

        private string _ErrMsg;
        public string ErrMsg
        {
            get { return _ErrMsg; }
            set { _ErrMsg = value; }
        }

        #region constructor
        public GuaranteedOTCheckingAdapter()
        {
            this.dtGuaranteedOtChecking = new DataTable();
        }
        #endregion
        #region public function

        /// <summary>
        /// Passes the parameter dictionary and target table name to the stored procedure call and
        /// returns its success flag. Callers read the rows from DbConn under sTableName.
        /// </summary>
        public bool getData(ref DbConnect DbConn, bool bWithTrans, Dictionary<String, object> param, string sTableName)
        {

            bool bResult;

            bResult = DbConn.ExecuteStoredProcedure("GuaranteedOTCheckingReport", sTableName, param);
            if (!bResult)
            {
                return false;
            }
            else
            {
                return bResult;
            }

        }     
        #endregion


    }
}
