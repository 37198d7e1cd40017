using System;
using UnityEngine;
using System.Collections.Generic;

public class NoUtil {

	const float kColor255Multiplier = 0.003921569f;

	public static void Cleanup(){
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	public static Color GetColor(int inR , int inG , int inB , int inA){

		return new Color(inR * kColor255Multiplier , inG * kColor255Multiplier , inB * kColor255Multiplier , inA * kColor255Multiplier);

	}

	/// <summary>
	/// Spreads the colors evenly over 0 to 1 and blends the pair around inPercent. Example: three
	/// colors give segments of 0.5, so 0.75 lands halfway between the second and third. Needs at
	/// least two colors. Lerp clamps, so values below 0 give the first color.
	/// </summary>
	public static  Color GetColor(Color[] inColors , float inPercent){
		
		Color low = Color.white;
		Color high = Color.white;

		float segmentSize = 1.0f / (inColors.Length-1); 

		float interpolant = 0;
		
		float max = segmentSize * inColors.Length;

		if(inPercent > max){
			inPercent = max;
		}

		for (int i = 0; i < inColors.Length; i++) {
			
			if(inPercent <= (i+1) * segmentSize){
   
				if(i==inColors.Length-1){
					
					low = inColors[i-1];
					high = inColors[i];
					
					interpolant = (inPercent - ((segmentSize) * i)) / (segmentSize);
					
					break;
					
				}
				
				low = inColors[i];
				high = inColors[i+1];
				
				interpolant = (inPercent - ((segmentSize) * i)) / (segmentSize);

				break;

			}
			
		}
		
		return Color.Lerp(low , high , interpolant);
		
	}

	public static string GetComaSeperatedValue(string inString){
		
		int digitCount = 0;

		// Walks from the right so inserts never shift the unvisited indices. Index 0 is skipped to
		// avoid a leading comma. Example: 1234567 becomes 1,234,567.
		for (int i=inString.Length-1; i>=1; i--) {
			
			digitCount++;

			if( digitCount % 3 == 0 ){
				
				inString = inString.Insert(i ,"," );
				
			}

		}

		return inString;
		
	}

	public static string GetFloatString(float inFloat , int inDecimalPlaces){

		string value = inFloat.ToString ();
		
		// Cuts rather than rounds: 3.14159 with 2 places gives 3.14. ToString follows the current
		// culture; where it writes a comma, the value is returned whole.
		if(value.Contains(".") && value.IndexOf('.') + inDecimalPlaces + 1 < value.Length )
			value = value.Remove( value.IndexOf('.') + inDecimalPlaces + 1 );
		
		return value;

	}

	public static int GetMask(int inMask){
		
		return 1 << inMask;
		
	}

	public static int GetMaskInverse(int inMask){
		
		// Takes a mask, not a bit number as GetMask does.
		return ~inMask;
		
	}

	public static int[] GetRandomIndexes(int inCount){

		// Allocate a new array.
		int[] randomIndexes = new int[inCount];
		
		// Allocate a list of numbers we use for selection.
		List<int> availableIndexes = new List<int>();
		
		// Add the numbers, we're using the available indices
		// to make sure we use each one only once.
		for (int i = 0; i < inCount; i++) {
			
			availableIndexes.Add(i);
			
		}
		
		// Now go through and build the new array of indexes.
		for (int i = 0; i < inCount; i++) {
			
			// Pick a random index from the available indices array.
			int randomIndex = UnityEngine.Random.Range(0, availableIndexes.Count);

			// Use it as the next index in the array.
			randomIndexes[i] = availableIndexes[randomIndex];
			
			// And then remove it from the available indices array
			// so we don't reuse it. Now our available indices won't
			// have this num in it any more.
			availableIndexes.RemoveAt(randomIndex);
			
		}

		return randomIndexes;
		
		
	}

	/// <summary>
	/// 1 means the target is right of inForward about inUp, since Cross(forward, right) points up
	/// in Unity. -1 means left, and 0 means ahead or behind.
	/// </summary>
	public static int GetSide(Vector3 inForward , Vector3 inPos , Vector3 inTargetPos , Vector3 inUp){

		Vector3 perp = Vector3.Cross(inForward,(inTargetPos - inPos));
		float dir = Vector3.Dot(perp,inUp);
		
		if (dir > 0.0f) {
			
			return 1;
			
		} else if (dir < 0.0f) {
			
			return -1;
			
		} else {
			
			return 0; 
		}

	}

	public static Vector3 GetGroundSlideVelocity(Vector3 inGroundNormal , Vector3 inVelocity , float inBounce = 0){
		
		// Drops the velocity part along the normal; assumes a unit normal. Example: normal up and
		// (3,-2,0) give (3,0,0) with bounce 0, or (3,2,0) with bounce 1.
		return inVelocity - (1 + inBounce) * (Vector3.Dot(inGroundNormal, inVelocity) * inGroundNormal);

	}

	public static Vector3 GetGroundDownSlopeNormal(Vector3 inGroundUp){

		// Walls and overhangs fall straight down. Flat ground gives a zero vector from the crosses
		// below.
		if(inGroundUp.y <= 0 ){

			return Vector3.down;

		}

		Vector3 downSlopeNormal = new Vector3();

		downSlopeNormal = Vector3.Cross(inGroundUp , Vector3.down);
		downSlopeNormal = Vector3.Cross(downSlopeNormal , inGroundUp);

		downSlopeNormal = Vector3.Normalize(downSlopeNormal);
		
		return downSlopeNormal;

	}

	public static void InitMobileDefaults(){
		
		// 60 fps is our max for mobile
		if(Application.isEditor){
			Application.targetFrameRate = -1;
		}else{
			Application.targetFrameRate = 60;
		}

		// make sure the screen never goes to sleep
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
	}

	public static Quaternion OrientToGround(Vector3 inGroundUp , Vector3 inForward , Vector3 inRight){
        
        // if we're straight up and down we need to rotate slightly so we can use a normal LookRotation
        if (inForward == inGroundUp)
            inForward = RotateVector(10 , inForward , inRight);
        else if(inForward == - inGroundUp)
            inForward = RotateVector(-10 , inForward , inRight);
        
        // calculate our right based on our input forward and current ground normal
        Vector3 right = Vector3.Cross(inGroundUp , inForward);

        // calculate our forward from our right and up (we are assuming up is given)
        // this will ensure now both forward and right are both on the plane of the ground
        inForward = Vector3.Cross(right , inGroundUp);
        
        return Quaternion.LookRotation(inForward , inGroundUp);
        
    }

	public static Vector3 RotateVector(float angle , Vector3 inVector , Vector3 inAxisVector){

		return Quaternion.AngleAxis(angle, inAxisVector ) * inVector;

	}

	/// <summary>
	/// inBasePos is a copy, so each call offsets from the unshaken base.
	/// </summary>
	public static void Shake (float inX , float inY , float inZ , float inT , Transform inTransform , Vector3 inBasePos){
		
		if(inX!=0){
			inBasePos.x += Mathfx.Bounce(inT) * inX;
		}
		
		if(inY!=0){
			inBasePos.y += Mathfx.Bounce(inT) * inY;
		}
	
		if(inZ!=0){
			inBasePos.z += Mathfx.Bounce(inT) * inZ;
		}

		inTransform.position = inBasePos;
		
	}

}
