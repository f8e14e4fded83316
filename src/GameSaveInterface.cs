/// <summary>
/// An object that keeps part of the game's state in GameSave: it registers itself in
/// GameSave.SaveObjectList, writes its state on GameSave.Save and reads it back on Load.
/// </summary>
public interface GameSaveInterface
{
    void PushToGameSave();

    void Save();

    void Load();
}
