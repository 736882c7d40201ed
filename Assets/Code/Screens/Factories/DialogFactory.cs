using Assets.Code.Screens.Dialog;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Screens.Factories {
  /// <summary>
  /// Opens modal dialogs as copies of one dialog prefab under the given parent.
  /// </summary>
  public class DialogFactory {
    readonly ModalDialog prefab;
    readonly Transform parent;

    public DialogFactory(ModalDialog prefab, Transform parent) {
      this.prefab = prefab;
      this.parent = parent;
    }

    public Future<bool> createShortInfo(
      string text, string buttonText = "OK",
      ModalDialog.ButtonColor buttonColor = ModalDialog.ButtonColor.GREEN, int height = 300
    ) => prefab.clone(transform: parent).show(text, buttonText, F.none<string>(), buttonColor, height);

    // The future says yes (true) or no (false).
    public Future<bool> createYesNo(string text) =>
      prefab.clone(transform: parent).show(text, "Yes", F.some("No"), ModalDialog.ButtonColor.GREEN, 300);
  }
}
