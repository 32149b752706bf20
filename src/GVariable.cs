/// <summary>
/// The settings the server sent at start (get_config.jsp), looked up by name.
/// </summary>
public class GVariable
{
	public static ConfigVariableReply reply;

	/// <summary>
	/// The named setting, or null when the server did not send it.
	/// </summary>
	public static string Get(string name)
	{
		string value;
		if (reply != null && reply.Variables != null && reply.Variables.TryGetValue(name, out value))
			return value;
		return null;
	}
}
