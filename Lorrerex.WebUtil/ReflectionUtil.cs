using System;
using System.Reflection;
using System.Web;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Late-bound calls into optional modules (leave, time sheet, ...) that may not be installed:
    /// when the assembly, class or member cannot be found, the calls give null instead of failing.
    /// </summary>
    public class ReflectionUtil
    {
        internal Type FindType(string assemblyName, string className)
        {
            try
            {
                return Assembly.Load(assemblyName).GetType(className, false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object CreateInstance(string assemblyName, string className, params object[] args)
        {
            Type type = FindType(assemblyName, className);
            if (type == null) return null;
            return Activator.CreateInstance(type, args);
        }

        /// <summary>
        /// Calls methodName on a new instance of className (or statically when the method is
        /// static).
        /// </summary>
        public object InvokeMethod(string assemblyName, string className, string methodName, object[] args)
        {
            Type type = FindType(assemblyName, className);
            if (type == null) return null;
            MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            if (method == null) return null;
            object instance = method.IsStatic ? null : Activator.CreateInstance(type);
            return method.Invoke(instance, args);
        }

        public object InvokeMethod(object instance, string methodName, object[] args)
        {
            if (instance == null) return null;
            MethodInfo method = instance.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            if (method == null) return null;
            return method.Invoke(instance, args);
        }

        public void SetInstanceValue(object instance, string propertyName, object value)
        {
            if (instance == null) return;
            PropertyInfo property = instance.GetType().GetProperty(propertyName);
            if (property != null) property.SetValue(instance, value, null);
        }

        public void SetSessionInstance(string sessionKey, object instance)
        {
            HttpContext.Current.Session[sessionKey] = instance;
        }

        /// <summary>
        /// Sets a property of the object kept in Session[sessionKey], when it is of className.
        /// </summary>
        public void SetSessionInstanceValue(string sessionKey, string assemblyName, string className, string propertyName, object value)
        {
            object instance = HttpContext.Current.Session[sessionKey];
            if (instance != null && instance.GetType().FullName == className)
                SetInstanceValue(instance, propertyName, value);
        }
    }

    public static class ReflectionUtilSingleton
    {
        private static readonly ReflectionUtil instance = new ReflectionUtil();

        public static ReflectionUtil Instance
        {
            get { return instance; }
        }
    }
}
