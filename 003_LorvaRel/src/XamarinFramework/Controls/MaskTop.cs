/*
 * A full-screen overlay for an AbsoluteLayout. A black top panel of automatic height holds the
 * views callers add through Items, and a translucent black mask fills the rest. Show and Hidden
 * switch visibility, and isShow makes repeated calls do nothing. A tap on the mask hides the
 * overlay and raises OnHidden.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace XamarinFramework.Controls
{
    /// <summary>
    /// 顶层遮罩
    /// </summary>
    public class MaskTop : Grid
    {
        /// <summary>
        /// Tracks the state set by Show and Hidden. Changing IsVisible elsewhere puts it out of
        /// step, and the guards then skip.
        /// </summary>
        private bool isShow;
        StackLayout template;
        /// <summary>
        /// The top panel's own child list, so adding or removing views here changes the overlay
        /// directly.
        /// </summary>
        public IList<View> Items { get { return template.Children; } }

        public MaskTop()
        {
            // Proportional bounds (0, 0, 1, 1) make the overlay fill its parent when placed in an
            // AbsoluteLayout.
            AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(this, new Rectangle(0, 0, 1, 1));
            ColumnSpacing = 0;
            RowSpacing = 0;
            isShow = false;
            IsVisible = false;
            RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });
            Children.Add(template = new StackLayout() { InputTransparent = false, BackgroundColor = Color.Black , Padding = 5});
            SetRow(template, 0);
            var mask = new StackLayout() { InputTransparent = false, BackgroundColor = Color.Black, Opacity = 0.8 };
            Children.Add(mask);
            SetRow(mask, 1);
            mask.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    Hidden();
                    // Only a tap on the mask raises OnHidden, with a null sender; calling Hidden
                    // directly raises nothing.
                    OnHidden?.Invoke(null, null);
                })
            });
        }

        public void Show()
        {
            if (isShow)
            {
                return;
            }
            isShow = true;
            IsVisible = true;
        }

        public void Hidden()
        {
            if (!isShow)
            {
                return;
            }
            isShow = false;
            IsVisible = false;
        }

        public event EventHandler OnHidden;
    }
}
