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
        /// The property of the object kept in Session[sessionKey]; null without the object or the
        /// property.
        /// </summary>
        public static object GetSessionInstanceValue(this ReflectionUtil util, string sessionKey, string assemblyName, string className, string propertyName)
        {
            object instance = HttpContext.Current.Session[sessionKey];
            if (instance == null) return null;
            PropertyInfo property = instance.GetType().GetProperty(propertyName);
            return property == null ? null : property.GetValue(instance, null);
        }
    }
}
