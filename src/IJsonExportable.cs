/// <summary>
/// Map content that writes itself as JSON for the map export.
/// </summary>
public interface IJsonExportable
{
	JSONObject GetJsonObject();
}
