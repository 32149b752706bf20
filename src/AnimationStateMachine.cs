using System.Collections.Generic;
using Lanvinia;
using UnityEngine;

/// <summary>
/// Drives a character's Animation through a Lanvinia graph: one layer of the states set in the
/// inspector (the first is where it starts), changed with ChangeState and crossfaded. Root motion
/// is the pelvis' movement in the root's space, taken out of the pose each frame so the character
/// controller moves the character instead.
/// </summary>
public class AnimationStateMachine : MonoBehaviour
{
	[System.Serializable]
	public class StateSetup
	{
		public string name;
		public bool loop = true;
	}

	/// <summary>Root motion of the last frame, in world space.</summary>
	public class RootMotionResult
	{
		public Vector3 GlobalTranslation;
	}

	public StateSetup[] states = new StateSetup[0];

	public Transform root;

	public Transform pelvis;

	public RootMotionExtractionType extraction = RootMotionExtractionType.XZ;

	private AnimationGraph graph;

	private RootMotionResult rootMotion = new RootMotionResult();

	private int rootMotionFrame = -1;

	private Vector3 pelvisStart;

	private Vector3 pelvisLast;

	public AnimationGraph Graph
	{
		get
		{
			if (graph == null)
			{
				Build();
			}
			return graph;
		}
	}

	/// <summary>The graph's control values (blend weights such as "ctrl_move").</summary>
	public AnimationGraph.Controls ControlWeights
	{
		get { return Graph.ControlParams; }
	}

	private void Build()
	{
		graph = new AnimationGraph();
		graph.animation = GetComponentInChildren<Animation>();
		Layer layer = new Layer();
		layer.name = "base";
		List<State> list = new List<State>();
		foreach (StateSetup s in states)
		{
			State st = new State();
			st.name = s.name;
			st.loop = s.loop;
			list.Add(st);
		}
		layer.states = list.ToArray();
		graph.layers = list.Count > 0 ? new Layer[] { layer } : new Layer[0];
		graph.Init();
		if (pelvis != null)
		{
			pelvisStart = pelvisLast = pelvis.localPosition;
		}
	}

	void Awake()
	{
		if (graph == null)
		{
			Build();
		}
	}

	public void SetTransitionHandler(TransitionHandler handler)
	{
		Graph.TransitionHandler = handler;
	}

	public bool ChangeState(string name)
	{
		bool changed = false;
		foreach (Layer l in Graph.layers)
		{
			if (l.GetStateByName(name) != null)
			{
				changed |= l.ChangeState(name);
			}
		}
		return changed;
	}

	public string GetCurrentState()
	{
		if (Graph.layers.Length == 0 || Graph.layers[0].GetCurrentState() == null)
		{
			return string.Empty;
		}
		return Graph.layers[0].GetCurrentState().name;
	}

	/// <summary>Where the running transition goes, "" when none runs.</summary>
	public string GetCurrentDestinationState()
	{
		if (Graph.layers.Length == 0 || Graph.layers[0].GetCurrentDestinationState() == null)
		{
			return string.Empty;
		}
		return Graph.layers[0].GetCurrentDestinationState().name;
	}

	void Update()
	{
		Graph.UpdateGraph();
	}

	/// <summary>Null without a pelvis; computed once a frame.</summary>
	public RootMotionResult GetRootMotion()
	{
		if (pelvis == null)
		{
			return null;
		}
		if (rootMotionFrame == Time.frameCount)
		{
			return rootMotion;
		}
		rootMotionFrame = Time.frameCount;
		Vector3 now = pelvis.localPosition;
		Vector3 delta = now - pelvisLast;
		if (extraction == RootMotionExtractionType.None)
		{
			delta = Vector3.zero;
		}
		else if (extraction == RootMotionExtractionType.XZ)
		{
			delta.y = 0f;
		}
		Transform space = root != null ? root : transform;
		rootMotion.GlobalTranslation = space.TransformDirection(delta);
		// The extracted movement is taken out of the pose, so the pelvis stays over the root.
		if (extraction != RootMotionExtractionType.None)
		{
			Vector3 keep = extraction == RootMotionExtractionType.XZ ? new Vector3(pelvisStart.x, now.y, pelvisStart.z) : pelvisStart;
			pelvis.localPosition = keep;
			now = keep;
		}
		pelvisLast = now;
		return rootMotion;
	}
}
