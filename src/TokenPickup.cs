/*
 * Collectible token that ignores triggers for animDelay after it spawns. On contact with a
 * Player-tagged object it flies toward that object, sends OnTokenPickup with the value 1, and
 * destroys itself halfway through the move.
 */
using UnityEngine;
using System.Collections;

public class TokenPickup: MonoBehaviour {
	
	string messageName = "OnTokenPickup";
	
	float animDelay = 0.3f;
	float animLength = 0.6f;
	
	void Start()
	{
		StartCoroutine("doStartAnim");
	}

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag("Player")) {
            iTween.MoveTo(gameObject, other.transform.position, animLength);
            // Removing the collider stops a second pickup during the fly-in.
            Destroy(collider);
			StartCoroutine("Kill");
            other.gameObject.SendMessage(messageName, 1);
        }
    }
	
	IEnumerator doStartAnim()
	{
		collider.enabled = false;
		yield return new WaitForSeconds(animDelay);	
		collider.enabled = true;
	}

    IEnumerator Kill()
    {
		yield return new WaitForSeconds(animLength/2);
        Destroy(gameObject);
        StopAllCoroutines();
    }
}
