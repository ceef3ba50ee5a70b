/*
 * A named metadata entry; Clone returns a copy typed as IMetaData.
 */
namespace Valrozo.Document.Model
{
    public interface IMetaData
    {
        string Name { get; set; }
        IMetaData Clone();
    }
}
