using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Actions.Model
{
	/// <summary>
	/// An action to be taken for a requirement: what is to be done, by whom, how urgently, and
	/// whether it is done. Setters raise change notices only when the value really changes.
	/// </summary>
	public class ActionItem : ModelBase
	{
		public const string CompletedPropertyName = "Completed";
		public const string DescriptionPropertyName = "Description";
		public const string PriorityPropertyName = "Priority";
		public const string ResponsiblePersonPropertyName = "ResponsiblePerson";

		private bool completed;
		private string description;
		private Priority priority;
		private Person responsiblePerson;

		public bool Completed
		{
			get { return this.completed; }
			set
			{
				if (value == this.completed)
					return;

				this.completed = value;

				NotifyPropertyChanged(CompletedPropertyName);
			}
		}

		public string Description
		{
			get { return this.description; }
			set
			{
				if (value == this.description)
					return;

				this.description = value;

				NotifyPropertyChanged(DescriptionPropertyName);
			}
		}

		public Priority Priority
		{
			get { return this.priority; }
			set
			{
				if (value == this.priority)
					return;

				this.priority = value;

				NotifyPropertyChanged(PriorityPropertyName);
			}
		}

		/// <summary>
		/// The requirement the action belongs to; null for an action made outside a requirement.
		/// </summary>
		public string RequirementId { get; set; }

		/// <summary>
		/// The number under which the requirement is shown, taken when the action is made.
		/// </summary>
		public string RequirementNumber { get; set; }

		public Person ResponsiblePerson
		{
			get { return this.responsiblePerson; }
			set
			{
				if (value == this.responsiblePerson)
					return;

				this.responsiblePerson = value;

				NotifyPropertyChanged(ResponsiblePersonPropertyName);
			}
		}
	}
}
