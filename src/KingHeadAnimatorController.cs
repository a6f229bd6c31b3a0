/*
 * Shows and hides a pooled king head model through its animator. Show copies the parent's layer,
 * switches textured materials to a toon shader and forces full opacity. It then fires either the
 * appearance trigger or the plain show trigger, while Hide fires the reset trigger. The renderer
 * list is gathered lazily from child mesh and skinned mesh renderers.
 */
using System.Collections.Generic;
using UnityEngine;

public class KingHeadAnimatorController : CachedMonoBehaviour
{
    [SerializeField] protected Animator kingHeadAnimator;

    private List<Renderer> renderers = new List<Renderer>();
    protected List<Renderer> Renderers
    {
        get
        {
            // The list is rebuilt whenever it is empty, so a head with no renderers rescans its
            // children on every access.
            if (renderers == null || renderers.Count == 0)
            {
                renderers = new List<Renderer>(GetComponentsInChildren<MeshRenderer>());
                renderers.AddRange(GetComponentsInChildren<SkinnedMeshRenderer>());
            }
            return renderers;
        }
        set { renderers = value; }
    }

    /////////////////////////////////////////////////////////////////////////

    public void Show(bool isAnimation)
    {
        if (kingHeadAnimator)
        {
            if (CachedTransform.parent)
            {
                // Takes the layer of the anchor it is attached to.
                NGUITools.SetLayer(CachedGameObject, CachedTransform.parent.gameObject.layer);
            }

            Setup3dModelShader(ShaderWraper.Get(EShaderType.ToonyRegular));

            Renderers.ForEach(renderer =>
            {
                if (renderer && renderer.materials != null && renderer.materials.Length > 0)
                {
                    for (int j = 0; j < renderer.materials.Length; j++)
                    {
                        if (renderer.materials[j])
                        {
                            // Keeps the colour and sets alpha to 1, so every material is fully
                            // opaque.
                            renderer.materials[j].color = new Color(renderer.materials[j].color.r, renderer.materials[j].color.g, renderer.materials[j].color.b, 1.0f);
                        } 
                    }
                }
            });

            if (isAnimation)
            {
                kingHeadAnimator.SetTrigger(KingHeadAnimatorConstants.ShowAppearanceVariableKey);
            }
            else
            {
                kingHeadAnimator.SetTrigger(KingHeadAnimatorConstants.ShowVariableKey);
            }
        }
    }

	public void Hide()
    {
		if(kingHeadAnimator)
        {
			kingHeadAnimator.SetTrigger(KingHeadAnimatorConstants.ResetVariableKey);
        } 
	}

    private void Setup3dModelShader(Shader shader)
    {
        for (int i = 0; i < Renderers.Count; ++i)
        {
            if (Renderers[i] && Renderers[i].materials != null)
            {
                Material[] materials = Renderers[i].materials;
                for (int j = 0; j < materials.Length; j++)
                {
                    // Only materials with a main texture are replaced. Each one is copied, the old
                    // one destroyed and the copy given the new shader, then the array is written
                    // back so the renderer uses the copies.
                    if (materials[j] && materials[j].mainTexture)
                    {
                        Material original = materials[j];
                        materials[j] = new Material(original);
                        Object.Destroy(original);

                        materials[j].shader = shader;
                    }
                }
                Renderers[i].materials = materials;
            }
        }
    }
}
