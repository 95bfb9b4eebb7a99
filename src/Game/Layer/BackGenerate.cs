/*
 * Builds an animated background off screen from a named entry in the Backgrounds data. The
 * constructor creates an offscreen camera and reads the entry's Perspective value. It turns each
 * child element into a positioned, scaled texture object paired with its own frame counter. Each
 * frame, once the layer is in a scene, every object's texture is refreshed from the scene's
 * texture set and its counter advances. The camera's render is exposed as RenderedTexture.
 */
using asd;
using FairyScroll.Core;
using FairyScroll.GUI.Game.Layer;
using System.Collections.Generic;
using System.Linq;

namespace FairyScroll.GUI.Game.Layer {
internal class BackGenerate : Layer2D {
  private CameraObject2D Camera;
  public Texture2D RenderedTexture{get {return Camera.Texture;}}
  public float Perspective{get; private set;}
  public BackGenerate(string bgName) {
    Camera = new CameraObject2D() { IsOffsecreenMode = true, Src = new RectI(default(Vector2DI), Consts.ScreenSizeI) };
    AddObject(Camera);

    var texturectrls = new List<TextureObjectCtrl>();
    //Get Backgrounds
    var backgrounds = Resources.Data["Backgrounds"].ChildNodes.Cast<System.Xml.XmlElement>().First(n => n.Attributes["Name"].Value == bgName);
    //Get All Children
    Perspective = float.Parse(backgrounds.Attributes["Perspective"].Value);
    foreach (System.Xml.XmlNode e in backgrounds) {
      if (e is System.Xml.XmlComment) continue;
      var element = e as System.Xml.XmlElement;
      string TextureName = element.Attributes["Name"].Value;
      Vector2DF pos  = Vector2D.Parse(element.Attributes["Position"].Value).RatioVector();
      float    scale = float.Parse(element.Attributes["Scale"].Value);
      var txt = new TextureObject2D() { Scale   = new Vector2DF(scale, scale),
                                        Position= pos,
                                        TextureFilterType = TextureFilterType.Nearest };
      AddObject(txt);
      // Counters get a random start between 0 and 60, so the pieces animate out of phase.
      texturectrls.Add(new TextureObjectCtrl() { TextureName = TextureName, Count = Helper.GetRand(0, 60), Object = txt });
    }
    TxtObjects = texturectrls.ToArray();
  }

  protected override void OnUpdating() {
    // There is no texture set to read until the layer belongs to a scene.
    if (Scene == null) return;
    string id = (Scene as Scene).Model.TextureSet;
    foreach (var obj in TxtObjects) {
      obj.Object.Texture = Helper.UpdateTexture(id, obj.TextureName, obj.Count);
      obj.Increment();
    }
  }

  class TextureObjectCtrl {
    public TextureObject2D Object;
    public string TextureName;
    public int    Count;
    public void   Increment() { ++Count; }
  }
  IEnumerable<TextureObjectCtrl> TxtObjects;
}
}
