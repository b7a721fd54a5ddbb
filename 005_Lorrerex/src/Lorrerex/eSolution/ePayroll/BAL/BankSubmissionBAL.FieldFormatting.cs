/*
 * Builds the text of single fields in bank submission records, mostly fixed-width.
 * ReturnAppendString calls ReturnStringValue and appends the result to the caller's StringBuilder.
 * ReturnStringValue gets every setting from ReturnCheckingVariablesBasedOnBankCodeAndFormulaCode,
 * keyed on bank, formula code and record type. It then applies the steps in a fixed order: pick
 * the source value, change case, add a counter, format numbers, strip characters, reorder dates,
 * adjust width, shift or truncate, look up a hard-coded value, pad and add borders. The instance
 * fields refCount and TEMPSTR carry over between calls, so the order in which fields are built
 * changes the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataAccess;
using Lorrerex.eSolution.ePayroll;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class BankSubmissionBAL : BaseBAL, EpayrollServiceLibrary.IBankSubmissionBAL
    {

        public string Removepunctuation(string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            // In .NET, \w matches Unicode letters, digits and underscore, so underscores and
            // spaces survive. For example, "A/B-1 C" becomes "AB1 C".
            return System.Text.RegularExpressions.Regex.Replace(str, @"[^\w\s]", "");
        }
        
        public string RemovepunctuationAndWhiteSpace(string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            // Same as Removepunctuation but whitespace is stripped too, so "A/B-1 C" becomes
            // "AB1C".
            return System.Text.RegularExpressions.Regex.Replace(str, @"[^\w]", "");
        }

        public string RemovespecicCharacters(string str, string regexString)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            // Every match of the caller's pattern is deleted, so regexString is treated as a
            // regular expression, not as a literal set of characters.
            return System.Text.RegularExpressions.Regex.Replace(str, regexString, "");
        }


        public string RemoveNonDigit(string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            // Only ASCII digits are kept, so "012-345 67" becomes "01234567".
            return System.Text.RegularExpressions.Regex.Replace(str, @"[^0-9]", "");
        }

        /// <summary>
        /// Changes D to d, Y to y and S to s
        /// </summary>
        public string changedatetimeformat(string str)
        {
            // Custom .NET date format specifiers are case-sensitive, so "DD/MM/YYYY" becomes
            // "dd/MM/yyyy" with M left as month. There is no null check, so str must not be null.
            str = str.Replace('D', 'd');
            str = str.Replace('Y', 'y');
            str = str.Replace('S', 's');
            return str;
        }

        protected string IcCheck(string Value)
        {
            // Matching is exact with no trimming, so " 1" falls through to the single-space
            // default.
            if (Value == "1")        //1=NEW IC
                return "N";
            else if (Value == "2")    //2=OLD IC
                return "O";
            else if (Value == "3")       //3=OTHERS
                return "T";
            else return " ";                 //DEFAULT=SPACE
        }




        private string ReturnPaymentModeBasedOnBankID(string bankId, Dictionary<string, object> param)
        {
            string returnVal = "";

            // The "CODE" entry must be in param or the indexer throws. For any other code the
            // result is an empty string whatever the bank.
            if (param["CODE"].ToString() == "AMB_NPS")
            {
                switch (bankId)
                {
                    case "AMB":
                        returnVal = "IFT";
                        break;
                    default:
                        returnVal = "GIRO";
                        break;
                }
            }

       
            return returnVal;
        }

        private StringBuilder ReturnAppendString(string appendVal, string appendBank, string appendFormulaCode, string recordType, int totalWidth, string padType, string GenerateType,StringBuilder sb, Dictionary<string, object> parameters)
        {
            string tempString = string.Empty;

            tempString = ReturnStringValue(appendVal, appendBank, appendFormulaCode, recordType, totalWidth, padType, GenerateType, parameters);

            // The same builder is returned, so calls can be chained onto one record line.
            sb.Append(tempString);
            return sb;
        }

        private string ReturnStringValue(string appendVal, string appendBank, string appendFormulaCode, string recordType, int totalWidth, string padType, string GenerateType, Dictionary<string, object> parameters)
        {
            string tempString = string.Empty;

            string numberFormat = "";
            string customRegex = "";
            bool formatNumber = false;
            bool removeSpecificCharacters = false;
            bool removePunctuation = false;
            bool removeNonDigit = false;
            bool upperCase = false;
            bool leftShift = false;
            bool getHardCodedValue = false;
            bool includeTransDate = false;
            bool refNoCount = false;
            bool changeFormat=false;

            bool leftShiftRestValueFunction = false;
            bool reinitializeValues = false;

            bool addBorderLine = false;
            bool beforeOrAfterBorder = false;

            bool removeSkipZero = false;
            bool alterTotalWidthBasedOnSpecificConditions = false;
            bool changeDateTimeFormat = false;
            bool appendData = false;


            string lineValue = "";
            string padDirection = "NONE";
            string originalDateFormat = string.Empty;
            string newDateFormat = string.Empty;

            char paddingCharacter=' ';

            int tempNumberValue=0;
            int leftShiftSize=0;
            int alternateTotalWidth=0;
            int appendMarginSize=0;
            string IC = string.Empty;
            bool IsDataBlank = false;

            // All the flags, widths and formats used below come from these out values, so the
            // defaults set above are overwritten.
            ReturnCheckingVariablesBasedOnBankCodeAndFormulaCode(appendFormulaCode, appendBank, recordType, padType, appendVal, GenerateType, parameters, out IC, out formatNumber, out includeTransDate, out numberFormat, out removePunctuation, out removeNonDigit, out removeSpecificCharacters, out customRegex, out leftShift, out leftShiftRestValueFunction, out reinitializeValues, out addBorderLine, out beforeOrAfterBorder, out lineValue, out padDirection, out paddingCharacter, out changeDateTimeFormat, out leftShiftSize, out alterTotalWidthBasedOnSpecificConditions, out alternateTotalWidth, out upperCase, out refNoCount, out appendData, out removeSkipZero, out getHardCodedValue, out appendMarginSize, out changeFormat, out originalDateFormat, out newDateFormat, out IsDataBlank);
            // A non-empty IC takes priority over appendVal. When IC is empty and IsDataBlank is
            // set, the field starts empty. Otherwise appendVal is used and must not be null.
            if (IC != string.Empty)
            {
                tempString = IC.Trim();
            }
            else if (IC == string.Empty & IsDataBlank == true )
            {
                tempString = IC.Trim();
            }
            else
            {
                tempString = appendVal.Trim();
            }

            // Clears the value so that only later steps, such as the counter, a hard-coded value,
            // padding and borders, produce the output.
            if (appendData)
            {
                tempString = string.Empty;
            }

            if (upperCase)
            {
                tempString = tempString.ToUpper();
            }

            if (refNoCount)
            {
                // refCount lives on the instance and grows with each flagged call, so "REF"
                // becomes "REF1" and then, on the next call, "REF2".
                refCount++;
                tempString += refCount.ToString();
            }

            if (formatNumber)
            {
                // If parsing fails, the value becomes 0. "12.50" fails int parsing, so with a
                // format of "0000" it is written as "0000", while "42" gives "0042".
                int.TryParse(tempString, out tempNumberValue);
                tempString = tempNumberValue.ToString(numberFormat);
            }

            if (removeSpecificCharacters)
            {
                tempString = RemovespecicCharacters(tempString, customRegex);
            }
            if (removePunctuation)
            {
               tempString = Removepunctuation(tempString);
            }

            if (removeNonDigit)
            {
               tempString = RemoveNonDigit(tempString);
            }


            if (removeSkipZero)
            {
                // Only the first character is dropped, and only if it is a letter, so "A123"
                // becomes "123".
                bool isFirstCharacterAnAlphabet = !string.IsNullOrEmpty(tempString) && Char.IsLetter(tempString[0]);
                if (isFirstCharacterAnAlphabet)
                {
                    tempString = tempString.Substring(1);
                }
            }

            if (changeDateTimeFormat)
            {
                // Expects at least eight characters laid out as yyyyMMdd and rewrites them as
                // ddMMyyyy. A shorter value throws.
                tempString = tempString.Substring(6, 2) + tempString.Substring(4, 2) + tempString.Substring(0, 4);
            }

       
            if (alterTotalWidthBasedOnSpecificConditions)
            {
                // The width is adjusted before ChangeFormat and the shift step, so both see it.
                // For example, 10 plus 5 gives 15.
                totalWidth +=alternateTotalWidth;
            }

            if (changeFormat)
            {
                tempString = ChangeFormat(tempString, originalDateFormat, newDateFormat,totalWidth);
            }

            // With width 5 and "ABCDEFGH", leftShiftRestValueFunction stores "FGH" in TEMPSTR and
            // the field becomes "ABCDE". A later call with reinitializeValues takes "FGH" and
            // clears TEMPSTR. If both flags are set in one call, the overflow is reused at once.
            if (leftShift)
            {
                if (leftShiftSize > 0)
                {
                    totalWidth=leftShiftSize;
                }
                if (leftShiftRestValueFunction)
                {
                   if (tempString.Length > totalWidth)
                    {
                        TEMPSTR = tempString.Substring(totalWidth);
                    }
                }
                if (reinitializeValues)
                {
                    tempString = TEMPSTR;
                    TEMPSTR =string.Empty;
                }
                if (tempString.Length > totalWidth)
                {
                    tempString = tempString.Substring(0, totalWidth);
                }

            }


            if (getHardCodedValue)
            {
                // This runs after truncation, so a hard-coded result is not cut to width here,
                // though it is still padded.
                tempString = ReturnHardCodedValue(appendBank, appendFormulaCode, parameters, tempString, appendMarginSize);
            }


            // PadLeft and PadRight never shorten a value, so a value longer than totalWidth stays
            // longer. Any direction other than LEFT or RIGHT, including the default "NONE", leaves
            // the value unpadded.
            if (padDirection.ToUpper() == "LEFT")
            {
                tempString = tempString.PadLeft(totalWidth, paddingCharacter);
            }
            else if (padDirection.ToUpper() == "RIGHT")
            {
                tempString = tempString.PadRight(totalWidth, paddingCharacter);
            }

            if (addBorderLine)
            {
                // When true, the line value is placed on both sides. Otherwise it is added only
                // after the field.
                if (beforeOrAfterBorder)
                {
                    tempString = lineValue + tempString + lineValue;

                }
                else
                {
                    tempString += lineValue;
                }
            }

            return tempString;

        }



    }
}
