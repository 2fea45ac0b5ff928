/*
 * Runs a TCP listener that accepts clients asynchronously, keeps each one as a Conn in a shared
 * list, and splits each client's byte stream into length-prefixed messages. The accept callback
 * re-arms itself after every client. Each receive callback adds the new bytes to that client's
 * buffer, lets ProcessData take out every complete message, then starts the next receive. The list
 * is changed from callback threads and from Close and Print, so each access locks it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Keplerth {
	/// <summary>
	/// TCP server: accepts clients and reads each client's messages through proto.
	/// </summary>
	public class ServNet {
		public Socket listenfd;
		public ProtocolBytes proto;
		public List<Conn> conns = new List<Conn>();

		public void Start(string host, int port) {
			listenfd = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			listenfd.Bind(new IPEndPoint(IPAddress.Parse(host), port));
			listenfd.Listen(50);
			listenfd.BeginAccept(AcceptCb, listenfd);
			Console.WriteLine("[服务器]启动成功 " + listenfd.LocalEndPoint);
		}

		private void AcceptCb(IAsyncResult ar) {
			Socket listener = (Socket)ar.AsyncState;
			Socket socket;
			try {
				socket = listener.EndAccept(ar);
			}
			catch(Exception) {
				// The listener was closed.
				return;
			}
			Conn conn = new Conn(socket);
			lock(conns)
				conns.Add(conn);
			Console.WriteLine("[服务器]客户端连接 " + conn.GetAdress());
			BeginReceive(conn);
			try {
				// Listen for the next client; once the listener is closed this throws
				// ObjectDisposedException, which ends the accept loop.
				listener.BeginAccept(AcceptCb, listener);
			}
			catch(ObjectDisposedException) {
			}
		}

		private void BeginReceive(Conn conn) {
			try {
				// Reads into the free tail of readBuff so that the bytes of a partial message stay
				// at the front. ProcessData's length cap means a full buffer always holds a whole
				// message, so the free space comes back.
				conn.socket.BeginReceive(conn.readBuff, conn.buffCount, conn.BuffRemain(), SocketFlags.None, ReceiveCb, conn);
			}
			catch(Exception) {
				CloseConn(conn);
			}
		}

		private void ReceiveCb(IAsyncResult ar) {
			Conn conn = (Conn)ar.AsyncState;
			int count;
			try {
				count = conn.socket.EndReceive(ar);
			}
			catch(Exception) {
				count = 0;
			}
			// Zero bytes means the peer closed the connection; a failed read is treated the same
			// way.
			if(count <= 0) {
				Console.WriteLine("[服务器]客户端断开 " + conn.GetAdress());
				CloseConn(conn);
				return;
			}
			conn.buffCount += count;
			if(!ProcessData(conn)) {
				Console.WriteLine("[服务器]消息长度错误 " + conn.GetAdress());
				CloseConn(conn);
				return;
			}
			BeginReceive(conn);
		}

		/// <summary>
		/// Takes every whole message out of the connection's buffer. False when a message
		/// claims a length that the buffer can never hold.
		/// </summary>
		private bool ProcessData(Conn conn) {
			while(conn.buffCount >= sizeof(Int32)) {
				int msgLength = BitConverter.ToInt32(conn.readBuff, 0);
				// The 4-byte header plus the body must fit in the 1024-byte buffer, so the largest
				// body is 1020 bytes; a longer one could never arrive complete.
				if(msgLength < 0 || msgLength > Conn.BUFFER_SIZE - sizeof(Int32))
					return false;
				if(conn.buffCount < sizeof(Int32) + msgLength)
					return true;
				ProtocolBytes protocol = proto.Decode(conn.readBuff, sizeof(Int32), msgLength);
				Console.WriteLine("[服务器]收到消息 " + conn.GetAdress() + " " + protocol.GetName());
				// Example: buffCount 30 and msgLength 10 make a 14-byte frame, so 16 bytes are
				// left and move to the front; Array.Copy handles the overlapping ranges.
				int count = conn.buffCount - msgLength - sizeof(Int32);
				Array.Copy(conn.readBuff, sizeof(Int32) + msgLength, conn.readBuff, 0, count);
				conn.buffCount = count;
			}
			return true;
		}

		private void CloseConn(Conn conn) {
			lock(conns)
				conns.Remove(conn);
			conn.Close();
		}

		public void Close() {
			List<Conn> all;
			lock(conns) {
				// Takes a copy under the lock so the sockets are closed without holding it.
				all = new List<Conn>(conns);
				conns.Clear();
			}
			foreach(Conn conn in all)
				conn.Close();
			listenfd?.Close();
		}

		public void Print() {
			lock(conns) {
				Console.WriteLine("===服务器登录信息===");
				Console.WriteLine("连接数 " + conns.Count);
				foreach(Conn conn in conns)
					Console.WriteLine("连接 " + conn.GetAdress());
			}
		}
	}

	/// <summary>
	/// One client's socket and the bytes read from it that are not yet a whole message.
	/// </summary>
	public class Conn {
		public const int BUFFER_SIZE = 1024;
		public Socket socket;
		public byte[] readBuff = new byte[BUFFER_SIZE];
		public int buffCount = 0;
		private string adress;

		public Conn(Socket socket) {
			this.socket = socket;
			// Kept here so logging still works after the socket is closed.
			adress = socket.RemoteEndPoint.ToString();
		}

		public int BuffRemain() {
			return BUFFER_SIZE - buffCount;
		}

		public string GetAdress() {
			return adress;
		}

		public void Close() {
			try {
				socket.Shutdown(SocketShutdown.Both);
			}
			catch(Exception) {
			}
			socket.Close();
		}
	}
}
