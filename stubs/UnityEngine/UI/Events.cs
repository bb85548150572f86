// Stand-in for Unity's UI/event system (UnityEngine.Events: UnityAction, UnityEvent): listeners kept and invoked in order.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		// Kept outside the object, so a copy made by Instantiate starts without the runtime listeners, as in Unity.
		static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> table = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();
		List<Delegate> calls { get { return table.GetOrCreateValue(this); } }
		protected void Add(Delegate d) { calls.Add(d); }
		protected Delegate[] Snapshot() { return calls.ToArray(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
	}
}
