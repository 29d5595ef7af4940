/*
 * Extension methods that switch a ContentViewControl between three coloured checked looks and one
 * unchecked look, and read that state back. Each Check variant sets an 18 by 18 check image, a
 * tinted background and a border 2 wide, then shows the image. UnCheck restores a white background
 * and a grey border 1 wide, and collapses the image.
 */
using PelvaVia.Catering.WpfControls;
using System;

namespace PelvaVia.Catering.UIs.WpfPos._AppCode.Control
{
    public static class ContentViewControlService
    {
        public static void CheckGreen(this ContentViewControl c)
        {
            c.SetCheckImage(new Uri("/PelvaVia.Catering.Images;component/Public/check-green.png", UriKind.Relative), 18, 18);
            c.SetBackground("#E1FFF8");
            c.SetBorder(2, "#1FAE92");
            c.SetImageVisible();
        }

        public static void CheckYellow(this ContentViewControl c)
        {
            c.SetCheckImage(new Uri("/PelvaVia.Catering.Images;component/Public/check-yellow.png", UriKind.Relative), 18, 18);
            c.SetBackground("#fdf2d6");
            c.SetBorder(2, "#dea02d");
            c.SetImageVisible();
        }

        public static void CheckBlue(this ContentViewControl c)
        {
            c.SetCheckImage(new Uri("/PelvaVia.Catering.Images;component/Public/check-blue.png", UriKind.Relative), 18, 18);
            c.SetBackground("#e0f6fe");
            c.SetBorder(2, "#6da4b8");
            c.SetImageVisible();
        }

        /// <summary>
        /// The previous check image stays in place and is only collapsed; the next Check call sets
        /// a new image anyway.
        /// </summary>
        public static void UnCheck(this ContentViewControl c)
        {
            c.SetBackground("#ffffff");
            c.SetBorder(1, "#999999");
            c.SetImageCollapsed();
        }

        /// <summary>
        /// The state is read from the image's visibility, not from the colours, so this returns
        /// true after any Check variant and false after UnCheck.
        /// </summary>
        public static Boolean IsChecked(this ContentViewControl c)
        {
            return c.IsImageVisible;
        }
    }
}
