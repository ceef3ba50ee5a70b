/*
 * Holds a verdict's value and description text and registers both as XML elements, Value first.
 */
using System;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	public class VerdictData
	{
		public String Description { get; set; }
		public String Value { get; set; }
	}

	public sealed class VerdictDataSerializer : ValueObjectSerializerBase<VerdictData>
	{
		public VerdictDataSerializer(IDataLayer context)
			: base(context)
		{ }

		protected override void RegisterProperties()
		{
			Properties.AddElement(x => x.Value);
			Properties.AddElement(x => x.Description);
		}
	}
}
