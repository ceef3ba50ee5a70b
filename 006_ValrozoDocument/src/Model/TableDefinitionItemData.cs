/*
 * Abstract base for table definition items, adding nothing to DocumentBase.
 */
namespace Valrozo.Document.Model
{
    public abstract class TableDefinitionItemData : DocumentBase
    {
        #region Constructors

        protected TableDefinitionItemData() 
        { 
        }

        #endregion
    }
}
