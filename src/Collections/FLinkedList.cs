/*
 * Values are held in nodes that know their list. Appends go at the tail and removals only at the
 * front, so the list works as a first-in, first-out queue, and Count changes by one with each add
 * or remove.
 */
namespace Collections
{
	/// <summary>
	/// Doubly-linked list kept as a ring: head.prev is the last node, and the last node's next is head.
	/// </summary>
	public sealed class FLinkedList<T>
	{
		internal FLinkedListNode<T> head;
		private int count;

		public int Count
		{
			get
			{
				return this.count;
			}
		}

		public FLinkedListNode<T> First
		{
			get
			{
				return this.head;
			}
		}

		public FLinkedListNode<T> AddLast(T Value)
		{
			FLinkedListNode<T> node = new FLinkedListNode<T>(this, Value);
			if (this.head == null)
			{
				// A lone node links to itself both ways, so head.prev always gives the tail
				// without a null check.
				node.next = node;
				node.prev = node;
				this.head = node;
			}
			else
			{
				// The new node goes between the old tail and head, becoming head.prev.
				node.next = this.head;
				node.prev = this.head.prev;
				this.head.prev.next = node;
				this.head.prev = node;
			}
			this.count++;
			return node;
		}

		public void RemoveFirst()
		{
			if (this.head == null)
			{
				throw new System.InvalidOperationException("The list is empty.");
			}
			FLinkedListNode<T> node = this.head;
			// A node whose next is itself is the only one, so removing it empties the list.
			if (node.next == node)
			{
				this.head = null;
			}
			else
			{
				node.next.prev = node.prev;
				node.prev.next = node.next;
				this.head = node.next;
			}
			node.Invalidate();
			this.count--;
		}

		public void Clear()
		{
			FLinkedListNode<T> node = this.head;
			while (node != null)
			{
				FLinkedListNode<T> next = node.Next;
				node.Invalidate();
				node = next;
			}
			this.head = null;
			this.count = 0;
		}
	}
}
