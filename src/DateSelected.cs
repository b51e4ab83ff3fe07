using System;
using UnityEngine;

/// <summary>
/// The four date pickers of the info panel, read by InfoPanel when a range is fetched.
/// </summary>
public class DateSelected : MonoBehaviour
{
    public static DateSelected Instance { get; private set; }

    [Header("History Dates")]
    public DatePicker m_FromHistoryDatePicker;
    public DatePicker m_ToHistoryDatePicker;

    [Header("Report Dates")]
    public DatePicker m_FromReportDatePicker;
    public DatePicker m_ToReportDatePicker;

    private void Awake()
    {
        Instance = this;
    }

    public DateTime GetHistoryFromDate()
    {
        return m_FromHistoryDatePicker.GetDate();
    }

    public DateTime GetHistoryToDate()
    {
        return m_ToHistoryDatePicker.GetDate();
    }

    public DateTime GetReportFromDate()
    {
        return m_FromReportDatePicker.GetDate();
    }

    public DateTime GetReportToDate()
    {
        return m_ToReportDatePicker.GetDate();
    }
}
