using System.Collections.Generic;
using UnityEngine;

namespace AlleLio
{
    /// <summary>
    /// Lays out the ticket and report slips and hands them to the receipt printer.
    /// </summary>
    public class BarcodeGenerator_Metro : MonoBehaviour
    {
        public string m_Title = "AlleLio";

        public void PrintReportSummary(InfoPanel.ReportSummaryData report)
        {
            Printer.Print(new List<string>
            {
                m_Title + " Report",
                "Retailer: " + report.retailerName,
                "From: " + report.fromDate + " To: " + report.toDate,
                "Sale: " + report.salePoint,
                "Win: " + report.winPoint,
                "Claim: " + report.claimPoint,
                "Commission: " + report.commiPoint,
                "NTP: " + report.ntpPoint
            });
        }

        /// <summary>
        /// drawLines are the ticket's positions and stakes, one a line. The slip ends with the
        /// barcode line that the claim field's scanner reads back.
        /// </summary>
        public void PrintTicket(string ticketId, string drawTime, string ticketTime, string totalAmount, List<string> drawLines)
        {
            List<string> lines = new List<string>
            {
                m_Title,
                "Ticket: " + ticketId,
                "Draw: " + drawTime,
                "Time: " + ticketTime
            };
            lines.AddRange(drawLines);
            lines.Add("Total: " + totalAmount);
            lines.Add("||| " + ticketId + " |||");
            Printer.Print(lines);
        }
    }
}
