/*
 * Collects the files of one Spine monster: Add keeps each atlas name once, in the order first
 * added, and replaces its materials when the name repeats; GetMaterialNames gives an empty array
 * for an atlas never added.
 */
using System.Collections.Generic;

/// <summary>
/// Files of one Spine monster (monster_spine_list.txt): its skeleton JSON and its atlases with their materials.
/// </summary>
public class SpineNameInfo
{
    private List<string> atlasFileNames = new List<string>();
    private Dictionary<string, string[]> dicMaterialNames = new Dictionary<string, string[]>();

    public string JsonFileName { get; set; }

    public string[] AtlasFileNames
    {
        // ToArray builds a new array on each read, so changing it leaves the stored atlas names as
        // they are.
        get { return atlasFileNames.ToArray(); }
    }

    public void Add(string atlasName, string[] materialNames)
    {
        if (!atlasFileNames.Contains(atlasName))
        {
            atlasFileNames.Add(atlasName);
        }
        dicMaterialNames[atlasName] = materialNames;
    }

    public string[] GetMaterialNames(string atlasFileName)
    {
        string[] names;
        if (dicMaterialNames.TryGetValue(atlasFileName, out names))
        {
            return names;
        }
        return new string[0];
    }
}
