using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    #region Patch


    /// <summary>
    /// Represents the Program patch.
    /// </summary>
    [DataContract]
    public class Patch
    {
        #region private member
        /// <summary>
        /// Each array is written as one base64 element, and list order is kept on the wire.
        /// </summary>
        private List<Byte[]> m_Patches;
        private String m_CurrentVersion;
        private String m_LatestVersion;
        private String m_License;
        #endregion

        #region reconstructor
        /// <summary>
        /// Initializes a new instance of the Patch class.
        /// </summary>
        public Patch()
        {
            // Deserialization does not run this constructor, so Patches is null, not an empty
            // list, when the payload omits it.
            m_Patches = new List<byte[]>();
        }
        #endregion

        #region public properties


        /// <summary>
        /// Get or set the CurrentVersion.
        /// </summary>
        [DataMember]
        public String CurrentVersion
        {
            // Versions are plain strings with no format check. An ordinal string comparison puts
            // "1.10" before "1.9", so parse them before ordering.
            get
            {
                return m_CurrentVersion;
            }

            set
            {
                m_CurrentVersion = value;
            }
        }

        /// <summary>
        /// Get or set the LatestVersion.
        /// </summary>
        [DataMember]
        public String LatestVersion
        {
            get
            {
                return m_LatestVersion;
            }

            set
            {
                m_LatestVersion = value;
            }
        }

        /// <summary>
        /// Get or set the Patches.
        /// </summary>
        [DataMember]
        public List<Byte[]> Patches
        {
            get
            {
                return m_Patches;
            }

            // This replaces the list reference. The getter hands out the live list, so a caller's
            // edits change this object.
            set
            {
                m_Patches = value;
            }
        }

        /// <summary>
        /// Get or set the License.
        /// </summary>
        [DataMember]
        public String License
        {
            get
            {
                return m_License;
            }

            set
            {
                m_License = value;
            }
        }

        #endregion

    }
    #endregion
}
