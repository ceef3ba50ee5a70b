using System;

namespace Valrozo.ReqMan.Infrastructure.UI
{
    /// <summary>
    /// EventArgs class to use with item selection events.
    /// </summary>
    public class ItemSelectionChangedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemSelectionChangedEventArgs"/> class.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Sender is null.
        /// </exception>
        public ItemSelectionChangedEventArgs(object sender)
        {
            // Sender is checked only here; the settable property can still be set to null
            // afterwards.
            if (sender == null)
            {
                throw new ArgumentNullException("sender", "sender is null.");
            }

            Sender = sender;
        }

        /// <summary>
        /// Gets or sets the associated SectionId.
        /// </summary>
        public string SectionId { get; set; }

        /// <summary>
        /// Gets or sets the sender.
        /// </summary>
        public object Sender { get; set; }

        /// <summary>
        /// Gets or sets the associated TextExtractId.
        /// </summary>
        public string TextExtractId { get; set; }
    }
}
