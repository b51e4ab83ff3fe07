/*
 * Builds the HorseRace betting scene in code under an inactive root, then activates it so every
 * component wakes fully wired. Each of the twelve horse positions is filed into four BetManager
 * groups by suit, rank, colour and parity. Seven special positions each join the suit or rank
 * group they stand for. Card fills the history and last-result cards by field name, Position
 * builds one betable spot and collects its button, and Special adds a group-wide click on top of a
 * Position. The betable and bettingButtons lists gather buttons as they are made and are handed to
 * UIManager as arrays.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

namespace HorseRace
{
    /// <summary>
    /// The HorseRace scene in its plainest working form: built under an inactive root with every
    /// serialized field set as the inspector would, then activated.
    /// </summary>
    public static class HorseRaceScene
    {
        /// <summary>
        /// Chip stakes in button order. The chip of value 10 becomes the initially selected
        /// currentBetButton.
        /// </summary>
        private static readonly float[] chipValues = { 10, 20, 50, 100, 500 };

        public static GameObject Build(bool printerEnabled)
        {
            GameObject root = new GameObject("HorseRace");
            // Deactivated before any AddComponent so no Awake runs until all fields below are
            // assigned.
            root.SetActive(false);
            Transform prefabs = Create("Prefabs", root.transform, false).transform;

            GameObject managers = Create("Managers", root.transform);
            SoundManager sound = managers.AddComponent<SoundManager>();
            sound.m_AudioSource = managers.AddComponent<AudioSource>();
            sound.m_LoopSource = managers.AddComponent<AudioSource>();
            sound.m_ButtonClickSound = new AudioClip { name = "ButtonClickSound" };
            sound.m_HorseAtStandSound = new AudioClip { name = "HorseAtStandSound" };
            sound.m_HorseRunSound = new AudioClip { name = "HorseRunSound" };
            sound.m_WinSound = new AudioClip { name = "WinSound" };
            sound.m_LooseSound = new AudioClip { name = "LooseSound" };
            PlayerData playerData = managers.AddComponent<PlayerData>();
            ApiHandler api = managers.AddComponent<ApiHandler>();
            api.isPrinterEnabled = printerEnabled;
            UIManager ui = managers.AddComponent<UIManager>();
            ui.barcodeGenerator = managers.AddComponent<BarcodeGenerator_HorseRace>();
            GameHistoryHandler history = managers.AddComponent<GameHistoryHandler>();
            // History images are two booster sprites and twelve horse sprites. The horse sprites
            // are appended in number order, so horse n sits at index n-1.
            history.boosterSprites = new List<Sprite> { new Sprite { name = "Booster_2" }, new Sprite { name = "Booster_3" } };
            history.horsesSprites = new List<Sprite>();
            for (int i = 1; i <= 12; i++)
            {
                history.horsesSprites.Add(new Sprite { name = "Horse_" + i });
            }
            history.m_HistoryBaseParent = Create("History", root.transform).transform;
            // Added last on the managers, so that SoundManager is awake before it.
            BetManager betManager = managers.AddComponent<BetManager>();

            // The same field-filling code serves the prefab HistoryBase under the hidden Prefabs
            // container and the HistoryBase_Special last-result card on the root.
            ui.historyPrefab = Card<HistoryBase>("HistoryItem", prefabs);
            ui.m_LastResultCard = Card<HistoryBase_Special>("LastResult", root.transform);

            List<Button> bettingButtons = new List<Button>();
            Transform chips = Create("Chips", root.transform).transform;
            foreach (float value in chipValues)
            {
                // foreach gives a fresh value on each pass, and chip is declared inside the body,
                // so each chip's lambdas see their own value and GameObject.
                Button chip = Button("Chip_" + value, chips);
                chip.gameObject.AddComponent<ChipsGrand>().chipsValueText = Text("Value", chip.transform, value.ToString());
                chip.onClick.AddListener(() => betManager.SetCurrentBet(value));
                chip.onClick.AddListener(() => betManager.ScaleBetButton(chip.gameObject));
                bettingButtons.Add(chip);
                // An exact float comparison holds here because both sides are the literal 10 from
                // the array.
                if (value == 10)
                {
                    betManager.currentBetButton = chip.gameObject;
                }
            }

            // Rows J, Q, K by the suit columns hearts, clubs, diamonds, spades. There are no aces.
            List<Button> betable = new List<Button>();
            // These alias BetManager's own lists, so the Adds below fill BetManager directly.
            // Suits are indexed hearts, clubs, diamonds, spades, and ranks J, Q, K.
            List<BetData>[] suits = { betManager.allBottom1, betManager.allBottom2, betManager.allBottom3, betManager.allBottom4 };
            List<BetData>[] ranks = { betManager.allLeft1, betManager.allLeft2, betManager.allLeft3 };
            Transform horses = Create("Horses", root.transform).transform;
            for (int number = 1; number <= 12; number++)
            {
                // Horse_1 to Horse_12 are added to betable in number order.
                BetAmount horse = Position("Horse_" + number, horses, false, betable);
                // Worked example, horse 7: suit (7-1)%4 = 2 is diamonds, rank (7-1)/4 = 1 is
                // queen, the even suit index makes it red, and 7 is odd. Each suit list receives
                // three horses and each rank list four.
                int suit = (number - 1) % 4;
                // Every group gets its own BetData wrapper, but all four wrappers point to the
                // same BetAmount, so every group refers to one on-screen position.
                suits[suit].Add(new BetData { bet = horse });
                ranks[(number - 1) / 4].Add(new BetData { bet = horse });
                (suit % 2 == 0 ? betManager.allRed : betManager.allBlack).Add(new BetData { bet = horse });
                (number % 2 == 1 ? betManager.allOdd : betManager.allEven).Add(new BetData { bet = horse });
            }

            // Specials come after all horses, so each group already holds its horses before the
            // special appends itself. Hearts ends as horses 1, 5, 9, then AllHeartBet. The seven
            // specials also join betable, which ends with 19 entries: 12 horses, then these 7.
            Special("AllHeartBet", horses, suits[0], betManager.AllHeartButtonsClicked, betable);
            Special("AllClubsBet", horses, suits[1], betManager.AllClubsButtonsClicked, betable);
            Special("AllDiamondBet", horses, suits[2], betManager.AllDiamondsButtonsClicked, betable);
            Special("AllSpadeBet", horses, suits[3], betManager.AllSpadesButtonsClicked, betable);
            Special("AllJacksBet", horses, ranks[0], betManager.AllJacksButtonsClicked, betable);
            Special("AllQueensBet", horses, ranks[1], betManager.AllQueensButtonsClicked, betable);
            Special("AllKingsBet", horses, ranks[2], betManager.AllKingsButtonsClicked, betable);
            ui.m_BetableButtons = betable.ToArray();

            // These nine controls join the five chips in bettingButtons for 14 in all. Rebet is
            // kept apart on its own UIManager field.
            bettingButtons.Add(Button("AllRed", root.transform, betManager.AllRedButtonsClicked));
            bettingButtons.Add(Button("AllBlack", root.transform, betManager.AllBlackButtonClicked));
            bettingButtons.Add(Button("AllOdd", root.transform, betManager.AllOddButtonClicked));
            bettingButtons.Add(Button("AllEven", root.transform, betManager.AllEvenButtonClicked));
            bettingButtons.Add(Button("AllAces", root.transform, betManager.AllAcesButtonsClicked));
            // Random passes a fixed 3 to PlaceRandomBets.
            bettingButtons.Add(Button("Random", root.transform, () => betManager.PlaceRandomBets(3)));
            bettingButtons.Add(Button("BetOk", root.transform, betManager.CheckPlayerPlacedBets));
            bettingButtons.Add(Button("Double", root.transform, betManager.DoubleBet));
            bettingButtons.Add(Button("Clear", root.transform, betManager.ClearAllBetAndReturnCoins));
            ui.m_BettingButtons = bettingButtons.ToArray();
            ui.m_RebetButton = Button("Rebet", root.transform, betManager.Rebet);

            playerData.m_Coins = Text("Coins", root.transform);
            ui.m_TotalBetText = Text("TotalBet", root.transform, "0");
            ui.m_WinText = Text("Win", root.transform, "0");
            ui.m_TimerText = Text("Timer", root.transform);
            ui.m_NextDrawText = Text("NextDraw", root.transform);

            // The race object starts hidden, and its controller and SkeletonGraphic sit on that
            // same object.
            ui.m_HorseAnimGameObject = Create("Race", root.transform, false);
            HorseRaceSpineAnimController race = ui.m_HorseAnimGameObject.AddComponent<HorseRaceSpineAnimController>();
            race.spineAnimation = ui.m_HorseAnimGameObject.AddComponent<SkeletonGraphic>();
            race.spineAnimation.duration = 8f;

            ui.m_TakeWinPopUp = Create("TakeWinPopUp", root.transform);
            // The take-win button calls ApiHandler directly, not BetManager.
            Button("TakeWin", ui.m_TakeWinPopUp.transform, api.OnTakeWinButtonClicked);

            GameObject claim = Create("Claim", root.transform);
            ui.claimInputManager = claim.AddComponent<ClaimInputManager>();
            ui.claimInputManager.claimInputField = Input("ClaimField", claim.transform);
            ui.claimInputManager.claimButton = Button("ClaimButton", claim.transform);

            // Popup returns the panel and fills the UIManager text field through out in the same
            // call.
            ui.m_MessagePopUp = Popup("Message", root.transform, out ui.m_MessageText);
            ui.m_TicketDetailsPanel = Popup("TicketDetails", root.transform, out ui.m_TicketDetailsText);
            // Held in a local so the close lambda captures this panel object.
            GameObject detailsPanel = ui.m_TicketDetailsPanel;
            Button("CloseDetails", detailsPanel.transform, () => detailsPanel.SetActive(false));

            DatePicker[] pickers;
            // The pickers come back as history from/to, then report from/to. The indices below
            // must keep that order.
            ui.infoPanel = InfoPanel<InfoPanel, GameHistoryData, ReportDetailsData>(root.transform, prefabs, api.gameId, out pickers);
            ui.m_FromHistoryDatePicker = pickers[0];
            ui.m_ToHistoryDatePicker = pickers[1];
            ui.m_FromReportDatePicker = pickers[2];
            ui.m_ToReportDatePicker = pickers[3];
            InfoPanel infoPanel = ui.infoPanel;
            Button("Info", root.transform, () => infoPanel.gameObject.SetActive(true));

            // Every component wakes here, after all wiring is done.
            root.SetActive(true);
            return root;
        }

        /// <summary>
        /// A history card: HistoryBase and HistoryBase_Special have the same fields.
        /// </summary>
        private static T Card<T>(string name, Transform parent) where T : MonoBehaviour, new()
        {
            // Fields are addressed by name string, so a renamed field in either card class is not
            // caught by the compiler.
            GameObject card = Create(name, parent);
            T component = card.AddComponent<T>();
            Set(component, "m_TimeText", Text("Time", card.transform));
            Set(component, "m_Result", Text("Result", card.transform));
            Set(component, "m_HorseName", Text("HorseName", card.transform));
            // The horse image sits on the card object itself, and the booster image on a child.
            Set(component, "m_HorseImage", card.AddComponent<Image>());
            Set(component, "m_BoosterImage", Create("Booster", card.transform).AddComponent<Image>());
            return component;
        }

        /// <summary>
        /// Adds the button to betable as a side effect, so call order fixes the order of
        /// UIManager's m_BetableButtons. Unlike the AlleLio positions, these get no BetNumber text.
        /// </summary>
        private static BetAmount Position(string name, Transform parent, bool isSpecialBet, List<Button> betable)
        {
            Button button = Button(name, parent);
            BetAmount position = button.gameObject.AddComponent<BetAmount>();
            position.BetButton = button;
            position.isSpecialBet = isSpecialBet;
            position.totalBetPlaced = Text("Total", button.transform);
            position.BetHighLight = Create("Highlight", button.transform);
            betable.Add(button);
            return position;
        }

        /// <summary>
        /// A special position shows its group's total; its click stakes the whole group.
        /// </summary>
        private static void Special(string name, Transform parent, List<BetData> group, UnityEngine.Events.UnityAction onClick, List<Button> betable)
        {
            // The special's BetData is appended after its group's horses, so it is always the last
            // entry of that group.
            BetAmount special = Position(name, parent, true, betable);
            special.BetButton.onClick.AddListener(onClick);
            group.Add(new BetData { bet = special });
        }
    }
}
