using Microsoft.Practices.Prism.Events;

namespace Valrozo.ReqMan.Infrastructure.UI
{
    /// <summary>
    /// This composite presentation event specifies the item selection
    /// change that other selections need to follow. Could be for section, 
    /// or checklist text.
    /// </summary>
    public class ItemSelectionChangedEvent : CompositePresentationEvent<ItemSelectionChangedEventArgs>
    {
    }
}
