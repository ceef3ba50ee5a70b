/*
 * User control for a balloon, exposing one string dependency property, BalloonText, whose default
 * is null.
 */
using System.Windows;
using System.Windows.Controls;

namespace TelServer
{
    /// <summary>
    /// Interaction logic for FancyBalloon.xaml
    /// </summary>
    public partial class FancyBalloon : UserControl
    {
        
        /// <summary>
        /// Registering the text as a dependency property lets XAML bind to it. Bindings bypass the
        /// CLR wrapper below, so logic added there would not run for them.
        /// </summary>
        public static readonly DependencyProperty BalloonTextProperty =
            DependencyProperty.Register(
                "BalloonText", typeof(string), typeof(FancyBalloon), new PropertyMetadata(default(string)));
        
        
        public string BalloonText
        {
            get
            {
                return (string)GetValue(BalloonTextProperty);
            }
            set
            {
                SetValue(BalloonTextProperty, value);
            }
        }
    }
    
}
