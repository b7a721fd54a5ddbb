/*
 * Holds one employee's number and name as a plain data object, with two read-write properties that
 * store values in private fields without any checks.
 */
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Database;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public class EMPCODELIST
    {
        private string _EMPNO;
        private string _EMPNAME;
        /// <summary>
        /// Any value is stored and returned unchanged, including null or an empty string.
        /// </summary>
        public string EMPNO
        {
            get
            {
                return this._EMPNO;
            }
            set
            {
                this._EMPNO = value;
            }
        }
        /// <summary>
        /// Like EMPNO, this stores the name exactly as given.
        /// </summary>
        public string EMPNAME
        {
            get
            {
                return this._EMPNAME;
            }
            set
            {
                this._EMPNAME = value;
            }
        }
    }
}
