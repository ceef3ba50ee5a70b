/*
 * Walks a XAML flow-document fragment and calls overridable hooks so that subclasses can build a
 * value of type T. Convert calls Initialize, OnRootStart, the recursive walk, OnRootEnd and
 * Teardown in that order, then returns ConvertedValue as those hooks left it. Paragraph, List and
 * ListItem elements drive the hooks; any other element is skipped together with everything inside
 * it. A stack of ListInfo, created in Initialize and cleared in Teardown, tracks the open lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Valrozo.ReqMan.Infrastructure
{
	public abstract class XamlDocumentConvertorBase<T>
		where T : class
	{
		private T convertedValue;
		private Stack<ListInfo> startedLists;

		protected T ConvertedValue
		{
			get { return convertedValue; }
			set { convertedValue = value; }
		}
		protected Stack<ListInfo> StartedLists
		{
			get { return startedLists; }
			set { startedLists = value; }
		}

		public T Convert(string documentXaml)
		{
			if (string.IsNullOrEmpty(documentXaml))
			{
				return null;
			}

			Initialize();

			// The wrapper root lets the input hold several top-level elements. Names are matched
			// without a namespace, so only elements in no namespace reach the hooks.
			var document = XDocument.Parse(string.Format("<Content>{0}</Content>", documentXaml), LoadOptions.None);

			OnRootStart(document.Root);
			ProcessChilds(document.Root);
			OnRootEnd(document.Root);

			Teardown();

			return convertedValue;
		}

		protected static string StripInsignificantWhiteSpace(string text)
		{
			var value = new StringBuilder(text.Trim());

			// Trims the text, then scans from the end and removes every whitespace character
			// except a space that follows a non-space. Examples: "a  b" becomes "a b", and "a\nb"
			// becomes "ab".
			for (int i = value.Length - 1; i >= 0; i--)
			{
				var character = value[i];

				if (char.IsWhiteSpace(character))
				{
					if ((i != 0) && (character == ' ') && (value[i - 1] != ' '))
					{
						continue;
					}
					else
					{
						value.Remove(i, 1);
					}
				}
			}

			return value.ToString();
		}

		protected virtual void Initialize()
		{
			StartedLists = new Stack<ListInfo>();
		}
		
		protected bool IsOrderedList(XamlListType listType)
		{
			if (listType == XamlListType.LowerRoman || 
				listType == XamlListType.UpperRoman || 
				listType == XamlListType.LowerLatin || 
				listType == XamlListType.UpperLatin || 
				listType == XamlListType.Decimal)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		protected virtual void OnListEnd(XElement listElement)
		{
			StartedLists.Pop();
		}

		protected virtual void OnListItemEnd(XElement listItemElement, bool firstItemInParentContainer, bool lastItemInParentContainer)
		{
		}

		protected virtual void OnListItemStart(XElement listItemElement, bool firstItemInParentContainer, bool lastItemInParentContainer)
		{
			// Peek throws InvalidOperationException for a ListItem outside any List, because no
			// ListInfo has been pushed.
			var listInfo = StartedLists.Peek();
			listInfo.CurrentIndex = listInfo.CurrentIndex + 1;
		}

		protected virtual void OnListStart(XElement listElement)
		{
			var markerStyle = (string)listElement.Attribute("MarkerStyle");
			XamlListType? listType;
			if (!string.IsNullOrEmpty(markerStyle))
			{
				// Enum.Parse is case-sensitive here, so a MarkerStyle that names no XamlListType
				// member throws ArgumentException.
				listType = (XamlListType)Enum.Parse(typeof(XamlListType), markerStyle);
			}
			else
			{
				listType = XamlListType.None;
			}

			int startIndex = 0;
			var startIndexAsString = (string)listElement.Attribute("StartIndex");
			int startIndexOutput;
			if (!string.IsNullOrEmpty(startIndexAsString) && int.TryParse(startIndexAsString, out startIndexOutput))
			{
				// The start is stored one lower because OnListItemStart increments before the
				// number is used. StartIndex "5" gives 4, so the first item is 5; with a missing
				// or unparsable StartIndex the first item is 1.
				startIndex = startIndexOutput - 1;
			}

			StartedLists.Push(new ListInfo(listType.Value, startIndex));
		}

		protected virtual void OnParagraphContent(string content, bool firstItemInParentContainer, bool lastItemInParentContainer, bool nextIsParagraph)
		{
		}

		protected virtual void OnParagraphEnd(XElement paragraphElement, bool firstItemInParentContainer, bool lastItemInParentContainer, bool nextIsParagraph)
		{
		}

		protected virtual void OnParagraphStart(XElement paragraphElement, bool firstItemInParentContainer, bool lastItemInParentContainer, bool nextIsParagraph)
		{
		}

		protected virtual void OnRootEnd(XElement rootElement)
		{
		}

		protected virtual void OnRootStart(XElement rootElement)
		{
		}

		protected virtual void Teardown()
		{
			StartedLists = null;
		}

		private void ProcessChilds(XElement element)
		{
			// Both are null for an element with no children, for example an empty List or
			// ListItem.
			var firstItem = element.Elements().FirstOrDefault();
			var lastItem = element.Elements().LastOrDefault();
			foreach (var item in element.Elements())
			{
				if (item.Name == "Paragraph")
				{
					// A non-last item always has a following sibling, so First() has an element to
					// return. First, last and next are judged among all child elements, including
					// those that are skipped.
					var nextItem = (item == lastItem) ? null : item.ElementsAfterSelf().First();
					var nextIsParagraph = ((nextItem != null) && (nextItem.Name == "Paragraph"));
					OnParagraphStart(item, (item == firstItem), (item == lastItem), nextIsParagraph);
					// The cast yields the concatenated text of all descendants, so inline runs
					// inside a paragraph arrive as one string.
					OnParagraphContent((string)item, (item == firstItem), (item == lastItem), nextIsParagraph);
					OnParagraphEnd(item, (item == firstItem), (item == lastItem), nextIsParagraph);
				}
				else if (item.Name == "List")
				{
					OnListStart(item);
					// A nested list pushes its own ListInfo and pops it on end, so the outer
					// list's numbering resumes where it stopped.
					ProcessChilds(item);
					OnListEnd(item);
				}
				else if (item.Name == "ListItem")
				{
					OnListItemStart(item, (item == firstItem), (item == lastItem));
					ProcessChilds(item);
					OnListItemEnd(item, (item == firstItem), (item == lastItem));
				}
			}
		}

		protected class ListInfo
		{
			public ListInfo(XamlListType listType, int currentIndex)
			{
				CurrentIndex = currentIndex;
				ListType = listType;
			}

			/// <summary>
			/// Holds the number of the most recently started item, or one below the first number
			/// before any item has started.
			/// </summary>
			public int CurrentIndex
			{
				get;
				set;
			}
			public XamlListType ListType
			{
				get;
				private set;
			}
		}

		protected enum XamlListType
		{
			None,
			Disc,
			Circle,
			Square,
			Box,
			LowerRoman,
			UpperRoman,
			LowerLatin,
			UpperLatin,
			Decimal
		}
	}
}
