namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	using Valrozo.ReqMan.Model;
	using Valrozo.Serialization.Xml;

	/// <summary>
	/// Represents a serializer which serializes the <see cref="BuildVersion"/> class.
	/// </summary>
	public sealed class BuildVersionSerializer : ValueObjectSerializerBase<BuildVersion>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BuildVersionSerializer"/> class.
		/// </summary>
		/// <param name="context">The data context. Must not be null.</param>
		public BuildVersionSerializer(IDataLayer context)
			: base(context)
		{ }

		/// <summary>
		/// Registers all object properties.
		/// </summary>
		protected override void RegisterProperties()
		{
			// The four version parts are written as attributes, so a BuildVersion takes up a
			// single element with no children.
			Properties.AddAttribute(x => x.Major);
			Properties.AddAttribute(x => x.Minor);
			Properties.AddAttribute(x => x.Revision);
			Properties.AddAttribute(x => x.Build);
		}
	}
}
