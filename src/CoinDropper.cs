/*
 * On start, spawns a random number of BloodCoin prefabs from Resources at this object's position,
 * walking later coins outward across the x/z plane.
 */
using UnityEngine;

[AddComponentMenu("DudeWorld/CoinDropper")]
public class CoinDropper : MonoBehaviour {
    public int minCoins;
    public int maxCoins;
    
    void Start () {
		DropCoin();
	}

    void DropCoin() 
    {
        // Integer Random.Range excludes its upper bound, so minCoins 2 and maxCoins 5 gives 2 to 4
        // coins.
        int coinCount = Random.Range(minCoins, maxCoins);
        Vector3 coinSpot = transform.position;
        for (int i=0; i < coinCount; i++)
        {
            
            if (i > 1)
            {
                // this is just offset from the start position so they don't overlap
                Vector2 pos = Random.insideUnitCircle;
                // Each offset adds to the previous spot, while coins 0 and 1 share the start
                // position.
                coinSpot = new Vector3(coinSpot.x + pos.x, coinSpot.y, coinSpot.z + pos.y);
            }

            GameObject coin = Resources.Load("BloodCoin") as GameObject;
            Instantiate(coin, coinSpot, Quaternion.identity);
        }
    }
}
