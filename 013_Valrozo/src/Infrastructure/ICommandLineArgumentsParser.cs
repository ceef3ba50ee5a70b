namespace Valrozo.Infrastructure
{
	/// <summary>
	/// Name/value table of the command-line arguments; names are matched without regard to case.
	/// </summary>
	public interface ICommandLineArgumentsParser
	{
		int Count { get; }

		string this[string parameter] { get; }

		bool Contains(string parameter);

		string GetValue(string parameter);
	}
}
