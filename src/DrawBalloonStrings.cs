/*
 * Draws a two-point line from startPos to endPos every frame, and hides the line's object once
 * endPos becomes inactive in the hierarchy.
 */
using UnityEngine;

public class DrawBalloonStrings : MonoBehaviour
{
    [SerializeField] private LineRenderer lineRenderer;
    
    [SerializeField] private Transform startPos;
    [SerializeField] private Transform endPos;

    [SerializeField] private Vector3 offset;

    private void Start()
    {
        // Start also shifts the startPos Transform itself by offset, once, which moves that object
        // and not just the end of the line.
        lineRenderer.positionCount = 2;

        // Set the start position for the line
        startPos.position += offset;
    }
    
    private void Update()
    {
        if (!endPos.gameObject.activeInHierarchy)
        {
            lineRenderer.gameObject.SetActive(false);
        }
        else
        {
            lineRenderer.SetPosition(0, startPos.position);
            lineRenderer.SetPosition(1, endPos.position);
        }
    }
}
