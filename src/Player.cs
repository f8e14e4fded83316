/// <summary>
/// Read-only value for one player: id, name, score, and whether the entry is the local user. The
/// constructor sets every field, and isSelf defaults to false.
/// </summary>
public struct Player
{
    private string id;
    private string name;
    private int score;
    private bool isSelf;

    public Player(string id, string name, int score, bool isSelf = false)
    {
        this.id = id;
        this.name = name;
        this.score = score;
        this.isSelf = isSelf;
    }

    public string Id
    {
        get { return id; }
    }

    public string Name
    {
        get { return name; }
    }

    public int Score
    {
        get { return score; }
    }

    public bool IsSelf
    {
        get { return isSelf; }
    }
}
