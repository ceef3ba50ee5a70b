namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	using Valrozo.ReqMan.Model;
	using Valrozo.Serialization.Xml;

	/// <summary>
	/// Represents a serializer which serializes the <see cref="ApplicationInformation"/> class.
	/// </summary>
	public sealed class ApplicationInformationSerializer : ValueObjectSerializerBase<ApplicationInformation>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationInformationSerializer"/> class.
		/// </summary>
		/// <param name="context">The data context. Must not be null.</param>
		public ApplicationInformationSerializer(IDataLayer context)
			: base(context)
		{ }

		/// <summary>
		/// Gets a value indicating whether this instance has a root collection.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance has a root collection; otherwise, <c>false</c>.
		/// </value>
		public override bool IsRootCollection
		{
			get { return true; }
		}

		/// <summary>
		/// Determines whether this instance is a singleton.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance is a singleton; otherwise, <c>false</c>.
		/// </returns>
		public override bool IsSingleton
		{
			// Application information is a singleton root collection, so only one record is
			// expected.
			get { return true; }
		}

		/// <summary>
		/// Registers all object properties.
		/// </summary>
		protected override void RegisterProperties()
		{
			// ApplicationId and ProjectFileVersionNumber are the first and second constructor
			// arguments.
			Properties.AddAttribute(x => x.ApplicationId, constructorParameterIndex: 0);
			Properties.AddAttribute(x => x.ProjectFileVersionNumber, constructorParameterIndex: 1);
			Properties.AddElement(x => x.ApplicationName);
			Properties.AddElement(x => x.ApplicationBuild);
		}
	}
}
