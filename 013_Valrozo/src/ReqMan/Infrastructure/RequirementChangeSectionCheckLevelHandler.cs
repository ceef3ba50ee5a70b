namespace Valrozo.ReqMan.Infrastructure
{
   using System.Diagnostics.Contracts;

   using Valrozo.ReqMan.Model;

   /// <summary>
   /// <see cref="Requirement"/> implementation for <see cref="IChangeSectionCheckLevelHandler"/>.</summary>
   internal class RequirementChangeSectionCheckLevelHandler : IChangeSectionCheckLevelHandler
   {
      /// <summary>
      /// The used assessment strategy.
      /// </summary>
      private readonly IAssessmentStrategy assessmentStrategy;

      /// <summary>
      /// Initializes a new instance of the <see cref="RequirementChangeSectionCheckLevelHandler"/> class.
      /// </summary>
      /// <param name="assessmentStrategy">
      /// The assessment Strategy.
      /// </param>
      public RequirementChangeSectionCheckLevelHandler(IAssessmentStrategy assessmentStrategy)
      {
         // The strategy is kept for the life of the handler and passed to every level change.
         Contract.Requires(assessmentStrategy != null);

         this.assessmentStrategy = assessmentStrategy;
      }

      #region IChangeSectionCheckLevelHandler Members

      /// <summary>
      /// Applies the level to the <see cref="Requirement"/>.
      /// </summary>
      /// <param name="requirement">
      /// The <see cref="Requirement"/>.
      /// </param>
      /// <param name="oldValue">
      /// The old value.
      /// </param>
      /// <param name="newValue">
      /// The new value.
      /// </param>
      public void ChangeLevel(Requirement requirement, SectionCheckLevel oldValue, SectionCheckLevel newValue)
      {
         // The old value is ignored; only the new level and the strategy decide the outcome.
         requirement.SetSectionCheckLevel(newValue, this.assessmentStrategy);
      }

      /// <summary>
      /// Determines whether changing level on <see cref="Requirement"/> requires breaking changes
      /// like removing detail.
      /// </summary>
      /// <param name="requirement">
      /// The <see cref="Requirement"/>.
      /// </param>
      /// <param name="oldValue">
      /// The old value.
      /// </param>
      /// <param name="newValue">
      /// The new value.
      /// </param>
      /// <returns>
      /// True if changing level requires breaking changes, otherwise false.
      /// </returns>
      public bool ChangingLevelRequiresBreakingChanges(Requirement requirement, SectionCheckLevel oldValue, SectionCheckLevel newValue)
      {
         // Only the new level is checked; the requirement itself decides whether moving to it
         // drops detail.
         return requirement.NeedConvertionToLevel(newValue);
      }

      #endregion
   }
}
