/*
 * Looks up images in the images resource set by name and returns them as GDI+ Image or WPF
 * BitmapSource objects, both methods normalizing the name alike and returning null on failure.
 */
using System;
using System.Runtime.InteropServices; 

namespace EldeNo
{
    public class SelectImage 
    {
        [DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr o);

        public static System.Drawing.Image GetImage(string  ImageName)
        {
            try
            {
                // Strips every ".png" and turns spaces into underscores, so "Save Icon.png" looks
                // up the key Save_Icon.
                ImageName = ImageName.Replace(".png", "");
                ImageName = ImageName.Replace(" ", "_");
                return ((System.Drawing.Image)(images.ResourceManager.GetObject(ImageName)));
            }
            catch
            {
                return null;
            }

        }


        public static System.Windows.Media.Imaging.BitmapSource GetImageWithBitMap(string ImageName)
        {
            try
            {
                ImageName = ImageName.Replace(".png", "");
                ImageName = ImageName.Replace(" ", "_");
                System.Drawing.Image img = ((System.Drawing.Image)(images.ResourceManager.GetObject(ImageName)));

                // A missing resource leaves img null, so this constructor throws and the outer
                // catch returns null.
                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(img);
                IntPtr intPtr = bmp.GetHbitmap();
                System.Windows.Media.Imaging.BitmapSource returnImage = null;
                try
                {
                    returnImage = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(intPtr,IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                   
                }
                finally
                {
                    // GetHbitmap creates a GDI handle the garbage collector does not free, so it
                    // is deleted here even when conversion throws.
                    DeleteObject(intPtr);
                }
                return returnImage;
            }
            catch
            {
                return null;
            }

        }
    }
}
