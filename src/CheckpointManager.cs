/*
 * Declares CheckpointManager as a concrete BaseCheckpointManager subclass that adds no members.
 */
using UnityEngine;

public class CheckpointManager : BaseCheckpointManager {}
