// Stand-in for Unity's fixed-step physics in the player loop (UnityEngine): the engine core's physics hooks.
namespace UnityEngine
{
    public static partial class Engine
    {
        static partial void StepPhysics(float deltaTime) => Physics.Step(deltaTime);

        static partial void ResetPhysics() => Physics.Reset();
    }
}
