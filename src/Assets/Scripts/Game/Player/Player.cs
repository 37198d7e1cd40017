/*
 * Drives the player's car along the track. An invisible point on this object moves along a line of
 * the current section, and in the following state an instantiated car eases toward that point each
 * frame. Button events from Game call Turn and OnBrakeButton. Car trigger hits go to OnTrigEnter,
 * which changes gas, gear, coins and state. When the mover reaches the end of a line, the next
 * section is taken with the leftover distance. Update burns gas by distance, slows the car when
 * the tank is empty, derives per-frame velocity and cools the brakes, raising events along the
 * way.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour {
	
	/// <summary>
	/// Scales Time.deltaTime in FollowThePlayer's Slerp, so at 60 fps the car closes about 1/6 of
	/// its remaining rotation gap each frame.
	/// </summary>
	const float kLagRotation = 10.0f;
	/// <summary>
	/// Turn switches lanes only when the target line's closest point lies nearer than this to the
	/// player point.
	/// </summary>
	const float kLaneChangeMinDis = 1.5f;
	/// <summary>
	/// Distance the car must cover while drifting to earn one drift point. DriftPoints sums the
	/// per-frame distance in mVelMag to reach it.
	/// </summary>
	const float kDriftPointDis = 2.5f;
	
	/// <summary>
	/// After Awake, only SetState changes mState. Once kGameOver is reached, SetState refuses every
	/// later change.
	/// </summary>
	public enum State {
		kFollowing,
		kFree,
		kGameOver,
		kEmpty
	}
	
	public enum DriftState {
		kNone,
		kStarting,
		kLeft,
		kRight
	}
	
	public bool isAlive {
		get { return mIsAlive; }
	}
	
	public delegate void OnAction();
	public delegate void OnInt(int inInt);
	public delegate void OnFloat(float inFloat);
	public delegate void OnSectionChanged(Section inSection);
	public delegate void OnString(string inString);
	public delegate void OnVelocity(Vector3 inVel);
	public delegate void OnTriggerInfo(TriggerInfo.Type inTriggerInfoType);
	public delegate void OnDrift(DriftState inDriftState);
	
	public event OnAction HandleDriftCanceled;
	public event OnAction HandleFollow;
	public event OnAction HandleFree;
	public event OnAction HandleOutOfGas;
	public event OnAction HandleSpinStart;
	public event OnAction HandleSpinStop;
	public event OnAction HandleTurnLeft;
	public event OnAction HandleTurnRight;
	public event OnAction HandleBrakeCooled;
	public event OnAction HandleBrakeOverheat;
	public event OnDrift HandleDriftStateChanged;
	public event OnFloat HandleBrakeTemp;
	public event OnInt HandleDriftPoint;
	public event OnString HandleSectionExit;
	public event OnSectionChanged HandleSectionChanged;
	public event OnTriggerInfo HandleTriggerHit;
	public event OnInt HandleGearChange;
	public event OnVelocity HandleDeath;
	
	public bool isOverheated {
		get { return mIsBreakOverheated; }
	}
	
	public float gas {
		get { return mGas; }
	}
	
	public float breakTemp {
		get { return mBreakTemp; }
	}
	
	public float speed {
		// The row is the speed rating and the column is the gear. OnTrigEnter keeps the gear
		// within 0 to 9, and Config.sCarSpeedRating must be 0, 1 or 2 to match the three rows.
		get { return sSpeeds[Config.sCarSpeedRating, mGear]; }
	}
	
	public int gear {
		get { return mGear; }
	}
	
	public int coins {
		get { return mCoins; }
	}
	
	public int timeBrakeCount {
		get { return mTimeBrakeCount; }
	}
	
	public Quaternion carRot {
		get { return mCarTransform.rotation; }
	}
	
	public Vector3 pos {
		get { return mTransform.position; }
	}
	
	public Vector3 carPos {
		get { return mCarTransform.position; }
	}
	
	public Vector3 vel {
		get { return mVel; }
	}
	
	/// <summary>
	/// True for 0.125 s after a lane switch. During that time Update keeps the previous speed and
	/// takes only the direction from the position change.
	/// </summary>
	bool mIsTurning;
	bool mIsTurningAllowed;
	bool mIsSpinning;
	bool mIsBreaking;
	bool mIsBreakOverheated;
	bool mIsAlive = true;
	bool mIsBurningGas = true;
	
	DriftState mDriftState = DriftState.kNone;
	
	/// <summary>
	/// Temperature lost per second, equal to 1/1.75 ≈ 0.571, so a temperature of 1.0 cools to 0 in
	/// 1.75 s.
	/// </summary>
	float mBreakCoolRate;
	/// <summary>
	/// Awake sets this to 100, and pickups clamp it to the range 0 to 100.
	/// </summary>
	float mGas = 0;
	float mSpinDis = 0;
	float mBreakTemp;
	float mVelMag;
	
	GameObject mCar;
	
	int mGear = 0;
	int mCoins = 0;
	int mTimeBrakeCount;
	
	NoLinePoint mLinePoint;
	NoLinePointMover mLinePointMover;
	NoTimeScaler mTimeScalar;
	Rigidbody mRigidBody;
	
	State mState;
	
	Section mSection;
	
	Transform mTransform;
	Transform mCarTransform;
	Transform mLockedTransform;
	
	Vector3 mLastPos;
	Vector3 mVel;
	
	/// <summary>
	/// Gas burned per world unit the car travels, so a full tank of 100 lasts 400 units.
	/// </summary>
	public static float sGasBurnRate = 0.25f;
	public static float sGasPickupAmount = 50;
	public static float sBrakeTime = 1.0f;
	public static float sBrakeTimeScaleStart = 0.25f;
	public static float sBrakeHeatRate = 1.0f;
	public static float sBrakeCoolTime = 1.75f;
	public static float sDeathTimeScaleStart = 0.25f;
	public static float sDeathTime = 1.0f;
	public static float sSpinDistance = 10.0f;
	
	public static readonly float[] sTurnSensitivity = new float[] {
		0.250f,
		0.250f,
		0.250f,
		0.200f,
		0.200f,
		0.200f,
		0.150f,
		0.150f,
		0.150f,
		0.100f
	};
	
	/// <summary>
	/// Line-mover speed indexed by [speed rating, gear]: three ratings by ten gears, matching the
	/// ten entries of each per-gear table.
	/// </summary>
	public static readonly float[,] sSpeeds = new float[,] {
		// Beginner
		{
		  7.00f,
		  8.00f,
		  9.00f,
		  10.00f,
		  11.00f,
		  12.00f,
		  13.00f,
		  13.25f,
		  13.75f,
		  14.00f,
		}, 
		// Intermediate
		{
		  9.00f,
		  9.80f,
		  10.60f,
		  11.40f,
		  12.20f,
		  13.00f,
		  13.00f,
		  13.25f,
		  13.75f,
		  14.00f,
		},
		// Expert
		{
		  11.0f,
		  11.50f,
		  12f,
		  12.50f,
		  13f,
		  13,
		  13,
		  13.25f,
		  13.75f,
		  14.00f,
		}
	};
	
	/// <summary>
	/// Per-gear follow factor. FollowThePlayer moves the car sLag*deltaTime of the gap each frame,
	/// so gear 0 at 60 fps covers 10/60, about 17 percent of the gap.
	/// </summary>
	public static readonly float[] sLag = new float[] {
		10.0f,
		11.0f,
		12.0f,
		13.0f,
		14.0f,
		15.0f,
		16.0f,
		17.0f,
		18.0f,
		19.0f
	};
	
	/// <summary>
	/// Speed lost per second by the mover once the tank is empty. For example, a beginner car in
	/// gear 0 falls from 7 to 0 in 1.75 s.
	/// </summary>
	public static readonly float[] sDecelRate = new float[] {
		4.0f,
		4.5f,
		5.0f,
		5.5f,
		6.0f,
		6.5f,
		7.0f,
		7.5f,
		8.0f,
		8.5f
	};
	
	/// <summary>
	/// Start and end engine pitch of PitchEngineUp's one-second Hermite ramp, indexed by gear.
	/// </summary>
	public static readonly float[] sPitchStart = new float[] {
		1.0f,
		2.1f,
		2.2f,
		2.3f,
		2.4f,
		2.5f,
		2.6f,
		2.7f,
		2.8f,
		2.9f
	};
	
	public static readonly float[] sPitchEnd = new float[] {
		2.1f,
		2.2f,
		2.3f,
		2.4f,
		2.5f,
		2.6f,
		2.7f,
		2.8f,
		2.9f,
		3.0f
	};

	#region Private Methods

	/// <summary>
	/// The player object carries the line point, its mover and the time scaler, while the car is a
	/// separate object. Game.sInstance and its track must already exist, and the car prefab must
	/// carry a Rigidbody and a NoCollisionEvent.
	/// </summary>
	void Awake() {
		
		mGas = 100;
		mCar = Instantiate(Resources.Load("Cars/" + Config.sCarPrefabName)) as GameObject;
		mCar.transform.position = transform.position;
		
		mLinePoint = gameObject.AddComponent<NoLinePoint>();
		mLinePoint.mIsOrientToLine = true;
		mLinePoint.mIsOrientSmoothed = true;
		
		mLinePointMover = gameObject.AddComponent<NoLinePointMover>();
		mLinePointMover.mLinePoint = mLinePoint;
		// Held at kStop until OnRaceStart switches it to kHold and gives it a speed.
		mLinePointMover.mRepeat = NoLinePointMover.Repeat.kStop;
		
		mTransform = transform;
		mRigidBody = mCar.GetComponent<Rigidbody>();
		
		mCarTransform = mCar.transform;
		mState = State.kFollowing;
		
		mTimeScalar = gameObject.AddComponent<NoTimeScaler>();
		
		mBreakCoolRate = 1.0f/sBrakeCoolTime;
		
		Game.sInstance.track.HandleTrackReady += OnTrackReady;
		Game.sInstance.HandleRaceStart += OnRaceStart;
		Game.sInstance.HandleBrake += OnBrakeButton;
		Game.sInstance.HandleTurnLeft += OnButtonLeft;
		Game.sInstance.HandleTurnRight += OnButtonRight;
		
		mCarTransform.GetComponent<NoCollisionEvent>().HandleTriggerEnter += OnTrigEnter;
		
		mLinePointMover.HandleEndOfLineWithOverage += OnLineMoverAtEnd;
		
		if(Application.isEditor) {
			StartCoroutine(DebugInput());
		}
	}
	
	void OnButtonLeft() {
		Turn(false);
	}
	
	void OnButtonRight() {
		Turn(true);
	}
	
	/// <summary>
	/// Blocks further brake presses for sBrakeTime seconds.
	/// </summary>
	IEnumerator BrakeReset() {
		mIsBreaking = true;
		yield return new WaitForSeconds(sBrakeTime);
		mIsBreaking = false;
	}
	
	IEnumerator DebugInput() {
		while(Application.isPlaying) {
			if(Input.GetKeyUp(KeyCode.T)) {
				// The exact comparison holds because the same literal is assigned below.
				if(Time.timeScale == 0.00125f) {
					Time.timeScale = 1.0f;
				} else {
					Time.timeScale = 0.00125f;
				}
			} else if(Input.GetKeyUp(KeyCode.G)) {
				mGas = 0;
			} else if(Input.GetKeyDown(KeyCode.LeftArrow)) {
				Turn(false);
			} else if(Input.GetKeyDown(KeyCode.RightArrow)) {
				Turn(true);
			} else if(Input.GetKeyUp(KeyCode.Space) && mState != Player.State.kGameOver) {
				OnBrakeButton();
			}
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Each frame adds the distance moved, and each time the total reaches 2.5 units it raises
	/// HandleDriftPoint and adds (gear+1)*100 points. For example, in gear 2, 6 units yields two
	/// awards of 300, with 1 unit carried. At most one award is made per frame. The loop ends when
	/// mDriftState returns to kNone.
	/// </summary>
	IEnumerator DriftPoints() {
		float dis = 0;
		while(mDriftState != DriftState.kNone) {
			yield return null;
			dis += mVelMag;
			if(dis >= kDriftPointDis) {
				dis -= kDriftPointDis;
				if(HandleDriftPoint != null) HandleDriftPoint(mGear);
				Game.sInstance.AddPoints((mGear + 1) * 100);
			}
		}
	}
	
	/// <summary>
	/// Moves the car a fraction sLag[gear]*deltaTime of the gap toward the line point and slerps
	/// its rotation toward the point's rotation.
	/// </summary>
	void FollowThePlayer() {
		Vector3 plyPos = mTransform.position;
		Vector3 carPos = mCarTransform.position;
		Vector3 lagPos = carPos + (plyPos - carPos) * sLag[mGear] * Time.deltaTime;
		
		// Height is copied rather than eased, so the car never lags vertically.
		lagPos.y = plyPos.y;
		
		mCarTransform.rotation = Quaternion.Slerp(mCarTransform.rotation, mTransform.rotation, kLagRotation * Time.deltaTime);
		mCarTransform.position = lagPos;
	}
	
	/// <summary>
	/// Snaps the line point to whichever line of the current section passes closest to the car,
	/// then advances it by that line's overage.
	/// </summary>
	void MoveLinePointToCar() {
		int index = 0;
		
		float distance = 9999999;
		float closestDistance = 9999999;
		
		float[] overage = new float[mSection.mLines.Length];
		NoLine[] lines = mSection.mLines;
		Vector3[] pnts = new Vector3[lines.Length];
		
		for(int i = 0; i < lines.Length; i++) {
			pnts[i] = NoLine.GetClosestPoint(lines[i], mCarTransform.position, out overage[i]);
		}
		
		for(int i = 0; i < lines.Length; i++) {
			distance = (mCarTransform.position - pnts[i]).sqrMagnitude;
			if(distance < closestDistance) {
				closestDistance = distance;
				index = i;
			}
		}
		
		mLinePoint.line = lines[index];
		mLinePointMover.mRepeat = NoLinePointMover.Repeat.kHold;
		mLinePoint.TranslateAlongLine(overage[index]);
	}
	
	/// <summary>
	/// Each press adds sBrakeHeatRate to the temperature, so with the default of 1.0 a single press
	/// overheats. The brake then stays locked until Update cools it back to 0, about 1.75 s. Each
	/// accepted press restarts the time scaler's ramp from 0.25 to 1 over sBrakeTime.
	/// </summary>
	void OnBrakeButton() {
		if(mIsBreaking || mIsBreakOverheated) {
			return;
		}
		
		mTimeBrakeCount++;
		mBreakTemp += sBrakeHeatRate;
		mTimeScalar.Stop();
		mTimeScalar.StartScaling(sBrakeTimeScaleStart, 1.0f, sBrakeTime);
		
		StartCoroutine(BrakeReset());
		if(mBreakTemp >= 1.0f) {
			mIsBreakOverheated = true;
			
			if(HandleBrakeOverheat != null) HandleBrakeOverheat();
		}
	}
	
	void OnDrawGizmos() {
		if(mSection == null) {
			return;
		}
		
		NoLine[] lines = mSection.mLines;
		for(int i = 0; i < lines.Length; i++) {
		Gizmos.DrawWireSphere(NoLine.GetClosestPoint(lines[i], mCarTransform.position), 0.15f);
		}
	}
	
	/// <summary>
	/// Restores the global time scale, which the T debug key can leave at 0.00125.
	/// </summary>
	void OnDestroy() {
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// The distance past the end of the line carries into the next section, so no movement is lost
	/// at the seam.
	/// </summary>
	void OnLineMoverAtEnd(float inOverage) {
		SetFollowSection(Game.sInstance.track.GetNextSection(mSection), inOverage);
	}
	
	/// <summary>
	/// Colliders without a TriggerInfo are ignored. Every other hit is reported through
	/// HandleTriggerHit before the type-specific handling.
	/// </summary>
	void OnTrigEnter(GameObject inGameObject, Collider inCollider) {
		
		TriggerInfo triggerInfo = inCollider.GetComponent<TriggerInfo>();
		
		if(triggerInfo == null) {
			return;
		}
		
		if(HandleTriggerHit != null) HandleTriggerHit(triggerInfo.mType);
		
		switch(triggerInfo.mType) {
		case TriggerInfo.Type.kDeath:
			Debug.Log("Player: Dead");
			
			mIsAlive = false;
			
			mTimeScalar.Stop();
			mTimeScalar.StartScaling(sDeathTimeScaleStart, 1.0f, sDeathTime);
			
			Game.sInstance.track.SetColliders(true);
			NoSoundManager.sInstance.Stop("Engine");
			
			if(HandleDeath != null) HandleDeath(mVel);
			
			SetState(State.kGameOver);
			
			break;
		// Gas and boost each add 50 gas, capped at 100, and raise the gear by one, up to 9. For
		// example, 70 gas becomes 100.
		case TriggerInfo.Type.kGas:
		case TriggerInfo.Type.kBoost:
			mGas += sGasPickupAmount;
			mGas = Mathf.Clamp(mGas, 0, 100);
		
			mGear++;
			mGear = Mathf.Clamp(mGear, 0, sSpeeds.GetLength(1) - 1);
		
			if(HandleGearChange != null) HandleGearChange(mGear);
			
			StartCoroutine(PitchEngineUp());
		
			if(mState == State.kEmpty && Config.sIsSound) NoSoundManager.sInstance.Play("Gas");
			
			// In kFree the car stays under physics. Otherwise SetState(kFollowing) applies the new
			// gear's speed, which also leaves the empty state.
			if(mState != State.kFree)
				SetState(State.kFollowing);
			break;
		case TriggerInfo.Type.kCoin:
			mCoins++;
			break;
		case TriggerInfo.Type.kLaunch:
			if(mState == State.kFollowing)
				SetState(State.kFree);
			break;
		// An empty tank here ends the game. Gas stops burning until a kGasOn trigger.
		case TriggerInfo.Type.kGasOff:
			if(mState == State.kEmpty)
				SetState(State.kGameOver);
			mIsBurningGas = false;
			break;
		case TriggerInfo.Type.kGasOn:
			mIsBurningGas = true;
			break;
		case TriggerInfo.Type.kTurnOff:
			mIsTurningAllowed = false;
			break;
		case TriggerInfo.Type.kTurnOn:
			if(!mIsSpinning) {
				mIsTurningAllowed = true;
			}
			break;
		// Ignored when the tank is empty. Otherwise lane changes stay blocked until Update counts
		// sSpinDistance of travel or a drift trigger ends the spin.
		case TriggerInfo.Type.kSpin:
			if(mState == Player.State.kEmpty) {
				break;
			}
			
			mSpinDis = 0;
			mIsSpinning = true;
			mIsTurningAllowed = false;
			
			if(HandleSpinStart != null) HandleSpinStart();
			break;
		case TriggerInfo.Type.kBank:
			Game.sInstance.AddCoins(mCoins);
			mCoins = 0;
			
			if(Config.sTrackType == Config.TrackType.kMap) {
				SetState(State.kGameOver);
			}
			break;
		// The drift direction comes from the section type. On a non-turn section the state is
		// kStarting, which SetFollowSection later turns into left, right or none. DriftPoints is
		// stopped and restarted by name so that only one counter runs.
		case TriggerInfo.Type.kDrift:
			if(mIsSpinning) {
				mIsSpinning = false;
				mIsTurningAllowed = true;
			}
			
			if(mSection.mType == Section.Type.kTurnLeft) {
				mDriftState = DriftState.kLeft;
			} else if(mSection.mType == Section.Type.kTurnRight) {
				mDriftState = DriftState.kRight;
			} else {
				mDriftState = DriftState.kStarting;
			}
			StopCoroutine("DriftPoints");
			StartCoroutine("DriftPoints");
			
			if(HandleDriftStateChanged != null) HandleDriftStateChanged(mDriftState);
			break;
		}
	}
	
	void OnRaceStart() {
		mIsTurningAllowed = true;
		mLinePointMover.mRepeat = NoLinePointMover.Repeat.kHold;
		mLinePointMover.mVel = sSpeeds[Config.sCarSpeedRating, mGear];
		StartCoroutine(PitchEngineUp());
	}
	
	void OnTrackReady() {
		SetFollowSection(Game.sInstance.track.GetStartSection(), 0);
		if(Config.sIsSound) {
			NoSoundManager.sInstance.Play("Engine");
		}
	}
	
	/// <summary>
	/// Ramps the engine pitch over one second. mGear is read every frame, so a gear change during
	/// the ramp jumps to the new gear's curve.
	/// </summary>
	IEnumerator PitchEngineUp() {
		float t = 0;
		float time = 1;
		
		while(t < time) {
			t += Time.deltaTime;
			NoSoundManager.sInstance.Pitch("Engine", Mathfx.Hermite(sPitchStart[mGear], sPitchEnd[mGear], t/time));
			yield return null;
		}
	}
	
	/// <summary>
	/// kGameOver is terminal: once it is reached, every later request returns at once.
	/// </summary>
	void SetState(State inState) {
		if(mState == State.kGameOver) {
			return;
		}
		
		if(mState == State.kGameOver && inState != State.kGameOver) {
			return;
		}
		
		switch(inState) {
		case State.kFollowing:
			mState = State.kFollowing;
			
			mLinePointMover.mVel = sSpeeds[Config.sCarSpeedRating, mGear];
			mRigidBody.isKinematic = true;
		
			if(HandleFollow != null) HandleFollow();
			break;
		case State.kFree:
			// mVel is per-frame displacement, so dividing by deltaTime gives units per second. For
			// example, 0.2 units in a 1/60 s frame becomes 12 units/s, applied as a velocity
			// change to the now non-kinematic body.
			Vector3 vel = mVel * (1f / Time.deltaTime);
			
			mRigidBody.isKinematic = false;
			mRigidBody.AddForce(vel, ForceMode.VelocityChange);
			
			mState = State.kFree;
			mLinePointMover.mVel = 0;
			
			Game.sInstance.track.SetColliders(true);
			
			if(HandleFree != null) HandleFree();
			break;
		case State.kGameOver:
			if(mState == State.kGameOver) {
				break;
			}
			mIsTurningAllowed = false;
			mState = State.kGameOver;
			mLinePointMover.mVel = 0;
			mDriftState = DriftState.kNone;
			
			Game.sInstance.FireGameOver();
			Debug.Log("Player: GameOver");
			break;
		case State.kEmpty:
			if(Config.sIsSound) NoSoundManager.sInstance.Stop("Engine");
			
			mState = State.kEmpty;
			mGas = 0;
			
			Debug.Log("Player: OutOfGas");
			break;
		}
	}
	
	/// <summary>
	/// Reports the old section's exit, then chooses the new section's line whose first point is
	/// nearest the player point, resets the line point onto it and moves it by the carried overage.
	/// A null section only raises the exit event. An active drift is retargeted to the section's
	/// turn direction, or cancelled on any other section.
	/// </summary>
	void SetFollowSection(Section inSection, float inOverage) {
		if(mSection != null && HandleSectionExit != null) HandleSectionExit(mSection.name);
		if(inSection == null) {
			
			return;
		}
		
		mSection = inSection;
		
		int index = 0;
		float closestDistance = 0;
		float distance = 0;
		
		NoLine[] lines = mSection.mLines;
		
		// A section with a single line keeps index 0.
		if(lines.Length > 1) {
			closestDistance = (lines[0].firstPoint - mTransform.position).sqrMagnitude;
			
			for(int i = 1; i < lines.Length; i++) {
				distance = (lines[i].firstPoint - mTransform.position).sqrMagnitude;
				
				if(distance < closestDistance) {
					closestDistance = distance;
					index = i;
				}
			}
		}
		
		mLinePointMover.mRepeat = NoLinePointMover.Repeat.kHold;
		mLinePoint.mLine = lines[index];
		mLinePoint.Reset();
		mLinePoint.TranslateAlongLine(inOverage);
		
		if(mDriftState != DriftState.kNone) {
			if(mSection.mType == Section.Type.kTurnLeft) {
				mDriftState = DriftState.kLeft;
			} else if(mSection.mType == Section.Type.kTurnRight) {
				mDriftState = DriftState.kRight;
			} else {
				mDriftState = DriftState.kNone;
			}
			
			if(HandleDriftStateChanged != null) HandleDriftStateChanged(mDriftState);
		}
		
		if(HandleSectionChanged != null) HandleSectionChanged(mSection);
	}
	
	/// <summary>
	/// Changes and reports the section only when it differs, without touching the line point.
	/// </summary>
	void SetFreeSection(Section inSection) {
		if(inSection == mSection) {
			return;
		}
		
		mSection = inSection;
		if(HandleSectionChanged != null) HandleSectionChanged(mSection);
	}
	
	void SwitchLines(NoLine inLine, float inDistance) {
		mLinePoint.line = inLine;
		mLinePoint.Reset();
		mLinePoint.TranslateAlongLine(inDistance);
	}
	
	/// <summary>
	/// From the section's other lines, keeps those whose closest point lies on the requested side
	/// in the player's local space (positive x is right). It takes the nearest of them and switches
	/// only if it is within 1.5 units. The drift cancel and the turn events fire on every allowed
	/// press, even when no lane change happens.
	/// </summary>
	void Turn(bool inIsRight) {
		if(!mIsTurningAllowed) {
			return;
		}
		
		if(mSection.mLines.Length < 2) {
			return;
		}
		
		NoLine[] lines = mSection.mLines;
		// Sized for every line except the one the point is currently on.
		Vector3[] pnts = new Vector3[lines.Length - 1];
		float[] overage = new float[lines.Length - 1];
		int[] index = new int[lines.Length - 1];
		bool[] check = new bool[lines.Length - 1];
		
		int otherIndex = 0;
		
		if(Config.sIsSound) NoSoundManager.sInstance.Play("Turn");
		
		for(int i = 0; i < lines.Length; i++) {
			if(mLinePoint.mLine != lines[i]) {
				pnts[otherIndex] = NoLine.GetClosestPoint(lines[i], mTransform.position, out overage[otherIndex]);
				index[otherIndex] = i;
				otherIndex++;
			}
		}
		
		Matrix4x4 matrix = mTransform.worldToLocalMatrix;
		
		for(int i = 0; i < (pnts.Length); i++) {
			check[i] = false;
			if(inIsRight) {
				if(matrix.MultiplyPoint(pnts[i]).x > 0.0f) {
					check[i] = true;
				}
			} else {
				if(matrix.MultiplyPoint(pnts[i]).x < 0.0f) {
					check[i] = true;
				}
			}
		}
		
		// If no line lies on the requested side, closestIndex stays 0 and the check below rejects
		// it.
		float closestDistance = 1e+8f;
		float dis;
		int closestIndex = 0;
		
		for(int i = 0; i < pnts.Length; i++) {
			
			dis = (mTransform.position - pnts[i]).sqrMagnitude;
			if(dis < closestDistance && check[i]) {
				closestDistance = dis;
				closestIndex = i;
			}
		}
		
		if(check[closestIndex] && Vector3.Distance(mTransform.position, pnts[closestIndex]) < kLaneChangeMinDis) {
			SwitchLines(lines[index[closestIndex]], overage[closestIndex]);
			
			StartCoroutine(UpdateTurning());
		}
		
		if(mDriftState != DriftState.kNone) {
			mDriftState = DriftState.kNone;
			
			if(HandleDriftStateChanged != null) HandleDriftStateChanged(mDriftState);
			if(HandleDriftCanceled != null) HandleDriftCanceled();
		}
		
		if(inIsRight) {
			if(HandleTurnRight != null) HandleTurnRight();
		} else {
			if(HandleTurnLeft != null) HandleTurnLeft();
		}
	}
	
	void Update() {
		
		switch(mState) {
		case State.kFollowing:
			float playerVel = mVel.magnitude;
			
			FollowThePlayer();
			
			if(mIsBurningGas) {
				// Gas use follows distance: 0.2 units in a frame burns 0.05 gas.
				mGas -= playerVel * sGasBurnRate;
			
				if(mGas <= 0)
					SetState(State.kEmpty);
			}
			
			if(mIsSpinning) {
				mSpinDis += playerVel;
				if(mSpinDis > sSpinDistance) {
					mIsTurningAllowed = true;
					mIsSpinning = false;
					if(HandleSpinStop != null) HandleSpinStop();
				}
			}
			break;
		case State.kEmpty:
			// While gas is burning, the mover slows by the gear's rate until it stops, which ends
			// the game. With burning off, the car keeps its speed.
			if(mIsBurningGas) {
				mLinePointMover.mVel -= sDecelRate[mGear] * Time.deltaTime;
				if(mLinePointMover.mVel <= 0) {
					mLinePointMover.mVel = 0;
					if(HandleOutOfGas != null) HandleOutOfGas ();
					SetState(State.kGameOver);
				} else {
					FollowThePlayer();
				}
			} else {
				FollowThePlayer();
			}
			break;
		case State.kFree:
			break;
		}
		
		// The velocity is the car's per-frame displacement. During a lane switch only the
		// direction is taken, so the sideways jump does not inflate the speed.
		if(!mIsTurning) {
			mVel = mCarTransform.position - mLastPos;
			mVelMag = mVel.magnitude;
		} else {
			mVel = Vector3.Normalize(mCarTransform.position - mLastPos) * mVelMag;
			mVelMag = mVel.magnitude;
		}
		
		mLastPos = mCarTransform.position;
		
		Game.sInstance.AddDistance(mVelMag);
		
		// The clamp lets the temperature land exactly on 0, which is the only value that clears
		// the overheat flag.
		if(mBreakTemp > 0) {
			mBreakTemp -= mBreakCoolRate * Time.deltaTime;
			mBreakTemp = Mathf.Clamp(mBreakTemp, 0, 1);
			if(HandleBrakeTemp != null) HandleBrakeTemp(mBreakTemp);
			
			if(mIsBreakOverheated && mBreakTemp == 0) {
				mIsBreakOverheated = false;
				if(HandleBrakeCooled != null) HandleBrakeCooled();
			}
		}
	}
	
	IEnumerator UpdateTurning() {
		mIsTurning = true;
		yield return new WaitForSeconds(.125f);
		mIsTurning = false;
	}
	#endregion
}
