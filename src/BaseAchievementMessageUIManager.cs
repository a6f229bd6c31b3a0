/// <summary>
/// Base of the achievement banners' managers: an achievement becomes a queued message.
/// </summary>
public abstract class BaseAchievementMessageUIManager : BaseMessageUIManager, IAchievmentMessageUIManager
{
	public abstract void AchievmentCompleted(params object[] args);

	public void AchievementShowingComplete()
	{
		MessageShowingComplete();
	}
}
