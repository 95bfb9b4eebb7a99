/*
 * Base for dialog layers that fade in and out. Begin and End set a direction, and each update
 * steps Status one unit toward MaxStatus or 0 before calling the subclass's OnUpdate.
 */
using asd;

namespace FairyScroll.GUI.Layer
{
    abstract class DialogLayerBase : Layer2D
    {
        public int MaxStatus => Consts.DialogDuration;
        public int Status { get; private set; }

        protected int direction { get; private set; }

        protected abstract void OnUpdate();

        public CameraObject2D Camera;
        public DialogLayerBase()
        {
            // Renders the layer offscreen over the full screen rect, so DialogCommon can draw it
            // as a texture with its own alpha.
            this.Camera = new CameraObject2D
            {
                Src = new RectI(default(Vector2DI), Consts.ScreenSizeI),
                IsOffsecreenMode = true
            };
            this.AddObject(this.Camera);
        }

        public void Begin()
        {
            this.direction = 1;
            this.Status = 0;
        }

        public void End()
        {
            this.direction = -1;
            this.Status = this.MaxStatus;
        }

        protected sealed override void OnUpdating()
        {
            if (this.direction == 1 &&
                this.Status < this.MaxStatus)
            {
                this.Status++;
            }
            else if (this.direction == -1 &&
                this.Status > 0)
            {
                this.Status--;
            }
            else
            {
                // Reached once Status hits its bound, which stops further stepping until Begin or
                // End is called again.
                this.direction = 0;
            }

            this.OnUpdate();
        }
    }
}
