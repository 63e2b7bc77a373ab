// Stand-in for DOTween: only the callback type that UIManager.gamOverAnimation takes.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
