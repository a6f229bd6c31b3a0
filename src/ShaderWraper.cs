/*
 * Maps each EShaderType to a shader looked up once by name with Shader.Find when the class is
 * first used. Get returns the cached shader, or logs an error and returns null for a type with no
 * entry. Find passes names straight to Shader.Find.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ShaderWraper
{
    static Dictionary<EShaderType, Shader> shaders = new Dictionary<EShaderType, Shader>
    {
        { EShaderType.ToonyRegular, Shader.Find("Toony Colors Free/Regular") },
        { EShaderType.DiffuseZwrite, Shader.Find("Custom Shaders/Diffuse ZWrite") },
        { EShaderType.UnlitTransparent, Shader.Find("Unlit/Transparent Colored") },
        { EShaderType.SpritesDefault, Shader.Find("Sprites/Default") },
        { EShaderType.CustomGrayScale, Shader.Find("Custom Shaders/GrayScale") },
    };

    public static Shader Get(EShaderType type) {
        Shader ret = null;

        if (shaders.ContainsKey(type)) {
            ret = shaders[type];
        }
        else {
            SyvaNix.Common.LogWraper.LogError("ERROR: ShaderWraper: Get: wrong shader type - " + type);
        }

        return ret;
    }
	
	public static Shader Find(string name)
	{
		return  Shader.Find(name);
	}
}
