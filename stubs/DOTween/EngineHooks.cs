// Stand-in for DOTween's per-frame update: the engine core's tween hooks.
namespace UnityEngine
{
    public static partial class Engine
    {
        static partial void StepTweens(float deltaTime) => DG.Tweening.DOTween.Step(deltaTime);

        static partial void ResetTweens() => DG.Tweening.DOTween.Reset();
    }
}
