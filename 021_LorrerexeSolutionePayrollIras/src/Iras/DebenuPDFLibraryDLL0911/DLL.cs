/*
 * Adds an instance ID to the shutDownList field shared by this partial class.
 */
namespace Iras.DebenuPDFLibraryDLL0911
{
    internal partial class DLL
    {
        public void RegisterForShutdown(int instanceID)
        {
            shutDownList.Add(instanceID);
        }

    }

}
