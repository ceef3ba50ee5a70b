namespace Valrozo.ReqMan.Infrastructure
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;

	/// <summary>
	/// The most recently used project files, newest first, at most MaximumItems of them; every
	/// change is saved through the repository.
	/// </summary>
	public class RecentUsedFilesService : INotifyPropertyChanged
	{
		private readonly IRecentUsedFilesRepository repository;
		private List<RecentUsedFileItem> items;

		public RecentUsedFilesService(IRecentUsedFilesRepository repository, int maximumItems)
		{
			if (repository == null)
				throw new ArgumentNullException("repository", "repository is null.");
			if (maximumItems < 0)
				throw new ArgumentOutOfRangeException("maximumItems", "maximumItems can not be a negative number");

			this.repository = repository;
			this.MaximumItems = maximumItems;
			this.items = repository.GetRecentUsedFileItems().Take(maximumItems).ToList();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public int MaximumItems { get; private set; }

		public IEnumerable<RecentUsedFileItem> RecentUsedFiles
		{
			get { return new ReadOnlyCollection<RecentUsedFileItem>(this.items); }
		}

		/// <summary>
		/// Puts the file at the top; an entry for the same path is moved rather than repeated.
		/// </summary>
		public void AddItem(string filePath)
		{
			var item = new RecentUsedFileItem(filePath);
			this.items = new[] { item }
				.Concat(this.items.Where(x => !String.Equals(x.FilePath, filePath, StringComparison.OrdinalIgnoreCase)))
				.Take(this.MaximumItems)
				.ToList();
			this.repository.SaveRecentUsedFileItems(this.items);

			var handler = this.PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs("RecentUsedFiles"));
		}
	}
}
