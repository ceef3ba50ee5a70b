using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
	/// <summary>Helpers for localized data.</summary>
	public static class ILocalizedHelpers
	{
		private static readonly string[] FallbackLanguages = new[] { "en", "de", "fr", "nl" };

		/// <summary>Returns the first localized item in the specified language. If no such item exists in the specified
		/// language, the first found item in one of the fallback languages is returned.</summary>
		/// <remarks>Fallback languages: en, de, fr, nl.</remarks>
		/// <typeparam name="T">Type of items.</typeparam>
		/// <param name="items">Source items.</param>
		/// <param name="language">Language in which a matching item shall be returned.</param>
		/// <returns>First item in the specified language.</returns>
		/// <exception cref="System.InvalidOperationException">Sequence does not contain a localized item in a suitable language.</exception>
		public static T FirstInLanguageOrFallbackLanguage<T>(this IEnumerable<T> items, string language)
			where T : ILocalized
		{
			Contract.Requires(items != null, "items is null.");
			Contract.Requires(!String.IsNullOrEmpty(language), "language is null or empty.");

			// An exact language match wins over every fallback language, even one listed earlier.
			var item = items.FirstOrDefault(x => x.Language == language);

			if (item != null)
			{
				return (T)item;
			}

			// Fallback languages are tried in the order en, de, fr, nl.
			foreach (var fallbackLanguageItem in FallbackLanguages)
			{
				item = items.FirstOrDefault(x => x.Language == fallbackLanguageItem);

				if (item != null)
				{
					return (T)item;
				}
			}

			// Reached only when no item matches the requested language or any fallback language,
			// which includes an empty sequence.
			throw new InvalidOperationException(
				String.Format("There is no localized item in the specified language ({0}) or one of the fallback languages.", language));
		}
	}
}
