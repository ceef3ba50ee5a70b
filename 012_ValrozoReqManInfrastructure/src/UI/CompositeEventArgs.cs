using System;

namespace Valrozo.ReqMan.Infrastructure.UI
{
    /// <summary>
    /// This EventArgs class is meant to be used when there is no need for a 
    /// sender or other parameters, but the name of the actual event is important.
    /// </summary>
    public class CompositeEventArgs
    {
        /// <summary>
        /// Gets an empty CompositeEventArgs instance.
        /// </summary>
        public static CompositeEventArgs Empty
        {
            get
            {
                // A new instance on every read, so two Empty values are never the same reference.
                return new CompositeEventArgs();
            }
        }
    }
}
