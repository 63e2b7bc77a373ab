/*
 * Builds the current level from a csv as children of this object and tracks the ball's highest
 * point, calling GameManager's nextLevel once it reaches the y of the csv's last line. buildLevel
 * runs on Start and again after destroyLevel clears the children. SwapFriendEnemy relies on each
 * child's name being its csv line number and on each block having been tagged Friend or Enemy
 * against playerColorIndex.
 */
using System.Globalization;
using UnityEngine;

// Builds the saved level from its csv (Resources/Levels/N.csv), one object a line: kind,color,x,y,
// kind gate or block. Each object is named by its line number.
public class LevelGenerator : MonoBehaviour
{
    public int levelNumber;
    public int levelCount = 3;
    public Material[] materials;
    public int playerColorIndex;
    public PlayerController playerController;
    public GameObject gatePrefab, blockPrefab;
    public bool laserActive, wallActive, holeActive;
    public float bestHeight;
    public float levelHeight;

    void Start()
    {
        buildLevel();
    }

    void Update()
    {
        if (!GameManager.isRunning)
            return;
        bestHeight = Mathf.Max(bestHeight, playerController.transform.position.y);
        if (bestHeight >= levelHeight)
            GameManager.instance.nextLevel();
    }

    public void destroyLevel()
    {
        // Counting down keeps each remaining index valid even if Destroy detaches the child at
        // once.
        for (int i = transform.childCount - 1; i >= 0; i--)
            Destroy(transform.GetChild(i).gameObject);
        buildLevel();
    }

    void buildLevel()
    {
        // Cycles through the files 1 to levelCount: with 3 files, saved level 5 gives (5 - 1) % 3
        // + 1 = 2.
        levelNumber = (SaveLoadManager.getLevel() - 1) % levelCount + 1;
        bestHeight = 0;
        // Trim drops the final newline, so no empty last line reaches int.Parse; each line's Trim
        // below removes a trailing carriage return.
        string[] lines = Resources.Load<TextAsset>("Levels/" + levelNumber).text.Trim().Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string[] items = lines[i].Trim().Split(',');
            int color = int.Parse(items[1]);
            // Overwritten on every line, so it ends as the last line's y, which is the top only if
            // the csv lists objects by rising y.
            levelHeight = float.Parse(items[3], CultureInfo.InvariantCulture);
            Vector3 position = new Vector3(float.Parse(items[2], CultureInfo.InvariantCulture), levelHeight);
            GameObject item = Instantiate(items[0] == "gate" ? gatePrefab : blockPrefab, position, Quaternion.identity, transform);
            item.name = (i + 1).ToString();
            if (items[0] == "gate")
            {
                item.GetComponent<ColorSwap>().color = color;
            }
            else
            {
                item.GetComponent<MeshRenderer>().material = materials[color];
                item.tag = color == playerColorIndex ? "Friend" : "Enemy";
            }
        }
    }

    // The ball changed colour at the gate on line parameter: every Friend or Enemy on a later line
    // changes sides.
    public void SwapFriendEnemy(int parameter)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject item = transform.GetChild(i).gameObject;
            if ((item.CompareTag("Friend") || item.CompareTag("Enemy")) && int.Parse(item.name) > parameter)
                item.tag = item.CompareTag("Friend") ? "Enemy" : "Friend";
        }
    }
}
