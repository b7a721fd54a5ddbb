using System.Data;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// The currency codes: the CODE rows of category CUR (as PayrollRunAdapter.GetCurrency reads them),
    /// loaded by the pay entry pages for their currency lists.
    /// </summary>
    public class _CURRENCY : _CODETABLE
    {
        public _CURRENCY(IDbConnection connection, IDbTransaction transaction) : base(connection, transaction)
        {
        }

        public override bool LoadAll()
        {
            return LoadByKey("CUR");
        }
    }
}
