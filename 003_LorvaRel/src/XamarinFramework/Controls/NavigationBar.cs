/*
 * Implements a navigation bar as a Grid with a top spacer row and a 44-unit content row holding
 * left, center and right slots. Each slot shows an image, a label, both, or content created from a
 * DataTemplate, chosen by its ItemType bindable property. Changing a slot's type, or its template
 * while in Template mode, rebuilds that slot from scratch, while image, text, color and enable
 * changes patch the controls already built. The constructor creates the three layouts before
 * building any slot, and each build method points the private image and label fields at the
 * controls that the property-changed callbacks later update. Taps on non-template slots raise
 * CenterClick, LeftClick or RightClick, and the left slot pops the current page when LeftClick has
 * no handler.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace XamarinFramework.Controls
{
    /// <summary>
    /// Selects what a slot builds: Text adds only a label, Icon only a 24x24 image, IconText the
    /// image followed by the label, and Template only the view created from the slot's
    /// DataTemplate, with no tap recognizer.
    /// </summary>
    public enum ItemType
    {
        Text,
        Icon,
        IconText,
        Template
    }
    public class NavigationBar : Grid
    {
        #region Fields
        /// <summary>
        /// Shared by all three slots: pushes the new color into whichever labels have been built,
        /// while labels built later pick up TextColor in their build method. A field set by an
        /// earlier build can still point at a label a later rebuild removed, and it is recolored
        /// too, with no visible effect.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(NavigationBar), Color.Black, BindingMode.TwoWay, propertyChanged: (b, o, n) =>
        {
            if (n == o || n == null) return;
            var color = (Color)n;
            var bar = b as NavigationBar;
            if (bar.leftLabel != null)
                bar.leftLabel.TextColor = color;
            if (bar.centerLabel != null)
                bar.centerLabel.TextColor = color;
            if (bar.rightLabel != null)
                bar.rightLabel.TextColor = color;
        });

        #region Center Items
        /// <summary>
        /// Any change of type clears and rebuilds the center slot, so the image and label fields
        /// are recreated rather than reused.
        /// </summary>
        public static readonly BindableProperty CenterTypeProperty = BindableProperty.Create("CenterType", typeof(ItemType), typeof(NavigationBar), ItemType.Text, BindingMode.TwoWay, propertyChanged: (b, o, n) =>
        {
            if (n == o) return;
            (b as NavigationBar).buildCenterContainer();
        });

        /// <summary>
        /// Only updates an image that the current type actually shows; under Text or Template the
        /// value is stored and applied by the next build that creates an image.
        /// </summary>
        public static readonly BindableProperty CenterImageSourceProperty = BindableProperty.Create(
            "CenterImageSource", typeof(ImageSource), typeof(NavigationBar), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                if (n == o) return;
                var bar = b as NavigationBar;
                if (bar.CenterType == ItemType.Icon || bar.CenterType == ItemType.IconText)
                {
                    if (bar.centerImage != null)
                        bar.centerImage.Source = n as ImageSource;
                }
            });

        /// <summary>
        /// Writes straight into centerLabel, which is safe only because under Text or IconText the
        /// last build has always created that label.
        /// </summary>
        public static readonly BindableProperty CenterTextProperty = BindableProperty.Create("CenterText", typeof(string), typeof(NavigationBar), "", BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                if (n == o) return;
                var bar = b as NavigationBar;
                if (bar.CenterType == ItemType.IconText || bar.CenterType == ItemType.Text)
                {
                    bar.centerLabel.Text = bar.CenterText;
                }
            });

        public static readonly BindableProperty CenterItemTemplateProperty = BindableProperty.Create("CenterItemTemplate", typeof(DataTemplate), typeof(NavigationBar), null, BindingMode.TwoWay,
    propertyChanged: (b, o, n) =>
    {
        if (n == o) return;
        var bar = b as NavigationBar;
        if (bar.CenterType == ItemType.Template)
        {
            // When the slot is already in Template mode, it is rebuilt, so the new template's
            // content (none for null) replaces the old.
            bar.buildCenterContainer();
        }
    });

        /// <summary>
        /// Toggles visibility without rebuilding; the build method also reapplies EnableCenter, so
        /// a rebuild keeps a hidden slot hidden.
        /// </summary>
        public static readonly BindableProperty EnableCenterProperty = BindableProperty.Create("EnableCenter", typeof(bool), typeof(NavigationBar), true, BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                if (n == o) return;
                (b as NavigationBar).centerLayout.IsVisible = (bool)n;
            });


        #endregion

        #region Left Items
        /// <summary>
        /// The left and right slots default to Icon, so with no other settings they show only an
        /// empty 24x24 image, while the center defaults to Text.
        /// </summary>
        public static readonly BindableProperty LeftTypeProperty = BindableProperty.Create("LeftType", typeof(ItemType), typeof(NavigationBar), ItemType.Icon, BindingMode.TwoWay, propertyChanged: (b, o, n) =>
        {
            if (n == o) return;
            (b as NavigationBar).buildLeftContainer();
        });

        public static readonly BindableProperty LeftImageSourceProperty = BindableProperty.Create(
            "LeftImageSource", typeof(ImageSource), typeof(NavigationBar), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                if (n == o) return;
                var bar = b as NavigationBar;
                if (bar.LeftType == ItemType.Icon || bar.LeftType == ItemType.IconText)
                {
                    if (bar.leftImage != null)
                        bar.leftImage.Source = n as ImageSource;
                }
            });

        /// <summary>
        /// The non-empty default appears only once LeftType includes text, since the default type
        /// is Icon.
        /// </summary>
        public static readonly BindableProperty LeftTextProperty = BindableProperty.Create("LeftText", typeof(string), typeof(NavigationBar), "返回", BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                if (n == o) return;
                var bar = b as NavigationBar;
                if (bar.LeftType == ItemType.IconText || bar.LeftType == ItemType.Text)
                {
                    // leftLabel exists here because a build under Text or IconText always creates
                    // it before this callback can run for that type.
                    bar.leftLabel.Text = bar.LeftText;
                }
            });

        public static readonly BindableProperty LeftItemTemplateProperty = BindableProperty.Create("LeftItemTemplate", typeof(DataTemplate), typeof(NavigationBar), null, BindingMode.TwoWay,
    propertyChanged: (b, o, n) =>
    {
        if (n == o) return;
        var bar = b as NavigationBar;
        if (bar.LeftType == ItemType.Template)
        {
            bar.buildLeftContainer();
        }
    });

        public static readonly BindableProperty EnableLeftProperty = BindableProperty.Create("EnableLeft", typeof(bool), typeof(NavigationBar), true, BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                if (n == o) return;
                (b as NavigationBar).leftLayout.IsVisible = (bool)n;
            });
        #endregion

        #region Right Items
        /// <summary>
        /// Same rebuild-on-type-change rule as the center and left slots.
        /// </summary>
        public static readonly BindableProperty RightTypeProperty = BindableProperty.Create("RightType", typeof(ItemType), typeof(NavigationBar), ItemType.Icon, BindingMode.TwoWay, propertyChanged: (b, o, n) =>
        {
            if (n == o) return;
            (b as NavigationBar).buildRightContainer();
        });

        public static readonly BindableProperty RightImageSourceProperty = BindableProperty.Create(
            "RightImageSource", typeof(ImageSource), typeof(NavigationBar), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                if (n == o) return;
                var bar = b as NavigationBar;
                if (bar.RightType == ItemType.Icon || bar.RightType == ItemType.IconText)
                {
                    if (bar.rightImage != null)
                        bar.rightImage.Source = n as ImageSource;
                }
            });

        public static readonly BindableProperty RightTextProperty = BindableProperty.Create("RightText", typeof(string), typeof(NavigationBar), "", BindingMode.TwoWay,
propertyChanged: (b, o, n) =>
{
    if (n == o) return;
    var bar = b as NavigationBar;
    if (bar.RightType == ItemType.IconText || bar.RightType == ItemType.Text)
    {
        bar.rightLabel.Text = bar.RightText;
    }
});
        /// <summary>
        /// A template change while the slot is in another mode is only stored; switching RightType
        /// to Template later builds from it.
        /// </summary>
        public static readonly BindableProperty RightItemTemplateProperty = BindableProperty.Create("RightItemTemplate", typeof(DataTemplate), typeof(NavigationBar), null, BindingMode.TwoWay,
    propertyChanged: (b, o, n) =>
    {
        if (n == o) return;
        var bar = b as NavigationBar;
        if (bar.RightType == ItemType.Template)
        {
            bar.buildRightContainer();
        }
    });

        public static readonly BindableProperty EnableRightProperty = BindableProperty.Create("EnableRight", typeof(bool), typeof(NavigationBar), true, BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                if (n == o) return;
                (b as NavigationBar).rightLayout.IsVisible = (bool)n;
            });
        #endregion

        #endregion
        /// <summary>
        /// The three layouts must exist before the build calls at the end, because each build
        /// method writes to its layout without a null check.
        /// </summary>
        public NavigationBar()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;

            // Horizontal padding only: 10 units on the left and 15 on the right, none vertically.
            Padding = new Thickness(10, 0, 15, 0);
            // Row 0 sizes to the spacer below and row 1 is the fixed 44-unit content row, so the
            // bar is 64 units tall on iOS and 44 elsewhere.
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = 44 });

            // The side columns size to their content and the middle column takes the remaining
            // width.
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            leftLayout = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.Start, Orientation = StackOrientation.Horizontal };
            SetColumn(leftLayout, 0); SetRow(leftLayout, 1);
            Children.Add(leftLayout);

            centerLayout = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, Orientation = StackOrientation.Horizontal };
            // Spanning all three columns from column 0 centers the middle slot on the full bar
            // width rather than on the space left between the side slots, so wide side content can
            // overlap it.
            SetColumn(centerLayout, 0); SetColumnSpan(centerLayout, 3); SetRow(centerLayout, 1);
            Children.Add(centerLayout);

            rightLayout = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.End, Orientation = StackOrientation.Horizontal };
            SetColumn(rightLayout, 2); SetRow(rightLayout, 1);
            Children.Add(rightLayout);

            // An empty layout used only to reserve height in row 0: 0 units by default, raised to
            // 20 on iOS below.
            var statusBar = new StackLayout { HeightRequest = 0 };
            SetRow(statusBar, 0);
            Children.Add(statusBar);

            if (Device.RuntimePlatform == Device.iOS)
            {
                statusBar.HeightRequest = 20;
            }
            // Builds every slot once with the current property values, since the type callbacks
            // fire only on later changes.
            buildLeftContainer();
            buildCenterContainer();
            buildRightContainer();
        }



        #region Center Items
        /// <summary>
        /// The image and label fields hold the controls from the most recent build and keep that
        /// reference even after a rebuild of another type removes the control from the layout.
        /// </summary>
        private StackLayout centerLayout;
        private Label centerLabel;
        private Image centerImage;
        public Color TextColor
        {
            get
            {
                return (Color)GetValue(TextColorProperty);
            }
            set
            {
                SetValue(TextColorProperty, value);
            }
        }

        public ItemType CenterType
        {
            get
            {
                return (ItemType)GetValue(CenterTypeProperty);
            }
            set
            {
                SetValue(CenterTypeProperty, value);
            }
        }

        public ImageSource CenterImageSource
        {
            get
            {
                return (ImageSource)GetValue(CenterImageSourceProperty);
            }
            set
            {
                SetValue(CenterImageSourceProperty, value);
            }
        }

        public string CenterText
        {
            get
            {
                return (string)GetValue(CenterTextProperty);
            }
            set
            {
                SetValue(CenterTextProperty, value);
            }
        }

        public DataTemplate CenterItemTemplate
        {
            get
            {
                return (DataTemplate)GetValue(CenterItemTemplateProperty);
            }
            set
            {
                SetValue(CenterItemTemplateProperty, value);
            }
        }
        /// <summary>
        /// Rebuilds the center slot from CenterType, CenterImageSource, CenterText, TextColor and
        /// CenterItemTemplate, reading every value fresh so the result does not depend on earlier
        /// builds.
        /// </summary>
        private void buildCenterContainer()
        {
            centerLayout.IsVisible = EnableCenter;

            // Clearing both children and recognizers first keeps repeated rebuilds from stacking
            // duplicate controls or firing CenterClick more than once per tap.
            centerLayout.Children.Clear();
            centerLayout.GestureRecognizers.Clear();
            // IconText passes both this test and the next one, so the image is added first and the
            // label after it, giving icon-then-text order in the horizontal layout.
            if (CenterType == ItemType.Icon||CenterType==ItemType.IconText)
            {
                centerImage = buildImage();
                if (CenterImageSource != null)
                {
                    centerImage.Source = CenterImageSource;
                }
                centerLayout.Children.Add(centerImage);
            }
            if (CenterType == ItemType.Text || CenterType == ItemType.IconText)
            {
                centerLabel = buildLabel(TextAlignment.Start);
                centerLabel.Text = CenterText;
                centerLabel.TextColor = TextColor;
                centerLayout.Children.Add(centerLabel);
            }
            // With a null template the slot is left empty; the created content is added as a View
            // and gets no tap recognizer here.
            if (CenterType == ItemType.Template)
            {
                if (CenterItemTemplate != null)
                {
                    centerLayout.Children.Add(CenterItemTemplate.CreateContent() as View);
                }
            }
            // Raises CenterClick with null event args; with no handler attached the tap does
            // nothing.
            if (CenterType == ItemType.Icon || CenterType == ItemType.Text || CenterType == ItemType.IconText)
            {
                centerLayout.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() =>
                {
                        CenterClick?.Invoke(this, null);
                }) });
            }
        }



        public bool EnableCenter
        {
            get
            {
                return (bool)GetValue(EnableCenterProperty);
            }
            set
            {
                SetValue(EnableCenterProperty, value);
            }
        }

        public event EventHandler CenterClick;
        #endregion

        #region Left Items
        /// <summary>
        /// Same role as the center fields, for the left slot.
        /// </summary>
        private StackLayout leftLayout;
        private Image leftImage;
        private Label leftLabel;
        public ItemType LeftType
        {
            get
            {
                return (ItemType)GetValue(LeftTypeProperty);
            }
            set
            {
                SetValue(LeftTypeProperty, value);
            }
        }

        public ImageSource LeftImageSource
        {
            get
            {
                return (ImageSource)GetValue(LeftImageSourceProperty);
            }
            set
            {
                SetValue(LeftImageSourceProperty, value);
            }
        }

        public string LeftText
        {
            get
            {
                return (string)GetValue(LeftTextProperty);
            }
            set
            {
                SetValue(LeftTextProperty, value);
            }
        }

        public DataTemplate LeftItemTemplate
        {
            get
            {
                return (DataTemplate)GetValue(LeftItemTemplateProperty);
            }
            set
            {
                SetValue(LeftItemTemplateProperty, value);
            }
        }
        /// <summary>
        /// Follows the same clear-then-add steps as buildCenterContainer, differing only in what a
        /// tap does.
        /// </summary>
        private void buildLeftContainer()
        {
            leftLayout.IsVisible = EnableLeft;

            leftLayout.Children.Clear();
            leftLayout.GestureRecognizers.Clear();
            if (LeftType == ItemType.Icon || LeftType == ItemType.IconText)
            {
                leftImage = buildImage();
                if (LeftImageSource != null)
                {
                    leftImage.Source = LeftImageSource;
                }
                leftLayout.Children.Add(leftImage);
            }
            if (LeftType == ItemType.Text || LeftType == ItemType.IconText)
            {
                leftLabel = buildLabel(TextAlignment.Start);
                leftLabel.Text = LeftText;
                leftLabel.TextColor = TextColor;
                leftLayout.Children.Add(leftLabel);
            }
            if (LeftType == ItemType.Template)
            {
                if (LeftItemTemplate != null)
                {
                    leftLayout.Children.Add(LeftItemTemplate.CreateContent() as View);
                }
            }
            if (LeftType == ItemType.Icon || LeftType == ItemType.Text || LeftType == ItemType.IconText)
            {
                leftLayout.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(async () =>
                    {
                        // The handler is checked on each tap, so attaching LeftClick at any time
                        // replaces the default back behaviour without a rebuild.
                        if (LeftClick == null)
                        {
                            // The layout is disabled for the length of the awaited pop and
                            // re-enabled afterwards; if PopAsync throws, the line that re-enables
                            // it is not reached.
                            leftLayout.IsEnabled = false;
                            // A stack count of 1 means the page is the root, so nothing is popped;
                            // with 3 pages, one tap removes the top one and leaves 2.
                            if (Navigation.NavigationStack.Count() > 1)
                            {
                               await Navigation.PopAsync();
                            }
                            leftLayout.IsEnabled = true;
                        }
                        else
                        {
                            LeftClick?.Invoke(this, null);
                        }
                    })
                });
            }
        }



        public bool EnableLeft
        {
            get
            {
                return (bool)GetValue(EnableLeftProperty);
            }
            set
            {
                SetValue(EnableLeftProperty, value);
            }
        }

        public event EventHandler LeftClick;
        #endregion

        #region Right Items
        /// <summary>
        /// Same role as the center fields, for the right slot.
        /// </summary>
        private StackLayout rightLayout;
        private Image rightImage;
        private Label rightLabel;

        public ItemType RightType
        {
            get
            {
                return (ItemType)GetValue(RightTypeProperty);
            }
            set
            {
                SetValue(RightTypeProperty, value);
            }
        }

        public ImageSource RightImageSource
        {
            get
            {
                return (ImageSource)GetValue(RightImageSourceProperty);
            }
            set
            {
                SetValue(RightImageSourceProperty, value);
            }
        }

        public string RightText
        {
            get
            {
                return (string)GetValue(RightTextProperty);
            }
            set
            {
                SetValue(RightTextProperty, value);
            }
        }

        public DataTemplate RightItemTemplate
        {
            get
            {
                return (DataTemplate)GetValue(RightItemTemplateProperty);
            }
            set
            {
                SetValue(RightItemTemplateProperty, value);
            }
        }
        /// <summary>
        /// Follows the same clear-then-add steps as the other build methods; its tap always raises
        /// RightClick and has no default action.
        /// </summary>
        private void buildRightContainer()
        {
            rightLayout.IsVisible = EnableRight;

            rightLayout.Children.Clear();
            rightLayout.GestureRecognizers.Clear();
            if (RightType == ItemType.Icon || RightType == ItemType.IconText)
            {
                rightImage = buildImage();
                if (RightImageSource != null)
                {
                    rightImage.Source = RightImageSource;
                }
                rightLayout.Children.Add(rightImage);
            }
            if (RightType == ItemType.Text || RightType == ItemType.IconText)
            {
                rightLabel = buildLabel(TextAlignment.Start);
                rightLabel.Text = RightText;
                rightLabel.TextColor = TextColor;
                rightLayout.Children.Add(rightLabel);
            }
            if (RightType == ItemType.Template)
            {
                if (RightItemTemplate != null)
                {
                    rightLayout.Children.Add(RightItemTemplate.CreateContent() as View);
                }
            }
            if (RightType == ItemType.Icon || RightType == ItemType.Text || RightType == ItemType.IconText)
            {
                rightLayout.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                {
                    // The disable and re-enable wrap a synchronous invoke, so the layout is
                    // enabled again as soon as the handlers return, even if a handler has only
                    // started asynchronous work.
                    rightLayout.IsEnabled = false;
                    RightClick?.Invoke(this, null);
                    rightLayout.IsEnabled = true;
                })
                });
            }
        }




        public bool EnableRight
        {
            get
            {
                return (bool)GetValue(EnableRightProperty);
            }
            set
            {
                SetValue(EnableRightProperty, value);
            }
        }

        public event EventHandler RightClick;
        #endregion

        #region Item Builder
        /// <summary>
        /// All labels get font size 18, vertically centered; each build method passes
        /// TextAlignment.Start as the horizontal alignment.
        /// </summary>
        private Label buildLabel(TextAlignment horizontalAlignment)
        {
            var label = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = horizontalAlignment,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 18
            };

            // Scale is a render transform, so on Android the label is drawn 1.3 times larger (18
            // becomes about 23.4) while the layout still reserves its unscaled size.
            if ( Device.RuntimePlatform == Device.Android)
            {
                label.Scale = 1.3;
            }
            return label;
        }

        /// <summary>
        /// A fresh fixed 24x24 image for each build, with its Source left unset until the caller
        /// assigns one.
        /// </summary>
        private Image buildImage()
        {
            return new Image { VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = 24, HeightRequest = 24 };
        }
        #endregion
    }
}
