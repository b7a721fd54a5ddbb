using System;
using System.Collections.Generic;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// Base of an entity: its table, its key column and the columns assigned since it was made
    /// (each property setter calls Set with its column), which are the columns an insert or update
    /// writes.
    /// </summary>
    [Serializable]
    public class BaseEntity
    {
        private readonly List<string> _assigned = new List<string>();

        public BaseEntity(string table, string key)
        {
            TableName = table;
            KeyName = key;
        }

        public BaseEntity()
        {
        }

        public string TableName { get; private set; }

        public string KeyName { get; private set; }

        public IList<string> AssignedFields
        {
            get { return _assigned.AsReadOnly(); }
        }

        protected void Set(string field)
        {
            if (!_assigned.Contains(field)) _assigned.Add(field);
        }
    }

    /// <summary>
    /// An employee as the modules see it: number, identity card, company and whether still
    /// employed (no termination date, or one not yet reached).
    /// </summary>
    [Serializable]
    public class EmpEntity : BaseEntity
    {
        public EmpEntity() : base("EMPLOYEE", "EMP_NO") { }

        [Field("EMP_NO")]
        public string EmpNo { get; set; }

        [Field("EMP_NAME")]
        public string EmpName { get; set; }

        [Field("NEW_IC")]
        public string IcNo { get; set; }

        [Field("COMPANY_CODE")]
        public string CompanyCode { get; set; }

        [Field("TERMINATION_DATE")]
        public DateTime? TerminationDate { get; set; }

        public bool Active
        {
            get { return TerminationDate == null || TerminationDate.Value.Date >= DateTime.Today; }
        }
    }

    /// <summary>
    /// An employee's self-service password row (INTPASS, ID = employee number).
    /// </summary>
    [Serializable]
    public class IntPassEntity : BaseEntity
    {
        public IntPassEntity() : base("INTPASS", "ID") { }

        [Field("ID")]
        public string Id { get; set; }

        [Field("PASSWORD")]
        public string Password { get; set; }

        [Field("ROLE")]
        public string Role { get; set; }

        [Field("COMPANY")]
        public string Company { get; set; }
    }
}
