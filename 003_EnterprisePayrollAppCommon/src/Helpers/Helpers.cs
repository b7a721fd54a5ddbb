/*
 * Builds connection strings with decrypted credentials and decides whether an employee counts as
 * active for a pay group's period.
 */
using Enterprise.PayrollApp.Common.Value_Objects;
using Enterprise.Payroll.Common.SG;
using Enterprise.Security;

namespace Enterprise.PayrollApp.Common.Helpers
{
    public static class DbServerHelper
    {
        /// <summary>
        /// Credentials are appended only when no "user id" entry is present; the match is
        /// case-insensitive, so "User Id" in Value is also seen.
        /// </summary>
        public static string GetConnectionstrings(string Value, string UID, string PWD)
        {
            // The check looks for user id inside each ';' segment. If it is found, Value is
            // returned unchanged and UID and PWD are ignored.
            var parms = Value.Split(';');

            string _UID = UID;
            string _PWD = PWD;
            if (!parms.Any(x => x.ToLowerInvariant().Contains("user id")))
            {

                // If either credential is empty, both built-in encrypted defaults are used, so a
                // supplied value is never paired with a default.
                if (string.IsNullOrEmpty(_UID) || string.IsNullOrEmpty(_PWD))
                {
                    _UID = Utility.Decrypt("<ENCRYPTED_DEFAULT_USER_ID>", true);
                    _PWD = Utility.Decrypt("<ENCRYPTED_DEFAULT_PASSWORD>", true);
                }
                else
                {
                    _UID = Utility.Decrypt(UID, true);
                    _PWD = Utility.Decrypt(PWD, true);
                }

                Value = Value + "; User Id =" + _UID;
                Value = Value + "; Password=" + _PWD;
            }

            return Value;
        }
    }

    public static class EmployeeHelper
    {
        /// <summary>
        /// With a resignation date after the group end date, the employee is active if hired on or
        /// before that end; a resignation on or before it gives false. Without a resignation date,
        /// the hire must be strictly before the group start. A hire date in year 1 gives false in
        /// every branch.
        /// </summary>
        public static bool IsActiveEmployee(VaPay_Group vaPayGroup, VaDateTime resignationDate, VaDateTime hiredDate)
        {
            if (resignationDate.HasValue == true)
            {
                if (resignationDate.Date > vaPayGroup.PAY_GROUP.END_DATE.Date)
                {
                    return Datehelpers.LessThanAndEqualTo(hiredDate.Date.Value, vaPayGroup.PAY_GROUP.END_DATE);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (!resignationDate.HasValue == true)
                {
                    return Datehelpers.LessThan(hiredDate.Date.Value, vaPayGroup.PAY_GROUP.START_DATE);
                }
            }

            return false;
        }
    }
}
