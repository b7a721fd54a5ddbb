using System.Collections.Generic;

namespace Iras.DebenuPDFLibraryDLL0911
{
    internal partial class DLL
    {
        /// <summary>
        /// Library instance numbers queued by RegisterForShutdown.
        /// </summary>
        private List<int> shutDownList = new List<int>();
    }
}
