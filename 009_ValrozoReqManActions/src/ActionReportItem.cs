/*
 * Holds the values of one action as shown in a row of the action table; every property is set once
 * in the constructor and is read-only to callers.
 */
using System.Diagnostics.Contracts;

using Valrozo.ReqMan.Actions.Model;

namespace Valrozo.ReqMan.Actions
{
    using Valrozo.ReqMan.Model;
    using Valrozo.ReqMan.Reporting;

    public class ActionReportItem
    {
        #region Constructors and Destructors

        /// <summary>
        /// Note the order: requirementId comes before requirement, so swapping those two string
        /// arguments still compiles but mixes up the fields.
        /// </summary>
        public ActionReportItem(string id, bool completed, string description, string priority, string responsiblePerson, string requirementId, string requirement)
        {
            this.Id = id;
            this.Completed = completed;
            this.Description = description;
            this.Priority = priority;
            this.ResponsiblePerson = responsiblePerson;
            this.Requirement = requirement;
            this.RequirementId = requirementId;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Shown in the completed column as the localized yes or no text rather than as a boolean.
        /// </summary>
        public bool Completed { get; private set; }

        public string Description { get; private set; }

        public string Id { get; private set; }

        public string Priority { get; private set; }

        public string Requirement { get; private set; }

        public string RequirementId { get; private set; }

        public string ResponsiblePerson { get; private set; }

        #endregion
    }
}
