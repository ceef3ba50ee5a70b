namespace Valrozo.ReqMan.Infrastructure
{
   using System;
   using System.Diagnostics.Contracts;
   using System.Linq;
   using System.Xml.Linq;

   using Valrozo.Serialization.Xml;

   /// <summary>
   /// Converter for first version of project file.
   /// </summary>
   public class ProjectFileConverterOneToTwo : ProjectFileConverterBase
   {
      /// <summary>
      /// Gets the version number of the input project file version.
      /// </summary>
      /// <returns>
      /// The version number of the input project file version.
      /// </returns>
      protected override int GetInputVersion()
      {
         // This converter only accepts files whose version number is 1.
         return 1;
      }

      /// <summary>
      /// Gets the version number of the output project file version.
      /// </summary>
      /// <returns>
      /// The version number of the output project file version.
      /// </returns>
      protected override int GetOutputVersion()
      {
         // Files produced here carry version 2, matching the projectFileVersionNumber attribute
         // written by ConvertApplicationInfo.
         return 2;
      }

      /// <summary>
      /// Converts the specified input file and saves the converted data in the output file.
      /// </summary>
      /// <param name="inputPath">
      /// The path of the input file.
      /// </param>
      /// <param name="outputPath">
      /// The path of the out file.
      /// </param>
      /// <returns>
      /// The result of the conversion.
      /// </returns>
      protected override ProjectFileConverterResult InternalConvert(string inputPath, string outputPath)
      {
         // Both paths must be non-empty; the input file is only read and the output file is
         // written from scratch.
         Contract.Requires(!string.IsNullOrEmpty(inputPath));
         Contract.Requires(!string.IsNullOrEmpty(outputPath));

         // the first version of project file is just a zipped xml document
         var requiredNamespace = "http://schemas.valrozo.com/reqman/2009";
         // The input store only understands parts in the required namespace, so a file saved under
         // another namespace will not be read as a first-version project.
         var input = new ZipPackageDataStore(
            "content", 
            requiredNamespace) { FileName = inputPath };
         // The output store uses a different namespace from the input, so the converted file is in
         // the second format rather than a copy of the first.
         var output = new ProjectZipPackageDataStore("content", "http://schemas.valrozo.com") { FileName = outputPath };
         try
         {
            // Both stores are opened before any transfer, because every Transfer call below reads
            // from the input and writes to the output.
            input.OpenForReading();
            output.OpenForWriting();

            // Each Transfer maps one old part name to one new part name through a conversion
            // delegate; the order here sets the order in which parts are written.
            Transfer(input, "applicationinfo", output, "ApplicationInformation", ConvertApplicationInfo);
            Transfer(input, "usedlibrariesinfo", output, "Libraries", ConvertLibraryInfo);
            Transfer(input, "requirementsdocument", output, "Assessment", ConvertRequirements);
            // Product information has no single target part: its converter splits the old part
            // into AssessmentContext, Companies and Products parts itself.
            Transfer(input, "productunformation", output, ConvertProductInformation);
            Transfer(input, "reportoptions", output, "ReportOptions", ConvertReportOptions);

            // Success is reported only after all five transfers have finished without throwing.
            return new ProjectFileConverterResult(true, outputPath);
         }
         catch
         {
            // Any exception during opening or transfer is swallowed and turned into a failed
            // result with no output path, so callers must check Success rather than catch.
            return new ProjectFileConverterResult(false, null);
         }
         finally
         {
            // Both stores are closed on every path, including failure, so neither file stays
            // locked; a failed conversion can still leave a partial output file.
            input.Close();
            output.Close();
         }
      }

      /// <summary>
      /// Converts the xml data for application information.
      /// </summary>
      /// <param name="source">
      /// The source.
      /// </param>
      /// <returns>
      /// The converted xml data.
      /// </returns>
      private static XDocument ConvertApplicationInfo(XDocument source)
      {
         // The source is ignored; every converted file gets the same fixed application id and
         // version "2", which VersioningService compares against the running application.
         return new XDocument(new XElement("ApplicationInformation", new XAttribute("applicationId", "6c4857a9-a049-42bb-b6d9-c3597f9df509"), new XAttribute("projectFileVersionNumber", "2")));
      }

      /// <summary>
      /// Converts the xml data for library information.
      /// </summary>
      /// <param name="source">
      /// The source.
      /// </param>
      /// <returns>
      /// The converted xml data.
      /// </returns>
      private static XDocument ConvertLibraryInfo(XDocument source)
      {
         // The source is ignored; every converted file is recorded as using one fixed library id
         // at version "1", whatever the old file listed.
         return new XDocument(new XElement("LibraryInformationCollection", new XElement("LibraryInformation", new XAttribute("id", "1ee9ed28-4122-478d-95c3-42ac6d27ce37"), new XAttribute("version", "1"))));
      }

      /// <summary>
      /// Converts the xml data for product information.
      /// </summary>
      /// <param name="source">
      /// The source.
      /// </param>
      /// <param name="outputStore">
      /// The output store.
      /// </param>
      private static void ConvertProductInformation(XDocument source, ZipPackageDataStore outputStore)
      {
         // A missing or empty product part produces no AssessmentContext, Companies or Products
         // parts at all, rather than empty ones.
         if (source == null || source.Root == null)
         {
            return;
         }

         // The context is built first and assumes Id, Manufacturer/Id and Product/Id all exist; a
         // missing one throws and fails the whole conversion.
         outputStore.SaveDocument(CreateAssessmentContext(source), "AssessmentContext");
         outputStore.SaveDocument(CreateCompanies(source), "Companies");
         outputStore.SaveDocument(CreateProducts(source), "Products");
      }

      /// <summary>
      /// Converts the xml data for report options.
      /// </summary>
      /// <param name="source">
      /// The source.
      /// </param>
      /// <returns>
      /// The converted xml data.
      /// </returns>
      private static XDocument ConvertReportOptions(XDocument source)
      {
         // Returning null means no ReportOptions document is produced for this part.
         if (source == null || source.Root == null)
         {
            return null;
         }

         var root = source.Root;

         // Report status is not carried over; every converted report starts as "Draft".
         return new XDocument(
            new XElement(
               "ReportOptions", 
               CopyChildElement(root, "ReportTitle"), 
               CopyChildElement(root, "ReportSubTitle"), 
               new XElement("ReportStatus", "Draft"), 
               CopyChildElement(root, "AssessmentItemFilter"), 
               CopyChildElement(root, "Introduction"), 
               CopyChildElement(root, "Conclusion"), 
               CopyChildElement(root, "IncludeMotivationText"), 
               CopyChildElement(root, "IncludeRequirementText"), 
               new XElement(
                  "OptionalBlockData", 
                  CreateOptionalBlock("334b20b6752b4deb9e6a8fc723d6a20a", root, "IncludeTitlePagesBlock"), 
                  CreateOptionalBlock("5d2925ac30fb45cfbbeb30580e973532", root, "IncludeTocBlock"), 
                  CreateOptionalBlock(
                     "c7276da194104cbaa95798b081977f3d", root, "IncludeIdentificationBlock"), 
                  CreateOptionalBlock(
                     "621d424c637e424cbee0819d0b671442", root, "IncludeIntroductionBlock"), 
                  CreateOptionalBlock(
                     "85d5963007bf4d6395afba7e18f11746", root, "IncludeShortAssessmentTableBlock"), 
                  CreateOptionalBlock(
                     "9e5744da7b09459a8d98c4445083b0a8", root, "IncludeFullAssessmentTableBlock"), 
                  CreateOptionalBlock(
                     "b56bcd5daa624179981fb72155225bdc", root, "IncludeDeclarationOfIncorporationBlock"), 
                  CreateOptionalBlock(
                     "26dc6ec45f9a4325ad0fe0ef278be4e1", root, "IncludeConclusionBlock"), 
                  CreateOptionalBlock("de79f47aadc14dd68c3d0da02ad7c421"))));
      }

      /// <summary>
      /// Converts the xml data for requirements.
      /// </summary>
      /// <param name="source">
      /// The source.
      /// </param>
      /// <returns>
      /// The converted xml data.
      /// </returns>
      private static XDocument ConvertRequirements(XDocument source)
      {
         // Returning null means no Assessment document is produced for this part.
         if (source == null || source.Root == null)
         {
            return null;
         }

         // Only direct Requirement children of the root are converted; other elements are dropped.
         var newRequirements = from item in source.Root.Elements("Requirement")
                               select CreateNewRequirement(item);

         return new XDocument(new XElement("RequirementDataCollection", newRequirements));
      }

      /// <summary>
      /// Creates the assessment context xml data.
      /// </summary>
      /// <param name="source">
      /// The source.
      /// </param>
      /// <returns>
      /// The created xml data.
      /// </returns>
      private static XDocument CreateAssessmentContext(XDocument source)
      {
         // AssessmentContext
         return new XDocument(
            new XElement(
               "AsessementContext", 
               new XAttribute("id", source.Root.Element("Id").Value), 
               new XElement(
                  "Manufacturer", 
                  new XAttribute("refId", source.Root.Element("Manufacturer").Element("Id").Value)), 
               new XElement("Product", 
                  new XAttribute("refId", source.Root.Element("Product").Element("Id").Value))));
      }

      /// <summary>
      /// Creates the companies xml data.
      /// </summary>
      /// <param name="source">
      /// The source.
      /// </param>
      /// <returns>
      /// The created xml data.
      /// </returns>
      private static XDocument CreateCompanies(XDocument source)
      {
         // Returns null when the source or its Manufacturer element is missing, so no companies
         // are written.
         if (source == null || source.Root == null)
         {
            return null;
         }

         var root = source.Root.Element("Manufacturer");
         if (root == null)
         {
            return null;
         }

         // companies file
         return new XDocument(
            new XElement("CompanyCollection", 
               new XElement(
                  "Company", 
                  new XAttribute("id", root.Element("Id").Value), 
                  CopyChildElement(root, "BusinessName"), 
                  CopyChildElement(root, "Address"), 
                  CopyChildElement(root, "TelephoneNumber"), 
                  CopyChildElement(root, "FaxNumber"), 
                  CopyChildElement(root, "WebSite", "Website"), 
                  CopyChildElement(root, "EmailAdress", "EmailAddress"))));
      }

      /// <summary>
      /// Creates the new requirement xml data.
      /// </summary>
      /// <param name="old">
      /// Xml element with information from old project file.
      /// </param>
      /// <returns>
      /// The created xml data.
      /// </returns>
      private static XElement CreateNewRequirement(XElement old)
      {
         // Only the id, Level and Verdict are kept; every other part of the old requirement is
         // dropped.
         Contract.Requires(old != null);

         var requirement = new XElement(
            "RequirementData", 
            CopyAttribute(old, "id", "requirementId"), 
            CopyChildElement(old, "Level"), 
            CopyChildElement(old, "Verdict"));

         return requirement;
      }

      /// <summary>
      /// Creates the new optional blocks.
      /// </summary>
      /// <param name="id">
      /// The block id in the document.
      /// </param>
      /// <param name="root">
      /// The root element of the old report options part.
      /// </param>
      /// <param name="optionElementName">
      /// The option element name.
      /// </param>
      /// <returns>
      /// The created xml data.
      /// </returns>
      private static XElement CreateOptionalBlock(string id, XElement root, string optionElementName)
      {
         // The id must be non-empty and root non-null; Selected records only whether the option
         // element exists.
         Contract.Requires(!string.IsNullOrEmpty(id));
         Contract.Requires(root != null);
         Contract.Requires(!string.IsNullOrEmpty(optionElementName));

         var block = new XElement(
            "OptionalBlockData", 
            new XElement("BlockId", id), 
            new XElement("Selected", root.Element(optionElementName) != null));

         return block;
      }

      /// <summary>
      /// Creates the new optional blocks.
      /// </summary>
      /// <param name="id">
      /// The block id in the document.
      /// </param>
      /// <returns>
      /// The created xml data.
      /// </returns>
      private static XElement CreateOptionalBlock(string id)
      {
         // Used for blocks with no matching old option; they are always selected.
         Contract.Requires(!string.IsNullOrEmpty(id));

         var block = new XElement(
            "OptionalBlockData", 
            new XElement("BlockId", id), 
            new XElement("Selected", true));

         return block;
      }

      /// <summary>
      /// Creates the products xml data.
      /// </summary>
      /// <param name="source">
      /// The source.
      /// </param>
      /// <returns>
      /// The created xml data.
      /// </returns>
      private static XDocument CreateProducts(XDocument source)
      {
         // Returns null when the source or its Product element is missing, so no products are
         // written.
         if (source == null || source.Root == null)
         {
            return null;
         }

         var root = source.Root.Element("Product");
         if (root == null)
         {
            return null;
         }

         // The old file holds one product, so the collection always has exactly one product; its
         // Id element must exist or this throws.
         return new XDocument(
            new XElement("ProductCollection", 
               new XElement(
                  "Product", 
                  new XAttribute("id", root.Element("Id").Value), 
                  CopyChildElement(root, "ProductName"), 
                  CopyChildElement(root, "CommercialName"), 
                  CopyChildElement(root, "Model"), 
                  CopyChildElement(root, "Serie"), 
                  CopyChildElement(root, "SerialNumber"), 
                  CopyChildElement(root, "YearOfManufacturing"), 
                  CopyChildElement(root, "Function"))));
      }
   }
}
