/*
 * Extension methods that point an NGUI UITexture at a region of a material, swapping the material
 * only when it differs and then selecting the region through uvRect.
 */
using UnityEngine;

namespace Extensions
{
    public static class UITextureExtensions
	{
		public static void SetAtlasWithUVRectName(this UITexture texture, Texture2DAtlas atlas, string imageName)
		{
			// A missing atlas or image name hides the texture instead of showing a wrong region.
			if(System.String.IsNullOrEmpty(imageName) || atlas == null)
			{
				NGUITools.SetActive(texture.gameObject, false);
				return;
			}

			if(atlas.AtlasMaterial != texture.material)
			{
				texture.mainTexture = null;
				texture.material = atlas.AtlasMaterial;
			}
			
			texture.uvRect = atlas.GetRect(imageName);
			NGUITools.SetActive(texture.gameObject, true);
		}

        public static void SetMaterialWithUVRect(this UITexture texture, Material material, Rect uvrect)
        {
            // A null material leaves the texture as it is, whereas the atlas variant hides it.
            if (material == null)
                return;

            if(material != texture.material)
            {
                texture.mainTexture = null;
                texture.material = material;
            }
            texture.uvRect = uvrect;
        }
    } 
}
