/*
 * Carries the old and new values of an editor value change, both set once at construction and
 * read-only afterwards.
 */
using System;

namespace Infragistics.Web.UI.EditorControls
{
	// CLASS: TextEditorValueChangedEventArgs
	public class TextEditorValueChangedEventArgs : EventArgs
	{
		private object _newValue;
		private object _oldValue;

		/// <summary>
		/// The new value comes first here, then the old one.
		/// </summary>
		internal TextEditorValueChangedEventArgs(object newValue, object oldValue)
		{
			this._newValue = newValue;
			this._oldValue = oldValue;
		}

		public object OldValue
		{
			get { return this._oldValue; }
		}

		public object NewValue
		{
			get { return this._newValue; }
		}
	}
}
