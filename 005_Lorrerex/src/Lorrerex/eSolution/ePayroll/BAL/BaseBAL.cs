/*
 * Serves as the base for payroll business-logic classes. It holds a single DbConnect in the field
 * zo and exposes it under many alias property names. It also opens, closes and disposes that
 * connection, and offers shared helpers: file logging, decimal rounding rules, JSON output,
 * formatting of reference-number strings, date arithmetic, form-data saving, a code-uniqueness
 * check across four parameter tables, and splitting of long value lists into SQL parameter chunks.
 * The connection has to be supplied through the constructor, OpenDB or InitConnection before
 * splitSQLParam runs, because that method reads zo.ParamSyntax. Dispose then releases whatever
 * connection zo holds at that time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Lorrerex.DbUtil;
using System.Configuration;
using System.Web.Script.Serialization;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlTypes;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Derived classes share one connection: every alias below reads and writes zo, so assigning
    /// through any name replaces the connection for all of them.
    /// </summary>
    public class BaseBAL : IDisposable
    {
        protected const string LeftToRight = "LeftToRight";
        protected const string RightToLeft = "RightToLeft";
        /// <summary>
        /// Backing field for every alias property; CloseDB and Dispose act on whatever it holds,
        /// including a connection passed to the constructor.
        /// </summary>
        protected DbConnect zo = null;
        // One connection object under the names the BAL classes use for it.
        protected DbConnect dbconn { get { return zo; } set { zo = value; } }
        protected DbConnect dbConnect { get { return zo; } set { zo = value; } }
        protected DbConnect MyConn { get { return zo; } set { zo = value; } }
        protected DbConnect uldb { get { return zo; } set { zo = value; } }
        protected DbConnect dbconnect { get { return zo; } set { zo = value; } }
        protected DbConnect DbConn { get { return zo; } set { zo = value; } }
        protected DbConnect dbConn { get { return zo; } set { zo = value; } }
        protected DbConnect conn { get { return zo; } set { zo = value; } }
        protected DbConnect con { get { return zo; } set { zo = value; } }
        protected DbConnect db { get { return zo; } set { zo = value; } }
        protected DbConnect DB { get { return zo; } set { zo = value; } }
        protected DbConnect dbc { get { return zo; } set { zo = value; } }
        protected DbConnect dc { get { return zo; } set { zo = value; } }
        protected DbConnect dbCon { get { return zo; } set { zo = value; } }
        protected DbConnect dbOb { get { return zo; } set { zo = value; } }
        protected DbConnect __db { get { return zo; } set { zo = value; } }
        protected DbConnect _dbConnect { get { return zo; } set { zo = value; } }
        protected DbConnect _dbconnect { get { return zo; } set { zo = value; } }
        protected DbConnect objDbConnect { get { return zo; } set { zo = value; } }
        protected DbConnect m_oDbConnect { get { return zo; } set { zo = value; } }
        protected DbConnect myDbConnect { get { return zo; } set { zo = value; } }
        protected DbConnect baseDbconnect { get { return zo; } set { zo = value; } }
        protected DbConnect dbConnection { get { return zo; } set { zo = value; } }
        protected DbConnect DBConnection { get { return zo; } set { zo = value; } }
        protected DbConnect dbconnection { get { return zo; } set { zo = value; } }
        protected DbConnect payrollDBConnection { get { return zo; } set { zo = value; } }
        protected DbConnect accdb { get { return zo; } set { zo = value; } }
        protected DbConnect ioConn { get { return zo; } set { zo = value; } }
        protected DbConnect dao { get { return zo; } set { zo = value; } }
        protected DbConnect tempDB { get { return zo; } set { zo = value; } }
        protected DbConnect DBC { get { return zo; } set { zo = value; } }
        protected DbConnect Db { get { return zo; } set { zo = value; } }
        protected DbConnect dbo { get { return zo; } set { zo = value; } }
        protected DbConnect tsDb { get { return zo; } set { zo = value; } }
        protected DbConnect dbobject { get { return zo; } set { zo = value; } }
        protected DbConnect dataObj { get { return zo; } set { zo = value; } }
        protected DbConnect _dbToken { get { return zo; } set { zo = value; } }
        protected DbConnect _dbUtil { get { return zo; } set { zo = value; } }
        protected DbConnect oSqlConnection { get { return zo; } set { zo = value; } }
        protected DbConnect OUTCON { get { return zo; } set { zo = value; } }
        protected DbConnect DefaultConnectionObj { get { return zo; } set { zo = value; } }
        protected DbConnect nDBnum { get { return zo; } set { zo = value; } }
        protected DbConnect zoneObj { get { return zo; } set { zo = value; } }
        protected DbConnect objLogin { get { return zo; } set { zo = value; } }
        protected DbConnect dbToken { get { return zo; } set { zo = value; } }
        protected DbConnect dbt { get { return zo; } set { zo = value; } }

        /// <summary>
        /// Two places, which matches defaultMultiply, since IntPow10(2) is 100.
        /// </summary>
        protected int defaultDecimalPlace = 2;

        protected int defaultMultiply = 100;

        /// <summary>
        /// Tolerance used by FltEqualZero: any value strictly between -0.00000001 and 0.00000001
        /// counts as zero.
        /// </summary>
        private decimal FLTZERO = 0.00000001M;

        public BaseBAL() { }
        
        public BaseBAL(DbConnect dbconnect)
        {
            // The injected connection is kept as is, so InitConnection will not open another, and
            // Dispose will dispose this one.
            zo = dbconnect;
        }

        public void Log(string msg, Exception Err=null)
        {
            try
            {
                // A missing or blank DebugFilePath setting turns logging off entirely.
                string strPath = ConfigurationManager.AppSettings["DebugFilePath"] != null ? ConfigurationManager.AppSettings["DebugFilePath"].ToString().Trim() : "";
                if (!String.IsNullOrEmpty(strPath))
                {
                    // Each line carries a sortable yyyyMMddHHmmss stamp followed by the
                    // culture-formatted date and time.
                    string dateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                    StreamWriter sw = new StreamWriter(strPath, true);
                    sw.WriteLine(dateTime + " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "  >> " + msg);
                    if (Err != null)
                        sw.WriteLine(dateTime + " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "  >> " + Err.Message + "\n >> " + Err.StackTrace);
                    
                    sw.WriteLine("");
                    sw.Close();

                    // For exception messages containing one of the three listed error texts, an
                    // empty marker file is created beside the log, at most once, until something
                    // removes it.
                    if (Err != null)
                        if (Err.Message.Contains("Error 6303") || Err.Message.Contains("Error 6097") || Err.Message.Contains("Error 6610"))
                        {
                            // The path is lowercased before replacing "debuglog.txt", so the
                            // marker name is derived only when the configured log file has that
                            // name.
                            string fn = strPath.ToLower().Replace("debuglog.txt", "reset.000");
                            if (!System.IO.File.Exists(fn))
                            {
                                sw = new StreamWriter(fn, true);
                                sw.Close();
                            }
                        }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reuses an existing DbConnect instance if there is one; otherwise it creates one. Either
        /// way it calls OpenConnection with the given token.
        /// </summary>
        protected void OpenDB(DbToken dbToken)
        {
            if (zo == null) zo = new DbConnect();
            
            zo.OpenConnection(dbToken);
        }

        /// <summary>
        /// The connection for the caller's token: the injected one, else a new one opened on the
        /// company's DbToken, with the token's encryption setting.
        /// </summary>
        protected DbConnect InitConnection(AccessToken accesstoken)
        {
            // If a connection is already held, it is returned without calling OpenConnection
            // again.
            if (zo == null)
                OpenDB(MiscBAL.initsqlserverDbToken(accesstoken));
            // Runs on every call, so the caller's encryption flag also overrides the flag on a
            // connection that was injected earlier.
            zo.IsEncrypt = accesstoken.IsEncrypt;
            return zo;
        }


        protected void CloseDB()
        {
            // Closes the connection but keeps the reference, so later calls can reopen the same
            // object through OpenDB.
            if (zo != null)
                zo.CloseConnection();
        }

        /* Dispose pattern */

        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit Dispose path passes true and disposes zo; the finalizer passes false
        /// and leaves the managed connection alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Free any other managed objects here.
                if (zo != null)
                {
                    zo.Dispose();
                }
            }
        }

        // This Dispose method is only invoked if the developer forgets to call the other Dispose method.
        ~BaseBAL()
        {
            Dispose(false);
        }

        /// <summary>
        /// A null table gives null rather than an empty list, so callers must check for null.
        /// </summary>
        public static IList<T> ConvertDataTableToListObject<T>(DataTable table) where T : new()
        {
            if (table == null)
            {
                return null;
            }
            else
            {
                return ObjectModelCollectionHelper.ConvertTo<T>(table);
            }
        }

        /// <summary>
        /// Rounds up to the next whole number whenever there is any fraction: 12.01 gives 13 and
        /// 12.00 stays 12. For a negative input, -2.5 truncates to -2, leaving a nonzero remainder,
        /// so the result is -1. Convert.ToInt32 throws OverflowException outside the int range.
        /// </summary>
        protected decimal RTH(decimal aValue)
        {
            decimal result = 0M;
            int p = Convert.ToInt32(Math.Truncate(aValue));
            decimal xp = aValue - (decimal)p;
            if (xp != 0) // has decimal point
            {
                result = (decimal)p + 1;
            }
            else
            {
                result = (decimal)p;
            }

            return result;
        }


        /// <summary>
        /// Rounds up by bands. Above 200000 it rounds up to a whole number through RTH. Above 5000
        /// up to 200000 it rounds up to a multiple of 100, and at 5000 or below to a multiple of
        /// 20.
        /// </summary>
        protected decimal RTS(decimal aValue)
        {
            decimal result = 0.00M;
            decimal basevalue = 0.00M;
            int xb = 0;
            decimal xbx = 0.00M;
            if (aValue > 200000.00M)
            {
                result = RTH(aValue);
                return result;
            }
            if (aValue > 5000.00M && aValue <= 200000.00M)
            {
                // Example: 5012 / 100 = 50.12, which truncates to 50 with a remainder, so it
                // becomes 51 and the result is 5100.
                basevalue = aValue / 100.00M;
                xb = Convert.ToInt32(Math.Truncate(basevalue));
                xbx = basevalue - (decimal)xb;
            }
            else
            {
                // Example: 4999.5 / 20 = 249.975, which becomes 250, giving 5000. An exact 5000
                // gives 250 with no remainder and stays 5000.
                basevalue = aValue / 20.00M;
                xb = Convert.ToInt32(Math.Truncate(basevalue));
                xbx = basevalue - (decimal)xb;
            }
            if (xbx != 0.00M) xb = xb + 1;
            if (aValue > 5000.00M && aValue <= 200000.00M) result = (decimal)xb * 100.00M; else result = (decimal)xb * 20.00M;

            return result;
        }

        /// <summary>
        /// Scales P by 10^Decimals and splits the scaled value into its floor and fractional part.
        /// Both are formatted through roundPattern, which is built as "0", or as "0." when Decimals
        /// is positive. The formatted fraction decides ceiling or floor. The value is then scaled
        /// back, and near-zero results are snapped to 0.00.
        /// </summary>
        protected decimal FltRound(decimal P, int Decimals)
        {
            long I;
            decimal Temp, FTemp;
            String T;
            long ITemp;
            String roundPattern = "0";

            if (Decimals > 0)
            {
                roundPattern += ".";
                roundPattern.PadRight(Decimals, '0');
            }

            //number of decimal roundup
            I = IntPow10(Decimals);

            //total amount after rounding
            Temp = P * (decimal)I;

            //round down a number to its nearest integer.
            ITemp = Convert.ToInt64(Math.Floor(Temp));

            // The fraction is measured from the floor, so for negative inputs it is still in the
            // range 0 to 1.
            FTemp = Temp - (decimal)ITemp;

            FTemp = decimal.Parse(string.Format("{0:" + roundPattern + "}", FTemp));

            T = String.Format("{0:" + roundPattern + "}", Temp);

            if (FTemp >= 0.5M)
                //Exceeds half then round upwards
                Temp = Math.Ceiling(Decimal.Parse(T));
            else
                Temp = Math.Floor(Decimal.Parse(T));

            // Dividing by the same power of ten undoes the scaling from the start of the method.
            Temp /= (decimal)I;

            if (FltEqualZero(Temp)) //if = 0 then round it to 0.00
                Temp = 0.00M;

            return Temp;
        }

        /// <summary>
        /// Rounds half up by adding 0.5 after scaling and truncating: P = 12.345 with deci = 2
        /// gives 1234.5 + 0.5 = 1235, so the result is 12.35.
        /// </summary>
        protected decimal FltRoundWithHelper(decimal P, int deci)
        {
            long I = this.IntPow10(deci); //first decimal place
            decimal x = Convert.ToDecimal(((double).5));

            decimal Temp = P * (decimal)I + x;

            // The int cast truncates toward zero: -1.234 with deci = 2 gives -123.4 + 0.5 =
            // -122.9, so the result is -1.22. A scaled value outside the int range throws
            // OverflowException.
            Temp = (decimal)(int)Convert.ToDecimal(Temp); //convert first n decimal to int value

            Temp /= (decimal)I;

            return Temp;
        }

        /// <summary>
        /// Returns an int, which holds exact powers for exponents 0 to 9.
        /// </summary>
        protected int IntPow10(int Exponent)
        {
            return IntPow(10, Exponent);
        }

        protected int IntPow(int Base, int Expo)
        {
            int I;
            int R;
            R = 1;

            // Zero or negative exponents skip the loop and return 1.
            for (I = 1; I <= Expo; I++)
                R = R * Base;

            return R;
        }

        protected bool FltEqualZero(decimal P)
        {
            return P > -FLTZERO && P < FLTZERO;
        }

        /// <summary>
        /// Each row becomes a dictionary keyed by column name, so the JSON is an array of objects.
        /// This overload keeps the serializer's default MaxJsonLength.
        /// </summary>
        public string ToJson(DataTable dt)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();

            // A null table throws NullReferenceException here.
            foreach (DataRow dr in dt.Rows)
            {
                Dictionary<string, object> row = new Dictionary<string, object>();
                foreach (DataColumn col in dt.Columns)
                {
                    row.Add(col.ColumnName, dr[col]);
                }
                rows.Add(row);
            }

            return serializer.Serialize(rows);
        }

        /// <summary>
        /// Accepts only types marked serializable; anything else throws. A null argument fails at
        /// GetType with NullReferenceException.
        /// </summary>
        public string ToJson(Object obj)
        {
            if (obj.GetType().IsSerializable)
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // Raised to the maximum so large objects are not rejected for length.
                serializer.MaxJsonLength = Int32.MaxValue;
                string json = serializer.Serialize(obj);

                return json;
            }
            else
                throw new Exception("Unable to convert object to JSON since the object being passed is not serializable.");
        }

        /// <summary>
        /// Normalizes identity and tax reference strings for file layouts, chosen by option; an
        /// unknown option returns an empty string. kod matters only for IncomeTaxReferenceNumber,
        /// and totalWidth matters only for FORM_E, IncomeTaxReferenceNumber and OldIC.
        /// </summary>
        protected string ChangeFormat(string value, string option, string kod, int totalWidth)
        {
            if (option == "FORM_E")
            {
                if (String.IsNullOrEmpty(value))
                {
                    // Empty input yields totalWidth zeros, for example "00000000" for a width of
                    // 8.
                    return String.Empty.PadLeft(totalWidth, '0');
                }
                else
                {
                    value = value.Replace("-", "");
                    value = value.Replace(" ", "");

                    // Throws ArgumentOutOfRangeException if nothing is left after removing dashes
                    // and spaces.
                    String subString = value.Substring(0, 1);

                    for (int i = 0; i <= 9; i++)
                    {
                        if (subString == i.ToString())
                        {
                            // A value that starts with a digit is returned unpadded, even if it is
                            // shorter than totalWidth.
                            return value;
                        }
                    }
                    // Drops the leading non-digit prefix character and pads on the left without
                    // truncating: "S-1234" with width 8 gives "00001234".
                    return value.Substring(1, value.Length - 1).PadLeft(totalWidth, '0');
                }

            }
            else if (option == "IncomeTaxReferenceNumber")
            {
                // A null value throws NullReferenceException on this first Replace.
                value = value.Replace(" ", "");
                value = value.Replace("-", "");
                value = value.Replace("(", "");
                value = value.Replace(")", "");

                if (kod == "Y")
                {
                    if (!String.IsNullOrEmpty(value))
                    {
                        // With kod "Y", only the last character of the cleaned value is returned.
                        return value.Substring(value.Length - 1, 1);
                    }
                    else
                    {
                        return "0";
                    }
                }
                else
                {
                    char[] valueArr = value.ToCharArray();
                    value = "";
                    for (int i = 0; i < valueArr.Length; i++)
                    {
                        // Char.IsNumber also accepts non-ASCII numeric characters; the loop below
                        // turns them into '0'.
                        if (Char.IsNumber(valueArr[i]))
                        {
                            value += valueArr[i].ToString();
                        }
                    }

                    valueArr = value.ToCharArray();

                    // The comma characters in this array never match, because only numeric
                    // characters remain at this point.
                    char[] oneToNineArr = "1,2,3,4,5,6,7,8,9".ToCharArray();

                    int startCounting = 1;
                    value = "";

                    // Walks from the right, so at most the last 11 characters are kept. Digits 1
                    // to 9 are copied, and anything else, including '0', is written as '0'.
                    for (int i = valueArr.Length - 1; i >= 0; i--)
                    {
                        if (startCounting > 11)
                        {
                            break;
                        }

                        if (oneToNineArr.Contains(valueArr[i]))
                        {
                            value = valueArr[i].ToString() + value;
                        }
                        else
                        {
                            value = "0" + value;
                        }

                        startCounting++;
                    }

                    // Example: "SG 1234567-08" is cleaned to "123456708", then padded to
                    // "00123456708". A totalWidth under 11 keeps the leftmost characters.
                    value = value.PadLeft(11, '0');
                    if (value.Length > totalWidth)
                    {
                        value = value.Substring(0, totalWidth);
                    }
                    return value;
                }
            }
            else if (option == "EForm")
            {
                // Empty input stays empty here, unlike FORM_E, which pads with zeros.
                if (String.IsNullOrEmpty(value))
                {
                    return String.Empty;
                }
                else
                {
                    value = value.Replace(" ", "");
                    value = value.Replace("-", "");
                    value = value.Replace("(", "");
                    value = value.Replace(")", "");

                    char[] valueArr = value.ToCharArray();
                    value = "";
                    for (int i = 0; i < valueArr.Length; i++)
                    {
                        if (Char.IsNumber(valueArr[i]))
                        {
                            value += valueArr[i].ToString();
                        }
                    }

                    // Same right-to-left filtering as IncomeTaxReferenceNumber, but the result is
                    // neither padded nor cut to totalWidth.
                    valueArr = value.ToCharArray();

                    char[] oneToNineArr = "1,2,3,4,5,6,7,8,9".ToCharArray();

                    int startCounting = 1;
                    value = "";

                    for (int i = valueArr.Length - 1; i >= 0; i--)
                    {
                        if (startCounting > 11)
                        {
                            break;
                        }

                        if (oneToNineArr.Contains(valueArr[i]))
                        {
                            value = valueArr[i].ToString() + value;
                        }
                        else
                        {
                            value = "0" + value;
                        }

                        startCounting++;
                    }

                    return value;
                }
            }
            else if (option == "OldIC")
            {
                value = value.Replace(" ", "");
                value = value.Replace("-", "");
                value = value.Replace("(", "");
                value = value.Replace(")", "");

                // Pads on the right with spaces but never shortens a value that is longer than
                // totalWidth.
                return value.PadRight(totalWidth, ' ');
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Keeps the first two characters as typed and appends the 11-character numeric form: "SG
        /// 1234567-08" gives "SG00123456708".
        /// </summary>
        protected string GetEmployeeFullIncomeTaxNumber(string value)
        {
            string resultValue = String.Empty;

            if (!String.IsNullOrEmpty(value))
            {
                // A one-character value throws ArgumentOutOfRangeException.
                string firstValue = value.Substring(0, 2);
                string secondValue = ChangeFormat(value, "IncomeTaxReferenceNumber", "F", 11);

                resultValue = firstValue + secondValue;
            }

            return resultValue;
        }

        /// <summary>
        /// Modifies and returns the same dictionary instance. Names are trimmed before removal, and
        /// absent keys are ignored.
        /// </summary>
        protected Dictionary<string, object> ParamRemove(Dictionary<string, object> param, String[] paramList)
        {
            for (int i = 0; i < paramList.Count(); i++)
            {
                param.Remove(paramList[i].Trim());
            }
            return param;
        }

        /// <summary>
        /// An empty string, or any date in 1900 or earlier, gives default(DateTime), 01/01/0001. A
        /// null argument throws NullReferenceException at ToString, and unparsable text throws
        /// FormatException.
        /// </summary>
        protected DateTime ReturnDate(Object obj)
        {
            if (obj.ToString() == "")
            {
                return new DateTime();
            }
            else
            {
                DateTime resultDate = Convert.ToDateTime(obj);

                if (resultDate.Year > 1900)
                    return Convert.ToDateTime(obj);
                else
                    return new DateTime();
            }
        }

        /// <summary>
        /// Returns months between two dates in half-month steps, in either argument order. Days 1
        /// to 15 count from the 1st, and days 16 onward count from the 16th.
        /// </summary>
        public decimal MonthAndDayDifference(DateTime d1, DateTime d2)
        {
            decimal decResult = 0.00M;

            if (d1 > d2)
            {
                DateTime temp = d1;
                d1 = d2;
                d2 = temp;
            }

            int day1 = 0, day2 = 0;
            if (d1.Day < 16) day1 = 1; else day1 = 16;
            if (d2.Day < 16) day2 = 1; else day2 = 16;

            // Counts whole months strictly between the two months, so it is -1 when both dates
            // fall in the same month.
            int diffMonths = Math.Abs(12 * (d1.Year - d2.Year) + d1.Month - d2.Month) - 1;

            decimal daysInD1FirstMonth = (decimal)DateTime.DaysInMonth(d1.Year, d1.Month);
            decimal daysInD2LastMonth = (decimal)DateTime.DaysInMonth(d2.Year, d2.Month);

            // Example: 10 Jan and 20 Mar 2015 give day1 = 1 and day2 = 16, diffMonths = 1, and
            // 30/31 + 16/31. The total is about 2.48. Two identical dates give -1 + 30/31 + 1/31 =
            // 0.
            decResult = (daysInD1FirstMonth - day1) / daysInD1FirstMonth + (decimal)day2 / daysInD2LastMonth;

            return (decimal)diffMonths + decResult;
        }

        /// <summary>
        /// Replaces saved form values. Only the first item's FormName and UserID are cleared, so
        /// every item is expected to share them. An empty list throws ArgumentOutOfRangeException.
        /// </summary>
        public void SaveFormData(List<FormSave> lsData, DbConnect dbconn)
        {
            FormDataDAL dal = new FormDataDAL();
            
            // The delete runs first so that re-saving does not duplicate controls; the delete and
            // the inserts all use the caller's connection.
            dal.Delete(lsData[0].FormName, lsData[0].UserID, dbconn);

            for (int i = 0; i < lsData.Count; i++)
            {
                dal.Insert(lsData[i].FormName, lsData[i].Control, lsData[i].ControlValue,lsData[i].UserID, dbconn);
            }
        }

        /// <summary>
        /// Expects yyyyMM text, so "201512" gives "Dec/2015". A month outside 01 to 12 gives "",
        /// and text shorter than six characters throws.
        /// </summary>
        public string GetPeriodDescription(string Period)
        { //201512
            // c# January is 01, October => 10 
            string month;
            string year;

            month = Period.Substring(4, 2);
            year = Period.Substring(0, 4);

            if (month == "01") return "Jan/" + year;
            if (month == "02") return "Feb/" + year;
            if (month == "03") return "Mar/" + year;
            if (month == "04") return "Apr/" + year;
            if (month == "05") return "May/" + year;
            if (month == "06") return "Jun/" + year;
            if (month == "07") return "Jul/" + year;
            if (month == "08") return "Aug/" + year;
            if (month == "09") return "Sep/" + year;
            if (month == "10") return "Oct/" + year;
            if (month == "11") return "Nov/" + year;
            if (month == "12") return "Dec/" + year;

            return "";
        }


        /// <summary>
        /// Keeps a code unique across allowance, overtime, shift and rest-day setups. It returns
        /// the first conflict message, or "" when there is none or when InserToWhichTable is not
        /// one of "A", "O", "S" or "R".
        /// </summary>
        public string CheckCodeAcross_Allow_OT_SF_RD(string Code, string Year, string InserToWhichTable, DbConnect db)
        {// allow ot sf rd
            // value='A' in allowance                            
            // value='O' in OT                            
            // value='S' in Shift
            // value='R' in RD                     

            AllowanceDAL aDAL = new AllowanceDAL();
            PayparaOverTimeDAL otDAL = new PayparaOverTimeDAL();
            PayparaShiftDAL otSh = new PayparaShiftDAL();
            PayparaRestDaySgDAL RD = new PayparaRestDaySgDAL();

            // Allowance codes are counted for the given year; the other three tables are counted
            // only under the DEFAULT profile.
            int totalCountAllowanceDAL = aDAL.GetRowCountByCodeAndYear(Code, Year, db);

            // All four counts are queried whatever the target table; the target's own count is
            // then ignored.
            int totalCountOT = otDAL.GetCountByOtDescAndProfileCode(Code, "DEFAULT", db); 

            int totalCountSf = otSh.GetCountBySfDescAndProfileCode(Code, "DEFAULT", db);

            int totalCountRD = RD.GetCountByRdDescAndProfileCode(Code, "DEFAULT", db);

            // value='A' in allowance
            if (InserToWhichTable == "A")
            {
                // The order of these checks decides which message appears when a code clashes with
                // several tables.
                if ((totalCountOT + totalCountSf + totalCountRD) > 0)
                {
                    if (totalCountOT > 0)
                        return Code + ": cannot create. Code already used in Over Time. ";

                    if (totalCountSf > 0)
                        return Code + ": cannot create. Code already used in Shift. ";

                    if (totalCountRD > 0)
                        return Code + ": cannot create. Code already used in Rest Day. ";

                }
            }

            // value='O' in OT
            if (InserToWhichTable == "O")
            {
                if ((totalCountAllowanceDAL + totalCountSf + totalCountRD) > 0)
                {
                    if (totalCountAllowanceDAL > 0)
                        return Code + ": cannot create. Code already used in Allowance. ";

                    if (totalCountSf > 0)
                        return Code + ": cannot create. Code already used in Shift. ";

                    if (totalCountRD > 0)
                        return Code + ": cannot create. Code already used in Rest Day. ";

                }
            }

            // value='S' in Shift                        
            if (InserToWhichTable == "S")
            {
                if ((totalCountAllowanceDAL + totalCountOT + totalCountRD) > 0)
                {
                    if (totalCountAllowanceDAL > 0)
                        return Code + ": cannot create. Code already used in Allowance. ";

                    if (totalCountOT > 0)
                        return Code + ": cannot create. Code already used in Over Time. ";

                    if (totalCountRD > 0)
                        return Code + ": cannot create. Code already used in Rest Day. ";

                }
            }


            // value='R' in RD
            if (InserToWhichTable == "R")
            {
                if ((totalCountAllowanceDAL + totalCountOT + totalCountSf) > 0)
                {
                    if (totalCountAllowanceDAL > 0)
                        return Code + ": cannot create. Code exist in Allowance. ";

                    if (totalCountOT > 0)
                        return Code + ": cannot create. Code exist in Over Time. ";

                    if (totalCountSf > 0)
                        return Code + ": cannot create. Code exist in Shift. ";

                }
            }

            return "";
        }

        // pass in a list of strings, splits it into multiple chunks of 1000 params (SQL Server limitation)
        protected Tuple<List<string>, List<Dictionary<string, object>>> splitSQLParam(List<string> lstParamValues, string columnName)
        {
            // Returns parallel lists: each clause ORs columnName against up to 1000 parameters,
            // and each dictionary holds the values for the clause at the same index. For example,
            // 2500 values give clauses of 1000, 1000 and 500.
            List<string> lstDynamicClauses = new List<string>();
            List<Dictionary<string, object>> lstDynamicParams = new List<Dictionary<string, object>>();

            Dictionary<string, object> paramsDict = new Dictionary<string, object>();
            string whereClauseSuffix = "(";
            int remainingItems = lstParamValues.Count;
            // Numbering continues across chunks, so the second clause begins at @param1000 and
            // names never repeat.
            int paramCtr = 0;
            int numItems = 1;
            while (remainingItems > 0)
            {
                // When the count reaches the next multiple of 1000, the current clause is closed
                // and saved and a new one is started.
                if (paramCtr == 1000 * numItems) // move to next clause
                {
                    // remove last or
                    if (whereClauseSuffix.Length > 4)
                        whereClauseSuffix = whereClauseSuffix.Substring(0, whereClauseSuffix.Length - 4);

                    whereClauseSuffix += ")";
                    numItems++;
                    lstDynamicClauses.Add(whereClauseSuffix);
                    whereClauseSuffix = "(";
                    lstDynamicParams.Add(paramsDict);
                    paramsDict = new Dictionary<string, object>();
                }

                whereClauseSuffix = whereClauseSuffix + columnName + "=@param" + paramCtr.ToString() + " OR ";
                // Dictionary keys take the connection's ParamSyntax prefix, while the clause text
                // always uses "@". A null zo throws here.
                paramsDict.Add(zo.ParamSyntax + "param" + paramCtr.ToString(), lstParamValues[paramCtr]);
                paramCtr++;
                remainingItems--;
            }

            // remove last or
            if (whereClauseSuffix.Length > 4)
                whereClauseSuffix = whereClauseSuffix.Substring(0, whereClauseSuffix.Length - 4);

            whereClauseSuffix += ")";
            lstDynamicClauses.Add(whereClauseSuffix);
            lstDynamicParams.Add(paramsDict);

            return Tuple.Create(lstDynamicClauses, lstDynamicParams);
        }

    }
}
