/*
 * Declares an empty component that has no behavior of its own.
 */
using UnityEngine;

public class MLPForceSaveProbes : MonoBehaviour {}
