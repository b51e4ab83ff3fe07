// Stand-in for the betting server (state in memory). Its rules:
// - Each game draws at every multiple of DrawSeconds since midnight (local time). A ticket is for the
//   next draw after it was placed. Draws that have come due are run when a request arrives: AlleLio
//   draws a random result "000"-"999"; HorseRace a random horse "1"-"12" and a booster 1-3.
// - A ticket's win: AlleLio 90 x the stake on the result's last two digits plus 900 x the stake on the
//   whole result; HorseRace 10 x booster x the stake on the winning horse. A stake is a draw's drawtotal.
// - A user is made on first sight with StartingBalance and the name "Retailer <id>".
// - Ticket status: 0 Pending (draw not run), 1 Won (unclaimed), 2 Lost, 3 Claimed, 4 Cancelled.
// - The accounts report's commission is 5 % of the points played (whole points).
namespace GameServer;

public static class Program
{
    public static void Main(string[] args)
    {
        Build(args).Run();
    }

    // In-process start for tests: listens on the URL with draws every drawSeconds.
    public static WebApplication Start(string url, int drawSeconds)
    {
        WebApplication app = Build(new[] { "--Urls", url, "--DrawSeconds", drawSeconds.ToString() });
        app.StartAsync().Wait();
        return app;
    }

    private static WebApplication Build(string[] args)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ContentRootPath = AppContext.BaseDirectory,
        });
        var games = builder.Configuration.GetSection("Games").Get<Dictionary<string, string>>();
        var state = new Betting(builder.Configuration.GetValue<int>("DrawSeconds"), builder.Configuration.GetValue<decimal>("StartingBalance"), games);
        WebApplication app = builder.Build();
        Api.Map(app, state);
        return app;
    }
}
