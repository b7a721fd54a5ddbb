/*
 * Loads bonus payout models for a query through a new BonusPayoutHandler, keeps the list in a
 * private field and returns that same list.
 */
using IEpayroll.Handlers;
using System.Collections.Generic;
using Lorrerex.DB.Helpers.Repository;
using Lorrerex.Helper.Utilities;
using IEpayroll.Interfaces;
using FlexCel.Core;

namespace IEpayroll.Builders
{
    public class BonusReportBuilder : IBuilder
    {
        /// <summary>
        /// Replaced on every SetBonusPayout call.
        /// </summary>
        private List<IBonusPayoutModel> bonusPayoutModels = new List<IBonusPayoutModel>();
        public List<IBonusPayoutModel> SetBonusPayout(IDBMS idbms, IQueryModel query)
        {
            IBonusPayoutHandler bonusPayoutHandler = new BonusPayoutHandler();
            bonusPayoutModels = bonusPayoutHandler.Load(idbms, query);
            return bonusPayoutModels;

        }

    }
}
