/*
 * Two-state sprite toggle. Setting IsOn switches mainSprite to the on or off sprite name and makes
 * it pixel-perfect.
 */
using UnityEngine;
public class UItoggle : MonoBehaviour
{
    public UISprite mainSprite;

    protected bool isOn = false;
    public bool IsOn
    {
        get { return isOn; }
        set {
            isOn = value;
            mainSprite.spriteName = isOn ? onSpriteName : offSpriteName;
            mainSprite.MakePixelPerfect();
        }
    }

    public string onSpriteName = string.Empty;

    public string offSpriteName = string.Empty;
}
