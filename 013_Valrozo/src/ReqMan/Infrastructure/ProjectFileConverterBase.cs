/*
 * Base class for converters that take a project file from one format version to the next. Convert
 * reserves a temporary output path, then hands the input path and that path to the subclass's
 * InternalConvert. Subclasses supply the version numbers and can use the static helpers to copy
 * XML attributes and elements or move documents between zip package stores. The output path of the
 * latest call is kept in a field.
 */
namespace Valrozo.ReqMan.Infrastructure
{
	using System;
	using System.IO;
	using System.Diagnostics.Contracts;
	using System.Xml.Linq;
	using Valrozo.Serialization.Xml;

	// =============

	public abstract class ProjectFileConverterBase : IProjectFileConverter
	{
		// ---------

		private string outputPath;

		// ---------

		protected ProjectFileConverterBase()
		{}

		// ---------

		#region IProjectFileConverter implementation

		public int InputVersion
		{ get { return this.GetInputVersion(); } }

		/// <summary>
		/// Both version properties call the abstract getters on every read; both shown subclasses
		/// return constants.
		/// </summary>
		public int OutputVersion
		{ get { return this.GetOutputVersion(); } }

		/// <summary>
		/// A result of false with a null path means no temporary file could be prepared and the
		/// user has already seen an error. Otherwise the result is whatever InternalConvert
		/// returns.
		/// </summary>
		public ProjectFileConverterResult Convert(string fileName,
			IMessageBoxService messageBoxService)
		{
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(fileName));
			Contract.Requires<ArgumentNullException>(messageBoxService != null);

			// The path is stored in the field before InternalConvert runs, and the same path is
			// also passed to it as an argument.
			this.outputPath = GetConversionFilePath(fileName, messageBoxService);
			if (String.IsNullOrEmpty(outputPath))
				return new ProjectFileConverterResult(false, null);
			return this.InternalConvert(fileName, outputPath);
		}
		#endregion
		
		// ---------

		protected abstract int GetInputVersion();
		
		protected abstract int GetOutputVersion();
		
		/// <summary>
		/// Implementations receive an output path where no file exists yet and return the result
		/// that Convert reports.
		/// </summary>
		protected abstract ProjectFileConverterResult InternalConvert(string inputPath, string outputPath);

		// ---------

		protected static XAttribute CopyAttribute(XElement source, string attributeName, string newName = null)
		{
			Contract.Requires(!String.IsNullOrEmpty(attributeName));

			// A null source or a missing attribute gives null, which XElement constructors ignore,
			// so callers can pass the result straight into new content.
			if (source == null)
				return null;
			var attribute = source.Attribute(attributeName);
			if (attribute == null)
				return null;
			// Without a new name the attribute is cloned whole. With one, only the value is kept
			// and the old namespace is reused, so renaming a:x to y gives a:y.
			if (String.IsNullOrEmpty(newName))
				return new XAttribute(attribute);
			else
				return new XAttribute(XName.Get(newName, attribute.Name.NamespaceName), attribute.Value);
		}

		// ---------

		protected static XElement CopyChildElement(XElement source, string childName, string newChildName = null)
		{
			Contract.Requires(!String.IsNullOrEmpty(childName));

			if (source == null)
				return null;
			// This takes the first child with that name; when there is none, CopyElement receives
			// null and returns null.
			return CopyElement(source.Element(childName), newChildName);
		}

		// ---------

		protected static XElement CopyElement(XElement source, string newName = null)
		{
			if (source == null)
				return null;
			// The XElement copy constructor deep-copies attributes and descendants, so edits to
			// the copy leave the source tree unchanged.
			var element = new XElement(source);
			// Renaming keeps the element's namespace, as CopyAttribute does.
			if (!String.IsNullOrEmpty(newName))
				element.Name = XName.Get(newName, element.Name.NamespaceName);
			return element;
		}

		// ---------

		protected static void Transfer(ZipPackageDataStore inputStore, string inputResourceName, 
			ZipPackageDataStore outputStore, string outputResourceName, 
			Func<XDocument, XDocument> convert)
		{
			Contract.Requires(inputStore != null);
			Contract.Requires(!String.IsNullOrEmpty(inputResourceName));
			Contract.Requires(outputStore != null);
			Contract.Requires(!String.IsNullOrEmpty(outputResourceName));
			Contract.Requires(convert != null);

			// The document is loaded from the input store and the converted one is saved under
			// outputResourceName, which may differ from the input name.
			XDocument inputDocument = inputStore.LoadDocument(inputResourceName);
			XDocument outputDocument = convert(inputDocument);
			// A step that has nothing to write (a missing old part) returns null and is skipped.
			if (outputDocument != null)
				outputStore.SaveDocument(outputDocument, outputResourceName);
		}

		// ---------

		protected static void Transfer(ZipPackageDataStore inputStore, string inputResourceName, 
			ZipPackageDataStore outputStore, 
			Action<XDocument, ZipPackageDataStore> convert)
		{
			Contract.Requires(inputStore != null);
			Contract.Requires(!String.IsNullOrEmpty(inputResourceName));
			Contract.Requires(outputStore != null);
			Contract.Requires(convert != null);

			XDocument inputDocument = inputStore.LoadDocument(inputResourceName);
			// This overload leaves saving to the callback, which may write any number of
			// documents, under any names, to the output store.
			convert(inputDocument, outputStore);
		}

		// ---------

		private static string GetConversionFilePath(string projectFilePath, IMessageBoxService messageBoxService)
		{
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(projectFilePath));
			Contract.Requires<ArgumentNullException>(messageBoxService != null);

			string fileName;
			try
			{
				// GetTempFileName creates an empty file to reserve a unique name. It is deleted
				// here because the converters copy the input to this path with File.Copy, which
				// throws when the target already exists.
				fileName = Path.GetTempFileName();
				if (File.Exists(fileName))
					File.Delete(fileName);
			}
			catch
			{
				// Any failure is reported once to the user and turned into a null path, which
				// Convert treats as cancellation.
				messageBoxService.ShowError("Cannot create a temporary conversion file. Conversion is cancelled.");
				fileName = null;
			}
			return fileName;
		}
	}
}
