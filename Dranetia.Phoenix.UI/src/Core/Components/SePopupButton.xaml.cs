/*
 * Defines a Button that carries four image sources, for the expand and collapse states in normal
 * and hover form, plus two visibility flags. The constructor fills the images from resources. Once
 * initialization finishes, the button falls back to a named style only when no style has been set.
 * None of the properties has a change callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Core.Components
{
    public class SePopupButton : Button
    {
        /// <summary>
        /// The registered default is null, but the constructor overwrites it for every instance.
        /// </summary>
        public static readonly DependencyProperty ExpandImageSourceProperty= DependencyProperty.Register(
            "ExpandImageSource", typeof(ImageSource), typeof(SePopupButton), new PropertyMetadata(null));        
        public static readonly DependencyProperty ExpandHoverImageSourceProperty= DependencyProperty.Register(
            "ExpandHoverImageSource", typeof(ImageSource), typeof(SePopupButton), new PropertyMetadata(null));        
        public static readonly DependencyProperty CollapseImageSourceProperty= DependencyProperty.Register(
            "CollapseImageSource", typeof(ImageSource), typeof(SePopupButton), new PropertyMetadata(null));        
        public static readonly DependencyProperty CollapseHoverImageSourceProperty= DependencyProperty.Register(
            "CollapseHoverImageSource", typeof(ImageSource), typeof(SePopupButton), new PropertyMetadata(null));                                           

        /// <summary>
        /// Defaults to false; setting it only stores the value.
        /// </summary>
        public static readonly DependencyProperty IsExpandableButtonContentVisibleProperty = DependencyProperty.Register(
            "IsExpandableButtonContentVisible", typeof(Boolean), typeof(SePopupButton), new PropertyMetadata(false));        

        public static readonly DependencyProperty IsExpandableMenuVisibleProperty = DependencyProperty.Register(
            "IsExpandableMenuVisible", typeof(Boolean), typeof(SePopupButton), new PropertyMetadata(false));        


        /// <summary>
        /// Assigns local values, which take precedence over values set by a style. FindResource
        /// throws if a key cannot be found from this element.
        /// </summary>
        public SePopupButton()
        {
            this.ExpandImageSource = (ImageSource)FindResource("ExpandTriangle"); 
            this.ExpandHoverImageSource = (ImageSource)FindResource("ExpandTriangleHover"); 
            this.CollapseImageSource = (ImageSource)FindResource("CollapseTriangle"); 
            this.CollapseHoverImageSource = (ImageSource)FindResource("CollapseTriangleHover");             
        }

        /// <summary>
        /// Runs after XAML attributes are applied, so a style set in markup is kept and the default
        /// style is used only when Style is still null.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            if (Style == null)
            {
                Style = (Style)FindResource("ExpandableButtonStyle");
            }
        }

        public ImageSource ExpandImageSource
        {
            get { return (ImageSource)GetValue(ExpandImageSourceProperty); }
            set { SetValue(ExpandImageSourceProperty, value); }
        }

        public ImageSource ExpandHoverImageSource
        {
            get { return (ImageSource)GetValue(ExpandHoverImageSourceProperty); }
            set { SetValue(ExpandHoverImageSourceProperty, value); }
        }

        public ImageSource CollapseImageSource
        {
            get { return (ImageSource)GetValue(CollapseImageSourceProperty); }
            set { SetValue(CollapseImageSourceProperty, value); }
        }

        public ImageSource CollapseHoverImageSource
        {
            get { return (ImageSource)GetValue(CollapseHoverImageSourceProperty); }
            set { SetValue(CollapseHoverImageSourceProperty, value); }
        }


        public Boolean IsExpandableButtonContentVisible
        {
            get { return (Boolean)GetValue(IsExpandableButtonContentVisibleProperty); }
            set
            {
                SetValue(IsExpandableButtonContentVisibleProperty, value);
            }
        }

        public Boolean IsExpandableMenuVisible
        {
            get { return (Boolean)GetValue(IsExpandableMenuVisibleProperty); }
            set
            {
                SetValue(IsExpandableMenuVisibleProperty, value);
            }
        }
    }
}
