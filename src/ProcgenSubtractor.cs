/*
 * Receives the side-room rotation broadcast from RenderFloor; when it equals requiredInput, 90 or
 * -90, its children and the object itself are destroyed. The gizmo draws only in the editor.
 */
using UnityEngine;

public class ProcgenSubtractor : MonoBehaviour {

	public float requiredInput;
	
	public void OnAddSideRoom(float roomRot)
	{
		if (roomRot == requiredInput){
			foreach(Transform t in transform)
			{
				Destroy(t.gameObject);
				Destroy(this.gameObject);
			}
		}
	}
	
	void OnDrawGizmos() {
		Gizmos.color = new Color(0.2f,0.2f,0.8f);
		Gizmos.DrawIcon(transform.position, "gizmo_trigger.png");
		Gizmos.DrawWireCube(transform.position, transform.localScale);
	}
}
