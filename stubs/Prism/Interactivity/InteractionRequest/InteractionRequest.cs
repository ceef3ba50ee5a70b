// Stand-in for Prism 4 (Microsoft.Practices.Prism.Interactivity.InteractionRequest): a view model
// raises a request with a notification, and the view that listens to Raised acts on it.
namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    using System;

    public class Notification
    {
        public object Content { get; set; }
    }

    public class InteractionRequestedEventArgs : EventArgs
    {
        public InteractionRequestedEventArgs(Notification context)
        {
            Context = context;
        }

        public Notification Context { get; private set; }
    }

    public interface IInteractionRequest
    {
        event EventHandler<InteractionRequestedEventArgs> Raised;
    }

    public class InteractionRequest<T> : IInteractionRequest where T : Notification
    {
        public event EventHandler<InteractionRequestedEventArgs> Raised;

        public void Raise(T context)
        {
            EventHandler<InteractionRequestedEventArgs> handler = Raised;
            if (handler != null)
            {
                handler(this, new InteractionRequestedEventArgs(context));
            }
        }
    }
}
