// Stand-in for the SocketIOClient library: TCP to the url's host and port, one JSON packet a line,
// {"name":EVENT,"args":[...]} both ways. Messages and errors are raised on the reading thread.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

namespace SocketIOClient
{
    public class Message
    {
        public string Event { get; internal set; }
        public string MessageText { get; internal set; }
    }

    public class MessageEventArgs : EventArgs
    {
        public Message Message { get; internal set; }
    }

    public class ErrorEventArgs : EventArgs
    {
        public string Message { get; internal set; }
    }

    public class Client : IDisposable
    {
        readonly Uri uri;
        TcpClient tcp;
        StreamWriter writer;
        volatile bool closed;

        public event EventHandler<MessageEventArgs> Message;
        public event EventHandler<ErrorEventArgs> Error;

        public Client(string url) { uri = new Uri(url); }

        public void Connect()
        {
            try
            {
                tcp = new TcpClient(uri.Host, uri.Port);
                writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
                var reader = new StreamReader(tcp.GetStream());
                new Thread(() => Read(reader)) { IsBackground = true }.Start();
            }
            catch (Exception e) { Fail(e.Message); }
        }

        void Read(StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string name = JsonDocument.Parse(line).RootElement.GetProperty("name").GetString();
                    Message?.Invoke(this, new MessageEventArgs { Message = new Message { Event = name, MessageText = line } });
                }
                Fail("connection closed");
            }
            catch (Exception e) { Fail(e.Message); }
        }

        void Fail(string message)
        {
            if (!closed) Error?.Invoke(this, new ErrorEventArgs { Message = message });
        }

        /// <summary>Sends {"name":evt,"args":[payload]}, the payload being JSON text; no args when it is null.</summary>
        public void Emit(string evt, string payload)
        {
            try
            {
                lock (this) writer.WriteLine("{\"name\":" + JsonSerializer.Serialize(evt) + ",\"args\":[" + payload + "]}");
            }
            catch (Exception e) { Fail(e.Message); }
        }

        public void Close()
        {
            closed = true;
            tcp?.Close();
        }

        public void Dispose() => Close();
    }
}

namespace SocketIO
{
    /// <summary>Only the namespace is used by the scripts.</summary>
    internal static class Namespace { }
}
