/*
 * Extends _P_HTRX with an optional connection and transaction pair that the parameterless
 * constructor leaves null.
 */
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Core;

namespace Lorrerex.PayrollCore.BusinessLogic
{
    public class P_HTRX : _P_HTRX
    {
        public System.Data.IDbConnection connection;
        public System.Data.IDbTransaction transaction;

        /// <summary>
        /// Yields 'T' only when TRIAL_RUN is exactly "T"; any other value, including null, yields
        /// 'F'.
        /// </summary>
        public char TRIAL_RAN { get { if (this.TRIAL_RUN == "T") return 'T'; else return 'F'; } }

        public P_HTRX()
        {
        }

        public P_HTRX(System.Data.IDbConnection connection, System.Data.IDbTransaction transaction)
        {
            this.connection = connection;
            this.transaction = transaction;
        }
    }
}
