/*
 * Frame codec shared by both network clients and the server stand-ins. A frame is byte 0 the
 * marker, byte 1 the message id, bytes 2-3 the whole frame length (header included), then the
 * fields. Integers are little-endian (BYTE 1, SHORT 2, LONG 4), FLOAT is 4-byte IEEE, STRING is a
 * SHORT byte count and UTF-8 bytes. Writing and reading each use one static buffer, so callers
 * build one frame at a time. A read past len sets the error flag and gives 0 or "".
 */
using System;
using System.Text;

public static class NET
{
	static byte[] wbuf = new byte[65536];
	static int wlen = 0;

	static byte[] rbuf;
	static int rlen = 0;
	static int rpos = 0;
	static bool rerror = false;

	public static void BEGIN_WRITE()
	{
		wlen = 0;
	}

	public static void BEGIN_WRITE(byte pp, byte id)
	{
		wlen = 0;
		WRITE_BYTE(pp);
		WRITE_BYTE(id);
		WRITE_SHORT(0);
	}

	public static void WRITE_BYTE(byte v)
	{
		wbuf[wlen++] = v;
	}

	public static void WRITE_SHORT(int v)
	{
		wbuf[wlen++] = (byte)v;
		wbuf[wlen++] = (byte)(v >> 8);
	}

	public static void WRITE_LONG(int v)
	{
		wbuf[wlen++] = (byte)v;
		wbuf[wlen++] = (byte)(v >> 8);
		wbuf[wlen++] = (byte)(v >> 16);
		wbuf[wlen++] = (byte)(v >> 24);
	}

	public static void WRITE_FLOAT(float v)
	{
		WRITE_LONG(BitConverter.SingleToInt32Bits(v));
	}

	public static void WRITE_STRING(string v)
	{
		byte[] b = Encoding.UTF8.GetBytes(v ?? string.Empty);
		WRITE_SHORT(b.Length);
		Array.Copy(b, 0, wbuf, wlen, b.Length);
		wlen += b.Length;
	}

	public static void END_WRITE()
	{
		wbuf[2] = (byte)wlen;
		wbuf[3] = (byte)(wlen >> 8);
	}

	public static byte[] WRITE_DATA()
	{
		return wbuf;
	}

	public static int WRITE_LEN()
	{
		return wlen;
	}

	public static void BEGIN_READ(byte[] buf, int len, int pos)
	{
		rbuf = buf;
		rlen = len;
		rpos = pos;
		rerror = false;
	}

	static bool CanRead(int n)
	{
		if (rpos + n > rlen) { rerror = true; rpos = rlen; return false; }
		return true;
	}

	public static int READ_BYTE()
	{
		if (!CanRead(1)) return 0;
		return rbuf[rpos++];
	}

	public static int READ_SHORT()
	{
		if (!CanRead(2)) return 0;
		int v = DecodeShort(rbuf, rpos);
		rpos += 2;
		return v;
	}

	public static int READ_LONG()
	{
		if (!CanRead(4)) return 0;
		int v = rbuf[rpos] | (rbuf[rpos + 1] << 8) | (rbuf[rpos + 2] << 16) | (rbuf[rpos + 3] << 24);
		rpos += 4;
		return v;
	}

	public static float READ_FLOAT()
	{
		if (!CanRead(4)) return 0;
		return BitConverter.Int32BitsToSingle(READ_LONG());
	}

	public static string READ_STRING()
	{
		int n = READ_SHORT();
		if (rerror || !CanRead(n)) return "";
		string s = Encoding.UTF8.GetString(rbuf, rpos, n);
		rpos += n;
		return s;
	}

	public static bool READ_ERROR()
	{
		return rerror;
	}

	public static int READ_POS()
	{
		return rpos;
	}

	public static int DecodeShort(byte[] buf, int pos)
	{
		return buf[pos] | (buf[pos + 1] << 8);
	}
}
