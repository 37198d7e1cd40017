/*
 * Keeps a pool of eight physics coins that burst out of the car when the player dies. Awake loads
 * and instantiates the pool, hidden and kinematic, and subscribes to the player's death event, so
 * Game.sInstance and its player must already exist by then. On death, one coin per coin the player
 * holds, up to eight, is shown and launched.
 */
using UnityEngine;

public class DeathCoins : MonoBehaviour {

		const int kCount = 8;
		const float kRadius = .5f;
		const float kExplosionForceMin = 200;
		const float kExplosionForceMax = 500;
		const float kExplosionRadius = 10;
		const float kMinTorque = 10;
		const float kMaxTorque = 30;

		GameObject[] mCoins;
	
		void Awake()
		{
				Object lPrefab = Resources.Load("Game/DeathCoin");
				mCoins = new GameObject[kCount];
				for(int i = 0; i < kCount; i++)
				{
						mCoins[i] = GameObject.Instantiate(lPrefab) as GameObject;
						mCoins[i].rigidbody.isKinematic = true;
						mCoins[i].SetActive(false);
				}
				Game.sInstance.player.HandleDeath += OnPlayerDeath;
		}

		void OnPlayerDeath(Vector3 inVel)
		{
				Vector3 lCarPos = Game.sInstance.player.carPos;
				Vector3 lVel = Vector3.up;
								
				int lCount = Game.sInstance.player.coins;
				// A player with 12 coins still spawns only 8, and a negative count spawns none.
				lCount = Mathf.Clamp(lCount, 0, kCount);
				for(int i = 0; i < lCount; i++)
				{						
						lVel = Vector3.up;
						// Each coin starts one unit above the car, shifted by up to kRadius on x
						// and z.
						lVel.x = Random.Range(0, kRadius);
						lVel.z = Random.Range(0, kRadius);
						
						mCoins[i].SetActive(true);
						mCoins[i].transform.position = lCarPos + lVel;
						// Turns physics on before adding forces, since forces on a kinematic body
						// have no effect. The coin inherits the car's velocity, then gets a random
						// explosion push from the car position and a random spin.
						mCoins[i].rigidbody.isKinematic = false;
						mCoins[i].rigidbody.AddForce(inVel);
						mCoins[i].rigidbody.AddExplosionForce(Random.Range(kExplosionForceMin, kExplosionForceMax), lCarPos, kExplosionRadius);
						mCoins[i].rigidbody.AddTorque(Random.Range(kMinTorque, kMaxTorque), Random.Range(kMinTorque, kMaxTorque), Random.Range(kMinTorque, kMaxTorque));
				}
		}
}
