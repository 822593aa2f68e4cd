using System.Collections.Generic;
using UnityEngine;

public class ChunkController : MonoBehaviour
{
    public List<GameObject> chunkList;

    private Vector3 chunkGridLocation = new Vector3(4f, -14f, 0f);

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("PCG_Collider"))
        {
            // The max is exclusive for ints, so every chunk in the list can be picked; an empty
            // list would throw.
            int randomIndex = UnityEngine.Random.Range(0, chunkList.Count);
            Instantiate(chunkList[randomIndex], chunkGridLocation, Quaternion.identity);
            // Each new chunk goes 12 units below the last, so the chunk prefabs must be 12 units
            // tall to tile without gaps.
            chunkGridLocation.y += -12.00f;
        }
    }
}
