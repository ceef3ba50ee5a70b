/*
 * Extension methods that turn scalar values into LINQ to XML attributes or elements and read such
 * values back. The writers throw on an empty name. For a value's default (empty string, 0, false,
 * default DateTime, 0.0) they return null, so callers can pass the result straight to
 * XElement.Add, which ignores null, and the node is left out; the Enum overloads have no such
 * check. The readers mirror this: a null element or a missing node gives null, 0, false, a default
 * DateTime or the caller's default, so an omitted node reads back as the value that caused the
 * omission. How malformed text is handled differs per reader and is noted at each method.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml.Linq;

namespace Valrozo.Infrastructure
{
    /// <summary>
    /// XML元素处理。
    /// </summary>
    public static class RepositoryHelpers
    {
        /// <summary>
        /// 创建XML特性。
        /// </summary>
        /// <param name="input">输入用以创建XML特性的对象。</param>
        /// <param name="attributeName">XML特性的名称。</param>
        /// <returns>XML特性。</returns>
        public static XAttribute CreateXAttribute(this string input, string attributeName)
        {
            // The name check runs first, so a bad name throws even when the value would be
            // omitted. Null and empty input both give null; ReadAttributeAsString then finds no
            // attribute and returns null, so an empty string does not survive a round trip.
            if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentException("attributeName is null or empty.", "attributeName");
            }
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }
            return new XAttribute(attributeName, input);
        }
        /// <summary>
        /// 创建XML特性。
        /// </summary>
        /// <param name="input">输入用以创建XML特性的对象。</param>
        /// <param name="attributeName">XML特性的名称。</param>
        /// <returns>XML特性。</returns>
        public static XAttribute CreateXAttribute(this int input, string attributeName)
        {
            // Zero is treated as no value and yields null, which ReadAttributeAsInt32 turns back
            // into 0. Negative values are written.
            if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentException("attributeName is null or empty.", "attributeName");
            }
            if (input == 0)
            {
                return null;
            }
            return new XAttribute(attributeName, input);
        }
        /// <summary>
        /// 创建XML特性。
        /// </summary>
        /// <param name="input">输入用以创建XML特性的对象。</param>
        /// <param name="attributeName">XML特性的名称。</param>
        /// <returns>XML特性。</returns>
        public static XAttribute CreateXAttribute(this bool input, string attributeName)
        {
            // Only true is written. False yields null, which matches the false that
            // ReadAttributeAsBoolean returns for a missing attribute.
            if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentException("attributeName is null or empty.", "attributeName");
            }
            if (input == false)
            {
                return null;
            }
            return new XAttribute(attributeName, input);
        }
        /// <summary>
        /// 创建XML特性。
        /// </summary>
        /// <param name="input">输入用以创建XML特性的对象。</param>
        /// <param name="attributeName">XML特性的名称。</param>
        /// <returns>XML特性。</returns>
        public static XAttribute CreateXAttribute(this Enum input, string attributeName)
        {
            // There is no default check here, so an enum's zero member is written like any other
            // value. LINQ to XML renders the value through ToString, which gives the member name,
            // and ReadAttributeAsEnum can parse that back.
            if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentException("attributeName is null or empty.", "attributeName");
            }
            return new XAttribute(attributeName, input);
        }
        /// <summary>
        /// 创建XML元素。
        /// </summary>
        /// <param name="input">输入用以创建XML元素的对象。</param>
        /// <param name="elementName">XML元素的名称。</param>
        /// <returns>XML元素。</returns>
        public static XElement CreateXElement(this string input, string elementName)
        {
            // Null or empty text yields null, so an empty element is never produced;
            // ReadElementAsString then returns null for the missing element.
            if (string.IsNullOrEmpty(elementName))
            {
                throw new ArgumentException("elementName is null or empty.", "elementName");
            }
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }
            return new XElement(elementName, input);
        }
        /// <summary>
        /// 创建XML元素。
        /// </summary>
        /// <param name="input">输入用以创建XML元素的对象。</param>
        /// <param name="elementName">XML元素的名称。</param>
        /// <returns>XML元素。</returns>
        public static XElement CreateXElement(this bool input, string elementName)
        {
            // Writes true as the element text. False is omitted, and ReadElementAsBoolean reads
            // the absence as false.
            if (string.IsNullOrEmpty(elementName))
            {
                throw new ArgumentException("elementName is null or empty.", "elementName");
            }
            if (input == false)
            {
                return null;
            }
            return new XElement(elementName, input);
        }
        /// <summary>
        /// 创建XML元素。
        /// </summary>
        /// <param name="input">输入用以创建XML元素的对象。</param>
        /// <param name="elementName">XML元素的名称。</param>
        /// <returns>XML元素。</returns>
        public static XElement CreateXElement(this DateTime input, string elementName)
        {
            // default(DateTime) marks an omitted value. Other values are written with the
            // invariant culture so that ReadValueAsDatetime, which parses with the same culture,
            // reads them the same way on any machine. That general format stops at whole seconds
            // and carries no Kind, so fractions of a second and Kind are lost on a round trip.
            if (string.IsNullOrEmpty(elementName))
            {
                throw new ArgumentException("elementName is null or empty.", "elementName");
            }
            if (input == default(DateTime))
            {
                return null;
            }
            return new XElement(elementName, input.ToString(CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// 创建XML元素。
        /// </summary>
        /// <param name="input">输入用以创建XML元素的对象。</param>
        /// <param name="elementName">XML元素的名称。</param>
        /// <returns>XML元素。</returns>
        public static XElement CreateXElement(this int input, string elementName)
        {
            // Zero is omitted, and ReadValueAsInt32 reads a missing element back as 0.
            if (string.IsNullOrEmpty(elementName))
            {
                throw new ArgumentException("elementName is null or empty.", "elementName");
            }
            if (input == 0)
            {
                return null;
            }
            return new XElement(elementName, input);
        }
        /// <summary>
        /// 创建XML元素。
        /// </summary>
        /// <param name="input">输入用以创建XML元素的对象。</param>
        /// <param name="elementName">XML元素的名称。</param>
        /// <returns>XML元素。</returns>
        public static XElement CreateXElement(this double input, string elementName)
        {
            // Only a value equal to zero is omitted; negative zero compares equal and is omitted
            // too, while NaN is not equal to 0 and is written. The invariant culture keeps the
            // decimal separator a period.
            if (string.IsNullOrEmpty(elementName))
            {
                throw new ArgumentException("elementName is null or empty.", "elementName");
            }
            if (input == 0)
            {
                return null;
            }
            return new XElement(elementName, input.ToString(CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// 创建XML元素。
        /// </summary>
        /// <param name="input">输入用以创建XML元素的对象。</param>
        /// <param name="elementName">XML元素的名称。</param>
        /// <returns>XML元素。</returns>
        public static XElement CreateXElement(this Enum input, string elementName)
        {
            // Always written, zero member included; ReadValueAsEnum parses the text back with
            // Enum.Parse.
            if (string.IsNullOrEmpty(elementName))
            {
                throw new ArgumentException("elementName is null or empty.", "elementName");
            }
            return new XElement(elementName, input);
        }
        /// <summary>
        /// 判断输入字符串是否不为空。
        /// </summary>
        /// <param name="input">要判断的字符串。</param>
        /// <returns>如果不为空或不为null则返回true，否则返回false。</returns>
        public static bool IsNotNullOrEmpty(this string input)
        {
            return !string.IsNullOrEmpty(input);
        }
        /// <summary>
        /// 读XML元素。
        /// </summary>
        /// <typeparam name="T">读取的数据类型。</typeparam>
        /// <param name="element">XML元素。</param>
        /// <param name="attributeName">特性名称。</param>
        /// <param name="defaultValue">默认值。</param>
        /// <returns>读取的结果。</returns>
        public static T ReadAttributeAsEnum<T>(this XElement element, string attributeName, T defaultValue)
        {
            // The name is checked before the element. A null element or a missing attribute gives
            // defaultValue, but a present attribute is parsed with no fallback, so text that is
            // neither a member name nor a number of T makes Enum.Parse throw.
            if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentException("attributeName is null or empty.", "attributeName");
            }
            if (element == null)
            {
                return defaultValue;
            }
            XAttribute attribute = element.Attribute(attributeName);
            if (attribute != null)
            {
                return (T)Enum.Parse(typeof(T), attribute.Value);
            }
            return defaultValue;
        }
        /// <summary>
        /// 读XML元素。
        /// </summary>
        /// <param name="element">XML元素。</param>
        /// <param name="attributeName">特性名称。</param>
        /// <returns>读取的结果。</returns>
        public static string ReadAttributeAsString(this XElement element, string attributeName)
        {
            // Returns the attribute's text, which is an empty string for an attribute written with
            // an empty value; null means the element or the attribute is absent.
            if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentException("attributeName is null or empty.", "attributeName");
            }
            if (element == null)
            {
                return null;
            }
            XAttribute attribute = element.Attribute(attributeName);
            if (attribute != null)
            {
                return (string)attribute;
            }
            return null;
        }
        /// <summary>
        /// 读XML元素。
        /// </summary>
        /// <param name="element">XML元素。</param>
        /// <param name="attributeName">特性名称。</param>
        /// <returns>读取的结果。</returns>
        public static int ReadAttributeAsInt32(this XElement element, string attributeName)
        {
            // A missing attribute or a null element reads as 0, the same value that
            // CreateXAttribute(int) omits. Present text goes through the explicit int conversion,
            // which throws on text that is not a valid integer.
            if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentException("attributeName is null or empty.", "attributeName");
            }
            if (element == null)
            {
                return 0;
            }
            XAttribute attribute = element.Attribute(attributeName);
            if (attribute != null)
            {
                return (int)attribute;
            }
            return 0;
        }
        /// <summary>
        /// 读XML元素。
        /// </summary>
        /// <param name="element">XML元素。</param>
        /// <param name="attributeName">特性名称。</param>
        /// <returns>读取的结果。</returns>
        public static bool ReadAttributeAsBoolean(this XElement element, string attributeName)
        {
            // A missing attribute reads as false. Present text is converted by the explicit bool
            // operator, which accepts XML boolean forms such as true, false, 1 and 0 and throws on
            // anything else.
            if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentException("attributeName is null or empty.", "attributeName");
            }
            if (element == null)
            {
                return false;
            }
            XAttribute attribute = element.Attribute(attributeName);
            return (attribute != null) && (bool)attribute;
        }
        /// <summary>
        /// 读XML元素。
        /// </summary>
        /// <param name="element">XML元素。</param>
        /// <param name="name">名称。</param>
        /// <returns>读取的结果。</returns>
        public static bool ReadElementAsBoolean(this XElement element, string name)
        {
            // Unlike the attribute readers, this does not check name. A null element is passed on
            // as ReadValueAsBoolean(null), so the false default comes from one place.
            if (element == null)
            {
                return ReadValueAsBoolean(null);
            }
            XElement child = element.Element(name);
            return ReadValueAsBoolean(child);
        }
        /// <summary>
        /// 读XML元素。
        /// </summary>
        /// <param name="element">XML元素。</param>
        /// <param name="name">名称。</param>
        /// <returns>读取的结果。</returns>
        public static DateTime ReadElementAsDateTime(this XElement element, string name)
        {
            if (element == null)
            {
                return ReadValueAsDatetime(null);
            }
            // Element returns only the first direct child with this name; deeper descendants are
            // not searched.
            return ReadValueAsDatetime(element.Element(name));
        }
        /// <summary>
        /// 读XML元素。
        /// </summary>
        /// <typeparam name="T">读取的数据类型。</typeparam>
        /// <param name="element">XML元素。</param>
        /// <param name="name">名称。</param>
        /// <param name="defaultValue">默认值。</param>
        /// <returns>读取的结果。</returns>
        public static T ReadElementAsEnum<T>(this XElement element, string name, T defaultValue)
        {
            // A null parent returns defaultValue directly. Otherwise the first direct child with
            // this name is passed on, and a missing child also gives defaultValue there.
            if (element == null)
            {
                return defaultValue;
            }
            return ReadValueAsEnum(element.Element(name), defaultValue);
        }
        /// <summary>
        /// 读XML元素。
        /// </summary>
        /// <param name="element">XML元素。</param>
        /// <param name="name">名称。</param>
        /// <returns>读取的结果。</returns>
        public static int ReadElementAsInt32(this XElement element, string name)
        {
            if (element == null)
            {
                return ReadValueAsInt32(null);
            }
            // A null parent or a missing child both end as 0 in ReadValueAsInt32.
            return ReadValueAsInt32(element.Element(name));
        }
        /// <summary>
        /// 读XML元素。
        /// </summary>
        /// <param name="element">XML元素。</param>
        /// <param name="name">名称。</param>
        /// <returns>读取的结果。</returns>
        public static string ReadElementAsString(this XElement element, string name)
        {
            if (element == null)
            {
                return ReadValueAsString(null);
            }
            // A null parent or a missing child both end as null in ReadValueAsString.
            return ReadValueAsString(element.Element(name));
        }
        /// <summary>
        /// 读XML元素。
        /// </summary>
        /// <param name="element">XML元素。</param>
        /// <returns>读取的结果。</returns>
        public static bool ReadValueAsBoolean(this XElement element)
        {
            // A null element reads as false. Otherwise the element's text is converted by the
            // explicit bool operator, which throws if the text is not a valid XML boolean.
            if (element == null)
            {
                return false;
            }
            return (bool)element;
        }
        /// <summary>
        /// 读XML元素。
        /// </summary>
        /// <typeparam name="T">读取的数据类型。</typeparam>
        /// <param name="collectionElement">XML元素。</param>
        /// <param name="itemElementName">XML元素的名称。</param>
        /// <param name="CreateCollectionFunction">创建集合的委托。</param>
        /// <param name="CreateObjectFunction">创建对象的委托。</param>
        /// <returns>读取的结果。</returns>
        public static Collection<T> ReadValueAsCollection<T>(this XElement collectionElement, string itemElementName, Func<Collection<T>> CreateCollectionFunction, Func<XElement, T> CreateObjectFunction) where T : class
        {
            // The collection is created before the null check, so callers always get the factory's
            // instance, which is empty when the element is null. Only direct children named
            // itemElementName are visited, in document order. A null result from
            // CreateObjectFunction is skipped, so the factory can reject an item; for example,
            // three item elements where the second maps to null give a two-item collection.
            Collection<T> result = CreateCollectionFunction();
            if (collectionElement == null)
            {
                return result;
            }
            foreach (var element in collectionElement.Elements(itemElementName))
            {
                T item = CreateObjectFunction(element);
                if (item != null)
                {
                    result.Add(item);
                }
            }
            return result;
        }
        /// <summary>
        /// 读XML元素。
        /// </summary>
        /// <param name="element">XML元素。</param>
        /// <returns>读取的结果。</returns>
        public static DateTime ReadValueAsDatetime(this XElement element)
        {
            // A missing element or empty text gives default(DateTime). Parsing uses the invariant
            // culture to match CreateXElement(DateTime). Any parse exception is swallowed, so
            // malformed text also comes back as default(DateTime) and looks the same as an absent
            // value.
            if ((element == null) || string.IsNullOrEmpty(element.Value))
            {
                return new DateTime();
            }
            try
            {
                return DateTime.Parse(element.Value, CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return new DateTime();
        }
        /// <summary>
        /// 读XML元素。
        /// </summary>
        /// <typeparam name="T">读取的数据类型。</typeparam>
        /// <param name="element">XML元素。</param>
        /// <param name="defaultValue">默认值。</param>
        /// <returns>读取的结果。</returns>
        public static T ReadValueAsEnum<T>(this XElement element, T defaultValue)
        {
            if (element == null)
            {
                return defaultValue;
            }
            // There is no fallback here: once the element exists, empty or unrecognized text makes
            // Enum.Parse throw instead of returning defaultValue.
            return (T)Enum.Parse(typeof(T),element.Value);
        }
        /// <summary>
        /// 读XML元素。
        /// </summary>
        /// <param name="element">XML元素。</param>
        /// <returns>读取的结果。</returns>
        public static int ReadValueAsInt32(this XElement element)
        {
            // Null reads as 0. Otherwise the explicit int conversion parses the element's text and
            // throws on content that is not an integer.
            if (element == null)
            {
                return 0;
            }
            return (int)element;
        }
        /// <summary>
        /// 读XML元素。
        /// </summary>
        /// <param name="element">XML元素。</param>
        /// <returns>读取的结果。</returns>
        public static string ReadValueAsString(this XElement element)
        {
            // Returns the element's text content, which is an empty string for an empty element,
            // or null when the element itself is absent.
            if (element == null)
            {
                return null;
            }
            return (string)element;
        }
    }
}
