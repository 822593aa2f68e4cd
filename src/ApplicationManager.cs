/*
 * Returns to the main menu when the Continue action is pressed while the game-over continue text
 * is fully opaque, checking both every frame.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class ApplicationManager : MonoBehaviour
{
    [Header("Refs")] [SerializeField] private CanvasGroup continueTextGameOver;
    private InputAction continueAction;
    private float continueActionValue;

    private void Start()
    {
        continueAction = InputSystem.actions.FindAction("Continue");
    }

    private void Update()
    {
        // The comparison is exact, so presses count only once alpha is exactly 1.
        if (continueAction.ReadValue<float>() > 0 && continueTextGameOver.alpha == 1)
        {
            SceneManager.LoadScene("Main Menu");
        }
    }
}
