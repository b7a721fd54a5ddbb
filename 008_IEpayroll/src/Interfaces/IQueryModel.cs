using System.Collections.Generic;
using IEpayroll.Models;

namespace IEpayroll.Interfaces
{
    /// <summary>
    /// Settings handed to a report run (see QueryModel): query texts, period, login and flags.
    /// </summary>
    public interface IQueryModel
    {
        string Path { get; set; }
        string cQuery { get; set; }
        string cOpsQuery { get; set; }
        string isHideWage { get; set; }
        string Year { get; set; }
        string Month { get; set; }
        string cUserID { get; set; }
        string AdtServer { get; set; }
        string AdtUserID { get; set; }
        string AdtsPassword { get; set; }
        string Cycle { get; set; }
        string uQuery { get; set; }
        string xQuery { get; set; }
        string wQuery { get; set; }
        string isDBEncrypt { get; set; }
        string MultiCurrencyCode { get; set; }
        string EncryptPhraseLevel { get; set; }
        List<OedDataModel> lstOed { get; set; }
    }
}
