using System;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// A user's access to one database of a database group.
    /// </summary>
    [Table("USER_DB_ACCESS_CONTROL")]
    public class UserDBAccessControl
    {
        [Field("UserId", "DEFAULT")]
        public string UserId { get; set; } = string.Empty;

        [Field("DBGroupId", "DEFAULT")]
        public string DBGroupId { get; set; } = string.Empty;

        [Field("DBName", "DEFAULT")]
        public string DBName { get; set; } = string.Empty;

        /// <summary>
        /// The lock settings are what an update changes; the three keys pick the row.
        /// </summary>
        [Field("IsDBLockedEnabled", "DEFAULT,UPDATE")]
        public bool? IsDBLockedEnabled { get; set; }

        [Field("DBLockEffDate", "DEFAULT,UPDATE")]
        public DateTime? DBLockEffDate { get; set; }

        public UserDBAccessControl()
        {
        }

        public UserDBAccessControl(string userId)
        {
            UserId = userId;
        }

        public UserDBAccessControl(string userId, string dbGroupId) : this(userId)
        {
            DBGroupId = dbGroupId;
        }

        public UserDBAccessControl(string userId, string dbGroupId, string dbName) : this(userId, dbGroupId)
        {
            DBName = dbName;
        }
    }
}
