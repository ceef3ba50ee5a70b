/*
 * Renders, for one assessment item in an HTML report, a table row for each action whose
 * RequirementId matches the item's Id, and appends the rows to a parent element. The field name
 * given at construction lets the report engine match this extension to a merge field. Extend does
 * the work and keeps no state between calls.
 */
using System.Diagnostics.Contracts;
using System.Linq;
using System.Xml.Linq;
using Valrozo.ReqMan.Reporting;

namespace Valrozo.ReqMan.Actions
{
    public class ActionTableHtmlMergeFieldExtension : IHtmlMergeFieldExtension
    {
        private readonly string fieldName;

        public ActionTableHtmlMergeFieldExtension(string fieldName)
        {
            Contract.Requires(!string.IsNullOrEmpty(fieldName));

            this.fieldName = fieldName;
        }

        public string FieldName
        {
            get { return fieldName; }
        }

        public void Extend(object currentItem, XElement parent, ReportDataService reportDataService, StaticText staticText)
        {
            // Items of any other type produce no rows, so the method does nothing for them.
            var reportItem = currentItem as AssessmentItem;
            if (reportItem == null) { return; }

            var actions = reportDataService.GetActionReportItems().Where(action => action.RequirementId == reportItem.Id);
            foreach (var action in actions)
            {
                XElement p = action.Description.WrapInParagraphIfNotNullOrEmpty();
                XElement responsiblePerson = action.ResponsiblePerson.WrapInParagraphIfNotNullOrEmpty();
                XElement priority = action.Priority.WrapInParagraphIfNotNullOrEmpty();
                // The completed text is looked up only for finished actions. Unfinished ones pass
                // null into the wrapper.
                XElement completed = (action.Completed ? staticText.TryGetValue("ActionCompleted") : null)
                               .WrapInParagraphIfNotNullOrEmpty();

                // Each row has three cells: an action icon whose alt text comes from static text,
                // then the description, then the responsible person, priority and completion text
                // stacked together.
                var tr = new XElement("tr");
                tr.Add(new XElement("td",
                                    new XAttribute("class", "col1"),
                                    new XElement("img",
                                                 new XAttribute("src", "$ResourcesFolder$/action.png"),
                                                 staticText.TryGetValue("ActionListHeading").WrapInAttributeIfNotNullOrEmpty("alt"))));
                tr.Add(new XElement("td",
                                    new XAttribute("class", "col2"),
                                    p));
                tr.Add(new XElement("td",
                                    new XAttribute("class", "col3"),
                                    responsiblePerson,
                                    priority,
                                    completed));

                parent.Add(tr);
            }
        }
    }
}
