/*
 * Builds the AlleLio table as a GameObject hierarchy in code and wires each manager's fields and
 * each button's click handlers before anything wakes. Build adds the managers first, then the
 * chips, the three position tables, the ten row arrows that reuse board positions, the control
 * buttons, texts, popups and the info panel, and activates the root only at the end. The root
 * stays inactive the whole time, so no Awake or OnEnable runs on an added component until every
 * reference is set. Positions is the shared helper that builds one table of BetAmount positions.
 */
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

namespace AlleLio
{
    /// <summary>
    /// The AlleLio scene in its plainest working form: built under an inactive root with every
    /// serialized field set as the inspector would, then activated.
    /// </summary>
    public static class AlleLioScene
    {
        /// <summary>
        /// Stake per chip, in button order. Index 0 (value 1) is the default selection. Each index
        /// i also names its glow Glow_(i+1), so Chip_500 owns Glow_8.
        /// </summary>
        private static readonly float[] chipValues = { 1, 2, 5, 10, 20, 50, 100, 500 };

        /// <summary>
        /// printerEnabled is copied onto ApiHandler before activation. The root comes back already
        /// active, so every component's Awake has run by the time the caller receives it.
        /// </summary>
        public static GameObject Build(bool printerEnabled)
        {
            GameObject root = new GameObject("AlleLio");
            // Deactivated at once so that AddComponent below does not trigger Awake while fields
            // are still unset. Moving this later would let managers wake half-wired.
            root.SetActive(false);
            // Template container. The HistoryItem built under it becomes UIManager's historyPrefab
            // rather than a visible scene item.
            Transform prefabs = Create("Prefabs", root.transform, false).transform;

            GameObject managers = Create("Managers", root.transform);
            SoundManager sound = managers.AddComponent<SoundManager>();
            sound.m_AudioSource = managers.AddComponent<AudioSource>();
            sound.m_BetSound = new AudioClip { name = "BetSound" };
            sound.m_ButtonClickSound = new AudioClip { name = "ButtonClickSound" };
            PlayerData playerData = managers.AddComponent<PlayerData>();
            ApiHandler api = managers.AddComponent<ApiHandler>();
            api.isPrinterEnabled = printerEnabled;
            BetManager betManager = managers.AddComponent<BetManager>();
            UIManager ui = managers.AddComponent<UIManager>();
            GameHistoryHandler history = managers.AddComponent<GameHistoryHandler>();
            // The barcode generator lives on the managers object and is handed to UIManager
            // directly.
            ui.barcodeGenerator = managers.AddComponent<BarcodeGenerator_Metro>();

            GameObject historyItem = Create("HistoryItem", prefabs);
            ui.historyPrefab = historyItem.AddComponent<HistoryBase>();
            ui.historyPrefab.m_HistoryResult = Text("Value", historyItem.transform);

            Transform chips = Create("Chips", root.transform).transform;
            for (int i = 0; i < chipValues.Length; i++)
            {
                // value and glow are copied into locals inside the body because C# shares the
                // single for-loop variable i across iterations. A lambda capturing i would read
                // chipValues.Length once the loop ends and index out of range.
                float value = chipValues[i];
                Button chip = Button("Chip_" + value, chips);
                GameObject glow = Create("Glow_" + (i + 1), chip.transform, i == 0);
                // Both listeners run in order on a click: first the stake changes, then the glow
                // moves to this chip.
                chip.onClick.AddListener(() => betManager.SetCurrentBet(value));
                chip.onClick.AddListener(() => betManager.SetBetGlow(glow));
                // Only the first chip's glow, the one created with true, is recorded as the
                // default remembered glow.
                if (i == 0)
                {
                    betManager.DefaultLastSelectedGlow = glow;
                }
            }

            // Board has 100 positions and feeds the arrows below. LeftTable has 120 positions
            // flagged left, and RightTable has 100 flagged right. No table gets both flags.
            ui.m_BetButtons = Positions("Board", root.transform, 100, false, false);
            ui.m_LeftTableBets = Positions("LeftTable", root.transform, 120, true, false);
            ui.m_RightTableBets = Positions("RightTable", root.transform, 100, false, true);

            Transform arrows = Create("Arrows", root.transform).transform;
            for (int row = 0; row < 10; row++)
            {
                Button arrowButton = Button("Arrow_" + row, arrows);
                ArrowBets arrow = arrowButton.gameObject.AddComponent<ArrowBets>();
                arrow.m_ArrowButton = arrowButton;
                arrow.m_HighLight = Create("Highlight", arrowButton.transform);
                arrow.m_RowBets = new BetAmount[10];
                // Row r takes board entries r*10 to r*10+9, so row 3 gets 30–39. Ten rows over a
                // 100-entry board give every position exactly one arrow. Array.Copy copies
                // references, so an arrow row and the board share the same BetAmount components.
                System.Array.Copy(ui.m_BetButtons, row * 10, arrow.m_RowBets, 0, 10);
            }

            // The third argument is the click handler. The method groups bind to this betManager
            // instance.
            Button betOk = Button("BetOk", root.transform, betManager.CheckPlayerPlacedBets);
            ui.m_BetOkGlow = Create("BetOkGlow", betOk.transform, false);
            Button("Cancel", root.transform, betManager.CancelSpecificBet);
            Button("Clear", root.transform, betManager.ClearAllBetAndReturnCoins);
            Button("Double", root.transform, betManager.DoubleBet);
            ui.m_RebetButton = Button("Rebet", root.transform, betManager.Rebet);
            ui.m_RebetButton.interactable = false;
            ui.m_BetWinGlow = Create("WinGlow", root.transform, false);
            playerData.m_Coins = Text("Coins", root.transform);
            ui.m_TotalBetText = Text("TotalBet", root.transform, "0");
            ui.m_RoulleteText = Text("Roulette", root.transform);

            ui.spineTripleFunController = managers.AddComponent<SpineTripleFunController>();
            ui.spineTripleFunController.m_CenterAnim = Create("CenterAnim", root.transform).AddComponent<SkeletonGraphic>();

            history.singleDigitParent = Create("SingleDigits", root.transform).transform;
            history.doubleDigitParent = Create("DoubleDigits", root.transform).transform;
            history.tripleDigitParent = Create("TripleDigits", root.transform).transform;

            GameObject claim = Create("Claim", root.transform);
            ui.claimInputManager = claim.AddComponent<ClaimInputManager>();
            ui.claimInputManager.claimInputField = Input("ClaimField", claim.transform);
            ui.claimInputManager.claimButton = Button("ClaimButton", claim.transform);

            // Popup returns the panel and writes its text component through out straight into the
            // UIManager field, so both are set in one call.
            ui.m_MessagePopUp = Popup("Message", root.transform, out ui.m_MessageText);
            ui.m_TicketDetailsPanel = Popup("TicketDetails", root.transform, out ui.m_TicketDetailsText);
            // Held in a local so the close lambda captures this panel object instead of reading
            // ui.m_TicketDetailsPanel at click time.
            GameObject detailsPanel = ui.m_TicketDetailsPanel;
            Button("CloseDetails", detailsPanel.transform, () => detailsPanel.SetActive(false));

            DatePicker[] pickers;
            // The four pickers come back in a fixed order, history from/to and then report
            // from/to. Swapping indices would cross the history and report ranges. api.gameId is
            // read here, before ApiHandler has woken.
            ui.infoPanel = InfoPanel<InfoPanel, GameHistoryData, ReportDetailsData>(root.transform, prefabs, api.gameId, out pickers);
            ui.m_FromHistoryDatePicker = pickers[0];
            ui.m_ToHistoryDatePicker = pickers[1];
            ui.m_FromReportDatePicker = pickers[2];
            ui.m_ToReportDatePicker = pickers[3];
            InfoPanel infoPanel = ui.infoPanel;
            Button("Info", root.transform, () => infoPanel.gameObject.SetActive(true));

            // Activation runs Awake and OnEnable on every component in one pass, now that all
            // references are in place.
            root.SetActive(true);
            return root;
        }

        /// <summary>
        /// A table of positions, each with its button, number text, total text and highlight.
        /// UIManager names and numbers them when the scene wakes.
        /// </summary>
        private static BetAmount[] Positions(string name, Transform parent, int count, bool isLeftTable, bool isRightTable)
        {
            // Every position object is named Bet. Only its array index tells positions apart, and
            // that index matches sibling order under the table.
            Transform table = Create(name, parent).transform;
            BetAmount[] positions = new BetAmount[count];
            for (int i = 0; i < count; i++)
            {
                Button button = Button("Bet", table);
                BetAmount position = button.gameObject.AddComponent<BetAmount>();
                position.BetButton = button;
                position.isLeftTable = isLeftTable;
                position.isRightTable = isRightTable;
                // The cast throws InvalidCastException if the text object carries a plain
                // Transform instead of a RectTransform.
                position.BetNumber = (RectTransform)Text("BetNumber", button.transform).transform;
                position.totalBetPlaced = Text("Total", button.transform);
                position.BetHighLight = Create("Highlight", button.transform);
                positions[i] = position;
            }
            return positions;
        }
    }
}
