/*
 * Two immutable generic pair types compare by value on both members and format themselves through
 * a string from PartitionFactory.ToggleRegistry. NodeDictionary is a read-only IDictionary whose
 * values are never stored: each key maps to a factory that BuildDisk registers, and every read
 * runs that factory again. TreeNodeSerializer wraps an object and a NodeStack. It binds the
 * NodeStack delegates to that object so that the count and the items are fetched anew on each
 * call, with items cast to A.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace merged
{
	/// <summary>
	/// Immutable pair with value equality over both members; the members are hidden from the
	/// debugger.
	/// </summary>
	sealed class ServerProvider<A,B>
	{
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	    readonly A first;
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly B second;

	    [DebuggerHidden]
	    public ServerProvider(A a,B b)
	    {
	        first = a;
	        second = b;
	    }

	    public A property
	    {
	        get
	        {
	            return this.first;
	        }
	    }

	    public B propertyName
	    {
	        get
	        {
	            return this.second;
	        }
	    }

	    [DebuggerHidden]
	    public override bool Equals(object value)
	    {
	        ServerProvider<A,B> a = value as ServerProvider<A,B>;
	        // The as-cast yields null for any other type, including a ServerProvider with
	        // different type arguments. The default comparers treat two null members as equal.
	        return a != null && EqualityComparer<A>.Default.Equals(this.first, a.first) && EqualityComparer<B>.Default.Equals(this.second, a.second);
	    }

	    [DebuggerHidden]
	    public override int GetHashCode()
	    {
	        // Combines the two member hashes with a multiply-add chain; unchecked lets the
	        // products wrap. Equal pairs get equal hashes because the same comparers decide
	        // Equals.
	        return unchecked((-1465896595 * -1521134295 + EqualityComparer<A>.Default.GetHashCode(this.first)) * -1521134295 + EqualityComparer<B>.Default.GetHashCode(this.second));
	    }

	    [DebuggerHidden]
	    public override string ToString()
	    {
	        IFormatProvider i = null;
	        // The returned string is the composite format string, and the members' ToString
	        // results are its arguments. A null member passes null, and the null provider means
	        // current-culture formatting.
	        string s = PartitionFactory.ToggleRegistry(309889);
	        object[] x = new object[] { this.first?.ToString(), this.second?.ToString() };
	        return string.Format(i, s, x);
	    }
	}

	/// <summary>
	/// Same contract as ServerProvider, but the first member is read by calling eth rather than
	/// through a property.
	/// </summary>
	sealed class PageFactory<A,B>
	{

	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	    readonly A first;
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	    readonly B second;

	    [DebuggerHidden]
	    public PageFactory(A a,B b)
	    {
	        first = a;
	        second = b;
	    }

	    [System.Runtime.CompilerServices.SpecialName]
	    public A eth()
	    {
	        return this.first;
	    }

	    public B value
	    {
	        get
	        {
	            return this.second;
	        }
	    }

	    [DebuggerHidden]
	    public override bool Equals(object value)
	    {
	        PageFactory<A,B> a = value as PageFactory<A,B>;
	        return a != null && EqualityComparer<A>.Default.Equals(this.first, a.first) && EqualityComparer<B>.Default.Equals(this.second, a.second);
	    }

	    [DebuggerHidden]
	    public override int GetHashCode()
	    {
	        // Same combination as ServerProvider with a different seed.
	        return unchecked((-1626737112 * -1521134295 + EqualityComparer<A>.Default.GetHashCode(this.first)) * -1521134295 + EqualityComparer<B>.Default.GetHashCode(this.second));
	    }

	    [DebuggerHidden]
	    public override string ToString()
	    {
	        IFormatProvider i = null;
	        string s = PartitionFactory.ToggleRegistry(309970);
	        object[] x = new object[] { this.first?.ToString(), this.second?.ToString() };
	        return string.Format(i, s, x);
	    }
	}

	sealed class NodeDictionary<A,B> : IDictionary<A,B>
	{
	    private readonly IDictionary<A, Func<B>> factories = new Dictionary<A, Func<B>>();

	    public NodeDictionary()
	    {
	    }

	    /// <summary>
	    /// Dictionary.Add throws on a duplicate key, so each key can be registered only once.
	    /// </summary>
	    public void BuildDisk(A a, Func<B> b)
	    {
	        this.factories.Add(a, b);
	    }

	    public B this[A key] {
			// Every read invokes the factory again, so results are not cached. An unknown key
			// throws KeyNotFoundException.
			get => this.factories [key].Invoke ();
			set => throw new NotSupportedException ();
		}

	    public int Count => this.factories.Count;

	    /// <summary>
	    /// Reports read-only because all standard mutators throw; BuildDisk is the only way to add
	    /// entries.
	    /// </summary>
	    public bool IsReadOnly => true;

	    public ICollection<A> Keys => this.factories.Keys;

	    /// <summary>
	    /// Runs every factory and snapshots the results into a new list on each access.
	    /// </summary>
	    public ICollection<B> Values => this.factories.Values.Select (f => f ()).ToList ();

	    public void Add(KeyValuePair<A, B> item)
	    {
	        throw new NotSupportedException ();
	    }

	    public void Add(A key, B value)
	    {
	        throw new NotSupportedException ();
	    }

	    public void Clear()
	    {
	        throw new NotSupportedException ();
	    }

	    public bool Contains(KeyValuePair<A, B> item)
	    {
	        // Only the key is checked; the item's value is ignored, so no factory runs.
	        return this.factories.ContainsKey(item.Key);
	    }

	    public bool ContainsKey(A key)
	    {
	        return this.factories.ContainsKey(key);
	    }

	    public void CopyTo(KeyValuePair<A, B>[] array, int arrayIndex)
	    {
	        // A null array is ignored. No bounds check is made, so a too-short array throws
	        // IndexOutOfRangeException partway through copying.
	        if (array == null)
	            return;
	        foreach (var pair in this)
	            array[arrayIndex++] = pair;
	    }

	    public IEnumerator<KeyValuePair<A, B>> GetEnumerator()
	    {
	        // Each enumeration pass invokes each factory once as its pair is reached.
	        return this.factories.Select (p => new KeyValuePair<A, B> (p.Key, p.Value ())).GetEnumerator ();
	    }

	    public bool Remove(KeyValuePair<A, B> item)
	    {
	        throw new NotSupportedException ();
	    }

	    public bool Remove(A key)
	    {
	        throw new NotSupportedException ();
	    }

	    public bool TryGetValue(A key, out B value)
	    {
	        Func<B> factory;
	        if (this.factories.TryGetValue(key, out factory))
	        {
	            value = factory.Invoke();
	            return true;
	        }
	        value = default(B);
	        return false;
	    }

	    IEnumerator IEnumerable.GetEnumerator()
	    {
	        return GetEnumerator();
	    }
	}

	public sealed class TreeNodeSerializer<A>
	{
	    readonly Func<long> countSource;
	    readonly Func<IEnumerable> itemsSource;
	   
	    public readonly object eul;

	    internal TreeNodeSerializer(object instance, NodeStack em)
	    {
	        this.eul = instance;
	        // Both lambdas capture the instance and the NodeStack; nothing is evaluated until
	        // ToggleRegistry or fsl is called.
	        this.countSource = () => em.euu((dynamic)instance);
	        this.itemsSource = () => em.lockCollection((dynamic)instance);
	    }

	    public int ToggleRegistry()
	    {
	        // The long count is narrowed to int; in an unchecked context, values outside the int
	        // range lose their high bits.
	        return (int)countSource();
	    }

	    public IEnumerable<A> fsl()
	    {
	        // The item source is fetched again on each enumeration. An item that is not an A
	        // throws InvalidCastException only when it is reached.
	        foreach (object item in itemsSource())
	            yield return (A)item;
	    }
	}
}
