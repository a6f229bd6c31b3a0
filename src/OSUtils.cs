/// <summary>
/// Device description that InitScreenUIManager fills in at start-up.
/// </summary>
public static class OSUtils
{
	public static string UserAgent = string.Empty;
}
