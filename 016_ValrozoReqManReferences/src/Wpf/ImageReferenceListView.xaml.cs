/*
 * A WPF view for a list of image references that accepts files dropped from outside and refreshes
 * its grid each time it becomes visible. While dragging, it offers a copy only if at least one
 * dropped file ends in .png, .jpg or .jpeg. On drop, it passes the dropped paths to the view
 * model's drop command. The container control only loads its markup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Infrastructure.UI;

namespace Valrozo.ReqMan.References.Wpf
{
	#region UI
	public partial class ImageReferenceListView : UserControl
	{
		public ImageReferenceListView()
		{
			InitializeComponent();
		}

		public ImageReferenceListView(ImageReferenceListViewModel model)
			: this()
		{
			System.Diagnostics.Contracts.Contract.Requires(model != null);

			this.DataContext = model;
			// Only this constructor hooks the visibility refresh, so a view built with the
			// parameterless constructor never refreshes its grid.
			this.IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(ImageReferenceListView_IsVisibleChanged);
		}

		#region Event Handlers

		#region Drag & Drop
		/// <summary>
		/// Drag
		/// </summary>
		private void grid_DragOver(object sender, System.Windows.DragEventArgs e)
		{
			var data = GetFilesFromDragDropData(e.Data);
			var anyImageExists = data.Any(filename => !String.IsNullOrEmpty(filename) && ImageReferenceListView.FileIsImage(filename));
			// Allow drop for image files
			e.Effects = anyImageExists ? DragDropEffects.Copy : DragDropEffects.None;
			e.Handled = true;
		}

		/// <summary>
		/// Drop
		/// </summary>
		private void grid_Drop(object sender, System.Windows.DragEventArgs e)
		{
			var model = this.DataContext as ImageReferenceListViewModel;

			var files = GetFilesFromDragDropData(e.Data);
			// Every dropped path is passed on, including any that are not images.
			model.DropReferenceDocumentCommand.Execute(files);
		}

		static IEnumerable<string> GetFilesFromDragDropData(object data)
		{
			// Any data that is not a DataObject gives an empty sequence, so the drag shows no drop
			// effect.
			var dataObject = data as DataObject;
			if (dataObject == null)
				return Enumerable.Empty<string>();
			if (dataObject.ContainsFileDropList())
				return dataObject.GetFileDropList().OfType<string>();
			return Enumerable.Empty<string>();
		}
		#endregion Drag & Drop

		private static bool FileIsImage(string filePath)
		{
			System.Diagnostics.Contracts.Contract.Requires(!String.IsNullOrEmpty(filePath));

			// Lowercasing lets "photo.JPG" give ".jpg" and match; a path with no extension gives
			// an empty string and matches nothing.
			var ext = System.IO.Path.GetExtension(filePath).ToLower();

			return ext == ".png" || ext == ".jpg" || ext == ".jpeg";
		}

		#endregion Event Handlers

		private void ImageReferenceListView_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			var val = (Boolean)e.NewValue;
			// The grid refreshes only when the view is shown, not when it is hidden.
			if (val == true)
			{
				this.grid.RefreshData();
			}
		}
	}
	#endregion

	#region ContainerUI
	public partial class ImageReferenceListViewContainer : System.Windows.Controls.UserControl {
		
		public ImageReferenceListViewContainer() {
			InitializeComponent();
		}

	}
	#endregion

}
