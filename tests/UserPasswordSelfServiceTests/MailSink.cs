/*
 * Acts as a minimal SMTP server for tests: it listens on loopback, accepts any number of
 * connections on background threads, and stores the raw DATA of each message. Mails and WaitFor
 * read the list under the same lock that Serve uses to add to it. Dispose stops the listener,
 * which ends the accept loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UserPasswordSelfServiceTests
{
    /// <summary>
    /// A small SMTP server on a free port of 127.0.0.1 that keeps every mail it is given (the raw
    /// message with its headers), for the tests that check what the program mails.
    /// </summary>
    public sealed class MailSink : IDisposable
    {
        private readonly TcpListener listener;
        private readonly List<string> mails = new List<string>();
        public readonly int Port;

        public MailSink()
        {
            // Port 0 lets the system choose a free port, which Port then exposes for the program's
            // mail settings.
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>The mails received so far.</summary>
        public List<string> Mails
        {
            // Returns a copy taken under the lock, so callers can enumerate it while new mails
            // arrive.
            get { lock (mails) return new List<string>(mails); }
        }

        /// <summary>Waits until at least <paramref name="count"/> mails have arrived, or the time is up.</summary>
        public List<string> WaitFor(int count, int seconds = 60)
        {
            // Polls every 200 ms. On timeout it returns whatever has arrived, so callers must
            // check the count themselves.
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (Mails.Count < count && DateTime.Now < until)
                Thread.Sleep(200);
            return Mails;
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    // Blocks until a client connects. Stopping the listener makes this throw, and
                    // the catch clauses below end the loop quietly.
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                writer.WriteLine("220 sink ready");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Only the first four characters are compared, case-insensitively. Any other
                    // command, such as EHLO, MAIL or RCPT, is answered with 250.
                    string command = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                    if (command == "DATA")
                    {
                        writer.WriteLine("354 end with <CRLF>.<CRLF>");
                        var message = new StringBuilder();
                        // Reads until the lone "." line and removes the leading dot that SMTP adds
                        // to lines starting with a dot. If the client disconnects mid-message, the
                        // partial message is still kept.
                        while ((line = reader.ReadLine()) != null && line != ".")
                            message.AppendLine(line.StartsWith("..") ? line.Substring(1) : line);
                        lock (mails) mails.Add(message.ToString());
                        writer.WriteLine("250 kept");
                    }
                    else if (command == "QUIT")
                    {
                        writer.WriteLine("221 bye");
                        return;
                    }
                    else
                        writer.WriteLine("250 ok");
                }
            }
        }

        public void Dispose()
        {
            // Open connections are not closed here. Their threads are background threads, so they
            // do not keep the test process alive.
            listener.Stop();
        }
    }
}
