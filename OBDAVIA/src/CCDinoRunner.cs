/*
 * Movable platform that starts with its child particle spawners switched off and, when triggered,
 * runs a timed sequence through Invoke. Scream starts at once, the sound and skin-change particle
 * follow at 0.5 s, the Metal skin at 0.8 s and Run at 1.5 s; only Run turns the footsteps on and
 * calls the base TriggerImpl.
 */
using UnityEngine;

public class CCDinoRunner : CCMovablePlatform
{
    public SkeletonAnimation skeletonAnimation;
    public ParticleSystem skinChangeParticle;
    public AudioClip skinChangeSFX;

    public override void   CCStart() {
        base.CCStart();
        ToggleFootsteps(false);
    }


    void ToggleFootsteps(bool activated)
    {
        CCParticleSpawner[] children = GetComponentsInChildren<CCParticleSpawner>();
        for (int i = 0; i < children.Length; i++)
        {
            children[i].enabled = activated;
        }
    }

	public override void TriggerImpl()
	{
        Invoke("Scream", 0.0f);
        Invoke("PlayChangeSkinParticle", 0.5f);
        Invoke("ChangeSkin", 0.8f);
        Invoke("Run", 1.5f);
    }

    public void Scream()
    {
        skeletonAnimation.loop = false;
        skeletonAnimation.AnimationName = "Scream";
    }

    public void PlayChangeSkinParticle()
    {
        Play3dAudio(skinChangeSFX);
        skinChangeParticle.Play();
    }

    public void ChangeSkin()
    {
        skeletonAnimation.skeleton.SetSkin("Metal");
    }

    public void Run()
    {
        skeletonAnimation.loop = true;
        skeletonAnimation.AnimationName = "Run";
        ToggleFootsteps(true);
        // The base trigger is held back until here, so the platform's own trigger behaviour begins
        // 1.5 s after TriggerImpl, once the run loop and footsteps are on.
        base.TriggerImpl();
    }

}
