/*
 * Keeps a small health and armor display over one player. In each LateUpdate it projects the
 * player's world position into the UI root's space, moves itself there, and then updates or hides
 * the two bars. Setup supplies the player and Start finds the UIRoot; until both exist the widget
 * does not move. Health and armor are both read as points out of 100. OnEnable and LateUpdate
 * forward to virtual methods that subclasses can override.
 */
using UnityEngine;

public class PlayerStatsUIController : CachedMonoBehaviour
{
    [SerializeField]
    protected UIProgressBar healthBar = null;
    [SerializeField]
    protected UIProgressBar armorBar = null;
    [SerializeField]
    protected Color fullHealthColor = Color.green;
    [SerializeField]
    protected Color lowHealthColor = Color.yellow;
    [SerializeField]
    protected bool hideHealthBarIfFit = false;

    protected PlayerController playerController = null;
    protected UIRoot mRoot;

    protected void Start()
    {
        this.mRoot = NGUITools.FindInParents<UIRoot>(this.CachedGameObject);
    }
    void OnEnable()
    {
        DoOnEnable();
    }
    protected virtual void DoOnEnable()
    {
    }
    void LateUpdate()
    {
        DoLateUpdate();
    }
    protected virtual void DoLateUpdate()
    {
        if (this.playerController != null && this.mRoot != null)
        {
            var viewPos = GameLogic.Instance.cameraController.mCamera.WorldToViewportPoint(this.playerController.CachedTransform.position);
            // Viewport coordinates run from 0 to 1 starting at the bottom left, so scaling by the
            // root's size and subtracting half of it puts the origin at the center: with a
            // 1280-wide root, viewport x 0.75 gives 960 - 640 = 320.
            Vector3 GUIPos = new Vector3(this.mRoot.ActiveWidth * viewPos.x, this.mRoot.activeHeight * viewPos.y, 0);
            GUIPos.x -= this.mRoot.ActiveWidth * 0.5f;
            GUIPos.y -= this.mRoot.activeHeight * 0.5f;
            this.CachedTransform.localPosition = GUIPos;
        }
        // A missing, inactive, dead or evacuated player hides both bars.
        if ((this.playerController != null) && NGUITools.GetActive(this.playerController.CachedGameObject) && !this.playerController.isDead && !this.playerController.isEvacuated) {
            this.UpdateHealthBar();
            this.UpdateArmorBar();
        }
        else
        {
            if (NGUITools.GetActive(this.healthBar.gameObject))
            {
                NGUITools.SetActive(this.healthBar.gameObject, false);
            }
            if (NGUITools.GetActive(this.armorBar.gameObject))
            {
                NGUITools.SetActive(this.armorBar.gameObject, false);
            }
        }
    }
    public virtual void Setup(PlayerController playerController)
    {
        this.playerController = playerController;
    }

    public virtual void UpdateHealthBar()
    {
        float newHealthNormalizedValue = this.playerController.healthPoints / 100.0f;

        // With hideHealthBarIfFit set, full health (100 or more) leaves the bar as it was, neither
        // shown nor updated.
        if (newHealthNormalizedValue < 1.0f || !this.hideHealthBarIfFit)
        {
            if (newHealthNormalizedValue > 0.0f)
            {
                if (!NGUITools.GetActive(this.healthBar.gameObject))
                {
                    NGUITools.SetActive(this.healthBar.gameObject, true);
                }

                this.healthBar.Set(newHealthNormalizedValue);
                // Above 40 points the bar uses the full-health color; 40 and below, e.g. 35 giving
                // 0.35, use the low-health color.
                this.healthBar.foregroundWidget.color = newHealthNormalizedValue > 0.4f ? this.fullHealthColor : this.lowHealthColor;
            }
            else
            {
                // Zero or negative health hides the bar.
                NGUITools.SetActive(this.healthBar.gameObject, false);
            }
        }
    }

    public void UpdateArmorBar()
    {
        float newArmorNormalizedValue = this.playerController.armorPoints / 100.0f;
        // Armor has no full-bar rule: any positive value shows the bar and 0 hides it.
        if (newArmorNormalizedValue > 0.0f)
        {
            if (!NGUITools.GetActive(this.armorBar.gameObject))
            {
                NGUITools.SetActive(this.armorBar.gameObject, true);
            }

            this.armorBar.Set(newArmorNormalizedValue);
        }
        else
        {
            NGUITools.SetActive(this.armorBar.gameObject, false);
        }
    }
}
