using UnityEngine;
using Game.Audio;
using UnityEngine.Localization;

[DisallowMultipleComponent]
[RequireComponent(typeof(Collider))]
public class UseableBehaviour : MonoBehaviour, IUseable
{
    public bool isHidden;

    [Header("General")]
    public bool canUse = true;

    [Header("UI")]
    public LocalizedString message;

    [Header("Effects")]
    public bool useSFX = true;
    public UseableEffectsData effectsData;

    /// <summary>
    /// Each useable makes its own audio source under its own transform, so the sound comes from the
    /// object.
    /// </summary>
    public virtual void Start()
    {
        // A copy of the shared asset keeps this object's source.
        effectsData = Instantiate(effectsData);
        effectsData.Initialize(transform);
    }

    public virtual bool CanUse() => canUse;

    public virtual string GetMessage() => message.GetLocalizedString();

    public virtual bool IsHidden() => isHidden;

    /// <summary>
    /// A disabled useable ignores use requests and OnUse never runs for it.
    /// </summary>
    public void Use(Player player)
    {
        if (!canUse) return;
        OnUse(player);
    }

    public virtual void OnUse(Player player)
    {
        // Реализация в классах-наследниках
    }

    /// <summary>
    /// Гибкий способ проиграть звук: либо переданный извне (для переопределения),
    /// либо из effectsData, если не передан.
    /// </summary>
    public void PlaySFX(AudioClip clip = null)
    {
        // With useSFX off, nothing plays, even for a clip passed in.
        if (!useSFX) return;

        if (clip == null)
            effectsData.PlaySFX();
        else
            effectsData.PlaySFX(clip);
    }
}
