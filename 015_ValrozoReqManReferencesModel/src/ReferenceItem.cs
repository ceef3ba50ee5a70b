/*
 * Models a reference source, either a local file or a URL, with descriptive fields and links to
 * requirements. Each setter backed by a field ignores unchanged values and otherwise raises a
 * change notification by property name through NotifyPropertyChanged. FileNameOrUrl is computed
 * rather than stored, so the setters it depends on announce it too. GetFileNameOrUrl and GetTarget
 * both prefer a local path over a URL.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.IO;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.References.Model
{
	public class ReferenceItem : ModelBase
	{
		/// <summary>
		/// Each constant equals the name of its property and is the exact string raised when that
		/// property changes.
		/// </summary>
		public const string AuthorPropertyName = "Author";
		public const string DescriptionPropertyName = "Description";
		public const string DocumentSectionPropertyName = "DocumentSection";
		public const string FileNameOrUrlPropertyName = "FileNameOrUrl";
		public const string NamePropertyName = "Name";
		public const string OriginalFilePathPropertyName = "OriginalFilePath";
		public const string PublicationNumberPropertyName = "PublicationNumber";
		public const string PublisherPropertyName = "Publisher";
		public const string ReferenceTypePropertyName = "ReferenceType";
		public const string RelativeLocalPathPropertyName = "RelativeLocalPath";
		public const string RequirementsDisplayTextPropertyName = "RequirementsDisplayText";
		public const string URLPropertyName = "URL";
		public const string YearPropertyName = "Year";

		private const string AbsoluteLocalPathPropertyName = "AbsoluteLocalPath";

		private string absoluteLocalPath;
		private string author;
		private string description;
		private string documentSection;
		private string name;
		private string originalFilePath;
		private string publicationNumber;
		private string publisher;
		private ReferenceType referenceType;
		private string relativeLocalPath;
		private string requirementsDisplayText;
		private string url;
		private string year;

		public ReferenceItem()
		{
			// The collection is created here and its setter is private, so RequirementReferences
			// is non-null on every instance built this way; callers change its contents and cannot
			// replace it.
			this.RequirementReferences = new Collection<RequirementReference>();
		}

		public string AbsoluteLocalPath
		{
			get { return this.absoluteLocalPath; }
			set
			{
				// Strings compare by value, so assigning an equal path returns early and raises no
				// notification.
				if (this.absoluteLocalPath == value)
					return;

				this.absoluteLocalPath = value;

				NotifyPropertyChanged(AbsoluteLocalPathPropertyName);
				// FileNameOrUrl has no field of its own and reads this path, so its listeners must
				// be told as well.
				NotifyPropertyChanged(FileNameOrUrlPropertyName);
			}
		}

		public string Author
		{
			get { return this.author; }
			set
			{
				if (value == this.author)
					return;

				this.author = value;

				NotifyPropertyChanged(AuthorPropertyName);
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

		public string DocumentSection
		{
			get { return this.documentSection; }
			set
			{
				if (value == this.documentSection)
					return;

				this.documentSection = value;

				NotifyPropertyChanged(DocumentSectionPropertyName);
			}
		}

		/// <summary>
		/// Recomputed on every read; its change notifications come only from the AbsoluteLocalPath
		/// and URL setters.
		/// </summary>
		public string FileNameOrUrl
		{
			get { return this.GetFileNameOrUrl(); }
		}

		/// <summary>
		/// A plain auto-property: setting it raises no change notification.
		/// </summary>
		public bool IsImage
		{
			get;
			set;
		}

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

		public string OriginalFilePath
		{
			get { return this.originalFilePath; }
			set
			{
				if (value == this.originalFilePath)
					return;

				this.originalFilePath = value;

				NotifyPropertyChanged(OriginalFilePathPropertyName);
			}
		}

		public string PublicationNumber
		{
			get { return this.publicationNumber; }
			set
			{
				if (value == this.publicationNumber)
					return;

				this.publicationNumber = value;

				NotifyPropertyChanged(PublicationNumberPropertyName);
			}
		}

		public string Publisher
		{
			get { return this.publisher; }
			set
			{
				if (value == this.publisher)
					return;

				this.publisher = value;

				NotifyPropertyChanged(PublisherPropertyName);
			}
		}

		public ReferenceType ReferenceType
		{
			get { return this.referenceType; }
			set
			{
				// ReferenceType defines no equality operator, so this compares instances by
				// reference; a distinct instance with the same Name still counts as a change.
				if (value == this.referenceType)
					return;

				this.referenceType = value;

				NotifyPropertyChanged(ReferenceTypePropertyName);
			}
		}

		public string RelativeLocalPath
		{
			get { return this.relativeLocalPath; }
			set
			{
				if (value == this.relativeLocalPath)
					return;
			
				this.relativeLocalPath = value;

				NotifyPropertyChanged(RelativeLocalPathPropertyName);
			}
		}

		public Collection<RequirementReference> RequirementReferences
		{
			get;
			private set;
		}

		public string RequirementsDisplayText
		{
			get { return this.requirementsDisplayText; }
			set
			{
				if (value == this.requirementsDisplayText)
					return;

				this.requirementsDisplayText = value;

				NotifyPropertyChanged(RequirementsDisplayTextPropertyName);
			}
		}

		public string URL
		{
			get { return this.url; }
			set
			{
				if (value == this.url)
					return;

				this.url = value;

				NotifyPropertyChanged(URLPropertyName);
				// Notified for the same reason as in AbsoluteLocalPath: FileNameOrUrl falls back
				// to URL when no local path is set.
				NotifyPropertyChanged(FileNameOrUrlPropertyName);
			}
		}

		public string Year
		{
			get { return this.year; }
			set
			{
				if (value == this.year)
					return;

				this.year = value;

				NotifyPropertyChanged(YearPropertyName);
			}
		}

		/// <summary>
		/// Returns the last segment of AbsoluteLocalPath; for example, a path ending in
		/// docs\spec.pdf yields spec.pdf.
		/// </summary>
		public string GetFileName()
		{
			return Path.GetFileName(this.AbsoluteLocalPath);
		}

		public string GetFileNameOrUrl()
		{
			// A local path wins: with both a path and a URL set, the result is the file name; with
			// neither set, or only empty strings, the result is null.
			if (!string.IsNullOrEmpty(this.AbsoluteLocalPath))
			{
				return this.GetFileName();
			}

			if (!string.IsNullOrEmpty(this.URL))
			{
				return this.URL;
			}

			return null;
		}

		/// <summary>
		/// Uses the same order as GetFileNameOrUrl but returns the whole absolute path, not just
		/// its file name, so the result points at the file itself.
		/// </summary>
		public string GetTarget()
		{
			if (!string.IsNullOrEmpty(this.AbsoluteLocalPath))
			{
				return this.AbsoluteLocalPath;
			}

			if (!string.IsNullOrEmpty(this.URL))
			{
				return this.URL;
			}

			return null;
		}
	}
}
