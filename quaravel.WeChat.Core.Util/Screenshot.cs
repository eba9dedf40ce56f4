using System;
using System.Drawing;
using System.Windows.Forms;

namespace quaravel.WeChat.Core.Util
{
	/// <summary>
	/// 截图区域类
	/// </summary>
	public static class ExScreen
	{
        /// <summary>
        /// 取得所有显示器合并后的截图区域
        /// </summary>
        public static Rectangle GetAllScreenRect()
        {
            // The union starts from an empty rect at the origin, so it always includes (0,0).
            // Example: screens at (-1920,0,1920x1080) and (0,0,2560x1440) give
            // (-1920,0,4480,1440).
            ScreenRect srect = new ScreenRect(0, 0, 0, 0);
            foreach (Screen s in Screen.AllScreens)
            {
                if (s.Bounds.Right > srect.Right) srect.Right = s.Bounds.Right;
                if (s.Bounds.Bottom > srect.Bottom) srect.Bottom = s.Bounds.Bottom;
                if (s.Bounds.Top < srect.Top) srect.Top = s.Bounds.Top;
                if (s.Bounds.Left < srect.Left) srect.Left = s.Bounds.Left;
            }
            return new Rectangle(srect.Left, srect.Top, srect.Right - srect.Left, srect.Bottom - srect.Top);
        }
    }

    /// <summary>
    /// 屏幕矩形实体
    /// </summary>
    public class ScreenRect
    {
        public int Top, Left, Right, Bottom;

        /// <summary>
        /// The argument order is top, left, right, bottom, unlike Rectangle's x, y, width, height.
        /// </summary>
        public ScreenRect(int top, int left, int right, int bottom)
        {
            this.Top = top;
            this.Left = left;
            this.Right = right;
            this.Bottom = bottom;
        }
    }

    /// <summary>
    /// 截图类
    /// </summary>
    public static class Screenshot
    {
        /// <summary>
        /// 截图窗口
        /// </summary>
        /// <param name="HWND">窗口句柄</param>
        /// <returns>位图类型</returns>
        public static Bitmap ScreenshotWindow(IntPtr HWND)
        {
            return ScreenshotWindow(HWND, true);
        }

        /// <summary>
        /// 截图窗口
        /// </summary>
        /// <param name="HWND">窗口句柄</param>
        /// <param name="ContainsBorder">是否包含窗口边框</param>
        /// <returns>位图类型</returns>
        public static Bitmap ScreenshotWindow(IntPtr HWND, bool ContainsBorder)
        {
            // Captures through the window's own DC, which covers the whole window including the
            // frame, so the copy starts at 0,0. Returns null when HWND is not a window.
            Bitmap screenshot = null;
            if (User32.IsWindow(HWND))
            {
                RECT WindowRect;
                User32.GetWindowRect(HWND, out WindowRect);
                Size WindowSize = new Size(WindowRect.Right - WindowRect.Left, WindowRect.Bottom - WindowRect.Top);
                RECT ClientRect;
                User32.GetClientRect(HWND, out ClientRect);
                Size ClientSize = new Size(ClientRect.Right - ClientRect.Left, ClientRect.Bottom - ClientRect.Top);
                POINTAPI pt = new POINTAPI();
                // pt starts at 0,0, so this yields the client area's screen origin. Subtracting
                // the window's left and top gives the frame offset, e.g. 108 - 100 = 8.
                User32.ClientToScreen(HWND, ref pt);

                IntPtr HDC_Window = User32.GetWindowDC(HWND);
                IntPtr HDC_MemIMG = GDI32.CreateCompatibleDC(HDC_Window);
                IntPtr HdcMemObj = GDI32.CreateCompatibleBitmap(HDC_Window, WindowSize.Width, WindowSize.Height);
                IntPtr HdcMemBefore = GDI32.SelectObject(HDC_MemIMG, HdcMemObj);
                GDI32.BitBlt(HDC_MemIMG, 0, 0, WindowSize.Width, WindowSize.Height, HDC_Window, 0, 0, CopyPixelOperation.SourceCopy | CopyPixelOperation.CaptureBlt);
                screenshot = Bitmap.FromHbitmap(HdcMemObj);
                // The previous object is selected back before the bitmap is deleted. FromHbitmap
                // has already made its own copy.
                GDI32.SelectObject(HDC_MemIMG, HdcMemBefore);

                //释放资源
                User32.ReleaseDC(HWND, HDC_Window);
                GDI32.DeleteDC(HDC_MemIMG);
                GDI32.DeleteObject(HdcMemObj);

                //仅取客户区
                if (!ContainsBorder)
                {
                    using (Bitmap FullScreenshot = screenshot)
                        screenshot = ExImage.GetPart(FullScreenshot, pt.X - WindowRect.Left, pt.Y - WindowRect.Top, ClientSize.Width, ClientSize.Height);
                }
            }
            return screenshot;
        }

        /// <summary>
        /// 截图窗口，通过提取桌面
        /// </summary>
        /// <param name="HWND">窗口句柄</param>
        /// <returns>位图类型</returns>
        public static Bitmap ScreenshotWindow_ByDesktop(IntPtr HWND)
        {
            return ScreenshotWindow_ByDesktop(HWND, true, true);
        }

        /// <summary>
        /// 截图窗口，通过提取桌面
        /// </summary>
        /// <param name="HWND">窗口句柄</param>
        /// <param name="MoveZ">是否先将窗口提到顶层</param>
        /// <param name="ContainsBorder">是否包含窗口边框</param>
        /// <returns>位图类型</returns>
        public static Bitmap ScreenshotWindow_ByDesktop(IntPtr HWND, bool MoveZ, bool ContainsBorder)
        {
            // Copies from the screen at the window's position, so only what is actually visible
            // there is captured. That is why the window is raised and shown first.
            Bitmap screenshot = null;
            if (User32.IsWindow(HWND))
            {
                // GetNextWindow with 3 (GW_HWNDPREV) returns the window above the foreground one,
                // and inserting after it places HWND just above the foreground window. If there is
                // none, 0 acts as HWND_TOP.
                if (MoveZ)
                {
                    //设置至顶 (SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE | SWP_SHOWWINDOW)
                    User32.SetWindowPos(HWND, User32.GetNextWindow(User32.GetForegroundWindow(), 3).ToInt32(), 0, 0, 0, 0, 0x53);
                }
                else
                {
                    //SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER | SWP_NOACTIVATE | SWP_SHOWWINDOW
                    User32.SetWindowPos(HWND, 0, 0, 0, 0, 0, 0x57);
                }
                // 5 is SW_SHOW, which shows the window at its current size and position.
                User32.ShowWindow(HWND, 5);

                RECT WindowRect;
                User32.GetWindowRect(HWND, out WindowRect);
                Size WindowSize = new Size(WindowRect.Right - WindowRect.Left, WindowRect.Bottom - WindowRect.Top);
                RECT ClientRect;
                User32.GetClientRect(HWND, out ClientRect);
                Size ClientSize = new Size(ClientRect.Right - ClientRect.Left, ClientRect.Bottom - ClientRect.Top);
                POINTAPI pt = new POINTAPI();
                User32.ClientToScreen(HWND, ref pt);

                // This DC covers the whole display, so BitBlt reads at the window's screen
                // coordinates rather than at 0,0.
                IntPtr HDC_Window = GDI32.CreateDC("DISPLAY", null, null, IntPtr.Zero);
                IntPtr HDC_MemIMG = GDI32.CreateCompatibleDC(HDC_Window);
                IntPtr HdcMemObj = GDI32.CreateCompatibleBitmap(HDC_Window, WindowSize.Width, WindowSize.Height);
                IntPtr HdcMemBefore = GDI32.SelectObject(HDC_MemIMG, HdcMemObj);
                GDI32.BitBlt(HDC_MemIMG, 0, 0, WindowSize.Width, WindowSize.Height, HDC_Window, WindowRect.Left, WindowRect.Top, CopyPixelOperation.SourceCopy | CopyPixelOperation.CaptureBlt);
                screenshot = Bitmap.FromHbitmap(HdcMemObj);
                GDI32.SelectObject(HDC_MemIMG, HdcMemBefore);

                //释放资源
                GDI32.DeleteDC(HDC_Window);
                GDI32.DeleteDC(HDC_MemIMG);
                GDI32.DeleteObject(HdcMemBefore);
                GDI32.DeleteObject(HdcMemObj);

                //仅取客户区
                if (!ContainsBorder)
                {
                    // Uses the same client-area offset as ScreenshotWindow.
                    using (Bitmap FullScreenshot = screenshot)
                        screenshot = ExImage.GetPart(FullScreenshot, pt.X - WindowRect.Left, pt.Y - WindowRect.Top, ClientSize.Width, ClientSize.Height);
                }
            }
            return screenshot;
        }
    }
}
