using System.Linq;
using System.Text.RegularExpressions;
using System;
using System.Globalization;
using System.Web.UI;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class NumberToWordConveter
    {
        #region Enum and Variables
        public enum ConvertStyle
        {
            Indonasian
        }
        private Int64 m_amount;
        private ConvertStyle m_style;

        /// <summary>
        /// Code per digit position of a three digit group, from the units upwards.
        /// The first character of a code selects the higher digit word,
        /// a code of length 2 marks the tens position.
        /// </summary>
        private string[] IndonesianCodeArray = { "1", "22", "3", "4", "42", "420" };
        private string[] SingleDigitIndonesianArray = { "", "Satu", "Dua", "Tiga", "Empat", "Lima", "Enam", "Tujuh", "Delapan", "Sembilan" };
        private string[] DoubleDigitIndonesianArray = { "Puluh", "Belas" };
        private string[] HigherDigitIndonesianStringArray = { "", "", "Ratus", "Ribu", "Juta", "Miliar", "Triliun" };
        #endregion

        #region Public access methods and properties
        /// <summary>
        /// Create instance of the number to word conveter according to the desirable language
        /// </summary>
        /// <param name="amount">Any amount of money</param>
        /// <param name="style">The style of the conveter for example ConversionStyle.Indonesian</param>
        public NumberToWordConveter(Int64 amount, ConvertStyle style)
        {
            m_amount = amount;
            m_style = style;
        }
        /// <summary>
        /// Convert any amount of currency to it's literal in nominal format
        /// </summary>
        /// <returns></returns>
        public string Convert()
        {
            switch (Style)
            {
                case ConvertStyle.Indonasian:
                    return  IndonesianStyle().ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// Format the digit into the nominal format for example 1234545 into 1.234.545
        /// </summary>
        /// <returns></returns>
        public string FormatNumber()
        {
            switch (Style)
            {
                case ConvertStyle.Indonasian:
                    return FormatNumberInIndonesianStyle("id-ID");
            }
            return null;
        }
        /// <summary>
        /// Get the amount of money
        /// </summary>
        public Int64 Amount { get { return m_amount; } }

        /// <summary>
        /// Get the style of the converter
        /// </summary>
        public ConvertStyle Style { get { return m_style; } }
        #endregion

        #region Convertion process for indonesian format
        /// <summary>
        /// Convert the amount to the corresponding Indonesian words.
        /// The amount is converted per group of three digits, the larger groups first then the lower ones;
        /// i.e 125609 it should be
        /// Seratus Dua Puluh Lima Ribu Enam Ratus Sembilan.
        /// </summary>
        private object IndonesianStyle()
        {
            string amountString = Amount.ToString();
            if (Amount == 0)
                return "Nul";
            // At most 15 digits, the widest amount the scale words up to Triliun cover.
            if (amountString.Length > 15)
                return "That's too long...";
            string corePhrase = string.Empty;
            var s = 3;
            var subString = amountString;
            var sumUp = 0;
            bool delimiter = false;
            corePhrase = string.Empty;
            do
            {
                delimiter = false;
                if (s > 3)
                    delimiter = true;
                // No need to catch the next 3 character from the current string if it is shorter than that.
                if (subString.Length >= 4)
                {
                    // Takes the three digits ending s characters from the right, so s = 3 is the
                    // units group, 6 the thousands, 9 the millions.
                    subString = amountString.Substring(amountString.Length - s, 3);
                }
                // A group that is all zeros adds no scale word, so 1000000 does not read as "Juta
                // Ribu".
                if (delimiter && System.Convert.ToInt32(subString) != 0)
                {
                    if (subString == "1")
                    {
                        // Seribu for example. Therefore we don't neet to add the "Satu" because the "Seribu" already tell us.
                        corePhrase = "Se" + HigherDigitIndonesianStringArray[s / 3 + 1].ToLower() + " " + corePhrase;
                    }
                    else
                    {
                        // For s = 6 the index is 3, so 125 in the thousands group gives "Seratus
                        // Dua Puluh Lima Ribu".
                        corePhrase = ThreeDigitsToIndonesianWord(System.Convert.ToInt32(subString)) + " " + HigherDigitIndonesianStringArray[s / 3 + 1] + " " + corePhrase;
                    }
                }
                else
                {
                    corePhrase = ThreeDigitsToIndonesianWord(System.Convert.ToInt32(subString)) + " " + corePhrase;
                }
                sumUp += subString.Length;
                // What is left of the amount to the left of the groups already used; when it is
                // shorter than four digits it is used as the last group as it stands.
                subString = amountString.Substring(0, amountString.Length - sumUp);
                s += 3;
            } while (amountString.Length > sumUp);
            // Remove additional spaces.
            corePhrase = this.RemoveSpaces(corePhrase);
            string cleanString = string.Empty;
            // From index 2 (Ratus) upwards, a "Satu" before a scale word at the start or after
            // another scale word becomes "Se", as in "Satu Ratus" to "Seratus".
            for (int i = 2; i <= HigherDigitIndonesianStringArray.Count() - 1; i++)
            {
                string previousHigher = HigherDigitIndonesianStringArray[i];
                if (corePhrase.Contains("Satu") && corePhrase.Contains(previousHigher))
                {
                    corePhrase = Regex.Replace(corePhrase, "(?<=^|(?i:ribu|juta|miliar|triliun) )Satu " + previousHigher, "Se" + previousHigher.ToLower());
                }
            }
            return corePhrase;
        }
        /// <summary>
        /// Convert the per three digit of the amount Int64 into Indonesian word.
        /// Since the Indonesian word has seriouus differeence between spaces and there is
        /// no overriding method to handle the Indonesian spaces or any national language
        /// spaces i.e Seratus Lima instend of SeratusLima or Puluh Delapan instend of 
        /// PuluhDelapan, then I create my own spacing on the method.
        /// </summary>
        private string ThreeDigitsToIndonesianWord(int amount)
        {
            var amountString = amount.ToString();
            int[] amountStringArray = NumberToArray(amountString);
            int i = 0;
            int arrayValue = 0;
            string spaceDelimiter = "";
            string corePhrase = "";
            string higherDigit = "";
            string indodigit = "";
            // Walks the digits from the highest to the units; j is the position counted from the
            // units and picks the code in IndonesianCodeArray.
            for (int j = amountStringArray.Length; j >= 1; j += 0 - 1)
            {
                i = amountStringArray.Length - j;
                arrayValue = amountStringArray[i];
                indodigit = IndonesianCodeArray[j - 1];
                // The first character of the code, less one, indexes
                // HigherDigitIndonesianStringArray, so "3" gives "Ratus" and "1" gives an empty
                // word.
                higherDigit = HigherDigitIndonesianStringArray[System.Convert.ToInt32(indodigit.Substring(0, 1)) - 1];
                if (indodigit == "1")
                {
                    corePhrase += spaceDelimiter + SingleDigitIndonesianArray[arrayValue];

                }
                else if (indodigit.Length == 2 & arrayValue != 0)
                {
                    var subArrayValue = amountStringArray[i + 1];
                    // Tens digit 1 with units 0 or 1 gives "Sepuluh" or "Sebelas"; the units digit
                    // is read here, so j is reduced to skip it.
                    if (arrayValue == 1 & subArrayValue < 2)
                    {
                        corePhrase += spaceDelimiter + "Se" + DoubleDigitIndonesianArray[subArrayValue].ToLower() + " " + higherDigit;
                        j -= 1;
                    }
                    else if (arrayValue == 1 & subArrayValue >= 2)
                    {
                        // Teen numbers from 12 upwards read as the units digit followed by
                        // "Belas", for example 17 as "Tujuh Belas".
                        corePhrase += spaceDelimiter + SingleDigitIndonesianArray[subArrayValue] + " " + DoubleDigitIndonesianArray[1] + " " + higherDigit;
                        j -= 1;
                    }
                    else if (subArrayValue != 0)
                    {
                        // With a non zero units digit the higher word is left off so that the
                        // units digit follows; 25 gives "Dua Puluh" then "Lima".
                        corePhrase += spaceDelimiter + SingleDigitIndonesianArray[arrayValue] + " " + DoubleDigitIndonesianArray[0];
                    }
                    else
                    {
                        corePhrase += spaceDelimiter + SingleDigitIndonesianArray[arrayValue] + " " + DoubleDigitIndonesianArray[0] + " " + higherDigit;
                    }
                }
                else if (arrayValue != 0)
                {
                    if (arrayValue == 1)
                    {
                        // This is to correct a single digit "One" into "Se".
                        corePhrase += spaceDelimiter + "Se" + higherDigit.ToLower();
                    }
                    else
                    {
                        corePhrase += spaceDelimiter + SingleDigitIndonesianArray[arrayValue] + " " + higherDigit;
                    }
                }
                // The first word has no leading space; later words are separated by one, and
                // double spaces left by empty words are cleared at the end.
                spaceDelimiter = " ";
            }
            return RemoveSpaces(corePhrase);
        }
        #endregion

        #region Formatting number into number in indonesian format
        private string FormatNumberInIndonesianStyle(string culturalInfoName)
        {
            CultureInfo cultInfo = new CultureInfo(culturalInfoName);
            // Grouping uses the id-ID separator with no decimal part, so 1234545 becomes
            // "1.234.545".
            cultInfo.NumberFormat.NumberDecimalDigits = 0;
            return Amount.ToString("N", cultInfo);
        }

        #endregion

        #region General helper methods
        /// <summary>
        /// Convert a string of digit into an array of number.
        /// This method is only usefull when processing the conversion.
        /// </summary>
        private int[] NumberToArray(string amountString)
        {
            int[] numArray = new System.Int32[amountString.Length];
            for (int i = numArray.Length; i >= 1; i += 0 - 1)
            {
                numArray[i - 1] = System.Convert.ToInt32(amountString.ToString().Substring(i - 1, 1));
            }
            return numArray;
        }

        /// <summary>
        /// Replace double spaces into a single spaces.
        /// </summary>
        private string RemoveSpaces(string word)
        {
            // Replaces each pair of spaces from left to right, so a run of three or four spaces
            // only shrinks by half per call.
            Regex regex = new Regex("  ");
            return regex.Replace(word, " ").Trim();
        }
        #endregion
    }
}
