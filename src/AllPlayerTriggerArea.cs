/*
 * Records which of four player slots are inside the volume and calls OnTriggered when that set
 * exactly matches the Director's active players; the check runs only on entry, never on exit.
 */
using UnityEngine;

public class AllPlayerTriggerArea : TriggerArea {
	private bool[] activePlayers = new bool[4];
	
	void OnTriggerEnter(Collider other){
		if(other.gameObject.CompareTag(triggerOnTag)){
			int playerNum = GetPlayerNumber(other.gameObject);
			activePlayers[playerNum - 1] = true;
			
			Director d = Director.GetSingleton();
			bool match = true;
			for(int i=0; i < activePlayers.Length; i++){
				if(d.activePlayers[i] != activePlayers[i])
					match = false;
			}
			if(match)
				OnTriggered();
		}
	}
	
	void OnTriggerExit(Collider other){
		if(other.gameObject.CompareTag(triggerOnTag)){
			int playerNum = GetPlayerNumber(other.gameObject);
			activePlayers[playerNum - 1] = false;
		}
	}
	
	int GetPlayerNumber(GameObject obj){
		SwordzPlayer p = obj.GetComponent(typeof(SwordzPlayer)) as SwordzPlayer;
		// A humanPlayer of 0 is counted as player 1.
		if(p.humanPlayer == 0)
			return 1;
		return p.humanPlayer;
	}
}
