using System;
using System.Configuration;

namespace Lorrerex.eSolution.ePayroll.Iras
{
    /// <summary>
    /// The IRAS address a configured API address stands for. The API pages tell the sandbox from production by
    /// comparing the setup's API address with IRAS's own; where the setup points at a local stand-in, the
    /// appSetting IrasApiAddresses ("local prefix=IRAS prefix", separated by ';') names the IRAS address it
    /// stands for, so the page picks the same mode. Any other address is returned as it is.
    /// </summary>
    public static class IrasApiAddress
    {
        public static string AsIras(string address)
        {
            string map = ConfigurationManager.AppSettings["IrasApiAddresses"];
            if (string.IsNullOrEmpty(map) || address == null) return address;
            string trimmed = address.Trim();
            foreach (string pair in map.Split(';'))
            {
                int eq = pair.IndexOf('=');
                if (eq <= 0) continue;
                string local = pair.Substring(0, eq).Trim();
                if (trimmed.StartsWith(local, StringComparison.OrdinalIgnoreCase))
                    return pair.Substring(eq + 1).Trim() + trimmed.Substring(local.Length);
            }
            return address;
        }
    }
}
