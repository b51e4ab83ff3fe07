/*
 * Sends the text from a scan or typed input to ApiHandler's claim handler, on submit or on a
 * button press, then empties the field and gives it focus again so the next scan lands there.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace AlleLio {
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
