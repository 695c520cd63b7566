// Stand-in for the game's web server: serves track.html, send.php and sendtrack.php on loopback, reached as an HTTP proxy.
using System.Net;
using System.Net.Sockets;
using System.Text;

if (args.Length != 2 || !int.TryParse(args[0], out int port))
{
    Console.Error.WriteLine("usage: TrackServer PORT FOLDER");
    return 2;
}
string folder = Path.GetFullPath(args[1]);
Directory.CreateDirectory(folder);
object storeLock = new object();

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"TrackServer listening on 127.0.0.1:{port}, store {folder}");
while (true)
{
    TcpClient client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => Serve(client));
}

void Serve(TcpClient client)
{
    using (client)
    {
        try
        {
            NetworkStream stream = client.GetStream();
            stream.ReadTimeout = 5000;
            string requestLine = ReadHead(stream).Split('\n')[0].Trim();
            string[] parts = requestLine.Split(' ');
            int status = 200;
            string body;
            if (parts.Length != 3 || !parts[2].StartsWith("HTTP/")) { status = 400; body = "Bad request\n"; }
            else if (parts[0] != "GET") { status = 405; body = "Only GET\n"; }
            else body = Handle(parts[1], ref status);
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            string reason = status switch { 200 => "OK", 404 => "Not Found", 405 => "Method Not Allowed", _ => "Bad Request" };
            string head = $"HTTP/1.1 {status} {reason}\r\nContent-Type: text/plain; charset=utf-8\r\n"
                + $"Content-Length: {bytes.Length}\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(head));
            stream.Write(bytes);
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {requestLine} -> {status}");
        }
        catch (Exception e)
        {
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} connection failed: {e.Message}");
        }
    }
}

// Reads the request line and headers (up to the blank line); a GET has no body to read.
string ReadHead(NetworkStream stream)
{
    var head = new List<byte>();
    while (head.Count < 65536)
    {
        int b = stream.ReadByte();
        if (b < 0) break;
        head.Add((byte)b);
        int n = head.Count;
        if (b == '\n' && n >= 2 && (head[n - 2] == '\n' || (n >= 3 && head[n - 2] == '\r' && head[n - 3] == '\n'))) break;
    }
    return Encoding.ASCII.GetString(head.ToArray());
}

string Handle(string target, ref int status)
{
    // Proxy form "http://host/path?q" or origin form "/path?q"; the path's last segment picks the page.
    int qi = target.IndexOf('?');
    string path = qi < 0 ? target : target[..qi];
    Dictionary<string, string> q = ParseQuery(qi < 0 ? "" : target[(qi + 1)..]);
    string Get(string key) => q.TryGetValue(key, out string v) ? v : "";
    lock (storeLock)
    {
        switch (path[(path.LastIndexOf('/') + 1)..])
        {
            case "sendtrack.php":
                int next = TrackFiles().Select(TrackNumber).DefaultIfEmpty(0).Max() + 1;
                File.WriteAllText(Path.Combine(folder, $"track-{next:D6}.txt"), $"{Get("reg2")}@{Get("reg1")}={Get("reg3")}\n");
                return "OK";
            case "track.html":
                string[] newest = TrackFiles().OrderByDescending(TrackNumber).Take(3).Select(f => File.ReadAllText(f).TrimEnd('\n')).ToArray();
                return newest.Length < 3 ? "NONE\n" : "OK\n" + string.Join("\n", newest) + "\nOK\n";
            case "send.php":
                string line = string.Join("\t", Enumerable.Range(1, 6).Select(i => $"reg{i}={Get("reg" + i)}"));
                File.AppendAllText(Path.Combine(folder, "reports.txt"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}\t{line}\n");
                return "OK";
            default:
                status = 404;
                return "Not found\n";
        }
    }
}

// Stored tracks, one file each, named track-NNNNNN.txt in order of submission.
int TrackNumber(string file) => int.Parse(Path.GetFileNameWithoutExtension(file)[6..]);
IEnumerable<string> TrackFiles() =>
    Directory.GetFiles(folder, "track-*.txt")
        .Where(f => Path.GetFileNameWithoutExtension(f)[6..] is { Length: > 0 and < 10 } n && n.All(char.IsAsciiDigit));

// Decodes a query ('+' as space); line breaks and tabs become spaces so every value stays on one line.
Dictionary<string, string> ParseQuery(string query)
{
    var result = new Dictionary<string, string>();
    foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
    {
        int eq = pair.IndexOf('=');
        string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' ')).Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');
        result[Decode(eq < 0 ? pair : pair[..eq])] = eq < 0 ? "" : Decode(pair[(eq + 1)..]);
    }
    return result;
}
