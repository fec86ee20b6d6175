/// <summary>
/// Files of one Spine monster (monster_spine_list.txt): its skeleton JSON and its atlases with their materials.
/// </summary>
public class SpineNameInfo
{
    public string JsonFileName { get; set; }

    public string[] AtlasFileNames { get; set; }

    public void Add(string atlasName, string[] materialNames)
    {
    }

    public string[] GetMaterialNames(string atlasFileName)
    {
        return null;
    }
}
