using System.Collections.Generic;

namespace DebenuPDFLibraryDLL0911
{
    partial class DLL
    {
        /// <summary>
        /// Library instance numbers queued by RegisterForShutdown.
        /// </summary>
        private List<int> shutDownList = new List<int>();
    }
}
