/*
 * Adds a single optional template block named "Toc", built from PluginsResource.TocBlock, and
 * leaves every other plugin hook to ReporterPlugin.
 */
namespace Valrozo.ReqMan.Reporting
{
	using System.Collections.Generic;

	internal class TocPlugin : ReporterPlugin
	{
		public override IEnumerable<OptionalBlock> GetOptionalBlocks()
		{
			yield return new OptionalBlock("5d2925ac30fb45cfbbeb30580e973532", "Toc", PluginsResource.TocBlock, 20);
		}
	}
}
