// Stand-in for DOTween: only the callback type that UIManager.gameOverAnimation takes.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
