/*
 * Loads bonus payout rows for a query through the given IDBMS.
 */
using IEpayroll.Interfaces;
using System.Collections.Generic;
using Lorrerex.DB.Helpers.Repository;
namespace IEpayroll.Interfaces
{
    public interface IBonusPayoutHandler
    {
        List<IBonusPayoutModel> Load(IDBMS idbms, IQueryModel query);
    }
}
