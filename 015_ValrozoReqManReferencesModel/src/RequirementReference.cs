/*
 * Holds the id of a requirement that a reference item links to; Clone copies that id.
 */
namespace Valrozo.ReqMan.References.Model
{
	public class RequirementReference
	{
		public string RefId
		{
			get;
			set;
		}

		public RequirementReference Clone()
		{
			var copy = new RequirementReference();
			copy.RefId = this.RefId;
			return copy;
		}
	}
}
