/*
 * Declares Checkpoint as a concrete BaseCheckpoint subclass that adds no members.
 */
using UnityEngine;

public class Checkpoint : BaseCheckpoint {}
