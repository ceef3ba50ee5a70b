using System;
using Valrozo.ReqMan.References.Model;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.References.Repositories
{
    /// <summary>
    /// References are entities kept under "References"; a reference names its category by id and
    /// holds the requirements it cites. The absolute path is not stored: it follows from the
    /// relative one and the project folder.
    /// </summary>
    public sealed class ReferenceItemSerializer : EntityObjectSerializerBase<ReferenceItem>
    {
        public ReferenceItemSerializer(IDataLayer context)
            : base(context)
        { }

        public override String GetIdForItem(ReferenceItem item)
        {
            return item.Id;
        }

        public override String GetResourceName()
        {
            return "References";
        }

        protected override void RegisterProperties()
        {
            Properties.AddAttribute(x => x.Id);
            Properties.AddAttribute(x => x.IsImage);
            Properties.AddElement(x => x.Name);
            Properties.AddElement(x => x.Description);
            Properties.AddElement(x => x.RelativeLocalPath);
            Properties.AddElement(x => x.OriginalFilePath);
            Properties.AddElement(x => x.URL);
            Properties.AddElement(x => x.ReferenceType);
            Properties.AddElement(x => x.Author);
            Properties.AddElement(x => x.PublicationNumber);
            Properties.AddElement(x => x.Publisher);
            Properties.AddElement(x => x.Year);
            Properties.AddElement(x => x.DocumentSection);
            Properties.AddElement(x => x.RequirementReferences);
        }
    }

    /// <summary>
    /// Document categories are entities kept under "ReferenceTypes" and keyed by Id.
    /// </summary>
    public sealed class ReferenceTypeSerializer : EntityObjectSerializerBase<ReferenceType>
    {
        public ReferenceTypeSerializer(IDataLayer context)
            : base(context)
        { }

        public override String GetIdForItem(ReferenceType item)
        {
            return item.Id;
        }

        public override String GetResourceName()
        {
            return "ReferenceTypes";
        }

        protected override void RegisterProperties()
        {
            Properties.AddAttribute(x => x.Id);
            Properties.AddElement(x => x.Name);
        }
    }

    /// <summary>
    /// A cited requirement, written as a "RequirementReference" element with its id.
    /// </summary>
    public sealed class RequirementReferenceSerializer : ValueObjectSerializerBase<RequirementReference>
    {
        public RequirementReferenceSerializer(IDataLayer context)
            : base(context)
        { }

        public override String GetDefaultName()
        {
            return "RequirementReference";
        }

        protected override void RegisterProperties()
        {
            Properties.AddAttribute(x => x.RefId);
        }
    }
}
