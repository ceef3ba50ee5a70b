/*
 * Contract that maps an id to a friendly display id.
 */
namespace Valrozo.ReqMan.Model
{
    public interface ITitleRepository
    {
        string GetFriendlyId(string id);
    }
}
