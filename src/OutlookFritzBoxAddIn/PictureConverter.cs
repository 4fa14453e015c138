/*
 * Turns a GDI+ bitmap into an OLE IPictureDisp, the image type the ribbon image callback returns.
 * The bitmap's GDI handle goes into a PICTDESC and then to OleCreatePictureIndirect, which is told
 * to take ownership so the picture object frees the handle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

using Microsoft.Office.Interop.Outlook;

// Implementation details:
// https://docs.microsoft.com/en-us/dotnet/framework/interop/marshaling-between-managed-and-unmanaged-code
//
namespace OutlookFritzBoxAddIn
{
    public static class PictureConverter
    {
        /// <summary>
        /// Static and writable because the native call takes the interface ID by reference.
        /// </summary>
        private static Guid IID_IPictureDisp = typeof(stdole.IPictureDisp).GUID;

        public static stdole.IPictureDisp ConvertBitmapToPictureDisp(Bitmap bitmap)
        {
            // GetHbitmap creates a new GDI handle on each call, and passing fOwn true hands it to
            // the picture.
            var pictDesc = PICTDESC.CreateBitmapPICTDESC(bitmap.GetHbitmap());
            OleCreatePictureIndirect(ref pictDesc, ref IID_IPictureDisp, true, out var pictureDisp);
            return pictureDisp;
        }

        /// <summary>
        /// PreserveSig = false turns a failing HRESULT into a thrown exception instead of a return
        /// value.
        /// </summary>
        [DllImport("OleAut32.dll", EntryPoint = "OleCreatePictureIndirect", PreserveSig = false)]
        private static extern void OleCreatePictureIndirect([In] ref PICTDESC pictdesc, ref Guid iid, [MarshalAs(UnmanagedType.Bool)] bool fOwn, [MarshalAs(UnmanagedType.Interface)] out stdole.IPictureDisp pictureDisp);

        private struct PICTDESC
        {
            public int cbSize;
            public int picType;
            public IntPtr hImage;
            public static PICTDESC CreateBitmapPICTDESC(IntPtr hBitmap) =>
                new PICTDESC
                {
                    cbSize = Marshal.SizeOf(typeof(PICTDESC)),
                    picType = 1, // PICTYPE_BITMAP
                    hImage = hBitmap
                };
        }
    }
}
