/*
 * StartRoute stops any running route and then starts the FollowRoute coroutine. For each point,
 * FollowRoute sets the speed and destination, waits for the path, then checks every frame for one
 * of three exits: flat distance to the path end, remainingDistance, or a stuck timer. After an
 * exit it clears the path, raises OnPointReached, and may turn and wait. The routeRoutine field is
 * shared: IsMoving reads it, and StopRoute clears it and restores the agent's speed and rotation.
 * Update separately drives the animator's walk bool from measured displacement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Водит персонажа по маршруту из точек через NavMeshAgent: скорость, ожидание и разворот на каждой точке.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
public class NavMeshRoute : MonoBehaviour
{
    /// <summary>
    /// Serializable so the route can be edited as a list in the inspector. Entries with a null
    /// point are skipped.
    /// </summary>
    [Serializable]
    public class RoutePoint
    {
        [Tooltip("Точка, к которой идём.")]
        public Transform point;
        [Tooltip("Скорость движения к этой точке, м/с. 0 и меньше — обычная скорость агента.")]
        public float moveSpeed;
        [Tooltip("Сколько секунд стоять на этой точке, прежде чем идти дальше.")]
        public float waitTime;
        [Tooltip("После прибытия повернуть корпус туда, куда смотрит сама точка (её синяя ось Z).")]
        public bool facePointDirection;
    }

    [Tooltip("Маршрут по умолчанию. Можно заменить извне через SetRoute.")]
    [SerializeField] private List<RoutePoint> route = new List<RoutePoint>();
    [Tooltip("Пойти по маршруту сразу при старте сцены.")]
    [SerializeField] private bool playOnStart;
    [Tooltip("Расстояние, на котором точка маршрута считается достигнутой. Меньше 0.1 не имеет смысла: агент не встаёт точнее и начинает подруливать.")]
    [SerializeField, Min(0.1f)] private float arriveDistance = 0.3f;
    [Tooltip("Скорость разворота корпуса на точке, градусов в секунду.")]
    [SerializeField] private float turnToPointSpeed = 180f;
    [Tooltip("За сколько метров до точки корпус начинает заворачивать в её направление (для точек с Face Point Direction).")]
    [SerializeField] private float turnBlendDistance = 1.5f;

    [Header("Анимация")]
    [Tooltip("Аниматор персонажа. Если не задан — ищется на этом объекте и в детях.")]
    [SerializeField] private Animator animator;
    [Tooltip("Имя bool-параметра ходьбы в аниматоре.")]
    [SerializeField] private string walkParameter = "walk";
    [Tooltip("Минимальная скорость агента (м/с), при которой включается анимация ходьбы.")]
    [SerializeField] private float walkAnimationMinSpeed = 0.05f;

    [Header("Отладка")]
    [Tooltip("Писать в консоль ключевые события маршрута: старт отрезка, статус пути, прогресс, причину остановки.")]
    [SerializeField] private bool debugLogs;

    /// <summary>
    /// The index is the position in the route list, so skipped null entries still count.
    /// OnRouteCompleted fires only when the loop ends on its own, never after StopRoute.
    /// </summary>
    public event Action<int, RoutePoint> OnPointReached;
    public event Action OnRouteCompleted;

    private NavMeshAgent agent;
    private Coroutine routeRoutine;
    /// <summary>
    /// Captured once in Awake. Used when a point's moveSpeed is 0 or less, and restored when a
    /// route stops or finishes.
    /// </summary>
    private float defaultSpeed;
    private Vector3 lastPosition;
    private float stillTimer;

    /// <summary>Идёт ли прямо сейчас по маршруту.</summary>
    public bool IsMoving => routeRoutine != null;


    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        defaultSpeed = agent.speed;
        lastPosition = transform.position;

        // With autoBraking off the agent keeps its speed near each point. Arrival is decided by
        // this script's thresholds, and FollowRoute zeroes the velocity itself.
        agent.autoBraking = false;

        if (animator == null)
            animator = GetComponentInChildren<Animator>();
    }

    private void Start()
    {
        if (playOnStart)
            StartRoute();
    }

    private void Update()
    {
        UpdateWalkAnimation();
    }

    /// <summary>Включает ходьбу по фактической скорости агента, а не по факту корутины.</summary>
    private void UpdateWalkAnimation()
    {
        // Skipped when deltaTime is zero, for example when paused, to avoid dividing by zero.
        if (Time.deltaTime <= 0f)
            return;

        // Speed is measured from displacement. Moving 0.02 m in a 0.02 s frame gives 1 m/s, which
        // is above the default 0.05 threshold.
        float actualSpeed = (transform.position - lastPosition).magnitude / Time.deltaTime;
        lastPosition = transform.position;

        // hasPath is false after ResetPath, so pauses between points stop the walk animation.
        bool walking = agent.enabled
             && agent.isOnNavMesh
             && agent.hasPath
             && !agent.isStopped
             && actualSpeed > walkAnimationMinSpeed;

        if (walking)
        {
            stillTimer = 0f;
            SetWalking(true);
        }
        else
        {
            stillTimer += Time.deltaTime;
            
            // The 0.1 s delay keeps short slow frames from making the walk bool flicker.
            if (stillTimer > 0.1f)
                SetWalking(false);
        }
    }

    /// <summary>Заменяет маршрут и, если нужно, сразу запускает его.</summary>
    public void SetRoute(List<RoutePoint> points, bool startImmediately = true)
    {
        // Stores the caller's list object itself. If a route is already running and
        // startImmediately is false, FollowRoute reads this new list from its current index
        // onward.
        route = points;
        if (startImmediately)
            StartRoute();
    }

    /// <summary>Запускает обход маршрута с первой точки, предварительно прервав текущий.</summary>
    public void StartRoute()
    {
        // Stopping first means only one coroutine drives the agent. An empty route or an agent off
        // the mesh still stops the previous route.
        StopRoute();

        if (route == null || route.Count == 0)
            return;

        // SetDestination needs the agent to be placed on a NavMesh.
        if (!agent.isOnNavMesh)
        {
            Debug.LogWarning(name + ": агент не стоит на NavMesh, маршрут не запущен.", this);
            return;
        }

        routeRoutine = StartCoroutine(FollowRoute());
    }

    /// <summary>Останавливает текущий маршрут и сбрасывает путь.</summary>
    public void StopRoute()
    {
        // Does nothing when no route is running, so the agent's settings are left alone.
        if (routeRoutine == null)
            return;

        StopCoroutine(routeRoutine);
        routeRoutine = null;

        agent.speed = defaultSpeed;
        // BlendFacing may have left rotation turned off mid-segment. ResetPath is only called
        // while the agent is on the mesh.
        agent.updateRotation = true;
        if (agent.isOnNavMesh)
            agent.ResetPath();
    }

    private IEnumerator FollowRoute()
    {
        // route.Count is read on every iteration.
        for (int i = 0; i < route.Count; i++)
        {
            RoutePoint routePoint = route[i];
            if (routePoint.point == null)
                continue;

            agent.isStopped = false;
            // For example, a moveSpeed of 0 falls back to the agent's own speed captured in Awake.
            agent.speed = routePoint.moveSpeed > 0f ? routePoint.moveSpeed : defaultSpeed;
            agent.SetDestination(routePoint.point.position);

            // Paths are computed asynchronously. pathEndPosition and remainingDistance mean
            // nothing until pathPending clears.
            while (agent.pathPending)
                yield return null;

            // Порог прибытия не меньше stoppingDistance агента и 0.1 м.
            float arrive = Mathf.Max(agent.stoppingDistance, arriveDistance, 0.1f);

            if (debugLogs)
            {
                // A gap larger than the threshold means the path ends short of the point itself.
                float endGap = FlatDistance(agent.pathEndPosition, routePoint.point.position);
                Debug.Log($"[{name}] → точка {i} '{routePoint.point.name}': путь {agent.path.status}, " +
                          $"конец пути в {endGap:F2} м от точки, идти {FlatDistance(transform.position, agent.pathEndPosition):F2} м, " +
                          $"скорость {agent.speed:F1}, порог прибытия {arrive:F2}", this);
                if (endGap > arrive)
                    Debug.LogWarning($"[{name}] точка {i} '{routePoint.point.name}' недостижима точно " +
                                     "(вне NavMesh / у стены / в carve-зоне) — иду к ближайшему месту.", this);
            }

            // Расстояния считаются по горизонтали.
            float stuckTimer = 0f, logTimer = 0f;
            // Used by the stuck check, which compares positions frame to frame.
            Vector3 previousPosition = transform.position;

            while (true)
            {
                // Measuring to the path end, not the point, lets an unreachable point still count
                // as reached at the nearest reachable spot.
                float distance = FlatDistance(transform.position, agent.pathEndPosition);
                if (distance <= arrive)
                {
                    if (debugLogs)
                        Debug.Log($"[{name}] ← точка {i}: выход по «дошёл до конца пути», " +
                                  $"до самой точки осталось {FlatDistance(transform.position, routePoint.point.position):F2} м", this);
                    break;
                }

                if (routePoint.facePointDirection)
                    BlendFacing(routePoint.point, distance);

                // Second exit: the distance left along the path, which is not flattened, checked
                // only when no path is pending.
                if (!agent.pathPending && agent.remainingDistance <= arrive)
                {
                    if (debugLogs)
                        Debug.Log($"[{name}] ← точка {i}: выход по «remainingDistance», " +
                                  $"до самой точки осталось {FlatDistance(transform.position, routePoint.point.position):F2} м", this);
                    break;
                }

                // Фолбек от залипания: даже если путь недостижим полностью — не застреваем.
                float moved = (transform.position - previousPosition).magnitude;
                previousPosition = transform.position;
                // The 0.05 m/s limit is scaled to the frame. At dt 0.02 a frame counts as still
                // below 0.001 m. Any larger move resets the timer, so 1.5 s of stillness in a row
                // is needed.
                stuckTimer = moved < 0.05f * Time.deltaTime ? stuckTimer + Time.deltaTime : 0f;
                if (stuckTimer > 1.5f)
                {
                    if (debugLogs)
                        Debug.Log($"[{name}] ← точка {i}: выход по «stuckTimer: 1.5 с без движения», " +
                                  $"до самой точки осталось {FlatDistance(transform.position, routePoint.point.position):F2} м", this);
                    break;
                }

                if (debugLogs)
                {
                    logTimer += Time.deltaTime;
                    // Progress is logged at most every 0.5 s.
                    if (logTimer > 0.5f)
                    {
                        logTimer = 0f;
                        Debug.Log($"[{name}] … до конца пути {FlatDistance(transform.position, agent.pathEndPosition):F2} м, " +
                                  $"remaining {agent.remainingDistance:F2}, velocity {agent.velocity.magnitude:F2} м/с, " +
                                  $"смещение {(Time.deltaTime > 0f ? moved / Time.deltaTime : 0f):F2} м/с", this);
                    }
                }

                yield return null;
            }

            // Точку засчитываем по прибытию; после неё корпус и анимация свободны — можно повернуться и постоять.
            agent.updateRotation = true;
            // Clearing the path and zeroing the velocity stops leftover motion, which autoBraking
            // would otherwise have damped. It also makes hasPath false for the walk animation.
            agent.ResetPath();
            agent.velocity = Vector3.zero;
            // Raised before any turn or wait, as soon as the point counts as reached.
            OnPointReached?.Invoke(i, routePoint);

            if (routePoint.facePointDirection)
                yield return TurnTo(routePoint.point.forward);

            if (routePoint.waitTime > 0f)
                yield return new WaitForSeconds(routePoint.waitTime);
        }

        agent.speed = defaultSpeed;
        // Cleared before the event, so IsMoving is false in handlers, and a StartRoute inside a
        // handler starts a new coroutine rather than stopping this one.
        routeRoutine = null;
        OnRouteCompleted?.Invoke();
    }
    private void SetWalking(bool walking)
    {
        if (animator != null)
            animator.SetBool(walkParameter, walking);
    }

    /// <summary>Заворачивает корпус в сторону точки поверх движения по пути, по мере подхода.</summary>
    private void BlendFacing(Transform point, float distanceLeft)
    {
        // Outside the blend range the agent turns the body to follow its path.
        if (distanceLeft > turnBlendDistance)
        {
            agent.updateRotation = true; // далеко от точки — корпус целиком у агента
            return;
        }

        Vector3 target = point.forward;
        target.y = 0f;
        // A point facing straight up or down flattens to zero, and LookRotation cannot use a zero
        // vector.
        if (target.sqrMagnitude < 0.0001f)
            return;

        // The agent stops rotating so this script's writes to the rotation are not overwritten.
        agent.updateRotation = false;

        Vector3 heading = agent.velocity;
        heading.y = 0f;
        // The heading comes from velocity. When the agent is almost still, the current rotation is
        // kept.
        Quaternion pathDirection = heading.sqrMagnitude > 0.001f ? Quaternion.LookRotation(heading) : transform.rotation;

        // For example, with turnBlendDistance 1.5 and 0.75 m left, the weight is 0.5, halfway
        // between the path heading and the point's facing.
        float weight = 1f - distanceLeft / turnBlendDistance; // 0 вдали от точки → 1 на ней
        Quaternion desired = Quaternion.Slerp(pathDirection, Quaternion.LookRotation(target), weight);
        // The turn is capped per frame: 180°/s at dt 0.02 allows 3.6°.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, desired, turnToPointSpeed * Time.deltaTime);
    }

    /// <summary>Поворачивает корпус на месте к заданному направлению (используется после прибытия).</summary>
    private IEnumerator TurnTo(Vector3 direction)
    {
        direction.y = 0f;
        if (direction.sqrMagnitude < 0.0001f)
            yield break;

        Quaternion targetRotation = Quaternion.LookRotation(direction);
        // Turns until within 1°, then snaps exactly. A 90° turn at 180°/s takes about 0.5 s.
        while (Quaternion.Angle(transform.rotation, targetRotation) > 1f)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, turnToPointSpeed * Time.deltaTime);
            yield return null;
        }
        transform.rotation = targetRotation;
    }

    /// <summary>
    /// Ignores height, so a vertical offset between the agent and its path or point does not stop
    /// it from arriving.
    /// </summary>
    private static float FlatDistance(Vector3 a, Vector3 b)
    {
        a.y = 0f;
        b.y = 0f;
        return Vector3.Distance(a, b);
    }
}
