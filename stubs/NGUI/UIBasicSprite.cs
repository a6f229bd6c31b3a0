// Replaces NGUI: UIBasicSprite, the shared state of sprites and textures (type, fill, flip) and fitting to a box.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Filled,
	}

	public enum Flip
	{
		Nothing,
	}

	#region Serialized state

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected float mFillAmount = 1f;
	[SerializeField] protected Flip mFlip = Flip.Nothing;

	#endregion

	#region Properties

	public Type type
	{
		get { return mType; }
		set { mType = value; }
	}

	/// <summary>
	/// The filled part, 0..1 (shown when the type is Filled).
	/// </summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	public Flip flip
	{
		get { return mFlip; }
		set { mFlip = value; }
	}

	/// <summary>
	/// The picture's own size in pixels, zero when it is not known (no art is loaded).
	/// </summary>
	protected virtual Vector2 nativeSize
	{
		get { return Vector2.zero; }
	}

	#endregion

	#region Fitting

	/// <summary>
	/// Whole-pixel position and unit scale, then the picture's own size where it is known.
	/// </summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Vector2 native = nativeSize;
		if (native.x > 0f && native.y > 0f && (mType == Type.Simple || mType == Type.Filled))
		{
			width = Mathf.RoundToInt(native.x);
			height = Mathf.RoundToInt(native.y);
		}
	}

	#endregion
}
