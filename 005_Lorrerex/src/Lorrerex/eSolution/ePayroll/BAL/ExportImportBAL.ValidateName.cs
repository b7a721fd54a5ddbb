/*
 * Checks a name against a configurable, case-insensitive regular expression and returns an error
 * message, or an empty string when the name passes or no pattern is set.
 */
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using System.Transactions;
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using Lorrerex.WebUtil;
using System.Data.Common;
using System.Web.Script.Serialization;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL:BaseBAL, EpayrollServiceLibrary.IExportImportBAL, System.IDisposable
    {
        private string ValidateName(string NameReg, string NameRegMsg, string Name)
        {
            // A pattern of only whitespace turns the check off, so any name passes.
            if (NameReg.Trim() != string.Empty)
            {
                // IsMatch succeeds on a match anywhere in Name, so the pattern must be anchored to
                // test the whole name.
                if (!System.Text.RegularExpressions.Regex.IsMatch(Name, NameReg, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    // A blank configured message falls back to the built-in text.
                    if (NameRegMsg.Trim() == string.Empty) NameRegMsg = "Employee name contains invalid characters.";
                    return NameRegMsg;
                }
            }
            // An empty string means the name is valid.
            return "";
        }
    }
}
