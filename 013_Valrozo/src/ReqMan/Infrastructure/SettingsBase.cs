/*
 * Base for settings sections that share one settings file provider. The constructor stores the
 * provider and then calls Load, so every section is filled as soon as it is built, and Save writes
 * it back.
 */
namespace Valrozo.ReqMan.Infrastructure
{
	using System.Diagnostics.Contracts;
	using Valrozo.ReqMan.Model;

	// =============

	public abstract class SettingsBase
	{
		// ---------

		readonly ISettingsFileProvider provider;

		// ---------

		public SettingsBase(ISettingsFileProvider provider)
		{
			Contract.Requires(provider != null);

			// The provider must be assigned before Load, because overrides read through Provider.
			// Load runs before any derived constructor body does.
			this.provider = provider;
			this.Load();
		}

		// ---------

		public abstract void Save();

		// ---------

		protected ISettingsFileProvider Provider
		{ get { return this.provider; } }

		// ---------

		protected abstract void Load();
	}
}
