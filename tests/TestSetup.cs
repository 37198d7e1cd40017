using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Rally is a purchase: a test buys it from the Hub, with billing set to paid for that purchase alone.
public static class RallyPurchase
{
	public static void Buy()
	{
		Host.Wait(1.1f);
		// Billing is paid only for this tap; the finally leaves it unpaid and owning nothing for
		// the rest of the test.
		GoogleIAB.sIsPaid = true;
		try
		{
			Host.Tap("RallyUnlock");
			Host.Wait(0.1f);
		}
		finally
		{
			GoogleIAB.sIsPaid = false;
			GoogleIAB.sOwned.Clear();
		}
		Assert.True(InAppPurchase.sInstance.mIsRallyUnlockedStat.value);
	}
}
