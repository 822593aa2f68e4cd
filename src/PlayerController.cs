/*
 * Drives the player body each physics step. It reads the left/right action to push, face and
 * animate the character, then raycasts down for ground and switches damping, constraints and push
 * strength between grounded and airborne values. While airborne it adds a downward force computed
 * from the integer in the wealth text and the number of balloons lost, where BalloonTracker lowers
 * currentBalloonCount. Update separately handles sack pickup, which the trigger callbacks arm by
 * remembering the last touched object whose name contains "Sack".
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using TMPro;

public class PlayerController : MonoBehaviour
{
    [Header("Movement")]
    [SerializeField] private Rigidbody player_rb;
    [SerializeField] private Animator player_animator;
    [SerializeField] private GameObject playerPrefab;

    [SerializeField] private float rotationAngle = 60.0f;

    /// <summary>
    /// Every ground check overwrites this with 750 or 300, so the Inspector value drives only the
    /// very first step.
    /// </summary>
    [SerializeField] private float moveForce;
    [SerializeField] private float linearDamping;
    [SerializeField] private float angularDamping;
    [SerializeField] private float groundRayLength;

    private Quaternion idleRotation;
    private Quaternion targetRotation;

    [Header("Sound FX")]
    [SerializeField] private AudioSource sfxPlayer;
    [SerializeField] private AudioClip[] sfxList;
    [SerializeField] private AudioClip pickUpSFX;

    [Header("Weight Modifiers")]
    [SerializeField] private TextMeshProUGUI wealthValueText;
    [SerializeField] private TextMeshProUGUI depthValueText;

    [SerializeField] private float wealthMultiplier = 0.05f;
    [SerializeField] private float balloonMultiplier = 0.05f;
    [SerializeField] private float currentWeightForceApplied;

    // Count the number of balloons that circulate the character
    [Header("Balloon Info")]
    [SerializeField]
    public int initialBalloonCount = 3;
    /// <summary>
    /// BalloonTracker decrements this on each pop; the gap from initialBalloonCount adds to the
    /// airborne weight.
    /// </summary>
    public int currentBalloonCount;

    private InputAction move;
    private InputAction pickUp;

    private float moveDirection;
    private bool grounded;
    private bool isNearSack;

    [SerializeField] private GameObject pickableSack;
    [SerializeField] private GameObject sackPrefab;

    void Start()
    {
        move = InputSystem.actions.FindAction("MoveLeftAndRight");
        pickUp = InputSystem.actions.FindAction("PickUp");

        currentBalloonCount = initialBalloonCount;

        idleRotation = playerPrefab.transform.rotation;
    }

    private void Update()
    {
        // This fires every frame the key is held while the player is at the sack the last trigger
        // stored.
        if (isNearSack && pickUp.ReadValue<float>() > 0.0f)
        {
            // activate the sack that has already been picked-up
            pickableSack.SetActive(false);
            sackPrefab.SetActive(true);
            
            if (!sfxPlayer.isPlaying)
            {
                sfxPlayer.PlayOneShot(pickUpSFX);
            }
        }
    }

    private void FixedUpdate()
    {
        // Movement runs before the weight calculation, so the downward force added while airborne
        // uses the value computed in the previous step.
        UpdatePlayerMovement();
        CalculateAppliedWeightForce();
    }

    void CalculateAppliedWeightForce()
    {
        // If the text is not a whole number, the previous force stays in effect.
        if (int.TryParse(wealthValueText.text, out int wealth))
        {
            balloonMultiplier = initialBalloonCount - currentBalloonCount;
            // For example, wealth 200, wealthMultiplier 0.05 and two of three balloons lost give
            // 200 × 0.05 + 2 = 12.
            currentWeightForceApplied = wealth * wealthMultiplier + balloonMultiplier;
        }
    }
    
    void UpdatePlayerMovement()
    {
        moveDirection = move.ReadValue<float>();
        
        if (moveDirection == 0.0f)
        {
            player_rb.AddForce(Vector3.zero);
            player_animator.SetBool("isRunning", false);
            playerPrefab.transform.rotation = idleRotation;
        }

        if (moveDirection > 0.0f)
        {
            player_rb.AddForce(Vector3.right * moveForce);
            player_animator.SetBool("isRunning", true);

            // rotate the character to face right
            targetRotation = idleRotation * Quaternion.AngleAxis(-rotationAngle, Vector3.up);
            // A negative angle about the up axis turns the model to face right; the left branch
            // uses the positive angle.
            playerPrefab.transform.rotation = targetRotation;

            int randomSFXIndex = UnityEngine.Random.Range(0, sfxList.Length);

            // grounded still holds the previous step's raycast result here, since it is
            // recalculated below.
            if (!sfxPlayer.isPlaying && grounded)
            {
                sfxPlayer.PlayOneShot(sfxList[randomSFXIndex]);
            }
        }

        if (moveDirection < 0.0f)
        {
            player_rb.AddForce(-Vector3.right * moveForce);
            player_animator.SetBool("isRunning", true);

            // rotate the character to face left
            targetRotation = idleRotation * Quaternion.AngleAxis(rotationAngle, Vector3.up);
            playerPrefab.transform.rotation = targetRotation;

            int randomSFXIndex = UnityEngine.Random.Range(0, sfxList.Length);

            if (!sfxPlayer.isPlaying && grounded)
            {
                sfxPlayer.PlayOneShot(sfxList[randomSFXIndex]);
            }
        }

        // first position is the origin, second position is the direction/dimension of raycast, third is the specified layer
        grounded = Physics.Raycast(transform.position, -transform.up, groundRayLength, LayerMask.GetMask("Platform")) ||
                   Physics.Raycast(transform.position, -transform.up, groundRayLength, LayerMask.GetMask("Platform - Intro"));

        if (grounded)
        {
            // Freezing Z rotation and easing Z tilt back toward 0 below keeps the character
            // upright on platforms after free rotation in the air.
            player_rb.constraints = RigidbodyConstraints.FreezeRotationZ;
            player_rb.linearDamping = 0.0f;
            player_rb.angularDamping = 0.05f;

            player_animator.SetBool("isOnAir", false);
            moveForce = 750.0f;

            // Each step closes roughly a quarter of the remaining Z tilt, so 40° becomes about
            // 30°, then about 22.5°.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0f), 0.25f);
        }
        else
        {
            // In the air all rotation is free, drag rises to 3 and push drops to 300, so steering
            // is weaker.
            player_rb.constraints = RigidbodyConstraints.None;
            player_rb.linearDamping = 3.0f;
            player_rb.angularDamping = angularDamping;

            player_animator.SetBool("isOnAir", true);
            moveForce = 300.0f;

            player_rb.AddForce(new Vector3(0, -currentWeightForceApplied, 0)); 
        }

    }

    private void OnTriggerEnter(Collider other)
    {
        // Any trigger whose name contains "Sack" becomes the pickup target, replacing an earlier
        // one.
        if (other.gameObject.name.Contains("Sack"))
        {
            pickableSack = other.gameObject;
            isNearSack = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject == pickableSack)
        {
            isNearSack = false;
        }
    }

}
