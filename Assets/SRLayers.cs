/// <summary>
/// The project's layers by Unity layer index (generated).
/// </summary>
public enum SRLayers {
  UI = 5,
  Enemy = 8
}
