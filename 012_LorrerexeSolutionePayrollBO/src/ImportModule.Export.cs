using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    public partial class ImportModule
    {
        /// <summary>
        /// True when the record comes through the API import (ImportApiStandard), not a file.
        /// </summary>
        [DataMember]
        public bool IsApiImport { get; set; }

        /// <summary>
        /// Further import options by name (e.g. "isPersonalEmailContain" = "T").
        /// </summary>
        [DataMember]
        public Dictionary<string, string> extraParams { get; set; }
    }
}
