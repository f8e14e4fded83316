/*
 * Fills a nine-row leaderboard panel from leaderboard data. Reset hides the separator and clears
 * every row. Setup fills rows one to five with the first five leaders, then uses the player's
 * current rank to pick what rows six to nine show. Below rank nine they continue the top list.
 * Otherwise the separator is shown and rows seven to nine show three leaders around the player.
 * The popups call Reset before Setup, because Setup only writes the rows it has data for and
 * leaves the rest as they were.
 */
using FuelSDKIntegration.Utils;
using UnityEngine;

public class LeaderList : MonoBehaviour {

    //------------------------------------------------------------------------
    // EDITOR VARIABLES
    //------------------------------------------------------------------------

    [SerializeField]
    private GameObject separator = null;
    [SerializeField]
    private LeaderInfo leader1 = null;
    [SerializeField]
    private LeaderInfo leader2 = null;
    [SerializeField]
    private LeaderInfo leader3 = null;
    [SerializeField]
    private LeaderInfo leader4 = null;
    [SerializeField]
    private LeaderInfo leader5 = null;
    [SerializeField]
    private LeaderInfo leader6 = null;
    [SerializeField]
    private LeaderInfo leader7 = null;
    [SerializeField]
    private LeaderInfo leader8 = null;
    [SerializeField]
    private LeaderInfo leader9 = null;

    //------------------------------------------------------------------------
    // MONOBEHAVIOUR METHODS
    //------------------------------------------------------------------------

    private void Start () 
	{
	}

	private void Update () 
	{
	}

    //--------------------------------------------------------------------
    // INIT METHODS
    //--------------------------------------------------------------------

	public void Reset()
	{
		// The separator stays hidden until Setup finds the player outside the top nine rows.
		separator.SetActive(false);
		leader1.Reset();
		leader2.Reset();
		leader3.Reset();
		leader4.Reset();
		leader5.Reset();
		leader6.Reset();
		leader7.Reset();
		leader8.Reset();
		leader9.Reset();
	}

    public void Setup(FuelSDKIntegration.Structures.IgniteLeaderBoard leaderBoardData)
    {
		// Null data leaves every row as Reset left it.
		if (leaderBoardData != null) 
		{
            //Rank 1
			if (leaderBoardData.Leaders.Count > 0)
            {
                // Each row is filled only when the list is long enough, so a board with three
                // leaders fills rows one to three and leaves rows four and five empty.
                leader1.Init(leaderBoardData.Leaders[0]);
            }

            //Rank 2
			if (leaderBoardData.Leaders.Count > 1)
            {
                leader2.Init(leaderBoardData.Leaders[1]);
            }

            //Rank 3
			if (leaderBoardData.Leaders.Count > 2)
            {
                leader3.Init(leaderBoardData.Leaders[2]);
            }

            //Rank 4
			if (leaderBoardData.Leaders.Count > 3)
            {
                leader4.Init(leaderBoardData.Leaders[3]);
            }

            //Rank 5
			if (leaderBoardData.Leaders.Count > 4)
            {
                leader5.Init(leaderBoardData.Leaders[4]);
            }

			// A rank below nine means the player already falls inside the nine visible rows, so
			// rows six to nine simply continue the top list with no gap. For example, rank 7 with
			// 20 leaders fills rows one to nine with Leaders[0] to Leaders[8].
			if (leaderBoardData.CurrentRank() < 9)
			{
				separator.SetActive(false);
				//Rank 6
				if (leaderBoardData.Leaders.Count > 5)
				{
					leader6.Init(leaderBoardData.Leaders[5]);
				}

				//Rank 7
				if (leaderBoardData.Leaders.Count > 6)
				{
					leader7.Init(leaderBoardData.Leaders[6]);
				}

				//Rank 8
				if (leaderBoardData.Leaders.Count > 7)
				{
					leader8.Init(leaderBoardData.Leaders[7]);
				}

				//Rank 9
				if (leaderBoardData.Leaders.Count > 8)
				{
					leader9.Init(leaderBoardData.Leaders[8]);
				}
			}
			else if(leaderBoardData.Leaders.Count == leaderBoardData.CurrentRank())
			{
				// When the rank equals the leader count, the player is last in the list, so rows
				// seven to nine take the last three entries. For example, 12 leaders at rank 12
				// show Leaders[9], Leaders[10] and Leaders[11], with the player in row nine.
				separator.SetActive(true);
				leader7.Init(leaderBoardData.Leaders[leaderBoardData.Leaders.Count-3]);
				leader8.Init(leaderBoardData.Leaders[leaderBoardData.Leaders.Count-2]);
				leader9.Init(leaderBoardData.Leaders[leaderBoardData.Leaders.Count-1]);
			}
			else
			{
				// Otherwise rows seven to nine show one leader above the player, the player at
				// Leaders[rank-1], and one leader below. For example, rank 15 with 30 leaders
				// shows Leaders[13], Leaders[14] and Leaders[15], with the player in row eight.
				separator.SetActive(true);

				// Each index is checked against the count, so a list that ends at the player
				// leaves the rows below empty.
				if (leaderBoardData.Leaders.Count > (leaderBoardData.CurrentRank()-2))
				{
					leader7.Init(leaderBoardData.Leaders[leaderBoardData.CurrentRank()-2]);
				}

				if (leaderBoardData.Leaders.Count > (leaderBoardData.CurrentRank()-1))
				{
					leader8.Init(leaderBoardData.Leaders[leaderBoardData.CurrentRank()-1]);
				}

				if (leaderBoardData.Leaders.Count > leaderBoardData.CurrentRank())
				{
					leader9.Init(leaderBoardData.Leaders[leaderBoardData.CurrentRank()]);
				}
			}
        }
    }

}
