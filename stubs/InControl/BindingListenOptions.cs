// Replacement for InControl's BindingListenOptions: how an action set takes a binding found while listening.
using System;

namespace InControl
{
	public class BindingListenOptions
	{
		// At most this many bindings of one kind (keys, device controls) per action, the oldest going first; 0: no limit.
		public int MaxAllowedBindingsPerType = 0;
		public bool AllowDuplicateBindingsPerSet = true;
		// Told of each binding found; false refuses it.
		public Func<PlayerAction, BindingSource, bool> OnBindingFound;
		public Action<PlayerAction, BindingSource> OnBindingAdded;
	}
}
