using System.Collections.Generic;
using UnityEngine;

namespace Lanvinia
{
	/// <summary>How a clip repeats.</summary>
	public enum LanviniaWrapMode
	{
		Once,
		Loop,
		ClampForever
	}

	/// <summary>Which axes of the pelvis movement become root motion.</summary>
	public enum RootMotionExtractionType
	{
		None,
		XZ,
		XYZ
	}

	/// <summary>Which axes of the pelvis rotation become root motion.</summary>
	public enum RootMotionRotExtractionType
	{
		None,
		Y,
		XYZ
	}

	/// <summary>Asked by the graph whether a guarded transition may be taken.</summary>
	public interface TransitionHandler
	{
		bool CanTransitionTo(string guard, string source, string destination);

		string[] KeyControls();
	}

	/// <summary>
	/// Layers of states blended onto one Animation, and the control values (blend weights, speeds)
	/// the states and the game share.
	/// </summary>
	public class AnimationGraph
	{
		/// <summary>Control values by name; a control never set reads 0.</summary>
		public class Controls : Dictionary<string, float>
		{
			public new float this[string key]
			{
				get
				{
					float v;
					return TryGetValue(key, out v) ? v : 0f;
				}
				set { base[key] = value; }
			}
		}

		public Controls ControlParams = new Controls();

		public TransitionHandler TransitionHandler;

		public Layer[] layers = new Layer[0];

		/// <summary>The animation the states play their clips on.</summary>
		public Animation animation;

		public void Init()
		{
			foreach (Layer l in layers)
			{
				l.graph = this;
				foreach (State s in l.states)
				{
					s.layer = l;
				}
				l.Init();
			}
		}

		/// <summary>Layers by priority; each uses up the weight left by those above it (all of it here).</summary>
		public void UpdateGraph()
		{
			foreach (Layer l in layers)
			{
				l.UpdateGraph(1f);
			}
		}
	}

	/// <summary>
	/// A state of a layer: plays its clip (the clip of the same name), or its tree of nodes, at the
	/// weight the layer gives it, and knows the transitions out of it.
	/// </summary>
	public class State
	{
		public string name;

		public Layer layer;

		public TreeNode root;

		public bool loop = true;

		/// <summary>Transitions out of this state; with none, any state is reached by a short crossfade.</summary>
		public Transition[] transitions;

		private Transition defaultTransition;

		public bool IsLooping
		{
			get { return loop; }
		}

		public Transition GetTransitionTo(State dest)
		{
			if (transitions != null && transitions.Length > 0)
			{
				foreach (Transition t in transitions)
				{
					if (t.CanBeMade(dest))
					{
						return t;
					}
				}
				return null;
			}
			if (defaultTransition == null)
			{
				defaultTransition = layer.CreateDefaultTransition(this);
			}
			return defaultTransition.CanBeMade(dest) ? defaultTransition : null;
		}

		public void ResetTime(float time)
		{
			if (root != null)
			{
				root.ResetTime(time);
				return;
			}
			AnimationState s = Clip();
			if (s != null)
			{
				s.time = time;
			}
		}

		/// <summary>0..1 of the clip played; 1 once a clip that does not loop has ended.</summary>
		public float NormalizedTime()
		{
			if (root != null)
			{
				return root.NormalizedTime();
			}
			AnimationState s = Clip();
			return s != null ? s.normalizedTime : 1f;
		}

		public void UpdateGraph(float weight)
		{
			if (root != null)
			{
				root.UpdateGraph(weight);
				return;
			}
			AnimationState s = Clip();
			if (s != null)
			{
				s.enabled = weight > 0f;
				s.weight = weight;
				s.wrapMode = loop ? WrapMode.Loop : WrapMode.ClampForever;
			}
		}

		private AnimationState Clip()
		{
			if (layer == null || layer.graph == null || layer.graph.animation == null)
			{
				return null;
			}
			return layer.graph.animation[name];
		}

		public override string ToString()
		{
			return "State: " + name + (loop ? " (loop)" : string.Empty);
		}
	}

	/// <summary>
	/// Blends from the source state to the destination over duration seconds. With WaitTillEnd the
	/// source first plays to its end.
	/// </summary>
	public class CrossfadeTransition : Transition
	{
		private float duration;

		private float elapsed;

		/// <summary>destination null: any state may be reached.</summary>
		public CrossfadeTransition(State source, State destination, float duration)
		{
			this.source = source;
			this.start_destination = destination;
			this.duration = duration;
		}

		public override void Start(State dest)
		{
			base.Start(dest);
			elapsed = 0f;
		}

		public override void UpdateGraph(float remaining_weight)
		{
			if (WaitTillEnd && !source.IsLooping && source.NormalizedTime() < 1f)
			{
				source.UpdateGraph(remaining_weight);
				return;
			}
			elapsed += Time.deltaTime;
			float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			source.UpdateGraph(remaining_weight * (1f - t));
			destination.UpdateGraph(remaining_weight * t);
			if (t >= 1f)
			{
				finished = true;
			}
		}
	}

	/// <summary>Helpers for easing control weights from frame to frame.</summary>
	public static class Util
	{
		/// <summary>Moves value towards 1, reaching it from 0 in time seconds.</summary>
		public static float CrossFadeUp(float value, float time)
		{
			return Mathf.MoveTowards(value, 1f, time > 0f ? Time.deltaTime / time : 1f);
		}

		/// <summary>Moves value towards 0, reaching it from 1 in time seconds.</summary>
		public static float CrossFadeDown(float value, float time)
		{
			return Mathf.MoveTowards(value, 0f, time > 0f ? Time.deltaTime / time : 1f);
		}
	}
}
