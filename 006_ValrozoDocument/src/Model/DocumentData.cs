/*
 * The document root, which holds only SectionData children and exposes them through
 * IList<SectionData>. Inserts and replacements go through the inherited InternalInsert and
 * InternalRemove, and the list operations go through the base members. Saving writes "id" and
 * "role" attributes, then each section in order. Loading reads both attributes, then turns every
 * "SectionData" child element into a new section and appends it, ignoring other element names.
 * DeepClone copies the sections recursively and then the role.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using Valrozo.Infrastructure;
using System;

namespace Valrozo.Document.Model
{
	public class DocumentData : DocumentBase, IList<SectionData>, IDocumentVisitorVisitable
	{
		/// <summary>
		/// Passing null leaves AddRange with nothing to add, so the document starts empty.
		/// </summary>
		public DocumentData() : this(null) { }

		public DocumentData(params SectionData[] items) { AddRange(items); }
		
		public IEnumerable<SectionData> Children
		{
			get { if (children != null) foreach (var child in children) if (child is SectionData) yield return child as SectionData; }
		}

		public SectionData this[int index]
		{
			get
			{
				if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");
				return children[index] as SectionData;
			}
			// Inserting before removing keeps the new section at the index: [S1,S2] with [0]=N
			// becomes [N,S1,S2], then [N,S2] once S1 is removed by reference. One Replace event is
			// raised, not an add and a remove.
			set
			{
				if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");
				var oldChild = children[index] as SectionData;
				InternalInsert(index, value, false);
				InternalRemove(oldChild, false);
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldChild));
				NotifyPropertyChanged("Children");
			}
		}

		public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
		{
			return visitor.Visit(this);
		}

		/// <summary>
		/// Appends by inserting at Count.
		/// </summary>
		public void Add(SectionData item) { Insert(Count, item); }

		public void AddRange(params SectionData[] items)
		{
			if (items == null)
				return;
			Array.ForEach(items, Add);
		}

		public IEnumerable<T> ChildrenByType<T>() where T : SectionData
		{
			if (children != null)
				foreach (var child in children)
				{
					var item = child as T;
					if (item != null)
						yield return item;
				}
		}

		public bool Contains(SectionData child) { return base.Contains(child); }

		public void CopyTo(SectionData[] array, int arrayIndex)
		{
			if (children != null)
				children.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Attributes go on first, then one child element per section in list order, so a reload
		/// keeps the order.
		/// </summary>
		public override XElement CreateXElement()
		{
			var xmlElement = new XElement("DocumentData");
			OnCreateXElement(xmlElement);
			if (HasChildren)
				children.ForEach(item => xmlElement.Add(item.CreateXElement()));
			return xmlElement;
		}

		/// <summary>
		/// Sections are cloned one by one through their own DeepClone before the role is copied
		/// onto the new root.
		/// </summary>
		public override object DeepClone()
		{
			var target = new DocumentData();
			if (children != null)
				foreach (var child in Children)
					target.Add(child.DeepClone() as SectionData);
			OnCopyProperties(target);
			return target;
		}

		public IEnumerator<SectionData> GetEnumerator() { return Children.GetEnumerator(); }

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return Children.GetEnumerator(); }

		public int IndexOf(SectionData item) { return base.IndexOf(item); }

		public void Insert(int index, SectionData item) { InternalInsert(index, item, true); }

		public bool Remove(SectionData child) { return base.Remove(child); }

		/// <summary>
		/// Attributes are read before the children, and matching sections are appended in element
		/// order.
		/// </summary>
		public override void ReadXElement(XElement element)
		{
			OnReadXElement(element);
			var childs = new List<ChildElementDefinition<SectionData>>();
			OnSpecifyChildElements(childs);
			foreach (var child in element.Elements())
			{
				foreach (var child1 in childs)
				{
					if (child.Name == child1.Name)
					{
						var item = child1.Create();
						item.ReadXElement(child);
						Add(item);
						break;
					}
				}
			}
		}

		private void OnCopyProperties(DocumentData target) { target.Role = Role; }

		private void OnCreateXElement(XElement element)
		{
			// The id is written here and read back in OnReadXElement, so the id round-trips
			// through XML.
			element.Add(RepositoryHelpers.CreateXAttribute(Id, "id"));
			element.Add(RepositoryHelpers.CreateXAttribute(Role, "role"));
		}

		private void OnReadXElement(XElement element)
		{
			Id = RepositoryHelpers.ReadAttributeAsString(element, "id");
			Role = RepositoryHelpers.ReadAttributeAsString(element, "role");
		}

		/// <summary>
		/// "SectionData" is the only accepted child name; any other element under the root is
		/// dropped on load.
		/// </summary>
		private void OnSpecifyChildElements(List<ChildElementDefinition<SectionData>> childs) { childs.Add(new ChildElementDefinition<SectionData>("SectionData", () => new SectionData())); }
	}
}
