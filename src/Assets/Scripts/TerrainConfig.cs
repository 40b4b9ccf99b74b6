/*
 * Holds the layout data for terrain generation and answers prefab and layout queries from it.
 * Initialize must run before the lookups. It maps the first character of each TerrainPrefab.type
 * to its normal or low prefab, chosen by isPrefabLow_, and groups config indexes by their
 * difficulty value. GetRandomType picks a config index from the distance reached and whether a
 * collectable layout is wanted, and GetTypeLength gives that layout's row count. GetPrefab and
 * GetCollectablePrefab read the character at a row and position of the layout and map it to a
 * prefab. Unmapped terrain cells fall back to a checkerboard of standard prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameTerrainConfig : MonoBehaviour
{
    [System.Serializable]
    public class TerrainPrefab
    {
        /// <summary>
        /// Only the first character is used as the lookup key, so it must not be empty.
        /// </summary>
        public string type;
        public GameObject prefab;
        public GameObject prefabLow;
    }

    [System.Serializable]
    public class TerrainDifficultyConfig
    {
        /// <summary>
        /// Entry applies once the terrain number is at or above this value; see the scan in
        /// GetRandomType.
        /// </summary>
        public int distanceMax;
        /// <summary>
        /// Difficulty values to draw from: negative values select collectable layouts, non-negative
        /// ones plain layouts, and in collectable mode a drawn 0 yields no layout.
        /// </summary>
        public int[] difficulty;
    }

    [System.Serializable]
    public class TerrainLineConfig
    {
        public int difficulty;
        /// <summary>
        /// Each string is one row of the layout; each character picks the prefab for one position
        /// in it.
        /// </summary>
        public string[] line;
    }

    public enum CollectableType{
        ALL,
        FIRST,
        FIRST_RING
    }

	/// <summary>
	/// Selects low variants both in Initialize's maps and in GetStandardPrefab, so changing it
	/// needs Initialize to run again for the maps to follow.
	/// </summary>
	[HideInInspector]
	public bool isPrefabLow_;

	public CollectableType collectableType_;

	/// <summary>
	/// The min and max pairs are inclusive ranges, sampled by GetNextCollectableTerrainDistance.
	/// </summary>
	public int collectableStartDistanceMin_;
	public int collectableStartDistanceMax_;
	public int collectableDistanceMin_;
	public int collectableDistanceMax_;

	public GameObject[] standardTerrainPrefabs;
	public GameObject[] standardTerrainPrefabsLow;
    public TerrainPrefab[] customPrefabs;
    public TerrainPrefab[] collectablePrefabs;

    /// <summary>
    /// Difficulty values whose config group is used for the start-left and start-right request
    /// types.
    /// </summary>
    public int difficultyStartLeft_ = 0; //special start config left
    public int difficultyStartRight_; //special start config right
    public TerrainDifficultyConfig[] difficultyConfig;
    public TerrainLineConfig[] config;

    /// <summary>
    /// Difficulty value to the indexes of config entries with that value; filled by Initialize.
    /// </summary>
    private Dictionary<int, List<int>> configDictionary_ = new Dictionary<int, List<int>>();
    /// <summary>
    /// Keyed by the type's first character; a later entry with the same character overwrites an
    /// earlier one.
    /// </summary>
    private Dictionary<System.Char, GameObject> collectablePrefabsOptimized_ = new Dictionary<System.Char, GameObject>();
    private Dictionary<System.Char, GameObject> customPrefabsOptimized_ = new Dictionary<System.Char, GameObject>();

    public void Initialize()
    {
        collectablePrefabsOptimized_.Clear();
        if (isPrefabLow_)
        {
            for (int i = 0; i < collectablePrefabs.Length; ++i)
            {
                collectablePrefabsOptimized_[collectablePrefabs[i].type[0]] = collectablePrefabs[i].prefabLow;
            }
        }
        else
        {
            for (int i = 0; i < collectablePrefabs.Length; ++i)
            {
                collectablePrefabsOptimized_[collectablePrefabs[i].type[0]] = collectablePrefabs[i].prefab;
            }
        }

        customPrefabsOptimized_.Clear();
        if (isPrefabLow_)
        {
            for (int i = 0; i < customPrefabs.Length; ++i)
            {
                customPrefabsOptimized_[customPrefabs[i].type[0]] = customPrefabs[i].prefabLow;
            }
        }
        else
        {
            for (int i = 0; i < customPrefabs.Length; ++i)
            {
                customPrefabsOptimized_[customPrefabs[i].type[0]] = customPrefabs[i].prefab;
            }
        }

        // Each difficulty is grouped the first time it is seen, together with all later matching
        // indexes. Example: difficulties [2,5,2] give {2:[0,2], 5:[1]}. The dictionary is not
        // cleared, so an existing key is skipped and its list kept.
        for (int i = 0; i < config.Length; ++i)
        {
            if (configDictionary_.ContainsKey(config[i].difficulty))
                continue;

            List<int> newList = new List<int>();
            newList.Add(i);
            for(int j = i + 1; j < config.Length; ++j)
            {
                if(config[j].difficulty == config[i].difficulty)
                {
                    newList.Add(j);
                }
            }
            configDictionary_[config[i].difficulty] = newList;
        }
    }

    public GameObject GetStandardPrefab(int _lineNumber, int _positionInLine)
    {
        if(isPrefabLow_ == true)
        {
            // With fewer than four prefabs, the prefab is picked at random instead of by the
            // checkerboard.
            if(standardTerrainPrefabsLow.Length < 4)
            {
                int rand = Random.Range(0, standardTerrainPrefabsLow.Length);

                if((rand < 0)||(rand >= standardTerrainPrefabsLow.Length))
                {
                    Debug.LogError("GameTerrainConfig GetStandardPrefab is NULL. Critical error");
                    return null;
                }

                return standardTerrainPrefabsLow[rand];
            }

            int lineDisp = _lineNumber % 2;
            int positionDisp = _positionInLine % 2;

            return standardTerrainPrefabsLow[lineDisp * 2 + positionDisp];
        }
        else
        {
            if (standardTerrainPrefabs.Length < 4)
            {
                int rand = Random.Range(0, standardTerrainPrefabs.Length);

                if ((rand < 0) || (rand >= standardTerrainPrefabs.Length))
                {
                    Debug.LogError("GameTerrainConfig GetStandardPrefab is NULL. Critical error");
                    return null;
                }

                return standardTerrainPrefabs[rand];
            }
            
            int lineDisp = _lineNumber % 2;
            int positionDisp = _positionInLine % 2;

            return standardTerrainPrefabs[lineDisp * 2 + positionDisp];
        }
    }

    /// <summary>
    /// Letters with no custom prefab fall back to the standard checkerboard.
    /// </summary>
    private GameObject GetCustomPrefab(int _lineNumber, int _positionInLine, char _letter)
    {
        GameObject tempGameObject;
        if (customPrefabsOptimized_.TryGetValue(_letter, out tempGameObject))
        {
            return tempGameObject;
        }
        else
        {
            return GetStandardPrefab(_lineNumber, _positionInLine);
        }
    }

    public GameObject GetPrefab(int _lineNumber, int _type, int _line, int _positionInLine)
    {
        // Invalid layout ids, including -1 from GetRandomType, and positions at or beyond
        // TERRAIN_EDGE_NUMBER_SWING get standard prefabs.
        if(_type < 0 || _type >= config.Length || _positionInLine >= CubeTube.GameTerrain.TERRAIN_EDGE_NUMBER_SWING)
        {
            return GetStandardPrefab(_lineNumber, _positionInLine);
        }
        else
        {
            // _line must be a valid row and _positionInLine must lie within that row's string.
            char _chOut = config[_type].line[_line][_positionInLine];
            return GetCustomPrefab(_lineNumber, _positionInLine, _chOut);
        }
    }
    public GameObject GetCollectablePrefab(int _lineNumber, int _type, int _line, int _positionInLine)
    {
        // Returns null for an invalid layout id or for a character that has no collectable prefab.
        if (_type < 0 || _type >= config.Length)
        {
            return null;
        }
        else 
        {
            char _chOut = config[_type].line[_line][_positionInLine];

            GameObject gameObjectResult;
            if(collectablePrefabsOptimized_.TryGetValue(_chOut, out gameObjectResult))
            {
                return gameObjectResult;
            }
            else
            {
                return null;
            }
        }
    }

	public int GetRandomType(int _nextConfigType, int _currentTerrainNumber, bool _isCollectable)
	{
        // -1 means no layout; GetTypeLength treats it as one row.
        if (config.Length == 0)
            return (-1);

        // NONE falls through to distance-based selection; the start types pick at random among
        // config entries whose difficulty equals the start value.
        if (_nextConfigType == CubeTube.GameTerrain.NEXT_CONFIG_TYPE_NONE)
        { // do nothing
        }
        else if (_nextConfigType == CubeTube.GameTerrain.NEXT_CONFIG_TYPE_START_LEFT)
        { //special left config
            List<int> outConfigIds;
            if (configDictionary_.TryGetValue(difficultyStartLeft_, out outConfigIds))
            {
                return outConfigIds[Random.Range(0, outConfigIds.Count)];
            }
            else
            { //don't find id
                return -1;
            }
        }
        else if (_nextConfigType == CubeTube.GameTerrain.NEXT_CONFIG_TYPE_START_RIGHT)
        { //special right config
            List<int> outConfigIds;
            if (configDictionary_.TryGetValue(difficultyStartRight_, out outConfigIds))
            {
                return outConfigIds[Random.Range(0, outConfigIds.Count)];
            }
            else
            { //don't find id
                return -1;
            }
        }

        if(difficultyConfig.Length == 0)
        {
            return -1;
        }
        int _diff = -1;

        // Scans from the end and keeps the highest index whose threshold is reached. With
        // thresholds [0,50,120] and terrain number 75, index 1 is chosen.
        for(int i = difficultyConfig.Length - 1; i >= 0; --i)
        {
            if(_currentTerrainNumber >= difficultyConfig[i].distanceMax)
            {
                _diff = i; break;
            }
        }

        if(difficultyConfig[_diff].difficulty.Length == 0)
        {
            return -1;
        }

        // If the chosen entry has no negative value, a collectable request draws any value: 0
        // gives -1, and otherwise a random layout from that difficulty group is returned.
        if (_isCollectable)
        {
            bool _isFound = false;

            for(int i = 0; i < difficultyConfig[_diff].difficulty.Length; ++i)
            {
                if(difficultyConfig[_diff].difficulty[i] < 0)
                {
                    _isFound = true; break;
                }
            }

            if(_isFound == false)
            {
                int _index = Random.Range(0, difficultyConfig[_diff].difficulty.Length);
                if (difficultyConfig[_diff].difficulty[_index] == 0)
                {
                    return -1;
                }
                

                List<int> outConfigIds;
                if (configDictionary_.TryGetValue(difficultyConfig[_diff].difficulty[_index], out outConfigIds))
                {
                    return outConfigIds[Random.Range(0, outConfigIds.Count)];
                }
                else
                { //don't find id
                    return -1;
                }
            }
        }

        // Draws values repeatedly until one of the wanted sign appears (negative for collectable,
        // non-negative otherwise), then picks a random layout of that difficulty.
        if (_isCollectable == true)
        {
            // find difficulty and search that
            do
            {
                int _index = Random.Range(0, difficultyConfig[_diff].difficulty.Length);

                if (difficultyConfig[_diff].difficulty[_index] < 0)
                {
                    List<int> outConfigIds;
                    if (configDictionary_.TryGetValue(difficultyConfig[_diff].difficulty[_index], out outConfigIds))
                    {
                        return outConfigIds[Random.Range(0, outConfigIds.Count)];
                    }
                    else
                    { //don't find id
                        return -1;
                    }
                }
            }
            while(true);
        }
        else
        {
            // find difficulty and search that
            do
            {
                int _index = Random.Range(0, difficultyConfig[_diff].difficulty.Length);

                if (difficultyConfig[_diff].difficulty[_index] >= 0)
                {
                    List<int> outConfigIds;
                    if (configDictionary_.TryGetValue(difficultyConfig[_diff].difficulty[_index], out outConfigIds))
                    {
                        return outConfigIds[Random.Range(0, outConfigIds.Count)];
                    }
                    else
                    { //don't find id
                        return -1;
                    }
                }
            }
            while(true);
        }
	}

    /// <summary>
    /// Unknown ids count as a single row.
    /// </summary>
    public int GetTypeLength(int _type)
    {
        if(_type < 0 || _type >= config.Length)
        {
            return (1);
        }

        return config[_type].line.Length;
    }

    public int GetNextCollectableTerrainDistance(bool _start)
    {
        if(_start)
        {
            // The +1 makes the max inclusive, since the integer Random.Range excludes its upper
            // bound.
            return Random.Range(collectableStartDistanceMin_, collectableStartDistanceMax_ + 1);
        }
        else
        {
            return Random.Range(collectableDistanceMin_, collectableDistanceMax_ + 1);
        }
    }
}
