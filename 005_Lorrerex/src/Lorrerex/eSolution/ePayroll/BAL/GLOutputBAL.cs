/*
 * Builds general-ledger output values and file metadata from a code-selected output template,
 * leaving the actual writing of headers, detail rows and footers to derived classes. The public
 * Generate overloads record the period and hand off to abstract overloads that take the template
 * code. Derived writers turn each template row plus one GL data row into a value through GetValue,
 * whose behaviour depends on the row's formula code. Instance state is shared across those calls:
 * RunningNo advances on RUNNO fields, and DataRowNo decides whether fields with an F type are
 * blanked. FileNo and FileNoByPeriod fetch a counter once and persist the incremented value, while
 * file name and extension are computed from GL parameters on each read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Enums;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    [DataContract]
    public abstract class GLOutputBAL : BaseBAL, IGLOutputBAL
    {
        #region Properties

        /// <summary>
        /// Cached result of the template load; stays null until DtTemplate has both an AccessToken
        /// and a Code to load with.
        /// </summary>
        private DataTable _dtTemplate = null;
        private string _code = string.Empty;
        /// <summary>
        /// Starts at 1. The RUNNO formula returns the current number and then increments it, while
        /// the $RUNNO token only formats it.
        /// </summary>
        private int _runningNo = 1;
        /// <summary>
        /// -1 means "not fetched yet". Any other value is returned as is, so a number set from
        /// outside is never replaced by a lookup.
        /// </summary>
        private int _fileNo = -1;
        /// <summary>
        /// Same -1 rule as _fileNo, for the counter that resets per period or per company and
        /// period.
        /// </summary>
        private int _fileNoByPeriod = -1;
        private string _period = string.Empty;
        /// <summary>
        /// Compared against 1 in GetValue. Once it exceeds 1, template fields whose type ends in F
        /// return empty text.
        /// </summary>
        private int _dataRowNo = 0;
        /// <summary>
        /// Set to true when an FDESC value contains &lt;*FILENOBP&gt;, which switches
        /// FileNoByPeriod to the run-number table. Nothing in this class sets it back to false.
        /// </summary>
        private bool _isFileNoByModuleCompanyPeriod = false;
        /// <summary>
        /// Filled from userDefinedData["CompanyCode"] when &lt;*FILENOBP&gt; is resolved, and then
        /// used as the key for the run-number lookup.
        /// </summary>
        private string _companyCode = string.Empty;

        /// <summary>
        /// GetFileName, GetFileNo, GetFileExtension and GetFileNoByModuleCompanyPeriod all
        /// overwrite this with their argument. Calling them therefore changes the token that later
        /// GL parameter reads use.
        /// </summary>
        public virtual AccessToken AccessToken { get; set; }

        public virtual string Code { get; set; }

        /// <summary>
        /// Loads the template rows on first use and keeps them for the lifetime of the instance.
        /// Changing Code afterwards does not reload them.
        /// </summary>
        public virtual DataTable DtTemplate
        {
            get
            {
                if (_dtTemplate != null)
                    return _dtTemplate;

                // Returns null without caching, so a later read made after AccessToken and Code
                // are both set will still load.
                if (AccessToken == null || string.IsNullOrEmpty(Code))
                    return _dtTemplate;
                // The empty table is replaced at once by the loader's result. If Load returns
                // null, the cache stays null and the next read loads again.
                _dtTemplate = new DataTable();
                var b = new GLOutputTemplateBAL(new GLOutputTemplate(Code.Trim()), AccessToken);
                _dtTemplate = b.Load();
                return _dtTemplate;
            }
        }

        /// <summary>
        /// Not cached: every read re-parses the FILENAME GL parameter, and may also load company or
        /// code tables. It throws when that parameter is empty.
        /// </summary>
        public virtual string FileName => GetFileName(AccessToken);
        /// <summary>
        /// Not cached either. Each read queries GLFORMAT and throws on an empty or unknown format.
        /// </summary>
        public string FileExt => GetFileExtension(AccessToken);

        public int RunningNo
        {
            get { return _runningNo; }
            set { _runningNo = value; }
        }

        /// <summary>
        /// The first read calls GetFileNo without a period, which increments and saves the FILENO
        /// GL parameter. Later reads return the cached number, so one instance consumes only one
        /// number.
        /// </summary>
        public int FileNo
        {
            get
            {
                if (_fileNo == -1)
                {
                    _fileNo = GetFileNo(AccessToken);
                }
                return _fileNo;
            }
            // Setting -1 forces the next read to fetch again, and so to consume another number.
            set { _fileNo = value; }
        }

        /// <summary>
        /// Cached the same way as FileNo. Its first read decides which counter is used and consumes
        /// one number from it.
        /// </summary>
        public int FileNoByPeriod
        {
            get
            {
                if (_fileNoByPeriod == -1)
                {
                    // When the module/company/period mode is off, the counter comes from the
                    // FILENOBP GL parameter if a Period is set, and from the plain FILENO counter
                    // otherwise. When the mode is on, it comes from the run-number table keyed by
                    // Period and CompanyCode.
                    if (!_isFileNoByModuleCompanyPeriod)
                        _fileNoByPeriod = GetFileNo(AccessToken, string.IsNullOrEmpty(Period) ? null : Period);
                    else
                        _fileNoByPeriod = GetFileNoByModuleCompanyPeriod(AccessToken, Period, CompanyCode);
                }
                return _fileNoByPeriod;
            }
            set { _fileNoByPeriod = value; }
        }

        public string Period
        {
            get { return _period; }
            // Null becomes empty. FileNoByPeriod hands an empty Period to GetFileNo as null, so it
            // keeps the plain FILENO counter; GetFileNo switches to FILENOBP only for a period.
            set { _period = value == null ? string.Empty : value; }
        }

        public int DataRowNo
        {
            get { return _dataRowNo; }
            set { _dataRowNo = value; }
        }

        public string CompanyCode
        {
            get { return _companyCode; }
            set { _companyCode = value; }
        }
        #endregion

        #region Contructors
        /// <summary>
        /// With this constructor AccessToken and Code stay null, so DtTemplate returns null until
        /// both are assigned.
        /// </summary>
        public GLOutputBAL()
        {
        }

        public GLOutputBAL(AccessToken accessToken)
        {
            AccessToken = accessToken;
        }

        public GLOutputBAL(string code, AccessToken accessToken)
        {
            Code = code;
            AccessToken = accessToken;
        }
        #endregion

        /// <summary>
        /// Period is stored before delegating because FileNoByPeriod reads it later while FDESC
        /// fields are resolved. The template code comes from the Code property.
        /// </summary>
        public virtual object Generate(DataSet glDataSet, string period, AccessToken accessToken, string fileFullPath)
        {
            Period = period;
            return Generate(Code, glDataSet, period, accessToken, fileFullPath);
        }

        public virtual object Generate(DataSet glDataSet, Dictionary<string, Object> userDefinedData, string period, AccessToken accessToken, string fileFullPath)
        {
            Period = period;
            return Generate(Code, glDataSet, userDefinedData, period, accessToken, fileFullPath);
        }

        /// <summary>
        /// Derived classes implement this and the overloads below for one concrete output format.
        /// The other overload also passes user-defined data, and the list overload takes several
        /// template codes at once.
        /// </summary>
        public abstract object Generate(string code, DataSet glDataSet, string period, AccessToken accessToken, string fileFullPath);


        public abstract object Generate(string code, DataSet glDataSet, Dictionary<string, Object> userDefinedData, string period, AccessToken accessToken, string fileFullPath);

        public abstract object Generate(List<string> codes, DataSet glDataSet, Dictionary<string, Object> userDefinedData, string period, AccessToken accessToken, string fileFullPath);

        /// <summary>
        /// Detail writing comes in two forms: for one GL data row here, and for a whole DataSet
        /// further down.
        /// </summary>
        public abstract void WriteDetails(DataRow drGlData, string period = null, Dictionary<string, Object> userDefinedData = null);

        public abstract void WriteHeader();

        /// <summary>
        /// Takes a set of template rows and an optional GL data row. The optional period and user
        /// data match the arguments GetValue expects.
        /// </summary>
        public abstract void Write(DataRow[] drsGLOutputTemplate, DataRow drGlData = null, string period = null, Dictionary<string, Object> userDefinedData = null);

        public abstract void WriteDetails(DataSet glDataSet, string period = null, Dictionary<string, Object> userDefinedData = null);

        public abstract void WriteHeader(DataSet glDataSet, string period = null, Dictionary<string, Object> userDefinedData = null);

        public abstract void WriteFooter(DataSet glDataSet, string period = null, Dictionary<string, Object> userDefinedData = null);

        /// <summary>
        /// DataSet variant of GetValue: the field's value from the given GL data row.
        /// </summary>
        public virtual object GetValue(GLOutputTemplate glOutputTemplate, DataSet glDataSet, DataRow drGlData = null, string period = null, Dictionary<string, Object> userDefinedData = null)
        {
            // The DataSet argument is not used here. Only the row-based overload below does the
            // work, so an override is needed for any behaviour that depends on the whole DataSet.
            return GetValue(glOutputTemplate, drGlData, period, userDefinedData);
        }



        /// <summary>
        /// Returns a string, decimal, int or raw column value depending on the formula code.
        /// Cutting errors are returned as message text in place of the value rather than thrown, so
        /// they appear in the output. Unless a comment below says otherwise, ColumnFrom and
        /// ColumnTo are zero-based inclusive positions: from 2 to 5 takes four characters starting
        /// at index 2.
        /// </summary>
        public virtual object GetValue(GLOutputTemplate glOutputTemplate, DataRow drGlData = null, string period = null, Dictionary<string, Object> userDefinedData = null)
        {
            // Working copy of the template's Value text. It is reassigned as each placeholder kind
            // is resolved.
            var value = "";
            object Value;
            //Validation
            if (Enum.IsDefined(typeof(GLOutputTemplateFormulaCode), glOutputTemplate.FormulaCode.Trim()))
            {
                value = glOutputTemplate.Value;
                // Uses the last character of the trimmed FieldType, so FieldType must not be
                // empty. Example: type "HF" with DataRowNo 2 gives "", while the same field with
                // DataRowNo 1 is computed.
                if (glOutputTemplate.FieldType.Trim().Substring(glOutputTemplate.FieldType.Trim().Length - 1) == "F" && DataRowNo > 1)
                {
                    Value = "";
                    return Value;
                }

                switch ((GLOutputTemplateFormulaCode)Enum.Parse(typeof(GLOutputTemplateFormulaCode), glOutputTemplate.FormulaCode.Trim()))
                {
                    // FIX produces literal text taken from the template's Value, with Comment
                    // appended when it is present.
                    case GLOutputTemplateFormulaCode.FIX:
                        // Only a multi-character range reaches here. A value longer than ColumnTo
                        // is cut to ColumnFrom..ColumnTo; a shorter one is left-padded with spaces
                        // to a width of ColumnTo. Example: "ABC" with ColumnTo 9 becomes six
                        // spaces followed by "ABC".
                        if (glOutputTemplate.Code == "TELTEBEX" && glOutputTemplate.ColumnFrom < glOutputTemplate.ColumnTo)
                        {
                            var pValue = !string.IsNullOrEmpty(glOutputTemplate.Comment) ? glOutputTemplate.Value.Trim() + glOutputTemplate.Comment.Trim() : glOutputTemplate.Value.Trim();
                            try
                            {
                                if (pValue.Length > glOutputTemplate.ColumnTo)
                                {
                                    Value = pValue.Substring(glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo - glOutputTemplate.ColumnFrom + 1);
                                    return Value;
                                }
                                Value = FillPAD(1, glOutputTemplate.ColumnTo, glOutputTemplate.ColumnTo, "L", " ", pValue.ToString());
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                // Positions in the message are one-based, hence the +1 on both
                                // ends.
                                Value = "The given field's value (" + glOutputTemplate.Description + ") size is out of range. ActualValue: " + pValue + "; ExpectedRange: Character " + (glOutputTemplate.ColumnFrom + 1) + " to " + (glOutputTemplate.ColumnTo + 1);
                            }
                            catch (Exception ex)
                            {
                                Value = "Failed to get Field value (" + glOutputTemplate.Description + ") : " + ex.Message;
                            }
                            return Value;
                        }
                        // Same cut-or-pad rule as TELTEBEX. The difference is that the pad side
                        // comes from the template's DELIMITER, where "L" means left and any other
                        // value means right.
                        if (glOutputTemplate.Code == "WELREVIK" || glOutputTemplate.Code == "YORK")
                        {
                            var pValue = !string.IsNullOrEmpty(glOutputTemplate.Comment) ? glOutputTemplate.Value.Trim() + glOutputTemplate.Comment.Trim() : glOutputTemplate.Value.Trim();
                            try
                            {
                                if (pValue.Length > glOutputTemplate.ColumnTo)
                                {
                                    Value = pValue.Substring(glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo - glOutputTemplate.ColumnFrom + 1);
                                    return Value;
                                }
                                Value = FillPAD(1, glOutputTemplate.ColumnTo, glOutputTemplate.ColumnTo, glOutputTemplate.DELIMITER, " ", pValue.ToString());
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                Value = "The given field's value (" + glOutputTemplate.Description + ") size is out of range. ActualValue: " + pValue + "; ExpectedRange: Character " + (glOutputTemplate.ColumnFrom + 1) + " to " + (glOutputTemplate.ColumnTo + 1);
                            }
                            catch (Exception ex)
                            {
                                Value = "Failed to get Field value (" + glOutputTemplate.Description + ") : " + ex.Message;
                            }
                            return Value;
                        }
                        // For codes other than TELTEBEX, WELREVIK and YORK, a Comment containing
                        // PADDING sends Value through the fixed-width PADDING helper. In that case
                        // the Comment text is not appended.
                        if (glOutputTemplate.Comment.Contains("PADDING"))
                        {
                            Value = PADDING(glOutputTemplate.Value.Trim(), glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo);
                            return Value;
                        }
                        // Default FIX result: trimmed Value plus trimmed Comment, or trimmed Value
                        // alone when Comment is empty.
                        Value = !string.IsNullOrEmpty(glOutputTemplate.Comment) ? glOutputTemplate.Value.Trim() + glOutputTemplate.Comment.Trim() : glOutputTemplate.Value.Trim();
                        return Value;

                    // FIELD reads a column of the GL data row, namely the one GetColumn resolves
                    // for the GLOutput member named in Value. A non-null drGlData is required on
                    // every path.
                    case GLOutputTemplateFormulaCode.FIELD:
                        if (glOutputTemplate.Comment.Contains("PADDING"))
                        {
                            // PADDING in Comment takes precedence over the code-specific column
                            // handling below.
                            var pValue = drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), glOutputTemplate.Value)].ToString();
                            Value = PADDING(pValue.Trim(), glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo);
                            return Value;
                        }

                        // Cutting applies only when the range spans at least two characters. When
                        // ColumnFrom equals ColumnTo, the raw column value is returned.
                        if (glOutputTemplate.ColumnFrom < glOutputTemplate.ColumnTo)
                        {
                            var pValue = drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), glOutputTemplate.Value)].ToString();
                            try
                            {
                                if (glOutputTemplate.Code == "TELTEBEX")
                                {
                                    if (pValue.Length > glOutputTemplate.ColumnTo)
                                    {
                                        Value = pValue.Substring(glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo - glOutputTemplate.ColumnFrom + 1);
                                        return Value;
                                    }
                                    Value = FillPAD(1, glOutputTemplate.ColumnTo, glOutputTemplate.ColumnTo, "L", " ", pValue.ToString());
                                    return Value;
                                }
                                if (glOutputTemplate.Code == "WELREVIK" || glOutputTemplate.Code == "YORK")
                                {
                                    if (pValue.Length > glOutputTemplate.ColumnTo)
                                    {
                                        Value = pValue.Substring(glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo - glOutputTemplate.ColumnFrom + 1);
                                        return Value;
                                    }
                                    Value = FillPAD(1, glOutputTemplate.ColumnTo, glOutputTemplate.ColumnTo, glOutputTemplate.DELIMITER, " ", pValue.ToString());
                                    return Value;
                                }
                                // Codes without special handling get a plain cut. Example: "ABC"
                                // with range 0..4 needs five characters, so the out-of-range
                                // message reporting "Character 1 to 5" is returned.
                                Value = pValue.Substring(glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo - glOutputTemplate.ColumnFrom + 1);
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                Value = "The given field's value (" + glOutputTemplate.Description + ") size is out of range. ActualValue: " + pValue + "; ExpectedRange: Character " + (glOutputTemplate.ColumnFrom + 1) + " to " + (glOutputTemplate.ColumnTo + 1);
                            }
                            catch (Exception ex)
                            {
                                Value = "Failed to get Field value (" + glOutputTemplate.Description + ") : " + ex.Message;
                            }
                            return Value;
                        }
                        // Returned as the column's own object, not as text, so numeric or date
                        // columns keep their type; CheckAndGetDecimalStr can format a decimal
                        // later.
                        Value = drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), glOutputTemplate.Value)];
                        return Value;

                    // FLOGIC treats Value as a conditional expression and resolves it against the
                    // row through PopulateLogicValue before any padding or cutting.
                    case GLOutputTemplateFormulaCode.FLOGIC:
                        var pList = PopulateLogicValue(value, drGlData, userDefinedData);
                        if (glOutputTemplate.Comment.Contains("PADDING"))
                        {
                            Value = PADDING(pList, glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo);
                            return Value;
                        }

                        // Cut with the same zero-based inclusive range as FIELD. There is no
                        // code-specific padding here, so a result that is too short yields the
                        // range message.
                        if (glOutputTemplate.ColumnFrom < glOutputTemplate.ColumnTo)
                        {
                            try
                            {
                                Value = pList.Substring(glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo - glOutputTemplate.ColumnFrom + 1);
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                Value = "The given field's value (" + glOutputTemplate.Description + ") size is out of range. ActualValue: " + pList + "; ExpectedRange: Character " + (glOutputTemplate.ColumnFrom + 1) + " to " + (glOutputTemplate.ColumnTo + 1);
                            }
                            catch (Exception ex)
                            {
                                Value = "Failed to get Field value (" + glOutputTemplate.Description + ") : " + ex.Message;
                            }
                            return Value;
                        }
                        Value = pList;
                        return Value;

                    // FDESC resolves placeholders in a fixed order: <#column or Period>, <@user
                    // key>, <&GL parameter>, $PERIOD, {NOW}, the counter tokens, and finally
                    // <*FILENOBP>.
                    case GLOutputTemplateFormulaCode.FDESC:
                        // Each pass takes the text between the first "<#" and the first '>'
                        // anywhere in the string, so that '>' must close this token. Replace then
                        // swaps every copy of the token. Example: "<#DebitCredit>-<#DebitCredit>"
                        // is resolved in a single pass.
                        while (value.Contains("<#"))
                        {
                            var f = value.Substring(value.IndexOf("<#")
                                                    + 2, value.IndexOf('>') - (value.IndexOf("<#") + 2));
                            // The name is compared case-insensitively, but the Replace only
                            // matches the exact spelling "<#Period>".
                            if (f.ToUpper() == "PERIOD")
                            {
                                if (glOutputTemplate.Comment.Trim() == string.Empty)
                                    value = value.Replace("<#Period>",
                                        GetLastDateOfLoginPeriod(period ?? System.DateTime.Now.ToString("yyyyMM", System.Globalization.CultureInfo.InvariantCulture)).ToString("yyyy/MM/dd"));
                                else
                                    value =
                                        value.Replace("<#Period>",
                                            GetLastDateOfLoginPeriod(period ?? System.DateTime.Now.ToString("yyyyMM", System.Globalization.CultureInfo.InvariantCulture)).ToString(glOutputTemplate.Comment.Trim()));
                            }
                            else
                            {
                                // Any other name is treated as a GLOutput member and read from the
                                // data row.
                                var pValue = drGlData[ObjectModelCollectionHelper.GetColumn(typeof (GLOutput), f)].ToString();
                                value = value.Replace("<#" + f + ">", pValue.Trim());
                            }
                        }
                        while (value.Contains("<@"))
                        {
                            var f = value.Substring(value.IndexOf("<@")
                                                    + 2, value.IndexOf('>') - (value.IndexOf("<@") + 2));
                            // A missing key gives empty text. When Comment is set, the user value
                            // is parsed as a date and formatted with Comment, so in that case it
                            // must be a valid date.
                            var pValue = userDefinedData.ContainsKey(f) ? userDefinedData[f].ToString() : "";
                            value = value.Replace("<@" + f + ">",
                                glOutputTemplate.Comment.Trim() == string.Empty ? pValue.Trim() : Convert.ToDateTime(pValue.Trim()).ToString(glOutputTemplate.Comment.Trim()));
                        }
                        while (value.Contains("<&"))
                        {
                            var f = value.Substring(value.IndexOf("<&")
                                                    + 2, value.IndexOf(">") - (value.IndexOf("<&") + 2));
                            // <&name> is replaced with the GL parameter stored under that name.
                            var pValue = GetGLParam(f);
                            value = value.Replace("<&" + f + ">", pValue.Trim());
                        }
                        if (value.ToUpper().Contains("$PERIOD")) PopulatePeriodValue(ref value, period, glOutputTemplate);

                        // Replaced with today's day number inside the period's month. {NOW} is
                        // resolved before the counter tokens, so its braces are gone by the time
                        // the counter format is read.
                        if (value.ToUpper().Contains("{NOW}"))
                        {
                            if (glOutputTemplate.Comment.Trim() == string.Empty)
                                value = value.Replace("{NOW}", GetCurrentDateOfLoginPeriod(period).ToString("yyyy/MM/dd"));
                            else
                                value = value.Replace("{NOW}", GetCurrentDateOfLoginPeriod(period).ToString(glOutputTemplate.Comment.Trim()));
                        }

                        // Only one counter token is replaced per field. $FILENOBP is tested before
                        // $FILENO because "$FILENO" is also a prefix of "$FILENOBP".
                        if (value.ToUpper().Contains("$RUNNO") || value.ToUpper().Contains("$FILENOBP") || value.ToUpper().Contains("$FILENO"))
                        {
                            string parameter = string.Empty;

                            // The text between the first '{' and the first '}' is used as a
                            // numeric format. Example: "$RUNNO{000}" with RunningNo 7 becomes
                            // "007".
                            if (value.Contains("{") && value.Contains("}"))
                            {
                                int startIdx = value.IndexOf("{") + 1;
                                int endIdx = value.IndexOf("}") - 1;
                                parameter = value.Substring(startIdx, endIdx - startIdx + 1);
                            }

                            if (!string.IsNullOrEmpty(parameter))
                            {
                                // $RUNNO only formats RunningNo and does not advance it. The first
                                // read of FileNoByPeriod or FileNo here consumes and saves a new
                                // file number.
                                if (value.ToUpper().Contains("$RUNNO"))
                                    value = value.Replace("$RUNNO{" + parameter + "}", RunningNo.ToString(parameter));
                                else if (value.ToUpper().Contains("$FILENOBP"))
                                    value = value.Replace("$FILENOBP{" + parameter + "}", FileNoByPeriod.ToString(parameter));
                                else if (value.ToUpper().Contains("$FILENO"))
                                    value = value.Replace("$FILENO{" + parameter + "}", FileNo.ToString(parameter));
                            }
                            else
                            {
                                if (value.ToUpper().Contains("$RUNNO"))
                                    value = value.Replace("$RUNNO", RunningNo.ToString());
                                else if (value.ToUpper().Contains("$FILENOBP"))
                                    value = value.Replace("$FILENOBP", FileNoByPeriod.ToString());
                                else if (value.ToUpper().Contains("$FILENO"))
                                    value = value.Replace("$FILENO", FileNo.ToString());
                            }
                        }

                        // The mode flag and CompanyCode must be set before FileNoByPeriod is read,
                        // because that read picks the counter source. If the number was already
                        // cached, the cached value is used. userDefinedData must contain a
                        // CompanyCode key.
                        if (value.ToUpper().Contains("<*FILENOBP>"))
                        {
                            string parameter = string.Empty;
                            _isFileNoByModuleCompanyPeriod = true;
                            CompanyCode = userDefinedData["CompanyCode"].ToString().Trim();
                            if (value.Contains("{") && value.Contains("}"))
                            {
                                int startIdx = value.IndexOf("{") + 1;
                                int endIdx = value.IndexOf("}") - 1;
                                parameter = value.Substring(startIdx, endIdx - startIdx + 1);
                            }

                            if (!string.IsNullOrEmpty(parameter))
                            {
                                // Example: "<*FILENOBP>{00}" with a run number of 5 becomes "05".
                                value = value.Replace("<*FILENOBP>{" + parameter + "}", FileNoByPeriod.ToString(parameter));
                            }
                            else
                            {
                                value = value.Replace("<*FILENOBP>", FileNoByPeriod.ToString());
                            }
                        }

                        Value = value;
                        return Value;

                    // REFD resolves only <@key> placeholders and $PERIOD, then applies the same
                    // code-specific cutting and PADDING rules as FIX.
                    case GLOutputTemplateFormulaCode.REFD:
                        var desc = value;
                        while (desc.Contains("<@"))
                        {
                            var f = desc.Substring(desc.IndexOf("<@")
                                                   + 2, desc.IndexOf('>') - (desc.IndexOf("<@") + 2));
                            var pValue = userDefinedData.ContainsKey(f) ? userDefinedData[f].ToString() : "";
                            desc = glOutputTemplate.Comment.Trim() == string.Empty ? desc.Replace("<@" + f + ">", pValue.Trim()) : desc.Replace("<@" + f + ">", Convert.ToDateTime(pValue.Trim()).ToString(glOutputTemplate.Comment.Trim()));
                        }

                        if (desc.ToUpper().Contains("$PERIOD")) PopulatePeriodValue(ref desc, period, glOutputTemplate);

                        // Same cut-or-left-pad rule as the TELTEBEX case of FIX, applied to the
                        // resolved description.
                        if (glOutputTemplate.Code == "TELTEBEX" && glOutputTemplate.ColumnFrom < glOutputTemplate.ColumnTo)
                        {
                            try
                            {
                                if (desc.Length > glOutputTemplate.ColumnTo)
                                {
                                    Value = desc.Substring(glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo - glOutputTemplate.ColumnFrom + 1);
                                    return Value;
                                }
                                Value = FillPAD(1, glOutputTemplate.ColumnTo, glOutputTemplate.ColumnTo, "L", " ", desc);
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                Value = "The given field's value (" + glOutputTemplate.Description + ") size is out of range. ActualValue: " + desc + "; ExpectedRange: Character " + (glOutputTemplate.ColumnFrom + 1) + " to " + (glOutputTemplate.ColumnTo + 1);
                            }
                            catch (Exception ex)
                            {
                                Value = "Failed to get Field value (" + glOutputTemplate.Description + ") : " + ex.Message;
                            }
                            return Value;
                        }
                        // The pad side comes from DELIMITER, and the pad character is a space.
                        if ((glOutputTemplate.Code == "WELREVIK" || glOutputTemplate.Code == "YORK") && glOutputTemplate.ColumnFrom < glOutputTemplate.ColumnTo)
                        {
                            try
                            {
                                if (desc.Length > glOutputTemplate.ColumnTo)
                                {
                                    Value = desc.Substring(glOutputTemplate.ColumnFrom - 1, glOutputTemplate.ColumnTo - glOutputTemplate.ColumnFrom + 1);
                                    return Value;
                                }
                                Value = FillPAD(1, glOutputTemplate.ColumnTo, glOutputTemplate.ColumnTo, glOutputTemplate.DELIMITER, " ", desc);
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                Value = "The given field's value (" + glOutputTemplate.Description + ") size is out of range. ActualValue: " + desc + "; ExpectedRange: Character " + (glOutputTemplate.ColumnFrom + 1) + " to " + (glOutputTemplate.ColumnTo + 1);
                            }
                            catch (Exception ex)
                            {
                                Value = "Failed to get Field value (" + glOutputTemplate.Description + ") : " + ex.Message;
                            }
                            return Value;
                        }

                        // PADDING is checked only after the code-specific branches, so those codes
                        // ignore it.
                        if (glOutputTemplate.Comment.Contains("PADDING"))
                        {
                            Value = PADDING(desc, glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo);
                            return Value;
                        }
                        Value = desc;
                        return Value;

                    // AMT_C returns the ShowCredit column as a decimal. Comment flags change this:
                    // BIFD blanks debit rows, EMPTY blanks rows whose ShowCredit text is exactly
                    // "0" (so "0.00" is not blanked), and C- negates. Example: "125.50" with C-
                    // gives -125.50.
                    case GLOutputTemplateFormulaCode.AMT_C:
                        if (glOutputTemplate.Comment.Trim().Contains("BIFD") && (drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "DebitCredit")].ToString()) == "D")
                        {
                            Value = "";
                            return Value;
                        }
                        if (glOutputTemplate.Comment.Trim().Contains("EMPTY") && (drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowCredit")].ToString()) == "0")
                        {
                            Value = "";
                            return Value;
                        }
                        Value = glOutputTemplate.Comment.Trim().Contains("C-") ? decimal.Negate(decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowCredit")].ToString())) : decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowCredit")].ToString());
                        return Value;

                    // Mirror of AMT_C for the debit side, using the flags BIFC, EMPTY and D-, and
                    // the ShowDebit column.
                    case GLOutputTemplateFormulaCode.AMT_D:
                        if (glOutputTemplate.Comment.Trim().Contains("BIFC") && (drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "DebitCredit")].ToString()) == "C")
                        {
                            Value = "";
                            return Value;
                        }
                        if (glOutputTemplate.Comment.Trim().Contains("EMPTY") && (drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowDebit")].ToString()) == "0")
                        {
                            Value = "";
                            return Value;
                        }
                        Value = glOutputTemplate.Comment.Trim().Contains("D-") ? decimal.Negate(decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowDebit")].ToString())) : decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowDebit")].ToString());
                        return Value;

                    // AMT_DC takes ShowDebit for D rows and ShowCredit for C rows. Rows marked
                    // with anything else get empty text.
                    case GLOutputTemplateFormulaCode.AMT_DC:
                        if ((drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "DebitCredit")].ToString()) == "D")
                        {
                            if (glOutputTemplate.Code == "TELTEBEX" && glOutputTemplate.ColumnFrom < glOutputTemplate.ColumnTo)
                            {
                                var pValue = string.Empty;
                                try
                                {
                                    // TELTEBEX formats the amount with two decimals and left-pads
                                    // it with spaces to a width of ColumnTo. Example: 1234.5
                                    // becomes "1234.50".
                                    pValue = glOutputTemplate.Comment.Trim().Contains("D-") ? decimal.Negate(decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowDebit")].ToString())).ToString("#0.00") : decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowDebit")].ToString()).ToString("#0.00");
                                    if (pValue.Length > glOutputTemplate.ColumnTo)
                                    {
                                        Value = pValue.Substring(glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo - glOutputTemplate.ColumnFrom + 1);
                                        return Value;
                                    }
                                    Value = FillPAD(1, glOutputTemplate.ColumnTo, glOutputTemplate.ColumnTo, "L", " ", pValue);
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                    Value = "The given field's value (" + glOutputTemplate.Description + ") size is out of range. ActualValue: " + pValue + "; ExpectedRange: Character " + glOutputTemplate.ColumnFrom + " to " + (glOutputTemplate.ColumnTo + 1);
                                }
                                catch (Exception ex)
                                {
                                    Value = "Failed to get Field value (" + glOutputTemplate.Description + ") : " + ex.Message;
                                }
                                return Value;
                            }
                            if ((glOutputTemplate.Code == "WELREVIK" || glOutputTemplate.Code == "YORK") && glOutputTemplate.ColumnFrom < glOutputTemplate.ColumnTo)
                            {
                                var pValue = string.Empty;
                                try
                                {
                                    // The "#" format rounds to a whole number and turns zero into
                                    // empty text. Example: 1234.56 becomes "1235", which with
                                    // ColumnTo 8 and DELIMITER "L" is zero-padded to "00001235".
                                    pValue = glOutputTemplate.Comment.Trim().Contains("D-") ? decimal.Negate(decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowDebit")].ToString())).ToString("#") : decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowDebit")].ToString()).ToString("#");
                                    if (pValue.Length > glOutputTemplate.ColumnTo)
                                    {
                                        Value = pValue.Substring(glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo - glOutputTemplate.ColumnFrom + 1);
                                        return Value;
                                    }
                                    Value = FillPAD(1, glOutputTemplate.ColumnTo, glOutputTemplate.ColumnTo, glOutputTemplate.DELIMITER, "0", pValue);
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                    Value = "The given field's value (" + glOutputTemplate.Description + ") size is out of range. ActualValue: " + pValue + "; ExpectedRange: Character " + glOutputTemplate.ColumnFrom + " to " + (glOutputTemplate.ColumnTo + 1);
                                }
                                catch (Exception ex)
                                {
                                    Value = "Failed to get Field value (" + glOutputTemplate.Description + ") : " + ex.Message;
                                }
                                return Value;
                            }
                            if (glOutputTemplate.Comment.Contains("PADDING"))
                            {
                                // The PADDING helper receives the decimal's default text, with no
                                // fixed number of decimals.
                                var pValue = glOutputTemplate.Comment.Trim().Contains("D-") ? decimal.Negate(decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowDebit")].ToString())) : decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowDebit")].ToString());
                                Value = PADDING(pValue.ToString().Trim(), glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo);
                                return Value;
                            }
                            // Without a code-specific branch or PADDING, the signed decimal is
                            // returned unformatted.
                            Value = glOutputTemplate.Comment.Trim().Contains("D-") ? decimal.Negate(decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowDebit")].ToString())) : decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowDebit")].ToString());
                            return Value;
                        }
                        // Credit side of AMT_DC: the same branches as the debit side, reading
                        // ShowCredit and the C- flag.
                        if ((drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "DebitCredit")].ToString()) == "C")
                        {
                            if (glOutputTemplate.Code == "TELTEBEX" && glOutputTemplate.ColumnFrom < glOutputTemplate.ColumnTo)
                            {
                                var pValue = string.Empty;
                                try
                                {
                                    pValue = glOutputTemplate.Comment.Trim().Contains("C-") ? decimal.Negate(decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowCredit")].ToString())).ToString("#0.00") : decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowCredit")].ToString()).ToString("#0.00");
                                    if (pValue.Length > glOutputTemplate.ColumnTo)
                                    {
                                        Value = pValue.Substring(glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo - glOutputTemplate.ColumnFrom + 1);
                                        return Value;
                                    }
                                    Value = FillPAD(1, glOutputTemplate.ColumnTo, glOutputTemplate.ColumnTo, "L", " ", pValue.ToString());
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                    Value = "The given field's value (" + glOutputTemplate.Description + ") size is out of range. ActualValue: " + pValue + "; ExpectedRange: Character " + (glOutputTemplate.ColumnFrom + 1) + " to " + (glOutputTemplate.ColumnTo + 1);
                                }
                                catch (Exception ex)
                                {
                                    Value = "Failed to get Field value (" + glOutputTemplate.Description + ") : " + ex.Message;
                                }
                                return Value;
                            }
                            if ((glOutputTemplate.Code == "WELREVIK" || glOutputTemplate.Code == "YORK") && glOutputTemplate.ColumnFrom < glOutputTemplate.ColumnTo)
                            {
                                var pValue = string.Empty;
                                try
                                {
                                    pValue = glOutputTemplate.Comment.Trim().Contains("C-") ? decimal.Negate(decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowCredit")].ToString())).ToString("#") : decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowCredit")].ToString()).ToString("#");
                                    if (pValue.Length > glOutputTemplate.ColumnTo)
                                    {
                                        Value = pValue.Substring(glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo - glOutputTemplate.ColumnFrom + 1);
                                        return Value;
                                    }
                                    Value = FillPAD(1, glOutputTemplate.ColumnTo, glOutputTemplate.ColumnTo, glOutputTemplate.DELIMITER, "0", pValue.ToString());
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                    Value = "The given field's value (" + glOutputTemplate.Description + ") size is out of range. ActualValue: " + pValue + "; ExpectedRange: Character " + (glOutputTemplate.ColumnFrom + 1) + " to " + (glOutputTemplate.ColumnTo + 1);
                                }
                                catch (Exception ex)
                                {
                                    Value = "Failed to get Field value (" + glOutputTemplate.Description + ") : " + ex.Message;
                                }
                                return Value;
                            }

                            if (glOutputTemplate.Comment.Contains("PADDING"))
                            {
                                var pValue = glOutputTemplate.Comment.Trim().Contains("C-") ? decimal.Negate(decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowCredit")].ToString())) : decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowCredit")].ToString());
                                Value = PADDING(pValue.ToString().Trim(), glOutputTemplate.ColumnFrom, glOutputTemplate.ColumnTo);
                                return Value;
                            }
                            Value = glOutputTemplate.Comment.Trim().Contains("C-") ? decimal.Negate(decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowCredit")].ToString())) : decimal.Parse(drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "ShowCredit")].ToString());
                            return Value;
                        }
                        Value = "";
                        return Value;

                    // POST returns "40" for debit rows, "50" for credit rows and empty text
                    // otherwise.
                    case GLOutputTemplateFormulaCode.POST:
                        if ((drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "DebitCredit")].ToString()) == "D")
                        {
                            Value = "40";
                            return Value;
                        }
                        if ((drGlData[ObjectModelCollectionHelper.GetColumn(typeof(GLOutput), "DebitCredit")].ToString()) == "C")
                        {
                            Value = "50";
                            return Value;
                        }
                        Value = "";
                        return Value;

                    // GLPARA treats Value as a GL parameter key and returns the trimmed parameter
                    // value.
                    case GLOutputTemplateFormulaCode.GLPARA:
                        Value = GetGLParam(value);
                        return Value;

                    // FDESCX splits Value on '+', resolves each piece as FDESC and joins the
                    // results, so '+' can never appear as literal text. Example:
                    // "<#DebitCredit>+/+<@CompanyCode>" gives "D/C01" for a debit row with
                    // CompanyCode C01.
                    case GLOutputTemplateFormulaCode.FDESCX:
                        if (string.IsNullOrEmpty(value))
                        {
                            Value = value;
                            return Value;
                        }
                        string pContactValue = string.Empty;
                        string[] sValues = value.Split('+');

                        foreach (string sValue in sValues)
                        {
                            // The template object is modified in place. After this case its
                            // FormulaCode is FDESC and its Value is the last piece, so reusing the
                            // same object gives a different result.
                            glOutputTemplate.Value = sValue;
                            glOutputTemplate.FormulaCode = GLOutputTemplateFormulaCode.FDESC.ToString();
                            var v = GetValue(glOutputTemplate, drGlData, period, userDefinedData).ToString();
                            pContactValue += sValue.Replace(sValue, v);
                        }

                        Value = pContactValue;
                        return Value;

                    // These three formula codes give empty text from this method.
                    case GLOutputTemplateFormulaCode.DATASET_H:
                        Value = "";
                        return Value;
                    case GLOutputTemplateFormulaCode.DATASET:
                        Value = "";
                        return Value;
                    case GLOutputTemplateFormulaCode.GTOTAL:
                        Value = "";
                        return Value;
                    // Returns the current number and then increments it, so the first row gets 1.
                    // TELTEBEX zero-pads to 10 digits, so 7 becomes "0000000007".
                    case GLOutputTemplateFormulaCode.RUNNO:
                        if (glOutputTemplate.Code == "TELTEBEX")
                        {
                            string strRunningNoPAD = string.Empty;
                            strRunningNoPAD = FillPAD(1, 10, 10, "L", "0", RunningNo.ToString());
                            RunningNo++;
                            Value = strRunningNoPAD;
                            return Value;
                        }

                        // Codes other than TELTEBEX get the number as an unpadded int.
                        int intRunningNo = RunningNo;
                        RunningNo++;
                        Value = intRunningNo;
                        return Value;
                    // userDefinedData must contain a FOOTERMSG key. A null value there falls back
                    // to the default text.
                    case GLOutputTemplateFormulaCode.FOOTERMSG:
                        Value = userDefinedData["FOOTERMSG"] != null ? userDefinedData["FOOTERMSG"].ToString() : "Footer Report Message";
                        return Value;
                    // Formula codes that exist in the enum but have no case here give empty text.
                    default:
                        Value = "";
                        return Value;
                }
            }
            // Reached only when the formula code is not a name of the enum.
            throw new Exception("Formula Code: " + glOutputTemplate.FormulaCode.Trim() + " is not defined");
        }

        /// <summary>
        /// Builds the file name from the FILENAME GL parameter, which GLOutputExpression splits
        /// into expressions and groups. Each group is DATE.format, COM.[code.]column,
        /// category.[code.]column or CODE. The code argument is used where the middle part is CODE,
        /// and the expression's separator is removed at the end.
        /// </summary>
        public virtual string GetFileName(AccessToken accessToken, string code = null)
        {
            AccessToken = accessToken;
            string expression = GetGLParam("FILENAME");

            if (!string.IsNullOrEmpty(expression))
            {
                GLOutputExpression glOutputExpression = new GLOutputExpression(expression);

                foreach (GLOutputSplitExpression item in glOutputExpression)
                {
                    string expValue = item.GetSplitExpression();

                    foreach (GLOutputSplitExpressionGroup item2 in item)
                    {
                        // Rebuilds the group's full text, including its prefix and suffix, so it
                        // can be found and replaced inside the split expression.
                        string expGroup = item2.GetPrefix() + item2.GetActualGroupExpressionValue() + item2.GetSuffix();

                        string[] cmpExp = item2.GetActualGroupExpressionValue().Split('.');

                        if (cmpExp != null && cmpExp.Length > 1)
                        {
                            // Everything after the first '.' is the date format, so the format
                            // itself may contain dots. Example: "DATE.yyyyMMdd" becomes today's
                            // date in that form.
                            if (cmpExp[0].Trim() == "DATE")
                                expValue = item2.GetSplitExpressionGroup().Replace(expGroup, System.DateTime.Now.ToString(item2.GetActualGroupExpressionValue().Substring(item2.GetActualGroupExpressionValue().IndexOf('.') + 1)));
                            else if (cmpExp[0].Trim() == "COM")
                            {
                                // Loads every company. With three parts, the row is chosen by the
                                // code argument when the middle part is CODE and a code was given;
                                // otherwise the middle part itself is taken as the company code.
                                CompanyBAL companyBAL = new CompanyBAL();
                                DataTable dt = companyBAL.Load(AccessToken);
                                DataRow[] drs = null;

                                if (cmpExp.Length == 3)
                                {
                                    if (cmpExp[1].Trim() == "CODE" && !string.IsNullOrEmpty(code?.Trim()))
                                        drs = dt.Select("CompanyCode = '" + code.Trim().Replace("'", "''") + "'");
                                    else
                                        drs = dt.Select("CompanyCode = '" + cmpExp[1].Trim() + "'");
                                }

                                // The last part names the value: CODE maps to CompanyCode, DESC
                                // and COMPANYNAME map to CompanyName, REGISTRATIONNUMBER maps to
                                // RegistrationNumber. Anything else is used as a column name
                                // exactly as written.
                                string ColCode = cmpExp[cmpExp.Length - 1].ToString().Trim();

                                switch (ColCode.ToUpper())
                                {
                                    case "CODE":
                                        ColCode = "CompanyCode";
                                        break;

                                    case "DESC":
                                        ColCode = "CompanyName";
                                        break;

                                    case "COMPANYNAME":
                                        ColCode = "CompanyName";
                                        break;

                                    case "REGISTRATIONNUMBER":
                                        ColCode = "RegistrationNumber";
                                        break;
                                }

                                // When nothing matched, or only two parts were given, the first
                                // company row is used, so the company table must not be empty.
                                if (drs != null && drs.Length > 0)
                                    expValue = item2.GetSplitExpressionGroup().Replace(expGroup, drs[0][ColCode.Trim()].ToString().Trim());
                                else
                                    expValue = item2.GetSplitExpressionGroup().Replace(expGroup, dt.Rows[0][ColCode].ToString().Trim());
                            }
                            else
                            {
                                // Any other prefix is a code-mapping category. The last part is
                                // used directly as a column name. When the category has no rows,
                                // the text is left unchanged.
                                CodeBAL codeBAL = new CodeBAL();
                                DataSet ds = codeBAL.Load(new CodeMapping { Category = cmpExp[0].Trim() }, AccessToken);

                                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                                {
                                    DataTable dt = ds.Tables[0];
                                    DataRow[] drs = null;

                                    if (cmpExp.Length == 3)
                                    {
                                        if (cmpExp[1].Trim() == "CODE" && !string.IsNullOrEmpty(code?.Trim()))
                                            drs = dt.Select("CODE = '" + code.Trim().Replace("'", "''") + "'");
                                        else
                                            drs = dt.Select("CODE = '" + cmpExp[1].Trim() + "'");
                                    }

                                    if (drs != null && drs.Length > 0)
                                        expValue = item2.GetSplitExpressionGroup().Replace(expGroup, drs[0][cmpExp[cmpExp.Length - 1].ToString().Trim()].ToString().Trim());
                                    else
                                        expValue = item2.GetSplitExpressionGroup().Replace(expGroup, dt.Rows[0][cmpExp[cmpExp.Length - 1].ToString().Trim()].ToString().Trim());
                                }
                            }
                        }
                        else if (cmpExp != null && cmpExp[0].Trim().ToUpper() == "CODE" && !string.IsNullOrEmpty(code))
                        {
                            expValue = item2.GetSplitExpressionGroup().Replace(expGroup, code.Trim());
                        }
                        else
                        {
                            throw new Exception("Invalid Input : " + item2.GetActualGroupExpressionValue() + " (eg. COM.DESC, DEP.CODE.DESC");
                        }
                    }
                    // Replaces the whole split expression inside the full FILENAME text.
                    expression = expression.Replace(item.GetSplitExpression(), expValue);
                }
                return expression.Replace(glOutputExpression.GetSeparator(), "");
            }
            throw new Exception("Could not find GL Para with key : FILENAME  or empty parameter found. ");
        }

        /// <summary>
        /// Every call reads and saves a counter, so each call consumes a number. With a period,
        /// FILENOBP holds text such as "P-8": period P gives 9 and saves "P-9", while another
        /// period Q gives 1 and saves "Q-1". Without a period, FILENO goes from n to n+1, and an
        /// empty value starts at 1.
        /// </summary>
        public virtual int GetFileNo(AccessToken accessToken, string period = null)
        {
            AccessToken = accessToken;
            var value = string.Empty;
            int intfileno = 0;
            if (period != null)
            {
                value = GetGLParam("FILENOBP");

                if (string.IsNullOrEmpty(value))
                    intfileno = 1;
                else
                {
                    // The stored value must contain exactly one '-'.
                    if (!(value.Split('-').Length == 2))
                        throw new Exception("The specified FILENO format is not valid. [Expected Format : PERIOD-FILENO (eg. 201807-8) ] ");

                    string envPeriod = value.Split('-')[0].ToString();
                    string envFileno = value.Split('-')[1].ToString();
                    int intPeriod = 0;

                    if (envPeriod.Length != 6 && !int.TryParse(envPeriod, out intPeriod))
                        throw new Exception("The Period provided in GL PARAMETER [FILENOBP] is not valid.  [Expected Format : yyyyMM (eg. 201807) ]");
                    if (!int.TryParse(envFileno, out intfileno))
                        throw new Exception("The File No provided in the GL PARAMETER [FILENOBP] is not a valid integer.");
                    // The stored period and the argument are compared as exact text.
                    if (period != envPeriod)
                    {
                        intfileno = 1;
                    }
                    else
                        intfileno++;
                }
                UpdateGLParam("FILENOBP", period + "-" + intfileno.ToString());
                return intfileno;
            }
            value = GetGLParam("FILENO");

            if (string.IsNullOrEmpty(value))
            {
                intfileno = 1;
            }

            else
            {
                if (!int.TryParse(value, out intfileno))
                    throw new Exception("The File No provided in the GL PARAMETER [FILENO] is not a valid integer.");
                intfileno++;
            }
            UpdateGLParam("FILENO", intfileno.ToString());
            return intfileno;
        }

        /// <summary>
        /// Keeps the counter in the run-number table under category "GL" and module "ePayroll" for
        /// the given company and period. An existing row is updated by its ID to RUN_NO+1, and a
        /// missing row is inserted as 1. Load must return at least one table.
        /// </summary>
        private int GetFileNoByModuleCompanyPeriod(AccessToken accessToken, string period, string companyCode)
        {
            AccessToken = accessToken;
            int intfileno = 0;
            GenerateRunNoBAL generateRunNoBAL = new GenerateRunNoBAL();
            GenerateRunNo generateRunNo = new GenerateRunNo { CompanyCode = companyCode, Period = period, Category = "GL", Module = "ePayroll" };
            DataTable dtGenerateRunNo = generateRunNoBAL.Load(generateRunNo, AccessToken).Tables[0];
            if (dtGenerateRunNo != null && dtGenerateRunNo.Rows.Count > 0)
            {
                intfileno = int.Parse(dtGenerateRunNo.Rows[0]["RUN_NO"].ToString()) + 1;
                generateRunNo.ID = (int)dtGenerateRunNo.Rows[0]["ID"];
                generateRunNo.Cycle = string.Empty;
                generateRunNo.RunNo = intfileno;
                generateRunNoBAL.Update(generateRunNo, AccessToken);
            }
            else
            {
                intfileno = 1;
                generateRunNo.Cycle = string.Empty;
                generateRunNo.RunNo = intfileno;
                generateRunNoBAL.Insert(generateRunNo, AccessToken);
            }
            return intfileno;
        }

        /// <summary>
        /// GLFORMAT is matched case-insensitively: EXCEL and XLS give xls, XLSX gives xlsx, CSV
        /// gives csv, TEXT and TXT give txt. Any other value throws. The result has no leading dot.
        /// </summary>
        public string GetFileExtension(AccessToken accessToken)
        {
            AccessToken = accessToken;
            string fileExt = GetGLParam("GLFORMAT");

            if (string.IsNullOrEmpty(fileExt))
                throw new Exception("Could not find GL Para with key : GLFORMAT  or empty parameter found. ");

            switch (fileExt.ToUpper())
            {
                case "EXCEL":
                case "XLS":
                    fileExt = "xls";
                    break;
                case "XLSX":
                    fileExt = "xlsx";
                    break;
                case "CSV":
                    fileExt = "csv";
                    break;
                case "TEXT":
                case "TXT":
                    fileExt = "txt";
                    break;
                default:
                    throw new Exception("Invalid GL Output File Format set from GL PARA Setup with Key : GLFORMAT and Value : " + fileExt + ". ");
            }
            return fileExt;
        }

        #region Protected Methods
        /// <summary>
        /// Expects period as yyyyMM and appends that month's day count. Example: a February period
        /// in a leap year gives the 29th.
        /// </summary>
        protected DateTime GetLastDateOfLoginPeriod(string period)
        {
            return
                Convert.ToDateTime(DateTime.ParseExact(period + DateTime.DaysInMonth(int.Parse(period.Substring(0, 4)),
                                                                               int.Parse(period.Substring(4, 2))).ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Combines the period's year and month with today's day number. ParseExact throws when
        /// that day does not exist in the month, for example the 31st in a 30-day month.
        /// </summary>
        protected DateTime GetCurrentDateOfLoginPeriod(string period)
        {
            return
                Convert.ToDateTime(DateTime.ParseExact(period + (DateTime.Now.Day.ToString("00")), "yyyyMMdd",
                    System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Takes the seven characters at the first case-insensitive "$PERIOD" and replaces every
        /// exact copy of that text. The replacement is the period's last day as yyyy/MM/dd, or
        /// formatted with Comment when set. A null period uses the current month.
        /// </summary>
        protected void PopulatePeriodValue(ref string value, string period, GLOutputTemplate glOutputTemplate)
        {
            string periodStr = value.Substring(value.IndexOf("$PERIOD", System.StringComparison.OrdinalIgnoreCase), 7);

            if (!string.IsNullOrEmpty(periodStr.Trim()))
            {
                if (glOutputTemplate.Comment.Trim() == string.Empty)
                    value = period == null
                                ? value.Replace(periodStr,
                                                GetLastDateOfLoginPeriod(DateTime.Now.ToString("yyyyMM", System.Globalization.CultureInfo.InvariantCulture)).
                                                    ToString("yyyy/MM/dd"))
                                : value.Replace(periodStr, GetLastDateOfLoginPeriod(period).ToString("yyyy/MM/dd"));
                else
                {
                    value = period == null ? value.Replace(periodStr,
                                            GetLastDateOfLoginPeriod(DateTime.Now.ToString("yyyyMM", System.Globalization.CultureInfo.InvariantCulture)).
                                                ToString(glOutputTemplate.Comment.Trim())) : value.Replace(periodStr,
                                            GetLastDateOfLoginPeriod(period).ToString(glOutputTemplate.Comment.Trim()));
                }
            }
        }

        /// <summary>
        /// Evaluates a conditional expression against the row. In each group, the first key equal
        /// to the row's field value wins. A mapped value that names a column replaces the group
        /// with that column's value; otherwise the mapped literal becomes the whole split's value.
        /// Groups without conditions become the column value they name, or their bare text.
        /// </summary>
        protected string PopulateLogicValue(string value, DataRow drGlData, Dictionary<string, Object> userDefinedData = null)
        {
            GLOutputExpression glOutputExpression = new GLOutputExpression(value);

            foreach (GLOutputSplitExpression item in glOutputExpression)
            {
                string expValue = item.GetSplitExpression();

                foreach (GLOutputSplitExpressionGroup item2 in item)
                {
                    string expGroup = item2.GetPrefix() + item2.GetActualGroupExpressionValue() + item2.GetSuffix();

                    foreach (GLOutputCondition item3 in item2)
                    {
                        string logicValue = drGlData[item3.FieldName].ToString().Trim();

                        foreach (KeyValuePair<string, object> item4 in item3.KeyValues)
                        {
                            if (logicValue == item4.Key.Trim())
                            {
                                expValue = drGlData.Table.Columns.Contains(item4.Value.ToString())
                                                   ? expValue.Replace(expGroup, drGlData[item4.Value.ToString().Trim()].ToString().Trim())
                                                   : item4.Value.ToString().Trim();
                                break;
                            }
                        }
                    }

                    if (item2.Count == 0)
                    {
                        var glValue = expGroup;
                        if (drGlData.Table.Columns.Contains(item2.GetActualGroupExpressionValue().Trim()))
                            glValue = expGroup.Replace(expGroup, drGlData[item2.GetActualGroupExpressionValue().Trim()].ToString().Trim());

                        if (glValue.Equals(expGroup))
                            expValue = expValue.Replace(expGroup, item2.GetActualGroupExpressionValue());
                        else
                            expValue = expValue.Replace(expGroup, glValue);
                    }
                }

                // An unchanged split is dropped if it contains brackets. Otherwise its text must
                // name a column of the row, which is then read.
                if (expValue.Equals(item.GetSplitExpression()))
                {
                    if (expValue.Contains("[") || expValue.Contains("]"))
                        value = value.Replace(item.GetSplitExpression(), "");
                    else
                        value = value.Replace(item.GetSplitExpression(), drGlData[expValue.Trim()].ToString().Trim());
                }
                else
                    value = value.Replace(item.GetSplitExpression(), expValue);
            }
            // The expression separator is removed only after all splits have been replaced.
            return value.Replace(glOutputExpression.GetSeparator(), "");
        }

        /// <summary>
        /// Opens and disposes a GLBAL for each lookup. The parameter set is chosen through GetCODE
        /// with the current AccessToken, and the result is trimmed.
        /// </summary>
        protected string GetGLParam(string key)
        {
            using (var o = new GLBAL())
                return o.GLPara_GetParameter(new GL { CODE = o.GetCODE(AccessToken), KEY = key }, AccessToken).Trim();
        }

        /// <summary>
        /// The new value is sent in the SEQ field of the GL record, in the same parameter set that
        /// GetGLParam reads.
        /// </summary>
        protected void UpdateGLParam(string key, string value)
        {
            using (var o = new GLBAL())
                o.GLPara_UpdateParameter(new GL { CODE = o.GetCODE(AccessToken), KEY = key, SEQ = value }, AccessToken);
        }

        /// <summary>
        /// Only decimals are formatted; every other type is returned unchanged, and value must not
        /// be null. Example: 1234.5m becomes "1234.50".
        /// </summary>
        protected object CheckAndGetDecimalStr(object value, string format = "#0.00")
        {
            if (value.GetType() != typeof(decimal))
                return value;
            return ((decimal)value).ToString(format);
        }

        #endregion
        #region Private Method
        /// <summary>
        /// Keeps at most MAXCHAR leading characters and then pads to COL_TO-COL_FROM+1. "L"
        /// left-pads with the first character of PADCHAR, while any other PADTYPE right-pads with
        /// spaces and ignores PADCHAR. Example: (1, 10, 10, "L", "0", "7") gives "0000000007".
        /// </summary>
        private string FillPAD(int COL_FROM, int COL_TO, int MAXCHAR, string PADTYPE, string PADCHAR, string VALUE)
        {
            VALUE = PADTYPE == "L" ? VALUE.Substring(0, VALUE.Length > MAXCHAR ? MAXCHAR : VALUE.Length).PadLeft(COL_TO - COL_FROM + 1, Convert.ToChar(PADCHAR)) : VALUE.Substring(0, VALUE.Length > MAXCHAR ? MAXCHAR : VALUE.Length).PadRight(COL_TO - COL_FROM + 1);

            return VALUE;
        }
        /// <summary>
        /// With a non-negative columnTo, the value is left-aligned in a width of
        /// columnTo-columnFrom+1: "AB" over 0..4 gives "AB" plus three spaces. With a negative
        /// columnTo, it is right-aligned in a width of |columnTo+columnFrom|+1: 0 and -5 give four
        /// spaces then "AB". Longer values keep their first characters.
        /// </summary>
        private string PADDING(string value, int columnFrom, int columnTo)
        {
            if (columnTo < 0)
            {
                var length = Math.Abs(columnTo + columnFrom) + 1;
                return value.Trim().PadLeft(length).Substring(0, length);
            }
            var length2 = columnTo - columnFrom + 1;
            return value.Trim().PadRight(length2).Substring(0, length2);
        }
        #endregion
    }
}
