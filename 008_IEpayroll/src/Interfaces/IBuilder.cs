/*
 * Builds bonus payout rows from an IDBMS and a query model.
 */
using System.Collections.Generic;
using Lorrerex.DB.Helpers.Repository;

namespace IEpayroll.Interfaces
{
    public interface IBuilder
    {
        List<IBonusPayoutModel> SetBonusPayout(IDBMS idbms, IQueryModel input);
    }
}
