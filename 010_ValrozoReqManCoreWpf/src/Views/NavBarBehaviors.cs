/*
 * Attached properties connect a ListBox of main navigation items to a view model without
 * code-behind. Setting SelectionChangedCommand subscribes to the ListBox's SelectionChanged, so
 * each newly selected MainWorkspaceNavigationItem is passed to the command. Setting
 * ModelChangeSelectionRequest lets the view model move the selection by raising the request with
 * an index. Both property-changed callbacks ignore any element that is not a ListBox.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Valrozo.ReqMan.Infrastructure.UI;

namespace Valrozo.ReqMan.Core.Wpf.Views
{
    public static class NavBarBehaviors
    {
        /// <summary>
        /// Both properties are registered with a change callback, and that callback is where the
        /// ListBox wiring happens. The Get and Set accessors only read and write the value.
        /// </summary>
        public static readonly DependencyProperty ModelChangeSelectionRequestProperty = DependencyProperty.RegisterAttached("ModelChangeSelectionRequest", typeof(IInteractionRequest), typeof(NavBarBehaviors), new PropertyMetadata(null, OnModelChangeSelectionRequestPropertyChanged));
        public static readonly DependencyProperty SelectionChangedCommandProperty = DependencyProperty.RegisterAttached("SelectionChangedCommand", typeof(ICommand), typeof(NavBarBehaviors), new PropertyMetadata(null, OnSelectionChangedCommandPropertyChanged));

        /// <summary>
        /// Gets the <see cref="IInteractionRequest"/> which is sending the request notification to change selection.
        /// </summary>
        public static IInteractionRequest GetModelChangeSelectionRequest(DependencyObject element)
        {
            return (IInteractionRequest)element.GetValue(ModelChangeSelectionRequestProperty);
        }

        public static ICommand GetSelectionChangedCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(SelectionChangedCommandProperty);
        }

        public static void SetModelChangeSelectionRequest(DependencyObject element, IInteractionRequest value)
        {
            element.SetValue(ModelChangeSelectionRequestProperty, value);
        }

        public static void SetSelectionChangedCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(SelectionChangedCommandProperty, value);
        }

        private static void Listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listbox = sender as ListBox;
            if (listbox == null) { return; }

            // The command is read when the event fires, so the value attached at that moment is
            // used. A selection that clears the list, or picks another item type, runs nothing.
            // Execute is called without checking CanExecute.
            var command = listbox.GetValue(SelectionChangedCommandProperty) as ICommand;

            if (command != null)
            {
                var item = listbox.SelectedItem as MainWorkspaceNavigationItem;

                if (item != null)
                {
                    command.Execute(item);
                }
            }
        }

        private static void OnModelChangeSelectionRequestPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var target = obj as ListBox;
            if (target == null) { return; }

            var eventHandler = new System.EventHandler<InteractionRequestedEventArgs>(delegate(object sender, InteractionRequestedEventArgs e)
            {
                // Content must be a boxed int index. MainViewModel raises 0, which selects the
                // first item, and that selection in turn fires SelectionChanged and the command.
                target.SelectedIndex = (int)e.Context.Content;
            });

            var oldRequest = args.OldValue as IInteractionRequest;
            if (oldRequest != null)
            {
                oldRequest.Raised -= eventHandler;
            }

            var newRequest = args.NewValue as IInteractionRequest;
            if (newRequest != null)
            {
                newRequest.Raised += eventHandler;
            }
        }

        private static void OnSelectionChangedCommandPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var target = obj as ListBox;
            if (target == null) { return; }

            // Removing before adding keeps at most one subscription when the command is replaced.
            // The handler is a static method, so the same delegate matches on removal. Setting the
            // property to null leaves the ListBox unsubscribed.
            var oldCommand = args.OldValue as ICommand;
            if (oldCommand != null)
            {
                target.SelectionChanged -= Listbox_SelectionChanged;
            }

            var newCommand = args.NewValue as ICommand;
            if (newCommand != null)
            {
                target.SelectionChanged += Listbox_SelectionChanged;
            }
        }
    }
}
