/*
 * Plays an intro logo animation in 3D, then changes to the given scene. A leaf-textured quad drops
 * while swinging until frame 90, then tilts upright by frame 119. From frame 121 the logo texture
 * is drawn on the same quad, fading in until frame 150. At frame 240 the scene changes with a fade
 * whose second duration is the fadein argument.
 */
using asd;
using System;
using System.Linq;

namespace sollavex {
  internal sealed class LogoScene : Scene {
    //こんすたんつ
    const int MCount = 90;
    const int MCount2 = 120;
    const int MCount3 = 150;
    const int MCount4 = 240;

    //こんすたんついんすたんす
    private Texture2D  LeafTexture;
    private Texture2D  LogoTexture;
    private Vector2DF[] Vertex2D;
    private Vector3DF[] Vertex3D;
    private Vector2DF[] UV;
    private readonly float Sqrt2;
    private Scene NextScene;
    private float Fadein;

    int Count = 0;

    public LogoScene(Scene nextScene, float fadein) {
      UV = new Vector2DF[4];
      UV[0] = new Vector2DF(0, 0);
      UV[1] = new Vector2DF(1, 0);
      UV[2] = new Vector2DF(1, 1);
      UV[3] = new Vector2DF(0, 1);
      Sqrt2 = (float)Math.Sqrt(2);
      Vertex2D = new Vector2DF[4];
      Vertex3D = new Vector3DF[4];
      NextScene = nextScene;
      Fadein = fadein;
    }

    protected override void OnRegistered() {
      Engine.File.AddRootPackageWithPassword("sollavex.pack", "PACKAGE_PASSWORD");
      LeafTexture = Engine.Graphics.CreateTexture2D("_sollavexLeafBase.png");
      LogoTexture = Engine.Graphics.CreateTexture2D("_sollavexLogoBase.png");
      // Camera at (0, 5, 20) looking at the origin; the quads are built around the origin.
      var cam = new CameraObject3D {
        FieldOfView = 40,
        Position    = new Vector3DF(0, 5, 20), Focus = new Vector3DF(),
        ZNear = 2, ZFar = 30,
        WindowSize = Engine.WindowSize,
      };
      var layer = new Layer3D();
      layer.AddObject(cam);
      AddLayer(layer);
    }

    protected override void OnUpdating() {
      ++Count;
      Color c;
      if (Count <= MCount) {
        var offset = new Vector2DF();
        float ratio = (float)Count / MCount;
        // The cube root makes the swing advance fast early and slowly near the end; sin(5π·r)
        // gives two and a half swings and returns to 0 at frame 90, as does the vertical drop of
        // 10 units.
        var ratio2 = Math.Pow(ratio, 1.0 / 3);
        var t = (float)Math.Sin(5 * ratio2 * Math.PI);
        offset.Y = 10 * (1 - ratio);
        offset.X = t * (ratio * 0.7f + 0.3f) * 8;

        Vertex2D[0] = new Vector2DF(-3, +Sqrt2);
        Vertex2D[1] = new Vector2DF(3, +Sqrt2);
        Vertex2D[2] = new Vector2DF(3, -Sqrt2);
        Vertex2D[3] = new Vector2DF(-3, -Sqrt2);
        for (int i = 0; i < 4; ++i) {
          Vertex2D[i].Degree += t * 10;
          // Top vertices sit at z = +√2 and bottom ones at -√2, so at frame 90 vertex 0 is (-3,
          // √2, √2).
          Vertex3D[i] = new Vector3DF(offset.X, offset.Y, 0) + new Vector3DF(Vertex2D[i].X, Vertex2D[i].Y, i < 2 ? Sqrt2 : -Sqrt2);
        }
      } else if (Count < MCount2) {
        float ratio = (Count - MCount) / 30.0f;
        for (int i = 0; i < 4; ++i) {
          Vertex2D[i].Length = 2;
          // Each (y, z) pair is a length-2 vector turned from 45° toward 0°. At 45° it gives (√2,
          // √2), matching where the first phase ended; the last value, at frame 119, is 1.5°.
          Vertex2D[i].Degree = 45 * (1 - ratio);
        }
        Vertex3D[0] = new Vector3DF(-3, Vertex2D[0].X, Vertex2D[0].Y);
        Vertex3D[1] = new Vector3DF(3, Vertex2D[1].X, Vertex2D[1].Y);
        Vertex3D[2] = new Vector3DF(3, -Vertex2D[2].X, -Vertex2D[2].Y);
        Vertex3D[3] = new Vector3DF(-3, -Vertex2D[3].X, -Vertex2D[3].Y);
      }

      c = new Color(255, 255, 255);
      (Layers.First() as Layer3D).DrawSpriteAdditionally(
        Vertex3D[0], Vertex3D[1], Vertex3D[2], Vertex3D[3],
        c, c, c, c, UV[0], UV[1], UV[2], UV[3],
        LeafTexture, AlphaBlendMode.Opacity, false, false);
      if (Count > MCount2) {
        // Alpha rises by 8 per frame, e.g. 8 at frame 121 and 240 at frame 150, then holds at 255.
        var alpha = (byte)(Count > MCount3 ? 255 : (Count - MCount2) * 8);
        c = new Color(255, 255, 255, alpha);
        (Layers.First() as Layer3D).DrawSpriteAdditionally(
          Vertex3D[0], Vertex3D[1], Vertex3D[2], Vertex3D[3],
          c, c, c, c, UV[0], UV[1], UV[2], UV[3],
          LogoTexture, AlphaBlendMode.Normal, false, false);
      }
      // Equality fires the change exactly once.
      if (Count == MCount4)
        Engine.ChangeSceneWithTransition(NextScene, new TransitionFade(1, Fadein), true);

    }
  }
}
