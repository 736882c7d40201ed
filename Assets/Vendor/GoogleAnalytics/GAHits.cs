namespace com.beltelor.GoogleAnalytics {
  // One GA event hit; a null action or label is left out of the hit.
  public class GAEvent {
    public readonly string category, action, label;

    public GAEvent(string category, string action = null, string label = null) {
      this.category = category;
      this.action = action;
      this.label = label;
    }
  }

  // One GA screen (app) view hit.
  public class GAAppView {
    public readonly string screenName;

    public GAAppView(string screenName) { this.screenName = screenName; }
  }

  // One GA user-timing hit.
  public class GATiming {
    public readonly string category, variable, label;
    public readonly long timeMs;

    public GATiming(string category, string variable, long timeMs, string label) {
      this.category = category;
      this.variable = variable;
      this.timeMs = timeMs;
      this.label = label;
    }
  }
}
