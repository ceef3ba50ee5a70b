/*
 * Abstract base for table row groups, adding no members of its own.
 */
namespace Valrozo.Document.Model
{
    public abstract class TableRowGroupData : TableDefinitionItemData
    {
        #region Constructors

        protected TableRowGroupData()
        { 
        }

        #endregion
    }
}
