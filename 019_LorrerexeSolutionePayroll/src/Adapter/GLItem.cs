/*
 * Holds the selection and layout options for a GL run as plain string properties: an employee and
 * employee range, period, cycle, query texts, wage hiding, grouping, sorting and method. Nothing
 * here checks or interprets the values.
 */
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class GLItem
    {
        /// <summary>
        /// Each backing field starts as null, so a property read before it is set returns null, not
        /// an empty string.
        /// </summary>
        private string _EMPCODE;
        private string _FROMEMPCODE;
        private string _TOEMPCODE;
        private string _EMPLOYEE;
        private string _PERIOD;
        private string _CYCLE;
        private string _XQUERY;
        private string _UQUERY;
        private string _HIDEWAGE;
        private string _GROUPBY;
        private string _SORTBY;
        private string _METHOD;


        public string EMPCODE
        {
            get { return _EMPCODE; }
            set { _EMPCODE = value; }
        }

        public string FROMEMPCODE
        {
            get { return _FROMEMPCODE; }
            set { _FROMEMPCODE = value; }
        }

        public string TOEMPCODE
        {
            get { return _TOEMPCODE; }
            set { _TOEMPCODE = value; }
        }

        public string EMPLOYEE
        {
            get { return _EMPLOYEE; }
            set { _EMPLOYEE = value; }
        }

        public string PERIOD
        {
            get { return _PERIOD; }
            set { _PERIOD = value; }
        }


        public string CYCLE
        {
            get { return _CYCLE; }
            set { _CYCLE = value; }
        }


        public string XQUERY
        {
            get { return _XQUERY; }
            set { _XQUERY = value; }
        }


        public string UQUERY
        {
            get { return _UQUERY; }
            set { _UQUERY = value; }
        }



        public string HIDEWAGE
        {
            get { return _HIDEWAGE; }
            set { _HIDEWAGE = value; }
        }

        public string GROUPBY
        {
            get { return _GROUPBY; }
            set { _GROUPBY = value; }
        }

        public string SORTBY
        {
            get { return _SORTBY; }
            set { _SORTBY = value; }
        }

        public string METHOD
        {
            get { return _METHOD; }
            set { _METHOD = value; }
        }
       



        /// <summary>
        /// The constructor leaves all twelve fields null, so callers fill the properties by
        /// assignment or an object initializer.
        /// </summary>
        public GLItem()
        {

        }
    }
}
