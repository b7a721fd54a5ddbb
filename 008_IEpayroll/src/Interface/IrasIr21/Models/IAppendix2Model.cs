/*
 * Declares the Appendix 2 model: an income year indicator and a list of SOG entries.
 */
using System.Collections.Generic;
using IEpayroll.Interface.IrasIr21.Models.DB;
using Newtonsoft.Json;
using FlexCel.Core;
namespace IEpayroll.Interface.IrasIr21.Models
{
    public interface IAppendix2Model
    {
        string IncomeYearIndicator { get; set; }
        List<ISOGModel> SOG { get; set; }
    }
}
