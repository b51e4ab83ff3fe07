// Stand-in for the betting server's calls under /api/app. Every call runs under one lock.
using System.Text.Json;

namespace GameServer;

public static class Api
{
    public static void Map(WebApplication app, Betting state)
    {
        object gate = new object();
        RouteGroupBuilder api = app.MapGroup("/api/app");

        api.MapGet("/balance", (string id) =>
        {
            lock (gate) return Results.Json(new { success = true, message = "OK", balance = state.GetUser(id).Balance });
        });

        api.MapGet("/gamehistory", (string id, string startDate, string endDate, string gameId, int? limit) =>
        {
            lock (gate)
            {
                if (!state.IsGame(gameId)) return UnknownGame();
                state.RunDueDraws(gameId, DateTime.Now);
                var data = UserTickets(state, id, gameId, startDate, endDate)
                    .OrderByDescending(t => t.Placed).Take(limit ?? 100)
                    .Select(t => new
                    {
                        ticketId = t.Id, gameId = t.GameId, played = (int)t.Played, won = (int)t.Won, end = (int)(t.Won - t.Played),
                        status = t.Status, statusName = Betting.StatusNames[t.Status], result = t.Result,
                        drawtime = t.DrawTime.ToString("HH:mm"), tickettime = t.Placed.ToString("yyyy-MM-dd HH:mm:ss"),
                    });
                return Results.Json(new { success = true, message = "OK", data });
            }
        });

        api.MapGet("/accounts", (string id, string startDate, string endDate, string gameId) =>
        {
            lock (gate)
            {
                if (!state.IsGame(gameId)) return UnknownGame();
                state.RunDueDraws(gameId, DateTime.Now);
                var tickets = UserTickets(state, id, gameId, startDate, endDate).Where(t => t.Status != 4).ToList();
                int play = (int)tickets.Sum(t => t.Played);
                int win = (int)tickets.Sum(t => t.Won);
                int commission = play * 5 / 100;
                Betting.User user = state.GetUser(id);
                return Results.Json(new
                {
                    success = true, message = "OK",
                    data = new
                    {
                        userId = user.Id, name = user.Name, playpoints = play, winpoints = win,
                        claim = (int)tickets.Where(t => t.Status == 3).Sum(t => t.Won),
                        unclaim = (int)tickets.Where(t => t.Status == 1).Sum(t => t.Won),
                        net = play - win, commission, ntp = play - win - commission, totalTickets = tickets.Count,
                    },
                });
            }
        });

        api.MapPost("/cancelticket", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            lock (gate)
            {
                Betting.Ticket ticket = state.FindTicket(form["ticketid"], form["id"]);
                string refusal = ticket == null ? "Ticket not found" : ticket.Status == 4 ? "Ticket already cancelled" : ticket.Status != 0 ? "Ticket already drawn" : null;
                if (refusal != null) return Results.Json(new { success = false, message = refusal });
                ticket.Status = 4;
                state.GetUser(ticket.UserId).Balance += ticket.Played;
                return Results.Json(new { success = true, message = $"Ticket {ticket.Id} cancelled" });
            }
        });

        api.MapPost("/allclaimbet", (JsonElement body) =>
        {
            lock (gate)
            {
                string userId = Text(body, "userId"), gameId = Text(body, "gameId");
                if (!state.IsGame(gameId)) return UnknownGame();
                state.RunDueDraws(gameId, DateTime.Now);
                var won = state.Tickets.Where(t => t.UserId == userId && t.GameId == gameId && t.Status == 1).ToList();
                if (won.Count == 0) return Results.Json(new { success = false, message = "No winning tickets to claim" });
                won.ForEach(state.Claim);
                return Results.Json(new
                {
                    success = true, message = $"{won.Count} tickets claimed", totalWinAmount = (int)won.Sum(t => t.Won),
                    claimDetails = won.Select(t => new { ticketid = t.Id, luckynumber = t.Result, wonpoints = (int)t.Won, drawtime = t.DrawTime.ToString("HH:mm") }),
                });
            }
        });

        api.MapPost("/createbet", (JsonElement body) =>
        {
            lock (gate)
            {
                string gameId = Text(body, "gameId");
                if (!state.IsGame(gameId)) return UnknownGame();
                var entries = new List<(string drawno, decimal amount)>();
                if (body.TryGetProperty("draws", out JsonElement draws) && draws.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement draw in draws.EnumerateArray()) entries.Add((Text(draw, "drawno"), decimal.Parse(Text(draw, "drawtotal") ?? "0", System.Globalization.CultureInfo.InvariantCulture)));
                }
                Betting.User user = state.GetUser(Text(body, "userId"));
                if (entries.Count == 0) return Results.Json(new { success = false, message = "No draws in the bet" });
                if (user.Balance < entries.Sum(e => e.amount)) return Results.Json(new { success = false, message = "Insufficient balance" });
                Betting.Ticket ticket = state.Place(user, gameId, entries, DateTime.Now);
                return Results.Json(new
                {
                    success = true, message = $"Ticket {ticket.Id} placed", ticketId = ticket.Id,
                    drawtime = ticket.DrawTime.ToString("HH:mm"), tickettime = ticket.Placed.ToString("yyyy-MM-dd HH:mm:ss"),
                });
            }
        });

        api.MapPost("/claimbet", (JsonElement body) =>
        {
            lock (gate)
            {
                Betting.Ticket ticket = state.FindTicket(Text(body, "ticketId"), Text(body, "userId"));
                string refusal = Betting.ClaimRefusal(ticket);
                if (refusal != null) return Results.Json(new { success = false, message = refusal, winAmount = 0 });
                state.Claim(ticket);
                return Results.Json(new { success = true, message = $"Ticket {ticket.Id} claimed: {ticket.Won} points", winAmount = ticket.Won });
            }
        });

        api.MapGet("/ticketdetails", (string ticketid, string id) =>
        {
            lock (gate)
            {
                Betting.Ticket t = state.FindTicket(ticketid, id);
                if (t == null) return Results.Json(new { success = false, message = "Ticket not found" });
                return Results.Json(new
                {
                    success = true, message = "OK",
                    data = new
                    {
                        ticketId = t.Id, gameId = t.GameId, drawtime = t.DrawTime.ToString("HH:mm"), tickettime = t.Placed.ToString("yyyy-MM-dd HH:mm:ss"),
                        played = (int)t.Played, won = (int)t.Won, status = t.Status, statusName = Betting.StatusNames[t.Status], result = t.Result,
                        draws = t.Entries.Select(e => new { e.drawno, e.amount }),
                    },
                });
            }
        });

        api.MapGet("/drawtime", (string gameId) =>
        {
            lock (gate)
            {
                if (!state.IsGame(gameId)) return UnknownGame();
                DateTime now = DateTime.Now, next = state.NextDrawAfter(now);
                return Results.Json(new { success = true, drawtime = next.ToString("HH:mm"), remaining = (int)Math.Ceiling((next - now).TotalSeconds) });
            }
        });

        api.MapGet("/lastresults", (string gameId, int? limit) =>
        {
            lock (gate)
            {
                if (!state.IsGame(gameId)) return UnknownGame();
                var data = state.Draws(gameId).Reverse().Take(limit ?? 10).Select(d => new
                {
                    result = d.Result, booster = d.Booster, drawtime = d.Time.ToString("HH:mm"),
                    timeOpen = state.OpenTime(d.Time).ToString("HH:mm:ss"), timeClose = d.Time.ToString("HH:mm:ss"),
                });
                return Results.Json(new { success = true, data });
            }
        });

        api.MapGet("/drawresult", (string gameId, string id) =>
        {
            lock (gate)
            {
                if (!state.IsGame(gameId)) return UnknownGame();
                Betting.Draw last = state.Draws(gameId).LastOrDefault();
                if (last == null) return Results.Json(new { success = false, message = "No draw yet" });
                decimal winAmount = state.Tickets.Where(t => t.UserId == id && t.GameId == gameId && t.DrawTime == last.Time && t.Status != 4).Sum(t => t.Won);
                return Results.Json(new { success = true, result = last.Result, booster = last.Booster, drawtime = last.Time.ToString("HH:mm"), winAmount });
            }
        });

        api.MapGet("/previousbets", (string id, string gameId) =>
        {
            lock (gate)
            {
                if (!state.IsGame(gameId)) return UnknownGame();
                DateTime next = state.NextDrawAfter(DateTime.Now);
                var data = state.Tickets.Where(t => t.UserId == id && t.GameId == gameId && t.Status == 0 && t.DrawTime == next)
                    .SelectMany(t => t.Entries).GroupBy(e => e.drawno)
                    .Select(g => new { drawno = g.Key, sumDrawQty = (int)g.Sum(e => e.amount) });
                return Results.Json(new { success = true, data });
            }
        });
    }

    private static IEnumerable<Betting.Ticket> UserTickets(Betting state, string id, string gameId, string startDate, string endDate)
    {
        return state.Tickets.Where(t => t.UserId == id && t.GameId == gameId
            && string.CompareOrdinal(t.Placed.ToString("yyyy-MM-dd"), startDate) >= 0
            && string.CompareOrdinal(t.Placed.ToString("yyyy-MM-dd"), endDate) <= 0);
    }

    private static IResult UnknownGame()
    {
        return Results.Json(new { success = false, message = "Unknown game" });
    }

    // A field as text, whether it was sent as a string or a number.
    private static string Text(JsonElement element, string name)
    {
        if (element.ValueKind != JsonValueKind.Object || !element.TryGetProperty(name, out JsonElement value)) return null;
        return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
    }
}
