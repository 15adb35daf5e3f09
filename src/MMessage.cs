using System;
using System.IO;
using System.Text;

namespace SMS_Smart
{
	/// <summary>
	/// A multimedia message with one text part. It is kept with a SoapFormatter, so its fields are
	/// plain strings. GetContent encodes it as the binary m-send-req of the WAP MMS encapsulation,
	/// the body that MMSender posts to the message centre.
	/// </summary>
	[Serializable]
	public class MMessage
	{
		public string To;
		public string Subject;
		public string Text;
		public string TransactionId;

		public MMessage(string to, string subject, string text)
		{
			To = to;
			Subject = subject;
			Text = text;
			TransactionId = Guid.NewGuid().ToString("N");
		}

		public byte[] GetContent()
		{
			MemoryStream ms = new MemoryStream();
			ms.WriteByte(0x8C); ms.WriteByte(0x80);				// X-Mms-Message-Type: m-send-req
			ms.WriteByte(0x98); WriteText(ms, TransactionId);	// X-Mms-Transaction-ID
			ms.WriteByte(0x8D); ms.WriteByte(0x90);				// X-Mms-MMS-Version: 1.0
			ms.WriteByte(0x97); WriteText(ms, To + "/TYPE=PLMN");	// To
			ms.WriteByte(0x96); WriteText(ms, Subject);			// Subject
			ms.WriteByte(0x84); ms.WriteByte(0xA3);				// Content-Type: multipart.mixed
			// The body: one part, whose headers are its Content-Type, text/plain with charset utf-8.
			byte[] partType = { 0x03, 0x83, 0x81, 0xEA };
			byte[] data = Encoding.UTF8.GetBytes(Text);
			WriteUintvar(ms, 1);
			WriteUintvar(ms, partType.Length);
			WriteUintvar(ms, data.Length);
			ms.Write(partType, 0, partType.Length);
			ms.Write(data, 0, data.Length);
			return ms.ToArray();
		}

		// A text-string: the characters, then a NUL.
		private static void WriteText(MemoryStream ms, string str)
		{
			byte[] b = Encoding.UTF8.GetBytes(str);
			ms.Write(b, 0, b.Length);
			ms.WriteByte(0);
		}

		// A uintvar: seven bits an octet, most significant first, the top bit set on all but the last.
		private static void WriteUintvar(MemoryStream ms, int value)
		{
			int shift = 28;
			while (shift > 0 && (value >> shift) == 0)
				shift -= 7;
			for (; shift > 0; shift -= 7)
				ms.WriteByte((byte)(0x80 | ((value >> shift) & 0x7F)));
			ms.WriteByte((byte)(value & 0x7F));
		}
	}
}
