using System.Collections.Generic;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens {
  /// <summary>
  /// Shows one screen at a time; a screen that is left goes onto the history when its disable
  /// says so, and back returns to the last one.
  /// </summary>
  public class ScreenController {
    readonly RxRef<Screen> _active;
    readonly Stack<Screen> history = new Stack<Screen>();

    public IRxVal<Screen> active => _active;

    public ScreenController(Screen first) {
      _active = new RxRef<Screen>(first);
    }

    public void changeScreen(Screen s) { show(s, true); }

    public void back() {
      if (_active.value.handleBack() || history.Count == 0) return;
      show(history.Pop(), false);
    }

    public void backTo(Screen s) {
      if (!history.Contains(s)) { changeScreen(s); return; }
      while (history.Peek() != s) history.Pop();
      show(history.Pop(), false);
    }

    void show(Screen s, bool record) {
      var current = _active.value;
      if (current == s) return;
      var keep = current.disable(s);
      // Deactivated even when kept, so the screen gets OnEnable when it comes back.
      current.gameObject.SetActive(false);
      if (record && keep) history.Push(current);
      s.gameObject.SetActive(true);
      _active.value = s;
    }
  }
}
