// Stand-in for the company's API server, which can't be had here (it also commands the
// point-of-sale terminals). It answers every endpoint that the app's pages call, from the seed data
// in seed.json, and keeps what it is sent in memory while it runs. Sale dates move forward by whole
// years so that the seed's year is the current one; sales that would then lie ahead are left out.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiriTor.ApiServer
{
    public static class StubApi
    {
        /// <summary>
        /// The address that the app strips from a web's Domain to get the slug of its QR menu.
        /// </summary>
        private const string MenuHost = "https://menu-host.example/?";

        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        public static WebApplication Build(params string[] args)
        {
            var seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            var years = DateTime.Now.Year - seed.year;
            seed.sales = seed.sales.Select(sale => sale with { date = sale.date.AddYears(years) }).Where(sale => sale.date <= DateTime.Now).ToList();

            // Tokens issued by the login, with the user and company that each one answers for.
            var sessions = new ConcurrentDictionary<string, (string email, string company)>();
            var messages = new List<(string company, object message)>();

            var app = WebApplication.CreateBuilder(args).Build();

            app.MapPost("/api/login", async (HttpRequest request) =>
            {
                var body = await ReadBody(request);
                var user = seed.users.FirstOrDefault(u => u.email == (string)body["email"] && u.password == (string)body["password"]);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                var uuid = (string)body["databaseUuid"];
                if (uuid == null)
                {
                    return Json(new { databaseData = seed.companies.Where(c => user.companies.Contains(c.uuid)) });
                }

                if (!user.companies.Contains(uuid))
                {
                    return Results.Unauthorized();
                }

                var token = Guid.NewGuid().ToString("N");
                sessions[token] = (user.email, uuid);
                return Json(new { token });
            });

            app.MapGet("/api/TERMINALES_RESP/search", (int Count, int Page) =>
                Json(new { result = seed.terminals.Skip((Page - 1) * Count).Take(Count) }));

            app.MapGet("/api/telveto/sales", (HttpRequest request, string Terminals, DateTime From, DateTime To) =>
            {
                if (!sessions.TryGetValue(TokenOf(request), out var session))
                {
                    return Results.Unauthorized();
                }

                var terminals = TerminalsOf(seed, Terminals);
                if (terminals == null)
                {
                    return Results.BadRequest();
                }

                // The report is HTML with single quotes only, since the app strips every double
                // quote from the JSON string that carries it.
                var report = new StringBuilder("<table class='table table-sm'><tr><th>Terminal</th><th>Ventas</th><th>Total</th></tr>");
                var all = new List<Sale>();
                foreach (var terminal in terminals)
                {
                    var sales = seed.sales.Where(s => s.company == session.company && s.terminal == terminal.id && s.date >= From && s.date <= To).ToList();
                    all.AddRange(sales);
                    report.Append($"<tr><td>{terminal.descripcion}</td><td>{sales.Count}</td><td>{Total(sales)}</td></tr>");
                }

                report.Append($"<tr><th>Total</th><th>{all.Count}</th><th>{Total(all)}</th></tr></table>");
                return Json(report.ToString());
            });

            app.MapPost("/api/telveto/send-message-tpv", async (HttpRequest request) =>
            {
                if (!sessions.TryGetValue(TokenOf(request), out var session))
                {
                    return Results.Unauthorized();
                }

                var body = await ReadBody(request);
                var terminals = TerminalsOf(seed, (string)body["IdTerminales"]);
                if (terminals == null)
                {
                    return Results.BadRequest();
                }

                var now = DateTime.Now;
                lock (messages)
                {
                    foreach (var terminal in terminals)
                    {
                        messages.Add((session.company, new { send = now, received = now, origin = session.email, destiny = terminal.descripcion, message = (string)body["Message"] }));
                    }
                }

                return Results.Ok();
            });

            app.MapGet("/api/telveto/messages", (HttpRequest request, int page, int count) =>
            {
                if (!sessions.TryGetValue(TokenOf(request), out var session))
                {
                    return Results.Unauthorized();
                }

                lock (messages)
                {
                    var sent = messages.Where(m => m.company == session.company).Select(m => m.message).Reverse().ToList();
                    return Json(new { totalPages = (sent.Count + count - 1) / count, messages = sent.Skip((page - 1) * count).Take(count) });
                }
            });

            app.MapGet("/api/telveto/webs", (HttpRequest request) =>
            {
                if (!sessions.TryGetValue(TokenOf(request), out var session))
                {
                    return Results.Unauthorized();
                }

                return Json(seed.webs.Where(w => w.company == session.company).Select(w => new { w.Domain, Cfg = w.Cfg.ToString(Formatting.None) }));
            });

            app.MapGet("/api/SingleWeb/GetSettings", (string slug) =>
            {
                var web = seed.webs.FirstOrDefault(w => w.Domain == MenuHost + slug);
                lock (seed.qrSettings)
                {
                    return Json(seed.qrSettings.Where(q => web != null && (int)q["IdWeb"] == web.Id).ToList());
                }
            });

            app.MapPut("/api/SingleWeb/SetSettings", async (HttpRequest request) =>
            {
                var body = await ReadBody(request);
                lock (seed.qrSettings)
                {
                    var index = seed.qrSettings.FindIndex(q => (int)q["Id"] == (int)body["Id"]);
                    if (index < 0)
                    {
                        return Results.NotFound();
                    }

                    seed.qrSettings[index] = body;
                    return Results.Ok();
                }
            });

            return app;
        }

        private static async Task<JObject> ReadBody(HttpRequest request)
        {
            return JObject.Parse(await new StreamReader(request.Body).ReadToEndAsync());
        }

        private static IResult Json(object value)
        {
            return Results.Content(JsonConvert.SerializeObject(value), "application/json");
        }

        private static string TokenOf(HttpRequest request)
        {
            return request.Headers.Authorization.ToString().Replace("Bearer ", "");
        }

        /// <summary>
        /// The terminals of a comma-separated list of ids, or null when one of them is unknown.
        /// </summary>
        private static List<Terminal> TerminalsOf(Seed seed, string ids)
        {
            var terminals = ids.Split(',').Select(id => seed.terminals.FirstOrDefault(t => t.id.ToString() == id)).ToList();
            return terminals.Contains(null) ? null : terminals;
        }

        private static string Total(List<Sale> sales)
        {
            return sales.Sum(s => s.amount).ToString("0.00", CultureInfo.InvariantCulture);
        }

        private class Seed
        {
            public int year { get; set; }
            public List<User> users { get; set; }
            public List<Company> companies { get; set; }
            public List<Terminal> terminals { get; set; }
            public List<Sale> sales { get; set; }
            public List<Web> webs { get; set; }
            public List<JObject> qrSettings { get; set; }
        }

        private record User(string email, string password, List<string> companies);

        private record Company(string uuid, string name);

        private record Terminal(int id, string descripcion);

        private record Sale(string company, int terminal, DateTime date, decimal amount);

        private record Web(int Id, string company, string Domain, JObject Cfg);
    }
}
