// Stand-in for the institution's SMTP mail server, which is not on these machines. A small SMTP
// listener on 127.0.0.1: it takes each message through the SMTP dialogue (EHLO/HELO, optional
// AUTH, MAIL FROM, RCPT TO, DATA, RSET, NOOP, QUIT) and writes it, as received, to one .eml file in
// its folder. It is not a mail server: it relays nothing.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Ebys.Stubs;

public sealed class SmtpSink : IAsyncDisposable
{
    private readonly TcpListener _listener;
    private readonly CancellationTokenSource _stop = new();
    private readonly Task _acceptLoop;

    public SmtpSink(string folder, int port = 0)
    {
        Folder = folder;
        Directory.CreateDirectory(folder);
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
        _acceptLoop = AcceptLoopAsync();
    }

    public string Folder { get; }

    /// <summary>The port it listens on; with port 0 the system picks a free one.</summary>
    public int Port { get; }

    private async Task AcceptLoopAsync()
    {
        while (!_stop.IsCancellationRequested)
        {
            TcpClient client;
            try { client = await _listener.AcceptTcpClientAsync(_stop.Token); }
            catch (OperationCanceledException) { return; }
            catch (ObjectDisposedException) { return; }
            _ = Task.Run(() => ServeAsync(client));
        }
    }

    private async Task ServeAsync(TcpClient client)
    {
        using var _ = client;
        var stream = client.GetStream();
        var reader = new StreamReader(stream, Encoding.UTF8);
        var writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
        string? from = null;
        var recipients = new List<string>();
        await writer.WriteLineAsync("220 localhost SMTP sink ready");
        try
        {
            while (await reader.ReadLineAsync() is { } line)
            {
                var verb = line.Split(' ', 2)[0].ToUpperInvariant();
                switch (verb)
                {
                    case "EHLO":
                        await writer.WriteLineAsync("250-localhost");
                        await writer.WriteLineAsync("250-AUTH PLAIN LOGIN");
                        await writer.WriteLineAsync("250 8BITMIME");
                        break;
                    case "HELO":
                    case "NOOP":
                        await writer.WriteLineAsync("250 OK");
                        break;
                    case "AUTH":
                        await AuthenticateAsync(line, reader, writer);
                        break;
                    case "MAIL":
                        from = AddressOf(line);
                        recipients.Clear();
                        await writer.WriteLineAsync("250 OK");
                        break;
                    // A recipient is taken even before any MAIL command and with any address,
                    // unlike a real SMTP server, which answers 503 to RCPT out of sequence and can
                    // refuse a recipient it does not serve.
                    case "RCPT":
                        recipients.Add(AddressOf(line));
                        await writer.WriteLineAsync("250 OK");
                        break;
                    case "DATA":
                        if (from is null || recipients.Count == 0)
                        {
                            await writer.WriteLineAsync("503 MAIL and RCPT first");
                            break;
                        }
                        await writer.WriteLineAsync("354 End data with <CR><LF>.<CR><LF>");
                        var body = new StringBuilder();
                        while (await reader.ReadLineAsync() is { } dataLine && dataLine != ".")
                            body.Append(dataLine.StartsWith("..") ? dataLine[1..] : dataLine).Append("\r\n");
                        // The message is saved only in this sink's folder and nothing is relayed
                        // onward.
                        await SaveAsync(from, recipients, body.ToString());
                        from = null;
                        recipients.Clear();
                        await writer.WriteLineAsync("250 OK queued");
                        break;
                    case "RSET":
                        from = null;
                        recipients.Clear();
                        await writer.WriteLineAsync("250 OK");
                        break;
                    case "QUIT":
                        await writer.WriteLineAsync("221 Bye");
                        return;
                    default:
                        await writer.WriteLineAsync("502 Command not implemented");
                        break;
                }
            }
        }
        catch (IOException)
        {
            // The client went away mid-dialogue; nothing was saved for the open message.
        }
    }

    private static async Task AuthenticateAsync(string line, StreamReader reader, StreamWriter writer)
    {
        var parts = line.Split(' ');
        if (parts.Length >= 2 && parts[1].Equals("LOGIN", StringComparison.OrdinalIgnoreCase))
        {
            // "AUTH LOGIN <user>" (as System.Net.Mail sends it) carries the user name already.
            if (parts.Length == 2)
            {
                await writer.WriteLineAsync("334 VXNlcm5hbWU6");
                await reader.ReadLineAsync();
            }
            await writer.WriteLineAsync("334 UGFzc3dvcmQ6");
            await reader.ReadLineAsync();
        }
        else if (parts.Length == 2)
        {
            await writer.WriteLineAsync("334 ");
            await reader.ReadLineAsync();
        }
        // Any user name and password are accepted and the answers read are never checked, unlike a
        // real SMTP server, which verifies them and answers 535 when they are wrong.
        await writer.WriteLineAsync("235 Authentication successful");
    }

    private static string AddressOf(string line)
    {
        var start = line.IndexOf('<');
        var end = line.IndexOf('>', start + 1);
        return start >= 0 && end > start ? line[(start + 1)..end] : line[(line.IndexOf(':') + 1)..].Trim();
    }

    private async Task SaveAsync(string from, IEnumerable<string> recipients, string data)
    {
        var envelope = $"X-Sink-From: {from}\r\nX-Sink-To: {string.Join(", ", recipients)}\r\n";
        var path = Path.Combine(Folder, $"{DateTime.UtcNow:yyyyMMddHHmmssfff}-{Guid.NewGuid():N}.eml");
        await File.WriteAllTextAsync(path, envelope + data, Encoding.UTF8);
    }

    public async ValueTask DisposeAsync()
    {
        _stop.Cancel();
        _listener.Stop();
        try { await _acceptLoop; } catch (OperationCanceledException) { }
        _stop.Dispose();
    }
}
