/*
 * Shares the active requirement and section ids between views, with a change event declared for
 * each.
 */
using System;


namespace Valrozo.ReqMan.Core.Wpf.Views
{
    public interface IRequirementMediator
    {
        string ActiveRequirementId { get; set; }

        string ActiveSectionId { get; set; }

        event EventHandler<RequirementMediatorEventArgs> ActiveRequirementChanged;

        event EventHandler<RequirementMediatorEventArgs> ActiveSectionChanged;
    }
}
