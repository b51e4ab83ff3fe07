/*
 * Drives the HorseRace scene through chips, horses, group buttons and the Random, Clear, Double
 * and Rebet buttons, and checks stakes, total bet, coins, messages and the chip animation. Chip_10
 * is the chip chosen at start, coins start at 10000 and no position may pass 5000. A suit or rank
 * group also shows a stake on its own button, which TotalBet, the coins and the ticket leave out
 * but the coin check counts. One test races a whole round and claims the win against the server,
 * and the last test builds the scene after an HTTP bet.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class HorseRaceTests : SceneTest
    {
        private static string[] Staked()
        {
            return Enumerable.Range(1, 12).Select(n => "Horse_" + n).Where(h => Stake(h) != "").ToArray();
        }

        [Fact]
        public void ChipGrowsAndSpinsAndThePreviousOneStops()
        {
            Start("HorseRace");
            Click("Chip_50", "Horse_7");
            Assert.Equal("50", Stake("Horse_7"));
            // After 0.7 s the chosen Chip_50 must have grown past 1.05 and must still be turning
            // over the next 0.2 s.
            Host.Run(0.7f);
            Transform chip = Find("Chip_50").transform;
            float angle = chip.localEulerAngles.z;
            Host.Run(0.2f);
            Assert.True(chip.localScale.x > 1.05f);
            Assert.NotEqual(angle, chip.localEulerAngles.z);
            // Chip_10, the chip chosen before, must be back at scale 1 to three places and
            // standing still.
            Transform before = Find("Chip_10").transform;
            angle = before.localEulerAngles.z;
            Host.Run(0.2f);
            Assert.Equal(1f, before.localScale.x, 3);
            Assert.Equal(angle, before.localEulerAngles.z);
        }

        [Fact]
        public void StakeOnAHorseAndItsLimitAndCoinChecks()
        {
            Start("HorseRace");
            Click("Horse_7");
            Assert.Equal("10", Stake("Horse_7"));
            Assert.Equal("10", Text("TotalBet"));
            Assert.Equal(9990, Coins());

            Click("Chip_500");
            for (int i = 0; i < 10; i++) Click("Horse_7");
            // The first click put 10 on Horse_7, and nine 500 chips make 4510. The tenth would
            // make 5010, past 5000, so it is refused.
            Assert.Equal("4510", Stake("Horse_7"));
            for (int i = 0; i < 11; i++) Click("Horse_8");
            Assert.Equal("5000", Stake("Horse_8"));
            // Horse_8 refuses its eleventh chip at 5000, leaving 10000 - 4510 - 5000 = 490 coins,
            // too few for 500 on Horse_9.
            Assert.Equal(490, Coins());
            Click("Horse_9");
            Assert.Equal("Not enough coins!", Text("MessageText"));
            Assert.Equal("", Stake("Horse_9"));
            Assert.Equal("9510", Text("TotalBet"));
        }

        [Fact]
        public void GroupsStakeTheirHorsesAndSpecialPositionsCostNothing()
        {
            Start("HorseRace");
            var groups = new (string button, int[] horses)[]
            {
                ("AllHeartBet", new[] { 1, 5, 9 }), ("AllClubsBet", new[] { 2, 6, 10 }), ("AllDiamondBet", new[] { 3, 7, 11 }),
                ("AllSpadeBet", new[] { 4, 8, 12 }), ("AllJacksBet", new[] { 1, 2, 3, 4 }), ("AllQueensBet", new[] { 5, 6, 7, 8 }),
                ("AllKingsBet", new[] { 9, 10, 11, 12 }), ("AllRed", new[] { 1, 3, 5, 7, 9, 11 }), ("AllBlack", new[] { 2, 4, 6, 8, 10, 12 }),
                ("AllOdd", new[] { 1, 3, 5, 7, 9, 11 }), ("AllEven", new[] { 2, 4, 6, 8, 10, 12 }),
            };
            foreach (var group in groups)
            {
                Click(group.button);
                Assert.Equal(group.horses.Select(n => "Horse_" + n), Staked());
                // Only the horses are charged: AllHeartBet costs 3 x 10 = 30 and leaves 9970
                // coins.
                Assert.Equal((group.horses.Length * 10).ToString(), Text("TotalBet"));
                Assert.Equal(10000 - group.horses.Length * 10, Coins());
                // Only the suit and rank buttons, whose names end in Bet, show a stake of their
                // own.
                if (group.button.EndsWith("Bet")) Assert.Equal("10", Stake(group.button));
                Click("Clear");
                Assert.Equal(10000, Coins());
            }
            Click("AllAces");
            Assert.Empty(Staked());

            string ticketId = PlaceTicket("AllHeartBet");
            string[] drawnos = Ticket(ticketId).GetProperty("draws").EnumerateArray().Select(d => d.GetProperty("drawno").GetString()).ToArray();
            // The AllHeartBet ticket sends horses 1, 5 and 9 only, without the button's own stake.
            Assert.Equal(new[] { "1", "5", "9" }, drawnos);
        }

        [Fact]
        public void GroupCoinCheckCountsItsSpecialPosition()
        {
            Start("HorseRace");
            Click("Chip_500");
            for (int i = 0; i < 10; i++) Click("Horse_2");
            for (int i = 0; i < 7; i++) Click("Horse_3");
            // Ten and seven 500 chips leave 10000 - 5000 - 3500 = 1500 coins.
            Assert.Equal(1500, Coins());
            // Three hearts cost 1500, but the group of four positions needs 2000.
            Click("AllHeartBet");
            Assert.Equal("Not enough coins!", Text("MessageText"));
            Assert.Equal("", Stake("Horse_1"));
        }

        [Fact]
        public void RandomStakesThreeDifferentHorses()
        {
            Start("HorseRace");
            Click("Random");
            // Staked lists each horse once, so three entries mean three different horses, each at
            // 10, for 30 coins.
            Assert.Equal(3, Staked().Length);
            Assert.All(Staked(), h => Assert.Equal("10", Stake(h)));
            Assert.Equal(9970, Coins());
        }

        [Fact]
        public void ClearRefundsAndDoubleIsAllOrNothing()
        {
            Start("HorseRace");
            Click("Horse_1", "AllHeartBet", "Double");
            // Horse_1 holds 10 plus the group's 10 and doubles to 40, while Horse_5 and Horse_9
            // double to 20. The total of 80 and the 9920 coins leave out the button's own stake.
            Assert.Equal("40", Stake("Horse_1"));
            Assert.Equal("20", Stake("Horse_5"));
            Assert.Equal("80", Text("TotalBet"));
            Assert.Equal(9920, Coins());

            Click("Chip_500");
            for (int i = 0; i < 6; i++) Click("Horse_5");
            Click("Double");
            Assert.Equal("40", Stake("Horse_1"));
            // Six 500 chips lift Horse_5 to 3020, and doubling it to 6040 would pass 5000, so
            // Horse_1 keeps 40.
            Assert.Equal("3020", Stake("Horse_5"));

            Click("Clear");
            Assert.Empty(Staked());
            Assert.Equal("", Stake("AllHeartBet"));
            Assert.Equal("0", Text("TotalBet"));
            Assert.Equal(10000, Coins());

            // Nor when the coins can't pay the stakes once more.
            for (int i = 0; i < 4; i++) Click("Horse_1", "Horse_2", "Horse_3");
            Click("Double");
            Assert.Equal("Not enough coins!", Text("MessageText"));
            Assert.Equal("2000", Stake("Horse_1"));
            Assert.Equal(4000, Coins());

            // A rebet onto the sent stakes joins them, so Double checks the whole 3000.
            Click("Clear");
            PlaceTicket("Horse_1", "Horse_1", "Horse_1");
            Click("Rebet", "Double");
            Assert.Equal("3000", Stake("Horse_1"));
        }

        [Fact]
        public void BetOkCreatesTheTicketAndThePrinterClearsTheBoardForRebet()
        {
            Start("HorseRace", printer: true);
            long printed = PrintedLength();
            string ticketId = PlaceTicket("Chip_50", "Horse_7", "Horse_11");
            Assert.True(Host.RunUntil(() => Coins() == 9900, 5));
            Assert.Equal(9900, ServerBalance());
            Assert.Contains("||| " + ticketId + " |||", PrintedSince(printed));
            Assert.Empty(Staked());

            Click("Rebet");
            // The printer emptied the board, and Rebet restores just Horse_7 and Horse_11 at 50
            // each.
            Assert.Equal(new[] { "Horse_7", "Horse_11" }, Staked());
            Assert.Equal("100", Text("TotalBet"));
        }

        /// <summary>
        /// Texts of the objects named Result under the named list, in hierarchy order, so index 0
        /// is the first entry.
        /// </summary>
        private static string[] Results(string list)
        {
            return Find(list).GetComponentsInChildren<TMPro.TextMeshProUGUI>().Where(t => t.name == "Result").Select(t => t.text).ToArray();
        }

        [Fact]
        public void RoundRacesSettlesAndTakeWinClaims()
        {
            Start("HorseRace");
            Assert.True(Host.RunUntil(() => System.Text.RegularExpressions.Regex.IsMatch(Text("NextDraw"), @"^\d\d:\d\d$"), 3));
            // Two tickets for the draw: without a printer the stakes stay on the board for BetOk again.
            string[] tickets = { PlaceTicket("AllRed", "AllBlack"), SendTicket() };
            // AllRed and AllBlack together stake all twelve horses at 10, so each ticket plays 120
            // and the pair plays 240, leaving 9760 coins before the claim.
            Assert.True(Host.RunUntil(() => Active("Race"), 8), "the race starts at zero");
            // The horse buttons are not interactable while the race runs, and they are
            // interactable again once it ends.
            Assert.False(Find("Horse_1").GetComponent<Button>().interactable);
            Assert.True(Host.RunUntil(() => !Active("Race"), 12), "the race ends");
            Assert.True(Find("Horse_1").GetComponent<Button>().interactable, "the next countdown opens betting");

            // Draws every 6 s are shorter than the race, so newer draws may stand before this one.
            int won = tickets.Sum(t => Ticket(t).GetProperty("won").GetInt32());
            // Win must show the sum of both tickets' settled amounts.
            Assert.Equal(won.ToString(), Text("Win"));
            string result = Ticket(tickets[0]).GetProperty("result").GetString();
            Assert.True(Host.RunUntil(() => Results("History").Contains(result), 3));
            Assert.Equal(Results("History")[0], Find("LastResult").transform.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.True(Active("TakeWin"));

            Click("TakeWin");
            // TakeWin claims both tickets, so the coins count up to 9760 plus the whole win and
            // must equal the server's balance.
            Assert.True(Host.RunUntil(() => Coins() == 9760 + won && Coins() == ServerBalance(), 5), "the balance counts up by the whole win");
            Assert.All(tickets, t => Assert.Equal("Claimed", Ticket(t).GetProperty("statusName").GetString()));
            Assert.False(Active("TakeWinPopUp"));
        }

        [Fact]
        public void StartShowsBalanceHistoryAndRebuildsStakesByName()
        {
            // Waits until more than two seconds remain before the next draw, so this bet and the
            // scene's start fall before the same draw.
            Assert.True(Host.RunUntil(() => Server("drawtime?gameId=horserace").GetProperty("remaining").GetInt32() > 2, 5));
            string user = "u" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
            Post("createbet", "{\"userId\":\"" + user + "\",\"gameId\":\"horserace\",\"draws\":[{\"drawno\":\"1\",\"drawtotal\":30}]}");
            PlayerPrefs.SetString("user_id", user);
            HorseRace.HorseRaceScene.Build(false);
            Assert.True(Host.RunUntil(() => Text("Coins") == "9970.00" && Stake("Horse_1") != "" && Find("History").transform.childCount > 0, 5));
            Assert.Equal("30", Stake("Horse_1"));
            // Horse_11 must stay empty, so drawno 1 goes to Horse_1 alone and not to every name
            // containing 1.
            Assert.Equal("", Stake("Horse_11"));
            Assert.Equal("30", Text("TotalBet"));
            Assert.Equal(10, Find("History").transform.childCount);
        }
    }
}
