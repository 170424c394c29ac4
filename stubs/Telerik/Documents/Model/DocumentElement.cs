// Stands in for Telerik UI for WPF's document model (Telerik.Windows.Documents.Model): the element tree of a
// RadDocument (sections, blocks, inlines) and its collections, written from how this project's report code builds it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Telerik.Windows.Documents.Model
{
    /// <summary>A node of the document tree.</summary>
    public abstract class DocumentElement
    {
        private DocumentElementCollection _children;

        public DocumentElement Parent { get; internal set; }

        /// <summary>The element's own children (a paragraph's inlines, a table's rows, a section's blocks…).</summary>
        public DocumentElementCollection Children => _children ?? (_children = new DocumentElementCollection(ChildList));

        internal virtual IChildList ChildList => EmptyChildList.Instance;

        /// <summary>The document this element belongs to, found through its parents.</summary>
        public RadDocument Document
        {
            get
            {
                for (var e = this; e != null; e = e.Parent)
                    if (e is RadDocument d)
                        return d;
                return null;
            }
        }

        protected virtual DocumentElement CreateNewElementInstance() => (DocumentElement)Activator.CreateInstance(GetType());

        protected virtual void CopyContentFromOverride(DocumentElement fromElement)
        {
        }

        /// <summary>A copy of this element without its children.</summary>
        public DocumentElement CreateShallowCopy()
        {
            var copy = CreateNewElementInstance();
            // The base CopyContentFromOverride does nothing, and no class here overrides it, so
            // the copy keeps only the element's type. It is built through that type's public
            // parameterless constructor. A Span copied this way therefore has empty text and no
            // formatting of its own, unlike Telerik, whose shallow copy carries over the element's
            // own properties.
            copy.CopyContentFromOverride(this);
            return copy;
        }

        internal IEnumerable<DocumentElement> Descendants()
        {
            foreach (var child in ChildList.Items)
            {
                yield return child;
                foreach (var d in child.Descendants())
                    yield return d;
            }
        }
    }

    /// <summary>Untyped access to an element's child list.</summary>
    internal interface IChildList
    {
        IEnumerable<DocumentElement> Items { get; }
        int Count { get; }
        void Insert(int index, DocumentElement element);
        int IndexOf(DocumentElement element);
    }

    internal sealed class EmptyChildList : IChildList
    {
        public static readonly EmptyChildList Instance = new EmptyChildList();
        public IEnumerable<DocumentElement> Items => Enumerable.Empty<DocumentElement>();
        public int Count => 0;
        public void Insert(int index, DocumentElement element) => throw new InvalidOperationException("This element holds no children.");
        public int IndexOf(DocumentElement element) => -1;
    }

    /// <summary>The typed children of one element; setting an element's parent as it is added.</summary>
    public class DocumentCollection<T> : IEnumerable<T>, IChildList where T : DocumentElement
    {
        private readonly List<T> _items = new List<T>();
        private readonly DocumentElement _owner;

        internal DocumentCollection(DocumentElement owner)
        {
            _owner = owner;
        }

        public int Count => _items.Count;
        public T this[int index] => _items[index];
        public T First => _items.Count == 0 ? null : _items[0];
        public T Last => _items.Count == 0 ? null : _items[_items.Count - 1];
        public bool IsEmpty => _items.Count == 0;

        public void Add(T item) => Insert(_items.Count, item);

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
                Add(item);
        }

        public void AddBefore(T existing, T item) => Insert(IndexOfExisting(existing), item);

        public void AddAfter(T existing, T item) => Insert(IndexOfExisting(existing) + 1, item);

        public void Insert(int index, T item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            item.Parent = _owner;
            _items.Insert(index, item);
        }

        public bool Remove(T item)
        {
            if (!_items.Remove(item))
                return false;
            item.Parent = null;
            return true;
        }

        public void Clear()
        {
            foreach (var item in _items)
                item.Parent = null;
            _items.Clear();
        }

        public int IndexOf(T item) => _items.IndexOf(item);
        public bool Contains(T item) => _items.Contains(item);

        public void ForEach(Action<T> action)
        {
            foreach (var item in _items.ToList())
                action(item);
        }

        private int IndexOfExisting(T existing)
        {
            var i = _items.IndexOf(existing);
            if (i < 0)
                throw new ArgumentException("The element is not in this collection.", nameof(existing));
            return i;
        }

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        IEnumerable<DocumentElement> IChildList.Items => _items;
        void IChildList.Insert(int index, DocumentElement element)
        {
            if (!(element is T t))
                throw new ArgumentException($"A {element?.GetType().Name} cannot go into a collection of {typeof(T).Name}.");
            Insert(index, t);
        }
        int IChildList.IndexOf(DocumentElement element) => element is T t ? _items.IndexOf(t) : -1;
    }

    /// <summary>An element's children seen as plain document elements.</summary>
    public class DocumentElementCollection : IEnumerable<DocumentElement>
    {
        private readonly IChildList _list;

        internal DocumentElementCollection(IChildList list)
        {
            _list = list;
        }

        public int Count => _list.Count;
        public bool IsEmpty => _list.Count == 0;

        /// <summary>The first child, or null when there is none.</summary>
        public DocumentElementNode First => IsEmpty ? null : new DocumentElementNode(_list.Items.First());

        public void Add(DocumentElement element) => _list.Insert(_list.Count, element);

        public void AddBefore(DocumentElement existing, DocumentElement element) => _list.Insert(IndexOfExisting(existing), element);

        public void AddAfter(DocumentElement existing, DocumentElement element) => _list.Insert(IndexOfExisting(existing) + 1, element);

        private int IndexOfExisting(DocumentElement existing)
        {
            var i = _list.IndexOf(existing);
            if (i < 0)
                throw new ArgumentException("The element is not in this collection.", nameof(existing));
            return i;
        }

        public IEnumerator<DocumentElement> GetEnumerator() => _list.Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A place in a <see cref="DocumentElementCollection"/>, naming the element that stands there.</summary>
    public class DocumentElementNode
    {
        internal DocumentElementNode(DocumentElement element)
        {
            AssociatedDocumentElement = element;
        }

        public DocumentElement AssociatedDocumentElement { get; }
    }
}
