/*
 * Holds a duration split into hours, minutes, seconds, tenths, hundredths and thousandths, and
 * converts it to and from a float total in seconds; fields are public and unchecked.
 */
using UnityEngine;

public class NoTime{
	
	public int mHours;
	public int mMinutes;
	public int mSeconds;
	public int mTenths;      // 1/10 of a second
	public int mHundreths;    // 1/100 of a second 
	public int mThousanths;  // 1/1000 of a second
	
	public NoTime(int inHours , int inMinutes , int inSeconds , int inTenths , int inHundreths , int inThousanths  ){
		
		mHours 	 	 = inHours;
		mMinutes 	 = inMinutes;
		mSeconds 	 = inSeconds;
		mTenths    	 = inTenths;
		mHundreths   = inHundreths;
		mThousanths  = inThousanths;
		
	}
	
	/// <summary>
	/// Sums each field times its length in seconds, e.g. 1 h, 2 m, 5 s and 3 tenths give 3600 + 120
	/// + 5 + 0.3 = 3725.3.
	/// </summary>
	public static float GetFloat(NoTime inTime){
		
		float time = 0;
		
		time += inTime.mHours * 3600  ;
		time += inTime.mMinutes * 60    ;
		time += inTime.mSeconds         ;
		time += inTime.mTenths * 0.1f   ;
		time += inTime.mHundreths * 0.01f ;
		time += inTime.mThousanths * 0.001f;
		
		return time;

	}

	/// <summary>
	/// Peels units off from largest to smallest, truncating each with an int cast and subtracting
	/// it, e.g. 3725 gives 1 h with 125 left, then 2 m with 5 left, then 5 s.
	/// </summary>
	public static NoTime GetTime(float inSeconds){
		
		NoTime time = new NoTime(0,0,0,0,0,0); 
		
		time.mHours        = (int)((inSeconds        / 3600)); 
		inSeconds         -= (time.mHours   * 3600); 
		
		time.mMinutes      = (int)((inSeconds        / 60));
		inSeconds         -= (time.mMinutes * 60);
		
		time.mSeconds      = (int)((inSeconds      ));
		inSeconds         -= time.mSeconds; 
		
		time.mTenths       = (int)((inSeconds      / 0.1f));
		inSeconds         -= (time.mTenths * 0.1f);
		
		time.mHundreths    = (int)((inSeconds      / 0.01f));
		inSeconds         -= (time.mHundreths * 0.01f);
		
		time.mThousanths   = (int)((inSeconds      / 0.001f));
		inSeconds         -= (time.mHundreths * 0.001f);
		
		return time;

	}

	public static void Log(NoTime inTime){
		
		NoDebug.Log("H:" + inTime.mHours , "M:" + inTime.mMinutes , "S:" + inTime.mSeconds , "T:" + inTime.mTenths , "H:" + inTime.mHundreths , "T:" + inTime.mThousanths);
		
	}

}
