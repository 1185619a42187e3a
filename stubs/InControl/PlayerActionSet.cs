// Replacement for InControl's PlayerActionSet: a player's named actions, read from one device (or, with none, the
// active device and the keyboard), with default bindings to return to and bindings saved to and loaded from text
// (the stand-in's own JSON form, through System.Text.Json).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;

namespace InControl
{
	public abstract class PlayerActionSet
	{
		readonly List<PlayerAction> actions = new List<PlayerAction>();

		public InputDevice Device { get; set; }
		public BindingListenOptions ListenOptions { get; set; } = new BindingListenOptions();
		public ReadOnlyCollection<PlayerAction> Actions { get { return actions.AsReadOnly(); } }

		protected PlayerAction CreatePlayerAction(string name)
		{
			PlayerAction action = new PlayerAction(name, this);
			actions.Add(action);
			return action;
		}

		protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
		{
			return new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
		}

		// Every action back to its default bindings.
		public void Reset()
		{
			foreach (PlayerAction action in actions) action.ResetBindings();
		}

		public string Save()
		{
			return JsonSerializer.Serialize(actions.Select(a => new SavedAction { Name = a.Name, Bindings = a.Bindings.Select(b => b.Save()).ToList() }).ToList());
		}

		// The saved actions get their saved bindings; actions not in the text keep theirs.
		public void Load(string data)
		{
			foreach (SavedAction saved in JsonSerializer.Deserialize<List<SavedAction>>(data))
			{
				PlayerAction action = actions.FirstOrDefault(a => a.Name == saved.Name);
				if ((object)action != null && saved.Bindings != null)
					action.SetBindings(saved.Bindings.Select(BindingSource.Load).Where(b => (object)b != null));
			}
		}

		sealed class SavedAction
		{
			public string Name { get; set; }
			public List<string> Bindings { get; set; }
		}
	}
}
