using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using quaravel.WeChat.Core.Util;
using Xunit;

namespace Tests
{
    public class ExImageTests
    {
        private static Bitmap Sample()
        {
            // 100 x 50 with red at 10,5 and blue at 89,44. That blue pixel is the last column
            // minus 10 and the last row minus 5.
            Bitmap bitmap = new Bitmap(100, 50, PixelFormat.Format32bppArgb);
            bitmap.SetPixel(10, 5, Color.Red);
            bitmap.SetPixel(89, 44, Color.Blue);
            return bitmap;
        }

        [Fact]
        public void GetPart_CropsCountsNegativeOffsetsFromTheFarEdgeAndTrims()
        {
            Bitmap source = Sample();
            Bitmap part = ExImage.GetPart(source, 10, 5, 20, 10);
            Assert.Equal(new Size(20, 10), part.Size);
            Assert.Equal(Color.Red.ToArgb(), part.GetPixel(0, 0).ToArgb());

            // -10 and -5 count from the far edge minus one, 89 and 44, and the size is trimmed to 11 x 6.
            part = ExImage.GetPart(source, -10, -5, 50, 50);
            Assert.Equal(new Size(11, 6), part.Size);
            Assert.Equal(Color.Blue.ToArgb(), part.GetPixel(0, 0).ToArgb());

            // Offsets past the image size are clamped to the edge.
            part = ExImage.GetPart(source, -500, -500, 11, 6);
            // -500 clamps to 0,0, so the red pixel keeps its source position 10,5.
            Assert.Equal(Color.Red.ToArgb(), part.GetPixel(10, 5).ToArgb());
        }

        [Fact]
        public void GetPart_ReturnsNullForAnEmptyAreaAndThrowsForNoImage()
        {
            // A negative width gives an empty area and null, not an exception.
            Assert.Null(ExImage.GetPart(Sample(), 0, 0, -5, 10));
            Assert.Throws<ArgumentNullException>(() => ExImage.GetPart(null, 0, 0, 1, 1));
        }

        [Fact]
        public void ImageToBin_AndBinToImage_RoundTripAsPng()
        {
            byte[] bin = ExImage.ImageToBin(Sample());
            // The PNG signature starts with 0x89 followed by the letters PNG.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new[] { bin[0], bin[1], bin[2], bin[3] });
            // The bytes end with the IEND chunk's CRC, with no padding after it.
            Assert.Equal(new byte[] { 0xAE, 0x42, 0x60, 0x82 }, new[] { bin[bin.Length - 4], bin[bin.Length - 3], bin[bin.Length - 2], bin[bin.Length - 1] });
            Bitmap back = ExImage.BinToImage(bin);
            Assert.Equal(new Size(100, 50), back.Size);
            Assert.Equal(Color.Red.ToArgb(), back.GetPixel(10, 5).ToArgb());
            // Bytes that are no image give null rather than throwing.
            Assert.Null(ExImage.BinToImage(new byte[] { 1, 2, 3 }));
        }

        [Fact]
        public void ImageToByte_WritesJpegAndReadsFiles_ByteToImageDecodes()
        {
            byte[] jpeg = ExImage.ImageToByte(Sample());
            // 0xFF 0xD8 is the JPEG start-of-image marker.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { jpeg[0], jpeg[1] });
            // The bytes end with the JPEG end marker, with no padding after it.
            byte[] large = ExImage.ImageToByte(new Bitmap(3000, 3000));
            Assert.Equal(new byte[] { 0xFF, 0xD9 }, new[] { large[large.Length - 2], large[large.Length - 1] });
            Assert.Equal(new Size(100, 50), ExImage.ByteToImage(jpeg).Size);

            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, jpeg);
            // The path overload returns the file's bytes unchanged.
            Assert.Equal(jpeg, ExImage.ImageToByte(path));
            // A file that another program holds open for reading only can still be read.
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.Equal(jpeg, ExImage.ImageToByte(path));
            }
            File.Delete(path);
            // A deleted file gives null.
            Assert.Null(ExImage.ImageToByte(path));
        }
    }

    public class ExScreenTests
    {
        [Fact]
        public void GetAllScreenRect_IsTheUnionOfTheScreens()
        {
            Rectangle all = ExScreen.GetAllScreenRect();
            // On Windows the primary screen starts at the origin, so the union must contain it.
            Assert.False(all.IsEmpty);
            foreach (Screen screen in Screen.AllScreens)
            {
                Assert.True(all.Contains(screen.Bounds));
            }
            Assert.True(all.Contains(Point.Empty));
        }
    }

    public class NetworkTests
    {
        [Fact]
        public void GetUrlText_ReadsTheAnswer_AndIsEmptyOnFailure()
        {
            using (Stub server = new Stub("ipservice.py", ""))
            {
                Assert.Equal("127.0.0.1", Network.GetUrlText("http://127.0.0.1:" + server.Port + "/", Encoding.UTF8, 5));
            }
            // Port 1 refuses the connection, and the failure becomes an empty string.
            Assert.Equal("", Network.GetUrlText("http://127.0.0.1:1/", Encoding.UTF8, 5));
        }

        [Fact]
        public void GetIPAddress_AsksTheIpServiceThroughTheProxy()
        {
            // The default proxy is process-wide, so finally restores it for other tests.
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            try
            {
                using (Stub service = new Stub("ipservice.py", ""))
                {
                    // Every request goes through the stub as a proxy, so no outside service is
                    // reached.
                    WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", service.Port);
                    Assert.Equal("127.0.0.1", Network.GetIPAddress());
                }
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
            }
        }
    }

    public class WinHttpCookieCollectionTests
    {
        [Fact]
        public void ResponseHeaders_GiveTheCookieHeaderForAUrl()
        {
            WinHttpCookieCollection cookies = new WinHttpCookieCollection();
            cookies.AddCookieByResponseHeaders("HTTP/1.1 200 OK\r\nSet-Cookie: sid=abc; Path=/; HttpOnly\r\nSet-Cookie: lang=zh\r\nSet-Cookie: token=xyz; Max-Age=3600; SameSite=Lax\r\n");
            // Path, HttpOnly, Max-Age and SameSite are not part of the header. Cookies keep the
            // order of the response, and the status line is ignored.
            Assert.Equal("sid=abc; lang=zh; token=xyz", cookies.GetCookies("http://anything.test/page"));
        }

        [Fact]
        public void Rules_DomainPathExpiryAndRepeatedName()
        {
            WinHttpCookieCollection cookies = new WinHttpCookieCollection();
            cookies.AddCookieByResponseHeaders(
                "Set-Cookie: a=1; Domain=.Example.com; Path=/\r\n" +
                "Set-Cookie: b=2; Domain=example.com; Path=/Shop\r\n" +
                "Set-Cookie: old=3; Domain=example.com; Expires=Thu, 01 Jan 2015 00:00:00 GMT\r\n" +
                "Set-Cookie: bad=4; Domain=example.com; Expires=never\r\n" +
                "set-cookie: lower=5; Domain=example.com\r\n" +
                "Set-Cookie: a=6; Domain=example.com; Path=/\r\n");
            // The leading dot and the case of Domain do not matter, and Path /Shop matches
            // /shop/cart. The expired cookie is gone, while the unreadable Expires keeps bad. The
            // lowercase header is not read, and the repeated a takes value 6.
            Assert.Equal("a=6; b=2; bad=4", cookies.GetCookies("https://www.example.com/shop/cart"));
            // A bare host has path /, so b under /Shop is left out.
            Assert.Equal("a=6; bad=4", cookies.GetCookies("example.com"));
            // notexample.com does not end in .example.com, so nothing matches.
            Assert.Equal("", cookies.GetCookies("http://notexample.com/shop"));
            // Both spellings of the domain share one entry.
            Assert.Single(cookies.DomainList);
        }
    }
}
