/*
 * Carries the selection state of an ad hoc query as plain get/set properties. It has one ArrayList
 * for employees and one for each employee attribute, such as department or pay type. Selected
 * check-box lists are kept as strings, alongside an exclusion flag, a user query string and a
 * code/description pair. Nothing here validates or fills values: every list starts null and each
 * setter stores the caller's reference. Changes made to a list through either the caller or this
 * item are therefore seen by both.
 */
using System.Collections;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// Summary description for "AdhocQueryItem".
    /// </summary>
    /// 
    public class AdhocQueryItem
    {
        /// <summary>
        /// Leaves every field at its default, so each ArrayList and string is null and bIsExclusion
        /// is false. Callers must assign a list before adding to it.
        /// </summary>
        public AdhocQueryItem()
        {
        }

        # region: Property Employee List

        /// <summary>
        /// ArrayList is untyped, so the list can hold any objects and readers must cast each
        /// element. The setter keeps the given reference rather than a copy.
        /// </summary>
        private ArrayList _EMPLOYEE;

        public ArrayList sEmployee
        {
            get { return _EMPLOYEE; }
            set { _EMPLOYEE = value; }
        }

        # endregion

        # region: Property Classification List

        /// <summary>
        /// Every list property below follows the same pattern as sEmployee: a null field until
        /// assigned, and a setter that stores the given reference.
        /// </summary>
        private ArrayList _CLASSIFICATION;

        public ArrayList sClassification
        {
            get { return _CLASSIFICATION; }
            set { _CLASSIFICATION = value; }
        }

        # endregion

        # region: Property Department List

        private ArrayList _DEPARTMENT;

        public ArrayList sDepartment
        {
            get { return _DEPARTMENT; }
            set { _DEPARTMENT = value; }
        }

        # endregion

        # region: Property Cost Centre List

        private ArrayList _COSTCENTRE;

        public ArrayList sCostCentre
        {
            get { return _COSTCENTRE; }
            set { _COSTCENTRE = value; }
        }

        # endregion

        # region: Property Category List

        private ArrayList _CATEGORY;

        public ArrayList sCategory
        {
            get { return _CATEGORY; }
            set { _CATEGORY = value; }
        }

        # endregion

        # region: Property Division List

        private ArrayList _DIVISION;

        public ArrayList sDivision
        {
            get { return _DIVISION; }
            set { _DIVISION = value; }
        }

        # endregion

        # region: Property Occupation List

        private ArrayList _OCCUPATION;

        public ArrayList sOccupation
        {
            get { return _OCCUPATION; }
            set { _OCCUPATION = value; }
        }

        # endregion

        # region: Property JobGrade List

        private ArrayList _JOBGRADE;

        public ArrayList sJobGrade
        {
            get { return _JOBGRADE; }
            set { _JOBGRADE = value; }
        }

        # endregion

        # region: Property Section List

        private ArrayList _SECTION;

        public ArrayList sSection
        {
            get { return _SECTION; }
            set { _SECTION = value; }
        }

        # endregion

        # region: Property Leave Scheme List

        private ArrayList _LEAVESCHEME;

        public ArrayList sLeaveScheme
        {
            get { return _LEAVESCHEME; }
            set { _LEAVESCHEME = value; }
        }

        # endregion

        # region: Property Benefit Scheme List

        private ArrayList _BENEFITSCHEME;

        public ArrayList sBenefitScheme
        {
            get { return _BENEFITSCHEME; }
            set { _BENEFITSCHEME = value; }
        }

        # endregion

        # region: Property Tenure Service List

        private ArrayList _TENURESERVICE;

        public ArrayList sTenureService
        {
            get { return _TENURESERVICE; }
            set { _TENURESERVICE = value; }
        }

        # endregion

        # region: Property Service Grade List

        private ArrayList _SERVICEGRADE;

        public ArrayList sServiceGrade
        {
            get { return _SERVICEGRADE; }
            set { _SERVICEGRADE = value; }
        }

        # endregion

        # region: Property Pay Type List

        private ArrayList _PAYTYPE;

        public ArrayList sPayType
        {
            get { return _PAYTYPE; }
            set { _PAYTYPE = value; }
        }

        # endregion

        # region: Property Current Selected CheckBoxList

        /// <summary>
        /// Stored as one string rather than a list; no format is enforced here.
        /// </summary>
        private string _CURSELECTED;

        public string sCurSelected
        {
            get { return _CURSELECTED; }
            set { _CURSELECTED = value; }
        }

        # endregion

        # region: Property Selected CheckBoxList

        private string _SELECTED;

        public string sSelected
        {
            get { return _SELECTED; }
            set { _SELECTED = value; }
        }

        # endregion

        # region: Property Is Inclusion/Exclusion

        /// <summary>
        /// False unless a caller sets it.
        /// </summary>
        private bool _ISEXCLUSION;

        public bool bIsExclusion
        {
            get { return _ISEXCLUSION; }
            set { _ISEXCLUSION = value; }
        }

        # endregion

        # region: Property IsUserQuery

        /// <summary>
        /// Holds text that is null until assigned; no check is made on its content.
        /// </summary>
        private string _ISUSEQUERY;

        public string sUserQuery
        {
            get { return _ISUSEQUERY; }
            set { _ISUSEQUERY = value; }
        }

        # endregion

        # region: Property Employee Code

        /// <summary>
        /// sCode and sDescription form a code/description pair kept apart from the lists; both
        /// start null.
        /// </summary>
        private string _CODE;

        public string sCode
        {
            get { return _CODE; }
            set { _CODE = value; }
        }

        # endregion

        # region: Property Employee DESCRIPTION

        private string _DESCRIPTION;

        public string sDescription
        {
            get { return _DESCRIPTION; }
            set { _DESCRIPTION = value; }
        }
        # endregion
    }
}
