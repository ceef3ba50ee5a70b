/*
 * Declares queries over links: all links, or those matched by their first or second endpoint, for
 * one id or a set of ids.
 */
namespace Valrozo.Document.Repository
{
    using Valrozo.Document.Links.Model;
    using System.Collections.Generic;
    
    public interface ILinkRepository
    {
        /// <summary>
        /// Unlike the document repository's SourcePath, this one has a setter, so callers can
        /// assign it.
        /// </summary>
        string SourcePath { get; set; }
        IEnumerable<Link> GetAllLinks();
        IEnumerable<Link> GetLinksFromEndPoint1(string id);
        IEnumerable<Link> GetLinksFromEndPoint1(IEnumerable<string> ids);
        IEnumerable<Link> GetLinksFromEndPoint2(string id);
        IEnumerable<Link> GetLinksFromEndPoint2(IEnumerable<string> ids);
    }
}
