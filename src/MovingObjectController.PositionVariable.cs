using UnityEngine;

public partial class MovingObjectController
{
	/// <summary>
	/// The reverse of PackPositionVariable: x in the low 16 bits and y in the high 16 bits, each a
	/// signed 16-bit count of hundredths (as GameLogic unpacks the crown position). Example: 0xFF9C
	/// gives x = -1.
	/// </summary>
	protected void UnpackPositionVariable(int variable, ref Vector2 position)
	{
		short x = (short)MovingObjectController.posXBitMask.UnpackVariable(variable);
		short y = (short)MovingObjectController.posYBitMask.UnpackVariable(variable);

		position = new Vector2(x / 100.0f, y / 100.0f);
	}
}
