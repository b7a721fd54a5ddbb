/*
 * Carries a row window and an ordering flag as a data contract; the only logic is in the End
 * setter, which keeps End from falling below the current Start.
 */
using System.Runtime.Serialization;
namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class RowRange
    {
        private int m_Start;
        private int m_End;
        private bool m_OrderByIdAscending = false;
     public RowRange()
      {
      }
        [DataMember]
        public int Start
        {
            get
            {
                return m_Start;
            }
            set
            {
                m_Start = value;
            }
        }
        [DataMember]
        public int End
        {
            set 
            {
                // Compares against Start as it is at assignment time: with Start 10, assigning 5
                // stores 10 and assigning 15 stores 15. Set Start first, because changing Start
                // later does not adjust End.
                if ( value<m_Start)
                {
                    m_End= m_Start;
                }
                else
                {
                    m_End=value;
                }
            }
            get
            {
                return m_End;
            }
        }
        [DataMember]
        public bool OrderByIdAscending
        {
            get
            {
                return m_OrderByIdAscending;
            }
            set
            {
                m_OrderByIdAscending = value;
            }
        }
    }
}
