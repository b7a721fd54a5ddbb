using System;

namespace Infragistics.Web.UI.EditorControls
{
    // CLASS: InvalidNumberEventArgs
    public class InvalidNumberEventArgs : EventArgs
    {
        #region Private Members
        private InvalidValueType type;
        private string text;
        /// <summary>
        /// The NaN initializer is always replaced by the constructor argument, so a caller passing
        /// NaN signals that no suggested value exists.
        /// </summary>
        private double value = double.NaN;
        #endregion // Private Members

        internal InvalidNumberEventArgs(string text, InvalidValueType type, double value)
        {
            this.text = text;
            this.type = type;
            this.value = value;
        }

        /// <summary>
        /// The text within the textfield that caused the invalid value exception.
        /// </summary>
        public string Text
        {
            get { return this.text; }
        }

        /// <summary>
        /// The suggested <b>Double</b> that can be used as a replacement for the value inside of the textfield.
        /// </summary>
        public double SuggestedValue
        {
            get
            {
                return this.value;
            }
        }

        /// <summary>
        /// The type of the invalid value that triggered the event.
        /// </summary>
        public InvalidValueType Type
        {
            get
            {
                return this.type;
            }
        }
    }
}
