/*
 * Turns an XHTML report template into a finished report. It first drops template blocks that the
 * options leave out, then fills placeholder elements whose whole text is "{MergeField Name}" from
 * static text, plugin simple fields, plugin HTML fields with their extensions, and plugin images.
 * MergeFields runs these passes in a fixed order, and every pass finds its targets through
 * GetMergeFieldsWithName. Image files are written into ResourcesFolder and linked through
 * RelativePathToResourcesFolder, which also replaces the "$ResourcesFolder$" token in href and src
 * attributes at the end. Loading and saving use plain XDocument file I/O.
 */
namespace Valrozo.ReqMan.Reporting
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.Contracts;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Xml.Linq;
	using Infrastructure;
	using Infrastructure.UI;
	using Valrozo.ReqMan;
	using Valrozo.ReqMan.Model;

	public class XhtmlReporter : ReporterBase<XDocument>, IReportGenerator<XDocument>
	{
		private const string ClassAttributeName = "class";
		private const string DivElementName = "div";
		/// <summary>
		/// A div whose class ends with this suffix is an optional template block, and the part
		/// before the suffix names the block, so "TocBlock" stands for "Toc".
		/// </summary>
		private const string TemplateBlockIndicator = "Block";

		public XhtmlReporter(IReporterPlugin[] plugins)
			: base(plugins)
		{
		}

		protected override XDocument LoadDocument(string fileName)
		{
			Contract.Requires(!string.IsNullOrEmpty(fileName));

			return XDocument.Load(fileName);
		}

		/// <summary>
		/// Only href and src attributes on img, a, link and script elements are rewritten, and
		/// element and attribute names are matched case-insensitively, while the token replacement
		/// itself is case-sensitive.
		/// </summary>
		private static void MergeTemplatePaths(XDocument document, string relativePathToResourcesFolder)
		{
			var attributes = document
			  .Descendants()
			  .Where(element =>
						{
							string lower = element.Name.LocalName.ToLower();
							return lower == "img" || lower == "a" || lower == "link" || lower == "script";
						})
			  .Attributes()
			  .Where(attribute =>
						{
							string lower = attribute.Name.LocalName.ToLower();
							return lower == "href" || lower == "src";
						});

			foreach (var attribute in attributes)
			{
				attribute.Value = attribute.Value.Replace("$ResourcesFolder$", relativePathToResourcesFolder);
			}
		}

		protected override void MergeFields(XDocument document, ReportDataService reportDataService, StaticText staticText, IEnumerable<IReporterPlugin> plugins)
		{
			Contract.Requires(document != null);
			Contract.Requires(reportDataService != null);
			Contract.Requires(staticText != null);
			Contract.Requires(plugins != null);

			// Disabled blocks go first so that no later pass fills placeholders inside them or
			// writes image files for them. Path tokens are replaced last, so any href or src added
			// by the merge passes is covered too.
			RemoveDisabledTemplateParts(document, reportDataService.GetReportOptions());
			MergeStaticText(document, staticText);
			MergeSimpleFields(document, reportDataService, plugins);
			MergeComplexFields(document, reportDataService, plugins, staticText);
			MergeImageFields(document, reportDataService, plugins, ResourcesFolder, RelativePathToResourcesFolder);
			MergeTemplatePaths(document, RelativePathToResourcesFolder);
		}

		protected override SaveReportResult OnSaveDocument(XDocument document, string fileName)
		{
			Contract.Requires(document != null);
			Contract.Requires(!string.IsNullOrEmpty(fileName));

			// SaveOptions.None writes the document indented. IsSaved is set only once Save
			// returns, and a failure surfaces as an exception.
			document.Save(fileName, SaveOptions.None);
			return new SaveReportResult { IsSaved = true };
		}

		private static bool ElementHasMergeFieldWithSpecifiedName(XElement element, string mergeFieldName)
		{
			if (element == null || mergeFieldName == null)
				return false;
			// Only leaf elements qualify, so a placeholder must be the element's entire content
			// and not text sitting beside child markup.
			if (element.HasElements)
				return false;
			string elementValueTrimmed = element.Value.Trim();
			if (string.IsNullOrEmpty(elementValueTrimmed))
				return false;
			if (!elementValueTrimmed.StartsWith("{MergeField " + mergeFieldName, StringComparison.OrdinalIgnoreCase))
				return false;
			if (!elementValueTrimmed.EndsWith("}"))
				return false;
			// The 13 extra characters are the 12 of "{MergeField " plus the closing brace, so only
			// an exact token passes. For "Title" the trimmed text must be "{MergeField Title}", 18
			// characters long, and "{MergeField TitleCase}" is rejected even though it shares the
			// case-insensitive prefix.
			if (elementValueTrimmed.Length != mergeFieldName.Length + 13)
				return false;
			return true;
		}

		private static IEnumerable<XElement> GetMergeFieldsWithName(XDocument document, string mergeFieldName)
		{
			if (document == null || string.IsNullOrEmpty(mergeFieldName))
				return Enumerable.Empty<XElement>();

			// The query is deferred and walks the whole document again for each field name it is
			// used with.
			return document.Descendants().Where(x => ElementHasMergeFieldWithSpecifiedName(x, mergeFieldName));
		}

		private static IEnumerable<XElement> GetTemplateBlocks(XDocument document)
		{
			if (document == null)
				return Enumerable.Empty<XElement>();

			// The element is matched by local name in any namespace, and the class suffix check is
			// case-sensitive.
			return document.Descendants().Where(x => x.Name.LocalName == DivElementName
				&& x.Attribute(ClassAttributeName) != null
				&& x.Attribute(ClassAttributeName).Value.EndsWith(TemplateBlockIndicator));
		}

		private static void MergeComplexFields(XDocument document, ReportDataService reportDataService, IEnumerable<IReporterPlugin> plugIns, StaticText staticText)
		{
			// Extensions are gathered from all plugins, and each field gets only those whose
			// FieldName equals its own under a case-sensitive comparison, unlike the
			// case-insensitive match against the template text.
			IEnumerable<IHtmlMergeFieldExtension> extensions = plugIns.SelectMany(p => p.GetHtmlMergeFieldsExtensions());

			//Find by name and merge extensions
			foreach (IHtmlMergeField mergeField in plugIns.SelectMany(p => p.GetHtmlMergeFields()))
			{
				IEnumerable<IHtmlMergeFieldExtension> affectedExtensions = extensions.Where(e => e.FieldName == mergeField.FieldName);

				foreach (XElement mergeFieldElement in GetMergeFieldsWithName(document, mergeField.FieldName))
				{
					//Remove the whole template to ensure that only necessary data is included
					mergeFieldElement.RemoveNodes();
					//Now merge simple value and extensions
					mergeField.Merge(mergeFieldElement, reportDataService, staticText, affectedExtensions);
					// Merge fields build their elements without a namespace; they take the
					// template's, so the merged content stays XHTML.
					foreach (XElement element in mergeFieldElement.Descendants().Where(x => x.Name.Namespace == XNamespace.None).ToArray())
						element.Name = mergeFieldElement.Name.Namespace + element.Name.LocalName;
				}
			}
		}

		/// <summary>
		/// MergeFields passes ResourcesFolder as outputFolder, so image files are written there
		/// while src and href use the relative path.
		/// </summary>
		private static void MergeImageFields(XDocument document, ReportDataService reportDataService, IEnumerable<IReporterPlugin> plugins, string outputFolder, string relativePathToResourcesFolder)
		{
			//First step produces a data object to merge.
			//Second step stores the data object to some output folder.
			//Third step adds an image, or a thumb linked to the full image.

			foreach (ImageMergeField imageField in plugins.SelectMany(p => p.GetImageMergeFields(reportDataService)))
			{
				//produce the data object:
				byte[] imageBuffer = imageField.GetImage();
				//store object to file
				string outputFile = FileNameHelper.GetAnonymousPath(outputFolder, imageField.ContentType.PrimaryFileExtension);
				// The full image's path is reserved once per field and shared by all its
				// placeholders, while each placeholder that asks for a thumb gets a fresh thumb
				// path.
				string fileName = Path.GetFileName(outputFile);
				// The full image is written lazily and at most once per field, and only when a
				// placeholder exists and the image has data.
				bool outputFileWritten = false;

				//merge field with separate file
				foreach (var mergeFieldElement in GetMergeFieldsWithName(document, imageField.FieldName).ToArray())
				{
					//Remove image if input is empty:
					if (imageBuffer == null)
					{
						// With no image data, an img placeholder is removed outright, while any
						// other element is kept but emptied.
						if (mergeFieldElement.Name.LocalName.ToLower() == "img")
							mergeFieldElement.Remove();
						else
							mergeFieldElement.RemoveNodes();
						continue;
					}

					if (!outputFileWritten)
					{
						File.WriteAllBytes(outputFile, imageBuffer);
						outputFileWritten = true;
					}

					bool hasThumbSettings;
					Size thumbSize;

					// Either width or height asks for a thumb, and a missing one counts as 0. A
					// value that is not an integer makes the cast throw FormatException, which
					// falls back to the full image with no link.
					try
					{
						XAttribute widthAttribute = mergeFieldElement.Attribute("width");
						XAttribute heightAttribute = mergeFieldElement.Attribute("height");
						hasThumbSettings = widthAttribute != null || heightAttribute != null;
						int width = widthAttribute != null ? (int)widthAttribute : 0;
						int height = heightAttribute != null ? (int)heightAttribute : 0;
						thumbSize = new Size(width, height);
					}
					catch (FormatException)
					{
						thumbSize = new Size();
						hasThumbSettings = false;
					}

					string outputThumbFile = hasThumbSettings
						? ImageHelper.GetThumbName(FileNameHelper.GetAnonymousPath(outputFolder, imageField.ContentType.PrimaryFileExtension), "_thumb")
						: null;
					string thumbfileName = Path.GetFileName(outputThumbFile);

					//create a thumb:
					if (hasThumbSettings)
					{
						// The decoded image and its thumb are disposed as soon as the thumb file
						// is saved.
						using (var image = ImageHelper.ImageFromBytes(imageBuffer))
						using (var thumb = ImageHelper.ResizeImage(image, thumbSize, true))
						{
							ImageHelper.Save(thumb, outputThumbFile);
						}
					}

					//merge output data: image or thumb with link
					mergeFieldElement.RemoveNodes();
					XNamespace ns = mergeFieldElement.Name.Namespace;
					XAttribute altAttribute = mergeFieldElement.Attribute("alt");
					string alt = altAttribute == null ? string.Empty : altAttribute.Value;
					XElement img;

					// An img placeholder becomes the image itself and keeps its own alt. Any other
					// element gets a new img child in the element's namespace, carrying the
					// element's alt.
					if (mergeFieldElement.Name.LocalName.ToLower() == "img")
						img = mergeFieldElement;
					else
					{
						img = new XElement(ns + "img");
						img.Add(new XAttribute("alt", alt));
						mergeFieldElement.Add(img);
					}

					//do not set Size for img, otherwise will be cut
					//<img src="image-w000000120.jpg" alt="conversion from doc" />
					img.Add(new XAttribute("src", string.Format("{0}/{1}", relativePathToResourcesFolder, hasThumbSettings ? thumbfileName : fileName)));

					// With a thumb, src points at the thumb file, and the img is wrapped in an
					// "imagelink" anchor whose href opens the full file, giving roughly a thumb
					// img inside an anchor to relative/full file.
					if (hasThumbSettings)
					{
						XElement link = new XElement(
						  ns + "a",
						  new XAttribute(ClassAttributeName, "imagelink"),
						  new XAttribute("href", string.Format("{0}/{1}", relativePathToResourcesFolder, fileName)),
						  new XAttribute("title", alt));
						// Inserting the anchor after the img, then detaching the img and adding it
						// to the anchor, keeps the image at the same place in the tree.
						img.AddAfterSelf(link);
						img.Remove();
						link.Add(img);
					}
				}
			}
		}

		private static void MergeSimpleFields(XDocument document, ReportDataService reportDataService, IEnumerable<IReporterPlugin> plugins)
		{
			foreach (SimpleMergeField simpleMergeField in plugins.SelectMany(p => p.GetSimpleMergeFields(reportDataService)))
			{
				foreach (XElement element in GetMergeFieldsWithName(document, simpleMergeField.FieldName))
				{
					// Setting Value replaces the placeholder token with text, and a null value
					// leaves the element empty instead of keeping the token.
					element.Value = simpleMergeField.Value ?? string.Empty;
				}
			}
		}

		private static void MergeStaticText(XDocument document, StaticText staticText)
		{
			foreach (string staticTextKey in staticText.GetKeys())
			{
				// Static text keys are matched with a "StaticText." prefix, so key "Title" fills
				// "{MergeField StaticText.Title}".
				IEnumerable<XElement> elements = GetMergeFieldsWithName(document, string.Format("StaticText.{0}", staticTextKey));
				foreach (XElement element in elements)
				{
					string staticTextValue = staticText[staticTextKey];
					element.Value = staticTextValue ?? string.Empty;
				}
			}
		}

		private static void RemoveDisabledTemplateParts(XDocument document, ReportOptions reportOptions)
		{
			IEnumerable<XElement> templateBlocks = GetTemplateBlocks(document);
			var requiredBlocks = CreateListWithRequiredTemplateBlocks(reportOptions);

			// ToArray fixes the list of blocks before any of them is removed from the tree.
			Array.ForEach(templateBlocks.ToArray(), templateBlock =>
			{
				// Parent is null only for the document's root element, so a block that is the root
				// is never removed.
				if (templateBlock.Parent != null)
				{
					string templateName = templateBlock.Attribute(ClassAttributeName).Value;
					// This strips the "Block" suffix, so "TocBlock" becomes "Toc", which is then
					// looked up among the block names required for the current options.
					string requiredBlockName = templateName.Remove(templateName.Length - TemplateBlockIndicator.Length);
					if (!requiredBlocks.Contains(requiredBlockName))
						templateBlock.Remove();
				}
			});
		}

		private void InsertPaths(string fileName)
		{
			string fileText = File.ReadAllText(fileName);
			fileText = fileText.Replace("$ResourcesFolder$", RelativePathToResourcesFolder);
			File.WriteAllText(fileName, fileText);
		}
	}
}
