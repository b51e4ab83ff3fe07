/*
 * Shows one report row: SetData copies a ReportDetailsDataModel's name and seven numbers into
 * eight text fields, formatting each number with ToString. Every field must be assigned in the
 * scene, and each call overwrites all eight, so a row can be reused without clearing it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlleLio
{
        public class ReportDetailsData : MonoBehaviour
        {
            [Header("Text Fields")]
            public TextMeshProUGUI nameText;
            public TextMeshProUGUI playPointsText;
            public TextMeshProUGUI winPointsText;
            public TextMeshProUGUI claimText;
            public TextMeshProUGUI unclaimText;
            public TextMeshProUGUI netText;
            public TextMeshProUGUI commissionText;
            public TextMeshProUGUI ntpText;

            public void SetData(InfoPanel.ReportDetailsDataModel data)
            {
                nameText.text = data.name;
                playPointsText.text = data.playpoints.ToString();
                winPointsText.text = data.winpoints.ToString();
                claimText.text = data.claim.ToString();
                unclaimText.text = data.unclaim.ToString();
                netText.text = data.net.ToString();
                commissionText.text = data.commission.ToString();
                ntpText.text = data.ntp.ToString();
            }
        }
    }
