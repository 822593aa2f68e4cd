/*
 * Collects ore. When a trigger tagged Ore is entered, it plays a random pickup sound, adds a value
 * chosen by the ore's name to the running wealth, shows the total in the wealth text, destroys the
 * ore, and then grows and darkens the sack. PlayerController parses its wealth text as an integer,
 * so when both share a label this total becomes airborne weight.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using TMPro;

public class WealthTracker : MonoBehaviour
{
    [Header("Component Refs")]
    [SerializeField] private TextMeshProUGUI wealthValueText;
    [SerializeField] private MeshRenderer sackRenderer;
    [SerializeField] private AudioSource sfxPlayer;

    [Header("Sound FX")]
    [SerializeField] private AudioClip[] sfxList;

    [Header("Sack Info")]
    [SerializeField] private float sackSizeMultiplier = 0.1f;
    [SerializeField] private GameObject sackPrefab;

    private int accumulatedWealth;
    private Material sackMaterial;
    private Vector3 initialSackScale;

    void Start()
    {
        // Reading renderer.material gives this renderer its own material instance, so the
        // darkening below does not alter other objects that share the original.
        sackMaterial = sackRenderer.material;
        initialSackScale = sackPrefab.transform.localScale;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Ore"))
        {
            // An empty sfxList would throw.
            int randomSFXIndex = UnityEngine.Random.Range(0, sfxList.Length);
            sfxPlayer.PlayOneShot(sfxList[randomSFXIndex]);

            #region Calculating Wealth from Ores
            // Each metal check is a separate if, so a name matching several metals adds each
            // value, and a name matching none adds nothing but still destroys the ore.
            if (other.gameObject.name.Contains("Iron"))
            {
                if(other.gameObject.name.Contains("Medium"))
                {
                    accumulatedWealth += 20;
                }
                else
                {
                    accumulatedWealth += 40;
                }    
            }

            if (other.gameObject.name.Contains("Copper"))
            {
                if (other.gameObject.name.Contains("Medium"))
                {
                    accumulatedWealth += 60;
                }
                else
                {
                    accumulatedWealth += 80;
                }
            }

            if (other.gameObject.name.Contains("Gold"))
            {
                if (other.gameObject.name.Contains("Medium"))
                {
                    accumulatedWealth += 100;
                }
                else
                {
                    accumulatedWealth += 120;
                }
            }
            #endregion

            // add the accumulated wealth to the Wealth panel on the screen
            wealthValueText.text = accumulatedWealth.ToString();

            other.gameObject.SetActive(false);
            Destroy(other.gameObject);

            // Adjust the X and Y values of the sack
            float xScale = Mathf.Clamp(initialSackScale.x + (accumulatedWealth * sackSizeMultiplier), 0.5f, 2.0f);
            float yScale = Mathf.Clamp(initialSackScale.y + (accumulatedWealth * sackSizeMultiplier), 0.5f, 3.0f);
            float zScale = Mathf.Clamp(initialSackScale.x + (accumulatedWealth * sackSizeMultiplier), 0.5f, 2.0f);
            sackPrefab.transform.localScale = new Vector3(xScale, yScale, zScale);

            // Make the sack's color darker for every time an ore is loaded
            sackMaterial.color = new Color(sackMaterial.color.r, sackMaterial.color.g - 0.05f, sackMaterial.color.b - 0.025f, 1.0f);
        }
    }
}
