/*
 * Static GDI+ image utilities for sizing, cropping, loading and saving pictures.
 * CalculateScaledSize works purely on numbers through the private ratio helpers at the end, while
 * ResizeImage draws the source into a new bitmap. Encoder lookup goes through the Mime table: Save
 * picks a format from the file extension, and both SaveJpeg overloads find the JPEG codec by its
 * MIME id. Each method that returns an Image hands a new image to the caller, who must dispose it.
 */
namespace Valrozo.ReqMan.Infrastructure
{
    using System;
    using System.Diagnostics.Contracts;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;

    public static class ImageHelper
    {
        /// <summary>
        /// Fits a size into a bounding box while keeping the aspect ratio, by dividing both sides
        /// by the larger of the two original/maximum ratios. Example: 800x600 into 400x400 gives
        /// ratios 2 and 1.5, so width becomes 400 and height 600 / 2 = 300. The box is a target
        /// rather than only a limit: 200x100 into 400x400 gives ratios 0.5 and 0.25 and yields
        /// 400x200.
        /// </summary>
        public static Size CalculateScaledSize(double originalWidth, double originalHeight, double maximumWidth, double maximumHeight)
        {
            Contract.Requires<ArgumentOutOfRangeException>(originalWidth >= 0, "originalWidth can not be a negative value.");
            Contract.Requires<ArgumentOutOfRangeException>(originalHeight >= 0, "originalHeight can not be a negative value.");

            // Zero-sized input is returned as is, with no scaling.
            if (originalWidth == 0 || originalHeight == 0)
            {
                return new Size(Convert.ToInt32(originalWidth), Convert.ToInt32(originalHeight));
            }

            // A non-positive maximum leaves that side unconstrained: it falls back to the original
            // size, so its ratio becomes 1.
            if (maximumWidth <= 0)
            {
                maximumWidth = originalWidth;
            }

            if (maximumHeight <= 0)
            {
                maximumHeight = originalHeight;
            }

            Size scaledSize = new Size();

            double widthScale = CalculateScale(originalWidth, maximumWidth);
            double heightScale = CalculateScale(originalHeight, maximumHeight);
            // The larger ratio is the tighter constraint, so that side is pinned to its maximum
            // and the other side is divided by the same ratio; ties take this branch.
            if (widthScale >= heightScale)
            {
                scaledSize.Width = Convert.ToInt32(maximumWidth);
                // Convert.ToInt32 rounds to the nearest integer with halves going to even, unlike
                // the truncating casts in ResizeImage.
                scaledSize.Height = Convert.ToInt32(ApplyScaleToValue(originalHeight, widthScale));
            }
            else
            {
                scaledSize.Width = Convert.ToInt32(ApplyScaleToValue(originalWidth, heightScale));
                scaledSize.Height = Convert.ToInt32(maximumHeight);
            }

            return scaledSize;
        }

        public static Image CropImage(Image image, Rectangle cropArea)
        {
            Contract.Requires<ArgumentNullException>(image != null, "image is null.");

            // The source is copied into a Bitmap so that Clone can be used; the copy is disposed
            // on return and only the cropped clone goes back to the caller.
            using (Bitmap bitmap = new Bitmap(image))
            {
                return bitmap.Clone(cropArea, bitmap.PixelFormat);
            }
        }

        public static ImageCodecInfo GetEncoderInfo(Mime mime)
        {
            Contract.Requires<ArgumentNullException>(mime != null, "mime is null.");

            return GetEncoderInfo(mime.Id);
        }

        /// <summary>
        /// Linear search of the installed GDI+ encoders by exact, case-sensitive MIME string;
        /// returns null when none matches, which the SaveJpeg methods treat as no JPEG support.
        /// </summary>
        public static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(mimeType), "mimeType is null or empty.");

            var encoders = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < encoders.Length; i++)
            {
                if (encoders[i].MimeType == mimeType)
                {
                    return encoders[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Inserts thumbAffix between the base name and the extension, keeping the directory: with
        /// affix "_thumb", "C:\pics\a.png" becomes "C:\pics\a_thumb.png". Only the last extension
        /// is split off, and because FileInfo resolves relative paths, a relative input comes back
        /// as an absolute path.
        /// </summary>
        public static string GetThumbName(string filePath, string thumbAffix)
        {
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(filePath), "filePath is null or empty.");
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(thumbAffix), "thumbAffix is null or empty.");

            FileInfo fileInfo = new FileInfo(filePath);
            string fileName = fileInfo.Name;
            string extension = fileInfo.Extension;

            string fileNameWithoutExtension = fileName.Remove(fileName.Length - extension.Length);

            string thumbFileName = string.Format("{0}{1}{2}", fileNameWithoutExtension, thumbAffix, extension);
            string thumbFilePath = Path.Combine(fileInfo.DirectoryName, thumbFileName);

            return thumbFilePath;
        }

        public static Image ImageFromBytes(byte[] data)
        {
            Contract.Requires<ArgumentException>(data != null && data.Length > 0, "data is null or empty.");

            // GDI+ generally needs the source stream to stay open for as long as the image is in
            // use, so this stream is left open and lives as long as the image.
            MemoryStream memoryStream = new MemoryStream(data);
            return Image.FromStream(memoryStream);
        }

        public static Image ImageFromFile(string fileName)
        {
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(fileName), "fileName is null or empty.");

            // Image.FromFile keeps the file open until the returned image is disposed.
            return Image.FromFile(fileName);
        }
       

        /// <summary>
        /// A width or height of 0 leaves that side unconstrained; if both are 0 the image is copied
        /// at its original size.
        /// </summary>
        public static Image ResizeImage(Image source, int width = 0, int height = 0, bool onlyReduceSize = true)
        {
           return ResizeImage(source, new Size(width, height), onlyReduceSize);
        }
      
        /// <summary>
        /// Scales by the smaller of the two requested/original ratios, so the result fits inside
        /// the requested size without changing the aspect ratio. Example: 800x600 to 400x400 gives
        /// 0.5 and 0.667, so 0.5 is used and the result is 400x300.
        /// </summary>
        public static Image ResizeImage(Image source, Size size, bool onlyReduceSize = true)
        {
            Contract.Requires<ArgumentNullException>(source != null, "source is null.");

            int originalWidth = source.Width;
            int originalHeight = source.Height;
            int requestedWidth = size.Width;
            int requestedHeight = size.Height;

            float widthMultiplicand = originalWidth > 0 && requestedWidth > 0 ? (float) requestedWidth / (float)originalWidth : 1;
            float heightMultiplicand = originalHeight > 0 && requestedHeight > 0 ? (float) requestedHeight / (float) originalHeight : 1; 
            

               float multiplicand = heightMultiplicand < widthMultiplicand ? heightMultiplicand : widthMultiplicand;
           
            // With onlyReduceSize the factor is capped at 1, so a request larger than the source
            // returns a same-size copy instead of enlarging it.
            if (onlyReduceSize)
            {
                if(multiplicand > 1)
                    multiplicand = 1;
            }

            // The int casts truncate toward zero, e.g. 333 * 0.5 = 166.5 becomes 166.
            int newWidth = (int) (originalWidth*multiplicand);
            int newHeight = (int) (originalHeight*multiplicand);

            // The source is only read; the new bitmap and the source both remain the caller's to
            // dispose.
            var bmp = new Bitmap(newWidth, newHeight);
            using (var graph = Graphics.FromImage(bmp))
            {
                graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graph.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                graph.DrawImage(source, 0, 0, newWidth, newHeight);
            }

            return bmp;
        }

        public static void Save(Image image, string filename)
        {
            Contract.Requires<ArgumentNullException>(image != null, "resizedImage is null.");
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(filename), "filename is null or empty.");

            // The format comes from the file name's extension through the Mime table, e.g. "a.tif"
            // saves as TIFF.
            image.Save(filename, Mime.FromFileName(filename).ImageFormat);
        }

        public static void SaveJpeg(Image source, string filename, long quality)
        {
            Contract.Requires<ArgumentNullException>(source != null, "source is null.");
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(filename), "filename is null or empty.");

            // The plain Save writes the file first, and the encoder save below overwrites it with
            // the chosen quality; if no JPEG encoder exists, the early return keeps this first
            // file.
            source.Save(filename);

            // quality is the JPEG encoder's quality level, normally 0 to 100.
            using (var encoderParameter = new EncoderParameter(Encoder.Quality, quality))
            {
                ImageCodecInfo imageCodecInfo = GetEncoderInfo(Mime.ImageJpeg);
                if (imageCodecInfo == null)
                {
                    return;
                }

                using (var encoderParameters = new EncoderParameters(1))
                {
                    encoderParameters.Param[0] = encoderParameter;
                    source.Save(filename, imageCodecInfo, encoderParameters);
                }
            }
        }

        /// <summary>
        /// Writes only when a JPEG encoder is found, otherwise the stream is left untouched; the
        /// stream is neither rewound nor closed here.
        /// </summary>
        public static void SaveJpeg(Image source, Stream output, long quality)
        {
            Contract.Requires<ArgumentNullException>(source != null, "source is null.");
            Contract.Requires<ArgumentNullException>(output != null, "output is null.");

            using (var encoderParameter = new EncoderParameter(Encoder.Quality, quality))
            {
                ImageCodecInfo imageCodecInfo = GetEncoderInfo(Mime.ImageJpeg);
                if (imageCodecInfo == null)
                {
                    return;
                }

                using (var encoderParameters = new EncoderParameters(1))
                {
                    encoderParameters.Param[0] = encoderParameter;
                    source.Save(output, imageCodecInfo, encoderParameters);
                }
            }
        }

        /// <summary>
        /// Divides an original side by the ratio from CalculateScale, mapping it into the scaled
        /// box.
        /// </summary>
        private static double ApplyScaleToValue(double value, double scale)
        {
            return value / scale;
        }

        /// <summary>
        /// Ratio of an original side to its maximum; a value above 1 means that side must shrink.
        /// </summary>
        private static double CalculateScale(double value1, double value2)
        {
            return value1 / value2;
        }
    }
}
