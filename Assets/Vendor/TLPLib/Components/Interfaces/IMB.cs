namespace com.beltelor.LORVARELLib.Components.Interfaces {
  // Markers naming the engine messages a behaviour takes.
  public interface IMB_Awake { void Awake(); }
  public interface IMB_Start { void Start(); }
  public interface IMB_OnEnable { void OnEnable(); }
  public interface IMB_Update { void Update(); }
  public interface IMB_FixedUpdate { void FixedUpdate(); }
}
