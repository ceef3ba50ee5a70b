/*
 * Turns a loaded Aspose.Words template into a finished report and then saves or prints it.
 * MergeFields runs the steps in a fixed order. It first removes template blocks that the report
 * options do not require, so later merges only touch content that stays. It then fills fields from
 * static text, from plugin-supplied simple values, from plugin-driven complex fields and from
 * images, and finally writes document properties. Template blocks are paragraph ranges marked by
 * merge fields whose switch ends in ":BlockStart" or ":BlockEnd". Printing and previewing share
 * one private routine that can show a printer dialog first.
 */
namespace Valrozo.ReqMan.Reporting
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.Contracts;
  using System.Drawing.Printing;
  using System.IO;
  using System.Linq;

  using Aspose.Words;
  using Aspose.Words.Fields;
  using Aspose.Words.Reporting;
  using Aspose.Words.Rendering;
  using Aspose.Words.Tables;

  using Valrozo.ReqMan.Infrastructure;
  using AsessementContext = Valrozo.ReqMan.Model.AsessementContext;

  using Source;

  /// <summary>
  /// Plugins given to the constructor go to the base class, which passes them back into MergeFields
  /// as the source of every field name and value.
  /// </summary>
  public class WordProcessorReporter : ReporterBase<Document>, IReportGenerator<Document>
  {
    public WordProcessorReporter(IReporterPlugin[] plugins)
      : base(plugins)
    {
    }

    /// <summary>
    /// Prints directly with no preview window; with showPrinterDialog set, a cancelled dialog
    /// prints nothing.
    /// </summary>
    public static void Print(Document document, IPrintDialogService printDialogService, bool showPrinterDialog)
    {
      Print(document, false, printDialogService, showPrinterDialog);
    }

    /// <summary>
    /// Same as Print, but shows the document in the service's preview window instead of sending it
    /// to the printer.
    /// </summary>
    public static void PrintPreview(Document document, IPrintDialogService printDialogService, bool showPrinterDialog)
    {
      Print(document, true, printDialogService, showPrinterDialog);
    }

    #region implemented abstract members of ReporterBase<Document>

    protected override Document LoadDocument(string fileName)
    {
      Contract.Requires(!String.IsNullOrEmpty(fileName), "fileName is null or empty.");

      return new Document(fileName);
    }

    protected override void MergeFields(
      Document document,
      ReportDataService reportDataService,
      StaticText staticText,
      IEnumerable<IReporterPlugin> plugins)
    {
      Contract.Requires(document != null, "document is null.");
      Contract.Requires(reportDataService != null, "reportDataService is null.");
      Contract.Requires(staticText != null, "staticText is null.");
      Contract.Requires(plugins != null, "plugins is null.");

      // The table styles are built from the template as loaded, before any block removal or
      // merging changes it.
      var tableStyles = new TableStyles(document, GetFieldNamesForFormatting(plugins));

      // Runs first so that the merges below never fill fields inside blocks that are about to be
      // deleted.
      RemoveDisabledTemplateParts(document, reportDataService.GetReportOptions());

      MergeStaticText(document, staticText);

      MergeDynamicText(document, reportDataService, plugins);

      // Complex fields run after simple mail merge, so any field names they share with simple
      // fields will already have been consumed.
      MergeComplexFields(document, plugins, reportDataService, staticText, tableStyles);

      MergeImageFields(document, reportDataService, plugins);

      SetDocumentProperties(
        document,
        reportDataService.GetReportInformation(),
        reportDataService.GetReportOptions(),
        reportDataService.GetAssessmentContext());
    }

    protected override SaveReportResult OnSaveDocument(Document document, string fileName)
    {
      Contract.Requires(document != null, "document is null.");
      Contract.Requires(!String.IsNullOrEmpty(fileName), "fileName is null or empty.");

      // Only NotSupportedException becomes a failed result, with a fixed message about PDF export;
      // any other exception from Save reaches the caller.
      try
      {
        document.Save(fileName);
      }
      catch (NotSupportedException)
      {
        return new SaveReportResult
                 {
                   IsSaved = false,
                   ErrorMessage = ReportServiceResource.ExportToPdfNotSupported
                 };
      }

      return new SaveReportResult { IsSaved = true };
    }

    #endregion

    /// <summary>
    /// Appends one term to the Keywords property, separated by a space. For example, existing
    /// keywords "A" and term "B" give "A B". Null or empty terms are skipped, so they add no extra
    /// spaces.
    /// </summary>
    private static void AddKeywordTermToDocumentProperties(Document document, string term)
    {
      if (String.IsNullOrEmpty(term))
      {
        return;
      }

      document.BuiltInDocumentProperties.Keywords =
        String.Format("{0} {1}", document.BuiltInDocumentProperties.Keywords, term);
    }

    /// <summary>
    /// Scans every MERGEFIELD start, rebuilds its field code from the runs that follow it, and
    /// pairs start and end markers into blocks. A block that never sees a matching end keeps a null
    /// EndParagraph.
    /// </summary>
    private static Stack<TemplateBlock> FindTemplateBlocks(Document document)
    {
      var blocks = new Stack<TemplateBlock>();
      NodeCollection fieldStarts = document.GetChildNodes(NodeType.FieldStart, true);
      foreach (FieldStart fieldStart in fieldStarts)
      {
        if (fieldStart.FieldType != FieldType.FieldMergeField)
        {
          continue;
        }

        string fieldCode = null;
        Node node = fieldStart.NextSibling;
        // The code text is the run of consecutive Run nodes after the FieldStart, so a field whose
        // code is split by any other node type yields only its leading part.
        while (node != null && node.NodeType == NodeType.Run)
        {
          var run = node as Run;
          fieldCode += run.Text;
          node = run.NextSibling;
        }

        if (String.IsNullOrEmpty(fieldCode))
        {
          continue;
        }

        // Split() with no arguments splits on whitespace, and adjacent spaces produce empty
        // tokens. The fourth token is read as the block marker, and an empty token there skips the
        // field.
        var split = fieldCode.Split();
        if (split.Length <= 3)
        {
          continue;
        }

        var fieldSwitch = split[3];

        if (String.IsNullOrEmpty(fieldSwitch))
        {
          continue;
        }

        bool isBlockStart = fieldSwitch.EndsWith(":BlockStart");
        bool isBlockEnd = fieldSwitch.EndsWith(":BlockEnd");

        if (!isBlockStart && !isBlockEnd)
        {
          continue;
        }

        // The block name is the text before the first colon. For example, the token
        // "Intro:BlockStart" gives the name "Intro".
        string blockName = fieldSwitch.Substring(0, fieldSwitch.IndexOf(':'));

        var paragraph = fieldStart.GetAncestor(NodeType.Paragraph) as Paragraph;
        // Markers inside table cells or list items are ignored, so blocks are only formed from
        // paragraphs that can be walked as siblings.
        if (paragraph.IsInCell || paragraph.IsListItem)
        {
          continue;
        }

        if (isBlockStart)
        {
          // The option must appear as an exact whole token anywhere in the field code.
          bool startOnNewPage = split.Contains("\\StartOnNewPage");
          blocks.Push(
            new TemplateBlock
              {
                Name = blockName,
                StartParagraph = paragraph,
                StartOnNewPage = startOnNewPage
              });
        }
        else if (isBlockEnd && blocks.Count >= 1)
        {
          // Stack enumeration starts at the most recently pushed block, so this finds the
          // innermost open block. An end marker with a different name is ignored and leaves that
          // block open.
          TemplateBlock templateBlock = blocks.FirstOrDefault(b => b.EndParagraph == null);
          if (templateBlock != null && templateBlock.Name == blockName)
          {
            templateBlock.EndParagraph = paragraph;
          }
        }
      }

      // The caller enumerates the stack, so blocks are processed from the last one found in the
      // document to the first.
      return blocks;
    }

    private static string[] GetFieldNamesForFormatting(IEnumerable<IReporterPlugin> plugins)
    {
      return plugins.SelectMany(x => x.PrintGetMergeFieldNamesUsedToSetStyleInfo()).ToArray();
    }

    private static void MergeComplexFields(
      Document document,
      IEnumerable<IReporterPlugin> plugins,
      ReportDataService reportDataService,
      StaticText staticText,
      TableStyles tableStyles)
    {
      var extensions =
        plugins.SelectMany(p => p.GetPrintMergeFieldsExtensions()).ToArray();

      var documentBuilder = new DocumentBuilder(document);

      // The single-argument MoveToMergeField deletes the field it moves to, so this loop handles
      // every occurrence of the name and ends when none remain.
      foreach (var printMergeField in plugins.SelectMany(p => p.GetPrintMergeFields()))
      {
        // Only the extensions registered for this exact field name are passed to its Merge.
        var extensionMergeFields = extensions.Where(e => e.FieldName == printMergeField.FieldName);

        while (documentBuilder.MoveToMergeField(printMergeField.FieldName))
        {
          printMergeField.Merge(
            documentBuilder,
            reportDataService,
            tableStyles,
            staticText,
            extensionMergeFields);
        }
      }
    }

    private static void MergeDynamicText(
      Document document,
      ReportDataService reportDataService,
      IEnumerable<IReporterPlugin> plugins)
    {
      // This query is lazy and runs once for names and once for values. The two arrays pair up by
      // index only if GetSimpleMergeFields yields the same sequence both times.
      var simpleMergeFields =
        plugins.SelectMany(x => x.GetSimpleMergeFields(reportDataService));

      string[] names =
        simpleMergeFields.Select(x => x.FieldName).ToArray();

      string[] values =
        simpleMergeFields.Select(x => x.Value).ToArray();

      document.MailMerge.Execute(names, values);
    }

    private static void MergeImageFields(
      Document document,
      ReportDataService reportDataService,
      IEnumerable<IReporterPlugin> plugins)
    {
      var imageMergeFields =
        plugins.SelectMany(x => x.GetImageMergeFields(reportDataService));

      foreach (var imageMergeField in imageMergeFields)
      {
        // Each image field is merged in its own Execute call. The value passed is whatever
        // GetImage returns, and the callback handles it during merging.
        document.MailMerge.FieldMergingCallback = new HandleMergefields();
        document.MailMerge.Execute(
          new[]
          {
            imageMergeField.FieldName
          },
          new object[]
          {
            imageMergeField.GetImage
          });
      }
    }

    private static void MergeStaticText(Document document, StaticText staticText)
    {
      // Keys get a "StaticText." prefix, so key "Title" fills the field "StaticText.Title". Keys
      // and values are paired by position.
      var names =
        staticText.GetKeys().Select(x => String.Format("StaticText.{0}", x)).ToArray();
      var values =
        staticText.GetValues().ToArray();

      document.MailMerge.Execute(names, values);
    }

    private static void Print(Document document, bool showPreviewWindow, IPrintDialogService printDialogService,
      bool showPrinterDialog)
    {
      if (showPrinterDialog)
      {
        // A false result from the dialog, meaning it was not confirmed, ends the call without
        // printing or previewing.
        if (!printDialogService.ShowPrintDialog())
        {
          return;
        }
      }

      if (showPreviewWindow)
      {
        // The print document wraps the report only for the lifetime of the preview window and is
        // disposed when ShowPreviewWindow returns. The "as" cast gives null settings if the
        // service holds another type.
        using (var asposeWordsPrintDocument = new AsposeWordsPrintDocument(document)
                                                {
                                                  PrinterSettings = printDialogService.PrinterSettings as PrinterSettings
                                                })
        {
          printDialogService.ShowPreviewWindow(asposeWordsPrintDocument);
        }
      }
      else
      {
        document.Print(printDialogService.PrinterSettings as PrinterSettings);
      }
    }

    private static void RemoveDisabledTemplateParts(
      Document document, ReportOptions reportOptions)
    {
      Stack<TemplateBlock> blocks = FindTemplateBlocks(document);
      List<string> requiredBlocks = CreateListWithRequiredTemplateBlocks(reportOptions);

      // Nodes are collected and removed only after all blocks are walked, so the sibling traversal
      // is never broken by removals made mid-walk.
      var nodes = new List<Node>();
      var sectionsToMove = new List<Tuple<Section, Section>>();

      foreach (var block in blocks)
      {
        // A block missing either marker is left untouched, including its marker paragraphs.
        if (block.StartParagraph == null || block.EndParagraph == null)
        {
          continue;
        }

        // For a required block, only the two marker paragraphs are removed and the content between
        // them stays.
        if (requiredBlocks.Contains(block.Name))
        {
          // The page break goes at the start of the following paragraph. If the block begins with
          // a table, the break goes in a new paragraph inserted before that table. An empty
          // following paragraph gets no break.
          if (block.StartOnNewPage)
          {
            var node = block.StartParagraph.NextSibling as CompositeNode;
            if (node != null)
            {
              if (node is Paragraph)
              {
                var child = node.FirstChild as Node;
                if (child != null)
                {
                  var br = new Run(node.Document, ControlChar.PageBreak);
                  node.InsertBefore(br, child);
                }
              }
              else if (node is Table)
              {
                var parent = node.ParentNode;
                var par = new Paragraph(node.Document);
                var br = new Run(node.Document, ControlChar.PageBreak);
                par.AppendChild(br);
                parent.InsertBefore(par, node);
              }
            }
          }

          nodes.Add(block.StartParagraph);
          nodes.Add(block.EndParagraph);

          continue;
        }

        // For a disabled block, this walks every sibling from the start marker to the end marker,
        // continuing into the next section's body when the current one runs out.
        var node2 = block.StartParagraph as Node;

        while (node2 != null)
        {
          // The check keeps a node from being listed twice when blocks overlap or share marker
          // paragraphs.
          if (!nodes.Contains(node2))
          {
            nodes.Add(node2);
          }

          if (node2 == block.EndParagraph)
          {
            node2 = null;
          }
          else if (node2.NextSibling == null)
          {
            var currentSection = (node2.GetAncestor(NodeType.Section) as Section);
            var nextSection = (currentSection.NextSibling as Section);
            if (nextSection != null)
            {
              // Each section boundary that a removed block crosses is recorded so that the two
              // sections can be joined once the block content is gone.
              sectionsToMove.Add(Tuple.Create(currentSection, nextSection));
              node2 = nextSection.Body.FirstChild;
            }
            else
            {
              node2 = null;
            }
          }
          else
          {
            node2 = node2.NextSibling;
          }
        }
      }

      foreach (var node in nodes)
      {
        node.Remove();
      }

      foreach (var sectionToMove in sectionsToMove)
      {
        // The next section's remaining content is appended to the current section, and then the
        // emptied next section is dropped.
        sectionToMove.Item1.AppendContent(sectionToMove.Item2);
        sectionToMove.Item2.Remove();
      }

      // ToArray takes a snapshot so sections can be removed during the loop. Sections with an
      // empty body, or with a single empty paragraph, are deleted.
      foreach (var node in document.Sections.ToArray())
      {
        var section = (Section)node;
        if (!section.Body.HasChildNodes)
        {
          section.Remove();
        }
        else if (section.Body.Count == 1 && section.Body.FirstChild.NodeType == NodeType.Paragraph &&
                 !(section.Body.FirstParagraph).HasChildNodes)
        {
          section.Remove();
        }
      }

      // A document needs at least one section, so an empty one is added if every section was
      // removed.
      if (document.Sections.Count == 0)
      {
        document.Sections.Add(new Section(document));
      }

      // A page break that ends up as the very first run of a section, for example one added for a
      // required block that now leads the section, is removed. Only an exact single page-break run
      // is matched.
      foreach (Section section in document.Sections)
      {
        if (section.Body != null && section.Body.HasChildNodes && section.Body.FirstChild.NodeType == NodeType.Paragraph)
        {
          var run = (section.Body.FirstParagraph).GetChild(
            NodeType.Run, 0, false) as Run;
          if (run != null && run.Text == ControlChar.PageBreak)
          {
            run.Remove();
          }
        }
      }
    }

    private static void SetDocumentProperties(
      Document document,
      ReportInformation reportInformation,
      ReportOptions reportOptions,
      AsessementContext assessmentContext)
    {
      // Author, company and application name come from the report information, and title and
      // subject come from the report options.
      document.BuiltInDocumentProperties.Author = reportInformation.LicencePerson;
      document.BuiltInDocumentProperties.Company = reportInformation.LicenceCompany;
      document.BuiltInDocumentProperties.NameOfApplication = reportInformation.GeneratorName;

      document.BuiltInDocumentProperties.Title = reportOptions.ReportTitle;
      document.BuiltInDocumentProperties.Subject = reportOptions.ReportSubTitle;

      // Keywords are appended to whatever the template already holds, in the order product name,
      // commercial name, model, serie, serial number and manufacturer.
      AddKeywordTermToDocumentProperties(document, assessmentContext.Product.ProductName);
      AddKeywordTermToDocumentProperties(document, assessmentContext.Product.CommercialName);
      AddKeywordTermToDocumentProperties(document, assessmentContext.Product.Model);
      AddKeywordTermToDocumentProperties(document, assessmentContext.Product.Serie);
      AddKeywordTermToDocumentProperties(document, assessmentContext.Product.SerialNumber);
      AddKeywordTermToDocumentProperties(document, assessmentContext.Manufacturer.BusinessName);
    }

    #region Nested type: TemplateBlock

    /// <summary>
    /// Holds one marker pair found in the template. EndParagraph stays null until a matching end
    /// marker is seen.
    /// </summary>
    private class TemplateBlock
    {
      public Paragraph EndParagraph { get; set; }

      public string Name { get; set; }

      public bool StartOnNewPage { get; set; }

      public Paragraph StartParagraph { get; set; }
    }

    #endregion
  }
}
