namespace Valrozo.ReqMan.Infrastructure.UI
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using Infralution.Licensing;
    using Microsoft.Practices.Prism.Commands;
    using Valrozo.ReqMan.Infrastructure.UI.Source.Licensing;

    /// <summary>
    ///     Defines model for evaluation registration form.
    /// </summary>
    public class EvaluationFormModel
    {
        #region Fields

        /// <summary>
        /// Backing field for the custom CloseDialogRequest accessors; it is read once into a local
        /// when the event is raised.
        /// </summary>
        private EventHandler<EventArgs> closeDialogRequest;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="EvaluationFormModel" /> class.
        /// </summary>
        /// <param name="applicationName">Application name.</param>
        /// <param name="internetDomain">Internet domain.</param>
        /// <param name="evaluationMonitorKey">Evaluation monitor registry key.</param>
        /// <param name="canExpire">Indicates whether evaluation can expire.</param>
        /// <param name="evaluationPeriod">Evaluation period in days.</param>
        /// <param name="extendedEvaluationPeriod">Extended evaluation period in days.</param>
        /// <exception cref="ArgumentException">Exception is thrown when <paramref name="applicationName" /> is <c>null</c> or empty.</exception>
        /// <exception cref="ArgumentException">Exception is thrown when <paramref name="evaluationMonitorKey" /> is <c>null</c> or empty.</exception>
        public EvaluationFormModel(
            string applicationName,
            string internetDomain,
            string evaluationMonitorKey,
            bool canExpire,
            int evaluationPeriod,
            int extendedEvaluationPeriod)
        {
            // All three strings are checked before any state is set, so a rejected argument leaves
            // no registry monitor created.
            if (string.IsNullOrEmpty(applicationName))
            {
                throw new ArgumentException("applicationName is null or empty.", "applicationName");
            }

            if (string.IsNullOrEmpty(evaluationMonitorKey))
            {
                throw new ArgumentException("evaluationMonitorKey is null or empty.", "evaluationMonitorKey");
            }

            if (string.IsNullOrEmpty(internetDomain))
            {
                throw new ArgumentException("internetDomain is null or empty.", "internetDomain");
            }

            // initialize
            RequiredAction = EvaluationFormResult.ExitApplication;
            ApplicationName = applicationName;
            InternetDomain = internetDomain;
            // Zero or negative periods fall back to 30 days, e.g. 0 gives 30.
            EvaluationPeriod = evaluationPeriod > 0 ? evaluationPeriod : 30;
            // The extended period is never shorter than the normal one, e.g. period 30 with
            // extended 20 gives 30, while extended 45 stays 45.
            ExtendedEvaluationPeriod = extendedEvaluationPeriod > EvaluationPeriod
                                           ? extendedEvaluationPeriod
                                           : EvaluationPeriod;
            CanExpire = canExpire;

            // The monitor reads and records first-use data under the given registry key, and the
            // day counts below come from it.
            EvaluationMonitor = new RegistryEvaluationMonitor(evaluationMonitorKey);

            EvaluationMessage = String.Format(CultureInfo.CurrentCulture, LicensingResource.EvaluationMessageInstructions, ApplicationName);

            // This must run after the monitor, CanExpire and both periods are set, because it
            // reads all of them.
            CheckIfEvaluationCanBeContinued();

            // configure commands
            RegisterCommand = new DelegateCommand<EmptyCommandParameter>(
                OnRegisterCommandExecute,
                OnCanRegisterCommand);
            ExitCommand = new DelegateCommand<EmptyCommandParameter>(
                OnExitCommandExecute,
                OnCanExitCommand);
            ContinueEvaluationCommand = new DelegateCommand<EmptyCommandParameter>(
                OnContinueEvaluationCommandExecute,
                OnCanContinueEvaluationCommand);
            BuyCommand = new DelegateCommand<EmptyCommandParameter>(OnBuyCommandExecute);
            MoreInformationCommand = new DelegateCommand<EmptyCommandParameter>(OnMoreInformationCommandExecute);
        }

        #endregion

        #region Events

        /// <summary>
        /// Add and remove swap the delegate with a compare-and-exchange loop, so concurrent
        /// subscribers are not lost without taking a lock.
        /// </summary>
        public event EventHandler<EventArgs> CloseDialogRequest
        {
            add
            {
                EventHandler<EventArgs> handler = this.closeDialogRequest;
                EventHandler<EventArgs> prevHandler;
                do
                {
                    prevHandler = handler;
                    EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate.Combine(prevHandler, value);
                    // If another thread changed the field since it was read, CompareExchange
                    // returns that newer value and the loop retries with it.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.closeDialogRequest, newHandler, prevHandler);
                }
                while (handler != prevHandler);
            }

            remove
            {
                EventHandler<EventArgs> handler = this.closeDialogRequest;
                EventHandler<EventArgs> prevHandler;
                do
                {
                    prevHandler = handler;
                    EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate.Remove(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.closeDialogRequest, newHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets application name.
        /// </summary>
        public string ApplicationName { get; private set; }

        /// <summary>
        /// Gets buy command.
        /// </summary>
        public DelegateCommand<EmptyCommandParameter> BuyCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating whether evaluation can be continued.
        /// </summary>
        public bool CanContinueEvaluation { get; private set; }

        /// <summary>
        /// Gets a value indicating whether evaluation can expire.
        /// </summary>
        public bool CanExpire { get; private set; }

        /// <summary>
        /// Gets continue evaluation command.
        /// </summary>
        public DelegateCommand<EmptyCommandParameter> ContinueEvaluationCommand { get; private set; }

        /// <summary>
        /// Gets days left in evaluation period.
        /// </summary>
        public int DaysLeftInEvaluationPeriod
        {
            get
            {
                // An invalid monitor reports zero days left, which is the same as a fully used
                // period.
                if (EvaluationMonitor == null || EvaluationMonitor.Invalid)
                {
                    return 0;
                }

                // The result is clamped at zero, e.g. period 30 with 12 days in use gives 18, and
                // 35 days in use gives 0 rather than -5.
                return EvaluationMonitor.DaysInUse >= EvaluationPeriod
                           ? 0
                           : EvaluationPeriod - EvaluationMonitor.DaysInUse;
            }
        }

        /// <summary>
        /// Gets days left in extended evaluation period.
        /// </summary>
        public int DaysLeftInExtendedEvaluationPeriod
        {
            get
            {
                if (EvaluationMonitor == null || EvaluationMonitor.Invalid)
                {
                    return 0;
                }

                // Same clamping against the extended period, e.g. extended 45 with 40 days in use
                // gives 5.
                return EvaluationMonitor.DaysInUse >= ExtendedEvaluationPeriod
                           ? 0
                           : ExtendedEvaluationPeriod - EvaluationMonitor.DaysInUse;
            }
        }

        /// <summary>
        /// Gets evaluation message.
        /// </summary>
        public string EvaluationMessage { get; private set; }

        /// <summary>
        /// Gets evaluation monitor.
        /// </summary>
        internal EvaluationMonitor EvaluationMonitor { get; private set; }

        /// <summary>
        /// Gets evaluation period.
        /// </summary>
        public int EvaluationPeriod { get; private set; }

        /// <summary>
        /// Gets evaluation period message.
        /// </summary>
        public string EvaluationPeriodMessage { get; private set; }

        /// <summary>
        /// Gets exit command.
        /// </summary>
        public DelegateCommand<EmptyCommandParameter> ExitCommand { get; private set; }

        /// <summary>
        /// Gets extended evaluation period.
        /// </summary>
        public int ExtendedEvaluationPeriod { get; private set; }

        /// <summary>
        /// Gets internet domain.
        /// </summary>
        public string InternetDomain { get; private set; }

        /// <summary>
        /// Gets more information command.
        /// </summary>
        public DelegateCommand<EmptyCommandParameter> MoreInformationCommand { get; private set; }

        /// <summary>
        /// Gets register command.
        /// </summary>
        public DelegateCommand<EmptyCommandParameter> RegisterCommand { get; private set; }

        /// <summary>
        /// Gets required action.
        /// </summary>
        public EvaluationFormResult RequiredAction { get; private set; }

        #endregion

        #region Protected methods

        /// <summary>
        /// Raises the <see cref="CloseDialogRequest" /> event.
        /// </summary>
        /// <param name="e">Event args.</param>
        protected virtual void OnCloseDialogRequestRaised(EventArgs e)
        {
            // Copying the field to a local lets a handler that unsubscribes, as the form does, run
            // without affecting this invocation.
            EventHandler<EventArgs> handler = this.closeDialogRequest;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Checks if evaluation can be continued.
        /// </summary>
        private void CheckIfEvaluationCanBeContinued()
        {
            // These defaults stand when there is no monitor: continuing is not allowed and the
            // message is the indeterminate one.
            CanContinueEvaluation = false;
            EvaluationPeriodMessage = LicensingResource.IndeterminedEvaluationPeriodMessage;
            if (EvaluationMonitor != null)
            {
                // When the trial cannot expire, continuing is always allowed and the message shows
                // first-use date and days in use instead of a countdown.
                if (!CanExpire)
                {
                    CanContinueEvaluation = true;
                    EvaluationPeriodMessage = String.Format(
                        CultureInfo.CurrentCulture,
                        LicensingResource.EvaluationMessage,
                        EvaluationMonitor.FirstUseDate,
                        EvaluationMonitor.DaysInUse,
                        ApplicationName);
                    return;
                }

                // Continuing depends on the extended period, not the normal one, and is refused
                // when the monitor is invalid whatever the day count.
                CanContinueEvaluation = EvaluationMonitor.DaysInUse <= ExtendedEvaluationPeriod
                                        && !EvaluationMonitor.Invalid;

                // Checked first because an extended period with no days left implies the normal
                // period is also used up.
                if (DaysLeftInExtendedEvaluationPeriod == 0)
                {
                    EvaluationPeriodMessage = LicensingResource.ExpiredEvaluationMessage;
                }
                else if (DaysLeftInEvaluationPeriod == 0)
                {
                    EvaluationPeriodMessage = String.Format(
                        CultureInfo.CurrentCulture,
                        LicensingResource.DayOfEvaluationMessage,
                        EvaluationMonitor.DaysInUse,
                        ExtendedEvaluationPeriod);
                }
                else
                {
                    EvaluationPeriodMessage = String.Format(
                        CultureInfo.CurrentCulture,
                        LicensingResource.DayOfEvaluationMessage,
                        EvaluationMonitor.DaysInUse,
                        ExtendedEvaluationPeriod);
                }
            }
        }

        /// <summary>
        /// Handles buy command execution.
        /// </summary>
        /// <param name="obj">Empty command parameter.</param>
        private void OnBuyCommandExecute(EmptyCommandParameter obj)
        {
            // The application name is inserted into the purchase path unencoded.
            Process.Start(String.Format(CultureInfo.InvariantCulture, @"http://www.vendor.example/apphub/purchase/{0}", ApplicationName));
        }

        /// <summary>
        /// Handles continue evaluation command evaluation method.
        /// </summary>
        /// <param name="arg">Empty command parameter.</param>
        /// <returns><c>true</c> if execution can proceed, <c>false</c> otherwise.</returns>
        private bool OnCanContinueEvaluationCommand(EmptyCommandParameter arg)
        {
            return true;
        }

        /// <summary>
        /// Handles exit command can execute method.
        /// </summary>
        /// <param name="arg">Empty command parameter.</param>
        /// <returns><c>true</c> if execution can proceed, <c>false</c> otherwise.</returns>
        private bool OnCanExitCommand(EmptyCommandParameter arg)
        {
            return true;
        }

        /// <summary>
        /// Handles register command can execute method.
        /// </summary>
        /// <param name="arg">Empty command parameter.</param>
        /// <returns><c>true</c> if execution can proceed, <c>false</c> otherwise.</returns>
        private bool OnCanRegisterCommand(EmptyCommandParameter arg)
        {
            return true;
        }

        /// <summary>
        /// Continue evaluation command execution method.
        /// </summary>
        /// <param name="obj">Empty command parameter.</param>
        private void OnContinueEvaluationCommandExecute(EmptyCommandParameter obj)
        {
            // RequiredAction is set before raising the close request, because the form reads it
            // right after its dialog returns.
            RequiredAction = EvaluationFormResult.ContinueEvaluation;
            OnCloseDialogRequestRaised(EventArgs.Empty);
        }

        /// <summary>
        /// Exit command execution method.
        /// </summary>
        /// <param name="obj">Empty command parameter.</param>
        private void OnExitCommandExecute(EmptyCommandParameter obj)
        {
            RequiredAction = EvaluationFormResult.ExitApplication;
            OnCloseDialogRequestRaised(EventArgs.Empty);
        }

        /// <summary>
        /// Handles more information command execution.
        /// </summary>
        /// <param name="obj">Empty command parameter.</param>
        private void OnMoreInformationCommandExecute(EmptyCommandParameter obj)
        {
            Process.Start(String.Format(CultureInfo.InvariantCulture, @"http://www.{0}", InternetDomain));
        }

        /// <summary>
        /// Register command execution method.
        /// </summary>
        /// <param name="obj">Empty command parameter.</param>
        private void OnRegisterCommandExecute(EmptyCommandParameter obj)
        {
            // As with the other closing commands, the result is stored before the dialog is asked
            // to close.
            RequiredAction = EvaluationFormResult.Register;
            OnCloseDialogRequestRaised(EventArgs.Empty);
        }
        #endregion
    }
}
