using System;
using System.Reflection;
using System.Web;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Reading back what ReflectionUtil.SetSessionInstanceValue sets.
    /// </summary>
    public static class ReflectionUtilExtensions
    {
        /// <summary>
        /// The static property propertyName of the session class className (as EPayrollSession reads
        /// its token from Session[sessionKey]); null outside a request, without the token, or when the
        /// class or property cannot be found.
        /// </summary>
        public static object GetSessionInstanceValue(this ReflectionUtil util, string sessionKey, string assemblyName, string className, string propertyName)
        {
            HttpContext context = HttpContext.Current;
            if (context == null || context.Session == null || context.Session[sessionKey] == null) return null;
            Type type = util.FindType(assemblyName, className);
            PropertyInfo property = type == null ? null : type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            return property == null ? null : property.GetValue(null, null);
        }
    }
}
