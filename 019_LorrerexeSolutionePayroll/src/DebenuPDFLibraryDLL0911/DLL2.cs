/*
 * Adds an instance ID to the shutDownList field of the partial DLL class.
 */
namespace DebenuPDFLibraryDLL0911
{
    partial class DLL
    {
        public void RegisterForShutdown(int instanceID)
        {
            shutDownList.Add(instanceID);
        }
    }
}
