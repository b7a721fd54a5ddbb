/*
 * Implements IQueryModel as a set of settable request values: several query strings, the year,
 * month and cycle, a user ID, Adt server credentials, string flags and a list of OED records.
 */
using System.Collections.Generic;
using IEpayroll.Interfaces;

namespace IEpayroll.Models
{
    public class QueryModel : IQueryModel
    {
        public string Path { get; set; }

        public string cQuery { get; set; }

        public string cOpsQuery { get; set; }

        /// <summary>
        /// Flags such as this one and isDBEncrypt are strings, not bools.
        /// </summary>
        public string isHideWage { get; set; }

        public string Year { get; set; }

        public string Month { get; set; }

        public string cUserID { get; set; }

        public string AdtServer { get; set; }

        public string AdtUserID { get; set; }

        public string AdtsPassword { get; set; }

        public string Cycle { get; set; }


        public string uQuery { get; set; }

        public string xQuery { get; set; }
        public string wQuery { get; set; }
        public string isDBEncrypt { get; set; }
        public string MultiCurrencyCode { get; set; }
        public string EncryptPhraseLevel { get; set; }
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public List<OedDataModel> lstOed { get; set; }
    }
}
