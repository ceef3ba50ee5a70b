/*
 * Holds one requirement's check level and verdict. It is mapped as a value object under the
 * resource name Assessment, as a root collection, with RequirementId as an attribute.
 */
using System;
using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	public class RequirementData
	{
		public SectionCheckLevel Level { get; set; }
		public string RequirementId { get; set; }
		public VerdictData Verdict { get; set; }
	}

	public sealed class RequirementDataSerializer : ValueObjectSerializerBase<RequirementData>
	{
		public RequirementDataSerializer(IDataLayer context)
			: base(context)
		{ }

		public override Boolean IsRootCollection
		{
			get { return true; }
		}

		public override String GetResourceName()
		{
			return "Assessment";
		}

		protected override void RegisterProperties()
		{
			Properties.AddAttribute(x => x.RequirementId);
			Properties.AddElement(x => x.Level);
			// Verdict holds a VerdictData object, whose fields VerdictDataSerializer registers.
			Properties.AddElement(x => x.Verdict);
		}
	}
}
