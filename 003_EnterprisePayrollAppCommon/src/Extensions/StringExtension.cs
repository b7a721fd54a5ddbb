/*
 * String helpers for claims, symbol substitution, payroll period dates, ages and typed parsing.
 * Period text is taken as yyyyMM from its first six characters, and text that is too short or
 * non-numeric throws. StringToObject turns a raw field value into a typed object using a
 * one-letter type code, and reports the outcome as a ValueResult instead of throwing.
 */
using System.Globalization;
using System.Security.Claims;
using Enterprise.PayrollApp.Common.Exceptions;

namespace Enterprise.PayrollApp.Common.Extensions
{
    public static class StringExtension
    {
        /// <summary>
        /// Throws on a null identity. Returns null when no claim of that type exists, otherwise the
        /// first matching claim's value.
        /// </summary>
        public static string? FindFirstValue(this ClaimsIdentity identity, string claimType)
        {
            if (identity == null) throw new ArgumentNullException(nameof(identity));
            var result = identity.FindFirst(claimType);
            return result?.Value;
        }
        #region Encription
        public static string CleanUpEncription(this string encriptedstring)
        {
            // symbols[i] pairs with cleanUps[i]. Each symbol is replaced everywhere in array
            // order, and MakeItDirtyAgain turns the tokens back into symbols. The round trip
            // restores the input only when it held none of the tokens.
            string[] symbols = [";", "/", "?", ":", "@", "&", "=", "+", "$", ","];
            string[] cleanUps = ["p2n3t4G5l6m", "s1l2a3s4h", "q1e2st3i4o5n", "T22p14nt2s", "a9t", "a2n3nd", "e1q2ua88l", "p22l33u1ws", "d0l1ar5", "c0m8a1a"];
            foreach (string s in symbols)
            {
                var SymbolIndex = Array.IndexOf(symbols, s);
                encriptedstring = encriptedstring.Replace(s, cleanUps[SymbolIndex]);
            }
            return encriptedstring;
        }

        public static string MakeItDirtyAgain(this string encriptedString)
        {
            string[] symbols = [";", "/", "?", ":", "@", "&", "=", "+", "$", ","];
            string[] cleanUps = ["p2n3t4G5l6m", "s1l2a3s4h", "q1e2st3i4o5n", "T22p14nt2s", "a9t", "a2n3nd", "e1q2ua88l", "p22l33u1ws", "d0l1ar5", "c0m8a1a"];
            foreach (string s in cleanUps)
            {
                var SymbolIndex = Array.IndexOf(cleanUps, s);
                encriptedString = encriptedString.Replace(s, symbols[SymbolIndex]);
            }
            return encriptedString;
        }
        #endregion

        public static string Alltrim(this string value)
        {
            if (value == null)
            {
                return string.Empty; // handle the case where value is null
            }
            return value.Trim();
        }
        public static decimal CPFAge(this string period, DateTime DOB)
        {
            int curr_year = int.Parse(period.ToString().Substring(0, 4));
            int curr_month = int.Parse(period.ToString().Substring(4, 2));
            // Age is counted in months from birth month to period month, and integer division
            // gives whole years. Period 202406 with a birth in September 1990 gives (24294 -
            // 23889) / 12 = 33. The day of birth is ignored.
            int CurrentMonths = curr_year * 12 + curr_month;
            int DOBMonths = DOB.Year * 12 + DOB.Month;
            decimal calcAge = (CurrentMonths - DOBMonths) / 12;
            calcAge = Math.Round(calcAge, 6, MidpointRounding.AwayFromZero);
            return calcAge;
        }
        public static DateTime ToFirstDayofMonth(this string period)
        {
            int curr_year = int.Parse(period.ToString().Substring(0, 4));
            int curr_month = int.Parse(period.ToString().Substring(4, 2));
            return new DateTime(curr_year, curr_month, 1);

        }
        public static DateTime ToLastDayofMonth(this string period)
        {
            int curr_year = int.Parse(period.ToString().Substring(0, 4));
            int curr_month = int.Parse(period.ToString().Substring(4, 2));
            int nDays = DateTime.DaysInMonth(curr_year, curr_month);
            return new DateTime(curr_year, curr_month, nDays);
        }
        public static ValueResult<ResModel> StringToObject(string FieldName, string DataType, string Value)
        {
            object resultConvert = null;
            try
            {
                if (string.IsNullOrWhiteSpace(Value))
                    resultConvert = null;
                else if (DataType.Trim() == "D")
                    resultConvert = DateTime.Parse(Value, null, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                else if (DataType.Trim() == "T")
                    resultConvert = TimeOnly.Parse(Value, null, DateTimeStyles.None);
                else if (DataType.Trim() == "N")
                    resultConvert = decimal.Parse(Value);
                else if (DataType.Trim() == "F")
                    resultConvert = double.Parse(Value);
                else if (DataType.Trim() == "I")
                    resultConvert = int.Parse(Value);
                else
                    resultConvert = Value?.Trim();
            }
            catch (Exception ex)
            {
                // A parse failure, or a null DataType with a non-blank value, becomes a failed
                // result carrying field name, source and message. Reading Value on that result
                // throws.
                return ValueResult.Fail<ResModel>($"FieldName : {FieldName} Source : {Value}  Message : {ex.Message.ToString()}");
            }
            return ValueResult.Ok(new ResModel
            {
                FieldName = FieldName,
                DataType = DataType,
                Source = Value,
                Result = resultConvert
            });
        }
    }
}
