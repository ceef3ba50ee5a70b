/*
 * Extension method the settings sections use to find or create a child element before setting
 * values under it.
 */
namespace Valrozo.ReqMan.Infrastructure
{
	using System;
	using System.Diagnostics.Contracts;
	using System.Xml.Linq;

	// =============

	public static class SettingsHelper
	{
		// ---------

		public static XElement EnforceElement(this XElement parent, string childElementName)
		{
			Contract.Requires(parent != null);
			Contract.Requires(!String.IsNullOrEmpty(childElementName));

			// Only the first child of that name is used. When none exists, a new one is appended,
			// so repeated calls never add duplicates.
			XElement element = parent.Element(childElementName);
			{
				if (element == null)
				{
					element = new XElement(childElementName);
					parent.Add(element);
				}
			}
			
			return element;
		}
	}
}
