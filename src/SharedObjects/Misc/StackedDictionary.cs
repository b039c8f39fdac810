/*
 * Maps key paths (arrays of TK) to values by nesting one Hashtable per key position, with the last
 * element holding the value. Add builds missing levels, Set only replaces a value that already
 * exists, Get returns default(TV) for a missing path, and GetKeys walks the tree depth first to
 * rebuild every full path. Key arrays must be non-empty, and a prefix must not serve both as a
 * full key and as a branch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SharedObjects.Misc
{
	public class StackedDictionary<TK, TV>
	{
		private Hashtable hashtable = new Hashtable();

		public StackedDictionary()
		{
		}

		public void Clear()
		{
			hashtable.Clear();
			GC.Collect();
		}

		public IList<TK[]> GetKeys()
		{
			IList<TK[]> keyList = new List<TK[]>();
			IList<TK> l0 = new List<TK>();
			GetKeys(hashtable, keyList, l0);
			return keyList;
		}

		public void Add(TK[] keys, TV value)
		{
			if (keys != null)
			{
				int levels = keys.Length;
				Add(hashtable, keys, 0, levels, value);
			}
		}

		/// <summary>
		/// A stored 0 or null looks the same as a missing path, since both return default(TV).
		/// </summary>
		public TV Get(TK[] keys)
		{
			TV ret = default(TV);
			if (keys != null)
			{
				int levels = keys.Length;
				ret = Get(hashtable, keys, 0, levels);
			}
			return ret;
		}

		public void Set(TK[] keys, TV value)
		{
			if (keys != null)
			{
				int levels = keys.Length;
				Set(hashtable, keys, 0, levels, value);
			}
		}

		private static void GetKeys(Hashtable hashtable, IList<TK[]> keyList, IList<TK> l0)
		{
			foreach (Object key in hashtable.Keys)
			{
				TK k1 = (TK)key;
				IList<TK> l1 = new List<TK>(l0);
				l1.Add(k1);
				// A Hashtable value is a deeper level, anything else a leaf; after Add([1,2],"a")
				// and Add([1,3],"b") this yields [1,2] and [1,3], in Hashtable order.
				if (hashtable[k1] is Hashtable)
				{
					Hashtable h1 = (Hashtable)hashtable[k1];
					GetKeys(h1, keyList, l1);
				}
				else
				{
					keyList.Add(l1.ToArray());
				}
			}
		}

		private static TV Get(Hashtable hashtable, TK[] keys, int level, int levels)
		{
			TV ret = default(TV);
			if (hashtable.ContainsKey(keys[level]))
			{
				if (level == levels - 1)
				{
					if (hashtable[keys[level]] is TV)
					{
						ret = (TV)hashtable[keys[level]];
					}
				}
				else
				{
					ret = Get((Hashtable)hashtable[keys[level]], keys, level + 1, levels);
				}
			}
			return ret;
		}

		private static void Set(Hashtable hashtable, TK[] keys, int level, int levels, TV value)
		{
			// A missing key at any level ends the call silently, so Set never creates entries.
			if (hashtable.ContainsKey(keys[level]))
			{
				if (level == levels - 1)
				{
					if (hashtable[keys[level]] is TV)
					{
						hashtable[keys[level]] = value;
					}
				}
				else
				{
					Set((Hashtable)hashtable[keys[level]], keys, level + 1, levels, value);
				}
			}
		}

		private static void Add(Hashtable hashtable, TK[] keys, int level, int levels, TV value)
		{
			if (level == levels - 1)
			{
				hashtable[keys[level]] = value;
			}
			else
			{
				if (!hashtable.ContainsKey(keys[level]))
				{
					// The child table is created only when absent, so sibling paths share it.
					hashtable[keys[level]] = new Hashtable();
				}
				Add((Hashtable)hashtable[keys[level]], keys, level + 1, levels, value);
			}
		}
	}
}
