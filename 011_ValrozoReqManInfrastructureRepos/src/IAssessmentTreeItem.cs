namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using System.Collections.Generic;
    using System.Dynamic;
    using Valrozo.ReqMan.Model;
    using Valrozo.Serialization.Xml;

    /// <summary>
    /// Interface ILocalized
    /// </summary>
    public interface ILocalized
    {
        /// <summary>
        /// Gets the language.
        /// </summary>
        /// <value>The language.</value>
        string Language { get; }
    }

    /// <summary>
    /// Interface IAssessmentTreeItem
    /// </summary>
    public interface IAssessmentTreeItem
    {
        /// <summary>
        /// Gets the children.
        /// </summary>
        /// <value>The children.</value>
        IEnumerable<IAssessmentTreeItem> Children { get; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        string Id { get; }

        /// <summary>
        /// Gets a value indicating whether [only process children].
        /// </summary>
        /// <value><c>true</c> if [only process children]; otherwise, <c>false</c>.</value>
        bool OnlyProcessChildren { get; }

        /// <summary>
        /// Gets the type of the requirement.
        /// </summary>
        /// <value>The type of the requirement.</value>
        RequirementType RequirementType { get; }

        /// <summary>
        /// Gets a value indicating whether [skip item].
        /// </summary>
        /// <value><c>true</c> if [skip item]; otherwise, <c>false</c>.</value>
        bool SkipItem { get; }
    }
}
