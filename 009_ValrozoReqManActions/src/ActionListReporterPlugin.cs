/*
 * Supplies the action-list reporting pieces to the reporting framework by overriding the
 * ReporterPlugin hooks, each as a lazy iterator. They yield one optional block, an HTML and a
 * print merge field for the action table, matching extensions on the assessment result field, and
 * the merge field names used for print styling.
 */
using System.Collections.Generic;

using Valrozo.ReqMan.Reporting;

namespace Valrozo.ReqMan.Actions
{
    using Valrozo.ReqMan.Actions.Model;
    using Valrozo.ReqMan.Model;

    internal class ActionListReporterPlugin : ReporterPlugin
    {
        #region Public Methods and Operators

        public override IEnumerable<OptionalBlock> GetOptionalBlocks()
        {
            // The first argument is a fixed identifier string, and the block content comes from
            // ReportingResource.ActionListBlock.
            yield return new OptionalBlock("de79f47aadc14dd68c3d0da02ad7c421", "ActionListTable", ReportingResource.ActionListBlock, 80);
        }

        public override IEnumerable<IHtmlMergeField> GetHtmlMergeFields()
        {
            yield return new ActionTableHtmlMergeField("ActionList");
        }

        public override IEnumerable<IPrintMergeField> GetPrintMergeFields()
        {
            yield return new ActionTablePrintMergeField("ActionList");
        }

        public override IEnumerable<IHtmlMergeFieldExtension> GetHtmlMergeFieldsExtensions()
        {
            yield return new ActionTableHtmlMergeFieldExtension("AssessmentResult");
        }

        public override IEnumerable<IPrintMergeFieldExtension> GetPrintMergeFieldsExtensions()
        {
            yield return new ActionTablePrintMergeFieldExtension("AssessmentResult");
        }

        public override IEnumerable<string> PrintGetMergeFieldNamesUsedToSetStyleInfo()
        {
            // Names come in caption and value pairs, one pair per action table column, in the same
            // order as the table's columns.
            yield return "ActionCompletedCaption";
            yield return "ActionCompleted";
            yield return "ActionDescriptionCaption";
            yield return "ActionDescription";
            yield return "ActionPriorityCaption";
            yield return "ActionPriority";
            yield return "ActionAssignedToCaption";
            yield return "ActionAssignedTo";
            yield return "ActionRequirementCaption";
            yield return "ActionRequirement";
        }

        #endregion
    }
}
