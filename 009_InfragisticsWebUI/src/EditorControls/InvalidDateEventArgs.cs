using System;

namespace Infragistics.Web.UI.EditorControls
{
	// CLASS: InvalidDateEventArgs
	public class InvalidDateEventArgs : EventArgs
	{
		#region Private Members
		/// <summary>
		/// Expected to hold at least seven entries, ordered year, month, day, hours, minutes,
		/// seconds, milliseconds; a shorter array makes the later getters throw.
		/// </summary>
		private int[] 		fields;
		private InvalidValueType   type;
		/// <summary>
		/// The field initializer is overwritten by the constructor, so MinValue appears only if the
		/// caller passes it.
		/// </summary>
		private DateTime	value = DateTime.MinValue;
		#endregion // Private Members


		internal InvalidDateEventArgs(int[] fields, InvalidValueType type, DateTime value)
		{
			this.fields = fields;
			this.type	= type;
			this.value	= value;
		}

		/// <summary>
		/// The year parsed from the text in the textfield.
		/// </summary>
		public int Year	
		{
			get 
			{ 
				// Index 0 is the year; indexes 1 to 6 follow in the order of the getters below,
				// and no bounds check is done.
				return this.fields[0]; 
			}
		}

		/// <summary>
		/// The month parsed from the text in the textfield.
		/// </summary>
		public int Month	
		{
			get 
			{ 
				return this.fields[1]; 
			}
		}

		/// <summary>
		/// The day parsed from the text in the textfield.
		/// </summary>
		public int Day	
		{
			get 
			{ 
				return this.fields[2]; 
			}
		}

		/// <summary>
		/// The hour parsed from the text in the textfield.
		/// </summary>
		public int Hours	
		{
			get 
			{ 
				return this.fields[3]; 
			}
		}

		/// <summary>
		/// The minutes parsed from the text in the textfield.
		/// </summary>
		public int Minutes
		{
			get 
			{ 
				return this.fields[4]; 
			}
		}

		/// <summary>
		/// The seconds number parsed from the text in the textfield.
		/// </summary>
		public int Seconds	
		{
			get 
			{ 
				return this.fields[5]; 
			}
		}

		/// <summary>
		/// The milliseconds parsed from the text in the textfield.
		/// </summary>
		public int Milliseconds
		{
			get 
			{ 
				return this.fields[6]; 
			}
		}

		/// <summary>
		/// The suggested DateTime that can be used as a replacement for the value inside of the textfield.
		/// </summary>
		public DateTime SuggestedValue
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
