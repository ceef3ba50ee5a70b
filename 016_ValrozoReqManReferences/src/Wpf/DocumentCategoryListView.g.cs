namespace Valrozo.ReqMan.References.Wpf {
    /// <summary>
    /// Категории документов
    /// </summary>
    public partial class DocumentCategoryListView : System.Windows.Controls.UserControl {
        /// <summary>
        /// Конструктор
        /// </summary>
        public DocumentCategoryListView() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Инициализация представления
        /// </summary>
        /// <param name="viewmodel">моДель представления</param>
        public DocumentCategoryListView(DocumentCategoryListViewModel viewmodel)
            : this() {
                        System.Diagnostics.Contracts.Contract.Requires(
(!((object)(viewmodel) == null)), "viewmodel is null.");
this.DataContext = viewmodel;
        }
    }
}
