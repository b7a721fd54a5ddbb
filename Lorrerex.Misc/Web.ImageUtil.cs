using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Lorrerex.Misc.Utils
{
    /// <summary>
    /// The CAPTCHA of the self-service sign-in pages: a random text and its PNG picture (lines and
    /// noise over slightly turned letters). The page keeps the text and shows the picture.
    /// </summary>
    public class ImageUtil
    {
        private const string Letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        public Tuple<string, byte[]> GenerateCaptcha(int length = 5, int width = 160, int height = 50)
        {
            string text = RandomText(length);
            using (Bitmap bitmap = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                Random random = new Random(Seed());
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.White);
                using (Pen pen = new Pen(Color.LightGray))
                {
                    for (int i = 0; i < 8; i++)
                        g.DrawLine(pen, random.Next(width), random.Next(height), random.Next(width), random.Next(height));
                }
                using (Font font = new Font(FontFamily.GenericSansSerif, height / 2f, FontStyle.Bold, GraphicsUnit.Pixel))
                using (Brush brush = new SolidBrush(Color.FromArgb(40, 60, 120)))
                {
                    float step = (float)width / (length + 1);
                    for (int i = 0; i < text.Length; i++)
                    {
                        GraphicsState state = g.Save();
                        g.TranslateTransform(step * (i + 0.5f), height / 4f);
                        g.RotateTransform(random.Next(-15, 16));
                        g.DrawString(text[i].ToString(), font, brush, 0, 0);
                        g.Restore(state);
                    }
                }
                for (int i = 0; i < width * height / 30; i++)
                    bitmap.SetPixel(random.Next(width), random.Next(height), Color.Gray);

                using (MemoryStream ms = new MemoryStream())
                {
                    bitmap.Save(ms, ImageFormat.Png);
                    return Tuple.Create(text, ms.ToArray());
                }
            }
        }

        private static string RandomText(int length)
        {
            byte[] bytes = new byte[length];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            StringBuilder sb = new StringBuilder(length);
            foreach (byte b in bytes) sb.Append(Letters[b % Letters.Length]);
            return sb.ToString();
        }

        private static int Seed()
        {
            byte[] bytes = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }
    }
}
