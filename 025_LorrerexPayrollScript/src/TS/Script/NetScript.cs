/*
 * Extracts variable names by splitting the formula on 'V' and taking "V" plus the first four
 * characters of each piece that starts with 'A'. For example, "VA001+VA002" gives VA001 and VA002.
 * Other slots stay null, and any exception returns false.
 */
using System;

namespace TS.Script
{
    public class NetScript
    {
        public static bool InitializeScript(string sFormula, ref string[] sArray)
        {
            try
            {
                string[] sTempArray = sFormula.Split('V');

                sArray = new string[sTempArray.Length - 1];

                for (int i = 1; i < sTempArray.Length; i++)
                {
                    if (sTempArray[i].Substring(0, 1) == "A")
                    {
                        sArray[i - 1] = "V" + sTempArray[i].Substring(0, 4);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
}
