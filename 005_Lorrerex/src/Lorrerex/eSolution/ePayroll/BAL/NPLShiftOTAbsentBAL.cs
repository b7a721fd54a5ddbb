/*
 * Declares a business class with no members of its own beyond a connection field and two
 * constructors, one of which passes a given connection to BaseBAL.
 */
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class NPLShiftOTAbsentBAL: BaseBAL , INPLShiftOTAbsentBAL
    {
        private DbConnect dbconn;

        #region Constructor

        public NPLShiftOTAbsentBAL() { }

        public NPLShiftOTAbsentBAL(DbConnect dbconnect) : base(dbconnect) { }

        #endregion
    }
}
