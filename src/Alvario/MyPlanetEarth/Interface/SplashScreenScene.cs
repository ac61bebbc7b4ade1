/*
 * Fades the cover image to clear over two seconds after half a second, then back to opaque over
 * one second after a one-second pause, and loads the PlanetMenu scene when both fades finish.
 */
using DG.Tweening;
using JaldaVex;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface
{
    public class SplashScreenScene : MonoBehaviour
    {
        [SerializeField] private Image _screenCover;
        
        void Start()
        {
            Sequence fading = DOTween.Sequence();
        
            fading.Append(_screenCover.DOFade(0, 2).SetDelay(0.5f).SetEase(Ease.OutCubic));
            fading.Append(_screenCover.DOFade(1.0f, 1).SetDelay(1.0f).SetEase(Ease.OutCubic));

            fading.OnComplete(
                () =>
                {
                    ResourceManager.Instance.LoadScene("PlanetMenu");
                }
            );
        }
    }
}
