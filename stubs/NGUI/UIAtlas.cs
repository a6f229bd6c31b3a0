// Replaces NGUI: UIAtlas, the sprite sheet a UISprite names its sprites in (no art: it holds nothing).
using UnityEngine;

public class UIAtlas : ScriptableObject
{
}
