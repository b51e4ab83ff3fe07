/*
 * Runs the history and account report panel. On Awake it reads the server base URL from a
 * Resources asset, wires every button and hides all rows. On each enable it loads the stored user
 * ID, resets all four dates to today and fetches ticket history. Each fetch is a coroutine that
 * sends a GET with the user ID, date range and gameId, then fills reusable rows through
 * PrepareRows or shows a no-data marker. Ticket actions read GameHistoryData.currentlySelected;
 * cancel and all-claim post here, while claim, details and reprint go through ApiHandler. Unity
 * runs Awake before OnEnable, so m_BaseUrl is set before the first request.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using TMPro;
using System.Text;
using System;

namespace AlleLio
{
    public class InfoPanel : MonoBehaviour
    {
        /// <summary>
        /// Read from PlayerPrefs in OnEnable and used in both fetch URLs. The cancel and all-claim
        /// paths read PlayerPrefs again themselves.
        /// </summary>
        private string userId;
        private ApiConfig apiConfig;

        /// <summary>
        /// Overwritten in Awake when the config asset loads. If the asset is missing, the inspector
        /// value stays and an error is logged.
        /// </summary>
        public string m_BaseUrl;
        

        [Header("API Configuration")]
        public string gameId = "wbzegyzA";

        [Header("History Panel")]
        [Tooltip("Max records requested from the server. Extra rows are instantiated from the prefab when the pre-placed rows run out.")]
        [SerializeField] private int historyLimit = 100;
        [SerializeField] private Button m_GameHistory;
        [SerializeField] private GameObject GameHistory;
        [SerializeField] private GameObject gameHistoryItemPrefab;
        [SerializeField] private Transform gameHistoryContentParent;
        public Button HistoryRefresh;

        [Header("Date Range - History")]
        public string historyStartDate = "2025-06-25";
        public string historyEndDate = "2025-06-25";

        [Header("Result Details Panel")]
        [SerializeField] private Button m_ResultDetails;
        [SerializeField] private GameObject ResultDetails;
        [SerializeField] private GameObject reportDetailsItemPrefab;
        [SerializeField] private Transform reportDetailsContentParent;
        public Button ReportRefresh;

        [Header("Date Range - Report")]
        public string reportStartDate = "2025-06-23";
        public string reportEndDate = "2025-06-25";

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

        public GameObject m_HistoryNoData;
        public GameObject m_ReportNoData;

        [Header("Cancel Ticket Message Box UI")]
        public GameObject cancelTicketMessageBox;
        public TextMeshProUGUI cancelTicketText;

        private void Awake()
        {
            // Load API Configuration from ScriptableObject
            apiConfig = Resources.Load<ApiConfig>("ApiConfig");
            if (apiConfig == null)
            {
                Debug.LogError("ApiConfig not found in Resources");
            }
            else
            {
                m_BaseUrl = apiConfig.baseUrl;
                Debug.Log($"Base URL set to: {m_BaseUrl}");
            }

            // The no-data markers stay hidden until a request has failed or found nothing.
            m_HistoryNoData.SetActive(false);
            m_ReportNoData.SetActive(false);

            // Wire tab buttons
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
            AllClaimButton.onClick.AddListener(OnAllClaimButtonClicked);
            PrintReportButton.onClick.AddListener(OnPrintReportClicked);

            // Hide any pre-placed rows until data arrives.
            PrepareRows<GameHistoryData>(gameHistoryContentParent, gameHistoryItemPrefab, 0);
            PrepareRows<ReportDetailsData>(reportDetailsContentParent, reportDetailsItemPrefab, 0);
        }

        /// <summary>
        /// Make sure the parent has exactly `count` active rows of this type.
        /// Instantiates from prefab when there are not enough existing rows; deactivates extras.
        /// </summary>
        private List<T> PrepareRows<T>(Transform parent, GameObject prefab, int count) where T : Component
        {
            // Collect existing rows in hierarchy order (includes any inactive pre-placed ones).
            List<T> rows = new List<T>(parent.GetComponentsInChildren<T>(includeInactive: true));

            // Instantiate more if we need them.
            while (rows.Count < count)
            {
                // Example: with three existing rows and count 5, two more are instantiated. A
                // later call with count 1 keeps all five and leaves only the first active. Rows
                // are kept rather than destroyed, so later calls reuse them.
                GameObject go = Instantiate(prefab, parent);
                T row = go.GetComponent<T>();
                if (row == null)
                {
                    Debug.LogError($"Prefab '{prefab.name}' has no {typeof(T).Name} component.");
                    Destroy(go);
                    // Without this break the while loop would never end, because rows.Count would
                    // not grow. The caller then gets fewer rows than requested, so callers also
                    // bound their loops by rows.Count.
                    break;
                }
                rows.Add(row);
            }

            // Activate first `count`, hide the rest.
            for (int i = 0; i < rows.Count; i++)
            {
                // Rows are in hierarchy order, so the topmost active rows receive records 0, 1, 2
                // and so on.
                rows[i].gameObject.SetActive(i < count);
            }
            return rows;
        }

        private void OnEnable()
        {
            // Read on every enable, so a user change while the panel is hidden is picked up the
            // next time it opens.
            userId = PlayerPrefs.GetString("user_id");
            Debug.LogError(".......User ID: " + userId);

            // Initialize dates to today
            historyStartDate = DateTime.Now.ToString("yyyy-MM-dd");
            historyEndDate = DateTime.Now.ToString("yyyy-MM-dd");
            reportStartDate = DateTime.Now.ToString("yyyy-MM-dd");
            reportEndDate = DateTime.Now.ToString("yyyy-MM-dd");

            cancelTicketMessageBox.SetActive(false);
            // Only history is fetched here. The report waits until its tab is opened, its date
            // range applied or its refresh pressed.
            GameHistoryRefresh();
        }
        private void OnNewDateSelectedHistory()
        {
            // DateSelected holds the picker values. They are formatted as yyyy-MM-dd and stored,
            // so later tab switches and refreshes reuse this range.
            historyStartDate = DateSelected.Instance.GetHistoryFromDate().ToString("yyyy-MM-dd");
            historyEndDate = DateSelected.Instance.GetHistoryToDate().ToString("yyyy-MM-dd");

            Debug.Log("Selected Date Range: " + historyStartDate + " to " + historyEndDate);
            StartCoroutine(FetchGameHistory(historyStartDate, historyEndDate));
        }
        private void OnNewDateSelectedReport()
        {
            // The report range is stored separately from the history range, so each tab keeps its
            // own dates.
            reportStartDate = DateSelected.Instance.GetReportFromDate().ToString("yyyy-MM-dd");
            reportEndDate = DateSelected.Instance.GetReportToDate().ToString("yyyy-MM-dd");

            Debug.Log("Selected Date Range: " + reportStartDate + " to " + reportEndDate);
            StartCoroutine(FetchReportDetails(reportStartDate, reportEndDate));
        }
        public void GameReportRefresh()
        {
            StartCoroutine(FetchReportDetails(reportStartDate, reportEndDate));
        }
        public void GameHistoryRefresh()
        {
            StartCoroutine(FetchGameHistory(historyStartDate, historyEndDate));
        }

        private void ShowPanel(Button activeButton, GameObject activePanel)
        {
            // Toggle panel visibility
            GameHistory.SetActive(activePanel == GameHistory);
            ResultDetails.SetActive(activePanel == ResultDetails);

            // Toggle selection UI
            m_GameHistory.GetComponent<Image>().enabled = (activeButton == m_GameHistory);
            // The button Image acts as the tab highlight: only the pressed tab's image is enabled.
            m_ResultDetails.GetComponent<Image>().enabled = (activeButton == m_ResultDetails);

            // Fetch fresh data when entering a tab.
            if (activePanel == GameHistory)
            {
                StartCoroutine(FetchGameHistory(historyStartDate, historyEndDate));
            }
            else if (activePanel == ResultDetails)
            {
                StartCoroutine(FetchReportDetails(reportStartDate, reportEndDate));
            }
        }
        IEnumerator FetchGameHistory(string startDate, string endDate)
        {
            // The user, stored date range, gameId and historyLimit all go into the query string of
            // a GET.
            string url = $"{m_BaseUrl}/api/app/gamehistory?id={userId}&startDate={startDate}&endDate={endDate}&gameId={gameId}&limit={historyLimit}";
            Debug.LogError("Game History URL: " + url);

            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                yield return request.SendWebRequest();
                // The marker is cleared once the response arrives, then set again by whichever
                // branch below applies.
                m_HistoryNoData.SetActive(false);

                if (request.result != UnityWebRequest.Result.Success)
                {
                    m_HistoryNoData.SetActive(true);
                    PrepareRows<GameHistoryData>(gameHistoryContentParent, gameHistoryItemPrefab, 0);
                    Debug.LogError("Request failed: " + request.error);
                    yield break;
                }

                Debug.Log("GameHistory Response: " + request.downloadHandler.text);
                // The body becomes the value of a data key, so JsonUtility fills
                // GameHistoryResponseWrapper.data with the whole response object. JsonUtility maps
                // JSON keys onto public fields by name.
                var responseWrapper = JsonUtility.FromJson<GameHistoryResponseWrapper>("{\"data\":" + request.downloadHandler.text + "}");
                var response = responseWrapper.data;

                // A successful but empty list hides the rows and shows the no-data marker.
                if (response.success && response.data != null && response.data.Count > 0)
                {
                    m_HistoryNoData.SetActive(false);
                    List<GameHistoryData> rows = PrepareRows<GameHistoryData>(gameHistoryContentParent, gameHistoryItemPrefab, response.data.Count);
                    // Both bounds are checked because PrepareRows can return fewer rows than
                    // records when the prefab lacks the component. Example: 4 records activate
                    // rows 0 to 3, and row i shows record i.
                    for (int i = 0; i < response.data.Count && i < rows.Count; i++)
                    {
                        rows[i].SetData(response.data[i]);
                    }
                }
                else
                {
                    m_HistoryNoData.SetActive(true);
                    PrepareRows<GameHistoryData>(gameHistoryContentParent, gameHistoryItemPrefab, 0);
                }
            }
        }
        IEnumerator FetchReportDetails(string startDate, string endDate)
        {
             // Unlike the history request, no limit is sent, and the body is parsed directly as
             // ReportDetailsResponse.
             string url = $"{m_BaseUrl}/api/app/accounts?id={userId}&startDate={startDate}&endDate={endDate}&gameId={gameId}";
            Debug.LogError("Report URL: " + url);


            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                yield return request.SendWebRequest();
                m_ReportNoData.SetActive(false);

                if (request.result != UnityWebRequest.Result.Success)
                {
                    m_ReportNoData.SetActive(true);
                    PrepareRows<ReportDetailsData>(reportDetailsContentParent, reportDetailsItemPrefab, 0);
                    Debug.LogError("Report Details Request Failed: " + request.error);
                    yield break;
                }

                Debug.Log("Report Details Response: " + request.downloadHandler.text);
                var response = JsonUtility.FromJson<ReportDetailsResponse>(request.downloadHandler.text);

                if (response.success && response.data != null)
                {
                    m_ReportNoData.SetActive(false);
                    // The report is a single summary object, so exactly one row is activated and
                    // filled.
                    List<ReportDetailsData> rows = PrepareRows<ReportDetailsData>(reportDetailsContentParent, reportDetailsItemPrefab, 1);
                    if (rows.Count > 0) rows[0].SetData(response.data);
                }
                else
                {
                    // Failure and an unsuccessful or empty body both end with every report row
                    // hidden. Print Report depends on this.
                    m_ReportNoData.SetActive(true);
                    PrepareRows<ReportDetailsData>(reportDetailsContentParent, reportDetailsItemPrefab, 0);
                    Debug.LogWarning($"Failed to load report details: {response.message}");
                }
            }
        }
        public void OnCancelTicketClicked()
        {
            print("Cancel Ticket Button Clicked");
            if (GameHistoryData.currentlySelected == null)
            {
                Debug.LogWarning("No ticket selected to cancel.");
                return;
            }

            // The ticket comes from the last history row clicked.
            string ticketId = GameHistoryData.currentlySelected.GetTicketId();

            // Cancel is sent only when a user_id key exists. The value is read fresh here rather
            // than taken from the userId field.
            if (!PlayerPrefs.HasKey("user_id"))
            {
                Debug.LogWarning("User ID not found in PlayerPrefs.");
                return;
            }

            string userId = PlayerPrefs.GetString("user_id");
            StartCoroutine(CancelTicketAPI(ticketId, userId));
        }

        private IEnumerator CancelTicketAPI(string ticketId, string userId)
        {
            string url = $"{m_BaseUrl}/api/app/cancelticket";

            // Sent as form fields ticketid and id in a POST body.
            WWWForm form = new WWWForm();
            form.AddField("ticketid", ticketId);
            form.AddField("id", userId);

            Debug.Log($"Sending CancelTicket request for Ticket ID: {ticketId}, User ID: {userId}");

            using (UnityWebRequest request = UnityWebRequest.Post(url, form))
            {
                yield return request.SendWebRequest();

                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogError($"Cancel Ticket Request Failed: {request.error}");
                    // The message box appears in all three outcomes: transport failure, refusal by
                    // the server, or an unreadable body. A refusal shows the server's message
                    // text.
                    cancelTicketMessageBox.SetActive(true);
                    cancelTicketText.text = "Failed to cancel ticket. Please try again.";
                }
                else
                {
                    Debug.Log($"Cancel Ticket Response: {request.downloadHandler.text}");

                    try
                    {
                        var response = JsonUtility.FromJson<CancelTicketResponse>(request.downloadHandler.text);

                        if (response.success)
                        {
                            cancelTicketMessageBox.SetActive(true);
                            cancelTicketText.text = "Ticket cancelled successfully";
                        }
                        else
                        {
                            cancelTicketMessageBox.SetActive(true);
                            cancelTicketText.text = response.message;
                        }
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError("Failed to parse cancel ticket response: " + e.Message);
                        cancelTicketMessageBox.SetActive(true);
                        cancelTicketText.text = "Failed to process response";
                    }
                }

                // Invoke hides the box two seconds later by finding DisableCancelMessageBox by
                // name; nameof keeps that name in step with the method.
                Invoke(nameof(DisableCancelMessageBox), 2f);
            }
            // Runs after the request is disposed, whatever the outcome, so balance and history
            // reload after every attempt.
            RefreshInfo();
        }

        /// <summary>
        /// Field names match the JSON keys because JsonUtility fills public fields by name. Absent
        /// keys keep their defaults, so a missing success reads as false.
        /// </summary>
        [Serializable]
        public class CancelTicketResponse
        {
            public bool success;
            public string message;
        }

        public void DisableCancelMessageBox()
        {
            cancelTicketMessageBox.SetActive(false);
        }
        public void RefreshInfo()
        {
            // Goes through UIManager's infoPanel reference rather than this instance, so history
            // reloads on whichever InfoPanel UIManager holds.
            PlayerData.Instance.SetPlayerBalance(false);
            UIManager.Instance.infoPanel.GameHistoryRefresh();
        }

        #region  Refresh

            /// <summary>
            /// Resets both history pickers and the stored range to today, then refreshes balance
            /// and history together through RefreshInfo.
            /// </summary>
            public void OnGameHistoryRefreshButtonClicked()
        {
            Debug.Log("Game History Refresh Button Clicked");
            // Reset dates to current date
            UIManager.Instance.m_FromHistoryDatePicker.ResetDatesToCurret();
            UIManager.Instance.m_ToHistoryDatePicker.ResetDatesToCurret();
            historyStartDate = DateTime.Now.ToString("yyyy-MM-dd");
            historyEndDate = DateTime.Now.ToString("yyyy-MM-dd");
            // Refresh game history
            RefreshInfo();
        }
        /// <summary>
        /// Does the same reset for the report pickers, but only the report is fetched and the
        /// balance is not refreshed.
        /// </summary>
        public void OnGameReportRefreshButtonClicked()
        {
            Debug.Log("Game Report Refresh Button Clicked");
            // Reset dates to current date
            UIManager.Instance.m_FromReportDatePicker.ResetDatesToCurret();
            UIManager.Instance.m_ToReportDatePicker.ResetDatesToCurret();
            reportStartDate = DateTime.Now.ToString("yyyy-MM-dd");
            reportEndDate = DateTime.Now.ToString("yyyy-MM-dd");
            // Refresh game report
            GameReportRefresh();
        }
        #endregion


        #region Claim
        public void OnClaimTicketClicked()
        {
            print("Cancel Ticket Button Clicked");
            if (GameHistoryData.currentlySelected == null)
            {
                Debug.LogWarning("No ticket selected to cancel.");
                return;
            }

            string ticketId = GameHistoryData.currentlySelected.GetTicketId();

            if (!PlayerPrefs.HasKey("user_id"))
            {
                Debug.LogWarning("User ID not found in PlayerPrefs.");
                return;
            }

            // The claim input gets the selected ticket only when it is empty, so text already
            // typed there is kept. The selected ticket is what reaches ApiHandler either way.
            if (string.IsNullOrEmpty(UIManager.Instance.claimInputManager.claimInputField.text))
            {
                UIManager.Instance.claimInputManager.claimInputField.text = ticketId;
            }

            ApiHandler.Instance.OnClaimButtonClicked(ticketId);
        }
        #endregion

        #region Details
        public void OnDetailsButtonClicked()
        {
            print("Details Button Clicked");
            if (GameHistoryData.currentlySelected == null)
            {
                Debug.LogWarning("No ticket selected to cancel.");
                return;
            }

            string ticketId = GameHistoryData.currentlySelected.GetTicketId();

            if (!PlayerPrefs.HasKey("user_id"))
            {
                Debug.LogWarning("User ID not found in PlayerPrefs.");
                return;
            }
            // The user_id key only gates this call. ApiHandler receives just the ticket ID.
            ApiHandler.Instance.FetchTicketDetails(ticketId);
        }
        #endregion
    
        #region Reprint
        public void OnReprintButtonClicked()
        {
            if (GameHistoryData.currentlySelected == null)
            {
                Debug.LogWarning("No ticket selected to cancel.");
                return;
            }

            string ticketId = GameHistoryData.currentlySelected.GetTicketId();

            if (!PlayerPrefs.HasKey("user_id"))
            {
                Debug.LogWarning("User ID not found in PlayerPrefs.");
                return;
            }
            // Reprint uses the same selection and user checks as Details, then hands the ticket ID
            // to ApiHandler.
            ApiHandler.Instance.OnReprintButtonClicked(ticketId);
        }
        #endregion

        #region Print Report
        public void OnPrintReportClicked()
        {
            print("Print Report Button Clicked");
            // GetComponentInChildren skips inactive objects. After a failed or empty report fetch,
            // PrepareRows has hidden every row, so this returns null and nothing prints.
            ReportDetailsData reportDetailsData = reportDetailsContentParent.GetComponentInChildren<ReportDetailsData>();
            if (reportDetailsData == null)
            {
                Debug.LogWarning("No report data available to print.");
                return;
            }

            // Create report data object
            var reportData = new ReportSummaryData
            {
                retailerName = reportDetailsData.nameText.text,
                fromDate = reportStartDate,
                toDate = reportEndDate,
                salePoint = reportDetailsData.playPointsText.text,
                winPoint = reportDetailsData.winPointsText.text,
                claimPoint = reportDetailsData.claimText.text,
                commiPoint = reportDetailsData.commissionText.text,
                ntpPoint = reportDetailsData.ntpText.text
            };
            // The summary is built from the texts the report row shows, not from the response
            // model, so it prints what is on screen. The dates are the stored report range from
            // the last fetch or reset.
            BarcodeGenerator_Metro barcodeGenerator = UIManager.Instance.barcodeGenerator;
            if (barcodeGenerator != null)
            {
                barcodeGenerator.PrintReportSummary(reportData);
            }
            else
            {
                Debug.LogError("BarcodeGenerator_Metro not found!");
            }
        }

        /// <summary>
        /// Passed to the barcode generator for printing. Every field is a string because each value
        /// is copied from UI text or a stored date string.
        /// </summary>
        [System.Serializable]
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
        #endregion
        #region AllClaim
        public void OnAllClaimButtonClicked()
        {
            StartCoroutine(AllClaimCoroutine());
        }

        [System.Serializable]
        public class AllClaimRequest
        {
            /// <summary>
            /// JsonUtility.ToJson turns these field names into the JSON keys userId and gameId.
            /// </summary>
            public string userId;
            public string gameId;

            public AllClaimRequest(string userId, string gameId)
            {
                this.userId = userId;
                this.gameId = gameId;
            }
        }

        [System.Serializable]
        public class AllClaimResponse
        {
            public bool success;
            public string message;
            public int totalWinAmount;
            public ClaimDetail[] claimDetails;
        }

        [System.Serializable]
        public class ClaimDetail
        {
            public string ticketid;
            public string luckynumber;
            public int wonpoints;
            public string drawtime;
        }
        private IEnumerator AllClaimCoroutine()
        {
            string userId = PlayerPrefs.GetString("user_id");
            string url = $"{m_BaseUrl}/api/app/allclaimbet";

            var payload = new AllClaimRequest(userId, gameId);
            string jsonPayload = JsonUtility.ToJson(payload);

            Debug.Log($"All Claim URL: {url}");
            Debug.Log($"All Claim Request Body: {jsonPayload}");

            // Built by hand rather than with Post so the JSON goes up as a raw body with a
            // Content-Type header. The buffer download handler keeps the response text readable
            // afterwards.
            using (UnityWebRequest www = new UnityWebRequest(url, "POST"))
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(jsonPayload);
                www.uploadHandler = new UploadHandlerRaw(bodyRaw);
                www.downloadHandler = new DownloadHandlerBuffer();
                
                www.SetRequestHeader("Content-Type", "application/json");

                yield return www.SendWebRequest();

                // Logged before the result check, so the status code and body appear even when the
                // request fails.
                Debug.Log($"All Claim Raw Response ({www.responseCode}): {www.downloadHandler.text}");

                if (www.result == UnityWebRequest.Result.Success)
                {
                    var response = JsonUtility.FromJson<AllClaimResponse>(www.downloadHandler.text);

                    if (response.success)
                    {
                        Debug.Log($"🎉 {response.message}");
                        Debug.Log($"Total Win Amount: {response.totalWinAmount}");

                        foreach (var claim in response.claimDetails)
                        {
                            Debug.Log($"Ticket: {claim.ticketid}, Win: {claim.wonpoints}, Draw: {claim.drawtime}");
                        }
                        
                        GameHistoryRefresh();
                    }
                    else
                    {
                        Debug.LogWarning($"⚠️ {response.message}");
                    }
                }
                else
                {
                    Debug.LogError($"❌ API Error: {www.error}");
                }
                // Runs after every outcome, including errors, so the history list and balance
                // reload once the request finishes.
                GameHistoryRefresh();
                PlayerData.Instance.SetPlayerBalance(false);
            }
        }



        #endregion

        #region API Response Structures
        /// <summary>
        /// Receives the history body after FetchGameHistory nests it under a data key.
        /// </summary>
        [System.Serializable]
        public class GameHistoryResponseWrapper
        {
            public GameHistoryResponse data;
        }

        /// <summary>
        /// One ticket as the server sends it. Field names must match the JSON keys exactly,
        /// including drawtime and tickettime, which GameHistoryData.SetData combines into the
        /// displayed draw time.
        /// </summary>
        [System.Serializable]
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
        [System.Serializable]
        public class GameHistoryResponse
        {
            public bool success;
            public string message;
            public List<GameHistoryItem> data;
        }

        [System.Serializable]
        public class ReportDetailsResponseWrapper
        {
            public ReportDetailsResponse data;
        }
        /// <summary>
        /// Parsed directly from the report body. Its data is a single summary rather than a list.
        /// </summary>
        [System.Serializable]
        public class ReportDetailsResponse
        {
            public bool success;
            public string message;
            public ReportDetailsDataModel data;
        }
        /// <summary>
        /// FetchReportDetails hands this model to ReportDetailsData.SetData. Print Report later
        /// reads back the texts that row shows instead of these numbers.
        /// </summary>
        [System.Serializable]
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
    #endregion
    }
}
