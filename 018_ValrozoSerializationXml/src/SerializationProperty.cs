/*
 * Maps one property of type T, whose value has type PT, to and from XML through delegates built
 * from expression trees. The constructor sorts PT into one of three paths: a generic ICollection<>
 * other than byte[] goes to a collection serializer from the data layer, a type the data layer has
 * an item serializer for goes to that serializer, and anything else uses the built-in XmlConvert,
 * Enum and Base64 conversions. Each path wraps its delegates in Lazy, so the expression is
 * compiled on first use rather than at construction. The read-and-set delegate exists only when
 * the property has a setter, and the write delegate only when it has a getter.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

#endregion

namespace Valrozo.Serialization.Xml
{
	public sealed class SerializationProperty<T, PT> : ISerializationProperty<T>
	{
		#region Static Methods

		/// <summary>
		/// Picks a conversion by the runtime type so numbers, booleans and times use XML Schema
		/// text that does not depend on culture, e.g. true gives "true" and 1.5 gives "1.5". byte[]
		/// becomes Base64 and any other type falls back to ToString. This method is public because
		/// the compiled write delegates find it with GetMethod(string), which only finds public
		/// methods. Callers in this class test for null before calling it.
		/// </summary>
		public static string GetStringValueOfObject(object value)
		{
			string stringValueOfObject;
			if (value is string)
				stringValueOfObject = (string)value;
			else if (value is double)
				stringValueOfObject = XmlConvert.ToString((double)value);
			else if (value is float)
				stringValueOfObject = XmlConvert.ToString((float)value);
			else if (value is decimal)
				stringValueOfObject = XmlConvert.ToString((decimal)value);
			else if (value is bool)
				stringValueOfObject = XmlConvert.ToString((bool)value);
			else if (value is DateTime)
				stringValueOfObject = GetDateTimeString((DateTime)value);
			else if (value is DateTimeOffset)
				stringValueOfObject = XmlConvert.ToString((DateTimeOffset)value);
			else if (value is TimeSpan)
				stringValueOfObject = XmlConvert.ToString((TimeSpan)value);
			else if (value is byte[])
				stringValueOfObject = Convert.ToBase64String((byte[])value);
			else
				stringValueOfObject = value.ToString();

			return stringValueOfObject;
		}

		/// <summary>
		/// Public for the same GetMethod lookup reason. For an XElement the result is the
		/// concatenated text of all its descendants. Any XObject other than an attribute, element
		/// or text node throws.
		/// </summary>
		public static string GetValueOfXObject(object xobject)
		{
			Contract.Requires(xobject != null, "xobject is null.");

			var attribute = xobject as XAttribute;
			if (attribute != null) return attribute.Value;

			var element = xobject as XElement;
			if (element != null) return element.Value;

			var xText = xobject as XText;
			if (xText != null) return xText.Value;

			throw new InvalidOperationException("xobject must be of type: XAttribute, XElement or XText");
		}

		/// <summary>
		/// A negative index means unset; the constructor's default is -1.
		/// </summary>
		private static bool ConstructorParameterIndexIsSet(int constructorParameterIndex)
		{
			return constructorParameterIndex >= 0;
		}

		/// <summary>
		/// Compiles (source, target) =&gt; target.Prop = convert(source), using the same conversion
		/// as the read-only delegate.
		/// </summary>
		private static Action<XObject, T> CreateReadAndSetMethodForPrimativeAndBuildInTypes(PropertyInfo propertyInfo)
		{
			var sourceParam = Expression.Parameter(typeof(XObject), "source");
			var targetParam = Expression.Parameter(typeof(T), "target");

			var call = Expression.Call(targetParam,
									   propertyInfo.GetSetMethod(),
									   GetDeserializeCallForPrimativeAndBuildInTypes(sourceParam));

			return Expression.Lambda<Action<XObject, T>>(call, sourceParam, targetParam).Compile();
		}

		/// <summary>
		/// Compiles (source, target) =&gt; serializer.Deserialize((XElement)source, i =&gt;
		/// target.Prop.Add(i)). Items are added to the collection that the getter returns, so the
		/// property itself is never reassigned. A source that is not an XElement fails the cast.
		/// </summary>
		private static Action<XObject, T> CreateReadAndSetMethodUsingCollectionSerializer(PropertyInfo propertyInfo, Expression serializer, Type itemType)
		{
			var target = Expression.Parameter(typeof(T), "target");
			var item = Expression.Parameter(itemType, "i");
			var source = Expression.Parameter(typeof(XObject), "source");

			// The method is found on the closed ICollectionSerializer<itemType>, because the item
			// type is only known at run time.
			var callSerializer = Expression.Call(serializer,
										  typeof(ICollectionSerializer<>).MakeGenericType(itemType).GetMethod("Deserialize"),
										  Expression.Convert(source, typeof(XElement)),
										  Expression.Lambda(Expression.Call(Expression.Call(target, propertyInfo.GetGetMethod()),
																			 typeof(ICollection<>).MakeGenericType(itemType).GetMethod("Add"), item),
														   item));

			// Expression.Lambda without a type argument infers the delegate type from the
			// parameters, so the cast on the next line is what makes it an Action<XObject, T>.
			var method = Expression.Lambda(callSerializer, source, target).Compile();
			return (Action<XObject, T>)method;
		}
		/// <summary>
		/// Compiles (source, target) =&gt; serializer.Deserialize((XElement)source, i =&gt;
		/// target.Prop = i). The serializer instance is embedded as a constant in the compiled
		/// code.
		/// </summary>
		private static Action<XObject, T> CreateReadAndSetMethodUsingItemSerializer(PropertyInfo propertyInfo, IItemSerializer<PT> serializer)
		{
			var target = Expression.Parameter(propertyInfo.DeclaringType, "target");
			var item = Expression.Parameter(typeof(PT), "i");
			var source = Expression.Parameter(typeof(XObject), "source");

			var callSerializer = Expression.Call(Expression.Constant(serializer, serializer.GetType()),
												 typeof(IItemSerializer<PT>).GetMethod("Deserialize"),
												 Expression.Convert(source, typeof(XElement)),

												 Expression.Lambda<Action<PT>>(
													 Expression.Call(target, propertyInfo.GetSetMethod(), item), item));

			var method = Expression.Lambda(callSerializer, source, target).Compile();
			return (Action<XObject, T>)method;
		}

		/// <summary>
		/// Converts the node to PT without touching any target; only the built-in path creates this
		/// delegate, and ReadXml uses it.
		/// </summary>
		private static Func<XObject, PT> CreateReadMethodForPrimativeAndBuildInTypes()
		{
			var sourceParam = Expression.Parameter(typeof(XObject), "source");

			var call = GetDeserializeCallForPrimativeAndBuildInTypes(sourceParam);

			return Expression.Lambda<Func<XObject, PT>>(call, sourceParam).Compile();
		}

		/// <summary>
		/// For Attribute and Element, a value equal to default(PT) produces a null node, so an int
		/// of 0 or a false bool is omitted just like a null string; 5 becomes new XAttribute(name,
		/// "5"). For Content an XText is always created, and only a null value becomes an empty
		/// string, so 0 is written as "0".
		/// </summary>
		private static Func<T, Type, XObject> CreateWriteMethodForPrimativeAndBuildInTypes(PropertyInfo propertyInfo, SerializerXmlNodeType nodeType, string name)
		{
			var sourceParam = Expression.Parameter(propertyInfo.DeclaringType, "source");
			var stringValueOfObject = Expression.Call(sourceParam, propertyInfo.GetGetMethod());
			var getStringValueOfObjectArgs = Expression.Convert(stringValueOfObject, typeof(object));
			var getStringValueOfObjectCall = Expression.Call(typeof(SerializationProperty<T, PT>).GetMethod("GetStringValueOfObject"),
															 getStringValueOfObjectArgs);

			Expression newXObjectCall = null;
			switch (nodeType)
			{
				case SerializerXmlNodeType.Attribute:
					var attributeInstanceInfo = typeof(XAttribute).GetConstructor(new[] { typeof(XName), typeof(Object) });
					newXObjectCall= Expression.Condition(Expression.Equal(stringValueOfObject, Expression.Default(typeof(PT))), Expression.Constant(null, typeof(XAttribute)), Expression.New(attributeInstanceInfo, Expression.Constant(XName.Get(name)), getStringValueOfObjectCall));

					break;
				case SerializerXmlNodeType.Element:
					var elementInstanceInfo = typeof(XElement).GetConstructor(new[] { typeof(XName), typeof(Object) });
					newXObjectCall = Expression.Condition(
						Expression.Equal(stringValueOfObject, Expression.Default(typeof(PT))),
						Expression.Constant(null, typeof(XElement)),
						Expression.New(elementInstanceInfo, Expression.Constant(XName.Get(name)), getStringValueOfObjectCall));
					break;

				case SerializerXmlNodeType.Content:
					var contentInstanceInfo = typeof(XText).GetConstructor(new[] { typeof(string) });
					newXObjectCall = Expression.New(contentInstanceInfo,
						Expression.Condition(Expression.Equal(getStringValueOfObjectArgs, Expression.Constant(null)),
											 Expression.Constant(string.Empty),
											 getStringValueOfObjectCall));
					break;
				default:
					throw new InvalidOperationException("Unsupported SerializerXmlNodeType");
			}


			// The currentRootType parameter is unused here; it is declared so the delegate matches
			// the signature of the serializer-based write delegates.
			return Expression.Lambda < Func<T, Type, XObject>>(newXObjectCall, sourceParam, Expression.Parameter(typeof(Type), "currentRootType")).Compile();
		}

		/// <summary>
		/// Compiles (instance, root) =&gt; serializer.Serialize(instance.Prop, name, root), with
		/// the property's name fixed at build time.
		/// </summary>
		private static Func<T, Type, XObject> CreateWriteMethodUsingCollectionSerializer(
			PropertyInfo propertyInfo,
			string name,
			Expression serializer,
			Type itemType)
		{
			var instance = Expression.Parameter(typeof(T), "instance");
			var currentType =Expression.Parameter(typeof(Type), "currentRootType");

			var serializeCall = Expression.Call(serializer,
												typeof(ICollectionSerializer<>).MakeGenericType(itemType)
																			   .GetMethod("Serialize"),
												Expression.Call(instance, propertyInfo.GetGetMethod()),
												Expression.Constant(name),
												currentType);

			return Expression.Lambda<Func<T, Type, XObject>>(serializeCall, instance, currentType).Compile();
		}

		/// <summary>
		/// Same shape as the collection version, but calls IItemSerializer&lt;PT&gt;.Serialize on
		/// the embedded serializer.
		/// </summary>
		private static Func<T, Type, XObject> CreateWriteMethodUsingItemSerializer(PropertyInfo propertyInfo, string name, IItemSerializer<PT> serializer)
		{
			var instance = Expression.Parameter(typeof(T), "instance");
			var currentType = Expression.Parameter(typeof(Type), "currentRootType");

			var methodCallExpression = Expression.Call(Expression.Constant(serializer, serializer.GetType()),
										 typeof(IItemSerializer<PT>).GetMethod("Serialize"),
										 Expression.Call(instance, propertyInfo.GetGetMethod()),
										 Expression.Constant(name),
										 currentType);

			return Expression.Lambda<Func<T, Type, XObject>>(methodCallExpression, instance, currentType)
							 .Compile();
		}

		/// <summary>
		/// RoundtripKind keeps DateTimeKind: UTC values end in Z, Local values carry their offset
		/// and Unspecified values carry neither. The DateTime branch of the read conversion uses
		/// the same mode.
		/// </summary>
		private static string GetDateTimeString(DateTime value)
		{
			return XmlConvert.ToString(value, XmlDateTimeSerializationMode.RoundtripKind);
		}

		/// <summary>
		/// Builds the expression that turns the node's text into PT. The choice matches on the
		/// type's simple name, so Nullable&lt;int&gt;, whose Name is "Nullable`1", reaches the
		/// default case. The resulting NotSupportedException is thrown when a Lazy is first
		/// evaluated, not in the constructor.
		/// </summary>
		private static Expression GetDeserializeCallForPrimativeAndBuildInTypes(ParameterExpression sourceParam)
		{
			var expressionType = typeof(PT);

			var getValueOfXObject = Expression.Call(typeof(SerializationProperty<T, PT>).GetMethod("GetValueOfXObject"),
													sourceParam);

			Expression valueStatement;
			if (expressionType.IsEnum)
			{
				// Enum.Parse returns object, so the Convert below unboxes it to PT; both member
				// names and numeric strings are accepted.
				var parseMethod = typeof(Enum).GetMethod("Parse", new[] { typeof(Type), typeof(string) });
				var enumParse = Expression.Call(parseMethod, Expression.Constant(expressionType), getValueOfXObject);
				valueStatement = Expression.Convert(enumParse, expressionType);
			}
			else
			{
				switch (expressionType.Name)
				{
					case "String":
						valueStatement = getValueOfXObject;
						break;
					case "DateTime":
						valueStatement = Expression.Call(
							typeof(XmlConvert).GetMethod(string.Format("To{0}",
																	   expressionType.Name),
														 new[] { typeof(string), typeof(XmlDateTimeSerializationMode) }),
							getValueOfXObject, Expression.Constant(XmlDateTimeSerializationMode.RoundtripKind));
						break;
					case "DateTimeOffset":
						valueStatement = Expression.Call(
							typeof(XmlConvert).GetMethod(string.Format("To{0}", expressionType.Name), new[] { typeof(string) }),
							getValueOfXObject);
						break;
					// typeof(byte[]).Name is "Byte[]", which is why this case label matches.
					case "Byte[]":
						valueStatement = Expression.Call(
							typeof(Convert).GetMethod("FromBase64String"),
							getValueOfXObject);
						break;
					case "Boolean":
					case "Byte":
					case "Char":
					case "Decimal":
					case "Double":
					case "Guid":
					case "Int16":
					case "Int32":
					case "Int64":
					case "SByte":
					case "Single":
					case "TimeSpan":
					case "UInt16":
					case "UInt32":
					case "UInt64":
						// Each listed name has an XmlConvert.ToX(string) overload with a single
						// parameter, so the lookup by name alone resolves without ambiguity.
						valueStatement = Expression.Call(
							typeof(XmlConvert).GetMethod(string.Format("To{0}", expressionType.Name)), getValueOfXObject);
						break;
					default:
						throw new NotSupportedException();
				}
			}
			return valueStatement;
		}

		/// <summary>
		/// The collection and item-serializer paths call this, so only the built-in path accepts an
		/// index of zero or more.
		/// </summary>
		private static void ThrowIfConstructorParameterIndexIsSet(int constructorParameterIndex)
		{
			if (ConstructorParameterIndexIsSet(constructorParameterIndex))
				throw new SerializationException(
					"ConstructorParameterIndex can not be set for custom types or collections. Only primative types are supported.");
		}

		/// <summary>
		/// Returns null when no ICollection&lt;&gt; is implemented. Arrays implement
		/// ICollection&lt;T&gt;, which is why the constructor excludes byte[] separately.
		/// </summary>
		private static Type TryGetImplementedGenericICollectionInterface(Type objectTpe)
		{
			return objectTpe.GetInterfaces().FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(ICollection<>));
		}

		#endregion

		private readonly int constructorParameterIndex;
		private readonly bool isCollection;
		private readonly bool isPrimative;
		private readonly Type itemType;
		private readonly string name;
		/// <summary>
		/// Set only on the built-in path; the other paths leave it null.
		/// </summary>
		private readonly Lazy<Func<XObject, PT>> read;
		/// <summary>
		/// Null when the property has no setter.
		/// </summary>
		private readonly Lazy<Action<XObject, T>> readAndSet;
		/// <summary>
		/// Null when the property has no getter.
		/// </summary>
		private readonly Lazy<Func<T, Type, XObject>> write;
		private readonly SerializerXmlNodeType xmlNodeType;

		public SerializationProperty(
			string name,
			PropertyInfo property,
			SerializerXmlNodeType xmlNodeType,
			IDataLayer dataLayer,
			int constructorParameterIndex = -1)
		{
			Contract.Requires(!String.IsNullOrEmpty(name), "name is null or empty.");
			Contract.Requires(property != null, "member is null.");
			Contract.Requires(dataLayer != null, "dataLayer is null.");

			this.name = name;
			this.constructorParameterIndex = constructorParameterIndex;
			this.xmlNodeType = xmlNodeType;

			// byte[] is excluded here so it takes the Base64 path instead of being treated as a
			// collection of bytes.
			var implementedGenericICollectionInterface = TryGetImplementedGenericICollectionInterface(typeof(PT));
			if (implementedGenericICollectionInterface != null && typeof(PT) != typeof(byte[]))
			{
				ThrowIfConstructorParameterIndexIsSet(constructorParameterIndex);
				itemType = implementedGenericICollectionInterface.GetGenericArguments()[0];

				// The serializer is fetched now, but it is only used inside the lazily compiled
				// delegates. The Convert gives the constant the closed interface type that the
				// Deserialize and Serialize lookups need.
				var serializerInstance = Expression.Convert(Expression.Constant(dataLayer.GetCollectionSerializerFor(ItemType)), typeof(ICollectionSerializer<>).MakeGenericType(ItemType));

				if (property.CanWrite)
					readAndSet = new Lazy<Action<XObject, T>>(() =>CreateReadAndSetMethodUsingCollectionSerializer(property, serializerInstance, ItemType));
				if (property.CanRead)
					write = new Lazy<Func<T, Type, XObject>>(() =>CreateWriteMethodUsingCollectionSerializer(property,
																							name,
																							serializerInstance,
																							ItemType));
				
				isCollection = true;
			}
			else
			{
				itemType = typeof(PT);

				// A null result sends PT to the built-in conversions in the else branch.
				var itemSerializer = dataLayer.TryGetSerializer<PT>();
				if (itemSerializer != null)
				{
					ThrowIfConstructorParameterIndexIsSet(constructorParameterIndex);

					if (property.CanWrite)
						readAndSet = new Lazy<Action<XObject, T>>(() => CreateReadAndSetMethodUsingItemSerializer(property, itemSerializer));
					
					if (property.CanRead)
						write = new Lazy<Func<T, Type, XObject>>(() => CreateWriteMethodUsingItemSerializer(property, name,itemSerializer));
				}
				else
				{
					// Only the built-in path can be read without a target, so read is created only
					// here.
					read = new Lazy<Func<XObject, PT>>(CreateReadMethodForPrimativeAndBuildInTypes);

					if (property.CanWrite)
						readAndSet = new Lazy<Action<XObject, T>>(() => CreateReadAndSetMethodForPrimativeAndBuildInTypes(property));
					if (property.CanRead)
						write = new Lazy<Func<T, Type, XObject>>(() =>CreateWriteMethodForPrimativeAndBuildInTypes(property, xmlNodeType, name));
					isPrimative = true;
				}
			}
		}

		#region Properties

		public int ConstructorParameterIndex
		{
			get { return constructorParameterIndex; }
		}

		public bool IsCollection
		{
			get { return isCollection; }
		}

		public bool IsPrimative
		{
			get { return isPrimative; }
		}

		public Type ItemType
		{
			get { return itemType; }
		}

		public string Name
		{
			get { return name; }
		}

		public SerializerXmlNodeType XmlNodeType
		{
			get { return xmlNodeType; }
		}

		#endregion

		/// <summary>
		/// Boxes default(PT): null for reference types, 0 for an int.
		/// </summary>
		public object GetDefaultPropertyValue()
		{
			return default(PT);
		}

		/// <summary>
		/// Evaluating the Lazy compiles the conversion on the first call and reuses it afterwards.
		/// </summary>
		public object ReadXml(XObject source)
		{
			Contract.Requires<ArgumentNullException>(source != null, "source is null.");
			return read.Value(source);
		}

		/// <summary>
		/// Throws SerializationException when the property has no setter, because readAndSet was
		/// never created.
		/// </summary>
		public void ReadXmlAndSetPropertyOnTarget(XObject source, T target)
		{
			Contract.Requires<ArgumentNullException>(source != null, "source is null.");
			Contract.Requires<ArgumentNullException>(target != null, "target is null.");

			if (readAndSet == null) throw new SerializationException("This property has not a setter.");
			readAndSet.Value(source, target);
		}


		/// <summary>
		/// currentRoot is passed through to the collection or item serializer. On the built-in
		/// Attribute and Element paths the result is null when the value equals default(PT), so
		/// callers must allow for a missing node.
		/// </summary>
		public XObject WriteValueOfPropertyToXml(T source, Type currentRoot)
		{
			Contract.Requires<ArgumentNullException>(source != null, "source is null.");
			Contract.Requires<ArgumentNullException>(currentRoot != null, "currentRoot is null.");

			if (write == null) throw new SerializationException("This property has not a getter.");
			return write.Value(source, currentRoot);
		}
	}
}
