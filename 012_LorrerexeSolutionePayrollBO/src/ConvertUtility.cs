/*
 * Turns any value Convert.ToDateTime accepts into its calendar date as a "yyyy/MM/dd" string,
 * dropping the time of day.
 */
using System;
using System.Globalization;

namespace Lorrerex.eSolution.ePayroll.BO 
{
  public class ConvertUtility
  {
    public static string ConvertDateToLocalizeString(
      object date
    )
    {
      // The format-then-parse round trip with AssumeUniversal and AdjustToUniversal yields UTC
      // midnight of the same date. The DateTimeOffset below therefore gets zero offset, so the
      // printed day never shifts with the local time zone.
      System.DateTime utcDt = DateTime.ParseExact(Convert.ToDateTime(date).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture),
          "yyyy/MM/dd", CultureInfo.InvariantCulture,
          DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);


      // Create DateTimeOffset with UTC time.
      DateTimeOffset utcDto = new DateTimeOffset(utcDt);

      string test = utcDto.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
      return test;
    }
  }
}
