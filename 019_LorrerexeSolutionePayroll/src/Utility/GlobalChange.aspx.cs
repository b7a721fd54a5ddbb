/*
 * Declares a page whose Page_Load is empty, so the code-behind keeps no state and does no work of
 * its own; the page renders only what its markup defines.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Runtime.Serialization.Json;
using Lorrerex.eSolution.Class;
using System.Xml.Serialization;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.Solution.Shared;
using System.Security.Cryptography;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class GlobalChange : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
