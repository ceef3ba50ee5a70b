using System;
using System.ComponentModel;

namespace Valrozo.ReqMan.Reporting
{
    /// <summary>
    /// Optional block
    /// </summary>
    /// <remarks>Corresponds to IF statement in template file</remarks>
    public class OptionalBlock : INotifyPropertyChanged
    {
        /// <summary>
        /// A new block always starts unselected.
        /// </summary>
        bool selected;

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionalBlock"/> class.
        /// </summary>
        /// <param name="blockId">The block id.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="displayName">Display name.</param>
        /// <param name="order">Display order.</param>
        /// <exception cref="System.ArgumentException">
        /// blockId is null or empty
        /// or
        /// displayName is null or empty
        /// or
        /// fieldName is null or empty
        /// </exception>
        public OptionalBlock(string blockId, string fieldName, string displayName, int order)
        {
            // Null and empty strings are both rejected with the same exception type; the checks
            // run in the order blockId, displayName, fieldName.
            if (string.IsNullOrEmpty(blockId))
                throw new System.ArgumentException("blockId is null or empty.");

            if (string.IsNullOrEmpty(displayName))
                throw new System.ArgumentException("displayName is null or empty.");

            if (string.IsNullOrEmpty(fieldName))
                throw new System.ArgumentException("fieldName is null or empty.");

            this.BlockId = blockId;
            this.DisplayName = displayName;
            this.FieldName = fieldName;
            // Order is not checked, so negative or duplicate values are accepted.
            this.Order = order;
        }

        /// <summary>
        /// PropertyChanged event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the block id.
        /// </summary>
        /// <value>
        /// The block id.
        /// </value>
        public string BlockId { get; private set; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets the name of the field.
        /// </summary>
        /// <value>
        /// The name of the field.
        /// </value>
        public string FieldName { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="OptionalBlock"/> is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if selected; otherwise, <c>false</c>.
        /// </value>
        public bool Selected
        {
            get { return this.selected; }
            set 
            {
                // Raise PropertyChanged only on a real change, so setting the same value twice
                // notifies nobody.
                if (this.selected == value) return;
                this.selected = value;
                OnPropertyChanged(this, new PropertyChangedEventArgs("Selected"));
            }
        }

        /// <summary>
        /// Gets the display order.
        /// </summary>
        /// <value>
        /// The display order.
        /// </value>
        public int Order { get; private set; }

        /// <summary>
        /// Clones current instanse.
        /// </summary>
        /// <returns>Cloned object.</returns>
        public OptionalBlock Clone()
        {
            // Goes through the constructor, so a clone passes the same checks. The copy starts
            // with no subscribers, so setting Selected here notifies no one, and listeners of the
            // original are not carried over.
            return new OptionalBlock(BlockId, FieldName, DisplayName, Order) { Selected = Selected };
        }

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        public virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Copy the handler to a local first, so a subscriber removed on another thread between
            // the null check and the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null)
                handler(sender, e);
        }
    }
}
