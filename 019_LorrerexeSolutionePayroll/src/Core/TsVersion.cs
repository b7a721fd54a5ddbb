using System;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// One row of the database script version table: the version the update scripts brought the
    /// database to, when, and for which module and kind of script ("EPAYROLL", "SQL").
    /// Written from its callers (the home pages' script update).
    /// </summary>
    public class TsVersion
    {
        public string Vesion { get; set; }
        public DateTime ModifyDate { get; set; }
        public string Category { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// One script of an update run that failed: the version, the script's file name, the error,
    /// and who ran it when.
    /// </summary>
    public class TsVersionDetail
    {
        public string Vesion { get; set; }
        public string FileName { get; set; }
        public string ErrorDetail { get; set; }
        public string UserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }
}
