/*
 * Declares the data-access class for the GLHEADER_NEW table, including a helper that renames
 * payroll item codes for Indonesian GL records.
 */
using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class GlheadernewDAL
    {
        Dictionary<string, Object> param = new Dictionary<string, object>();
        public const string tablename = "GLHEADER_NEW";

        public GlheadernewDAL()
        {

        }

        /// <summary>
        /// Returns the Indonesian name for a payroll code only when glObj.Country is exactly
        /// "INDONESIA" (case-sensitive); otherwise, or for an unlisted code, returns CODE
        /// unchanged.
        /// </summary>
        private string INDO_Mapping(GL glObj, string CODE)
        {
            if (glObj.Country == "INDONESIA")
            {
                // Trimming affects only matching, so " CPFEE " maps to JHT_EE, while an unlisted
                // padded code comes back with its spaces; a null CODE throws here.
                switch (CODE.Trim())
                {
                    case "SDF":
                        return "JST";
                    case "FWL":
                        return "Function";
                    case "CPFEE":
                        return "JHT_EE";
                    case "CPFER":
                        return "JHT_ER";
                    case "JKNEE":
                        return "JKN_EE";
                    case "JKNER":
                        return "JKN_ER";
                    case "JMPEE":
                        return "JP_EE";
                    case "JMPER":
                        return "JP_ER";
                }
            }
            return CODE;
        }
    }
}
