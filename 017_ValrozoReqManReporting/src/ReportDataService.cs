using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

namespace Valrozo.ReqMan.Reporting
{
    /// <summary>
    /// Used for creating the data for the data reports, with the help of <see cref="IReportDataProvider"/>
    /// </summary>
    public class ReportDataService
    {
        /// <summary>
        /// Filled once in the constructor; providers are called only then, so later changes in the
        /// repositories do not show.
        /// </summary>
        private readonly Dictionary<string, object> dataStore;

        /// <summary>
        /// Creates a new instance of <see cref="ReportDataService"/>.
        /// </summary>
        /// <param name="providers">The specified <see cref="IReportDataProvider"/> instances for this data service.</param>
        public ReportDataService(IReportDataProvider[] providers)
        {
            // Must exist before SetData, which adds into it.
            this.dataStore = new Dictionary<string, object>();
            this.SetData(providers);
        }

        /// <summary>
        /// Gets the <see cref="System.Object"/> with the specified key.
        /// </summary>
        /// <value></value>
        public object this[string key]
        {
            get { return this.GetData(key); }
        }

        /// <summary>
        /// Returns the data for the specified <paramref name="key"/> parameter. 
        /// </summary>
        /// <param name="key">The key for getting the corresponding data.</param>
        /// <returns></returns>
        public object GetData(string key)
        {
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(key), "key is null or empty.");

            // An unknown key throws KeyNotFoundException; call HasData first when a key may be
            // absent.
            return this.dataStore[key];
        }

        /// <summary>
        /// Returns a boolean value indicating whether there is a data entry for the specified key parameter. 
        /// </summary>
        /// <param name="key">The key for getting the corresponding data.</param>
        /// <returns></returns>
        public bool HasData(string key)
        {
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(key), "key is null or empty.");

            return this.dataStore.ContainsKey(key);
        }

        /// <summary>
        /// A null result is rejected so readers of the store never get null for a present key.
        /// </summary>
        private static object GetDataFromProvider(IReportDataProvider provider)
        {
            var result = provider.GetData();
            if (result == null)
            {
                throw new InvalidOperationException("IReportDataProvider returns no data.");
            }
            return result;
        }

        private string GetKeyFromProvider(IReportDataProvider provider)
        {
            var key = provider.GetKey();
            if (string.IsNullOrEmpty(key))
            {
                throw new InvalidOperationException("IReportDataProvider returns null or empty key.");
            }

            // Keys must be unique across providers; a second provider with the same key stops
            // construction.
            if (this.dataStore.ContainsKey(key))
            {
                throw new InvalidOperationException("There are multiple IReportDataProvider instances with the same key.");
            }

            return key;
        }

        private void SetData(IReportDataProvider[] providers)
        {
            // A null array leaves the store empty instead of failing.
            if (providers == null)
            {
                return;
            }
            // Providers run in array order and the first failure leaves the service unbuilt.
            Array.ForEach(providers, provider => this.dataStore.Add(this.GetKeyFromProvider(provider), GetDataFromProvider(provider)));
        }
    }
}
