using System;

namespace Valrozo.ReqMan.Model
{
    /// <summary>
    /// A file kept inside the project file, with its name and MIME type.
    /// </summary>
    public class AttachedFileInfo : ModelBase
    {
        public AttachedFileInfo()
        {
            Id = Guid.NewGuid().ToString();
        }

        public byte[] Data { get; set; }
        public string FileName { get; set; }
        public string MimeType { get; set; }
    }
}
