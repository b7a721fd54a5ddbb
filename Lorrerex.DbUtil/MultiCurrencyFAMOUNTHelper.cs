using System.Data;
using System.Text.RegularExpressions;

namespace Lorrerex.DbUtil
{
    /// <summary>
    /// Runs pay-history statements through a DbConnect. For a multi-currency company the amounts
    /// are read in the payment currency: AMT_EE and AMT_ER are taken from FAMOUNT_EE and
    /// FAMOUNT_ER, and the result columns keep the AMT_EE / AMT_ER names the callers read.
    /// Otherwise the statement runs as it is.
    /// </summary>
    public class MultiCurrencyFAMOUNTHelper
    {
        private static readonly Regex AmountColumn = new Regex(@"\bAMT_(EE|ER)\b", RegexOptions.IgnoreCase);

        protected bool bMultiCurrency;

        public MultiCurrencyFAMOUNTHelper(bool isMultiCurrency)
        {
            bMultiCurrency = isMultiCurrency;
        }

        public bool IsMultiCurrency
        {
            get { return bMultiCurrency; }
        }

        protected string Statement(string SQL)
        {
            return bMultiCurrency ? AmountColumn.Replace(SQL, "FAMOUNT_$1") : SQL;
        }

        protected void RenameColumns(DataTable table)
        {
            if (!bMultiCurrency || table == null) return;
            foreach (string side in new[] { "EE", "ER" })
            {
                if (table.Columns.Contains("FAMOUNT_" + side) && !table.Columns.Contains("AMT_" + side))
                    table.Columns["FAMOUNT_" + side].ColumnName = "AMT_" + side;
            }
        }

        public bool OpenTable(DbConnect dbConnect, string SQL, bool WithTrans, string tableName)
        {
            bool ok = dbConnect.OpenTable(Statement(SQL), WithTrans, tableName);
            RenameColumns(dbConnect.dbDataSet.Tables[tableName]);
            return ok;
        }

        public bool OpenTable(DbConnect dbConnect, string SQL, ref DataTable dataTable)
        {
            bool ok = dbConnect.OpenTable(Statement(SQL), ref dataTable);
            RenameColumns(dataTable);
            return ok;
        }

        public bool FillTable(DbConnect dbConnect, string SQL, DataTable dataTable)
        {
            bool ok = dbConnect.FillTable(Statement(SQL), dbConnect.dbTrans, dataTable);
            RenameColumns(dataTable);
            return ok;
        }

        public bool ExecuteNonQuery(DbConnect dbConnect, string SQL, bool WithTrans)
        {
            return dbConnect.ExecuteNonQuery(Statement(SQL), WithTrans);
        }
    }
}
