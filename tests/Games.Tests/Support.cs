using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using TMPro;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// The betting-server stand-in, started in process on the ApiConfig URL with short draws.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public const int DrawSeconds = 6;
        private readonly WebApplication server;

        public ServerFixture()
        {
            server = GameServer.Program.Start(Resources.Load<ApiConfig>("ApiConfig").baseUrl, DrawSeconds);
        }

        public void Dispose()
        {
            server.StopAsync().Wait();
        }
    }

    [CollectionDefinition("Games")]
    public class GamesCollection : ICollectionFixture<ServerFixture> { }

    /// <summary>
    /// A scene driven as a user would, with a fresh user on the server. It is unloaded at the end.
    /// </summary>
    [Collection("Games")]
    public abstract class SceneTest : IDisposable
    {
        private static readonly HttpClient http = new HttpClient();
        private static readonly string api = Resources.Load<ApiConfig>("ApiConfig").baseUrl + "/api/app/";
        protected string UserId;
        protected static string GameId;

        protected void Start(string game, bool printer = false)
        {
            GameId = game == "AlleLio" ? "wbzegyzA" : "horserace";
            UserId = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
            PlayerPrefs.SetString("user_id", UserId);
            if (game == "AlleLio") AlleLio.AlleLioScene.Build(printer);
            else HorseRace.HorseRaceScene.Build(printer);
            Assert.True(Host.RunUntil(() => Text("Coins") == "10000.00", 5));
            WaitForBetting();
        }

        /// <summary>
        /// Waits until the next draw is three seconds or more away, so that a ticket stays pending
        /// for a while. HorseRace also locks betting from the end of each countdown until its race
        /// is over, and its countdown of whole seconds can end up to a second after the server's
        /// draw: only while its Timer also reads 3 s or more do both mean the same draw.
        /// </summary>
        protected static void WaitForBetting()
        {
            Assert.True(Host.RunUntil(() => Find("BetOk").GetComponent<UnityEngine.UI.Button>().interactable
                && (GameId == "wbzegyzA" || TimeSpan.TryParseExact(Text("Timer"), @"mm\:ss", null, out TimeSpan left) && left.TotalSeconds >= 3)
                && Server("drawtime?gameId=" + GameId).GetProperty("remaining").GetInt32() >= 3, 16), "betting stays locked");
        }

        public void Dispose()
        {
            Host.Unload();
        }

        protected static GameObject Find(string name)
        {
            GameObject found = Host.Find(name);
            Assert.True(found != null, "no active object " + name);
            return found;
        }

        protected static bool Active(string name)
        {
            return Host.Find(name) != null;
        }

        protected static string Text(string name)
        {
            return Find(name).GetComponent<TextMeshProUGUI>().text;
        }

        /// <summary>
        /// The stake shown on a position.
        /// </summary>
        protected static string Stake(string position)
        {
            return Find(position).transform.GetChild(position.StartsWith("Bet_") ? 1 : 0).GetComponent<TextMeshProUGUI>().text;
        }

        protected static void Click(params string[] names)
        {
            foreach (string name in names) Host.Click(Find(name));
        }

        protected static float Coins()
        {
            return float.Parse(Text("Coins"));
        }

        protected static JsonElement Server(string pathAndQuery)
        {
            string text = http.GetStringAsync(api + pathAndQuery).Result;
            return JsonDocument.Parse(text).RootElement;
        }

        protected static JsonElement Post(string path, string json)
        {
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            string text = http.PostAsync(api + path, content).Result.Content.ReadAsStringAsync().Result;
            return JsonDocument.Parse(text).RootElement;
        }

        protected JsonElement Ticket(string ticketId)
        {
            return Server($"ticketdetails?ticketid={ticketId}&id={UserId}").GetProperty("data");
        }

        protected void WaitForDraw(string ticketId)
        {
            Assert.True(Host.RunUntil(() => Ticket(ticketId).GetProperty("status").GetInt32() != 0, 8), "the ticket's draw is run");
        }

        protected float ServerBalance()
        {
            return Server("balance?id=" + UserId).GetProperty("balance").GetSingle();
        }

        /// <summary>
        /// The text of the message popup once it shows one that contains the given words.
        /// </summary>
        protected static string WaitForMessage(string contains, float seconds = 5)
        {
            Assert.True(Host.RunUntil(() => Active("MessageText") && Text("MessageText").Contains(contains), seconds), "no message with " + contains);
            return Text("MessageText");
        }

        /// <summary>
        /// Stakes and sends a ticket; returns its id from the message.
        /// </summary>
        protected static string PlaceTicket(params string[] stakes)
        {
            WaitForBetting();
            return SendTicket(stakes);
        }

        /// <summary>
        /// Stakes and sends a ticket without waiting for betting first; returns its id.
        /// </summary>
        protected static string SendTicket(params string[] stakes)
        {
            string before = Active("MessageText") ? Text("MessageText") : "";
            Click(stakes);
            Click("BetOk");
            Assert.True(Host.RunUntil(() => Active("MessageText") && Text("MessageText").EndsWith(" placed") && Text("MessageText") != before, 5));
            return Text("MessageText").Split(' ')[1];
        }

        protected static string PrintedSince(long length)
        {
            string all = File.Exists(Printer.FileName) ? File.ReadAllText(Printer.FileName) : "";
            return all.Substring((int)Math.Min(length, all.Length));
        }

        protected static long PrintedLength()
        {
            return File.Exists(Printer.FileName) ? new FileInfo(Printer.FileName).Length : 0;
        }
    }
}
