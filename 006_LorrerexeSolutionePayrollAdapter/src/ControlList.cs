/*
 * Groups references to ASP.NET Web Forms controls (two drop-down lists, seven text boxes and one
 * check box) into one object, so a set of page controls can be passed around as a single value.
 * Each property is a plain get/set over its backing field with no checks or side effects. Nothing
 * here creates, copies or disposes a control, so each property holds whatever reference a caller
 * last assigned.
 */
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class ControlList
    {
        /// <summary>
        /// Each field starts as null until its property is set, so callers must assign the controls
        /// they need before reading them.
        /// </summary>
        DropDownList _ddlEMP_NO;
        DropDownList _ddlVoluntaryCPF;
        TextBox _txtDIRECTOR_FEE;
        TextBox _txtBonusDeclared;
        TextBox _txtRetirement;
        TextBox _txtAmountAccuredTo;
        TextBox _txtAmountAccuredFrom;
        TextBox _txtContribution;
        TextBox _txtPension;       
        CheckBox _chkApplicable;

        /// <summary>
        /// The setter overwrites the stored reference without a null check, so assigning null is
        /// accepted and later reads return null.
        /// </summary>
        public DropDownList ddlEMP_NO
        {
            get
            {
                return _ddlEMP_NO;
            }
            set
            {
                _ddlEMP_NO = value;
            }
        }

        public DropDownList ddlVoluntaryCPF
        {
            get
            {
                return _ddlVoluntaryCPF;
            }
            set
            {
                _ddlVoluntaryCPF = value;
            }
        }
        

        /// <summary>
        /// The text boxes expose their contents only as strings through TextBox.Text, so any
        /// numeric reading of these values happens in the code that uses this class.
        /// </summary>
        public TextBox txtDIRECTOR_FEE
        {
            get
            {
                return _txtDIRECTOR_FEE;
            }
            set
            {
                _txtDIRECTOR_FEE = value;
            }
        }

        public TextBox txtBonusDeclared
        {
            get
            {
                return _txtBonusDeclared;
            }
            set
            {
                _txtBonusDeclared = value;
            }
        }

        public TextBox txtRetirement
        {
            get
            {
                return _txtRetirement;
            }
            set
            {
                _txtRetirement = value;
            }
        }

        public TextBox txtAmountAccuredTo
        {
            get
            {
                return _txtAmountAccuredTo;
            }
            set
            {
                _txtAmountAccuredTo = value;
            }
        }

        public TextBox txtAmountAccuredFrom
        {
            get
            {
                return _txtAmountAccuredFrom;
            }
            set
            {
                _txtAmountAccuredFrom = value;
            }
        }

        public TextBox txtContribution
        {
            get
            {
                return _txtContribution;
            }
            set
            {
                _txtContribution = value;
            }
        }

        public TextBox txtPension
        {
            get
            {
                return _txtPension;
            }
            set
            {
                _txtPension = value;
            }
        }

        /// <summary>
        /// Reading Checked through this property before it is assigned throws a
        /// NullReferenceException, because the field is still null.
        /// </summary>
        public CheckBox chkApplicable
        {
            get
            {
                return _chkApplicable;
            }
            set
            {
                _chkApplicable = value;
            }
        }

    }
}
