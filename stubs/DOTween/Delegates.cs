// Stand-in for DOTween's delegate types: TweenCallback (the OnComplete/OnStart/... callbacks) and the
// getter and setter of a value tween (DOTween.To).
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
