/*
 * Builds report data by turning every action in the repository into a flat ActionReportItem array
 * under the key "ActionListItems". GetData reads the repository again on each call, so an array
 * already returned does not change when actions change later.
 */
using Valrozo.ReqMan.Actions.Model;
using Valrozo.ReqMan.Reporting;
using System;
using System.Diagnostics.Contracts;
using System.Linq;

namespace Valrozo.ReqMan.Actions
{
    public class ActionListReportDataProvider : IReportDataProvider
    {
        public const string Key = "ActionListItems";

        private readonly Valrozo.ReqMan.Actions.Model.IActionRepository actionRepository;

        public ActionListReportDataProvider(Valrozo.ReqMan.Actions.Model.IActionRepository actionRepository)
        {
            Contract.Requires<System.ArgumentNullException>(!(actionRepository == null), "actionRepository is null.");
            this.actionRepository = actionRepository;
        }

        public object GetData()
        {
            // A missing priority or responsible person becomes a null field in the item instead of
            // a dereference; the Id comes through the ModelBase cast.
            return (from action in this.actionRepository.GetAll()
                    select new ActionReportItem((action as Valrozo.ReqMan.Model.ModelBase).Id, action.Completed, action.Description, (action.Priority != null) ? action.Priority.Title : null, (action.ResponsiblePerson != null) ? action.ResponsiblePerson.FullName : null, action.RequirementId, action.RequirementNumber)).ToArray<ActionReportItem>();
        }

        public string GetKey()
        {
            // Returns the same text as the Key constant, so the two must be kept in step.
            return "ActionListItems";
        }
    }
}
