/*
 * Event data naming the active section and requirement ids; the comments view model reads only the
 * section id and reloads when it differs from the last one it saw.
 */
using System;

namespace Valrozo.ReqMan.Core.Wpf.Views
{
    public class RequirementMediatorEventArgs : EventArgs
    {
        public RequirementMediatorEventArgs(string activeSectionId, string activeRequirementId)
        {
            ActiveRequirementId = activeRequirementId;
            ActiveSectionId = activeSectionId;
        }

        public string ActiveRequirementId { get; private set; }

        public string ActiveSectionId { get; private set; }
    }
}
