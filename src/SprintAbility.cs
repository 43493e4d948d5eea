/*
 * Raises move speed and walk animation speed by sprintMultiplier on OnSprint, and restores them on
 * OnSprintEnd or when the component is disabled.
 */
using UnityEngine;

[AddComponentMenu("DudeWorld/Ability : Sprint")]
public class SprintAbility : DudeAbility {
    private Dude dude;
    private SwordzDude swordzDude;

    private float originalSpeed;

    public float sprintMultiplier = 1.5f;

    void Start() {
        dude = GetComponent(typeof(Dude)) as Dude;
        swordzDude = GetComponent(typeof(SwordzDude)) as SwordzDude;
        // The base speed is captured once here, so any later change to moveSpeed made elsewhere is
        // overwritten when a sprint ends.
        originalSpeed = dude.moveSpeed;
    }

    public void OnSprint(){
		// Sprint is refused while disabled, dodging, blocking or recovering from a dodge.
		if(swordzDude == null || swordzDude.isDisabled || swordzDude.status.dodging || swordzDude.status.blocking || swordzDude.status.dodgingRecovery){
			return;
		}
        dude.moveSpeed = originalSpeed * sprintMultiplier;
        swordzDude.animated.animation["bjorn_walk"].speed = sprintMultiplier;
        swordzDude.status.running = true;
    }

    public void OnSprintEnd() {
        if (dude == null) {
            return;
        }
        dude.moveSpeed = originalSpeed;
        if (swordzDude != null && swordzDude.animated != null) {
            swordzDude.animated.animation["bjorn_walk"].speed = 1.0f;
            swordzDude.status.running = false;
        }
    }

    void OnDisable() {
        OnSprintEnd();
    }
}
