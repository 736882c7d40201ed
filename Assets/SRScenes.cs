/// <summary>
/// The project's scenes by build index (generated).
/// </summary>
public enum SRScenes {
  Empty = 1
}
