/*
 * An empty abstract ScriptableObject base that gives data assets a common parent type.
 */
using UnityEngine;

public abstract class GameDataBehaviour : ScriptableObject
{
}
