/*
 * Runs a map switch that players use, shoot or hit to fire its trigger, optionally locked behind a
 * key type. Players entering the trigger area are tracked in playerInSwitchList and given the
 * SWITCH action. An "Info" child popup shows while the switch is usable. Toggle either unlocks a
 * locked switch by consuming the key or starts the "Toggle" animation; Activate and Deactivate
 * then clear switchAnimationRunning and fire Trigger. With toggleBackDuration of 1 or more,
 * Activate schedules an automatic Toggle back with a speeding tick sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCSwitch : CCObject {
    [CCMapProperty(true)] public bool activated = false;
    [CCMapProperty(true)] public bool locked = false;
    [CCMapProperty(true)] public float toggleBackDuration = 0f;	
    [CCMapProperty(true)] public bool hittable = false;
    [CCMapProperty(true)] public bool repeatable = true;

    private bool oneTimeTriggered = false;

    public CCKey.KeyType requiredKeyType;


    public AudioClip lockedSound;
    public AudioClip unlockSound;
    public AudioClip useSwitchSound;
    public AudioClip tickSound;

    public ParticleSystem unlockParticle;
	public ParticleSystem hitParticle;

    private bool activateOnly = false;
    private bool switchAnimationRunning = false;

	private List<CCPlayer> playerInSwitchList;

    public override void CCStart ()
    {
        base.CCStart ();
        // A toggleBackDuration strictly between 0 and 1 makes the switch activate-only, and
        // Deactivate then skips Trigger.
        if(toggleBackDuration > 0 && toggleBackDuration < 1)
        {
            activateOnly = true;
        }
		playerInSwitchList = new List<CCPlayer> ();
    }

	public override void OnTriggerEnterPlayer (CCPlayer player)
	{


        if (!playerInSwitchList.Contains(player)){
			playerInSwitchList.Add (player);
			gameManager.GetInputManager ().setActionType (player, ActionType.SWITCH);
		}
		// The popup needs the switch unlocked or the key held, and, for a one-time switch, that it
		// has not fired yet.
		if(!locked || PlayerHasKey()) {
			if (this.repeatable || (!this.repeatable && !this.oneTimeTriggered)) {
				EnableSwitchPopup ();
			}
		}
	}


	private void EnableSwitchPopup(){
		gameObject.transform.FindChild ("Info").gameObject.SetActive (true);
	}


	public override void OnTriggerExitPlayer (CCPlayer player)
	{
		playerInSwitchList.Remove (player);
		gameManager.GetInputManager ().setActionType (player, ActionType.SHOOT);
		if (playerInSwitchList.Count <= 0) {
			DisableSwitchPopup ();
		}
    }

	private void DisableSwitchPopup(){
		gameObject.transform.FindChild ("Info").gameObject.SetActive (false);
	}

    public override void OnTriggerEnterBullet (CCBullet bullet)
    {
        if (hittable && !activated && !locked)
        {
            Hit(1, false, bullet.shooter);
            bullet.CCDestroy();
        }
    }

    public bool PlayerUseSwitch(CCPlayer player)
	{
		bool return_var = false;
		// Iterates over a copy because OnTriggerExitPlayer removes players from the list; players
		// whose collider no longer overlaps are treated as having left, and only the given player
		// can toggle.
		foreach (CCPlayer p in new List<CCPlayer>(playerInSwitchList)) {
			if (! p.boxCollider.bounds.Intersects (boxCollider.bounds)) {
				OnTriggerExitPlayer (p);
			} else if(p == player && this.IsToggleable()) {
				return_var = this.Toggle ();
			}
		}
		return return_var;
	}


    public bool IsToggleable()
    {
        return this.IsToggleableLocked() || this.IsToggleableUnlocked();
    }
    private bool IsToggleableLocked()
    {
        return this.locked && PlayerHasKey();
    }
    private bool IsToggleableUnlocked()
    {
        // Blocked while the toggle animation plays or while a timed toggle-back is pending.
        return !switchAnimationRunning && !IsInvoking("Toggle");
    }

    public bool Toggle()
    {
        // A locked switch spends its use on unlocking: the key is consumed and the lock cleared,
        // but the switch is not toggled.
        if (locked)
        {
            if (PlayerHasKey())
            {
                ConsumeKey();
                UnlockSwitch();
                return true;
            }
            return false;
        }
        else if (IsToggleableUnlocked())
        {
            if (repeatable)
            {
                ToggleSwitch();
                return true;
            }
            else if (!oneTimeTriggered)
            {
                DisableSwitchPopup();
                oneTimeTriggered = true;
                ToggleSwitch();
                return true;
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    private void ToggleSwitch()
    {
        this.animator.SetTrigger("Toggle");
        Play3dAudio(useSwitchSound, false);
        this.switchAnimationRunning = true;
    }


    public bool PlayerHasKey()
    {
        return CCGameManager.GetInstance().PlayerHasRightKey(this.requiredKeyType);
    }

    public void ConsumeKey()
    {
        CCGameManager.GetInstance().PlayerConsumeKey(this.requiredKeyType);
    }

    public void Activate () 
    {
        activated = true;
        switchAnimationRunning = false;
        // Trigger and the timed return are skipped while a toggle-back is already scheduled.
        if (!IsInvoking("Toggle"))
        {
            Trigger();
			// For toggleBackDuration 6, the tick pitch starts at 1.0, rises to 1.2 at 3 s and to
			// 1.4 at 4 s, and Toggle runs at 6 s.
			if(toggleBackDuration >= 1f) {
				this.GetComponent<AudioSource>().pitch = 1;
				this.Invoke("TickSoundIncreaseSpeed", toggleBackDuration / 2);
				this.Invoke("TickSoundIncreaseSpeed", toggleBackDuration / 1.5f);
				this.Invoke ("Toggle", toggleBackDuration);
				this.GetComponent<AudioSource>().clip = tickSound;
				this.GetComponent<AudioSource>().loop = true;
				this.GetComponent<AudioSource>().Play ();
			}
		}
    }

    public void TickSoundIncreaseSpeed()
    {
        this.GetComponent<AudioSource>().pitch += 0.2f;
    }

    public void Deactivate() 
    {
        activated = false;
        switchAnimationRunning = false;
		// Stops the looping tick sound that Activate started.
		if(toggleBackDuration >= 1f) {
			this.GetComponent<AudioSource>().Stop();
		}
		if (!activateOnly) {
			Trigger ();
		}

    }

    public override void TriggerImpl()
    {
        UnlockSwitch ();
    }

    private void UnlockSwitch() {
        if (locked) {
            poolManager.Spawn(unlockParticle, transform.position, Quaternion.identity, gameObject.transform);
            Play3dAudio(unlockSound, false);
            this.locked = false;
        }
    }

	public override void Hit (int damage, bool facingRight, GameObject offender)
    {
        // Acts only on a hittable switch that is inactive, unlocked and not animating; bullets
        // reach it through OnTriggerEnterBullet, which also removes the bullet.
        if (hittable && !activated && !switchAnimationRunning && !locked)
        {
            Toggle();

            poolManager.Spawn(hitParticle, transform.position, Quaternion.identity, gameManager.transform);
        }
    }

	public override void CCUpdate ()
	{
        base.CCUpdate();
        this.animator.SetBool("Activated", activated);
        this.animator.SetBool("Locked", locked);
        this.animator.SetBool("ActivateOnly", activateOnly);
    }
}
