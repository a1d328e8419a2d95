/*
 * Runs WPF animations on a single element without storyboards. Appear and Disappear slide the
 * element a short distance along one of four directions while fading its opacity, and they switch
 * Visibility through a discrete key frame. ScaleEasingAnimationShow scales an element and moves it
 * horizontally. Each call replaces the element's RenderTransform with a fresh transform, so any
 * earlier transform and its running animations are dropped. Visibility and Opacity are themselves
 * animated and held at their end values, so a later Appear or Disappear on the same element takes
 * over from the previous one.
 */
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Threading;
using System;

namespace JL_StickerPrint.Command
{

    public class Animation
    {

        /// <summary>
        /// direction picks the side the element comes from: 0 from above, 1 from the right, 2 from
        /// below, 3 from the left. Any other value throws, but only after the Visibility animation
        /// below has already made the element visible.
        /// </summary>
        public void Appear(FrameworkElement element, int direction = 0, int distance = 20, double duration = 0.3)
        {
            ObjectAnimationUsingKeyFrames ft = new ObjectAnimationUsingKeyFrames();
            // The key frame at time zero forces Visible at once; as an animated value it overrides
            // a Hidden value held by an earlier Disappear, which setting the property directly
            // would not.
            DiscreteObjectKeyFrame dokf = new DiscreteObjectKeyFrame(Visibility.Visible, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0)));
            ft.KeyFrames.Add(dokf);
            element.BeginAnimation(UIElement.VisibilityProperty, ft);
            TranslateTransform translateTransform = new TranslateTransform();
            element.RenderTransform = translateTransform;
            EasingFunctionBase easing = new PowerEase { EasingMode = EasingMode.EaseInOut, Power = 2 };
            // Example with the defaults: direction 0 animates Y from -20 to 0 over 0.3 s, so the
            // element drops into its laid-out place while opacity rises from 0 to 1 with the same
            // easing.
            if (direction == 0)
            {
                DoubleAnimation Dy = new DoubleAnimation(-distance, 0, new Duration(TimeSpan.FromSeconds(duration))) { EasingFunction = easing };
                translateTransform.BeginAnimation(TranslateTransform.YProperty, Dy);
            }
            else if (direction == 1)
            {
                DoubleAnimation Dx = new DoubleAnimation(distance, 0,new Duration(TimeSpan.FromSeconds(duration))) { EasingFunction = easing };
                translateTransform.BeginAnimation(TranslateTransform.XProperty, Dx);
            }
            else if (direction == 2)
            {
                DoubleAnimation Dy = new DoubleAnimation(distance, 0, new Duration(TimeSpan.FromSeconds(duration))) { EasingFunction = easing };
                translateTransform.BeginAnimation(TranslateTransform.YProperty, Dy);
            }
            else if (direction == 3)
            {
                DoubleAnimation Dx = new DoubleAnimation(-distance, 0, new Duration(TimeSpan.FromSeconds(duration))) { EasingFunction = easing };
                translateTransform.BeginAnimation(TranslateTransform.XProperty, Dx);
            }
            else throw new Exception("无效的方向！");

            DoubleAnimation Da = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(duration))) { EasingFunction = easing };
            element.BeginAnimation(UIElement.OpacityProperty, Da);
        }

        /// <summary>
        /// Mirror of Appear: the element leaves toward the given side (0 up, 1 right, 2 down, 3
        /// left) with a sharper Power 3 ease; an invalid direction throws before opacity or
        /// Visibility are touched.
        /// </summary>
        public void Disappear(FrameworkElement element, int direction = 0, int distance = 20, double duration = 0.3)
        {
            // The new TranslateTransform starts at offset 0, so the slide animations below need
            // only a To value; for example direction 0 with distance 20 moves Y from 0 to -20.
            TranslateTransform translateTransform = new TranslateTransform();
            element.RenderTransform = translateTransform;
            EasingFunctionBase easing = new PowerEase { EasingMode = EasingMode.EaseInOut, Power = 3 };
            if (direction == 0)
            {
                DoubleAnimation Dy = new DoubleAnimation(-distance, new Duration(TimeSpan.FromSeconds(duration))) { EasingFunction = easing };
                translateTransform.BeginAnimation(TranslateTransform.YProperty, Dy);
            }
            else if (direction == 1)
            {
                DoubleAnimation Dx = new DoubleAnimation(distance, new Duration(TimeSpan.FromSeconds(duration))) { EasingFunction = easing };
                translateTransform.BeginAnimation(TranslateTransform.XProperty, Dx);
            }
            else if (direction == 2)
            {
                DoubleAnimation Dy = new DoubleAnimation(distance, new Duration(TimeSpan.FromSeconds(duration))) { EasingFunction = easing };
                translateTransform.BeginAnimation(TranslateTransform.YProperty, Dy);
            }
            else if (direction == 3)
            {
                DoubleAnimation Dx = new DoubleAnimation(-distance, new Duration(TimeSpan.FromSeconds(duration))) { EasingFunction = easing };
                translateTransform.BeginAnimation(TranslateTransform.XProperty, Dx);
            }
            else throw new Exception("无效的方向！");

            // Opacity gets an explicit From of 1, so the fade starts fully opaque even if an
            // earlier fade was still running.
            DoubleAnimation Da = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(duration))) { EasingFunction = easing };
            element.BeginAnimation(UIElement.OpacityProperty, Da);

            // Hidden is applied when the fade ends.
            ObjectAnimationUsingKeyFrames ft = new ObjectAnimationUsingKeyFrames();
            DiscreteObjectKeyFrame dokf = new DiscreteObjectKeyFrame(Visibility.Hidden, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(duration)));
            ft.KeyFrames.Add(dokf);
            element.BeginAnimation(UIElement.VisibilityProperty, ft);
        }

        /// <summary>
        /// 精细动画
        /// </summary>
        /// <param name="element">执行动画元素</param>
        /// <param name="Sizefrom">大小开始</param>
        /// <param name="Sizeto">大小结束</param>
        /// <param name="xfrom">横坐标开始</param>
        /// <param name="xto">横坐标结束</param>
        /// <param name="time">动画时间</param>
        /// <param name="completed">执行结束</param>
        public void ScaleEasingAnimationShow(UIElement element, double Sizefrom, double Sizeto, int xfrom, int xto, TimeSpan time, EventHandler completed)
        {
            TranslateTransform transform = new TranslateTransform();//移动

            ScaleTransform scale = new ScaleTransform();//放大缩小
            // Scale comes first in the group and translation second, so the X offset is applied
            // after scaling and is not itself enlarged.
            TransformGroup group = new TransformGroup();
            group.Children.Add(scale);
            group.Children.Add(transform);
            element.RenderTransform = group;//设置缩放中心
            element.RenderTransformOrigin = new Point(0.5, 0.5);

            // One animation object drives both ScaleX and ScaleY, which keeps the scaling uniform;
            // for example Sizefrom 0.5 and Sizeto 1 doubles the width and height over time.
            DoubleAnimation sizeAnim = new DoubleAnimation() { From = Sizefrom, To = Sizeto, Duration = time };//大小动画



            DoubleAnimation dxy = new DoubleAnimation() { From = xfrom, To = xto, Duration = time };//坐标动画
            // The completion handler is attached to the X-move animation before it starts, since the
            // running clock copies the handlers then; all animations share the same time, so it
            // fires when the scaling ends too.
            if (completed != null) dxy.Completed += completed;//事件结束时触发
            transform.BeginAnimation(TranslateTransform.XProperty, dxy);//动画开始

            scale.BeginAnimation(ScaleTransform.ScaleXProperty, sizeAnim);//放大动画
            scale.BeginAnimation(ScaleTransform.ScaleYProperty, sizeAnim);//放大动画
        }
    }
}
