/*
 * Supplies payroll cycle code and name pairs as fixed in-memory lists rather than from a query.
 * The two load methods use different code schemes for the same periods, so a code such as "1"
 * means Week One from Load but End Month from LoadforBank. Callers must read codes against the
 * method that produced them. Each call builds a new list.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class CycleBAL : BaseBAL, ICycleBAL
    {
        /// <summary>
        /// The lists returned below are the same whichever constructor builds this object.
        /// </summary>
        public CycleBAL()
            : base() { }


        public CycleBAL(DbConnect dbconnect)
            : base(dbconnect) { }

        public List<Cycle> Load(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            try
            {
                // Letters cover the month, special and bonus cycles, while digits 1 to 5 map to
                // Week One through Week Five.
                List<Cycle> list = new List<Cycle> {
                    new Cycle(){Code="E",Name="End Month"},
                    new Cycle(){Code="M",Name="Mid Month"},
                    new Cycle(){Code="S",Name="Special Period"},
                    new Cycle(){Code="B",Name="Bonus Period"},
                    new Cycle(){Code="1",Name="Week One"},
                    new Cycle(){Code="2",Name="Week Two"},
                    new Cycle(){Code="3",Name="Week Three"},
                    new Cycle(){Code="4",Name="Week Four"},
                    new Cycle(){Code="5",Name="Week Five"}
                    };
                return list;

            }
            catch (Exception err)
            {
                throw err;
            }
        }

        public List<Cycle> LoadforBank(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            try
            {
                // Here every code is a single digit from 0 to 9, and code 2, Mid and End Month,
                // has no counterpart in Load.
                List<Cycle> list = new List<Cycle> {
                    new Cycle(){Code="0",Name="Mid Month"},
                    new Cycle(){Code="1",Name="End Month"},
                    new Cycle(){Code="2",Name="Mid and End Month"},
                    new Cycle(){Code="3",Name="Special Period"},
                    new Cycle(){Code="4",Name="Bonus Period"},
                    new Cycle(){Code="5",Name="Week One"},
                    new Cycle(){Code="6",Name="Week Two"},
                    new Cycle(){Code="7",Name="Week Three"},
                    new Cycle(){Code="8",Name="Week Four"},
                    new Cycle(){Code="9",Name="Week Five"}
                    };
                return list;

            }
            catch (Exception err)
            {
                throw err;
            }
        }
    }
}
