/*
 * Shows a player's game history and an account report loaded over HTTP, and passes ticket actions
 * (cancel, claim, details, reprint, claim-all, print report) on to the server or to other
 * singletons. Awake reads the base URL from a Resources asset, wires every button and hides all
 * rows. OnEnable reads the user id from PlayerPrefs, resets the four date strings to today and
 * loads the history. Each fetch coroutine builds a query from the stored date range, the user id
 * and gameId, parses the JSON and uses PrepareRows to reuse or create row components. A no-data
 * object is shown instead when the request fails or the result is empty. The ticket actions need
 * GameHistoryData.currentlySelected to be set, and a cancel or claim-all then reloads the balance
 * and the history.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace HorseRace
{
    public class InfoPanel : MonoBehaviour
    {
        /// <summary>
        /// gameId goes into both fetch queries and into the claim-all JSON body, so one panel
        /// instance only ever queries a single game.
        /// </summary>
        [Header("API Configuration")]
        public string gameId = "wbzegyzA";

        /// <summary>
        /// Set in OnEnable from the "user_id" PlayerPrefs key; the cancel and claim-all paths read
        /// that key again instead of using this field.
        /// </summary>
        private string userId;
        ApiConfig apiConfig;
        /// <summary>
        /// Awake overwrites this when the ApiConfig asset loads; otherwise the inspector value
        /// stays. Every request URL is this value followed by an "/api/app/..." path.
        /// </summary>
        public string m_BaseUrl;

        [SerializeField] private Button m_GameHistory;
        [SerializeField] private GameObject GameHistory;
        [SerializeField] private GameObject gameHistoryItemPrefab;
        /// <summary>
        /// Holds the pre-placed history rows; PrepareRows searches it, including inactive children,
        /// before it instantiates any clone.
        /// </summary>
        [SerializeField] private Transform gameHistoryContentParent;

        public Button HistoryRefresh;

        [Header("History Panel")]
        [Tooltip("Max records requested from the server. Extra rows are instantiated from the " +
                 "prefab when the pre-placed rows run out.")]
        [SerializeField] private int historyLimit = 100;


        [Header("Result Details Panel")]
        [SerializeField] private Button m_ResultDetails;
        [SerializeField] private GameObject ResultDetails;
        [SerializeField] private GameObject reportDetailsItemPrefab;
        [SerializeField] private Transform reportDetailsContentParent;

        public Button ReportRefresh;
        public Button FetchWithSelectedDateHistory;
        public Button FetchWithSelectedDateReport;

        [Header("Cancel Ticket")]
        public Button CancelTicketButton;

        [Header("Calim Ticket")]
        public Button CalimTicketButton;

        [Header("Details")]
        public Button m_DetailsButton;

        [Header("Reprint Button")]
        public Button ReprintButton;

        [Header("Print Report Button")]
        public Button PrintReportButton;

        [Header("All Claim Button")]
        public Button AllClaimButton;

        /// <summary>
        /// The no-data objects are hidden as soon as any response arrives, then shown again only on
        /// failure, on success false, or on an empty list.
        /// </summary>
        public GameObject m_HistoryNoData;
        public GameObject m_ReportNoData;

        /// <summary>
        /// One message box serves every cancel outcome, and an Invoke hides it two seconds after
        /// each cancel request.
        /// </summary>
        [Header("Cancel Ticket Message Box UI")]
        public GameObject cancelTicketMessageBox;
        public TextMeshProUGUI cancelTicketText;

        /// <summary>
        /// Awake runs before OnEnable on the same object, so the base URL and the listeners are in
        /// place before OnEnable starts the first history fetch. Every serialized button and object
        /// used here must be assigned; a null throws and stops the rest of the wiring.
        /// </summary>
        void Awake()
        {
            apiConfig = Resources.Load<ApiConfig>("ApiConfig");
            if (apiConfig == null)
            {
                Debug.LogError("ApiConfig not found in Resources");
            }
            else
            {
                m_BaseUrl = apiConfig.baseUrl;
                Debug.Log("Base URL set to: " + m_BaseUrl);
            }


            m_HistoryNoData.SetActive(false);
            m_ReportNoData.SetActive(false);
            // Each tab button passes its own panel to ShowPanel, so switching tabs also starts a
            // fresh fetch for that tab.
            m_GameHistory.onClick.AddListener(() => ShowPanel(m_GameHistory, GameHistory));
            m_ResultDetails.onClick.AddListener(() => ShowPanel(m_ResultDetails, ResultDetails));
            FetchWithSelectedDateHistory.onClick.AddListener(OnNewDateSelectedHistory);
            FetchWithSelectedDateReport.onClick.AddListener(OnNewDateSelectedReport);
            HistoryRefresh.onClick.AddListener(OnGameHistoryRefreshButtonClicked);
            ReportRefresh.onClick.AddListener(OnGameReportRefreshButtonClicked);
            CancelTicketButton.onClick.AddListener(OnCancelTicketClicked);
            CalimTicketButton.onClick.AddListener(OnClaimTicketClicked);
            m_DetailsButton.onClick.AddListener(OnDetailsButtonClicked);
            ReprintButton.onClick.AddListener(OnReprintButtonClicked);
            PrintReportButton.onClick.AddListener(OnPrintReportClicked);
            AllClaimButton.onClick.AddListener(OnAllClaimButtonClicked);

            // Stop the rows from appearing populated before the first successful API response.
            PrepareRows<GameHistoryData>(gameHistoryContentParent, gameHistoryItemPrefab, 0);
            PrepareRows<ReportDetailsData>(reportDetailsContentParent, reportDetailsItemPrefab, 0);


        }

        /// <summary>
        /// Reuses the rows already placed under <paramref name="parent"/> and instantiates extra
        /// rows from the prefab only when more than the pre-placed ones are needed. Rows beyond
        /// <paramref name="count"/> are deactivated. A prefab without a <typeparamref name="T"/>
        /// component stops the instantiation.
        /// </summary>
        private List<T> PrepareRows<T>(Transform parent, GameObject prefab, int count) where T : Component
        {
            // Passing true includes inactive rows, so rows hidden by an earlier call are reused.
            // Clones made earlier are never destroyed, so they are found here again. The list is
            // in hierarchy order, which is why data item i lands in the i-th child row. Example:
            // with 3 pre-placed rows, count 5 adds 2 clones and activates all 5; a later count of
            // 2 activates rows 0 and 1 and hides the other 3.
            List<T> rows = new List<T>(parent.GetComponentsInChildren<T>(true));

            // Fallback: only when the prefab has fewer rows than needed.
            for (int i = rows.Count; i < count; i++)
            {
                GameObject clone = Instantiate(prefab, parent);
                T clonedRow = clone.GetComponent<T>();
                if (clonedRow == null)
                {
                    // A misconfigured prefab would otherwise fill the panel with empty boxes.
                    Debug.LogError("Prefab '" + prefab.name + "' has no " + typeof(T).Name + " component.");
                    // The break leaves the list shorter than count, so callers must bound their
                    // loops by the returned Count as well as by the data size.
                    Destroy(clone);
                    break;
                }
                rows.Add(clonedRow);
            }

            // Fewer results than rows — hide the leftovers.
            for (int i = 0; i < rows.Count; i++)
            {
                // With count 0 every row is hidden, which is how failures and empty results clear
                // the panel.
                rows[i].gameObject.SetActive(i < count);
            }

            return rows;
        }

        /// <summary>
        /// Runs each time the panel is shown. The date range goes back to today, so a range picked
        /// before the panel was closed is dropped, and the user id is read again so a change of
        /// login is picked up.
        /// </summary>
        void OnEnable()
        {
            userId = PlayerPrefs.GetString("user_id");

            Debug.LogError(".......User ID: " + userId);
            


            // Every date string in this class uses this format and is inserted directly into the
            // request query.
            historyStartDate = DateTime.Now.ToString("yyyy-MM-dd");
            historyEndDate = DateTime.Now.ToString("yyyy-MM-dd");
            reportStartDate = DateTime.Now.ToString("yyyy-MM-dd");
            reportEndDate = DateTime.Now.ToString("yyyy-MM-dd");

            cancelTicketMessageBox.SetActive(false);

            // Only the history loads here; the report loads when its tab is shown or when it is
            // refreshed or re-dated.
            GameHistoryRefresh();
        }

        /// <summary>
        /// Stores the range taken from the DateSelected singleton, so later tab switches and
        /// GameHistoryRefresh calls reuse it until OnEnable or the refresh button resets it to
        /// today.
        /// </summary>
        void OnNewDateSelectedHistory()
        {
            historyStartDate = DateSelected.Instance.GetHistoryFromDate().ToString("yyyy-MM-dd");
            historyEndDate = DateSelected.Instance.GetHistoryToDate().ToString("yyyy-MM-dd");
            Debug.Log("Selected Date Range: " + historyStartDate + " to " + historyEndDate);
            StartCoroutine(FetchGameHistory(historyStartDate, historyEndDate));
        }

        /// <summary>
        /// Same flow as the history handler, using the report getters and the report fields.
        /// </summary>
        void OnNewDateSelectedReport()
        {
            reportStartDate = DateSelected.Instance.GetReportFromDate().ToString("yyyy-MM-dd");
            reportEndDate = DateSelected.Instance.GetReportToDate().ToString("yyyy-MM-dd");
            Debug.Log("Selected Date Range: " + reportStartDate + " to " + reportEndDate);
            StartCoroutine(FetchReportDetails(reportStartDate, reportEndDate));
        }

        /// <summary>
        /// Public entry point that fetches the report with whatever report range is currently
        /// stored.
        /// </summary>
        public void GameReportRefresh()
        {
            StartCoroutine(FetchReportDetails(reportStartDate, reportEndDate));
        }

        /// <summary>
        /// Called from RefreshInfo through UIManager, and after a successful claim-all.
        /// </summary>
        public void GameHistoryRefresh()
        {
            StartCoroutine(FetchGameHistory(historyStartDate, historyEndDate));
        }

        /// <summary>
        /// Keeps exactly one of the two panels active and enables the Image on the matching tab
        /// button as its highlight. Both checks compare object references, so they only work with
        /// the serialized panels and buttons.
        /// </summary>
        private void ShowPanel(Button activeButton, GameObject activePanel)
        {
            GameHistory.SetActive(activePanel == GameHistory);
            ResultDetails.SetActive(activePanel == ResultDetails);

            m_GameHistory.GetComponent<Image>().enabled = activeButton == m_GameHistory;
            m_ResultDetails.GetComponent<Image>().enabled = activeButton == m_ResultDetails;

            if (activePanel == GameHistory)
            {
                StartCoroutine(FetchGameHistory(historyStartDate, historyEndDate));
            }
            else if (activePanel == ResultDetails)
            {
                StartCoroutine(FetchReportDetails(reportStartDate, reportEndDate));
            }
        }

        /// <summary>
        /// These inspector defaults are replaced with today's date in OnEnable before any fetch
        /// uses them.
        /// </summary>
        [Header("Date Range - History")]
        public string historyStartDate = "2025-06-25";
        public string historyEndDate = "2025-06-25";
        [Header("Date Range - Report")]
        public string reportStartDate = "2025-06-23";
        public string reportEndDate = "2025-06-25";
        /// <summary>
        /// Date values are passed in rather than read inside, but callers always pass the stored
        /// history range.
        /// </summary>
        private IEnumerator FetchGameHistory(string startDate, string endDate)
        {
            string url = $"{m_BaseUrl}/api/app/gamehistory?id={userId}&startDate={startDate}&endDate={endDate}&gameId={gameId}&limit={historyLimit}";
            Debug.LogError("Game History URL: " + url);

            // The using block disposes the request both after normal completion and after the
            // yield break in the failure branch.
            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                yield return request.SendWebRequest();
                // Reset first so that each branch below decides afresh whether the no-data object
                // shows.
                m_HistoryNoData.SetActive(false);
                if (request.result != UnityWebRequest.Result.Success)
                {
                    // Clear stale rows, otherwise a failed request would leave the previous data on screen.
                    m_HistoryNoData.SetActive(true);
                    PrepareRows<GameHistoryData>(gameHistoryContentParent, gameHistoryItemPrefab, 0);
                    Debug.LogError("Request failed: " + request.error);
                    yield break;
                }

                Debug.Log("GameHistory Response: " + request.downloadHandler.text);
                // The raw body becomes the value of a data field, so it maps onto
                // GameHistoryResponseWrapper. Reading .data back yields the GameHistoryResponse
                // with its own success, message and data list.
                var wrapped = "{\"data\":" + request.downloadHandler.text + "}";
                var response = JsonUtility.FromJson<GameHistoryResponseWrapper>(wrapped).data;

                // All three conditions are needed before rows are filled; a successful HTTP call
                // with success false or an empty list still shows the no-data state. Example: 7
                // items with 3 pre-placed rows gives 4 clones, and all 7 rows get SetData.
                if (response.success && response.data != null && response.data.Count > 0)
                {
                    m_HistoryNoData.SetActive(false);
                    List<GameHistoryData> holders = PrepareRows<GameHistoryData>(gameHistoryContentParent, gameHistoryItemPrefab, response.data.Count);
                    // The holders.Count bound covers the case where PrepareRows stopped early on a
                    // prefab that lacks GameHistoryData.
                    for (int i = 0; i < response.data.Count && i < holders.Count; i++)
                    {
                        holders[i].SetData(response.data[i]);
                    }
                }
                else
                {
                    m_HistoryNoData.SetActive(true);
                    PrepareRows<GameHistoryData>(gameHistoryContentParent, gameHistoryItemPrefab, 0);
                }
            }
        }

        /// <summary>
        /// Used only to parse the history body after it has been wrapped as {"data": body}.
        /// </summary>
        [Serializable]
        public class GameHistoryResponseWrapper
        {
            public GameHistoryResponse data;
        }

        /// <summary>
        /// JsonUtility matches these public fields to JSON keys by exact name; keys missing from
        /// the response leave their defaults of 0 or null.
        /// </summary>
        [Serializable]
        public class GameHistoryItem
        {
            public string ticketId;
            public string gameId;
            public int played;
            public int won;
            public int end;
            public int status;
            public string statusName;
            public string result;
            public string drawtime;
            public string tickettime;
        }

        [Serializable]
        public class GameHistoryResponse
        {
            public bool success;
            public string message;
            public List<GameHistoryItem> data; //  named "data" to match backend
        }




        /// <summary>
        /// Unlike the history fetch, this one parses the body directly, sends no limit, and always
        /// shows at most one row.
        /// </summary>
        private IEnumerator FetchReportDetails(string startDate, string endDate)
        {
            string url = $"{m_BaseUrl}/api/app/accounts?id={userId}&startDate={startDate}&endDate={endDate}&gameId={gameId}";
            Debug.LogError("Report URL: " + url);

            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                yield return request.SendWebRequest();
                m_ReportNoData.SetActive(false);
                if (request.result != UnityWebRequest.Result.Success)
                {
                    // Clear stale rows, otherwise a failed request would leave the previous data on screen.
                    m_ReportNoData.SetActive(true);
                    PrepareRows<ReportDetailsData>(reportDetailsContentParent, reportDetailsItemPrefab, 0);
                    Debug.LogError("Report Details Request Failed: " + request.error);
                    yield break;
                }

                Debug.Log("Report Details Response: " + request.downloadHandler.text);
                // JsonUtility throws on malformed JSON. Nothing here catches that, so the
                // coroutine ends and the rows keep their previous state.
                var response = JsonUtility.FromJson<ReportDetailsResponse>(request.downloadHandler.text);

                if (response.success && response.data != null)
                {
                    m_ReportNoData.SetActive(false);
                    // The report summary is a single row in the prefab.
                    List<ReportDetailsData> holders = PrepareRows<ReportDetailsData>(reportDetailsContentParent, reportDetailsItemPrefab, 1);
                    // The guard is needed because PrepareRows returns an empty list when the
                    // content parent has no ReportDetailsData row and the prefab has none to
                    // clone.
                    if (holders.Count > 0)
                    {
                        holders[0].SetData(response.data);
                    }
                }
                else
                {
                    m_ReportNoData.SetActive(true);
                    PrepareRows<ReportDetailsData>(reportDetailsContentParent, reportDetailsItemPrefab, 0);
                    Debug.LogWarning("Failed to load report details: " + response.message);
                }
            }
        }

        [Serializable]
        public class ReportDetailsResponseWrapper
        {
            public ReportDetailsResponse data;
        }

        [Serializable]
        public class ReportDetailsResponse
        {
            public bool success;
            public string message;
            public ReportDetailsDataModel data;
        }

        [Serializable]
        public class ReportDetailsDataModel
        {
            public string userId;
            public string name;
            public int playpoints;
            public int winpoints;
            public int claim;
            public int unclaim;
            public int net;
            public int commission;
            public int ntp;
            public int totalTickets;
        }


        [Serializable]
        public class CancelTicketResponse
        {
            public bool success;
            public string message;
        }
        /// <summary>
        /// Needs a selected history row. The user id is taken from PlayerPrefs at click time rather
        /// than from the field cached in OnEnable.
        /// </summary>
        public void OnCancelTicketClicked()
        {
            print("Cancel Ticket Button Clicked");

            // Check if any ticket is selected
            if (GameHistoryData.currentlySelected == null)
            {
                Debug.LogWarning("No ticket selected to cancel.");
                return;
            }

            // Get the selected ticket ID
            string selectedTicketId = GameHistoryData.currentlySelected.GetTicketId();

            if (!PlayerPrefs.HasKey("user_id"))
            {
                Debug.LogWarning("User ID not found in PlayerPrefs.");
                return;
            }
            string userId = PlayerPrefs.GetString("user_id");

            StartCoroutine(CancelTicketAPI(selectedTicketId, userId));
        }

        /// <summary>
        /// Sends the ticket and user id as form fields, not JSON. Every outcome writes to the same
        /// message box, and the panel data is refreshed once the request has finished, whatever the
        /// result.
        /// </summary>
        private IEnumerator CancelTicketAPI(string ticketId, string userId)
        {
            string url = m_BaseUrl + "/api/app/cancelticket";

            WWWForm form = new WWWForm();
            form.AddField("ticketid", ticketId);
            form.AddField("id", userId);

            Debug.Log("Sending CancelTicket request for Ticket ID: " + ticketId + ", User ID: " + userId);

            using (UnityWebRequest www = UnityWebRequest.Post(url, form))
            {
                yield return www.SendWebRequest();

                if (www.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogError("Cancel Ticket Request Failed: " + www.error);

                    // Show error in UI
                    cancelTicketMessageBox.SetActive(true);
                    cancelTicketText.text = "Failed to cancel ticket. Please try again.";
                }
                else
                {
                    Debug.Log("Cancel Ticket Response: " + www.downloadHandler.text);

                    // Parse response
                    try
                    {
                        // The try block covers malformed JSON, which JsonUtility reports by
                        // throwing.
                        CancelTicketResponse response = JsonUtility.FromJson<CancelTicketResponse>(www.downloadHandler.text);

                        if (response.success)
                        {
                            // Ticket cancelled successfully
                            cancelTicketMessageBox.SetActive(true);
                            cancelTicketText.text = "Ticket cancelled successfully";
                        }
                        else
                        {
                            // API returned error (already claimed, etc.)
                            cancelTicketMessageBox.SetActive(true);
                            // On a non-success reply the server's own message is shown to the user
                            // as is.
                            cancelTicketText.text = response.message;
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("Failed to parse cancel ticket response: " + ex.Message);
                        cancelTicketMessageBox.SetActive(true);
                        cancelTicketText.text = "Failed to process response";
                    }
                }
                // nameof keeps the scheduled call in step with the method name if it is renamed.
                // This runs after all three branches, so the box always closes about two seconds
                // later.
                Invoke(nameof(DisableCancelMessageBox), 2f);
            }
            // Called after the using block, so the request is already disposed when the balance
            // and history reload starts.
            RefreshInfo();
        }

        public void DisableCancelMessageBox()
        {
            cancelTicketMessageBox.SetActive(false);
        }

        /// <summary>
        /// Goes through UIManager.Instance.infoPanel rather than this object, so it reloads
        /// whichever InfoPanel UIManager holds. It also updates the player balance first.
        /// </summary>
        public void RefreshInfo()
        {
            PlayerData.Instance.SetPlayerBalance();
            UIManager.Instance.infoPanel.GameHistoryRefresh();
        }

        /// <summary>
        /// The pickers and the stored range are both reset to today, so the fetch in RefreshInfo
        /// matches what the pickers show; the balance is updated as well.
        /// </summary>
        public void OnGameHistoryRefreshButtonClicked()
        {
            Debug.Log("Game History Refresh Button Clicked");
            UIManager.Instance.m_FromHistoryDatePicker.ResetDatesToCurret();
            UIManager.Instance.m_ToHistoryDatePicker.ResetDatesToCurret();
            historyStartDate = DateTime.Now.ToString("yyyy-MM-dd");
            historyEndDate = DateTime.Now.ToString("yyyy-MM-dd");
            RefreshInfo();
        }
        /// <summary>
        /// Resets only the report pickers and range, and unlike the history refresh it does not
        /// touch the balance.
        /// </summary>
        public void OnGameReportRefreshButtonClicked()
        {
            Debug.Log("Game Report Refresh Button Clicked");
            UIManager.Instance.m_FromReportDatePicker.ResetDatesToCurret();
            UIManager.Instance.m_ToReportDatePicker.ResetDatesToCurret();
            reportStartDate = DateTime.Now.ToString("yyyy-MM-dd");
            reportEndDate = DateTime.Now.ToString("yyyy-MM-dd");
            GameReportRefresh();
        }

        /// <summary>
        /// Shares the selection and user-id checks with the cancel handler, but the claim itself is
        /// handled by ApiHandler.
        /// </summary>
        public void OnClaimTicketClicked()
        {
            print("Cancel Ticket Button Clicked");

            // Check if any ticket is selected
            if (GameHistoryData.currentlySelected == null)
            {
                Debug.LogWarning("No ticket selected to cancel.");
                return;
            }

            // Get the selected ticket ID
            string selectedTicketId = GameHistoryData.currentlySelected.GetTicketId();

            if (!PlayerPrefs.HasKey("user_id"))
            {
                Debug.LogWarning("User ID not found in PlayerPrefs.");
                return;
            }

            // The selected ticket id only fills the claim field when it is empty, so text the user
            // already typed is kept. ApiHandler still receives the selected id.
            if (String.IsNullOrEmpty(UIManager.Instance.claimInputManager.claimInputField.text))
            {
                UIManager.Instance.claimInputManager.claimInputField.text = selectedTicketId;
            }

            ApiHandler.Instance.OnClaimButtonClicked(selectedTicketId);
        }

        /// <summary>
        /// Needs a selected row and a stored user id; the ticket details request is left to
        /// ApiHandler.
        /// </summary>
        public void OnDetailsButtonClicked()
        {
            print("Details Button Clicked");

            // Check if any ticket is selected
            if (GameHistoryData.currentlySelected == null)
            {
                Debug.LogWarning("No ticket selected to cancel.");
                return;
            }

            // Get the selected ticket ID
            string selectedTicketId = GameHistoryData.currentlySelected.GetTicketId();

            if (!PlayerPrefs.HasKey("user_id"))
            {
                Debug.LogWarning("User ID not found in PlayerPrefs.");
                return;
            }

            ApiHandler.Instance.FetchTicketDetails(selectedTicketId);
        }

        /// <summary>
        /// Same guards as the details handler, after which ApiHandler handles the reprint.
        /// </summary>
        public void OnReprintButtonClicked()
        {
            // Check if any ticket is selected
            if (GameHistoryData.currentlySelected == null)
            {
                Debug.LogWarning("No ticket selected to cancel.");
                return;
            }

            // Get the selected ticket ID
            string selectedTicketId = GameHistoryData.currentlySelected.GetTicketId();

            if (!PlayerPrefs.HasKey("user_id"))
            {
                Debug.LogWarning("User ID not found in PlayerPrefs.");
                return;
            }
            ApiHandler.Instance.OnReprintButtonClicked(selectedTicketId);
        }

        public void OnPrintReportClicked()
        {
            print("Print Report Button Clicked");

            // GetComponentInChildren skips inactive objects by default. After a failed or empty
            // report fetch the row is hidden, this returns null, and nothing is printed.
            ReportDetailsData data = reportDetailsContentParent.GetComponentInChildren<ReportDetailsData>();

            if (data == null)
            {
                Debug.LogWarning("No report data available to print.");
                return;
            }

            // Build print data object
            ReportSummaryData reportData = new ReportSummaryData
            {
                retailerName = data.nameText.text,
                fromDate = reportStartDate,
                toDate = reportEndDate,
                salePoint = data.playPointsText.text,
                winPoint = data.winPointsText.text,
                claimPoint = data.claimText.text,
                commiPoint = data.commissionText.text,
                ntpPoint = data.ntpText.text
            };

            // Print to BarcodeGenerator
            BarcodeGenerator_HorseRace printer = UIManager.Instance.barcodeGenerator;
            // The printer comes from UIManager, so an unassigned barcodeGenerator only logs an
            // error.
            if (printer != null)
            {
                printer.PrintReportSummary(reportData);
            }
            else
            {
                Debug.LogError("BarcodeGenerator_HorseRace not found!");
            }
        }


        [Serializable]
        public class ReportSummaryData
        {
            public string retailerName;
            public string fromDate;
            public string toDate;
            public string salePoint;
            public string winPoint;
            public string claimPoint;
            public string commiPoint;
            public string ntpPoint;
        }

        #region All-Claim

        [Serializable]
        public class AllClaimRequest
        {
            public string userId;
            public string gameId;

            public AllClaimRequest(string userId, string gameId)
            {
                this.userId = userId;
                this.gameId = gameId;
            }
        }

        [Serializable]
        public class AllClaimResponse
        {
            public bool success;
            public string message;
            public int totalWinAmount;
            public ClaimDetail[] claimDetails;
        }

        [Serializable]
        public class ClaimDetail
        {
            public string ticketid;
            public string luckynumber;
            public int wonpoints;
            public string drawtime;
        }

        public void OnAllClaimButtonClicked()
        {
            StartCoroutine(AllClaimCoroutine());
        }

        /// <summary>
        /// Reads the user id from PlayerPrefs at call time and posts it as a raw JSON body, unlike
        /// the form body the cancel request uses.
        /// </summary>
        private IEnumerator AllClaimCoroutine()
        {
            string userId = PlayerPrefs.GetString("user_id");
            string url = m_BaseUrl + "/api/app/allclaimbet";
            string requestData = JsonUtility.ToJson(new AllClaimRequest(userId, gameId));

            // A UnityWebRequest built with this constructor gets no handlers by default. The
            // upload handler carries the JSON bytes, and the download handler is what makes
            // downloadHandler.text readable below.
            using (UnityWebRequest www = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST))
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(requestData);
                www.uploadHandler = new UploadHandlerRaw(bodyRaw);
                www.downloadHandler = new DownloadHandlerBuffer();
                www.SetRequestHeader("Content-Type", "application/json");

                yield return www.SendWebRequest();

                if (www.result == UnityWebRequest.Result.Success)
                {
                    Debug.Log("All Claim Response: " + www.downloadHandler.text);
                    AllClaimResponse response = JsonUtility.FromJson<AllClaimResponse>(www.downloadHandler.text);

                    if (response.success)
                    {
                        Debug.Log("🎉 " + response.message);
                        Debug.Log($"Total Win Amount: {response.totalWinAmount}");

                        foreach (var detail in response.claimDetails)
                        {
                            Debug.Log($"Ticket: {detail.ticketid}, Win: {detail.wonpoints}, Draw: {detail.drawtime}");
                        }

                        // Refresh history UI
                        GameHistoryRefresh();
                    }
                    else
                    {
                        Debug.LogWarning("⚠️ " + response.message);
                    }
                }
                else
                {
                    Debug.LogError("❌ API Error: " + www.error);
                }

                // The balance is refreshed after every outcome, including HTTP failure and a
                // success false reply.
                PlayerData.Instance.SetPlayerBalance();
            }
               
        }

        #endregion

    }
}
