using Lorrerex.Web.Misc;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Calls into the other Solution modules installed beside the web application: a module is
    /// named by its assembly ("eSolution.ePayroll.Adapters") and answers through its class
    /// SolutionProcess in the namespace of that name (with the Lorrerex. prefix). A module that is not installed answers nothing.
    /// </summary>
    public static class ModuleUtil
    {
        /// <summary>
        /// Lets the module act on the request's query (pages it redirects to) with the page's open
        /// connection; gives the module's error message, or "".
        /// </summary>
        public static string ProcessRedirectWithQuery(string assemblyName, object dbConn)
        {
            object result = ReflectionUtilSingleton.Instance.InvokeMethod(assemblyName, ClassOf(assemblyName),
                "ProcessRedirectWithQuery", new object[] { dbConn });
            return result == null ? string.Empty : result.ToString();
        }

        /// <summary>
        /// The module's instructions to the left menu; none when the module is not installed.
        /// </summary>
        public static MenuActionItemList ProcessLeftNew(string assemblyName, string module)
        {
            object result = ReflectionUtilSingleton.Instance.InvokeMethod(assemblyName, ClassOf(assemblyName),
                "ProcessLeftNew", new object[] { module });
            return result as MenuActionItemList ?? new MenuActionItemList();
        }

        private static string ClassOf(string assemblyName)
        {
            return (assemblyName.StartsWith("Lorrerex.") ? assemblyName : "Lorrerex." + assemblyName) + ".SolutionProcess";
        }
    }
}
