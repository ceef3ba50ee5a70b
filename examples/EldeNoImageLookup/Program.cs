using System;
using System.Drawing;

namespace EldeNoImageLookup
{
    /// <summary>
    /// Looks a product image up by its file name, e.g. "FCH 11 C.png", and prints its size.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: EldeNoImageLookup.exe \"<image file name>\"");
                return 2;
            }
            Image image = EldeNo.SelectImage.GetImage(args[0]);
            if (image == null)
            {
                Console.WriteLine("No image found for " + args[0]);
                return 1;
            }
            Console.WriteLine(args[0] + ": " + image.Width + " x " + image.Height);
            return 0;
        }
    }
}
