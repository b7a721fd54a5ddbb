using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Ionic.Zip;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// The e-document pages' image helpers: JPEG/BMP/PNG re-encoding of uploaded photos and the
    /// password-protected zip a published document is kept in.
    /// </summary>
    public class ImageUtitly
    {
        // Quality of the re-encoded JPEG photos.
        private const long CompressQuality = 50L;

        public ImageCodecInfo GetEncoderInfo(ImageFormat format)
        {
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
            {
                if (codec.FormatID == format.Guid)
                    return codec;
            }
            return null;
        }

        /// <summary>
        /// The highest JPEG quality (in steps of 5) at which the image fits in iMinSizeKb; 0 where the image
        /// already fits or is no image.
        /// </summary>
        public long CalculateMinQualityFromByteArray(byte[] imageData, int iMinSizeKb, string sExtension)
        {
            long lMaxBytes = (long)iMinSizeKb * 1024;
            if (imageData == null || imageData.Length <= lMaxBytes)
                return 0;

            try
            {
                using (MemoryStream ms = new MemoryStream(imageData))
                using (Image image = Image.FromStream(ms))
                {
                    ImageCodecInfo codec = GetEncoderInfo(ImageFormat.Jpeg);
                    long quality = 100;
                    for (; quality > 5; quality -= 5)
                    {
                        if (Encode(image, codec, quality).Length <= lMaxBytes)
                            break;
                    }
                    return quality;
                }
            }
            catch (ArgumentException)
            {
                return 0;
            }
        }

        /// <summary>
        /// The image re-encoded in the format of its extension (JPEG at the compression quality).
        /// </summary>
        public byte[] CompressImage(byte[] fileBytes, string sExtension)
        {
            using (MemoryStream ms = new MemoryStream(fileBytes))
            using (Image image = Image.FromStream(ms))
            {
                return Encode(image, GetEncoderInfo(FormatOf(sExtension)), CompressQuality);
            }
        }

        /// <summary>
        /// Writes the image of sSourcePath re-encoded (as CompressImage) to sTargetPath.
        /// </summary>
        public void CompressImage(string sSourcePath, string sTargetPath, string sExtension)
        {
            File.WriteAllBytes(sTargetPath, CompressImage(File.ReadAllBytes(sSourcePath), sExtension));
        }

        /// <summary>
        /// Writes the content as sFileName into the zip sZipPath, protected by the password. Returns the error text,
        /// or an empty string.
        /// </summary>
        public string UploadProtectedZip(byte[] content, string sFileName, string sZipPath, string sPassword)
        {
            try
            {
                using (ZipFile zip = new ZipFile())
                {
                    zip.Password = sPassword;
                    zip.AddEntry(sFileName, content);
                    zip.Save(sZipPath);
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        private static ImageFormat FormatOf(string sExtension)
        {
            switch ((sExtension ?? string.Empty).ToLower())
            {
                case ".bmp": return ImageFormat.Bmp;
                case ".png": return ImageFormat.Png;
                default: return ImageFormat.Jpeg;
            }
        }

        private static byte[] Encode(Image image, ImageCodecInfo codec, long quality)
        {
            using (EncoderParameters encoderParams = new EncoderParameters(1))
            using (MemoryStream msAfter = new MemoryStream())
            {
                encoderParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                image.Save(msAfter, codec, encoderParams);
                return msAfter.ToArray();
            }
        }
    }
}
