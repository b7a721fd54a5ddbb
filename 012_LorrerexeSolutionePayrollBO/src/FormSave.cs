/*
 * Holds one saved control value for a form and user: the Control name, its ControlValue, the
 * FormName and the UserID. It is a WCF data contract whose optional members start as empty
 * strings, so they are written unless set to null.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class FormSave
    {
        private string m_Control = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Control
        {
            get { return m_Control; }
            set { m_Control = value; }
        }

        /// <summary>
        /// ControlValue is kept as a string whatever the control holds, so any conversion back to a
        /// typed value falls to the reader.
        /// </summary>
        private string m_ControlValue = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string ControlValue
        {
            get { return m_ControlValue; }
            set { m_ControlValue = value; }
        }

        private string m_FormName = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string FormName
        {
            get { return m_FormName; }
            set { m_FormName = value; }
        }

        private string m_UserID = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string UserID
        {
            get { return m_UserID; }
            set { m_UserID = value; }
        }

        


    }
}
