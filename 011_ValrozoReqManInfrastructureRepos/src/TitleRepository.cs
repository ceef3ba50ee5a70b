/*
 * Maps library item ids (sections, extracts, questions) to friendly ids. It does this by walking
 * the section tree depth-first from the first section in the library's root set. A section takes
 * its title number in the project's checklist language. An extract takes its section's friendly id
 * plus a letter, and a question takes its extract's friendly id plus a 1-based number. The whole
 * map is built on the first GetFriendlyId call and reused afterwards. The static Process methods
 * share one BuildCacheArgs for the duration of the build.
 */
using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;
using Unity;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	/// <summary>Title repository.</summary>
	public class TitleRepository : ITitleRepository
	{
		private readonly string language;
		/// <summary>
		/// Lazy, so the library root set is not read until the cache is first built.
		/// </summary>
		private readonly Lazy<ICollection<SectionData>> sourceSections;

		/// <summary>
		/// Null until the first GetFriendlyId call. After that it holds every id in the tree.
		/// </summary>
		private Dictionary<string, string> cache;

		/// <summary>Initializes a new instance of the <see cref="TitleRepository" /> class.</summary>
		/// <param name="libraryContext">Library.</param>
		/// <param name="userSession">User session.</param>
		public TitleRepository([Dependency("LibraryContext")] IDataContext libraryContext, IUserSession userSession)
		{
			Contract.Requires(libraryContext != null, "libraryContext is null.");
			Contract.Requires(userSession != null, "userSession is null.");

			this.sourceSections = new Lazy<ICollection<SectionData>>(() => libraryContext.GetRootSet<SectionData>());
			// Read once here, so later changes to the project's language do not affect titles or
			// the cache.
			this.language = userSession.CurrentProject.ChecklistInfo.Language;
		}

		/// <summary>Gets the friendly identifier for a module based on parent module identifier.</summary>
		/// <param name="id">Module identifier.</param>
		/// <returns>Friendly identifier.</returns>
		/// <exception cref="System.InvalidOperationException">
		///	Checklist document is not available.
		///	or
		///	Cannot find item with id: {0}
		///	</exception>
		public string GetFriendlyId(string id)
		{
			if (cache == null)
			{
				CreateCache();
			}

			// An id that does not occur anywhere under the root section throws here, rather than
			// returning null.
			if (!cache.ContainsKey(id))
			{
				throw new InvalidOperationException(String.Format("Cannot find item with id: {0}", id));
			}

			return cache[id];
		}

		private static string CreateFriendlyIdForExtract(string parentFriendlyId, int extractIndex)
		{
			// With parent "4.2" and extractIndex 2, this gives "4.2.B".
			return String.Format("{0}.{1}", parentFriendlyId, IntegerToUpperAlpha(extractIndex));
		}

		private static string CreateFriendlyIdForQuestion(string parentFriendlyId, int questionIndex)
		{
			// With parent "4.2.B" and questionIndex 3, this gives "4.2.B.3".
			return String.Format("{0}.{1}", parentFriendlyId, questionIndex);
		}

		private static string CreateFriendlyIdForSection(BuildCacheArgs buildCacheArgs, SectionData section, string language)
		{
			TitleData title = section.Title(language);

			// Sections without a title number get "$1", "$2" and so on, numbered in traversal
			// order across the whole build.
			if (String.IsNullOrEmpty(title.Number))
			{
				return String.Format("${0}", buildCacheArgs.GetNumberForAnonymousSection());
			}

			return title.Number;
		}

		private static string IntegerToUpperAlpha(int value)
		{
			// Adds 64 to the index, so 1 gives 'A' and 26 gives 'Z'. From 27 on the result is no
			// longer a letter, for example '['.
			return ((char)(value + 64)).ToString();
		}

		private static void ProcessExtract(
			BuildCacheArgs buildCacheArgs,
			SectionData parent,
			string extractId,
			int extractIndex,
			IEnumerable<QuestionData> childQuestions)
		{
			Dictionary<string, string> cache = buildCacheArgs.Cache;

			// Reading cache[parent.Id] relies on ProcessSection having added the section before
			// its extracts. Add throws if the same id occurs twice in the tree.
			cache.Add(extractId, CreateFriendlyIdForExtract(cache[parent.Id], extractIndex));

			if (childQuestions != null)
			{
				ProcessQuestions(buildCacheArgs, extractId, childQuestions);
			}
		}

		private static void ProcessExtracts(BuildCacheArgs buildCacheArgs, SectionData parent)
		{
			// One counter runs across all extracts of a section, so each list item takes the next
			// letter after any preceding text extracts.
			int extractIndex = 0;

			foreach (var data in parent.Extracts())
			{
				var textExtractData = data as TextExtractData;
				if (textExtractData != null)
				{
					extractIndex++;
					ProcessExtract(buildCacheArgs, parent, textExtractData.Id, extractIndex, textExtractData.Questions);
					continue;
				}

				var listExtractData = data as ListExtractData;
				if (listExtractData != null)
				{
					// Each item of a list extract counts as its own extract, with its own id and
					// questions.
					var extractListItems = listExtractData.Items.ToArray();

					for (int i = 0; i < extractListItems.Length; i++)
					{
						extractIndex++;
						ProcessExtract(
							buildCacheArgs,
							parent,
							extractListItems[i].Id,
							extractIndex,
							extractListItems[i].Questions);
					}
					continue;
				}

				// Any extract that is neither a text extract nor a list extract stops the whole
				// cache build.
				throw new InvalidOperationException("Unknown extract type.");
			}
		}

		private static void ProcessQuestion(BuildCacheArgs buildCacheArgs, string parentId, string questionId, int questionIndex)
		{
			Contract.Requires(!String.IsNullOrEmpty(parentId), "parentId is null or empty.");
			Contract.Requires(!String.IsNullOrEmpty(questionId), "questionId is null or empty.");

			Dictionary<string, string> cache = buildCacheArgs.Cache;

			// The parent extract is always added just before its questions, so this lookup finds
			// it.
			cache.Add(questionId, CreateFriendlyIdForQuestion(cache[parentId], questionIndex));
		}

		private static void ProcessQuestions(BuildCacheArgs buildCacheArgs, string extractId, IEnumerable<QuestionData> questions)
		{
			int questionIndex = 0;
			foreach (var question in questions)
			{
				questionIndex++;
				ProcessQuestion(buildCacheArgs, extractId, question.Id, questionIndex);
			}
		}

		private static void ProcessSection(BuildCacheArgs buildCacheArgs, SectionData section)
		{
			// The section must go into the cache first, because its extracts look up its friendly
			// id while being processed.
			buildCacheArgs.Cache.Add(section.Id, CreateFriendlyIdForSection(buildCacheArgs, section, buildCacheArgs.Language));
			ProcessExtracts(buildCacheArgs, section);
			ProcessSubSections(buildCacheArgs, section);
		}

		private static void ProcessSubSections(BuildCacheArgs args, SectionData section)
		{
			foreach (var subSection in section.Sections())
			{
				ProcessSection(args, subSection);
			}
		}

		private void CreateCache()
		{
			this.cache = new Dictionary<string, string>();

			// Only the first section of the root set is walked. Anything reachable from it ends up
			// in the cache.
			ProcessSection(new BuildCacheArgs(this.cache, language), GetRootSection());
		}

		private SectionData GetRootSection()
		{
			var result = sourceSections.Value.FirstOrDefault();

			// An empty root set means no library document is loaded, so building the cache fails.
			if (result == null)
			{
				throw new InvalidOperationException("Checklist document is not available.");
			}

			return result;
		}

		/// <summary>
		/// Carries the cache, the language and the anonymous-section counter through the static
		/// recursion.
		/// </summary>
		private sealed class BuildCacheArgs
		{
			private readonly Dictionary<string, string> cache;
			private readonly string language;

			private int anonymousSectionIndex;

			public BuildCacheArgs(Dictionary<string, string> cache, string language)
			{
				Contract.Requires(cache != null, "cache is null.");
				Contract.Requires(!String.IsNullOrEmpty(language), "language is null or empty.");

				this.cache = cache;
				this.language = language;
				this.anonymousSectionIndex = 0;
			}

			public Dictionary<string, string> Cache
			{
				get { return cache; }
			}

			public string Language
			{
				get { return language; }
			}

			public int GetNumberForAnonymousSection()
			{
				// Incremented before returning, so the first anonymous section gets 1.
				anonymousSectionIndex++;
				return anonymousSectionIndex;
			}
		}
	}
}
