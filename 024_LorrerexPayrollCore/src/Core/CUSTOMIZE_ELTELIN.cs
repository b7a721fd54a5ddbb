/*
 * Computes a base figure for the overtime ceiling from basic pay plus allowance. When that sum
 * exceeds a non-zero max, the allowance is swapped for the sum of selected allowance pay codes
 * from the period's ALLOW transactions. The pay codes come from the MEMO of the
 * ePayroll/customize_company setup record as a semicolon list. GetAllowancePayment supplies the
 * rows, and every query runs on the connection and transaction given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    class CUSTOMIZE_ELTELIN
    {
        private readonly IDbConnection _connection;
        private readonly IDbTransaction _transaction;

        public CUSTOMIZE_ELTELIN(IDbConnection connection, IDbTransaction transaction)
        {
            this._connection = connection;
            this._transaction = transaction;
        }

        /// <summary>
        /// A max of 0 disables the cap. For example, basic 2000, allowance 800 and max 2500 give
        /// 2000 plus the custom allowance sum, while max 0 gives 2800.
        /// </summary>
        public double GetOvertimeCeilingElteLin(double basic, double allowance, double max, string empcode, string period)
        {
            double result = basic + allowance;
            if (max != 0)
            {
                if ((basic + allowance) > max)
                {
                    double allowanceCustomAmount = this.GetElteLinCustomAllowanceAmount(empcode, period);
                    result = basic + allowanceCustomAmount;
                }
            }

            return result;
        }

        private double GetElteLinCustomAllowanceAmount(string empcode, string period)
        {
            double result = 0;
            _E_SETUP0 E_SETUP0 = new _E_SETUP0(_connection, _transaction);

            E_SETUP0.LoadByKey("ePayroll", "customize_company");

            // Codes are split on ';' without trimming each entry, and are then matched against
            // trimmed PAYCODE values. An empty MEMO returns 0, so the ceiling becomes basic pay
            // alone.
            string[] performCodes = E_SETUP0.MEMO.Trim().Length != 0 ? E_SETUP0.MEMO.Trim().Split(';') : new string[0];

            if (performCodes == null || performCodes.Length == 0)
            {
                return result;
            }

            DataTable customerPaymentDataTable = this.GetAllowancePayment(period, empcode);

            if (customerPaymentDataTable == null || customerPaymentDataTable.Rows.Count == 0)
            {
                return result;
            }

            // Only rows for this employee count, and AMT_EE is read as a double.
            result = customerPaymentDataTable.AsEnumerable()
                .Where(r => r["EMPCODE"].ToString().Trim() == empcode && performCodes.Any(x => x.Equals(r["PAYCODE"].ToString().Trim()))).ToList()
                .Sum(x => x.Field<double>("AMT_EE"));

            return result;
        }

        public DataTable GetAllowancePayment(string period, string employee)
        {
            var result = new DataTable();
            DbConnect conn = new DbConnect();
            conn.dbConn = this._connection;
            conn.dbTrans = this._transaction;
            string sql = "SELECT * FROM [P_HTRX] WHERE [PERIOD] = @PERIOD AND [EMPCODE] = @EMPCODE AND [TRANSTYPE] = 'ALLOW';";

            // Every '@' in the SQL text is replaced with the parameter prefix returned by
            // GetParamSyntax.
            sql = sql.Replace("@", conn.GetParamSyntax());

            var pms = new Dictionary<string, object>();
            pms.Add("PERIOD", period);
            pms.Add("EMPCODE", employee);

            conn.FillTable(sql, conn.dbTrans, ref result, pms);
            return result;
        }
    }
}
