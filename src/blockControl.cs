/*
 * Spawns the sequence of level blocks. Each new block is placed blockDistance further along -z at
 * height 300, and the next one is made as soon as the player enters the newest block. Blocks below
 * y = -300 are destroyed from the front of the list. SelectBlock queues a weighted random prefab
 * and then moves it to slot 0, which is never drawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class blockControl : MonoBehaviour
{
    #region Init Variables
     public float timeToCreate = 20f;
    public float blockDistance = 100f;
    public float maxNumberOfBlocks = 14f;

    public GameObject[] blocks = new GameObject[10];
    List<GameObject> blocksToCreate = new List<GameObject>();
    List<GameObject> blocksCreates = new List<GameObject>();
    Vector3 position = Vector3.zero;
    Quaternion rotation = Quaternion.identity;
 
    private BlockMovement blockCode;
    private bool canCreate;
    /// <summary>
    /// Starts at 1, so with maxNumberOfBlocks = 14 spawning stops after 13 blocks.
    /// </summary>
    private int blocksCount = 1;
    #endregion 
    // Start is called before the first frame update
    void Start(){
        position = new Vector3(0, 300, 0);

        SelectBlock();
        CreateBlock();
    }
    // Update is called once per frame
    void Update(){
        // A new block's playerIn starts false, so this creates exactly one block each time the
        // player enters the newest block.
        if(blocksCreates[blocksCreates.Count-1].GetComponent<BlockMovement>().playerIn){
            canCreate=true;
        }
        else
            canCreate=false;

        if(blocksCreates[0] != null){
            if(blocksCreates[0].transform.position.y < -300){
                Destroy(blocksCreates[0]);
                blocksCreates.Remove(blocksCreates[0]);
            }
        }

        if (canCreate){
            CreateBlock();
        
        }
        if (blocksCount >= maxNumberOfBlocks){
            finishGame();
        }
    }
    void CreateBlock(){
        position.z -= blockDistance;
        var newBlock = Instantiate(blocksToCreate[0],position,rotation);
        blocksCount++;
        blocksCreates.Add(newBlock);

        blocksToCreate.Remove(blocksToCreate[0]);

        SelectBlock();

    }
    void SelectBlock(){
        int totalRandom = calculateRandom();
        int selectBlock = 0;

        // The sum is 45 for ten blocks, so numRandom runs from 1 to 44. The loop maps it
        // triangularly: 1 picks index 1, 2–3 pick index 2 and 4–6 pick index 3, while index 0 is
        // never picked.
        int numRandom = Random.Range(1,totalRandom);

        while(numRandom > 0){
            selectBlock ++;
            numRandom -= selectBlock;
        }
        blocksToCreate.Add(blocks[selectBlock]);
        orderBlocks(selectBlock);
    }

    int calculateRandom(){ 
        int random = 0;
        
        for(int i = blocks.Length-1; i > 0; i--){
            random += i;
        }
        
        return random;
    }

    void orderBlocks(int i){

        // Moves the picked prefab to slot 0 and shifts the ones before it up by one, so picking
        // index 2 in [A,B,C,D] gives [C,A,B,D].
        GameObject tempBlock = blocks[i];
        for(int j = i;  j > 0 ; j--){
            blocks[j] = blocks[j-1];
        }

        blocks[0] = tempBlock;
    }

    void finishGame(){
        // Stops the spawner: Update would index the cleared list.
        enabled = false;
        blocksCreates.Clear();
        blocksToCreate.Clear();
    }
    
}
