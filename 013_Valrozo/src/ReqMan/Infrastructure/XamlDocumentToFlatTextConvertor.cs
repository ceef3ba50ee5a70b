/*
 * Renders the fragment as plain text: each paragraph becomes one line after
 * StripInsignificantWhiteSpace. Each list item gets a marker written just before its first
 * paragraph, so the marker and the text share a line. Bullet styles and None give "- ", and
 * ordered styles give the item number as decimal, Roman numerals or letters followed by ". ".
 * Nested lists are not indented. The builder lives from Initialize to Teardown, where it becomes
 * ConvertedValue.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Text;

namespace Valrozo.ReqMan.Infrastructure
{
	public class XamlDocumentToFlatTextConvertor : XamlDocumentConvertorBase<string>
	{
		private StringBuilder stringBuilder;

		protected override void Initialize()
		{
			base.Initialize();

			stringBuilder = new StringBuilder();
		}

		protected override void OnListItemStart(XElement listItemElement, bool firstItemInParentContainer, bool lastItemInParentContainer)
		{
			// The base call must come first because it advances CurrentIndex; the number read
			// below is then the one for this item.
			base.OnListItemStart(listItemElement, firstItemInParentContainer, lastItemInParentContainer);
			
			var listInfo = StartedLists.Peek();
			var listType = listInfo.ListType;
			var currentIndex = listInfo.CurrentIndex;

			switch (listType)
			{
				case XamlListType.Disc:
					stringBuilder.Append("- ");
					break;
				case XamlListType.Circle:
					stringBuilder.Append("- ");
					break;
				case XamlListType.Square:
					stringBuilder.Append("- ");
					break;
				case XamlListType.Box:
					stringBuilder.Append("- ");
					break;
				case XamlListType.LowerRoman:
					stringBuilder.AppendFormat("{0}. ", IntegerRomanConvertor.IntegerToLowerRoman(currentIndex));
					break;
				case XamlListType.UpperRoman:
					stringBuilder.AppendFormat("{0}. ", IntegerRomanConvertor.IntegerToUpperRoman(currentIndex));
					break;
				case XamlListType.LowerLatin:
					stringBuilder.AppendFormat("{0}. ", IntegerAlphaConvertor.IntegerToLowerAlpha(currentIndex));
					break;
				case XamlListType.UpperLatin:
					stringBuilder.AppendFormat("{0}. ", IntegerAlphaConvertor.IntegerToUpperAlpha(currentIndex));
					break;
				case XamlListType.Decimal:
					stringBuilder.AppendFormat("{0}. ", currentIndex);
					break;
				default:
					stringBuilder.Append("- ");
					break;
			}
		}

		protected override void OnParagraphContent(string content, bool firstItemInParentContainer, bool lastItemInParentContainer, bool nextIsParagraph)
		{
			base.OnParagraphContent(content, firstItemInParentContainer, lastItemInParentContainer, nextIsParagraph);

			// AppendLine ends every paragraph with Environment.NewLine, including the last.
			stringBuilder.AppendLine(StripInsignificantWhiteSpace(content));
		}

		protected override void Teardown()
		{
			base.Teardown();

			ConvertedValue = stringBuilder.ToString();
			stringBuilder = null;
		}
	}
}
