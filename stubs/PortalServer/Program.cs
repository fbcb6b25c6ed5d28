/*
 * Stands in for the learning portal's server that AuthorizationController talks to.
 * Listens on 127.0.0.1:<port>, reads its users ("login password" lines) from a file, and keeps
 * everything it receives in memory, per user:
 *   POST /login             form login=..&password=..  -> {"token":..,"user":..}; 401 if wrong
 *   POST /general           any body (a Spy act)      -> logged; also without a token, under no user
 *   PUT  /mission/<m>[/locations|items|actions/<x>]    -> logged; actions/<x> also stored as an action
 *   GET  /actions?from=N    -> {"body":<user>,"items":[{"aid":<action>},...]} (stored actions from N)
 *   GET  /rating            -> {"points":N}, a point per distinct stored action
 *   POST /session           -> a new session: what is held for the user is dropped
 * All but /login need the header "Authorization: Bearer <token>" (401 otherwise), but a POST /general
 * with no such header is kept too, under no user ("-").
 * Prints a line a request: method, decoded URL, user, status and the body (not for /login).
 * Usage: PortalServer <port> [users file]   (default: users.txt beside the program)
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

class Program
{
    static readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
    static readonly Dictionary<string, string> tokens = new Dictionary<string, string>();        // token -> user
    static readonly Dictionary<string, List<string>> actions = new Dictionary<string, List<string>>();
    static readonly Dictionary<string, List<string>> received = new Dictionary<string, List<string>>();

    static void Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: PortalServer <port> [users file]");
            return;
        }
        int port = int.Parse(args[0]);
        string usersFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "users.txt");
        foreach (string line in File.ReadAllLines(usersFile))
        {
            string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length >= 2 && !parts[0].StartsWith("#"))
                passwords[parts[0]] = parts[1];
        }

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Portal server on http://127.0.0.1:" + port + "/, users: " + passwords.Count);

        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            string body;
            using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            int status;
            string answer;
            string user = Handle(ctx.Request, body, out status, out answer);
            // one line a request, with its body on one line (but not the password of a login)
            string shown = ctx.Request.RawUrl == "/login" || body.Length == 0 ? string.Empty : " " + body.Replace("\r", string.Empty).Replace("\n", string.Empty);
            Console.WriteLine(ctx.Request.HttpMethod + " " + WebUtility.UrlDecode(ctx.Request.RawUrl) + " " + (string.IsNullOrEmpty(user) ? "-" : user) + " -> " + status + shown);

            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }

    static string Handle(HttpListenerRequest request, string body, out int status, out string answer)
    {
        string raw = request.RawUrl;
        string query = string.Empty;
        int q = raw.IndexOf('?');
        if (q >= 0)
        {
            query = raw.Substring(q + 1);
            raw = raw.Substring(0, q);
        }
        // segments stay escaped until split, so an escaped '/' inside a name does not split it
        string[] path = raw.TrimStart('/').Split('/');
        for (int i = 0; i < path.Length; i++)
            path[i] = WebUtility.UrlDecode(path[i]);
        string method = request.HttpMethod;

        if (method == "POST" && path.Length == 1 && path[0] == "login")
        {
            Dictionary<string, string> form = Form(body);
            string login = form.GetValueOrDefault("login", string.Empty);
            string password;
            if (!passwords.TryGetValue(login, out password) || password != form.GetValueOrDefault("password"))
            {
                status = 401;
                answer = Json(new Dictionary<string, object> { { "code", 401 }, { "response", "wrong login or password" } });
                return null;
            }
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = login;
            status = 200;
            answer = Json(new Dictionary<string, object> { { "token", token }, { "user", login } });
            return login;
        }

        string auth = request.Headers["Authorization"] ?? string.Empty;
        string user;
        if (auth.Length == 0 && method == "POST" && path.Length == 1 && path[0] == "general")
            user = string.Empty; // an act sent before login (SystemStart) is kept under no user
        else if (!auth.StartsWith("Bearer ") || !tokens.TryGetValue(auth.Substring(7), out user))
        {
            status = 401;
            answer = Json(new Dictionary<string, object> { { "code", 401 }, { "response", "not logged in" } });
            return null;
        }
        if (!actions.ContainsKey(user))
        {
            actions[user] = new List<string>();
            received[user] = new List<string>();
        }

        status = 200;
        answer = Json(new Dictionary<string, object> { { "code", 200 }, { "response", "ok" } });

        if (method == "POST" && path.Length == 1 && path[0] == "general")
            received[user].Add(method + " " + string.Join("/", path) + " " + body);
        else if (method == "PUT" && path[0] == "mission" && (path.Length == 2 || path.Length == 4)
            && (path.Length == 2 || path[2] == "locations" || path[2] == "items" || path[2] == "actions"))
        {
            received[user].Add(method + " " + string.Join("/", path) + " " + body);
            if (path.Length == 4 && path[2] == "actions" && !actions[user].Contains(path[3]))
                actions[user].Add(path[3]);
        }
        else if (method == "GET" && path.Length == 1 && path[0] == "actions")
        {
            int from = int.Parse(Form(query).GetValueOrDefault("from", "0"));
            List<Dictionary<string, string>> items = new List<Dictionary<string, string>>();
            for (int i = Math.Max(from, 0); i < actions[user].Count; i++)
                items.Add(new Dictionary<string, string> { { "aid", actions[user][i] } });
            answer = Json(new Dictionary<string, object> { { "body", user }, { "items", items } });
        }
        else if (method == "GET" && path.Length == 1 && path[0] == "rating")
            answer = Json(new Dictionary<string, object> { { "points", actions[user].Count } });
        else if (method == "POST" && path.Length == 1 && path[0] == "session")
        {
            actions[user].Clear();
            received[user].Clear();
        }
        else
        {
            status = 404;
            answer = Json(new Dictionary<string, object> { { "code", 404 }, { "response", "unknown request" } });
        }
        return user;
    }

    static Dictionary<string, string> Form(string text)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            if (eq > 0)
                form[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
        return form;
    }

    static string Json(object value)
    {
        return JsonSerializer.Serialize(value, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
    }
}
