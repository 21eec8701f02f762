/*
 * Each frame casts a ray forward from the player's mouse-look transform and passes the hit or miss
 * to virtual hooks that subclasses override. GetFormattedMessage builds the coloured key prompt
 * the HUD shows.
 */
using UnityEngine;

public class UseBehaviour : MonoBehaviour
{
    [Header("Player")]
    public Player player;

    [Header("General")]
    public LayerMask layerMask;
    public float rayDistance = 2;
    /// <summary>
    /// Collide lets the ray stop on trigger colliders as well as solid ones.
    /// </summary>
    public QueryTriggerInteraction triggerInteraction = QueryTriggerInteraction.Collide;

    [Header("HUD")]
    public UseHUDBehaviour hud;
    public IUseableHUD useableHUD;

    private Transform lookOrigin;
    private Vector3 originPosition;
    private Vector3 direction;

    public virtual void Start()
    {
        useableHUD = hud.GetComponent<IUseableHUD>();
        // Update reads this cached transform every frame, so it must be set here first.
        lookOrigin = player.Camera.GetMouseLook();
    }

    private void Update()
    {
        originPosition = lookOrigin.position;
        direction = lookOrigin.TransformDirection(Vector3.forward);

        // The hooks run every frame, not only when the hit target changes.
        if (Physics.Raycast(originPosition, direction, out var hit, rayDistance, layerMask, triggerInteraction))
        {
            OnRaycastHit(hit);
        }
        else
        {
            OnRaycastMiss();
        }
    }

    public virtual void OnRaycastHit(RaycastHit hit)
    {
    }

    public virtual void OnRaycastMiss()
    {
    }

    public string GetFormattedMessage(string message, bool canUse, string actionMapName, string actionName)
    {
        var key = player.data.GetActionKeyText(actionMapName, actionName);
        var color = GameManager.Instance.gameData.GetUseableKeyColor(canUse);

        // For example, key "E", color "FFFFFF" and message "Open" give "<color=#FFFFFF>[E]</color>
        // Open", so the color must be hex without the leading '#'.
        return $"<color=#{color}>[{key}]</color> {message}";
    }
}
