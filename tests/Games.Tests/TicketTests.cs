/*
 * Runs the info panel, report tab, cancel, claim, details, reprint and claim field of both games
 * through their scenes, with each theory run once per game. Each test starts a scene for a fresh
 * user holding 10000 coins and places tickets with PlaceTicket. It then opens the history and
 * checks row texts, popup messages, Coins against the server balance, and what the printer file
 * gained. Every wait is a Host.RunUntil poll, so the order is: place a ticket, wait for its draw
 * if needed, then open or refresh the history.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// The info panel, the claim field and printing: the same steps in both games.
    /// </summary>
    public class TicketTests : SceneTest
    {
        /// <summary>
        /// The local date in the yyyy-MM-dd form that the history rows and the From field show. It
        /// is used for the expected draw and ticket times and for the date Refresh resets to.
        /// </summary>
        private static string Today => DateTime.Now.ToString("yyyy-MM-dd");

        // A stake on every outcome, so that the ticket wins whatever is drawn.
        private static string[] Everything(string game)
        {
            // For AlleLio, Enumerable.Range(0, 10) yields the ten names Arrow_0 to Arrow_9.
            // HorseRace needs only the two colour stakes.
            return game == "AlleLio" ? Enumerable.Range(0, 10).Select(i => "Arrow_" + i).ToArray() : new[] { "AllRed", "AllBlack" };
        }

        /// <summary>
        /// One single stake per game. In the checks below it costs 1 in AlleLio and 10 in
        /// HorseRace, and the details show it as "07: 1" or "7: 10".
        /// </summary>
        private static string One(string game)
        {
            return game == "AlleLio" ? "Bet_07" : "Horse_7";
        }

        // The texts of a history row: ticket id, game, played, won, end, status, draw time, ticket time, result.
        private static string[] Row(int number)
        {
            // Row 1 is the newest ticket, as HistoryListsTheTicketsAndSelectsARow asserts. Index 0
            // is the ticket id and index 5 is the status.
            return Find("Row(Clone)#" + number).GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text).ToArray();
        }

        /// <summary>
        /// Waits for at least one row, so the caller must have placed a ticket for the current user
        /// first.
        /// </summary>
        private static void OpenInfo()
        {
            Click("Info");
            Assert.True(Host.RunUntil(() => Active("Row(Clone)"), 5));
        }

        /// <summary>
        /// The reload is asynchronous and old rows stay visible meanwhile, so the caller passes a
        /// condition that only the reloaded list can meet.
        /// </summary>
        private static void Refresh(Func<bool> refreshed)
        {
            Click("HistoryRefresh");
            Assert.True(Host.RunUntil(refreshed, 5), "the history reloads");
        }

        [Theory, InlineData("AlleLio"), InlineData("HorseRace")]
        public void HistoryListsTheTicketsAndSelectsARow(string game)
        {
            Start(game);
            string first = PlaceTicket(One(game));
            string second = PlaceTicket(One(game));
            OpenInfo();
            // Row 1 can appear before row 2, so this waits for both before reading them.
            Assert.True(Host.RunUntil(() => Active("Row(Clone)#2"), 3));
            string[] row = Row(1);
            Assert.Equal(second, row[0]);
            Assert.Equal(first, Row(2)[0]);
            Assert.Equal(game == "AlleLio" ? "AlleLio" : "horserace", row[1]);
            // Row 2 is the first ticket, and its played amount is the cost of One's single stake.
            Assert.Equal(game == "AlleLio" ? "1" : "10", Row(2)[2]);
            // The ticket may already be drawn by now, because PlaceTicket only ensures the draw is
            // three seconds or more away.
            Assert.Contains(row[5], new[] { "Pending", "Won", "Lost" });
            Assert.Matches("^" + Today + @" \d\d:\d\d$", row[6]);
            Assert.StartsWith(Today + " ", row[7]);

            Click("Row(Clone)");
            // Selecting a row turns it green and turns the previously selected row back to white.
            Assert.Equal(Color.green, Find("Row(Clone)").GetComponent<Image>().color);
            Click("Row(Clone)#2");
            Assert.Equal(Color.green, Find("Row(Clone)#2").GetComponent<Image>().color);
            Assert.Equal(Color.white, Find("Row(Clone)").GetComponent<Image>().color);
        }

        [Theory, InlineData("AlleLio"), InlineData("HorseRace")]
        public void PickedDatesFetchTheirRangeAndRefreshGoesBackToToday(string game)
        {
            Start(game);
            PlaceTicket(One(game));
            OpenInfo();
            string yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            Host.Type(Find("HistoryFrom"), yesterday);
            Host.Type(Find("HistoryTo"), yesterday);
            Click("HistoryFetch");
            // A range of only yesterday excludes the ticket placed today, so the rows go and the
            // no-data placeholder shows.
            Assert.True(Host.RunUntil(() => !Active("Row(Clone)"), 5));
            Assert.True(Active("HistoryNoData"));

            Click("HistoryRefresh");
            // The From field is reset at once, with no wait, while the rows and Coins reload
            // asynchronously.
            Assert.Equal(Today, Find("HistoryFrom").GetComponent<TMPro.TMP_InputField>().text);
            Assert.True(Host.RunUntil(() => Active("Row(Clone)") && Coins() == ServerBalance(), 3), "history and Coins reload");
        }

        [Theory, InlineData("AlleLio"), InlineData("HorseRace")]
        public void ReportShowsTheAccountsAndPrints(string game)
        {
            Start(game);
            PlaceTicket(One(game));
            OpenInfo();
            Click("ResultDetailsTab");
            Assert.True(Host.RunUntil(() => Active("ReportRow(Clone)"), 5));
            string[] report = Find("ReportRow(Clone)").GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text).ToArray();
            string played = game == "AlleLio" ? "1" : "10";
            Assert.Equal(new[] { "Retailer " + UserId, played }, report.Take(2));
            // The report row holds eight texts, of which only the retailer and the sale are
            // checked.
            Assert.Equal(8, report.Length);

            // The file length is taken before the click, so PrintedSince returns only what this
            // click printed.
            long printed = PrintedLength();
            Click("PrintReport");
            Assert.Contains("Retailer: Retailer " + UserId, PrintedSince(printed));
            Assert.Contains("Sale: " + played, PrintedSince(printed));
        }

        [Theory, InlineData("AlleLio"), InlineData("HorseRace")]
        public void CancelRefundsAPendingTicketAndShowsTheRefusalForADrawnOne(string game)
        {
            Start(game);
            PlaceTicket(One(game));
            OpenInfo();
            Click("Row(Clone)", "CancelTicket");
            Assert.True(Host.RunUntil(() => Active("CancelMessage") && Text("CancelMessageText") == "Ticket cancelled successfully", 3));
            // The refund brings Coins back to the 10000 start balance.
            Assert.True(Host.RunUntil(() => Coins() == 10000 && Row(1)[5] == "Cancelled", 3));
            Assert.True(Host.RunUntil(() => !Active("CancelMessage"), 3), "the message box closes after 2 s");

            // A second ticket is left to be drawn, and the refresh waits until it is the newest
            // row and no longer Pending, so the cancel hits a drawn ticket.
            string drawn = PlaceTicket(One(game));
            WaitForDraw(drawn);
            Refresh(() => Active("Row(Clone)") && Row(1)[0] == drawn && Row(1)[5] != "Pending");
            Click("Row(Clone)", "CancelTicket");
            Assert.True(Host.RunUntil(() => Active("CancelMessage") && Text("CancelMessageText") == "Ticket already drawn", 3));
        }

        [Theory, InlineData("AlleLio"), InlineData("HorseRace")]
        public void ClaimCreditsAWonTicketAndShowsTheRefusalForAPendingOne(string game)
        {
            Start(game);
            // Stakes on every outcome make the ticket win, so won must come out above zero.
            string won = PlaceTicket(Everything(game));
            WaitForDraw(won);
            int win = Ticket(won).GetProperty("won").GetInt32();
            Assert.True(win > 0);
            PlaceTicket(One(game));
            OpenInfo();

            // The won ticket is row 2, because the later One ticket is newest at row 1. The
            // message is matched by the won ticket's id.
            Click("Row(Clone)#2", "ClaimTicket");
            Assert.Contains("claimed", WaitForMessage(won));
            // The server reports a claimed ticket as status 3.
            Assert.True(Host.RunUntil(() => Coins() == ServerBalance() && Ticket(won).GetProperty("status").GetInt32() == 3, 5));

            // Row 1 is the One ticket, which is still pending because PlaceTicket waited for three
            // seconds or more before the draw.
            Click("Row(Clone)", "ClaimTicket");
            WaitForMessage("not drawn yet");
        }

        [Theory, InlineData("AlleLio"), InlineData("HorseRace")]
        public void DetailsShowTheDrawsAndReprintPrintsTheSlip(string game)
        {
            Start(game);
            string ticketId = PlaceTicket(One(game));
            OpenInfo();
            Click("Row(Clone)", "Details");
            Assert.True(Host.RunUntil(() => Active("TicketDetailsText"), 3));
            Assert.Contains(ticketId, Text("TicketDetailsText"));
            Assert.Contains(game == "AlleLio" ? "07: 1" : "7: 10", Text("TicketDetailsText"));
            Click("CloseDetails");
            Assert.False(Active("TicketDetails"));

            long printed = PrintedLength();
            Click("Reprint");
            // The reprinted slip is polled for, because it may reach the file after the click
            // returns.
            Assert.True(Host.RunUntil(() => PrintedSince(printed).Contains("||| " + ticketId + " |||"), 3));
        }

        [Theory, InlineData("AlleLio"), InlineData("HorseRace")]
        public void AllClaimClaimsEveryWonTicket(string game)
        {
            Start(game);
            string won = PlaceTicket(Everything(game));
            WaitForDraw(won);
            OpenInfo();
            Click("AllClaim");
            Assert.True(Host.RunUntil(() => Row(1)[5] == "Claimed", 5));
            Assert.True(Host.RunUntil(() => Coins() == ServerBalance(), 3));
            // Worked example for AlleLio: ten stakes of 1 give played = 10, so Coins must equal
            // 10000 − 10 + won.
            Assert.Equal(10000 - Ticket(won).GetProperty("played").GetInt32() + Ticket(won).GetProperty("won").GetInt32(), Coins());
        }

        [Theory, InlineData("AlleLio"), InlineData("HorseRace")]
        public void ClaimFieldClaimsTheTypedTicket(string game)
        {
            Start(game);
            string won = PlaceTicket(Everything(game));
            WaitForDraw(won);
            Host.Type(Find("ClaimField"), won);
            Host.Submit(Find("ClaimField"));
            // Submitting clears the field before the claim message arrives.
            Assert.Equal("", Find("ClaimField").GetComponent<TMPro.TMP_InputField>().text);
            Assert.Contains("claimed", WaitForMessage(won));

            // The field is now empty, so the claim button sends nothing that matches and the
            // server answers "Ticket not found".
            Click("ClaimButton");
            WaitForMessage("Ticket not found");
        }

        [Theory, InlineData("AlleLio"), InlineData("HorseRace")]
        public void WithoutSelectionNothingIsSentAndWithoutServerNoDataShows(string game)
        {
            Start(game);
            PlaceTicket(One(game));
            // The placement popup must close first, or it would satisfy the check on Message
            // below.
            Assert.True(Host.RunUntil(() => !Active("Message"), 5), "the message popup closes after 2 s");
            OpenInfo();
            long printed = PrintedLength();
            // No row is selected after OpenInfo, so none of these four buttons may open a popup or
            // print anything.
            Click("CancelTicket", "ClaimTicket", "Details", "Reprint");
            Host.Run(0.5f);
            Assert.False(Active("CancelMessage") || Active("Message") || Active("TicketDetails"));
            Assert.Equal(printed, PrintedLength());

            // Reflection points the panel's m_BaseUrl at loopback port 9, where the test expects
            // no answer, so both the history and the report must show their no-data placeholders.
            Component panel = Find("InfoPanel").GetComponentsInChildren<MonoBehaviour>(true).First(c => c.GetType().Name == "InfoPanel");
            panel.GetType().GetField("m_BaseUrl").SetValue(panel, "http://127.0.0.1:9");
            Refresh(() => Active("HistoryNoData"));
            Assert.False(Active("Row(Clone)"));
            Click("ResultDetailsTab");
            Assert.True(Host.RunUntil(() => Active("ReportNoData"), 3));
        }
    }
}
