using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Period
    {
        [DataMember]
        public string Country { get; set; } = string.Empty;

        private DateTime endDate;

        /// <summary>The last day of the month; where none was set, that of Value (yyyyMM).</summary>
        [DataMember]
        public DateTime EndDate
        {
            get { DateTime month = MonthOfValue(); return endDate == DateTime.MinValue && month != DateTime.MinValue ? month.AddMonths(1).AddDays(-1) : endDate; }
            set { endDate = value; }
        }

        private DateTime firstDateOfYear;

        /// <summary>1 January of the year; where none was set, that of Year.</summary>
        [DataMember]
        public DateTime FirstDateOfYear
        {
            get { int y; return firstDateOfYear == DateTime.MinValue && int.TryParse(Year, out y) && y > 0 ? new DateTime(y, 1, 1) : firstDateOfYear; }
            set { firstDateOfYear = value; }
        }

        [DataMember]
        public int IniYear { get; set; }

        [DataMember]
        public DateTime LastDateOfYear { get; set; }

        private string month = string.Empty;

        /// <summary>The month; where none was set, the fifth and sixth characters of Value (yyyyMM).</summary>
        [DataMember]
        public string Month
        {
            get { return string.IsNullOrEmpty(month) && Value != null && Value.Length >= 6 ? Value.Substring(4, 2) : month; }
            set { month = value; }
        }

        private string monthName = string.Empty;

        /// <summary>The month's name; where none was set, that of Value's month (yyyyMM).</summary>
        [DataMember]
        public string MonthName
        {
            get { DateTime month = MonthOfValue(); return string.IsNullOrEmpty(monthName) && month != DateTime.MinValue ? System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(month.Month) : monthName; }
            set { monthName = value; }
        }

        [DataMember]
        public string Profile_code { get; set; } = string.Empty;

        [DataMember]
        public int PROJECT_START_YEAR { get; set; }

        [DataMember]
        public string sCycle { get; set; } = string.Empty;

        [DataMember]
        public string sPeriod { get; set; } = string.Empty;

        private DateTime startDate;

        /// <summary>The first day of the month; where none was set, that of Value (yyyyMM).</summary>
        [DataMember]
        public DateTime StartDate
        {
            get { return startDate == DateTime.MinValue ? MonthOfValue() : startDate; }
            set { startDate = value; }
        }

        private DateTime MonthOfValue()
        {
            int y, m;
            return Value != null && Value.Length >= 6 && int.TryParse(Value.Substring(0, 4), out y) && int.TryParse(Value.Substring(4, 2), out m) && y > 0 && m >= 1 && m <= 12 ? new DateTime(y, m, 1) : DateTime.MinValue;
        }

        [DataMember]
        public string Value { get; set; } = string.Empty;

        [DataMember]
        public string XPeriod { get; set; } = string.Empty;

        private string year = string.Empty;

        /// <summary>The year; where none was set, the first four characters of Value (yyyyMM).</summary>
        [DataMember]
        public string Year
        {
            get { return string.IsNullOrEmpty(year) && Value != null && Value.Length >= 4 ? Value.Substring(0, 4) : year; }
            set { year = value; }
        }
    }
}
