/*
 * Serializes value objects, which are never root collections or singletons, into and out of XML
 * elements. The generic Serialize and Deserialize hand the work to Properties, and the non-generic
 * IItemSerializer members cast their arguments and forward to them. Reset does nothing and is
 * called once from the constructor.
 */
using System;
using System.Xml.Linq;
using System.Diagnostics.Contracts;

namespace Valrozo.Serialization.Xml
{
    public abstract class ValueObjectSerializerBase<T> : ItemSerializerBase<T>, IItemSerializer<T>, IItemSerializer
        where T : new()
    {
        protected ValueObjectSerializerBase(IDataLayer dataLayer) : base(dataLayer)
        {
            Reset();
        }

        public virtual bool IsRootCollection
        {
            get
            {
                return false;
            }
        }
        
        public virtual bool IsSingleton
        {
            get
            {
                return false;
            }
        }

        public SerializerKind Kind
        {
            get
            {
                return SerializerKind.ValueObject;
            }
        }

        #region ISerializer<T> Members
        /// <summary>
        /// The result goes to a callback instead of being returned, so the caller decides where the
        /// deserialized value is stored.
        /// </summary>
        public void Deserialize(XElement item, Action<T> callBack)
        {
            Contract.Requires(item != null, "item is null.");
            Contract.Requires(callBack != null, "setDeserializedItem is null.");

            callBack(item == null ? default(T) : this.Properties.DeserializeEntries(item));
        }
        #endregion

        #region IItemSerializer members
        /// <summary>
        /// The 'as' cast yields null when the argument is not an Action&lt;T&gt;, and Deserialize
        /// requires a non-null callback.
        /// </summary>
        void IItemSerializer.Deserialize(XElement item, object setDeserializedItem)
        {
            Deserialize(item, setDeserializedItem as Action<T>);
        }

        XElement IItemSerializer.Serialize(object item, string name, Type currentRootType)
        {
            return Serialize((T)item, name, currentRootType);
        }
        #endregion

        public void Reset()
        {
        }

        /// <summary>
        /// A null item gives a null element; an empty or null name falls back to GetDefaultName
        /// before Properties builds the element.
        /// </summary>
        public XElement Serialize(T item, string name, Type currentRootType)
        {
            Contract.Requires(currentRootType != null, "currentRootType is null.");

            XElement result; 
            if (item == null)
            {
                result = null;
            }
            else 
            {
                if (string.IsNullOrEmpty(name))
                {
                    name = GetDefaultName();
                }
                result = Properties.SerializeEntries(name, item, currentRootType);
            }
            return result;
        }
    }
}
