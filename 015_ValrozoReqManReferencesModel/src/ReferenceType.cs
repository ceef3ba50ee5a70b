/*
 * A named category for reference items whose Name setter notifies listeners only when the value
 * actually changes.
 */
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.References.Model
{
	public class ReferenceType : ModelBase
	{
		private string name;

		public const string NamePropertyName = "Name";

		public string Name
		{
			get { return this.name; }
			set
			{
				if (value == this.name)
					return;

				this.name = value;

				NotifyPropertyChanged(NamePropertyName);
			}
		}
	}
}
