/*
 * Sends each claim code to ApiHandler.OnClaimButtonClicked, whether it comes from a submit on the
 * input field (Enter or a scanner) or from the claim button. It then empties the field and
 * refocuses it, so the next scan lands there.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace HorseRace
{
    public class ClaimInputManager : MonoBehaviour
    {
        [Header("UI References")]
        public TMP_InputField claimInputField;
        public Button claimButton;

        void Start()
        {
            claimInputField.onSubmit.AddListener(OnBarcodeScanned);
            claimInputField.ActivateInputField();

            claimButton.onClick.AddListener(() => OnBarcodeScanned(claimInputField.text));
        }

        void OnBarcodeScanned(string scannedText)
        {
            Debug.Log("📷 Barcode scanned: " + scannedText);

            ApiHandler.Instance.OnClaimButtonClicked(scannedText);
            claimInputField.text = "";
            claimInputField.ActivateInputField();
        }
    }
}
