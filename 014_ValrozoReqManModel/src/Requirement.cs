using System.Collections.Generic;
using System.Linq;

namespace Valrozo.ReqMan.Model
{
    /// <summary>
    /// A node of the assessment tree: a section, an extract of a section or a question of an
    /// extract. Its verdicts and its child requirements are both its children. Only a section has a
    /// check level; it decides whether the section itself (Level1), its extracts (Level2) or their
    /// questions (Level3) are assessed.
    /// </summary>
    public class Requirement : RequirementChildBase
    {
        #region " Fields "
        private RequirementType requirementType;
        private SectionCheckLevel sectionCheckLevel;
        #endregion

        public Requirement(SectionCheckLevel sectionCheckLevel)
        {
            this.sectionCheckLevel = sectionCheckLevel;
        }

        #region " Properties "
        public IEnumerable<Requirement> ExtractChildItems
        {
            get { return Requirements.Where(x => x.RequirementType == RequirementType.Extract); }
        }

        public bool HasChildSections
        {
            get { return Requirements.Any(x => x.RequirementType == RequirementType.Section); }
        }

        /// <summary>
        /// A section always has its check level to keep; any other requirement only a verdict that
        /// holds data.
        /// </summary>
        public bool HasData
        {
            get { return SectionCheckLevel != SectionCheckLevel.None || Verdicts.Any(x => x.HasData); }
        }

        public bool HasExtractChildItems
        {
            get { return ExtractChildItems.Any(); }
        }

        /// <summary>
        /// The next section of the whole tree in document order, or null after the last one.
        /// </summary>
        public Requirement NextSection
        {
            get { return SectionAtOffset(1); }
        }

        public Requirement Parent
        {
            get
            {
                return (Requirement)parent;
            }
            set
            {
                if (value != Parent)
                {
                    SetParent(value);
                }
            }
        }

        public Requirement PreviousSection
        {
            get { return SectionAtOffset(-1); }
        }

        /// <summary>
        /// The questions below this requirement. Child sections hold their own questions, so the
        /// search does not enter them.
        /// </summary>
        public IEnumerable<Requirement> QuestionDescendantItems
        {
            get
            {
                return Requirements
                    .Where(x => x.RequirementType != RequirementType.Section)
                    .SelectMany(x => x.RequirementType == RequirementType.Question ? new[] { x } : x.QuestionDescendantItems);
            }
        }

        public IEnumerable<Requirement> Requirements
        {
            get { return ChildrenOfType<Requirement>(); }
        }

        public RequirementType RequirementType
        {
            get
            {
                return requirementType;
            }
            set
            {
                if (value != requirementType)
                {
                    requirementType = value;
                    NotifyPropertyChanged("RequirementType");
                }
            }
        }

        public SectionCheckLevel SectionCheckLevel
        {
            get { return sectionCheckLevel; }
        }

        public IEnumerable<Verdict> Verdicts
        {
            get { return ChildrenOfType<Verdict>(); }
        }
        #endregion

        public void Add(RequirementChildBase item)
        {
            InternalInsert(Count, item, true);
        }

        public int GetOwnVerdictCount()
        {
            return Verdicts.Count();
        }

        public int GetOwnVerdictCount(VerdictValue value)
        {
            return Verdicts.Count(x => x.Value == value);
        }

        /// <summary>
        /// True when the level differs and the items assessed at the current level hold verdict
        /// data, which the change would take away from them.
        /// </summary>
        public bool NeedConvertionToLevel(SectionCheckLevel level)
        {
            return level != SectionCheckLevel && AssessedItems(SectionCheckLevel).Any(x => x.Verdicts.Any(verdict => verdict.HasData));
        }

        /// <summary>
        /// Removes the verdicts of this requirement and of its extracts and questions; child
        /// sections keep theirs.
        /// </summary>
        public void ResetRequirement()
        {
            foreach (var item in OwnItems())
            {
                item.RemoveVerdicts();
            }
        }

        /// <summary>
        /// Resets this section and every section below it, then gives each item assessed at its
        /// section's level one verdict of the given value. Sections without extracts have nothing
        /// to assess.
        /// </summary>
        public void ResetChildSectionsAndSelfTo(VerdictValue value)
        {
            foreach (var section in SectionsAndSelf())
            {
                section.ResetRequirement();

                if (section.HasExtractChildItems)
                {
                    foreach (var item in section.AssessedItems(section.SectionCheckLevel))
                    {
                        item.Add(new Verdict { Value = value });
                    }
                }
            }
        }

        /// <summary>
        /// Sets the check level, then removes the verdicts of this section, its extracts and its
        /// questions where the strategy no longer lets a verdict be set at the new level.
        /// </summary>
        public void SetSectionCheckLevel(SectionCheckLevel level, IAssessmentStrategy strategy)
        {
            if (level == sectionCheckLevel)
            {
                return;
            }

            sectionCheckLevel = level;
            NotifyPropertyChanged("SectionCheckLevel");

            foreach (var item in OwnItems().Where(x => !strategy.CanSetVerdict(x)))
            {
                item.RemoveVerdicts();
            }
        }

        /// <summary>
        /// Sets the level of this section and of every section below it that the strategy lets be
        /// assessed.
        /// </summary>
        public void SetSectionCheckLevelOfChildSectionsAndSelfTo(SectionCheckLevel level, IAssessmentStrategy strategy)
        {
            foreach (var section in SectionsAndSelf().Where(strategy.CanAssessSection))
            {
                section.SetSectionCheckLevel(level, strategy);
            }
        }

        private IEnumerable<Requirement> AssessedItems(SectionCheckLevel level)
        {
            switch (level)
            {
                case SectionCheckLevel.Level1:
                    return new[] { this };
                case SectionCheckLevel.Level2:
                    return ExtractChildItems;
                case SectionCheckLevel.Level3:
                    return QuestionDescendantItems;
                default:
                    return Enumerable.Empty<Requirement>();
            }
        }

        private IEnumerable<T> ChildrenOfType<T>()
        {
            return children == null
                       ? Enumerable.Empty<T>()
                       : children.OfType<T>();
        }

        private IEnumerable<Requirement> OwnItems()
        {
            return new[] { this }.Concat(ExtractChildItems).Concat(QuestionDescendantItems).ToArray();
        }

        private void RemoveVerdicts()
        {
            foreach (var verdict in Verdicts.ToArray())
            {
                Remove(verdict);
            }
        }

        private Requirement SectionAtOffset(int offset)
        {
            var sections = ((Requirement)Root).SectionsAndSelf().ToList();
            int index = sections.IndexOf(this);

            if (index < 0 || index + offset < 0 || index + offset >= sections.Count)
            {
                return null;
            }

            return sections[index + offset];
        }

        private IEnumerable<Requirement> SectionsAndSelf()
        {
            return DescendantsAndSelfByType<Requirement>().Where(x => x.RequirementType == RequirementType.Section).ToArray();
        }
    }
}
