/*
 * Holds the navigation bar's client-side event handlers as strings, one per event, each kept in a
 * view-state bag under a key equal to the property's name. Every property reads and writes through
 * the ViewState accessor. That accessor either returns the bag supplied by the owning WebNavBar
 * through GetVS or, for an instance built without a parent, lazily creates a private StateBag. The
 * IStateManager members load into whichever bag ViewState gives, but save, mark dirty and track
 * only the private bag, so an owned instance's SaveViewState returns null. TrackViewState may run
 * before or after the private bag exists, because the tracking flag is applied when the bag is
 * created.
 */
using Infragistics.WebUI.Design;

using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using Infragistics.Shared;
using Infragistics.WebUI.Shared;


namespace Infragistics.WebUI.WebNavBar
{

	// This class contains the client-side events of the control
    /// <summary>
    /// web navbar client side events
    /// </summary>
	public class ClientSideEvents : IStateManager
	{
	    /// <summary>
	    /// Assembly-qualified type name passed as a string to every Editor attribute below, so the
	    /// design-time editor type is resolved by name rather than referenced at compile time.
	    /// </summary>
	    private const string ClientSideEventEditor = "Infragistics.WebUI.Design.ClientSideEventEditor, Fensarix.WebUI.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";
		/// <summary>
		/// Owning control. When it is non-null, the ViewState accessor hands out the bag from its
		/// GetVS instead of creating one here, so this object keeps no event strings of its own.
		/// </summary>
		internal WebNavBar  parent;
        /// <summary>
        /// Backs IsTrackingViewState. TrackViewState sets it, and the ViewState getter consults it
        /// when creating the private bag, so a bag made after tracking began still records later
        /// changes as dirty.
        /// </summary>
        private bool isTrackingViewState;

        /// <summary>
        /// Initializes a new instance of the <see cref="Infragistics.WebUI.WebNavBar.ClientSideEvents"/> class.
        /// </summary>
        public ClientSideEvents()
        {
        }

		/// <summary>
		/// Instances built through this constructor store every event string in the bag the
		/// parent's GetVS returns.
		/// </summary>
		internal ClientSideEvents( WebNavBar parent)
		{
			this.parent = parent;
		}

		/// <summary>
		/// Private bag for parentless instances only. It stays null until the first ViewState read,
		/// and becomes null again after Reset. The save, dirty-marking and tracking members act on
		/// this field directly, so they do nothing while it is null.
		/// </summary>
		private StateBag _viewState;

		//
		// ClientSideEvent: Click
		//
        /// <summary>
        /// gets or sets the click event
        /// </summary>
        [DefaultValue("")]
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_Click")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        public String Click
        {
            get
            {
                // Reading through ViewState may create the private bag as a side effect. A key
                // that was never set yields null. A non-string stored under the same key would
                // make the cast throw InvalidCastException.
                Object e = this.ViewState["Click"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                // Under StateBag's rules, assigning while tracking marks the key dirty so it is
                // written on save. Assigning null before tracking removes the key, so a later read
                // returns null again.
                this.ViewState["Click"] = value;
            }
        }

        //
        // ClientSideEvent: Initialize
        //
        /// <summary>
        /// gets or sets the initialize event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_Initialize")]
        [ClientSideEventArguments("oNavBar, oEvent")]
        [DefaultValue("")]
        public String Initialize
        {
            get
            {
                // As with Click, getter and setter reach the item only by this key string, so both
                // must spell it the same way.
                Object e = this.ViewState["Initialize"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["Initialize"] = value;
            }
        }

        //
        // ClientSideEvent: MouseOver
        //
        /// <summary>
        /// gets or sets the mouse over event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_MouseOver")]
        [ClientSideEventArguments("oNavBar, oItem, oEvent")]
        [DefaultValue("")]
        public String MouseOver
        {
            get
            {
                Object e = this.ViewState["MouseOver"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["MouseOver"] = value;
            }
        }

        //
        // ClientSideEvent: MouseOut
        //
        /// <summary>
        /// gets or sets the mouse out event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_MouseOut")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String MouseOut
        {
            get
            {
                Object e = this.ViewState["MouseOut"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["MouseOut"] = value;
            }
        }

        /// <summary>
        /// gets or sets the before move to start event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_BeforeMoveToStart")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String BeforeMoveToStart
        {
            get
            {
                // All event keys live in one bag, and for an owned instance that is the bag GetVS
                // returns, so each key must not collide with any other key kept there.
                Object e = this.ViewState["BeforeMoveToStart"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["BeforeMoveToStart"] = value;
            }
        }

        /// <summary>
        /// gets or sets the after move to start event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_AfterMoveToStart")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String AfterMoveToStart
        {
            get
            {
                Object e = this.ViewState["AfterMoveToStart"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["AfterMoveToStart"] = value;
            }
        }

        /// <summary>
        /// gets or sets the before move backward event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_BeforeMoveBackward")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String BeforeMoveBackward
        {
            get
            {
                Object e = this.ViewState["BeforeMoveBackward"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["BeforeMoveBackward"] = value;
            }
        }

        /// <summary>
        /// gets or sets the after move backward event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_AfterMoveBackward")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String AfterMoveBackward
        {
            get
            {
                Object e = this.ViewState["AfterMoveBackward"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["AfterMoveBackward"] = value;
            }
        }
        /// <summary>
        /// gets or sets the before move prev event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_BeforeMovePrev")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String BeforeMovePrev
        {
            get
            {
                Object e = this.ViewState["BeforeMovePrev"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["BeforeMovePrev"] = value;
            }
        }

        /// <summary>
        /// gets or sets the after move prev events
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_AfterMovePrev")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String AfterMovePrev
        {
            get
            {
                Object e = this.ViewState["AfterMovePrev"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["AfterMovePrev"] = value;
            }
        }

        /// <summary>
        /// gets or sets the before move next event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_BeforeMoveNext")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String BeforeMoveNext
        {
            get
            {
                Object e = this.ViewState["BeforeMoveNext"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["BeforeMoveNext"] = value;
            }
        }
        /// <summary>
        /// gets or sets the after move next event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_AfterMoveNext")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String AfterMoveNext
        {
            get
            {
                Object e = this.ViewState["AfterMoveNext"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["AfterMoveNext"] = value;
            }
        }

        /// <summary>
        /// gets or sets the before move forward event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_BeforeMoveForward")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String BeforeMoveForward
        {
            get
            {
                Object e = this.ViewState["BeforeMoveForward"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["BeforeMoveForward"] = value;
            }
        }

        /// <summary>
        /// gets or sets the after move forward event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_AfterMoveForward")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String AfterMoveForward
        {
            get
            {
                Object e = this.ViewState["AfterMoveForward"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["AfterMoveForward"] = value;
            }
        }
        /// <summary>
        /// gets or sets the before move to end event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_BeforeMoveToEnd")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String BeforeMoveToEnd
        {
            get
            {
                Object e = this.ViewState["BeforeMoveToEnd"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["BeforeMoveToEnd"] = value;
            }
        }

        /// <summary>
        /// gets or sets the after move to end event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_AfterMoveToEnd")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String AfterMoveToEnd
        {
            get
            {
                Object e = this.ViewState["AfterMoveToEnd"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["AfterMoveToEnd"] = value;
            }
        }

        /// <summary>
        /// gets or sets the before insert row event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_BeforeInsertRow")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String BeforeInsertRow
        {
            get
            {
                // Before and After events are independent keys; setting one never sets or clears
                // the other.
                Object e = this.ViewState["BeforeInsertRow"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["BeforeInsertRow"] = value;
            }
        }

        /// <summary>
        /// gets or sets the after insert row event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_AfterInsertRow")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String AfterInsertRow
        {
            get
            {
                Object e = this.ViewState["AfterInsertRow"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["AfterInsertRow"] = value;
            }
        }
        /// <summary>
        /// gets or sets the before delete row event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_BeforeDeleteRow")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String BeforeDeleteRow
        {
            get
            {
                Object e = this.ViewState["BeforeDeleteRow"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["BeforeDeleteRow"] = value;
            }
        }

        /// <summary>
        /// gets or sets the after delete row event
        /// </summary>
        [Editor(ClientSideEvents.ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_ClientSideEvents_P_AfterDeleteRow")]
        [ClientSideEventArguments("oNavBar, oButton, oEvent")]
        [DefaultValue("")]
        public String AfterDeleteRow
        {
            get
            {
                // CopyFrom below leaves this key and the other Before/After keys unchanged on the
                // target.
                Object e = this.ViewState["AfterDeleteRow"];
                return (e == null) ? null : (String)e;
            }

            set 
            { 
                this.ViewState["AfterDeleteRow"] = value;
            }
        }

		//
		// Return an empty string for the Property Grid display
		//
		/// <summary>
		/// Return an empty string 
		/// </summary>
		/// <returns>Empty string</returns>
        public override String ToString () 
		{ 
			// The empty text replaces the type name that object's ToString would otherwise show.
			return "";
		}

        /// <summary>
        /// clears the view state
        /// </summary>
        public void Reset()
        {
			// Dropping the reference discards all event strings of a parentless instance. The next
			// read builds a fresh empty bag, which starts tracking immediately if tracking had
			// already begun. For an owned instance this field is already null, so the values in
			// the parent's bag remain.
			_viewState = null;
        }

        /// <summary>
        /// Copies the properties
        /// </summary>
        /// <param name="passin"></param>
        /// <returns></returns>
        public ClientSideEvents CopyFrom(ClientSideEvents passin)
        {
            // A copy from itself is skipped by the reference check. A null argument is not checked
            // and throws NullReferenceException on the first read.
            if (passin == this)
                return this;

            // Only Click, Initialize, MouseOver and MouseOut are copied; every other event string
            // on this instance keeps its current value. Each assignment goes through the setter,
            // so on a tracked bag the copied keys become dirty.
            Click = passin.Click;
            Initialize = passin.Initialize;
            MouseOver = passin.MouseOver;
            MouseOut = passin.MouseOut;
    		// Returns this, so the call can be chained or used as an expression.
    		return this;
        }

        /// <summary>
        /// Gets or sets the is tracking view state
        /// </summary>
        protected bool IsTrackingViewState
        {
            get
            {
                return this.isTrackingViewState;
            }
            // Within this class only TrackViewState sets it. Changing it affects only a bag
            // created afterwards; an existing bag keeps its own tracking state.
            set
            {
                this.isTrackingViewState = value;
            }
        }

        /// <summary>
        /// Returns view state
        /// </summary>
        [Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        protected StateBag ViewState
		{
            get
			{
				// The bag is created lazily, so an instance whose events are never read or written
				// carries no state.
				if ( _viewState == null )
				{
					// With a parent, that parent's bag is fetched on every read and never cached,
					// so _viewState stays null for owned instances.
					if ( parent == null )
					{
						// Passing false to StateBag makes key lookup case-sensitive, so "Click"
						// and "click" would be different items.
						this._viewState = new StateBag( false );

						// Catches up with a TrackViewState call made before the bag existed.
						// Without this, values set afterwards would not be marked dirty and
						// SaveViewState would leave them out.
						if ( IsTrackingViewState )
						{
							( (IStateManager)_viewState ).TrackViewState();
						}
					}
					else
						return parent.GetVS();
				}

				return _viewState;
			}
		}

		internal void SetDirty()
		{
			// Only the private bag is touched; when there is no bag, including on any owned
			// instance, nothing is marked.
			if ( _viewState != null )
			{
				System.Collections.ICollection itemCollection = this._viewState.Keys;
				// Marking every present key dirty makes the next SaveViewState include values set
				// before tracking began, which StateBag otherwise omits. Example: Click is set,
				// then TrackViewState runs, then SetDirty runs, and the save now carries Click.
				foreach( string s in itemCollection )
				{
					_viewState.SetItemDirty( s, true );
				}
			}
		}

        /// <summary>
        /// Gets the indication of whether state is tracked
        /// </summary>
		bool IStateManager.IsTrackingViewState
		{
			get
			{
				// Exposes the same flag as the protected property, which TrackViewState sets.
				return this.IsTrackingViewState;
			}
		}

        void IStateManager.LoadViewState( object savedState )
        {
            // A null saved state leaves everything untouched. Otherwise loading goes through
            // ViewState, so a parentless instance creates its bag here and an owned instance loads
            // into the bag from GetVS.
            if ( savedState != null )
            {
                ( (IStateManager)this.ViewState ).LoadViewState( savedState );
            }
        }

        object IStateManager.SaveViewState()
        {
            object viewState = null;

            // Only the private bag is saved. An owned instance, or one that never read or wrote an
            // event, returns null, which LoadViewState then skips.
            if ( _viewState != null )
            {
                // StateBag saves only dirty items, so values set before tracking are absent unless
                // SetDirty ran first.
                viewState = ( (IStateManager)_viewState ).SaveViewState();
                return viewState;
            }
            return null;
        }

        void IStateManager.TrackViewState()
        {
            // The flag is set first so that a bag created later by the ViewState getter also
            // starts tracking. For example, TrackViewState followed by Click = "f()" creates the
            // bag, tracks it and marks Click dirty, so SaveViewState returns it.
            this.IsTrackingViewState = true;

            // A bag that already exists is switched to tracking now, because the getter's creation
            // path will not run for it again.
            if ( _viewState != null )
            {
                ( (IStateManager)_viewState ).TrackViewState();
            }
        }
    }
}
