/*
 * A block container that holds other blocks, including nested CitateBlockData, and exposes them
 * through IList<BlockData>. Adds and inserts go through the inherited InternalInsert, and removals
 * go through the base-class members. Saving writes a "role" attribute, then one child element per
 * child in list order. Loading maps each child element name to a factory through
 * ChildElementDefinition, then reads and appends the new node. Because the write order and the
 * read order match, a save and load keeps the order of the children, and nesting recurses through
 * the same code.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Collections;
using System.Collections.Specialized;
using Valrozo.Infrastructure;

namespace Valrozo.Document.Model
{
	public class CitateBlockData : BlockData, IList<BlockData>, IDocumentVisitorVisitable
	{
		/// <summary>
		/// The null array reaches AddRange, which returns at once, so a new block starts empty.
		/// </summary>
		public CitateBlockData() : this(null) { }

		public CitateBlockData(params BlockData[] items) { AddRange(items); }
		
		public IEnumerable<BlockData> Children
		{
			// Yields only the children that are BlockData and skips any other node, so enumeration
			// can return fewer items than Count.
			get { if (children != null) foreach (var child in children) if (child is BlockData) yield return child as BlockData; }
		}

		public SectionData Parent
		{
			get { return parent as SectionData; }
			set { if (value != Parent) SetParent(value); }
		}

		public BlockData this[int index]
		{
			get
			{
				if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");
				return children[index] as BlockData;
			}
			// Inserts first and removes second: for [A,B,C], setting [1]=X gives [A,X,B,C] after
			// the insert, and removing B by reference leaves [A,X,C]. A single Replace event and
			// one "Children" notice then follow.
			set
			{
				if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");
				var oldChild = children[index] as BlockData;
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
		/// Inserting at Count appends, so Add places the item last.
		/// </summary>
		public void Add(BlockData item) { Insert(Count, item); }

		public void AddRange(params BlockData[] items)
		{
			if (items == null)
				return;
			Array.ForEach(items, Add);
		}

		public IEnumerable<T> ChildrenByType<T>() where T : BlockData
		{
			if (children != null)
				foreach (var child in children)
				{
					var item = child as T;
					if (item != null)
						yield return item;
				}
		}

		public bool Contains(BlockData child) { return base.Contains(child); }

		public void CopyTo(BlockData[] array, int arrayIndex)
		{
			if (children != null)
				children.CopyTo(array, arrayIndex);
		}

		public override XElement CreateXElement()
		{
			var xmlElement = new XElement("CitateBlockData");
			OnCreateXElement(xmlElement);
			// Children are written after the attribute and in list order; ReadXElement appends
			// them in the same order.
			if (HasChildren)
				children.ForEach(item => xmlElement.Add(item.CreateXElement()));
			return xmlElement;
		}

		public override object DeepClone()
		{
			var target = new CitateBlockData();
			// Each child is cloned through its own DeepClone, so nested blocks are copied all the
			// way down rather than shared.
			if (children != null)
				foreach (var child in Children)
					target.Add(child.DeepClone() as BlockData);
			OnCopyProperties(target);
			return target;
		}

		public IEnumerator<BlockData> GetEnumerator() { return Children.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return Children.GetEnumerator(); }

		public int IndexOf(BlockData item) { return base.IndexOf(item); }

		public void Insert(int index, BlockData item) { InternalInsert(index, item, true); }

		public bool Remove(BlockData child) { return base.Remove(child); }

		/// <summary>
		/// Reads the role first, then walks the child elements in document order; an element whose
		/// name is not in the table is skipped without error.
		/// </summary>
		public override void ReadXElement(XElement element)
		{
			OnReadXElement(element);
			var childs = new List<ChildElementDefinition<BlockData>>();
			OnSpecifyChildElements(childs);
			foreach (var child in element.Elements())
			{
				foreach (var child1 in childs)
				{
					// The first entry with a matching name wins, and break stops the search so one
					// element yields at most one node.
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

		private void OnCopyProperties(CitateBlockData target) { target.Role = Role; }

		private void OnCreateXElement(XElement element) { element.Add(RepositoryHelpers.CreateXAttribute(Role, "role")); }

		private void OnReadXElement(XElement element) { Role = RepositoryHelpers.ReadAttributeAsString(element, "role"); }

		/// <summary>
		/// Sets the element names this block accepts as children and the type created for each; a
		/// new block type must be added here to survive a load.
		/// </summary>
		private void OnSpecifyChildElements(List<ChildElementDefinition<BlockData>> childs)
		{
			childs.Add(new ChildElementDefinition<BlockData>("BridgeheadData", () => new BridgeheadData()));
			childs.Add(new ChildElementDefinition<BlockData>("CitateBlockData", () => new CitateBlockData()));
			childs.Add(new ChildElementDefinition<BlockData>("ListData", () => new ListData()));
			childs.Add(new ChildElementDefinition<BlockData>("ParaData", () => new ParaData()));
			childs.Add(new ChildElementDefinition<BlockData>("TableData", () => new TableData()));
			childs.Add(new ChildElementDefinition<BlockData>("ImageData", () => new ImageData()));
		}
	}

	/// <summary>
	/// Pairs an XML element name with a factory; Create runs once per matched element, so each
	/// match gets a fresh node.
	/// </summary>
	public class ChildElementDefinition<T> where T : CompositeBase
	{
		public ChildElementDefinition(string name, Func<T> create)
		{
			Create = create;
			Name = name;
		}
		public Func<T> Create { get; private set; }
		public string Name { get; private set; }
	}
}
