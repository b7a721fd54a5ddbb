/*
 * Turns a field formula code and a bank layout code into the formatting instructions for one field
 * of a generated submission file, and returns them all through out parameters. The method writes
 * no output itself. It first resets every out value to a neutral default, then a switch on the
 * formula code and a nested switch on the bank code override only the settings that pair needs.
 * Some branches also build the field text in replaceValue, either by reading keys from the shared
 * parameters dictionary or by calling other members of this partial class such as
 * ReturnIdentificationNumberBasedOnSetup, GetIndicator, ReturnHardCodedValue and
 * ReturnDecimalAmountAsStringAfterSplit. Class members tempPayMode and HashTotal are read, and one
 * branch writes a key back into parameters, so the caller must prepare both the dictionary and
 * those members before calling.
 */
using System;
using System.Linq;
using DataAccess;
using ObjectLayer;
using System.Collections.Generic;
using FlexCel.Core;
using FlexCel.Report;
using Newtonsoft.Json;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.PayrollCore;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class BankSubmissionBAL : BaseBAL, EpayrollServiceLibrary.IBankSubmissionBAL
    {
        #region Method ReturnCheckingVariablesBasedOnBankCodeAndFormulaCode
        /// <summary>
        /// Returns the checking variables based on bank code and formula code.
        /// </summary>
        /// <param name="appendFormulaCode">The formula code.</param>
        /// <param name="appendBank">The bank code.</param>
        private void ReturnCheckingVariablesBasedOnBankCodeAndFormulaCode(string appendFormulaCode, string appendBank, string recordType, string padType, string appendVal, string GenerateType, Dictionary<string, object> parameters
                                                                    , out string replaceValue
                                                                    , out bool isConvertInt, out bool isConvertDecimal, out string formatString
                                                                    , out bool isRemovePunctuation, out bool isRemoveNonDigit, out bool isRemoveSpecificCharacters, out string regexString, out bool isCheckLength
                                                                    , out bool isCheckSecondLine, out bool isSecondLine
                                                                    , out bool isDelimeter, out bool isFrontEndDeli, out string delimeter, out string alignment, out char paddingChar
                                                                    , out bool isDateFormat, out int specialTotalWidth
                                                                    , out bool isAddWidth, out int addedWidth
                                                                    , out bool isToUpper
                                                                    , out bool isAscendingNumber
                                                                    , out bool isTurningEmptyString
                                                                    , out bool isRemoveFirstNonNumericCharacter
                                                                    , out bool isSpecialCase
                                                                    , out int idType, out bool isUsedBaseFormulaChange, out string FormulaChangeOptions, out string FormulaChangeCode
                                                                    , out bool isAllowResultEmpty)
        {
            // C# requires every out parameter to be assigned before the method returns, and most
            // branches below assign only a few of them. This block therefore gives each one a
            // neutral starting value: no numeric conversion, no cleanup, no length check, no
            // delimiter, alignment NONE with char.MinValue as padding, and an empty replaceValue.
            // Any formula and bank pair that no case matches returns exactly these values. A new
            // out parameter must also get its default here, otherwise the method stops compiling,
            // because some paths never assign it.
            formatString = "";
            isConvertInt = false;
            isConvertDecimal = false;

            isRemovePunctuation = false;
            isRemoveNonDigit = false;
            isRemoveSpecificCharacters = false;
            isRemoveFirstNonNumericCharacter = false;
            regexString = "";
            isCheckLength = false;

            isCheckSecondLine = false;
            isSecondLine = false;

            isDelimeter = false;
            isFrontEndDeli = false;
            delimeter = "";

            // The alignment values used in this method are NONE, LEFT and RIGHT, always upper
            // case. Where a branch pads, it mostly pairs LEFT with '0' and RIGHT with ' '. The
            // exceptions are the AMBT SPC record H23, which pairs RIGHT with '0', and the FIX
            // branches that take their alignment from padOption, which always pad with a space.
            // NONE together with char.MinValue ('\0') means no padding choice was made.
            alignment = "NONE";
            paddingChar = char.MinValue;

            // An empty replaceValue is the neutral result. Branches that compute field text assign
            // it, and branches that choose only formatting leave it empty. isAllowResultEmpty is
            // set true only by the ED1, ED3, ED4, ED5, EPS and RSD branches. Those are the
            // branches that copy a parameters value straight into replaceValue, and that value may
            // itself be empty.
            replaceValue = string.Empty;
            isDateFormat = false;

            specialTotalWidth = 0;

            isToUpper = false;
            isAscendingNumber = false;

            isTurningEmptyString = false;

            // padOption is a local, not an out value. It converts the caller's one-letter padType
            // into the alignment words used below. Only the FIX branch reads it: for EPEFILE, and
            // for banks that have no FIX case of their own.
            string padOption = "NONE";
            isSpecialCase = false;

            isAddWidth = false;

            isUsedBaseFormulaChange = false;
            FormulaChangeOptions = string.Empty;
            FormulaChangeCode = string.Empty;

            addedWidth = 0;

            idType = 0;

            // IDVal holds the result of ReturnIdentificationNumberBasedOnSetup in the
            // identification branches (IC1, ICNEW, ICOLD, ICPAS and two SPC record types) before
            // that result is copied or wrapped into replaceValue.
            string IDVal = "";
            isAllowResultEmpty = false;

            // Only the exact upper-case letters are recognised. padType "L" gives LEFT and "R"
            // gives RIGHT. Anything else, including null, an empty string or a lower-case "l",
            // leaves NONE. String == is an ordinal comparison, so no trimming or case folding
            // takes place.
            if (padType == "L")
            {
                padOption = "LEFT";
            }
            else if (padType == "R")
            {
                padOption = "RIGHT";
            }

            // The outer switch picks the field by formula code and each inner switch picks the
            // bank layout. C# string case labels match ordinally and case-sensitively, so "mbb"
            // never reaches the "MBB" case. A null code does not throw; it goes to the default
            // section. An inner switch without a default leaves the initial values in place for
            // every bank it does not list.
            switch (appendFormulaCode)
            {
                // BATCHID is configured for two bank families only: the MBBRC family,
                // pipe-delimited, and the RHBB family, comma-delimited. Every other bank keeps the
                // neutral defaults, including no length check and no delimiter.
                case "BATCHID":
                    switch (appendBank)
                    {
                        // Several labels sharing one section is how this method applies one
                        // setting to a bank family. To add a bank code to a family, add a label in
                        // every formula code where that family appears, because nothing else in
                        // this method groups the codes.
                        case "MBBRC":
                        case "MBBRCE":
                        case "MBBRCL":
                        case "MBBRCS":
                        case "MBBRCZ":
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;

                        // The RHBB family turns on both cleanup flags together with the comma
                        // delimiter. The MBBRC family above leaves the batch id uncleaned.
                        case "RHBBE":
                        case "RHBBL":
                        case "RHBBS":
                        case "RHBBT":
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = ",";

                            isRemoveNonDigit = true;
                            isRemovePunctuation = true;
                            break;
                    }
                    break;
                // BNKNM is configured only for BOAE and DEUCSV67. BOAE uses the double-quote
                // character as delimiter with isFrontEndDeli true. Everywhere in this method,
                // isFrontEndDeli is set true only together with that quote delimiter, and only for
                // BOAE.
                case "BNKNM":
                    switch (appendBank)
                    {
                        case "BOAE":
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = true;
                            delimeter = "\"";
                            break;

                        case "DEUCSV67":
                            isCheckLength = true;
                            break;
                    }
                    break;
                // CAC# has a default section, so unlisted banks still get RIGHT alignment with
                // space padding. Unlike MBB, MBBOLD and the OCBC banks, they get no length check
                // and no punctuation removal.
                case "CAC#":
                    switch (appendBank)
                    {
                        case "MBB":
                            isRemovePunctuation = true;
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        // MBBZ differs from MBB only in skipping punctuation removal. Both keep
                        // the length check and the RIGHT space padding.
                        case "MBBZ":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        // The MBBRC family has no padding at all here. The pipe delimiter
                        // separates the field instead, after punctuation is removed and length is
                        // checked.
                        case "MBBRC":
                        case "MBBRCE":
                        case "MBBRCL":
                        case "MBBRCS":
                        case "MBBRCZ":
                            isRemovePunctuation = true;
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;

                        case "MBBOLD":
                            isRemovePunctuation = true;
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        // The OCBC banks are the only CAC# layouts that pad with '0'. They also
                        // remove non-digits, so only digits are left to be zero-padded on the
                        // LEFT.
                        case "OCBCE":
                        case "OCBCL":
                        case "OCBCS":
                            isRemovePunctuation = true;
                            isRemoveNonDigit = true;
                            isCheckLength = true;

                            alignment = "LEFT";
                            paddingChar = '0';
                            break;

                        case "RHBBE":
                        case "RHBBL":
                        case "RHBBS":
                        case "RHBBT":
                            isRemovePunctuation = true;
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = ",";
                            break;

                        default:
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                    }
                    break;
                // CEPFAmount ignores the appendVal passed in and reads the CEPFAmount key from
                // parameters. An absent key throws KeyNotFoundException, and a null stored value
                // throws on ToString, whatever the bank. Only EPEFILE and EPDISK copy the amount
                // into replaceValue. Other banks get an empty replaceValue, because appendVal is a
                // by-value parameter and its new value is never returned.
                case "CEPFAmount":
                    appendVal = parameters["CEPFAmount"].ToString();

                    switch (appendBank)
                    {
                        case "EPEFILE":
                        case "EPDISK":
                            // Split('.')[0] keeps the text before the first dot, so the amount is
                            // truncated, not rounded. "1234.99" becomes "1234" and "1234" stays
                            // "1234". An empty value becomes "0" through this check instead.
                            if (string.IsNullOrEmpty(appendVal))
                            {
                                replaceValue = "0";
                            }
                            else
                            {
                                replaceValue = appendVal.Split('.')[0];
                            }

                            isDelimeter = true;
                            delimeter = "|";
                            isFrontEndDeli = false;
                            break;
                    }
                    break;
                // CHKID is an explicit case that sets nothing. Every bank therefore returns the
                // initial defaults for it, the same result an unknown formula code gets.
                case "CHKID":
                    break;
                // CMON has a default section that zero-pads on the LEFT. MBB uses the same padding
                // and also computes its own value. USOI sets no padding: its value is the
                // LoginMonth text followed directly by the LoginYear text, with nothing trimmed or
                // separated in between.
                case "CMON":
                    switch (appendBank)
                    {
                        case "MBB":
                            alignment = "LEFT";
                            paddingChar = '0';

                            // The day comes from DateTime.Now.Day, so the result depends on the
                            // server clock on the day of the run. The month and year come from the
                            // login parameters, and ReturnDateTimeWithGivenDate combines them
                            // according to its boolean and integer arguments. Only the resulting
                            // Month survives. Month.ToString() has no leading zero (1 to 12), so a
                            // fixed width for it can only come from the LEFT '0' padding set
                            // above.
                            DateTime NewDate = ReturnDateTimeWithGivenDate(false, true, false, DateTime.Now.Day.ToString(), parameters["LoginMonth"].ToString(), parameters["LoginYear"].ToString(), 0, 1, 0);
                            replaceValue = NewDate.Month.ToString();
                            break;

                        case "USOI":
                            replaceValue = parameters["LoginMonth"].ToString() + parameters["LoginYear"].ToString();
                            break;

                        default:
                            alignment = "LEFT";
                            paddingChar = '0';
                            break;
                    }
                    break;
                // CO2 is configured only for BOAE: quote delimiter, front flag and length check.
                // Every other bank returns the defaults.
                case "CO2":
                    switch (appendBank)
                    {
                        case "BOAE":
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = true;
                            delimeter = "\"";
                            break;
                    }
                    break;
                // CO3 has a default section, so every bank, listed or not, gets RIGHT alignment
                // with space padding. BOAE, BOT and MBBMAS add a length check, and BOAE also adds
                // the quote delimiter.
                case "CO3":
                    switch (appendBank)
                    {
                        case "BOAE":
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = true;
                            delimeter = "\"";

                            paddingChar = ' ';
                            alignment = "RIGHT";
                            break;

                        case "BOT":
                            isCheckLength = true;

                            paddingChar = ' ';
                            alignment = "RIGHT";
                            break;

                        case "MBBMAS":
                            isCheckLength = true;

                            paddingChar = ' ';
                            alignment = "RIGHT";
                            break;

                        default:
                            paddingChar = ' ';
                            alignment = "RIGHT";
                            break;
                    }
                    break;
                // COA has the most bank variations among the account fields. The default section
                // removes punctuation, checks length and pads RIGHT with spaces. The listed banks
                // differ mainly in which cleanup they use (isRemovePunctuation, isRemoveNonDigit
                // or a regexString pattern) and in whether they zero-pad on the LEFT, which BOT,
                // DEUCSV8, DEUCSV8VAL, PBBI and PBECPWN do.
                case "COA":
                    switch (appendBank)
                    {
                        case "AFFINMAX":
                            isRemovePunctuation = true;
                            isCheckLength = true;
                            break;

                        case "BOT":
                            isRemovePunctuation = true;
                            isCheckLength = true;

                            alignment = "LEFT";
                            paddingChar = '0';
                            break;

                        case "BOAE":
                            isRemovePunctuation = true;
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = true;
                            delimeter = "\"";
                            break;

                        // The two Citibank layouts set identical COA options except for the
                        // delimiter: "@" for CITIBANK and "|" for CITIBNK2. Neither pads.
                        case "CITIBANK":
                            isCheckLength = true;
                            isRemovePunctuation = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "@";
                            break;

                        case "CITIBNK2":
                            isCheckLength = true;
                            isRemovePunctuation = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;

                        case "DEUCSV8":
                        case "DEUCSV8VAL":
                            isCheckLength = true;
                            isRemovePunctuation = true;

                            alignment = "LEFT";
                            paddingChar = '0';
                            break;

                        case "DEUCSV67":
                            isCheckLength = true;
                            isRemovePunctuation = true;
                            break;

                        // HSBCHUB is the only COA layout that sets specialTotalWidth, to 12. Every
                        // other COA case leaves it at 0.
                        case "HSBCHUB":
                            isCheckLength = true;
                            specialTotalWidth = 12;
                            isRemovePunctuation = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "JPMORGAN_TXT":
                            isRemovePunctuation = true;
                            isCheckLength = true;
                            break;

                        // Read as a regular expression, "\\s+|-|/" matches a run of whitespace, a
                        // single hyphen or a single slash. Removing every match turns "1234
                        // 56-78/9" into "123456789". UOB and UOB_UIEI below use the same pattern
                        // and padding.
                        case "MAYBANK":
                        case "MBBMAS":
                            alignment = "RIGHT";
                            paddingChar = ' ';

                            isCheckLength = true;
                            isRemoveSpecificCharacters = true;
                            regexString = "\\s+|-|/";
                            break;

                        // Only plain MBBRC is listed here, and it removes non-digits rather than
                        // punctuation. MBBRCE, MBBRCL, MBBRCS and MBBRCZ are not listed, so they
                        // fall to the default section and get RIGHT space padding without a pipe
                        // delimiter, unlike their CAC# settings.
                        case "MBBRC":
                            isRemoveNonDigit = true;
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;

                        // PBBI and PBECPWN zero-pad but skip both the length check and punctuation
                        // removal. PBECPBP removes punctuation and pads with spaces, but also has
                        // no length check.
                        case "PBBI":
                        case "PBECPWN":
                            alignment = "LEFT";
                            paddingChar = '0';
                            break;

                        case "PBECPBP":
                            isRemovePunctuation = true;
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        // RHBB removes non-digits and checks length but sets no padding and no
                        // delimiter.
                        case "RHBB":
                            isRemoveNonDigit = true;
                            isCheckLength = true;
                            break;

                        // An empty case is not the same as falling to the default section. SMBC
                        // returns the initial values, with alignment NONE and no cleanup, instead
                        // of the default's punctuation removal and RIGHT space padding.
                        case "SMBC":
                            break;

                        case "SCB_PAY":
                        case "SCB_NIC":
                            isCheckLength = true;
                            isRemoveNonDigit = true;
                            break;

                        case "UOB":
                        case "UOB_UIEI":
                            alignment = "RIGHT";
                            paddingChar = ' ';

                            isCheckLength = true;
                            isRemoveSpecificCharacters = true;
                            regexString = "\\s+|-|/";
                            break;

                        default:
                            isRemovePunctuation = true;
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                    }
                    break;
                // COMAC has no default section, so banks not listed keep the neutral values. Among
                // the listed banks, ALLIANT, AMBT and CIMB zero-pad on the LEFT, the other padded
                // layouts use RIGHT with spaces, and MBBRC is listed but sets nothing.
                case "COMAC":
                    switch (appendBank)
                    {
                        case "ALLIANE":
                        case "ALLIANS":
                        case "ALLIANSZ":
                            isRemovePunctuation = true;
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "ALLIANT":
                            isRemovePunctuation = true;
                            isCheckLength = true;

                            alignment = "LEFT";
                            paddingChar = '0';
                            break;
                        case "AMBE":
                        case "AMBS":
                            isRemovePunctuation = true;
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "AMBT":
                            isRemovePunctuation = true;
                            isRemoveNonDigit = true;
                            isCheckLength = true;

                            alignment = "LEFT";
                            paddingChar = '0';
                            break;
                        // CIMB zero-pads without a length check. The related CIMB2E, CIMB2S and
                        // CIMBS space-pad with a length check and punctuation removal. CIMBZ
                        // space-pads with neither.
                        case "CIMB":
                            alignment = "LEFT";
                            paddingChar = '0';
                            break;
                        case "CIMB2E":
                        case "CIMB2S":
                        case "CIMBS":
                            isCheckLength = true;
                            isRemovePunctuation = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "CIMBZ":
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "EONS":
                            isRemovePunctuation = true;
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "HSBCZ":
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        // JPMS and JPME clean and length-check the value but leave alignment NONE,
                        // so no padding is requested.
                        case "JPMS":
                        case "JPME":
                            isRemovePunctuation = true;
                            isCheckLength = true;
                            break;
                        case "MBBRC":
                            break;
                        case "PTPTN":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                    }
                    break;
                // CONFI replaces appendVal with the chkConfidentialIndicator key from parameters.
                // Only the MBB family passes it to GetIndicator, with "C" and " " as the other
                // arguments. Every other bank gets a single space as replaceValue, whatever the
                // indicator holds. Every bank, listed or not, gets RIGHT space padding.
                case "CONFI":
                    appendVal = parameters["chkConfidentialIndicator"].ToString();

                    switch (appendBank)
                    {
                        case "MBB":
                        case "MBBL":
                        case "MBBS":
                        case "MBB2S":
                            alignment = "RIGHT";
                            paddingChar = ' ';

                            replaceValue = GetIndicator(appendVal, "C", " ");
                            break;
                        default:
                            alignment = "RIGHT";
                            paddingChar = ' ';

                            replaceValue = " ";
                            break;
                    }
                    break;
                // CONFIDENT, unlike CONFI, uses the appendVal supplied by the caller rather than a
                // parameters key. Only the two Citibank layouts produce a value, and they differ
                // only in delimiter. Other banks keep the defaults and an empty replaceValue.
                case "CONFIDENT":
                    switch (appendBank)
                    {
                        case "CITIBANK":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "@";

                            replaceValue = GetIndicator(appendVal, "C", " ");
                            break;
                        case "CITIBNK2":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";

                            replaceValue = GetIndicator(appendVal, "C", " ");
                            break;
                    }
                    break;
                // MBBZ zero-pads the count. The MBBRC and RHBB families use delimiters instead of
                // padding.
                case "COUNT":
                    switch (appendBank)
                    {
                        case "MBBZ":
                            alignment = "LEFT";
                            paddingChar = '0';
                            break;
                        case "MBBRC":
                        case "MBBRCE":
                        case "MBBRCL":
                        case "MBBRCS":
                        case "MBBRCZ":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;
                        case "RHBBE":
                        case "RHBBL":
                        case "RHBBS":
                        case "RHBBT":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = ",";
                            break;
                        default:
                            {
                                // In the default section, a GenerateType of "ZAKAT" is the one
                                // exception: it keeps alignment NONE and no padding. Any other
                                // GenerateType, including null, gets LEFT zero padding.
                                if (GenerateType != "ZAKAT")
                                {
                                    alignment = "LEFT";
                                    paddingChar = '0';
                                }
                                break;
                            }
                    }
                    break;
                // CORPID is configured only for the MBBRC family. The assignments to false, NONE
                // and char.MinValue repeat the initial values, so the only real changes are the
                // length check and the pipe delimiter.
                case "CORPID":
                    switch (appendBank)
                    {
                        case "MBBRC":
                        case "MBBRCE":
                        case "MBBRCL":
                        case "MBBRCS":
                        case "MBBRCZ":
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;
                    }
                    break;
                // AFFINMAX, JPMORGAN_TXT and SCB_NIC are empty cases that keep the defaults, while
                // the default section zero-pads on the LEFT. Removing one of those empty cases
                // would move that bank onto zero padding.
                case "CTR":
                    switch (appendBank)
                    {
                        case "AFFINMAX":
                            break;
                        case "BOAE":
                            isDelimeter = true;
                            isFrontEndDeli = true;
                            delimeter = "\"";
                            break;
                        case "HSBC":
                            // HSBC gets the literal text #RecordCount#, hash signs included, as
                            // its value. No number is computed in this method.
                            replaceValue = "#RecordCount#";
                            break;
                        case "JPMORGAN_TXT":
                            break;
                        // Only MBBRC and MBBRCL are listed here, so MBBRCE, MBBRCS and MBBRCZ
                        // reach the default section and get LEFT zero padding with no delimiter.
                        case "MBBRC":
                        case "MBBRCL":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;
                        case "SCB_NIC":
                            break;
                        default:
                            alignment = "LEFT";
                            paddingChar = '0';
                            break;
                    }
                    break;
                // CYEAR has no default section. Only AMBS computes a value and only EMDISK adds a
                // delimiter; every other bank keeps the defaults.
                case "CYEAR":
                    switch (appendBank)
                    {
                        case "AMBS":
                            {
                                // AMBS keeps the last two characters of LoginYear, so a
                                // four-character value "abcd" yields "cd". Substring with a start
                                // of Length - 2 throws ArgumentOutOfRangeException when the text
                                // has fewer than two characters, including an empty LoginYear.
                                replaceValue = parameters["LoginYear"].ToString().Substring(parameters["LoginYear"].ToString().Length - 2);
                                break;
                            }
                        case "EMDISK":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;
                    }
                    break;
                // isDateFormat is set only for the MBBRC family, the OCBC family and USOI. The
                // RHBB family gets a comma delimiter without it. Unlisted banks reach a default
                // section that repeats the initial values.
                case "DMY":
                    switch (appendBank)
                    {
                        case "MBBRC":
                        case "MBBRCE":
                        case "MBBRCL":
                        case "MBBRCS":
                        case "MBBRCZ":
                            isDateFormat = true;
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;
                        case "OCBCE":
                        case "OCBCL":
                        case "OCBCS":
                        case "OCBCT":
                            isDateFormat = true;
                            isDelimeter = false;
                            isFrontEndDeli = false;
                            break;
                        case "RHBBE":
                        case "RHBBL":
                        case "RHBBS":
                        case "RHBBT":
                            isDateFormat = false;
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = ",";
                            break;
                        case "USOI":
                            isDateFormat = true;
                            isDelimeter = false;
                            isFrontEndDeli = false;
                            break;
                        default:
                            isDateFormat = false;
                            isDelimeter = false;
                            isFrontEndDeli = false;
                            break;
                    }
                    break;
                // EA25_AMT is handled like CEPFAmount but reads the EA25_AMT key. EPEFILE and
                // EPDISK truncate at the first dot (for example "250.75" becomes "250"), turn an
                // empty value into "0" and add the pipe delimiter. Other banks get an empty
                // replaceValue.
                case "EA25_AMT":
                    appendVal = parameters["EA25_AMT"].ToString();

                    switch (appendBank)
                    {
                        case "EPEFILE":
                        case "EPDISK":
                            if (string.IsNullOrEmpty(appendVal))
                            {
                                replaceValue = "0";
                            }
                            else
                            {
                                replaceValue = appendVal.Split('.')[0];
                            }

                            isDelimeter = true;
                            delimeter = "|";
                            isFrontEndDeli = false;
                            break;
                    }
                    break;
                // ED1 always takes its text from txtClientCode and copies it into replaceValue
                // before the bank switch, with an empty result allowed. The bank switch changes
                // only formatting. Most cases list every flag, even when a value equals its
                // default, so each layout can be read without checking the initial block.
                case "ED1":
                    appendVal = parameters["txtClientCode"].ToString();
                    isAllowResultEmpty = true;
                    replaceValue = appendVal;

                    switch (appendBank)
                    {
                        case "AFFINMAX":
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = true;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;

                        case "CITIBANK":
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "@";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;

                        case "CITIBNK2":
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;

                        case "DEUCSV67":
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = true;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;

                        // MBBRC is the only ED1 layout that turns the length check off. It relies
                        // on the pipe delimiter and no padding.
                        case "MBBRC":
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = false;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;

                        // OCBCT removes both punctuation and non-digits from the client code and
                        // space-pads on the RIGHT with a length check.
                        case "OCBCT":
                            isRemovePunctuation = true;
                            isRemoveNonDigit = true;
                            isCheckLength = true;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        // The ED1 default section checks length and space-pads on the RIGHT, so
                        // unlisted banks still get a padded value.
                        default:
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = true;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                    }

                    break;
                // ED2 never assigns replaceValue and reads nothing from parameters, so only
                // formatting is chosen here. Its default section zero-pads on the LEFT with a
                // length check, whereas ED1's default section space-pads on the RIGHT.
                case "ED2":
                    switch (appendBank)
                    {
                        case "BOAE":
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = true;
                            delimeter = "\"";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;
                        case "DEUCSV67":
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = true;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;

                        case "HSBC":
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;
                        case "MBBOLD":
                        case "MBBMAS":
                        case "MBBSOLD":
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = true;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        // MBBRC pairs alignment NONE with a space padding char. It is the only ED2
                        // case where NONE comes with a padding char other than char.MinValue.
                        case "MBBRC":
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = false;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";

                            alignment = "NONE";
                            paddingChar = ' ';
                            break;
                        case "MBBL":
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "MBBZ":
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;
                        case "OCBCT":
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = true;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "LEFT";
                            paddingChar = '0';
                            break;
                        // PBBI and PBECPBP request integer conversion with formatString "0#". As a
                        // .NET custom numeric format, "0#" gives at least two digits: 5 becomes
                        // "05" and 123 stays "123". Both layouts also zero-pad on the LEFT without
                        // a length check.
                        case "PBBI":
                            formatString = "0#";
                            isConvertInt = true;

                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "LEFT";
                            paddingChar = '0';
                            break;
                        case "PBECPBP":
                            formatString = "0#";
                            isConvertInt = true;

                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "LEFT";
                            paddingChar = '0';
                            break;
                        case "UOB":
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        default:
                            isRemovePunctuation = false;
                            isRemoveNonDigit = false;
                            isCheckLength = true;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "LEFT";
                            paddingChar = '0';
                            break;
                    }

                    break;
                // ED3 reads ED3Text into replaceValue, with an empty result allowed. MBBOLD,
                // MBBSOLD and MBBZ space-pad with a length check. OCBCT strips punctuation and
                // non-digits and zero-pads on the LEFT. The default section space-pads without a
                // check.
                case "ED3":
                    appendVal = parameters["ED3Text"].ToString();
                    isAllowResultEmpty = true;
                    replaceValue = appendVal;

                    switch (appendBank)
                    {
                        case "MBBOLD":
                        case "MBBSOLD":
                        case "MBBZ":
                            isRemoveNonDigit = false;
                            isRemovePunctuation = false;
                            isCheckLength = true;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "OCBCT":
                            isRemovePunctuation = true;
                            isRemoveNonDigit = true;
                            isCheckLength = true;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "LEFT";
                            paddingChar = '0';
                            break;
                        default:
                            isRemoveNonDigit = false;
                            isRemovePunctuation = false;
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                    }

                    break;
                // ED4 reads ED4Text into replaceValue, with an empty result allowed. DEUCSV67,
                // MBBOLD and MBBSOLD share the same settings in separate cases: RIGHT space
                // padding with a length check. HSBC uses no padding. The default section
                // space-pads without a check.
                case "ED4":
                    appendVal = parameters["ED4Text"].ToString();
                    isAllowResultEmpty = true;
                    replaceValue = appendVal;

                    switch (appendBank)
                    {
                        case "DEUCSV67":
                            isRemoveNonDigit = false;
                            isRemovePunctuation = false;
                            isCheckLength = true;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "HSBC":
                            isRemoveNonDigit = false;
                            isRemovePunctuation = false;
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;
                        case "MBBOLD":
                            isRemoveNonDigit = false;
                            isRemovePunctuation = false;
                            isCheckLength = true;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "MBBSOLD":
                            isRemoveNonDigit = false;
                            isRemovePunctuation = false;
                            isCheckLength = true;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        default:
                            isRemoveNonDigit = false;
                            isRemovePunctuation = false;
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                    }

                    break;
                // Both ED5 paths set identical values, so for ED5 the bank code makes no
                // difference. The text comes from ED5Text, an empty result is allowed, and there
                // is no padding, cleanup or delimiter.
                case "ED5":
                    appendVal = parameters["ED5Text"].ToString();
                    isAllowResultEmpty = true;
                    replaceValue = appendVal;

                    switch (appendBank)
                    {
                        case "HSBC":
                            isRemoveNonDigit = false;
                            isRemovePunctuation = false;
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;
                        default:
                            isRemoveNonDigit = false;
                            isRemovePunctuation = false;
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;
                    }

                    break;
                // EMPNO's default section space-pads on the RIGHT without a length check. The
                // listed banks mostly add a length check, and the MBBRC and RHB layouts replace
                // padding with a delimiter.
                case "EMPNO":
                    switch (appendBank)
                    {
                        case "ALLIANT":
                            isCheckLength = true;
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        // CIMB removes each whitespace character through the "\\s" pattern, so
                        // "EMP 01" becomes "EMP01". It has no length check.
                        case "CIMB":
                            isRemoveSpecificCharacters = true;
                            regexString = "\\s";
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "MBB":
                        case "MBBOLD":
                            isCheckLength = true;
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        // MBBRC, MBBRCL and MBBRCS skip the length check, while MBBRCE and MBBRCZ
                        // below keep it. Both groups use the pipe delimiter.
                        case "MBBRC":
                        case "MBBRCL":
                        case "MBBRCS":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;
                        case "MBBRCE":
                        case "MBBRCZ":
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;

                        case "OCBCT":
                        case "OCBCL":
                            isCheckLength = true;
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "PBBT":
                            isCheckLength = true;
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "PTPTN":
                            isCheckLength = true;
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        // RHBBT and RHBX set the comma delimiter and explicitly keep the length
                        // check off. RHBBE, RHBBL and RHBBS are not listed, so they fall to the
                        // RIGHT space padding of the default section.
                        case "RHBBT":
                        case "RHBX":
                            isCheckLength = false;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = ",";
                            break;

                        case "UEPI":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        default:
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                    }
                    break;
                // EPS copies Employee_Status into replaceValue, with an empty result allowed. Only
                // EPEFILE and EPDISK reshape it and add the pipe delimiter.
                case "EPS":
                    appendVal = parameters["Employee_Status"].ToString();
                    isAllowResultEmpty = true;
                    replaceValue = appendVal;

                    switch (appendBank)
                    {
                        case "EPEFILE":
                        case "EPDISK":
                            // An empty value becomes "0". Any text that parses to zero is also
                            // normalised to "0", so "00" or "-0" become "0", while "7" stays "7".
                            // int.Parse throws FormatException for non-numeric text and
                            // OverflowException outside the Int32 range, so such a status stops
                            // this call before the delimiter is set.
                            switch (string.IsNullOrEmpty(replaceValue) ? 0 : int.Parse(replaceValue.ToString()))
                            {
                                case 0:
                                    replaceValue = "0";
                                    break;
                            }

                            isDelimeter = true;
                            delimeter = "|";
                            isFrontEndDeli = false;
                            break;
                    }
                    break;
                // FIID's default section space-pads on the RIGHT without a length check. Listed
                // banks add length checks or delimiters. AMB_NPS and SCB_NIC also make the result
                // depend on outside state or on the incoming value.
                case "FIID":
                    switch (appendBank)
                    {
                        case "AFFINMAX":
                            isCheckLength = true;
                            break;

                        case "ALLIANBZ":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;
                        case "AMB_NPS":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            // tempPayMode is a class member, not a parameter, so it must already
                            // be set for the current record when this runs. Any value other than
                            // exactly "GIRO", including null or "giro", sets isTurningEmptyString.
                            if (tempPayMode != "GIRO")
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                        case "BOAE":
                            isDelimeter = true;
                            isFrontEndDeli = true;
                            delimeter = "\"";
                            break;

                        case "BOT":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "CITIBANK":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "@";
                            break;

                        case "CITIBNK2":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;

                        case "DEUCSV8":
                        case "DEUCSV8VAL":
                        case "DEUCSV67":
                            isCheckLength = true;
                            break;

                        case "HSBCHUB":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "MBBRC":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;

                        case "PBECPBP":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "RHBB":
                            isCheckLength = true;
                            break;

                        case "SCB_NIC":
                            // SCB_NIC tests the appendVal passed in by the caller. A null or empty
                            // value gives the literal ERROR with the length check off and
                            // alignment NONE. Otherwise the value is length-checked and
                            // space-padded, and replaceValue stays empty.
                            if (string.IsNullOrEmpty(appendVal))
                            {
                                replaceValue = "ERROR";
                                isCheckLength = false;
                                alignment = "NONE";
                            }
                            else
                            {
                                isCheckLength = true;
                                alignment = "RIGHT";
                                paddingChar = ' ';
                            }
                            break;
                        default:
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                    }
                    break;
                // FIX is the only formula code whose default section follows the caller's padType
                // through padOption, always with a space padding char. Every FIX case turns the
                // length check off except EPEFILE.
                case "FIX":
                    switch (appendBank)
                    {
                        case "AFFINMAX":
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;

                        case "ALLIANSZ":
                        case "ALLIANE":
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "AMBT":
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";
                            // For AMBT the record type decides the padding: H10, H15 and H20
                            // zero-pad on the LEFT, and every other record type space-pads on the
                            // RIGHT. Record types are compared exactly, so "h10" takes the space
                            // path.
                            if ((recordType == "H10") || (recordType == "H15") || (recordType == "H20"))
                            {
                                alignment = "LEFT";
                                paddingChar = '0';
                            }
                            else
                            {
                                alignment = "RIGHT";
                                paddingChar = ' ';
                            }

                            break;
                        case "BOAE":
                            isCheckLength = false;

                            isDelimeter = true;
                            isFrontEndDeli = true;
                            delimeter = "\"";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;
                        case "CITIBANK":
                            isCheckLength = false;
                            // Record W11 is written with no delimiter, while every other Citibank
                            // FIX record gets "@". CITIBNK2 below follows the same rule with "|".
                            if (recordType == "W11")
                            {
                                isDelimeter = false;
                                isFrontEndDeli = false;
                                delimeter = "";
                            }
                            else
                            {
                                isDelimeter = true;
                                isFrontEndDeli = false;
                                delimeter = "@";
                            }

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;

                        case "CITIBNK2":
                            isCheckLength = false;
                            if (recordType == "W11")
                            {
                                isDelimeter = false;
                                isFrontEndDeli = false;
                                delimeter = "";
                            }
                            else
                            {
                                isDelimeter = true;
                                isFrontEndDeli = false;
                                delimeter = "|";
                            }
                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;

                        case "DBSI":
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "BOT":
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "CIMB":
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "CIMBL":
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "CIMBZ":
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "HSBCHUB":
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "JPMORGAN_TXT":
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;

                        // The MBBRC and RHBB families use their delimiters with no padding, and
                        // every FIX case keeps the length check off.
                        case "MBBRC":
                        case "MBBRCE":
                        case "MBBRCL":
                        case "MBBRCS":
                        case "MBBRCZ":
                            isCheckLength = false;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;

                        case "OCBCE":
                        case "OCBCL":
                        case "OCBCS":
                        case "OCBCT":
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "PBECPBP":
                        case "PBBT":
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "RHBBE":
                        case "RHBBL":
                        case "RHBBS":
                        case "RHBBT":
                            isCheckLength = false;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = ",";

                            alignment = "NONE";
                            paddingChar = char.MinValue;
                            break;

                        case "UEPI":
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            // UEPI zero-pads on the LEFT only for record H13; all its other
                            // records space-pad on the RIGHT.
                            if (recordType == "H13")
                            {
                                alignment = "LEFT";
                                paddingChar = '0';
                            }
                            else
                            {
                                alignment = "RIGHT";
                                paddingChar = ' ';
                            }

                            break;

                        case "UOB":
                        case "UOB_UIEI":
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        // EPEFILE is the only FIX layout with a length check, and it also follows
                        // padType. "R" gives RIGHT and "L" gives LEFT, both padding with spaces;
                        // any other padType leaves alignment NONE, with a space char set anyway.
                        case "EPEFILE":
                            isCheckLength = true;

                            alignment = padOption;
                            paddingChar = ' ';

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;

                        default:
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = padOption;
                            paddingChar = ' ';
                            break;
                    }
                    break;
                // FTYPE is configured only for BOAE, with the quote delimiter at the front. Other
                // banks keep the defaults.
                case "FTYPE":
                    switch (appendBank)
                    {
                        case "BOAE":
                            isDelimeter = true;
                            isFrontEndDeli = true;
                            delimeter = "\"";
                            break;
                    }
                    break;
                // IC1 looks up an identification number per bank through
                // ReturnIdentificationNumberBasedOnSetup. Its third argument (IBG, EIS, EPF,
                // SOCSO, LHDN, or GenerateType for USOI) and its flag arguments vary by bank, and
                // it also reports idType through an out parameter. An empty result is handled in
                // one of two ways: most banks set isTurningEmptyString, while CIMB, HSBC, PBBI,
                // PBECPWN and RHBSMART write the literal ERR into replaceValue. There is no
                // default section, so unlisted banks keep the defaults and no lookup runs.
                case "IC1":
                    switch (appendBank)
                    {
                        case "AFFINMAX":
                            isCheckLength = true;
                            isRemovePunctuation = true;

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", false, 0, true, false, false, out idType);
                            replaceValue = IDVal;
                            // AFFINMAX empties the field when IDCheck is anything other than Y,
                            // compared after ToUpper so "y" also counts as Y, or when the lookup
                            // returned nothing. An absent IDCheck key throws KeyNotFoundException.
                            if (parameters["IDCheck"].ToString().ToUpper() != "Y" || string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                        case "AMB_NPS":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            isRemovePunctuation = true;
                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", false, 0, true, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                        case "AMBE":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            isRemovePunctuation = true;
                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "EIS", false, 0, false, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "AMBT":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            isRemovePunctuation = true;
                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "EPF", false, 0, false, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                        case "ALLIANT":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "EPF", false, 0, false, false, false, out idType);
                            replaceValue = IDVal;

                            // For ALLIANT, only an idType of 2 from the lookup requests removal of
                            // the first non-numeric character. Other idType values leave the
                            // number as returned.
                            if (idType == 2)
                            {
                                isRemoveFirstNonNumericCharacter = true;
                            }

                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                        // ALLIANBZ sets isSpecialCase, which no other branch in this method does.
                        // It removes whitespace through the "\\s" pattern and takes
                        // specialTotalWidth from the idType the lookup returns: 1 gives 12, 2
                        // gives 8, and 3 or any other value, including 0, gives 20.
                        case "ALLIANBZ":
                            isRemoveSpecificCharacters = true;

                            isSpecialCase = true;
                            isCheckLength = true;

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", false, 0, true, false, false, out idType);
                            regexString = "\\s";
                            replaceValue = IDVal;
                            if (idType == 1)
                            {
                                specialTotalWidth = 12;
                            }
                            else if (idType == 2)
                            {
                                specialTotalWidth = 8;
                            }
                            else if (idType == 3)
                            {
                                specialTotalWidth = 20;
                            }
                            else
                            {
                                specialTotalWidth = 20;
                            }
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "BOT":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", false, 0, true, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                        case "CIMB":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "EPF", false, 0, false, false, false, out idType);
                            // The test is == string.Empty, which is false for null. Only an empty
                            // string becomes ERR; any other result is copied unchanged.
                            if (IDVal == string.Empty)
                            {
                                replaceValue = "ERR";
                            }
                            else
                            {
                                replaceValue = IDVal;
                            }

                            break;
                        case "CIMB_PNE":
                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", false, 0, true, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                        case "HSBC":
                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", false, 0, false, false, true, out idType);

                            if (IDVal == string.Empty)
                            {
                                replaceValue = "ERR";
                            }
                            else
                            {
                                replaceValue = IDVal;
                            }
                            break;

                        case "HSBCHUB":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", false, 0, true, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "OCBCE":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "EIS", false, 0, false, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "OCBCS":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "SOCSO", false, 0, false, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "OCBCT":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "EPF", false, 0, false, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "PBBT":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "EPF", false, 0, false, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "PBECPBP":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", false, 0, true, false, false, out idType);
                            // PBECPBP is the only IC1 layout that strips whitespace with the "\\s"
                            // pattern before its length check and RIGHT space padding.
                            isRemoveSpecificCharacters = true;
                            regexString = "\\s";
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "PBBI":
                        case "PBECPWN":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            // PBBI and PBECPWN can return both markers at once. ERR comes from an
                            // empty lookup, and separately any IDCheck other than Y
                            // (case-insensitive) sets isTurningEmptyString, even when a number was
                            // found.
                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", false, 0, false, false, true, out idType);
                            if (IDVal == string.Empty)
                            {
                                replaceValue = "ERR";
                            }
                            else
                            {
                                replaceValue = IDVal;
                            }
                            if (parameters["IDCheck"].ToString().ToUpper() != "Y")
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "RHBX":
                            isCheckLength = true;
                            isRemovePunctuation = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = ",";

                            // RHBX stores IS_EPF_OLD = "1" in the caller's parameters before the
                            // lookup. The dictionary is shared by reference, so the key stays set
                            // for every later call that receives the same dictionary. An empty
                            // result is replaced by twelve zeros, "000000000000", so this bank
                            // never produces an empty value or ERR.
                            parameters["IS_EPF_OLD"] = "1";
                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "EPF", false, 0, false, false, false, out idType);
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                IDVal = string.Empty.PadLeft(12, '0');
                            }

                            replaceValue = IDVal;
                            break;

                        // RHBE runs no lookup. It sets only punctuation removal and the comma
                        // delimiter, leaving replaceValue empty.
                        case "RHBE":
                            isRemovePunctuation = true;
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = ",";
                            break;

                        case "RHBB":
                            isCheckLength = true;

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", false, 0, false, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "RHBSMART":
                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", false, 0, false, false, true, out idType);
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                replaceValue = "ERR";
                            }
                            else
                            {
                                replaceValue = IDVal;
                            }
                            break;

                        // In the RHB family the third lookup argument follows the layout: SOCSO
                        // for RHBS and RHBBS, EPF for RHBBT and RHB, LHDN for RHBBL and EIS for
                        // RHBBE. Each one empties the field when nothing is found.
                        case "RHBS":
                        case "RHBBS":
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = ",";

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "SOCSO", false, 0, false, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "RHBBT":
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = ",";

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "EPF", false, 0, false, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "RHB":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "EPF", false, 0, false, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "RHBBL":
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = ",";

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "LHDN", false, 0, false, false, false, out idType);
                            replaceValue = IDVal;

                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "RHBBE":
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = ",";

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "EIS", false, 0, false, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "SCB_PAY":
                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", false, 0, true, false, false, out idType);
                            replaceValue = IDVal;

                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        // SMBC runs no lookup. It counts the hyphens in the caller's appendVal and
                        // reports the count as addedWidth, so "12-345-6" gives 2. It also requests
                        // punctuation removal. The LINQ Count call throws ArgumentNullException
                        // when appendVal is null.
                        case "SMBC":
                            alignment = "RIGHT";
                            paddingChar = ' ';

                            isAddWidth = true;
                            addedWidth = appendVal.Count(x => x == '-');

                            isRemovePunctuation = true;
                            break;

                        case "UOB":
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            isRemovePunctuation = true;

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", false, 0, false, false, true, out idType);

                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }

                            // UOB has two separate conditions for emptying: an empty lookup, or an
                            // IDCheck other than Y. Either one alone sets isTurningEmptyString.
                            if (parameters["IDCheck"].ToString().ToUpper() != "Y")
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "UOB_UIEI":
                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", false, 0, false, false, true, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "USOI":
                            alignment = "RIGHT";
                            paddingChar = ' ';

                            isCheckLength = true;

                            // USOI passes the caller's GenerateType as the third argument, so its
                            // lookup category follows the run type, whereas the other banks use a
                            // fixed category.
                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, GenerateType, false, 0, false, false, false, out idType);
                            replaceValue = IDVal;

                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;

                        case "UEPI":
                            isRemoveNonDigit = true;

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "EPF", false, 0, false, false, false, out idType);
                            isCheckLength = true;
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                    }
                    break;
                // ICNEW, ICOLD and ICPAS call the same lookup with true as the fourth argument and
                // 1, 2 or 3 as the fifth. ICNEW and ICPAS are configured only for JPMORGAN_TXT.
                // ICOLD covers more banks and has a default section that passes an empty string as
                // the third argument.
                case "ICNEW":
                    switch (appendBank)
                    {
                        case "JPMORGAN_TXT":
                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", true, 1, true, false, false, out idType);
                            replaceValue = IDVal;

                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                    }
                    break;
                case "ICOLD":
                    switch (appendBank)
                    {
                        case "BOT":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", true, 2, true, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                        case "JPMORGAN_TXT":
                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", true, 2, true, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                        case "MAYBANK":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", true, 2, true, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                        case "MBBRC":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", true, 2, true, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                        case "MBBMAS":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", true, 2, true, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                        case "OCBCL":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            // OCBCL is the only ICOLD layout that uses the LHDN category and
                            // passes false as the sixth argument.
                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "LHDN", true, 2, false, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                        default:
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "", true, 2, true, false, false, out idType);
                            replaceValue = IDVal;
                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                    }
                    break;
                case "ICPAS":
                    switch (appendBank)
                    {
                        case "JPMORGAN_TXT":
                            IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", true, 3, true, false, false, out idType);
                            replaceValue = IDVal;

                            if (string.IsNullOrEmpty(IDVal))
                            {
                                isTurningEmptyString = true;
                            }
                            break;
                    }
                    break;
                // NAM covers the most banks. Its default section pads RIGHT with spaces but has no
                // length check. Cleanup varies widely: regex patterns strip punctuation-like
                // characters for EONS, HSBC, MBB and others, the RHB layouts strip commas, and
                // four layouts set specialTotalWidth (HSBC 20, RHBX 50, RHBSMART 40, SMBC 16).
                case "NAM":
                    switch (appendBank)
                    {
                        case "AFFINMAX":
                            isCheckLength = true;
                            break;

                        case "ALLIANBZ":
                            isCheckLength = true;
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;

                        case "ALLIANE":
                        case "ALLIANS":
                        case "ALLIANT":
                        case "ALLIANSZ":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "AMBE":
                        case "AMBS":
                        case "AMBT":
                        case "AMB_NPS":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "BOAE":
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = true;
                            delimeter = "\"";
                            break;

                        case "BOT":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "CIMB":
                        case "CIMB2E":
                        case "CIMBS":
                        case "CIMBZ":
                        case "CIMB_PNE":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "CITIBANK":
                            isCheckLength = true;
                            isRemoveSpecificCharacters = true;
                            // Read as a regular expression, "@|" is an at sign or an empty
                            // alternative, so '@' is the only character it can remove. For
                            // CITIBANK that is the same character used as the field delimiter.
                            regexString = "@|";

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "@";
                            break;

                        case "CITIBNK2":
                            isCheckLength = true;
                            isRemoveSpecificCharacters = true;
                            regexString = "@|";

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;

                        case "EONS":
                            isRemoveSpecificCharacters = true;
                            // The pattern matches @, /, ', -, a comma and a literal period
                            // (escaped as \\.). Removing the matches turns "A. B-C" into "A BC";
                            // the space is kept.
                            regexString = "@|/|'|-|,|\\.";
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        // HSBC cleans the name and checks length against specialTotalWidth 20 but
                        // sets no padding.
                        case "HSBC":
                            isRemoveSpecificCharacters = true;
                            regexString = "@|/|'|-|,|\\.";
                            isCheckLength = true;

                            specialTotalWidth = 20;
                            break;

                        // HSBCZ removes only apostrophes, so "O'NEIL" becomes "ONEIL", and then
                        // space-pads on the RIGHT.
                        case "HSBCZ":
                            isRemoveSpecificCharacters = true;
                            regexString = "'";
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "HSBCHUB":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        case "JPMORGAN_TXT":
                            isCheckLength = true;
                            break;

                        case "JPMS":
                        case "JPME":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "MBB":
                            isRemoveSpecificCharacters = true;
                            regexString = "@|/|'|-|,|\\.";

                            isCheckLength = true;
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "MBBRC":
                            // MBBRC adds punctuation removal and a length check only when
                            // GenerateType is exactly "IBG". Every other run type keeps the name
                            // unchanged and adds just the pipe delimiter.
                            if (GenerateType == "IBG")
                            {
                                isRemovePunctuation = true;
                                isCheckLength = true;

                                isDelimeter = true;
                                isFrontEndDeli = false;
                                delimeter = "|";
                            }
                            else
                            {
                                isDelimeter = true;
                                isFrontEndDeli = false;
                                delimeter = "|";
                            }
                            break;
                        case "MBBRCE":
                        case "MBBRCZ":
                            isCheckLength = true;

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;

                        case "MAYBANK":
                        case "MBBMAS":
                        case "MBBOLD":
                        case "MBBS":
                        case "MBB2S":
                        case "MBBSOLD":
                        case "MBBZ":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        // MBBRCS and MBBRCL use the pipe delimiter without a length check, unlike
                        // MBBRCE and MBBRCZ above.
                        case "MBBRCS":
                        case "MBBRCL":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;

                        case "OCBCE":
                        case "OCBCS":
                        case "OCBCT":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        // OCBCL marks the name with isCheckSecondLine here, and the separate NAMX
                        // formula code sets isSecondLine for the same bank. PBBT follows the same
                        // split between NAM and its SPC record D14.
                        case "OCBCL":
                            isCheckSecondLine = true;

                            isCheckLength = true;
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "PBBT":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            isCheckSecondLine = true;
                            break;

                        case "PBECPBP":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "PTPTN":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "RHB":
                            isRemoveSpecificCharacters = true;
                            regexString = ",";
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "RHBB":
                            isRemoveSpecificCharacters = true;
                            regexString = ",";
                            isCheckLength = true;
                            break;

                        // RHBE and RHBS set the comma delimiter but leave isFrontEndDeli at its
                        // initial false, as do RHBX and the RHBB family below.
                        case "RHBE":
                        case "RHBS":
                            isCheckLength = true;

                            isRemoveSpecificCharacters = true;
                            regexString = ",";

                            isDelimeter = true;
                            delimeter = ",";
                            break;

                        case "RHBX":
                            specialTotalWidth = 50;
                            isCheckLength = true;

                            isRemoveSpecificCharacters = true;
                            regexString = ",";

                            isDelimeter = true;
                            delimeter = ",";
                            break;

                        case "RHBBE":
                        case "RHBBL":
                        case "RHBBS":
                        case "RHBBT":
                            isRemoveSpecificCharacters = true;
                            regexString = ",";
                            isCheckLength = true;

                            isDelimeter = true;
                            delimeter = ",";
                            break;

                        case "RHBSMART":
                            specialTotalWidth = 40;

                            isRemoveSpecificCharacters = true;
                            regexString = ",";
                            isCheckLength = true;
                            break;

                        case "SCB_NIC":
                        case "SCB_PAY":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        // The pattern ",|\\+|-" matches a comma, a plus sign (escaped because + is
                        // a regex quantifier) or a hyphen. SMBC also sets specialTotalWidth 16 and
                        // sets no padding.
                        case "SMBC":
                            isRemoveSpecificCharacters = true;
                            regexString = ",|\\+|-";
                            isCheckLength = true;
                            specialTotalWidth = 16;
                            break;

                        // SKN uses the same pattern as SMBC but space-pads on the RIGHT and has no
                        // length check.
                        case "SKN":
                            isRemoveSpecificCharacters = true;
                            regexString = ",|\\+|-";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                        // UEPI, UOB and UOB_UIEI are the only layouts in this method that set
                        // isToUpper. They combine it with the comma, plus and hyphen pattern and
                        // RIGHT space padding.
                        case "UEPI":
                        case "UOB":
                        case "UOB_UIEI":
                            isToUpper = true;
                            isRemoveSpecificCharacters = true;
                            regexString = ",|\\+|-";
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        default:
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                    }
                    break;
                // NAMX is configured only for OCBCL, where it is the counterpart of NAM's
                // isCheckSecondLine. Other banks keep the defaults.
                case "NAMX":
                    switch (appendBank)
                    {
                        case "OCBCL":
                            isCheckLength = true;
                            isSecondLine = true;
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                    }
                    break;
                // Only AMB_NPS computes a PPC value, by calling ReturnHardCodedValue with its bank
                // and formula codes. Every bank gets RIGHT space padding.
                case "PPC":
                    switch (appendBank)
                    {
                        case "AMB_NPS":
                            alignment = "RIGHT";
                            paddingChar = ' ';

                            replaceValue = ReturnHardCodedValue("AMB_NPS", "PPC", parameters, "", 0);
                            break;
                        default:
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                    }
                    break;

                // PROD has only a default section, so every bank gets the same result: RIGHT space
                // padding, no checks and no delimiter, with replaceValue left empty.
                case "PROD":
                    switch (appendBank)
                    {

                        default:
                            isRemoveNonDigit = false;
                            isRemovePunctuation = false;
                            isCheckLength = false;

                            isDelimeter = false;
                            isFrontEndDeli = false;
                            delimeter = "";

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                    }
                    break;
                // PTPTN copies the PTPTNAMT key into replaceValue without truncating the decimals.
                // Every bank zero-pads on the LEFT with a length check.
                case "PTPTN":
                    appendVal = parameters["PTPTNAMT"].ToString();

                    replaceValue = appendVal;

                    switch (appendBank)
                    {
                        default:
                            isCheckLength = true;

                            alignment = "LEFT";
                            paddingChar = '0';
                            break;
                    }
                    break;
                // ROC trims the ROC key before copying it into replaceValue. Surrounding spaces
                // are removed even for banks that do no other cleanup.
                case "ROC":
                    appendVal = parameters["ROC"].ToString().Trim();

                    replaceValue = appendVal;

                    switch (appendBank)
                    {
                        case "ALLIANSZ":
                        case "ALLIANE":
                            isRemovePunctuation = true;
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "CIMB2E":
                        case "CIMB2S":
                            isRemovePunctuation = true;
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "JPMS":
                        case "JPME":
                            isRemoveSpecificCharacters = true;
                            // "[^\\w]" matches any character that is not a letter, digit or
                            // underscore, so "AB-12/3" becomes "AB123" for JPMS and JPME.
                            regexString = "[^\\w]";
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "OCBCS":
                        case "OCBCE":
                            isRemovePunctuation = true;
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;

                        case "USOI":
                            isRemovePunctuation = true;
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            break;

                        default:
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                    }
                    break;
                case "RSD":
                    // The first non-blank of RESIGN_DATE, TENURE_EXPIRY_DATE and RETIRED_AGE_DATE
                    // is used, each trimmed. A blank resign value and a tenure value "X" give "X",
                    // and three blank values give an empty result. The conditional operator reads
                    // the later keys only when it reaches them, so TENURE_EXPIRY_DATE and
                    // RETIRED_AGE_DATE must be present only when the earlier values are blank.
                    appendVal = parameters["RESIGN_DATE"].ToString().Trim() == string.Empty ? (parameters["TENURE_EXPIRY_DATE"].ToString().Trim() == string.Empty ? parameters["RETIRED_AGE_DATE"].ToString().Trim() : parameters["TENURE_EXPIRY_DATE"].ToString().Trim()) : parameters["RESIGN_DATE"].ToString().Trim();
                    replaceValue = appendVal;
                    isAllowResultEmpty = true;

                    switch (appendBank)
                    {
                        case "EPEFILE":
                        case "EPDISK":

                            // For EPEFILE and EPDISK an empty value stays empty
                            // (isAllowResultEmpty is already true) and only the pipe delimiter is
                            // added. Other banks get the value with no formatting at all.
                            if (string.IsNullOrEmpty(appendVal))
                            {
                                replaceValue = string.Empty;
                            }

                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;

                    }
                    break;

                // RUJ returns the same formula-change request for every bank:
                // isUsedBaseFormulaChange with the option IncomeTaxReferenceNumber and an empty
                // FormulaChangeCode. No formatting flags are set.
                case "RUJ":
                    switch (appendBank)
                    {

                        default:
                            isUsedBaseFormulaChange = true;
                            FormulaChangeOptions = "IncomeTaxReferenceNumber";
                            FormulaChangeCode = string.Empty;
                            break;
                    }
                    break;
                // SOCSOPYT adds the pipe delimiter for every bank, with no other formatting.
                case "SOCSOPYT":
                    switch (appendBank)
                    {
                        default:
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;
                    }
                    break;

                // SPC is configured per bank and, for many banks, per record type, and record type
                // strings are matched exactly. Its default section space-pads on the RIGHT. Inside
                // each bank's branch, later record-type checks override settings made above them.
                case "SPC":
                    switch (appendBank)
                    {
                        case "AMBT":
                            alignment = "RIGHT";

                            // AMBT always aligns RIGHT. Record H23 is the only place in this
                            // method where RIGHT is paired with '0' padding.
                            if (recordType == "H23")
                            {
                                paddingChar = '0';
                            }
                            else
                            {
                                paddingChar = ' ';
                            }
                            break;

                        case "ALLIANBZ":
                            // ALLIANBZ drops the delimiter only for record D26. D16 and D18 copy
                            // PaymentReference and PaymentNotification. D22 becomes "SALARY
                            // PAYMENT" only when the notification is exactly "B" or "E"; otherwise
                            // it stays empty.
                            if (recordType == "D26")
                            {
                                isDelimeter = false;
                                isFrontEndDeli = false;
                            }
                            else
                            {
                                isDelimeter = true;
                                isFrontEndDeli = false;
                                delimeter = "|";
                            }

                            if (recordType == "D16")
                            {
                                replaceValue = parameters["PaymentReference"].ToString();
                            }
                            else if (recordType == "D18")
                            {
                                replaceValue = parameters["PaymentNotification"].ToString();
                            }
                            else if (recordType == "D22")
                            {
                                string Notification = parameters["PaymentNotification"].ToString();
                                if (Notification == "B" || Notification == "E")
                                {
                                    replaceValue = "SALARY PAYMENT";
                                }
                            }
                            break;

                        case "AFFINMAX":
                            // AFFINMAX record D15 is the only place that sets isAscendingNumber,
                            // together with the literal "CREF" as its value. Every other AFFINMAX
                            // record keeps the defaults.
                            if (recordType == "D15")
                            {
                                isAscendingNumber = true;
                                replaceValue = "CREF";
                            }
                            break;

                        case "CITIBANK":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "@";
                            break;

                        case "CITIBNK2":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;

                        case "DEUCSV8":
                            isCheckLength = true;

                            // DEUCSV8 record D16 joins the trimmed EMPCODE and LoginPeriod with no
                            // separator, so "E01" and "P1" give "E01P1". D17 copies ED2Text
                            // without trimming. Every DEUCSV8 record gets the length check.
                            if (recordType == "D16")
                            {
                                replaceValue = parameters["EMPCODE"].ToString().Trim() + parameters["LoginPeriod"].ToString().Trim();
                            }
                            else if (recordType == "D17")
                            {
                                replaceValue = parameters["ED2Text"].ToString();
                            }
                            break;

                        case "DEUCSV8VAL":
                            // For D16 the idType returned by the lookup decides where three
                            // asterisks go around the number: 1 appends "***", 2 puts one before
                            // and two after, 3 prefixes "***", and 4 drops the number and uses
                            // "***" alone. An IDVal "A1" with idType 2 gives "*A1**". Any other
                            // idType, including 0, leaves replaceValue empty. Only D17 turns the
                            // length check on.
                            if (recordType == "D16")
                            {
                                idType = 0;
                                IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "IBG", false, 0, false, false, false, out idType);
                                if (idType == 1)
                                {
                                    replaceValue = IDVal + "***";
                                }
                                else if (idType == 2)
                                {
                                    replaceValue = "*" + IDVal + "**";
                                }
                                else if (idType == 3)
                                {
                                    replaceValue = "***" + IDVal;
                                }
                                else if (idType == 4)
                                {
                                    replaceValue = "***";
                                }
                            }
                            else if (recordType == "D17")
                            {
                                replaceValue = parameters["ED2Text"].ToString();
                                isCheckLength = true;
                            }
                            break;

                        case "HSBCHUB":
                            // For HSBCHUB records H14 and H15 alignment becomes NONE, and
                            // paddingChar stays char.MinValue because nothing assigns it on that
                            // path.
                            if (recordType == "H14" || recordType == "H15")
                            {
                                alignment = "NONE";
                            }
                            else
                            {
                                alignment = "RIGHT";
                                paddingChar = ' ';
                            }
                            break;

                        case "MBBRC":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";

                            // The amount rule applies only when the caller has put an IS_MBBRC key
                            // into parameters, whatever its value, and the record is D120.
                            // NETT_WAGE must then parse through Convert.ToDecimal, which follows
                            // the current culture and throws FormatException for non-numeric text.
                            // A wage of 10000.01 gives "14310", while exactly 10000 leaves
                            // replaceValue empty because the test is strictly greater.
                            if (parameters.ContainsKey("IS_MBBRC") && recordType == "D120")
                            {
                                if (Convert.ToDecimal(parameters["NETT_WAGE"].ToString()) > 10000)
                                {
                                    replaceValue = "14310";
                                }
                            }

                            break;
                        case "MBBRCL":
                        case "MBBRCS":
                        case "MBBRCZ":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;
                        case "MBBRCE":
                            // MBBRCE writes H51 and D145 without a delimiter and every other
                            // record with the pipe. On that path delimeter keeps its initial empty
                            // value.
                            if (recordType == "H51" || recordType == "D145")
                            {
                                isDelimeter = false;
                                isFrontEndDeli = false;
                            }
                            else
                            {
                                isDelimeter = true;
                                isFrontEndDeli = false;
                                delimeter = "|";
                            }
                            break;

                        case "MBBOLD":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            // MBBOLD record D16 looks up the number in the EPF category with true
                            // and 3 as the fourth and fifth arguments. That is the same pair ICPAS
                            // uses, but here the category is EPF, not IBG.
                            if (recordType == "D16")
                            {
                                idType = 0;
                                IDVal = ReturnIdentificationNumberBasedOnSetup(parameters, true, "EPF", true, 3, false, false, false, out idType);

                                replaceValue = IDVal;
                            }
                            else if (recordType == "F15")
                            {
                                alignment = "LEFT";
                                paddingChar = '0';

                                // HashTotal is a class member, so it must already hold the running
                                // total when the F15 record is built. The record also switches to
                                // LEFT zero padding, which overrides the RIGHT spaces set for
                                // MBBOLD above.
                                replaceValue = ReturnDecimalAmountAsStringAfterSplit(HashTotal, true, true);
                            }
                            break;

                        case "PBBT":
                            isCheckLength = true;

                            alignment = "RIGHT";
                            paddingChar = ' ';

                            // For PBBT, D14 is marked as a second line, H19 takes ED5Text, and H20
                            // takes ED4Text and zero-pads on the LEFT. All other records keep
                            // RIGHT space padding with a length check.
                            if (recordType == "D14")
                            {
                                isSecondLine = true;
                            }
                            else if (recordType == "H19")
                            {
                                replaceValue = parameters["ED5Text"].ToString();
                            }
                            else if (recordType == "H20")
                            {
                                replaceValue = parameters["ED4Text"].ToString();
                                alignment = "LEFT";
                                paddingChar = '0';
                            }
                            break;

                        case "RHBE":
                        case "RHBBL":
                        case "RHBBT":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = ",";
                            break;
                        case "RHBBE":
                        case "RHBBS":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = ",";

                            if (recordType == "H17")
                            {
                                // Substring(2, 6) skips the first two characters and keeps the
                                // next six, so "12345678" gives "345678". The text must be at
                                // least eight characters long, or ArgumentOutOfRangeException is
                                // thrown.
                                replaceValue = parameters["txtPaymentDate"].ToString().Substring(2, 6);
                            }
                            break;
                        default:
                            alignment = "RIGHT";
                            paddingChar = ' ';
                            break;
                    }
                    break;
                // TEST passes the caller's appendVal to GetIndicator with a bank-specific pair of
                // codes. The pair is "Y"/"N" for AMBT, CIMB, OCBCS, OCBCT and PBBT, and the
                // default section uses "T" and a space. Every bank gets a replaceValue from
                // GetIndicator, but no padding or delimiter is set.
                case "TEST":
                    switch (appendBank)
                    {
                        case "AMBT":
                            replaceValue = GetIndicator(appendVal, "Y", "N");
                            break;
                        case "CIMB":
                            replaceValue = GetIndicator(appendVal, "Y", "N");
                            break;
                        case "JPMS":
                            replaceValue = GetIndicator(appendVal, "TEST", "8A8B");
                            break;
                        case "JPME":
                            replaceValue = GetIndicator(appendVal, "TEST", "SEIS");
                            break;
                        case "MBBMAS":
                            replaceValue = GetIndicator(appendVal, "T", "P");
                            break;
                        case "OCBCS":
                        case "OCBCT":
                            replaceValue = GetIndicator(appendVal, "Y", "N");
                            break;
                        case "PBBT":
                            replaceValue = GetIndicator(appendVal, "Y", "N");
                            break;
                        default:
                            replaceValue = GetIndicator(appendVal, "T", " ");
                            break;
                    }
                    break;
                // TotalTax follows the same pattern as CEPFAmount: the key is read for every bank,
                // while only EPEFILE and EPDISK truncate at the first dot, turn empty into "0" and
                // add the pipe delimiter.
                case "TotalTax":
                    appendVal = parameters["TotalTax"].ToString();

                    switch (appendBank)
                    {
                        case "EPEFILE":
                        case "EPDISK":
                            if (string.IsNullOrEmpty(appendVal))
                            {
                                replaceValue = "0";
                            }
                            else
                            {
                                replaceValue = appendVal.Split('.')[0];
                            }

                            isDelimeter = true;
                            delimeter = "|";
                            isFrontEndDeli = false;
                            break;
                    }
                    break;

                // ZAKATPYT is configured only for MBBRCZ, with a pipe delimiter. Every other bank
                // returns the defaults.
                case "ZAKATPYT":
                    switch (appendBank)
                    {
                        case "MBBRCZ":
                            isDelimeter = true;
                            isFrontEndDeli = false;
                            delimeter = "|";
                            break;
                    }
                    break;

                // Unknown formula codes, including null, land here. The assignments repeat the
                // initial values, so an unrecognised field comes back unformatted with an empty
                // replaceValue.
                default:
                    isRemoveNonDigit = false;
                    isRemovePunctuation = false;
                    isCheckLength = false;

                    isDelimeter = false;
                    isFrontEndDeli = false;
                    delimeter = "";

                    alignment = "NONE";
                    paddingChar = char.MinValue;
                    break;
            }
        }
        #endregion
    }
}
