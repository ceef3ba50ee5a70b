namespace Valrozo.ReqMan.Infrastructure
{
	using System;
	using System.ComponentModel;
	using Valrozo.ReqMan.Model;

	/// <summary>
	/// The user and the project currently open in the application.
	/// </summary>
	public interface IUserSession : INotifyPropertyChanged
	{
		event EventHandler<CurrentProjectChangedEventArgs> CurrentProjectChanged;

		IProject CurrentProject { get; set; }

		IUserInfo UserInfo { get; }
	}
}
