namespace FairyScroll.GUI
{
  /// <summary>
  /// Controller kinds; UnknownCtrl is for any pad not recognised.
  /// </summary>
  public enum CtrlType {
    KeyBoard, XBox, PS4, UnknownCtrl
  }

  /// <summary>
  /// Button indices for one pad layout; AnalogYInv flips the Y axis.
  /// </summary>
  /// <summary>
  /// Sections measured with the engine's profiler.
  /// </summary>
  enum ProfilerIndex {
    Logic
  }

  struct PadButtonSet {
    public int Up;
    public int Down;
    public int Left;
    public int Right;
    public int Z;
    public int X;
    public int Esc;
    public int Space;
    public int AnalogX;
    public int AnalogY;
    public bool AnalogYInv;
  }
}
