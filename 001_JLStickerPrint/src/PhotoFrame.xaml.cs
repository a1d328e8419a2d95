/*
 * User control that shows an image named by its ImageUrl dependency property. Each time the CLR
 * setter runs, it plays a visual-state transition and then stores the value; the state names
 * follow a fixed five-step cycle kept in a private field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace JL_StickerPrint
{
    public partial class PhotoFrame : UserControl
    {
        /// <summary>
        /// Last visual state used; because it starts at the first name, the first set moves to
        /// ImageChanged2.
        /// </summary>
        private string imgAnimation = "ImageChanged1"; 

        public PhotoFrame()
        {
          try
            {

                // A XAML load failure is shown in a message box and not rethrown, so the control
                // can be left partly built.
                InitializeComponent();
            }catch(Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
           
        }

        public static readonly DependencyProperty ImageUrlProperty = DependencyProperty.Register("ImageUrl", typeof(string), typeof(PhotoFrame), new UIPropertyMetadata(string.Empty));
        public string ImageUrl
        {
            get
            {
                return (string)GetValue(ImageUrlProperty);
            }
            set
            {
                // Cycle 1→2→3→4→5→1; for example, three sets on a new control use states 2, 3 and
                // 4.
                if (imgAnimation.Equals("ImageChanged1"))
                {

                    imgAnimation = "ImageChanged2";
                }
                else if (imgAnimation.Equals("ImageChanged2"))
                {

                    imgAnimation = "ImageChanged3";
                }
                else if (imgAnimation.Equals("ImageChanged3"))
                {

                    imgAnimation = "ImageChanged4";
                }
                else if (imgAnimation.Equals("ImageChanged4"))
                {

                    imgAnimation = "ImageChanged5";
                }
                else if (imgAnimation.Equals("ImageChanged5"))
                {

                    imgAnimation = "ImageChanged1";
                }
                // The transition starts before the new value is stored; bindings that call
                // SetValue directly bypass this setter and play no animation.
                VisualStateManager.GoToElementState(LayoutRoot, imgAnimation, true);
                SetValue(ImageUrlProperty, value);
            }
        }
      
    }
}
