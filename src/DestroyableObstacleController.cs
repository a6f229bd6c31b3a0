/*
 * Shows one visual state of a destroyable obstacle at a time, chosen by the integer MMO item
 * variable "hs". Setup resets the tracked index and applies the item's current value. Later
 * updates reapply the value only when "hs" is among the changed variable names. Switching hides
 * every state group before showing the chosen one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DestroyableObstacleController : BaseObstacleController
{
	[SerializeField]
	protected List<DestroyableStateController> destroyableStatesControllers = new List<DestroyableStateController>();
	/// <summary>
	/// Index of the state now shown; -1 means none yet, which also marks the first display for the
	/// simulation choice below.
	/// </summary>
	private int hs = -1;

	public List<DestroyableStateController> DestroyableStatesControllers { get { return this.destroyableStatesControllers;} }

	public override void SetupWithMMOItem(Sfs2X.Entities.IMMOItem data)
	{
		base.SetupWithMMOItem(data);

		// Reset so a reused controller treats the incoming value as a first display, even if it
		// equals the old index.
		this.hs = -1;

		var hsVariable = data.GetVariable("hs");
		int hsIndex = hsVariable.GetIntValue();

		UpdateCurrentStateGroup(hsIndex);
	}

	public override void UpdateWithMMOItemVariables(List<Sfs2X.Entities.Variables.IMMOItemVariable> dataVariables, List<string> changedVariables)
	{
		base.UpdateWithMMOItemVariables(dataVariables, changedVariables);

		if (changedVariables.Contains("hs"))
		{
			Sfs2X.Entities.Variables.MMOItemVariable hsVariable = (Sfs2X.Entities.Variables.MMOItemVariable) dataVariables.Find(v => v.Name == "hs");
			if (hsVariable != null)
			{
				int hsValue = hsVariable.GetIntValue();
				UpdateCurrentStateGroup(hsValue);
			}
		}
	}

	private void UpdateCurrentStateGroup(int newhs)
	{
		// Repeats and out-of-range values are ignored: with 3 states only 0, 1 and 2 change
		// anything, and a null list entry also leaves hs unchanged.
		if (hs != newhs && newhs >= 0 && newhs < DestroyableStatesControllers.Count)
		{
			var stateController = DestroyableStatesControllers[newhs];
			if (stateController)
			{
				HideAllStatesGroups();

				// True only when the first state ever shown is not index 0: -1 to 2 gives true,
				// while -1 to 0 or 1 to 2 gives false.
				bool isSimulate = hs == -1 && newhs > 0;

				stateController.Show(isSimulate);

				hs = newhs;
			}
		}
	}

	private void HideAllStatesGroups()
	{
		for (int i = 0; i < DestroyableStatesControllers.Count; i++)
		{
			if (DestroyableStatesControllers[i])
			{
				DestroyableStatesControllers[i].Hide();
			}
		}
	}
}
