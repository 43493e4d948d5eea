/*
 * Tracks bloodlust, which grows with damage dealt and kills, shrinks when the player is hit, and
 * resets three seconds after damage was last dealt. When a kill reaches the cap, it asks the
 * Director to heal everyone. If that succeeds, it empties bloodlust and plays the explosion,
 * camera and wrath effects. The cap depends on the active player count and is refreshed on setup,
 * player death and revive all.
 */
using UnityEngine;

[AddComponentMenu ("DudeWorld/Ability : Wrath")]
public class WrathAbility : MonoBehaviour {

    public CompoundMeter bloodlustMeter;
    private int bloodLust = 0;
    private float lastDamageDealt;

    private int maxBloodLust = 100;

    private float bloodlustDecay = 3f;

    public AudioClip wrathSound;


    void Start () {
        this.Setup();
	}

    public void Setup() {
        this.UpdateMaxBloodLust();

        GameObject bloodlust = GameObject.Find("Bloodlust");
        this.bloodlustMeter = bloodlust.GetComponent(typeof(CompoundMeter)) as CompoundMeter;
        this.bloodlustMeter.maxValue = this.maxBloodLust;
    }

    private void UpdateMaxBloodLust() {
        GameSettings settings = GameSettings.GetSingleton();
        if (settings == null) {
            return;
        }
        int totalPlayers = settings.totalActivePlayers;
        // One player gives a cap of 100 and two give 140; without settings the default of 100
        // stays.
        maxBloodLust = 60 + (40 * totalPlayers);
    }

    void FixedUpdate() {

        if (Time.fixedTime - lastDamageDealt >= bloodlustDecay) {
            this.bloodLust = 0;
        }

        // Margin falls linearly from 1 right after damage to 0 at the decay time, so 1.5 seconds
        // later it is 0.5.
        float margin = Mathf.Max(0f, 1f - ((Time.fixedTime - lastDamageDealt) / bloodlustDecay));


        if (this.bloodlustMeter != null) {
            this.bloodlustMeter.currentValues[0] = bloodLust;
            this.bloodlustMeter.currentValues[1] = margin * bloodLust;
        }
    }

    public void OnDudeDeath(Dude dood) {

        bloodLust += 20;
        // A kill adds 20 without clamping, so the value can pass the cap here.
        if (bloodLust >= maxBloodLust) {
            Director director = GetComponent(typeof(Director)) as Director;
            bool healAll = director.OnHealAll(10);

            if (healAll) {
                bloodLust = 0;

                dood.SendMessage("OnExplode", SendMessageOptions.DontRequireReceiver);

                Camera.main.SendMessage("DoEffect", 0.05f);
                GameObject effect3 = Resources.Load("Effects/effect_wrath") as GameObject;
                Object.Instantiate(effect3, dood.transform.position, dood.transform.rotation);
            }
        }
        
    }

    public void OnPlayerHit(DamageEvent data) {
        bloodLust -= data.damage;
    }

    public void OnPlayerDeath(int playerNum) {
        UpdateMaxBloodLust();
    }

    public void OnReviveAll() {
        UpdateMaxBloodLust();
    }

    public void OnDamageDealt(DamageEvent data) {
        // Events with neither damage nor knockback are ignored and do not refresh the decay timer.
        if (data.damage <= 0 && data.knockback <= 0f) {
            return;
        }

        bloodLust += data.damage;
        if (bloodLust > maxBloodLust) {
            bloodLust = maxBloodLust;
        }

        lastDamageDealt = Time.fixedTime;
    }
}
