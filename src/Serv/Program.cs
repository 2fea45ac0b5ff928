using System;

namespace Serv {
	/// <summary>
	/// Starts the server and then blocks on console commands until "quit".
	/// </summary>
	class MainClass {
		public static void Main(string[] args) {
			StartServer();
		}
		public static void StartServer() {
			Console.WriteLine("启动服务器……");

			Keplerth.DataMgr datainstance = new Keplerth.DataMgr();
			Keplerth.ServNet servNet = new Keplerth.ServNet();
			servNet.proto = new Keplerth.ProtocolBytes();
			servNet.Start("127.0.0.1", 1234);

			// Reads console lines; "quit" closes the server and returns, any other line is
			// ignored.
			while(true) {
				string s = Console.ReadLine();
				switch(s) {
					case "quit":
						servNet.Close();
						return;
					case "print":
						servNet.Print();
						break;
				}
			}
		}
	}
}
