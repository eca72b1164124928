/// <summary>
/// Interface about save and load features.
/// </summary>
public interface ISaveable
{
    void Init();
    void Save();
    void Load();
}
