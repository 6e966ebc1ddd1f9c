/*
 * Gives typed read and write access at byte offsets into a raw buffer, so a native structure can
 * be built in managed code. It then uses this to lay out a display-mode record and pass it to the
 * Windows CE display-settings call to rotate the screen. SelfMarshalledStruct owns the byte array.
 * devicemodeW maps each named field to a fixed offset inside its 192-byte buffer. ScreenMode fills
 * the field mask and orientation and hands the raw bytes to the native function.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Cocos2d
{
	/// <summary>
	/// 内存自动对齐，可以根据类引用中定义的类型域，自动将数据对齐
	/// </summary>
	internal class SelfMarshalledStruct
	{
		/// <summary>
		/// The backing store starts zero-filled. Every accessor reads or writes it directly, and
		/// Data returns this same array rather than a copy.
		/// </summary>
		protected byte[] data;
		public SelfMarshalledStruct(int size)
		{
			data = new byte[size];
		}
		//char 2字节unicode
		public char GetChar(int offset)
		{
			// The getters and setters use BitConverter, so values are in the machine's native byte
			// order. An offset whose value would run past the end of the buffer throws.
			return BitConverter.ToChar(data, offset);
		}
		public void SetChar(int offset, char val)
		{
			Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 2);
		}
		//int 32
		public Int32 GetInt32(int offset)
		{
			return BitConverter.ToInt32(data, offset);
		}
		public void SetInt32(int offset, Int32 val)
		{
			Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 4);
		}
		//uint 32
		public UInt32 GetUInt32(int offset)
		{
			return BitConverter.ToUInt32(data, offset);
		}
		public void SetUInt32(int offset, UInt32 val)
		{
			Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 4);
		}
		//Int16
		public Int16 GetInt16(int offset)
		{
			return BitConverter.ToInt16(data, offset);
		}
		public void SetInt16(int offset, Int16 val)
		{
			Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 2);
		}
		//UInt16
		public UInt16 GetUInt16(int offset)
		{
			return BitConverter.ToUInt16(data, offset);
		}
		public void SetUInt16(int offset, UInt16 val)
		{
			Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 2);
		}
		public string GetStringUni(int offset, int len)
		{
			// Decodes len bytes, not characters, as UTF-16 and drops trailing NUL padding; for
			// example, len 64 gives up to 32 characters.
			return UnicodeEncoding.Unicode.GetString(data, offset, len).TrimEnd((char)0);
		}
		public void SetStringUni(string str, int offset, int len)
		{
			// Writes at most len characters, 2 bytes each, starting at offset. No terminator is
			// added, and bytes past the text keep their old values.
			UnicodeEncoding.Unicode.GetBytes(str, 0, Math.Min(str.Length, len), data, offset);
		}
		public byte this[int offset]
		{
			get { return data[offset]; }
			set { data[offset] = value; }
		}
		/// <summary>
		/// 在结构体中获取一个类型的值
		/// </summary>
		public object Get(Type t, int offset)
		{
			// Only Int32, Int16, UInt32, UInt16 and Byte are recognised. Any other type, including
			// enums and strings, yields null.
			if (t.IsPrimitive)
			{
				if (t.BaseType == typeof(System.Int32) || t == typeof(System.Int32))
					return GetInt32(offset);
				if (t.BaseType == typeof(System.Int16) || t == typeof(System.Int16)) 
					return GetInt16(offset);
				if (t.BaseType == typeof(System.UInt32) || t == typeof(System.UInt32)) 
					return GetUInt32(offset);
				if (t.BaseType == typeof(System.UInt16) || t == typeof(System.UInt16)) 
					return GetUInt16(offset);
				if (t.BaseType == typeof(System.Byte) || t == typeof(System.Byte)) 
					return this[offset];
			}
			return null;
		}
		/// <summary>
		/// 在结构体中设置一个类型的值
		/// </summary>
		public void Set(Type t, int offset, object Val)
		{
			// Handles the same types as Get, plus strings written as UTF-16 at their full length;
			// other types are ignored. Val must be boxed as exactly the named type, or the
			// unboxing cast throws.
			if (t.IsPrimitive)
			{
				if (t.BaseType == typeof(System.Int32) || t == typeof(System.Int32))
				{ SetInt32(offset, (Int32)Val); return; }
				if (t.BaseType == typeof(System.Int16) || t == typeof(System.Int16)) 
				{ SetInt16(offset, (Int16)Val); return; }
				if (t.BaseType == typeof(System.UInt32) || t == typeof(System.UInt32)) 
				{ SetUInt32(offset, (UInt32)Val); return; }
				if (t.BaseType == typeof(System.UInt16) || t == typeof(System.UInt16)) 
				{ SetUInt16(offset, (UInt16)Val); return; }
				if (t.BaseType == typeof(System.Byte) || t == typeof(System.Byte)) 
				{ this[offset] = (byte)Val; return; }
			}
			else if (t == typeof(System.String))
			{
				SetStringUni((string)Val, offset, ((string)Val).Length);
			}
			return;
		}
		public byte[] Data
		{
			get { return data; }
		}
	}
	internal class devicemodeW : SelfMarshalledStruct
	{
		public devicemodeW()
			: base(192)
		{
			// The record's own size field is stamped with the buffer length, 192.
			dmSize = (UInt16)Data.Length;
		}
		/// <summary>
		/// Name fields take 64 bytes: they are read as up to 32 UTF-16 characters and written with
		/// at most 32. All other fields sit at fixed offsets after this leading 64-byte name.
		/// </summary>
		public string dmDeviceName { get { return GetStringUni(0, 64); } set { SetStringUni(value, 0, 32); } }
		public UInt16 dmSpecVersion { get { return GetUInt16(0 + 64); } set { SetUInt16(0 + 64, value); } }
		public UInt16 dmDriverVersion { get { return GetUInt16(2 + 64); } set { SetUInt16(2 + 64, value); } }
		public UInt16 dmSize { get { return GetUInt16(4 + 64); } set { SetUInt16(4 + 64, value); } }
		public UInt16 dmDriverExtra { get { return GetUInt16(6 + 64); } set { SetUInt16(6 + 64, value); } }
		/// <summary>
		/// Enum-typed fields are stored at their underlying integer widths and cast on the way in
		/// and out.
		/// </summary>
		public DM_Fields dmFields { get { return (DM_Fields)GetUInt32(8 + 64); } set { SetUInt32(8 + 64, (UInt32)value); } }
		public DM_Orient dmOrientation { get { return (DM_Orient)GetInt16(12 + 64); } set { SetInt16(12 + 64, (Int16)value); } }

		public Int16 dmPaperSize { get { return GetInt16(14 + 64); } set { SetInt16(14 + 64, value); } }
		public Int16 dmPaperLength { get { return GetInt16(16 + 64); } set { SetInt16(16 + 64, value); } }
		public Int16 dmPaperWidth { get { return GetInt16(18 + 64); } set { SetInt16(18 + 64, value); } }
		public Int16 dmScale { get { return GetInt16(20 + 64); } set { SetInt16(20 + 64, value); } }
		public Int16 dmCopies { get { return GetInt16(22 + 64); } set { SetInt16(22 + 64, value); } }
		public Int16 dmDefaultSource { get { return GetInt16(24 + 64); } set { SetInt16(24 + 64, value); } }
		public Int16 dmPrintQuality { get { return GetInt16(26 + 64); } set { SetInt16(26 + 64, value); } }
		public Int16 dmColor { get { return GetInt16(28 + 64); } set { SetInt16(28 + 64, value); } }
		public Int16 dmDuplex { get { return GetInt16(30 + 64); } set { SetInt16(30 + 64, value); } }
		public Int16 dmYResolution { get { return GetInt16(32 + 64); } set { SetInt16(32 + 64, value); } }
		public Int16 dmTTOption { get { return GetInt16(34 + 64); } set { SetInt16(34 + 64, value); } }
		public Int16 dmCollate { get { return GetInt16(36 + 64); } set { SetInt16(36 + 64, value); } }
		public string dmFormName { get { return GetStringUni(38 + 64, 64); } set { SetStringUni(value, 38 + 64, 32); } }
		public UInt16 dmLogPixels { get { return GetUInt16(102 + 64); } set { SetUInt16(102 + 64, value); } }
		public UInt32 dmBitsPerPel { get { return GetUInt32(104 + 64); } set { SetUInt32(104 + 64, value); } }
		public UInt32 dmPelsWidth { get { return GetUInt32(108 + 64); } set { SetUInt32(108 + 64, value); } }
		public UInt32 dmPelsHeight { get { return GetUInt32(112 + 64); } set { SetUInt32(112 + 64, value); } }
		public UInt32 dmDisplayFlags { get { return GetUInt32(116 + 64); } set { SetUInt32(116 + 64, value); } }
		public UInt32 dmDisplayFrequency { get { return GetUInt32(120 + 64); } set { SetUInt32(120 + 64, value); } }
		public DMD dmDisplayOrientation { get { return (DMD)GetUInt32(124 + 64); } set { SetUInt32(124 + 64, (UInt32)value); } }
	}
	/// <summary>
	/// slate:windows mobile方向
	/// </summary>
	internal static class ScreenMode
	{
		//屏幕调整代码
		[DllImport("coredll.dll")]
		internal extern static CDSRet ChangeDisplaySettingsEx(string lpszDeviceName, byte[] lpDevMode, IntPtr hwnd, CDSFlags dwflags, IntPtr lParam);
		/// <summary>
		/// Maps 0, 90, 180 or 270 degrees to the matching orientation value and marks orientation
		/// as the field being supplied. Any other degree leaves the orientation at its zeroed start
		/// value.
		/// </summary>
		public static CDSRet ChangeMode(int degree)
		{
			devicemodeW dev = new devicemodeW();
			dev.dmFields = DM_Fields.DM_DISPLAYORIENTATION;
			if (degree == 0) 
				dev.dmDisplayOrientation = DMD.DMDO_0;
			else if (degree == 90) 
				dev.dmDisplayOrientation = DMD.DMDO_90;
			else if (degree == 180) 
				dev.dmDisplayOrientation = DMD.DMDO_180;
			else if (degree == 270) 
				dev.dmDisplayOrientation = DMD.DMDO_270;

			// The raw bytes are passed as the mode structure, and the native result code is
			// returned unchanged.
			CDSRet cds = ScreenMode.ChangeDisplaySettingsEx(null, dev.Data, IntPtr.Zero, 0, IntPtr.Zero);
			return cds;
		}
	}
}
