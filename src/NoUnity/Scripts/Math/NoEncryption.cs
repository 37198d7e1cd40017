/*
 * Keeps ints, floats and strings in PlayerPrefs as Base64 text of their UTF-8 bytes XORed with a
 * pad made from kSecret plus the key, so the same value is masked differently under different
 * keys. Numbers pass through invariant-culture text, and each Get returns its default when the key
 * is absent or the text does not parse.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Text;

// Values kept obfuscated as strings in PlayerPrefs, under their own key
public class NoEncryption
{
	const string kSecret = "Prisavio.NoEncryption";

	public static int GetInt( string inKey, int inDefault )
	{
		int value;
		// A missing key gives null here, which TryParse rejects, so inDefault comes back.
		return int.TryParse( GetString( inKey, null ), NumberStyles.Integer, CultureInfo.InvariantCulture, out value ) ? value : inDefault;
	}

	public static void SetInt( string inKey, int inInt )
	{
		SetString( inKey, inInt.ToString( CultureInfo.InvariantCulture ) );
	}

	public static float GetFloat( string inKey, float inDefault )
	{
		float value;
		return float.TryParse( GetString( inKey, null ), NumberStyles.Float, CultureInfo.InvariantCulture, out value ) ? value : inDefault;
	}

	public static void SetFloat( string inKey, float inFloat )
	{
		SetString( inKey, inFloat.ToString( "R", CultureInfo.InvariantCulture ) );
	}

	public static string GetString( string inKey, string inDefault )
	{
		if ( !PlayerPrefs.HasKey( inKey ) )
		{
			return inDefault;
		}

		byte[] bytes = Convert.FromBase64String( PlayerPrefs.GetString( inKey ) );
		return Encoding.UTF8.GetString( Xor( inKey, bytes ) );
	}

	public static void SetString( string inKey, string inString )
	{
		byte[] bytes = Xor( inKey, Encoding.UTF8.GetBytes( inString ) );
		PlayerPrefs.SetString( inKey, Convert.ToBase64String( bytes ) );
	}

	static byte[] Xor( string inKey, byte[] inBytes )
	{
		// XOR with the same pad undoes itself, so SetString and GetString both use this; the pad
		// repeats every pad.Length bytes, and inBytes is changed in place.
		byte[] pad = Encoding.UTF8.GetBytes( kSecret + inKey );
		for ( int i = 0; i < inBytes.Length; i++ )
		{
			inBytes[ i ] ^= pad[ i % pad.Length ];
		}
		return inBytes;
	}
}
