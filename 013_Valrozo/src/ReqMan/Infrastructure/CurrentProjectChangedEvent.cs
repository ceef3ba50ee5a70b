namespace Valrozo.ReqMan.Infrastructure {
    using System;
    using Microsoft.Practices.Prism.Events;
    using Valrozo.ReqMan.Model;

    /// <summary>
    /// Represents the event args for the Current Project Changed event.
    /// </summary>
    [Serializable]
    public class CurrentProjectChangedEventArgs : EventArgs {
        /// <summary>
        /// Initializes a new instance of the CurrentProjectChangedEventArgs class.
        /// </summary>
        /// <param name="project">The project.</param>
        public CurrentProjectChangedEventArgs(IProject project) {
            // The project may be null; nothing here checks it.
            this.Project = project;
        }

        /// <summary>
        /// Gets the project.
        /// </summary>
        /// <returns>
        /// The currently selected project.
        /// </returns>
        public IProject Project { get; private set; }
    }

    /// <summary>
    /// Represents the event that is run when the current project is changed.
    /// </summary>
    public class CurrentProjectChangedEvent : CompositePresentationEvent<CurrentProjectChangedEventArgs> {
    }
}
