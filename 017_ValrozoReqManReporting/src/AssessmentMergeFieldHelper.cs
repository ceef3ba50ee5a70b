/*
 * Helpers for laying out assessment items in report tables. One helper arranges section items into
 * a fixed number of columns, filling each column top to bottom. One turns an item's type into
 * title and content callbacks, so the caller decides what markup each piece becomes. One tells
 * whether an item's requirement and comment cells are joined.
 */
namespace Valrozo.ReqMan.Reporting
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Linq;

    using Valrozo.ReqMan.Infrastructure;
    using Valrozo.ReqMan.Model;

    public static class AssessmentMergeFieldHelper
    {
        #region public method

        /// <summary>
        /// Returns a rows-by-columns matrix filled top to bottom, then left to right. Cells after
        /// the last item stay null.
        /// </summary>
        public static AssessmentItem[,] CreateMatrixForShortAssessmentTable(IEnumerable<AssessmentItem> assessmentItems, int columns, bool onlyLeaves)
        {
            Contract.Requires<ArgumentNullException>(assessmentItems != null, "assessmentItems is null.");
            Contract.Requires<ArgumentOutOfRangeException>(columns > 0, "columns is not larger than 0.");

            Func<AssessmentItem, bool> isSection;

            // Non-section items are always dropped. With onlyLeaves, sections are further limited
            // to those whose CanSetOwnVerdict is true.
            if (onlyLeaves)
            {
                isSection = (item) => item.CanSetOwnVerdict && (item.Type == AssessmentItemType.SectionAsTitle || item.Type == AssessmentItemType.SectionWithContent);
            }
            else
            {
                isSection = (item) => item.Type == AssessmentItemType.SectionAsTitle || item.Type == AssessmentItemType.SectionWithContent;
            }

            AssessmentItem[] itemsArray = assessmentItems.Where(item => isSection(item)).ToArray();

            var itemCount = itemsArray.Count();

            // If no section remains, the result is a 0x0 matrix. This also keeps rows from being
            // 0, which would make the modulo below divide by zero.
            if (itemCount == 0)
            {
                return new AssessmentItem[0, 0];
            }

            // Rows are the item count divided by columns, rounded up. For example, 7 items in 3
            // columns gives 3 rows, and 2 items in 5 columns gives 1 row with columns 2 to 4 left
            // null.
            var rows = (int)Math.Ceiling((double)itemCount / (double)columns);

            var itemsInMatrix = new AssessmentItem[rows, columns];

            // Filling is column-major. With 7 items and 3 rows, item 4 goes to row 4 % 3 = 1,
            // column 4 / 3 = 1. Item 6 goes to row 0, column 2, so rows 1 and 2 of the last column
            // stay null.
            for (int item = 0; item < itemCount; item++)
            {
                var row = item % rows;
                var column = item / rows;
                itemsInMatrix[row, column] = itemsArray[item];
            }

            return itemsInMatrix;
        }

        /// <summary>
        /// Calls onCreateTitle and onCreateContent in the order the item type requires. The bool
        /// passed to onCreateTitle is true for section and extract titles and false only in the
        /// default case.
        /// </summary>
        public static void CreateRequirementContentDriver(AssessmentItem item, AssessmentItemType type, bool showRequirementContent, Action<string, bool> onCreateTitle, Action<string> onCreateContent)
        {
            Contract.Requires<ArgumentNullException>(item != null, "item is null.");
            Contract.Requires<ArgumentNullException>(onCreateTitle != null, "onCreateTitle is null.");
            Contract.Requires<ArgumentNullException>(onCreateContent != null, "onCreateContent is null.");

            switch (type)
            {
                // Title-only sections emit nothing when the title is null or empty.
                case AssessmentItemType.SectionAsTitle:
                    if (!String.IsNullOrEmpty(item.Title))
                    {
                        onCreateTitle(item.Title, true);
                    }

                    break;
                case AssessmentItemType.SectionWithContent:
                    if (!String.IsNullOrEmpty(item.Title))
                    {
                        onCreateTitle(item.Title, true);
                    }

                    if (showRequirementContent)
                    {
                        onCreateContent(item.Content);
                    }

                    break;
                // The title is derived from the XAML content. The content itself is never emitted,
                // whatever showRequirementContent says.
                case AssessmentItemType.ExtractAsTitle:
                    var content = new XamlDocumentToTitleConvertor().Convert(item.Content);

                    if (!String.IsNullOrEmpty(content))
                    {
                        onCreateTitle(content, true);
                    }

                    break;
                // These types emit either the full content or, when content is hidden, a title
                // derived from it. They never emit both.
                case AssessmentItemType.ExtractWithContent:
                case AssessmentItemType.Question:
                    if (showRequirementContent)
                    {
                        onCreateContent(item.Content);
                    }
                    else
                    {
                        var titleConvertor = new XamlDocumentToTitleConvertor();
                        var heading = titleConvertor.Convert(item.Content);
                        if (!String.IsNullOrEmpty(heading))
                        {
                            onCreateTitle(heading, true);
                        }
                    }

                    break;
                // Any other type emits its title without emphasis, then the content if requested.
                default:
                    if (!String.IsNullOrEmpty(item.Title))
                    {
                        onCreateTitle(item.Title, false);
                    }

                    if (showRequirementContent)
                    {
                        onCreateContent(item.Content);
                    }

                    break;
            }
        }

        /// <summary>
        /// True for the two title-only types. For these, the requirement cell also covers the
        /// comment column.
        /// </summary>
        public static bool MustMergeRequirementAndCommentColumns(AssessmentItem item)
        {
            Contract.Requires<ArgumentNullException>(item != null, "item is null.");

            return (item.Type == AssessmentItemType.SectionAsTitle || item.Type == AssessmentItemType.ExtractAsTitle);
        }

        #endregion
    }
}
