namespace Valrozo.ReqMan.Infrastructure
{
	/// <summary>
	/// The user's names and licence state.
	/// </summary>
	public interface IUserInfo
	{
		string CompanyName { get; set; }

		int DaysLeftInEvaluationPeriod { get; set; }

		int DaysLeftInExtendedEvaluationPeriod { get; set; }

		bool IsEvaluating { get; set; }

		string LicenseKey { get; set; }

		string UserName { get; set; }

		void Save();
	}
}
