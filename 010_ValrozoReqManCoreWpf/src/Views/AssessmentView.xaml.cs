using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;


namespace Valrozo.ReqMan.Core.Wpf.Views
{
	/// <summary>
	/// Логика взаимодействия для AssessmentView.xaml
	/// </summary>
	public partial class AssessmentView : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AssessmentView"/> class.
		/// </summary>
		public AssessmentView()
		{
			// Loads the XAML tree, which creates the guiNavigationTree ContentControl; touch named
			// elements only after this call.
			InitializeComponent();
		}
	}
}
