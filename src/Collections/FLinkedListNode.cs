/*
 * Nodes for the FLinkedList collection: each node carries a value, the list that owns it and its
 * previous and next links. Reset and Invalidate clear all three links, so a node can be detached
 * and reused with a new owner and value.
 */
namespace Collections
{
	public sealed class FLinkedListNode<T>
	{
		internal T item;
		internal FLinkedList<T> list;
		internal FLinkedListNode<T> prev;
		internal FLinkedListNode<T> next;

		public FLinkedListNode(T Value)
		{
			this.item = Value;
		}

		internal FLinkedListNode(FLinkedList<T> list, T Value)
		{
			this.item = Value;
			this.list = list;
		}

		internal FLinkedListNode(FLinkedList<T> list)
		{
			this.list = list;
		}
		internal void Reset(FLinkedList<T> list, T Value)
		{
			this.Invalidate();
			this.list = list;
			this.item = Value;
		}
		internal void Invalidate()
		{
			this.list = null;
			this.prev = null;
			this.next = null;
		}

		public FLinkedList<T> List
		{
			get
			{
				return this.list;
			}
		}

		public FLinkedListNode<T> Next
		{
			get
			{
				// A link equal to the owning list's head reads as null, so stepping through Next
				// never hands back the head node; Previous uses the same rule.
				if (this.next != null && this.next != list.head)
				{
					return this.next;
				}
				return null;
			}
		}

		public FLinkedListNode<T> Previous
		{
			get
			{
				if (this.prev != null && this.prev != list.head)
				{
					return this.prev;
				}
				return null;
			}
		}

		public T Value
		{
			get
			{
				return this.item;
			}
			set
			{
				this.item = value;
			}
		}
	}
}
