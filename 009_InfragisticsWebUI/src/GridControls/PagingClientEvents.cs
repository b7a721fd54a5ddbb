using System;
using System.ComponentModel;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Client side event handlers specific to the paging behavior.
    /// </summary>
    public class PagingClientEvents : BehaviorClientEventsBase
    {
        #region Member Variables

        /// <summary>
        /// Index 3 is the slot AddNames gives to the first local name, "PageIndexChanging", so the
        /// base class's own event names take slots 0 to 2 and this value must track that layout.
        /// </summary>
        private const int PageIndexChangingID = 3;
        /// <summary>
        /// Slot 4 matches "PageIndexChanged", the second entry in _namesLocal; reordering that
        /// array without changing these IDs would bind a handler to the wrong client event.
        /// </summary>
        private const int PageIndexChangedID = 4;

        #endregion Member Variables

        #region Properties

        #region Protected

        /// <summary>
        /// Decides per client event whether a handler triggers a postback; slots this class doesn't
        /// own fall through to the base rules.
        /// </summary>
        protected override AutoPostBackFlag PostBackAction( int indexOfClientEventName )
        {
            // A page change needs fresh rows from the server, so "changing" always posts back:
            // asynchronously when the grid uses AJAX, otherwise with a full postback.
            if ( indexOfClientEventName == PageIndexChangingID )
            {
                return this.Paging.Grid.EnableAjax ? AutoPostBackFlag.Async : AutoPostBackFlag.On;                
            }
            else if ( indexOfClientEventName == PageIndexChangedID )
            {
                // The "changed" event fires once the new page is already shown, so it never posts
                // back.
                return AutoPostBackFlag.Off;
            }

            return base.PostBackAction( indexOfClientEventName );
        }

        #endregion Protected

        #region Private

        private Paging _paging;
        /// <summary>
        /// Local names are 2 and the base owns 3 slots, giving the total of 5 in
        /// NumberOfProperties; these counts must be kept in step if names are added.
        /// </summary>
        private const int NumberOfPropertiesLocal = 2;
        protected const int NumberOfProperties = 5;
        /// <summary>
        /// The order here fixes the slot IDs declared above.
        /// </summary>
        private string[] _namesLocal = new string[] {
            "PageIndexChanging",
            "PageIndexChanged"
        };


        #endregion Private

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Constructor for the PagingClientEvents class.
        /// </summary>
        /// <param name="owner">The grid that owns this client event object.</param>
        /// <param name="pager">The Paging object that owns the ClientEvent</param>
        /// <param name="trackViewState">Whether to track view state for these objects or not.</param>
        public PagingClientEvents( WebDataGrid owner, Paging pager, bool trackViewState )
            : base( owner, trackViewState )
        {
            // The names must be registered before any GetProperty or SetProperty call so IDs 3 and
            // 4 resolve to real slots.
            AddNames( _namesLocal );
            _paging = pager;
        }

        #endregion Constructors

        #region Public

        #region Properties

        /// <summary>
        /// Returns the parent pager object.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public Paging Paging
        {
            get
            {
                return _paging;
            }
        }

        /// <summary>
        ///  A client-side script function that will be invoked immediately before the WebDataGrid performs paging. Event handler recevies two arguments:
        ///  1. sender – reference to the WebDataGrid
        ///  2. eventArgs – reference to PagerEventArgs which exposes property nextPageIndes that represents the index of
        ///  the page which the grid is about to display. This event can be cancelled on the client by setting eventArgs.cancel to true. 
        /// </summary>
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( System.Drawing.Design.UITypeEditor ) )]
        [ClientSideEventArguments( new string[] { "sender", "Infragistics.Web.UI.WebDataGrid", "eventArgs", "Infragistics.Web.UI.PagerEventArgs" } )]
        [LocalizedDescription( "LD_WDG_PCE_PageIndexChanging" )]
        [NotifyParentProperty( true )]
        [Framework.SwitchToDesignView(true)]
        [DefaultValue( "" )]
        public string PageIndexChanging
        {
            get
            {
                return GetProperty( PageIndexChangingID );
            }
            set
            {

                SetProperty( PageIndexChangingID, value );
            }
        }

        /// <summary>
        /// A client-side script function that will be invoked after the WebDataGrid performs paging. Event handler receives one argument - 
        /// reference to the 'WebDataGrid'.
        /// </summary>
        [Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( System.Drawing.Design.UITypeEditor ) )]
        [ClientSideEventArguments( new string[] { "sender", "Infragistics.Web.UI.WebDataGrid" } )]
        [ LocalizedDescription( "LD_WDG_PCE_PageIndexChanged" )]
        [NotifyParentProperty(true)]
        [Framework.SwitchToDesignView(true)]
        [DefaultValue("")]
        public string PageIndexChanged
        {
            get
            {
                return GetProperty( PageIndexChangedID );
            }
            set
            {

                SetProperty( PageIndexChangedID, value );
            }
        }
        #endregion Properties

        #endregion Public
    }
}
