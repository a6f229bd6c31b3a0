/// <summary>
/// Base of the windows shown over the screens (leaderboard, user stats, money); they live under
/// the "Root" object and take the UIManager hooks.
/// </summary>
public class ModalWindowUIManager : UIManager
{
}
