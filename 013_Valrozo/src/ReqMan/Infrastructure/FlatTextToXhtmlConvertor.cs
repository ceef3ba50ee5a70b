/*
 * Wraps text in a div with one p element per "\n"-separated line, empty lines included; null or
 * empty text yields null.
 */
using System.Linq;
using System.Xml.Linq;

namespace Valrozo.ReqMan.Infrastructure
{
	public static class FlatTextToXhtmlConvertor
	{
		public static XElement Convert(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}
			else
			{
				return new XElement("div", value.Split(new[] { "\n" }, System.StringSplitOptions.None).Select(line => new XElement("p", line)));
			}
		}
	}
}
