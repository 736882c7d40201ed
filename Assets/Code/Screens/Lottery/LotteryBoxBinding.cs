/*
 * Holds scene references for one lottery box, including its tweens, opening particle effects,
 * shine, glitter, box object and car button, plus a flag for whether it has been opened.
 */
using Assets.Code.MainMenu;
using DG.Tweening;
using UnityEngine;
namespace Assets.Code.Screens.Lottery {
  public class LotteryBoxBinding : MonoBehaviour {
    public DOTweenAnimation boxDoTween;
    public DOTweenAnimation boxShake;

    public ParticleSystem openingFlash;
    public ParticleSystem openingFlashBang;

    public Transform spinningShine;
    public ParticleSystem glitter;

    public GameObject box;

    public CarButtonLottery carButton;
    public bool opened;
  }
}
