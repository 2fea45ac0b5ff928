/*
 * Starts a ServNet on a loopback port, connects a real TcpClient to it and checks what Print
 * writes and when the server drops a connection. Printed swaps Console.Out, which the whole
 * process shares, and the assembly attribute runs every test on its own.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Keplerth;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class ServNetTests
    {
        static ServNet StartServer()
        {
            ServNet servNet = new ServNet();
            servNet.proto = new ProtocolBytes();
            // Port 0 lets the system pick a free port; Connect reads the real one back from
            // listenfd.LocalEndPoint.
            servNet.Start("127.0.0.1", 0);
            return servNet;
        }

        static TcpClient Connect(ServNet servNet)
        {
            TcpClient client = new TcpClient();
            client.Connect((IPEndPoint)servNet.listenfd.LocalEndPoint);
            // The client's Connect returns before the server has registered the connection, so
            // Print or Close could otherwise run against an empty list.
            WaitFor(() => servNet.conns.Count == 1);
            return client;
        }

        static void WaitFor(Func<bool> done)
        {
            // Polls about 2 seconds (200 × 10 ms), then asserts once more so a timeout fails
            // instead of passing silently.
            for (int i = 0; i < 200 && !done(); i++)
                Thread.Sleep(10);
            Assert.True(done());
        }

        static string Printed(ServNet servNet)
        {
            TextWriter old = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            // The finally puts the old writer back even when Print throws.
            try { servNet.Print(); }
            finally { Console.SetOut(old); }
            return output.ToString();
        }

        [Fact]
        public void ConnectedClientIsPrintedAndCloseDropsIt()
        {
            ServNet servNet = StartServer();
            using TcpClient client = Connect(servNet);

            Assert.Contains("连接 127.0.0.1:" + ((IPEndPoint)client.Client.LocalEndPoint).Port, Printed(servNet));

            servNet.Close();
            Assert.Contains("连接数 0", Printed(servNet));
            // A Read that returns 0 bytes means the server closed its end.
            Assert.Equal(0, client.GetStream().Read(new byte[1], 0, 1));
        }

        [Fact]
        public void MessageLongerThanTheBufferClosesItsConnection()
        {
            ServNet servNet = StartServer();
            using TcpClient client = Connect(servNet);

            // The four bytes of an int equal to Conn.BUFFER_SIZE announce a message that cannot
            // fit; the server is expected to drop the connection, not wait for the rest.
            client.GetStream().Write(BitConverter.GetBytes(Conn.BUFFER_SIZE));

            WaitFor(() => servNet.conns.Count == 0);
            Assert.Equal(0, client.GetStream().Read(new byte[1], 0, 1));
            servNet.Close();
        }
    }
}
