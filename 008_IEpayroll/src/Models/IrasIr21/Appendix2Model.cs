/*
 * Pairs an income year indicator with a list of SOG records held behind an interface.
 */
using IEpayroll.Interface.IrasIr21.Models;
using System.Collections.Generic;

namespace IEpayroll.Models.IrasIr21
{
    public class Appendix2Model : IAppendix2Model
    {
        public string IncomeYearIndicator { get; set; }
        public List<ISOGModel> SOG { get; set; }
    }
}
