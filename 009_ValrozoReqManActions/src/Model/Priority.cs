using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Actions.Model
{
	/// <summary>
	/// A priority an action can be given: lists order priorities by Value. Setters raise change
	/// notices only when the value really changes.
	/// </summary>
	public class Priority : ModelBase
	{
		public const string DescriptionPropertyName = "Description";
		public const string ValuePropertyName = "Value";

		private string description;
		private int value;

		public string Description
		{
			get { return this.description; }
			set
			{
				if (value == this.description)
					return;

				this.description = value;

				NotifyPropertyChanged(DescriptionPropertyName);
				NotifyPropertyChanged("Title");
			}
		}

		/// <summary>
		/// The text that names the priority in lists and reports: its description.
		/// </summary>
		public string Title
		{
			get { return this.description; }
		}

		public int Value
		{
			get { return this.value; }
			set
			{
				if (value == this.value)
					return;

				this.value = value;

				NotifyPropertyChanged(ValuePropertyName);
			}
		}
	}
}
