/*
 * Caches the creator's result for each key. Get reads without a lock. AddValue takes the lock only
 * to store, and it swaps in an updated copy of the dictionary so that lock-free readers never see
 * one while it is changing.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
	internal class ThreadSafeStore<TKey, TValue>
	{
		private Dictionary<TKey, TValue> _store;
		private readonly Func<TKey, TValue> _creator;
		private readonly object _lock = new object ();

		public ThreadSafeStore (Func<TKey, TValue> creator)
		{
			if (creator == null) {
				throw new ArgumentNullException ("creator");
			}
			_creator = creator;
		}

		public TValue Get (TKey key)
		{
			if (_store == null) {
				return AddValue (key);
			}

			TValue value;
			if (!_store.TryGetValue (key, out value)) {
				return AddValue (key);
			}
			return value;
		}

		private TValue AddValue (TKey key)
		{
			// The creator can run more than once for the same key when threads miss at the same
			// time; only the first value stored is kept.
			TValue value = _creator (key);

			lock (_lock) {
				if (_store == null) {
					_store = new Dictionary<TKey, TValue> ();
					_store [key] = value;
				} else {
					// another thread may have added the value meanwhile
					TValue existing;
					if (_store.TryGetValue (key, out existing)) {
						return existing;
					}

					Dictionary<TKey, TValue> copy = new Dictionary<TKey, TValue> (_store);
					copy [key] = value;
					_store = copy;
				}
				return value;
			}
		}
	}
}
