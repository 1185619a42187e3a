/*
 * When triggered, it runs the base trigger, then switches the Spine animation to a non-looping
 * "die", plays dieSFX through Play3dAudio and spawns dieParticle from the pool at the nest.
 */
using UnityEngine;

[RequireComponent(typeof(SkeletonAnimation))]
public class CCDinoNest : CCObject
{
    public AudioClip dieSFX;
    public ParticleSystem dieParticle;

    public override void TriggerImpl()
    {
        base.TriggerImpl();

        GetComponent<SkeletonAnimation>().loop = false;
        GetComponent<SkeletonAnimation>().AnimationName = "die";

        Play3dAudio(dieSFX);
        poolManager.Spawn(dieParticle, transform.position, Quaternion.identity);
    }
}
