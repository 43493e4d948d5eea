/*
 * When a collider with the chosen tag enters, this sends a named message to either the Director
 * singleton's object or the recipient. It uses SendMessage or BroadcastMessage, optionally passing
 * this object's position, and then by default destroys its own object.
 */
using UnityEngine;

public class TriggerArea : MonoBehaviour {

	public string triggerOnTag;
	public Transform recipient;
	public string message;
	
	public object arg;
	
	public bool broadcast = false;
	public bool sendToDirector = false;
	public bool positionAsArgument = false;
	public bool DestroyOnTriggered = true;
	
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.CompareTag(triggerOnTag)) {
			OnTriggered();
		}
	}
	
	public void OnTriggered() {
		if (sendToDirector) {
			doSend(Director.GetSingleton().gameObject);
		} else {
			doSend(recipient.gameObject);
		}
			
		if (DestroyOnTriggered)
			Destroy(this.gameObject);
	}
	
	void doSend(GameObject r) {
		if (broadcast) {
			if (positionAsArgument) {
				r.BroadcastMessage(message, transform.position);
			} else {
				r.BroadcastMessage(message);
			}
		} else {
			if (positionAsArgument) {
				r.SendMessage(message, transform.position);
			} else {
				r.SendMessage(message);
			}
		}
	}
	
	void OnDrawGizmos() {
		Gizmos.color = new Color(0.4f, 0.8f, 0.2f);
		Gizmos.DrawIcon(transform.position, "gizmo_trigger.png");
		Gizmos.DrawWireCube(transform.position, transform.localScale);
	}
	
	/// <summary>
	/// Lets other objects change the recipient by sending this message.
	/// </summary>
	void OnSetRecipient(Transform recipient) {
		this.recipient = recipient;
	}
}
