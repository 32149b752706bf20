/*
 * Takes all icon and collider state handling from ProgressButton unchanged.
 */
using UnityEngine;

public class NosButton : ProgressButton {
}
