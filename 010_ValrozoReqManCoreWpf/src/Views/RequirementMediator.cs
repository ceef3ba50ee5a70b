/*
 * Holds the active section and requirement ids and raises the matching event only when a setter
 * receives a value that differs from the current one by ordinal string comparison. Each event
 * carries both current ids.
 */
using System;

namespace Valrozo.ReqMan.Core.Wpf.Views
{
    /// <summary>
    /// The one place that knows the active section and requirement; setting either id to a new
    /// value tells every listener.
    /// </summary>
    public class RequirementMediator : IRequirementMediator
    {
        private string activeRequirementId;
        private string activeSectionId;

        public event EventHandler<RequirementMediatorEventArgs> ActiveRequirementChanged;

        public event EventHandler<RequirementMediatorEventArgs> ActiveSectionChanged;

        public string ActiveRequirementId
        {
            get { return activeRequirementId; }
            set
            {
                // Equal values, null to null included, return without raising, so selecting the
                // same requirement again fires nothing.
                if (activeRequirementId == value)
                {
                    return;
                }

                activeRequirementId = value;
                Raise(ActiveRequirementChanged);
            }
        }

        public string ActiveSectionId
        {
            get { return activeSectionId; }
            set
            {
                if (activeSectionId == value)
                {
                    return;
                }

                activeSectionId = value;
                Raise(ActiveSectionChanged);
            }
        }

        private void Raise(EventHandler<RequirementMediatorEventArgs> handler)
        {
            if (handler != null)
            {
                // Both ids are read after the field assignment, so listeners see the new value
                // together with the other current id.
                handler(this, new RequirementMediatorEventArgs(activeSectionId, activeRequirementId));
            }
        }
    }
}
