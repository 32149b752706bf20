/*
 * Declares ActivateCommand, a Command subtype with no members of its own.
 */
using UnityEngine;

public class ActivateCommand : Command
{
}
