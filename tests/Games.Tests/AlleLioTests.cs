/*
 * Drives the AlleLio scene as a player would, through clicks, holds, hovers and right-clicks on
 * named objects, and checks the stakes, total bet, coins and messages it shows. The figures rest
 * on a start of 10000 coins and a limit of 5000 per position. Tests that send tickets also compare
 * the coins with the server's balance or read the printout. The last test bets over HTTP under a
 * fresh user before it builds the scene, to check what the scene loads at start.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
    public class AlleLioTests : SceneTest
    {
        [Fact]
        public void ChipSetsTheStakeAndLightsOnlyItsGlow()
        {
            Start("AlleLio");
            Click("Chip_50");
            // Glow_6 must be the only one of the eight glows shown after choosing Chip_50, since
            // any other lit glow adds a name and fails the comparison.
            Assert.Equal(new[] { "Glow_6" }, Enumerable.Range(1, 8).Select(i => "Glow_" + i).Where(Active));
            Click("Bet_07");
            Assert.Equal("50", Stake("Bet_07"));
        }

        [Fact]
        public void BoardAndTablesAreNumberedAndColoured()
        {
            Start("AlleLio");
            Assert.Equal("00", Find("Bet_00").GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.True(Active("Bet_99"));
            TextMeshProUGUI[] left = Find("LeftTable").GetComponentsInChildren<TextMeshProUGUI>().Where(t => t.name == "BetNumber").ToArray();
            TextMeshProUGUI[] right = Find("RightTable").GetComponentsInChildren<TextMeshProUGUI>().Where(t => t.name == "BetNumber").ToArray();
            Assert.Equal(new[] { "128", "129", "120" }, left.Take(3).Select(t => t.text));
            Assert.Equal(new[] { "100", "110", "166" }, right.Take(3).Select(t => t.text));
            Assert.Equal("000", right[99].text);
            Assert.Equal("Bet_000", right[99].transform.parent.name);
            // Checkerboards in opposite phases: left index 13 is white, right index 0 is black.
            Assert.Equal(Color.white, left[13].color);
            Assert.Equal(Color.black, left[1].color);
            Assert.Equal(Color.black, right[0].color);
            Assert.Equal(Color.white, right[1].color);
        }

        [Fact]
        public void StakeHoldHoverAndRightClick()
        {
            Start("AlleLio");
            Click("Chip_10", "Bet_07");
            Assert.Equal("10", Stake("Bet_07"));
            Assert.Equal("10", Text("TotalBet"));
            // Coins drop as soon as a stake is put down, before any ticket is sent: 10000 - 10 =
            // 9990.
            Assert.Equal(9990, Coins());

            Host.Hold(Find("Bet_07"), 1);
            // A one-second hold must add the 10 at least three more times (10 + 3 x 10 = 40), and
            // only this lower bound is checked.
            Assert.True(float.Parse(Stake("Bet_07")) >= 40, "a hold adds repeatedly");

            Host.Hover(Find("Bet_12"));
            Assert.Equal("10", Stake("Bet_12"));
            Host.Leave(Find("Bet_12"));
            Assert.Equal("", Stake("Bet_12"));

            Host.RightClick(Find("Bet_07"));
            // A right-click takes off the whole stake, however much the hold added, so TotalBet
            // returns to 0 and the coins to 10000.
            Assert.Equal("", Stake("Bet_07"));
            Assert.Equal("0", Text("TotalBet"));
            Assert.Equal(10000, Coins());
        }

        [Fact]
        public void StakeIsRefusedPastTheLimitOrWithShortCoins()
        {
            Start("AlleLio");
            Click("Chip_500");
            for (int i = 0; i < 10; i++) Click("Bet_07");
            Assert.Equal("5000", Stake("Bet_07"));
            // The hover preview stays at the limit.
            Host.Hover(Find("Bet_07"));
            Assert.Equal("5000", Stake("Bet_07"));
            Click("Bet_07");
            Assert.Equal("5000", Stake("Bet_07"));
            // Ten 500 chips make 5000, and an eleventh would make 5500, so it is refused and the
            // stake stays at 5000.
            Assert.StartsWith("Maximum bet", Text("MessageText"));

            for (int i = 0; i < 10; i++) Click("Bet_08");
            // Bet_08 takes another 5000 and leaves 0 coins, so even a 1-point chip is refused and
            // TotalBet stays 10000.
            Assert.Equal(0, Coins());
            Click("Chip_1", "Bet_09");
            Assert.Equal("Not enough coins!", Text("MessageText"));
            Assert.Equal("", Stake("Bet_09"));
            Assert.Equal("10000", Text("TotalBet"));
        }

        [Fact]
        public void ArrowStakesItsRowAndLightsWhileTheRowIsFull()
        {
            Start("AlleLio");
            Click("Chip_5", "Arrow_3");
            // Arrow_3 puts 5 on each of Bet_30 to Bet_39 but not on Bet_40, so the total is 10 x 5
            // = 50.
            Assert.All(Enumerable.Range(30, 10), n => Assert.Equal("5", Stake("Bet_" + n)));
            Assert.Equal("", Stake("Bet_40"));
            Assert.Equal("50", Text("TotalBet"));
            Assert.True(Find("Arrow_3").transform.GetChild(0).gameObject.activeSelf);

            Host.RightClick(Find("Bet_35"));
            Assert.False(Find("Arrow_3").transform.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void CancelClearAndDouble()
        {
            Start("AlleLio");
            Click("Chip_100", "Bet_07", "Bet_08", "Bet_08", "Cancel");
            // Bet_08 held 200 from two clicks, and Cancel refunded all of it, leaving Bet_07's 100
            // and 9900 coins.
            Assert.Equal("", Stake("Bet_08"));
            Assert.Equal("100", Stake("Bet_07"));
            Assert.Equal(9900, Coins());

            Click("Bet_09", "Double");
            Assert.Equal("200", Stake("Bet_07"));
            Assert.Equal("400", Text("TotalBet"));
            Assert.Equal(9600, Coins());

            // Nothing doubles when one position would pass the limit.
            Click("Chip_500");
            for (int i = 0; i < 6; i++) Click("Bet_09");
            Click("Double");
            Assert.Equal("200", Stake("Bet_07"));
            // Six 500 chips raise Bet_09 to 3200, and doubling it to 6400 would pass 5000, so
            // Bet_07 keeps its 200 as well.
            Assert.Equal("3200", Stake("Bet_09"));

            Click("Clear");
            Assert.Equal("", Stake("Bet_07"));
            Assert.Equal("0", Text("TotalBet"));
            Assert.Equal(10000, Coins());

            // Nor when the coins can't pay the stakes once more.
            for (int i = 0; i < 4; i++) Click("Bet_07", "Bet_08", "Bet_09");
            Click("Double");
            Assert.Equal("Not enough coins!", Text("MessageText"));
            Assert.Equal("2000", Stake("Bet_07"));
            // Four rounds of 500 on three positions give 2000 each and 6000 in all, leaving 4000
            // coins, which is short of the 6000 that Double needs.
            Assert.Equal(4000, Coins());

            // A rebet onto the sent stakes joins them, so Double checks the whole 3000.
            Click("Clear");
            PlaceTicket("Bet_07", "Bet_07", "Bet_07");
            Click("Rebet", "Double");
            // Three 500 chips send 1500, which stays on Bet_07 without a printer. Rebet adds
            // another 1500 to make 3000, and doubling that to 6000 would pass 5000.
            Assert.Equal("3000", Stake("Bet_07"));
            Assert.StartsWith("Maximum bet", Text("MessageText"));
        }

        [Fact]
        public void BetOkCreatesTheTicketAndThePrinterClearsTheBoardForRebet()
        {
            Start("AlleLio", printer: true);
            long printed = PrintedLength();
            string ticketId = PlaceTicket("Chip_100", "Bet_07", "Bet_128", "Bet_000");
            Assert.True(Host.RunUntil(() => Coins() == 9700, 5));
            Assert.Equal(9700, ServerBalance());
            // Only what this ticket printed is read, and its next-to-last line must end with the
            // ticket id between ||| marks.
            Assert.EndsWith("||| " + ticketId + " |||", PrintedSince(printed).Trim().Split('\n')[^2].Trim());
            Assert.Contains("128 x 100", PrintedSince(printed));
            Assert.Equal("", Stake("Bet_07"));
            Assert.Equal("0", Text("TotalBet"));

            // The printer emptied the board, so Rebet puts the 300 back and takes it from the
            // coins again: 9700 - 300 = 9400.
            Click("Rebet");
            Assert.Equal("100", Stake("Bet_000"));
            Assert.Equal("300", Text("TotalBet"));
            Assert.Equal(9400, Coins());
        }

        [Fact]
        public void RebetIsAllOrNothing()
        {
            Start("AlleLio", printer: true);
            PlaceTicket("Chip_100", "Bet_07", "Bet_08");
            Click("Chip_500");
            for (int i = 0; i < 9; i++) Click("Bet_08");
            Click("Chip_100", "Bet_08", "Bet_08", "Bet_08", "Bet_08", "Bet_08", "Rebet");
            Assert.Equal("", Stake("Bet_07"));
            // Bet_08 is built back to 4500 + 500 = 5000, so a rebet adding 100 there would pass
            // the limit, and none of it is placed, not even on Bet_07.
            Assert.Equal("5000", Stake("Bet_08"));
        }

        [Fact]
        public void StartShowsBalanceResultsAndStakesSentForTheNextDraw()
        {
            // Waits until more than two seconds remain before the next draw, so this bet and the
            // scene's start fall before the same draw.
            Assert.True(Host.RunUntil(() => Server("drawtime?gameId=wbzegyzA").GetProperty("remaining").GetInt32() > 2, 5));
            string user = "u" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
            Post("createbet", "{\"userId\":\"" + user + "\",\"gameId\":\"wbzegyzA\",\"draws\":[{\"drawno\":\"42\",\"qty\":30,\"drawtotal\":30}]}");
            PlayerPrefs.SetString("user_id", user);
            AlleLio.AlleLioScene.Build(false);
            Assert.True(Host.RunUntil(() => Text("Coins") == "9970.00" && Text("Roulette") != "" && Stake("Bet_42") != "", 5));

            string newest = Server("lastresults?gameId=wbzegyzA&limit=10").GetProperty("data")[0].GetProperty("result").GetString();
            Assert.Equal(newest, Text("Roulette"));
            // The panels show the newest result and its endings: for 427, SingleDigits shows 7,
            // DoubleDigits shows 27 and TripleDigits shows 427.
            Assert.Equal(newest.Substring(2), Find("SingleDigits").GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.Equal(newest.Substring(1), Find("DoubleDigits").GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.Equal(newest, Find("TripleDigits").GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.Equal(10, Find("TripleDigits").transform.childCount);
            Assert.Equal("30", Stake("Bet_42"));
            Assert.Equal("30", Text("TotalBet"));
        }
    }
}
