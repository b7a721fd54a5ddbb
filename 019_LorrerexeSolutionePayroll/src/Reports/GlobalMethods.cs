/*
 * Stateless helpers for the reports: fixed-width text, age, number parsing and YYYYMM payroll
 * periods. Every method is static and reads only its arguments (calculateAge also reads the local
 * clock), so calls can be made in any order. The period methods all split the input with
 * Substring(0, 4) for the year and Substring(4, 2) for the month. They therefore need at least six
 * characters, and they throw ArgumentOutOfRangeException when the input is shorter or
 * FormatException when those digits are not numeric.
 */
using System;
using System.Data.Common;


namespace Lorrerex.eSolution.ePayroll.Reports
{
  public static class GlobalMethods
  {
    /// <summary>
    /// Trims src and pads it with fillChar to exactly len characters: orientation 0 pads on the
    /// left and any other value on the right, so ("42", 5, 0, '0') gives "00042". If the trimmed
    /// text is longer than len, the untrimmed src is cut to its first len characters, so leading
    /// spaces survive in that case.
    /// </summary>
    public static string getFixLengthText(string src, int len, byte orientation, char fillChar)
    {
      if (src.Trim().Length > len) return src.Substring(0, len);
      else
      {
        if (orientation == 0)
        {
          return new string(fillChar, len - src.Trim().Length) + src.Trim();
        }
        else
        {
          return src.Trim() + new string(fillChar, len - src.Trim().Length);
        }
      }
    }

    /// <summary>
    /// Calculate the age of an employee base on the birthdate given.
    /// </summary>
    /// <param name="birthdate">Birthdate of an employee</param>
    /// <returns>Age</returns>
    public static int calculateAge(DateTime birthdate)
    {
      // Takes the difference in calendar years, then subtracts one if this year's birthday has not
      // come yet; a birthday on the 15th of the current month, checked on the 14th, turns a
      // difference of 34 into 33.
      int age = DateTime.Now.Year - birthdate.Year;
      if (DateTime.Now.Month < birthdate.Month || (DateTime.Now.Month == birthdate.Month && DateTime.Now.Day < birthdate.Day))
        age--;

      return age;
    }

    public static double checkNullToZero(string src)
    {
      if (src == "null" || src == "")
      {
        return 0;
      }
      else
      {
        return Convert.ToDouble(src);
      }
    }

    public static string getChinesePeriod(string sPeriod, byte type)
    {
      string year = "";
      string month = "";
      string sYear = sPeriod.Substring(0, 4);
      // Parsing and re-printing drops a leading zero ("03" becomes "3") to match the htMth keys; a
      // month outside 1 to 12 makes the lookup below throw KeyNotFoundException.
      string sMonth = Convert.ToInt16(sPeriod.Substring(4, 2)).ToString();

      System.Collections.Generic.Dictionary<string, object> ht = new System.Collections.Generic.Dictionary<string, object>();
      ht.Add("0", "Ｏ");
      ht.Add("1", "一");
      ht.Add("2", "二");
      ht.Add("3", "三");
      ht.Add("4", "四");
      ht.Add("5", "五");
      ht.Add("6", "六");
      ht.Add("7", "七");
      ht.Add("8", "八");
      ht.Add("9", "九");

      System.Collections.Generic.Dictionary<string, object> htMth = new System.Collections.Generic.Dictionary<string, object>();
      htMth.Add("1", "一");
      htMth.Add("2", "二");
      htMth.Add("3", "三");
      htMth.Add("4", "四");
      htMth.Add("5", "五");
      htMth.Add("6", "六");
      htMth.Add("7", "七");
      htMth.Add("8", "八");
      htMth.Add("9", "九");
      htMth.Add("10", "十");
      htMth.Add("11", "十一");
      htMth.Add("12", "十二");
      // The year is written digit by digit through ht rather than as a number.
      for (int j = 0; j < sYear.Length; j++)
      {
        year += Convert.ToString(ht[Convert.ToString(sYear[j])]);
      }
      year += "年";

      month += Convert.ToString(htMth[sMonth]);
      month += "月";

      if (type == 0) return month;
      else if (type == 1) return year;
      else if (type == 2) return (year + month);
      else return "";
    }

    /// <summary>
    /// Format a given period into last salary month. In YYYYMM format.
    /// </summary>
    /// <param name="sPeriod">Period to get the last month from. In YYYYMM format.</param>
    /// <returns>Last period. In YYYYMM format.</returns>
    public static string getLastPeriod(string sPeriod)
    {
      // Month 01 rolls back to 12 of the previous year, so "202001" gives "201912"; other months
      // are decremented and re-padded to two digits, so "202010" gives "202009".
      if (Convert.ToInt16(sPeriod.Substring(4, 2)) - 1 == 0)
      {
        return Convert.ToString(Convert.ToInt16(sPeriod.Substring(0, 4)) - 1) + "12";
      }
      else
      {
        if (Convert.ToInt16(sPeriod.Substring(4, 2)) - 1 < 10)
        {
          return sPeriod.Substring(0, 4) + "0" + Convert.ToString(Convert.ToInt16(sPeriod.Substring(4, 2)) - 1);
        }
        else
        {
          return sPeriod.Substring(0, 4) + Convert.ToString(Convert.ToInt16(sPeriod.Substring(4, 2)) - 1);
        }
      }
    }

    /// <summary>
    /// Format a given period into next salary month. In YYYYMM format.
    /// </summary>
    /// <param name="sPeriod">Period to get the next month from. In YYYYMM format.</param>
    /// <returns>Next period. In YYYYMM format.</returns>
    public static string getNextPeriod(string sPeriod)
    {
      // Month 12 rolls over to 01 of the next year, so "201912" gives "202001"; other months are
      // incremented and padded, so "202008" gives "202009".
      if (Convert.ToInt16(sPeriod.Substring(4, 2)) + 1 == 13)
      {
        return Convert.ToString(Convert.ToInt16(sPeriod.Substring(0, 4)) + 1) + "01";
      }
      else
      {
        if (Convert.ToInt16(sPeriod.Substring(4, 2)) + 1 < 10)
        {
          return sPeriod.Substring(0, 4) + "0" + Convert.ToString(Convert.ToInt16(sPeriod.Substring(4, 2)) + 1);
        }
        else
        {
          return sPeriod.Substring(0, 4) + Convert.ToString(Convert.ToInt16(sPeriod.Substring(4, 2)) + 1);
        }
      }
    }

    /// <summary>
    /// Gregorian rule: 2024 divides by 4 but not 100, so true; 1900 divides by 100 but not 400, so
    /// false; 2000 divides by 400, so true.
    /// </summary>
    public static bool isLeapYear(int nYear)
    {
      if (nYear % 4 != 0) return false;
      else if (nYear % 100 != 0) return true;
      else if (nYear % 400 != 0) return false;
      else return true;
    }

    public static string getDaysInMonth(int nMonth, int nYear)
    {
      string sDays = "";

      // The count is returned as text; a month outside 1 to 12 matches no case and leaves the
      // empty string.
      switch (nMonth)
      {
        case 1:
        case 3:
        case 5:
        case 7:
        case 8:
        case 10:
        case 12:
          sDays = "31";
          break;
        case 4:
        case 6:
        case 9:
        case 11:
          sDays = "30";
          break;
        case 2:
          if (isLeapYear(nYear)) sDays = "29";
          else sDays = "28";
          break;
      }

      return sDays;
    }

    /// <summary>
    /// Format a given period into a long format. E.g.:Jan 2001
    /// </summary>
    public static string getLongPeriod(string sPeriod)
    {
      string sMonth = sPeriod.Substring(4, 2);
      string sYear = sPeriod.Substring(0, 4);

      // A month outside 1 to 12 matches no case and keeps its two digits, so "202013" gives "13
      // 2020".
      switch (Convert.ToInt16(sMonth))
      {
        case 1:
          sMonth = "Jan";
          break;
        case 2:
          sMonth = "Feb";
          break;
        case 3:
          sMonth = "Mar";
          break;
        case 4:
          sMonth = "Apr";
          break;
        case 5:
          sMonth = "May";
          break;
        case 6:
          sMonth = "Jun";
          break;
        case 7:
          sMonth = "Jul";
          break;
        case 8:
          sMonth = "Aug";
          break;
        case 9:
          sMonth = "Sep";
          break;
        case 10:
          sMonth = "Oct";
          break;
        case 11:
          sMonth = "Nov";
          break;
        case 12:
          sMonth = "Dec";
          break;
      }

      return sMonth + " " + sYear;
    }

    public static string nextChar(string curChar)
    {
      // Convert.ToChar needs exactly one character and throws FormatException otherwise; the code
      // is raised by one, so "A" gives "B".
      return Convert.ToString((char)(Convert.ToChar(curChar) + 1));
    }

    public static string GetMonthName(int nMonth, string sFormat)
    {
      // The fixed year and day only anchor a valid DateTime. Only the month is then formatted with
      // sFormat in the current culture, and an nMonth outside 1 to 12 throws
      // ArgumentOutOfRangeException.
      return new DateTime(1900, nMonth, 1).ToString(sFormat);
    }
  }
}
