/*
 * Renders the action list as an HTML table under a given parent element. Merge asks
 * ReportDataService for the action report items, then builds a header row from StaticText captions
 * and one body row per item. It appends the finished table to the parent last, so the parent
 * changes only after all rows are built. FieldName returns the name given to the constructor.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Xml.Linq;

namespace Valrozo.ReqMan.Actions
{
    using Valrozo.ReqMan.Model;
    using Valrozo.ReqMan.Reporting;

    public class ActionTableHtmlMergeField : IHtmlMergeField
    {
        #region Constructors and Destructors

        public ActionTableHtmlMergeField(string fieldName)
        {
            // A null or empty field name fails the contract with ArgumentException.
            Contract.Requires<System.ArgumentException>(!string.IsNullOrEmpty(fieldName), "fieldName is null or empty.");
            this.fieldName = fieldName;
        }

        #endregion

        #region Public Properties

        public string FieldName
        {
            get
            {
                return fieldName;
            }
        }

        public void Merge(XElement parent, ReportDataService reportDataService, StaticText staticText, IEnumerable<IHtmlMergeFieldExtension> extensions)
        {
            var actionReportItems = reportDataService.GetActionReportItems();

            // Header cells and body cells share class names and order, so a new column needs a th
            // here and a td in the loop at the same position.
            var thead =
                new XElement("thead", 
                    new XElement("tr", 

                        // Add new column headers here.
                                 new XElement("th", new XAttribute("class", "completed"), staticText.TryGetValue("ActionCompleted")),
                                 new XElement("th", new XAttribute("class", "description"), staticText.TryGetValue("ActionDescription")),
                                 new XElement("th", new XAttribute("class", "priority"), staticText.TryGetValue("ActionPriority")),
                                 new XElement("th", new XAttribute("class", "assignedto"), staticText.TryGetValue("ActionAssignedTo")), 
                                 new XElement("th", new XAttribute("class", "requirement"), staticText.TryGetValue("ActionRequirement"))));

            // Looked up once before the loop and reused for every row's completed cell.
            var completedYes = staticText.TryGetValue("ActionCompletedYes");
            var completedNo = staticText.TryGetValue("ActionCompletedNo");

            var tbody = new XElement("tbody");
            foreach (var actionReportItem in actionReportItems)
            {
                var tr = new XElement("tr");

                // Add new columns here.
                tr.Add(new XElement("td", 
                                    new XAttribute("class", "completed"), 
                                    new XElement("p", actionReportItem.Completed ? completedYes : completedNo)));

                // Null text falls back to an empty string, so every cell still gets a p element.
                tr.Add(new XElement("td", new XAttribute("class", "description"), new XElement("p", actionReportItem.Description ?? string.Empty)));

                tr.Add(new XElement("td", new XAttribute("class", "priority"), new XElement("p", actionReportItem.Priority ?? string.Empty)));

                tr.Add(new XElement("td", new XAttribute("class", "assignedto"), new XElement("p", actionReportItem.ResponsiblePerson ?? string.Empty)));

                tr.Add(new XElement("td", new XAttribute("class", "requirement"), new XElement("p", actionReportItem.Requirement ?? string.Empty)));

                tbody.Add(tr);
            }

            // With no items, the table still holds the header and an empty tbody.
            var table = new XElement("table", new XAttribute("id", "actiontable"), thead, tbody);

            parent.Add(table);
        }

        #endregion

        #region Fields

        private readonly string fieldName;
        #endregion
    }
}
