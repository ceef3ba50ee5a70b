/*
 * Holds one verdict for a requirement: a VerdictValue plus a free-text description. Each raises a
 * property-change notification only when the assigned value differs from the stored one. The
 * owning Requirement is reached through Parent, which stores it via the base class's SetParent.
 */
using System.ComponentModel;
using CommonServiceLocator;

namespace Valrozo.ReqMan.Model
{
    public class Verdict : RequirementChildBase
    {
        #region " Fields "
        private string description;
        private VerdictValue value;
        #endregion

        #region " Properties "
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                if (value != description)
                {
                    description = value;
                    NotifyPropertyChanged("Description");
                }
            }
        }

        public bool HasData
        {
            get
            {
                // True once anything departs from the default state. For example, Value Open with
                // a null or empty description gives false, while Open with any text, or any other
                // value, gives true.
                return Value != VerdictValue.Open || !string.IsNullOrEmpty(Description);
            }
        }

        public VerdictValue Value
        {
            get
            {
                return value;
            }
            set
            {
                if (value != this.value)
                {
                    this.value = value;
                    NotifyPropertyChanged("Value");
                }
            }
        }
        #endregion

        /// <summary>
        /// Copies only Description and Value, so the clone has no parent.
        /// </summary>
        public Verdict Clone()
        {
            return new Verdict()
            {
                Description = this.Description,
                Value = this.Value,
            };
        }

        #region " RequirementChildBase "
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
        #endregion
    }
}
