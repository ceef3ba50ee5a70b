namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	using Valrozo.ReqMan.Model;
	using Valrozo.Serialization.Xml;

	/// <summary>
	/// Represents a serializer which serializes the <see cref="LibraryInformation"/> class.
	/// </summary>
	public sealed class LibraryInformationSerializer : ValueObjectSerializerBase<LibraryInformation>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LibraryInformationSerializer"/> class.
		/// </summary>
		/// <param name="context">The data context. Must not be null.</param>
		public LibraryInformationSerializer(IDataLayer context)
			: base(context)
		{ }

		/// <summary>
		/// Gets the resource name.
		/// </summary>
		public override string GetResourceName()
		{
			return "Libraries";
		}

		/// <summary>
		/// Gets a value indicating whether this instance has a root collection.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance has a root collection; otherwise, <c>false</c>.
		/// </value>
		public override bool IsRootCollection
		{
			// Library entries form a root collection under "Libraries", and because this is not a
			// singleton, several entries may exist.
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
			get { return false; }
		}

		/// <summary>
		/// Registers all object properties.
		/// </summary>
		protected override void RegisterProperties()
		{
			// Id and Version are the first and second constructor arguments, while Description is
			// written as a child element.
			Properties.AddAttribute(x => x.Id, constructorParameterIndex: 0);
			Properties.AddAttribute(x => x.Version, constructorParameterIndex: 1);
			Properties.AddElement(x => x.Description);
		}
	}
}
