using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System;

namespace Valrozo.ReqMan.Reporting {
    /// <summary>
    /// Provides common methods for plugin developers who need to process html reports.
    /// </summary>
    public static class HtmlReporterHelper {

        /// <summary>
        /// Converts a multiline string to html.
        /// </summary>
        /// <param name="value">The multiline string</param>
        /// <returns>A collection of *p</returns>
        public static IEnumerable<XElement> MultiLineTextToHtml(string value) {
            // Null or empty input yields no paragraphs at all; otherwise splitting only on "\n"
            // means a "\r\n" text keeps a trailing "\r" on each line.
            return MultiLineTextToHtml(string.IsNullOrEmpty(value) ? Enumerable.Empty<string>() : value.Split(new string[] { "\n" }, StringSplitOptions.None));
        }

        /// <summary>
        /// Converts a a collection of strings into a collection of html *p elements.
        /// </summary>
        /// <param name="lines">The multiline string</param>
        public static IEnumerable<XElement> MultiLineTextToHtml(IEnumerable<string> lines) {
            // A null collection is treated as empty, so callers always get a sequence back.
            if (lines == null) {
                lines = Enumerable.Empty<string>();
            }
            // The result is lazy, so the lines are read only when the caller enumerates or adds
            // the elements.
            return lines.Select(line =>
                new XElement("p", line));
        }

        /// <summary>
        /// Processes a string if it is not empty.
        /// </summary>
        /// <param name="value">The string</param>
        /// <param name="action">The action to be performed on the string</param>
        /// <returns>The element if the action was performed</returns>
        public static XElement ProcessIfNotNullOrEmpty(this string value, Func<string, XElement> action) {

            // do not perform the action if parameters are invalid
            if (String.IsNullOrEmpty(value)) {
                // Returning null lets the caller pass the result straight to an XElement
                // constructor, which skips null content.
                return null;
            }

            // perform the action
            return action(value);
        }

        /// <summary>
        /// Wraps the specified XML content in an attribute if the content is not null or empty.
        /// </summary>
        /// <param name="value">The content</param>
        /// <param name="attributeName">The attribute name</param>
        /// <returns>An XAttribute</returns>
        public static XAttribute WrapInAttributeIfNotNullOrEmpty(this string value, string attributeName) {
            Contract.Requires(!String.IsNullOrEmpty(attributeName), "elementName is null or empty.");
            // An empty value gives null, which XContainer.Add skips, so no empty attribute is
            // written.
            return (String.IsNullOrEmpty(value)) ? null : new XAttribute(attributeName, value);
        }

        /// <summary>
        /// Wraps the specified XML content in an element if the content is not null or empty. Can include id and class.
        /// </summary>
        /// <param name="value">The content</param>
        /// <param name="elementName">The element name</param>
        /// <param name="className">The class name (optional)</param>
        /// <param name="elementId">The element id (optional)</param>
        /// <returns>An XML element including the element names and content.</returns>
        public static XElement WrapInElementIfNotNullOrEmpty(this string value, string elementName, string className = null, string elementId = null) {
            Contract.Requires(!String.IsNullOrEmpty(elementName), "elementName is null or empty.");
            if (String.IsNullOrEmpty(value)) {
                return null;
            } else {
                // Optional attributes stay null when not given, so they are left out of the
                // element.
                XAttribute attributeClass = string.IsNullOrEmpty(className) ? null : new XAttribute("class", className);
                XAttribute attributeId = string.IsNullOrEmpty(elementId) ? null : new XAttribute("id", elementId);
                return new XElement(elementName, value, attributeId, attributeClass);
            }
        }

        /// <summary>
        /// Wraps the specified XML content into p element if the content is not null or empty. Can include id and class.
        /// </summary>
        /// <param name="value">The XML content.</param>
        /// <param name="className">The class name (optional).</param>
        /// <param name="elementId">The element id (optional).</param>
        /// <returns>An XML element <c>p</c>.</returns>
        public static XElement WrapInParagraphIfNotNullOrEmpty(this string value, string className = null, string elementId = null) {
            // Same rules as WrapInElementIfNotNullOrEmpty with the element name fixed to "p".
            return WrapInElementIfNotNullOrEmpty(value, "p", className, elementId);
        }

    }
}
