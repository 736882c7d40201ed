/*
 * Shows a modal message and returns a future that completes on the first click, with true for yes
 * and false for no.
 */
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Dialog {
  /// <summary>
  /// A modal message with a yes button and an optional no button; either one closes it.
  /// </summary>
  public class ModalDialog : MonoBehaviour {
    public enum ButtonColor { ORANGE, GREEN }

    public Text message;
    public UIClickForwarder yes, no;
    public Text yesText, noText;
    public Image yesImage;

    public Future<bool> show(string text, string yesLabel, Option<string> noLabel, ButtonColor color, int height) {
      message.text = text;
      yesText.text = yesLabel;
      yesImage.color = color == ButtonColor.ORANGE ? new Color(1f, .55f, 0f) : new Color(.2f, .8f, .2f);
      var rt = (RectTransform) transform;
      // Only the height changes; the width the layout gave is kept.
      rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
      // With no no-label the no button is hidden, so only yes can answer.
      no.gameObject.SetActive(noLabel.isSome);
      foreach (var label in noLabel) noText.text = label;
      return Future.a<bool>(p => {
        yes.onClick.subscribe(_ => close(p, true));
        no.onClick.subscribe(_ => close(p, false));
      });
    }

    void close(Promise<bool> p, bool answer) {
      // The dialog is destroyed when it is answered, so each instance is shown once.
      Destroy(gameObject);
      p.complete(answer);
    }
  }
}
