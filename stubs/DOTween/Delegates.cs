// Stand-in for DOTween (DG.Tweening): the callback, getter and setter delegates.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
