/*
 * Drives a character from touch, mouse and keyboard input through an AnimationStateMachine and
 * moves it by the machine's root motion. Update reads a virtual joystick centred where the press
 * began. It turns the drag into a heading relative to the camera object and a speed from 1 to 10,
 * and chooses the jump, move or idle state, while A and D turn the character. LateUpdate applies
 * root motion through the CharacterController, adding gravity except during a jump. Setting
 * MountedToRope also switches the follow camera's yaw offset and place.
 */
using UnityEngine;


public class playerControlScript : MonoBehaviour, Lanvinia.TransitionHandler {
	
	private Vector3 lMouseDownPos;
	private Vector3 crntMouseMovePos;
	private Vector3 lMouseMovePos;
	private Vector3 lMousePosDelta;

	private float lPlayerSpeed;
	private float lPlayerOrientation;
	private bool mMoveMode;
	private bool mMouseDown = false;
	private bool mJumping = false;
	private float mlastDownTime;
	/// <summary>
	/// Holds margins from the right and bottom edges until Start turns them into a screen position.
	/// </summary>
	private Rect mJumpBtnRect = new Rect(20, 50, 130, 50);
	
	public Rect joyRect;
	public Rect baseRect;
	public Texture joyTexture;
	public GameObject inputCamera;
	
	private int turnDirection;
	private AnimationStateMachine asm;
	private AnimationStateMachine.RootMotionResult result;
	private GameObject mRope;
	public float turnDegrees  = 90f;

	public Vector3 jumpForce = Vector3.zero;
	
	
	/// <summary>
	/// Allows every transition the state machine asks this handler about.
	/// </summary>
	public bool CanTransitionTo(string guard, string source, string destination)
	{
		return true;		
	}
	
	public string[] KeyControls()
	{
		return null;
	}

	AnimationStateMachine GetASM()
	{
		return (AnimationStateMachine) GetComponent(typeof(AnimationStateMachine));
	}
	
	public GameObject MountedToRope
	{
		get {return mRope;}
		// changeView runs before mRope is replaced, so it still sees the rope being left and can
		// take that rope's momentum into jumpForce.
		set {
			changeView(value);
			mRope = value;
		}
	}
	
	void changeView(GameObject rope)
	{
		BackFollowCamera camlink = ((BackFollowCamera)(inputCamera.transform.GetComponent("BackFollowCamera")));
		if(camlink==null) return;

		// Momentum of the rope being left, divided by 10: velocity (5,0,0) with mass 2 gives
		// (1,0,0), which LateUpdate then applies and decays.
		if (mRope != null)
			jumpForce = mRope.transform.rigidbody.velocity * mRope.transform.rigidbody.mass/10f;

		if (rope == null) {
			camlink.angOffset.y = 0;
			camlink.cameraPlace = 0;
		} else {
			camlink.angOffset.y = 90;
			camlink.cameraPlace = 2;
		}
	}
	

	private CharacterController controller; 
	
	void Start()
	{
		GetASM().SetTransitionHandler(this);
		controller = GetComponent<CharacterController>();
		asm = GetASM();

		lMouseDownPos = crntMouseMovePos = lMouseMovePos = Input.mousePosition;
		lMousePosDelta = new Vector3(0,0);
		// On an 800x600 screen the rect moves to x 650, y 500, measured from the top-left as GUI
		// rects are.
		mJumpBtnRect.x = Screen.width - mJumpBtnRect.x - mJumpBtnRect.width;
		mJumpBtnRect.y = Screen.height - mJumpBtnRect.y - mJumpBtnRect.height;
		
		 
		BackFollowCamera camlink = ((BackFollowCamera)(inputCamera.transform.GetComponent("BackFollowCamera")));
		mCameraViewObject = camlink.cameraObject;
	}
	
	private GameObject mCameraViewObject;
	
	private bool gravity = true;
		
	void OnGUI () {
		if (mMouseDown) {
			GUI.DrawTextureWithTexCoords(new Rect(lMouseDownPos.x-30, Screen.height-lMouseDownPos.y-30, 60,60), joyTexture, baseRect);
			GUI.DrawTextureWithTexCoords(new Rect(crntMouseMovePos.x-30, Screen.height-crntMouseMovePos.y-30, 60,60), joyTexture, joyRect);
		}
	}
	
	/// <summary>
	/// Input positions have their origin at the bottom-left while GUI rects use the top-left, so y
	/// is flipped before the test.
	/// </summary>
	bool pntInRect(Rect rect, Vector2 point){
		point.y = Screen.height - point.y;
		return rect.Contains(point);
	}
	
	void Update () {
	
		mJumping = false;
		int downedTouchCount = 0;
		bool t = true;
		// Counts touches still down; one on the jump button sets mJumping, and the first other
		// touch becomes the joystick position.
		foreach(Touch touch in Input.touches) {
			if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) {
				downedTouchCount++;
				if (pntInRect(mJumpBtnRect, touch.position)){
					mJumping = true;
				} else if (t) {
					t = false;
					crntMouseMovePos = touch.position;					
				}
			}
		}
		// The mouse is read only when no touch already supplied a position and fewer than two
		// touches are down.
		if (Input.GetMouseButton(0) && !mJumping && downedTouchCount < 2) {
			if (t) {
				crntMouseMovePos = Input.mousePosition;
				if (pntInRect(mJumpBtnRect, crntMouseMovePos)) {
					mJumping = true;
				}
			}
		}
		
		
		mJumping = false;
		
		
		if (Input.GetMouseButton(0 ))
		{
			// A new press anchors the joystick base at the current position and restarts speed at
			// 0.
			if (!mMouseDown) {
				lMouseMovePos = lMouseDownPos = crntMouseMovePos;
				lPlayerSpeed = 0;
			}
			mMouseDown = true;	

		
			Vector3 lMouseDelta = crntMouseMovePos - lMouseDownPos;
			// Sensitivity is one fortieth of the screen diagonal: on 800x600 that is 25 pixels, so
			// a 100-pixel drag gives speed 4.
			float lMaxSensMagnitude = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / 40;
			// Both axes must be non-zero, so a drag exactly along one axis leaves speed and
			// heading unchanged.
			if (lMouseDelta.x != 0 && lMouseDelta.y != 0) {
				lMousePosDelta = new Vector3(lMouseDelta.x, lMouseDelta.y,0);
				
				if (!mMoveMode) {
					lPlayerSpeed = Mathf.Max(1,Mathf.Min(10, lMousePosDelta.magnitude / lMaxSensMagnitude));
					lPlayerOrientation = Mathf.Atan2(-lMouseDelta.y , lMouseDelta.x) ;
				}
				else {
					lPlayerSpeed = Mathf.Max(lPlayerSpeed, Mathf.Min(10, lMousePosDelta.magnitude / lMaxSensMagnitude));
				}
			}

			
			if (mMoveMode) {
				Vector3 lMousePosBeginEndDelta = crntMouseMovePos - lMouseMovePos;
				if (lMousePosBeginEndDelta.magnitude > (10 *(lPlayerSpeed+1))) {
					
					lPlayerOrientation = Mathf.Atan2(-lMousePosBeginEndDelta.y , lMousePosBeginEndDelta.x) ;
					lMouseMovePos = crntMouseMovePos;
				}
			}
			
		}
		else if (mMouseDown) {
			mlastDownTime = Time.time;
			mMouseDown = false;
		}
		// Jump takes priority and first detaches from any rope; W with Shift fades ctrl_move up, W
		// alone fades it down.
		if (Input.GetKey(key: KeyCode. Space) || mJumping){
			MountedToRope = null;
			asm.ChangeState("jump");
			asm.Graph.ControlParams["jump_speed"] = 2.0f;
		} else if (Input.GetKey(key: KeyCode.W)) {
			if (Input.GetKey(key: KeyCode.LeftShift) || Input.GetKey(key: KeyCode.RightShift)) {
				asm.ControlWeights[ "ctrl_move" ] = Lanvinia.Util.CrossFadeUp(asm.ControlWeights[ "ctrl_move" ], 0.3f);
			} else {
				asm.ControlWeights[ "ctrl_move" ] = Lanvinia.Util.CrossFadeDown(asm.ControlWeights[ "ctrl_move" ], 0.3f);
			}
			asm.ChangeState("move");		
		} else if (mMouseDown == false) {
			asm.ChangeState("idle");
		}
		if (Input.GetKey(key:KeyCode.A)) {
			turnDirection = -1;
		} else if (Input.GetKey(key:KeyCode.D)) {
			turnDirection = 1;
		}else {
			turnDirection = 0;
		}
		
		if (turnDirection != 0 )
		{
			Vector3 p = transform.forward;
			p.y = 0;
			p = p.normalized;
			Vector3 axis = new Vector3(p.z,0,-p.x);
			
			// Rotates the flattened forward vector toward its right-hand perpendicular at up to
			// turnDegrees per second, so D turns right and A turns left.
			transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(p, axis*turnDirection , turnDegrees*Mathf.Deg2Rad*Time.deltaTime, 1000.0F));

		}
		
		
		if (mMouseDown && MountedToRope == null)
		{
			Vector3 axis = transform.up;
			// Dragging upward gives an angle of -90 plus 90, which is the camera's facing;
			// dragging nearly right gives 90, a right turn.
			transform.rotation =  Quaternion.AngleAxis(lPlayerOrientation * Mathf.Rad2Deg + 90f, axis) * mCameraViewObject.transform.rotation ;
			if (!mJumping) {
				float lSpeed = 1.0f;
				// Speeds below 2 are used as they are; higher ones lose 1. The result is halved
				// and clamped to 0.5..1.5, so speed 4 gives move_speed 1.5 and speed 1 gives 0.5.
				if (lPlayerSpeed < 2) {
					asm.ControlWeights[ "ctrl_move" ] = Lanvinia.Util.CrossFadeUp(asm.ControlWeights[ "ctrl_move" ], 0.3f);
					lSpeed = lPlayerSpeed;
				}
				else {
					asm.ControlWeights[ "ctrl_move" ] = Lanvinia.Util.CrossFadeDown(asm.ControlWeights[ "ctrl_move" ], 0.3f);
					lSpeed = lPlayerSpeed - 1;
				}
				lSpeed = Mathf.Max(0.5f,Mathf.Min(1.5f, lSpeed*0.5f));
				asm.ChangeState("move");
				asm.Graph.ControlParams[ "move_speed" ] = lSpeed;
			}
		}
		
	}
	
	void LateUpdate() {
		if (controller != null)
		{
		
		result = asm.GetRootMotion();
		if (result != null)
		{
			// Gravity is off while either the current state or the state being entered is jump.
			if (asm.GetCurrentDestinationState()!="jump"&asm.GetCurrentState()!="jump") gravity = true; else gravity = false;
			// Outside a jump the move is 9.8 times deltaTime downward minus jumpForce; during one
			// it is jumpForce alone, both plus root motion. jumpForce shrinks 10 percent per
			// frame, so (1,0,0) is about (0.35,0,0) after ten frames.
			Vector3 slideF = Vector3.up * -9.8f * Time.deltaTime - jumpForce;
			jumpForce *= 0.9f;
			controller.Move( (!gravity ? Vector3.zero + jumpForce : slideF) +  result.GlobalTranslation);
		}
				
		}
	}
}   
