using System.Windows;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Valrozo.ReqMan.Infrastructure;

namespace Valrozo.ReqMan.Infrastructure.UI
{
    /// <summary>
    /// Used to notify how should continue the application running
    /// </summary>
    public enum CheckLicenseResult
    {
        /// <summary>
        /// CanContinue is zero, so a default or unset result means keep running.
        /// </summary>
        CanContinue = 0,
        Stop = 1,
    }
}
