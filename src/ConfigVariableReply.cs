using System.Collections.Generic;

/// <summary>
/// The reply of get_config.jsp: the multiplayer version, the product configurations and the named
/// settings (all values as text), or an Error.
/// </summary>
public class ConfigVariableReply
{
	public string Error;
	public int MultiVersion;
	public List<ProductConfiguration> ProductConfig = new List<ProductConfiguration>();
	public Dictionary<string, string> Variables = new Dictionary<string, string>();
}
