using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.EditorControls
{
    // CLASS: MultiLine
    public class MultiLine : ObjectBase
    {
        #region Private Const Members

        /// <summary>
        /// Single-letter keys in the base view-state store; changing one breaks restoring values
        /// saved under the old key.
        /// </summary>
        private const string ColumnsID = "A";
		private const string RowsID = "B";
        private const string WrapID = "C";
        private const string OverflowID = "D";

        #endregion // Private Const Members

        internal MultiLine(bool trackViewState)
            : base(trackViewState)
        {
        }

        /// <summary>
        /// Sets the visibility of the scrollbars when the text lenght exceeds the size of the text area.
        /// </summary>
        [LocalizedDescription("LD_TextEditor_MultiLine_Overflow")]
        [NotifyParentProperty(true)]
        [DefaultValue(ContentOverflow.Auto)]
        public ContentOverflow Overflow
        {
            // The enum is stored as an int, and the Auto fallback must match DefaultValue and the
            // check in IsEmpty.
            get { return (ContentOverflow)this.GetValue(OverflowID, (int)ContentOverflow.Auto); }
            set { this.SetValue(OverflowID, (object)(int)value); }
        }

		/// <summary>
		/// Sets the number of visible text lines.
		/// </summary>
		[LocalizedDescription("LD_TextEditor_MultiLine_Rows")]
        [NotifyParentProperty(true)]
		[DefaultValue(2)]
		public int Rows
		{
			// The fallback 2 has to agree with DefaultValue(2) and with the comparison in IsEmpty.
			get { return this.GetValue(RowsID, 2); }
			set { this.SetValue(RowsID, value); }
		}

		/// <summary>
		/// Sets the maximum number of characters per line when wrapping.
		/// </summary>
		[LocalizedDescription("LD_TextEditor_MultiLine_Columns")]
        [NotifyParentProperty(true)]
		[DefaultValue(20)]
		public int Columns
		{
			// The fallback 20 has to agree with DefaultValue(20) and with IsEmpty.
			get { return this.GetValue(ColumnsID, 20); }
			set { this.SetValue(ColumnsID, value); }
		}

		/// <summary>
		/// Specifies whether to word wrap the contents of the multiline instance.
		/// </summary>
		[LocalizedDescription("LD_TextEditor_MultiLine_Wrap")]
        [NotifyParentProperty(true)]
		[DefaultValue(true)]
		public bool Wrap
		{
			get { return this.GetValue(WrapID, true); }
			set { this.SetValue(WrapID, value); }
		}


		#region Overridden

		/// <summary>
		/// Returns an empty string or the localized string defined in the resources to indicate that the class has data.
		/// </summary>
		/// <returns>"(Has Data)" in English and an empty string if the object is not modified</returns>
		public override string ToString()
		{
			if (this.IsEmpty)
				return string.Empty;

			// No fallback literal is used here, unlike SliderTrackCssClasses, so the result
			// depends on the resource alone.
			return SR.GetString("LD_HasData");
		}

		#endregion

        #region Overriden
        /// <summary>
		/// Gets a value that determines whether the instance of the MultiLine is empty.
        /// </summary>
        public override bool IsEmpty
        {
            get
            {
                // Empty means every property still equals its default; changing any default
                // requires updating the getter fallback, DefaultValue and this comparison
                // together.
                if (false == this.IsDataPossible)
                    return true;
                
                // If nothing is modefied return true
                return this.Wrap && this.Columns == 20 && 
						this.Rows == 2 && this.Overflow == ContentOverflow.Auto;
            }
        }
        #endregion
    }
}
