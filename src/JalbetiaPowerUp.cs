/*
 * Runs the two-stage particle effect of a character power-up and then removes itself. SetData
 * spawns the charge effect 1.35 units above the model. After 2 unscaled seconds, that effect is
 * stopped and the finish effect starts at the model's position. One second later both are stopped
 * and the component is destroyed, and disabling it ends the effect early the same way.
 */
using UnityEngine;

public class JalbetiaPowerUp : MonoBehaviour
{
    enum AnimState { Charge, Finish }

    Transform modelTransform;
    AnimState state;
    PoolableParticles particlesCharge, particlesFinish;
    private float timerParticleStart = 2f, timerParticleFinish = 1f;

    /// <summary>
    /// Must run before the first Update, as Background3DEnabler does right after AddComponent.
    /// </summary>
    public void SetData(Transform tr)
    {
        modelTransform = tr;
        particlesCharge = MonoBehaviorSingleton<EffectsFactory>.Instance.GetEffect("LevelUpEffectNeo");
        particlesCharge.transform.position = modelTransform.position + Vector3.up * 1.35f;

        state = AnimState.Charge;
    }

    void Update()
    {
        switch (state)
        {
            case AnimState.Charge: Charge(); break;
            case AnimState.Finish: Finish(); break;
        }
    }

    void Charge()
    {
        timerParticleStart -= Time.unscaledDeltaTime;
        if (timerParticleStart <= 0f)
        {
            particlesCharge.ForceStop();

            particlesFinish = MonoBehaviorSingleton<EffectsFactory>.Instance.GetEffect("LevelUpEffect");
            particlesFinish.transform.position = modelTransform.position;

            state = AnimState.Finish;
        }
    }

    void Finish()
    {
        timerParticleFinish -= Time.unscaledDeltaTime;
        if (timerParticleFinish <= 0f)
        {
            DestroyAnim();
        }
    }

    void DestroyAnim()
    {
        if (particlesFinish)
        {
            particlesFinish.ForceStop();
        }
        if (particlesCharge)
        {
            particlesCharge.ForceStop();
        }
        Destroy(this);
    }

    void OnDisable()
    {
        DestroyAnim();
    }
}
