/*
 * Counts scene updates and calls Engine.Close on the 30th, so the application ends shortly after
 * this scene becomes active.
 */
using asd;

namespace FairyScroll.GUI.Scene
{
    class TerminateBuffer : asd.Scene
    {
        int Count = 0;

        protected override void OnUpdating()
        {
            this.Count++;
            if (this.Count == 30)
            {
                Engine.Close();
            }
        }
    }
}
