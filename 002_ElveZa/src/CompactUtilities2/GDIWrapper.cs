using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;

namespace ElveZa.CompactUtilities2
{
    /// <summary>
    /// Wrapper managed windows api
    /// </summary>
    public class GDIWrapper
    {
        #region Enums
        /// <summary>
        /// Raster codes passed straight to BitBlt; each value is the one shown in hex beside it.
        /// </summary>
        public enum TernaryRasterOperations : uint
        {
            /// <summary>dest = source</summary>
            SRCCOPY = 13369376,     //0x00CC0020
            /// <summary>dest = source OR dest</summary>
            SRCPAINT = 15597702,    //0x00EE0086
            /// <summary>dest = source AND dest</summary>
            SRCAND = 8913094,       //0x008800C6
            /// <summary>dest = source XOR dest</summary>
            SRCINVERT = 6684742,    //0x00660046
            /// <summary>dest = source AND (NOT dest)</summary>
            SRCERASE = 4457256,     //0x00440328
            /// <summary>NOT (dest = source)</summary>
            NOTSRCCOPY = 3342344,   //0x00330008
            /// <summary>dest = (NOT source) AND (NOT dest)</summary>
            NOTSRCERASE = 1114278,  //0x001100A6
            /// <summary>dest = (source AND pattern)</summary>
            MERGECOPY = 12583114,   //0x00C000CA
            /// <summary>dest = (NOT source) OR dest</summary>
            MERGEPAINT = 12255782,  //0x00BB0226
            /// <summary>dest = pattern</summary>
            PATCOPY = 15728673,     //0x00F00021
            /// <summary>dest = pattern OR dest</summary>
            PATPAINT = 16452105,    //0x00FB0A09
            /// <summary>dest = pattern XOR dest</summary>
            PATINVERT = 5898313,    //0x005A0049
            /// <summary>dest = (NOT dest)</summary>
            DSTINVERT = 5570569,    //0x00550009
            /// <summary>dest = BLACK</summary>
            BLACKNESS = 66,			//0x00000042
            /// <summary>dest = WHITE</summary>
            WHITENESS = 16711778,   //0x00FF0062
        };
        #endregion

        #region Methods
        [DllImport("coredll.dll")]
        internal static extern bool BitBlt(IntPtr hdcDest, // handle to destination device context
            int nXDest, // x-coord of destination rectangle's upper-left corner
            int nYDest, // y-coord of destination rectangle's upper-left corner
            int nWidth, // width of destination rectangle
            int nHeight, // height of destination rectangle
            IntPtr hdcSrc, // handle to source device context
            int nXSrc, // x-coordinate of source rectangle's upper-left corner
            int nYSrc, // y-coordinate of source rectangle's upper-left corner
            TernaryRasterOperations dwRop // raster operation code
            );

        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern bool DeleteDC(IntPtr hdc);
        
        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern bool DeleteObject(IntPtr hObject);

        [DllImport("coredll.dll")]
        internal static extern IntPtr CreateCompatibleBitmap(IntPtr hdc,     // handle to a device context
            int nWidth,		// bitmap width, in pixels
            int nHeight     // bitmap height, in pixels
            );

        [DllImport("coredll.dll")]
        internal static extern IntPtr GetCapture();

        [DllImport("coredll.dll")]
        internal static extern IntPtr GetDC(IntPtr hwnd);

        [DllImport("coredll.dll")]
        internal static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("Dallenor.dll")]
        private static extern bool ReadSerialNumber([Out] byte[] b_serialnumber);
        #endregion

        #region Public Methods

        public static Bitmap ScreenCapture()
        {
            Assembly appAssembly = Assembly.GetExecutingAssembly();
            // The capture area is fixed at 320 by 240 pixels from the top-left corner, whatever
            // the size of the mask bitmap.
            Rectangle screenrec = new Rectangle(Point.Empty, CompactUtilities.Constants.SCREEN_SIZE);

            // GetCapture returns the window holding the mouse capture; when it returns zero, GetDC
            // gives the DC of the whole screen.
            IntPtr scrhwnd = GetCapture();
            IntPtr scrdc = GDIWrapper.GetDC(scrhwnd);
    
            IntPtr maskdc = GDIWrapper.CreateCompatibleDC(scrdc);
            // The embedded image must be named exactly as below; a missing resource makes the
            // stream null and the constructor throws.
            System.IO.Stream bgMaskStream = appAssembly.GetManifestResourceStream("ElveZa.Images.bk50.bmp");
            Bitmap bgMask = new Bitmap(bgMaskStream);
            IntPtr bgMaskHBitmap = bgMask.GetHbitmap();
            // GetHbitmap made a native copy, so the managed mask and its stream are done with.
            bgMask.Dispose();
            bgMaskStream.Dispose();

            // When GetHbitmap gives no handle, null is returned and the DCs are not released on
            // this path.
            if (bgMaskHBitmap != IntPtr.Zero)
            {
                // Select the Bitmap into the Mask DC
                IntPtr previousGDIObject = GDIWrapper.SelectObject(maskdc, bgMaskHBitmap);

                // SRCAND keeps a pixel only where both the mask and the screen have it set, so the
                // result is the screen darkened by the mask image.
                GDIWrapper.BitBlt(maskdc, 0,0, screenrec.Width, screenrec.Height,
                    scrdc, 0, 0, TernaryRasterOperations.SRCAND);

                // The previous object must be selected back before the DC is deleted, otherwise
                // the bitmap would stay selected into a deleted DC.
                GDIWrapper.SelectObject(maskdc, previousGDIObject);
                GDIWrapper.DeleteDC(maskdc);
                GDIWrapper.ReleaseDC(scrhwnd, scrdc);

                // FromHbitmap makes a managed copy, so the native bitmap can be deleted right
                // after; deleting it first would leave nothing to copy.
                Bitmap b = Bitmap.FromHbitmap(bgMaskHBitmap);
                GDIWrapper.DeleteObject(bgMaskHBitmap);
                return b;
            }
            return null;
        }

        //Merge the Screen into a Bitmap according to the given operation.
        public static Bitmap ScreenMerge(Bitmap mergebitmap, TernaryRasterOperations operation)
        {
            Rectangle screenrec = new Rectangle(Point.Empty, CompactUtilities.Constants.SCREEN_SIZE);

            IntPtr scrhwnd = GetCapture();
            IntPtr scrdc = GDIWrapper.GetDC(scrhwnd);
            IntPtr maskdc = GDIWrapper.CreateCompatibleDC(scrdc);
            
            // A new native bitmap is made from the managed one, so the caller's Bitmap itself is
            // left unchanged.
            IntPtr bgMaskHBitmap = mergebitmap.GetHbitmap();

            if (bgMaskHBitmap != IntPtr.Zero)
            {
                IntPtr previousGDIObject = GDIWrapper.SelectObject(maskdc, bgMaskHBitmap);

                // The caller's operation sets how the screen pixels combine with the bitmap, for
                // example SRCPAINT ORs them and SRCINVERT XORs them.
                GDIWrapper.BitBlt(maskdc, 0, 0, screenrec.Width, screenrec.Height,
                    scrdc, 0, 0, operation);

                GDIWrapper.SelectObject(maskdc, previousGDIObject);
                GDIWrapper.DeleteDC(maskdc);
                GDIWrapper.ReleaseDC(scrhwnd, scrdc);

                Bitmap b = Bitmap.FromHbitmap(bgMaskHBitmap);
                GDIWrapper.DeleteObject(bgMaskHBitmap);
                return b;
            }
            return null;
        }

        /// <summary>
        /// Read the 10-character serial number, returns empty string if found error
        /// </summary>
        public static string GetSerialNumber()
        {
            string sns = string.Empty;
            // Any exception, including a missing library, is swallowed so that callers get an
            // empty string rather than an error.
            try
            {
                // The native call fills exactly ten bytes, one per character of the serial number.
                byte[] b_serialnumber = new byte[10];
                bool b = ReadSerialNumber(b_serialnumber);
                if (b)
                {
                    // Every byte is decoded, so any trailing zero bytes remain in the string as
                    // null characters.
                    sns = Encoding.ASCII.GetString(
                            b_serialnumber, 0, b_serialnumber.Length);
                }
            }
            catch (Exception)
            {
            }
            return sns;
        }
        #endregion
    }
}
