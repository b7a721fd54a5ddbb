/*
 * Holds thirteen string values, each kept in a private backing field and read or written unchanged
 * through a matching public property, with no checks, conversion or defaults.
 */
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// There is no constructor, so every value stays null until a caller sets it, and any instance
    /// can be changed after creation by whoever holds it.
    /// </summary>
    public class ReportWriterItem
    {
        /// <summary>
        /// Each backing field is touched only by its own property, so the properties are the only
        /// access path.
        /// </summary>
        private string _ReportId;
        private string _FieldId;
        private string _CodeType;
        private string _Search;
        private string _ReportName;
        private string _ColumnDescription;
        private string _ColumnName;
        private string _Header;
        private string _CodeFlag;
        private string _Width;
        private string _Cycle;
        private string _PeriodFrom;
        private string _PeriodTo;

        #region [Report Width]

        public string ReportId
        {
            get { return _ReportId; }
            set { _ReportId = value; }
        }

        public string FieldId
        {
            get { return _FieldId; }
            set { _FieldId = value; }
        }

        public string CodeType
        {
            get { return _CodeType; }
            set { _CodeType = value; }
        }

        public string Search
        {
            get { return _Search; }
            set { _Search = value; }
        }

        public string ReportName
        {
            get { return _ReportName; }
            set { _ReportName = value; }
        }

        public string ColumnDescription
        {
            get { return _ColumnDescription; }
            set { _ColumnDescription = value; }
        }

        public string ColumnName
        {
            get { return _ColumnName; }
            set { _ColumnName = value; }
        }

        public string Header
        {
            get { return _Header; }
            set { _Header = value; }
        }

        public string CodeFlag
        {
            get { return _CodeFlag; }
            set { _CodeFlag = value; }
        }

        /// <summary>
        /// Width is stored as text, and setting it accepts any string, including empty or
        /// non-numeric values.
        /// </summary>
        public string Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        public string Cycle
        {
            get { return _Cycle; }
            set { _Cycle = value; }
        }

        /// <summary>
        /// PeriodFrom and PeriodTo are set independently, and nothing here compares them or
        /// requires both to be present.
        /// </summary>
        public string PeriodFrom
        {
            get { return _PeriodFrom; }
            set { _PeriodFrom = value; }
        }

        public string PeriodTo
        {
            get { return _PeriodTo; }
            set { _PeriodTo = value; }
        }

        #endregion

    }
}
