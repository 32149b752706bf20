/*
 * Defines the core of a layered animation graph. A Transition moves a Layer between States,
 * subject to guard checks. A Layer tracks its current state, running transition and desired state.
 * ClipRootMotionInfo and RootMotionSetup supply root-motion data, and TreeNode is the base for
 * blend nodes. Each frame Layer.UpdateGraph first commits a finished transition, then updates
 * either that transition or the current state. When the current state does not loop, the layer
 * asks to return to the state it came from.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

namespace Lanvinia
{
	/// <summary>
	/// A null start_destination means the transition accepts any destination; ToString shows it as
	/// "*".
	/// </summary>
	public abstract class Transition{
		protected State destination = null;
		protected bool finished = true;
		protected string[] guards = null;
		protected State source = null;
		private State _start_destination = null;

		public bool WaitTillEnd = false;

		protected State start_destination{
			get{
				return this._start_destination;
			}
			set{
				this._start_destination = value;
			}
		}
		public State Destination{
			get{
				return this.destination;
			}
		}
		protected Transition () {
		}
		/// <summary>
		/// Non-looping destinations are reset to time 0 so a one-shot plays from its start, while
		/// looping ones keep their phase.
		/// </summary>
		public virtual void Start(State dest)
		{
			this.finished = false;
			this.destination = dest;
			if (!destination.IsLooping)
				dest.ResetTime(0.0f);
		}
		public virtual void Finish()
		{
		}
		/// <summary>
		/// Each guard must be approved by the graph's TransitionHandler when one is set (guards are
		/// skipped without a handler), and then the destination must match start_destination unless
		/// that is null.
		/// </summary>
		public virtual bool CanBeMade(State dest)
		{
			if (guards != null) {
				foreach (string g in guards) {
					if (source.layer.graph.TransitionHandler != null && !source.layer.graph.TransitionHandler.CanTransitionTo(g, source.name, dest.name)){
						return false;
					}
				}
			}
			

			if (start_destination == null)
				return true;
			return dest == start_destination;
		}
		public bool IsDone()
		{
			return this.finished;
		}
		public override string ToString()
		{
			
			return string.Format("[Transition: Source={0} Destination={1} Type={2}]",this.source.name,(this.start_destination != null) ? this.start_destination.name : "*",this.GetType().ToString());
		}
		public abstract void UpdateGraph(float remaining_weight);
	}

	public class Layer{
		public string name = null;
		public State[] states = null;
		public AnimationGraph graph = null;
		public int priority = 0;

		private State _current_state = null;
		private Transition _current_transition = null;
		private State _desired_state = null;

		public Layer ()
		{
		}

		/// <summary>
		/// The default is a CrossfadeTransition from source with no fixed destination, so it
		/// accepts any target.
		/// </summary>
		public Transition CreateDefaultTransition(State source)
		{
			Transition t = new CrossfadeTransition(source, null, 0.1f);
			return t;
		}

		/// <summary>
		/// states must hold at least one entry; the first one becomes both current and desired.
		/// </summary>
		public void Init()
		{
			this._current_state = this.states[0];
			this._desired_state = this._current_state;
		}
		public State GetCurrentState()
		{
			return this._current_state;
		}
		
		public State GetCurrentDestinationState()
		{
			if (this._current_transition != null) {
				return this._current_transition.Destination;
			}
			return null;
		}
		
		/// <summary>
		/// The desired state is stored even while a transition runs, though false is returned then.
		/// Otherwise it returns true if the state is already current or a transition was started,
		/// and false for an unknown name or when the current state offers no transition to it.
		/// </summary>
		public bool ChangeState(string name)
		{
			State s = this.GetStateByName(name);
			if (s != null) {
				this._desired_state = s;
			}
			if (_current_transition != null)
				return false;
			if (s == null) {
				Debug.LogError("Could not find the state: " + name);
				return false;
			}
			if (s != this._current_state) {
				Transition t = this._current_state.GetTransitionTo(s);
				if (t != null) {
					this._current_transition = t;
					this._current_transition.Start(s);
					return true;
				} else {
					return false;
				}
			} else {
				return true;
			}
		}
		public override string ToString()
		{
			string s = "Layer: " + name+"\n";
			s = s + "States: \n";
			foreach( State st in this.states)
			{
				s = s + st.ToString()+"\n";
			}
			return s;
		}

		public void UpdateGraph(float remaining_weight)
		{
			// The desired state is set to the state being left. Example: a looping Idle crosses to
			// a non-looping Jump. When the crossfade ends, current becomes Jump and desired
			// becomes Idle. The update below then calls ChangeState("Idle"), which starts the way
			// back. That call repeats on each update until a transition is found.
			if (this._current_transition != null && this._current_transition.IsDone()){
				_desired_state = _current_state;
				this._current_state = this._current_transition.Destination;
				this._current_transition = null;
			}
			if (this._current_transition != null) {

				this._current_transition.UpdateGraph(remaining_weight);
			} else {
				
				this._current_state.UpdateGraph(remaining_weight);
				if (!this._current_state.IsLooping) {
					this.ChangeState(this._desired_state.name);
					
				}
			}
		}
		public State GetStateByName(string name)
		{
			foreach (State st in this.states) {
				// Matching ignores case under the current culture, and the first match wins.
				if (st.name.Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
					return st;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Turns root poses sampled each frame into per-frame deltas; setting any start or end value
	/// recomputes the matching total as end minus start.
	/// </summary>
	public class ClipRootMotionInfo
	{
		public Vector3 PreviousPosition = Vector3.zero;
		public Vector3 PreviousRotation = Vector3.zero;
		public float CurrentNormalizedWeight = 0.0f;
		public Vector3 DeltaPosition = Vector3.zero;
		public Vector3 DeltaRotation = Vector3.zero;
		public float PreviousTime = float.NegativeInfinity;
		
		private Vector3 _StartRotation = Vector3.zero;
		private Vector3 _EndRotation = Vector3.zero;
		private Vector3 _TotalRotation = Vector3.zero;
		
		private Vector3 _StartPosition = Vector3.zero;
		private Vector3 _EndPosition = Vector3.zero;
		private Vector3 _TotalPosition = Vector3.zero;
		
		public Vector3 StartRotation {
			get {
				return this._StartRotation;
			}
			set {
				this._StartRotation = value;
				this._TotalRotation = this._EndRotation - this._StartRotation;
			}
		}
		public Vector3 EndRotation {
			get {
				return this._EndRotation;
			}
			set {
				this._EndRotation = value;
				this._TotalRotation = this._EndRotation - this._StartRotation;
			}
		}
		public Vector3 TotalRotation {
			get {
				return this._TotalRotation;
			}
		}		
		public Vector3 StartPosition {
			get {
				return this._StartPosition;
			}
			set {
				this._StartPosition = value;
				this._TotalPosition = this._EndPosition - this._StartPosition;
			}
		}
		public Vector3 EndPosition {
			get {
				return this._EndPosition;
			}
			set {
				this._EndPosition = value;
				this._TotalPosition = this._EndPosition - this._StartPosition;
			}
		}
		public Vector3 TotalPosition {
			get {
				return this._TotalPosition;
			}
		}
		public RootMotionExtractionType ExtractionType;
		public RootMotionRotExtractionType RotExtractionType = RootMotionRotExtractionType.Y;
		
		public void ComputeRootMotion(Vector3 CurrentPosition, Vector3 CurrentRotation, float CurrentTime, WrapMode mode)
		{			
			// The whole part of the time counts loops, so a smaller fractional part than last time
			// means a looping clip wrapped. Example: previous 0.9, current 1.1 gives 0.9 > 0.1,
			// and the delta is (End − Previous) + (Current − Start).
			if (mode == WrapMode.Loop && this.PreviousTime - (int)this.PreviousTime > CurrentTime - (int)CurrentTime) {
				DeltaPosition = this.EndPosition - this.PreviousPosition + (CurrentPosition - this.StartPosition);
				DeltaRotation = this.EndRotation - this.PreviousRotation + (CurrentRotation - this.StartRotation);
			} else {
				DeltaPosition = CurrentPosition - this.PreviousPosition;
				DeltaRotation = CurrentRotation - this.PreviousRotation;
			}
			
			this.PreviousTime = CurrentTime;
			this.PreviousPosition = CurrentPosition;
			this.PreviousRotation = CurrentRotation;
		}
	}

	public class RootMotionSetup{
		public Transform root;
		public Transform pelvis;
		public GameObject game_obj;

		/// <summary>
		/// Fields are assigned first, then an exception is thrown if pelvis, root or the game
		/// object is null, checked in that order.
		/// </summary>
		public RootMotionSetup (Transform r, Transform p, GameObject go)
		{
			this.root = r;
			this.pelvis = p;
			this.game_obj = go;

			if (pelvis == null)
				throw new Exception("Pelvis not specified!!! ");
			if (root == null)
				throw new Exception("Root not specified!!! ");
			if (go == null)
				throw new Exception("Target Game Object not specified!!! ");
		}

		/// <summary>
		/// Uses the pelvis position and Euler angles relative to its parent, not world space.
		/// </summary>
		public Vector3 GetPelvisPosition()
		{
			Vector3 p = this.pelvis.localPosition ;
			return p;
		}
		
		public Vector3 GetPelvisRotation()
		{
			Vector3 p = this.pelvis.localEulerAngles;
			return p;
		}
	}

	/// <summary>
	/// This is the base TreeNode class.
	/// </summary>
	public abstract class TreeNode
	{
		protected string[] controls = null;
		public AnimationGraph graph = null;
		protected TreeNode[] children;
		public State state = null;

		public TreeNode[] Children{
			get{
				return this.children;
			}
		}

		public override string ToString()
		{
			
			return "Node: "+this.GetType().ToString()+" Controls: "+((this.controls != null)?string.Join(",", this.controls):"None");
		}

		public string Control(int i)
		{
			return this.controls[i];
		}
		/// <summary>
		/// Reads the graph control parameter named by controls[i] and clamps it to 0..1, so 1.4
		/// becomes 1 and −0.2 becomes 0.
		/// </summary>
		public float ControlValue(int i)
		{
			return Mathf.Clamp01(graph.ControlParams[this.controls[i]]);
		}
		public string[] Controls
		{
			get{
				return this.controls;
			}
		}

		public abstract void UpdateGraph( float remaining_weight);

		public abstract void ResetTime(float time);

		public abstract float NormalizedTime();

		public abstract void SetWrapMode(LanviniaWrapMode s);
	}

}
