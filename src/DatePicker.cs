using System;
using System.Globalization;
using TMPro;
using UnityEngine;

/// <summary>
/// Holds the picked date in its input field as yyyy-MM-dd. It starts on today's date.
/// </summary>
public class DatePicker : MonoBehaviour
{
    public TMP_InputField m_DateInput;

    private void Start()
    {
        ResetDatesToCurret();
    }

    public void ResetDatesToCurret()
    {
        m_DateInput.text = DateTime.Now.ToString("yyyy-MM-dd");
    }

    /// <summary>
    /// Text that is no date reads as today.
    /// </summary>
    public DateTime GetDate()
    {
        DateTime date;
        if (DateTime.TryParseExact(m_DateInput.text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
        {
            return date;
        }
        return DateTime.Now.Date;
    }
}
