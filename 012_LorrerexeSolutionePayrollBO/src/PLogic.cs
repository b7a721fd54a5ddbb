/*
 * A serializable pair of an integer id and a name, used by PHeader as its PLogic member. Both
 * properties simply store and return their fields, which start at 0 and an empty string, and the
 * constructor does nothing.
 */
namespace Lorrerex.eSolution.ePayroll.BO
{
    using System.Runtime.Serialization;
    using Lorrerex.eSolution.Class.Interface;

    [DataContract]
    public class PLogic
    {
        public PLogic()
        {
        }
        #region field

        private int m_PLID = 0;
        private string m_PLName = string.Empty;

        #endregion

        #region Properties   
        [DataMember()]
        public int PLID
        {
            get { return m_PLID; }
            set { m_PLID = value; }
        }

        [DataMember()]
        public string PLName
        {
            get { return m_PLName; }
            set { m_PLName = value; }
        }
        #endregion

    }
}
