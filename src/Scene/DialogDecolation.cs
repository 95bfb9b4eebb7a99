/*
 * Background sprite that moves by Velocity each update and wraps around the screen once it is
 * fully off the side it is moving toward.
 */
using System.ComponentModel;
using asd;

namespace FairyScroll.GUI.Scene
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    class DialogDecolation : TextureObject2D
    {
        public Vector2DF Velocity { get; set; }

        protected override void OnUpdate()
        {
            Vector2DF p = this.Position + this.Velocity;


            // Wrapping adds or subtracts the texture size plus the screen size. With a 100-wide
            // item on a 1280-wide screen, x -101 becomes 1279.
            if (this.Velocity.X < 0 && p.X < -this.Texture.Size.X)
                p.X += this.Texture.Size.X + Consts.ScreenSizeF.X;

            if (this.Velocity.X > 0 && p.X > Consts.ScreenSizeF.X)
                p.X -= this.Texture.Size.X + Consts.ScreenSizeF.X;

            if (this.Velocity.Y < 0 && p.Y < -this.Texture.Size.Y)
                p.Y += this.Texture.Size.Y + Consts.ScreenSizeF.Y;

            if (this.Velocity.Y > 0 && p.Y > Consts.ScreenSizeF.Y)
                p.Y -= this.Texture.Size.Y + Consts.ScreenSizeF.Y;
            
            this.Position = p;
        }
    }
}
