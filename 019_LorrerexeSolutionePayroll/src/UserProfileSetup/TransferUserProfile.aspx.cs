/*
 * Declares a holder pairing a user ID with a user name, both starting as empty strings rather than
 * null, and a page whose load handler does no work.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.UserProfileSetup
{
    public class MyUserClass
    {
        private string _USER_ID = string.Empty;
        public string USER_ID 
        {
            get
            {
                return _USER_ID;
            }
            set
            {
                _USER_ID = value;
            }
        }

        private string _USER_NAME = string.Empty;
        public string USER_NAME 
        {
            get
            {
                return _USER_NAME;
            }
            set
            {
                _USER_NAME = value;
            }
        }

    }

    public partial class TransferUserProfile : System.Web.UI.Page
    {
        
        
        

        /// <summary>
        /// Nothing runs on load, so the page renders only its markup controls.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        
    }
}
