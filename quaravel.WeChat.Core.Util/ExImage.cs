using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace quaravel.WeChat.Core.Util
{
    /// <summary>
    /// Conversions between GDI+ bitmaps, WPF image sources and byte arrays. Most methods here
    /// return null on any failure instead of throwing.
    /// </summary>
    public static class ExImage
    {
        [DllImport("gdi32.dll", SetLastError = true)]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// 把Bitmap类型转为ImageSource类型
        /// </summary>
        /// <param name="bitmap">Bitmap类型的实例</param>
        /// <returns>返回ImageSource类型的实例</returns>
        public static ImageSource ChangeBitmapToImageSource(Bitmap bitmap)
        {
            try
            {
                // CreateBitmapSourceFromHBitmap copies the pixels, so the HBITMAP from GetHbitmap
                // can be deleted right after. The garbage collector does not reclaim GDI handles.
                IntPtr hBitmap = bitmap.GetHbitmap();
                ImageSource wpfBitmap = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                //为了消除程序运行越久内存占用越大的问题
                if (!DeleteObject(hBitmap))
                {
                    // A failed delete ends in the catch, so null is returned even though the image
                    // source was already created.
                    throw new Win32Exception();
                }
                return wpfBitmap;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 提取图片的一部分
        /// </summary>
        /// <param name="SourceImage">原始图片</param>
        /// <param name="StartX">提取部分的起始X坐标，如果值为负，则从右边开始计数</param>
        /// <param name="StartY">提取部分的起始Y坐标，如果值为负，则从底边开始计数</param>
        /// <param name="Width">提取部分的宽度</param>
        /// <param name="Height">提取部分的高度</param>
        /// <returns>新的位图类型</returns>
        public static Bitmap GetPart(Bitmap SourceImage, int StartX, int StartY, int Width, int Height)
        {
            if (SourceImage == null)
            {
                throw new ArgumentNullException("SourceImage");
            }
            try
            {
                // Negative offsets count from the far edge minus one: with width 100, StartX -10
                // gives 89 and -1 gives 98.
                if (StartX < 0)
                {
                    StartX = SourceImage.Width + StartX - 1;
                }
                if (StartY < 0)
                {
                    StartY = SourceImage.Height + StartY - 1;
                }
                // Offsets that are still negative, because they reach past the image size, are
                // clamped to the edge.
                if (StartX < 0)
                {
                    StartX = 0;
                }
                if (StartY < 0)
                {
                    StartY = 0;
                }
                // Width and height are trimmed so the area stays inside the image. A zero or
                // negative size makes Clone throw, which returns null.
                if (StartX + Width > SourceImage.Width)
                {
                    Width = SourceImage.Width - StartX;
                }
                if (StartY + Height > SourceImage.Height)
                {
                    Height = SourceImage.Height - StartY;
                }
                Rectangle cropArea = new Rectangle(StartX, StartY, Width, Height);
                return SourceImage.Clone(cropArea, SourceImage.PixelFormat);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 图片转为字节集
        /// </summary>
        /// <param name="Image">图片类型</param>
        /// <returns>返回字节集</returns>
        public static byte[] ImageToBin(Bitmap Image)
        {
            if (Image == null)
            {
                throw new ArgumentNullException("Image");
            }
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // A MemoryBmp has no encoder of its own, so it is written as PNG. Decoded
                    // images keep their file format.
                    if (Image.RawFormat.Guid == ImageFormat.MemoryBmp.Guid)
                    {
                        Image.Save(ms, ImageFormat.Png);
                    }
                    else
                    {
                        Image.Save(ms, Image.RawFormat);
                    }
                    return ms.ToArray();
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 字节集转为图片
        /// </summary>
        /// <param name="Bin">字节集</param>
        /// <returns>位图类型</returns>
        public static Bitmap BinToImage(byte[] Bin)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream(Bin))
                {
                    using (System.Drawing.Image image = System.Drawing.Image.FromStream(ms))
                    {
                        // The cast fails for non-bitmap images such as metafiles, which then
                        // return null. A copy of the pixels is returned because the stream and the
                        // decoded image are disposed on exit, and a clone may still read the stream.
                        return new Bitmap((Bitmap)image);
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 把图片转换成字节集
        /// </summary>
        public static byte[] ImageToByte(System.Drawing.Image Image)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                // This is always JPEG, so transparency is lost and the result is lossy whatever
                // the source format.
                Image.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 把图片转换成字节集
        /// </summary>
        public static byte[] ImageToByte(string ImagePath)
        {
            try
            {
                FileStream fs = new FileStream(ImagePath, FileMode.Open, FileAccess.Read);
                byte[] byData = new byte[fs.Length];
                fs.Read(byData, 0, byData.Length);
                fs.Close();
                return byData;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 把字节集转换成图片
        /// </summary>
        public static System.Drawing.Image ByteToImage(byte[] Bytes)
        {
            // The stream is not disposed because GDI+ may read from it for as long as the image
            // lives. There is no catch here, so invalid or null data throws.
            return System.Drawing.Image.FromStream(new MemoryStream(Bytes));
        }
    }
}
