using System;
using System.Reflection;
using System.Web.UI;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// A module's own left menu, built into the frame's holder on the module's database.
    /// </summary>
    public interface IMenu
    {
        void BuildMenu(DbToken dbToken, Control control);
    }

    /// <summary>
    /// The menu class of another module, found by its type name among the loaded assemblies.
    /// </summary>
    public static class MenuProvider
    {
        public static IMenu Provide(string typeName, string module)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(typeName, false);
                if (type != null && typeof(IMenu).IsAssignableFrom(type))
                    return (IMenu)Activator.CreateInstance(type);
            }
            // The caller neither checks for null nor catches, so it stops with this message.
            throw new InvalidOperationException("The " + module + " module is not installed.");
        }
    }
}
