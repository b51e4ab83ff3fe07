// Stand-in for the betting server: users, tickets and draws in memory (rules in Program.cs).
namespace GameServer;

public sealed class Betting
{
    public sealed class Draw
    {
        public DateTime Time;
        public string Result;
        public int Booster;
    }

    public sealed class Ticket
    {
        public string Id, UserId, GameId, Result = "";
        public DateTime Placed, DrawTime;
        public List<(string drawno, decimal amount)> Entries;
        public int Status;
        public decimal Won;

        public decimal Played { get { return Entries.Sum(e => e.amount); } }
    }

    public sealed class User
    {
        public string Id, Name;
        public decimal Balance;
    }

    public static readonly string[] StatusNames = { "Pending", "Won", "Lost", "Claimed", "Cancelled" };

    private readonly int drawSeconds;
    private readonly decimal startingBalance;
    private readonly Dictionary<string, string> games;
    private readonly Dictionary<string, User> users = new();
    private readonly Dictionary<string, List<Draw>> draws = new();
    private readonly Random random = new();
    private long lastTicketId = 100000;

    public readonly List<Ticket> Tickets = new();

    public Betting(int drawSeconds, decimal startingBalance, Dictionary<string, string> games)
    {
        this.drawSeconds = drawSeconds;
        this.startingBalance = startingBalance;
        this.games = games;
        foreach (string gameId in games.Keys) draws[gameId] = new List<Draw>();
    }

    public bool IsGame(string gameId) { return gameId != null && games.ContainsKey(gameId); }

    public User GetUser(string id)
    {
        if (!users.TryGetValue(id ?? "", out User user))
        {
            user = new User { Id = id ?? "", Name = "Retailer " + id, Balance = startingBalance };
            users[user.Id] = user;
        }
        return user;
    }

    public DateTime NextDrawAfter(DateTime time)
    {
        double seconds = Math.Floor((time - time.Date).TotalSeconds / drawSeconds + 1) * drawSeconds;
        return time.Date.AddSeconds(seconds);
    }

    public DateTime OpenTime(DateTime drawTime) { return drawTime.AddSeconds(-drawSeconds); }

    public IReadOnlyList<Draw> Draws(string gameId)
    {
        RunDueDraws(gameId, DateTime.Now);
        return draws[gameId];
    }

    // Runs every draw that has come due since the last one (the last hundred at most) and those of
    // pending tickets, settling their tickets.
    public void RunDueDraws(string gameId, DateTime now)
    {
        List<Draw> run = draws[gameId];
        DateTime latest = NextDrawAfter(now).AddSeconds(-drawSeconds);
        DateTime lastRun = run.Count > 0 ? run[^1].Time : DateTime.MinValue;
        var due = new SortedSet<DateTime>();
        for (int i = 0; i < 100 && latest.AddSeconds(-i * drawSeconds) > lastRun; i++) due.Add(latest.AddSeconds(-i * drawSeconds));
        foreach (Ticket ticket in Tickets.Where(t => t.GameId == gameId && t.Status == 0 && t.DrawTime <= now)) due.Add(ticket.DrawTime);
        foreach (DateTime time in due.Where(t => run.All(d => d.Time != t)))
        {
            var draw = games[gameId] == "HorseRace"
                ? new Draw { Time = time, Result = random.Next(1, 13).ToString(), Booster = random.Next(1, 4) }
                : new Draw { Time = time, Result = random.Next(0, 1000).ToString("D3"), Booster = 1 };
            run.Add(draw);
            foreach (Ticket ticket in Tickets.Where(t => t.GameId == gameId && t.Status == 0 && t.DrawTime == time)) Settle(ticket, draw);
        }
        run.Sort((a, b) => a.Time.CompareTo(b.Time));
    }

    private void Settle(Ticket ticket, Draw draw)
    {
        foreach (var (drawno, amount) in ticket.Entries)
        {
            if (games[ticket.GameId] == "HorseRace")
            {
                if (drawno == draw.Result) ticket.Won += 10 * draw.Booster * amount;
            }
            else
            {
                if (drawno == draw.Result.Substring(1)) ticket.Won += 90 * amount;
                if (drawno == draw.Result) ticket.Won += 900 * amount;
            }
        }
        ticket.Result = draw.Result;
        ticket.Status = ticket.Won > 0 ? 1 : 2;
    }

    public Ticket Place(User user, string gameId, List<(string drawno, decimal amount)> entries, DateTime now)
    {
        var ticket = new Ticket
        {
            Id = (++lastTicketId).ToString(),
            UserId = user.Id,
            GameId = gameId,
            Placed = now,
            DrawTime = NextDrawAfter(now),
            Entries = entries,
        };
        user.Balance -= ticket.Played;
        Tickets.Add(ticket);
        return ticket;
    }

    // The user's ticket with its draw run if due, or null.
    public Ticket FindTicket(string ticketId, string userId)
    {
        Ticket ticket = Tickets.FirstOrDefault(t => t.Id == ticketId && t.UserId == userId);
        if (ticket != null) RunDueDraws(ticket.GameId, DateTime.Now);
        return ticket;
    }

    // Why a ticket can't be claimed, or null when it can.
    public static string ClaimRefusal(Ticket ticket)
    {
        if (ticket == null) return "Ticket not found";
        switch (ticket.Status)
        {
            case 0: return "Ticket not drawn yet";
            case 2: return "Ticket did not win";
            case 3: return "Ticket already claimed";
            case 4: return "Ticket cancelled";
            default: return null;
        }
    }

    public void Claim(Ticket ticket)
    {
        ticket.Status = 3;
        GetUser(ticket.UserId).Balance += ticket.Won;
    }
}
