/*
 * An otherwise empty 2D layer whose OnAdded hook does nothing.
 */
using asd;
using FairyScroll.GUI.Game.Layer;


namespace FairyScroll.GUI.Game.Layer {
internal class Azure : Layer2D {
  protected override void OnAdded()    {  }
}
}
