/*
 * Once per second, writes how far the object is below y = 0 to the depth text as a whole number,
 * and shows 0 at or above it.
 */
using UnityEngine;
using TMPro;

public class DepthTracker : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI depthValueText;
    
    void Start()
    {
        InvokeRepeating("DisplayCurrentDepth", 0.0f, 1f);
    }

    void DisplayCurrentDepth()
    {
        if (transform.position.y < 0.0f)
        {
            // For example, y = -13.6 displays 14.
            depthValueText.text = Mathf.RoundToInt(Mathf.Abs(transform.position.y)).ToString();
        }
        else
        {
            depthValueText.text = 0.ToString();
        }
    }
}
