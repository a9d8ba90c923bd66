/*
 * Holds one blank 16x16 image per named index, in a static ImageList that is built on first use.
 * ToIcon turns any of its images into a window icon.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PELDEBEX.Client.Icon
{
        /// <summary>
        /// The client's icons, one image an index. The images are blank 16x16 placeholders.
        /// </summary>
        public static class ControlIconList
        {
                public const int ConsoleViewer = 0;
                public const int Copy = 1;
                public const int Save = 2;
                public const int Clear = 3;
                public const int PinnedItem = 4;
                public const int Pause = 5;

                public static ImageList ImageList { get; } = CreateImageList();

                public static System.Drawing.Icon ToIcon(Image image)
                {
                        // The image is copied into a new Bitmap so that any Image, not only a
                        // Bitmap, can give an icon handle.
                        return System.Drawing.Icon.FromHandle(new Bitmap(image).GetHicon());
                }

                private static ImageList CreateImageList()
                {
                        var imageList = new ImageList { ImageSize = new Size(16, 16), ColorDepth = ColorDepth.Depth32Bit };
                        // The loop runs from 0 up to and including Pause, making six images whose
                        // positions match the six constants. A constant added after Pause needs
                        // this bound moved, or its index finds no image.
                        for (var index = 0; index <= Pause; index++)
                        {
                                imageList.Images.Add(new Bitmap(16, 16));
                        }
                        return imageList;
                }
        }
}
