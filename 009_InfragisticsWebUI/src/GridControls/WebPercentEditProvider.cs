using System;
using System.ComponentModel;
using Infragistics.Web.UI.Framework;

using _SRGC = Infragistics.Web.UI.Framework.SR;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// WebPercentEdit editor provider class.
    /// </summary>
    [Obsolete("This class is obsolete. Use the PercentEditorProvider instead.", false)]
    public class WebPercentEditProvider : WebNumericEditProvider
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WebPercentEditProvider"/> class.
        /// </summary>
        public WebPercentEditProvider()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebPercentEditProvider"/> class.
        /// </summary>        
        public WebPercentEditProvider(string id)
            : base(id)
        { }

        #endregion //Constructor
              
        #region Public

        #region Public Overrides
        #endregion //Public Overrides
        #region Non-Public Overrides
        #endregion //Non_Public Overrides

        #region Properties

        #region Non- Browsable
        #endregion //Non- Browsable

        #region Base Overrides

        /// <summary>
        /// Gets the name (prog id) of the editor class.
        /// </summary>                 
        /// <remarks>
        /// Class returns the editor program id this instance is associated with.     
        /// </remarks>
        public override string Name
        {
            get { return "WebPercentEdit"; }
        }
        #endregion //Base Overrides

         #endregion //Properties
             
        #endregion //Public

        #region Non-Public

        #region Non- Overrides

        #endregion //Non- Overrides

        #region Non-Browsable        

        #endregion //Non-Browsable

        #region Non-Browsable Windows Forms Properties

        #endregion //Non-Browsable Windows Forms Properties

        #endregion //Non-Public
    }

}
