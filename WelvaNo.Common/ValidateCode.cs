/*
 * Makes a random captcha code and renders it as JPEG bytes; callers create the text with
 * CreateValidateCode and pass that same text to CreateValidateGraphic, and both methods draw from
 * the one Random each instance holds.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace WelvaNo.Common
{
    /// <summary>
    /// 验证码
    /// </summary>
    public class ValidateCode
    {
        private const string Chars = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ";
        private readonly Random random = new Random();

        /// <summary>
        /// 生成指定长度的随机验证码
        /// </summary>
        public string CreateValidateCode(int length)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < length; i++)
            {
                sb.Append(Chars[random.Next(Chars.Length)]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 画出带干扰线与噪点的验证码图片(JPEG)
        /// </summary>
        public byte[] CreateValidateGraphic(string validateCode)
        {
            // Width grows 14 pixels per character plus 10 of margin, so a 4-character code gives a
            // 66 by 24 image.
            using (Bitmap image = new Bitmap(validateCode.Length * 14 + 10, 24))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font(FontFamily.GenericSansSerif, 13, FontStyle.Bold))
            using (MemoryStream stream = new MemoryStream())
            {
                g.Clear(Color.White);
                // The 20 lines are drawn before the text so it sits on top of them, while the 100
                // noise pixels come after and may cover it.
                for (int i = 0; i < 20; i++)
                {
                    g.DrawLine(Pens.Silver, random.Next(image.Width), random.Next(image.Height), random.Next(image.Width), random.Next(image.Height));
                }
                g.DrawString(validateCode, font, Brushes.DarkBlue, 3, 2);
                for (int i = 0; i < 100; i++)
                {
                    image.SetPixel(random.Next(image.Width), random.Next(image.Height), Color.FromArgb(random.Next()));
                }
                g.DrawRectangle(Pens.Silver, 0, 0, image.Width - 1, image.Height - 1);
                image.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }
    }
}
