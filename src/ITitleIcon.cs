/// <summary>
/// Contract for a widget that pairs an icon with a title and toggles, fills and sizes each part
/// separately.
/// </summary>
public interface ITitleIcon {
	void SetActive(bool active);
	void SetActiveIcon(bool active);
	void SetActiveTitle(bool active);
	void SetTitleText(string text);
	void SetIconSprite(string spriteName);
	void ResizeTitle();
	void ScaleIconToFit();
}
