/*
 * Builds a table of contents tree from the section data in the library data context. The first
 * stored section is the root. Each section becomes an entry named by its title in the project's
 * checklist language and given the verdict view port that the requirement repository reports for
 * its Id. Child sections are processed recursively and added beneath it in stored order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;
using Unity;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	public sealed class TableOfContentRepository : ITableOfContentsRepository
	{
		private readonly string language;
		private readonly IRequirementRepository requirementRepository;
		private readonly Lazy<ICollection<SectionData>> sections;

		public TableOfContentRepository([Dependency("LibraryContext")] IDataContext libraryContext, IUserSession userSession, IRequirementRepository requirementRepository)
		{
			Contract.Requires(libraryContext != null, "libraryContext is null.");
			Contract.Requires(userSession != null, "userSession is null.");

			// The language is captured at construction, so the repository keeps the language of
			// the project that was current then.
			this.language = userSession.CurrentProject.ChecklistInfo.Language;
			this.requirementRepository = requirementRepository;
			this.sections = new Lazy<ICollection<SectionData>>(() => libraryContext.GetRootSet<SectionData>());
		}

		public TableOfContent GetTableOfContents()
		{
			// Only the first section of the root set is used, and an empty set raises
			// InvalidOperationException.
			SectionData rootSection = this.sections.Value.FirstOrDefault();
			if (rootSection == null)
			{
				throw new InvalidOperationException("Checklist document is not available.");
			}

			TableOfContent entry = new TableOfContent();
			ProcessSection(rootSection, entry, this.language, this.requirementRepository);

			return entry;
		}

		private static Requirement GetRequirement(IRequirementRepository requirementRepository, string sectionId)
		{
			return requirementRepository.GetRequirement(sectionId);
		}

		private static void ProcessChildSections(SectionData section, Action<TableOfContentEntry> onEntryCreated, string language, IRequirementRepository requirementRepository)
		{
			// OfType skips items that are not sections, so only nested sections produce entries.
			foreach (SectionData childSection in section.Items.OfType<SectionData>())
			{
				TableOfContentEntry childEntry = new TableOfContentEntry();
				ProcessSection(childSection, childEntry, language, requirementRepository);
				onEntryCreated(childEntry);
			}
		}

		private static void ProcessSection(SectionData section, TableOfContentEntry entry, string language, IRequirementRepository requirementRepository)
		{
			string id = section.Id;
			entry.Name = section.Title(language).FullTitle;
			entry.Id = id;
			entry.SetVerdictViewPort(requirementRepository.GetVerdictViewPort(id));

			ProcessChildSections(section,
				childEntry =>
				{
					entry.Add(childEntry);
				},
				language,
				requirementRepository);
		}
	}
}
