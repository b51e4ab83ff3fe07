/*
 * Uses the same request plumbing as the AlleLio handler, and also runs the race rounds. Start
 * loads the balance, history and next draw time, then GetTimer starts RoundCoroutine.
 * RoundCoroutine polls the draw time, counts down, locks betting, polls the result until it
 * belongs to that draw, stores winAmount and plays the race. Previous stakes are rebuilt through
 * BetManager, and the take-win button claims every win at once. After each POST the balance
 * reloads through FetchDrawBalance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace HorseRace
{
    /// <summary>
    /// Singleton for every call to the betting server: balance, tickets, claims and results.
    /// </summary>
    public class ApiHandler : MonoBehaviour
    {
        public static ApiHandler Instance { get; private set; }

        [Header("Printer")]
        public bool isPrinterEnabled;

        [Header("API Configuration")]
        public string gameId = "horserace";
        public string m_BaseUrl;
        public int lastResultsLimit = 10;

        private string userId;
        /// <summary>
        /// Set from each finished draw's result and read through GetWinAmountValue. It keeps the
        /// last draw's value until the next result arrives.
        /// </summary>
        private float winAmount;
        /// <summary>
        /// Handle of the running round, kept so that GetTimer can stop it before starting another.
        /// </summary>
        private Coroutine timerCoroutine;

        #region API Structures
        /// <summary>
        /// One position of a ticket, as BetManager.CheckPlayerPlacedBets fills it.
        /// </summary>
        [Serializable]
        public class SimpleDraw
        {
            public string drawno;
            public int drawqty;
            /// <summary>
            /// Printed after " x " on each slip line, for example "7 x 12.5".
            /// </summary>
            public float drawtotal;
            public string label;
        }

        [Serializable]
        public class CreateBetRequest
        {
            public string userId;
            public string gameId;
            public string totalAmount;
            public List<SimpleDraw> draws;
        }

        [Serializable]
        public class CreateBetResponse
        {
            public bool success;
            public string message;
            public string ticketId;
            public string drawtime;
            public string tickettime;
        }

        [Serializable]
        public class BalanceResponse
        {
            public bool success;
            public string message;
            public float balance;
        }

        [Serializable]
        public class ClaimRequest
        {
            public string userId;
            public string ticketId;
        }

        [Serializable]
        public class ClaimResponse
        {
            public bool success;
            public string message;
            public float winAmount;
        }

        [Serializable]
        public class TicketDraw
        {
            public string drawno;
            public float amount;
        }

        [Serializable]
        public class TicketDetails
        {
            public string ticketId;
            public string drawtime;
            public string tickettime;
            public int played;
            public int won;
            public string statusName;
            public string result;
            public List<TicketDraw> draws;
        }

        [Serializable]
        public class TicketDetailsResponse
        {
            public bool success;
            public string message;
            public TicketDetails data;
        }

        [Serializable]
        public class LastResult
        {
            public string result;
            /// <summary>
            /// FetchLastDrawResults maps booster values above 1 to boosterSprites[booster - 2].
            /// </summary>
            public int booster;
            public string drawtime;
            /// <summary>
            /// Joined with timeClose as "open - close" on the last-result card.
            /// </summary>
            public string timeOpen;
            public string timeClose;
        }

        [Serializable]
        public class DrawTimeResponse
        {
            public bool success;
            public string drawtime;
            /// <summary>
            /// Seconds left until the draw; RoundCoroutine adds them to Time.time to fix the end of
            /// the countdown.
            /// </summary>
            public int remaining;
        }

        [Serializable]
        public class DrawResultResponse
        {
            public bool success;
            public string result;
            public int booster;
            /// <summary>
            /// RoundCoroutine compares this with the draw time of the countdown, so a reply still
            /// carrying the previous draw is polled again.
            /// </summary>
            public string drawtime;
            public float winAmount;
        }

        [Serializable]
        public class LastResultsResponse
        {
            public bool success;
            public List<LastResult> data;
        }

        [Serializable]
        public class PreviousBetData
        {
            public string drawno;
            public int sumDrawQty;
        }

        [Serializable]
        public class PreviousBetsResponse
        {
            public bool success;
            public List<PreviousBetData> data;
        }
        #endregion

        private void Awake()
        {
            Instance = this;
            ApiConfig apiConfig = Resources.Load<ApiConfig>("ApiConfig");
            if (apiConfig != null)
            {
                m_BaseUrl = apiConfig.baseUrl;
            }
            userId = PlayerPrefs.GetString("user_id");
        }

        private void Start()
        {
            // No argument is given, so the first balance shows without animation.
            PlayerData.Instance.SetPlayerBalance();
            FetchLastDrawResults();
            FetchNextDrawTime();
            // Starts the first round. Later rounds start again through GetTimer.
            GetTimer();
            // With a printer the board starts empty. Without one, the stakes already sent for the
            // next draw are shown again.
            if (!isPrinterEnabled)
            {
                StartCoroutine(Get<PreviousBetsResponse>($"/api/app/previousbets?id={userId}&gameId={gameId}", OnPreviousBets));
            }
        }

        private void OnPreviousBets(PreviousBetsResponse response)
        {
            if (!response.success || response.data == null)
            {
                return;
            }
            // The whole list is handed over, so BetManager rebuilds all earlier stakes in one
            // call.
            BetManager.Instance.RebuildPreviousBets(response.data);
        }

        public void GetUserBalance(Action<float> onBalance)
        {
            StartCoroutine(Get<BalanceResponse>($"/api/app/balance?id={userId}", response =>
            {
                if (response.success)
                {
                    onBalance(response.balance);
                }
            }));
        }

        public void CreateBet(string totalAmount, List<SimpleDraw> draws)
        {
            CreateBetRequest request = new CreateBetRequest { userId = userId, gameId = gameId, totalAmount = totalAmount, draws = draws };
            StartCoroutine(Post<CreateBetResponse>("/api/app/createbet", request, response =>
            {
                if (response.success)
                {
                    UIManager.Instance.ShowMessage($"Ticket {response.ticketId} placed");
                    UIManager.Instance.m_RebetButton.interactable = true;
                    if (isPrinterEnabled)
                    {
                        List<string> lines = new List<string>();
                        foreach (SimpleDraw draw in draws)
                        {
                            lines.Add(draw.drawno + " x " + draw.drawtotal);
                        }
                        UIManager.Instance.barcodeGenerator.PrintTicket(response.ticketId, response.drawtime, response.tickettime, totalAmount, lines);
                    }
                }
                else
                {
                    UIManager.Instance.ShowMessage(response.message);
                }
            }));
        }

        public void OnClaimButtonClicked(string ticketId)
        {
            ClaimRequest request = new ClaimRequest { userId = userId, ticketId = ticketId };
            StartCoroutine(Post<ClaimResponse>("/api/app/claimbet", request, response =>
            {
                UIManager.Instance.ShowMessage(response.message);
            }));
        }

        /// <summary>
        /// The take-win popup's button: claims the whole win that it shows (the sum over all the
        /// player's tickets of the draw), so every won ticket of the game. The stakes leave the
        /// board without a refund, as the coins were spent when they were placed.
        /// </summary>
        public void OnTakeWinButtonClicked()
        {
            // AllClaimRequest is built from the user id and game id only, so the server chooses
            // which tickets are claimed.
            InfoPanel.AllClaimRequest request = new InfoPanel.AllClaimRequest(userId, gameId);
            StartCoroutine(Post<InfoPanel.AllClaimResponse>("/api/app/allclaimbet", request, response =>
            {
                UIManager.Instance.ShowMessage(response.message);
            }));
            // These two steps run as soon as the request starts, before the server answers, so the
            // board clears and the popup closes whatever the claim returns.
            BetManager.Instance.ClearPlayerBetsAndNoReturnCoins();
            UIManager.Instance.m_TakeWinPopUp.SetActive(false);
        }

        public float GetWinAmountValue()
        {
            return winAmount;
        }

        public void FetchDrawBalance()
        {
            // Passes animate as true, unlike Start, so the change after a POST is animated.
            PlayerData.Instance.SetPlayerBalance(true);
        }

        public void FetchNextDrawTime()
        {
            StartCoroutine(Get<DrawTimeResponse>($"/api/app/drawtime?gameId={gameId}", response =>
            {
                // The reply is used without checking success. A transfer failure leaves the text
                // as it was, because the callback does not run.
                UIManager.Instance.m_NextDrawText.text = response.drawtime;
            }));
        }

        /// <summary>
        /// Counts down to the next draw. A new countdown replaces a running one and opens betting.
        /// </summary>
        public void GetTimer()
        {
            // Stopping the old round first keeps a single countdown writing to the timer text.
            if (timerCoroutine != null)
            {
                StopCoroutine(timerCoroutine);
            }
            UIManager.Instance.SetButtonInteractable(true);
            timerCoroutine = StartCoroutine(RoundCoroutine());
        }

        /// <summary>
        /// At zero betting locks, and the draw's result is fetched until the server has run that
        /// draw. The race then plays, and its end starts the next round.
        /// </summary>
        private IEnumerator RoundCoroutine()
        {
            DrawTimeResponse drawTime = null;
            while (drawTime == null || !drawTime.success)
            {
                // The callback is the only thing that sets drawTime. A failed transfer leaves it
                // null, and the loop then waits a second before asking again.
                yield return Get<DrawTimeResponse>($"/api/app/drawtime?gameId={gameId}", response => drawTime = response);
                if (drawTime == null)
                {
                    yield return new WaitForSeconds(1f);
                }
            }

            // With remaining 75 the countdown ends 75 s from now, and the first frame shows
            // "01:15".
            float endTime = Time.time + drawTime.remaining;
            while (Time.time < endTime)
            {
                // Rounds up, so 74.2 s left shows 75 → "01:15", and the last second shows "00:01"
                // rather than "00:00".
                int seconds = Mathf.CeilToInt(endTime - Time.time);
                UIManager.Instance.m_TimerText.text = $"{seconds / 60:D2}:{seconds % 60:D2}";
                // Waits one frame, so the text updates every frame until the end time passes.
                yield return null;
            }
            UIManager.Instance.m_TimerText.text = "00:00";
            // Betting is locked from here until the next GetTimer opens it.
            UIManager.Instance.SetButtonInteractable(false);

            DrawResultResponse drawResult = null;
            while (drawResult == null || !drawResult.success || drawResult.drawtime != drawTime.drawtime)
            {
                // The first request goes out at once. Only later attempts wait a second between
                // requests.
                if (drawResult != null)
                {
                    yield return new WaitForSeconds(1f);
                }
                yield return Get<DrawResultResponse>($"/api/app/drawresult?gameId={gameId}&id={userId}", response => drawResult = response);
                // A failed transfer leaves drawResult null, and replacing it with an empty
                // response (success false) keeps the loop polling instead of reading a null.
                drawResult = drawResult ?? new DrawResultResponse();
            }

            winAmount = drawResult.winAmount;
            UIManager.Instance.m_HorseAnimGameObject.SetActive(true);
            HorseRaceSpineAnimController controller = UIManager.Instance.m_HorseAnimGameObject.GetComponent<HorseRaceSpineAnimController>();
            // The result string is the name of the animation to play.
            controller.targetAnimation = drawResult.result;
            controller.PlayTargetAnimation();
        }

        public void FetchTicketDetails(string ticketId)
        {
            FetchDetails(ticketId, details =>
            {
                StringBuilder text = new StringBuilder();
                text.AppendLine($"Ticket {details.ticketId} ({details.statusName})");
                text.AppendLine($"Draw {details.drawtime}, placed {details.tickettime}, result {details.result}");
                foreach (TicketDraw draw in details.draws)
                {
                    text.AppendLine($"{draw.drawno}: {draw.amount}");
                }
                text.Append($"Played {details.played}, won {details.won}");
                UIManager.Instance.ShowTicketDetails(text.ToString());
            });
        }

        public void OnReprintButtonClicked(string ticketId)
        {
            FetchDetails(ticketId, details =>
            {
                List<string> lines = new List<string>();
                foreach (TicketDraw draw in details.draws)
                {
                    lines.Add(draw.drawno + " x " + draw.amount);
                }
                UIManager.Instance.barcodeGenerator.PrintTicket(details.ticketId, details.drawtime, details.tickettime, details.played.ToString(), lines);
            });
        }

        private void FetchDetails(string ticketId, Action<TicketDetails> onDetails)
        {
            StartCoroutine(Get<TicketDetailsResponse>($"/api/app/ticketdetails?ticketid={ticketId}&id={userId}", response =>
            {
                if (response.success && response.data != null)
                {
                    onDetails(response.data);
                }
                else
                {
                    UIManager.Instance.ShowMessage(response.message);
                }
            }));
        }

        /// <summary>
        /// The history lists the last races, and the newest is also on the last-result card.
        /// </summary>
        public void FetchLastDrawResults()
        {
            StartCoroutine(Get<LastResultsResponse>($"/api/app/lastresults?gameId={gameId}&limit={lastResultsLimit}", response =>
            {
                if (!response.success || response.data == null)
                {
                    return;
                }
                GameHistoryHandler.Instance.ClearAllData();
                foreach (LastResult result in response.data)
                {
                    // The result is passed both as text and as a number parsed with int.Parse.
                    GameHistoryHandler.Instance.AddHistoryItem(result.result, result.timeOpen, result.timeClose, int.Parse(result.result), result.booster);
                }
                if (response.data.Count > 0)
                {
                    LastResult newest = response.data[0];
                    List<Sprite> boosterSprites = GameHistoryHandler.Instance.boosterSprites;
                    // With two booster sprites, booster 3 gives boosterSprites[1], while booster 1
                    // or 4 gives null, so the card shows no booster sprite.
                    Sprite boosterSprite = newest.booster > 1 && newest.booster - 2 < boosterSprites.Count ? boosterSprites[newest.booster - 2] : null;
                    UIManager.Instance.m_LastResultCard.SetSpecialCard(newest.result, newest.timeOpen + " - " + newest.timeClose, newest.booster, boosterSprite);
                }
            }));
        }

        #region Requests
        private IEnumerator Get<T>(string path, Action<T> onResponse)
        {
            // The using block disposes the request after the nested Send and its callback have
            // finished.
            using (UnityWebRequest request = UnityWebRequest.Get(m_BaseUrl + path))
            {
                yield return Send(request, onResponse);
            }
        }

        /// <summary>
        /// The balance is refreshed after every answer to a POST through FetchDrawBalance, so that
        /// a claimed win counts up (the server credits a win only when it is claimed).
        /// </summary>
        private IEnumerator Post<T>(string path, object body, Action<T> onResponse)
        {
            using (UnityWebRequest request = new UnityWebRequest(m_BaseUrl + path, UnityWebRequest.kHttpVerbPOST))
            {
                request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonUtility.ToJson(body)));
                request.downloadHandler = new DownloadHandlerBuffer();
                request.SetRequestHeader("Content-Type", "application/json");
                yield return Send(request, onResponse);
            }
            // Runs after Send returns, whether the request succeeded or failed.
            FetchDrawBalance();
        }

        private IEnumerator Send<T>(UnityWebRequest request, Action<T> onResponse)
        {
            yield return request.SendWebRequest();
            // Connection errors and HTTP error codes both end here, and the callback is never run
            // for them.
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debug.LogError("Request failed: " + request.error);
                UIManager.Instance.ShowMessage("Server not reachable");
                yield break;
            }
            // Fields missing from the JSON stay at their defaults, so a reply without success
            // counts as unsuccessful.
            onResponse(JsonUtility.FromJson<T>(request.downloadHandler.text));
        }
        #endregion
    }
}
