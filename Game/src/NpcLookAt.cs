using UnityEngine;

/// <summary>
/// Вешается на корень NPC. Если назначена цель и она ближе stopDistance —
/// NPC поворачивает к ней голову и, если надо, корпус.
/// </summary>
public class NpcLookAt : MonoBehaviour
{
    [Tooltip("Кость головы модели. Если пусто и риг Humanoid — найдётся сама.")]
    [SerializeField] private Transform headBone;
    [Tooltip("На сколько градусов голова может отвернуться от корпуса.")]
    [SerializeField] private float maxHeadAngle = 60f;
    [Tooltip("Скорость доворота головы (чем больше, тем резче).")]
    [SerializeField] private float headTurnSpeed = 5f;
    [Tooltip("Скорость разворота корпуса, градусов в секунду.")]
    [SerializeField] private float bodyTurnSpeed = 180f;
    [Tooltip("Если цель дальше этого расстояния — NPC перестаёт смотреть на неё.")]
    [SerializeField] private float stopDistance = 4.5f;

    private Transform target;
    private float lookWeight;
    private bool bodyTurning;

    /// <summary>Назначить цель — сюда будет смотреть NPC.</summary>
    public void LookAt(Transform newTarget) => target = newTarget;

    /// <summary>Перестать смотреть на цель.</summary>
    public void StopLooking()
    {
        target = null;
        bodyTurning = false;
    }

    private void Awake()
    {
        if (headBone == null)
        {
            Animator anim = GetComponentInChildren<Animator>();
            if (anim != null && anim.isHuman)
                headBone = anim.GetBoneTransform(HumanBodyBones.Head);
        }

        if (headBone == null)
            Debug.LogWarning(name + ": NpcLookAt не знает кость головы — назначьте Head Bone в инспекторе.", this);
    }

    // Голова доворачивается в LateUpdate — уже после анимации, поверх неё.
    private void LateUpdate()
    {
        // Squared distances avoid a square root, so 4.5 m compares against 20.25. lookingNow also
        // requires headBone, so the head code below never runs without one.
        bool lookingNow = target != null && headBone != null
             && (target.position - transform.position).sqrMagnitude < stopDistance * stopDistance;

        // Плавно «включаемся» и «отключаемся» — голова не дёргается, выходя из анимации
        lookWeight = Mathf.MoveTowards(lookWeight, lookingNow ? 1f : 0f, headTurnSpeed * Time.deltaTime);
        // Exits only once the weight has faded to zero, so the head first eases back into the
        // animation.
        if (!lookingNow && lookWeight <= 0f)
        {
            bodyTurning = false;
            return;
        }

        // The body turns only while the target is in range. During the fade-out only the head
        // moves.
        if (lookingNow)
            TurnBodyIfBehind();

        ApplyHeadLook();
    }

    /// <summary>Если цель за пределами угла головы — докручиваем корпус.</summary>
    private void TurnBodyIfBehind()
    {
        Vector3 toTarget = target.position - transform.position;
        toTarget.y = 0f;
        if (toTarget.sqrMagnitude < 0.0001f)
            return;

        float angle = Vector3.SignedAngle(transform.forward, toTarget, Vector3.up);

        // Body turning starts past maxHeadAngle and continues until within 5 degrees, so the body
        // does not stop at the edge of the head's reach.
        if (Mathf.Abs(angle) > maxHeadAngle)
            bodyTurning = true;

        if (!bodyTurning)
            return;

        // The step is capped at the remaining angle, so the body never overshoots.
        float step = Mathf.Sign(angle) * Mathf.Min(bodyTurnSpeed * Time.deltaTime, Mathf.Abs(angle));
        transform.Rotate(0f, step, 0f, Space.World);

        if (Mathf.Abs(angle) < 5f)
            bodyTurning = false;
    }

    /// <summary>Поворачивает кость головы к цели, не выходя за maxHeadAngle.</summary>
    private void ApplyHeadLook()
    {
        // With no target the head looks along the body's forward, which gives no offset.
        Vector3 direction = target != null ? target.position - headBone.position : transform.forward;
        if (direction.sqrMagnitude < 0.0001f)
            return;

        // Насколько наше направление отличается от направления цели
        Quaternion delta = Quaternion.FromToRotation(transform.forward, direction.normalized);
        delta = Quaternion.RotateTowards(Quaternion.identity, delta, maxHeadAngle);

        // The clamped offset is applied on top of the animated rotation every frame and scaled by
        // lookWeight.
        headBone.rotation = Quaternion.Slerp(Quaternion.identity, delta, lookWeight) * headBone.rotation;
    }
}
