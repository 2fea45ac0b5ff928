using System;
using System.Text;

namespace Keplerth {
	/// <summary>
	/// Byte protocol of the server. A message on the wire is an Int32 length followed by that
	/// many bytes; the bytes start with the message name, itself an Int32 length and UTF-8 text.
	/// </summary>
	public class ProtocolBytes {
		public byte[] bytes;

		/// <summary>
		/// Makes a message of the given part of readbuff.
		/// </summary>
		public ProtocolBytes Decode(byte[] readbuff, int start, int length) {
			ProtocolBytes protocol = new ProtocolBytes();
			protocol.bytes = new byte[length];
			Array.Copy(readbuff, start, protocol.bytes, 0, length);
			return protocol;
		}

		/// <summary>
		/// The message name; empty when the bytes hold no whole name.
		/// </summary>
		public string GetName() {
			if(bytes == null || bytes.Length < sizeof(Int32))
				return "";
			Int32 strLen = BitConverter.ToInt32(bytes, 0);
			if(strLen < 0 || bytes.Length < sizeof(Int32) + strLen)
				return "";
			return Encoding.UTF8.GetString(bytes, sizeof(Int32), strLen);
		}
	}
}
