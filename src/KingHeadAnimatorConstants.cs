/// <summary>
/// Holds the animator parameter names that the king head animator uses.
/// </summary>
public class KingHeadAnimatorConstants
{
    public static string ShowAppearanceVariableKey = "showAppearance";
    public static string ShowVariableKey = "show";
    public static string ResetVariableKey = "reset";
}
