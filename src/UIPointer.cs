/*
 * Keeps an off-screen indicator at the edge of the UI, pointing from the slave object toward a
 * target that the navigation camera cannot show. UpdatePointer projects both points to screen
 * pixels and scales them into UI units. If the target is inside the view, it hides the indicator.
 * Otherwise it clamps the position to screenBounds or screenRadius, then smooth-damps both
 * position and rotation. Update calls UpdatePointer only in the editor outside play mode, so
 * during play it runs only when called from elsewhere. OnDrawGizmos draws the clamp region.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIPointer : MonoBehaviour
{
	public UISprite         fillSprite;

	public Transform        target;
	/// <summary>
	/// Vector3.up acts as "no position set": with no target and this left at its default,
	/// UpdatePointer does nothing.
	/// </summary>
	public Vector3          targetPosition = Vector3.up;

	public UISprite         iconSprite;
	public bool             rotateIcon = false;

	public Transform        slave;
	public Camera           navigationCamera;
	public Camera           uiCamera;

	public UIRoot	        mRoot;

	/// <summary>
	/// These carry SmoothDamp velocity from one UpdatePointer call to the next, so the motion stays
	/// continuous across frames.
	/// </summary>
	private Vector3 		positionDampVelocity;
	private Vector3 		directionDampVelocity;

	public Bounds 			screenBounds;
	public float 			screenRadius;

	public void Update()
	{
		if(Application.isEditor && !Application.isPlaying)
		{
			UpdatePointer();
		}
	}

	public void UpdatePointer()
	{
		if(enabled)
		{
			if(target != null || targetPosition != Vector3.up)
			{
				if(slave != null && navigationCamera != null && mRoot != null)
				{
					// Converts pixels to UI units. For example, with activeHeight 720 and a
					// 1440-pixel-high screen, the ratio is 0.5.
					float ratio = (float)mRoot.activeHeight / Screen.height;

					// Covers the camera's whole view in UI units, centred on the origin like the
					// UI root.
					Rect screenRect = new Rect (
											-navigationCamera.pixelWidth / 2.0f * ratio,
											-navigationCamera.pixelHeight / 2.0f * ratio,
											 navigationCamera.pixelWidth * ratio,  
											 navigationCamera.pixelHeight * ratio);

					Vector3 navigationPosition  = navigationCamera.WorldToScreenPoint( slave.position );
					Vector3 targetScreenPosition = target != null ? navigationCamera.WorldToScreenPoint( target.position ) : navigationCamera.WorldToScreenPoint(targetPosition);

					Vector3 scaleVector         = new Vector3 (ratio, ratio, 1);
		
					navigationPosition.Scale (	scaleVector );
					targetScreenPosition.Scale (	scaleVector );
		
					// Shifts the origin from the bottom-left corner to the centre. With a
					// 1920-pixel width and a ratio of 0.5, the width is 960, so a scaled x of 480
					// maps to 0.
					Vector3 uiAnchorPosition = new Vector3 (targetScreenPosition.x - screenRect.width / 2.0f, 
										       				targetScreenPosition.y - screenRect.height / 2.0f, 
										       				0.0f);

					// The target is on screen, so no pointer is needed.
					if (screenRect.Contains( uiAnchorPosition ))
                    {
						NGUITools.SetActive(gameObject, false);
					}
					else
                    {
                        // screenBounds wins over screenRadius. If both are zero, the position is
                        // not clamped.
                        if (screenBounds.size.magnitude > 0)
                        {
                            uiAnchorPosition.x = Mathf.Clamp(uiAnchorPosition.x, screenBounds.min.x, screenBounds.max.x);
                            uiAnchorPosition.y = Mathf.Clamp(uiAnchorPosition.y, screenBounds.min.y, screenBounds.max.y);
                        }
                        else if (screenRadius > 0)
                        {
                            uiAnchorPosition = Vector3.ClampMagnitude(uiAnchorPosition, screenRadius);
                        }

                        transform.localPosition = Vector3.SmoothDamp(
							transform.localPosition, 
							uiAnchorPosition,
							ref positionDampVelocity,
							0.1f);

						Vector3 direction  = new Vector3 (targetScreenPosition.x - navigationPosition.x, 
									       			     targetScreenPosition.y - navigationPosition.y, 
									       				     0.0f);

						// Rotates the widget so its up axis faces from the slave toward the
						// target. The direction is not normalized before damping.
						transform.up       = Vector3.SmoothDamp(
							transform.up, 
							direction,
							ref directionDampVelocity,
							0.1f);

						if (iconSprite != null && rotateIcon == false)
                        {
							// Counter-rotates the icon so it stays upright while the pointer
							// turns.
							iconSprite.transform.localEulerAngles = new Vector3(0, 0, -transform.localEulerAngles.z);
						}
                        NGUITools.SetActive(gameObject, true);
					}
				}
			}
		}
	}
    
    private void OnDrawGizmos()
    {
        if (uiCamera != null)
        {
            Gizmos.color = Color.green;
            // Draws in uiCamera's local space, so screenBounds and screenRadius are read relative
            // to that camera.
            Gizmos.matrix = uiCamera.transform.localToWorldMatrix;

            if (screenBounds.size.magnitude > 0)
            {
                Gizmos.DrawWireCube(screenBounds.center, screenBounds.size);
            }
            else if (screenRadius > 0)
            {
                Gizmos.DrawWireSphere(Vector3.zero, screenRadius);
            }
        }
    }
}
