// Stand-in for the publisher's web servers and the store look-up that the game's WWW calls reach:
// component switches, the promoted-app list, the app look-up, thumbnails and the install report.
// It listens on 127.0.0.1 only and answers from the files in data/ beside it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;

/// <summary>One request as the server received it, with the status it answered.</summary>
public class ReceivedRequest
{
    public string Method;
    public string Path;
    public string Query;
    public string ContentType;
    public string Body;
    public int Status;
}

public class StandInServer
{
    const int DefaultPort = 8765;

    /// <summary>The answer for a thumbnail that is not there (AppStatusPanelController.thumbnailNotFoundMsg).</summary>
    const string ThumbnailNotFound = "<!--Thumbnail Not Found-->";

    static readonly string[] StatusKeys = { "main", "offerwall", "featuredapp", "bannerad", "iad", "admob" };
    static readonly string[] DeviceKeys = { "lang", "osVer", "osName", "model" };
    static readonly JsonDocumentOptions ReadOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip };
    static readonly JsonSerializerOptions WriteOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly Regex Digits = new Regex("^[0-9]+$");

    readonly HttpListener _listener = new HttpListener();
    readonly List<ReceivedRequest> _requests = new List<ReceivedRequest>();

    public int Port { get; private set; }
    public string DataDirectory { get; private set; }
    string BaseUrl { get { return "http://127.0.0.1:" + Port; } }

    /// <summary>Raised after each answer, on the listener's thread.</summary>
    public event Action<ReceivedRequest> RequestHandled;

    /// <summary>A copy of the requests received so far, oldest first.</summary>
    public IReadOnlyList<ReceivedRequest> Requests
    {
        get { lock (_requests) { return _requests.ToArray(); } }
    }

    /// <summary>Port 0 takes a free port. dataDirectory defaults to data/ beside this assembly.</summary>
    public static StandInServer Start(int port, string dataDirectory = null)
    {
        StandInServer server = new StandInServer();
        server.Port = port != 0 ? port : FreePort();
        server.DataDirectory = dataDirectory ?? Path.Combine(AppContext.BaseDirectory, "data");
        server._listener.Prefixes.Add(server.BaseUrl + "/");
        server._listener.Start();
        Task.Run(server.Listen);
        return server;
    }

    public void Stop()
    {
        if (_listener.IsListening) {
            _listener.Stop();
        }
        _listener.Close();
    }

    public void ClearRequests()
    {
        lock (_requests) { _requests.Clear(); }
    }

    static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    async Task Listen()
    {
        while (_listener.IsListening) {
            HttpListenerContext context;
            try {
                context = await _listener.GetContextAsync();
            }
            catch (Exception) {
                return; // stopped
            }
            _ = Task.Run(() => Handle(context));
        }
    }

    void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        ReceivedRequest received = new ReceivedRequest {
            Method = request.HttpMethod,
            Path = request.Url.AbsolutePath,
            Query = request.Url.Query,
            ContentType = request.ContentType,
        };
        using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) {
            received.Body = reader.ReadToEnd();
        }

        Answer answer;
        try {
            answer = Route(received, request.QueryString);
        }
        catch (Exception e) {
            answer = Answer.Json(500, Error(e.Message));
        }
        received.Status = answer.Status;
        lock (_requests) { _requests.Add(received); }
        if (RequestHandled != null) {
            RequestHandled(received);
        }

        HttpListenerResponse response = context.Response;
        try {
            response.StatusCode = answer.Status;
            response.ContentType = answer.ContentType;
            response.ContentLength64 = answer.Body.Length;
            response.OutputStream.Write(answer.Body, 0, answer.Body.Length);
            response.Close();
        }
        catch (Exception) {
            response.Abort(); // the client went away
        }
    }

    Answer Route(ReceivedRequest r, NameValueCollection query)
    {
        string path = r.Path.TrimEnd('/');
        switch (path) {
            case "/api.php":
                return r.Method == "POST" ? ComponentStatus(r) : NotAllowed();
            case "/apps.xml":
                return r.Method == "GET" ? AppList() : NotAllowed();
            case "/lookup":
                return r.Method == "GET" ? Lookup(query["id"]) : NotAllowed();
            case "/api/partner/newInstallations":
                return r.Method == "POST" ? InstallReport(r) : NotAllowed();
        }
        if (path.StartsWith("/thumbnails/")) {
            return r.Method == "GET" ? Thumbnail(path.Substring("/thumbnails/".Length)) : NotAllowed();
        }
        return Answer.Json(404, Error("no such path: " + r.Path));
    }

    /// <summary>
    /// ComponentController: a form post with method=tjcomponents and data={"appid","ver","udid"};
    /// answers the six switches as "1"/"0", the default ones overridden by the app id's entry under
    /// "apps", if any.
    /// </summary>
    Answer ComponentStatus(ReceivedRequest r)
    {
        if (r.ContentType == null || !r.ContentType.StartsWith("application/x-www-form-urlencoded")) {
            return Answer.Json(415, Error("expected a url-encoded form"));
        }
        NameValueCollection form = HttpUtility.ParseQueryString(r.Body);
        if (form["method"] != "tjcomponents") {
            return Answer.Json(400, Error("unknown method: " + form["method"]));
        }
        JsonObject data;
        try {
            data = JsonNode.Parse(form["data"] ?? "") as JsonObject;
        }
        catch (JsonException) {
            return Answer.Json(400, Error("data is not JSON"));
        }
        if (data == null || !IsString(data["appid"]) || !IsString(data["ver"]) || !IsString(data["udid"])) {
            return Answer.Json(400, Error("data needs appid, ver and udid"));
        }

        JsonObject config = JsonNode.Parse(File.ReadAllText(DataFile("status.json")), null, ReadOptions).AsObject();
        JsonObject defaults = config["default"].AsObject();
        JsonObject own = config["apps"] is JsonObject apps ? apps[(string)data["appid"]] as JsonObject : null;
        JsonObject status = new JsonObject();
        foreach (string key in StatusKeys) {
            JsonNode value = (own == null ? null : own[key]) ?? defaults[key];
            status[key] = IsString(value) && (string)value == "1" ? "1" : "0";
        }
        return Answer.Json(200, status);
    }

    /// <summary>AppStatusPanelController.fetchAppDataURL: the AppData[] XML, thumbnail paths made absolute.</summary>
    Answer AppList()
    {
        XDocument list = XDocument.Load(DataFile("apps.xml"));
        list.DescendantNodes().OfType<XComment>().ToList().ForEach(c => c.Remove());
        foreach (XElement thumbnail in list.Descendants("thumbnailPath")) {
            thumbnail.Value = OnThisServer(thumbnail.Value);
        }
        return new Answer(200, "application/xml; charset=utf-8", Encoding.UTF8.GetBytes(list.ToString()));
    }

    /// <summary>
    /// The store look-up of one id: {"resultCount":n,"results":[...]} with the id's record if it is
    /// known, on one line so that the script's cut-to-next-comma parsing holds.
    /// </summary>
    Answer Lookup(string id)
    {
        if (string.IsNullOrEmpty(id)) {
            return Answer.Json(400, new JsonObject { ["errorMessage"] = "id is required" });
        }
        JsonArray results = new JsonArray();
        string file = Path.Combine(DataDirectory, "lookup", id + ".json");
        // The public store look-up accepts several ids separated by commas and returns a record
        // for each. Here the id must be all digits, so such a query gets resultCount 0.
        if (Digits.IsMatch(id) && File.Exists(file)) {
            JsonObject record = JsonNode.Parse(File.ReadAllText(file), null, ReadOptions).AsObject();
            if (record["artworkUrl60"] != null) {
                // Only a value starting with / is pointed at this server, whereas the public
                // look-up gives full image URLs on the store's own hosts.
                record["artworkUrl60"] = OnThisServer((string)record["artworkUrl60"]);
            }
            results.Add(record);
        }
        return Answer.Json(200, new JsonObject { ["resultCount"] = results.Count, ["results"] = results });
    }

    /// <summary>The PNG for a known app id; otherwise the page text the script takes for "not found".</summary>
    Answer Thumbnail(string name)
    {
        string file = Path.Combine(DataDirectory, "thumbnails", name);
        if (name.EndsWith(".png") && Digits.IsMatch(name.Substring(0, name.Length - 4)) && File.Exists(file)) {
            return new Answer(200, "image/png", File.ReadAllBytes(file));
        }
        return new Answer(200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(ThumbnailNotFound));
    }

    /// <summary>
    /// CallHome: a JSON record {"device":{lang,osVer,osName,model},"appId":"and:packageName:X" or
    /// "ios:bundleId:X","user":{"and:deviceId" or "ios:deviceId": id}}, the platform prefixes agreeing
    /// with osName. Answers {"status":"ok"}.
    /// </summary>
    Answer InstallReport(ReceivedRequest r)
    {
        if (r.ContentType == null || !r.ContentType.StartsWith("application/json")) {
            return Answer.Json(415, Error("expected application/json"));
        }
        JsonNode root;
        try {
            root = JsonNode.Parse(r.Body);
        }
        catch (JsonException) {
            return Answer.Json(400, Error("body is not JSON"));
        }
        JsonObject report = root as JsonObject;
        JsonObject device = report == null ? null : report["device"] as JsonObject;
        JsonObject user = report == null ? null : report["user"] as JsonObject;
        if (device == null || user == null) {
            return Answer.Json(400, Error("device and user objects are required"));
        }
        foreach (string key in DeviceKeys) {
            if (!IsString(device[key])) {
                return Answer.Json(400, Error("device." + key + " is required"));
            }
        }
        bool android = (string)device["osName"] == "Android OS";
        string appPrefix = android ? "and:packageName:" : "ios:bundleId:";
        string userKey = android ? "and:deviceId" : "ios:deviceId";
        string appId = IsString(report["appId"]) ? (string)report["appId"] : "";
        if (!appId.StartsWith(appPrefix) || appId.Length == appPrefix.Length) {
            return Answer.Json(400, Error("appId must be " + appPrefix + "<id>"));
        }
        if (user.Count != 1 || !IsString(user[userKey]) || ((string)user[userKey]).Length == 0) {
            return Answer.Json(400, Error("user must hold only " + userKey));
        }
        return Answer.Json(200, new JsonObject { ["status"] = "ok" });
    }

    string DataFile(string name)
    {
        return Path.Combine(DataDirectory, name);
    }

    string OnThisServer(string pathOrUrl)
    {
        return pathOrUrl.StartsWith("/") ? BaseUrl + pathOrUrl : pathOrUrl;
    }

    static bool IsString(JsonNode node)
    {
        return node is JsonValue && node.GetValueKind() == JsonValueKind.String;
    }

    static JsonObject Error(string message)
    {
        return new JsonObject { ["error"] = message };
    }

    static Answer NotAllowed()
    {
        return Answer.Json(405, Error("method not allowed"));
    }

    class Answer
    {
        public readonly int Status;
        public readonly string ContentType;
        public readonly byte[] Body;

        public Answer(int status, string contentType, byte[] body)
        {
            Status = status;
            ContentType = contentType;
            Body = body;
        }

        public static Answer Json(int status, JsonNode body)
        {
            return new Answer(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(body.ToJsonString(WriteOptions)));
        }
    }

    /// <summary>Serves on the port given as the first argument (default 8765) until the process is stopped.</summary>
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
        StandInServer server = Start(port);
        server.RequestHandled += r => Console.WriteLine(r.Method + " " + r.Path + r.Query + " -> " + r.Status);
        Console.WriteLine("stand-in server on " + server.BaseUrl + ", data in " + server.DataDirectory);

        ManualResetEventSlim stopped = new ManualResetEventSlim();
        Action<PosixSignalContext> stop = signal => { signal.Cancel = true; stopped.Set(); };
        using (PosixSignalRegistration.Create(PosixSignal.SIGINT, stop))
        using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, stop)) {
            stopped.Wait();
        }
        server.Stop();
    }
}
