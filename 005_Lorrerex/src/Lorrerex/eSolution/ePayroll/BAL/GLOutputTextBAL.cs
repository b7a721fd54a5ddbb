/*
 * Writes GL data as delimited text using the rows of a template table, selected by the first
 * letter of the FieldType column: header rows start with 'H', detail rows with 'D', footer rows
 * with 'F' and the separator row with 'S'. Each Generate overload sets Period, AccessToken and
 * Code, then points the shared StreamWriter at a file or a memory buffer. The header and detail
 * writers funnel into Write, which places one template row at a time on the current line. The
 * isNewLine flag carries across Write calls and decides whether a separator goes before the next
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using System.Resources;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Data;
using System.IO;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    [DataContract]
    public class GLOutputTextBAL : GLOutputBAL, EpayrollServiceLibrary.IGLOutputTextBAL
    {
        /// <summary>
        /// True while the writer is at the start of a line, so the first value on a line gets no
        /// leading separator.
        /// </summary>
        private bool isNewLine = true;
        private string _separator = "";
        public StreamWriter StreamWriter { get; set; }
        /// <summary>
        /// Takes VALUE from the first 'S' template row, with spaces trimmed from both ends, so " ;
        /// " becomes ";". A non-empty result is cached for the life of the instance, even if Code
        /// later changes. When the row's COMMENT contains "FIX", the value is returned as is, even
        /// if it is empty, and the method looks it up again on the next call. Otherwise an empty
        /// value falls back to ",".
        /// </summary>
        private string Separator
        {
            get
            {
                if (!string.IsNullOrEmpty(_separator))
                    return _separator;
                if (DtTemplate != null)
                {
                    var drs = DtTemplate.Select(ObjectModelCollectionHelper.GetColumn(typeof(GLOutputTemplate), "FieldType")+" LIKE 'S%'");
                    if (drs != null && drs.Count() > 0)
                    {
                        _separator = drs[0]["VALUE"].ToString().Trim(new char[] { ' '});
                        if (drs[0]["COMMENT"].ToString().Trim().ToUpper().Contains("FIX"))
                        {
                            return _separator;
                        }
                    }                        
                }
               
                if (string.IsNullOrEmpty(_separator))
                    _separator = ",";
                return _separator;
            }
        }
        public GLOutputTextBAL()
        { }
        public GLOutputTextBAL(AccessToken accessToken) : base(accessToken)
        {
        }
        public GLOutputTextBAL(string code, AccessToken accessToken) : base(code, accessToken)
        {

        }
        /// <summary>
        /// Builds the whole text in memory first and writes it to disk only after every row has
        /// been formatted. An exception while formatting therefore leaves no file behind. The
        /// folder is the part of the path before the last backslash, so a path without one makes
        /// Substring throw.
        /// </summary>
        public override object Generate(string code, DataSet glDataSet, string period, AccessToken accessToken, string fileFullPath)
        {
            try
            {
                Period = period;
                AccessToken = accessToken;
                if (code != null)
                    Code = code;
                if (DtTemplate == null)
                    return null;
                else
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        using (StreamWriter = new StreamWriter(memoryStream))
                        {
                            WriteHeader();
                            var dt = glDataSet.Tables[0];
                            // DataRowNo is reset before the loop and incremented before each row,
                            // so the first detail row sees 1.
                            DataRowNo = 0;
                            foreach (DataRow dr in dt.Rows)
                            {
                                DataRowNo++;
                                WriteDetails(dr, period);
                            }
                            // Create the output directory if it does not exist. 
                            if (!Directory.Exists(fileFullPath.Substring(0, fileFullPath.LastIndexOf("\\"))))
                            {
                                Directory.CreateDirectory(fileFullPath.Substring(0, fileFullPath.LastIndexOf("\\")));
                            }
                            using (FileStream file = new FileStream(fileFullPath, FileMode.Create, FileAccess.ReadWrite))
                            {
                                // Flush pushes the rest of the buffered text onto the end of the
                                // memory stream; WriteTo copies the whole buffer whatever the
                                // position.
                                StreamWriter.Flush();
                                // Setting Position has no effect on WriteTo, which copies the
                                // whole buffer.
                                memoryStream.Position = 0;
                                memoryStream.WriteTo(file);
                            }
                        }
                    }
                    return fileFullPath;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Opens the target file before the loop and writes each row straight to it. The footer is
        /// written only when the passed code is "SCC".
        /// </summary>
        public override object Generate(string code, DataSet glDataSet, Dictionary<string, object> userDefinedData, string period, AccessToken accessToken, string fileFullPath)
        {
           
            try
            {
                Period = period;
                AccessToken = accessToken;
                if (code != null)
                    Code = code;
                if (DtTemplate == null)
                    return null;
                else
                {
                    // FileMode.Create replaces any existing file at this path.
                    using (FileStream file = new FileStream(fileFullPath, FileMode.Create, FileAccess.ReadWrite))
                    {
                        using (StreamWriter = new StreamWriter(file))
                        {
                            WriteHeader();
                            var dt = glDataSet.Tables[0];
                            DataRowNo = 0;
                            foreach (DataRow dr in dt.Rows)
                            {
                                DataRowNo++;
                                WriteDetails(dr, period, userDefinedData);
                            }
                            if (!Directory.Exists(fileFullPath.Substring(0, fileFullPath.LastIndexOf("\\"))))
                                Directory.CreateDirectory(fileFullPath.Substring(0, fileFullPath.LastIndexOf("\\")));
                            if(code =="SCC")
                            WriteFooter(glDataSet, period, userDefinedData);
                        }
                    }
                    return fileFullPath;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
      
        /// <summary>
        /// Detail rows are written in ascending ID order. Every code except "SCC" flushes after
        /// each data row; "SCC" output is flushed when the writer is disposed.
        /// </summary>
        public override void WriteDetails(DataRow drGlData, string period = null, Dictionary<string, object> userDefinedData = null)
        {
            
            if (DtTemplate != null)
            {
                var drs = DtTemplate.Select(ObjectModelCollectionHelper.GetColumn(typeof(GLOutputTemplate), "FieldType") + " LIKE 'D%'", "ID ASC");
                Write(drs, drGlData, period, userDefinedData);
                if (Code != "SCC")
                    StreamWriter.Flush();
            }
        }
        /// <summary>
        /// Writes the header and detail lines of every code's template into one file, code after code.
        /// </summary>
        public override object Generate(List<string> codes, DataSet glDataSet, Dictionary<string, object> userDefinedData, string period, AccessToken accessToken, string fileFullPath)
        {
            Period = period;
            AccessToken = accessToken;
            using (FileStream file = new FileStream(fileFullPath, FileMode.Create, FileAccess.ReadWrite))
            {
                using (StreamWriter = new StreamWriter(file))
                {
                    foreach (string code in codes)
                    {
                        Code = code;
                        if (DtTemplate == null)
                            continue;
                        WriteHeader(glDataSet, period, userDefinedData);
                        WriteDetails(glDataSet, period, userDefinedData);
                    }
                }
            }
            return fileFullPath;
        }

        /// <summary>
        /// Writes one detail block for each row of the GL data's first table.
        /// </summary>
        public override void WriteDetails(DataSet glDataSet, string period = null, Dictionary<string, object> userDefinedData = null)
        {
            // Numbering starts again at 1 for each call, so with several codes each block counts
            // its own rows.
            DataRowNo = 0;
            foreach (DataRow dr in glDataSet.Tables[0].Rows)
            {
                DataRowNo++;
                WriteDetails(dr, period, userDefinedData);
            }
        }

        /// <summary>
        /// The data set, period and user data are not used; the header comes only from the template
        /// rows.
        /// </summary>
        public override void WriteHeader(DataSet glDataSet, string period = null, Dictionary<string, object> userDefinedData = null)
        {
            WriteHeader();
        }

        public override void WriteHeader()
        {
            if (DtTemplate != null)
            {
                // Header rows are written in ascending ID order.
                var drs = DtTemplate.Select(ObjectModelCollectionHelper.GetColumn(typeof(GLOutputTemplate), "FieldType") + " LIKE 'H%'", "ID ASC");
                Write(drs);
            }
        }
        /// <summary>
        /// Each template row is copied into a one-row clone of its table so that ToClass can map it
        /// to a GLOutputTemplate. A FormulaCode of "NEWLINE" ends the current line. Any other row
        /// writes its value formatted with "#0.00", after a delimiter chosen by template code: a
        /// tab for four codes, a comma for one, a pipe for one, nothing for two, and Separator for
        /// the rest. One code skips a value that comes back empty, together with its separator.
        /// Given rows A, NEWLINE, B under the default separator, the output is "A", a line break,
        /// then "B" and a final line break.
        /// </summary>
        public override void Write(DataRow[] drs, DataRow drGlData = null, string period = null, Dictionary<string, object> userDefinedData = null)
        {
            if (drs != null && drs.Count() > 0)
            {
                foreach (var dr in drs)
                {
                    var dt = dr.Table.Clone();
                    var row = dt.NewRow();
                    row.ItemArray = (dr.ItemArray.Clone()) as object[];
                    dt.Rows.Add(row);
                    var glOuputTemplate = dt.ToClass<GLOutputTemplate>();
                    if (glOuputTemplate.FormulaCode.Trim() == "NEWLINE")
                    {
                        StreamWriter.WriteLine();
                        isNewLine = true;
                    }
                    else
                    {
                        if (isNewLine)
                        {
                            // The first value on a line is written without a delimiter, whatever
                            // the code.
                            StreamWriter.Write(CheckAndGetDecimalStr(GetValue(glOuputTemplate, drGlData, period, userDefinedData), "#0.00"));
                            isNewLine = false;
                        }
                        else
                        {
                            if (glOuputTemplate.Code == "TELTEBEX" ||
                                glOuputTemplate.Code == "HIP" || glOuputTemplate.Code == "GARVOVAN" || glOuputTemplate.Code == "RSS")
                                StreamWriter.Write("\t" + CheckAndGetDecimalStr(GetValue(glOuputTemplate, drGlData, period, userDefinedData), "#0.00")?.ToString());
                            else if (glOuputTemplate.Code == "TALNONO")
                                StreamWriter.Write("," +CheckAndGetDecimalStr(GetValue(glOuputTemplate, drGlData, period, userDefinedData),"#0.00")?.ToString());
                            else if(glOuputTemplate.Code == "SABRE")
                                StreamWriter.Write("|" + CheckAndGetDecimalStr(GetValue(glOuputTemplate, drGlData, period, userDefinedData), "#0.00")?.ToString());
                            else if(glOuputTemplate.Code =="GHOTEL" || glOuputTemplate.Code == "YORK")
                                StreamWriter.Write(CheckAndGetDecimalStr(GetValue(glOuputTemplate, drGlData, period, userDefinedData),"#"));
                            else if(glOuputTemplate.Code == "JONES")
                            {
                                var v = GetValue(glOuputTemplate, drGlData, period, userDefinedData);
                                if(v != "")
                                    StreamWriter.Write(Separator + CheckAndGetDecimalStr(GetValue(glOuputTemplate, drGlData, period, userDefinedData), "#0.00")?.ToString());
                            }
                            else
                                StreamWriter.Write(Separator + CheckAndGetDecimalStr(GetValue(glOuputTemplate, drGlData, period, userDefinedData), "#0.00")?.ToString());                        }
                    }
                }
                // Every non-empty set of rows ends with a line break, even when its last row was
                // NEWLINE.
                StreamWriter.WriteLine();
                isNewLine = true;
            }
        }

        /// <summary>
        /// Footer rows are selected without an order, and DataRowNo is raised by one first, so the
        /// footer counts as one more row after the last detail row.
        /// </summary>
        public override void WriteFooter(DataSet glDataSet, string period = null, Dictionary<string, object> userDefinedData = null)
        {
            if (DtTemplate != null)
            {
                DataRowNo++;
                var drs = DtTemplate.Select(ObjectModelCollectionHelper.GetColumn(typeof(GLOutputTemplate), "FieldType") + " LIKE 'F%'");
                Write(drs, null, period, userDefinedData);
            }
        }
    }
}
