/*
 * Declares MachineLearning as a concrete BaseMachineLearning subclass that adds no members.
 */
using UnityEngine;

public class MachineLearning : BaseMachineLearning {}
