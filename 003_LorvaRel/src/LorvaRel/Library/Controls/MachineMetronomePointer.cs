/*
 * Shows a pointer image over a grey vertical bar that can be dragged up and down, and turns its
 * vertical position into an integer Value. The first SizeChanged builds the bar and image, centres
 * the image, attaches a SwipeListener that reports drags to this object's swipe callbacks, and
 * records maxHeight; later size changes are ignored. Top and bottom swipes move the image's
 * rectangle within 0 to maxHeight and raise ValueChanged.
 */
using System;
using Xamarin.Forms;
using XamarinFramework.Services;

namespace LorvaRel.Library.Controls
{
    public class MachineMetronomePointer : AbsoluteLayout, ISwipeCallBack
    {
        /// <summary>
        /// Setting Value stores it and raises ValueChanged but does not move the pointer, because
        /// the getter recomputes from the position and ignores the stored value.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(
                propertyName: "Value",
                returnType: typeof(int),
                declaringType: typeof(MachineMetronomePointer),
                defaultValue: 60,
                propertyChanged: (bindable, oldvalue, newValue) =>
                {
                    (bindable as MachineMetronomePointer).ValueChanged?.Invoke(null, null);
                },
                defaultBindingMode: BindingMode.OneWay);

        public event EventHandler ValueChanged;

        Image image;
        Rectangle imageRect;

        double maxHeight;
        bool isFinish = false;

        public MachineMetronomePointer()
        {
            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;

            SizeChanged += (s, e) =>
            {
                // Everything below runs once, on the first size change, when the layout has a real
                // width and height.
                if (isFinish)
                    return;

                var parent = s as AbsoluteLayout;

                var width = parent.Width;
                var height = parent.Height;

                var center = new Size(width / 2, height / 2);

                // 模拟竖条
                var verticalBlock = new BoxView()
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 20,
                    BackgroundColor = Color.FromHex("#FFacb4b8")
                };
                Children.Add(verticalBlock);
                AbsoluteLayout.SetLayoutBounds(verticalBlock, new Rectangle
                {
                    X = center.Width - verticalBlock.Width / 2,
                    Y = 0,
                    Width = verticalBlock.Width,
                    Height = Height
                });

                // 指针
                image = new Image()
                {
                    WidthRequest = 65,
                    HeightRequest = 44,
                    Source = "MachineMetronomeTicket.png"
                };
                Children.Add(image);
                // The pointer starts with its bottom edge on the vertical centre; imageRect is the
                // rectangle that swipe handlers move.
                imageRect = new Rectangle
                {
                    X = center.Width - image.Width / 2,
                    Y = center.Height - image.Height,
                    Width = image.Width,
                    Height = image.Height
                };
                AbsoluteLayout.SetLayoutBounds(image, imageRect);

                var listener = new SwipeListener(image, this);
                listener.IsRealTime = true;

                // Lowest allowed top edge of the image, so the pointer never leaves the layout's
                // bottom.
                maxHeight = Height - image.Height;

                isFinish = true;
            };
        }

        public void onBottomSwipe(View view, double x, double y)
        {
            // y is the drag offset reported by the listener; the new top edge is capped at
            // maxHeight, while onTopSwipe caps it at 0.
            var newY = imageRect.Y + y;
            if (newY <= maxHeight)
            {
                imageRect.Y = newY;
            }
            else
            {
                imageRect.Y = maxHeight;
            }
            AbsoluteLayout.SetLayoutBounds(image, imageRect);
            ValueChanged?.Invoke(null, null);
        }

        public void onLeftSwipe(View view, double x, double y)
        {
        }

        public void onNothingSwiped(View view, double x, double y)
        {
        }

        public void onRightSwipe(View view, double x, double y)
        {
        }

        public void onTopSwipe(View view, double x, double y)
        {
            var newY = imageRect.Y + y;
            if (newY >= 0)
            {
                imageRect.Y = newY;
            }
            else
            {
                imageRect.Y = 0;
            }
            AbsoluteLayout.SetLayoutBounds(image, imageRect);
            ValueChanged?.Invoke(null, null);
        }

        public int Value
        {
            get => GetValue();
            set => SetValue(ValueProperty, value);
        }

        private int GetValue()
        {
            // Before the first layout Height is -1, so Value reads as 0.
            if (Height == -1)
                return 0;
            // Higher positions give larger values: if Height were 500 and the image 44 tall,
            // maxHeight is 456 and the top position gives 250 / 500 * 456 = 228, the bottom gives
            // 0.
            var speed = 250.0 / Height * (maxHeight - imageRect.Y);
            return (int)speed;
        }
    }
}
