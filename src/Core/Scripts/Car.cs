/*
 * Shows the player car's visual reactions on top of the moving root transform. Awake builds a
 * steering helper, two trails and the particle systems, and Start subscribes to events from
 * Game.sInstance and its player. Those events set mState and start coroutines that turn, spin or
 * flash effects. mState decides which reactions may run, and Turn rotates only the "Vis" child
 * towards the steering helper, never the root. Every Update spins the tires and squashes, lifts
 * and rolls "Vis" and "BounceRoll" from NoBounce offsets.
 */
using UnityEngine;
using System.Collections;

public class Car : MonoBehaviour
{
	/// <summary>
	/// One steering request: the yaw mDegree in degrees added to the root rotation, reached over
	/// mTime seconds. Every caller in this class passes both values, so the 1.0 initializer is
	/// always overwritten.
	/// </summary>
	private class TurnInfo
	{
		public float		mDegree;
		public float		mTime		= 1.0f;
		
		public TurnInfo(float inDegree, float inTime)
		{
			mDegree			= inDegree;
			mTime			= inTime;
		}
	}
	
	/// <summary>
	/// kNormal is the only state in which taps turn the car. kDrifting is set by a left or right
	/// drift, kSpinning holds the Spin loop alive, and kDead stops the tire rotation.
	/// </summary>
	private enum State 
	{
		kNormal,
		kDrifting,
		kSpinning,
		kDead
	}
	
	/// <summary>
	/// Degrees per second that Spin turns the body, so 720 gives two full turns each second.
	/// </summary>
	private const float	kSpinRate		= 720.0f;
	private const float	kRotationLag	= 10.0f;
	private const float	kPositionLag	= 10.0f;
	/// <summary>
	/// Yaw offsets in degrees for a tap turn and for a drift, paired with kTurnTime and kDriftTime
	/// as TurnInfo values.
	/// </summary>
	private const float	kTurnRotation	= 20.0f;
	private const float	kDriftRotation	= 55.0f;
	private const float	kTurnTime		= 0.125f;
	private const float	kDriftTime		= 1.0f;
	/// <summary>
	/// Degrees per second about each tire's local X axis in Update. At 60 frames per second that is
	/// about 20.8 degrees per frame.
	/// </summary>
	private const float kTireSpinRate	= 1250.0f;
	private const float kTrailFadeTime	= 3.0f;
	private const int	kPickupParticleCount	= 10;
	
	/// <summary>
	/// Scale the force and torque that OnDeath applies to every body in mDeathRigidBodies.
	/// </summary>
	public float mDeathVelMultiplier = 2.0f;
	public float mDeathSpinMultiplier = 5.0f;
	public SphereCollider	mGameCol;
	public Transform[]	mTireTransforms;
	public GameObject[]	mDeathObjects;
	public Rigidbody[]	mDeathRigidBodies;
	public Transform	mFireTransform;
	
	private bool		mIsTurning;
	private TrailRenderer	mBoostTrail;
	private TrailRenderer	mDriftTrail;
	private NoBounce	mBounce;
	private Material[]	mPointMaterials;
	private ParticleSystem	mDriftRightPSys;
	private ParticleSystem	mDriftLeftPSys;
	private ParticleSystem	mDirtPSys;
	private ParticleSystem	mPointPSys;
	private ParticleSystem	mGasPickupPSys;
	private ParticleSystem	mBoostPickupPSys;
	private ParticleSystem	mDriftPickupPSys;
	private ParticleSystem	mCoinPickupPSys;
	private ParticleSystem	mFirePSys;
	private ParticleSystem	mExplosionPSys;
	private Renderer	mShadowRenderer;
	
	private Rigidbody	mRigidbody;
	private State 		mState;
	private Transform 	mTransform;
	private Transform	mVisTransform;
	private Transform	mBounceRollTransform;
	private Transform	mSteeringTransform;
	
	private void Awake ()
	{
		mRigidbody			= rigidbody;
		mGameCol.enabled	= true;
		mTransform			= transform;
		// "Vis" must exist before "BounceRoll", which is looked up under it. Update and Turn move
		// only these children, so the root and its physics keep their own pose.
		mVisTransform		= transform.FindChild("Vis");
		mBounceRollTransform= mVisTransform.FindChild("BounceRoll");
		
		// The steering helper is parented to the root and starts aligned with it. Turn resets it
		// to the root rotation and then yaws it, so it serves only as a target rotation.
		mSteeringTransform	= new GameObject("Steering").transform;
		mSteeringTransform.parent			= mTransform;
		mSteeringTransform.position			= mTransform.position;
		mSteeringTransform.rotation			= mTransform.rotation;
		
		mBounce				= this.GetComponent<NoBounce>();
		mShadowRenderer		= mVisTransform.FindChild("Shadow").renderer;
		
		GameObject temp		= Instantiate(Resources.Load("Fx/BoostTrail")) as GameObject;
		mBoostTrail			= temp.GetComponent<TrailRenderer>();
		
		temp				= Instantiate(Resources.Load("Fx/DriftTrail")) as GameObject;
		mDriftTrail			= temp.GetComponent<TrailRenderer>();
		
		mBoostTrail.enabled	= false;
		mDriftTrail.enabled	= false;
		
		mBoostTrail.transform.parent		= mTransform;
		mBoostTrail.transform.position		= mTransform.position;
		mBoostTrail.transform.rotation		= mTransform.rotation;
		// Both trails are lifted 0.25 units along the car's local up axis and stay disabled until
		// a gear change or a drift shows them.
		mBoostTrail.transform.Translate(0, 0.25f, 0, Space.Self);
		
		mDriftTrail.transform.parent		= mTransform;
		mDriftTrail.transform.position		= mTransform.position;
		mDriftTrail.transform.rotation		= mTransform.rotation;
		mDriftTrail.transform.Translate(0, 0.25f, 0, Space.Self);
		
		Transform tempTrans					= mTransform.FindChild("DriftLeft");
		temp								= Instantiate(Resources.Load("Particles/Drift")) as GameObject;
		temp.transform.position				= tempTrans.position;
		temp.transform.rotation				= tempTrans.rotation;
		temp.transform.parent				= mVisTransform;
		mDriftLeftPSys						= temp.GetComponent<ParticleSystem>();
		
		tempTrans							= mTransform.FindChild("DriftRight");
		temp								= Instantiate(Resources.Load("Particles/Drift")) as GameObject;
		temp.transform.position				= tempTrans.position;
		temp.transform.rotation				= tempTrans.rotation;
		temp.transform.parent				= mVisTransform;
		mDriftRightPSys						= temp.GetComponent<ParticleSystem>();
		
		tempTrans							= mTransform.FindChild("Dirt");
		temp								= Instantiate(Resources.Load("Particles/Dirt")) as GameObject;
		temp.transform.position				= tempTrans.position;
		temp.transform.rotation				= tempTrans.rotation;
		temp.transform.parent				= mVisTransform;
		mDirtPSys							= temp.GetComponent<ParticleSystem>();
		
		tempTrans							= mTransform.FindChild("Points");
		temp								= Instantiate(Resources.Load("Particles/Points")) as GameObject;
		// Unlike the drift and dirt emitters, the points emitter is parented to the root, not to
		// "Vis", so it does not follow the visual turn.
		mPointPSys							= temp.GetComponent<ParticleSystem>();
		mPointPSys.transform.position		= tempTrans.position;
		mPointPSys.transform.parent			= mTransform;
		
		// Indexed by the gear number in OnGearChange, so index 0 holds the "100" material and
		// index 8 the "900" material.
		mPointMaterials					= new Material[9];
		mPointMaterials[0]				= Resources.Load("Materials/100") as Material;
		mPointMaterials[1]				= Resources.Load("Materials/200") as Material;
		mPointMaterials[2]				= Resources.Load("Materials/300") as Material;
		mPointMaterials[3]				= Resources.Load("Materials/400") as Material;
		mPointMaterials[4]				= Resources.Load("Materials/500") as Material;
		mPointMaterials[5]				= Resources.Load("Materials/600") as Material;
		mPointMaterials[6]				= Resources.Load("Materials/700") as Material;
		mPointMaterials[7]				= Resources.Load("Materials/800") as Material;
		mPointMaterials[8]				= Resources.Load("Materials/900") as Material;
		
		tempTrans							= mTransform.FindChild("Pickups");
		// Loaded once and instantiated four times at the "Pickups" point. Each copy gets its own
		// material, and OnPlayerHitTrigger picks the emitter by trigger type.
		Object resource						= Resources.Load("Particles/Pickup");
		temp								= Instantiate(resource) as GameObject;
		temp.transform.parent				= mTransform;
		temp.transform.position				= tempTrans.position;
		temp.transform.rotation				= tempTrans.rotation;
		mGasPickupPSys						= temp.GetComponent<ParticleSystem>();
		mGasPickupPSys.renderer.material	= Resources.Load("Materials/GasPickup") as Material;
		
		temp								= Instantiate(resource) as GameObject;
		temp.transform.parent				= mTransform;
		temp.transform.position				= tempTrans.position;
		temp.transform.rotation				= tempTrans.rotation;
		mBoostPickupPSys					= temp.GetComponent<ParticleSystem>();
		mBoostPickupPSys.renderer.material	= Resources.Load("Materials/BoostPickup") as Material;
		
		temp								= Instantiate(resource) as GameObject;
		temp.transform.parent				= mTransform;
		temp.transform.position				= tempTrans.position;
		temp.transform.rotation				= tempTrans.rotation;
		mDriftPickupPSys					= temp.GetComponent<ParticleSystem>();
		mDriftPickupPSys.renderer.material	= Resources.Load("Materials/DriftPickup") as Material;
		
		temp								= Instantiate(resource) as GameObject;
		temp.transform.parent				= mTransform;
		temp.transform.position				= tempTrans.position;
		temp.transform.rotation				= tempTrans.rotation;
		mCoinPickupPSys						= temp.GetComponent<ParticleSystem>();
		mCoinPickupPSys.renderer.material	= Resources.Load("Materials/CoinPickup") as Material;
		
		temp						= Instantiate(Resources.Load("Particles/Fire")) as GameObject;
		temp.transform.position		= mFireTransform.position;
		temp.transform.parent		= mFireTransform;
		mFirePSys					= temp.GetComponent<ParticleSystem>();
		
		tempTrans					= mTransform.FindChild("Explosion");
		temp						= Instantiate(Resources.Load("Particles/Explosion")) as GameObject;
		temp.transform.position		= tempTrans.position;
		temp.transform.parent		= mTransform;
		mExplosionPSys				= temp.GetComponent<ParticleSystem>();
		
		// The debris pieces stay kinematic and hidden until OnDeath turns them into free physics
		// bodies.
		for(int i=0; i<mDeathRigidBodies.Length; i++)
		{
			mDeathRigidBodies[i].isKinematic = true;
		}
		
		for(int i=0; i<mDeathObjects.Length; i++)
		{
			mDeathObjects[i].SetActive(false);
		}
	}
	
	private void Start()
	{
		// Without a game instance nothing is subscribed, so the car only spins its tires and
		// bounces.
		if(Game.sInstance == null)
		{
			return;	
		}
		
		Game.sInstance.player.HandleDeath						+= OnDeath;
		Game.sInstance.player.HandleDriftStateChanged			+= OnDriftStateChanged;
		Game.sInstance.player.HandleSpinStart					+= OnSpinStart;
		Game.sInstance.player.HandleSpinStop					+= OnSpinStop;
		Game.sInstance.player.HandleTurnLeft					+= OnTurnLeft;
		Game.sInstance.player.HandleTurnRight					+= OnTurnRight;
		Game.sInstance.player.HandleGearChange					+= OnGearChange;
		Game.sInstance.player.HandleDriftPoint					+= OnDriftPoint;
		Game.sInstance.player.HandleTriggerHit					+= OnPlayerHitTrigger;
		Game.sInstance.HandleRaceStart							+= OnRaceStart;
		Game.sInstance.HandleGameOver							+= OnGameOver;
	}

	private void OnPlayerHitTrigger(TriggerInfo.Type inType)
	{
		switch( inType )
		{
			case TriggerInfo.Type.kDeath:
				
				// A death, launch or gas-off trigger hides the shadow, and only a gas-on trigger
				// shows it again.
				mShadowRenderer.enabled	= false;
				
			break;
			case TriggerInfo.Type.kSpin:
			break;
			case TriggerInfo.Type.kGas:
				
				mGasPickupPSys.Emit(kPickupParticleCount);
				
			break;
			case TriggerInfo.Type.kBoost:
				
				mBoostPickupPSys.Emit(kPickupParticleCount);
				
			break;
			case TriggerInfo.Type.kCoin:
				
				mCoinPickupPSys.Emit(kPickupParticleCount);
				
			break;
			case TriggerInfo.Type.kLaunch:
				
				mShadowRenderer.enabled	= false;
				
			break;
			case TriggerInfo.Type.kGasOff:
				
				mShadowRenderer.enabled = false;
				
			break;
			case TriggerInfo.Type.kGasOn:
				
				mShadowRenderer.enabled = true;
				
			break;
			case TriggerInfo.Type.kTurnOff:
			break;
			case TriggerInfo.Type.kTurnOn:
			break;
			case TriggerInfo.Type.kBank:
			break;
			case TriggerInfo.Type.kDrift:
				
				mDriftPickupPSys.Emit(kPickupParticleCount);
				
			break;
		}
	}
	
	/// <summary>
	/// Called by name through Invoke from OnGearChange.
	/// </summary>
	private void FadeBoostTrail()
	{
		mBoostTrail.enabled 			= false;
	}
	
	private void OnDriftPoint(int inInt)
	{
		mPointPSys.Emit(1);
	}
	
	private void OnGameOver()
	{
		mDirtPSys.Stop();
		mDriftLeftPSys.Stop();
		mDriftRightPSys.Stop();
		
		mState							= State.kDead;
	}
	
	private void OnRaceStart()
	{
		mDirtPSys.Play();
	}
	
	private void OnGearChange(int inInt)
	{
		StartCoroutine(ShowBoostTrail());
		
		// Gears 0 to 8 pick a matching points material, and for a gear of 9 or more the current
		// material stays. Clear removes particles already drawn with the old material.
		if(inInt < mPointMaterials.Length)
		{
			mPointPSys.Clear();
			mPointPSys.renderer.material	= mPointMaterials[inInt];
		}
		
		// Cancelling first restarts the three-second timer, so quick gear changes keep the boost
		// trail visible until three seconds after the last one.
		CancelInvoke("FadeBoostTrail");
		Invoke("FadeBoostTrail", kTrailFadeTime);
	}
	
	private void OnTurnRight()
	{
		if(mState != State.kNormal)
		{
			return;	
		}
		
		// The named Turn coroutine yaws 20 degrees over 0.125 seconds. TurnStraight is restarted
		// so the straightening turn waits out the full delay from this tap.
		StartCoroutine("Turn", new TurnInfo(kTurnRotation, kTurnTime));
		StopCoroutine("TurnStraight");
		StartCoroutine("TurnStraight", new TurnInfo(-kTurnRotation, kTurnTime));
	}
	
	private void OnTurnLeft()
	{
		if(mState != State.kNormal)
		{
			return;	
		}
		
		// Stops every running coroutine, including Turn, TurnStraight, Spin and the trail
		// coroutines, before the new turn begins.
		StopAllCoroutines();
		StartCoroutine("Turn", new TurnInfo(-kTurnRotation, kTurnTime));
		StartCoroutine("TurnStraight", new TurnInfo(-kTurnRotation, kTurnTime));
	}
	
	private void OnSpinStart()
	{
		// A repeated spin start is ignored, so only one Spin coroutine adds rotation at a time.
		if(mState == State.kSpinning)
		{
			return;	
		}
		
		mState		= State.kSpinning;
		StartCoroutine(Spin());
	}
	
	private void OnSpinStop()
	{
		// Changing the state ends the Spin loop on its next frame, and the body snaps back to the
		// root's rotation.
		mState			= State.kNormal;
		mVisTransform.rotation = mTransform.rotation;
	}
	
	private void OnDriftStateChanged(Player.DriftState inDriftState)
	{
		switch( inDriftState )
		{
			case Player.DriftState.kNone:
				
				// Ending a drift cancels the drift turn and eases the body back to zero yaw over
				// 0.125 seconds. It also turns off the drift trail and the drift and point
				// particles.
				StopAllCoroutines();
				StartCoroutine("Turn", new TurnInfo(0.0f, kTurnTime));
				mState				= State.kNormal;
				mDriftTrail.enabled	= false;
			
				mDriftLeftPSys.Stop();
				mDriftRightPSys.Stop();
				mPointPSys.Stop();
				
			break;
			case Player.DriftState.kStarting:
				
				mState				= State.kNormal;
				
			break;
			case Player.DriftState.kLeft:
			
				StopAllCoroutines();
				// A left drift yaws the body -55 degrees over one second and plays the right-side
				// emitter. A right drift mirrors this with +55 degrees and the left emitter.
				StartCoroutine("Turn", new TurnInfo(-kDriftRotation, kDriftTime));
				StartCoroutine(ShowDriftTrail());
				mState			= State.kDrifting;
			
				mDriftRightPSys.Play();
				mDriftLeftPSys.Stop();
				
			break;
			case Player.DriftState.kRight:
			
				StopAllCoroutines();
				StartCoroutine("Turn", new TurnInfo(kDriftRotation, kDriftTime));
				StartCoroutine(ShowDriftTrail());
				mState			= State.kDrifting;
			
				mDriftRightPSys.Stop();
				mDriftLeftPSys.Play();
				
			break;
		}
	}
	
	private void OnDeath(Vector3 inVel)
	{
		// dir is -1 or 1 with even odds, and rotate lies between 0.5 and 1. Together they set the
		// sign and strength of the debris spin.
		int dir					= Random.Range(0.0f, 1.0f) < 0.5f ? -1 : 1;
		float rotate			= Random.Range(0.5f, 1.0f);
		
		// Turning off the game collider and setting kDead keeps later triggers away and stops the
		// tire spin in Update.
		mGameCol.enabled		= false;
		mState					= State.kDead;
		mFirePSys.Play();
		mExplosionPSys.Play();
		
		for(int i = 0; i < mDeathObjects.Length; i++)
		{
			mDeathObjects[i].SetActive(true);
		}
		
		for(int i=0; i<mDeathRigidBodies.Length; i++)
		{
			mDeathRigidBodies[i].isKinematic	= false;
			mDeathRigidBodies[i].constraints	= RigidbodyConstraints.None;
			
			
			// The per-frame velocity is divided by the frame time and multiplied by
			// mDeathVelMultiplier. For example, inVel (0, 0, 0.2) with a frame time of 0.02 and
			// multiplier 2 gives an acceleration of (0, 0, 20).
			mDeathRigidBodies[i].AddForce(inVel / Time.deltaTime * mDeathVelMultiplier, ForceMode.Acceleration);
			mDeathRigidBodies[i].AddRelativeTorque(Vector3.up * mDeathSpinMultiplier * rotate * dir, ForceMode.Acceleration);
		}
		
		// Making the main body kinematic freezes it in place while the debris flies off.
		mRigidbody.isKinematic	= true;
	}
	
	IEnumerator Spin()
	{
		while(mState == State.kSpinning)
		{
			// Rotates about the world Y axis, so the spin stays level whatever the body's current
			// tilt is.
			mVisTransform.Rotate(0.0f, kSpinRate * Time.deltaTime, 0.0f, Space.World);
			
			yield return null;
		}
	}
	
	IEnumerator ShowBoostTrail()
	{
		mBoostTrail.enabled		= true;
		mDriftTrail.enabled		= false;
		
		// Setting the trail time to zero for one frame lets trail points from an earlier showing
		// expire. The trail then draws one second of history again.
		mBoostTrail.time		= 0.0f;
		yield return null;
		
		mBoostTrail.time		= 1.0f;
	}
	
	IEnumerator ShowDriftTrail()
	{
		// Starts the drift trail only if it is not already visible, so repeated drift changes do
		// not clear it each time.
		if(mDriftTrail.enabled == false)
		{
			mBoostTrail.enabled	= false;
			mDriftTrail.enabled	= true;
			
			mDriftTrail.time	= 0.0f;
			yield return null;
		
			mDriftTrail.time	= 1.0f;
		}
	}
	
	IEnumerator Turn(TurnInfo inInfo)
	{
		float t				= 0.0f;
		
		//Rotation an Winkel anpassen
		mSteeringTransform.rotation			= mTransform.rotation;
		// The target is the root rotation plus mDegree about world Y. A degree of zero therefore
		// means straight ahead relative to the root.
		mSteeringTransform.Rotate(0.0f, inInfo.mDegree, 0.0f, Space.World);
		
		while(t < inInfo.mTime)
		{
			t			+= Time.deltaTime;
			// Each frame slerps from the current body rotation towards the target by the
			// Mathfx.Hermite value of t / mTime. The step therefore builds on the previous frame's
			// result, and the loop ends once t reaches mTime.
			mVisTransform.rotation	= Quaternion.Slerp(mVisTransform.rotation, mSteeringTransform.rotation, Mathfx.Hermite(0.0f, 1.0f, t / inInfo.mTime));
		
			yield return null;
		}
	}
	
	IEnumerator TurnStraight(TurnInfo inInfo)
	{
		// Waits as long as the turn lasts, then starts a turn back to straight with 0 degrees over
		// 0.125 seconds.
		yield return new WaitForSeconds(inInfo.mTime);
		
		if(!mIsTurning)
		{
			StartCoroutine("Turn", new TurnInfo(0.0f, kTurnTime));
		}
	}
	
	private void Update ()
	{	
		if(mState != State.kDead)
		{
			float mul						= Time.deltaTime * kTireSpinRate;
			
			for(int i = 0;i < mTireTransforms.Length; i++)
			{
				mTireTransforms[i].Rotate(mul, 0.0f, 0.0f, Space.Self);
			}
		}
		
		float speed						= kTurnRotation;
		float scaleUpSpeed				= 10.0f;
		
		float scaleMin					= 0.9f;
		float scaleMax					= 1.1f;
		float scaleMul					= 1.0f;
		
		float posOffset					= 0.025f;
		float posMin					= 0.0f;
		float posMax					= 0.1f;
		float rollSpeed					= 30.0f;
		
		Vector3 boundSclae				= new Vector3(1.0f, 1.0f, 1.0f);
		float current					= mVisTransform.localScale.y;
		// For example, with yOffset 0.01 the desired height is 1.1. From a scale of 1.0, with
		// speed 20 and a frame time of 0.02, y becomes 1 + 0.1 * 20 * 0.02 = 1.04.
		float desired					= 1.0f + scaleUpSpeed * mBounce.yOffset;
		boundSclae.y					= current + (( desired - current) * speed * Time.deltaTime);
	
		boundSclae.y					= Mathf.Clamp(boundSclae.y, scaleMin, scaleMax);
		// X and Z shrink by half the vertical stretch. For y = 1.04 they become 0.98, so the body
		// squashes and stretches instead of only growing.
		boundSclae.x					= 1f - ((boundSclae.y - 1.0f) * 0.5f);
		boundSclae.z					= 1f - ((boundSclae.y - 1.0f) * 0.5f);
		
		mVisTransform.localScale		= boundSclae;
		
		Vector3 previous				= mBounceRollTransform.localPosition;
		Vector3 thisTime				= Vector3.zero;
		
		// The target lift is 0.025 plus yOffset, kept between 0 and 0.1. The translate covers the
		// part of the gap given by speed times frame time each frame.
		thisTime.y						= posOffset + scaleMul * mBounce.yOffset;
		thisTime.y						= Mathf.Clamp(thisTime.y, posMin, posMax);
		mBounceRollTransform.Translate(0.0f, (thisTime.y - previous.y) * speed * Time.deltaTime, 0.0f, Space.Self);
		
		float sway						= mBounce.xOffset;
		float angles					= -sway * rollSpeed;
		Vector3 euler					= mBounceRollTransform.localRotation.eulerAngles;
		// Rotating by the difference from the current Z angle sets the roll to exactly -xOffset *
		// 30 degrees, so rolls do not add up across frames.
		mBounceRollTransform.Rotate(0.0f, 0.0f, angles - euler.z, Space.Self);
		
		previous						= mBounceRollTransform.localPosition;
		// Zeroing X and Z keeps "BounceRoll" on its vertical axis, since the roll rotation can
		// make the local-space translate drift sideways.
		previous.x						= 0.0f;
		previous.z						= 0.0f;
		
		mBounceRollTransform.localPosition	= previous;
	}
}
