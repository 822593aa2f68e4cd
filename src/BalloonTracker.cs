/*
 * Pops one balloon each time this body collides with something on the Platform layer, lowering
 * PlayerController's currentBalloonCount, which feeds its downward weight force. Listed balloons
 * go first, at random; once the list is empty the middle balloon pops last, which restarts the
 * music partway in and shows the game-over panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BalloonTracker : MonoBehaviour
{
    [SerializeField] private GameObject balloonMid;
    
    [SerializeField] private List<GameObject> balloons;
    [SerializeField] private PlayerController player;

    [SerializeField] private GameObject gameOverPanel;
    
    [SerializeField] private AudioSource bgMusic;
    [SerializeField] private AudioSource sfxPlayer;
    [SerializeField] private AudioClip popSFX;
    
    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Platform"))
        {
            if (balloons.Count > 0)
            {
                int randomBalloon = UnityEngine.Random.Range(0, balloons.Count);

                balloons[randomBalloon].SetActive(false);
                // Removing the entry keeps Random.Range from picking an already hidden balloon
                // again.
                balloons.RemoveAt(randomBalloon);
                player.currentBalloonCount -= 1;

                // The pop sound is skipped if the source is still playing anything.
                if (!sfxPlayer.isPlaying)
                {
                    sfxPlayer.PlayOneShot(popSFX);
                }
            }
            else if (balloonMid.activeSelf)
            {
                player.currentBalloonCount -= 1;

                if (!sfxPlayer.isPlaying)
                {
                    sfxPlayer.PlayOneShot(popSFX);
                }
                
                balloonMid.SetActive(false);
                bgMusic.Stop();
                bgMusic.time = 110;
                bgMusic.Play();
                gameOverPanel.SetActive(true);
            }
        }
    }
}
