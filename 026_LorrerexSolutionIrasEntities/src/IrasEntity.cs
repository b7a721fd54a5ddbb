using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Iras.Entities
{
    /// <summary>
    /// An employee's stored IRAS form (E_IRAS): the year, the form type and the report itself
    /// (an HTML page or a PDF), kept per company. Written like PaySlipEntity.
    /// </summary>
    public class IrasEntity : BaseEntity
    {
        private const string _table = "E_IRAS";

        private const string _key = "ID";

        public IrasEntity()
            : base(_table, _key)
        {
        }

        private string _id = string.Empty;
        private string _empno = string.Empty;
        private string _year = string.Empty;
        private string _type = string.Empty;
        private string _userid = string.Empty;
        private string _companycode = string.Empty;

        [Field("ID")]
        public string Id
        {
            get { return _id; }
            set { this.Set("ID"); _id = value; }
        }

        [Field("EMPNO")]
        public string EmpNo
        {
            get { return _empno; }
            set { this.Set("EMPNO"); _empno = value; }
        }

        [Field("YEAR")]
        public string Year
        {
            get { return _year; }
            set { this.Set("YEAR"); _year = value; }
        }

        [Field("TYPE")]
        public string Type
        {
            get { return _type; }
            set { this.Set("TYPE"); _type = value; }
        }

        [Field("USERID")]
        public string Userid
        {
            get { return _userid; }
            set { this.Set("USERID"); _userid = value; }
        }

        [Field("COMPANY_CODE")]
        public string CompanyCode
        {
            get { return _companycode; }
            set { this.Set("COMPANY_CODE"); _companycode = value; }
        }
    }
}
