/*
 * Drives the 3D preview of a skin product cell. IsSelected moves cell3dTransform forward in z and
 * tweens its scale. IsUnlocked switches the model between a regular and a grayscale shader, and
 * starts or stops a looping full turn around Y. Both setters dereference cell3dTransform or
 * cell3dModelPrefabInstance without checks, so these must be assigned before either property is
 * set.
 */
using UnityEngine;

public class UISkinShopProductCell : MonoBehaviour
{
    [HideInInspector]
    public Transform                cell3dTransform = null;
    [HideInInspector]
    public ESkinType                skin = ESkinType.NONE;

    [HideInInspector]
    public PrefabInstance           cell3dModelPrefabInstance = null;

    private TweenScale              cell3dTweenScale = null;
    private TweenScale              CachedCell3dTweenScale
    {
        get
        {
            if (cell3dTweenScale == null)
            {
                // Created lazily on first use, as a 0.15 s scale tween on the 3D transform.
                cell3dTweenScale = UITweener.Begin<TweenScale>(cell3dTransform.gameObject, 0.15f);
            }
            return cell3dTweenScale;
        }
    }
    public Vector3                  cell3dUnselectedScale = Vector3.one;
    public Vector3                  cell3dSelectedScale = Vector3.one * 2;

    public float                    cell3dSelectedZ = -500.0f;

    public float                    selectionRangeMin = 0;
    public float                    selectionRangeMax = 0;

    private bool                    isSelected = false;
    public bool                     IsSelected
    {
        get
        {
            return isSelected;
        }
        set
        {
            isSelected = value;

            // A selected cell moves to cell3dSelectedZ (-500 by default). An unselected cell
            // always returns to z 0.
            float newZ = isSelected ? cell3dSelectedZ : 0;
            cell3dTransform.localPosition = new Vector3(cell3dTransform.localPosition.x, cell3dTransform.localPosition.y, newZ);

            Vector3 newScale = isSelected ? cell3dSelectedScale : cell3dUnselectedScale;
            // Once a tween exists, the check uses its target rather than the current scale.
            // Setting the same state again mid-animation therefore does not restart the tween.
            Vector3 existingScale = cell3dTweenScale != null ? CachedCell3dTweenScale.to : cell3dTransform.localScale;
            if (newScale != existingScale)
            {
                // Starting from the current scale lets an interrupted tween reverse smoothly
                // instead of jumping.
                CachedCell3dTweenScale.from = cell3dTransform.localScale;
                CachedCell3dTweenScale.to = newScale;
                CachedCell3dTweenScale.ResetToBeginning();
                CachedCell3dTweenScale.PlayForward();
            }
        }
    }

    private bool                    isUnlocked = false;
    public bool                     IsUnlocked
    {
        get
        {
            return isUnlocked;
        }
        set
        {
            isUnlocked = value;

            if (isUnlocked)
            {
                Setup3dModelShader(ShaderWraper.Get(EShaderType.ToonyRegular));

                // One full 360-degree turn around Y every 7 seconds, repeated from the current
                // angles.
                UI360RotationTween tween = UITweener.Begin<UI360RotationTween>(cell3dModelPrefabInstance.transform.gameObject, 7.0f);
                tween.from = cell3dModelPrefabInstance.transform.localEulerAngles;
                tween.to = cell3dModelPrefabInstance.transform.localEulerAngles + new Vector3(0, 360, 0);
                tween.style = UITweener.Style.Loop;
            }
            else
            {
                Setup3dModelShader(ShaderWraper.Get(EShaderType.CustomGrayScale));

                UI360RotationTween tween = cell3dModelPrefabInstance.transform.gameObject.GetComponent<UI360RotationTween>();
                if (tween != null)
                {
                    tween.enabled = false;
                }
                // Disabling the tween does not undo its rotation, so the model is reset to face
                // forward here.
                cell3dModelPrefabInstance.transform.localEulerAngles = Vector3.zero;
            }
        }
    }

    private void Setup3dModelShader(Shader shader)
    {
        // Only skinned mesh renderers with a main texture get the shader. Renderer.material gives
        // each renderer its own material instance, so shared materials stay unchanged.
        Renderer[] renderers = cell3dModelPrefabInstance.GetComponentsInChildren<SkinnedMeshRenderer>();

        for (int i = 0; i < renderers.Length; ++i)
        {
            if (renderers[i].material.mainTexture != null)
            {
                renderers[i].material.shader = shader;
            }
        }
    }
}
