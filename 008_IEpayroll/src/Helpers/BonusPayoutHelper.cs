/*
 * Loads the BONUS_RPT rows whose USERID matches query.cUserID and returns them as a list of
 * IBonusPayoutModel. Both DBMS branches send the same statement, with the user ID quoted through
 * EscapeLiteral.
 */
using IEpayroll.Interfaces;
using IEpayroll.Models;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DB.Helpers.Repository;
using Lorrerex.Helper.Utilities;

namespace IEpayroll.Helpers
{
    public class BonusPayoutHelper
    {
        public List<IBonusPayoutModel> LoadDataBonusPayout(IDBMS idbms, IQueryModel query)
        {
            List<IBonusPayoutModel> list = new List<IBonusPayoutModel>();
            string cmd = string.Empty;

            try {
                switch (idbms.DBMSType) {
                    case RepositoryType.SQLServer:
                        cmd = "SELECT * FROM BONUS_RPT WHERE USERID='" + EscapeLiteral(query.cUserID) + "'";
                        break;
                    case RepositoryType.Advantage:
                        cmd = "SELECT * FROM BONUS_RPT WHERE USERID='" + EscapeLiteral(query.cUserID) + "'";
                        break;
                }
                // Cast then ToList turns the BonusPayoutModel list into a list of the interface
                // type, which List<T> invariance would not allow by plain assignment.
                list = idbms.OpenTable(cmd, null, null).ToList<BonusPayoutModel>().Cast<IBonusPayoutModel>().ToList();
            } catch (System.Exception ex) {
                throw ex;
            }
            return list;
        }

        private static string EscapeLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
