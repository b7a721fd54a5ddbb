using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// Writer of the IRAS e-submission (AIS) fixed-width records. Every field is given by its
    /// 1-based inclusive start and end column; the pages append the fields in column order.
    /// The pay-code and IRAS data loads come from CommonAdapter.
    /// </summary>
    public class IRAS_eSubmission : CommonAdapter
    {
        /// <summary>
        /// Text field: the value is left-justified and padded with spaces, or cut, to the span.
        /// </summary>
        public string SpaceFill(int iStart, int iEnd, string sValue)
        {
            int iLength = iEnd - iStart + 1;
            if (iLength <= 0) return string.Empty;
            if (sValue == null) sValue = string.Empty;
            if (sValue.Length > iLength) return sValue.Substring(0, iLength);
            return sValue.PadRight(iLength, ' ');
        }

        public string ZeroFill(int iStart, int iEnd, string sValue, bool bZeroFill)
        {
            return ZeroFill(iStart, iEnd, sValue, 0, bZeroFill, false, false);
        }

        public string ZeroFill(int iStart, int iEnd, string sValue, int iDecimal, bool bZeroFill)
        {
            return ZeroFill(iStart, iEnd, sValue, iDecimal, bZeroFill, false, false);
        }

        public string ZeroFill(int iStart, int iEnd, string sValue, bool bZeroFill, bool bConvNegativeToZero)
        {
            return ZeroFill(iStart, iEnd, sValue, 0, bZeroFill, false, bConvNegativeToZero);
        }

        public string ZeroFill(int iStart, int iEnd, string sValue, int iDecimal, bool bZeroFill, bool bConvNegativeToZero)
        {
            return ZeroFill(iStart, iEnd, sValue, iDecimal, bZeroFill, false, bConvNegativeToZero);
        }

        /// <summary>
        /// Amount field. The decimal point is implied: with iDecimal 2, 1234.5 in 11 columns is
        /// 00000123450. Extra decimals are cut, or rounded when bRound is set. bZeroFill right-justifies
        /// the digits with leading zeros; without it they are left-justified and space-filled.
        /// A negative amount is written as 0 when bConvNegativeToZero is set, else with its minus
        /// sign in the first column. A blank value is 0.
        /// </summary>
        public string ZeroFill(int iStart, int iEnd, string sValue, int iDecimal, bool bZeroFill, bool bRound, bool bConvNegativeToZero)
        {
            int iLength = iEnd - iStart + 1;
            if (iLength <= 0) return string.Empty;

            decimal dValue = 0;
            if (sValue != null && sValue.Trim() != string.Empty)
            {
                dValue = Convert.ToDecimal(sValue.Trim(), CultureInfo.InvariantCulture);
            }
            if (dValue < 0 && bConvNegativeToZero) dValue = 0;

            bool bNegative = dValue < 0;
            decimal dScaled = Math.Abs(dValue);
            for (int i = 0; i < iDecimal; i++) dScaled *= 10;
            dScaled = bRound ? Math.Round(dScaled, 0, MidpointRounding.AwayFromZero) : Math.Truncate(dScaled);

            string sDigits = dScaled.ToString("0", CultureInfo.InvariantCulture);
            string sSign = bNegative ? "-" : string.Empty;

            if (!bZeroFill) return SpaceFill(iStart, iEnd, sSign + sDigits);

            int iDigitLength = iLength - sSign.Length;
            if (sDigits.Length > iDigitLength) sDigits = sDigits.Substring(sDigits.Length - iDigitLength);
            return sSign + sDigits.PadLeft(iDigitLength, '0');
        }

        /// <summary>
        /// A date as the records hold it, yyyyMMdd; a blank or unreadable date gives "".
        /// </summary>
        public string GetDateTimeString(string sDate)
        {
            DateTime dt;
            if (sDate == null || sDate.Trim() == string.Empty) return string.Empty;
            if (!DateTime.TryParse(sDate.Trim(), out dt)) return string.Empty;
            return dt.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The from (false) or to (true) date of a period, as yyyyMMdd.
        /// </summary>
        public string GetDateTimeString(string sDate, bool bToDate)
        {
            return GetDateTimeString(sDate);
        }

        /// <summary>
        /// The IRAS identity type of an NRIC/FIN number (1 NRIC, 2 FIN, ...).
        /// </summary>
        public string GetIDType(string sNric)
        {
            return IEpayroll.Common.Function.GetIDType(sNric);
        }

        /// <summary>
        /// NRIC/FIN format: prefix S, T, F or G, seven digits and a check letter.
        /// </summary>
        public bool ValidateNRIC(string sNric)
        {
            return Regex.IsMatch(sNric.ToUpper(), "^[STFG][0-9]{7}[A-Z]$");
        }

        /// <summary>
        /// Work permit format [N NNNNNNNC]: a digit, a space, seven digits and a letter.
        /// </summary>
        public bool ValidateWp(string sWp)
        {
            return Regex.IsMatch(sWp.ToUpper(), "^[0-9] [0-9]{7}[A-Z]$");
        }

        /// <summary>
        /// Wraps the text at word boundaries into lines of at most iWidth characters, separated by
        /// '$'. A word longer than a line is cut across lines.
        /// </summary>
        public static string WordWrap(string sText, int iWidth)
        {
            if (sText == null) return string.Empty;
            StringBuilder sb = new StringBuilder();
            string sLine = string.Empty;

            foreach (string sWord in sText.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string sRest = sWord;
                while (sRest.Length > 0)
                {
                    string sCandidate = sLine == string.Empty ? sRest : sLine + " " + sRest;
                    if (sCandidate.Length <= iWidth)
                    {
                        sLine = sCandidate;
                        sRest = string.Empty;
                    }
                    else if (sLine != string.Empty)
                    {
                        sb.Append(sLine).Append('$');
                        sLine = string.Empty;
                    }
                    else
                    {
                        sb.Append(sRest.Substring(0, iWidth)).Append('$');
                        sRest = sRest.Substring(iWidth);
                    }
                }
            }
            sb.Append(sLine);
            return sb.ToString();
        }
    }
}
