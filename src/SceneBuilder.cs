/*
 * Makes GameObjects with UI components added in code and wires them into their owners by field
 * name through reflection, so each name given to Set has to match a field of the target's class.
 * InfoPanel puts those helpers together into a whole info panel: two tabs and their pages, row
 * prefabs for the history and report lists, four date pickers handed back to the caller, and a
 * DateSelected object that shares the same pickers.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the parts that both game scenes are made of, and sets serialized fields as the inspector
/// would. The info panel is the same in both games, with the game's own panel and row classes.
/// </summary>
public static class SceneBuilder
{
    public static GameObject Create(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        // A null parent leaves the object at the scene root.
        go.transform.SetParent(parent);
        // With active false, components added afterwards don't get Awake until the object is
        // activated.
        go.SetActive(active);
        return go;
    }

    public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI label = Create(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    public static Button Button(string name, Transform parent, UnityAction onClick = null)
    {
        GameObject go = Create(name, parent);
        // The Image is the button's visible, hittable surface; InfoPanel turns it off to show the
        // report tab as unselected.
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    public static TMP_InputField Input(string name, Transform parent)
    {
        return Create(name, parent).AddComponent<TMP_InputField>();
    }

    /// <summary>
    /// Sets a serialized field, private ones too.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        // A misspelt name, or a private field declared in a base class, which GetField does not
        // search, gives null and a NullReferenceException; a value of the wrong type throws
        // ArgumentException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static GameObject Popup(string name, Transform parent, out TextMeshProUGUI text)
    {
        GameObject popup = Create(name, parent);
        // The text child is named after the popup, so CancelMessage holds CancelMessageText.
        text = Text(name + "Text", popup.transform);
        return popup;
    }

    public static DatePicker Picker(string name, Transform parent)
    {
        TMP_InputField input = Input(name, parent);
        DatePicker picker = input.gameObject.AddComponent<DatePicker>();
        picker.m_DateInput = input;
        return picker;
    }

    /// <summary>
    /// The info panel, inactive until Info opens it, with its row prefabs under the never active
    /// holder. pickers are history from, history to, report from and report to.
    /// </summary>
    public static TPanel InfoPanel<TPanel, THistoryRow, TReportRow>(Transform parent, Transform prefabs, string gameId, out DatePicker[] pickers)
        where TPanel : MonoBehaviour, new() where THistoryRow : MonoBehaviour, new() where TReportRow : MonoBehaviour, new()
    {
        // Created inactive, so the panel's Awake waits until the panel is first opened, by which
        // time the fields below are set.
        GameObject root = Create("InfoPanel", parent, false);
        TPanel panel = root.AddComponent<TPanel>();
        Set(panel, "gameId", gameId);

        // The rows stay active themselves but sit under the inactive prefabs holder, so they never
        // show, while copies made of them start active.
        GameObject historyRow = Create("Row", prefabs);
        THistoryRow history = historyRow.AddComponent<THistoryRow>();
        // Each field gets its own child text named after it, so a row's ticket text is the object
        // ticketIdText.
        foreach (string field in new[] { "ticketIdText", "gameIdText", "playedText", "wonText", "endText", "statusText", "drawTimeText", "ticketTimeText", "m_Result" })
        {
            Set(history, field, Text(field, historyRow.transform));
        }
        Set(history, "buttonBackground", historyRow.AddComponent<Image>());
        Set(history, "selectButton", historyRow.AddComponent<Button>());

        GameObject reportRow = Create("ReportRow", prefabs);
        TReportRow report = reportRow.AddComponent<TReportRow>();
        foreach (string field in new[] { "nameText", "playPointsText", "winPointsText", "claimText", "unclaimText", "netText", "commissionText", "ntpText" })
        {
            Set(report, field, Text(field, reportRow.transform));
        }

        Button historyTab = Button("GameHistoryTab", root.transform);
        Button reportTab = Button("ResultDetailsTab", root.transform);
        // The panel opens on the history page: the report tab's image is off and its page
        // inactive.
        reportTab.GetComponent<Image>().enabled = false;
        GameObject historyPanel = Create("GameHistory", root.transform);
        GameObject reportPanel = Create("ResultDetails", root.transform, false);
        Set(panel, "m_GameHistory", historyTab);
        Set(panel, "m_ResultDetails", reportTab);
        Set(panel, "GameHistory", historyPanel);
        Set(panel, "ResultDetails", reportPanel);
        Set(panel, "gameHistoryItemPrefab", historyRow);
        Set(panel, "reportDetailsItemPrefab", reportRow);

        // DateSelected below reads indexes 0 to 3 in this order, so reordering swaps which picker
        // each side uses.
        pickers = new[] { Picker("HistoryFrom", historyPanel.transform), Picker("HistoryTo", historyPanel.transform), Picker("ReportFrom", reportPanel.transform), Picker("ReportTo", reportPanel.transform) };
        Set(panel, "HistoryRefresh", Button("HistoryRefresh", historyPanel.transform));
        Set(panel, "FetchWithSelectedDateHistory", Button("HistoryFetch", historyPanel.transform));
        Set(panel, "CancelTicketButton", Button("CancelTicket", historyPanel.transform));
        // Field names, spelling included, must match the panel class's, as Set finds them by name.
        Set(panel, "CalimTicketButton", Button("ClaimTicket", historyPanel.transform));
        Set(panel, "m_DetailsButton", Button("Details", historyPanel.transform));
        Set(panel, "ReprintButton", Button("Reprint", historyPanel.transform));
        Set(panel, "AllClaimButton", Button("AllClaim", historyPanel.transform));
        Set(panel, "m_HistoryNoData", Text("HistoryNoData", historyPanel.transform, "No data").gameObject);
        Set(panel, "gameHistoryContentParent", Create("HistoryRows", historyPanel.transform).transform);

        Set(panel, "ReportRefresh", Button("ReportRefresh", reportPanel.transform));
        Set(panel, "FetchWithSelectedDateReport", Button("ReportFetch", reportPanel.transform));
        Set(panel, "PrintReportButton", Button("PrintReport", reportPanel.transform));
        Set(panel, "m_ReportNoData", Text("ReportNoData", reportPanel.transform, "No data").gameObject);
        Set(panel, "reportDetailsContentParent", Create("ReportRows", reportPanel.transform).transform);

        TextMeshProUGUI cancelText;
        Set(panel, "cancelTicketMessageBox", Popup("CancelMessage", root.transform, out cancelText));
        Set(panel, "cancelTicketText", cancelText);
        // The close button only hides the panel; it is not wired into any panel field.
        Button("CloseInfo", root.transform, () => root.SetActive(false));

        // DateSelected goes under parent, not the panel, so it stays active while the panel is
        // closed.
        DateSelected dates = Create("DateSelected", parent).AddComponent<DateSelected>();
        dates.m_FromHistoryDatePicker = pickers[0];
        dates.m_ToHistoryDatePicker = pickers[1];
        dates.m_FromReportDatePicker = pickers[2];
        dates.m_ToReportDatePicker = pickers[3];
        return panel;
    }
}
