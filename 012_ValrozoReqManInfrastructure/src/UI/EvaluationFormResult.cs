using System.Windows;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Valrozo.ReqMan.Infrastructure;

namespace Valrozo.ReqMan.Infrastructure.UI
{
    /// <summary>
    /// Used to determine bahaviour when evaluation time is over
    /// </summary>
    public enum EvaluationFormResult
    {
        /// <summary>
        /// Register is zero, so a default result asks to register, not exit.
        /// </summary>
        Register = 0,
        ContinueEvaluation = 1,
        ExitApplication = 2,
    }
}
