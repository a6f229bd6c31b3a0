/*
 * Highlights chosen UI elements during a tutorial by dimming the screen with a shadow sprite and
 * lifting the elements above it. SelectUIElements runs a coroutine that releases any earlier
 * selection. It then moves each element from under its own camera into a tutorial panel, keeping
 * its on-screen spot, with a per-camera tutorial layer and raised panel depths. The original
 * parent, position, layer, panel depths and disabled drag scroll views are recorded so
 * UnselectCurrUIElements can restore them. ShowArrow places a rotated pointing arrow at a screen
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class TutorialUIManager : UIManager
{
    [SerializeField]
    protected Camera[] allCameras;
    [SerializeField]
    protected UIPanel[] sceneObjectsPanels;
    [SerializeField]
    protected UIPanel tutorPanel;

    [SerializeField]
    protected Transform arrowGroupTransform;
    [SerializeField]
    protected Transform arrowTransform;

    [SerializeField]
    protected UISprite shadowUISprite;
    [SerializeField]
    protected BoxCollider shadowBoxCollider;

    [SerializeField]
    protected Color fadeColor = new Color(0f, 0f, 0f, 0.5f);
    [SerializeField]
    protected float appearFadeDuration = 0.65f;
    [SerializeField]
    protected float disappearFadeDuration = 0.65f;

    /// <summary>
    /// True from the start of a selection until UnselectCurrUIElements finishes restoring it.
    /// </summary>
    private bool hasSelectedElement = false;

    //data about current selected object
    private List<Transform> sceneObjectsTransforms = new List<Transform>();
    private Dictionary<Transform, Transform> sceneObjectsOriginalParents = new Dictionary<Transform, Transform>();
    private Dictionary<Transform, Vector3> oldSceneObjectsPositions = new Dictionary<Transform, Vector3>();
    private Dictionary<Transform, int> sceneObjectsLayers = new Dictionary<Transform, int>();
    private List<UIDragScrollView> uiDragScrollViewsShouldBeReenabled = new List<UIDragScrollView>();
    private Dictionary<UIPanel, int> oldSceneObjectUIPanelDepthes = new Dictionary<UIPanel, int>(); //store panels which was enabled when the tutorial was run. need it if the panel has more than one UIDragScrollView component

    /// <summary>
    /// The tutorial panel each element was moved into. It is refreshed again when the element is
    /// put back.
    /// </summary>
    private Dictionary<Transform, UIPanel> selectedObjectsUIPanels = new Dictionary<Transform, UIPanel>();

    private static TutorialUIManager instance = null;

    public static TutorialUIManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Searches the scene object named Root, including inactive children, and caches
                // the first non-null result.
                instance = GameObject.Find("Root").GetComponentInChildren<TutorialUIManager>(true);
            }
            return instance;
        }
    }

    public int CountCameras
    {
        get
        {
            // Counts only the non-null entries of allCameras. The result caps how many camera
            // groups get a tutorial layer.
            int countCameras = 0;
            for (int i = 0; i < allCameras.Length; i++)
            {
                if (allCameras[i])
                {
                    countCameras++;
                }
            }

            return countCameras;
        }
    }

    public bool HasSelectedElement
    {
        get { return hasSelectedElement; }
    }

    public bool HasArrow
    {
        get { return NGUITools.GetActive(arrowGroupTransform.gameObject); }
    }

    public void Setup()
    {
        if (!NGUITools.GetActive(gameObject))
        {
            NGUITools.SetActive(gameObject, true);
        }

        shadowUISprite.alpha = 0.0f;
        mRoot.UpdateScale(true);
    }

    public void Hide()
    {
        if (NGUITools.GetActive(gameObject))
        {
            NGUITools.SetActive(gameObject, false);
        }
        shadowUISprite.alpha = 0.0f;
        HideArrow();
    }

    public void ShowArrow(Vector3 screenPosition, UIWidget.Pivot pivot, Vector2 offset = default(Vector2), bool isAnimate = true)
    {
        if (!NGUITools.GetActive(arrowGroupTransform.gameObject))
        {
            NGUITools.SetActive(arrowGroupTransform.gameObject, true);
        }

        // Rotation follows the side the arrow points from: Bottom 0, the bottom corners 45, the
        // sides 90, the top corners 135 and Top 180 degrees. Any other pivot keeps 0.
        float rotationAngle = 0.0f;
        switch (pivot)
        {
            case UIWidget.Pivot.Top:
                rotationAngle = 180.0f;
                break;
            case UIWidget.Pivot.Bottom:
                rotationAngle = 0.0f;
                break;
            case UIWidget.Pivot.BottomLeft:
            case UIWidget.Pivot.BottomRight:
                rotationAngle = 45.0f;
                break;
            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.Right:
                rotationAngle = 90.0f;
                break;
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.TopRight:
                rotationAngle = 135.0f;
                break;
        }

        // Left-side pivots negate the angle, so TopLeft gives -135 while TopRight gives 135.
        switch (pivot)
        {
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.BottomLeft:
            case UIWidget.Pivot.Left:
                rotationAngle = -rotationAngle;
                break;
        }
        arrowGroupTransform.localEulerAngles = Vector3.forward * rotationAngle;

        // The offset is added in screen space before converting through this manager's camera. The
        // point is then expressed in the parent's space with z set to zero, so the arrow sits on
        // the UI plane.
        Vector3 worldPosition = mCamera.ScreenToWorldPoint(screenPosition + (Vector3)offset);
        Vector3 localPosition = arrowGroupTransform.parent ? arrowGroupTransform.parent.InverseTransformPoint(worldPosition) : worldPosition;
        localPosition.z = 0.0f;
        arrowGroupTransform.localPosition = localPosition;

        if (isAnimate)
        {
            // Ping-pongs the arrow's local position between zero and 100 units down. Sampling at 0
            // snaps it to the start at once.
            TweenPosition tween = UITweener.Begin<TweenPosition>(arrowTransform.gameObject, 0.5f);
            tween.delay = 0.0f;
            tween.from = Vector3.zero;
            tween.to = Vector3.down * 100.0f;
            tween.style = UITweener.Style.PingPong;
            tween.method = UITweener.Method.EaseOut;
            tween.Sample(0.0f, false);
        }
    }

    public void HideArrow()
    {
        if (NGUITools.GetActive(arrowGroupTransform.gameObject))
        {
            NGUITools.SetActive(arrowGroupTransform.gameObject, false);
        }
    }

    public void SelectUIElements(params Transform[] uiElementTransforms)
    {
        // Runs as a coroutine so an earlier selection can be released before the new one is taken.
        StartCoroutine(SelectUIElementsCoroutine(uiElementTransforms));
    }

    IEnumerator SelectUIElementsCoroutine(Transform[] uiElementTransforms)
    {
        if (hasSelectedElement)
        {
            // Restores the earlier selection directly, without fading the shadow out first.
            UnselectCurrUIElements();
            while (hasSelectedElement)
                yield return null;
        }

        hasSelectedElement = true;
        // With an empty array the flag is still set, but nothing is moved and the shadow does not
        // fade in.
        sceneObjectsTransforms = new List<Transform>(uiElementTransforms);

        if (sceneObjectsTransforms.Count > 0)
        {
            //Determine what cameras rendeing which objects
            Dictionary<Transform, Camera> objectCameras = new Dictionary<Transform, Camera>();
            Dictionary<Camera, List<Transform>> cameraObjects = new Dictionary<Camera, List<Transform>>();
            // Null entries are skipped. Elements under the same camera share one list.
            for (int i = 0; i < sceneObjectsTransforms.Count; i++)
            {
                Transform transform = sceneObjectsTransforms[i];
                if (transform)
                {
                    // An object's render camera is the nearest Camera up its hierarchy. Objects
                    // with no camera parent get a null camera and no camera group.
                    Camera currentCamera = transform.GetComponentInParent<Camera>();
                    objectCameras[transform] = currentCamera;
                    if (currentCamera == null)
                    {
                        continue;
                    }
                    if (!cameraObjects.ContainsKey(currentCamera))
                    {
                        cameraObjects[currentCamera] = new List<Transform>();
                    }
                    cameraObjects[currentCamera].Add(transform);
                }
            }

            //Determine the correspondence of an object and the layer
            Dictionary<Transform, int> transformLayers = new Dictionary<Transform, int>();
            // Cameras are numbered in dictionary key order, and camera i gets the layer named by
            // TUTORIAL_LAYER_TEMPLATE with i. Cameras at or beyond CountCameras get no layer, so
            // their objects are not moved below.
            List<Camera> cameras = cameraObjects.Keys.ToList<Camera>();
            for (int i = 0; i < cameras.Count && i < CountCameras; i++)
            {
                for (int j = 0; j < cameraObjects[cameras[i]].Count; j++)
                {
                    transformLayers[cameraObjects[cameras[i]][j]] = LayerMask.NameToLayer(string.Format(LayerManager.TUTORIAL_LAYER_TEMPLATE, i));
                }
            }

            //Move objects to UI Panel
            for (int i = 0; i < sceneObjectsTransforms.Count; i++)
            {
                Transform sceneObject = sceneObjectsTransforms[i];
                // The index of the object's camera in cameras selects its tutorial panel, matching
                // its tutorial layer.
                int idxPanel = sceneObject ? cameras.IndexOf(objectCameras[sceneObject]) : -1;

                if (sceneObject)
                {
                    Transform parentTransform = sceneObject.parent;
                    if (parentTransform)
                    {
                        //Store object parent to allow to recover uiitems
                        sceneObjectsOriginalParents[sceneObject] = parentTransform;
                        // Only objects with both a camera and a tutorial layer are moved. Others
                        // stay in place, though their parent is still recorded.
                        if (objectCameras[sceneObject] && transformLayers.ContainsKey(sceneObject))
                        {
                            Vector3 sceneObjectOldPosition = sceneObject.position;
                            oldSceneObjectsPositions[sceneObject] = sceneObjectOldPosition;

                            // Goes from world to screen through the object's own camera, then back
                            // to world through this manager's camera, so the element keeps its
                            // on-screen spot after reparenting.
                            Vector3 screenPoint = objectCameras[sceneObject].WorldToScreenPoint(sceneObjectOldPosition);
                            sceneObject.parent = sceneObjectsPanels[idxPanel].gameObject.transform;
                            Vector3 point = mCamera.ScreenToWorldPoint(screenPoint);
                            point.z = 0;
                            sceneObject.position = point;
                            // Records the original parent's layer. Restore later applies this
                            // value to the whole object tree.
                            sceneObjectsLayers[sceneObject] = parentTransform.gameObject.layer;

                            NGUITools.SetLayer(sceneObject.gameObject, transformLayers[sceneObject]);

                            UIPanel parentPanel = NGUITools.FindInParents<UIPanel>(parentTransform);
                            if (parentPanel != null)
                            {
                                parentPanel.Refresh();
                            }

                            UIPanel selfPanel = sceneObject.GetComponent<UIPanel>();
                            if (selfPanel != null)
                            {
                                selfPanel.Refresh();
                            }

                            List<UIDragScrollView> uiDragScrollViewsInParent = new List<UIDragScrollView>(sceneObject.GetComponentsInChildren<UIDragScrollView>());
                            foreach (UIDragScrollView scrollView in uiDragScrollViewsInParent)
                            {
                                // Disables drag scroll views whose scroll view panel is missing or
                                // outside the tutorial panel. Only those that were enabled are
                                // recorded, so restore turns on just those.
                                if ((scrollView.scrollView.panel == null) || !NGUITools.IsChild(sceneObjectsPanels[idxPanel].gameObject.transform,
                                            scrollView.scrollView.panel.transform))
                                {
                                    if (scrollView.enabled)
                                    {
                                        scrollView.enabled = false;
                                        uiDragScrollViewsShouldBeReenabled.Add(scrollView);
                                    }
                                }
                            }

                            List<UIPanel> panels = new List<UIPanel>(sceneObject.GetComponentsInChildren<UIPanel>());
                            if (panels != null && panels.Count > 0)
                            {
                                // Keeps the relative order of the element's panels while stacking
                                // them just above the tutorial panel. Example: a tutorial panel at
                                // depth 10 with child panels at 3 and 5 gives 11 and 13, and
                                // tutorPanel then goes to 14.
                                int depth = int.MaxValue;
                                for (int j = 0; j < panels.Count; j++)
                                {
                                    oldSceneObjectUIPanelDepthes[panels[j]] = panels[j].depth;
                                    if (depth > panels[j].depth)
                                    {
                                        depth = panels[j].depth;
                                    }
                                }

                                int maxDepth = 0;
                                for (int j = 0; j < panels.Count; j++)
                                {
                                    panels[j].depth = sceneObjectsPanels[idxPanel].depth + (panels[j].depth - depth) + 1;
                                    if (maxDepth < panels[j].depth)
                                    {
                                        maxDepth = panels[j].depth;
                                    }
                                }

                                tutorPanel.depth = maxDepth + 1;
                            }

                            selectedObjectsUIPanels[sceneObject] = sceneObjectsPanels[idxPanel];
                            NGUITools.MarkParentAsChanged(sceneObject.gameObject);
                            sceneObjectsPanels[idxPanel].Refresh();
                            sceneObjectsPanels[idxPanel].SetDirty();
                            // allCameras is indexed with the same index as sceneObjectsPanels, so
                            // the two arrays pair up by position.
                            allCameras[idxPanel].RemoveAllCommandBuffers();
                        }
                    }
                }
            }

            FadeIn();
        }
    }

    public void UnselectCurrentUIElements()
    {
        // Elements are restored only when the shadow fade-out finishes, not at the moment of this
        // call.
        FadeOut();
    }

    void UnselectCurrUIElements()
    {
        if (sceneObjectsTransforms != null && sceneObjectsTransforms.Count > 0)
        {
            for (int i = 0; i < sceneObjectsTransforms.Count; i++)
            {
                Transform sceneObject = sceneObjectsTransforms[i];
                if (sceneObject)
                {
                    sceneObject.parent = sceneObjectsOriginalParents[sceneObject];
                    sceneObject.position = oldSceneObjectsPositions[sceneObject];
                    NGUITools.SetLayer(sceneObject.gameObject, sceneObjectsLayers[sceneObject]);
                    NGUITools.MarkParentAsChanged(sceneObject.gameObject);

                    // Refreshes the tutorial panel the element left, so it stops drawing the
                    // element.
                    selectedObjectsUIPanels[sceneObject].Refresh();
                    
                    //fix incorrect rendering after tutorial
                    UIPanel selfPanel = sceneObject.GetComponent<UIPanel>();
                    if (selfPanel != null)
                    {
                        selfPanel.Refresh();
                    }

                    UIPanel parentPanel = NGUITools.FindInParents<UIPanel>(sceneObjectsOriginalParents[sceneObject]);
                    if (parentPanel != null)
                    {
                        parentPanel.Refresh();
                    }

                    // Scroll views and panel depths come from lists shared by all elements. With
                    // several elements, these loops run once per element and reapply the same
                    // values each time.
                    foreach (UIDragScrollView scrollView in uiDragScrollViewsShouldBeReenabled)
                    {
                        scrollView.enabled = true;
                    }

                    if (oldSceneObjectUIPanelDepthes != null && oldSceneObjectUIPanelDepthes.Count > 0)
                    {
                        List<UIPanel> panels = oldSceneObjectUIPanelDepthes.Keys.ToList<UIPanel>();
                        for (int j = 0; j < panels.Count; j++)
                        {
                            panels[j].depth = oldSceneObjectUIPanelDepthes[panels[j]];
                        }
                    }
                }
            }

            // The position, layer and tutorial-panel dictionaries are not cleared here. Their
            // entries are overwritten by the next selection.
            sceneObjectsTransforms.Clear();
            sceneObjectsOriginalParents.Clear();
            uiDragScrollViewsShouldBeReenabled.Clear();
            oldSceneObjectUIPanelDepthes.Clear();
        }

        hasSelectedElement = false;
    }

    void FadeIn()
    {
        // Tweens from the current color, so a fade that starts mid-way continues smoothly.
        // Clearing onFinished drops a restore callback left by an unfinished FadeOut, and the
        // enabled collider catches touches over the shadow.
        TweenColor tweenColor = UITweener.Begin<TweenColor>(shadowUISprite.gameObject, appearFadeDuration);
        tweenColor.from = shadowUISprite.color;
        tweenColor.to = fadeColor;
        tweenColor.method = UITweener.Method.Linear;
        tweenColor.onFinished.Clear();
        shadowBoxCollider.enabled = true;
    }

    void FadeOut()
    {
        TweenColor tweenColor = UITweener.Begin<TweenColor>(shadowUISprite.gameObject, disappearFadeDuration);
        tweenColor.from = shadowUISprite.color;
        tweenColor.to = new Color(0f, 0f, 0f, 0f);
        tweenColor.method = UITweener.Method.Linear;
        // The restore and the collider disable run when the shadow reaches full transparency.
        // oneShot removes the delegate after it fires once.
        EventDelegate tweenColorOnFinishedDelegate = new EventDelegate(() =>
        {
            UnselectCurrUIElements();
            shadowBoxCollider.enabled = false;
        });
        tweenColorOnFinishedDelegate.oneShot = true;
        tweenColor.SetOnFinished(tweenColorOnFinishedDelegate);
    }
}
