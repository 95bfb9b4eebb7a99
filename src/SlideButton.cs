/*
 * A texture button that slides right while its selection callback returns true and back when it
 * returns false. It moves one step per frame, up to 6 steps of 0.15 grid units, for a full offset
 * of 0.9 units (72 pixels). If it starts already selected, it sits at the end position with no
 * slide.
 */
using System;

namespace FairyScroll.GUI
{
    class SlideButton : asd.TextureObject2D
    {
        private Func<bool> IsSelected;
        asd.Vector2DF DefaultRVPosition;
        int Count = 0;

        public SlideButton(Func<bool> isSelected, asd.Vector2DF defaultRVPosition, asd.Texture2D texture)
        {
            IsSelected = isSelected;
            DefaultRVPosition = defaultRVPosition;
            Position = Helper.RatioVector(defaultRVPosition);
            Texture = texture;
            TextureFilterType = asd.TextureFilterType.Linear;

            if (isSelected())
            {
                Count = 6;
            }
            OnUpdate();
        }

        protected override void OnUpdate()
        {
            if (IsSelected())
            {
                if (Count < 6)
                {
                    Count++;
                }
            }
            else if (Count > 0)
            {
                Count--;
            }
            Position = Helper.RatioVector(DefaultRVPosition.X + 0.15f*Count, DefaultRVPosition.Y);
        }
    }
}
