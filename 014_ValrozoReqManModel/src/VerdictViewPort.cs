/*
 * Presents the verdict of one requirement as seen through an assessment strategy, which decides
 * the displayed value, the description, and whether a verdict may be set or a section assessed.
 * The value is computed once at construction and then cached. Handlers on the requirement's own
 * and descendant property changes recompute it from the strategy and raise a Value notification
 * only when it differs. GetFirstVerdict gives callers the requirement's first stored Verdict,
 * creating an Open one when none exists and the strategy allows setting it.
 */
using System;
using System.Linq;
using System.ComponentModel;
using CommonServiceLocator;
using Valrozo.Document.Model;

namespace Valrozo.ReqMan.Model
{
    public class VerdictViewPort : ModelBase, IVerdict
    {
        #region " Fields "
        private Requirement requirement;
        private IAssessmentStrategy strategy;
        private VerdictValue value;
        #endregion

        #region " Constructors "
        /// <summary>
        /// Creates a VerdictViewPort class instance.
        /// </summary>
        /// <param name="strategy">
        /// The strategy for getting the verdict settings.
        /// </param>
        /// <param name="requirement">
        /// The requirement whose verdict(s) should be used.
        /// The value can be null.
        /// </param>
        public VerdictViewPort(IAssessmentStrategy strategy, Requirement requirement)
        {
            // Only the strategy is mandatory. A null requirement is passed on to the strategy, and
            // the instance then keeps no Id and hooks no events.
            if(strategy == null)
            {
                throw new ArgumentNullException("strategy", "strategy is null.");
            }

            // Sættes de to eksterne referencser her
            this.requirement = requirement;
            this.strategy = strategy;

            // Seeds the cached value before the requirement events are hooked, so the first change
            // event compares against a computed value.
            SetValue(this.strategy.GetVerdictValue(this.requirement));

            if (this.requirement != null)
            {
                Id = this.requirement.Id;
                this.requirement.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Requirement_PropertyChanged);
                this.requirement.DescendantPropertyChangedEvent += new EventHandler<DescendantPropertyChangedEventEventArgs>(Requirement_DescendantPropertyChangedEvent);
            }
        }
        #endregion

        #region " Properties "
        public bool CanAssessSection
        {
            get
            {
                return strategy.CanAssessSection(requirement);
            }
        }

        public bool CanSetVerdict
        {
            get
            {
                return strategy.CanSetVerdict(requirement);
            }
        }

        public string Description
        {
            get
            {
                // Not cached: the strategy is asked on each read.
                return this.strategy.GetVerdictDescription(requirement);
            }
        }
        
        public VerdictValue Value
        {
            get
            {
                return value;
            }
        }
        #endregion

        public Verdict GetFirstVerdict()
        {
            if (requirement == null)
            {
                return null;
            }
            Verdict verdict = requirement.Verdicts.FirstOrDefault();

            if (verdict != null)
            {
                return verdict;
            }
            else if (CanSetVerdict)
            {
                // Reached only when the requirement has no verdicts. With CanSetVerdict false, the
                // method returns null instead.
                return AddNewVerdict();
            }
            return null;
        }

        private Verdict AddNewVerdict()
        {
            if (requirement == null)
            {
                throw new InvalidOperationException("There is no requirement to which a verdict can be added");
            }
            Verdict verdict = new Verdict();

            verdict.Value = VerdictValue.Open;

            requirement.Add( verdict );
            return verdict;
        }

        #region " Event handlers "
        private void Requirement_DescendantPropertyChangedEvent(object sender, DescendantPropertyChangedEventEventArgs e)
        {
            VerdictValue newValue = strategy.GetVerdictValue(requirement);
            if (value != newValue)
            {
                SetValue(newValue);
            }
            else
            {
                // Sets Handled only when the descendant change leaves the computed verdict as it
                // was. When the verdict moved, the flag is left untouched.
                e.Handled = true;
            }
        }

        private void Requirement_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            VerdictValue newValue = strategy.GetVerdictValue(requirement);
            if (value != newValue)
            {
                SetValue(newValue);
            }
        }

        /// <summary>
        /// Assigns and notifies unconditionally; the handlers do the equality check before calling
        /// it.
        /// </summary>
        private void SetValue(VerdictValue value)
        {
            this.value = value;
            NotifyPropertyChanged("Value");
        }
        #endregion
    }
}
