using UnityEngine;

/// <summary>
/// Command subclass with an empty body, relying wholly on Command.
/// </summary>
public class ShowOk_Cancel_MessageCommand : Command
{
}
