/*
 * Loads bonus payout records by giving the connection and query model to a new BonusPayoutHelper
 * and returning its list of IBonusPayoutModel items unchanged.
 */
using System.Collections.Generic;
using IEpayroll.Interfaces;
using IEpayroll.Helpers;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Models;

namespace IEpayroll.Handlers
{
    public class BonusPayoutHandler : IBonusPayoutHandler
    {
        #region IBonusPayoutHandler Members

        public List<IBonusPayoutModel> Load(IDBMS idbms, IQueryModel query)
        {
            BonusPayoutHelper helper = new BonusPayoutHelper();
            return helper.LoadDataBonusPayout(idbms, query);
        }

        #endregion
    }
}
