/*
 * Minimal contract for entities that expose a read-only string identifier.
 */
namespace Valrozo.ReqMan.Model
{
    public interface IEntityObject
    {
        string Id { get; }
    }
}
