using UnityEngine;
using System.Collections.Generic;

// A deck of cards 0..count-1, each in inCopies copies, drawn at random
public class NoProbabilityDeck
{
	int mCardCount;
	int mCopies;
	List< int > mCards;

	public NoProbabilityDeck( int inCardCount, int inCopies )
	{
		mCardCount = inCardCount;
		mCopies = inCopies;
		mCards = new List< int >();
		Shuffle();
	}

	// inIsRemoved: the card leaves the deck until it is reshuffled (drawn without replacement)
	public int GetCard( bool inIsRemoved )
	{
		if ( mCards.Count == 0 )
		{
			Shuffle();
		}

		int index = Random.Range( 0, mCards.Count );
		int card = mCards[ index ];

		if ( inIsRemoved )
		{
			mCards.RemoveAt( index );
		}

		return card;
	}

	void Shuffle()
	{
		mCards.Clear();
		for ( int i = 0; i < mCardCount; i++ )
		{
			for ( int j = 0; j < mCopies; j++ )
			{
				mCards.Add( i );
			}
		}
	}
}
