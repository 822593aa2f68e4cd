/*
 * Shows this signpost's info string in the info panel while an object tagged Player is inside its
 * trigger, and hides the panel when it leaves.
 */
using UnityEngine;
using TMPro;

public class SignpostController : MonoBehaviour
{
    [SerializeField] private GameObject infoPanel;
    [SerializeField] private TextMeshProUGUI infoText;

    [SerializeField] private string info;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            infoText.text = info;
            infoPanel.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            infoPanel.SetActive(false);
        }
    }
}
