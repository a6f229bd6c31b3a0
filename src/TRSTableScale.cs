/*
 * Maps a value from 0 to 1 to a local position, scale and Euler rotation by interpolating between
 * keyframes in tableScaleValues. Refresh applies a value at once, or for animation records the
 * start and target and uses Invoke to set a flag after the delay. Update then steps value toward
 * the target each frame. In edit mode outside play, Update reapplies value every frame so
 * inspector edits show immediately. Context menu commands read keyframes from the children of
 * parentGeneratedElementsTransform, create children from keyframes, or copy another table's list.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class TRSTableScale : MonoBehaviour {
	
	public Transform parentGeneratedElementsTransform;
	public GameObject modelElementForGeneration;
	public TRSTableScale otherTRSTable;

	/// <summary>
	/// CalculateTrsValue sorts this list in place by value on every call.
	/// </summary>
	public List<TRSTableScaleValue> tableScaleValues = new List<TRSTableScaleValue>();
	/// <summary>
	/// Reverses which child feeds which keyframe when reading: with three children, keyframe 0
	/// takes child 2.
	/// </summary>
	public bool inverseReadParams;
	
	/// <summary>
	/// Filled by GetElementsForParameters or GenerateElements; private and unserialized, so it
	/// starts empty each time the component loads.
	/// </summary>
	private List<Transform> elementsForParameters = new List<Transform>();
	
	[Range(0,1)]
	[SerializeField]
	protected float value;
	
	private bool isAnimate;
	private float animationDuration;
	private float animationOldValue;
	private float animationNewValue;
	
	void Update()
	{
		if(Application.isEditor && !Application.isPlaying && NGUITools.GetActive(gameObject))
		{
			Refresh (value);
		}
		
		if(isAnimate)
		{
			AnimatedRefreshValue();	
		}
	}

	[ContextMenu ("Copy Data from other TRSTable")]
	void CopyDataOtherTRSTable()
	{
		if(otherTRSTable != null)
		{
			tableScaleValues = new List<TRSTableScaleValue>(otherTRSTable.tableScaleValues);
		}
	}

	public void Refresh(float newValue, bool isAnimated = false, float delay = 0f, float duration = 0f)
	{
		// Cleared first so any running animation stops before the new request takes effect.
		isAnimate = false;
		
		if(!isAnimated)
		{
			animationOldValue = 0f;
			animationNewValue = 0f;
			animationDuration = 0f;
			
			CancelInvoke("StartRefreshAnimation");
			value = newValue;
			
			if(tableScaleValues != null && tableScaleValues.Count > 0)
			{
				TRSTableScaleValue min;
				TRSTableScaleValue max;
				float lerpValue = CalculateTrsValue(out min, out max, value);
				
				if(min.translate != max.translate)
				{
					transform.localPosition = Vector3.Lerp(min.translate, max.translate, lerpValue);
				}
				
				if(min.scale != max.scale)
				{
					transform.localScale = Vector3.Lerp(min.scale, max.scale, lerpValue);
				}
				
				if(min.rotate != max.rotate)
				{
					transform.localEulerAngles = Vector3.Lerp(min.rotate, max.rotate, lerpValue);
				}
			}
		}
		else
		{
			// The start is value at call time, not after the delay.
			animationOldValue = value;
			animationNewValue = newValue;
			animationDuration = duration;
			
			Invoke("StartRefreshAnimation", delay);
		}
	}
	
	void StartRefreshAnimation()
	{
		isAnimate = true;
	}
	
	void AnimatedRefreshValue()
	{
		// Each frame adds (new - old) * deltaTime / duration, so the span takes duration seconds:
		// 0.2 to 0.8 over 2 s moves 0.3 per second. The clamp lands any overshoot exactly on the
		// target, which ends the animation at the equality check below; a zero duration jumps
		// straight there.
		value = animationDuration > 0f ? value + (animationNewValue - animationOldValue) * Time.deltaTime / animationDuration : animationNewValue;
		value = animationNewValue > animationOldValue ? Mathf.Clamp(value, 0, animationNewValue) : Mathf.Clamp(value, animationNewValue, 1f);
		
		if(tableScaleValues != null && tableScaleValues.Count > 0)
		{
			TRSTableScaleValue min;
			TRSTableScaleValue max;
			float lerpValue = CalculateTrsValue(out min, out max, value);
			
			// Unlike Refresh, all three channels are written every frame.
			transform.localPosition = Vector3.Lerp(min.translate, max.translate, lerpValue);
			transform.localScale = Vector3.Lerp(min.scale, max.scale, lerpValue);
			transform.localEulerAngles = Vector3.Lerp(min.rotate, max.rotate, lerpValue);
		}
		
		
		if(value == animationNewValue)
		{
			isAnimate = false;
		}
	}

	public Vector3 GetGlobalPosition(float value)
	{
		if(tableScaleValues != null && tableScaleValues.Count > 0)
		{
			TRSTableScaleValue min;
			TRSTableScaleValue max;
			float lerpValue = CalculateTrsValue(out min, out max, value);
			
			if(min.translate != max.translate)
			{
				// Uses the parent's TransformPoint, so the object needs a parent; returns zero
				// when there are no keyframes.
				return transform.parent.TransformPoint(Vector3.Lerp(min.translate, max.translate, lerpValue));
			}
			return transform.parent.TransformPoint(min.translate);
		}
		return Vector3.zero;
	}

	public Vector3 GetGlobalScale(float value)
	{
		if(tableScaleValues != null && tableScaleValues.Count > 0)
		{
			TRSTableScaleValue min;
			TRSTableScaleValue max;
			float lerpValue = CalculateTrsValue(out min, out max, value);
			
			if(min.scale != max.scale)
			{
				// A component-wise product of the parent's lossyScale and the interpolated local
				// scale.
				return Vector3.Scale(transform.parent.lossyScale, Vector3.Lerp(min.scale, max.scale, lerpValue));
			}
			return Vector3.Scale(transform.parent.lossyScale, min.scale);
		}
		return Vector3.zero;
	}
	
	/// <summary>
	/// Picks the keyframes around value. For keys 0, 0.5 and 1 with value 0.7, min becomes 0.5 and
	/// the loop breaks at 1, giving InverseLerp(0.5, 1, 0.7) = 0.4. With value 0.3, max becomes
	/// 0.5, giving 0.6.
	/// </summary>
	private float CalculateTrsValue(out TRSTableScaleValue min, out TRSTableScaleValue max, float value)
	{
		tableScaleValues.Sort((x,y) => x.value < y.value? -1 : 1 );
		
		min = tableScaleValues[0];
		max = tableScaleValues[tableScaleValues.Count-1];
		
		foreach(TRSTableScaleValue tableScaleValue in tableScaleValues)
		{
			if(tableScaleValue.value >= max.value)
			{
				break;
			}
			if(tableScaleValue.value < value && tableScaleValue.value > min.value)
			{
				min = tableScaleValue;
			}
			else if(tableScaleValue.value >= value)
			{
				max = tableScaleValue;
			}
		}
		
		// InverseLerp clamps, so values outside the keyframe range hold the end keyframe.
		float lerpValue = Mathf.InverseLerp(min.value, max.value, value);

		return lerpValue;
	}
	
	void InitValues()
	{
		tableScaleValues.Clear();		
		
		if(elementsForParameters.Count > 0)
		{
			// Spaces keyframes evenly over 0 to 1: five elements give 0, 0.25, 0.5, 0.75 and 1.
			float step = 1.0f / (elementsForParameters.Count - 1 );
			
			for(int i = 0; i < elementsForParameters.Count; i++)
			{
				TRSTableScaleValue tableScaleValue = new TRSTableScaleValue();
				tableScaleValue.value = step * i;
				tableScaleValues.Add(tableScaleValue);
			}
		}
	}
	
	[ContextMenu ("Read all params")]
	void ReadAllParams()
	{
		// Rebuilds the keyframes from the current children, then copies each child's local
		// position, scale and Euler angles into them.
		GetElementsForParameters();
		InitValues();
			
		for(int index = 0; index < tableScaleValues.Count && index < elementsForParameters.Count; index++)
		{
			int elementIndex = inverseReadParams? elementsForParameters.Count - index - 1 : index;
			
			TRSTableScaleValue tableScaleValue = tableScaleValues[index];
			tableScaleValue.translate = elementsForParameters[elementIndex].localPosition;
			tableScaleValue.scale = elementsForParameters[elementIndex].localScale;
			tableScaleValue.rotate = elementsForParameters[elementIndex].localEulerAngles;
			tableScaleValues[index] = tableScaleValue;
		}	

	}
	
	[ContextMenu ("Generate elements")]
	void GenerateElements()
	{
		if(parentGeneratedElementsTransform != null)
		{
			elementsForParameters.Clear();
			
			int elementIndex = 0;
			
			tableScaleValues.ForEach(delegate (TRSTableScaleValue trsTableScaleValue) {
				
				// The first keyframe reuses modelElementForGeneration itself by reparenting it;
				// each later keyframe gets a new instance of it.
				if(elementIndex == 0)
				{
					modelElementForGeneration.transform.parent = parentGeneratedElementsTransform;
					
					modelElementForGeneration.transform.localPosition = trsTableScaleValue.translate;
					modelElementForGeneration.transform.localScale = trsTableScaleValue.scale;
					modelElementForGeneration.transform.localRotation = Quaternion.Euler(trsTableScaleValue.rotate);
					
					elementsForParameters.Add(modelElementForGeneration.transform);
				}						
				else
				{
					GameObject newElement = GameObject.Instantiate(modelElementForGeneration) as GameObject;
					newElement.transform.parent = parentGeneratedElementsTransform;
					
					newElement.transform.localPosition = trsTableScaleValue.translate;
					newElement.transform.localScale = trsTableScaleValue.scale;
					newElement.transform.localRotation = Quaternion.Euler(trsTableScaleValue.rotate);
					
					elementsForParameters.Add(newElement.transform);
				}
				
				elementIndex++;
				
			});
		}
		else
		{
			SyvaNix.Common.LogWraper.LogError("TRSTableScale: It must specify parentGeneratedElementsTransform!");
		}
	}

	void GetElementsForParameters()
	{
		if(parentGeneratedElementsTransform != null)
		{
			elementsForParameters.Clear();
			
			// Takes only the direct children, in hierarchy order.
			foreach(Transform element in parentGeneratedElementsTransform)
			{
				elementsForParameters.Add(element);
			}
		}
		else
		{
			SyvaNix.Common.LogWraper.LogError("TRSTableScale: It must specify parentGeneratedElementsTransform!");
		}
	}
}
