/*
 * Registers BlockId and Selected as XML elements, the form in which block selections are stored
 * inside the serialized report options.
 */
using Valrozo.Serialization.Xml;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Reporting
{
    public sealed class OptionalBlockDataSerializer : ValueObjectSerializerBase<OptionalBlockData>
    {
        public OptionalBlockDataSerializer(IDataLayer context) : base(context)
        {
        }

        protected override void RegisterProperties()
        {
            Properties.AddElement(x => x.BlockId);
            Properties.AddElement(x => x.Selected);
        }
    }
}
