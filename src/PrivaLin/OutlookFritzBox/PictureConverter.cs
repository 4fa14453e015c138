/*
 * Converts a GDI+ Bitmap into an OLE IPictureDisp by making an HBITMAP from it and wrapping that
 * handle with OleCreatePictureIndirect.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using stdole;

namespace PrivaLin.OutlookFritzBox
{
	public static class PictureConverter
	{
		static Guid IID_IPictureDisp = typeof(IPictureDisp).GUID;

		/// <summary>
		/// With PreserveSig false, a failing HRESULT is thrown as an exception instead of being
		/// returned.
		/// </summary>
		[DllImport("OleAut32.dll", EntryPoint = "OleCreatePictureIndirect", PreserveSig = false)]
		static extern void OleCreatePictureIndirect([In] ref PICTDESC pictdesc, ref Guid iid, [MarshalAs(UnmanagedType.Bool)] bool fOwn, [MarshalAs(UnmanagedType.Interface)] out IPictureDisp pictureDisp);

		public static IPictureDisp ConvertBitmapToPictureDisp(Bitmap bitmap)
		{
			PICTDESC pictDesc = PICTDESC.CreateBitmapPICTDESC(bitmap.GetHbitmap());
			IPictureDisp iPicture;
			// fOwn true hands the HBITMAP to the picture object, which destroys the handle when
			// the picture is released. The Bitmap passed in stays with the caller.
			OleCreatePictureIndirect(ref pictDesc, ref IID_IPictureDisp, true, out iPicture);
			return iPicture;
		}

		struct PICTDESC
		{
			public Int32 cbSize;
			public Int32 picType;
			public IntPtr hImage;

			public static PICTDESC CreateBitmapPICTDESC(IntPtr hBitmap)
			{
				return new PICTDESC
				{
					cbSize = Marshal.SizeOf(typeof(PICTDESC)),
					picType = 1, // PICTYPE_BITMAP
					hImage = hBitmap
				};
			}
		}
	}
}
