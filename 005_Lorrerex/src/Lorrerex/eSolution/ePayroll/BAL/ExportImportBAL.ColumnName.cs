/*
 * Two private helpers of the export/import processing class, independent of each other. The first
 * turns a zero-based column index into spreadsheet-style column letters. The second checks an
 * NRIC/FIN string and returns the first problem it finds as a readable message, or an empty string
 * when the value passes. Neither helper reads or changes instance state or calls the other, so
 * they can be called in any order.
 */
using DataAccess;
using EpayrollServiceLibrary;
using FlexCel.Report;
using ObjectLayer;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Lorrerex.PayrollCore;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Export Import BAL Processing
    /// </summary>
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        /// <summary>
        /// GetColumnName
        /// </summary>
        private string GetColumnName(int index, string CaptionName = null)
        {
            // Builds at most two letters: index 0 gives "A", 25 gives "Z", 26 gives "AA", 52 gives
            // "BA" and 701 gives "ZZ".
            string s = "";
            // For two-letter columns the first letter is index / 26 minus one, so 27 / 26 = 1,
            // minus 1 = 0, gives "A". From index 702 on this position is 26 or more, and the
            // lookup throws IndexOutOfRangeException.
            if (index >= 26)
                  s += "ABCDEFGHIJKLMNOPQRSTUVWXYZ"[(index / 26) - 1];
            // The last letter is the remainder, so 27 % 26 = 1 gives "B" and 27 becomes "AB". A
            // negative index gives a negative remainder and also throws.
            s += "ABCDEFGHIJKLMNOPQRSTUVWXYZ"[(index % 26)];
            return s;
        }

        /// <summary>
        /// ValidateIC
        /// </summary>
        string ValidateIC(String ic)
        {
            String icPrefix;
            int icLocal, icVerify1, icVerify2, icVerify3, icVerify4, icVerify5, icVerify6, icTotal, icMod, icRemainder;

            // These are the only accepted first characters. The later comparison is
            // case-sensitive, so lowercase prefixes are rejected.
            String prefixICForeigner = "STFGM";
            // Checks run in a fixed order and the first failure returns. A null argument throws
            // here instead of returning a message. Nine characters is the minimum because index 8
            // holds the check letter compared at the end.
            if (ic.Length < 9)
            {
                return "Invalid NRIC/FIN length";
            }

            // Any letter passes here, including lowercase. Whether it is the right letter is
            // decided only by the checksum below.
            if (!Char.IsLetter(ic, ic.Length - 1))
            {
                return "Invalid last digit NRIC/FIN";
            }

            // Only the first character is taken. It selects both the offset added to the weighted
            // sum and which series of check letters applies.
            icPrefix = ic.Substring(0, 1);

            // string.Contains with a string argument is an ordinal, case-sensitive search, so
            // "s1234567D" is rejected here.
            if (!prefixICForeigner.Contains(icPrefix))
            {
                return "Invalid first digit NRIC/FIN";
            }

            // Characters 1 to 7 must be decimal digits; otherwise a message is returned.
            if (!ic.Substring(1, 7).All(c => c >= '0' && c <= '9'))
            {
                return "Invalid NRIC/FIN digits";
            }
            // Each of the seven digits at positions 1 to 7 is converted on its own. The digit
            // check above guarantees these conversions cannot fail.
            icLocal = Convert.ToInt16(ic.Substring(1, 1));
            icVerify1 = Convert.ToInt16(ic.Substring(2, 1));
            icVerify2 = Convert.ToInt16(ic.Substring(3, 1));
            icVerify3 = Convert.ToInt16(ic.Substring(4, 1));
            icVerify4 = Convert.ToInt16(ic.Substring(5, 1));
            icVerify5 = Convert.ToInt16(ic.Substring(6, 1));
            icVerify6 = Convert.ToInt16(ic.Substring(7, 1));

            // The weights 2, 7, 6, 5, 4, 3, 2 apply to positions 1 to 7 in order. For example, the
            // digits 1234567 give 2+14+18+20+20+18+14 = 106.
            icTotal = (icLocal * 2) + (icVerify1 * 7) + (icVerify2 * 6) + (icVerify3 * 5)
                    + (icVerify4 * 4) + (icVerify5 * 3) + (icVerify6 * 2);

            // T and G add 4, M adds 3, and S and F add nothing. With the example digits, T gives
            // 110 and S stays at 106.
            if (icPrefix == "T")
            {
                icMod = icTotal + 4;
            }
            else if (icPrefix == "G")
            {
                icMod = icTotal + 4;
            }
            else if (icPrefix == "M")
            {
                icMod = icTotal + 3;
            }
            else
            {
                icMod = icTotal;
            }

            // The result always lies between 1 and 11 and is never 0, because icMod % 11 is 0 to
            // 10. S1234567 gives 106 % 11 = 7 and 11 - 7 = 4, so D is expected. T1234567 gives 110
            // % 11 = 0, hence 11, so J is expected.
            icRemainder = 11 - (icMod % 11);

            // Each branch maps the remainder to the letter required at index 8. F, G and M use K,
            // L, M, N, P, Q, R, T, U, W, X for remainders 1 to 11. S and T use A, B, C, D, E, F,
            // G, H, I, Z, J.
            if (icRemainder == 1)
            {
                if (icPrefix == "G" || icPrefix == "F" || icPrefix == "M")
                {
                    if (ic.Substring(8, 1) != "K")
                    {
                        return "Invalid FIN. Last digit should be K";
                    }
                }
                else
                {
                    if (ic.Substring(8, 1) != "A")
                    {
                        return "Invalid NRIC. Last digit should be A";
                    }
                }
            }
            else if (icRemainder == 2)
            {
                if (icPrefix == "G" || icPrefix == "F" || icPrefix == "M")
                {
                    if (ic.Substring(8, 1) != "L")
                    {
                        return "Invalid FIN. Last digit should be L";
                    }
                }
                else
                {
                    if (ic.Substring(8, 1) != "B")
                    {
                        return "Invalid NRIC. Last digit should be B";

                    }
                }
            }
            else if (icRemainder == 3)
            {
                // Remainder 3 is the only case where M differs from F and G: F and G expect M,
                // while M expects J.
                if (icPrefix == "G" || icPrefix == "F")
                {
                    if ((ic.Substring(8, 1) != "M"))
                    {

                        return "Invalid FIN. Last digit should be M";
                    }
                }
                else if (icPrefix == "M")
                {
                    if ((ic.Substring(8, 1) != "J"))
                    {
                        return "Invalid FIN. Last digit should be J";
                    }
                }
                else
                {
                    if ((ic.Substring(8, 1) != "C"))
                    {
                        return "Invalid NRIC. Last digit should be C";
                    }
                }
            }
            else if (icRemainder == 4)
            {
                if (icPrefix == "G" || icPrefix == "F" || icPrefix == "M")
                {
                    if ((ic.Substring(8, 1) != "N"))
                    {
                        return "Invalid FIN. Last digit should be N";
                    }
                }
                else
                {
                    if ((ic.Substring(8, 1) != "D"))
                    {
                        return "Invalid NRIC. Last digit should be D";
                    }
                }
            }
            else if (icRemainder == 5)
            {
                if (icPrefix == "G" || icPrefix == "F" || icPrefix == "M")
                {
                    if ((ic.Substring(8, 1) != "P"))
                    {
                        return "Invalid FIN. Last digit should be P";
                    }
                }
                else
                {
                    if ((ic.Substring(8, 1) != "E"))
                    {
                        return "Invalid NRIC. Last digit should be E";
                    }
                }
            }
            else if (icRemainder == 6)
            {
                if (icPrefix == "G" || icPrefix == "F" || icPrefix == "M")
                {
                    if ((ic.Substring(8, 1) != "Q"))
                    {
                        return "Invalid FIN. Last digit should be Q";
                    }
                }
                else
                {
                    if ((ic.Substring(8, 1) != "F"))
                    {
                        return "Invalid NRIC. Last digit should be F";
                    }
                }
            }
            else if (icRemainder == 7)
            {
                if (icPrefix == "G" || icPrefix == "F" || icPrefix == "M")
                {
                    if ((ic.Substring(8, 1) != "R"))
                    {
                        return "Invalid FIN. Last digit should be R";
                    }
                }
                else
                {
                    if ((ic.Substring(8, 1) != "G"))
                    {
                        return "Invalid NRIC. Last digit should be G";
                    }
                }
            }
            else if (icRemainder == 8)
            {
                if (icPrefix == "G" || icPrefix == "F" || icPrefix == "M")
                {
                    if ((ic.Substring(8, 1) != "T"))
                    {
                        return "Invalid FIN. Last digit should be T";
                    }
                }
                else
                {
                    if ((ic.Substring(8, 1) != "H"))
                    {
                        return "Invalid NRIC. Last digit should be H";
                    }
                }
            }
            else if (icRemainder == 9)
            {
                if (icPrefix == "G" || icPrefix == "F" || icPrefix == "M")
                {
                    if ((ic.Substring(8, 1) != "U"))
                    {
                        return "Invalid FIN. Last digit should be U";
                    }
                }
                else
                {
                    if ((ic.Substring(8, 1) != "I"))
                    {
                        return "Invalid NRIC. Last digit should be I";
                    }
                }
            }
            else if (icRemainder == 10)
            {
                if (icPrefix == "G" || icPrefix == "F" || icPrefix == "M")
                {
                    if ((ic.Substring(8, 1) != "W"))
                    {
                        return "Invalid FIN. Last digit should be W";
                    }
                }
                else
                {
                    if ((ic.Substring(8, 1) != "Z"))
                    {
                        return "Invalid NRIC. Last digit should be Z";
                    }
                }
            }
            else if (icRemainder == 11)
            {
                // Every letter comparison is exact and case-sensitive, so a correct check letter
                // written in lowercase is reported as invalid.
                if (icPrefix == "G" || icPrefix == "F" || icPrefix == "M")
                {
                    if ((ic.Substring(8, 1) != "X"))
                    {
                        return "Invalid FIN. Last digit should be X";
                    }
                }
                else
                {
                    if ((ic.Substring(8, 1) != "J"))
                    {
                        return "Invalid NRIC. Last digit should be J";
                    }
                }
            }
            // An empty string means every check passed. Callers must test for emptiness rather
            // than for null to tell success from failure.
            return "";
        }
    }
}
