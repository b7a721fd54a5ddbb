/*
 * Builds an ApiPayload from a UserSession. It copies the identity fields and splits the yyyyMM
 * Period string into year and month numbers.
 */
using Enterprise.PayrollApp.Common.Dto;

namespace Enterprise.PayrollApp.Common.Helpers
{
  public static class ApiPayloadHelper
  {
    public static ApiPayload SetUserSession(UserSession UserSession)
   {
      ApiPayload payload = new ApiPayload { DbName = UserSession.DbName, Period = UserSession.Period, Userid = UserSession.Userid
                                              ,UserQuery = UserSession.UserQuery};
      // Period must have at least six characters, or Substring throws. If parsing fails, the year
      // fields keep their defaults. For example, "202403" gives year 2024 and month 3.
      if (int.TryParse(UserSession.Period.Substring(0, 4), out int year))
               {
                  payload.LogOnYear = year;
                  payload.IntParam1 = year;
               }
      if (int.TryParse(UserSession.Period.Substring(4, 2), out int month))
               {
                  payload.LogOnMonth = month;
               }
               
         return payload;
      }
  }
}
