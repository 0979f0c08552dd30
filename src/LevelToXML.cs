/*
 * Saves the tagged level pieces in the current scene as an XML block, and rebuilds such blocks as
 * children of a tagged container. SaveToXML goes through one tag at a time. A matching Save…ToXML
 * helper writes one element per object, and each object is destroyed once written. LoadXML reads
 * the block back through Resources, and ReadXMLNodes sends each element, by name, to a
 * Load…IntoLevel helper that reads attributes by position, so write order and read order must stay
 * in step. LoadXML also stacks background tiles for the block height and switches between four
 * background sets as currentHeight rises, keeping backgroundIndex and changeOffset between calls.
 * Start must run before any load, because it fills the background list and the enemy prefab map.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml;
using System;
using System.Xml.Serialization;

/// <summary>
/// Each value's name is used as a subfolder of Assets/Resources, both when a block is saved and
/// when it is loaded, so renaming a value changes where its blocks are looked up. SaveBlockQuantity
/// counts only the first ten values.
/// </summary>
public enum BlockDiff { VeryEasy,Easy, Normal, Hard,VeryHard,VeryEasy_Bonus, Easy_Bonus,Normal_Bonus, Hard_Bonus,VeryHard_Bonus
    , VeryEasy_Bonus2, Easy_Bonus2,Normal_Bonus2, Hard_Bonus2,VeryHard_Bonus2};


/// <summary>
/// Runs in edit mode too, so Start builds its tables in the editor as well. Removal uses
/// DestroyImmediate, the form Unity allows outside play mode.
/// </summary>
[ExecuteInEditMode]
public class LevelToXML : MonoBehaviour
{
    /// <summary>
    /// The current LevelContainer root. SaveToXML looks it up so it can destroy it, and LoadXML
    /// sets it to the new root before any Load…IntoLevel helper parents a piece to it.
    /// </summary>
    GameObject container;
    //Hazards
    public GameObject boulderTrigger;
    public GameObject closingWalls;
    public GameObject hazard;
    public GameObject jumpPad;
    public GameObject wallsGroup;
    //Pickups
    public GameObject coinPickUp;
    //Floors
    public GameObject normalFloor;
    public GameObject startingFloor;
    /// <summary>
    /// Start gathers the four sets into backs in this order, so backgroundIndex 0 to 3 selects one;
    /// LoadXML's random pick never takes element 0 of a set.
    /// </summary>
    public GameObject[] backgrounds;
    public GameObject[] backgrounds2;
    public GameObject[] backgrounds3;
    public GameObject[] backgrounds4;
    /// <summary>
    /// Indexed with GetIndexOfDivider's result, which runs from 0 to 5, one per pair of background
    /// sets, so six entries are needed.
    /// </summary>
    public GameObject[] dividerObj;
    /// <summary>
    /// Start maps entries 0 to 12 to enemy types by position, so at least 13 prefabs must be
    /// assigned in that order.
    /// </summary>
    public GameObject[] enemy;

    private List<GameObject[]> backs = new List<GameObject[]>();
    /// <summary>
    /// Stays null until Start runs; LoadEnemyIntoLevel looks prefabs up here.
    /// </summary>
    Dictionary<EnemyType, GameObject> enemyPrefs;

    //Params to Save
    public BlockDiff blockDifficulty;
    /// <summary>
    /// LoadXML passes this height text to int.Parse, so it must be whole-number text. SaveToXML
    /// uses its own parameters of the same names, not these fields.
    /// </summary>
    public string blockHeight;
    public string blockName;
    /// <summary>
    /// Divisor for the background switch in LoadXML: a switch happens when currentHeight /
    /// changeOffset exceeds 75, then this grows by one, so switches come once currentHeight passes
    /// 75, 150, 225 and so on.
    /// </summary>
    int changeOffset = 1;
    /// <summary>
    /// Kept between LoadXML calls, so consecutive blocks share a background set until the next
    /// switch.
    /// </summary>
    private int backgroundIndex = 0;

    // Use this for initialization
    public void Start()
    {
        // This order fixes which set each backgroundIndex value means, and GetIndexOfDivider's
        // table depends on that numbering.
        backs.Add(backgrounds);
        backs.Add(backgrounds2);
        backs.Add(backgrounds3);
        backs.Add(backgrounds4);
        // A new dictionary on every Start, so repeated Add calls cannot collide with keys from an
        // earlier run.
        enemyPrefs = new Dictionary<EnemyType, GameObject>();
        enemyPrefs.Add(EnemyType.Bubble, enemy[0]);
        enemyPrefs.Add(EnemyType.HotDog_1, enemy[1]);
        enemyPrefs.Add(EnemyType.HotDog_2, enemy[2]);
        enemyPrefs.Add(EnemyType.HotDog_3, enemy[3]);
        enemyPrefs.Add(EnemyType.HotDog_4, enemy[4]);
        enemyPrefs.Add(EnemyType.MuayPie_1, enemy[5]);
        enemyPrefs.Add(EnemyType.MuayPie_2, enemy[6]);
        enemyPrefs.Add(EnemyType.MuayPie_3, enemy[7]);
        enemyPrefs.Add(EnemyType.MuayPie_4, enemy[8]);
        enemyPrefs.Add(EnemyType.KungFuBroccoli_1, enemy[9]);
        enemyPrefs.Add(EnemyType.KungFuBroccoli_2, enemy[10]);
        enemyPrefs.Add(EnemyType.KungFuBroccoli_3, enemy[11]);
        enemyPrefs.Add(EnemyType.KungFuBroccoli_4, enemy[12]);


    }

    /// <summary>
    /// Writes one block and then clears the scene: every object found under each tag is written and
    /// destroyed right after, and the LevelContainer is destroyed last. The path and header come
    /// from the parameters, not the same-named fields.
    /// </summary>
    public void SaveToXML(string blockName, string blockHeight, BlockDiff blockDifficulty)
    {
        XmlWriterSettings settings = new XmlWriterSettings()
        {
            Indent = true,
            IndentChars = "\t",
            NewLineOnAttributes = true
        };

        // The file goes under Assets/Resources/<difficulty>/ as <blockName>.xml so that LoadXML can
        // find it again with Resources.Load("<difficulty>/<blockName>").
        string filePath = Application.dataPath + "/Resources/" + blockDifficulty.ToString() + "/" + blockName + ".xml";
        // XmlWriter.Create replaces an existing block of the same name; the difficulty folder must
        // already exist, or it throws.
        XmlWriter writer = XmlWriter.Create(filePath, settings);
        writer.WriteStartElement("SliceAndRiseBlock");
        // BlockHeight must stay the first attribute of the root, because LoadXML reads the height
        // as Attributes[0].
        writer.WriteAttributeString("BlockHeight",blockHeight);
        writer.WriteAttributeString("BlockDifficulty", blockDifficulty.ToString());

        //Root Element
        //Save hazards variables only
        writer.WriteStartElement("LevelHazards");
        writer.WriteStartElement("BoulderTriggers");
        // FindGameObjectsWithTag returns only active objects, so inactive pieces are neither saved
        // nor destroyed.
        GameObject[] taggedObjects = GameObject.FindGameObjectsWithTag("BoulderTrigger");
        foreach (GameObject t in taggedObjects)
        {
            SaveBoulderTriggerToXML(writer, t);
            DestroyImmediate(t);
        }
        writer.WriteEndElement();
        writer.WriteStartElement("ClosingWalls");
        taggedObjects = GameObject.FindGameObjectsWithTag("ClosingWalls");
        foreach (GameObject t in taggedObjects)
        {
            SaveClosingWallsToXML(writer, t);
            DestroyImmediate(t);
        }
        writer.WriteEndElement();

        writer.WriteStartElement("PickupCoins");
        taggedObjects = GameObject.FindGameObjectsWithTag("CoinPickUp");
        foreach (GameObject t in taggedObjects)
        {
            SaveCoinsToXML(writer, t);
            DestroyImmediate(t);
        }
        writer.WriteEndElement();

        writer.WriteStartElement("NormalFloors");
        taggedObjects = GameObject.FindGameObjectsWithTag("NormalFloor");
        foreach (GameObject t in taggedObjects)
        {
            SaveNormalFloorToXML(writer, t);
            DestroyImmediate(t);
        }
        writer.WriteEndElement();

        writer.WriteStartElement("Hazards");
        taggedObjects = GameObject.FindGameObjectsWithTag("Hazard");
        foreach (GameObject t in taggedObjects)
        {
            SaveHazardsToXML(writer, t);
            DestroyImmediate(t);
        }
        writer.WriteEndElement();

        writer.WriteStartElement("JumpPads");
        taggedObjects = GameObject.FindGameObjectsWithTag("JumpPad");
        foreach (GameObject t in taggedObjects)
        {
            SaveJumpPadsToXML(writer, t);
            DestroyImmediate(t);
        }
        writer.WriteEndElement();

        writer.WriteStartElement("WallsGroups");
        taggedObjects = GameObject.FindGameObjectsWithTag("WallsGroup");
        foreach (GameObject t in taggedObjects)
        {
            SaveWallsGroupsToXML(writer, t);
            DestroyImmediate(t);
        }
        writer.WriteEndElement();
        // Closes LevelHazards, so Enemies becomes its sibling directly under the root.
        writer.WriteEndElement();
        //Save Enemies variables
        writer.WriteStartElement("Enemies");
        taggedObjects = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject t in taggedObjects)
        {
            SaveEnemiesToXML(writer, t);
            DestroyImmediate(t);
        }
        writer.WriteEndElement();

        // Closes the root SliceAndRiseBlock element; Close then flushes and releases the output.
        writer.WriteEndElement();
        writer.Close();
        // Destroying the container also removes any untagged children still under it.
        container = GameObject.FindGameObjectWithTag("LevelContainer");
        if (container != null)
            DestroyImmediate(container);
    }

    /// <summary>
    /// Writes Resources/BlockQuantity.xml with one attribute per difficulty, VeryEasy through
    /// VeryHard_Bonus. Each attribute holds that folder's file count halved with integer division,
    /// so 7 files give 3. Halving counts one block per pair of files, such as an .xml and the Unity
    /// .meta beside it. A missing folder makes Directory.GetFiles throw.
    /// </summary>
    public void SaveBlockQuantity()
    {
        XmlWriterSettings settings = new XmlWriterSettings()
        {
            Indent = true,
            IndentChars = "\t",
            NewLineOnAttributes = true
        };

        string filePath = Application.dataPath + "/Resources/BlockQuantity" + ".xml";
        XmlWriter writer = XmlWriter.Create(filePath, settings);

        writer.WriteStartElement("Info");
        writer.WriteAttributeString(BlockDiff.VeryEasy.ToString(), (Directory.GetFiles(Application.dataPath + "/Resources/"+ BlockDiff.VeryEasy.ToString()).Length / 2).ToString());
        writer.WriteAttributeString(BlockDiff.Easy.ToString(), (Directory.GetFiles(Application.dataPath + "/Resources/" + BlockDiff.Easy.ToString()).Length / 2).ToString());
        writer.WriteAttributeString(BlockDiff.Normal.ToString(), (Directory.GetFiles(Application.dataPath + "/Resources/" + BlockDiff.Normal.ToString()).Length / 2).ToString());
        writer.WriteAttributeString(BlockDiff.Hard.ToString(), (Directory.GetFiles(Application.dataPath + "/Resources/" + BlockDiff.Hard.ToString()).Length / 2).ToString());
        writer.WriteAttributeString(BlockDiff.VeryHard.ToString(), (Directory.GetFiles(Application.dataPath + "/Resources/" + BlockDiff.VeryHard.ToString()).Length / 2).ToString());
        writer.WriteAttributeString(BlockDiff.VeryEasy_Bonus.ToString(), (Directory.GetFiles(Application.dataPath + "/Resources/" + BlockDiff.VeryEasy_Bonus.ToString()).Length / 2).ToString());
        writer.WriteAttributeString(BlockDiff.Easy_Bonus.ToString(), (Directory.GetFiles(Application.dataPath + "/Resources/" + BlockDiff.Easy_Bonus.ToString()).Length / 2).ToString());
        writer.WriteAttributeString(BlockDiff.Normal_Bonus.ToString(), (Directory.GetFiles(Application.dataPath + "/Resources/" + BlockDiff.Normal_Bonus.ToString()).Length / 2).ToString());
        writer.WriteAttributeString(BlockDiff.Hard_Bonus.ToString(), (Directory.GetFiles(Application.dataPath + "/Resources/" + BlockDiff.Hard_Bonus.ToString()).Length / 2).ToString());
        writer.WriteAttributeString(BlockDiff.VeryHard_Bonus.ToString(), (Directory.GetFiles(Application.dataPath + "/Resources/" + BlockDiff.VeryHard_Bonus.ToString()).Length / 2).ToString());
        writer.WriteEndElement();
        writer.Close();
    }

    /// <summary>
    /// Builds one block under a new container named after the block and returns the block's height
    /// text together with that container. With forPlay false, any existing container is destroyed
    /// first. currentHeight is the world Y the block is moved to, and it also drives background
    /// switching. baseTex makes only the bottom tile the starting floor.
    /// </summary>
    public Tuple<string,GameObject> LoadXML(string blockName, BlockDiff blockDifficulty, bool forPlay = false, float currentHeight = 0,bool baseTex = false)
    {
        bool mustFlip = false;
        //If we are loading for play, treat the level container as a new independent container, because we reduce its size at the end
        //and that has an influence with the first container, that we no longer desire
        if (forPlay == false)
        {
            container = GameObject.FindGameObjectWithTag("LevelContainer");
            if (container != null)
                DestroyImmediate(container);
        }
        container = new GameObject(blockName);
        container.tag = "LevelContainer";


        XmlDocument document = new XmlDocument();
        // With a null resolver, the parser does not fetch external resources that the text refers
        // to.
        document.XmlResolver = null;
        // Resources.Load returns null when nothing is stored at <difficulty>/<blockName>, and
        // reading .text then throws a NullReferenceException.
        TextAsset textFile = (TextAsset) Resources.Load(blockDifficulty.ToString()+"/"+blockName);
        document.LoadXml(textFile.text);

        
        if (document.DocumentElement != null)
        {
            // Each piece is created while the new container still sits at the origin, so saved
            // world positions come through unchanged until the container is moved at the end.
            ReadXMLNodes(document.DocumentElement.ChildNodes);
        }
        else
        {
            Debug.Log("Error Opening Document");
        }

        //open header to check block height
        string height = document.DocumentElement.Attributes[0].Value;
        
        // Background tiles start at y 5 and stack every 12.9 units, one per height unit. Height 3
        // puts tiles at 5, 17.9 and 30.8 and leaves floorLevel at 43.7.
        float floorLevel = 5;
        // The height is parsed on every loop check; non-integer text throws a FormatException.
        for (int i = 0; i < int.Parse(height); i++)
        {
            // Integer Random.Range excludes its upper bound, so a set of 4 yields 1, 2 or 3 and
            // never element 0. When baseTex is set, startingFloor is used instead.
            var backy = Instantiate((!baseTex) ? backs[backgroundIndex][UnityEngine.Random.Range(1,backs[backgroundIndex].Length)] : startingFloor,
            new Vector3(0, floorLevel, 2), Quaternion.identity);
            // For sets 1 and 2, a roll of 66 to 99 out of 0 to 99, about one tile in three, hides
            // the tile's first child, if it has one.
            if(backgroundIndex == 1 || backgroundIndex ==2)if(UnityEngine.Random.Range(0,100) > 65)if(backy.transform.childCount > 0) backy.transform.GetChild(0).gameObject.SetActive(false);
            backy.transform.parent = container.transform;
            floorLevel += 12.9f;
            // Clearing baseTex after the first pass limits the starting floor to the bottom tile.
            if (baseTex)
            {
                baseTex = false;
            }
        }
        // currentHeight is a float, so nothing is truncated. At changeOffset 1, a block at 80
        // triggers a switch, and after that a block must be above 150. At most one switch happens
        // per call.
        if (currentHeight/changeOffset> 75)
        {
            changeOffset++;
            var prevBackgroundIndex = backgroundIndex;
            // Re-rolls until the set differs from the previous one, so GetIndexOfDivider never
            // receives an equal pair, which would give -1.
            backgroundIndex = UnityEngine.Random.Range(0, 4);
            while (prevBackgroundIndex == backgroundIndex)
            {
                backgroundIndex = UnityEngine.Random.Range(0, 4);
            }
            var index = GetIndexOfDivider(prevBackgroundIndex, backgroundIndex, out mustFlip);
            if (index != -1)
            {
                // The divider sits 6.5 below floorLevel, about half a tile step under the top of
                // the stack; for height 3 that is 37.2.
                var divider =  Instantiate(dividerObj[index],new Vector3(0, floorLevel - 6.5f, 0), Quaternion.identity);
                divider.transform.parent = container.transform;
                if (mustFlip) divider.transform.rotation = new Quaternion(divider.transform.rotation.x, divider.transform.rotation.y, 180, divider.transform.rotation.w);
            }
        }
        // Moving the container last shifts all children together, so saved positions become
        // offsets from the block's base at currentHeight.
        container.transform.position = new Vector3(0, currentHeight, 0);
        return new Tuple<string, GameObject>(height, container);
    }

    /// <summary>
    /// Sends each element, by local name, to its loader. Any other name, including the root's
    /// sections and the wrapper elements, is recursed into. Matched elements are not recursed, so
    /// CWalls reads its own TimeElement children. These names must match the ones the Save helpers
    /// write.
    /// </summary>
    private void ReadXMLNodes(XmlNodeList nodeList)
    {
        foreach (XmlNode node in nodeList)
        {
            switch (node.LocalName)
            {
                case ("BoulderTrigger"):
                    LoadBoulderTriggerIntoLevel(node.Attributes);
                    break;
                case ("CWalls"):
                    LoadClosingWallIntoLevel(node);
                    break;
                case ("Hazard"):
                    LoadHazardIntoLevel(node.Attributes);
                    break;
                case ("JumpPad"):
                    LoadJumpPadIntoLevel(node.Attributes);
                    break;
                case ("WallsGroup"):
                    LoadWallsGroupIntoLevel(node.Attributes);
                    break;
                case ("Coin"):
                    LoadCoinIntoLevel(node.Attributes);
                    break;
                case ("Floor"):
                    LoadFloorIntoLevel(node);
                    break;
                case ("Enemy"):
                    LoadEnemyIntoLevel(node);
                    break;
                default:
                    ReadXMLNodes(node.ChildNodes);
                    break;
            }
        }
    }

    /// <summary>
    /// Maps an ordered pair of background sets to a dividerObj index. Both directions of a pair
    /// share one index: 0 and 1 give 0, 0 and 2 give 1, 0 and 3 give 2, 1 and 2 give 3, 1 and 3
    /// give 4, 2 and 3 give 5. mustFlip marks which direction it is. An equal or out-of-range pair
    /// returns -1 with mustFlip false.
    /// </summary>
    private int GetIndexOfDivider(int previousBgIndex,int backgroundIndex, out bool mustFlip)
    {
        //Default is position to the down (image)
        bool _mustFlip = false;
        int indexToReturn = -1;
        // Leaving set 0 never sets mustFlip.
        if (previousBgIndex == 0)
        {
            switch (backgroundIndex)
            {
                case 1:
                    indexToReturn = 0;
                    break;
                case 2:
                    indexToReturn = 1;
                    break;
                case 3:
                    indexToReturn = 2;
                    break;
            }
        }else if (previousBgIndex == 1)
        {
            // Leaving set 1 sets mustFlip for every target.
            switch (backgroundIndex)
            {
                case 0:
                    indexToReturn = 0;
                    _mustFlip = true;
                    break;
                case 2:
                    indexToReturn = 3;
                    _mustFlip = true;
                    break;
                case 3:
                    indexToReturn = 4;
                    _mustFlip = true;
                    break;
            }
        }else if (previousBgIndex == 2)
        {
            // From set 2, only the moves to 0 and to 3 flip.
            switch (backgroundIndex)
            {
                case 0:
                    indexToReturn = 1;
                    _mustFlip = true;
                    break;
                case 1:
                    indexToReturn = 3;
                    break;
                case 3:
                    indexToReturn = 5;
                    _mustFlip = true;
                    break;
            }
        }else if (previousBgIndex == 3)
        {
            // From set 3, only the move to 0 flips.
            switch (backgroundIndex)
            {
                case 0:
                    indexToReturn = 2;
                    _mustFlip = true;
                    break;
                case 1:
                    indexToReturn = 4;
                    break;
                case 2:
                    indexToReturn = 5;
                    break;
            }
        }
        mustFlip = _mustFlip;
        return indexToReturn;

    }

    /// <summary>
    /// Reads attributes by position, in the order SaveEnemiesToXML writes them: type, position,
    /// movement type, speed, frequency, magnitude, lives, attack speed. A type missing from
    /// enemyPrefs, or a call before Start has filled it, throws.
    /// </summary>
    private void LoadEnemyIntoLevel(XmlNode node)
    {
        //Create instance of enemy prefab
        var type = StringExtensions.AttributeTextToEnum<EnemyType>(node.Attributes[0].Value);
        GameObject newEnemy = Instantiate(enemyPrefs[type]);
        //Position
        newEnemy.transform.position = StringExtensions.AttributeTextToVec3(node.Attributes[1].Value);
        //Movement Type
        MoveEnemies movementComponent = newEnemy.GetComponent<MoveEnemies>();
        movementComponent.typeOfMovement = StringExtensions.AttributeTextToEnum<MoveEnemies.MovementType>(node.Attributes[2].Value);
        //Speed
        movementComponent.speed = float.Parse(node.Attributes[3].Value);
        //Frequency
        movementComponent.frequency = float.Parse(node.Attributes[4].Value);
        //Magnitude
        movementComponent.magnitude = float.Parse(node.Attributes[5].Value);
        //Lives
        EnemyEventManager enemyEvtComponent = newEnemy.GetComponent<EnemyEventManager>();
        // Lives and AttackSpeed go through int.Parse, so their saved text must be whole numbers.
        enemyEvtComponent.lives = int.Parse(node.Attributes[6].Value);
        //Attack Speed
        enemyEvtComponent.attackSpeed = int.Parse(node.Attributes[7].Value);
        //Make it parent of the level container
        newEnemy.transform.parent = container.transform;
    }

    /// <summary>
    /// Attribute order must match SaveWallsGroupsToXML: Position, NumberOfWalls, CloseDelay,
    /// ClosingInterval, ClosingSpeed, OpeningSpeed.
    /// </summary>
    private void LoadWallsGroupIntoLevel(XmlAttributeCollection attributes)
    {
        //Create new GameObject for this element
        GameObject unitGroup = Instantiate(this.wallsGroup);
        //Add this Gameobject as a child of container (for hierarchy purposes, and selection purposes)
        unitGroup.transform.parent = container.transform;
        //Set Position
        unitGroup.transform.position = StringExtensions.AttributeTextToVec3(attributes[0].Value);
        //Get Trigger Script Component and load attributes into this component
        ClosingWallsGroup wallsGroup = unitGroup.GetComponent<ClosingWallsGroup>();
        wallsGroup.numberOfWalls = Int32.Parse(attributes[1].Value);
        wallsGroup.closeDelay = float.Parse(attributes[2].Value);
        wallsGroup.closingInterval = float.Parse(attributes[3].Value);
        wallsGroup.closingSpeed = float.Parse(attributes[4].Value);
        wallsGroup.openingSpeed = float.Parse(attributes[5].Value);
    }

    /// <summary>
    /// Rotation is stored as Euler angles and rebuilt with Quaternion.Euler, giving the same
    /// orientation, though the angle numbers may differ from those first entered.
    /// </summary>
    private void LoadJumpPadIntoLevel(XmlAttributeCollection attributes)
    {
        //Create new GameObject for this element
        GameObject jump = Instantiate(jumpPad);
        //Add this Gameobject as a child of container (for hierarchy purposes, and selection purposes)
        jump.transform.parent = container.transform;
        //Set Position
        jump.transform.position = StringExtensions.AttributeTextToVec3(attributes[0].Value);
        //Rotation
        jump.transform.rotation = Quaternion.Euler(StringExtensions.AttributeTextToVec3(attributes[1].Value));
        JumpPadController controllerScript = jump.GetComponent<JumpPadController>();
        //Get Trigger Script Component and load attributes into this component
        controllerScript.force = float.Parse(attributes[2].Value);
    }

    /// <summary>
    /// Attribute order must match SaveHazardsToXML: Position, Rotate, SpeedX, SpeedY, PositiveX,
    /// NegativeX, PositiveY, NegativeY.
    /// </summary>
    private void LoadHazardIntoLevel(XmlAttributeCollection attributes)
    {
        //Create new GameObject for this element
        GameObject hazardElement = Instantiate(hazard);
        //Add this Gameobject as a child of container (for hierarchy purposes, and selection purposes)
        hazardElement.transform.parent = container.transform;
        //Set Position
        hazardElement.transform.position = StringExtensions.AttributeTextToVec3(attributes[0].Value);
        //Get Trigger Script Component and load attributes into this component
        HazardMovement hazardComponent = hazardElement.GetComponent<HazardMovement>();
        // bool.Parse accepts the "True"/"False" text that bool.ToString writes, in any case.
        hazardComponent.rotate = bool.Parse(attributes[1].Value);
        hazardComponent.speedX = float.Parse(attributes[2].Value);
        hazardComponent.speedY = float.Parse(attributes[3].Value);
        hazardComponent.positiveX = float.Parse(attributes[4].Value);
        hazardComponent.negativeX = float.Parse(attributes[5].Value);
        hazardComponent.positiveY = float.Parse(attributes[6].Value);
        hazardComponent.negativeY = float.Parse(attributes[7].Value);
    }

    /// <summary>
    /// Replaces wallsTime with a new list built from the TimeElement children in document order, so
    /// a CWalls element with no children gives an empty list.
    /// </summary>
    private void LoadClosingWallIntoLevel(XmlNode node)
    {
        //Create new GameObject for this element
        GameObject wall = Instantiate(closingWalls);
        //Add this Gameobject as a child of container (for hierarchy purposes, and selection purposes)
        wall.transform.parent = container.transform;
        //Set Position
        wall.transform.position = StringExtensions.AttributeTextToVec3(node.Attributes[0].Value);
        ClosingWallsController wallComponent = wall.GetComponent<ClosingWallsController>();
        //Get Trigger Script Component and load attributes into this component
        wallComponent.startX = float.Parse(node.Attributes[1].Value);
        //Load TimeList
        wallComponent.wallsTime = new List<Vector4>();
        foreach (XmlNode child in node.ChildNodes)
        {
            //Read Vector4 in the attribute 1 of this node, which is the value
            Vector4 timeElement = StringExtensions.AttributeTextToVec4(child.Attributes[0].Value);
            wallComponent.wallsTime.Add(timeElement);
        }
    }

    private void LoadBoulderTriggerIntoLevel(XmlAttributeCollection attributes)
    {
        //Create new GameObject for this element
        GameObject trigger = Instantiate(boulderTrigger);
        //Add this Gameobject as a child of container (for hierarchy purposes, and selection purposes)
        trigger.transform.parent = container.transform;
        //Set Position
        trigger.transform.position = StringExtensions.AttributeTextToVec3(attributes[0].Value);
        //Get Trigger Script Component and load attributes into this component
        BoulderTriggerSide triggerComponent = trigger.GetComponent<BoulderTriggerSide>();
        // The lane is saved as the enum name and parsed back to BoulderLane, so renaming a lane
        // value breaks older blocks.
        triggerComponent.lane = StringExtensions.AttributeTextToEnum<BoulderLane>(attributes[1].Value);
    }

    private void LoadCoinIntoLevel(XmlAttributeCollection attributes)
    {
        //Create new GameObject for this element
        GameObject coin = Instantiate(coinPickUp);
        //Add this Gameobject as a child of container (for hierarchy purposes, and selection purposes)
        coin.transform.parent = container.transform;
        //Set Position
        coin.transform.position = StringExtensions.AttributeTextToVec3(attributes[0].Value);
    }

    /// <summary>
    /// One Flip attribute sets both the floor's sprite and the sprite on its first child, so the
    /// prefab needs a first child with a SpriteRenderer.
    /// </summary>
    private void LoadFloorIntoLevel(XmlNode node)
    {
        //Create new GameObject for this element
        GameObject floor = Instantiate(normalFloor);
        //Add this Gameobject as a child of container (for hierarchy purposes, and selection purposes)
        floor.transform.parent = container.transform;
        //Set Position
        floor.transform.position = StringExtensions.AttributeTextToVec3(node.Attributes[0].Value);
        floor.GetComponent<SpriteRenderer>().flipX = bool.Parse(node.Attributes[1].Value);
        floor.transform.GetChild(0).GetComponent<SpriteRenderer>().flipX = bool.Parse(node.Attributes[1].Value);
    }

    /// <summary>
    /// Every Save helper except the enemy one writes Position first, because the matching loader
    /// reads it as Attributes[0].
    /// </summary>
    private void SaveBoulderTriggerToXML(XmlWriter writer, GameObject obj)
    {
        //Trigger element
        writer.WriteStartElement("BoulderTrigger");
        //Save Position
        writer.WriteAttributeString("Position", obj.transform.position.ToString());
        //Save Lane
        BoulderTriggerSide triggerComponent = obj.GetComponent<BoulderTriggerSide>();
        writer.WriteAttributeString("Lane", triggerComponent.lane.ToString());
        writer.WriteEndElement();
    }

    private void SaveNormalFloorToXML(XmlWriter writer, GameObject obj)
    {
        //Floor element
        writer.WriteStartElement("Floor");
        //Save Position
        writer.WriteAttributeString("Position", obj.transform.position.ToString());
        // Only the root sprite's flip is stored; on load it is copied to the first child as well.
        writer.WriteAttributeString("Flip", obj.GetComponent<SpriteRenderer>().flipX.ToString());
        writer.WriteEndElement();
    }

    private void SaveCoinsToXML(XmlWriter writer, GameObject obj)
    {
        //Coin element
        writer.WriteStartElement("Coin");
        //Save Position
        writer.WriteAttributeString("Position", obj.transform.position.ToString());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Written as CWalls with StartX, then one TimeElement per wallsTime entry in list order;
    /// LoadClosingWallIntoLevel reads these back into a new list.
    /// </summary>
    private void SaveClosingWallsToXML(XmlWriter writer, GameObject obj)
    {
        //Closing walls element
        writer.WriteStartElement("CWalls");
        //Save Position
        writer.WriteAttributeString("Position", obj.transform.position.ToString());
        ClosingWallsController ccwalls = obj.GetComponent<ClosingWallsController>();
        writer.WriteAttributeString("StartX",ccwalls.startX.ToString());
        foreach (Vector4 element in ccwalls.wallsTime)
        {
            writer.WriteStartElement("TimeElement");
            writer.WriteAttributeString("Value", element.ToString());
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void SaveHazardsToXML(XmlWriter writer, GameObject obj)
    {
        //Hazard element
        writer.WriteStartElement("Hazard");
        //Save Position
        writer.WriteAttributeString("Position", obj.transform.position.ToString());
        HazardMovement hazardComponent = obj.GetComponent<HazardMovement>();
        writer.WriteAttributeString("Rotate", hazardComponent.rotate.ToString());
        // float.ToString and float.Parse both use the current culture, so a block must be read
        // with the same decimal separator it was written with.
        writer.WriteAttributeString("SpeedX", hazardComponent.speedX.ToString());
        writer.WriteAttributeString("SpeedY", hazardComponent.speedY.ToString());
        writer.WriteAttributeString("PositiveX", hazardComponent.positiveX.ToString());
        writer.WriteAttributeString("NegativeX", hazardComponent.negativeX.ToString());
        writer.WriteAttributeString("PositiveY", hazardComponent.positiveY.ToString());
        writer.WriteAttributeString("NegativeY", hazardComponent.negativeY.ToString());
        writer.WriteEndElement();
    }

    private void SaveJumpPadsToXML(XmlWriter writer, GameObject obj)
    {
        //Jump pad element
        writer.WriteStartElement("JumpPad");
        //Save Position
        writer.WriteAttributeString("Position", obj.transform.position.ToString());
        //Save Rotation
        writer.WriteAttributeString("Rotation",obj.transform.rotation.eulerAngles.ToString());
        JumpPadController jumpPadComponent = obj.GetComponent<JumpPadController>();
        writer.WriteAttributeString("Force", jumpPadComponent.force.ToString());
        writer.WriteEndElement();
    }

    private void SaveWallsGroupsToXML(XmlWriter writer, GameObject obj)
    {
        //Walls group element
        writer.WriteStartElement("WallsGroup");
        //Save Position
        writer.WriteAttributeString("Position", obj.transform.position.ToString());
        ClosingWallsGroup closingWallsGroupComponent = obj.GetComponent<ClosingWallsGroup>();
        // Order here is the index order LoadWallsGroupIntoLevel reads, from attributes[1] to
        // attributes[5].
        writer.WriteAttributeString("NumberOfWalls", closingWallsGroupComponent.numberOfWalls.ToString());
        writer.WriteAttributeString("CloseDelay", closingWallsGroupComponent.closeDelay.ToString());
        writer.WriteAttributeString("ClosingInterval", closingWallsGroupComponent.closingInterval.ToString());
        writer.WriteAttributeString("ClosingSpeed", closingWallsGroupComponent.closingSpeed.ToString());
        writer.WriteAttributeString("OpeningSpeed", closingWallsGroupComponent.openingSpeed.ToString());
        writer.WriteEndElement();
    }

    private void SaveEnemiesToXML(XmlWriter writer, GameObject obj)
    {
        //Enemy element
        writer.WriteStartElement("Enemy");
        MoveEnemies movementComponent = obj.GetComponent<MoveEnemies>();
        EnemyEventManager evtMngComponent = obj.GetComponent<EnemyEventManager>();
        //save enemy type
        writer.WriteAttributeString("EnemyType", evtMngComponent.enemyType.ToString());
        //Save Position
        writer.WriteAttributeString("Position", obj.transform.position.ToString());
        writer.WriteAttributeString("TypeOfMovement", movementComponent.typeOfMovement.ToString());
        writer.WriteAttributeString("Speed", movementComponent.speed.ToString());
        writer.WriteAttributeString("Frequency", movementComponent.frequency.ToString());
        writer.WriteAttributeString("Magnitude", movementComponent.magnitude.ToString());
        writer.WriteAttributeString("Lives", evtMngComponent.lives.ToString());
        writer.WriteAttributeString("AttackSpeed", evtMngComponent.attackSpeed.ToString());
        writer.WriteEndElement();
    }
}
