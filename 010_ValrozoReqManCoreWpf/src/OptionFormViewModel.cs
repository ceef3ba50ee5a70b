/*
 * Holds one composite save command for the options form; the options dialog executes it when OK is
 * pressed.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
    using Infrastructure.UI;
    using Microsoft.Practices.Prism.Commands;
    
    public class OptionFormViewModel : ViewModelBase
    {
        public OptionFormViewModel()
        {
            this.SaveAllOptionsCommand = new CompositeCommand();
        }

        public CompositeCommand SaveAllOptionsCommand { get; private set; }
    }
}
