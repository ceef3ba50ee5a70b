using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;
using System.Diagnostics.Contracts;

namespace Valrozo.Serialization.Xml
{
    /// <summary>
    /// A collection of serialization properties that can serialize or deserialize items
    /// defined by the type T.
    /// </summary>
    /// <typeparam name="T">The type of items that can be serialized or deserialized
    /// by this instance of the serialization property collection.</typeparam>
    public sealed class SerializationPropertyCollection<T> : KeyedCollection<string, ISerializationProperty<T>>
        where T : new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SerializationPropertyCollection&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="dataLayer">The data layer.</param>
        public SerializationPropertyCollection(IDataLayer dataLayer)
        {
            Contract.Requires(dataLayer != null, "dataLayer is null.");

            this.dataLayer = dataLayer;
        }

        private string[] propertiesNamesUsedByConstructor;
        private IEnumerable<ISerializationProperty<T>> propertiesUsedByConstructor;
        private bool useCustomConstructor;
        private readonly IDataLayer dataLayer;
        private bool isInitialised;
        private bool isReadOnly;

        /// <summary>
        /// Adds an XML attribute based on the named property to this collection.
        /// </summary>
        /// <typeparam name="PT">Type of the property.</typeparam>
        /// <param name="property">The property to add as an XML attribute.</param>
        /// <param name="name">The name of the attribute. If <c>null</c> then the name of the property is used.</param>
        /// <exception cref="ArgumentException">The expression does not select a property.</exception>
        public void AddAttribute<PT>(Expression<Func<T, PT>> property
            , string name = null
            , int constructorParameterIndex = -1)
        {
            Contract.Requires(property != null, "property is null.");

            AddProperty<PT>(property, SerializerXmlNodeType.Attribute, name, constructorParameterIndex);
        }

        /// <summary>
        /// Adds an XML element based on the named property to this collection.
        /// </summary>
        /// <typeparam name="PT">Type of the property.</typeparam>
        /// <param name="property">The property to add as an XML element.</param>
        /// <param name="name">The name of the element. If <c>null</c> then the name of the property is used.</param>
        /// <exception cref="ArgumentException">The expression does not select a property.</exception>
        public void AddElement<PT>(Expression<Func<T, PT>> property, string name = null)
        {
            Contract.Requires(property != null, "property is null.");
            if (Items.Any(x => x.XmlNodeType == SerializerXmlNodeType.Content))
            {
                throw new SerializationException("There is already a content property registered. Mixed content is not allowed.");
            }
            AddProperty<PT>(property, SerializerXmlNodeType.Element, name);
        }

        /// <summary>
        /// Adds the content node property.
        /// </summary>
        /// <typeparam name="PT">The type of the T.</typeparam>
        /// <param name="property">The property to set as the content node.</param>
        public void AddContent<PT>(Expression<Func<T, PT>> property)
        {
            Contract.Requires(property != null, "property is null.");
            if (Items.Any(x => x.XmlNodeType == SerializerXmlNodeType.Element))
            {
                throw new SerializationException("There is already an element property registered. Mixed content is not allowed.");
            }
            if (Items.Any(x => x.XmlNodeType == SerializerXmlNodeType.Content))
            {
                throw new SerializationException("There is already a content property registered. Only one property can be registered as content");
            }
            AddProperty<PT>(property, SerializerXmlNodeType.Content);
        }


        /// <summary>
        /// Creates a new instance of type <c>T</c> using the values of the items in this collection
        /// that are present on the element passed in.
        /// </summary>
        /// <param name="element">Serialized item from which to retrieve the state.</param>
        /// <returns>An instance of type <c>T</c>.</returns>
        /// <exception cref="SerializationException">The element has an attribute not defined in the collection or mixed content.</exception>
        public T DeserializeEntries(XElement element)
        {
            Contract.Requires(element != null, "element is null.");

            // Entering read-only mode before Initialize freezes the property list, so the cached
            // constructor parameter order cannot go stale after later additions.
            SetReadOnlyMode();
            Initialize();

            // When any property has a constructor index, the object is built by passing those
            // properties' attribute values to the matching constructor in index order, and a
            // missing attribute supplies the property's default value instead.
            T result = 
                useCustomConstructor
                ? (T)Activator.CreateInstance(typeof(T)
                                             , propertiesUsedByConstructor.Select(property =>
                                                {
                                                    var attribute = element.Attribute(property.Name);
                                                    return attribute == null ?
                                                        property.GetDefaultPropertyValue() :
                                                        property.ReadXml(attribute);
                                                }).ToArray())
                : new T();
            foreach (var attribute in element.Attributes())
            {
                // Attributes already consumed as constructor arguments are skipped so they are not
                // set a second time; any other attribute must have a registered property or
                // deserialization fails.
                if (!useCustomConstructor || !propertiesNamesUsedByConstructor.Contains(attribute.Name.LocalName))
                {
                    string name = attribute.Name.LocalName;
                    if (this.Contains(name))
                    {
                        this[name].ReadXmlAndSetPropertyOnTarget(attribute, result);
                    }
                    else
                    {
                        throw new SerializationException(
                            string.Format(
                                "Encountered unknown property '{0}' on element '{1}'."
                                , name
                                , element.Name.LocalName
                                )
                            );
                    }
                }
            }

            // SingleOrDefault cannot find two content properties here, because AddContent refuses
            // to register a second one.
            var property = Items.SingleOrDefault(x => x.XmlNodeType == SerializerXmlNodeType.Content);
            if (property != null)
            {
                // A collection content property reads the whole element, so its child elements
                // become the items of the collection.
                if (property.IsCollection)
                {
                    property.ReadXmlAndSetPropertyOnTarget(element, result);
                }
                else if (property.IsPrimative)
                {
                    // Use first content node, throwing an exception if there is mixed content.
                    bool isContentSet = false;
                    // Whitespace-only text nodes are ignored, so indentation around a primitive
                    // value is allowed, but any child element or a second non-blank text node is
                    // rejected.
                    foreach (var node in element.Nodes())
                    {
                        if (node is XElement)
                        {
                            throw new SerializationException("Mixed content is not allowed.");
                        }
                        var textNode = node as XText;
                        if (textNode != null && !string.IsNullOrWhiteSpace(textNode.Value))
                        {
                            if (isContentSet)
                            {
                                throw new SerializationException(
                                    string.Format("Multiple nodes of type XText are not allowed. [{0}]", element)
                                    );
                            }
                            isContentSet = true;
                            property.ReadXmlAndSetPropertyOnTarget(textNode, result);
                        }
                    }
                }
                else
                {
                    throw new SerializationException("Content property must either be a collection or a primative.");
                }
            }
            else
            {
                // Set child elements.
                foreach (var eachNode in element.Nodes())
                {
                    var textNode = eachNode as XText;
                    if (textNode != null && !string.IsNullOrWhiteSpace(textNode.Value))
                    {
                        throw new SerializationException("Mixed content is not allowed.");
                    }

                    var eachChildElement = eachNode as XElement;
                    if (eachChildElement != null)
                    {
                        var name = eachChildElement.Name.LocalName;
                        this[name].ReadXmlAndSetPropertyOnTarget(eachChildElement, result);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Serializes the entries of the item passed in.
        /// </summary>
        /// <param name="source">The item to serlialize.</param>
        /// <returns>
        /// A <see cref="XElement"/> containing the values of the serialialized <c>item</c>.
        /// </returns>
        public XElement SerializeEntries(string name, T source, Type currentRootType)
        {
            Contract.Requires(!string.IsNullOrEmpty(name), "name is null or empty.");
            Contract.Requires(source != null, "source is null.");
            Contract.Requires(currentRootType != null, "currentRootType is null.");

            // Serialization also locks the collection, so properties can be registered only before
            // the first serialize or deserialize call.
            SetReadOnlyMode();
            XElement result = new XElement(name);
            foreach (var property in Items)
            {
                // Collection content is written as the child elements of its own wrapper,
                // flattened straight into this element, so the output has no extra level of
                // nesting.
                bool isCollenctionContent = property.XmlNodeType == SerializerXmlNodeType.Content && property.IsCollection;
                if (isCollenctionContent)
                {
                    XElement contentNode = property.WriteValueOfPropertyToXml(source, currentRootType) as XElement;
                    // Passing null to XElement.Add adds nothing, so an empty content value
                    // produces no children.
                    result.Add(contentNode != null ? contentNode.Elements() : null);
                }
                else
                {
                    // Properties are written in registration order. A null value from a property
                    // adds nothing.
                    result.Add(property.WriteValueOfPropertyToXml(source, currentRootType));
                }                
            }
            return result;
        }

        /// <summary>
        /// Removes all items from the <see cref="T:System.Collections.ObjectModel.KeyedCollection`2"/>.
        /// </summary>
        /// <exception cref="SerializationException">
        /// <see cref="CheckIfInReadOnlyMode"/>
        /// </exception>
        protected override void ClearItems()
        {
            CheckIfInReadOnlyMode();
            base.ClearItems();
        }

        /// <summary>
        /// When implemented in a derived class, extracts the key from the specified element.
        /// </summary>
        /// <param name="item">The element from which to extract the key.</param>
        /// <returns>
        /// The key for the specified element.
        /// </returns>
        protected override string GetKeyForItem(ISerializationProperty<T> item)
        {
            return item.Name;
        }

        /// <summary>
        /// Inserts an element into the <see cref="T:System.Collections.ObjectModel.KeyedCollection`2"/> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <paramref name="item"/> should be inserted.
        /// </param>
        /// <param name="item">The item to insert.
        /// </param>
        /// <exception cref="SerializationException">
        /// <see cref="CheckIfInReadOnlyMode"/>
        /// </exception>
        protected override void InsertItem(int index, ISerializationProperty<T> item)
        {
            CheckIfInReadOnlyMode();
            base.InsertItem(index, item);
        }

        /// <summary>
        /// Removes the element at the specified index from the <see cref="T:System.Collections.ObjectModel.KeyedCollection`2"/>.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        /// <exception cref="SerializationException">
        /// <see cref="CheckIfInReadOnlyMode"/>
        /// </exception>
        protected override void RemoveItem(int index)
        {
            CheckIfInReadOnlyMode();
            base.RemoveItem(index);
        }

        /// <summary>
        /// Replaces the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to replace.
        /// </param>
        /// <param name="item">The new value for the element at the specified index.
        /// </param>
        /// <exception cref="SerializationException">
        /// <see cref="CheckIfInReadOnlyMode"/>
        /// </exception>
        protected override void SetItem(int index, ISerializationProperty<T> item)
        {
            CheckIfInReadOnlyMode();
            base.SetItem(index, item);
        }

        private static PropertyInfo GetPropertyInfo<PT>(Expression<Func<T, PT>> p)
        {
            // A body that is not a member access, or a member that is not a property, raises
            // InvalidCastException. AddProperty turns that into an ArgumentException.
            return (PropertyInfo)(((MemberExpression)p.Body).Member);
        }

        private static string GetPropertyName(string customName, string propertyName, SerializerXmlNodeType serializationPropertyType)
        {
            return string.IsNullOrEmpty(customName) ? SetCasingOfPropertyNameBasedOnXmlNodeType(propertyName, serializationPropertyType) : customName;
        }

        /// <summary>
        /// Lower-cases the first character for attributes and upper-cases it otherwise.
        /// </summary>
        /// <param name="s">The property name in standard .NET property style.</param>
        /// <param name="serializationPropertyType">Type of the serialization property.</param>
        /// <returns></returns>
        private static string SetCasingOfPropertyNameBasedOnXmlNodeType(string s, SerializerXmlNodeType serializationPropertyType)
        {
            // Only the first character changes, so "FirstName" becomes "firstName" for an
            // attribute and stays "FirstName" for an element. An empty property name would fail
            // here, but property names are never empty.
            char[] a = s.ToCharArray();
            a[0] = serializationPropertyType == SerializerXmlNodeType.Attribute ?
                       char.ToLower(a[0]) :
                       char.ToUpper(a[0]);
            return new string(a);
        }

        private void AddProperty<PT>(Expression<Func<T, PT>> property, SerializerXmlNodeType serializationPropertyType, string name = null, int constructorParameterIndex = -1)
        {
            Contract.Requires(property != null, "p is null.");

            PropertyInfo p;
            try
            {
                p = GetPropertyInfo(property);
                if (!p.CanRead)
                {
                    throw new SerializationException(
                        string.Format("Cannot register property '{0}' of type '{1}'. Property does not define a getter."
                                      , p.Name
                                      , typeof(T).FullName));
                }

                // A property with no setter can only be filled through the constructor, so it must
                // be given a constructor parameter index.
                if (!p.CanWrite && constructorParameterIndex < 0)
                {
                    throw new SerializationException(
                        string.Format("Cannot register property '{0}' of type '{1}'. Property is readonly. Specify a constructorParameterIndex for this property."
                                      , p.Name
                                      , typeof(T).FullName));
                }
            }
            catch (InvalidCastException exception)
            {
                throw new ArgumentException("property must provide a property", "property", exception);
            }

            // Two properties with the same resulting name make Add throw, because the keyed
            // collection uses the name as its key.
            var propertyName = GetPropertyName(name, p.Name, serializationPropertyType);
            // Indexes must be unique because they fix each argument's position in the constructor
            // call. A negative index means the property is not used by the constructor.
            CheckConstructorParameterIndex(constructorParameterIndex);
            Add(new SerializationProperty<T, PT>(propertyName, p, serializationPropertyType, this.dataLayer, constructorParameterIndex));
        }

        private void CheckConstructorParameterIndex(int constructorParameterIndex)
        {
            if (constructorParameterIndex < 0)
            {
                return;
            }
            if (Items.Any(x => x.ConstructorParameterIndex == constructorParameterIndex))
            {
                throw new SerializationException("Cannot add properties with the same constructorParameterIndex");
            }
        }

        private void CheckIfInReadOnlyMode()
        {
            if (isReadOnly)
            {
                throw new SerializationException("Cannot add properties after DeserializeEntries or SerializeEntries is called.");
            }
        }

        private void Initialize()
        {
            if (isInitialised)
            {
                return;
            }
            // This is computed once, on the first deserialization, and is then cached because the
            // collection is read-only by that point.
            useCustomConstructor = Items.Any(x => x.ConstructorParameterIndex >= 0);
            if (useCustomConstructor)
            {
                propertiesUsedByConstructor = 
                    Items.Where(x => x.ConstructorParameterIndex >= 0)
                        .OrderBy(x => x.ConstructorParameterIndex)
                        .ToArray();
                propertiesNamesUsedByConstructor =
                    propertiesUsedByConstructor.Select(x => x.Name).ToArray();
                    
            }
            isInitialised = true;
        }

        private void SetReadOnlyMode()
        {
            isReadOnly = true;
        }
    }
}
