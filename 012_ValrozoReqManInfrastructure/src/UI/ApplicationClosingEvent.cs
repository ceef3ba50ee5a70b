using Microsoft.Practices.Prism.Events;

namespace Valrozo.ReqMan.Infrastructure.UI
{
    /// <summary>
    /// This event is fired when application recieves close event.
    /// </summary>
    public class ApplicationClosingEvent : CompositePresentationEvent<CompositeEventArgs>
    {
        
    }
}
