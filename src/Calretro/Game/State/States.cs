/*
 * Runs one state coroutine at a time for its owner, which must call Update once a frame. A state
 * change waits until the running coroutine finishes. Markers and storage are keyed side tables
 * whose AndClean reads remove the entry, so each value is taken once.
 */
using System.Collections.Generic;

namespace Calretro.Game.State
{
	/// <summary>
	/// State machine of the units and views: each state is a coroutine stepped once an Update.
	/// SetState names the next state; it takes over when the current one ends.
	/// </summary>
	public class States
	{
		public delegate IEnumerator<bool> StateMethod();

		StateMethod current;
		StateMethod next;
		IEnumerator<bool> running;
		bool isRepeat;

		Dictionary<string, bool> markers = new Dictionary<string, bool>();
		Dictionary<string, object> storage = new Dictionary<string, object>();

		/// <param name="isRepeat">a state that ends with no next state starts again</param>
		public States(StateMethod first, bool isRepeat = false)
		{
			current = first;
			this.isRepeat = isRepeat;
		}

		public void Update()
		{
			if (running == null)
			{
				running = current();
			}
			// Yielded values are ignored; only whether the coroutine goes on matters. Example:
			// SetState(B) is called while A runs. When A's MoveNext returns false, current becomes
			// B and running is cleared, and B is created and first stepped on the next Update, one
			// frame later.
			if (!running.MoveNext())
			{
				if (next != null)
				{
					current = next;
					next = null;
					running = null;
				}
				else if (isRepeat)
				{
					// Restarts current on the next Update. With neither a next state nor repeat,
					// the ended coroutine is stepped again each frame and the state stays ended.
					running = null;
				}
			}
		}

		public void SetState(StateMethod m)
		{
			next = m;
		}

		public static bool operator ==(States s, StateMethod m)
		{
			if (ReferenceEquals(s, null))
			{
				return ReferenceEquals(m, null);
			}
			return s.current == m;
		}

		public static bool operator !=(States s, StateMethod m)
		{
			return !(s == m);
		}

		public static implicit operator bool(States s)
		{
			return !ReferenceEquals(s, null);
		}

		public override bool Equals(object o)
		{
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#region markers and storage
		public void SetMarkerBool(string name, bool value)
		{
			markers[name] = value;
		}

		public bool GetMarkerBoolAndClean(string name)
		{
			bool value;
			if (markers.TryGetValue(name, out value))
			{
				markers.Remove(name);
			}
			// A marker that was never set reads false.
			return value;
		}

		public void CleanMarker()
		{
			markers.Clear();
		}

		public void CleanUnitMarker(string name)
		{
			markers.Remove(name);
		}

		public void SetStorage(string name, object value)
		{
			storage[name] = value;
		}

		public object GetStorageAndClean(string name)
		{
			object value;
			if (storage.TryGetValue(name, out value))
			{
				storage.Remove(name);
			}
			return value;
		}

		public void CleanStorage()
		{
			storage.Clear();
		}

		public void CleanUnitInStorage(string name)
		{
			storage.Remove(name);
		}
		#endregion
	}
}
