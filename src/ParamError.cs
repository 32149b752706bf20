/// <summary>
/// What SceneParameters.ParamValue does when a parameter is missing: log an error or throw.
/// </summary>
public enum ParamError
{
	DebugError,
	DebugExpetion
}
