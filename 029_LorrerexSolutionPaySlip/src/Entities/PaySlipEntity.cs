/*
 * Maps one row of table TPAYSLIP, keyed by ID, to six string properties that start as empty
 * strings. Each property setter calls the inherited Set with a column name before it stores the
 * value. So every assignment, even one that keeps the same value, triggers Set for that column,
 * while reads just return the field.
 */
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.PaySlip.Entities
{
    /// <summary>
    /// PaySlip的实体类
    /// <para>提供PaySlip实体一切操作</para>
    /// </summary>
    public class PaySlipEntity : BaseEntity
    {
        //定义实体类的表名
        private const string _table = "TPAYSLIP";

        //定义实体类的主健
        private const string _key = "ID";


        /// <summary>
        /// Passes the table and key names to the base entity. The field initializers assign the
        /// backing fields directly, so constructing an entity calls Set for no column.
        /// </summary>
        public PaySlipEntity()
            : base(_table, _key)
        {

        }

        #region Private FieldsInfo

        private string _empcode = string.Empty;
        private string _period = string.Empty;
        private string _cycle = string.Empty;
        private string _payslip = string.Empty;
        private string _userid = string.Empty;
        private string _tpayslip = string.Empty;

        #endregion Private FieldsInfo
        #region Public Properties

        /// <summary>
        /// 工号
        /// </summary>
        [Field("EMPCODE")]
        public string Empcode
        {
            get { return _empcode; }
            set { this.Set("EMPCODE"); _empcode = value; }
        }


        /// <summary>
        /// 发布卷期间
        /// </summary>
        [Field("PERIOD")]
        public string Period
        {
            get { return _period; }
            // Period and Cycle are kept as free text. No format or range is checked here, so any
            // string the caller assigns is stored as given.
            set { this.Set("PERIOD"); _period = value; }
        }


        /// <summary>
        /// 周期(工资卷期数)
        /// </summary>
        [Field("CYCLE")]
        public string Cycle
        {
            get { return _cycle; }
            set { this.Set("CYCLE"); _cycle = value; }
        }


        /// <summary>
        /// 代码(工资卷数据定义)
        /// </summary>
        [Field("PAYSLIP")]
        public string Payslip
        {
            get { return _payslip; }
            set { this.Set("PAYSLIP"); _payslip = value; }
        }


        /// <summary>
        /// 用户Id
        /// </summary>
        [Field("USERID")]
        public string Userid
        {
            get { return _userid; }
            set { this.Set("USERID"); _userid = value; }
        }


        /// <summary>
        /// 主標識
        /// </summary>
        [Field("TPAYSLIP")]
        public string Tpayslip
        {
            get { return _tpayslip; }
            // Passes the table constant instead of a column literal. Its value, TPAYSLIP, is the
            // same as this property's field name, so Set receives the same column name either way.
            set { this.Set(_table); _tpayslip = value; }
        }

        #endregion Public Properties
    }
}
