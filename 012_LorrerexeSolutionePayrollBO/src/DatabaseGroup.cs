/*
 * Describes a database group row, tied by attributes to the DATABASE_GROUP table, with a group id,
 * a name and a collection of Database entries; every constructor starts that collection as a new
 * empty list.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml.Serialization;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [Table("DATABASE_GROUP")]
    public class DatabaseGroup
    {
        private int _id = 0;
        /// <summary>
        /// Id carries the AUTOINC flag but IsIdentity false, while GroupId below is the member
        /// marked IsIdentity true and the only one tagged for insert and delete auditing.
        /// </summary>
        [Field("ID", "AUTOINC", IsIdentity = false)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _groupId = string.Empty;
        [Field("GroupId", "DEFAULT,AUDIT_INSERT,AUDIT_DELETE", IsIdentity = true)]
        public string GroupId
        {
            get { return _groupId; }
            set { _groupId = value; }
        }

        private string _groupName = string.Empty;
        [Field("GroupName", "DEFAULT,AUDIT_UPDATE", IsIdentity = false)]
        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }

        /// <summary>
        /// The field starts null, but all three constructors assign a list, so Databases is null
        /// only if a caller sets it so.
        /// </summary>
        private ICollection<Database> _databases = null;
        public virtual ICollection<Database> Databases
        {
            get { return _databases; }
            set { _databases = value; }
        }

        public DatabaseGroup()
        {
            Databases = new List<Database>();
        }

        public DatabaseGroup(string groupId)
        {
            GroupId = groupId;
            Databases = new List<Database>();
        }

        /// <summary>
        /// Like the other constructors, this one creates an empty Databases list.
        /// </summary>
        public DatabaseGroup(string groupId, string groupName)
        {
            GroupId = groupId;
            GroupName = groupName;
            Databases = new List<Database>();
        }
    }
}
