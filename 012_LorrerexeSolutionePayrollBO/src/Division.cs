/*
 * Pairs a code with a name for serialization. Both start as empty strings, and their setters
 * accept any value, including null, without checks.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO {
    [DataContract()]
    public class Division {
        private string m_Code = string.Empty;
        private string m_Name = string.Empty;

        public Division() {
        }

        [DataMember()]
        public string Code {
            get {
                return this.m_Code;
            }

            set {
                m_Code = value;
            }
        }

        [DataMember()]
        public string Name {
            get {
                return this.m_Name;
            }

            set {
                m_Name = value;
            }
        }
    }
}
