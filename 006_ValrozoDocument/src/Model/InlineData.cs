/*
 * Empty abstract tier over DocumentBase from which inline runs derive.
 */
using Valrozo.Infrastructure;

namespace Valrozo.Document.Model
{
	public abstract class InlineData : DocumentBase
	{}
}
