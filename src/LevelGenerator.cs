/*
 * Streams level blocks upward as the player climbs. Start reads per-difficulty block counts from
 * an XML resource, starts the LevelToXML on the main camera and places the first block. Update
 * adds a block whenever the player nears the next placement height and destroys the oldest block.
 * Difficulty comes from the game's altitude compared against the intervals thresholds.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Xml;


public class LevelGenerator : MonoBehaviour {

    /// <summary>
    /// Number of block variants per difficulty; random picks use 1 up to this count.
    /// </summary>
    Dictionary<BlockDiff, int> blockQuantity = new Dictionary<BlockDiff, int>();
    LevelToXML levelGen;
    /// <summary>
    /// Y where the next block is placed; it grows with each block that is loaded.
    /// </summary>
    float currentHeight = -1.75f;
    Queue<GameObject> blocks = new Queue<GameObject>(3);
    /// <summary>
    /// Ascending altitude thresholds; at least four entries are read, and entry i is the upper
    /// bound for the i-th difficulty.
    /// </summary>
    public int[] intervals;

    public static string debugString;
    public bool forceLevel;
    public BlockDiff forcedDiff;
    public int levelForced;


    private void Start()
    {
        XmlDocument XMLQuantity = new XmlDocument();
        TextAsset textAsset = (TextAsset)Resources.Load("BlockQuantity");
        XMLQuantity.LoadXml(textAsset.text);

        // Attributes are read by position, so the root element's first ten attributes must follow
        // this difficulty order.
        blockQuantity.Add(BlockDiff.VeryEasy, int.Parse(XMLQuantity.DocumentElement.Attributes[0].Value));
        blockQuantity.Add(BlockDiff.Easy, int.Parse(XMLQuantity.DocumentElement.Attributes[1].Value));
        blockQuantity.Add(BlockDiff.Normal, int.Parse(XMLQuantity.DocumentElement.Attributes[2].Value));
        blockQuantity.Add(BlockDiff.Hard, int.Parse(XMLQuantity.DocumentElement.Attributes[3].Value));
        blockQuantity.Add(BlockDiff.VeryHard, int.Parse(XMLQuantity.DocumentElement.Attributes[4].Value));

        blockQuantity.Add(BlockDiff.VeryEasy_Bonus, int.Parse(XMLQuantity.DocumentElement.Attributes[5].Value));
        blockQuantity.Add(BlockDiff.Easy_Bonus, int.Parse(XMLQuantity.DocumentElement.Attributes[6].Value));
        blockQuantity.Add(BlockDiff.Normal_Bonus, int.Parse(XMLQuantity.DocumentElement.Attributes[7].Value));
        blockQuantity.Add(BlockDiff.Hard_Bonus, int.Parse(XMLQuantity.DocumentElement.Attributes[8].Value));
        blockQuantity.Add(BlockDiff.VeryHard_Bonus, int.Parse(XMLQuantity.DocumentElement.Attributes[9].Value));

        levelGen = Camera.main.GetComponent<LevelToXML>();

        // Started explicitly here so it is ready before the LoadXML call that follows.
        levelGen.Start();
        DrawRandomLevel(true);
    }
    private void Update()
    {
        if(GameManager.player != null)
        {
            // Once the player is within 8.5 of currentHeight, a block is drawn; each draw raises
            // currentHeight, which ends the repeats.
            if (Mathf.Abs(GameManager.player.transform.position.y - currentHeight) < 8.5)
            {
                DrawRandomLevel(false);
            }
        }

        // Only one block is removed per frame, and that happens after any draw.
        if (blocks.Count > 3)
        {
            Destroy(blocks.Dequeue());
        }

    }

    void DrawRandomLevel(bool start)
    {
        

        Tuple<string,GameObject> currentBlock;
        if (start)
        {
            currentBlock = levelGen.LoadXML("Block-0", BlockDiff.VeryEasy, true, currentHeight, start);
        }
        else
        {
            BlockDiff level;

            int altitude = GameManager.Instance.altitudeValue;

            if(altitude < intervals[0])
            {
                level = BlockDiff.VeryEasy;
            }
            else if(altitude < intervals[1])
            {
                level = BlockDiff.Easy;
            }
            else if(altitude <intervals[2])
            {
                level = BlockDiff.Normal;
            }
            else if (altitude < intervals[3])
            {
                level = BlockDiff.Hard;
            }
            else
            {
                level = BlockDiff.VeryHard;
            }

            // rand for bonus
            float rand = UnityEngine.Random.Range(0f, 100f);
            // Range of 0 to 100 makes this roughly a 2% chance.
            if(rand < 2f)
            {
                // Shifts the difficulty by five enum positions, which must land on a key present
                // in blockQuantity.
                level += 5;
            }

            if (forceLevel)
            {
                debugString = "Block-" + levelForced  + " - "+ forcedDiff.ToString();
                currentBlock = levelGen.LoadXML("Block-" + levelForced, forcedDiff, true, currentHeight, start);
            }
            else
            {
                // Integer Range excludes its max, so a count of 4 yields 1 to 4.
                int rLevel = UnityEngine.Random.Range(1, blockQuantity[level] + 1);
                // With a count of 4, the results are 1, 1, 2 or 3, so Block-1 comes up twice as
                // often.
                if(level == BlockDiff.VeryEasy && rLevel != 1)
                {
                    rLevel -= 1;
                }

                debugString = "Block-" + rLevel + " - " + level.ToString();

                currentBlock = levelGen.LoadXML("Block-" + rLevel, level, true, currentHeight, start);

            }
        }

        // Item1 is parsed as the block's height in units; for example, "2" raises the next
        // placement by 25.8.
        currentHeight += 12.9f* int.Parse(currentBlock.Item1);

        // Blocks queue in placement order, so Update destroys the lowest one first.
        blocks.Enqueue(currentBlock.Item2);

    }



}
