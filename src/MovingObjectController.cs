/*
 * Moves a networked object toward server-sent state packed into two ints, "p" for position and "v"
 * for facing and velocity. MMO item variables and SFSObject updates both go through
 * UpdateWithVariables. That method unpacks only changed values and sets a target position pushed
 * ahead by half the lag. It also snaps the transform on the first sync. Each frame UpdatePosition
 * moves the target by the velocity and smooth-damps position and yaw toward it. firstSynch is set
 * again on setup and on disable, so the next sync snaps.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
public partial class MovingObjectController : GameWorldObjectController
{
	#region Fields

	/// <summary>
	/// "p" holds x in the low 16 bits and y in the high 16 bits, each as hundredths of a unit.
	/// </summary>
	private static Extensions.BitMaskPacker posXBitMask = new Extensions.BitMaskPacker(0xFFFF);
	private static Extensions.BitMaskPacker posYBitMask = new Extensions.BitMaskPacker(0xFFFF0000);
	/// <summary>
	/// "v" holds facing angle in bits 0-9, velocity direction in bits 10-19 and speed in bits
	/// 22-31.
	/// </summary>
	private static Extensions.BitMaskPacker angleBitMask = new Extensions.BitMaskPacker(0x3FF);
	private static Extensions.BitMaskPacker velocityAngleBitMask = new Extensions.BitMaskPacker(0xFFC00);
	private static Extensions.BitMaskPacker velocityScalarBitMask = new Extensions.BitMaskPacker(0xFFC00000);

	/// <summary>
	/// Last applied raw values; UpdateWithVariables compares against them to skip unchanged data.
	/// </summary>
	private int pVariable;
	private int vVariable;
	private Vector2 currentVelocity = Vector2.zero;
	private float desiredAngle = 0;

	/// <summary>
	/// Target the transform chases; packed 2D x and y map to local x and z.
	/// </summary>
	protected Vector3 desiredPosition = Vector3.zero;

	protected Vector3 positionDampVelocity = Vector3.zero;
	private float angleDampVelocity;

	protected float dampTime = 0.1f;
	protected float normalSpeed = 5.3f;

	/// <summary>
	/// While true, the next sync places the transform directly instead of smoothing toward it.
	/// </summary>
	private bool firstSynch = true;
	#endregion

	#region Properties
	public Vector2 Velocity { get { return this.currentVelocity; } }
	public virtual bool FaceByVelocity { get { return false; } }
	#endregion

	#region Methods

	protected int PackPositionVariable(Vector2 position)
	{
		// Example: x = 1.234 gives 123.4, which ceils to 124; the short cast limits each axis to
		// about -327.68 to 327.67 units before values wrap.
		short x = (short)Mathf.CeilToInt(position.x * 100.0f);
		short y = (short)Mathf.CeilToInt(position.y * 100.0f);

		int posX = (int)x;
		int posY = (int)y;

		return MovingObjectController.posXBitMask.PackVariable(posX) | MovingObjectController.posYBitMask.PackVariable(posY);
	}

	protected void UnpackVecloityAndAngleVariable(int variable, ref Vector2 velocity, ref float angle)
	{
		int angleValue = MovingObjectController.angleBitMask.UnpackVariable(variable);
		// Ten bits split 360 degrees into 1024 steps of about 0.35 degrees, so 256 unpacks to 90
		// degrees.
		angle = (float)angleValue / 1024.0f * 360.0f;

		int velocityAngleValue = MovingObjectController.velocityAngleBitMask.UnpackVariable(variable);
		float velocityAngle = (float)velocityAngleValue / 1024.0f * 360.0f;

		int velocityScalarValue = MovingObjectController.velocityScalarBitMask.UnpackVariable(variable);
		// Speed is stored in tenths, so 53 unpacks to 5.3 units per second.
		float velocityScalar = (float)velocityScalarValue / 10.0f;

		// Rotating up by minus the angle gives a direction measured clockwise from up: 90 degrees
		// gives (1, 0) and 270 gives (-1, 0).
		velocity = (Vector2)(Quaternion.Euler(0, 0, -velocityAngle) * new Vector3(0, 1, 0) * velocityScalar);
	}

	protected int PackVelocityAndAngleVaribale(Vector2 velocity, float angle)
	{
		// Vector2.Angle is unsigned (0 to 180), so directions to the left of up are mapped to
		// 180-360. For example (-1, 0) has cross z = 1 and becomes 270, matching the unpack above.
		float velocityAngle = Vector2.Angle(Vector2.up, velocity);

		if (Vector3.Cross(Vector2.up, velocity).z > 0)
		{
			velocityAngle = 360 - velocityAngle;
		}

		int angleVariableValue = Mathf.CeilToInt(angle / 360.0f * 1024.0f);
		int velocityAngleVariableValue = Mathf.CeilToInt(velocityAngle / 360.0f * 1024.0f);
		// Ten bits cap the stored speed at 1023 tenths, that is 102.3 units per second.
		int velocityScalarVariableValue = Mathf.CeilToInt(velocity.magnitude * 10.0f);

		return angleBitMask.PackVariable(angleVariableValue) | velocityAngleBitMask.PackVariable(velocityAngleVariableValue) | velocityScalarBitMask.PackVariable(velocityScalarVariableValue);
	}

	public override void SetupWithSFSStaticData(BaseSFSMapObjectStaticData staticSFSData)
	{
		// Clears values left from an earlier use of this object before the base setup runs.
		this.firstSynch = true;
		this.pVariable = 0;
		this.vVariable = 0;
		this.currentVelocity = Vector2.zero;
		this.desiredAngle = 0;

		base.SetupWithSFSStaticData(staticSFSData);
	}

	public override void SetupWithMMOItem(Sfs2X.Entities.IMMOItem mmoItem)
	{
		base.SetupWithMMOItem(mmoItem);

		Vector2 pos = new Vector2(this.CachedTransform.localPosition.x, this.CachedTransform.localPosition.z);

		// Writes the transform's current position into "p" so the full update below has a
		// position. Passing every variable name as changed applies all values, and with firstSynch
		// set the transform snaps to them.
		Sfs2X.Entities.Variables.MMOItemVariable pVariable = new Sfs2X.Entities.Variables.MMOItemVariable("p", PackPositionVariable(pos), (int)Sfs2X.Entities.Variables.VariableType.INT);
		mmoItem.SetVariable(pVariable);

		this.UpdateWithMMOItemVariables(mmoItem.GetVariables(), mmoItem.GetVariables().Select(v => v.Name).ToList());

		this.UpdatePosition();
	}

	public override void UpdateWithMMOItemVariables(List<Sfs2X.Entities.Variables.IMMOItemVariable> dataVariables, List<string> changedVariables)
	{
		base.UpdateWithMMOItemVariables(dataVariables, changedVariables);

		// Starting from the last applied values means a variable that is not listed keeps its
		// previous value.
		int newPVariable = this.pVariable;
		int newVVariable = this.vVariable;

		if (changedVariables.Contains("p"))
		{
			Sfs2X.Entities.Variables.MMOItemVariable newPItemVariable = (Sfs2X.Entities.Variables.MMOItemVariable)dataVariables.Find(v => v.Name == "p");
			newPVariable = newPItemVariable.GetIntValue();
		}

		if (changedVariables.Contains("v"))
		{
			Sfs2X.Entities.Variables.MMOItemVariable newVItemVariable = (Sfs2X.Entities.Variables.MMOItemVariable)dataVariables.Find(v => v.Name == "v");
			newVVariable = newVItemVariable.GetIntValue();
		}

		// LagValue is treated as milliseconds, since UpdateWithVariables divides it by 1000.
		this.UpdateWithVariables(newPVariable, newVVariable, SmartFoxConnection.LagValue);
	}

	public override void UpdateWithSFSObject(Sfs2X.Entities.Data.SFSObject sfsData)
	{
		base.UpdateWithSFSObject(sfsData);

		int newPVariable = this.pVariable;
		int newVVariable = this.vVariable;

		if (sfsData.ContainsKey("p"))
		{
			newPVariable = sfsData.GetInt("p");
		}

		if (sfsData.ContainsKey("v"))
		{
			newVVariable = sfsData.GetInt("v");
		}

		this.UpdateWithVariables(newPVariable, newVVariable, SmartFoxConnection.LagValue);
	}

	protected void UpdateWithVariables(int newPVariable, int newVVariable, float lastLagValue = 0)
	{
		// Velocity is unpacked before position so the lag lead below uses the new velocity.
		if (this.vVariable != newVVariable)
		{
			this.vVariable = newVVariable;
			this.UnpackVecloityAndAngleVariable(this.vVariable, ref this.currentVelocity, ref this.desiredAngle);
		}

		if (this.pVariable != newPVariable)
		{
			this.pVariable = newPVariable;
			Vector2 position = Vector2.zero;
			UnpackPositionVariable(this.pVariable, ref position);

			this.desiredPosition = new Vector3(position.x, 0, position.y);

			// Leads by half the lag: velocity (2, 0) with a lag of 100 moves the target 2 * 100 *
			// 0.5 / 1000 = 0.1 units along x.
			this.desiredPosition += new Vector3(this.currentVelocity.x, 0, this.currentVelocity.y) * lastLagValue * 0.5f / 1000.0f;
		}

		if (this.firstSynch)
		{
			this.CachedTransform.localPosition = this.desiredPosition;
			this.CachedTransform.localEulerAngles = new Vector3(0, this.desiredAngle, 0);
			this.firstSynch = false;
		}
	}

	protected override void DoOnDisable()
	{
		base.DoOnDisable();

		// So the first sync after the object is enabled again snaps instead of smoothing.
		this.firstSynch = true;
	}

	protected virtual void UpdatePosition()
	{
		// Between server updates the target is extrapolated along the last known velocity.
		this.desiredPosition += new Vector3(this.currentVelocity.x, 0, this.currentVelocity.y) * Time.deltaTime;

		// With dampTime 0.1, position and yaw settle onto the target over roughly a tenth of a
		// second.
		this.CachedTransform.localPosition = Vector3.SmoothDamp(this.CachedTransform.localPosition, this.desiredPosition, ref this.positionDampVelocity, this.dampTime);
		this.CachedTransform.localEulerAngles = new Vector3(0, Mathf.SmoothDampAngle(this.CachedTransform.localEulerAngles.y, this.desiredAngle, ref this.angleDampVelocity, this.dampTime), 0);
	}

	public virtual void StopMoving()
	{
		// Zeroing the damp velocities restarts smoothing from rest; the transform still eases onto
		// the current target.
		this.currentVelocity = Vector2.zero;
		this.positionDampVelocity = Vector3.zero;
		this.angleDampVelocity = 0;
	}

	public void Move(Vector2 direction)
	{
		// Keeps the current speed and replaces only the direction, so a unit-length direction
		// keeps speed unchanged, and zero speed stays zero.
		this.currentVelocity = direction * this.currentVelocity.magnitude;
	}

	public virtual void Aim(Vector2 direction, bool shoot)
	{
		// Directions shorter than 0.1 keep the previous angle; for example (0.05, 0.05) has
		// sqrMagnitude 0.005. The shoot flag is not used here.
		if (direction.sqrMagnitude >= 0.01f)
		{
			this.desiredAngle = Vector2.Angle(Vector2.up, direction);
			if (Vector3.Cross(Vector2.up, direction).z > 0)
				this.desiredAngle = 360 - this.desiredAngle;
		}
	}

	public virtual void Look(Vector2 direction)
	{
		if (direction.sqrMagnitude >= 0.01f)
		{
			this.desiredAngle = Vector2.Angle(Vector2.up, direction);

			if (Vector3.Cross(Vector2.up, direction).z > 0)
				this.desiredAngle = 360 - this.desiredAngle;
		}
	}

	private void Update()
	{
		this.DoUpdate();
	}

	/// <summary>
	/// Update and LateUpdate are private, so subclasses change per-frame work by overriding
	/// DoUpdate and DoLateUpdate.
	/// </summary>
	public virtual void DoUpdate()
	{
		this.UpdatePosition();
	}

	private void LateUpdate()
	{
		this.DoLateUpdate();
	}

	public virtual void DoLateUpdate()
	{

	}

	public override void PrepareForRemoveFromWorld(EventDelegate onFinished)
	{
		// Velocity is cleared before the base removal runs, so the target stops being
		// extrapolated.
		this.StopMoving();

		base.PrepareForRemoveFromWorld(onFinished);
	}
	#endregion
}
