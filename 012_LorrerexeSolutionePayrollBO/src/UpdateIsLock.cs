/*
 * Carries a period string, a cycle string, an ID and a lock flag, with the backing fields declared
 * after the properties.
 */
using System;
using System.Runtime.Serialization;
namespace Lorrerex.eSolution.ePayroll.BO
{
   /// <summary>
   /// The class has no DataContract attribute, so DataContractSerializer treats it as a plain type
   /// and serializes its public read-write properties, not by the DataMember marks.
   /// </summary>
   public class UpdateIsLock
    {

        [DataMember()]
        public string Period
        {

            get { return m_period; }
            set { m_period = value; }

        }

        [DataMember()]
        public string Cycle
        {

            get { return m_cycle; }
            set { m_cycle = value; }

        }
        [DataMember()]
        public int ID
        {

            get { return _ID; }
            set { _ID = value; }

        }

        [DataMember()]
        public Boolean Is_Lock
        {

            get { return _Is_Lock; }
            set { _Is_Lock = value; }


        }

        string m_period = string.Empty;
        string m_cycle = string.Empty;
        int _ID = 0;
        bool _Is_Lock = false;


    }
}
