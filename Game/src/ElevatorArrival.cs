/*
 * Start launches a single coroutine. It waits openDelay, opens every assigned door, then waits for
 * the slowest door plus startMoveDelay before handing the route to the character.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Сценарий «прилёта» в лифте: через заданное время створки
/// открываются, а затем персонаж выходит по заданному маршруту
/// с помощью компонента <see cref="NavMeshRoute"/>.
/// </summary>
public class ElevatorArrival : MonoBehaviour
{
    [Tooltip("Створки дверей лифта.")]
    [SerializeField] private OpenableObject[] doors;

    [Header("Персонаж")]
    [Tooltip("Персонаж, который выйдет из лифта после открытия дверей.")]
    [SerializeField] private NavMeshRoute character;
    [Tooltip("Через сколько секунд после старта игры открываются двери лифта.")]
    [SerializeField] private float openDelay = 10f;

    [Tooltip("Дополнительная пауза после полного открытия дверей, прежде чем персонаж пойдёт.")]
    [SerializeField] private float startMoveDelay = 0.3f;

    [Tooltip("Маршрут персонажа после выхода из лифта.")]
    [SerializeField] private List<NavMeshRoute.RoutePoint> route = new List<NavMeshRoute.RoutePoint>();
    private void Start()
    {
        StartCoroutine(Sequence());
    }

    private IEnumerator Sequence()
    {
        yield return new WaitForSeconds(openDelay);

        float maxOpenTime = 0f;

        foreach (OpenableObject door in doors)
        {
            if (door == null)
                continue;

            door.Open();

            // A door's opening time is taken as 1 / speed. With speeds 2 and 0.5 the waits are 0.5
            // s and 2 s, so the pause below is 2 + 0.3 = 2.3 s. Doors with zero or negative speed
            // add nothing, and if none count, only startMoveDelay is waited.
            if (door.speed > 0f)
                maxOpenTime = Mathf.Max(maxOpenTime, 1f / door.speed);
        }

        yield return new WaitForSeconds(maxOpenTime + startMoveDelay);

        if (character != null)
            character.SetRoute(route, true);
        else
            Debug.LogWarning(name + ": ElevatorArrival — не назначен персонаж (Character).", this);
    }
}
