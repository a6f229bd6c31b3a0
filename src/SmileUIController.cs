/*
 * Drives one chat smile: enabling it restarts its scale tween, fades it in over 0.1 seconds and
 * stamps the time, and IsLifeTimeOver is true once the time since then exceeds the configured
 * smile lifetime.
 */
using UnityEngine;

public class SmileUIController : CachedMonoBehaviour
{
    public UISprite Sprite;
    public TweenScale Tweener;

    public bool IsLifeTimeOver
    {
        get { return Time.time - this.appearTime > GameData.Instance.smileChatSettings.SmileLifeTime; }
    }
    public bool IsHideSent;

    private float appearTime;

    void OnEnable()
    {
        IsHideSent = false;
        this.appearTime = Time.time;
        this.Tweener.ResetToBeginning();
        this.Tweener.PlayForward();
        this.FadeGameObject(false, true, true, 0.1f, 0.00f, null);
    }

    public void SetSprite(string spriteName)
    {
        this.Sprite.spriteName = spriteName;
        this.Sprite.MakePixelPerfect();
    }

    public void FadeGameObject(bool fade, bool fromBeginning, bool toBeginning, float duration, float delay, EventDelegate onFinished)
    {
        var tween = UITweener.Begin<UIMultiAlphaTween>(this.CachedGameObject, duration);
        tween.delay = delay;
        // A fade of true runs from 1 to 0 and false from 0 to 1; passing false for fromBeginning
        // or toBeginning keeps the tween's current alpha at that end.
        tween.from = fromBeginning ? (fade ? 1.0f : 0.0f) : tween.alpha;
        tween.to = toBeginning ? (fade ? 0.0f : 1.0f) : tween.alpha;
        tween.Sample(0.0f, false);
        tween.SetOnFinished(onFinished);
    }
}
