/*
 * Produces a short title: the flat text with its whitespace collapsed, cut to the first and last
 * four words around "[...]" when it has more than nine words.
 */
using System;
using System.Linq;

namespace Valrozo.ReqMan.Infrastructure
{
	public class XamlDocumentToTitleConvertor : XamlDocumentToFlatTextConvertor
	{
		protected override void Teardown()
		{
			base.Teardown();

			var cleanValue = StripInsignificantWhiteSpace(ConvertedValue);

			if (!string.IsNullOrEmpty(cleanValue))
			{
				ConvertedValue = ShortenString(cleanValue, 4, 4);
			}
		}

		private string ShortenString(string value, int wordsLeft, int wordsRight)
		{
			if (string.IsNullOrEmpty(value))
			{
				throw new ArgumentException("value is null or empty.", "value");
			}
			if (wordsLeft < 1)
			{
				throw new ArgumentOutOfRangeException("wordsLeft", "wordsLeft must be 1 or more");
			}
			if (wordsRight < 1)
			{
				throw new ArgumentOutOfRangeException("wordsRight", "wordsRight must be 1 or more");
			}

			// An empty separator array splits on any whitespace character. With ten words w1..w10
			// the result is "w1 w2 w3 w4 [...] w7 w8 w9 w10"; nine words or fewer come back
			// unchanged.
			var splittedValue = value.Split(new char[0]);
			var maxWords = wordsLeft + wordsRight + 1;
			if (splittedValue.Length > maxWords)
			{
				var result = new string[maxWords];
				for (int i = 0; i < wordsLeft; i++)
				{
					result[i] = splittedValue[i];
				}
				result[wordsLeft] = "[...]";
				for (int i = 0; i < wordsRight; i++)
				{
					result[wordsLeft + 1 + i] = splittedValue[splittedValue.Length - wordsRight + i];
				}

				return string.Join(" ", result);
			}
			else
			{
				return value;
			}
		}
	}
}
